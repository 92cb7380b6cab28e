using System;
using System.Net;

namespace CRUISE.Net
{
    /// <summary>
    /// Makes the clients of one transport and tells of each new one through ClientConnected.
    /// </summary>
    public interface IConnectionManager
    {
        event EventHandler<ClientConnectedEventArgs> ClientConnected;

        /// <summary>
        /// Returns a client that talks to the given remote endpoint.
        /// </summary>
        IClient Connect(IPEndPoint endpoint);
    }
}
