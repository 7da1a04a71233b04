/*
 * Scene controller for gameplay. It routes fade requests to the menu or a restart, toggles pause
 * on the menu button or Escape, and keeps the touch menu button only when touch controls apply
 * outside VR.
 */
using MarsExtraction.Input;
using InControl;
using Zennetix.Toolbox.Graphics;
using UnityEngine;

/// <summary>
/// Game Scene controller, handle the behaviour of the game.
/// </summary>
public sealed class SCGame : SCBase
{
    public GameObject openMenu;

    protected override void Awake()
    {
        // base.Awake loads GamePrefs, which Start then reads.
        base.Awake();

        Messenger.Register("ui.fade.request", OnFadeRequest);
    }

    protected override void Start()
    {
        base.Start();

        var hasTouchSupport = GamePrefs.settings.ForceTouchControls || InputHelper.MustUseTouchControls;
        // VR overrides touch: even forced touch controls count as unsupported while VR mode is on.
        hasTouchSupport &= !GameVRSettings.VRModeEnabled();

        // Disabled if we use the mouse input.
        if (!hasTouchSupport)
        {
            Destroy(openMenu);
        }
    }

    private void OnDestroy()
    {
        // Unregistering stops the messenger from calling back into this destroyed controller.
        Messenger.Unregister("ui.fade.request", OnFadeRequest);
    }

    protected override void Update()
    {
        base.Update();

        // Android, Windows, Mac & Linux.
        if (InputManager.ActiveDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
    }

    public void TogglePause()
    {
        Messenger.Notify("ui.pause.show", "toggle");
    }

    public void SetGameMode(GameLevelManager.GameMode mode)
    {
        var timers = FindObjectsOfType<TimeCounter>();

        for (int i = 0, l = timers.Length; i < l; i++)
		{
            // Every TimeCounter in the scene gets the same flag, which is true only for
            // TimeAttack.
            timers[i].TimeAttackMode = (mode == GameLevelManager.GameMode.TimeAttack);
		}
    }

    #region Event Handlers

    private void OnFadeRequest(BasicMessage m)
    {
        // Only "menu" and "restart" do anything; any other message is ignored.
        if (m.Message == "menu")
        {
            ScreenFader.FadeOut(1f, LevelManager.LoadMenu);
        }
        else if (m.Message == "restart")
        {
            ScreenFader.FadeOut(1f, LevelManager.Restart);
        }
    }

    #endregion
}
