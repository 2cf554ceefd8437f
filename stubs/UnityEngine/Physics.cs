// Stand-in for the engine, written for this project: plain physics with no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int count;
        [NonSerialized] internal int id = ++count;
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + center;
            min = c - size / 2; max = c + size / 2;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public float drag;
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var g in Engine.objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        /// <summary>
        /// Bodies are moved and contact messages sent, but overlapping colliders are never pushed
        /// apart, and solid pairs only ever get OnCollisionEnter, whereas Unity resolves contacts
        /// and also sends OnCollisionStay and OnCollisionExit.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var g in Engine.objects.ToArray())
                if (g.activeInHierarchy && g.GetComponent<Rigidbody>() is Rigidbody rb && !rb.isKinematic)
                {
                    if (rb.useGravity) rb.velocity += gravity * dt;
                    rb.velocity = rb.velocity / (1 + rb.drag * dt);
                    rb.transform.position += rb.velocity * dt;
                }

            var live = Live();
            var boxes = new List<(Collider c, Vector3 min, Vector3 max, Rigidbody rb)>();
            foreach (var c in live) { c.Bounds(out var min, out var max); boxes.Add((c, min, max, c.attachedRigidbody)); }
            boxes.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= boxes[i].max.x; j++)
                {
                    var a = boxes[i]; var b = boxes[j];
                    if (a.c.gameObject == b.c.gameObject || (a.rb == null && b.rb == null)) continue;
                    if (a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    now.Add(a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
                }

            foreach (var (a, b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger, fresh = !touching.Contains((a, b));
                if (trigger) Both(a, b, fresh ? "OnTriggerEnter" : "OnTriggerStay");
                else if (fresh)
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a && b) Both(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Both(Collider a, Collider b, string message)
        {
            Engine.Send(a.gameObject, message, b);
            Engine.Send(b.gameObject, message, a);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);

        /// <summary>
        /// Triggers are always skipped, and a ray that starts inside a box hits it at its origin,
        /// whereas Unity hits triggers by default and does not report colliders that contain the
        /// ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in Live())
            {
                if (c.isTrigger) continue;
                c.Bounds(out var min, out var max);
                if (Slab(ray, min, max, out float t) && t <= best) { best = t; hitInfo.collider = c; }
            }
            if (hitInfo.collider == null) return false;
            hitInfo.point = ray.origin + ray.direction * best;
            return true;
        }

        static bool Slab(Ray ray, Vector3 min, Vector3 max, out float near)
        {
            near = 0; float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            return true;
        }
    }
}
