using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the game's levels hold them and runs their frames. The engine is shared, so
/// every test starts with Reset.
/// </summary>
static class World
{
    /// <summary>
    /// Empties the scene and, unless the save is kept as on a restart, the saved prefs; then loads
    /// the level as built: the menu, Level00, is always level 0. Every scene has a HighScoreHandler
    /// pointed at this machine, by default at a port where nothing listens.
    /// </summary>
    public static void Reset(string level = "Level00", Action build = null, int port = 0, bool newSave = true)
    {
        Host.Clear();
        if (newSave) PlayerPrefs.DeleteAll();
        PlayerPrefsX.Init(true);
        PlayerPrefsX.SetUserID(string.Empty);
        UICamera.selectedObject = null;
        Screen.lockCursor = false;
        Host.AddLevel("Level00", () => { });
        Host.AddLevel(level, () =>
        {
            ScoreHandler(port == 0 ? FreePort() : port);
            if (build != null) build();
        });
        Application.LoadLevel(level);
    }

    public static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>The menu's achievement manager, with nothing to show pop-ups on.</summary>
    public static AchievementManager Achievements()
    {
        return Add<AchievementManager>("AchievementManager");
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>The scene's HighScoreHandler, its URL fields pointed at a score server on this machine.</summary>
    private static HighScoreHandler ScoreHandler(int port)
    {
        HighScoreHandler handler = Add<HighScoreHandler>("HighScoreHandler");
        string root = "http://127.0.0.1:" + port + "/vwars/";
        handler.m_helloURL = root + "hello4_.php?";
        handler.m_addAndCheckUserURL = root + "checkandadduser3.php?";
        handler.m_checkUserURL = root + "checkuser.php?";
        handler.m_sendLevelTime = root + "addHighScore.php?";
        handler.m_getLevelScores = root + "getLevelScores.php?";
        handler.m_getPlayerInfo = root + "getPlayerStats.php?";
        return handler;
    }

    public static void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++) Host.Step(deltaTime);
    }

    /// <summary>Runs frames until the condition holds, for up to five seconds of real time.</summary>
    public static bool Until(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > 5000) return false;
            Host.Step();
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }
}
