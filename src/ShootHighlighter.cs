/*
 * Caches each child renderer's colour on Awake and turns them all red on Highlight. A delayed
 * RestoreColors puts the cached colours back after HighlightTime, so each hit keeps the red for
 * 0.1 s after the latest shot.
 */
using UnityEngine;

/// <summary>
/// Tints the child renderers for a moment when the object is shot.
/// </summary>
public sealed class ShootHighlighter : MonoBehaviour
{
    private const float HighlightTime = 0.1f;

    private Renderer[] _renderers;
    private Color[] _colors;

    public Renderer[] Renderers
    {
        get { return _renderers; }
    }

    public int CountRenderers
    {
        get { return _renderers.Length; }
    }

    private void Awake()
    {
        _renderers = GetComponentsInChildren<Renderer>(true);
        _colors = new Color[_renderers.Length];

        for (int i = 0; i < _renderers.Length; i++)
        {
            // Reading material gives this renderer its own material copy, so the tint does not
            // spread to other objects sharing it.
            _colors[i] = _renderers[i].material.color;
        }
    }

    public void Highlight()
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = Color.red;
        }

        // Cancelling first keeps a single pending restore when shots come faster than 0.1 s.
        CancelInvoke("RestoreColors");
        Invoke("RestoreColors", HighlightTime);
    }

    private void RestoreColors()
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = _colors[i];
        }
    }
}
