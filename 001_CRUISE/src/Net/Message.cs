using System.IO;

namespace CRUISE.Net
{
    /// <summary>
    /// A Message is basically just an object that's able to serialize and deserialize itself
    /// using a BinaryReader or BinaryWriter.  Use this class when you want to send messages back & forth to
    /// process events and send commands on a live server.
    /// 
    /// The HandlerID field is used by the MessageDispatcher class to send the serialized
    /// message off to the proper location. The derived classes will normally set the contents
    /// of each instance, the HandlerID might by set by the server when it sends a message
    /// as well.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Both IDs default to zero until a constructor, a setter or Deserialize sets them.
        /// </summary>
        private ulong _HandlerID;
        private ulong _ResponseHandlerID;
        private Payload _Data;

        public Message() { }

        /// <summary>
        /// With this overload ResponseHandlerID stays zero, so GenerateResponse addresses its reply
        /// to handler zero.
        /// </summary>
        public Message(Payload data, ulong handlerid)
        {
            LoadData(data);
            _HandlerID = handlerid;
        }

        public Message(Payload data, ulong handlerid, ulong responsehandlerid)
        {
            LoadData(data);
            _HandlerID = handlerid;
            _ResponseHandlerID = responsehandlerid;
        }

        private void LoadData(Payload data) 
        {
            this.Data = data;
        }

        /// <summary>
        /// The message handler ID of the object you want to send this message to.
        /// </summary>
        public ulong HandlerID
        {
            get { return _HandlerID; }
            set { _HandlerID = value; }
        }

        /// <summary>
        /// After this message is received, send the server's response to this message handler.
        /// </summary>
        public ulong ResponseHandlerID
        {
            get { return _ResponseHandlerID; }
            set { _ResponseHandlerID = value; }
        }

        /// <summary>
        /// The payload carried by this message.
        /// </summary>
        public Payload Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// Wire layout is HandlerID, then ResponseHandlerID, each written as 8 bytes by
        /// BinaryWriter, then the payload. Data must be set first, because _Data.Serialize is
        /// called unconditionally and a null payload throws.
        /// </summary>
        protected byte[] Serialize()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);

            Serialize(w);
            // Flushed before ToArray so any bytes the writer still buffers reach the stream.
            w.Flush();
            byte[] data = ms.ToArray();
            ms.Close();
            return data;
        }

        /// <summary>
        /// Sets a message's fields with
        /// the information stored in the MemoryStream created from serializing a message.
        /// </summary>
        /// <param name="str">
        /// A MemoryStream that contains a serialized message.
        /// </param>
        public void Deserialize(MemoryStream str)
        {
            // The reader is not disposed, which leaves the caller's stream open.
            BinaryReader r = new BinaryReader(str);
            Deserialize(r);
        }
        /// <summary>
        /// Sets a message's fields with
        /// the information stored in the BinaryReader
        /// </summary>
        /// <param name="r">
        /// A binary reader associated with a memorystream.
        /// </param>
        public void Deserialize(BinaryReader r)
        {
            // Reads in exactly the order Serialize writes. Changing one side requires the same
            // change on the other.
            _HandlerID = r.ReadUInt64();
            _ResponseHandlerID = r.ReadUInt64();
            _Data = Payload.Deserialize(r);
        }
        public virtual Message GenerateResponse()
        {
            // The reply goes to this message's ResponseHandlerID. Its own ResponseHandlerID and
            // Data stay at their defaults for the caller to fill.
            Message m = new Message();
            m.HandlerID = ResponseHandlerID;
            return m;
        }
        /// <summary>
        /// Builds a message straight from the stream, reading the same layout that
        /// Serialize(BinaryWriter) writes.
        /// </summary>
        public static Message Read(BinaryReader r)
        {
            Message m = new Message();
            m.Deserialize(r);
            return m;
        }
        /// <summary>
        /// Serialize writes the message's handler IDs and data.
        /// </summary>
        /// <param name="w">The Binary Writer to write the serialized data with.</param>
        public void Serialize(BinaryWriter w)
        {
            w.Write(_HandlerID);
            w.Write(_ResponseHandlerID);
            _Data.Serialize(w);
        }
    }
}
