using System;

namespace CRUISE.Resources
{
    /// <summary>
    /// The offset subtable at the start of a TrueType file.
    /// </summary>
    internal struct FontDesc
    {
        public UInt32 ScalerType;
        public UInt16 NumTables;
        public UInt16 SearchRange;
        public UInt16 EntrySelector;
        public UInt16 RangeShift;
    }

    /// <summary>
    /// One entry of the TrueType table directory: where a table lies in the file.
    /// </summary>
    internal class FontTableEntry
    {
        public string Tag;
        public UInt32 CheckSum;
        public UInt32 Offset;
        public UInt32 Length;
    }
}
