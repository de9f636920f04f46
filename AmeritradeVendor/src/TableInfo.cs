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
    /// Reports the marshalled size: 12 text bytes, 8 raw value bytes, padding that aligns the
    /// 8-byte Timestamp to 8, and the Timestamp itself.
    /// TableGroup.Size() builds on this number.
    /// </summary>
    internal static int Size()
    {
        return Marshal.SizeOf(typeof(TableInfo));
    }

    /// <summary>
    /// Interprets rawValue as a double in the machine's byte order. This fails if rawValue is null.
    /// </summary>
    internal double Value()
    {
        return BitConverter.ToDouble(this.rawValue, 0);
    }
}
