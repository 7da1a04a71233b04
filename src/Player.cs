using System.Collections.Generic;
using InControl;
using MarsExtraction.Input;
using MarsExtraction.Systems.Weapons;
using UnityEngine;

/// <summary>
/// The player's ship: fires and switches weapons from its device, takes bonuses, feeds the HUD and
/// ends the level on death or at the exit.
/// </summary>
public sealed class Player : BasePlayer
{
    #region Fields

    private const float RespawnDelay = 1.5f;

    private static int _numberKilled;

    private SixDOFController _controller;
    private WeaponManager _weaponManager;
    private CheatCode _cheatCode;
    private readonly List<int> _keys = new List<int>();

    private bool _controlsEnabled = true;
    private bool _canShoot = true;
    private bool _multiplayer;
    private bool _levelCompleted;
    private bool _checkpointReached;
    private Vector3 _waypoint;

    #endregion Fields

    #region Properties

    public static int NumberOfEnemies { get; set; }

    /// <summary>
    /// Setting it raises NbKilledChanged with the new count.
    /// </summary>
    public static int NumberKilled
    {
        get { return _numberKilled; }
        set
        {
            _numberKilled = value;

            if (NbKilledChanged != null)
            {
                NbKilledChanged(value);
            }
        }
    }

    public static int NumberOfDeath { get; private set; }

    public static event System.Action<int> NbKilledChanged;

    public int PlayerIndex { get; private set; }

    /// <summary>
    /// The last checkpoint reached; once set, a single-player death respawns the ship there.
    /// </summary>
    public Vector3 Waypoint
    {
        get { return _waypoint; }
        set
        {
            _waypoint = value;
            _checkpointReached = true;
        }
    }

    public bool CanShoot
    {
        set { _canShoot = value; }
    }

    #endregion Properties

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        // A new level starts its counts from zero.
        NumberOfEnemies = 0;
        _numberKilled = 0;
        NumberOfDeath = 0;

        _controller = (SixDOFController)GetComponent(typeof(SixDOFController));
        _weaponManager = (WeaponManager)GetComponentInChildren(typeof(WeaponManager));
    }

    private void Start()
    {
        Messenger.Notify("player.ready", new GenericMessage<AudioSource>(m_audioSource));

        // The cheat code is for single player only.
        if (!_multiplayer)
        {
            _cheatCode = gameObject.AddComponent<CheatCode>();
            _cheatCode.Code = new string[] { "M", "A", "R", "S" };
            _cheatCode.Description = "Power and shield restored";
            _cheatCode.SuccessCallback = OnCheatCode;
        }
    }

    private void Update()
    {
        // Nothing is read while paused (time scale 0) or once the controls are off.
        if (!_controlsEnabled || Time.timeScale == 0)
        {
            return;
        }

        InputDevice input = _controller.ActiveInputDevice;

        if (_canShoot && (input.Action1.IsPressed || input.RightTrigger.IsPressed))
        {
            _weaponManager.Shoot();
        }

        if (input.Action3.WasPressed && _weaponManager.Weapons.Length > 1)
        {
            _weaponManager.NextWeapon();
        }
    }

    #endregion MonoBehaviour

    #region Methods

    /// <summary>
    /// Split-screen setup, called right after the player is spawned and before its Start.
    /// </summary>
    public void SetMultiplayerMode(int playerIndex, string inputName, Rect screenRect)
    {
        _multiplayer = true;
        PlayerIndex = playerIndex;

        // The device is found by name; -1 (any active device) when it is missing.
        int inputIndex = -1;

        for (int i = 0, l = InputManager.Devices.Count; i < l && inputIndex == -1; i++)
        {
            if (InputManager.Devices[i].Name == inputName)
            {
                inputIndex = i;
            }
        }

        _controller.InputIndex = inputIndex;

        MixedCamera mixedCamera = (MixedCamera)GetComponentInChildren(typeof(MixedCamera));
        mixedCamera.InputIndex = inputIndex;
        mixedCamera.PlayerIndex = playerIndex;
        ((Camera)mixedCamera.GetComponent(typeof(Camera))).rect = screenRect;

        // Weapon.Awake named the pools before the index was known; bullets read it from there.
        Weapon[] weapons = _weaponManager.WeaponStore;

        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].GetComponent<BulletSystem>().PoolName = string.Format("Lasers_Player_{0}", playerIndex);
        }
    }

    public override void SetDamages(int damages)
    {
        base.SetDamages(damages);
        NotifyStatus();
    }

    /// <summary>
    /// Returns false when the bonus is refused (bar full, ammo or weapon not taken).
    /// </summary>
    public bool AddBonus(Bonus bonus)
    {
        switch (bonus.bonusType)
        {
            case Bonus.BonusType.Power:
                if (power >= 100)
                {
                    return false;
                }

                power = Mathf.Min(100, power + bonus.value);
                NotifyStatus();
                return true;

            case Bonus.BonusType.Shield:
                if (shield >= 100)
                {
                    return false;
                }

                shield = Mathf.Min(100, shield + bonus.value);
                NotifyStatus();
                return true;

            case Bonus.BonusType.Key:
                // A key bonus carries its key id in value.
                _keys.Add(bonus.value);
                Messenger.Notify("player.keys", _keys.Count.ToString());
                return true;

            case Bonus.BonusType.Ammos:
                return _weaponManager.AddAmmos((BonusWeapon)bonus);

            default:
                return _weaponManager.AddWeapon(((BonusWeapon)bonus).WeaponType);
        }
    }

    public bool TryOpenDoor(int keyId)
    {
        return _keys.Contains(keyId);
    }

    /// <summary>
    /// Shows a translation key on this player's HUD; actor messages are typed out.
    /// </summary>
    public void ShowMessage(string message, bool isActor, float duration)
    {
        Messenger.Notify("ui.message.show", new DisplayMessage(message, isActor, PlayerIndex, duration));
    }

    /// <summary>
    /// Runs once: the controls stop and the win window shows.
    /// </summary>
    public void SetLevelCompleted()
    {
        if (_levelCompleted || IsDead)
        {
            return;
        }

        _levelCompleted = true;
        SetControls(false);
        Messenger.Notify("player.win");
    }

    /// <summary>
    /// In multiplayer the frag and death are counted by the bullet, which reads IsDead after the
    /// hit, so the respawn waits. In single player the game ends unless a checkpoint was reached.
    /// </summary>
    protected override void Kill()
    {
        SetControls(false);

        if (_multiplayer)
        {
            Invoke("Die", RespawnDelay);
        }
        else
        {
            NumberOfDeath++;

            if (_checkpointReached)
            {
                Invoke("Die", RespawnDelay);
            }
            else
            {
                Messenger.Notify("player.dead");
            }
        }
    }

    /// <summary>
    /// Respawn with full power and shield: in multiplayer at a random multiplayer spawn point,
    /// in single player at the last checkpoint.
    /// </summary>
    protected override void Die()
    {
        if (_multiplayer)
        {
            Transform spawnPoints = GameObject.Find("Multiplayer_SpawnPoints").transform;
            Transform spawnPoint = spawnPoints.GetChild(Random.Range(0, spawnPoints.childCount));

            transform.position = spawnPoint.position;
            transform.rotation = spawnPoint.rotation;
        }
        else
        {
            transform.position = Waypoint;
        }

        GetComponent<Rigidbody>().velocity = Vector3.zero;

        power = 100;
        shield = 100;
        NotifyStatus();
        SetControls(true);
    }

    private void SetControls(bool enabled)
    {
        _controlsEnabled = enabled;
        _controller.IsActive = enabled;
    }

    private void NotifyStatus()
    {
        Messenger.Notify("player.power", new IntegerMessage(power.ToString(), PlayerIndex));
        Messenger.Notify("player.shield", new IntegerMessage(shield.ToString(), PlayerIndex));
    }

    private void OnCheatCode()
    {
        power = 100;
        shield = 100;
        NotifyStatus();

        FindObjectOfType<UICheatcode>().Show(_cheatCode.Description);
    }

    #endregion Methods
}
