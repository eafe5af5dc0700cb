using System;
using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Counts the frame time passed to Tick and calls back once when the set time is reached.
    /// </summary>
    public class Timer
    {
        private readonly float time;
        private readonly Action callback;
        private float elapsed;
        private bool running;

        public Timer(float time, Action callback)
        {
            this.time = time;
            this.callback = callback;
        }

        /// <summary>
        /// Starts counting from zero.
        /// </summary>
        public void Start()
        {
            elapsed = 0;
            running = true;
        }

        /// <summary>
        /// Stops counting and goes back to zero.
        /// </summary>
        public void Reset()
        {
            elapsed = 0;
            running = false;
        }

        /// <summary>
        /// Adds the frame time; calls back when the time is reached.
        /// </summary>
        public void Tick()
        {
            if (!running)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed >= time)
            {
                running = false;
                callback?.Invoke();
            }
        }
    }
}
