/*
 * Turns controller input into physics forces for a six-degrees-of-freedom ship. Update reads
 * either the active device or a fixed device index into translation and rotation vectors.
 * FixedUpdate applies those vectors as local force and torque, then optionally levels the roll
 * and, in VR, aligns the body with the headset. A pause message toggles the component, and
 * IsActive clears the vectors so no stale input keeps pushing the ship.
 */
using InControl;
using UnityEngine;

namespace MarsExtraction.Input
{
    public sealed class SixDOFController : MonoBehaviour
    {
        /// <summary>
        /// Stick sensitivity settings are percentages: a setting of 80 gives 80/100*0.25 = 0.2, and
        /// touch controls scale that again by 0.9 to 0.18.
        /// </summary>
        public const float InternalSensibilityScale = .25f;
        private const float InternalTouchScale = .9f;

        private Vector3 _tempEuler;
        private Quaternion _tempTarget;
        private Rigidbody _rigidbody;
        private Vector3 _translation;
        private Vector3 _rotation;
        private Transform _transform;
        private InputDevice _input;

        private bool _vrModeEnabled;
        private bool _isActive = true;
        private float _sensibilityX = 1;
        private float _sensibilityY = 1;

        public float translationSpeed = 165;
        public float rotationSpeed = 45;
        public float rollSpeed = 0.5f;
        public float pushSpeed = 3;
        public float autoGyroSpeed = 1.5f;
        public bool updateRotation = true;
        public bool updateTranslation = true;
        private bool _autoGyroMode = true;
        /// <summary>
        /// -1 means follow whichever device InputManager reports as active; any other value pins
        /// one entry of InputManager.Devices.
        /// </summary>
        private int _inputIndex = -1;

        public bool IsActive {
            get {
                return _isActive;
            }
            set {
                _isActive = value;
                // Zeroing on deactivation matters because FixedUpdate keeps applying the last
                // vectors even while Update returns early.
                if( !_isActive ) {
                    _rotation.Set( 0, 0, 0 );
                    _translation.Set( 0, 0, 0 );
                }
            }
        }

        public bool Gravity {
            get {
                return _rigidbody.useGravity;
            }
            set {
                _rigidbody.useGravity = value;
            }
        }

        public bool Fly {
            get {
                // Reports true when the Y position is not frozen on the rigidbody.
                return ( _rigidbody.constraints & RigidbodyConstraints.FreezePositionY ) == 0;
            }
            set {
                if( value ) {
                    // Clear y axis freeze constraints
                    _rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
                } else {
                    // Freeze y axis
                    _rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
                }
            }
        }

        public InputDevice ActiveInputDevice {
            get {
                if( _inputIndex == -1 ) {
                    return InputManager.ActiveDevice;
                } else {
                    return InputManager.Devices[_inputIndex];
                }
            }
        }

        public int InputIndex {
            get {
                return _inputIndex;
            }
            set {
                _inputIndex = value;
            }
        }

        private void Awake()
        {
            // The cursor is locked here and unlocked again in Start when touch controls are
            // required.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            Messenger.Register( "ui.pause.show", OnPause );
        }

        private void Start()
        {
            _autoGyroMode = GamePrefs.settings.AutoGyroEnabled;
           _rigidbody = GetComponent( typeof( Rigidbody ) ) as Rigidbody;
           _transform = GetComponent( typeof( Transform ) ) as Transform;

            _sensibilityX = GamePrefs.settings.RightStickSensibilityX / 100.0f * InternalSensibilityScale;
            _sensibilityY = GamePrefs.settings.RightStickSensibilityY / 100.0f * InternalSensibilityScale;

            if( InputHelper.MustUseTouchControls ) {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                _autoGyroMode = true;
                _sensibilityX *= InternalTouchScale;
                _sensibilityY *= InternalTouchScale;
            }

            _vrModeEnabled = GameVRSettings.VRModeEnabled();
        }

        private void OnDestroy()
        {
            Messenger.Unregister( "ui.pause.show", OnPause );
        }

        private void OnPause( BasicMessage m )
        {
            // Each pause message flips the state, so the same message both pauses and resumes;
            // while disabled, neither Update nor FixedUpdate runs, so no force is applied.
            enabled = !enabled;
        }

        private void Update()
        {
            if( !_isActive ) {
                return;
            }
            
            _input = InputManager.ActiveDevice;

            if( _inputIndex > -1 ) {
                // If the indexed device is gone, the frame is skipped and the vectors are cleared,
                // so the ship stops pushing and turning.
                if( InputManager.Devices.Count <= _inputIndex ) {
                    _rotation.Set( 0, 0, 0 );
                    _translation.Set( 0, 0, 0 );
                    return;
                }
                _input = InputManager.Devices[_inputIndex];
            }

            // Rotation
            _rotation.x = -_input.RightStickY;
            _rotation.y = _input.RightStickX;

            if( _input.DPad.Left.IsPressed || _input.LeftBumper.IsPressed ) {
                _rotation.z = rollSpeed;
            } else if( _input.DPad.Right.IsPressed || _input.RightBumper.IsPressed ) {
                _rotation.z = -rollSpeed;
            } else {
                _rotation.z = 0;
            }

            // Translation
            _translation.x = _input.LeftStickX;
            _translation.z = _input.LeftStickY;

            if( _input.DPad.Up.IsPressed ) {
                _translation.y = pushSpeed;
            } else if( _input.DPad.Down.IsPressed ) {
                _translation.y = -pushSpeed;
            } else {
                _translation.y = 0;
            }

            // Sensitivity scales only pitch and yaw, so roll speed is unaffected by the stick
            // settings.
            _rotation.x *= _sensibilityX;
            _rotation.y *= _sensibilityY;
        }

        private void FixedUpdate()
        {
            if( updateTranslation ) {
                _rigidbody.AddRelativeForce( _translation * translationSpeed );
            }

            if( updateRotation ) {
                _rigidbody.AddRelativeTorque( _rotation * rotationSpeed );
            }

            if( _autoGyroMode && updateRotation ) {
                _tempEuler = transform.rotation.eulerAngles;
                // Auto-leveling runs only with no forward thrust and roll input under 0.1; it
                // slerps the roll angle toward zero, so a fixed step of 0.02 s covers 5% of the
                // remaining angle.
                if( _translation.z == 0 && Mathf.Abs( _rotation.z ) < 0.1f ) {
                    _tempEuler.z = 0;
                    _tempTarget.eulerAngles = _tempEuler;
                    transform.rotation = Quaternion.Slerp( transform.rotation, _tempTarget, Time.deltaTime * 2.5f );
                }
            }

            UpdateHeadRotation();
        }

        /// <summary>
        /// Copies the camera's world rotation to the body, then puts back the head object's saved
        /// world rotation, so turning the body does not also rotate the head.
        /// </summary>
        private void UpdateHeadRotation()
        {
            if( _vrModeEnabled && GamePrefs.settings.VRTurnWithHead ) {
                var headObject = Camera.main.transform.parent;
                var mainCamera = Camera.main.transform;
                var headRotation = headObject.rotation;

                _transform.rotation = mainCamera.rotation;
                headObject.rotation = headRotation;
            }
        }
    }
}
