// Stand-in for Unity's Time (UnityEngine): simulated time only, advanced by the stand-in's fixed 1/60 s frames.
namespace UnityEngine;

public static class Time
{
    internal const float step = 1f / 60;
    internal static double t, ut;
    public static float timeScale { get; set; } = 1;
    public static float deltaTime => step * timeScale;
    public static float unscaledDeltaTime => step;
    public static float time => (float)t;
    public static float realtimeSinceStartup => (float)ut;
    public static int frameCount { get; internal set; }
}
