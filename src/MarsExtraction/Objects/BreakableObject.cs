/*
 * A shootable prop that loses health when hit by bullets fired by players and breaks apart when
 * health reaches zero. Any player contact can show a hint message, limited by a repeat count and a
 * cooldown. HandleCollision sends each contact through the player path first, then through the
 * bullet path only while the object is interactive. Destruction disables the colliders, hides the
 * renderers, triggers the mesh explosions and hands off to the base class's delayed destruction.
 */
using MarsExtraction.Game.Particles;
using UnityEngine;

namespace MarsExtraction.Objects
{
    [RequireComponent(typeof(ShootHighlighter))]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(Collider))]
    public class BreakableObject : InteractiveObject
    {
        [Header("Audio")]
        public AudioClip hitSound;
        public AudioClip destroySound;

        /// <summary>
        /// A message is shown only when its text is not empty and its collisionType matches the
        /// contact type or is Both.
        /// </summary>
        [System.Serializable]
        public class BreakableObjectMessage
        {
            public bool isForActor;
            public CollisionType collisionType;
            public string message = string.Empty;
            public float duration = 1.5f;
        }

        [Header("Life cycle")]
        public int health = 30;
        public string destroyParticle = "FlashRing02";
        public float destructDelay = 0.8f;

        public BreakableObjectMessage activeMessage;
        public BreakableObjectMessage nonActiveMessage;
        [Header("Message")]
        public ushort m_messageDisplayRepeat = 2;

        public float m_messageInterval = 5;
        private bool _canShowMessage = true;

        /// <summary>
        /// Cached on the first player contact; ShowMessage uses it and relies on that contact
        /// having happened first.
        /// </summary>
        private Player _player;
        private ushort _messageDisplayCount ;

        protected ShootHighlighter shootHL;

        public bool IsDestructible {
            get {
                return _isInteractive;
            }
        }

        protected override void Start()
        {
            base.Start();
            shootHL = GetComponent( typeof( ShootHighlighter ) ) as ShootHighlighter;

            // With mesh explosions turned off in settings, the exploders are removed, so
            // DestructObjectWithDelay later finds none to trigger.
            if( !GamePrefs.settings.MeshExplosionEnabled ) {
                MeshExploder[] explosions = GetComponentsInChildren<MeshExploder>();
                for( int i = 0, ni = explosions.Length; i < ni; i++ ) {
                    Destroy( explosions[i] );
                }
            }
        }

        protected void OnTriggerEnter( Collider other )
        {
            HandleCollision( other.gameObject, CollisionType.Trigger );
        }

        protected virtual void OnCollisionEnter( Collision collision )
        {
            HandleCollision( collision.gameObject, CollisionType.Collision );
        }

        protected virtual void HandleCollision( GameObject go, CollisionType type )
        {
            // Once broken, the object ignores every contact, including hint messages.
            if( health <= 0 ) {
                return;
            }
            
            HandlePlayerCollision( go, type );

            if( _isInteractive ) {
                HandleBulletCollision( go );
            }
        }

        protected virtual bool HandlePlayerCollision( GameObject go, CollisionType type )
        {
            bool isPlayer = go.tag == "Player";
            if( isPlayer ) {
                if( _player == null ) {
                    _player = go.GetComponent( typeof( Player ) ) as Player;
                }

                if( _canShowMessage ) {

                    // With a repeat count of 2, the post-increment lets counts 0 and 1 through and
                    // blocks the third contact. A repeat count of 0 short-circuits, so the counter
                    // never grows.
                    if( m_messageDisplayRepeat == 0 || _messageDisplayCount++ < m_messageDisplayRepeat ) { 

                        ShowMessage( _isInteractive ? activeMessage : nonActiveMessage, type );

                        // A positive interval blocks further hints until AllowShowMessage runs
                        // that many seconds later; an interval of 0 applies no cooldown.
                        if( m_messageInterval > 0 ) {
                            _canShowMessage = false;
                            Invoke( "AllowShowMessage", m_messageInterval );
                        }
                    }
                }
            }

            return isPlayer;

        }

        protected virtual void ShowMessage( BreakableObjectMessage message, CollisionType type )
        {
            if( message.message != string.Empty ) {
                if( message.collisionType == type || message.collisionType == CollisionType.Both ) {
                    _player.ShowMessage( message.message, message.isForActor, message.duration );
                }
            }
        }

        protected virtual void HandleBulletCollision( GameObject go )
        {
            Bullet bullet = go.GetComponent<Bullet>();
            // Only bullets whose emitter name contains "Player" deal damage, so enemy fire does
            // not break props.
            if( bullet != null && bullet.Emitter.Contains( "Player" ) ) {
                AddDamages( go, bullet.Damages );
                if( health <= 0 ) {
                    ParticleManager.current.PlayAt( destroyParticle, transform.position );
                    // The colliders are disabled at once so no further hits register, while
                    // HideRenderer runs 0.25 s later.
                    Collider[] components = GetComponents<Collider>();
                    for( int i = 0, ni = components.Length; i < ni; i++ ) {
                        components[i].enabled = false;
                    }
                    Invoke( "HideRenderer", 0.25f );
                    PlaySound( destroySound );
                    DestructObjectWithDelay( destructDelay );
                } else {
                    PlaySound( hitSound );
                    shootHL.Highlight();
                }
            }
        }

        protected virtual void AddDamages( GameObject go, int damages )
        {
            health -= damages;
            // Clamps at zero: for example, health 30 takes 25 to reach 5, then another 25 leaves 0
            // rather than -20.
            if( health < 0 ) {
                health = 0;
            }
        }

        private void HideRenderer()
        {
            Renderer[] renderers = shootHL.Renderers;
            // Loops up to CountRenderers instead of the array length, so only the first
            // CountRenderers entries are hidden.
            for( int i = 0; i < shootHL.CountRenderers; i++ ) {
                renderers[i].enabled = false;
            }
        }

        protected override void DestructObjectWithDelay( float time )
        {
            MeshExploder[] explosions = GetComponentsInChildren<MeshExploder>();
            for( int i = 0, ni = explosions.Length; i < ni; i++ ) {
                explosions[i].Explode();
            }

            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            for( int i = 0, ni = renderers.Length; i < ni; i++ ) {
                renderers[i].enabled = false;
            }

            base.DestructObjectWithDelay( time );
        }

        private void AllowShowMessage()
        {
            _canShowMessage = true;
        }

        /// <summary>
        /// In multiplayer these props are removed from play by deactivating them.
        /// </summary>
        public override void MultiplayerStarted()
        {
            gameObject.SetActive( false );
        }
    }
}
