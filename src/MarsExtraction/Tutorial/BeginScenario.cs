/*
 * Opening tutorial stage: with shooting disabled, it shows four messages one after another and
 * then ends the stage. After each message it checks m_waitForMessage every half second until the
 * flag clears.
 */
using UnityEngine;
using System.Collections;

namespace MarsExtraction.Tutorial
{
    public sealed class BeginScenario : TutorialScenario
    {
        public override void BeginTutorial()
        {
            base.BeginTutorial();
            StartCoroutine(StartShowTexts());
        }

        IEnumerator StartShowTexts()
        {
            m_player.CanShoot = false;

            ShowMessage("tutorial.begin.message0", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowMessage("tutorial.begin.message1", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowMessage("tutorial.begin.message2", 1f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowMessage("tutorial.begin.message3", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // The stage ends only after the last message has finished.
            EndTutorial();
        }
    }
}
