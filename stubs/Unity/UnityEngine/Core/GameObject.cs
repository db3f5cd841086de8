// Stand-in for UnityEngine.GameObject (Unity engine): a named object holding a Transform and components, active or
// not; SetActive and AddComponent drive Awake/OnEnable/OnDisable through the player loop (UnityHost).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        /// <summary>A prefab kept as an asset (Resources registry): never active in the hierarchy, never updated.</summary>
        internal bool isAsset;

        /// <summary>The scene of a root object (children take their root's).</summary>
        internal string sceneName;

        private Transform cachedTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            cachedTransform = rect ? new RectTransform() : new Transform();
            cachedTransform.owner = this;
            this.components.Add(cachedTransform);
            sceneName = SceneManagement.SceneManager.ActiveSceneName;
            UnityHost.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform
        {
            get { CheckAlive(); return cachedTransform; }
        }

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = cachedTransform; t != null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (!go.active || go.isAsset || go.destroyed) return false;
                }
                return !destroyed;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            // In this stub a destroyed object returns here and nothing happens. Unity throws
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (active == value || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            if (activeInHierarchy != before) UnityHost.OnActiveInHierarchyChanged(this, !before);
        }

        /// <summary>Replaces the Transform by a RectTransform with the same place and children (as Unity does).</summary>
        internal void UseRectTransform()
        {
            if (cachedTransform is RectTransform) return;
            var rt = new RectTransform();
            rt.owner = this;
            rt.CopyFrom(cachedTransform);
            components[0] = rt;
            cachedTransform.destroyed = true;
            cachedTransform = rt;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => UnityHost.AddComponent(this, componentType);

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public Component GetComponentInChildren(Type type, bool includeInactive)
            => InChildren(type, includeInactive).FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public Component GetComponentInParent(Type type, bool includeInactive) => InParents(type, includeInactive).FirstOrDefault();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        private IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in GetComponents(type)) yield return c;
            foreach (Transform child in cachedTransform.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive))
                    yield return c;
        }

        private IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (Transform t = cachedTransform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.GetComponents(type)) yield return c;
            }
        }

        // ---- messages ----

        /// <summary>An object with a mesh filter, a renderer and a collider of the shape (a cube gets a BoxCollider).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The mesh is a new Mesh named after the shape, not the built-in shape geometry that
            // Unity's CreatePrimitive assigns.
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            // Only the cube gets its matching collider here. Unity gives a sphere a
            // SphereCollider, a capsule or cylinder a CapsuleCollider, and a quad a MeshCollider.
            // This stub gives the sphere, capsule and cylinder a MeshCollider and the quad no
            // collider.
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else if (type != PrimitiveType.Quad) go.AddComponent<MeshCollider>();
            return go;
        }

        // ---- finding ----

        /// <summary>Finds an active object by name, or by a path "a/b/c" from a root ("/a/b" for a root only).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in UnityHost.LiveGameObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
                foreach (GameObject go in UnityHost.LiveGameObjects().Where(g => g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return UnityHost.LiveGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
