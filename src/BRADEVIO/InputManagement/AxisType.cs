namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// The source of an axis tracker's value.
	/// </summary>
	public enum AxisType
	{
		MouseWheel,
		VirtualAxis,
		JoystickPad
	}
}
