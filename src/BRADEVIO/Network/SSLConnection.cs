using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

namespace BRADEVIO.Network
{
	/// <summary>
	/// TLS client over TCP. If connecting has not finished when the timer fires, the socket is
	/// closed.
	/// </summary>
	public class SSLConnection : Connection
	{
		private TcpClient				client;
		private SslStream				stream;
		private string					host;
		private CoTimer					timer;
		
		public SSLConnection( string host, int port, Action connAcceptedCallback = null, Action connRefusedCallback = null )
		{
			OnConnectionAccepted	= connAcceptedCallback;
			OnConnectionRefused		= connRefusedCallback;
			this.host				= host;

			timer					= new CoTimer( 1.0f, MonoSingleton<NetworkManager>.Instance, false, 0.1f );
			timer.OnTimer			+= TryConnectionTimeout;

			try
			{
				var addresses = Dns.GetHostAddresses( host );

				client = new TcpClient();
				// Only the first resolved address is tried; none resolved throws and is reported
				// as refused.
				client.BeginConnect( addresses[0], port, OnConnected, client );

				timer.Start();
			}
			catch( Exception e )
			{
				// Both branches report refusal; the message only decides whether to log.
				if( e.Message == "Connection Refused" )
				{
					StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				}
				else
				{
					Debug.Log( e.ToString() );
					StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				}
			}
		}

		private void TryConnectionTimeout()
		{
			// Aborts the connect: OnConnected then stores the refusal
			client.Close();
		}

		private void OnConnected( IAsyncResult ar )
		{
			// Unsubscribe first so a late timer does not close a connection that has already
			// completed.
			timer.OnTimer -= TryConnectionTimeout;
			try
			{
				client.EndConnect( ar );
				// Leaves the inner stream open; Close shuts the client separately.
				stream = new SslStream( client.GetStream(), true, ValidateCert, null );
				// Blocks this callback thread during the handshake; host is the name checked
				// against the certificate.
				stream.AuthenticateAsClient( host );

				StoreNetEvent( NetworkEventType.CONNECTION_ACCEPTED );
			}
			catch( Exception e )
			{
				Debug.Log( e.ToString() );
				StoreNetEvent( NetworkEventType.CONNECTION_REFUSED );
				return;
			}

			Receive(); // Same Receive but applied to the Stream
		}

		private bool ValidateCert( object sender
								 , X509Certificate certificate
								 , X509Chain chain
								 , SslPolicyErrors sslPolicyErrors )
		{
			// Any policy error rejects the certificate and ends as refused.
			if( sslPolicyErrors == SslPolicyErrors.None )
			{
				return true;
			}
			Debug.LogError( "SSL certificate rejected: " + sslPolicyErrors );
			return false;
		}
		private void Receive()
		{
			if( !client.Connected )
			{
				return;
			}
			Debug.Log( "READING" );
			// Begin reading the Stream instead of the Client
			stream.BeginRead( buffer, 0, BufferSize, ReceiveCallback, client );
		}

		public void ReceiveCallback( IAsyncResult ar )
		{
			// EndRead from the Stream instead of the Client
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

			// If no bytes; Lost Connection
			if( received == 0 )
			{
				// No Receive follows, so the read loop stops here.
				Debug.Log( "Connection Lost" );
				StoreNetEvent( NetworkEventType.CONNECTION_ENDED );
			}

			if( received > 0 )
			{
				// Convert to message
				string s = Encoding.UTF8.GetString( buffer, 0, received );
				Debug.Log( "DATA:" + s );

				StoreNetEvent( NetworkEventType.MESSAGE_RECEIVED, s );

				// if more data lost then this won't stop the loop
				Receive();
			}
		}


		public override void SendData( string data
									 , Action<string> OnMessageReceivedCallback = null )
		{
			// If no connection, return
			if( !client.Connected )
			{
				return;
			}
			Debug.Log( "SEND: " + data);

			// Only the latest callback is kept; a new send replaces it.
			OnNextMessageReceived		= OnMessageReceivedCallback;

			// Convert to something we can send to the Server (bytes) and send it
			var writeData = Encoding.UTF8.GetBytes( data );
			// Begin writing to the Stream instead of the Client
			stream.BeginWrite( writeData, 0, writeData.Length, SendCallback, client );
		}

		private void SendCallback( IAsyncResult ar )
		{
			// EndWrite to the Stream instead of the Client
			stream.EndWrite( ar );

			Debug.Log( "SENT" );
			// Flush our Stream
			stream.Flush();
		}
		
		public override void Close()
		{
			// Guards against closing twice.
			if (client != null && !closed)
			{
				if (stream != null)
					stream.Close();
				if (client != null)
					client.Close();
				closed = true;
				Debug.Log("Closing");
			}
		}

		public override bool IsConnected()
		{
			return client.Connected;
		}
	}
}
