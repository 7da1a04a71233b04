/*
 * NavMeshAgent-driven agent. Start copies waypoint positions from the m_userPaths children, and
 * Search patrols them in a loop, sometimes pausing on a dice roll. Track chases the player,
 * refreshing the destination at most every 0.75 s, and Attack aims and shoots from m_shootPoint.
 * With m_enableTrackAttack, Attack also keeps chasing, and once tracking has begun, losing sight
 * leads back to Attack until the player is beyond m_trackMaxDistance. AIUpdate picks an animation
 * from movement and state, and LateUpdate turns the head to the player while standing still
 * outside Search.
 */
using UnityEngine;

namespace MarsExtraction.AI
{
    [RequireComponent(typeof(NavMeshAgent))]
    public class AIMoveableAgent : AIAttackAgent
    {
        /// <summary>
        /// Both flags are cleared to block new moves and set back by a delayed Invoke: the first
        /// after each chase destination, the second during a waypoint wait.
        /// </summary>
        private bool _canChangeDestination  = true;
        private bool _canMoveToNextTarget   = true;
        private bool _isSpotted;
        /// <summary>
        /// Replaced in Start by the NavMeshAgent's speed and restored by BeginSearch after tracking
        /// has raised it to m_trackSpeed.
        /// </summary>
        private float _moveSpeed            = 8;

        // Components
        protected NavMeshAgent m_agent;
        // Agent
        protected bool      m_agentIsStoped;
        // Animations
        protected Animation m_animation;
        protected bool      m_hasAnimations;

        #region Auto-Walk variables

        protected int m_pathIndex;
        protected int m_pathSign = 1;
        protected Vector3[] m_paths;
        protected int       m_pathCount;

        #endregion

        [SerializeField, Header("Animations")]
        protected string m_animationIdle;
        [SerializeField]
        protected string m_animationWalk;
        [SerializeField]
        protected string m_animationAttack;

        [SerializeField, Header("Path")]
        public Transform m_userPaths;
        [SerializeField]
        protected int   m_scoreToWalk            = 0;
        [SerializeField]
        protected float m_waitTime               = 1.5f;
        [SerializeField]
        protected bool  m_enableTrackAttack      = false;

        [SerializeField, Header("Tracking")]
        protected float m_trackMaxDistance = 20;
        [SerializeField]
        protected float m_trackStopDistance = 2;
        [SerializeField]
        protected float m_trackSpeed = 12;

        protected int PathIndex
        {
            get
            {
                return m_pathIndex;
            }

            // Wraps around: with 4 waypoints, setting 4 gives 0 and setting -1 gives 3.
            set
            {
                if (value >= m_pathCount)
                {
                    m_pathIndex = 0;
                }
                else if (value < 0)
                {
                    m_pathIndex = m_pathCount - 1;
                }
                else
                {
                    m_pathIndex = value;
                }
            }
        }

        protected override void Start()
        {
            base.Start();

            m_agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));

            // Looks on this object first and then in its children; with no Animation found,
            // PlayAnimation does nothing.
            m_animation = GetComponent(typeof(Animation)) as Animation;

            if (m_animation == null)
            {
                m_animation = GetComponentInChildren(typeof(Animation)) as Animation;
            }

            m_hasAnimations = m_animation != null;

            _moveSpeed  = m_agent.speed;

            #region robot paths
            if (m_userPaths != null)
            {
                m_pathCount = m_userPaths.childCount;

                m_paths     = new Vector3[m_pathCount];

                for (int i = 0; i < m_pathCount; i++)
                {
                    m_paths[i] = m_userPaths.GetChild(i).position;

                    // Waypoints are flattened to the agent's own height.
                    m_paths[i].y = m_transform.position.y;
                }

                // The container is destroyed in every level but "0"; its positions have already
                // been copied.
                if (LevelManager.GetLevelNumber() != "0")
                {
                    Destroy(m_userPaths.gameObject);
                }
            }
            else
            {
                // Without a path container the whole GameObject is deactivated.
                gameObject.SetActive(false);
            }
            #endregion
        }

        /// <summary>
        /// Unlike the base test, this one uses m_shootPoint and a fixed half of m_fieldOfView (55°
        /// with 110), with no widening in Attack. It casts the ray toward the player rather than
        /// along forward, and it clears the flag itself first.
        /// </summary>
        protected override bool IsPlayerInSight()
        {
            Vector3 direction   = m_targetCollider.bounds.center - m_shootPoint.position;
            float   angle       = Vector3.Angle(direction, m_shootPoint.forward);

            PlayerIsInSight = false;

            if (angle < m_fieldOfView * 0.5f)
            {
                RaycastHit hit;

                if (Physics.Raycast(m_shootPoint.position, direction.normalized, out hit, m_fieldArea))
                {
                    PlayerIsInSight = hit.collider.tag == "Player";
                }
            }

            return PlayerIsInSight;
        }

        protected override void AIUpdate()
        {
            base.AIUpdate();

            bool isMoving = m_agent.velocity != Vector3.zero;

            if(isMoving)
            {
                if(m_agentState == AIAgentState.Attack)
                {
                    PlayAnimation(m_animationAttack);
                }
                else // Search/Track
                {
                    PlayAnimation(m_animationWalk);
                }
            }
            else
            {
                PlayAnimation(m_animationIdle);
            }
        }

        protected virtual void LateUpdate()
        {
            // Adds a turn toward the player while the agent stands still in Track or Attack.
            if (CanUpdate && m_agentState != AIAgentState.Search && m_agent.velocity == Vector3.zero)
            {
                LookPlayer();
            }
        }

        protected override void BeginSearch()
        {
            // After a chase with m_enableTrackAttack, losing sight switches straight back to
            // Attack. The state then reads Attack, so the next unseen frame passes through here
            // again. The Search call that follows in AIUpdate keeps chasing until the player is
            // beyond m_trackMaxDistance.
            if(m_enableTrackAttack && _isSpotted)
            {
                m_agentState = AIAgentState.Attack;

                Attack();

                return;
            }

            base.BeginSearch();

            m_headTransform.localRotation = Quaternion.identity;

            m_agent.speed = _moveSpeed;
        }

        protected override void Search()
        {
            if(m_enableTrackAttack && _isSpotted)
            {
                // DistanceFromPlayer is whatever the latest IsPlayerInArea call measured.
                if(DistanceFromPlayer <= m_trackMaxDistance)
                {
                    Attack();

                    return;
                }
                else
                {
                    // Past m_trackMaxDistance (20 by default) the agent forgets the player and
                    // goes back to patrolling.
                    _isSpotted = false;

                    m_agentState = AIAgentState.Search; // Force Search
                }
            }

            if (m_agent.remainingDistance <= m_agent.stoppingDistance && _canMoveToNextTarget)
            {
                bool shouldWait = false;

                // Two 0-5 rolls: with m_scoreToWalk 4, sums 0-3 (10 of 36 outcomes) make it wait
                // m_waitTime instead of moving on.
                if (m_scoreToWalk > 0)
                {
                    int A = Random.Range(0, 6);
                    int B = Random.Range(0, 6);

                    shouldWait = (A + B) < m_scoreToWalk;
                }

                if (!shouldWait)
                {
                    // Uses the current index, then advances it with wrap-around.
                    SetDestination(m_paths[PathIndex++]);
                }
                else
                {
                    _canMoveToNextTarget = false;

                    // During the wait the arrival test keeps passing, but the cleared flag blocks
                    // any move until AllowMoveToNextTarget runs.
                    Invoke("AllowMoveToNextTarget", m_waitTime);
                }
            }
        }

        protected override void BeginTrack()
        {
            base.BeginTrack();

            _isSpotted = true;

            m_agent.speed = m_trackSpeed;
        }

        protected override void Track()
        {
            // Re-paths to the player's current position at most once every 0.75 s.
            if(_canChangeDestination)
            {
                _canChangeDestination = false;

                Invoke("AllowChangeDestination", 0.75f);

                SetDestination(m_target.position);
            }
        }

        protected override void BeginAttack()
        {
            // Without track attack the agent halts on entering Attack; with it, Attack decides
            // between chasing and stopping.
            if(!m_enableTrackAttack)
            {
                StopAgent();
            }
        }

        protected override void Attack()
        {
            if(m_enableTrackAttack)
            {
                if (DistanceFromPlayer <= m_trackStopDistance)
                {
                    StopAgent();
                }
                else
                {
                    Track();
                }
            }

            LookPlayer();

            // Uses the flag from this frame's sight test in AIUpdate; it is not rechecked after
            // LookPlayer.
            if (PlayerIsInSight)
            {
                m_bulletSystem.Shoot(m_shootPoint);
            }
        }

        protected bool SetDestination(Vector3 position)
        {
            // Clearing the flag lets the next StopAgent issue its stop again.
            if(m_agentIsStoped)
                m_agentIsStoped = false;

            return m_agent.SetDestination(position);
        }

        protected void StopAgent()
        {
            // Stops once by targeting the current position; further calls do nothing until
            // SetDestination runs.
            if(!m_agentIsStoped)
            {
                m_agent.SetDestination(m_transform.position);

                m_agentIsStoped = true;
            }
        }

        protected void PlayAnimation(string name)
        {
            // Empty names are skipped, and the name STOP stops the current animation.
            if (m_hasAnimations && name != string.Empty)
            {
                if(name == "STOP")
                {
                    m_animation.Stop();
                }
                else
                {
                    m_animation.Play(name);
                }
            }
        }

        protected Vector3 GetRandomDestination(float walkRadius, Vector3 position)
        {
            // Picks a random point within walkRadius of position, snaps it to the nearest NavMesh
            // point within the same radius using area mask 1, and flattens it to the agent's
            // height.
            Vector3 randDir = Random.insideUnitSphere * walkRadius;

            randDir += position;

            NavMeshHit navHit;

            NavMesh.SamplePosition(randDir, out navHit, walkRadius, 1);

            Vector3 destination = navHit.position;

            destination.y = m_transform.position.y;

            return destination;
        }

        private void AllowChangeDestination()
        {
            _canChangeDestination = true;
        }

        private void AllowMoveToNextTarget()
        {
            _canMoveToNextTarget = true;
        }
    }
}
