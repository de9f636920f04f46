/*
 * Holds one saved connection profile (separate vendor, server, login and extra settings for the
 * order, quote and history roles) and runs its live streams. Profiles are cloned through Copy and
 * CopySettings and saved or loaded through XmlSettings, which encrypts passwords only when
 * savePassword is set. Connect picks one of two paths. When useOneServer is set, the order stream
 * serves all three roles. Otherwise a stream per role connects in turn. Stream callbacks update
 * per-role status strings that Connected, the Connected* and *LastError getters and ToHint read,
 * and Disconnect and Dispose reset them.
 */
#region Using

using System;
using System.Collections;
using System.Threading;
using System.Xml;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using MessageType = com.bravoro.zendetro.commons.connection.MessageType;
using PTLRuntime.Shared;

#endregion

namespace com.bravoro.zendetro.commons.connection
{
	/// <summary>
	/// Signature of OnMsg: the connection whose stream reported traffic and whether the message was
	/// inbound or outbound.
	/// </summary>
	public delegate void MessageConnectionSndRcvDelegate(Connection sender, MessageType messageType);

	public class Connection: IMessageListener, IDisposable
	{
		/// <summary>
		/// These status strings are also passed to Resources.getResource in ToHint, so each doubles
		/// as the lookup key for its display text.
		/// </summary>
		public const string CONNECTED      = "connected.ok";
		public const string CONNECTING     = "connecting";
		public const string DISCONNECTED   = "disconnected";
		public const string HALFCONNECTED  = "halfconnected";
		public const string NO_VENDOR      = "connect.connection.vendor.corrupted";
		public const string NO_ACTIVE      = "no_active";
		public const string PASSWORD_EXPIRED = "password.expired";
		public const string CONNECTION_LOST = "connection.lost";

		/// <summary>
		/// DynProperty.Type code for a group record, whose Value is a Hashtable mapping keys to
		/// ArrayLists of DynProperty; copying, saving and loading all treat it apart from plain
		/// properties.
		/// </summary>
		private const int TYPE_GROUPRECORD = 52;

		public string Name;
		/// <summary>
		/// When true, Connect uses only the order vendor and server, and the quote and history
		/// getters report the order status.
		/// </summary>
		public bool useOneServer;
		private bool autoReconnect = false;
		private string ordersVendor = "";
		private string quotesVendor = "";
		private string historyVendor = "";
		public string OrdersLogin = "";
		public string QuotesLogin = "";
		public string HistoryLogin = "";

		/// <summary>
		/// When set, the role uses its own login and password; when clear, it falls back to the
		/// shared login and password fields.
		/// </summary>
		private bool ordersUseLoginPwd;
		private bool quotesUseLoginPwd;
		private bool historyUseLoginPwd;

		/// <summary>
		/// Shared credentials used by any role whose *UseLoginPwd flag is off; they are not written
		/// by XmlSettings.
		/// </summary>
		private string login = "";
		private string password = "";

		public string OrdersPassword = "";
		public string QuotesPassword = "";
		public string HistoryPassword = "";

		public string OrdersServerURL = "";
		public string QuotesServerURL = "";
		public string HistoryServerURL = "";

		public bool OrdersSSL;
		public bool QuotesSSL;
		public bool HistorySSL;

		public Hashtable OrdersSettings;
		public Hashtable QuotesSettings;
		public Hashtable HistorySettings;

		/// <summary>
		/// Role visibility flags; in the multi-server path, a role whose flag is false is skipped
		/// during Connect and counts as a success.
		/// </summary>
		private bool showOrders = true;
		private bool showQuotes = true;
		private bool showHistory = true;

		private bool savePassword;

		private ConnectionList parentList;
	
		// current connections
		private IQuoteStream fQuoteStream = null;
		private IOrderStream fOrderStream = null;
		private IHistoryStream fHistoryStream = null;

		/// <summary>
		/// Last result or error text per role (T = orders, Q = quotes, H = history), either a
		/// status constant or a failReason or exception message.
		/// </summary>
		private string fQLastError = DISCONNECTED;
		private string fTLastError = DISCONNECTED;
		private string fHLastError = DISCONNECTED;
		/// <summary>
		/// Per-role connection phase (CONNECTING, CONNECTED, CONNECTION_LOST, DISCONNECTED), moved
		/// by Connect and by the stream callbacks.
		/// </summary>
		private string fpQ = DISCONNECTED;
		private string fpT = DISCONNECTED;
		private string fpH = DISCONNECTED;

		/// <summary>
		/// Counts of inbound and outbound stream messages, changed only through Interlocked.
		/// </summary>
		private long fMsgIn = 0;
		private long fMsgOut = 0;

		public Connection() {
		}
	
		public bool ShowOrders {
			get {
				return showOrders;
			}
			set {
				showOrders = value;
			}
		}

		public bool ShowQuotes {
			get {
				return showQuotes;
			}
			set {
				showQuotes = value;
			}
		}

		public bool ShowHistory {
			get {
				return showHistory;
			}
			set {
				showHistory = value;
			}
		}

		/// <summary>
		/// Builds a new profile from the configuration fields and deep-copied settings; live
		/// streams, status strings, message counters and the parent list are not carried over.
		/// </summary>
		public Connection Copy {
			get {
				Connection result = new Connection();

				result.Name = this.Name;
				result.useOneServer = useOneServer;
				result.AutoReconnect = this.AutoReconnect;
				result.OrdersVendor = this.OrdersVendor;
				result.QuotesVendor = this.QuotesVendor;
				result.HistoryVendor = this.HistoryVendor;
				result.OrdersUseLoginPwd = this.OrdersUseLoginPwd;
				result.QuotesUseLoginPwd = this.QuotesUseLoginPwd;
				result.HistoryUseLoginPwd = this.HistoryUseLoginPwd;
				result.OrdersLogin = this.OrdersLogin;
				result.QuotesLogin = this.QuotesLogin;
				result.HistoryLogin = this.HistoryLogin;
				result.OrdersPassword = this.OrdersPassword;
				result.QuotesPassword = this.QuotesPassword;
				result.HistoryPassword = this.HistoryPassword;
				result.OrdersServerURL = this.OrdersServerURL;
				result.QuotesServerURL = this.QuotesServerURL;
				result.HistoryServerURL = this.HistoryServerURL;
				result.OrdersSSL = this.OrdersSSL;
				result.QuotesSSL = this.QuotesSSL;
				result.HistorySSL = this.HistorySSL;

				// Settings are copied through CopySettings so that editing the copy's DynProperty
				// objects leaves this profile unchanged.
				result.OrdersSettings = OrdersSettings != null ? CopySettings(this.OrdersSettings) : null;
				result.QuotesSettings = QuotesSettings != null ? CopySettings(this.QuotesSettings) : null;
				result.HistorySettings = HistorySettings != null ? CopySettings(this.HistorySettings) : null;

				result.ShowOrders = ShowOrders;
				result.ShowQuotes = ShowQuotes;
				result.ShowHistory = ShowHistory;

				return result;
			}
		}

		/// <summary>
		/// Builds a new DynProperty from the four fields; Value itself is passed across as is.
		/// </summary>
		private static DynProperty copyDynProperty(DynProperty property)
		{
			return new DynProperty(property.Name, property.Value, property.Type, property.Group);
		}

		/// <summary>
		/// Expects every element to be a DynProperty; a different element type makes the foreach
		/// cast throw InvalidCastException.
		/// </summary>
		private static ArrayList copyArrayList(ArrayList list)
		{
			ArrayList result = new ArrayList();
			foreach(DynProperty property in list)
			{
				result.Add(copyDynProperty(property));
			}
			return result;
		}

		/// <summary>
		/// Deep-copies a settings table. A group record gets a new inner Hashtable whose ArrayLists
		/// hold copied properties, a plain DynProperty is copied once, and any value that is not a
		/// DynProperty is shared by reference.
		/// </summary>
		public static Hashtable CopySettings(Hashtable settings)
		{
			Hashtable result = new Hashtable();
			foreach(DictionaryEntry entry in settings)
			{
				if (entry.Value is DynProperty)
				{
					DynProperty property = (DynProperty)entry.Value;
					// For a group record, the whole nested structure is rebuilt; reusing the inner
					// Hashtable would let both profiles edit the same lists.
					if (property.Type == TYPE_GROUPRECORD)
					{
						Hashtable subSettings = (Hashtable)property.Value;
						Hashtable subResult = new Hashtable();
						foreach(DictionaryEntry subEntry in subSettings)
							subResult[subEntry.Key] = copyArrayList((ArrayList)subEntry.Value);

						result[entry.Key] = new DynProperty(property.Name, (object)subResult, TYPE_GROUPRECORD, property.Group);
					}
					else
						result[entry.Key] = copyDynProperty(property);
				}
				else
					result[entry.Key] = entry.Value;
			}
			return result;
		}

		public bool AutoReconnect {
			get {
				return autoReconnect;
			}
			set {
				autoReconnect = value;
			}
		}

		/// <summary>
		/// A null value is stored as "", so XmlSettings can call ToString on the vendor without a
		/// null check.
		/// </summary>
		public string OrdersVendor {
			get {
				return ordersVendor;
			}
			set {
				ordersVendor = value;
				if (ordersVendor == null)
					ordersVendor = "";
			}
		}

		public string QuotesVendor {
			get {
				return quotesVendor;
			}
			set {
				quotesVendor = value;
				if (quotesVendor == null)
					quotesVendor = "";
			}
		}

		public string HistoryVendor {
			get {
				return historyVendor;
			}
			set {
				historyVendor = value;
				if (historyVendor == null)
					historyVendor = "";
			}
		}

		/// <summary>
		/// The vendor string itself serves as the id handed to VendorServices.
		/// </summary>
		public string OrdersVendorId {
			get {
				return OrdersVendor;
			}
		}

		public string QuotesVendorId {
			get {
				return QuotesVendor;
			}
		}

		public string HistoryVendorId {
			get {
				return HistoryVendor;
			}
		}

		public bool OrdersUseLoginPwd {
			get {
				return ordersUseLoginPwd;
			}
			set {
				ordersUseLoginPwd = value;
			}
		}

		public bool QuotesUseLoginPwd {
			get {
				return quotesUseLoginPwd;
			}
			set {
				quotesUseLoginPwd = value;
			}
		}

		public bool HistoryUseLoginPwd {
			get {
				return historyUseLoginPwd;
			}
			set {
				historyUseLoginPwd = value;
			}
		}

		/// <summary>
		/// True if any vendor in use declares a "user" login parameter. With useOneServer, only the
		/// order vendor is checked; otherwise all three are OR-ed, so a single vendor that needs a
		/// user makes the result true.
		/// </summary>
		public bool AllowLogin {
			get {
				bool result = false;
				Hashtable settings = VendorServices.GetOrderLoginParameters(OrdersVendor);
				if (settings != null)
					result |= settings.ContainsKey("user");
				if (!useOneServer)
				{
					settings = VendorServices.GetQuoteLoginParameters(QuotesVendor);
					if (settings != null)
						result |= settings.ContainsKey("user");
					settings = VendorServices.GetHistoryLoginParameters(HistoryVendor);
					if (settings != null)
						result |= settings.ContainsKey("user");
				}
				return result;
			}
		}

		public bool SavePassword 
		{
			get {
				return savePassword;
			}
			set {
				savePassword = value;
			}
		}

		/// <summary>
		/// Writes a group record as &lt;hashTable name group&gt;, with one &lt;subNode name&gt;
		/// child per key that holds each property's ToXml output; performImportGroup reads this
		/// shape back.
		/// </summary>
		private XmlNode performHashtableToXml(string name, string group, Hashtable subSettings) 
		{
			XmlNode groupNode = XMLCreator.CreateElement("hashTable");
			groupNode.Attributes.Append(XMLCreator.CreateAttribute("name"));
			groupNode.Attributes.Append(XMLCreator.CreateAttribute("group"));
			groupNode.Attributes["name"].Value = name;
			groupNode.Attributes["group"].Value = group;

			foreach (DictionaryEntry entry in subSettings)
			{
				XmlNode subNode = XMLCreator.CreateElement("subNode"); 
				subNode.Attributes.Append(XMLCreator.CreateAttribute("name"));
				subNode.Attributes["name"].Value = entry.Key.ToString();

				ArrayList properties = (ArrayList)entry.Value;
				foreach (DynProperty property in properties)
					subNode.AppendChild(XMLCreator.ImportNode(property.ToXml(), true));

				groupNode.AppendChild(XMLCreator.ImportNode(subNode, true));
			}

			return groupNode;
		}

		/// <summary>
		/// Reverses performHashtableToXml: for each child node, reads its "name" attribute as the
		/// key and turns every grandchild into a DynProperty inside an ArrayList.
		/// </summary>
		private Hashtable performImportGroup(XmlNode node) 
		{
			Hashtable result = new Hashtable();

			foreach (XmlNode groupNode in node.ChildNodes)
			{
				ArrayList values = new ArrayList();
				foreach(XmlNode propertyNode in groupNode.ChildNodes)
					values.Add(new DynProperty(propertyNode));
				result[groupNode.Attributes["name"].Value] = values;
			}

			return result;
		}

		/// <summary>
		/// The getter produces a &lt;connection&gt; element with &lt;orders&gt;, &lt;quotes&gt; and
		/// &lt;history&gt; children. Any exception is logged and the partly built node is still
		/// returned rather than thrown.
		/// </summary>
		public XmlNode XmlSettings 
		{
			get 
			{
				XmlNode node = XMLCreator.CreateElement("connection");

				try 
				{
					node.Attributes.Append(XMLCreator.CreateAttribute("name"));
					node.Attributes.Append(XMLCreator.CreateAttribute("useOneServer"));
					node.Attributes.Append(XMLCreator.CreateAttribute("autoreconnect"));
					node.Attributes.Append(XMLCreator.CreateAttribute("savePassword"));
					node.Attributes.Append(XMLCreator.CreateAttribute("showOrders"));
					node.Attributes.Append(XMLCreator.CreateAttribute("showQuotes"));
					node.Attributes.Append(XMLCreator.CreateAttribute("showHistory"));

					node.Attributes["name"].Value = this.Name;
					node.Attributes["useOneServer"].Value = useOneServer.ToString();
					node.Attributes["autoreconnect"].Value = AutoReconnect.ToString();
					node.Attributes["savePassword"].Value = this.savePassword.ToString();
					node.Attributes["showOrders"].Value = this.ShowOrders.ToString();
					node.Attributes["showQuotes"].Value = this.ShowQuotes.ToString();
					node.Attributes["showHistory"].Value = this.ShowHistory.ToString();

					XmlNode orderNode = XMLCreator.CreateElement("orders");
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersVendor"));
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersUseLoginPwd"));
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersLogin"));
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersPassword"));
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersServerURL"));
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersSSL"));
					orderNode.Attributes["OrdersVendor"].Value = this.OrdersVendor.ToString();
					orderNode.Attributes["OrdersUseLoginPwd"].Value = this.OrdersUseLoginPwd.ToString();
					orderNode.Attributes["OrdersLogin"].Value = this.OrdersLogin.ToString();
					// The password is written encrypted only when savePassword is on and the value
					// is not blank; otherwise an empty attribute is stored, which the setter reads
					// back as an empty password.
					if (OrdersPassword == null || OrdersPassword.Trim() == "" || !savePassword)
						orderNode.Attributes["OrdersPassword"].Value = ""; 
					else
						orderNode.Attributes["OrdersPassword"].Value = SharedHelper.EncryptString(OrdersPassword.ToString());
					orderNode.Attributes["OrdersServerURL"].Value = this.OrdersServerURL.ToString();
					orderNode.Attributes["OrdersSSL"].Value = this.OrdersSSL.ToString();
					orderNode.Attributes.Append(XMLCreator.CreateAttribute("OrdersSettings"));
					// Writes "True" or "False"; the setter compares case-insensitively, so a
					// missing table round-trips as OrdersSettings == null.
					orderNode.Attributes["OrdersSettings"].Value = (OrdersSettings != null).ToString();
					if (OrdersSettings != null) 
					{
						
						// Only DynProperty values are written. Other values in the table are
						// dropped, so they do not survive a save and load.
						foreach (DictionaryEntry entry in this.OrdersSettings) 
						{
							if (entry.Value is DynProperty) 
							{
								DynProperty property = (DynProperty)entry.Value;
								if (property.Type == TYPE_GROUPRECORD)
								{
									Hashtable subSettings = ((Hashtable)property.Value);
									orderNode.AppendChild(XMLCreator.ImportNode(performHashtableToXml(entry.Key.ToString(), property.Group, subSettings), true));
								}
								else
								{
									// A plain property gets an extra "key" attribute holding the
									// table key, which the setter prefers over "name" when it
									// rebuilds the table.
									XmlNode itemNode = XMLCreator.ImportNode(property.ToXml(), true);
									itemNode.Attributes.Append(XMLCreator.CreateAttribute("key"));
									itemNode.Attributes["key"].Value = entry.Key.ToString();
									orderNode.AppendChild(itemNode);
								}
							}
						}
					}
					node.AppendChild(orderNode);

					XmlNode quoteNode = XMLCreator.CreateElement("quotes");
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesVendor"));
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesUseLoginPwd"));
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesLogin"));
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesPassword"));
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesServerURL"));
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesSSL"));
					quoteNode.Attributes["QuotesVendor"].Value = this.QuotesVendor.ToString();
					quoteNode.Attributes["QuotesUseLoginPwd"].Value = this.QuotesUseLoginPwd.ToString();
					quoteNode.Attributes["QuotesLogin"].Value = this.QuotesLogin.ToString();
					// Same rule as for orders: encrypted only when savePassword is on and the text
					// is not blank.
					if (QuotesPassword.Trim() == "" || !savePassword)
						quoteNode.Attributes["QuotesPassword"].Value = "";
					else
						quoteNode.Attributes["QuotesPassword"].Value = SharedHelper.EncryptString(QuotesPassword.ToString());
					quoteNode.Attributes["QuotesServerURL"].Value = this.QuotesServerURL.ToString();
					quoteNode.Attributes["QuotesSSL"].Value = this.QuotesSSL.ToString();
					quoteNode.Attributes.Append(XMLCreator.CreateAttribute("QuotesSettings"));
					quoteNode.Attributes["QuotesSettings"].Value = (QuotesSettings != null).ToString();
					if (QuotesSettings != null) 
					{
						foreach (DictionaryEntry entry in this.QuotesSettings) 
						{
							if (entry.Value is DynProperty) 
							{
								DynProperty property = (DynProperty)entry.Value;
								if (property.Type == TYPE_GROUPRECORD)
								{
									Hashtable subSettings = ((Hashtable)property.Value);
									quoteNode.AppendChild(XMLCreator.ImportNode(performHashtableToXml(entry.Key.ToString(), property.Group, subSettings), true));
								}
								else
								{
									XmlNode itemNode = XMLCreator.ImportNode(property.ToXml(), true);
									itemNode.Attributes.Append(XMLCreator.CreateAttribute("key"));
									itemNode.Attributes["key"].Value = entry.Key.ToString();
									quoteNode.AppendChild(itemNode);
								}
							}
						}
					}
					node.AppendChild(quoteNode);

					XmlNode historyNode = XMLCreator.CreateElement("history");
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistoryVendor"));
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistoryUseLoginPwd"));
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistoryLogin"));
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistoryPassword"));
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistoryServerURL"));
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistorySSL"));
					historyNode.Attributes["HistoryVendor"].Value = this.HistoryVendor.ToString();
					historyNode.Attributes["HistoryUseLoginPwd"].Value = this.HistoryUseLoginPwd.ToString();
					historyNode.Attributes["HistoryLogin"].Value = this.HistoryLogin.ToString();
					// Same password rule as for the other two roles.
					if (HistoryPassword.Trim() == "" || !savePassword)
						historyNode.Attributes["HistoryPassword"].Value = ""; 
					else
						historyNode.Attributes["HistoryPassword"].Value = SharedHelper.EncryptString(HistoryPassword.ToString());
					historyNode.Attributes["HistoryServerURL"].Value = this.HistoryServerURL.ToString();
					historyNode.Attributes["HistorySSL"].Value = this.HistorySSL.ToString();
					historyNode.Attributes.Append(XMLCreator.CreateAttribute("HistorySettings"));
					historyNode.Attributes["HistorySettings"].Value = (HistorySettings != null).ToString();
					if (HistorySettings != null) 
					{
						foreach (DictionaryEntry entry in this.HistorySettings) 
						{
							if (entry.Value is DynProperty) 
							{
								DynProperty property = (DynProperty)entry.Value;
								if (property.Type == TYPE_GROUPRECORD)
								{
									Hashtable subSettings = ((Hashtable)property.Value);
									historyNode.AppendChild(XMLCreator.ImportNode(performHashtableToXml(entry.Key.ToString(), property.Group, subSettings), true));
								}
								else
								{
									XmlNode itemNode = XMLCreator.ImportNode(property.ToXml(), true);
									itemNode.Attributes.Append(XMLCreator.CreateAttribute("key"));
									itemNode.Attributes["key"].Value = entry.Key.ToString();
									historyNode.AppendChild(itemNode);
								}
							}
						}
					}
					node.AppendChild(historyNode);
				}
				catch (Exception ex) 
				{
					Utils.log("Conection::XMLSettings::Get Error: " + ex.Message);
				}
				return node;
			}
			// The setter needs the name and useOneServer attributes (a missing one throws
			// NullReferenceException) and parses booleans with bool.Parse, which throws on text
			// other than true or false. Optional attributes that are absent leave the current
			// value in place.
			set 
			{
				Name = value.Attributes["name"].Value;
				useOneServer = bool.Parse(value.Attributes["useOneServer"].Value);

				if (value.Attributes["savePassword"] != null)
					savePassword = bool.Parse(value.Attributes["savePassword"].Value);

				if (value.Attributes["showOrders"] != null) 
					ShowOrders = bool.Parse(value.Attributes["showOrders"].Value);

				if (value.Attributes["showQuotes"] != null) 
					ShowQuotes = bool.Parse(value.Attributes["showQuotes"].Value);

				if (value.Attributes["showHistory"] != null) 
					ShowHistory = bool.Parse(value.Attributes["showHistory"].Value);

				XmlNode attribAutoReconnect = value.Attributes.GetNamedItem("autoreconnect");
				if (attribAutoReconnect != null)
					autoReconnect = bool.Parse(attribAutoReconnect.Value);

				XmlAttribute settingsFlag = null;

				// Child elements are matched by name, and any other name is ignored. A role whose
				// element is missing keeps its previous fields and settings.
				foreach (XmlNode groupNode in value.ChildNodes) 
				{
					switch (groupNode.Name) 
					{
						case "orders":
						{
							OrdersVendor = groupNode.Attributes["OrdersVendor"].Value;
							OrdersUseLoginPwd = bool.Parse(groupNode.Attributes["OrdersUseLoginPwd"].Value);
							OrdersLogin = groupNode.Attributes["OrdersLogin"].Value;
							// A non-empty stored password is taken as encrypted text and
							// decrypted; an empty one stays empty.
							OrdersPassword = groupNode.Attributes["OrdersPassword"].Value.Trim();
							if (OrdersPassword != "")
								OrdersPassword = SharedHelper.DecryptString(OrdersPassword);
							OrdersServerURL = groupNode.Attributes["OrdersServerURL"].Value;
							OrdersSSL = bool.Parse(groupNode.Attributes["OrdersSSL"].Value);
							settingsFlag = (XmlAttribute)groupNode.Attributes.GetNamedItem("OrdersSettings");
							// The table is rebuilt only when the flag reads "true". Otherwise the
							// role's settings are set to null, even if child nodes are present.
							if (settingsFlag != null && settingsFlag.Value.Trim().ToLower() == "true")
							{
								OrdersSettings = new Hashtable();
								foreach(XmlNode node in groupNode.ChildNodes)
								{
									if (node.Name == "property") 
									{
										// The key comes from the "key" attribute written by the
										// getter, or else from "name". A property node that has
										// neither is skipped.
										XmlAttribute nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("key");
										if (nameAttr == null)
											nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("name");
										if (nameAttr != null)
											OrdersSettings[nameAttr.Value] = new DynProperty(node);
									}
									else if (node.Name == "hashTable")
									{
										// Group records are stored under their name attribute and
										// marked with TYPE_GROUPRECORD, so the getter writes them
										// back as hashTable nodes.
										string name = node.Attributes["name"].Value;
										string group = node.Attributes["group"].Value;
										OrdersSettings[name] = new DynProperty(name, (object)performImportGroup(node), TYPE_GROUPRECORD, group);
									}
								}
							}
							else
								OrdersSettings = null;
							
							break;
						}
						case "quotes":
						{
							// Same parsing as the orders branch, applied to the quote fields.
							QuotesVendor = groupNode.Attributes["QuotesVendor"].Value;
							QuotesUseLoginPwd = bool.Parse(groupNode.Attributes["QuotesUseLoginPwd"].Value);
							QuotesLogin = groupNode.Attributes["QuotesLogin"].Value;
							QuotesPassword = groupNode.Attributes["QuotesPassword"].Value.Trim();
							if (QuotesPassword != "")
								QuotesPassword = SharedHelper.DecryptString(QuotesPassword);
							QuotesServerURL = groupNode.Attributes["QuotesServerURL"].Value;
							QuotesSSL = bool.Parse(groupNode.Attributes["QuotesSSL"].Value);
							settingsFlag = (XmlAttribute)groupNode.Attributes.GetNamedItem("QuotesSettings");
							if (settingsFlag != null && settingsFlag.Value.Trim().ToLower() == "true")
							{
								QuotesSettings = new Hashtable();
								foreach(XmlNode node in groupNode.ChildNodes)
								{
									if (node.Name == "property") 
									{
										XmlAttribute nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("key");
										if (nameAttr == null)
											nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("name");
										if (nameAttr != null)
											QuotesSettings[nameAttr.Value] = new DynProperty(node);
									}
									else if (node.Name == "hashTable")
									{
										string name = node.Attributes["name"].Value;
										string group = node.Attributes["group"].Value;
										QuotesSettings[name] = new DynProperty(name, (object)performImportGroup(node), TYPE_GROUPRECORD, group);
									}
								}
							}
							else
								QuotesSettings = null;

							break;
						}
						case "history":
						{
							// Same parsing as the orders branch, applied to the history fields.
							HistoryVendor = groupNode.Attributes["HistoryVendor"].Value;
							HistoryUseLoginPwd = bool.Parse(groupNode.Attributes["HistoryUseLoginPwd"].Value);
							HistoryLogin = groupNode.Attributes["HistoryLogin"].Value;
							HistoryPassword = groupNode.Attributes["HistoryPassword"].Value.Trim();
							if (HistoryPassword != "")
								HistoryPassword = SharedHelper.DecryptString(HistoryPassword);
							HistoryServerURL = groupNode.Attributes["HistoryServerURL"].Value;
							HistorySSL = bool.Parse(groupNode.Attributes["HistorySSL"].Value);
							settingsFlag = (XmlAttribute)groupNode.Attributes.GetNamedItem("HistorySettings");
							if (settingsFlag != null && settingsFlag.Value.Trim().ToLower() == "true")
							{
								HistorySettings = new Hashtable();
								foreach(XmlNode node in groupNode.ChildNodes)
								{
									if (node.Name == "property") 
									{
										XmlAttribute nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("key");
										if (nameAttr == null)
											nameAttr = (XmlAttribute)node.Attributes.GetNamedItem("name");
										if (nameAttr != null)
											HistorySettings[nameAttr.Value] = new DynProperty(node);
									}
									else if (node.Name == "hashTable")
									{
										string name = node.Attributes["name"].Value;
										string group = node.Attributes["group"].Value;
										HistorySettings[name] = new DynProperty(name, (object)performImportGroup(node), TYPE_GROUPRECORD, group);
									}
								}
							}
							else
								HistorySettings = null;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Used where the profile is displayed by name.
		/// </summary>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Multi-line tooltip text. With useOneServer, only the order server and the trade status
		/// appear. Otherwise there is one block per role, and each status key is translated through
		/// Resources.
		/// </summary>
		public virtual string ToHint() {
			string result = "Connection: " + Name + " \n";
			if (useOneServer) {
				result += string.Format("Server: {0} / {1}. \nStatus: {2}", 
					OrdersServerURL, OrdersLogin, Resources.getResource(TradesLastError));
			} else {
				result += string.Format("Quotes : {0} / {1}. \nStatus: {2} \n", 
					QuotesServerURL, QuotesLogin, Resources.getResource(QuotesLastError));
				result += string.Format("Trades: {0} / {1}. \nStatus: {2} \n", 
					OrdersServerURL, OrdersLogin, Resources.getResource(TradesLastError));
				result += string.Format("History: {0} / {1}. \nStatus: {2} \n", 
					HistoryServerURL, HistoryLogin, Resources.getResource(HistoryLastError));
			}
			return result;
		}

		/// <summary>
		/// Combines the three role states. Example: trades CONNECTED, quotes CONNECTION_LOST,
		/// history CONNECTED gives HALFCONNECTED; trades DISCONNECTED, quotes CONNECTING gives
		/// CONNECTING. The result is CONNECTED or DISCONNECTED only when all three agree.
		/// </summary>
		public string Connected {
			get {
				if (useOneServer)
					return ConnectedTrades;
				else {
					string t = ConnectedTrades;
					string q = ConnectedQuotes;
					string h = ConnectedHistory;
					if (t == CONNECTED && q == CONNECTED && h == CONNECTED)
						return CONNECTED;
					else if (t == DISCONNECTED && q == DISCONNECTED && h == DISCONNECTED)
						return DISCONNECTED;
					else if (t == CONNECTING || q == CONNECTING || h == CONNECTING)
						return CONNECTING;
					else
						return HALFCONNECTED;
				}
			}
		}

		public ConnectionList ParentList {
			get {
				return parentList;
			}
			set {
				parentList = value;
			}
		}

		public string Login {
			get {
				return login;
			}
			set {
				login = value;
			}
		}

		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}

		#region Quotes Streaming methods

		/// <summary>
		/// Does nothing when no quote stream exists. The service number travels as a one-element
		/// state array for the stream's asynchronous subscribe.
		/// </summary>
		public virtual void Subscribe(string symbol, int service) {
			if (fQuoteStream != null) {
				Utils.log("Application:: FQuoteCash_Subscribe "+symbol+" "+service);
				fQuoteStream.BeginSubscribe(symbol, null, new object[] { service });
			}
		}

		public virtual void Unsubscribe(string symbol, int service) {
			if (fQuoteStream != null) {
				Utils.log("Application:: FQuoteCash_Unsubscribe "+symbol+" "+service);
				fQuoteStream.BeginUnsubscribe(symbol, null, new object[] { service });
			}
		}

		/// <summary>
		/// The services array must be at least as long as symbols, because the log loop indexes
		/// both by position. The whole services array goes to the stream in a single group request.
		/// </summary>
		public virtual void Resubscribe(string[] symbols, int[] services) {
			if (fQuoteStream != null) {
				string str = "Application:: FQuoteCash_Resubscribe ";
				for (int i = 0; i < symbols.Length; i++)
					str = str + symbols[i] + "/" + services[i];
				Utils.log(str);
				fQuoteStream.BeginSubscribeGroup(symbols,	null, new object[] { services });
			}
		}
		#endregion

		#region Connections and Streams Get-props


		public IQuoteStream QuoteStream {
			get {
				return fQuoteStream;
			}
		}

		public IOrderStream OrderStream {
			get {
				return fOrderStream;
			}
		}

		public IHistoryStream HistoryStream {
			get {
				return fHistoryStream;
			}
		}

		#endregion

		/// <summary>
		/// Overridable connect step for the one-server path; returns false when there is no order
		/// stream, and otherwise returns the stream's own Connect result.
		/// </summary>
		protected virtual bool DoConnect (Hashtable paramTable) 
		{
			return fOrderStream != null && fOrderStream.Connect(paramTable);
		}

		/// <summary>
		/// Returns CONNECTED, DISCONNECTED, or a failure text from the multi-server path. Any
		/// streams from an earlier call are disposed first, so each call starts from new stream
		/// objects and all three phases begin at CONNECTING.
		/// </summary>
		public virtual string Connect()
		{
			if (fQuoteStream != null)
			{
				fQuoteStream.Dispose();
				fQuoteStream = null;
			}
			if (fOrderStream != null)
			{
				fOrderStream.Dispose();
				fOrderStream = null;
			}
			if (fHistoryStream != null)
			{
				fHistoryStream.Dispose();
				fHistoryStream = null;
			}

			fpQ = CONNECTING;
			fpT = CONNECTING;
			fpH = CONNECTING;

			if (useOneServer) 
			{
				// One stream object fills all three roles, so the casts require the order vendor's
				// stream to also implement the quote and history interfaces.
				fOrderStream = VendorServices.GetOrderStream(OrdersVendorId);
				fQuoteStream = (IQuoteStream)fOrderStream;
				fHistoryStream = (IHistoryStream)fOrderStream;
				if (fOrderStream != null) 
				{
					// The mode bits come from the show flags, so one stream learns which roles it
					// carries.
					fOrderStream.Mode = GetMode();
					fOrderStream.AddListener(this);
	
					fOrderStream.OnConnect += new ConnectStateDelegate(fOrderStream_OnConnect);
					fOrderStream.VendorMessage += new VendorMessageDelegate(VendorMessageEvent);
					// A vendor may hand out the same stream at each login (IB's one processor): the last
					// login's handler goes first, or a loss is told twice and read as a disconnect.
					fOrderStream.OnDisconnect -= new ConnectStateDelegate(fOrderStream_OnDisconnect);
					fOrderStream.OnDisconnect += new ConnectStateDelegate(fOrderStream_OnDisconnect);
					fOrderStream.OnMessageSndRcv += new MessageSndRcvDelegate(OrderMessageEvent);
	
					// Reconnect is turned off here, whereas ConnectStream turns it on for each
					// stream in the multi-server path.
					fOrderStream.EnableReconnect = false;
					Hashtable settings = GetOrderServerConnectParams();
	
					try	
					{
						// On success, fpT stays CONNECTING until the stream raises OnConnect. fpQ
						// and fpH are not read in this mode, because ConnectedQuotes and
						// ConnectedHistory defer to ConnectedTrades.
						if (DoConnect(settings)) 
						{
							if (OnInitRules != null)
							{
								RulesSet rules = OnInitRules(this);
								if (rules != null)
									fOrderStream.InitRules(rules);
							}
							fTLastError = CONNECTED;
							fQLastError = CONNECTED;
							fHLastError = CONNECTED;
							return CONNECTED;
						}
						else 
						{
							// The stream reports the reason for a failure by writing "failReason"
							// into the same parameter table it was given; a missing reason becomes
							// "".
							fTLastError = (string)settings["failReason"];
							fQLastError = (string)settings["failReason"];
							fHLastError = (string)settings["failReason"];
							if (fTLastError == null)
								fTLastError = "";
							if (fQLastError == null)
								fQLastError = "";
							if (fHLastError == null)
								fHLastError = "";
							fpQ = DISCONNECTED;
							fpT = DISCONNECTED;
							fpH = DISCONNECTED;
							return DISCONNECTED;
						}
					}
					catch (Exception e)	
					{
						fTLastError  = e.Message;
						fQLastError  = e.Message;
						fHLastError = e.Message;
						fpQ = DISCONNECTED;
						fpT = DISCONNECTED;
						fpH = DISCONNECTED;
						Utils.log("Error {0} during connection. Occured at {1}", e.Message, e.StackTrace);
						return DISCONNECTED;
					}
				}
				else 
				{
					fTLastError = NO_VENDOR;
					fQLastError = NO_VENDOR;
					fHLastError  = NO_VENDOR;
					fpQ = DISCONNECTED;
					fpT = DISCONNECTED;
					fpH = DISCONNECTED;
					return DISCONNECTED;
				}
			} 
			else
			{
				// PrepareStream clears each stream's mode and drops any live link, so
				// ConnectStream can OR in the role bits from zero.
				fOrderStream   = (IOrderStream)PrepareStream(VendorServices.GetOrderStream  (OrdersVendorId  ));
				fQuoteStream   = (IQuoteStream)PrepareStream(VendorServices.GetQuoteStream  (QuotesVendorId  ));
				fHistoryStream = (IHistoryStream)PrepareStream(VendorServices.GetHistoryStream (HistoryVendorId ));

				string error = null;
				// Roles connect in the order quotes, history, orders, and the else-if chain stops
				// at the first failure; ConnectStream writes its result and phase into the ref
				// fields.
				if (showQuotes && ConnectStream(fQuoteStream, (int)enumStreams.streamQuotation, GetQuoteServerConnectParams(), new ConnectStateDelegate(fStreamQ_OnConnect), new ConnectStateDelegate(fStreamQ_OnDisconnect), ref fQLastError, ref fpQ) != CONNECTED)
					error = fQLastError;
				else if (showHistory && ConnectStream(fHistoryStream, (int)enumStreams.streamHistory, GetHistoryServerConnectParams(), new ConnectStateDelegate(fStreamH_OnConnect), new ConnectStateDelegate(fStreamH_OnDisconnect), ref fHLastError, ref fpH) != CONNECTED) 
					error = fHLastError;
				else if (showOrders && ConnectStream(fOrderStream, (int)enumStreams.streamOrders, GetOrderServerConnectParams(), new ConnectStateDelegate(fOrderStream_OnConnect), new ConnectStateDelegate(fOrderStream_OnDisconnect), ref fTLastError, ref fpT) != CONNECTED)
					error = fTLastError;
				if (error != null)
				{
					// The streams already up are dropped and no role is left connecting, so the next login connects all three.
					Disconnect();
					return fTLastError = error;
				}

				// All three phases are set to CONNECTED here, including those of roles skipped
				// because their show flag is false.
				fpQ = CONNECTED;
				fpT = CONNECTED;
				fpH = CONNECTED;

				// Rules are sent only when the orders role was connected, since the rules go to
				// the order stream.
				if (OnInitRules != null && showOrders)
				{
					RulesSet rules = OnInitRules(this);
					if (rules != null)
						fOrderStream.InitRules(rules);
				}

				return fTLastError = CONNECTED;
			}
		}

		/// <summary>
		/// Connects one role's stream and returns CONNECTED or an error text, writing the same
		/// value to error. If the stream is already connected (for instance because one stream
		/// object serves more than one role), it only adds the role bit and handlers and calls
		/// connectHandler at once instead of connecting again.
		/// </summary>
		private string ConnectStream(IBaseStream baseStream, int modeToAssign, Hashtable setting, ConnectStateDelegate connectHandler, ConnectStateDelegate disconnectHandler, ref string error, ref string connectionState)
		{
			// The GUI invoker is added to every stream's parameter table before Connect; a null
			// table skips this step.
			if (setting != null)
				setting["GUI_INVOKER"] = BaseApplication.App.MultiDataCache.GUIInvoker;
			
			if (baseStream != null) 
			{
				// The role bit is OR-ed in, so a stream shared by quotes and history ends up with
				// both bits set.
				baseStream.Mode = baseStream.Mode | modeToAssign;

				baseStream.OnConnect += connectHandler;
				baseStream.OnDisconnect += disconnectHandler;
			
				if (baseStream.Connected) 
				{
					error = CONNECTED;
					connectHandler(baseStream);
				} 
				else 
				{
					baseStream.AddListener(this);
					baseStream.VendorMessage += new VendorMessageDelegate(VendorMessageEvent);
					baseStream.OnMessageSndRcv += new MessageSndRcvDelegate(OrderMessageEvent);
					// In this path the stream may reconnect on its own; the disconnect handlers
					// then move the phase to CONNECTION_LOST.
					baseStream.EnableReconnect = true;
					bool success = false;
					try 
					{
						success = baseStream.Connect(setting);
					} 
					catch (Exception ex) 
					{
						error = ex.Message;
						connectionState = DISCONNECTED;
					}
					if (success) 
						error = CONNECTED;
					else 
					{
						// A false result takes its text from the table's "failReason" entry, with
						// "" as the fallback.
						error = (string)setting["failReason"];
						if (error == null)
							error = "";
						connectionState = DISCONNECTED;
					}
				}
			}
			else
			{
				// A role whose vendor returned no stream fails with NO_VENDOR.
				error = NO_VENDOR;
				connectionState = DISCONNECTED;
			}

			return error;
		}

		private int GetMode(IBaseStream baseStream, IOrderStream aTra, IQuoteStream aQuo, IHistoryStream aHis)
		{
			int result = 0;
			if (baseStream == aTra) result |= (int)enumStreams.streamOrders;
			if (baseStream == aQuo) result |= (int)enumStreams.streamQuotation;
			if (baseStream == aHis) result |= (int)enumStreams.streamHistory;
			
			return result;
		}
		/// <summary>
		/// ORs together the bits of the shown roles; for example, orders and history shown with
		/// quotes hidden gives streamOrders | streamHistory.
		/// </summary>
		private int GetMode()
		{
			int result = 0;
			if (showOrders)		result |= (int)enumStreams.streamOrders;
			if (showQuotes)		result |= (int)enumStreams.streamQuotation;
			if (showHistory)		result |= (int)enumStreams.streamHistory;

			return result;
		}

		/// <summary>
		/// Resets a stream before it is reused for a role: mode 0, and disconnected if it was live.
		/// A null stream passes through for ConnectStream to report.
		/// </summary>
		private IBaseStream PrepareStream(IBaseStream baseStream) 
		{
			if (baseStream != null)
			{
				baseStream.Mode = 0;
				if (baseStream.Connected)
					baseStream.Disconnect();
			}
			return baseStream;
		}

		/// <summary>
		/// Vendor messages are forwarded through the owning list, and dropped when no ParentList is
		/// set.
		/// </summary>
		private void VendorMessageEvent (object sender, Hashtable setting) {
			if (ParentList != null) {
				ParentList.RaiseVendorMessage(this, setting);
			}			
		}

		private void fStreamH_OnConnect(IBaseStream iStr) 	{
			fpH = CONNECTED;
		}

		/// <summary>
		/// A drop after a successful link is recorded as CONNECTION_LOST; any other drop is
		/// recorded as DISCONNECTED. The last-error field follows the same rule based on its own
		/// previous value.
		/// </summary>
		private void fStreamH_OnDisconnect(IBaseStream iStr) 	{
			if (fpH == CONNECTED)
				fpH = CONNECTION_LOST;
			else
				fpH = DISCONNECTED;

			if (fHLastError == CONNECTED)
				fHLastError = CONNECTION_LOST;
			else
				fHLastError = DISCONNECTED;
		}

		private void fStreamQ_OnConnect(IBaseStream iStr) 
		{
			fpQ = CONNECTED;
		}

		/// <summary>
		/// Quote counterpart of the history disconnect handler, with the same lost versus
		/// disconnected rule.
		/// </summary>
		private void fStreamQ_OnDisconnect(IBaseStream iStr) 
		{
			if (fpQ == CONNECTED)
				fpQ = CONNECTION_LOST;
			else
				fpQ = DISCONNECTED;

			if (fQLastError == CONNECTED)
				fQLastError = CONNECTION_LOST;
			else
				fQLastError = DISCONNECTED;
		}

		/// <summary>
		/// Only the order stream's connect handler raises the connection-level OnConnect event; the
		/// quote and history handlers update state silently.
		/// </summary>
		private void fOrderStream_OnConnect(IBaseStream iOrd) 
		{		
			fpT = CONNECTED;
			if (OnConnect != null)
				OnConnect(this, EventArgs.Empty);
		}

		/// <summary>
		/// Applies the same lost versus disconnected rule to the trade fields, then raises the
		/// connection-level OnDisconnect.
		/// </summary>
		private void fOrderStream_OnDisconnect(IBaseStream iOrd) 
		{
			if (fpT == CONNECTED)
				fpT = CONNECTION_LOST;
			else
				fpT = DISCONNECTED;

			if (fTLastError == CONNECTED)
				fTLastError = CONNECTION_LOST;
			else
				fTLastError = DISCONNECTED;
			if (OnDisconnect != null)
				OnDisconnect(this, EventArgs.Empty);
		}

		/// <summary>
		/// Marks every role as lost, both phase and last error, whatever its current state.
		/// </summary>
		public void SetConnectionLost() {
			fTLastError = CONNECTION_LOST;
			fpT = CONNECTION_LOST;
			fQLastError = CONNECTION_LOST;
			fpQ = CONNECTION_LOST;
			fHLastError = CONNECTION_LOST;
			fpH = CONNECTION_LOST;
		}

		/// <summary>
		/// Counts inbound and outbound traffic with Interlocked so the totals stay exact when
		/// streams report from different threads; other message types only reach OnMsg.
		/// </summary>
		private void OrderMessageEvent(IBaseStream s, MessageType t) 
		{
			if (t == MessageType.Input)
				Interlocked.Increment(ref fMsgIn);
			else if (t == MessageType.Output)
				Interlocked.Increment(ref fMsgOut);
			if (OnMsg != null)
				OnMsg(this, t);
		}

		public long MsgIn {
			get {
				// Interlocked.Read gives an untorn 64-bit read, which a plain long read does not
				// guarantee on 32-bit runtimes.
				return Interlocked.Read(ref fMsgIn);
			}
		}

		public long MsgOut {
			get {
				return Interlocked.Read(ref fMsgOut);
			}
		}
		
		public event EventHandler OnConnect;

		public event EventHandler OnDisconnect;
		
		public event MessageConnectionSndRcvDelegate OnMsg;

		public event NewMessageDelegate OnMessage;

		public event ConnectionInitRulesDelegate OnInitRules;

		/// <summary>
		/// Sets every state field to DISCONNECTED before Dispose, because Dispose resets only the
		/// roles whose stream is non-null.
		/// </summary>
		public virtual void Disconnect()
		{
			fTLastError = DISCONNECTED;
			fQLastError = DISCONNECTED;
			fHLastError = DISCONNECTED;
			fpT = DISCONNECTED;
			fpQ = DISCONNECTED;
			fpH = DISCONNECTED;
			this.Dispose();
		}

		/// <summary>
		/// True when the stream has a login of its own that differs from the one it would
		/// otherwise share: quotes and history against the order login, orders against the
		/// connection login.
		/// </summary>
		public bool IsQuotesLoginDifferForDir {
			// Example: QuotesUseLoginPwd on, QuotesLogin "a", OrdersLogin "b" gives true. With
			// QuotesLogin equal to OrdersLogin, or empty, the result is false.
			get { return QuotesUseLoginPwd && !string.IsNullOrEmpty(QuotesLogin) && QuotesLogin != OrdersLogin; }
		}

		public bool IsHistoryLoginDifferForDir {
			get { return HistoryUseLoginPwd && !string.IsNullOrEmpty(HistoryLogin) && HistoryLogin != OrdersLogin; }
		}

		public bool IsOrdersLoginDifferForDir {
			get { return OrdersUseLoginPwd && !string.IsNullOrEmpty(OrdersLogin) && OrdersLogin != login; }
		}

		/// <summary>
		/// Quote credentials: the role's own login if QuotesUseLoginPwd is set, else the shared
		/// login; null becomes "".
		/// </summary>
		public virtual string QuotesServerLogin
		{
			get 
			{
				return QuotesUseLoginPwd ? (QuotesLogin == null ? "" : QuotesLogin) : (login == null ? "" : login);
			}
		}

		public virtual string QuotesServerPassword
		{
			get 
			{
				return QuotesUseLoginPwd ? (QuotesPassword == null ? "" : QuotesPassword) : (password == null ? "" : password);
			}
		}

		/// <summary>
		/// Builds the table handed to the quote stream's Connect. Role settings go in last, so a
		/// DynProperty setting with a key such as "address" replaces the base value; settings that
		/// are not DynProperty are left out.
		/// </summary>
		protected virtual Hashtable GetQuoteServerConnectParams() 
		{
			Hashtable result = new Hashtable();
			result["address"] = QuotesServerURL;
			result["user"] = QuotesServerLogin;
			result["password"] = QuotesServerPassword;
			result["timeOut"] = 50000;
			result["useSSL"] = QuotesSSL;

			// Proxy details come from the global Utils settings and are added only when the proxy
			// is enabled.
			if (Utils.proxyEnabled)
			{
				result["proxyUser"] = Utils.proxyUser;
				result["proxyPassword"] = Utils.proxyPassword;
				result["proxyAddress"] = Utils.proxyServerURL + ":" + Utils.proxyPort;
				result["auMode"] = Utils.authorizationType;
			}

			if (QuotesSettings != null) 
			{
				foreach(DictionaryEntry entry in QuotesSettings) 
				{
					if (entry.Value is DynProperty) 
						result[entry.Key] = entry.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Order credentials follow the same own-or-shared choice as the quote credentials.
		/// </summary>
		public virtual string TradesServerLogin 
		{
			get 
			{
				return OrdersUseLoginPwd ? (OrdersLogin == null ? "" : OrdersLogin) : (login == null ? "" : login);
			}
		}

		public virtual string TradesServerPassword 
		{
			get 
			{
				return OrdersUseLoginPwd ? (OrdersPassword == null ? "" : OrdersPassword) : (password == null ? "" : password);
			}
		}

		/// <summary>
		/// Same layout as the quote table, with order fields and settings. It also carries the GUI
		/// invoker, because the one-server path does not go through ConnectStream.
		/// </summary>
		public virtual Hashtable GetOrderServerConnectParams() 
		{
			Hashtable result = new Hashtable();

			if (result != null)
				result["GUI_INVOKER"] = BaseApplication.App.MultiDataCache.GUIInvoker;

			result["address"] = OrdersServerURL;
			result["user"] = TradesServerLogin;
			result["password"] = TradesServerPassword;
			result["timeOut"] = 50000;		
			result["useSSL"] = OrdersSSL;

			if (Utils.proxyEnabled)
			{
				result["proxyUser"] = Utils.proxyUser;
				result["proxyPassword"] = Utils.proxyPassword;
				result["proxyAddress"] = Utils.proxyServerURL + ":" + Utils.proxyPort;
				result["auMode"] = Utils.authorizationType;
			}

			if (OrdersSettings != null) 
			{
				foreach(DictionaryEntry entry in OrdersSettings) 
				{
					if (entry.Value is DynProperty)
						result[entry.Key] = entry.Value;
				}
			}
			return result;
		}

		/// <summary>
		/// History credentials follow the same own-or-shared choice.
		/// </summary>
		public virtual string HistoryServerLogin
		{
			get 
			{
				return HistoryUseLoginPwd ? (HistoryLogin == null ? "" : HistoryLogin) : (login == null ? "" : login);
			}
		}

		public virtual string HistoryServerPassword
		{
			get 
			{
				return HistoryUseLoginPwd ? (HistoryPassword == null ? "" : HistoryPassword) : (password == null ? "" : password);
			}
		}

		/// <summary>
		/// History counterpart of the quote parameter table, with the same override order for
		/// settings.
		/// </summary>
		protected virtual Hashtable GetHistoryServerConnectParams() 
		{
			Hashtable result = new Hashtable();
			result["address"] = HistoryServerURL;
			result["user"] = HistoryServerLogin;
			result["password"] = HistoryServerPassword;
			result["timeOut"] = 50000;		
			result["useSSL"] = HistorySSL;

			if (Utils.proxyEnabled)
			{
				result["proxyUser"] = Utils.proxyUser;
				result["proxyPassword"] = Utils.proxyPassword;
				result["proxyAddress"] = Utils.proxyServerURL + ":" + Utils.proxyPort;
				result["auMode"] = Utils.authorizationType;
			}

			if (HistorySettings != null) 
			{
				foreach(DictionaryEntry entry in HistorySettings) 
				{
					if (entry.Value is DynProperty)
						result[entry.Key] = entry.Value;
				}
			}
			return result;
		}

		/// <summary>
		/// With useOneServer, quotes and history report the trade error, since a single stream
		/// serves all three roles.
		/// </summary>
		public string QuotesLastError {
			get {
				return useOneServer ? fTLastError : fQLastError;
			}
		}

		public string TradesLastError {
			get {
				return fTLastError;
			}
		}

		public string HistoryLastError {
			get {
				return useOneServer ? fTLastError : fHLastError;
			}
		}

		/// <summary>
		/// A role whose stream is null reads as DISCONNECTED whatever its phase field says.
		/// </summary>
		public string ConnectedQuotes {
			get {
				if (useOneServer)
					return ConnectedTrades;
				else
					return fQuoteStream == null ? DISCONNECTED : fpQ;
			}
		}

		public string ConnectedTrades {
			get {
				return fOrderStream == null ? DISCONNECTED : fpT;
			}
		}

		public string ConnectedHistory {
			get {
				if (useOneServer)
					return ConnectedTrades;
				else
					return fHistoryStream == null ? DISCONNECTED : fpH;
			}
		}

		/// <summary>
		/// IMessageListener callback for streams registered through AddListener; it re-raises the
		/// message tagged with this connection's Name.
		/// </summary>
		public void newMessage(Message message) {
			if (OnMessage != null)
				OnMessage(Name, message);
		}

		/// <summary>
		/// Disposes each live stream, drops the reference and resets only that role's phase and
		/// error; roles that were already null keep their fields.
		/// </summary>
		public void Dispose()
		{
			if (fQuoteStream != null)
			{
				fQuoteStream.Dispose();
				fQuoteStream = null;
				fpQ = DISCONNECTED;
				fQLastError = DISCONNECTED;
			}
			if (fOrderStream != null)
			{
				fOrderStream.Dispose();
				fOrderStream = null;
				fpT = DISCONNECTED;
				fTLastError = DISCONNECTED;
			}
			if (fHistoryStream != null)
			{
				fHistoryStream.Dispose();
				fHistoryStream = null;
				fpH = DISCONNECTED;
				fHLastError = DISCONNECTED;
			}
		}
	}
}
