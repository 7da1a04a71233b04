using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Power and shield bars above an enemy: shown for a moment after each hit, turned to face the
/// target. Disabling the component (the health bar setting) keeps them hidden.
/// </summary>
public sealed class UIWorldHealthbar : MonoBehaviour
{
    private const float ShowTime = 2f;

    public Transform target;

    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private Image _powerBar;
    [SerializeField]
    private Image _shieldBar;

    private void Awake()
    {
        _canvas.SetActive(false);
    }

    private void LateUpdate()
    {
        if (_canvas.activeSelf)
        {
            _canvas.transform.rotation = Quaternion.LookRotation(_canvas.transform.position - target.position);
        }
    }

    /// <summary>
    /// Power and shield are fractions, 0 to 1.
    /// </summary>
    public void Show(float power, float shield)
    {
        if (!enabled)
        {
            return;
        }

        _powerBar.fillAmount = power;
        _shieldBar.fillAmount = shield;
        _canvas.SetActive(true);

        CancelInvoke("Hide");
        Invoke("Hide", ShowTime);
    }

    public void Hide()
    {
        _canvas.SetActive(false);
    }
}
