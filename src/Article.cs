/*
 * Plays one-shot animations on an article and tells listeners when each one ends. PlayAnimation
 * stops any running wait, starts the named animator state from its beginning, and starts a
 * coroutine that lasts as long as the clip. When that timer runs out, or when a new PlayAnimation
 * interrupts it, StopAnimating fires OnAnimationFinished. Initialize must run first because it
 * caches the child Animator.
 */
using System.Collections;
using UnityEngine;


public abstract class Article : TangibleElement
{
	// Exposed to implementations
	public System.Action OnAnimationFinished;


	public ArticleData Data
	{
		get
		{
			return (ArticleData) RawData;
		}
	}


	// Hidden from implementations
	private Animator animator;
	private IEnumerator waitForAnimationHandler;


	public override void Initialize(bool runtimeCreation, Data forcedData = null)
	{
		animator = GetComponentInChildren<Animator>();

		base.Initialize(runtimeCreation, forcedData);
	}


	public override void Clean()
	{
		if (OnAnimationFinished != null)
		{
			foreach (System.Action c in OnAnimationFinished.GetInvocationList())
			{
				OnAnimationFinished -= c;
			}
		}
	}


	/// <summary>
	/// Starts an animation state if it can find one with the provided name.
	/// </summary>
	/// <param name="animationStateName">the state name on the animator controller</param>
	/// <returns>the approximate animation time</returns>
	public float PlayAnimation(string animationStateName)
	{
		// This fires OnAnimationFinished for an animation that is still running, so its listeners
		// hear of the interruption before the new state starts.
		StopAnimating();

		// The time stays 0 when no clip has this exact name, so the finish callback comes almost
		// at once.
		float approximateTime = 0.0f;
		foreach (AnimationClip c in animator.runtimeAnimatorController.animationClips)
		{
			if (c.name == animationStateName)
			{
				approximateTime = c.length;
				break;
			}
		}

		animator.Play(animationStateName, 0, 0f);
		waitForAnimationHandler = WaitForAnimation(approximateTime);
		StartCoroutine(waitForAnimationHandler);

		return approximateTime;
	}


	private IEnumerator WaitForAnimation(float sec)
	{
		yield return new WaitForSeconds(sec);

		StopAnimating();
	}


	private void StopAnimating()
	{
		if (OnAnimationFinished != null && waitForAnimationHandler != null)
		{
			OnAnimationFinished();
		}

		if (waitForAnimationHandler != null)
		{
			StopCoroutine(waitForAnimationHandler);
			waitForAnimationHandler = null;
		}
	}
}
