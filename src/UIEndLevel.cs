/*
 * End-of-level window that fills in kills, deaths and time and, on a win, a rank and a score. The
 * isGameOver flag chooses whether it listens for "player.dead" or "player.win". The handler fills
 * the texts, saves the score to the player's PlayerStatsManager and opens the window, which pauses
 * time. It then plays a sound and selects the first button 1.5 s later on an unscaled timer. Menu
 * and Restart request a fade with "menu" or "restart".
 */
using Zennetix.Toolbox.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public sealed class UIEndLevel : UIBaseWindow
{
    public Text nbKills;
    public Text nbDeath;
    public Text totalTime;
    public Text rank;
    public Text score;
    public AudioClip endSound;
    public bool isGameOver;

    protected override void Awake()
    {
        base.Awake();
        // isGameOver is read here and again in OnDestroy, so it must keep its value in between for
        // the same message name to be unregistered.
        Messenger.Register("player." + ((isGameOver) ? "dead" : "win"), OnLevelEnd);
    }

    private void OnDestroy()
    {
        Messenger.Unregister("player." + ((isGameOver) ? "dead" : "win"), OnLevelEnd);
    }

    private void OnLevelEnd(BasicMessage m)
    {
        nbKills.text = Player.NumberKilled.ToString() + "/" + Player.NumberOfEnemies;
        nbDeath.text = Player.NumberOfDeath.ToString();

        // Looks for a TimeCounter on a parent first, then anywhere in the scene.
        var timeCounter = GetComponentInParent<TimeCounter>();

        if(timeCounter == null)
        {
            timeCounter = UnityEngine.Object.FindObjectOfType<TimeCounter>();
        }

        totalTime.text = timeCounter.GetElaspsedTime();

        if (!isGameOver)
        {
            float killRatio = (float)Player.NumberKilled / (float)Player.NumberOfEnemies;

            // Thresholds are strict: 6 kills out of 8 is 0.75, which gives C, not B.
            if (killRatio == 1)
                rank.text = "A";
            else if (killRatio > 0.75f)
                rank.text = "B";
            else if (killRatio > 0.5f)
                rank.text = "C";
            else if (killRatio > 0.25f)
                rank.text = "D";
            else
                rank.text = "E";

            int finalScore = GetFinalScore(killRatio, timeCounter.GetMaxTime(), timeCounter.GetElapsedTime());
            //Save progress
            var player = GameObject.FindWithTag("Player");
            var stats = (PlayerStatsManager)player.GetComponent(typeof(PlayerStatsManager));
            stats.UpdateStats(finalScore);
            score.text = finalScore.ToString();
        }

        SetVisible(true);
        AudioSource.PlayClipAtPoint(endSound, transform.position);

        // A new SimpleTimer is added on each level end; it ignores time scale because SetVisible
        // has just set timeScale to 0.
        var timer = (SimpleTimer)gameObject.AddComponent(typeof(SimpleTimer));
        timer.Duration = 1.5f;
        timer.IgnoreTimeScale = true;
        timer.Completed += (s, e) =>
        {
            EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
        };

        timer.Begin();
    }

    public void Menu()
    {
        LevelManager.SetParam("Menu.Show", "New");
        Messenger.Notify("ui.fade.request", "menu");
    }

    public void Restart()
    {
        Messenger.Notify("ui.fade.request", "restart");
    }

    public static int GetFinalScore(float killRatio, float maxTime, float time)
    {
        // Example: maxTime 300, time 120, killRatio 0.5 gives 0.6 * 1.5 * 1000 = 900. Going over
        // maxTime gives no time part, so the score is 0.
        float timePart = Mathf.Max(0, (maxTime - time) / maxTime);
        // The factor 1 + killRatio runs from 1 to 2, so the score peaks at 2000 with every enemy
        // killed and almost no time used.
        float scorePart = timePart * (1 + killRatio) * 1000;

        return (int)Mathf.Abs(scorePart);
    }
}
