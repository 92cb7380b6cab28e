/*
 * Event data carrying the IClient that connected; the client can also be replaced after
 * construction.
 */
using System;

namespace CRUISE.Net {
    public class ClientConnectedEventArgs : EventArgs {
        private IClient _Client;
        public IClient Client {
            get { return _Client; }
            set { _Client = value; }
        }

        public ClientConnectedEventArgs(IClient client) {
            _Client = client;
        }
    }
}
