// Stand-in for Unity's physics (UnityEngine): rigidbodies integrated with gravity, drag and constraints; box and
// sphere colliders as axis-aligned boxes that report trigger/collision contacts; rays against those boxes, trigger
// colliders left out (as Unity with "Queries Hit Triggers" off).
// No collision response (bodies pass through each other), no friction, no real shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionY = 4
    }

    // Abstract as in Unity, so [RequireComponent(typeof(Collider))] adds none: the scene adds a Box or Sphere collider.
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }
        internal Rigidbody Body => GetComponentInParent<Rigidbody>();

        // World axis-aligned box of the rotated, scaled local box.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 s = t.lossyScale, h = Vector3.Scale(LocalSize, s) * 0.5f;
                var r = t.rotation;
                var e = Abs(r * new Vector3(h.x, 0, 0)) + Abs(r * new Vector3(0, h.y, 0)) + Abs(r * new Vector3(0, 0, h.z));
                return new Bounds(t.position + r * Vector3.Scale(LocalCenter, s), e * 2f);
            }
        }

        internal static Vector3 Abs(Vector3 a) => new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => Vector3.one * (radius * 2f);
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 _acc, _dv, _spin;
        internal Vector3 moved;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) _acc += force / mass;
            else _dv += force / mass;
        }

        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        /// <summary>
        /// This stub divides torque by mass only. Unity divides it by the body's inertia tensor, so
        /// bodies of other sizes or shapes spin up at different rates here.
        /// </summary>
        public void AddTorque(Vector3 torque) => _spin += torque / mass;
        public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.rotation * torque);

        internal void Step(float dt)
        {
            moved = Vector3.zero;
            if (!isKinematic)
            {
                velocity += _dv + (_acc + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
                angularVelocity += _spin * dt;
                velocity = Free(velocity * (1f / (1f + drag * dt)), 2);
                angularVelocity = Free(angularVelocity * (1f / (1f + angularDrag * dt)), 16);
                if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
                moved = velocity * dt;
                transform.position = transform.position + moved;
                if (angularVelocity != Vector3.zero)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            _acc = _dv = _spin = Vector3.zero;
        }

        // Zeroes the axes that the constraints freeze (first flag bit: X, then Y, Z).
        Vector3 Free(Vector3 v, int xFlag)
        {
            var c = (int)constraints;
            return new Vector3((c & xFlag) != 0 ? 0 : v.x, (c & xFlag * 2) != 0 ? 0 : v.y, (c & xFlag * 4) != 0 ? 0 : v.z);
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);

            // Boxes of moving bodies are stretched back over the step's move, so fast bullets cannot skip a target.
            var cs = new List<Collider>();
            var bodies = new List<Rigidbody>();
            var boxes = new List<Bounds>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                var b = c.bounds;
                var body = c.Body;
                if (body != null) { b.center -= body.moved * 0.5f; b.extents += Collider.Abs(body.moved) * 0.5f; }
                cs.Add(c);
                bodies.Add(body);
                boxes.Add(b);
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (a.gameObject == b.gameObject || (ra == null && rb == null) || ra == rb || !Live(a) || !Live(b)) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    bool was = _contacts.Contains((a, b)) || _contacts.Contains((b, a));
                    // Solid pairs get only OnCollisionEnter, once when contact begins. Unity also
                    // sends OnCollisionStay while they touch and OnCollisionExit when they part;
                    // this stub sends neither.
                    if (a.isTrigger || b.isTrigger)
                        Send(was ? "OnTriggerStay" : "OnTriggerEnter", a, b, b, a);
                    else if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                        continue;
                    else if (!was)
                        Send("OnCollisionEnter", a, b, new Collision(b), new Collision(a));
                    now.Add((a, b));
                }

            foreach (var (a, b) in _contacts)
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && (a.isTrigger || b.isTrigger))
                    Send("OnTriggerExit", a, b, b, a);
            _contacts = now;
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static void Send(string message, Collider a, Collider b, object toA, object toB)
        {
            if (Live(a)) a.gameObject.Dispatch(message, toA);
            if (Live(b)) b.gameObject.Dispatch(message, toB);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.isTrigger) continue;
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                Vector3 lo = b.min, hi = b.max;
                float t0 = 0f, t1 = best;
                if (Slab(origin.x, d.x, lo.x, hi.x, ref t0, ref t1) && Slab(origin.y, d.y, lo.y, hi.y, ref t0, ref t1)
                    && Slab(origin.z, d.z, lo.z, hi.z, ref t0, ref t1))
                {
                    best = t0;
                    // Only the collider is filled in. Unity's RaycastHit also carries the hit
                    // point, normal and distance, which this stub never sets.
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }
    }
}
