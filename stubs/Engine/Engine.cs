// Engine stand-in: the engine's inner loop (objects, scenes, life cycle messages, coroutines, destroys, frames).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneState
    {
        internal string name;
        internal bool building;
    }

    internal static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<(string name, AsyncOperation op, int frame)> pendingLoads = new List<(string, AsyncOperation, int)>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static SceneState activeScene = new SceneState { name = "" };
        internal static SceneState ddolScene = new SceneState { name = "DontDestroyOnLoad" };
        private static SceneState buildingScene;
        internal static int prefabDepth;
        internal static GameObject constructing;
        internal static double time;
        internal static bool inStep, inEndOfFrame;

        internal static SceneState CreationScene() => prefabDepth > 0 ? null : buildingScene ?? activeScene;

        /// <summary>The scene of the object's root; null for prefabs.</summary>
        internal static SceneState SceneOf(GameObject go) => go.transform.root.gameObject.scene;

        /// <summary>Whether the object gets life cycle messages: alive, in a scene, and that scene is not being built.</summary>
        internal static bool Live(GameObject go)
        {
            SceneState s = SceneOf(go);
            return !go.destroyed && s != null && !s.building;
        }

        internal static Component NewComponent(Type type, GameObject go)
        {
            GameObject outer = constructing;
            constructing = go;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                GameObject.Attach(c, go);
                return c;
            }
            finally
            {
                constructing = outer;
            }
        }

        /// <summary>Calls the message if the component's class (or the nearest base that declares it) has it.</summary>
        internal static object Send(Component c, string message)
        {
            Type type = c.GetType();
            MethodInfo m;
            lock (messages)
            {
                if (!messages.TryGetValue((type, message), out m))
                {
                    for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                    messages[(type, message)] = m;
                }
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        private static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        /// <summary>Awake (once) then OnEnable (if enabled) for a component of an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && !c.enabledState && c.go.activeInHierarchy && Enabled(c))
            {
                c.enabledState = true;
                Send(c, "OnEnable");
            }
        }

        private static void WakeAll(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                if (!c.destroyed) Wake(c);
            }
        }

        /// <summary>The object became active in the hierarchy: Awake/OnEnable for it and its active descendants.</summary>
        internal static void Activate(GameObject go)
        {
            WakeAll(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
            }
        }

        /// <summary>The object became inactive: OnDisable for it and its descendants, their coroutines end.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                StopCoroutines(g);
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.enabledState) continue;
                    c.enabledState = false;
                    Send(c, "OnDisable");
                }
            }
        }

        private static List<GameObject> Hierarchy(GameObject go, List<GameObject> list = null)
        {
            list = list ?? new List<GameObject>();
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Hierarchy(child.gameObject, list);
            return list;
        }

        private static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner.go, go)) co.Stop();
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go);
                foreach (GameObject g in all)
                {
                    StopCoroutines(g);
                    foreach (Component c in g.components.ToArray())
                    {
                        if (!c.enabledState) continue;
                        c.enabledState = false;
                        Send(c, "OnDisable");
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken) Send(c, "OnDestroy");
                    }
                }
                go.transform.m_parent?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
                foreach (GameObject g in all)
                {
                    objects.Remove(g);
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                // Unlike Unity, nothing here refuses to remove a component that another component
                // on the object requires through RequireComponent.
                if (c is MonoBehaviour)
                {
                    foreach (Coroutine co in coroutines.ToArray())
                    {
                        if (ReferenceEquals(co.owner, c)) co.Stop();
                    }
                }
                if (c.enabledState)
                {
                    c.enabledState = false;
                    Send(c, "OnDisable");
                }
                if (c.awoken) Send(c, "OnDestroy");
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }
    }
}
