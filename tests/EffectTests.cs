/*
 * Builds each demo and effect component through World, steps frames through Host, and checks only
 * visible results. These cover the city demo's GUI buttons and F1 toggle, look-at and constant
 * rotation, the wandering fish, texture scrolling, the laser impact light and the level-start
 * sound.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Compares vectors within 0.01 and prints the actual vector when an assertion fails.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual.ToString());
    }

    [Fact]
    public void CityDemoButtonsActOnTheGeneratorSkyLightAndCamera()
    {
        // Assigned inside the reset callback so every reference and flag is set before the
        // controller's first frame.
        SciFiCityDemoController demo = null;
        World.Reset("Level01", () =>
        {
            demo = World.Make("Demo").AddComponent<SciFiCityDemoController>();
            demo.MainCityGenerator = World.Add<RandomCityGenerator>("City");
            demo.DemoCamera = World.Add<Camera>("Camera");
            demo.MainSceneLight = World.Add<Light>("Sun");
            demo.TerrainGO = World.Make("Terrain");
            demo.DaySkyboxMaterial = new Material { name = "day" };
            demo.NightSkyboxMaterial = new Material { name = "night" };
            demo.SpaceSkyboxMaterial = new Material { name = "space" };
            // Every Show flag is on, so each button is drawn and can be clicked by its label.
            demo.ShowGUI = demo.ShowCycleDayNightButton = demo.ShowRandomizeButton = demo.ShowChangeCityColorButton = true;
            demo.ShowChangeCitySizeButton = demo.ShowChangeDemoModeButton = demo.ShowChangeLayoutGridSizeButton = true;
        });
        RandomCityGenerator city = demo.MainCityGenerator;
        // Each click is followed by one step, so the button's effect has been applied before the
        // next assertion.
        System.Action<string> click = text =>
        {
            Host.ClickGUI(text);
            Host.Step();
        };
        World.Frames(1);
        // The first frame sets up the day look: day skybox and full light intensity.
        Assert.Equal("day", RenderSettings.skybox.name);
        Assert.Equal(1f, demo.MainSceneLight.intensity);

        // Cycling to night swaps the skybox and dims the sun to 0.2 with a blue colour.
        click("Cycle Day/Night");
        Assert.Equal("night", RenderSettings.skybox.name);
        Assert.Equal(0.2f, demo.MainSceneLight.intensity);
        Assert.Equal(Color.blue, demo.MainSceneLight.color);

        click("Randomize City Layout");
        // A randomized layout string has three non-empty lines. After Layout Scale raises the grid
        // size to 4 it has four, so the line count follows the grid size.
        Assert.Equal(3, city.CityLayoutString.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
        click("Change City Color");
        Assert.Equal(1, city.CurrentCityColor);
        // Moving to Medium size also moves the camera to (10, 2, -10).
        click("Change Scale");
        Assert.Equal(SizeTypes.Medium, city.CurrentSize);
        Near(new Vector3(10, 2, -10), demo.DemoCamera.transform.localPosition);
        click("Layout Scale");
        Assert.Equal(4, city.CurrentLayoutGridSize);
        Assert.Equal(4, city.CityLayoutString.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);

        // Space mode switches the skybox and hides the terrain. From the next drawn frame the
        // day/night button is gone.
        click("Environment");
        Assert.Equal(DemoModeTypes.SpaceCityMode, city.CurrentEnvironment);
        Assert.Equal("space", RenderSettings.skybox.name);
        Assert.False(demo.TerrainGO.activeSelf);
        Host.Step();
        Assert.DoesNotContain("Cycle Day/Night", Host.guiDrawn);
        // A second Environment click returns to day with the terrain shown again.
        click("Environment");
        Assert.Equal("day", RenderSettings.skybox.name);
        Assert.True(demo.TerrainGO.activeSelf);

        // F1 is pressed and released over two steps. After one more step no GUI is drawn at all.
        Host.Press(KeyCode.F1);
        Host.Step();
        Host.Release(KeyCode.F1);
        Host.Step();
        Host.Step();
        Assert.Empty(Host.guiDrawn);
    }

    [Fact]
    public void LookAtAndRotationTurnTheirObjects()
    {
        World.Reset("Level01");
        SciFiCity_LookAt look = World.Make("Tower").AddComponent<SciFiCity_LookAt>();
        look.LookAtTransform = World.Make("Target").transform;
        // Target at (10, 0, 0) with the tower at the origin, so after the frames the tower's
        // forward must point along +x.
        look.LookAtTransform.position = new Vector3(10, 0, 0);
        SciFiCity_RotationScript spin = World.Make("Ring").AddComponent<SciFiCity_RotationScript>();
        spin.RotationSpeed = 90f;
        // The rotation test expects the ring, spinning at 90, to end facing +x after the same 50
        // frames.
        World.Frames(50);
        Near(new Vector3(1, 0, 0), look.transform.rotation * Vector3.forward);
        Near(new Vector3(1, 0, 0), spin.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void FishScrollerLaserAndLevelStartSound()
    {
        World.Reset("Level01");
        FishMovements fish = World.Make("Fish").AddComponent<FishMovements>();
        fish.maxDist = 5f;
        fish.transform.position = new Vector3(10, 2, 0);
        // 300 frames of 0.05 s: the fish must have moved, yet stay within maxDist (plus tolerance)
        // of its start and keep y at 2.
        World.Frames(300, 0.05f);
        Assert.NotEqual(new Vector3(10, 2, 0), fish.transform.position);
        Assert.True(Vector3.Distance(new Vector3(10, 2, 0), fish.transform.position) <= 5.01f);
        Assert.Equal(2f, fish.transform.position.y, 3);
        // A contact normal of (1, 0, 0) gives an rndShift equal to the start plus normal times
        // maxDist: 10 + 1 × 5 = 15 on x.
        fish.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { normal = new Vector3(1, 0, 0) } } });
        Assert.Equal(new Vector3(15, 2, 0), fish.rndShift);

        Renderer water = World.Add<Renderer>("Water");
        SI_TextureScroller scroller = water.gameObject.AddComponent<SI_TextureScroller>();
        scroller.m_vSpeed = 0.5f;
        World.Frames(10);
        Vector2 offset = water.materials[0].GetTextureOffset("_MainTex");
        // Both offsets grow with Time.time: u at 0.1, since the test leaves that speed as it was,
        // and v at the 0.5 set above.
        Assert.Equal(Time.time * 0.1f, offset.x, 4);
        Assert.Equal(Time.time * 0.5f, offset.y, 4);

        ParticleEmitter sparks = World.Add<ParticleEmitter>("Impact");
        sparks.particleCount = 25;
        // The impact looks for a child named "light". After one frame it has set that light to 0.5
        // intensity at (0, 5, 0).
        Light flash = World.Add<Light>("light", sparks.transform);
        flash.intensity = 0f;
        sparks.gameObject.AddComponent<SU_LaserImpact>();
        World.Frames(1);
        Assert.Equal(0.5f, flash.intensity);
        Near(new Vector3(0, 5, 0), flash.transform.position);
        // Without that child, the impact logs an error instead.
        Assert.Contains("Missing required child light", World.Log(() =>
        {
            World.Add<ParticleEmitter>("Bare").gameObject.AddComponent<SU_LaserImpact>();
            World.Frames(1);
        }));

        OnLevelStart start = World.Make("LevelStart").AddComponent<OnLevelStart>();
        start.m_levelStartSound = new AudioClip { name = "go" };
        // On its first frame the component plays the clip and leaves an AudioSource on its object.
        Assert.Contains("[sound] go", World.Log(() => World.Frames(1)));
        Assert.NotNull(start.GetComponent<AudioSource>());
    }
}
