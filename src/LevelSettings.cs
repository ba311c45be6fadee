using UnityEngine;

/// <summary>
/// Per-level settings. The wave flag is static so the score screen can clear it before the next
/// level loads.
/// </summary>
public class LevelSettings : MonoBehaviour
{
    private static bool m_pauseWaveStuff = false;

    public static bool pr_pauseWaveStuff
    {
        get { return m_pauseWaveStuff; }
        set { m_pauseWaveStuff = value; }
    }
}
