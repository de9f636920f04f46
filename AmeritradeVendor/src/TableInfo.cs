/*
 * Holds one timestamped reading with a 12-byte heading and a double kept as raw bytes, marshaled
 * inside TableGroup rows.
 */
using System;
using System.Runtime.InteropServices;

internal struct TableInfo
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
    internal string Heading;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawValue;
    internal long Timestamp;
    internal double Value()
    {
        return BitConverter.ToDouble(this.rawValue, 0);
    }
}
