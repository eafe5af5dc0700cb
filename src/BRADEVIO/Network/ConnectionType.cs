namespace BRADEVIO.Network
{
	/// <summary>
	/// The transport of a connection.
	/// </summary>
	public enum ConnectionType
	{
		TCP,
		SSL,
		UDP
	}
}
