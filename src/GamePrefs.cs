/*
 * Holds the one shared GameSettings instance and stores it as JSON under a single PlayerPrefs key.
 * Load reads the saved copy once per run and stamps the current version. Save writes it back.
 * Reset deletes the key and then writes the defaults.
 */
using UnityEngine;

public static class GamePrefs
{
    private const string GamePrefsSaveKey = "me.settings";
    public const string Version = "1.8.7";
    public const string AppID = "net.zennetix.marsExtraction";
    private static bool _loaded = false;

    public static MarsExtraction.GameSettings settings = new MarsExtraction.GameSettings();

    public static void Reset()
    {
        PlayerPrefs.DeleteKey(GamePrefsSaveKey);
        settings.Reset();
        Save();
    }

    public static void Save()
    {
        string s = JsonUtility.ToJson(settings);
        PlayerPrefs.SetString(GamePrefsSaveKey, s);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        if (!_loaded)
        {
            settings.Reset();
            string save = PlayerPrefs.GetString(GamePrefsSaveKey, string.Empty);

            // An empty string means nothing was saved, so the defaults from Reset stand.
            if (save != string.Empty)
                JsonUtility.FromJsonOverwrite(save, settings);

            settings.version = Version;
            _loaded = true;
        }

        settings.CardboardEnabled = GameVRSettings.HasGoogleCardboardSupport() ? settings.CardboardEnabled : false;
    }
}
