using System;
using System.Collections.Generic;
using DortaDor;

namespace DortaDor
{
    #region callback functions
    /// <summary>
    /// Callback Delegate prototype
    /// </summary>
    /// <param name="OType">object type, always "I"</param>
    /// <param name="OPtr">object ptr</param>
    /// <param name="Sym">company symbol</param>
    /// <param name="NumBids">number of bids</param>
    /// <param name="NumAsks">number of asks</param>
    /// <param name="Bids">bids pointer</param>
    /// <param name="Asks">asks pointer</param>
    /// <param name="NOII">pointer</param>
    internal unsafe delegate void DepthCallback(int OType, int OPtr, String Sym, Int32 NumBids, Int32 NumAsks, IntPtr Bids, IntPtr Asks, IntPtr NOII);
    /// <summary>
    /// snapshot Callback
    /// </summary>
    /// <param name="OType">I</param>
    /// <param name="OPtr">object ptr</param>
    /// <param name="Quote">Quote2Type</param>
    internal unsafe delegate void TDAAPI_Callback3(Int32 OType, Int32 OPtr, IntPtr Quote);
    /// <summary>
    /// Gets called when sync command completed
    /// </summary>
    /// <param name="OType">I</param>
    /// <param name="OPtr">object ptr</param>
    /// <param name="Chain">pointer to Option Chain</param>
    internal delegate void TDAAPI_Callback4(int OType, int OPtr, String Sym, int Tot, IntPtr Chain);
    /// <summary>
    /// Callback with Backfill
    /// </summary>
    /// <param name="OType">object type I</param>
    /// <param name="OPtr">API ptr</param>
    /// <param name="Sym">Symbol</param>
    /// <param name="Tot">number of bars</param>
    /// <param name="Ptr">Time and Sales pointer</param>
    internal unsafe delegate void FeedDataCallback(int OType, int OPtr, string Sym, int Tot, IntPtr Ptr, ref string Err);
    /// <summary>
    /// Callback for Actives
    /// </summary>
    /// <param name="OType">object type: I</param>
    /// <param name="OPtr">api Ptr</param>
    /// <param name="Symbol">actives symbol</param>
    /// <param name="Actives">actives</param>
    internal unsafe delegate void ActivesCallback(Int32 OType, Int32 OPtr, string Symbol, Actives Actives);
    /// <summary>
    /// Fields are private and there are no accessors, so the struct can only be copied as a whole
    /// block.
    /// </summary>
    internal struct ActivesItem
    {
        private int IssueOrder;
        private int Reserved1;
        private int Reserved2;
        private int Reserved3;
        private double Last;
        private double Open;
        private double Close;
        private int Volume;
    };
    internal struct SymbolBlock
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 4)]
        internal string IssueType;
        internal double Price;
        internal double Strike;
        internal int Quantity;
    };

    /// <summary>
    /// Callback for balances
    /// </summary>
    /// <param name="OType">I</param>
    /// <param name="OPtr">API ptr</param>
    /// <param name="Bal">Balances Pointer</param>
    internal unsafe delegate void BalanceCallback(Int32 OType, Int32 OPtr, IntPtr Bal);
    /// <summary>
    /// Tot is the number of position records at Positions.
    /// </summary>
    internal delegate void PositionsCallback(int OType, int OPtr, int Tot, IntPtr Positions);
    /// <summary>
    /// struct for news ptr (NewsCallback)
    /// </summary>
    internal struct NewsRecord
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 24)]
        internal string TDAAPI_News_NewsId;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        internal string Headline;
        internal int TimeOffset;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        internal string TDAAPI_News_Source;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 512)]
        internal string TDAAPI_News_Link;
    }

    /// <summary>
    /// Callback Delegate prototype
    /// </summary>
    /// <param name="OType">object type</param>
    /// <param name="OPtr">API ptr</param>
    /// <param name="AckType">ack type (L = LiveOrder, S = Speedbump, R = Rejected)</param>
    /// <param name="AckText">text</param>
    internal delegate void TDAAPI_Callback10(Int32 OType, Int32 OPtr, String AckType, String AckText);
    internal delegate void LastOrderStatusCallback(Int32 OType, Int32 OPtr, String Account, String LastOrderStatus);
    /// <summary>
    /// TotTrans and TotFills count the records behind Trans and Fills, which are two separate
    /// buffers.
    /// </summary>
    internal delegate void TransactionsCallback(int OType, int OPtr, int TotTrans, IntPtr Trans, int TotFills, IntPtr Fills);
    internal delegate void TDAAPI_Callback14(int OType, int OPtr, char H);
    internal struct BalanceSummary
    {
        internal int Id;
        internal double Cash;
        internal double Equity;
        internal double Balance;
        internal double Maintenance;
        internal int Rank;
        internal int Flags;
        internal int Sequence;
    }

    /// <summary>
    /// These values are passed as the feed type in the subscribe calls and must match the native
    /// codes; 2 is not defined.
    /// </summary>
    internal enum DataFeedType { TDAPI_L1 = 1, TDAPI_ISLD = 3, TDAPI_ARCA = 4, TDAPI_News = 5, TDAPI_Actives = 6, TDAPI_LII = 7, TDAPI_TV = 8, TDAPI_BARS = 9 };
    /// <summary>
    /// Members number upward from 1 with no gaps (for example OptionChain = 20, OHLCBar1 = 24), so
    /// inserting or reordering members changes every later value passed to TDASetCallback.
    /// </summary>
    internal enum CallbackType { TDAPI_Callback_GotBackfill = 1, TDAPI_Callback_GotBalances, TDAPI_Callback_GotMessage, TDAPI_Callback_GotNews, TDAPI_Callback_GotPositions, TDAPI_Callback_GotTransactions, TDAPI_Callback_L1Data, TDAPI_Callback_L2Data, TDAPI_Callback_OrderAck, TDAPI_Callback_StatusChange, TDAPI_Callback_Ping, TDAPI_Callback_ActivesData, TDAPI_Callback_L1DataPtr, TDAPI_Callback_GotBalancesPtr, TDAPI_Callback_GotLastOrderStatus, TDAPI_Callback_GotSnapQuote, TDAPI_Callback_ActivesDataPtr, TDAPI_Callback_GotPandL, TDAPI_Callback_TVL2Data, TDAPI_Callback_OptionChain, TDAPI_Callback_GotHistBackfill, TDAPI_Callback_OHLCBar, TDAPI_Callback_OptionChainWithQuotes, TDAPI_Callback_OHLCBar1 }
    /// <summary>
    /// Numbered 1 to 13 in order; TDAAPI_Callback19 reports these values as OldStatus and
    /// NewStatus, so the order must stay.
    /// </summary>
    internal enum StreamStatus { API_STREAMSTATUS_Idle = 1, API_STREAMSTATUS_LoggingIn, API_STREAMSTATUS_LoginFailed, API_STREAMSTATUS_LoggedIn, API_STREAMSTATUS_StartedMainRequest, API_STREAMSTATUS_Running, API_STREAMSTATUS_ConnectionDied, API_STREAMSTATUS_ChunkTimeOut, API_STREAMSTATUS_SystemTemporarilyUnavailable, API_STREAMSTATUS_LogoutFailed, API_STREAMSTATUS_LoggedOut, API_STREAMSTATUS_KeepAliveValid, API_STREAMSTATUS_KeepAliveInvalid };

    /// <summary>
    /// Callback with backfill data
    /// </summary>
    /// <param name="OType">object ref</param>
    /// <param name="OPtr">api ptr</param>
    /// <param name="Symbol">symbol</param>
    /// <param name="Tot"># of records</param>
    /// <param name="BFData">backfill data pointer</param>
    /// <param name="Err">error</param>
    internal delegate void BackfillCallback(int OType, int OPtr, String Symbol, int Tot, IntPtr BFData, ref string Err);
    /// <summary>
    /// Message is a raw pointer that the receiver has to read itself.
    /// </summary>
    internal delegate void TDAAPI_Callback18(int OType, int OPtr, IntPtr Message);
    /// <summary>
    /// OldStatus and NewStatus are StreamStatus values.
    /// </summary>
    internal delegate void TDAAPI_Callback19(int OType, int OPtr, int OldStatus, int NewStatus);

    internal struct AccountInfo
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        internal string AccountId;
        internal int SlotCount;
        internal double CashBalance;
        internal double BuyingPower;
        internal double Balance1;
        internal double Balance2;
        internal int PositionCount;
        internal int OrderCount;
        internal int TransactionCount;
    }

    internal struct DepthEntry
    {
        internal double Bid;
        internal double Ask;
        internal double Value1;
        internal double Value2;
        internal long Timestamp;
        internal int Depth;
    }
    #endregion

    #region String constants
    //translate strings into integers
    internal class SymbolLookup
    {
        /// <summary>
        /// Both maps are static and start as null until something assigns them.
        /// </summary>
        internal static Dictionary<string, int> GetCommand;
        internal static Dictionary<string, int> SymbolIndexes;
    };
    #endregion

}
