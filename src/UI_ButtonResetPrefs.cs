/*
 * On click, deletes all saved PlayerPrefs, then has the high-score connection and GameMaster reset
 * and reread their state.
 */
using UnityEngine;

public class UI_ButtonResetPrefs : MonoBehaviour {
    void OnClick()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        HighScoreHandler.Instance.resetConnection();
        GameMaster.Instance.ReRead();
        GameMaster.Instance.skipNameEntryScreen=false;
        GameMaster.Instance.pr_timeSinceLastModified=0;
    }
}
