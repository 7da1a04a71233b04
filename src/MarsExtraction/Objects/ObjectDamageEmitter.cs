/*
 * Damages any BasePlayer that touches this object, through either a trigger or a physical
 * collision as collisionType chooses. It knocks the player straight away from this object and
 * plays a hit sound.
 */
using UnityEngine;

namespace MarsExtraction.Objects
{
    [RequireComponent(typeof(Collider)), RequireComponent(typeof(AudioSource))]
    public class ObjectDamageEmitter : MonoBehaviour
    {
        // Cache.
        private BasePlayer _basePlayer = null;
        private AudioSource _audio = null;

        // Settings.
        public AudioClip hitSound = null;
        public int damages = 20;
		public float strength = 250f;
        /// <summary>
        /// Only the callback that matches this value acts. Trigger callbacks need a trigger
        /// collider on this object or the other, and collision callbacks need neither to be a
        /// trigger.
        /// </summary>
        public CollisionType collisionType = CollisionType.Collision;

        private void Start()
        {
            _audio = GetComponent(typeof(AudioSource)) as AudioSource;
        }

        #region Event
        private void OnTriggerEnter(Collider other)
        {
            if (collisionType == CollisionType.Trigger)
            {
                HandlePlayer(other.gameObject);
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collisionType == CollisionType.Collision)
            {
                HandlePlayer(collision.gameObject);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Objects without a BasePlayer are ignored, so no damage, push or sound happens for them.
        /// </summary>
        private void HandlePlayer(GameObject go)
        {
            // The cached field is overwritten on every contact and only read within this call.
            _basePlayer = go.GetComponent<BasePlayer>();

            if (_basePlayer != null)
            {
                _basePlayer.SetDamages(damages);

                Rigidbody rbody = _basePlayer.GetComponent<Rigidbody>();

                // A player without a Rigidbody still takes damage and hears the sound but is not
                // pushed.
                if (rbody)
                {
                    // The direction runs from this object toward the player. Scaling by mass makes
                    // the velocity change equal strength whatever the mass: 250 gives 250 units/s.
                    var direction = _basePlayer.transform.position - transform.position;
                    rbody.AddForce(direction.normalized * strength * rbody.mass, ForceMode.Impulse);
                }

                // Play sound
                if (GamePrefs.settings.AudioEnabled)
                {
                    _audio.PlayOneShot(hitSound);
                }
            }
        }
        #endregion
    }
}
