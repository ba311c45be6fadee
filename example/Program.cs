// The start: does Unity's part for the game's scripts. It builds the menu (Level00) and Level01 in
// code as their scenes hold them, runs frames, and reads commands from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Every object made through Make, by name. A later Make with the same name replaces the entry.
    /// Common runs for each scene, so names such as "Camera" and "HighScoreHandler" end up pointing
    /// at the newest scene's objects.
    /// </summary>
    private static readonly Dictionary<string, GameObject> s_named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Set in Main before any level is built, always ending in one '/'. Common appends each script
    /// name to it.
    /// </summary>
    private static string s_serverRoot;
    /// <summary>
    /// Set by BuildLevel and null until Level01 has been built. The touch command passes it to
    /// OnTriggerEnter.
    /// </summary>
    private static Collider s_player;

    /// <summary>
    /// Applies the active flag before returning, so components the caller adds to an inactive
    /// object wait there until SetActive(true). It also registers the object by name for Named.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        s_named[name] = go;
        return go;
    }

    /// <summary>
    /// The new object is always active. Where an object must start inactive, the code calls Make
    /// and then AddComponent.
    /// </summary>
    private static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The text defaults to empty, and Show skips labels with empty text.
    /// </summary>
    private static UILabel Label(string name, GameObject parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object starts inactive. The returned EMTransition is looked up on the object that holds
    /// the new IconTransitionHandler.
    /// </summary>
    private static EMTransition Transition(string name)
    {
        return Make(name, null, false).AddComponent<IconTransitionHandler>().GetComponent<EMTransition>();
    }

    /// <summary>A panel switch button; a mode set on it stands before the switch, as in the menu scene, so the mode is set before the next panel shows.</summary>
    private static IconSwitchMenu Switch(string name, GameObject from, GameObject to, string text, bool? leagueMode = null)
    {
        GameObject go = Make(name, from);
        // A null leagueMode adds no UI_MenuModeSet at all, as for the Achievements and Back
        // buttons.
        if (leagueMode.HasValue) go.AddComponent<UI_MenuModeSet>().m_menuLeagueTable = leagueMode.Value;
        IconSwitchMenu button = go.AddComponent<IconSwitchMenu>();
        button.currentPanelObject = from;
        button.nextPanelObject = to;
        button.m_selectSound = new AudioClip { name = "select" };
        // The label is a child named after the button plus "Label", for example "Play_1Label", so
        // Named can reach it.
        Label(name + "Label", button.gameObject, text);
        return button;
    }

    /// <summary>What every scene holds: the score handler, the achievement manager with its pop-ups, ScoreFlash, a camera with the AudioSource UI sounds play through.</summary>
    private static void Common()
    {
        HighScoreHandler handler = Add<HighScoreHandler>("HighScoreHandler");
        // Each URL is the root plus a script name and '?'. The root already ends in '/', so
        // "hello4_.php?" joins without a doubled slash.
        handler.m_helloURL = s_serverRoot + "hello4_.php?";
        handler.m_addAndCheckUserURL = s_serverRoot + "checkandadduser3.php?";
        handler.m_checkUserURL = s_serverRoot + "checkuser.php?";
        handler.m_sendLevelTime = s_serverRoot + "addHighScore.php?";
        handler.m_getLevelScores = s_serverRoot + "getLevelScores.php?";
        handler.m_getPlayerInfo = s_serverRoot + "getPlayerStats.php?";
        AchievementManager manager = Add<AchievementManager>("AchievementManager");
        manager.m_AchievementRenderer = new[]
        {
            Add<SI_AchievementsCustomRenderer>("Popup1", manager.gameObject),
            Add<SI_AchievementsCustomRenderer>("Popup2", manager.gameObject)
        };
        Add<ScoreFlash>("ScoreFlash");
        // NGUITools.PlaySound looks up a Camera and adds an AudioSource to it when there is none.
        // Adding both here means UI sounds have a source from the start.
        Add<Camera>("Camera").gameObject.AddComponent<AudioSource>();
    }

    private static void BuildMenu()
    {
        Common();
        // MusicMuter mutes this source from its OnEnable on, following GameMaster's music flag.
        Add<AudioSource>("Music").gameObject.AddComponent<MusicMuter>();

        // All four panels start inactive. In this method only the name-entry menu is switched on,
        // at the end.
        GameObject main = Make("MainMenu", null, false);
        GameObject levels = Make("LevelSelect", null, false);
        GameObject league = Make("LeagueTable", null, false);
        GameObject achievements = Make("AchievementsPanel", null, false);

        // Name entry, switched on once its parts are set.
        GameObject menu = Make("NameEntryMenu", null, false);
        UI_NameEntry entry = Add<UI_NameEntry>("NameEntry", menu);
        GameObject page = Make("NameEntryPage", menu);
        entry.m_nameEntryObject = Add<UIInput>("NameInput", page).gameObject;
        entry.m_pwEntryObject = Add<UIInput>("PWInput", page).gameObject;
        entry.m_nameEntryPage = page;
        entry.m_messagePage = Make("MessagePage", menu);
        entry.m_messageLableObject = Label("MessageLabel", entry.m_messagePage).gameObject;
        entry.m_okButtonObject = Make("OKButton", entry.m_messagePage);
        entry.m_nameEntryMenu = menu;
        entry.m_nextPanelObject = main;
        // Resources.Load gives null when no asset has that name, and the as-cast gives null for a
        // non-TextAsset, so m_badNamesList may be null.
        entry.m_badNamesList = Resources.Load("BadNames") as TextAsset;

        // Main menu: play, league tables, achievements, sound, reset, the player and the story messages.
        Label("PlayerName", main).gameObject.AddComponent<NGUIInput>();
        // Both buttons open the same level-select panel. Only the mode passed here, false or true,
        // tells them apart.
        Switch("Play_1", main, levels, "PLAY", false);
        Switch("Leagues_2", main, levels, "LEAGUE TABLES", true);
        Switch("Achievements_3", main, achievements, "ACHIEVEMENTS");
        Label("MusicLabel", Add<ButtonMusicHandler>("MusicButton", main).gameObject);
        Label("SoundLabel", Add<ButtonSoundHandler>("SoundButton", main).gameObject);
        Label("ResetLabel", Add<UI_ButtonResetPrefs>("ResetButton", main).gameObject, "RESET GAME");
        // Messages stays inactive until m_messageActivate is assigned below, so the controller's
        // slots are set before its object becomes active.
        GameObject messages = Make("Messages", main, false);
        List<GameObject> slots = new List<GameObject>();
        foreach (Type type in new[] { typeof(NGUIMessage01), typeof(NGUIMessage02), typeof(NGUIMessage03) })
        {
            // The three message objects hang under main, beside Messages rather than under it, and
            // start inactive. type.Name gives names such as "NGUIMessage01" for Named.
            GameObject message = Make(type.Name, main, false);
            message.AddComponent<UILabel>();
            message.AddComponent(type);
            slots.Add(message);
        }
        messages.AddComponent<UI_MessageController>().m_messageActivate = slots.ToArray();
        messages.SetActive(true);

        // Level select: one button a level; in league mode it opens the league table.
        UI_LeagueTableSwitcher level1 = Add<UI_LeagueTableSwitcher>("Level01", levels);
        level1.gameObject.AddComponent<UIButton>();
        Label("Label", level1.gameObject, "LEVEL 1");
        level1.m_currentPanelObject = levels;
        level1.m_leagueTablePanelObject = league;
        // ExitMenu shares the button with the switcher. It hides only the level-select panel,
        // activates nothing, and targets Level01, one of the two levels Main registers.
        ExitMenu exit = level1.gameObject.AddComponent<ExitMenu>();
        exit.m_transitionIn = Transition("ExitIn");
        exit.m_transitionOut = Transition("ExitOut");
        exit.m_activateList = new GameObject[0];
        exit.m_deactivateList = new[] { levels };
        exit.m_levelToLoad = "Level01";
        Switch("Back_1", levels, main, "BACK");

        // The six labels start empty, so Show leaves them out until something fills them.
        foreach (string column in new[] { "Name", "Rank", "Score", "HeaderText", "Level", "Mode" }) Label(column, league);
        Add<UIScrollView>("Scroll View", league);
        // The display is added after its labels and scroll view already exist as children.
        league.AddComponent<UI_HighScoreDisplay>();
        Switch("Back_2", league, main, "BACK");

        GameObject grid = Make("Grid", achievements);
        grid.AddComponent<UIGrid>().enabled = false;
        // Sixteen slots, Slot0 to Slot15, each with an icon and three labels sharing its index,
        // for example AchName3 under Slot3.
        for (int i = 0; i < 16; i++)
        {
            UI_Achievement slot = Add<UI_Achievement>("Slot" + i, grid);
            Add<UISprite>("Icon" + i, slot.gameObject);
            slot.m_name = Label("AchName" + i, slot.gameObject);
            slot.m_description = Label("AchDescription" + i, slot.gameObject);
            slot.m_progress = Label("AchProgress" + i, slot.gameObject);
        }
        // Added only after all sixteen slots exist under Grid.
        achievements.AddComponent<UI_Achievements>();
        Switch("Back_3", achievements, main, "BACK");

        menu.SetActive(true);
    }

    private static void BuildLevel()
    {
        Common();
        // The player starts inactive so its values, input, inventory and both bar links are set
        // before it is activated at the end of this block.
        GameObject player = Make("Player", null, false);
        // Kept for the touch command. vp_Pickup looks for vp_FPPlayerEventHandler under this
        // collider's root, which is Player.
        s_player = player.AddComponent<Collider>();
        vp_FPPlayerEventHandler events = player.AddComponent<vp_FPPlayerEventHandler>();
        // These values are set while the player is still inactive, so its components see them from
        // their first enable.
        events.Health.Set(1f);
        events.CurrentWeaponClipCount.Set(12);
        events.CurrentWeaponAmmoCount.Set(48);
        events.CurrentWeaponMaxAmmoCount.Set(96);
        player.AddComponent<vp_FPInput>();
        player.AddComponent<vp_IconSimpleInventory>();

        GameObject hud = Make("HUD");
        player.AddComponent<NGUIAmmoBar>().barGameObject = Add<EnergyBar>("AmmoBar", hud).gameObject;
        player.AddComponent<NGUIBar>().barGameObject = Add<EnergyBar>("HealthBar", hud).gameObject;
        player.SetActive(true);
        // ClipLabel stays inactive until NGUIAmmo has its player reference, then it is switched
        // on.
        GameObject clip = Make("ClipLabel", hud, false);
        clip.AddComponent<UILabel>();
        clip.AddComponent<NGUIAmmo>().playerObject = player;
        clip.SetActive(true);

        Add<MultiplierPickup>("Multiplier");
        Add<PowerCubePickup>("Cube1");
        Add<PowerCubePickup>("Cube2");
        // This tag is what m_tagsDisableOnPause names below.
        Make("Enemy").tag = "Enemy";
        Add<AudioSource>("LevelStart").gameObject.AddComponent<OnLevelStart>().m_levelStartSound = new AudioClip { name = "level start" };

        GameObject pauseMenu = Make("PauseMenu", null, false);
        Label("PauseLabel", pauseMenu, "PAUSED");
        IconPauseHandler pause = Add<IconPauseHandler>("PauseHandler");
        pause.m_transitionIn = Transition("PauseIn");
        pause.m_transitionOut = Transition("PauseOut");
        pause.m_enableOnPause = new[] { pauseMenu };
        pause.m_disableOnPause = new[] { hud };
        pause.m_tagsDisableOnPause = new[] { "Enemy" };

        // The score screen is built inactive and nothing here switches it on. It waits for
        // something like the enable command.
        GameObject screen = Make("ScoreScreen", null, false);
        screen.AddComponent<IconTypewriterEffect>();
        IconScoreScreen score = screen.AddComponent<IconScoreScreen>();
        score.m_finalScore = Make("FinalScore", screen);
        score.m_finalScore.AddComponent<UILabel>();
        // Level00 is the menu scene registered in Main.
        score.pr_nextLevel = "Level00";
    }

    /// <summary>
    /// Each frame is one Host.Step followed by a 5 ms sleep, so 200 frames take at least one second
    /// of wall time. A count of zero or less runs none.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Checks s_named first; the go != null test skips entries whose object has been destroyed,
    /// such as those from an unloaded scene. GameObject.Find finds only active objects, so an
    /// inactive one like ScoreScreen can be reached only through s_named. Prints a note and returns
    /// null when neither finds the object, and every caller checks for that.
    /// </summary>
    private static GameObject Named(string name)
    {
        GameObject go;
        if (s_named.TryGetValue(name, out go) && go != null) return go;
        if ((go = GameObject.Find(name)) != null) return go;
        Console.WriteLine("> no object named " + name);
        return null;
    }

    private static void Show()
    {
        // FindObjectsOfType returns only active objects, so labels on hidden panels are not
        // printed.
        foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.text != string.Empty))
        {
            // Later lines of multi-line text are indented, so "A\nB" prints as "> X: A" and then
            // ">   B".
            Console.WriteLine("> " + label.name + ": " + label.text.Replace("\n", "\n>   "));
        }
        // GameMaster.Instance creates a GameMaster when none exists, so show always prints this
        // line.
        GameMaster gm = GameMaster.Instance;
        Console.WriteLine("> GameMaster: player " + gm.GetPlayerName() + ", score " + gm.pScore + ", multiplier " + gm.multiplier +
                          ", power cubes " + gm.pCube + ", level " + Application.loadedLevelName);
    }

    /// <summary>One command; false on quit.</summary>
    private static bool Run(string line)
    {
        // Splits into at most three words, keeping the rest whole. For example, "call Grid Refresh
        // 5" gives call, Grid and "Refresh 5".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without an echo.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        Console.WriteLine("$ " + line.Trim());
        GameObject go;
        switch (words[0])
        {
            case "click":
                if ((go = Named(words[1])) != null) go.SendMessage("OnClick");
                break;
            case "call":
                // call needs a method after the name. Its optional number goes through int.Parse
                // and is sent boxed as an int, so "Refresh 5" sends Refresh with 5, and a
                // non-number throws.
                string[] call = words[2].Split(' ');
                if ((go = Named(words[1])) != null) go.SendMessage(call[0], call.Length > 1 ? (object)int.Parse(call[1]) : null);
                break;
            case "type":
                // The object must hold a UIInput. With no text the value is set to empty.
                if ((go = Named(words[1])) != null) go.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : string.Empty;
                break;
            case "enable":
                if ((go = Named(words[1])) != null) go.SetActive(true);
                break;
            case "touch":
                // Before Level01 has been built, s_player is still null and null is what gets
                // sent.
                if ((go = Named(words[1])) != null) go.SendMessage("OnTriggerEnter", s_player);
                break;
            case "key":
                // Matches KeyCode names ignoring case, so "escape" gives KeyCode.Escape. An
                // unknown name throws.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                // The key is pressed, one frame runs, and it is released, so it is held for
                // exactly that frame.
                Host.Press(key);
                Host.Step();
                Host.Release(key);
                break;
            case "frames":
                Frames(int.Parse(words[1]));
                break;
            case "load":
                // Only Level00 and Level01 are registered in Main.
                Application.LoadLevel(words[1]);
                break;
            case "show":
                Show();
                break;
            case "quit":
                // Main saves again after the loop, so reaching end of input without quit still
                // saves.
                PlayerPrefs.Save();
                return false;
            default:
                Console.WriteLine("> commands: click, call, type, enable, touch, key, frames, load, show, quit");
                break;
        }
        return true;
    }

    /// <summary>The argument is the score server's base URL; without one the stand-in is started on a free port.</summary>
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // Trailing slashes are trimmed and one is added, so "a/b" and "a/b//" both become
            // "a/b/".
            s_serverRoot = args[0].TrimEnd('/') + "/";
        }
        else
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once so the score
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new ScoreServer(port).Start();
            // ScoreServer answers by the last path segment only, so the folder in this root just
            // forms part of each URL.
            s_serverRoot = "http://127.0.0.1:" + port + "/vwars/";
        }
        Console.WriteLine("> score server: " + s_serverRoot);

        // Both builders are registered before the first load. One frame then runs after the menu
        // is loaded.
        Host.AddLevel("Level00", BuildMenu);
        Host.AddLevel("Level01", BuildLevel);
        Application.LoadLevel("Level00");
        Frames(1);

        string line;
        // Runs until input ends or Run returns false, which only quit does.
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
        PlayerPrefs.Save();
    }
}
