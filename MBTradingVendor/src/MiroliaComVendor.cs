/*
 * Connects a trading terminal's quote, order, history and message streams to a broker COM manager,
 * reaching every COM member by name through late binding. Connect logs out any earlier session and
 * then calls DoLogin, which creates the manager, advises the three event sinks, logs in, and keeps
 * the quotes and order client objects in fields. When the orders server later reports logged-in,
 * LoadInitialData waits on loginEvent and sends a block of instrument types, routes, accounts and
 * properties. After that block, per-account orders, positions and histories go out as each account
 * finishes loading. Order calls read a Hashtable, scale lots to units, call the COM order client
 * with a by-ref token, and answer with an XML response string. Quote subscriptions are marshalled
 * to the GUI thread, and every market-data or order event is turned into a message that
 * NotifyListeners hands to each registered listener.
 */
namespace DalriRia
{
    using CommonLib;
    using CommonLib.Logs;
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.cash;
    using com.bravoro.zendetro.commons.chart;
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
    using com.bravoro.zendetro.xmlmessage;
    using DalriRia.Authentication;
    using DalriRia.Structs;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using PFMessage = com.bravoro.zendetro.message.Message;
    using Utils = com.bravoro.zendetro.util.Utils;

    /// <summary>
    /// comMgr, quotes and orderClient are null before the first successful login and after
    /// DoLogout. Most reading methods catch every exception and return null, false, an empty string
    /// or an empty list instead of throwing, so callers must handle those results.
    /// </summary>
    public class MiroliaComVendor : IMiroliaQuotesNotify, ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable, IMessageListener
    {
        public const int INVOKE_OK = 0;
        public const int INVOKE_ERROR = -1;
        public const int INVOKE_METHOD_ERROR = 1;
        /// <summary>
        /// Fixed error reply for text and XML messages, which this vendor does not support.
        /// </summary>
        private const string NotSupportedResponse = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><error code=\"-1\">Not supported!</error>";
        /// <summary>
        /// These exchanges are checked on every route to build its comma-separated Exchanges list.
        /// </summary>
        private static string[] exchanges = new string[] { "NNM", "SCM", "NYSE", "AMEX", "OTCBB", "CME", "OPRA", "CBT", "FX", "OTC", "CDN", "CDNX" };
        /// <summary>
        /// The COM manager created by DoLogin. The quotes and orderClient fields come from its
        /// Quotes and OrderClient properties, and DoLogout releases all three.
        /// </summary>
        private object comMgr;
        /// <summary>
        /// Cookie returned by Advise on the manager's connection point. DoLogout passes it back to
        /// Unadvise and then resets it to 0.
        /// </summary>
        private int comMgrCookie;
        private UCOMIConnectionPoint comMgrConnectionPoint;
        /// <summary>
        /// Holding the sink in a field keeps the managed object referenced for as long as it is
        /// advised on the connection point.
        /// </summary>
        private ComMgrEventSink comMgrSink;
        /// <summary>
        /// The order client reached through the manager's OrderClient property. Every order,
        /// account, position, route and history call goes through this object.
        /// </summary>
        private object orderClient;
        private int orderClientCookie;
        private UCOMIConnectionPoint orderClientConnectionPoint;
        private OrderClientEventSink orderClientSink;
        /// <summary>
        /// The quotes object from the manager. AdviseSymbol, UnadviseSymbol, UnadviseAll and
        /// Disconnect are invoked on it.
        /// </summary>
        private object quotes;
        private int quotesCookie;
        private UCOMIConnectionPoint quotesConnectionPoint;
        private QuotesEventSink quotesSink;
        /// <summary>
        /// Local invoker, used only when BaseApplication.App is null. When the application exists,
        /// its own MainGUIInvoker takes its place.
        /// </summary>
        private Form mainGUIInvoker;
        private DBAuthenCheck dbAuthenCheck;
        private PermAuthenCheck permAuthenCheck;
        private CriticalShutdownDelegate criticalShutdown;
        private HealthDelegate stateChange;
        /// <summary>
        /// Boxed DateTime, or null until a quote stamped after 1990 arrives. OnTSData copies its
        /// date onto trade ticks, and OnHealthUpdate clears it when server index 0 logs in.
        /// </summary>
        private object firstQuoteTime;
        private VendorMessageDelegate vendorMessage;
        /// <summary>
        /// Set from the login result by Connect and cleared by Disconnect. It does not follow later
        /// COM connection changes.
        /// </summary>
        private bool connected;
        private bool enableReconnect;
        /// <summary>
        /// Bit flags read by the data handlers: bit 1 gates quote callbacks and bit 2 gates the
        /// initial trading-data block.
        /// </summary>
        private int mode;
        private ConnectStateDelegate onConnect;
        protected ConnectStateDelegate onDisconnect;
        private MessageSndRcvDelegate onMessageSndRcv;
        /// <summary>
        /// Separate history connection that Connect sets up with its own address and credentials,
        /// whether or not the broker login succeeds.
        /// </summary>
        private MIROLIAFixHistoryStream historyStream;
        /// <summary>
        /// Source of instrument types, type settings and per-symbol instrument data such as
        /// LotSize.
        /// </summary>
        private Vendor.data.MiroliaITSContainer instrumentsContainer;
        /// <summary>
        /// Default member id, replaced by a successful login.
        /// </summary>
        private int memId = 425;
        /// <summary>
        /// Credentials used by the parameterless DoLogin. A successful login overwrites them, and
        /// GetAccounts may later replace login with a full account string.
        /// </summary>
        private string login = "";
        private string password = "";
        private string hostId = "0";
        /// <summary>
        /// Serializes the choice and setup of the authentication checker in CheckUser, so
        /// concurrent checks never build two checkers at once.
        /// </summary>
        private object authLock = new object();
        /// <summary>
        /// Each entry is { method name, argument array }, replayed when the GUI invoker becomes
        /// available.
        /// </summary>
        private ArrayList pendingCalls = new ArrayList();
        /// <summary>
        /// Starts unset. Signalled once the COM login call returns, which releases LoadInitialData.
        /// </summary>
        private ManualResetEvent loginEvent = new ManualResetEvent(false);
        /// <summary>
        /// True while no login is in progress. Account-loaded events are processed only while it is
        /// true.
        /// </summary>
        private bool blockTransferDone = true;
        /// <summary>
        /// Registered message listeners. Access is under a lock on the list itself, and
        /// NotifyListeners calls a snapshot outside that lock.
        /// </summary>
        private ArrayList listeners = new ArrayList();
        private int reconnectInterval = 1000;

        /// <summary>
        /// The constructor subscribes to a static application event, so the static event keeps this
        /// vendor referenced until Dispose removes the handler.
        /// </summary>
        public MiroliaComVendor(string name)
        {
            this.historyStream = new MIROLIAFixHistoryStream("HISTORY::" + name);
            com.bravoro.zendetro.BaseApplication.OnMainGUIInvokerChanged += new EventHandler(this.BaseApplication_OnMainGUIInvokerChanged);
            this.instrumentsContainer = new Vendor.data.MiroliaITSContainer(this);
        }

        /// <summary>
        /// Adding a listener that is already present does nothing, so each listener receives a
        /// message at most once.
        /// </summary>
        public virtual void AddListener(IMessageListener listener)
        {
            lock (this.listeners)
            {
                if (!this.listeners.Contains(listener))
                {
                    this.listeners.Add(listener);
                }
            }
        }

        /// <summary>
        /// Removing a listener that is not registered does nothing.
        /// </summary>
        public virtual void RemoveListener(IMessageListener listener)
        {
            lock (this.listeners)
            {
                if (this.listeners.Contains(listener))
                {
                    this.listeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// COM subscription calls are marshalled to the GUI thread. If the application exists but
        /// has no invoker yet, the call is queued and replayed when the invoker appears. Without an
        /// application and without a local invoker, the call is dropped.
        /// </summary>
        protected virtual void Advise(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
        {
            if (com.bravoro.zendetro.BaseApplication.App != null)
            {
                if (com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker != null)
                {
                    com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseCallback(this._Advise), new object[] { pNoitfy, ticker, serviceFlags });
                }
                else
                {
                    lock (this.pendingCalls)
                    {
                        // The method name stored here must match a case in
                        // BaseApplication_OnMainGUIInvokerChanged. An entry with any other name is
                        // never replayed.
                        this.pendingCalls.Add(new object[] { "_Advise", new object[] { pNoitfy, ticker, serviceFlags } });
                    }
                }
            }
            else if (this.mainGUIInvoker != null)
            {
                this.mainGUIInvoker.BeginInvoke(new AdviseCallback(this._Advise), new object[] { pNoitfy, ticker, serviceFlags });
            }
        }

        /// <summary>
        /// The same three-way dispatch as Advise, but for a whole list of tickers, each with its
        /// own flag. Queued entries are stored under "_AdviseGroup".
        /// </summary>
        protected virtual void AdviseGroup(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
        {
            if (com.bravoro.zendetro.BaseApplication.App != null)
            {
                if (com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker != null)
                {
                    com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._AdviseGroup), new object[] { pNoitfy, ticker, serviceFlags });
                }
                else
                {
                    lock (this.pendingCalls)
                    {
                        this.pendingCalls.Add(new object[] { "_AdviseGroup", new object[] { pNoitfy, ticker, serviceFlags } });
                    }
                }
            }
            else if (this.mainGUIInvoker != null)
            {
                this.mainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._AdviseGroup), new object[] { pNoitfy, ticker, serviceFlags });
            }
        }

        protected virtual void BaseApplication_OnMainGUIInvokerChanged(object sender, EventArgs e)
        {
            // The queue is copied under the lock so that BeginInvoke is never called while the
            // lock is held. The queue is not cleared, so every invoker change replays all queued
            // calls again.
            ArrayList list = new ArrayList();
            lock (this.pendingCalls)
            {
                list.AddRange(this.pendingCalls);
            }
            try
            {
                // Each queued entry is { method name, argument array }. The argument array is
                // passed unchanged to the matching delegate, so its element types must fit the _
                // method's parameters.
                foreach (object[] pendingCall in list)
                {
                    string methodName = (string) pendingCall[0];
                    // Names not covered by the cases below are skipped without any log entry.
                    switch (methodName)
                    {
                        case "_AdviseGroup":
                            // Replayed calls reach the same _ methods as a direct call, so they
                            // marshal to the GUI thread in the usual way.
                            com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._AdviseGroup), (object[]) pendingCall[1]);
                            break;
                        case "_Advise":
                            com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseCallback(this._Advise), (object[]) pendingCall[1]);
                            break;
                        case "_UnadviseGroup":
                            com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._UnadviseGroup), (object[]) pendingCall[1]);
                            break;
                        case "_Unadvise":
                            com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseCallback(this._Unadvise), (object[]) pendingCall[1]);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // The first BeginInvoke that throws ends the replay, and entries after it are
                // skipped until the next invoker change.
                Utils.log("MiroliaComVendor::BaseApplication_OnMainGUIInvokerChanged. Message {0}", new object[] { exception.Message });
            }
        }

        /// <summary>
        /// This runs synchronously on the calling thread despite its name. historyParams is passed
        /// as null.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            if (callBack != null)
            {
                // GetHistory blocks until the history stream answers, so the callback runs before
                // BeginGetHistory returns.
                callBack(this.GetHistory(symbol, historyType, period, count, from, null));
            }
            return true;
        }

        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
            // Delegates to the history stream that Connect connected. The broker COM objects play
            // no part in history.
            return this.historyStream.GetHistory(symbol, historyType, period, count, from, historyParams);
        }

        protected virtual void BeginGetReportCallback(object state)
        {
            // The state array is { table, callback }, in the order BeginGetReport builds it.
            object[] param = (object[]) state;
            Hashtable pTable = (Hashtable) param[0];
            ReportSreamCallback callback = (ReportSreamCallback) param[1];
            XmlDocument doc = this.GetReport(pTable);
            if (callback != null)
            {
                callback(pTable, doc);
            }
        }

        public virtual bool BeginGetReport(Hashtable pTable, ReportSreamCallback callBack)
        {
            // Each Begin* call queues its work and returns true at once. The real result reaches
            // the caller only through the callback.
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.BeginGetReportCallback), new object[] { pTable, callBack });
            return true;
        }

        /// <summary>
        /// No report is built here, so every BeginGetReport callback receives a null document.
        /// </summary>
        public virtual XmlDocument GetReport(Hashtable pTable)
        {
            return null;
        }

        private void PlaceOrderCallback(object state)
        {
            // The state array is { paramsTable, callback }. If PlaceOrder throws, for example on a
            // bad cast, the exception leaves this method before the callback is reached, so the
            // callback is not called.
            object[] objArray = (object[]) state;
            string response = this.PlaceOrder((Hashtable) objArray[0]);
            OrderStreamCallback callback = (OrderStreamCallback) objArray[1];
            if (callback != null)
            {
                callback(response);
            }
        }

        public virtual string PlaceOrder(Hashtable paramsTable)
        {
            string orderToken = "";
            // Each value is unboxed to its exact type. A key that holds a differently typed value,
            // such as an int stored under dPrice, throws InvalidCastException out of PlaceOrder.
            // Only lVolume is read through ToString and parsed.
            int buySell = paramsTable.ContainsKey("lBuySell") ? (int) paramsTable["lBuySell"] : -1;
            string volume = paramsTable.ContainsKey("lVolume") ? paramsTable["lVolume"].ToString() : "-1";
            string symbol = paramsTable.ContainsKey("bstrSymbol") ? (string) paramsTable["bstrSymbol"] : "";
            double price = paramsTable.ContainsKey("dPrice") ? (double) paramsTable["dPrice"] : 0.0;
            double stopPrice = paramsTable.ContainsKey("dStopPrice") ? (double) paramsTable["dStopPrice"] : 0.0;
            int tif = paramsTable.ContainsKey("lTif") ? (int) paramsTable["lTif"] : 0;
            int capacity = paramsTable.ContainsKey("lCapacity") ? (int) paramsTable["lCapacity"] : 0;
            int ordType = paramsTable.ContainsKey("lOrdType") ? (int) paramsTable["lOrdType"] : 0;
            // Order type 10073 is submitted as 10032, with the stop price moved into the price
            // slot. CreateOpenOrderMessage maps 10032 back to 10073 on the way out.
            if (ordType == 10073)
            {
                price = stopPrice;
                ordType = 10032;
            }
            int volType = paramsTable.ContainsKey("lVolType") ? (int) paramsTable["lVolType"] : 0;
            int displayQty = paramsTable.ContainsKey("lDisplayQty") ? (int) paramsTable["lDisplayQty"] : 0;
            // pAcct may be a terminal Account, which is converted below, or any other object,
            // which is passed to COM as it is.
            object account = paramsTable.ContainsKey("pAcc") ? paramsTable["pAcc"] : null;
            string market = paramsTable.ContainsKey("bstrMarket") ? (string) paramsTable["bstrMarket"] : "";
            string prefMMID = paramsTable.ContainsKey("bstrPrefMMID") ? (string) paramsTable["bstrPrefMMID"] : "";
            double priceOther = paramsTable.ContainsKey("dPriceOther") ? (double) paramsTable["dPriceOther"] : 0.0;
            double priceOther2 = paramsTable.ContainsKey("dPriceOther2") ? (double) paramsTable["dPriceOther2"] : 0.0;
            long timeActivate = paramsTable.ContainsKey("timeActivate") ? (long) paramsTable["timeActivate"] : 0L;
            long timeExpire = paramsTable.ContainsKey("timeExpire") ? (long) paramsTable["timeExpire"] : 0L;
            int expMonth = paramsTable.ContainsKey("lExpMonth") ? (int) paramsTable["lExpMonth"] : 0;
            int expYear = paramsTable.ContainsKey("lExpYear") ? (int) paramsTable["lExpYear"] : 0;
            double strikePrice = paramsTable.ContainsKey("dStrikePrice") ? (double) paramsTable["dStrikePrice"] : 0.0;
            int condType = paramsTable.ContainsKey("lCondType") ? (int) paramsTable["lCondType"] : 0;
            int priceVsSpeed = paramsTable.ContainsKey("lPriceVsSpeed") ? (int) paramsTable["lPriceVsSpeed"] : 0;
            // An Account from the terminal is swapped for the broker's own account object, found
            // by bank, branch, customer and number. If no match is found, account ends up null.
            if (account is Account)
            {
                IMBTAccount miroliaAccount = (IMBTAccount) account;
                account = this.GetAccount(miroliaAccount.Bank, miroliaAccount.Branch, miroliaAccount.Customer, ((Account) account).AcctNumber);
            }
            try
            {
                if (account != null)
                {
                    Logger.WriteLog("STATE OF ACCOUNT: {0}", new object[] { Utils.GetProperty(account, "State") });
                    // Loading the account before submitting forces its state to be fetched. A
                    // failure is logged and the order is still submitted.
                    Utils.InvokeVoidMethod(account, "Load", new object[0]);
                }
                else
                {
                    Logger.WriteLog("NULL ACCOUNT!!!", new object[0]);
                }
            }
            catch (Exception)
            {
                Logger.WriteLog("CANN'T see WHAT account STATE is! ", new object[0]);
            }
            // The volume is parsed with the current culture and then truncated toward zero.
            // Example: "2.9" with a dot-decimal culture gives 2. A missing volume gives -1.
            int quantity = (int) double.Parse(volume);
            InstrumentMessage instrument = this.GetInstrumentMessage(symbol);
            if ((instrument != null) && (instrument.LotSize != 0))
            {
                // The terminal counts in lots while the broker counts in units. Example: 3 lots
                // with LotSize 100 sends 300. A LotSize of 0 leaves the value as given.
                quantity *= instrument.LotSize;
            }
            // timeActivate and timeExpire are tick counts, so a missing value of 0 becomes
            // DateTime.MinValue. Every other argument is passed in the position the COM Submit
            // call expects.
            int result = this.SubmitOrder(buySell, quantity, symbol, price, stopPrice, tif, capacity, ordType, volType, displayQty, account, market, prefMMID, priceOther, priceOther2, new DateTime(timeActivate), new DateTime(timeExpire), expMonth, expYear, strikePrice, condType, priceVsSpeed, ref orderToken);
            // A result of 0 gives response kind 6 with the account and token. Any other result
            // gives kind 1 with the token, which stays empty when the COM call threw.
            if (result == 0)
            {
                return XMLResponseFactory.GetResponse(6, new object[] { -1, account, orderToken });
            }
            return XMLResponseFactory.GetResponse(1, new object[] { -1, orderToken });
        }

        public virtual bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            // The Hashtable is passed by reference to the queued work, so the caller should not
            // change it until the callback has fired.
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.PlaceOrderCallback), new object[] { paramsTable, callBack });
            return true;
        }

        private void CancelOrderCallback(object state)
        {
            // The state array is { orderId, parameters, callback }, in the order BeginCancelOrder
            // builds it.
            object[] objArray = (object[]) state;
            string response = this.CancelOrder(objArray[0], (Hashtable) objArray[1]);
            OrderStreamCallback callback = (OrderStreamCallback) objArray[2];
            if (callback != null)
            {
                callback(response);
            }
        }

        public virtual string CancelOrder(object orderId, Hashtable parameters)
        {
            // After this block, account is either an account-number string or null, and that value
            // chooses among the three cancel paths below.
            object account = null;
            if (parameters.ContainsKey("account"))
            {
                account = parameters["account"];
                if (account is Account)
                {
                    // Only an Account or a string selects the bulk-cancel paths. Any other type
                    // falls back to cancelling the single order.
                    account = ((Account) account).AcctNumber;
                }
                else if (account is string)
                {
                    account = account.ToString();
                }
                else
                {
                    account = null;
                }
            }
            // This check runs after parameters has already been read through ContainsKey above, so
            // a null table throws before it is reached.
            string symbol = (parameters != null) ? ((string) parameters["symbol"]) : null;
            // Without an account this cancels the single order. With an account and no symbol it
            // cancels all of that account's orders. With both it cancels by account and symbol.
            if (account == null)
            {
                string ordTok = "";
                // orderId is converted with ToString, so a null orderId throws here rather than
                // returning an error response.
                if (this.CancelOrder(orderId.ToString(), ref ordTok) == 0)
                {
                    // Success returns response kind 7 with the original order id. Failure returns
                    // kind 1 with whatever token the COM call left.
                    return XMLResponseFactory.GetResponse(7, new object[] { orderId });
                }
                return XMLResponseFactory.GetResponse(1, new object[] { -1, ordTok });
            }
            if (symbol == null)
            {
                string allTok = "";
                // The bulk paths look the account up by its number through GetAccount(string). A
                // number with no matching account fails with the token "Account not found. ".
                if (this.CancelAllOrder(account.ToString(), ref allTok) == 0)
                {
                    return XMLResponseFactory.GetResponse(8, new object[] { account });
                }
                return XMLResponseFactory.GetResponse(1, new object[] { -1, allTok });
            }
            string symbolTok = "";
            if (this.CancelAllOrdersBySymbol(account.ToString(), symbol, ref symbolTok) == 0)
            {
                return XMLResponseFactory.GetResponse(9, new object[] { account, symbol });
            }
            return XMLResponseFactory.GetResponse(1, new object[] { -1, symbolTok });
        }

        public virtual bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.CancelOrderCallback), new object[] { orderId, parameters, callBack });
            return true;
        }

        private void ReplaceOrderCallback(object state)
        {
            // State is { orderId, parameters, callback }. The callback is read with 'as', so a
            // value of the wrong type counts as no callback here, while the other callbacks cast
            // and would throw.
            object[] objArray = (object[]) state;
            string response = this.ReplaceOrder(objArray[0], (Hashtable) objArray[1]);
            OrderStreamCallback callback = objArray[2] as OrderStreamCallback;
            if (callback != null)
            {
                callback(response);
            }
        }

        public virtual string ReplaceOrder(object orderId, Hashtable paramsTable)
        {
            // Commas become dots and the numbers are parsed with a fixed "." separator, so both
            // "1,5" and "1.5" read as 1.5 whatever the culture. The tif string is parsed without
            // this provider.
            string quantity = paramsTable.ContainsKey("lQuantity") ? paramsTable["lQuantity"].ToString().Replace(',', '.') : "0";
            string displayQty = paramsTable.ContainsKey("lDisplayQty") ? paramsTable["lDisplayQty"].ToString().Replace(',', '.') : "0";
            string ordTypeStr = paramsTable.ContainsKey("lOrdType") ? paramsTable["lOrdType"].ToString().Replace(',', '.') : "0";
            string tif = paramsTable.ContainsKey("lTif") ? paramsTable["lTif"].ToString().Replace(',', '.') : "0";
            string price = paramsTable.ContainsKey("dPrice") ? paramsTable["dPrice"].ToString().Replace(',', '.') : "0.0";
            string stopLimit = paramsTable.ContainsKey("dStopLimit") ? paramsTable["dStopLimit"].ToString().Replace(',', '.') : "0.0";
            // ordType and tif go through int.Parse, so they must be whole-number strings. A
            // decimal form such as "2.0" throws.
            int ordType = int.Parse(ordTypeStr);
            // The same 10073-to-10032 mapping as in PlaceOrder. The price is not swapped here,
            // because the change call carries price and stopLimit separately.
            if (ordType == 10073)
            {
                ordType = 10032;
            }
            string respToken = "";
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            // Quantity and display quantity are truncated to int and passed as given. Unlike
            // PlaceOrder, no lot-size scaling is applied here.
            int result = this.ChangeOrder(orderId.ToString(), (int) double.Parse(quantity, provider), (int) double.Parse(displayQty, provider), ordType, int.Parse(tif), double.Parse(price, provider), double.Parse(stopLimit, provider), ref respToken);
            if (result == 0)
            {
                // Success returns response kind 10 with the order id as a string.
                return XMLResponseFactory.GetResponse(10, new object[] { -1, orderId.ToString() });
            }
            return XMLResponseFactory.GetResponse(1, new object[] { -1, respToken });
        }

        public virtual bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.ReplaceOrderCallback), new object[] { orderId, parameters, callBack });
            return true;
        }

        private void ClosePositionCallback(object state)
        {
            // The state array is { paramsTable, callback }.
            object[] objArray = (object[]) state;
            string response = this.ClosePosition((Hashtable) objArray[0]);
            OrderStreamCallback callback = (OrderStreamCallback) objArray[1];
            if (callback != null)
            {
                callback(response);
            }
        }

        public virtual string ClosePosition(Hashtable paramsTable)
        {
            // The account key must hold an Account. A missing key gives null, and
            // account.AcctNumber then throws below.
            Account account = (Account) paramsTable["account"];
            string symbol = (string) paramsTable["symbol"];
            string quantityStr = paramsTable.ContainsKey("lQuantity") ? paramsTable["lQuantity"].ToString() : "-1";
            paramsTable["posId"].ToString();
            string respToken = "";
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            // The quantity is parsed with a "." decimal separator whatever the current culture, so
            // "3.0" reads as 3.
            int quantity = (int) double.Parse(quantityStr, provider);
            InstrumentMessage instrument = this.GetInstrumentMessage(symbol);
            if ((instrument != null) && (instrument.LotSize != 0))
            {
                // The lot size multiplies after parsing. A missing quantity stays -1 and becomes
                // -LotSize, which is still negative, so ClosePosition closes the whole position.
                quantity *= instrument.LotSize;
            }
            // AcctNumber may be the full "bank:branch:customer:account" form, which the string
            // overload cuts down to its last part before the lookup.
            if (this.ClosePosition(account.AcctNumber, symbol, quantity, ref respToken) == 0)
            {
                // Success returns response kind 11 with the account number, symbol and token.
                return XMLResponseFactory.GetResponse(11, new object[] { -1, account.AcctNumber, symbol, respToken });
            }
            return XMLResponseFactory.GetResponse(1, new object[] { -1, respToken });
        }

        public virtual bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.ClosePositionCallback), new object[] { parameters, callBack });
            return true;
        }

        /// <summary>
        /// The callback receives the fixed not-supported error at once, on the calling thread, and
        /// nothing is sent.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            if (callBack != null)
            {
                callBack(this, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><error code=\"-1\">Not supported!</error>");
            }
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
            {
                callBack(this, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><error code=\"-1\">Not supported!</error>");
            }
        }

        /// <summary>
        /// Text and XML messages are never sent, and the same fixed error string is returned.
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            return NotSupportedResponse;
        }

        public string SendXmlMessage(string message)
        {
            return NotSupportedResponse;
        }

        /// <summary>
        /// The callback gets back the symbol and services it passed in, not the subscription
        /// outcome, because Subscribe returns false in every case.
        /// </summary>
        public virtual void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.BeginSubscribeCallback), new object[] { symbol, callBack, services });
        }

        protected virtual void BeginSubscribeCallback(object state)
        {
            // The state array is { symbol, callback, services }. The callback fires only after
            // Subscribe has queued the GUI-thread advise, not after that advise has run.
            object[] objArray = (object[]) state;
            this.Subscribe((string) objArray[0], (object[]) objArray[2]);
            if (objArray[1] != null)
            {
                ((SubcribeCallbackDelegate) objArray[1])((string) objArray[0], (object[]) objArray[2]);
            }
        }

        public virtual void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.BeginSubscribeGroupCallback), new object[] { symbols, callBack, services });
        }

        /// <summary>
        /// The state array is { symbols, callback, services }. services[0] must be an int array, or
        /// SubscribeGroup throws before the callback fires.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] objArray = (object[]) state;
            this.SubscribeGroup((string[]) objArray[0], (object[]) objArray[2]);
            if (objArray[1] != null)
            {
                ((SubcribeGroupCallbackDelegate) objArray[1])((string[]) objArray[0], (object[]) objArray[2]);
            }
        }

        public virtual void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.BeginUnsubscribeCallback), new object[] { symbol, callBack, services });
        }

        /// <summary>
        /// Same order as BeginSubscribeCallback, but Unsubscribe is called instead of Subscribe.
        /// </summary>
        protected virtual void BeginUnsubscribeCallback(object state)
        {
            object[] objArray = (object[]) state;
            this.Unsubscribe((string) objArray[0], (object[]) objArray[2]);
            if (objArray[1] != null)
            {
                ((SubcribeCallbackDelegate) objArray[1])((string) objArray[0], (object[]) objArray[2]);
            }
        }

        /// <summary>
        /// Queues a group unsubscribe. The callback receives the same symbols and services after
        /// UnSubscribeGroup has queued its GUI-thread work.
        /// </summary>
        public virtual void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.BeginUnSubscribeGroupCallback), new object[] { symbols, callBack, services });
        }

        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] objArray = (object[]) state;
            this.UnSubscribeGroup((string[]) objArray[0], (object[]) objArray[2]);
            if (objArray[1] != null)
            {
                ((SubcribeGroupCallbackDelegate) objArray[1])((string[]) objArray[0], (object[]) objArray[2]);
            }
        }

        /// <summary>
        /// Cancels one order through the COM Cancel method. The second argument is a by-ref token
        /// slot that starts empty.
        /// </summary>
        public int CancelOrder(string ordNum, ref string ordTok)
        {
            int result;
            try
            {
                object client = this.orderClient;
                object[] args = new object[] { ordNum, "" };
                ParameterModifier modifier = new ParameterModifier(args.Length);
                // The last argument is marked by-ref, so InvokeMember copies the token written by
                // COM back into args.
                modifier[args.Length - 1] = true;
                ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
                // InvokeMember on a COM object dispatches by name through IDispatch, so a
                // misspelled member fails only at run time and ends in the catch below.
                bool accepted = (bool) client.GetType().InvokeMember("Cancel", BindingFlags.InvokeMethod, null, client, args, modifiers, null, null);
                ordTok = (string) args[args.Length - 1];
                // The outbound-traffic event fires only when the COM call returned without
                // throwing, whether it accepted or refused the cancel.
                this.CallOnMsgSndRcv(MessageType.OUT);
                // Return codes are 0 when COM accepted the call, -1 when it returned false, and 1
                // when the call threw. PlaceOrder and the others treat only 0 as success.
                result = accepted ? 0 : -1;
            }
            catch (Exception)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Sends a replace through the COM Replace method with ten arguments. Only the ten-slot
        /// order and the by-ref last slot matter to the call.
        /// </summary>
        public int ChangeOrder(string orderNumber, int quantity, int displayQuantity, int ordType, int tif, double price, double stopLimit, ref string respToken)
        {
            int result;
            try
            {
                object client = this.orderClient;
                object[] args = new object[10];
                args[0] = orderNumber;
                args[1] = quantity;
                args[2] = displayQuantity;
                args[3] = ordType;
                args[4] = tif;
                args[5] = price;
                args[6] = stopLimit;
                args[7] = 0.0;
                args[8] = 0.0;
                args[9] = "";
                ParameterModifier modifier = new ParameterModifier(args.Length);
                // The by-ref token is in the tenth slot. Slots 7 and 8 are sent as 0.0.
                modifier[args.Length - 1] = true;
                ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
                bool accepted = (bool)client.GetType().InvokeMember("Replace", BindingFlags.InvokeMethod, null, client, args, modifiers, null, null);
                // The token is copied back after the call, as in CancelOrder.
                respToken = (string)args[args.Length - 1];
                this.CallOnMsgSndRcv(MessageType.OUT);
                result = accepted ? 0 : -1;
            }
            catch (Exception)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Not-found returns 1 here, the same code as an exception, while ClosePosition returns -1
        /// for its not-found cases. CancelOrder treats every nonzero code alike.
        /// </summary>
        public int CancelAllOrder(string accNumber, ref string ordTok)
        {
            try
            {
                object openOrders = Utils.GetProperty(this.orderClient, "OpenOrders");
                object account = this.GetAccount(accNumber);
                if (account != null)
                {
                    // CancelAll receives the COM account object itself, not its number.
                    Utils.InvokeMethod(openOrders, "CancelAll", new object[] { account });
                    this.CallOnMsgSndRcv(MessageType.OUT);
                    ordTok = "Success";
                    return 0;
                }
                ordTok = "Account not found. ";
                return 1;
            }
            catch (Exception)
            {
                ordTok = "Could not cancel all open orders of account # " + accNumber;
                return 1;
            }
        }

        /// <summary>
        /// Same flow as CancelAllOrder, but CancelAllByAcctSymbol limits the cancel to one symbol
        /// within the account.
        /// </summary>
        public int CancelAllOrdersBySymbol(string accNumber, string symbol, ref string ordTok)
        {
            try
            {
                object openOrders = Utils.GetProperty(this.orderClient, "OpenOrders");
                object account = this.GetAccount(accNumber);
                if (account != null)
                {
                    Utils.InvokeMethod(openOrders, "CancelAllByAcctSymbol", new object[] { account, symbol });
                    this.CallOnMsgSndRcv(MessageType.OUT);
                    ordTok = "Success";
                    return 0;
                }
                ordTok = "Account not found. ";
                return 1;
            }
            catch (Exception)
            {
                ordTok = "Could not cancel all open orders of account # " + accNumber;
                return 1;
            }
        }

        /// <summary>
        /// Return codes are 0 on success, -1 when the account or position is not found or COM
        /// refuses the close, and 1 when a call throws.
        /// </summary>
        public int ClosePosition(string accNumber, string symbol, int quantity, ref string respToken)
        {
            try
            {
                object client = this.orderClient;
                string[] parts = accNumber.Split(new char[] { ':' });
                // A full "bank:branch:customer:account" string is cut to its account part before
                // the lookup. Any other shape is used as given.
                if (parts.Length == 4)
                {
                    accNumber = parts[3];
                }
                object account = this.GetAccount(accNumber);
                if (account == null)
                {
                    respToken = "Account not found";
                    return -1;
                }
                object positions = Utils.GetProperty(client, "Positions");
                // Find on the Positions collection matches by account object and symbol. A null
                // result means the account holds no position in that symbol.
                object position = Utils.InvokeMethod(positions, "Find", new object[] { account, symbol });
                if (position == null)
                {
                    respToken = "Position not found";
                    return -1;
                }
                bool closed;
                // Zero or a positive quantity closes part of the position. Any negative value
                // closes all of it.
                if (quantity >= 0)
                {
                    closed = (bool) Utils.InvokeMethod(position, "ClosePartial", new object[] { quantity });
                }
                else
                {
                    closed = (bool) Utils.InvokeMethod(position, "Close", new object[0]);
                }
                // The outbound event fires after the close call returns, whether it was accepted
                // or refused.
                this.CallOnMsgSndRcv(MessageType.OUT);
                if (closed)
                {
                    respToken = "Success";
                    return 0;
                }
                respToken = "Could not close position of " + symbol + " of account #" + accNumber;
                return -1;
            }
            catch (Exception)
            {
                respToken = "Error occured while closing position of " + symbol + " of account #" + accNumber;
                return 1;
            }
        }

        public int SubmitOrder(int buySell, int volume, string symbol, double price, double stopPrice, int tif, int capacity, int ordType, int volType, int displayQty, object acct, string market, string prefMMID, double priceOther, double priceOther2, DateTime timeActivate, DateTime timeExpire, int expMonth, int expYear, double strikePrice, int condType, int priceVsSpeed, ref string ordToken)
        {
            int result;
            try
            {
                // The final "" is the token slot. COM fills it, and it is read back from the same
                // array after the call.
                object[] args = new object[] { buySell, volume, symbol, price, stopPrice, tif, capacity, ordType, volType, displayQty, acct, market, prefMMID, priceOther, priceOther2, timeActivate, timeExpire, expMonth, expYear, strikePrice, condType, priceVsSpeed, "" };
                ParameterModifier modifier = new ParameterModifier(args.Length);
                // The token is the 23rd by-ref argument. The argument order must match the COM
                // Submit signature exactly.
                modifier[args.Length - 1] = true;
                ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
                bool accepted = (bool) this.orderClient.GetType().InvokeMember("Submit", BindingFlags.InvokeMethod, null, this.orderClient, args, modifiers, null, null);
                this.CallOnMsgSndRcv(MessageType.OUT);
                // The token is read after the traffic event fires. A handler on OnMessageSndRcv
                // therefore cannot see it yet.
                ordToken = (string) args[args.Length - 1];
                Logger.WriteLog("TOKEN!!!: {0}", new object[] { ordToken });
                result = accepted ? 0 : -1;
            }
            catch (Exception)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Logs in with the stored credentials. If none were ever set, these are member 425, an
        /// empty login and host "0".
        /// </summary>
        public LoginResult DoLogin()
        {
            return this.DoLogin(this.memId, this.login, this.password, this.hostId);
        }

        public LoginResult DoLogin(int memberId, string login, string password, string hostId)
        {
            // Connection points, sinks, cookies and COM objects are built in locals, so a
            // half-finished login never overwrites the current fields.
            UCOMIConnectionPoint comMgrPoint = null;
            UCOMIConnectionPoint quotesPoint = null;
            UCOMIConnectionPoint orderClientPoint = null;
            ComMgrEventSink comMgrEvents = null;
            OrderClientEventSink orderClientEvents = null;
            QuotesEventSink quotesEvents = null;
            int comMgrEventsCookie = 0;
            int quotesEventsCookie = 0;
            int orderClientEventsCookie = 0;
            object newComMgr = null;
            object newOrderClient = null;
            object newQuotes = null;
            Type comMgrType;
            bool loggedIn = false;
            try
            {
                // MBT_COMMGR_TYPE (a type name) stands for the manager registered under the CLSID.
                string comMgrTypeName = Environment.GetEnvironmentVariable("MBT_COMMGR_TYPE");
                comMgrType = string.IsNullOrEmpty(comMgrTypeName) ? Type.GetTypeFromCLSID(new Guid("31C0BC9B-2250-4964-A582-BA03058BAC93")) : Type.GetType(comMgrTypeName, true);
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Do login of MIROLIA Server failed with message {0}", new object[] { exception.Message });
                // Type.GetType with throwOnError set to true throws for an unknown type name,
                // which ends up here and returns ComObjectNotRegistered.
                return LoginResult.ComObjectNotRegistered;
            }
            try
            {
                // The second argument allows a non-public parameterless constructor when a managed
                // type is named through the environment variable.
                newComMgr = Activator.CreateInstance(comMgrType, true);
                try
                {
                    // Some manager versions may not expose EnableSplash, so a failure here is
                    // ignored and login goes on.
                    newComMgr.GetType().InvokeMember("EnableSplash", BindingFlags.InvokeMethod, null, newComMgr, new object[] { false });
                }
                catch (Exception)
                {
                }
                // The order must match the COM DoLogin signature: member id, login, password, host
                // id.
                object[] args = new object[] { memberId, login, password, hostId };
                // If the object does not expose a connection point container, no manager sink is
                // advised and login still goes ahead.
                UCOMIConnectionPointContainer container = newComMgr as UCOMIConnectionPointContainer;
                if (container != null)
                {
                    Guid comMgrEventsId = new Guid("C1BFDB98-EF46-4AEE-BB35-C36DEC8E6886");
                    container.FindConnectionPoint(ref comMgrEventsId, out comMgrPoint);
                    if (comMgrPoint != null)
                    {
                        comMgrEvents = new ComMgrEventSink(this);
                        comMgrPoint.Advise(comMgrEvents, out comMgrEventsCookie);
                    }
                }
                // The event is reset before the blocking login and set after it, whatever the
                // result, so LoadInitialData never waits forever once DoLogin returns normally.
                this.loginEvent.Reset();
                // The flag is cleared before login so that account-loaded events raised during
                // login are dropped until LoadInitialData finishes the block transfer.
                this.blockTransferDone = false;
                // This call blocks until the COM login finishes, and health events may fire on the
                // manager sink while it runs.
                loggedIn = (bool) newComMgr.GetType().InvokeMember("DoLogin", BindingFlags.InvokeMethod, null, newComMgr, args);
                // An exception in DoLogin skips this Set. Any LoadInitialData already waiting then
                // stays blocked until a later login sets the event.
                this.loginEvent.Set();
                if (loggedIn)
                {
                    // Quotes and OrderClient are read only after a successful login. A failure in
                    // either call is caught below, and login is then reported as failed.
                    newQuotes = newComMgr.GetType().InvokeMember("Quotes", BindingFlags.GetProperty, null, newComMgr, null);
                    container = newQuotes as UCOMIConnectionPointContainer;
                    if (container != null)
                    {
                        Guid quotesEventsId = new Guid("C13BD25A-B87F-4EFF-924C-F7109261A394");
                        // FindConnectionPoint leaves quotesPoint null when the interface is not
                        // offered. In that case no quote sink is advised, and login is still
                        // reported as OK.
                        container.FindConnectionPoint(ref quotesEventsId, out quotesPoint);
                        if (quotesPoint != null)
                        {
                            quotesEvents = new QuotesEventSink(this);
                            quotesPoint.Advise(quotesEvents, out quotesEventsCookie);
                        }
                    }
                    newOrderClient = newComMgr.GetType().InvokeMember("OrderClient", BindingFlags.GetProperty, null, newComMgr, null);
                    if (newOrderClient != null)
                    {
                        // SilentMode is set before subscribing to events and before Connect.
                        newOrderClient.GetType().InvokeMember("SilentMode", BindingFlags.SetProperty, null, newOrderClient, new object[] { true });
                        container = newOrderClient as UCOMIConnectionPointContainer;
                        if (container != null)
                        {
                            Guid orderClientEventsId = new Guid("08A3886E-798F-4F9D-9130-871326590FE7");
                            container.FindConnectionPoint(ref orderClientEventsId, out orderClientPoint);
                            if (orderClientPoint != null)
                            {
                                orderClientEvents = new OrderClientEventSink(this);
                                orderClientPoint.Advise(orderClientEvents, out orderClientEventsCookie);
                            }
                        }
                        try
                        {
                            // A Connect failure is swallowed. Login is still reported as OK, and
                            // the order client state shows up later through health and connect
                            // events.
                            Utils.InvokeVoidMethod(newOrderClient, "Connect", new object[0]);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // Without an order client, login still succeeds. The order and account
                        // methods then fail inside their own catch blocks and return empty or
                        // error results.
                        Logger.WriteLog("Could not get Order Interface!", new object[0]);
                    }
                }
                else
                {
                    // On a failed login only the manager is released. No quotes or order client
                    // were obtained from it.
                    Marshal.ReleaseComObject(newComMgr);
                }
            }
            catch (Exception exception2)
            {
                // loggedIn is forced to false, so a thrown error gives the same InvalidPassword
                // result as refused credentials.
                Logger.WriteLog("Do login of MIROLIA Server failed with message {0}", new object[] { exception2.Message });
                loggedIn = false;
            }
            // New COM objects, sinks and cookies replace the fields only after a successful login.
            // On failure the fields keep their earlier values, which Connect has already cleared
            // through DoLogout.
            if (loggedIn)
            {
                this.comMgr = newComMgr;
                this.orderClient = newOrderClient;
                this.quotes = newQuotes;
                this.comMgrCookie = comMgrEventsCookie;
                this.orderClientCookie = orderClientEventsCookie;
                this.quotesCookie = quotesEventsCookie;
                this.comMgrConnectionPoint = comMgrPoint;
                this.quotesConnectionPoint = quotesPoint;
                this.orderClientConnectionPoint = orderClientPoint;
                this.comMgrSink = comMgrEvents;
                this.orderClientSink = orderClientEvents;
                this.quotesSink = quotesEvents;
                this.memId = memberId;
                this.login = login;
                this.password = password;
                this.hostId = hostId;
                Logger.WriteLog("Mirolia Interface. Login successful. ", new object[0]);
                return LoginResult.OK;
            }
            // Refused credentials and every error after the manager was created both end here with
            // InvalidPassword.
            Logger.WriteLog("Do login of MIROLIA Server failed. Invalid login/Password, or COM object is in use", new object[0]);
            return LoginResult.InvalidPassword;
        }

        /// <summary>
        /// Teardown runs quotes first, then the order client, then the manager. Each step has its
        /// own try, so one failure does not stop the rest, and the result is always OK.
        /// </summary>
        public LoginResult DoLogout()
        {
            try
            {
                // Event sinks are unadvised before their COM objects are released, because a
                // cookie cannot be used once the object is gone.
                if (this.quotesConnectionPoint != null)
                {
                    this.quotesConnectionPoint.Unadvise(this.quotesCookie);
                }
                this.quotesCookie = 0;
                this.quotesConnectionPoint = null;
                this.quotesSink = null;
            }
            catch (Exception)
            {
            }
            try
            {
                // Only the quotes object is told to disconnect. The order client and manager are
                // only released.
                Utils.InvokeVoidMethod(this.quotes, "Disconnect", new object[0]);
                // Each COM object is released three times to drop the extra references the runtime
                // wrappers may hold. Once the count reaches zero, later calls throw, and the
                // surrounding catch absorbs that.
                for (int i = 0; i < 3; i++)
                {
                    Marshal.ReleaseComObject(this.quotes);
                }
            }
            catch (Exception)
            {
            }
            // Each field is set to null outside its try, so it is cleared even when the release
            // throws.
            this.quotes = null;
            try
            {
                if (this.orderClientConnectionPoint != null)
                {
                    this.orderClientConnectionPoint.Unadvise(this.orderClientCookie);
                }
                this.orderClientCookie = 0;
                this.orderClientConnectionPoint = null;
                this.orderClientSink = null;
            }
            catch (Exception)
            {
            }
            try
            {
                for (int j = 0; j < 3; j++)
                {
                    Marshal.ReleaseComObject(this.orderClient);
                }
            }
            catch (Exception)
            {
            }
            this.orderClient = null;
            try
            {
                if (this.comMgrConnectionPoint != null)
                {
                    this.comMgrConnectionPoint.Unadvise(this.comMgrCookie);
                }
                this.comMgrCookie = 0;
                this.comMgrConnectionPoint = null;
                this.comMgrSink = null;
            }
            catch (Exception)
            {
            }
            try
            {
                for (int k = 0; k < 3; k++)
                {
                    Marshal.ReleaseComObject(this.comMgr);
                }
            }
            catch (Exception)
            {
            }
            this.comMgr = null;
            // Forcing a full collection finalizes any remaining runtime wrappers so the COM server
            // can shut down.
            GC.GetTotalMemory(true);
            return LoginResult.OK;
        }

        public virtual bool Connect(Hashtable paramTable)
        {
            // Logging out first releases any earlier session objects. The fields are then empty if
            // the new login fails.
            this.DoLogout();
            // user and password are cast to string, so a non-string value throws before any login
            // is tried.
            string user = (string)paramTable["user"];
            string password = (string)paramTable["password"];
            object value = paramTable["memId"];
            // The default member id is 425, the same as the field default, used when no memId is
            // given.
            int memberId = 425;
            if (value != null)
            {
                if (value is DynProperty)
                {
                    // A DynProperty value must hold a boxed int here. A value of any other type
                    // throws InvalidCastException.
                    memberId = (int)((DynProperty) value).Value;
                }
                else if (value is int)
                {
                    memberId = (int) value;
                }
                else
                {
                    // Any other type goes through ToString and int.Parse. Example: the string
                    // "425" gives 425, while a non-numeric string throws.
                    memberId = int.Parse(value.ToString());
                }
            }
            string hostId = "0";
            value = paramTable["hostVersion"];
            if (value is DynProperty)
            {
                // Here the DynProperty value must be a string, or the cast throws.
                hostId = (string)((DynProperty) value).Value;
            }
            else if (value != null)
            {
                hostId = value.ToString();
            }
            // The history stream below is connected whether or not the broker login succeeds.
            bool loggedIn = this.DoLogin(memberId, user, password, hostId) == LoginResult.OK;
            if (loggedIn)
            {
                // These repeat the assignments DoLogin already made on success, and they happen
                // before OnSuccessfulConnect raises OnConnect.
                this.login = user;
                this.password = password;
                this.memId = memberId;
                this.hostId = hostId;
                this.OnSuccessfulConnect();
            }
            string historyAddress = "";
            value = paramTable["historyAddress"];
            if (value is DynProperty)
            {
                historyAddress = (string)((DynProperty) value).Value;
            }
            else if (value != null)
            {
                historyAddress = value.ToString();
            }
            Hashtable hashtable = new Hashtable();
            // The history stream gets its own table with only address, user and password. An
            // absent historyAddress is sent as an empty string.
            hashtable["address"] = historyAddress;
            string historyLogin = "";
            value = paramTable["historyLogin"];
            if (value is DynProperty)
            {
                historyLogin = (string) ((DynProperty) value).Value;
            }
            else if (value != null)
            {
                historyLogin = value.ToString();
            }
            // A blank history login falls back to the trading user, and a blank history password
            // falls back to the trading password. Values are trimmed.
            hashtable["user"] = ((historyLogin != null) && (historyLogin.Trim() != "")) ? historyLogin.Trim() : user;
            string historyPassword = "";
            value = paramTable["historyPassword"];
            if (value is DynProperty)
            {
                historyPassword = (string) ((DynProperty) value).Value;
            }
            else if (value != null)
            {
                historyPassword = value.ToString();
            }
            hashtable["password"] = ((historyPassword != null) && (historyPassword.Trim() != "")) ? historyPassword.Trim() : password;
            // The history connection is attempted even after a failed broker login, so history can
            // still work without trading.
            this.historyStream.Connect(hashtable);
            // The assignment returns its value, so the login result is stored in connected and
            // returned in one step.
            return (this.connected = loggedIn);
        }

        public virtual void Disconnect()
        {
            // Logout runs before OnDisconnect, so handlers see the COM fields already null.
            this.DoLogout();
            this.connected = false;
            if (this.onDisconnect != null)
            {
                this.onDisconnect(this);
            }
        }

        protected void OnSuccessfulConnect()
        {
            // Type settings are sent before allowed periods and before OnConnect fires, so
            // listeners have instrument types ready first.
            this.SendTypeSettings();
            // 31 sets all five group bits, so every period group is offered.
            this.OnVendorMessage(new AllowedPeriods((AllowedPeriodsGroups) 31).AllowedPeriodsTable());
            if (this.onConnect != null)
            {
                this.onConnect(this);
            }
        }

        /// <summary>
        /// A fresh table is built on each call, so callers may change it freely. InitRules and
        /// GetInitRulesSerialized both read from it, so they always agree.
        /// </summary>
        protected virtual Hashtable GetInitRules()
        {
            return new Hashtable
            {
                { "FUNCTION_MANUAL", "0" },
                { "FUNCTION_TABLESADMIN", "0" },
                { "FUNCTION_POSITIONSADMIN", "0" },
                { "FUNCTION_USERSADMIN", "0" },
                { "FUNCTION_LOCK", "0" },
                { "FUNCTION_CONNECTIONSSADMIN", "0" },
                { "FUNCTION_TRADING", "1" },
                { "FUNCTION_CHART", "1" },
                { "FUNCTION_CHAT", "1" },
                { "FUNCTION_NEWS", "1" },
                { "FUNCTION_ALERTS", "1" },
                { "FUNCTION_QUOTES", "1" },
                { "FUNCTION_BUILDER", "1" },
                { "FUNCTION_SHOW_ORDERS", "1" },
                { "FUNCTION_SHOW_POSITIONS", "1" },
                { "VALUE_MINIMALLOT", "1" },
                { "VALUE_MAXIMUMLOT", "100000" },
                { "VALUE_LOTSTEP", "0" },
                { "FUNCTION_REPORT", "0" },
                { "FUNCTION_SETTINGSADMIN", "0" },
                { "FUNCTION_BASKET", "1" },
                { "FUNCTION_LEVEL2", "1" },
                { "FUNCTION_OPTIONS", "1" },
                { "FUNCTION_LINKING", "1" },
                { "FUNCTION_ADD_INSTRUMENTS", "1" },
                { "FUNCTION_SLTP", "0" },
                { "FUNCTION_TRAILING_STOP", "0" },
                { "VALUE_MARKET_RANGE", "0" },
                { "FUNCTION_FOREX_MODE", "0" },
                { "FUNCTION_BINDEDORDERS", "0" },
                { "FUNCTION_FIXEDLOTFX", "10000.0" },
                { "FUNCTION_EXTENDED_PERIODS", "true" },
                { "FUNCTION_INSTRUMENT_LOOKUP", "0" },
                { "FUNCTION_VELBEREL", "0" },
                { "FUNCTION_PRICESADMIN", "0" },
                { "FUNCTION_ACCOUNTS", "1" },
                { "FUNCTION_USERS_INSTEAD_ACCOUNT", "0" },
                { "FUNCTION_FULLACCOUNTSTRING", "0" },
                { "FUNCTION_ALL_MARKET_TIF", "1" }
            };
        }

        protected virtual string GetInitRulesSerialized()
        {
            // Example: a table holding only FUNCTION_CHART=1 and FUNCTION_CHAT=1 serializes to
            // "FUNCTION_CHART=1,FUNCTION_CHAT=1" or the reverse.
            Hashtable initRules = this.GetInitRules();
            string str = "";
            foreach (DictionaryEntry entry in initRules)
            {
                str = str + entry.Key + "=" + entry.Value + ",";
            }
            // The trailing comma is dropped, giving "K1=V1,K2=V2". Hashtable order is not fixed,
            // so the key order can vary.
            if ((str.Length > 0) && (str[str.Length - 1] == ','))
            {
                str = str.Remove(str.Length - 1, 1);
            }
            return str;
        }

        /// <summary>
        /// Broker dialogs take no action with this vendor. Submit and Refuse both return at once.
        /// </summary>
        public virtual void Submit(BrokerDialogEntry dialog)
        {
        }

        public virtual void Refuse(BrokerDialogEntry dialog)
        {
        }

        public virtual void InitRules(RulesSet rs)
        {
            Hashtable initRules = this.GetInitRules();
            foreach (DictionaryEntry entry in initRules)
            {
                // Each rule is added as strings, with true as the third argument for every entry.
                rs.addRule(entry.Key.ToString(), entry.Value.ToString(), true);
            }
        }

        public virtual void Dispose()
        {
            // The event is detached first so that a later invoker change does not replay queued
            // calls into a disposed vendor.
            com.bravoro.zendetro.BaseApplication.OnMainGUIInvokerChanged -= new EventHandler(this.BaseApplication_OnMainGUIInvokerChanged);
            // The history stream is disposed before the COM session is torn down.
            this.historyStream.Dispose();
            this.DoLogout();
        }

        private RouteMessage GetRouteMessage(object pRoute)
        {
            // Each flag is cast straight to bool, so a route missing any of these properties
            // throws out of this method. AllowDayNB is always false, and AllowOptionFutures is
            // read from the COM property named AllowOptionsFutures.
            var routeMessage = new RouteMessage
            {
                AllowConditional = (bool)Utils.GetProperty(pRoute, "AllowConditional"),
                AllowCoveredCalls = (bool)Utils.GetProperty(pRoute, "AllowCoveredCalls"),
                AllowDay = (bool)Utils.GetProperty(pRoute, "AllowDay"),
                AllowDayNB = false,
                AllowDayPlus = (bool)Utils.GetProperty(pRoute, "AllowDayPlus"),
                AllowDiscReserve = (bool)Utils.GetProperty(pRoute, "AllowDiscReserve"),
                AllowDiscretionary = (bool)Utils.GetProperty(pRoute, "AllowDiscretionary"),
                AllowGTC = (bool)Utils.GetProperty(pRoute, "AllowGTC"),
                AllowGTX = (bool)Utils.GetProperty(pRoute, "AllowGTX"),
                AllowIOC = (bool)Utils.GetProperty(pRoute, "AllowIOC"),
                AllowLOC = (bool)Utils.GetProperty(pRoute, "AllowLOC"),
                AllowLOO = (bool)Utils.GetProperty(pRoute, "AllowLOO"),
                AllowMarket = (bool)Utils.GetProperty(pRoute, "AllowMarket"),
                AllowMOC = (bool)Utils.GetProperty(pRoute, "AllowMOC"),
                AllowMOO = (bool)Utils.GetProperty(pRoute, "AllowMOO"),
                AllowOptionFutures = (bool)Utils.GetProperty(pRoute, "AllowOptionsFutures"),
                AllowPegged = (bool)Utils.GetProperty(pRoute, "AllowPegged"),
                AllowPref = (bool)Utils.GetProperty(pRoute, "AllowPref"),
                AllowReplace = (bool)Utils.GetProperty(pRoute, "AllowReplace"),
                AllowReserve = (bool)Utils.GetProperty(pRoute, "AllowReserve"),
                AllowStop = (bool)Utils.GetProperty(pRoute, "AllowStop"),
                AllowStopLimit = (bool)Utils.GetProperty(pRoute, "AllowStopLimit"),
                AllowTimeTriggered = (bool)Utils.GetProperty(pRoute, "AllowTimeTriggered"),
                AllowTrailingStop = (bool)Utils.GetProperty(pRoute, "AllowTrailingStop"),
                AllowTTO = (bool)Utils.GetProperty(pRoute, "AllowTTO"),
                AllowVWAP = (bool)Utils.GetProperty(pRoute, "AllowVWAP"),
                Name = (string)Utils.GetProperty(pRoute, "Name"),
                Exchanges = ""
            };
            // Exchanges are tested in the order of the static array, so the resulting list follows
            // that order, not the route's.
            foreach (string exchange in exchanges)
            {
                if ((bool)Utils.InvokeMethod(pRoute, "IsExchangeSupported", new object[] { exchange }))
                {
                    routeMessage.Exchanges = routeMessage.Exchanges + exchange + ",";
                }
            }
            // Example: a route supporting NYSE and AMEX gives "NYSE,AMEX". A route supporting none
            // gives an empty string.
            if ((routeMessage.Exchanges.Length > 0) && (routeMessage.Exchanges[routeMessage.Exchanges.Length - 1] == ','))
            {
                routeMessage.Exchanges = routeMessage.Exchanges.Remove(routeMessage.Exchanges.Length - 1, 1);
            }
            return routeMessage;
        }

        /// <summary>
        /// Returns every route name with no time-in-force filter, unlike GetRoutList(). COM
        /// collection indices run from 0 to Count - 1.
        /// </summary>
        public List<string> GetRoutesNames()
        {
            var list = new List<string>();
            try
            {
                object obj2 = Utils.GetProperty(this.orderClient, "Routes");
                int num = (int) Utils.GetProperty(obj2, "Count");
                for (int i = 0; i < num; i++)
                {
                    object obj3 = Utils.GetIndexedProperty(obj2, "Item", new object[] { i });
                    list.Add((string) Utils.GetProperty(obj3, "Name"));
                }
                return list;
            }
            catch (Exception exception)
            {
                Logger.WriteLog("GetRoutsList exception. Reason: {0}", new object[] { exception.Message });
                // Failure returns null, while the other list methods return an empty list. Callers
                // such as GetRoutesInTheString check for null.
                return null;
            }
        }

        public ArrayList GetRoutList()
        {
            var list = new ArrayList();
            try
            {
                // A route that throws while it is converted ends the loop, but the routes already
                // added are still returned.
                object routes = Utils.GetProperty(this.orderClient, "Routes");
                int count = (int) Utils.GetProperty(routes, "Count");
                for (int i = 0; i < count; i++)
                {
                    RouteMessage item = this.GetRouteMessage(Utils.GetIndexedProperty(routes, "Item", new object[] { i }));
                    // Routes without any allowed time-in-force are left out of the list.
                    if (item.IsTIFExist)
                    {
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("GetRoutsList exception. Reason: {0}", new object[] { exception.Message });
            }
            return list;
        }

        public string GetRoutesInTheString()
        {
            // Example: routes A and B give "A,B". A null list or no routes gives an empty string.
            List<string> routesNames = this.GetRoutesNames();
            string str = "";
            if (routesNames != null)
            {
                foreach (string str2 in routesNames)
                {
                    str = str + str2 + ",";
                }
            }
            if (str.Length > 0)
            {
                str = str.Remove(str.Length - 1, 1);
            }
            return str;
        }

        /// <summary>
        /// Builds "bank:branch:customer:account" for each account, joined by commas. This is the
        /// same form GetAccountIds and GetAccounts(string[]) use.
        /// </summary>
        public string GetAccountsInTheString()
        {
            string str = "";
            try
            {
                object obj2 = Utils.GetProperty(this.orderClient, "Accounts");
                int num = (int) Utils.GetProperty(obj2, "Count");
                for (int i = 0; i < num; i++)
                {
                    object obj3 = Utils.GetIndexedProperty(obj2, "Item", new object[] { i });
                    str = str + Utils.GetProperty(obj3, "Bank") + ":" + Utils.GetProperty(obj3, "Branch") + ":" + Utils.GetProperty(obj3, "Customer") + ":" + Utils.GetProperty(obj3, "Account") + ",";
                }
                if (str.Length > 0)
                {
                    str = str.Remove(str.Length - 1, 1);
                }
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// The names are filtered to the allowed list and come back in broker order. Routes with no
        /// allowed time-in-force are included here, unlike in GetRoutList().
        /// </summary>
        public string[] GetRoutesNames(string[] allowedRoutesNames)
        {
            ArrayList list = this.GetRoutList(allowedRoutesNames);
            if (list != null)
            {
                string[] strArray = new string[list.Count];
                for (int i = 0; i < strArray.Length; i++)
                {
                    strArray[i] = ((RouteMessage) list[i]).Name;
                }
                return strArray;
            }
            return null;
        }

        /// <summary>
        /// routesList must not be null, because this loop runs outside the try.
        /// </summary>
        public ArrayList GetRoutList(string[] routesList)
        {
            Hashtable hashtable = new Hashtable();
            foreach (string str in routesList)
            {
                hashtable[str] = str;
            }
            ArrayList list = new ArrayList();
            try
            {
                object routes = Utils.GetProperty(this.orderClient, "Routes");
                int count = (int) Utils.GetProperty(routes, "Count");
                for (int i = 0; i < count; i++)
                {
                    object pRoute = Utils.GetIndexedProperty(routes, "Item", new object[] { i });
                    // Only routes whose names appear in the given list are kept. The list order
                    // follows the broker, not the caller.
                    if (hashtable.ContainsKey(Utils.GetProperty(pRoute, "Name")))
                    {
                        list.Add(this.GetRouteMessage(pRoute));
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("GetRoutsList exception. Reason: {0}", new object[] { exception.Message });
            }
            return list;
        }

        public virtual void CheckUser(Hashtable pTable)
        {
            IAuthenticate authenticate = null;
            // If pTable has neither key, both values default to the session credentials, so the
            // session branch below is taken.
            string user = pTable.ContainsKey("user") ? pTable["user"].ToString() : this.Login;
            string password = pTable.ContainsKey("password") ? pTable["password"].ToString() : this.Password;
            // When the credentials match the current session, the answer is built from the live
            // accounts and routes without any outside check.
            if ((this.Login == user) && (this.Password == password))
            {
                string accounts = this.GetAccountsInTheString();
                string routes = this.GetRoutesInTheString();
                // The reply always carries empty instruments and reports elements. Only accounts,
                // routes and rules are filled.
                string result = "<accounts>" + accounts + "</accounts><routes>" + routes + "</routes><instruments></instruments><reports></reports>";
                result = result + "<rules>" + this.GetInitRulesSerialized() + "</rules>";
                pTable["resultString"] = result;
                return;
            }
            // The account ids and route names passed to the checker always come from the current
            // session, whichever user is being checked.
            List<string> accountIds = this.GetAccountIds();
            List<string> routesNames = this.GetRoutesNames();
            lock (this.authLock)
            {
                // checkMode defaults to DataBase. Any value other than Internet or DataBase leaves
                // authenticate null.
                string checkMode = pTable.ContainsKey("checkMode") ? (string) pTable["checkMode"] : "DataBase";
                switch (checkMode)
                {
                    case "Internet":
                        if (this.permAuthenCheck == null)
                        {
                            this.permAuthenCheck = new PermAuthenCheck();
                        }
                        if (pTable.ContainsKey("addressPS"))
                        {
                            // The current address and port are passed by reference, so they keep
                            // their old values when parsing fails.
                            string address = this.permAuthenCheck.Address;
                            int port = this.permAuthenCheck.Port;
                            // The permission server address and port are replaced only when the
                            // given address parses.
                            if (Services.GetAddress(pTable["addressPS"].ToString(), ref address, ref port))
                            {
                                this.permAuthenCheck.Address = address;
                                this.permAuthenCheck.Port = port;
                            }
                        }
                        authenticate = this.permAuthenCheck;
                        break;
                    case "DataBase":
                        // The database checker is built or rebuilt from the connection settings in
                        // pTable on each call that uses it.
                        this.InitDBAuthenCheck(pTable);
                        authenticate = this.dbAuthenCheck;
                        break;
                }
            }
            // Accounts and routes are read outside authLock. Only the choice and setup of the
            // checker are serialized.
            string resultString = authenticate.Authenticate(user, password, accountIds, routesNames);
            // A null result is stored as it is, with no rules appended.
            if (resultString != null)
            {
                resultString = resultString + "<rules>" + this.GetInitRulesSerialized() + "</rules>";
            }
            pTable["resultString"] = resultString;
        }

        /// <summary>
        /// Returns whatever Find on the Accounts collection returns for the four parts, or null if
        /// any call throws.
        /// </summary>
        public object GetAccount(string bank, string branch, string customer, string accNum)
        {
            try
            {
                object client = this.orderClient;
                object objA = Utils.GetProperty(client, "Accounts");
                return Utils.InvokeMethod(objA, "Find", new object[] { bank, branch, customer, accNum });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A linear scan that compares only the account-number part, using ordinal string equality.
        /// The first match wins, so equal numbers under different banks return the first one
        /// listed.
        /// </summary>
        public object GetAccount(string accNumber)
        {
            try
            {
                object accounts = Utils.GetProperty(this.orderClient, "Accounts");
                int count = (int) Utils.GetProperty(accounts, "Count");
                for (int i = 0; i < count; i++)
                {
                    object account = Utils.GetIndexedProperty(accounts, "Item", new object[] { i });
                    if (((string) Utils.GetProperty(account, "Account")) == accNumber)
                    {
                        return account;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public ArrayList GetAccounts()
        {
            ArrayList list = new ArrayList();
            try
            {
                object accounts = Utils.GetProperty(this.orderClient, "Accounts");
                int count = (int) Utils.GetProperty(accounts, "Count");
                for (int i = 0; i < count; i++)
                {
                    // A failure on any account ends the loop, and the accounts collected so far
                    // are returned.
                    MIROLIAAccountStatusMessage accstatmsg = CreateAccountStatusMessage(Utils.GetIndexedProperty(accounts, "Item", new object[] { i }));
                    bool matchedLogin;
                    // With a single account, that account becomes the login and gets role 0. With
                    // several, the one whose customer matches the login, case-insensitively and by
                    // substring, gets role 2. The login then changes to that account's full
                    // string, which later affects CheckUser matching.
                    if (count == 1)
                    {
                        this.login = accstatmsg.FullAccString;
                        matchedLogin = false;
                    }
                    else if ((this.Login == accstatmsg.Customer) || (this.Login.IndexOf(accstatmsg.Customer, StringComparison.OrdinalIgnoreCase) > -1))
                    {
                        this.login = accstatmsg.FullAccString;
                        matchedLogin = true;
                    }
                    else
                    {
                        matchedLogin = false;
                    }
                    // Role 2 marks the account matched to the login, and role 0 marks the rest.
                    accstatmsg.Role = (byte) (matchedLogin ? 2 : 0);
                    // Each message's login is its own full account string, and its pin is its
                    // account number.
                    accstatmsg.Login = accstatmsg.FullAccString;
                    accstatmsg.Pin = accstatmsg.BstrAccount;
                    list.Add(accstatmsg);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// One "bank:branch:customer:account" string per account. On an exception, the ids read so
        /// far are returned.
        /// </summary>
        public List<string> GetAccountIds()
        {
            var list = new List<string>();
            try
            {
                object obj2 = Utils.GetProperty(this.orderClient, "Accounts");
                int num = (int) Utils.GetProperty(obj2, "Count");
                for (int i = 0; i < num; i++)
                {
                    object obj3 = Utils.GetIndexedProperty(obj2, "Item", new object[] { i });
                    string str = (string) Utils.GetProperty(obj3, "Bank");
                    string str2 = (string) Utils.GetProperty(obj3, "Branch");
                    string str3 = (string) Utils.GetProperty(obj3, "Customer");
                    string str4 = (string) Utils.GetProperty(obj3, "Account");
                    list.Add(str + ":" + str2 + ":" + str3 + ":" + str4);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// accFullStrings must not be null, because this loop runs outside the try. Duplicate
        /// strings in it collapse into one key.
        /// </summary>
        public ArrayList GetAccounts(string[] accFullStrings)
        {
            Hashtable hashtable = new Hashtable();
            foreach (string accFullString in accFullStrings)
            {
                hashtable[accFullString] = accFullString;
            }
            ArrayList list = new ArrayList();
            try
            {
                object accounts = Utils.GetProperty(this.orderClient, "Accounts");
                int count = (int) Utils.GetProperty(accounts, "Count");
                for (int i = 0; i < count; i++)
                {
                    object account = Utils.GetIndexedProperty(accounts, "Item", new object[] { i });
                    // The key must match the full "bank:branch:customer:account" form exactly.
                    string key = Utils.GetProperty(account, "Bank") + ":" + Utils.GetProperty(account, "Branch") + ":" + Utils.GetProperty(account, "Customer") + ":" + Utils.GetProperty(account, "Account");
                    if (hashtable.ContainsKey(key))
                    {
                        list.Add(CreateAccountStatusMessage(account));
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Every property is cast to its exact type, so a mismatch throws to the caller.
        /// CancelsToday, SharesToday and TradesToday are indexed properties read with the argument
        /// -1.
        /// </summary>
        private static MIROLIAAccountStatusMessage CreateAccountStatusMessage(object pAcct)
        {
            return new MIROLIAAccountStatusMessage
            {
                BstrAccount = (string)Utils.GetProperty(pAcct, "Account"),
                AcctType = (int)Utils.GetProperty(pAcct, "AcctType"),
                Bank = (string)Utils.GetProperty(pAcct, "Bank"),
                BaseCurrency = (string)Utils.GetProperty(pAcct, "BaseCurrency"),
                Branch = (string)Utils.GetProperty(pAcct, "Branch"),
                CancelsToday = (int)Utils.GetIndexedProperty(pAcct, "CancelsToday", new object[] { -1 }),
                Credit = (double)Utils.GetProperty(pAcct, "Credit"),
                CurrentEquity = (double)Utils.GetProperty(pAcct, "CurrentEquity"),
                CurrentExcess = (double)Utils.GetProperty(pAcct, "CurrentExcess"),
                BstrCustomer = (string)Utils.GetProperty(pAcct, "Customer"),
                DailyRealizedPL = (double)Utils.GetProperty(pAcct, "DailyRealizedPL"),
                MMRMultiplier = (double)Utils.GetProperty(pAcct, "MMRMultiplier"),
                MMRUsed = (double)Utils.GetProperty(pAcct, "MMRUsed"),
                MorningCash = (double)Utils.GetProperty(pAcct, "MorningCash"),
                MorningEquity = (double)Utils.GetProperty(pAcct, "MorningEquity"),
                MorningExcess = (double)Utils.GetProperty(pAcct, "MorningExcess"),
                SemiDelimited = (string)Utils.GetProperty(pAcct, "SemiDelimited"),
                OvernightExcess = (double)Utils.GetProperty(pAcct, "OvernightExcess"),
                PermedForCADEquities = (bool)Utils.GetProperty(pAcct, "PermedForCADEquities"),
                PermedForEquities = (bool)Utils.GetProperty(pAcct, "PermedForEquities"),
                PermedForForex = (bool)Utils.GetProperty(pAcct, "PermedForForex"),
                PermedForFutures = (bool)Utils.GetProperty(pAcct, "PermedForFutures"),
                PermedForOptions = (bool)Utils.GetProperty(pAcct, "PermedForOptions"),
                RoutingID = (string)Utils.GetProperty(pAcct, "RoutingID"),
                SharesToday = (int)Utils.GetIndexedProperty(pAcct, "SharesToday", new object[] { -1 }),
                TradesToday = (int)Utils.GetIndexedProperty(pAcct, "TradesToday", new object[] { -1 }),
                Balance = (float)((double)Utils.GetProperty(pAcct, "MorningCash"))
            };
        }

        /// <summary>
        /// Uses the same number-only match as GetAccount(string), but answers true or false instead
        /// of returning the account.
        /// </summary>
        public bool CheckAccountNumber(string accNumber)
        {
            try
            {
                object obj2 = this.orderClient;
                object obj3 = Utils.GetProperty(obj2, "Accounts");
                int num = (int) Utils.GetProperty(obj3, "Count");
                for (int i = 0; i < num; i++)
                {
                    object obj4 = Utils.GetIndexedProperty(obj3, "Item", new object[] { i });
                    if (((string) Utils.GetProperty(obj4, "Account")) == accNumber)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public ArrayList GetOpenOrders(string miroliaAccNumber)
        {
            try
            {
                object client = this.orderClient;
                object orders = Utils.GetProperty(client, "OpenOrders");
                int count = (int) Utils.GetProperty(orders, "Count");
                // Count is read before the null check, so a null client throws first and the
                // method returns null.
                if (client != null)
                {
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < count; i++)
                    {
                        // Orders are kept when their account number equals the given one exactly.
                        // An order that fails to convert aborts the whole scan, and the method
                        // returns null.
                        object order = Utils.GetIndexedProperty(orders, "Item", new object[] { i });
                        object account = Utils.GetProperty(order, "Account");
                        string accNumber = (string) Utils.GetProperty(account, "Account");
                        if (accNumber == miroliaAccNumber)
                        {
                            list.Add(this.CreateOpenOrderMessage(order));
                        }
                    }
                    return list;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no order client, or when any order fails to convert. A
        /// partial list is never returned.
        /// </summary>
        public ArrayList GetOpenOrders()
        {
            try
            {
                if (this.orderClient != null)
                {
                    ArrayList list = new ArrayList();
                    object orders = Utils.GetProperty(this.orderClient, "OpenOrders");
                    int count = (int) Utils.GetProperty(orders, "Count");
                    for (int i = 0; i < count; i++)
                    {
                        list.Add(this.CreateOpenOrderMessage(Utils.GetIndexedProperty(orders, "Item", new object[] { i })));
                    }
                    return list;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private OpenOrderMessage CreateOpenOrderMessage(object pOrd)
        {
            // Prices are narrowed from double to float. Active is always true, because only open
            // orders pass through here.
            OpenOrderMessage message = new OpenOrderMessage();
            object account = Utils.GetProperty(pOrd, "Account");
            message.Account = (string) Utils.GetProperty(account, "Account");
            message.Acknowledged = (bool) Utils.GetProperty(pOrd, "Acknowledged");
            message.BuySell = (int) Utils.GetProperty(pOrd, "BuySell");
            message.Capacity = (int) Utils.GetProperty(pOrd, "Capacity");
            message.CurrentEvent = (string) Utils.GetProperty(pOrd, "CurrentEvent");
            message.Date = (string) Utils.GetProperty(pOrd, "Date");
            message.DiscPrice = (float) ((double) Utils.GetProperty(pOrd, "DiscPrice"));
            message.DisplayQuantity = (int) Utils.GetProperty(pOrd, "DisplayQuantity");
            message.OrderNumber = (string) Utils.GetProperty(pOrd, "OrderNumber");
            message.OrderType = (int) Utils.GetProperty(pOrd, "OrderType");
            // This is the reverse of the mapping in PlaceOrder and ReplaceOrder, so the terminal
            // sees its own order type again.
            if (message.OrderType == 10032)
            {
                message.OrderType = 10073;
            }
            message.PrefMMID = (string) Utils.GetProperty(pOrd, "PrefMMID");
            message.Price = (float) ((double) Utils.GetProperty(pOrd, "Price"));
            message.Quantity = (int) Utils.GetProperty(pOrd, "Quantity");
            message.RemoteID = (string) Utils.GetProperty(pOrd, "RemoteID");
            message.Replaceable = (bool) Utils.GetProperty(pOrd, "Replaceable");
            message.Route = (string) Utils.GetProperty(pOrd, "Route");
            message.SharesFilled = (int) Utils.GetProperty(pOrd, "SharesFilled");
            message.StopLimit = (float) ((double) Utils.GetProperty(pOrd, "StopLimit"));
            message.Symbol = (string) Utils.GetProperty(pOrd, "Symbol");
            message.Time = (string) Utils.GetProperty(pOrd, "Time");
            message.UTCDateTime = (DateTime) Utils.GetProperty(pOrd, "UTCDateTime");
            message.TimeInForce = (int) Utils.GetProperty(pOrd, "TimeInForce");
            message.Token = (string) Utils.GetProperty(pOrd, "Token");
            message.TraderID = (string) Utils.GetProperty(pOrd, "TraderID");
            message.VolumeType = (int) Utils.GetProperty(pOrd, "VolumeType");
            message.Active = true;
            InstrumentMessage message2 = this.GetInstrumentMessage(message.Symbol);
            if ((message2 != null) && (message2.LotSize != 0))
            {
                // Broker units go back to terminal lots by integer division. Example: 250 units
                // with LotSize 100 gives 2.
                message.Quantity /= message2.LotSize;
            }
            return message;
        }

        /// <summary>
        /// The same shape as GetOpenOrders(string): positions filtered by account number, with null
        /// on any failure.
        /// </summary>
        public ArrayList GetOpenPositions(string miroliaAccNumber)
        {
            try
            {
                object client = this.orderClient;
                object positions = Utils.GetProperty(client, "Positions");
                int count = (int) Utils.GetProperty(positions, "Count");
                if (client != null)
                {
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < count; i++)
                    {
                        object position = Utils.GetIndexedProperty(positions, "Item", new object[] { i });
                        object account = Utils.GetProperty(position, "Account");
                        string accNumber = (string) Utils.GetProperty(account, "Account");
                        if (accNumber == miroliaAccNumber)
                        {
                            list.Add(this.CreatePositionMessage(position));
                        }
                    }
                    return list;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Null when there is no order client or any position fails to convert. Otherwise every
        /// position for every account is included.
        /// </summary>
        public ArrayList GetOpenPositions()
        {
            try
            {
                if (this.orderClient != null)
                {
                    ArrayList list = new ArrayList();
                    object positions = Utils.GetProperty(this.orderClient, "Positions");
                    int count = (int) Utils.GetProperty(positions, "Count");
                    for (int i = 0; i < count; i++)
                    {
                        list.Add(this.CreatePositionMessage(Utils.GetIndexedProperty(positions, "Item", new object[] { i })));
                    }
                    return list;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private PositionMessage CreatePositionMessage(object pPos)
        {
            PositionMessage message = new PositionMessage();
            object account = Utils.GetProperty(pPos, "Account");
            message.Account = (string) Utils.GetProperty(account, "Account");
            // Amount is taken from IntradayPosition and OpenPrice from IntradayPrice, both
            // narrowed to float.
            message.CloseableShares = (float) ((int) Utils.GetProperty(pPos, "CloseableShares"));
            message.Amount = (float) ((int) Utils.GetProperty(pPos, "IntradayPosition"));
            message.OpenPrice = (float) ((double) Utils.GetProperty(pPos, "IntradayPrice"));
            message.MMRPct = (float) ((double) Utils.GetProperty(pPos, "MMRPct"));
            message.MMRUsed = (float) ((double) Utils.GetProperty(pPos, "MMRUsed"));
            message.OvernightPosition = (int) Utils.GetProperty(pPos, "OvernightPosition");
            message.OvernightPrice = (float) ((double) Utils.GetProperty(pPos, "OvernightPrice"));
            message.PendingBuyShares = (int) Utils.GetProperty(pPos, "PendingBuyShares");
            message.PendingSellShares = (int) Utils.GetProperty(pPos, "PendingSellShares");
            message.RealisedPNL = (float) ((double) Utils.GetProperty(pPos, "RealizedPNL"));
            message.Symbol = (string) Utils.GetProperty(pPos, "Symbol");
            InstrumentMessage message2 = this.GetInstrumentMessage(message.Symbol);
            if ((message2 != null) && (message2.LotSize != 0))
            {
                // The position amount is divided by the lot size as a float, so partial lots keep
                // their fraction. The sign of the result picks 10000 for positive and 10001 for
                // negative. A zero amount leaves OperationType unset.
                message.Amount /= message2.LotSize;
            }
            if (message.Amount > 0f)
            {
                message.OperationType = 10000;
                return message;
            }
            if (message.Amount < 0f)
            {
                message.OperationType = 10001;
            }
            return message;
        }

        /// <summary>
        /// An execute message carries only the order token and the account number. Listeners find
        /// the order by that token.
        /// </summary>
        private OrderExecuteMessage CreateOrderExecuteMessage(object pOrd)
        {
            OrderExecuteMessage message = new OrderExecuteMessage();
            message.Token = (string) Utils.GetProperty(pOrd, "Token");
            object account = Utils.GetProperty(pOrd, "Account");
            message.Account = (string) Utils.GetProperty(account, "Account");
            return message;
        }

        private RemoveOrderMessage CreateRemoveOrderMessage(object pOrd)
        {
            RemoveOrderMessage message = new RemoveOrderMessage();
            // A remove message always carries DialogId -1, together with the token and account
            // number.
            message.DialogId = -1;
            message.Token = (string) Utils.GetProperty(pOrd, "Token");
            object account = Utils.GetProperty(pOrd, "Account");
            message.Account = (string) Utils.GetProperty(account, "Account");
            return message;
        }

        /// <summary>
        /// Copies the container's typed list into an ArrayList, so callers receive a separate list.
        /// </summary>
        public virtual ArrayList GetInstrumentTypeList()
        {
            List<InstrumentTypeMessage> instrumentTypeMessages = this.instrumentsContainer.GetInstrumentTypeMessages();
            ArrayList list = new ArrayList();
            for (int i = 0; i < instrumentTypeMessages.Count; i++)
            {
                list.Add(instrumentTypeMessages[i]);
            }
            return list;
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            InstrumentMessage instrumentMessage = this.instrumentsContainer.GetInstrumentMessage(symbol);
            if (this.IsForex(symbol))
            {
                // Forex instruments are forced to five decimals whatever the container returned. A
                // null result for a forex symbol throws here.
                instrumentMessage.PointSize = 1E-05f;
                instrumentMessage.Precision = 5;
            }
            return instrumentMessage;
        }

        private void SendTypeSettings()
        {
            // Type settings go out through VendorMessage, not through the message listeners.
            Hashtable typeSettings = this.instrumentsContainer.GetTypeSettings();
            this.OnVendorMessage(typeSettings);
        }

        public void InitDBAuthenCheck(Hashtable pTable)
        {
            if (this.dbAuthenCheck == null)
            {
                // The first call creates the checker. The comparison below then sees equal
                // settings, and the new checker is not rebuilt.
                this.dbAuthenCheck = new DBAuthenCheck(new DalriRia.Authentication.ConnectionString(pTable));
            }
            DalriRia.Authentication.ConnectionString aDODB = new DalriRia.Authentication.ConnectionString(pTable);
            // The database checker is rebuilt whenever the connection settings differ from the
            // current one, and the old one is disposed first.
            if (!DalriRia.Authentication.ConnectionString.Compare(this.dbAuthenCheck.ConnectionString, aDODB))
            {
                if (this.dbAuthenCheck != null)
                {
                    this.dbAuthenCheck.Dispose();
                }
                this.dbAuthenCheck = new DBAuthenCheck(new DalriRia.Authentication.ConnectionString(pTable));
            }
        }

        private void LoadInitialData(object state)
        {
            // Bit 2 of mode turns on trading data. With the bit clear, no accounts, routes or
            // orders are sent after login.
            if ((this.mode & 2) > 0)
            {
                // This blocks until DoLogin has returned from the COM login call. Health events
                // raised during that call would otherwise read accounts and routes before the
                // order client exists.
                this.loginEvent.WaitOne();
                // The block goes out in this order: instrument types, routes, accounts, the login
                // property, the RULE property, and finally finishblocktransfer.
                ArrayList messages = new ArrayList();
                foreach (object instrumentType in this.GetInstrumentTypeList())
                {
                    messages.Add(instrumentType);
                }
                foreach (object route in this.GetRoutList())
                {
                    messages.Add(route);
                }
                foreach (object account in this.GetAccounts())
                {
                    messages.Add(account);
                }
                PropertyMessage loginProperty = new PropertyMessage();
                loginProperty.Name = "login";
                // GetAccounts runs before this line and may have replaced login with a full
                // account string, so that string is what this property carries.
                loginProperty.Value = this.login;
                messages.Add(loginProperty);
                PropertyMessage ruleProperty = new PropertyMessage();
                ruleProperty.Name = "RULE";
                // This single rule is sent as a property in the block, separate from the rule
                // table built by GetInitRules.
                ruleProperty.Value = "FUNCTION_SETTINGSADMIN=0";
                messages.Add(ruleProperty);
                PropertyMessage finishProperty = new PropertyMessage();
                finishProperty.Name = "finishblocktransfer";
                finishProperty.Value = "true";
                messages.Add(finishProperty);
                foreach (PFMessage message in messages)
                {
                    this.NotifyListeners(message);
                }
                // Account-loaded events are ignored while this flag is false. Setting it only
                // after "finishblocktransfer" has gone out keeps per-account orders and positions
                // from reaching listeners ahead of the block.
                this.blockTransferDone = true;
                // Loading each account fires OnAccountLoaded for it. Because blockTransferDone is
                // already true, those events now publish orders, positions and history.
                this.LoadAccounts(this.orderClient);
            }
        }

        /// <summary>
        /// Load is called on each account in collection order. An exception stops the loop, and
        /// later accounts are not loaded.
        /// </summary>
        private void LoadAccounts(object client)
        {
            try
            {
                object accounts = client.GetType().InvokeMember("Accounts", BindingFlags.GetProperty, null, client, null);
                int count = (int) accounts.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, accounts, null);
                for (int i = 0; i < count; i++)
                {
                    object account = accounts.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, accounts, new object[] { i });
                    account.GetType().InvokeMember("Load", BindingFlags.InvokeMethod, null, account, null);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Error loading accounts: {0} ", new object[] { exception.Message });
            }
        }

        internal virtual void miroliaOrderClient_OnAccountLoaded(object pAcct)
        {
            // DoLogin clears this flag, and LoadInitialData sets it after the block transfer.
            // Until then, account-loaded events are dropped.
            if (this.blockTransferDone)
            {
                Console.WriteLine("miroliaOrderClient_OnAccountLoaded");
                ArrayList messages = new ArrayList();
                // The status message is built after the orders, positions and histories, but it is
                // placed at index 0 before anything is sent.
                string accNum = (string) Utils.GetProperty(pAcct, "Account");
                ArrayList collection = this.GetOpenOrders(accNum);
                foreach (object order in collection)
                {
                    messages.Add(order);
                }
                collection = this.GetOpenPositions(accNum);
                foreach (object position in collection)
                {
                    messages.Add(position);
                }
                string[] accounts = new string[] { accNum };
                collection = this.GetOrderHistories(accounts);
                foreach (object history in collection)
                {
                    messages.Add(history);
                }
                AccountStatusMessage item = CreateAccountStatusMessage(pAcct);
                // The account status is moved to the front so listeners see the account before its
                // orders, positions and history.
                messages.Insert(0, item);
                // Each published message also raises one inbound traffic event, on top of the
                // event NotifyListeners raises through newMessage.
                foreach (PFMessage message in messages)
                {
                    this.NotifyListeners(message);
                    this.CallOnMsgSndRcv(MessageType.IN);
                }
            }
        }

        /// <summary>
        /// Like most order-client handlers below, this one only writes to the console and counts
        /// one inbound message. It publishes nothing to listeners.
        /// </summary>
        internal virtual void miroliaOrderClient_OnAccountLoading(object pAcct)
        {
            Console.WriteLine("miroliaOrderClient_OnAccountLoading");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// A submitted order is published as an open order message, with its quantity divided back
        /// into lots.
        /// </summary>
        internal virtual void miroliaOrderClient_OnSubmit(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnSubmit");
            this.NotifyListeners(this.CreateOpenOrderMessage(pOrd));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// An execution is published with only its token and account number.
        /// </summary>
        internal virtual void miroliaOrderClient_OnExecute(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnExecute");
            this.NotifyListeners(this.CreateOrderExecuteMessage(pOrd));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// A removed order is published so listeners can drop it by its token.
        /// </summary>
        internal virtual void miroliaOrderClient_OnRemove(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnRemove");
            this.NotifyListeners(this.CreateRemoveOrderMessage(pOrd));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// A balance change publishes a full account status message built from the COM account.
        /// </summary>
        internal virtual void miroliaOrderClient_OnBalanceUpdate(object pAcct)
        {
            Console.WriteLine("miroliaOrderClient_OnBalanceUpdate");
            this.NotifyListeners(CreateAccountStatusMessage(pAcct));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// Additions and updates both publish a complete position message, so listeners can replace
        /// the entry by account and symbol.
        /// </summary>
        internal virtual void miroliaOrderClient_OnPositionAdded(object pPos)
        {
            Console.WriteLine("miroliaOrderClient_OnPositionAdded");
            this.NotifyListeners(this.CreatePositionMessage(pPos));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnPositionUpdated(object pPos)
        {
            Console.WriteLine("miroliaOrderClient_OnPositionUpdated");
            this.NotifyListeners(this.CreatePositionMessage(pPos));
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnCancelPlaced(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnCancelPlaced");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnCancelRejected(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnCancelRejected");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnClose(int lErrorCode)
        {
            Console.WriteLine("miroliaOrderClient_OnClose");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnConnect(int lErrorCode)
        {
            Console.WriteLine("miroliaOrderClient_OnConnect");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnDefaultAccountChanged(object pAcct)
        {
            Console.WriteLine("miroliaOrderClient_OnDefaultAccountChanged");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// A history entry that fails to convert is skipped, but the inbound traffic is still
        /// counted.
        /// </summary>
        internal virtual void miroliaOrderClient_OnHistoryAdded(object pHist)
        {
            Console.WriteLine("miroliaOrderClient_OnHistoryAdded");
            OrderHistoryMessage message = this.GetOrderHistory(pHist);
            if (message != null)
            {
                this.NotifyListeners(message);
            }
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnLogonSucceed()
        {
            Console.WriteLine("miroliaOrderClient_OnLogonSucceed");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnReplacePlaced(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnReplacePlaced");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnReplaceRejected(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnReplaceRejected");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void miroliaOrderClient_OnAcknowledge(object pOrd)
        {
            Console.WriteLine("miroliaOrderClient_OnAcknowledge");
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// Hot-key changes are ignored.
        /// </summary>
        internal virtual void comMgrClass_OnHotKeysModified()
        {
        }

        internal virtual void comMgrClass_OnCriticalShutdown()
        {
            try
            {
                if (this.criticalShutdown != null)
                {
                    // Shutdown handlers run before disconnect handlers. An exception in either is
                    // logged, and any handler after it is skipped.
                    this.criticalShutdown();
                }
                if (this.onDisconnect != null)
                {
                    this.onDisconnect(this);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Critical shutdown event failed with message: {0}", new object[] { exception.Message });
            }
        }

        internal virtual void comMgrClass_OnHealthUpdate(object _index, object _state)
        {
            // Both arguments arrive boxed and are unboxed to the COM enum types. A value of
            // another type throws here.
            enumServerIndex serverIndex = (enumServerIndex) _index;
            enumConnectionState connectionState = (enumConnectionState) _state;
            if ((serverIndex == enumServerIndex.siOrders) && (connectionState == enumConnectionState.csLoggedIn))
            {
                // Initial block data is sent only when the orders server reaches the logged-in
                // state. The work runs on a separate thread because LoadInitialData waits on
                // loginEvent.
                com.bravoro.zendetro.SeparateThread.QueueUserWorkItem(new WaitCallback(this.LoadInitialData), null);
            }
            if ((serverIndex == 0) && (connectionState == enumConnectionState.csLoggedIn))
            {
                // A fresh login on server index 0 clears the date anchor, so the next valid quote
                // supplies the date for trade ticks.
                this.firstQuoteTime = null;
            }
            if (this.stateChange != null)
            {
                // Handlers receive the server index and connection state as plain ints, for every
                // health update.
                this.stateChange((int) serverIndex, (int) connectionState);
            }
        }

        /// <summary>
        /// Alert events are only counted as inbound traffic. Nothing is published.
        /// </summary>
        internal virtual void comMgrClass_OnAlertAdded(object pAlert)
        {
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        internal virtual void comMgrClass_OnAlertsRefresh()
        {
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        /// <summary>
        /// The vendor is an IMessageListener too. Its own newMessage only counts one inbound
        /// message, and NotifyListeners calls it once per message.
        /// </summary>
        public void newMessage(PFMessage message)
        {
            this.CallOnMsgSndRcv(MessageType.IN);
        }

        public void OnLevel2Data(ref DalriRia.Structs.LEVEL2RECORD pRec)
        {
            // Bit 1 of mode turns on streaming quotes. With the bit clear, all market-data
            // callbacks are dropped.
            if ((this.mode & 1) > 0)
            {
                Quote2Message message = new Quote2Message();
                // Any nonzero bClosed value counts as closed.
                message.Closed = pRec.bClosed != 0;
                message.MMID = pRec.bstrMMID;
                message.Source = pRec.bstrSource;
                message.Symbol = pRec.bstrSymbol;
                message.Price = (float) pRec.dPrice;
                message.Size = pRec.lSize;
                message.Side = (int) pRec.side;
                message.Time = pRec.UTCTime;
                // Forex depth sizes above 10000 are scaled down by 10000. Example: 250000 gives
                // 25. A size of exactly 10000 or less is left unscaled.
                if (this.IsForex(message.Symbol) && (message.Size > 10000))
                {
                    message.Size /= 10000;
                }
                this.NotifyListeners(message);
                this.CallOnMsgSndRcv(MessageType.IN);
            }
        }

        /// <summary>
        /// Options data gets neither the forex size scaling nor the date anchoring that plain
        /// quotes and trade ticks receive.
        /// </summary>
        public void OnOptionsData(ref OPTIONSRECORD pRec)
        {
            if ((this.mode & 1) > 0)
            {
                Quote4Message message = new Quote4Message();
                message.Symbol = pRec.bstrSymbol;
                message.Underlier = pRec.bstrUnderlier;
                message.Ask = (float) pRec.dAsk;
                message.Bid = (float) pRec.dBid;
                message.High = (float) pRec.dHigh;
                message.Last = (float) pRec.dLast;
                message.Low = (float) pRec.dLow;
                message.Open = (float) pRec.dOpen;
                message.PrevClose = (float) pRec.dPrevClose;
                message.StrikePrice = (float) pRec.dStrikePrice;
                message.AskSize = pRec.lAskSize;
                message.BidSize = pRec.lBidSize;
                message.ExpMonth = pRec.lExpMonth;
                message.ExpYear = pRec.lExpYear;
                message.LastSize = pRec.lLastSize;
                message.Volume = pRec.lVolume;
                message.PutCall = (int) pRec.putcall;
                message.Tick = (int) pRec.tick;
                message.UTCDateTime = pRec.UTCDateTime;
                this.NotifyListeners(message);
                this.CallOnMsgSndRcv(MessageType.IN);
            }
        }

        public void OnQuoteData(ref QUOTERECORD pQuote)
        {
            if ((this.mode & 1) > 0)
            {
                // All prices are narrowed from double to float. LastPice and lastSize are the
                // message's own property names.
                Quote1Message message = new Quote1Message
                {
                    Company = pQuote.bstrCompany,
                    Market = pQuote.bstrMarket,
                    Symbol = pQuote.bstrSymbol,
                    Underlier = pQuote.bstrUnderlier,
                    Ask = (float) pQuote.dAsk,
                    Bid = (float) pQuote.dBid,
                    High = (float) pQuote.dHigh,
                    LastPice = (float) pQuote.dLast,
                    Low = (float) pQuote.dLow,
                    MarginMult = (float) pQuote.dMarginMult,
                    Open = (float) pQuote.dOpen,
                    PrevClose = (float) pQuote.dPrevClose,
                    StrikePrice = (float) pQuote.dStrikePrice,
                    AskSize = pQuote.lAskSize,
                    BidSize = pQuote.lBidSize,
                    ContractSize = pQuote.lContractSize,
                    ExpMonth = pQuote.lExpMonth,
                    ExpYear = pQuote.lExpYear,
                    Flags = pQuote.lFlags,
                    lastSize = pQuote.lLastSize,
                    VolumeTotal = pQuote.lVolume,
                    PutCall = (int) pQuote.putcall
                };
                message.cTime = pQuote.UTCDateTime;
                // Only a quote stamped after 1990 is used as the date anchor for trade ticks. This
                // keeps default or zero timestamps from pinning the date. The anchor is set once,
                // then reset when server index 0 reports logged-in again.
                if ((this.firstQuoteTime == null) && (message.cTime.Year > 1990))
                {
                    this.firstQuoteTime = message.cTime;
                }
                if (this.IsForex(message.Symbol))
                {
                    // Each size is scaled on its own, so within one quote a size of 10000 stays
                    // 10000 while 20000 becomes 2.
                    if (message.BidSize > 10000)
                    {
                        message.BidSize /= 10000;
                    }
                    if (message.AskSize > 10000)
                    {
                        message.AskSize /= 10000;
                    }
                    if (message.LastSize > 10000)
                    {
                        message.LastSize /= 10000;
                    }
                }
                this.NotifyListeners(message);
                this.CallOnMsgSndRcv(MessageType.IN);
            }
        }

        public void OnTSData(ref TSRECORD pRec)
        {
            if ((this.mode & 1) > 0)
            {
                // The tick's time keeps its own clock time. Only its date can be replaced below.
                Quote3Message item = new Quote3Message
                {
                    Exchange = pRec.bstrExchange,
                    Symbol = pRec.bstrSymbol,
                    Price = (float) pRec.dPrice,
                    Size = pRec.lSize,
                    LType = pRec.lType,
                    UTCTime = pRec.UTCTime
                };
                if (this.firstQuoteTime != null)
                {
                    DateTime time = (DateTime) this.firstQuoteTime;
                    // Trade ticks keep only their time of day. The date is taken from the first
                    // quote seen after login. Example: first quote on day D and a tick at 14:03:07
                    // give D 14:03:07. Sub-second parts of the tick time are dropped.
                    item.UTCTime = new DateTime(time.Year, time.Month, time.Day, item.UTCTime.Hour, item.UTCTime.Minute, item.UTCTime.Second);
                }
                this.NotifyListeners(item);
                this.CallOnMsgSndRcv(MessageType.IN);
            }
        }

        private void CheckQuotesConnection()
        {
            try
            {
                Logger.WriteLog("Checking connection... ", new object[0]);
                if (!this.IsQuotesConnected)
                {
                    Logger.WriteLog("Not Connected.", new object[0]);
                    // Reading "Connect" as a property triggers the reconnect. A nonzero result
                    // schedules another check after 30 seconds, so this retries until connected.
                    int result = (int) Utils.GetProperty(this.quotes, "Connect");
                    if (result != 0)
                    {
                        // A result of 0 schedules nothing more. An exception from the property
                        // read ends the loop with no further retries.
                        TimedEvent.DoEvent(30000, new EventDelegate(this.CheckQuotesConnection));
                        Logger.WriteLog("Connection failed. Started new 30 sec. delay", new object[0]);
                    }
                    Logger.WriteLog("Quote reconnect result. {0} ", new object[] { result });
                }
                else
                {
                    Logger.WriteLog("Already connected. ", new object[0]);
                }
            }
            catch (Exception)
            {
            }
        }

        internal virtual void miroliaQuotes_OnClose(int lErrorCode)
        {
            // Only a positive error code starts the reconnect loop. A zero code is treated as a
            // normal close.
            if (lErrorCode > 0)
            {
                TimedEvent.DoEvent(30000, new EventDelegate(this.CheckQuotesConnection));
                Logger.WriteLog("miroliaQuotes_OnClose. Started 30 sec. delay. ", new object[0]);
                return;
            }
            Logger.WriteLog("miroliaQuotes_OnClose. Closed with return code 0", new object[0]);
        }

        /// <summary>
        /// Quote connect and logon events are only written to the console.
        /// </summary>
        internal virtual void miroliaQuotes_OnConnect(int lErrorCode)
        {
            Console.WriteLine("miroliaQuotes_OnConnect");
        }

        internal virtual void miroliaQuotes_OnLogonSucceed()
        {
            Console.WriteLine("miroliaQuotes_OnLogonSucceed");
        }

        public virtual void SendMessageToVendor(Hashtable message)
        {
            string msgId = message.ContainsKey("msgId") ? (string) message["msgId"] : "";
            // CHECK_USER is the only message handled. The result is placed in the same table under
            // "resultString" and echoed back through VendorMessage.
            if (msgId == "CHECK_USER")
            {
                this.CheckUser(message);
                this.OnVendorMessage(message);
            }
        }

        protected virtual void OnVendorMessage(Hashtable message)
        {
            // Listeners receive the same Hashtable instance, so a handler that changes it changes
            // what later handlers see.
            if (this.vendorMessage != null)
            {
                this.vendorMessage(this, message);
            }
        }

        protected virtual void CallOnMsgSndRcv(MessageType msgType)
        {
            // Raised with OUT after each COM order call and subscription step, and with IN for
            // each inbound event and published message.
            if (this.onMessageSndRcv != null)
            {
                this.onMessageSndRcv(this, msgType);
            }
        }

        protected virtual void NotifyListeners(PFMessage msg)
        {
            // Listeners are copied under the lock and called outside it, so a listener may add or
            // remove listeners without deadlocking.
            ArrayList list = new ArrayList();
            lock (this.listeners)
            {
                foreach (var listener in this.listeners)
                {
                    list.Add(listener);
                }
            }
            foreach (IMessageListener listener2 in list)
            {
                listener2.newMessage(msg);
            }
            // The vendor's own newMessage only raises the inbound traffic event. That event fires
            // again per message in account-loaded handling.
            this.newMessage(msg);
        }

        public bool IsForex(string symbol)
        {
            // A symbol counts as forex if it has exactly seven characters with '/' at index 3.
            // Example: "EUR/USD" matches, while "EURUSD" and null do not.
            return (((symbol != null) && (symbol.Length == 7)) && (symbol[3] == '/'));
        }

        /// <summary>
        /// An option symbol starts with '+'. Example: "+ABC" matches, while "ABC" and null do not.
        /// </summary>
        public bool IsOption(string symbol)
        {
            return (((symbol != null) && (symbol.Length > 0)) && (symbol[0] == '+'));
        }

        /// <summary>
        /// A futures symbol starts with '/'. Example: "EUR/USD" does not match, because its '/' is
        /// at index 3, not 0.
        /// </summary>
        public bool IsFutures(string symbol)
        {
            return (((symbol != null) && (symbol.Length > 0)) && (symbol[0] == '/'));
        }

        private OrderHistoryMessage GetOrderHistory(object h)
        {
            // Every property is read by name. Any failure, including a culture-dependent date
            // parse, turns the whole entry into null.
            OrderHistoryMessage message = new OrderHistoryMessage();
            try
            {
                object account = h.GetType().InvokeMember("Account", BindingFlags.GetProperty, null, h, null);
                message.Account = (string) account.GetType().InvokeMember("Account", BindingFlags.GetProperty, null, account, null);
                message.BuySell = (int) h.GetType().InvokeMember("BuySell", BindingFlags.GetProperty, null, h, null);
                message.Capacity = (int) h.GetType().InvokeMember("Capacity", BindingFlags.GetProperty, null, h, null);
                string dateOrTime = (string) h.GetType().InvokeMember("Date", BindingFlags.GetProperty, null, h, null);
                // Date and Time are parsed with the current culture. A parse failure drops the
                // whole history entry.
                message.Date = DateTime.Parse(dateOrTime);
                message.DiscPrice = (float) ((double) h.GetType().InvokeMember("DiscPrice", BindingFlags.GetProperty, null, h, null));
                message.DisplayQuantity = (int) h.GetType().InvokeMember("DisplayQuantity", BindingFlags.GetProperty, null, h, null);
                message.Event = (string) h.GetType().InvokeMember("Event", BindingFlags.GetProperty, null, h, null);
                message.Message = (string) h.GetType().InvokeMember("Message", BindingFlags.GetProperty, null, h, null);
                message.OrderNumber = (string) h.GetType().InvokeMember("OrderNumber", BindingFlags.GetProperty, null, h, null);
                message.OrderType = (int) h.GetType().InvokeMember("OrderType", BindingFlags.GetProperty, null, h, null);
                message.PrefMMID = (string) h.GetType().InvokeMember("PrefMMID", BindingFlags.GetProperty, null, h, null);
                message.Price = (float) ((double) h.GetType().InvokeMember("Price", BindingFlags.GetProperty, null, h, null));
                // Quantity is read as an int and stored as a float.
                message.Quantity = (float) ((int) h.GetType().InvokeMember("Quantity", BindingFlags.GetProperty, null, h, null));
                message.Route = (string) h.GetType().InvokeMember("Route", BindingFlags.GetProperty, null, h, null);
                message.RemoteId = (string) h.GetType().InvokeMember("RemoteID", BindingFlags.GetProperty, null, h, null);
                message.StopLimit = (float) ((double) h.GetType().InvokeMember("StopLimit", BindingFlags.GetProperty, null, h, null));
                message.Symbol = (string) h.GetType().InvokeMember("Symbol", BindingFlags.GetProperty, null, h, null);
                dateOrTime = (string) h.GetType().InvokeMember("Time", BindingFlags.GetProperty, null, h, null);
                message.Time = DateTime.Parse(dateOrTime);
                message.UTCDateTime = (DateTime) h.GetType().InvokeMember("UTCDateTime", BindingFlags.GetProperty, null, h, null);
                message.TimeInForce = (int) h.GetType().InvokeMember("TimeInForce", BindingFlags.GetProperty, null, h, null);
                message.TraderId = (string) h.GetType().InvokeMember("TraderID", BindingFlags.GetProperty, null, h, null);
                message.Token = (string) h.GetType().InvokeMember("Token", BindingFlags.GetProperty, null, h, null);
                message.VolumeType = (int) h.GetType().InvokeMember("VolumeType", BindingFlags.GetProperty, null, h, null);
            }
            catch (Exception)
            {
                return null;
            }
            return message;
        }

        /// <summary>
        /// Covers histories for every account. Entries that fail to convert are skipped, and a
        /// collection-level failure returns what was gathered so far.
        /// </summary>
        public ArrayList GetOrderHistories()
        {
            ArrayList list = new ArrayList();
            try
            {
                object client = this.orderClient;
                object histories = client.GetType().InvokeMember("OrderHistories", BindingFlags.GetProperty, null, client, null);
                int count = (int)histories.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, histories, null);
                for (int i = 0; i < count; i++)
                {
                    OrderHistoryMessage item = this.GetOrderHistory(histories.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, histories, new object[] { i }));
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// accounts must not be null, because this loop runs outside the try. Histories are kept by
        /// exact match on their account number.
        /// </summary>
        public ArrayList GetOrderHistories(string[] accounts)
        {
            Hashtable hashtable = new Hashtable();
            foreach (string account in accounts)
            {
                hashtable[account] = account;
            }
            ArrayList list = new ArrayList();
            try
            {
                object client = this.orderClient;
                object histories = client.GetType().InvokeMember("OrderHistories", BindingFlags.GetProperty, null, client, null);
                int count = (int)histories.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, histories, null);
                for (int i = 0; i < count; i++)
                {
                    OrderHistoryMessage message = this.GetOrderHistory(histories.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, histories, new object[] { i }));
                    // Histories that fail to convert come back null and are skipped, so one bad
                    // entry does not drop the rest.
                    if ((message != null) && hashtable.ContainsKey(message.Account))
                    {
                        list.Add(message);
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        public bool IsQuotesConnected
        {
            get
            {
                try
                {
                    // The Quotes object is read again from the manager rather than taken from the
                    // quotes field. A null manager throws, and the result is false.
                    object quotes = Utils.GetProperty(this.comMgr, "Quotes");
                    enumConnectionState state = (enumConnectionState) Utils.GetProperty(quotes, "ConnectionState");
                    return state == enumConnectionState.csLoggedIn;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool IsOrderClientConnected
        {
            get
            {
                try
                {
                    // IsConnected is invoked as a method on the order client, while on the manager
                    // it is read as a property.
                    object orderClient = Utils.GetProperty(this.comMgr, "OrderClient");
                    return (bool) Utils.InvokeMethod(orderClient, "IsConnected", null);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    // Without a manager, the answer is false with nothing logged. Only an
                    // exception from the COM call is logged.
                    if (this.comMgr != null)
                    {
                        return (bool) this.comMgr.GetType().InvokeMember("IsConnected", BindingFlags.GetProperty, null, this.comMgr, null);
                    }
                    return false;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("Mirolia interface. IsConnected failed with message. {0} ", new object[] { exception.Message });
                    return false;
                }
            }
        }

        public virtual bool Subscribe(string symbol, object[] services)
        {
            if (((symbol != null) && (symbol.Length > 0)) && ((services != null) && (services.Length > 0)))
            {
                // services[0] must be a boxed int. It is passed to AdviseSymbol as that ticker's
                // service flags, with this vendor as the notify object.
                this.Advise(this, symbol, (int) services[0]);
            }
            // This always returns false, even after queueing the subscription. The real outcome is
            // only logged on the GUI thread.
            return false;
        }

        public virtual bool SubscribeGroup(string[] symbols, object[] services)
        {
            // services[0] must be an int array with one flag per symbol, in the same order as
            // symbols. A shorter array throws inside the GUI-thread call, where the error is
            // logged and the remaining symbols are skipped.
            int[] iArray = (int[]) services[0];
            this.AdviseGroup(this, symbols, iArray);
            return true;
        }

        public virtual bool Unsubscribe(string symbol, object[] services)
        {
            if (((symbol != null) && (symbol.Length > 0)) && ((services != null) && (services.Length > 0)))
            {
                // Mirrors Subscribe. Only the first service flag is used, and the result is false
                // in every case.
                this.Unadvise(this, symbol, (int) services[0]);
            }
            return false;
        }

        public virtual bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            // services[0] must be an int array with one flag per symbol, as in SubscribeGroup.
            int[] iArray = (int[]) services[0];
            this.UnadviseGroup(this, symbols, iArray);
            return true;
        }

        /// <summary>
        /// Runs on the GUI thread. Unlike _AdviseGroup, it raises no outbound traffic event.
        /// </summary>
        protected void _Advise(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
        {
            try
            {
                Logger.WriteLog("MIROLIA Interface. Subscribing {0} on {1}.", new object[] { ticker, serviceFlags });
                object quotes = this.quotes;
                object[] args = new object[] { pNoitfy, ticker, serviceFlags };
                Utils.InvokeVoidMethod(quotes, "AdviseSymbol", args);
                Logger.WriteLog("MIROLIA Interface. Subscribed GetQuotes() {0} on {1}.", new object[] { ticker, serviceFlags });
            }
            catch (Exception exception)
            {
                Logger.WriteLog("MIROLIA COM Mgr reports. Unable to advise {0} on {1}. Reason: {2} ", new object[] { ticker, serviceFlags, exception.Message });
            }
        }

        protected void _AdviseGroup(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
        {
            try
            {
                // Advising stops at the first COM failure. Symbols after the failing one are not
                // subscribed.
                for (int i = 0; i < ticker.Length; i++)
                {
                    object quotes = this.quotes;
                    object[] args = new object[3];
                    args[0] = pNoitfy;
                    args[1] = ticker[i];
                    args[2] = serviceFlags[i];
                    Utils.InvokeVoidMethod(quotes, "AdviseSymbol", args);
                    this.CallOnMsgSndRcv(MessageType.OUT);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("MIROLIA COM Mgr reports. Unable to advise {0} on {1}. Reason: {2} ", new object[] { ticker, serviceFlags, exception.Message });
            }
        }

        protected void _Unadvise(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
        {
            try
            {
                // The notify object and flags must match those used when advising, so the COM
                // object can find the subscription to remove.
                object quotes = this.quotes;
                object[] args = new object[] { pNoitfy, ticker, serviceFlags };
                Utils.InvokeVoidMethod(quotes, "UnadviseSymbol", args);
            }
            catch (Exception exception)
            {
                Logger.WriteLog("MIROLIA COM Mgr reports. Unable to unadvise {0} on {1}. Reason: {2} ", new object[] { ticker, serviceFlags, exception.Message });
            }
        }

        /// <summary>
        /// The same three-way dispatch as Advise. Queued entries are stored under "_Unadvise".
        /// </summary>
        protected virtual void Unadvise(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
        {
            if (com.bravoro.zendetro.BaseApplication.App != null)
            {
                if (com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker != null)
                {
                    com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseCallback(this._Unadvise), new object[] { pNoitfy, ticker, serviceFlags });
                }
                else
                {
                    lock (this.pendingCalls)
                    {
                        this.pendingCalls.Add(new object[] { "_Unadvise", new object[] { pNoitfy, ticker, serviceFlags } });
                    }
                }
            }
            else if (this.mainGUIInvoker != null)
            {
                this.mainGUIInvoker.BeginInvoke(new AdviseCallback(this._Unadvise), new object[] { pNoitfy, ticker, serviceFlags });
            }
        }

        protected void _UnadviseAll()
        {
            try
            {
                // Removes every symbol subscription on the quotes object at once. A failure is
                // only logged.
                Utils.InvokeVoidMethod(this.quotes, "UnadviseAll", new object[0]);
            }
            catch (Exception exception)
            {
                Logger.WriteLog("MIROLIA COM Mgr reports. Unable to unadvise all symbols. Reason: {0} ", new object[] { exception.Message });
            }
        }

        /// <summary>
        /// Unlike the other subscription calls, UnadviseAll is not queued. With no invoker
        /// available it is dropped.
        /// </summary>
        protected virtual void UnadviseAll()
        {
            if ((com.bravoro.zendetro.BaseApplication.App != null) && (com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker != null))
            {
                com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new UnadviseAllCallback(this._UnadviseAll));
                return;
            }
            if (this.mainGUIInvoker != null)
            {
                this.mainGUIInvoker.BeginInvoke(new UnadviseAllCallback(this._UnadviseAll));
            }
        }

        protected void _UnadviseGroup(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
        {
            try
            {
                // As in _AdviseGroup, the first failure stops the loop, and later symbols stay
                // subscribed.
                for (int i = 0; i < ticker.Length; i++)
                {
                    object quotes = this.quotes;
                    object[] args = new object[3];
                    args[0] = pNoitfy;
                    args[1] = ticker[i];
                    args[2] = serviceFlags[i];
                    Utils.InvokeVoidMethod(quotes, "UnadviseSymbol", args);
                    this.CallOnMsgSndRcv(MessageType.OUT);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("MIROLIA COM Mgr reports. Unable to unadvise {0} on {1}. Reason: {2} ", new object[] { ticker, serviceFlags, exception.Message });
            }
        }

        /// <summary>
        /// The same dispatch as AdviseGroup. Queued entries are stored under "_UnadviseGroup".
        /// </summary>
        protected virtual void UnadviseGroup(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
        {
            if (com.bravoro.zendetro.BaseApplication.App != null)
            {
                if (com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker != null)
                {
                    com.bravoro.zendetro.BaseApplication.App.MainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._UnadviseGroup), new object[] { pNoitfy, ticker, serviceFlags });
                }
                else
                {
                    lock (this.pendingCalls)
                    {
                        this.pendingCalls.Add(new object[] { "_UnadviseGroup", new object[] { pNoitfy, ticker, serviceFlags } });
                    }
                }
            }
            else if (this.mainGUIInvoker != null)
            {
                this.mainGUIInvoker.BeginInvoke(new AdviseGroupCallback(this._UnadviseGroup), new object[] { pNoitfy, ticker, serviceFlags });
            }
        }

        public Hashtable GetParameters()
        {
            // There are no adjustable parameters. GetParameters returns a new empty table,
            // SetParameters ignores its input, and SetParameter returns false.
            return new Hashtable();
        }

        public void SetParameters(Hashtable pTable)
        {
        }

        public bool SetParameter(string name, object value)
        {
            return false;
        }

        public string VendorName
        {
            get
            {
                return "MBTCOM";
            }
        }

        public bool EnableReconnect
        {
            get
            {
                return this.enableReconnect;
            }
            set
            {
                this.enableReconnect = value;
            }
        }

        public bool Connected
        {
            get
            {
                return this.connected;
            }
        }

        /// <summary>
        /// Example: 3 enables quotes and trading data, 2 sends trading data but drops every quote
        /// callback, and 0 silences both.
        /// </summary>
        public int Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        /// <summary>
        /// Used only when BaseApplication.App is null. Otherwise the application's invoker is used,
        /// and this value is ignored.
        /// </summary>
        public Form MainGUIInvoker
        {
            get
            {
                return this.mainGUIInvoker;
            }
            set
            {
                this.mainGUIInvoker = value;
            }
        }

        public int MemId
        {
            get
            {
                return this.memId;
            }
            set
            {
                this.memId = value;
            }
        }

        /// <summary>
        /// Besides this setter, DoLogin, Connect and GetAccounts write the field. CheckUser
        /// compares against its current value.
        /// </summary>
        public string Login
        {
            get
            {
                return this.login;
            }
            set
            {
                this.login = value;
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        public string HostId
        {
            get
            {
                return this.hostId;
            }
            set
            {
                this.hostId = value;
            }
        }

        public int ReconnectInterval
        {
            get
            {
                return this.reconnectInterval;
            }
            set
            {
                this.reconnectInterval = value;
            }
        }

        public event CriticalShutdownDelegate OnCriticalShutDown
        {
            add
            {
                // Handler lists are changed under a lock on this object. They are read without the
                // lock.
                lock (this)
                {
                    this.criticalShutdown = (CriticalShutdownDelegate) Delegate.Combine(this.criticalShutdown, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.criticalShutdown = (CriticalShutdownDelegate) Delegate.Remove(this.criticalShutdown, value);
                }
            }
        }

        /// <summary>
        /// Raised from the manager's health events with the server index and connection state as
        /// ints.
        /// </summary>
        public event HealthDelegate OnStateChange
        {
            add
            {
                lock (this)
                {
                    this.stateChange = (HealthDelegate) Delegate.Combine(this.stateChange, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.stateChange = (HealthDelegate) Delegate.Remove(this.stateChange, value);
                }
            }
        }

        /// <summary>
        /// Raised for type settings and allowed periods after login, and for each CHECK_USER reply
        /// from SendMessageToVendor.
        /// </summary>
        public event VendorMessageDelegate VendorMessage
        {
            add
            {
                lock (this)
                {
                    this.vendorMessage = (VendorMessageDelegate) Delegate.Combine(this.vendorMessage, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.vendorMessage = (VendorMessageDelegate) Delegate.Remove(this.vendorMessage, value);
                }
            }
        }

        /// <summary>
        /// Raised by OnSuccessfulConnect after type settings and allowed periods have gone out.
        /// </summary>
        public event ConnectStateDelegate OnConnect
        {
            add
            {
                lock (this)
                {
                    this.onConnect = (ConnectStateDelegate) Delegate.Combine(this.onConnect, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.onConnect = (ConnectStateDelegate) Delegate.Remove(this.onConnect, value);
                }
            }
        }

        /// <summary>
        /// Raised by Disconnect after logout, and by the manager's critical shutdown after the
        /// shutdown handlers.
        /// </summary>
        public event ConnectStateDelegate OnDisconnect
        {
            add
            {
                lock (this)
                {
                    this.onDisconnect = (ConnectStateDelegate) Delegate.Combine(this.onDisconnect, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.onDisconnect = (ConnectStateDelegate) Delegate.Remove(this.onDisconnect, value);
                }
            }
        }

        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add
            {
                lock (this)
                {
                    this.onMessageSndRcv = (MessageSndRcvDelegate) Delegate.Combine(this.onMessageSndRcv, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.onMessageSndRcv = (MessageSndRcvDelegate) Delegate.Remove(this.onMessageSndRcv, value);
                }
            }
        }

        /// <summary>
        /// Matches _Advise and _Unadvise, so both can be queued and replayed through one delegate
        /// type.
        /// </summary>
        private delegate void AdviseCallback(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags);

        /// <summary>
        /// Matches _AdviseGroup and _UnadviseGroup, whose arrays pair each ticker with the flag at
        /// the same index.
        /// </summary>
        private delegate void AdviseGroupCallback(DalriRia.Structs.IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags);

        /// <summary>
        /// Used only to marshal _UnadviseAll to the GUI thread, which takes no arguments.
        /// </summary>
        private delegate void UnadviseAllCallback();
    }
}
