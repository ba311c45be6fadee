/*
 * Drives GameMaster counters, level unlocks and Steam user switches in a freshly built level, then
 * checks what AchievementManager awards and what the pop-ups, the achievements screen and
 * PlayerPrefsX show. Every test starts with Level(). It resets the world, hands the manager two
 * pop-up renderers and a ScoreFlash, sets Story mode and steps one frame so start-up code has run
 * before any counter moves. Awards are read both from GameMaster.GetAchievementAwarded and from
 * the titles the renderers last received.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Filled inside Level's reset callback so tests can see which renderer got each pop-up. The
    /// first test shows them taking turns: Robot Wrecker goes to index 0, Armoury to 1, then
    /// Iduzelum Valley back to 0.
    /// </summary>
    private SI_AchievementsCustomRenderer[] m_renderers;

    /// <summary>A level with the achievement manager, its two pop-up renderers, ScoreFlash and the player's inventory.</summary>
    private vp_IconSimpleInventory Level()
    {
        // Stays null until World.Reset runs the callback below, which creates the player object.
        vp_IconSimpleInventory inventory = null;
        World.Reset("Level01", () =>
        {
            AchievementManager manager = World.Achievements();
            m_renderers = new[]
            {
                World.Add<SI_AchievementsCustomRenderer>("Popup1", manager.transform),
                World.Add<SI_AchievementsCustomRenderer>("Popup2", manager.transform)
            };
            // The manager sends pop-ups only to this array, so both renderers must be in it before
            // the first award.
            manager.m_AchievementRenderer = m_renderers;
            World.Add<ScoreFlash>("ScoreFlash");
            inventory = World.Add<vp_IconSimpleInventory>("Player");
        });
        // Set after World.Reset returns and before the first frame, so the level starts in Story
        // mode.
        GameMaster.Instance.pr_gameMode = GameMaster.GameMode.Story;
        World.Frames(1);
        return inventory;
    }

    [Fact]
    public void CountersAwardLinkedAchievementsOnceWithPopupsInTurn()
    {
        vp_IconSimpleInventory inventory = Level();
        GameMaster gm = GameMaster.Instance;
        // 99 kills stay one short of the 100 named in the pop-up text, so nothing is awarded yet.
        for (int i = 0; i < 99; i++) gm.IncDestroyedRobots();
        Assert.False(gm.GetAchievementAwarded("DestroyRobots"));

        // The 100th kill awards the achievement and flashes its title and description on
        // ScoreFlash.
        Assert.Contains("ScoreFlash shows: Robot Wrecker - Destroy 100 robots", World.Log(gm.IncDestroyedRobots));
        Assert.True(gm.GetAchievementAwarded("DestroyRobots"));
        Assert.Equal("Robot Wrecker", m_renderers[0].title);
        // A 101st kill logs no ScoreFlash line, so an achievement is shown only once.
        Assert.DoesNotContain("ScoreFlash", World.Log(gm.IncDestroyedRobots));

        // Six names with Rifle twice give five distinct weapons. That is enough for
        // CollectWeapons, and it is the best count that is later read back as 5.
        inventory.m_collectedWeapons.AddRange(new[] { "Pistol", "Rifle", "Rifle", "Shotgun", "Sniper", "Launcher" });
        gm.UpdateCollectedWeapons();
        Assert.True(gm.GetAchievementAwarded("CollectWeapons"));
        Assert.Equal("Armoury", m_renderers[1].title);

        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.UnlockNextLevel();
        Assert.True(gm.GetAchievementAwarded("IduzelumValley"));
        Assert.Equal("Iduzelum Valley", m_renderers[0].title);
        Assert.Equal("Unlock Iduzelum Valley", m_renderers[0].description);

        // Each pass marks one mode played and also bumps the dude, message and sniped counters
        // once. Three passes are too few for the mode, dude or snipe achievements.
        foreach (GameMaster.GameMode mode in new[] { GameMaster.GameMode.Story, GameMaster.GameMode.Deadline, GameMaster.GameMode.Sequence })
        {
            gm.pr_gameMode = mode;
            gm.MarkCurrentGameModePlayed();
            gm.AddDude(1);
            gm.SetMessageUnlockedForCurrentLevel();
            gm.IncSnippedEnemies();
        }
        Assert.False(gm.GetAchievementAwarded("PlayAllGameModes"));
        gm.pr_gameMode = GameMaster.GameMode.Survival;
        // Survival is the fourth mode marked, and only then is PlayAllGameModes awarded.
        gm.MarkCurrentGameModePlayed();
        Assert.True(gm.GetAchievementAwarded("PlayAllGameModes"));
        Assert.False(gm.GetAchievementAwarded("RescueRoboDudes"));
        Assert.False(gm.GetAchievementAwarded("SnipeEnemies"));

        // After a restart, fewer weapons leave the stored best as it is.
        World.Reset("Level01", () => World.Add<vp_IconSimpleInventory>("Player"), 0, false);
        // Fetched again because the reset may have replaced the earlier GameMaster.
        gm = GameMaster.Instance;
        World.Frames(1);
        // The new player's inventory is empty, so this update counts zero weapons.
        gm.UpdateCollectedWeapons();
        Assert.Equal(5, PlayerPrefsX.GetInt("MaxCollectedWeapons", 0));
    }

    [Fact]
    public void NothingIsAwardedWithoutSteamUntilStatsAreSentAgain()
    {
        Level();
        GameMaster gm = GameMaster.Instance;
        // With no valid connection, both the counter achievement and the level unlock stay
        // unawarded below.
        SI_SteamManager.Instance.m_validSteamConnection = false;
        // 25 ship kills, together with the unlock, are enough for the awards once stats are sent
        // again.
        for (int i = 0; i < 25; i++) gm.IncSpaceShipsDestroyed();
        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.UnlockNextLevel();
        Assert.False(gm.GetAchievementAwarded("DestroySpaceships"));
        Assert.False(gm.GetAchievementAwarded("IduzelumValley"));

        SI_SteamManager.Instance.m_validSteamConnection = true;
        // Re-sending all stats after the connection returns awards DestroySpaceships on the Steam
        // side.
        AchievementManager.Instance.UpdateAllStats();
        Assert.True(SI_SteamManager.Instance.HasAchievementBeenAwarded("DestroySpaceships"));
        // GameMaster's own record is checked only after one more kill, and that kill brings up the
        // Ship Breaker pop-up.
        Assert.Contains("Ship Breaker", World.Log(gm.IncSpaceShipsDestroyed));
        Assert.True(gm.GetAchievementAwarded("DestroySpaceships"));
    }

    [Fact]
    public void AchievementsScreenFillsItsSlotsInOrder()
    {
        Level();
        GameMaster gm = GameMaster.Instance;
        for (int i = 0; i < 3; i++) gm.IncDestroyedRobots();
        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.UnlockNextLevel();

        // The screen and grid start inactive and disabled, so UI_Achievements sees all 16 slots on
        // the frame it starts. The test then expects the grid to be re-enabled.
        GameObject screen = World.Make("Achievements");
        screen.SetActive(false);
        UIGrid grid = World.Add<UIGrid>("Grid", screen.transform);
        grid.enabled = false;
        for (int i = 0; i < 16; i++)
        {
            UI_Achievement slot = World.Add<UI_Achievement>("Slot", grid.transform);
            World.Add<UISprite>("Icon", slot.transform);
            slot.m_name = World.Add<UILabel>("Name", slot.transform);
            slot.m_description = World.Add<UILabel>("Description", slot.transform);
            slot.m_progress = World.Add<UILabel>("Progress", slot.transform);
        }
        screen.AddComponent<UI_Achievements>();
        screen.SetActive(true);
        World.Frames(1);

        UI_Achievement[] slots = screen.GetComponentsInChildren<UI_Achievement>();
        Assert.True(grid.enabled);
        // Slot objects are renamed with a two-digit index before the title, so grid order follows
        // the list: 00 for the first level and 09 for Robot Wrecker.
        Assert.Equal("00Iduzelum Valley", slots[0].name);
        // The unlocked level's name is colour-tagged, reports Unlocked and uses its own icon. The
        // next, still-locked level shows Locked and the ach_locked sprite.
        Assert.Equal("[FF0000]Iduzelum Valley[-]", slots[0].m_name.text);
        Assert.Equal("Unlocked", slots[0].m_progress.text);
        Assert.Equal("ach_IduzelumValley", slots[0].GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("Sharkrang Citadel", slots[1].m_name.text);
        Assert.Equal("Locked", slots[1].m_progress.text);
        Assert.Equal("ach_locked", slots[1].GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("09Robot Wrecker", slots[9].name);
        // Counter achievements show progress as count/target: here 3 robots of 100.
        Assert.Equal("3/100", slots[9].m_progress.text);
        // One more slot exists than there are achievements, and only the spare 16th slot is
        // hidden.
        Assert.Equal(15, slots.Count(s => s.gameObject.activeSelf));
        Assert.False(slots[15].gameObject.activeSelf);
    }

    [Fact]
    public void EachSteamUserKeepsItsOwnProgress()
    {
        Level();
        GameMaster gm = GameMaster.Instance;
        gm.pr_gameMode = GameMaster.GameMode.Story;
        // A score of 500 is saved before any Steam user is set.
        gm.SetNewHighScoreCurrentLevel(500);

        Assert.False(gm.CheckIfMatchingSteamUserIDSet("111"));
        // The first user registered keeps the 500 saved before any user existed.
        gm.SetSteamUserID("111", true, true);
        Assert.Equal("111", gm.GetSteamID());
        Assert.Equal(500, gm.GetTotalHighScore());

        // Registering a second user starts a fresh total of 0.
        gm.SetSteamUserID("222", true);
        Assert.Equal("222", gm.GetSteamID());
        Assert.Equal(0, gm.GetTotalHighScore());
        gm.SetNewHighScoreCurrentLevel(300);

        Assert.True(gm.CheckIfMatchingSteamUserIDSet("111"));
        // After switching back to 111 and re-reading, its 500 returns. Switching to 222 then shows
        // its own 300.
        gm.ReRead();
        Assert.Equal(500, gm.GetTotalHighScore());
        Assert.True(gm.CheckIfMatchingSteamUserIDSet("222"));
        Assert.Equal(300, gm.GetTotalHighScore());

        Assert.False(gm.CheckIfMatchingSteamUserIDSet("333"));
        // After a failed check for an unknown id, GetSteamID reports 111, the first user
        // registered.
        Assert.Equal("111", gm.GetSteamID());
    }
}
