using InControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display Message to the users.
/// </summary>
public sealed class UIMessageBox : UIMenuPanel
{
    SCMenu _menu;

    bool _isVisible;

    public GameObject container;
    public UIFadePanel[] fadeEffects;
    public Text text;

    public static UIMessageBox current = null;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        current = this;
    }

    /// <summary>
    /// Called when the UIMessageBox becomes enabled and active.
    /// </summary>
    protected override void OnEnable()
    {
        // The box starts hidden, so the first-button selection only runs when a message is
        // visible.
        if (_isVisible)
            base.OnEnable();
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();

        _menu = GetComponentInParent<SCMenu>();
    }

    /// <summary>
    /// Update
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Dismiss the message box on button press.
        if (_isVisible)
        {
            if(InputManager.ActiveDevice.Action2.WasPressed)
            {
                Show(string.Empty);
            }
        }
    }

    /// <summary>
    /// Shows a message.
    /// </summary>
    /// <param name="message">The message text, set an empty string to hide the container.</param>
    public void Show(string message)
    {
        // An empty message hides the box; any other text shows it.
        _isVisible = (message != string.Empty);

        // Update text.
        text.text = message;
        container.SetActive(_isVisible);

        if(_menu != null)
        {
            if(_isVisible)
            {
                // Closes the other menu panels and hides the menu buttons so the box alone takes
                // input.
                _menu.CloseAll();
                _menu.SetButtonVisible(false);
            }
            else
            {
                _menu.SetButtonVisible(true);
            }
        }

        if (_isVisible)
        {
            for (int i = 0, c = fadeEffects.Length; i < c; i++)
                fadeEffects[i].Reset();

            StartCoroutine(SelectButton(firstButton));
        }
    }
}
