/*
 * Shows translated on-screen messages for one player, either as a plain text box or as an actor
 * message typed out next to an icon. The messenger handler filters by player and hands the text to
 * the public ShowMessage, which also hides the crosshair. Plain messages hide after their duration
 * through Invoke. Actor messages hide their duration after the typewriter completes, then notify
 * "player.message.done". The crosshair comes back only when both containers are inactive.
 * EnsureInitialized runs from Start and from ShowMessage, so a message that arrives before Start
 * still finds the crosshair and the default icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MarsExtraction.UI
{
    public sealed class UIMessageDisplayer : UIMultiplayerBehaviour
    {
        bool _initialized;
        DisplayMessage _message;
        Sprite _defautActorImage;
        UICrosshair _uiCrosshair; 

        [Header("Standard messages")]
        public Text messageText;
        public GameObject messageContainer;

        [Header("Actor messages")]
        public GameObject actorContainer;
        public Image actorIcon;
        public Text actorMessage;
        public TypeWritterEffect actorTWEffect;
        float _actorMessageTime = 1.5f;

        private void Awake()
        {
            // Typing starts only when ShowMessage calls Begin.
            actorTWEffect.autoStart = false;
            Messenger.Register("ui.message.show", ShowMessage);
        }

        private void Start()
        {
            EnsureInitialized();
        }

        private void OnDestroy()
        {
            Messenger.Unregister("ui.message.show", ShowMessage);
        }

        private void EnsureInitialized()
        {
            if (!_initialized)
            {
                // Searches the parent and all its children, so a crosshair on a sibling object is
                // found.
                _uiCrosshair = (UICrosshair)transform.parent.GetComponentInChildren(typeof(UICrosshair));
                _defautActorImage = actorIcon.sprite;
                // The guard keeps this handler from being added twice.
                actorTWEffect.Completed += OnTypeWritterCompleted;
                _initialized = true;
            }
        }

        void ShowMessage(BasicMessage m)
        {
            // If string is formated message_index but only if multiplayer.
            var message = m.Message;
            int index = -1;
            // Example with PlayerIndex 1: "intro_1" shows key "intro", "intro_0" is dropped, and
            // "intro_x" still shows "intro" because an index that does not parse is not checked.
            var split = m.Message.Split('_');

            if(split.Length == 2)
            {
                if(int.TryParse(split[1], out index))
                {
                    // The message wasn't for this player.
                    if(index != PlayerIndex)
                    {
                        return;
                    }
                }

                message = split[0];
            }

            _message = (DisplayMessage)m;

            // A second filter, on the player index carried by the message itself.
            if (_message.PlayerIndex == PlayerIndex)
            {
                ShowMessage(Translation.Get(message), _message.Duration, _message.IsActor, _message.ActorIcon);
            }
        }

        public void ShowMessage(string message, float time, bool isActor, Sprite icon)
        {
            EnsureInitialized();

            if (isActor)
            {
                _actorMessageTime = time;
                actorIcon.sprite = icon;

                if (actorIcon.sprite == null)
                {
                    // Falls back to the icon set in the scene, cached in EnsureInitialized.
                    actorIcon.sprite = _defautActorImage;
                }

                // Reset
                actorMessage.text = string.Empty;
                // A pending hide from an earlier actor message would otherwise close this one
                // early.
                CancelInvoke("HideActorMessage");

                actorTWEffect.Begin(message);
                actorContainer.SetActive(true);

            }
            else
            {
                messageText.text = message;
                messageContainer.SetActive(true);

                // Plain messages hide after time seconds; a new message cancels the earlier pending
                // hide.
                CancelInvoke("HideMessage");
                Invoke("HideMessage", time);
            }

            _uiCrosshair.SetVisible(false);
        }

        void OnTypeWritterCompleted(object sender, System.EventArgs e)
        {
            // The actor message's duration counts from the moment typing finishes.
            Invoke("HideActorMessage", _actorMessageTime);
        }

        // Hides the message after a time.
        void HideMessage()
        {
            messageContainer.SetActive(false);

            if (!actorContainer.activeSelf)
            {
                _uiCrosshair.SetVisible(true);
            }
        }

        void HideActorMessage()
        {
            actorContainer.SetActive(false);

            if (!messageContainer.activeSelf)
            {
                _uiCrosshair.SetVisible(true);
            }

            Messenger.Notify("player.message.done");
        }
    }
}
