/*
 * Each test resets the menu or a level with this test's server port. Players are registered
 * through HighScoreHandler or the name-entry panel. World.Until then waits for posts and fetches,
 * which finish over later frames. Helpers build panels inactive and wire them before activation,
 * wipe the saved prefs to act as a fresh machine, and turn callback requests into blocking calls
 * that also keep the last Result.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Name entry, posting, league tables and player info against the score-server stand-in, started
/// on a free loopback port for each test.
/// </summary>
public class OnlineTests : IDisposable
{
    private readonly int m_port = World.FreePort();
    private readonly ScoreServer m_server;

    /// <summary>
    /// xUnit creates a new instance of the class for every test and disposes it afterwards, so each
    /// test has its own port and server.
    /// </summary>
    public OnlineTests()
    {
        m_server = new ScoreServer(m_port);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    /// <summary>
    /// Holds the panel's objects so tests can fill the inputs and read the message text and the
    /// focused object.
    /// </summary>
    private class NameEntryMenu
    {
        public GameObject m_menu, m_page, m_messagePage, m_ok, m_next;
        public UI_NameEntry m_entry;
        public UIInput m_name, m_pw;
        public UILabel m_message;
    }

    /// <summary>The menu's name entry panel, as the menu scene holds it, switched on last.</summary>
    private static NameEntryMenu NameEntry()
    {
        // Every link of UI_NameEntry is set before m_menu goes active, so the panel's enable-time
        // logic finds all of them.
        NameEntryMenu m = new NameEntryMenu();
        m.m_menu = World.Make("NameEntryMenu");
        m.m_menu.SetActive(false);
        m.m_entry = World.Add<UI_NameEntry>("NameEntry", m.m_menu.transform);
        m.m_page = World.Make("NameEntryPage", m.m_menu.transform);
        m.m_name = World.Add<UIInput>("NameInput", m.m_page.transform);
        m.m_pw = World.Add<UIInput>("PWInput", m.m_page.transform);
        m.m_messagePage = World.Make("MessagePage", m.m_menu.transform);
        m.m_message = World.Add<UILabel>("MessageLabel", m.m_messagePage.transform);
        m.m_ok = World.Make("OKButton", m.m_messagePage.transform);
        m.m_next = World.Make("MainMenu");
        m.m_next.SetActive(false);
        // The offensive-name check reads this list, which is loaded from Resources.
        m.m_entry.m_badNamesList = Resources.Load("BadNames") as TextAsset;
        m.m_entry.m_nameEntryObject = m.m_name.gameObject;
        m.m_entry.m_pwEntryObject = m.m_pw.gameObject;
        m.m_entry.m_nameEntryPage = m.m_page;
        m.m_entry.m_nameEntryMenu = m.m_menu;
        m.m_entry.m_messagePage = m.m_messagePage;
        m.m_entry.m_messageLableObject = m.m_message.gameObject;
        m.m_entry.m_okButtonObject = m.m_ok;
        m.m_entry.m_nextPanelObject = m.m_next;
        m.m_menu.SetActive(true);
        return m;
    }

    /// <summary>
    /// The name is submitted before the password, and each value is set on its input first, as the
    /// two pages would do it.
    /// </summary>
    private static void Enter(NameEntryMenu m, string name, string pw)
    {
        m.m_name.value = name;
        m.m_entry.SubmitName();
        m.m_pw.value = pw;
        m.m_entry.SubmitPW();
    }

    /// <summary>
    /// Passes this test's port to World.Reset together with the menu builder.
    /// </summary>
    private void Menu()
    {
        World.Reset("Level00", () =>
        {
            World.Achievements();
        }, m_port);
    }

    /// <summary>
    /// A fresh save, as on another machine. Rereading posts the emptied total, so this waits for
    /// the handler to be free again.
    /// </summary>
    private static void NewSave()
    {
        // Prefs are cleared before ReRead so GameMaster reloads empty values. The connection is
        // then reset, and the wait for Ready lets the post of the emptied total finish.
        PlayerPrefs.DeleteAll();
        GameMaster.Instance.ReRead();
        HighScoreHandler.Instance.resetConnection();
        Assert.True(World.Until(() => HighScoreHandler.Instance.currentStatus == HighScoreHandler.Status.Ready));
    }

    private static void Register(string name, string pw)
    {
        // Every registration starts from a new save, so one test can register several players. The
        // one registered last is the local player.
        NewSave();
        HighScoreHandler.Instance.AddAndCheckPlayer(name, pw);
        Assert.True(World.Until(() => HighScoreHandler.Instance.playerConnected));
    }

    /// <summary>
    /// The Result passed to the most recent Fetch callback, read by tests after a fetch.
    /// </summary>
    private static HighScoreHandler.Result s_result;

    /// <summary>
    /// Issues the request with a callback that records the result and the data, then waits until
    /// data arrives. A callback that gives null data counts as no answer, and the wait fails.
    /// </summary>
    private static string Fetch(Action<HighScoreHandler.Callback> request)
    {
        string answer = null;
        request((result, data) => { s_result = result; answer = data; });
        Assert.True(World.Until(() => answer != null));
        return answer;
    }

    [Fact]
    public void NewPlayerIsRegisteredFromTheNameEntry()
    {
        Menu();
        NameEntryMenu m = NameEntry();
        // Opening the panel puts focus on the name input.
        Assert.Same(m.m_name.gameObject, UICamera.selectedObject);

        // The message reads Checking as soon as the password is submitted, while the request is
        // still running.
        Enter(m, "alice", "secret");
        Assert.Equal("Checking", m.m_message.text);
        // Two extra frames after the ID arrives let the panel hand over to the next one.
        Assert.True(World.Until(() => GameMaster.Instance.GetPlayerOLID() > 0));
        World.Frames(2);

        GameMaster gm = GameMaster.Instance;
        Assert.True(m.m_next.activeSelf);
        Assert.False(m.m_menu.activeSelf);
        // The name is stored upper-cased, and the password as Encript of the upper-cased name and
        // password. The first player on a fresh server gets OLID and OLSID 1 and no Steam ID, and
        // the handler ends unlocked.
        Assert.Equal("ALICE", gm.GetPlayerName());
        Assert.Equal(HighScoreHandler.Instance.Encript("ALICE", "SECRET"), gm.GetPlayerPW());
        Assert.Equal(1, gm.GetPlayerOLID());
        Assert.Equal(1, gm.GetOLSID());
        Assert.Equal(string.Empty, gm.GetSteamID());
        Assert.False(HighScoreHandler.Instance.locked);
    }

    [Fact]
    public void NameEntryRefusesEmptyOffensiveAndTakenNames()
    {
        Menu();
        // A player is registered and a new save is then made, so the server already holds that
        // name. The Steam connection is marked invalid for the panel.
        Register("BOB", "first");
        NewSave();
        SI_SteamManager.Instance.m_validSteamConnection = false;
        NameEntryMenu m = NameEntry();

        // Local checks answer at once: an empty name is too short, focus moves to the OK button,
        // and the skip flag stays off.
        Enter(m, "", "pw");
        Assert.StartsWith("Name or PW are too short", m.m_message.text);
        Assert.Same(m.m_ok, UICamera.selectedObject);
        Assert.False(GameMaster.Instance.skipNameEntryScreen);

        // A name caught by the bad-names list is refused before any request is sent.
        Enter(m, "bigCrapper", "pw");
        Assert.StartsWith("Chosen Name Is Offensive", m.m_message.text);

        // Names are upper-cased, so the registered name typed in lower case still counts as taken.
        // The refusal keeps the panel open and the OLID at -1.
        Enter(m, "bob", "second");
        Assert.Equal("Checking", m.m_message.text);
        Assert.True(World.Until(() => m.m_message.text.StartsWith("Player Name Taken")));
        Assert.True(m.m_menu.activeSelf);
        Assert.Equal(-1, GameMaster.Instance.GetPlayerOLID());
    }

    [Fact]
    public void DuplicatedSaveIsRefusedAndARecognisedPlayerMovesOn()
    {
        Menu();
        // Registering and then setting the stored OLID back to -1 is expected to make the next
        // registration be refused as a duplicated save file.
        HighScoreHandler.Instance.AddAndCheckPlayer("CAROL", "pw");
        Assert.True(World.Until(() => HighScoreHandler.Instance.playerConnected));
        GameMaster.Instance.SetPlayerOLID(-1);
        HighScoreHandler.Instance.resetConnection();
        SI_SteamManager.Instance.m_validSteamConnection = false;

        NameEntryMenu m = NameEntry();
        Enter(m, "dan", "pw");
        Assert.True(World.Until(() => m.m_message.text.StartsWith("Illegal Duplication of Save File")));

        // A stored player is checked again; with no server answering, the screen moves on.
        GameMaster.Instance.SetPlayerOLID(1);
        // Switching the panel off and on again reruns its enable-time check. It shows Checking
        // Connection while the server is stopped.
        HighScoreHandler.Instance.resetConnection();
        m_server.Stop();
        m.m_menu.SetActive(false);
        m.m_menu.SetActive(true);
        Assert.Equal("Checking Connection", m.m_message.text);
        Assert.True(World.Until(() => m.m_next.activeSelf));
        Assert.False(m.m_menu.activeSelf);
    }

    [Fact]
    public void ScoresAndTimesArePostedAndFlagsClearedOnlyAfterSuccess()
    {
        World.Reset("Level01", () =>
        {
            World.Achievements();
        }, m_port);
        GameMaster gm = GameMaster.Instance;
        HighScoreHandler handler = HighScoreHandler.Instance;
        SI_SteamManager.Instance.m_validSteamConnection = false;
        gm.pr_gameMode = GameMaster.GameMode.Survival;

        // Stored before any player is registered: it stays pending.
        gm.SetNewHighScoreCurrentLevel(500);
        // Registering does not post the pending score by itself. The ReRead that follows does, and
        // that clears the dirty flag.
        handler.AddAndCheckPlayer("DAVE", "pw");
        Assert.True(World.Until(() => handler.playerConnected));
        Assert.True(gm.CheckForDirtyLevelScores());

        gm.ReRead();
        Assert.True(World.Until(() => !gm.CheckForDirtyLevelScores()));
        // The posted row begins with the player's name and 500.
        Assert.StartsWith("DAVE:500:1:1", Fetch(cb => handler.GetLevelScores(GameMaster.GameMode.Survival, 0, 10, cb)));

        // A time of 12.345 reaches the times table, which is the mode plus 10, as 1234: hundredths
        // with the rest dropped.
        gm.SetNewSurvivalTimeCurrentLevel(12.345f);
        Assert.True(World.Until(() => !gm.CheckForDirtyLevelTime()));
        Assert.StartsWith("DAVE:1234:", Fetch(cb => handler.GetLevelScores(GameMaster.GameMode.Survival + 10, 0, 10, cb)));

        // The server keeps the best; a failed post leaves the flag set.
        handler.SendScore(GameMaster.GameMode.Survival, 0, 300);
        Assert.True(World.Until(() => handler.currentStatus == HighScoreHandler.Status.Ready));
        string root = "http://127.0.0.1:" + m_port + "/vwars/";
        // Pointing m_sendLevelTime at a missing script makes the post of 900 fail. The score flag
        // stays set, and the server still shows 500.
        handler.m_sendLevelTime = root + "missing.php?";
        gm.SetNewHighScoreCurrentLevel(900);
        World.Frames(50);
        Assert.True(World.Until(() => handler.currentStatus == HighScoreHandler.Status.Ready));
        Assert.True(gm.CheckForDirtyLevelScores());
        Assert.StartsWith("DAVE:500:", Fetch(cb => handler.GetLevelScores(GameMaster.GameMode.Survival, 0, 10, cb)));

        // Steam posts only once its connection is back, and clears the Steam flags.
        Assert.Equal(1, PlayerPrefsX.GetInt("Survival 0_DirtySteamHighTime", 1));
        // Once the URL and the Steam connection are back, ReRead posts 900, and both Steam flags
        // read -1.
        handler.m_sendLevelTime = root + "addHighScore.php?";
        SI_SteamManager.Instance.m_validSteamConnection = true;
        gm.ReRead();
        Assert.True(World.Until(() => PlayerPrefsX.GetInt("Survival 0_DirtySteamHighTime", 1) == -1 && !gm.CheckForDirtyLevelScores()));
        Assert.Equal(-1, PlayerPrefsX.GetInt("Survival 0_DirtySteamHighScore", 1));
        Assert.StartsWith("DAVE:900:", Fetch(cb => handler.GetLevelScores(GameMaster.GameMode.Survival, 0, 10, cb)));
    }

    /// <summary>A league table as the menu holds it, switched on last.</summary>
    private static GameObject LeagueTable()
    {
        // Six named labels and a scroll view are in place before UI_HighScoreDisplay is added.
        // Activation shows the loading text at once.
        GameObject table = World.Make("LeagueTable");
        table.SetActive(false);
        foreach (string column in new[] { "Name", "Rank", "Score", "HeaderText", "Level", "Mode" })
        {
            World.Add<UILabel>(column, table.transform);
        }
        World.Add<UIScrollView>("Scroll View", table.transform);
        table.AddComponent<UI_HighScoreDisplay>();
        table.SetActive(true);
        return table;
    }

    /// <summary>
    /// Returns the text of the named column's label under the table.
    /// </summary>
    private static string Column(GameObject table, string name)
    {
        return table.transform.FindChildAll(name).GetComponent<UILabel>().text;
    }

    [Fact]
    public void LeagueTableShowsTheServerRowsWithTheOwnRowInRed()
    {
        Menu();
        // Three players post 900, 100 and 700, and the last one registered becomes the local
        // player. The wait confirms the last post has reached the server.
        Register("ZED", "pw");
        HighScoreHandler.Instance.SendScore(GameMaster.GameMode.Story, 0, 900);
        Register("ABE", "pw");
        HighScoreHandler.Instance.SendScore(GameMaster.GameMode.Story, 0, 100);
        Register("ERIN", "pw");
        HighScoreHandler.Instance.SendScore(GameMaster.GameMode.Story, 0, 700);
        Assert.True(World.Until(() => Fetch(cb => HighScoreHandler.Instance.GetLevelScores(GameMaster.GameMode.Story, 0, 10, cb)).Contains("ERIN")));

        GameMaster gm = GameMaster.Instance;
        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.pr_leagueLevelNumber = 0;
        gm.pr_menuName = "Iduzelum Valley";
        GameObject table = LeagueTable();
        // Before the rows arrive, the name column shows the loading text. The level and mode
        // labels show pr_menuName and the mode.
        Assert.Equal("Getting High Scores", Column(table, "Name"));
        Assert.Equal("Iduzelum Valley", Column(table, "Level"));
        Assert.Equal("Story", Column(table, "Mode"));

        Assert.True(World.Until(() => Column(table, "Name").Contains("ABE")));
        World.Frames(3);
        // Rows are sorted by score: 900, 700, 100. The top row and the local player's row each
        // carry their own colour code, and scores and ranks have their own prefixes, with
        // two-digit ranks.
        string[] names = Column(table, "Name").Split('\n');
        Assert.Equal("[5DD5FF]ZED", names[0]);
        Assert.Equal("[FF0505]ERIN[-]", names[1]);
        Assert.Equal("[FFFFFF]900", Column(table, "Score").Split('\n')[0]);
        Assert.StartsWith("[FF6F00]01", Column(table, "Rank"));

        // Plain rows take a colour that moves on every frame.
        string first = Column(table, "Name").Split('\n')[2];
        // Three frames apart, the third row's colour prefix changes while its text stays the same.
        World.Frames(3);
        string second = Column(table, "Name").Split('\n')[2];
        Assert.Matches(@"^\[[0-9A-F]{6}\]ABE\[-\]$", first);
        Assert.NotEqual(first, second);

        // With the greeting unanswered, the table is still fetched.
        Menu();
        // The greeting URL points at a free port where no server runs. The fetch still returns
        // rows and reports Success.
        HighScoreHandler.Instance.m_helloURL = "http://127.0.0.1:" + World.FreePort() + "/vwars/hello4_.php?";
        Assert.StartsWith("ZED:900", Fetch(cb => HighScoreHandler.Instance.GetLevelScores(GameMaster.GameMode.Story, 0, 10, cb)));
        Assert.Equal(HighScoreHandler.Result.Success, s_result);
    }

    [Fact]
    public void TimesTableOverallTableAndEmptyTable()
    {
        Menu();
        Register("GIL", "pw");
        GameMaster gm = GameMaster.Instance;
        // 12345 is a time in hundredths, shown as 02:03:45, that is 2 min 3.45 s. pr_timeHSOveride
        // makes the table show the times list for Survival level 2.
        HighScoreHandler.Instance.SendScore(GameMaster.GameMode.Survival + 10, 2, 12345);
        HighScoreHandler.Instance.SendBestScore(4200);

        gm.pr_gameMode = GameMaster.GameMode.Survival;
        gm.pr_leagueLevelNumber = 2;
        gm.pr_timeHSOveride = true;
        GameObject times = LeagueTable();
        Assert.True(World.Until(() => Column(times, "Score").Contains("02:03:45")));
        UnityEngine.Object.Destroy(times);

        // Overall mode shows the best-game scores and puts Overall in the level label.
        gm.pr_gameMode = GameMaster.GameMode.Overall;
        gm.pr_timeHSOveride = false;
        GameObject overall = LeagueTable();
        Assert.Equal("Overall", Column(overall, "Level"));
        Assert.True(World.Until(() => Column(overall, "Score").Contains("4200")));
        UnityEngine.Object.Destroy(overall);

        // Deadline level 5 has no rows. Its rank column still gets its prefix, and the player's
        // name is absent.
        gm.pr_gameMode = GameMaster.GameMode.Deadline;
        gm.pr_leagueLevelNumber = 5;
        GameObject empty = LeagueTable();
        Assert.True(World.Until(() => Column(empty, "Rank").StartsWith("[FF6F00]")));
        Assert.DoesNotContain("GIL", Column(empty, "Name"));
    }

    [Fact]
    public void PlayerInfoIsHandedOnOnlyWhenItsHashChecksOut()
    {
        Menu();
        Register("FAY", "pw");
        HighScoreHandler handler = HighScoreHandler.Instance;
        handler.SendBestScore(4200);
        // Best game scores come back with the player's name and 4200 at the start.
        Assert.StartsWith("FAY:4200:", Fetch(cb => handler.GetBestGameScore(10, cb)));

        string url = handler.m_getPlayerInfo;
        // A missing endpoint makes the callback deliver the text Error.
        handler.m_getPlayerInfo = url.Replace("getPlayerStats", "missing");
        Assert.Equal("Error", Fetch(handler.GetPlayerInfo));
        handler.m_getPlayerInfo = url;
        string[] info = Fetch(handler.GetPlayerInfo).Split('\n');
        Assert.Equal(HighScoreHandler.Result.Success, s_result);
        Assert.Equal("FAY", info[0]);
        Assert.Equal("1:1:4200", info[2]);
        Assert.Contains("100:1:4200", info);

        // A wrong stored password makes the server answer fail_credential.
        GameMaster.Instance.SetPlayerPW("not the password");
        Assert.Equal("fail_credential", Fetch(handler.GetPlayerInfo));
    }
}
