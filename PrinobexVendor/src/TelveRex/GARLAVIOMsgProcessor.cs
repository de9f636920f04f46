/*
 * Adapts a PrinobexListener feed to the platform's quote and history stream interfaces. Listener
 * callbacks turn raw GarlavioMessage fields into cached Quote1Message or Quote4Message objects,
 * keyed by symbol, exchange and security type, and a copy of each updated quote goes to every
 * registered IMessageListener. Subscriptions are recorded per symbol and service in
 * symbolsToSubscribe, so OnConnected can replay them on a pool thread after a connect or
 * reconnect. History requests register a HistoryBuilder under symbol and period, send the request,
 * then wait while OnRtChart feeds bars or ticks into that builder. Name searches from
 * SendMessageToVendor are queued so that only one is outstanding, and OnFindSymbol moves the queue
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using QuateNor;

namespace TelveRex
{
    public class GARLAVIOMsgProcessor : IQuoteStream, IHistoryStream, IBaseStream, IDisposable
    {
        /// <summary>
        /// These constants double as connection states: connStatus holds QUOTE_MSG (0) while
        /// connected, and NEWS (2) after a failed connect, a disconnect or a lost connection. Mode
        /// always reports QUOTE_MSG.
        /// </summary>
        private const int QUOTE_MSG = 0;
        private const int HISTORY_MSG = 1;
        private const int NEWS = 2;
        protected PrinobexListener FGarlavioListener;
        /// <summary>
        /// Set by Connect from the optional "useQuoteSpeed" parameter. It chooses the parameterless
        /// listener connect, the "RPC Quote Speed" address text, Port -1 and the flag passed to
        /// Disconnect.
        /// </summary>
        private bool useQuoteSpeed;
        private bool reconnect;
        private int reconnectInterval;
        /// <summary>
        /// Quote1Message objects keyed by GetKey(symbol, exchange, securityType), e.g. "ABC$126$1".
        /// Each entry is created once and then updated field by field, so values missing from a
        /// later message keep their earlier value.
        /// </summary>
        private Hashtable mapQuote1Message = new Hashtable();
        /// <summary>
        /// Quote4Message cache with the same key shape, used for security types 2 and 4.
        /// </summary>
        private Hashtable mapQuote4Message = new Hashtable();
        private BaseITSContainer cache;
        /// <summary>
        /// Starts at 2, so Connected is false until Connect succeeds.
        /// </summary>
        private int connStatus = 2;
        private string connectionAddr = "";
        /// <summary>
        /// Subscription registry keyed "symbol$service", where the service comes from services[0].
        /// Each key maps to the exchange numbers already requested. It is guarded by locking the
        /// dictionary itself, and SubscribeThread reads it back to replay requests.
        /// </summary>
        private Dictionary<string, List<byte>> symbolsToSubscribe = new Dictionary<string, List<byte>>();
        /// <summary>
        /// Keyed "symbol$period". GetHistory creates the builders and OnRtChart looks them up with
        /// the same key shape, dropping chart records whose key has no builder.
        /// </summary>
        private Dictionary<string, HistoryBuilder> historyBuilders;
        /// <summary>
        /// Pending GET_NEWS requests. The head is the request currently sent to the listener, and
        /// OnFindSymbol removes it when its result arrives.
        /// </summary>
        private Queue<Hashtable> queue = new Queue<Hashtable>();
        private MessageSndRcvDelegate mshSndRcvDelegate;
        /// <summary>
        /// Registered IMessageListener objects, locked on this list for every add, remove and
        /// snapshot.
        /// </summary>
        private ArrayList listeners = new ArrayList();
        /// <summary>
        /// Snapshot buffer that NotifyListeners refills from listeners before each delivery.
        /// </summary>
        private ArrayList copyListeners = new ArrayList();

        /// <summary>
        /// Creates the cache and a listener whose name ends with the given text, and wires each
        /// listener event to a handler here. Search results arrive through the callback set by
        /// SetEternalCallback, which is OnFindSymbol.
        /// </summary>
        public GARLAVIOMsgProcessor(string name)
        {
            cache = new BaseITSContainer(this);
            historyBuilders = new Dictionary<string, HistoryBuilder>();
            FGarlavioListener = new PrinobexListener("TNF_LISTENER::" + name);
            FGarlavioListener.Quote += OnRtQuote;
            FGarlavioListener.OnNewsReceived += OnNews;
            FGarlavioListener.OnConnectionLost += OnLostConnection;
            FGarlavioListener.Trade += OnRtTrade;
            FGarlavioListener.Recap += OnRtRecap;
            FGarlavioListener.OnFundamental += OnRtFundamental;
            FGarlavioListener.Process += OnProcess;
            FGarlavioListener.OnAPIReconnect += OnReconnect;
            FGarlavioListener.OnChartReceived += OnRtChart;
            FGarlavioListener.SetEternalCallback(OnFindSymbol);
        }

        /// <summary>
        /// Registers a fixed set of rule names with the values "0", "1" or "true", each with false
        /// as the third argument. The set does not depend on the connection state.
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
            ruleSet.addRule("FUNCTION_NEWS", "1", false);
            ruleSet.addRule("FUNCTION_ALERTS", "1", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_BUILDER", "1", false);
            ruleSet.addRule("FUNCTION_REPORT", "0", false);
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_BASKET", "0", false);
            ruleSet.addRule("FUNCTION_LEVEL2", "1", false);
            ruleSet.addRule("FUNCTION_OPTIONS", "1", false);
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
        /// Runs when the listener reports an API reconnect. It only queues the subscription replay
        /// and does not change connStatus.
        /// </summary>
        private void OnReconnect(object command)
        {
            OnConnected();
        }
        /// <summary>
        /// Marks the stream as not connected (status 2) and raises OnDisconnect. Subscriptions stay
        /// in symbolsToSubscribe for a later replay.
        /// </summary>
        private void OnLostConnection(object command)
        {
            connStatus = NEWS;
            if (OnDisconnect != null)
            {
                OnDisconnect(this);
            }
        }
        /// <summary>
        /// Forwards every raw Process event, unchanged, to the Message event.
        /// </summary>
        private void OnProcess(object command)
        {
            OnMessage(command);
        }

        /// <summary>
        /// Always 0; assignments are ignored.
        /// </summary>
        public int Mode
        {
            get { return QUOTE_MSG; }
            set { }
        }

        public virtual void Dispose()
        {
            FGarlavioListener.Dispose();
        }

        /// <summary>
        /// True only while connStatus is 0.
        /// </summary>
        public bool Connected
        {
            get { return (connStatus == QUOTE_MSG); }
        }

        public bool UseQuoteSpeed
        {
            get { return useQuoteSpeed; }
        }

        /// <summary>
        /// Reads "address", "user" and "password" as strings. A missing key gives null from the
        /// Hashtable, and that null is passed on to the listener. "useQuoteSpeed" is optional and,
        /// when present, must be a boxed bool; it defaults to false.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            string address = (string)parameters["address"];
            string login = (string)parameters["user"];
            string pass = (string)parameters["password"];
            if (parameters.ContainsKey("useQuoteSpeed"))
                useQuoteSpeed = (bool)parameters["useQuoteSpeed"];
            else
                useQuoteSpeed = false;
            bool success = false;
            if (useQuoteSpeed)
                success = FGarlavioListener.Connect();
            else
                success = FGarlavioListener.Connect(login, pass, address);
            if (success)
            {
                // On success the status becomes 0 before OnConnected queues the replay, because
                // SubscribeThread stops as soon as it sees any other status.
                connectionAddr = useQuoteSpeed ? "RPC Quote Speed" : address;
                connStatus = QUOTE_MSG;
                OnConnected();
            }
            else
            {
                connectionAddr = "";
                connStatus = NEWS;
            }
            // Chart setup and the OnConnect event run only after the status and address are set,
            // so handlers already see Connected as true.
            if (success)
            {
                InitCharts();
                if (OnConnect != null)
                    OnConnect(this);
            }
            return success;
        }

        /// <summary>
        /// Always sets status 2 and raises OnDisconnect after asking the listener to disconnect in
        /// the same mode that Connect used.
        /// </summary>
        public void Disconnect()
        {
            FGarlavioListener.Disconnect(useQuoteSpeed);
            connStatus = NEWS;
            if (OnDisconnect != null)
                OnDisconnect(this);
        }

        public string Address
        {
            get { return connectionAddr; }
        }

        public int Port
        {
            // -1 when useQuoteSpeed is set, otherwise the fixed number 18247. GetParameters joins
            // this with Address.
            get { return useQuoteSpeed ? -1 : 18247; }
        }

        public int Interval
        {
            get { return FGarlavioListener.Interval; }
            set { FGarlavioListener.Interval = value; }
        }

        public int BufferSize
        {
            get { return FGarlavioListener.BufferSize; }
            set { FGarlavioListener.BufferSize = value; }
        }

        public int ReadsPerStroke
        {
            get { return FGarlavioListener.ReadsPerStroke; }
            set { FGarlavioListener.ReadsPerStroke = value; }
        }

        public bool EnableReconnect
        {
            get { return true; }
            set { reconnect = value; }
        }

        public int ReconnectInterval
        {
            get { return reconnectInterval; }
            set { reconnectInterval = value; }
        }

        /// <summary>
        /// Runs once per successful Connect. The allowed periods go out through the VendorMessage
        /// event. The instrument type messages from the cache, followed by a "finishblocktransfer"
        /// = "true" PropertyMessage, go to the message listeners in that order, with the property
        /// last.
        /// </summary>
        private void InitCharts()
        {
            ArrayList list = new ArrayList();
            List<InstrumentTypeMessage> itm = cache.GetInstrumentTypeMessages();
            list.AddRange(itm);
            // The list includes 43200, which GetHistory sends to the listener as 30313 through
            // CorrectPeriodMonth.
            OnVendorMessage(new AllowedPeriods(
                new int[] { 0, 1, 5, 15, 30, 60, 1440, 10080, 43200 }).AllowedPeriodsTable());
            PropertyMessage pm = new PropertyMessage();
            pm.Name = "finishblocktransfer";
            pm.Value = "true";
            list.Add(pm);
            foreach (Message msg in list)
                NotifyListeners(msg);
        }

        public event TickerEvent Message;

        /// <summary>
        /// Raises Message with the raw object, without any conversion.
        /// </summary>
        protected virtual void OnMessage(object what)
        {
            if (Message != null)
                Message(what);
        }

        public ArrayList SendCommand(string command)
        {
            return FGarlavioListener.SendCommand(command);
        }

        public ArrayList GetSecurityList(byte exchange, ushort secType)
        {
            // The third argument to the listener is always 10 here.
            return FGarlavioListener.GetSecurityList(exchange, secType, 10);
        }

        public ArrayList GetExchangeList()
        {
            return FGarlavioListener.GetExchangeList();
        }

        public ArrayList GetSecurityTypeList(int exchange)
        {
            return FGarlavioListener.GetSecurityTypeList(exchange);
        }

        public event TickerEvent OnNewsReceived;
        /// <summary>
        /// Handlers attach directly to the listener's own event and receive its raw argument. This
        /// is separate from OnDisconnect, which OnLostConnection raises.
        /// </summary>
        public event TickerEvent OnConnectionLost
        {
            add { FGarlavioListener.OnConnectionLost += value; }
            remove { FGarlavioListener.OnConnectionLost -= value; }
        }

        private void OnNews(object command)
        {
            if (OnNewsReceived != null)
                OnNewsReceived(command);
        }

        /// <summary>
        /// Returns the cached Quote1Message for the message's symbol, exchange and security type,
        /// creating it the first time. The symbol goes through RemoveAllZeroes first, so the key
        /// matches later messages for the same instrument. Symbol is stored in the RenameToPT form,
        /// and Company and Underlier start as empty strings.
        /// </summary>
        private Quote1Message GetQuote1Message(GarlavioMessage message)
        {
            string symbol = message.Header.cSymbol;
            symbol = PrinobexHelper.RemoveAllZeroes(symbol);
            ushort securityType = message.Header.nSecurityType;
            byte exch = message.Header.bExchange;
            string key = GetKey(symbol, exch, securityType);
            Quote1Message qm1 = (Quote1Message)mapQuote1Message[key];
            if (qm1 == null)
            {
                qm1 = new Quote1Message();
                qm1.Symbol = RenameToPT(symbol);
                // Market is built as "prinobex:<exchange number>:<name from TF_EXCHG_LIST>". An
                // exchange missing from that list leaves the name part empty.
                qm1.Market = "prinobex:" + message.Header.bExchange + ":" +
                             (string)Constants.TF_EXCHG_LIST[message.Header.bExchange.ToString()];
                qm1.Company = "";
                qm1.Underlier = "";
                mapQuote1Message[key] = qm1;
            }
            return qm1;
        }

        /// <summary>
        /// Same cache pattern for Quote4Message. On creation, PutCall is set from the last
        /// non-digit character of the symbol: A to L gives 0, M to X gives 1, and any other
        /// character leaves the default. Example: "XYZ12D5" skips the trailing '5', stops on 'D'
        /// and gets 0.
        /// </summary>
        private Quote4Message GetQuote4Message(GarlavioMessage message)
        {
            string symbol = message.Header.cSymbol;
            symbol = PrinobexHelper.RemoveAllZeroes(symbol);
            ushort securityType = message.Header.nSecurityType;
            byte exch = message.Header.bExchange;
            string key = GetKey(symbol, exch, securityType);
            Quote4Message qm4 = (Quote4Message)mapQuote4Message[key];
            if (qm4 == null)
            {
                qm4 = new Quote4Message();
                int i = symbol.Length - 1;
                // Walks back over trailing digits; i ends on the last non-digit character.
                for (; char.IsDigit(symbol[i]); i--) ;
                char ch = Char.ToUpper(symbol[i]);
                if (ch >= 'A' && ch <= 'L')
                    qm4.PutCall = 0;
                else if (ch >= 'M' && ch <= 'X')
                    qm4.PutCall = 1;
                qm4.Symbol = RenameToPT(symbol);
                mapQuote4Message[key] = qm4;
            }
            return qm4;
        }

        /// <summary>
        /// Updates the cached Quote1Message with each field present in the message, leaving absent
        /// fields at their cached value, and sends listeners a copy.
        /// </summary>
        private void OnRtQuote(object command)
        {
            GarlavioMessage recMsg = (GarlavioMessage)command;
            Quote1Message qm1 = GetQuote1Message(recMsg);

            // Price fields are unboxed as double and narrowed to float, so each must arrive as a
            // boxed double. Size and volume fields go through GetInt instead.
            object fieldValue = PrinobexHelper.GetFieldValue(recMsg, 2); //Last
            if (fieldValue != null)
                qm1.LastPice = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 3); // Last Size
            if (fieldValue != null)
                qm1.LastSize = PrinobexHelper.GetInt(fieldValue);
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 4); //Bid
            if (fieldValue != null)
                qm1.Bid = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 6); //Ask
            if (fieldValue != null)
                qm1.Ask = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 5); // Bid size
            if (fieldValue != null)
                qm1.BidSize = PrinobexHelper.GetInt(fieldValue);
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 7); // Ask size
            if (fieldValue != null)
                qm1.AskSize = PrinobexHelper.GetInt(fieldValue);
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 18); //High
            if (fieldValue != null)
                qm1.High = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 19); //Low
            if (fieldValue != null)
                qm1.Low = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 17); //Open
            if (fieldValue != null)
                qm1.Open = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 35); //PrevClose
            if (fieldValue != null)
                qm1.PrevClose = (float)(double)fieldValue;
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 16); //Volume
            if (fieldValue != null)
                qm1.VolumeTotal = PrinobexHelper.GetInt(fieldValue);
            // The time field is split into hours (value / 60) and minutes (value % 60) on the
            // listener's current date, then shifted by GetLocation hours. Example: 570 on exchange
            // 126 gives 9:30 plus 4 hours, which is 13:30. Without the field, the quote is stamped
            // with the current UTC time.
            fieldValue = PrinobexHelper.GetFieldValue(recMsg, 1); // Time
            if (fieldValue != null)
            {
                int lSec = PrinobexHelper.GetInt(fieldValue);
                int lHour = lSec / 60;
                int lMinute = lSec % 60;
                DateTime mdt = FGarlavioListener.PrinobexSystemTime;
                qm1.cTime = new DateTime(mdt.Year, mdt.Month, mdt.Day, lHour, lMinute, 0);
                qm1.cTime = qm1.cTime.AddHours(GetLocation(recMsg.Header.bExchange));
            }
            else
                qm1.cTime = DateTime.UtcNow;

            // A fresh copy is sent because later messages keep updating the cached object;
            // listeners get a snapshot instead.
            Quote1Message copy = new Quote1Message();
            qm1.CopyMessageTo(copy);
            NotifyListeners(copy);
        }

        /// <summary>
        /// Updates reference data only. Nothing is sent to listeners here; the values appear in the
        /// next copy sent from OnRtQuote or OnRtRecap. Messages that IsNoData flags are ignored.
        /// Security types 2 and 4 go to the Quote4Message cache, and every other type goes to the
        /// Quote1Message cache.
        /// </summary>
        private void OnRtFundamental(object command)
        {
            GarlavioMessage recMsg = (GarlavioMessage)command;
            if (!PrinobexHelper.IsNoData(recMsg))
            {
                int securityType = recMsg.Header.nSecurityType;
                object fieldValue = null;

                if (securityType == 2 || securityType == 4)
                {
                    Quote4Message qm4 = GetQuote4Message(recMsg);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 7);//Strike Price
                    if (fieldValue != null)
                        qm4.StrikePrice = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 5); //Exp Month
                    // In this branch the month and year are unboxed directly as int, while the
                    // other branch converts them with GetInt.
                    if (fieldValue != null)
                        qm4.ExpMonth = (int)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 6); //Exp Year
                    if (fieldValue != null)
                        qm4.ExpYear = (int)fieldValue;

                    // A present underlier has trailing spaces trimmed. Without the field, the
                    // underlier is taken from the listener instead.
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 2); //Underlier
                    if (fieldValue != null)
                        qm4.Underlier = ((string)fieldValue).TrimEnd();
                    else
                        qm4.Underlier = FGarlavioListener.GetUnderlyingSymbol();
                }
                else
                {
                    Quote1Message qm1 = GetQuote1Message(recMsg);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 12); //Company Name
                    if (fieldValue != null)
                        qm1.Company = ((string)fieldValue).TrimEnd();

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 8); //Contract Size
                    if (fieldValue != null)
                        qm1.ContractSize = PrinobexHelper.GetInt(fieldValue);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 7);//Strike Price
                    if (fieldValue != null)
                        qm1.StrikePrice = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 5); //Exp Month
                    if (fieldValue != null)
                        qm1.ExpMonth = PrinobexHelper.GetInt(fieldValue);
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 6); //Exp Year
                    if (fieldValue != null)
                        qm1.ExpYear = PrinobexHelper.GetInt(fieldValue);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 2); //Underlier
                    // Here the underlier is stored untrimmed and falls back to an empty string.
                    if (fieldValue != null)
                        qm1.Underlier = (string)fieldValue;
                    else
                        qm1.Underlier = "";
                }
            }
        }

        /// <summary>
        /// Fills the same caches as the live handlers and, unlike OnRtFundamental, sends a copy to
        /// listeners in both branches. Messages flagged by IsNoData are skipped.
        /// </summary>
        private void OnRtRecap(object command)
        {
            GarlavioMessage recMsg = (GarlavioMessage)command;
            if (!PrinobexHelper.IsNoData(recMsg))
            {
                int securityType = recMsg.Header.nSecurityType;
                object fieldValue = null;
                if (securityType == 2 || securityType == 4)
                {
                    Quote4Message qm4 = GetQuote4Message(recMsg);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 2); //Last
                    if (fieldValue != null)
                        qm4.Last = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 18); //High
                    if (fieldValue != null)
                        qm4.High = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 19); //Low
                    if (fieldValue != null)
                        qm4.Low = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 17); //Open
                    if (fieldValue != null)
                        qm4.Open = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 4); //Bid
                    if (fieldValue != null)
                        qm4.Bid = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 6); //Ask
                    if (fieldValue != null)
                        qm4.Ask = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 35); //PrevClose
                    if (fieldValue != null)
                        qm4.PrevClose = (float)(double)fieldValue;
                    // The previous settlement replaces Last only while Last is still 0 after the
                    // Last field has been applied. For example, a recap with no Last field and a
                    // settlement of 12.5 sets Last to 12.5 if the cached Last was 0.
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 34); //Prev settlement
                    if (fieldValue != null && qm4.Last == 0)
                        qm4.Last = (float)(double)fieldValue;
                    // Quote4Message copies are always stamped with the current UTC time, unlike
                    // the Quote1Message branch.
                    qm4.cTime = qm4.UTCDateTime = DateTime.UtcNow;
                    Quote4Message copy = new Quote4Message();
                    qm4.CopyMessageTo(copy);
                    NotifyListeners(copy);
                }
                else
                {
                    Quote1Message qm1 = GetQuote1Message(recMsg);

                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 2); //Last
                    if (fieldValue != null)
                        qm1.LastPice = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 3); // Last Size
                    if (fieldValue != null)
                        qm1.LastSize = PrinobexHelper.GetInt(fieldValue);
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 4); //Bid
                    if (fieldValue != null)
                        qm1.Bid = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 6); //Ask
                    if (fieldValue != null)
                        qm1.Ask = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 5); // Bid size
                    if (fieldValue != null)
                        qm1.BidSize = PrinobexHelper.GetInt(fieldValue);
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 7); // Ask size
                    if (fieldValue != null)
                        qm1.AskSize = PrinobexHelper.GetInt(fieldValue);
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 18); //High
                    if (fieldValue != null)
                        qm1.High = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 19); //Low
                    if (fieldValue != null)
                        qm1.Low = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 17); //Open
                    if (fieldValue != null)
                        qm1.Open = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 35); //PrevClose
                    if (fieldValue != null)
                        qm1.PrevClose = (float)(double)fieldValue;
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 16); //Volume
                    if (fieldValue != null)
                        qm1.VolumeTotal = PrinobexHelper.GetInt(fieldValue);
                    // Same minute-of-day conversion as in OnRtQuote, e.g. 570 on exchange 240
                    // gives 9:30 minus 1 hour, which is 8:30.
                    fieldValue = PrinobexHelper.GetFieldValue(recMsg, 1); // Time
                    if (fieldValue != null)
                    {
                        int lSec = PrinobexHelper.GetInt(fieldValue);
                        int lHour = lSec / 60;
                        int lMinute = lSec % 60;
                        DateTime mdt = FGarlavioListener.PrinobexSystemTime;
                        qm1.cTime = new DateTime(mdt.Year, mdt.Month, mdt.Day, lHour, lMinute, 0);
                        qm1.cTime = qm1.cTime.AddHours(GetLocation(recMsg.Header.bExchange));
                    }
                    else
                        qm1.cTime = DateTime.UtcNow;

                    Quote1Message copy = new Quote1Message();
                    qm1.CopyMessageTo(copy);
                    NotifyListeners(copy);
                }
            }
        }

        /// <summary>
        /// Trade messages only make sure a Quote1Message cache entry exists for the instrument. No
        /// field is read and nothing is sent.
        /// </summary>
        private void OnRtTrade(object command)
        {
            GarlavioMessage recMsg = (GarlavioMessage)command;
            GetQuote1Message(recMsg);
        }

        /// <summary>
        /// Routes one chart record into the HistoryBuilder that GetHistory registered under the
        /// same "symbol$period" key. Records with no waiting builder are dropped.
        /// </summary>
        private void OnRtChart(object command)
        {
            GarlavioMessage message = (GarlavioMessage)command;

            // Null characters are stripped and the symbol is renamed to the RenameToPT form, so
            // the key can match the symbol form callers pass to GetHistory.
            string symbol = message.Header.cSymbol.Replace("\0", "");
            symbol = RenameToPT(symbol);
            int tmpLoc = GetLocation(message.Header.bExchange);

            int interval = Convert.ToInt32(PrinobexHelper.GetFieldValue(message, 117));
            // Maps 30313 back to 43200, the inverse of CorrectPeriodMonth, so the key uses the
            // period the caller asked for.
            interval = GetOpposite(interval);
            string hbKey = GetKey(symbol, interval);

            if (!historyBuilders.ContainsKey(hbKey))
                return;
            HistoryBuilder hb = historyBuilders[hbKey];
            // These common fields are unboxed directly as int, so each must be present as a boxed
            // int.
            int seqN = (int)PrinobexHelper.GetFieldValue(message, 24);
            int numOfTrades = (int)PrinobexHelper.GetFieldValue(message, 23);
            int numOfQuotes = (int)PrinobexHelper.GetFieldValue(message, 22);
            int bid = (int)PrinobexHelper.GetFieldValue(message, 25);
            int ask = (int)PrinobexHelper.GetFieldValue(message, 26);
            int vol = (int)PrinobexHelper.GetFieldValue(message, 16);
            // A positive interval carries open, high, low and close and becomes a bar. An interval
            // of 0 or less is handled as a tick, with the size rounded from a double, the last
            // price and the tick id.
            if (interval > 0)
            {
                double openO = (double)PrinobexHelper.GetFieldValue(message, 17);
                double highO = (double)PrinobexHelper.GetFieldValue(message, 18);
                double lowO = (double)PrinobexHelper.GetFieldValue(message, 19);
                double closeO = (double)PrinobexHelper.GetFieldValue(message, 20);
                hb.Add(seqN, numOfTrades, numOfQuotes, bid, ask, vol, tmpLoc, openO, highO, lowO, closeO);
            }
            else
            {
                int tick_id = (int)PrinobexHelper.GetFieldValue(message, 108);
                int size = (int)Math.Round((double)PrinobexHelper.GetFieldValue(message, 27));
                double lastPrice = (double)PrinobexHelper.GetFieldValue(message, 2);
                hb.Add(seqN, numOfTrades, numOfQuotes, bid, ask, vol, tmpLoc, size, lastPrice, tick_id);
            }
        }

        /// <summary>
        /// Receives each name-search result. The head of the queue is the request just answered, so
        /// it is removed, the result is published through VendorMessage under "resultNewsList", and
        /// the next queued request, if any, is sent. This keeps one search outstanding at a time.
        /// </summary>
        private void OnFindSymbol(object command)
        {
            queue.Dequeue();
            Hashtable ht = new Hashtable();
            ht["resultNewsList"] = command;
            OnVendorMessage(ht);
            if (queue.Count > 0)
                SendSearchInstrumentMessage(queue.Peek());
        }

        public void EnableAllNews()
        {
            FGarlavioListener.EnableAllNews();
        }

        public void DisableAllNews()
        {
            FGarlavioListener.DisableAllNews();
        }

        public void SetNewsFlag(int source, bool enabled)
        {
            FGarlavioListener.SetNewsFlag(source, enabled);
        }

        public bool IsNewsSubscribed(int source)
        {
            return FGarlavioListener.IsNewsSubscribed(source);
        }

        /// <summary>
        /// Hour offset added to feed times: 4 for exchange 126, -1 for 240, and 0 for any other
        /// number.
        /// </summary>
        private static int GetLocation(int exchage)
        {
            if (exchage == 126)
                return 4;
            if (exchage == 240)
                return -1;
            return 0;
        }

        /// <summary>
        /// Quote cache key, e.g. ("ABC", 126, 1) gives "ABC$126$1".
        /// </summary>
        public static string GetKey(string symbol, byte exch, ushort secType)
        {
            return symbol + "$" + exch + "$" + secType;
        }

        /// <summary>
        /// Key for subscriptions and history builders, e.g. ("ABC", 60) gives "ABC$60".
        /// SubscribeThread splits it back on '$'.
        /// </summary>
        public static string GetKey(string symbol, int service)
        {
            return symbol + "$" + service;
        }

        /// <summary>
        /// Replays every recorded subscription on a pool thread. It holds the symbolsToSubscribe
        /// lock for the whole pass, so Subscribe and Unsubscribe wait until it finishes. It returns
        /// as soon as the status is no longer 0.
        /// </summary>
        private void SubscribeThread(object obj)
        {
            lock (symbolsToSubscribe)
            {
                foreach (string key in symbolsToSubscribe.Keys)
                {
                    if (connStatus != QUOTE_MSG)
                        return;
                    // The key is "symbol$service", so keyParts[1] is the service number from
                    // Subscribe. The security type and the renamed symbol are derived from them
                    // the same way Subscribe derives them.
                    string[] keyParts = key.Split('$');
                    string symbol = keyParts[0];
                    ushort type;
                    ArrayList exchange;
                    if (!GetServiceAndExch(new object[] { int.Parse(keyParts[1]) }, ref symbol, out type, out exchange))
                        continue;
                    // Requests use the stored exchange bytes with the same request code 5 that
                    // Subscribe uses, not the list GetServiceAndExch builds.
                    foreach (byte b in symbolsToSubscribe[key])
                        FGarlavioListener.SymbolRequest(symbol, type, b, 0, 5u, 5);
                }
            }
        }

        /// <summary>
        /// Queued on the thread pool, so a connect or reconnect callback returns without waiting
        /// for the replay.
        /// </summary>
        private void OnConnected()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SubscribeThread));
        }
        /// <summary>
        /// Symbols that IsForex accepts lose the slash and gain "COMP", e.g. "ABC/DEF" becomes
        /// "ABCDEFCOMP". Any other symbol is returned unchanged.
        /// </summary>
        protected string RenameToPrinobex(string symbol)
        {
            if (IsForex(symbol))
                return symbol.Replace("/", "") + "COMP";
            return symbol;
        }

        /// <summary>
        /// Reverses RenameToPrinobex for symbols ending in "COMP": every "COMP" is removed and a
        /// slash is inserted after the third character, e.g. "ABCDEFCOMP" gives "ABC/DEF".
        /// </summary>
        protected string RenameToPT(string symbol)
        {
            if (symbol.EndsWith("COMP"))
                return symbol.Replace("COMP", "").Insert(3, "/");
            return symbol;
        }

        /// <summary>
        /// Works out the security type and exchange list for a request and renames symbol in place
        /// through the ref parameter. The defaults come from the symbol: IsForex gives type 20 on
        /// 240, an option or services[0] equal to 8 gives type 2 on 3, a future gives type 3 on 76,
        /// and anything else gives type 1 on 126. services[2] overrides the type and services[1]
        /// the exchange. Returns false for a type above 20 or an exchange outside 0 to 255.
        /// </summary>
        private bool GetServiceAndExch(object[] services, ref string symbol, out ushort type, out ArrayList exchange)
        {
            int service = -1;
            exchange = new ArrayList();
            if (IsForex(symbol))
            {
                type = 20;
                service = 240;
            }
            else if (IsOption(symbol) || (int)services[0] == 8)
            {
                type = 2;
                service = 3;
            }
            else if (IsFutures(symbol))
            {
                type = 3;
                service = 76;
            }
            else
            {
                type = 1;
                service = 126;
            }
            symbol = RenameToPrinobex(symbol);
            if (services.Length >= 3)
                type = Convert.ToUInt16(services[2]);
            if (type > 20)
                return false;
            if (services.Length >= 2)
                service = (int)services[1];
            // A value of -1 can only come from services[1]. It expands to every number from 1 to
            // 255 that is a key in TF_EXCHG_LIST.
            if (service == -1)
            {
                for (int i = 1; i <= 255; i++)
                    if (Constants.TF_EXCHG_LIST.Contains(i.ToString()))
                        exchange.Add((byte)i);
            }
            else if (service >= 0 && service <= 255)
                exchange.Add((byte)service);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Records and sends a subscription under the "symbol$service" key, where services[0] must
        /// be a boxed int. For services 1 and 4, each exchange from GetServiceAndExch is requested
        /// once; exchanges already in the entry are skipped, so repeating the call sends nothing
        /// new. Service 8 starts a symbol search on 240 or 126 instead. Any other service only
        /// creates an empty entry. The entry is created before GetServiceAndExch can fail, so a
        /// rejected call still leaves an empty entry.
        /// </summary>
        public virtual bool Subscribe(string symbol, object[] services)
        {
            lock (symbolsToSubscribe)
            {
                int service = (int)services[0];
                string key = GetKey(symbol, service);
                if (!symbolsToSubscribe.ContainsKey(key))
                    symbolsToSubscribe[key] = new List<byte>();
                if (service == 1 || service == 4)
                {
                    ArrayList exchange;
                    ushort type;
                    if (!GetServiceAndExch(services, ref symbol, out type, out exchange))
                        return false;
                    for (int i = 0; i < exchange.Count; i++)
                    {
                        byte exch = (byte)exchange[i];
                        if (!symbolsToSubscribe[key].Contains(exch))
                        {
                            symbolsToSubscribe[key].Add(exch);
                            // The request uses the renamed symbol from GetServiceAndExch, while
                            // the key keeps the caller's symbol.
                            FGarlavioListener.SymbolRequest(symbol, type, exch, 0, 5u, 5);
                        }
                    }
                }
                else if (service == 8)
                {
                    int exch = IsForex(symbol) ? 240 : 126;
                    FGarlavioListener.SearchSymbol(symbol, exch);
                }
                return true;
            }
        }

        /// <summary>
        /// Undoes Subscribe for the same key. Each exchange that GetServiceAndExch yields and the
        /// entry holds is removed, and a request with code 8 is sent for it. Returns false when the
        /// key was never recorded or the arguments are rejected. The key is dropped once its
        /// exchange list is empty; keys from service 8 never hold exchanges, so they are simply
        /// removed.
        /// </summary>
        public virtual bool Unsubscribe(string symbol, object[] services)
        {
            lock (symbolsToSubscribe)
            {
                int service = (int)services[0];
                string key = GetKey(symbol, service);
                if (!symbolsToSubscribe.ContainsKey(key))
                    return false;

                ArrayList exchange;
                ushort type;
                if (!GetServiceAndExch(services, ref symbol, out type, out exchange))
                    return false;
                else
                {
                    for (int i = 0; i < exchange.Count; i++)
                    {
                        byte exch = (byte)exchange[i];
                        if (symbolsToSubscribe[key].Contains(exch))
                        {
                            symbolsToSubscribe[key].Remove(exch);
                            FGarlavioListener.SymbolRequest(symbol, type, exch, 0, 8u, 5);
                        }
                    }
                }
                if (symbolsToSubscribe[key].Count == 0)
                    symbolsToSubscribe.Remove(key);
                return true;
            }
        }

        /// <summary>
        /// Unpacks the symbol, callback and services from the array built by BeginSubscribe. The
        /// callback runs after Subscribe returns and receives the original arguments, not the
        /// result.
        /// </summary>
        protected virtual void BeginSubscribeCallback(object obj)
        {
            object[] objs = (object[])obj;
            string symbols = (string)objs[0];
            SubcribeCallbackDelegate bcd = (SubcribeCallbackDelegate)objs[1];
            object[] services = (object[])objs[2];
            Subscribe(symbols, services);
            if (bcd != null)
                bcd(symbols, services);
        }

        /// <summary>
        /// Queues Subscribe on SeparateThread and returns at once.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback wcb = new WaitCallback(BeginSubscribeCallback);
            object[] objs = new object[3] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(wcb, objs);
        }

        /// <summary>
        /// Group form; the state array holds symbols, callback and services in that order.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] objs = (object[])state;
            SubscribeGroup((string[])objs[0], (object[])objs[2]);
            if (objs[1] != null)
                ((SubcribeGroupCallbackDelegate)objs[1])((string[])objs[0], (object[])objs[2]);
        }

        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback wcb = new WaitCallback(BeginSubscribeGroupCallback);
            object[] objs = new object[3] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(wcb, objs);
        }

        protected virtual void BeginUnsubscribeCallback(object obj)
        {
            object[] objs = (object[])obj;
            string symbols = (string)objs[0];
            object[] services = (object[])objs[2];
            SubcribeCallbackDelegate bcd = (SubcribeCallbackDelegate)objs[1];
            Unsubscribe(symbols, services);
            if (bcd != null)
                bcd(symbols, services);
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback wcb = new WaitCallback(BeginUnsubscribeCallback);
            object[] objs = new object[3] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(wcb, objs);
        }

        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] os = (object[])state;
            UnSubscribeGroup((string[])os[0], (object[])os[2]);
            if (os[1] != null)
                ((SubcribeGroupCallbackDelegate)os[1])((string[])os[0], (object[])os[2]);
        }

        /// <summary>
        /// Queues UnSubscribeGroup on SeparateThread with the same three-element state layout.
        /// </summary>
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback wcb = new WaitCallback(BeginUnSubscribeGroupCallback);
            object[] objs = new object[3] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(wcb, objs);
        }

        /// <summary>
        /// services[0] must be an int array parallel to symbols. Each symbol is subscribed with
        /// only its own service number, so exchange and type overrides do not apply here. Returns
        /// true whatever each Subscribe returned.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] ss = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
                Subscribe(symbols[i], new object[] { ss[i] });
            return true;
        }

        /// <summary>
        /// Mirror of SubscribeGroup for Unsubscribe, with the same parallel int array and an
        /// unconditional true.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] ss = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
                Unsubscribe(symbols[i], new object[] { ss[i] });
            return true;
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return cache.GetInstrumentMessage(symbol);
        }

        /// <summary>
        /// Only "GET_NEWS" is handled; other ids, or a missing "msgId", are ignored. Requests are
        /// queued, and only the one that makes the queue non-empty is sent now; later ones wait for
        /// OnFindSymbol.
        /// </summary>
        public virtual void SendMessageToVendor(Hashtable message)
        {
            string msgId = message.ContainsKey("msgId") ? (string)message["msgId"] : "";
            switch (msgId)
            {
                case "GET_NEWS":
                    {
                        queue.Enqueue(message);
                        if (queue.Count == 1)
                            SendSearchInstrumentMessage(message);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads "searchSymbol" and "searchText" as strings. "count", when present, must be a boxed
        /// int and is passed as an extra argument to the search.
        /// </summary>
        private void SendSearchInstrumentMessage(Hashtable mess)
        {
            string searchSymbol = (string)mess["searchSymbol"];
            string query = (string)mess["searchText"];
            if (mess.ContainsKey("count"))
            {
                int temp = (int)mess["count"];
                FGarlavioListener.SearchSymbolByName(searchSymbol, query, temp);
            }
            else
                FGarlavioListener.SearchSymbolByName(searchSymbol, query);
        }

        protected virtual void OnVendorMessage(Hashtable message)
        {
            if (VendorMessage != null)
                VendorMessage(this, message);
        }

        public event VendorMessageDelegate VendorMessage;

        /// <summary>
        /// Text messages always return the fixed string "Not supported".
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            return "Not supported";
        }

        /// <summary>
        /// Calls the callback synchronously on the calling thread.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, SendTextMessage(message, pin));
        }

        public string SendXmlMessage(string message)
        {
            return "Not implemented";
        }

        /// <summary>
        /// Same synchronous pattern, passing the fixed "Not implemented" text.
        /// </summary>
        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, SendXmlMessage(message));
        }

        protected virtual void CallOnMsgSndRcv(MessageType msgType)
        {
            if (mshSndRcvDelegate != null)
                mshSndRcvDelegate(this, msgType);
        }

        /// <summary>
        /// Handlers are kept in mshSndRcvDelegate, which CallOnMsgSndRcv invokes.
        /// </summary>
        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add { mshSndRcvDelegate += value; }
            remove { if (mshSndRcvDelegate != null) mshSndRcvDelegate -= value; }
        }

        /// <summary>
        /// Raises OnMessageSndRcv with MessageRecv, then snapshots the listeners under the lock and
        /// delivers outside it. A listener can therefore add or remove listeners during delivery
        /// without changing the list being enumerated.
        /// </summary>
        protected virtual void NotifyListeners(Message msg)
        {
            CallOnMsgSndRcv(MessageType.MessageRecv);
            lock (listeners)
            {
                copyListeners.Clear();
                foreach (object o in listeners)
                    copyListeners.Add(o);
            }
            foreach (IMessageListener l in copyListeners)
                l.newMessage(msg);
        }

        /// <summary>
        /// Delivers the whole list to one listener before moving to the next, without the
        /// MessageRecv notification. Every element must be a Message.
        /// </summary>
        protected virtual void NotifyListeners(ArrayList list)
        {
            lock (listeners)
            {
                copyListeners.Clear();
                foreach (object o in listeners)
                    copyListeners.Add(o);
            }
            foreach (IMessageListener l in copyListeners)
                foreach (Message message in list)
                    l.newMessage(message);
        }

        /// <summary>
        /// Adding a listener that is already registered has no effect.
        /// </summary>
        public virtual void AddListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
            }
        }

        public virtual void RemoveListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (listeners.Contains(listener))
                    listeners.Remove(listener);
            }
        }

        public virtual string VendorName
        {
            get { return "GARLAVIO"; }
        }

        public event ConnectStateDelegate OnDisconnect;

        public event ConnectStateDelegate OnConnect;

        /// <summary>
        /// Only a 7-character symbol with '/' at index 3, such as "ABC/DEF", counts.
        /// </summary>
        public bool IsForex(string symbol)
        {
            return (symbol.Length == 7 && symbol[3] == '/');
        }

        public bool IsOption(string symbol)
        {
            return false;
        }

        public bool IsFutures(string symbol)
        {
            return false;
        }

        /// <summary>
        /// Returns only "address", built as Address and Port joined by a colon, e.g. "host:18247",
        /// or "RPC Quote Speed:-1" in quote-speed mode.
        /// </summary>
        public virtual Hashtable GetParameters()
        {
            Hashtable parameters = new Hashtable();
            parameters["address"] = Address + ":" + Port;
            return parameters;
        }

        /// <summary>
        /// Settings passed here are ignored.
        /// </summary>
        public virtual void SetParameters(Hashtable pTable)
        {
        }

        /// <summary>
        /// Runs GetHistory on SeparateThread with no reload parameters and hands the bars to the
        /// callback.
        /// </summary>
        protected virtual void SendHistoryCallback(object state)
        {
            object[] objs = (object[])state;
            ArrayList bars = GetHistory((string)objs[0], (int)objs[1], (int)objs[2], (int)objs[3], (long)objs[4], null);
            HistoryCallbackDelegate cb = (HistoryCallbackDelegate)objs[5];
            cb(bars);
        }

        /// <summary>
        /// Always returns true; the bars arrive later through the callback.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from,
            HistoryCallbackDelegate callBack)
        {
            WaitCallback wcb = new WaitCallback(SendHistoryCallback);
            object[] objs = { symbol, historyType, period, count, from, callBack };
            SeparateThread.QueueUserWorkItem(wcb, objs);
            return true;
        }

        /// <summary>
        /// Period 43200 is sent as 30313, and every other period is sent unchanged. GetOpposite
        /// reverses this when chart records come back.
        /// </summary>
        private int CorrectPeriodMonth(int period)
        {
            if (period != 43200) return period;
            return 30313;
        }

        private int GetOpposite(int interval)
        {
            if (interval != 30313) return interval;
            return 43200;
        }

        /// <summary>
        /// Gets bars by sending a history request and blocking while OnRtChart fills the builder.
        /// The builder is created under the dictionary lock, and then the builder itself stays
        /// locked for the whole request, so two calls for the same symbol and period run one after
        /// the other instead of mixing records. For symbols IsForex accepts, the request symbol is
        /// the renamed form plus 'x', e.g. "ABCDEFCOMPx". Once SeparateThread.Wait returns, the
        /// bars collected so far are returned and the builder is cleared for the next call.
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from,
                                    ReloadHistoryParams historyParams)
        {
            string key = GetKey(symbol, period);
            lock (historyBuilders)
            {
                if (!historyBuilders.ContainsKey(key))
                    historyBuilders[key] = new HistoryBuilder(period);
            }
            lock (historyBuilders[key])
            {
                string symb = RenameToPrinobex(symbol);
                if (IsForex(symbol))
                    symb = symb + 'x';
                int interval = CorrectPeriodMonth(period);
                FGarlavioListener.SendHistory(symb, interval, count);
                HistoryBuilder hb = historyBuilders[key];
                hb.Prepare();
                SeparateThread.Wait(1000, 10, hb.IsComplete);
                ArrayList temp = hb.GetBars();
                hb.Clear();
                return temp;
            }
        }
    }
}
