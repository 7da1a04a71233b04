/*
 * Switches the player's camera between first-person, third-person and cockpit views, and shows the
 * matching body models and crosshairs. Start links the camera to the player's WeaponManager and
 * the UI crosshair, reads the VR settings and applies the first mode. Outside VR, Update toggles
 * the view on a button press, and in third-person FixedUpdate moves the detached camera. The 3D
 * weapon crosshair shows in third-person or VR and hides while the pause menu is open.
 */
using MarsExtraction.Systems.Weapons;
using MarsExtraction.UI;
using UnityEngine;

public sealed class MixedCamera : MonoBehaviour
{
    public enum CameraMode
    { 
        FPS,
        TPS,
        Cockpit
    }

    #region Fields

    [Header("Game Objects")]
    public GameObject fullModel;
    public GameObject pilotModel;
    public GameObject pilotNoHeadModel;

    [Header("Settings")]
    public CameraMode cameraMode;

    private bool _vrModeEnabled;
    private float _baseYPosition = 0.5f;
    private UICrosshair _uiCrosshair;
    private Transform _parentTransform;
    /// <summary>
    /// Position in the view cycle (0 FPS, 1 TPS, 2 Cockpit). It is kept separately from cameraMode
    /// and starts at 0.
    /// </summary>
    private int _index;

    private Quaternion _rotation = Quaternion.identity;

    public Vector3 rotationOffset = new Vector3(0f, -0.35f, 1.66f);
    public float rotationSpeed = 100f;

    #endregion Fields

    private bool _canToggle = true;
    /// <summary>
    /// -1 reads input from whichever device is active; any other value selects that entry in
    /// InControl's device list.
    /// </summary>
    private int _inputIndex = -1;
    private InControl.InputDevice _inputDevice;

    private bool _popupOpend = false;

    WeaponManager _weaponManager;
    private bool _crosshair3DVisible;

    #region Properties

    public int InputIndex
    {
        set
        {
            _inputIndex = value;
        }

        get
        {
            return _inputIndex;
        }
    }

    public int PlayerIndex { get; set; }

    #endregion Properties

    #region MonoBehaviour

    // Use this for initialization
    void Awake()
    {
        Messenger.Register("ui.pause.show", OnMenuOpened);
    }

    void Start()
    {
        Player player = (Player)GetComponentInParent(typeof(Player));

        _parentTransform = transform.parent;

        _weaponManager = (WeaponManager)player.GetComponentInChildren(typeof(WeaponManager));
        _weaponManager.WeaponChanged += OnWeaponChanged;

        _uiCrosshair = FindObjectOfType<UICrosshair>();

        _vrModeEnabled = GameVRSettings.VRModeEnabled();

        // The local height is saved before any mode change, so the non-third-person modes can put
        // the camera back at it.
        _baseYPosition = transform.localPosition.y;

        if(_vrModeEnabled)
        {
            // In VR, cockpit is forced whenever head turning is off; otherwise the cockpit setting
            // chooses between cockpit and first-person.
            cameraMode = GamePrefs.settings.VREnableCockpitMode ? CameraMode.Cockpit:CameraMode.FPS;
            if(!GamePrefs.settings.VRTurnWithHead)
            {
                cameraMode = CameraMode.Cockpit;
            }
        }
	    SetCameraMode(cameraMode);
    }

    void OnDestroy()
    {
        Messenger.Unregister("ui.pause.show", OnMenuOpened);
    }

	// Update is called once per frame
	void Update () 
    {
        if(_vrModeEnabled)
        {
            return;
        }

        if (_inputIndex == -1)
        {
            _inputDevice = InControl.InputManager.ActiveDevice;
        }
        else
        {
            _inputDevice = InControl.InputManager.Devices[_inputIndex];
        }

        if (_canToggle && _inputDevice.Action4.WasPressed)
        {
            ToggleView();
        }
	}

    void FixedUpdate()
    {
        if (cameraMode == CameraMode.TPS)
        {
            _rotation = Quaternion.Euler(_parentTransform.eulerAngles.x, _parentTransform.eulerAngles.y, 0f);

            // With an identity rotation, the target is 0.35 above and 1.66 behind the parent. In
            // FixedUpdate, deltaTime is the fixed step, so 0.02 s times 100 gives 2, which Slerp
            // clamps to 1.
            transform.position = Vector3.Slerp(transform.position, _parentTransform.position - _rotation * rotationOffset, Time.deltaTime * rotationSpeed);

            transform.LookAt(_parentTransform.position);
        }
    }

    #endregion MonoBehaviour

    #region Methods

    public void ToggleView()
    {
        _canToggle = false;

        _index++;

        // VR skips third-person, so the cycle is 0, 2, 0; outside VR it is 0, 1, 2, 0.
        if(_vrModeEnabled && _index == 1)
        {
            _index++;
        }

        if(_index > 2)
        {
            _index = 0;
        }

        SetCameraMode((CameraMode)_index); 

        // Further toggles are blocked for 0.65 s, so repeated presses change the view only once in
        // that time.
        Invoke("AllowToggle", 0.65f);
    }

    void AllowToggle()
    {
        _canToggle = true;
    }

    public void SetCameraMode(CameraMode mode)
    {
        cameraMode = mode;

        // The other modes reattach the camera to the parent at the saved height. Third-person
        // detaches it so FixedUpdate can move it in world space.
        if (mode != CameraMode.TPS)
        {
            transform.parent = _parentTransform;
            transform.localPosition = new Vector3(0f, _baseYPosition, 0f);
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            transform.parent = null;
        }

        _uiCrosshair.SetEnabled(mode != CameraMode.TPS && !_vrModeEnabled);

        fullModel.SetActive(mode != CameraMode.FPS);

        if (fullModel.activeSelf)
        {
            fullModel.transform.localPosition = Vector3.zero;

            if (mode == CameraMode.Cockpit)
            {
                fullModel.transform.localPosition = new Vector3(0f, 0.15f, 0.8f);

                if(_vrModeEnabled)
                {
                    if (!GamePrefs.settings.VRTurnWithHead)
                    {
                        fullModel.transform.GetChild(0).localPosition = Vector3.zero;
                        fullModel.transform.GetChild(0).localRotation = Quaternion.identity;

                        fullModel.transform.localPosition = new Vector3(0f, 0.3f, -1f);
                    }


                    fullModel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
            }
        }

        // The headless pilot shows only in the VR cockpit without head turning, and the full pilot
        // only in third-person outside VR.
        pilotNoHeadModel.SetActive(mode == CameraMode.Cockpit && _vrModeEnabled && !GamePrefs.settings.VRTurnWithHead);
        pilotModel.SetActive(mode == CameraMode.TPS && !_vrModeEnabled);

        _crosshair3DVisible = (mode == CameraMode.TPS || _vrModeEnabled);
        _weaponManager.SetCrosshairVisible(_crosshair3DVisible);  
    }
  
    void OnMenuOpened(BasicMessage m)
    {
        // The flag flips on every pause message, so the messages are taken to alternate between
        // opened and closed.
        _popupOpend = !_popupOpend;

        // The 3D crosshair hides while the menu is open and shows again when it closes.
        if (cameraMode == CameraMode.TPS || _vrModeEnabled)
        {
            _crosshair3DVisible = !_popupOpend;
            _weaponManager.SetCrosshairVisible(_crosshair3DVisible);    
        }
    }

    private void OnWeaponChanged(Weapon weapon)
    {
        // A newly selected weapon takes over the current 3D crosshair visibility.
        weapon.SetCrosshairVisible(_crosshair3DVisible);
    }

    #endregion Methods
}
