/*
 * Tutorial stage that introduces enemies one at a time. Start hides each child of
 * _enemiesTransform and subscribes to its EnemyDead event. After two intro messages, StartShowTips
 * calls OnEnemyDead with a null sender to begin at index 0. Each step shows the message for _index
 * and then activates that enemy; its death advances _index. When every enemy is gone, a closing
 * message plays and the stage ends.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MarsExtraction.Tutorial
{
    public sealed class EnemyScenario : TutorialScenario
    {
        #region Fields

        int _index = 0;
        int _count = 0;
        Enemy[] _enemies;
        string[] _messages;

        [SerializeField]
        [Header("Enemies")]
        private Transform _enemiesTransform;

        #endregion Fields

        #region MonoBehaviour

        protected override void Start()
        {
            if (!m_started)
            {
                base.Start();

                // Message i goes with enemy i, so at most three enemies are supported.
                _messages = new string[] { "tutorial.ennemies.message2", "tutorial.ennemies.message3", "tutorial.ennemies.message4" };

                _count = _enemiesTransform.childCount;

                // With more enemies than messages the stage ends at once, without setup.
                if (_count > _messages.Length)
                {
                    Debug.LogError("To much enemies");
                    EndTutorial();
                    return;
                }

                _enemies = new Enemy[_count];

                for (int i = 0; i < _count; i++)
                {
                    _enemies[i] = (Enemy)_enemiesTransform.GetChild(i).GetComponent(typeof(Enemy));
                    _enemies[i].gameObject.SetActive(false);
                    _enemies[i].EnemyDead += OnEnemyDead;
                }
            }
        }

        #endregion MonoBehaviour

        #region Methods

        public override void BeginTutorial()
        {
            // Start is called directly so that the enemy setup exists before the tips run, even if
            // Unity has not called it yet.
            Start();

            base.BeginTutorial();

            StartCoroutine(StartShowTips());
        }

        void OnEnemyDead(object sender, EventArgs e)
        {
            // A null sender is the start signal and resets to the first enemy. A real death
            // unsubscribes from that enemy and moves on to the next.
            if (sender != null)
            {
                Enemy enemy = sender as Enemy;

                if(enemy)
                {
                    enemy.EnemyDead -= OnEnemyDead;
                }

                ++_index;
            }
            else
            {
                _index = 0;
            }

            // If the tutorial is not ended, continue
            if (_index < _count)
            {
                StartCoroutine(ShowNextEnemy());
            }
            else
            {
                StartCoroutine(StartShowEnd());
            }
        }

        // Called to show the enemy
        void ShowNext()
        {
            _enemies[_index].gameObject.SetActive(true);
        }

        IEnumerator StartShowTips()
        {
            ShowMessage("tutorial.ennemies.message0", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowMessage("tutorial.ennemies.message1", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForEndOfFrame();

            OnEnemyDead(null, EventArgs.Empty);
        }

        IEnumerator ShowNextEnemy()
        {
            // The success sound plays only after a kill, so it is skipped before the first enemy.
            if (_index > 0)
            {
                PlayStatusSound(true);
            }

            ShowMessage(_messages[_index], 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowNext();
        }

        IEnumerator StartShowEnd()
        {
            ShowMessage("tutorial.ennemies.message5", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            EndTutorial();
        }
        #endregion Methods
    }
}
