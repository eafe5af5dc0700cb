/*
 * Keeps one list of connections, creates TCP or SSL connections into it via the static
 * StartConnection, ticks each live one every Update so its queued events get dispatched, and
 * closes all of them on destroy.
 */
using System;
using System.Collections.Generic;

namespace BRADEVIO.Network
{
	public class NetworkManager : MonoSingleton<NetworkManager>
	{
		private List<Connection>	connections = new List<Connection>();

		
		// Create a new Connection ConnectionType eg: ConnectionType.TCP will create the class TCPConnection
		public static Connection StartConnection( string				host
												  , int					port
												  , ConnectionType		type = ConnectionType.TCP
												  , Action				connAcceptedCallback = null
												  , Action				connRefusedCallback = null )
		{
			Connection connection = null;
			switch( type )
			{
				case ConnectionType.TCP:	Instance.connections.Add( connection = new TCPConnection( host, port, connAcceptedCallback, connRefusedCallback ) ); break;
				case ConnectionType.SSL:	Instance.connections.Add( connection = new SSLConnection( host, port, connAcceptedCallback, connRefusedCallback ) ); break;
				// UDP adds nothing and returns null, so callers get no connection for this type.
				case ConnectionType.UDP:	break;
				default:					throw new ArgumentOutOfRangeException();
			}
			return connection;
		}

		private void Update()
		{
			int i = 0;
			// The index only advances when nothing is removed, so the item that shifts into slot i
			// after RemoveAt is checked on the same pass; null or closed connections are dropped
			// before ticking.
			while( i < connections.Count )
			{
				if( connections[i] == null || connections[i].Closed )
				{
					connections.RemoveAt( i );
				}
				else
				{
					connections[i].Tick();
					i++;
				}
			}
		}

		private void OnDestroy()
		{
			// Close all streams
			foreach( var con in connections )
			{
				con.Close();
			}
		}
	}
}
