using System;
using UnityEngine;

namespace BRADEVIO.Internal
{
    /// <summary>
    /// Sits beside an Animator and passes on the animation events that call it.
    /// </summary>
    public class AnimationEventListener : MonoBehaviour
    {
        public event Action<string> OnAnimationEvent;

        /// <summary>
        /// Called by an animation event; raises OnAnimationEvent with its name.
        /// </summary>
        public void RaiseEvent(string eventName)
        {
            OnAnimationEvent?.Invoke(eventName);
        }
    }
}
