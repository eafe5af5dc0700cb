namespace BRADEVIO.Network
{
	/// <summary>
	/// What happened on a connection.
	/// </summary>
	public enum NetworkEventType
	{
		CONNECTION_ACCEPTED,
		CONNECTION_REFUSED,
		CONNECTION_ENDED,
		MESSAGE_RECEIVED
	}
}
