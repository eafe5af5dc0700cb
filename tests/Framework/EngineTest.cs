using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests.Framework
{
    /// <summary>
    /// A clean engine for each test: empty scenes, no prefabs, no game data, a temporary persistent data folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test object, so files saved by one test never reach another.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            // The engine and DataControl.DB are static, so each test starts by emptying them.
            Clean();
            EngineHost.PersistentDataPath = dataPath;
        }

        public virtual void Dispose()
        {
            // Cleaned before the folder goes, so nothing left running still points into it.
            Clean();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static void Clean()
        {
            EngineHost.Reset();
            DataControl.DB.Flush();
        }

        protected static void Step(int frames = 1, float deltaTime = 0.1f)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineHost.Step(deltaTime);
            }
        }

        /// <summary>Runs frames until done holds, at most maxFrames; sleepMs lets other threads work between frames.</summary>
        protected static bool StepUntil(Func<bool> done, int maxFrames = 500, float deltaTime = 0.05f, int sleepMs = 0)
        {
            // done is checked before each frame, so no frame runs when it already holds.
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                if (sleepMs > 0)
                {
                    System.Threading.Thread.Sleep(sleepMs);
                }
                EngineHost.Step(deltaTime);
            }
            // Checked once more, so a condition met on the last allowed frame still counts.
            return done();
        }

        protected static void LoadScene(string name, Action build)
        {
            // Registered before loading, so the load can find how to build the scene.
            EngineHost.RegisterScene(name, build);
            SceneManager.LoadScene(name);
        }
    }
}
