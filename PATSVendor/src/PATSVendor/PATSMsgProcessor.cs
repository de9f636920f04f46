/*
 * Adapts a PatsApi session to the terminal's stream interfaces. Connect attaches the api's logon,
 * price, order and disconnect events, logs on synchronously by waiting on logonDone, sends the
 * saved subscriptions again and then sends the start-up load. From then on the api's callbacks
 * become terminal messages, which NotifyListeners hands to every registered listener. PlaceOrder,
 * CancelOrder and ReplaceOrder each answer with an accepted or an error XML fragment, and each
 * Begin variant runs the same call on a queued work item. Net positions are tracked locally in
 * positions, and only fills change them.
 */
using System;
using System.Collections;
using System.Threading;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using PATSAPI;
using PATSVendor.Modules.Api.Connect.Constants;

namespace PATSVendor
{
    /// <summary>
    /// The PatSystems stream: one object per stream kind (1 quotes, 2 orders, 4 history), each with
    /// its own PATS API session. Connect takes the order login parameters (user, password, Host,
    /// Price, Reset, TestMode; the last four may be DynProperty values or plain values), logs on and
    /// waits for the logon status; a refused logon leaves its LogonStatus name and the host's reason
    /// under "failReason". Prices of subscribed contracts come as Quote1Messages, order states as
    /// OpenOrderMessage (working) or RemoveOrderMessage (cancelled, rejected); a filled order as
    /// OrderExecuteMessage (the trade) and the contract's net PositionMessage.
    /// </summary>
    public class PATSMsgProcessor : ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable
    {
        /// <summary>How long Connect waits for the logon status, in ms.</summary>
        private const int LOGON_TIMEOUT = 10000;

        private string name;
        /// <summary>
        /// Bit set of stream kinds; Connect adds the account to the load only when bit 2 is set.
        /// </summary>
        private int mode;
        /// <summary>
        /// Null whenever there is no session: a failed logon leaves it null and Disconnect clears
        /// it, which is how Connected and the order calls detect that no session exists.
        /// </summary>
        private PatsApi api;
        /// <summary>
        /// The caller's own table: Connect writes failReason into this same Hashtable, so the
        /// caller sees the reason without another call.
        /// </summary>
        private Hashtable parameters = new Hashtable();
        private ArrayList listeners = new ArrayList();
        /// <summary>
        /// Contract to the list of service kinds requested for it. It survives disconnects so that
        /// Connect can subscribe again, and OnPrice reads it to drop prices of contracts that are
        /// no longer wanted.
        /// </summary>
        private Hashtable subscribed = new Hashtable();
        private BaseITSContainer cache;
        private bool reconnect;
        private int reconnectInterval;
        /// <summary>
        /// OnLogonStatus writes it on the api's thread and Connect reads it after the wait; it
        /// starts as invalid so that a status that never arrives cannot read as success.
        /// </summary>
        private LogonStatus logonStatus = LogonStatus.ptInvalidLogonState;
        private string logonReason = "";
        /// <summary>
        /// Auto-reset: one WaitOne consumes the signal, and Connect resets it before each logon so
        /// that a late status from an earlier attempt cannot end the new wait.
        /// </summary>
        private AutoResetEvent logonDone = new AutoResetEvent(false);
        /// <summary>Set once the logon's load is sent; order states the host tells at logon (its fills) wait for it.</summary>
        private ManualResetEvent loaded = new ManualResetEvent(false);
        /// <summary>The net position per contract: signed lots and average price.</summary>
        private Hashtable positions = new Hashtable();

        /// <summary>
        /// Creates only the cache; no session exists until Connect.
        /// </summary>
        public PATSMsgProcessor(string name, int mode)
        {
            this.name = name;
            this.mode = mode;
            cache = new BaseITSContainer(this);
        }

        #region connection
        public bool Connect(Hashtable parameters)
        {
            // Stored first, so a refused logon still records failReason on the caller's table.
            this.parameters = parameters;
            // Host and Price must have the form "address:port"; a value without ':' makes host[1]
            // throw IndexOutOfRangeException before any session is created.
            string[] host = Value(parameters, "Host").Split(':');
            string[] price = Value(parameters, "Price").Split(':');
            api = new PatsApi();
            // Handlers are attached before ptLogOn, so the logon status and any order states the
            // host sends at logon are caught.
            api.LogonStatus += OnLogonStatus;
            api.PriceUpdate += OnPrice;
            api.Disconnected += OnApiDisconnected;
            api.OrderUpdate += OnOrder;
            api.ptSetHostAddress(host[0], host[1]);
            api.ptSetPriceAddress(price[0], price[1]);
            // A flag counts as true only for the exact text "True" (bool.TrueString); "true" or
            // "1" leaves the option off.
            api.ptEnableTestMode(Value(parameters, "TestMode") == bool.TrueString);
            logonDone.Reset();
            api.ptLogOn(Value(parameters, "user"), Value(parameters, "password"), Value(parameters, "Reset") == bool.TrueString);
            // If no status arrives within LOGON_TIMEOUT ms the logon counts as failed, and
            // failReason becomes "ptLogonFailed" followed by whatever logonReason holds.
            if (!logonDone.WaitOne(LOGON_TIMEOUT))
                logonStatus = LogonStatus.ptLogonFailed;
            if (logonStatus != LogonStatus.ptLogonSucceeded)
            {
                parameters["failReason"] = logonStatus + " " + logonReason;
                // The failed session is dropped, so Connected stays false and a later Connect
                // starts with a new PatsApi.
                api.Dispose();
                api = null;
                return false;
            }
            // Subscribe records contracts even while offline, and they are subscribed here; the
            // keys are copied first so that the loop does not enumerate subscribed itself.
            foreach (string symbol in new ArrayList(subscribed.Keys))
                api.ptSubscribePrice(symbol);
            // What the terminal loads at logon: the instrument types, the trader's account (order
            // stream) and, last, the end of the transfer.
            ArrayList load = new ArrayList(cache.GetInstrumentTypeMessages());
            // The account is named after the login user and carries a fixed USD base currency.
            if ((mode & 2) != 0)
            {
                AccountStatusMessage account = new AccountStatusMessage();
                account.BstrAccount = account.BstrCustomer = account.Login = Value(parameters, "user");
                account.BaseCurrency = "USD";
                load.Add(account);
            }
            com.bravoro.zendetro.xmlmessage.PropertyMessage done = new com.bravoro.zendetro.xmlmessage.PropertyMessage();
            done.Name = "finishblocktransfer";
            done.Value = "true";
            load.Add(done);
            foreach (Message message in load)
                NotifyListeners(message);
            loaded.Set();
            // OnConnect fires only after a successful logon and the load; a failure returns false
            // without any event.
            if (OnConnect != null)
                OnConnect(this);
            return true;
        }

        /// <summary>
        /// A login parameter as text: a DynProperty gives its value, a plain entry itself.
        /// </summary>
        private static string Value(Hashtable parameters, string key)
        {
            // A missing key gives null and so an empty string, as does a DynProperty whose Value
            // is null.
            object value = parameters[key];
            if (value is DynProperty)
                value = ((DynProperty)value).Value;
            return value == null ? "" : value.ToString();
        }

        private void OnLogonStatus(int status, string reason)
        {
            // The api's int status is cast straight to LogonStatus; Set comes last, so Connect
            // reads both fields only after they are written.
            logonStatus = (LogonStatus)status;
            logonReason = reason;
            logonDone.Set();
        }

        /// <summary>
        /// Leaves api in place: Connected then follows api.ptLoggedOn, and Disconnect can still log
        /// off and dispose it.
        /// </summary>
        private void OnApiDisconnected(string reason)
        {
            if (OnDisconnect != null)
                OnDisconnect(this);
        }

        public void Disconnect()
        {
            // Without a session this does nothing and raises no OnDisconnect, so Dispose after
            // Disconnect is a no-op.
            if (api == null)
                return;
            api.ptLogOff();
            api.Dispose();
            api = null;
            if (OnDisconnect != null)
                OnDisconnect(this);
        }

        public bool Connected
        {
            // True only while a PatsApi exists and reports itself logged on.
            get { return api != null && api.ptLoggedOn; }
        }

        public bool EnableReconnect
        {
            get { return reconnect; }
            set { reconnect = value; }
        }

        public int ReconnectInterval
        {
            get { return reconnectInterval; }
            set { reconnectInterval = value; }
        }

        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string VendorName
        {
            get { return name; }
        }

        public Hashtable GetParameters()
        {
            return parameters;
        }

        public void SetParameters(Hashtable pTable)
        {
            parameters = pTable;
        }

        public void InitRules(RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_TRADING", "1", false);
            ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", false);
            ruleSet.addRule("FUNCTION_CHART", "0", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_NEWS", "0", false);
        }

        /// <summary>
        /// Every contract counts as a future, never as forex or an option.
        /// </summary>
        public bool IsForex(string symbol) { return false; }
        public bool IsOption(string symbol) { return false; }
        public bool IsFutures(string symbol) { return true; }

        public event ConnectStateDelegate OnConnect;
        public event ConnectStateDelegate OnDisconnect;
        public event MessageSndRcvDelegate OnMessageSndRcv;
        public event VendorMessageDelegate VendorMessage;

        public void SendMessageToVendor(Hashtable message)
        {
        }

        public void Dispose()
        {
            Disconnect();
        }
        #endregion

        #region listeners
        public void AddListener(IMessageListener listener)
        {
            // Duplicates are ignored, so a listener receives each message once however often it is
            // added.
            lock (listeners)
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
        }

        public void RemoveListener(IMessageListener listener)
        {
            lock (listeners)
                listeners.Remove(listener);
        }

        private void NotifyListeners(Message message)
        {
            // OnMessageSndRcv fires once per message before any listener sees it, including each
            // message of the logon load.
            if (OnMessageSndRcv != null)
                OnMessageSndRcv(this, MessageType.MessageRecv);
            ArrayList copy;
            // Listeners are copied under the lock and called outside it, so a listener can add or
            // remove listeners while it handles a message, and a slow listener does not block
            // AddListener.
            lock (listeners)
                copy = new ArrayList(listeners);
            foreach (IMessageListener listener in copy)
                listener.newMessage(message);
        }
        #endregion

        #region quotes
        private void OnPrice(string contract, double bid, int bidVolume, double offer, int offerVolume, double last, int lastVolume)
        {
            // Prices of contracts missing from subscribed are dropped, including updates that
            // still arrive after Unsubscribe.
            if (!subscribed.ContainsKey(contract))
                return;
            Quote1Message quote = new Quote1Message();
            quote.Symbol = contract;
            // The double prices become floats, which keep about seven significant digits.
            quote.Bid = (float)bid;
            quote.BidSize = bidVolume;
            quote.Ask = (float)offer;
            quote.AskSize = offerVolume;
            quote.LastPice = (float)last;
            quote.LastSize = lastVolume;
            // The time stamp is when the update arrived here, not a time taken from the api.
            quote.cTime = DateTime.UtcNow;
            NotifyListeners(quote);
        }

        public bool Subscribe(string symbol, object[] services)
        {
            // Only services[0] counts, and the same kind requested twice is stored once.
            ArrayList kinds = subscribed.ContainsKey(symbol) ? (ArrayList)subscribed[symbol] : new ArrayList();
            if (!kinds.Contains(services[0]))
                kinds.Add(services[0]);
            subscribed[symbol] = kinds;
            // The kind is recorded even without a session, so the result can be false while
            // Connect will still subscribe the contract later.
            return api != null && api.ptSubscribePrice(symbol) == PatsApi.ptSuccess;
        }

        /// <summary>
        /// Drops one service of the contract; its prices stop when no service is left.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            // Example: kinds [1, 2]; removing 1 leaves [2] and returns true while prices keep
            // flowing, and removing 2 then empties the list and unsubscribes the contract. An
            // unknown contract skips straight to the api call.
            ArrayList kinds = (ArrayList)subscribed[symbol];
            if (kinds != null)
            {
                kinds.Remove(services[0]);
                if (kinds.Count > 0)
                    return true;
            }
            subscribed.Remove(symbol);
            return api != null && api.ptUnsubscribePrice(symbol) == PatsApi.ptSuccess;
        }

        /// <summary>
        /// services[0] is an int array parallel to symbols.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            // kinds[i] belongs to symbols[i]; a kinds array shorter than symbols throws
            // IndexOutOfRangeException.
            int[] kinds = (int[])services[0];
            bool result = true;
            for (int i = 0; i < symbols.Length; i++)
                result &= Subscribe(symbols[i], new object[] { kinds[i] });
            return result;
        }

        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] kinds = (int[])services[0];
            bool result = true;
            for (int i = 0; i < symbols.Length; i++)
                result &= Unsubscribe(symbols[i], new object[] { kinds[i] });
            return result;
        }

        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            // The callback receives the original arguments rather than Subscribe's result and runs
            // in the same queued delegate after Subscribe returns; the other Begin methods below
            // work the same way.
            SeparateThread.QueueUserWorkItem(delegate { Subscribe(symbol, services); if (callBack != null) callBack(symbol, services); });
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(delegate { Unsubscribe(symbol, services); if (callBack != null) callBack(symbol, services); });
        }

        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(delegate { SubscribeGroup(symbols, services); if (callBack != null) callBack(symbols, services); });
        }

        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(delegate { UnSubscribeGroup(symbols, services); if (callBack != null) callBack(symbols, services); });
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return cache.GetInstrumentMessage(symbol);
        }
        #endregion

        #region orders
        private const string orderAcceptedTemplate = "<accepted><order-id>{0}</order-id></accepted>";
        private const string orderRejectTemplate = "<error code=\"0\">{0}</error>";
        /// <summary>
        /// The terminal's codes for side and order type; this class only compares and maps them,
        /// never computes them.
        /// </summary>
        private const int ORDER_BUY = 10000;
        private const int ORDER_SELL = 10001;
        private const int ORDER_ORDTYPE_LIMIT = 10030;
        private const int ORDER_ORDTYPE_MARKET = 10031;
        private const int ORDER_ORDTYPE_STOPLIMIT = 10033;
        private const int ORDER_ORDTYPE_STOP = 10073;

        /// <summary>
        /// The order entry parameters the terminal sends (bstrSymbol, lBuySell, lVolume, dPrice,
        /// lOrdType) as a PATS order; the answer is the accepted order's id or the refusal.
        /// </summary>
        public string PlaceOrder(Hashtable paramsTable)
        {
            if (!Connected)
                return String.Format(orderRejectTemplate, "Not logged on");
            // Missing fields default to an empty symbol, buy, 0 lots, price 0 and a market order.
            // lBuySell, dPrice and lOrdType are unboxed directly and must be a boxed int, double
            // and int; lVolume goes through Convert.ToInt32 and accepts any numeric value or
            // numeric text.
            string symbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";
            int buySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : ORDER_BUY;
            int lots = paramsTable.ContainsKey("lVolume") ? Convert.ToInt32(paramsTable["lVolume"]) : 0;
            double price = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0;
            int ordType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : ORDER_ORDTYPE_MARKET;
            string answer;
            // Any side other than ORDER_BUY is sent as a sell.
            int result = api.ptAddOrder(symbol, buySell == ORDER_BUY, lots, PatsOrderType(ordType), price, out answer);
            if (result != PatsApi.ptSuccess)
                return String.Format(orderRejectTemplate, answer ?? "PATS API error " + result);
            return String.Format(orderAcceptedTemplate, answer);
        }

        /// <summary>
        /// Maps the terminal's order type to the api's text; market and any unknown code both
        /// become "MARKET".
        /// </summary>
        private static string PatsOrderType(int ordType)
        {
            switch (ordType)
            {
                case ORDER_ORDTYPE_LIMIT: return "LIMIT";
                case ORDER_ORDTYPE_STOP: return "STOP";
                case ORDER_ORDTYPE_STOPLIMIT: return "STOPLIMIT";
                default: return "MARKET";
            }
        }

        /// <summary>
        /// The reverse of PatsOrderType: a round trip keeps limit, stop and stop-limit, and
        /// everything else comes back as market.
        /// </summary>
        private static int OrderType(string patsType)
        {
            switch (patsType)
            {
                case "LIMIT": return ORDER_ORDTYPE_LIMIT;
                case "STOP": return ORDER_ORDTYPE_STOP;
                case "STOPLIMIT": return ORDER_ORDTYPE_STOPLIMIT;
                default: return ORDER_ORDTYPE_MARKET;
            }
        }

        /// <summary>
        /// A working order is sent as an open order; a filled one is executed and moves the contract's
        /// net position; a cancelled or rejected one is removed.
        /// </summary>
        private void OnOrder(string orderId, string contract, bool buy, int lots, string orderType, double price, string state, int filled, double averagePrice)
        {
            // Order callbacks wait until Connect has sent its load, so a fill reported at logon
            // cannot reach listeners before the account and instrument types. The wait has no
            // timeout and holds the thread that raised the event.
            loaded.WaitOne();
            // Part-filled orders stay open orders: their fills show only in SharesFilled and
            // EverageFilledPrice and do not move the position.
            if (state == "Working" || state == "Queued" || state == "PartFilled")
            {
                OpenOrderMessage order = new OpenOrderMessage();
                order.Account = Value(parameters, "user");
                order.OrderNumber = orderId;
                order.Symbol = contract;
                order.BuySell = buy ? ORDER_BUY : ORDER_SELL;
                order.OrderType = OrderType(orderType);
                order.Quantity = lots;
                order.Price = (float)price;
                order.SharesFilled = filled;
                order.EverageFilledPrice = (float)averagePrice;
                order.Active = true;
                order.Replaceable = false;
                order.UTCDateTime = DateTime.UtcNow;
                order.Time = order.UTCDateTime.ToString();
                NotifyListeners(order);
            }
            else if (state == "Filled")
            {
                // Only this state moves the position, by the whole filled count, once for each
                // Filled callback.
                OrderExecuteMessage trade = new OrderExecuteMessage();
                // Token and OrderId both carry the api's order id.
                trade.Token = orderId;
                trade.OrderId = orderId;
                trade.Account = Value(parameters, "user");
                trade.Price = (float)averagePrice;
                trade.OrderType = OrderType(orderType);
                NotifyListeners(trade);
                // The contract comes first: at logon the terminal does not yet add instruments by name.
                NotifyListeners(cache.GetInstrumentMessage(contract));
                // A sell enters with negative lots: a sell that filled 3 lots passes -3.
                NotifyListeners(FillPosition(contract, buy ? filled : -filled, averagePrice));
            }
            else
            {
                // Any other state, such as cancelled, rejected or a state not named above, removes
                // the order by its Token; OrderId stays empty and DialogId is -1.
                RemoveOrderMessage remove = new RemoveOrderMessage();
                remove.Account = Value(parameters, "user");
                remove.OrderId = "";
                remove.DialogId = -1;
                remove.Token = orderId;
                NotifyListeners(remove);
            }
        }

        /// <summary>
        /// Adds a fill of signed lots at price to the contract's net position: the average price moves
        /// with lots added on the same side, stays with lots taken off and restarts at the fill price
        /// when the position turns over. A flat position is sent with Amount 0.
        /// </summary>
        private PositionMessage FillPosition(string contract, int lots, double price)
        {
            // held is {signed lots, average price}; a new contract starts at {0, 0}, and the same
            // array instance is stored back after the update.
            double[] held = positions.ContainsKey(contract) ? (double[])positions[contract] : new double[2];
            // From flat or on the same side the average is weighted by volume: long 2 at 100 plus
            // a buy of 1 at 103 gives (100*2 + 103*1) / 3 = 101 on 3 lots.
            if (held[0] == 0 || Math.Sign(held[0]) == Math.Sign(lots))
                held[1] = (held[1] * Math.Abs(held[0]) + price * Math.Abs(lots)) / (Math.Abs(held[0]) + Math.Abs(lots));
            else if (Math.Abs(lots) > Math.Abs(held[0]))
                held[1] = price;
            // On the other side: selling 1 against long 3 leaves long 2 still at 101, while
            // selling 5 at 105 goes past flat and the short 2 that remains starts at 105.
            held[0] += lots;
            positions[contract] = held;
            PositionMessage position = new PositionMessage();
            position.Account = Value(parameters, "user");
            position.Symbol = contract;
            position.PositionId = "";
            // Flat and long positions are reported as buy, shorts as sell.
            position.OperationType = held[0] >= 0 ? ORDER_BUY : ORDER_SELL;
            // The terminal takes the side from the sign of Amount: a short is negative.
            position.Amount = (float)held[0];
            // The size without its sign, for example 2 for a short of -2.
            position.CloseableShares = (float)Math.Abs(held[0]);
            position.OpenPrice = (float)held[1];
            position.OpenTime = DateTime.UtcNow;
            return position;
        }

        public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            SeparateThread.QueueUserWorkItem(delegate { string result = PlaceOrder(paramsTable); if (callBack != null) callBack(result); });
            return true;
        }

        public string CancelOrder(object orderId, Hashtable parameters)
        {
            if (!Connected)
                return String.Format(orderRejectTemplate, "Not logged on");
            // orderId must be a string; the accepted answer repeats the id it was given rather
            // than one from the api.
            int result = api.ptCancelOrder((string)orderId);
            return result == PatsApi.ptSuccess ? String.Format(orderAcceptedTemplate, orderId) : String.Format(orderRejectTemplate, "PATS API error " + result);
        }

        public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            SeparateThread.QueueUserWorkItem(delegate { string result = CancelOrder(orderId, parameters); if (callBack != null) callBack(result); });
            return true;
        }

        /// <summary>
        /// The order executor's new quantity (lQuantity) and price (dPrice) of a working order.
        /// </summary>
        public string ReplaceOrder(object orderId, Hashtable parameters)
        {
            if (!Connected)
                return String.Format(orderRejectTemplate, "Not logged on");
            // A missing lQuantity becomes 0 through Convert.ToInt32, but dPrice must be present as
            // a boxed double or the unboxing throws.
            int result = api.ptAmendOrder((string)orderId, Convert.ToInt32(parameters["lQuantity"]), (double)parameters["dPrice"]);
            return result == PatsApi.ptSuccess ? String.Format(orderAcceptedTemplate, orderId) : String.Format(orderRejectTemplate, "PATS API error " + result);
        }

        public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            SeparateThread.QueueUserWorkItem(delegate { string result = ReplaceOrder(orderId, parameters); if (callBack != null) callBack(result); });
            return true;
        }

        /// <summary>
        /// The PATS API has no position close: the position (symbol, lQuantity, lBuySell) is closed
        /// by a market order on the other side.
        /// </summary>
        public string ClosePosition(Hashtable parameters)
        {
            // The position's fields become PlaceOrder's keys: symbol to bstrSymbol and lQuantity
            // to lVolume, with the opposite side. A long of 3 (lBuySell = ORDER_BUY) becomes a
            // market sell of 3; without a session the answer is PlaceOrder's refusal.
            Hashtable order = new Hashtable();
            order["bstrSymbol"] = parameters["symbol"];
            // lBuySell must be a boxed int; any value other than ORDER_BUY is closed with a buy.
            order["lBuySell"] = (int)parameters["lBuySell"] == ORDER_BUY ? ORDER_SELL : ORDER_BUY;
            order["lVolume"] = parameters["lQuantity"];
            order["lOrdType"] = ORDER_ORDTYPE_MARKET;
            return PlaceOrder(order);
        }

        public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            SeparateThread.QueueUserWorkItem(delegate { string result = ClosePosition(parameters); if (callBack != null) callBack(result); });
            return true;
        }

        // The PATS stand-in API has no report calls.
        public XmlDocument GetReport(Hashtable paramsTable) { return null; }
        public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack) { return false; }
        public void Submit(BrokerDialogEntry dialog) { }
        public void Refuse(BrokerDialogEntry dialog) { }
        #endregion

        #region history: the PATS API has none
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
            // An empty list, never null.
            return new ArrayList();
        }

        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            // Returns false and never calls callBack.
            return false;
        }
        #endregion

        #region text messages
        public string SendTextMessage(string message, string pin) { return "Not supported"; }
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            // Both Begin text calls answer synchronously on the caller's thread before they
            // return.
            if (callBack != null)
                callBack(this, SendTextMessage(message, pin));
        }
        public string SendXmlMessage(string message) { return "Not supported"; }
        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, SendXmlMessage(message));
        }
        #endregion
    }
}
