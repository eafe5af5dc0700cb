/*
 * Moves, turns, speaks and animates a scene character, and reports the end of each action through
 * OnTalkFinished, OnMoveFinished and OnAnimationFinished. Move builds a waypoint list, taken from
 * the scene's NavMesh2D when there is one, and Tick walks through it each frame. Say and
 * PlayAnimation start timer coroutines whose handles let Stop cancel them early and still fire
 * their callbacks. The idle, move and talk triggers are all cleared before one is set, and the
 * facing and speed are mirrored into CharacterData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRADEVIO.Navigation;
using UnityEngine;


public abstract class Character : TangibleElement
{
	// Exposed to implementations
	public float moveSpeed = 1;
	/// <summary>
	/// These are scene references; StoreData hands each one to this character's stored inventory
	/// and throws if any entry is missing.
	/// </summary>
	public List<Article> inventoryArticles = new List<Article>();
	public System.Action OnTalkFinished;
	public System.Action OnMoveFinished;
	public System.Action OnAnimationFinished;
	/// <summary>
	/// StoreData copies this into Data.facing, but Face writes Data.facing directly and never
	/// updates this field.
	/// </summary>
	public Direction facing;


	public string TalkTranscript
	{
		get
		{
			return talkTranscript;
		}

		private set
		{
			talkTranscript = value;
		}
	}


	public CharacterData Data
	{
		get
		{
			return (CharacterData) RawData;
		}
	}


	// Hidden from implementations
	private List<Vector2> translateNodes = new List<Vector2>();
	/// <summary>
	/// IGNORE means no turn on arrival; StopMoving applies any other value once and then resets it
	/// to IGNORE.
	/// </summary>
	private Direction movementEndFacing = Direction.IGNORE;
	private bool moving;
	/// <summary>
	/// This is non-null only while a talk timer runs, and StopTalking uses it both to decide
	/// whether to fire OnTalkFinished and to cancel the coroutine.
	/// </summary>
	private IEnumerator waitForTalkHandler;
	private IEnumerator waitForAnimationHandler;
	private string talkTranscript = string.Empty;
	private Animator animator;
	private AnimationController animationController;
	private const string IDLE_ANIMATION = "IdleTrigger";
	private const string MOVE_ANIMATION = "MoveTrigger";
	private const string TALK_ANIMATION = "TalkTrigger";
	/// <summary>
	/// This integer animator parameter receives the Direction value cast to int.
	/// </summary>
	private const string DIRECTION_ANIMATION = "Direction";


	public override void Initialize(bool runtimeCreation, Data forcedData = null)
	{
		animator = GetComponentInChildren<Animator>();
		animationController = GetComponentInChildren<AnimationController>();

		base.Initialize(runtimeCreation, forcedData);

		// This applies the stored facing, so the animator starts out in the persisted direction.
		Face(Data.facing);
	}


	/// <summary>
	/// Makes the character talk to the screen.
	/// </summary>
	/// <param name="transcript">what will appear</param>
	/// <returns>the needed amount of seconds to display the transcript (can be used to call Coroutines)</returns>
	public float Say(string transcript)
	{
		// Ending the current talk, walk or animation first fires their finish callbacks.
		Stop();

		TalkTranscript = transcript;
		// The display time grows with length: a 20-character line gives 1.5 + 20 * 0.05 = 2.5
		// seconds.
		float duration = 1.5f + transcript.Length * 0.05f;

		waitForTalkHandler = WaitForTalk(duration);
		StartCoroutine(waitForTalkHandler);

		SetAnimationTrigger(TALK_ANIMATION);

		return duration;
	}


	/// <summary>
	/// Starts the character moving towards a coordinate. It's possibility to avoid the navigation mesh can be set.
	/// </summary>
	/// <param name="pos">the target position</param>
	/// <param name="endUpFacing">the direction to be faced when it arrives at the position</param>
	/// <param name="ignorePathfinding">true if it should use the navigation mesh, false otherwise</param>
	/// <returns>the approximate amount of seconds until it arrives</returns>
	public float Move(Vector2 pos, Direction endUpFacing = Direction.IGNORE, bool ignorePathfinding = false)
	{
		// When the character is already at the target, the move finishes at once with zero
		// duration and the waypoint list is left untouched.
		if (Mathf.Approximately(Vector2.Distance(transform.position, pos), 0))
		{
			if (OnMoveFinished != null)
			{
				OnMoveFinished();
			}

			return 0f;
		}

		translateNodes.Clear();

		NavMesh2D nav = FindObjectOfType<NavMesh2D>();
		if (nav != null && ignorePathfinding == false)
		{
			List<Vector2> path = nav.GetPath(transform.position, pos);
			if (path != null)
			{
				translateNodes.AddRange(path);
				// This drops the path's first node; the remaining nodes are the waypoints that
				// Tick reaches in order.
				translateNodes.RemoveAt(0);
			}
			else
			{
				translateNodes.Add(pos);
			}
		}
		else
		{
			translateNodes.Add(pos);
		}

		// The last waypoint, rather than pos, is checked here, because a navigation path may end
		// somewhere else; if it ends where the character stands, the move finishes at once.
		if (Mathf.Approximately(Vector2.Distance(transform.position, translateNodes[translateNodes.Count - 1]), 0))
		{
			if (OnMoveFinished != null)
			{
				OnMoveFinished();
			}

			return 0f;
		}

		movementEndFacing = endUpFacing;
		moving = true;

		// The estimate is path length over speed: walking from (0,0) via (3,0) to (3,4) at speed 2
		// gives (3 + 4) / 2 = 3.5 seconds.
		float distance = Vector2.Distance(transform.position, translateNodes[0]);
		for (int i = 0; i < translateNodes.Count - 1; i++)
		{
			distance += Vector2.Distance(translateNodes[i], translateNodes[i + 1]);
		}

		return distance / Data.moveSpeed;
	}


	/// <summary>
	/// Faces the character towards a cardinal direction.
	/// </summary>
	/// <param name="direction">the cardinal direction</param>
	public void Face(Direction direction)
	{
		// This sets the idle trigger; during a walk, Tick calls Face every frame and then replaces
		// it with the move trigger.
		SetAnimationTrigger(IDLE_ANIMATION);

		animator.SetInteger(DIRECTION_ANIMATION, (int) direction);
		Data.facing = direction;
	}


	/// <summary>
	/// Faces the character towards a coordinate.
	/// </summary>
	/// <param name="position">the target position to face</param>
	public void Face(Vector2 position)
	{
		Face(GetForwardDirection(position));
	}


	/// <summary>
	/// Stops the character from whatever it is doing.
	/// </summary>
	public void Stop()
	{
		StopTalking();
		// The guard means OnMoveFinished and the end facing fire only when a walk was actually in
		// progress.
		if (moving)
			StopMoving();
		StopAnimating();

		SetAnimationTrigger(IDLE_ANIMATION);
	}


	/// <summary>
	/// Starts an animation state if it can find one with the provided name.
	/// </summary>
	/// <param name="animationStateName">the state name on the animator controller</param>
	/// <returns>the approximate animation time</returns>
	public float PlayAnimation(string animationStateName)
	{
		Stop();
		// Called with no argument, this only clears the triggers that Stop set, so none of them
		// can override the state played below.
		SetAnimationTrigger();

		float approximateTime = 0.0f;
		// An AnimationController that knows the name supplies the duration; otherwise the length
		// of the controller clip with that exact name is used, or 0 if none matches.
		if (animationController != null && animationController.HasAnimation(animationStateName))
		{
			approximateTime = animationController.AnimationDuration(animationStateName);
		}
		else
		{
			foreach (AnimationClip c in animator.runtimeAnimatorController.animationClips)
			{
				if (c.name == animationStateName)
				{
					approximateTime = c.length;
					break;
				}
			}
		}

		animator.Play(animationStateName, 0, 0f);
		waitForAnimationHandler = WaitForAnimation(approximateTime);
		StartCoroutine(waitForAnimationHandler);

		return approximateTime;
	}


	public override void Clean()
	{
		// Each subscriber is removed one by one from all three callbacks, which leaves each
		// delegate field null.
		if (OnTalkFinished != null)
		{
			foreach (System.Action c in OnTalkFinished.GetInvocationList())
			{
				OnTalkFinished -= c;
			}
		}

		if (OnMoveFinished != null)
		{
			foreach (System.Action c in OnMoveFinished.GetInvocationList())
			{
				OnMoveFinished -= c;
			}
		}

		if (OnAnimationFinished != null)
		{
			foreach (System.Action c in OnAnimationFinished.GetInvocationList())
			{
				OnAnimationFinished -= c;
			}
		}
	}


	protected override void StoreData()
	{
		base.StoreData();

		Data.facing = facing;
		Data.moveSpeed = moveSpeed;

		// GiveTo builds each article's data on a temporary instance and adds it to this
		// character's stored inventory.
		foreach (Article a in inventoryArticles)
		{
			if (a == null)
			{
				throw new Exception("Character " + name + " in location " + Data.location + " has missing references in it's inventory.");
			}

			GameElement.GiveTo(a.GetType(), GetType(), a.name, name);
		}
	}


	protected override void Tick()
	{
		base.Tick();

		if (moving)
		{
			// The character turns toward the next waypoint every frame, so its facing follows each
			// bend of the path.
			Face(GetForwardDirection(translateNodes[0]));
			SetAnimationTrigger(MOVE_ANIMATION);

			// The step keeps the current z and moves at most deltaTime * moveSpeed toward the
			// waypoint; the position is saved to Data every frame.
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(translateNodes[0].x, translateNodes[0].y, transform.position.z), Time.deltaTime * Data.moveSpeed);
			Data.position = transform.position;
			if (Mathf.Approximately(Vector2.Distance(transform.position, translateNodes[0]), 0))
			{
				// A waypoint is dropped only once it has been reached, so a three-waypoint walk
				// ends after three arrivals.
				translateNodes.RemoveAt(0);
			}

			moving = translateNodes.Count != 0;

			if (!moving)
			{
				StopMoving();
				SetAnimationTrigger(IDLE_ANIMATION);
			}
		}
	}


	private IEnumerator WaitForTalk(float duration)
	{
		// The handle is still set at this point, so StopTalking fires OnTalkFinished before the
		// character returns to idle.
		yield return new WaitForSeconds(duration);

		StopTalking();

		SetAnimationTrigger(IDLE_ANIMATION);
	}


	private IEnumerator WaitForAnimation(float sec)
	{
		yield return new WaitForSeconds(sec);

		StopAnimating();

		SetAnimationTrigger(IDLE_ANIMATION);
	}


	private void StopTalking()
	{
		TalkTranscript = string.Empty;
		// Checking the handle means OnTalkFinished fires only when a talk was running, not on
		// every Stop.
		if (OnTalkFinished != null && waitForTalkHandler != null)
		{
			OnTalkFinished();
		}

		if (waitForTalkHandler != null)
		{
			StopCoroutine(waitForTalkHandler);
			waitForTalkHandler = null;
		}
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


	private void StopMoving()
	{
		moving = false;

		// The turn to the end direction happens once and is then cleared, so a later walk without
		// one keeps the heading it arrived with.
		if (movementEndFacing != Direction.IGNORE)
		{
			Face(movementEndFacing);
			movementEndFacing = Direction.IGNORE;
		}

		if (OnMoveFinished != null)
		{
			OnMoveFinished();
		}
	}


	private Direction GetForwardDirection(Vector2 position)
	{
		float x = position.x - transform.localPosition.x;
		float y = position.y - transform.localPosition.y;
		float direction = 0;

		// These branches build the offset's angle in [0, 2π); for example, an offset of (-1, 1)
		// gives atan(-1) + π = 3π/4.
		if (x > 0)
		{
			if (y >= 0)
			{
				direction = Mathf.Atan(y / x);
			}
			else
			{
				direction = Mathf.Atan(y / x) + 2 * Mathf.PI;
			}
		}
		else
		{
			// An offset of (0, 0) falls through to 3π/2, which maps to DOWN.
			if (x == 0)
			{
				if (y > 0)
				{
					direction = Mathf.PI / 2;
				}
				else
				{
					direction = 3 * Mathf.PI / 2;
				}
			}

			if (x < 0)
			{
				direction = Mathf.Atan(y / x) + Mathf.PI;
			}
		}

		// RIGHT and LEFT each cover 160° and UP and DOWN 20°; for example, 3π/4 (135°) lies in
		// (100°, 260°] and gives LEFT.
		if (direction <= 4 * Mathf.PI / 9 || direction >= 14 * Mathf.PI / 9)
		{
			return Direction.RIGHT;
		}
		else if (direction > 4 * Mathf.PI / 9 && direction <= 5 * Mathf.PI / 9)
		{
			return Direction.UP;
		}
		else if (direction > 5 * Mathf.PI / 9 && direction <= 13 * Mathf.PI / 9)
		{
			return Direction.LEFT;
		}
		else if (direction > 13 * Mathf.PI / 9 && direction < 14 * Mathf.PI / 9)
		{
			return Direction.DOWN;
		}

		// This is reached only when no sector matched, which the comparisons allow only for a NaN
		// angle.
		return Direction.DISTANCE;
	}


	/// <summary>
	/// All three triggers are cleared so that a stale one cannot fire a transition later; passing
	/// null only clears them.
	/// </summary>
	private void SetAnimationTrigger(string trigger = null)
	{
		animator.ResetTrigger(IDLE_ANIMATION);
		animator.ResetTrigger(MOVE_ANIMATION);
		animator.ResetTrigger(TALK_ANIMATION);

		if (trigger != null)
		{
			animator.SetTrigger(trigger);
		}
	}
}
