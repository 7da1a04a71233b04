using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the Resources/Translation file, read once; its lines are "key=value".
/// </summary>
public static class Translation
{
    private static Dictionary<string, string> _texts;

    /// <summary>
    /// The text for key, or the key itself when the file does not hold it.
    /// </summary>
    public static string Get(string key)
    {
        if (_texts == null)
        {
            Load();
        }

        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }

    private static void Load()
    {
        _texts = new Dictionary<string, string>();
        var file = Resources.Load<TextAsset>("Translation");

        foreach (var line in file.text.Split('\n'))
        {
            var separator = line.IndexOf('=');

            if (separator > 0)
            {
                _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }
}
