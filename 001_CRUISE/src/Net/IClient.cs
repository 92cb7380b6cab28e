using System;

namespace CRUISE.Net
{
    /// <summary>
    /// One end of a connection that sends Messages and raises Receive for each Message that
    /// arrives; its MessageDispatcher hands them to the handlers registered by HandlerID.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// Sends the message with no reply callback.
        /// </summary>
        void Send(Message message);

        /// <summary>
        /// Sends the message; a non-null callback gets the Data of the reply to it.
        /// </summary>
        void Send(Message message, QuickCallback callback);

        event EventHandler<ReceiveEventArgs> Receive;

        MessageDispatcher MessageDispatcher { get; }
    }
}
