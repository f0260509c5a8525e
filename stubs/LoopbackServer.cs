// Part of the device stand-ins (and the tests' recorder): a TCP listener on loopback that
// serves each client on its own thread until the client leaves.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Galrovo.Stubs
{
    /// <summary>
    /// A TCP server on 127.0.0.1; each connection is handed to Serve on a thread of its own.
    /// </summary>
    public abstract class LoopbackServer : IDisposable
    {
        private TcpListener myListener;

        /// <summary>
        /// Starts listening on 127.0.0.1:port; port 0 takes a free port.
        /// </summary>
        protected LoopbackServer(int port)
        {
            myListener = new TcpListener(IPAddress.Loopback, port);
            myListener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The port it listens on.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)myListener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Dispose()
        {
            myListener.Stop();
        }

        /// <summary>
        /// Serves one connection; it ends when the client leaves or the stream fails.
        /// </summary>
        protected abstract void Serve(NetworkStream stream);

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = myListener.AcceptTcpClient();
                    new Thread(() => Run(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Run(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Serve(client.GetStream());
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
