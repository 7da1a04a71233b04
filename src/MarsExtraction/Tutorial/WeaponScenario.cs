/*
 * Runs the weapon tutorial. Start puts a PlayerTrigger reporting 0 on each weapon child and 1 on
 * each ammo child, then hides both containers, the table and the shooting target. BeginTutorial
 * launches ShowStartMessages, which shows the messages in order and reveals each group in turn. At
 * each group it waits until the pickup counters reach the child counts taken in Start. It then
 * enables shooting, waits for the target's HasAllShoots and ends the tutorial.
 */
using UnityEngine;
using System.Collections;
using MarsExtraction.Tutorial.Objects;

namespace MarsExtraction.Tutorial
{
    public sealed class WeaponScenario : TutorialScenario
    {
        // private fields
        private int _ownedWeapons;
        private int _ownedAmmos;
        private int _weaponsCount;
        private int _ammosCount;

        // Scenary entity
        [SerializeField]
        [Header("Entities")]
        private Transform _weaponsTransform;
        [SerializeField]
        private Transform _ammosTransform;

        // Scenary entity
        [Header("Scenary")]
        [SerializeField]
        private GameObject _tablePresentation;
        [SerializeField]
        private TargetShoot _targetShoot;

        protected override void Start()
        {
            // Setup runs only while the inherited m_started flag is false, and base.Start is
            // called inside that guard.
            if (!m_started)
            {
                base.Start();
                // Initialize counts
                _weaponsCount = _weaponsTransform.childCount;
                _ammosCount = _ammosTransform.childCount;

                PrepareObjects(_weaponsTransform, 0, ref _weaponsCount);
                PrepareObjects(_ammosTransform, 1, ref _ammosCount);
                
                // turn off objects
                _tablePresentation.SetActive(false);
                _targetShoot.SetActive(false);
            }
        }

        /// <summary>
        /// Adds a PlayerTrigger to each of the first count children, tags it with id (0 for
        /// weapons, 1 for ammo) and subscribes OnEntityTriggered. It then hides the container until
        /// the coroutine reveals it.
        /// </summary>
        private void PrepareObjects(Transform target, int id, ref int count )
        {
            PlayerTrigger ptrig = null;
            for (int i = 0; i < count; i++)
            {
                ptrig = target.GetChild(i).gameObject.AddComponent(
                        typeof(PlayerTrigger)) as PlayerTrigger;
                // Set after AddComponent, so it wins over the name-suffix parse in
                // PlayerTrigger.Awake.
                ptrig.id = id;
                ptrig.TriggerCallback += OnEntityTriggered;
            }
            target.gameObject.SetActive(false);
        }

        public override void BeginTutorial()
        {
            base.BeginTutorial();
            StartCoroutine(ShowStartMessages());
        }

        private void OnEntityTriggered(int id)
        {
            // Any id other than 0 counts as ammo.
            if (id == 0)
            {
                _ownedWeapons++;
            }
            else
            {
                _ownedAmmos++;
            }
        }

        private IEnumerator ShowStartMessages()
        {
            this.ShowMessage("tutorial.weapons.message0", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.weapons.message1", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.weapons.message2", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }
            
            _tablePresentation.SetActive(true); 
            _weaponsTransform.gameObject.SetActive(true);

            // Waits for the last message to finish and for the count to reach the number of
            // weapons; an extra trigger from the same pickup counts too.
            while (m_waitForMessage || _ownedWeapons < _weaponsCount)
            {
                yield return new WaitForSeconds(0.5f);
            }
            PlayStatusSound(true);
            // Shooting is enabled only after every weapon has been counted.
            m_player.CanShoot = true;

            this.ShowMessage("tutorial.weapons.message3", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.weapons.message4", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }
			
            this.ShowMessage("tutorial.weapons.message5", 2f);
            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            _ammosTransform.gameObject.SetActive(true);

            // The same rule applies to ammo: the loop ends only once the message is done and the
            // ammo count reaches the number of ammo children.
            while (m_waitForMessage || _ownedAmmos < _ammosCount)
            {
                yield return new WaitForSeconds(0.5f);
            }
            PlayStatusSound(true);
            
            // message6 is not awaited on its own; the loop below waits for it together with the
            // target's HasAllShoots.
            this.ShowMessage("tutorial.weapons.message6", 2f);

            _targetShoot.SetActive(true);
            while (m_waitForMessage || !_targetShoot.HasAllShoots)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.ShowMessage("tutorial.weapons.message7", 2f);
            PlayStatusSound(true);

            while (m_waitForMessage)
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.EndTutorial();
        }
    }

}
