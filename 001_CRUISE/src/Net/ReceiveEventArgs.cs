/*
 * Event arguments carrying one received Message, set by the constructor and replaceable through
 * Packet.
 */
using System;

namespace CRUISE.Net
{
	public class ReceiveEventArgs : EventArgs
	{
		private Message _Packet;		
		
		public Message Packet
		{
			get
			{
				return _Packet;
			}
			
			set
			{
				_Packet = value;
			}
		}
		
		public ReceiveEventArgs(Message packet)
		{
			_Packet = packet;
		}
	}
}
