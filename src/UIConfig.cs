/*
 * Settings panel that mirrors GamePrefs and a few engine settings in UI widgets. CheckConfig,
 * started from Awake and on every OnEnable, builds the selector options once, loads GamePrefs and
 * copies the stored values into the widgets. OnDisable copies the widgets back, saves, and then
 * asks Screen and QualitySettings for any resolution, quality or fullscreen change. Start hides
 * rows and tab buttons per build type, and ShowContainer switches among six tab containers. Reset
 * restores defaults and closes the menu with _skipSave set, so the closing OnDisable does not
 * write the widgets back over them.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MarsExtraction;

public sealed class UIConfig : UIMenuPanel
{
    // private values
    private bool _initialized = false;
    /// <summary>
    /// Set by Reset and cleared in OnEnable, so it suppresses only the save on the close that Reset
    /// causes.
    /// </summary>
    private bool _skipSave = false;
    private SCMenu _menu;

    [Header("Containers")]
    public GameObject generalSettings;
    public GameObject inputSettings;
    public GameObject graphicsSettings;
    public GameObject effectSettings;
    public GameObject vrSettings;
    public GameObject aboutPanel;

    [Header("Buttons")]
    public Button generalButton;
    public Button inputButton;
    public Button graphicsButton;
    public Button effectsButton;
    public Button vrButton;
    public Button aboutButton;
    public Button resetButton;

    // -- Game prefs
    // General
    [Header("General Settings")]
    public Toggle audioEnabled;
    public Toggle minimapEnabled;
    public Toggle explosionsEnabled;
    public Toggle autogyroEnabled;
    public Toggle healthBarEnabled;
    public Toggle debugFPS;

    // Input 
    [Header("Input Settings")]
    public UISelectorWidget rightStickX;
    public UISelectorWidget rightStickY;
    public Toggle forceTouch;

    // Graphics
    [Header("Graphcis Settings")]
    public UISelectorWidget resolution;
    public UISelectorWidget shaderQuality;
    public UISelectorWidget renderQuality;
    public Toggle fullscreen;

    // Effects
    [Header("Visual Settings")]
    public Toggle antialiasing;
    public Toggle bloomEnabled;
    public Toggle motionBlurEnabled;
    public Toggle SSAOEnabled;
    public Toggle vignettes;

    // VR
    [Header("VR Settings")]
    public Toggle forceEffectOnVR;
    public UISelectorWidget vrRenderScale;
    public Toggle vrPilotHead;
    public Toggle vrEnableCockpit;
    public Toggle vrStabilisation;


    /// <summary>
    /// Pending engine changes, with -1 meaning none: an index into Screen.resolutions, a quality
    /// level, and fullscreen as 1 or 0. CheckConfig clears all three.
    /// </summary>
    int _resolutionRequired = -1;
    int _newQualityLevelRequired = -1;
    int _fullscreenRequired = -1;

    /// <summary>
    /// On first activation, Awake and OnEnable both start CheckConfig; both wait for end of frame,
    /// and the first to resume sets _initialized, so options are built and GamePrefs loaded once.
    /// </summary>
    void Awake()
    {
        StartCoroutine(CheckConfig());
    }

    protected override void Start()
    {
        base.Start();

        _menu = GetComponentInParent<SCMenu>();

        // GameObject.Find only returns active objects, so the graphics container is switched on
        // while its resolution and misc rows are found and hidden, then switched off again; rows
        // not found are skipped.
        Action hideResolutionAndMiscRows = () =>
        {
            graphicsSettings.SetActive(true);
            var names = new string[] { "Label_Graphics_Resolutions", "Widget_Graphics_Resolutions", "Label_Graphics_Misc", "Widget_Graphics_Misc" };
            GameObject child = null;
            for (int i = 0, m = names.Length; i < m; i++)
            {
                child = GameObject.Find(names[i]);
                if (child != null)
                {
                    child.SetActive(false);
                }
            }
		
            VerticalLayoutGroup vert= (VerticalLayoutGroup) (graphicsSettings.GetComponent(
                typeof(VerticalLayoutGroup)));
            vert.spacing = 40;
            graphicsSettings.SetActive(false);
        };

        // The Play Jam build hides the reset button, the minimap, FPS and force-touch rows and the
        // graphics, effects and VR tabs, and resizes their parents. GearVR hides the minimap and
        // force-touch rows and the graphics and effects tabs. Only other builds run
        // hideResolutionAndMiscRows.
        if (GameVersion.Build == GameVersion.BuildType.AndroidPlayJam)
        {
            resetButton.gameObject.SetActive(false);
            var rt = resetButton.transform.parent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);

            minimapEnabled.transform.parent.gameObject.SetActive(false);
            debugFPS.transform.parent.gameObject.SetActive(false);

            var forceTouchParent = forceTouch.transform.parent;
            forceTouchParent.gameObject.SetActive(false);
            rt = forceTouchParent.parent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
            rt = graphicsButton.transform.parent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200);
            graphicsButton.gameObject.SetActive(false);
            effectsButton.gameObject.SetActive(false);
            vrButton.gameObject.SetActive(false);
        }
        else if (GameVersion.Build == GameVersion.BuildType.GearVR)
        {
            minimapEnabled.transform.parent.gameObject.SetActive(false);
            var forceTouchParent = forceTouch.transform.parent;
            forceTouchParent.gameObject.SetActive(false);
            var rt = forceTouchParent.parent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
            rt = graphicsButton.transform.parent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200);
            graphicsButton.gameObject.SetActive(false);
            effectsButton.gameObject.SetActive(false);
        }
        else
        {
            hideResolutionAndMiscRows();
        }
        

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(CheckConfig());
        ShowContainer(0);
        // Re-arms saving after a close caused by Reset.
        _skipSave = false;
    }

    void OnDisable()
    {
        if (_skipSave)
        {
            return;
        }
        
        // Every widget value is written back whether or not it changed, and the whole settings
        // object is then saved once.
        GamePrefs.settings.AudioEnabled = audioEnabled.isOn;
        GamePrefs.settings.MinimapEnabled = minimapEnabled.isOn;
        GamePrefs.settings.MeshExplosionEnabled = explosionsEnabled.isOn;
        GamePrefs.settings.AutoGyroEnabled = autogyroEnabled.isOn;
        GamePrefs.settings.HealthBarEnabled = healthBarEnabled.isOn;
        GamePrefs.settings.FPSCounterEnabled = debugFPS.isOn;
        // Selector values are the strings built in CheckConfig, "0" to "190" in steps of 10, so
        // they parse as ushort.
        GamePrefs.settings.RightStickSensibilityX = ushort.Parse( rightStickX.Value );
        GamePrefs.settings.RightStickSensibilityY = ushort.Parse( rightStickY.Value );
        GamePrefs.settings.ForceTouchControls = forceTouch.isOn;

        // The selector index 0, 1 or 2 (Low, Medium, High) is cast straight to ShaderQualityLevel.
        GamePrefs.settings.ShaderQuality = (GameSettings.ShaderQualityLevel)shaderQuality.Index;

        GamePrefs.settings.AntialiasingEnabled = antialiasing.isOn;
        GamePrefs.settings.BloomEnabled = bloomEnabled.isOn;
        GamePrefs.settings.MotionBlurEnabled = motionBlurEnabled.isOn;
        GamePrefs.settings.SSAOEnabled = SSAOEnabled.isOn;
        GamePrefs.settings.VignettesEnabled = vignettes.isOn;
        // Invariant culture matches how CheckConfig writes the value, so "0.7" parses as 0.7 even
        // where the local decimal separator is a comma.
        GamePrefs.settings.VRRenderScale = float.Parse( vrRenderScale.Value, CultureInfo.InvariantCulture );
        GamePrefs.settings.VRForceEffect = forceEffectOnVR.isOn;
        GamePrefs.settings.VRTurnWithHead = vrPilotHead.isOn;
        GamePrefs.settings.VREnableCockpitMode = vrEnableCockpit.isOn;
        GamePrefs.Save();




        // With the single locked Native entry, the selector's index is not an index into
        // Screen.resolutions, so no resolution change is asked for.
        if (resolution.Options.Length > 1 && resolution.Index != GetResolutionIndex())
        {
            _resolutionRequired = resolution.Index;
        }

        // The quality selector's options are QualitySettings.names, so its index is a quality
        // level.
        if (renderQuality.Index != QualitySettings.GetQualityLevel())
        {
            _newQualityLevelRequired = renderQuality.Index;
        }

        // True only when the toggle and Screen.fullScreen differ; for example, the toggle on while
        // windowed gives 1.
        if (fullscreen.isOn && !Screen.fullScreen || !fullscreen.isOn && Screen.fullScreen)
        {
            _fullscreenRequired = fullscreen.isOn ? 1 : 0;
        }

        // A pending resolution change takes precedence, and a pending quality change is not
        // applied in the same call.
        if (_resolutionRequired > -1)
        {
            var r = Screen.resolutions[_resolutionRequired];
            Screen.SetResolution(r.width, r.height, fullscreen.isOn);
        }
        else if (_newQualityLevelRequired > -1)
        {
            var applyInRuntime = false;
            // The second argument is Unity's applyExpensiveChanges; with false, expensive changes
            // such as anti-aliasing are not applied immediately.
            QualitySettings.SetQualityLevel(_newQualityLevelRequired, applyInRuntime);
        }

        // Fullscreen is applied whichever branch above ran.
        if (_fullscreenRequired > -1)
        {
            Screen.fullScreen = _fullscreenRequired > 0;
        }
    }

    /// <summary>
    /// Returns the first Screen.resolutions entry whose width and height equal the current
    /// resolution, ignoring refresh rate, and falls back to 0 when none matches.
    /// </summary>
    int GetResolutionIndex()
    {
        var res = Screen.resolutions;
        var curRes = Screen.currentResolution;
        for (int i = 0, m = res.Length; i < m; i++)
        {
            if (res[i].width == curRes.width && res[i].height == curRes.height)
            {
                return i;
            }

        }

        return 0;
    }

    IEnumerator CheckConfig()
    {
        // Defers filling the widgets until the end of the frame in which the panel was woken or
        // enabled.
        yield return new WaitForEndOfFrame();
        if (!_initialized)
        {
            // Setup
            renderQuality.Options = QualitySettings.names;

            // Resolution is locked to a single Native option and the fullscreen toggle is made
            // read-only here.
            resolution.Options = new[] { "Native" };
            resolution.SetInteractable(false);
            fullscreen.interactable = false;

            shaderQuality.Options = new[] { Translation.Get("Low"), Translation.Get("Medium"), Translation.Get("High") };
            vrRenderScale.Options = new[] { "0.5", "0.6","0.7","0.8","0.9", "1" };
            // Twenty sensitivity options, i * 10 for i from 0 to 19, giving "0", "10", up to
            // "190".
            rightStickX.Options = new string[20];
            rightStickY.Options = new string[20];
            var value = string.Empty;
            for (int i = 0; i < 20; i++)
            {
                value = (i * 10).ToString();
                rightStickX.Options[i] = value;
                rightStickY.Options[i] = value;
            }

            _initialized = true;
            // GamePrefs is loaded only on this first pass; later enables reuse the in-memory
            // settings.
            GamePrefs.Load();
        }


        //audio
        audioEnabled.isOn = GamePrefs.settings.AudioEnabled;
        minimapEnabled.isOn = GamePrefs.settings.MinimapEnabled;
        explosionsEnabled.isOn = GamePrefs.settings.MeshExplosionEnabled;
        autogyroEnabled.isOn = GamePrefs.settings.AutoGyroEnabled;
        healthBarEnabled.isOn = GamePrefs.settings.HealthBarEnabled;
        debugFPS.isOn = GamePrefs.settings.FPSCounterEnabled;
        rightStickX.Value = GamePrefs.settings.RightStickSensibilityX.ToString();
        rightStickY.Value = GamePrefs.settings.RightStickSensibilityY.ToString();
        forceTouch.isOn = GamePrefs.settings.ForceTouchControls;

        shaderQuality.Index = (int)GamePrefs.settings.ShaderQuality;
        // Render quality and fullscreen come from the engine's current state, not from GamePrefs.
        renderQuality.Index = QualitySettings.GetQualityLevel();
        fullscreen.isOn = Screen.fullScreen;
        
        antialiasing.isOn = GamePrefs.settings.AntialiasingEnabled;
        bloomEnabled.isOn = GamePrefs.settings.BloomEnabled;
        motionBlurEnabled.isOn = GamePrefs.settings.MotionBlurEnabled;
        SSAOEnabled.isOn = GamePrefs.settings.SSAOEnabled;
        vignettes.isOn = GamePrefs.settings.VignettesEnabled;

        forceEffectOnVR.isOn = GamePrefs.settings.VRForceEffect;
        // The invariant-culture string, for example "0.8" from 0.8f, matches one of the option
        // strings built above.
        vrRenderScale.SetValueActive( GamePrefs.settings.VRRenderScale.ToString( CultureInfo.InvariantCulture ) );
        vrPilotHead.isOn = GamePrefs.settings.VRTurnWithHead;
        vrEnableCockpit.isOn = GamePrefs.settings.VREnableCockpitMode;

        // Clearing the pending requests on every pass means only differences found on the next
        // close are applied.
        _newQualityLevelRequired = -1;
        _fullscreenRequired = -1;
        _resolutionRequired = -1;
    }

    /// <summary>
    /// Index 0 to 5 shows the general, input, graphics, effects, VR or about container; any other
    /// index hides all six.
    /// </summary>
    public void ShowContainer(int index)
    {
        generalSettings.SetActive(index == 0);
        inputSettings.SetActive(index == 1);
        graphicsSettings.SetActive(index == 2);
        effectSettings.SetActive(index == 3);
        vrSettings.SetActive(index == 4);
        aboutPanel.SetActive(index == 5);

        // When the inherited m_checkSelected flag is set, the matching tab button goes to the
        // inherited SelectButton coroutine.
        if (m_checkSelected)
        {
            StartCoroutine(SelectButton(GetCurrentButton( index ) ) );
        }
    }

    /// <summary>
    /// Indices 1 to 5 map to their tab buttons; 0 and any out-of-range index return the general
    /// button.
    /// </summary>
    private GameObject GetCurrentButton(int index)
    {
        if (index == 1)
        {
            return inputButton.gameObject;
        }
        else if (index == 2)
        {
            return graphicsButton.gameObject;
        }
        else if (index == 3)
        {
            return effectsButton.gameObject;
        }
        else if (index == 4)
        {
            return vrButton.gameObject;
        }
        else if (index == 5)
        {
            return aboutButton.gameObject;
        }

        return generalButton.gameObject;
    }

    /// <summary>
    /// Closing the menu triggers OnDisable, which _skipSave keeps from saving over the reset values.
    /// </summary>
    public void Reset()
    {
        GamePrefs.Reset();
        _skipSave = true;
        // force close
        _menu.CloseAll();
    }
}
