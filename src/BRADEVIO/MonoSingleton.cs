using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Component of which a single instance lives: the first one to awake is kept, any later one destroys its object.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        [SerializeField] protected bool dontDestroyOnLoad;

        /// <summary>
        /// The live instance, else the first one found, else a new object carrying T.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = (T)this;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
            DoAwake();
        }

        /// <summary>
        /// Called on the kept instance when it awakes.
        /// </summary>
        protected virtual void DoAwake()
        {
        }
    }
}
