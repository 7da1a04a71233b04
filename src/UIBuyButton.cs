/*
 * Fades in a buy prompt in Shareware builds and then reveals its close button. Each enable hides
 * the close button (the first child), drops the image alpha to 0 and starts a coroutine. After 0.5
 * s of unscaled time, the coroutine lets Update raise alpha by 2 per unscaled second. At full
 * alpha Update schedules the close button two seconds later. Start destroys the object in full
 * builds, and OnClose hides both the image and the button.
 */
using Zennetix.Toolbox.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public sealed class UIBuyButton : MonoBehaviour
{
    private Color _target;
    private Image _image;
    private RectTransform _transform;
    private RectTransform _button;
    private bool _fading;

    void OnEnable()
    {
        _fading = false;

        // Cache.
        if(_image == null)
        {
            // Components are fetched on the first enable only; later enables reuse them.
            _image = (Image)GetComponent(typeof(Image));
            _transform = (RectTransform)GetComponent(typeof(RectTransform));
            _button = (RectTransform)_transform.GetChild(0);
        }

        _button.gameObject.SetActive(false);
        _target = _image.color;
        _target.a = 0;
        _image.color = _target;
        _image.enabled = true;

        StartCoroutine(StartFadeColor());
    }

    private void Start()
    {
        if (!GameVersion.IsShareware)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if(_fading)
        {
            // Unscaled, so the fade runs while the game is paused; going from 0 to 1 takes 0.5 s.
            _target.a += (Time.unscaledDeltaTime * 2f);
            _image.color = _target;

            // When done display the close button after 2 sec.
            if(_target.a >= 1)
            {
                _target.a = 1f;
                _fading = false;
                Invoke("ShowCloseButton", 2f);
            }
        }
    }

    IEnumerator StartFadeColor()
    {
        yield return CoroutineHelper.UnscaledWaitForSeconds(0.5f);
        _fading = true;
    }

    /// <summary>
    /// Called on the close button if visible.
    /// </summary>
    public void OnClose()
    {
        _image.enabled = false;
        _button.gameObject.SetActive(false);
    }

    // Called 2 seconds after full alpha
    private void ShowCloseButton()
    {
        _button.gameObject.SetActive(true);
    }
}
