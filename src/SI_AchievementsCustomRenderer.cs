using UnityEngine;

/// <summary>
/// The achievement pop-up that ScoreFlash shows: its title and description.
/// </summary>
public class SI_AchievementsCustomRenderer : MonoBehaviour
{
    public ScoreFlash m_scoreFlashInstance;
    public string title = string.Empty;
    public string description = string.Empty;

    public override string ToString()
    {
        return title + " - " + description;
    }
}
