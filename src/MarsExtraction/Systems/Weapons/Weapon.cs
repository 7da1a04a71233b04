/*
 * A player weapon that fires through its BulletSystem and reports ammo, energy and crosshair state
 * to the UI over Messenger. Awake wires up the bullet pool, the shoot points and the owning
 * player, and Start caches the crosshair's look. Shoot, AddAmmo and the per-frame energy check all
 * lead into UpdateUI. UpdateUI stays silent unless Select(true) has marked the weapon as selected.
 */
using UnityEngine;
using MarsExtraction.UI;

namespace MarsExtraction.Systems.Weapons
{
    public class Weapon : MonoBehaviour
    {
        #region Fields

        protected BulletSystem m_bulletSystem;
        protected Transform[] m_shootPoints;
        protected Player m_player;
        protected bool m_selected = false;

        [SerializeField]
        protected int m_id;
        [SerializeField]
        protected string m_name = "Weapon";
        [SerializeField]
        protected GameObject m_crosshair;
        [SerializeField]
        protected int m_nbAmmos;
        [SerializeField]
        protected int m_nbMaxAmmos;
        [SerializeField]
        protected Sprite m_icon;
        [SerializeField]
        protected WeaponType m_weaponType;

        private WeaponChangedMessage m_weaponMessage = new WeaponChangedMessage();
        private WeaponCrosshairMessage m_weaponCrosshairMessage = new WeaponCrosshairMessage();

        #endregion Fields

        #region Properties

        public int Id
        {
            get { return m_id; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public WeaponType WeaponType
        {
            get { return m_weaponType; }
        }

        #endregion Properties

        #region MonoBehaviour

        void Awake()
        {
            // The id is the object name's prefix before the first underscore: "3_Laser(Clone)"
            // gives 3. A name without a numeric prefix keeps the serialized m_id.
            string[] attributes = name.Split('_');
            int id;

            if(attributes.Length > 0 && int.TryParse(attributes[0], out id))
            {
                m_id = id;
            }

            m_bulletSystem = GetComponent<BulletSystem>();

            // Every other member uses the bullet system, so without one the whole GameObject is
            // destroyed before the rest of the setup runs.
            if(m_bulletSystem == null)
            {
                Debug.LogWarning("No bullet system was found.");
                Destroy(gameObject);
                return;
            }

            int shootPointCount;
            SpawnPoint[] spawnPoints = GetComponentsInChildren<SpawnPoint>();

            shootPointCount = spawnPoints.Length;

            // Bullets leave from every SpawnPoint child; with none, the weapon's own transform
            // becomes the single shoot point.
            if (shootPointCount > 0)
            {
                m_shootPoints = new Transform[shootPointCount];

                for (int i = 0; i < shootPointCount; i++)
                {
                    m_shootPoints[i] = (Transform)spawnPoints[i].GetComponent(typeof(Transform));
                }
            }
            else
            {
                m_shootPoints = new Transform[] { transform };
            }

            m_player = FindObjectOfType<Player>();
            // The pool is named per player; for example, player index 1 gives "Lasers_Player_1".
            // Its size starts at the serialized ammo count.
            m_bulletSystem.PoolName = string.Format("Lasers_Player_{0}", m_player.PlayerIndex);

            m_bulletSystem.Size = m_nbAmmos;
        }

        void Start()
        {
            // Set crosshair sprite & color
            SpriteRenderer crosshairRenderer = (SpriteRenderer)m_crosshair.GetComponent(typeof(SpriteRenderer));
            // The sprite and color are stored once here and sent later, when the weapon is
            // selected.
            m_weaponCrosshairMessage.Set(crosshairRenderer.sprite, crosshairRenderer.color, m_player.PlayerIndex);        
        }

        void Update()
        {
            // While energy is being retrieved, the ammo message is sent again every frame so that
            // the changing energy value reaches the UI.
            if (m_bulletSystem.State == BulletSystem.WeaponState.RetrieveEnergy)
            {
                UpdateUI(false);
            }
        }

        #endregion MonoBehaviour

        #region Methods

        public void Shoot()
        {
            if (m_bulletSystem.Shoot(m_shootPoints))
            {
                UpdateUI();
            }
        }

        public void SetCrosshairVisible(bool isActive)
        {
            m_crosshair.SetActive(isActive);
        }

        public void ToggleCrosshairActive()
        {
            m_crosshair.SetActive(!m_crosshair.activeSelf);
        }

        public bool AddAmmo(BonusWeapon ammo)
        {
            // A pickup is accepted only when it carries this weapon's type and the pool size is
            // still below m_nbMaxAmmos. The bonus value then grows the pool.
            bool canAdd = ammo.WeaponType == m_weaponType && m_bulletSystem.Size < m_nbMaxAmmos;

            if(canAdd)
            {
                m_bulletSystem.Size += ammo.value;
                UpdateUI();
            }

            return canAdd;
        }

        protected void UpdateUI(bool weaponChanged = false)
        {
            if (!m_selected) return;

            // Set ammos UI
            m_weaponMessage.Set(m_name, m_bulletSystem.RemainingAmmos, m_nbMaxAmmos, m_bulletSystem.Energy / 100f, m_player.PlayerIndex, m_icon);
            // The event is "player.weaponChanged" or "player.ammoChanged". Energy is divided by
            // 100, so 75 is sent as 0.75.
            Messenger.Notify(string.Format("player.{0}Changed", (weaponChanged ? "weapon" : "ammo")), m_weaponMessage);

            if (weaponChanged)
            {   
                Messenger.Notify("player.crosshair.changed", m_weaponCrosshairMessage);
            }
        }

        public void Select(bool selected)
        {
            // The flag is set before UpdateUI runs, because UpdateUI returns early for weapons
            // that are not selected.
            m_selected = selected;

            if (m_selected)
            {
                UpdateUI(true);
            }

            if (!selected && m_crosshair.activeSelf)
            {
                m_crosshair.SetActive(false);
            }
        }

        #endregion Methods
    }
}
