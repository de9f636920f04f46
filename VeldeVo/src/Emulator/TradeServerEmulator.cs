/*
 * Emulates a trading server inside the terminal, keeping orders, positions, cancelled orders,
 * closed positions and a cash and floating balance for the current account, and matching orders
 * against incoming quotes. Quotes arrive through newMessage from the quote stream and are stored
 * newest-first per symbol. Unless data transfer is blocked, each quote drives order execution,
 * stop-loss and take-profit closes, and the loss-level check in AddEvent. Client requests such as
 * place, cancel, replace, close and report arrive as Hashtables, change the same tables, and are
 * answered through SendMessage, which turns them into protocol messages for the registered
 * listeners. Save and Load persist state through the Properties list and callBack, storing the
 * tables as Base64 strings. Connect sets the current account that the balance and matching code
 * reads, so it has to run before any trading call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using VeldeVo.Emulator.Accounts;
using VeldeVo.Emulator.Trading;
using VeldeVo.Emulator.Statistics;
using Account = VeldeVo.Emulator.Accounts.Account;
using Balance = net.bravoro.demoprof.ReportParts.LedgerReport;
using BalanceRecord = net.bravoro.demoprof.ReportItems.LedgerReportItem;
using Formal = VeldeVo.Emulator.Reports.Messages.Report;
using FormalRecord = VeldeVo.Emulator.Reports.Messages.Row;
using TradeMessage = VeldeVo.Emulator.Reports.SampleReportRows;

namespace VeldeVo.Emulator
{
    /// <summary>
    /// Two instances can exist: Instance, named EMULATOR, and TestInstance, named TESTER. Both
    /// implement the stream interfaces themselves and pass quote and history work on to quoteStream
    /// and historyStream, adding the order book on top.
    /// </summary>
    public class TradeServerEmulator : ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream,
        IMessageListener, ICaller, IDisposable
    {
        private string vendorName;
        public static readonly string EMULATOR_NAME = "EMULATOR";
        public static readonly string TESTER_NAME = "TESTER";
        private static string rootNodeName = "ServerProperties";
        /// <summary>
        /// Key under which OnUserReload stores the default account properties; OnUserSettingChanged
        /// skips it, so it is never taken for a user name.
        /// </summary>
        private const string INIT_STR = "__INIT__";
        private static TradeServerEmulator instance = null;
        private static TradeServerEmulator testInstance = null;
        /// <summary>
        /// Accounts by user name. Connect chooses the current account from here by name and exact
        /// password, and Remove deletes an entry together with the account's records.
        /// </summary>
        private Dictionary<string, Account> users;
        private Account currentAccount;
        /// <summary>
        /// Last issued order id. PlaceOrder increments it before use, so the first order gets 1. It
        /// is saved and restored with the tables, so ids keep growing across sessions instead of
        /// colliding with restored orders and positions.
        /// </summary>
        private int orderCounter = 0;
        /// <summary>
        /// Pending orders, keyed by the order id as a string. Each value is the request Hashtable,
        /// with cancelTime and OrderId added by PlaceOrder.
        /// </summary>
        private Hashtable orders;
        private Hashtable deletedOrders;
        /// <summary>
        /// Open positions, keyed by the order id as an int, not a string. Code that searches both
        /// this table and orders converts the key to match each one.
        /// </summary>
        private Hashtable positions;
        private Hashtable closedPositions;
        private Statistic statistic = null;
        private Balance balance = null;
        private Formal formal = null;
        /// <summary>
        /// Per symbol, a List of QuoteMessage with the newest at index 0. Only Clear resets it.
        /// </summary>
        private Hashtable quotes;
        /// <summary>
        /// While true, newMessage still stores and forwards quotes but skips order and position
        /// matching. It is read and written only under lock(this).
        /// </summary>
        private bool blocked = false;
        private IQuoteStream quoteStream;
        /// <summary>
        /// Maps a plain symbol to the vendor-qualified names it was built from. Init fills it and
        /// SeachInstrument reads it.
        /// </summary>
        private Dictionary<string, List<string>> vendorSymbols;
        private IHistoryStream historyStream;
        private string failReason = Resources.getResource("connect.connection.ok");
        private bool connected = false;
        private event ConnectStateDelegate onConnect;
        private byte role = 0;
        private string pin = "0";
        private string sessionId = "0";
        private string[] symbols;
        private string user = TestApplication.DemoUser;
        private string address = "localhost";
        private bool useSSL = false;
        /// <summary>
        /// Instrument messages by name. GetMultiplier reads their LotSize, so while this is null
        /// every multiplier is 1.
        /// </summary>
        private Hashtable instruments = null;
        private event ConnectStateDelegate onDisconnect;
        private int mode;
        private int timeOut = 50000;
        private bool enableReconnect = true;
        /// <summary>
        /// Listeners that receive every outgoing protocol message, through SendMessageToVendor.
        /// </summary>
        private List<IMessageListener> listeners = new List<IMessageListener>();
        private string usersCategory = "Users";
        private bool isBeingDestroyed = false;

        /// <summary>
        /// True once Dispose has begun; the history loader then stops calling back.
        /// </summary>
        internal bool IsBeingDestroyed
        {
            get { return isBeingDestroyed; }
        }

        /// <summary>
        /// Resets trading tables, quote history, the balance log and the formal log. The statistic
        /// object survives a reset and is only told that the balance changed, so its account
        /// binding stays. On the first call it is created for the current account, which is still
        /// null when the constructor makes that call.
        /// </summary>
        protected void Clear()
        {
            orders = new Hashtable();
            deletedOrders = new Hashtable();
            positions = new Hashtable();
            closedPositions = new Hashtable();
            quotes = new Hashtable();
            balance = new Balance();
            if (statistic == null)
            {
                statistic = new Statistic(currentAccount);
            }
            else
            {
                statistic.BalanceChanged();
            }
            statistic.BalanceChanged();
            formal = new Formal();
        }

        /// <summary>
        /// Creates the Emulator
        /// </summary>
        protected TradeServerEmulator()
        {
            orderCounter = 0;
            // Clear creates every table that the matching and reporting code reads, so none of
            // them is null from construction on.
            Clear();
            users = new Dictionary<string, Account>();
        }

        /// <summary>
        /// Verifies if this login name is same as the TESTER Name
        /// </summary>
        internal bool IsTesterConnection()
        {
            return vendorName == TESTER_NAME;
        }

        /// <summary>
        /// Gets the connection name
        /// </summary>
        public string VendorName
        {
            get { return vendorName; }
        }

        /// <summary>
        /// Loads the emulator configuration
        /// </summary>
        public void Load()
        {
            // Reads the saved ServerProperties element, wraps each child as a DynProperty and
            // hands the list to callBack, which restores users and tables. With no file, the fresh
            // state from the constructor is kept.
            string fileName = FilesHelper.defDir + "\\" + XmlSaverLoader.FileNameTSE;
            if (!File.Exists(fileName))
            {
                return;
            }
            ArrayList tmp = new ArrayList();
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            // XmlNodeList returns null for an index past its end, so a file without this element
            // leaves state untouched rather than throwing.
            XmlNode nd = doc.GetElementsByTagName(rootNodeName)[0];
            if (nd != null)
            {
                foreach (XmlNode properties in nd.ChildNodes)
                {
                    tmp.Add(new DynProperty(properties));
                }
                callBack(tmp);
            }
        }

        /// <summary>
        /// Saves teh emulator properties
        /// </summary>
        public void Save()
        {
            // The tester never writes the file, so test runs leave the saved emulator state as it
            // was.
            if (!IsTesterConnection())
            {
                XmlDocument doc = new XmlDocument();
                // A fresh document is built on every call, so the file holds only the current
                // Properties under prottrader/ServerProperties, the element name Load searches
                // for.
                doc.LoadXml("<?xml version=\"1.0\"?><!-- \"ProTrader configuration file\" --><prottrader xmlns=\"ProTrader\" />");
                XmlNode root = doc.GetElementsByTagName("prottrader")[0];
                root = root.AppendChild(doc.CreateElement("ServerProperties"));
                ArrayList list = Properties;
                foreach (DynProperty dynProperty in list)
                {
                    if (dynProperty != null)
                    {
                        root.AppendChild(doc.ImportNode(dynProperty.ToXml(), true));
                    }
                }
                doc.Save(FilesHelper.defDir + "\\" + XmlSaverLoader.FileNameTSE);
            }
        }

        /// <summary>
        /// Gets the connection object
        /// </summary>
        public static TradeServerEmulator Instance
        {
            get
            {
                // Created lazily on first access. History comes from the offline processor reading
                // the directory configured below, and quotes come from a TradeProcessor.
                // BeforeInit is hooked so that settings saves carry the current users. Load runs
                // last, so restored state lands on a fully wired instance.
                if (instance == null)
                {
                    instance = new TradeServerEmulator();
                    instance.vendorName = EMULATOR_NAME;
                    instance.historyStream = new GARRIVIKHistoryOfflineProcessor(instance);
                    // History is read from where the terminal saves it (BaseApplication.SaveQuoteCash).
                    instance.historyStream.SetParameters(new Hashtable { { "offlineDir", Utils.DefaultAppOfflineDir } });
                    instance.quoteStream = new TradeProcessor();
                    XmlSaverLoader.BeforeInit += instance.BeforeInit;
                    instance.Load();
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the test emulator object
        /// </summary>
        public static TradeServerEmulator TestInstance
        {
            get
            {
                if (testInstance == null)
                {
                    testInstance = new TradeServerEmulator();
                    testInstance.vendorName = TESTER_NAME;
                    // One TestProcessor serves as both quote and history stream, so here
                    // quoteStream == historyStream. That is why forwarding code elsewhere checks
                    // that the two differ before calling historyStream: otherwise the same object
                    // would be called twice.
                    TestProcessor procesor = new TestProcessor();
                    testInstance.historyStream = procesor;
                    testInstance.quoteStream = procesor;
                }
                return testInstance;
            }
        }

        /// <summary>
        /// Binary-formats obj into memory and returns the bytes as Base64, the form stored in the
        /// hidden string DynProperties. Example: Object2XML(orderCounter) formats a boxed int,
        /// which XML2Object later unboxes as an int in callBack.
        /// </summary>
        private string Object2XML(object obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, obj);
            byte[] matches = new byte[memoryStream.Length];
            memoryStream.Position = 0;
            memoryStream.Read(matches, 0, (int)memoryStream.Length);
            return Convert.ToBase64String(matches);
        }

        /// <summary>
        /// Reverses Object2XML: it decodes the Base64 and deserializes through StateBinder. The
        /// binder throws SerializationException for any type it refuses, and callBack catches that
        /// and keeps the field's earlier value. Malformed Base64 throws FormatException from
        /// Convert, which callBack does not catch.
        /// </summary>
        private object XML2Object(string xml)
        {
            byte[] matches = Convert.FromBase64String(xml);
            MemoryStream mminstream = new MemoryStream();
            mminstream.Write(matches, 0, matches.Length);
            mminstream.Position = 0;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Binder = new StateBinder();
            return binaryFormatter.Deserialize(mminstream);
        }

        /// <summary>
        /// Lets the saved state bring back only what Object2XML writes: the emulator's own types, tables,
        /// lists and arrays of them, and plain values; any other type is refused.
        /// </summary>
        private class StateBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the type from its name and assembly. A name that does not resolve is
                // refused the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type))
                    throw new SerializationException("Type not allowed in the saved state: " + typeName);
                return type;
            }

            private static bool Allowed(Type type)
            {
                // Arrays and List<T> are judged by their element type. Any other generic type is
                // refused, because List<> is the only generic definition accepted. Example: int[]
                // passes because int is primitive, while a Dictionary of strings fails at this
                // line.
                if (type.IsArray)
                    return Allowed(type.GetElementType());
                if (type.IsGenericType)
                    return type.GetGenericTypeDefinition() == typeof(List<>) && Allowed(type.GetGenericArguments()[0]);
                return type.Assembly == typeof(TradeServerEmulator).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string)
                    || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Hashtable) || type == typeof(ArrayList);
            }
        }

        /// <summary>
        /// Closes the connection
        /// </summary>
        public void Dispose()
        {
            isBeingDestroyed = true;
            // Disconnect logs the quit, saves state and detaches from the quote stream. It
            // therefore runs before the streams are shut down and nulled below.
            if (Connected)
            {
                Disconnect();
            }
            if (quoteStream != null)
            {
                quoteStream.Disconnect();
            }
            quoteStream = null;
            if (historyStream != null)
            {
                historyStream.Disconnect();
            }
            historyStream = null;
            // Clearing the matching static field lets the next Instance or TestInstance access
            // build a new emulator rather than return this disposed one.
            if (IsTesterConnection())
            {
                testInstance = null;
            }
            else
            {
                instance = null;
            }
        }

        /// <summary>
        /// Gets the user hashtable
        /// </summary>
        internal Dictionary<string, Account> GetUsers()
        {
            return users;
        }

        /// <summary>
        /// Call back on user reload
        /// </summary>
        internal Hashtable OnUserReload()
        {
            // Builds the value of the Users property: one entry per user name holding its
            // properties, plus INIT_STR holding the defaults for new users. OnUserSettingChanged
            // reads the same shape back.
            Hashtable hashtable = new Hashtable();
            hashtable[INIT_STR] = Account.GetDefaultProperties();
            foreach (Account value in GetUsers().Values)
            {
                hashtable[value.getUserName()] = value.Properties;
            }
            return hashtable;
        }

        /// <summary>
        /// Reacts on user setting changed
        /// </summary>
        internal void OnUserSettingChanged(Hashtable h)
        {
            // Applies an edited Users table. Known names get their properties updated; an unknown
            // name gets a new Account built with this emulator, which then takes the properties.
            // Afterwards, users whose names are missing from h are removed together with their
            // orders and positions.
            Account account;
            foreach (string tmp in h.Keys)
            {
                if (tmp != INIT_STR)
                {
                    if (users.ContainsKey(tmp))
                    {
                        users[tmp].callBack((ArrayList)h[tmp]);
                    }
                    else
                    {
                        account = new Account(tmp, this);
                        account.callBack((ArrayList)h[tmp]);
                    }
                }
            }
            // The keys are copied first because Remove deletes from the users dictionary, and a
            // dictionary must not change while it is enumerated.
            ArrayList userNames = new ArrayList(GetUsers().Keys);
            foreach (string userName in userNames)
            {
                if (!h.ContainsKey(userName))
                {
                    Remove(users[userName]);
                }
            }
        }

        /// <summary>
        /// Gets the current account
        /// </summary>
        private Account CurrentAccount
        {
            get { return currentAccount; }
            set
            {
                // Rebinding statistic keeps trade records attached to the account now trading.
                // Assigning through this property, not the field, keeps the two in step.
                currentAccount = value;
                if (statistic != null)
                {
                    statistic.AssignAccount(value);
                }
            }
        }

        /// <summary>
        /// Removes the records of the account
        /// </summary>
        private void RemoveForAccount(Hashtable table, string login)
        {
            // Records match when their pAcc value, as text, equals the login. Entries that are not
            // Hashtables or have no pAcc are kept. The keys are copied before the loop because
            // table.Remove runs inside it.
            ArrayList keys = new ArrayList(table.Keys);
            foreach (object key in keys)
            {
                Hashtable record = table[key] as Hashtable;
                if (record != null && record.ContainsKey("pAcc") && record["pAcc"].ToString() == login)
                {
                    table.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes the connection account
        /// </summary>
        private void Remove(Account a)
        {
            // An account not in users is ignored. Otherwise its pending, cancelled, open and
            // closed records and its reports are dropped, and the removal is logged to the formal
            // report before the dictionary entry goes.
            if (!GetUsers().ContainsValue(a))
            {
                return;
            }
            RemoveForAccount(positions, a.getLogin());
            RemoveForAccount(orders, a.getLogin());
            RemoveForAccount(closedPositions, a.getLogin());
            RemoveForAccount(deletedOrders, a.getLogin());
            Reports.BaseReport.Remove(a.getUserName());
            formal.Add(a.getUserName(), "", "User profile \"" + a.getUserName() + "\" removed from the server");
            foreach (string key in GetUsers().Keys)
            {
                // The break ends enumeration right after the removal; moving on would enumerate a
                // dictionary that changed during the loop, and that throws.
                if (GetUsers()[key] == a)
                {
                    GetUsers().Remove(key);
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the balance
        /// </summary>
        internal Balance Balance
        {
            get { return balance; }
        }

        /// <summary>
        /// Gets the formal log
        /// </summary>
        internal Formal Formal
        {
            get { return formal; }
        }

        /// <summary>
        /// Sends the balance and formal report contents as property messages. Connect calls this so
        /// the client starts with both reports filled.
        /// </summary>
        private void GetBalanceParams()
        {
            SendTransfer("_REPORTKEY_reportBalanceReport", balance.GetReport());
            SendTransfer("_REPORTKEY_reportFormalDialogReport", formal.GetReport());
        }

        /// <summary>
        /// Returns the symbol's lot size from instruments, or 1 when the table is null or lacks the
        /// symbol. Example: a LotSize of 100000 turns a price move of 0.0010 on volume 1 into 100
        /// in ComputeProfit.
        /// </summary>
        private int GetMultiplier(string symbol)
        {
            if (instruments != null && instruments.ContainsKey(symbol))
            {
                return ((InstrumentMessage)instruments[symbol]).LotSize;
            }
            return 1;
        }

        /// <summary>
        /// Quote data processor
        /// </summary>
        public void newMessage(Message message)
        {
            // Each incoming message is counted as received. A quote is then stored at the head of
            // its symbol's list, matched against orders and positions unless transfer is blocked,
            // and forwarded to listeners even while blocked. Messages other than QuoteMessage are
            // only counted.
            CallOnMessageSndRcv(MessageType.QUOTE_RX);
            QuoteMessage msg = message as QuoteMessage;
            if (msg != null)
            {
                if (!quotes.ContainsKey(msg.Symbol))
                {
                    quotes[msg.Symbol] = new List<QuoteMessage>();
                }
                ((List<QuoteMessage>)quotes[msg.Symbol]).Insert(0, msg);
                if (!IsBlocked())
                {
                    ProccessOrdersOnQuote(msg.Symbol);
                    ProccessPositionsOnQuote(msg.Symbol);
                    AddEvent();
                }
                SendMessageToVendor(message);
            }
        }

        /// <summary>
        /// Returns the newest quote for the symbol, or null when none has arrived. A list is only
        /// created together with its first quote, so index 0 exists whenever the key does.
        /// </summary>
        private QuoteMessage GetLastQuote(string symbol)
        {
            if (!quotes.ContainsKey(symbol))
            {
                return null;
            }
            return ((List<QuoteMessage>)quotes[symbol])[0];
        }

        private bool IsBlocked()
        {
            bool result;
            // Reads the flag under the same lock that BlockDataTransfer writes it with, so the
            // quote thread sees a value set by a request thread.
            lock (this)
            {
                result = blocked;
            }
            return result;
        }

        private void BlockDataTransfer(bool value)
        {
            lock (this)
            {
                blocked = value;
            }
        }

        /// <summary>
        /// Quotes data processing
        /// </summary>
        private void ProccessOrdersOnQuote(string symbol)
        {
            // Matches every order on the symbol against its newest quote. The keys are copied to
            // an array because orders are removed during the loop. An order past its cancelTime is
            // cancelled before its trigger check.
            object[] array = new object[orders.Count];
            orders.Keys.CopyTo(array, 0);
            bool executed = false;
            QuoteMessage quoteMessage = GetLastQuote(symbol);
            if (quoteMessage != null)
            {
                foreach (object obj in array)
                {
                    Hashtable hashtable = (Hashtable)orders[obj];
                    string orderSymbol = (string)hashtable["bstrSymbol"];
                    if (!(orderSymbol != symbol))
                    {
                        if ((DateTime)hashtable["cancelTime"] < DateTime.Now)
                        {
                            CancelOrder(obj, hashtable);
                        }
                        int orderType = (int)hashtable["lOrdType"];
                        bool isBuy = (int)hashtable["lBuySell"] == Const.VALUE_BUY;
                        bool triggered = false;
                        switch (orderType)
                        {
                            case Const.VALUE_LIMIT:
                            case Const.VALUE_LIMIT_STOPMKT:
                                {
                                    double limitPrice = (double)hashtable["dPrice"];
                                    hashtable["condition"] = "limit " + limitPrice;
                                    // A buy limit fills when the ask drops below the limit, and a
                                    // sell limit when the bid rises above it. Example: a buy limit
                                    // at 1.1000 triggers at an ask of 1.0995 but not at 1.1000,
                                    // because the comparison is strict.
                                    triggered = ((isBuy && quoteMessage.cAsk < limitPrice) || (!isBuy && quoteMessage.cBid > limitPrice));
                                    break;
                                }
                            case Const.VALUE_MARKET:
                                triggered = true;
                                break;
                            default:
                                switch (orderType)
                                {
                                    case Const.VALUE_STOP_LIMIT:
                                        _ = (double)hashtable["dPrice"];
                                        break;
                                    case Const.VALUE_STOP_TRAIL:
                                    case Const.VALUE_STOP:
                                    case Const.VALUE_STOP_MARKET:
                                        {
                                            double stopPrice = (double)hashtable["dPrice"];
                                            hashtable["condition"] = "stop " + stopPrice;
                                            hashtable["Event"] = "Delayed order Stop created";
                                            // Stops trigger in the opposite direction. A buy stop
                                            // at 1.2000 fires once the ask exceeds 1.2000; a sell
                                            // stop fires once the bid falls below its price.
                                            triggered = ((isBuy && quoteMessage.cAsk > stopPrice) || (!isBuy && quoteMessage.cBid < stopPrice));
                                            break;
                                        }
                                    case Const.VALUE_SLTP_LIMIT:
                                    case Const.VALUE_SLTP_STOP:
                                        {
                                            // An SL or TP order is never executed. It is folded
                                            // into the order or position it is bound to, as a
                                            // distance, and then removed. Example: a bound price
                                            // of 1.2000 and an SL price of 1.1950 store slPrice
                                            // 0.0050. The bound id is looked up as a string in
                                            // orders and as an int in positions, matching how each
                                            // table is keyed.
                                            if (hashtable.ContainsKey("bstrBoundTo") && hashtable["bstrBoundTo"] != null)
                                            {
                                                int key = int.Parse(hashtable["bstrBoundTo"].ToString());
                                                Hashtable boundTable = null;
                                                if (orders.ContainsKey(key.ToString()))
                                                {
                                                    boundTable = (Hashtable)orders[key.ToString()];
                                                }
                                                else if (positions.ContainsKey(key))
                                                {
                                                    boundTable = (Hashtable)positions[key];
                                                }
                                                if (boundTable != null)
                                                {
                                                    double boundPrice = (double)boundTable["dPrice"];
                                                    string priceKey = orderType == Const.VALUE_SLTP_STOP ? "slPrice" : "tpPrice";
                                                    boundTable[priceKey] = Math.Abs(boundPrice - (double)hashtable["dPrice"]);
                                                }
                                            }
                                            orders.Remove(obj);
                                            break;
                                        }
                                }
                                break;
                        }
                        // Execution needs a trigger, a quote of nonzero size and a nonzero
                        // lVolume. The executed order becomes a position under the same id.
                        // Removal and the executed flag sit in finally, so the order leaves the
                        // book even if OpenPosition throws.
                        if (triggered && quoteMessage.cSize != 0 && double.Parse(hashtable["lVolume"].ToString()) != 0.0)
                        {
                            try
                            {
                                SendMessage(Message.CODE_ORDER_EXECUTE, hashtable);
                                OpenPosition(hashtable, int.Parse(obj.ToString()));
                            }
                            finally
                            {
                                orders.Remove(obj);
                                executed = true;
                            }
                        }
                    }
                }
                // Floating balance and the balance report are refreshed once after the loop, not
                // once per execution.
                if (executed)
                {
                    AddEvent();
                    OnVendorMessage(AddBalanceInfo(null));
                }
            }
        }

        /// <summary>
        /// Quote data processor
        /// </summary>
        private void ProccessPositionsOnQuote(string symbol)
        {
            // Closes positions on the symbol whose stop loss or take profit, stored as distances
            // from dPrice, has been crossed; a zero distance disables that check. Example: a buy
            // at dPrice 1.2000 with slPrice 0.0050 closes when the ask falls below 1.1950, and
            // with tpPrice 0.0100 when the ask rises above 1.2100. Take profit is checked only if
            // stop loss did not fire.
            object[] array = new object[positions.Count];
            positions.Keys.CopyTo(array, 0);
            QuoteMessage quoteMessage = GetLastQuote(symbol);
            if (quoteMessage != null)
            {
                foreach (object key in array)
                {
                    Hashtable hashtable = (Hashtable)positions[key];
                    string positionSymbol = (string)hashtable["bstrSymbol"];
                    if (!(positionSymbol != symbol))
                    {
                        _ = (int)hashtable["lOrdType"];
                        bool isBuy = (int)hashtable["lBuySell"] == Const.VALUE_BUY;
                        double stopLoss = (double)hashtable["slPrice"];
                        double takeProfit = (double)hashtable["tpPrice"];
                        double orderPrice = (double)hashtable["dPrice"];
                        bool shouldClose = false;
                        if (stopLoss > 0.0)
                        {
                            shouldClose = ((isBuy && quoteMessage.cAsk < orderPrice - stopLoss) || (!isBuy && quoteMessage.cBid > orderPrice + stopLoss));
                        }
                        if (takeProfit > 0.0 && !shouldClose)
                        {
                            shouldClose = ((isBuy && quoteMessage.cAsk > orderPrice + takeProfit) || (!isBuy && quoteMessage.cBid < orderPrice - takeProfit));
                        }
                        if (shouldClose)
                        {
                            ClosePosition(hashtable, key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates the floating balance and closes all positions at the loss level
        /// </summary>
        private bool AddEvent()
        {
            // Recomputes floating balance as cash plus each open position's profit after
            // commission. An exception while summing is swallowed, and the check below uses the
            // sum reached so far. When floating balance is at or under the given percent of the
            // deposit, every position closes. Example: a deposit of 10000 with a maximum loss
            // level of 30 gives a limit of 3000.
            currentAccount.setLive(currentAccount.getCash());
            try
            {
                foreach (Hashtable hashtable in positions.Values)
                {
                    currentAccount.setLive(currentAccount.getLive() + ComputeEventTotalLoss(hashtable));
                }
            }
            catch
            {
            }
            bool result;
            if (currentAccount.getLive() <= currentAccount.getDeposit() / 100.0 * currentAccount.getMaximumLossLevel())
            {
                CloseAllPositions();
                result = true;
            }
            else
            {
                result = (currentAccount.getCash() != currentAccount.getLive());
            }
            return result;
        }

        private double ComputeEventTotalLoss(Hashtable position)
        {
            return ComputeProfit(position, EventParams.All);
        }

        /// <summary>
        /// parts is a bit set: bit 1 adds the price gain, and bit 2 subtracts commission, either
        /// fixed per position or per unit of volume. Buys are valued at the bid and sells at the
        /// ask. Example: a buy opened at 1.1000 with the bid at 1.1050, volume 2 and multiplier 100
        /// gives 1.0; a per-unit commission of 0.25 then subtracts 0.5. With no quote the result is
        /// 0.
        /// </summary>
        private double ComputeProfit(Hashtable position, EventParams parts)
        {
            double profit = 0.0;
            string symbol = (string)position["bstrSymbol"];
            QuoteMessage lastQuote = GetLastQuote(symbol);
            if (lastQuote != null)
            {
                double openPrice = (double)position["OrderOpenPrice"];
                bool isBuy = (int)position["lBuySell"] == Const.VALUE_BUY;
                double currentPrice = isBuy ? lastQuote.cBid : lastQuote.cAsk;
                // The direct cast needs lVolume to be stored as a boxed double here, unlike
                // OpenPosition, which parses it from text.
                double volume = (double)position["lVolume"];
                if (((byte)parts & 1) == 1)
                {
                    profit += ((isBuy ? (currentPrice - openPrice) : (openPrice - currentPrice)) * volume * GetMultiplier(symbol));
                }
                if (((byte)parts & 2) == 2)
                {
                    profit -= (currentAccount.isFixedCommission() ? currentAccount.getCommission() : (currentAccount.getCommission() * volume));
                }
            }
            return profit;
        }

        /// <summary>
        /// Opens a position from an executed order's table at the newest quote: buys at the ask,
        /// sells and short sells at the bid. The same table becomes the position record, keyed by
        /// the int id, and positions.Add throws if that id is already open. After the open message,
        /// description fields are added and sent as a positionchange vendor message.
        /// </summary>
        private void OpenPosition(Hashtable paramsTable, int Id)
        {
            string description = "";
            double volume = double.Parse(paramsTable["lVolume"].ToString());
            string symbol = paramsTable["bstrSymbol"].ToString();
            paramsTable["OrderSymbol"] = symbol;
            QuoteMessage lastQuote = GetLastQuote(symbol);
            // Relies on a quote being present; the caller runs only after finding a quote for this
            // symbol.
            if (lastQuote.cSize == 0 || volume == 0.0)
            {
                return;
            }
            double openPrice = 0.0;
            switch ((int)paramsTable["lBuySell"])
            {
                case Const.VALUE_BUY:
                    description = "buy";
                    openPrice = lastQuote.cAsk;
                    break;
                case Const.VALUE_SELL:
                    description = "sell";
                    openPrice = lastQuote.cBid;
                    break;
                case Const.VALUE_SELLSHT:
                    description = "sellshort";
                    openPrice = lastQuote.cBid;
                    break;
            }
            volume *= GetMultiplier(symbol);
            paramsTable["OrderOpenPrice"] = openPrice;
            paramsTable["OrderOpenTime"] = lastQuote.cTime.Ticks;
            positions.Add(Id, paramsTable);
            SendMessage(Message.CODE_OPENPOSITION, paramsTable);
            double profit = ComputeEventTotalLoss(paramsTable);
            paramsTable["description"] = description;
            paramsTable["descrid"] = Id.ToString();
            paramsTable["descrprice"] = string.Format("{0:F5}", openPrice);
            paramsTable["startprice"] = null;
            // endprice shows the floating balance plus this position's freshly computed profit
            // after commission.
            paramsTable["endprice"] = string.Format("{0:F5}", currentAccount.getLive() + profit);
            paramsTable["descrtime"] = new DateTime((long)paramsTable["OrderOpenTime"]);
            Hashtable hashtable = new Hashtable();
            hashtable["positionchange"] = paramsTable;
            OnVendorMessage(hashtable);
        }

        private string ClosePosition(Hashtable pMessage, object positionId)
        {
            // Closes one position at the newest quote, buys at the bid and sells at the ask, and
            // moves its table to closedPositions. An unknown id returns the id itself. A missing
            // quote returns NoQuotes and a zero-size quote returns VolumeIsNull; in those two
            // cases the position stays open.
            string result = positionId.ToString();
            Hashtable hashtable = (Hashtable)positions[positionId];
            if (hashtable == null)
            {
                return positionId.ToString();
            }
            QuoteMessage lastQuote = GetLastQuote((string)hashtable["bstrSymbol"]);
            if (lastQuote == null)
            {
                return VendorConstants.NoQuotes;
            }
            if (lastQuote.cSize == 0)
            {
                return VendorConstants.VolumeIsNull;
            }
            double closePrice = 0.0;
            int buySell = (int)hashtable["lBuySell"];
            switch (buySell)
            {
                case Const.VALUE_BUY:
                    closePrice = lastQuote.cBid;
                    break;
                case Const.VALUE_SELL:
                case Const.VALUE_SELLSHT:
                    closePrice = lastQuote.cAsk;
                    break;
            }
            hashtable["OrderClosePrice"] = closePrice;
            hashtable["OrderCloseTime"] = lastQuote.cTime.Ticks;
            _ = pMessage["lQuantity"] != null && (double)pMessage["lQuantity"] > -1.0 ? (double)pMessage["lQuantity"] : (double)hashtable["lVolume"];
            closedPositions[positionId] = hashtable;
            positions.Remove(positionId);
            result = positionId.ToString();
            // Cash changes in two steps, trading result and then commission, and each step is
            // logged as its own balance row with the cash after it. Profit can be computed after
            // removal from positions because ComputeProfit reads only the table and the quote.
            double tradingProfit = ComputeProfit(hashtable, EventParams.Used);
            currentAccount.setCash(currentAccount.getCash() + tradingProfit);
            balance.Add(user, "Trading (position " + positionId + ")", tradingProfit, currentAccount.getCash());
            double commission = ComputeProfit(hashtable, EventParams.Commision);
            currentAccount.setCash(currentAccount.getCash() + commission);
            balance.Add(user, "Comission (position " + positionId + ")", commission, currentAccount.getCash());
            double totalProfit = tradingProfit + commission;
            hashtable["OrderProfit"] = totalProfit;
            SendMessage(Message.CODE_CLOSEPOSITION, hashtable);
            SendMessage(Message.CODE_ORDER_HISTORY, hashtable);
            // The statistic records the side, the net result and the floating balance at the time
            // of closing.
            statistic.AddTrade(buySell, totalProfit, currentAccount.getLive());
            hashtable["description"] = "close";
            hashtable["descrid"] = positionId.ToString();
            hashtable["descrprice"] = string.Format("{0:F5}", closePrice);
            hashtable["startprice"] = string.Format("{0:F5}", totalProfit);
            hashtable["endprice"] = string.Format("{0:F5}", currentAccount.getLive());
            hashtable["descrtime"] = new DateTime((long)hashtable["OrderCloseTime"]);
            Hashtable positionChange = new Hashtable();
            positionChange["positionchange"] = hashtable;
            OnVendorMessage(positionChange);
            return result;
        }

        /// <summary>
        /// Close all opened positions and records to the session
        /// </summary>
        private void CloseAllPositions()
        {
            // Closes every open position, whatever its account, with an empty request table, then
            // sends one balance update. The keys are copied because each close removes from
            // positions.
            object[] array = new object[positions.Count];
            positions.Keys.CopyTo(array, 0);
            foreach (object key in array)
            {
                ClosePosition(new Hashtable(), key);
            }
            OnVendorMessage(AddBalanceInfo(null));
        }

        /// <summary>
        /// Hides order in demo emulator
        /// </summary>
        private string CancelOrder(object orderId)
        {
            // The id is converted to a string to match how orders are keyed. A cancelled order
            // moves to deletedOrders and is reported both as cancelled and in order history;
            // GetEvBasedOnSuccess then finds it there and labels it Removed.
            orderId = orderId.ToString();
            if (orders.ContainsKey(orderId))
            {
                BlockDataTransfer(true);
                deletedOrders[orderId] = orders[orderId];
                orders.Remove(orderId);
                BlockDataTransfer(false);
                SendMessage(Message.CODE_CANCEL_ORDER, deletedOrders[orderId]);
                SendMessage(Message.CODE_ORDER_HISTORY, deletedOrders[orderId]);
                return orderId.ToString();
            }
            return VendorConstants.OrderDoesNotExists;
        }

        /// <summary>
        /// Cancels every order whose pAcc equals the account's text form and, when a symbol is
        /// given, only those on that symbol. Returns the accepted tag if at least one order was
        /// cancelled, and OrderDoesNotExists otherwise or when account is null.
        /// </summary>
        private string CancelOrder(com.bravoro.zendetro.cache.Account account, object symbol)
        {
            if (account == null)
            {
                return VendorConstants.OrderDoesNotExists;
            }
            BlockDataTransfer(true);
            bool flag = false;
            ArrayList array = new ArrayList(orders.Keys);
            foreach (object key in array)
            {
                Hashtable hashtable = (Hashtable)orders[key];
                if (symbol == null)
                {
                    if ((string)hashtable["pAcc"] == account.ToString())
                    {
                        CancelOrder(key);
                        flag = true;
                    }
                }
                else if ((string)hashtable["bstrSymbol"] == (string)symbol && (string)hashtable["pAcc"] == account.ToString())
                {
                    CancelOrder(key);
                    flag = true;
                }
            }
            BlockDataTransfer(false);
            if (!flag)
            {
                return VendorConstants.OrderDoesNotExists;
            }
            return "<accepted/>";
        }

        /// <summary>
        /// place order
        /// </summary>
        /// <returns>order id tag of the order</returns>
        public string PlaceOrder(Hashtable paramsTable)
        {
            // An account object in pAcc is replaced by its text, the form that RemoveForAccount,
            // Connect and CancelOrder compare against. Its number is copied for the outgoing
            // messages that read Account.AcctNumber.
            com.bravoro.zendetro.cache.Account account = paramsTable["pAcc"] as com.bravoro.zendetro.cache.Account;
            if (account != null)
            {
                paramsTable["pAcc"] = account.ToString();
                paramsTable["Account.AcctNumber"] = account.AcctNumber;
            }
            if (IsTesterConnection())
            {
                // The tester trades on a single instrument, so the requested symbol is
                // overwritten.
                paramsTable["bstrSymbol"] = "TEST_INSTRUMENT";
            }
            string symbol = (string)paramsTable["bstrSymbol"];
            // The counter is bumped first, so OrderId, the orders key and the returned tag all
            // carry the new value.
            this.orderCounter++;
            int timeInForce = (int)paramsTable["lTif"];
            DateTime cancelTime = DateTime.Now;
            // cancelTime follows lTif. Example: a DAY order placed at 17:30 expires at 16:00 the
            // next day; placed at 09:00, it expires at 16:00 the same day. DAYPLUS uses 20:00 the
            // same way. IOC gets 1 ms and DAYNB 4 minutes. GTC and GTX never expire. Any other
            // value keeps the current time, so the next quote finds the order expired.
            switch (timeInForce)
            {
                case Const.VALUE_GTC:
                    cancelTime = DateTime.MaxValue;
                    break;
                case Const.VALUE_DAYPLUS:
                    cancelTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 20, 0, 0, 0);
                    if (DateTime.Now.Hour >= 20)
                    {
                        cancelTime = cancelTime.AddDays(1.0);
                    }
                    break;
                case Const.VALUE_IOC:
                    cancelTime = cancelTime.AddMilliseconds(1.0);
                    break;
                case Const.VALUE_DAY:
                    cancelTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 16, 0, 0, 0);
                    if (DateTime.Now.Hour >= 16)
                    {
                        cancelTime = cancelTime.AddDays(1.0);
                    }
                    break;
                case Const.VALUE_GTX:
                    cancelTime = DateTime.MaxValue;
                    break;
                case Const.VALUE_DAYNB:
                    cancelTime = cancelTime.AddMinutes(4.0);
                    break;
            }
            paramsTable["cancelTime"] = cancelTime;
            paramsTable["OrderId"] = orderCounter;
            // Market orders are not announced as open orders. The matching call below fills them
            // at once if the symbol already has a quote of nonzero size.
            if ((int)paramsTable["lOrdType"] != Const.VALUE_MARKET)
            {
                SendMessage(Message.CODE_OPENORDER, paramsTable);
            }
            // Matching runs at once against the existing newest quote, so a marketable order
            // executes inside this call. While blocked, a quote arriving on another thread is
            // stored but does not run matching.
            BlockDataTransfer(true);
            orders[orderCounter.ToString()] = paramsTable;
            ProccessOrdersOnQuote(symbol);
            SendMessage(Message.CODE_ORDER_HISTORY, paramsTable);
            BlockDataTransfer(false);
            return "<order-id>" + orderCounter.ToString() + "</order-id>";
        }

        /// <summary>
        /// Cancel order
        /// </summary>
        public string CancelOrder(object orderId, Hashtable parameters)
        {
            // With an id, cancels that one order. Without one, cancels by the account and optional
            // symbol given in parameters.
            if (orderId != null)
            {
                return CancelOrder(orderId);
            }
            com.bravoro.zendetro.cache.Account account = parameters["account"] as com.bravoro.zendetro.cache.Account;
            object symbol = parameters["symbol"];
            if (IsTesterConnection())
            {
                symbol = "TEST_INSTRUMENT";
            }
            return CancelOrder(account, symbol);
        }

        /// <summary>
        /// Replase demo order
        /// </summary>
        public string ReplaceOrder(object orderId, Hashtable parameters)
        {
            // Edits a pending order or an open position found by id, first as a string in orders,
            // then as an int in positions. The new quantity, price, time in force and binding
            // replace the old ones, while cancelTime keeps the value set at placing. The record is
            // then announced as an open order and matching reruns for its symbol.
            orderId = orderId.ToString();
            Hashtable hashtable = null;
            BlockDataTransfer(true);
            if (orders.ContainsKey(orderId))
            {
                hashtable = (Hashtable)orders[orderId];
            }
            else if (int.TryParse(orderId.ToString(), out int posId) && positions.ContainsKey(posId))
            {
                hashtable = (Hashtable)positions[posId];
            }
            if (hashtable != null)
            {
                hashtable["lVolume"] = hashtable["lQuantity"] = parameters["lQuantity"];
                hashtable["dPrice"] = parameters["dPrice"];
                hashtable["lTif"] = parameters["lTif"];
                hashtable["bstrBoundTo"] = parameters["bstrBoundTo"];
                SendMessage(Message.CODE_OPENORDER, hashtable);
                ProccessOrdersOnQuote(hashtable["bstrSymbol"].ToString());
            }
            BlockDataTransfer(false);
            if (hashtable != null)
            {
                return orderId.ToString();
            }
            return VendorConstants.OrderDoesNotExists;
        }

        /// <summary>
        /// Close demo position
        /// </summary>
        public string ClosePosition(Hashtable parameters)
        {
            // With posId, closes that position. Otherwise closes each position whose symbol and
            // account match, reading either key spelling for each. On the matching path the result
            // is the accepted tag or PositionNotOpened.
            string result = VendorConstants.PositionNotOpened;
            if (parameters == null)
            {
                return result;
            }
            BlockDataTransfer(true);
            if (parameters.ContainsKey("posId"))
            {
                int positionId = int.Parse(parameters["posId"].ToString());
                if (positions.ContainsKey(positionId))
                {
                    result = ClosePosition((Hashtable)positions[positionId], positionId);
                }
            }
            else
            {
                if (IsTesterConnection())
                {
                    parameters["bstrSymbol"] = parameters["symbol"] = "TEST_INSTRUMENT";
                }
                bool closed = false;
                object[] array = new object[positions.Count];
                positions.Keys.CopyTo(array, 0);
                string symbol = parameters["symbol"] != null ? parameters["symbol"].ToString() : parameters["bstrSymbol"].ToString();
                string account = parameters["account"] != null ? parameters["account"].ToString() : parameters["pAcc"].ToString();
                foreach (object key in array)
                {
                    if (symbol == ((Hashtable)positions[key])["bstrSymbol"].ToString() && account == ((Hashtable)positions[key])["pAcc"].ToString())
                    {
                        result = ClosePosition(parameters, key);
                        // A result ending in an underscore, such as NoQuotes or VolumeIsNull,
                        // counts as not closed.
                        closed = !result.EndsWith("_");
                    }
                }
                result = (closed ? "<accepted/>" : VendorConstants.PositionNotOpened);
            }
            BlockDataTransfer(false);
            return result;
        }

        /// <summary>
        /// Returns the report
        /// </summary>
        public XmlDocument GetReport(Hashtable paramsTable)
        {
            // Without a reporttype the result is null, which BeginGetReport reports as failure and
            // does not pass to its callback.
            XmlDocument xmlDocument = null;
            if (paramsTable.ContainsKey("reporttype"))
            {
                int id = Convert.ToInt32(paramsTable["reporttype"]);
                // A trader's report for all users (userid -1) holds the trader's own rows.
                if (Convert.ToString(paramsTable["userid"]) == "-1")
                    paramsTable["user"] = user;
                xmlDocument = VeldeVo.Emulator.Reports.BaseReport.Create(id, paramsTable);
            }
            return xmlDocument;
        }

        /// <summary>
        /// Sends place order request
        /// </summary>
        public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            // Runs synchronously: the callback receives the result before this returns. A result
            // ending in an underscore counts as failure; the order-id and accepted tags never end
            // that way.
            string result = PlaceOrder(paramsTable);
            if (callBack != null)
            {
                callBack(result);
            }
            return !result.EndsWith("_");
        }

        /// <summary>
        /// Deletes order
        /// </summary>
        public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            string result = CancelOrder(orderId, parameters);
            if (callBack != null)
            {
                callBack(result);
            }
            return !result.EndsWith("_");
        }

        /// <summary>
        /// Updates order
        /// </summary>
        public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            string result = ReplaceOrder(orderId, parameters);
            if (callBack != null)
            {
                callBack(result);
            }
            return !result.EndsWith("_");
        }

        /// <summary>
        /// Closes position
        /// </summary>
        public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            string result = ClosePosition(parameters);
            if (callBack != null)
            {
                callBack(result);
            }
            return !result.EndsWith("_");
        }

        /// <summary>
        /// Sends report request
        /// </summary>
        /// <param name="paramsTable">Report parameters</param>
        /// <param name="callBack">Callback</param>
        /// <returns>False if faults</returns>
        public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
        {
            XmlDocument xmlDocument = GetReport(paramsTable);
            if (callBack != null && xmlDocument != null)
            {
                callBack(paramsTable, xmlDocument);
            }
            return xmlDocument != null;
        }

        /// <summary>
        /// Accepts Broker Dialog
        /// </summary>
        public void Submit(BrokerDialogEntry dialog)
        {
        }

        /// <summary>
        /// Reject Broker Dialog
        /// </summary>
        public void Refuse(BrokerDialogEntry dialog)
        {
        }

        /// <summary>
        /// Subscribe to Emitreceives quotes
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            // Subscriptions pass straight to the quote stream. The quotes it delivers come back
            // through newMessage once Connect has added this emulator as a listener.
            quoteStream.BeginSubscribe(symbol, callBack, services);
        }

        /// <summary>
        /// Subscribe to receive quote for symbols
        /// </summary>
        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            quoteStream.BeginSubscribeGroup(symbols, callBack, services);
        }

        /// <summary>
        /// Unsubscribe symbol for Emiter tick processing
        /// </summary>
        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            quoteStream.BeginUnsubscribe(symbol, callBack, services);
        }

        /// <summary>
        /// Sends subscription request
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            return quoteStream.Subscribe(symbol, services);
        }

        /// <summary>
        /// Sends subscription request for multi-symbols
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            return quoteStream.SubscribeGroup(symbols, services);
        }

        /// <summary>
        /// Unsubscribes from Emiter tick processing
        /// </summary>
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            quoteStream.UnBeginSubscribeGroup(symbols, callBack, services);
        }

        /// <summary>
        /// Unsubscribe service for multi-symbols
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            return quoteStream.UnSubscribeGroup(symbols, services);
        }

        /// <summary>
        /// Removes symbol from Emiter processing
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            return quoteStream.Unsubscribe(symbol, services);
        }

        /// <summary>
        /// Returns the message for instrument by name
        /// </summary>
        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return quoteStream.GetInstrumentMessage(symbol);
        }

        internal List<string> SeachInstrument(string symbol)
        {
            // Returns the vendor-qualified names that Init recorded for the plain symbol, or an
            // empty list. vendorSymbols is created only by Init, so this needs Init to have run.
            if (!vendorSymbols.ContainsKey(symbol))
            {
                return new List<string>();
            }
            return vendorSymbols[symbol];
        }

        /// <summary>
        /// Loads the saved instruments
        /// </summary>
        private Hashtable Init()
        {
            // Builds the instrument table from the application's offline instrument cache. Each
            // vendor-qualified key loses its vendor part, and the message is renamed, tagged with
            // this emulator's vendor name and keyed by the plain name. When several keys reduce to
            // one plain name, all of them go into vendorSymbols, while the table keeps the last
            // message seen.
            MultiDataCache multiDataCache = ((BaseApplication)BaseApplication.TestApplication).MultiDataCache;
            Hashtable offlineInstrumentMessages = multiDataCache.OfflineInstrumentMessages;
            Hashtable hashtable = new Hashtable();
            vendorSymbols = new Dictionary<string, List<string>>();
            if (offlineInstrumentMessages != null)
            {
                foreach (string vendorSymbol in offlineInstrumentMessages.Keys)
                {
                    InstrumentMessage im = (InstrumentMessage)offlineInstrumentMessages[vendorSymbol];
                    string symbol = MultiDataCache.RemoveVendorName(vendorSymbol);
                    im.Name = symbol;
                    im.VendorName = vendorName;
                    hashtable[symbol] = im;
                    if (!vendorSymbols.ContainsKey(symbol))
                    {
                        vendorSymbols[symbol] = new List<string>();
                    }
                    vendorSymbols[symbol].Add(vendorSymbol);
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Send request to get History
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            return historyStream.BeginGetHistory(symbol, historyType, period, count, from, callBack);
        }

        /// <summary>
        /// Returns the array of History
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, com.bravoro.zendetro.cash.ReloadHistoryParams historyParams)
        {
            return historyStream.GetHistory(symbol, historyType, period, count, from, historyParams);
        }

        public void OnHistoryReload(string symbol, com.bravoro.zendetro.cash.BaseInterval lastInterval)
        {
            // Only a TradeProcessor quote stream is told about the last reloaded interval; the
            // tester's processor is not.
            TradeProcessor tradeProcessor = quoteStream as TradeProcessor;
            if (tradeProcessor != null)
            {
                tradeProcessor.LastHistoryReload(symbol, lastInterval);
            }
        }

        /// <summary>
        /// Changes the current user's password when the old one matches, and saves it
        /// </summary>
        private void ChangePassword(Hashtable pTable)
        {
            // A wrong old password sets resultString and saves nothing. On success, BeforeInit
            // pushes the updated Users property into the active connection's settings, and Save
            // then writes the file, except for the tester.
            if (currentAccount.Password != (string)pTable["oldPassword"])
            {
                pTable["resultString"] = "pwd.wrong_old";
                return;
            }
            currentAccount.Password = (string)pTable["newPassword"];
            BeforeInit(this, EventArgs.Empty);
            Save();
            pTable["resultString"] = "accepted";
        }

        /// <summary>
        /// Called on Check on the Connection
        /// </summary>
        protected virtual void CheckUser(Hashtable pTable)
        {
            // A known user becomes the current account and gets back its account, route and empty
            // list tags. An unknown user leaves resultString null.
            string result = null;
            string userName = pTable.ContainsKey("user") ? pTable["user"].ToString() : "";
            if (GetUsers().ContainsKey(userName))
            {
                CurrentAccount = GetUsers()[userName];
                string accounts = "<accounts>" + currentAccount.getLogin() + "</accounts>";
                string routes = "<routes>DEFAULT</routes>";
                result = accounts + routes + "<instruments></instruments><rules></rules><reports></reports>";
            }
            pTable["resultString"] = result;
        }

        /// <summary>
        /// Sends message to vendor
        /// </summary>
        public void SendMessageToVendor(Hashtable message)
        {
            // Handles commands aimed at the emulator before forwarding the table to the streams.
            // CHECK_USER is answered through VendorMessage and CHANGE_PASSWORD in the table
            // itself, and neither reaches the streams. The other keys are handled in this order:
            // report balance, closeall, tester reset, instrument update. The table then goes to
            // the quote stream and, if different, the history stream.
            string msgId = message.ContainsKey("msgId") ? (string)message["msgId"] : "";
            if (msgId == "CHECK_USER")
            {
                CheckUser(message);
                OnVendorMessage(message);
                return;
            }
            if (msgId == "CHANGE_PASSWORD")
            {
                ChangePassword(message);
                return;
            }
            if (message.ContainsKey("Report"))
            {
                message["Report"] = AddBalanceInfo(message["Report"] as Hashtable);
            }
            if (message.ContainsKey("closeall") && (bool)message["closeall"])
            {
                CloseAllPositions();
            }
            if (message.ContainsKey("tester"))
            {
                // Each test starts from the deposit, so its statistics report its own profit.
                currentAccount.callBack((ArrayList)message["tester"]);
                currentAccount.setCash(currentAccount.getDeposit());
                currentAccount.setLive(currentAccount.getDeposit());
                // Clear runs after the cash reset, so the statistic hears of the new balance while
                // the old trades, quotes and logs are dropped.
                Clear();
            }
            if (message.ContainsKey("UpdateInstrument"))
            {
                UpdateInstrument(message["UpdateInstrument"] as InstrumentMessage);
            }
            if (quoteStream != null)
            {
                quoteStream.SendMessageToVendor(message);
            }
            if (historyStream != null && quoteStream != historyStream)
            {
                historyStream.SendMessageToVendor(message);
            }
        }

        /// <summary>
        /// Adds or replaces the instrument by name, creating the table on first use; a null message
        /// is ignored.
        /// </summary>
        private void UpdateInstrument(InstrumentMessage im)
        {
            if (im == null)
            {
                return;
            }
            if (instruments == null)
            {
                instruments = new Hashtable();
            }
            instruments[im.Name] = im;
        }

        /// <summary>
        /// External sending message to vendor
        /// </summary>
        public event VendorMessageDelegate VendorMessage;

        /// <summary>
        /// Raises VendorMessage with this emulator as sender; with no subscribers nothing happens.
        /// </summary>
        protected void OnVendorMessage(Hashtable message)
        {
            if (this.VendorMessage != null)
            {
                this.VendorMessage(this, message);
            }
        }

        private Hashtable AddBalanceInfo(Hashtable report)
        {
            // Copies the given report, or starts from an empty table, so the caller's table is not
            // changed. It then adds cash, floating balance, deposit and loss level from the
            // current account.
            Hashtable hashtable = (report == null) ? new Hashtable() : new Hashtable(report);
            hashtable["Balance"] = currentAccount.getCash();
            hashtable["FloatingBalance"] = currentAccount.getLive();
            hashtable["Deposit"] = currentAccount.getDeposit();
            hashtable["Maximum loss level"] = currentAccount.getMaximumLossLevel();
            return hashtable;
        }

        /// <summary>
        /// Builds the login parameters hashtable
        /// </summary>
        private Hashtable InitHash()
        {
            // Collects the login values as Connect last stored them, together with the current
            // failReason.
            Hashtable hashtable = new Hashtable();
            hashtable["role"] = 0;
            hashtable["pin"] = pin;
            hashtable["sessionId"] = sessionId;
            hashtable["useSSL"] = useSSL;
            hashtable["user"] = user;
            hashtable["address"] = address;
            hashtable["timeOut"] = timeOut;
            hashtable["failReason"] = failReason;
            return hashtable;
        }

        /// <summary>
        /// Returns the parameters hashtable
        /// </summary>
        public Hashtable GetParameters()
        {
            // Emulator entries go in first, and a stream's parameter is added only under a key not
            // yet present, so the emulator's values win. The history stream is skipped when it is
            // the quote stream.
            Hashtable hashtable = InitHash();
            foreach (DynProperty dynProperty in Properties)
            {
                hashtable.Add(dynProperty.Name, dynProperty);
            }
            if (quoteStream != null)
            {
                Hashtable parameters = quoteStream.GetParameters();
                foreach (object key in parameters.Keys)
                {
                    if (!hashtable.ContainsKey(key))
                    {
                        hashtable[key] = parameters[key];
                    }
                }
            }
            if (historyStream != null && quoteStream != historyStream)
            {
                Hashtable historyParameters = historyStream.GetParameters();
                foreach (object key in historyParameters.Keys)
                {
                    if (!hashtable.ContainsKey(key))
                    {
                        hashtable[key] = historyParameters[key];
                    }
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Sets the parameters hashtable
        /// </summary>
        public void SetParameters(Hashtable value)
        {
            // Only DynProperty values feed callBack, and only when there is at least one. The
            // whole table, DynProperties included, still goes to the streams.
            ArrayList arrayList = new ArrayList();
            foreach (object obj in value.Values)
            {
                if (obj is DynProperty)
                {
                    arrayList.Add(obj);
                }
            }
            if (arrayList.Count > 0)
            {
                callBack(arrayList);
            }
            if (quoteStream != null)
            {
                quoteStream.SetParameters(value);
            }
            if (historyStream != null && quoteStream != historyStream)
            {
                historyStream.SetParameters(value);
            }
        }

        /// <summary>
        /// Return the login parameters for the channel
        /// </summary>
        public Hashtable GetLoginParameters(int mode)
        {
            // Modes 7 and 2 return the full parameters, plus any trade and history keys not yet in
            // them. Mode 1 returns the TradeProcessor's parameters filled up with login values,
            // and mode 4 the history stream's parameters filled up the same way. Any other mode
            // gives null. A tester stream is not a TradeProcessor, so its trade set starts empty.
            Hashtable loginParameters = InitHash();
            Hashtable parameters = GetParameters();
            TradeProcessor tradeProcessor = quoteStream as TradeProcessor;
            Hashtable tradeParameters = tradeProcessor != null ? tradeProcessor.GetParameters() : new Hashtable();
            Hashtable historyParameters = historyStream.GetParameters();
            if (mode == 7 || mode == 2)
            {
                foreach (object key in tradeParameters.Keys)
                {
                    if (!parameters.ContainsKey(key))
                    {
                        parameters[key] = tradeParameters[key];
                    }
                }
                foreach (object key in historyParameters.Keys)
                {
                    if (!parameters.ContainsKey(key))
                    {
                        parameters[key] = historyParameters[key];
                    }
                }
                return parameters;
            }
            if (mode == 1)
            {
                foreach (object key in loginParameters.Keys)
                {
                    if (!tradeParameters.ContainsKey(key))
                    {
                        tradeParameters[key] = loginParameters[key];
                    }
                }
                return tradeParameters;
            }
            if (mode == 4)
            {
                foreach (object key in loginParameters.Keys)
                {
                    if (!historyParameters.ContainsKey(key))
                    {
                        historyParameters[key] = loginParameters[key];
                    }
                }
                return historyParameters;
            }
            return null;
        }

        /// <summary>
        /// Runs before the application saves settings. When the first active connection carries
        /// this emulator's name, its OrdersSettings receive the current Users property and lose
        /// every DynProperty in the Server Parameters group.
        /// </summary>
        private void BeforeInit(object sender, EventArgs e)
        {
            List<Connection> activeConnection = BaseApplication.App.ConnectionList.ActiveConnection;
            if (BaseApplication.App != null && activeConnection.Count > 0 && string.Equals(activeConnection[0].Name, VendorName, StringComparison.OrdinalIgnoreCase))
            {
                Hashtable ordersSettings = BaseApplication.App.ConnectionList.ActiveConnection[0].OrdersSettings;
                DynProperty propertyByName = DynProperty.getPropertyByName(Properties, usersCategory);
                if (ordersSettings != null)
                {
                    ordersSettings[usersCategory] = propertyByName;
                    ArrayList arrayList = new ArrayList(ordersSettings.Keys);
                    foreach (object obj in arrayList)
                    {
                        if (ordersSettings[obj] is DynProperty && ((DynProperty)ordersSettings[obj]).Group == "Server Parameters")
                        {
                            ordersSettings.Remove(obj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the connection state
        /// </summary>
        public bool Connected
        {
            get { return connected; }
            set
            {
                // Handlers run before the field changes, so Connected still reads false inside
                // onConnect and true inside onDisconnect. Setting the same value again fires
                // nothing.
                if (connected != value)
                {
                    if (value && onConnect != null)
                    {
                        onConnect(this);
                    }
                    if (!value && onDisconnect != null)
                    {
                        onDisconnect(this);
                    }
                    connected = value;
                }
            }
        }

        /// <summary>
        /// On connect
        /// </summary>
        public event ConnectStateDelegate OnConnect
        {
            add
            {
                onConnect += value;
            }
            remove
            {
                if (onConnect != null)
                    onConnect -= value;
            }
        }

        /// <summary>
        /// Connects to the emulator
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            // An emulator that is already connected only takes the new parameters. Otherwise each
            // login value present in parameters replaces the stored one before the user is
            // resolved.
            if (Connected)
            {
                SetParameters(parameters);
                return true;
            }
            if (parameters.ContainsKey("user"))
            {
                this.user = (string)parameters["user"];
            }
            if (parameters.ContainsKey("role"))
            {
                this.role = Convert.ToByte(parameters["role"]);
            }
            if (parameters.ContainsKey("pin"))
            {
                this.pin = parameters["pin"].ToString();
            }
            if (parameters.ContainsKey("sessionId"))
            {
                this.sessionId = parameters["sessionId"].ToString();
            }
            if (parameters.ContainsKey("symbols"))
            {
                this.symbols = (string[])parameters["symbols"];
            }
            if (parameters.ContainsKey("useSSL"))
            {
                this.useSSL = (bool)parameters["useSSL"];
            }
            if (parameters.ContainsKey("address"))
            {
                this.address = (string)parameters["address"];
            }
            if (parameters.ContainsKey("timeOut"))
            {
                this.timeOut = Convert.ToInt32(parameters["timeOut"]);
            }
            SetParameters(parameters);
            // The password must match exactly, and a missing one counts as empty. The tester gets
            // a fresh account under the user name. With no users configured at all, login falls
            // back to a demo account and the active connection's logins are set to demo. With
            // users configured but no match, login fails with userNotFound in failReason.
            if (GetUsers().ContainsKey(this.user) && GetUsers()[this.user].Password == (parameters.ContainsKey("password") ? parameters["password"].ToString() : ""))
            {
                CurrentAccount = GetUsers()[this.user];
            }
            else if (IsTesterConnection())
            {
                CurrentAccount = new Account(this.user, this);
            }
            else
            {
                if (GetUsers().Count != 0)
                {
                    this.failReason = Resources.getResource("userNotFound");
                    parameters["failReason"] = this.failReason;
                    if (Connected)
                    {
                        Disconnect();
                    }
                    return false;
                }
                CurrentAccount = new Account("demo", this);
                this.user = "demo";
                List<Connection> activeConnection = BaseApplication.App.ConnectionList.ActiveConnection;
                Connection connection = (activeConnection.Count > 0) ? activeConnection[0] : null;
                if (connection != null)
                {
                    connection.OrdersUseLoginPwd = true;
                    connection.OrdersLogin = "demo";
                    if (!connection.useOneServer)
                    {
                        connection.QuotesUseLoginPwd = true;
                        connection.QuotesLogin = "demo";
                        connection.HistoryUseLoginPwd = true;
                        connection.HistoryLogin = "demo";
                    }
                }
                SetParameters(parameters);
            }
            // Connected only now: the client checks the user (CHECK_USER) on connect, so the
            // user's account must exist by then.
            Connected = true;
            if (quoteStream != null)
            {
                quoteStream.Connect(parameters);
                quoteStream.SetParameters(parameters);
            }
            if (historyStream != null && quoteStream != historyStream)
            {
                historyStream.Connect(parameters);
                historyStream.SetParameters(parameters);
            }
            // Registering as a listener is what makes the stream's quotes arrive at newMessage.
            quoteStream.AddListener(this);
            formal.Add(this.user, "", "Trader " + this.user + " enter the system");
            // With a TradeProcessor, instrument types and metadata come from it, and each
            // instrument's type is set from its name. Otherwise they come from the offline cache
            // through Init, and SendMessage appends TEST_INSTRUMENT.
            TradeProcessor tradeProcessor = quoteStream as TradeProcessor;
            if (tradeProcessor != null)
            {
                InstrumentTypeMessage[] types = tradeProcessor.GetTypes().ToArray();
                SendMessageToVendor(types);
                InstrumentMessage[] metaData = tradeProcessor.GetMetaData();
                instruments = new Hashtable();
                for (int i = 0; i < metaData.Length; i++)
                {
                    InstrumentMessage instrumentMessage = metaData[i];
                    instruments[instrumentMessage.Name] = instrumentMessage;
                    // Example: EUR/USD has seven characters with a slash at index 3, so it is
                    // typed Forex. IsFutures and IsOption return false, so every other name
                    // becomes Stocks.
                    if (IsForex(instrumentMessage.Name))
                    {
                        instrumentMessage.TypeId = (int)BaseInstrumentType.Forex;
                    }
                    else if (IsFutures(instrumentMessage.Name))
                    {
                        instrumentMessage.TypeId = (int)BaseInstrumentType.Futures;
                    }
                    else if (IsOption(instrumentMessage.Name))
                    {
                        instrumentMessage.TypeId = (int)BaseInstrumentType.Options;
                    }
                    else
                    {
                        instrumentMessage.TypeId = (int)BaseInstrumentType.Stocks;
                    }
                }
                SendMessageToVendor(metaData);
            }
            else
            {
                instruments = Init();
                SendMessage(Message.CODE_INSTRUMENT_TYPE);
                SendMessage(Message.CODE_INSTRUMENT);
            }
            // Sends the account status, then the current account's orders and positions, then the
            // reports; finishblocktransfer is sent last.
            SendMessage(Message.CODE_ACCOUNTSTATUS);
            foreach (Hashtable hashtable in orders.Values)
            {
                if (hashtable.ContainsKey("pAcc") && hashtable["pAcc"].ToString() == currentAccount.Key)
                {
                    SendMessage(Message.CODE_OPENORDER, hashtable);
                }
            }
            foreach (Hashtable hashtable2 in positions.Values)
            {
                if (hashtable2.ContainsKey("pAcc") && hashtable2["pAcc"].ToString() == currentAccount.Key)
                {
                    SendMessage(Message.CODE_OPENPOSITION, hashtable2);
                }
            }
            GetBalanceParams();
            SendTransfer("finishblocktransfer", true);
            return true;
        }

        /// <summary>
        /// On Disconnect
        /// </summary>
        public event ConnectStateDelegate OnDisconnect
        {
            add
            {
                onDisconnect += value;
            }
            remove
            {
                if (onDisconnect != null)
                    onDisconnect -= value;
            }
        }

        public void Disconnect()
        {
            // Logs the quit, saves state, stops receiving quotes and then changes Connected, so
            // the onDisconnect handlers run.
            formal.Add(this.user, "", "Trader " + this.user + " quit the system");
            Save();
            quoteStream.RemoveListener(this);
            Connected = false;
        }

        /// <summary>
        /// Always false; Connect checks the password itself.
        /// </summary>
        public bool AuthorizationRequired
        {
            get { return false; }
        }

        public int Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        /// <summary>
        /// Initializes rule set
        /// </summary>
        public void InitRules(RulesSet rs)
        {
            // Stream rules are added first, history before quote, and the quote stream is skipped
            // when it is the same object. The emulator's fixed rule set follows.
            if (historyStream != null)
            {
                historyStream.InitRules(rs);
            }
            if (quoteStream != null && quoteStream != historyStream)
            {
                quoteStream.InitRules(rs);
            }
            rs.addRule("FUNCTION_MANUAL", "0", false);
            rs.addRule("FUNCTION_TABLESADMIN", "0", false);
            rs.addRule("FUNCTION_POSITIONSADMIN", "0", false);
            rs.addRule("FUNCTION_USERSADMIN", "0", false);
            rs.addRule("FUNCTION_LOCK", "0", false);
            rs.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
            rs.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            rs.addRule("FUNCTION_SERVICESADMIN", "0", false);
            rs.addRule("FUNCTION_LEVEL2", "0", false);
            rs.addRule("FUNCTION_LINKING", "0", false);
            rs.addRule("FUNCTION_ADD_INSTRUMENTS", "0", false);
            rs.addRule("FUNCTION_TRADING", "1", false);
            rs.addRule("VALUE_MINIMALLOT", "10", false);
            rs.addRule("VALUE_MAXIMUMLOT", "1000000", false);
            rs.addRule("VALUE_LOTSTEP", "10", false);
            rs.addRule("FUNCTION_CHART", "1", false);
            rs.addRule("FUNCTION_CHAT", "1", false);
            rs.addRule("FUNCTION_NEWS", "1", false);
            rs.addRule("FUNCTION_ALERTS", "1", false);
            rs.addRule("FUNCTION_QUOTES", "1", false);
            rs.addRule("FUNCTION_BUILDER", "1", true);
            rs.addRule("FUNCTION_SHOW_ORDERS", "1", false);
            rs.addRule("FUNCTION_SHOW_POSITIONS", "1", false);
            rs.addRule("FUNCTION_BASKET", "0", false);
            rs.addRule("FUNCTION_OPTIONS", "0", false);
            rs.addRule("FUNCTION_REPORT", "1", true);
            rs.addRule("FUNCTION_SLTP", "1", false);
            rs.addRule("FUNCTION_FOREX_MODE", "1", false);
            rs.addRule("FUNCTION_BINDEDORDERS", "1", false);
            rs.addRule("FUNCTION_FIXEDLOTFX", "0.0", false);
            rs.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
            rs.addRule("FUNCTION_INSTRUMENT_LOOKUP", "1", false);
            rs.addRule("FUNCTION_FULLACCOUNTSTRING", "1", true);
            rs.addRule("FUNCTION_VELBEREL", "0", false);
        }

        /// <summary>
        /// Enable Reconnect property
        /// </summary>
        public bool EnableReconnect
        {
            get
            {
                return enableReconnect;
            }
            set
            {
                enableReconnect = value;
            }
        }

        /// <summary>
        /// Adds listener
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            // Each listener is kept once; adding it again has no effect.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        /// <summary>
        /// Removes Listener
        /// </summary>
        public void RemoveListener(IMessageListener listener)
        {
            if (listeners.Contains(listener))
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Send message to all listners
        /// </summary>
        private void SendMessageToVendor(Message notification)
        {
            // This emulator is skipped if it is in its own list, so a message it sends never comes
            // back into its newMessage. Delivery is signalled once, after all listeners have been
            // called.
            foreach (IMessageListener listener in listeners)
            {
                if (listener != this)
                {
                    listener.newMessage(notification);
                }
            }
            CallOnMessageSndRcv(MessageType.MSG_DELIVERED);
        }

        /// <summary>
        /// Send messages to listener
        /// </summary>
        private void SendMessageToVendor(Message[] notifications)
        {
            foreach (Message notification in notifications)
            {
                SendMessageToVendor(notification);
            }
        }

        /// <summary>
        /// Names used in history events; stop-limit and any other type map to an empty string.
        /// </summary>
        private static string GetOrderTypeStr(int orderType)
        {
            switch (orderType)
            {
                case Const.VALUE_MARKET:
                    return "Market";
                case Const.VALUE_LIMIT:
                case Const.VALUE_LIMIT_STOPMKT:
                    return "Limit";
                case Const.VALUE_STOP_MARKET:
                case Const.VALUE_STOP_TRAIL:
                case Const.VALUE_STOP:
                    return "Stop";
                default:
                    return "";
            }
        }

        private string GetEvBasedOnSuccess(Hashtable paramsTable)
        {
            // Chooses the event text from where the id now sits, with open or closed positions
            // taking precedence over orders. Positions are looked up by int and orders by string.
            // Example: a limit order with id 5 still in orders gives Delayed Limit Order Created,
            // and after a cancel gives Removed. A market order left in orders for lack of a quote
            // gives an empty event.
            int id = (int)paramsTable["OrderId"];
            string orderKey = id.ToString();
            int orderType = (int)paramsTable["lOrdType"];
            if (positions.ContainsKey(id) || closedPositions.ContainsKey(id))
            {
                return "Position " + (positions.ContainsKey(id) ? "Opened" : "Closed") + " (" + GetOrderTypeStr(orderType) + ")";
            }
            if (orders.ContainsKey(orderKey) || deletedOrders.ContainsKey(orderKey))
            {
                switch (orderType)
                {
                    case Const.VALUE_LIMIT:
                    case Const.VALUE_LIMIT_STOPMKT:
                    case Const.VALUE_STOP_MARKET:
                    case Const.VALUE_STOP_TRAIL:
                    case Const.VALUE_STOP:
                        return "Delayed " + GetOrderTypeStr(orderType) + " Order " + (orders.ContainsKey(orderKey) ? "Created" : "Removed");
                }
            }
            return "";
        }

        private bool SendMessage(int wCommand)
        {
            return SendMessage(wCommand, null);
        }

        private bool SendMessage(int wCommand, object data)
        {
            // Turns a command code and its table into protocol messages and passes them to the
            // listeners. Codes that need a table return false when data is not one; unknown codes
            // return false and send nothing. Position open and close messages go out together with
            // the account's cash balance message.
            Message[] array = new Message[0];
            switch (wCommand)
            {
                case Message.CODE_INSTRUMENT:
                    if (instruments != null)
                    {
                        // One slot more than the table holds, for the TEST_INSTRUMENT that the
                        // tester places its orders on.
                        array = new Message[instruments.Count + 1];
                        int index = 0;
                        foreach (InstrumentMessage message in instruments.Values)
                        {
                            array[index++] = message;
                        }
                        InstrumentMessage instrumentMessage = new InstrumentMessage();
                        instrumentMessage.Name = "TEST_INSTRUMENT";
                        instrumentMessage.TypeId = 1;
                        instrumentMessage.LotSize = 1;
                        instrumentMessage.Precision = 5;
                        array[index++] = instrumentMessage;
                    }
                    break;
                case Message.CODE_OPENPOSITION:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable position = (Hashtable)data;
                        PositionMessage positionMessage = new PositionMessage();
                        positionMessage.OperationType = (int)position["lBuySell"];
                        positionMessage.CloseableShares = positionMessage.Amount = (float)Convert.ToDouble(position["lVolume"]);
                        positionMessage.Symbol = (string)position["bstrSymbol"];
                        positionMessage.PositionId = position["OrderId"].ToString();
                        positionMessage.OpenPrice = (float)(double)position["OrderOpenPrice"];
                        positionMessage.OpenTime = new DateTime((long)position["OrderOpenTime"]);
                        positionMessage.CloseOrderId = "-1";
                        positionMessage.ClosePrice = -1f;
                        positionMessage.CloseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        positionMessage.StopLossOrderId = "-1";
                        positionMessage.StopLossLimit = 0f;
                        positionMessage.TakeProfitOrderId = "-1";
                        positionMessage.TakeProfitLimit = 0f;
                        positionMessage.Account = position["Account.AcctNumber"].ToString();
                        positionMessage.Swaps = 0f;
                        if (position.ContainsKey("comment"))
                        {
                            positionMessage.Comment = (string)position["comment"];
                        }
                        array = new Message[]
                        {
                            positionMessage,
                            currentAccount.CashBalanceMsg
                        };
                        break;
                    }
                case Message.CODE_CLOSEPOSITION:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable position = (Hashtable)data;
                        ClosePositionMessage closePositionMessage = new ClosePositionMessage();
                        closePositionMessage.CloseOrderId = closePositionMessage.OpenOrderId = position["OrderId"].ToString();
                        closePositionMessage.ClosePrice = (float)(double)position["OrderClosePrice"];
                        closePositionMessage.CloseTime = new DateTime((long)position["OrderCloseTime"]);
                        array = new Message[]
                        {
                            closePositionMessage,
                            currentAccount.CashBalanceMsg
                        };
                        break;
                    }
                case Message.CODE_ORDER_EXECUTE:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable order = (Hashtable)data;
                        OrderExecuteMessage orderExecuteMessage = new OrderExecuteMessage();
                        orderExecuteMessage.Account = order["pAcc"].ToString();
                        string boundTo = order.ContainsKey("bstrBoundTo") ? order["bstrBoundTo"].ToString() : "-1";
                        orderExecuteMessage.BoundTo = ((boundTo != "") ? boundTo : "-1");
                        orderExecuteMessage.DialogId = 19940501;
                        orderExecuteMessage.OrderId = order["OrderId"].ToString();
                        orderExecuteMessage.OrderType = (int)order["lOrdType"];
                        orderExecuteMessage.Price = Convert.ToSingle(order["dPrice"]);
                        orderExecuteMessage.Token = orderExecuteMessage.OrderId;
                        array = new Message[]
                        {
                            orderExecuteMessage
                        };
                        break;
                    }
                case Message.CODE_CANCEL_ORDER:
                // Remove requests are sent with the cancel code as well.
                case Message.CODE_REMOVE_ORDER:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable order = (Hashtable)data;
                        OrderDialogMessage orderDialogMessage = new OrderDialogMessage();
                        orderDialogMessage.Code = Message.CODE_CANCEL_ORDER;
                        orderDialogMessage.DialogId = 19940501;
                        orderDialogMessage.OrderId = order["OrderId"].ToString();
                        orderDialogMessage.Price = Convert.ToSingle(order["dPrice"]);
                        orderDialogMessage.BoundToOrderId = (order.ContainsKey("bstrBoundTo") ? order["bstrBoundTo"].ToString() : "-1");
                        orderDialogMessage.OrderType = (int)order["lOrdType"];
                        array = new Message[]
                        {
                            orderDialogMessage
                        };
                        break;
                    }
                case Message.CODE_OPENORDER:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable order = (Hashtable)data;
                        OpenOrderMessage openOrderMessage = new OpenOrderMessage();
                        openOrderMessage.OrderNumber = order["OrderId"].ToString();
                        openOrderMessage.OrderType = (int)order["lOrdType"];
                        openOrderMessage.BuySell = (int)order["lBuySell"];
                        openOrderMessage.Quantity = Convert.ToSingle(order["lVolume"]);
                        openOrderMessage.Symbol = (string)order["bstrSymbol"];
                        openOrderMessage.Price = Convert.ToSingle(order["dPrice"]);
                        openOrderMessage.TimeInForce = (int)order["lTif"];
                        openOrderMessage.BoundToOrderId = (order.ContainsKey("bstrBoundTo") ? order["bstrBoundTo"].ToString() : "-1");
                        QuoteMessage lastQuote = GetLastQuote(openOrderMessage.Symbol);
                        // The order time is the newest quote's time when one exists, and the local
                        // clock otherwise.
                        openOrderMessage.UTCDateTime = ((lastQuote != null) ? lastQuote.cTime : DateTime.Now);
                        openOrderMessage.Account = order["Account.AcctNumber"].ToString();
                        openOrderMessage.Token = "-1";
                        if (order.ContainsKey("comment"))
                        {
                            openOrderMessage.Comment = (string)order["comment"];
                        }
                        if (order.ContainsKey("orderGroupID"))
                        {
                            openOrderMessage.OrderGroupId = int.Parse(order["orderGroupID"].ToString());
                        }
                        openOrderMessage.Active = true;
                        array = new Message[]
                        {
                            openOrderMessage
                        };
                        break;
                    }
                case Message.CODE_INSTRUMENT_TYPE:
                    {
                        Hashtable offlineInstrumentTypeMessages = ((BaseApplication)BaseApplication.TestApplication).MultiDataCache.OfflineInstrumentTypeMessages;
                        if (offlineInstrumentTypeMessages != null)
                        {
                            array = new Message[offlineInstrumentTypeMessages.Count];
                            int typeIndex = 0;
                            foreach (InstrumentTypeMessage typeMessage in offlineInstrumentTypeMessages.Values)
                            {
                                array[typeIndex++] = typeMessage;
                            }
                        }
                        break;
                    }
                case Message.CODE_ACCOUNTSTATUS:
                    {
                        array = new Message[]
                        {
                            currentAccount.CashBalanceMsg
                        };
                        break;
                    }
                case Message.CODE_ORDER_HISTORY:
                    {
                        if (!(data is Hashtable))
                        {
                            return false;
                        }
                        Hashtable order = data as Hashtable;
                        OrderHistoryMessage orderHistoryMessage = new OrderHistoryMessage();
                        orderHistoryMessage.Account = order["Account.AcctNumber"].ToString();
                        orderHistoryMessage.TraderId = orderHistoryMessage.Account;
                        orderHistoryMessage.BuySell = (int)order["lBuySell"];
                        orderHistoryMessage.Date = DateTime.Now;
                        orderHistoryMessage.UTCDateTime = DateTime.UtcNow;
                        // Convert.ToInt32 rounds the volume to a whole number, so fractional
                        // volumes appear rounded in order history.
                        orderHistoryMessage.DisplayQuantity = Convert.ToInt32(order["lVolume"]);
                        orderHistoryMessage.Quantity = (float)orderHistoryMessage.DisplayQuantity;
                        orderHistoryMessage.Event = GetEvBasedOnSuccess(order);
                        orderHistoryMessage.OrderNumber = order["OrderId"].ToString();
                        orderHistoryMessage.Token = orderHistoryMessage.OrderNumber;
                        orderHistoryMessage.OrderType = (int)order["lOrdType"];
                        orderHistoryMessage.Price = Convert.ToSingle(order["dPrice"]);
                        orderHistoryMessage.Symbol = (string)order["bstrSymbol"];
                        orderHistoryMessage.TimeInForce = (int)order["lTif"];
                        array = new Message[]
                        {
                            orderHistoryMessage
                        };
                        break;
                    }
                default:
                    return false;
            }
            SendMessageToVendor(array);
            return true;
        }

        /// <summary>
        /// Wraps a name and the text of value in a PropertyMessage; value must not be null, because
        /// ToString is called on it.
        /// </summary>
        private void SendTransfer(string param, object value)
        {
            com.bravoro.zendetro.xmlmessage.PropertyMessage propertyMessage = new com.bravoro.zendetro.xmlmessage.PropertyMessage();
            propertyMessage.Name = param;
            propertyMessage.Value = value.ToString();
            Message[] notifications = new Message[]
            {
                propertyMessage
            };
            SendMessageToVendor(notifications);
        }

        /// <summary>
        /// On packet transfer event
        /// </summary>
        public event MessageSndRcvDelegate OnMessageSndRcv;

        /// <summary>
        /// Calls on packet transfer event
        /// </summary>
        protected void CallOnMessageSndRcv(MessageType messageType)
        {
            if (OnMessageSndRcv != null)
            {
                OnMessageSndRcv(this, messageType);
            }
        }

        /// <summary>
        /// Delivers a chat message back to the client as the server's text message; an empty one is ignored
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            // Always returns an empty string, whether or not a message was sent.
            if (!string.IsNullOrEmpty(message))
            {
                com.bravoro.zendetro.xmlmessage.TextMessage textMessage = new com.bravoro.zendetro.xmlmessage.TextMessage();
                textMessage.Pin = currentAccount.Pin;
                textMessage.TargetPin = pin;
                textMessage.Text = message;
                SendMessageToVendor(textMessage);
            }
            return "";
        }

        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            string result = SendTextMessage(message, pin);
            if (callBack != null)
            {
                callBack(this, result);
            }
        }

        public string SendXmlMessage(string message)
        {
            return "";
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
        }

        /// <summary>
        /// Get or Set the connection reconnect interval
        /// </summary>
        public int ReconnectInterval
        {
            // Always reads 0, and assignments are ignored.
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Verifies if the symbol is forex
        /// </summary>
        public bool IsForex(string symbol)
        {
            return symbol.Length == 7 && symbol[3] == '/';
        }

        /// <summary>
        /// Verifies if the symbol is option
        /// </summary>
        public bool IsOption(string symbol)
        {
            return false;
        }

        /// <summary>
        /// Verifies if the symbol is Futures
        /// </summary>
        public bool IsFutures(string symbol)
        {
            return false;
        }

        /// <summary>
        /// Gets the polymorfous properties
        /// </summary>
        public ArrayList Properties
        {
            get
            {
                // Everything that Save persists: the Users table as an editable property, and each
                // trading table, the order counter and the three report histories as Base64
                // strings in the hidden group. callBack reads back the same names, including the
                // singular position, so a name change has to be made on both sides. Clear
                // guarantees that statistic exists here.
                ArrayList arrayList = new ArrayList();
                arrayList.Add(new DynProperty(this.usersCategory, OnUserReload(), DynProperty.HASHTABLE, this.usersCategory));
                arrayList.Add(new DynProperty("closedPositions", Object2XML(closedPositions), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("deletedOrders", Object2XML(deletedOrders), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("orders", Object2XML(orders), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("position", Object2XML(positions), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("orderCounter", Object2XML(orderCounter), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("statisticCollection", Object2XML(statistic.ReportHistory), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("balanceReport", Object2XML(balance.ReportHistory), DynProperty.STRING, "hidden"));
                arrayList.Add(new DynProperty("formalDialogsReport", Object2XML(formal.ReportHistory), DynProperty.STRING, "hidden"));
                return arrayList;
            }
        }

        /// <summary>
        /// Called on properties chanching call back
        /// </summary>
        public void callBack(ArrayList props)
        {
            // Applies Users first so the accounts exist, then restores each hidden table by name.
            // A value the binder refuses leaves that field as it was; other failures, such as a
            // bad cast, propagate. A restored statistic is bound to the account current at that
            // moment, and during the Load run by Instance there is none yet.
            DynProperty propertyByName = DynProperty.getPropertyByName(props, usersCategory);
            if (propertyByName != null && propertyByName.Value != null && propertyByName.Value is Hashtable)
            {
                OnUserSettingChanged((Hashtable)propertyByName.Value);
            }
            foreach (DynProperty dynProperty in props)
            {
                try
                {
                    switch (dynProperty.Name)
                    {
                        case "closedPositions":
                            closedPositions = (Hashtable)XML2Object(dynProperty.Value.ToString());
                            break;
                        case "deletedOrders":
                            deletedOrders = (Hashtable)XML2Object(dynProperty.Value.ToString());
                            break;
                        case "orders":
                            orders = (Hashtable)XML2Object(dynProperty.Value.ToString());
                            break;
                        case "position":
                            positions = (Hashtable)XML2Object(dynProperty.Value.ToString());
                            break;
                        case "orderCounter":
                            orderCounter = (int)XML2Object(dynProperty.Value.ToString());
                            break;
                        case "statisticCollection":
                            // The as-cast gives null for a list of another type, whereas the casts
                            // for the other reports throw.
                            statistic = new Statistic(currentAccount, XML2Object(dynProperty.Value.ToString()) as List<TradeMessage>);
                            break;
                        case "balanceReport":
                            balance = new Balance((List<BalanceRecord>)XML2Object(dynProperty.Value.ToString()));
                            break;
                        case "formalDialogsReport":
                            formal = new Formal((List<FormalRecord>)XML2Object(dynProperty.Value.ToString()));
                            break;
                    }
                }
                catch (SerializationException)
                {
                }
            }
        }
    }
}
