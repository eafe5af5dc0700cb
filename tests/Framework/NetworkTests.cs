/*
 * Runs the network Connection against real loopback sockets while the engine steps frames. A
 * TcpListener on the test side answers or holds each connection, wrapped in an SslStream when a
 * certificate is given, and the client's callbacks and network events are logged as strings and
 * compared in order. A class fixture creates a test CA, adds it to the current user's root store
 * for the class's tests and issues the localhost certificate the TLS servers present; a
 * self-signed certificate plays an untrusted server. Other tests cover refused, reset and closed
 * connections, a slow TLS connect, and building and parsing messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRADEVIO;
using BRADEVIO.Network;
using Xunit;

namespace Tests.Framework
{
    public class NetworkTests : EngineTest, IClassFixture<NetworkTests.TrustedCertificate>
    {
        // The test's own settings: a server on this machine's loopback, on a port the system picks.
        const string Host = "127.0.0.1";
        /// <summary>
        /// Caps every blocking read, write and server wait, so a stuck socket fails the test
        /// instead of hanging it.
        /// </summary>
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The fixture's certificate; xUnit creates the fixture once and shares it across the
        /// class's tests.
        /// </summary>
        readonly X509Certificate2 trusted;

        public NetworkTests(TrustedCertificate fixture)
        {
            trusted = fixture.Certificate;
            // The frames run on a pool thread that sleeps between them: with threads to spare, the sockets' callbacks
            // are not kept waiting past the SSL connect's one-second timeout.
            ThreadPool.SetMinThreads(8, 8);
        }

        /// <summary>A localhost certificate issued by a CA that this machine trusts while the class's tests run.</summary>
        public sealed class TrustedCertificate : IDisposable
        {
            public readonly X509Certificate2 Certificate;
            readonly X509Certificate2 ca;

            public TrustedCertificate()
            {
                DateTimeOffset now = DateTimeOffset.UtcNow;
                using RSA caKey = RSA.Create(2048);
                // The CA certificate may sign others (basic constraints with CA true and no path
                // length limit, marked critical) and carries key cert sign usage, so the issued
                // certificate chains to it.
                var caRequest = new CertificateRequest("CN=Framework Tests CA", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
                using X509Certificate2 issuer = caRequest.CreateSelfSigned(now.AddDays(-1), now.AddDays(1));
                using RSA key = RSA.Create(2048);
                using X509Certificate2 issued = LocalhostRequest(key).Create(issuer, now.AddHours(-1), now.AddHours(1), new byte[] { 1, 2, 3, 4 });
                // The server certificate is valid for an hour either side of now and gets its
                // private key here, which an SslStream server needs; the CA is reloaded from its
                // raw bytes, so the store receives it without a private key.
                Certificate = issued.CopyWithPrivateKey(key);
                ca = X509CertificateLoader.LoadCertificate(issuer.RawData);
                // Adding the CA to the current user's Root store makes this machine trust it until
                // Dispose removes it.
                using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Add(ca);
            }

            /// <summary>
            /// Runs once after the class's tests: removes the CA from the store, then frees both
            /// certificates.
            /// </summary>
            public void Dispose()
            {
                using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(ca);
                ca.Dispose();
                Certificate.Dispose();
            }
        }

        /// <summary>Runs frames (NetworkManager.Update ticks the connections) while the sockets work, for at most 10 s.</summary>
        static bool Wait(Func<bool> done)
        {
            return StepUntil(done, 1000, 0.01f, 10);
        }

        static string Read(Stream stream)
        {
            // A single read of up to 512 bytes is taken as the whole message, which suits the
            // short texts sent here; on timeout the exception surfaces through Result instead of
            // blocking.
            var buffer = new byte[512];
            return Encoding.UTF8.GetString(buffer, 0, stream.ReadAsync(buffer, 0, buffer.Length).WaitAsync(Timeout).Result);
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.WriteAsync(bytes, 0, bytes.Length).WaitAsync(Timeout).Wait();
        }

        /// <summary>A server on the listener (TLS with the certificate, if any): answers one message, then closes.</summary>
        static async Task<string> Serve(TcpListener listener, X509Certificate2 certificate)
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            // The stream is swapped for the TLS stream after the handshake, so the finally block
            // disposes whichever stream is in use.
            Stream stream = client.GetStream();
            try
            {
                if (certificate != null)
                {
                    var tls = new SslStream(stream);
                    await tls.AuthenticateAsServerAsync(certificate);
                    stream = tls;
                }
                string message = Read(stream);
                Write(stream, "pong " + message);
                // Shutting down TLS sends its close notification before the socket is disposed.
                if (stream is SslStream ssl)
                {
                    await ssl.ShutdownAsync();
                }
                return message;
            }
            catch (Exception)
            {
                // Any failure, such as a handshake the client rejects, returns "failed", so the
                // untrusted test can check that the server never read a ping.
                return "failed";
            }
            finally
            {
                stream.Dispose();
            }
        }

        /// <summary>Connects over the type to a server on this machine; the client's events in the order they came.</summary>
        static List<string> Talk(ConnectionType type, X509Certificate2 certificate, out string served)
        {
            // Port 0 lets the system pick a free port, which is read back after Start.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var log = new List<string>();
            try
            {
                Task<string> server = Task.Run(() => Serve(listener, certificate));
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The end callback and the message handler are attached right after
                // StartConnection returns, before any frame runs to deliver events.
                Connection connection = NetworkManager.StartConnection(Host, port, type, () => log.Add("accepted"), () => log.Add("refused"));
                connection.OnConnectionEnded = () => log.Add("ended");
                connection.OnMessageReceived += m => log.Add("received " + m);
                // A ping is sent only after acceptance; both the reply callback and
                // OnMessageReceived log the server's answer, and the server's close should then
                // end the connection.
                if (Wait(() => log.Contains("accepted")))
                {
                    connection.SendData("ping", m => log.Add("reply " + m));
                    Wait(() => log.Contains("ended"));
                }
                else
                {
                    Wait(() => log.Contains("refused"));
                }
                // The connection is closed on either path, and the server task's result is
                // collected under the timeout.
                connection.Close();
                served = server.WaitAsync(Timeout).Result;
            }
            finally
            {
                listener.Stop();
            }
            return log;
        }

        [Fact]
        public void TcpConnectionTalksToAServerUntilItCloses()
        {
            // With plain TCP the server reads the ping, and the client logs accepted, the received
            // message, the reply and the end, in that order.
            List<string> log = Talk(ConnectionType.TCP, null, out string served);

            Assert.Equal("ping", served);
            Assert.Equal(new[] { "accepted", "received pong ping", "reply pong ping", "ended" }, log);
        }

        [Fact]
        public void SslConnectionIsAcceptedWithACertificateThisMachineTrusts()
        {
            List<string> log = Talk(ConnectionType.SSL, trusted, out string served);

            Assert.Equal("ping", served);
            Assert.Equal(new[] { "accepted", "received pong ping", "reply pong ping", "ended" }, log);
        }

        [Fact]
        public void SslConnectionIsRefusedWithACertificateThisMachineDoesNotTrust()
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            using RSA key = RSA.Create(2048);
            using X509Certificate2 certificate = LocalhostRequest(key).CreateSelfSigned(now.AddHours(-1), now.AddHours(1));

            // The server presents a self-signed certificate that this machine does not trust, so
            // the client logs only refused and the server never reads a ping.
            List<string> log = Talk(ConnectionType.SSL, certificate, out string served);

            Assert.NotEqual("ping", served);
            Assert.Equal(new[] { "refused" }, log);
        }

        [Theory]
        [InlineData(ConnectionType.TCP, Host)]
        [InlineData(ConnectionType.SSL, Host)]
        [InlineData(ConnectionType.TCP, "no such host")]
        [InlineData(ConnectionType.SSL, "no such host")]
        public void ConnectionToAPortWhereNothingListensIsRefusedAndTheRunGoesOn(ConnectionType type, string host)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener leaves a port with nothing listening on it.
            listener.Stop();
            var log = new List<string>();

            Connection connection = NetworkManager.StartConnection(host, port, type, () => log.Add("accepted"), () => log.Add("refused"));
            connection.OnNetworkEvent += e => log.Add(e.Event.ToString());
            // A refusal raises one CONNECTION_REFUSED event and then the refused callback, and the
            // extra frames afterwards check that nothing more arrives, for both connection types
            // and for the unresolvable host too.
            Assert.True(Wait(() => log.Contains("refused")));
            StepUntil(() => false, 20, 0.1f, 10);

            Assert.Equal(new[] { "CONNECTION_REFUSED", "refused" }, log);
        }

        [Theory]
        [InlineData(ConnectionType.TCP, false)]
        [InlineData(ConnectionType.SSL, false)]
        [InlineData(ConnectionType.TCP, true)]
        [InlineData(ConnectionType.SSL, true)]
        public async Task ClosingALiveConnectionStopsItsReadQuietlyAndAResetEndsIt(ConnectionType type, bool resetByServer)
        {
            X509Certificate2 certificate = type == ConnectionType.SSL ? trusted : null;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var log = new List<string>();
            try
            {
                // This server only accepts and, for TLS, completes the handshake; it never reads
                // or writes, so the connection stays open and idle.
                Task<(TcpClient, Stream)> server = Task.Run(async () =>
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    Stream stream = client.GetStream();
                    if (certificate != null)
                    {
                        var tls = new SslStream(stream);
                        await tls.AuthenticateAsServerAsync(certificate);
                        stream = tls;
                    }
                    return (client, stream);
                });
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Connection connection = NetworkManager.StartConnection(Host, port, type, () => log.Add("accepted"), () => log.Add("refused"));
                connection.OnNetworkEvent += e => log.Add(e.Event.ToString());
                connection.OnConnectionEnded = () => log.Add("ended");
                Assert.True(Wait(() => log.Contains("accepted")));
                // The connection runs idle for some frames after acceptance before the server side
                // acts.
                StepUntil(() => false, 10, 0.01f, 10);
                (TcpClient served, Stream stream) = await server.WaitAsync(Timeout);

                if (resetByServer)
                {
                    // Close(0) closes with no lingering, so the client sees a reset instead of a
                    // graceful close and must report CONNECTION_ENDED and ended.
                    served.Client.Close(0);
                    Assert.True(Wait(() => log.Contains("ended")));
                }
                // A close from the client, with or without an earlier reset, must add no further
                // events in the frames that follow.
                connection.Close();
                StepUntil(() => false, 20, 0.1f, 10);

                Assert.Equal(resetByServer ? new[] { "CONNECTION_ACCEPTED", "accepted", "CONNECTION_ENDED", "ended" } : new[] { "CONNECTION_ACCEPTED", "accepted" }, log);
                stream.Dispose();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void SslConnectThatTakesOverASecondIsRefusedAndNotAcceptedLater()
        {
            // The listener's queue holds two connections: with both waiting, the next connect waits too.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start(1);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Both clients connect into the listener's queue without being accepted.
            var waiting = new List<TcpClient> { new TcpClient(Host, port), new TcpClient(Host, port) };
            var log = new List<string>();
            try
            {
                Connection connection = NetworkManager.StartConnection(Host, port, ConnectionType.SSL, () => log.Add("accepted"), () => log.Add("refused"));
                connection.OnNetworkEvent += e => log.Add(e.Event.ToString());
                // The SSL connect gets no answer and is reported as refused within the frames
                // allowed.
                Assert.True(StepUntil(() => log.Contains("refused"), 100, 0.05f, 10));

                // Then the server takes what waits, and would take that connection too.
                Task.Run(async () =>
                {
                    // Accepting the two waiting clients and then the late connect, and offering it
                    // a handshake with the trusted certificate, gives the refused connection a
                    // chance to turn accepted.
                    await listener.AcceptTcpClientAsync();
                    await listener.AcceptTcpClientAsync();
                    TcpClient late = await listener.AcceptTcpClientAsync();
                    await new SslStream(late.GetStream()).AuthenticateAsServerAsync(trusted);
                });
                // The frames after that must add nothing, because once refused the connection
                // stays refused.
                StepUntil(() => false, 60, 0.05f, 50);

                Assert.Equal(new[] { "CONNECTION_REFUSED", "refused" }, log);
                connection.Close();
            }
            finally
            {
                listener.Stop();
                waiting.ForEach(c => c.Dispose());
            }
        }

        static CertificateRequest LocalhostRequest(RSA key)
        {
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            return request;
        }

        [Fact]
        public void BuiltMessagesParseBackIntoCommands()
        {
            // A message is the name, a colon, then the parameters joined by semicolons, with
            // numbers written as text; GetCommand splits it back apart.
            string message = NetworkMessageTools.BuildMessage("move", 3, "left");
            Assert.Equal("move:3;left", message);
            Command command = NetworkMessageTools.GetCommand(message);
            Assert.Equal("move", command.Name);
            Assert.Equal(new[] { "3", "left" }, command.Parameters);

            // A message with no parameters parses to an empty list, not to one empty parameter.
            Command bare = NetworkMessageTools.GetCommand(NetworkMessageTools.BuildMessage("ping"));
            Assert.Equal("ping", bare.Name);
            Assert.Empty(bare.Parameters);
        }
    }
}
