// Stand-in for the game engine's physics (Collider, BoxCollider, SphereCollider, Rigidbody,
// Collision, LayerMask, Physics, RaycastHit), plain: colliders are spheres or boxes at their
// transforms; OverlapSphere and Raycast test them with layer masks; each fixed step a Rigidbody
// moves by its velocity, then overlapping colliders where one is a trigger get
// OnTriggerEnter/Stay/Exit and touching solid colliders where a moving Rigidbody takes part get
// OnCollisionEnter/Stay/Exit. No solver: nothing pushes bodies apart, and there is no gravity
// (no ground would hold a body up).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or its nearest parent, as the engine attaches it.</summary>
        internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.isAsset; } }

        internal abstract Vector3 WorldCenter { get; }

        /// <summary>Radius of a sphere about WorldCenter that holds the whole collider.</summary>
        internal abstract float BoundingRadius { get; }

        /// <summary>The nearest point of this collider to a world point (the point itself when inside).</summary>
        internal abstract Vector3 ClosestPoint(Vector3 point);

        /// <summary>Distance along the ray to where it enters this collider; false if it misses or starts inside.</summary>
        internal abstract bool RayEntry(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }
        internal override float BoundingRadius { get { return WorldRadius; } }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 c = WorldCenter, d = point - c;
            float r = WorldRadius;
            return d.magnitude <= r ? point : c + d.normalized * r;
        }

        internal override bool RayEntry(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter, m = origin - c;
            float r = WorldRadius;
            float b = Dot(m, direction), q = Dot(m, m) - r * r;
            if (q <= 0) return false;
            float disc = b * b - q;
            if (b > 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + direction * distance - c).normalized;
            return true;
        }

        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return (Vector3.Scale(size * 0.5f, transform.lossyScale)).magnitude; } }

        /// <summary>The box's world axes and half sizes along them.</summary>
        internal void Frame(out Vector3[] axes, out float[] half)
        {
            Quaternion r = transform.rotation;
            axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            Vector3 s = Vector3.Scale(size * 0.5f, transform.lossyScale);
            half = new[] { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) };
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Frame(out var axes, out var half);
            Vector3 c = WorldCenter, d = point - c, result = c;
            for (int i = 0; i < 3; i++)
                result += axes[i] * Mathf.Clamp(Physics.Dot(d, axes[i]), -half[i], half[i]);
            return result;
        }

        internal override bool RayEntry(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Frame(out var axes, out var half);
            Vector3 d = origin - WorldCenter;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = Physics.Dot(d, axes[i]), v = Physics.Dot(direction, axes[i]);
                if (Math.Abs(v) < 1e-8f)
                {
                    if (o < -half[i] || o > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o) / v, t2 = (half[i] - o) / v;
                Vector3 n = axes[i] * -Math.Sign(v);
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; normal = n; }
                exit = Math.Min(exit, t2);
                if (enter > exit) return false;
            }
            if (enter < 0) return false;
            distance = enter;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        /// <summary>Radians per second about its axis, as the engine keeps it.</summary>
        public Vector3 angularVelocity = Vector3.zero;
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>A force over one fixed step on a body of unit mass, in world axes.</summary>
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }

        /// <summary>A force over one fixed step, in the body's own axes.</summary>
        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }

        internal void Move(float dt)
        {
            transform.position += velocity * dt;
            float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        static LayerMask() { Host.OnReset += ResetLayers; ResetLayers(); }

        /// <summary>The engine's built-in layers; the game's own layers are added as it names them.</summary>
        static void ResetLayers()
        {
            layers.Clear();
            layers["Default"] = 0;
            layers["TransparentFX"] = 1;
            layers["Ignore Raycast"] = 2;
            layers["Water"] = 4;
            layers["UI"] = 5;
        }

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        /// <summary>
        /// The layer of that name. The project's layer list is not shipped, so a name the game uses
        /// gets the next free user layer (8 to 31) the first time it is asked for, and keeps it.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (layers.TryGetValue(layerName, out int layer)) return layer;
            int next = Math.Max(8, layers.Values.Max() + 1);
            if (next > 31) return -1;
            layers[layerName] = next;
            return next;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var go in Host.Objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.Live) list.Add(col);
            return list;
        }

        /// <summary>Every live collider within the sphere, on a layer of the mask.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders().Where(c => InMask(c, layerMask) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        /// <summary>The nearest live collider the ray enters within maxDistance, on a layer of the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0) return false;
            bool found = false;
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || !c.RayEntry(origin, dir, out float d, out Vector3 n)) continue;
                if (d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, point = origin + dir * d, normal = n, distance = d };
                found = true;
            }
            return found;
        }

        // ---- the fixed step: bodies move, then contacts are reported --------------------------

        class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        static Physics() { Host.OnReset += () => contacts.Clear(); }

        static long Key(Collider a, Collider b) { return ((long)a.GetHashCode() << 32) | (uint)b.GetHashCode(); }

        /// <summary>Run by the host once per frame, after FixedUpdate.</summary>
        internal static void Step()
        {
            foreach (var go in Host.Objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var body in go.components.OfType<Rigidbody>().ToList())
                        if (!body.destroyed && !body.isKinematic) body.Move(Time.deltaTime);

            var colliders = LiveColliders();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var centers = colliders.Select(c => c.WorldCenter).ToList();
            var reach = colliders.Select(c => c.BoundingRadius).ToList();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    if ((centers[i] - centers[j]).magnitude > reach[i] + reach[j] || !Overlap(a, b)) continue;
                    if (a.GetHashCode() > b.GetHashCode()) { var t = a; a = b; b = t; }
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }

            var events = new List<KeyValuePair<Contact, string>>();
            foreach (var pair in now)
                events.Add(new KeyValuePair<Contact, string>(pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter"));
            // As in the engine, a contact ended by disabling or destroying a collider sends no Exit.
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live)
                    events.Add(new KeyValuePair<Contact, string>(pair.Value, "Exit"));
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;

            foreach (var e in events)
            {
                string method = (e.Key.trigger ? "OnTrigger" : "OnCollision") + e.Value;
                Send(e.Key.a, e.Key.b, method, e.Key.trigger);
                Send(e.Key.b, e.Key.a, method, e.Key.trigger);
            }
        }

        /// <summary>The message goes to the collider's object and to its Rigidbody's object, disabled scripts included.</summary>
        static void Send(Collider self, Collider other, string method, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            object arg = trigger ? (object)other : new Collision { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed || !b.awoken || !go.activeInHierarchy) continue;
                    if (Host.Call(b, method, arg) is IEnumerator routine) b.StartCoroutine(routine);
                }
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return Touches(b, sa.WorldCenter, sa.WorldRadius);
            if (b is SphereCollider sb) return Touches(a, sb.WorldCenter, sb.WorldRadius);
            return BoxesOverlap((BoxCollider)a, (BoxCollider)b);
        }

        static bool Touches(Collider c, Vector3 center, float radius) { return (c.ClosestPoint(center) - center).magnitude <= radius; }

        /// <summary>Separating-axis test of two oriented boxes.</summary>
        static bool BoxesOverlap(BoxCollider a, BoxCollider b)
        {
            a.Frame(out var ua, out var ea);
            b.Frame(out var ub, out var eb);
            Vector3 d = b.WorldCenter - a.WorldCenter;
            var tests = new List<Vector3>(ua.Concat(ub));
            foreach (var x in ua)
                foreach (var y in ub)
                {
                    Vector3 cross = Vector3.Cross(x, y);
                    if (cross.sqrMagnitude > 1e-8f) tests.Add(cross.normalized);
                }
            foreach (var axis in tests)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += ea[i] * Math.Abs(Dot(ua[i], axis));
                    rb += eb[i] * Math.Abs(Dot(ub[i], axis));
                }
                if (Math.Abs(Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }
    }
}
