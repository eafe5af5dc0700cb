// Engine stand-in: UnityEngine.SceneManagement (SceneManager, Scene): scenes are built by the host's registered builders.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneState state;

        public string name => state?.name;

        /// <summary>The scene's root objects (not those kept by DontDestroyOnLoad).</summary>
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
            {
                if (state != null && !go.destroyed && go.transform.parent == null && go.scene == state) roots.Add(go);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { state = Engine.activeScene };

        /// <summary>The scene replaces the current one at the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueLoad(sceneName);
    }
}
