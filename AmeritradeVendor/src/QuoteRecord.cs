/*
 * Mirrors a 768-byte native order record so marshalling can copy it into managed fields. Text is
 * held in fixed-length strings, flags in 4-byte Bools, and prices and quantities in raw 8-byte
 * arrays. The double accessors decode those arrays on demand with BitConverter. Size gives the
 * byte count a caller needs to read or allocate one record.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Fixed native layout of one order record from the vendor. Field order and every SizeConst set
/// each field's offset, so any insertion, removal or resize moves every field after it.
/// </summary>
internal struct QuoteRecord {
    /// <summary>
    /// With no StructLayout attribute, the struct marshals sequentially with ANSI text. Each
    /// ByValTStr takes SizeConst bytes, including its terminating null, so a 32-byte field holds at
    /// most 31 characters. Offsets start at 0 here.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Account;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string OrderNumber;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string BoundToOrderId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Isin;
    /// <summary>
    /// UnmanagedType.Bool is a 4-byte integer, so these four fields occupy bytes 128 to 143, and
    /// any non-zero value reads as true.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)] internal bool IsActive;
    [MarshalAs(UnmanagedType.Bool)] internal bool IsReplaceable;
    [MarshalAs(UnmanagedType.Bool)] internal bool IsHalted;
    [MarshalAs(UnmanagedType.Bool)] internal bool IsDelisted;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Venue;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Region;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Sector;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string ShortCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Underlying;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Market;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] internal string Description;
    /// <summary>
    /// This field sits at offset 372, which is already a multiple of four, so no padding is
    /// inserted before it.
    /// </summary>
    internal int Sequence;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string Unit;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string Status;
    /// <summary>
    /// These are kept as raw bytes rather than double, so the marshaler adds no alignment padding.
    /// Read them through the matching accessors.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] openBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] orderQuantityBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] priceBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] stopPriceBytes;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string TradeFlag;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] internal string TradeDate;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] internal string TradeTime;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] internal string Phase;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute1;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute2;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute3;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute4;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute5;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute6;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute7;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute8;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute9;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Attribute10;
    internal int DisplayQuantity;
    internal int Rank;
    /// <summary>
    /// This field starts at offset 628, which is not a multiple of eight. A double field here would
    /// be padded out to 632 and shift every later field.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] bidBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] askBytes;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]internal string Target;
    internal int Quantity;
    internal int Lot;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] internal string Condition;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] sharesFilledBytes;
    /// <summary>
    /// The order's symbol.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Symbol;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string Side;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string OrderType;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string TimeInForce;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] internal string Route;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] private byte[] averageFillBytes;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] internal string UpdateTime;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string Reserved;

    /// <summary>
    /// The field sizes add up to 768. For example, the first four 32-byte strings and the four
    /// Bools end at 144, and Reserved ends at 768. This value must match the marshaled size
    /// whenever fields change.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static int Size() { return 768; }
    /// <summary>
    /// BitConverter interprets the eight bytes in the machine's byte order. On a default record the
    /// arrays are null, and each accessor throws.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal double OpenPrice() { return BitConverter.ToDouble( openBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double OrderQuantity() { return BitConverter.ToDouble( orderQuantityBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double Price() { return BitConverter.ToDouble( priceBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double StopPrice() { return BitConverter.ToDouble( stopPriceBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double Bid() { return BitConverter.ToDouble( bidBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double Ask() { return BitConverter.ToDouble( askBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double SharesFilled() { return BitConverter.ToDouble( sharesFilledBytes, 0 ); }
    [System.Runtime.CompilerServices.SpecialName] internal double AverageFillPrice() { return BitConverter.ToDouble( averageFillBytes, 0 ); }
}
