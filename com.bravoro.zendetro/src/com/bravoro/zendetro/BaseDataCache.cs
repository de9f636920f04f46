/*
 * Holds one trading connection's live state (instruments and their types, accounts and users,
 * orders with their stop-loss and take-profit children, positions, order history, broker dialogs,
 * news, alerts and routes) and keeps it current from server messages. newMessage is the entry
 * point: while holding FRecalcSynchronizer it dispatches each message by code to add, update or
 * remove methods, which change the keyed tables and then raise the matching events.
 * InvokeRecalculateBalances, run from Syncronizer, takes the same lock only when it is free and
 * writes each account's profit, margin and levels from snapshots of positions and orders. Vendor
 * requests leave through OrderStream; replies arrive through RecieveMessageFromVendor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message.dialog;
using CommonLib;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.cash.alerts;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.xmlmessage;
using Utils = com.bravoro.zendetro.util.Utils;
namespace com.bravoro.zendetro
{
    /// <summary>
    /// DataCache that contains all Trader actual data:
    /// \Instruments and InstrumentsTypes lists.
    /// \Od orders and executive open(active) orders.
    /// \Current positions by instrument.
    /// \Trade history with all trades.
    /// \History of all orders and transactions.
    /// </summary>
    public class BaseDataCache : BufferedProcessor, com.bravoro.zendetro.message.IMessageListener
    {
        /// <summary>Display settings of this connection's amounts (lots or units).</summary>
        public class CacheSettings
        {
            /// <summary>
            /// Only users of DataCacheSettings read this flag. ProcessAmount and getAmountPrecision
            /// in this class take their own ShowLots flag from a SessionSettings object or from an
            /// argument instead.
            /// </summary>
            public bool ShowLots;
        }
        public CacheSettings DataCacheSettings = new CacheSettings();

        /// <summary>
        /// Signal about Alert adding.
        /// </summary>
        public const int ALERT_ACTION_ADD = 0;
        /// <summary>
        /// Signal about Alert removing.
        /// </summary>
        public const int ALERT_ACTION_REMOVE = 1;
        /// <summary>
        /// Signal about Alert modification.
        /// </summary>
        public const int ALERT_ACTION_UPDATE = 2;
        /// <summary>
        /// Signal about Alert deleting.
        /// </summary>
        public const int ALERT_ACTION_CLEAR = 3;
        /// <summary>
        /// Default base currency, replaced when a "baseCurrency" property arrives through
        /// UpdateProperty; baseCurrency returns whichever value is current.
        /// </summary>
        private string FBaseCurrency = "USD";
        /// <summary>
        /// FLogin and FPin are set both by InitCache from the caller's table and by the "login" and
        /// "pin" server properties in UpdateProperty, so whichever source arrives last wins.
        /// </summary>
        private string FLogin = "";
        private string FSessionId = "";
        private string FPassword = "";
        private string FPin = "";
        /// <summary>
        /// Stays null until InitCache receives an "accounts" entry, unlike the other identity
        /// fields, which start as empty strings.
        /// </summary>
        private string FAccountPin = null;

        private string FFirstName = "";
        private string FLastName = "";
        private string FMiddlename = "";
        private string FStreetaddress = "";
        private string FCity = "";
        private string FZip = "";
        private string FState = "";
        private string FCountry = "";
        private string FRole = "";
        /// <summary>
        /// Lock shared by message handling and balance recalculation. newMessage holds it for each
        /// message; InvokeRecalculateBalances and tryLock only try it. A recalculation therefore
        /// gives way instead of waiting, and balances are not computed while a message is changing
        /// the tables under this lock.
        /// </summary>
        protected object FRecalcSynchronizer = new object();
        /// <summary>
        /// updateEvents appends each report to both lists. clear empties only events, so
        /// eventsHistory keeps every report received for the life of this cache. EventsList and
        /// EventsHistoryList hand out copies.
        /// </summary>
        protected System.Collections.ArrayList events = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());
        protected System.Collections.ArrayList eventsHistory = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());
        /// <summary>
        /// Broker dialogs keyed by dialog id. A dialog announced by MSG_DIALOG_CREATED waits in
        /// FClosedRequests until its first request message moves it here through GetOrCreateDialog.
        /// BrokerDialogs and Syncronizer look only at this table, so a parked dialog is neither
        /// listed nor sounded.
        /// </summary>
        private Hashtable FOpenRequests = new Hashtable();
        private Hashtable FClosedRequests = new Hashtable();
        /// <summary>
        /// UpdateProperty fills both tables from "_REPORTKEY_" properties. FAllowedReports maps the
        /// property name to its AllowedReport. FAllowedReportsId maps the numeric property value
        /// back to the name for GetReportKeyById.
        /// </summary>
        protected Hashtable FAllowedReports = new Hashtable();
        protected Hashtable FAllowedReportsId = new Hashtable();
        private ArrayList FBaskets = new ArrayList();
        private AllowedPeriods FAllowedPeriods = AllowedPeriods.Default;
        private RulesSet FRules = new RulesSet();
        private string FVendorName = "";
        protected Hashtable messages = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Accounts keyed by FullAccString as written by updateAccountStatus. Most lookups below do
        /// not use that key but scan every value by AccountNumber, AcctNumber or user fields, so
        /// each costs a full pass and returns the first match in the table's unspecified order.
        /// </summary>
        private Hashtable accList = new Hashtable();
        private ArrayList FAlerts = new ArrayList();
        /// <summary>
        /// instrNames maps instrument name to instrument. instrUsers maps user group id to group.
        /// instrTypes maps TypeId to InstrumentType. instrTypesSettings maps a base type name such
        /// as "Forex" to its settings. All four are synchronized wrappers.
        /// </summary>
        protected IndexedHashtable instrNames = IndexedHashtable.Synchronized(new IndexedHashtable());
        private IndexedHashtable instrUsers = IndexedHashtable.Synchronized(new IndexedHashtable());
        private IndexedHashtable instrTypes = IndexedHashtable.Synchronized();
        private IndexedHashtable instrTypesSettings = IndexedHashtable.Synchronized();
        private Hashtable FServerProperties = new Hashtable();
        /// <summary>
        /// Together with FNewsList and newsQueue, this count bounds the news list. FNewsList keys
        /// news by NewsId, newsQueue keeps the ids in arrival order, and RemoveAdditionalNews drops
        /// the oldest once the queue grows past this count.
        /// </summary>
        private int FMaxNewsCount = 20;
        private Hashtable FNewsList = new Hashtable();
        private System.Collections.Queue newsQueue = new System.Collections.Queue();
        /// <summary>
        /// One table for two kinds of positions: UpdatePosition keys positions by PositionId, while
        /// addPosition keys net positions by "symbol:account".
        /// </summary>
        protected IndexedHashtable positions = IndexedHashtable.Synchronized(new IndexedHashtable());
        /// <summary>
        /// Orders are keyed by OrderNumber, or by Token when addOrder gets a token other than "-1".
        /// Stop-loss and take-profit children are stored here too under their own numbers. They are
        /// inactive and bound to their parent order or position through BindTo.
        /// </summary>
        protected IndexedHashtable orders = IndexedHashtable.Synchronized(new IndexedHashtable());
        /// <summary>
        /// Closed orders and copies of closed positions appended by AddToHistory. clean empties it;
        /// clear does not.
        /// </summary>
        protected System.Collections.ArrayList history = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList());
        /// <summary>
        /// OrderHistory entries keyed by OrderHistory.GetKey: one "Live" entry per token plus one
        /// entry per message-derived key, maintained by UpdateOrderHistory.
        /// </summary>
        protected IndexedHashtable orderHistories = IndexedHashtable.Synchronized(new IndexedHashtable());
        ///Routes List
        public IndexedHashtable routes = IndexedHashtable.Synchronized(new IndexedHashtable());
        /// <summary>
        /// True if more than one route is available.
        /// </summary>
        public bool NeedShowRoute;

        private IQuoteListenerController FQuoteController;
        private OrderExecutor FOrderExecutor;
        /// <summary>
        /// The first instrument added with a non-zero TypeId, exposed as FirstDefaultInstrument.
        /// clear resets it, so the next such instrument takes its place.
        /// </summary>
        private IInstrument instrLast;
        private News FLastNews;
        /// <summary>
        /// One TSessionClass per symbol, created on first use by LoadHistoryForEvaluation and
        /// emptied by clean.
        /// </summary>
        private Dictionary<string, TSessionClass> FTradingDays;

        public string baseCurrency
        {
            get { return FBaseCurrency; }
        }
        public string Login
        {
            get { return FLogin; }
        }
        public string SessionId
        {
            get { return FSessionId; }
        }
        public string Password { get { return FPassword; } set { FPassword = value; } }
        public string Pin
        {
            get { return FPin; }
        }
        public string AccountPin
        {
            get { return FAccountPin; }
        }
        /// <summary>
        /// Server data can carry the literal text "null". These getters return an empty string for
        /// it as well as for a real null, while Role returns its field unchanged.
        /// </summary>
        public string FirstName { get { return FFirstName == null || FFirstName == "null" ? "" : FFirstName; } }
        public string LastName { get { return FLastName == null || FLastName == "null" ? "" : FLastName; } }
        public string Middlename { get { return FMiddlename == null || FMiddlename == "null" ? "" : FMiddlename; } }
        public string Streetaddress { get { return FStreetaddress == null || FStreetaddress == "null" ? "" : FStreetaddress; } }
        public string City { get { return FCity == null || FCity == "null" ? "" : FCity; } }
        public string Zip { get { return FZip == null || FZip == "null" ? "" : FZip; } }
        public string State { get { return FState == null || FState == "null" ? "" : FState; } }
        public string Country { get { return FCountry == null || FCountry == "null" ? "" : FCountry; } }
        public string Role { get { return FRole; } }

        /// <summary>
        /// Seeds settings for the four base instrument types under the names Stocks, Forex, Options
        /// and Futures. SetInstrumentTypeSettings and getInstrumentSettingsTypeBySymbolName later
        /// look them up by these exact names. Every type starts with 1 and 1, and Forex then gets
        /// 0.1 as both MinimalAmount and LotStep. The OrderExecutor is built on the same quote
        /// controller, and the QuoteController setter keeps the two in step.
        /// </summary>
        public BaseDataCache(IQuoteListenerController quoteController, bool fxMode)
        {
            FRules = new RulesSet();
            FQuoteController = quoteController;
            FOrderExecutor = new OrderExecutor(this, quoteController);
            addInstrTypesSettings(new InstrumentTypeSettings("Stocks", 1, 1));
            addInstrTypesSettings(new InstrumentTypeSettings("Forex", 1, 1));
            addInstrTypesSettings(new InstrumentTypeSettings("Options", 1, 1));
            addInstrTypesSettings(new InstrumentTypeSettings("Futures", 1, 1));
            ((InstrumentTypeSettings)instrTypesSettings["Forex"]).MinimalAmount = (decimal)0.1;
            ((InstrumentTypeSettings)instrTypesSettings["Forex"]).LotStep = (decimal)0.1;
            FTradingDays = new Dictionary<string, com.bravoro.zendetro.TSessionClass>();
            // A vendor that sends no routes trades on the DEFAULT route.
            ResetRoutes();
        }
        /// <summary>
        /// Trader initialazing by hashtable of properties
        /// </summary>
        /// <param name="pTable">Hashtable with properties</param>
        public void InitCache(Hashtable pTable)
        {
            // Copies each recognised key of pTable into the matching field; a key that is absent
            // leaves its field as it was. The same table is then tagged with msgId "CHECK_USER"
            // and handed whole to SendMessageToVendor. The caller's table is therefore changed,
            // and every entry in it, the password included, goes to the vendor. Without an order
            // stream nothing is sent. The reply is handled in RecieveMessageFromVendor.
            if (pTable.ContainsKey("user"))
                FLogin = pTable["user"].ToString();
            if (pTable.ContainsKey("password"))
                FPassword = pTable["password"].ToString();
            if (pTable.ContainsKey("sessionId"))
                FSessionId = pTable["sessionId"].ToString();
            if (pTable.ContainsKey("pin"))
                FPin = pTable["pin"].ToString();
            if (pTable.ContainsKey("role"))
                FRole = pTable["role"].ToString();
            // A null value under any of these keys makes ToString throw. The catch then skips the
            // remaining personal fields but keeps those already copied.
            try
            {
                if (pTable.ContainsKey("firstName"))
                    FFirstName = pTable["firstName"].ToString();
                if (pTable.ContainsKey("lastName"))
                    FLastName = pTable["lastName"].ToString();
                if (pTable.ContainsKey("middlename"))
                    FMiddlename = pTable["middlename"].ToString();
                if (pTable.ContainsKey("streetaddress"))
                    FStreetaddress = pTable["streetaddress"].ToString();
                if (pTable.ContainsKey("city"))
                    FCity = pTable["city"].ToString();
                if (pTable.ContainsKey("country"))
                    FCountry = pTable["country"].ToString();
                if (pTable.ContainsKey("zip"))
                    FZip = pTable["zip"].ToString();
                if (pTable.ContainsKey("state"))
                    FState = pTable["state"].ToString();
            }
            catch (Exception) { }
            try
            {
                // Keeps only the first entry of a ';'-separated list, so "A1;A2" gives "A1". A
                // null value throws in ToString and leaves FAccountPin as it was.
                if (pTable.ContainsKey("accounts"))
                    FAccountPin = pTable["accounts"].ToString().Split(';')[0];
            }
            catch { }
            pTable["msgId"] = "CHECK_USER";
            SendMessageToVendor(pTable);
        }

        /// <summary>
        /// Add orders route to routList
        /// </summary>
        /// <param name="colNames">XmlCollection element "<routes>" with routes.</param>
        private void AddOrderRoutes(string colNames)
        {
            // Takes the text between the first "<routes>" and the first "</routes>" and splits it
            // on commas, dropping empty items. For "<routes>R1,R2,</routes>" the route table
            // becomes R1 and R2, each with the default flags from addRouteDefault, and DEFAULT is
            // gone. When "</routes>" is absent, IndexOf gives -1 and the length passed to
            // Substring is negative. The catch then leaves routesText empty and the current routes
            // are kept, as they also are for "<routes></routes>".
            int findStart = colNames.IndexOf("<routes>") + "<routes>".Length;
            int fromIndex = colNames.IndexOf("</routes>");
            string routesText = "";
            try
            {
                routesText = colNames.Substring(findStart, fromIndex - findStart);
            }
            catch (ArgumentOutOfRangeException) { }

            string[] nameList = routesText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (nameList.Length > 0)
            {
                routes.Clear();
                for (int i = 0; i < nameList.Length; i++)
                {
                    addRouteDefault(nameList[i]);
                }
            }
        }

        /// <summary>
        /// Fill Trader initial porperties
        /// </summary>
        /// <param name="pTable">Hashtable with initial properties</param>
        public void SetMainParameters(Hashtable pTable)
        {
        }

        /// <summary>
        /// Order Server TimeZone
        /// </summary>
        public int OrderServerTimeZone
        {
            get { return FOrderServerTimeZone; }
        }
        public int FOrderServerTimeZone = 0;
        /// <summary>
        /// Get initial margin for specified symbol and account.
        /// </summary>
        /// <param name="symbol">symbol name</param>
        /// <param name="account">account number</param>
        /// <returns>Margin value</returns>
        public float getInitMagrin(string symbol, float amount, string account, int operation, float openP, float crossP, bool isOption, int PutCall, int expMonth, int expYear, int expDay, float strikePrice)
        {
            // Prices one prospective trade. The price is openP when positive; otherwise it is the
            // quote's Bid for operation 0 or T_OPEN_POS_BUY, its Ask for 1 or T_OPEN_POS_SELL, and
            // 0 for any other code. The cross rate is crossP when positive, otherwise the quote's
            // CrossPrice. A symbol that cannot be resolved, or one with no quote yet, gives 0.
            IInstrument iInstr = getInstrumentByName(symbol);
            if (iInstr != null && iInstr.LastQuote != null)
            {
                float p = 0f;
                float cP = 0f;
                if (openP > 0)
                    p = openP;
                else if (operation == 0 || operation == Position.T_OPEN_POS_BUY)
                    p = iInstr.LastQuote.Bid;
                else if (operation == 1 || operation == Position.T_OPEN_POS_SELL)
                    p = iInstr.LastQuote.Ask;
                if (crossP > 0)
                    cP = crossP;
                else
                    cP = iInstr.LastQuote.CrossPrice;
                if (!isOption)
                {
                    float margin = 0;
                    Account acc = GetAccountByNumber(account);
                    float leverage = 1;
                    if (acc != null)
                    {
                        leverage = acc.Leverage;
                    }

                    MarginCounter mC = new MarginCounter(iInstr, leverage);
                    // The counter gets the exposure LotSize × amount × price × cross rate; for
                    // example, lot size 100000, amount 0.5, price 1.2 and cross rate 1 give 60000.
                    // Leverage is the account's, or 1 when the account is not found. The account's
                    // cross price, or 1 without an account, is passed to getMarginInit.
                    mC.ProcessPosition(iInstr.Name, amount, iInstr.LotSize * amount * p * cP, operation, p);
                    margin += mC.getMarginInit(acc != null ? acc.getCrossPrice() : 1f);
                    return margin;
                }
                else
                {
                    // For options, the last option quote only decides whether a margin is computed
                    // at all. Without a quote the result is 0, and none of the quote's prices are
                    // used below.
                    Quote4Message quote = BaseApplication.App.MultiDataCache.QCache.GetLastOption(symbol, expMonth, expYear, expDay, strikePrice, PutCall);
                    if (quote != null)
                    {
                        float margin = 0;
                        // Buying (operation 0 or T_OPEN_POS_BUY) needs no margin here. For other
                        // operations, PUT_OPTION and CALL_OPTION are charged through a recursive
                        // non-option call at price p. LONG_CALL_OPTION and LONG_PUT_OPTION are
                        // charged amount × LotSizeBets, e.g. 3 × 50 = 150, and any other code
                        // stays 0. Negative results are raised to 0.
                        switch (operation)
                        {
                            case 0:
                            case Position.T_OPEN_POS_BUY:
                                break;
                            default:
                                if (PutCall == Position.PUT_OPTION || PutCall == Position.CALL_OPTION)
                                    margin = getInitMagrin(symbol, amount, account, operation, p, iInstr.LastQuote.CrossPrice, false, 0, 0, 0, 0, 0f);
                                else if (PutCall == Position.LONG_CALL_OPTION || PutCall == Position.LONG_PUT_OPTION)
                                {
                                    margin = amount * iInstr.LotSizeBets;
                                }
                                break;
                        }
                        if (margin < 0)
                            margin = 0;
                        return margin;
                    }
                    else
                        return 0;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Get maintenance margin for specified account and symbol
        /// </summary>
        /// <param name="symbol">symbol name</param>
        /// <param name="account">account number</param>
        /// <returns>maintenance margin</returns>
        public float getHoldMagrin(string symbol, float amount, string account, int operation, float openP, float crossP, bool isOption, int PutCall, int expMonth, int expYear, int expDay, float strikePrice)
        {
            // Uses the same price and cross-rate selection as getInitMagrin, but asks the counter
            // for getMarginSupp. An exception from the counter is logged and leaves the margin at
            // 0.
            IInstrument iInstr = getInstrumentByName(symbol);
            if (iInstr != null && iInstr.LastQuote != null)
            {
                float p = 0f;
                float cP = 0f;
                if (openP > 0)
                    p = openP;
                else if (operation == 0 || operation == Position.T_OPEN_POS_BUY)
                    p = iInstr.LastQuote.Bid;
                else if (operation == 1 || operation == Position.T_OPEN_POS_SELL)
                    p = iInstr.LastQuote.Ask;
                if (crossP > 0)
                    cP = crossP;
                else
                    cP = iInstr.LastQuote.CrossPrice;

                if (!isOption)
                {
                    float margin = 0;
                    Account acc = GetAccountByNumber(account);
                    try
                    {
                        float leverage = 1;
                        if (acc != null)
                        {
                            leverage = acc.Leverage;
                        }
                        MarginCounter mC = new MarginCounter(iInstr, leverage);

                        mC.ProcessPosition(iInstr.Name, amount, iInstr.LotSize * amount * p * cP, operation, p);
                        margin += mC.getMarginSupp(acc != null ? acc.getCrossPrice() : 1f);
                    }
                    catch (Exception e)
                    {
                        Utils.log("Exeption: getHoldMagrin " + e.Message);
                    }
                    return margin;
                }
                else
                {
                    Quote4Message quote = BaseApplication.App.MultiDataCache.QCache.GetLastOption(symbol, expMonth, expYear, expDay, strikePrice, PutCall);
                    if (quote != null)
                    {
                        float margin = 0;
                        // Option handling follows getInitMagrin: no margin when buying, a
                        // recursive non-option call for PUT_OPTION and CALL_OPTION, amount ×
                        // LotSizeBets for the long codes, and a floor of 0.
                        switch (operation)
                        {
                            case 0:
                            case Position.T_OPEN_POS_BUY:
                                break;
                            default:
                                if (PutCall == Position.PUT_OPTION || PutCall == Position.CALL_OPTION)
                                    margin = getHoldMagrin(symbol, amount, account, operation, strikePrice, iInstr.LastQuote.CrossPrice, false, 0, 0, 0, 0, 0f);
                                else if (PutCall == Position.LONG_CALL_OPTION || PutCall == Position.LONG_PUT_OPTION)
                                {
                                    margin = amount * iInstr.LotSizeBets;
                                }
                                break;
                        }
                        if (margin < 0)
                            margin = 0;
                        return margin;
                    }
                    else
                        return 0;
                }
            }
            return 0f;
        }
        /// <summary>
        /// Calculate total margin for current accounts positions.
        /// </summary>
        /// <param name="isInit">Initial or Maintainance margin type</param>
        /// <param name="newSymbol">another symbol to get its margin too</param>
        /// <param name="newAmount">another (new) position amount</param>
        /// <param name="newOperation">another (new) position operation: 10000(BUY)/10001(SELL)/10002(MARKET)</param>
        /// <param name="showFullMarginInOE">Show Full Margin In OE or Additional (difference) Margin Call Size 25/10</param>
        /// <returns></returns>
        public float getTotalMargin(Account acc, bool isInit, string newSymbol, float newAmount, int newOperation, bool showFullMarginInOE)
        {
            return getTotalMargin(acc, isInit, newSymbol, newAmount, newOperation, showFullMarginInOE, (System.Collections.ArrayList)null);
        }

        /// <summary>
        /// Calculate total margin for targeted list of positions
        /// </summary>
        /// <param name="isInit">Initial or Maintainance margin type</param>
        /// <param name="newSymbol">another symbol to get its margin too</param>
        /// <param name="newAmount">another (new) position amount</param>
        /// <param name="newOperation">another (new) position operation: 10000(BUY)/10001(SELL)/10002(MARKET)</param>
        /// <param name="showFullMarginInOE">Show Full Margin In OE or Additional (difference) Margin Call Size 25/10</param>
        /// <param name="positionsList">targeted list of positions or null to get positions from all brokers</param>
        /// <returns></returns>
        public float getTotalMargin(Account acc, bool isInit, string newSymbol, float newAmount, int newOperation, bool showFullMarginInOE, ArrayList positionsList)
        {
            // Builds one MarginCounter per instrument name in counters. With showFullMarginInOE,
            // each existing position is fed to its counter if it has an account, matches acc (or
            // any account when acc is null) and matches newSymbol (or any symbol when it is null).
            // Without that flag, existing positions are left out. The prospective trade is added
            // next, then hedge offsets for CalculateMarginType 5 instruments and each counter's
            // own margin are summed.
            Hashtable counters = new Hashtable();
            float margin = 0;
            float leverage = 1;
            float cp = 1;
            if (acc != null)
            {
                leverage = acc.Leverage;
                cp = acc.getCrossPrice();
            }
            try
            {
                if (showFullMarginInOE)
                {
                    // The snapshot from PositionsList is used unless the caller passes its own
                    // list. RecalculateBalances passes its list so that one recalculation reads
                    // one set of positions.
                    ArrayList posList = positionsList != null ? positionsList : this.PositionsList;
                    for (int i = 0; i < posList.Count; i++)
                    {
                        Position pos = (Position)posList[i];
                        if (pos.FAccount != null)
                        {
                            // Accounts are compared by reference, so an Account object distinct
                            // from pos.FAccount does not match even if its number is the same.
                            if (pos.FAccount == acc || acc == null)
                            {
                                if (newSymbol == null || newSymbol == pos.Symbol)
                                {
                                    MarginCounter mCounter = (MarginCounter)counters[pos.Instrument.Name];
                                    if (mCounter == null)
                                    {
                                        mCounter = new MarginCounter(pos.Instrument, leverage);
                                        counters[pos.Instrument.Name] = mCounter;
                                    }
                                    mCounter.ProcessPosition(pos.Instrument.Name, pos.Amount, pos.getExpositionValue(true), pos.BuySell, pos.Price);
                                }
                            }
                        }
                    }
                }
                // The prospective trade is added only when both newSymbol and acc are given;
                // RecalculateBalances passes null and skips this step. The trade is priced at the
                // Ask for T_OPEN_POS_BUY and the Bid for any other operation. With no quote, both
                // price and cross rate stay 0, so its exposure is 0. An unknown newSymbol returns
                // 0 at once, discarding positions already counted.
                if (newSymbol != null && acc != null)
                {
                    IInstrument instr = getInstrumentByName(newSymbol);
                    MarginCounter mCounter = (MarginCounter)counters[newSymbol];
                    if (instr == null)
                        return 0;
                    if (mCounter == null)
                    {
                        mCounter = new MarginCounter(instr, leverage);
                        counters[newSymbol] = mCounter;
                    }

                    float b = 0;
                    float cr = 0;
                    if (instr.LastQuote != null)
                    {
                        b = instr.LastQuote.Bid;
                        if (newOperation == Position.T_OPEN_POS_BUY)
                            b = instr.LastQuote.Ask;
                        cr = instr.LastQuote.CrossPrice;
                    }
                    mCounter.ProcessPosition(newSymbol, newAmount, newAmount * instr.LotSize * b * cr, newOperation, b);

                }
                Hashtable table = new Hashtable();
                Hashtable supp = new Hashtable();
                Hashtable marginSupp = new Hashtable();
                // Only counters of CalculateMarginType 5 instruments enter this step. Each adds
                // its exp1 and exp2, divided by the leverage, to running sums keyed by the
                // instrument's Exp1 and Exp2, so instruments that share a key net against each
                // other. The Exp1 key takes the Hold rates and Exp2 the Init rates, whatever
                // isInit says. marginSupp and supp get rates for the same keys, so every key in
                // table has both. Where instruments share a key, the last one visited sets the
                // rates.
                foreach (MarginCounter mCounter in counters.Values)
                {
                    if (mCounter.Instrument.CalculateMarginType == 5)
                    {
                        marginSupp[mCounter.Instrument.Exp1] = mCounter.Instrument.HoldMarginCallSize10;
                        supp[mCounter.Instrument.Exp1] = mCounter.Instrument.HoldMarginCallSize25;
                        marginSupp[mCounter.Instrument.Exp2] = mCounter.Instrument.InitMarginCallSize10;
                        supp[mCounter.Instrument.Exp2] = mCounter.Instrument.InitMarginCallSize25;
                        // Leverage falls back to 1 when the instrument ignores user leverage or
                        // the account leverage is 0, which also keeps the divisions below finite.
                        // The value applies to this instrument only.
                        float lev = leverage;
                        if (!mCounter.Instrument.UseUserLeverage || leverage == 0)
                            lev = 1.0f;
                        if (table.ContainsKey(mCounter.Instrument.Exp1))
                            table[mCounter.Instrument.Exp1] = (double)table[mCounter.Instrument.Exp1] + mCounter.exp1 / lev;
                        else
                            table[mCounter.Instrument.Exp1] = (double)(mCounter.exp1 / lev);

                        if (table.ContainsKey(mCounter.Instrument.Exp2))
                            table[mCounter.Instrument.Exp2] = (double)table[mCounter.Instrument.Exp2] + mCounter.exp2 / lev;
                        else
                            table[mCounter.Instrument.Exp2] = (double)(mCounter.exp2 / lev);
                    }
                }
                // A negative net sum adds margin and a positive one reduces it. Each is scaled by
                // the account cross price cp and divided by that key's rate: marginSupp for
                // negatives, supp for positives. A zero rate skips the key. Example with cp 1: a
                // sum of −1000 and a rate of 10 adds 100, while a sum of 500 and a rate of 25
                // subtracts 20.
                foreach (string key in table.Keys)
                {
                    double amt = (double)table[key];
                    float ms = (float)marginSupp[key];
                    float s = (float)supp[key];
                    if (amt < 0 && ms != 0)
                        margin += (float)Math.Abs(amt) * cp / ms;
                    else if (amt > 0 && s != 0)
                        margin -= (float)(amt) * cp / s;
                }
                // Each counter then adds its initial or support margin at cross price cp. Any
                // exception is logged and the margin summed before it is returned, so a partial
                // figure can come back.
                if (isInit)
                    foreach (MarginCounter mCounter in counters.Values)
                        margin += mCounter.getMarginInit(cp);
                else
                    foreach (MarginCounter mCounter in counters.Values)
                        margin += mCounter.getMarginSupp(cp);
            }
            catch (Exception e)
            {
                Utils.log("Error in DataCashe.getTotalMargin() :" + e.Message);
            }
            return margin;
        }
        /// <summary>
        /// Get summary exposition for current account.
        /// </summary>
        /// <param name="account">Account name</param>
        /// <returns>Summary exposition in $</returns>
        public float getTotalExposure(string account, Hashtable marginTable)
        {
            // Feeds every position whose account number equals account into the caller's
            // marginTable, creating a counter per instrument name where none exists. It then sums
            // GrossExposure over all counters in the table, including any the caller put there
            // beforehand. The table is left filled for the caller to reuse. Leverage is 1 when the
            // account number matches no account.
            Account acc = GetAccountByNumber(account);
            float leverage = 1;
            if (acc != null)
            {
                leverage = acc.Leverage;
            }
            float exposure = 0;
            try
            {
                ArrayList posList = this.PositionsList;
                foreach (Position pos in posList)
                {
                    if ((pos.Account != null) && (pos.Account.AcctNumber == account))
                    {
                        MarginCounter mCounter = (MarginCounter)marginTable[pos.Instrument.Name];
                        if (mCounter == null)
                        {
                            mCounter = new MarginCounter(pos.Instrument, leverage);
                            marginTable[pos.Instrument.Name] = mCounter;
                        }
                        mCounter.ProcessPosition(pos.Instrument.Name, pos.Amount, pos.getExpositionValue(true), pos.BuySell, pos.Price);
                    }
                }
                foreach (MarginCounter mCounter in marginTable.Values)
                {
                    exposure += mCounter.GrossExposure;
                }

            }
            catch (Exception e)
            {
                Utils.log("Error in DataCashe.getTotalExposure() :" + e.Message);
            }
            return exposure;
        }
        /// <summary>
        /// UserUpdateDelegate event Handler.
        /// </summary>
        public event UserUpdateDelegate OnUserUpdateEvent;
        /// <summary>
        /// Call event handler when user updated.
        /// </summary>
        /// <param name="accs">Array with affected accounts</param>
        protected void OnUserUpdate(object[] accs)
        {
            // Handlers run synchronously. When called from InvokeRecalculateBalances, this happens
            // after the recalculation lock is released.
            if (OnUserUpdateEvent != null)
            {
                OnUserUpdateEvent(this, accs);
            }
        }
        /// <summary>
        /// Works on snapshot copies of the position and order tables, so changes made by other
        /// threads do not break the loops. Per account number it sums profit, exposure, amount and
        /// count of positions, and the amount and count of active orders other than market orders.
        /// Then, for each account in accList whose user has an account, it computes margin and
        /// levels and writes them onto that Account.
        /// </summary>
        protected object RecalculateBalances()
        {
            ArrayList localPositions = this.PositionsList;
            ArrayList ordersList = this.OrdersList;
            Position p = null;
            Order o = null;
            object[] localAccounts = null;
            Hashtable localAccTable = new Hashtable();
            for (int i = 0; i < localPositions.Count; i++)
            {
                p = (Position)localPositions[i];
                if (p.FAccount != null)
                {
                    accData data = (accData)localAccTable[p.FAccount.AccountNumber];
                    if (data == null)
                    {
                        localAccTable[p.FAccount.AccountNumber] = data = new accData(p.FAccount);
                    }
                    data.profit += p.getProfitValue(true);
                    data.openPosNumber++;
                    data.openPosExp += p.getExpositionValue(true);
                    getInstrumentTypeById(p.Instrument.TypeId);
                    data.openPosAmt += p.Amount;
                    float exp = p.getExpositionValue(true);
                    data.grossExposure += exp;
                }
            }
            for (int i = 0; i < ordersList.Count; i++)
            {
                o = (Order)OrdersList[i];
                if (o.FAccount != null)
                {
                    accData data = (accData)localAccTable[o.FAccount.AccountNumber];
                    if (data == null)
                    {
                        localAccTable[o.FAccount.AccountNumber] = data = new accData(o.FAccount);
                    }
                    // Only working pending orders count toward the ordered amount. Inactive
                    // stop-loss and take-profit children and market orders are left out.
                    if (o.Active && o.OrderType != Order.T_OPEN_POS_ORDER)
                    {
                        data.orderedAmt += o.Amount;
                        data.openOrderNumber++;
                    }
                }
            }
            // Slots are filled in accList order, with the user's account where there is one and
            // the bare account otherwise. An exception stops the loop silently, and slots not yet
            // reached stay null.
            localAccounts = new object[accList.Count];
            try
            {
                int j = 0;
                foreach (Account acc in accList.Values)
                {
                    User u = acc.User;
                    if (u != null && u.Account != null)
                    {
                        float levWar = u.Account.WarningLevel;
                        float levTrade = u.Account.TradingLevel;
                        float levMC = u.Account.MarginLevel;
                        // Accounts with no positions and no orders still get an empty accumulator
                        // here, so their figures are written as zeros rather than left from a
                        // previous pass.
                        accData data = (accData)localAccTable[u.Account.AccountNumber];
                        if (data == null)
                        {
                            localAccTable[u.Account.AccountNumber] = data = new accData(u.Account);
                        }
                        Account account = data.account;
                        // Support margin of all this account's positions in the same snapshot,
                        // with no prospective trade.
                        data.margin = this.getTotalMargin(account, false, null, (float)0, 0, true, localPositions);
                        account.Profit = data.profit;
                        account.OpenOrdAmount = data.orderedAmt;
                        account.OpenPosAmount = data.openPosAmt;
                        account.OpenPosNumber = data.openPosNumber;
                        account.OpenOrdNumber = data.openOrderNumber;
                        account.OpenPosExposition = data.grossExposure;
                        account.MinMargin = data.margin;
                        // Level settings are percentages of equity, that is, balance plus profit.
                        // Example: balance 1000, profit 200, trading level 50 and margin 300 give
                        // 1200 / 100 × 50 − 300 = 300 of margin available.
                        data.marginAvailable = (float)((account.Balance + account.Profit) / 100d * levTrade - data.margin);
                        account.MarginAvailable = data.marginAvailable;

                        // With showLevelsAsBalance, each level is reported as margin ÷ level ×
                        // 100; margin 300 and warning level 80 give 375. Otherwise each level is
                        // that percentage of current equity, so equity 1200 and warning level 80
                        // give 1200 / 100 × 80 = 960.
                        if (Utils.showLevelsAsBalance)
                        {
                            data.marginWarning = (float)((double)data.margin / (double)levWar * 100.0);
                            data.valueMC = (float)((double)data.margin / (double)levMC * 100.0);
                            data.valueST = (float)((double)data.margin / (double)levTrade * 100.0);
                        }
                        else
                        {
                            data.marginWarning = (float)(((double)account.Balance + (double)account.Profit) / 100 * levWar);
                            data.valueMC = (float)(((double)account.Balance + (double)account.Profit) / 100) * levMC;
                            data.valueST = (float)(((double)account.Balance + (double)account.Profit) / 100 * levTrade);
                        }
                        account.MarginWarning = data.marginWarning;
                        account.StopOut = data.valueMC;
                        account.StopTrade = data.valueST;

                        // Current margin as a percentage of equity, computed only while there is
                        // exposure: margin 300 on equity 1200 gives 25. With no exposure it is 0.
                        if (data.grossExposure > 0)
                        {
                            account.CurrMargin = (float)(account.MinMargin / (account.Balance + account.Profit) * 100d);
                        }
                        else
                        {
                            account.CurrMargin = 0.0f;
                        }
                        // The withdrawable amount is equity minus margin ÷ margin-call level ×
                        // 100. With levMC 50, equity 1200 and margin 300, that is 1200 − 300 / 50
                        // × 100 = 600.
                        data.withdrawlAvailable = (float)((double)account.Balance + (double)account.Profit - (double)account.MinMargin / (double)levMC * 100.0);

                        account.WithdrawalAvailable = data.withdrawlAvailable;
                    }
                    localAccounts[j++] = u != null ? u.Account : acc;
                }
            }
            catch (Exception)
            {
            }
            return localAccounts;
        }

        /// <summary>
        /// Try to start RecalculateBalances.
        /// </summary>
        /// <returns>Affected accounts</returns>
        protected object InvokeRecalculateBalances()
        {
            object result = null;
            // TryEnter returns at once. While a message is being applied, the recalculation is
            // skipped, null is returned and no event is raised. Otherwise OnUserUpdate runs after
            // the lock is released, with the accounts just updated. An exception inside
            // RecalculateBalances is logged and also yields null.
            if (Monitor.TryEnter(FRecalcSynchronizer))
            {
                try
                {
                    result = RecalculateBalances();
                }
                catch (Exception ex)
                {
                    Utils.log("DataCache.InvokeRecalculateBalances() error: " + ex.Message);
                    result = null;
                }
                Monitor.Exit(FRecalcSynchronizer);
            }
            if (result != null)
            {
                OnUserUpdate((object[])result);
            }
            return result;
        }

        /// <summary>
        /// Calculate profit for specified parameters.
        /// </summary>
        /// <param name="symbol">instrument name</param>
        /// <param name="openPrice">position open price</param>
        /// <param name="closePrice">position close price</param>
        /// <param name="operation">position operation</param>
        /// <param name="amount">position amount</param>
        /// <returns>Profit value</returns>
        public float CalcProfit(string symbol, float openPrice, float closePrice, int operation, float amount, float crossRate)
        {
            // Profit is (close − open) × amount × lot size, negated for T_OPEN_POS_SELL and
            // multiplied by crossRate when that is positive. Example: open 1.1000, close 1.1050,
            // amount 2 and lot size 100000 give 1000, or −1000 for a sale. An unknown symbol
            // leaves ins null, and reading its LotSize throws.
            IInstrument ins = getInstrumentByName(symbol);
            float result = (closePrice - openPrice) * amount * ins.LotSize;
            //If SELL then reverse sign
            if (operation == Position.T_OPEN_POS_SELL)
            {
                result = -result;
            }

            // Convert to base currency
            if (crossRate > 0)
            {
                result = result * crossRate;
            }
            return result;
        }

        /// <summary>
        /// Get orders enumeration.
        /// </summary>
        public IEnumerator OrderEnumeration
        {
            // Returns an enumerator over the live table values, unlike OrdersList, which copies
            // them first.
            get { return orders.Values.GetEnumerator(); }
        }

        /// <summary>
        /// Get orders list.
        /// </summary>
        public ArrayList OrdersList
        {
            get
            {
                // Each call builds a new copy of the order values, so callers can loop over it
                // while messages add or remove orders.
                ArrayList result = new ArrayList(orders.Count);

                result.AddRange(orders.GetValues());

                return result;
            }
        }
        /// <summary>
        /// Get orders list.
        /// </summary>
        /// <param name="getActive">If true all orders were taken</param>
        public ArrayList ActiveOrdersList(bool getActive)
        {
            // Active orders are always included. Inactive orders, the form in which this class
            // creates stop-loss and take-profit children, are included only when getActive is true
            // and the order or position named in BindTo still exists. Orphaned children are
            // therefore never returned.
            ArrayList result = new ArrayList();
            Object[] values = orders.GetValues();
            foreach (Order order in values)
            {
                if (order.Active || getActive)
                {
                    if (!order.Active)
                    {
                        if (getOrderById(order.BindTo) != null || getPositionById(order.BindTo) != null)
                            result.Add(order);
                    }
                    else
                        result.Add(order);
                }
            }
            return result;
        }

        /// <summary>
        /// Get array of active order IDs.
        /// </summary>
        public string[] ActiveOrdersNumbers
        {
            get
            {
                // Numbers of active orders only, in table order.
                ArrayList activeOrders = ActiveOrdersList(false);
                string[] result = new string[activeOrders.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = ((Order)activeOrders[i]).OrderNumber;
                }
                return result;
            }
        }

        /// <summary>
        /// Get array of position IDs.
        /// </summary>
        public string[] PositionsNumbers
        {
            get
            {
                ArrayList localPositions = PositionsList;
                string[] result = new string[localPositions.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = ((Position)localPositions[i]).OrderNumber;
                }
                return result;
            }
        }

        /// <summary>
        /// Get positions list.
        /// </summary>
        public ArrayList PositionsList
        {
            get
            {
                // A fresh copy on each call, like OrdersList.
                ArrayList result = new ArrayList(positions.Count);
                result.AddRange(positions.GetValues());
                return result;
            }
        }
        /// <summary>
        /// Get count of the positions
        /// </summary>
        public int PositionsCount
        {
            get { return positions.Count; }
        }
        private ArrayList GetSynchronedCollection(System.Collections.ICollection col)
        {
            ArrayList localList = new ArrayList();
            // Copies the collection, retrying up to five times when enumeration throws, as an
            // ArrayList enumerator does when the list changes during the copy. Each attempt starts
            // from an empty list. After five failures, the partial copy from the last attempt is
            // returned rather than an exception.
            for (int tryCounter = 0; tryCounter < 5; tryCounter++)
            {
                try
                {
                    localList.Clear();
                    foreach (Object item in col)
                        localList.Add(item);
                }
                catch (Exception)
                {
                    continue;
                }
                break;
            }
            return localList;
        }
        /// <summary>
        /// Get events list.
        /// </summary>
        public ArrayList EventsList
        {
            get
            {
                return GetSynchronedCollection(events);
            }
        }
        /// <summary>
        /// Get events history list.
        /// </summary>
        public ArrayList EventsHistoryList
        {
            get
            {
                return GetSynchronedCollection(eventsHistory);
            }
        }
        /// <summary>
        /// Get events count.
        /// </summary>
        public int EventsCount
        {
            get
            {
                return events.Count;
            }
        }

        /// <summary>
        /// Get orders collection.
        /// </summary>
        public ICollection OrdersCollection
        {
            get
            {
                return orders.Values;
            }
        }
        /// <summary>
        /// Get orders count.
        /// </summary>
        public int OrdersCount
        {
            get
            {
                return orders.Count;
            }
        }
        /// <summary>
        /// Get count of SLTP orders.
        /// </summary>
        public int OrdersSLTPCount
        {
            get
            {
                int count = 0;
                // Counts orders for which either isSlTp or isSLTP returns true, reading the table
                // by index.
                for (int i = 0; i < orders.Count; i++)
                {
                    Order order = (Order)orders.GeByIndex(i);
                    if (order.isSlTp() == true || order.isSLTP() == true)
                        count++;
                }
                return count;
            }
        }

        public int[] GetPositionsByComment(string comment)
        {
            ArrayList poss = new ArrayList();
            foreach (Position pos in positions.Values)
            {
                if (pos.Comment == comment)
                {
                    // Order numbers must parse as integers; a non-numeric one makes int.Parse
                    // throw. The comparison uses ordinal string equality, so a null comment
                    // matches positions whose Comment is null.
                    poss.Add(int.Parse(pos.OrderNumber));
                }
            }
            return (int[])poss.ToArray(typeof(int));
        }
        /// <summary>
        /// Get trade history.
        /// </summary>
        public Hashtable GetTradeHistory(ArrayList idList)
        {
            // Only history entries that are positions and whose OrderNumber is in idList count. A
            // positive profit is a win and a negative one a loss; zero is neither but still adds 0
            // to Profit. For profits 50, −20 and 0, the result is Wins 1, Losses 1, Profit 30.
            int wins, losses;
            wins = losses = 0;

            double profit = 0;
            foreach (Order order in this.history)
            {
                if (idList.Contains(order.OrderNumber))
                {
                    Position pos = order as Position;
                    if (pos != null)
                    {
                        if (pos.getProfitValue(true) > 0)
                        {
                            wins++;
                        }
                        else if (pos.getProfitValue(true) < 0)
                        {
                            losses++;
                        }
                        profit += pos.getProfitValue(true);
                    }
                }
            }
            Hashtable res = new Hashtable(3);
            res["Wins"] = wins;
            res["Losses"] = losses;
            res["Profit"] = profit;
            return res;
        }
        /// <summary>
        /// Get trade history by symbol.
        /// </summary>
        public List<TradeHistoryItem> GetTradeHistory(string symbol)
        {
            List<TradeHistoryItem> res = new List<TradeHistoryItem>();

            // Every history entry with this symbol is converted through StrategyTradeHistoryCache:
            // positions by AddPosition, other orders by AddOrder. Entries for which it returns
            // null are left out.
            foreach (Order order in this.history)
            {
                if (order.Symbol == symbol)
                {
                    TradeHistoryItem item = null;

                    if (order is Position)
                        item = StrategyTradeHistoryCache.AddPosition(order as Position);
                    else if (order != null)
                        item = StrategyTradeHistoryCache.AddOrder(order as Order);

                    if (item != null)
                        res.Add(item);
                }
            }
            return res;
        }

        private Order GetOrderOrPosition(int index, System.Collections.ICollection collection)
        {
            // Sorts the items by UTCDateTime ticks and returns the one at index, with 0 being the
            // earliest. An index past the end gives null. Array.Sort is not stable, so items with
            // equal times may come back in either order.
            ArrayList keyes = new ArrayList();
            ArrayList items = new ArrayList();

            foreach (Order op in collection)
            {
                keyes.Add((long)op.UTCDateTime.Ticks);
                items.Add(op);
            }

            long[] ks = (long[])keyes.ToArray(typeof(long));
            Order[] itms = (Order[])items.ToArray(typeof(Order));
            Array.Sort(ks, itms);
            if (index >= itms.Length)
                return null;
            else
                return itms[index];
        }
        /// <summary>
        /// Get order with ordernumber = orderId.
        /// </summary>
        /// <param name="orderId">Order id</param>
        /// <param name="selectInTrades">Find order in trade history.</param>
        /// <returns>Order object or null.</returns>
        public Order GetOrder(string orderId, bool selectByPosition, bool selectInTrades)
        {
            // The flags choose the lookup. With selectInTrades true it searches the live orders
            // and positions; otherwise it searches history. With selectByPosition true, orderId is
            // read as an index into the chosen set sorted by time. Otherwise it is read as a key
            // for live items or an OrderNumber for history. int.TryParse leaves 0 for a
            // non-numeric orderId, so an index lookup then returns the earliest item.
            Order pos = null;
            int index = -1;
            int.TryParse(orderId, out index);
            if (selectInTrades)
            {
                if (selectByPosition)
                {

                    ArrayList allOrders = new ArrayList();
                    allOrders.AddRange(orders.Values);
                    allOrders.AddRange(positions.Values);

                    pos = GetOrderOrPosition(index, allOrders);
                }
                else
                {
                    // Orders take precedence over positions stored under the same key.
                    if (orders.ContainsKey(orderId))
                        pos = (Order)orders[orderId];
                    else if (positions.ContainsKey(orderId))
                        pos = (Order)positions[orderId];
                }
            }
            else
            {
                if (selectByPosition)
                {
                    pos = GetOrderOrPosition(index, history);
                }
                else
                {
                    foreach (Order h in history)
                    {
                        if (h.OrderNumber == orderId)
                        {
                            return h;
                        }
                    }
                }
            }
            return pos;
        }
        private void AddToHistory(Order o)
        {
            history.Add(o);
        }
        internal Order[] GetHistory()
        {
            return (Order[])history.ToArray(typeof(Order));
        }

        /// <summary>
        /// Clean all cache data.
        /// </summary>
        public void clean()
        {
            // Disposes and empties positions and orders, then clears history, order histories and
            // the trading-day cache. Unlike clear, it keeps instruments, accounts, routes and the
            // loaded flag.
            ArrayList localPositions = PositionsList;
            foreach (Position p in localPositions)
            {
                p.Dispose();
            }
            positions.Clear();
            localPositions = OrdersList;
            foreach (Order o in localPositions)
            {
                o.Dispose();
            }
            orders.Clear();
            history.Clear();
            orderHistories.Clear();
            FTradingDays.Clear();
        }

        /// <summary>
        /// Get operation for specified order.
        /// </summary>
        protected int GetOperationByOrderId(string orderId)
        {
            // Looks in orders first, then positions, and returns -1 when neither holds the id. An
            // exception during either lookup counts as not found.
            try
            {
                Order o = getOrderById(orderId);
                if (o != null)
                    return o.BuySell;
            }
            catch (Exception)
            {

            }
            try
            {
                Position pos = getPositionById(orderId);
                if (pos != null)
                    return pos.BuySell;
            }
            catch (Exception)
            {

            }
            return -1;
        }

        /// <summary>
        /// Get operation for specified position.
        /// </summary>
        protected int GetOperationByPosId(string orderId)
        {
            try
            {
                Position pos = getPositionById(orderId);
                return pos != null ? pos.BuySell : -1;
            }
            catch (Exception) { return -1; }
        }

        /// <summary>
        /// Fill specified dialog object by data for specified order ID.
        /// </summary>
        protected void FillDialogByOrder(BrokerDialogEntry dialog, string orderId)
        {
            // Builds the text shown for a dialog from its state and the orders it refers to, and
            // copies instrument, amount, price and side from the order where there is one. orderId
            // means the order to cancel in the delete state and the order to execute in the
            // execute state. In the create state it is replaced by dialog.OpenOrderId.
            if (dialog.State == BrokerDialogEntry.D_STATE_DELETE)
            {
                Order order = getOrderById(orderId);

                if (order != null)
                {
                    Order boundOrder = null;
                    // "None" marks an order with no parent. The parent is looked up among orders
                    // first and positions second, and it decides whether the text names a POSITION
                    // or an ORDER.
                    if (order.BindToStr != "None")
                    {
                        boundOrder = getOrderById(order.BindToStr);
                        if (boundOrder == null)
                        {
                            boundOrder = getPositionById(order.BindToStr);
                        }
                    }

                    dialog.Instrument = order.Instrument;
                    dialog.OrderType = order.OrderType;
                    dialog.Amount = order.Amount;
                    dialog.Price = order.Price;
                    dialog.OperationType = order.BuySell;
                    // A working order or a market order is cancelled outright. An inactive child
                    // with a known parent is described as removing that parent's T/P (limit) or
                    // S/L (stop). An inactive child whose parent is gone keeps the dialog's
                    // previous text and only gets the suffix below.
                    if (order.Active)
                    {
                        dialog.Action = "CANCEL ORDER ";
                    }
                    else if (order.OrderType == Order.T_OPEN_POS_ORDER)
                    {
                        dialog.Action = "CANCEL ORDER ";
                    }
                    else if (boundOrder != null)
                    {
                        switch (order.OrderType)
                        {
                            case Order.T_LIMIT_ORDER:
                                dialog.Action = "REMOVE T/P FOR ";
                                break;
                            case Order.T_STOP_ORDER:
                                dialog.Action = "REMOVE S/L FOR ";
                                break;
                        }
                        dialog.Action += boundOrder is Position ? "POSITION " : "ORDER";
                    }
                    // The suffix is BindToStr1 when set, otherwise the order's own number. Order
                    // 123 with BindToStr1 "None" yields "CANCEL ORDER  /#123", with two spaces,
                    // because both parts carry one.
                    if (order.BindToStr1 != "None")
                        dialog.Action += " /" + order.BindToStr1;
                    else
                        dialog.Action += " /#" + order.OrderNumber;
                }
            }
            else if (dialog.State == BrokerDialogEntry.D_STATE_CREATE)
            {
                Order order = null;
                string strType = "";
                // In the create state the parent comes from OpenOrderId. It is looked up among
                // orders, and among positions only when the FUNCTION_SLTP rule allows. strModify
                // is MODIFY when dialog.OrderId already names an order, and CREATE otherwise.
                orderId = dialog.OpenOrderId;
                order = getOrderById(orderId);

                if (order != null)
                {
                    strType = "ORDER ";
                }
                else if (FRules.isAllowed("FUNCTION_SLTP", null))
                {
                    order = getPositionById(orderId);
                    if (order != null)
                    {
                        strType = "POSITION ";
                    }
                }

                string strModify = getOrderById(dialog.OrderId) != null ? "MODIFY" : "CREATE";

                // With no parent, the dialog is for a standalone order and is named by its type,
                // e.g. "CREATE LIMIT ".
                if (order == null)
                {
                    switch (dialog.OrderType)
                    {
                        case Order.T_STOP_ORDER:
                            dialog.Action = strModify + " STOP ";
                            break;
                        case Order.T_LIMIT_ORDER:
                            dialog.Action = strModify + " LIMIT ";
                            break;
                        case Order.T_OPEN_POS_ORDER:
                            dialog.Action = strModify + " MARKET ";
                            break;
                    }
                    if (strModify.StartsWith("MODIFY") && dialog.OrderId.IndexOf("-1") == -1)
                    {
                        strModify += " #" + dialog.OrderId;
                    }
                }
                else
                {
                    // With FUNCTION_SLTP, the text names the child and its parent, e.g. "MODIFY
                    // S/L for POSITION 42". Without the rule, the parent order is described as
                    // replaced, followed by its number, e.g. "REPLACE LIMIT #42".
                    if (FRules.isAllowed("FUNCTION_SLTP", null))
                    {
                        switch (dialog.OrderType)
                        {
                            case Order.T_LIMIT_ORDER:
                                dialog.Action = strModify + " T/P ";
                                break;
                            case Order.T_STOP_ORDER:
                                dialog.Action = strModify + " S/L ";
                                break;
                        }
                        dialog.Action = dialog.Action + "for " + strType + order.OrderNumber;
                    }
                    else
                    {
                        if (order.OrderType == Order.T_STOP_ORDER)
                            dialog.Action = "REPLACE STOP #";
                        else if (dialog.OrderType == Order.T_LIMIT_ORDER)
                            dialog.Action = "REPLACE LIMIT #";
                        else if (dialog.OrderType == Order.T_OPEN_POS_ORDER)
                            dialog.Action = "REPLACE MARKET #";
                        dialog.Action += order.OrderNumber;
                    }
                }
            }
            else if (dialog.State == BrokerDialogEntry.D_STATE_EXECUTE)
            {
                // In the execute state, an unknown order sets dialog.OrderId to "-1" and leaves
                // the rest of the dialog untouched. Otherwise the text follows the cancelling
                // pattern, with EXECUTE in place of CANCEL and REMOVE, and the account is copied
                // as well.
                dialog.OrderId = orderId;
                Order order = null;
                try
                {
                    order = getOrderById(dialog.OrderId);
                    if (order == null)
                        throw new Exception("Order " + orderId + " not found");
                }
                catch (Exception)
                {
                    dialog.OrderId = "-1";
                    return;
                }
                Order boundOrder = null;
                if (order.BindToStr != "None")
                {
                    boundOrder = getOrderById(order.BindToStr);
                    if (boundOrder == null)
                    {
                        boundOrder = getPositionById(order.BindToStr);
                    }
                }

                dialog.Instrument = order.Instrument;
                dialog.Amount = order.Amount;
                dialog.Account = order.Account;
                dialog.Price = order.Price;
                dialog.OperationType = order.BuySell;
                if (order.Active)
                {
                    dialog.Action = "EXECUTE ORDER #";
                }
                else if (order.OrderType == Order.T_OPEN_POS_ORDER)
                {
                    dialog.Action = "EXECUTE ORDER #";
                }
                else if (boundOrder != null)
                {
                    switch (order.OrderType)
                    {
                        case Order.T_LIMIT_ORDER:
                            dialog.Action = "EXECUTE T/P FOR ";
                            break;
                        case Order.T_STOP_ORDER:
                            dialog.Action = "EXECUTE S/L FOR ";
                            break;
                    }
                    dialog.Action += boundOrder is Position ? "POSITION " : "ORDER";
                }
                if (order.BindToStr1 != "None")
                    dialog.Action += " /" + order.BindToStr1;
                else
                    dialog.Action += " /#" + order.OrderNumber;
            }
            else if (dialog.State == BrokerDialogEntry.D_STATE_PRICE_REQ)
            {
                // For a price request, operation 10000 reads as BUY and any other positive code as
                // SELL. The prefix is "Margin Call" for SPECIAL_MARGIN_CALL and "Irrevocable"
                // otherwise, and the text ends with CLOSE for TYPE_CLOSE and OPEN otherwise, e.g.
                // "Irrevocable MARKET SELL OPEN". An operation of 0 or less gives plain "PRICE
                // REQUEST".
                if (dialog.OperationType > 0)
                {
                    if (dialog.OperationType == 10000)
                    {
                        if (dialog.Special == BrokerDialogEntry.SPECIAL_MARGIN_CALL)
                        {
                            dialog.Action = "Margin Call MARKET BUY";
                        }
                        else
                        {
                            dialog.Action = "Irrevocable MARKET BUY";
                        }
                        if (dialog.Type == BrokerDialogEntry.TYPE_CLOSE)
                        {
                            dialog.Action += " CLOSE";
                        }
                        else
                        {
                            dialog.Action += " OPEN";
                        }
                    }
                    else
                    {
                        if (dialog.Special == BrokerDialogEntry.SPECIAL_MARGIN_CALL)
                        {
                            dialog.Action = "Margin Call MARKET SELL";
                        }
                        else
                        {
                            dialog.Action = "Irrevocable MARKET SELL";
                        }
                        if (dialog.Type == BrokerDialogEntry.TYPE_CLOSE)
                        {
                            dialog.Action += " CLOSE";
                        }
                        else
                        {
                            dialog.Action += " OPEN";
                        }
                    }
                }
                else
                {
                    dialog.Action = "PRICE REQUEST";
                }
            }
        }

        /// <summary>
        /// Get last updated dialog by ID or Create new one.
        /// </summary>
        /// <param name="dialogId">Dialog ID</param>
        /// <param name="isNew">sets to true if new dialog was created.</param>
        /// <returns>Dialog object</returns>
        private BrokerDialogEntry GetOrCreateDialog(int dialogId, out bool isNew)
        {
            // Returns the dialog a message should update and reports in isNew whether it has just
            // entered FOpenRequests. A dialog id of -1 yields null. An open dialog is returned as
            // is, a parked one is moved from FClosedRequests into FOpenRequests, and an unknown id
            // gets a new entry. Both the move and the creation set isNew, which later raises
            // OnAddBrokerDialog once for that dialog.
            if (dialogId == -1)
            {
                isNew = false;
                return null;
            }
            BrokerDialogEntry result = (BrokerDialogEntry)FOpenRequests[dialogId];

            if (result != null)
            {
                isNew = false;
                return result;
            }
            result = (BrokerDialogEntry)FClosedRequests[dialogId];

            if (result == null)
            {
                //Create new dialog

                result = new BrokerDialogEntry(dialogId, this);
            }
            else
            {
                FClosedRequests.Remove(dialogId);
            }
            FOpenRequests.Add(dialogId, result);
            isNew = true;

            return result;
        }


        /// <summary>
        /// Call when recieved message about changes in dialog.
        /// Will create new dialog (if entry with specified dialog.Id does not exist) or update current.
        /// </summary>
        /// <param name="message">Recieved message</param>
        public void UpdateBrokerDialog(Message message)
        {
            // Applies one dialog message to the matching BrokerDialogEntry. MSG_DIALOG_CREATED
            // parks a fresh entry in state D_STATE_CREATED. The first create, remove or execute
            // message moves the entry to the open table and fills it only while it is still in
            // that state, so later messages of those kinds leave it alone. Price requests refill
            // an entry whatever its state. MSG_DIALOG_CLOSED and MSG_DIALOG_LOCKED end the dialog.
            bool wasCreated = false;
            BrokerDialogEntry entry = null;
            if (message.Code == Message.MSG_PRICE_REQ)
            {
                Utils.log("Price Request Recieved. ");
                // Price request
                PriceRequestMessage prMessage = (PriceRequestMessage)message;
                entry = GetOrCreateDialog(prMessage.DialogId, out wasCreated);
                // A price request clears Closed, so Syncronizer counts the dialog as pending
                // again.
                if (entry.Closed)
                    entry.Closed = false;
                FOpenRequests[prMessage.DialogId] = entry;
                entry.State = BrokerDialogEntry.D_STATE_PRICE_REQ;
                entry.Instrument = getInstrumentByName(prMessage.Symbol);
                entry.Amount = prMessage.Amount;
                entry.OrderId = prMessage.OrderId;
                entry.Type = prMessage.Type;
                entry.BoundToOrderId = prMessage.BoundToOrderId;
                entry.Special = prMessage.special;
                entry.OperationType = prMessage.OperationType;
                entry.Account = GetAccountByNumber(prMessage.Pin);
                // An entry without an order type is treated as a market order.
                if (entry.OrderType == 0)
                {
                    entry.OrderType = Order.T_OPEN_POS_ORDER;
                }
                entry.Account = GetAccountByNumber(prMessage.Pin);
                entry.BstrMarket = prMessage.BstrMarket;
                // The displayed price is the current Ask for a buy (10000) and the Bid otherwise.
                // Without a quote, the price keeps its previous value.
                if (entry.Instrument != null && entry.Instrument.LastQuote != null)
                {
                    entry.Price = entry.OperationType == 10000 ? entry.Instrument.LastQuote.Ask : entry.Instrument.LastQuote.Bid;
                }
                FillDialogByOrder(entry, prMessage.DialogId.ToString());

                entry.OnUpdate();
                Utils.log("Price Request Processed. ");
            }
            else if (message.Code == Message.MSG_CREATE)
            {
                Utils.log("Create message Recieved. ");
                //Open Order Dialog
                CreateMessage crMessage = (CreateMessage)message;
                entry = GetOrCreateDialog(crMessage.DialogId, out wasCreated);
                if (entry != null && entry.State == BrokerDialogEntry.D_STATE_CREATED)
                {
                    entry.State = BrokerDialogEntry.D_STATE_CREATE;
                    entry.Instrument = getInstrumentByName(crMessage.Symbol);
                    if (entry.Instrument == null)
                    {
                        entry.Instrument = getInstrumentByName(crMessage.Symbol);
                    }
                    entry.OrderId = crMessage.OrderId;
                    entry.OpenOrderId = crMessage.OpenOrderId;
                    entry.OrderType = crMessage.OrderType;
                    entry.Amount = crMessage.Amount;
                    entry.Price = crMessage.Price;
                    // An OpenOrderId of "-1" marks a new standalone order, which takes its side
                    // from the message. Otherwise the dialog is for a stop-loss or take-profit and
                    // takes the side of the parent order or position, or -1 when neither exists.
                    if (crMessage.OpenOrderId == "-1")//open order
                    {
                        entry.OperationType = crMessage.OperationType;
                    }
                    else//sl or tp
                    {
                        entry.OperationType = GetOperationByOrderId(crMessage.OpenOrderId);
                    }
                    FillDialogByOrder(entry, crMessage.OrderId);
                    entry.BstrMarket = crMessage.BstrMarket;
                    entry.OnUpdate();
                    Utils.log("Create message processed. ");
                }
            }
            else if (message.Code == Message.MSG_REMOVE)
            {
                Utils.log("Remove message received. ");
                //Cancel Order Dialog
                RemoveOrderMessage roMessage = (RemoveOrderMessage)message;
                // A remove message with neither a dialog id nor an order id has nothing to show.
                // newMessage still hands the same message to removeOrder afterwards.
                if ((roMessage.DialogId == 0) && (roMessage.OrderId == ""))
                {
                    return;
                }
                entry = GetOrCreateDialog(roMessage.DialogId, out wasCreated);
                if (entry != null && entry.State == BrokerDialogEntry.D_STATE_CREATED)
                {
                    entry.State = BrokerDialogEntry.D_STATE_DELETE;
                    FillDialogByOrder(entry, roMessage.OrderId);
                    entry.OrderId = roMessage.OrderId;
                    entry.OnUpdate();
                }
                Utils.log("Remove message processed. ");
            }
            else if (message.Code == Message.MSG_ORDER_EXECUTE)
            {
                Utils.log("Execute message received. ");
                //Execute Order Dialog
                OrderExecuteRequestMessage oerMessage = (OrderExecuteRequestMessage)message;
                entry = GetOrCreateDialog(oerMessage.DialogId, out wasCreated);
                if (entry != null && entry.State == BrokerDialogEntry.D_STATE_CREATED)
                {
                    entry.State = BrokerDialogEntry.D_STATE_EXECUTE;
                    entry.OrderId = oerMessage.OrderId;
                    FillDialogByOrder(entry, oerMessage.OrderId);
                    entry.OnUpdate();
                }
                Utils.log("Execute message processed. ");
            }
            else if (message.Code == Message.MSG_DIALOG_CREATED)
            {
                Utils.log("New deialog message received. ");
                DialogCreatedMessage cMess = (DialogCreatedMessage)message;
                // A new entry replaces any entry parked under the same id. It stays out of
                // FOpenRequests until a request message arrives, so it is not yet listed or
                // announced.
                entry = new BrokerDialogEntry(cMess.DialogId, this);
                FClosedRequests[cMess.DialogId] = entry;
                entry.State = BrokerDialogEntry.D_STATE_CREATED;
                entry.Account = GetAccountByNumber(cMess.Pin);
                Utils.log("New deialog message processed. ");
            }
            else if (message.Code == Message.MSG_DIALOG_CLOSED)
            {
                Utils.log("Close deialog message received. ");
                DialogClosedMessage closeMess = (DialogClosedMessage)message;
                entry = (BrokerDialogEntry)FOpenRequests[closeMess.DialogId];
                if (entry != null)
                {
                    // The first close of an open dialog sets Closed, attaches the refuse reason
                    // from the resource order_requ_panel.dialog_client_interrupt and moves the
                    // state to D_STATE_CLOSE_REQ. A close for a dialog already marked closed moves
                    // it to D_STATE_DIALOG_CLOSED. Ids not in the open table are ignored.
                    if (!entry.Closed)
                    {
                        entry.RefuseReason = Resources.getResource("order_requ_panel.dialog_client_interrupt");
                        entry.Closed = true;
                        entry.State = BrokerDialogEntry.D_STATE_CLOSE_REQ;
                    }
                    else
                    {
                        entry.State = BrokerDialogEntry.D_STATE_DIALOG_CLOSED;
                    }
                    entry.OnUpdate();
                }
                Utils.log("Close deialog message processed. ");
            }
            else if (message.Code == Message.MSG_EXECUTE_REQ)
            {
                Utils.log("Execute message received. ");
                ExecuteMessage report = (ExecuteMessage)message;
                entry = GetOrCreateDialog(report.DialogId, out wasCreated);
                if (entry != null)
                {
                    // For a close, the side comes from the bound position, or -1 when the position
                    // is gone.
                    if (report.Close)
                    {
                        entry.OperationType = GetOperationByPosId(report.BoundOrderId);
                    }
                    entry.BstrMarket = report.BstrMarket;
                    entry.OnUpdate();
                }
                Utils.log("Execute message processed. ");
            }
            else if (message.Code == Message.MSG_DIALOG_LOCKED)
            {
                Utils.log("Lock dialog message received. ");
                DialogLockedMessage lockMess = (DialogLockedMessage)message;
                // A locked dialog that never reached the open table is dropped from the parked
                // ones, so a later message under its id no longer finds it there.
                if (FClosedRequests.ContainsKey(lockMess.DialogId))
                    FClosedRequests.Remove(lockMess.DialogId);
                Utils.log("Lock dialog message processed. ");
            }
            // Only the message that moved or created the entry raises OnAddBrokerDialog.
            // MSG_DIALOG_CREATED itself never does, because it bypasses GetOrCreateDialog.
            if (wasCreated && entry != null)
            {
                OnAddBrokerDialog(entry);
            }
        }

        /// <summary>
        /// Call event handler on new dialog came.
        /// </summary>
        /// <param name="entry">New dialog</param>
        protected void OnAddBrokerDialog(BrokerDialogEntry brokDiEntry)
        {
            if (OnAddBrokerDialogEvent != null)
            {
                OnAddBrokerDialogEvent(this, brokDiEntry);
            }
        }
        /// <summary>
        /// OnAddBrokerDialogDelegate event handler.
        /// </summary>
        public event OnAddBrokerDialogDelegate OnAddBrokerDialogEvent;

        /// <summary>
        /// Get all dialogs for current broker.
        /// </summary>
        public ICollection BrokerDialogs
        {
            get { return FOpenRequests.Values; }
        }

        /// <summary>
        /// Send confirm message.
        /// </summary>
        /// <param name="dialog">Dialog</param>
        public void Confirm(BrokerDialogEntry dialog)
        {
            // Without an order stream the confirmation is dropped without notice; Refuse behaves
            // the same way.
            if (OrderStream != null)
                OrderStream.Submit(dialog);
        }

        /// <summary>
        /// Send refuse massage to vendor.
        /// </summary>
        /// <param name="dialog">request</param>
        public void Refuse(BrokerDialogEntry dialog)
        {
            if (OrderStream != null)
                OrderStream.Refuse(dialog);
        }

        /// <summary>
        /// Get users locked by specified login.
        /// </summary>
        /// <param name="login">login of locking broker</param>
        public List<User> GetLockedUsers(string login)
        {
            // Returns the users of all accounts whose LockedByLogin equals login, skipping null
            // users. An empty login matches every user that LockUser has unlocked, since unlocking
            // stores "".
            List<User> resultList = new List<User>();
            ArrayList allUsers = UsersList;
            if (allUsers == null || allUsers.Count == 0)
                return resultList;

            for (int i = 0; i < allUsers.Count; i++)
            {
                User u = (User)allUsers[i];
                if (u != null && u.LockedByLogin == login)
                    resultList.Add(u);
            }
            return resultList;
        }
        /// <summary>
        /// Get type ID by symbol (type ID is depend on subscriber, see Historypoint or Compression entity)
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>type ID</returns>
        public int GetHistoryType(string symbol)
        {
            return FQuoteController.GetHistoryType(symbol);
        }
        /// <summary>
        /// Check is symbol Forex or not.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns></returns>
        public bool IsFX(string symbol)
        {
            return FQuoteController.IsFX(symbol);
        }
        /// <summary>
        /// Check is symbol Option or Future
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns></returns>
        public bool IsFutureOrOption(string symbol)
        {
            return FQuoteController.IsFutureOrOption(symbol);
        }
        /// <summary>
        /// Check is symbol Option or not.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns></returns>
        public bool IsOptionSymbol(string symbol)
        {
            return FQuoteController.IsOptionSymbol(symbol);
        }
        /// <summary>
        /// Check is symbol Future or not.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns></returns>
        public bool IsFutureSymbol(string symbol)
        {
            return FQuoteController.IsFutureSymbol(symbol);
        }
        /// <summary>
        /// Format price of specified instrument by precision for every concrect instrument.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <param name="price">Price</param>
        /// <returns>Formated by decimal precision string</returns>
        public string formatPrice(string symbol, float price)
        {
            DecimalFormat ddd = new DecimalFormat();
            ddd.GroupingUsed = true;
            // Fraction digits are capped at the instrument's precision, or at 4 for an unknown
            // symbol, and grouping separators are on.
            ddd.setMaximumFractionDigits(getPricePrecision(symbol));
            return ddd.FormatDouble(price);
        }

        /// <summary>
        /// Format of price without instrument.
        /// </summary>
        /// <param name="price">Price</param>
        /// <returns>Formated by decimal precision string</returns>
        public string formatPrice(int price)
        {
            DecimalFormat ddd = new DecimalFormat();
            ddd.GroupingUsed = true;
            return ddd.FormatLong(price);
        }

        /// <summary>
        /// Get lotsize for specified Forex or Stock symbol.
        /// For FX symbol it's lotsize * fixedLotFXCoef
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>lotSize</returns>
        public int getLotSize(string symbol, Hashtable specRules)
        {
            // For Forex symbols, a positive FUNCTION_FIXEDLOTFX rule value overrides the
            // instrument and is truncated to an integer, so 2.9 gives 2. Otherwise the
            // instrument's LotSize is returned, or 1 for an unknown symbol.
            if (IsFX(symbol))
            {
                float fixedlot = FRules.getRuleFloatValue("FUNCTION_FIXEDLOTFX", specRules);
                if (fixedlot > 0)
                    return (int)fixedlot;
            }
            IInstrument instr = getInstrumentByName(symbol);
            if (instr == null)
                return 1;
            return instr.LotSize;
        }

        /// <summary>
        /// Get LotSize depending on instrument (calls and puts have different lotsize).
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <param name="PutCall">Call(0) or Put(1) or LongCall(2) or LongPut(3)</param>
        /// <returns>lotSize</returns>
        public int getLotSizeOptions(string symbol, int PutCall, Hashtable specRules)
        {
            IInstrument instr = getInstrumentByName(symbol);
            if (instr == null)
                return 1;
            return instr.getLotSize(true, PutCall);
        }

        /// <summary>
        /// Get amount depending on ShowLots mode.
        /// </summary>
        /// <param name="amount">Real amount value</param>
        /// <returns>Base amount with current rounding mode</returns>
        public double ProcessAmount(double amount, string symbol, SessionSettings settings)
        {
            // Converts an amount for display. With ShowLots the amount is returned unchanged;
            // otherwise it is divided by the lot size, so 200000 with lot size 100000 becomes 2.
            if (settings.ShowLots)
                return amount;
            return amount / getLotSize(symbol, settings.Rules);
        }

        /// <param name="amount">Real amount value</param>
        /// <returns>Base amount with current rounding mode</returns>
        public double ProcessAmount(double amount, string symbol, Hashtable specTable, bool showLots)
        {
            if (showLots)
                return amount;
            return amount / getLotSize(symbol, specTable);
        }


        /// <summary>
        /// Get price increment for specified instrument depending on curreny scale and corresponded settings (see Instrumenttype).
        /// </summary>
        /// <param name="symbol">Symbol name.</param>
        /// <returns>price increment</returns>
        public float getPriceIncrement(string symbol)
        {
            return getPriceIncrement(getInstrumentByName(symbol));
        }

        /// <summary>
        /// Get price increment for specified instrument depending on curreny scale and corresponded settings (see Instrumenttype).
        /// </summary>
        /// <param name="ins">instrument object</param>
        /// <returns>price increment</returns>
        public float getPriceIncrement(IInstrument ins)
        {
            // The increment is MinDelta times the type's PriceIncKoef, computed through decimal:
            // MinDelta 0.0001 with a factor of 10 gives 0.001. Without an instrument it is 0.0001.
            if (ins != null)
                return (float)((decimal)(double)ins.MinDelta * ins.getInstrumentTypeSttings().PriceIncKoef);
            return 0.0001f;
        }


        /// <summary>
        /// Get decimal precision for specified symbol.
        /// </summary>
        /// <param name="symbol">Symbol name.</param>
        /// <returns>precision</returns>
        public int getPricePrecision(string symbol)
        {
            return getPricePrecision(getInstrumentByName(symbol));
        }
        /// <summary>
        /// Get decimal precision for specified symbol.
        /// </summary>
        /// <param name="ins">Instrument object</param>
        /// <returns>precision</returns>
        public int getPricePrecision(IInstrument ins)
        {
            // Unknown instruments fall back to 4 decimal places, which formatPrice then uses too.
            if (ins != null)
                return ins.getPrecision();
            return 4;
        }

        /// <summary>
        /// Returns setted in InstrumentType user amount increment to change in OE and "-"/"+" pressing.
        /// </summary>
        /// <param name="symbol">Symbol name.</param>
        /// <returns>Amount increment</returns>
        public float getAmountIncrement(string symbol)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                // The +/- step is QtyInc when the instrument type enables UseSpecifyQTYInc, and
                // the type's LotStep otherwise (the constructor seeds 0.1 for Forex). Unknown
                // symbols step by 1.
                InstrumentTypeSettings ts = ins.getInstrumentTypeSttings();
                if (ts.UseSpecifyQTYInc)
                    return (float)(decimal)ts.QtyInc;
                return (float)(decimal)ts.LotStep;
            }
            return 1.0f;
        }

        /// <summary>
        /// Get order tiket amount decimal precision for specified symbol.
        /// </summary>
        /// <param name="symbol">Symbol name.</param>
        /// <returns>precision</returns>
        public int getAmountPrecision(string symbol, SessionSettings settings)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                // In lot mode the type's amount precision is used. In unit mode the precision is
                // that of the lot size, as computed by InstrumentTypeSettings.GetPrecision.
                // Unknown symbols get 0.
                if (settings.ShowLots)
                    return ins.getInstrumentTypeSttings().GetAmountPrecision();
                else
                    return InstrumentTypeSettings.GetPrecision(ins.LotSize);
            }
            return 0;
        }
        /// <summary>
        /// Get maxAmount for specified instrument from InstrumentType for OE.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>max amount</returns>
        public float getMaxAmount(string symbol, SessionSettings settings)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                // Limits come from the instrument type settings, which SetInstrumentTypeSettings
                // updates from the server. Unknown symbols fall back to 10000 here and to 1 in
                // getMinAmount.
                return (float)(decimal)ins.getInstrumentTypeSttings().MaximalAmount;
            }
            return 10000;
        }

        /// <summary>
        /// Get minAmount for specified instrument from InstrumentType for OE.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>min amount</returns>
        public float getMinAmount(string symbol, SessionSettings settings)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                return (float)(decimal)ins.getInstrumentTypeSttings().MinimalAmount;
            }
            return 1;
        }

        /// <summary>
        /// Get default amount for specified symbol.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>qty</returns>
        public float getDefaultAmount(string symbol)
        {
            return getDefaultAmount(symbol, null);
        }


        /// <param name="symbol">Symbol name</param>
        /// <returns>qty</returns>
        public float getDefaultAmount(string symbol, Hashtable specRules)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                // The default ticket quantity is the type's Qty, which SetInstrumentTypeSettings
                // keeps between the minimal and maximal amounts. Unknown symbols get 1.
                return (float)(decimal)ins.getInstrumentTypeSttings().Qty;
            }
            return 1f;
        }

        /// <summary>
        /// Get precision in which trader wants to round amounts for specified symbol.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <returns>Precision</returns>
        public decimal getAmountRoundTo(string symbol)
        {
            IInstrument ins = getInstrumentByName(symbol);
            if (ins != null)
            {
                // The rounding step is the type's LotStep, the same value getAmountIncrement uses
                // when QtyInc is not enabled.
                return ins.getInstrumentTypeSttings().LotStep;
            }
            return 1;
        }
        /// <summary>
        /// Get list of created internal allowed reports.
        /// </summary>
        /// <returns></returns>
        public Hashtable GetAllowedReports()
        {
            return FAllowedReports;
        }

        /// <summary>
        /// Get report key by reports type.
        /// </summary>
        /// <param name="id">Report type code (see AllowedReport)</param>
        /// <returns>report key</returns>
        public string GetReportKeyById(int id)
        {
            return (string)FAllowedReportsId[id];
        }
        /// <summary>
        /// Get internal reports (indicators) result
        /// </summary>
        /// <param name="pTable">Report parameters</param>
        /// <returns>xmlDoc</returns>
        public XmlDocument GetInternalReport(System.Collections.Hashtable pTable)
        {
            return null;
        }

        /// <summary>
        /// Get AlowedReport object specifyed by type.
        /// </summary>
        /// <param name="reportType">report type (see AllowedReport)</param>
        /// <returns>AllowedReport or null</returns>
        public AllowedReport GetAllowedReportByType(int reportType)
        {
            // Linear search over the reports by numeric Id; the first match in table order wins.
            foreach (AllowedReport report in FAllowedReports.Values)
            {
                if (report.Id == reportType)
                {
                    return report;
                }
            }
            return null;
        }

        /// <summary>
        /// Get baskets list.
        /// </summary>
        public ArrayList Baskets
        {
            get { return FBaskets; }
        }

        /// <summary>
        /// Send message to orders vendor.
        /// </summary>
        /// <param name="message">message hashtable.</param>
        public void SendMessageToVendor(Hashtable message)
        {
            if (OrderStream != null)
                OrderStream.SendMessageToVendor(message);
        }

        /// <summary>
        /// Recieve message from orders vendor.
        /// </summary>
        /// <param name="message">message hashtable.</param>
        public void RecieveMessageFromVendor(Hashtable message)
        {
            // Handles one vendor reply. A rulesTable adds each rule to RuleSet, an
            // InstrumentTypeSettings array updates the base type settings, and an AllowedPeriods
            // value replaces the current one. These parts are checked independently, so one
            // message may carry several of them.
            string msgId = message.ContainsKey("msgId") ? (string)message["msgId"] : "";
            // The answer to the user check lists the user's order routes.
            if (msgId == "CHECK_USER" && message["resultString"] is string)
                AddOrderRoutes((string)message["resultString"]);
            if (message.ContainsKey("rulesTable"))
            {
                Hashtable tableRules = (Hashtable)message["rulesTable"];
                foreach (string name in tableRules.Keys)
                {
                    RuleSet.addRule(name, (string)tableRules[name], true);
                }
            }
            if (message.ContainsKey("InstrumentTypeSettings"))
            {
                BaseInstrumentTypeSettings[] settings = (BaseInstrumentTypeSettings[])message["InstrumentTypeSettings"];
                SetInstrumentTypeSettings(settings);
            }
            if (message.ContainsKey("AllowedPeriods"))
            {
                AllowedPeriods ap = message["AllowedPeriods"] as AllowedPeriods;
                if (ap != null)
                    FAllowedPeriods = ap;
            }
        }
        /// <summary>
        /// Get all allowed periods.
        /// </summary>
        public AllowedPeriods AllowedPeriods { get { return FAllowedPeriods; } }

        private void SetInstrumentTypeSettings(BaseInstrumentTypeSettings[] settings)
        {
            // Maps each incoming setting to one of the four seeded entries by its base type, then
            // copies the minimal, maximal, step and warning amounts.
            InstrumentTypeSettings type = null;
            BaseInstrumentTypeSettings st = null;
            for (int i = 0; i < settings.Length; i++)
            {
                st = settings[i];
                switch (settings[i].BaseInstrumentType)
                {
                    case BaseInstrumentType.Forex: type = instrTypesSettings["Forex"] as InstrumentTypeSettings; break;
                    case BaseInstrumentType.Futures: type = instrTypesSettings["Futures"] as InstrumentTypeSettings; break;
                    case BaseInstrumentType.Options: type = instrTypesSettings["Options"] as InstrumentTypeSettings; break;
                    case BaseInstrumentType.Stocks: type = instrTypesSettings["Stocks"] as InstrumentTypeSettings; break;
                }
                if (type != null)
                {
                    type.MinimalAmount = st.MinimalLot;
                    type.MaximalAmount = st.MaximalLot;
                    type.LotStep = st.LotStep;
                    type.QtyWarn = (decimal)(double)st.LotWarning;
                    // Qty is pulled into range: with minimum 0.1 and maximum 50, a Qty of 0.05
                    // becomes 0.1 and a Qty of 80 becomes 50.
                    if (type.Qty < type.MinimalAmount)
                    {
                        type.Qty = type.MinimalAmount;
                    }
                    if (type.Qty > type.MaximalAmount)
                    {
                        type.Qty = type.MaximalAmount;
                    }
                }
            }
        }

        public IQuoteListenerController QuoteController
        {
            get { return FQuoteController; }
            // Setting the controller also sets it on the OrderExecutor, so both use the same quote
            // source. Instruments, orders and positions this class creates afterwards are given
            // the new controller through FQuoteController.
            set { FQuoteController = value; FOrderExecutor.QuoteController = value; }
        }
        /// <summary>
        /// Get RuleSet or set. Dealer use it to set new rules.
        /// </summary>
        public RulesSet RuleSet
        {
            get { return FRules; }
            set { FRules = value; }
        }
        /// <summary>
        /// Initial Trader data.
        /// </summary>
        /// <param name="fxMode">FX interface mode - register InstrumentTypemessege for FX by default</param>
        public void Init(bool fxMode)
        {
            // In FX mode, registers two instrument types, Spot and Index, and two user groups,
            // Trader and Dealer. Without fxMode nothing is added.
            if (fxMode)
            {
                addInstrType(new InstrumentType(new com.bravoro.zendetro.message.InstrumentTypeMessage(1, 0, "Spot", 0), this));
                addInstrType(new InstrumentType(new com.bravoro.zendetro.message.InstrumentTypeMessage(2, 0, "Index", 1), this));
                addUserGroup(new UserGroupMessage(-1, 0, "Trader", this));
                addUserGroup(new UserGroupMessage(-1, 2, "Dealer", this));
            }
        }
        /// <summary>
        /// Get vendor name.
        /// </summary>
        public string VendorName
        {
            get { return FVendorName; }
            set { FVendorName = value; }
        }
        private MultiDataCache FParentMultiCache = null;
        /// <summary>
        /// Get or set associated with this DataCache MultiDataCache object
        /// </summary>
        public MultiDataCache ParentMultiCache
        {
            get { return FParentMultiCache; }
            set { FParentMultiCache = value; }
        }

        /// <summary>
        /// Streem using for capsule sending and recieving.
        /// </summary>
        private IOrderStream FOrderStream = null;
        /// <summary>
        /// Get or set stream message sending/recieving object.
        /// </summary>
        public IOrderStream OrderStream
        {
            get
            {
                // When the cache belongs to a MultiDataCache, the stream registered there for
                // VendorName is used and the locally set stream is ignored. Only a standalone
                // cache uses FOrderStream. Every vendor call in this class goes through this
                // getter.
                if (FParentMultiCache == null)
                    return FOrderStream;
                return FParentMultiCache.OrderStream(VendorName);
            }
            set { FOrderStream = value; }
        }

        /// <summary>
        /// Get all created indicators XML presentation in xmlDoc array form.
        /// </summary>
        /// <returns></returns>
        public XmlDocument[] GetIndicators()
        {
            // Produces one XmlDocument per indicator program known to the application's
            // IndicatorManager, in the order of its Programs list. Nothing is taken from this
            // cache itself.
            string[] indicatorProgramNames = BaseApplication.App.MultiDataCache.IndicatorManager.Programs;
            XmlDocument[] result = new XmlDocument[indicatorProgramNames.Length];
            int i = 0;
            foreach (string name in indicatorProgramNames)
                result[i++] = BaseApplication.App.MultiDataCache.IndicatorManager.GetXml(name);
            return result;
        }
        /// <summary>
        /// get all open positions for symbol and account
        /// buys filled by lots and links not "+" amount and  "+" amount are the same
        /// </summary>
        /// <param name="symbol">symbol</param>
        /// <param name="account">account fof broker</param>
        /// <param name="buysIds">list of buys ids</param>
        /// <param name="sellIds">list of sell ids</param>
        public void GetClosablePositionsForSymbol(string symbol, Account account, ref string[] buysIds, ref string[] sellIds)
        {
            // Builds the two lists of closable entries for one symbol and account. Positions with
            // a real order number are listed as "#number". The six flags record which sides exist
            // across all positions, within the symbol, and within the symbol and account, and they
            // decide the group entries added after the loop. An unknown symbol gives two empty
            // arrays.
            ArrayList buys = new ArrayList();
            ArrayList sells = new ArrayList();
            IInstrument instr = getInstrumentByName(symbol);
            bool longAvailable = false;
            bool shortAvailable = false;
            bool longAvailableForCurrentInstr = false;
            bool shortAvailableForCurrentInstr = false;
            bool longAvailableForCurrentInstrAndAccount = false;
            bool shortAvailableForCurrentInstrAndAccount = false;
            if (instr != null)
            {
                Object[] values = positions.GetValues();
                foreach (Position pos in values)
                {
                    if (!longAvailable && pos.BuySell == Position.T_OPEN_POS_BUY)
                        longAvailable = true;
                    if (!shortAvailable && pos.BuySell == Position.T_OPEN_POS_SELL)
                        shortAvailable = true;

                    if (!longAvailableForCurrentInstr && pos.Instrument.Name == symbol && pos.BuySell == Position.T_OPEN_POS_BUY)
                        longAvailableForCurrentInstr = true;
                    if (!shortAvailableForCurrentInstr && pos.Instrument.Name == symbol && pos.BuySell == Position.T_OPEN_POS_SELL)
                        shortAvailableForCurrentInstr = true;

                    if (!longAvailableForCurrentInstrAndAccount && pos.Account != null && account != null && pos.Account.AcctNumber == account.AcctNumber && pos.Instrument.Name == symbol && pos.BuySell == Position.T_OPEN_POS_BUY)
                        longAvailableForCurrentInstrAndAccount = true;
                    if (!shortAvailableForCurrentInstrAndAccount && pos.Account != null && account != null && pos.Account.AcctNumber == account.AcctNumber && pos.Instrument.Name == symbol && pos.BuySell == Position.T_OPEN_POS_SELL)
                        shortAvailableForCurrentInstrAndAccount = true;

                    if (pos.Instrument.Name == symbol && pos.Account != null && account != null && pos.Account.AcctNumber == account.AcctNumber)
                    {
                        // Net positions carry OrderNumber "-1". They are listed as
                        // ":account:shares", on the buy side for positive closeable shares and on
                        // the sell side for negative ones; zero shares are skipped.
                        if (pos.OrderNumber != "-1")
                        {
                            if (pos.BuySell == Position.T_OPEN_POS_BUY)
                                buys.Add("#" + pos.OrderNumber);
                            else
                                sells.Add("#" + pos.OrderNumber);
                        }
                        else
                        {
                            if (pos.CloseableShares > 0)
                            {
                                buys.Add(":" + pos.Account + ":" + pos.CloseableShares);
                            }
                            else if (pos.CloseableShares < 0)
                            {
                                sells.Add(":" + pos.Account + ":" + pos.CloseableShares);
                            }
                        }
                    }
                }
            }
            // Screen type 1 appends one localised "ALL" entry per side when this account holds
            // that side of the symbol. Other screen types put "ALL LONGS" or "ALL SHORTS" first
            // when any position holds that side in any symbol. They put "LONGS symbol" or "SHORTS
            // symbol" second when any position holds that side in this symbol.
            int screenType = Const.getOrderScreenType()[0];
            if (screenType == 1)
            {
                if (longAvailableForCurrentInstrAndAccount)
                    buys.Add(Resources.getResource("ALL"));
                if (shortAvailableForCurrentInstrAndAccount)
                    sells.Add(Resources.getResource("ALL"));
            }
            else
            {
                if (longAvailable)
                    buys.Insert(0, "ALL LONGS");
                // Inserting at index 1 cannot fail: a long in this symbol also sets longAvailable,
                // so "ALL LONGS" is already at index 0. The same holds for shorts.
                if (longAvailableForCurrentInstr)
                    buys.Insert(1, "LONGS " + symbol);
                if (shortAvailable)
                    sells.Insert(0, "ALL SHORTS");
                if (shortAvailableForCurrentInstr)
                    sells.Insert(1, "SHORTS " + symbol);
            }
            // The arrays passed in are replaced, not filled; the first allocation on each side is
            // overwritten at once by ToArray.
            buysIds = new string[buys.Count];
            buysIds = (string[])buys.ToArray(typeof(string));

            sellIds = new string[sells.Count];
            sellIds = (string[])sells.ToArray(typeof(string));
        }

        /// <summary>
        /// Get messages collection.
        /// </summary>
        public System.Collections.ICollection MessagesCollection
        {
            get { return messages.Values; }
        }
        /// <summary>
        /// Update (Add or Replace) message by TextMessage Object.
        /// </summary>
        /// <param name="mess">TextMessage object.</param>
        public void updateMessages(TextMessage mess)
        {
            // Adds or replaces the message by Id, sets its back reference to this cache, and
            // raises OnAddTextMessage in both cases.
            messages[mess.Id] = mess;
            mess.DataCache = this;
            OnAddTextMessage(mess);
        }
        /// <summary>
        /// Call event handler if message was added\updated.
        /// </summary>
        /// <param name="mess">message object</param>
        protected void OnAddTextMessage(TextMessage mess)
        {
            if (OnAddTextMessageEvent != null)
            {
                OnAddTextMessageEvent(this, mess);
            }
        }
        /// <summary>
        /// OnAddTextMessageDelegate event handler. 
        /// </summary>
        public event OnAddTextMessageDelegate OnAddTextMessageEvent;
        /// <summary>
        /// Sources of every account received so far, combined with bitwise OR in
        /// updateAccountStatus. clear does not reset it.
        /// </summary>
        private AccountSource accListener = 0;

        /// <summary>
        /// Get acounts received source.
        /// </summary>
        public AccountSource AccountSource
        {
            get { return accListener; }
        }
        /// <summary>
        /// Get count of accounts.
        /// </summary>
        public int AccountCount
        {
            get { return accList.Count; }
        }

        private bool AccountIdsCompare(Account account, string login)
        {
            return true;
        }

        /// <summary>
        /// Get all accounts of open positions
        /// </summary>
        public void GetAllAccountsOfOpenPos(System.Collections.Generic.List<Account> accs, System.Collections.Generic.List<string> symbols)
        {
            // Appends to the caller's lists every distinct account and instrument name found among
            // current positions; entries already in the lists are not added again.
            ArrayList localPositions = PositionsList;
            foreach (Position pos in localPositions)
            {
                if (pos.Account != null && !accs.Contains(pos.Account))
                {
                    accs.Add(pos.Account);
                }
                if (pos.Instrument != null && !symbols.Contains(pos.Instrument.Name))
                {
                    symbols.Add(pos.Instrument.Name);
                }
            }
        }
        /// <summary>
        /// Get all accounts for current broker.
        /// </summary>
        /// <returns></returns>
        public Account[] getSortedAccounts()
        {
            return getSortedAccounts(FLogin);
        }
        /// <summary>
        /// Get all accounts for specified broker.
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public Account[] getSortedAccounts(string login)
        {
            // AccountIdsCompare returns true for every account, so login does not narrow the
            // result. All accounts are returned, sorted with AccountComparer.
            ArrayList accounts = new ArrayList();
            foreach (Account acc in accList.Values)
            {
                if (AccountIdsCompare(acc, login))
                {
                    accounts.Add(acc);
                }
            }
            accounts.Sort(new AccountComparer());
            return (Account[])accounts.ToArray(typeof(Account));
        }
        /// <summary>
        /// OnAddAccountDelegate event handler. 
        /// </summary>
        public event OnAddAccountDelegate OnAddAccountEvent;
        /// <summary>
        /// Call event handler if account was added\updated.
        /// </summary>
        /// <param name="acc">Account object</param>
        protected void OnAddAccount(Account acc)
        {
            if (OnAddAccountEvent != null)
            {
                OnAddAccountEvent(this, acc);
            }
        }
        private AccountStatusMessage amessage = null;
        /// <summary>
        /// Get last received account status message.
        /// </summary>
        internal AccountStatusMessage AccountStatusMessage
        {
            get { return amessage; }
        }
        /// <summary>
        /// Update (Add or Replace) by account status message.
        /// </summary>
        /// <param name="message">account message</param>
        protected void updateAccountStatus(AccountStatusMessage message)
        {
            // Keeps the latest status message and updates the account stored under its
            // FullAccString, creating the Account on first sight. OnAddAccount is raised only for
            // a new account, after FillAccount has filled it. Later updates change the object in
            // place without an event.
            amessage = message;
            bool wasCreated = false;


            Account acc = (Account)accList[message.FullAccString];
            if (acc == null)
            {
                acc = new Account(this);
                accList[message.FullAccString] = acc;
                wasCreated = true;
            }
            acc.FillAccount(message);

            accListener |= acc.AccountSource;
            if (wasCreated)
            {
                OnAddAccount(acc);
            }
        }
        /// <summary>
        /// Get account by separated account string.
        /// </summary>
        /// <param name="fullAccString">
        /// Should be in format Number(Vendor) or just Number.
        /// Number - real account number on broker server and Vendor - vendor name.
        /// </param>
        /// <returns>Account object or null if no account control this Number</returns>
        public Account GetAccountById(string fullAccString)
        {
            // Accepts "number(vendor)" or "number". For "1001(Main)", the vendor part "Main" must
            // equal VendorName, or null is returned. "1001" is then looked up as a key and,
            // failing that, matched against each account's FullAccString.
            int vendIndex = fullAccString.IndexOf("(");
            if (vendIndex != -1)
            {
                string vendor = fullAccString.Substring(vendIndex + 1);
                vendor = vendor.Replace(")", "");
                if (VendorName != vendor)
                    return null;
                fullAccString = fullAccString.Remove(vendIndex);
            }
            Account result = (Account)accList[fullAccString];
            if (result == null)
            {
                foreach (Account acc in accList.Values)
                {
                    if (acc.FullAccString == fullAccString)
                    {
                        result = acc;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Get account by it's number (almost return FirsOwner account).
        /// </summary>
        /// <param name="number">account number</param>
        /// <returns>Account</returns>
        public Account GetAccountByNumber(string number)
        {
            // Returns the first account in table order whose AccountNumber equals number; with
            // several matches, which one comes first is not defined.
            foreach (Account acc in accList.Values)
            {
                if (acc.AccountNumber == number)
                {
                    return acc;
                }
            }
            return null;
        }
        /// <summary>
        /// Get all Traders who connected to dealer.
        /// </summary>
        /// <param name="specTable">Rules table</param>
        /// <returns>Array list of Traders (account(Broker User))</returns>
        public System.Collections.Generic.List<User> GetAllowedLockers(Hashtable specTable)
        {
            // In Forex mode, every account user with Role 2 is a possible locker. Otherwise only
            // the user whose Pin equals this cache's own pin is returned. Both lists are sorted
            // with TypedUserComparer.
            if (FRules.isAllowed("FUNCTION_FOREX_MODE", specTable))
            {
                System.Collections.Generic.List<User> result = new System.Collections.Generic.List<User>();
                foreach (Account acc in accList.Values)
                {
                    if (acc.User != null)
                    {
                        if (acc.User.Role == 2)
                            result.Add(acc.User);
                    }
                }
                result.Sort(new TypedUserComparer());
                return result;
            }
            else
            {
                System.Collections.Generic.List<User> result = new System.Collections.Generic.List<User>();
                User u = getUserById(FPin);
                if (u != null)
                    result.Add(u);
                result.Sort(new TypedUserComparer());
                return result;
            }
        }

        /// <summary>
        /// Get all Traders who connected to dealer.
        /// </summary>
        /// <returns>Array list of Traders (account(Broker User))</returns>
        public System.Collections.Generic.List<User> GetAllowedLockers()
        {
            return GetAllowedLockers(null);
        }

        /// <summary>
        /// Get all Broker objects for current vendor.
        /// </summary>
        public ArrayList BrokerList1
        {
            get
            {
                // Users with Status 1, other than the logged-in user (compared
                // case-insensitively), sorted with UserComparer.
                ArrayList brokers = new ArrayList();
                User u;
                foreach (Account acc in accList.Values)
                {
                    u = acc.User;
                    if (u != null && u.Status == 1 && u.Login.ToUpper() != FLogin.ToUpper())
                    {
                        brokers.Add(u);
                    }
                }
                brokers.Sort(new UserComparer());
                return brokers;
            }
        }
        /// <summary>
        /// Get all Broker objects for current vendor.
        /// </summary>
        public ArrayList UsersList
        {
            get
            {
                // One entry per account; accounts without a user contribute null entries, which
                // the comparer must accept.
                ArrayList result = new ArrayList(accList.Count);
                foreach (Account acc in accList.Values)
                {
                    result.Add(acc.User);
                }
                result.Sort(new UserComparer());
                return result;
            }
        }
        /// <summary>
        /// Get broker by pin.
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public User getUserById(string pin)
        {
            // Linear scan of accounts for a user with this pin; the first one found in table order
            // is returned.
            foreach (Account acc in accList.Values)
            {
                if (acc.User != null && acc.User.Pin == pin)
                {
                    return acc.User;
                }
            }
            return null;
        }
        /// <summary>
        /// Get broker by login.
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public User getUserByLogin(string login)
        {
            foreach (Account acc in accList.Values)
            {
                if (acc.User != null && acc.User.Login == login)
                {
                    return acc.User;
                }
            }
            return null;
        }

        /// <summary>
        /// Update (Add or Replace) by UserGroup object.
        /// </summary>
        /// <param name="group">UserGroup object</param>
        public void addUserGroup(UserGroupMessage group)
        {
            // Adds or replaces the group under its GroupId and gives it a back reference to this
            // cache.
            group.DataCache = this;
            instrUsers[group.GroupId] = group;
        }
        private int FindGroupForType(System.Collections.Generic.List<UserGroupMessage> typesAndGr, UserGroupMessage ut)
        {
            // Returns the index of the parent group in typesAndGr, or 0 when it is not there, so a
            // child whose parent is not yet placed is inserted after the first entry.
            for (int i = 0; i < typesAndGr.Count; i++)
            {
                if (ut.SuperGroupId == typesAndGr[i].GroupId)
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Get all user groups for current dealer.
        /// </summary>
        public System.Collections.Generic.List<UserGroupMessage> UserGroupList
        {
            get
            {
                // Orders groups for display: sorted by GroupId, roots first, then each child
                // inserted directly after its parent. Roots are groups whose parent is unknown or
                // is themselves. Example: 1 and 2 are roots, 3 has parent 1 and 4 has parent 3.
                // The roots give [1, 2], 3 after 1 gives [1, 3, 2], and 4 after 3 gives [1, 3, 4,
                // 2]. Because each child goes directly after its parent, later siblings land
                // before earlier ones.
                ArrayList result = new ArrayList();
                Object[] values = instrUsers.GetValues();
                foreach (UserGroupMessage u in values)
                    result.Add(u);
                result.Sort(new UserGroupSortComparer());

                System.Collections.Generic.List<UserGroupMessage> res2 = new System.Collections.Generic.List<UserGroupMessage>();

                int index = 0;
                while (index < result.Count)
                {
                    UserGroupMessage ut = (UserGroupMessage)result[index];
                    UserGroupMessage utParent = getUserGroupById(ut.SuperGroupId);
                    if (utParent == null || ut.SuperGroupId == ut.GroupId)
                    {
                        res2.Add(ut);
                        result.RemoveAt(index);
                    }
                    else
                        index++;
                }

                while (result.Count > 0)
                {
                    int ind = FindGroupForType(res2, (UserGroupMessage)result[0]) + 1;
                    res2.Insert(ind, (UserGroupMessage)result[0]);
                    result.RemoveAt(0);
                }

                return res2;
            }
        }

        /// <summary>
        /// Get user group by Id.
        /// </summary>
        /// <param name="typeId">UserGroup Id</param>
        /// <returns>UserGroup object or null</returns>
        public UserGroupMessage getUserGroupById(int typeId)
        {
            if (instrUsers.ContainsKey(typeId))
                return (UserGroupMessage)instrUsers[typeId];
            return null;
        }
        /// <summary>
        /// Lock one broker by another.
        /// </summary>
        /// <param name="lMess">Lock object</param>
        public void LockUser(LockUserMessage lMess)
        {
            // Locking records the locking broker's login and unlocking clears it to "". When the
            // broker pin is unknown, the user keeps its previous value, and OnLockUnlockUser is
            // raised either way.
            User user = getUserById(lMess.Pin);
            if (user != null)
            {
                if (lMess.Locked)
                {
                    User broker = getUserById(lMess.BrokerPin);
                    if (broker != null)
                        user.LockedByLogin = broker.Login;
                }
                else
                    user.LockedByLogin = "";
                OnLockUnlockUser(user);

            }
        }
        /// <summary>
        /// OnAddUserDelegate event handler. 
        /// </summary>
        public event OnAddUserDelegate OnLockUnlockUserEvent;
        /// <summary>
        /// Call event handler if user was locked\unlocked.
        /// </summary>
        /// <param name="user">User object</param>
        protected void OnLockUnlockUser(User user)
        {
            if (OnLockUnlockUserEvent != null)
            {
                OnLockUnlockUserEvent(this, user);
            }
        }
        /// <summary>
        /// Update balance for specified account.
        /// </summary>
        /// <param name="bMessage">Balance message</param>
        public void UpdateBalance(BalanceMessage bMessage)
        {
            // Matches bMessage.Pin against account numbers; a balance for an unknown account is
            // ignored.
            Account acc = GetAccountByNumber(bMessage.Pin);
            if (acc != null)
                acc.Balance = bMessage.Balance;
        }

        /// <summary>
        /// Get alerts list.
        /// </summary>
        public ICollection Alerts
        {
            get { return FAlerts; }
        }

        /// <summary>
        /// OnAlertDelegate event hendler.
        /// Call on alert state changing.
        /// </summary>
        public event AlertChangeDelegate OnAlertAction;

        /// <summary>
        /// Add alert to alert list.
        /// </summary>
        /// <param name="alert">Alert object</param>
        public void AddAlert(Alert alert)
        {
            // An alert is accepted only once, and only after the application's MultiDataCache has
            // taken it as an indicator; either failure throws and leaves the list unchanged. On
            // success the alert is listed, given a back reference and announced with
            // ALERT_ACTION_ADD. It is also hooked so that firing goes through alertDisplayer.
            if (!FAlerts.Contains(alert))
            {
                alert.HistoryType = GetHistoryType(alert.Symbol);
                if (BaseApplication.App.MultiDataCache.AddIndicator(alert, false, false) != null)
                {
                    FAlerts.Add(alert);
                    alert.DataCache = this;
                    if (OnAlertAction != null)
                    {
                        OnAlertAction(BaseDataCache.ALERT_ACTION_ADD, alert);
                    }
                    alert.OnAlert += new OnAlertDelegate(this.alertDisplayer);
                }
                else
                {
                    throw new Exception("DataCache.AddAlert():  Error connecting alert to QuoteDataCash! ");
                }
            }
            else
            {
                throw new Exception("DataCache.AddAlert(): Alert list already contains reference on the alert! ");
            }
        }

        /// <summary>
        /// Remove alert from alert list.
        /// </summary>
        /// <param name="alert">Alert object</param>
        public void RemoveAlert(Alert alert)
        {
            // The indicator is removed from the application cache even when the alert is not in
            // this list. The event and the unhooking happen only for listed alerts.
            BaseApplication.App.MultiDataCache.RemoveIndicator(alert);
            if (FAlerts.Contains(alert))
            {
                FAlerts.Remove(alert);
                if (OnAlertAction != null)
                {
                    OnAlertAction(BaseDataCache.ALERT_ACTION_REMOVE, alert);
                }
                alert.OnAlert -= new OnAlertDelegate(this.alertDisplayer);
            }
        }

        /// <summary>
        /// Event handler for alert message.
        /// </summary>
        public event ShowAlertDelegate ShowAlertEvent;

        void alertDisplayer(Alert alert)
        {
            // Runs when a listed alert fires. It shows a popup through ShowAlertEvent if the alert
            // asks for one, plays its sound file if asked, and reports ALERT_ACTION_UPDATE.
            if (alert.ShowPopupMessage)
            {
                if (ShowAlertEvent != null)
                {
                    ShowAlertEvent(alert);
                }
            }
            if (alert.PlaySound)
            {
                Utils.PlaySounds(alert.SoundFileName);
            }
            if (OnAlertAction != null)
            {
                OnAlertAction(BaseDataCache.ALERT_ACTION_UPDATE, alert);
            }
        }
        /// <summary>
        /// Remove all alerts from alert list.
        /// </summary>
        public void RemoveAllAlert()
        {
            // Unregisters every alert's indicator and raises a single ALERT_ACTION_CLEAR with a
            // null alert, rather than one removal event per alert.
            foreach (Alert alert in FAlerts)
            {
                BaseApplication.App.MultiDataCache.RemoveIndicator(alert);
            }
            FAlerts.Clear();
            if (OnAlertAction != null)
            {
                OnAlertAction(BaseDataCache.ALERT_ACTION_CLEAR, null);
            }
        }

        /// <summary>
        /// Replace created alert
        /// </summary>
        /// <param name="alert">Alert to replace</param>
        /// <param name="symbol">new symbol</param>
        /// <param name="period">new historypoint (period)</param>
        public void UpdateAlert(Alert alert, string symbol, int period)
        {
            // Moves the alert's indicator to the new symbol and period, refreshes the alert and
            // reports ALERT_ACTION_UPDATE. An alert not in the list throws.
            if (FAlerts.Contains(alert))
            {
                BaseApplication.App.MultiDataCache.ReplaceIndicator(alert, symbol, period, false, false);
                alert.Refresh();
                if (OnAlertAction != null)
                {
                    OnAlertAction(BaseDataCache.ALERT_ACTION_UPDATE, alert);
                }
            }
            else
            {
                throw new Exception("DataCache.UpdateAlert(): Can not replace alert. Alert doesn't exist in the list! ");
            }
        }

        /// <summary>
        /// Checke is alert already exists alert list or not.
        /// </summary>
        /// <param name="alert">Alert to check</param>
        /// <returns>true/false</returns>
        public bool ContainsAlert(Alert alert)
        {
            return FAlerts.Contains(alert);
        }
        private XmlNode AlertToXml(Alert alert)
        {
            // Writes the alert's settings as attributes of an "alert" element, with one
            // "condition" child per condition. XmlToAlert reads the same attribute names back, so
            // the two must change together.
            XmlNode result = XmlSaverLoader.GetXmlElement("alert");

            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("name", alert.Name));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("symbol", alert.Symbol));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("period", alert.Period));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("ShowPopupMessage", alert.ShowPopupMessage));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("PlaySound", alert.PlaySound));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("SoundFileName", alert.SoundFileName));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("SendEmail", alert.SendEmail));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("EmailAddress", alert.EmailAddress));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("EmailSubject", alert.EmailSubject));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("EmailText", alert.EmailText));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("Comment", alert.Comment));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("CheckMode", alert.CheckMode));

            for (int i = 0; i < alert.AlertsCount; i++)
            {
                result.AppendChild(ConditionToXml(alert.GetCondition(i)));
            }
            return result;
        }
        private XmlNode ConditionToXml(AlertCondition condition)
        {
            XmlNode result = XmlSaverLoader.GetXmlElement("condition");

            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("enabled", condition.Enabled));
            result.Attributes.Append(XmlSaverLoader.GetXmlAttribute("operation", condition.Condition));


            // Each indicator becomes an "ind1" or "ind2" element holding its line and name.
            // Properties of indicators that implement ICaller are imported as child elements,
            // which XmlToCondition hands back through callBack.
            XmlNode ind = XmlSaverLoader.GetXmlElement("ind1");

            ind.Attributes.Append(XmlSaverLoader.GetXmlAttribute("line", condition.IndLine1));
            ind.Attributes.Append(XmlSaverLoader.GetXmlAttribute("name", condition.Ind1.Name));
            ICaller callInd = condition.Ind1 as ICaller;
            if (callInd != null)
            {
                ArrayList t = callInd.Properties;
                foreach (DynProperty dp in t)
                {
                    ind.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(dp.ToXml(), true));
                }
            }
            result.AppendChild(ind);
            ind = XmlSaverLoader.GetXmlElement("ind2");
            ind.Attributes.Append(XmlSaverLoader.GetXmlAttribute("line", condition.IndLine2));
            ind.Attributes.Append(XmlSaverLoader.GetXmlAttribute("name", condition.Ind2.Name));
            callInd = condition.Ind2 as ICaller;
            if (callInd != null)
            {
                ArrayList t = callInd.Properties;
                foreach (DynProperty dp in t)
                {
                    ind.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(dp.ToXml(), true));
                }
            }
            result.AppendChild(ind);
            return result;
        }
        private Alert XmlToAlert(XmlNode node)
        {
            // Every attribute written by AlertToXml must be present and parse. A missing one makes
            // .Value throw, and a malformed number or bool makes Parse throw, which ends
            // LoadAlerts.
            Alert alert = new Alert();
            alert.Name = node.Attributes["name"].Value;
            alert.Symbol = node.Attributes["symbol"].Value;
            alert.Period = int.Parse(node.Attributes["period"].Value);
            alert.ShowPopupMessage = bool.Parse(node.Attributes["ShowPopupMessage"].Value);
            alert.PlaySound = bool.Parse(node.Attributes["PlaySound"].Value);
            alert.SoundFileName = node.Attributes["SoundFileName"].Value;
            alert.SendEmail = bool.Parse(node.Attributes["SendEmail"].Value);
            alert.EmailAddress = node.Attributes["EmailAddress"].Value;
            alert.EmailSubject = node.Attributes["EmailSubject"].Value;
            alert.EmailText = node.Attributes["EmailText"].Value;
            alert.Comment = node.Attributes["Comment"].Value;
            alert.CheckMode = int.Parse(node.Attributes["CheckMode"].Value);
            // A condition that throws, or that lacks either indicator, is skipped; the alert is
            // kept with its remaining conditions.
            foreach (XmlNode subNode in node.ChildNodes)
            {
                try
                {
                    AlertCondition condition = XmlToCondition(subNode);
                    if (condition != null)
                        alert.AddCondition(condition);
                }
                catch (Exception) { }
            }
            return alert;
        }
        private AlertCondition XmlToCondition(XmlNode node)
        {
            AlertCondition result = new AlertCondition();
            result.Condition = node.Attributes["operation"].Value;
            result.Enabled = bool.Parse(node.Attributes["enabled"].Value);
            foreach (XmlNode subNode in node)
            {
                // Each child element must carry a numeric "line" and a "name". Its own children
                // become DynProperty objects, passed through callBack to the indicator module the
                // quote controller returns for that name. Elements named other than ind1 or ind2
                // are read but not kept, and names without a module are ignored.
                int line = int.Parse(subNode.Attributes["line"].Value);
                string name = subNode.Attributes["name"].Value;
                ArrayList properties = new ArrayList();
                for (int i = 0; i < subNode.ChildNodes.Count; i++)
                {
                    properties.Add(new DynProperty(subNode.ChildNodes[i]));
                }
                PTLIndicator ind = (PTLIndicator)FQuoteController.GetIndicatorModule(name);
                if (ind != null)
                {                    
                    ind.callBack(properties);
                    if (subNode.Name == "ind1")
                    {
                        result.Ind1 = ind;
                        result.IndLine1 = line;
                    }
                    else if (subNode.Name == "ind2")
                    {
                        result.Ind2 = ind;
                        result.IndLine2 = line;
                    }
                }
            }
            // A condition needs both sides; returning null makes XmlToAlert skip it.
            if (result.Ind1 == null || result.Ind2 == null)
                return null;
            return result;
        }

        /// <summary>
        /// Load alerts from XmlFile.
        /// </summary>
        /// <param name="fName">file name</param>
        public void LoadAlerts(string fName)
        {
            // Clears all current alerts first, then adds each child of the first "automation"
            // element. Any failure, such as a missing file, stops loading silently and keeps the
            // alerts added so far. XmlResolver is null, so outside resources referenced by the
            // file are not fetched.
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                RemoveAllAlert();
                xml.Load(fName);
                XmlNode main = xml.GetElementsByTagName("automation")[0];
                foreach (XmlNode node in main.ChildNodes)
                {
                    AddAlert(XmlToAlert(node));
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Save alerts in Xml file.
        /// </summary>
        /// <param name="fileName">destination file name</param>
        public void SaveAlerts(string fileName)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<?xml version=\"1.0\"?><automation/>");
            // ChildNodes[0] is the XML declaration, so index 1 is the "automation" root. Save
            // errors are swallowed below.
            XmlNode node = xml.ChildNodes[1];
            foreach (Alert alert in FAlerts)
            {
                node.AppendChild(xml.ImportNode(AlertToXml(alert), true));
            }
            try
            {
                xml.Save(fileName);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Get all instrument types for current dealer.
        /// </summary>
        public ICollection InstrumentTypesCollection
        {
            get { return instrTypes.Values; }
        }
        /// <summary>
        /// Get all instrument types settings for current dealer.
        /// </summary>
        public ICollection InstrumentTypesSettingsCollection
        {
            get { return instrTypesSettings.Values; }
        }
        /// <summary>
        /// Get instruments enumeration.
        /// </summary>
        public IEnumerator InstrumentEnumeration
        {
            get { return instrNames.Values.GetEnumerator(); }
        }

        private int FindGroupForType(System.Collections.Generic.List<InstrumentType> typesAndGr, InstrumentType ut)
        {
            // The same parent search as the user-group overload, using TypeId and SuperTypeId: the
            // index of the parent, or 0 when it is absent.
            for (int i = 0; i < typesAndGr.Count; i++)
            {
                if (ut.SuperTypeId == typesAndGr[i].TypeId)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Get all instrument types sorted by id for current dealer.
        /// </summary>
        public System.Collections.Generic.List<InstrumentType> InstrumentTypeList
        {
            get
            {
                // Uses the same ordering as UserGroupList, for instrument types: sorted by TypeId
                // with tCompare, roots first, then each child right after its parent. A child
                // whose parent is not yet placed, for example a parent with a higher TypeId that
                // is not a root, goes after the first entry.
                ArrayList result = new ArrayList();
                Object[] values = instrTypes.GetValues();
                foreach (InstrumentType u in values)
                    result.Add(u);
                result.Sort(new tCompare());

                System.Collections.Generic.List<InstrumentType> res2 = new System.Collections.Generic.List<InstrumentType>();

                //
                // Root instrument types go first.
                //
                int index = 0;
                while (index < result.Count)
                {
                    InstrumentType ut = (InstrumentType)result[index];
                    InstrumentType utParent = getInstrumentTypeById(ut.SuperTypeId);
                    if (utParent == null || ut.SuperTypeId == ut.TypeId)
                    {
                        res2.Add(ut);
                        result.RemoveAt(index);
                    }
                    else
                        index++;
                }

                //
                // Reordering instrument type in such a way that the child will follow the parent
                //
                while (result.Count > 0)
                {
                    int ind = FindGroupForType(res2, (InstrumentType)result[0]) + 1;
                    res2.Insert(ind, (InstrumentType)result[0]);
                    result.RemoveAt(0);
                }

                return res2;
            }
        }

        public ArrayList GetInstrumentListByType()
        {
            // Returns one mixed list: each InstrumentType from InstrumentTypeList, followed by its
            // instruments sorted by SortId from highest to lowest. Callers tell the two kinds
            // apart by type, as getSortedInstruments does. Instruments whose TypeId matches no
            // known type are left out.
            Hashtable res = new Hashtable();
            Object[] values = instrNames.GetValues();
            foreach (IInstrument instr in values)
            {
                ArrayList t = (ArrayList)res[instr.TypeId];
                if (t == null)
                {
                    res[instr.TypeId] = t = new ArrayList();
                }
                t.Add(instr);
            }
            foreach (ArrayList list in res.Values)
            {
                list.Sort(new tCompare1());
            }
            ArrayList types = new ArrayList();
            types.AddRange(InstrumentTypeList);
            ArrayList result = new ArrayList();
            for (int i = 0; i < types.Count; i++)
            {
                InstrumentType type = (InstrumentType)types[i];
                result.Add(type);
                ArrayList temp = (ArrayList)res[type.TypeId];
                if (temp != null)
                    result.AddRange(temp);
            }
            return result;
        }

        /// <summary>
        /// Get dictionary with lists of instrument names. 
        /// Key is instrument type name. Value is instrument names list.
        /// </summary>
        public Hashtable InstrumentNamesByType
        {
            get
            {
                // Maps each instrument type name to the names of its instruments, in table order
                // and unsorted.
                Hashtable result = new Hashtable();
                Object[] values = instrNames.GetValues();
                foreach (IInstrument instr in values)
                {
                    string instrTypeName = instr.getInstrumentTypeName();
                    ArrayList list = (ArrayList)result[instrTypeName];
                    if (list == null)
                    {
                        result[instrTypeName] = list = new ArrayList();
                    }
                    list.Add(instr.Name);
                }
                return result;
            }
        }

        public IInstrument[] getSortedInstruments()
        {
            // Keeps only the instruments from the mixed type-and-instrument list, so the order
            // follows the type hierarchy and then SortId.
            ArrayList res2 = GetInstrumentListByType();
            List<IInstrument> result = new List<IInstrument>();

            for (int i = 0; i < res2.Count; i++)
            {
                IInstrument ins = res2[i] as IInstrument;
                if (ins != null) result.Add(ins);
            }

            return result.ToArray();
        }
        /// <summary>
        /// Cleaning all data.
        /// </summary>
        public void clear()
        {
            // Disposes and empties positions and orders, and clears the instrument, type, account,
            // message, report, news and order-history tables before restoring the DEFAULT route.
            // history, eventsHistory and alerts are among the things it keeps.
            ArrayList localPositions = PositionsList;
            foreach (Position p in localPositions)
            {
                p.Dispose();
            }
            positions.Clear();
            localPositions = OrdersList;
            foreach (Order o in localPositions)
            {
                o.Dispose();
            }
            orders.Clear();
            events.Clear();
            instrNames.Clear();
            instrLast = null;
            instrTypes.Clear();
            accList.Clear();
            messages.Clear();
            FAllowedReports.Clear();
            FAllowedReportsId.Clear();
            FNewsList.Clear();
            orderHistories.Clear();
            FLastNews = null;
            messages.Clear();
            NeedShowRoute = false;
            ResetRoutes();
            // loaded is set directly, not through Loaded, so no event fires here and the next
            // "finishblocktransfer" property raises OnLoad again.
            loaded = false;
        }
        /// <summary>
        /// Get sorted instrument names array.
        /// </summary>
        /// <returns></returns>
        public string[] getSortedInstrumNames()
        {
            return getSortedInstrumNames(null);
        }
        /// <summary>
        /// Get sorted instrument names by their type array.
        /// </summary>
        /// <param name="instrType"></param>
        /// <returns></returns>
        public string[] getSortedInstrumNames(string instrType)
        {
            // Instrument names in GetInstrumentListByType order, optionally only those whose type
            // name equals instrType.
            ArrayList res2 = GetInstrumentListByType();
            List<string> result = new List<string>();

            for (int i = 0; i < res2.Count; i++)
            {
                IInstrument ins = res2[i] as IInstrument;
                if (ins != null)
                    if (instrType == null || instrType == ins.getInstrumentTypeName())
                        result.Add(ins.Name);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Get sorted by instrument types names list. Only instruments presented to broker will be found.
        /// </summary>
        /// <returns>Array of names</returns>
        public string[] getSortedInstrumTypesNames()
        {
            // Collects the instrument types that have at least one instrument, then returns their
            // names sorted with culture-sensitive string comparison.
            ArrayList result = new ArrayList();
            //find type without instruments in it
            IEnumerator it = InstrumentTypeEnumeration;
            while (it.MoveNext())
            {
                InstrumentType type = (InstrumentType)it.Current;
                if (getInstrumentsByType(type.TypeId).Count > 0)
                    result.Add(type);
            }

            string[] typesNames = new string[result.Count];
            int i = 0;
            foreach (InstrumentType type in result)
            {
                typesNames[i] = type.Name;
                i++;
            }
            // Bubble sort by CompareTo; with n names it makes n passes of n − 1 comparisons each.
            for (int n = 0; n < typesNames.Length; n++)
            {
                for (int j = 0; j < typesNames.Length - 1; j++)
                {
                    if (typesNames[j].CompareTo(typesNames[j + 1]) > 0)
                    {
                        string t = typesNames[j];
                        typesNames[j] = typesNames[j + 1];
                        typesNames[j + 1] = t;
                    }
                }
            }
            return typesNames;
        }

        /// <summary>
        /// Get instrument types enumeration.
        /// </summary>
        public IEnumerator InstrumentTypeEnumeration
        {
            get { return instrTypes.Values.GetEnumerator(); }
        }
        /// <summary>
        /// Get instrument by type id.
        /// </summary>
        /// <param name="tpyeId">InstrumentType id</param>
        /// <returns>instruments list</returns>
        public ArrayList getInstrumentsByType(int tpyeId)
        {
            // Linear scan of all instruments for a matching TypeId.
            ArrayList result = new ArrayList();
            Object[] values = instrNames.GetValues();
            foreach (IInstrument instr in values)
            {
                if (instr.TypeId == tpyeId)
                {
                    result.Add(instr);
                }
            }
            return result;
        }

        /// <summary>
        /// Check is instrument available for current user role.
        /// </summary>
        /// <param name="name">Instrument name</param>
        /// <returns></returns>
        public bool CheckInstrumentAvailable(string name)
        {
            return CheckInstrumentAvailable(name, null);
        }

        /// <summary>
        /// Check is instrument available for current user role.
        /// </summary>
        /// <param name="name">Instrument name</param>
        /// <returns></returns>
        public bool CheckInstrumentAvailable(string name, Hashtable specTable)
        {
            // With FUNCTION_ADD_INSTRUMENTS allowed, any name counts as available; otherwise only
            // names already in instrNames do.
            if (FRules.isAllowed("FUNCTION_ADD_INSTRUMENTS", specTable))
                return true;
            return instrNames.ContainsKey(name);
        }
        private InstrumentMessage GetMessageByName(string symbol)
        {
            // Asks the quote stream registered for this vendor in the parent MultiDataCache. A
            // standalone cache has no such stream and gets null.
            IQuoteStream str = FParentMultiCache != null ? FParentMultiCache.QuoteStream(VendorName) : null;
            if (str != null)
                return str.GetInstrumentMessage(symbol);
            else
                return null;
        }
        /// <summary>
        /// Get instrument by name.
        /// </summary>
        /// <param name="name">Instrument name</param>
        /// <returns></returns>
        public IInstrument getInstrumentByName(string name, bool fixedInstrList)
        {
            // In fixed-list mode no instrument is created here. Anything after the last ':' is cut
            // off, so "ABC:7" looks up "ABC". A name not in the table is passed to
            // ParentMultiCache.GetMultiInstrument.
            if (fixedInstrList)
            {
                if (name.Contains(":"))
                {
                    name = name.Substring(0, name.LastIndexOf(":"));
                }
                IInstrument res = (IInstrument)instrNames[name];
                if (res == null)
                    return ParentMultiCache.GetMultiInstrument(name);
                return res;
            }

            // Otherwise a missing name is fetched as an InstrumentMessage from the quote stream
            // and, when found, built and registered, which raises OnAddInstrumentEvent. Blank
            // names and names the stream does not know give null.
            if (instrNames.ContainsKey(name))
                return (IInstrument)instrNames[name];
            else
            {
                IInstrument res = null;
                if (name.Trim().Length > 0)
                {
                    InstrumentMessage mes = GetMessageByName(name);
                    if (mes == null)
                        return null;
                    res = CreateInstrumentByType(mes);
                }
                return res;
            }
        }

        public IInstrument getInstrumentByName(string name)
        {
            return getInstrumentByName(name, null);
        }
        /// <summary>
        /// Get instrument by name.
        /// </summary>
        /// <param name="name">Instrument name</param>
        /// <param name="specRules">Rules table</param>
        /// <returns></returns>
        public IInstrument getInstrumentByName(string name, Hashtable specRules)
        {
            // The FUNCTION_ADD_INSTRUMENTS rule decides the mode. When adding instruments is
            // allowed, unknown names may be created from the quote stream; otherwise only the
            // fixed list is searched.
            return getInstrumentByName(name, !FRules.isAllowed("FUNCTION_ADD_INSTRUMENTS", specRules));
        }
        private IInstrument CreateInstrumentByType(InstrumentMessage mes)
        {
            IInstrument instr = new Instrument(FQuoteController, this, mes);
            AddInstrument(instr, mes);
            return instr;
        }
        internal void AddInstrument(IInstrument instr, InstrumentMessage mes)
        {
            // A new name is stored and announced with OnAddInstrument. It also becomes
            // FirstDefaultInstrument if none is set and its TypeId is not 0. For a known name the
            // stored object stays: the message, when given, updates it, OnUpdateInstrument is
            // raised, and the instrument passed in is not stored.
            if (!instrNames.ContainsKey((string)instr.Name))
            {
                instrNames[instr.Name] = instr;
                if (instrLast == null && instr.TypeId != 0L)
                {
                    instrLast = instr;
                }
                if (instr != null)
                {
                    OnAddInstrument(instr);
                }
            }
            else
            {
                instr = (IInstrument)instrNames[instr.Name];
                if (mes != null)
                {
                    instr.UpdateByMessage(mes);
                }
                OnUpdateInstrument(instr);
            }
        }
        /// <summary>
        /// Get all instruments.
        /// </summary>
        /// <returns></returns>
        public List<InstrumentMessage> GetInstrumentMessages()
        {
            // Rebuilds an InstrumentMessage from each stored instrument, in table order.
            Object[] values = instrNames.GetValues();
            List<InstrumentMessage> res = new List<InstrumentMessage>();
            foreach (IInstrument instr in values)
            {
                res.Add(instr.CreateInstrumentMessage());
            }
            return res;
        }

        /// <summary>
        /// Get all instrument types.
        /// </summary>
        /// <returns></returns>
        public List<InstrumentTypeMessage> GetInstrumentTypeMessage()
        {
            Object[] values = instrTypes.GetValues();
            List<InstrumentTypeMessage> res = new List<InstrumentTypeMessage>();
            foreach (InstrumentType instr in values)
            {
                res.Add(instr.CreateInstrumentTypeMessage());
            }
            return res;
        }

        /// <summary>
        /// Get default instrument.
        /// </summary>
        public IInstrument FirstDefaultInstrument
        {
            get { return instrLast; }
        }

        /// <summary>
        /// Event handler for on instrument adding.
        /// </summary>
        public event OnAddInstrumentDelegate OnAddInstrumentEvent;
        /// <summary>
        /// Call event handler if instrument was added\updated.
        /// </summary>
        /// <param name="instr">Instrument object</param>
        protected void OnAddInstrument(IInstrument instr)
        {
            if (OnAddInstrumentEvent != null)
            {
                OnAddInstrumentEvent(this, instr);
            }
        }
        /// <summary>
        /// Event handler for instrument updating.
        /// </summary>
        public event OnAddInstrumentDelegate OnUpdateInstrumentEvent;
        /// <summary>
        /// Call event handler if instrument was updated.
        /// </summary>
        /// <param name="instr">Instrument object</param>
        protected void OnUpdateInstrument(IInstrument instr)
        {
            if (OnUpdateInstrumentEvent != null)
            {
                OnUpdateInstrumentEvent(this, instr);
            }
        }
        /// <summary>
        /// Update (Add or Replace) instrument type by InstrumentType object.
        /// </summary>
        /// <param name="type">InstrumentType object</param>
        public void addInstrType(InstrumentType type)
        {
            // Adds or replaces the type by TypeId.
            instrTypes[type.TypeId] = type;
        }

        /// <summary>
        /// Get instrument type by name.
        /// </summary>
        /// <param name="name">Instrument type name</param>
        /// <returns>InstrumentType object or null</returns>
        public InstrumentType getInstrumentTypeByName(string name)
        {
            Object[] values = instrTypes.GetValues();
            foreach (InstrumentType type in values)
            {
                if (type.Name == name)
                {
                    return type;
                }
            }
            return null;
        }
        /// <summary>
        /// Update (Add or Replace) instrument type by InstrumentTypeSettings object.
        /// </summary>
        /// <param name="type">InstrumentTypeSettings object</param>
        public void addInstrTypesSettings(InstrumentTypeSettings type)
        {
            instrTypesSettings[type.Name] = type;
        }

        /// <summary>
        /// Update (Add or Replace) instrument type by InstrumentTypeMessage object.
        /// </summary>
        /// <param name="type">InstrumentTypeMessage object</param>
        public void addInstrumentType(InstrumentTypeMessage mess)
        {
            InstrumentType type = new InstrumentType(mess, this);
            addInstrType(type);
        }
        /// <summary>
        /// Get instrument settings by name.
        /// </summary>
        /// <param name="type">Instrument type name</param>
        /// <returns>InstrumentTypeSettings object or null</returns>
        public InstrumentTypeSettings getInstrumentSettingsTypeByName(string type)
        {
            if (instrTypesSettings.ContainsKey(type))
                return (InstrumentTypeSettings)instrTypesSettings[type];
            return null;
        }

        /// <summary>
        /// Get instrument type settings by symbol name.
        /// </summary>
        /// <param name="symbol">Symbol name.</param>
        /// <returns>InstrumentTypeSettings object or null</returns>
        public InstrumentTypeSettings getInstrumentSettingsTypeBySymbolName(string symbol)
        {
            string baseInstrumentTypeName = "";
            // Picks the base settings by symbol kind, checked in this order: future, option,
            // Forex, and anything else as stock. The name comes from the enum's ToString, so it
            // must match the names seeded in the constructor.
            if (IsFutureSymbol(symbol))
            {
                baseInstrumentTypeName = BaseInstrumentType.Futures.ToString();
            }
            else if (IsOptionSymbol(symbol))
            {
                baseInstrumentTypeName = BaseInstrumentType.Options.ToString();
            }
            else if (IsFX(symbol))
            {
                baseInstrumentTypeName = BaseInstrumentType.Forex.ToString();
            }
            else
            {
                baseInstrumentTypeName = BaseInstrumentType.Stocks.ToString();
            }
            return getInstrumentSettingsTypeByName(baseInstrumentTypeName);
        }
        /// <summary>
        /// Get instrument type by id.
        /// </summary>
        /// <param name="typeId">Instrument type id</param>
        /// <returns>InstrumentType object or null</returns>
        public InstrumentType getInstrumentTypeById(int typeId)
        {
            foreach (InstrumentType type in instrTypes.Values)
            {
                if (type.TypeId == typeId)
                {
                    return type;
                }
            }
            return null;
        }
        /// <summary>
        /// OnAddPropertyDelegate event handler.
        /// Call when some client property have recieved.
        /// </summary>
        public event AddPropertyDelegate OnAddPropertyEvent;

        protected void OnAddProperty(string name, object value)
        {
            if (OnAddPropertyEvent != null)
            {
                OnAddPropertyEvent(this, name, value);
            }
        }
        /// <summary>
        /// AddRuleDelegate event handler.
        /// Call when some rule have recieved.
        /// </summary>
        public event AddRuleDelegate OnAddRuleEvent;

        protected void OnAddRule(string name, object value)
        {
            if (OnAddRuleEvent != null)
            {
                OnAddRuleEvent(this, name, value);
            }
        }
        /// <summary>
        /// AddAllowedReport event handler.
        /// Call when some report key have recieved.
        /// </summary>
        public event AddAllowedReport OnAddAllowedReportEvent;

        protected void OnAddAllowedReport(AllowedReport allowedReport)
        {
            if (OnAddAllowedReportEvent != null)
            {
                OnAddAllowedReportEvent(this, allowedReport);
            }
        }
        /// <summary>
        /// Get hashtable with server properties.
        /// </summary>
        public Hashtable ServerProperties
        {
            get { return FServerProperties; }
        }
        /// <summary>
        /// Get by name server property.
        /// </summary>
        /// <param name="propName">property name</param>
        /// <returns></returns>
        public object GetServerProperty(string propName)
        {
            return FServerProperties[propName];
        }
        /// <summary>
        /// Reload resource from server into memory.
        /// </summary>
        /// <param name="rd">ResourceDescriptor (name, key and stream object)</param>
        public void ReloadResource(ResourceDescriptor rd)
        {
            // Checks and refreshes one server resource. A descriptor without a resource is always
            // fetched. One with a resource sends CHECK_OBJECT and is fetched again only when the
            // reply's key differs from the one it holds. Both requests read their reply from the
            // table they sent once SendMessageToVendor returns. Without an order stream no key
            // comes back, so a held resource is kept and a missing one is set to null.
            bool reload = false;
            if (rd.Resource == null)
            {
                reload = true;
            }
            else
            {
                Hashtable recieved = new Hashtable();
                recieved["msgId"] = "CHECK_OBJECT";
                recieved["resource"] = rd.Name;
                SendMessageToVendor(recieved);
                string key = (string)recieved["key"];
                reload = key != null ? (key != rd.Key) : false;
            }
            if (reload)
            {
                Hashtable recieved = new Hashtable();
                recieved["msgId"] = "GET_OBJECT";
                recieved["resource"] = rd.Name;
                SendMessageToVendor(recieved);
                rd.Key = (string)recieved["key"];
                rd.Resource = (System.IO.MemoryStream)recieved["object"];
                rd.WasReloaded = true;
            }
            else
                rd.WasReloaded = false;
        }

        /// <summary>
        /// Update (Add or Replace) by PropertyMessage object.
        /// </summary>
        /// <param name="propMsg">PropertyMessage object</param>
        protected void UpdateProperty(PropertyMessage propMsg)
        {
            // Handles one server property by name. "_REPORTKEY_" names register a report whose
            // numeric id is the value; a non-numeric value throws. "finishblocktransfer" sets
            // Loaded. "serverTimeZone", "baseCurrency", "COMMISSIONS", "login" and "pin" set their
            // fields. A fixed set of names is stored as text in ServerProperties.
            if (propMsg.Name.StartsWith("_REPORTKEY_"))
            {
                AllowedReport report = new AllowedReport(propMsg.Name, int.Parse(propMsg.Value), this);
                FAllowedReports[propMsg.Name] = report;
                FAllowedReportsId[int.Parse(propMsg.Value)] = propMsg.Name;
                OnAddAllowedReport(report);
            }
            else if (propMsg.Name == "finishblocktransfer")
            {
                Loaded = true;
            }
            else if (propMsg.Name == "serverTimeZone")
            {
                int p = int.Parse(propMsg.Value);
                FOrderServerTimeZone = p;
            }
            else if (propMsg.Name == "baseCurrency")
            {
                FBaseCurrency = propMsg.Value;
            }
            else if (propMsg.Name == "COMMISSIONS")
            {
                CommisionPlan.Commissions = propMsg.Value;
            }
            else if (propMsg.Name == "login")
            {
                FLogin = propMsg.Value;
            }
            else if (propMsg.Name == "pin")
            {
                FPin = propMsg.Value;
            }
            else if (propMsg.Name == "info.message" || propMsg.Name == "autobroker.suspended" || propMsg.Name == "quotes.skipQuotes" || propMsg.Name == "defaultBroker" || propMsg.Name == "options.useOptionsPerDay" || propMsg.Name == "infoMessage" || propMsg.Name == "info.message.color" || propMsg.Name == "useOpenPriceInMargin")
            {
                FServerProperties[propMsg.Name] = propMsg.Value;
            }
            // RULE values read "name=value", split at the first '='; a bare name means value "1".
            // So "FUNCTION_SLTP=0" stores FUNCTION_SLTP with "0", and "FUNCTION_SLTP" stores it
            // with "1".
            if (propMsg.Name == "RULE")
            {
                //Distinguish between RULE:name=1 and RULE:name=0
                string res = "1";
                string name = propMsg.Value;
                int index = propMsg.Value.IndexOf("=");
                if (index > -1)
                {
                    res = propMsg.Value.Substring(index + 1, propMsg.Value.Length - index - 1);
                    name = propMsg.Value.Substring(0, index);
                }
                RuleSet.addRule(name, res, true);

                OnAddRule(name, res);
            }
            // Every property except report keys and RULE also goes to OnAddProperty, including
            // those handled above.
            if (!propMsg.Name.StartsWith("_REPORTKEY_") && propMsg.Name != "RULE")
            {
                OnAddProperty(propMsg.Name, propMsg.Value);
            }
        }
        /// <summary>
        /// OnLoadDelegate event handler.
        /// Call after all server properties have come.
        /// </summary>
        public event System.EventHandler OnLoad;

        public void Syncronizer()
        {
            // Recalculates balances, which is skipped if a message holds the lock. It then keeps
            // the request sound playing while any open dialog is not closed, and stops it
            // otherwise. An exception while scanning the dialogs leaves the flag as found so far.
            InvokeRecalculateBalances();
            bool goldfish = false;
            try
            {
                foreach (BrokerDialogEntry e in FOpenRequests.Values)
                {
                    if (!e.Closed)
                    {
                        goldfish = true;
                        break;
                    }
                }
            }
            catch (Exception)
            { }
            if (goldfish)
                Utils.PlayRequestSound(true);
            else
                Utils.StopPlayRequestSound();
        }
        protected void OnLoadCache()
        {
            if (OnLoad != null)
            {
                OnLoad(this, EventArgs.Empty);
            }
        }

        private bool loaded = false;
        /// <summary>
        /// Get or set loaded state.
        /// </summary>
        public bool Loaded
        {
            get { return loaded; }
            // OnLoad fires only on the change from false to true, and before the field changes, so
            // handlers still read Loaded as false. Setting it back to false lets a later true fire
            // the event again.
            set
            {
                if (!loaded)
                {
                    if (value)
                        OnLoadCache();
                }
                loaded = value;
            }
        }

        /// <summary>
        /// Get orders executor object.
        /// </summary>
        public OrderExecutor OrderExecutor
        {
            get { return FOrderExecutor; }
        }

        /// <summary>
        /// Get routes list.
        /// </summary>
        public ArrayList RoutesCollection
        {
            get
            {
                ArrayList ret = new ArrayList();
                foreach (Route route in routes.Values)
                {
                    ret.Add(route);
                }
                return ret;
            }
        }

        /// <summary>
        /// Get routes array.
        /// </summary>
        public string[] RoutesArray
        {
            get
            {
                ArrayList ret = new ArrayList();
                foreach (Route route in routes.Values)
                {
                    ret.Add(route.Name);
                }
                return (string[])ret.ToArray(typeof(string));
            }
        }

        public string[] getRoutesNames()
        {
            // The same names as RoutesArray, in table order.
            string[] result = new string[routes.Count];
            int i = 0;
            foreach (Route r in routes.Values)
            {
                result[i++] = r.Name;
            }
            return result;
        }

        private void ResetRoutes()
        {
            routes.Clear();
            addRouteDefault("DEFAULT");
        }

        private void addRouteDefault(String name)
        {
            // Default route flags: day, GTC, single-stop and market orders are allowed, with no
            // exchanges. Every other flag keeps the Route default.
            Route route = new Route();
            route.AllowDay = true;
            route.AllowGTC = true;
            route.AllowSingleStop = true;
            route.AllowMarket = true;
            route.Exchanges = "";
            route.Name = name;
            routes[name] = route;
        }

        public event OnAddRouteDelegate OnAddRouteEvent;
        /// <summary>
        /// Call event handler if route was added\updated.
        /// </summary>
        /// <param name="route">Route object</param>
        protected void OnAddRoute(Route route)
        {
            if (OnAddRouteEvent != null)
            {
                OnAddRouteEvent(this, route);
            }
        }
        public void addRoute(RouteMessage message)
        {
            // The first route from the server removes the DEFAULT placeholder, and routes with the
            // same name replace each other. NeedShowRoute becomes true only once more than one
            // route remains.
            if (routes.ContainsKey("DEFAULT"))
            {
                routes.Remove("DEFAULT");
            }
            Route r = new Route(message);
            routes[Convert.ToString(message.Name)] = r;
            NeedShowRoute = routes.Count > 1;
            OnAddRoute(r);
        }
        public Route getRouteByName(string name)
        {
            // Null or unknown names give null instead of throwing.
            if (name == null || !routes.ContainsKey(name))
            {
                return null;
            }
            return ((Route)routes[name]);
        }

        public List<RouteMessage> GetRouteMessages(string[] routeNames)
        {
            List<RouteMessage> res = new List<RouteMessage>();
            // Names with no route are skipped, so the result can be shorter than routeNames.
            foreach (String name in routeNames)
            {
                Route route = getRouteByName(name);
                if (route != null)
                {
                    res.Add(CreateRouteMessage(route));
                }
            }
            return res;
        }

        public RouteMessage CreateRouteMessage(Route route)
        {
            // Copies each permission flag plus the name and exchanges; the route's
            // AllowOptionsFutures maps to the message's AllowOptionFutures.
            RouteMessage res = new RouteMessage();
            res.AllowConditional = route.AllowConditional;
            res.AllowCoveredCalls = route.AllowCoveredCalls;
            res.AllowDay = route.AllowDay;
            res.AllowDayNB = route.AllowDayNB;
            res.AllowDayPlus = route.AllowDayPlus;
            res.AllowDiscReserve = route.AllowDiscReserve;
            res.AllowDiscretionary = route.AllowDiscretionary;
            res.AllowGTC = route.AllowGTC;
            res.AllowGTX = route.AllowGTX;
            res.AllowIOC = route.AllowIOC;
            res.AllowLOC = route.AllowLOC;
            res.AllowLOO = route.AllowLOO;
            res.AllowMarket = route.AllowMarket;
            res.AllowMOC = route.AllowMOC;
            res.AllowMOO = route.AllowMOO;
            res.AllowOptionFutures = route.AllowOptionsFutures;
            res.AllowPegged = route.AllowPegged;
            res.AllowPref = route.AllowPref;
            res.AllowReplace = route.AllowReplace;
            res.AllowReserve = route.AllowReserve;
            res.AllowStop = route.AllowStop;
            res.AllowStopLimit = route.AllowStopLimit;
            res.AllowTimeTriggered = route.AllowTimeTriggered;
            res.AllowTrailingStop = route.AllowTrailingStop;
            res.AllowTTO = route.AllowTTO;
            res.AllowVWAP = route.AllowVWAP;
            res.Name = route.Name;
            res.Exchanges = route.Exchanges;
            return res;
        }
        public string GetUserPin(string user)
        {
            return user;
        }


        protected bool CompareSymbols(string symbol, IInstrument instr)
        {
            // A null symbol matches any instrument; a non-null symbol with a null instrument
            // throws.
            if (symbol == null)
            {
                return true;
            }
            if (instr == null)
            {
                throw new Exception("DataCache.CompareSymbols() Instrument can not be null! ");
            }
            return symbol == instr.Name;
        }
        protected bool CompareAccounts(string accountId, Account acc)
        {
            // A null account id matches any account; otherwise AccountId must be equal.
            if (accountId == null)
            {
                return true;
            }
            if (acc == null)
            {
                throw new Exception("DataCache.CompareAccounts() Instrument can not be null! ");
            }
            return accountId == acc.AccountId;
        }
        protected bool CompareOperation(int oper, int posOper)
        {
            // -1 matches any operation.
            if (oper == -1)
            {
                return true;
            }
            return oper == posOper;
        }
        /// <summary>
        /// Get opened orders by ids.
        /// </summary>
        /// <param name="ids">Order IDs</param>
        /// <returns></returns>
        public ArrayList GetClosableOrders(System.Collections.Generic.List<string> ids)
        {
            // Builds a close-request table for each order whose Id is in ids: account, symbol,
            // quantity, number as posId, side, a timeOut of 50000, and a price. The price is the
            // Bid for side 10000, the Ask for 10001, and 0.0 for other sides or when there is no
            // quote.
            ArrayList res = new ArrayList();
            Hashtable pTable;
            foreach (Order o in orders.Values)
            {
                if (ids.Contains(o.Id))
                {
                    pTable = new Hashtable();
                    pTable["account"] = o.Account;
                    pTable["symbol"] = o.Instrument.Name;
                    pTable["lQuantity"] = (double)o.Amount;
                    pTable["posId"] = o.OrderNumber;
                    pTable["lBuySell"] = o.BuySell;
                    pTable["timeOut"] = 50000;
                    pTable["price"] = 0.0;
                    if (o.Instrument.LastQuote != null)
                    {
                        if (o.BuySell == 10000)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Bid;
                        }
                        else if (o.BuySell == 10001)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Ask;
                        }
                    }
                    res.Add(pTable);
                }
            }
            return res;
        }

        /// <summary>
        /// Get opened positions by ids.
        /// </summary>
        /// <param name="ids">Order IDs</param>
        /// <returns></returns>
        public ArrayList GetClosablePositions(System.Collections.Generic.List<string> ids)
        {
            ArrayList res = new ArrayList();
            foreach (Position o in positions.Values)
            {
                if (ids.Contains(o.Id))
                {
                    Hashtable pTable = new Hashtable();
                    pTable["account"] = o.Account;
                    pTable["symbol"] = o.Instrument.Name;
                    pTable["lQuantity"] = (double)o.Amount;
                    pTable["posId"] = o.OrderNumber;
                    pTable["lBuySell"] = o.BuySell;
                    pTable["timeOut"] = 50000;
                    pTable["price"] = 0.0;
                    if (o.Instrument.LastQuote != null)
                    {
                        if (o.BuySell == 10000)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Bid;
                        }
                        else if (o.BuySell == 10001)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Ask;
                        }
                    }
                    // The time in force is the first one the position's route allows among
                    // T_DAILY, T_OPEN_POSITIONS and T_GTC. With no route, or none of them allowed,
                    // lTif is left out.
                    Route r = getRouteByName(o.Route);
                    if (r != null)
                    {
                        if (r.IsAllowableTif(Order.T_DAILY))
                            pTable["lTif"] = Order.T_DAILY;
                        else if (r.IsAllowableTif(Order.T_OPEN_POSITIONS))
                            pTable["lTif"] = Order.T_OPEN_POSITIONS;
                        else if (r.IsAllowableTif(Order.T_GTC))
                            pTable["lTif"] = Order.T_GTC;
                    }
                    res.Add(pTable);
                }
            }
            return res;
        }
        /// <summary>
        /// Get PositionClose message hashtable values.
        /// </summary>
        /// <param name="acc">Account object</param>
        /// <param name="symbol">Symbol name. If null selected also</param>
        /// <param name="operation">Operation to seleect</param>
        /// <returns>Array list with o objects</returns>
        public ArrayList GetClosablePositions(Account acc, string symbol, int operation)
        {
            // Builds the same table as GetClosablePositions(ids) for positions filtered by account
            // id, symbol and operation. Each filter is off when its argument is null or -1.
            ArrayList res = new ArrayList();
            foreach (Position o in positions.Values)
            {
                if (CompareAccounts(acc != null ? acc.AccountId : null, o.Account) && CompareSymbols(symbol, o.Instrument) && CompareOperation(operation, o.BuySell))
                {
                    Hashtable pTable = new Hashtable();
                    pTable["account"] = o.Account;
                    pTable["symbol"] = o.Instrument.Name;
                    pTable["lQuantity"] = (double)o.Amount;
                    pTable["posId"] = o.OrderNumber;
                    pTable["lBuySell"] = o.BuySell;
                    pTable["timeOut"] = 50000;
                    pTable["price"] = 0.0;
                    if (o.Instrument.LastQuote != null)
                    {
                        if (o.BuySell == 10000)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Bid;
                        }
                        else if (o.BuySell == 10001)
                        {
                            pTable["price"] = (double)o.Instrument.LastQuote.Ask;
                        }
                    }
                    Route r = getRouteByName(o.Route);
                    if (r != null)
                    {
                        if (r.IsAllowableTif(Order.T_DAILY))
                            pTable["lTif"] = Order.T_DAILY;
                        else if (r.IsAllowableTif(Order.T_OPEN_POSITIONS))
                            pTable["lTif"] = Order.T_OPEN_POSITIONS;
                        else if (r.IsAllowableTif(Order.T_GTC))
                            pTable["lTif"] = Order.T_GTC;
                    }
                    res.Add(pTable);
                }
            }
            return res;
        }

        /// <summary>
        /// Get PositionClose message hashtable values.
        /// </summary>
        /// <param name="acc">Account object. If null selected also</param>
        /// <param name="symbol">Symbol name. If null selected also</param>
        /// <returns>Array list with o objects</returns>
        public ArrayList GetClosablePositions(Account acc, string symbol)
        {
            // Three filtered passes, one per operation code, so each position appears once under
            // its own code, and positions with any other code are not returned.
            ArrayList res = GetClosablePositions(acc, symbol, Position.T_OPEN_POS_BUY);
            res.AddRange(GetClosablePositions(acc, symbol, Position.T_OPEN_POS_SELL));
            res.AddRange(GetClosablePositions(acc, symbol, Position.T_OPEN_POS_MARKET));
            return res;
        }
        /// <summary>
        /// Get PositionClose message hashtable values.
        /// </summary>
        /// <param name="id">Position ID to close</param>
        /// <returns></returns>
        public Hashtable GetPositionForClose(string id, double lotsToClose, double price, double slippage)
        {
            // Builds a close request for one position with the caller's lot count and price. An
            // unknown id gives null.
            Position pos = getPositionById(id);
            if (pos != null)
            {
                Hashtable pTable = new Hashtable();
                pTable["account"] = pos.Account;
                pTable["posId"] = pos.OrderNumber;
                pTable["symbol"] = pos.Instrument.Name;
                pTable["lQuantity"] = (float)lotsToClose;
                pTable["lBuySell"] = pos.BuySell;
                pTable["timeOut"] = 50000;
                pTable["price"] = price;
                pTable["manualDate"] = 0;
                Route r = getRouteByName(pos.Route);
                if (r != null)
                {
                    if (r.IsAllowableTif(Order.T_DAILY))
                        pTable["lTif"] = Order.T_DAILY;
                    else if (r.IsAllowableTif(Order.T_OPEN_POSITIONS))
                        pTable["lTif"] = Order.T_OPEN_POSITIONS;
                    else if (r.IsAllowableTif(Order.T_GTC))
                        pTable["lTif"] = Order.T_GTC;
                }
                return pTable;
            }
            return null;
        }
        /// <summary>
        /// Get last news from news list.
        /// </summary>
        public News LatestNews
        {
            get { return FLastNews; }
        }
        /// <summary>
        /// Get max news count in list.
        /// </summary>
        public int MaxNewsCount
        {
            get { return FMaxNewsCount; }
            set
            {
                // Lowering the limit trims the oldest news at once and announces the removals.
                FMaxNewsCount = value;
                System.Collections.Generic.List<News> remNews = RemoveAdditionalNews();
                if (remNews.Count > 0)
                    OnRemoveNews(remNews.ToArray());
            }
        }

        private System.Collections.Generic.List<News> RemoveAdditionalNews()
        {
            System.Collections.Generic.List<News> result = new System.Collections.Generic.List<News>();
            // Runs only once the queue has grown past FMaxNewsCount. It then dequeues the oldest
            // ids first, removes their news from FNewsList and returns them. Ids whose news is
            // already gone are dequeued without being returned.
            if (newsQueue.Count > FMaxNewsCount)
            {
                while (newsQueue.Count >= FMaxNewsCount)
                {
                    string key = (string)newsQueue.Dequeue();
                    News n = (News)FNewsList[key];
                    if (n != null)
                    {
                        FNewsList.Remove(key);
                        result.Add(n);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Update (Add or replace) news by News object.
        /// </summary>
        /// <param name="nMess">News object</param>
        public void updateNews(News nMess)
        {
            bool wasCreated = false;
            // A news item is added only when its id is empty or unknown; one with a known id is
            // neither stored nor announced again here. A new item becomes LatestNews, is queued
            // for trimming and raises OnAddNews, and then trimming runs.
            News news = (nMess.NewsId != null && nMess.NewsId != "") ? GetNewsById(nMess.NewsId) : null;
            if (news == null)
            {
                news = nMess;
                FLastNews = news;
                FNewsList[news.NewsId] = news;
                newsQueue.Enqueue(news.NewsId);
                if (nMess.NewsId == null || nMess.NewsId == "")
                {
                    nMess.NewsId = news.NewsId;
                }
                wasCreated = true;
            }
            if (wasCreated)
                OnAddNews(news);

            System.Collections.Generic.List<News> remNews = RemoveAdditionalNews();
            if (remNews.Count > 0)
                OnRemoveNews(remNews.ToArray());
        }

        /// <summary>
        /// Update (Add or replace) news by NewsMessage.
        /// </summary>
        /// <param name="nMess">News Message</param>
        public void updateNews(NewsMessage nMess)
        {
            bool wasCreated = false;
            // Works like the News overload, but builds the News from the message and refreshes
            // existing items from it through UpdateNews. When the message carried no id, the new
            // item's id is written back into the message.
            News news = (nMess.NewsId != null && nMess.NewsId != "") ? GetNewsById(nMess.NewsId) : null;
            if (news == null)
            {
                news = new News(nMess, this);
                FLastNews = news;
                FNewsList[news.NewsId] = news;
                newsQueue.Enqueue(news.NewsId);
                if (nMess.NewsId == null || nMess.NewsId == "")
                {
                    nMess.NewsId = news.NewsId;
                }
                wasCreated = true;
            }
            news.UpdateNews(nMess);
            if (wasCreated)
                OnAddNews(news);
            System.Collections.Generic.List<News> remNews = RemoveAdditionalNews();
            if (remNews.Count > 0)
                OnRemoveNews(remNews.ToArray());
        }
        /// <summary>
        /// OnAddNewsDelegate event handler.
        /// </summary>
        public event OnAddNewsDelegate OnNewsAddEvent;
        /// <summary>
        /// OnRemoveNewsDelegate event handler.
        /// </summary>
        public event OnRemoveNewsDelegate OnNewsRemoveEvent;

        protected void OnAddNews(News news)
        {
            if (OnNewsAddEvent != null)
            {
                OnNewsAddEvent(this, news);
            }
        }
        protected void OnRemoveNews(News[] news)
        {
            if (OnNewsRemoveEvent != null)
            {
                OnNewsRemoveEvent(this, news);
            }
        }
        /// <summary>
        /// Get news list.
        /// </summary>
        public ArrayList NewsList
        {
            get
            {
                ArrayList result = new ArrayList();
                result.AddRange(FNewsList.Values);
                result.Sort();
                return result;
            }
        }

        /// <summary>
        /// Get news by id.
        /// </summary>
        /// <param name="id">News Id</param>
        /// <returns></returns>
        public News GetNewsById(string id)
        {
            // A null id gives null, since a Hashtable lookup with a null key would throw.
            if (id == null)
                return null;
            return (News)FNewsList[id];
        }
        /// <summary>
        /// Check is it SLTP or not.
        /// </summary>
        /// <param name="order">Order to check</param>
        /// <returns>true or false</returns>
        public bool IsSLTP(Order order)
        {
            // An order counts as stop-loss or take-profit when it is inactive, or when its BindTo
            // names an existing position.
            return !order.Active || (order.BindTo != null && getPositionById(order.BindTo) != null);
        }
        /// <summary>
        /// Check for deletion of the SLTP
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool CheckOrderParent(Order order)
        {
            return CheckOrderParent(order, false);
        }
        public bool CheckOrderParent(Order order, bool checkPosAlso)
        {
            // Returns false when the order is linked as its parent's SLOrder or TPOrder, and true
            // otherwise, including when no parent is found. The parent is searched among orders,
            // and among positions only with checkPosAlso.
            Order parentOrder = getOrderById(order.BindTo);
            if (parentOrder == null)
            {
                if (checkPosAlso)
                    parentOrder = getPositionById(order.BindTo);
            }
            if (parentOrder != null)
            {
                if (parentOrder.SLOrder != null && parentOrder.SLOrder.OrderNumber == order.OrderNumber)
                    return false;
                if (parentOrder.TPOrder != null && parentOrder.TPOrder.OrderNumber == order.OrderNumber)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Get order by id (ordernumber)
        /// </summary>
        /// <returns></returns>
        public Order GetOrderByNumber(string id)
        {
            // Tries the table key first, then scans for a matching OrderNumber, which also finds
            // orders stored under a token.
            Order o = getOrderById(id);
            if (o == null)
            {
                ArrayList list = OrdersList;
                foreach (Order oi in list)
                {
                    if (oi.OrderNumber == id)
                        return oi;
                }
                return null;
            }
            return o;
        }

        /// <summary>
        /// Get order by id (tokenId).
        /// </summary>
        /// <returns></returns>
        public Order getOrderById(string id)
        {
            return (Order)orders[id];
        }
        /// <summary>
        /// GetOrdersByAccount orders by array of account ids.
        /// </summary>
        /// <param name="accountIds">AccountId's that identify account</param>
        /// <returns></returns>
        public System.Collections.Generic.List<OpenOrderMessage> GetOrdersByAccount(string[] accountIds)
        {
            // Account ids are resolved through GetAccountById, and orders are matched by reference
            // to the resolved accounts. Ids that do not resolve are dropped; with none left, the
            // result is empty.
            System.Collections.Generic.List<Account> accounts = new System.Collections.Generic.List<Account>();
            foreach (string id in accountIds)
            {
                Account acc = GetAccountById(id);
                if (acc != null) accounts.Add(acc);
            }

            System.Collections.Generic.List<OpenOrderMessage> res = new System.Collections.Generic.List<OpenOrderMessage>();
            if (accounts.Count > 0)
            {
                ArrayList values = OrdersList;
                foreach (Order o in values)
                {
                    foreach (Account account in accounts)
                    {
                        if (o.Account == account)
                        {
                            res.Add(CreateOpenOrderMessage(o));
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Get orders by account and symbol.
        /// </summary>
        /// <param name="accountIds">Account ID's that identify accounts</param>
        /// <param name="symbols">Symbol names</param>
        /// <returns></returns>
        public System.Collections.Generic.List<OpenOrderMessage> GetOrdersByAccountAndSymbol(string[] accountIds, string[] symbols)
        {
            System.Collections.Generic.List<OpenOrderMessage> tempRes = GetOrdersByAccount(accountIds);
            System.Collections.Generic.List<OpenOrderMessage> res = new System.Collections.Generic.List<OpenOrderMessage>();

            // An empty symbols array gives an empty result, not all orders.
            if (symbols.Length > 0)
            {
                foreach (OpenOrderMessage om in tempRes)
                {
                    foreach (string symbol in symbols)
                    {
                        if (om.Symbol == symbol)
                        {
                            res.Add(om);
                            break;
                        }
                    }
                }
            }
            return res;
        }
        private OpenOrderMessage CreateOpenOrderMessage(Order order)
        {
            OpenOrderMessage res = new OpenOrderMessage();

            // order.Account must be set; an order without an account makes this throw.
            res.Account = order.Account.AcctNumber;
            res.Acknowledged = order.Acknowledged;
            res.BuySell = order.BuySell;
            res.Capacity = (int)order.Capacity;
            res.CurrentEvent = order.CurrentEvent;
            res.Date = order.Date;
            res.DiscPrice = order.DiscPrice;
            res.DisplayQuantity = order.DisplayQuantity;
            res.OrderNumber = order.OrderNumber;
            res.OrderType = order.OrderType;
            res.PrefMMID = order.PrefMMID;
            res.Price = order.Price;
            res.Quantity = order.Amount;
            res.RemoteID = order.RemoteID;
            res.Replaceable = order.Replaceable;
            res.Route = order.Route;
            res.SharesFilled = order.SharesFilled;
            res.EverageFilledPrice = order.EverageFilledPrice;
            res.StopLimit = order.StopLimit;
            res.Symbol = order.Symbol;
            res.Time = order.Time;
            res.UTCDateTime = order.UTCDateTime;
            res.TimeInForce = order.TimeInForce;
            res.Token = order.Token;
            res.TraderID = order.TraderID;
            res.VolumeType = order.VolumeType;
            res.Active = order.Active;
            res.Comment = order.Comment;
            return res;
        }

        protected void addOrder(OpenOrderMessage message)
        {
            // A token of "-1" means the order is keyed by OrderNumber. A known order is updated
            // from the message and announced again. A new inactive order is treated as a stop-loss
            // or take-profit child. It takes its parent order's time, is linked as SLOrder (stop)
            // or TPOrder (limit), is announced only through the parent, and is made
            // non-replaceable.
            if (message.Token == "-1")
            {
                if (orders.ContainsKey(message.OrderNumber))
                {
                    Order o = getOrderById(message.OrderNumber);
                    o.Amount = message.Quantity;
                    o.BindTo = message.BoundToOrderId;
                    o.TimeInForce = message.TimeInForce;
                    o.Price = message.Price;
                    o.OrderType = message.OrderType;
                    o.UTCDateTime = message.UTCDateTime;
                    o.Account = GetAccountByNumber(message.Account);
                    o.Comment = message.Comment;
                    o.SharesFilled = message.SharesFilled;
                    o.EverageFilledPrice = message.EverageFilledPrice;
                    o.OnUpdate();
                    OnAddOrder(o);
                }
                else
                {
                    DateTime dt = message.UTCDateTime;
                    Order o = new Order(this, FQuoteController, message.OrderNumber, message.Symbol, message.OrderType, message.Quantity, message.Price, message.BuySell, message.TimeInForce, message.BoundToOrderId, dt, message.Active, message.ExpYear, message.ExpMonth, message.ExpDay, message.PutCall, message.StrikePrice);
                    o.Comment = message.Comment;
                    o.SharesFilled = message.SharesFilled;
                    o.EverageFilledPrice = message.EverageFilledPrice;
                    o.Route = message.Route;
                    o.OrderGroupId = message.OrderGroupId;
                    o.Account = GetAccountByNumber(message.Account);
                    orders[message.OrderNumber] = o;
                    if (!o.Active)
                    {
                        // Only orders are searched for the parent here, so a child bound to a
                        // position is stored but not linked.
                        Order parent = getOrderById(o.BindTo);
                        if (parent != null)
                        {
                            o.UTCDateTime = parent.UTCDateTime;
                            if (o.OrderType == Order.T_STOP_ORDER)
                            {
                                parent.SLOrder = o;
                                OnAddSLOrder(parent);
                            }
                            else if (o.OrderType == Order.T_LIMIT_ORDER)
                            {
                                parent.TPOrder = o;
                                OnAddTPOrder(parent);
                            }
                        }
                        o.Replaceable = false;
                    }
                    else
                    {
                        //search for SLTP Order
                        foreach (Order temp in orders.Values)
                        {
                            // A new active order links the first stored inactive order bound to
                            // it, as SLOrder or TPOrder by type, and the search stops there. The
                            // order is then announced with OnAddOrder.
                            if (!temp.Active && temp.BindTo == o.OrderNumber)
                            {
                                if (temp.OrderType == Order.T_STOP_ORDER)
                                {
                                    o.SLOrder = temp;
                                }
                                else if (temp.OrderType == Order.T_LIMIT_ORDER)
                                {
                                    o.TPOrder = temp;
                                }
                                break;
                            }
                        }
                        o.Replaceable = true;
                        OnAddOrder(o);
                    }
                }
            }
            else
            {
                // Any other token is the key. An existing order is refreshed with InitByMessage
                // and a new one is built from the message; both are announced with OnAddOrder.
                Order o = null;
                if (orders.ContainsKey(message.Token))
                {
                    o = (Order)orders[message.Token];
                    o.InitByMessage(message);
                }
                else
                {
                    o = new Order(this, FQuoteController, message);
                    orders[message.Token] = o;
                }
                OnAddOrder(o);
            }
        }

        protected void removeOrder(RemoveOrderMessage message)
        {
            // Only removals outside a dialog (DialogId -1) act here. The order is removed by
            // token, disposed, announced and moved to history.
            if (message.DialogId == -1)
            {
                if (orders.ContainsKey(message.Token))
                {
                    Order o = (Order)orders[message.Token];
                    orders.Remove(message.Token);
                    o.Dispose();
                    OnRemoveOrder(o);
                    AddToHistory(o);
                }
            }
        }

        protected void removeOrder(OrderDialogMessage message)
        {
            // Removes an order and its children by OrderId. An inactive child is first unlinked
            // from its parent order or position, which is then refreshed. OnRemoveOrder is raised
            // before the table changes. The order's own stop-loss and take-profit are then removed
            // from orders and disposed without events of their own. Finally the order is disposed
            // and moved to history.
            if (orders.ContainsKey(message.OrderId))
            {
                Order o = getOrderById(message.OrderId);
                if (!o.Active)
                {
                    Order parent = null;
                    try
                    {
                        parent = getOrderById(o.BindTo);
                    }
                    catch (Exception)
                    {
                        parent = null;
                    }

                    if (parent == null)
                    {
                        try { parent = getPositionById(o.BindTo); }
                        catch (Exception) { parent = null; }
                    }

                    if (parent != null)
                    {
                        if (parent.SLOrder != null && parent.SLOrder.OrderNumber == o.OrderNumber)
                        {
                            parent.SLOrder = null;
                        }
                        else if (parent.TPOrder != null && parent.TPOrder.OrderNumber == o.OrderNumber)
                        {
                            parent.TPOrder = null;
                        }
                        parent.OnUpdate();
                    }
                }
                o.CloseTime = message.CloseTime;
                OnRemoveOrder(o);

                try
                {
                    if (o.SLOrder != null)
                    {
                        orders.Remove(o.SLOrder.OrderNumber);
                        o.SLOrder.Dispose();
                    }
                    if (o.TPOrder != null)
                    {
                        orders.Remove(o.TPOrder.OrderNumber);
                        o.TPOrder.Dispose();
                    }
                    orders.Remove(o.OrderNumber);
                    o.Dispose();
                    AddToHistory(o);
                }
                catch (Exception e)
                {
                    Utils.log("remove Order error" + e.Message);
                }
            }
        }

        protected void executeOrder(OrderExecuteMessage message)
        {
            // Execution by token: the order leaves the table before OnExecuteOrder, then it is
            // disposed, announced as removed and moved to history.
            if (orders.ContainsKey(message.Token))
            {
                Order o = (Order)orders[message.Token];
                orders.Remove(message.Token);
                OnExecuteOrder(o);
                o.Dispose();
                OnRemoveOrder(o);
                AddToHistory(o);
            }
        }

        protected void executeOrder(OrderDialogMessage message)
        {
            // Raises OnExecuteOrder while the order is still in the table, then removes it and its
            // children through removeOrder.
            if (orders.ContainsKey(message.OrderId))
            {
                Order o = getOrderById(message.OrderId);
                if (o != null)
                {
                    OnExecuteOrder(o);
                }
            }
            removeOrder(message);
        }

        /// <summary>
        /// Find orders by symbolName and accountNumber.
        /// </summary>
        /// <param name="symbol">Symbol name</param>
        /// <param name="accountNumber">Account number</param>
        /// <returns>Array list with orders</returns>
        public ArrayList FindOrdersBySymbolAccount(string symbol, string accountNumber)
        {
            // Active orders only, matched on symbol and account number.
            ArrayList res = new ArrayList();
            foreach (Order o in orders.Values)
            {
                if (o.Symbol == symbol && o.Account != null && o.Account.AcctNumber == accountNumber && o.Active)
                {
                    res.Add(o);
                }
            }
            return res;
        }

        protected void AddSLTP(OrderDialogMessage message)
        {
            // Sets a stop-loss or take-profit on the order or position named by BoundToOrderId. If
            // the message's order id is already stored, nothing changes. An existing child only
            // gets the new price. Otherwise a child is built that is inactive, opposite in side,
            // of amount 0 and daily, then stored under the message's order id and announced. Other
            // order types, or an unknown parent, are ignored.
            Order o = (Order)orders[message.BoundToOrderId];
            if (o == null)
            {
                o = (Order)positions[message.BoundToOrderId];
            }
            if (o != null)
            {
                if (!orders.ContainsKey(message.OrderId))
                {
                    if (message.OrderType == Order.T_STOP_ORDER)
                    {
                        if (o.SLOrder != null)
                        {
                            o.SLOrder.Price = message.Price;
                        }
                        else
                        {
                            Order so = new Order(this, FQuoteController);
                            so.OrderNumber = message.OrderId;
                            so.Price = message.Price;
                            so.Instrument = o.Instrument;
                            so.Amount = 0;
                            so.BindTo = o.OrderNumber;
                            so.Active = false;
                            so.Account = o.Account;
                            so.BuySell = (o.BuySell == Order.T_OPEN_POS_BUY ? Order.T_OPEN_POS_SELL : Order.T_OPEN_POS_BUY);
                            so.TimeInForce = Order.T_DAILY;
                            o.SLOrder = so;
                            orders[so.OrderNumber] = so;
                            so.Replaceable = false;
                            OnAddSLOrder(o);
                        }
                        o.OnUpdate();
                    }
                    else if (message.OrderType == Order.T_LIMIT_ORDER)
                    {
                        if (o.TPOrder != null)
                        {
                            o.TPOrder.Price = message.Price;
                        }
                        else
                        {
                            Order so = new Order(this, FQuoteController);
                            so.OrderNumber = message.OrderId;
                            so.Price = message.Price;
                            so.Instrument = o.Instrument;
                            so.Amount = 0;
                            so.BindTo = o.OrderNumber;
                            so.Active = false;
                            so.Account = o.Account;
                            so.BuySell = (o.BuySell == Order.T_OPEN_POS_BUY ? Order.T_OPEN_POS_SELL : Order.T_OPEN_POS_BUY);
                            so.TimeInForce = Order.T_DAILY;
                            o.TPOrder = so;
                            orders[so.OrderNumber] = so;
                            so.Replaceable = false;
                            OnAddTPOrder(o);
                        }
                        o.OnUpdate();
                    }
                }
            }
        }
        /// <summary>
        /// OnServerMessageDelegate event handler.
        /// </summary>
        public event StringHandler OnServerMessage;

        /// <summary>
        /// OnErrorMessageDelegate event handler.
        /// </summary>
        public event OnRefuseEventDelegate RefuseOpenOrderEvent;

        /// <summary>
        /// Call event handler if refuse open order message have recieved.
        /// </summary>
        /// <param name="msg">RefuseOrderCreateMessage object.</param>
        protected void OnRefuseOpenOrder(RefuseOrderCreateMessage msg)
        {
            // Refusals go to subscribers and also, as the text "comment\n(orderid =id)", to
            // OnServerMessage.
            if (RefuseOpenOrderEvent != null)
            {
                RefuseOpenOrderEvent(this, msg);
            }
            if (OnServerMessage != null)
            {
                OnServerMessage(msg.Comment + "\n(orderid =" + msg.OrderId + ")");
            }
        }

        /// <summary>
        /// OnAddOrderDelegate event handler.
        /// </summary>
        public event OnAddOrderDelegate RefuseCancelOrderEvent;

        /// <summary>
        /// Call event handler if refuse cancel order message have recieved.
        /// </summary>
        /// <param name="order">Order object.</param>
        protected void OnRefuseCancelOrder(Order order)
        {
            if (RefuseCancelOrderEvent != null)
            {
                RefuseCancelOrderEvent(this, order);
            }
        }

        protected void RefuseCancelOrder(RefuseOrderCancelMessage msg)
        {
            // The text goes to OnServerMessage even when the order is no longer known.
            Order o = getOrderById(msg.OrderId);
            if (o != null)
            {
                OnRefuseCancelOrder(o);
            }
            if (OnServerMessage != null)
            {
                OnServerMessage(msg.Comment + "\n(orderid =" + msg.OrderId + ")");
            }
        }

        /// <summary>
        /// OnRefuseEventDelegate event handler.
        /// </summary>
        public event OnAddOrderDelegate RefuseExecuteOrderEvent;

        /// <summary>
        /// Call event handler if refuse execute order message have recieved.
        /// </summary>
        /// <param name="order">Order object.</param>
        protected void OnRefuseExecuteOrder(Order order)
        {
            if (RefuseExecuteOrderEvent != null)
            {
                RefuseExecuteOrderEvent(this, order);
            }
        }

        protected void RefuseExecuteOrder(OrderDialogMessage msg)
        {
            // The refused order is looked up by OrderId, then as a position by BoundToOrderId.
            // Afterwards removeOrder drops the order stored under OrderId, if any.
            Order o = msg.OrderId != null ? getOrderById(msg.OrderId) : null;
            if (o == null)
            {
                o = msg.BoundToOrderId != null ? getPositionById(msg.BoundToOrderId) : null;
            }
            if (o != null)
            {
                OnRefuseExecuteOrder(o);
            }
            if (OnServerMessage != null)
            {
                OnServerMessage(msg.Comment + "\n(orderid =" + msg.OrderId + ")");
            }
            removeOrder(msg);
        }

        /// <summary>
        /// Event handler for AddOrderEvent.
        /// </summary>
        public event OnAddOrderDelegate AddOrderEvent;

        /// <summary>
        /// Call event handler if order added.
        /// </summary>
        /// <param name="order">Order object.</param>
        protected void OnAddOrder(Order order)
        {
            // Handlers run synchronously. When raised from newMessage, they run while
            // FRecalcSynchronizer is held, so balance recalculation is skipped until they return.
            if (AddOrderEvent != null)
            {
                AddOrderEvent(this, order);
            }
        }

        public event OnRemoveOrderDelegate ExecuteOrderEvent;

        protected void OnExecuteOrder(Order order)
        {
            if (ExecuteOrderEvent != null)
            {
                ExecuteOrderEvent(this, order);
            }
        }

        public event OnRemoveOrderDelegate RemoveOrderEvent;

        protected void OnRemoveOrder(Order order)
        {
            if (RemoveOrderEvent != null)
            {
                RemoveOrderEvent(this, order);
            }
        }

        public event OnAddOrderDelegate AddSLOrderEvent;

        protected void OnAddSLOrder(Order order)
        {
            if (AddSLOrderEvent != null)
            {
                AddSLOrderEvent(this, order);
            }
        }

        public event OnRemoveOrderDelegate RemoveSLOrderEvent;

        protected void OnRemoveSPOrder(Order order)
        {
            if (RemoveSLOrderEvent != null)
            {
                RemoveSLOrderEvent(this, order);
            }
        }

        public event OnAddOrderDelegate AddTPOrderEvent;

        protected void OnAddTPOrder(Order order)
        {
            if (AddTPOrderEvent != null)
            {
                AddTPOrderEvent(this, order);
            }
        }

        public event OnRemoveOrderDelegate RemoveTPOrderEvent;

        protected void OnRemoveTPOrder(Order order)
        {
            if (RemoveTPOrderEvent != null)
            {
                RemoveTPOrderEvent(this, order);
            }
        }
        /// <summary>
        /// Get position by id.
        /// </summary>
        /// <param name="key">Position Id.</param>
        /// <returns></returns>
        public Position getPositionById(string key)
        {
            return (Position)positions[key];
        }

        /// <summary>
        /// Event handler for AddPositionEvent.
        /// </summary>
        public event OnAddPositionDelegate AddPositionEvent;

        protected void OnAddPosition(Position pos)
        {
            if (AddPositionEvent != null)
            {
                AddPositionEvent(this, pos);
            }
        }

        /// <summary>
        /// Event handler for RemovePositionEvent.
        /// </summary>
        public event OnRemovePositionDelegate RemovePositionEvent;

        protected void OnRemovePosition(Position pos)
        {
            if (RemovePositionEvent != null)
            {
                RemovePositionEvent(this, pos);
            }
        }
        /// <summary>
        /// GetPositionsByAccount positions by array of account ids.
        /// </summary>
        /// <param name="accountIds">AccountId's that identify account</param>
        /// <returns></returns>
        public System.Collections.Generic.List<PositionMessage> GetPositionsByAccount(string[] accountIds)
        {
            // Uses the same account resolution and reference matching as GetOrdersByAccount, for
            // positions.
            System.Collections.Generic.List<Account> accounts = new System.Collections.Generic.List<Account>();
            foreach (string id in accountIds)
            {
                Account acc = GetAccountById(id);
                if (acc != null) accounts.Add(acc);
            }

            System.Collections.Generic.List<PositionMessage> res = new System.Collections.Generic.List<PositionMessage>();
            if (accounts.Count > 0)
            {
                ArrayList values = PositionsList;
                foreach (Position o in values)
                {
                    foreach (Account account in accounts)
                    {
                        if (o.Account == account)
                        {
                            res.Add(CreatePositionMessage(o));
                            break;
                        }
                    }
                }
            }
            return res;
        }

        private PositionMessage CreatePositionMessage(Position pos)
        {
            PositionMessage res = new PositionMessage();

            // The side comes from the sign of Amount: positive gives 10000, negative gives 10001,
            // and zero leaves the message default.
            res.Account = pos.Account.AcctNumber;
            res.CloseableShares = pos.CloseableShares;
            res.Amount = pos.Amount;
            res.OpenPrice = pos.Price;
            res.MMRPct = pos.MMRPct;
            res.MMRUsed = pos.MMRUsed;
            res.OvernightPosition = pos.OvernightPosition;
            res.OvernightPrice = pos.OvernightPrice;
            res.PendingBuyShares = pos.PendingBuyShares;
            res.PendingSellShares = pos.PendingSellShares;
            res.RealisedPNL = pos.RealizedPNL;
            res.Symbol = pos.Symbol;
            if (res.Amount > 0)
                res.OperationType = 10000;
            else if (res.Amount < 0)
                res.OperationType = 10001;
            res.Comment = pos.Comment;
            return res;
        }

        protected void removePosition(ClosePositionMessage message)
        {
            // Closes a position. The message's Symbol is overwritten with the position's, the
            // close price and time are stored, and a copy goes to history before the position
            // leaves the table. Its stop-loss and take-profit children are removed from orders,
            // announced and disposed. The position is then announced as removed and disposed.
            if (positions.ContainsKey(message.OpenOrderId))
            {
                Position pos = getPositionById(message.OpenOrderId);
                if (positions != null)
                {
                    message.Symbol = pos.Symbol;
                    pos.ClosePrice = message.ClosePrice;
                    pos.CloseTime = message.CloseTime;
                    AddToHistory(pos.Copy());
                    positions.Remove(message.OpenOrderId);
                    if (pos.SLOrder != null)
                    {
                        Order o = (Order)orders[pos.SLOrder.OrderNumber];
                        orders.Remove(pos.SLOrder.OrderNumber);
                        OnRemoveSPOrder(pos);
                        if (o != null)
                        {
                            o.Dispose();
                        }
                    }
                    if (pos.TPOrder != null)
                    {
                        Order o = (Order)orders[pos.TPOrder.OrderNumber];
                        orders.Remove(pos.TPOrder.OrderNumber);
                        OnRemoveTPOrder(pos);
                        if (o != null)
                        {
                            o.Dispose();
                        }
                    }
                    OnRemovePosition(pos);
                    pos.Dispose();
                }
            }
        }
        private void UpdatePosition(PositionMessage message)
        {
            // Creates or updates a position keyed by PositionId. A new one is built from the
            // message and bound to its account. An existing one is modified; if its amount then
            // falls below 1e-9 in size, it is removed along with its stop-loss and take-profit
            // children. In that case the method returns without raising OnAddPosition.
            DateTime dt = message.OpenTime;
            Position pos = (Position)positions[message.PositionId];
            if (pos == null)
            {
                positions[message.PositionId] = pos = new Position(this, FQuoteController, (string)message.PositionId, (string)message.Symbol, (float)message.Amount, (float)message.OpenPrice, (int)message.OperationType, dt, (string)message.CloseOrderId, (float)message.ClosePrice, message.CloseTime, message.ExpYear, message.ExpMonth, message.ExpDay, message.PutCall, message.StrikePrice);
                pos.Account = GetAccountByNumber(message.Account);
                pos.CloseableShares = message.CloseableShares;
                pos.Swaps = message.Swaps;
                pos.Commission = message.Commission;
                pos.Route = message.Route;
                pos.Comment = message.Comment;
                pos.OrderGroupId = message.OrderGroupId;
                pos.setLastPrice();
            }
            else
            {
                pos.ModifyPosition(message);
                pos.OnUpdate();
                if (Math.Abs(pos.Amount) < 1e-9f)
                {
                    positions.Remove(pos.OrderNumber);
                    OnRemovePosition(pos);
                    if (pos.SLOrder != null)
                    {
                        Order o = (Order)orders[pos.SLOrder.OrderNumber];
                        orders.Remove(pos.SLOrder.OrderNumber);
                        OnRemoveSPOrder(pos);
                        if (o != null)
                        {
                            o.Dispose();
                        }
                    }
                    if (pos.TPOrder != null)
                    {
                        Order o = (Order)orders[pos.TPOrder.OrderNumber];
                        orders.Remove(pos.TPOrder.OrderNumber);
                        OnRemoveTPOrder(pos);
                        if (o != null)
                        {
                            o.Dispose();
                        }
                    }
                    return;
                }
            }
            // A stop-loss id other than "-1" with a positive limit creates the child when the
            // position has none. The child is inactive, has the same amount and the opposite side,
            // is daily, is bound to the position and carries its open time. An id of "-1" unlinks
            // the child from the position. Take-profit is handled the same way below.
            if (message.StopLossOrderId != "-1")
            {
                if (pos.SLOrder == null && message.StopLossLimit > 0)
                {
                    Order so = new Order(this, FQuoteController);
                    so.OrderNumber = message.StopLossOrderId;
                    so.Price = message.StopLossLimit;
                    so.Instrument = pos.Instrument;
                    so.Amount = message.Amount;
                    so.BindTo = message.PositionId;
                    so.Active = false;
                    so.Account = GetAccountByNumber(message.Account);
                    so.TimeInForce = Order.T_DAILY;
                    so.BuySell = (pos.BuySell == Order.T_OPEN_POS_BUY ? Order.T_OPEN_POS_SELL : Order.T_OPEN_POS_BUY);
                    so.UTCDateTime = pos.UTCDateTime;
                    pos.SLOrder = so;
                    orders[so.OrderNumber] = so;
                    OnAddSLOrder(pos);
                }
            }
            else
            {
                pos.SLOrder = null;
            }
            if (message.TakeProfitOrderId != "-1")
            {
                if (pos.TPOrder == null && message.TakeProfitLimit > 0)
                {
                    Order so = new Order(this, FQuoteController);
                    so.OrderNumber = message.TakeProfitOrderId;
                    so.Price = message.TakeProfitLimit;
                    so.Instrument = pos.Instrument;
                    so.Amount = message.Amount;
                    so.BindTo = message.PositionId;
                    so.Active = false;
                    so.Account = GetAccountByNumber(message.Account);
                    so.TimeInForce = Order.T_DAILY;
                    so.BuySell = (pos.BuySell == Order.T_OPEN_POS_BUY ? Order.T_OPEN_POS_SELL : Order.T_OPEN_POS_BUY);
                    so.UTCDateTime = pos.UTCDateTime;
                    pos.TPOrder = so;
                    orders[so.OrderNumber] = so;
                    OnAddTPOrder(pos);
                }
            }
            else
            {
                pos.TPOrder = null;
            }
            OnAddPosition(pos);
        }
        protected void addPosition(PositionMessage message)
        {
            // Net positions are keyed "symbol:account", e.g. "ABC:1001". An amount below 1e-9 in
            // size closes the stored position: it is removed, disposed, moved to history and
            // announced. A non-zero amount updates it, or creates and announces a new one. A zero
            // amount for an unknown key does nothing.
            string key = (string)message.Symbol + ":" + (string)message.Account;
            Position pos = (Position)positions[key];
            if (pos != null)
            {
                if (Math.Abs(message.Amount) < 1e-9f)
                {
                    positions.Remove(key);
                    pos.Dispose();
                    AddToHistory(pos);
                    OnRemovePosition(pos);
                }
                else
                {
                    pos.populatePos(message);
                    pos.OnUpdate();
                }
            }
            else
            {
                if (Math.Abs(message.Amount) > 1e-9f)
                {
                    pos = new Position(this, FQuoteController, message);
                    positions[key] = pos;
                    OnAddPosition(pos);
                }
            }
        }
        /// <summary>
        /// OnAddOrderHistoryDelegate event handler.
        /// </summary>
        public event OnAddOrderHistoryDelegate AddOrderHistoryEvent;
        /// <summary>
        /// OnAddOrderHistoryDelegate event handler.
        /// </summary>
        protected void OnAddOrderHistory(OrderHistory orderHistory)
        {
            if (AddOrderHistoryEvent != null)
            {
                AddOrderHistoryEvent(this, orderHistory);
            }
        }
        /// <summary>
        /// OnUpdateOrderHistoryDelegate event handler.
        /// </summary>
        public event OnAddOrderHistoryDelegate UpdateOrderHistoryEvent;
        /// <summary>
        /// OnUpdateOrderHistoryDelegate event handler.
        /// </summary>
        protected void OnUpdateOrderHistory(OrderHistory orderHistory)
        {
            if (UpdateOrderHistoryEvent != null)
            {
                UpdateOrderHistoryEvent(this, orderHistory);
            }
        }
        /// <summary>
        /// OnRemoveOrderHistoryDelegate event handler.
        /// </summary>
        public event OnAddOrderHistoryDelegate RemoveOrderHistoryEvent;
        /// <summary>
        /// OnRemoveOrderHistoryDelegate event handler.
        /// </summary>
        protected void OnRemoveOrderHistory(OrderHistory orderHistory)
        {
            if (RemoveOrderHistoryEvent != null)
            {
                RemoveOrderHistoryEvent(this, orderHistory);
            }
        }
        /// <summary>
        /// Get order history collection.
        /// </summary>
        public ArrayList OrderHistoryBook
        {
            get
            {
                // A copy of all order-history entries, "Live" entries and their copies alike.
                ArrayList ret = new ArrayList();
                ret.AddRange(orderHistories.Values);
                return ret;
            }
        }

        /// <summary>
        /// GetOrderHistories orders by array of account ids.
        /// </summary>
        /// <param name="accIds">Account IDs identify account</param>
        public System.Collections.Generic.List<OrderHistoryMessage> GetOrderHistories(string[] accIds)
        {
            // Uses the same account resolution and reference matching as GetOrdersByAccount.
            System.Collections.Generic.List<OrderHistoryMessage> result = new System.Collections.Generic.List<OrderHistoryMessage>();
            System.Collections.Generic.List<Account> accounts = new System.Collections.Generic.List<Account>();
            foreach (string id in accIds)
            {
                Account acc = GetAccountById(id);
                if (acc != null) accounts.Add(acc);
            }

            if (accounts.Count > 0)
            {
                ArrayList values = OrderHistoryBook;
                foreach (OrderHistory o in values)
                {
                    foreach (Account account in accounts)
                    {
                        if (o.Account == account)
                        {
                            result.Add(GetOrderHistoryMessage(o));
                            break;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Get OrderHistoryMessage object from specifyed order object.
        /// </summary>
        /// <param name="orderHistory">OrderHistory object</param>
        public OrderHistoryMessage GetOrderHistoryMessage(OrderHistory orderHistory)
        {
            // Any exception, such as a missing account or instrument, gives null instead of a
            // partial message. GetOrderHistories adds such nulls to its result as they are.
            OrderHistoryMessage res = new OrderHistoryMessage();
            try
            {
                res.Account = orderHistory.Account.AcctNumber;
                res.BuySell = orderHistory.BuySell;
                res.Capacity = orderHistory.Capacity;
                res.Date = orderHistory.Date;
                res.DiscPrice = orderHistory.DiscPrice;
                res.DisplayQuantity = orderHistory.DisplayQuantity;
                res.Event = orderHistory.Event;
                res.Message = orderHistory.Message;
                res.OrderNumber = orderHistory.OrderNumber;
                res.OrderType = orderHistory.OrderType;
                res.PrefMMID = orderHistory.PrefMMID;
                res.Price = orderHistory.Price;
                res.Quantity = orderHistory.Quantity;
                res.Route = orderHistory.Route;
                res.RemoteId = orderHistory.RemoteId;
                res.StopLimit = (float)orderHistory.StopLimit;
                res.Symbol = orderHistory.Instrument.Name;
                res.Time = orderHistory.Time;
                res.UTCDateTime = orderHistory.UTCDateTime;
                res.TimeInForce = orderHistory.TimeInForce;
                res.TraderId = orderHistory.TraderId;
                res.Token = orderHistory.Token;
                res.VolumeType = orderHistory.VolumeType;
                return res;
            }
            catch (Exception) { return null; }
        }

        private void UpdateOrderHistory(OrderHistoryMessage message)
        {
            // The "Live" entry for a token is taken out and refilled. On success it is stored
            // under its message-derived key, and a copy is stored under the copy's key and linked
            // from it; the entry is announced as updated and the copy as added. If refilling
            // fails, the entry stays removed and is announced as removed. Without a live entry,
            // the entry under the message key is refilled, or a new one is added when filling
            // succeeds.
            string key = OrderHistory.GetKey(message.Token, "Live");
            if (orderHistories.ContainsKey(key))
            {
                OrderHistory o = (OrderHistory)orderHistories[key];
                orderHistories.Remove(key);
                if (o.FillOrderHistory(this, message))
                {
                    key = OrderHistory.GetKey(message);
                    orderHistories[key] = o;
                    OrderHistory h = o.GetCopy();
                    o.LinkToCopy = h;
                    orderHistories[h.Key] = h;
                    OnUpdateOrderHistory(o);
                    OnAddOrderHistory(h);
                }
                else
                {
                    o.LinkToCopy = null;
                    OnRemoveOrderHistory(o);
                }
            }
            else
            {
                key = OrderHistory.GetKey(message);
                if (orderHistories.ContainsKey(key))
                {
                    OrderHistory h = (OrderHistory)orderHistories[key];
                    if (h.FillOrderHistory(this, message))
                    {
                        OnUpdateOrderHistory(h);
                    }
                }
                else
                {
                    OrderHistory o = new OrderHistory(this);
                    if (o.FillOrderHistory(this, message))
                    {
                        key = OrderHistory.GetKey(message);
                        orderHistories.Add(key, o);
                        OnAddOrderHistory(o);
                    }
                }
            }
        }
        /// <summary>
        /// Parse order group id.
        /// </summary>
        /// <param name="groupId">OrderGroupId</param>
        /// <returns></returns>
        public static int ParseGroupId(string groupId)
        {
            // Accepts "id" or "id (symbol)" as produced by GetGroupIdsByCollection. "7 (ABC)"
            // splits on the space into two parts and gives 7, "7" gives 7, and null or empty gives
            // 0. A symbol containing spaces yields more than two parts, and int.Parse of the whole
            // text then throws.
            if (groupId != null && groupId.Length > 0)
            {
                string[] temp = groupId.Split(' ');
                if (temp.Length == 2)
                    return int.Parse(temp[0]);
                return int.Parse(groupId);
            }
            else
                return 0;
        }
        private ArrayList GetGroupIdsByCollection(System.Collections.ICollection col, bool addInstrumentName)
        {
            ArrayList result = new ArrayList();
            if (col != null)
            {
                // Copies the collection into an array first, then collects the distinct group ids
                // of orders that are group parts. Each id is optionally suffixed " (symbol)", as
                // in "7 (ABC)".
                Order[] orders = new Order[col.Count];
                col.CopyTo(orders, 0);
                for (int i = 0; i < orders.Length; i++)
                {
                    if (orders[i] != null && orders[i].IsGroupPart)
                    {
                        Order order = orders[i];
                        string result_elem = order.OrderGroupId.ToString();
                        if (addInstrumentName && order.Symbol != null && order.Symbol.Length > 0)
                            result_elem += string.Format(" ({0})", order.Symbol);

                        if (!result.Contains(result_elem))
                            result.Add(result_elem);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Get orders groups.
        /// </summary>
        /// <param name="addInstrumentName"></param>
        /// <returns></returns>
        public ArrayList GetGroupsForOrders(bool addInstrumentName)
        {
            return GetGroupIdsByCollection(orders.Values, addInstrumentName);
        }

        /// <summary>
        /// Get positions groups.
        /// </summary>
        /// <param name="addInstrumentName"></param>
        /// <returns></returns>
        public ArrayList GetGroupsForPositions(bool addInstrumentName)
        {
            return GetGroupIdsByCollection(positions.Values, addInstrumentName);
        }

        /// <summary>
        /// Get all positions and orders by group id.
        /// </summary>
        /// <param name="groupId">Group id</param>
        /// <returns></returns>
        public ArrayList GetAllByGroupId(int groupId)
        {
            // Orders first, then positions, each taken from a snapshot.
            ArrayList result = new ArrayList();
            ArrayList localOrders = OrdersList;
            foreach (Order o in localOrders)
            {
                if (o != null && o.OrderGroupId == groupId)
                {
                    result.Add(o);
                }
            }
            localOrders = PositionsList;
            foreach (Position p in localOrders)
            {
                if (p != null && p.OrderGroupId == groupId)
                {
                    result.Add(p);
                }
            }
            return result;
        }

        private bool tryLock()
        {
            // The exit test given to SeparateThread.Wait. When it succeeds, the calling thread
            // holds FRecalcSynchronizer and must release it.
            return Monitor.TryEnter(FRecalcSynchronizer);
        }

        /// <summary>
        /// Recieve message. Try to synchronize it with recalculation thread.
        /// </summary>
        /// <param name="message">Message object.</param>
        public void newMessageTrySafe(Message message)
        {
            // SeparateThread.Wait is given tryLock as its test, with the arguments 100 and 5. When
            // it reports success this thread holds the lock, newMessage's own lock re-enters it
            // (Monitor locks are re-entrant), and the Exit below releases the outer hold. Errors
            // from newMessage are logged, not rethrown. When Wait fails, the message is dropped
            // with only a log line.
            if (SeparateThread.Wait(100, 5, new ExitWaitDelegate(tryLock)))
            {
                try
                {
                    newMessage(message);
                }
                catch (Exception ex)
                {
                    Utils.log("DataCache.newMessage() error: " + ex.Message);
                }
                try
                {
                    Monitor.Exit(FRecalcSynchronizer);
                }
                catch (SynchronizationLockException) { }
            }
            else
            {
                Utils.log("newMessageTrySafe(): Deadlock! Unable to call newMessage bacause it's locked by this thread");
            }
        }

        /// <summary>
        /// Recieve message.
        /// </summary>
        /// <param name="message">Message object.</param>
        public void newMessage(Message message)
        {
            // Single entry point for server messages: while holding FRecalcSynchronizer, it
            // ignores quotes and pings and dispatches by Code to the handlers above. Exceptions
            // from handlers propagate to the caller; newMessageTrySafe logs them.
            lock (FRecalcSynchronizer)
            {
                if ((message is com.bravoro.zendetro.message.QuoteMessage) || (message is com.bravoro.zendetro.message.PingFxMessage) || (message is com.bravoro.zendetro.message.PingMessage))
                {
                    return;
                }
                switch (message.Code)
                {
                    case Message.MSG_ORDER_ROUTE:
                        addRoute((RouteMessage)(message));
                        break;
                    case Message.MSG_INSTRUMENT:
                        CreateInstrumentByType((InstrumentMessage)(message));
                        break;
                    case Message.MSG_INSTR_TYPE:
                        addInstrumentType((InstrumentTypeMessage)(message));
                        break;
                    case Message.MSG_USR_GROUP:
                        addUserGroup((UserGroupMessage)(message));
                        break;
                    case Message.MSG_ACCOUNT_VIEW:
                        updateAccountStatus((AccountStatusMessage)(message));
                        break;
                    case Message.MSG_ACCOUNT_BALANCE:
                        UpdateBalance((BalanceMessage)(message));
                        break;
                    case Message.MSG_DIALOG_LOCK:
                        LockUser((LockUserMessage)(message));
                        break;
                    case Message.MSG_REMOVE:
                        // A remove message updates the dialog view first, then removes the order
                        // if the removal came outside a dialog.
                        UpdateBrokerDialog(message);
                        removeOrder((RemoveOrderMessage)(message));
                        break;
                    case Message.MSG_PRICE_REQ:
                    case Message.MSG_CREATE:
                    case Message.MSG_ORDER_EXECUTE:
                    case Message.MSG_DIALOG_CREATED:
                    case Message.MSG_DIALOG_CLOSED:
                    case Message.MSG_EXECUTE_REQ:
                    case Message.MSG_DIALOG_LOCKED:
                        UpdateBrokerDialog(message);
                        break;
                    case Message.MSG_OPEN_ORDER:
                        addOrder((OpenOrderMessage)(message));
                        break;
                    case Message.MSG_ORDER_CANCEL_REFUSED:
                        RefuseCancelOrder((RefuseOrderCancelMessage)(message));
                        break;
                    case Message.MSG_CREATE_REF:
                        // The FX server's refusal comes as the OrderDialogMessage its dealing dialogs read;
                        // its order, dialog and comment are read into a RefuseOrderCreateMessage.
                        OrderDialogMessage refused = message as OrderDialogMessage;
                        OnRefuseOpenOrder(refused == null ? (RefuseOrderCreateMessage)(message)
                            : new RefuseOrderCreateMessage { DialogId = refused.DialogId, OrderId = refused.OrderId, Comment = refused.Comment });
                        break;
                    case Message.MSG_ORDER_EXECUTE_REF:
                        RefuseExecuteOrder((OrderDialogMessage)(message));
                        break;
                    case Message.MSG_POSITION:
                        {
                            PositionMessage p = ((PositionMessage)(message));
                            // A blank or "0" PositionId marks a net position, which addPosition
                            // handles. Otherwise the order stored under the position's id is
                            // removed first and moved to history, with the position's open time as
                            // its close time. The position is then created or updated.
                            string s = p.PositionId.Trim();
                            if (s == "" || s == "0")
                                addPosition((PositionMessage)(message));
                            else
                            {
                                OrderDialogMessage ord = new OrderDialogMessage();
                                ord.OrderId = ((PositionMessage)(message)).PositionId;
                                ord.CloseTime = ((PositionMessage)(message)).OpenTime;
                                removeOrder(ord);
                                UpdatePosition(p);
                            }
                        }
                        break;
                    case Message.MSG_EXECUTE:
                        // Execution comes in two message classes: the token-keyed one and the
                        // dialog one take different paths, and any other class is ignored.
                        if (message is OrderExecuteMessage)
                            executeOrder((OrderExecuteMessage)(message));
                        else if (message is OrderDialogMessage)
                            executeOrder((OrderDialogMessage)(message));
                        break;
                    case Message.MSG_REMOVE_POS:
                        removeOrder((OrderDialogMessage)(message));
                        break;
                    case Message.MSG_POS_CLOSE:
                        // The closing order leaves the table first, then the position it closed.
                        OrderDialogMessage ord1 = new OrderDialogMessage();
                        ord1.OrderId = ((ClosePositionMessage)(message)).CloseOrderId;
                        ord1.CloseTime = ((ClosePositionMessage)(message)).CloseTime;
                        removeOrder(ord1);
                        removePosition((ClosePositionMessage)(message));
                        break;
                    case Message.MSG_INSTR_LOCK:
                        LockInstrument((LockInstrumentMessage)(message));
                        break;
                    case Message.MSG_INSTR_HOLD:
                        HoldInstrument((HoldInstrumentMessage)(message));
                        break;
                    case Message.MSG_ORDER_HISTORY:
                        UpdateOrderHistory((OrderHistoryMessage)(message));
                        break;
                    // Codes without named constants are dispatched by number to text messages,
                    // news, reports and properties, each cast to its message class. Code 501 hands
                    // the current RuleSet to the order stream.
                    case 301:
                        updateMessages((TextMessage)(message));
                        break;
                    case 302:
                        updateNews((NewsMessage)(message));
                        break;
                    case 313:
                        updateEvents((ReportMessage)(message));
                        break;
                    case 314:
                        UpdateProperty((PropertyMessage)(message));
                        break;
                    case 501:
                        if (OrderStream != null && RuleSet != null)
                            OrderStream.InitRules(RuleSet);
                        break;
                    case Message.MSG_ALERT:
                        AlertMessage msg = message as AlertMessage;
                        if (msg != null)
                            msg.Show();
                        break;
                }
            }
        }
        /// <summary>
        /// OnAddEventDelegate event handler.
        /// </summary>
        public event OnAddEventDelegate OnAddEventEvent;
        /// <summary>
        /// OnAddEventDelegate event handler.
        /// </summary>
        protected void OnAddEvent(ReportMessage mess)
        {
            if (OnAddEventEvent != null)
            {
                OnAddEventEvent(this, mess);
            }
        }
        /// <summary>
        /// OnAddEventDelegate event handler.
        /// </summary>
        public event OnAddEventDelegate OnAddEventHistoryEvent;
        /// <summary>
        /// OnAddEventDelegate event handler.
        /// </summary>
        protected void OnAddEventHistory(ReportMessage mess)
        {
            if (OnAddEventHistoryEvent != null)
            {
                OnAddEventHistoryEvent(this, mess);
            }
        }
        public void updateEvents(ReportMessage mess)
        {
            // Every report goes to both lists, and each list raises its own event.
            events.Add(mess);
            OnAddEvent(mess);
            eventsHistory.Add(mess);
            OnAddEventHistory(mess);
        }
        private void LockInstrument(LockInstrumentMessage message)
        {
            // An unknown symbol leaves instr null, and the assignment then throws. An unknown
            // broker pin throws with a message. Unlocking clears the field. HoldInstrument below
            // follows the same rules for holded.
            IInstrument instr = getInstrumentByName(message.Symbol);
            if (message.Locked)
            {
                User broker = getUserById(message.BrokerPin);
                if (broker != null)
                    instr.locked = broker.Login;
                else
                    throw new Exception("DataCache::LockInstrument(LockInstrumentMessage). User with PIN " + (string)message.BrokerPin + " not found. ");
            }
            else
            {
                instr.locked = "";
            }
        }
        private void HoldInstrument(HoldInstrumentMessage message)
        {
            IInstrument instr = getInstrumentByName(message.Symbol);
            if (message.Hold)
            {
                User broker = getUserById(message.BrokerPin);
                if (broker != null)
                    instr.holded = broker.Login;
                else
                    throw new Exception("DataCache::HoldInstrument(HoldInstrumentMessage). User with PIN " + (string)message.BrokerPin + " not found. ");
            }
            else
            {
                instr.holded = "";
            }
        }

        /// <summary>
        /// Load quote history needed to evaluate the specified cash item.
        /// </summary>
        internal void LoadHistoryForEvaluation(CashItem item, WaitCallback callback)
        {
            // Creates the symbol's TSessionClass on first use and asks it for history between the
            // item's two open times, read as DateTime tick counts. A negative time returns without
            // a request, but the session object stays cached.
            string key = item.Symbol;
            if (!FTradingDays.ContainsKey(key))
            {
                FTradingDays[key] = new TSessionClass(key, this);
            }
            TSessionClass ts = FTradingDays[key];
            long openTime = item.GetOpenTime();
            long startTime = item.GetOpenTime(0);
            if (openTime < 0 || startTime < 0) return;
            DateTime endDate = new DateTime(openTime);
            DateTime startDate = new DateTime(startTime);
            ts.FillHistoryForEvaluation(startDate, endDate, callback);
        }

        private sealed class tCompare : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                InstrumentType first = x as InstrumentType;
                InstrumentType second = y as InstrumentType;
                // Compares by subtracting ids, so type 2 sorts before type 5 because 2 − 5 is
                // negative.
                return first.TypeId - second.TypeId;
            }
        }
        private sealed class tCompare1 : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                IInstrument first = x as IInstrument;
                IInstrument second = y as IInstrument;
                // The reversed subtraction sorts by SortId from highest to lowest, so 5 comes
                // before 3.
                return second.SortId - first.SortId;
            }
        }
        private sealed class UserGroupSortComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                UserGroupMessage first = x as UserGroupMessage;
                UserGroupMessage second = y as UserGroupMessage;
                return first.GroupId - second.GroupId;
            }
        }
        private class accData
        {
            /// <summary>
            /// Per-account accumulators for one RecalculateBalances pass; account is the Account
            /// the figures are written back to.
            /// </summary>
            public float profit;
            public float openPosAmt;
            public float orderedAmt;
            public int openPosNumber;
            public int openOrderNumber;
            public float openPosExp;
            public float grossExposure;
            public float margin;
            public float marginCallLevel;
            public float marginWarning;
            public float valueMC;
            public float valueST;
            public float marginAvailable;
            public float withdrawlAvailable;

            public Account account;
            public accData(Account account)
            {
                this.account = account;
            }
        }
        private delegate void DebugFunction();
    }
}
