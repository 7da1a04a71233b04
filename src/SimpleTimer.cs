using System;

using UnityEngine;

/// <summary>
/// Counts from Begin to Duration seconds, then raises Completed once.
/// </summary>
public sealed class SimpleTimer : MonoBehaviour
{
    private float _elapsed;
    private bool _active;

    public event EventHandler Completed;

    public float Duration { get; set; }

    /// <summary>
    /// Counts real time, so the timer also runs while the game is paused.
    /// </summary>
    public bool IgnoreTimeScale { get; set; }

    public bool IsActive
    {
        get { return _active; }
    }

    /// <summary>
    /// Restarts from 0.
    /// </summary>
    public void Begin()
    {
        _elapsed = 0f;
        _active = true;
    }

    public void Stop()
    {
        _active = false;
    }

    /// <summary>
    /// Elapsed share of Duration, 0 to 100.
    /// </summary>
    public float GetPercent()
    {
        return Math.Min(100f, _elapsed * 100f / Duration);
    }

    private void Update()
    {
        if (!_active)
        {
            return;
        }

        _elapsed += IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        if (_elapsed >= Duration)
        {
            _active = false;

            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
    }
}
