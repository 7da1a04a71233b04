/*
 * Tutorial stage in which the player must fly through the child FlyingRing objects in their
 * hierarchy order. Start points every ring's Target at the player. Validate checks each ring
 * passed against _index, the next ring expected, and shows enterMessage or errorMessage with the
 * matching sound. When _index reaches the ring count, the closing message plays and the stage
 * ends.
 */
using MarsExtraction.Tutorial.Objects;
using System;
using System.Collections;
using UnityEngine;

namespace MarsExtraction.Tutorial
{
    public sealed class FlyingRingScenario : TutorialScenario
    {
        #region Fields

        int _index = 0;
        FlyingRing[] _rings;

        [Header("Misc")]
        public string enterMessage = string.Empty;
        public string errorMessage = string.Empty;

        #endregion Fields

        #region MonoBehaviour

        protected override void Start()
        {
            if (!m_started)
            {
                base.Start();

                _rings = GetComponentsInChildren<FlyingRing>();
                for (int i = 0, j = _rings.Length; i < j; ++i)
                {
                    _rings[i].Target = m_player.transform;
                }
            }
        }

        #endregion MonoBehaviour

        #region Methods

        public override void BeginTutorial()
        {
            base.BeginTutorial();

            StartCoroutine(ShowStartMessages());
        }

        private IEnumerator ShowStartMessages()
        {
            ShowMessage("tutorial.fly.message0", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            ShowMessage("tutorial.fly.message1", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // The last start message is not waited on, because nothing follows it.
            ShowMessage("tutorial.fly.message2", 2f);
        }

        private IEnumerator ShowEndMessages()
        {
            ShowMessage("tutorial.fly.message3", 2f);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            EndTutorial();
        }

        public bool Validate(FlyingRing ring)
        {
            bool valid = false;
            int ind = Array.IndexOf(_rings, ring);

            // Rings count only in order. With rings A, B and C, passing B first gives index 1,
            // which is not 0, so it counts as an error. A ring outside the array gives -1 and
            // never matches.
            if (ind == _index)
            {
                ++_index;
                valid = true;
            }
            
            ShowMessage(valid? enterMessage : errorMessage, 2.5f);
            PlayStatusSound(valid);

            if (_index == _rings.Length)
            {
                StartCoroutine(ShowEndMessages());
            }

            return valid;
        }

        #endregion Methods
    }
}
