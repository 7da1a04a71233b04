/*
 * Base scene controller. Awake records whether this scene is a level, loads saved settings and
 * scales the UI, so subclasses must call it before reading GamePrefs.
 */
using MarsExtraction.Storage;
using Zennetix.Toolbox.Graphics;
using Zennetix.Toolbox.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SCBase : MonoBehaviour
{
    protected bool m_isLevel = false;

    protected virtual void Awake()
    {    
        m_isLevel = LevelManager.IsLevel();

        // Load saved settings
        GamePrefs.Load();

        // Scale the UI canvas.
        UIHelper.ScaleCanvas();
    }

    protected virtual void Start() { }
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // A factor of 1 captures at native resolution.
            Application.CaptureScreenshot(StorageManager.GetScreenshotFilePath(), 1);
        }
    }
}
