// Level start, flight, weapons, combat, enemy AI, pickups and level objects, and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using InControl;
using MarsExtraction.AI;
using MarsExtraction.Objects;
using MarsExtraction.Systems.Weapons;
using MarsExtraction.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Each test works through the shared GameTest helpers and checks results through Reports entries,
/// HUD fields and component state.
/// </summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// A Random whose rolls are set by the test, so enemy drop outcomes become fixed instead of
    /// chance.
    /// </summary>
    sealed class Dice : System.Random
    {
        readonly Queue<int> _rolls;
        public Dice(params int[] rolls) { _rolls = new Queue<int>(rolls); }
        /// <summary>
        /// Queued values come back in order, without being checked against min and max. Once the
        /// queue is empty, every call returns min.
        /// </summary>
        public override int Next(int min, int max) => _rolls.Count > 0 ? _rolls.Dequeue() : min;
    }

    /// <summary>
    /// Reads the 0..1 fill of a private HUD image such as "_weaponValue". For example, a laser at
    /// 85 of 100 energy reads 0.85.
    /// </summary>
    static float Bar(string field) => Field<Image>(Find<UIPlayerStatus>(), field).fillAmount;
    static string WeaponName => Field<Text>(Find<UIPlayerStatus>(), "_weaponName").text;
    static WeaponManager Arms(Player p) => p.GetComponentInChildren<WeaponManager>();
    /// <summary>
    /// The pool list of a weapon's BulletSystem. Tests count its entries and check which bullets
    /// are active to see pooling at work.
    /// </summary>
    static List<GameObject> Pool(Component c) => Field<List<GameObject>>(c.GetComponent<BulletSystem>(), "_instances");
    /// <summary>
    /// A door counts as open when its Animator's PlayerDetected flag is set, not by where its
    /// meshes are.
    /// </summary>
    static bool Opened(string door) => Find<Door>(door).GetComponent<Animator>().GetBool("PlayerDetected");
    /// <summary>
    /// GameObject.Find only returns active objects, so an object that was deactivated also counts
    /// as gone.
    /// </summary>
    static bool Gone(string name) => GameObject.Find(name) == null;
    static void Fire() => Pad(1, InputControlType.Action1);

    /// <summary>Moves the ship (stopped) to a point and runs a frame so its triggers fire.</summary>
    static void Put(Player p, float x, float z)
    {
        // Velocity is cleared first so the ship does not drift away from the new point during the
        // step that fires its triggers.
        p.GetComponent<Rigidbody>().velocity = Vector3.zero;
        p.transform.position = new Vector3(x, 0, z);
        StandIn.Step();
    }

    /// <summary>A level whose turret stays still, for tests that move the ship around.</summary>
    static Player QuietLevel()
    {
        var p = StartLevel(1);
        // Stopping the turret keeps its shots from changing the ship's shield or position while a
        // test moves the ship around.
        Find<AITurretAgent>().StopActivity();
        return p;
    }

    /// <summary>
    /// Builds a bare pickup outside any level. The weapon type is set only on BonusWeapon; other
    /// bonuses have no such field.
    /// </summary>
    static T Pickup<T>(Bonus.BonusType type, int value, WeaponType weapon = default) where T : Bonus
    {
        var b = new GameObject("Pickup").AddComponent<T>();
        b.bonusType = type;
        b.value = value;
        if (b is BonusWeapon) Scenes.Set(b, "_weaponType", weapon);
        return b;
    }

    [Fact]
    public void LevelStart_SpawnsPlayerAtPoseAndSetsUp()
    {
        // These settings are saved before the level starts, so the level's camera setup reads
        // them: antialiasing added, no motion blur.
        GamePrefs.settings.ShaderQuality = MarsExtraction.GameSettings.ShaderQualityLevel.High;
        GamePrefs.settings.AntialiasingEnabled = true;
        GamePrefs.Save();
        // Replaces the level builder so the spawn sits at (5,0,-5) with a 90° yaw. That pose
        // differs from the origin, so the player is shown to take the spawn's pose and not a
        // default.
        StandIn.RegisterScene("Main_Level_1", () =>
        {
            Scenes.Level(false, false);
            var spawn = GameObject.Find("PlayerSpawn").transform;
            spawn.position = new Vector3(5, 0, -5);
            spawn.rotation = Quaternion.Euler(0, 90, 0);
        });
        var p = StartLevel(1);
        Assert.Equal("Player", p.name);
        Assert.True((p.transform.position - new Vector3(5, 0, -5)).magnitude < 0.01f);
        // A yaw of 90° turns forward from +z to +x; up to 1° off is accepted.
        Assert.True(Vector3.Angle(p.transform.forward, Vector3.right) < 1);
        Assert.Empty(Object.FindObjectsOfType<UIMultiplayerStats>());
        Assert.Empty(Object.FindObjectsOfType<UIEndMultiplayer>());
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Contains("sound: level_music", Reports);
        var cam = p.GetComponentInChildren<MixedCamera>();
        // Unity's overloaded == also treats destroyed components as null, which Assert.Null would
        // not.
        Assert.True(cam.GetComponent<CameraMotionBlur>() == null);
        Assert.True(cam.GetComponent<Antialiasing>() != null);

        // Touch controls forced with a gamepad connected: the keyboard device is detached without an error.
        GamePrefs.settings.ForceTouchControls = true;
        // Console.Error is swapped for a StringWriter so any error text written during the restart
        // can be checked. The finally block restores it even if StartLevel throws.
        var (stderr, errors) = (System.Console.Error, new System.IO.StringWriter());
        System.Console.SetError(errors);
        try { StartLevel(1); }
        finally { System.Console.SetError(stderr); }
        Assert.DoesNotContain(InputManager.Devices, d => d.Name == "Keyboard/Mouse");
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Flight_StickPushesShipAndPauseStopsIt()
    {
        var p = StartLevel(1);
        // Full forward stick on pad 1 must carry the ship more than 3 units along +z, and it must
        // still be moving forward faster than 1.
        Pad(1, InputControlType.LeftStickY, 1, 1);
        Assert.True(p.transform.position.z > 3);
        Assert.True(p.GetComponent<Rigidbody>().velocity.z > 1);
        // Escape pauses the game with timeScale 0. The same stick input afterwards must leave z
        // exactly unchanged.
        Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        var z = p.transform.position.z;
        Pad(1, InputControlType.LeftStickY, 1, 1);
        Assert.Equal(z, p.transform.position.z);
    }

    [Fact]
    public void Weapons_FireShootsPooledBulletAndSwitchUpdatesHud()
    {
        var p = StartLevel(1);
        var arms = Arms(p);
        Assert.Equal("Laser", WeaponName);
        Assert.Equal(1f, Bar("_weaponValue"));
        // One shot activates exactly one pooled bullet and takes the bar from 1 to 0.85, i.e. 15
        // of the laser's 100 energy.
        Fire();
        Assert.Single(Pool(arms.ActiveWeapon), b => b.activeSelf);
        Assert.Contains("sound: laser_shot", Reports);
        Assert.Equal(0.85f, Bar("_weaponValue"), 3);
        Run(2.5f);
        // Adding a new weapon type returns true and makes it active; the HUD shows it 0.2 s later.
        // Adding a type already held returns false.
        Assert.True(arms.AddWeapon(WeaponType.Blaster));
        Run(0.2f);
        Assert.Equal("Blaster", WeaponName);
        Assert.Equal(0.5f, Bar("_weaponValue"), 3);
        Assert.False(arms.AddWeapon(WeaponType.Blaster));
        Assert.True(arms.AddWeapon(WeaponType.Rocket));
        // One step lets the HUD catch up after the Rocket becomes active. Weapons keep the order
        // they were added in: Laser, Blaster, Rocket.
        StandIn.Step();
        Assert.Equal(3, arms.Weapons.Length);
        Assert.Equal("Rocket", WeaponName);
        // Action3 steps to the next weapon and wraps from the last, Rocket, back to the first,
        // Laser.
        Pad(1, InputControlType.Action3);
        Assert.Equal("Laser", WeaponName);
        Assert.Contains("sound: weapon_change", Reports);
        // PreviousWeapon wraps too: Laser goes to Rocket, then Rocket goes to Blaster.
        arms.PreviousWeapon();
        Assert.Equal(WeaponType.Rocket, arms.ActiveWeapon.WeaponType);
        arms.PreviousWeapon();
        Assert.Equal("Blaster", WeaponName);

        // Removing a weapon before the active one keeps the active one; with none left nothing is selected.
        var (laser, blaster, rocket) = (arms.Weapons[0], arms.Weapons[1], arms.Weapons[2]);
        // Blaster is active here. Removing the Laser before it shifts the list, yet Blaster stays
        // the active weapon.
        arms.RemoveWeapon(laser);
        Assert.Same(blaster, arms.ActiveWeapon);
        arms.RemoveWeapon(blaster);
        arms.RemoveWeapon(rocket);
        // NextWeapon on an empty list leaves nothing selected and does not throw.
        arms.NextWeapon();
        Assert.Null(arms.ActiveWeapon);
    }

    [Fact]
    public void Combat_TwoShotsKillTurretWhichOpensDoorAndEnemyHitsLowerShield()
    {
        var p = StartLevel(1);
        // Both values are compared at once as a tuple: the shield is already under 100 while power
        // is still full.
        Assert.Equal((true, 100), (p.shield < 100, p.power));
        Assert.Equal(p.shield / 100f, Bar("_shieldValue"), 3);
        // The turret is in the line of fire from the spawn. One hit takes it under half power, so
        // a second shot finishes it.
        Fire();
        Run(0.5f);
        var turret = Find<Enemy>("Turret");
        Assert.True(turret.power < 50);
        Fire();
        // The loop is capped at 60 frames, so a missed shot makes the asserts fail instead of
        // looping forever.
        for (int i = 0; i < 60 && !turret.IsDead; i++) StandIn.Step();
        StandIn.Step();
        // Renderers are searched with inactive children included. All must be off the frame after
        // death.
        Assert.All(turret.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        Run(1);
        Assert.Contains("sound: enemy_die", Reports);
        Assert.Equal(1, Player.NumberKilled);
        Assert.True(Gone("Turret"));
        Assert.True(Opened("LockedDoor"));
        Assert.Contains(Object.FindObjectsOfType<Bonus>(), b => b.bonusType == Bonus.BonusType.Key && b.value == 1);

        var boss = Find<Enemy>("Boss");
        // This spot faces the boss once the ship turns 180° toward -z. The boss must have fired a
        // missile within 0.8 s.
        Put(p, 0, -88);
        p.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(0.8f);
        Assert.Contains("sound: boss_missile", Reports);
        // Checked before firing, so the drop that follows is caused by the ship's shot. Shield
        // falls first, as in the damage rule.
        Assert.Equal((100, 100), (boss.power, boss.shield));
        Fire();
        Run(0.5f);
        Assert.True(boss.shield < 100);
    }

    [Fact]
    public void EnemyAI_TurretShootsWalkerChasesKamikazeRams()
    {
        // Counts every enemy shot sound reported so far. It is read twice below to take the count
        // over a time window.
        int Shots() => Reports.Count(r => r == "sound: enemy_shot");
        var p = StartLevel(1);
        var head = Field<Transform>(Find<AITurretAgent>(), "m_headTransform");
        // At start the turret head already points at the ship, within 5°.
        Assert.True(Vector3.Angle(head.forward, p.transform.position - head.position) < 5);
        Assert.Contains("sound: enemy_shot", Reports);
        Run(11);
        Assert.True(Shots() > 10);
        // The chained assignment resets both values to 100, so the kamikaze's hit shows clearly as
        // a drop.
        p.power = p.shield = 100; // back to full for the kamikaze's hit

        var walker = Find<Enemy>("Walker").transform;
        // With the ship at (100,-4), the walker must close in to a z below -1 within 0.3 s.
        Put(p, 100, -4);
        Run(0.3f);
        Assert.True(walker.position.z < -1);

        var kamikaze = Find<Enemy>("Kamikaze");
        int shield = p.shield;
        Put(p, -100, 8);
        // Within 3 s the kamikaze reaches the ship, dies from its own ramming, and lowers the
        // shield.
        Run(3);
        Assert.True(kamikaze.IsDead);
        Assert.True(p.shield < shield);

        Put(p, 100, -12);
        Fire();
        Run(5);
        // Taken after 5 s, so only the shots in the following 3 s window are counted. More than
        // one must occur while the walker stays within 10 units.
        int shots = Shots();
        Run(3);
        Assert.True(Shots() - shots > 1);
        Assert.True((walker.position - p.transform.position).magnitude < 10);
    }

    [Fact]
    public void Pickups_BarsRefuseWhenFullKeyCountedWeaponAdded()
    {
        var p = StartLevel(1);
        Find<Enemy>("Turret").SetDamages(100);
        Put(p, -10, 10);
        // With power full, the power bonus is refused with a reject sound and stays in place.
        Assert.False(Gone("PowerBonus"));
        Assert.Contains("sound: bonus_reject", Reports);
        p.power = 50;
        // The ship leaves and comes back so the trigger fires again. Power then goes from 50 to
        // 75, and the bar reads 75/100 = 0.75.
        Put(p, 0, 0);
        Put(p, -10, 10);
        StandIn.Step();
        Assert.True(Gone("PowerBonus"));
        Assert.Equal(75, p.power);
        Assert.Equal(0.75f, Bar("_powerValue"), 3);
        p.shield = 90;
        // Shield starts at 90 here, and after the shield bonus it must be exactly 100.
        Put(p, -10, 15);
        StandIn.Step();
        Assert.Equal(100, p.shield);

        Put(p, 0, 0);
        // A forward flight of 3.5 s passes the key and the weapon pickup. The pause screen then
        // shows "X 1", and a second weapon, the Blaster, is added and selected.
        Pad(1, InputControlType.LeftStickY, 1, 3.5f);
        Key(KeyCode.Escape);
        Assert.Contains("X 1", Texts());
        Assert.Equal(2, Arms(p).Weapons.Length);
        Assert.Equal("Blaster", WeaponName);
    }

    [Fact]
    public void LevelObjects_DoorsAreaBreakableAndEmitter()
    {
        var p = QuietLevel();
        // The key is given straight through AddBonus, so the key door opens as soon as the ship
        // reaches it.
        p.AddBonus(Pickup<Bonus>(Bonus.BonusType.Key, 1));
        Put(p, 0, 39);
        Assert.True(Opened("KeyDoor"));
        Assert.Contains("sound: access_granted", Reports);

        Put(p, 20, 0);
        Assert.True(Opened("AutoDoor"));
        // The auto door closes again once the ship leaves its zone.
        Put(p, 0, 0);
        Assert.False(Opened("AutoDoor"));

        // The checkpoint stores its exact position as the waypoint. It also locks the auto door
        // and opens the locked door.
        Put(p, -20, 0);
        Run(1);
        Assert.Contains("Checkpoint reached.", Texts());
        Assert.Equal(new Vector3(-20, 0, 0), p.Waypoint);
        Assert.True(Find<Door>("AutoDoor").isLocked);
        Assert.True(Opened("LockedDoor"));

        // The first shot only hits the grid (breakable_hit). The second destroys it and removes
        // the object.
        Put(p, 40, -8);
        Fire();
        Run(0.5f);
        Fire();
        Run(1);
        Assert.Contains("sound: breakable_hit", Reports);
        Assert.Contains("sound: breakable_destroy", Reports);
        Assert.True(Gone("Breakable_Grid"));

        int shield = p.shield;
        // Touching the emitter costs exactly 20 shield in one step and throws the ship along +x at
        // more than 100.
        Put(p, -39, 0);
        StandIn.Step();
        Assert.Equal(shield - 20, p.shield);
        Assert.Contains("sound: electric_hit", Reports);
        Assert.True(p.GetComponent<Rigidbody>().velocity.x > 100);
    }

    [Fact]
    public void Rule_DamageTakesShieldThenPowerAndKillsOnce()
    {
        StartLevel(1);
        var t = Find<Enemy>("Walker");
        // The walker starts with 50 shield and 100 power, so 30 damage leaves 20 shield.
        t.SetDamages(30);
        Assert.Equal((20, 100), (t.shield, t.power));
        t.shield = 10;
        // With 10 shield, 30 damage empties the shield, and the remaining 20 comes off power: 100
        // to 80.
        t.SetDamages(30);
        Assert.Equal((0, 80), (t.shield, t.power));
        t.SetDamages(30);
        Assert.Equal(50, t.power);
        // 70 damage against 50 power stops at 0 rather than -20. The kill is counted once, and
        // further damage changes neither power nor the count.
        t.SetDamages(70);
        Assert.Equal((0, 1, true), (t.power, Player.NumberKilled, t.IsDead));
        t.SetDamages(10);
        Assert.Equal((0, 1), (t.power, Player.NumberKilled));
    }

    [Theory]
    [InlineData(1, 2, -1, "Shield")]
    [InlineData(2, 3, -1, "Power")]
    [InlineData(3, 4, -1, "BlasterAmmo")]
    [InlineData(4, 5, -1, "BlasterBonus")]
    [InlineData(2, 2, -1, null)]
    [InlineData(1, 2, 3, "Key")]
    public void Rule_EnemyDropsByDiceSum(int a, int b, int key, string drop)
    {
        StartLevel(1);
        var walker = Find<Enemy>("Walker");
        // -1 means the walker carries no key.
        walker.keyId = key;
        // Puts a Dice in Random's static rng field, so the drop roll reads a and then b.
        SetStatic(typeof(Random), "rng", new Dice(a, b));
        walker.SetDamages(1000);
        // Dropped bonuses are instantiated copies named "...(Clone)". The level's own bonuses are
        // left out this way.
        var spawned = Object.FindObjectsOfType<Bonus>().Where(x => x.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(drop == null ? new string[0] : new[] { drop + "(Clone)" }, spawned.Select(x => x.name));
        if (key > 0) Assert.Equal(key, spawned[0].value);
    }

    [Fact]
    public void Rule_BulletSystemDrainsEnergyRecoversAndKeepsInterval()
    {
        var p = StartLevel(1);
        var laser = Arms(p).ActiveWeapon.GetComponent<BulletSystem>();
        int empty = 0, full = 0;
        laser.EnergyEmpty += (s, e) => empty++;
        laser.EnergyFull += (s, e) => full++;
        // The first shot succeeds, and an immediate second one is refused by the fire interval.
        // Energy falls from 100 to 85.
        Assert.True(laser.Shoot());
        Assert.False(laser.Shoot());
        Assert.Equal(85, laser.Energy);
        Assert.Equal(20, laser.RemainingAmmos);
        // Shots spaced 0.3 s apart are allowed. Six of them take 85 down by 6×15 = 90, which
        // clamps at 0 and raises EnergyEmpty once.
        for (int i = 0; i < 6; i++) { Run(0.3f); Assert.True(laser.Shoot()); }
        Assert.Equal((0, 1), (laser.Energy, empty));
        Run(0.5f);
        // At 0 energy the weapon refuses to fire. It enters RetrieveEnergy after a pause, then
        // refills to 100 and raises EnergyFull once.
        Assert.False(laser.Shoot());
        Run(2.2f);
        Assert.Equal(BulletSystem.WeaponState.RetrieveEnergy, laser.State);
        Run(1);
        Assert.Equal((100, 1), (laser.Energy, full));
        Assert.True(laser.Shoot());
        // A rate under one point a frame still refills.
        Scenes.Set(laser, "energyRecoverTime", 30f);
        // After 3.5 s the energy is back at 100, and EnergyFull has been raised a second time.
        Run(3.5f);
        Assert.Equal((100, 2), (laser.Energy, full));
    }

    [Fact]
    public void Rule_WeaponAmmoCapByType()
    {
        var p = StartLevel(1);
        Arms(p).AddWeapon(WeaponType.Blaster);
        StandIn.Step();
        // The Blaster is the second entry in the store because it was added after the starting
        // Laser.
        var blaster = Arms(p).WeaponStore[1];
        var bs = blaster.GetComponent<BulletSystem>();
        // Ammo meant for another weapon type is refused and leaves Size at 30.
        Assert.False(blaster.AddAmmo(Pickup<BonusWeapon>(Bonus.BonusType.Ammos, 10, WeaponType.Rocket)));
        Assert.Equal(30, bs.Size);
        Assert.True(blaster.AddAmmo(Pickup<BonusWeapon>(Bonus.BonusType.Ammos, 25, WeaponType.Blaster)));
        Assert.Equal(1f, Bar("_weaponValue"));
        // Blaster ammo grows 30+25+10 = 65. A further 10 is refused, and the laser refuses ammo
        // pickups entirely.
        Assert.True(blaster.AddAmmo(Pickup<BonusWeapon>(Bonus.BonusType.Ammos, 10, WeaponType.Blaster)));
        Assert.Equal(65, bs.Size);
        Assert.False(blaster.AddAmmo(Pickup<BonusWeapon>(Bonus.BonusType.Ammos, 10, WeaponType.Blaster)));
        Assert.False(Arms(p).WeaponStore[0].AddAmmo(Pickup<BonusWeapon>(Bonus.BonusType.Ammos, 10, WeaponType.Laser)));
    }

    [Fact]
    public void Rule_PoolReusesInactiveBullet()
    {
        var shot = StandIn.Prefab("Shot");
        shot.AddComponent<Rigidbody>().useGravity = false;
        shot.AddComponent<Bullet>();
        var gun = new GameObject("Gun").AddComponent<BulletSystem>();
        Scenes.Set(gun, "prefab", shot);
        Scenes.Set(gun, "nbElements", 1);
        Scenes.Set(gun, "illimited", true);
        Scenes.Set(gun, "soundEffect", new AudioClip { name = "shot" });
        // One step lets the system build its pool, which starts with the single element set in
        // nbElements.
        StandIn.Step();
        var pool = Pool(gun);
        Assert.Single(pool);
        gun.Shoot();
        Run(1.1f);
        // The first bullet is still active 1.1 s later, so this shot grows the pool to 2.
        gun.Shoot();
        Assert.Equal(2, pool.Count);
        // Once the first bullet is stopped, the next shot reuses it instead of adding a third
        // entry.
        pool[0].GetComponent<Bullet>().StopActivity();
        Run(1.1f);
        gun.Shoot();
        Assert.Equal(2, pool.Count);
        Assert.True(pool[0].activeSelf);
    }

    [Fact]
    public void Rule_DoorLocksByIdAndKeyDoorRefusesWithoutKey()
    {
        var p = QuietLevel();
        var auto = Find<Door>("AutoDoor");
        // Locking an already locked door plays the lock sound only once. Lock and unlock messages
        // act only on the door whose name they carry.
        Messenger.Notify("door.lock", "AutoDoor");
        Messenger.Notify("door.lock", "AutoDoor");
        Assert.True(auto.isLocked);
        Assert.Single(Reports, "sound: door_lock");
        Put(p, 20, 0);
        Assert.False(Opened("AutoDoor"));
        Assert.False(Find<Door>("KeyDoor").isLocked);
        Messenger.Notify("door.unlock", "LockedDoor");
        Assert.True(Opened("LockedDoor"));
        Assert.True(auto.isLocked);
        Messenger.Notify("door.lock", "LockedDoor");
        Assert.False(Opened("LockedDoor"));
        // Without a key the key door stays shut. It plays access_denied and shows its message.
        Put(p, 0, 39);
        Run(1);
        Assert.False(Opened("KeyDoor"));
        Assert.Contains("sound: access_denied", Reports);
        Assert.Contains("This door needs a key.", Texts());

        // A door locked in its own data stays shut until it is unlocked.
        StandIn.LoadScene("Main_Level_1");
        Find<Door>("AutoDoor").isLocked = true;
        Run(0.5f);
        Find<AITurretAgent>().StopActivity();
        p = Object.FindObjectOfType<Player>();
        Put(p, 20, 0);
        Assert.False(Opened("AutoDoor"));
        Messenger.Notify("door.unlock", "AutoDoor");
        // After the unlock, the ship must leave and re-enter the zone for the door to open.
        Put(p, 0, 0);
        Put(p, 20, 0);
        Assert.True(Opened("AutoDoor"));
    }
}
