/*
 * Checks small UI helper components by building minimal objects for each and driving them with
 * NGUI-style messages, activation changes and simulated frames. Each part stands alone: remembered
 * list selection, scroll buttons with and without child centering, component and platform
 * switchers, cursor toggles, and resetting saved preferences. Assertions read the resulting
 * selection, positions, enabled and active flags, cursor lock and game-master state.
 */
using UnityEngine;
using Xunit;

public class UiHelperTests
{
    [Fact]
    public void SelectionIsRememberedAndScrollButtonsMoveTheView()
    {
        World.Reset();
        GameObject list = World.Make("List");
        list.AddComponent<SIUI_RememberLastChildSelected>();
        GameObject second = null;
        for (int i = 0; i < 3; i++)
        {
            GameObject child = World.Make("Item" + i, list.transform);
            World.Make("Icon", child.transform);
            if (i == 1) second = child;
        }
        World.Frames(1);
        UICamera.selectedObject = second;
        World.Frames(1);
        // The icon, a grandchild of the list, is selected last, yet after a disable and enable the
        // remembered selection comes back as the list's direct child.
        UICamera.selectedObject = second.transform.GetChild(0).gameObject;
        World.Frames(1);
        list.SetActive(false);
        UICamera.selectedObject = null;
        list.SetActive(true);
        Assert.Same(second, UICamera.selectedObject);

        UIScrollView view = World.Add<UIScrollView>("Scroll View");
        UI_ScrollOnClick held = World.Add<UI_ScrollOnClick>("Right");
        held.m_scrollObject = view.gameObject;
        held.m_moveVector = new Vector3(100, 0, 0);
        World.Frames(1);
        held.SendMessage("OnPress", true);
        // The button is held for 1 s, then released for 1 s more, and the view ends exactly one
        // move vector away.
        World.Frames(10, 0.1f);
        held.SendMessage("OnPress", false);
        World.Frames(10, 0.1f);
        Assert.Equal(new Vector3(100, 0, 0), view.transform.localPosition);

        view.ResetPosition();
        UICenterOnChild center = World.Add<UICenterOnChild>("Grid", view.transform);
        // Pages sit at 0, 200 and 400, so a -400 move has to be corrected by centering.
        for (int i = 0; i < 3; i++) World.Make("Page" + i, center.transform).transform.localPosition = new Vector3(200 * i, 0, 0);
        UI_ScrollOnClick next = World.Add<UI_ScrollOnClick>("Next");
        next.m_scrollObject = view.gameObject;
        next.m_moveVector = new Vector3(-400, 0, 0);
        World.Frames(1);
        next.SendMessage("OnPress", true);
        // Centering snaps to Page1 and puts the view at -200, not at the raw -400.
        next.SendMessage("OnClick");
        World.Frames(5);
        Assert.Equal("Page1", center.centeredObject.name);
        Assert.Equal(new Vector3(-200, 0, 0), view.transform.localPosition);
    }

    [Fact]
    public void SwitchersCursorAndResetActAsTheyAreSwitchedOn()
    {
        World.Reset("Level00", () =>
        {
            World.Achievements();
        });
        vp_FPInput input = World.Add<vp_FPInput>("Player");

        GameObject owner = World.Make("Options");
        owner.SetActive(false);
        UILabel shown = World.Add<UILabel>("Shown");
        shown.enabled = false;
        UILabel hidden = World.Add<UILabel>("Hidden");
        SI_OnEnableComponentSwitcher switcher = owner.AddComponent<SI_OnEnableComponentSwitcher>();
        switcher.m_componentsToEnable = new MonoBehaviour[] { shown };
        switcher.m_componentsToDisable = new MonoBehaviour[] { hidden };
        owner.SetActive(true);
        Assert.True(shown.enabled);
        Assert.False(hidden.enabled);
        // Switching the owner off reverses both changes.
        owner.SetActive(false);
        Assert.False(shown.enabled);
        Assert.True(hidden.enabled);

        GameObject pc = World.Make("PC"), steam = World.Make("SteamOnly"), online = World.Make("Online"), offline = World.Make("Offline");
        GameObject platform = World.Make("Switcher", World.Make("Root").transform);
        platform.SetActive(false);
        PlatformSwitcher platforms = platform.AddComponent<PlatformSwitcher>();
        platforms.m_switches = new[]
        {
            new PlatformSwitcher.Switches { m_gameObject = pc, m_windows = true },
            new PlatformSwitcher.Switches { m_gameObject = steam, m_windows = true, m_Steam = PlatformSwitcher.Switches.Logic.Not },
            new PlatformSwitcher.Switches { m_gameObject = online, m_windows = true, m_Network = PlatformSwitcher.Switches.Logic.And },
            new PlatformSwitcher.Switches { m_gameObject = offline, m_windows = true, m_Network = PlatformSwitcher.Switches.Logic.Not }
        };
        // In the test's environment, the plain Windows entry and the offline entry stay active,
        // while the Steam-negated and network-and entries are switched off.
        platform.SetActive(true);
        Assert.True(pc.activeSelf);
        Assert.False(steam.activeSelf);
        Assert.False(online.activeSelf);
        Assert.True(offline.activeSelf);

        GameObject pause = World.Make("PauseScreen");
        pause.AddComponent<MouseCursorOnOnEnable>();
        // Adding the component to an active object runs its enable step at once, which unlocks the
        // cursor and forces the player input's cursor.
        Assert.False(Screen.lockCursor);
        Assert.True(input.ForceCursor);
        GameObject play = World.Make("PlayScreen");
        play.AddComponent<MouseCursorOffOnEnable>();
        Assert.True(Screen.lockCursor);
        Assert.False(input.ForceCursor);
        pause.SetActive(false);
        // Toggling again shows each component acts on every enable, not only on the first.
        pause.SetActive(true);
        Assert.False(Screen.lockCursor);
        play.SetActive(false);
        play.SetActive(true);
        Assert.True(Screen.lockCursor);

        GameMaster gm = GameMaster.Instance;
        gm.pr_gameMode = GameMaster.GameMode.Story;
        gm.pr_leagueLevelNumber = 0;
        gm.SetNewHighScoreCurrentLevel(700);
        gm.SetPlayerOLID(4);
        gm.skipNameEntryScreen = true;
        // The key is saved so the test can show that the reset replaces it.
        string save = PlayerPrefsX.key;
        World.Add<UI_ButtonResetPrefs>("Reset").SendMessage("OnClick");
        // The reset clears the high score, player ID, skip flag and check flag, and changes the
        // preference key.
        Assert.Equal(0, gm.GetTotalHighScore());
        Assert.Equal(-1, gm.GetPlayerOLID());
        Assert.False(gm.skipNameEntryScreen);
        Assert.False(HighScoreHandler.Instance.playerCheckDone);
        Assert.NotEqual(save, PlayerPrefsX.key);
    }
}
