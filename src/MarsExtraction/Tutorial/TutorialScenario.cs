using System;
using UnityEngine;

namespace MarsExtraction.Tutorial
{
    /// <summary>
    /// One tutorial stage: TutorialManager begins it, and EndTutorial hands over to the next one.
    /// </summary>
    public class TutorialScenario : MonoBehaviour
    {
        /// <summary>
        /// Index of this scenario in TutorialManager's array.
        /// </summary>
        [SerializeField]
        private int _id;
        [SerializeField, Header("Audio")]
        private AudioClip _successSound;
        [SerializeField]
        private AudioClip _failureSound;

        protected Player m_player;
        protected bool m_started;
        /// <summary>
        /// Set by ShowMessage, cleared when an actor message is done ("player.message.done").
        /// </summary>
        protected bool m_waitForMessage;

        public event Action<int> ScenarioCompleted;

        private void Awake()
        {
            Messenger.Register("player.message.done", OnMessageDone);
        }

        private void OnDestroy()
        {
            Messenger.Unregister("player.message.done", OnMessageDone);
        }

        protected virtual void Start()
        {
            m_player = FindObjectOfType<Player>();
            m_started = true;
        }

        /// <summary>
        /// May come before Unity's Start, which then runs first.
        /// </summary>
        public virtual void BeginTutorial()
        {
            if (!m_started)
            {
                Start();
            }
        }

        protected void EndTutorial()
        {
            if (ScenarioCompleted != null)
            {
                ScenarioCompleted(_id);
            }
        }

        protected void ShowMessage(string message, float duration)
        {
            m_waitForMessage = true;
            m_player.ShowMessage(message, true, duration);
        }

        protected void PlayStatusSound(bool success)
        {
            m_player.PlaySound(success ? _successSound : _failureSound);
        }

        private void OnMessageDone(BasicMessage m)
        {
            m_waitForMessage = false;
        }
    }
}
