using UnityEngine;
using UnityEngine.UI;

using MarsExtraction.UI;

/// <summary>
/// UI Pause Management
/// </summary>
public sealed class UIPause : UIBaseWindow
{
    [SerializeField, Header("Inventory")]
    private Text _keys;

    /// <summary>
    /// Starts true and is only ever cleared, so once the player has won or died the pause window
    /// ignores every further show request for the life of this object.
    /// </summary>
    private bool _canOpen = true;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Register some event
        Messenger.Register("ui.pause.show", OnShow);
        Messenger.Register("player.keys", UpdateKeys);
        // Win and death share one handler; either event permanently blocks opening the pause
        // window.
        Messenger.Register("player.win", DisableShow);
        Messenger.Register("player.dead", DisableShow);
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        Messenger.Unregister("ui.pause.show", OnShow);
        Messenger.Unregister("player.keys", UpdateKeys);
        Messenger.Unregister("player.win", DisableShow);
        Messenger.Unregister("player.dead", DisableShow);
    }

    /// <summary>
    /// On show request
    /// </summary>
    /// <param name="m">Message</param>
    private void OnShow(BasicMessage m)
    {
        if (!_canOpen)
        {
            return;
        }

        // Any message other than "toggle" or "show", including an empty one, closes the window.
        switch (m.Message)
        {
            case "toggle":
                ToggleVisible();
                break;
            case "show":
                Open();
                break;
            default:
                Close();
                break;
        }
    }

    /// <summary>
    /// Called after player win or is dead.
    /// </summary>
    /// <param name="m">Message</param>
    private void DisableShow(BasicMessage m)
    {
        _canOpen = false;
    }

    /// <summary>
    /// Calls the Level Restart method.
    /// </summary>
    public void Restart()
    {
        Messenger.Notify("ui.fade.request", "restart");
    }

    /// <summary>
    /// Requests the return to the menu
    /// </summary>
    public void Menu()
    {
        Messenger.Notify("ui.fade.request", "menu");
    }

    /// <summary>
    /// Requests the pause window to close
    /// </summary>
    public void CloseAll()
    {
        // Sent with no payload, so OnShow falls to its default branch and closes the window
        // (unless opening is already blocked).
        Messenger.Notify("ui.pause.show");
    }

    /// <summary>
    /// Updates the keys
    /// </summary>
    /// <param name="m">Message</param>
    private void UpdateKeys(BasicMessage m)
    {
        // The message text is shown as received after the "X " prefix, with no number parsing.
        _keys.text = "X " + m.Message;
    }
}
