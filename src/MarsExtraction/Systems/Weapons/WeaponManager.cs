/*
 * Keeps a store with one instance per weapon prefab, all created inactive under this object, plus
 * a list of the weapons the player currently owns. _activeWeaponIndex points into that list, and
 * -1 means none. Switching calls Weapon.Select on the old and the new weapon, then raises
 * WeaponChanged. Awake builds the store and Start fills the owned list; shooting, adding,
 * removing, cycling and ammo pickups all work on that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MarsExtraction.Systems.Weapons
{
    public class WeaponManager : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Every weapon that can ever be owned, in the same order as the prefab array.
        /// </summary>
        Weapon[] _weaponStore;
        int _weaponStoreCount;

        List<Weapon> _activeWeapons;

        /// <summary>
        /// A new int[1] holds the single id 0, so at Start only store weapons whose Id is 0 are
        /// owned.
        /// </summary>
        int[] _weaponOwnedIds = new int[1];
        int _activeWeaponIndex = -1;

        [SerializeField]
        AudioSource _audio;

        [SerializeField]
        AudioClip _changeWeaponSound;

        [SerializeField]
        GameObject[] _weaponPrefabs;

        #endregion Fields

        #region Events

        public System.Action<Weapon> WeaponChanged;

        #endregion Events

        #region Properties

        public Weapon[] Weapons
        {
            // Each read returns a new array, so changing it does not touch the owned list.
            get { return _activeWeapons.ToArray(); }
        }

        public Weapon[] WeaponStore
        {
            get { return _weaponStore; }
        }

        public Weapon ActiveWeapon
        {
            get
            {
                return _activeWeaponIndex > -1 ? _activeWeapons[_activeWeaponIndex] : null;
            }

            set
            {
                // A weapon that is not owned gives -1, and the assignment is ignored. Unlike
                // SetWeapon, this path plays no change sound.
                int index = _activeWeapons.IndexOf(value);

                if (index > -1)
                {
                    if (_activeWeaponIndex > -1)
                    {
                        _activeWeapons[_activeWeaponIndex].Select(false);
                    }

                    _activeWeaponIndex = index;
                    _activeWeapons[_activeWeaponIndex].Select(true);

                    NotifyChanged();
                }
            }
        }

        #endregion Properties

        #region MonoBehaviour

        // Use this for initialization
        void Awake()
        {
            Transform current = (Transform)GetComponent(typeof(Transform));
            Transform instanceTransform = null;

            GameObject instance = null;

            // Remove previous children
            for (int i = 0; i < current.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays the same while
                // this loop runs.
                Destroy(current.GetChild(i).gameObject);
            }

            _weaponStoreCount = _weaponPrefabs.Length;
            _weaponStore = new Weapon[_weaponStoreCount];

            for (int i = 0; i < _weaponStoreCount; i++)
            {
                // Each instance is created at the origin, then parented here and given the
                // prefab's local position and rotation, with unit scale.
                instance = Instantiate(_weaponPrefabs[i], Vector3.zero, Quaternion.identity) as GameObject;
                _weaponStore[i] = (Weapon)instance.GetComponent(typeof(Weapon));

                instanceTransform = (Transform)instance.GetComponent(typeof(Transform));
                instanceTransform.parent = current;
                instanceTransform.localPosition = _weaponPrefabs[i].transform.localPosition;
                instanceTransform.localRotation = _weaponPrefabs[i].transform.localRotation;
                instanceTransform.localScale = Vector3.one;

                // Store weapons stay inactive until Start or AddWeapon gives them to the player.
                instance.SetActive(false);
            }

            _weaponPrefabs = null;
        }

        void Start()
        {
            if (_audio == null)
            {
                _audio = gameObject.AddComponent<AudioSource>();
            }
            
            // The owned list exists only from this point, so the members that use it rely on Start
            // having run first.
            _activeWeapons = new List<Weapon>(_weaponStoreCount);

            for (int i = 0; i < _weaponStoreCount; ++i)
            {
                if(System.Array.IndexOf(_weaponOwnedIds, _weaponStore[i].Id) > -1)
                {
                    _weaponStore[i].gameObject.SetActive(true);
                    _activeWeapons.Add(_weaponStore[i]);
                }
            }

            // The first owned weapon in store order becomes active.
            _activeWeaponIndex = _activeWeapons.Count > 0 ? 0 : -1;

            if (_activeWeaponIndex > -1)
            {
                StartCoroutine(InitializeFirstWeapon());
            }
        }

        IEnumerator InitializeFirstWeapon()
        {
            // Selection and notification wait until the end of the frame. ActiveWeapon is read at
            // that moment, so it reflects the index as it is then.
            yield return new WaitForEndOfFrame();
            ActiveWeapon.Select(true);
            NotifyChanged();
        }

        #endregion MonoBehaviour

        #region Methods

        public void Shoot()
        {
            if (_activeWeaponIndex > -1)
            {
                ActiveWeapon.Shoot();
            }
        }

        public bool AddWeapon(WeaponType weaponType)
        {
            int index = -1;
            int j = 0;

            int iNumWeapons = _activeWeapons.Count;
            // A weapon type the player already owns is refused.
            for (j = 0; j < iNumWeapons; ++j)
            {
                if (_activeWeapons[j].WeaponType == weaponType)
                    return false;
            }

            // The loop stops at the first store weapon of that type. If the store has none,
            // nothing is added and false is returned.
            for (j = 0; j < _weaponStoreCount && index == -1; ++j)
            {
                if (_weaponStore[j].WeaponType == weaponType)
                    index = j;
            }

            if(index > -1)
            {
                _weaponStore[index].gameObject.SetActive(true);
                _activeWeapons.Add(_weaponStore[index]);
                // The old weapon is deselected; the new one's selection is deferred by
                // InitializeFirstWeapon.
                if (_activeWeaponIndex > -1) ActiveWeapon.Select(false);
                _activeWeaponIndex = _activeWeapons.IndexOf(_weaponStore[index]);

                StartCoroutine(InitializeFirstWeapon());
            }

            return index > -1;
        }

        public void RemoveWeapon(Weapon weapon)
        {
            int index = _activeWeapons.IndexOf(weapon);

            if (index > -1)
            {   
                // Removing a weapon before the active one moves the active index back one slot.
                // When the active weapon is removed, the one before it is selected (the new first
                // one when it was first) and listeners are told; with none left the index is -1.
                if(_activeWeaponIndex > index)
                {
                    _activeWeaponIndex--;
                }
                else if(_activeWeaponIndex == index)
                {
                    weapon.Select(false);
                    _activeWeaponIndex = -1;
                }
                
                _activeWeapons.RemoveAt(index);

                weapon.gameObject.SetActive(false);

                if(_activeWeaponIndex == -1 && _activeWeapons.Count > 0)
                {
                    SetWeapon(index > 0 ? index - 1 : 0);
                }
            }
        }

        void SetWeapon(int index)
        {
            // Without weapons there is nothing to select.
            if (_activeWeapons.Count == 0) return;

            if (_activeWeaponIndex > -1)
            {
                ActiveWeapon.Select(false);
            }

            _activeWeaponIndex = index;
            ActiveWeapon.Select(true);

            // The change sound plays only when audio is enabled in the game settings.
            if (GamePrefs.settings.AudioEnabled)
            {
                _audio.PlayOneShot(_changeWeaponSound);
            }

            NotifyChanged();
        }

        public void NextWeapon()
        {
            int new_weapon = _activeWeaponIndex;

            // Wraps around, for example with 3 weapons index 2 goes to 0.
            if (_activeWeaponIndex + 1 >= _activeWeapons.Count)
            {
                new_weapon = 0;
            }
            else
            {
                ++new_weapon;
            }

            SetWeapon(new_weapon);
        }

        public void PreviousWeapon()
        {
            int new_weapon = _activeWeaponIndex;

            // Wraps the other way: with 3 weapons, index 0 goes to 2.
            if (_activeWeaponIndex - 1 < 0)
            {
                new_weapon = _activeWeapons.Count - 1;
            }
            else
            {
                --new_weapon;
            }

            SetWeapon(new_weapon);
        }

        public bool AddAmmos(BonusWeapon ammos)
        {
            bool bAdded = false;

            int weaponsCount = _activeWeapons.Count;

            if (weaponsCount > 0)
            {
                for (int i = 0; i < weaponsCount; ++i)
                {
                    // |= does not short-circuit, so every owned weapon is offered the pickup, and
                    // the result is true when any of them accepted it.
                    bAdded |= _activeWeapons[i].AddAmmo(ammos);
                }
            }

            return bAdded;
        }

        public void SetCrosshairVisible(bool isVisible)
        {
            if (_activeWeaponIndex == -1) return;
            ActiveWeapon.SetCrosshairVisible(isVisible);
        }

        void NotifyChanged()
        {
            // Listeners receive the weapon that is active at the time of the call, or null when
            // there is none.
            if (WeaponChanged != null)
                WeaponChanged(ActiveWeapon);
        }

        #endregion Methods
    }
}
