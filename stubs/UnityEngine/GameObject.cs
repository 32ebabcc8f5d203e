// Stand-in for Unity's GameObject: components, activation, tags and layers, messages by name, and
// the blank objects that stand for the unwritten content of scenes and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_keepOnLoad;
        // A blank object stands for content that no view file describes: Find and GetComponent fill it in.
        internal bool m_blank;
        // Names that a blank object's unwritten content does not hold (a view file's "absent"): Find does not make them.
        internal HashSet<string> m_absent;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool asset, params Type[] components)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            if (!asset) EngineLoop.RegisterRoot(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform p = m_transform.parent;
                return p == null ? !m_isAsset : p.gameObject.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Activated();
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_transform.SelfAndDescendants()) t.gameObject.m_activeSelf = state;
            Activated();
        }

        // Brings each behaviour below this object in line with its active state (Awake, OnEnable, OnDisable).
        internal void Activated()
        {
            foreach (Transform t in m_transform.SelfAndDescendants().ToList())
                foreach (Component c in t.gameObject.m_components.ToList())
                    if (c is Behaviour b) b.UpdateActiveState();
        }

        /// <summary>
        /// Unity logs an error when the tag is not defined in its tag manager, but this stub only
        /// compares the strings, so an unknown tag gives false and nothing is logged.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        // Unity 4's shortcuts to the object's components.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) InitSerializedFields(c, 0);
            c.Attach(this);
            m_components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            if (c is Behaviour b) b.UpdateActiveState();
            return c;
        }
        public Component AddComponent(string className) { return AddComponent(EngineLoop.FindType(className)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && IsAlive(c)) return c;
            // Unwritten content's collider is a box collider, as the game's colliders are.
            if (m_blank && type == typeof(Collider)) return AddComponent(typeof(BoxCollider));
            // Unity's GetComponent gives null when no component of the type is attached. A blank
            // object in this stub instead adds a new component of any concrete type that is asked
            // for and returns it, so it never gives null. Objects that are not blank give null, as
            // Unity does.
            if (m_blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component)) return AddComponent(type);
            return null;
        }
        public Component GetComponent(string type)
        {
            Type t = EngineLoop.FindType(type);
            return t == null ? null : GetComponent(t);
        }
        public T[] GetComponents<T>() { return m_components.Where(c => c is T && IsAlive(c)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && IsAlive(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(m_transform, type, includeInactive, found);
            return found.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.m_activeSelf) return;
            found.AddRange(t.gameObject.m_components.Where(c => type.IsInstanceOfType(c) && IsAlive(c)));
            foreach (Transform child in t.m_children.ToList()) Collect(child, type, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponents<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToList())
                if (c is MonoBehaviour mb && IsAlive(mb)) received |= EngineLoop.CallByName(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        /// <summary>
        /// The options argument is ignored: each object is sent the message with
        /// DontRequireReceiver, so nothing is logged when no script receives it. Unity logs an
        /// error in that case under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (Transform t in m_transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// As in BroadcastMessage, options is ignored and every level is sent DontRequireReceiver.
        /// A message that no script up the chain receives logs nothing, even under the default
        /// RequireReceiver, where Unity logs an error.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = m_transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in EngineLoop.Roots())
            {
                if (!root.activeInHierarchy || root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            if (parts.Length > 1 || name.StartsWith("/")) return null;
            return EngineLoop.AllSceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.AllSceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
        /// <summary>
        /// Unity's CreatePrimitive also adds a mesh filter, a renderer and a collider that fit the
        /// shape. This stub makes an empty object that has only its transform and is named after
        /// the shape, for example "Cube".
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name, true);
            copy.m_isAsset = false;
            copy.tag = tag; copy.layer = layer; copy.m_activeSelf = m_activeSelf; copy.m_blank = m_blank; copy.m_absent = m_absent;
            map[this] = copy;
            map[m_transform] = copy.m_transform;
            copy.m_transform.CopyLocal(m_transform);
            if (parent != null) copy.m_transform.AttachTo(parent);
            foreach (Component c in m_components)
            {
                if (c is Transform || !IsAlive(c)) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.m_components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
                map[c] = cc;
            }
            foreach (Transform child in m_transform.m_children) child.gameObject.CloneHierarchy(map, copy.m_transform);
            if (parent == null) EngineLoop.RegisterRoot(copy);
            return copy;
        }

        internal override void OnDestroyObject()
        {
            foreach (Transform child in m_transform.m_children.ToList()) EngineLoop.DestroyNow(child.gameObject);
            // The transform goes with the object itself: destroying it on its own would destroy the object again.
            foreach (Component c in m_components.ToList()) if (!(c is Transform)) EngineLoop.DestroyNow(c);
            m_transform.DetachFromParent();
            EngineLoop.UnregisterRoot(this);
            base.OnDestroyObject();
            m_transform.OnDestroyObject();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
