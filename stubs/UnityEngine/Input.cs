// Stand-in for Unity's Input and KeyCode (UnityEngine): keys, axes and joystick names set by the host through
// StandIn.SetKey/SetAxis/JoystickNames. No mouse buttons, touches or real devices.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, RightShift = 303, LeftShift = 304
}

public static class Input
{
    internal static HashSet<KeyCode> held = new(), fresh = new(), down = new();
    internal static Dictionary<string, float> axes = new();
    internal static string[] joysticks = new string[0];

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyDown(string name) => down.Contains(Code(name));
    public static bool GetKey(string name) => held.Contains(Code(name));
    public static bool anyKeyDown => down.Count > 0;
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    public static string[] GetJoystickNames() => (string[])joysticks.Clone();

    static KeyCode Code(string n)
    {
        if (n.Length == 1 && (n[0] >= 'a' && n[0] <= 'z' || n[0] >= '0' && n[0] <= '9')) return (KeyCode)n[0];
        switch (n)
        {
            case "space": return KeyCode.Space;
            case "return": return KeyCode.Return;
            case "escape": return KeyCode.Escape;
            case "tab": return KeyCode.Tab;
            case "backspace": return KeyCode.Backspace;
            case "left shift": return KeyCode.LeftShift;
            case "right shift": return KeyCode.RightShift;
            case "up": return KeyCode.UpArrow;
            case "down": return KeyCode.DownArrow;
            case "left": return KeyCode.LeftArrow;
            case "right": return KeyCode.RightArrow;
            case "f1": return KeyCode.F1;
        }
        throw new ArgumentException("Input Key named: " + n + " is unknown");
    }
}
