using UnityEngine;

/// <summary>
/// Game-wide settings, from the scene or the GlobalSettings prefab.
/// </summary>
public class GlobalSettings : MonoBehaviour
{
    public bool m_unlockAllLevels = false;

    public bool pr_unlockAllLevels
    {
        get { return m_unlockAllLevels; }
    }
}
