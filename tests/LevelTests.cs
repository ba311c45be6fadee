/*
 * Checks how GameMaster's run counters, the pickup triggers, the HUD scripts and SI_Spawner behave
 * inside scenes built by hand. Each test rebuilds its scene with World.Reset and a builder lambda
 * before it reads GameMaster.Instance. Any other level a test loads is registered with
 * Host.AddLevel and its own builder. Time passes only through World.Frames, so every check about
 * spawns or the HUD depends on how many frames have run.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void RunCountersCarryIntoTheNextLevelOnlyInSequenceMode()
    {
        World.Reset("Level03", () => World.Achievements());
        foreach (string level in new[] { "Level04", "BattleMenu", "Battle" }) Host.AddLevel(level, () => World.Achievements());
        GameMaster gm = GameMaster.Instance;
        // Level03 maps to league level 2, and Level04 maps to 3 further down.
        Assert.Equal(2, gm.pr_leagueLevelNumber);

        gm.pr_gameMode = GameMaster.GameMode.Sequence;
        // The multiplier starts at 1, so adding 2 makes it 3. The score is then 100 added plainly
        // plus 50 × 3 = 250, which shows that the multiplied add uses the current multiplier.
        gm.AddMultiplier(2);
        gm.AddPlayerScore(100);
        gm.AddPlayerScoreWithMultiplier(50);
        gm.AddPowerCube(1);
        // Saving dudes raises both rDude and pr_roboDudesSaved by the same amount: 2 + 1 = 3.
        gm.AddDude(2);
        gm.AddDude(1);
        Assert.Equal(250, gm.pScore);
        Assert.Equal(3, gm.rDude);
        Assert.Equal(3, gm.pr_roboDudesSaved);

        // In Sequence mode a new level keeps the score and the multiplier, but its cube and dude
        // counts start again from 0.
        Application.LoadLevel("Level04");
        Assert.Equal(3, gm.pr_leagueLevelNumber);
        Assert.Equal(250, gm.pScore);
        Assert.Equal(3, gm.multiplier);
        Assert.Equal(0, gm.pCube);
        Assert.Equal(0, gm.rDude);

        // The battle menu leaves the league number as it was, while loading the battle level
        // itself sets it to 0.
        Application.LoadLevel("BattleMenu");
        Assert.Equal(3, gm.pr_leagueLevelNumber);
        Application.LoadLevel("Battle");
        Assert.Equal(0, gm.pr_leagueLevelNumber);

        // In Story mode, loading a level resets the score to 0 and the multiplier to 1.
        gm.pr_gameMode = GameMaster.GameMode.Story;
        Application.LoadLevel("Level03");
        Assert.Equal(0, gm.pScore);
        Assert.Equal(1, gm.multiplier);

        // Even in Sequence mode, loading Level00 drops the run's score and multiplier. The league
        // number set by Level03 stays at 2.
        gm.pr_gameMode = GameMaster.GameMode.Sequence;
        gm.AddPlayerScore(10);
        gm.AddMultiplier(1);
        Application.LoadLevel("Level00");
        Assert.Equal(0, gm.pScore);
        Assert.Equal(1, gm.multiplier);
        Assert.Equal(2, gm.pr_leagueLevelNumber);
    }

    [Fact]
    public void PickupsGiveTheirAmountOnceToThePlayer()
    {
        // The player collider gets a vp_FPPlayerEventHandler and the crate does not. A trigger
        // from the crate is expected to change nothing.
        Collider player = null, crate = null;
        World.Reset("Level01", () =>
        {
            World.Achievements();
            player = World.Add<Collider>("Player");
            player.gameObject.AddComponent<vp_FPPlayerEventHandler>();
            crate = World.Add<Collider>("Crate");
            World.Add<MultiplierPickup>("Multiplier").MultiplierToken = 2;
            World.Add<PowerCubePickup>("Cube");
        });
        GameMaster gm = GameMaster.Instance;
        GameObject multiplier = GameObject.Find("Multiplier"), cube = GameObject.Find("Cube");

        // The trigger handler is called directly by message, in the way physics would call it.
        multiplier.SendMessage("OnTriggerEnter", crate);
        Assert.Equal(1, gm.multiplier);
        multiplier.SendMessage("OnTriggerEnter", player);
        cube.SendMessage("OnTriggerEnter", player);
        // Each pickup counts only once. The token of 2 lifts the multiplier from 1 to 3, the cube
        // adds 1, and the cube object and its PowerCubePickup are expected to be gone afterwards.
        multiplier.SendMessage("OnTriggerEnter", player);
        cube.SendMessage("OnTriggerEnter", player);
        Assert.Equal(3, gm.multiplier);
        Assert.Equal(1, gm.pCube);
        Assert.Null(GameObject.Find("Cube"));
        Assert.Empty(Object.FindObjectsOfType<PowerCubePickup>());
    }

    [Fact]
    public void HudShowsClipAmmoAndHealth()
    {
        vp_FPPlayerEventHandler player = null;
        EnergyBar ammo = null, health = null;
        UILabel clip = null;
        // Components are added to inactive objects, and their links are set before
        // SetActive(true). Unity defers Awake and OnEnable until activation, so those calls
        // already see the bar and player references.
        World.Reset("Level01", () =>
        {
            ammo = World.Add<EnergyBar>("AmmoBar");
            health = World.Add<EnergyBar>("HealthBar");
            GameObject go = World.Make("Player");
            go.SetActive(false);
            player = go.AddComponent<vp_FPPlayerEventHandler>();
            go.AddComponent<NGUIAmmoBar>().barGameObject = ammo.gameObject;
            go.AddComponent<NGUIBar>().barGameObject = health.gameObject;
            go.SetActive(true);
            clip = World.Make("ClipLabel").AddComponent<UILabel>();
            clip.gameObject.SetActive(false);
            clip.gameObject.AddComponent<NGUIAmmo>().playerObject = go;
            clip.gameObject.SetActive(true);
        });
        // Values are set through the player event handler. One frame then lets the HUD scripts
        // read them.
        player.CurrentWeaponClipCount.Set(7);
        player.CurrentWeaponAmmoCount.Set(30);
        player.CurrentWeaponMaxAmmoCount.Set(60);
        player.Health.Set(0.75f);
        World.Frames(1);
        // The clip count is shown with a leading space. The ammo bar holds ammo over max ammo, 30
        // / 60 = 0.5, and a health of 0.75 is shown as 75.
        Assert.Equal(" 7", clip.text);
        Assert.Equal(0.5f, ammo.ValueF);
        Assert.Equal(60, ammo.valueMax);
        Assert.Equal(75, health.valueCurrent);

        // In the second pass, health 0.2 gives 20 and ammo 15 / 60 gives 0.25.
        player.Health.Set(0.2f);
        player.CurrentWeaponAmmoCount.Set(15);
        World.Frames(1);
        Assert.Equal(20, health.valueCurrent);
        Assert.Equal(0.25f, ammo.ValueF);
    }

    [Fact]
    public void SpawnerFillsFreePointsAndFreesThemWhenTheirObjectGoes()
    {
        SI_Spawner spawner = null;
        World.Reset("Level01", () =>
        {
            World.Make("Enemy");
            spawner = World.Make("Spawner").AddComponent<SI_Spawner>();
            // Two spawn points are placed as children of the spawner, so at most two spawns can
            // exist at the same time.
            World.Make("PointA", spawner.transform).transform.localPosition = new Vector3(5, 0, 0);
            World.Make("PointB", spawner.transform).transform.localPosition = new Vector3(-5, 0, 0);
            spawner.m_spawnPool = new[]
            {
                new SI_Spawner.SpawnItem { m_spawnObject = GameObject.Find("Enemy").transform, m_minSpawnTime = 1f, m_maxSpawnTime = 1f }
            };
        });
        // Spawns are counted by their SI_SpawnTracker. The Enemy template has none, since the
        // count starts at 0 while it exists.
        System.Func<int> spawned = () => Object.FindObjectsOfType<SI_SpawnTracker>().Length;
        // With the minimum and maximum spawn time both 1, nothing has appeared after 45 frames and
        // one spawn exists after 55. That spawn is parented to a point and placed exactly on it.
        World.Frames(45);
        Assert.Equal(0, spawned());
        World.Frames(10);
        Assert.Equal(1, spawned());
        SI_SpawnTracker first = Object.FindObjectOfType<SI_SpawnTracker>();
        Assert.Equal(first.transform.parent.position, first.transform.position);
        // The second point fills next. After that, further frames add nothing because both points
        // are taken.
        World.Frames(50);
        Assert.Equal(2, spawned());
        World.Frames(50);
        Assert.Equal(2, spawned());

        // Destroying a spawn frees its point, and the point refills. With m_lifeTime at 0.5, the
        // new spawn is gone 30 frames later and the point is empty again.
        Transform freed = first.transform.parent;
        Object.Destroy(first.gameObject);
        spawner.m_spawnPool[0].m_lifeTime = 0.5f;
        World.Frames(50);
        Assert.Equal(2, spawned());
        Assert.Equal(1, freed.childCount);
        World.Frames(30);
        Assert.Equal(1, spawned());
        Assert.Equal(0, freed.childCount);
    }
}
