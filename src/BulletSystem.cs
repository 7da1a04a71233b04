/*
 * Pooled weapon that fires bullets from one or more mount points and counts ammo and, when
 * energyLimited is set, energy. Shoot needs no pending shot, the Ready state and ammo left;
 * InternalShoot then takes a bullet from the pool, pushes it forward and starts the shoot timer,
 * whose completion clears _fired. Each energy-limited shot drains the bullet's energyCost and
 * restarts the wait timer; when that timer ends, Update refills energy to 100, returns to Ready
 * and raises EnergyFull. Start creates both timers, so it must run before Shoot or Energy is used.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BulletSystem : PoolSystem
{
    // Weapon state.
    public enum WeaponState
    {
        Ready = 0,
        RetrieveEnergy
    }

    // Public Events.
    public event EventHandler<EventArgs> EnergyEmpty;
    public event EventHandler<EventArgs> EnergyFull;

    // Fields.
    private bool _fired = false;
    private AudioSource _audioSource;
    /// <summary>
    /// InternalShoot and Update keep this between 0 and 100; the Energy setter stores any value as
    /// given.
    /// </summary>
    private int _energy = 100;
    private float _energyRecovered = 0f;
    private GameObject _cacheBullet = null;
    private SimpleTimer _shootTimer = null;
    private SimpleTimer _waitTimer = null;
    private WeaponState _state = WeaponState.Ready;
    private string m_emitterName = string.Empty;
    private MeshRenderer m_weaponRenderer = null;

    [SerializeField]
    [Header("Audio Settings")]
    protected AudioClip soundEffect;
    [SerializeField]
    protected bool illimited = false;
    [SerializeField]
    protected bool energyLimited = false;

    [Header("Time Settings")]
    [SerializeField]
    protected float shootInterval = 1f;
    [SerializeField]
    protected float waitInterval = 2.5f;

    [Header("Weapon Settings")]
    [SerializeField]
    protected int m_damages = 10;
    [SerializeField]
    protected float energyRecoverTime = 2.5f;
    [SerializeField]
    protected int nbElements = 10;
    [SerializeField]
    protected float strength = 100f;

    /// <summary>
    /// The setter does nothing when illimited is set, so Shoot's decrements leave the ammo count of
    /// an unlimited weapon unchanged.
    /// </summary>
    public int Size
    {
        get
        {
            return GetSize();
        }

        set
        {
            if (!illimited)
            {
                nbElements = value;
            }
        }
    }

    public int RemainingAmmos
    {
        get { return nbElements; }
    }

    public bool Illimited
    {
        get { return illimited; }
        set { illimited = value; }
    }

    public bool EnergyLimited
    {
        get { return energyLimited; }
        set { energyLimited = value; }
    }

    public bool ShowWeapon
    {
        get { return m_weaponRenderer.enabled; }
        set { m_weaponRenderer.enabled = value; }
    }

    public WeaponState State
    {
        get { return _state; }
    }

    public int Energy
    {
        get { return _energy; }
        // A positive value cancels the pending wait and sets Ready unless a shot is still cooling
        // down, so the refill is skipped; zero or a negative value changes no state.
        set
        {
            _energy = value;
            if (_energy > 0)
            {
                _waitTimer.Stop();
                if (!_shootTimer.IsActive)
                {
                    _state = WeaponState.Ready;
                }
            }
        }
    }

    public bool IsReady
    {
        get { return !_fired; }
    }

    /// <summary>
    /// The emitter name comes from a Player on this object, then its parents, then its children, or
    /// else from this object; AddPrefab reads it, so it is set before base.Start.
    /// </summary>
    protected override void Start()
    {
        var player = base.GetComponent<Player>();

        if (player == null)
            player = base.GetComponentInParent<Player>();

        if (player == null)
            player = base.GetComponentInChildren<Player>();

        m_weaponRenderer = GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
        m_emitterName = player != null ? player.name : base.name;

        base.Start();

        _audioSource = GetComponentInChildren(typeof(AudioSource)) as AudioSource;
        // Each timer's Duration is copied once here, so changing shootInterval or waitInterval
        // after Start has no effect.
        _shootTimer = gameObject.AddComponent(typeof(SimpleTimer)) as SimpleTimer;
        _shootTimer.Duration = shootInterval;
        _shootTimer.Completed += (s, e) => { _fired = false; };

        _waitTimer = gameObject.AddComponent(typeof(SimpleTimer)) as SimpleTimer;
        _waitTimer.Duration = waitInterval;
        _waitTimer.Completed += (s, e) => { _state = WeaponState.RetrieveEnergy; };
    }

    private void Update()
    {
        if (_state == WeaponState.RetrieveEnergy)
        {
            // Fractions of a point carry over to the next frame, so slow rates still refill.
            _energyRecovered += Time.deltaTime * energyRecoverTime;
            // With energyRecoverTime 2.5, energy rises 2.5 points a second, so a refill from 0 to
            // 100 takes 40 seconds.
            _energy += (int)_energyRecovered;
            _energyRecovered -= (int)_energyRecovered;

            if (_energy >= 100)
            {
                _energy = 100;
                // This also releases a shot that stays blocked because InternalShoot stopped the
                // shoot timer when energy hit zero.
                _fired = false;
                _state = WeaponState.Ready;

                // Event.
                if (EnergyFull != null)
                {
                    EnergyFull(this, EventArgs.Empty);
                }
            }
        }
    }

    public override int GetSize()
    {
        return nbElements;
    }

    /// <summary>
    /// The loop bound is nbElements, the current ammo count, so it visits pool indices 0 to
    /// nbElements - 1; an entry with no Bullet passes null to the callback.
    /// </summary>
    public void ForeachBullet(Action<Bullet> callback)
    {
        var length = GetSize();

        for (int i = 0; i < length; i++)
        {
            callback(this[i].GetComponent(typeof(Bullet)) as Bullet);
        }
    }

    protected override GameObject AddPrefab()
    {
        _cacheBullet = base.AddPrefab();
        _cacheBullet.GetComponent<Bullet>().Emitter = m_emitterName;

        return _cacheBullet;
    }

    private void InternalShoot(Vector3 position, Quaternion rotation)
    {
        _cacheBullet = Spawn(position, rotation);
        _cacheBullet.GetComponent<Bullet>().StartActivity(m_damages);
        _cacheBullet.GetComponent<Rigidbody>().AddForce(_cacheBullet.transform.forward * strength, ForceMode.Impulse);

        _fired = true;
        _shootTimer.Begin();


        // A shot uses energy.
        if (energyLimited)
        {
            // Example: with energy 100 and cost 30, shots leave 70, 40, 10 and then 0 instead of
            // -20.
            _energy = Math.Max(0, _energy - _cacheBullet.GetComponent<Bullet>().energyCost);
            // Restarting the timer on every shot means the refill begins only waitInterval seconds
            // after the last shot.
            _waitTimer.Begin();

            if (_energy == 0)
            {
                _shootTimer.Stop();

                // Event.
                if (EnergyEmpty != null)
                {
                    EnergyEmpty(this, System.EventArgs.Empty);
                }

            }
        }

    }

    public bool Shoot()
    {
        return Shoot(base.transform);
    }

    public bool Shoot(Transform mountPoint)
    {
        // Our bullet hasn't been fired yet.
        if (!_fired && _state == WeaponState.Ready && nbElements > 0)
        {
            // Spawn
            InternalShoot(mountPoint.position, mountPoint.rotation);

            // Play sound
            if (GamePrefs.settings.AudioEnabled)
            {
                _audioSource.PlayOneShot(soundEffect);
            }

            Size--;
            return true;
        }

        return false;
    }

    public bool Shoot(Transform[] mountPoints)
    {
        var mountPointsLength = mountPoints.Length;

        // Our bullet hasn't been fired yet.
        if (!_fired && _state == WeaponState.Ready && nbElements > 0)
        {
            for (int i = 0; i < mountPointsLength; i++)
            {
                // Spawn
                InternalShoot(mountPoints[i].position, mountPoints[i].rotation);
            }

            // Play sound
            if (GamePrefs.settings.AudioEnabled)
            {
                _audioSource.PlayOneShot(soundEffect);
            }

            Size -= mountPointsLength;
            return true;
        }

        return false;
    }
}
