/*
 * Base for menu panels that keeps a UI element selected, so controller navigation does not get
 * lost. Start caches the current EventSystem and turns the check off on Xbox One, or when there is
 * no first button or no EventSystem. While the check is on, Update records the latest non-null
 * selection. Every 0.75 s of unscaled time it reselects that element if the selection has become
 * empty. All selections go through SelectButton, which waits for the end of the frame before
 * setting them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMenuPanel : MonoBehaviour
{
    private float _elapsedCheckTime;
    private float _checkInterval = 0.75f;
    private EventSystem _eventSystem;

    protected bool m_checkSelected = true;
    protected GameObject m_lastSelected;

    public GameObject firstButton;

    protected virtual void OnEnable()
    {
        if (m_checkSelected)
            StartCoroutine(SelectButton(firstButton));
    }

    protected virtual void Start()
    {
        _eventSystem = EventSystem.current;

        // EventSystem should be set, otherwise to user interaction wont' work.
        if (Application.platform == RuntimePlatform.XboxOne || firstButton == null || _eventSystem == null)
        {
            m_checkSelected = false;
        }

        if(!m_checkSelected && _eventSystem != null)
        {
            // With checking off, the selection is cleared once.
            StartCoroutine(SelectButton(null));
        }
    }

    protected virtual void Update()
    {
        if (m_checkSelected) // Avoid CurrentSelection null with Xbox controller, it makes the system crasf.
        {
            // Unscaled time, so the check keeps running while the game is paused.
            _elapsedCheckTime += Time.unscaledDeltaTime;

            // Track last selected gameobject, only called on change
            if (_eventSystem.currentSelectedGameObject != null && _eventSystem.currentSelectedGameObject != m_lastSelected)
            {
                m_lastSelected = _eventSystem.currentSelectedGameObject;
            }

            // Check if there's a gameobject currently selected
            if (_elapsedCheckTime >= _checkInterval)
            {
                _elapsedCheckTime = 0;

                if (_eventSystem.currentSelectedGameObject == null)
                {
                    StartCoroutine(SelectButton(m_lastSelected));
                }
            }
        }
    }

    protected IEnumerator SelectButton(GameObject go)
    {
        yield return new WaitForEndOfFrame();
        _eventSystem.SetSelectedGameObject(go);
    }
}
