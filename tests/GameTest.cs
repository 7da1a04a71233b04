// Base of every test: a fresh stand-in, fresh prefs file and fresh game statics, the host's scenes registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test and disposes it after, so the constructor resets
/// shared state and Dispose undoes it.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Lines from StandIn.Report, such as scene: Main_Level_1 or sound: game_over, collected for
    /// the tests to search.
    /// </summary>
    protected readonly List<string> Reports = new List<string>();
    /// <summary>
    /// A unique temp file per instance, so one test's saved prefs never reach another.
    /// </summary>
    readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefs);
        StandIn.Reset();
        // Clearing the loaded flags and stats makes prefs and stats read again from this test's
        // new file instead of keeping the last test's data.
        SetStatic(typeof(GamePrefs), "_loaded", false);
        SetStatic(typeof(PlayerStatsManager), "_loaded", false);
        SetStatic(typeof(PlayerStatsManager), "_data", new PlayerStatsManager.PlayerData());
        ((IDictionary)Static(typeof(LevelManager), "_params")).Clear();
        ((IDictionary)Static(typeof(Messenger), "_handlers")).Clear();
        // GameVersion keeps what the last Menu load set: back to a Registered build's values.
        foreach (var (name, value) in new (string, object)[] { ("Build", GameVersion.BuildType.Registered), ("IsShareware", false),
            ("AuthorizedLevels", new[] { 0, 1, 2 }), ("MultiplayerLimit", 2), ("VRDisableCardboard", false), ("VRForceCardboard", false) })
            typeof(GameVersion).GetProperty(name).SetValue(null, value);
        GameVRSettings.ForceCardboardVR = false;
        SetStatic(typeof(MarsExtraction.Monetization.UnityAdsIntegration), "s_canShow", false);
        GamePrefs.settings = new MarsExtraction.GameSettings();
        GamePrefs.settings.Reset();
        // Subscribed here and unsubscribed in Dispose: the event is static, so a handler left
        // behind would keep filling an old test's list.
        StandIn.Report += Reports.Add;
        Build(null);
    }

    public void Dispose()
    {
        StandIn.Report -= Reports.Add;
        StandIn.Reset();
        File.Delete(_prefs);
    }

    /// <summary>Registers the host's scenes for a build type (null: the field's own default).</summary>
    protected static void Build(string buildType) => Scenes.RegisterAll(buildType);

    /// <summary>
    /// GetField finds public or private static fields; a wrong name gives null and so a
    /// NullReferenceException here.
    /// </summary>
    protected static object Static(Type t, string name) =>
        t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);

    protected static void SetStatic(Type t, string name, object value) =>
        t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

    protected static T Field<T>(object o, string name)
    {
        // Walks up the base types, since GetField on a derived type does not return a base class's
        // private fields.
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void Load(string scene) { StandIn.LoadScene(scene); StandIn.Step(); }
    protected static void Run(float seconds) => StandIn.Run(seconds);

    /// <summary>Loads the menu and lets it settle.</summary>
    protected static void Menu() { Load("Menu"); Run(0.5f); }

    /// <summary>
    /// A null name takes the first component of type T; First throws when nothing matches.
    /// </summary>
    protected static T Find<T>(string name = null) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);

    protected static void Click(string name)
    {
        // Only an active, interactable button with that name is clicked, then one frame runs so
        // the click's effects start.
        var b = UnityEngine.Object.FindObjectsOfType<Button>().First(x => x.name == name && x.gameObject.activeInHierarchy && x.interactable);
        b.onClick.Invoke();
        StandIn.Step();
    }

    /// <summary>
    /// Pressed for one frame and released for the next, so both key-down and key-up are seen.
    /// </summary>
    protected static void Key(KeyCode key) { StandIn.SetKey(key, true); StandIn.Step(); StandIn.SetKey(key, false); StandIn.Step(); }

    protected static void Pads(int n)
    {
        // Connects Gamepad 1 to Gamepad n by name; a smaller n disconnects the higher ones, as the
        // match test does with Gamepad 2.
        StandIn.JoystickNames = Enumerable.Range(1, n).Select(i => "Gamepad " + i).ToArray();
        StandIn.Step();
    }

    /// <summary>Sets a control of gamepad n for some seconds (one frame when 0), then releases it.</summary>
    protected static void Pad(int n, InputControlType control, float value = 1, float seconds = 0)
    {
        var device = InputManager.Devices.First(d => d.Name == "Gamepad " + n);
        device.SetControl(control, value);
        // With seconds 0 the control is held for one frame; either way it is set back to 0 for a
        // frame after.
        if (seconds > 0) Run(seconds); else StandIn.Step();
        device.SetControl(control, 0);
        StandIn.Step();
    }

    /// <summary>Every active Text, as the host's show command lists them.</summary>
    protected static string[] Texts() =>
        UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy && t.enabled).Select(t => t.text).ToArray();

    /// <summary>Loads a single-player level with one gamepad connected and returns its player.</summary>
    protected static Player StartLevel(int level)
    {
        Pads(1);
        Load("Main_Level_" + level);
        // Half a second lets the loaded level settle before its Player is looked up.
        Run(0.5f);
        return UnityEngine.Object.FindObjectOfType<Player>();
    }
}
