/*
 * Weapon pickup that adds a WeaponType to the shared Bonus behaviour and keeps its child canvas
 * turned toward the player around the vertical axis only. Start looks up the player and the canvas
 * once. Update then turns the canvas every frame, but only when both were found.
 */
using UnityEngine;

namespace MarsExtraction.Systems.Weapons
{
    public sealed class BonusWeapon : Bonus
    {
        #region Fields

        [SerializeField]
        [Header("Weapon Attributes")]
        private WeaponType _weaponType;

        private Transform _playerTransform;
        private Transform _canvasTransform;

        private Vector3 _rotation;

        bool _updateRotation = false;

        #endregion Fields

        #region Properties

        public WeaponType WeaponType
        {
            get { return _weaponType; }
        }

        #endregion Properties

        #region MonoBehaviour

        void Start()
        {
            Player player = FindObjectOfType<Player>();

            if(player != null)
            {
                _playerTransform = (Transform)player.GetComponent(typeof(Transform));
                
                Canvas canvas = (Canvas)GetComponentInChildren(typeof(Canvas));

                if(canvas != null)
                {
                    _canvasTransform = (Transform)canvas.GetComponent(typeof(Transform));
                }
            }

            // Rotation runs only when both transforms exist, so a scene without a player or a
            // bonus without a canvas skips it safely in Update.
            _updateRotation = _playerTransform != null && _canvasTransform != null;
        }

        protected override void Update()
        {
            base.Update();

            if(_updateRotation)

            {
                _rotation = Quaternion.LookRotation(_canvasTransform.position - _playerTransform.position).eulerAngles;
                // Dropping pitch and roll keeps the canvas upright; for a player below the canvas,
                // only the yaw toward it remains.
                _rotation.x = 0f;
                _rotation.z = 0f;
                _canvasTransform.rotation = Quaternion.Euler(_rotation);
            }
        }

        #endregion MonoBehaviour
    }
}
