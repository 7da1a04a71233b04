// Stand-in for Unity's navigation (UnityEngine, pre-5.5 layout): the agent walks straight toward its destination
// at its own height (a flat floor); no mesh, no path finding, no obstacle avoidance.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        /// <summary>
        /// This stub always returns true and puts the hit at the unchanged source position. Unity
        /// returns the nearest point on the navmesh within maxDistance, and false when there is
        /// none.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 _destination;
        bool _hasPath;

        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get => _hasPath ? _destination : transform.position;
            set { _destination = value; _hasPath = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public float remainingDistance => Flat().magnitude;

        Vector3 Flat()
        {
            var d = destination - transform.position;
            d.y = 0;
            return d;
        }

        void Update()
        {
            var d = Flat();
            float dist = d.magnitude;
            if (dist <= stoppingDistance) { velocity = Vector3.zero; return; }
            var dir = d / dist;
            velocity = dir * speed;
            transform.position += dir * System.Math.Min(speed * Time.deltaTime, dist);
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
