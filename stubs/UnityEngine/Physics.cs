// Stands in for the Unity engine's physics: colliders with trigger messages, rays and impulses.
// Boxes stay aligned to the world axes and capsules stand upright; nothing falls or collides.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        protected Vector3 World(Vector3 center) => transform.position + transform.rotation * center;

        // Each shape is a core (a box, a point or an upright segment) grown by Radius.
        internal abstract Vector3 Closest(Vector3 point);
        internal virtual float Radius => 0f;
        internal float Distance(Vector3 point) => (point - Closest(point)).magnitude - Radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Closest(Vector3 p)
        {
            // size and center are not scaled by the transform here, while Unity scales a box
            // collider with its object's lossy scale.
            Vector3 c = World(center), h = size * 0.5f;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p) => World(center);
        internal override float Radius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = World(center);
            float half = Mathf.Max(0f, height / 2f - radius);
            return new Vector3(c.x, Mathf.Clamp(p.y, c.y - half, c.y + half), c.z);
        }
        internal override float Radius => radius;
    }

    /// <summary>
    /// Only Impulse exists here, while Unity's ForceMode also has Force, Acceleration and
    /// VelocityChange; AddForce and AddTorque ignore the mode.
    /// </summary>
    public enum ForceMode { Impulse }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        float maxSpin = 7f;
        Vector3 impulse;

        public float maxAngularVelocity
        {
            get => maxSpin;
            set
            {
                maxSpin = value;
                CapSpin();
            }
        }

        // A kinematic body ignores forces, as in Unity, and an impulse lands only at the next
        // physics step, so velocity doesn't show it until then.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            impulse += force / mass;
            Physics.pushed.Add(this);
        }

        internal void Step()
        {
            velocity += impulse;
            impulse = Vector3.zero;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            // The torque goes straight into angular velocity here, while Unity's rigidbody applies
            // it through the body's inertia tensor.
            angularVelocity += torque;
            CapSpin();
        }

        void CapSpin()
        {
            if (angularVelocity.magnitude > maxSpin) angularVelocity = angularVelocity.normalized * maxSpin;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody;
        public Transform transform;
    }

    public static class Physics
    {
        // Every layer but Ignore Raycast.
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<Rigidbody> pushed = new HashSet<Rigidbody>();

        static List<Collider> Colliders()
        {
            var found = new List<Collider>();
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled) found.Add(col);
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// The nearest collider along the ray; as in Unity, one that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (var col in Colliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0 || col.Distance(origin) <= 0f) continue;
                // Each step goes as far as the distance to the shape, so it can't pass through it.
                float limit = Mathf.Clamp(found ? hitInfo.distance : maxDistance, 0f, 1e5f);
                float t = 0f;
                for (int i = 0; i < 200 && t <= limit; i++)
                {
                    Vector3 p = origin + dir * t;
                    float d = col.Distance(p);
                    if (d < 1e-4f)
                    {
                        Rigidbody body = col.attachedRigidbody;
                        hitInfo = new RaycastHit
                        {
                            point = p, normal = (p - col.Closest(p)).normalized, distance = t, collider = col,
                            rigidbody = body, transform = body != null ? body.transform : col.transform
                        };
                        found = true;
                        break;
                    }
                    t += d;
                }
            }
            return found;
        }

        // OnTriggerEnter, Stay and Exit go to both objects while a trigger overlaps another collider.
        internal static void SendTriggers()
        {
            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && cols[i].gameObject != cols[j].gameObject && Touch(cols[i], cols[j]))
                        now.Add((cols[i], cols[j]));
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && cols.Contains(pair.Item1) && cols.Contains(pair.Item2)) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (var c in pair.a.gameObject.components.ToArray()) Engine.Send(c, message, pair.b);
            foreach (var c in pair.b.gameObject.components.ToArray()) Engine.Send(c, message, pair.a);
        }

        // Projects back and forth between the two cores, which meets their nearest points.
        static bool Touch(Collider a, Collider b)
        {
            Vector3 pa = a.transform.position, pb = pa;
            for (int i = 0; i < 16; i++)
            {
                pb = b.Closest(pa);
                pa = a.Closest(pb);
            }
            return (pa - pb).magnitude <= a.Radius + b.Radius + 1e-4f;
        }

        // The physics step after a frame: the impulses added during it land.
        internal static void Step()
        {
            foreach (var body in pushed) body.Step();
            pushed.Clear();
        }

        internal static void Clear()
        {
            touching.Clear();
            pushed.Clear();
        }
    }
}
