/*
 * Acts as the process-wide application object. The constructors register an instance in a static
 * slot and hand it to FilesHelper. InitMultiAppBase must run before most members, because it
 * creates the MultiDataCache and ConnectionList and wires their events to handlers here. The cache
 * then asks this object for a connection's quote, order or history stream, and connection events
 * and vendor messages flow back into the cache. Subscribe and unsubscribe requests from the cache
 * fan out to every active connection's quote stream. DisposeMultiApp closes connections, saves
 * offline histories and caches, then disposes the cache and the settings.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.commons;


namespace com.bravoro.zendetro  {
	public class BaseApplication {
        /// <summary>
        /// Shared instance behind App. The object-taking constructor writes it only while it is
        /// still null, whereas the parameterless constructor always overwrites it.
        /// </summary>
        protected static BaseApplication FApp = null;

        /// <summary>
        /// Public field. Assigning it directly bypasses the MainGUIInvoker setter, so
        /// multiCache.GUIInvoker is not updated and the change event does not fire.
        /// </summary>
        public System.Windows.Forms.Control FMainGUIInvoker;
        protected IHistoryStream FOffLineHistoryManager = null;
        private string offlineDataDir;
        /// <summary>
        /// May be null. GraphObjectsController then returns an empty array instead of calling it.
        /// </summary>
        private IDataStreamHolder adtaStreamHolder;
        private SessionSettings settings;

        public static BaseApplication App
		{
			get { return FApp; }
            set { FApp = value; }
		}

        /// <summary>
        /// Registers this instance only if none has registered yet. A later instance built this way
        /// leaves FApp and FilesHelper.Application pointing at the first one.
        /// </summary>
        protected BaseApplication(object obj)
        {
            if (FApp == null)
            {
                FApp = this;
                FilesHelper.Application = this;
            }
        }

        public IDataStreamHolder DataStreamHolder
        {
            get { return adtaStreamHolder; }
            set { adtaStreamHolder = value; }
        }

        /// <summary>
        /// Returns an empty array rather than null when no holder is set, so callers can iterate
        /// the result without a null check.
        /// </summary>
        public virtual IGraphObjectProvider[] GraphObjectsController(string symbol)
        {
            if (adtaStreamHolder == null)
            {
                return new IGraphObjectProvider[0];
            }
            else
            {
                return adtaStreamHolder.GraphObjectsController(symbol);
            }
        }

		public virtual string IniFileName
		{
			get {return XmlSaverLoader.FileNameWP;}
		}

        /// <summary>
        /// Unlike the other constructor, this one always replaces the shared instance, so the most
        /// recently created object becomes App.
        /// </summary>
        public BaseApplication()
        {
            FilesHelper.Application = this;
            FApp = this;
        }

        public static void BreakPointForLateBound()
        {
        }

        /// <summary>
        /// The event is static, so its handlers are shared by all instances and stay referenced for
        /// the life of the process unless they are removed.
        /// </summary>
        public static event EventHandler OnMainGUIInvokerChanged
        {
            add
            {
                eventMainGUIInvokerChanged += value;
            }
            remove
            {
                eventMainGUIInvokerChanged -= value;
            }
        }

        public SessionSettings Settings { get { return this.settings; } }

        public System.Windows.Forms.Control MainGUIInvoker
        {
            get { return this.FMainGUIInvoker; }
            // The change flag is taken before the assignment, so the event fires only when the
            // control actually changes. multiCache.GUIInvoker is updated on every set and must
            // already exist from InitMultiAppBase, otherwise this throws. Exceptions from event
            // handlers are logged and swallowed, so the assignment still stands.
            set
            {
                bool b = this.FMainGUIInvoker != value;
                this.FMainGUIInvoker = value;
                this.multiCache.GUIInvoker = value;
                try
                {
                    if (b && eventMainGUIInvokerChanged != null)
                    {
                        eventMainGUIInvokerChanged.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    Utils.log("BaseApplication::set_MainGUIInvoker::OnMainGUIInvoker event. Message: {0}", ex.Message);
                }
            }
        }

        public virtual IHistoryStream OfflineHistoryManager
        {
            get { return FOffLineHistoryManager; }
        }

        public string OfflineDataDir
        {
            get { return offlineDataDir; }
            // Pushes the new directory into the offline history manager as its offlineDir
            // parameter, the same way InitMultiAppBase does at startup. SaveOfflineData also reads
            // this field when it saves the data caches.
            set
            {
                offlineDataDir = value;
                if (FOffLineHistoryManager != null)
                {
                    Hashtable param = new Hashtable();
                    param["offlineDir"] = offlineDataDir;
                    FOffLineHistoryManager.SetParameters(param);
                }
            }
        }


        /// <summary>
        /// Calls SaveHistory late-bound through reflection, passing each cached history together
        /// with the cache's vendor name. The manager's concrete type must therefore expose a public
        /// SaveHistory that accepts those two arguments. The first exception ends the loop and is
        /// swallowed, so the remaining histories are not saved.
        /// </summary>
        public virtual void SaveQuoteCash(QuoteCache quoteCache)
        {
            if (FOffLineHistoryManager != null)
            {
                try
                {
                    ArrayList histories = quoteCache.GetAllHistories();
                    foreach (CashItem item in histories)//cash
                    {
                        FOffLineHistoryManager.GetType().InvokeMember("SaveHistory", BindingFlags.InvokeMethod,
                                                               null, FOffLineHistoryManager, new object[] {item ,quoteCache.VendorName});
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Backing delegate for the static OnMainGUIInvokerChanged event.
        /// </summary>
        private static EventHandler eventMainGUIInvokerChanged = null;

        private static TestApplication testApplication;
        static public TestApplication TestApplication
        {
            get { return testApplication; }
            set { testApplication = value; }
        }

        /// <summary>
        /// Looks for brending.dll beside the entry assembly and passes its path to ImageLists. Any
        /// failure, including a missing file or no entry assembly, is swallowed, so startup
        /// continues without it.
        /// </summary>
        public void LoadBrending()
        {
            try
            {
                string dllpath = System.Reflection.Assembly.GetEntryAssembly().Location;
                dllpath = Path.GetDirectoryName(dllpath) + "\\brending.dll";
                ImageLists.LoadBrending(dllpath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queues quote subscriptions (Subscribe) and unsubscriptions (Unsubscribe) for a quote stream.
        /// </summary>
        private QuoteSubscriptionManager subscriptionHelper = new QuoteSubscriptionManager();

        /// <summary>
        /// This first instance is replaced in InitMultiAppBase, and only the replacement gets the
        /// event handlers.
        /// </summary>
        private ConnectionList cHelper = new ConnectionList();

        private MultiDataCache multiCache;
        public MultiDataCache MultiDataCache
        {
            get { return multiCache; }
        }

        /// <summary>
        /// The order of steps matters. The cache is created and its events wired before it is
        /// published to Const and Resources. Indicators then start loading on a worker thread, and
        /// the connection list is built and given its saved XML. Last, the offline history manager
        /// is attached before LoadDataCache reads cached data from offlineDataDir.
        /// </summary>
        public virtual void InitMultiAppBase()
        {

            // Settings returns null until this line runs.
            settings = new SessionSettings("","","",null);
            multiCache = new MultiDataCache();
            multiCache.OnSubscribe += new OnQuoteSubscribeDelegate(FMultiCache_OnSubscribe);
            multiCache.OnUnsubscribe += new OnQuoteSubscribeDelegate(FMultiCache_OnUnsubscribe);
            multiCache.SendMessageToVendorEvent += new SendMessageToVendorHandler(FMultiCache_SendMessageToVendorEvent);
            multiCache.OnReload += new ReloadDelegate(FMultiCache_OnReload);
            multiCache.OnAskForQuoteStream += new GetStreaDelegate(FMultiCache_OnAskForQuoteStream);
            multiCache.OnAskForOrderStream += new GetStreaDelegate(FMultiCache_OnAskForOrderStream);
            multiCache.OnAskForHistoryStream += new GetStreaDelegate(FMultiCache_OnAskForHistoryStream);
            multiCache.OnUserUpdateEvent += new UserUpdateDelegate(MultiDataCache_OnUserUpdateEvent);
            Const.MultiDataCache = multiCache;
            Resources.MultiDataCache = multiCache;

            // LoadIndicators runs on a worker thread, so it may still be filling the indicator
            // manager while the rest of this method and later callers use multiCache.
            SeparateThread.QueueUserWorkItem(new WaitCallback(LoadIndicators));

            cHelper = new ConnectionList();
            cHelper.OnMessage += new NewMessageDelegate(this.newMessage);
            cHelper.AddVendorMessageHandler(new VendorMessageDelegate(this.RecieveMessageFromVendor));
            cHelper.OnMsgSendReceived += new MessageConnectionSndRcvDelegate(this.sndRcvMsg);
            cHelper.OnAfterConnecting += new ConnectionResultDelegate(this.cHelper_OnAfterConnecting);
            cHelper.OnBeforeConnecting += new ConnectionResultDelegate(this.cHelper_OnBeforeConnecting);
            cHelper.OnBeforeStartConnect += new EventHandler(this.cHelper_OnBeforeStartConnect);
            cHelper.OnInitRules += new ConnectionInitRulesDelegate(this.cHelper_OnInitRules);
            cHelper.OnConnect += new EventHandler(this.cHelper_OnConnect);
            cHelper.OnDisconnect += new EventHandler(this.cHelper_OnDisconnect);

            try
            {
                // A missing or unreadable connectionList section leaves the connection list with
                // its default settings.
                XmlNode xml = XmlSaverLoader.Get("connectionList");
                if(xml != null)
                    cHelper.XmlSettings = xml;
            }
            catch (Exception)
            {
            }

            offlineDataDir = Utils.DefaultAppOfflineDir;
            // This call may return null. Offline history is then neither configured nor saved, and
            // multiCache.OfflineVendor is set to null.
            FOffLineHistoryManager = VendorServices.GetHistoryStream("OFFLINELOADER");
            if (FOffLineHistoryManager!= null)
            {
                //set history serer
                Hashtable param = new Hashtable();
                param["offlineDir"] = offlineDataDir;
                FOffLineHistoryManager.SetParameters(param);
            }
            multiCache.OfflineVendor = this.FOffLineHistoryManager;

            multiCache.LoadDataCache(offlineDataDir);
        }

        /// <summary>
        /// Scans the Indicators, Strategies and Autobrokers folders next to the executable for
        /// *.pcm files.
        /// </summary>
        private void LoadIndicators(object state)
        {
            string appRoot = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            this.multiCache.IndicatorManager.Load(new string[] { appRoot + "\\Indicators", appRoot + "\\Strategies", appRoot + "\\Autobrokers" }, "*.pcm");
        }

        /// <summary>
        /// Routes a vendor message to the data cache named after the sending connection. Messages
        /// from a sender that is not a Connection are dropped. GetDataCache's result is used
        /// without a null check.
        /// </summary>
        private void RecieveMessageFromVendor(object sender, Hashtable message)
        {
            Connection c = sender as Connection;
            if (c != null && multiCache != null)
            {
                BaseDataCache b = this.multiCache.GetDataCache(c.Name);
                b.RecieveMessageFromVendor(message);
            }
        }

        /// <summary>
        /// Sends through the first stream present on the connection, preferring the order stream,
        /// then the quote stream, then the history stream. The message goes to one stream only, and
        /// an unknown vendor name drops it.
        /// </summary>
        private void FMultiCache_SendMessageToVendorEvent(string vendorName, Hashtable message)
        { 
            Connection c = cHelper[vendorName];
            if (c != null)
            {
                if (c.OrderStream != null)
                {
                    c.OrderStream.SendMessageToVendor(message);
                    return;
                }

                if (c.QuoteStream != null)
                {
                    c.QuoteStream.SendMessageToVendor(message);
                    return;
                }

                if (c.HistoryStream != null)
                {
                    c.HistoryStream.SendMessageToVendor(message);
                    return;
                }
            }
        }

        /// <summary>
        /// Converts a timestamp to local time from this application's session settings and the
        /// given cache.
        /// </summary>
        private DateTime multiCache_RealtimeAdapter(System.DateTime time, IQuoteListenerController controller, BaseDataCache cache)
        {
            return Utils.getLocalTime(time, this.Settings, cache);
        }
        
        #region DisposeEvents

        private EventHandler eventDispose = null;
        public event EventHandler OnDisconnect
        {
            add
            {
                eventDispose += value;
            }
            remove
            {
                eventDispose -= value;
            }
        }
        /// <summary>
        /// Relays a connection's disconnect to OnDisconnect subscribers, with the connection as the
        /// sender.
        /// </summary>
        private void cHelper_OnDisconnect(object sender, EventArgs e)
        {
            Connection c = (Connection)sender;
            if (eventDispose != null)
            {
                eventDispose.Invoke(sender, e);
            }
        }
        #endregion
        #region MyRegion
        private EventHandler eventConnect = null;
        public event EventHandler OnConnect
        {
            add
            {
                eventConnect += value;
            }
            remove
            {
                eventConnect -= value;
            }
        }

 


        /// <summary>
        /// Only the first active connection sets the global connection URL, taken from its order
        /// stream's address parameter. Every connection then initializes its own cache with its
        /// order stream parameters, or with null when it has no order stream, before OnConnect
        /// subscribers run.
        /// </summary>
        private void cHelper_OnConnect(object sender, EventArgs e)
        {
            Connection c = (Connection)sender;
            if (cHelper.ActiveConnection.Count > 0 && c == cHelper.ActiveConnection[0])
            {
                Hashtable param = c.OrderStream != null ? c.OrderStream.GetParameters() : null;
                if (param != null && param.ContainsKey("address"))
                    Const.setConnectionURL(param["address"].ToString());
            }
            this.multiCache.InitCache(c.Name, c.OrderStream != null?c.OrderStream.GetParameters():null);
            if (eventConnect != null)
            {
                eventConnect.Invoke (sender, e);
            }
        }

        /// <summary>
        /// Returns null when no cache exists for the connection's name, otherwise that cache's rule
        /// set.
        /// </summary>
        private RulesSet  cHelper_OnInitRules(Connection connection)
        {
            BaseDataCache  dcache = multiCache.GetDataCache(connection.Name);
            if (dcache == null)
            {
                return null;
            }
            return dcache.RuleSet;
        }   
        #endregion
        #region EVENTS

        /// <summary>
        /// These three lookups let the cache get a stream by vendor name. An unknown name, or a
        /// connection without that stream, yields null.
        /// </summary>
        public IBaseStream FMultiCache_OnAskForHistoryStream(string name)
        {
            Connection conn = cHelper[name];
            if (conn == null) return null;
            return conn.HistoryStream;
        }


        public IBaseStream FMultiCache_OnAskForOrderStream(string name)
        {
            Connection conn = cHelper[name];
            if (conn == null) return null;
            return conn.OrderStream;
        }

        public IBaseStream FMultiCache_OnAskForQuoteStream(string name)
        {
            Connection conn = cHelper[name];
            if (conn == null) return null;
            return conn.QuoteStream;
        }
        /// <summary>
        /// Before connecting starts, the cache set is rebuilt against the current active
        /// connections. OnBeforeConnecting then adds a cache for each connection by name.
        /// </summary>
        private void cHelper_OnBeforeStartConnect(object sender, EventArgs e)
        {
            multiCache.RefactorCache(this.cHelper.ActiveConnection);
        }
        private void cHelper_OnBeforeConnecting(Connection connection)
        {
            multiCache.AddCache(connection.Name);
        }

        #endregion
        private void cHelper_OnAfterConnecting(Connection connection)
        {
        }

        /// <summary>
        /// Connections close first. Offline data is saved next, while the cache is still alive, and
        /// only then are the cache and the settings disposed. Disposing the cache before saving
        /// would save from a disposed object.
        /// </summary>
        public virtual void DisposeMultiApp()
        {
            cHelper.Dispose();
            SaveOfflineData();
            multiCache.Dispose();
            settings.Dispose();
        }

        public void SaveOfflineData()
        {
            // Skips saving while the cache is in offline mode. When multiCache is null this check
            // passes and the next line throws, so InitMultiAppBase must have run.
            if (multiCache != null && multiCache.Offline)
                return;

            // Quote histories are saved per vendor through the offline history manager, skipping
            // vendors that have no quote cache. The data caches and scripts are saved after that.
            String[] names = multiCache.VendorNames;
            foreach (String name in names)
            {
                QuoteCache quoteCache = multiCache.GetQuoteCache(name);
                if (quoteCache != null)
                    SaveQuoteCash(quoteCache);
            }

            multiCache.SaveDataCaches(offlineDataDir);
            multiCache.SaveScripts();
        }

        private void newMessage(string a, com.bravoro.zendetro.message.Message message)
        {
            multiCache.newMessage(a, message);
        }


        /// <summary>
        /// Fills the by-ref results only when the controller's vendor has a connection with a
        /// history stream. Otherwise data, showLocalTime and serverOffset keep the caller's values.
        /// </summary>
        protected virtual void FMultiCache_OnReload(IQuoteListenerController quoteController, string symbol, int period, int itemType, int count, long from, ref ArrayList data, ref bool showLocalTime, ref int serverOffset, ReloadHistoryParams historyParams)
        {
            Connection conn = cHelper[quoteController.VendorName];
            IHistoryStream db = conn != null ? conn.HistoryStream : null;
            if (db != null)
            {
                data = db.GetHistory(symbol, itemType, period, count, from, historyParams);
                showLocalTime = Settings.ShowLocalTime;
                serverOffset = quoteController.ServerTimeZone;
            }
        }

        /// <summary>
        /// With extended parameters, each active quote stream gets one Unsubscribe call for the
        /// first symbol only, with a flat array of service ids followed by the extended values. For
        /// example, services {1,2} and extended {x} give param {1,2,x}. Without extended
        /// parameters, the whole symbol array and services go through the subscription manager for
        /// each stream.
        /// </summary>
        protected virtual void FMultiCache_OnUnsubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            object[] param;
            foreach (Connection c in cHelper.ActiveConnection)
            {
                if (c != null && c.QuoteStream != null)
                {
                    if (extendedParams != null && extendedParams.Length > 0)
                    {
                        param = new object[extendedParams.Length + services.Length];
                        for (int i = 0; i < services.Length; i++)
                        {
                            param[i] = (int)services[i];
                        }
                        for (int i = services.Length; i < param.Length; i++)
                        {
                            param[i] = extendedParams[i - services.Length];

                        }
                        c.QuoteStream.Unsubscribe(symbol[0], param);
                    }
                    else
                    {
                        subscriptionHelper.Unsubscribe(c.QuoteStream, symbol, services);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the unsubscribe handler with the same param layout and the same
        /// first-symbol-only rule. symbol must hold at least one element when extended parameters
        /// are passed.
        /// </summary>
        protected virtual void FMultiCache_OnSubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            object[] param;
            foreach (Connection c in cHelper.ActiveConnection)
            {
                if (c != null && c.QuoteStream != null)
                {
                    if (extendedParams != null && extendedParams.Length > 0)
                    {
                        param = new object[extendedParams.Length + services.Length];
                        for (int i = 0; i < services.Length; i++)
                        {
                            param[i] = (int)services[i];
                        }
                        for (int i = services.Length; i < param.Length; i++)
                        {
                            param[i] = extendedParams[i - services.Length];

                        }
                        c.QuoteStream.Subscribe(symbol[0], param);
                    }
                    else
                    {
                        subscriptionHelper.Subscribe(c.QuoteStream, symbol, services);
                    }
                }
            }
        }
        /// <summary>
        /// The counters are 64-bit and read with Interlocked.Read, so a read is atomic even on
        /// 32-bit platforms while connection threads increment them.
        /// </summary>
        private long msgIn;
        public long MsgIn { get { return System.Threading.Interlocked.Read(ref this.msgIn); } }
        private long msgOut;
        public long MsgOut { get { return System.Threading.Interlocked.Read(ref this.msgOut); } }
        /// <summary>
        /// Message types other than Input and Output are not counted.
        /// </summary>
        private void sndRcvMsg(Connection connection, MessageType messageType)
        {
            if (messageType == MessageType.Input)
            {
                System.Threading.Interlocked.Increment(ref msgIn);
            }
            else if (messageType == MessageType.Output)
            {
                System.Threading.Interlocked.Increment(ref msgOut);
            }
        }

        public ConnectionList ConnectionList { get { return cHelper; } }

        public static BaseApplication.ConfigXML configXML = null;

        /// <summary>
        /// Reads config.xml next to the executable and copies the recognized children of the first
        /// config element. Unknown child names are ignored. When the file or the config element is
        /// absent, configXML keeps its previous value. Any load or parse error is swallowed.
        /// </summary>
        public static void LoadConfigXML()
        {
            string appRoot = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            if (System.IO.File.Exists(appRoot + "\\config.xml"))
            {
                XmlDocument xmlXML = new XmlDocument();
                try
                {
                    xmlXML.Load(appRoot + "\\config.xml");
                    if (xmlXML != null)
                    {
                        XmlNode node = xmlXML.GetElementsByTagName("config")[0];
                        if (node != null)
                        {
                            configXML = new ConfigXML();
                            for (int i = 0; i < node.ChildNodes.Count; i++)
                            {
                                switch (node.ChildNodes[i].Name)
                                {
                                    case "appName": configXML.AppName = node.ChildNodes[i].InnerText; break;
                                    case "brendingKey": configXML.BrendingKey = node.ChildNodes[i].InnerText; break;
                                    case "brendingServer": configXML.BrendingServer = node.ChildNodes[i].InnerText; break;
                                    case "updateURI": configXML.UpdateURI = node.ChildNodes[i].InnerText; break;
                                    // The appDataPath element maps to DefaultDirTrader.
                                    case "appDataPath": configXML.DefaultDirTrader = node.ChildNodes[i].InnerText; break;
                                    case "groupID": configXML.groupID = node.ChildNodes[i].InnerText; break;
                                }
                            }
                        }
                    }
                }
                catch { }
                xmlXML = null;
            }
        }

        /// <summary>
        /// Workspac, that has to be opened during starup menu
        /// </summary>
        public static string WrkToOpen = null;

        public class ConfigXML
        {
            public string AppName;
            public string BrendingServer;
            public string BrendingKey;
            public string UpdateURI;
            public string DefaultDirTrader;
            public string groupID;
        }

        /// <summary>
        /// Runs the base initialization, then loads the login settings. If reading them throws, a
        /// default login document is parsed and used instead. A null result without an exception is
        /// stored unchanged.
        /// </summary>
        public void InitMultiApp(){
			this.InitMultiAppBase();
			try
			{
				Utils.xmlConnectionSettings = XmlSaverLoader.Get("login");
			}
			catch (Exception)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(Utils.xmlDefaultLogin);
				Utils.xmlConnectionSettings = doc.DocumentElement;
			}
		}
		#region MsgInEvent

		/// <summary>
		/// Off the GUI thread, this handler re-queues itself on that thread with BeginInvoke and
		/// returns. On the GUI thread it calls OnUpdate on each non-null account and then on that
		/// account's user. Nothing happens when no GUI invoker is set, and each element must be an
		/// Account or the cast throws.
		/// </summary>
		private void MultiDataCache_OnUserUpdateEvent(BaseDataCache cache, object[] accounts)
		{
			if(FMainGUIInvoker != null)
			{
                if (FMainGUIInvoker.InvokeRequired)
                {
                    FMainGUIInvoker.BeginInvoke(new UserUpdateDelegate(MultiDataCache_OnUserUpdateEvent), new object[] { cache, accounts });
					return;
				}
                else
                {
                    for (int i = 0; i < accounts.Length; i++)
                    {
                        Account ac = (Account)accounts[i];
                        if (ac != null)
                        {
                            ac.OnUpdate();

                            User u = ac.User;

                            if(u != null)
                                u.OnUpdate();
                        }
					}
				}
			}
		}
		#endregion
	}
}
