// A server on this machine that answers every request with 200 OK: what the game pings to know it is online.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace FootballClub.Host
{
    /// <summary>
    /// An HTTP server on the loopback address, on a free port, that answers every request with an
    /// empty 200 response.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();

        public string Url { get; }

        private LoopbackServer(string url)
        {
            Url = url;
            m_Listener.Prefixes.Add(url);
            m_Listener.Start();
            Task.Run(Serve);
        }

        public static LoopbackServer Start()
        {
            // Port 0 makes the system choose a free port, which is read back and released so the
            // HttpListener can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new LoopbackServer("http://127.0.0.1:" + port + "/");
        }

        private async Task Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed, which ends this loop.
                try { context = await m_Listener.GetContextAsync(); }
                catch (Exception) { return; }
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }

        /// <summary>
        /// Closing the listener stops the Serve loop.
        /// </summary>
        public void Dispose() => m_Listener.Close();
    }
}
