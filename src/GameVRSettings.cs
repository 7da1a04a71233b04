using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Which VR mode the game runs in: a headset driven by Unity, Google Cardboard, or none.
/// </summary>
public static class GameVRSettings
{
    public enum VRDeviceType
    {
        None,
        UnityNative,
        Cardboard
    }

    /// <summary>
    /// Set by builds that force Cardboard on.
    /// </summary>
    public static bool ForceCardboardVR { get; set; }

    public static VRDeviceType DeviceType
    {
        get
        {
            if (HasUnityVRHMDEnabled())
            {
                return VRDeviceType.UnityNative;
            }

            return HasGoogleCardboardEnabled() ? VRDeviceType.Cardboard : VRDeviceType.None;
        }
    }

    public static bool HasUnityVRHMDEnabled()
    {
        return VRSettings.enabled && VRDevice.isPresent;
    }

    /// <summary>
    /// Never on builds that disable Cardboard, always on builds that force it, else only on
    /// Android.
    /// </summary>
    public static bool HasGoogleCardboardSupport()
    {
        if (GameVersion.VRDisableCardboard)
        {
            return false;
        }

        return GameVersion.VRForceCardboard || ForceCardboardVR || Application.platform == RuntimePlatform.Android;
    }

    public static bool HasGoogleCardboardEnabled()
    {
        return HasGoogleCardboardSupport() && GamePrefs.settings.CardboardEnabled;
    }

    public static bool VRModeEnabled()
    {
        return HasUnityVRHMDEnabled() || HasGoogleCardboardEnabled();
    }

    public static float GetRenderScale()
    {
        return GamePrefs.settings.VRRenderScale;
    }

    public static void SetRenderScale(float scale)
    {
        GamePrefs.settings.VRRenderScale = scale;
        VRSettings.renderScale = scale;
    }
}
