/*
 * Runs a timed two-step movement tutorial. BeginTutorial starts a coroutine that shows four
 * messages in turn and then sets the step to Translation. Update adds frame time while a step is
 * active. After _timeForChalenge seconds it plays the status sound, zeroes the timer and launches
 * the rotation coroutine, which holds the step at None while its own messages play. When the
 * Rotation step has also lasted that long, the step returns to None and EndTutorial is called.
 */
using UnityEngine;
using System.Collections;

namespace MarsExtraction.Tutorial
{
    public sealed class MovementScenario : TutorialScenario
    {
        /// <summary>
        /// None pauses the timer in Update; Translation and Rotation each count time toward
        /// _timeForChalenge.
        /// </summary>
        public enum MovementStep
        {
            None,
            Translation,
            Rotation
        }

        // private fields
        private float _elapsedTime;
        /// <summary>
        /// Seconds each active step must last; both steps share it and _elapsedTime, which is
        /// zeroed when a step completes.
        /// </summary>
        private float _timeForChalenge = 5f;

        // private fields
        private MovementStep _step = MovementStep.None;

        public override void BeginTutorial()
        {
            base.BeginTutorial();
            StartCoroutine(StartTranslationStep());
        }

        void Update()
        {
            if (_step == MovementStep.Translation)
            {
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime >= _timeForChalenge)
                {
                    _elapsedTime = 0f;
                    PlayStatusSound(true);
                    // StartCoroutine runs StartRotationStep up to its first yield right away, so
                    // _step is already None when this Update returns and the completion cannot
                    // fire again next frame.
                    StartCoroutine( StartRotationStep());
                }
            }
            else if (_step == MovementStep.Rotation) {            
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime >= _timeForChalenge)
                {
                    _elapsedTime = 0f;
                    PlayStatusSound(true);
                    _step = MovementStep.None;
                    this.EndTutorial();
                }
            }
        }

        /// <summary>
        /// Shows the message for 2.5 seconds and arms the step at once, so the step's time starts
        /// counting while that message is still shown.
        /// </summary>
        private void NextStep(string message, MovementStep step)
        {
            this.ShowMessage(message, 2.5f);
            _step = step;
        }

        private IEnumerator StartTranslationStep()
        {
            _step = MovementStep.None;

            this.ShowMessage("tutorial.movements.message0", 2f);
            // The inherited m_waitForMessage flag is polled every half second, so each message can
            // add up to 0.5 s of slack before the next one appears.
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message1", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message2", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message3", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.NextStep("tutorial.movements.message4", MovementStep.Translation);
        }

        private IEnumerator StartRotationStep()
        {
            _step = MovementStep.None;
            this.ShowMessage("tutorial.movements.message5", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message6", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message7", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.movements.message8", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.NextStep("tutorial.movements.message4", MovementStep.Rotation);
        }
    }
}
