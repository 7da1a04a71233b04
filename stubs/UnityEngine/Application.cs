// Stand-ins for Unity's Application, Screen, QualitySettings, Cursor, SystemInfo, Debug and Gizmos (UnityEngine):
// plain settings with no device behind them. OpenURL, Quit and CaptureScreenshot are reported to the host
// (StandIn.Report); the screenshot is a 1x1 blank PNG. Debug writes to standard error; Gizmos draw nothing.
using System;
using System.IO;

namespace UnityEngine;

public enum RuntimePlatform { Android, LinuxPlayer, XboxOne }

public static class Application
{
    /// <summary>
    /// This always reports LinuxPlayer, where Unity gives the platform the player runs on.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static int targetFrameRate { get; set; } = -1;
    public static void OpenURL(string url) => StandIn.Emit("url: " + url);
    public static void Quit() => StandIn.Emit("quit");
    /// <summary>
    /// superSize is ignored here, while Unity scales the shot by it.
    /// </summary>
    public static void CaptureScreenshot(string filename, int superSize)
    {
        var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        StandIn.Emit("screenshot: " + filename);
    }
}

public static class Screen
{
    internal static Resolution current = new Resolution { width = 1280, height = 720 };
    public static int width => current.width;
    public static int height => current.height;
    public static bool fullScreen { get; set; } = true;
    public static Resolution currentResolution => current;
    /// <summary>
    /// This lists only the current resolution, where Unity lists the modes the display supports.
    /// </summary>
    public static Resolution[] resolutions => new[] { current };
    public static void SetResolution(int width, int height, bool fullscreen)
    {
        current = new Resolution { width = width, height = height };
        fullScreen = fullscreen;
    }
}

public static class QualitySettings
{
    static int level = 5;
    public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
    public static int vSyncCount { get; set; } = 1;
    public static int GetQualityLevel() => level;
    /// <summary>
    /// The six names and the clamp to 0 to 5 are fixed here, while in Unity the levels come from
    /// the project's quality settings.
    /// </summary>
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, 5);
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
    public static bool visible { get; set; } = true;
}

public static class SystemInfo
{
    public static string graphicsDeviceVendor => "Stand-in";
}

public static class Debug
{
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
}

public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawCube(Vector3 center, Vector3 size) { }
}
