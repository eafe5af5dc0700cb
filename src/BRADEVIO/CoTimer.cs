using System;
using System.Collections;
using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Timer run by a coroutine on its owner, counting in steps of tickStep seconds and raising OnTimer when the time is reached.
    /// </summary>
    public class CoTimer
    {
        private float time;
        private readonly MonoBehaviour owner;
        private readonly bool loop;
        private readonly float tickStep;
        private float elapsed;
        private Coroutine routine;

        public event Action OnTimer;

        public CoTimer(float time, MonoBehaviour owner, bool loop, float tickStep)
        {
            this.time = time;
            this.owner = owner;
            this.loop = loop;
            this.tickStep = tickStep;
        }

        /// <summary>
        /// Starts counting from zero (again, if it was already counting).
        /// </summary>
        public void Start()
        {
            Reset();
            routine = owner.StartCoroutine(Run());
        }

        /// <summary>
        /// Stops counting and goes back to zero.
        /// </summary>
        public void Reset()
        {
            if (routine != null && owner != null)
            {
                owner.StopCoroutine(routine);
            }
            routine = null;
            elapsed = 0;
        }

        /// <summary>
        /// Sets the time to reach; restart puts the count back to zero.
        /// </summary>
        public void SetTime(float time, bool restart)
        {
            this.time = time;
            if (restart)
            {
                elapsed = 0;
            }
        }

        private IEnumerator Run()
        {
            do
            {
                while (elapsed < time)
                {
                    yield return new WaitForSeconds(tickStep);
                    elapsed += tickStep;
                }
                elapsed = 0;
                if (!loop)
                {
                    // Done before OnTimer, which may start the timer again
                    routine = null;
                }
                OnTimer?.Invoke();
            }
            while (loop);
        }
    }
}
