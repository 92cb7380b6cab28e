/*
 * Stands for one remote UDP endpoint behind a shared connection manager. Send frames a message as
 * a leading flag byte plus its serialized form and passes the bytes to the manager for this
 * endpoint. ReceiveMessage is how incoming messages reach the Receive event.
 */
using System.Net;
using System;

namespace CRUISE.Net.UDP
{
	public class UDPClient : IClient
	{
		IPEndPoint _EndPoint;
		UDPConnectionManager _Listener;

		public event EventHandler<ReceiveEventArgs> Receive;
		private MessageDispatcher _MessageDispatcher;
		public UDPClient(IPEndPoint ep, UDPConnectionManager listener)
		{
			this._MessageDispatcher = new MessageDispatcher(this);
			this._EndPoint = ep;
			this._Listener = listener;
		}

		public MessageDispatcher MessageDispatcher
		{
			get { return this._MessageDispatcher; }
		}

		public void Send(Message message)
		{
			this.Send(message, null);
		}

		public void Send(Message message, QuickCallback callback)
		{
			// The reply handler is registered before the datagram leaves, so it is in place
			// however soon a reply comes.
			if(callback != null)
				this.MessageDispatcher.AddHandler(new QuickCallbackHandler(message, this.MessageDispatcher, callback));

			System.IO.MemoryStream str = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(str);
			writer.Write((Byte)(1)); // write the message flag
			message.Serialize(writer);
			writer.Flush();
			Byte[] buffer = str.ToArray();
			str.Close();
			this._Listener.Send(buffer, this._EndPoint);
		}

		public void ReceiveMessage(Message Message)
		{
			if(this.Receive != null)
				this.Receive(this,new ReceiveEventArgs(Message));
		}
		
		public override string ToString()
		{
			return this._EndPoint.ToString();
		}
	}
}
