// Stand-in for the Unity engine's physics, plain but real: Rigidbody (no gravity), axis-aligned
// BoxCollider, collision and trigger messages at each fixed step, Physics.Raycast and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Rigidbody, this one has no gravity, and Step never applies angularVelocity,
    /// so bodies move but never turn.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 force;
        internal bool sleeping;

        /// <summary>The force acts at the next fixed step: dv = F / m * step.</summary>
        public void AddForce(Vector3 f)
        {
            force += f;
            sleeping = false;
        }

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            force = Vector3.zero;
        }

        public void WakeUp() => sleeping = false;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Min and Max ignore the transform's rotation and scale, so the box stays axis-aligned and
        /// unscaled, while Unity's BoxCollider turns and scales with its object.
        /// </summary>
        internal Vector3 Min => transform.position + center - size / 2f;
        internal Vector3 Max => transform.position + center + size / 2f;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class LayerMask
    {
        public const int TrafficLayer = 8;

        /// <summary>
        /// Only these two names are known here and any other gives -1, whereas Unity looks up every
        /// layer named in the project.
        /// </summary>
        public static int NameToLayer(string layerName) =>
            layerName == "traffic" ? TrafficLayer : layerName == "Default" ? 0 : -1;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Reset() => touching = new HashSet<(BoxCollider, BoxCollider)>();

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>Bodies move, then new overlaps send their messages to both objects.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Active<Rigidbody>())
            {
                if (rb.sleeping) continue;
                rb.velocity += rb.force * (dt / rb.mass);
                rb.force = Vector3.zero;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                // Positions change with no push-back, so overlapping solid boxes pass through each
                // other, unlike Unity, which separates them.
                rb.transform.position += rb.velocity * dt;
            }
            var boxes = Engine.Active<BoxCollider>();
            var bodies = boxes.ConvertAll(b => b.attachedRigidbody);
            var mins = boxes.ConvertAll(b => b.Min);
            var maxs = boxes.ConvertAll(b => b.Max);
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var began = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (bodies[i] == bodies[j] || !Overlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
                    var pair = (boxes[i], boxes[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) began.Add(pair);
                }
            var ended = new List<(BoxCollider, BoxCollider)>();
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1.gameObject.live && pair.Item2.gameObject.live) ended.Add(pair);
            touching = now;
            foreach (var (a, b) in began)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", Hit(a, b));
                    Send(b, "OnCollisionEnter", Hit(b, a));
                }
            }
            foreach (var (a, b) in ended)
            {
                // Solid pairs that part send nothing here, where Unity sends OnCollisionExit, and
                // no Stay messages are sent at all.
                if (!a.isTrigger && !b.isTrigger) continue;
                Send(a, "OnTriggerExit", b);
                Send(b, "OnTriggerExit", a);
            }
        }

        static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            for (int k = 0; k < 3; k++)
                if (Axis(maxA, k) <= Axis(minB, k) || Axis(maxB, k) <= Axis(minA, k)) return false;
            return true;
        }

        static void Send(Collider to, string message, object value)
        {
            if (!to.gameObject.live) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, message, value);
        }

        /// <summary>The normal runs along the axis of least overlap, from the other box to the receiver.</summary>
        static Collision Hit(BoxCollider receiver, BoxCollider other)
        {
            int best = 0;
            float least = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float overlap = Math.Min(Axis(receiver.Max, k), Axis(other.Max, k)) - Math.Max(Axis(receiver.Min, k), Axis(other.Min, k));
                if (overlap < least)
                {
                    least = overlap;
                    best = k;
                }
            }
            float side = Axis(receiver.Min + receiver.Max, best) >= Axis(other.Min + other.Max, best) ? 1f : -1f;
            var normal = new Vector3(best == 0 ? side : 0, best == 1 ? side : 0, best == 2 ? side : 0);
            return new Collision
            {
                gameObject = other.gameObject,
                contacts = new[] { new ContactPoint { normal = normal } }
            };
        }

        /// <summary>The nearest box the ray enters within maxDistance; a box holding the origin is skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = direction / direction.magnitude;
            float nearest = maxDistance;
            bool found = false;
            foreach (var box in Engine.Active<BoxCollider>())
            {
                Vector3 min = box.Min, max = box.Max;
                float enter = 0f, exit = float.MaxValue;
                bool inside = true;
                for (int k = 0; k < 3 && enter <= exit; k++)
                {
                    float o = Axis(origin, k), dir = Axis(d, k), lo = Axis(min, k), hi = Axis(max, k);
                    if (o <= lo || o >= hi) inside = false;
                    if (Math.Abs(dir) < 1e-9f)
                    {
                        if (o < lo || o > hi) enter = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (inside || enter > exit || enter > nearest) continue;
                nearest = enter;
                found = true;
                var body = box.attachedRigidbody;
                hit = new RaycastHit { transform = body != null ? body.transform : box.transform };
            }
            return found;
        }
    }
}
