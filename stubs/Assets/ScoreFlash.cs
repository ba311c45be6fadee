// Stand-in for ScoreFlash (asset-store pop-up package): shows a pushed message by printing it.
using UnityEngine;

public class ScoreFlash : MonoBehaviour
{
    private static ScoreFlash s_instance;

    public static ScoreFlash Instance
    {
        get
        {
            if (s_instance == null) s_instance = FindObjectOfType<ScoreFlash>();
            return s_instance;
        }
    }

    public void PushLocal(object message)
    {
        Debug.Log("ScoreFlash shows: " + message);
    }
}
