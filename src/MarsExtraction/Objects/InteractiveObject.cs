using UnityEngine;

namespace MarsExtraction.Objects
{
    /// <summary>
    /// Base of the level objects: an id that messages address, an interactive flag, the rule
    /// applied when a multiplayer match starts, and sound helpers.
    /// </summary>
    public class InteractiveObject : MonoBehaviour
    {
        private AudioSource _audioSource;

        [Header("Interactive Object")]
        [SerializeField]
        private string _id = string.Empty;
        [SerializeField]
        protected bool _isInteractive = true;

        public MultiplayerAccess multiplayerBehaviour;

        /// <summary>
        /// The object's name when no id is set.
        /// </summary>
        public string Id
        {
            get { return string.IsNullOrEmpty( _id ) ? name : _id; }
        }

        protected virtual void Start()
        {
        }

        public virtual void MultiplayerStarted()
        {
            if( multiplayerBehaviour == MultiplayerAccess.Removed ) {
                Destroy( gameObject );
            } else if( multiplayerBehaviour == MultiplayerAccess.Free ) {
                _isInteractive = true;
            }
        }

        /// <summary>
        /// A locked object is not interactive.
        /// </summary>
        public virtual void SetLocked( bool locked )
        {
            _isInteractive = !locked;
        }

        protected void PlaySound( AudioClip clip )
        {
            if( GamePrefs.settings.AudioEnabled ) {
                EnsureAudioSourceIsPresent();
                _audioSource.PlayOneShot( clip );
            }
        }

        protected void EnsureAudioSourceIsPresent()
        {
            if( _audioSource == null ) {
                _audioSource = GetComponent( typeof( AudioSource ) ) as AudioSource;

                if( _audioSource == null ) {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                }
            }
        }

        protected virtual void DestructObjectWithDelay( float time )
        {
            Destroy( gameObject, time );
        }
    }
}
