using System.Runtime.InteropServices;

/// <summary>
/// Group record with a 44-byte prefix followed by six inline arrays of ten TableInfo entries each.
/// The arrays are stored inline in the record, with no pointers.
/// </summary>
internal struct TableGroup
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
    internal string Reference;
    internal int Ordinal;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
    internal string Alias;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
    internal string Group;
    /// <summary>
    /// Each array must hold exactly 10 elements when it is sent to native code. That count matches
    /// the 10-entry block the native side reserves for it.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] FirstRow;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] SecondRow;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] ThirdRow;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] FourthRow;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] FifthRow;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
    internal TableInfo[] SixthRow;
    /// <summary>
    /// The 44-byte prefix is Reference 16, Ordinal 4, Alias 12 and Group 12. It is padded to 48, so
    /// that the 60 TableInfo entries (12 text bytes, 8 value bytes, 4 padding, 8 Timestamp = 32) are aligned to 8: 48 + 60 × 32 = 1968 bytes.
    /// </summary>
    internal static int Size()
    {
        return Marshal.SizeOf(typeof(TableGroup));
    }
}
