/*
 * Defines a fixed 244-byte account header laid out in declaration order for marshaling: two
 * identifier strings, sixteen flags with a timeout between them, and four trailing fixed-width
 * text fields.
 */
using System.Runtime.InteropServices;

internal partial struct Header
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
    internal string AccountId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x40)]
    internal string UserId;
    /// <summary>
    /// UnmanagedType.Bool marshals each flag as a 4-byte Win32 BOOL in which any nonzero value
    /// reads as true, so each flag counts as 4 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Associated;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Unified;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Express;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag01;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag02;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag03;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag04;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag05;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag06;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag07;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag08;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag09;
    /// <summary>
    /// Timeout is a plain 4-byte int placed between Flag09 and Flag10, so moving it would change
    /// every later offset.
    /// </summary>
    internal int Timeout;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag10;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag11;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag12;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool Flag13;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
    internal string Professional;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
    internal string OptTradingAuth;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
    internal string Customer;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x24)]
    internal string Identifier;
    /// <summary>
    /// Byte count: text 32+64, twelve flags 48, Timeout 4, four flags 16, then text 4+8+32+36. That
    /// gives 244, which is 0xF4.
    /// </summary>
    internal static int Size()
    {
        // The size is hard-coded, so adding, removing or resizing a field means recalculating this
        // constant to match the marshaled layout.
        return 0xf4;
    }
}
