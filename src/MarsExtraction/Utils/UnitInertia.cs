/*
 * Bobs the object's local Y on a sine wave every frame, also in the editor, while X and Z are left
 * as they are. Turning Enabled off puts Y back to the value captured in Awake.
 */
namespace MarsExtraction.Utils {
    using UnityEngine;

    /// <summary>
    /// "Simple" component that will animate a Transform's position along the Y axis. Useful for animating objects to floating like a power-up.
    /// </summary>
    [ExecuteInEditMode]
    public sealed class UnitInertia : MonoBehaviour {
        #region Public Fields

        /// <summary>
        /// In the formula, max is the amplitude and min the centre height, so the defaults move Y
        /// between 1.0 and 2.0.
        /// </summary>
        public float min = 1.5f;
        public float max = 0.5f;
        public float frequency = 0.1f;
        public float phase = 0;

        #endregion

        #region Private Fields

        private Vector3 _position = Vector3.zero;
        private Transform _transform;
        private float _y = 0.0f;
        private float _originalY = 0.0f;
        private bool _enabled = true;

        #endregion

        #region Properties

        public bool Enabled {
            get { return _enabled; }
            set {
                _enabled = value;

                if (!_enabled) {
                    _position = _transform.localPosition;
                    _position.y = _originalY;
                    _transform.localPosition = _position;
                }
            }
        }

        #endregion

        #region Unity Methods

        private void Awake() {
            _transform = GetComponent<Transform>();
            _originalY = _transform.localPosition.y;

            // A phase of 0 is replaced by a random offset, so objects left at the default do not
            // bob in step.
            if (phase == 0) {
                phase = UnityEngine.Random.Range(0.0f, 8000.0f);
            }
        }

        private void Update() {
            if (_enabled) {
                _position = _transform.localPosition;
                _y = (Time.time + phase) * frequency;
                // Keeps only the fractional part, so the sine input stays within 0 to 2π however
                // large Time.time grows. Example with time 3, phase 0 and frequency 0.1: _y is
                // 0.3, and Y = 0.5 * sin(0.6π) + 1.5 ≈ 1.976.
                _y = _y - Mathf.Floor(_y);
                _position.y = max * Mathf.Sin(2f * Mathf.PI * _y) + min;
                _transform.localPosition = _position;
            }
        }

        #endregion
    }
}
