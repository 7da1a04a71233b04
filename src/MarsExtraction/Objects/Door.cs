/*
 * Implements a sliding door driven by an Animator bool. It can open by proximity, show a hint that
 * a separate trigger is needed, or check the player's key. It listens for door.lock and
 * door.unlock messages carrying its Id, and it reflects lock changes either by closing and opening
 * or by playing lock sounds. MultiplayerStarted can turn it into a free proximity door.
 */
using UnityEngine;

namespace MarsExtraction.Objects
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(BoxCollider))]
    public class Door : InteractiveObject
    {
        private bool _opened;

        private Animator _animator;

        [Header("Audio settings")]
        public AudioClip openSound;
        public AudioClip accessDeniedSound;
        public AudioClip accessGrantedSound;
        public AudioClip lockSound;
        public AudioClip unlockSound;

        [Header("Door Options")]
        public bool automatic;
        public bool destroyAfterOpen;
        public bool manualTrigger;
        public int keyId;
        
        [Header("Lock Options")]
        public bool isLocked;
        public bool unlockOpenClose;
        public bool unlockAutomatic = true;
        
        [Header("Message")]
        public string closedMessage = "game.key.required";
        public string triggerMessage = "game.key.needtrigger";


        protected override void Start()
        {
            base.Start();
            // A door locked in its own data is not interactive until it is unlocked.
            if( isLocked ) {
                base.SetLocked( true );
            }
            _animator = GetComponent( typeof( Animator ) ) as Animator;

            if( _animator == null ) {
                Debug.LogError( "[Door] No animator found" );
                // Destroy removes only this component and takes effect at the end of the frame, so
                // the rest of Start still runs and registers the messages that OnDestroy later
                // removes.
                Destroy( this );
            }

            EnsureAudioSourceIsPresent();

            Messenger.Register( "door.lock", OnLock );
            Messenger.Register( "door.unlock", OnUnlock );
        }

        private void OnDestroy()
        {
            Messenger.Unregister( "door.lock", OnLock );
            Messenger.Unregister( "door.unlock", OnUnlock );
        }

        protected void OnTriggerEnter( Collider other )
        {
            if( other.tag == "Player" && _isInteractive ) {
                // Precedence is automatic, then manual trigger, then key. With a keyId of 0 or
                // less and neither flag set, entering the trigger does nothing.
                if( automatic ) {
                    AutomaticOpening();
                } else if( manualTrigger ) {
                    TriggerOpening( other.gameObject );
                } else if( keyId > 0 ) {
                    KeyOpening( other.gameObject );
                }
            }
        }

        protected void OnTriggerExit( Collider other )
        {
            // Only automatic doors close when the player leaves; a key door becomes automatic
            // after a successful key check, so later it opens and closes by proximity.
            if( other.tag == "Player" && _isInteractive && automatic ) {
                Close();
            }
        }

        protected virtual void AutomaticOpening()
        {
            Open();
        }

        protected virtual void KeyOpening( GameObject go )
        {
            Player player = go.GetComponent( typeof( Player ) ) as Player;
            if( player != null && player.TryOpenDoor( keyId ) ) {
                automatic = true;
                Open();
                PlaySound( accessGrantedSound );
            } else {
                PlaySound( accessDeniedSound );
                if( player != null ) {
                    player.ShowMessage( closedMessage, true, 2.5f );
                }
            }
        }

        public virtual void TriggerOpening( GameObject go )
        {
            // Only shows the hint; opening is left to whoever calls Open.
            if( triggerMessage != string.Empty ) {
                Player player = go.GetComponent( typeof( Player ) ) as Player;
                if( player != null ) {
                    player.ShowMessage( triggerMessage, true, 2.5f );
                }
            }
        }

        public void Open()
        {
            // The _opened flag stops repeated entries from replaying the sound or scheduling
            // DestroyDoor more than once.
            if( !_opened ) {
                _animator.SetBool( "PlayerDetected", true );
                PlaySound( openSound );
                _opened = true;
                if( destroyAfterOpen ) {
                    Invoke( "DestroyDoor", 3f );
                }
            }
        }

        public void Close()
        {
            if( _opened ) {
                _animator.SetBool( "PlayerDetected", false );
                // Closing plays the same clip as opening.
                PlaySound( openSound );
                _opened = false;
            }
        }

        protected virtual void DestroyDoor()
        {
            Destroy( gameObject );
        }

        public override void MultiplayerStarted()
        {
            base.MultiplayerStarted();
            // Free multiplayer access turns the door into an unlocked proximity door.
            if( multiplayerBehaviour == MultiplayerAccess.Free ) {
                isLocked = false;
                automatic = true;
            }
        }

        protected virtual void OnUnlock( BasicMessage m )
        {
            // Lock and unlock messages carry the target door's Id as their text, so every other
            // door ignores them.
            if( m.Message != Id) {
                return;
            }

            SetLocked( false );
        }

        protected virtual void OnLock( BasicMessage m )
        {
            if( m.Message != Id) {
                return;
            }

            SetLocked( true );
        }

        public override void SetLocked( bool locked )
        {
            // An unchanged state returns early, so sounds do not replay. With unlockOpenClose set,
            // locking closes the door and unlocking opens it, using the open sound instead of the
            // lock and unlock clips.
            if( isLocked == locked ) {
                return;
            }
            
            isLocked = locked;
            base.SetLocked( locked );

            if( unlockOpenClose ) {
                if( isLocked ) {
                    Close();
                } else {
                    Open();
                }
            } else {
                PlaySound( isLocked ? lockSound : unlockSound );
            }
        }
    }
}
