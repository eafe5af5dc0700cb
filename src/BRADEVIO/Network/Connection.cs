using System;
using System.Collections.Generic;

namespace BRADEVIO.Network
{
	public abstract class Connection : IDisposable
	{
		protected const int BufferSize = 512;

		protected byte[] buffer = new byte[BufferSize];

		private CircularObjectPool<NetworkEvent> netEventPool = new CircularObjectPool<NetworkEvent>(32);

		protected bool closed = false;

		// Received all at once
		public Action	OnConnectionAccepted;
		public Action	OnConnectionRefused;
		public Action	OnConnectionEnded;

		// Received every time a net event happens
		public event Action<NetworkEvent> OnNetworkEvent;

		// Star being notified after sending a message, this one waits until next message is received
		public event Action<string>	OnMessageReceived;
		protected Action<string>	OnNextMessageReceived;

		public abstract void	SendData			( string data
													, Action<string> OnMessageReceivedCallback = null	);
		public abstract void	Close				(													);
		public abstract bool	IsConnected			(													);
		public			bool	Closed				{ get { return closed; } }

		private List<NetworkEvent> eventsBuffer = new List<NetworkEvent>();

		// Inherited classes should call this when a new net event happen
		protected void StoreNetEvent( NetworkEventType type, string data = "" )
		{
			NetworkEvent e = netEventPool.GetNext();

			e.ResetEvent( type, this, data );

			eventsBuffer.Add( e );
		}

		protected void DispatchEvents()
		{
			foreach( NetworkEvent evt in eventsBuffer )
			{
				if( OnNetworkEvent != null )
				{
					OnNetworkEvent( evt );
				}

				switch( evt.Event )
				{
					case NetworkEventType.CONNECTION_ACCEPTED:	if( OnConnectionAccepted != null )	{ OnConnectionAccepted();			}	break;
					case NetworkEventType.CONNECTION_REFUSED:	if( OnConnectionRefused != null )	{ OnConnectionRefused();			}	break;
					case NetworkEventType.CONNECTION_ENDED:		if( OnConnectionEnded != null )		{ OnConnectionEnded();				}	break;
					case NetworkEventType.MESSAGE_RECEIVED:		if( OnMessageReceived != null )		{ OnMessageReceived( evt.Data );	}
																if( OnNextMessageReceived != null )	{ OnNextMessageReceived( evt.Data ); 
																									  OnNextMessageReceived = null;		}	break;
				}
			}

			// Clear handled events
			eventsBuffer.Clear();
		}

		// Should be called in Unity update
		public virtual void Tick()
		{
			DispatchEvents();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
