// Stand-in for Unity's Resources and TextAsset (UnityEngine): assets the host registered
// (StandIn.RegisterResource), else text files in the Resources folder beside the program (path + ".txt").
using System;
using System.IO;

namespace UnityEngine;

public class TextAsset : Object
{
    public string text { get; }
    public TextAsset(string text) { this.text = text; }
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        if (Engine.resources.TryGetValue(path, out var o)) return o as T;
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
        if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
        return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
    }
}
