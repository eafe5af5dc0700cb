namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// The kind of pointer the input manager reads.
	/// </summary>
	public enum PointerType
	{
		Mouse,
		Touch,
		SimulatedMouse
	}
}
