/*
 * Connects the trading terminal to a gateway through two FIX 4.2 sessions, one for prices and one
 * for orders, and translates between FIX messages and the platform's messages. Connect creates
 * both sessions in InitTT, waits until each has logged on or been refused, then sends the initial
 * block of account data and requests gateways, positions and working orders. The engine callbacks
 * fromAdmin and fromApp queue each message with its session id. OnProcess takes them off the queue
 * under the FSessions lock, and ProcessMessage updates session state, the per-symbol QuoteItems,
 * the order and position caches, and the listeners. Outgoing requests are addressed by session id:
 * subscriptions send security definition requests on the price session, while new, cancel and
 * replace orders go on the order session and take their SecurityID from an earlier subscription.
 * Positions gathered from replies reach the listeners through a timer once the replies stop
 * arriving.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Xml;

namespace TTVendor
{
    /// <summary>
    /// Serves as the FIX engine's application, through the QuickFix.Application callbacks, and as
    /// the platform's quote, order, history and connection stream. BufferedProcessor supplies the
    /// queue that OnProcess drains.
    /// </summary>
    public class TTMsgProcessor : CommonLib.BufferedProcessor, com.bravoro.zendetro.commons.connection.ISingleStream, com.bravoro.zendetro.commons.connection.IQuoteStream, com.bravoro.zendetro.commons.connection.IOrderStream, com.bravoro.zendetro.commons.connection.IHistoryStream, com.bravoro.zendetro.commons.connection.IBaseStream, IDisposable, QuickFix.Application
    {
        /// <summary>
        /// Carries a received FIX message together with the id of the session it came on, so
        /// OnProcess can find the matching Session in FSessions after the message has waited in the
        /// queue.
        /// </summary>
        public struct MessageContainer
        {
            public readonly QuickFix.Message Message;
            public readonly QuickFix.SessionID SessionId;

            public MessageContainer(QuickFix.Message msg, QuickFix.SessionID session)
            {
                Message = msg;
                SessionId = session;
            }
        }

        #region Constants

        /// <summary>
        /// Reply templates filled by string.Format: {0} takes the order id in ORDER_ACCEPTED and
        /// the message text in ERROR, whose code is always 0.
        /// </summary>
        protected const string ORDER_ACCEPTED = "<accepted><order-id>{0}</order-id></accepted>";
        protected const string ERROR = "<error code=\"0\">{0}</error>";
        protected const string POSITION_CLOSED = "<position-closed/>";
        /// <summary>
        /// Reject text (tag 58) that NewOrder does not show to the user; any other text on a
        /// rejected order is shown.
        /// </summary>
        protected const string NO_ORDERS = "No working orders";
        /// <summary>
        /// Timer periods in milliseconds. TIMER_SLEEP parks the position timer, at about 24.8 days
        /// between ticks, and TIMER_RUN is the tick used while position replies arrive (see
        /// NewPosition and SendPositions).
        /// </summary>
        protected const int TIMER_SLEEP = Int32.MaxValue - 3;
        protected const int TIMER_RUN = 300;

        #endregion Constants

        #region private members

        /// <summary>
        /// Login values read in Connect. FUser is the SenderCompID of both sessions and,
        /// lowercased, the account; FPassword is written into the outgoing Logon in toAdmin.
        /// </summary>
        protected string FUser;
        protected string FPassword;

        protected int FMode;
        protected bool FEnableReconnect;
        protected int FReconnectInterval;
        
        /// <summary>
        /// Handler lists behind the OnConnect and OnDisconnect events. The accessors are
        /// synchronized, and the Call* methods invoke the handlers on the caller's thread.
        /// </summary>
        private com.bravoro.zendetro.commons.connection.ConnectStateDelegate OnConnectAbstract;
        private com.bravoro.zendetro.commons.connection.ConnectStateDelegate OnDisconnectAbstract;
        // 1 from a successful login (CallOnConnect) until the user's Disconnect or the first logout
        // of one of its sessions by the engine, which is reported as the connection's loss.
        private int FLoggedOn;
        private com.bravoro.zendetro.commons.connection.MessageSndRcvDelegate OnMessageSndRcvAbstract;
        /// <summary>
        /// Receivers of every platform message produced here; each access locks the list itself.
        /// </summary>
        protected List<com.bravoro.zendetro.message.IMessageListener> FListeners;
        private com.bravoro.zendetro.commons.connection.VendorMessageDelegate OnVendorMessageDelegate;
        /// <summary>
        /// One QuoteItem per subscribed symbol and security type, keyed by GetKey, e.g.
        /// "EUR/USD$FOR"; futures keys keep their six-digit suffix. Orders use it to resolve
        /// security ids, and positions use it to find lot sizes.
        /// </summary>
        protected Dictionary<string, QuoteItem> FSubscrItem;
        /// <summary>
        /// Instrument cache bound to this processor. QuoteItems fill it from security definitions,
        /// and StartTranfert reads the instrument types from it.
        /// </summary>
        protected com.bravoro.zendetro.cache.BaseITSContainer FITSContainer;

        /// <summary>
        /// Values for FIX Rule80A (47) and CustomerOrFirm (204) on new orders, and on replaces that
        /// have no cached report; Connect defaults them to "A" and "0".
        /// </summary>
        protected string FRule80A;
        protected string FCustomerOrFirm;

        /// <summary>
        /// Gateway state per market (tag 207), built up across status messages by
        /// ProcessGatewayStatus.
        /// </summary>
        protected Dictionary<string, Gateway> FGateways;

        #endregion private members

        #region Orders

        /// <summary>
        /// Working orders keyed by gateway OrderID (tag 37), each holding the last execution report
        /// received for it; NewOrder removes filled, canceled and expired orders.
        /// </summary>
        private Dictionary<string, QuickFix.Message> FOrders = new Dictionary<string, QuickFix.Message>();

        #endregion Orders

        #region Positions

        /// <summary>
        /// Positions keyed by symbol alone, so fills on one symbol from different accounts merge
        /// into a single entry.
        /// </summary>
        protected Dictionary<string, com.bravoro.zendetro.message.PositionMessage> FPositions = new Dictionary<string, com.bravoro.zendetro.message.PositionMessage>();
        /// <summary>
        /// Source of the random ClOrdIDs and request ids in GetOrderId.
        /// </summary>
        protected Random FRandomizer;
        /// <summary>
        /// Two-tick debounce flag shared by NewPosition and SendPositions: the first timer tick
        /// arms it and the second sends the positions.
        /// </summary>
        protected bool FAllowSending = false;
        protected Timer FTimer;
        /// <summary>
        /// PositionIds of positions whose open price still has to be divided by the lot size,
        /// pending the instrument's security definition.
        /// </summary>
        protected List<string> FixPositionsId = new List<string>();

        #endregion Positions

        #region QuickFix members

        /// <summary>
        /// Ids of the price and order sessions, as returned by Session.Init in InitTT; SendMessage
        /// drops any message whose id is not in FSessions.
        /// </summary>
        protected QuickFix.SessionID FPriceId;
        protected QuickFix.SessionID FOrderId;
        /// <summary>
        /// Open sessions by id. The map is locked for connection checks, sending, queue processing
        /// and subscriptions; Connected only tries the lock.
        /// </summary>
        protected Dictionary<QuickFix.SessionID, Session> FSessions = new Dictionary<QuickFix.SessionID, Session>();
        #endregion QuickFix members

        /// <summary>
        /// The position timer starts parked at TIMER_SLEEP, and NewPosition shortens it when
        /// position replies come in. The name is appended to "TTMsgProcessor::" for the base
        /// processor.
        /// </summary>
        public TTMsgProcessor(string name, int mode)
            : base("TTMsgProcessor::" + name)
        {
            FSubscrItem = new Dictionary<string, QuoteItem>();
            FITSContainer = new com.bravoro.zendetro.cache.BaseITSContainer(this);
            FListeners = new List<com.bravoro.zendetro.message.IMessageListener>();
            FRandomizer = new Random();
            FGateways = new Dictionary<string, Gateway>();
            FTimer = new Timer(SendPositions, null, TIMER_SLEEP, TIMER_SLEEP);
        }

        public override void  Dispose()
        {
            // Sessions are disposed before the base processor is torn down; those of a refused
            // or lost login too, without a disconnect event, nor one from the engine's logouts.
            FLoggedOn = 0;
            // Connected reports false while another thread holds FSessions. In that case the else
            // branch waits for the lock and disposes the sessions, without clearing the map or
            // raising OnDisconnect.
            if (this.Connected)
                this.Disconnect();
            else
                lock (FSessions)
                    foreach (Session session in FSessions.Values)
                        session.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Returns true when every session has either logged on or been refused with a non-empty
        /// Logout text, which lets the wait in Connect finish. With no sessions the loop does
        /// nothing and the result is true.
        /// </summary>
        protected bool WaitForLoginResult()
        {
            lock (FSessions)
            {
                bool connected = true;
                foreach (Session session in FSessions.Values)
                    connected &= session.Connected || (session.LastLoginError != null && session.LastLoginError.Length > 0);
                return connected;
            }
        }

        #region Connection Interface

        /// <summary>
        /// Opens the price and order sessions with the login from VendorServices (the user is the
        /// SenderCompID of both) and waits for both logons. On failure it returns false and leaves
        /// the reason in parameters["failReason"].
        /// </summary>
        public virtual bool Connect(Hashtable parameters)
        {
            bool result = false;
            try
            {
                FUser = (string)parameters["user"];
                FPassword = (string)parameters["password"];
                // Each optional setting arrives wrapped in a DynProperty whose Value is cast to
                // string; without the key the built-in default is used. User and password are cast
                // directly, so a missing key gives null.
                string orderTargetId = parameters.ContainsKey("OrderTargetCompId") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["OrderTargetCompId"]).Value : "PSORDER";
                string priceTargetId = parameters.ContainsKey("PriceTargetCompId") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["PriceTargetCompId"]).Value : "PSPRICE";
                string orderAddress = parameters.ContainsKey("Orders") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["Orders"]).Value : "203.0.113.60:10603";
                string priceAddress = parameters.ContainsKey("Price") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["Price"]).Value : "203.0.113.60:10604";
                FRule80A = parameters.ContainsKey("Rule80A") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["Rule80A"]).Value : "A";
                FCustomerOrFirm = parameters.ContainsKey("CustomerOrFirm") ? (string)((com.bravoro.zendetro.util.DynProperty)parameters["CustomerOrFirm"]).Value : "0";

                // Addresses have the form "host:port". The part after the first colon must parse
                // as an int, otherwise int.Parse throws and the catch turns it into the init
                // failure. Both sessions use FUser as sender id and no sequence reset.
                result = InitTT(FUser, FUser, priceTargetId, orderTargetId,
                    priceAddress.Split(':')[0], int.Parse(priceAddress.Split(':')[1]),
                    orderAddress.Split(':')[0], int.Parse(orderAddress.Split(':')[1]), false);
            }
            catch (Exception)
            {
                result = false;
            }

            if (!result)
            {
                parameters["failReason"] = "Cannot initialize the API by the given parameters.";
                return false;
            }
            // timeOut must be boxed as an int. With the default of 10000, Wait receives 250 and 40
            // (10000 / 250) together with WaitForLoginResult.
            int timeOut = parameters.ContainsKey("timeOut") ? (int)parameters["timeOut"] : 10000;
            if (!com.bravoro.zendetro.SeparateThread.Wait(250, timeOut / 250, WaitForLoginResult))
            {
                parameters["failReason"] = "Time out.";
                return false;
            }
            // The wait also ends when a logon is refused. The reason reported is then the Logout
            // text of a session that is not connected; if several are not connected, the last one
            // found in FSessions wins.
            if (!Connected)
            {
                string failReason = "Unknown Error.";
                lock (FSessions)
                {
                    foreach (Session session in FSessions.Values)
                        if (!session.Connected)
                            failReason = session.LastLoginError;
                }
                parameters["failReason"] = failReason;
                return false;
            }
            // The initial block and the gateway, position and order requests are all sent before
            // OnConnect fires, so OnConnect handlers run after the block has reached the
            // listeners.
            StartTranfert();
            CallOnConnect();
            return true;
        }

        /// <summary>
        /// Disposes every session and empties FSessions. Later engine logouts then match no session
        /// in onLogout, and queued messages from those sessions are logged as unknown in OnProcess.
        /// OnDisconnect fires here whether or not a login succeeded.
        /// </summary>
        public void Disconnect()
        {
            FLoggedOn = 0;
            foreach (Session session in FSessions.Values)
                session.Dispose();

            FSessions.Clear();

            if (OnDisconnectAbstract != null)
                OnDisconnectAbstract(this);
        }

        /// <summary>
        /// Does not block: while another thread holds FSessions (sending, processing a message,
        /// subscribing) it reports false instead of waiting. The thread that already holds the lock
        /// gets a real answer, because Monitor is reentrant. It returns true only for a non-empty
        /// map in which every session is logged on, and it releases the lock by hand on each return
        /// path.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (Monitor.TryEnter(FSessions))
                {
                    foreach (Session session in FSessions.Values)
                        if (!session.Connected)
                        {
                            Monitor.Exit(FSessions);
                            return false;
                        }

                    bool result = FSessions.Count > 0;
                    Monitor.Exit(FSessions);
                    return result;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Initial block after login: instrument types, accounts and an empty rule message go to
        /// the listeners in that order, followed by the finishblocktransfer property that closes
        /// the block. Then gateway status, positions for Account and working orders are requested
        /// on the order session; their replies arrive later through OnProcess.
        /// </summary>
        protected virtual void StartTranfert()
        {
            ArrayList tableMessages = new ArrayList();

            List<com.bravoro.zendetro.message.InstrumentTypeMessage> insTypes = FITSContainer.GetInstrumentTypeMessages();
            tableMessages.AddRange(insTypes);

            ArrayList accounts = this.GetAccounts();
            tableMessages.AddRange(accounts);

            com.bravoro.zendetro.message.RuleMessage msgRules = new com.bravoro.zendetro.message.RuleMessage();
            tableMessages.Add(msgRules);

            com.bravoro.zendetro.xmlmessage.PropertyMessage property = new com.bravoro.zendetro.xmlmessage.PropertyMessage();
            property.Name = "finishblocktransfer";
            property.Value = "true";
            tableMessages.Add(property);

            foreach (com.bravoro.zendetro.message.Message message in tableMessages)
                this.NotifyListeners(message);

            this.RequestGateways();

            this.RequestPositions(Account);

            this.RequestOrders();
        }

        /// <summary>
        /// Lowercased login name, used as the account for position requests and for positions that
        /// lack tag 1; it is empty until Connect sets FUser.
        /// </summary>
        protected string Account
        {
            get
            {
                if (FUser == null)
                    return "";
                else
                    return FUser.ToLower();
            }
        }

        /// <summary>
        /// Listeners get the account text, the number the account list (GetAccounts) gave the cache.
        /// </summary>
        protected string GetAccountNumber(string account)
        {
            if (account == null)
                return "";
            else
                return account;
        }

        /// <summary>
        /// Builds the single account announced in StartTranfert: zero balance, type 1 and USD as
        /// the base currency.
        /// </summary>
        protected virtual ArrayList GetAccounts()
        {
            ArrayList result = new ArrayList();
            com.bravoro.zendetro.message.MIROLIAAccountStatusMessage account = new com.bravoro.zendetro.message.MIROLIAAccountStatusMessage();
            // The account is the lowercased user. FUser must be non-null here, otherwise ToLower
            // throws.
            string accNum = this.FUser.ToLower();
            account.BstrAccount = accNum;
            account.Balance = 0;
            account.AcctType = 1;
            account.BaseCurrency = "USD";
            result.Add(account);
            return result;
        }

        /// <summary>
        /// No settings are exposed: GetParameters returns a new empty table and SetParameters
        /// ignores its argument.
        /// </summary>
        public System.Collections.Hashtable GetParameters()
        {
            Hashtable result = new Hashtable();
            return result;
        }

        public void SetParameters(Hashtable pTable)
        {
        }

        /// <summary>
        /// Feature rules for the terminal. Flags are "0" or "1", and lot limits run from 1 to
        /// 100000 with a step of "0". FUNCTION_EXTENDED_PERIODS uses "true", and only the last rule
        /// passes true as the third argument.
        /// </summary>
        public virtual void InitRules(com.bravoro.zendetro.RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_MANUAL", "0", false);
            ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERSADMIN", "1", false);
            ruleSet.addRule("FUNCTION_LOCK", "0", false);
            ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_TRADING", "1", false);
            ruleSet.addRule("FUNCTION_CHART", "0", false);
            ruleSet.addRule("FUNCTION_CHAT", "0", false);
            ruleSet.addRule("FUNCTION_NEWS", "0", false);
            ruleSet.addRule("FUNCTION_ALERTS", "1", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_BUILDER", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1", false);
            ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", false);
            ruleSet.addRule("VALUE_MINIMALLOT", "1", false);
            ruleSet.addRule("VALUE_MAXIMUMLOT", "100000", false);
            ruleSet.addRule("VALUE_LOTSTEP", "0", false);
            ruleSet.addRule("FUNCTION_REPORT", "1", false);
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_BASKET", "1", false);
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
            ruleSet.addRule("FUNCTION_FULLACCOUNTSTRING", "1", false);
            ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "0", false);
            ruleSet.addRule("FUNCTION_ALL_MARKET_TIF", "1", true);
        }

        //--------

        public bool IsForex(string symbol)
        {
            // A forex pair is exactly seven characters with '/' at index 3, as in "EUR/USD"; a
            // null symbol throws here.
            return (symbol.Length == 7 && symbol[3] == '/');
        }

        public bool IsOption(string symbol)
        {
            // Names are not examined; GetSecurityType relies on the caller's isOption flag
            // instead.
            return false;
        }

        /// <summary>
        /// A futures name has at least one leading character followed by six characters that
        /// Int32.TryParse accepts. "ABC123456" (length 9, tail "123456") qualifies, while null and
        /// names of six characters or fewer do not.
        /// </summary>
        public bool IsFutures(string symbol)
        {
            if (symbol != null && symbol.Length > 6)
            {
                string date = symbol.Substring(symbol.Length - 6);
                int tmp;
                return Int32.TryParse(date, out tmp);
            }
            else
                return false;
        }

        /// <summary>
        /// Splits a futures name into its base symbol and six-character suffix: "ABC123456" gives
        /// "ABC" and date "123456". Other names come back unchanged with an empty date.
        /// </summary>
        protected string GetTTFutures(string ptFutures, out string date)
        {
            date = "";
            if (IsFutures(ptFutures) && ptFutures.Length > 6)
            {
                string symbol = ptFutures.Substring(0, ptFutures.Length - 6);
                date = ptFutures.Substring(ptFutures.Length - 6);
                return symbol;
            }
            return ptFutures;
        }

        protected string GetPTFutures(string ttFutures, int year, int month)
        {
            // The month is padded to two digits, so month 7 becomes "07" and month 11 stays "11";
            // the year's digits come first.
            string date = year.ToString() + (month > 9 ? month.ToString() : "0" + month.ToString());
            return GetPTFutures(ttFutures, date);
        }

        protected string GetPTFutures(string ttFutures, string date)
        {
            string result = ttFutures + date;
            return result;
        }

        public int Mode
        {
            get { return FMode; }
            set { FMode = value; }
        }

        public bool EnableReconnect
        {
            get { return FEnableReconnect; }
            set { FEnableReconnect = value; }
        }

        public int ReconnectInterval
        {
            get { return FReconnectInterval; }
            set { FReconnectInterval = value; }
        }

        public event com.bravoro.zendetro.commons.connection.ConnectStateDelegate OnConnect
        {
            // The accessors are MethodImplOptions.Synchronized, so they lock this instance while
            // the handler list changes.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnConnectAbstract += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnConnectAbstract -= value; }
        }

        /// <summary>
        /// The login is marked live before the handlers run, which lets onLogout report a later
        /// loss exactly once.
        /// </summary>
        protected void CallOnConnect()
        {
            FLoggedOn = 1;
            if (OnConnectAbstract != null)
                OnConnectAbstract(this);
        }

        public event com.bravoro.zendetro.commons.connection.ConnectStateDelegate OnDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnDisconnectAbstract += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnDisconnectAbstract -= value; }
        }

        protected void CallOnDisconnect()
        {
            if (OnDisconnectAbstract != null)
                OnDisconnectAbstract(this);
        }

        public event com.bravoro.zendetro.commons.connection.MessageSndRcvDelegate OnMessageSndRcv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnMessageSndRcvAbstract += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnMessageSndRcvAbstract -= value; }
        }

        /// <summary>
        /// Raised for each message sent or received (toAdmin, toApp, engine callbacks and QuoteItem
        /// data), on the thread that handles that message.
        /// </summary>
        protected void CallOnMsgSndRcv(com.bravoro.zendetro.commons.connection.MessageType msgType)
        {
            if (OnMessageSndRcvAbstract != null)
                OnMessageSndRcvAbstract(this, msgType);
        }

        /// <summary>
        /// AddListener ignores duplicates and RemoveListener ignores absent listeners. Both lock
        /// the list, so they wait while NotifyListeners is delivering on another thread.
        /// </summary>
        public void RemoveListener(com.bravoro.zendetro.message.IMessageListener listener)
        {
            lock (FListeners)
            {
                if (FListeners.Contains(listener))
                    FListeners.Remove(listener);
            }
        }

        public void AddListener(com.bravoro.zendetro.message.IMessageListener listener)
        {
            lock (FListeners)
            {
                if (!FListeners.Contains(listener))
                    FListeners.Add(listener);
            }
        }

        /// <summary>
        /// Delivers synchronously, in the order the listeners were added, while holding the list
        /// lock. A listener that throws stops delivery to the rest, and the exception goes to the
        /// caller.
        /// </summary>
        protected void NotifyListeners(com.bravoro.zendetro.message.Message msg)
        {
            lock (FListeners)
            {
                foreach (com.bravoro.zendetro.message.IMessageListener listener in FListeners)
                    listener.newMessage(msg);
            }
        }

        public event com.bravoro.zendetro.commons.connection.VendorMessageDelegate VendorMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnVendorMessageDelegate += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnVendorMessageDelegate -= value; }
        }

        /// <summary>
        /// Raises VendorMessage with the given table on the caller's thread; nothing is sent to the
        /// gateway.
        /// </summary>
        public void SendMessageToVendor(Hashtable message)
        {
            if (OnVendorMessageDelegate != null)
                OnVendorMessageDelegate(this, message);
        }

        /// <summary>
        /// Text and XML messages are not supported. The synchronous forms return a constant text,
        /// and the Begin forms call the callback at once, on the calling thread, with that text.
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            return "Not supported";
        }

        public void BeginSendTextMessage(string message, string pin, com.bravoro.zendetro.commons.connection.SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, this.SendTextMessage(message, pin));
        }

        public string SendXmlMessage(string message)
        {
            return "Not implemented";
        }

        public void BeginSendXmlMessage(string message, com.bravoro.zendetro.commons.connection.SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, this.SendXmlMessage(message));
        }

        public string VendorName { get { return "TT"; } }

        //--------

        protected string GetKey(string symbol, string type)
        {
            // Key into FSubscrItem: "EUR/USD" with "FOR" gives "EUR/USD$FOR".
            return symbol + "$" + type;
        }

        protected string[] GetSecurityType(string name, bool isOption)
        {
            // Yields exactly one security type: option when the caller says so, then forex, then
            // futures, otherwise "CS".
            if (isOption)
                return new string[] { "OPT" };
            if (IsForex(name))
                return new string[] { "FOR" };
            if (IsFutures(name))
                return new string[] { "FUT" };
            return new string[] { "CS" };
        }

        protected bool Subscribe(string symbol, int service, string type)
        {
            // The key keeps the full name, but for futures the request carries only the base
            // symbol. Only the first subscription for a key creates the QuoteItem, wires its
            // events and sends a SecurityDefinitionRequest (320 SecurityReqID, 55 Symbol, 167
            // SecurityType) on the price session. It runs with FSessions and FSubscrItem locked by
            // the public overload.
            string key = GetKey(symbol, type);

            if (type == "FUT")
            {
                string date = "";
                symbol = GetTTFutures(symbol, out date);
            }        

            if (!FSubscrItem.ContainsKey(key))
            {
                QuoteItem quoteItem = new QuoteItem();
                quoteItem.MessageSend += new MessageSendDelegate(QuoteItem_MessageSend);
                quoteItem.MessageRecieve += new MessageRecieveDelegate(QuoteItem_MessageRecieve);
                FSubscrItem[key] = quoteItem;

                QuickFix42.SecurityDefinitionRequest msgSDR = new QuickFix42.SecurityDefinitionRequest();
                msgSDR.setString(320, QuoteItem.GetNextId().ToString());
                msgSDR.setString(55, symbol);
                msgSDR.setString(167, type);
                this.SendMessage(msgSDR, FPriceId);
            }

            // Services accumulate on the QuoteItem. Unsubscribe removes them and forgets the item
            // once its Count reaches zero.
            FSubscrItem[key].Subscribe(service);

            return true;
        }

        public virtual bool Subscribe(string symbol, object[] services)
        {
            lock (FSessions)
            lock (FSubscrItem)
            {
                // Only services[0] is read, and it must be a boxed int; service 8 selects the
                // option type. The typed Subscribe returns true, so the result is true.
                int service = (int)services[0];
                bool subscribed = true;
                string[] secTypes = this.GetSecurityType(symbol, service == 8);
                for (int i = 0; i < secTypes.Length; i++)
                    subscribed &= Subscribe(symbol, service, secTypes[i]);
                return subscribed;
            }
        }

        protected bool Unsubscribe(string symbol, int service, string type)
        {
            // Returns false when the symbol and type were never subscribed. Otherwise it removes
            // the service and, once the QuoteItem's Count is 0, drops the key, so the next
            // Subscribe sends a new SecurityDefinitionRequest.
            string key = GetKey(symbol, type);

            if (type == "FUT")
            {
                string date = "";
                symbol = GetTTFutures(symbol, out date);
            }

            if (FSubscrItem.ContainsKey(key))
            {
                QuoteItem quoteItem = FSubscrItem[key];
                quoteItem.Unsubscribe(service);
                if (quoteItem.Count == 0)
                    FSubscrItem.Remove(key);
                return true;
            }
            return false;
        }

        public virtual bool Unsubscribe(string symbol, object[] services)
        {
            lock (FSessions)
            lock (FSubscrItem)
            {
                int service = (int)services[0];
                bool unsubscribed = true;
                string[] secTypes = this.GetSecurityType(symbol, service == 8);
                for (int i = 0; i < secTypes.Length; i++)
                    unsubscribed &= Unsubscribe(symbol, service, secTypes[i]);
                return unsubscribed;
            }
        }

        public com.bravoro.zendetro.message.InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return FITSContainer.GetInstrumentMessage(symbol);
        }

        protected void BeginSubscribeCallback(Object obj)
        {
            // Worker side of BeginSubscribe: unpacks { symbol, callback, services } in the order
            // BeginSubscribe packs them, subscribes, and then calls the callback with the same
            // arguments; the subscribe result is not passed on.
            Object[] param = (Object[])obj;
            string symbol = (string)param[0];
            com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate callBack = (com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate)param[1];
            Object[] services = (Object[])param[2];

            Subscribe(symbol, services);

            if (callBack != null)
                callBack(symbol, services);
        }

        public void BeginSubscribe(string symbol, com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate callBack, object[] services)
        {
            // Returns at once; the subscription runs on a worker queued through SeparateThread.
            WaitCallback waitCallback = new WaitCallback(BeginSubscribeCallback);
            Object[] param = new Object[] { symbol, callBack, services };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
        }

        protected void BeginSubscribeGroupCallback(Object state)
        {
            // The array layout is { symbols, callback, services }, as BeginSubscribeGroup packs
            // it; the callback is optional.
            Object[] param = (Object[])state;
            this.SubscribeGroup((string[])param[0], (Object[])param[2]);
            if (param[1] != null)
                ((com.bravoro.zendetro.commons.connection.SubcribeGroupCallbackDelegate)param[1])((string[])param[0], (Object[])param[2]);
        }

        public void BeginSubscribeGroup(string[] symbols, com.bravoro.zendetro.commons.connection.SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback waitCallback = new WaitCallback(BeginSubscribeGroupCallback);
            Object[] param = new Object[] { symbols, callBack, services };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
        }

        protected void BeginUnsubscribeCallback(Object obj)
        {
            // Unpacks the same { symbol, callback, services } layout that BeginUnsubscribe packs,
            // reading index 2 before index 1.
            Object[] param = (Object[])obj;
            string symbol = (string)param[0];
            Object[] services = (Object[])param[2];
            com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate callBack = (com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate)param[1];

            this.Unsubscribe(symbol, services);

            if (callBack != null)
                callBack(symbol, services);
        }

        public void BeginUnsubscribe(string symbol, com.bravoro.zendetro.commons.connection.SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback waitCallback = new WaitCallback(BeginUnsubscribeCallback);
            Object[] param = new Object[] { symbol, callBack, services };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
        }

        protected void BeginUnSubscribeGroupCallback(Object state)
        {
            Object[] param = (Object[])state;
            this.UnSubscribeGroup((string[])param[0], (Object[])param[2]);
            if (param[1] != null)
                ((com.bravoro.zendetro.commons.connection.SubcribeGroupCallbackDelegate)param[1])((string[])param[0], (Object[])param[2]);
        }

        public void UnBeginSubscribeGroup(string[] symbols, com.bravoro.zendetro.commons.connection.SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback waitCallback = new WaitCallback(BeginUnSubscribeGroupCallback);
            Object[] param = new Object[] { symbols, callBack, services };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
        }

        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            // services[0] must be an int[] holding one service per symbol, at least as long as
            // symbols; e.g. symbols {"A","B"} with {1,2} subscribes A to 1 and B to 2. Each pair
            // goes through the locking Subscribe, and the result is true whatever those calls
            // return.
            int[] iServices = (int[])services[0];

            for (int i = 0; i < symbols.Length; i++)
                Subscribe(symbols[i], new object[] { iServices[i] });

            return true;
        }

        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] iServices = (int[])services[0];

            for (int i = 0; i < symbols.Length; i++)
                Unsubscribe(symbols[i], new object[] { iServices[i] });

            return true;
        }

        //--------

        protected char GetOrderType(int ordType)
        {
            // Maps the platform order type to FIX OrdType (40): 10031 to '1' market, 10030 to '2'
            // limit, 10073 to '3' stop, 10033 to '4' stop limit. Any other code gives ' ', which
            // SubmitOrder and ReplaceOrder send as is.
            switch (ordType)
            {
                case 10031: return '1';
                case 10030: return '2';
                case 10073: return '3';
                case 10033: return '4';
                default: return ' ';
            }
        }

        protected int GetOrderType(char ordType)
        {
            // Reverse mapping for incoming execution reports; an unknown FIX value gives 0.
            switch (ordType)
            {
                case '1': return 10031;
                case '2': return 10030;
                case '3': return 10073;
                case '4': return 10033;
                default: return 0;
            }
        }

        protected char GetTif(int tif)
        {
            // Maps the platform TIF to FIX TimeInForce (59): 10011 to '0' day, 10008 to '1' GTC,
            // 10010 to '3' IOC, 11000 to '4' FOK, 10012 to '6' GTD; any other code gives ' '.
            switch (tif)
            {
                case 10011: return '0';
                case 10008: return '1';
                case 10010: return '3';
                case 11000: return '4';
                case 10012: return '6';
                default: return ' ';
            }
        }

        protected int GetTif(char tif)
        {
            // Reverse mapping for incoming execution reports; an unknown FIX value gives 0.
            switch (tif)
            {
                case '0': return 10011;
                case '1': return 10008;
                case '3': return 10010;
                case '4': return 11000;
                case '6': return 10012;
                default: return 0;
            }
        }

        protected virtual string GetInstrumentId(string bstrSymbol, string bstrMarket, string[] types)
        {
            // Resolves the gateway SecurityID for an order from the QuoteItems of the given types,
            // so a symbol must be subscribed before it can be traded. For futures the date is the
            // name's six-character suffix. The first type whose item yields a non-null id wins;
            // null means the instrument is unknown.
            string result = null;
            for (int i = 0; i < types.Length; i++)
            {
                string key = GetKey(bstrSymbol, types[i]);
                QuoteItem quote = FSubscrItem.ContainsKey(key) ? FSubscrItem[key] : null;
                if (quote != null)
                {
                    if (types[i] == "FUT")
                    {
                        string date;
                        GetTTFutures(bstrSymbol, out date);
                        result = quote.GetSecurityId(bstrMarket, date);
                    }
                    else
                        result = quote.GetSecurityId(bstrMarket);
                    if (result != null)
                        break;
                }
            }
            return result;
        }

        protected string GetInstrumentId(string bstrSymbol, string bstrMarket,
            double dStrikePrice, int lExpMonth, int lExpYear, bool isPutOption)
        {
            // Option lookup: uses only the symbol's "OPT" item and asks it for the id that matches
            // market, strike, expiry month and year, and put or call. The result is null when the
            // symbol has no option subscription.
            string key = GetKey(bstrSymbol, "OPT");
            QuoteItem quote = FSubscrItem.ContainsKey(key) ? FSubscrItem[key] : null;
            if (quote == null)
                return null;

            string result = quote.GetSecurityId(bstrMarket, dStrikePrice, lExpMonth, lExpYear, isPutOption);
            return result;
        }

        //--------

        protected virtual bool SubmitOrder(Hashtable paramsTable, ref string error)
        {
            // Builds a NewOrderSingle from paramsTable. Missing keys fall back to defaults: volume
            // 1, expiry month and year 1, zero or empty elsewhere. Present values must be boxed as
            // the exact type cast (int, double, string), or the cast throws to the caller. pAcc
            // may be an Account, whose FullAccString is used, or any other object, whose ToString
            // is used.
            string bstrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";
            string pAcc = "";
            if (paramsTable.ContainsKey("pAcc"))
            {
                com.bravoro.zendetro.cache.Account account = paramsTable["pAcc"] as com.bravoro.zendetro.cache.Account;
                pAcc = account != null ? account.FullAccString : paramsTable["pAcc"].ToString();
            }
            int lBuySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : 0;
            // Volume is taken as an absolute integer, so -5 becomes 5; Convert accepts any numeric
            // boxing here, unlike the other fields.
            int lVolume = paramsTable.ContainsKey("lVolume") ? Convert.ToInt32(Math.Abs(Convert.ToInt32(paramsTable["lVolume"]))) : 1;
            double dPrice = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0.0;
            double dStopPrice = paramsTable.ContainsKey("dStopPrice") ? (double)paramsTable["dStopPrice"] : 0.0;
            int lTif = paramsTable.ContainsKey("lTif") ? (int)paramsTable["lTif"] : 0;

            int lOrdType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : 0;

            string bstrMarket = paramsTable.ContainsKey("bstrMarket") ? (string)paramsTable["bstrMarket"] : "";

            double dStrikePrice = paramsTable.ContainsKey("dStrikePrice") ? (double)paramsTable["dStrikePrice"] : 0.0;
            int lExpMonth = paramsTable.ContainsKey("lExpMonth") ? (int)paramsTable["lExpMonth"] : 1;
            int lExpYear = paramsTable.ContainsKey("lExpYear") ? (int)paramsTable["lExpYear"] : 1;
            int lCondType = paramsTable.ContainsKey("lCondType") ? (int)paramsTable["lCondType"] : 0;

            // lCondType 1 marks a put, matching the PutCall value that GetPositionMessage derives
            // from FIX PutOrCall (201).
            bool isPutOption = lCondType == 1;

            QuickFix42.NewOrderSingle msgOrder = new QuickFix42.NewOrderSingle();
            // ClOrdID (11) is a random six-digit number from GetOrderId, and TransactTime (60) is
            // the current UTC time.
            string clOrderID = this.GetOrderId().ToString();
            msgOrder.setString(11, clOrderID);
            msgOrder.setUtcTimeStamp(60, DateTime.UtcNow);

            // A positive strike selects the option lookup; otherwise the type follows from the
            // symbol's shape.
            bool isOption = dStrikePrice > 0;
            string[] types = GetSecurityType(bstrSymbol, isOption);
            if (types.Length == 0)
            {
                error = string.Format(ERROR, "Unknown security type.");
                return false;
            }
            string key = isOption ? GetInstrumentId(bstrSymbol, bstrMarket, dStrikePrice, lExpMonth, lExpYear, isPutOption) :
                GetInstrumentId(bstrSymbol, bstrMarket, types);
            // An unsubscribed symbol or unknown market ends here with a plain-text error rather
            // than the ERROR XML.
            if (key == null)
            {
                error = string.Format("Symbol \"{0}\" is unknown on the exchange \"{1}\".", bstrSymbol, bstrMarket);
                return false;
            }

            msgOrder.setString(55, bstrSymbol);
            msgOrder.setString(48, key);
            msgOrder.setString(207, bstrMarket);
            msgOrder.setString(1, pAcc);
            msgOrder.setString(47, FRule80A);
            msgOrder.setString(204, FCustomerOrFirm);

            char ordType = GetOrderType(lOrdType);
            msgOrder.setChar(40, (sbyte)ordType);

            // Price (44) is set only on limit and stop-limit orders, and StopPx (99) only on stop
            // and stop-limit orders: 10033 sets both, 10031 (market) neither.
            if (lOrdType == 10030 || lOrdType == 10033)
                msgOrder.setDouble(44, dPrice);
            if (lOrdType == 10073 || lOrdType == 10033)
                msgOrder.setDouble(99, dStopPrice);

            // A zero volume is raised to 1, so the order quantity (38) is at least 1.
            if (lVolume == 0)
                lVolume = 1;
            msgOrder.setInt(38, lVolume);

            // Side (54): 10000 is buy ('1'); every other value, including the default 0, is sell
            // ('2').
            char side = lBuySell == 10000 ? '1' : '2';
            msgOrder.setChar(54, (sbyte)side);

            // OpenClose (77) is always 'O'. GetOpenOrderMessage treats 'O' as an active order.
            msgOrder.setChar(77, (sbyte)'O');

            char tif = GetTif(lTif);
            msgOrder.setChar(59, (sbyte)tif);
            // GTD orders get the constant far-off expiry built here in tag 432.
            if (lTif == 10012)
                msgOrder.setUtcTimeStamp(432, new DateTime(2100, 1, 1));

            // Sent on the order session only. True means the request was handed over, not that the
            // gateway accepted it; acceptance and fills return as execution reports to NewOrder.
            this.SendMessage(msgOrder, FOrderId);

            return true;
        }

        public string PlaceOrder(Hashtable paramsTable)
        {
            // Returns an empty string on success; on failure the error text is both shown to the
            // user and returned.
            string error = "";
            if (!SubmitOrder(paramsTable, ref error))
                com.bravoro.zendetro.util.Utils.ShowErrorResponceMessage(error);
            return error;
        }

        public virtual string CancelOrder(object orderId, Hashtable parameters)
        {
            // With an id, sends an OrderCancelRequest that puts that gateway id in both OrderID
            // (37) and OrigClOrdID (41) under a fresh random ClOrdID. With a null id, it cancels
            // each cached working order of parameters["account"], narrowed to parameters["symbol"]
            // when given, by calling itself once per id. The accepted XML is returned as soon as
            // the requests are sent.
            if (orderId != null)
            {
                QuickFix42.OrderCancelRequest msgCancelReq = new QuickFix42.OrderCancelRequest();
                string clOrdID = this.GetOrderId().ToString();
                msgCancelReq.setString(11, clOrdID);
                msgCancelReq.setString(37, orderId.ToString());
                msgCancelReq.setString(41, orderId.ToString());
                msgCancelReq.setUtcTimeStamp(60, DateTime.UtcNow);
                this.SendMessage(msgCancelReq, FOrderId);
            }
            else
            {
                // Bulk cancel needs an Account under "account"; the cast throws if another type is
                // stored there, and the match uses its FullAccString.
                if (!parameters.ContainsKey("account"))
                    return string.Format(ERROR, "Cannot delete orders");
                com.bravoro.zendetro.cache.Account account = (com.bravoro.zendetro.cache.Account)parameters["account"];
                string acc = account.FullAccString;
                List<string> ids = null;
                if (parameters.ContainsKey("symbol"))
                {
                    string symbol = (string)parameters["symbol"];
                    ids = GetOrders(acc, symbol);
                }
                else
                    ids = GetOrders(acc);
                for (int i = 0; i < ids.Count; i++)
                    CancelOrder(ids[i], parameters);
            }
            // For a bulk cancel the order-id in the reply is empty, and the replies of the
            // individual cancels are discarded.
            return string.Format(ORDER_ACCEPTED, orderId != null ? orderId : "");
        }

        public string ClosePosition(Hashtable paramsTable)
        {
            // Closes the cached position for paramsTable["symbol"] with a market day order on the
            // opposite side for the whole amount. The caller's table is overwritten with the order
            // fields before it goes to SubmitOrder.
            string symbol = (string)paramsTable["symbol"];
            com.bravoro.zendetro.message.PositionMessage pm = GetPosition(symbol);
            if (pm == null)
                return String.Format(ERROR, "Cannot find the position on \"" + symbol + "\"");
            if (pm.Amount == 0)
                return POSITION_CLOSED;

            paramsTable["bstrSymbol"] = pm.Symbol;
            paramsTable["pAcc"] = paramsTable["account"];
            // A long position (positive amount) sells with 10001, and a short one buys with 10000,
            // so Amount -30 gives a buy of 30. lVolume holds the float absolute value, which
            // SubmitOrder converts to an int.
            paramsTable["lBuySell"] = pm.Amount > 0 ? 10001 : 10000;
            paramsTable["lVolume"] = Math.Abs(pm.Amount);
            paramsTable["dPrice"] = 0.0;
            paramsTable["dStopPrice"] = 0.0;
            paramsTable["lTif"] = 10011;
            paramsTable["lOrdType"] = 10031;

            // The position's route becomes the market. Its option fields are passed on, so a
            // positive strike takes the option lookup with the position's expiry and put/call.
            paramsTable["bstrMarket"] = pm.Route;

            paramsTable["dStrikePrice"] = (double)pm.StrikePrice;
            paramsTable["lExpMonth"] = pm.ExpMonth;
            paramsTable["lExpYear"] = pm.ExpYear;
            paramsTable["lCondType"] = pm.PutCall;

            string error = "";
            if (!SubmitOrder(paramsTable, ref error))
                com.bravoro.zendetro.util.Utils.ShowErrorResponceMessage(error);
            return error;
        }

        public virtual string ReplaceOrder(object token, Hashtable paramsTable)
        {
            // Sends an OrderCancelReplaceRequest for the working order whose gateway OrderID is
            // the token. Quantity is read from "lQuantity" and the stop price from "dStopLimit",
            // not from the keys SubmitOrder uses. Quantity defaults to 0 and is not raised to 1.
            string bstrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";
            string pAcc = "";
            if (paramsTable.ContainsKey("pAcc"))
            {
                com.bravoro.zendetro.cache.Account account = paramsTable["pAcc"] as com.bravoro.zendetro.cache.Account;
                pAcc = account != null ? account.FullAccString : paramsTable["pAcc"].ToString();
            }
            int lBuySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : 0;
            int lVolume = paramsTable.ContainsKey("lQuantity") ? Convert.ToInt32(Math.Abs(Convert.ToInt32(paramsTable["lQuantity"]))) : 0;
            double dPrice = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0.0;
            double dStopPrice = paramsTable.ContainsKey("dStopLimit") ? (double)paramsTable["dStopLimit"] : 0.0;
            int lTif = paramsTable.ContainsKey("lTif") ? (int)paramsTable["lTif"] : 0;

            int lOrdType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : 0;

            // The terminal's token is the gateway OrderID (tag 37), as set in GetOpenOrderMessage.
            string orderId = token.ToString();

            QuickFix42.OrderCancelReplaceRequest msgReplace = new QuickFix42.OrderCancelReplaceRequest();
            string clOrderID = this.GetOrderId().ToString();            
            msgReplace.setString(11, clOrderID);
            msgReplace.setUtcTimeStamp(60, DateTime.UtcNow);

            msgReplace.setString(37, orderId);            
            msgReplace.setInt(38, lVolume);
            char ordType = GetOrderType(lOrdType);
            msgReplace.setChar(40, (sbyte)ordType);
            if (lOrdType == 10030 || lOrdType == 10033)
                msgReplace.setDouble(44, dPrice);
            if (lOrdType == 10073 || lOrdType == 10033)
                msgReplace.setDouble(99, dStopPrice);
            char tif = GetTif(lTif);
            msgReplace.setChar(59, (sbyte)tif);

            // When the order's last execution report is cached, account, Rule80A, CustomerOrFirm,
            // side, expiry, symbol, SecurityID and exchange are copied from it, so the replace
            // refers to the same instrument. Without a cached report they come from the parameters
            // and the Connect settings, and SecurityID and exchange are left unset.
            QuickFix42.ExecutionReport msgOrder = (QuickFix42.ExecutionReport)GetOrder(orderId);
            if (msgOrder != null)
            {
                msgReplace.setString(1, msgOrder.getString(1));
                msgReplace.setString(47, msgOrder.getString(47));
                msgReplace.setString(204, msgOrder.getString(204));
                msgReplace.setString(54, msgOrder.getString(54));
                if (msgOrder.isSetField(432))
                    msgReplace.setString(432, msgOrder.getString(432));
                msgReplace.setString(55, msgOrder.getString(55));
                msgReplace.setString(48, msgOrder.getString(48));
                msgReplace.setString(207, msgOrder.getString(207));
            }
            else
            {
                msgReplace.setString(1, pAcc);
                msgReplace.setString(47, FRule80A);
                msgReplace.setString(204, FCustomerOrFirm);
                char side = lBuySell == 10000 ? '1' : '2';
                msgReplace.setChar(54, (sbyte)side);

                if (lTif == 10012)
                    msgReplace.setUtcTimeStamp(432, new DateTime(2100, 1, 1));

                msgReplace.setString(55, bstrSymbol);
            }

            this.SendMessage(msgReplace, FOrderId);

            // The accepted XML returns as soon as the request is sent; the gateway's answer
            // arrives later as an execution report or an OrderCancelReject.
            return string.Format(ORDER_ACCEPTED, orderId);
        }

        public System.Xml.XmlDocument GetReport(Hashtable paramsTable)
        {
            // Reports are not supported; the result is an empty document.
            return new System.Xml.XmlDocument();
        }

        protected void BeginCancelOrderCallback(Object obj)
        {
            // The worker sides of the Begin* order methods read the object array in the index
            // order their Begin method packs it, so both sides change together. The callback
            // receives the XML or error string the synchronous method returned.
            Object[] param = (Object[])obj;
            object ptoken = param[0];
            Hashtable parameters = (Hashtable)param[1];
            com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack = (com.bravoro.zendetro.commons.connection.OrderStreamCallback)param[2];
            string result = this.CancelOrder(ptoken, parameters);
            if (callBack != null)
                callBack(result);
        }

        public bool BeginCancelOrder(object orderId, Hashtable parameters, com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack)
        {
            // Each Begin method queues its work through SeparateThread and returns true at once;
            // the outcome reaches only the callback, if one is given.
            WaitCallback waitCallback = new WaitCallback(BeginCancelOrderCallback);
            Object[] param = new Object[] { orderId, parameters, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        protected void BeginClosePositionCallback(Object obj)
        {
            Object[] param = (Object[])obj;
            Hashtable paramsTable = (Hashtable)param[0];
            com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack = (com.bravoro.zendetro.commons.connection.OrderStreamCallback)param[1];
            string result = this.ClosePosition(paramsTable);
            if (callBack != null)
                callBack(result);
        }

        public bool BeginClosePosition(Hashtable parameters, com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack)
        {
            WaitCallback waitCallback = new WaitCallback(BeginClosePositionCallback);
            Object[] param = new Object[] { parameters, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        protected void BeginPlaceOrderCallback(Object obj)
        {
            Object[] param = (Object[])obj;
            Hashtable paramsTable = (Hashtable)param[0];
            com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack = (com.bravoro.zendetro.commons.connection.OrderStreamCallback)param[1];
            string result = this.PlaceOrder(paramsTable);
            if (callBack != null)
                callBack(result);
        }

        public bool BeginPlaceOrder(Hashtable paramsTable, com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack)
        {
            WaitCallback waitCallback = new WaitCallback(BeginPlaceOrderCallback);
            Object[] param = new Object[] { paramsTable, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        protected void BeginReplaceOrderCallback(Object obj)
        {
            Object[] param = (Object[])obj;
            object prevToken = param[0];
            Hashtable paramsTable = (Hashtable)param[1];
            com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack = (com.bravoro.zendetro.commons.connection.OrderStreamCallback)param[2];
            string result = this.ReplaceOrder(prevToken, paramsTable);
            if (callBack != null)
                callBack(result);
        }

        public bool BeginReplaceOrder(object orderId, Hashtable parameters, com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack)
        {
            WaitCallback waitCallback = new WaitCallback(BeginReplaceOrderCallback);
            Object[] param = new Object[] { orderId, parameters, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        protected void BeginGetReportCallback(Object obj)
        {
            Object[] param = (Object[])obj;
            Hashtable paramsTable = (Hashtable)param[0];
            com.bravoro.zendetro.commons.connection.ReportSreamCallback callBack = (com.bravoro.zendetro.commons.connection.ReportSreamCallback)param[1];
            // GetReport yields an empty document, which the callback receives together with the
            // original table.
            XmlDocument result = this.GetReport(paramsTable);
            if (callBack != null)
                callBack(paramsTable, result);
        }

        public bool BeginGetReport(Hashtable paramsTable, com.bravoro.zendetro.commons.connection.ReportSreamCallback callBack)
        {
            WaitCallback waitCallback = new WaitCallback(BeginGetReportCallback);
            Object[] param = new Object[] { paramsTable, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        public void Refuse(com.bravoro.zendetro.cache.BrokerDialogEntry dialog)
        {
        }

        public void Submit(com.bravoro.zendetro.cache.BrokerDialogEntry dialog)
        {
        }

        //--------

        protected void SendHistoryCallback(Object state)
        {
            // Unpacks { symbol, historyType, period, count, from, callback } as BeginGetHistory
            // packs them, and from must be a boxed long. GetHistory gives an empty list, which
            // goes to the callback.
            Object[] param = (Object[])state;
            ArrayList result = this.GetHistory((string)param[0],
                                               (int)param[1], (int)param[2], (int)param[3], (long)param[4], null);
            com.bravoro.zendetro.commons.connection.HistoryCallbackDelegate callBack = (com.bravoro.zendetro.commons.connection.HistoryCallbackDelegate)param[5];
            callBack(result);
        }

        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, com.bravoro.zendetro.commons.connection.HistoryCallbackDelegate callBack)
        {
            WaitCallback waitCallback = new WaitCallback(SendHistoryCallback);
            Object[] param = new Object[] { symbol, historyType, period, count, from, callBack };
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(waitCallback, param);
            return true;
        }

        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, com.bravoro.zendetro.cash.ReloadHistoryParams historyParams)
        {
            return new ArrayList();// Not supported
        }

        //--------

        protected virtual void RequestGateways()
        {
            // Asks the order session for gateway status with a custom message of type UAR, which
            // carries a random request id in tag 18200 and SubscriptionRequestType (263) set to 1.
            // The replies arrive as type UAT and are handled in ProcessGatewayStatus.
            QuickFix42.Message msgStatusAdmin = new QuickFix42.Message();
            msgStatusAdmin.getHeader().setString(35, "UAR");
            msgStatusAdmin.setString(18200, this.GetOrderId().ToString());
            msgStatusAdmin.setString(263, "1");
            this.SendMessage(msgStatusAdmin, FOrderId);
        }

        protected void ProcessGatewayStatus(QuickFix.Message message)
        {
            // Each entry of repeating group 18201 updates the Gateway of its market (207): status
            // from 18202, the name from 18203, and from 18204 a type of 1, 2 or 3 switches on the
            // price, order or fill flag. Nothing here sets a flag back to false, so a market
            // collects flags across entries and messages. Groups are read with 1-based indexes,
            // hence i + 1.
            int count = message.groupCount(18201);
            for (uint i = 0; i < count; i++)
            {
                QuickFix.Group grp = new QuickFix.Group(18201, 1);
                message.getGroup(i + 1, grp);
                // A non-numeric 18202 or 18204 makes int.Parse throw; OnProcess logs it, and the
                // remaining entries and the announcement are skipped.
                int status = int.Parse(grp.getField(18202));
                string market = grp.getField(207);
                string gateway = grp.getField(18203);
                int type = int.Parse(grp.getField(18204));

                if (!FGateways.ContainsKey(market))
                    FGateways[market] = new Gateway();
                Gateway gw = FGateways[market];
                gw.Status = status;
                gw.Exchange = market;
                gw.GatewayName = gateway;
                switch (type)
                {
                    case 1: gw.PriceAllowed = true; break;
                    case 2: gw.OrderAllowed = true; break;
                    case 3: gw.FillAllowed = true; break;
                }
            }

            // Every known gateway is announced again after each status message, not only those in
            // it, and only gateways with both order and fill allowed reach the listeners. A market
            // with entries of types 2 and 3 is announced; one with only type 1 is not.
            foreach (Gateway gw in FGateways.Values)
            {
                com.bravoro.zendetro.message.RouteMessage routeMsg = GetRouteMessages(gw);
                if (gw.OrderAllowed && gw.FillAllowed)
                    this.NotifyListeners(routeMsg);
            }
        }

        protected com.bravoro.zendetro.message.RouteMessage GetRouteMessages(Gateway gw)
        {
            // The route allows every order option; Name is the market and Exchanges is the gateway
            // name.
            com.bravoro.zendetro.message.RouteMessage message = new com.bravoro.zendetro.message.RouteMessage();
            message.AllowDay = true;
            message.AllowGTC = true;
            message.AllowIOC = true;
            message.AllowGTX = true;
            message.AllowMarket = true;
            message.AllowStop = true;
            message.AllowStopLimit = true;
            message.AllowOptionFutures = true;
            message.AllowReplace = true;
            message.Name = gw.Exchange;
            message.Exchanges = gw.GatewayName;
            return message;
        }

        protected void AddOrder(string id, QuickFix.Message order)
        {
            // Stores or replaces the last execution report under its OrderID; ReplaceOrder and
            // GetOrders read these reports later.
            lock (FOrders)
            {
                FOrders[id] = order;
            }
        }

        protected void RemoveOrder(string id)
        {
            lock (FOrders)
            {
                if (FOrders.ContainsKey(id))
                    FOrders.Remove(id);
            }
        }

        protected QuickFix.Message GetOrder(string id)
        {
            lock (FOrders)
            {
                return FOrders.ContainsKey(id) ? FOrders[id] : null; ;
            }
        }

        protected List<string> GetOrders(string account)
        {
            // Lists the OrderIDs whose cached report has an Account (1) exactly equal to account.
            // CancelOrder passes FullAccString, so it must equal the value the gateway echoes in
            // tag 1.
            lock (FOrders)
            {
                List<string> result = new List<string>();
                foreach (string id in FOrders.Keys)
                    if (FOrders[id].getString(1) == account)
                        result.Add(id);
                return result;
            }
        }

        protected List<string> GetOrders(string account, string symbol)
        {
            // Narrows the account's orders to one symbol, splitting a futures name first. For
            // "ABC123456" an order stays when its symbol (55) is "ABC" and its MaturityMonthYear
            // (200) is "123456" or absent. The index only advances when an entry stays, because
            // RemoveAt shifts the rest down.
            lock (FOrders)
            {
                bool isFutures = IsFutures(symbol);
                string date = "";
                if (isFutures)
                    symbol = GetTTFutures(symbol, out date);
                List<string> ids = GetOrders(account);
                for (int i = 0; i < ids.Count; )
                {
                    string orderId = ids[i];
                    if (isFutures)
                    {
                        if (FOrders[orderId].getString(55) != symbol ||
                            (FOrders[orderId].isSetField(200) && FOrders[orderId].getString(200) != date))
                            ids.RemoveAt(i);
                        else
                            i++;
                    }
                    else
                    {
                        if (FOrders[orderId].getString(55) != symbol)
                            ids.RemoveAt(i);
                        else
                            i++;
                    }
                }
                return ids;
            }
        }

        protected com.bravoro.zendetro.message.PositionMessage AddPosition(com.bravoro.zendetro.message.PositionMessage position, bool recalcOpenPrice)
        {
            // Merges a fill or reply into the symbol's cached position and returns the cached
            // object. From a flat position the new price is taken. With the same sign and
            // recalcOpenPrice set, the price becomes the volume-weighted mean: 10 at 100 plus 10
            // at 110 gives 2100 / 20 = 105. On the opposite sign the price is kept. The amount is
            // always added, so selling 10 on +10 leaves an entry of 0.
            lock (FPositions)
            {
                if (FPositions.ContainsKey(position.Symbol))
                {
                    com.bravoro.zendetro.message.PositionMessage oldPos = FPositions[position.Symbol];
                    if (oldPos.Amount == 0)
                        oldPos.OpenPrice = position.OpenPrice;
                    else if (Math.Sign(oldPos.Amount) == Math.Sign(position.Amount))
                    {
                        if (recalcOpenPrice)
                            oldPos.OpenPrice = (oldPos.OpenPrice * oldPos.Amount + position.OpenPrice * position.Amount) /
                                (oldPos.Amount + position.Amount);
                    }
                    oldPos.Amount += position.Amount;
                    return oldPos;
                }
                else
                {
                    FPositions[position.Symbol] = position;
                    return position;
                }
            }
        }

        protected void RemovePosition(string symbol)
        {
            lock (FPositions)
            {
                if (FPositions.ContainsKey(symbol))
                    FPositions.Remove(symbol);
            }
        }

        protected com.bravoro.zendetro.message.PositionMessage GetPosition(string symbol)
        {
            lock (FPositions)
            {
                return FPositions.ContainsKey(symbol) ? FPositions[symbol] : null;
            }
        }

        protected void ClearPositions()
        {
            lock (FPositions)
                FPositions.Clear();
        }

        protected int GetOrderId()
        {
            // Random.Next excludes the upper bound, so ids run from 100000 to 999998.
            return FRandomizer.Next(100000, 999999);
        }

        protected void RequestPositions(QuickFix42.Message message, int type)
        {
            // Stamps a request id from QuoteItem.GetNextId into tag 16710 and the request type
            // into 16724, then sends the message on the order session.
            message.setString(16710, QuoteItem.GetNextId().ToString());

            message.setInt(16724, type);

            this.SendMessage(message, FOrderId);
        }

        protected virtual void RequestPositions(string account)
        {
            // Empties the position cache before asking again, then sends the same UAN message
            // twice, with type 1 and then type 0; the second call overwrites the id and type
            // fields on the same object.
            ClearPositions();

            QuickFix42.Message mRequestPosition = new QuickFix42.Message();
            mRequestPosition.getHeader().setString(35, "UAN");
            mRequestPosition.setString(1, account);

            RequestPositions(mRequestPosition, 1);
            RequestPositions(mRequestPosition, 0);
        }

        protected void SendPositions(object state)
        {
            // Timer callback for the position debounce. The first tick after a reply arms
            // FAllowSending, and the next tick parks the timer and sends every cached position. A
            // reply at 0 ms gives ticks at 300 (arm) and 600 (send); another reply at 400 ms
            // clears the flag and restarts the period, moving the send to 1000 ms.
            if (FAllowSending)
            {
                lock (FTimer)
                    FTimer.Change(TIMER_SLEEP, TIMER_SLEEP);

                lock (FPositions)
                {
                    foreach (com.bravoro.zendetro.message.PositionMessage pm in FPositions.Values)
                        this.NotifyListeners(pm);
                }
                FAllowSending = false;
            }
            else
                FAllowSending = true;
        }

        protected virtual void RequestOrders()
        {
            QuickFix42.OrderStatusRequest req = new QuickFix42.OrderStatusRequest();
            this.SendMessage(req, FOrderId);
        }

        protected void NewPosition(QuickFix42.Message msg)
        {
            // Handles a UAP reply. A reply without 16724, or with 16727 missing or not above 0, is
            // ignored and does not touch the timer; otherwise the timer restarts at TIMER_RUN, so
            // SendPositions publishes the cache once replies stop.
            if (msg.isSetField(16727) && msg.getInt(16727) > 0
                && msg.isSetField(16724))
            {
                lock (FTimer)
                {
                    FAllowSending = false;
                    FTimer.Change(TIMER_RUN, TIMER_RUN);
                }
                // Type 1 replies carrying tag 77 are merged as positions with price averaging.
                // Type 2 replies only update realised P&L on an already cached position, which is
                // looked up by symbol.
                if (msg.getInt(16724) == 1
                    && msg.isSetField(77))
                {
                    com.bravoro.zendetro.message.PositionMessage pm = GetPositionMessage(msg);
                    AddPosition(pm, true);
                }
                else if (msg.getInt(16724) == 2
                    && msg.isSetField(16210))
                {
                    string symbol = QuoteItem.GetSymbol(msg);
                    com.bravoro.zendetro.message.PositionMessage pm = GetPosition(symbol);
                    if (pm != null)
                        pm.RealisedPNL = (float)msg.getDouble(16210);
                }
            }
        }

        protected void NewOrder(QuickFix42.ExecutionReport msg)
        {
            // Applies an execution report by OrdStatus (39). New, partially filled and replaced
            // orders are cached and published as open orders; filled, canceled and expired ones
            // are removed and published as removals. Fills are added to the position without price
            // averaging, so +10 at 100 plus a bought fill of 5 gives +15, still at 100. Reports
            // without 39 are ignored.
            if (msg.isSetField(39))
            {
                char status = (char)msg.getChar(39);
                if (status == '0') // QuickFix.fields.OrdStatus.NEW
                {
                    com.bravoro.zendetro.message.OpenOrderMessage oom = GetOpenOrderMessage(msg);
                    AddOrder(oom.OrderNumber, msg);
                    NotifyListeners(oom);
                }
                else if (status == '1') // QuickFix.fields.OrdStatus.PARTIALLY_FILLED
                {
                    com.bravoro.zendetro.message.OpenOrderMessage oom = GetOpenOrderMessage(msg);
                    AddOrder(oom.OrderNumber, msg);
                    NotifyListeners(oom);
                    com.bravoro.zendetro.message.PositionMessage pm = GetPositionMessage(msg);
                    pm = AddPosition(pm, false);
                    NotifyListeners(pm);
                }
                else if (status == '2') // QuickFix.fields.OrdStatus.FILLED
                {
                    com.bravoro.zendetro.message.RemoveOrderMessage rom = GetRemoveOrderMessage(msg);
                    RemoveOrder(rom.Token);
                    NotifyListeners(rom);
                    com.bravoro.zendetro.message.PositionMessage pm = GetPositionMessage(msg);
                    pm = AddPosition(pm, false);
                    NotifyListeners(pm);
                }
                else if (status == '3') // QuickFix.fields.OrdStatus.DONE_FOR_DAY
                {
                }
                else if (status == '4') // QuickFix.fields.OrdStatus.CANCELED
                {
                    com.bravoro.zendetro.message.RemoveOrderMessage rom = GetRemoveOrderMessage(msg);
                    RemoveOrder(rom.Token);
                    NotifyListeners(rom);
                }
                else if (status == '5') // QuickFix.fields.OrdStatus.REPLACED
                {
                    com.bravoro.zendetro.message.OpenOrderMessage oom = GetOpenOrderMessage(msg);
                    AddOrder(oom.OrderNumber, msg);
                    NotifyListeners(oom);
                }
                else if (status == '6') // QuickFix.fields.OrdStatus.PENDING_CANCEL
                {
                }
                else if (status == '7')  // QuickFix.fields.OrdStatus.STOPPED
                {
                }
                else if (status == '8') // QuickFix.fields.OrdStatus.REJECTED
                {
                    // A rejected order's text is shown unless it is NO_ORDERS; a rejection without
                    // tag 58 shows nothing.
                    if (msg.isSetField(58))
                    {
                        string reject = msg.getString(58);
                        if (reject != NO_ORDERS)
                            com.bravoro.zendetro.util.Utils.ShowErrorResponceMessage(reject);
                    }
                }
                else if (status == '9') // QuickFix.fields.OrdStatus.SUSPENDED
                {
                }
                else if (status == 'A') // QuickFix.fields.OrdStatus.PENDING_NEW
                {
                }
                else if (status == 'C') // QuickFix.fields.OrdStatus.EXPIRED
                {
                    com.bravoro.zendetro.message.RemoveOrderMessage rom = GetRemoveOrderMessage(msg);
                    RemoveOrder(rom.Token);
                    NotifyListeners(rom);
                }
                else if (status == 'D') // QuickFix.fields.OrdStatus.ACCEPTED_FOR_BIDDING
                {
                }
            }
        }

        protected void UpdatePositionMessages(QuickFix42.SecurityDefinition secDef)
        {
            // Called when a security definition arrives. Each cached position on that instrument
            // whose id is waiting in FixPositionsId has its price divided by the lot size, is
            // published again, and leaves the waiting list.
            lock (FPositions)
            {
                Instrument ins = new Instrument(secDef);
                foreach (com.bravoro.zendetro.message.PositionMessage pm in FPositions.Values)
                {
                    if (pm.Symbol == ins.Name && FixPositionsId.Contains(pm.PositionId))
                    {
                        FixPositionOpenPrice(secDef, pm);
                        NotifyListeners(pm);
                        FixPositionsId.Remove(pm.PositionId);
                    }
                }
            }
        }

        protected com.bravoro.zendetro.message.OpenOrderMessage GetOpenOrderMessage(QuickFix42.ExecutionReport msg)
        {
            // Converts an execution report into the terminal's open order. Token and OrderNumber
            // are both the gateway OrderID (37), the token the terminal later passes to
            // ReplaceOrder and CancelOrder. FIX side 1 maps to 10000 (buy) and anything else to
            // 10001; price, stop price, text and TIF are read only when present.
            com.bravoro.zendetro.message.OpenOrderMessage oom = new com.bravoro.zendetro.message.OpenOrderMessage();
            oom.Token = oom.OrderNumber = msg.getString(37);
            oom.Account = GetAccountNumber(msg.getString(1));
            oom.Symbol = QuoteItem.GetSymbol(msg);
            oom.Route = msg.getString(207);
            oom.Quantity = msg.getInt(38);
            oom.SharesFilled = msg.getInt(14);
            if (msg.isSetField(44))
                oom.Price = (float)msg.getDouble(44);
            if (msg.isSetField(99))
                oom.StopLimit = (float)msg.getDouble(99);
            oom.BuySell = msg.getInt(54) == 1 ? 10000 : 10001;
            oom.OrderType = GetOrderType((char)msg.getChar(40));
            if (msg.isSetField(58))
                oom.Comment = msg.getString(58);
            if (msg.isSetField(59))
                oom.TimeInForce = GetTif((char)msg.getChar(59));
            oom.Replaceable = true;

            oom.Active = (char)msg.getChar(77) == 'O';
            oom.EverageFilledPrice = (float)msg.getDouble(6);
            oom.UTCDateTime = msg.getUtcTimeStamp(60);
            return oom;
        }

        protected com.bravoro.zendetro.message.RemoveOrderMessage GetRemoveOrderMessage(QuickFix42.ExecutionReport msg)
        {
            // The removal carries Token set to OrderID (37), the same token GetOpenOrderMessage
            // assigned, so listeners can drop the matching open order.
            com.bravoro.zendetro.message.RemoveOrderMessage rom = new com.bravoro.zendetro.message.RemoveOrderMessage();
            rom.Account = GetAccountNumber(msg.getString(1));
            rom.OrderId = "";
            rom.DialogId = -1;
            rom.Token = msg.getString(37);
            return rom;
        }

        protected com.bravoro.zendetro.message.PositionMessage GetPositionMessage(QuickFix42.Message msg)
        {
            // Builds a position from a UAP reply: the price comes from LastPx (31), used without
            // the lot-size division applied to execution reports, and the amount from OrderQty
            // (38), negated when the FIX side is not 1.
            com.bravoro.zendetro.message.PositionMessage pm = new com.bravoro.zendetro.message.PositionMessage();
            pm.PositionId = "";
            pm.OpenOrderId = msg.getString(37);
            pm.OpenTime = msg.getUtcTimeStamp(60);
            pm.OpenPrice = (float)msg.getDouble(31);
            pm.Account = GetAccountNumber(msg.isSetField(1) ?
                msg.getString(1) : Account);
            pm.Symbol = QuoteItem.GetSymbol(msg);
            pm.Route = msg.getString(207);
            pm.OperationType = msg.getInt(54) == 1 ? 10000 : 10001;
            pm.Amount = (float)msg.getInt(38);
            if (pm.OperationType == 10001)
                pm.Amount = -pm.Amount;
            if (msg.isSetField(58))
                pm.Comment = msg.getString(58);
            pm.CloseableShares = pm.Amount;
            if (msg.getString(167) == "OPT")
            {
                // For options, the first four characters of MaturityMonthYear (200) give the year
                // and the next two the month. PutOrCall (201) 0 (put) becomes PutCall 1 and any
                // other value 0, and StrikePrice (202) is copied.
                if (msg.isSetField(200))
                {
                    string dt = msg.getString(200);
                    pm.ExpYear = int.Parse(dt.Substring(0, 4));
                    pm.ExpMonth = int.Parse(dt.Substring(4, 2));
                }
                if (msg.isSetField(201))
                {
                    int putOrCall = msg.getInt(201);
                    pm.PutCall = putOrCall == 0 ? 1 : 0;
                }
                if (msg.isSetField(202))
                {
                    double strikePrice = msg.getDouble(202);
                    pm.StrikePrice = (float)strikePrice;
                }

            }
            return pm;
        }

        protected com.bravoro.zendetro.message.PositionMessage GetPositionMessage(QuickFix42.ExecutionReport msg)
        {
            // Execution-report variant: the price comes from AvgPx (6), divided by the lot size
            // through FixPositionOpenPrice, and the amount from this fill's LastShares (32),
            // signed by side; option fields are read as in the overload above.
            com.bravoro.zendetro.message.PositionMessage pm = new com.bravoro.zendetro.message.PositionMessage();
            pm.PositionId = "";
            pm.OpenOrderId = msg.getString(37);
            pm.OpenTime = msg.getUtcTimeStamp(60);
            pm.OpenPrice = (float)msg.getDouble(6);
            FixPositionOpenPrice(msg, pm);
            pm.Account = GetAccountNumber(msg.isSetField(1) ?
                msg.getString(1) : Account);
            pm.Symbol = QuoteItem.GetSymbol(msg);
            pm.Route = msg.getString(207);
            pm.OperationType = msg.getInt(54) == 1 ? 10000 : 10001;
            pm.Amount = (float)msg.getInt(32);
            if (pm.OperationType == 10001)
                pm.Amount = -pm.Amount;
            if (msg.isSetField(58))
                pm.Comment = msg.getString(58);
            pm.CloseableShares = pm.Amount;
            if (msg.getString(167) == "OPT")
            {
                if (msg.isSetField(200))
                {
                    string dt = msg.getString(200);
                    pm.ExpYear = int.Parse(dt.Substring(0, 4));
                    pm.ExpMonth = int.Parse(dt.Substring(4, 2));
                }
                if (msg.isSetField(201))
                {
                    int putOrCall = msg.getInt(201);
                    pm.PutCall = putOrCall == 0 ? 1 : 0;
                }
                if (msg.isSetField(202))
                {
                    double strikePrice = msg.getDouble(202);
                    pm.StrikePrice = (float)strikePrice;
                }

            }
            return pm;
        }

        protected void FixPositionOpenPrice(QuickFix42.Message msg, com.bravoro.zendetro.message.PositionMessage pm)
        {
            // Identifies the instrument by the message's name and security type and looks for it
            // in the matching subscribed QuoteItem.
            Instrument ins = new Instrument(msg);
            string key = GetKey(ins.Name, ins.SecType);
            if (FSubscrItem.ContainsKey(key))
            {
                QuoteItem quoteItem = FSubscrItem[key];
                com.bravoro.zendetro.message.InstrumentMessage insMsg = quoteItem.GetInstrumentMessage(ins.Name);
                if (insMsg != null)
                {
                    // Divides the gateway price by the instrument lot size once the instrument is
                    // known. For example, 5000 with a lot size of 50 gives 100. Positions whose
                    // instrument has not arrived yet are remembered in FixPositionsId and
                    // corrected in UpdatePositionMessages.
                    pm.OpenPrice /= insMsg.LotSize;
                    return;
                }
            }
            // waiting for Security
            if (!FixPositionsId.Contains(pm.PositionId))
                FixPositionsId.Add(pm.PositionId);
        }

        #endregion Connection Interface

        #region Handling of Messages from/to TT

        protected virtual void ProcessMessage(Session session, QuickFix.Message msg)
        {
            // Dispatches one queued message by type. Logon and Logout set the session state and
            // error text that WaitForLoginResult and Connect read. Security definitions and market
            // data go to the QuoteItem under the same GetKey, and messages for unsubscribed keys
            // are dropped. Execution reports go to NewOrder, the custom types UAP and UAT go to
            // NewPosition and ProcessGatewayStatus, and other types are ignored.
            if (msg is QuickFix42.Logon)
            {
                session.Connected = true;
                session.LastLoginError = "";
            }
            else if (msg is QuickFix42.Logout)
            {
                QuickFix42.Logout msgLogout = (QuickFix42.Logout)msg;
                session.Connected = false;
                // A Logout without text leaves an empty error, which WaitForLoginResult does not
                // count as a refusal.
                session.LastLoginError = msgLogout.isSetField(58) ? msgLogout.getString(58) : "";
            }
            else if (msg is QuickFix42.Heartbeat) { } // 35=0
            else if (msg is QuickFix42.TestRequest) { } // 35=1
            else if (msg is QuickFix42.SecurityDefinition) // 35=d
            {
                QuickFix42.SecurityDefinition secDef = (QuickFix42.SecurityDefinition)msg;
                string symbol = QuoteItem.GetSymbol(msg);
                string type = msg.getString(167);
                string key = GetKey(symbol, type);
                if (FSubscrItem.ContainsKey(key))
                {
                    // The QuoteItem takes the definition first, so the instrument is already in
                    // its cache when UpdatePositionMessages looks up the lot size.
                    FSubscrItem[key].newMessage(secDef, FITSContainer);
                    UpdatePositionMessages(secDef);
                }
            }
            else if (msg is QuickFix42.MarketDataIncrementalRefresh) // 35=X
            {
                Instrument ins = new Instrument((QuickFix42.MarketDataIncrementalRefresh)msg);
                // Market data is routed by the instrument's name and security type, the same key
                // used when subscribing.
                string key = GetKey(ins.Name, ins.SecType);
                if (FSubscrItem.ContainsKey(key))
                    FSubscrItem[key].newQuote(msg);
            }
            else if (msg is QuickFix42.MarketDataSnapshotFullRefresh) // 35=W
            {
                Instrument ins = new Instrument((QuickFix42.MarketDataSnapshotFullRefresh)msg);
                string key = GetKey(ins.Name, ins.SecType);
                if (FSubscrItem.ContainsKey(key))
                {
                    if (this.Connected)
                        FSubscrItem[key].newQuote(msg);
                    else
                        FSubscrItem[key].newQuote(msg);
                }
            }
            else if (msg is QuickFix42.MarketDataRequestReject
                || msg is QuickFix42.BusinessMessageReject
                || msg is QuickFix42.OrderCancelReject)
            {
                string reject = msg.isSetField(58) ? msg.getString(58) : "";
                // Rejects with the text "Unknown MDReqID" are not shown. Every other reject text
                // is shown to the user; a reject without tag 58 shows an empty text.
                if (reject != "Unknown MDReqID")
                    com.bravoro.zendetro.util.Utils.ShowErrorResponceMessage(reject);
            }
            else if (msg is QuickFix42.ExecutionReport)
            {
                NewOrder((QuickFix42.ExecutionReport)msg);
            }
            else
            {
                string type = msg.getHeader().getString(35);

                if (type == "UAP")
                    NewPosition((QuickFix42.Message)msg);
                else if (type == "UAT")
                    ProcessGatewayStatus((QuickFix42.Message)msg);
            }
        }

        protected override void OnProcess(object message)
        {
            // Runs for each queued container with FSessions locked, which serializes processing
            // with sending, subscribing and connection changes. Messages from sessions no longer
            // in the map, e.g. after Disconnect, are logged and dropped; a failing message is
            // logged, and the base processor still receives the item.
            MessageContainer msgContainer;
            lock (FSessions)
            {
                msgContainer = (MessageContainer)message;
                if (FSessions.ContainsKey(msgContainer.SessionId))
                {
                    try
                    {
                        ProcessMessage(FSessions[msgContainer.SessionId], msgContainer.Message);
                    }
                    catch (Exception exc)
                    {
                        com.bravoro.zendetro.util.Utils.log("Exception " + exc.Message + " during message processing");
                    }
                }
                else
                    com.bravoro.zendetro.util.Utils.log("Unknown SessionID!");
            }
            base.OnProcess(message);
        }

        protected void ProcessMessage(QuickFix.Message msg, QuickFix.SessionID sessionId)
        {
            // Entry point for both engine callbacks: counts the receive, then queues the message
            // with its session id through Push; the work happens later in OnProcess.
            CallOnMsgSndRcv(com.bravoro.zendetro.commons.connection.MessageType.Receive);

            MessageContainer msgContainer = new MessageContainer(msg, sessionId);
            Push(msgContainer);
        }

        protected virtual bool InitTT(string priceSenderId, string orderSenderId, string priceTargetId, string orderTargetId,
            string priceAddress, int pricePort, string orderAddress, int orderPort, bool resetSeqNumbs)
        {
            // Replaces any earlier sessions with a new price session and order session. Both
            // sessions enter FSessions only after both Init calls succeed; an exception returns
            // false and leaves FSessions empty.
            lock (FSessions)
            {
                // Earlier sessions are stopped and dropped from the map.
                foreach (Session session in FSessions.Values)
                    session.Dispose();
                FSessions.Clear();

                try
                {
                    Session feedSession = new Session("FIX.4.2", false);
                    FPriceId =
                        feedSession.Init(priceSenderId, priceTargetId, priceAddress, pricePort, this, "TT", resetSeqNumbs);

                    // The order session's next outgoing sequence number is forced to 5 before its
                    // initiator starts, so the logon and the requests after it follow on from 5.
                    Session orderSession = new Session("FIX.4.2", true);
                    FOrderId =
                        orderSession.Init(orderSenderId, orderTargetId, orderAddress, orderPort, this, "TT", resetSeqNumbs, 5);

                    FSessions.Add(FPriceId, feedSession);
                    FSessions.Add(FOrderId, orderSession);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        protected void SendMessage(QuickFix.Message msg)
        {
            // Sends the message on every open session.
            lock (FSessions)
            {
                foreach (QuickFix.SessionID session in FSessions.Keys)
                    QuickFix.Session.sendToTarget(msg, session);
            }
        }

        protected void SendMessage(QuickFix.Message msg, QuickFix.SessionID id)
        {
            // Drops the message silently when the id is null or not in FSessions, e.g. before
            // Connect or after Disconnect.
            lock (FSessions)
            {
                if (id != null && FSessions.ContainsKey(id))
                {
                    QuickFix.Session.sendToTarget(msg, id);
                }
            }
        }

        protected void QuoteItem_MessageSend(QuoteItem sender, QuickFix.Message msg)
        {
            // Requests raised by a QuoteItem go out on the price session.
            SendMessage(msg, FPriceId);
        }

        protected void QuoteItem_MessageRecieve(QuoteItem sender, com.bravoro.zendetro.message.Message msg)
        {
            // Data decoded by a QuoteItem counts as a receive and goes straight to the listeners,
            // on the thread where the QuoteItem raised it.
            CallOnMsgSndRcv(com.bravoro.zendetro.commons.connection.MessageType.Receive);
            NotifyListeners(msg);
        }

        #region Application Members

        public void fromAdmin(QuickFix.Message msgContainer, QuickFix.SessionID sessionId)
        {
            // Admin messages such as Logon, Logout and heartbeats take the same queued path as
            // application messages, so ProcessMessage sees the logon state changes.
            ProcessMessage(msgContainer, sessionId);
        }

        public void fromApp(QuickFix.Message msgContainer, QuickFix.SessionID sessionId)
        {
            ProcessMessage(msgContainer, sessionId);
        }

        /// <summary>
        /// Nothing happens on create or logon; the logon state comes from the Logon message in
        /// ProcessMessage instead.
        /// </summary>
        public void onCreate(QuickFix.SessionID sessionId)
        {
        }

        public void onLogon(QuickFix.SessionID sessionId)
        {
        }

        public void onLogout(QuickFix.SessionID sessionId)
        {
            // A session of the login, lost without the user's Disconnect (which clears FSessions),
            // raises OnDisconnect once; a refused logon never reached CallOnConnect.
            if (FSessions.ContainsKey(sessionId) && Interlocked.Exchange(ref FLoggedOn, 0) == 1)
                CallOnDisconnect();
        }

        public virtual void toAdmin(QuickFix.Message msgContainer, QuickFix.SessionID sessionId)
        {
            // Every outgoing admin message counts as a send. The Logon carries the password in
            // RawData (96), EncryptMethod (98) 0 and HeartBtInt (108) of 20 seconds.
            CallOnMsgSndRcv(com.bravoro.zendetro.commons.connection.MessageType.Send);
            if (msgContainer is QuickFix42.Logon)
            {
                msgContainer.setField(96, FPassword);
                msgContainer.setField(98, "0");
                msgContainer.setField(108, "20");
            }
        }

        public virtual void toApp(QuickFix.Message msgContainer, QuickFix.SessionID sessionId)
        {
            // Outgoing application messages are only counted as sends; nothing in them is changed.
            CallOnMsgSndRcv(com.bravoro.zendetro.commons.connection.MessageType.Send);
        }
        #endregion Application Members

        #endregion Handling of Messages from/to TT
    }
}
