// Engine stand-in: Animator (a store of parameters, no playback), its controllers and AnimationClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized]
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>A bool parameter, or whether a trigger is set.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;

        public void SetInteger(string name, int value) => ints[name] = value;

        public void SetTrigger(string name) => bools[name] = true;

        public void ResetTrigger(string name) => bools[name] = false;

        /// <summary>
        /// Does nothing here, so no state starts and no animation events fire; in Unity it switches
        /// to the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] clips;

        /// <summary>The clips the controller uses (the host sets them).</summary>
        public virtual AnimationClip[] animationClips
        {
            // Here the clips are assigned from outside; in Unity they come from the controller
            // asset, and the property cannot be set.
            get => clips ?? new AnimationClip[0];
            set => clips = value;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        /// <summary>Its own clips if set, else its controller's.</summary>
        public override AnimationClip[] animationClips
        {
            get
            {
                var own = base.animationClips;
                return own.Length > 0 || runtimeAnimatorController == null ? own : runtimeAnimatorController.animationClips;
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }
}
