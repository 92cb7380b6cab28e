/*
 * Opens outgoing IPv4 TCP connections: Connect blocks until the socket connects, throws if it
 * cannot, and wraps the socket in a TCPClient, which starts reading at once.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CRUISE.Net.TCP
{
    public class TCPConnectionManager : IConnectionManager
    {
        #region IConnectionManager Members

        public event EventHandler<ClientConnectedEventArgs> ClientConnected;

        public IClient Connect(IPEndPoint endpoint)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(endpoint);
            return new TCPClient(socket);
        }

        #endregion
    }
}
