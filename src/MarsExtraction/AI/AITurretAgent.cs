/*
 * Stationary turret. While searching, its head sweeps toward a random yaw picked every 3.5 s; in
 * Track and Attack it aims at the player and fires when this frame's sight flag is set.
 */
using UnityEngine;

namespace MarsExtraction.AI
{
    [RequireComponent(typeof(BulletSystem))]
    public sealed class AITurretAgent : AIAttackAgent
    {
        private Vector3 _targetRotation;
        private float   _elapsedTime;

        [SerializeField, Header("Turret Rotation")]
        private float _changeRotationDelay = 3.5f;
        [SerializeField]
        private float _rotationSpeed = 25;

        protected override void Search()
        {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime >= _changeRotationDelay)
            {
                _elapsedTime = 0;

                // The int overload of Random.Range gives -360 to 359 degrees.
                _targetRotation.y = Random.Range(-360, 360);

            }

            // Covers deltaTime × 25 of the remaining turn each frame, about 0.42 at 60 fps; Slerp
            // clamps this to 1 on frames longer than 0.04 s.
            m_headTransform.rotation = Quaternion.Slerp(m_headTransform.rotation, Quaternion.Euler(_targetRotation), Time.deltaTime * _rotationSpeed);
        }

        protected override void BeginSearch()
        {
 	        _elapsedTime    = 0;
            // Starts from the body's rotation, so later only the target yaw changes.
            _targetRotation = m_transform.rotation.eulerAngles;
        }

        protected override void Track()
        {
            LookPlayer();
        }

        protected override void Attack()
        {
            LookPlayer();
        }

        protected override void LookPlayer()
        {
            base.LookPlayer();

            if (PlayerIsInSight)
            {
                m_bulletSystem.Shoot(m_shootPoint);
            }
        }
    }
}
