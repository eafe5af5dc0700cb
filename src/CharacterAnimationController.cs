/*
 * Plays and queries named clips through the first Animator found in the object's children, which
 * the Animator property looks up on first use and caches. PlayAnimation restarts the named state
 * on layer 0 from its start and returns a duration that FindClip takes from a clip of the same
 * name in the runtime controller. A missing controller or clip gives a duration of 0 and
 * HasAnimation false.
 */
using UnityEngine;

/// <summary>
/// The characters' animation controller: plays, stops, knows and times named clips through the Animator in its children.
/// </summary>
public class CharacterAnimationController : AnimationController
{
    private const string IDLE_TRIGGER = "IdleTrigger";

    private Animator animator;

    private Animator Animator
    {
        get
        {
            // In Unity a destroyed Animator compares equal to null, so the lookup runs again after
            // the cached one is destroyed.
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>();
            }
            return animator;
        }
    }

    public override float PlayAnimation(string name)
    {
        Animator.Play(name, 0, 0f);
        return AnimationDuration(name);
    }

    public override void StopAnimation()
    {
        // Stopping only sets this trigger; the return to idle depends on the controller having a
        // transition that uses it.
        Animator.SetTrigger(IDLE_TRIGGER);
    }

    public override bool HasAnimation(string name)
    {
        return FindClip(name) != null;
    }

    public override float AnimationDuration(string name)
    {
        AnimationClip clip = FindClip(name);
        return clip != null ? clip.length : 0f;
    }

    private AnimationClip FindClip(string name)
    {
        RuntimeAnimatorController controller = Animator.runtimeAnimatorController;
        if (controller == null)
        {
            return null;
        }
        foreach (AnimationClip clip in controller.animationClips)
        {
            if (clip.name == name)
            {
                return clip;
            }
        }
        return null;
    }
}
