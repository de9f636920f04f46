/*
 * Connects the application's quote, order, history and account stream interfaces to a native
 * trading library that is reached through TAPILibInvoke. Reinitialize opens a session and
 * registers one callback for each kind of native event. Those callbacks turn raw buffers into
 * message objects, which NotifyListeners hands to every registered listener. Connect logs in and
 * waits for a status ping, then a worker thread loads instrument types, accounts and positions,
 * and a timer asks for account data every 1500 ms. Orders go out as "~"-separated key=value
 * strings through SendRequest, and CheckError parses each reply into an accepted or error XML
 * fragment. Accounts, positions, open orders and quote tables are cached in fields that both the
 * native callbacks and callers on other threads read and change.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using System.Threading;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.cash;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.xmlmessage;
using System.Collections.Generic;
using System.ComponentModel;
using App.Caching;

namespace DortaDor
{
    public partial class LORDATECMsgProcessor : ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable
    {
        /// <summary>
        /// Reply sent back when the library answers "ok|", with {0} set to the orderid value from
        /// the reply, or empty when the reply has none.
        /// </summary>
        private const string orderAcceptedTemplate = "<accepted><order-id>{0}</order-id></accepted>";
        /// <summary>
        /// Reply sent back when the library answers anything other than "ok|". {0} is the error
        /// text from the reply, or a fixed message when the reply has none.
        /// </summary>
        private const string orderRejectTemplate = "<error code=\"0\">{0}</error>";
        /// <summary>
        /// ClosePosition returns this instead of the accepted fragment when its closing order
        /// succeeds.
        /// </summary>
        private const string positionClosedTemplate = "<position-closed/>";
        /// <summary>
        /// Layout of a new-order request: tilde-separated key=value pairs in a fixed order.
        /// PlaceOrder builds its request from an identical literal.
        /// </summary>
        private const string placeOrderTemplate = "accountid={0}~symbol={1}~action={2}~ordtype={3}~price={4}~actprice={5}~quantity={6}~expire={7}~displaysize=~makerid=~tsparam={8}~exday={9}~exmonth={10}~exyear={11}~spinstructions=none~routing=auto~";
        /// <summary>
        /// Layout of a modify request. It identifies the order by orderid and carries only the
        /// fields that can change.
        /// </summary>
        private const string replaceOrderTemplate = "accountid={0}~orderid={1}~ordtype={2}~price={3}~actprice={4}~quantity={5}~expire={6}~";
        /// <summary>
        /// Layout of a cancel request. {1} is one order id or a comma-joined list of ids, placed
        /// after the tilde with no key name.
        /// </summary>
        private const string cancelOrderTemplate = "accountid={0}~{1}";
        /// <summary>
        /// getSubscriveTime subtracts this from the ServerTime hour. Only a positive result
        /// shortens the requested span.
        /// </summary>
        private const int ServerHourOffset = 8;
        /// <summary>
        /// Divisor that getSubscriveTime uses to turn its span into a count of subscribe days.
        /// </summary>
        private const double HoursPerSubscribeDay = 10.5;
        /// <summary>
        /// Period of the account polling timer. The timer starts in the constructor with no initial
        /// delay.
        /// </summary>
        internal const int PollIntervalMs = 1500;

        /// <summary>
        /// Side codes. Incoming order records are mapped to these values by GetBuySell, and
        /// outgoing orders are turned back into words by GetDirection.
        /// </summary>
        private const int ORDER_UNKNOWN = 0;
        private const int ORDER_BUY = 10000;
        private const int ORDER_SELL = 10001;
        private const int ORDER_SELL_SHORT = 10002;
        /// <summary>
        /// Time-in-force codes. FormatTif turns them into request words, and GetTimeInForce maps
        /// reply codes back to them.
        /// </summary>
        private const int ORDER_TIF_UNKNOWN = 0;
        private const int ORDER_TIF_GTC = 10008;
        private const int ORDER_TIF_IOC = 10009;
        private const int ORDER_TIF_FA = 10011;
        private const int ORDER_TIF_FOK = 10012;
        /// <summary>
        /// Order-type codes. GetOrderType turns them into request words, and GetOrdType maps
        /// single-letter reply codes back to them.
        /// </summary>
        private const int ORDER_ORDTYPE_UNKNOWN = 0;
        private const int ORDER_ORDTYPE_LIMIT = 10030;
        private const int ORDER_ORDTYPE_MARKET = 10031;
        private const int ORDER_ORDTYPE_STOPLIMIT = 10033;
        private const int ORDER_ORDTYPE_TW = 10034;
        private const int ORDER_ORDTYPE_STOP = 10073;

        /// <summary>
        /// Handle returned by TAPI_New. It is passed to almost every native call, and Connected
        /// asks the library about it.
        /// </summary>
        private int _session;
        private int _sessionHandle;
        /// <summary>
        /// Each callback delegate is kept in a field because native code holds a pointer to it. A
        /// delegate that is only a local could be garbage collected while the library still calls
        /// it.
        /// </summary>
        private StatusCallback _statusHandler;
        /// <summary>
        /// Set by OnPing and cleared by Connect before Start. Connect waits on this flag through
        /// IsPingReceived.
        /// </summary>
        private bool pingReceived;
        private HeartbeatCallback _heartbeatHandler;
        private QuoteCallback _quoteHandler;
        private DepthCallback _depthHandler;
        private NewsCallback _newsHandler;
        private DataCallback _indicatorDataHandler;
        private DataCallback _optionChainHandler;
        /// <summary>
        /// Built in the constructor with this processor. SendAllInstruments takes instrument types
        /// from it, and GetInstrumentMessage looks symbols up in it.
        /// </summary>
        private InstrumentCache _instrumentCache;
        private string _login;
        private string _password;
        /// <summary>
        /// Stored and returned by EnableReconnect. Nothing else in this class reads it.
        /// </summary>
        private bool _needReconnect;
        private int mode = 0;
        private ConnectStateDelegate OnConnectEvent;
        private ConnectStateDelegate OnDisconnectEvent;
        private MessageSndRcvDelegate OnMessageSndRcvEvent;
        private int _reconnectInterval;
        private VendorMessageDelegate VendorMessageEvent;
        private BalanceCallback _accountState;
        /// <summary>
        /// Account headers keyed by AccountId. GetAccounts rebuilds the map, and the timer,
        /// OnAccountState and GetParameters read it.
        /// </summary>
        private Dictionary<string, Header> accounts = new Dictionary<string, Header>();
        private Timer accountsTimer;
        /// <summary>
        /// Latest positions keyed by symbol only, so two accounts holding the same symbol share one
        /// entry. SubmitPositions replaces the whole map.
        /// </summary>
        private Dictionary<string, PositionMessage> positions = new Dictionary<string, PositionMessage>();
        private PositionsCallback _positionsHandler;
        /// <summary>
        /// Orders that are active and have a quantity above zero, keyed by order number. OnOrder
        /// keeps the map up to date, and CancelOrder reads it.
        /// </summary>
        private Dictionary<string, OpenOrderMessage> ordersByNumber = new Dictionary<string, OpenOrderMessage>();
        private TransactionsCallback _ordersHandler;
        /// <summary>
        /// User name passed to SetUserName each time Reinitialize opens a session.
        /// </summary>
        private string _user = "YOUR_APP_ID";
        /// <summary>
        /// Both tables are handed to CreateQuoteMessage on every quote. rtQuotes also holds option
        /// quotes under their own symbols, and the comma-joined list of option symbols under each
        /// underlying symbol.
        /// </summary>
        private Hashtable history = new Hashtable();
        private Hashtable rtQuotes = new Hashtable();
        /// <summary>
        /// Listeners that receive every message. Code locks this list while changing it and while
        /// taking a snapshot of it.
        /// </summary>
        private List<IMessageListener> _listeners = new List<IMessageListener>();

        /// <summary>
        /// Opens a new native session, then registers one handler for each event kind number. It
        /// must run before Connect can log in. Connect calls it through the GUI invoker when one is
        /// supplied.
        /// </summary>
        public void Reinitialize()
        {
            this._session = TAPILibInvoke.TAPI_New(10);
            // When TAPI_New returns -2, the method returns at once: _session keeps -2, and no
            // session handle or callbacks are set up.
            if (this._session == -2)
            {
                return;
            }

            TAPILibInvoke.SetUserName(this._session, this._user);

            // Session handle used for each registration below, and later for Subscribe,
            // Unsubscribe and RequestOptionChain.
            this._sessionHandle = TAPILibInvoke.TAPI_AddSession(this._session, 0, 0);
            try
            {
                _statusHandler = new StatusCallback(OnPing);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 10, _statusHandler);

                _heartbeatHandler = new HeartbeatCallback(OnVoidPing);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 3, _heartbeatHandler);

                _quoteHandler = new QuoteCallback(OnQuote);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 13, _quoteHandler);

                _depthHandler = new DepthCallback(OnDepth);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 19, _depthHandler);

                _newsHandler = new NewsCallback(OnNews);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 4, _newsHandler);

                _indicatorDataHandler = new DataCallback(OnIndicatorData);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 20, _indicatorDataHandler);

                _optionChainHandler = new DataCallback(OnOptionChain);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 23, _optionChainHandler);

                _accountState = new BalanceCallback(OnAccountState);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 14, _accountState);

                _positionsHandler = new PositionsCallback(OnPositions);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 5, _positionsHandler);

                _ordersHandler = new TransactionsCallback(OnOrder);
                TAPILibInvoke.RegisterSubscriber(_session, _sessionHandle, 6, _ordersHandler);
            }
            catch (Exception)
            {
                // If any registration throws, every subscriber on the session is removed and the
                // session is ended before the exception is rethrown. No half-registered session is
                // left behind.
                TAPILibInvoke.UnregisterSubscriber(_session, 0, 0);
                TAPILibInvoke.TerminateSession(_session);
                throw;
            }
        }

        /// <summary>
        /// Private so that only the public constructor can create an instance. The timer is created
        /// before any session exists, so its first calls to timerCallBack find Connected false and
        /// do nothing.
        /// </summary>
        private LORDATECMsgProcessor()
        {
            this._instrumentCache = new InstrumentCache(this);
            this.accountsTimer = new Timer(new TimerCallback(timerCallBack), null, 0, PollIntervalMs);
        }

        /// <summary>
        /// The name argument is not stored. Only mode is kept, on top of what the private
        /// constructor sets up.
        /// </summary>
        public LORDATECMsgProcessor(string name, int mode)
            : this()
        {
            this.mode = mode;
        }

        /// <summary>
        /// Native status callback. Only the new status decides what happens; the old one is only
        /// logged.
        /// </summary>
        private void OnPing(int dictId,
                        int session,
                        int oldStatus,
                        int newStatus)
        {
            // Status 4 only sets the ping flag. Statuses 3, 7 and 11 log out first and then set
            // the flag, so a Connect that is waiting stops waiting and then judges success from
            // Connected.
            switch (newStatus)
            {
                case 4:
                    pingReceived = true;
                    break;
                case 3:
                case 7:
                case 11:
                    Disconnect();
                    pingReceived = true;
                    break;
            }
            Console.WriteLine("TAPIPingEvent old:{0} new:{1} ", (StreamStatus)oldStatus, (StreamStatus)newStatus);
        }

        private void OnVoidPing(int dictId,
                        int session,
                        IntPtr pUserData)
        {
            MessageSndRcv(MessageType.Receive);
        }

        /// <summary>
        /// Sends the setup data that clients need before any quotes. The allowed periods go out as
        /// a vendor message, and each instrument type goes to the listeners as its own message.
        /// </summary>
        private void SendAllInstruments()
        {
            ArrayList messages = new ArrayList();
            List<InstrumentTypeMessage> getList = _instrumentCache.GetInstrumentTypeMessages();
            messages.AddRange(getList);

            // Chart periods in minutes. 1440, 10080 and 43200 are the values that GetHistory
            // treats as daily, weekly and monthly.
            AllowedPeriods periods = new AllowedPeriods(new int[]
            {
                1, 5, 15, 30, 60, 1440, 10080, 43200
            });
            OnVendorMessage(periods.AllowedPeriodsTable());
            foreach (Message m in messages)
            {
                NotifyListeners(m);
            }
        }

        /// <summary>
        /// Logs out only while the session reports that it is logged in. When it is not, Dispose
        /// does nothing.
        /// </summary>
        private void CheckConnection()
        {
            if (Connected)
            {
                this.Disconnect();
            }
        }

        public void Dispose()
        {
            CheckConnection();
        }

        /// <summary>
        /// Fixed hour shift used in both directions: ServerTime subtracts it from UTC, while
        /// GetData and NotifyListeners add it to bar and quote times.
        /// </summary>
        private int TimezoneDifference
        {
            get { return 4; }
        }

        private DateTime ServerTime
        {
            get { return DateTime.UtcNow.AddHours(-TimezoneDifference); }
        }

        /// <summary>
        /// Native quote callback. Any null message from CreateQuoteMessage is dropped, and the
        /// receive event still fires.
        /// </summary>
        private void OnQuote(int dictId,
                            int session,
                            IntPtr pInstrument)
        {
            MessageSndRcv(MessageType.Receive);
            // The two shared tables let the library combine this update with earlier data for the
            // same symbol.
            QuoteMessage message = TAPILibInvoke.CreateQuoteMessage(pInstrument, history, rtQuotes);
            if (message != null)
                NotifyListeners(message);
        }

        /// <summary>
        /// Native book-depth callback. It passes the raw row data to CreateDepthMessages and sends
        /// each row message in its own NotifyListeners call.
        /// </summary>
        private void OnDepth(int dictId,
                            int session,
                            string symbol,
                            int rowCount,
                            int columnCount,
                            IntPtr pData0,
                            IntPtr pData1,
                            IntPtr pData2)
        {
            MessageSndRcv(MessageType.Receive);
            List<Quote2Message> messages = TAPILibInvoke.CreateDepthMessages(symbol, rowCount, columnCount, pData0, pData1, pData2);
            if (messages != null)
            {
                for (int i = 0; i < messages.Count; i++)
                {
                    NotifyListeners(messages[i]);
                }
            }
        }

        /// <summary>
        /// Native news callback. Only data and pData0 are used to build the message; length and
        /// headline are ignored.
        /// </summary>
        private void OnNews(int dictId,
                            int session,
                            string data,
                            int length,
                            IntPtr pData0,
                            string headline)
        {
            MessageSndRcv(MessageType.Receive);
            NewsMessage message = TAPILibInvoke.CreateNewsMessageFromRuleMessage(data, pData0);
            if (message != null)
                NotifyListeners(message);
        }

        /// <summary>
        /// Registered for event kind 20, but it only raises the receive event and builds no
        /// message.
        /// </summary>
        private void OnIndicatorData(int dictId,
                            int session,
                            [MarshalAs(UnmanagedType.BStr)] string indicatorName,
                            int time,
                            IntPtr pData0)
        {
            MessageSndRcv(MessageType.Receive);
        }

        /// <summary>
        /// Answers a service-8 Subscribe. It caches each option quote, forwards copies, and then
        /// subscribes to live quotes for every option in the chain.
        /// </summary>
        private void OnOptionChain(int dictId,
                            int session,
                            string underlying,
                            int count,
                            IntPtr pData0)
        {
            MessageSndRcv(MessageType.Receive);
            List<Quote4Message> quotes = TAPILibInvoke.CreateOptionQuoteMessages(underlying, count, pData0);
            if (quotes != null)
            {
                string symbols = "";
                // rtQuotes stays locked while the entries and the symbol list are written, so a
                // quote callback sees either the old chain or the whole new one.
                lock (rtQuotes)
                {
                    for (int i = 0; i < quotes.Count; i++)
                    {
                        rtQuotes[quotes[i].Symbol] = quotes[i];
                        symbols = symbols + quotes[i].Symbol + ',';
                        // Listeners receive a copy, so the instance cached in rtQuotes is never
                        // one that a listener holds.
                        Quote4Message copy = new Quote4Message();
                        quotes[i].CopyMessageTo(copy);
                        NotifyListeners(copy);
                    }
                    // Symbols are joined with a trailing comma, for example "A1,A2,". The trim
                    // gives "A1,A2", which is stored under the underlying symbol so Unsubscribe
                    // can find it later.
                    if (symbols.Length > 0)
                    {
                        symbols = symbols.Trim(',');
                        rtQuotes[underlying] = symbols;
                        TAPILibInvoke.Subscribe(_session, _sessionHandle, symbols, 1);
                    }
                }
            }
        }

        /// <summary>
        /// services[0] must be a boxed int, or the cast throws. Service 1 subscribes with kind 1,
        /// service 2 with kind 7, and service 8 requests an option chain. Any other value returns
        /// false. The send event fires in every case.
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            lock (this)
            {
                MessageSndRcv(MessageType.Send);
                int service = (int)services[0];
                // The lock on this is the same monitor that the synchronized event accessors use,
                // so adding a handler waits while a subscribe call runs.
                if (service == 1)
                {
                    TAPILibInvoke.Subscribe(_session, _sessionHandle, symbol, 1);
                    return true;
                }
                if (service == 2)
                {
                    TAPILibInvoke.Subscribe(_session, _sessionHandle, symbol, 7);
                    return true;
                }
                if (service == 8)
                {
                    TAPILibInvoke.RequestOptionChain(_session, _sessionHandle, symbol, "quotes=true");
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Mirrors Subscribe for services 1 and 2. For service 8 it uses the option symbol list
        /// that OnOptionChain stored, and returns true even when no list was stored.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            lock (this)
            {
                MessageSndRcv(MessageType.Send);
                int service = (int)services[0];
                if (service == 1)
                {
                    TAPILibInvoke.Unsubscribe(_session, _sessionHandle, symbol, 1);
                    return true;
                }
                if (service == 2)
                {
                    TAPILibInvoke.Unsubscribe(_session, _sessionHandle, symbol, 7);
                    return true;
                }
                if (service == 8)
                {
                    // Entries in rtQuotes are either Quote4Message objects or comma lists. The "as
                    // string" cast returns null for a quote entry or a missing key.
                    string optionSymbols = rtQuotes[symbol] as string;
                    if (optionSymbols != null)
                    {
                        TAPILibInvoke.Unsubscribe(_session, _sessionHandle, optionSymbols, 1);
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Worker-thread half of BeginSubscribe. The state array holds symbol, callback and
        /// services, in that order. The callback runs after Subscribe whatever its result.
        /// </summary>
        protected virtual void BeginSubscribeCallback(object obj)
        {
            object[] parameters = (object[])obj;
            string symbol = (string)parameters[0];
            SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate)parameters[1];
            object[] services = (object[])parameters[2];
            Subscribe(symbol, services);
            if (callBack != null)
                callBack(symbol, services);
        }

        /// <summary>
        /// Returns at once. SeparateThread runs BeginSubscribeCallback later with the packed state
        /// array.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback subscribeCallback = new WaitCallback(BeginSubscribeCallback);
            object[] state = new object[] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(subscribeCallback, state);
        }

        /// <summary>
        /// Worker-thread half of BeginSubscribeGroup. It uses the same slot layout, but slot 0
        /// holds a symbol array, and the callback receives the same arrays.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] parameters = (object[])state;
            SubscribeGroup((string[])parameters[0], (object[])parameters[2]);
            if (parameters[1] != null)
                ((SubcribeGroupCallbackDelegate)parameters[1])((string[])parameters[0], (object[])parameters[2]);
        }

        /// <summary>
        /// Queues SubscribeGroup on a worker thread. services[0] must then be an int array parallel
        /// to symbols.
        /// </summary>
        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback subscribeCallback = new WaitCallback(BeginSubscribeGroupCallback);
            object[] state = new object[] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(subscribeCallback, state);
        }

        /// <summary>
        /// Worker-thread half of BeginUnsubscribe. Slot 1 is the callback and slot 2 the services,
        /// the same layout BeginUnsubscribe builds.
        /// </summary>
        protected virtual void BeginUnsubscribeCallback(object obj)
        {
            object[] parameters = (object[])obj;
            string symbol = (string)parameters[0];
            object[] services = (object[])parameters[2];
            SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate)parameters[1];
            Unsubscribe(symbol, services);
            if (callBack != null)
                callBack(symbol, services);
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback unsubscribeCallback = new WaitCallback(BeginUnsubscribeCallback);
            object[] state = new object[] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(unsubscribeCallback, state);
        }

        /// <summary>
        /// Worker-thread half of UnBeginSubscribeGroup. The callback receives the symbol and
        /// services arrays after every unsubscribe has been sent.
        /// </summary>
        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] parameters = (object[])state;
            UnSubscribeGroup((string[])parameters[0], (object[])parameters[2]);
            if (parameters[1] != null)
                ((SubcribeGroupCallbackDelegate)parameters[1])((string[])parameters[0], (object[])parameters[2]);
        }

        /// <summary>
        /// Queues UnSubscribeGroup on a worker thread. The state array has the same three slots as
        /// the other Begin methods.
        /// </summary>
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback unsubscribeCallback = new WaitCallback(BeginUnSubscribeGroupCallback);
            object[] state = new object[] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(unsubscribeCallback, state);
        }

        /// <summary>
        /// services[0] must be an int[] parallel to symbols: each symbol is subscribed to its own
        /// service (the terminal groups several services in one call). An empty array sends nothing
        /// and still returns true.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] serviceIds = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                Subscribe(symbols[i], new object[] { serviceIds[i] });
            }
            return true;
        }

        /// <summary>
        /// Same rule as SubscribeGroup: services[0] is an int array parallel to symbols, and each
        /// symbol is unsubscribed from its own service.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] serviceIds = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                Unsubscribe(symbols[i], new object[] { serviceIds[i] });
            }
            return true;
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return _instrumentCache.GetInstrumentMessage(symbol);
        }

        /// <summary>
        /// Delivers a batch in order: each listener receives every message before the next listener
        /// gets any of them.
        /// </summary>
        protected virtual void NotifyListeners(ArrayList messages)
        {
            IMessageListener[] listenersToNotify = null;
            lock (_listeners)
            {
                // Listeners are copied under the lock and called outside it, so a listener may add
                // or remove listeners without deadlocking. With no listeners nothing is delivered
                // and no quote time is shifted.
                listenersToNotify = _listeners.Count > 0 ? _listeners.ToArray() : new IMessageListener[0];
            }

            foreach (IMessageListener l in listenersToNotify)
            {
                foreach (Message msg in messages)
                {
                    // Quote times are shifted forward by TimezoneDifference in place on the
                    // message object, once, before it is handed to the first listener.
                    if (msg is QuoteMessage && l == listenersToNotify[0])
                    {
                        QuoteMessage quo = (QuoteMessage)msg;
                        quo.cTime = quo.cTime.AddHours(TimezoneDifference);
                    }
                    l.newMessage(msg);
                }
            }
        }

        /// <summary>
        /// Wraps one message in a one-item batch so that the time shift and the delivery order
        /// follow the batch path.
        /// </summary>
        protected virtual void NotifyListeners(Message msg)
        {
            ArrayList messages = new ArrayList();
            messages.Add(msg);
            NotifyListeners(messages);
        }

        /// <summary>
        /// A listener that is already in the list is ignored, so it never receives a message twice.
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            lock (_listeners)
            {
                if (!_listeners.Contains(listener))
                {
                    _listeners.Add(listener);
                }
            }
        }

        /// <summary>
        /// Removing a listener that is not in the list does nothing.
        /// </summary>
        public void RemoveListener(IMessageListener listener)
        {
            lock (_listeners)
            {
                if (_listeners.Contains(listener))
                {
                    _listeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread after login. It sends the instrument setup first, then
        /// subscribes, then loads accounts and positions, and ends the batch with the
        /// transfer-finished property.
        /// </summary>
        private void ConnectedCallback(object state)
        {
            SendAllInstruments();
            // Waits 4000 ms after the instrument setup before the "*ALL*" requests. Nothing here
            // checks that the setup has been handled.
            Thread.Sleep(4000);
            TAPILibInvoke.RequestSubscribeSymbol(this._session, this._sessionHandle, "*ALL*");
            TAPILibInvoke.Subscribe(this._session, this._sessionHandle, "*ALL*", 5);

            // Account status messages and position messages from GetAccounts go out in the same
            // batch as the two properties after them.
            ArrayList messages = new ArrayList();
            ArrayList accountsMessages = this.GetAccounts();
            foreach (Object o in accountsMessages)
            {
                messages.Add(o);
            }
            // Sends the rule FUNCTION_SETTINGSADMIN=0 as a property message. InitRules also sets
            // this value.
            PropertyMessage ruleHide = new PropertyMessage();
            ruleHide.Name = "RULE";
            ruleHide.Value = "FUNCTION_SETTINGSADMIN=0";
            messages.Add(ruleHide);
            // The "finishblocktransfer" property is added last, so listeners get it after every
            // account and position message in this batch.
            PropertyMessage prop = new PropertyMessage();
            prop.Name = "finishblocktransfer";
            prop.Value = "true";
            messages.Add(prop);
            NotifyListeners(messages);
        }

        /// <summary>
        /// Queues the post-login work so that Connect can return without waiting for the 4000 ms
        /// pause and the account load.
        /// </summary>
        private void OnConnected()
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(ConnectedCallback));
        }

        /// <summary>
        /// Turns a native return code into failure text. 0 gives null, which the callers treat as
        /// success. -1 and every other code give a message.
        /// </summary>
        private string TAPIError(int nErr)
        {
            if (nErr == 0)
            {
                return null;
            }
            else if (nErr == -1)
            {
                return "AmeriTrade API reports. Invalid session handle.";
            }
            return "AmeriTrade API reports. Unexpected error.";
        }

        /// <summary>
        /// Needs "address", "user" and "password" in parameters. On failure it writes the text to
        /// parameters["failReason"] and returns false. Optional keys are timeOut, auMode,
        /// proxyUser, proxyPassword, proxyAddress and useSSL.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            // With a GUI invoker, a new session is opened on that invoker's thread. Without one,
            // the session opened earlier is used.
            ISynchronizeInvoke invoker = parameters["GUI_INVOKER"] as ISynchronizeInvoke;
            if (invoker != null)
            {
                SimpleMethodInvoker voidMethod = new SimpleMethodInvoker(Reinitialize);
                invoker.Invoke(voidMethod, new object[0]);
            }

            string address = (string) parameters["address"];
            string result = TAPIError(TAPILibInvoke.SetLoginSite(this._session, address));
            this._login = (string) parameters["user"];
            this._password = (string) parameters["password"];
            result = TAPIError(TAPILibInvoke.SetLoginInfo(this._session, this._login, this._password));
            if (result != null)
            {
                parameters["failReason"] = result;
                return false;
            }
            int timeOut;
            if (parameters.ContainsKey("timeOut"))
            {
                timeOut = Int32.Parse(parameters["timeOut"].ToString());
            }
            // Proxy credentials are kept only when "auMode" parses as true. Otherwise both are set
            // to null before SetProxy.
            string proxyUser = (string)parameters["proxyUser"];
            string proxyPassword = (string)parameters["proxyPassword"];
            bool proxyLogin = false;

            if (parameters.ContainsKey("auMode"))
            {
                proxyLogin = Boolean.Parse(parameters["auMode"].ToString());
            }
            else
            {
                proxyLogin = false;
            }
            if (!proxyLogin)
            {
                proxyUser = null;
                proxyPassword = null;
            }
            // When proxyAddress is missing, or GetAddress cannot parse it, the host stays null, so
            // SetProxy receives no proxy host.
            string proxyAddress = (string)parameters["proxyAddress"];
            string proxyHost = null;
            int proxyPort = 0;
            if (proxyAddress != null)
            {
                if (!CommonLib.Services.GetAddress(proxyAddress, ref proxyHost, ref proxyPort))
                {
                    proxyHost = null;
                }
            }
            // useSSL chooses which pair of SetProxy arguments gets the host and port. When true,
            // the first pair is null and 0 and the second pair carries them. When false it is the
            // other way round.
            bool useSSL;
            if (parameters.ContainsKey("useSSL"))
            {
                useSSL = Boolean.Parse(parameters["useSSL"].ToString());
            }
            else
            {
                useSSL = false;
            }
            result = TAPIError(TAPILibInvoke.SetProxy(_session,
                !useSSL ? proxyHost : null,
                !useSSL ? proxyPort : 0,
                useSSL ? proxyHost : null,
                useSSL ? proxyPort : 0,
                proxyUser, proxyPassword, false));
            if (result != null)
            {
                parameters["failReason"] = result;
                return false;
            }
            // The flag is cleared before Start, so a ping left over from an earlier session cannot
            // end the wait below early.
            pingReceived = false;
            result = TAPIError(TAPILibInvoke.Start(_session));
            if (result != null)
            {
                parameters["failReason"] = result;
                return false;
            }
            // Waits, with ExitWaitDelegate set to IsPingReceived, for OnPing to set the flag.
            // Success is then judged from the library's logged-in state, not from the flag.
            SeparateThread.BeginWait(1000, 20, new ExitWaitDelegate(IsPingReceived));
            // On success, the post-login work is queued before the OnConnect handlers run, so both
            // may proceed at the same time.
            if (Connected)
            {
                OnConnected();
                if (OnConnectEvent != null)
                    OnConnectEvent(this);
                return true;
            }
            else
            {
                parameters["failReason"] = "Connection failed.";
                return false;
            }
        }

        /// <summary>
        /// Asks the native library every time it is read. No local state is kept.
        /// </summary>
        public bool Connected
        {
            get { return TAPILibInvoke.IsLoggedIn(_session) != 0; }
        }

        private bool IsPingReceived()
        {
            return pingReceived;
        }

        public void Disconnect()
        {
            this.Close();
        }

        /// <summary>
        /// Logs out and then stops the session, only while it is logged in. Failures are logged and
        /// not thrown. OnDisconnect is raised in every case, even when the session was already
        /// logged out.
        /// </summary>
        private void Close()
        {
            if (Connected)
            {
                try
                {
                    // -3 and -1 get their own log text. Any other non-zero code is logged as
                    // unexpected, and Stop is still attempted afterwards.
                    int errorCode = TAPILibInvoke.LogoutX(_session);
                    if (errorCode != 0)
                    {
                        if (errorCode == -3)
                        {
                            Utils.log("LORDATECMsgProcessor::Disconnect() AmeriTrade API reports. Did not receive proper logout response.");
                        }
                        else if (errorCode == -1)
                        {
                            Utils.log("LORDATECMsgProcessor::Disconnect() AmeriTrade API reports. Invalid session handle.");
                        }
                        else
                        {
                            Utils.log("LORDATECMsgProcessor::Disconnect() AmeriTrade API reports. Unexpected error.");
                        }
                    }
                    errorCode = TAPILibInvoke.Stop(_session);
                    if (errorCode != 0)
                    {
                        if (errorCode == -1)
                        {
                            Utils.log("LORDATECMsgProcessor::Disconnect() AmeriTrade API reports. Invalid session handle.");
                        }
                        else
                        {
                            Utils.log("LORDATECMsgProcessor::Disconnect() AmeriTrade API reports. Unexpected error.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.log("LORDATECMsgProcessor::Disconnect() Exceprion " + ex.Message);
                }
            }
            if (OnDisconnectEvent != null)
                OnDisconnectEvent(this);
        }

        public bool EnableReconnect
        {
            get { return _needReconnect; }
            set { _needReconnect = value; }
        }

        /// <summary>
        /// When at least one account is loaded, user and pin come from the first header in the
        /// AccountStates snapshot. The password is always included, and is null before Connect has
        /// stored one.
        /// </summary>
        public System.Collections.Hashtable GetParameters()
        {
            Hashtable parameters = new Hashtable();
            if (accounts.Count > 0)
            {
                Header state = AccountStates[0];
                parameters["user"] = state.UserId;
                parameters["pin"] = state.AccountId;
            }
            parameters["password"] = _password;
            return parameters;
        }

        /// <summary>
        /// Runs SendTextMessage on the calling thread and then passes its result to the callback,
        /// so the callback has run before this method returns.
        /// </summary>
        public void BeginSendTextMessage(System.String message, System.String pin, SendMessageDelegate callBack)
        {
            string result = this.SendTextMessage(message, pin);
            if (callBack != null)
                callBack(this, result);
        }

        public void BeginSendXmlMessage(System.String message, SendMessageDelegate callBack)
        {
            String result = this.SendXmlMessage(message);
            if (callBack != null)
                callBack(this, result);
        }

        /// <summary>
        /// Returns an empty string for any message and pin. No request goes to the library.
        /// </summary>
        public System.String SendTextMessage(System.String message, System.String pin)
        {
            return "";
        }

        public System.String SendXmlMessage(System.String message)
        {
            return "";
        }

        /// <summary>
        /// Default feature rules for this vendor. Most flags are "0" or "1". FUNCTION_ACCOUNTS and
        /// FUNCTION_ALL_MARKET_TIF are the only rules added with true as the third argument.
        /// </summary>
        public void InitRules(RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_MANUAL", "0", false);
            ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_LOCK", "0", false);
            ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_TRADING", "1", false);
            ruleSet.addRule("FUNCTION_CHART", "1", false);
            ruleSet.addRule("FUNCTION_CHAT", "0", false);
            ruleSet.addRule("FUNCTION_NEWS", "1", false);
            ruleSet.addRule("FUNCTION_ALERTS", "1", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_BUILDER", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", false);
            ruleSet.addRule("VALUE_MINIMALLOT", "1", false);
            ruleSet.addRule("VALUE_MAXIMUMLOT", "100000", false);
            ruleSet.addRule("VALUE_LOTSTEP", "0", false);
            ruleSet.addRule("FUNCTION_REPORT", "0", false);
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_BASKET", "1", false);
            ruleSet.addRule("FUNCTION_LEVEL2", "1", false);
            ruleSet.addRule("FUNCTION_OPTIONS", "1", false);
            ruleSet.addRule("FUNCTION_LINKING", "1", false);
            ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
            ruleSet.addRule("FUNCTION_SLTP", "0", false);
            ruleSet.addRule("FUNCTION_TRAILING_STOP", "1", false);
            ruleSet.addRule("VALUE_MARKET_RANGE", "0", false);
            ruleSet.addRule("FUNCTION_FOREX_MODE", "0", false);
            ruleSet.addRule("FUNCTION_BINDEDORDERS", "0", false);
            ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
            ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0", false);
            ruleSet.addRule("FUNCTION_VELBEREL", "0", false);
            ruleSet.addRule("FUNCTION_PRICESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_FULLACCOUNTSTRING", "1", false);
            ruleSet.addRule("FUNCTION_ACCOUNTS", "1", true);
            ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "0", false);
            ruleSet.addRule("FUNCTION_ALL_MARKET_TIF", "1", true);
        }

        /// <summary>
        /// All three checks return false for every symbol. IsOption's answer decides the request
        /// action in SendRequest, the side words in GetDirection and the day order word in
        /// FormatTif.
        /// </summary>
        public bool IsForex(System.String symbol)
        {
            return false;
        }

        public bool IsFutures(System.String symbol)
        {
            return false;
        }

        public bool IsOption(System.String symbol)
        {
            return false;
        }

        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Synchronized accessors lock the instance, the same monitor as lock(this) in Subscribe
        /// and Unsubscribe.
        /// </summary>
        public event ConnectStateDelegate OnConnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnConnectEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnConnectEvent -= value; }
        }

        public event ConnectStateDelegate OnDisconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnDisconnectEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnDisconnectEvent -= value; }
        }

        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.OnMessageSndRcvEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.OnMessageSndRcvEvent -= value; }
        }

        /// <summary>
        /// Raised for each outgoing request and each native callback, so listeners can show
        /// traffic. The kind of message is not reported, only its direction.
        /// </summary>
        protected void MessageSndRcv(MessageType type)
        {
            if (OnMessageSndRcvEvent != null)
                OnMessageSndRcvEvent(this, type);
        }

        public int ReconnectInterval
        {
            get { return _reconnectInterval; }
            set { _reconnectInterval = value; }
        }

        public event VendorMessageDelegate VendorMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.VendorMessageEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.VendorMessageEvent -= value; }
        }

        /// <summary>
        /// Passes a table to the VendorMessage handlers. SendAllInstruments uses it for the allowed
        /// periods table.
        /// </summary>
        public void OnVendorMessage(Hashtable message)
        {
            if (VendorMessageEvent != null)
                VendorMessageEvent(this, message);
        }

        public void SendMessageToVendor(Hashtable message)
        {
        }

        public void SetParameters(Hashtable pTable)
        {
        }

        public string VendorName
        {
            get { return "Ameritrade"; }
        }

        /// <summary>
        /// With an order id, this cancels that one order. With a null id, it cancels every cached
        /// order for parameters["account"], optionally only those for one symbol.
        /// </summary>
        public string CancelOrder(object orderId, Hashtable parameters)
        {
            // The order cache stays locked through the native request, so OnOrder waits until the
            // cancel reply has been parsed.
            lock (ordersByNumber)
            {
                if (orderId != null)
                {
                    string orderIdStr = orderId.ToString();
                    string symbol = "";
                    string account = "";
                    // Symbol and account start from the cached order. Explicit "symbol" and "pAcc"
                    // entries then override them. An unknown id keeps both empty unless the
                    // parameters supply them.
                    if (ordersByNumber.ContainsKey(orderIdStr))
                    {
                        OpenOrderMessage order = ordersByNumber[orderIdStr];
                        symbol = order.Symbol;
                        account = order.Account;
                    }
                    if (parameters.ContainsKey("symbol"))
                    {
                        symbol = (string)parameters["symbol"];
                    }
                    if (parameters.ContainsKey("pAcc"))
                    {
                        object pAcc = parameters["pAcc"];
                        if (pAcc != null)
                        {
                            // pAcc may be an Account, which gives its AcctNumber, or any other
                            // object, which is used through ToString.
                            if (pAcc is Account)
                            {
                                account = ((Account)pAcc).AcctNumber;
                            }
                            else
                            {
                                account = pAcc.ToString();
                            }
                        }
                    }
                    // Example: account "A1" and order 55 give "accountid=A1~55".
                    string requestString = String.Format(cancelOrderTemplate, account, orderId);
                    string result = SendRequest(symbol, requestString, SubmitOrderTypes.TDAPI_SUBMIT_Cancel);
                    return checkCancelOrder(result);
                }
                else
                {
                    // The bulk path requires an Account object under "account". Without it a
                    // reject is returned and nothing is sent.
                    if (!parameters.ContainsKey("account"))
                    {
                        return String.Format(orderRejectTemplate, "Cannot delete the orders");
                    }

                    Account acc = (Account)parameters["account"];
                    string accNum = acc.AcctNumber;
                    string symb = parameters.ContainsKey("symbol") ? (string)parameters["symbol"] : "";
                    // An empty or missing "symbol" selects every cached order of the account. A
                    // symbol narrows the match to orders for it.
                    string[] ordersNumbers = symb == "" ? GetOrdersIds(accNum) : GetOrdersIds(accNum, symb);
                    // Example: cached ids 11 and 12 for account A1 give the request
                    // "accountid=A1~11,12", sent in one call. No match returns a reject without a
                    // request.
                    if (ordersNumbers.Length > 0)
                    {
                        string request = ordersNumbers[0];
                        for (int i = 1; i < ordersNumbers.Length; i++)
                        {
                            request += "," + ordersNumbers[i];
                        }
                        string requestString = String.Format(cancelOrderTemplate, accNum, request);
                        string res = SendRequest(symb, requestString, SubmitOrderTypes.TDAPI_SUBMIT_Cancel);
                        return checkCancelOrder(res);
                    }
                    else
                    {
                        return String.Format(orderRejectTemplate, "Cannot find math orders");
                    }
                }
            }
        }

        /// <summary>
        /// Closes a position by placing a market day order on the opposite side. lBuySell must be a
        /// boxed int and lQuantity becomes the order volume.
        /// </summary>
        public string ClosePosition(Hashtable parameters)
        {
            Hashtable ht = new Hashtable();
            int buysell = (int) parameters["lBuySell"];
            // Only ORDER_BUY becomes ORDER_SELL. ORDER_SELL, ORDER_SELL_SHORT and any other value
            // become ORDER_BUY.
            buysell = buysell == ORDER_BUY ? ORDER_SELL : ORDER_BUY;
            ht["pAcc"] = parameters["account"];
            ht["lBuySell"] = buysell;
            ht["bstrSymbol"] = parameters["symbol"];
            ht["lVolume"] = parameters["lQuantity"];
            ht["lTif"] = ORDER_TIF_FA;
            ht["lOrdType"] = ORDER_ORDTYPE_MARKET;

            string result = PlaceOrder(ht);
            // Success is detected from the "<accepted>" prefix that checkCancelOrder produces.
            // Reject fragments are passed back unchanged.
            if (result.StartsWith("<accepted>"))
            {
                return positionClosedTemplate;
            }
            return result;
        }

        /// <summary>
        /// Missing keys fall back to empty strings, -1 or 0. A present key must hold the exact
        /// boxed type, such as double for dPrice and an Account for pAcc, or the cast throws.
        /// </summary>
        public string PlaceOrder(Hashtable paramsTable)
        {
            // get parameters 
            string instrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string) paramsTable["bstrSymbol"] : "";
            string account = paramsTable.ContainsKey("pAcc") ? ((Account) paramsTable["pAcc"]).AcctNumber : "";
            int buysell = paramsTable.ContainsKey("lBuySell") ? (int) paramsTable["lBuySell"] : -1;
            string quantity = paramsTable.ContainsKey("lVolume") ? paramsTable["lVolume"].ToString() : "-1";
            double price = paramsTable.ContainsKey("dPrice") ? (double) paramsTable["dPrice"] : 0;
            double stopprice = paramsTable.ContainsKey("dStopPrice") ? (double) paramsTable["dStopPrice"] : 0;
            int timeInForce = paramsTable.ContainsKey("lTif") ? (int) paramsTable["lTif"] : 0;
            int ordType = paramsTable.ContainsKey("lOrdType") ? (int) paramsTable["lOrdType"] : 0;
            double trdOffset = paramsTable.ContainsKey("trOffset") ? (double) paramsTable["trOffset"] : 0;

            // The symbol is upper-cased before the position lookup in GetDirection and before it
            // goes into the request, so both see the same form.
            instrSymbol = instrSymbol.ToUpper();

            bool isOption = IsOption(instrSymbol);
            // call methods that format parameters
            string direction = GetDirection(instrSymbol, buysell);
            string expDay, expMonth, expYear;
            // GTC and FOK orders get an expiry date five months ahead. Other time-in-force values
            // leave the expiry fields empty.
            string tif = FormatTif(timeInForce, isOption, out expDay, out expMonth, out expYear);
            // GetOrderType may zero price and stopprice through ref before they are formatted. A
            // market order, for example, always sends price=0 and actprice=0.
            string orderType = GetOrderType(ordType, ref price, ref stopprice);

            // The tsparam slot is always empty. trOffset is read above but not placed in the
            // request.
            string accountOrderAndTemplate = "accountid={0}~symbol={1}~action={2}~ordtype={3}~price={4}~actprice={5}~quantity={6}~expire={7}~displaysize=~makerid=~tsparam={8}~exday={9}~exmonth={10}~exyear={11}~spinstructions=none~routing=auto~";
            string request = String.Format(accountOrderAndTemplate,
                                                            account, instrSymbol, direction, orderType, price, stopprice,
                                                            quantity, tif, "", expDay, expMonth, expYear);

            string result = SendRequest(instrSymbol, request, SubmitOrderTypes.TDAPI_SUBMIT_New);
            // A new-order reply uses the same ok/error parsing as a cancel, giving either the
            // accepted fragment with the order id or the error fragment.
            string response = checkCancelOrder(result);
            return response;
        }

        /// <summary>
        /// A null order id returns an empty string and sends nothing. Otherwise the quantity is
        /// read from lQuantity, not lVolume as in PlaceOrder.
        /// </summary>
        public string ReplaceOrder(object orderId, Hashtable paramsTable)
        {
            if (orderId == null)
            {
                return "";
            }
            // get parameters
            string instrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string) paramsTable["bstrSymbol"] : "";
            string account = paramsTable.ContainsKey("pAcc") ? ((Account) paramsTable["pAcc"]).AcctNumber : "";
            int buysell = paramsTable.ContainsKey("lBuySell") ? (int) paramsTable["lBuySell"] : -1;
            double price = paramsTable.ContainsKey("dPrice") ? (double) paramsTable["dPrice"] : 0;
            int ordType = paramsTable.ContainsKey("lOrdType") ? (int) paramsTable["lOrdType"] : 0;
            string quantity = paramsTable.ContainsKey("lQuantity") ? paramsTable["lQuantity"].ToString() : "-1";
            double stopprice = paramsTable.ContainsKey("dStopPrice") ? (double) paramsTable["dStopPrice"] : 0;
            int timeInForce = paramsTable.ContainsKey("lTif") ? (int) paramsTable["lTif"] : 0;

            bool isOption = IsOption(instrSymbol);
            // call methods that format parameters
            string expDay, expMonth, expYear;
            string tif = FormatTif(timeInForce, isOption, out expDay, out expMonth, out expYear);
            string orderType = GetOrderType(ordType, ref price, ref stopprice);

            string accountOrderAndTemplate = "accountid={0}~orderid={1}~ordtype={2}~price={3}~actprice={4}~quantity={5}~expire={6}~";
            string request = String.Format(accountOrderAndTemplate, account.ToString(), orderId.ToString(),
                                            orderType, price, stopprice,
                                            quantity, tif);

            // The symbol is sent as given, not upper-cased. It only selects the request action
            // through IsOption.
            string result = SendRequest(instrSymbol, request, SubmitOrderTypes.TDAPI_SUBMIT_Modify);
            Dictionary<string, string> dict;
            // Same parsing as checkCancelOrder: "ok|" gives the accepted fragment, and anything
            // else gives the error fragment with the reply's error text or "Unknown Error".
            if (CheckError(result, out dict))
            {
                result = String.Format(orderAcceptedTemplate, dict.ContainsKey("orderid") ? dict["orderid"] : "");
            }
            else
            {
                result = String.Format(orderRejectTemplate, dict.ContainsKey("error") ? dict["error"] : "Unknown Error");
            }
            return result;
        }

        /// <summary>
        /// Worker-thread half of BeginCancelOrder. The state array holds order id, parameters and
        /// callback, and the callback receives the XML result string.
        /// </summary>
        private void CancelOrderCallback(object state)
        {
            object[] parameters = (object[]) state;
            object orderId = parameters[0];
            Hashtable paramsTable = (Hashtable) parameters[1];
            OrderStreamCallback callBack = (OrderStreamCallback) parameters[2];
            string errorCode = CancelOrder(orderId, paramsTable);
            if (callBack != null)
                callBack(errorCode);
        }

        /// <summary>
        /// Always returns true, because it only queues the work. The cancel result reaches the
        /// caller through the callback.
        /// </summary>
        public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            WaitCallback cancelCallback = new WaitCallback(this.CancelOrderCallback);
            object[] state = new object[] {orderId, parameters, callBack};
            SeparateThread.QueueUserWorkItem(cancelCallback, state);
            return true;
        }

        private void ClosePositionCallback(object state)
        {
            object[] parameters = (object[])state;
            Hashtable paramsTable = (Hashtable)parameters[0];
            OrderStreamCallback callBack = (OrderStreamCallback)parameters[1];
            string errorCode = ClosePosition(paramsTable);
            if (callBack != null)
                callBack(errorCode);
        }

        public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            WaitCallback cancelCallback = new WaitCallback(this.ClosePositionCallback);
            object[] state = new object[] { parameters, callBack };
            SeparateThread.QueueUserWorkItem(cancelCallback, state);
            return true;
        }

        private void PlaceOrderCallback(Object state)
        {
            object[] parameters = (object[]) state;
            Hashtable paramsTable = (Hashtable) parameters[0];
            OrderStreamCallback callBack = (OrderStreamCallback) parameters[1];
            string errorCode = PlaceOrder(paramsTable);
            if (callBack != null)
                callBack(errorCode);
        }

        public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            WaitCallback placeOrderCallback = new WaitCallback(this.PlaceOrderCallback);
            object[] state = new object[] {paramsTable, callBack};
            SeparateThread.QueueUserWorkItem(placeOrderCallback, state);
            return true;
        }

        private void ReplaceOrderCallback(Object state)
        {
            object[] parameters = (object[]) state;
            object orderId = parameters[0];
            Hashtable paramsTable = (Hashtable) parameters[1];
            OrderStreamCallback callBack = (OrderStreamCallback) parameters[2];
            string errorCode = ReplaceOrder(orderId, paramsTable);
            if (callBack != null)
                callBack(errorCode);
        }

        public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            WaitCallback replaceOrderCallback = new WaitCallback(this.ReplaceOrderCallback);
            object[] state = new object[] {orderId, parameters, callBack};
            SeparateThread.QueueUserWorkItem(replaceOrderCallback, state);
            return true;
        }

        /// <summary>
        /// Worker-thread half of BeginGetReport. The callback receives the request table back
        /// together with the report document.
        /// </summary>
        protected virtual void BeginGetReportCallback(object state)
        {
            object[] parameters = (object[]) state;
            Hashtable paramTable = (Hashtable) parameters[0];
            ReportSreamCallback callBack = (ReportSreamCallback) parameters[1];
            XmlDocument result = GetReport(paramTable);
            if (callBack != null)
                callBack(paramTable, result);
        }

        public virtual bool BeginGetReport(Hashtable pTable, ReportSreamCallback callBack)
        {
            WaitCallback getReportCallback = new WaitCallback(this.BeginGetReportCallback);
            object[] state = new object[2];
            state[0] = pTable;
            state[1] = callBack;
            SeparateThread.QueueUserWorkItem(getReportCallback, state);
            return true;
        }

        /// <summary>
        /// No report is built. Callers and the BeginGetReport callback always receive null.
        /// </summary>
        public XmlDocument GetReport(Hashtable paramsTable)
        {
            return null;
        }

        public void Submit(BrokerDialogEntry dialog)
        {
        }

        public void Refuse(BrokerDialogEntry dialog)
        {
        }

        /// <summary>
        /// Runs GetHistory on the calling thread with no reload parameters, then passes the bars to
        /// the callback before returning.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from,
                                    HistoryCallbackDelegate callBack)
        {
            ArrayList result = GetHistory(symbol, historyType, period, count, from, null);
            if (callBack != null)
                callBack(result);
            return true;
        }

        /// <summary>
        /// Copies count bars from the native data map dataId into an unmanaged buffer and decodes
        /// each fixed-size record into a BaseInterval. Any failure returns the bars decoded so far,
        /// and the buffer is always freed.
        /// </summary>
        protected virtual ArrayList GetData(int dataId, int count, int period)
        {
            bool isIntraday = Periods.IsIntraday(period);

            // Daily-and-longer records take 44 bytes and intraday records 48. For example, 100
            // intraday bars need a 4800-byte buffer.
            int dataSize = 44;
            if (isIntraday)
            {
                dataSize = 48;
            }

            // count comes from the library's reported bar count. The buffer holds exactly count
            // records, and the loop reads exactly that many.
            int totalDataLength = count*dataSize;
            IntPtr dataPtr = Marshal.AllocHGlobal(totalDataLength);
            ArrayList result = new ArrayList();
            try
            {
                int nError = TAPILibInvoke.GetCandleDataFromDataMap(_session, dataId, dataPtr);

                if (nError == 0)
                {
                    unsafe
                    {
                        byte* buf = (byte*) dataPtr.ToPointer();

                        double dtOpen;
                        double dtHigh;
                        double dtLow;
                        double dtClose;
                        int nVolume;
                        int nSecond=0;
                        int nDay=0;

                        // Record i starts at i*dataSize. Intraday: an int at +0, open, high, low
                        // and close doubles at +4, +12, +20 and +28, an int volume at +36, seconds
                        // at +40 and the day number at +44. Daily: doubles at +0 to +24, an 8-byte
                        // volume at +32 cut to int, and the day number at +40.
                        for (int i = 0; i < count; i++)
                        {
                            if (isIntraday)
                            {
                                int nServerID = Utils.IntFromPointer(buf, i * dataSize);

                                dtOpen = Utils.DoubleFromPointer(buf, i * dataSize + 4);
                                dtHigh = Utils.DoubleFromPointer(buf, i * dataSize + 4 + 8);
                                dtLow = Utils.DoubleFromPointer(buf, i * dataSize + 4 + 16);
                                dtClose = Utils.DoubleFromPointer(buf, i * dataSize + 4 + 24);
                                nVolume = Utils.IntFromPointer(buf, i * dataSize + 4 + 32);
                                nSecond = Utils.IntFromPointer(buf, i*dataSize + 8 + 32);
                                nDay = Utils.IntFromPointer(buf, i * dataSize + 12 + 32);
                            }
                            else
                            {
                                //read record from result
                                dtOpen = Utils.DoubleFromPointer(buf, i*dataSize);
                                dtHigh = Utils.DoubleFromPointer(buf, i*dataSize + 8);
                                dtLow = Utils.DoubleFromPointer(buf, i*dataSize + 16);
                                dtClose = Utils.DoubleFromPointer(buf, i*dataSize + 24);
                                nVolume = (int) Utils.LongFromPointer(buf, i*dataSize + 32);
                                nSecond = 0;
                                nDay = Utils.IntFromPointer(buf, i * dataSize + 40);
                            }

                            // The bar time is the day count after 1970-01-01, plus the seconds of
                            // the day, plus the 4-hour shift. nSecond 34200 adds 9.5 hours, so
                            // with the shift the bar reads 13:30 on that day.
                            DateTime date = new DateTime(1970, 1, 1);
                            date = date.AddDays(nDay);
                            date = date.AddSeconds(nSecond);
                            date = date.AddHours(TimezoneDifference);
                            // BaseInterval takes open, close, high, low in that order, which
                            // differs from the open, high, low, close order in the record.
                            double[] bar = new double[6] {date.Ticks, dtOpen, dtClose, dtHigh, dtLow, nVolume};
                            BaseInterval interval = new BaseInterval(bar, period, 0);
                            result.Add(interval);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Free the unmanaged buffer.
                Marshal.FreeHGlobal(dataPtr);
            }

            return result;
        }

        /// <summary>
        /// Works out how many days of intraday data to subscribe for, from 0 up to a cap of 10.
        /// </summary>
        private int getSubscriveTime(int period, int count)
        {
            // Integer division. For example, period 5 and count 300 give 1500/60 = 25.
            int minutes = (period * count) / 60;
            // ServerTime is UTC minus 4 hours. At server hour 14 this gives 6, so the 25 above
            // becomes 19.
            int utcTime = ServerTime.Hour - ServerHourOffset;
            if (utcTime > 0)
            {
                minutes = minutes - utcTime;
            }
            // The double divisor makes this real division. 19/10.5 = 1.81, the ceiling gives 2 and
            // the +1 gives 3. Large spans stop at 10, and a negative span, such as -11 giving
            // -1.05, ends at 0.
            double time = minutes / HoursPerSubscribeDay;
            time = Math.Ceiling(time) + 1;
            time = Math.Min(10, time);
            return (int)time ;
        }

        /// <summary>
        /// A period of 0 or less returns an empty list without a request. Periods under 1440 ask
        /// for a number of days; longer periods ask for a date range. Both paths report a map id
        /// and a bar count to GetData.
        /// </summary>
        public ArrayList GetHistory(String symbol, int historyType, int period, int count, long from,
                                    ReloadHistoryParams historyParams)
        {
            if (period > 0)
            {
                int time = getSubscriveTime(period, count);
                int offsetId = 0;
                int nDataCount = 0;
                // Intraday periods use the day count from getSubscriveTime, and the library fills
                // offsetId with the data map to read.
                if (period < 1440)
                    nDataCount = TAPILibInvoke.SubscribChart(_session, symbol, time, period, ref offsetId);
                else
                {
                    string tperiod = "";
                    DateTime ToDate = DateTime.UtcNow;
                    DateTime formDate = ToDate;
                    // The range ends today in UTC. Daily goes back count days, weekly 7*count days
                    // and monthly count months, so weekly with count 52 starts 364 days back.
                    switch (period)
                    {
                        case 1440:
                            tperiod = "DAILY";
                            formDate = formDate.AddDays(-count);
                            break;
                        case 10080:
                            tperiod = "WEEKLY";
                            formDate = formDate.AddDays(-7*count);
                            break;
                        case 43200:
                            tperiod = "MONTHLY";
                            formDate = formDate.AddMonths(-count);
                            break;
                        // Any other period of 1440 or more sends an empty period name with start
                        // and end both set to today.
                        default:
                            break;
                    }

                    nDataCount
                        = TAPILibInvoke.SubscribChartByHistoryTime(_session, symbol, formDate.ToString("yyyyMMdd"),
                                                                   ToDate.ToString("yyyyMMdd"),
                                                                   tperiod, ref offsetId);
                }

                // The send event fires after the request. The receive event fires only when bars
                // came back, and a count of 0 returns an empty list.
                MessageSndRcv(MessageType.Send);
                if (nDataCount > 0)
                {
                    MessageSndRcv(MessageType.Receive);
                    return GetData(offsetId, nDataCount, period);
                }
            }
            return new ArrayList();
        }

        private event BalanceCallback OnAccountStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._accountState += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._accountState -= value; }
        }

        /// <summary>
        /// Balance update for one account. Only accounts loaded by GetAccounts are forwarded,
        /// paired with the stored header of that account.
        /// </summary>
        private void OnAccountState(int dictId, int session, IntPtr accountSummeryPtr)
        {
            // A null structure from the pointer is ignored without a message.
            object accountInfoObj = TAPILibInvoke.PtrToStructure(accountSummeryPtr, typeof (Block));
            if (accountInfoObj != null)
            {
                Block info = (Block)accountInfoObj;
                string userId = info.Account;
                // Only balance updates for accounts loaded by GetAccounts are forwarded. The Block
                // Account is matched against the AccountId key.
                if (accounts.ContainsKey(userId))
                {
                    LORDATECAccountStatusMessage account = CreateAccountStatusMessage(accounts[userId], info);
                    NotifyListeners(account);
                }
            }
        }

        /// <summary>
        /// Copies the headers under the lock, so callers such as the timer can loop over them while
        /// GetAccounts rebuilds the map.
        /// </summary>
        private Header[] AccountStates
        {
            get
            {
                lock (accounts)
                {
                    Header[] rezult = new Header[accounts.Count];
                    accounts.Values.CopyTo(rezult, 0);
                    return rezult;
                }
            }
        }

        /// <summary>
        /// Loads every account the library lists, with its status and positions, and rebuilds the
        /// accounts map and the position cache. The returned list holds status messages followed by
        /// each account's positions.
        /// </summary>
        protected virtual ArrayList GetAccounts()
        {
            ArrayList list = new ArrayList();
            List<PositionMessage> allPositions = new List<PositionMessage>();
            bool positionsRequested = false;
            lock (accounts)
            {
                // The map is cleared first, so between this point and the adds below the timer and
                // OnAccountState see no accounts.
                accounts.Clear();
            }
            StringBuilder strBuilder = new StringBuilder(102400);
            // The library writes a comma-separated id list into the 102400-character builder. An
            // empty result leaves the map empty and returns an empty list.
            TAPILibInvoke.RequestAccountList(_session, strBuilder, 102400);
            if (strBuilder.Length > 0)
            {
                String data = strBuilder.ToString();
                string[] accountIds = data.Split(',');
                foreach (string rawId in accountIds)
                {
                    if (rawId != null && rawId != "")
                    {
                        string accId = "";
                        // Keeps only letters and digits, so " 12-34 " becomes "1234". Entries that
                        // are empty before stripping are skipped.
                        for (int i = 0; i < rawId.Length; i++)
                        {
                            if (char.IsLetterOrDigit(rawId[i]))
                            {
                                accId = accId + rawId[i];
                            }
                        }

                        // Each native structure is read through its own temporary unmanaged
                        // buffer, which is freed as soon as the struct has been copied out.
                        IntPtr pTapiAccount = Marshal.AllocHGlobal(Header.Size());
                        TAPILibInvoke.RequestAccountStateByAccountID(_session, accId, pTapiAccount);
                        object stateObj = TAPILibInvoke.PtrToStructure(pTapiAccount, typeof (Header));
                        Header state = (Header) stateObj;
                        Marshal.FreeHGlobal(pTapiAccount);

                        IntPtr pTapiAccountUser = Marshal.AllocHGlobal(Block.Size());
                        int mapId = 0;
                        // The returned count and mapId describe the account's positions. A
                        // negative count means no positions are requested for this account.
                        int positionCount = TAPILibInvoke.RequestAccountInfoByAccountID(_session, accId, ref mapId, pTapiAccountUser);
                        object infoObj = TAPILibInvoke.PtrToStructure(pTapiAccountUser, typeof (Block));
                        Block info = (Block) infoObj;
                        Marshal.FreeHGlobal(pTapiAccountUser);

                        LORDATECAccountStatusMessage accountStatus = CreateAccountStatusMessage(state, info);
                        // The key is the state AccountId. Dictionary.Add throws if two ids return
                        // the same AccountId, and the rest of the list is lost.
                        lock (accounts)
                        {
                            accounts.Add(state.AccountId, state);
                        }
                        // Contains depends on how the status message compares for equality. Two
                        // distinct account ids normally give two entries.
                        if (!list.Contains(accountStatus))
                        {
                            list.Add(accountStatus);
                        }
                        // Positions from every account are gathered into one list, so the cache
                        // replacement below covers all accounts at once.
                        if (positionCount >= 0)
                        {
                            List<PositionMessage> accountPositions = RequestPositions(mapId, positionCount);
                            allPositions.AddRange(accountPositions);
                            positionsRequested = true;
                            list.AddRange(accountPositions);
                        }
                    }
                }
            }
            // The cache is replaced only when at least one account reported a position count of 0
            // or more. Otherwise the old positions stay.
            if (positionsRequested)
            {
                lock (positions)
                {
                    SubmitPositions(allPositions);
                }
            }
            return list;
        }

        /// <summary>
        /// Copies the native account blocks into one status message. The customer name is the
        /// Customer, or the UserId when the Customer is empty.
        /// </summary>
        private static LORDATECAccountStatusMessage CreateAccountStatusMessage(Header state, Block info)
        {
            LORDATECAccountStatusMessage message = new LORDATECAccountStatusMessage();
            if (String.IsNullOrEmpty(state.Customer))
            {
                message.BstrCustomer = state.UserId;
            }
            else
            {
                message.BstrCustomer = state.Customer;
            }
            // Login is copied from the customer name just chosen, so it is the UserId whenever
            // Customer is empty.
            message.Login = message.BstrCustomer;
            message.BstrAccount = info.Account;
            message.AccountValue = info.AccountValue();
            message.AccountValueChange = info.AccountValueChange();
            message.AvailableFundsForTrading = info.AvailableFundsForTrading();
            message.BondValue = info.BondValue();
            message.BondValueChange = info.BondValueChange();
            message.CashBalance = info.CashBalance();
            message.CashBalanceChange = info.CashBalanceChange();
            message.CashDebitCallValue = info.CashDebitCallValue();
            message.CashDebitCallValueChange = info.CashDebitCallValueChange();
            message.CashForWithdrawal = info.CashForWithdrawal();
            message.ClosingTransactionsOnly = info.ClosingTransactionsOnly;
            message.DayEquityCallValue = info.DayEquityCallValue();
            message.DayTrader = info.DayTrader;
            message.DayTradingBuyingPower = info.DayTradingBuyingPower();
            message.DayTradingCallValue = info.DayTradingCallValue();
            message.DayTradingCallValueChange = info.DayTradingCallValueChange();
            message.EquityPercentage = info.EquityPercentage();
            message.EquityPercentageChange = info.EquityPercentageChange();
            message.InCall = info.InCall;
            message.InPotentialCall = info.InPotentialCall;
            message.LongMarginableValue = info.LongMarginableValue();
            message.LongMarginableValueChange = info.LongMarginableValueChange();
            message.LongOptionValue = info.LongOptionValue();
            message.LongOptionValueChange = info.LongOptionValueChange();
            message.LongStockValue = info.LongStockValue();
            message.LongStockValueChange = info.LongStockValueChange();
            message.MaintenanceCallValue = info.MaintenanceCallValue();
            message.MaintenanceCallValueChange = info.MaintenanceCallValueChange();
            message.MaintenanceRequirement = info.MaintenanceRequirement();
            message.MaintenanceRequirementChange = info.MaintenanceRequirementChange();
            message.MarginBalance = info.MarginBalance();
            message.MarginBalanceChange = info.MarginBalanceChange();
            message.MarginEquity = info.MarginEquity();
            message.MarginEquityChange = info.MarginEquityChange();
            message.MoneyMarketBalance = info.MoneyMarketBalance();
            message.MoneyMarketBalanceChange = info.MoneyMarketBalanceChange();
            message.MutualFundValue = info.MutualFundValue();
            message.MutualFundValueChange = info.MutualFundValueChange();
            message.NonMarginableFunds = info.NonMarginableFunds();
            message.OptionBuyingPower = info.OptionBuyingPower();
            message.PendingDeposits = info.PendingDeposits();
            message.PendingDepositsChange = info.PendingDepositsChange();
            message.RegulationTCallValue = info.RegulationTCallValue();
            message.RegulationTCallValueChange = info.RegulationTCallValueChange();
            message.Reserved = info.Reserved;
            message.RoundTrips = info.RoundTrips;
            message.ShortBalance = info.ShortBalance();
            message.ShortBalanceChange = info.ShortBalanceChange();
            message.ShortMarginableValue = info.ShortMarginableValue();
            message.ShortMarginableValueChange = info.ShortMarginableValueChange();
            message.ShortOptionValue = info.ShortOptionValue();
            message.ShortOptionValueChange = info.ShortOptionValueChange();
            message.ShortStockValue = info.ShortStockValue();
            message.ShortStockValueChange = info.ShortStockValueChange();
            message.StockBuyingPower = info.StockBuyingPower();
            message.UnsettledCash = info.UnsettledCash();
            message.AMEXDelayed = state.HasAmexDelayed;
            message.APEX = state.IsApex;
            message.Associated = state.Associated;
            message.Express = state.Express;
            message.Level1 = state.HasLevel1;
            message.Level2 = state.HasLevel2;
            message.MarginTrading = state.HasMarginTrading;
            message.NASDAQDelayed = state.HasNasdaqDelayed;
            message.NYSEDelayed = state.HasNyseDelayed;
            message.OPRADelayed = state.HasOpraDelayed;
            message.OptDirect = state.HasOptDirect;
            message.OptionTrading = state.HasOptionTrading;
            message.StkDirect = state.HasStkDirect;
            message.StockTrading = state.HasStockTrading;
            message.StreamingNews = state.HasStreamingNews;
            message.Unified = state.Unified;
            message.OptTradingAuth = state.OptTradingAuth;
            message.Professional = state.Professional;
            message.Timeout = state.Timeout;
            return message;
        }

        /// <summary>
        /// Timer tick, every 1500 ms. For each loaded account it asks for symbol data, balances and
        /// positions, and the latest order status. Nothing is read back here; results can arrive
        /// only through the registered callbacks.
        /// </summary>
        private void timerCallBack(object by)
        {
            // Ticks before login, or after logout, do nothing.
            if (Connected)
            {
                foreach (Header state in AccountStates)
                {
                    TAPILibInvoke.RequestSubscribeSymbol(_session, state.AccountId, "");
                    TAPILibInvoke.RequestBalancesAndPositions(_session, state.AccountId);
                    TAPILibInvoke.RequestLastOrderStatus(_session, state.AccountId);
                }
            }
        }

        #region OnPosition
        /// <summary>
        /// Callers must hold the positions lock. Cached positions whose symbol is missing from the
        /// new list are sent once with Amount 0, then the cache is replaced by the new list keyed
        /// by symbol.
        /// </summary>
        private void SubmitPositions(List<PositionMessage> newPositions)
        {
            bool found;
            // Example: cache {X, Y} and new list {X} send Y with Amount 0, and the cache becomes
            // {X}. The matching compares symbols only, not accounts.
            foreach (PositionMessage position in positions.Values)
            {
                found = false;
                for (int i = 0; i < newPositions.Count; i++)
                {
                    found |= position.Symbol == newPositions[i].Symbol;
                }
                if (!found)
                {
                    position.Amount = 0;
                    NotifyListeners(position);
                }
            }
            // When the new list holds the same symbol twice, the later entry replaces the earlier
            // one in the cache.
            positions.Clear();
            foreach (PositionMessage position in newPositions)
            {
                positions[position.Symbol] = position;
            }
        }

        private event PositionsCallback OnPositionsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._positionsHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._positionsHandler -= value; }
        }

        /// <summary>
        /// Native position push. Zeroed positions are sent first by SubmitPositions, then each new
        /// position in its own message, all while the cache stays locked.
        /// </summary>
        private void OnPositions(int dictId, int session, int count, IntPtr positionsPtr)
        {
            lock (positions)
            {
                List<PositionMessage> newPositions = CreatePositionMessages(positionsPtr, count);
                SubmitPositions(newPositions);
                foreach (Message position in newPositions)
                {
                    NotifyListeners(position);
                }
            }
        }

        /// <summary>
        /// Reads count position records from native data map mapId. A negative count would make the
        /// buffer size negative, but GetAccounts only calls with 0 or more.
        /// </summary>
        private List<PositionMessage> RequestPositions(int mapId, int count)
        {
            List<PositionMessage> result = new List<PositionMessage>();
            // The buffer is sized for count records of the position record size. A failed read
            // returns an empty list. The caller merges all accounts into the cache.
            IntPtr positionsPtr = Marshal.AllocHGlobal(count * ContactRecord.Size());
            try
            {
                int nError = TAPILibInvoke.GetCandleDataFromDataMap(_session, mapId, positionsPtr);
                if (nError == 0)
                {
                    result = CreatePositionMessages(positionsPtr, count);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Marshal.FreeHGlobal(positionsPtr);
            }
            return result;
        }

        /// <summary>
        /// Builds one PositionMessage for each native record, assuming the pointer holds count
        /// records of ContactRecord.Size() bytes.
        /// </summary>
        private List<PositionMessage> CreatePositionMessages(IntPtr positionsPtr, int count)
        {
            List<PositionMessage> result = new List<PositionMessage>();
            ArrayList records = TAPILibInvoke.PtrToStructures(positionsPtr, count, typeof(ContactRecord), ContactRecord.Size());
            for (int i = 0; i < count; i++)
            {
                ContactRecord record = (ContactRecord)records[i];
                PositionMessage position = new PositionMessage();
                position.Account = record.Account;
                position.Symbol = record.Symbol;
                position.PositionId = "";
                position.OpenPrice = (float)record.OpenPrice();
                // Only the side "LONG" counts as a buy. Any other side is treated as a sell and
                // gets a negative amount, so a short of 100 gives Amount -100.
                position.OperationType = record.Side == "LONG" ? ORDER_BUY : ORDER_SELL;
                position.Amount = position.OperationType == ORDER_BUY ? (float)record.Quantity() : -(float)record.Quantity();
                position.CloseableShares = position.Amount;
                result.Add(position);
            }
            return result;
        }
        #endregion //OnPosition

        /// <summary>
        /// Callers must hold the ordersByNumber lock, as CancelOrder does, because the keys are
        /// enumerated.
        /// </summary>
        private string[] GetOrdersIds(string account, string symbol)
        {
            List<string> result = new List<string>();
            foreach (string orderNumber in ordersByNumber.Keys)
            {
                if (ordersByNumber[orderNumber].Symbol == symbol && ordersByNumber[orderNumber].Account == account)
                {
                    result.Add(orderNumber);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Same as the two-argument overload but matches on account only, so it returns every
        /// cached order for that account.
        /// </summary>
        private string[] GetOrdersIds(string account)
        {
            List<string> result = new List<string>();
            foreach (string orderNumber in ordersByNumber.Keys)
            {
                if (ordersByNumber[orderNumber].Account == account)
                {
                    result.Add(orderNumber);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Native order-status push. Active orders with a quantity above zero update the cache.
        /// Cached orders that are no longer active become remove messages. The batch goes to
        /// listeners in a single call.
        /// </summary>
        private void OnOrder(int dictId, int session, int count, IntPtr ordersPtr, int status, IntPtr pUserData)
        {
            // The cache lock is held through delivery, so a CancelOrder running on another thread
            // waits until listeners have the batch.
            lock (this.ordersByNumber)
            {
                ArrayList messages = new ArrayList();
                // count records of QuoteRecord.Size() bytes are read from ordersPtr.
                ArrayList records = TAPILibInvoke.PtrToStructures(ordersPtr, count, typeof(QuoteRecord), QuoteRecord.Size());

                foreach (QuoteRecord record in records)
                {
                    OpenOrderMessage message = new OpenOrderMessage();
                    message.Account = record.Account;
                    message.OrderNumber = record.OrderNumber;
                    message.Quantity = (float)record.OrderQuantity();
                    message.Symbol = record.Symbol;
                    message.BuySell = GetBuySell(record.Side);
                    message.OrderType = GetOrdType(record.OrderType);
                    message.TimeInForce = GetTimeInForce(record.TimeInForce);
                    message.Route = record.Route;
                    message.BoundToOrderId = record.BoundToOrderId;
                    // Stop orders report their stop level from StopPrice. All other types use
                    // Price.
                    message.Price = message.OrderType == ORDER_ORDTYPE_STOP ? (float)record.StopPrice() : (float)record.Price();
                    // The time comes from the record's update string through ParseDate, and the
                    // string form is that DateTime's default ToString.
                    message.Active = record.IsActive;
                    message.Replaceable = record.IsReplaceable;
                    message.DisplayQuantity = record.DisplayQuantity;
                    message.EverageFilledPrice = (float)record.AverageFillPrice();
                    message.SharesFilled = (float)record.SharesFilled();
                    message.UTCDateTime = ParseDate(record.UpdateTime);
                    message.Time = message.UTCDateTime.ToString();

                    // An order seen for the first time as inactive, or with quantity 0, is neither
                    // cached nor reported.
                    if (message.Quantity > 0 && message.Active)
                    {
                        ordersByNumber[message.OrderNumber] = message;
                        messages.Add(message);
                    }
                    else if (ordersByNumber.ContainsKey(message.OrderNumber))
                    {
                        // The remove message carries the order number as Token, with an empty
                        // OrderId and a DialogId of -1.
                        ordersByNumber.Remove(message.OrderNumber);
                        RemoveOrderMessage cancelMessage = new RemoveOrderMessage();
                        cancelMessage.Account = message.Account;
                        cancelMessage.OrderId = "";
                        cancelMessage.DialogId = -1;
                        cancelMessage.Token = message.OrderNumber;
                        messages.Add(cancelMessage);
                    }
                }

                NotifyListeners(messages);
            }
        }

        /// <summary>
        /// Sends one order request and returns the raw reply text. When the call throws or returns
        /// no bytes, the default "error|error=Unknown API error" comes back, which parses as a
        /// reject.
        /// </summary>
        public string SendRequest(string symbol, string reqString, SubmitOrderTypes mode)
        {
            // The action number depends only on IsOption.
            int wReqAction = IsOption(symbol) ? 79 : 83;
            string responce = "error|error=Unknown API error";
            MessageSndRcv(MessageType.Send);
            // Replies are read into a 1280-byte unmanaged buffer that is freed on every path. The
            // native call gets the buffer size and returns how many bytes it wrote.
            int tempSize = 1280;
            IntPtr responsePtr = Marshal.AllocHGlobal(tempSize);
            try
            {
                unsafe
                {
                    byte* temp = (byte*) responsePtr.ToPointer();
                    int size = TAPILibInvoke.RequestSubmitOrder(_session, wReqAction, (int) mode, reqString, temp, tempSize);
                    if (size > 0)
                    {
                        responce = Utils.StringFromPointer(temp, 0, size);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Marshal.FreeHGlobal(responsePtr);
            }
            return responce;
        }

        /// <summary>
        /// Splits a reply into key=value pairs and reports whether it began with "ok|". Any other
        /// start, including "error|", counts as failure.
        /// </summary>
        private bool CheckError(string result, out Dictionary<string, string> dict)
        {
            result = result.Trim();
            string cancelResult = "cancel ";
            // A leading "cancel " is dropped first, so "cancel ok|orderid=7~" is handled like
            // "ok|orderid=7~".
            if (result.StartsWith(cancelResult))
            {
                result = result.Substring(cancelResult.Length);
            }
            string ok = "ok|";
            string error = "error|";
            bool isOk = false;
            // Replace removes every "ok|" or "error|" in the text, not just the prefix. Any
            // remaining "|" is then stripped below.
            if (result.StartsWith(ok))
            {
                result = result.Replace(ok, "");
                isOk = true;
            }
            else if (result.StartsWith(error))
            {
                result = result.Replace(error, "");
                isOk = false;
            }
            result = result.Replace("|", "");
            dict = new Dictionary<string, string>();
            // Example: "orderid=7~status=open~" gives {orderid: 7, status: open}. Empty pieces
            // between tildes are skipped.
            string[] keyValues = result.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string kv in keyValues)
            {
                // Pairs that do not split into exactly two parts are dropped, so a value that
                // itself contains "=" is lost. A repeated key keeps its last value.
                string[] pair = kv.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (pair.Length == 2)
                {
                    dict[pair[0]] = pair[1];
                }
            }

            return isOk;
        }

        /// <summary>
        /// Turns a raw reply into the accepted fragment with its order id, or the reject fragment
        /// with its error text. PlaceOrder uses it as well as both cancel paths.
        /// </summary>
        private string checkCancelOrder(string result)
        {
            Dictionary<string, string> dict;

            string res = "";
            if (CheckError(result, out dict))
            {
                res = String.Format(orderAcceptedTemplate, dict.ContainsKey("orderid") ? dict["orderid"] : "");
            }
            else
            {
                res = String.Format(orderRejectTemplate, dict.ContainsKey("error") ? dict["error"] : "Unknown Error");
            }
            return res;
        }

        /// <summary>
        /// Picks the request action word. For a sell it checks whether the cache holds a position
        /// for the symbol in any account, while holding the positions lock.
        /// </summary>
        private string GetDirection(string symbol, int buySell)
        {
            lock (positions)
            {
                // Example: ORDER_SELL for a symbol with no cached position gives "sellshort", and
                // the same order with a cached position gives "sell".
                bool hasPosition = positions.ContainsKey(symbol);
                bool isOption = IsOption(symbol);
                if (buySell == ORDER_BUY)
                {
                    return isOption ? "buytoclose" : "buy";
                }
                else if (isOption)
                {
                    return "selltoclose";
                }
                else if (!hasPosition || buySell == ORDER_SELL_SHORT)
                {
                    return "sellshort";
                }
                else
                {
                    return "sell";
                }
            }
        }

        /// <summary>
        /// Maps a time-in-force code to its request word. Only GTC and FOK also fill the two-digit
        /// expiry day, month and year; unknown codes give empty strings.
        /// </summary>
        private string FormatTif(int tif, bool isOption, out string expDay, out string expMonth, out string expYear)
        {
            string timeInForce = "";
            expDay = "";
            expMonth = "";
            expYear = "";
            switch (tif)
            {
                case ORDER_TIF_FA:
                    timeInForce = "day";
                    break;
                case ORDER_TIF_IOC:
                    timeInForce = "day_ext";
                    if (isOption)
                    {
                        timeInForce = "day";
                    }
                    break;
                // The expiry is five months from local now. Month 3 gives "03", month 11 gives
                // "011" trimmed to "11", and the year keeps its last two digits.
                case ORDER_TIF_GTC:
                case ORDER_TIF_FOK:
                    timeInForce = "gtc";
                    DateTime exDate = DateTime.Now.AddMonths(5);

                    expYear = exDate.Year.ToString();
                    expYear = expYear.Substring(expYear.Length - 2);
                    expMonth = "0" + exDate.Month;
                    expMonth = expMonth.Substring(expMonth.Length - 2);
                    expDay = "0" + exDate.Day;
                    expDay = expDay.Substring(expDay.Length - 2);
                    break;
            }
            return timeInForce;
        }

        /// <summary>
        /// Maps an order type to its request word and clears prices the type does not use. Stop and
        /// stop-limit keep both prices, and an unknown type returns "" with prices unchanged.
        /// </summary>
        private string GetOrderType(int ordType, ref double price, ref double stopPrice)
        {
            switch (ordType)
            {
                case ORDER_ORDTYPE_MARKET:
                    price = 0;
                    stopPrice = 0;
                    return "market";
                case ORDER_ORDTYPE_LIMIT:
                    stopPrice = 0;
                    return "limit";
                case ORDER_ORDTYPE_STOP:
                    return "stop_market";
                case ORDER_ORDTYPE_STOPLIMIT:
                    return "stop_limit";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps reply order-type codes back to the constants. "D", "C", "EX" and any other code
        /// fall back to unknown.
        /// </summary>
        private int GetOrdType(string type)
        {
            switch (type)
            {
                case "M":
                    return ORDER_ORDTYPE_MARKET;
                case "L":
                    return ORDER_ORDTYPE_LIMIT;
                case "S":
                    return ORDER_ORDTYPE_STOP;
                case "X":
                    return ORDER_ORDTYPE_STOPLIMIT;
                case "D":
                    return ORDER_ORDTYPE_UNKNOWN;
                case "C":
                    return ORDER_ORDTYPE_UNKNOWN;
                case "T":
                    return ORDER_ORDTYPE_TW;
                case "EX":
                    return ORDER_ORDTYPE_UNKNOWN;
                default:
                    return ORDER_ORDTYPE_UNKNOWN;
            }
        }

        /// <summary>
        /// Maps reply side codes back to the constants. "BC" also counts as a buy, and unlisted
        /// codes give ORDER_UNKNOWN.
        /// </summary>
        private int GetBuySell(string type)
        {
            switch (type)
            {
                case "B":
                    return ORDER_BUY;
                case "S":
                    return ORDER_SELL;
                case "SS":
                    return ORDER_SELL_SHORT;
                case "BC":
                    return ORDER_BUY;
                case "E":
                    return ORDER_UNKNOWN;
                case "EX":
                    return ORDER_UNKNOWN;
                default:
                    return ORDER_UNKNOWN;
            }
        }

        /// <summary>
        /// Maps reply time-in-force codes back to the constants, so a "D" order appears as the FA
        /// value that FormatTif sends as "day".
        /// </summary>
        private int GetTimeInForce(string type)
        {
            switch (type)
            {
                case "GX":
                    return ORDER_TIF_FOK;
                case "D":
                    return ORDER_TIF_FA;
                case "DX":
                    return ORDER_TIF_IOC;
                case "GTD":
                    return ORDER_TIF_GTC;
                default:
                    return ORDER_TIF_UNKNOWN;
            }
        }

        /// <summary>
        /// Reads a yyyyMMddHHmmss update stamp. The string must hold at least 14 characters,
        /// because each Substring needs its slice.
        /// </summary>
        private DateTime ParseDate(string msg)
        {
            DateTime now = DateTime.UtcNow;
            int year, month, day, hour, minute, second;
            // Each field falls back to the matching part of the current UTC time when it does not
            // parse, so "2031xx..." keeps the year and uses the current month.
            if (!int.TryParse(msg.Substring(0, 4), out year))
            {
                year = now.Year;
            }
            if (!int.TryParse(msg.Substring(4, 2), out month))
            {
                month = now.Month;
            }
            if (!int.TryParse(msg.Substring(6, 2), out day))
            {
                day = now.Day;
            }
            if (!int.TryParse(msg.Substring(8, 2), out hour))
            {
                hour = now.Hour;
            }
            if (!int.TryParse(msg.Substring(10, 2), out minute))
            {
                minute = now.Minute;
            }
            if (!int.TryParse(msg.Substring(12, 2), out second))
            {
                second = now.Second;
            }
            // The result has an unspecified kind. Parsed values out of range, such as month 13,
            // make the constructor throw.
            DateTime updateTime = new DateTime(year, month, day, hour, minute, second);
            return updateTime;
        }
    }
}
