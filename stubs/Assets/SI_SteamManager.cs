// Stand-in for the Steam client (Steamworks): leaderboards, stats and achievements kept in memory.
// Without a valid connection nothing is posted, stored or awarded.
using System.Collections.Generic;
using UnityEngine;

public class SI_SteamManager : MonoSingleton<SI_SteamManager>
{
    public enum Status
    {
        Ready,
        Busy
    }

    public bool m_validSteamConnection = true;

    private readonly Dictionary<string, int> m_boards = new Dictionary<string, int>();
    private readonly Dictionary<string, int> m_stats = new Dictionary<string, int>();
    private readonly HashSet<string> m_awarded = new HashSet<string>();

    public bool pr_validSteamConnection
    {
        get { return m_validSteamConnection; }
    }

    public Status pr_leveScoreStatus
    {
        get { return Status.Ready; }
    }

    /// <summary>Keeps the best score per board, then clears the game's Steam flag for it.</summary>
    public void SendLevelScore(GameMaster.GameMode mode, int level, int score)
    {
        if (!m_validSteamConnection) return;
        string board = (int)mode + ":" + level;
        int best;
        if (!m_boards.TryGetValue(board, out best) || score > best)
        {
            m_boards[board] = score;
        }
        MonoSingleton<GameMaster>.Instance.ClearDirtySteamScore(mode, level);
    }

    /// <summary>Stores the stat and awards each achievement linked to it that has been achieved.</summary>
    public void UpdateStat(string statName)
    {
        if (!m_validSteamConnection) return;
        m_stats[statName] = AchievementManager.Instance.GetStatistic(statName).iValue;
        foreach (SI_Achievements.Achievement a in MonoSingleton<GameMaster>.Instance.pr_achievements.pr_achievements)
        {
            if (a.m_progressStat == statName && a.hasBeenAchieved())
            {
                AwardAchievement(a.m_APIname);
            }
        }
    }

    public void UpdateAllStats()
    {
        foreach (SI_Achievements.Statistics s in MonoSingleton<GameMaster>.Instance.pr_achievements.pr_statistics)
        {
            UpdateStat(s.m_APIname);
        }
    }

    public void AwardAchievement(string achievementName)
    {
        if (m_validSteamConnection) m_awarded.Add(achievementName);
    }

    public bool HasAchievementBeenAwarded(string achievementName)
    {
        return m_awarded.Contains(achievementName);
    }
}
