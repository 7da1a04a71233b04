// Stand-in for Unity's Input and KeyCode (UnityEngine): keys and joystick names set by the host through
// StandIn.SetKey/JoystickNames; axes read 0. No mouse buttons, touches or real devices.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None = 0, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304
}

public static class Input
{
    internal static HashSet<KeyCode> held = new(), fresh = new(), down = new();
    internal static string[] joysticks = new string[0];

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyDown(string name) => down.Contains(Code(name));
    public static bool anyKeyDown => down.Count > 0;
    public static float GetAxis(string axisName) => 0;
    public static string[] GetJoystickNames() => (string[])joysticks.Clone();

    static KeyCode Code(string n)
    {
        if (n.Length == 1 && (n[0] >= 'a' && n[0] <= 'z' || n[0] >= '0' && n[0] <= '9')) return (KeyCode)n[0];
        throw new ArgumentException("Input Key named: " + n + " is unknown");
    }
}
