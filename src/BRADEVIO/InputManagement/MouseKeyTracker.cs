using UnityEngine;

namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// Key tracker for a mouse button (KeyCode.Mouse0 to Mouse6).
	/// </summary>
	public class MouseKeyTracker : KeyTracker
	{
		public MouseKeyTracker(string name, KeyCode keyCode) : base(name, keyCode)
		{
		}

		protected override bool GetDown()
		{
			return Input.GetMouseButtonDown(keyCode - KeyCode.Mouse0);
		}

		protected override bool GetUp()
		{
			return Input.GetMouseButtonUp(keyCode - KeyCode.Mouse0);
		}
	}
}
