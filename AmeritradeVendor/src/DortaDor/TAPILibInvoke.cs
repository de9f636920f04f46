/*
 * Declares the native exports of TAPILib.dll and the callback shapes that library is given, and
 * adds a few thin managed wrappers. Most exports take the int session first, and many also take a
 * session handle. Delegates reach the library only through RegisterSubscriber, which turns them
 * into raw function pointers. The Create and PtrTo methods are one-line pass-throughs that turn
 * native pointers into managed objects. The class holds no state of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;

namespace DortaDor
{
    /// <summary>
    /// None of these delegates has an UnmanagedFunctionPointer attribute, so they marshal with the
    /// platform's default calling convention. The name in DataCallback is marshalled from a native
    /// ANSI string on each call.
    /// </summary>
    internal delegate void StatusCallback(int dictId, int session, int oldStatus, int newStatus);
    internal delegate void HeartbeatCallback(int dictId, int session, IntPtr pUserData);
    internal delegate void QuoteCallback(int dictId, int session, IntPtr pInstrument);
    internal delegate void DataCallback(int dictId, int session, string name, int count, IntPtr pData0);
    internal delegate void SimpleMethodInvoker();

    /// <summary>
    /// The list of most active issues an ActivesCallback carries (items of ActivesItem); nothing
    /// reads into it here.
    /// </summary>
    internal struct Actives
    {
    }

    /// <summary>
    /// Wrapper of the TD Ameritrade API library (TAPILib.dll): its session, login, subscription,
    /// account, chart and order entry points; the records its callbacks hand over are read into the
    /// platform's messages by Fun's helpers.
    /// </summary>
    internal static class TAPILibInvoke
    {
        /// <summary>
        /// The library is looked up through the normal DLL search when the first extern is called.
        /// If it is absent, a DllNotFoundException appears at that call, not at startup.
        /// </summary>
        private const string TAPILib = "TAPILib.dll";

        [DllImport(TAPILib)] internal static extern int TAPI_New(int version);
        [DllImport(TAPILib)] internal static extern void SetUserName(int session, string user);
        [DllImport(TAPILib)] internal static extern int TAPI_AddSession(int session, int type, int flags);
        /// <summary>
        /// This is private under another managed name so that callers go through
        /// RegisterSubscriber, which does the delegate-to-pointer step.
        /// </summary>
        [DllImport(TAPILib, EntryPoint = "RegisterSubscriber")] private static extern void RegisterSubscriberPtr(int session, int sessionHandle, int dictId, IntPtr callback);
        [DllImport(TAPILib)] internal static extern void UnregisterSubscriber(int session, int sessionHandle, int dictId);
        [DllImport(TAPILib)] internal static extern void TerminateSession(int session);
        [DllImport(TAPILib)] internal static extern void Subscribe(int session, int sessionHandle, string symbols, int service);
        [DllImport(TAPILib)] internal static extern void Unsubscribe(int session, int sessionHandle, string symbols, int service);
        [DllImport(TAPILib)] internal static extern void RequestOptionChain(int session, int sessionHandle, string symbol, string options);
        [DllImport(TAPILib)] internal static extern void RequestSubscribeSymbol(int session, int sessionHandle, string symbols);
        /// <summary>
        /// This overload shares its managed name with the line above, but its EntryPoint binds it
        /// to a separate export. C# overload resolution chooses between the two by the second
        /// argument: a string account id or an int session handle.
        /// </summary>
        [DllImport(TAPILib, EntryPoint = "RequestSubscribeSymbolByAccount")] internal static extern void RequestSubscribeSymbol(int session, string accountId, string symbols);
        [DllImport(TAPILib)] internal static extern int SetLoginSite(int session, string address);
        [DllImport(TAPILib)] internal static extern int SetLoginInfo(int session, string login, string password);
        /// <summary>
        /// Strings marshal as ANSI by default. A bool without MarshalAs goes out as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport(TAPILib)] internal static extern int SetProxy(int session, string httpHost, int httpPort, string sslHost, int sslPort, string user, string password, bool ntlm);
        [DllImport(TAPILib)] internal static extern int Start(int session);
        [DllImport(TAPILib)] internal static extern int IsLoggedIn(int session);
        [DllImport(TAPILib)] internal static extern int LogoutX(int session);
        [DllImport(TAPILib)] internal static extern int Stop(int session);
        [DllImport(TAPILib)] internal static extern int GetCandleDataFromDataMap(int session, int dataId, IntPtr data);
        /// <summary>
        /// ref passes the address of the caller's int, so the native call can write a value back
        /// into it. The caller's variable holds whatever was written after the call returns.
        /// </summary>
        [DllImport(TAPILib)] internal static extern int SubscribChart(int session, string symbol, int days, int period, ref int offsetId);
        [DllImport(TAPILib)] internal static extern int SubscribChartByHistoryTime(int session, string symbol, string fromDate, string toDate, string period, ref int offsetId);
        /// <summary>
        /// A StringBuilder argument is marshalled as a writable buffer of its current capacity and
        /// copied back into the builder on return. The int argument travels alongside it as a
        /// separate value.
        /// </summary>
        [DllImport(TAPILib)] internal static extern void RequestAccountList(int session, StringBuilder accounts, int capacity);
        [DllImport(TAPILib)] internal static extern void RequestAccountStateByAccountID(int session, string accountId, IntPtr state);
        [DllImport(TAPILib)] internal static extern int RequestAccountInfoByAccountID(int session, string accountId, ref int mapId, IntPtr info);
        [DllImport(TAPILib)] internal static extern void RequestBalancesAndPositions(int session, string accountId);
        [DllImport(TAPILib)] internal static extern void RequestLastOrderStatus(int session, string accountId);
        /// <summary>
        /// The response buffer is a raw pointer, so the caller must pin or otherwise fix that
        /// memory for the call, and the assembly must allow unsafe code.
        /// </summary>
        [DllImport(TAPILib)] internal static extern unsafe int RequestSubmitOrder(int session, int action, int mode, string request, byte* response, int capacity);

        /// <summary>
        /// The native side keeps only the function pointer: the caller keeps the delegate alive.
        /// </summary>
        internal static void RegisterSubscriber(int session, int sessionHandle, int dictId, Delegate callback)
        {
            // A delegate held in a field stays alive for as long as its owner does. A lambda or a
            // local passed straight in here can be collected once this method returns, and a later
            // native call through the pointer then has no target.
            RegisterSubscriberPtr(session, sessionHandle, dictId, Marshal.GetFunctionPointerForDelegate(callback));
        }

        internal static object PtrToStructure(IntPtr ptr, Type type)
        {
            return Fun.PtrToStructure(ptr, type);
        }

        internal static ArrayList PtrToStructures(IntPtr ptr, int count, Type type, int size)
        {
            return Fun.PtrToArray(ptr, count, type, size);
        }

        /// <summary>
        /// A level 1 record as a quote: options known in rtQuotes (from their chain) as Quote4Message,
        /// any other symbol as the Quote1Message history keeps for it.
        /// </summary>
        internal static QuoteMessage CreateQuoteMessage(IntPtr pInstrument, Hashtable history, Hashtable rtQuotes)
        {
            // Both tables are passed as references, not copies, so the caller sees any entries
            // changed inside the call.
            return Fun.getL1Message(pInstrument, history, rtQuotes);
        }

        internal static List<Quote2Message> CreateDepthMessages(string symbol, int bidCount, int askCount, IntPtr bids, IntPtr asks, IntPtr data)
        {
            return Fun.getT2Messages(symbol, bidCount, askCount, bids, asks, data);
        }

        internal static NewsMessage CreateNewsMessageFromRuleMessage(string symbol, IntPtr news)
        {
            return Fun.getNewsMessage(symbol, news);
        }

        internal static List<Quote4Message> CreateOptionQuoteMessages(string underlying, int count, IntPtr chain)
        {
            return Fun.getOptionList(underlying, count, chain);
        }
    }
}
