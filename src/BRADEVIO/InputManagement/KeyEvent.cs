namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// What a key tracker saw this frame.
	/// </summary>
	public enum KeyEvent
	{
		None,
		Down,
		Pressed,
		HoldStart,
		Hold,
		HoldEnd
	}
}
