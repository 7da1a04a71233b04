// HUD messages, pause, game over, level complete, camera, multiplayer match, tutorial and cheat code, and their rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using MarsExtraction.Game.Multiplayer;
using MarsExtraction.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    static GameObject Go(string name) => GameObject.Find(name);
    /// <summary>
    /// A window counts as shown when its container object is active, not the window component's own
    /// object.
    /// </summary>
    static bool Shown(string window) => Find<UIBaseWindow>(window).container.activeSelf;
    /// <summary>
    /// Searches inactive children too and takes the first Text with that exact name; First throws
    /// when none matches.
    /// </summary>
    static string Text(Component parent, string name) => parent.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;

    [Fact]
    public void HudMessages_PlainShowsForItsTime_ActorTypesHidesAndNotifies()
    {
        var player = StartLevel(1);
        var ui = Find<UIMessageDisplayer>();
        var crosshair = Find<UICrosshair>().gameObject;
        // The second argument picks the actor panel (true) over the plain line, and the third is
        // the display time in seconds: the line is still up at 1.9 s and gone by 2.1 s, with the
        // crosshair hidden meanwhile.
        player.ShowMessage("game.area.message", false, 2);
        Assert.True(ui.messageContainer.activeSelf);
        Assert.Equal("Checkpoint reached.", ui.messageText.text);
        Assert.False(crosshair.activeSelf);
        Run(1.9f);
        Assert.True(ui.messageContainer.activeSelf);
        Run(0.2f);
        Assert.False(ui.messageContainer.activeSelf);
        Assert.True(crosshair.activeSelf);

        // Registered after the plain message has closed, so it only counts notices from the actor
        // message.
        int done = 0;
        Messenger.Register("player.message.done", m => done++);
        player.ShowMessage("tutorial.begin.message0", true, 1);
        Run(0.2f);
        Assert.True(ui.actorContainer.activeSelf);
        Assert.False(crosshair.activeSelf);
        // At 0.2 s the actor text is only partly written out: it starts like the line but is not
        // all of it yet; by 0.7 s it is complete.
        Assert.StartsWith("Wel", ui.actorMessage.text);
        Assert.NotEqual("Welcome, pilot.", ui.actorMessage.text);
        Run(0.5f);
        Assert.Equal("Welcome, pilot.", ui.actorMessage.text);
        Assert.True(ui.actorContainer.activeSelf);
        Assert.Equal(0, done);
        // The panel closes somewhere between 0.7 s and 1.8 s after the call, and only then is the
        // done notice sent, exactly once.
        Run(1.1f);
        Assert.False(ui.actorContainer.activeSelf);
        Assert.True(crosshair.activeSelf);
        Assert.Equal(1, done);
    }

    [Fact]
    public void Pause_EscapeTogglesAndRestartOrMenuWorkWhilePaused()
    {
        StartLevel(1);
        Key(KeyCode.Escape);
        Assert.True(Shown("PauseWindow"));
        Assert.Equal(0f, Time.timeScale);
        Key(KeyCode.Escape);
        Assert.False(Shown("PauseWindow"));
        Assert.Equal(1f, Time.timeScale);

        // Paused again, then Reports is emptied so the scene report checked below can only come
        // from the restart.
        Key(KeyCode.Escape);
        Reports.Clear();
        Click("Restart");
        Run(1.2f);
        Assert.Contains("scene: Main_Level_1", Reports);
        // Restarting from the pause window must also put the time scale back to 1, or the reloaded
        // level would stay frozen.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseWindow"));

        Run(0.5f);
        Key(KeyCode.Escape);
        Click("Menu");
        Run(1.2f);
        Assert.Equal("Menu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GameOver_ShowsKillsDeathsTimeAndRestarts()
    {
        var player = StartLevel(1);
        Run(2);
        // 250 damage kills at once; the window then shows 0 of the level's 4 enemies killed and 1
        // death.
        player.SetDamages(250);
        Assert.True(player.IsDead);
        var window = Find<UIEndLevel>("GameOverWindow");
        Assert.True(window.container.activeSelf);
        Assert.Equal("0/4", window.nbKills.text);
        Assert.Equal("1", window.nbDeath.text);
        Assert.Equal("00:02", window.totalTime.text);
        Assert.Contains("sound: game_over", Reports);
        Run(1.6f);
        Click("Restart");
        Run(1.2f);
        Assert.Equal("Main_Level_1", Scene);
        Assert.False(Find<UIEndLevel>("GameOverWindow").container.activeSelf);
        // The reloaded level's player is a new object and starts again at 100 power.
        Assert.Equal(100, UnityEngine.Object.FindObjectOfType<Player>().power);
    }

    [Fact]
    public void LevelComplete_ExitShowsWinSavesStatsAndMenuOffersNextLevel()
    {
        StartLevel(1);
        // Holding the left stick forward for 7 s flies the ship to the level exit.
        Pad(1, InputControlType.LeftStickY, 1, 7);
        Run(1);
        var window = Find<UIEndLevel>("WinWindow");
        Assert.True(window.container.activeSelf);
        Assert.Equal("0/4", window.nbKills.text);
        // With 0 of 4 enemies killed the rank is E, the lowest rank in the table tested below.
        Assert.Equal("E", window.rank.text);
        var time = Find<TimeCounter>();
        Assert.Equal(time.GetTime(), window.totalTime.text);
        // The expected score is recomputed from the clock's own elapsed time, so the check does
        // not depend on how long the flight took.
        Assert.Equal(UIEndLevel.GetFinalScore(0, 300, time.GetElapsedTime()).ToString(), window.score.text);
        var saved = File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"));
        // The prefs file holds the stats as a JSON string inside JSON, hence the escaped quote
        // before each colon; finishing level 1 unlocks level 2 and counts one session.
        Assert.Contains("NextAvailableLevel\\\":2", saved);
        Assert.Contains("NbSessions\\\":1", saved);

        // Drop the stats held in memory: the menu must read them back from the prefs.
        SetStatic(typeof(PlayerStatsManager), "_loaded", false);
        SetStatic(typeof(PlayerStatsManager), "_data", new PlayerStatsManager.PlayerData());
        Run(1.6f);
        Click("Menu");
        Run(1.5f);
        Assert.Equal("Menu", Scene);
        var selector = Find<UILevelSelector>();
        Assert.True(selector.gameObject.activeInHierarchy);
        Assert.Equal(Translation.Get("level2.name"), selector.levelTitle.text);
        Assert.True(selector.startLevel.interactable);
    }

    [Fact]
    public void CameraViews_Action4CyclesFpsTpsCockpit()
    {
        var player = StartLevel(1);
        var cam = Find<MixedCamera>();
        var ui = Find<UICrosshair>().GetComponent<Image>();
        // Picks the single line of Program.Show's listing that names a view, such as
        // Player/Camera: view FPS.
        string View() => Program.Show().Split('\n').Single(l => l.Contains(": view "));
        // The 3D crosshair in use: among the player's objects named Crosshair, the first whose
        // parent is active.
        GameObject Cross3D() => player.GetComponentsInChildren<Transform>(true).First(t => t.name == "Crosshair" && t.parent.gameObject.activeSelf).gameObject;
        Assert.Equal("Player/Camera: view FPS", View());
        Assert.False(cam.fullModel.activeSelf);
        Assert.True(ui.enabled);

        // Action4 goes to TPS: the camera leaves the player (no parent), both models show and the
        // 2D crosshair gives way to the 3D one.
        Pad(1, InputControlType.Action4);
        Assert.Equal("Player/Camera: view TPS", View());
        Assert.True(cam.fullModel.activeSelf && cam.pilotModel.activeSelf);
        Assert.Null(cam.transform.parent);
        Assert.False(ui.enabled);
        Assert.True(Cross3D().activeSelf);
        // Pausing hides the 3D crosshair and unpausing shows it again.
        Key(KeyCode.Escape);
        Assert.False(Cross3D().activeSelf);
        Key(KeyCode.Escape);
        Assert.True(Cross3D().activeSelf);
        // A press soon after the last switch leaves the view at TPS; after another 0.7 s the next
        // press moves on to Cockpit, so switches need time between them.
        Pad(1, InputControlType.Action4);
        Assert.Equal("Player/Camera: view TPS", View());

        Run(0.7f);
        Pad(1, InputControlType.Action4);
        Assert.Equal("Player/Camera: view Cockpit", View());
        Assert.True(cam.fullModel.activeSelf);
        Assert.False(cam.pilotModel.activeSelf);
        // Cockpit shows the full model without the pilot, at the local offset asserted here, and
        // uses the 2D crosshair rather than the 3D one.
        Assert.Equal(new Vector3(0, 0.15f, 0.8f), cam.fullModel.transform.localPosition);
        Assert.True(ui.enabled);
        Assert.False(Cross3D().activeSelf);

        Run(0.7f);
        Pad(1, InputControlType.Action4);
        Assert.Equal("Player/Camera: view FPS", View());
        Assert.False(cam.fullModel.activeSelf);
        Assert.Equal(player.transform, cam.transform.parent);
    }

    static Player[] StartMatch(ushort frags)
    {
        Pads(2);
        // The settings go in as a level parameter before Level_1 loads, so the scene starts as a
        // two-player match with one gamepad per player.
        LevelManager.SetParam("MultiplayerSettings", new MultiplayerSettings
        {
            PlayerCount = 2, PlayerNames = new[] { "Player 1", "Player 2" }, InputNames = new[] { "Gamepad 1", "Gamepad 2" },
            GameTime = 10, Frags = frags, Mode = MultiplayerGameMode.OneShot, SplitMethod = MultiplayerSettings.ScreenSplitMethod.Vertical
        });
        Load("Level_1");
        Run(0.5f);
        // Sorted by PlayerIndex so index 0 is Player 1 and index 1 is Player 2, as Shoot expects.
        return UnityEngine.Object.FindObjectsOfType<Player>().OrderBy(p => p.PlayerIndex).ToArray();
    }

    /// <summary>Puts player 2 8 m ahead of player 1, who fires once.</summary>
    static void Shoot(Player[] players)
    {
        // Along player 1's forward direction, so the shot's path meets player 2.
        players[1].transform.position = players[0].transform.position + players[0].transform.forward * 8;
        Pad(1, InputControlType.Action1);
        Run(0.5f);
    }

    [Fact]
    public void MultiplayerMatch_SpawnsHudsCountsFragsEndsAtLimitAndExits()
    {
        var players = StartMatch(1);
        Assert.Equal(new[] { "Player 1", "Player 2" }, players.Select(p => p.name));
        Assert.Equal(Go("Multiplayer_SpawnPoints").transform.GetChild(1).position, players[1].transform.position);
        // A vertical split gives player 2 the right half of the screen: x from 0.5, width 0.5,
        // full height.
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), players[1].GetComponentInChildren<Camera>().rect);
        var huds = new[] { Go("Player_Canvas_0"), Go("Player_Canvas_1") };
        Assert.All(huds, h => Assert.True(h.GetComponentInChildren<UIMultiplayerStats>().container.activeSelf));
        Assert.Null(Go("Player Canvas"));

        // The level's locked door has free access in a match: it opens by proximity.
        players[0].transform.position = Go("LockedDoor").transform.position;
        StandIn.Step();
        Assert.True(Go("LockedDoor").GetComponent<Animator>().GetBool("PlayerDetected"));

        // Gamepad 2 unplugged while pushing: player 2's ship stops pushing.
        var body = players[1].GetComponent<Rigidbody>();
        // Set on the device directly, unlike Pad, so the stick stays held while the pad is
        // unplugged.
        InputManager.Devices.First(d => d.Name == "Gamepad 2").SetControl(InputControlType.LeftStickY, 1);
        Run(0.5f);
        Assert.True(body.velocity.magnitude > 5);
        // Pushing for 0.5 s took the ship above speed 5; with Gamepad 2 removed for 2 s it drops
        // below 1, and the pad is then reconnected.
        Pads(1);
        Run(2);
        Assert.True(body.velocity.magnitude < 1);
        Pads(2);

        Shoot(players);
        Assert.True(players[1].IsDead);
        Assert.Equal("1", Text(huds[0].transform, "Frags"));
        Assert.Equal("1", Text(huds[1].transform, "Deaths"));
        var end = Find<UIEndMultiplayer>();
        Assert.True(end.container.activeSelf);
        // Reaching the frag limit hides both HUDs, shows the end window and freezes time.
        Assert.All(huds, h => Assert.False(h.activeSelf));
        Assert.Equal(0f, Time.timeScale);
        var rows = end.gridLayout.GetComponentsInChildren<UIMultiplayerEndItem>();
        Assert.Equal(new[] { "Player 1", "Player 2" }, rows.Select(r => r.playerName.text));
        Assert.Equal(new[] { "1", "0" }, rows.Select(r => r.playerFrags.text));
        Assert.Equal(new[] { "0", "1" }, rows.Select(r => r.playerDeaths.text));
        // Rows follow player order; the winner is ranked S, the other A, and the winner's row gets
        // the best_score sprite.
        Assert.Equal(new[] { "S", "A" }, rows.Select(r => r.playerRank.text));
        Assert.Equal("best_score", rows[0].GetComponent<Image>().sprite.name);
        Assert.Equal("OneShot", end.gameMode.text);

        Click("Exit");
        Run(1.2f);
        Assert.Equal("Menu", Scene);
        Assert.True(Find<UIMultiplayerMenu>().gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Rule_OneShotKillsWithEveryBullet()
    {
        var players = StartMatch(0);
        Shoot(players);
        Assert.True(players[1].IsDead);
        // With frag limit 0 player 2 is alive again within 1.5 s, and a second shot must kill too.
        Run(1.5f);
        Assert.False(players[1].IsDead);
        Shoot(players);
        Assert.True(players[1].IsDead, "a reused pooled bullet does normal damage: shield " + players[1].shield);
    }

    [Fact]
    public void Tutorial_ScenariosRunInOrderAndEndZoneCompletes()
    {
        // The tutorial's messages as shown and its success/failure sounds, in order.
        Messenger.Register("ui.message.show", m => Reports.Add(m.Message));
        // Keeps tutorial keys and tutorial sounds and strips their prefixes:
        // tutorial.begin.message0 becomes begin.message0 and sound: tutorial_success becomes
        // success.
        string[] Log() => Reports.Where(r => r.StartsWith("tutorial.") || r.StartsWith("sound: tutorial_"))
            .Select(r => r.Replace("sound: tutorial_", "").Replace("tutorial.", "")).ToArray();
        // Weapon pickups named with a number, as "Weapon_1", still count as weapons.
        StandIn.RegisterScene("Main_Level_0", () =>
        {
            Scenes.Level(true, false);
            var weapons = GameObject.Find("Weapons").transform;
            (weapons.GetChild(0).name, weapons.GetChild(1).name) = ("Weapon_1", "Weapon_2");
        });
        var p = StartLevel(0);
        var win = Find<UIEndLevel>("WinWindow").container;
        // Runs up to 60 half-second slices, 30 s of game time, until the key is logged, then fails
        // if it never was.
        void Until(string key) { for (int i = 0; i < 60 && !Log().Contains(key); i++) Run(0.5f); Assert.Contains(key, Log()); }
        // Velocity is zeroed first so the ship stays where it is put; 0.1 s lets the new spot's
        // triggers fire.
        void Put(float x, float z) { p.GetComponent<Rigidbody>().velocity = Vector3.zero; p.transform.position = new Vector3(x, 0, z); Run(0.1f); }
        // Nothing moves on until the player acts; then the next step's first message shows.
        void Gate(string next, Action act) { Run(4); Assert.DoesNotContain(next, Log()); act(); Until(next); }
        void Fire() { Pad(1, InputControlType.Action1); Run(1); }

        Until("movements.message4");
        Pad(1, InputControlType.LeftStickX, -1, 2);
        Run(1);
        Assert.False(win.activeSelf);
        Until("weapons.message0");
        Assert.Equal(new[] { "begin.message0", "begin.message1", "begin.message2", "begin.message3", "movements.message0",
            "movements.message1", "movements.message2", "movements.message3", "movements.message4", "success", "movements.message5",
            "movements.message6", "movements.message7", "movements.message8", "movements.message4", "success", "weapons.message0" }, Log());
        Until("weapons.message2");
        // The blaster pickup, refused as the blaster is already owned, is entered twice.
        p.GetComponentInChildren<MarsExtraction.Systems.Weapons.WeaponManager>().AddWeapon(MarsExtraction.Systems.Weapons.WeaponType.Blaster);
        Gate("weapons.message3", () => { Put(-30, 10); Put(-30, 15); Put(-30, 10); });
        Until("weapons.message5");
        Gate("weapons.message6", () => Put(-30, 20));
        Gate("weapons.message7", () => { Fire(); Put(-35, 20); Fire(); Put(-25, 20); Fire(); });

        Until("fly.message2");
        Put(-60, 25);
        // Going from z 25 to z 19 counts as the wrong ring: the error message, the failure sound
        // and the Wrong ring! text follow.
        Put(-60, 19);
        Run(2.5f);
        Assert.Equal(new[] { "fly.message2", "fly.error", "failure" }, Log().TakeLast(3));
        Assert.Contains("Wrong ring!", Texts());
        Gate("fly.message3", () => { Put(-60, 5); Put(-60, 10); Run(1); Put(-60, 20); Run(1); Put(-60, 30); });

        Until("ennemies.message0");
        Run(2);
        Assert.Contains("Enemies are coming.", Texts());
        Until("ennemies.message2");
        Pad(1, InputControlType.Action3);
        Pad(1, InputControlType.Action3);
        Put(-90, 2);
        Gate("ennemies.message3", Fire);
        Gate("ennemies.message4", Fire);
        Run(3);
        Fire();
        Until("ennemies.message5");
        Until("end.message0");
        Assert.False(win.activeSelf);
        Put(-120, 0);
        Run(1);
        Assert.True(win.activeSelf);
        Assert.Equal("3/3", Text(win.transform, "Kills"));
        Assert.Equal(1, Find<PlayerStatsManager>().NextAvailableLevel);
    }

    [Fact]
    public void CheatCode_MarsRestoresPowerAndShieldWithMessageAndSound()
    {
        var player = StartLevel(1);
        player.SetDamages(150);
        Assert.True(player.power <= 50);
        foreach (var k in new[] { KeyCode.M, KeyCode.A, KeyCode.R, KeyCode.S }) Key(k);
        Assert.Equal((100, 100), (player.power, player.shield));
        var cheat = Find<UICheatcode>();
        Assert.Equal("Power and shield restored", Text(cheat, "Description"));
        Assert.True(cheat.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("sound: cheat", Reports);
        Run(2.6f);
        Assert.False(cheat.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Rule_EndLevelRankThresholdsAndFinalScore()
    {
        StartLevel(1);
        var window = Find<UIEndLevel>("WinWindow");
        // Ranks follow the share of enemies killed: 4/4 gives A, 4/5 B, 3/4 C, 2/4 D, 1/4 E, and a
        // level with no enemies gives E; each player.win notice recomputes it.
        foreach (var (killed, enemies, rank) in new[] { (4, 4, "A"), (4, 5, "B"), (3, 4, "C"), (2, 4, "D"), (1, 4, "E"), (0, 0, "E") })
        {
            Player.NumberOfEnemies = enemies;
            Player.NumberKilled = killed;
            Messenger.Notify("player.win");
            Assert.Equal(rank, window.rank.text);
        }
        Assert.Equal(900, UIEndLevel.GetFinalScore(0.5f, 300, 120));
        Assert.Equal(2000, UIEndLevel.GetFinalScore(1, 300, 0));
        Assert.Equal(0, UIEndLevel.GetFinalScore(0, 300, 450));
    }

    [Fact]
    public void Rule_MultiplayerModeFragLimitTimeLimitRanksAndBestPlayer()
    {
        BasicMessage done = null;
        Messenger.Register("Multiplayer.GameDone", m => done = m);
        MultiplayerMode Mode(float time, ushort frags)
        {
            var mode = new GameObject("Mode").AddComponent<MultiplayerMode>();
            mode.SetGameMode(MultiplayerGameMode.Deathmatch, time, frags, 3);
            mode.SetPlayers(new[] { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform });
            return mode;
        }
        var a = Mode(0, 3);
        // Frags become 1, 2, 0 and player 2 has one death; no one is at the limit of 3, so no done
        // message yet.
        foreach (var i in new[] { 1, 0, 1 }) a.AddFrag(i);
        a.AddDeath(2);
        StandIn.Step();
        Assert.Null(done);
        // Player 1 reaches 3 frags; the next frame's done message carries the totals and ranks,
        // player 1 as best and an empty game time, and time is frozen.
        a.AddFrag(1);
        StandIn.Step();
        var m1 = Assert.IsType<MultiplayerDoneMessage>(done);
        Assert.Equal(new ushort[] { 1, 3, 0 }, m1.Frags);
        Assert.Equal(new ushort[] { 0, 0, 1 }, m1.Deaths);
        Assert.Equal(new ushort[] { 2, 0, 3 }, m1.Ranks);
        Assert.Equal(1, m1.BestPlayer);
        Assert.Equal("", m1.GameTime);
        Assert.Equal(0f, Time.timeScale);
        // A frag after the end sends no second done message.
        a.AddFrag(0);
        done = null;
        StandIn.Step();
        Assert.Null(done);
        UnityEngine.Object.Destroy(a.gameObject);
        StandIn.Step();
        Assert.Equal(1f, Time.timeScale);

        // With a TimeCounter present the done message gets a game time; in the first match, with
        // none, it was empty.
        var clock = new GameObject("Clock", typeof(RectTransform), typeof(Text)).AddComponent<TimeCounter>();
        // Time limit 1 and no frag limit: the match is still running at 59.9 s and done by 60.1 s,
        // with game time 01:00.
        var b = Mode(1, 0);
        clock.TimeAttackMode = false; // what SCGame.SetGameMode does for a level that is not time attack
        b.AddFrag(2);
        b.AddFrag(0);
        b.AddFrag(2);
        Run(59.9f);
        Assert.Null(done);
        Run(0.2f);
        var m2 = Assert.IsType<MultiplayerDoneMessage>(done);
        Assert.Equal(new ushort[] { 1, 2, 0 }, m2.Ranks);
        Assert.Equal(2, m2.BestPlayer);
        Assert.Equal("01:00", m2.GameTime);
    }

    [Fact]
    public void Rule_CheckpointRespawnCountsDeathAndStatsNeverLowerProgress()
    {
        StartLevel(1).SetDamages(1000);
        Assert.True(Shown("GameOverWindow"));
        Click("Restart");
        Run(1.2f);
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        Find<MarsExtraction.AI.AITurretAgent>().StopActivity();
        var data = (PlayerStatsManager.PlayerData)Static(typeof(PlayerStatsManager), "_data");
        (data.NextAvailableLevel, data.HighScore, data.TotalKills) = (5, 9999, 40);
        Player.NumberKilled = 10;
        Assert.Equal(new[] { GameTrophy.Kill50 }, data.Trophies);

        player.transform.position = new Vector3(-20, 0, 0);
        Run(0.5f);
        player.SetDamages(1000);
        Run(1.4f);
        Assert.True(player.IsDead);
        // Moving the dead player away does not change where it respawns: back at the checkpoint
        // with full power, shield and status bars, and no game over window.
        player.transform.position = new Vector3(5, 0, 5);
        Run(0.2f);
        Assert.False(Shown("GameOverWindow"));
        Assert.Equal((new Vector3(-20, 0, 0), 100, 100), (player.transform.position, player.power, player.shield));
        var status = Find<UIPlayerStatus>();
        Assert.Equal((1f, 1f), (Field<Image>(status, "_powerValue").fillAmount, Field<Image>(status, "_shieldValue").fillAmount));

        player.transform.position = new Vector3(0, 0, 48);
        Pad(1, InputControlType.LeftStickY, 1, 3);
        Assert.Equal("1", Find<UIEndLevel>("WinWindow").nbDeath.text);
        // Finishing keeps the higher values set earlier, next level 5 and high score 9999, adds
        // the 10 kills to 40 for 50, and counts and saves the one death.
        Assert.Equal((5, 9999, 50, 1), (data.NextAvailableLevel, data.HighScore, data.TotalKills, data.NbDeaths));
        Assert.Contains("NbDeaths\\\":1", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")));
        Assert.Equal(new[] { GameTrophy.Kill50, GameTrophy.FinishALevel }, data.Trophies);
        Click("Restart");
        Run(1.2f);
        // Finishing once more without dying adds FinishALevelWODie after the trophies already
        // held, none repeated.
        Pad(1, InputControlType.LeftStickY, 1, 7);
        Assert.Equal(new[] { GameTrophy.Kill50, GameTrophy.FinishALevel, GameTrophy.FinishALevelWODie }, data.Trophies);
    }

    [Fact]
    public void Rule_CheatCodeWrongKeyRestartsAndDestroyAfterUnlock()
    {
        int runs = 0;
        CheatCode Code(bool destroy)
        {
            var c = new GameObject("Cheat").AddComponent<CheatCode>();
            c.Code = new[] { "A", "B" };
            c.SuccessCallback = () => runs++;
            c.DestroyAfterUnlock = destroy;
            return c;
        }
        var keep = Code(false);
        // A then A breaks the code, and the second A is not taken as a fresh start, or the B after
        // it would complete it; the later B also does nothing.
        foreach (var k in new[] { KeyCode.A, KeyCode.A, KeyCode.B, KeyCode.B }) Key(k);
        Assert.Equal(0, runs);
        Key(KeyCode.A); Key(KeyCode.B);
        Assert.Equal(1, runs);
        Key(KeyCode.A); Key(KeyCode.B);
        Assert.Equal(2, runs);
        UnityEngine.Object.Destroy(keep);

        var once = Code(true);
        Key(KeyCode.A); Key(KeyCode.B);
        Assert.Equal(3, runs);
        // With DestroyAfterUnlock the component is destroyed on success, so Unity's null check is
        // true and later keys run nothing.
        Assert.True(once == null);
        Key(KeyCode.A); Key(KeyCode.B);
        Assert.Equal(3, runs);
    }

    [Fact]
    public void Rule_TimeCounterShowsElapsedOrTimeLeftAndCompletesOnce()
    {
        TimeCounter Clock()
        {
            var go = new GameObject("Clock", typeof(RectTransform), typeof(Text));
            return go.AddComponent<TimeCounter>();
        }
        var elapsed = Clock();
        var attack = Clock();
        Scenes.Set(attack, "_maxTime", 70f);
        attack.TimeAttackMode = true;
        int completed = 0;
        attack.TimerCompleted += (s, e) => completed++;
        elapsed.TimerCompleted += (s, e) => completed += 100;
        // At 65.5 s the elapsed clock shows 01:05 and the attack clock 00:04 (70 − 65.5 = 4.5,
        // whole seconds only); neither has completed.
        Run(65.5f);
        Assert.Equal("01:05", elapsed.GetComponent<Text>().text);
        Assert.Equal("00:04", attack.GetComponent<Text>().text);
        Assert.Equal(0, completed);
        // At 70.5 s the attack clock completes once; the elapsed clock never does, or the count
        // would jump by 100.
        Run(5);
        Assert.Equal(1, completed);
        Run(2);
        Assert.Equal(1, completed);
        // At 72.5 s the time-left display stays at 00:00, while GetTime still gives the elapsed
        // 01:12.
        Assert.Equal("00:00", attack.GetComponent<Text>().text);
        Assert.Equal("01:12", attack.GetTime());
    }
}
