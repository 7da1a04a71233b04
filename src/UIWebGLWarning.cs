using UnityEngine;

/// <summary>
/// Display a warning to hint user about WebGL version.
/// </summary>
public sealed class UIWebGLWarning : MonoBehaviour
{
    /// <summary>
    /// Never read here; the object is destroyed in Awake.
    /// </summary>
    private const string SaveKey = "me.webglwarning";

    private void Awake()
    {
        Destroy(gameObject);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
