/*
 * Starts the game server in this process once for the "server" collection and exposes its base
 * URL. It gets a port by binding a TcpListener to port 0 on loopback, reading the port assigned
 * and stopping it, then runs the server's Main on a background thread with that port. The
 * constructor then tries to connect up to 200 times, 100 ms apart, returning on the first success.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>The stand-in game server, started once in this process on a free port of 127.0.0.1.</summary>
    public sealed class GameServerFixture
    {
        public string Url { get; }

        public GameServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            // IsBackground keeps the server thread from holding the test process open at the end.
            new Thread(() => GameServer.Program.Main(new[] { "--port", port.ToString(), "--classes", "1A" })) { IsBackground = true }.Start();
            Url = $"http://127.0.0.1:{port}/";
            for (var i = 0; i < 200; i++)
            {
                try
                {
                    using var client = new TcpClient("127.0.0.1", port);
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<GameServerFixture>
    {
    }
}
