// Engine stand-in: the engine's frame (Start, Update, coroutines, LateUpdate, end of frame, destroys), scene loads, Instantiate and Reset.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static void Step(float dt)
        {
            Input.NextFrame();
            Time.frameCount++;
            // Time.deltaTime here is dt scaled by timeScale with no upper limit, unlike Unity,
            // which caps it at Time.maximumDeltaTime, so one long step gives a large deltaTime
            // here.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            inStep = true;
            try
            {
                LoadScenes();
                foreach (GameObject go in objects.ToArray())
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c.started || !c.awoken || !Running(c)) continue;
                        c.started = true;
                        if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
                    }
                }
                // No FixedUpdate or physics step runs in this frame, unlike Unity, which calls
                // FixedUpdate before Update.
                Phase("Update");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.Ready(false)) co.Resume();
                }
                Phase("LateUpdate");
                inEndOfFrame = true;
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.Ready(true)) co.Resume();
                }
                inEndOfFrame = false;
                DestroyDue();
            }
            finally
            {
                inStep = inEndOfFrame = false;
            }
        }

        private static bool Running(Component c) => !c.destroyed && c.go.activeInHierarchy && Live(c.go) && Enabled(c);

        private static void Phase(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.started && Running(c)) Send(c, message);
                }
            }
        }

        private static void DestroyDue()
        {
            for (int round = 0; round < 100; round++)
            {
                Predicate<(Object obj, double time)> due = p => p.time < 0 || time >= p.time - 1e-6;
                List<(Object obj, double time)> list = pendingDestroys.FindAll(due);
                if (list.Count == 0) return;
                pendingDestroys.RemoveAll(due);
                foreach ((Object obj, double _) in list) DestroyNow(obj);
            }
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            if (name == null || !builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pendingLoads.Add((name, op, Time.frameCount));
            return op;
        }

        /// <summary>From the frame after the request: progress 0.9; the scene activates once allowSceneActivation is on.</summary>
        private static void LoadScenes()
        {
            while (pendingLoads.Count > 0)
            {
                (string name, AsyncOperation op, int frame) = pendingLoads[0];
                if (frame >= Time.frameCount) return;
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return;
                pendingLoads.RemoveAt(0);
                ActivateScene(name);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene, then Awake/OnEnable in creation order.</summary>
        private static void ActivateScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && go.scene != null && go.scene != ddolScene) DestroyNow(go);
            }
            var scene = new SceneState { name = name, building = true };
            activeScene = buildingScene = scene;
            long mark = GameObject.created;
            try
            {
                builders[name]();
            }
            finally
            {
                buildingScene = null;
                scene.building = false;
            }
            // No SceneManager.sceneLoaded or activeSceneChanged event is raised after a scene is
            // built, unlike Unity, which raises them on a scene load.
            foreach (GameObject go in objects.FindAll(g => g.serial > mark && SceneOf(g) != null))
            {
                if (!go.destroyed && go.activeInHierarchy) WakeAll(go);
            }
        }

        /// <summary>Instantiate: a GameObject's hierarchy (or a component's) copied with its serialized fields; other objects copied whole.</summary>
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneObject();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneTree(source, null, map, pairs);
            root.m_name += "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                Serial.Copy(from, to, from.GetType(), map, 0);
                Serial.Fill(to, to.GetType(), 0);
            }
            if (Live(root) && root.activeInHierarchy) Activate(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.m_name) { layer = source.layer };
            go.active = source.activeSelf;
            if (source.transform is RectTransform) go.transform.ReplaceWith(new RectTransform());
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.children.Add(go.transform);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add((source.transform, go.transform));
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = NewComponent(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        /// <summary>Destroys every object with its OnDisable/OnDestroy, as quitting does, and forgets scenes, prefabs, time and input.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.m_parent == null) DestroyNow(go);
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            builders.Clear();
            prefabs.Clear();
            activeScene = new SceneState { name = "" };
            ddolScene = new SceneState { name = "DontDestroyOnLoad" };
            buildingScene = null;
            prefabDepth = 0;
            time = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.ResetState();
            EngineHost.QuitRequested = false;
            PlayerPrefs.values = null;
        }
    }
}
