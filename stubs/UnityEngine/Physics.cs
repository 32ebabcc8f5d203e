// Stand-in for Unity's physics queries: Ray, RaycastHit, Collider, BoxCollider, Rigidbody, LayerMask and
// Physics.Raycast. A ray hits the object that the current touch targets (Input.SetTouchTarget, set by
// the host) when that object is active and has an enabled collider on a layer the mask takes. Triggers:
// when two enabled colliders, one a trigger, come to overlap in a frame, both objects get OnTriggerEnter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> s_all = new List<Collider>();
        public Collider() { s_all.Add(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>True when the touch targets this collider's object (see Physics).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            Collider target = Physics.TargetCollider();
            if (target != this) return false;
            hitInfo = Physics.MakeHit(this, ray.origin, ray.direction);
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public sealed class Rigidbody : Component
    {
    }

    public struct LayerMask
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>The layer of that name. The game's own layers (user layers from 8) are numbered in the
        /// order the game first names them, as the project's settings would have listed them.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            foreach (var pair in s_names) if (pair.Value == layerName) return pair.Key;
            for (int i = 8; i < 32; i++)
            {
                if (s_names.ContainsKey(i)) continue;
                s_names[i] = layerName;
                return i;
            }
            return -1;
        }
        public static string LayerToName(int layer) { return s_names.TryGetValue(layer, out string n) ? n : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        // The collider of the object the current touch targets: its own enabled collider, or on an object
        // that stands for unwritten scene content, the box collider that content would have had.
        internal static Collider TargetCollider()
        {
            GameObject target = Input.touchTarget;
            if (target == null || !target.activeInHierarchy) return null;
            Collider c = target.GetComponents<Collider>().FirstOrDefault(x => x.enabled);
            if (c == null && target.m_blank && target.GetComponents<Collider>().Length == 0) c = target.AddComponent<BoxCollider>();
            return c;
        }

        internal static RaycastHit MakeHit(Collider c, Vector3 origin, Vector3 direction)
        {
            Vector3 p = c.bounds.center;
            Vector3 d = direction.normalized;
            float along = Vector3.Dot(p - origin, d);
            return new RaycastHit { m_Collider = c, point = origin + d * along };
        }

        // Points (across the screen) made during a touch from places on the screen that the game chose itself (see
        // Camera): a ray from one of them hits what lies there, by the colliders' world bounds, not the touched object.
        // They are forgotten when the touch's target changes (see Input.SetTouchTarget).
        static readonly HashSet<Vector2> s_awayFromTheTouch = new HashSet<Vector2>();

        internal static void AwayFromTheTouch(Vector3 world)
        {
            if (Input.touchTarget == null) return;
            s_awayFromTheTouch.Add((Vector2)world);
        }

        internal static void ForgetPointsAwayFromTheTouch() { s_awayFromTheTouch.Clear(); }

        // A blank object's layer is unknown content, so it takes any mask; others must match.
        static bool InMask(GameObject go, int layerMask)
        {
            bool layerKnown = !go.m_blank || go.layer != 0;
            return !layerKnown || (layerMask & (1 << go.layer)) != 0;
        }

        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (s_awayFromTheTouch.Contains((Vector2)origin)) return CastByBounds(origin, direction, out hitInfo, maxDistance, layerMask);
            Collider c = TargetCollider();
            if (c == null || !InMask(c.gameObject, layerMask)) return false;
            hitInfo = MakeHit(c, origin, direction);
            return true;
        }

        // The nearest live collider whose world bounds the ray enters within its distance.
        static bool CastByBounds(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider c in Collider.s_all)
            {
                float along;
                if (!Live(c) || !InMask(c.gameObject, layerMask) || !Enters(c.bounds, origin, d, out along) || along > nearest) continue;
                nearest = along;
                hitInfo = new RaycastHit { m_Collider = c, point = origin + d * along };
                found = true;
            }
            return found;
        }

        // Where a ray enters a box, by the distance along it (0 when it starts inside).
        static bool Enters(Bounds b, Vector3 origin, Vector3 d, out float along)
        {
            float from = 0f, to = float.PositiveInfinity;
            Vector3 min = b.center - b.extents, max = b.center + b.extents;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) { along = 0f; return false; }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                from = Mathf.Max(from, Mathf.Min(t1, t2));
                to = Mathf.Min(to, Mathf.Max(t1, t2));
            }
            along = from;
            return from <= to;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, distance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, distance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Cast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Cast(origin, direction, out hitInfo, distance, layerMask); }
        public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
        public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, distance); }
        public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Cast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Cast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
        }

        /// <summary>Once a frame: each pair of a live trigger and another live collider that overlap now and did not
        /// in the last frame gets OnTriggerEnter on both objects, each with the other's collider.</summary>
        internal static void Simulate()
        {
            Collider.s_all.RemoveAll(c => !c);
            List<Collider> triggers = Collider.s_all.Where(c => c.isTrigger && Live(c)).ToList();
            if (triggers.Count == 0) { s_touching.Clear(); return; }
            List<Collider> all = Collider.s_all.Where(Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in triggers)
                foreach (Collider other in all)
                    if (other.gameObject != trigger.gameObject && Overlap(trigger.bounds, other.bounds)) now.Add((trigger, other));
            foreach ((Collider trigger, Collider other) in now.Where(p => !s_touching.Contains(p)).ToList())
            {
                if (Live(trigger) && Live(other)) trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                if (Live(trigger) && Live(other)) other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
            }
            s_touching = now;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, distance, layerMask) ? new[] { hit } : new RaycastHit[0];
        }
    }
}
