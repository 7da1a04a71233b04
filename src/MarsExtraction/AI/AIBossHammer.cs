/*
 * Boss agent that moves like the other NavMesh agents but carries a laser and a missile
 * BulletSystem. Start collects each SpawnPoint under the laser system and the first one under the
 * missile system. While attacking it aims both systems at the player and fires missiles, falling
 * back to lasers when the missile shot returns false. While moving outside Attack, its AudioSource
 * plays every 0.7 s.
 */
using UnityEngine;

namespace MarsExtraction.AI
{
    public class AIBossHammer : AIMoveableAgent
    {
        private float _elapsedTime;

        private AudioSource _audio;
        private Transform[] _laserPoints;
        private Transform   _missilePoint;

        [SerializeField, Header("Boss Settings")]
        private BulletSystem _laserSystem;
        [SerializeField]
        private BulletSystem _missileSystem;

        protected override void Start()
        {
            base.Start();

            _audio = (AudioSource)GetComponent(typeof(AudioSource));

            // assign laser points
            SpawnPoint[] childs = _laserSystem.GetComponentsInChildren<SpawnPoint>();

            int count = childs.Length;

            _laserPoints = new Transform[count];

            for (var i = 0; i < count; i++)
            {
                _laserPoints[i] = (Transform)childs[i].GetComponent(typeof(Transform));
            }

            // assign missile point
            SpawnPoint missilePoint = _missileSystem.GetComponentInChildren<SpawnPoint>();

            // Stays null when the missile system has no SpawnPoint child.
            if (missilePoint != null)
            {
                _missilePoint = (Transform)missilePoint.GetComponent(typeof(Transform));
            }
        }

        protected override void AIUpdate()
        {
            base.AIUpdate();

            // The timer runs only while moving outside Attack and is not reset on stopping, so 0.5
            // s of walking, a pause and then 0.2 s more still trigger the sound.
            if (m_agent.velocity != Vector3.zero && m_agentState != AIAgentState.Attack)
            {
                _elapsedTime += Time.deltaTime;

                if(_elapsedTime >= 0.7f)
                {
                    _elapsedTime = 0;

                    if(GamePrefs.settings.AudioEnabled)
                    {
                        _audio.Play();
                    }
                }
            }
        }

        protected override void LookPlayer()
        {
            Vector3 lookAngles = Quaternion.LookRotation(m_targetCollider.bounds.center - m_headTransform.position).eulerAngles;

            Vector3 euler = m_headTransform.rotation.eulerAngles;

            lookAngles.z = euler.z;

            m_headTransform.rotation = Quaternion.Euler(lookAngles);

            // Unlike the head, both weapon systems get a full look rotation toward the player's
            // collider centre.
            _laserSystem.transform.rotation =
                Quaternion.LookRotation(m_targetCollider.bounds.center - _laserSystem.transform.position);

            _missileSystem.transform.rotation =
                Quaternion.LookRotation(m_targetCollider.bounds.center - _missileSystem.transform.position);
        }

        protected override void Attack()
        {
            // Chases or halts whatever m_enableTrackAttack says: within m_trackStopDistance (2 by
            // default) it stops, and farther away it tracks.
            if (DistanceFromPlayer <= m_trackStopDistance)
            {
                StopAgent();
            }
            else
            {
                Track();
            }

            LookPlayer();

            // Checked again after aiming, using the moveable agent's sight test from the shoot
            // point.
            if(IsPlayerInSight())
            {
                if(!_missileSystem.Shoot(_missilePoint))
                {
                    _laserSystem.Shoot(_laserPoints);
                }
            }
        }
    }
}
