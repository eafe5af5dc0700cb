/*
 * Produces an axis value from either a pair of keys or the mouse wheel, recomputed each time
 * Update runs. The constructor used fixes the axis kind: the name-only form builds a mouse-wheel
 * axis, and the form with keys builds a virtual axis. Value carries state between frames and is
 * eased back toward zero by gravity. Interacting reports raw input on the current frame, and Reset
 * zeroes the value.
 */
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	[System.Serializable]
	public class AxisTracker : InputTracker
	{
		[SerializeField] private AxisType axisType;
		public AxisType AxisType => axisType;

		public KeyCode positiveKey;
		public KeyCode negativeKey;
		public float sensitivity = 1.0f;
		public float gravity = 1.0f;

		private float value;

		public AxisTracker(string name, float sensitivity,
			float gravity) : base(name)
		{
			this.sensitivity = sensitivity;
			this.gravity = gravity;
			axisType = AxisType.MouseWheel;
		}

		public AxisTracker(string name, float sensitivity,
			float gravity, KeyCode positive, KeyCode negative) : base(name)
		{
			this.sensitivity = sensitivity;
			this.gravity = gravity;
			axisType = AxisType.VirtualAxis;
			this.positiveKey = positive;
			this.negativeKey = negative;
		}

		public float Value => value;

		public bool Interacting {
			get
			{
				switch (axisType)
				{
					case AxisType.MouseWheel:
						return Input.mouseScrollDelta.y != 0;
					case AxisType.VirtualAxis:
						// Either key counts, so this reports interaction while Value is still
						// easing in.
						return Input.GetKey(positiveKey) || Input.GetKey(negativeKey);
					case AxisType.JoystickPad:
						return false;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Lets a tracker be tested directly in a condition: null gives false, and so does a Value
		/// of zero.
		/// </summary>
		public static implicit operator bool(AxisTracker exists)
		{
			return exists != null && exists.Value != 0;
		}

		public override void Update()
		{
			if (axisType == AxisType.VirtualAxis)
			{
				// The positive key wins when both keys are held. Clamp01 also snaps a negative
				// value to zero. At -0.5 with deltaTime*sensitivity of 0.02, the sum -0.48 clamps
				// to 0, so reversing direction starts from rest.
				if (Input.GetKey(positiveKey))
				{
					value = Mathf.Clamp01(value + Time.deltaTime * sensitivity);
				}
				else if (Input.GetKey(negativeKey))
				{
					// Mirrors the positive branch but clamps to -1..0, so a positive value drops
					// straight to zero.
					value = Mathf.Clamp(value - Time.deltaTime * sensitivity, -1f, 0f);
				}
				else
				{
					value = Mathf.MoveTowards(value, 0, Time.deltaTime * gravity);
				}

				return;
			}

			if (axisType == AxisType.MouseWheel)
			{
				if (Input.mouseScrollDelta.y != 0)
				{
					// Scroll is added without deltaTime. One notch of 1 with sensitivity 0.5 moves
					// Value by 0.5 in one frame, and gravity pulls it back on frames without
					// scrolling.
					value = Mathf.Clamp(value + Input.mouseScrollDelta.y * sensitivity, -1f, 1f);
				}
				else
				{
					value = Mathf.MoveTowards(value, 0, Time.deltaTime * gravity);
				}
			}
		}

		public override void Reset()
		{
			value = 0f;
		}
	}
}
