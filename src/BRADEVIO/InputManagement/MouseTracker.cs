/*
 * Pointer tracker that takes its position from Input.mousePosition and exposes the left, right and
 * middle mouse buttons as its button trackers.
 */
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// Tracker that utilizes mouse input.
	/// </summary>
	public class MouseTracker : PointerTracker
	{
		public override Vector3 GetPosition()
		{
			return Input.mousePosition;
		}

		public MouseTracker()
		{
			buttons = new KeyTracker[]
			{
				new MouseKeyTracker("Button0", KeyCode.Mouse0),
				new MouseKeyTracker("Button1", KeyCode.Mouse1),
				new MouseKeyTracker("Button2", KeyCode.Mouse2)
			};
		}
	}
}
