namespace Zennetix.Toolbox.VR
{
    using UnityEngine;

    /// <summary>
    /// Marks the crosshair of the VR gaze UI.
    /// </summary>
    public sealed class VRCrosshair : MonoBehaviour { }
}
