/*
 * Routes each packet the client raises through its Receive event to the handler registered under
 * the packet's HandlerID. The constructor subscribes to that event. Packets with no matching
 * handler are logged and dropped.
 */
using System;
using System.Collections.Generic;

namespace CRUISE.Net
{
    /// <summary>
    /// A class for dispatching packets to their respective handlers
    /// </summary>
    public class MessageDispatcher
    {
        IClient _Client;

        Dictionary<ulong, MessageHandler> _Handlers = new Dictionary<ulong, MessageHandler>();

        public MessageDispatcher(IClient client)
        {
            _Client = client;
            _Client.Receive += new EventHandler<ReceiveEventArgs>(_Client_Receive);
        }

        /// <summary>
        /// Replaces any handler already registered under the same ID, and gives the handler a
        /// back-reference to this dispatcher.
        /// </summary>
        public void AddHandler(MessageHandler handler)
        {
            _Handlers[handler.HandlerID] = handler;
            handler.Dispatcher = this;
        }

        public bool IsHandler(ulong id)
        {
            return _Handlers.ContainsKey(id);
        }

        void _Client_Receive(object sender, ReceiveEventArgs e)
        {
            if (_Handlers.ContainsKey(e.Packet.HandlerID))
                _Handlers[e.Packet.HandlerID].HandlePacket(_Client, e.Packet);
            else
                Console.WriteLine("Handler {0} not found", e.Packet.HandlerID);
        }

        /// <summary>
        /// Removing an ID that is not registered does nothing.
        /// </summary>
        public void RemoveHandler(ulong handlerID)
        {
            _Handlers.Remove(handlerID);
        }
    }
}
