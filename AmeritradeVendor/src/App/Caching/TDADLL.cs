/*
 * Declares managed mirrors of native records and a callback signature, so that marshaling can copy
 * the fixed-size data the native trading library passes into C# values. The structs rely on the C#
 * default sequential layout, so field order and types fix each offset. ByValTStr fields are inline
 * ANSI character arrays of SizeConst bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Caching
{
    /// <summary>
    /// Option chain entry
    /// </summary>
    internal struct OptionSymbolRecord
    {
        /// <summary>
        /// Each ByValTStr field takes exactly SizeConst bytes in the record, and the marshaler
        /// keeps the last byte for a terminating null, so Symbol holds at most 7 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] internal string Symbol;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string PutCallFlag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] internal string ExpiryText;
        internal int SequenceNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string OutType;
        /// <summary>
        /// With default alignment the fields before Strike end at byte 32, so Strike sits at 32 and
        /// Session at 40. These are the same offsets getOptionList reads by hand.
        /// </summary>
        internal double Strike;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] internal string Session;
    }

    /// <summary>
    /// Callback for News
    /// </summary>
    /// <param name="OType">I</param>
    /// <param name="OPtr">API ptr</param>
    /// <param name="Symbol">symbol</param>
    /// <param name="Tot">total number of news</param>
    /// <param name="News">news pointer</param>
    /// <param name="Err">Err</param>
    internal unsafe delegate void NewsCallback(Int32 OType, Int32 OPtr, String Symbol, Int32 Tot, IntPtr News, String Err);

    internal delegate void TDAAPI_Callback13();

    /// <summary>
    /// Level 1 quote record
    /// </summary>
    internal struct QuoteRecord
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] internal string Symbol;
        /// <summary>
        /// The 8 bytes at offset 32, right after the 32-byte symbol, are what getL1Message reads as
        /// its field-presence mask. Bid through Change, at 48 to 104, also match its offsets.
        /// </summary>
        internal long Timestamp;
        internal long Sequence;
        internal double Bid;
        internal double Ask;
        internal double Last;
        internal double High;
        internal double Low;
        internal double PrevClose;
        internal double Open;
        internal double Change;
        internal double Reserved1;
        internal double Reserved2;
        internal int BidSize;
        internal long Flags;
        internal int AskSize;
        internal int LastSize;
        internal int BidExchange;
        internal int AskExchange;
        internal int LastExchange;
        internal int TradeCount;
        internal int Condition1;
        internal int Condition2;
        internal int Condition3;
        internal int Reserved3;
        internal double Delta;
        internal double Reserved4;
        internal long Expiry;
        internal int Rank;
        internal int Reserved5;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] internal string Description;
        internal long Extra1;
        internal long Extra2;
        internal double Theta;
        internal int Reserved6;
        internal int Reserved7;
        internal double Vega;
        internal double Rho;
        internal double Reserved8;
        internal double Premium;
        internal double Reserved9;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)] internal string Exchange;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)] internal string Currency;
        internal int Lot;
        internal double Reserved10;
        internal double Reserved11;
        internal double Reserved12;
        internal double Reserved13;
        internal double Reserved14;
        internal double Reserved15;
    }
}
