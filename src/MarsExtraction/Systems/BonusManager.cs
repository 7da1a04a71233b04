/*
 * Scene-wide spawner for pickups. The latest instance to run Awake becomes current, and each
 * method instantiates a prefab at the given position with no rotation.
 */
using UnityEngine;

namespace MarsExtraction.Systems
{
    public sealed class BonusManager : MonoBehaviour
    {
        // Prefabs.
        [SerializeField]
        public GameObject _power;
        [SerializeField]
        public GameObject _shield;
        [SerializeField]
        private GameObject _key;
        [SerializeField]
        private GameObject[] _weapons;
        [SerializeField]
        private GameObject[] _ammos;

        public static BonusManager current = null;

        private void Awake()
        {
            current = this;
        }

        public void SpawnKey(ref Vector3 position, int id)
        {
            var key = (GameObject)Instantiate(_key, position, Quaternion.identity);
            var bonus = (Bonus)key.GetComponent(typeof(Bonus));
            bonus.value = id;
        }

        public void SpawnBonus(ref Vector3 position, Bonus.BonusType type)
        {
            // Power picks _power; any other type picks _shield.
            Instantiate(type == Bonus.BonusType.Power ? _power : _shield, position, Quaternion.identity);
        }

        public void SpawnWeapon(ref Vector3 position)
        {
            // Random.Range with ints excludes its upper bound, so every entry can be picked; an
            // empty array makes the index out of range.
            Instantiate(_weapons[Random.Range(0, _weapons.Length)], position, Quaternion.identity);
        }

        public void SpawnAmmos(ref Vector3 position)
        {
            Instantiate(_ammos[Random.Range(0, _ammos.Length)], position, Quaternion.identity);
        }
    }
}
