/*
 * Scripts call into the platform through GetProperty, SetProperty and Invoke, each passing its
 * Processor and a name. Every entry point first records that processor's top owner as indicator,
 * strategy or autobroker, and then runs the handler registered for the name. Handlers read market
 * series and instruments through the current data and quote caches, send chart commands to the
 * indicator's graph providers, and pass trade requests to the data cache's order executor. The
 * vendor chooses which caches are current, and the vendor-taking overloads switch it for a single
 * call. History and instrument lookups are memoised per instance until ResetHistoryCache runs, and
 * the arguments of the last SelectOrder call are kept per strategy for the Order* accessors.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using PTLRuntime;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using PTLRuntime.PTLSystem;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Drawing;
using com.bravoro.zendetro.gui.panel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// Dispatches script calls by name to private handlers tagged with XMLDescriptorAttribute; the
    /// same attributes also produce the function and data-area XML documents exposed by
    /// FunctionsXML and DataareaXML.
    /// </summary>
    public class PlatformExecution : IOrderEx, IOrder, IDisposable
    {
        /// <summary>
        /// Signature for alert subscribers. OnAlertEvent is the only place in this class that
        /// raises the event, and it always passes BaseApplication.App as the application, followed
        /// by the joined alert text.
        /// </summary>
        public delegate void AlertDelegate(BaseApplication app, string message);

        /// <summary>
        /// Trace subscribers receive the processor stored by the most recent entry point, together
        /// with the message raised from Print while the script runs in the tester.
        /// </summary>
        internal delegate void TraceDelegate(Processor sender, string message);

        #region Fields

        /// <summary>
        /// Taken from BaseApplication.App by the parameterless constructor and overwritten by the
        /// application passed to the other constructors. IsConnected reads its connection list, so
        /// this field must be set before that handler runs.
        /// </summary>
        private BaseApplication app;
        /// <summary>
        /// Source of per-vendor data and quote caches. Only the application-taking constructors and
        /// the MultiDataCache setter assign it, and the Vendor setter and IsTesting dereference it.
        /// </summary>
        private MultiDataCache multiDataCache;
        /// <summary>
        /// Holds the last name assigned through Vendor, even when that vendor had no caches of its
        /// own. The IOrderEx overloads save this value and restore it after each call.
        /// </summary>
        private string vendor;
        /// <summary>
        /// The data cache now in use. It serves instrument lookup, order execution, order
        /// selection, the order and position counts, account history and routes.
        /// </summary>
        private BaseDataCache dataCache;
        /// <summary>
        /// The quote cache now in use. getCashItem reads historical series from it, and MarketInfo
        /// reads the last quote of a symbol from it.
        /// </summary>
        private QuoteCache quoteCache;
        /// <summary>
        /// The processor of the latest caller, overwritten on every entry. Print reads its
        /// RuntimeMode without a null check, and OnTraceEvent reports it as the sender.
        /// </summary>
        private Processor processor;
        /// <summary>
        /// Role fields set by detectRuntime from the caller's top owner. Handlers for strategies
        /// and autobrokers test their field for null and return defaults, while indicator handlers
        /// use this field directly.
        /// </summary>
        private PTLIndicator indicator;
        private Strategy strategy;
        private AutoBroker autoBroker;
        /// <summary>
        /// Handlers keyed by the string hash of a registered name. The constructor builds it once
        /// per instance and Run consults it on every call.
        /// </summary>
        private Dictionary<int, InvokeDelegate> invokers;
        /// <summary>
        /// Argument array shared by every property read. When a getter that takes an index in
        /// args[0], such as LineVisible, is reached through GetProperty, it receives 0 from this
        /// array and so selects the first line.
        /// </summary>
        private static Object[] emptyArgs;
        /// <summary>
        /// Static, so all instances share one document. It is replaced each time a constructor
        /// calls CreateDescriptors.
        /// </summary>
        private static XmlDocument functionsXml;
        private static XmlDocument dataareaXml;
        private TraceDelegate traceEvent;
        /// <summary>
        /// Static, so one set of alert subscribers serves every instance. The add and remove
        /// accessors of AlertEvent update it with compare-and-exchange.
        /// </summary>
        private static AlertDelegate alertEvent;
        /// <summary>
        /// Maps a QuoteCache key built from symbol and period to the series returned for it. Only
        /// getCashItem fills it, and ResetHistoryCache empties it.
        /// </summary>
        private Hashtable historyCache;
        /// <summary>
        /// Maps an instrument name, exactly as passed, to the instrument found for it. The name
        /// must already be fixed by the caller for EURUSD and EUR/USD to share an entry.
        /// </summary>
        private Hashtable instrumentCache;
        /// <summary>
        /// Holds the raw SelectOrder arguments for each strategy. A later selection overwrites the
        /// entry for the same strategy, and nothing in this class removes entries.
        /// </summary>
        private Dictionary<Strategy, Object[]> selectedOrders;

        #endregion

        #region Properties

        public BaseApplication App
        {
            get
            {
                return app;
            }
        }

        /// <summary>
        /// Assigning a new multi-cache does not change the current data or quote cache. Those
        /// follow only when Vendor is set afterwards or when a vendor overload runs.
        /// </summary>
        internal MultiDataCache MultiDataCache
        {
            get { return this.multiDataCache; }
            set { this.multiDataCache = value; }
        }
        /// <summary>
        /// Switching vendor only replaces the caches when the new vendor has them; otherwise the
        /// previous data and quote caches stay in use.
        /// </summary>
        internal string Vendor
        {
            get { return this.vendor; }
            set
            {
                // The name is stored first, so the getter reports the requested vendor even when
                // the lookups below find nothing and the previous caches stay in use.
                this.vendor = value;
                // Because an unknown vendor leaves this.dataCache as it was, the quote-cache
                // lookup below may use the previous data cache's VendorName rather than the new
                // vendor string.
                BaseDataCache dataCache = this.multiDataCache.GetDataCache(vendor);
                if (dataCache != null)
                    this.dataCache = dataCache;
                // The quote cache is looked up by the data cache's own vendor name when one is
                // known, falling back to the raw vendor string.
                string vendorQuoteCache = this.dataCache != null ? this.dataCache.VendorName : this.vendor;
                // The quote cache is replaced only when one is found, so after an unknown vendor
                // both caches can still belong to the earlier vendor.
                QuoteCache quoteCache = this.multiDataCache.GetQuoteCache(vendorQuoteCache);
                if (quoteCache != null)
                    this.quoteCache = quoteCache;
            }
        }

        #endregion

        #region Detect Runtime objects

        /// <summary>
        /// Runs on every entry point so that the indicator, strategy and autobroker fields describe
        /// the top owner of the current caller; at most one of them is non-null for a given call.
        /// </summary>
        private void detectRuntime(Processor obj)
        {
            // A null sender is stored as well, so a call without a processor clears all three role
            // fields and leaves Print and OnTraceEvent without a processor.
            this.processor = obj;
            // Indicator-only handlers dereference this.indicator without a check, so calling them
            // from a processor whose top owner is not a PTLIndicator throws.
            Processor top = (this.processor != null) ? this.processor.GetTopOwner() : null;            
            // The as casts give null for each role the owner does not have. For a Strategy owner,
            // indicator and autoBroker end up null and strategy holds the owner.
            this.indicator = top as PTLIndicator;
            this.strategy = top as Strategy;
            this.autoBroker = top as AutoBroker;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Gives both shared documents empty instances, so FunctionsXML and DataareaXML return a
        /// document even before any instance has been built.
        /// </summary>
        static PlatformExecution()
        {
            dataareaXml = new XmlDocument();
            functionsXml = new XmlDocument();
        }

        /// <summary>
        /// Every other constructor chains to this one, so each instance gets its own handler table,
        /// history cache, instrument cache and selection table.
        /// </summary>
        public PlatformExecution()
        {
            // One selection entry per strategy object. Keys use the Strategy's own equality, so
            // distinct strategy instances keep separate selections.
            this.selectedOrders = new Dictionary<Strategy, Object[]>();
            // functionsXml and dataareaXml are static and passed by reference, so each new
            // instance feeds the same shared documents.
            this.invokers = XMLDescriptorAttribute.CreateDescriptors(this, out functionsXml, out dataareaXml);

            // Defaults to the global application. The application-taking constructor overwrites
            // this field after this body has finished.
            this.app = BaseApplication.App;
            this.historyCache = new Hashtable();
            this.instrumentCache = new Hashtable();

            // Static and re-created by each constructor; all instances share the one array.
            emptyArgs = new Object[]{0, 0, 0, 0};
        }

        /// <summary>
        /// Binds the application's default data and quote caches. Vendor-specific caches replace
        /// them only through the Vendor property.
        /// </summary>
        public PlatformExecution(BaseApplication app)
            : this()
        {
            this.app = app;
            this.multiDataCache = app.MultiDataCache;
            this.dataCache = multiDataCache.DCache;
            this.quoteCache = multiDataCache.QCache;
        }

        /// <summary>
        /// The vendor is applied after the application's default caches have been set, so an
        /// unknown vendor name keeps those defaults.
        /// </summary>
        public PlatformExecution(BaseApplication app, string vendorName)
            : this(app)
        {
            // Assigned through the property rather than the field, so the data and quote caches of
            // that vendor replace the defaults when they exist.
            this.Vendor = vendorName;
        }

        #endregion

        #region Run methods

        private Object Run(String name, Object[] args)
        {
            // Handlers are keyed by the hash of the name, not the name, so two names with equal
            // string hashes would resolve to one handler; an unknown name returns null instead of
            // throwing.
            Int32 hash = name.GetHashCode();
            // An unregistered name is not reported as an error. GetProperty and Invoke then hand
            // null back to the script, and SetProperty silently does nothing.
            if (this.invokers.ContainsKey(hash))
            {
                InvokeDelegate del = this.invokers[hash];
                // The caller's array is passed as it is. getCashItem writes the fixed symbol back
                // into args[0], objectSet may replace args[2], and SelectOrder keeps a reference
                // to the whole array.
                return del(args);
            }
            return null;
        }

        /// <summary>
        /// Script variables are read through handlers registered under a get_ prefix, so a key of
        /// Symbol resolves to the handler registered as get_Symbol.
        /// </summary>
        public Object GetProperty(Processor sender, String key)
        {
            this.detectRuntime(sender);
            // Property reads go through the shared emptyArgs array, so a getter must not write
            // into its args.
            return this.Run("get_" + key, emptyArgs);
        }

        /// <summary>
        /// A key with no registered setter is ignored, because Run returns null for unknown names
        /// and the result is discarded here.
        /// </summary>
        public void SetProperty(Processor sender, String key, Object value)
        {
            this.detectRuntime(sender);
            // Setters are registered under a "set_" prefix, matching getters under "get_"; the
            // value arrives as args[0].
            this.Run("set_" + key, new Object[] { value });
        }

        /// <summary>
        /// Functions are looked up by their script name without a prefix. The boxed value the
        /// handler returns goes back to the caller unchanged.
        /// </summary>
        public Object Invoke(Processor sender, String orderName, Object[] args)
        {
            this.detectRuntime(sender);
            return this.Run(orderName, args);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Since the documents are static and reassigned by every constructor, each instance
        /// reports the documents from the most recently built instance.
        /// </summary>
        public XmlDocument FunctionsXML { get { return functionsXml; } }
        public XmlDocument DataareaXML { get { return dataareaXml; } }

        #endregion

        #region IOrderEx Members

        /* IOrderEx interface */

        public Object GetProperty(String vendorName, Processor sender, String key)
        {
            // The vendor is swapped for one call and restored afterwards; an exception in the call
            // leaves the temporary vendor set because there is no finally block.
            String prev = this.vendor;
            // Switching through the property means that an unknown vendor leaves the current
            // caches active for this one call.
            this.Vendor = vendorName;
            Object ret = this.GetProperty(sender, key);
            // Restoring through the property resolves the caches again from prev. If prev has no
            // data cache of its own, the data cache chosen for this call stays active afterwards.
            this.Vendor = prev;
            return ret;
        }

        public void SetProperty(String vendorName, Processor sender, String key, Object value)
        {
            // Same save, switch and restore sequence as the vendor-taking GetProperty, applied to
            // a property write.
            String prev = this.vendor;
            this.Vendor = vendorName;
            this.SetProperty(sender, key, value);
            this.Vendor = prev;
        }

        public Object Invoke(String vendorName, Processor sender, String orderName, Object[] args)
        {
            // Same save, switch and restore sequence for function calls. The handler's result is
            // captured before the vendor is restored.
            String prev = this.vendor;
            this.Vendor = vendorName;
            Object ret = this.Invoke(sender, orderName, args);
            this.Vendor = prev;
            return ret;
        }

        #endregion

        #region Functions

        #region Custom Log Tracing

        /// <summary>
        /// Trace subscriptions belong to this instance and are added without synchronisation,
        /// unlike the static AlertEvent, which uses compare-and-exchange.
        /// </summary>
        internal event TraceDelegate TraceEvent
        {
            add
            {
                this.traceEvent += value;
            }
            remove
            {
                this.traceEvent -= value;
            }
        }

        protected void OnTraceEvent(String message)
        {
            // Nothing is raised before an entry point has recorded a processor, or while no trace
            // handler is attached.
            if (this.traceEvent != null && this.processor != null)
                this.traceEvent(this.processor, message);
        }

        #endregion

        [XMLDescriptorAttribute(
    @"  <function name=""Comment"" type=""Void"" openParams=""True"" comment=""Group: General; Type: All; Shows data in the chart window;"" >
  </function>")]
        private Object comment(Object[] args)
        {
            // The text is rebuilt from every argument through ToString, so a null argument throws
            // before any chart is touched.
            String str = "";
            // Arguments are joined with a trailing space after each, including the last.
            for (int i = 0; i < args.Length; i++)
                str = str + args[i].ToString() + " ";

            // Every chart provider attached to the indicator receives the same text. With no
            // provider attached the call has no effect.
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
            {
                // Each call recreates and rewrites one object named "comment_tool", so only the
                // latest comment is shown.
                igop.ObjectCreate("comment_tool", 23, 0, 0, 0, 0, 0, 0, 0);
                // The text is written in black, with font size 0 and an empty font name passed to
                // each provider.
                igop.ObjectSetText("comment_tool", str, 0, "", Color.Black.ToArgb());
            }

            return null;
        }

        [XMLDescriptorAttribute(
            @"  	<function name=""Print"" type=""Void"" openParams=""True"" comment=""Group: General; Type: All; Stores the string in logs;"" />")]
        private Object print(Object[] args)
        {
            // Arguments are joined without separators, unlike Comment, which appends a space after
            // each one. For example, arguments "a" and 1 log "a1".
            String msg = "";
            for (int i = 0; i < args.Length; i++)
                msg += args[i].ToString();

            // The message is logged in every runtime mode. The tester check below only adds the
            // trace event on top of the log.
            Utils.log(msg);
            // In the tester the message is also raised as a trace event tied to the calling
            // processor.
            if (processor.RuntimeMode == RuntimeMode.Tester)
                this.OnTraceEvent(msg);


            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""PlaySound"" type=""Void"" comment=""Group: General; Type: All; Plays one of the standart sounds;"" >
    <arg name=""fileName"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object playSound(Object[] args)
        {
            // A first argument that is not a string throws an invalid cast before any sound is
            // played.
            string filename = (string)args[0];
            // A bare file name is looked up under the sounds folder; any name containing a
            // backslash is used as given.
            if (!filename.Contains("\\"))
                filename = "sounds\\" + filename;
            Utils.PlaySounds(filename);
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""SendEmail"" type=""Void"" comment=""Group: General; Type: All; Sends a message via e-mail;"" >
    <arg name=""address"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""subject"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""body"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""filename"" type=""String"" size=""0"" mode=""ParamByVal"" />
</function>")]
        private Object sendEmail(Object[] args)
        {
            // Both the address and the attachment are compared with the empty string exactly, so
            // an address made only of spaces is used as it is.
            string to = (string)args[0];
            // An empty address sends to the mailer's sender address, and an empty attachment name
            // means no attachment.
            if (to == "")
                to = Mailer.From;
            string attachFile = (string)args[3];
            if (attachFile == "")
                attachFile = null;
            // The single recipient is wrapped in an array. The result of BeginSend is not read,
            // and the handler returns null whatever happens.
            Mailer.BeginSend(new string[] { to }, (string)args[1], (string)args[2], attachFile, null);
            return null;
        }

        [XMLDescriptorAttribute(
        @"	<function name=""Alert"" type=""Void"" openParams=""True"" comment=""Group: General; Type: All; Shows all given params in message screen;"" />")]
        private Object alert(Object[] args)
        {
            // With no arguments no alert is raised.
            if (args.Length > 0)
            {
                // Each argument is converted with ToString and appended without a separator, so a
                // null argument throws before the alert is raised.
                String alertMsg = "";
                for (Int32 i = 0; i < args.Length; i++)
                    alertMsg += args[i].ToString();

                // The alert goes through the static event, so every subscriber sees alerts from
                // every instance and every script.
                PlatformExecution.OnAlertEvent(alertMsg);
            }
            return null;
        }

        public static event AlertDelegate AlertEvent
        {
            add
            {
                // Lock-free subscription: retries until the combined delegate is swapped in
                // against an unchanged value, so concurrent adds and removes are not lost.
                AlertDelegate temp;
                do
                {
                    // Each pass takes a fresh snapshot. If another thread changed alertEvent in
                    // the meantime, CompareExchange returns that newer value and the loop tries
                    // again with it.
                    temp = alertEvent;
                } while (System.Threading.Interlocked.CompareExchange<AlertDelegate>(ref alertEvent, temp + value, temp) != temp);
            }
            remove
            {
                AlertDelegate temp;
                do
                {
                    // Removing a handler that is not subscribed leaves the delegate as it was, so
                    // the exchange succeeds on the first pass and nothing changes.
                    temp = alertEvent;
                } while (System.Threading.Interlocked.CompareExchange<AlertDelegate>(ref alertEvent, temp - value, temp) != temp);
            }
        }

        /// <summary>
        /// Alerts are static and reported against the global application, not this instance's app.
        /// </summary>
        internal static void OnAlertEvent(String message)
        {
            // Nothing is raised while no subscriber is attached, so alerts issued then are
            // dropped.
            if (alertEvent != null)
                alertEvent(BaseApplication.App, message);
        }

        #region Time series functions        

        /// <summary>
        /// Caches lookups by name, including misses: a null result is stored, but since a null
        /// entry reads as absent it is looked up again on the next call.
        /// </summary>
        private IInstrument GetInstrument(String name)
        {
            // Keys are the names exactly as passed. Every caller in this class fixes the symbol
            // first, so EURUSD and EUR/USD share one entry.
            IInstrument ret = (IInstrument)this.instrumentCache[name];

            if (ret == null)
            {
                // The data cache is asked with true as the second argument on every lookup made
                // here, and its result is stored whether or not it is null.
                ret = this.dataCache.getInstrumentByName(name, true);
                this.instrumentCache[name] = ret;
            }

            return ret;
        }

        internal void ResetHistoryCache()
        {
            // Dispose also calls this method. After the caches are cleared, the next lookups go
            // back to the data and quote caches.
            this.historyCache.Clear();
            this.instrumentCache.Clear();
        }

        /// <summary>
        /// Rewrites args[0] with the fixed symbol so later reads in the same handler, such as
        /// GetInstrument in get_price, see the same name.
        /// </summary>
        private CashItem getCashItem(Object[] args)
        {
            // FixSymbol is applied before any cache access, so six-letter currency pairs are
            // looked up and cached in their slashed form.
            String name = this.FixSymbol((String)args[0]);
            args[0] = name; // Fix name
            // The period must be boxed as Int32; a period boxed as any other numeric type throws
            // an invalid cast.
            Int32 period = (Int32)args[1];

            // Requests for the indicator's own symbol return its parent series directly when the
            // period matches or the data is imported, bypassing the history cache.
            if (name == this.indicator.Symbol && indicator.Parent!=null)
            {
                // For an indicator on EUR/USD with period 60, a request for EUR/USD period 60 gets
                // the parent series. A request for EUR/USD period 240 falls through to the cache
                // below, unless ImportedData is set.
                if (period == this.indicator.Period || this.indicator.ImportedData)
                    return this.indicator.Parent;
            }

            // Other series are cached per symbol and period until ResetHistoryCache runs; a null
            // from the quote cache is retried on the next call.
            String key = QuoteCache.GetKey(name, period);

            // A cached null reads as a miss, so a series the quote cache cannot supply is
            // requested again on every call.
            CashItem item = (CashItem)this.historyCache[key];
            if (item == null)
            {
                item = this.quoteCache[name, period, false];
                this.historyCache[key] = item;
            }

            return item;
        }

        /// <summary>
        /// Gives the bar count used to turn script offsets into absolute indexes; null yields 0.
        /// </summary>
        private Int32 GetFixedCount(CashItem item)
        {
            if (item == null)
                return 0;

            // For an indicator on its own series the indicator's count is used, so offsets track
            // how far the indicator has calculated rather than the full series.
            if (this.indicator.ProjectType == ProjectType.Indicator && item.Symbol == this.indicator.Symbol && item.Period == this.indicator.Period)
            {
                return this.indicator.Count;
            }
            // Other series use NotEmptyCount rather than Count as the base for offsets. A null
            // item has already returned 0 above.
            return item.NotEmptyCount;
        }


        [XMLDescriptorAttribute(
@"  <function name=""GetPrice"" type=""Double"" comment=""Group: Timeseries; Type: All; Gets a price by selected bar and type;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal""  />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""priceType"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""fieldType"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object get_price(Object[] args)
        {
            // getCashItem writes the fixed symbol back into args[0] before the instrument lookup
            // below, so both lookups use the same name.
            CashItem item = getCashItem(args);
            // Offsets count back from the newest bar: with 100 bars, index 0 reads absolute bar 99
            // and index 99 reads bar 0. An index at or beyond Count returns 0.
            if (item != null && item.Count > (Int32)args[2])
            {
                Double result = item.GetPrice(GetFixedCount(item) - 1 - (Int32)args[2], (PriceType)(Int32)args[3], (FieldType)(Int32)args[4]);
                IInstrument instr = this.GetInstrument((String)args[0]);
                // Prices are rounded to the instrument precision, defaulting to 4 digits when the
                // instrument is unknown; for example 1.234567 becomes 1.2346.
                Int32 precision = (instr != null) ? instr.getPrecision() : 4;
                // Math.Round uses its default rounding to even here, so 0.125 rounded to 2 digits
                // gives 0.12, not 0.13.
                result = Math.Round(result, precision);
                return result;
            }
            // Returned as a boxed double, so the result has the same type whether or not a price
            // was found.
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetVolume"" type=""Int"" comment=""Group: Timeseries; Type: All; Gets a volume by selected bar and type;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""fieldType"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object get_volume(Object[] args)
        {
            // A missing series returns a boxed Int32 0. A found series returns whatever GetVolume
            // returns, with index 0 on 100 bars reading bar 99.
            CashItem item = getCashItem(args);
            // No bounds check here, so the range of the index is left to GetVolume.
            return (item != null) ? (Object)item.GetVolume(GetFixedCount(item) - 1 - (Int32)args[2], (FieldType)(Int32)args[3]) : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetTime"" type=""DateTime"" comment=""Group: Timeseries; Type: All; Gets selected bar's open time;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""priceType"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object get_time(Object[] args)
        {
            // GetTime reads no instrument data. The series comes from the same getCashItem path as
            // GetPrice, including the shortcut for the indicator's own symbol.
            CashItem item = getCashItem(args);
            if (item != null)
            {
                // The same offset rule as GetPrice: with a fixed count of 50, index 2 reads
                // absolute bar 47.
                Int32 idx = GetFixedCount(item) - 1 - (Int32)args[2];
                // Only Close and Open price types give a time; anything else, or a missing series,
                // returns 0 ticks.
                switch ((PriceType)args[3])
                {
                    case PriceType.Close:
                        return item.GetCloseTime(idx);
                    case PriceType.Open:
                        return item.GetOpenTime(idx);
                }
            }

            // Returned as Int64, so the fallback keeps the DateTime tick form that the found cases
            // use.
            return 0L;
        }

        [XMLDescriptorAttribute(
@"  <function name=""BarsCount"" type=""Int"" comment=""Group: Timeseries; Type: All; Gets a bars count by symbol and period;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object count(Object[] args)
        {
            // A missing series counts as 0 through GetFixedCount's null rule. For the indicator's
            // own series, this is the indicator's count rather than the series length.
            return this.GetFixedCount(getCashItem(args));
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetFieldType"" type=""Int"" comment=""Group: Timeseries; Type: All; Gets a field type by symbol and period;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object getfieldType(Object[] args)
        {
            // The symbol is fixed before the lookup, so EURUSD and EUR/USD share one cached
            // instrument.
            IInstrument instr = this.GetInstrument(this.FixSymbol((String)args[0]));
            // FieldType is returned as an Int32 code, and an unknown symbol gives 0.
            return (instr != null) ? (Int32)instr.FieldType : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetServerTime"" type=""DateTime"" comment=""Group: Timeseries; Type: All; Returns the last known server time (time of incoming of the latest quote);"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object getServerTime(Object[] args)
        {
            // The time is read from the instrument's LastQuote, not from the quote cache that
            // MarketInfo uses.
            IInstrument instr = this.GetInstrument(this.FixSymbol((String)args[0]));
            Quote1Message quote = (instr != null) ? instr.LastQuote : null;
            // Falls back from the last quote time to the parent series' open time and then to the
            // current UTC time, all in ticks.
            if (quote != null)
                return quote.cTime.Ticks;

            if (this.indicator.Parent != null)
                return this.indicator.Parent.GetOpenTime();

            // The machine's UTC clock is used only when there is neither a quote nor a parent
            // series.
            return DateTime.UtcNow.Ticks;
        }

        [XMLDescriptorAttribute(@"  <function name=""TimeCurrent"" type=""DateTime"" comment=""Group: Timeseries; Type: All; Returns the last known server time of the default symbol;"" />")]
        private Object timeCurrent(Object[] args)
        {
            // Passes the indicator's symbol as it stands, and getServerTime then fixes it, so
            // EURUSD on the indicator is looked up as EUR/USD.
            return getServerTime(new Object[] { indicator.Symbol });
        }

        #endregion

        #region General Variables

        [XMLDescriptorAttribute(@"<variable name=""Symbol"" type=""String"" value="""" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Indicator,Strategy,Autobroker; Gets the default symbol;"" />")]
        private Object symbol(Object[] args)
        {
            return indicator.Symbol;
        }

        [XMLDescriptorAttribute(@"<variable name=""Period"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Indicator,Strategy,Autobroker; Gets the default period;"" />")]
        private Object period(Object[] args)
        {
            return indicator.Period;
        }

        [XMLDescriptorAttribute(@"<variable name=""LinesCount"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Indicator; Gets the count of indicator's lines;"" />")]
        private Object getLinesCount(Object[] args)
        {
            // The count is the length of the Data array, not the value written through the
            // LinesCount setter below.
            return this.indicator.Data.Length;
        }

        [XMLDescriptorAttribute(@"<variable name=""LinesCount"" set=""True"" type=""Int"" size=""0"" />")]
        private Object setLinesCount(Object[] args)
        {
            // The new count goes to the indicator's LinesCount property. The getter above reports
            // Data.Length, which this class does not change.
            this.indicator.LinesCount = (Int32)args[0];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineVisible"" type=""Boolean"" value=""true"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the visible for indicator's line;"" />")]
        private Object getLineVisible(Object[] args)
        {
            // args[0] is the line index. Through GetProperty it is 0 from the shared array, so a
            // plain read returns the first line's flag.
            return this.indicator.LineVisible[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineVisible"" set=""True"" type=""Boolean"" size=""1"" />")]
        private Object setLineVisible(Object[] args)
        {
            // Array setters carry the line index in args[0] and the value in args[1], unlike plain
            // setters, whose value arrives as args[0].
            this.indicator.LineVisible[(Int32)args[0]] = (Boolean)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineWidth"" type=""Int"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the width of indicator's line;"" />")]
        private Object getLineWidth(Object[] args)
        {
            return this.indicator.LineWidth[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineWidth"" set=""True"" type=""Int"" size=""1"" />")]
        private Object setLineWidth(Object[] args)
        {
            this.indicator.LineWidth[(Int32)args[0]] = (Int32)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineColor"" type=""Color"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the color of indicator's line;"" />")]
        private Object getLineColor(Object[] args)
        {
            // Colours are stored in the indicator's own form and converted with ToRGB when read
            // and FromRGB when written.
            Int32 val = this.indicator.LineColors[(Int32)args[0]];
            return PTLRuntime.PTLSystem.Convert.ToRGB(val);
        }

        [XMLDescriptorAttribute(@"<variable name=""LineColor"" set=""True"" type=""Color"" size=""1"" />")]
        private Object setLineColor(Object[] args)
        {
            Int32 val = PTLRuntime.PTLSystem.Convert.FromRGB((Int32)args[1]);
            this.indicator.LineColors[(Int32)args[0]] = val;
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineStyle"" type=""Int"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the style of indicator's line;"" />")]
        private Object getLineStyle(Object[] args)
        {
            return this.indicator.LineStyles[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineStyle"" set=""True"" type=""Int"" size=""1"" />")]
        private Object setLineStyle(Object[] args)
        {
            this.indicator.LineStyles[(Int32)args[0]] = (Int32)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineYFactor"" type=""Double"" value=""0.0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the Y-factor of indicator's line;"" />")]
        private Object getLineYFactor(Object[] args)
        {
            // The LineYFactor script name maps to the indicator's PriceMultiplier array.
            return this.indicator.PriceMultiplier[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineYFactor"" set=""True"" type=""Double"" size=""1"" />")]
        private Object setLineYFactor(Object[] args)
        {
            // The value must be boxed as Double; an Int32 literal from the script throws an
            // invalid cast here.
            this.indicator.PriceMultiplier[(Int32)args[0]] = (Double)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineTimeShift"" type=""Int"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the time shift of indicator's line;"" />")]
        private Object getLineTimeShift(Object[] args)
        {
            return this.indicator.TimeShift[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineTimeShift"" set=""True"" type=""Int"" size=""1"" />")]
        private Object setLineTimeShift(Object[] args)
        {
            this.indicator.TimeShift[(Int32)args[0]] = (Int32)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""LineNames"" type=""String"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the name of indicator's line;"" />")]
        private Object getLineNames(Object[] args)
        {
            return this.indicator.LineNames[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""LineNames"" set=""True"" type=""String"" size=""1"" />")]
        private Object setLineNames(Object[] args)
        {
            this.indicator.LineNames[(Int32)args[0]] = (String)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""SymbolCode"" type=""Int"" value=""0"" struct=""StaticArray"" size=""1"" comment=""Group: Parameters; Type: Indicator; Gets or sets the symbols's code for symbol-styled indicator;"" />")]
        private Object getSymbolCode(Object[] args)
        {
            return this.indicator.SymbolCode[(Int32)args[0]];
        }

        [XMLDescriptorAttribute(@"<variable name=""SymbolCode"" set=""True"" type=""Int"" size=""1"" />")]
        private Object setSymbolCode(Object[] args)
        {
            this.indicator.SymbolCode[(Int32)args[0]] = (Int32)args[1];
            return null;
        }

        [XMLDescriptorAttribute(@"<variable name=""Key"" type=""String"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Indicator,Strategy,Autobroker; Gets the unique key for current script;"" />")]
        private Object getKey(Object[] args)
        {
            // Key, like the other handlers in this group, reads the indicator field directly.
            return this.indicator.Key;
        }

        [XMLDescriptorAttribute(
@"<variable name=""Refreshing"" type=""Boolean"" value=""False"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Indicator; Gets true when indicator is refreshed now;"" />")]
        private Object getRefreshing(Object[] args)
        {
            // Reports the indicator's RefreshLocked flag.
            return this.indicator.RefreshLocked;
        }

        [XMLDescriptorAttribute(@"<variable name=""Mode"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the current state of strategy;"" />")]
        private Object getMode(Object[] args)
        {
            // The strategy's Enabled value is boxed in its own type, while the fallback is a boxed
            // Int32 0, so callers get different runtime types.
            return (this.strategy != null) ? (Object)this.strategy.Enabled : 0;
        }

        [XMLDescriptorAttribute(@"<variable name=""Amount"" type=""Double"" value=""0.0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the default for trade;"" />")]
        private Object getAmount(Object[] args)
        {
            return (this.strategy != null) ? (Object)this.strategy.Amount : 0d;
        }

        [XMLDescriptorAttribute(@"<variable name=""TradesType"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the allowed trade kind;"" />")]
        private Object getTradesType(Object[] args)
        {
            // Without a strategy the default is the enum value StrategyTradeKinds.NoTrading, not
            // an Int32.
            return (this.strategy != null) ? (Object)this.strategy.Direction : StrategyTradeKinds.NoTrading;
        }

        [XMLDescriptorAttribute(@"<variable name=""Account"" type=""String"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the default account for trade;"" />")]
        private Object getAccount(Object[] args)
        {
            return (this.strategy != null) ? this.strategy.Account : "";
        }

        [XMLDescriptorAttribute(@"<variable name=""Route"" type=""String"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the default route for trade;"" />")]
        private Object getRoute(Object[] args)
        {
            return (this.strategy != null) ? this.strategy.Route : "";
        }

        [XMLDescriptorAttribute(@"<variable name=""TradeRoundClock"" type=""Boolean"" value=""True"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets true if strategy works full time;"" />")]
        private Object getTradeRoundClock(Object[] args)
        {
            // The short-circuit keeps the strategy from being read when it is null, so
            // non-strategy callers get false.
            return (this.strategy != null) && this.strategy.TradeRoundClock;
        }

        [XMLDescriptorAttribute(@"<variable name=""StartTime"" type=""DateTime"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets start time for trading (if TradeRoundClock is false);"" />")]
        private Object getStartTime(Object[] args)
        {
            // Start and stop times are returned as ticks, and without a strategy the result is 0L.
            return (this.strategy != null) ? (Object)this.strategy.StartTime.Ticks : 0L;
        }

        [XMLDescriptorAttribute(@"<variable name=""StopTime"" type=""DateTime"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets stop time for trading (if TradeRoundClock is false);"" />")]
        private Object getStopTime(Object[] args)
        {
            // StopTime reads the strategy's EndTime property.
            return (this.strategy != null) ? (Object)this.strategy.EndTime.Ticks : 0L;
        }

        [XMLDescriptorAttribute(@"<variable name=""Wins"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the summary count of wins;"" />")]
        private Object getWins(Object[] args)
        {
            return (this.strategy != null) ? (Object)this.strategy.Wins : 0;
        }

        [XMLDescriptorAttribute(@"<variable name=""Losses"" type=""Int"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the summary count of losses;"" />")]
        private Object getLosses(Object[] args)
        {
            // Losses reads the strategy's Loss property.
            return (this.strategy != null) ? (Object)this.strategy.Loss : 0;
        }

        [XMLDescriptorAttribute(@"<variable name=""PL"" type=""Double"" value=""0"" struct=""Scalar"" size=""0"" comment=""Group: Parameters; Type: Strategy; Gets the summary profit;"" />")]
        private Object getPL(Object[] args)
        {
            return (this.strategy != null) ? (Object)this.strategy.PL : 0d;
        }

        #endregion

        #region Custom Indicator functions

        [XMLDescriptorAttribute(
@"	<function name=""SetValue"" type=""Void"" comment=""Group: CustomIndicators; Type: Indicator; Sets the value of indicator into internal buffer;"" >
		<arg name=""line"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""offset"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" />
	</function>")]
        private Object setvalue(Object[] args)
        {
            // Offsets count back from the end of the line buffer: in a buffer of length 50, offset
            // 0 writes element 49.
            IDoubleVector vect = this.indicator.Data[(Int32)args[0]];
            // The value must be boxed as Double; a boxed Int32 throws an invalid cast before the
            // buffer is touched.
            Double value = (Double)args[2];
            // NaN is stored as 0, so a script cannot mark a bar empty with NaN.
            if (Double.IsNaN(value))
                value = 0d;
            vect[vect.Length - 1 - (Int32)args[1]] = value;
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""GetValue"" type=""Double"" comment=""Group: CustomIndicators; Type: Indicator; Gets the value of indicator from internal buffer;"" >
		<arg name=""line"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""offset"" type=""Int"" size=""0"" mode=""ParamByVal"" />
	</function>")]
        private Object getvalue(Object[] args)
        {
            // The same end-relative indexing as SetValue: in a buffer of length 50, offset 3 reads
            // element 46.
            IDoubleVector vect = this.indicator.Data[(Int32)args[0]];
            return vect[vect.Length - 1 - (Int32)args[1]];
        }

        [XMLDescriptorAttribute(
@"<variable name=""Array"" type=""Double"" value=""0"" struct=""DynamicArray"" size=""2"" comment=""Group: CustomIndicators; Type: Indicator; Invisible buffer for temporary data storage;"" />")]
        private Object array(Object[] args)
        {
            // Offsets for the temporary array are taken from the indicator bar count rather than
            // the buffer length.
            return this.indicator.GetDynValue((Int32)args[0], this.indicator.Count - 1 - (Int32)args[1]);
        }

        [XMLDescriptorAttribute(@"<variable name=""Array"" set=""True"" type=""Double"" size=""2"" />")]
        private Object set_array(Object[] args)
        {
            // Writes use the same Count-based offset as reads: with Count 120, offset 0 targets
            // slot 119 of the chosen buffer.
            this.indicator.SetDynValue((Int32)args[0], this.indicator.Count - 1 - (Int32)args[1], (Double)args[2]);
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""SetCloud"" type=""Void"" comment=""Group: CustomIndicators; Type: Indicator; Sets a value into clouds buffer;"" >
		<arg name=""cloudNumber"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""lineNumber"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" />
		<arg name=""color"" type=""Color"" size=""0"" mode=""ParamByVal"" />
		<arg name=""gradientMethod"" type=""Int"" size=""0"" mode=""ParamByVal"" />
	</function>")]
        private Object setcloud(Object[] args)
        {
            // Only the colour is converted. The script's order of cloud, index, line is passed on
            // as cloud, line, bar slot, followed by value, colour and gradient.
            Int32 color1 = PTLRuntime.PTLSystem.Convert.FromRGB((Int32)args[4]);
            // The bar slot is Count minus one minus index: with Count 80, index 5 gives slot 74.
            this.indicator.SetDynCloudValue((Int32)args[0], (Int32)args[2], this.indicator.Count - 1 - (Int32)args[1], (Double)args[3], color1, (Int32)args[5]);
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""SetCloud"" type=""Void"" comment=""Group: CustomIndicators; Type: Indicator; Sets the two values into clouds buffer;"" >
		<arg name=""cloudNumber"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""value1"" type=""Double"" size=""0"" mode=""ParamByVal"" />
		<arg name=""value2"" type=""Double"" size=""0"" mode=""ParamByVal"" />
		<arg name=""color1"" type=""Color"" size=""0"" mode=""ParamByVal"" />
		<arg name=""color2"" type=""Color"" size=""0"" mode=""ParamByVal"" />
		<arg name=""gradientMethod"" type=""Int"" size=""0"" mode=""ParamByVal""/>
	</function>")]
        private Object setCloudTwoValues(Object[] args)
        {
            // Both colours are converted before the two-value overload is called. This handler
            // reads seven arguments, one more than the single-value form.
            Int32 color1 = PTLRuntime.PTLSystem.Convert.FromRGB((Int32)args[4]);
            Int32 color2 = PTLRuntime.PTLSystem.Convert.FromRGB((Int32)args[5]);
            this.indicator.SetDynCloudValue((Int32)args[0], this.indicator.Count - 1 - (Int32)args[1], (Double)args[2], (Double)args[3], color1, color2, (Int32)args[6]);
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ClearVector"" type=""Void"" comment=""Group: CustomIndicators; Type: Indicator; Clears internal buffer;"" >
		<arg name=""line"" type=""Int"" size=""0"" mode=""ParamByVal"" />
	</function>")]
        private Object clearVector(Object[] args)
        {
            // Empties the dynamic buffer numbered by args[0] through SetDynEmpty.
            this.indicator.SetDynEmpty((Int32)args[0]);
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""SetIndexBuffer"" type=""Boolean"" comment=""Group: CustomIndicators; Type: Indicator; Binds the array variable declared at a global level to the custom indicator pre-defined buffer;"" >
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
		<arg name=""array"" type=""Double"" size=""1"" mode=""ParamByVal"" />
	</function>")]
        private Object setindexbuffer(Object[] args)
        {
            // args[1] must be a reference proxy for a script array, not the array itself, or the
            // cast throws.
            IReferenceProxy proxy = (IReferenceProxy)args[1];
            Int32 index = (Int32)args[0];
            ArrayList list = null;
            // Indexes within the visible lines bind to their result vectors; anything else binds
            // to an extra buffer, renumbered to start at 0 after the last visible line. With 3
            // lines, index 5 maps to extra buffer 2.
            if (index >= 0 && index < this.indicator.Data.Length)
                list = ((ResVector)this.indicator.Data[index]).Vector.List;
            else
            {
                ExpandDoubleVector vect = this.indicator.GetDynBuffer(index - this.indicator.Data.Length);
                list = vect.List;
            }
            // The buffer's own list object is handed to the proxy, with true as the second
            // argument; GetRoutes passes false and a copied list.
            return proxy.SetArray(list, true);
        }

        [XMLDescriptorAttribute(
@"	<function name=""IndicatorCounted"" type=""Int"" comment=""Group: CustomIndicators; Type: Indicator; The function returns the amount of bars not changed after the indicator had been launched last;"" >
	</function>")]
        private Object IndicatorCounted(Object[] args)
        {
            // Bars left unchanged since the last run: with Count 200 and 2 new bars this returns
            // 198.
            return this.indicator.Count - this.indicator.isNewBars;
        }

        [XMLDescriptorAttribute(
@"	<function name=""iCustom"" type=""Double"" openParams=""True"" comment=""Group: CustomIndicators; Type: Indicator,Strategy,Autobroker; Gives access to build-in or custom indicators;"" >
		<arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A2""  />
		<arg name=""timeframe"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A3""  />
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A1""  />
	</function>")]
        [XMLDescriptorAttribute(
@"	<function name=""iCustom"" type=""Double"" openParams=""True"" comment=""Group: CustomIndicators; Type: Indicator,Strategy,Autobroker; Gives access to build-in or custom indicators;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A1""  />
		<arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A2""  />
		<arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A3""  />
		<arg name=""line"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A4""  />
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustom.String.String.Int.Int.Int.A5""  />
	</function>")]
        private Object iCustom(Object[] args)
        {
            // Fewer than five arguments return 0 without calling the indicator.
            if (args.Length >= 5)
            {
                // An Int32 second argument marks the symbol-first layout (symbol, timeframe, name,
                // params..., line, index); it is reordered into the name-first layout (name,
                // symbol, period, line, index, params...).
                if (args[1] is Int32)
                {
                    String symbol = (String)args[0];
                    Int32 timeframe = (Int32)args[1];
                    // The copy has the same length as the input, so every custom parameter fits
                    // after the five fixed slots. For example, ("EURUSD", 60, "MA", 14, 0, 1)
                    // becomes ("MA", "EURUSD", 60, 0, 1, 14).
                    Object[] tmp = new Object[args.Length];
                    tmp[0] = args[2]; // Name
                    // An empty symbol or a zero timeframe falls back to the running indicator's
                    // symbol or period.
                    tmp[1] = symbol == "" ? this.indicator.Symbol : symbol;
                    tmp[2] = timeframe == 0 ? this.indicator.Period : timeframe;
                    // Line and index are always the last two script arguments, however many custom
                    // parameters come before them.
                    tmp[3] = args[args.Length - 2];
                    tmp[4] = args[args.Length - 1];
                    if (args.Length > 5)
                    {
                        // Custom parameters sit between the three leading arguments and the
                        // trailing line and index, and are copied to slot 5 onward.
                        for (int i = 0; i < args.Length - 5; i++)
                            tmp[5 + i] = args[i + 3];
                    }
                    // Later code sees only the reordered copy, and the caller's array is left as
                    // it was.
                    args = tmp;
                }
                // 5 is where custom parameters start in the name-first layout.
                return this.indicator.CalculateIndicator((String)args[0], this.FixSymbol((String)args[1]), (Int32)args[2], (Int32)args[3], (Int32)args[4], 5, args);
            }
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""iCustomOnArray"" type=""Double"" openParams=""True"" comment=""Group: CustomIndicators; Type: Indicator,Strategy,Autobroker; Gives access to build-in or custom indicators that will be calculating using array data;"" >
    <arg name=""data"" type=""Double"" size=""1"" mode=""ParamByVal"" comment=""platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS.A1"" />
    <arg name=""total"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS.A2"" />
    <arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS.A3"" />
    <arg name=""line"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS.A6"" />
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" comment=""platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS.A7"" />
  </function>")]
        private Object iCustomOnArray(Object[] args)
        {
            // Arguments are taken by position as data proxy, total, name, line and index, and at
            // least five are expected. Custom parameters follow from index 5 of the same array.
            return this.indicator.iIndicatorEx((IReferenceProxy)args[0], (Int32)args[1], (String)args[2], (Int32)args[3], (Int32)args[4], 5, args);
        }

        #endregion

        #region Trade functions

        [XMLDescriptorAttribute(
@"  <function name=""SubmitOrder"" type=""String"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Sends a trade order;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""buysell"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""quoty"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""price"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""stopPrice"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""tif"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""orderType"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""account"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""route"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""timeExpired"" type=""DateTime"" size=""0"" mode=""ParamByVal"" />
    <arg name=""comment"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""boundTo"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""stopLoss"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""takeProfit"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""trOffset"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""mktRange"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""magicNumber"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""hedge"" type=""Boolean"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object submitOrder(Object[] args)
        {
            // Arguments are unboxed strictly by position, so args[9] must be Int64 ticks and
            // args[17] a Boolean, and only the symbol is fixed. The order is attributed to the
            // strategy field, which is null unless the top owner is a Strategy.
            return this.dataCache.OrderExecutor.SubmitOrder(this.strategy, this.FixSymbol((String)args[0]), (Int32)args[1], (Double)args[2], (Double)args[3], (Double)args[4], (Int32)args[5], (Int32)args[6],
                (String)args[7], (String)args[8], (Int64)args[9], (String)args[10], (String)args[11], (Double)args[12], (Double)args[13], (Double)args[14], (Int32)args[15], (Int32)args[16], (Boolean)args[17]);
        }

        [XMLDescriptorAttribute(
@"  <function name=""CancelOrder"" type=""Boolean"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Cancels delayed order(s);"" >
    <arg name=""orderId"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""account"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object cancelOrder(Object[] args)
        {
            // The symbol is fixed, but the order id and account are passed unchanged. The
            // executor's result is returned as it is.
            return this.dataCache.OrderExecutor.CancelOrder(this.strategy, (String)args[0], this.FixSymbol((String)args[1]), (String)args[2]);
        }

        [XMLDescriptorAttribute(
@"  <function name=""ClosePosition"" type=""Boolean"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Closes existed position(s);"" >
    <arg name=""orderId"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""lots"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""account"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object closePosition(Object[] args)
        {
            // The position is closed by order id, and lots are passed as args[1]. Only the symbol
            // in args[2] is fixed.
            String res = this.dataCache.OrderExecutor.CloseOrder(this.strategy, (String)args[0], (Double)args[1], this.FixSymbol((String)args[2]), (String)args[3]);
            // Success is a non-null, non-empty result string from the executor.
            return res != null && res != "";
        }

        [XMLDescriptorAttribute(
@"  <function name=""ReplaceOrder"" type=""Boolean"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Changes some allowed parameters of the created order;"" >
    <arg name=""orderId"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""lots"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""tif"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""price"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""stopLoss"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""takeProfit"" type=""Double"" size=""0"" mode=""ParamByVal"" />
    <arg name=""boundTo"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object replaceOrder(Object[] args)
        {
            // No symbol is part of this call, so nothing is fixed, and ModifyOrder's Boolean is
            // returned directly.
            Boolean res = this.dataCache.OrderExecutor.ModifyOrder(this.strategy, (String)args[0], (Double)args[1], (Int32)args[2], (Double)args[3], (Double)args[4], (Double)args[5], (String)args[6]);
            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectCreate"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Creation of an object with the specified name, type and initial coordinates in the specified window;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A1"" />
		<arg name=""type"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A2"" />
		<arg name=""window"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A3"" />
		<arg name=""time1"" type=""DateTime"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A4"" />
		<arg name=""price1"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A5"" />
		<arg name=""time2"" type=""DateTime"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A6"" />
		<arg name=""price2"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A7"" />
		<arg name=""time3"" type=""DateTime"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A8"" />
		<arg name=""price3"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double.A9"" />
	</function>")]
        private Object objectCreate(Object[] args)
        {
            // Times arrive as Int64 ticks at args 3, 5 and 7, and prices as Double at args 4, 6
            // and 8. Values boxed as other types throw an invalid cast.
            Boolean res = false;
            // The command is applied to every attached provider, and the result is true when any
            // of them succeeds.
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectCreate((String)args[0], (Int32)args[1], (Int32)args[2], (Int64)args[3], (Double)args[4], (Int64)args[5], (Double)args[6], (Int64)args[7], (Double)args[8]);

            // With no provider attached, the result stays false.
            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectDelete"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Deletes object having the specified name;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectDelete.String.A1"" />
	</function>")]
        private Object objectDelete(Object[] args)
        {
            // The same any-success rule as ObjectCreate: true if at least one provider reports
            // that it deleted the object.
            Boolean res = false;
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectDelete((String)args[0]);
            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectDescription"" type=""String"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Return object description;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectDescription.String.A1"" />
	</function>")]
        private Object objectDescription(Object[] args)
        {
            // Queries read only the first provider and return null when none is attached.
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectDescription((String)args[0]);
            }
            // null, rather than an empty string, is returned when no provider is attached.
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectFind"" type=""Int"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Search for an object having the specified name;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectFind.String.A1"" />
	</function>")]
        private Object objectFind(Object[] args)
        {
            // Only the first attached provider is searched. ObjectCreate draws on every provider,
            // so an object created here normally exists there as well.
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectFind((String)args[0]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectGet"" type=""Double"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function returns the value of the specified object property;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGet.String.Int.A1"" />
		<arg name=""prop_id"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGet.String.Int.A2"" />
	</function>")]
        private Object objectGet(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                // Property values are read from the first provider only. With no provider the
                // boxed result is null rather than a Double.
                return this.indicator.SupportedCharts[0].ObjectGet((String)args[0], (Int32)args[1]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectGetFiboDescription"" type=""String"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function returns the level description of a Fibonacci object;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetFiboDescription.String.Int.A1"" />
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetFiboDescription.String.Int.A2"" />
	</function>")]
        private Object objectGetFiboDescription(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectGetFiboDesciption((String)args[0], (Int32)args[1]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectGetShiftByValue"" type=""Int"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function calculates and returns bar index (shift related to the current bar) for the given price;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetShiftByValue.String.Double.A1"" />
		<arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetShiftByValue.String.Double.A2"" />
	</function>")]
        private Object objectGetShiftByValue(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                // The shift comes from the first provider only, and null is returned when none is
                // attached.
                return this.indicator.SupportedCharts[0].ObjectGetShiftByValue((String)args[0], (Double)args[1]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectGetValueByShift"" type=""Double"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function calculates and returns the price value for the specified bar (shift related to the current bar);"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetValueByShift.String.Int.A1"" />
		<arg name=""shift"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectGetValueByShift.String.Int.A2"" />
	</function>")]
        private Object ObjectGetValueByShift(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectGetValueByShift((String)args[0], (Int32)args[1]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectMove"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function moves an object coordinate in the chart;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectMove.String.Int.DateTime.Double.A1"" />
		<arg name=""point"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectMove.String.Int.DateTime.Double.A2"" />
		<arg name=""time1"" type=""DateTime"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectMove.String.Int.DateTime.Double.A3"" />
		<arg name=""price1"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectMove.String.Int.DateTime.Double.A4"" />
	</function>")]
        private Object objectMove(Object[] args)
        {
            // The time arrives as Int64 ticks in args[2]. Every provider is asked to move the
            // object, and the result is true if any of them succeeds.
            Boolean res = false;
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectMove((String)args[0], (Int32)args[1], (Int64)args[2], (Double)args[3]);

            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectName"" type=""String"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function returns the object name by its index in the objects list;"" >
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectName.Int.A1"" />
	</function>")]
        private Object objectName(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectName((Int32)args[0]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectsDeleteAll"" type=""Int"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Removes all objects of the specified type and in the specified sub-window of the chart;"" >
		<arg name=""window"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectsDeleteAll.Int.Int.A1"" />
		<arg name=""type"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectsDeleteAll.Int.Int.A2"" />
	</function>")]
        private Object objectDeleteAll(Object[] args)
        {
            Int32 res = 0;
            // Only the result from the last provider visited, index 0, is returned; earlier counts
            // are overwritten.
            for (Int32 i = this.indicator.SupportedCharts.Count - 1; i >= 0; i--)
                res = this.indicator.SupportedCharts[i].ObjectsDeleteAll((Int32)args[0], (Int32)args[1]);
            // With no provider attached the loop does not run and the result is 0.
            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectSet"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Changes the value of the specified object property;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A1"" />
		<arg name=""prop_id"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A2"" />
		<arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A3"" />
	</function>")]
        [XMLDescriptorAttribute(
@"	<function name=""ObjectSet"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Changes the value of the specified object property;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A1"" />
		<arg name=""prop_id"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A2"" />
		<arg name=""value"" type=""DateTime"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSet.String.Int.Double.A3"" />
	</function>")]
        private Object objectSet(Object[] args)
        {
            // DateTime values arrive as Int64 ticks and are converted to Double, so both
            // registered ObjectSet signatures share this handler.
            if (args[2] is Int64)
                args[2] = (Double)(Int64)args[2];
            // By this point args[2] is a Double for both signatures, and the caller's array keeps
            // that replacement.
            Boolean res = false;
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectSet((String)args[0], (Int32)args[1], (Double)args[2]);

            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectSetFiboDescription"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function assigns a new description to a level of a Fibonacci object;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetFiboDescription.String.Int.String.A1"" />
		<arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetFiboDescription.String.Int.String.A2"" />
		<arg name=""text"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetFiboDescription.String.Int.String.A3"" />
	</function>")]
        private Object objectSetFiboDescription(Object[] args)
        {
            // Each provider receives the same level index and text, and the result is true if any
            // of them reports success.
            Boolean res = false;
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectSetFiboDescription((String)args[0], (Int32)args[1], (String)args[2]);

            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectSetText"" type=""Boolean"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Changes the object description;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetText.String.String.Int.String.Color.A1"" />
		<arg name=""text"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetText.String.String.Int.String.Color.A2"" />
		<arg name=""font_size"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetText.String.String.Int.String.Color.A3"" />
		<arg name=""font_name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetText.String.String.Int.String.Color.A4"" />
		<arg name=""text_color"" type=""Color"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectSetText.String.String.Int.String.Color.A5"" />
	</function>")]
        private Object objectSetText(Object[] args)
        {
            Boolean res = false;
            // The colour is converted once and shared by every provider. Unlike Comment, the
            // script supplies the font size, font name and colour.
            Int32 color = PTLRuntime.PTLSystem.Convert.FromRGB((Int32)args[4]);
            foreach (IGraphObjectProvider igop in this.indicator.SupportedCharts)
                res |= igop.ObjectSetText((String)args[0], (String)args[1], (Int32)args[2], (String)args[3], color);

            return res;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectsTotal"" type=""Int"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; Returns total amount of objects of the specified type in the chart;"" >
		<arg name=""type"" type=""Int"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectsTotal.Int.A1"" />
	</function>")]
        private Object objectTotal(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                // The total is taken from the first provider only, and null is returned when none
                // is attached.
                return this.indicator.SupportedCharts[0].ObjectsTotal((Int32)args[0]);
            }
            return null;
        }

        [XMLDescriptorAttribute(
@"	<function name=""ObjectType"" type=""Int"" openParams=""False"" comment=""Group: Drawing; Type: Indicator,Strategy,Autobroker; The function returns the object type value;"" >
		<arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" comment=""platform.ObjectType.String.A1"" />
	</function>")]
        private Object objectType(Object[] args)
        {
            if (this.indicator.SupportedCharts.Count > 0)
            {
                return this.indicator.SupportedCharts[0].ObjectType((String)args[0]);
            }
            return null;
        }

        /// <summary>
        /// The selection is kept per strategy as the raw SelectOrder arguments, and the order is
        /// looked up again on every read, so it reflects current cache state rather than a
        /// snapshot.
        /// </summary>
        private Order SelectedOrder
        {
            get
            {
                // With no strategy, or before SelectOrder was called for it, every Order* accessor
                // sees null and returns its zero or empty default.
                if (this.strategy != null && this.selectedOrders.ContainsKey(this.strategy))
                {
                    // The stored array is the one SelectOrder received, so if the script reused
                    // and changed that array, the next read sees the changed values.
                    Object[] args = this.selectedOrders[this.strategy];
                    // The id and both flags are unboxed on every read, so they must have been a
                    // String and two Booleans when SelectOrder stored them.
                    return this.dataCache.GetOrder((String)args[0], (Boolean)args[1], (Boolean)args[2]);
                }
                return null;
            }
        }

        [XMLDescriptorAttribute(
@"	<function name=""SelectOrder"" type=""Boolean"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Selects an order or a position and rememders it for access;"" >
		<arg name=""orderId"" type=""String"" size=""0"" mode=""ParamByVal"" openParams=""False"" />
		<arg name=""selectByPosition"" type=""Boolean"" size=""0"" mode=""ParamByVal"" openParams=""False"" />
		<arg name=""selectInTrades"" type=""Boolean"" size=""0"" mode=""ParamByVal"" openParams=""False"" />
	</function>")]
        private Object SelectOrder(Object[] args)
        {
            // The argument array itself is stored, so args[0..2] must stay the order id and the
            // two selection flags, as read back by SelectedOrder.
            this.selectedOrders[this.strategy] = args;
            // The selection is kept even when no order matches, so later Order* calls keep
            // retrying the same id until another SelectOrder replaces it.
            Order order = this.SelectedOrder;
            return (order != null);
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderOperation"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns operation code for the currently selected order;"" />")]
        private Object OrderOperation(Object[] args)
        {
            Order order = this.SelectedOrder;
            // BuySell is cast to Int32, and with nothing selected the result is 0.
            return (order != null) ? (Int32)order.BuySell : 0;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderClosePrice"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns close price for the currently selected order;"" />")]
        private Object OrderClosePrice(Object[] args)
        {
            Order order = this.SelectedOrder;
            // Close price exists only on positions, so a selected pending order gives 0 just as an
            // empty selection does.
            Position position = (order as Position);
            return (position != null) ? position.ClosePrice : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderCloseTime"" type=""DateTime"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns close time for the currently selected order;"" />")]
        private Object OrderCloseTime(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            // Ticks of the close time, boxed as Int64, and 0L for anything other than a position.
            return (position != null) ? (Object)position.CloseTime.Ticks : 0L;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderComment"" type=""String"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns comment for the selected order;"" />")]
        private Object OrderComment(Object[] args)
        {
            Order order = this.SelectedOrder;
            if (order == null)
                return "";
            // The comment is returned as the order holds it, which can include null.
            return order.Comment;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderCommission"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns calculated commission for the currently selected order;"" />")]
        private Object OrderCommission(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            return (position != null) ? position.Commission : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderTimeInForce"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns TIF code for the selected pending order;"" />")]
        private Object OrderTimeInForce(Object[] args)
        {
            Order order = this.SelectedOrder;
            // TimeInForce is boxed in its own type, while the fallback is a boxed Int32 0.
            return (order != null) ? (Object)order.TimeInForce : 0;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderLots"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns amount of lots for the selected order;"" />")]
        private Object OrderLots(Object[] args)
        {
            Order order = this.SelectedOrder;
            return (order != null) ? (Object)order.Amount : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderMagicNumber"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns an identifying (magic) number for the currently selected order;"" />")]
        private Object OrderMagicNumber(Object[] args)
        {
            Order order = this.SelectedOrder;
            // A non-null order implies a strategy, because SelectedOrder returns an order only
            // when this.strategy is set. The magic number is looked up by order number.
            return (order != null) ? (Object)this.strategy.GetMagic(order.OrderNumber) : 0;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderOpenPrice"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns open price for the currently selected order;"" />")]
        private Object OrderOpenPrice(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            // Open price, like close price, commission, swaps and profit, is read only from a
            // Position. Other selections give 0.
            return (position != null) ? position.Price : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderOpenTime"" type=""DateTime"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns open time for the currently selected order;"" />")]
        private Object OrderOpenTime(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            // Ticks of the position's open time, boxed as Int64.
            return (position != null) ? (Object)position.OpenTime.Ticks : 0L;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderProfit"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns open time for the currently selected order;"" />")]
        private Object OrderProfit(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            return (position != null) ? position.ProfitValue : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrdersHistoryTotal"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns the number of closed orders in the account history loaded into the terminal;"" />")]
        private Object OrdersHistoryTotal(Object[] args)
        {
            // Counts every history entry of the data cache, with no filter by the calling strategy
            // or account.
            return this.dataCache.GetHistory().Length;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderStopLoss"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns stop loss value for the currently selected order;"" />")]
        private Object OrderStopLoss(Object[] args)
        {
            Order order = this.SelectedOrder;
            // The stop loss is the price of the attached stop-loss order, and 0 when none is
            // attached. OrderTakeProfit reads the take-profit order the same way.
            return (order != null && order.SLOrder != null) ? order.SLOrder.Price : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrdersTotal"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns market and pending orders count;"" />")]
        private Object OrdersTotal(Object[] args)
        {
            // Counts orders excluding stop-loss and take-profit orders, plus open positions: 10
            // orders of which 4 are SL/TP, with 3 positions, gives 9.
            return this.dataCache.OrdersCount - this.dataCache.OrdersSLTPCount + this.dataCache.PositionsCount;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderSwap"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns swap value for the currently selected order;"" />")]
        private Object OrderSwap(Object[] args)
        {
            Order order = this.SelectedOrder;
            Position position = (order as Position);
            return (position != null) ? position.Swaps : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderSymbol"" type=""String"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns the order symbol value for selected order;"" />")]
        private Object OrderSymbol(Object[] args)
        {
            Order order = this.SelectedOrder;
            if (order == null)
                return "";
            return order.Symbol;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderTakeProfit"" type=""Double"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns take profit value for the currently selected order;"" />")]
        private Object OrderTakeProfit(Object[] args)
        {
            Order order = this.SelectedOrder;
            // Take profit is read from the attached take-profit order's price, and 0 when there is
            // none.
            return (order != null && order.TPOrder != null) ? order.TPOrder.Price : 0d;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderTicket"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Returns ticket number for the currently selected order;"" />")]
        private Object OrderTicket(Object[] args)
        {
            Order order = this.SelectedOrder;
            // The ticket is parsed from the order number text, so "1005" gives 1005.
            Int32 ticket;
            // Order numbers that are not valid Int32 text give ticket 0.
            if (order != null && Int32.TryParse(order.OrderNumber, out ticket))
            {
                return ticket;
            }
            return 0;
        }

        [XMLDescriptorAttribute(
@"	<function name=""OrderType"" type=""Int"" openParams=""False"" comment=""Group: Trading; Type: Strategy,Autobroker; Strategies; Returns order operation type for the currently selected order;"" />")]
        private Object OrderType(Object[] args)
        {
            Order order = this.SelectedOrder;
            // OrderType is boxed in its own type, while the fallback is a boxed Int32 0.
            return (order != null) ? (Object)order.OrderType : 0;
        }

        #endregion

        #region Market functions

        [XMLDescriptorAttribute(
@"  <function name=""MarketInfo"" type=""Double"" comment=""Group: Market; Type: Indicator,Strategy,Autobroker; Gets information about the trade instrument;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""type"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object MarketInfo(Object[] args)
        {
            // The symbol is fixed once, so the quote and instrument lookups below use the same
            // name.
            String symbol = this.FixSymbol((String)args[0]);
            // The last quote comes from the quote cache, not from the instrument's LastQuote that
            // LastTime and GetServerTime read.
            Quote1Message quote = this.quoteCache.GetLastQuote(symbol);
            IInstrument instr = this.GetInstrument(symbol);
            Double ret;

            // Codes without a case return 0; several known codes return fixed constants.
            switch ((Int32)args[1])
            {
                // Low, High, Time, Bid and Ask all read this quote and give 0 when it is missing.
                case 1: // LOW
                    return (quote != null) ? quote.Low : 0d;
                case 2: // High
                    return (quote != null) ? quote.High : 0d;
                case 5: // Time
                    // Quote time is returned as ticks cast to double.
                    return (quote != null) ? quote.cTime.Ticks : 0d;
                case 9: // Bid
                    return (quote != null) ? quote.Bid : 0d;
                case 10: // Ask
                    return (quote != null) ? quote.Ask : 0d;
                case 11: // Point
                    // An unknown instrument returns -1 for the point, unlike most codes here which
                    // return 0.
                    return (instr != null) ? instr.MinDelta : -1d;
                case 12: // Precision/Digits
                    return (instr != null) ? instr.getPrecision() : 0d;
                case 13: // Spread
                    if (quote != null)
                    {
                        // Spread in points, truncated toward zero: bid 1.1000, ask 1.1003 with
                        // point 0.0001 gives 3. This case relies on the instrument being known
                        // whenever a quote exists.
                        ret = Math.Abs(quote.Bid - quote.Ask) / instr.MinDelta;
                        ret = (int)ret;
                        return ret;
                    }
                    return 0d;
                // Codes 14, 17 and 26 return 1, and codes 20, 21, 27 and 33 return 0, whatever the
                // symbol.
                case 14:
                    return 1d;
                case 15: // Lot size
                    return (instr != null) ? instr.LotSize : 0d;
                case 16: // MinDelta value
                    if (quote != null && instr != null && this.strategy != null && this.strategy.AccountValue != null)
                    {
                        // Point value converted through the quote's and the account's cross
                        // prices; it needs a strategy with an account.
                        return instr.MinDelta * quote.CrossPrice * this.strategy.AccountValue.getCrossPrice();
                    }

                    return 0d;
                case 17:
                    return 1d;
                case 18: // Swap buy
                    return (instr != null) ? instr.SwapBuy : 0d;
                case 19: // Swap sell
                    return (instr != null) ? instr.SwapSell : 0d;
                case 20:
                    return 0d;
                case 21:
                    return 0d;
                case 22: // Trade Enabled
                    // The Boolean flag becomes 1.0 or 0.0, and an unknown instrument counts as
                    // 0.0.
                    return System.Convert.ToDouble((instr != null) ? instr.IsTradable : false);
                case 23: // Min Quoty
                    // Minimum amount, lot step and maximum amount all come from the
                    // instrument-type settings and are cast to Double.
                    return (instr != null) ? (Double)instr.getInstrumentTypeSttings().MinimalAmount : 0d;
                case 24: // Q Step
                    return (instr != null) ? (Double)instr.getInstrumentTypeSttings().LotStep : 0d;
                case 25: // Max Quoty
                    return (instr != null) ? (Double)instr.getInstrumentTypeSttings().MaximalAmount : 0d;
                case 26:
                    return 1d;
                case 27:
                    return 0d;
                case 28: // Margin Calc Mode
                    if (instr != null)
                    {
                        // Maps the instrument's margin calculation type to a numeric mode;
                        // unmapped types give -1.
                        Int32 mode = -1;
                        switch (instr.CalculateMarginType)
                        {
                            case CalculateMarginType.Enterprise: 
                                mode = 2; 
                                break;
                            case CalculateMarginType.Rare: 
                                mode = 0; 
                                break;
                            case CalculateMarginType.Securities: 
                                mode = 0; 
                                break;
                            case CalculateMarginType.Import: 
                                mode = 0; 
                                break;
                            case CalculateMarginType.Forex: 
                                mode = 1; 
                                break;
                            default:
                                break;
                        }
                        // For example, a Forex instrument gives 1.0 and an Enterprise one 2.0,
                        // while Rare, Securities and Import all give 0.0.
                        return (Double)mode;
                    }
                    return -1d;
                case 29: // Margin Initial
                    // Margins are requested for an amount of 1; the required margin reuses the
                    // initial margin.
                    return (instr != null) ? instr.GetMarginInitSize(1f) : 0d;
                case 30: // Margin Maintenance
                    // Maintenance margin is requested for an amount of 1, the same as the initial
                    // margin.
                    return (instr != null) ? instr.GetMarginSuppSize(1f) : 0d;
                case 31: // Margin Hedged
                    return (instr != null) ? instr.HedgedMarginCallSize : 0d;
                case 32: // Margin Required
                    return (instr != null) ? instr.GetMarginInitSize(1f) : 0d;
                case 33: // Freeze Level
                    return 0d;
            }

            // Codes that no case handles leave the switch and return 0.
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""LastTime"" type=""DateTime"" openParams=""False"" comment=""Group: Market; Type: Strategy,Autobroker; Returns the last quote's time by symbol;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object LastTime(Object[] args)
        {
            IInstrument instr = this.GetInstrument(this.FixSymbol((String)args[0]));
            // Uses the instrument's LastQuote, so a symbol that has no quote yet gives 0 ticks.
            return (instr != null && instr.LastQuote != null) ? instr.LastQuote.cTime.Ticks : 0L;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetInstrumentPoint"" type=""Double"" openParams=""False"" comment=""Group: Market; Type: Strategy,Autobroker; Returns the instruments' minimal delta;"" >
    <arg name=""instrumentName"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object getInstrumentPoint(Object[] args)
        {
            IInstrument instr = GetInstrument(this.FixSymbol((String)args[0]));
            // MinDelta is boxed as the instrument reports it, and an unknown name gives 0.
            return (instr != null) ? (Object)instr.MinDelta : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetInstrumentDigits"" type=""Int"" openParams=""False"" comment=""Group: Market; Type: Strategy,Autobroker; Returns the instruments' precision;"" >
    <arg name=""instrumentName"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object getInstrumentDigits(Object[] args)
        {
            IInstrument instr = GetInstrument(this.FixSymbol((String)args[0]));
            return (instr != null) ? (Object)instr.getPrecision() : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetRoutes"" type=""Int"" openParams=""False"" comment=""Group: Market; Type: Strategy,Autobroker; Set the avaliable routes array and returns its count;"" >
    <arg name=""routesArray"" type=""String"" size=""1"" mode=""ParamByVal"" />
  </function>")]
        private Object getRoutes(Object[] args)
        {
            IReferenceProxy proxy = (IReferenceProxy)args[0];
            // The routes are copied into a new list before being bound, so the script does not get
            // the cache's own array.
            ArrayList data = new ArrayList(this.dataCache.RoutesArray);
            proxy.SetArray(data, false);
            // The count is taken from RoutesArray again after the copy, rather than from the
            // copied list.
            return this.dataCache.RoutesArray.Length;
        }

        #endregion

        #region Autobroker functions

        [XMLDescriptorAttribute(
@"  <function name=""SetRequestParameter"" type=""String"" openParams=""False"" comment=""Group: Autobroker; Type: Autobroker; Sets value as parameter of user's request;"" >
    <arg name=""paramName"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""value"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object setRequestParameter(Object[] args)
        {
            // The autobroker's result is boxed, and false is returned when the caller is not an
            // autobroker.
            return (this.autoBroker != null) ? (Object)this.autoBroker.SetRequestParameter((String)args[0], (String)args[1]) : false;
        }

        [XMLDescriptorAttribute(
@"  <function name=""GetRequestParameter"" type=""String"" openParams=""False"" comment=""Group: Autobroker; Type: Autobroker; Returns the selected parameter from user's request;"" >
    <arg name=""paramName"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object getRequestParameter(Object[] args)
        {
            // An empty string is returned when the caller is not an autobroker.
            return (this.autoBroker != null) ? this.autoBroker.GetRequestParameter((String)args[0]) : "";
        }

        #endregion

        #region Account Info

        [XMLDescriptorAttribute(
@"  <function name=""AccountBalance"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets balance value for active account;"" >
  </function>")]
        private Object accountBalance(Object[] args)
        {
            // Balance, free margin, margin and profit all need both a strategy and its account,
            // and give 0 otherwise.
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)this.strategy.AccountValue.Balance : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountCredit"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets credit value for active account;"" >
  </function>")]
        private Object accountCredit(Object[] args)
        {
            if (this.strategy != null)
            {
                // AccountValue is read once into a local, so the null check and the read see the
                // same account.
                IMBTAccount account = this.strategy.AccountValue;
                if (account != null)
                    return account.Credit;
            }
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountCompany"" type=""String"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the name of broker company where active account was opened;"" >
  </function>")]
        private Object accountCompany(Object[] args)
        {
            // The branding string is used when set; otherwise the company name is used.
            String str = Const.PoweredString;
            if (String.IsNullOrEmpty(str))
                str = Const.getCompany();
            return str;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountCurrency"" type=""String"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the base currency name for active account;"" >
  </function>")]
        private Object accountCurrency(Object[] args)
        {
            // An empty string is returned without a strategy account, matching the other string
            // account fields.
            if (this.strategy != null && this.strategy.AccountValue != null)
                return this.strategy.AccountValue.BaseCurrency;
            return "";
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountEquity"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets own value for active account calculated on server;"" >
  </function>")]
        private Object accountEquity(Object[] args)
        {
            if (this.strategy != null)
            {
                IMBTAccount account = this.strategy.AccountValue;
                if (account != null)
                    return account.CurrentEquity;
            }
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountFreeMargin"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets free margin value for active account;"" >
  </function>")]
        private Object accountFreeMargin(Object[] args)
        {
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)this.strategy.AccountValue.MarginAvailable : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountFreeMarginCheck"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets probably free margin value for active account after trying to open position by symbol and volume;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""cmd"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""volume"" type=""Double"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object accountFreeMarginCheck(Object[] args)
        {
            Account account = (this.strategy != null) ? this.strategy.AccountValue : null;
            if (account != null)
            {
                String symbol = this.FixSymbol((String)args[0]);
                Int32 cmd = (Int32)args[1];
                Double volume = (Double)args[2];
                // Margin is computed in single precision, so the volume is narrowed to float; the
                // result is free margin minus that margin.
                Single totalMargin = account.DataCache.getTotalMargin(account, false, symbol, (Single)volume, cmd, false);
                // For example, 5000 free margin and a computed margin of 1200 give 3800. The float
                // difference is widened to Double.
                return (Double)(account.MarginAvailable - totalMargin);
            }
            return 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountLeverage"" type=""Int"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the leverage for active account;"" >
  </function>")]
        private Object accountLeverage(Object[] args)
        {
            // Leverage is explicitly cast to Int32 before boxing, and without an account the
            // result is 0.
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)(Int32)this.strategy.AccountValue.Leverage : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountMargin"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the margin value for active account;"" >
  </function>")]
        private Object accountMargin(Object[] args)
        {
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)this.strategy.AccountValue.CurrMargin : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountName"" type=""String"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the short name of active account;"" >
  </function>")]
        private Object accountName(Object[] args)
        {
            // The account name is the account's FullAccString.
            if (this.strategy != null && this.strategy.AccountValue != null)
                return this.strategy.AccountValue.FullAccString;
            return "";
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountNumber"" type=""Int"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the number of active account;"" >
  </function>")]
        private Object accountNumber(Object[] args)
        {
            if (this.strategy != null && this.strategy.AccountValue != null)
            {
                Int32 n = 0;
                // A non-numeric account number gives 0.
                Int32.TryParse(this.strategy.AccountValue.AccountNumber, out n);
                return n;
            }
            return 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountProfit"" type=""Double"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the profit value in base currency for active account;"" >
  </function>")]
        private Object accountProfit(Object[] args)
        {
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)this.strategy.AccountValue.Profit : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountServer"" type=""String"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets the main server name for active account;"" >
  </function>")]
        private Object accountServer(Object[] args)
        {
            // The connection URL is read from Const with a null argument, so the result does not
            // depend on the strategy's account.
            return Const.getConnectionURL(null);
        }

        [XMLDescriptorAttribute(
@"  <function name=""AccountStopoutLevel"" type=""Int"" openParams=""False"" comment=""Group: AccountInfo; Type: Strategy,Autobroker; Gets value that determinates the StopOut level;"" >
  </function>")]
        private Object accountStopoutLevel(Object[] args)
        {
            // Without an account the default returned is 100.
            return (this.strategy != null && this.strategy.AccountValue != null) ? (Object)this.strategy.AccountValue.MarginLevel : 100;
        }

        #endregion

        #region Terminal functions

        [XMLDescriptorAttribute(
@"  <function name=""GetLastError"" type=""Int"" comment=""Group: Terminal; Type: All; Gets the last occured error code;"" >
  </function>")]
        private Object getLastError(Object[] args)
        {
            return 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""IsConnected"" type=""Boolean"" comment=""Group: Terminal; Type: All; Gets true when the terminal was connected to the server;"" >
  </function>")]
        private Object isConnected(Object[] args)
        {
            // Reads the application's connection list rather than the data cache, and does not
            // depend on the caller.
            return !this.app.ConnectionList.Disconnected;
        }

        [XMLDescriptorAttribute(
@"  <function name=""IsStopped"" type=""Boolean"" comment=""Group: Terminal; Type: Strategy; Gets true if script was stopped;"" >
  </function>")]
        private Object isStopped(Object[] args)
        {
            // Outside a strategy this reports false; within one, any status other than Running
            // counts as stopped.
            return (this.strategy != null) && !(this.strategy.Status == StrategyMode.Running);
        }

        [XMLDescriptorAttribute(
@"  <function name=""IsTesting"" type=""Boolean"" comment=""Group: Terminal; Type: All; Gets true if script was runned by tester;"" >
  </function>")]
        private Object isTesting(Object[] args)
        {
            // Tester mode is detected from the offline flag of the data caches.
            return this.multiDataCache.Offline;
        }

        [XMLDescriptorAttribute(
@"  <function name=""IsTradeAllowed"" type=""Boolean"" comment=""Group: Terminal; Type: Strategy; Gets true if strategy was allowed to trade;"" >
  </function>")]
        private Object isTradeAllowed(Object[] args)
        {
            // Only the Enabled state counts; any other state, or no strategy, gives false.
            return (this.strategy != null) && this.strategy.Enabled == StrategyState.Enabled;
        }

        [XMLDescriptorAttribute(
@"  <function name=""IsTradeContextBusy"" type=""Boolean"" comment=""Group: Terminal; Type: Strategy; Gets true when the trade thread is busy;"" >
  </function>")]
        private Object isTradeContextBusy(Object[] args)
        {
            // Reports the strategy's Busy flag, and false for callers that are not strategies.
            return (this.strategy != null) && this.strategy.Busy;
        }

        [XMLDescriptorAttribute(
@"  <function name=""UninitializeReason"" type=""Int"" comment=""Group: Terminal; Type: Indicator,Strategy; Returns reason of the script deinitializating process;"" >
  </function>")]
        private Object uninitializeReason(Object[] args)
        {
            // The reason is cast to Int32 for the script and read from the indicator field.
            return (Int32)this.indicator.UninitializeReason;
        }

        [XMLDescriptorAttribute(
@"  <function name=""TerminalName"" type=""String"" openParams=""False"" comment=""Group: General; Type: All; Gets the trade terminal's name;"" >
  </function>")]
        private Object terminalName(Object[] args)
        {
            // The terminal name comes from Const.getAppName and does not depend on the caller.
            return Const.getAppName();
        }

        [XMLDescriptorAttribute(
@"  <function name=""TerminalPath"" type=""String"" openParams=""False"" comment=""Group: General; Type: All; Gets the trade terminal's working folder;"" >
  </function>")]
        private Object terminalPath(Object[] args)
        {
            // Resolved from the assembly that called into this method, which is this class's
            // assembly when called from windowScreenShot.
            return Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
        }

        #endregion

        #region Custom Indicator Additional Functions

        [XMLDescriptorAttribute(
@"  <function name=""IndicatorDigits"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; Sets precision format (the count of digits after decimal point) to visualize indicator values;"" >
    <arg name=""digits"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object indicatorDigits(Object[] args)
        {
            // Sets the indicator's Digits property from args[0].
            this.indicator.Digits = (Int32)args[0];
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""IndicatorShortName"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; Sets the short name of a custom indicator to be shown in the DataWindow and in the chart subwindow;"" >
    <arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object indicatorShortName(Object[] args)
        {
            // Sets the indicator's ShortName property from args[0].
            this.indicator.ShortName = (String)args[0];
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""SetIndexDrawBegin"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; Sets the bar number (from the data beginning) from which the drawing of the given indicator line must start;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""drawBegin"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object setIndexDrawBegin(Object[] args)
        {
            // args[0] selects the line and args[1] the bar from which drawing starts.
            this.indicator.DrawBegin[(Int32)args[0]] = (Int32)args[1];
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""SetIndexEmptyValue"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; Sets drawing line empty value;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object setIndexEmptyValue(Object[] args)
        {
            // args[0] selects the line and args[1], which must be boxed as Double, becomes its
            // empty value.
            this.indicator.EmptyValue[(Int32)args[0]] = (Double)args[1];
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""SetLevelStyle"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; The function sets a new style, width and color of horizontal levels of indicator to be output in a separate window;"" >
    <arg name=""draw_style"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""line_width"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""clr"" type=""Color"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object SetLevelStyle(Object[] args)
        {
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""SetLevelValue"" type=""Void"" openParams=""False"" comment=""Group: CustomIndicators; Type: Indicator; The function sets a value for a given horizontal level of the indicator to be output in a separate window;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""value"" type=""Double"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object setLevelValue(Object[] args)
        {
            return null;
        }

        #endregion

        #region Windows Functions

        [XMLDescriptorAttribute(
@"  <function name=""WindowBarsPerChart"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Function returns the amount of bars visible on the chart;"" >
  </function>")]
        private Object windowBarsPerChart(Object[] args)
        {
            // This and the other MainChart queries return 0, false or nothing when the indicator
            // has no main chart.
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowBarsPerChart() : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowBarsTotal"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Function returns the amount of bars on the chart;"" >
  </function>")]
        private Object windowBarsTotal(Object[] args)
        {
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowBarsTotal() : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowFind"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; If indicator with name was found, the function returns the window index containing this specified indicator, otherwise it returns -1;"" >
    <arg name=""name"" type=""String"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowFind(Object[] args)
        {
            return this.indicator.MainChart.WindowFind((String)args[0]);
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowFirstVisibleBar"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; The function returns the first visible bar number in the current chart window;"" >
  </function>")]
        private Object windowFirstVisibleBar(Object[] args)
        {
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowFirstVisibleBar() : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowHandle"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns the system window handler containing the given chart;"" >
    <arg name=""symbol"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""period"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowHandle(Object[] args)
        {
            String symbol = this.FixSymbol((String)args[0]);
            Int32 period = (Int32)args[1];
            // Every graph provider is treated as a chart provider; the first one matching symbol
            // and period that is also a WinForms control gives its handle, otherwise 0.
            foreach (IChartProvider ichart in this.indicator.SupportedCharts)
            {
                // The symbol was fixed above, so EURUSD matches a provider that reports EUR/USD,
                // and the period must match exactly.
                if (ichart.Symbol == symbol && ichart.Period == period)
                {
                    Control control = ichart as Control;
                    if (control != null)
                    {
                        return control.Handle.ToInt32();
                    }
                }
            }
            return 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowIsVisible"" type=""Boolean"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns TRUE if the chart subwindow is visible, otherwise returns FALSE;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowIsVisible(Object[] args)
        {
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowIsVisible((Int32)args[0]) : false;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowOnDropped"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns window index where expert, custom indicator or script was dropped;"" >
  </function>")]
        private Object windowOnDropped(Object[] args)
        {
            // Drop position values are read directly from the indicator.
            return this.indicator.WindowOnDropped;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowPriceMax"" type=""Double"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns maximal value of the vertical scale of the specified subwindow of the current chart;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowPriceMax(Object[] args)
        {
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowPriceMax((Int32)args[0]) : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowPriceMin"" type=""Double"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns minimal value of the vertical scale of the specified subwindow of the current chart;"" >
    <arg name=""index"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowPriceMin(Object[] args)
        {
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowPriceMin((Int32)args[0]) : 0d;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowPriceOnDropped"" type=""Double"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns the price part of the chart point where expert or script was dropped;"" >
  </function>")]
        private Object windowPriceOnDropped(Object[] args)
        {
            return this.indicator.PriceOnDropped;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowRedraw"" type=""Void"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Redraws the current chart forcedly;"" >
  </function>")]
        private Object windowRedraw(Object[] args)
        {
            // Redraw is skipped silently when there is no main chart.
            if (this.indicator.MainChart != null)
                this.indicator.MainChart.WindowRedraw();
            return null;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowScreenShot"" type=""Boolean"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Saves current chart screen shot as a GIF file;"" >
    <arg name=""filename"" type=""String"" size=""0"" mode=""ParamByVal"" />
    <arg name=""size_x"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""size_y"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""start_bar"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""chart_scale"" type=""Int"" size=""0"" mode=""ParamByVal"" />
    <arg name=""chart_mode"" type=""Int"" size=""0"" mode=""ParamByVal"" />
  </function>")]
        private Object windowScreenShot(Object[] args)
        {
            String path = (String)args[0];
            // Relative names are saved under the files folder of the terminal path, and the folder
            // is created when missing.
            if (!Path.IsPathRooted(path))
                path = Path.Combine((String)this.terminalPath(null), "files", path);
            // For "shots/a.gif" under terminal folder T, this gives T\files\shots\a.gif, and
            // T\files\shots is created if it does not exist.
            String dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // The main chart supplies a control that CaptureMaker turns into a bitmap, with the
            // two false flags passed as they are.
            Control chart = this.indicator.MainChart.MakeScreenShot();
            Bitmap bmp = CaptureMaker.Control(chart, false, false);
            // The image is always saved as GIF, whatever the file extension; the size, bar and
            // scale arguments are not read.
            bmp.Save(path, ImageFormat.Gif);
            // True is returned once Save completes, because a failing save throws rather than
            // returning false.
            return true;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowTimeOnDropped"" type=""DateTime"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns the time part of the chart point where expert or script was dropped;"" >
  </function>")]
        private Object windowTimeOnDropped(Object[] args)
        {
            // The drop time is returned as ticks.
            return this.indicator.TimeOnDropped.Ticks;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowsTotal"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns count of indicator windows on the chart (including main chart);"" >
  </function>")]
        private Object windowsTotal(Object[] args)
        {
            // The count comes from the main chart, and 0 is returned when there is none.
            return (this.indicator.MainChart != null) ? this.indicator.MainChart.WindowsTotal() : 0;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowXOnDropped"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns the value at X axis in pixels for the chart window client area point at which the expert or script was dropped;"" >
  </function>")]
        private Object windowXOnDropped(Object[] args)
        {
            return this.indicator.XOnDropped;
        }

        [XMLDescriptorAttribute(
@"  <function name=""WindowYOnDropped"" type=""Int"" openParams=""False"" comment=""Group: Windows; Type: Indicator,Strategy; Returns the value at Y axis in pixels for the chart window client area point at which the expert or script was dropped;"" >
  </function>")]
        private Object windowYOnDropped(Object[] args)
        {
            return this.indicator.YOnDropped;
        }

        #endregion

        #region Common Functions

        /// <summary>
        /// Matches only the listed three-letter codes, in upper case.
        /// </summary>
        private Boolean IsCurrency(String value)
        {
            return (value == "AUD" || value == "CAD" || value == "CHF" || value == "DKK" || value == "EUR"
                || value == "GBP" || value == "JPY" || value == "HKD" || value == "MXN" || value == "NOK"
                || value == "NZD" || value == "RUR" || value == "SEK" || value == "SGD" || value == "TRY"
                || value == "USD" || value == "ZAR");
        }

        /// <summary>
        /// Six-letter names made of two listed currencies get a slash: "EURUSD" becomes "EUR/USD".
        /// Other names, including lower case, pass through unchanged; a null name throws.
        /// </summary>
        private String FixSymbol(String symbol)
        {
            // Names of any other length are returned as they are; for example, "EUR/USD" has seven
            // characters.
            if (symbol.Length == 6)
            {
                // "GBPJPY" splits into "GBP" and "JPY", both listed, giving "GBP/JPY". "XAUUSD"
                // stays unchanged because XAU is not listed.
                String sym1 = symbol.Substring(0, 3);
                String sym2 = symbol.Substring(3, 3);
                if (IsCurrency(sym1) && IsCurrency(sym2))
                    return sym1 + "/" + sym2;
            }
            return symbol;
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposal only empties the history and instrument caches.
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose again only clears tables that are already empty.
            this.ResetHistoryCache();
        }

        #endregion
    }
}
