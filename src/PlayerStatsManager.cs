/*
 * Keeps lifetime player statistics and trophies in one static PlayerData shared by every instance
 * and read once from PlayerPrefs as JSON. Each instance counts the time since it woke and listens
 * to kill changes to award kill trophies. UpdateStats adds the session's time, deaths and kills to
 * the totals, awards the finish trophies, advances NextAvailableLevel and stores the JSON string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class GameTrophy
{
    public const ushort Kill15 = 1;
    public const ushort FinishALevel = 2;
    public const ushort Kill50 = 16;
    public const ushort FinishALevelWODie = 17;
    public const ushort Kill250 = 256;
}

/// <summary>
/// Handle the global player stats.
/// </summary>
public class PlayerStatsManager : MonoBehaviour
{
    /// <summary>
    /// Represents the player Data.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public int TotalKills;
        public int NbDeaths;
        public ulong TotalTime;
        public int HighScore;
        public int NbSessions;
        public List<ushort> Trophies;
        public int NextAvailableLevel;
        public string Version = string.Empty;

        public PlayerData()
        {
            this.Reset();
        }

        public void Reset()
        {
            TotalTime = 0;
            TotalKills = 0;
            NbDeaths = 0;
            HighScore = 0;
            NbSessions = 0;
            Trophies = new List<ushort>();
            NextAvailableLevel = 0;
            Version = string.Empty;
        }
    }

    private const string PlayerStatsSaveKey = "me.player.stats";

    private static PlayerData _data = new PlayerData();
    private static bool _loaded = false;
    private float _elapsedTime = 0f;

    public int NextAvailableLevel
    {
        get { return _data.NextAvailableLevel; }
        internal set { _data.NextAvailableLevel = value; }
    }

    void Awake()
    {
        // Because _loaded is static, only the first instance in a run reads the save, and later
        // instances reuse the data already in memory.
        if (!_loaded)
        {
            string save = PlayerPrefs.GetString(PlayerStatsSaveKey, string.Empty);

            // Fields missing from the JSON keep the values Reset gave them in the constructor.
            if (save != string.Empty)
                JsonUtility.FromJsonOverwrite(save, _data);

            _data.Version = GamePrefs.Version;
            _loaded = true;
        }
    }

    void Start()
    {
        Player.NbKilledChanged += OnNbKilledChanged;
    }

    void OnDestroy()
    {
        Player.NbKilledChanged -= OnNbKilledChanged;
    }

    void Update()
    {
        _elapsedTime += Time.deltaTime;
    }

    void OnNbKilledChanged(int kill)
    {
        // The argument is added to the stored total, so with 10 stored kills an argument of 5
        // gives 15 and unlocks Kill15. Only exact matches count, so a total that jumps past a
        // threshold awards nothing.
        kill = _data.TotalKills + kill;

        if (kill == 250)
            UnlockTrophy(GameTrophy.Kill250);
        else if (kill == 50)
            UnlockTrophy(GameTrophy.Kill50);
        else if (kill == 15)
            UnlockTrophy(GameTrophy.Kill15);
    }

    /// <summary>
    /// Update the high score if the provided value is more than the old one.
    /// </summary>
    /// <param name="score">A score.</param>
    public void SetHighScore(int score, string extraData)
    {
        if (_data.HighScore < score)
            _data.HighScore = score;
    }

    public void UnlockTrophy(ushort id)
    {
        // Duplicates are ignored, so unlocking the same trophy twice has no effect.
        if (!_data.Trophies.Contains(id))
            _data.Trophies.Add(id);
    }

    public void UpdateStats(int score)
    {
        // The cast drops the fractional part, so 12.9 seconds adds 12.
        _data.TotalTime += (ulong)_elapsedTime;
        _data.NbDeaths += Player.NumberOfDeath;
        _data.NbSessions++;
        _data.TotalKills += Player.NumberKilled;

        SetHighScore(score, score.ToString());
        UnlockTrophy(GameTrophy.FinishALevel);

        // No Death.
        if (Player.NumberOfDeath == 0)
            UnlockTrophy(GameTrophy.FinishALevelWODie);

        if (LevelManager.IsLevel())
        {
            int levelId = LevelManager.GetLevelId();
            // Max keeps progress from going backwards on a replay. For example, finishing level 2
            // with NextAvailableLevel 5 leaves it at 5.
            _data.NextAvailableLevel = Mathf.Max(levelId + 1, _data.NextAvailableLevel);
        }

		string s = JsonUtility.ToJson(_data);
        PlayerPrefs.SetString(PlayerStatsSaveKey, s);
    }
}
