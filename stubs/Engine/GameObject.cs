// Engine stand-in: GameObject, the engine's object that holds components in a hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>The scene of this object when it is a root (null: a prefab).</summary>
        internal SceneState scene;
        internal bool active = true;
        internal static long created;
        /// <summary>Creation order: a scene wakes the objects its build created, even those it kept by DontDestroyOnLoad.</summary>
        internal readonly long serial = ++created;

        public GameObject(string name)
        {
            m_name = name;
            scene = Engine.CreationScene();
            Attach(new Transform(), this);
            Engine.objects.Add(this);
        }

        internal static void Attach(Component c, GameObject go)
        {
            c.go = go;
            go.components.Add(c);
        }

        /// <summary>
        /// Any int is accepted as the layer here, unlike Unity, which takes only 0 to 31 and logs
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!Engine.Live(this)) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the component (and first the ones its RequireComponent names); Awake/OnEnable at once if active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in req.types)
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            Component c = Engine.NewComponent(componentType, this);
            Serial.Fill(c, componentType, 0);
            if (Engine.Live(this) && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            Collect(this, found, true, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>This object's and its descendants' components of type T, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive, true);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive, bool deep)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T t) found.Add(t);
            }
            if (!deep) return;
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, found, includeInactive, true);
            }
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                // The name is compared whole, so a hierarchy path such as "Parent/Child" finds
                // nothing here, whereas Unity's GameObject.Find also takes such paths.
                if (!go.destroyed && go.m_name == name && Engine.SceneOf(go) != null && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}
