/*
 * Builds an SI_Input with two key buttons, one analog-axis button and one SI_AnalogAxis, maps
 * names to them, drives keys and joystick axes through Host, and reads results through SI_Input's
 * static queries. Inputs creates everything under an inactive root and activates it last, so every
 * field is set before the components wake. Frame applies a press or release and then steps, so the
 * down and up edges belong to that frame. Further tests cover bindings saved in PlayerPrefsX under
 * "SI_Axis_" plus slot and object name, remapping through UI_MapInput, a Wii U axis and
 * IconButtonChecker.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests
{
    /// <summary>
    /// Static so tests can reach the components built by the latest Inputs call and change them
    /// afterwards.
    /// </summary>
    private static SI_Button m_fire, m_move, m_stick;
    private static SI_AnalogAxis m_look;

    /// <summary>
    /// The negative axis is optional. Strafe uses Fire as its positive side and the move button as
    /// its negative.
    /// </summary>
    private static SI_Input.InputMapping Mapping(string name, SI_Axis axis, SI_Axis negative = null)
    {
        return new SI_Input.InputMapping { mapping_name = name, axis = axis, negativeAxis = negative };
    }

    /// <summary>The input manager with its buttons and axes, as a level holds it.</summary>
    private static SI_Input Inputs(bool newSave = true)
    {
        // With newSave false the current world is kept, so earlier PlayerPrefsX writes and an
        // existing manager survive.
        if (newSave) World.Reset("Level01");
        GameObject root = World.Make("Input");
        root.SetActive(false);
        m_fire = World.Add<SI_Button>("FireButton", root.transform);
        m_fire.m_posKeyCode = KeyCode.Space;
        m_move = World.Add<SI_Button>("MoveButton", root.transform);
        m_move.m_posKeyCode = KeyCode.D;
        m_move.m_negKeyCode = KeyCode.A;
        m_stick = World.Add<SI_Button>("StickButton", root.transform);
        m_stick.m_posAnalogAxis = SI_Button.analogMod.posAxis2;
        m_look = World.Add<SI_AnalogAxis>("LookAxis", root.transform);
        SI_Input input = root.AddComponent<SI_Input>();
        input.m_mappings = new List<SI_Input.InputMapping>
        {
            Mapping("Fire", m_fire),
            Mapping("Horizontal", m_move),
            Mapping("Jump", m_stick),
            Mapping("LookX", m_look),
            Mapping("Strafe", m_fire, m_move)
        };
        // Threshold on LookX: an axis value of 0.5 does not count as pressed, but 0.7 does.
        input.m_mappings[3].threshold = 0.6f;
        root.SetActive(true);
        World.Frames(1);
        return input;
    }

    private static void Frame(KeyCode press = KeyCode.None, KeyCode release = KeyCode.None)
    {
        if (press != KeyCode.None) Host.Press(press);
        if (release != KeyCode.None) Host.Release(release);
        Host.Step();
    }

    [Fact]
    public void NamedInputsReadButtonsAndAxesWithEdges()
    {
        SI_Input input = Inputs();
        // Down is true only on the press frame, held stays true while the key is down, and up is
        // true only on the release frame.
        Frame(KeyCode.Space);
        Assert.True(SI_Input.GetButtonDown("Fire"));
        Assert.True(SI_Input.GetButton("Fire"));
        Assert.True(SI_Input.anyKeyDown);
        Frame();
        Assert.False(SI_Input.GetButtonDown("Fire"));
        Assert.True(SI_Input.GetButton("Fire"));
        Frame(release: KeyCode.Space);
        Assert.True(SI_Input.GetButtonUp("Fire"));
        Assert.False(SI_Input.GetButton("Fire"));
        Frame();
        Assert.False(SI_Input.GetButtonUp("Fire"));

        Frame(KeyCode.D);
        Assert.Equal(1f, SI_Input.GetAxis("Horizontal"));
        // Holding D and A together cancels to 0. Releasing D leaves A's -1.
        Frame(KeyCode.A);
        Assert.Equal(0f, SI_Input.GetAxis("Horizontal"));
        Frame(release: KeyCode.D);
        Assert.Equal(-1f, SI_Input.GetAxis("Horizontal"));
        input.m_mappings[1].invert = true;
        // Inverting the mapping takes effect at once without a step, flipping -1 to 1.
        Assert.Equal(1f, SI_Input.GetAxisRaw("Horizontal"));
        Frame(release: KeyCode.A);
        Frame();

        Frame(KeyCode.Space);
        Assert.Equal(1f, SI_Input.GetAxis("Strafe"));
        // D drives the move button, which is Strafe's negative axis, so Strafe reads -1 once Space
        // is up.
        Frame(KeyCode.D, KeyCode.Space);
        Assert.Equal(-1f, SI_Input.GetAxis("Strafe"));
        Frame(release: KeyCode.D);
        Frame();

        // Analog axes are read directly, with no frame step needed after SetAxis.
        Host.SetAxis("jsaxis1", 0.5f);
        Assert.Equal(0.5f, SI_Input.GetAxis("LookX"));
        Assert.False(SI_Input.GetButton("LookX"));
        Host.SetAxis("jsaxis1", 0.7f);
        Assert.True(SI_Input.GetButton("LookX"));
        m_look.m_invert = true;
        // Inverting the axis itself flips its value too: 0.7 becomes -0.7.
        Assert.Equal(-0.7f, SI_Input.GetAxis("LookX"));
        Host.SetAxis("jsaxis1", 0f);

        Host.SetAxis("jsaxis2", -0.5f);
        Frame();
        // The stick button reads only the positive side of axis 2, so -0.5 gives 0, while +0.5
        // fires a down edge.
        Assert.Equal(0f, SI_Input.GetAxis("Jump"));
        Host.SetAxis("jsaxis2", 0.5f);
        Frame();
        Assert.True(SI_Input.GetButtonDown("Jump"));
        Assert.Equal("Pos JoyStick Axis y", m_stick.getAxisName());
        // An unmapped name reads 0 and is reported as unavailable.
        Assert.Equal(0f, SI_Input.GetAxis("Missing"));
        Assert.False(SI_Input.IsAxisAvailable("Missing"));

        // A second manager takes over; destroying the first leaves it in charge.
        Inputs(false);
        // The first manager is destroyed only after the second exists.
        Object.Destroy(input.gameObject);
        Frame(KeyCode.Space);
        Assert.True(SI_Input.GetButton("Fire"));
    }

    [Fact]
    public void SavedBindingsAreReadBackByObjectName()
    {
        World.Reset("Level01");
        // Slot 0 holds the main binding: a key code for a button, or an axis number for an analog
        // axis. Slot 1 of the move button holds its negative side.
        PlayerPrefsX.SetInt("SI_Axis_0_FireButton", (int)KeyCode.F);
        PlayerPrefsX.SetInt("SI_Axis_0_LookAxis", 3);
        PlayerPrefsX.SetInt("SI_Axis_1_MoveButton", (int)SI_Button.analogMod.negAxis4);
        // The prefs are written first and the world is not reset, so the components read them as
        // they wake.
        Inputs(false);
        Assert.Equal("F", m_fire.getAxisName());
        Assert.Equal("JoyStick Axis 3", m_look.getAxisName());
        Assert.Equal("Neg JoyStick Axis 4", m_move.getAxisName(1));
        Frame(KeyCode.F);
        Assert.True(SI_Input.GetButton("Fire"));
        Host.SetAxis("jsaxis4", -0.5f);
        Frame();
        // The negative binding on axis 4 turns -0.5 into a full -1 on Horizontal.
        Assert.Equal(-1f, SI_Input.GetAxis("Horizontal"));
    }

    [Fact]
    public void MappingWaitsForReleaseFlashesAndTakesTheNextKey()
    {
        Inputs();
        GameObject previous = World.Make("OptionsButton");
        UILabel label = World.Make("FireLabel").AddComponent<UILabel>();
        label.gameObject.SetActive(false);
        UI_MapInput map = label.gameObject.AddComponent<UI_MapInput>();
        // The target is found by object name. Once active, the label shows that button's current
        // key.
        map.m_axisNameToMap = "FireButton";
        label.gameObject.SetActive(true);
        Assert.Equal("Space", label.text);

        UICamera.selectedObject = previous;
        Frame(KeyCode.Return);
        // Mapping selects the label and takes input focus, but does not accept a key until Return
        // has been released.
        map.StartMapping();
        Assert.Same(label.gameObject, UICamera.selectedObject);
        Assert.True(UICamera.inputHasFocus);
        Frame();
        Frame(release: KeyCode.Return);
        Frame();
        List<Color> colours = new List<Color>();
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            if (!colours.Contains(label.color)) colours.Add(label.color);
        }
        // While waiting, the label flashes between exactly two colours.
        Assert.Equal(2, colours.Count);

        Frame(KeyCode.K);
        // The next key pressed becomes the binding. It is saved under slot 0, and the selection,
        // focus and first colour are restored.
        Assert.Equal("K", label.text);
        Assert.Same(previous, UICamera.selectedObject);
        Assert.False(UICamera.inputHasFocus);
        Assert.Equal(colours[0], label.color);
        Assert.Equal((int)KeyCode.K, PlayerPrefsX.GetInt("SI_Axis_0_FireButton", -1));
        // Calling StartMapping while K is still held leaves the selection with the previous
        // object.
        map.StartMapping();
        Assert.Same(previous, UICamera.selectedObject);
        Frame(release: KeyCode.K);
        World.Frames(5);
        Assert.True(SI_Input.GetButton("Fire") == false);
        Frame(KeyCode.K);
        // After release, the new key drives Fire from its down edge.
        Assert.True(SI_Input.GetButtonDown("Fire"));
        Frame(release: KeyCode.K);

        map.StartMapping();
        World.Frames(2);
        Host.SetAxis("jsaxis3", 0.8f);
        World.Frames(1);
        // Joystick movement is accepted as a binding and named by its positive axis.
        Assert.Equal("Pos JoyStick Axis 3", label.text);
    }

    [Fact]
    public void WiiUAxisNamesBindsAndRemapsItsAxis()
    {
        Inputs();
        // The saved binding and the component's own field differ. getAxisName gives the same name
        // before and after mapping is started.
        PlayerPrefsX.SetInt("SI_Axis_0_LookPad", (int)SI_WiiUGamePadAxis.wgp_axis.GamePad_rightStick_Horizontal);
        GameObject pad = World.Make("LookPad");
        pad.SetActive(false);
        SI_WiiUGamePadAxis axis = pad.AddComponent<SI_WiiUGamePadAxis>();
        axis.m_axisIndex = SI_WiiUGamePadAxis.wgp_axis.Pro_rightStick_Vertical;
        pad.SetActive(true);
        Assert.Equal("JoyStick Axis 1048578", axis.getAxisName());

        UILabel label = World.Make("PadLabel").AddComponent<UILabel>();
        label.gameObject.SetActive(false);
        UI_MapInput map = label.gameObject.AddComponent<UI_MapInput>();
        map.m_axisToMap = axis;
        label.gameObject.SetActive(true);
        World.Frames(1);
        UICamera.selectedObject = label.gameObject;
        map.StartMapping();
        // Five frames of mapping with the pad at rest log no error, and the pad's value stays 0.
        string log = World.Log(() => World.Frames(5));
        Assert.DoesNotContain("Error", log);
        Assert.Equal(0f, axis.GetValue());
        Assert.Equal("JoyStick Axis 1048578", label.text);
    }

    [Fact]
    public void ButtonCheckerShowsTheJoystickButtonHeld()
    {
        World.Reset("Level01");
        GUIText text = World.Add<GUIText>("Checker");
        text.gameObject.AddComponent<IconButtonChecker>();
        World.Frames(1);
        // The text names the joystick button held, and falls back to "nothing pressed" when none
        // is.
        Assert.Equal("nothing pressed", text.text);
        Frame(KeyCode.JoystickButton3);
        Assert.Equal("joystick button 3", text.text);
        Frame(release: KeyCode.JoystickButton3);
        Assert.Equal("nothing pressed", text.text);

        IconButtonChecker bare = World.Make("Bare").AddComponent<IconButtonChecker>();
        // Without a GUIText on its object, the checker logs an error and disables itself.
        Assert.Contains("needs a GUIText", World.Log(() => World.Frames(1)));
        Assert.False(bare.enabled);
    }
}
