/*
 * Listens for TCP clients on port 8800 on all interfaces and hands each accepted connection to the
 * server as a NetworkStream. The constructor does not return while accepting works. It loops: it
 * resets the event, starts one asynchronous accept and waits on the event, which onConnect sets
 * once that accept completes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using OubHackMS.Crypto;

namespace OubHackMS.Core
{
    class QueryListener
    {
        private Socket sock;
        private IPAddress addr = IPAddress.Any;
        private int port = 8800, iBacklog = 30;
        private ManualResetEvent mre = new ManualResetEvent(true);
        private Servers.Server server;

        public QueryListener(Servers.Server server)
        {
            this.server = server;

            sock = new Socket(addr.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            sock.Bind(new IPEndPoint(addr, port));
            sock.Listen(iBacklog);

            sock.BeginAccept(onConnect, sock);

            try
            {
                while (true)
                {
                    mre.Reset();
                    sock.BeginAccept(onConnect, sock);

                    mre.WaitOne();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An exception occured in the UpdateListener : " + e.Message);
            }
        }

        private bool isGoodPacket(char cPacket)
        {
            return cPacket == 'l' || cPacket == 'c';
        }

        private void onConnect(IAsyncResult res)
        {
            Socket client = ((Socket)res.AsyncState).EndAccept(res);
            // Setting the event right after EndAccept lets the loop start the next accept while
            // this client is still being handled on the callback thread.
            mre.Set();

            // With ownsSocket true, closing the stream also closes the client socket.
            server.onClient(new NetworkStream(client, true));
        }
    }
}
