using System;
using System.Runtime.InteropServices;

/// <summary>
/// Fixed layout of one native block record. Fields are laid out in declaration order, so moving,
/// adding or resizing any field shifts every later offset and breaks Size(). The methods between
/// the fields take no space in the record.
/// </summary>
internal struct Block
{
    /// <summary>
    /// Counts as 32 bytes on the native side, assuming the default ANSI marshalling of one byte per
    /// character. Longer text is cut off when it is copied to native memory.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
    internal string Title;
    /// <summary>
    /// UnmanagedType.Bool is a 4-byte integer, not a 1-byte value, so each flag adds 4 bytes to the
    /// record.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    internal bool IsVisible;
    internal int Level;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool IsLocked;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool IsHidden;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool IsReadOnly;
    /// <summary>
    /// Each value is kept as 8 raw bytes, not as a double field. This keeps the byte layout exact
    /// and avoids alignment padding, because a byte array aligns on 1 byte.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure01;
    /// <summary>
    /// Byte count of the whole record: Title 32, five 4-byte fields (four flags and Level) 20,
    /// fifty 8-byte values 400, Notes 320. That gives 772, which is 0x304. Keep this in step with
    /// the fields.
    /// </summary>
    internal static int Size()
    {
        return 0x304;
    }

    /// <summary>
    /// Reads the 8 bytes as an IEEE double in the machine's byte order. This throws if the array is
    /// null, as it is on a default instance that was never filled from native memory.
    /// </summary>
    internal double Measure01()
    {
        return BitConverter.ToDouble(this.rawMeasure01, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure02;
    internal double Measure02()
    {
        return BitConverter.ToDouble(this.rawMeasure02, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure03;
    internal double Measure03()
    {
        return BitConverter.ToDouble(this.rawMeasure03, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure04;
    internal double Measure04()
    {
        return BitConverter.ToDouble(this.rawMeasure04, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure05;
    internal double Measure05()
    {
        return BitConverter.ToDouble(this.rawMeasure05, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure06;
    internal double Measure06()
    {
        return BitConverter.ToDouble(this.rawMeasure06, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure07;
    internal double Measure07()
    {
        return BitConverter.ToDouble(this.rawMeasure07, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure08;
    internal double Measure08()
    {
        return BitConverter.ToDouble(this.rawMeasure08, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure09;
    internal double Measure09()
    {
        return BitConverter.ToDouble(this.rawMeasure09, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure10;
    internal double Measure10()
    {
        return BitConverter.ToDouble(this.rawMeasure10, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure11;
    internal double Measure11()
    {
        return BitConverter.ToDouble(this.rawMeasure11, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure12;
    internal double Measure12()
    {
        return BitConverter.ToDouble(this.rawMeasure12, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure13;
    internal double Measure13()
    {
        return BitConverter.ToDouble(this.rawMeasure13, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure14;
    internal double Measure14()
    {
        return BitConverter.ToDouble(this.rawMeasure14, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure15;
    internal double Measure15()
    {
        return BitConverter.ToDouble(this.rawMeasure15, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure16;
    internal double Measure16()
    {
        return BitConverter.ToDouble(this.rawMeasure16, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure17;
    internal double Measure17()
    {
        return BitConverter.ToDouble(this.rawMeasure17, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure18;
    internal double Measure18()
    {
        return BitConverter.ToDouble(this.rawMeasure18, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure19;
    internal double Measure19()
    {
        return BitConverter.ToDouble(this.rawMeasure19, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure20;
    internal double Measure20()
    {
        return BitConverter.ToDouble(this.rawMeasure20, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure21;
    internal double Measure21()
    {
        return BitConverter.ToDouble(this.rawMeasure21, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure22;
    internal double Measure22()
    {
        return BitConverter.ToDouble(this.rawMeasure22, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure23;
    internal double Measure23()
    {
        return BitConverter.ToDouble(this.rawMeasure23, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure24;
    internal double Measure24()
    {
        return BitConverter.ToDouble(this.rawMeasure24, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure25;
    internal double Measure25()
    {
        return BitConverter.ToDouble(this.rawMeasure25, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure26;
    internal double Measure26()
    {
        return BitConverter.ToDouble(this.rawMeasure26, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure27;
    internal double Measure27()
    {
        return BitConverter.ToDouble(this.rawMeasure27, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure28;
    internal double Measure28()
    {
        return BitConverter.ToDouble(this.rawMeasure28, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure29;
    internal double Measure29()
    {
        return BitConverter.ToDouble(this.rawMeasure29, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure30;
    internal double Measure30()
    {
        return BitConverter.ToDouble(this.rawMeasure30, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure31;
    internal double Measure31()
    {
        return BitConverter.ToDouble(this.rawMeasure31, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure32;
    internal double Measure32()
    {
        return BitConverter.ToDouble(this.rawMeasure32, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure33;
    internal double Measure33()
    {
        return BitConverter.ToDouble(this.rawMeasure33, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure34;
    internal double Measure34()
    {
        return BitConverter.ToDouble(this.rawMeasure34, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure35;
    internal double Measure35()
    {
        return BitConverter.ToDouble(this.rawMeasure35, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure36;
    internal double Measure36()
    {
        return BitConverter.ToDouble(this.rawMeasure36, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure37;
    internal double Measure37()
    {
        return BitConverter.ToDouble(this.rawMeasure37, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure38;
    internal double Measure38()
    {
        return BitConverter.ToDouble(this.rawMeasure38, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure39;
    internal double Measure39()
    {
        return BitConverter.ToDouble(this.rawMeasure39, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure40;
    internal double Measure40()
    {
        return BitConverter.ToDouble(this.rawMeasure40, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure41;
    internal double Measure41()
    {
        return BitConverter.ToDouble(this.rawMeasure41, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure42;
    internal double Measure42()
    {
        return BitConverter.ToDouble(this.rawMeasure42, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure43;
    internal double Measure43()
    {
        return BitConverter.ToDouble(this.rawMeasure43, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure44;
    internal double Measure44()
    {
        return BitConverter.ToDouble(this.rawMeasure44, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure45;
    internal double Measure45()
    {
        return BitConverter.ToDouble(this.rawMeasure45, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure46;
    internal double Measure46()
    {
        return BitConverter.ToDouble(this.rawMeasure46, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure47;
    internal double Measure47()
    {
        return BitConverter.ToDouble(this.rawMeasure47, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure48;
    internal double Measure48()
    {
        return BitConverter.ToDouble(this.rawMeasure48, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure49;
    internal double Measure49()
    {
        return BitConverter.ToDouble(this.rawMeasure49, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMeasure50;
    internal double Measure50()
    {
        return BitConverter.ToDouble(this.rawMeasure50, 0);
    }
    /// <summary>
    /// Last field. It takes 320 bytes, the largest single part of the 772-byte total.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x140)]
    internal string Notes;
}
