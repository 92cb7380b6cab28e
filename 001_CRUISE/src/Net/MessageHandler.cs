namespace CRUISE.Net
{
    /// <summary>
    /// Handles the messages whose HandlerID matches its own once it is added to a
    /// MessageDispatcher.
    /// </summary>
    public abstract class MessageHandler
    {
        private MessageDispatcher _Dispatcher;

        public abstract ulong HandlerID { get; }

        /// <summary>
        /// The dispatcher this handler was added to; MessageDispatcher.AddHandler sets it.
        /// </summary>
        public MessageDispatcher Dispatcher
        {
            get { return _Dispatcher; }
            set { _Dispatcher = value; }
        }

        public abstract void HandlePacket(IClient client, Message packet);
    }
}
