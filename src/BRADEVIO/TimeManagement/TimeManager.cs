using UnityEngine;

namespace BRADEVIO.TimeManagement
{
    /// <summary>
    /// Changes the world's time scale and puts the previous one back.
    /// </summary>
    public class TimeManager : MonoSingleton<TimeManager>
    {
        private float previousTimeScale = 1.0f;

        /// <summary>
        /// Sets the time scale, remembering the current one.
        /// </summary>
        public void SetWorldTime(float time)
        {
            previousTimeScale = Time.timeScale;
            Time.timeScale = time;
        }

        /// <summary>
        /// Puts back the time scale that SetWorldTime replaced.
        /// </summary>
        public void ResetWorldTime()
        {
            Time.timeScale = previousTimeScale;
        }
    }
}
