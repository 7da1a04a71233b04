using UnityEngine;

/// <summary>
/// Places and sizes its RectTransform, e.g. on one player's part of a split screen.
/// </summary>
public sealed class UIResizer : MonoBehaviour
{
    /// <summary>
    /// x and y are the position from the parent's centre; width and height in pixels.
    /// </summary>
    public void SetSize(float x, float y, float width, float height)
    {
        var rect = GetComponent<RectTransform>();
        rect.localPosition = new Vector3(x, y, 0f);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }
}
