/*
 * Turns FIX 4.2 security definitions and market data into the container's quote messages for one
 * item. newMessage caches each SecurityDefinition by SecurityID, builds an InstrumentMessage the
 * first time its name is seen and sends a market data request through the MessageSend event.
 * Subscribe and Unsubscribe track which service numbers want data: the first subscriber starts
 * requests for every cached definition and the last to leave disables them. newQuote splits each
 * market data message into depth, level-one, trade and option messages, updating shared templates
 * in place and raising MessageRecieve with copies only for subscribed services.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuickFix42;
using TTVendor;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace TTVendor
{
    /// <summary>
    /// Implements IComparer only so GetSortedSecurityDefinitions can order its own cached
    /// definitions by maturity.
    /// </summary>
    public class QuoteItem : IComparer<SecurityDefinition>
    {
        /// <summary>
        /// Shared by every QuoteItem instance; GetNextId pre-increments it, so the first id handed
        /// out is 1.
        /// </summary>
        private static int _lastId;

        public QuoteItem()
        {
            _secDefCache = new Dictionary<string, SecurityDefinition>();
            _mdReqIds = new Dictionary<string, string>();
            _instrumentMsgCache = new Dictionary<string, InstrumentMessage>();
            FSubscrServices = new List<int>();
            Fq1Msg = new Quote1Message();
            Fq2MsgCache = new List<Quote2Message>();
            Fq3Msg = new Quote3Message();
            Fq4MsgCache = new Dictionary<string, Quote4Message>();
        }

        public static int GetNextId()
        {
            return ++_lastId;
        }

        private MessageSendDelegate _messageSendHandler;

        /// <summary>
        /// Carries the outgoing FIX market data requests built by Subscribe(SecurityDefinition,
        /// bool); add and remove are synchronized on this instance.
        /// </summary>
        public event MessageSendDelegate MessageSend
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _messageSendHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _messageSendHandler -= value; }
        }

        /// <summary>
        /// Raises with this item as sender; with no handler attached the request goes nowhere.
        /// </summary>
        protected void OnMessageSend(QuickFix.Message msg)
        {
            if (_messageSendHandler != null)
            {
                _messageSendHandler(this, msg);
            }
        }

        private MessageRecieveDelegate _messageRecieveHandler;

        /// <summary>
        /// Carries converted container messages: newQuote raises fresh copies, while
        /// InitialConvert, DefConvert and the service 2 replay pass the cached message objects
        /// themselves.
        /// </summary>
        public event MessageRecieveDelegate MessageRecieve
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _messageRecieveHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _messageRecieveHandler -= value; }
        }

        protected void OnMessageRecieve(com.bravoro.zendetro.message.Message msg)
        {
            if (_messageRecieveHandler != null)
            {
                _messageRecieveHandler(this, msg);
            }
        }

        /// <summary>
        /// Keeps msg for the replay to a later depth subscriber, as the latest entry of its level
        /// and side.
        /// </summary>
        protected void CacheDepth(Quote2Message msg)
        {
            // The MMID holds the SecurityID plus any position number, e.g. "ABC_3", so a new ask
            // at position 3 replaces only the older ask with that MMID and the list keeps at most
            // one entry per MMID and side.
            Fq2MsgCache.RemoveAll(m => m.MMID == msg.MMID && m.Side == msg.Side);
            Fq2MsgCache.Add(msg);
        }

        /// <summary>
        /// Keyed by SecurityID; also the lock object for the lookups, conversion and subscription
        /// bookkeeping.
        /// </summary>
        private readonly Dictionary<string, SecurityDefinition> _secDefCache;
        /// <summary>
        /// The MDReqID of each SecurityID's last subscribe, which its disable request names.
        /// </summary>
        private readonly Dictionary<string, string> _mdReqIds;
        /// <summary>
        /// Keyed by the GetSymbol name, so option definitions that share a symbol share one
        /// InstrumentMessage.
        /// </summary>
        private readonly Dictionary<string, InstrumentMessage> _instrumentMsgCache;
        /// <summary>
        /// Service numbers currently subscribed, kept without duplicates; newQuote checks 1, 2, 4
        /// and 8.
        /// </summary>
        protected readonly List<int> FSubscrServices;
        /// <summary>
        /// Fq1Msg and Fq3Msg are single templates that every definition and quote of this item
        /// updates in place, so they hold the latest values seen across all its securities.
        /// </summary>
        protected readonly Quote1Message Fq1Msg;
        /// <summary>
        /// The latest depth entry of each level and side that arrives while no service 2
        /// subscriber exists is kept here and replayed when service 2 subscribes.
        /// </summary>
        protected readonly List<Quote2Message> Fq2MsgCache;
        protected readonly Quote3Message Fq3Msg;
        /// <summary>
        /// One Quote4Message per SecurityID, created by DefConvert; newQuote only fills those that
        /// already exist.
        /// </summary>
        protected readonly Dictionary<string, Quote4Message> Fq4MsgCache;

        public int Count
        {
            get { return _secDefCache.Count; }
        }

        /// <summary>
        /// Get security id of the first SecurityDefinition with matched exchange
        /// </summary>
        public string GetSecurityId(string exchange)
        {
            // Sorted by maturity, earliest first and undated last, so the nearest contract on that
            // exchange wins; null if none matches.
            List<SecurityDefinition> sortedSDList = GetSortedSecurityDefinitions();

            for (int i = 0; i < sortedSDList.Count; i++)
            {
                string sec_exchange = sortedSDList[i].getString(Tags.SecurityExchange);
                if (sec_exchange == exchange)
                {
                    return sortedSDList[i].getString(Tags.SecurityID);
                }
            }

            return null;
        }

        public string GetSecurityId(string exchange, string date)
        {
            List<SecurityDefinition> sortedSDList = GetSortedSecurityDefinitions();

            for (int i = 0; i < sortedSDList.Count; i++)
            {
                string sec_exchange = sortedSDList[i].getString(Tags.SecurityExchange);
                // An undated definition matches only when date is the empty string.
                string exp_date = sortedSDList[i].isSetField(Tags.MaturityMonthYear) ? sortedSDList[i].getString(Tags.MaturityMonthYear) : "";
                if (sec_exchange == exchange && exp_date == date)
                {
                    return sortedSDList[i].getString(Tags.SecurityID);
                }
            }

            return null;
        }

        /// <summary>
        /// Scans definitions in dictionary order for the same strike, expiry month, put or call
        /// side and exchange, returning the first match or null.
        /// </summary>
        public string GetSecurityId(string exchange, double strikePrice, int expMonth, int expYear, bool isPutOption)
        {
            lock (_secDefCache)
            {
                foreach (string security_id in _secDefCache.Keys)
                {
                    string sec_exchange = _secDefCache[security_id].getString(Tags.SecurityExchange);
                    double strike_price = _secDefCache[security_id].getDouble(Tags.StrikePrice);
                    // An undated definition gets the current time, which is compared against
                    // midnight on the first of the month, so it matches only at that exact
                    // instant.
                    DateTime exp_date = _secDefCache[security_id].isSetField(Tags.MaturityMonthYear) ? Convert(_secDefCache[security_id].getString(Tags.MaturityMonthYear)) : DateTime.UtcNow;
                    DateTime lcl_exp_date = new DateTime(expYear, expMonth, 1);
                    // FIX PutOrCall 0 is a put and 1 a call.
                    bool lclPutOption = (_secDefCache[security_id].getInt(Tags.PutOrCall) == 0);
                    // Strike prices are compared as exact doubles, so the caller must pass the
                    // very value the definition holds.
                    bool match = (strike_price == strikePrice) && (exp_date == lcl_exp_date) && (lclPutOption == isPutOption) && (sec_exchange == exchange);

                    if (match)
                    {
                        return _secDefCache[security_id].getString(Tags.SecurityID);
                    }
                }

                return null;
            }
        }

        public List<SecurityDefinition> GetSortedSecurityDefinitions()
        {
            lock (_secDefCache)
            {
                // Copying under the lock lets callers iterate without holding it; List.Sort is
                // unstable, so definitions with equal maturities come back in no fixed order.
                List<SecurityDefinition> list = new List<SecurityDefinition>(_secDefCache.Values);
                list.Sort(this);
                return list;
            }
        }

        /// <summary>
        /// Builds the same name as Instrument.Name: futures get the maturity appended, while every
        /// other type, including options or a missing SecurityType, yields just the Symbol.
        /// </summary>
        public static string GetSymbol(QuickFix.Message msg)
        {
            string symbol = msg.getString(Tags.Symbol);

            if (msg.isSetField(Tags.SecurityType) && msg.getString(Tags.SecurityType) == "FUT")
            {
                symbol += msg.getString(Tags.MaturityMonthYear);
            }

            return symbol;
        }

        public InstrumentMessage GetInstrumentMessage(string name)
        {
            // Returns null for a name that newMessage has not yet processed.
            if (!_instrumentMsgCache.ContainsKey(name))
            {
                return null;
            }

            return _instrumentMsgCache[name];
        }

        /// <summary>
        /// Stores s by SecurityID, replacing any earlier definition with that id. Returns true only
        /// when the name is new, after building that name's InstrumentMessage and raising it
        /// through MessageRecieve.
        /// </summary>
        private bool InitialConvert(SecurityDefinition s, BaseITSContainer container)
        {
            lock (_secDefCache)
            {
                string security_id = s.getString(Tags.SecurityID);
                string name = GetSymbol(s);
                _secDefCache[security_id] = s;

                if (!_instrumentMsgCache.ContainsKey(name))
                {
                    InstrumentMessage insMsg = container.GetInstrumentMessage(name);
                    insMsg.AllowOptions = true;
                    insMsg.AllowSpot = true;
                    double pt = s.getDouble(Tags.TickSize);
                    double ptValue = s.getDouble(Tags.PointValue);
                    // TickSize and PointValue are taken as swapped when the tick is whole and the
                    // point value fractional: TickSize 10 with PointValue 0.5 becomes point size
                    // 0.5 and lot size 10.
                    if (pt >= 1 && ptValue < 1)
                    {
                        double t = pt;
                        pt = ptValue;
                        ptValue = t;
                    }
                    insMsg.PointSize = (float)pt;
                    string ptstr = pt.ToString();
                    // String.Remove returns a new string. Its result is discarded in the "01"
                    // branch, so that trim leaves ptstr unchanged; the trailing nines are cut off.
                    if (ptstr.EndsWith("01"))
                    {
                        ptstr.Remove(ptstr.Length - 1, 1);
                        while (ptstr.EndsWith("0"))
                        {
                            ptstr.Remove(ptstr.Length - 1, 1);
                        }
                    }
                    else if (ptstr.EndsWith("99"))
                    {
                        // A printed tick ending in a run of nines is cut back to the digits before
                        // it, e.g. "0.2499" becomes "0.24".
                        while (ptstr.EndsWith("9"))
                        {
                            ptstr = ptstr.Remove(ptstr.Length - 1, 1);
                        }
                    }
                    // Counts the characters after "0." of the printed tick, e.g. "0.25" gives 2; a
                    // tick of 1 or more, or of 0 or less, gives 0.
                    insMsg.Precision = (byte)((pt < 1 && pt > 0) ? ptstr.Length - 2 : 0);
                    // The point value is truncated, e.g. 12.5 gives 12; a value below 1 truncates
                    // to 0, which is then raised to 1.
                    insMsg.LotSize = (int)ptValue;
                    if (insMsg.LotSize == 0)
                    {
                        insMsg.LotSize = 1;
                    }
                    insMsg.Name = name;
                    string[] splitstr = insMsg.Name.Split('/');
                    // A name like "EUR/USD" splits into Exp1 "EUR" and Exp2 "USD"; any other name,
                    // including one with several slashes, keeps itself as Exp1, with the Currency
                    // field, or "USD", as Exp2.
                    if (splitstr.Length == 2)
                    {
                        insMsg.Exp1 = splitstr[0];
                        insMsg.Exp2 = splitstr[1];
                    }
                    else
                    {
                        insMsg.Exp1 = name;
                        insMsg.Exp2 = s.isSetField(Tags.Currency) ? s.getString(Tags.Currency) : "USD";
                    }
                    _instrumentMsgCache[name] = insMsg;
                    OnMessageRecieve(insMsg);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the first six characters of a MaturityMonthYear as year and month and returns
        /// midnight on the first of that month, ignoring any day part; shorter strings, non-digits
        /// or an invalid month throw.
        /// </summary>
        private static DateTime Convert(string s)
        {
            int y = int.Parse(s.Substring(0, 4));
            int m = int.Parse(s.Substring(4, 2));
            return new DateTime(y, m, 1);
        }

        /// <summary>
        /// Points the shared level-one and trade templates at this definition's name and exchange,
        /// and creates or refreshes the Quote4Message of its SecurityID.
        /// </summary>
        private void DefConvert(SecurityDefinition s)
        {
            Fq1Msg.Symbol = Fq3Msg.Symbol = GetSymbol(s);
            Fq1Msg.Market = Fq3Msg.Exchange = s.getString(Tags.SecurityExchange);
            string local_ins = s.getString(Tags.SecurityID);

            if (!Fq4MsgCache.ContainsKey(local_ins))
            {
                Fq4MsgCache[local_ins] = new Quote4Message();
            }

            Quote4Message q4msg = Fq4MsgCache[local_ins];
            q4msg.Symbol = local_ins;
            q4msg.Underlier = GetSymbol(s);
            // Only a complete option definition fills the option fields, and it raises the cached
            // Quote4Message at once, whatever services are subscribed.
            if (s.isSetField(Tags.MaturityMonthYear) && s.isSetField(Tags.PutOrCall) && s.isSetField(Tags.StrikePrice))
            {
                DateTime dt = Convert(s.getString(Tags.MaturityMonthYear));
                q4msg.ExpYear = dt.Year;
                q4msg.ExpMonth = dt.Month;
                int putOrCall = s.getInt(Tags.PutOrCall);
                // A FIX put (0) is stored as 1 and a call (1) as 0.
                q4msg.PutCall = putOrCall == 0 ? 1 : 0;
                double strikePrice = s.getDouble(Tags.StrikePrice);
                q4msg.StrikePrice = (float) strikePrice;
                q4msg.cTime = s.getHeader().getUtcTimeStamp(Tags.SendingTime);
                OnMessageRecieve(q4msg);
            }
            // HighPrice is the custom tag 16458; it updates both the shared level-one template and
            // this security's option message.
            if (s.isSetField(Tags.HighPrice))
            {
                float val = (float)s.getDouble(Tags.HighPrice);
                this.Fq1Msg.High = val;
                q4msg.High = val;
            }
        }

        public void newMessage(SecurityDefinition secDef, BaseITSContainer container)
        {
            // InitialConvert always runs first, so every definition is cached. Conversion and a
            // subscribe request follow for a new name and for every option, since options of one
            // symbol share a name and would otherwise be skipped. The request goes out even while
            // no service is subscribed.
            if (InitialConvert(secDef, container)
                || secDef.getString(Tags.SecurityType) == "OPT")
            {
                DefConvert(secDef);
                Subscribe(secDef, true);
            }
        }

        /// <summary>
        /// Builds one MarketDataRequest for a single security: full depth, incremental updates and
        /// an aggregated book, for the entry types bid, offer, trade, opening and closing price. It
        /// is sent through MessageSend.
        /// </summary>
        private void Subscribe(QuickFix42.SecurityDefinition s, bool subscribe)
        {
            MarketDataRequest msg = new MarketDataRequest();
            msg.setInt(Tags.NoRelatedSym, 1);
            MarketDataRequest.NoRelatedSym sym = new MarketDataRequest.NoRelatedSym();
            sym.setField(new QuickFix.Symbol(s.getString(Tags.Symbol)));
            sym.setField(new QuickFix.SecurityID(s.getString(Tags.SecurityID)));
            sym.setField(new QuickFix.SecurityExchange(s.getString(Tags.SecurityExchange)));
            sym.setField(new QuickFix.SecurityType(s.getString(Tags.SecurityType)));
            if (s.isSetField(Tags.MaturityMonthYear))
            {
                sym.setField(new QuickFix.MaturityMonthYear(s.getString(Tags.MaturityMonthYear)));
            }
            msg.addGroup(sym);
            string security_id = s.getString(Tags.SecurityID);
            // A subscribe always takes a fresh id from GetNextId. A disable reuses the stored id
            // so it names the request it cancels, and takes a new one only if none was ever
            // stored.
            if (subscribe || !_mdReqIds.ContainsKey(security_id))
            {
                _mdReqIds[security_id] = GetNextId().ToString();
            }
            msg.setString(Tags.MDReqID, _mdReqIds[security_id]);
            // SubscriptionRequestType 1 requests a snapshot plus updates, and 2 disables the
            // previous request, named by its MDReqID.
            msg.setString(Tags.SubscriptionRequestType, subscribe ? "1" : "2");
            msg.setString(Tags.MarketDepth, "0");
            msg.setString(Tags.MDUpdateType, "1");
            msg.setString(Tags.AggregatedBook, "Y");
            char[] entries = new[] { '0', '1', '2', '4', '5' };
            msg.setString(Tags.NoMDEntryTypes, entries.Length.ToString());

            MarketDataRequest.NoMDEntryTypes entryType = new MarketDataRequest.NoMDEntryTypes();
            // One group object is reused, with its entry type set again before each addGroup.
            for (int i = 0; i < entries.Length; i++)
            {
                entryType.set(new QuickFix.MDEntryType(entries[i]));
                msg.addGroup(entryType);
            }
            OnMessageSend(msg);
        }

        /// <summary>
        /// The first service to arrive starts requests for every cached definition; later ones only
        /// join. Service 2 also gets the cached depth entries, which stay in the cache after the
        /// replay.
        /// </summary>
        public virtual void Subscribe(int service)
        {
            lock (_secDefCache)
            {
                if (FSubscrServices.Count == 0)
                {
                    foreach (string security_id in _secDefCache.Keys)
                    {
                        Subscribe(_secDefCache[security_id], true);
                    }
                }

                if (service == 2)
                {
                    foreach (Quote2Message q2Msg in Fq2MsgCache)
                    {
                        OnMessageRecieve(q2Msg);
                    }
                }

                if (!FSubscrServices.Contains(service))
                {
                    FSubscrServices.Add(service);
                }
            }
        }

        /// <summary>
        /// When the last service leaves, a disable goes out for every cached definition. The count
        /// is checked even when the service was not subscribed, so a call with no services left
        /// sends the disables again.
        /// </summary>
        public virtual void Unsubscribe(int service)
        {
            lock (_secDefCache)
            {
                if (FSubscrServices.Contains(service))
                {
                    FSubscrServices.Remove(service);
                }

                if (FSubscrServices.Count == 0)
                {
                    foreach (string security_id in _secDefCache.Keys)
                    {
                        Subscribe(_secDefCache[security_id], false);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one market data message. Each NoMDEntries entry becomes a depth message or
        /// updates the trade or closing price; then the shared level-one, trade and option messages
        /// are refreshed and copies go to subscribed services 1, 4 and 8.
        /// </summary>
        public virtual void newQuote(QuickFix.Message quote)
        {
            // Supplies the SecurityID, name and exchange used for every entry, taken from the
            // message body or its first entry.
            Instrument ins = new Instrument((QuickFix42.Message)quote);
            string local_ins = ins.LocalName;
            // Closing price (entry type 5), kept as a fallback for the option message's bid and
            // ask; stays 0 if the message has none.
            double upfrontPrice = 0;
            int groups = quote.getInt(Tags.NoMDEntries);
            for (uint i = 0; i < groups; i++)
            {
                MarketDataSnapshotFullRefresh.NoMDEntries g = new MarketDataSnapshotFullRefresh.NoMDEntries();
                // FIX group indices start at 1, so entry i is read at i + 1.
                quote.getGroup(i + 1, g);
                Quote2Message q2Msg = new Quote2Message();
                q2Msg.Symbol = ins.Name;
                q2Msg.Source = ins.Exchange;
                q2Msg.MMID = local_ins;
                if (g.isSetField(Tags.MDUpdateAction))
                {
                    // MDUpdateAction 2 is a delete in FIX, marking this level as closed.
                    q2Msg.Closed = g.getField(Tags.MDUpdateAction) == "2";
                }
                // Parsed before the type test because trade and closing-price entries also need
                // the price.
                q2Msg.Price = (float)Utils.ParseDouble(g.getField(Tags.MDEntryPx));
                string MDEntryType = g.getField(Tags.MDEntryType);

                // Bids (0 or Y) are side 1 and offers (1 or Z) side 2. Trade entries set the trade
                // template's price and closing prices are kept; any other type, such as opening
                // price, is skipped without a depth message.
                if (MDEntryType == "0" || MDEntryType == "Y")
                {
                    q2Msg.Side = 1;
                }
                else if (MDEntryType == "1" || MDEntryType == "Z")
                {
                    q2Msg.Side = 2;
                }
                else if (MDEntryType == "2")
                {
                    Fq3Msg.Price = q2Msg.Price;
                    continue;
                }
                else if (MDEntryType == "5")
                {
                    upfrontPrice = q2Msg.Price;
                    continue;
                }
                else
                {
                    continue;
                }
                if (g.isSetField(Tags.MDEntrySize))
                {
                    q2Msg.Size = int.Parse(g.getField(Tags.MDEntrySize));
                }
                string qCondition = g.isSetField(Tags.MDEntryPositionNo) ? g.getField(Tags.MDEntryPositionNo) : "";
                // With a position number the MMID becomes e.g. "ABC_1", giving each level of the
                // book its own key in the depth cache.
                if (qCondition != "")
                {
                    q2Msg.MMID = q2Msg.MMID + "_" + qCondition;
                }
                // Position 1 is the top of the book: it sets the level-one best bid or ask with
                // its size and the trade template's cBid or cAsk. LastPice takes whichever side
                // came last in the message.
                if (qCondition == "1")
                {
                    if (q2Msg.Side == 2)
                    {
                        Fq1Msg.AskSize = q2Msg.Size;
                        Fq1Msg.LastPice = Fq1Msg.Ask = Fq3Msg.cAsk = q2Msg.Price;
                    }
                    else
                    {
                        Fq1Msg.BidSize = q2Msg.Size;
                        Fq1Msg.LastPice = Fq1Msg.Bid = Fq3Msg.cBid = q2Msg.Price;
                    }
                }
                q2Msg.cTime = q2Msg.Time = quote.getHeader().getUtcTimeStamp(Tags.SendingTime);
                // A service 2 subscriber receives a copy, not q2Msg itself; without one the
                // original is cached for a later replay.
                if (FSubscrServices.Contains(2))
                {
                    Quote2Message pureQ2Msg = new Quote2Message();
                    q2Msg.CopyMessageTo(pureQ2Msg);
                    OnMessageRecieve(pureQ2Msg);
                }
                else
                {
                    CacheDepth(q2Msg);
                }
            }
            // Market, volume and time are set once per message on the shared templates, even when
            // no service is subscribed.
            Fq1Msg.Market = Fq3Msg.Exchange = ins.Exchange;
            if (quote.isSetField(Tags.TotalVolumeTraded))
            {
                Fq3Msg.Size = Fq1Msg.VolumeTotal = quote.getInt(Tags.TotalVolumeTraded);
            }
            Fq1Msg.Date = quote.getHeader().getUtcTimeStamp(Tags.SendingTime);
            Fq3Msg.UTCTime = Fq1Msg.cTime = Fq1Msg.Date;

            // Service 1 gets the level-one template and service 4 the trade template, each as a
            // fresh copy of its current state.
            if (FSubscrServices.Contains(1))
            {
                Quote1Message pureQ1Msg = new Quote1Message();
                Fq1Msg.CopyMessageTo(pureQ1Msg);
                OnMessageRecieve(pureQ1Msg);
            }

            if (FSubscrServices.Contains(4))
            {
                Quote3Message pureQ3Msg = new Quote3Message();
                Fq3Msg.CopyMessageTo(pureQ3Msg);
                OnMessageRecieve(pureQ3Msg);
            }

            // Only SecurityIDs seen by DefConvert have an option message; its volume and time
            // update even without a service 8 subscriber.
            if (Fq4MsgCache.ContainsKey(local_ins))
            {
                Quote4Message q4msg = Fq4MsgCache[local_ins];
                if (quote.isSetField(Tags.TotalVolumeTraded))
                {
                    q4msg.LastSize = quote.getInt(Tags.TotalVolumeTraded);
                }
                q4msg.UTCDateTime = quote.getHeader().getUtcTimeStamp(Tags.SendingTime);
                if (FSubscrServices.Contains(8))
                {
                    // Fq1Msg's Ask and Bid are shared across this item's securities; a zero there
                    // falls back to this message's closing price, e.g. Ask 0 and closing price
                    // 101.5 give an ask of 101.5.
                    q4msg.Ask = Fq1Msg.Ask != 0 ? Fq1Msg.Ask : (float)upfrontPrice;
                    q4msg.Bid = Fq1Msg.Bid != 0 ? Fq1Msg.Bid : (float)upfrontPrice;
                    Quote4Message pureQ4Msg = new Quote4Message();
                    q4msg.CopyMessageTo(pureQ4Msg);
                    OnMessageRecieve(pureQ4Msg);
                }
            }
        }

        /// <summary>
        /// Orders by maturity, earliest first: month 3 sorts before month 6 of the same year with a
        /// negative result. A dated definition sorts before an undated one, and two undated ones
        /// compare equal.
        /// </summary>
        int IComparer<SecurityDefinition>.Compare(SecurityDefinition s, SecurityDefinition t)
        {
            if (s.isSetField(Tags.MaturityMonthYear))
            {
                if (t.isSetField(Tags.MaturityMonthYear))
                {
                    DateTime sDate = Convert(s.getString(Tags.MaturityMonthYear));
                    DateTime tDate = Convert(t.getString(Tags.MaturityMonthYear));
                    return DateTime.Compare(sDate, tDate);
                }
                return -1;
            }
            if (t.isSetField(Tags.MaturityMonthYear))
            {
                return 1;
            }
            return 0;
        }
    }
}
