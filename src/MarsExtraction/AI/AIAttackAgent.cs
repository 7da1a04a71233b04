using UnityEngine;

namespace MarsExtraction.AI
{
    /// <summary>
    /// Agent that fires through its BulletSystem from a shoot point: the serialized one, else its
    /// SpawnPoint child, else the head.
    /// </summary>
    public class AIAttackAgent : AIBaseAgent
    {
        protected BulletSystem m_bulletSystem;

        [SerializeField, Header("Attack")]
        protected Transform m_shootPoint;

        protected override void Start()
        {
            base.Start();

            m_bulletSystem = (BulletSystem)GetComponent(typeof(BulletSystem));

            if (m_shootPoint == null)
            {
                SpawnPoint spawnPoint = GetComponentInChildren<SpawnPoint>();
                m_shootPoint = spawnPoint != null ? spawnPoint.transform : m_headTransform;
            }
        }
    }
}
