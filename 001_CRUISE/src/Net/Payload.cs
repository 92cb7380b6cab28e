using System;
using System.Collections.Generic;

using System.IO;

namespace CRUISE.Net
{
    /// <summary>
    /// Wire form is a 16-bit type ID, the 32-bit length of the subclass's own fields, then those
    /// fields. Every subclass needs a public parameterless constructor for Activator.
    /// </summary>
    public abstract class Payload
    {
        public abstract UInt16 PayloadTypeID { get; }

        protected abstract void _Serialize(BinaryWriter output);
        protected abstract void _Deserialize(BinaryReader input);

        public void Serialize(MemoryStream str)
        {
            Serialize(new BinaryWriter(str));
        }

        public void Serialize(BinaryWriter output)
        {
            MemoryStream fields = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(fields);
            _Serialize(writer);
            writer.Flush();
            output.Write(PayloadTypeID);
            output.Write((int)fields.Length);
            output.Write(fields.ToArray());
        }

        private static Dictionary<UInt16, Type> _PayloadTypes = new Dictionary<UInt16, Type>();

        /// <summary>
        /// Unregistered IDs return null after skipping their fields, which leaves the reader
        /// positioned right after the payload.
        /// </summary>
        public static Payload Deserialize(BinaryReader input)
        {
            UInt16 pt = input.ReadUInt16();
            int length = input.ReadInt32();
            if (_PayloadTypes.ContainsKey(pt))
            {
                Payload o = (Payload)Activator.CreateInstance(_PayloadTypes[pt]);

                o._Deserialize(input);

                return o;
            }
            else
            {
                input.ReadBytes(length);
                return null;
            }
        }

        /// <summary>
        /// Builds a throwaway instance only to learn its ID.
        /// </summary>
        public static void AddPayloadType(Type payloadtype)
        {
            Payload o = (Payload)Activator.CreateInstance(payloadtype);

            AddPayloadType(o.PayloadTypeID, payloadtype);
        }

        public static void AddPayloadType(UInt16 typeid, Type payloadtype)
        {
            // A duplicate ID silently replaces the earlier type.
            _PayloadTypes[typeid] = payloadtype;
        }
    }
}
