/*
 * Exchanges length-prefixed messages over a connected TCP socket. Each frame is a 4-byte
 * little-endian length followed by that many bytes: a flag byte and then the serialized Message.
 * Receives run asynchronously through one reused SocketAsyncEventArgs. Incoming bytes collect in
 * _ReadBuffer until whole frames can be decoded, and each decoded message is raised through the
 * Receive event. Sends are written synchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CRUISE.Net.TCP
{
    public class TCPClient : IClient
    {
        /// <summary>
        /// The args field initializer has already run when this body starts, so args can take its
        /// 10240-byte buffer here. Reading starts at once, and ReceiveMessage drops any message
        /// decoded before a Receive handler is attached.
        /// </summary>
        public TCPClient(Socket socket)
        {
            _Socket = socket;
            _MessageDispatcher = new MessageDispatcher(this);
            byte[] array = new byte[10240];
            args.SetBuffer(array, 0, array.Length);
            args.Completed += new EventHandler<SocketAsyncEventArgs>(Receive_Completed);
            BeginRead();
        }

        void Receive_Completed(object sender, SocketAsyncEventArgs e)
        {
            // The peer closed the connection or the socket failed: close it and stop reading.
            if (e.SocketError != SocketError.Success || e.BytesTransferred == 0)
            {
                _Socket.Close();
                return;
            }
            _ReadBuffer.Write(e.Buffer, 0, e.BytesTransferred);
            byte[] data = _ReadBuffer.ToArray();
            MemoryStream InStream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(InStream);
            long pos = InStream.Position;

            List<Message> messages = new List<Message>();
            // Decodes each complete frame. Example: 8 buffered bytes holding a length of 6 leave
            // only 4 bytes after the header, too few, so the loop stops with pos still at the
            // frame start and all 8 bytes are kept for the next read.
            while ((InStream.Length - InStream.Position) >= sizeof(int))
            {
                int packetlength = reader.ReadInt32();
                // A negative length cannot describe a frame, so the connection is dropped.
                if (packetlength < 0)
                {
                    _Socket.Close();
                    return;
                }

                if (packetlength > (InStream.Length - InStream.Position))
                    break;

                int start = (int)InStream.Position;
                // The packet reader sees only this frame's bytes, so Message.Read cannot run into
                // the next frame.
                BinaryReader packetreader = new BinaryReader(new MemoryStream(data, start, packetlength, false));
                packetreader.ReadByte(); // the message flag Send writes before each message
                messages.Add(Message.Read(packetreader));
                // Moves past the whole frame however much Message.Read consumed; pos advances only
                // past whole frames, so a partial header or body stays buffered.
                InStream.Position = start + packetlength;
                pos = InStream.Position;
            }
            InStream.Position = pos;
            byte[] array = new byte[InStream.Length - InStream.Position];
            InStream.Read(array, 0, array.Length);
            // The buffer is rebuilt holding only the undecoded tail.
            _ReadBuffer = new MemoryStream();
            _ReadBuffer.Write(array, 0, array.Length);
            // The next receive is posted before the handlers run, so a slow handler does not stall
            // reading, and Receive_Completed can run again on another thread in the meantime.
            BeginRead();
            foreach(Message message in messages)
                ReceiveMessage(message);
        }

        SocketAsyncEventArgs args = new SocketAsyncEventArgs();

        public void ReceiveMessage(Message Message)
        {
            if(_Receive != null)
                _Receive(this, new ReceiveEventArgs(Message));
        }

        private void BeginRead()
        {
            // A receive that completes at once raises no Completed event, so it is handled on the
            // thread pool as a later completion would be.
            if (!_Socket.ReceiveAsync(args))
                ThreadPool.QueueUserWorkItem(state => Receive_Completed(_Socket, args));
        }

        #region IClient Members

        public void Send(Message message)
        {
            Send(message, null);
        }

        /// <summary>
        /// The callback handler is registered before any bytes go out, so a reply that arrives
        /// quickly already finds it.
        /// </summary>
        public void Send(Message message, QuickCallback callback)
        {
            if(callback != null)
                MessageDispatcher.AddHandler(new QuickCallbackHandler(message, MessageDispatcher, callback));

            
            MemoryStream str = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(str);
            writer.Write((byte)1);
            message.Serialize(writer);
            writer.Flush();
            byte[] data = str.ToArray();
            str.Close();
            
            str = new MemoryStream();
            writer = new BinaryWriter(str);
            // The length prefix counts the flag byte plus the message bytes, which matches how
            // Receive_Completed reads a frame.
            writer.Write(data.Length);
            writer.Flush();
            str.Write(data, 0, data.Length);
            data = str.ToArray();
            str.Close();

            _Socket.Send(data);
        }

        event EventHandler<ReceiveEventArgs> _Receive;
        public event EventHandler<ReceiveEventArgs> Receive
        {
            add { _Receive += value; }
            remove { _Receive -= value; }
        }
        
        public MessageDispatcher MessageDispatcher
        {
            get { return _MessageDispatcher; }
        }
        #endregion

        Socket _Socket;
        MemoryStream _ReadBuffer = new MemoryStream();

        MessageDispatcher _MessageDispatcher;
    }
}
