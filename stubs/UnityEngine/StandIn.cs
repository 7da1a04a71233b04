// The host's hooks into the Unity stand-in (not part of Unity): register scene builders and resources, make
// prefab assets, step frames, set input, hear what a player would notice (Report), and reset for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class StandIn
{
    public static event Action<string> Report;
    public static void Emit(string line) => Report?.Invoke(line);

    public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
    public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;
    public static GameObject Prefab(string name) => new GameObject(name) { asset = true };
    public static void LoadScene(string name) => Engine.Load(name);

    public static void Step() => Engine.Step();
    public static void Run(float seconds)
    {
        for (int n = (int)Math.Ceiling(seconds / Time.step - 1e-4); n > 0; n--) Engine.Step();
    }

    public static void SetKey(KeyCode key, bool held)
    {
        if (!held) Input.held.Remove(key);
        else if (Input.held.Add(key)) Input.fresh.Add(key);
    }
    public static string[] JoystickNames { get => Input.joysticks; set => Input.joysticks = value ?? new string[0]; }

    public static void Reset()
    {
        Engine.Clear();
        Engine.invokes.Clear();
        Engine.doomed.Clear();
        Engine.coroutines.Clear();
        Engine.activeScene = "";
        Engine.pendingScene = null;
        Time.t = Time.ut = 0;
        Time.frameCount = 0;
        Time.timeScale = 1;
        Input.held.Clear(); Input.fresh.Clear(); Input.down.Clear();
        Input.joysticks = new string[0];
        PlayerPrefs.cache = null;
        Screen.current = new Resolution { width = 1280, height = 720 };
        Random.rng = new System.Random(0);
        InControl.InputManager.Reset();
    }
}
