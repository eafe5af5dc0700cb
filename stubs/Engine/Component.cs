// Engine stand-in: Component, Behaviour and MonoBehaviour (the scripts' base: life cycle messages and coroutines).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledState, started;

        public Component()
        {
            go = Engine.constructing;
        }

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>Enabled behaviours get Update; turning it off/on calls OnDisable/OnEnable (coroutines go on).</summary>
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!awoken || !Engine.Live(go) || !go.activeInHierarchy) return;
                if (value && !enabledState)
                {
                    enabledState = true;
                    Engine.Send(this, "OnEnable");
                }
                else if (!value && enabledState)
                {
                    enabledState = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; it then goes on each frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, this) && co.routine == routine) co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this)) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, this)) co.Stop();
            }
        }
    }
}
