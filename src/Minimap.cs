/*
 * Disables the minimap camera when the minimap is off, VR is running or touch controls are
 * required. Without a camera the whole object is destroyed instead.
 */
using MarsExtraction.Input;
using UnityEngine;

public sealed class Minimap : MonoBehaviour
{
    private void Start()
    {
        bool disable = !GamePrefs.settings.MinimapEnabled || GameVRSettings.VRModeEnabled() || InputHelper.MustUseTouchControls;

        if (disable)
        {
            var cam = GetComponent<Camera>();

            if (cam != null)
            {
                cam.enabled = false;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void ToggleActive()
    {
        // Flips the object's own active flag; a parent that is inactive still keeps it hidden.
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
