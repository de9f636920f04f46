/*
 * Declares the contracts of the message and quote pipeline: a processor turns raw bytes into a
 * Message, and listeners receive Message or QuoteMessage objects. The controller manages
 * per-instrument listener subscriptions, indicators, cached history, option and level-2 data,
 * last-quote lookups, symbol classification and price formatting.
 */
namespace com.bravoro.zendetro.message
{
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.export.excel;
    using PTLRuntime.Shared;
    using System;

    public delegate void NewMessageDelegate(string name, Message msg);

    /// <summary>
    /// Extends IMessageListener, so an implementer must supply both newMessage overloads; this one
    /// also receives the stream the message arrived on.
    /// </summary>
    public interface IExtMessageListener : IMessageListener
    {
        void newMessage(IBaseStream sender, Message message);
    }

    public interface IMessageListener
    {
        void newMessage(Message message);
    }

    public interface IMessageProcessor
    {
        Message processMessage(byte[] message);
    }

    public interface IQuoteListener
    {
        void newQuote(QuoteMessage message);
    }

    public interface IQuoteListenerController
    {
        /// <summary>
        /// The two add overloads differ in case and argument order: the capitalized one takes a
        /// session id first and puts the flag before the listener. The remove methods further down
        /// mirror both forms.
        /// </summary>
        void addListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams);
        void AddListener(string sessionId, string InstrumentName, int flag, IQuoteListener listener, params object[] extendedParams);
        /// <summary>
        /// callBack is an EventHandler, the same signature as IChartProvider.LoadHistoryCallback;
        /// historyParams travels alongside the forced, custom and offline flags.
        /// </summary>
        com.bravoro.zendetro.cash.CashItem BeginGetDataNew(string InstrumentName, int tictype, int maxx, EventHandler callBack, bool forceDownload, bool isCustom, bool loadOffline, com.bravoro.zendetro.cash.ReloadHistoryParams historyParams);
        com.bravoro.zendetro.cash.indicators.IIndicator AddIndicator(com.bravoro.zendetro.cash.indicators.IIndicator indicator, bool isCustom, bool offlineCache);
        void GetNames(ref string[] programs, ref string[] names, ProjectType projType);
        com.bravoro.zendetro.cash.OptionCashItem GetOptionCash(string symbol);
        com.bravoro.zendetro.cash.Level2CashItem GetLevel2Cash(string symbol);
        Quote1Message GetLastQuote(string symbol);
        Quote2Message GetLastLevel2(string symbol);
        Quote3Message GetLastTrade(string symbol);
        Quote4Message GetLastOption(string symbol);
        PTLRuntime.Processor GetIndicatorModule(string name);
        PTLRuntime.Processor GetIndicatorModule(string name, ProjectType projType);
        int GetHistoryType(string name);
        bool IsFX(string name);
        bool IsFutureOrOption(string symbol);
        bool IsOptionSymbol(string symbol);
        bool IsFutureSymbol(string symbol);
        string formatPrice(double price, string instr);
        string[] getSortedInstruments();
        void removeListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams);
        void RemoveListener(string sessionId, string InstrumentName, int flag, IQuoteListener listener, params object[] extendedParams);
        com.bravoro.zendetro.cash.indicators.IIndicator RemoveIndicator(com.bravoro.zendetro.cash.indicators.IIndicator indicator);
        com.bravoro.zendetro.cash.indicators.IIndicator ReplaceIndicator(com.bravoro.zendetro.cash.indicators.IIndicator indicator, string symbol, int period, bool isCustom, bool offlineCache);
        /// <summary>
        /// One overload sends free-form name and content strings; the other sends a
        /// ReportMessageType with variable string arguments.
        /// </summary>
        void SendEventMessage(string sender, string messageName, string messageContent);
        void SendEventMessage(string sender, com.bravoro.zendetro.xmlmessage.ReportMessageType reportMessageType, params string[] args);

        string VendorName { get; }

        int ServerTimeZone { get; }
    }
}
