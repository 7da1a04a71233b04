/*
 * Main menu controller. Start sets up the VR toggle, the multiplayer button and the version
 * labels, and reopens a panel requested through the Menu.Show parameter. At most one of the play,
 * multiplayer and options panels is open at a time, tracked by _lastOpenedPanel. Opening one
 * slides the menu buttons left with DOTween, and CloseAll closes them all and slides the buttons
 * back. StartGame stores the level name and fades into the Loading scene.
 */
using System.Collections;
using DG.Tweening;
using Zennetix.Toolbox.Graphics;
using Zennetix.Toolbox.UI;
using InControl;
using MarsExtraction.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Menu Scene controller, handle the behaviour of the UI.
/// </summary>
public sealed class SCMenu : SCBase
{
    /// <summary>
    /// Example with buttons 300 wide: the open position is -900/2 - 300/2 - (-75) = -525.
    /// </summary>
    private const int WindowWidth = 900;
    private const int WindowOffset = -75;
    private GameObject _lastOpenedPanel;

    [Header("Animation")]
    [SerializeField]
    private float _animationStart = 5f;
    [SerializeField]
    private float _animationEnd = 8f;

    [Header("UI Elements")]
    public GameObject playButton;
    public Button multiButton;
    public Button optionsButton;
    public GameObject playModal;
    public GameObject multiModal;
    public GameObject optionsModal;
    public GameObject buttons;
    public RectTransform menuButtons;
    public Toggle vrToggle;
    public Text currentVersion;
    public Text statusVersion;

    protected override void Start()
    {
        base.Start();

        // These builds, or any device without Cardboard support, lose the VR toggle; otherwise it
        // shows the saved setting and a label keyed "menu.cardboard.enabled" or
        // "menu.cardboard.disabled".
        if (GameVersion.Build == GameVersion.BuildType.AndroidPlayJam || GameVersion.Build == GameVersion.BuildType.GearVR || !GameVRSettings.HasGoogleCardboardSupport())
        {
            Destroy(vrToggle.gameObject);
        }
        else
        {
            vrToggle.isOn = GamePrefs.settings.CardboardEnabled;
            vrToggle.onValueChanged.AddListener(OnVRSwitched);

            var text = (Text)vrToggle.GetComponentInChildren(typeof(Text));
            text.text = Translation.Get(string.Format("menu.cardboard.{0}", vrToggle.isOn ? "enabled" : "disabled"));
        }
     
        var vrModeEnabled = GameVRSettings.VRModeEnabled();

        if (vrModeEnabled)
        {
            var vlg = multiButton.GetComponentInParent<VerticalLayoutGroup>();

            Destroy(multiButton.gameObject);

            // With the multiplayer button removed, the layout gets 25 units of top and bottom
            // padding.
            vlg.padding = new RectOffset(0, 0, 25, 25);
        }

        currentVersion.text = string.Format("M.A.R.S. Extraction {0}", GamePrefs.Version);
        statusVersion.text = GameVersion.IsShareware ? "Unregistered version" : "Registered version";
        statusVersion.color = GameVersion.IsShareware ? Color.red : Color.green;

        string show = LevelManager.GetParam<string>("Menu.Show", string.Empty);

        // Shows the last menu.
        if (show != string.Empty)
        {
            // Only "New" and "Multi" open a panel; other non-empty values open nothing and select
            // nothing.
            if (show == "New")
            {
                TogglePlay();
            }
            else if (show == "Multi")
            {
                ToggleMulti();
            }
        }
        else
        {
            if (!vrModeEnabled)
            {
                StartCoroutine(SelectPlayButton());
            }
        }

        // Deleting the parameter makes the request apply to this one menu load only.
        LevelManager.DeleteParam("Menu.Show");
    }

    private void OnDestroy()
    {
        // Unity's == treats a toggle destroyed in Start as null, so removal is skipped in that
        // case.
        if (vrToggle != null)
        {
            vrToggle.onValueChanged.RemoveListener(OnVRSwitched);
        }
    }

    #region Update

    protected override void Update()
    {
        base.Update();

        // IsPressed stays true while the button is held, so CloseAll runs on every frame of the
        // hold.
        if (InputManager.ActiveDevice.Action2.IsPressed)
        {
            CloseAll();
        }
    }

    #endregion

    #region Methods

    public void StartGame(int level)
    {
        // Level 3 becomes "Main_Level_3".
        StartGame(string.Format("Main_Level_{0}", level));
    }

    public void StartGame(string level)
    {
        CloseAll();

        // While the buttons are hidden, the call closes the panels and does nothing else.
        if (!buttons.activeSelf)
        {
            return;
        }

        LevelManager.SetParam("NextLevel", level);
        ScreenFader.FadeOut(1f, () => { SceneManager.LoadScene("Loading"); });
    }

    #endregion

    #region Event Handlers

    public void OnVRSwitched(bool switched)
    {
        GamePrefs.settings.CardboardEnabled = switched;
        GamePrefs.Save();

        // Reloading the active scene rebuilds the menu with the new Cardboard setting.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    #endregion

    #region UI Event Handlers

    private void SetMenuButtonPosition(bool left)
    {
        // DOLocalMoveX takes a target X and a duration, so _animationStart and _animationEnd are
        // the slide times out and back.
        menuButtons.DOLocalMoveX(left ? (-WindowWidth / 2f - menuButtons.rect.width / 2f - WindowOffset) : 0f, left ? _animationStart : _animationEnd);
    }

    private void TogglePanel(GameObject panel)
    {
        // Toggling the panel that is already open closes everything.
        if (_lastOpenedPanel == panel)
        {
            CloseAll();
            return;
        }

        if (_lastOpenedPanel != null && _lastOpenedPanel != panel)
        {
            _lastOpenedPanel.SetActive(false);
        }

        var isActive = panel.activeSelf;
        panel.SetActive(!isActive);

        if (!isActive)
        {
            SetMenuButtonPosition(true);
        }

        if (vrToggle != null)
        {
            // The VR toggle shows only when this call closes the panel and is hidden while a panel
            // is open.
            vrToggle.gameObject.SetActive(isActive);
        }
    
        var uiFP = panel.GetComponent<UIFadePanel>();

        if (uiFP != null)
        {
            uiFP.Reset();
        }

        _lastOpenedPanel = panel;
    }

    public void TogglePlay()
    {
        TogglePanel(playModal);
    }

    public void ToggleMulti()
    {
        int multiMin = 2;

        // Fewer than 2 gamepads closes all panels and shows an error instead of the multiplayer
        // panel.
        if (InputHelper.GamepadCount < multiMin)
        {
            CloseAll();
            UIMessageBox.current.Show(Translation.Get("multi.error"));
            return;
        }

        TogglePanel(multiModal);
    }

    public void ToggleOptions()
    {
        TogglePanel(optionsModal);
    }

    public void CloseAll()
    {
        playModal.SetActive(false);
        multiModal.SetActive(false);
        optionsModal.SetActive(false);

        _lastOpenedPanel = null;

        SetMenuButtonPosition(false);

        if (vrToggle != null)
        {
            vrToggle.gameObject.SetActive(true);
        }

        StartCoroutine(SelectPlayButton());
    }

    public void SetButtonVisible(bool isVisible)
    {
        buttons.SetActive(isVisible);

        if (isVisible)
        {
            StartCoroutine(SelectPlayButton());
        }
    }

    #endregion

    #region Private Method

    /// <summary>
    /// Maps the three known panel names to 0, 1 and 2; any other name gives 3.
    /// </summary>
    private int GetPanelIndex(string name)
    {
        if (name == "LevelSelector")
        {
            return 0;
        }
        else if (name == "MultiplayerModal")
        {
            return 1;
        }
        else if (name == "OptionsModal")
        {
            return 2;
        }

        // Default.
        return 3;
    }

    public void Exit()
    {
        Application.Quit();
    }

    private IEnumerator SelectPlayButton()
    {
        // Waiting for the end of the frame lets activation changes made this frame settle before
        // the selection is set.
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(playButton);
    }

    #endregion
}
