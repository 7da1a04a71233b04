using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level data read from the active scene's name ("Main_Level_3"), and params kept across scene
/// loads.
/// </summary>
public static class LevelManager
{
    private static readonly Dictionary<string, object> _params = new Dictionary<string, object>();

    public static string GetLevelName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static bool IsLevel()
    {
        return GetLevelName().Contains("Level");
    }

    /// <summary>
    /// The text after the last '_' of the scene name: "Main_Level_3" gives "3".
    /// </summary>
    public static string GetLevelNumber()
    {
        var name = GetLevelName();
        return name.Substring(name.LastIndexOf('_') + 1);
    }

    public static int GetLevelId()
    {
        return int.Parse(GetLevelNumber());
    }

    public static void SetParam(string key, object value)
    {
        _params[key] = value;
    }

    /// <summary>
    /// default(T) when the param is missing.
    /// </summary>
    public static T GetParam<T>(string key)
    {
        return GetParam(key, default(T));
    }

    public static T GetParam<T>(string key, T defaultValue)
    {
        object value;
        return _params.TryGetValue(key, out value) ? (T)value : defaultValue;
    }

    public static void DeleteParam(string key)
    {
        _params.Remove(key);
    }

    /// <summary>
    /// Loads the scene named by the "NextLevel" param.
    /// </summary>
    public static void LoadNextLevel()
    {
        Load(GetParam<string>("NextLevel"));
    }

    public static void LoadMenu()
    {
        Load(GameVersion.MenuSceneName);
    }

    public static void Restart()
    {
        Load(GetLevelName());
    }

    /// <summary>
    /// The time scale survives scene loads, so a load from a paused window resumes it.
    /// </summary>
    private static void Load(string sceneName)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }
}
