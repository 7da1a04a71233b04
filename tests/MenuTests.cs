// Start-up, menu, level select, options, multiplayer setup, screenshot, build flavours and menu extras, and their rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using InControl;
using MarsExtraction;
using MarsExtraction.Game.Multiplayer;
using MarsExtraction.Monetization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zennetix.Toolbox.UI;

public class MenuTests : GameTest
{
    /// <summary>
    /// Reads the text of a named Text object, for example "Level 2".
    /// </summary>
    static string T(string name) => Find<Text>(name).text;

    static void NewProcess()
    {
        // Mimics a restart. It clears the load flags and cached data of GamePrefs and the player
        // stats, so the next load reads the stored prefs, which survive the reset.
        StandIn.Reset();
        SetStatic(typeof(GamePrefs), "_loaded", false);
        GamePrefs.settings = new GameSettings();
        SetStatic(typeof(PlayerStatsManager), "_loaded", false);
        SetStatic(typeof(PlayerStatsManager), "_data", new PlayerStatsManager.PlayerData());
    }

    [Fact]
    public void StartUp_SplashFadesToMenuAfterTwoAndAHalfSeconds()
    {
        Load("Splash");
        // The fader appears between 1.45 s and 1.55 s. The scene switches between 2.4 s and 2.6 s
        // (1.45+0.1+0.85 = 2.4, then +0.2).
        Run(1.45f);
        Assert.Equal("Splash", Scene);
        Assert.Null(GameObject.Find("ScreenFader"));
        Run(0.1f);
        Assert.NotNull(GameObject.Find("ScreenFader"));
        Run(0.85f);
        Assert.Equal("Splash", Scene);
        Run(0.2f);
        Assert.Equal("Menu", Scene);
        Assert.Contains("scene: Menu", Reports);
        Assert.True((bool)Static(typeof(GamePrefs), "_loaded"));
        Assert.Equal(new Vector2(1280, 800), Find<CanvasScaler>().referenceResolution);
    }

    [Fact]
    public void Menu_VersionPanelsMessageBoxAndExit()
    {
        Pads(1);
        Menu();
        var m = Find<SCMenu>();
        Assert.Equal("M.A.R.S. Extraction 1.8.7", m.currentVersion.text);
        Assert.Equal("Registered version", m.statusVersion.text);
        Assert.Equal(Color.green, m.statusVersion.color);
        Click("Play");
        Assert.True(m.playModal.activeSelf);
        // Opening a modal slides the menu buttons to x = -525 within 6 s. Clicking Options while
        // Play is open swaps the modals, and a second click closes Options.
        Run(6);
        Assert.Equal(-525f, m.menuButtons.localPosition.x, 1);
        Click("Options");
        Assert.False(m.playModal.activeSelf);
        Assert.True(m.optionsModal.activeSelf);
        Click("Options");
        Assert.False(m.optionsModal.activeSelf);
        Run(9);
        Assert.Equal(0f, m.menuButtons.localPosition.x, 1);
        Click("Play");
        // Action2 on pad 1 acts as back and closes the open modal.
        Pad(1, InputControlType.Action2);
        Assert.False(m.playModal.activeSelf);

        // With one pad, Multi shows an error and hides both the multiplayer modal and the buttons
        // until Action2 dismisses it.
        Click("Multi");
        const string error = "Connect at least two gamepads to play multiplayer.";
        Assert.Contains(error, Texts());
        Assert.False(m.multiModal.activeSelf);
        Assert.False(m.buttons.activeSelf);
        Pad(1, InputControlType.Action2);
        Assert.DoesNotContain(error, Texts());
        Click("Exit");
        Assert.Contains("quit", Reports);

        Build("Shareware");
        Menu();
        m = Find<SCMenu>();
        Assert.Equal("Unregistered version", m.statusVersion.text);
        Assert.Equal(Color.red, m.statusVersion.color);
    }

    [Fact]
    public void LevelSelect_StartGoesThroughLoadingToTheLevel()
    {
        Menu();
        Click("Play");
        var s = Find<UILevelSelector>();
        Assert.Equal("Training", s.levelTitle.text);
        // The description is typed out. After 0.5 s only 1 to 30 characters show, and the full
        // text is there by 2.5 s.
        Run(0.5f);
        Assert.InRange(s.levelDescription.text.Length, 1, 30);
        Run(2);
        Assert.Equal("Learn to fly, shoot and survive, then reach the exit zone.", s.levelDescription.text);
        Click("Start");
        ThroughLoading("Main_Level_0");
    }

    /// <summary>After a Start click: the fade, then Loading, whose bar fills over 3 s, then the level.</summary>
    static void ThroughLoading(string level)
    {
        // The menu fades for about a second before Loading starts. At 1.5 s of the 3 s fill the
        // bar sits near half, within 0.4 to 0.6.
        Run(0.9f);
        Assert.Equal("Menu", Scene);
        Run(0.3f);
        Assert.Equal("Loading", Scene);
        var loader = Find<Image>("Loader");
        Run(1.5f);
        Assert.InRange(loader.fillAmount, 0.4f, 0.6f);
        Run(1.6f);
        Assert.Equal(1f, loader.fillAmount);
        Assert.Equal("Loading", Scene);
        Run(1.1f);
        Assert.Equal(level, Scene);
    }

    [Fact]
    public void Options_ChangesAreSavedShownAfterRestartAndResetRestoresDefaults()
    {
        Menu();
        Click("Options");
        var c = Find<UIConfig>();
        Assert.True(c.audioEnabled.isOn);
        Assert.False(c.minimapEnabled.isOn);
        c.minimapEnabled.isOn = true;
        Click("Input");
        // RightStickXNext raises the value from 100 to 110. Closing Options writes the settings to
        // the prefs file.
        Click("RightStickXNext");
        Click("Options");
        Assert.Contains("MinimapEnabled", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")));

        NewProcess();
        Menu();
        Click("Options");
        c = Find<UIConfig>();
        Assert.True(c.minimapEnabled.isOn);
        Assert.Equal("110", c.rightStickX.Value);
        // Reset closes the modal and restores defaults, both in GamePrefs and in the controls when
        // Options is reopened.
        Click("Reset");
        Assert.False(Find<SCMenu>().optionsModal.activeSelf);
        Assert.False(GamePrefs.settings.MinimapEnabled);
        Click("Options");
        Assert.False(c.minimapEnabled.isOn);
        Assert.Equal("100", c.rightStickX.Value);

        // A comma-decimal system shows the saved render scale and saves it back unchanged.
        Click("Options");
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE, 0.8 would be written "0,8". The finally block restores the culture even if
        // an assert throws, so other tests keep theirs.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            GamePrefs.settings.VRRenderScale = 0.8f;
            Click("Options");
            Assert.Equal("0.8", c.vrRenderScale.Value);
            Click("Options");
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0.8f, GamePrefs.settings.VRRenderScale);
    }

    [Fact]
    public void Multiplayer_SetupIsPassedToTheArena()
    {
        Pads(2);
        Menu();
        Click("Multi");
        Assert.Equal("Level 0", T("Level"));
        // LevelMinus wraps from Level 0 to Level 2. TimePlus adds 5 to the starting 10, giving 15.
        Click("LevelMinus");
        Click("ModePlus");
        Click("TimePlus");
        Click("SplitNext");
        Assert.Equal("Level 2", T("Level"));
        Assert.Equal(Enum.GetNames(typeof(MultiplayerGameMode))[1], T("Mode"));
        Assert.Equal("15", T("Time"));
        Click("StartMulti");
        // The menu hands its choices to the arena through a level param. PlayerCount is 2, the
        // number of connected pads.
        var s = LevelManager.GetParam<MultiplayerSettings>("MultiplayerSettings");
        Assert.Equal((MultiplayerGameMode)1, s.Mode);
        Assert.Equal(15, s.GameTime);
        Assert.Equal(MultiplayerSettings.ScreenSplitMethod.Horizontal, s.SplitMethod);
        Assert.Equal(2, s.PlayerCount);
        // Multiplayer arenas load as "Level_N", not "Main_Level_N".
        ThroughLoading("Level_2");
    }

    [Fact]
    public void Screenshot_LeftShiftWritesAPng()
    {
        Menu();
        Key(KeyCode.LeftShift);
        // Substring(12) strips the "screenshot: " prefix. The file is deleted in finally, so
        // nothing is left behind even on failure.
        var path = Reports.Single(r => r.StartsWith("screenshot: ")).Substring(12);
        try
        {
            Assert.EndsWith(".png", path);
            Assert.Contains(Path.Combine("My Games", "M.A.R.S. Extraction", "Screenshots"), path);
            Assert.True(File.Exists(path));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void BuildFlavours_BuyPromptAdTrimmedOptionsAndForcedCardboard()
    {
        Menu();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UIBuyButton>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UnityAdsIntegration>());

        Build("Shareware");
        Menu();
        var image = Find<UIBuyButton>().GetComponent<Image>();
        // The buy prompt is fully faded in by 1.2 s. Its Close button appears only later, after
        // 3.3 s in total.
        Run(1.2f);
        Assert.Equal(1f, image.color.a, 3);
        Assert.Null(GameObject.Find("Close"));
        Run(2.1f);
        Click("Close");
        Assert.False(image.enabled);
        Assert.DoesNotContain("ad: Skipped", Reports);
        Build("AndroidPlayStore");
        Menu();
        Assert.NotNull(Find<UIBuyButton>());
        // The Play Store build keeps the buy button and also shows an ad, reported with the result
        // Skipped.
        Assert.Contains("ad: Skipped", Reports);

        Build("AndroidPlayJam");
        Menu();
        // Unity's overloaded == also counts destroyed objects as null, which Assert.Null would
        // miss.
        Assert.True(Find<SCMenu>().vrToggle == null);
        Click("Options");
        var c = Find<UIConfig>();
        Assert.False(c.resetButton.gameObject.activeSelf);
        // The minimap toggle is hidden through its parent row, not the toggle itself.
        Assert.False(c.minimapEnabled.transform.parent.gameObject.activeSelf);
        Assert.False(c.graphicsButton.gameObject.activeSelf || c.vrButton.gameObject.activeSelf);
        Click("About");
        Assert.False(Find<Button>("Website").interactable);

        Build("GearVR");
        Menu();
        Click("Options");
        c = Find<UIConfig>();
        Assert.True(c.resetButton.gameObject.activeSelf && c.vrButton.gameObject.activeSelf);
        Assert.False(c.minimapEnabled.transform.parent.gameObject.activeSelf || c.graphicsButton.gameObject.activeSelf);

        Build("AndroidVR");
        Menu();
        // This build forces Cardboard on. The menu canvas becomes world space at 1024×600, and a
        // CardboardSpectator replaces the Main Camera.
        Assert.True(GamePrefs.settings.CardboardEnabled);
        Assert.True(GameVRSettings.VRModeEnabled());
        Assert.True(Find<SCMenu>().multiButton == null);
        var canvas = UIHelper.GetCanvas();
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        Assert.Equal(new Vector2(1024, 600), ((RectTransform)canvas.transform).rect.size);
        Assert.Null(GameObject.Find("Main Camera"));
        Assert.NotNull(GameObject.Find("CardboardSpectator(Clone)"));
        StartLevel(1);
        canvas = UIHelper.GetCanvas();
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        // Inside a level, the world-space canvas hangs from the VR head, so it follows the view.
        Assert.Same(Find<UIVRManager>().head, canvas.transform.parent);
    }

    [Fact]
    public void MenuAndSceneExtras_LabelsSoundsLinkWarningMinimapScenery()
    {
        Menu();
        Assert.Contains("Multiplayer", Texts());
        // Menu labels show translated text, not the raw key.
        Assert.DoesNotContain("menu.multi", Texts());
        Assert.Null(GameObject.Find("WebGLWarning"));
        Click("Play");
        Assert.Contains("sound: click", Reports);
        var panel = Find<UIAnimateScale>().transform;
        // The opened panel starts under half scale and grows to full size within 2 s.
        Assert.True(panel.localScale.x < 0.5f);
        Run(2);
        Assert.Equal(Vector3.one, panel.localScale);
        GamePrefs.settings.AudioEnabled = false;
        // With audio off, the second Play click adds no click sound, so the report stays single.
        Click("Play");
        Assert.Single(Reports, "sound: click");
        Click("Options");
        Click("About");
        Click("Website");
        Assert.Contains("url: https://www.zennetix.net", Reports);
        StandIn.SetKey(KeyCode.I, true);
        Run(4);
        StandIn.SetKey(KeyCode.I, false);
        Assert.True(Find<Zennetix.Toolbox.VR.VRDummyController>().transform.forward.y > 0.99f, "the tilt stops looking straight up");

        StartLevel(1);
        // The minimap camera is off by default. It follows the MinimapEnabled setting when the
        // next level starts.
        Assert.False(Find<Minimap>().GetComponent<Camera>().enabled);
        var scenery = GameObject.Find("Scenery").transform;
        var floater = GameObject.Find("Floater").transform;
        var screen = GameObject.Find("Screen").GetComponent<MeshRenderer>().sharedMaterial;
        var (rotation, y) = (scenery.rotation, floater.localPosition.y);
        var fx = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("FX/Explosions/Flash01"));
        Run(1);
        // Scenery rotates, the floater bobs, and the screen texture scrolls, all within one
        // second.
        Assert.NotEqual(rotation, scenery.rotation);
        Assert.NotEqual(y, floater.localPosition.y);
        Assert.NotEqual(Vector2.zero, screen.GetTextureOffset("_MainTex"));
        Assert.True(fx.activeSelf);
        // The flash effect deactivates itself between 1 s and 5.1 s after it is created.
        Run(4.1f);
        Assert.False(fx.activeSelf);
        GamePrefs.settings.MinimapEnabled = true;
        StartLevel(1);
        Assert.True(Find<Minimap>().GetComponent<Camera>().enabled);
    }

    [Fact]
    public void LevelManager_LevelIdsParamsAndNextLevel()
    {
        StartLevel(2);
        Assert.True(LevelManager.IsLevel());
        Assert.Equal("2", LevelManager.GetLevelNumber());
        Assert.Equal(2, LevelManager.GetLevelId());
        // Missing params give the type's default, or the default passed in.
        Assert.Equal(0, LevelManager.GetParam<int>("missing"));
        Assert.Equal("x", LevelManager.GetParam("missing", "x"));
        LevelManager.SetParam("NextLevel", "Menu");
        LevelManager.SetParam("Menu.Show", "New");
        // LoadNextLevel still reaches the Menu with time stopped, and it sets timeScale back to 1.
        Time.timeScale = 0;
        LevelManager.LoadNextLevel();
        Run(0.5f);
        Assert.Equal("Menu", Scene);
        Assert.False(LevelManager.IsLevel());
        Assert.Equal(1f, Time.timeScale);
        // The "Menu.Show" = "New" param opens the play modal and is consumed. NextLevel stays set
        // until DeleteParam removes it.
        Assert.True(Find<SCMenu>().playModal.activeSelf);
        Assert.Null(LevelManager.GetParam<string>("Menu.Show"));
        LevelManager.DeleteParam("NextLevel");
        Assert.Null(LevelManager.GetParam<string>("NextLevel"));
    }

    [Fact]
    public void Messenger_UnregisteringWhileNotifiedKeepsTheNextHandler()
    {
        var got = new List<string>();
        // Declared null first so the lambda can refer to itself when it unregisters.
        Action<BasicMessage> first = null;
        first = m => { got.Add("a" + m.Message); Messenger.Unregister("t", first); };
        Messenger.Register("t", first);
        Messenger.Register("t", m => got.Add("b" + m.Message));
        // The first handler unregisters itself during this notification, yet the second still runs
        // ("b1"). Only "b2" follows on the next one.
        Messenger.Notify("t", "1");
        Messenger.Notify("t", "2");
        // Notifying, or unregistering from, a topic nobody registered must not throw.
        Messenger.Notify("unknown");
        Messenger.Unregister("unknown", first);
        Assert.Equal(new[] { "a1", "b1", "b2" }, got);
    }

    [Fact]
    public void Translation_KnownKeyTranslatedMissingKeyReturned()
    {
        Assert.Equal("Multiplayer", Translation.Get("menu.multi"));
        Assert.Equal("Connect at least two gamepads to play multiplayer.", Translation.Get("multi.error"));
        // An unknown key comes back unchanged.
        Assert.Equal("no.such.key", Translation.Get("no.such.key"));
    }

    [Fact]
    public void LevelSelector_LockedDisabledWrapAndSharewareLevels()
    {
        Menu();
        Click("Play");
        var s = Find<UILevelSelector>();
        // With fresh progress, Outpost is shown but cannot be started.
        Click("Next");
        Assert.Equal("Outpost", s.levelTitle.text);
        Assert.False(s.startLevel.interactable);
        // Previous wraps past Training to the last entry, More missions, which has no description.
        // Next wraps back to Training.
        Click("Previous");
        Click("Previous");
        Assert.Equal("More missions", s.levelTitle.text);
        Assert.Equal("Coming soon", s.levelDisabledMessage.text);
        Assert.Equal("", s.levelDescription.text);
        Assert.False(s.startLevel.interactable);
        Click("Next");
        Assert.Equal("Training", s.levelTitle.text);

        // Progress as a finished level saves it, read back by the stats of a new process.
        void Progress(int level)
        {
            // Stores the progress as JSON under the stats key, then restarts so the stats reload
            // it. s is refetched because the menu is rebuilt.
            PlayerPrefs.SetString("me.player.stats", JsonUtility.ToJson(new PlayerStatsManager.PlayerData { NextAvailableLevel = level }));
            NewProcess();
            Menu();
            Click("Play");
            s = Find<UILevelSelector>();
        }
        Build("Shareware");
        // The selector opens on the next available level. In Shareware, Reactor is shown but
        // locked, while the earlier Hammer can still be started.
        Progress(3);
        Assert.Equal("Reactor", s.levelTitle.text);
        Assert.False(s.startLevel.interactable);
        Click("Previous");
        Assert.Equal("Hammer", s.levelTitle.text);
        Assert.True(s.startLevel.interactable);

        Build(null);
        Progress(3);
        Click("Start");
        ThroughLoading("Main_Level_3");

        // With progress beyond the last level, the selector opens on More missions.
        Progress(4);
        Assert.Equal("More missions", s.levelTitle.text);
        Assert.Equal("Coming soon", s.levelDisabledMessage.text);
    }

    [Fact]
    public void MultiplayerMenu_WrapsRefusesNoTimeAndNoFragsAndCapsShareware()
    {
        Pads(4);
        Menu();
        Click("Multi");
        var modes = Enum.GetNames(typeof(MultiplayerGameMode));
        void Clicks(string name, int n) { for (int i = 0; i < n; i++) Click(name); }
        // Three LevelPlus clicks wrap 0→1→2→0. The mode list wraps both ways too.
        Clicks("LevelPlus", 3);
        Assert.Equal("Level 0", T("Level"));
        Click("LevelMinus");
        Assert.Equal("Level 2", T("Level"));
        Click("ModeMinus");
        Assert.Equal(modes[modes.Length - 1], T("Mode"));
        Click("ModePlus");
        Assert.Equal(modes[0], T("Mode"));
        var max = T("Players").Split(' ').Last();
        Assert.True(int.Parse(max) >= 4);
        // The player count wraps from 4 back to 2.
        Click("PlayersMinus");
        Assert.Equal("2 / " + max, T("Players"));
        Clicks("PlayersPlus", 2);
        Assert.Equal("4 / " + max, T("Players"));
        Click("PlayersPlus");
        Assert.Equal("2 / " + max, T("Players"));

        // Time starts at 10 and moves in steps of 5, so two clicks reach 0. Below 0 it wraps to
        // 60, and above 60 back to 0.
        Clicks("TimeMinus", 2);
        Assert.Equal("0", T("Time"));
        Click("TimeMinus");
        Assert.Equal("60", T("Time"));
        Click("TimePlus");
        Assert.Equal("0", T("Time"));
        Clicks("FragsMinus", 4);
        Assert.Equal("5", T("Frags"));
        Click("FragsMinus");
        Assert.Equal("100", T("Frags"));
        // Time and frags may not both be 0. With time at 0, frags stay at 100 instead of wrapping
        // to 0.
        Click("FragsPlus");
        Assert.Equal("100", T("Frags"));
        Click("TimePlus");
        Click("FragsPlus");
        Assert.Equal("0", T("Frags"));
        // With frags at 0, TimeMinus skips 0 and wraps from 5 to 60.
        Click("TimeMinus");
        Assert.Equal("60", T("Time"));

        // Shareware shows the trial notice first. Once confirmed, the player count is capped at 2,
        // even with four pads connected.
        Build("Shareware");
        Menu();
        Click("Multi");
        Assert.Contains("The trial version is limited to two players.", Texts());
        Click("OK");
        Assert.True(Find<SCMenu>().multiModal.activeSelf);
        Assert.Equal("2 / 2", T("Players"));
        Click("PlayersPlus");
        Assert.Equal("2 / 2", T("Players"));
    }

    [Fact]
    public void GamePrefs_SavedSettingsAreReadBackOnceByANewProcess()
    {
        GamePrefs.settings.MinimapEnabled = true;
        GamePrefs.settings.RightStickSensibilityX = 150;
        GamePrefs.Save();
        NewProcess();
        GamePrefs.Load();
        Assert.True(GamePrefs.settings.MinimapEnabled);
        Assert.Equal(150, GamePrefs.settings.RightStickSensibilityX);
        // Load stamps the version into the settings.
        Assert.Equal("1.8.7", GamePrefs.settings.version);
        // A second Load in the same process ignores the changed stored value, so MinimapEnabled
        // stays true.
        PlayerPrefs.SetString("me.settings", "{\"MinimapEnabled\":false}");
        GamePrefs.Load();
        Assert.True(GamePrefs.settings.MinimapEnabled);

        NewProcess();
        GamePrefs.settings.AudioEnabled = false;
        GamePrefs.settings.CardboardEnabled = true;
        // After a restart, Load replaces values set in memory with the stored JSON. Fields missing
        // from that JSON take defaults: audio on, sensitivity 100.
        GamePrefs.Load();
        Assert.False(GamePrefs.settings.MinimapEnabled);
        Assert.True(GamePrefs.settings.AudioEnabled);
        Assert.Equal(100, GamePrefs.settings.RightStickSensibilityX);
        GamePrefs.settings.CardboardEnabled = true;
        // A later Load still turns CardboardEnabled off, although the earlier second Load left
        // MinimapEnabled unchanged.
        GamePrefs.Load();
        Assert.False(GamePrefs.settings.CardboardEnabled);
    }

    [Fact]
    public void SimpleTimer_CompletesOnceAndCountsRealTimeWhenAsked()
    {
        var t = new GameObject("Timer").AddComponent<SimpleTimer>();
        int done = 0;
        t.Completed += (s, e) => done++;
        t.Duration = 1;
        t.Begin();
        Run(0.5f);
        // Halfway through a 1 s run, the percent reads about 50.
        Assert.InRange(t.GetPercent(), 45f, 55f);
        Run(0.6f);
        Assert.Equal(1, done);
        Assert.Equal(100f, t.GetPercent());
        Assert.False(t.IsActive);
        // Completed fires only once. Extra time after the end raises no further event.
        Run(1);
        Assert.Equal(1, done);
        // With timeScale 0, a restarted timer makes no progress in 2 s. It completes within 1.1 s
        // of real time once IgnoreTimeScale is set.
        Time.timeScale = 0;
        t.Begin();
        Run(2);
        Assert.Equal(0f, t.GetPercent());
        t.IgnoreTimeScale = true;
        Run(1.1f);
        Assert.Equal(2, done);
    }
}
