/*
 * Records progress in three game modes, reloads it from PlayerPrefs through ReRead, and checks
 * what survives: the best score per level, the longest survival time, unlocks, counters and played
 * modes. Unlock-all then opens every level of every mode.
 */
using UnityEngine;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void ProgressIsKeptByTheRulesAndReadBack()
    {
        World.Reset("Level00", () =>
        {
            World.Achievements();
        });
        GameMaster gm = GameMaster.Instance;

        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.pr_leagueLevelNumber = 0;
        // A lower score of 700 does not replace 800.
        gm.SetNewHighScoreCurrentLevel(800);
        gm.SetNewHighScoreCurrentLevel(700);
        Assert.Equal(800, gm.GetTotalHighScore());
        gm.UnlockNextLevel();
        gm.AddDude(2);
        gm.SetMessageUnlockedForCurrentLevel();
        gm.MarkCurrentGameModePlayed();

        gm.pr_gameMode = GameMaster.GameMode.Deadline;
        // Deadline keeps 200 out of 1, 0 and 200. With Survival's 50, the total is 800 + 200 + 50
        // = 1050.
        gm.SetNewHighScoreCurrentLevel(1);
        gm.SetNewHighScoreCurrentLevel(0);
        gm.SetNewHighScoreCurrentLevel(200);

        gm.pr_gameMode = GameMaster.GameMode.Survival;
        gm.SetNewHighScoreCurrentLevel(50);
        // The stored time keeps the longer 30, while pr_levelTime holds the last run, 20.
        gm.SetNewSurvivalTimeCurrentLevel(30f);
        gm.SetNewSurvivalTimeCurrentLevel(20f);
        Assert.Equal(20f, gm.pr_levelTime);

        gm.ReRead();

        Assert.Equal(1050, gm.GetTotalHighScore());
        Assert.Equal(30f, PlayerPrefsX.GetFloat("Survival 0_LevelTime", 0));
        // Unlocking the next Story level opens level 1 only. Level 0 of Deadline is open as well.
        Assert.True(gm.IsLevelUnlocked(GameMaster.GameMode.Story, 1));
        Assert.False(gm.IsLevelUnlocked(GameMaster.GameMode.Story, 2));
        Assert.True(gm.IsLevelUnlocked(GameMaster.GameMode.Deadline, 0));
        Assert.Equal(2, gm.pr_roboDudesSaved);
        Assert.True(gm.IsMessageUnlocked(GameMaster.GameMode.Story, 0));
        Assert.Equal(1, gm.pr_powerCubeMessageCount);
        Assert.Equal(1, gm.pr_gameModesPlayed);
        Assert.Equal(6, gm.pr_levelsUnlocked);

        gm.globalSettings.m_unlockAllLevels = true;
        foreach (GameMaster.GameMode mode in System.Enum.GetValues(typeof(GameMaster.GameMode)))
        {
            for (int level = 0; level < 9; level++) Assert.True(gm.IsLevelUnlocked(mode, level));
        }
    }
}
