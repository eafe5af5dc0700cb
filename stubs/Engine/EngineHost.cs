// Engine stand-in: the core part of EngineHost, through which the host registers scenes and prefabs and runs frames.
using System;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>SceneManager.LoadScene(name) runs build; the objects it creates belong to that scene.</summary>
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;

        /// <summary>Runs build outside every scene and life cycle; returns the prefab it makes.</summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            Engine.prefabDepth++;
            try
            {
                return build();
            }
            finally
            {
                Engine.prefabDepth--;
            }
        }

        /// <summary>Resources.LoadAll finds the components of this prefab.</summary>
        public static void RegisterPrefab(GameObject prefab) => Engine.prefabs.Add(prefab);

        /// <summary>Runs one frame of deltaTime seconds (before the time scale).</summary>
        public static void Step(float deltaTime) => Engine.Step(deltaTime);

        public static bool QuitRequested { get; internal set; }

        /// <summary>When set, Application.persistentDataPath returns it.</summary>
        public static string PersistentDataPath { get; set; }

        /// <summary>Destroys every object (with OnDisable/OnDestroy, as quitting does) and forgets scenes, prefabs, time and input (for tests).</summary>
        public static void Reset() => Engine.Reset();
    }
}
