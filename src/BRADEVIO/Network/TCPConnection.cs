/*
 * Implements Connection over plain TCP: the constructor starts an asynchronous connect to the
 * first resolved address, and the socket callbacks only queue events through StoreNetEvent. The
 * base class hands those events to listeners when Tick runs. Once connected, a read loop re-arms
 * itself after each chunk until the peer closes or the stream fails.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BRADEVIO.Network
{
	public class TCPConnection : Connection
	{
		protected TcpClient			client;
		protected NetworkStream		stream;

		public TCPConnection( string host, int port, Action connAcceptedCallback = null, Action connRefusedCallback = null )
		{
			OnConnectionAccepted	= connAcceptedCallback;
			OnConnectionRefused		= connRefusedCallback;

			try
			{
				// Only addresses[0] is tried; a DNS failure or an empty result throws here and
				// becomes a queued CONNECTION_REFUSED instead of escaping the constructor.
				var addresses			= Dns.GetHostAddresses( host );

				client					= new TcpClient();
				client.BeginConnect( addresses[0], port, OnConnected, client );
			}
			catch( Exception e )
			{
				if( e.Message == "Connection Refused" )
				{
					StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				}
				else
				{
					UnityEngine.Debug.Log( e.ToString() );
					StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				}
			}
		}

		/// <summary>
		/// A SocketException from EndConnect is reported as a refusal and stops here without
		/// starting the read loop.
		/// </summary>
		protected virtual void OnConnected( IAsyncResult ar )
		{
			try
			{
				client.EndConnect( ar );
				stream = client.GetStream();
				StoreNetEvent( NetworkEventType.CONNECTION_ACCEPTED );
			}
			catch( SocketException )
			{
				StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				return;
			}
			catch( Exception e )
			{
				UnityEngine.Debug.Log( e.ToString() );
			}
			// Receive returns at once if the socket ended up not connected, so a failure other
			// than SocketException starts no reads.
			Receive();
		}

		public override void SendData( string data
									 , Action<string> OnMessageReceivedCallback = null )
		{
			if( !client.Connected )
			{
				return;
			}
			// Replaces any callback still waiting from an earlier send, so only the latest caller
			// hears of the next MESSAGE_RECEIVED, which the base class clears after one use.
			OnNextMessageReceived		= OnMessageReceivedCallback;
			var writeData = Encoding.UTF8.GetBytes( data );
			stream.BeginWrite( writeData, 0, writeData.Length, SendCallback, null );
		}

		private void SendCallback( IAsyncResult ar )
		{
			stream.EndWrite( ar );
		}

		private void Receive()
		{
			if( !client.Connected )
			{
				return;
			}

			// Each read takes at most BufferSize (512) bytes into the shared buffer, so a longer
			// message arrives as several MESSAGE_RECEIVED events.
			stream.BeginRead( buffer, 0, BufferSize, ReceiveCallback, client );
		}

		public void ReceiveCallback( IAsyncResult ar )
		{
			int received;
			try
			{
				received = stream.EndRead( ar );
			}
			catch( ObjectDisposedException )
			{
				// Close() was called while reading
				return;
			}
			catch( IOException )
			{
				// The remote side reset the connection
				StoreNetEvent( NetworkEventType.CONNECTION_ENDED );
				return;
			}

			// Zero bytes from EndRead means the peer closed its side, so the loop stops after
			// queueing CONNECTION_ENDED.
			if( received > 0 )
			{
				string s = Encoding.UTF8.GetString( buffer, 0, received );

				StoreNetEvent( NetworkEventType.MESSAGE_RECEIVED, s );
			}
			else
			{
				StoreNetEvent( NetworkEventType.CONNECTION_ENDED );
				return;
			}

			// The next read is started only after the buffer has been decoded, since it writes
			// into the same array.
			stream.BeginRead( buffer, 0, BufferSize, ReceiveCallback, client );
		}
		
		public override void Close()
		{
			// The closed flag makes repeat calls, including the one from Dispose, do nothing.
			if (client != null && !closed)
			{
				client.Close();
				closed = true;
			}
		}

		public override bool IsConnected()
		{
			return client.Connected;
		}
	}
}
