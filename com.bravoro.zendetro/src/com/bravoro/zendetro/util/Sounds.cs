/*
 * Holds the settings and quote forwarding for one client session, plus a few small helpers and
 * message types. SessionSettings is built from a server response fragment. Its constructor wraps
 * the fragment in a root element and parses the account, route, instrument, report and rule lists
 * into lookup tables. It also reads an order-screen type from Const. Quotes passed to newQuote go
 * into the BufferedProcessor base, and OnProcess serializes each one with MessageSerializer and
 * writes it to the HTTP response held in DataStream until Dispose closes that stream.
 * PassContainer keeps a table of MD5EncryptionProvider objects by key and saves or loads it as a
 * SOAP-serialized Hashtable of strings, checking the stored XML before it deserializes.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.message.dialog;


namespace com.bravoro.zendetro.util
{
	internal partial class Sounds
	{
		/// <summary>
		/// Shared by every Sounds instance, so only one playback thread is referenced at a time and
		/// each new instance replaces it.
		/// </summary>
		internal static Thread soundsThread;
		internal string soundName;
		internal bool stopped;

		/// <summary>
		/// Aborts the thread started by the previous instance, if there is one, before starting
		/// PlaySounds on a new thread named SoundsThread. The new thread is stored in the static
		/// field, so a later instance can abort it in turn.
		/// </summary>
		public Sounds()
		{
			if (soundsThread != null)
			{
				soundsThread.Abort();
			}
			soundsThread = new Thread(new ThreadStart(this.PlaySounds));
			soundsThread.Name = "SoundsThread";
			soundsThread.Start();
		}
	}
}
namespace com.bravoro.zendetro
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Net;
	using System.Xml;
	using com.bravoro.zendetro.message;
	using com.bravoro.zendetro.commons.connection;
	using CommonLib;
	using com.bravoro.zendetro.cache;
	using com.bravoro.zendetro.util;
	using PTLRuntime;

	/// <summary>
	/// Summary description for SessionSettings.
	/// </summary>
	public class SessionSettings : BufferedProcessor, IQuoteListener
	{
		/// <summary>
		/// OpenChartOffline and ReloadDefWS both start as WhatToDo.AskUser in the constructor.
		/// </summary>
		public WhatToDo OpenChartOffline
		{
			get
			{
				return this.openChartOffline;
			}
			set
			{
				this.openChartOffline = value;
			}
		}

		public WhatToDo ReloadDefWS
		{
			get
			{
				return this.reloadDefWS;
			}
			set
			{
				this.reloadDefWS = value;
			}
		}

		public bool ReplaceLiveOrdersInOrderbook
		{
			get
			{
				return this.replaceLiveOrdersInOrderbook;
			}
			set
			{
				this.replaceLiveOrdersInOrderbook = value;
			}
		}

		public bool UseExternalBrowser
		{
			get
			{
				return this.useExternalBrowser;
			}
			set
			{
				this.useExternalBrowser = value;
			}
		}

		public bool ShowLots
        {
            get
            {
                return this.showLots;
            }
            set
            {
                this.showLots = value;
            }
        }

        public bool ShowLocalTime
        {
            get
            {
                return this.showLocalTime;
            }
            set
            {
                this.showLocalTime = value;
            }
        }

		/// <summary>
		/// The three favorite lists are kept as single strings, empty by default, and nothing in
		/// this class splits or checks them.
		/// </summary>
		public virtual string favoriteSymbols
		{
			get
			{
				return this.favSymbols;
			}
			 set
			{
				this.favSymbols = value;
			}
		}

		public virtual string favoriteScripts
		{
			get
			{
				return this.favScripts;
			}
			 set
			{
				this.favScripts = value;
			}
		}

		public virtual string favoriteUsers
		{
			get
			{
				return this.favUsers;
			}
			 set
			{
				this.favUsers = value;
			}
		}

        public bool AutoReconnect
        {
            get
            {
                return this.autoReconnect;
            }
            set
            {
                this.autoReconnect = value;
            }
        }

		public bool ShowReports
		{
			get
			{
				return this.showReports;
			}
			set
			{
				this.showReports = value;
			}
		}

		public bool LoadDefaults
		{
			get
			{
				return this.loadDefaults;
			}
			set
			{
				this.loadDefaults = value;
			}
		}

		public bool AutofillInformer
		{
			get
			{
				return this.autofillInformer;
			}
			set
			{
				this.autofillInformer = value;
			}
		}

        /// <summary>
        /// The HTTP listener context whose response output stream receives the serialized quotes in
        /// OnProcess. While it is null, OnProcess writes nothing. Dispose closes its output stream
        /// and sets it back to null.
        /// </summary>
        public System.Net.HttpListenerContext DataStream
        {
            get
            {
                return this.dataStream;
            }
            set
            {
                this.dataStream = value;
            }
        }

		public string SessionId
		{
			get
			{
				return this.sessionId;
			}
			set
			{
				this.sessionId = value;
			}
		}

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

        public int LifeTimeCounter
        {
            get
            {
                return this.lifeTimeCounter;
            }
            set
            {
                this.lifeTimeCounter = value;
            }
        }

		/// <summary>
		/// The three vendor-name properties read from and write to vendorNames, keyed by
		/// VendorStreamType. Setting one calls AddVendorName, so the holder decides what happens
		/// when a name is set again for the same stream.
		/// </summary>
		public string VendorNameOrders
		{
			get
			{
				return this.vendorNames.GetVendorName(VendorStreamType.OrderStream);
			}
			set
			{
				this.vendorNames.AddVendorName(value, VendorStreamType.OrderStream);
			}
		}

		public string VendorNameQuotes
		{
			get
			{
				return this.vendorNames.GetVendorName(VendorStreamType.QuoteStream);
			}
			set
			{
				this.vendorNames.AddVendorName(value, VendorStreamType.QuoteStream);
			}
		}

		public string VendorNameHistory
		{
			get
			{
				return this.vendorNames.GetVendorName(VendorStreamType.HistoryStream);
			}
			set
			{
				this.vendorNames.AddVendorName(value, VendorStreamType.HistoryStream);
			}
		}

        public VendorNamesHolder VendorNamesHolder
        {
            get
            {
                return this.vendorNames;
            }
        }

		/// <summary>
		/// The raw response text passed to the constructor. It is kept unparsed, and the lookup
		/// tables are derived from it once, at construction.
		/// </summary>
		public string Responce
		{
			get
			{
				return this.responce;
			}
		}

		/// <summary>
		/// Builds a new array of the account ids on each call, so a caller can change the array
		/// without touching the table. The order follows Dictionary enumeration, and an empty or
		/// unparsable response gives an empty array.
		/// </summary>
		public string[] AccountRecords
		{
			get
			{
				string[] array1 = new string[this.accounts.Count];
                this.accounts.Keys.CopyTo(array1, 0);
				return array1;
			}
		}

		/// <summary>
		/// Looks up acc.AccountId, so a null acc throws NullReferenceException. SplitList does not
		/// trim the ids it keeps, so " A2" and "A2" are different keys.
		/// </summary>
		public bool CheckForAccount(Account acc)
		{
			return this.accounts.ContainsKey(acc.AccountId);
		}

		/// <summary>
		/// RoutesNames, SymbolNames and Reports follow the same copy-the-keys pattern as
		/// AccountRecords.
		/// </summary>
		public string[] RoutesNames
		{
			get
			{
				string[] array1 = new string[this.routes.Count];
                this.routes.Keys.CopyTo(array1, 0);
				return array1;
			}
		}

		/// <summary>
		/// Uses the default Dictionary comparer, so the match is exact and case-sensitive.
		/// </summary>
		private bool CheckForRoute(string routeName)
		{
			return this.routes.ContainsKey(routeName);
		}

        public string[] SymbolNames
        {
            get
            {
                string[] array1 = new string[this.symbols.Count];
                this.symbols.Keys.CopyTo(array1, 0);
                return array1;
            }
        }

        private bool CheckForSymbol(string symbolId)
        {
            return this.symbols.ContainsKey(symbolId);
        }

		public string[] Reports
		{
			get
			{
				string[] array1 = new string[this.reports.Count];
                this.reports.Keys.CopyTo(array1, 0);
				return array1;
			}
		}

		private bool CheckForReports(string reportName)
		{
			return this.reports.ContainsKey(reportName);
		}

        /// <summary>
        /// The getter returns the live table, so a caller's changes affect these settings. The
        /// setter replaces the table parsed in the constructor.
        /// </summary>
        public Hashtable Rules
        {
            get
            {
                return this.rules;
            }
            set
            {
                this.rules = value;
            }
        }

        public bool PasswordExpired
        {
            get
            {
                return this.passwordExpired;
            }
        }

        /// <summary>
        /// Splits on commas only and drops entries that are empty or whitespace. Kept entries are
        /// not trimmed: "A1, A2,," gives "A1" and " A2". A null list throws NullReferenceException.
        /// </summary>
        private string[] SplitList(string list)
        {
            string[] array1 = list.Split(new char[] { ',' });
            List<string> list1 = new List<string>();
            foreach (string text1 in array1)
            {
                if ((text1 != null) && (text1.Trim().Length > 0))
                {
                    list1.Add(text1);
                }
            }
            if (list1.Count > 0)
            {
                return list1.ToArray();
            }
            return new string[0];
        }

        /// <summary>
        /// Comes from the brendName argument, because the constructor sets the "brending" default
        /// first and then overwrites it.
        /// </summary>
        public string BrendingName
        {
            get
            {
                return this.brendingName;
            }
        }
    
        private WhatToDo openChartOffline;
        private WhatToDo reloadDefWS;
        private bool replaceLiveOrdersInOrderbook;
        private bool useExternalBrowser;
        private bool showLots;
        private bool showLocalTime;
        private string favSymbols;
        private string favScripts;
        private string favUsers;
        private bool autoReconnect;
        private bool showReports;
        private bool loadDefaults;
        private bool autofillInformer;
        private System.Net.HttpListenerContext dataStream;
        private string sessionId;
        private string login;
        private string password;
        private int lifeTimeCounter;
        private VendorNamesHolder vendorNames;
        private string responce;
        /// <summary>
        /// Each list table maps every entry to itself, so it works as a set, and duplicate entries
        /// in the response collapse into one key.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> accounts;
        private System.Collections.Generic.Dictionary<string, string> routes;
        private System.Collections.Generic.Dictionary<string, string> symbols;
        private System.Collections.Generic.Dictionary<string, string> reports;
        /// <summary>
        /// Values are floats for keys that start with VALUE and strings for all other keys.
        /// </summary>
        private System.Collections.Hashtable rules;
        private bool passwordExpired;
        private string brendingName;
        /// <summary>
        /// Stays -1 unless the first value from Const.getOrderScreenType lies outside 0 to 3.
        /// </summary>
        public int DefaultExternalOEScin;
        public ClientSettings clientSettings;
        private BaseDataCache dataCache;
        private int internalOEScin;
        private EventHandler errorHandler;
        /// <summary>
        /// Chart defaults set in the constructor are period 1, 600 bars and type 2. They are only
        /// stored here and exposed through the properties at the end of the class.
        /// </summary>
        private int defaultChartPeriod;
        private int defaultChartBars;
        private int defaultChartType;

        /// <summary>
        /// Passes a processor name built from the session id to the base and resets every setting
        /// to its default. It then overwrites sessionId and brendingName with the arguments. Each
        /// list section has its own catch, so a failure there leaves that table empty instead of
        /// stopping construction.
        /// </summary>
        public SessionSettings(string responce, string sessionId, string brendName, BaseDataCache dataCache) : base("SESSION: " + sessionId)
        {
            this.openChartOffline = WhatToDo.AskUser;
            this.reloadDefWS = WhatToDo.AskUser;
            this.replaceLiveOrdersInOrderbook = true;
            this.useExternalBrowser = false;
            this.showLots = false;
            this.showLocalTime = false;
            this.favSymbols = "";
            this.favScripts = "";
            this.favUsers = "";
            this.autoReconnect = false;
            this.showReports = false;
            this.loadDefaults = false;
            this.autofillInformer = false;
            this.sessionId = "";
            this.login = "";
            this.password = "";
            this.clientSettings = new ClientSettings();
            this.brendingName = "brending";
            this.DefaultExternalOEScin = -1;
            this.internalOEScin = -1;
            this.defaultChartPeriod = 1;
            this.defaultChartBars = 600;
            this.defaultChartType = 2;
            this.dataCache = dataCache;
            this.vendorNames = new VendorNamesHolder();
            this.responce = responce;
            this.sessionId = sessionId;
            this.brendingName = brendName;
            XmlDocument document1 = new XmlDocument();
            document1.XmlResolver = null;
            System.Xml.XmlNode node1 = null;
            try
            {
                // The response is a fragment that can hold several top-level elements, so it is
                // wrapped in one root element to form a single document. If parsing fails, the
                // exception is dropped and the document stays empty, so the lookups below find no
                // node and the tables stay empty.
                document1.LoadXml("<root>" + responce + "</root>");
            }
            catch (System.Exception)
            {
            }
            string[] array2;
            try
            {
                this.accounts = new System.Collections.Generic.Dictionary<string, string>();
                // Only the first accounts element is read. For example,
                // "<accounts>A1,A2,A1</accounts>" gives the keys A1 and A2.
                node1 = document1.GetElementsByTagName("accounts")[0];
                if (node1 != null)
                {
                    array2 = this.SplitList(node1.InnerText);
                    foreach (string text1 in array2)
                    {
                        this.accounts[text1] = text1;
                    }
                }
            }
            catch (System.Exception)
            {
                // Replaces a partly filled table, so a failure leaves accounts empty rather than
                // half loaded.
                this.accounts = new System.Collections.Generic.Dictionary<string, string>();
            }
            string[] array3;
            try
            {
                this.routes = new System.Collections.Generic.Dictionary<string, string>();
                node1 = document1.GetElementsByTagName("routes")[0];
                if (node1 != null)
                {
                    array3 = this.SplitList(node1.InnerText);
                    foreach (string text2 in array3)
                    {
                        this.routes[text2] = text2;
                    }
                }
            }
            catch (System.Exception)
            {
                this.routes = new System.Collections.Generic.Dictionary<string, string>();
            }
            string[] array4;
            try
            {
                this.symbols = new System.Collections.Generic.Dictionary<string, string>();
                // The instruments element feeds the symbols table, which SymbolNames and
                // CheckForSymbol read.
                node1 = document1.GetElementsByTagName("instruments")[0];
                if (node1 != null)
                {
                    array4 = this.SplitList(node1.InnerText);
                    foreach (string text3 in array4)
                    {
                        this.symbols[text3] = text3;
                    }
                }
            }
            catch (System.Exception)
            {
                this.symbols = new System.Collections.Generic.Dictionary<string, string>();
            }
            string[] array5;
            try
            {
                this.reports = new System.Collections.Generic.Dictionary<string, string>();
                node1 = document1.GetElementsByTagName("reports")[0];
                if (node1 != null)
                {
                    array5 = this.SplitList(node1.InnerText);
                    foreach (string text4 in array5)
                    {
                        this.reports[text4] = text4;
                    }
                }
            }
            catch (System.Exception)
            {
                this.reports = new System.Collections.Generic.Dictionary<string, string>();
            }
            string[] array6;
            string[] pair;
            float single1;
            try
            {
                this.rules = new System.Collections.Hashtable();
                node1 = document1.GetElementsByTagName("rules")[0];
                if (node1 != null)
                {
                    array6 = this.SplitList(node1.InnerText);
                    foreach (string text5 in array6)
                    {
                        // Only the first two parts of the split are used, so "a=b=c" stores "b"
                        // under "a". An entry with no '=' makes pair[1] throw, and the inner catch
                        // skips just that entry.
                        pair = text5.Split(new char[] { '=' });
                        try
                        {
                            string text6 = pair[0];
                            string text7 = pair[1];
                            // A key starting with VALUE is stored as a float, and only when
                            // TryParseFloat reports success. Otherwise the key is not added, and
                            // continue keeps it from being stored as a string. For example,
                            // "VALUE_MAX=2.5,MODE=x" stores 2.5f under VALUE_MAX and the string
                            // "x" under MODE.
                            if (text6.StartsWith("VALUE"))
                            {
                                single1 = 0f;
                                if (CommonLib.Utils.TryParseFloat(text7, ref single1))
                                {
                                    this.rules[text6] = single1;
                                }
                                continue;
                            }
                            this.rules[text6] = text7;
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
            try
            {
                string text8 = null;
                node1 = document1.GetElementsByTagName("rules")[0];
                if (node1 != null)
                {
                    text8 = node1.InnerText.ToLower().Trim();
                }
                if (text8 != null)
                {
                    this.passwordExpired = text8 == "true";
                }
            }
            catch (System.Exception)
            {
                this.passwordExpired = false;
            }
            // Only the first element of the returned array is read. A value of 0, 1, 2 or 3 sets
            // the external screen to -1, and any other value, such as 5, becomes
            // DefaultExternalOEScin.
            int[] numArray1 = Const.getOrderScreenType();
            if (((numArray1[0] != 1) && (numArray1[0] != 3)) && ((numArray1[0] != 2) && (numArray1[0] != 0)))
            {
                this.DefaultExternalOEScin = numArray1[0];
                this.DefaultInternalOEScin = numArray1[0];
            }
            else
            {
                this.DefaultExternalOEScin = -1;
                this.DefaultInternalOEScin = -1;
            }
            return;
        }

        public int DefaultInternalOEScin
        {
            get
            {
                return 11;
            }
            set
            {
            }
        }

        /// <summary>
        /// Calls base.Dispose first, then closes the response output stream and ignores any error
        /// from the close. Clearing the reference afterwards means later OnProcess calls find null
        /// and write nothing.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.dataStream != null)
            {
                try
                {
                    this.dataStream.Response.OutputStream.Close();
                }
                catch (System.Exception)
                {
                }
                this.dataStream = null;
            }
        }

        /// <summary>
        /// Chooses the serializer by message code: 1 goes to quote data, 102 to level 2 and 103 to
        /// SerializeTSData. Any other code is cast to Quote4Message for option data. A null buffer
        /// is skipped. Only the write sits inside the try, and a write failure is reported to the
        /// OnError handlers with EventArgs.Empty instead of being thrown.
        /// </summary>
        protected override void OnProcess(object msg)
        {
            Message message1;
            byte[] buffer1;
            if (this.dataStream != null) {
                message1 = (Message)msg;
                buffer1 = null;
                if (message1.Code == 1) {
                    buffer1 = MessageSerializer.SerializeQuoteData((Quote1Message)message1);
                } else if (message1.Code == 102) {
                    buffer1 = MessageSerializer.SerializeLevel2Data((Quote2Message)message1);
                } else if (message1.Code == 103) {
                    buffer1 = MessageSerializer.SerializeTSData((Quote3Message)message1);
                } else {
                    buffer1 = MessageSerializer.SerializeOptionData((Quote4Message)message1);
                }
                try {
                    if (buffer1 != null) {
                        this.dataStream.Response.OutputStream.Write(buffer1, 0, buffer1.Length);
                    }
                } catch (System.Exception) {
                    if (this.errorHandler != null) {
                        this.errorHandler(this, EventArgs.Empty);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Both accessors are synchronized on this instance, so concurrent subscribe and
        /// unsubscribe calls on errorHandler do not overwrite each other.
        /// </summary>
        public event EventHandler OnError
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.errorHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.errorHandler -= value;
            }
        }

        /// <summary>
        /// Queues the quote in the BufferedProcessor base instead of writing it here. The
        /// serialization and the write happen in OnProcess.
        /// </summary>
        public void newQuote(QuoteMessage message)
        {
            base.Push(message);
        }

		public int DefaultChartPeriod
		{
			get
			{
				return this.defaultChartPeriod;
			}
			set
			{
				this.defaultChartPeriod = value;
			}
		}

		public int DefaultChartBars
		{
			get
			{
				return this.defaultChartBars;
			}
			set
			{
				this.defaultChartBars = value;
			}
		}

		public int DefaultChartType
		{
			get
			{
				return this.defaultChartType;
			}
			set
			{
				this.defaultChartType = value;
			}
		}
	}

	/// <summary>
	/// Summary description for ClientSettings.
	/// </summary>
	public class ClientSettings
	{
		/// <summary>
		/// Only Browser is given an explicit default, an empty string. The other fields start at 0
		/// or null.
		/// </summary>
		public string Browser = "";

        #region Members

        public int Width;
        public int Height;
        public string Symbols;
        public string Locale;

        #endregion

    }
}
namespace com.bravoro.zendetro.util
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Runtime.Serialization.Formatters.Soap;
	using System.Xml;
	using PTLRuntime.Shared;
    
	/// <summary>
	/// Summary description for PassContainer.
	/// </summary>
	public class PassContainer
	{
		/// <summary>
		/// Returns null when the key is absent, because the Hashtable indexer returns null for a
		/// missing key.
		/// </summary>
		public MD5EncryptionProvider Get(string key)
		{
			if (this.passwords == null)
			{
				return null;
			}
			return (MD5EncryptionProvider)this.passwords[key];
		}

		/// <summary>
		/// Builds a new provider from pass and overwrites any existing entry with the same key.
		/// </summary>
		public void Set(string key,string pass)
		{
			this.passwords[key] = new MD5EncryptionProvider(pass);
		}

		/// <summary>
		/// Rebuilds the in-memory form after Load and after Save by turning each stored string into
		/// a new MD5EncryptionProvider. Every value must be a string, or the cast throws.
		/// </summary>
		private void RestoreProviders()
		{
			Hashtable table1 = new Hashtable();
			foreach (DictionaryEntry entry1 in this.passwords)
			{
				table1[entry1.Key] = new MD5EncryptionProvider((string)entry1.Value);
			}
			this.passwords = table1;
		}

		/// <summary>
		/// Replaces each provider with the string form of its Key, so the table holds only strings
		/// while it is serialized. That is the shape IsStringTable accepts on Load.
		/// </summary>
		private void StoreKeys()
		{
			Hashtable table1 = new Hashtable();
			foreach (DictionaryEntry entry1 in this.passwords)
			{
				table1[entry1.Key] = ((MD5EncryptionProvider)entry1.Value).Key.ToString();
			}
			this.passwords = table1;
		}

		/// <summary>
		/// Returns null when the file cannot be opened, when IsStringTable rejects its content, or
		/// when XML parsing or deserialization throws. An opened stream is always closed in the
		/// finally block. RestoreProviders runs only when a container was built.
		/// </summary>
		public static PassContainer Load(string fileName)
		{
			Stream stream1 = null;
			try
			{
				stream1 = File.Open(fileName,FileMode.Open,FileAccess.Read);
			}
			catch (Exception)
			{
				stream1 = null;
			}
			PassContainer container1 = null;
			if (stream1 != null)
			{
				SoapFormatter formatter1 = new SoapFormatter();
				try
				{
					// IsStringTable reads the stream to its end as XML, so Position is reset to 0
					// before the formatter reads it again.
					if (PassContainer.IsStringTable(stream1))
					{
						stream1.Position = 0;
						container1 = new PassContainer();
						container1.passwords = (Hashtable)formatter1.Deserialize(stream1);
					}
				}
				catch (Exception)
				{
					container1 = null;
				}
				finally
				{
					stream1.Close();
				}
			}
			if (container1 != null)
			{
				container1.RestoreProviders();
			}
			return container1;
		}

		/// <summary>
		/// StoreKeys must run before Serialize so that the table holds strings. RestoreProviders
		/// then runs on every path, success or failure, so the container goes back to holding
		/// providers. Returns true only when both Serialize and Flush complete.
		/// </summary>
		public bool Save(string fileName)
		{
			this.StoreKeys();
			Stream stream1 = null;
			try
			{
				stream1 = File.Open(fileName,FileMode.Create,FileAccess.Write);
			}
			catch (Exception)
			{
				stream1 = null;
			}
			bool flag1 = false;
			if (stream1 != null)
			{
				SoapFormatter formatter1 = new SoapFormatter();
				try
				{
					formatter1.Serialize(stream1,this.passwords);
					stream1.Flush();
					flag1 = true;
				}
				catch (Exception)
				{
					flag1 = false;
				}
				finally
				{
					stream1.Close();
				}
			}
			this.RestoreProviders();
			return flag1;
		}

		/// <summary>
		/// Walks every element of the SOAP document and returns false in three cases. An element
		/// lies in the CLR namespace and is not the System.Collections Hashtable. An attribute lies
		/// in the CLR namespace. A type or arrayType value uses a prefix that resolves to the CLR
		/// namespace. Invalid XML throws here, and Load's catch turns that into a null result.
		/// </summary>
		private static bool IsStringTable(Stream stream)
		{
			const string clrNamespace = "http://schemas.microsoft.com/clr/";
			XmlDocument document1 = new XmlDocument();
			document1.XmlResolver = null;
			document1.Load(stream);
			foreach (XmlElement element1 in document1.GetElementsByTagName("*"))
			{
				if (element1.NamespaceURI.StartsWith(clrNamespace, StringComparison.Ordinal)
					&& !(element1.NamespaceURI == clrNamespace + "ns/System.Collections" && element1.LocalName == "Hashtable"))
				{
					return false;
				}
				foreach (XmlAttribute attribute1 in element1.Attributes)
				{
					if (attribute1.NamespaceURI.StartsWith(clrNamespace, StringComparison.Ordinal))
					{
						return false;
					}
					if (attribute1.LocalName == "type" || attribute1.LocalName == "arrayType")
					{
						int colon = attribute1.Value.IndexOf(':');
						// A value with no colon, or with a colon at index 0, uses the empty
						// prefix, which GetNamespaceOfPrefix resolves to the default namespace in
						// scope. For example, "xsd:string" gives the prefix "xsd".
						string prefix = colon > 0 ? attribute1.Value.Substring(0, colon) : "";
						string ns = element1.GetNamespaceOfPrefix(prefix);
						if (ns != null && ns.StartsWith(clrNamespace, StringComparison.Ordinal))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

        #region Constructors and destructors

		public PassContainer()
		{
			this.passwords = new Hashtable();
		}

        #endregion Constructors and destructors
		/// <summary>
		/// Maps each key to an MD5EncryptionProvider, except during Save, when StoreKeys has turned
		/// the values into strings and RestoreProviders has not yet run.
		/// </summary>
		private Hashtable passwords;
	}
}
namespace com.bravoro.zendetro.message
{
	using System;
	using System.IO;
	using PTLRuntime;

	/// <summary>
	/// A quote message with code 107 that also carries a time-zone value.
	/// </summary>
	public class QuoteTimeZoneMessage:QuoteMessage
	{
		public QuoteTimeZoneMessage()
		{
			Code = 107;
		}

		private int timeZone;

		public int TimeZone
		{
			get
			{return timeZone;}
			set
			{timeZone = value;}
		}

		/// <summary>
		/// Copies the base fields first and then timeZone. msg must be a QuoteTimeZoneMessage, or
		/// the cast throws InvalidCastException.
		/// </summary>
		public override void CopyMessageTo(Message msg)
		{
			base.CopyMessageTo(msg);
			QuoteTimeZoneMessage df = (QuoteTimeZoneMessage)msg;
			df.timeZone = this.timeZone;
		}
	}
}


namespace com.bravoro.zendetro.message.dialog
{
    using System;
    using System.IO;

    /// <summary>
    /// An order-execute message that differs from its base only by the code 0x13 set in its
    /// constructor.
    /// </summary>
    public class ConfirmOrderCreateMessage : OrderExecuteMessage
    {
        public ConfirmOrderCreateMessage()
        {
            base.Code = 0x13;
        }
    }
}
namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// A plain field holder for one mail header. Nothing here fills in or checks the fields.
	/// </summary>
	public class MailEnvelop
	{
		public MailEnvelop()
		{
		}

		public string id;
		public System.DateTime date;
		public string from;
		public string subject;
		public bool unread;
		public int atts;
	}
}


namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// A plain field holder for one attachment. Callers set position, path and name directly.
	/// </summary>
	public class MailAttach
	{
		public MailAttach()
		{
		}

		public int position;
		public string path;
		public string name;
	}
}
