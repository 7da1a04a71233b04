/*
 * Level-select panel that shows one level at a time with its title, image and typed-out
 * description, and starts the chosen one. The cursor starts at startIndex or, when that is -1, at
 * the player's next available level. The bumpers, ShowPrevious and ShowNext move the cursor with
 * wrap-around. UpdatePanel refreshes the view and decides whether the start button is
 * interactable. A level with a disabled message is always locked; other levels are locked beyond
 * the next available level or when GameVersion does not authorize them.
 */
using DG.Tweening;
using InControl;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage Level Selection (display level data).
/// </summary>
public sealed class UILevelSelector : UIMenuPanel
{
    /// <summary>
    /// Represents a Level in the game.
    /// </summary>
    [Serializable]
    public class Level
    {
        public string name;
        public string descriptionKey;
        public int countDescriptions;
        public Sprite image;
        public string disabledMessage;

        private static StringBuilder _StringBuilder = new StringBuilder();

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The description.</returns>
        public string GetDescription()
        {
            // The builder is shared by all levels, so it is emptied before each build.
            _StringBuilder.Length = 0;

            // Example: key "lvl_desc" with count 3 joins the translations of "lvl_desc0",
            // "lvl_desc1" and "lvl_desc2"; a count of 0 gives an empty string.
            for (int i = 0; i < countDescriptions; i++)
                _StringBuilder.Append(Translation.Get(descriptionKey + i.ToString()));

            return _StringBuilder.ToString();
        }
    }

    private InputDevice _input;
    private bool _initialized;
    private int _cursor = 1;
    private int _levelCount;
    private int _nextAvailableLevel = 1;

    [Header("Levels")]
    public Level[] levels;

    [Header("Settings")]
    [TextArea(3, 10)]
    public string defaultDescription;

    [Header("UI Elements")]
    public Text levelTitle;
    public Text levelDescription;
    public Image levelSprite;
    public Text levelDisabledMessage;
    public Button startLevel;

    [Header("Misc")]
    public TypeWritterEffect typeWritter;
    public int startIndex = -1;

    protected override void Start()
    {
        // OnEnable can run before Start and calls Start itself, so this guard keeps the setup to a
        // single run.
        if (!_initialized)
        {
            base.Start();

            var stats = UnityEngine.Object.FindObjectOfType<PlayerStatsManager>();
            _levelCount = levels.Length;
            _nextAvailableLevel = stats.NextAvailableLevel;

            _initialized = true;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(!_initialized)
        {
            Start();
        }

        // Example: with startIndex -1 and next available level 2, the cursor opens on level 2.
        _cursor = Mathf.Max(0, (startIndex == -1) ? _nextAvailableLevel : startIndex);

        UpdatePanel();
    }

    protected override void Update()
    {
        base.Update();
        _input = InputManager.ActiveDevice;

        if (_input.LeftBumper.WasPressed)
            ShowPrevious();
        else if (_input.RightBumper.WasPressed)
            ShowNext();
    }

    public void ShowPrevious()
    {
        _cursor--;

        // Wraps from the first level to the last.
        if (_cursor < 0)
            _cursor = _levelCount - 1;

        UpdatePanel();
    }

    public void ShowNext()
    {
        _cursor++;

        if (_cursor >= _levelCount)
            _cursor = 0;

        UpdatePanel();
    }

    private void UpdatePanel()
    {
        levelTitle.text = Translation.Get(levels[_cursor].name);
        levelSprite.sprite = levels[_cursor].image;

        if (levels[_cursor].disabledMessage != string.Empty)
        {
            levelDescription.text = defaultDescription;
            levelDisabledMessage.text = Translation.Get(levels[_cursor].disabledMessage);
            startLevel.interactable = false;
        }
        else
        {
            // Levels up to and including the next available index can be started; later ones are
            // shown but locked, as are levels a Shareware build does not authorize.
            var isAvailable = _cursor <= _nextAvailableLevel && GameVersion.IsLevelAuthorized(_cursor);
            levelDescription.text = levels[_cursor].GetDescription();
            levelDisabledMessage.text = string.Empty;
            startLevel.interactable = isAvailable;
        }

        // Restarts the typewriter with the new text on every change.
        typeWritter.Begin(levelDescription.text);
    }

    public void StartLevel()
    {
        // Disabled so the start cannot be triggered twice.
        startLevel.interactable = false;

        var menu = (SCMenu)GetComponentInParent(typeof(SCMenu));
        menu.StartGame(_cursor);
    }
}
