/*
 * Checks the score, story-message and timed-message screens by building each one on bare game
 * objects, setting game state first, switching objects on and stepping simulated frames. Score
 * screens come from one helper that keeps the object inactive until the test has set the game
 * state, because the screen does its work when it is switched on. Typed text is checked frame by
 * frame to prove that it grows as a prefix of the full text and never stops partway through a
 * bracketed markup tag. Real-time behaviour is traced by counting frames of a fixed length.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Returns the screen, the breakdown label the typewriter fills and the final-score label, so
    /// that a test can read both texts.
    /// </summary>
    private static (IconScoreScreen, UILabel, UILabel) ScoreScreen()
    {
        GameObject screen = World.Make("ScoreScreen");
        // The object starts inactive so that the screen runs only after the caller has set the
        // game state and reactivated it.
        screen.SetActive(false);
        // The breakdown label is taken from the typewriter's own object, which is the label the
        // typing test watches.
        UILabel breakdown = screen.AddComponent<IconTypewriterEffect>().GetComponent<UILabel>();
        IconScoreScreen score = screen.AddComponent<IconScoreScreen>();
        GameObject final = World.Make("FinalScore", screen.transform);
        final.AddComponent<UILabel>();
        // The final-score child has to be assigned before activation, because the screen writes
        // the final total into this label.
        score.m_finalScore = final;
        return (score, breakdown, final.GetComponent<UILabel>());
    }

    [Fact]
    public void ScoreScreenWorksOutEachModeAndTypesItOut()
    {
        World.Reset("Level01", () =>
        {
            World.Achievements();
            World.Make("Dude").tag = "Dude";
            World.Add<PowerCubePickup>("Cube");
        });
        GameMaster gm = GameMaster.Instance;
        var cases = new (GameMaster.GameMode mode, int expected, string shows)[]
        {
            (GameMaster.GameMode.Story, 95000, "2 OF 3\nBONUS: 20000"),
            (GameMaster.GameMode.Deadline, 12000, "TOTAL BONUS: 8000"),
            (GameMaster.GameMode.Sequence, 12000, "2 X 4000"),
            (GameMaster.GameMode.Survival, 12000, "[FF0000]01:15:50[-]")
        };
        foreach (var c in cases)
        {
            gm.pr_gameMode = c.mode;
            // Every mode sets pScore again here, because the screen writes its computed total back
            // into pScore, as the assert below checks.
            gm.pScore = c.mode == GameMaster.GameMode.Story ? 5000 : 4000;
            gm.multiplier = c.mode == GameMaster.GameMode.Story ? 3 : 2;
            gm.rDude = 2;
            gm.pCube = 1;
            // 75.5 seconds is 1 minute, 15 seconds and 50 hundredths, which the Survival case
            // expects to see as 01:15:50.
            gm.SetNewSurvivalTimeCurrentLevel(75.5f);
            var (screen, breakdown, final) = ScoreScreen();
            screen.gameObject.SetActive(true);
            Assert.Equal(c.expected, gm.pScore);
            Assert.Equal("[FFFFFF]FINAL SCORE[-]\n[FF0000]" + c.expected + "[-]", final.text);

            string full = screen.GetComponent<IconTypewriterEffect>().text;
            Assert.Contains(c.shows, full);
            List<string> typed = new List<string>();
            // Snapshots are taken only when the text changes, so typed holds each distinct stage
            // of the typing in order.
            while (breakdown.text != full)
            {
                Host.Step(0.01f);
                if (typed.Count == 0 || typed[typed.Count - 1] != breakdown.text) typed.Add(breakdown.text);
            }
            // More than half as many stages as there are characters shows that the text grows a
            // little at a time.
            Assert.True(typed.Count > full.Length / 2);
            // The first stage is the opening tag with its closing bracket and one more character,
            // so the typing never shows a bare tag on its own.
            Assert.Equal(full.Substring(0, full.IndexOf(']') + 2), typed[0]);
            foreach (string text in typed)
            {
                // Every stage has to be a prefix of the full text.
                Assert.StartsWith(text, full);
                int tag = text.LastIndexOf('[');
                // Any '[' that appears must already be closed, so a partial tag is never on
                // screen.
                Assert.True(tag < 0 || text.IndexOf(']', tag) > 0, text);
            }
            // Destroying the screen keeps it from sharing the scene with the next mode's screen.
            UnityEngine.Object.Destroy(screen.gameObject);
        }
    }

    [Fact]
    public void AKeyOnTheScoreScreenLoadsTheNextLevel()
    {
        World.Reset("Level01", () => World.Achievements());
        Host.AddLevel("Level02", () => { });
        GameMaster.Instance.pr_gameMode = GameMaster.GameMode.Sequence;
        IconScoreScreen screen = ScoreScreen().Item1;
        screen.pr_nextLevel = "Level02";
        screen.gameObject.SetActive(true);
        // Two frames let the screen finish starting up before the key is read.
        World.Frames(2);
        // The flag is set first so that the later assert shows loading the next level clears it.
        LevelSettings.pr_pauseWaveStuff = true;
        Host.Press(KeyCode.Space);
        World.Frames(1);
        Host.Release(KeyCode.Space);
        World.Frames(1);
        Assert.Equal("Level02", Application.loadedLevelName);
        Assert.False(LevelSettings.pr_pauseWaveStuff);

        // The second screen has no next level set, so the loaded level stays Level02 and only the
        // cursor lock changes.
        screen = ScoreScreen().Item1;
        screen.gameObject.SetActive(true);
        Screen.lockCursor = false;
        Host.Press(KeyCode.Space);
        World.Frames(1);
        Assert.True(Screen.lockCursor);
        Assert.Equal("Level02", Application.loadedLevelName);
    }

    [Fact]
    public void StoryMessagesAndEndingsShowTheirText()
    {
        World.Reset("Level00", () => World.Achievements());
        GameMaster gm = GameMaster.Instance;
        gm.SetPlayerName("ALICE");
        // These messages must include the player's name in their text.
        System.Type[] messages =
        {
            typeof(NGUIMessage01), typeof(NGUIMessage02), typeof(NGUIMessage03), typeof(NGUIMessage04), typeof(NGUIMessage05),
            typeof(NGUIMessage07), typeof(NGUIMessage08), typeof(NGUIInput)
        };
        foreach (System.Type type in messages)
        {
            GameObject go = World.Make(type.Name);
            go.AddComponent<UILabel>();
            go.AddComponent(type);
            Assert.Contains("ALICE", go.GetComponent<UILabel>().text);
        }
        // These only need to produce some text.
        foreach (System.Type type in new[] { typeof(NGUIMessage06), typeof(NGUIMessage09), typeof(NGUIEndingBad), typeof(NGUIEndingGood), typeof(NGUIEndingBest) })
        {
            GameObject go = World.Make(type.Name);
            go.AddComponent<UILabel>();
            go.AddComponent(type);
            Assert.NotEqual(string.Empty, go.GetComponent<UILabel>().text);
        }

        GameObject typed = World.Make("Typed");
        typed.SetActive(false);
        typed.AddComponent<IconTypewriterEffect>();
        typed.AddComponent<NGUIEndingGood>();
        typed.SetActive(true);
        // With a typewriter on the object, the label starts empty and fills over the following
        // frames.
        Assert.Equal(string.Empty, typed.GetComponent<UILabel>().text);
        World.Frames(60);
        Assert.StartsWith("!!! GOOD", typed.GetComponent<UILabel>().text);

        gm.pr_leagueLevelNumber = 0;
        // Messages are unlocked for league levels 0 and 3, and the controller below is expected to
        // switch on the first two of its three slots.
        gm.SetMessageUnlockedForCurrentLevel();
        gm.pr_leagueLevelNumber = 3;
        gm.SetMessageUnlockedForCurrentLevel();
        GameObject[] slots = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            slots[i] = World.Make("Message" + i);
            slots[i].SetActive(false);
        }
        // AddComponent on an active object fires OnEnable before the slots are assigned, so the
        // object is toggled off and on below to run it again with them.
        World.Make("Messages").AddComponent<UI_MessageController>().m_messageActivate = slots;
        GameObject controller = GameObject.Find("Messages");
        controller.SetActive(false);
        controller.SetActive(true);
        Assert.True(slots[0].activeSelf);
        Assert.True(slots[1].activeSelf);
        Assert.False(slots[2].activeSelf);
    }

    [Fact]
    public void TimedMessagesCycleAndDisplayedMessagesExpire()
    {
        World.Reset();
        GameObject board = World.Make("Board");
        board.SetActive(false);
        UILabel label = board.AddComponent<UILabel>();
        NGUIMessages messages = board.AddComponent<NGUIMessages>();
        messages.m_messages = new[] { "one", "two" };
        messages.waitTime = 1f;
        board.SetActive(true);
        Assert.StartsWith("Welcome to", label.text);
        // 55 frames of 0.02 s make 1.1 s, just past the 1 s wait, so the first message appears;
        // each 50-frame step after that is one more wait, and the list wraps back to "one".
        World.Frames(55, 0.02f);
        Assert.Equal("one", label.text);
        World.Frames(50, 0.02f);
        Assert.Equal("two", label.text);
        World.Frames(50, 0.02f);
        Assert.Equal("one", label.text);
        board.SetActive(false);
        messages.m_messages = new string[0];
        // With no messages, the run goes on a task with a 5 s limit, so a loop that never ends
        // fails the test instead of hanging it; the welcome text stays.
        Assert.True(System.Threading.Tasks.Task.Run(() =>
        {
            board.SetActive(true);
            World.Frames(55, 0.02f);
        }).Wait(5000));
        Assert.StartsWith("Welcome to", label.text);

        GUIText text = World.Add<GUIText>("Messages");
        MessageDisplayer displayer = text.gameObject.AddComponent<MessageDisplayer>();
        displayer.DisplayMessage("first");
        World.Frames(100, 0.02f);
        displayer.DisplayMessage("second");
        // Messages are kept in order, one per line, each ending in a newline.
        Assert.Equal("first\nsecond\n", text.text);
        // At 5.1 s after the first message it has gone, while the second, shown 3.1 s earlier, is
        // still there; 2 s later that one has gone too.
        World.Frames(155, 0.02f);
        Assert.Equal("second\n", text.text);
        World.Frames(100, 0.02f);
        Assert.Equal(string.Empty, text.text);
    }
}
