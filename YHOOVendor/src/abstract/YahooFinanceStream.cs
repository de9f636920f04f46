/*
 * Adapts a stock data downloader to the platform's stream interfaces as a polling quote and
 * history source that supports no trading. Connect announces instrument types and the allowed day,
 * week and month periods. It then starts a timer that calls UpdateQuotes, and each tick downloads
 * quotes for every subscribed symbol and pushes changed quotes and trades to the registered
 * listeners. Subscriptions live in a dictionary of per-symbol books that is locked for every
 * access, and each newly watched period triggers an immediate poll. History requests map a
 * minute-count period to a download range and turn table rows into six-value bars, while the order
 * members and the text and XML send methods perform no work.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Threading;
using System.Collections;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.chart;
using System.Data;
using System.Net.NetworkInformation;
using com.bravoro.zendetro;
using System.Xml;
using com.bravoro.zendetro.xmlmessage;
using YahooStocks;
using FinanceClient;
using YHOOVendor;

namespace @abstract
{
    internal class YahooFinanceStream : ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable, ISymbolParser
    {
        #region consts

        /// <summary>
        /// Poll interval in seconds, used until a quotesDelay parameter replaces it; the
        /// constructor turns it into 30000 ms for the timer.
        /// </summary>
        internal const int DefaultQuotesDelaySeconds = 30;

        #endregion consts

        #region fields & props

        /// <summary>
        /// Downloads the quote and history tables; UpdateQuotes and GetHistory both pass this
        /// stream into its calls.
        /// </summary>
        protected StockDataSource Downloader;

        /// <summary>
        /// Receivers of every Message this stream produces; guarded by locking the list itself,
        /// both when changing it and while delivering.
        /// </summary>
        private List<IMessageListener> listeners;

        private bool _connected;

        private ConnectStateDelegate onConnectDelegate;

        private ConnectStateDelegate onDisconnectDelegate;

        private MessageSndRcvDelegate messageSndRcvDelegate;

        private VendorMessageDelegate vendorMessageDelegate;

        /// <summary>
        /// Created in Connect and disposed in Disconnect; its callback is UpdateQuotes.
        /// </summary>
        private System.Threading.Timer updateTimer;

        /// <summary>
        /// Timer period in milliseconds: seconds from the default or from quotesDelay, multiplied
        /// by 1000.
        /// </summary>
        int interval_delay;

        /// <summary>
        /// Active subscriptions keyed by symbol; a book stays here only while it watches at least
        /// one period, and the dictionary itself is the lock object for all access to it.
        /// </summary>
        private Dictionary<string, QuoteBook> symbols;

        /// <summary>
        /// Supplies instrument type settings, type messages and per-symbol instrument messages;
        /// built around this stream.
        /// </summary>
        private BaseITSContainer ITSContainer;

        /// <summary>
        /// When true, GetHistory reverses the bar list before returning it; nothing here changes it
        /// from true.
        /// </summary>
        private bool reverseHistory = true;

        #endregion fields & props

        #region ctor

        internal YahooFinanceStream()
        {
            listeners = new List<IMessageListener>();
            Downloader = new StockDataSource();

            symbols = new Dictionary<string, QuoteBook>();
            interval_delay = DefaultQuotesDelaySeconds * 1000;

            ITSContainer = new BaseITSContainer(this);
        }

        #endregion ctor

        #region web api methods

        /// <summary>
        /// Adds a listener only once; a listener already present is ignored, so it never receives
        /// the same message twice.
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void RemoveListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (listeners.Contains(listener))
                {
                    listeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Raises CLEAN first, then hands the message to each listener in list order while holding
        /// the list lock, so add and remove calls from other threads wait until delivery is done.
        /// </summary>
        protected void NotifyListeners(Message pMessage)
        {
            RaiseMessageSndRcv(MessageType.CLEAN);

            lock (listeners)
            {
                foreach (IMessageListener m in listeners)
                {
                    m.newMessage(pMessage);
                }
            }
        }

        /// <summary>
        /// Runs synchronously: the callback fires on the caller's thread with the result of
        /// SendTextMessage, which is always an empty string.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            callBack(this, SendTextMessage(message, pin));
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            callBack(this, SendXmlMessage(message));
        }

        public string SendTextMessage(string message, string pin)
        {
            return "";
        }

        public string SendXmlMessage(string message)
        {
            return "";
        }

        /// <summary>
        /// Called from Connect after the instrument types go out: it announces the supported
        /// periods in minutes, which are the same three values GetHistory accepts, and then tells
        /// listeners that the block transfer is finished.
        /// </summary>
        protected virtual void DataTransfer()
        {
            RaiseVendorMessage(new AllowedPeriods(
                new int[]{1440,
                10080,
                43200}).AllowedPeriodsTable());
            PropertyMessage message = new PropertyMessage();
            message.Name = "finishblocktransfer";
            message.Value = "true";
            NotifyListeners(message);
        }

        /// <summary>
        /// Order matters: parameters come first so quotesDelay reaches the timer period, and type
        /// settings and instrument types go out before the periods and the finish marker. The timer
        /// starts with due time 0, so the first poll may run even before _connected is set and
        /// OnConnect fires. Always returns true.
        /// </summary>
        public virtual bool Connect(Hashtable parameters)
        {
            SetParameters(parameters);
            RaiseVendorMessage(ITSContainer.GetTypeSettings());
            List<InstrumentTypeMessage> insts = ITSContainer.GetInstrumentTypeMessages();
            foreach (InstrumentTypeMessage i in insts)
            {
                NotifyListeners(i);
            }

            DataTransfer();

            updateTimer = new System.Threading.Timer(this.UpdateQuotes, null, 0, interval_delay);

            _connected = true;

            if (onConnectDelegate != null)
                onConnectDelegate(this);

            return true;
        }

        public bool Connected
        {
            get { return _connected; }
        }

        /// <summary>
        /// Stops polling by disposing the timer; subscriptions stay in the dictionary, so a later
        /// Connect resumes them with a new timer.
        /// </summary>
        public void Disconnect()
        {
            updateTimer.Dispose();

            updateTimer = null;
            _connected = false;

            if (onDisconnectDelegate != null)
                onDisconnectDelegate(this);
        }

        public bool EnableReconnect
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Only quotesDelay is read, and only when it is a DynProperty; its value is in seconds, so
        /// 10 gives 10000 ms. Connect calls this before creating the timer, so a later call does
        /// not change the running timer's period.
        /// </summary>
        public void SetParameters(Hashtable pTable)
        {
            if (pTable != null && pTable.ContainsKey("quotesDelay"))
            {
                DynProperty dynprop = pTable["quotesDelay"] as DynProperty;
                if (dynprop != null)
                {
                    interval_delay = Convert.ToInt32(dynprop.Value) * 1000;
                }
            }
        }

        /// <summary>
        /// Returns a new empty table on each call; quotesDelay is not reported back.
        /// </summary>
        public Hashtable GetParameters()
        {
            Hashtable res = new Hashtable();
            return res;
        }

        /// <summary>
        /// Declares which client functions this vendor offers: users admin, chart, alerts, quotes,
        /// builder, linking and adding instruments get "1", extended periods gets "true", and every
        /// other listed function gets "0".
        /// </summary>
        public virtual void InitRules(RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_MANUAL", "0", false);
            ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERSADMIN", "1", false);
            ruleSet.addRule("FUNCTION_LOCK", "0", false);
            ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_TRADING", "0", false);
            ruleSet.addRule("FUNCTION_CHART", "1", false);
            ruleSet.addRule("FUNCTION_CHAT", "0", false);
            ruleSet.addRule("FUNCTION_NEWS", "0", false);
            ruleSet.addRule("FUNCTION_ALERTS", "1", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_BUILDER", "1", false);
            ruleSet.addRule("FUNCTION_REPORT", "0", false);
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_BASKET", "0", false);
            ruleSet.addRule("FUNCTION_LEVEL2", "0", false);
            ruleSet.addRule("FUNCTION_OPTIONS", "0", false);
            ruleSet.addRule("FUNCTION_LINKING", "1", false);
            ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
            ruleSet.addRule("FUNCTION_SLTP", "0", false);
            ruleSet.addRule("FUNCTION_TRAILING_STOP", "0", false);
            ruleSet.addRule("VALUE_MARKET_RANGE", "0", false);
            ruleSet.addRule("FUNCTION_FOREX_MODE", "0", false);
            ruleSet.addRule("FUNCTION_BINDEDORDERS", "0", false);
            ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
            ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0", false);
            ruleSet.addRule("FUNCTION_VELBEREL", "0", false);
            ruleSet.addRule("FUNCTION_PRICESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "0", false);
        }

        /// <summary>
        /// Treats a seven-character symbol with a slash at index 3 as a currency pair: EUR/USD is
        /// forex, while EURUSD and null are not.
        /// </summary>
        public bool IsForex(string symbol)
        {
            return symbol != null && symbol.Length == 7 && symbol[3] == '/';
        }

        public bool IsFutures(string symbol)
        {
            return false;
        }

        public bool IsOption(string symbol)
        {
            return false;
        }

        public int Mode
        {
            get{ return 0; }
            set{}
        }

        public int ReconnectInterval
        {
            get { return 0; }
            set { }
        }

        public event ConnectStateDelegate OnConnect
        {
            add
            {
                onConnectDelegate += value;
            }
            remove
            {
                onConnectDelegate -= value;
            }
        }

        public event ConnectStateDelegate OnDisconnect
        {
            add
            {
                onDisconnectDelegate += value;
            }

            remove
            {
                onDisconnectDelegate -= value;
            }
        }

        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add
            {
                messageSndRcvDelegate += value;
            }
            remove
            {
                messageSndRcvDelegate -= value;
            }
        }

        protected void RaiseMessageSndRcv(MessageType type)
        {
            if (messageSndRcvDelegate != null)
                messageSndRcvDelegate(this, type);
        }

        public event VendorMessageDelegate VendorMessage
        {
            add
            {
                vendorMessageDelegate += value;
            }
            remove
            {
                vendorMessageDelegate -= value;
            }
        }

        protected void RaiseVendorMessage(Hashtable dataTable)
        {
            if (vendorMessageDelegate != null)
                vendorMessageDelegate(this, dataTable);
        }

        public void SendMessageToVendor(Hashtable message) { }

        public string VendorName
        {
            get { return "Yahoo!Finance"; }
        }

        public void Dispose() { }

        #endregion web api methods

        #region subscribers

        /// <summary>
        /// Timer callback, also called directly by Subscribe. It copies the keys under the
        /// dictionary lock and keeps that lock through the download, so subscription changes and
        /// overlapping timer ticks wait for the poll to end. Rows are paired with symbols by index,
        /// so row i must belong to symbols[i]; if the row count differs from the symbol count, the
        /// whole poll ends with no notification.
        /// </summary>
        protected virtual void UpdateQuotes(Object state)
        {
            lock (this.symbols)
            {
                // The copy fixes the order that is used to pair each symbol with its row.
                string[] symbols = new string[this.symbols.Count];
                this.symbols.Keys.CopyTo(symbols, 0);

                if (symbols.Length > 0)
                {
                    RaiseMessageSndRcv(MessageType.PENDING);
                    DataTable quotes = Downloader.GetQuotes(symbols, this);
                    if (symbols.Length != quotes.Rows.Count) return;
                    for (int i = 0; i < quotes.Rows.Count; i++)
                    {
                        QuoteBook s = this.symbols[symbols[i]];
                        s.Update(quotes.Rows[i]);
                        // A book can pass both checks in one poll; then its quote and its trade
                        // both go out.
                        if (s.isEmptyQuote1)
                        {
                            // NotifyListeners already raises CLEAN before delivery; another CLEAN
                            // is raised once the listeners have returned.
                            NotifyListeners(s.Quote1);
                            RaiseMessageSndRcv(MessageType.CLEAN);
                        }
                        if (s.IsTradeChanged)
                        {
                            NotifyListeners(s.Quote3);
                            RaiseMessageSndRcv(MessageType.CLEAN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// services[0] must be a boxed int period, and one book per symbol may watch several
        /// periods. Returns false without polling when the period is already watched. Otherwise it
        /// adds the period and, after releasing the lock, polls once so that quotes are fetched
        /// without waiting for the timer.
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            int period = (int)services[0];
            lock (this.symbols)
            {
                if (!this.symbols.ContainsKey(symbol))
                {
                    QuoteBook s = new QuoteBook(symbol);
                    s.Watch(period);
                    this.symbols[symbol] = s;
                }
                else
                {
                    QuoteBook s = this.symbols[symbol];
                    if (s.Contains(period))
                    {
                        return false;
                    }
                    else
                    {
                        s.Watch(period);
                    }
                }
            }
            this.UpdateQuotes(null);
            return true;
        }

        /// <summary>
        /// Removes one period from the symbol's book and drops the book when none is left, so later
        /// polls no longer download that symbol. Returns false when the symbol or the period was
        /// not subscribed.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            int period = (int)services[0];
            lock (symbols)
            {
                if (this.symbols.ContainsKey(symbol))
                {
                    QuoteBook s = this.symbols[symbol];
                    if (s.Contains(period))
                    {
                        s.Unwatch(period);
                        if (s.IsEmpty)
                        {
                            this.symbols.Remove(symbol);
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Unpacks the array built by BeginSubscribe: symbol at index 0, callback at 1, services at
        /// 2. The callback runs after Subscribe whatever it returned, including when the period was
        /// already watched.
        /// </summary>
        protected virtual void BeginSubscribeCallback(Object obj)
        {
            object[] objs = (obj as object[]);
            string symbol = (string)(objs[0]);
            SubcribeCallbackDelegate cb = (SubcribeCallbackDelegate)(objs[1]);
            object[] services = (object[])(objs[2]);

            Subscribe(symbol, services);
            if (cb != null)
            {
                cb.Invoke(symbol, services);
            }
        }

        /// <summary>
        /// Returns at once; the subscription, including its immediate poll, happens in the queued
        /// work item.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            System.Threading.WaitCallback wcallback = new WaitCallback(BeginSubscribeCallback);
            object[] objs = new object[3];
            objs[0] = symbol;
            objs[1] = callBack;
            objs[2] = services;

            // The callback casts each slot back by position, so this index layout and the one read
            // in BeginSubscribeCallback must stay the same.
            SeparateThread.QueueUserWorkItem(wcallback, objs);
        }

        /// <summary>
        /// Reads the layout packed by BeginSubscribeGroup: symbols at 0, the optional group
        /// callback at 1, services at 2; the callback runs whatever the subscriptions returned.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] objs = state as object[];
            SubscribeGroup((string[])(objs[0]), (object[])(objs[2]));
            if (objs[1] != null)
            {
                ((SubcribeGroupCallbackDelegate)(objs[1])).Invoke((string[])(objs[0]), (object[])(objs[2]));
            }
        }

        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            System.Threading.WaitCallback wcallback = new WaitCallback(BeginSubscribeGroupCallback);
            object[] objs = new object[3];
            objs[0] = symbols;
            objs[1] = callBack;
            objs[2] = services;

            SeparateThread.QueueUserWorkItem(wcallback, objs);
        }

        protected virtual void BeginUnsubscribeCallback(Object obj)
        {
            object[] objs = (obj as object[]);
            string symbol = (string)(objs[0]);
            object[] services = (object[])(objs[2]);
            SubcribeCallbackDelegate cb = (SubcribeCallbackDelegate)(objs[1]);

            Unsubscribe(symbol, services);
            if (cb != null)
            {
                cb.Invoke(symbol, services);
            }
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            System.Threading.WaitCallback wcallback = new WaitCallback(BeginUnsubscribeCallback);
            object[] objs = new object[3];
            objs[0] = symbol;
            objs[1] = callBack;
            objs[2] = services;

            SeparateThread.QueueUserWorkItem(wcallback, objs);
        }

        /// <summary>
        /// Same slot layout as the subscribe variant, packed by UnBeginSubscribeGroup.
        /// </summary>
        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] objs = state as object[];
            UnSubscribeGroup((string[])(objs[0]), (object[])(objs[2]));
            if (objs[1] != null)
            {
                ((SubcribeGroupCallbackDelegate)(objs[1])).Invoke((string[])(objs[0]), (object[])(objs[2]));
            }
        }


        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            System.Threading.WaitCallback wcallback = new WaitCallback(BeginUnSubscribeGroupCallback);
            object[] objs = new object[3];
            objs[0] = symbols;
            objs[1] = callBack;
            objs[2] = services;

            SeparateThread.QueueUserWorkItem(wcallback, objs);
        }

            
        /// <summary>
        /// services[0] must be an int[] that runs parallel to symbols: periods[i] is subscribed for
        /// symbols[i], and a shorter array throws IndexOutOfRangeException. Each newly watched
        /// period triggers its own poll, and the result is true whatever the individual outcomes
        /// were.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] periods = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                object[] serv = new object[]{periods[i]};
                this.Subscribe(symbol, serv);
            }
            return true;
        }

        /// <summary>
        /// Follows the same parallel-array rule; each pair is removed on its own and individual
        /// false results are ignored.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] periods = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                object[] serv = new object[]{periods[i]};
                this.Unsubscribe(symbol, serv);
            }
            return true;
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {

            return ITSContainer.GetInstrumentMessage(symbol);
        }
        #endregion subscribers

        #region order related

        public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
        {
            return false;
        }

        public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            return false;
        }


        public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public string CancelOrder(object orderId, Hashtable parameters)
        {
            return "";
        }

        public string ClosePosition(Hashtable parameters)
        {
            return "";
        }

        public XmlDocument GetReport(Hashtable paramsTable)
        {
            return null;
        }

        public string PlaceOrder(Hashtable paramsTable)
        {
            return "";
        }

        public void Refuse(BrokerDialogEntry dialog) { }

        public string ReplaceOrder(object orderId, Hashtable parameters)
        {
            return "";
        }

        public void Submit(BrokerDialogEntry dialog) { }

        #endregion order related

        #region Company History

        /// <summary>
        /// Unpacks the six arguments in the order BeginGetHistory packs them and passes
        /// GetHistory's result, which can be null, to the callback; historyParams is always null on
        /// this path.
        /// </summary>
        protected void ProcessHistoryRequest(object o)
        {
            object[] args = (object[])o;
            string symbol = (string)args[0];
            int historyType = (int)args[1];
            int period = (int)args[2];
            int count = (int)args[3];
            long from = (long)args[4];
            HistoryCallbackDelegate callBack = (HistoryCallbackDelegate)args[5];
            callBack(GetHistory(symbol, historyType, period, count, from, null));
        }
        /// <summary>
        /// Always returns true; the request runs in the queued work item, and its outcome arrives
        /// only through the callback.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            object[] args = new object[] { symbol, historyType, period, count, from, callBack };
            SeparateThread.QueueUserWorkItem(new WaitCallback(ProcessHistoryRequest), args);
            return true;
        }

        private DateTime unixTimestampToDatetime(long timestamp)
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Moves back count bars of the given period from fromDate. Day 1440 with count 30 gives 30
        /// days earlier, week 10080 with count 4 gives 28 days earlier, and month 43200 with count
        /// 3 gives three calendar months earlier. Any other period returns fromDate unchanged.
        /// </summary>
        private DateTime getFromDate(int period, int count, DateTime fromDate)
        {
            //PERIOD_DAY = 1440, PERIOD_WEEK = 10080, PERIOD_MONTH = 43200 
            if (period == 1440)
            {
                return fromDate.AddDays(-count);
            }
            else if (period == 10080)
            {
                return fromDate.AddDays(-7 * count);
            }
            else if (period == 43200)
            {
                return fromDate.AddMonths(-count);
            }
            return fromDate;
        }

        /// <summary>
        /// Only the minute counts of a day, week or month are accepted; any other period returns
        /// null before downloading. The range ends at the date from unixTimestampToDatetime, which
        /// returns the current UTC time, and starts count periods earlier. Each row becomes a
        /// six-value bar of date ticks, open, close, high, low and volume, matched by column
        /// caption, so the column order in the table does not matter.
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
            Period requiredPeriod;
            if (period == 1440)
            {
                requiredPeriod = Period.Day;
            }
            else if (period == 10080)
            {
                requiredPeriod = Period.Week;
            }
            else if (period == 43200)
            {
                requiredPeriod = Period.Month;
            }
            else
            {
                return null;
            }

            DateTime toDate = this.unixTimestampToDatetime(from);
            DateTime fromDate = this.getFromDate(period, count, toDate);

            DataTable history = Downloader.GetHistory(symbol, this, fromDate,
                toDate, requiredPeriod);
            
            // PENDING is raised after the download returns; CLEAN follows only when a table came
            // back.
            RaiseMessageSndRcv(MessageType.PENDING);
            if (history == null) return null;
            RaiseMessageSndRcv(MessageType.CLEAN);
            ArrayList result = new ArrayList();
            foreach (DataRow row in history.Rows)
            {
                // A caption not listed below is skipped, and a column missing from the table
                // leaves its slot at 0.
                double[] bar = new double[6];
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    string val = row[i].ToString();
                    switch (history.Columns[i].Caption)
                    {
                        case "Date":
                            DateTime date = new DateTime(0);

                            // On a parse failure TryParse sets date to DateTime.MinValue, so
                            // bar[0] becomes 0 ticks.
                            DateTime.TryParse(val, out date);

                            bar[0] = date.Ticks;
                            break;
                        case "Open":
                            bar[1] = Utils.ParseDouble(val);
                            break;
                        case "Close":
                            bar[2] = Utils.ParseDouble(val);
                            break;
                        case "High":
                            bar[3] = Utils.ParseDouble(val);
                            break;
                        case "Low":
                            bar[4] = Utils.ParseDouble(val);
                            break;
                        case "Volume":
                            int volume = 0;
                            // int.TryParse rejects decimals and values above int.MaxValue, so a
                            // volume such as 2147483648 becomes 0.
                            int.TryParse(val, out volume);
                            bar[5] = volume;
                            break;
                    }
                }
                result.Add(new BaseInterval(bar, period, 0));
            }

            // Reverses the order in which the downloader returned the rows.
            if (reverseHistory)
            {
                result.Reverse();
            }

            return result;
        }

        #endregion
    }
}
