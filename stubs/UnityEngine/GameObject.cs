// Stand-in for UnityEngine.GameObject: components, active state with its messages, tags, layers,
// the registry of live objects behind Find/FindGameObjectWithTag, and blank placeholder objects
// (assets that are not in the repo) that answer lookups with blank children and components (a
// component made so has its fields filled as a prefab would, see FillFields).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        readonly Transform transformField;

        /// <summary>Not Unity API: a blank stand-in for a missing asset. Transform.Find and GetComponent
        /// on it answer with a blank child or component made on first lookup.</summary>
        public bool isPlaceholder;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        // Assets (loaded placeholders) are not registered: they are not in the scene.
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transformField = new Transform { go = this };
            components.Add(transformField);
            if (register) all.Add(this);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted; Unity throws when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                var p = transformField.parent;
                return p != null ? p.gameObject.activeInHierarchy : !isAsset;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            var before = Snapshot(this);
            activeSelfField = value;
            ApplyActivation(before);
        }

        // Records activeInHierarchy of every object under root, to compare after a change.
        internal static List<(GameObject go, bool was)> Snapshot(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            foreach (var go in root.transform.SelfAndDescendants()) list.Add((go.gameObject, go.gameObject.activeInHierarchy));
            return list;
        }

        internal static void ApplyActivation(List<(GameObject go, bool was)> before)
        {
            foreach (var (go, was) in before)
            {
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                foreach (var c in go.components.ToList())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (now) b.Activate();
                    else b.Deactivate();
                }
            }
        }

        // Wakes a freshly built (cloned) tree if it is active.
        internal static void Activate(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList())
                        if (c is Behaviour b && !c.destroyed) b.Activate();
        }

        // ---------- components ----------
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Not Unity API: a component built as a prefab would hold it (FillFields), before it
        /// wakes; the host adds what the prefab holds beyond its fields.</summary>
        public static event Action<Component> PrefabBuilt;

        public Component AddComponent(Type componentType) { return AddComponent(componentType, false); }

        Component AddComponent(Type componentType, bool fill)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            PlayerLoop.Register(c);
            if (fill) FillFields(c, 0);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        const int MaxDepth = 4;

        /// <summary>What a prefab holds for a component: each empty public field of a Unity
        /// object type gets a blank child named after it (fields of the game's own components too);
        /// then PrefabBuilt is raised for the component and for each one made for its fields.</summary>
        internal static void FillFields(Component owner, int depth)
        {
            foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly) continue;
                var type = f.FieldType;
                var current = f.GetValue(owner);
                // A field holding a Unity object is judged by its bool conversion and any other
                // value by null, so only empty fields are filled.
                if (current is UnityEngine.Object o ? o : current != null) continue;
                if (type == typeof(GameObject)) f.SetValue(owner, Child(owner, f.Name));
                else if (type == typeof(Transform)) f.SetValue(owner, Child(owner, f.Name).transform);
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                {
                    var c = Child(owner, f.Name).AddComponent(type);
                    f.SetValue(owner, c);
                    // The game's own component types are filled in turn, at most MaxDepth levels
                    // down, and raise PrefabBuilt at the end of that call; built-in types and
                    // those at the depth cap raise it here, so each made component raises it once.
                    if (depth < MaxDepth && type.Assembly != typeof(GameObject).Assembly) FillFields(c, depth + 1);
                    else PrefabBuilt?.Invoke(c);
                }
                else if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
                    f.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(type.GetGenericArguments()[0]))
                    f.SetValue(owner, Activator.CreateInstance(type));
            }
            PrefabBuilt?.Invoke(owner);
        }

        static GameObject Child(Component owner, string name)
        {
            // The child is registered like any scene object, so a Find by its plain name can
            // return it.
            var child = new GameObject(name);
            child.isPlaceholder = true;
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // Unity returns null here; a placeholder instead builds the component filled as a
            // prefab would, and later lookups find that same one.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type, true);
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T found) return found;
            }
            // Reached when nothing was found in the tree; the placeholder root then gets a new
            // component, where Unity would return null.
            if (isPlaceholder) return GetComponent<T>();
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren<Component>(false).Where(type.IsInstanceOfType).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T found) list.Add(found);
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T found) list.Add(found);
            }
            return list.ToArray();
        }


        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToList())
                    if (c is MonoBehaviour mb && !c.destroyed)
                        received |= Messages.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---------- lookups ----------
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                var first = path.Split('/')[0];
                var rest = path.Substring(first.Length).TrimStart('/');
                foreach (var go in all.ToList())
                {
                    if (go.destroyed || go.transform.parent != null || go.name != first || !go.activeInHierarchy) continue;
                    var t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return all.FirstOrDefault(go => !go.destroyed && go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// An undefined tag gives null here, whereas Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(go => !go.destroyed && go.tag == tag && go.activeInHierarchy);
        }

        // ---------- destruction ----------
        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy)
            {
                var before = Snapshot(this);
                activeSelfField = false;
                ApplyActivation(before);
                activeSelfField = true;
            }
            foreach (var t in transform.SelfAndDescendants().ToList())
            {
                var go = t.gameObject;
                foreach (var c in go.components.ToList()) c.DestroyNow();
                go.destroyed = true;
                all.Remove(go);
            }
            transform.SetParentRaw(null);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
