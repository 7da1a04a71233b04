/*
 * Final tutorial stage that shows a closing message after a 1.5 s delay and keeps its canvas's
 * forward pointing from the player toward the canvas. It completes the level once the player has
 * spent enough time inside its trigger.
 */
using UnityEngine;
using System.Collections;

namespace MarsExtraction.Tutorial
{
    public sealed class EndScenario : TutorialScenario
    {
        private RectTransform _canvas;
        private float _elapsedTime = 0f;
        private float _waitTime = 0.4f;

        protected override void Start()
        {
            if (!m_started)
            {
                base.Start();

                // GetComponentInChildren also checks this object itself, so this is the first
                // RectTransform found here or below.
                _canvas = (RectTransform)GetComponentInChildren(typeof(RectTransform));
            }
        }

        // Update is called once per frame
        void Update()
        {
            _canvas.rotation = Quaternion.LookRotation(_canvas.position - m_player.transform.position);
        }

        void OnTriggerStay(Collider other)
        {
            // An _elapsedTime of -1 marks completion and stops further counting. Time adds up over
            // every stay and is not reset on leaving, so with _waitTime at 0.4 the level completes
            // once 0.4 s of unscaled time has been spent inside.
            if (other.tag == "Player" && _elapsedTime > -1f)
            {
                _elapsedTime += Time.unscaledDeltaTime;

                if (_elapsedTime >= _waitTime)
                {
                    _elapsedTime = -1f;
                    _canvas.gameObject.SetActive(false);
                    m_player.SetLevelCompleted();
                }
            }
        }

        public override void BeginTutorial()
        {
            base.BeginTutorial();
            StartCoroutine(ShowEndMessage());
        }

        IEnumerator ShowEndMessage()
        {
            yield return new WaitForSeconds(1.5f);

            ShowMessage("tutorial.end.message0", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
