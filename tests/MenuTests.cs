/*
 * Builds menu scenes by hand and drives them with messages, in the way NGUI delivers clicks. The
 * tests cover the sound toggles, the level-select buttons, panel switching, the exit-to-level flow
 * and pausing. Helpers create transitions, labelled buttons and a pause handler wired to a player.
 * Objects whose scripts read their fields when enabled are built inactive and switched on after
 * wiring. Transitions and level loads finish over later frames, so many checks wait with
 * World.Until or World.Frames.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>A transition object as the menus hold it: EMTransition with its handler, off until played.</summary>
    public static EMTransition Transition(string name)
    {
        // The EMTransition is read from the object after the handler has been added. The tests use
        // its object's activeSelf to tell whether a transition has started.
        GameObject go = World.Make(name);
        go.SetActive(false);
        return go.AddComponent<IconTransitionHandler>().GetComponent<EMTransition>();
    }

    /// <summary>
    /// Each button gets a child named Label, whose text the menu scripts read or set.
    /// </summary>
    private static T Button<T>(string name, string label, Transform parent = null) where T : Component
    {
        T button = World.Add<T>(name, parent);
        World.Add<UILabel>("Label", button.transform).text = label;
        return button;
    }

    /// <summary>
    /// Sends OnClick by message, as NGUI does for a clicked object.
    /// </summary>
    private static void Click(Component button)
    {
        button.SendMessage("OnClick");
    }

    [Fact]
    public void SoundButtonsFlipTheirSettingAndTheMutersFollow()
    {
        AudioSource music = null, effect = null;
        ButtonMusicHandler musicButton = null;
        ButtonSoundHandler soundButton = null;
        // The first run and the restart use the same builder, so the restart gets fresh objects
        // with the same names.
        System.Action menu = () =>
        {
            musicButton = Button<ButtonMusicHandler>("MusicButton", "");
            soundButton = Button<ButtonSoundHandler>("SoundButton", "");
            music = World.Add<AudioSource>("Music");
            music.gameObject.AddComponent<MusicMuter>();
            effect = World.Add<AudioSource>("Explosion");
            World.Add<AudioSource>("LevelStart").gameObject.AddComponent<OnLevelStart>().m_levelStartSound = new AudioClip { name = "start" };
        };
        World.Reset("Level00", menu);
        GameMaster gm = GameMaster.Instance;
        // OnLevelStart plays its clip in the first frame. The log records each played sound as
        // [sound] followed by the clip name.
        Assert.Contains("[sound] start", World.Log(() => World.Frames(1)));
        UILabel musicLabel = musicButton.GetComponentInChildren<UILabel>();
        Assert.Equal("MUSIC ON", musicLabel.text);
        // Only the plain effect source is expected to gain an SFXMuter. The music source, which
        // has a MusicMuter, gets none.
        Assert.NotNull(effect.GetComponent<SFXMuter>());
        Assert.Null(music.GetComponent<SFXMuter>());

        // Both toggles go from on to off. The labels follow after one frame, both sources are
        // muted, and a one-shot then leaves nothing in the log.
        Click(musicButton);
        Click(soundButton);
        World.Frames(1);
        Assert.Equal("MUSIC OFF", musicLabel.text);
        Assert.Equal("SOUND FX OFF", soundButton.GetComponentInChildren<UILabel>().text);
        Assert.True(music.mute);
        Assert.True(effect.mute);
        Assert.DoesNotContain("boom", World.Log(() => effect.PlayOneShot(new AudioClip { name = "boom" })));

        // A restart reads the settings back, and the muters hold from the load: the level-start
        // sound in the first frame's Start is not heard.
        World.Reset("Level00", menu, newSave: false);
        Assert.True(music.mute);
        Assert.DoesNotContain("start", World.Log(() => World.Frames(1)));
        Assert.Equal("MUSIC OFF", musicButton.GetComponentInChildren<UILabel>().text);
        // Turning music back on unmutes only the music source, and the effects setting stays off.
        Click(musicButton);
        World.Frames(1);
        Assert.False(music.mute);
        Assert.True(effect.mute);
    }

    [Fact]
    public void LevelButtonsFollowUnlocksAndLeagueMode()
    {
        GameObject levels = null, league = null;
        UI_LeagueTableSwitcher level1 = null, level2 = null, custom = null;
        World.Reset("Level00", () => World.Achievements());
        GameMaster gm = GameMaster.Instance;
        // Clicking the mode setter while m_menuLeagueTable is set puts the menu into league-table
        // mode for Deadline.
        gm.pr_gameMode = GameMaster.GameMode.Deadline;
        UI_MenuModeSet leagueMode = World.Add<UI_MenuModeSet>("LeagueTables");
        leagueMode.m_menuLeagueTable = true;
        Click(leagueMode);

        // Both panels start inactive, and the buttons are built under the level panel. Activating
        // that panel last is the point at which the buttons read their lock state.
        levels = World.Make("LevelSelect");
        levels.SetActive(false);
        league = World.Make("LeagueTable");
        league.SetActive(false);
        foreach (string name in new[] { "Level01", "Level02", "Custom" })
        {
            UI_LeagueTableSwitcher button = Button<UI_LeagueTableSwitcher>(name, name + " Name", levels.transform);
            button.gameObject.AddComponent<UIButton>();
            button.m_currentPanelObject = levels;
            button.m_leagueTablePanelObject = league;
            ExitMenu exit = button.gameObject.AddComponent<ExitMenu>();
            exit.m_transitionIn = Transition("In");
            exit.m_transitionOut = Transition("Out");
            if (name == "Level01") level1 = button;
            else if (name == "Level02") level2 = button;
            else custom = button;
        }
        // The custom button is tied to level 4 through the override, and that level is still
        // locked on a fresh save.
        custom.m_levelNumberOverride = 4;
        levels.SetActive(true);

        // Only level 0 is open on a fresh save. Its UIButton is enabled with a disabled-colour
        // alpha of 0.2, and in league mode its ExitMenu is off, so a click opens the table instead
        // of leaving the menu.
        Assert.True(level1.isEnabled);
        Assert.True(level1.GetComponent<UIButton>().isEnabled);
        Assert.Equal(0.2f, level1.GetComponent<UIButton>().disabledColor.a);
        Assert.False(level1.GetComponent<ExitMenu>().enabled);
        Assert.False(level2.isEnabled);
        Assert.False(level2.GetComponent<UIButton>().isEnabled);
        Assert.False(custom.isEnabled);

        // A click in league mode records the button's level number and its label text, then swaps
        // the level panel for the league table.
        Click(level1);
        Assert.Equal(0, gm.pr_leagueLevelNumber);
        Assert.Equal("Level01 Name", gm.pr_menuName);
        Assert.True(league.activeSelf);
        Assert.False(levels.activeSelf);

        // Play mode: an unlocked level keeps its ExitMenu, a click only records the level.
        leagueMode.m_menuLeagueTable = false;
        // The second button re-reads its lock state only because the panel is reactivated after
        // Deadline level 1 is unlocked.
        Click(leagueMode);
        gm.UnlockLevel(GameMaster.GameMode.Deadline, 1);
        league.SetActive(false);
        levels.SetActive(true);
        Assert.True(level2.isEnabled);
        Assert.True(level2.GetComponent<ExitMenu>().enabled);
        Click(level2);
        Assert.Equal(1, gm.pr_leagueLevelNumber);
        Assert.False(league.activeSelf);
        Assert.True(levels.activeSelf);

        // m_unlockAllLevels overrides the locks. The panel is toggled off and on so the buttons
        // check again.
        gm.globalSettings.m_unlockAllLevels = true;
        levels.SetActive(false);
        levels.SetActive(true);
        Assert.True(custom.isEnabled);
    }

    [Fact]
    public void SwitchMenuSwapsPanelsAndPlaysItsSound()
    {
        // A UICamera object exists before the button, and three frames pass before the click so
        // that start-up has run.
        World.Reset("Level00", () => World.Add<Camera>("UICamera"));
        GameObject main = World.Make("MainMenu");
        GameObject modes = World.Make("ModeSelect");
        modes.SetActive(false);
        IconSwitchMenu button = World.Add<IconSwitchMenu>("Button_1_Play", main.transform);
        button.currentPanelObject = main;
        button.nextPanelObject = modes;
        button.m_selectSound = new AudioClip { name = "select" };
        World.Frames(3);

        // The click plays the select clip and swaps the panels at once, without any transition.
        Assert.Contains("[sound] select", World.Log(() => Click(button)));
        Assert.True(modes.activeSelf);
        Assert.False(main.activeSelf);
    }

    /// <summary>
    /// Builds a player with vp_FPInput and an event handler, plus an IconPauseHandler. While
    /// paused, the handler shows pauseMenu and hides hud and every object tagged Enemy.
    /// </summary>
    private static IconPauseHandler PauseHandler(GameObject pauseMenu, GameObject hud)
    {
        World.Add<vp_FPInput>("Player").gameObject.AddComponent<vp_FPPlayerEventHandler>();
        IconPauseHandler pause = World.Add<IconPauseHandler>("PauseHandler");
        pause.m_transitionIn = Transition("PauseIn");
        pause.m_transitionOut = Transition("PauseOut");
        pause.m_enableOnPause = new[] { pauseMenu };
        pause.m_disableOnPause = new[] { hud };
        pause.m_tagsDisableOnPause = new[] { "Enemy" };
        return pause;
    }

    [Fact]
    public void ExitMenuPlaysBothTransitionsThenSwapsLoadsAndUnpauses()
    {
        GameObject next = null, current = null;
        ExitMenu exit = null;
        vp_FPPlayerEventHandler player = null;
        World.Reset("Level00", () =>
        {
            World.Achievements();
            next = World.Make("LevelSelect");
            next.SetActive(false);
            current = World.Make("MainMenu");
            // Both panels are kept across the level load so their state can still be checked once
            // Level01 has arrived.
            Object.DontDestroyOnLoad(next);
            Object.DontDestroyOnLoad(current);
            PauseHandler(World.Make("PauseMenu"), World.Make("HUD"));
            player = Object.FindObjectOfType<vp_FPPlayerEventHandler>();
            exit = World.Add<ExitMenu>("PlayButton");
            exit.m_transitionIn = Transition("ExitIn");
            exit.m_transitionOut = Transition("ExitOut");
            exit.m_activateList = new[] { next };
            exit.m_deactivateList = new[] { current };
            exit.m_levelToLoad = "Level01";
        });
        Host.AddLevel("Level01", () => World.Make("Arena"));
        GameMaster.Instance.pr_gameMode = GameMaster.GameMode.Survival;
        World.Frames(1);
        // The player starts paused, so the exit flow's unpause and cursor lock can be observed.
        player.Pause.Set(true);

        // The in-transition starts on the click. The out-transition follows later while the
        // current panel is still shown. Only with the load do the lists swap, the cursor lock and
        // the new level's builder run.
        Click(exit);
        Assert.True(exit.m_transitionIn.gameObject.activeSelf);
        Assert.False(exit.m_transitionOut.gameObject.activeSelf);
        Assert.True(World.Until(() => exit.m_transitionOut.gameObject.activeSelf));
        Assert.True(current.activeSelf);
        Assert.True(World.Until(() => Application.loadedLevelName == "Level01"));
        Assert.True(next.activeSelf);
        Assert.False(current.activeSelf);
        Assert.True(Screen.lockCursor);
        Assert.NotNull(GameObject.Find("Arena"));

        // From the battle menu, Story mode goes to the battle's intro first.
        World.Reset("BattleMenu", () =>
        {
            World.Achievements();
            exit = World.Add<ExitMenu>("BattleButton");
            exit.m_transitionIn = Transition("ExitIn");
            exit.m_transitionOut = Transition("ExitOut");
            exit.m_activateList = new GameObject[0];
            exit.m_deactivateList = new GameObject[0];
            exit.m_levelToLoad = "Battle";
        });
        Host.AddLevel("Battle", () => { });
        Host.AddLevel("BattleIntro", () => { });
        // In Story mode, a target of Battle loads BattleIntro instead.
        GameMaster.Instance.pr_gameMode = GameMaster.GameMode.Story;
        World.Frames(1);
        Click(exit);
        Assert.True(World.Until(() => Application.loadedLevelName != "BattleMenu"));
        Assert.Equal("BattleIntro", Application.loadedLevelName);
    }

    [Fact]
    public void PauseMenuSwapsThroughTransitionsOrAtOnce()
    {
        GameObject menu = null, hud = null, enemy = null, sleeping = null;
        IconPauseHandler pause = null;
        World.Reset("Level01", () =>
        {
            menu = World.Make("PauseMenu");
            menu.SetActive(false);
            hud = World.Make("HUD");
            enemy = World.Make("Enemy");
            enemy.tag = "Enemy";
            // An Enemy-tagged object that is already inactive shows that unpausing restores only
            // the objects that pausing hid.
            sleeping = World.Make("Sleeping");
            sleeping.tag = "Enemy";
            sleeping.SetActive(false);
            pause = PauseHandler(menu, hud);
        });
        vp_FPInput input = Object.FindObjectOfType<vp_FPInput>();
        vp_FPPlayerEventHandler player = Object.FindObjectOfType<vp_FPPlayerEventHandler>();
        World.Frames(1);

        // OnPause plays the in-transition first, and the menu appears only after it. The HUD and
        // the active enemies are switched off, the cursor is unlocked and ForceCursor is set.
        pause.SendMessage("OnPause");
        Assert.True(pause.Paused);
        Assert.True(pause.m_transitionIn.gameObject.activeSelf);
        Assert.False(menu.activeSelf);
        Assert.True(World.Until(() => menu.activeSelf));
        Assert.False(hud.activeSelf);
        Assert.False(enemy.activeSelf);
        Assert.False(Screen.lockCursor);
        Assert.True(input.ForceCursor);

        // On unpause the sleeping enemy stays inactive, and the cursor state goes back to locked
        // without ForceCursor.
        pause.SendMessage("OnUnPause");
        Assert.True(World.Until(() => !menu.activeSelf));
        Assert.True(hud.activeSelf);
        Assert.True(enemy.activeSelf);
        Assert.False(sleeping.activeSelf);
        Assert.True(Screen.lockCursor);
        Assert.False(input.ForceCursor);

        // Pause and UnPause switch the menu at once, without transitions. UnPause is expected to
        // do nothing until the player's Pause value has been set to true.
        pause.SendMessage("Pause");
        Assert.True(menu.activeSelf);
        Assert.False(enemy.activeSelf);
        pause.SendMessage("UnPause");
        Assert.True(menu.activeSelf);
        player.Pause.Set(true);
        pause.SendMessage("UnPause");
        Assert.False(menu.activeSelf);
        Assert.True(enemy.activeSelf);
        // With the menu hidden by hand, a further Pause is expected to leave it inactive.
        menu.SetActive(false);
        pause.SendMessage("Pause");
        Assert.False(menu.activeSelf);
    }
}
