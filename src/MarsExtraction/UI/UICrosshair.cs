/*
 * Carries per-player crosshair changes over the messenger and applies them to one player's
 * crosshair Image. WeaponCrosshairMessage holds a sprite, a color and a target player index.
 * UICrosshair subscribes in Awake, unsubscribes in OnDestroy, and copies sprite and color only
 * when the message's index matches its own PlayerIndex. SetEnabled switches the Image and a flag,
 * and SetVisible, which the message displayer calls, toggles the GameObject only while that flag
 * is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MarsExtraction.UI
{
    public class WeaponCrosshairMessage : BasicMessage
    {
        public WeaponCrosshairMessage()
            : base()
        {
            // Defaults are no sprite, white and player 0 until Set is called.
            Set(null, Color.white, 0);
        }

        public Sprite Sprite { get; private set; }
        public Color Color { get; private set; }
        public int PlayerIndex { get; private set; }

        public void Set(Sprite sprite, Color color, int playerIndex)
        {
            Sprite = sprite;
            Color = color;
            PlayerIndex = playerIndex;
        }
    }

    public sealed class UICrosshair : UIMultiplayerBehaviour
    {
        private Image _crosshair = null;        

        public bool UICrossHairEnabled { get; set; }

        private void Awake()
        {
            _crosshair = (Image)GetComponent(typeof(Image));
            Messenger.Register("player.crosshair.changed", ChangeCrosshair);
        }

        private void Start()
        {
            // If VR mode is enabled, we disable the UI crosshair.
            if (GameVRSettings.VRModeEnabled())
            {
                SetEnabled(false);
            }
        }

        private void OnDestroy()
        {
            Messenger.Unregister("player.crosshair.changed", ChangeCrosshair);
        }

        public void SetEnabled(bool enabled)
        {
            UICrossHairEnabled = enabled;
            _crosshair.enabled = enabled;
        }

        public void SetVisible(bool visible)
        {
            // The flag starts false, so this does nothing until SetEnabled(true) has been called;
            // in VR mode Start sets it to false.
            if (UICrossHairEnabled)
                gameObject.SetActive(visible);
        }

        private void ChangeCrosshair(BasicMessage m)
        {
            var message = (WeaponCrosshairMessage)m;

            if (message.PlayerIndex == PlayerIndex)
            {
                _crosshair.sprite = message.Sprite;
                _crosshair.color = message.Color;
            }
        }
    }
}
