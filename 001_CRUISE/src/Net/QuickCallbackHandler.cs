using System;

using CRUISE.Util;

namespace CRUISE.Net
{
    /// <summary>
    /// A QuickCallback handler simply calls the QuickCallback's function when
    /// it receives a packet.  The QuickCallback handler class can be used to
    /// quickly add a response to an existing message send
    /// 
    /// Example:
    /// Message m = new LoginMessage("username", "password");
    /// dispatcher.SendMessage(m, new QuickCallbackHandler(((resp) => { Console.Write(resp.GetData().ToString()); })));
    /// 
    /// This will create a temporary MessageHandler that'll call the anonymous function passed up there 
    /// with the response message when it's received.  Very useful for quick callbacks and such.
    /// </summary>
    public class QuickCallbackHandler : MessageHandler
    {
        private static Random r = new Random();

        private QuickCallback _Callback;
        private ulong _HandlerID;

        /// <summary>
        /// Create a QuickCallbackHandler that will invoke a QuickCallback
        /// upon receiving a packet.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="dispatcher"></param>
        /// <param name="callback"></param>
        public QuickCallbackHandler(Message message, MessageDispatcher dispatcher, QuickCallback callback)
        {

            _Callback = callback;

            do
            {
                // r.Next() lies in 0..int.MaxValue-1, so the ID falls between ulong.MaxValue -
                // int.MaxValue and ulong.MaxValue - 1, never MaxValue itself. An ID the dispatcher
                // already uses is redrawn.
                _HandlerID = ulong.MaxValue - (ulong)(r.Next() + 1);
            } while (dispatcher.IsHandler(_HandlerID));

            // The message is stamped here, so this handler must be created before the message is
            // sent.
            message.ResponseHandlerID = _HandlerID;
        }
        
        public override ulong HandlerID
        {
            get { return _HandlerID; }
        }

        public override void HandlePacket(IClient client, Message packet)
        {
            // Removed before the callback runs, so a later response carrying this ID no longer
            // reaches it.
            Dispatcher.RemoveHandler(_HandlerID);

            _Callback(packet.Data);
        }
    }
}
