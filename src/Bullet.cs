/*
 * A pooled projectile that spins, expires after lifeTime and deactivates itself on any real hit
 * instead of being destroyed, so StartActivity can reuse it. Start reads the owning player index
 * and the multiplayer mode from the parent's name. DieCollision applies the bullet's damage to
 * players and enemies. When a player dies in multiplayer, it also records the death and frag and
 * shows a taunt from the shooter.
 */
using MarsExtraction.Game.Multiplayer;
using MarsExtraction.Game.Particles;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Looked up only when the parent name splits into three parts; otherwise it stays null, which
    /// disables one-shot damage and frag counting.
    /// </summary>
    private MultiplayerMode _multiplayerMode;

    private Rigidbody _rigidBody;
    private Transform _transform;
    private string _emitter;
    private float _elapsedTime;
    /// <summary>
    /// Guards the setup in Start; before Start has run, StartActivity only sets damages and skips
    /// the velocity and timer reset.
    /// </summary>
    private bool _initialized;
    private ParticleSystem _particles;

    [Header("Basic Attributes")]
    public int energyCost = 15;
    public float lifeTime = 15;

    public float rotationZ = .5f;
    public string particleName = "Flash01";

    [Header("Audio")]
    [SerializeField]private AudioClip _impactSound;

    public AudioClip ImpactSound{
        get {
            return _impactSound;
        }
    }

    public int PlayerIndex{get;set;}

    public string Emitter{
        get {
            return _emitter;
        }
        set {
            _emitter = value;
        }
    }

    private int damages = 25;
    public int Damages{
        get{
            return damages;
        }
    }

    // Use this for initialization
    private void Start()
    {
        if( !_initialized ) {

            _rigidBody = GetComponent<Rigidbody>();
            _transform = GetComponent( typeof( Transform ) ) as Transform;
            _particles = GetComponentInChildren( typeof( ParticleSystem ) ) as ParticleSystem;

            _initialized = true;

            if( transform.parent != null ){
                // For example, a parent named "Pool_Red_2" gives three parts, and "2" becomes
                // PlayerIndex 2; a non-numeric third part leaves PlayerIndex at its default of 0.
                string[] colorInfo = transform.parent.name.Split( '_' );
                if( colorInfo.Length == 3 ) {
                    _multiplayerMode = FindObjectOfType<MultiplayerMode>();
                    if( _multiplayerMode != null && _multiplayerMode.Mode == MultiplayerGameMode.OneShot ) {
                        // StartActivity(int) keeps it on every later shot too.
                        damages = 1000;
                    }
                    int player;
                    if( int.TryParse( colorInfo[2], out player ) ) {
                        PlayerIndex = player;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // The timer restarts only in StartActivity, so a reused bullet gets a full lifeTime again.
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= lifeTime)
        {
            StopActivity();
        }

        // Rotates by rotationZ degrees every frame, not scaled by deltaTime, so the spin speed
        // follows the frame rate.
        _transform.Rotate( 0, 0, rotationZ );
    }

    private void OnTriggerEnter( Collider other )
    {
        DieCollision( other.gameObject );
    }

    private void OnCollisionEnter( Collision other )
    {
        DieCollision( other.gameObject );
    }

    public void StartActivity( int newDamages )
    {
        // In OneShot mode any requested damage is replaced by 1000; otherwise newDamages is kept
        // as given.
        damages = _multiplayerMode != null && _multiplayerMode.Mode == MultiplayerGameMode.OneShot ? 1000 : newDamages;

        if( _initialized ){
            _rigidBody.velocity = Vector3.zero;
            _elapsedTime = 0;
        }
    }

    public void StartActivity()
    {
        StartActivity( damages );
    }

    public void StopActivity()
    {
        _rigidBody.velocity = Vector3.zero;
        if( _particles != null){
            _particles.Stop();
        }

        gameObject.SetActive(false);
    }

    private void DieCollision( GameObject go )
    {
        // Ignores the object whose name matches the emitter, as well as NotVisible-tagged objects
        // and trigger colliders, so the bullet passes through them and stays active.
        bool ignoreSelf = go.name == _emitter;
        bool ignoreTrigger = go.tag == "NotVisible" || go.GetComponent<Collider>().isTrigger;
        
        if (ignoreSelf || ignoreTrigger)
        {
            return;
        }

        if (go.tag == "Player" || go.tag == "Enemy")
        {
            BasePlayer player = go.GetComponent(typeof(BasePlayer)) as BasePlayer;
            if (player != null && !player.IsDead)
            {
                player.SetDamages(damages);
                player.PlaySound(_impactSound);
                // IsDead is read again after SetDamages, so only the killing hit counts. The
                // victim's death and this bullet's PlayerIndex frag are recorded, and the shooter
                // found by emitter name shows one of player.say1 to player.say4, since
                // Random.Range excludes 5.
                if (go.tag == "Player" && player.IsDead && _multiplayerMode != null) {
                    Player dead = player as Player;
                
                    _multiplayerMode.AddDeath( dead.PlayerIndex );
                    _multiplayerMode.AddFrag( PlayerIndex );

                    GameObject firer = GameObject.Find( _emitter );

                    Player playerFirer = ( Player )firer.GetComponent( typeof( Player ) );
                    playerFirer.ShowMessage(
                        string.Format( "player.say{0}", Random.Range( 1, 5 ) ), true, 2 );
                }
            }
        }

        // Any hit that is not ignored, including walls, plays the impact particle and returns the
        // bullet to the pool.
        ParticleManager.current.PlayAt(particleName, _transform.position);
        StopActivity();
    }
}
