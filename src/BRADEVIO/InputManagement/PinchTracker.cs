/*
 * Reports each frame's change in distance between exactly two touches, and turns the shared
 * pointer off while the pinch lasts.
 */
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// Tracker that tracks the change in distance between 2 touches
	/// - Must have 2 simultaneous touches
	/// </summary>
	public class PinchTracker : InputTracker
	{
		private float delta;

		public PinchTracker(string name) : base(name)
        {
        }

		public float Delta => delta;

		public override void Update()
		{
			if (Input.touches.Length == 2)
			{
				InputManager.PointerEnabled = false;

				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);

				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

				// Positive when the fingers move together: a previous distance of 100 and a
				// current one of 80 give 20.
				delta = prevMagnitude - currentMagnitude;
			}
			else
			{
				// Any other touch count, including three, sets the pointer back on at every
				// update.
				InputManager.PointerEnabled = true;
				delta = 0;
			}
		}

		public override void Reset()
		{
			InputManager.PointerEnabled = true;
			delta = 0;
		}
	}
}
