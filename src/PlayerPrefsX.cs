using UnityEngine;

/// <summary>
/// Save values over PlayerPrefs, kept apart per user id (an empty id is the common area), and the
/// save's own id, made once and kept.
/// </summary>
public static class PlayerPrefsX
{
    private static string m_userID = string.Empty;
    private static string m_key = string.Empty;

    /// <summary>
    /// This save's id, sent to the score server as sid.
    /// </summary>
    public static string key
    {
        get
        {
            if (m_key == string.Empty)
            {
                Init(true);
            }
            return m_key;
        }
    }

    /// <summary>
    /// Loads the save id from the prefs (again when reload is set, so emptied prefs get a new id),
    /// making and storing a new one when there is none.
    /// </summary>
    public static void Init(bool reload)
    {
        if (reload || m_key == string.Empty)
        {
            m_key = PlayerPrefs.GetString("PPX_SaveKey", string.Empty);
            if (m_key == string.Empty)
            {
                m_key = System.Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("PPX_SaveKey", m_key);
            }
        }
    }

    public static void SetUserID(string userID)
    {
        m_userID = userID ?? string.Empty;
    }

    private static string Key(string name)
    {
        return m_userID == string.Empty ? name : m_userID + "_" + name;
    }

    public static int GetInt(string name, int defaultValue)
    {
        return PlayerPrefs.GetInt(Key(name), defaultValue);
    }

    public static void SetInt(string name, int value)
    {
        PlayerPrefs.SetInt(Key(name), value);
    }

    public static float GetFloat(string name, float defaultValue)
    {
        return PlayerPrefs.GetFloat(Key(name), defaultValue);
    }

    public static void SetFloat(string name, float value)
    {
        PlayerPrefs.SetFloat(Key(name), value);
    }

    public static string GetString(string name, string defaultValue)
    {
        return PlayerPrefs.GetString(Key(name), defaultValue);
    }

    public static void SetString(string name, string value)
    {
        PlayerPrefs.SetString(Key(name), value);
    }

    public static bool GetBool(string name, bool defaultValue)
    {
        return GetInt(name, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string name, bool value)
    {
        SetInt(name, value ? 1 : 0);
    }
}
