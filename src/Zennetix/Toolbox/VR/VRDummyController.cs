/*
 * Rotates the object each LateUpdate from the mouse axes or from the J/L (yaw) and I/K (pitch)
 * keys.
 */
namespace Zennetix.Toolbox.VR
{
    using UnityEngine;

    public sealed class VRDummyController : MonoBehaviour
    {
        public float sensitivityX = 65;
        public float sensitivityY = 65;

        public float minimumX = -90;
        public float maximumX = 90;
        public bool useMouse = true;

        private float _rotationY = 0f;

        private void LateUpdate ()
        {
            var rotateHorizontal = 0f;
            var rotateVertical = 0f;

            if (useMouse)
            {
                rotateHorizontal = Input.GetAxis ("Mouse X");
                rotateVertical = Input.GetAxis ("Mouse Y");
            }

            // A held key overrides the mouse value on that axis.
            if (Input.GetKey (KeyCode.J))
            {
                rotateHorizontal = -1f;
            }
            else if (Input.GetKey (KeyCode.L))
            {
                rotateHorizontal = 1f;
            }

            if (Input.GetKey (KeyCode.I))
            {
                rotateVertical = 1f;
            }
            else if (Input.GetKey (KeyCode.K))
            {
                rotateVertical = -1f;
            }
            
            // Unscaled time keeps turning working when timeScale is 0. Pitch is kept in its own
            // field and clamped between minimumX and maximumX, because localEulerAngles reports
            // angles from 0 to 360.
            var newRotX = transform.localEulerAngles.y + rotateHorizontal * sensitivityX * Time.unscaledDeltaTime;
            _rotationY = _rotationY + rotateVertical * sensitivityY * Time.unscaledDeltaTime;
            _rotationY = Mathf.Clamp (_rotationY, minimumX, maximumX);

            // Pitch is negated so that positive vertical input looks up, since a positive X
            // rotation tilts down.
            transform.localEulerAngles = new Vector3 (-_rotationY, newRotX, 0f);
        }
    }
}
