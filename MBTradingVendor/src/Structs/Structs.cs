/*
 * Managed mirrors of the records and enumerations used by the quote notification interface: level
 * 2, options, quote and time-and-sales records, plus account, autocomplete, connection, color and
 * book view codes. The records use sequential layout with 8-byte packing and BSTR strings, so the
 * marshaller copies them field by field to and from the native layout. Field order, field types
 * and packing must therefore match the native definitions exactly.
 */
using System;
using System.Runtime.InteropServices;

// structs and enumerations

namespace DalriRia.Structs
{
    /// <summary>
    /// Pack 8 sets the alignment of the double. Example on 64-bit: three 8-byte string pointers end
    /// at byte 24, lSize takes bytes 24 to 27, and after 4 bytes of padding dPrice starts at 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [GuidAttribute("6CE8D5AD-1352-4ECC-B9E3-145E796FE4D1")]
    public struct LEVEL2RECORD
    {
        /// <summary>
        /// BStr tells the marshaller to convert each string to and from a COM BSTR instead of a
        /// plain character pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrSymbol;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrMMID;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrSource;
        public int lSize;
        public double dPrice;
        public enumMarketSide side;
        public short bClosed;
        /// <summary>
        /// The interop marshaller carries a DateTime field as an OLE Automation date, an 8-byte
        /// double.
        /// </summary>
        public DateTime UTCTime;
    }

    /// <summary>
    /// Fields are matched by position alone, so inserting or moving a field shifts every field
    /// after it on the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [GuidAttribute("345495FA-527D-4A50-A8C4-4A1C4A9C2D46")]
    public struct OPTIONSRECORD
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrSymbol;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrUnderlier;
        public double dLast;
        public double dBid;
        public double dAsk;
        public double dPrevClose;
        public double dHigh;
        public double dLow;
        public double dOpen;
        public double dStrikePrice;
        public int lBidSize;
        public int lAskSize;
        public int lLastSize;
        public int lVolume;
        public int lExpMonth;
        public int lExpYear;
        public int lOpenInterest;
        public DateTime UTCDateTime;
        /// <summary>
        /// Enum fields are marshalled as their underlying integer type.
        /// </summary>
        public enumTick tick;
        public enumPutCall putcall;
    }

    /// <summary>
    /// Four strings come first, then nine doubles, then eight integers, the time and two enum
    /// fields, in exactly this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [GuidAttribute("9BE86BB5-99D4-4F03-AC5A-C115128573C0")]
    public struct QUOTERECORD
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrSymbol;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrMarket;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrCompany;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrUnderlier;
        public double dLast;
        public double dBid;
        public double dAsk;
        public double dPrevClose;
        public double dHigh;
        public double dLow;
        public double dOpen;
        public double dMarginMult;
        public double dStrikePrice;
        public int lBidSize;
        public int lAskSize;
        public int lLastSize;
        public int lVolume;
        public int lFlags;
        public int lContractSize;
        public int lExpMonth;
        public int lExpYear;
        public DateTime UTCDateTime;
        public enumTick tick;
        public enumPutCall putcall;
    }

    /// <summary>
    /// Example layout on 64-bit: the two strings fill bytes 0 to 15, dPrice fills 16 to 23, lSize
    /// and lType fill 24 to 31, and UTCTime starts at 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [GuidAttribute("9B55F875-A3A7-476E-8D18-55961A7AF0ED")]
    public struct TSRECORD
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrSymbol;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrExchange;
        public double dPrice;
        public int lSize;
        public int lType;
        public DateTime UTCTime;
    }

    /// <summary>
    /// The values count up from 0, so asLoaded is 3.
    /// </summary>
    [GuidAttribute("1588AF7A-7641-4B37-8BB6-7C6BA03561E9")]
    public enum enumAcctState
    {
        asUnloaded = 0,
        asLoading = (asUnloaded + 1),
        asReloading = (asLoading + 1),
        asLoaded = (asReloading + 1)
    }

    [GuidAttribute("949B6BA3-B6CB-4B53-99D3-CC2BDAAA60DB")]
    public enum enumAutoCompleteType
    {
        acSymbols = 0,
        acFXSymbols = 1,
        /// <summary>
        /// acILG is -1, below the real entries. acMAX is 2, one past the last real value.
        /// </summary>
        acILG = (-1),
        acMAX = (acFXSymbols + 1)
    }

    /// <summary>
    /// Values are set explicitly and do not follow declaration order. colorMAX is 86, one above the
    /// largest value, colorBasketGrid at 85.
    /// </summary>
    [GuidAttribute("B434C5D6-042E-4C99-A755-71D83EF78742")]
    public enum enumColors
    {
        colorAboveAsk = 0,
        colorAfterHours = 1,
        colorAsk = 2,
        colorBid = 3,
        colorBelowBid = 4,
        colorBetweenFavorBuy = 5,
        colorBetweenFavorSell = 6,
        colorBuyOrder = 7,
        colorShortSellOrder = 17,
        colorSellOrder = 16,
        colorBuyButton = 58,
        colorSellButton = 59,
        colorCancelButton = 60,
        colorSubmitButton = 65,
        colorTickerBackground = 18,
        colorUptick = 19,
        colorDowntick = 9,
        colorVolume = 20,
        colorL2EcnText = 8,
        colorL2Text = 14,
        colorLateTrade = 13,
        colorOpenBkgnd = 11,
        colorOpenEven = 10,
        colorOpenOdd = 15,
        colorOpenGridText = 12,
        colorOrderCxl = 21,
        colorOrderEntered = 22,
        colorOrderExecuted = 23,
        colorOrderLive = 24,
        colorOrderText = 25,
        colorOrderReject = 26,
        colorL2Row1 = 27,
        colorL2Row2 = 28,
        colorL2Row3 = 29,
        colorL2Row4 = 30,
        colorL2Row5 = 31,
        colorL2Row6 = 32,
        colorBookEven = 34,
        colorBookOdd = 33,
        colorBookBkgnd = 35,
        colorBookText = 36,
        colorPositionsEven = 38,
        colorPositionsOdd = 37,
        colorPositionsBkgnd = 39,
        colorPositionsText = 40,
        colorWatchEven = 42,
        colorWatchOdd = 41,
        colorWatchBkgnd = 43,
        colorWatchText = 44,
        colorOpenGrid = 51,
        colorBookGrid = 52,
        colorPositionsGrid = 53,
        colorWatchGrid = 54,
        colorAlertsNormal = 45,
        colorAlertsEven = 49,
        colorAlertsOdd = 48,
        colorAlertsText = 47,
        colorAlertsCritical = 46,
        colorAlertsBkgnd = 50,
        colorAlertsGrid = 55,
        colorTradeFlowBuy = 56,
        colorTradeFlowSell = 57,
        colorOptChainEven = 62,
        colorOptChainOdd = 61,
        colorOptChainBkgnd = 63,
        colorOptChainText = 64,
        colorStatusPositive = 66,
        colorStatusNegative = 67,
        colorL2MonitoredMMID = 68,
        colorL2MonitoredPrice = 69,
        colorBasketEven = 71,
        colorBasketOdd = 70,
        colorBasketBkgnd = 72,
        colorBasketText = 73,
        colorBasketGrid = 85,
        colorOrderAccepted = 74,
        colorFXSymbol = 75,
        colorFXBidAsk = 76,
        colorFXHandle = 77,
        colorFXPips = 78,
        colorFXCell = 79,
        colorFXSMNarrow = 80,
        colorFXSMMedium = 81,
        colorFXSMOther = 82,
        colorFXBackground = 83,
        colorFXPosition = 84,
        /// <summary>
        /// -1 lies outside the valid color range.
        /// </summary>
        colorILG = (-1),
        colorMAX = 86
    }

    /// <summary>
    /// The states run from 0 to 5. csMAX is 6, and csILG is -1.
    /// </summary>
    [GuidAttribute("327186E2-2060-4782-ABC6-D2A6D942121B")]
    public enum enumConnectionState
    {
        csDisconnected = 0,
        csConnecting = (csDisconnected + 1),
        csConnected = (csConnecting + 1),
        csLoggingIn = (csConnected + 1),
        csLoggedIn = (csLoggingIn + 1),
        csIndeterminate = (csLoggedIn + 1),
        csMAX = (csIndeterminate + 1),
        csILG = (-1)
    }

    /// <summary>
    /// Each option is a single bit. bsfALL is 15, which is 1, 2, 4 and 8 combined.
    /// </summary>
    [GuidAttribute("30525DB0-F222-44BC-AD63-38BD5E4BEB21")]
    public enum enumBookShowFlags
    {
        bsfALL = 15,
        bsfExecutions = 2,
        bsfCancels = 4,
        bsfRejects = 8,
        bsfLiveEnter = 1
    }

    /// <summary>
    /// The options run from 0 to 3, so bvoSummary is 3.
    /// </summary>
    [GuidAttribute("6E70142C-EE66-486F-B533-680312F4A6BC")]
    public enum enumBookViewOption
    {
        bvoNormal = 0,
        bvoLiveOnly = (bvoNormal + 1),
        bvoLiveExecuted = (bvoLiveOnly + 1),
        bvoSummary = (bvoLiveExecuted + 1)
    }
}
