using UnityEngine;
using UnityEngine.UI;
using MarsExtraction.Input;

namespace MarsExtraction.UI
{
    /// <summary>
    /// Weapon Changed Message
    /// </summary>
    public sealed class WeaponChangedMessage : BasicMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WeaponChangedMessage()
        {
            // Defaults to an empty name, zero ammo and maxima, index 0 and no icon, so a receiver
            // for player 0 would show an empty bar.
            Set(string.Empty, 0, 0, 0f, 0, null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Weapon Name</param>
        /// <param name="ammos">Player ammos</param>
        /// <param name="maxAmmos">Max ammos</param>
        /// <param name="energy">Weapon energy</param>
        /// <param name="playerIndex">Player Index</param>
        /// <param name="icon">Weapon icon</param>
        public WeaponChangedMessage(string name, int ammos, int maxAmmos, float energy, int playerIndex, Sprite icon)
        {
            Set(name, ammos, maxAmmos, energy, playerIndex, icon);
        }

        /// <summary>
        /// Gets the weapon icon
        /// </summary>
        public Sprite Icon
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the weapon name
        /// </summary>
        public string WeaponName
        {
            get;
            private set;
        }

        /// <summary>
        /// Player ammo count
        /// </summary>
        public int Ammos
        {
            get;
            private set;
        }

        /// <summary>
        /// Max ammo for a specific weapon
        /// </summary>
        public int MaxAmmos
        {
            get;
            private set;
        }

        /// <summary>
        /// Energy count (meaning limited ammo)
        /// </summary>
        public float Energy
        {
            get;
            private set;
        }

        /// <summary>
        /// The player index
        /// This value is used when it's a message
        /// and unused when it's an event
        /// </summary>
        public int PlayerIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets message values
        /// </summary>
        /// <param name="name">Weapon Name</param>
        /// <param name="ammos">Player ammos</param>
        /// <param name="maxAmmos">Max ammos</param>
        /// <param name="energy">Weapon energy</param>
        /// <param name="playerIndex">Player Index</param>
        /// <param name="icon">Weapon icon</param>
        public void Set(string name, int ammos, int maxAmmos, float energy, int playerIndex, Sprite icon)
        {
            WeaponName = name;
            Ammos = ammos;
            MaxAmmos = maxAmmos;
            Energy = energy;
            PlayerIndex = playerIndex;
            Icon = icon;
        }
    }

    /// <summary>
    /// Player Status (Power, Weapon, Shield, Energy, etc...
    /// </summary>
    public sealed class UIPlayerStatus : UIMultiplayerBehaviour
    {
        /// <summary>
        /// Holds the last power or shield message cast; it is overwritten on every call and read
        /// only within the same call.
        /// </summary>
        private IntegerMessage _playerMessage;

        [SerializeField, Header("Life")]
        private Image _powerValue;
        [SerializeField]
        private Image _shieldValue;
        [SerializeField, Header("Weapon")]
        private Text _weaponName;
        [SerializeField]
        private Image _weaponIcon;
        [SerializeField]
        private Image _weaponValue;

        // Core

        private void Awake()
        {
            Messenger.Register("player.power", UpdatePower);
            Messenger.Register("player.shield", UpdateShield);
            Messenger.Register("player.weaponChanged", UpdateWeapon);
            Messenger.Register("player.ammoChanged", UpdateAmmos);
        }

        private void Start()
        {
            RectTransform rect = null;

            // Workaround to display UI better in VR.
            if (GameVRSettings.VRModeEnabled())
            {
                // In VR the two bars' panels are turned 10 degrees in opposite directions, power
                // toward one side and weapon toward the other.
                rect = (RectTransform)_powerValue.GetComponentInParent(typeof(RectTransform));
                rect.localEulerAngles = new Vector3(0f, 10f, 0f);

                rect = (RectTransform)_weaponValue.GetComponentInParent(typeof(RectTransform));
                rect.localEulerAngles = new Vector3(0f, -10f, 0f);
            }
            else
            {
                // Workaround to place the UI correctly
                if (InputHelper.MustUseTouchControls)
                {
                    System.Action<Transform, Vector2> modify = (Transform mTransform, Vector2 anchor) =>
                     {
                         // Moves the grandparent-or-higher panel of each bar, not the bar itself,
                         // because the search starts from the parent.
                         rect = (RectTransform)mTransform.parent.GetComponentInParent(typeof(RectTransform));
                         rect.anchorMin = anchor;
                         rect.anchorMax = anchor;
                         var position = rect.localPosition;
                         // Drops the panel by one and a third of its height; for a height of 90
                         // the y position falls by 120.
                         position.y -= rect.rect.height + (rect.rect.height / 3f);
                         rect.localPosition = position;
                     };

                    modify(_powerValue.transform, new Vector2(0f, 1f));
                    modify(_weaponValue.transform, new Vector2(1f, 1f));
                }
            }
        }

        private void OnDestroy()
        {
            Messenger.Unregister("player.power", UpdatePower);
            Messenger.Unregister("player.shield", UpdateShield);
            Messenger.Unregister("player.weaponChanged", UpdateWeapon);
            Messenger.Unregister("player.ammoChanged", UpdateAmmos);
        }

        // Commands

        /// <summary>
        /// Update the power bar
        /// </summary>
        /// <param name="m">Message</param>
        private void UpdatePower(BasicMessage m)
        {
            // Throws InvalidCastException if a sender posts "player.power" with a plain
            // BasicMessage; the value carries the player index.
            _playerMessage = (IntegerMessage)m;

            if (_playerMessage.Value == PlayerIndex)
            {
                // Text is parsed as an integer percent: "75" gives 0.75. Non-numeric text throws
                // FormatException.
                float value = (int.Parse(m.Message) * 0.010f);
                FillImage(_powerValue, ref value);
            }
        }

        /// <summary>
        /// Update the shield bar
        /// </summary>
        /// <param name="m">Message</param>
        private void UpdateShield(BasicMessage m)
        {
            _playerMessage = (IntegerMessage)m;

            if (_playerMessage.Value == PlayerIndex)
            {
                // Same percent scaling as power: "40" fills 0.4 of the shield bar.
                float value = (int.Parse(m.Message) * 0.010f);
                FillImage(_shieldValue, ref value);
            }
        }

        /// <summary>
        /// Updates weapon icon when player change weapon
        /// </summary>
        /// <param name="m">Message</param>
        private void UpdateWeapon(BasicMessage m)
        {
            WeaponChangedMessage message = (WeaponChangedMessage)m;

            if (message.PlayerIndex != PlayerIndex)
            {
                return;
            }

            _weaponName.text = message.WeaponName;
            _weaponIcon.sprite = message.Icon;

            // Weapons with MaxAmmos of 0 use Energy directly as the fill. The inner MaxAmmos check
            // can never be reached, so the ratio branch runs only with a non-zero maximum: 15 of
            // 30 gives 0.5.
            float value = (message.MaxAmmos == 0) ? message.Energy : (message.MaxAmmos == 0) ? 1f : (message.Ammos / (float)message.MaxAmmos);
            FillImage(_weaponValue, ref value);
        }

        /// <summary>
        /// Update the bar when player pick up/shoot ammo
        /// </summary>
        /// <param name="m">Message</param>
        private void UpdateAmmos(BasicMessage m)
        {
            WeaponChangedMessage message = (WeaponChangedMessage)m;

            if (message.PlayerIndex != PlayerIndex)
            {
                return;
            }

            // Same rule as UpdateWeapon, but only the bar changes; name and icon stay as they
            // were.
            float value = (message.MaxAmmos == 0) ? message.Energy : (message.MaxAmmos == 0) ? 1f : (message.Ammos / (float)message.MaxAmmos);
            FillImage(_weaponValue, ref value);
        }

        private void FillImage(Image image, ref float value)
        {
            image.fillAmount = value;

            // Anything above 0.9 snaps to full, so 0.95 shows as 1. Image clamps fillAmount to
            // 0..1 before this check.
            if (image.fillAmount > 0.9f)
            {
                image.fillAmount = 1f;
            }
        }
    }
}
