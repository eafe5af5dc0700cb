// Engine stand-in: Object, the base of everything the engine owns (name, Instantiate, Destroy, Find, null when destroyed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_name : m_name;
            set
            {
                if (this is Component c) c.gameObject.m_name = value;
                else m_name = value;
            }
        }

        /// <summary>A copy for objects that are neither GameObject nor Component.</summary>
        internal virtual Object CloneObject() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

        /// <summary>Destroys the object at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null) Engine.pendingDestroys.Add((obj, t > 0f ? Engine.time + t : -1d));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the object's root (and all under it) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            GameObject root = go.transform.root.gameObject;
            if (root.scene != null) root.scene = Engine.ddolScene;
        }

        /// <summary>The active objects (T may be GameObject) and the components of active objects that are T.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || Engine.SceneOf(go) == null || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }
}
