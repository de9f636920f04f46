/*
 * Keeps the data and quote caches of every open connection side by side and offers them to the
 * program as one cache. FNames fixes the order: the first name's pair is the active one, and an
 * offline pair built by LoadDataCache from saved files stands in while no connection exists. Calls
 * that carry a symbol or id are routed by a "(VENDOR)" suffix to one cache, or else search the
 * caches in order; list members join the lists of all caches. AddCache and RemoveCache attach and
 * detach the relay handlers, and a removed connection's quote cache is kept so its listeners are
 * subscribed again on reconnect. The name list and dictionaries are guarded by FSync; the other
 * collections lock themselves and hand out copies.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using Message = com.bravoro.zendetro.message.Message;

namespace com.bravoro.zendetro
{
    /// <summary>
    /// Multi-connection facade over the per-connection caches: one BaseDataCache and one QuoteCache
    /// per connection name, plus an offline pair filled from the saved instruments. Members that
    /// BaseDataCache has are answered by the active (first) connection's cache, lookups by id or name
    /// search every cache, and lists join all caches. It also owns the indicator manager, the
    /// strategies, autobrokers and multi-instruments, and relays the caches' events.
    /// Names may carry the vendor as a suffix, "EUR/USD(EMULATOR)".
    /// </summary>
    public class MultiDataCache : IQuoteListenerController, IDisposable
    {
        /// <summary>
        /// The offline pair's vendor name. HistoryStream maps it to FOfflineVendor, and
        /// GetDataCache and GetQuoteCache find the offline pair by it only after the connection
        /// dictionaries.
        /// </summary>
        private const string OFFLINE_NAME = "OFFLINE";
        /// <summary>
        /// These files sit in the directory given to SaveDataCaches and LoadDataCache.
        /// </summary>
        private const string INSTRUMENTS_FILE = "instruments.dat";
        private const string INSTRUMENT_TYPES_FILE = "instrumentTypes.dat";

        /// <summary>
        /// FSync guards FNames and the three dictionaries. It is held only for the dictionary work;
        /// cache calls and events run outside it.
        /// </summary>
        private readonly object FSync = new object();
        /// <summary>
        /// The order in which names were added; index 0 is the active connection. AddCache and
        /// RemoveCache change this list and FDataCaches and FQuoteCaches together, so all three
        /// always hold the same names.
        /// </summary>
        private readonly List<string> FNames = new List<string>();
        private readonly Dictionary<string, BaseDataCache> FDataCaches = new Dictionary<string, BaseDataCache>();
        private readonly Dictionary<string, QuoteCache> FQuoteCaches = new Dictionary<string, QuoteCache>();
        // Quote caches of connections taken out of the list, kept with their listeners (charts,
        // quotes tables, order entries) for the connection's next cache pair.
        private readonly Dictionary<string, QuoteCache> FDroppedQuoteCaches = new Dictionary<string, QuoteCache>();

        /// <summary>
        /// The offline pair stays null until LoadDataCache runs.
        /// </summary>
        private BaseDataCache FOfflineDataCache;
        private QuoteCache FOfflineQuoteCache;
        private IHistoryStream FOfflineVendor;
        /// <summary>
        /// Keys are the instrument name plus "(VENDOR)"; the type table uses the type id plus
        /// "(VENDOR)".
        /// </summary>
        private Hashtable FOfflineInstrumentMessages = new Hashtable();
        private Hashtable FOfflineInstrumentTypeMessages = new Hashtable();

        private readonly RulesSet FRules = new RulesSet();
        private Control FGUIInvoker;
        private User FActiveUser;

        private readonly IndicatorManager FIndicatorManager = new IndicatorManager();
        private readonly EventsCache FEventsCache = new EventsCache();
        private readonly AccountsGroupManager FAccountsGroupManager = new AccountsGroupManager();
        private MessagesManager FMessagesManager;
        private readonly PreferenceManager FPreferenceManager;

        private readonly List<Strategy> FStrategies = new List<Strategy>();
        private readonly List<AutoBroker> FAutoBrokers = new List<AutoBroker>();
        private readonly List<IChartProvider> FCharts = new List<IChartProvider>();
        private readonly List<MultiInstrument> FMultiInstruments = new List<MultiInstrument>();
        private readonly List<IMessageListener> FListeners = new List<IMessageListener>();
        /// <summary>
        /// Read by OnStrategyEdit when it decides whether to raise StrategyEdit.
        /// </summary>
        private bool FRemoveStrategyQuiteMode;

        public MultiDataCache()
        {
            FRules.ReinitRules();
            FPreferenceManager = new PreferenceManager(this);
            FMessagesManager = new MessagesManager(this);
        }

        #region vendor names in symbols

        /// <summary>
        /// "EUR/USD(EMULATOR)" gives "EMULATOR"; a name without the suffix gives null.
        /// </summary>
        public static string ParseVendorName(string name)
        {
            // The name must end in ")" and contain "(". For "EUR/USD(EMULATOR)", "(" is at 7 and
            // the length is 17, so Substring(8, 17 - 7 - 2) gives "EMULATOR".
            if (string.IsNullOrEmpty(name) || !name.EndsWith(")"))
                return null;
            int i = name.LastIndexOf('(');
            if (i < 0)
                return null;
            return name.Substring(i + 1, name.Length - i - 2);
        }

        /// <summary>
        /// "EUR/USD(EMULATOR)" gives "EUR/USD"; a name without the suffix is returned as it is.
        /// </summary>
        public static string RemoveVendorName(string name)
        {
            if (string.IsNullOrEmpty(name) || !name.EndsWith(")"))
                return name;
            int i = name.LastIndexOf('(');
            if (i < 0)
                return name;
            // Everything from the last "(" on is dropped, so "A(B)(C)" gives "A(B)".
            return name.Substring(0, i);
        }

        #endregion

        #region caches

        /// <summary>
        /// Names of the connection caches, in the order they were added.
        /// </summary>
        public string[] VendorNames
        {
            // A copy is returned under the lock, so callers such as RefactorCache and Dispose can
            // remove caches while they loop over it.
            get { lock (FSync) { return FNames.ToArray(); } }
        }

        private List<BaseDataCache> DataCaches
        {
            get
            {
                lock (FSync)
                {
                    // The list is built in FNames order, so the active cache comes first.
                    List<BaseDataCache> result = new List<BaseDataCache>(FNames.Count);
                    foreach (string name in FNames)
                        result.Add(FDataCaches[name]);
                    return result;
                }
            }
        }

        private List<QuoteCache> QuoteCaches
        {
            get
            {
                lock (FSync)
                {
                    List<QuoteCache> result = new List<QuoteCache>(FNames.Count);
                    foreach (string name in FNames)
                        result.Add(FQuoteCaches[name]);
                    return result;
                }
            }
        }

        /// <summary>
        /// The active connection's cache (the first one added); the offline cache while no
        /// connection has a cache.
        /// </summary>
        public BaseDataCache DCache
        {
            get
            {
                lock (FSync)
                {
                    // The first connection added stays active until it is removed; then the next
                    // one in the list takes its place.
                    if (FNames.Count > 0)
                        return FDataCaches[FNames[0]];
                    // With no connection and no LoadDataCache call yet, this is null.
                    return FOfflineDataCache;
                }
            }
        }

        public QuoteCache QCache
        {
            get
            {
                lock (FSync)
                {
                    if (FNames.Count > 0)
                        return FQuoteCaches[FNames[0]];
                    return FOfflineQuoteCache;
                }
            }
        }

        public BaseDataCache OfflineDataCache
        {
            get { return FOfflineDataCache; }
        }

        public QuoteCache OfflineQuoteCache
        {
            get { return FOfflineQuoteCache; }
        }

        /// <summary>
        /// True while no connection has a cache, so the data shown comes from the saved instruments.
        /// </summary>
        public bool Offline
        {
            get { lock (FSync) { return FNames.Count == 0; } }
        }

        public bool IsSingleConnection
        {
            // This is also true with no connection at all.
            get { lock (FSync) { return FNames.Count <= 1; } }
        }

        public BaseDataCache GetDataCache(string name)
        {
            if (name == null)
                return null;
            lock (FSync)
            {
                BaseDataCache result;
                // Connections are checked first. The offline pair matches only by its VendorName,
                // checked outside the lock.
                if (FDataCaches.TryGetValue(name, out result))
                    return result;
            }
            if (FOfflineDataCache != null && FOfflineDataCache.VendorName == name)
                return FOfflineDataCache;
            return null;
        }

        public QuoteCache GetQuoteCache(string name)
        {
            if (name == null)
                return null;
            lock (FSync)
            {
                QuoteCache result;
                if (FQuoteCaches.TryGetValue(name, out result))
                    return result;
            }
            if (FOfflineQuoteCache != null && FOfflineQuoteCache.VendorName == name)
                return FOfflineQuoteCache;
            return null;
        }

        /// <summary>
        /// The cache named by the vendor suffix of the string, else the active cache.
        /// </summary>
        public BaseDataCache GetDataCacheByString(string name)
        {
            // A name without a suffix, or with a vendor that is not connected, falls back to the
            // active cache. Both "EUR/USD" and "EUR/USD(X)" with X absent reach DCache.
            BaseDataCache result = GetDataCache(ParseVendorName(name));
            return result != null ? result : DCache;
        }

        private QuoteCache GetQuoteCacheByString(string name)
        {
            QuoteCache result = GetQuoteCache(ParseVendorName(name));
            return result != null ? result : QCache;
        }

        /// <summary>
        /// Creates the cache pair for a connection; an existing pair is kept. A connection added
        /// again gets back its dropped quote cache, so its listeners are asked for again at
        /// InitCache as after a lost connection.
        /// </summary>
        public void AddCache(string name)
        {
            QuoteCache qc;
            lock (FSync)
            {
                // An existing pair is kept unchanged, together with its listeners.
                if (FDataCaches.ContainsKey(name))
                    return;
                // A quote cache parked by RemoveCache under this name is taken back, with the
                // listeners it still holds.
                if (FDroppedQuoteCaches.TryGetValue(name, out qc))
                    FDroppedQuoteCaches.Remove(name);
            }
            // RemoveCache took the relay handlers off the parked cache, so they are attached again
            // here. A new quote cache attaches them itself in CreateQuoteCache.
            qc = qc != null ? AttachQuoteCache(qc) : CreateQuoteCache(name);
            BaseDataCache dc = new BaseDataCache(qc, false);
            dc.VendorName = name;
            dc.ParentMultiCache = this;
            // The shared branding table is set before ReinitRules, so the cache's rules are built
            // with it.
            dc.RuleSet.BrendingRules = FRules.BrendingRules;
            dc.RuleSet.ReinitRules();
            AttachDataCache(dc);
            // The name is registered only after the handlers are attached. Until then GetDataCache
            // does not return a cache whose events are not yet relayed.
            lock (FSync)
            {
                // The name goes to the end of the list, so the new connection becomes active only
                // when no other is present.
                FNames.Add(name);
                FDataCaches[name] = dc;
                FQuoteCaches[name] = qc;
            }
        }

        /// <summary>
        /// Drops the caches of connections that are no longer in the list and keeps the rest.
        /// </summary>
        public void RefactorCache(List<Connection> connections)
        {
            // A null connection list keeps no names, so every connection cache is removed.
            List<string> keep = new List<string>();
            if (connections != null)
                foreach (Connection c in connections)
                    keep.Add(c.Name);
            // VendorNames is a copy, so removing caches inside the loop does not disturb it.
            foreach (string name in VendorNames)
            {
                if (!keep.Contains(name))
                    RemoveCache(name);
            }
        }

        private void RemoveCache(string name)
        {
            BaseDataCache dc;
            QuoteCache qc;
            lock (FSync)
            {
                // Unknown names are ignored.
                if (!FDataCaches.TryGetValue(name, out dc))
                    return;
                qc = FQuoteCaches[name];
                FNames.Remove(name);
                FDataCaches.Remove(name);
                FQuoteCaches.Remove(name);
                // The quote cache is parked by name for the next AddCache. Parking it again under
                // the same name replaces the older entry.
                FDroppedQuoteCaches[name] = qc;
            }
            // The handlers come off before clean and Dispose, so anything the cache raises while
            // it is emptied no longer reaches this object's subscribers.
            DetachDataCache(dc);
            DetachQuoteCache(qc);
            // The dropped cache's orders and positions leave the kept quote cache.
            dc.clean();
            dc.Dispose();
        }

        /// <summary>
        /// Called when a connection is up: fills the connection's cache with its login table.
        /// </summary>
        public void InitCache(string name, Hashtable pTable)
        {
            // A name without a cache pair, for example one never passed to AddCache, is ignored.
            BaseDataCache dc = GetDataCache(name);
            if (dc == null)
                return;
            // A null table skips the fill, but the event and the resubscription below still
            // happen.
            if (pTable != null)
                dc.InitCache(pTable);
            // The event comes after the fill, so handlers already see the login data in the cache.
            if (onInitCache != null)
                onInitCache(dc, EventArgs.Empty);
            // Symbols whose listeners outlived a lost connection, or its disconnect and connect,
            // are asked for again.
            GetQuoteCache(name).Resubscribe();
        }

        /// <summary>
        /// The new cache is named and given this object as parent before its relay handlers are
        /// attached.
        /// </summary>
        private QuoteCache CreateQuoteCache(string name)
        {
            QuoteCache qc = new QuoteCache();
            qc.VendorName = name;
            qc.ParentMultiCache = this;
            return AttachQuoteCache(qc);
        }

        private QuoteCache AttachQuoteCache(QuoteCache qc)
        {
            // The same instance is returned, so AddCache can use it for both reclaimed and new
            // caches.
            qc.OnSubscribe += new OnQuoteSubscribeDelegate(QuoteCache_OnSubscribe);
            qc.OnUnsubscribe += new OnQuoteSubscribeDelegate(QuoteCache_OnUnsubscribe);
            qc.OnReload += new ReloadDelegate(QuoteCache_OnReload);
            qc.AfterLoad += new LoadDelegate(QuoteCache_AfterLoad);
            return qc;
        }

        private void DetachQuoteCache(QuoteCache qc)
        {
            // A new delegate for the same target and method compares equal to the one added in
            // AttachQuoteCache, so -= removes that subscription.
            qc.OnSubscribe -= new OnQuoteSubscribeDelegate(QuoteCache_OnSubscribe);
            qc.OnUnsubscribe -= new OnQuoteSubscribeDelegate(QuoteCache_OnUnsubscribe);
            qc.OnReload -= new ReloadDelegate(QuoteCache_OnReload);
            qc.AfterLoad -= new LoadDelegate(QuoteCache_AfterLoad);
        }

        #endregion

        #region offline data

        public IHistoryStream OfflineVendor
        {
            get { return FOfflineVendor; }
            set { FOfflineVendor = value; }
        }

        /// <summary>
        /// Saved instrument messages, keyed by name with the vendor suffix.
        /// </summary>
        public Hashtable OfflineInstrumentMessages
        {
            get { return FOfflineInstrumentMessages; }
        }

        public Hashtable OfflineInstrumentTypeMessages
        {
            get { return FOfflineInstrumentTypeMessages; }
        }

        /// <summary>
        /// Reads the instruments saved by SaveDataCaches and builds the offline caches from them.
        /// Missing or unreadable files leave the offline caches empty.
        /// </summary>
        public void LoadDataCache(string dir)
        {
            // ReadTable never returns null; a missing or unreadable file gives an empty table.
            FOfflineInstrumentMessages = ReadTable(dir, INSTRUMENTS_FILE);
            FOfflineInstrumentTypeMessages = ReadTable(dir, INSTRUMENT_TYPES_FILE);

            // The handlers of an earlier offline pair are removed, so it no longer relays after
            // being replaced.
            if (FOfflineQuoteCache != null)
                DetachQuoteCache(FOfflineQuoteCache);
            if (FOfflineDataCache != null)
                DetachDataCache(FOfflineDataCache);
            FOfflineQuoteCache = CreateQuoteCache(OFFLINE_NAME);
            FOfflineDataCache = new BaseDataCache(FOfflineQuoteCache, false);
            FOfflineDataCache.VendorName = OFFLINE_NAME;
            FOfflineDataCache.ParentMultiCache = this;
            FOfflineDataCache.RuleSet.BrendingRules = FRules.BrendingRules;
            FOfflineDataCache.RuleSet.ReinitRules();
            AttachDataCache(FOfflineDataCache);

            foreach (InstrumentTypeMessage tm in FOfflineInstrumentTypeMessages.Values)
                FOfflineDataCache.newMessage(tm);
            foreach (InstrumentMessage im in FOfflineInstrumentMessages.Values)
            {
                // The saved table keeps one entry per vendor, so one plain name can appear several
                // times, as in "EUR/USD(A)" and "EUR/USD(B)". Only the first met is added, and
                // Hashtable order decides which vendor's copy that is.
                if (FOfflineDataCache.getInstrumentByName(im.Name, true) == null)
                    FOfflineDataCache.newMessage(im);
            }
            // The offline cache is the sender, so subscribers can tell this load apart from a
            // connection's.
            if (onLoad != null)
                onLoad(FOfflineDataCache, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the instruments and instrument types of every connection cache, keyed by name
        /// with the vendor suffix; saved entries of vendors not connected now are kept.
        /// </summary>
        public void SaveDataCaches(string dir)
        {
            // An empty or null directory saves nothing.
            if (string.IsNullOrEmpty(dir))
                return;
            // The copies start from the tables saved earlier. Current caches then overwrite their
            // own keys: "EUR/USD(A)" is replaced from A's cache, while "GBP/USD(B)" stays when B
            // is not connected.
            Hashtable instruments = new Hashtable(FOfflineInstrumentMessages);
            Hashtable types = new Hashtable(FOfflineInstrumentTypeMessages);
            // Only connection caches are read, so the offline pair's own instruments are never
            // saved under the offline name.
            foreach (BaseDataCache dc in DataCaches)
            {
                foreach (InstrumentMessage im in dc.GetInstrumentMessages())
                    instruments[im.Name + "(" + dc.VendorName + ")"] = im;
                foreach (InstrumentTypeMessage tm in dc.GetInstrumentTypeMessage())
                    types[tm.TypeId + "(" + dc.VendorName + ")"] = tm;
            }
            // Directory creation and both writes share one try. A failure is logged and leaves the
            // in-memory tables as they were.
            try
            {
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                WriteTable(dir, INSTRUMENTS_FILE, instruments);
                WriteTable(dir, INSTRUMENT_TYPES_FILE, types);
                // The in-memory tables are replaced only after both files have been written.
                FOfflineInstrumentMessages = instruments;
                FOfflineInstrumentTypeMessages = types;
            }
            catch (Exception ex)
            {
                Utils.log("MultiDataCache::SaveDataCaches. Message: {0}", ex.Message);
            }
        }

        private static Hashtable ReadTable(string dir, string file)
        {
            try
            {
                string path = Path.Combine(dir, file);
                if (File.Exists(path))
                {
                    using (FileStream fs = File.OpenRead(path))
                    {
                        // A file holding another type gives null here and falls through to an
                        // empty table.
                        Hashtable result = new BinaryFormatter().Deserialize(fs) as Hashtable;
                        if (result != null)
                            return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.log("MultiDataCache::LoadDataCache. Message: {0}", ex.Message);
            }
            return new Hashtable();
        }

        private static void WriteTable(string dir, string file, Hashtable table)
        {
            // File.Create replaces the whole file.
            using (FileStream fs = File.Create(Path.Combine(dir, file)))
            {
                new BinaryFormatter().Serialize(fs, table);
            }
        }

        /// <summary>
        /// The offline history of the symbol (vendor suffix removed).
        /// </summary>
        public CashItem GetOfflineCashItem(string symbol, int period, bool isCustom)
        {
            // Returns null when the offline pair is not loaded or the symbol is empty.
            if (FOfflineQuoteCache == null || string.IsNullOrEmpty(symbol))
                return null;
            // The offline cache knows instruments by plain name, so the suffix is removed before
            // the lookup.
            return FOfflineQuoteCache[RemoveVendorName(symbol), period, isCustom];
        }

        #endregion

        #region message routing

        /// <summary>
        /// Quotes go to the named connection's quote cache, every other message to its data
        /// cache; a null name means the active connection. Registered listeners see every message.
        /// </summary>
        public void newMessage(string name, Message message)
        {
            // Null messages reach neither the caches nor the listeners.
            if (message == null)
                return;
            if (message is QuoteMessage)
            {
                // A name with no cache leaves qc null. The message then reaches no cache, but the
                // listeners below still get it.
                QuoteCache qc = name != null ? GetQuoteCache(name) : QCache;
                if (qc != null)
                    qc.newMessage(message);
            }
            else
            {
                BaseDataCache dc = name != null ? GetDataCache(name) : DCache;
                if (dc != null)
                    dc.newMessage(message);
            }
            IMessageListener[] listeners;
            // The listeners are copied under the lock. The lock is not held while they run, so a
            // listener can add or remove listeners during its call.
            lock (FListeners)
            {
                listeners = FListeners.ToArray();
            }
            foreach (IMessageListener listener in listeners)
            {
                try
                {
                    listener.newMessage(message);
                }
                catch (Exception ex)
                {
                    Utils.log("MultiDataCache::newMessage. Listener {0}, Message: {1}", listener, ex.Message);
                }
            }
        }

        public void AddListener(IMessageListener listener)
        {
            lock (FListeners)
            {
                // Adding a listener twice has no effect, so each gets a message once.
                if (!FListeners.Contains(listener))
                    FListeners.Add(listener);
            }
        }

        public void RemoveListener(IMessageListener listener)
        {
            lock (FListeners)
            {
                FListeners.Remove(listener);
            }
        }

        #endregion

        #region stream requests

        /// <summary>
        /// These delegates back the custom events below. If several handlers subscribe, calling the
        /// multicast delegate returns the last handler's result.
        /// </summary>
        private GetStreaDelegate onAskForQuoteStream;
        private GetStreaDelegate onAskForOrderStream;
        private GetStreaDelegate onAskForHistoryStream;
        private SendMessageToVendorHandler sendMessageToVendor;

        public event GetStreaDelegate OnAskForQuoteStream
        { add { onAskForQuoteStream += value; } remove { onAskForQuoteStream -= value; } }
        public event GetStreaDelegate OnAskForOrderStream
        { add { onAskForOrderStream += value; } remove { onAskForOrderStream -= value; } }
        public event GetStreaDelegate OnAskForHistoryStream
        { add { onAskForHistoryStream += value; } remove { onAskForHistoryStream -= value; } }
        public event SendMessageToVendorHandler SendMessageToVendorEvent
        { add { sendMessageToVendor += value; } remove { sendMessageToVendor -= value; } }

        public IQuoteStream QuoteStream(string name)
        {
            // With no handler this is null. It is also null when the handler's object is not an
            // IQuoteStream.
            return onAskForQuoteStream != null ? onAskForQuoteStream(name) as IQuoteStream : null;
        }

        public IOrderStream OrderStream(string name)
        {
            return onAskForOrderStream != null ? onAskForOrderStream(name) as IOrderStream : null;
        }

        /// <summary>
        /// The offline cache's history comes from the offline vendor.
        /// </summary>
        public IHistoryStream HistoryStream(string name)
        {
            // Requests for the offline name never reach the handler; the answer is FOfflineVendor,
            // which may be null.
            if (name == OFFLINE_NAME)
                return FOfflineVendor;
            return onAskForHistoryStream != null ? onAskForHistoryStream(name) as IHistoryStream : null;
        }

        public void SendMessageToVendor(string vendorName, Hashtable message)
        {
            if (sendMessageToVendor != null)
                sendMessageToVendor(vendorName, message);
        }

        /// <summary>
        /// These delegates back the subscribe and reload events that the quote caches' handlers
        /// pass on.
        /// </summary>
        private OnQuoteSubscribeDelegate onSubscribe;
        private OnQuoteSubscribeDelegate onUnsubscribe;
        private ReloadDelegate onReload;

        public event OnQuoteSubscribeDelegate OnSubscribe
        { add { onSubscribe += value; } remove { onSubscribe -= value; } }
        public event OnQuoteSubscribeDelegate OnUnsubscribe
        { add { onUnsubscribe += value; } remove { onUnsubscribe -= value; } }
        public event ReloadDelegate OnReload
        { add { onReload += value; } remove { onReload -= value; } }

        private void QuoteCache_OnSubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            // The offline cache's subscriptions are never passed on to a vendor.
            if (sender == FOfflineQuoteCache)
                return;
            if (onSubscribe != null)
                onSubscribe(sender, symbol, services, extendedParams);
        }

        private void QuoteCache_OnUnsubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            if (sender == FOfflineQuoteCache)
                return;
            if (onUnsubscribe != null)
                onUnsubscribe(sender, symbol, services, extendedParams);
        }

        /// <summary>
        /// The offline cache reloads from the offline vendor; the others ask the subscribers.
        /// </summary>
        private void QuoteCache_OnReload(IQuoteListenerController sender, string symbol, int period, int itemType, int count, long from, ref ArrayList data, ref bool showLocalTime, ref int serverOffset, ReloadHistoryParams historyParams)
        {
            if (sender == FOfflineQuoteCache)
            {
                // Without an offline vendor the caller's data stays as passed.
                if (FOfflineVendor != null)
                    data = FOfflineVendor.GetHistory(symbol, itemType, period, count, from, historyParams);
                // The offline path leaves showLocalTime and serverOffset as the caller passed
                // them.
                return;
            }
            if (onReload != null)
                onReload(sender, symbol, period, itemType, count, from, ref data, ref showLocalTime, ref serverOffset, historyParams);
        }

        #endregion

        #region events relayed from the caches

        /// <summary>
        /// This list must stay in step with DetachDataCache. A handler missing there keeps a
        /// removed cache relaying; one missing here means that event is never relayed.
        /// </summary>
        private void AttachDataCache(BaseDataCache dc)
        {
            dc.AddOrderEvent += new OnAddOrderDelegate(DC_AddOrder);
            dc.RemoveOrderEvent += new OnRemoveOrderDelegate(DC_RemoveOrder);
            dc.AddSLOrderEvent += new OnAddOrderDelegate(DC_AddSLOrder);
            dc.RemoveSLOrderEvent += new OnRemoveOrderDelegate(DC_RemoveSLOrder);
            dc.AddTPOrderEvent += new OnAddOrderDelegate(DC_AddTPOrder);
            dc.RemoveTPOrderEvent += new OnRemoveOrderDelegate(DC_RemoveTPOrder);
            dc.ExecuteOrderEvent += new OnRemoveOrderDelegate(DC_ExecuteOrder);
            dc.RefuseExecuteOrderEvent += new OnAddOrderDelegate(DC_RefuseExecuteOrder);
            dc.RefuseCancelOrderEvent += new OnAddOrderDelegate(DC_RefuseCancelOrder);
            dc.AddPositionEvent += new OnAddPositionDelegate(DC_AddPosition);
            dc.RemovePositionEvent += new OnRemovePositionDelegate(DC_RemovePosition);
            dc.AddOrderHistoryEvent += new OnAddOrderHistoryDelegate(DC_AddOrderHistory);
            dc.UpdateOrderHistoryEvent += new OnAddOrderHistoryDelegate(DC_UpdateOrderHistory);
            dc.RemoveOrderHistoryEvent += new OnAddOrderHistoryDelegate(DC_RemoveOrderHistory);
            dc.OnAddInstrumentEvent += new OnAddInstrumentDelegate(DC_AddInstrument);
            dc.OnAddAccountEvent += new OnAddAccountDelegate(DC_AddAccount);
            dc.OnUserUpdateEvent += new UserUpdateDelegate(DC_UserUpdate);
            dc.OnLockUnlockUserEvent += new OnAddUserDelegate(DC_LockUnlockUser);
            dc.OnNewsAddEvent += new OnAddNewsDelegate(DC_NewsAdd);
            dc.OnNewsRemoveEvent += new OnRemoveNewsDelegate(DC_NewsRemove);
            dc.OnAddBrokerDialogEvent += new OnAddBrokerDialogDelegate(DC_AddBrokerDialog);
            dc.OnAddTextMessageEvent += new OnAddTextMessageDelegate(DC_AddTextMessage);
            dc.OnAddEventEvent += new OnAddEventDelegate(DC_AddEvent);
            dc.OnServerMessage += new StringHandler(DC_ServerMessage);
            dc.OnAddPropertyEvent += new AddPropertyDelegate(DC_AddProperty);
            dc.OnLoad += new EventHandler(DC_Load);
        }

        private void DetachDataCache(BaseDataCache dc)
        {
            dc.AddOrderEvent -= new OnAddOrderDelegate(DC_AddOrder);
            dc.RemoveOrderEvent -= new OnRemoveOrderDelegate(DC_RemoveOrder);
            dc.AddSLOrderEvent -= new OnAddOrderDelegate(DC_AddSLOrder);
            dc.RemoveSLOrderEvent -= new OnRemoveOrderDelegate(DC_RemoveSLOrder);
            dc.AddTPOrderEvent -= new OnAddOrderDelegate(DC_AddTPOrder);
            dc.RemoveTPOrderEvent -= new OnRemoveOrderDelegate(DC_RemoveTPOrder);
            dc.ExecuteOrderEvent -= new OnRemoveOrderDelegate(DC_ExecuteOrder);
            dc.RefuseExecuteOrderEvent -= new OnAddOrderDelegate(DC_RefuseExecuteOrder);
            dc.RefuseCancelOrderEvent -= new OnAddOrderDelegate(DC_RefuseCancelOrder);
            dc.AddPositionEvent -= new OnAddPositionDelegate(DC_AddPosition);
            dc.RemovePositionEvent -= new OnRemovePositionDelegate(DC_RemovePosition);
            dc.AddOrderHistoryEvent -= new OnAddOrderHistoryDelegate(DC_AddOrderHistory);
            dc.UpdateOrderHistoryEvent -= new OnAddOrderHistoryDelegate(DC_UpdateOrderHistory);
            dc.RemoveOrderHistoryEvent -= new OnAddOrderHistoryDelegate(DC_RemoveOrderHistory);
            dc.OnAddInstrumentEvent -= new OnAddInstrumentDelegate(DC_AddInstrument);
            dc.OnAddAccountEvent -= new OnAddAccountDelegate(DC_AddAccount);
            dc.OnUserUpdateEvent -= new UserUpdateDelegate(DC_UserUpdate);
            dc.OnLockUnlockUserEvent -= new OnAddUserDelegate(DC_LockUnlockUser);
            dc.OnNewsAddEvent -= new OnAddNewsDelegate(DC_NewsAdd);
            dc.OnNewsRemoveEvent -= new OnRemoveNewsDelegate(DC_NewsRemove);
            dc.OnAddBrokerDialogEvent -= new OnAddBrokerDialogDelegate(DC_AddBrokerDialog);
            dc.OnAddTextMessageEvent -= new OnAddTextMessageDelegate(DC_AddTextMessage);
            dc.OnAddEventEvent -= new OnAddEventDelegate(DC_AddEvent);
            dc.OnServerMessage -= new StringHandler(DC_ServerMessage);
            dc.OnAddPropertyEvent -= new AddPropertyDelegate(DC_AddProperty);
            dc.OnLoad -= new EventHandler(DC_Load);
        }

        /// <summary>
        /// These events are raised by the relay handlers below; with no subscriber nothing happens.
        /// </summary>
        public event OnAddOrderDelegate AddOrderEvent;
        public event OnRemoveOrderDelegate RemoveOrderEvent;
        public event OnAddOrderDelegate AddSLOrderEvent;
        public event OnRemoveOrderDelegate RemoveSLOrderEvent;
        public event OnAddOrderDelegate AddTPOrderEvent;
        public event OnRemoveOrderDelegate RemoveTPOrderEvent;
        public event OnRemoveOrderDelegate ExecuteOrderEvent;
        public event OnAddOrderDelegate RefuseExecuteOrderEvent;
        public event OnAddOrderDelegate RefuseCancelOrderEvent;
        public event OnAddPositionDelegate AddPositionEvent;
        public event OnRemovePositionDelegate RemovePositionEvent;
        public event OnAddOrderHistoryDelegate AddOrderHistoryEvent;
        public event OnAddOrderHistoryDelegate UpdateOrderHistoryEvent;
        public event OnAddOrderHistoryDelegate RemoveOrderHistoryEvent;
        public event OnAddInstrumentDelegate OnAddInstrumentEvent;
        public event OnAddUserDelegate OnAddUserEvent;
        public event OnAddUserDelegate OnUpdateUserEvent;
        public event UserUpdateDelegate OnUserUpdateEvent;
        public event OnAddUserDelegate OnLockUnlockUserEvent;
        public event OnAddNewsDelegate OnNewsAddEvent;
        public event OnRemoveNewsDelegate OnNewsRemoveEvent;
        public event OnAddBrokerDialogDelegate OnAddBrokerDialogEvent;
        public event OnAddTextMessageDelegate OnAddTextMessageEvent;
        public event OnAddEventDelegate OnAddEventEvent;
        public event StringHandler OnServerMessage;
        public event AddPropertyDelegate OnAddPropertyEvent;
        public event LoadDelegate AfterLoad;

        /// <summary>
        /// onLoad is raised both for a cache's OnLoad and by LoadDataCache for the offline pair.
        /// </summary>
        private EventHandler onLoad;
        /// <summary>
        /// Raised only by InitCache, after the connection's cache has been filled.
        /// </summary>
        private EventHandler onInitCache;
        public event EventHandler OnLoad
        { add { onLoad += value; } remove { onLoad -= value; } }
        public event EventHandler OnInitCache
        { add { onInitCache += value; } remove { onInitCache -= value; } }

        /// <summary>
        /// Each relay passes the original cache as sender, so subscribers can tell the connections
        /// apart.
        /// </summary>
        private void DC_AddOrder(BaseDataCache sender, Order order) { if (AddOrderEvent != null) AddOrderEvent(sender, order); }
        private void DC_RemoveOrder(BaseDataCache sender, Order order) { if (RemoveOrderEvent != null) RemoveOrderEvent(sender, order); }
        private void DC_AddSLOrder(BaseDataCache sender, Order order) { if (AddSLOrderEvent != null) AddSLOrderEvent(sender, order); }
        private void DC_RemoveSLOrder(BaseDataCache sender, Order order) { if (RemoveSLOrderEvent != null) RemoveSLOrderEvent(sender, order); }
        private void DC_AddTPOrder(BaseDataCache sender, Order order) { if (AddTPOrderEvent != null) AddTPOrderEvent(sender, order); }
        private void DC_RemoveTPOrder(BaseDataCache sender, Order order) { if (RemoveTPOrderEvent != null) RemoveTPOrderEvent(sender, order); }
        private void DC_ExecuteOrder(BaseDataCache sender, Order order) { if (ExecuteOrderEvent != null) ExecuteOrderEvent(sender, order); }
        private void DC_RefuseExecuteOrder(BaseDataCache sender, Order order) { if (RefuseExecuteOrderEvent != null) RefuseExecuteOrderEvent(sender, order); }
        private void DC_RefuseCancelOrder(BaseDataCache sender, Order order) { if (RefuseCancelOrderEvent != null) RefuseCancelOrderEvent(sender, order); }
        private void DC_AddPosition(BaseDataCache sender, Position position) { if (AddPositionEvent != null) AddPositionEvent(sender, position); }
        private void DC_RemovePosition(BaseDataCache sender, Position position) { if (RemovePositionEvent != null) RemovePositionEvent(sender, position); }
        private void DC_AddOrderHistory(BaseDataCache sender, OrderHistory oh) { if (AddOrderHistoryEvent != null) AddOrderHistoryEvent(sender, oh); }
        private void DC_UpdateOrderHistory(BaseDataCache sender, OrderHistory oh) { if (UpdateOrderHistoryEvent != null) UpdateOrderHistoryEvent(sender, oh); }
        private void DC_RemoveOrderHistory(BaseDataCache sender, OrderHistory oh) { if (RemoveOrderHistoryEvent != null) RemoveOrderHistoryEvent(sender, oh); }
        private void DC_AddInstrument(BaseDataCache sender, IInstrument instr) { if (OnAddInstrumentEvent != null) OnAddInstrumentEvent(sender, instr); }
        private void DC_LockUnlockUser(BaseDataCache sender, User user) { if (OnLockUnlockUserEvent != null) OnLockUnlockUserEvent(sender, user); }
        private void DC_NewsAdd(BaseDataCache sender, News news) { if (OnNewsAddEvent != null) OnNewsAddEvent(sender, news); }
        private void DC_NewsRemove(BaseDataCache sender, News[] news) { if (OnNewsRemoveEvent != null) OnNewsRemoveEvent(sender, news); }
        private void DC_AddBrokerDialog(BaseDataCache sender, BrokerDialogEntry entry) { if (OnAddBrokerDialogEvent != null) OnAddBrokerDialogEvent(sender, entry); }
        private void DC_AddTextMessage(BaseDataCache sender, TextMessage message) { if (OnAddTextMessageEvent != null) OnAddTextMessageEvent(sender, message); }
        private void DC_ServerMessage(string s) { if (OnServerMessage != null) OnServerMessage(s); }
        private void DC_AddProperty(BaseDataCache sender, string name, object value) { if (OnAddPropertyEvent != null) OnAddPropertyEvent(sender, name, value); }
        private void DC_Load(object sender, EventArgs e) { if (onLoad != null) onLoad(sender, e); }
        private void QuoteCache_AfterLoad(QuoteCache sender, CashItem item) { if (AfterLoad != null) AfterLoad(sender, item); }

        /// <summary>
        /// A new account brings its user; the user is announced once.
        /// </summary>
        private void DC_AddAccount(BaseDataCache sender, Account acc)
        {
            // Every added account that has a user raises OnAddUserEvent with that user, so a user
            // with two accounts is reported twice; accounts without a user raise nothing.
            if (acc != null && acc.User != null && OnAddUserEvent != null)
                OnAddUserEvent(sender, acc.User);
        }

        private void DC_UserUpdate(BaseDataCache sender, object[] accounts)
        {
            // Subscribers get the whole account array first, then one OnUpdateUserEvent for each
            // account that has a user.
            if (OnUserUpdateEvent != null)
                OnUserUpdateEvent(sender, accounts);
            if (OnUpdateUserEvent != null && accounts != null)
            {
                foreach (object o in accounts)
                {
                    Account acc = o as Account;
                    if (acc != null && acc.User != null)
                        OnUpdateUserEvent(sender, acc.User);
                }
            }
        }

        /// <summary>
        /// Server events go into the events cache before the subscribers hear of them.
        /// </summary>
        private void DC_AddEvent(BaseDataCache sender, ReportMessage reportMessage)
        {
            FEventsCache.Add(EventsCache.FromReportMessage(reportMessage));
            if (OnAddEventEvent != null)
                OnAddEventEvent(sender, reportMessage);
        }

        #endregion

        #region rules and user

        /// <summary>
        /// Branding rules apply to every cache, the offline one included.
        /// </summary>
        public Hashtable BrendingRules
        {
            get { return FRules.BrendingRules; }
            set
            {
                // FRules keeps the table too, so caches created later by AddCache and
                // LoadDataCache start with it.
                FRules.BrendingRules = value;
                foreach (BaseDataCache dc in DataCaches)
                    dc.RuleSet.BrendingRules = value;
                if (FOfflineDataCache != null)
                    FOfflineDataCache.RuleSet.BrendingRules = value;
            }
        }

        private RulesSet ActiveRules
        {
            get
            {
                BaseDataCache dc = DCache;
                // DCache is null only with no connection and no offline pair; then the shared
                // FRules answers.
                return dc != null ? dc.RuleSet : FRules;
            }
        }

        /// <summary>
        /// Rule questions are answered by the active cache's rules, whatever instrument or
        /// connection they concern.
        /// </summary>
        public bool isAllowed(string name, Hashtable specRuleSet = null)
        {
            return ActiveRules.isAllowed(name, specRuleSet);
        }

        public float getRuleFloatValue(string name, Hashtable specRuleSet)
        {
            return ActiveRules.getRuleFloatValue(name, specRuleSet);
        }

        public string getRuleStringValue(string name, Hashtable specRuleSet)
        {
            return ActiveRules.getRuleStringValue(name, specRuleSet);
        }

        public bool IsRuleExists(string name)
        {
            return ActiveRules.IsRuleExists(name);
        }

        public bool IsUserAdmin()
        {
            return isAllowed(RulesSet.FUNCTION_USERSADMIN, null);
        }

        public User ActiveUser
        {
            get { return FActiveUser; }
            set { FActiveUser = value; }
        }

        public PreferenceManager getPreferenceManager()
        {
            return FPreferenceManager;
        }

        /// <summary>
        /// Execution preferences of the strategies: the cache whose accounts they trade on.
        /// </summary>
        public class PreferenceManager
        {
            private readonly MultiDataCache owner;

            internal PreferenceManager(MultiDataCache owner)
            {
                this.owner = owner;
            }

            public BaseDataCache getAccountExecutionPrefs()
            {
                // The manager holds no preferences of its own: the answer is always the active
                // cache at the time of the call.
                return owner.DCache;
            }
        }

        #endregion

        #region GUI, managers

        public Control GUIInvoker
        {
            get { return FGUIInvoker; }
            set { FGUIInvoker = value; }
        }

        public IndicatorManager IndicatorManager
        {
            get { return FIndicatorManager; }
        }

        public EventsCache EventsCache
        {
            get { return FEventsCache; }
        }

        public AccountsGroupManager AccountsGroupManager
        {
            get { return FAccountsGroupManager; }
        }

        public MessagesManager MessagesManager
        {
            get { return FMessagesManager; }
        }

        #endregion

        #region members answered by the active cache

        /// <summary>
        /// Members without a null check need a cache, meaning a connection or a loaded offline
        /// pair. Those with a check return an empty array or null instead.
        /// </summary>
        public AccountSource AccountSource { get { return DCache.AccountSource; } }
        public string[] RoutesArray { get { BaseDataCache dc = DCache; return dc != null ? dc.RoutesArray : new string[0]; } }
        public IInstrument FirstDefaultInstrument { get { BaseDataCache dc = DCache; return dc != null ? dc.FirstDefaultInstrument : null; } }
        public ICollection InstrumentTypesSettingsCollection { get { return DCache.InstrumentTypesSettingsCollection; } }
        public List<InstrumentType> InstrumentTypeList { get { return DCache.InstrumentTypeList; } }
        public Hashtable ServerProperties { get { return DCache.ServerProperties; } }
        public object GetServerProperty(string propName) { BaseDataCache dc = DCache; return dc != null ? dc.GetServerProperty(propName) : null; }

        /// <summary>
        /// The symbol picks the cache, which gets the plain name: getLotSize("EUR/USD(B)") asks B's
        /// cache about "EUR/USD". Without a suffix the active cache answers.
        /// </summary>
        public int getLotSize(string symbol, Hashtable specRules) { return GetDataCacheByString(symbol).getLotSize(RemoveVendorName(symbol), specRules); }
        public float getMaxAmount(string symbol, SessionSettings settings) { return GetDataCacheByString(symbol).getMaxAmount(RemoveVendorName(symbol), settings); }
        public float getMinAmount(string symbol, SessionSettings settings) { return GetDataCacheByString(symbol).getMinAmount(RemoveVendorName(symbol), settings); }
        public float getAmountIncrement(string symbol) { return GetDataCacheByString(symbol).getAmountIncrement(RemoveVendorName(symbol)); }
        public int getAmountPrecision(string symbol, SessionSettings settings) { return GetDataCacheByString(symbol).getAmountPrecision(RemoveVendorName(symbol), settings); }
        public float getDefaultAmount(string symbol, Hashtable specRules) { return GetDataCacheByString(symbol).getDefaultAmount(RemoveVendorName(symbol), specRules); }
        public int getPrecision(string symbol) { return GetDataCacheByString(symbol).getPricePrecision(RemoveVendorName(symbol)); }

        /// <summary>
        /// Price step of the instrument.
        /// </summary>
        public double getPoint(string symbol)
        {
            return GetDataCacheByString(symbol).getPriceIncrement(RemoveVendorName(symbol));
        }

        public string formatPrice(string symbol, float price) { return GetDataCacheByString(symbol).formatPrice(RemoveVendorName(symbol), price); }
        /// <summary>
        /// With no symbol the active cache formats the price.
        /// </summary>
        public string formatPrice(int price) { return DCache.formatPrice(price); }
        /// <summary>
        /// A null item gives a null symbol, which GetDataCacheByString sends to the active cache.
        /// </summary>
        public string formatPrice(float price, CashItem item) { return formatPrice(item != null ? item.Symbol : null, price); }

        public string formatPrice(double price, string instr)
        {
            // The double is narrowed to float before formatting.
            return formatPrice(instr, (float)price);
        }

        /// <summary>
        /// Formats a value with a fixed number of decimals, without an instrument.
        /// </summary>
        public string formatPriceInstrument(float price, int precision)
        {
            // Minimum and maximum decimals are both set to precision. With 2, 1.5 is written 1.50
            // and 1.234 keeps two decimals, with group separators on.
            DecimalFormat format = new DecimalFormat();
            format.GroupingUsed = true;
            format.setMaximumFractionDigits(precision);
            format.setMinimumFractionDigits(precision);
            return format.FormatDouble(price);
        }

        #endregion

        #region lookups over every cache

        /// <summary>
        /// The cache named by the suffix answers alone; otherwise the active cache first, then the
        /// others in order.
        /// </summary>
        private List<BaseDataCache> CachesFor(string name)
        {
            // A name without a suffix gives a null vendor, GetDataCache returns null, and all
            // caches are searched.
            string vendor = ParseVendorName(name);
            BaseDataCache named = GetDataCache(vendor);
            if (named != null)
                return new List<BaseDataCache>(new BaseDataCache[] { named });
            List<BaseDataCache> result = DataCaches;
            // With no connection the offline cache is searched alone.
            if (result.Count == 0 && FOfflineDataCache != null)
                result.Add(FOfflineDataCache);
            return result;
        }

        public IInstrument getInstrumentByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            // Groups are checked first, so a group name hides an instrument of the same name.
            // CreateMultiInstrument and RenameMultiInstrument avoid such names.
            MultiInstrument multi = GetMultiInstrument(name);
            if (multi != null)
                return multi;
            string plain = RemoveVendorName(name);
            foreach (BaseDataCache dc in CachesFor(name))
            {
                // The first cache that knows the name wins. When two connections share a plain
                // name, the earlier one in FNames, the active one first, answers.
                IInstrument result = dc.getInstrumentByName(plain);
                if (result != null)
                    return result;
            }
            return null;
        }

        public bool CheckInstrumentAvailable(string name)
        {
            if (IsMultiInstrument(name))
                return true;
            foreach (BaseDataCache dc in CachesFor(name))
                if (dc.CheckInstrumentAvailable(RemoveVendorName(name)))
                    return true;
            return false;
        }

        public Account GetAccountById(string fullAccString)
        {
            foreach (BaseDataCache dc in CachesFor(fullAccString))
            {
                // This lookup and GetNewsById pass the string unchanged, suffix included; the
                // other lookups remove it first.
                Account result = dc.GetAccountById(fullAccString);
                if (result != null)
                    return result;
            }
            return null;
        }

        public Account GetAccountByNumber(string number)
        {
            foreach (BaseDataCache dc in CachesFor(number))
            {
                Account result = dc.GetAccountByNumber(RemoveVendorName(number));
                if (result != null)
                    return result;
            }
            return null;
        }

        public Order getOrderById(string id)
        {
            foreach (BaseDataCache dc in CachesFor(id))
            {
                Order result = dc.getOrderById(RemoveVendorName(id));
                if (result != null)
                    return result;
            }
            return null;
        }

        public Position getPositionById(string id)
        {
            foreach (BaseDataCache dc in CachesFor(id))
            {
                Position result = dc.getPositionById(RemoveVendorName(id));
                if (result != null)
                    return result;
            }
            return null;
        }

        public User getUserById(string pin)
        {
            foreach (BaseDataCache dc in CachesFor(pin))
            {
                User result = dc.getUserById(RemoveVendorName(pin));
                if (result != null)
                    return result;
            }
            return null;
        }

        public User getUserByLogin(string login)
        {
            foreach (BaseDataCache dc in CachesFor(login))
            {
                User result = dc.getUserByLogin(RemoveVendorName(login));
                if (result != null)
                    return result;
            }
            return null;
        }

        public News GetNewsById(string id)
        {
            foreach (BaseDataCache dc in CachesFor(id))
            {
                News result = dc.GetNewsById(id);
                if (result != null)
                    return result;
            }
            return null;
        }

        #endregion

        #region lists over every cache

        /// <summary>
        /// Connection caches in FNames order, or the offline cache alone when no connection exists.
        /// </summary>
        private List<BaseDataCache> AllCaches
        {
            get
            {
                List<BaseDataCache> result = DataCaches;
                if (result.Count == 0 && FOfflineDataCache != null)
                    result.Add(FOfflineDataCache);
                return result;
            }
        }

        public Account[] getSortedAccounts()
        {
            List<Account> result = new List<Account>();
            foreach (BaseDataCache dc in AllCaches)
                result.AddRange(dc.getSortedAccounts());
            return result.ToArray();
        }

        public IInstrument[] getSortedInstruments()
        {
            List<IInstrument> result = new List<IInstrument>();
            foreach (BaseDataCache dc in AllCaches)
                result.AddRange(dc.getSortedInstruments());
            return result.ToArray();
        }

        /// <summary>
        /// With several connections every name carries its vendor suffix.
        /// </summary>
        public string[] getSortedInstrumNames()
        {
            return getSortedInstrumNames(null);
        }

        /// <summary>
        /// Only the instruments of this type (all when null), as BaseDataCache.getSortedInstrumNames.
        /// </summary>
        public string[] getSortedInstrumNames(string instrType)
        {
            List<string> result = new List<string>();
            bool single = IsSingleConnection;
            foreach (BaseDataCache dc in AllCaches)
                foreach (string name in dc.getSortedInstrumNames(instrType))
                    result.Add(single ? name : name + "(" + dc.VendorName + ")");
            return result.ToArray();
        }

        /// <summary>
        /// Instrument names first, then the multi-instrument names.
        /// </summary>
        public string[] getSortedInstrumNamesWithIndexes()
        {
            List<string> result = new List<string>(getSortedInstrumNames());
            // Group names never carry a suffix.
            result.AddRange(MultiInstrumentNames);
            return result.ToArray();
        }

        public ArrayList GetInstrumentListByType()
        {
            ArrayList result = new ArrayList();
            foreach (BaseDataCache dc in AllCaches)
                result.AddRange(dc.GetInstrumentListByType());
            return result;
        }

        public ArrayList PositionsList { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.PositionsList); return r; } }
        public ArrayList OrdersList { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.OrdersList); return r; } }
        public ArrayList UsersList { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.UsersList); return r; } }
        public ArrayList NewsList { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.NewsList); return r; } }
        public ArrayList OrderHistoryBook { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.OrderHistoryBook); return r; } }
        public ArrayList MessagesCollection { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.MessagesCollection); return r; } }
        public ArrayList BrokerDialogs { get { ArrayList r = new ArrayList(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.BrokerDialogs); return r; } }

        public List<UserGroupMessage> UserGroupList
        {
            get
            {
                List<UserGroupMessage> r = new List<UserGroupMessage>();
                foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.UserGroupList);
                return r;
            }
        }

        public string[] ActiveOrdersNumbers
        {
            get { List<string> r = new List<string>(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.ActiveOrdersNumbers); return r.ToArray(); }
        }

        public string[] PositionsNumbers
        {
            get { List<string> r = new List<string>(); foreach (BaseDataCache dc in AllCaches) r.AddRange(dc.PositionsNumbers); return r.ToArray(); }
        }

        public ArrayList ActiveOrdersList(bool getActive)
        {
            ArrayList r = new ArrayList();
            foreach (BaseDataCache dc in AllCaches)
                r.AddRange(dc.ActiveOrdersList(getActive));
            return r;
        }

        /// <summary>
        /// Active orders, as asked before the program exits.
        /// </summary>
        public ArrayList OrdersInBook
        {
            get { return ActiveOrdersList(true); }
        }

        /// <summary>
        /// Open positions, as asked before the program exits.
        /// </summary>
        public ArrayList OpenPositionComplexBook
        {
            get { return PositionsList; }
        }

        public ArrayList GetAllByGroupId(int groupId)
        {
            ArrayList r = new ArrayList();
            foreach (BaseDataCache dc in AllCaches)
                r.AddRange(dc.GetAllByGroupId(groupId));
            return r;
        }

        public ArrayList GetGroupIdForPositions(bool addInstrumentName)
        {
            ArrayList r = new ArrayList();
            foreach (BaseDataCache dc in AllCaches)
                foreach (object id in dc.GetGroupsForPositions(addInstrumentName))
                    if (!r.Contains(id))
                        r.Add(id);
            return r;
        }

        public Hashtable GetAllowedReports()
        {
            Hashtable r = new Hashtable();
            foreach (BaseDataCache dc in AllCaches)
                foreach (DictionaryEntry de in dc.GetAllowedReports())
                    r[de.Key] = de.Value;
            return r;
        }

        public ArrayList AllowedReports
        {
            get
            {
                ArrayList r = new ArrayList();
                foreach (BaseDataCache dc in AllCaches)
                    r.AddRange(dc.GetAllowedReports().Values);
                return r;
            }
        }

        public Quote3Message[] GetTrades(string symbol)
        {
            return GetQuoteCacheByString(symbol).GetTrades(RemoveVendorName(symbol));
        }

        public void Synchronize()
        {
            // Only connection caches are synchronized; the offline cache is not.
            foreach (BaseDataCache dc in DataCaches)
                dc.Syncronizer();
        }

        public void ReloadCustom()
        {
            foreach (QuoteCache qc in QuoteCaches)
                qc.ReloadCustom();
        }

        /// <summary>
        /// Loads the trades of the item's symbol for the chart; the callback gets the list.
        /// </summary>
        public void BeginGetHistoryTrades(CashItem item, WaitCallback callback)
        {
            // The item's own quote cache (Parent) names the connection. Without one, the active
            // cache loads the trades.
            BaseDataCache dc = item != null && item.Parent != null ? GetDataCache(item.Parent.VendorName) : null;
            if (dc == null)
                dc = DCache;
            if (dc != null)
                dc.LoadHistoryForEvaluation(item, callback);
        }

        #endregion

        #region IQuoteListenerController: routed by the vendor suffix

        public void addListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams)
        {
            // The listener is registered under the plain name in the cache picked by the suffix.
            // Removing it needs the same suffixed name to reach the same cache.
            GetQuoteCacheByString(InstrumentName).addListener(RemoveVendorName(InstrumentName), listener, flag, extendedParams);
        }

        public void removeListener(string InstrumentName, IQuoteListener listener, int flag, params object[] extendedParams)
        {
            GetQuoteCacheByString(InstrumentName).removeListener(RemoveVendorName(InstrumentName), listener, flag, extendedParams);
        }

        public void AddListener(string sessionId, string InstrumentName, int flag, IQuoteListener listener, params object[] extendedParams)
        {
            GetQuoteCacheByString(InstrumentName).AddListener(sessionId, RemoveVendorName(InstrumentName), flag, listener, extendedParams);
        }

        public void RemoveListener(string sessionId, string InstrumentName, int flag, IQuoteListener listener, params object[] extendedParams)
        {
            GetQuoteCacheByString(InstrumentName).RemoveListener(sessionId, RemoveVendorName(InstrumentName), flag, listener, extendedParams);
        }

        public CashItem BeginGetDataNew(string InstrumentName, int tictype, int maxx, EventHandler callBack, bool forceDownload, bool isCustom, bool loadOffline, ReloadHistoryParams historyParams)
        {
            // When loadOffline is set and the offline pair exists, the offline quote cache is used
            // whatever the suffix says.
            QuoteCache qc = loadOffline && FOfflineQuoteCache != null ? FOfflineQuoteCache : GetQuoteCacheByString(InstrumentName);
            return qc.BeginGetDataNew(RemoveVendorName(InstrumentName), tictype, maxx, callBack, forceDownload, isCustom, loadOffline, historyParams);
        }

        public IIndicator AddIndicator(IIndicator indicator, bool isCustom, bool offlineCache)
        {
            QuoteCache qc = offlineCache && FOfflineQuoteCache != null ? FOfflineQuoteCache : GetQuoteCacheByString(indicator.Symbol);
            // The cache is chosen from the suffixed symbol before the indicator's own Symbol is
            // made plain, so later calls see the plain name.
            indicator.Symbol = RemoveVendorName(indicator.Symbol);
            return qc.AddIndicator(indicator, isCustom, offlineCache);
        }

        /// <summary>
        /// Detaches the indicator from the history it is attached to, whichever cache holds it.
        /// </summary>
        public IIndicator RemoveIndicator(IIndicator indicator)
        {
            if (indicator == null)
                return null;
            // The indicator's Parent is its history item, and that item's Parent is its quote
            // cache. Without one the active quote cache is asked.
            QuoteCache qc = indicator.Parent != null ? indicator.Parent.Parent : null;
            if (qc == null)
                qc = QCache;
            return qc != null ? qc.RemoveIndicator(indicator) : null;
        }

        public IIndicator ReplaceIndicator(IIndicator indicator, string symbol, int period, bool isCustom, bool offlineCache)
        {
            QuoteCache qc = offlineCache && FOfflineQuoteCache != null ? FOfflineQuoteCache : GetQuoteCacheByString(symbol);
            QuoteCache old = indicator.Parent != null ? indicator.Parent.Parent : null;
            // An indicator moving to another cache is first removed from the old one, so it is not
            // left in both.
            if (old != null && old != qc)
                old.RemoveIndicator(indicator);
            return qc.ReplaceIndicator(indicator, RemoveVendorName(symbol), period, isCustom, offlineCache);
        }

        /// <summary>
        /// Keys and display names of the compiled scripts of one kind.
        /// </summary>
        public void GetNames(ref string[] programs, ref string[] names, ProjectType projType)
        {
            programs = FIndicatorManager.GetPrograms(projType);
            names = new string[programs.Length];
            for (int i = 0; i < programs.Length; i++)
            {
                string name = null;
                XmlDocument xml = FIndicatorManager.GetXml(programs[i], projType);
                // Without XML or a projectName the key itself is used as the display name.
                if (xml != null)
                    name = ProcManager.GetParameter(xml, "projectName", false) as string;
                names[i] = string.IsNullOrEmpty(name) ? programs[i] : name;
            }
        }

        public OptionCashItem GetOptionCash(string symbol) { return GetQuoteCacheByString(symbol).GetOptionCash(RemoveVendorName(symbol)); }
        public Level2CashItem GetLevel2Cash(string symbol) { return GetQuoteCacheByString(symbol).GetLevel2Cash(RemoveVendorName(symbol)); }
        public Quote1Message GetLastQuote(string symbol) { return GetQuoteCacheByString(symbol).GetLastQuote(RemoveVendorName(symbol)); }
        public Quote2Message GetLastLevel2(string symbol) { return GetQuoteCacheByString(symbol).GetLastLevel2(RemoveVendorName(symbol)); }
        public Quote3Message GetLastTrade(string symbol) { return GetQuoteCacheByString(symbol).GetLastTrade(RemoveVendorName(symbol)); }
        public Quote4Message GetLastOption(string symbol) { return GetQuoteCacheByString(symbol).GetLastOption(RemoveVendorName(symbol)); }

        public Processor GetIndicatorModule(string name)
        {
            return (Processor)FIndicatorManager.Get(name);
        }

        public Processor GetIndicatorModule(string name, ProjectType projType)
        {
            return (Processor)FIndicatorManager.Get(name, projType);
        }

        public int GetHistoryType(string name) { return GetQuoteCacheByString(name).GetHistoryType(RemoveVendorName(name)); }
        /// <summary>
        /// These checks go to the active quote cache with the name unchanged, suffix included.
        /// </summary>
        public bool IsFX(string name) { return QCache.IsFX(name); }
        public bool IsFutureOrOption(string symbol) { return QCache.IsFutureOrOption(symbol); }
        public bool IsOptionSymbol(string symbol) { return QCache.IsOptionSymbol(symbol); }
        public bool IsFutureSymbol(string symbol) { return QCache.IsFutureSymbol(symbol); }

        string[] IQuoteListenerController.getSortedInstruments()
        {
            // Explicit interface member. It returns the names with suffixes when several
            // connections exist.
            return getSortedInstrumNames();
        }

        /// <summary>
        /// Event messages go to the events list shown in the events panel.
        /// </summary>
        public void SendEventMessage(string sender, string messageName, string messageContent)
        {
            // The sender is not used; every event is Info and stamped with the current local time.
            FEventsCache.Add(new Event(DateTime.Now, messageName, messageContent, EventType.Info));
        }

        public void SendEventMessage(string sender, ReportMessageType reportMessageType, params string[] args)
        {
            // The arguments are joined with spaces, so ("a", "b") gives "a b"; null gives an empty
            // text.
            FEventsCache.Add(new Event(DateTime.Now, reportMessageType.ToString(), args != null ? string.Join(" ", args) : "", EventType.Info));
        }

        public string VendorName
        {
            get { BaseDataCache dc = DCache; return dc != null ? dc.VendorName : null; }
        }

        public int ServerTimeZone
        {
            // Gives 0 when there is no quote cache.
            get { QuoteCache qc = QCache; return qc != null ? qc.ServerTimeZone : 0; }
        }

        #endregion

        #region charts

        public void AddChartWrapper(IChartProvider chart)
        {
            lock (FCharts)
            {
                // Adding a chart twice has no effect.
                if (!FCharts.Contains(chart))
                    FCharts.Add(chart);
            }
        }

        public void RemoveChartWrapper(IChartProvider chart)
        {
            lock (FCharts)
            {
                FCharts.Remove(chart);
            }
        }

        public List<IChartProvider> getCustomCharts()
        {
            lock (FCharts)
            {
                // A copy is returned, so callers loop over it without holding the lock.
                return new List<IChartProvider>(FCharts);
            }
        }

        #endregion

        #region strategies and autobrokers

        public event EditCollectDelegate StrategyEdit;
        public event EditCollectDelegate AutoBrokersEdit;

        public List<Strategy> Strategies
        {
            get { lock (FStrategies) { return new List<Strategy>(FStrategies); } }
        }

        /// <summary>
        /// The strategies running on a symbol (the chart library shows them on the symbol's chart).
        /// </summary>
        public List<Strategy> GetStrategiesBySymbol(string symbol)
        {
            List<Strategy> list = new List<Strategy>();
            lock (FStrategies)
            {
                foreach (Strategy s in FStrategies)
                    if (s != null && s.Symbol == symbol)
                        list.Add(s);
            }
            return list;
        }

        /// <summary>
        /// While set, removing strategies raises no StrategyEdit events.
        /// </summary>
        public bool RemoveStrategyQuiteMode
        {
            get { return FRemoveStrategyQuiteMode; }
            set { FRemoveStrategyQuiteMode = value; }
        }

        /// <summary>
        /// Builds the strategy from its compiled script and attaches it; null when the script is
        /// unknown.
        /// </summary>
        public Strategy AddStrategy(string name, string symbol, int period, bool offlineCache)
        {
            // Null when the module is missing or is not a Strategy.
            Strategy strategy = FIndicatorManager.Get(name, ProjectType.Strategy) as Strategy;
            if (strategy == null)
                return null;
            return AddStrategy(strategy, symbol, period, offlineCache);
        }

        public Strategy AddStrategy(Strategy strategy, string symbol, int period, bool offlineCache)
        {
            if (strategy == null)
                return null;
            strategy.Symbol = symbol;
            strategy.Period = period;
            // The history type is read while the symbol still has its suffix, so it comes from the
            // right connection.
            strategy.HistoryType = GetHistoryType(symbol);
            AddIndicator(strategy, false, offlineCache);
            // Insert puts the strategy into the list and raises StrategyEdit.
            OnStrategyEdit(strategy, EditActions.Insert);
            return strategy;
        }

        /// <summary>
        /// Keeps the list in step with the action and tells the subscribers: Insert adds, Delete
        /// removes and stops the strategy, Clear removes and stops them all.
        /// </summary>
        public void OnStrategyEdit(Strategy strategy, EditActions action)
        {
            List<Strategy> stopped = new List<Strategy>();
            lock (FStrategies)
            {
                // Insert and Add both add the strategy. A strategy already listed is not added
                // again, but StrategyEdit is still raised.
                if ((action == EditActions.Insert || action == EditActions.Add) && strategy != null && !FStrategies.Contains(strategy))
                    FStrategies.Add(strategy);
                else if ((action == EditActions.Delete || action == EditActions.Remove) && strategy != null && FStrategies.Remove(strategy))
                    stopped.Add(strategy);
                else if (action == EditActions.Clear)
                {
                    stopped.AddRange(FStrategies);
                    FStrategies.Clear();
                }
            }
            // Removed strategies are disposed outside the lock.
            foreach (Strategy s in stopped)
                s.Dispose();
            // Quiet mode silences only Delete and Clear; Remove still raises the event.
            if (StrategyEdit != null && !(FRemoveStrategyQuiteMode && (action == EditActions.Delete || action == EditActions.Clear)))
                StrategyEdit(this, action, strategy);
        }

        public void RemoveAllStrategies()
        {
            // Subscribers get Clear with a null strategy.
            OnStrategyEdit(null, EditActions.Clear);
        }

        /// <summary>
        /// Saves the strategies into the settings file under "strategies".
        /// </summary>
        public void SaveScripts()
        {
            XmlElement root = XmlSaverLoader.XMLCreator.CreateElement("strategies");
            foreach (Strategy strategy in Strategies)
            {
                try
                {
                    // A strategy that fails to serialize is logged and left out; the others are
                    // still saved.
                    root.AppendChild(strategy.ToXml());
                }
                catch (Exception ex)
                {
                    Utils.log("MultiDataCache::SaveScripts. Message: {0}", ex.Message);
                }
            }
            XmlSaverLoader.Add(root);
        }

        /// <summary>
        /// Rebuilds the saved strategies; ones whose script is gone are skipped.
        /// </summary>
        public void LoadScripts()
        {
            XmlNode root = XmlSaverLoader.Get("strategies");
            if (root == null)
                return;
            foreach (XmlNode node in root.ChildNodes)
            {
                try
                {
                    Strategy strategy = Strategy.FromXml(BaseApplication.App, node);
                    if (strategy != null)
                        AddStrategy(strategy, strategy.Symbol, strategy.Period, false);
                }
                catch (Exception ex)
                {
                    Utils.log("MultiDataCache::LoadScripts. Message: {0}", ex.Message);
                }
            }
        }

        public List<AutoBroker> getAutoBrokers()
        {
            lock (FAutoBrokers)
            {
                return new List<AutoBroker>(FAutoBrokers);
            }
        }

        public void OnAutoBrokersEdit(AutoBroker autoBroker, EditActions action)
        {
            lock (FAutoBrokers)
            {
                // Added adds and Removed removes. Cleared or delete empties the list, while modify
                // and Changed leave it as it is.
                if (action == EditActions.Added && autoBroker != null && !FAutoBrokers.Contains(autoBroker))
                    FAutoBrokers.Add(autoBroker);
                else if (action == EditActions.Removed && autoBroker != null)
                    FAutoBrokers.Remove(autoBroker);
                else if (action == EditActions.Cleared || action == EditActions.delete)
                    FAutoBrokers.Clear();
            }
            // The account panel's "remove all" and "modify" come as delete and modify; the
            // autobroker panel knows them as Cleared and Changed.
            if (action == EditActions.delete)
                action = EditActions.Cleared;
            else if (action == EditActions.modify)
                action = EditActions.Changed;
            // Subscribers get the action after translation, for example Cleared in place of
            // delete.
            if (AutoBrokersEdit != null)
                AutoBrokersEdit(this, action, autoBroker);
        }

        #endregion

        #region multi-instruments

        public event StringHandler AddMultiInstrument;
        public event StringHandler RemoveMultiInstrument;
        public event StringStringHandler RenameMultiInstrumentEvent;

        public List<MultiInstrument> MultiInstruments
        {
            // A copy is returned, so callers can remove groups while looping over it.
            get { lock (FMultiInstruments) { return new List<MultiInstrument>(FMultiInstruments); } }
        }

        public List<string> MultiInstrumentNames
        {
            get
            {
                List<string> result = new List<string>();
                foreach (MultiInstrument mi in MultiInstruments)
                    result.Add(mi.Name);
                return result;
            }
        }

        public MultiInstrument GetMultiInstrument(string name)
        {
            lock (FMultiInstruments)
            {
                foreach (MultiInstrument mi in FMultiInstruments)
                    if (mi.Name == name)
                        return mi;
            }
            return null;
        }

        public bool IsMultiInstrument(string name)
        {
            return GetMultiInstrument(name) != null;
        }

        /// <summary>
        /// Registers a group once it is built (MultiInstrument.Create calls this).
        /// </summary>
        public void AddInstrumentGroup(MultiInstrument group)
        {
            bool added = false;
            lock (FMultiInstruments)
            {
                if (!FMultiInstruments.Contains(group))
                {
                    FMultiInstruments.Add(group);
                    added = true;
                }
            }
            // The event is raised outside the lock, and only the first time a group is added.
            if (added && AddMultiInstrument != null)
                AddMultiInstrument(group.Name);
        }

        /// <summary>
        /// A new empty group under the first free name "GROUP1", "GROUP2", ...
        /// </summary>
        public MultiInstrument CreateMultiInstrument()
        {
            int i = 1;
            // Names taken by a group or an instrument are skipped: with GROUP1 and GROUP2 taken,
            // the new group is GROUP3.
            while (IsMultiInstrument("GROUP" + i) || getInstrumentByName("GROUP" + i) != null)
                i++;
            MultiInstrument group = new MultiInstrument(this, "GROUP" + i);
            group.Create();
            return group;
        }

        public void RemoveInstrumentGroup(MultiInstrument group)
        {
            if (group == null)
                return;
            bool removed;
            lock (FMultiInstruments)
            {
                removed = FMultiInstruments.Remove(group);
            }
            // A group that is not registered is left alone: it is not disposed and no event is
            // raised.
            if (!removed)
                return;
            // The name is read before Dispose, for the event.
            string name = group.Name;
            group.Dispose();
            if (RemoveMultiInstrument != null)
                RemoveMultiInstrument(name);
        }

        /// <summary>
        /// False when the new name is empty or already names an instrument or a group.
        /// </summary>
        public bool RenameMultiInstrument(MultiInstrument group, string newName)
        {
            if (group == null || string.IsNullOrEmpty(newName))
                return false;
            // Renaming to the current name succeeds without any event.
            if (group.Name == newName)
                return true;
            if (IsMultiInstrument(newName) || getInstrumentByName(newName) != null)
                return false;
            string oldName = group.Name;
            group.Name = newName;
            // Only connection quote caches rename their entries; the offline cache is left out.
            foreach (QuoteCache qc in QuoteCaches)
                qc.RenameInstrument(oldName, newName);
            if (RenameMultiInstrumentEvent != null)
                RenameMultiInstrumentEvent(oldName, newName);
            return true;
        }

        /// <summary>
        /// The groups as text, one per line: name, symbols, weights, operation, multiplier and
        /// summand, separated by '|'; symbols and weights separated by ','.
        /// </summary>
        public string MutliInstrumentSettings
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (MultiInstrument mi in MultiInstruments)
                {
                    List<string> weights = new List<string>();
                    // Numbers use the invariant culture, so decimals always use a point. A group G
                    // of EUR/USD weight 1 and GBP/USD weight -0.5, with operation 0, multiplier 1
                    // and summand 0, is written "G|EUR/USD,GBP/USD|1,-0.5|0|1|0".
                    foreach (double w in mi.Weights)
                        weights.Add(w.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    sb.Append(mi.Name).Append('|')
                      .Append(string.Join(",", mi.Symbols.ToArray())).Append('|')
                      .Append(string.Join(",", weights.ToArray())).Append('|')
                      .Append((int)mi.Operation).Append('|')
                      .Append(mi.Multiplier.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append('|')
                      .Append(mi.Summand.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
                }
                return sb.ToString();
            }
            set
            {
                // Existing groups are removed first, even when the new value is empty.
                foreach (MultiInstrument mi in MultiInstruments)
                    RemoveInstrumentGroup(mi);
                if (string.IsNullOrEmpty(value))
                    return;
                foreach (string line in value.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    try
                    {
                        string[] parts = line.Split('|');
                        // Lines with fewer than six fields are skipped.
                        if (parts.Length < 6)
                            continue;
                        MultiInstrument mi = new MultiInstrument(this, parts[0]);
                        string[] symbols = parts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        string[] weights = parts[2].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < symbols.Length; i++)
                            mi.AddSymbol(symbols[i], i < weights.Length ? double.Parse(weights[i], System.Globalization.CultureInfo.InvariantCulture) : 1);
                        // The operation is stored as its integer value.
                        mi.Operation = (MultiCashItemOperation)int.Parse(parts[3]);
                        mi.Multiplier = double.Parse(parts[4], System.Globalization.CultureInfo.InvariantCulture);
                        mi.Summand = double.Parse(parts[5], System.Globalization.CultureInfo.InvariantCulture);
                        // Create registers the group through AddInstrumentGroup. A line that
                        // throws before this is logged, and that group is left out.
                        mi.Create();
                    }
                    catch (Exception ex)
                    {
                        Utils.log("MultiDataCache::MutliInstrumentSettings. Message: {0}", ex.Message);
                    }
                }
            }
        }

        #endregion

        public void Dispose()
        {
            // Quiet mode stops StrategyEdit for the Clear that shutdown causes.
            RemoveStrategyQuiteMode = true;
            RemoveAllStrategies();
            // MultiInstruments is a copy, so groups can be removed inside the loop.
            foreach (MultiInstrument mi in MultiInstruments)
                RemoveInstrumentGroup(mi);
            // RemoveCache parks each quote cache in FDroppedQuoteCaches, so the next loop disposes
            // these too.
            foreach (string name in VendorNames)
                RemoveCache(name);
            // This disposes the quote caches just parked and any dropped earlier.
            foreach (QuoteCache qc in FDroppedQuoteCaches.Values)
                qc.Dispose();
            if (FOfflineDataCache != null)
            {
                DetachDataCache(FOfflineDataCache);
                FOfflineDataCache.Dispose();
                // With the offline fields null, DCache and QCache return null after disposal.
                FOfflineDataCache = null;
            }
            if (FOfflineQuoteCache != null)
            {
                DetachQuoteCache(FOfflineQuoteCache);
                FOfflineQuoteCache.Dispose();
                FOfflineQuoteCache = null;
            }
            if (FMessagesManager != null)
            {
                FMessagesManager.Dispose();
                FMessagesManager = null;
            }
        }
    }
}
