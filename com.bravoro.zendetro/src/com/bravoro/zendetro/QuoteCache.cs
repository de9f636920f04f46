/*
 * Keeps per-symbol market data state for one vendor and routes incoming quote messages to whatever
 * needs them. Subscriptions come in through AddListener and related methods. These register the
 * listener in a string-keyed dictionary for direct notification, and in a per-symbol CashList that
 * counts listeners and sessions per service. The first listener of a service raises OnSubscribe
 * and removing the last one raises OnUnsubscribe. Incoming messages are pushed into the buffered
 * processor and handled in OnProcess, which updates the last-message stores, forwards the quote to
 * history, level 2 and option items, then notifies registered listeners, optionally on the GUI
 * thread. History items and indicators come from the indexer, which creates the CashList on demand
 * unless the parent multi-instrument cache owns the symbol; several methods guard cacheList with
 * lock(this), while the listener dictionary is locked on itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.commons.connection;
using Message = com.bravoro.zendetro.message.Message;

namespace com.bravoro.zendetro{
	public partial class QuoteCache: CommonLib.BufferedProcessor , IQuoteListenerController{
        internal partial class MultiCacheList
        {
            /// <summary>
            /// Back-reference to the owning cache, set once by the constructor.
            /// </summary>
            private QuoteCache quoteCache;
            /// <summary>
            /// Multi-instrument entries keyed by string; empty after construction.
            /// </summary>
            public Dictionary<string, MultiCashItem> Multis;
            internal MultiCacheList(QuoteCache qc)
            {
                Multis = new Dictionary<string, MultiCashItem>();
                quoteCache = qc;
            }
        }

        private partial class CashList
        {
            /// <summary>
            /// Symbol this list was created for; Resubscribe and OnSessionRemove report it to the
            /// subscription handlers.
            /// </summary>
            private string symbol;
            /// <summary>
            /// Bar history items of the symbol; OnProcess forwards every Quote1 message to each of
            /// them.
            /// </summary>
            private List<CashItem> cashItems;
            /// <summary>
            /// Tick history items of the symbol; OnProcess forwards Quote3 messages to these
            /// instead of the bar items.
            /// </summary>
            private List<CashItem> cashTics;
            /// <summary>
            /// Single level 2 item that OnProcess feeds with Quote2 messages.
            /// </summary>
            private Level2CashItem level2;
            /// <summary>
            /// Single option item that OnProcess feeds with Quote4 messages whose underlier is this
            /// symbol.
            /// </summary>
            private OptionCashItem option;
            /// <summary>
            /// Latest message of each quote type for this symbol.
            /// </summary>
            private Quote1Message last1;
            private Quote2Message last2;
            private Quote3Message last3;
            private Quote4Message last4;
            /// <summary>
            /// Session ids registered per service through AddSession and removed through
            /// RemoveSession.
            /// </summary>
            private List<string> QuoteListenerSessions = new List<string>();
            private List<string> Quote2ListenerSessions = new List<string>();
            private List<string> TradeListenerSessions = new List<string>();
            private List<string> OptionListenerSessions = new List<string>();

            /// <summary>
            /// Listener objects per service; the outer cache tests the matching listener counts to
            /// decide when to subscribe or unsubscribe with the provider.
            /// </summary>
            private List<IQuoteListener> QuoteListeners = new List<IQuoteListener>();
            private List<IQuoteListener> Quote2Listeners = new List<IQuoteListener>();
            private List<IQuoteListener> TradeListeners = new List<IQuoteListener>();
            private List<IQuoteListener> OptionListeners = new List<IQuoteListener>();
            /// <summary>
            /// Wrapped by Queue.Synchronized, so single calls on it are serialized by the wrapper's
            /// lock.
            /// </summary>
            private Queue eventQueue = Queue.Synchronized(new Queue());
            private QuoteCache owner;
            /// <summary>
            /// Listeners of individual day options, keyed by the string built by GetOptionKey.
            /// </summary>
            private Dictionary<string, List<IQuoteListener>> optionListeners = new Dictionary<string, List<IQuoteListener>>();

            /// <summary>
            /// Starts with empty history lists and creates the level 2 and option items at once, so
            /// both exist for every list built by this constructor.
            /// </summary>
            public CashList(string symbol, QuoteCache owner)
            {
                this.symbol = symbol;
                this.owner = owner;
                this.cashItems = new List<CashItem>();
                this.cashTics = new List<CashItem>();
                this.level2 = new Level2CashItem(symbol);
                this.option = new OptionCashItem(symbol);
            }
        }

        /// <summary>
        /// Backing delegates for BeforeLoad, AfterLoad and OnReload, raised by the Call methods
        /// below.
        /// </summary>
        private LoadDelegate fDBeforeLoad;
        private LoadDelegate fDAfterLoad;
        private ReloadDelegate fDOnReload;

        /// <summary>
        /// Vendor key used to fetch this cache's data cache, quote stream and history stream from
        /// the parent; empty until VendorName is set.
        /// </summary>
        private string fServerName="";
        /// <summary>
        /// Created in the constructor with a back-reference to this cache; the indexer,
        /// CreateIndicatorOnArray and AddIndicator consult it before the per-symbol lists.
        /// </summary>
        private MultiCacheList parentCache;
        /// <summary>
        /// Ticks of 1970-01-01 00:00, the Unix epoch, exposed through MinDateTime.
        /// </summary>
        private long minDateTime;
        /// <summary>
        /// Latest Quote1 and Quote3 message per symbol, kept even for symbols with no CashList so
        /// GetLastQuote and GetLastTrade still have an answer.
        /// </summary>
        private Hashtable quote1Cache;
        private Hashtable quote3Cache;
        /// <summary>
        /// Subscribe and unsubscribe handlers receive parallel arrays, one service code per symbol
        /// entry, plus optional extra parameters.
        /// </summary>
        private OnQuoteSubscribeDelegate fDOnSubscribe;
        private OnQuoteSubscribeDelegate fDOnUnsubscribe;
        /// <summary>
        /// Direct listener registry keyed by GetKey (symbol$service) or by GetOptionKey for one day
        /// option contract; NotifyQuoteListeners reads it after each processed message.
        /// </summary>
        private Dictionary<string, List<IQuoteListener>> quoteListeners;
        /// <summary>
        /// Fallback streams that QuoteStream and HistoryStream return while ParentMultiCache is
        /// null.
        /// </summary>
        private IQuoteStream fQuoteStream;
        private IHistoryStream fHistoryStream;
        /// <summary>
        /// One CashList per symbol, created on demand by AddCash or AddListenerSession and removed
        /// by OnSessionRemove when its reference count reaches zero.
        /// </summary>
        private Dictionary<string, CashList> cacheList = new Dictionary<string, CashList>();

        /// <summary>
        /// Until ParentMultiCache is set, lookups that go through it return null or fall back to
        /// local fields.
        /// </summary>
        internal QuoteCache()
        {
            parentCache = new MultiCacheList(this);
            minDateTime = new DateTime(1970, 1, 1, 0, 0, 0).Ticks;
            quote1Cache = new Hashtable();
            quote3Cache = new Hashtable();
            quoteListeners = new Dictionary<string, List<IQuoteListener>>();
        }

        /// <summary>
        /// Calls Clear on every per-symbol list while holding the lock; the lists themselves stay
        /// in cacheList.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                foreach (CashList list in cacheList.Values)
                    list.Clear();
            }
        }

        /// <summary>
        /// Raises BeforeLoad with this cache as sender; with no handler attached nothing happens.
        /// CallAfterLoad below works the same way.
        /// </summary>
        internal virtual void CallBeforeLoad(CashItem cashItem)
        {
            if (fDBeforeLoad != null)
            {
                fDBeforeLoad(this, cashItem);
            }
        }

        public event LoadDelegate BeforeLoad
        {
            add
            {
                fDBeforeLoad += value;
            }
            remove
            {
                if (fDBeforeLoad != null)
                {
                    fDBeforeLoad -= value;
                }
            }
        }

        internal virtual void CallAfterLoad(CashItem cashItem)
        {
            if (fDAfterLoad != null)
            {
                fDAfterLoad(this, cashItem);
            }
        }

        public event LoadDelegate AfterLoad
        {
            add
            {
                fDAfterLoad += value;
            }
            remove
            {
                if (fDAfterLoad != null)
                {
                    fDAfterLoad -= value;
                }
            }
        }

        /// <summary>
        /// The ref parameters let the OnReload handler replace the data list, the local-time flag
        /// and the server offset; with no handler the caller's values come back unchanged.
        /// </summary>
        public virtual void CallOnReload(
            string symbol,
            int period, 
            int itemType,
            int count, 
            long from, 
            ref ArrayList data, 
            ref bool showLocalTime, 
            ref int serverOffset,
            ReloadHistoryParams historyParams)
        {
            if (this.fDOnReload != null)
            {
                this.fDOnReload(
                    this, 
                    symbol, 
                    period, 
                    itemType, 
                    count, 
                    from, 
                    ref data, 
                    ref showLocalTime, 
                    ref serverOffset,
                    historyParams);
            }
        }

        public event ReloadDelegate OnReload
        {
            add
            {
                this.fDOnReload += value;
            }
            remove
            {
                if (this.fDOnReload != null)
                {
                    this.fDOnReload -= value;
                }
            }
        }

        internal MultiCacheList ParentCache
        {
            get
            {
                return parentCache;
            }
        }

        /// <summary>
        /// Copies every bar and tick history item of every symbol into a new ArrayList under the
        /// lock, so the caller can iterate the result without holding it. Items kept by the parent
        /// multi-instrument cache are not included.
        /// </summary>
        public ArrayList GetAllHistories()
        {
            ArrayList hists = new ArrayList();
            lock (this)
            {
                foreach (CashList list in this.cacheList.Values)
                {
                    hists.AddRange(list.CashItems);
                    hists.AddRange(list.CashTics);
                }
            }
            return hists;
        }



        public long MinDateTime
        {
            get
            {
                return minDateTime;
            }
        }

        /// <summary>
        /// Returns the history item for a symbol, period and custom flag, creating the symbol's
        /// CashList when needed. Symbols held by the parent multi-instrument cache are served from
        /// there without touching cacheList. Otherwise AddCash may raise OnSubscribe for a list
        /// that is new or has no listeners of the requested type.
        /// </summary>
        public CashItem this[string symbol, int period, bool isCustom]
        {
            get
            {
                CashItem result;
                lock (this)
                {
                    if (parentCache.Contains(symbol))
                    {
                        result = parentCache.GetCashItem(symbol, period, isCustom);
                        return result;
                    }

                    // The history type goes into AddCash's event-type slot and is also handed to
                    // GetCashItem along with the period.
                    int historyType = this.GetHistoryType(symbol);
                    this.AddCash(symbol, historyType);

                    if (!this.cacheList.ContainsKey(symbol))
                    {
                        return null;
                    }
                    CashList list = this.cacheList[symbol];
                    CashItem cash = list.GetCashItem(symbol, period, historyType, isCustom);
                    result = cash;
                }
                return result;
            }
        }

        /// <summary>
        /// Indicator registry of the parent; null while no parent is set.
        /// </summary>
        private IndicatorManager IndicatorManager
        {
            get
            {
                if (ParentMultiCache == null)
                    return null;

                return ParentMultiCache.IndicatorManager;
            }
        }


        /// <summary>
        /// Builds a built-in indicator that reads from a plain array instead of a symbol's live
        /// history, and returns null when the name is not a built-in indicator. It is bound to the
        /// default symbol with period 1 so that it can have a parent history item.
        /// </summary>
        public IIndicator CreateIndicatorOnArray(
            string name, int count, int from, double[] data, bool isCustom, RuntimeMode runtimeMode, object[] args)
        {
            IIndicator indicator = iBuildInIndicator.CreateIndicator(name, from, args);
            if (indicator != null)
            {
                ((iBuildInIndicator)indicator).UpdateSrc(data);
                string symbol = Utils.defaultSymbol;
                int period = 1;
                indicator.Symbol = symbol;
                indicator.Period = period;
                indicator.HistoryType = GetHistoryType(symbol);
                PTLIndicator ptlind = indicator as PTLIndicator;
                if (ptlind != null)
                    ptlind.RuntimeMode = runtimeMode;

                // Parent lookup mirrors the indexer, but the CashList path runs only when the list
                // already exists: no list is created here, and its ticks or bars are reloaded
                // first, chosen by history type.
                if (parentCache.Contains(symbol))
                    indicator.Parent = parentCache.GetCashItem(symbol, period, isCustom);
                else if (this.cacheList.ContainsKey(symbol))
                {
                    CashList list = this.cacheList[symbol];
                    if (indicator.HistoryType == (int)HistoryType.TickType)
                        list.ReloadTics();
                    else
                        list.ReloadItems();
                    CashItem hist = list.GetCashItem(symbol, period, indicator.HistoryType, isCustom);
                    indicator.Parent = hist;
                }
                // Refresh receives the array length as its count, e.g. 500 for a 500-element
                // array.
                indicator.Refresh(data.Length);
            }
            return indicator;
        }

        /// <summary>
        /// Tries the built-in indicators first, then the registry. For a registry indicator, args
        /// from index from onward fill input parameters starting at 0: with from = 2 and five args,
        /// args[2], args[3] and args[4] go to inputs 0, 1 and 2. The result gets symbol, period and
        /// history type but is not attached to any history item here.
        /// </summary>
        public IIndicator CreateIndicator(string name, string symbol, int period, int from, RuntimeMode runtimeMode, object[] args)
        {
            IIndicator indicator = iBuildInIndicator.CreateIndicator(name, from, args);
            if (indicator == null)
            {
                PTLIndicator ind = (PTLIndicator)IndicatorManager.Get(name);
                if (ind != null)
                {
                    ind.RuntimeMode = runtimeMode;
                    for (int i = from; i < args.Length; ++i)
                    {
                        InputVarDescriptor descriptor = ind.GetInputParameter(i - from);
                        ind.SetInputValue(descriptor.AddressKey, args[i]);
                    }
                    indicator = ind;
                }
            }

            if (indicator != null)
            {
                indicator.Symbol = symbol;
                indicator.Period = period;
                indicator.HistoryType = GetHistoryType(symbol);
            }
            return indicator;
        }

        /// <summary>
        /// Like the other per-symbol getters below, looks the list up under the lock and reads its
        /// member after releasing it; a symbol with no CashList yields null.
        /// </summary>
        public OptionCashItem GetOptionCash(string symbol)
        {
            CashList list = null;

            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null)
            {
                return null;
            }
            return list.Option;
        }

        public Level2CashItem GetLevel2Cash(string symbol)
        {
            CashList list = null;

            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null)
            {
                return null;
            }
            return list.Level2;
        }

        public Quote3Message[] GetTrades(string symbol)
        {
            CashList list = null;
            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null)
            {
                return null;
            }
            return list.Trades;
        }

        /// <summary>
        /// Falls back to quote1Cache when the symbol has no list or its list has no quote yet, so
        /// the last Quote1 seen for a symbol without listeners is still returned.
        /// </summary>
        public Quote1Message GetLastQuote(string symbol)
        {
            CashList list = null;

            lock (this)
            {
                cacheList.TryGetValue(symbol, out list);
            }
            if (list == null || list.LastQuote == null)
                return quote1Cache[symbol] as Quote1Message;

            return list.LastQuote;
        }

        public Quote2Message GetLastLevel2(string symbol)
        {
            CashList list = null;
            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null)
            {
                return null;
            }
            return list.LastLevel2;
        }

        /// <summary>
        /// Same fallback as GetLastQuote, using quote3Cache for trades.
        /// </summary>
        public Quote3Message GetLastTrade(string symbol)
        {
            CashList list = null;

            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }

            if (list == null || list.LastTrade == null)
                return quote3Cache[symbol] as Quote3Message;

            return list.LastTrade;
        }

        public Quote4Message GetLastOption(string symbol)
        {
            CashList list = null;
            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null)
            {
                return null;
            }
            return list.LastOption;
        }

        /// <summary>
        /// Asks the option item for the current and previous put and call quotes at the given
        /// expiry and strike, then picks one by PutCall: 0 current put, 1 current call, 2 previous
        /// put, 3 previous call; any other value returns null.
        /// </summary>
        public Quote4Message GetLastOption(string symbol, int expMonth, int expYear, int expDay, float strikePrice, int PutCall)
        {
            CashList list = null;

            lock (this)
            {
                list = this.cacheList.ContainsKey(symbol) ? this.cacheList[symbol] : null;
            }
            if (list == null || list.Option == null)
            {
                return null;
            }

            Quote4Message callCurrent = null;
            Quote4Message putCurrent = null;
            Quote4Message callPrev = null;
            Quote4Message putPrev = null;
            list.Option.GetQuote(expMonth, expYear, expDay, strikePrice, ref callCurrent, ref putCurrent, ref callPrev, ref putPrev);
            if (PutCall == 0) return putCurrent;
            if (PutCall == 1) return callCurrent;
            if (PutCall == 2) return putPrev;
            if (PutCall == 3) return callPrev;

            return (Quote4Message)null;
        }

        /// <summary>
        /// Synchronized accessors lock on this instance, the same monitor as lock(this), so
        /// attaching or detaching a handler waits while Resubscribe or OnSessionRemove runs.
        /// </summary>
        public event OnQuoteSubscribeDelegate OnSubscribe
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                fDOnSubscribe += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                fDOnSubscribe -= value;
            }
        }

        public event OnQuoteSubscribeDelegate OnUnsubscribe
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                fDOnUnsubscribe += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                fDOnUnsubscribe -= value;
            }
        }

        /// <summary>
        /// Changing it redirects the data cache, QuoteStream and HistoryStream lookups to another
        /// vendor's objects in the parent.
        /// </summary>
        public string VendorName
        {
            get
            {
                return fServerName;
            }
            set
            {
                fServerName = value;
            }
        }

        /// <summary>
        /// Data cache of this vendor, taken from the parent; null without a parent. GetHistoryType
        /// and OnProcess look instruments up here.
        /// </summary>
        private BaseDataCache cache
        {
            get
            {
                if (ParentMultiCache == null)
                    return null;
                return ParentMultiCache.GetDataCache(fServerName);
            }
        }


        /// <summary>
        /// An instrument missing from the vendor's data cache, or no data cache at all, gives
        /// HistoryType.ChartType.
        /// </summary>
        public int GetHistoryType(string symbol)
        {
            IInstrument instrument = cache != null ? cache.getInstrumentByName(symbol) : null;
            if (instrument == null)
            {
                return (int)HistoryType.ChartType;
            }
            return instrument.HistoryType;
        }


        /// <summary>
        /// Set from time-zone messages in OnProcess; 0 until the first one arrives.
        /// </summary>
        private int FserverTimeZone = 0;

        public int ServerTimeZone
        {
            get
            {
                return FserverTimeZone;
            }
        }


        /// <summary>
        /// Collects custom bar and tick items first, then starts a forced reload of each with its
        /// current Count as the size and no callback or history parameters. All of it runs under
        /// the lock, so cacheList cannot change while the reloads are started.
        /// </summary>
        public void ReloadCustom()
        {
            lock (this)
            {
                List<CashItem> Custom = new List<CashItem>();
                foreach (CashList l in cacheList.Values)
                {
                    foreach (CashItem item in l.CashItems)
                    {
                        if (item.IsCustom)
                            Custom.Add(item);
                    }
                    foreach (CashItem item in l.CashTics)
                    {
                        if (item.IsCustom)
                            Custom.Add(item);
                    }
                }

                foreach (CashItem item in Custom)
                {
                    item.BeginReload(item.Count, null, true, null);
                }                 
            }
        }

        /// <summary>
        /// Sends one OnSubscribe call with two parallel arrays, one entry per symbol and service
        /// that still has listeners, in the order Quote1, Quote2, Quote4, Quote3 for each symbol,
        /// and empty extra parameters. A symbol with quote and trade listeners therefore adds two
        /// entries.
        /// </summary>
        public void Resubscribe()
        {
            lock (this)
            {
                // Without a subscribe handler the lists are not even scanned.
                if (fDOnSubscribe == null)
                    return;

                List<string> instrumentNames = new List<string>();
                List<int> servicesTypes = new List<int>();
                foreach (CashList list in this.cacheList.Values)
                {
                    if (list.QuoteListenerCount > 0)
                    {
                        instrumentNames.Add(list.Symbol);
                        servicesTypes.Add(Quote1Message.Service);
                    }
                    if (list.Quote2ListenerCount > 0)
                    {
                        instrumentNames.Add(list.Symbol);
                        servicesTypes.Add(Quote2Message.Service);
                    }
                    if (list.OptionListenerCount > 0)
                    {
                        instrumentNames.Add(list.Symbol);
                        servicesTypes.Add(Quote4Message.Service);
                    }

                    if (list.TradeListenerCount > 0)
                    {
                        instrumentNames.Add(list.Symbol);
                        servicesTypes.Add(Quote3Message.Service);
                    }
                }

                if (instrumentNames.Count > 0 && servicesTypes.Count > 0)
                    fDOnSubscribe(this, instrumentNames.ToArray(), servicesTypes.ToArray(), new object[] {});
            }
        }

        /// <summary>
        /// Drops a session from every list. A list left with a zero reference count gets all four
        /// services unsubscribed in one call and is removed after the loop, because removing from
        /// cacheList while enumerating its keys would throw InvalidOperationException.
        /// </summary>
        public void OnSessionRemove(string sessionId)
        {
            lock (this)
            {
                List<string> toRemove = new List<string>();
                foreach (string key in this.cacheList.Keys)
                {
                    CashList list = this.cacheList[key];
                    list.RemoveSession(sessionId);
                    if (list.ReferenceCount == 0)
                    {
                        if (this.fDOnUnsubscribe != null)
                        {
                            string symbol = list.Symbol;
                            // The symbol repeats four times so the arrays stay parallel with the
                            // four service codes.
                            this.fDOnUnsubscribe(this, new string[] { symbol, symbol, symbol, symbol }, new int[] { Quote1Message.Service, Quote2Message.Service, Quote4Message.Service, Quote3Message.Service }, new object[] {});
                        }
                        toRemove.Add(key);
                    }
                }
                foreach (string symbol in toRemove)
                {
                    cacheList.Remove(symbol);
                }
            }
        }


        /// <summary>
        /// Ensures a CashList exists and reports whether a provider subscription is needed: true
        /// for a new list, or for an existing list without Quote1 or Quote3 listeners when
        /// eventType is that service; any other eventType on an existing list gives false. When
        /// true and a handler exists, OnSubscribe is raised for that single pair.
        /// </summary>
        private bool AddCash(string instrumentName, int eventType)
        {
            bool result;
            lock (this)
            {
                result = false;
                CashList list = null;
                if (!this.cacheList.ContainsKey(instrumentName))
                {
                    list = new CashList(instrumentName, this);
                    this.cacheList.Add(instrumentName, list);
                    result = true;
                }
                else
                {
                    list = this.cacheList[instrumentName];
                    switch(eventType)
                    {
                        case Quote1Message.Service:
                            result = list.QuoteListenerCount == 0;
                            break;
                        case Quote3Message.Service:
                            result = list.TradeListenerCount == 0;
                            break;
                    }
                }

                if ((result) && (this.fDOnSubscribe != null))
                {
                    this.fDOnSubscribe(this, new string[] { instrumentName }, new int[] { eventType }, new object[] {});
                }

            }
            return result;
        }

        /// <summary>
        /// Records the session and listener in the symbol's CashList and decides whether the
        /// provider must be told. Counts are read before the listener is added, so notifyProvider
        /// is true only for the first listener of the service or of the exact day option key, or
        /// when the list is new. For a new list no option key is computed, so the listener is added
        /// without one.
        /// </summary>
        private void AddListenerSession(string sessionId, string instrumentName, int service, IQuoteListener listener, params object[] extendedParams)
        {
            string key = null;
            bool notifyProvider = false;
            CashList list = null;
            bool listExists = false;
            lock (this)
            {
                listExists = this.cacheList.ContainsKey(instrumentName);
            }

            if (!listExists)
            {
                list = new CashList(instrumentName, this);
                notifyProvider = true;
                lock (this)
                {
                    this.cacheList.Add(instrumentName, list);
                }
            }
            else
            {
                list = this.cacheList[instrumentName];
                switch (service)
                {
                    case Quote1Message.Service:
                        notifyProvider = list.QuoteListenerCount == 0;
                        break;
                    case Quote2Message.Service:
                        notifyProvider = list.Quote2ListenerCount == 0;
                        break;
                    case Quote4Message.Service:
                        notifyProvider = list.OptionListenerCount == 0;
                        // Valid day option parameters narrow the check to listeners of that one
                        // contract, overriding the service-wide count.
                        if (extendedParams != null && extendedParams.Length > 1 && OptionCashItem.IsCorrectDayOptionParams(extendedParams))
                        {
                            key = GetOptionKey(instrumentName, service, extendedParams);
                            notifyProvider = list.GetOptionListenerCount(key) == 0;
                        }
                        break;
                    case Quote3Message.Service:
                        notifyProvider = list.TradeListenerCount == 0;
                        break;
                }
            }

            // sessionId is null for calls made through addListener, and then no session is
            // recorded.
            if (sessionId != null)
                list.AddSession(sessionId, service);

            if (key == null)
            {
                if (listener != null)
                    list.AddListener(listener, service);
            }
            else if (listener != null)
            {
                list.AddListener(listener, service, key);
            }

            // extendedParams is passed on, so for a day option the handler learns which contract
            // to subscribe; AddListener has already set it to null for plain subscriptions.
            if (notifyProvider && this.fDOnSubscribe != null)
            {
                this.fDOnSubscribe(this, new string[] { instrumentName }, new int[] { service }, extendedParams);
            }
        }

        /// <summary>
        /// Removes the session and listener, then raises OnUnsubscribe for the service once its
        /// count is zero. A symbol without a list has nothing registered, so the call returns at
        /// once.
        /// </summary>
        private void RemoveListenerSession(string sessionId, string instrumentName, int service, IQuoteListener listener, params object[] extendedParams)
        {
            CashList list = null;
            lock (this)
            {
                if (this.cacheList.ContainsKey(instrumentName))
                    list = this.cacheList[instrumentName];
            }
            if (list == null)
                return;

            string key = null;
            // Count taken before removal, so the contract is unsubscribed below only if it had
            // listeners before this call.
            int optionCount = 0;
            if (extendedParams != null && extendedParams.Length > 1 && OptionCashItem.IsCorrectDayOptionParams(extendedParams))
            {
                key = GetOptionKey(instrumentName, service, extendedParams);
                optionCount = list.GetOptionListenerCount(key);
            }

            list.RemoveSession(sessionId, service);
            if (key == null)
                list.RemoveListener(listener, service);
            else
                list.RemoveListener(listener, service, key);

            // Without a handler the bookkeeping above still happens; only the provider
            // notification is skipped.
            if (this.fDOnUnsubscribe == null)
                return;

            switch (service)
            {
                case Quote1Message.Service:
                    if (list.QuoteListenerCount == 0)
                        fDOnUnsubscribe(this, new string[] { instrumentName }, new int[] { Quote1Message.Service }, new object[] {});
                    break;
                case Quote2Message.Service:
                    if (list.Quote2ListenerCount == 0)
                        fDOnUnsubscribe(this, new string[] { instrumentName }, new int[] { Quote2Message.Service }, new object[] {});
                    break;
                case Quote4Message.Service:
                    if (key == null)
                    {
                        if (list.OptionListenerCount == 0)
                            fDOnUnsubscribe(this, new string[] { instrumentName }, new int[] { Quote4Message.Service }, new object[] {});
                    }
                    else if (list.GetOptionListenerCount(key) == 0 && optionCount > 0)
                    {
                        // extendedParams identifies the day option whose last listener just left.
                        fDOnUnsubscribe(this, new string[] { instrumentName }, new int[] { Quote4Message.Service }, extendedParams);
                    }
                    break;
                case Quote3Message.Service:
                    if (list.TradeListenerCount == 0)
                        fDOnUnsubscribe(this, new string[] { instrumentName }, new int[] { Quote3Message.Service }, new object[] {});
                    break;
            }
        }


        /// <summary>
        /// False for null or empty names, unknown symbols, and service codes other than the four
        /// quote services.
        /// </summary>
        internal bool HasSubscribers(string instrumentName, int eventType)
        {
            if (!string.IsNullOrEmpty(instrumentName) && this.cacheList.ContainsKey(instrumentName))
            {
                CashList list = this.cacheList[instrumentName];
                switch (eventType)
                {
                    case Quote1Message.Service: return list.QuoteListenerCount > 0;
                    case Quote2Message.Service: return list.Quote2ListenerCount > 0;
                    case Quote4Message.Service: return list.OptionListenerCount > 0;
                    case Quote3Message.Service: return list.TradeListenerCount > 0;
                }
            }

            return false;
        }


        /// <summary>
        /// Handles one buffered message: collects every recipient and updates the last-message
        /// stores under the lock, then delivers outside it so slow listeners do not hold the lock.
        /// Multi-instrument symbols go only to the parent's instrument object; a symbol with no
        /// CashList just refreshes quote1Cache or quote3Cache.
        /// </summary>
        protected override void	OnProcess(object message)
        {
            QuoteMessage quoteMessage = (QuoteMessage)message;
            // Code 107 messages only update the server time zone and are not routed further.
            if (quoteMessage.Code == 107)
            {
                QuoteTimeZoneMessage messageTimeZone = (QuoteTimeZoneMessage)message;
                if (messageTimeZone != null)
                    FserverTimeZone = messageTimeZone.TimeZone;
                return;
            }

            string symbol = quoteMessage.Symbol;

            // Option quotes are filed under their underlier, matching the CashList they were
            // subscribed through.
            if (quoteMessage.Type == Quote4Message.Service)
            {
                symbol = ((Quote4Message)quoteMessage).Underlier;
            }
            

            List<IQuoteListener> toSend = new List<IQuoteListener>();

            lock (this)
            {
                CashList cashList = cacheList.ContainsKey(symbol) ? cacheList[symbol] : null;

                if (ParentMultiCache.IsMultiInstrument(symbol))
                {
                    IInstrument instr = ParentMultiCache.getInstrumentByName(symbol);
                    toSend.Add((IQuoteListener)instr);
                }
                else if (cashList != null)
                {
                    // The vendor instrument, when found, also receives quote and trade messages
                    // after the history items.
                    IInstrument dataInstr = cache.getInstrumentByName(cashList.Symbol);
                    if (quoteMessage.Type == Quote1Message.Service)
                    {
                        for (int i = 0; i < cashList.CashItems.Count; i++)
                        {
                            toSend.Add((IQuoteListener)cashList.CashItems[i]);
                        }
                        if (dataInstr != null)
                            toSend.Add((IQuoteListener)dataInstr);
                        cashList.LastQuote = (Quote1Message)quoteMessage;
                        // quote1Cache is written here too, so the fallback in GetLastQuote stays
                        // current.
                        quote1Cache[symbol] = (Quote1Message)quoteMessage;
                    }
                    else if (quoteMessage.Type == Quote3Message.Service)
                    {
                        for (int i = 0; i < cashList.CashTics.Count; i++)
                        {
                            toSend.Add((IQuoteListener)cashList.CashTics[i]);
                        }
                        if (dataInstr != null)
                            toSend.Add((IQuoteListener)dataInstr);
                        cashList.LastTrade = (Quote3Message)quoteMessage;
                        quote3Cache[symbol] = (Quote3Message)quoteMessage;
                    }
                    else if (quoteMessage.Type == Quote2Message.Service)
                    {
                        toSend.Add((IQuoteListener)cashList.Level2);
                        cashList.LastLevel2 = (Quote2Message)quoteMessage;
                    }
                    else if (quoteMessage.Type == Quote4Message.Service)
                    {
                        toSend.Add((IQuoteListener)cashList.Option);
                        cashList.LastOption = (Quote4Message)quoteMessage;
                    }
                }
                else
                {
                    if (quoteMessage.Type == Quote1Message.Service)
                        quote1Cache[symbol] = (Quote1Message)quoteMessage;
                    else if (quoteMessage.Type == Quote3Message.Service)
                        quote3Cache[symbol] = (Quote3Message)quoteMessage;
                }
            }

            // Each listener gets its own try block, so an exception is logged and the remaining
            // listeners still receive the message.
            foreach (IQuoteListener listener in toSend)
            {
                try
                {
                    listener.newQuote(quoteMessage);
                }
                catch (Exception ex)
                {
                    Utils.log("QuoteCache::OnProcess. Listener {0}, Message: {1}", listener, ex.Message);
                }
            }
            // Registry listeners are notified last, possibly on the GUI thread.
            this.NotifyQuoteListeners(quoteMessage);
        
        }


        /// <summary>
        /// When false, OnQuote always calls listeners on the processing thread.
        /// </summary>
        private bool useGUIInvoker = true;
        public bool UseGUIInvoker
        {
            get { return useGUIInvoker; }
            set { useGUIInvoker = value; }
        }
        /// <summary>
        /// The parent's control wins whenever a parent is set; the setter only stores FGUIInvoker,
        /// which is returned while ParentMultiCache is null.
        /// </summary>
        public Control GUIInvoker
        {
            get
            {
                if (ParentMultiCache == null)
                    return FGUIInvoker;
                else
                    return ParentMultiCache.GUIInvoker;
            }
            set { FGUIInvoker = value; }
        }
        public Control FGUIInvoker;
        /// <summary>
        /// The try wraps the whole loop, so the first listener that throws ends delivery to the
        /// rest of the array and the exception is discarded.
        /// </summary>
        private void NewQuoteFunction(IQuoteListener[] listeners, QuoteMessage quote)
        {
            try
            {
                foreach (IQuoteListener listener in listeners)
                {                    
                    listener.newQuote(quote);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Marshals delivery to the control's thread with BeginInvoke when called from another
        /// thread; that call returns without waiting. On the control's own thread, with no control,
        /// or with UseGUIInvoker off, listeners run synchronously.
        /// </summary>
        protected virtual void OnQuote(IQuoteListener[] listeners, QuoteMessage quote)
        {
            if (useGUIInvoker)
            {
                if (GUIInvoker != null)
                {                    
                    if (GUIInvoker.InvokeRequired)
                        GUIInvoker.BeginInvoke(new NewQuoteDelegate(NewQuoteFunction), new object[] { listeners, quote });
                    else
                        NewQuoteFunction(listeners, quote);
                }
                else
                    NewQuoteFunction(listeners, quote);

            }
            else
                NewQuoteFunction(listeners, quote);


        }
        /// <summary>
        /// Looks up two registry keys: the general symbol$service key and, for option quotes with a
        /// nonzero ExpDay, the key of that exact contract. The general list is copied to an array
        /// under the lock, so listeners can subscribe or unsubscribe during delivery without
        /// disturbing the loop. A day option listener thus gets only quotes whose contract key
        /// equals the one built at subscription.
        /// </summary>
        private void NotifyQuoteListeners(QuoteMessage quote)
        {
            String key = GetKey(quote);
            IQuoteListener[] toCommonNotify = null;
            lock (quoteListeners)
            {
                if (this.quoteListeners.ContainsKey(key))
                {
                    toCommonNotify = this.quoteListeners[key].ToArray();
                }
            }

            if (toCommonNotify != null)
            {
                OnQuote(toCommonNotify, quote);
            }


            toCommonNotify = null;
            if((quote is Quote4Message) && ((Quote4Message)quote).ExpDay !=0 )
            {
                key = GetOptionKey((Quote4Message)quote);
                if (this.quoteListeners.ContainsKey(key))
                {                
                    toCommonNotify = this.quoteListeners[key].ToArray();
                }
            }

            if (toCommonNotify != null)
            {
                OnQuote(toCommonNotify, quote);
            }
        }

        #region IPFMessageListener Members

        /// <summary>
        /// Queues the message with the base BufferedProcessor's Push; ProcessNewMessage below runs
        /// OnProcess directly on the caller's thread instead.
        /// </summary>
        public void newMessage(Message message)
        {
            this.Push(message);
        }

        #endregion

        #region Event messages methods

        public void ProcessNewMessage(Message message)
        {
            OnProcess(message);
        }

        public void SendEventMessage(string sender, string messageName, string messageContent)
        {
        }

        public void SendEventMessage(string sender, ReportMessageType reportMessageType, params string[] args)
        {
        }

        #endregion

        
        /// <summary>
        /// After the vendor part is removed, true for a seven-character name with '/' as its fourth
        /// character, e.g. "ABC/DEF"; "ABC/DE" fails on length.
        /// </summary>
        public bool IsFX(string symbol)
        {
            symbol = MultiDataCache.RemoveVendorName(symbol);
            return symbol.Length == "EU0/USD".Length && symbol[3] == '/';
        }

        /// <summary>
        /// After the vendor part is removed, option names start with '+' and future names with '/';
        /// an empty name is neither.
        /// </summary>
        public bool IsFutureOrOption(string symbol)
        {
            symbol = MultiDataCache.RemoveVendorName(symbol);
            return IsOptionSymbol(symbol) || IsFutureSymbol(symbol);
        }

        public bool IsOptionSymbol(string symbol)
        {
            symbol = MultiDataCache.RemoveVendorName(symbol);
            return symbol.Length > 0 && symbol[0] == '+';
        }

        public bool IsFutureSymbol(string symbol)
        {
            symbol = MultiDataCache.RemoveVendorName(symbol);
            return symbol.Length > 0 && symbol[0] == '/';
        }

        public string formatPrice(double price, string instr)
        {
            if (ParentMultiCache != null)
                return ParentMultiCache.formatPrice(price, instr);
            return "";
        }

        /// <summary>
        /// Null without a parent; otherwise the parent's data cache for VendorName supplies the
        /// sorted names.
        /// </summary>
        public string[] getSortedInstruments()
        {
            if (ParentMultiCache != null)
                return ParentMultiCache.GetDataCache(VendorName).getSortedInstrumNames();
            return null;
        }

        public void GetNames(ref string[] programs, ref string[] names, ProjectType projType)
        {
        }

        /// <summary>
        /// Gets or creates the history item through the indexer and calls BeginReload on it, while
        /// GetDataNew below calls Reload instead. When Utils.reloadCharts is set, downloading is
        /// forced whatever the argument says.
        /// </summary>
        public CashItem BeginGetDataNew(string InstrumentName, int tictype, int maxx, EventHandler callBack, bool forceDownload, bool isCustom, bool loadOffline, ReloadHistoryParams historyParams)
        {
            if (Utils.reloadCharts)
                forceDownload = true;
            CashItem cash = this[InstrumentName, tictype, isCustom];
            cash.BeginReload(maxx, callBack, forceDownload, historyParams);
            return cash;

        }

        public CashItem GetDataNew(string InstrumentName, int tictype, int maxx, EventHandler callBack, bool forceDownload, bool isCustom, bool loadOffline, ReloadHistoryParams historyParams)
        {
            if (Utils.reloadCharts)
                forceDownload = true;
            CashItem cash = this[InstrumentName, tictype, isCustom];
            cash.Reload(maxx, callBack, forceDownload, historyParams);
            return cash;
        }

        /// <summary>
        /// Both overloads cast the registry entry to Processor; a non-null entry of another type
        /// throws InvalidCastException.
        /// </summary>
        public Processor GetIndicatorModule(string name)
        {
            return (Processor)IndicatorManager.Get(name);
        }

        public Processor GetIndicatorModule(string name, ProjectType projType)
        {
            return (Processor)IndicatorManager.Get(name, projType);
        }

        /// <summary>
        /// Custom requests never take the early return, since its condition requires !isCustom.
        /// Otherwise the indicator is detached and disposed, rebound to the new symbol, period and
        /// history type, and reattached through AddIndicator; a null or empty symbol leaves it
        /// detached and returns null.
        /// </summary>
        public IIndicator ReplaceIndicator(IIndicator indicator, string symbol, int period, bool isCustom, bool offline)
        {
            if (indicator.Parent != null &&
                indicator.Parent.Parent == this &&
                indicator.Symbol == symbol && indicator.Period == period &&
                indicator.Parent.IsCustom == isCustom &&
                !isCustom) return indicator;//если не сменились параметры, то оставляем тот же самый
            //индикатор перезалючается поэтому нужно его отменить
            RemoveIndicator(indicator);
            if (symbol != null && symbol.Length > 0)
            {
                indicator.Symbol = symbol;
                indicator.Period = period;
                indicator.HistoryType = GetHistoryType(symbol);
                return AddIndicator(indicator, isCustom, offline);
            }
            return null;
        }

        /// <summary>
        /// Unlike ReplaceIndicator, detaches the old indicator without disposing it and attaches a
        /// fresh registry instance of the same name. For PTL indicators the old Properties are
        /// passed to the new one through callBack before it is attached.
        /// </summary>
        public IIndicator UpdateIndicator(IIndicator indicator, string symbol, 
                                                      int period, 
                                                      bool isCustom,
                                                      bool offline)
        {
            RemoveIndicator(indicator, false);
            if (symbol != null && symbol.Length > 0)
            {
                IIndicator new_indicator = (IIndicator)GetIndicatorModule(indicator.Name);
                new_indicator.Symbol = symbol;
                new_indicator.Period = period;
                new_indicator.HistoryType = GetHistoryType(symbol);
                if (indicator is PTLIndicator)
                {
                    ((PTLIndicator)new_indicator).callBack(((PTLIndicator)indicator).Properties);
                }
                return AddIndicator(new_indicator, isCustom, offline);
            }
            return null;
        }

        /// <summary>
        /// Finds or creates the history item like the indexer, but with the indicator's own
        /// HistoryType. The value returned by AddInd replaces the argument; a null result is
        /// returned without Refresh.
        /// </summary>
        public IIndicator AddIndicator(IIndicator indicator, bool isCustom, bool offline)
        {
            lock (this)
            {
                CashItem cash = null;
                if (parentCache.Contains(indicator.Symbol))
                {
                    cash = parentCache.GetCashItem(indicator.Symbol, indicator.Period, isCustom);
                }
                else
                {
                    AddCash(indicator.Symbol, indicator.HistoryType);
                    if (!cacheList.ContainsKey(indicator.Symbol))
                    {
                        return null;
                    }
                    CashList cashList = cacheList[indicator.Symbol];
                    cash = cashList.GetCashItem(indicator.Symbol, indicator.Period, indicator.HistoryType, isCustom);
                }
                indicator = cash.AddInd(indicator);
                if (indicator != null)
                    indicator.Refresh();
                return indicator;
            }
        }

        /// <summary>
        /// Detaches the indicator from its parent history item and disposes it when dispose is
        /// true; a null indicator or missing parent gives null. The one-argument overload below
        /// always disposes.
        /// </summary>
        public IIndicator RemoveIndicator(IIndicator indicator, bool dispose)
        {
            lock (this)
            {
                if (indicator != null)
                {
                    CashItem cash = indicator.Parent;
                    if (cash != null)
                    {
                        return cash.RemoveInd(indicator, dispose);
                    }
                    return null;
                }
            }
            return null;
        }

        public IIndicator RemoveIndicator(IIndicator indicator)
        {
            lock (this)
            {
                if (indicator != null)
                {
                    CashItem cash = indicator.Parent;
                    if (cash != null)
                    {
                        return cash.RemoveInd(indicator, true);
                    }
                    return null;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Registry key for a plain subscription, e.g. "ABC" with service 1 gives "ABC$1".
        /// RenameInstrument relies on the symbol being the part before the first '$'.
        /// </summary>
        internal static string GetKey(string InstrumentName, int eventType)
        {
            return InstrumentName+"$"+eventType;
        }

        /// <summary>
        /// Reads extendedParams[1] as the expiry DateTime, [2] as strike text and [3] as the option
        /// type; index 0 is not part of the key. E.g. symbol "ABC", service s, strike "12.50000"
        /// and type 1 give "ABC$s$&lt;date key&gt;$12.50000$1". The casts throw when those slots
        /// hold other types.
        /// </summary>
        public static string GetOptionKey(string symbol, int service, params object[] extendedParams)
        {
            DateTime expDate = (DateTime)extendedParams[1];
            string str = extendedParams[2].ToString();
            int optType = (int)extendedParams[3];
            return symbol + "$" + service + "$" + OptionCashItem.GetKey(expDate.Month, expDate.Year, expDate.Day) + "$" + str + "$" + optType;
        }

        /// <summary>
        /// Builds the same layout from an incoming option quote, starting from underlier$type. The
        /// strike is formatted with five decimals like the text SubscribeDayOption stores, so 12.5
        /// becomes "12.50000" on both sides.
        /// </summary>
        private string GetOptionKey(Quote4Message quote)
        {
            string key = GetKey(quote);
            key += "$" + OptionCashItem.GetKey(quote.ExpMonth, quote.ExpYear, quote.ExpDay);
            key += "$" + quote.StrikePrice.ToString("f5");
            key += "$" + quote.PutCall;
            return key;
        }

        /// <summary>
        /// Option quotes use their underlier instead of their own symbol, so they reach listeners
        /// registered on the underlying name.
        /// </summary>
        private string GetKey(QuoteMessage quote)
        {
            string symbol = quote.Symbol;
            if (quote.Type == Quote4Message.Service)
            {
                symbol = ((Quote4Message)quote).Underlier;
            }
            return GetKey(symbol, quote.Type);
        }

        #region internal quote stream methods
        /// <summary>
        /// Subscribes a listener to one day option contract of an underlier, ignoring strikes of
        /// zero or below and underliers the parent does not know. The array holds the day service
        /// code, expiry, five-decimal strike text and option type, the layout GetOptionKey reads.
        /// </summary>
        public void SubscribeDayOption(IQuoteListener listener, string symbol, DateTime expDate, decimal strikePrice, int optType)
        {
            if (strikePrice <= 0)
                return;
            IInstrument instrum = ParentMultiCache.getInstrumentByName(symbol);
            if (instrum == null)
                return;
            addListener(symbol, listener, Quote4Message.Service, new object[] { (int)OptionSymbol.Service.Day, expDate, strikePrice.ToString("f5"), optType });
        }
        /// <summary>
        /// Same checks and parameter layout as SubscribeDayOption, so the key built for removal
        /// equals the one built for subscription.
        /// </summary>
        public void UnsubscribeDayOption(IQuoteListener listener, string symbol, DateTime expDate, decimal strikePrice, int optType)
        {
            if (strikePrice <= 0)
                return;
            IInstrument instrum = ParentMultiCache.getInstrumentByName(symbol);
            if (instrum == null)
                return;
            removeListener(symbol, listener, Quote4Message.Service, new object[] { (int)OptionSymbol.Service.Day, expDate, strikePrice.ToString("f5"), optType });
        }

        /// <summary>
        /// Session-less variants: the null session id means no session is recorded or removed in
        /// the CashList.
        /// </summary>
        public void addListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams)
        {
            AddListener(null, InstrumentName, flag, listener, extendedParams);
        }
        public void removeListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams)
        {
            RemoveListener(null, InstrumentName, flag, listener, extendedParams);
        }

        /// <summary>
        /// Registers the listener under the contract key when the parameters describe a valid day
        /// option, else under symbol$service; a listener is stored once per key. For plain
        /// subscriptions extendedParams becomes null, so AddListenerSession and the subscribe
        /// handler see no contract details. The CashList bookkeeping runs after the registry lock
        /// is released.
        /// </summary>
        public void AddListener(string sessionId, string symbol, int service, IQuoteListener listener, params object[] extendedParams)
        {
            string key;
            lock (quoteListeners)
            {
                key = null;
                List<IQuoteListener> list = null;
                if (service == Quote4Message.Service && extendedParams.Length > 0 && OptionCashItem.IsCorrectDayOptionParams(extendedParams))
                {
                    key = GetOptionKey(symbol, service, extendedParams);
                }
                else
                {
                    key = GetKey(symbol, service);
                    extendedParams = null;
                }

                if (!this.quoteListeners.ContainsKey(key))
                {
                    this.quoteListeners[key] = new List<IQuoteListener>();
                }
                list = this.quoteListeners[key];
                if (list != null && !list.Contains(listener))
                {
                    list.Add(listener);
                }
            }

            AddListenerSession(sessionId, symbol, service, listener, extendedParams);
        }
        /// <summary>
        /// Removes from the registry under the matching key; an emptied list stays in the
        /// dictionary. The original extendedParams go to RemoveListenerSession, which repeats the
        /// day option check itself.
        /// </summary>
        public void RemoveListener(string sessionId, string symbol, int service, IQuoteListener listener, params object[] extendedParams)
        {
            string key;
            lock (quoteListeners)
            {
                key = null;
                if (service == Quote4Message.Service && extendedParams.Length > 0 && OptionCashItem.IsCorrectDayOptionParams(extendedParams))
                {
                    key = GetOptionKey(symbol, service, extendedParams);
                }
                else
                {
                    key = GetKey(symbol, service);
                }
                if (this.quoteListeners.ContainsKey(key))
                    this.quoteListeners[key].Remove(listener);
            }

            RemoveListenerSession(sessionId, symbol, service, listener, extendedParams);
        }

        public MultiDataCache ParentMultiCache { get; set; }

        /// <summary>
        /// The parent's per-vendor stream takes precedence here and in HistoryStream; a value given
        /// to the setter is used only while no parent is set.
        /// </summary>
        public IQuoteStream QuoteStream
        {
            get
            {
                if (ParentMultiCache == null)
                    return fQuoteStream;
                return ParentMultiCache.QuoteStream(VendorName);
            }
            set
            {
                this.fQuoteStream = value;
            }
        }

        public IHistoryStream HistoryStream
        {
            get
            {
                if (ParentMultiCache == null)
                    return fHistoryStream;
                return ParentMultiCache.HistoryStream(VendorName);
            }
            set
            {
                this.fHistoryStream = value;
            }
        }


        #endregion


        /// <summary>
        /// Moves the symbol's CashList to the new name, then rekeys every registry entry whose part
        /// before the first '$' is the old name, so "ABC$1" becomes "XYZ$1" with its listener list
        /// kept. Matching keys are collected first, since the dictionary cannot be changed while
        /// its keys are enumerated.
        /// </summary>
        public void RenameInstrument(string oldName, string newName)
        {
            lock (cacheList)
            {
                if (cacheList.ContainsKey(oldName))
                {
                    CashList list = cacheList[oldName];
                    cacheList[newName] = list;
                    cacheList.Remove(oldName);
                }
            }

            List<String> oldNames = new List<string>();
            foreach (string key in quoteListeners.Keys)
            {
                if (key.ToString().Substring(0, key.ToString().IndexOf('$')) == oldName)
                    oldNames.Add(key.ToString());
            }

            if (oldNames.Count == 0)
                return;

            for (int i = 0; i < oldNames.Count; i++)
            {
                // The new key is the old key with occurrences of the old prefix replaced by the
                // new name.
                String newKey = oldNames[i].Replace(oldNames[i].Substring(0, oldNames[i].IndexOf('$')), newName);
                lock (quoteListeners)
                {
                    quoteListeners[newKey] = quoteListeners[oldNames[i]];
                    quoteListeners.Remove(oldNames[i]);
                }
            }
        }
    }
}
