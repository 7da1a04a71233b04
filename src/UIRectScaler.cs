using UnityEngine;

/// <summary>
/// Scales its RectTransform, e.g. to fit a split-screen HUD.
/// </summary>
public sealed class UIRectScaler : MonoBehaviour
{
    public void Scale(float x, float y)
    {
        GetComponent<RectTransform>().localScale = new Vector3(x, y, 1f);
    }
}
