/*
 * Holds one network event's type, source connection and text payload; ResetEvent refills an
 * existing instance so pooled objects can be reused, and the typed constructor goes through it
 * too.
 */
namespace BRADEVIO.Network
{
	public class NetworkEvent
	{
		protected NetworkEventType	eventType;
		protected Connection		connection;
		protected string			data;

		public NetworkEventType Event		{ get { return eventType;		} }
		public Connection		Connection	{ get { return connection;		} }
		public string			Data		{ get { return data;			} }

		public NetworkEvent()
		{
			
		}
		public NetworkEvent( NetworkEventType type, Connection con, string data = "" )
		{
			ResetEvent( type, con, data );
		}

		public void ResetEvent( NetworkEventType type, Connection con, string data = "" )
		{
			eventType		= type;
			connection		= con;
			this.data		= data;
		}
	}
}
