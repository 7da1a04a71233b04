/*
 * Splash scene controller. With a Unity VR headset it forces conservative settings and saves them
 * before the base class loads prefs. It drops audio in Cardboard mode, then fades to the Menu
 * scene.
 */
using MarsExtraction;
using Zennetix.Toolbox.Graphics;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Splash Scene controller, handle the splash that users see at the first launch.
/// </summary>
public sealed class SCSplash : SCBase
{
    public AudioSource audioSource;

    protected override void Awake()
    {
        // Forcing the use of Oculus Config.
        if (GameVRSettings.HasUnityVRHMDEnabled())
        {
            GamePrefs.Load();
            GamePrefs.settings.CardboardEnabled = false;
            GamePrefs.settings.ForceTouchControls = false;
            GamePrefs.settings.MinimapEnabled = false;
            GamePrefs.settings.ShaderQuality = GameSettings.ShaderQualityLevel.Medium;
            GamePrefs.settings.AntialiasingEnabled = false;
            GamePrefs.settings.SSAOEnabled = false;
            GamePrefs.settings.VignettesEnabled = false;
            GamePrefs.settings.MotionBlurEnabled = false;
            // Saving before base.Awake means the reload in base.Awake reads these forced values.
            GamePrefs.Save();
        }

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        if (GamePrefs.settings.CardboardEnabled)
        {
            // In Cardboard mode the splash's own audio listener and source are removed.
            Destroy(GetComponent(typeof(AudioListener)));
            Destroy(GetComponent(typeof(AudioSource)));
        }

        // Invoke finds StartFade by name, so renaming the method breaks it; the menu loads about
        // 2.5 seconds after Start, 1.5 seconds of delay plus the 1-second fade.
        Invoke("StartFade", 1.5f);
    }

    private void StartFade()
    {
        ScreenFader.FadeOut(1f, () => { SceneManager.LoadScene("Menu"); });
    }
}
