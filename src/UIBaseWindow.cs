/*
 * Base for pause-style windows. Showing one frees and shows the cursor and sets Time.timeScale to
 * 0. Hiding restores the cursor state saved on the last show and sets timeScale back to 1. The
 * container defaults to this GameObject, and the first button is selected at the end of the frame
 * through UIMenuPanel.
 */
using UnityEngine;

public class UIBaseWindow : UIMenuPanel
{
    // Cursor states cache.
    private bool _prevShowCursor = false;
    private CursorLockMode _prevLockCursor;
    public GameObject container;

    protected virtual void Awake()
    {
        if(container == null)
        {
            container = gameObject;
        }
    }

    /// <summary>
    /// Open the window.
    /// </summary>
    public virtual void Open()
    {
        SetVisible(true);
    }

    /// <summary>
    /// Close the window.
    /// </summary>
    public virtual void Close()
    {
        SetVisible(false);
    }

    public virtual void SetVisible(bool visible)
    {
        if (visible)
        {
            // Saved only on show, so hiding before any show restores the field defaults.
            _prevLockCursor = Cursor.lockState;
            _prevShowCursor = Cursor.visible;
        }

        container.SetActive(visible);

        Cursor.lockState = (visible) ? CursorLockMode.None : _prevLockCursor;
        Cursor.visible = (visible) ? true : _prevShowCursor;
        Time.timeScale = (visible) ? 0 : 1;

        // Select the first button.
        if(visible && firstButton != null)
        {
            StartCoroutine(SelectButton(firstButton.gameObject));
        }
    }

    public virtual void ToggleVisible()
    {
        SetVisible(!container.activeSelf);
    }
}
