using MarsExtraction.Monetization;
using System;
using UnityEngine;

/// <summary>
/// Awake also runs in the editor.
/// </summary>
[ExecuteInEditMode]
public sealed class GameVersion : MonoBehaviour
{
    public enum BuildType
    {
        Dev = 0,
        Amazon,
        AndroidPlayStore,
        AndroidPlayJam,
        AndroidVR,
        GearVR,
        Registered,
        Shareware
    }

    public const string MenuSceneName = "Menu";

    [SerializeField]
    private int[] _authorizeLevels = new int[] { 0, 1, 2 };

    [SerializeField]
    private int _multiplayerLimit = 2;

    /// <summary>
    /// Get the build type.
    /// </summary>
    public static BuildType Build { get; private set; }
    /// <summary>
    /// Get if the current build is shareware.
    /// </summary>
    public static bool IsShareware { get; private set; }
    /// <summary>
    ///Get the list of level the player can play.
    /// </summary>
    public static int[] AuthorizedLevels { get; private set; }
    /// <summary>
    /// Get the limit for the multiplayer.
    /// </summary>
    public static int MultiplayerLimit { get; private set; }
    /// <summary>
    /// Get if the cardboard is disabled for the current build.
    /// </summary>
    public static bool VRDisableCardboard { get; private set; }
    /// <summary>
    /// Get if the cardboard is forced for the current build.
    /// </summary>
    public static bool VRForceCardboard { get; private set; }
    /// <summary>
    /// The type of build.
    /// </summary>
    public BuildType buildType = BuildType.Registered;

    /// <summary>
    /// Setup the current Build.
    /// </summary>
    void Awake()
    {
		// Outside the Menu scene the component removes itself, so the static values keep what the
		// last Menu load set.
		if (LevelManager.GetLevelName() != MenuSceneName)
		{
			GameObject.Destroy(this);
			return;
		}

        Build = buildType;

        // Default.
        IsShareware = false;
        AuthorizedLevels = this._authorizeLevels;
        MultiplayerLimit = this._multiplayerLimit;
        VRDisableCardboard = false;
        VRForceCardboard = false;

		// Ads stay only for the builds cleared in the switch, which are also the shareware ones.
		bool shouldDisableAds = true;

        switch (this.buildType)
        {
			case BuildType.AndroidPlayJam:
				VRDisableCardboard = true;
				break;
			case BuildType.AndroidVR:
				VRForceCardboard = true;
				break;
			case BuildType.GearVR:
				VRDisableCardboard = true;
				break;
            case BuildType.AndroidPlayStore:
            case BuildType.Shareware:
                shouldDisableAds = false;
                IsShareware = true;
                break;
        }

        if (VRDisableCardboard)
        {
            // Load runs before the write, so a later first Load cannot reset CardboardEnabled to
            // its default.
            GamePrefs.Load();
            GamePrefs.settings.CardboardEnabled = false;
        }

        if (VRForceCardboard)
        {
            GamePrefs.Load();
            GamePrefs.settings.CardboardEnabled = true;
            GameVRSettings.ForceCardboardVR = true;
        }

        if (shouldDisableAds)
            GameObject.Destroy(GetComponent(typeof(UnityAdsIntegration)));
    }

    /// <summary>
    /// Check if the player can play the current level.
    /// </summary>
    /// <param name="level">The level to check.</param>
    /// <returns>True if the build allow the player to play the level.</returns>
    public static bool IsLevelAuthorized(int level)
    {
        if (!IsShareware)
            return true;

        return Array.IndexOf(AuthorizedLevels, level) > -1;
    }
}
