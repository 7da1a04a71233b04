/*
 * Multiplayer setup panel that edits a MultiplayerSettings value and starts the match. Each enable
 * resets the settings, caps the player count at the number of input names and at the Shareware
 * limit, sets two players and refreshes every label. The Change methods step the level, mode,
 * player count, time and frags with wrap-around. StartMultiplayer stores the settings in
 * LevelManager under "MultiplayerSettings" and asks the parent SCMenu to load the chosen level by
 * name. Start runs once behind a flag, and OnEnable calls it because OnEnable can run first.
 */
using MarsExtraction.Game.Multiplayer;
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMultiplayerMenu : UIMenuPanel
{
    /// <summary>
    /// Scene names passed to SCMenu.StartGame; the label shows them with underscores replaced by
    /// spaces, so "Level_0" reads "Level 0".
    /// </summary>
    private static string[] AvailableLevels = new []
    {
          "Level_0",
          "Level_1",
          "Level_2"
    };

    private int _levelIndex = 0;
    private int _maxPlayers = 0;
    private MultiplayerSettings _settings = default(MultiplayerSettings);
    private string[] _modeNames;
    private bool _initialized;

    public GameObject multiplayerPanel;
    public Text levelName;
    public Text modeName;
    public Text countPlayers;
    public Text maxTime;
    public Text maxFrags;
    public UISelectorWidget splitMethod;
    public Button startButton;

    protected override void Start()
    {
        if (!_initialized)
        {
            base.Start();

            splitMethod.Options = new []
            {
                Translation.Get("Horizontal"),
                Translation.Get("Vertical")
            };
            splitMethod.Index = 0;

            _modeNames = Enum.GetNames(typeof(MultiplayerGameMode));
            _initialized = true;

            if (GameVersion.IsShareware)
                UIMessageBox.current.Show(Translation.Get("multi.msg.shareware"));
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Start();

        _settings.Reset();

        _maxPlayers = _settings.InputNames.Length;

        if (GameVersion.IsShareware)
        {
            _maxPlayers = Mathf.Min(_maxPlayers, GameVersion.MultiplayerLimit);
        }

        _settings.PlayerCount = 2;

        levelName.text = string.Join(" ", AvailableLevels[_levelIndex].Split('_'));
        modeName.text = _modeNames[(int)_settings.Mode];
        countPlayers.text = string.Format("{0} / {1}", _settings.PlayerCount, _maxPlayers);
        maxTime.text = _settings.GameTime.ToString();
        maxFrags.text = _settings.Frags.ToString();
        splitMethod.Index = (int)_settings.SplitMethod;

        multiplayerPanel.SetActive(true);
    }

    private void OnDisable()
    {
        multiplayerPanel.SetActive(false);
    }

    public void ChangeLevel(bool next)
    {
        _levelIndex += (next) ? 1 : -1;

        // Wraps both ways: past the last level back to 0, and below 0 to the last level.
        if (_levelIndex >= AvailableLevels.Length)
        {
            _levelIndex = 0;
        }
        else if (_levelIndex < 0)
        {
            _levelIndex = AvailableLevels.Length - 1;
        }

        levelName.text = string.Join(" ", AvailableLevels[_levelIndex].Split('_'));
    }

    public void ChangeMode(bool plus)
    {
        // Wraps over all enum names, in the same way as the level index.
        int mode = (int)_settings.Mode;
        mode += (plus) ? 1 : -1;

        if (mode >= _modeNames.Length)
        {
            mode = 0;
        }
        else if (mode < 0)
        {
            mode = _modeNames.Length - 1;
        }

        _settings.Mode = (MultiplayerGameMode)mode;
        modeName.text = _modeNames[mode];
    }

    public void ChangeNbPlayers(bool plus)
    {
        int nb = _settings.PlayerCount;
        nb += (plus) ? 1 : -1;

        // Leaving the 2 to 4 range snaps back to 2: 4 plus gives 2 and 2 minus gives 2; with
        // _maxPlayers 3, 3 plus gives 4, which is clamped to 3.
        if(nb > 4 || nb < 2)
        {
            nb = 2;          
        }

        if (nb > _maxPlayers)
            nb = _maxPlayers;

        _settings.PlayerCount = (ushort)nb;
        countPlayers.text = string.Format("{0} / {1}",_settings.PlayerCount, _maxPlayers);
    }

    public void ChangeTime(bool plus)
    {
        int nb = _settings.GameTime;
        nb += (plus) ? 5 : -5;

        // Steps of 5 that wrap between 0 and 60: 60 plus gives 0, and 0 minus gives 60.
        if (nb > 60)
        {
            nb = 0;
        }
        else if (nb < 0)
        {
            nb = 60;
        }

        // We can't have 0/0
        if(_settings.Frags == 0 && nb == 0)
        {
            // Example: with frags at 0, time 5 minus gives 0, which becomes 60 instead.
            nb = 60;
        }

        _settings.GameTime = (ushort)nb;
        maxTime.text = _settings.GameTime.ToString();
    }

    public void ChangeFrags(bool plus)
    {
        int nb = _settings.Frags;
        nb += (plus) ? 5 : -5;

        // Same wrap as the time, over 0 to 100; when the time is 0, a frag limit of 0 becomes 100.
        if (nb > 100)
        {
            nb = 0;
        }
        else if (nb < 0)
        {
            nb = 100;
        }

        // We can't have 0/0
        if (_settings.GameTime == 0 && nb == 0)
        {
            nb = 100;
        }

        _settings.Frags = (ushort)nb;
        maxFrags.text = _settings.Frags.ToString();
    }

    public void ChangeSplitMethod()
    {
        // Toggles between the two split methods, 0 and 1.
        var index = (int)_settings.SplitMethod == 0 ? 1 : 0;
        _settings.SplitMethod = (MultiplayerSettings.ScreenSplitMethod)index;
        splitMethod.Index = (int)_settings.SplitMethod;
    }

    public void StartMultiplayer()
    {
        // The widget's index overrides the stored value, so a choice made directly on the widget
        // is kept.
        _settings.SplitMethod = (MultiplayerSettings.ScreenSplitMethod)splitMethod.Index;

        // Save the setup in the global LevelManager.
        LevelManager.SetParam("MultiplayerSettings", _settings);

        startButton.interactable = false;

        var menu = (SCMenu)GetComponentInParent(typeof(SCMenu));
        menu.StartGame(AvailableLevels[_levelIndex]);
    }
}
