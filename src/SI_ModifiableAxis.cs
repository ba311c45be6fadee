/*
 * Base for axes whose mapping id can be changed and kept in PlayerPrefsX under
 * "SI_Axis_<index>_<object name>", so objects sharing a name share one key.
 */
using UnityEngine;

public class SI_ModifiableAxis : SI_Axis
{
    public bool m_serialize = true;

    int m_mappingID = -1;

    /// <summary>
    /// With serialization on, a saved id takes precedence over the given default keyCode.
    /// </summary>
    protected void SetDefaultKeyCode(int keyCode, int index = 0)
    {
        if (m_serialize)
        {
            GameMaster gm = MonoSingleton<GameMaster>.Instance;
            int savedID = PlayerPrefsX.GetInt("SI_Axis_" + index.ToString() + "_" + gameObject.name, -1);
            if (savedID != -1)
                setMapping(savedID, index);
            else
                setMapping(keyCode, index);
        }
        else
            setMapping(keyCode, index);
    }

    /// <summary>
    /// Loads the stored id into the cache once, then writes only when serialization is on and the
    /// id differs, reading the stored value back afterwards.
    /// </summary>
    public virtual void setMapping(int id, int index)
    {
        if (m_mappingID == -1)
            m_mappingID = PlayerPrefsX.GetInt("SI_Axis_" + index.ToString() + "_" + gameObject.name, -1);

        if (m_serialize && m_mappingID != id)
        {
            PlayerPrefsX.SetInt("SI_Axis_" + index.ToString() + "_" + gameObject.name, id);
            m_mappingID = PlayerPrefsX.GetInt("SI_Axis_" + index.ToString() + "_" + gameObject.name, -1);
        }
    }

    public virtual void initializeGetPressedMappingIndex()
    {
    }

    public virtual int getPressedMappingIndex()
    {
        return 0;
    }


}
