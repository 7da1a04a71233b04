/*
 * Fades every child Graphic from clear up to the alpha it had at the first Reset, over duration
 * seconds of unscaled time, so it also runs while paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the panel's graphics in from clear to their own alpha.
/// </summary>
public sealed class UIFadePanel : MonoBehaviour
{
    private Graphic[] _graphics;
    private float[] _alphas;
    /// <summary>
    /// Starting at float.MaxValue keeps Update idle until Reset has filled _graphics.
    /// </summary>
    private float _elapsed = float.MaxValue;

    public float duration = 0.3f;

    /// <summary>
    /// Restarts the fade-in.
    /// </summary>
    public void Reset()
    {
        if (_graphics == null)
        {
            _graphics = GetComponentsInChildren<Graphic>(true);
            _alphas = Array.ConvertAll(_graphics, g => g.color.a);
        }

        _elapsed = 0f;
        SetAlpha(0f);
    }

    private void Update()
    {
        if (_elapsed < duration)
        {
            _elapsed += Time.unscaledDeltaTime;
            // With duration 0.3 and 0.15 s elapsed, share is 0.5, so a graphic of alpha 0.8 shows
            // 0.4.
            SetAlpha(Math.Min(1f, _elapsed / duration));
        }
    }

    private void SetAlpha(float share)
    {
        for (int i = 0; i < _graphics.Length; i++)
        {
            var color = _graphics[i].color;
            color.a = _alphas[i] * share;
            _graphics[i].color = color;
        }
    }
}
