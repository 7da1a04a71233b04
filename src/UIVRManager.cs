/*
 * Places the UI canvas for VR play and switches it between following the head and staying fixed in
 * the world. Start reads whether VR is on and whether a level is loaded. With VR on, it turns the
 * canvas into a world-space panel sized for that context; without VR, it destroys the crosshair's
 * canvas and drops the pause subscription. Setup must run before the attach methods, because it
 * stores the RectTransform they move. Each pause message recenters tracking and flips the canvas
 * between the head and the scene root.
 */
using UnityEngine;
using UnityEngine.VR;
using Zennetix.Toolbox.UI;
using Zennetix.Toolbox.VR;
using InControl;

/// <summary>
/// UI Manager for the VR
/// </summary>
public sealed class UIVRManager : MonoBehaviour
{
    [Header("Settings")]
    public Transform head;
    public Camera eventCamera;

    [Header("VR UI Settings")]
    public Vector3 uiVRPosition = new Vector3(0f, 0f, 0.7f);
    public Vector3 uiVRRotation = Vector3.zero;
    public Vector3 uiVRScale = new Vector3(0.001f, 0.001f, 0.001f);
    private GameObject _crosshair;
    private RectTransform _canvas;
    private bool _vrEnabled = false;
    private bool _isLevel = false;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        Messenger.Register("ui.pause.show", OnMenuOpened);
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // The search includes inactive children, and the crosshair's parent object is what gets
        // shown or hidden.
        var crosshair = GetComponentInChildren(typeof(VRCrosshair), true);
        _crosshair = crosshair.transform.parent.gameObject;
        // This must be set before SetCrosshairVisible, which does nothing while it is false.
        _vrEnabled = GameVRSettings.VRModeEnabled();
        _isLevel = LevelManager.IsLevel();

        SetCrosshairVisible(!_isLevel);

        if (_vrEnabled)
        {
            SwitchUIToVR(GamePrefs.settings.CardboardEnabled);
            GameVRSettings.SetRenderScale(GameVRSettings.GetRenderScale());
        }
        else
        {
            var canvas = _crosshair.GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                Destroy(canvas.gameObject);
            }

            Messenger.Unregister("ui.pause.show", OnMenuOpened);
        }
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        Messenger.Unregister("ui.pause.show", OnMenuOpened);
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        if (InputManager.ActiveDevice.Action4.WasPressed)
        {
            Recenter();
        }
    }

    /// <summary>
    /// Switch the display properties to display an UI in VR
    /// </summary>
    private void SwitchUIToVR(bool isCardboard)
    {
        var canvas = UIHelper.GetCanvas();
        // A canvas already in world space counts as converted, so a second call leaves it
        // unchanged.
        if (canvas.renderMode == RenderMode.WorldSpace)
        {
            return;
        }

        if (_isLevel)
        {
            // In a level the 800 by 800 panel follows the head, and its scale is then fixed at
            // 0.001 rather than taken from uiVRScale.
            Setup(canvas, 800, 800, true);
            canvas.transform.localPosition = uiVRPosition;
            canvas.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }
        else
        {
            // Outside a level, Cardboard gets 1024 by 600 and other devices get 1280 by 800, with
            // the panel left at the scene root.
            Setup(canvas, isCardboard ? 1024 : 1280, isCardboard ? 600 : 800, false);
            AttachTo(null, uiVRPosition, Quaternion.Euler(uiVRRotation), uiVRScale);
        }

        Recenter();
    }

    /// <summary>
    /// Hide / Show Crosshair.
    /// </summary>
    /// <param name="visible">If true visible</param>
    public void SetCrosshairVisible(bool visible)
    {
        if (_vrEnabled)
        {
            _crosshair.SetActive(visible);
        }
    }

    /// <summary>
    /// Setup the UI for VR
    /// </summary>
    public void Setup(Canvas canvas, int width, int height, bool attachToHead)
    {
        canvas.renderMode = RenderMode.WorldSpace;
        // A world-space canvas needs a camera for pointer raycasts, so eventCamera is assigned
        // here.
        canvas.worldCamera = eventCamera;

        _canvas = canvas.GetComponent(typeof(RectTransform)) as RectTransform;
        _canvas.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        _canvas.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    
        if (attachToHead)
        {
            AttachToHead();
        }
    }

    /// <summary>
    /// Attach the UI to the head
    /// </summary>
    public void AttachToHead()
    {
        AttachTo(head, uiVRPosition, Quaternion.Euler(uiVRRotation), uiVRScale);
    }

    public void AttachToRoot()
    {
        // Position and rotation are world values read before detaching, so the panel stays where
        // it is in the world; the scale passed is its local scale under the head.
        AttachTo(null, _canvas.position, _canvas.rotation, _canvas.localScale);
    }

    /// <summary>
    /// Attach the UI to a specific anchor
    /// </summary>
    public void AttachTo(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        // With a null parent the canvas moves to the scene root.
        _canvas.SetParent(parent, true);
        // The values are applied after reparenting, so they are relative to the new parent, or to
        // the world when the parent is null.
        _canvas.localPosition = position;
        _canvas.localRotation = rotation;
        _canvas.localScale = scale;
    }

    /// <summary>
    /// Recentering
    /// </summary>
    public void Recenter(BasicMessage m = null)
    {
        // Unity-native devices recenter through InputTracking; otherwise Cardboard recenters only
        // when it is enabled, and any other setup does nothing.
        if (GameVRSettings.DeviceType == GameVRSettings.VRDeviceType.UnityNative)
        {
            InputTracking.Recenter();
        }
        else if (GamePrefs.settings.CardboardEnabled)
        {
            Cardboard.SDK.Recenter();
        }
    }

    /// <summary>
    /// Get the Cardboard Head
    /// </summary>
    private CardboardHead GetCardboardHead()
    {
        var head = GetComponent(typeof(CardboardHead)) as CardboardHead;

        if (head == null)
        {
            head = GetComponentInChildren(typeof(CardboardHead)) as CardboardHead;
        }

        return head;
    }

    private void OnMenuOpened(BasicMessage m)
    {
        // A canvas parented to the head is following the view, and the crosshair is shown only
        // when the canvas is about to be detached into the world.
        var isAttachedToHead = _canvas.parent == head;

        Recenter();
        SetCrosshairVisible(isAttachedToHead);

        if (isAttachedToHead)
        {
            AttachToRoot();
        }
        else
        {
            AttachToHead();
        }
    }
}
