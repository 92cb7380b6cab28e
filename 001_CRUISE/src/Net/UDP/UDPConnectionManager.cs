/*
 * Runs a bound UDP socket that keeps one asynchronous receive pending and turns each datagram into
 * messages for a per-sender client. A datagram starts with a one-byte message count, followed by
 * that many messages read by Message.Read. The sender's endpoint selects the UDPClient. A client
 * is created, and ClientConnected raised, the first time an endpoint is seen, whether through a
 * datagram or Connect. Send writes raw bytes from the same socket, so they leave from the bound
 * local port.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;

namespace CRUISE.Net.UDP
{
    public class UDPConnectionManager : IConnectionManager
    {
        SocketAsyncEventArgs _Event = new SocketAsyncEventArgs();
        Socket _Incoming;
        IPEndPoint _LocalEP;

        /// <summary>
        /// Replaced by the constructor's buffersize; the receive buffer is that size plus the
        /// header size.
        /// </summary>
        ushort _BufferSize = 40960;
        short _HeaderSize = 12;

        Dictionary<EndPoint, UDPClient> _Clients = new Dictionary<EndPoint, UDPClient>();

        Dictionary<ulong, long> _RecentPackets = new Dictionary<ulong, long>();

        Dictionary<ulong, Message> _Packets = new Dictionary<ulong, Message>();


        Dictionary<ulong, KeyValuePair<IPEndPoint, byte[][]>> _ReliableCache = new Dictionary<ulong, KeyValuePair<IPEndPoint, byte[][]>>();

        Stopwatch _Timer = new Stopwatch();

        public UDPConnectionManager(IPEndPoint local, ushort buffersize)
        {
            _LocalEP = local;
            _Timer.Start();

            _BufferSize = buffersize;

            _Incoming = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _Incoming.Bind(local);

            _Event = new SocketAsyncEventArgs();
            _Event.Completed += new EventHandler<SocketAsyncEventArgs>(_Event_Completed);
            // This one buffer is reused by every receive.
            _Event.SetBuffer(new byte[_BufferSize + _HeaderSize], 0, _BufferSize + _HeaderSize);

            BeginReceive();
        }

        private void BeginReceive()
        {
            // Reset before each receive so ReceiveFromAsync has an endpoint of the right address
            // family to fill in with the sender.
            _Event.RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // A receive that completes at once raises no Completed event, so it is handled on the
            // thread pool as a later completion would be.
            if (!_Incoming.ReceiveFromAsync(_Event))
                ThreadPool.QueueUserWorkItem(state => _Event_Completed(_Incoming, _Event));
        }

        void _Event_Completed(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                List<Message> messages = new List<Message>();

                try
                {
                    MemoryStream data = new MemoryStream(e.Buffer, 0, e.BytesTransferred);
                    BinaryReader read = new BinaryReader(data);

                    // The count is a single byte, so a datagram carries at most 255 messages.
                    int count = read.ReadByte();

                    for (int i = 0; i < count; i++)
                    {
                        messages.Add(Message.Read(read));
                    }
                }
                catch (Exception ex)
                {
                    // A datagram that runs out of bytes or fails to parse is dropped whole: no
                    // messages are delivered and no client is created for its sender.
                    Console.WriteLine("Malformed packet from {0}: {1}", e.RemoteEndPoint, ex.Message);
                    BeginReceive();
                    return;
                }

                // IPEndPoint compares by address and port, so every datagram from one address and
                // port reaches the same client.
                EndPoint ep = e.RemoteEndPoint;
                UDPClient client = null;
                if (!_Clients.ContainsKey(ep))
                {
                    client = new UDPClient((IPEndPoint)ep, this);
                    _Clients[ep] = client;
                    OnClientConnected(client);
                }
                else
                {
                    client = _Clients[ep];
                }

                // Receiving resumes only after every message has been read out of the shared
                // buffer, because the next datagram overwrites it. The parsed messages are then
                // delivered while that receive is pending.
                BeginReceive();

                foreach (Message msg in messages)
                {
                    client.ReceiveMessage(msg);
                }
            }
            else
            {
                // A reset only tells that an earlier datagram found no listener, so receiving goes
                // on; after any other socket error it is not restarted.
                Console.WriteLine("Socket Error {0}", e.SocketError);
                if (e.SocketError == SocketError.ConnectionReset)
                    BeginReceive();
            }
        }


        public event EventHandler<ClientConnectedEventArgs> ClientConnected;
        private void OnClientConnected(UDPClient client)
        {
            if (ClientConnected != null)
                ClientConnected(this, new ClientConnectedEventArgs(client));
        }

        public void Send(byte[] data, IPEndPoint ep)
        {
            _Incoming.SendTo(data, ep);
        }


        #region IConnectionManager Members

        public IClient Connect(IPEndPoint endpoint)
        {
            UDPClient newclient = new UDPClient(endpoint, this);
            // Dictionary.Add throws if the endpoint already has a client, including one created by
            // an incoming datagram.
            _Clients.Add(endpoint, newclient);
            OnClientConnected(newclient);
            return newclient;
        }

        #endregion
    }
}
