/*
 * Mirrors a 172-byte native tick record. Text is held in fixed ANSI strings, and price, volume and
 * yield are held in raw 8-byte arrays that the accessors decode with BitConverter.
 */
using System;
using System.Runtime.InteropServices;

internal struct TickRecord {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Ticker;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string TickVenue;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string TickCurrency;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string TickSource;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string TickFlag;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] byte[] priceBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] byte[] volumeBytes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] byte[] yieldBytes;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] internal string Comment;

    /// <summary>
    /// This is the sum of the fields: four 32-byte strings, a 4-byte flag, three 8-byte arrays and
    /// a 16-byte comment, so 128 + 4 + 24 + 16 = 172.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static int Size() { return 172; }

    /// <summary>
    /// Throws on a default record, whose arrays are null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal double Price() {
        return BitConverter.ToDouble( priceBytes, 0 );
    }

    [System.Runtime.CompilerServices.SpecialName] internal double Volume() {
        return BitConverter.ToDouble( volumeBytes, 0 );
    }

    [System.Runtime.CompilerServices.SpecialName] internal double Yield() {
        return BitConverter.ToDouble( yieldBytes, 0 );
    }
}
