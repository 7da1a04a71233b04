/*
 * Base AI state machine for enemies. Each frame Update runs AIUpdate only when the player is
 * within 65 units. AIUpdate then picks Attack, Track or Search from the distance, a line-of-sight
 * check and a forced-tracking flag that a player bullet hit sets. It calls the matching Begin hook
 * once on entering a state and the state hook every frame. Subclasses fill in the hooks and may
 * override the sight and look methods, touching the player deals collision damage, and
 * StartActivity and StopActivity switch the component on and off.
 */
using UnityEngine;
using System;
using MarsExtraction.Commons;

namespace MarsExtraction.AI
{
    public class AIBaseAgent : MonoBehaviour
    {
        /// <summary>
        /// Beyond this straight-line distance AIUpdate is skipped and the agent keeps its last
        /// state.
        /// </summary>
        private const float DistanceFromPlayerToUpdate = 65;

        /// <summary>
        /// Holds the Bullet of the latest collision or trigger and is overwritten each time.
        /// </summary>
        private Bullet   _collisionBullet;
        // Components
        protected Transform  m_transform;
        protected Collider   m_collider;
        // Agent
        protected AIAgentState m_agentState;
        protected AIAgentState m_lastAgentState;
        // Target
        protected Player    m_player;
        protected Transform m_target;
        protected Collider  m_targetCollider;

        [SerializeField, Header("Head")]
        protected Transform m_headTransform;
        [SerializeField, Header("Global Settings")]
        protected float     m_fieldArea              = 20;
        [SerializeField]
        protected float     m_minFieldArea           = 5;
        [SerializeField]
        protected float     m_fieldOfView            = 110;
        [SerializeField]
        protected float     m_fovAngleReduction      = .5f;
        [SerializeField]
        protected float     m_fovAngleAttackReduction = 0.7f;
        [SerializeField]
        protected float     m_trackTimeOnHit         = 2.5f;
        [SerializeField]
        protected float     m_headRotationSpeed      = 15;

        [SerializeField, Header("Collision Settings")]
        protected int m_collisionDamages = 20;

        protected bool  TrackForced         { get; set; }
        protected bool  PlayerIsInSight     { get; set; }
        protected bool  PlayerIsInArea      { get; set; }
        protected float DistanceFromPlayer  { get; private set; }
        protected bool  CanUpdate           { get; private set; }

        protected virtual void Start()
        {
            // Start assumes a Transform and a Collider on this object; Update dereferences
            // m_target, so a missing Player tag stops and destroys the agent instead.
            m_transform = (Transform)GetComponent(typeof(Transform));
            m_collider  = (Collider)GetComponent(typeof(Collider));

            GameObject player = GameObject.FindWithTag("Player");

            if (player != null)
            {
                m_player         = (Player   )player.GetComponent(typeof(Player));
                m_target         = (Transform)player.GetComponent(typeof(Transform));
                m_targetCollider = (Collider )player.GetComponent(typeof(Collider));
            }
            else
            {
                StopActivity();
                Destroy(this.gameObject);
            }
        }
        
        private void Update()
        {
            // For example, a player 70 units away gives false, so no state hooks run that frame.
            CanUpdate = (m_target.position - m_transform.position).magnitude <= DistanceFromPlayerToUpdate;

            if (CanUpdate)
            {
                AIUpdate();
            }
        }

        protected virtual void AIUpdate()
        {
            PlayerIsInSight = false;
            PlayerIsInArea  = false;

            // && binds before ||, so TrackForced enters this branch even when the player is dead
            // or outside m_fieldArea; with a dead player the area check is also skipped.
            if (!(m_player.IsDead) && IsPlayerInArea(ref m_fieldArea) || TrackForced)
            {
                // With the default areas of 20 and 5: a seen player means Attack, an unseen player
                // at 4 units means Track, and an unseen player at 12 units means Search.
                if (IsPlayerInSight())
                {
                    // Begin hooks run only when the state changes; the state hooks run every
                    // frame.
                    if (m_agentState != AIAgentState.Attack)
                    {
                        m_agentState = AIAgentState.Attack;

                        BeginAttack();
                    }

                    Attack();
                }
                else if (IsPlayerInArea(ref m_minFieldArea) || TrackForced)
                {
                    if (m_agentState != AIAgentState.Track)
                    {
                        m_agentState = AIAgentState.Track;

                        BeginTrack();
                    }

                    Track();
                }
                else
                {
                    if (m_agentState != AIAgentState.Search)
                    {
                        m_agentState = AIAgentState.Search;

                        BeginSearch();
                    }

                    Search();
                }
            }
            else
            {
                // A dead or out-of-range player with no forced tracking falls back to Search.
                if (m_agentState != AIAgentState.Search)
                {
                    m_agentState = AIAgentState.Search;

                    BeginSearch();
                }

                Search();
            }

            m_lastAgentState = m_agentState;
        }

        protected virtual void BeginSearch()    {  }
        protected virtual void     Search()     {  }
        protected virtual void BeginTrack()     {  }
        protected virtual void     Track()      {  }
        protected virtual void BeginAttack()    {  }
        protected virtual void     Attack()     {  }

        /// <summary>
        /// Refreshes DistanceFromPlayer on every call. PlayerIsInArea is only written when the
        /// given value equals m_fieldArea, so the m_minFieldArea check leaves it unchanged unless
        /// the two are set equal.
        /// </summary>
        protected bool IsPlayerInArea(ref float area)
        {
            Vector3 distance    = m_target.position - m_transform.position;
                    DistanceFromPlayer = distance.magnitude;

            bool result = DistanceFromPlayer <= area;

            #region check area

            if (area == m_fieldArea)
            {
                PlayerIsInArea = result;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// The player's collider centre must lie within m_fieldOfView times a reduction of head
        /// forward: 110 × 0.5 = 55° outside Attack and 110 × 0.7 = 77° in Attack, so the cone is
        /// wider once attacking. The ray then goes along head forward, not toward the player, up to
        /// m_fieldArea, and its first hit must be tagged Player. The flag is not cleared here;
        /// AIUpdate resets it each frame.
        /// </summary>
        protected virtual bool IsPlayerInSight()
        {
            Vector3 direction   = m_targetCollider.bounds.center - m_headTransform.position;
            float   angle       = Vector3.Angle(direction, m_headTransform.forward);

            float adjustFov     = m_agentState == AIAgentState.Attack
               ? m_fovAngleAttackReduction
               : m_fovAngleReduction;

            if (angle < m_fieldOfView * adjustFov)
            {
                RaycastHit hit;

                if (Physics.Raycast(m_headTransform.position, m_headTransform.forward, out hit, m_fieldArea))
                {
                    PlayerIsInSight = hit.collider.tag == "Player";
                }
            }

            return PlayerIsInSight;
        }

        /// <summary>
        /// Aims the head at the player's collider centre while keeping the head's current roll (its
        /// z angle).
        /// </summary>
        protected virtual void LookPlayer()
        {
            Vector3 lookAngles = Quaternion.LookRotation(m_targetCollider.bounds.center - m_headTransform.position).eulerAngles;

            Vector3 euler = m_headTransform.rotation.eulerAngles;

            lookAngles.z = euler.z;

            m_headTransform.rotation = Quaternion.Euler(lookAngles);


        }

        /// <summary>
        /// Contact with the player damages the Player component on m_target; anything else is
        /// checked for a bullet.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision collision)
        {
            if(collision.transform.tag == "Player")
            {
                OnCollisionWithTarget((Player)m_target.GetComponent(typeof(Player)));
            }
            else
            {
                CheckCollisionWithBullet(collision.collider.gameObject);
            }
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            CheckCollisionWithBullet(other.gameObject);
        }

        protected virtual void CheckCollisionWithBullet(GameObject actor)
        {
            _collisionBullet = actor.GetComponent<Bullet>();

            // Only bullets whose Emitter contains Player force tracking, lasting m_trackTimeOnHit
            // seconds (2.5 by default) after the last hit.
            if(_collisionBullet != null && _collisionBullet.Emitter.Contains("Player"))
            {
                TrackForced = true;

                // Each hit restarts the wait: the pending cancel is replaced by a new one.
                CancelInvoke("CancelTrackForced");
                Invoke("CancelTrackForced", m_trackTimeOnHit);
            }
        }

        protected virtual void OnCollisionWithTarget(Player player)
        {
            // Zero or negative collision damage deals nothing.
            if (m_collisionDamages > 0)
            {
                player.SetDamages(m_collisionDamages);
            }
        }

        void CancelTrackForced()
        {
            TrackForced = false;
        }

        #region Activity

        public void StartActivity()
        {
            SetActivity(true);
        }

        public void StopActivity()
        {
            SetActivity(false);
        }

        /// <summary>
        /// Disabling the component stops Unity calling Update, so AIUpdate stops running until the
        /// agent is reactivated.
        /// </summary>
        protected void SetActivity(bool active)
        {
            this.enabled = active;
        }

        #endregion

    }
}
