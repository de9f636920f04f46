using System;
using System.Runtime.InteropServices;

/// <summary>
/// A small row entry that is repeated sixty times inside TableGroup. Any change to its size
/// multiplies through that total.
/// </summary>
internal struct TableInfo
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
    internal string Heading;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawValue;
    internal long Timestamp;
    /// <summary>
    /// Counts 12 text bytes, 8 raw value bytes and an 8-byte Timestamp, which gives 28 (0x1C).
    /// TableGroup.Size() builds on this number.
    /// </summary>
    internal static int Size()
    {
        return 0x1c;
    }

    /// <summary>
    /// Interprets rawValue as a double in the machine's byte order. This fails if rawValue is null.
    /// </summary>
    internal double Value()
    {
        return BitConverter.ToDouble(this.rawValue, 0);
    }
}
