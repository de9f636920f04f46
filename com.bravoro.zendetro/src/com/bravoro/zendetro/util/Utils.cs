using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Xml;
using System.Text;

using com.bravoro.zendetro.cache;
using System.Threading;
using System.Runtime.InteropServices;
using com.bravoro.zendetro.client.builtin;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.cash.indicators;
using System.Xml.Serialization;
using System.Globalization;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// Class <c>Utils</c> contains variety of helper methods.
    /// </summary>
    public class Utils
	{
		/// <summary>
		/// The parameter to substitute the path to the program's folder.
		/// </summary>
        public const string PATH_PROGRAM_FOLDER = "[%PROGRAM%]";
		/// <summary>
		/// The parameter to substitute the path to the application data folder.
		/// </summary>
        public const string PATH_APPLICATION_DATA = "[%APP_DATA%]";
		/// <summary>
		/// The delimiter of the local/remote portions of the panel name.
		/// </summary>
        public const string ROUTE_SEPARATOR = ":";

		/// <summary>
		/// Specifies quote stream as boolean and. This mode specifies whether the server supports streaming of quotes.
		/// </summary>
        public const int MODE_QUOTESTREAM = 1;
		/// <summary>
		/// Specifies trading as boolean and. This mode specifies whether the server supports streaming of orders, positions and balance.
		/// </summary>
        public const int MODE_TRADESTREAM = 2;
		/// <summary>
		/// Specifies history stream as boolean and. This mode specifies whether the server supports streaming of historical data.
		/// </summary>
        public const int MODE_HISTORYSTREAM = 4;
		/// <summary>
		/// Specifies news stream as boolean and. This mode specifies whether the server supports streaming of news.
		/// </summary>
        public const int MODE_NEWSTREAM = 8;
		/// <summary>
		/// Specifies single server mode. Or-ing MODE_QUOTESTREAM, MODE_TRADESTREAM and MODE_HISTORYSTREAM.
		/// </summary>
        public const int MODE_SINGLE_SERVER =
			MODE_QUOTESTREAM |
			MODE_TRADESTREAM |
			MODE_HISTORYSTREAM;
		/// <summary>
		/// An id to the alert panel.
		/// </summary>
        public const string NAME_ALERT_PANEL = "ALLERTPANEL";
		/// <summary>
		/// An id to the auto broker panel.
		/// </summary>
        public const string NAME_AUTOBROKER_PANEL = "AUTOBROKERPANEL";
		/// <summary>
		/// An id to the chart panel.
		/// </summary>
        public const string NAME_CHART_PANEL = "CHARTPANEL";
		/// <summary>
		/// An id to the events panel.
		/// </summary>
        public const string NAME_EVENTS_PANEL = "EVENTSPANEL";
		/// <summary>
		/// An id to the informer panel.
		/// </summary>
        public const string NAME_INFORMER_PANEL = "INFORMERPANEL";
		/// <summary>
		/// An id to the quotes panel.
		/// </summary>
        public const string NAME_QUOTES_PANEL = "QUOTESPANEL";
		/// <summary>
		/// An id to the level2 panel.
		/// </summary>
        public const string NAME_LEVEL2_PANEL = "LEVEL2PANEL";
		/// <summary>
		/// An id to the instruments panel.
		/// </summary>
        public const string NAME_INSTRUMENT_PANEL = "INSTRUMENTPANEL";
		/// <summary>
		/// An id to the messages panel.
		/// </summary>
        public const string NAME_MESSAGES_PANEL = "MESSAGESPANEL";
		/// <summary>
		/// An id to the news panel.
		/// </summary>
        public const string NAME_NEWS_PANEL = "NEWSPANEL";
		/// <summary>
		/// An id to the orders panel.
		/// </summary>
		public const string NAME_ORDERS_PANEL = "ORDERSPANEL";
		/// <summary>
		/// An id to the positions panel.
		/// </summary>
        public const string NAME_POSITIONS_PANEL = "POSITIONSPANEL";
		/// <summary>
		/// An id to the requests panel.
		/// </summary>
        public const string NAME_REQUESTS_PANEL = "REQUESTSPANEL";
		/// <summary>
		/// An id to the accounts panel.
		/// </summary>
        public const string NAME_ACCOUNTS_PANEL = "ACCOUNTSPANEL";
		/// <summary>
		/// An id to the users panel.
		/// </summary>
        public const string NAME_USERS_PANEL = "USERSPANEL";
		/// <summary>
		/// An id to the general info panel.
		/// </summary>
		public const string NAME_GENINFO_PANEL = "GENINFOPANEL";
		/// <summary>
		/// An id to the exposition panel.
		/// </summary>
		public const string NAME_EXPOSITION_PANEL = "EXPOSITIONPANEL";
		/// <summary>
		/// An id to the balance panel.
		/// </summary>
		public const string NAME_BALANCE_PANEL = "BALANCEPANEL";
		/// <summary>
		/// An id to the trades panel.
		/// </summary>
		public const string NAME_TRADES_PANEL = "TRADESPANEL";
		/// <summary>
		/// An id to the details panel.
		/// </summary>
		public const string NAME_DETAILS_PANEL = "DETAILSPANEL";
		/// <summary>
		/// An id to the options panel.
		/// </summary>
        public const string NAME_OPTIONS_PANEL = "OPTIONSPANEL";
		/// <summary>
		/// An id to the web browser panel.
		/// </summary>
        public const string NAME_BROWSER_PANEL = "BROWSERPANEL";
		/// <summary>
		/// An id to the FXboard panel.
		/// </summary>
		public const string NAME_FXBOARD_PANEL = "FXBOARDPANEL";
		/// <summary>
		/// An id to the basket panel.
		/// </summary>
		public const string NAME_BASKET_PANEL = "BASKETPANEL";
		/// <summary>
		/// An id to the e-mail log panel.
		/// </summary>
		public const string NAME_EMAILLOG_PANEL = "EMAILLOGPANEL";
		/// <summary>
		/// An id to the Main panel.
		/// </summary>
        public const string NAME_BASE_PANEL = "MAIN";

		/// <summary>
		/// An id to the strategy panel.
		/// </summary>
        public const string NAME_STRATEG_PANEL = "STRATEGPANEL";

		/// <summary>
		/// An id to the indicator panel.
		/// </summary>
        public const string NAME_INDICATOR_PANEL = "INDICATORPANEL";

		/// <summary>
		/// An id to the script explorer panel.
		/// </summary>
        public const string NAME_SCRIPT_EXPLORER = "SCRIPTEXPLORER";

		/// <summary>
		/// An id to the user explorer panel.
		/// </summary>
        public const string NAME_USER_EXPLORER = "USEREXPLORER";

		/// <summary>
		/// An id to the instrument explorer panel.
		/// </summary>
        public const string NAME_INSTRUMENT_EXPLORER = "INSTRUMENTEXPLORER";
		/// <summary>
		/// An id to the orderComposit panel.
		/// </summary>
        public const string NAME_ORDERCOMPOSIT_PANEL = "NAME_ORDERCOMPOSIT_PANEL";
		/// <summary>
		/// An id to the orderHistory panel.
		/// </summary>
        public const string NAME_ORDERHISTORY_PANEL = "NAME_ORDERHISTORY_PANEL";

		//strategy builder panels
		/// <summary>
		/// An id to the builder find panel.
		/// </summary>
		public const string NAME_BUILDER_FIND_PANEL = "BUILDERFINDPANEL";
		/// <summary>
		/// An id to the builder output panel.
		/// </summary>
		public const string NAME_BUILDER_OUTPUT_PANEL = "BUILDEROUTPUTPANEL";
		/// <summary>
		/// An id to the builder watch panel.
		/// </summary>
		public const string NAME_BUILDER_WATCH_PANEL = "BUILDERWATCHPANEL";
		/// <summary>
		/// An id to the builder alert panel.
		/// </summary>
		public const string NAME_BUILDER_ALERT_PANEL = "BUILDERALERTPANEL";
		/// <summary>
		/// An id to the builder editors panel.
		/// </summary>
		public const string NAME_BUILDER_EDITORS_PANEL = "BUILDEREDITORSPANEL";
		/// <summary>
		/// An id to the builder tester panel.
		/// </summary>
		public const string NAME_BUILDER_TESTER_PANEL = "BUILDERTESTERPANEL";
		/// <summary>
		/// An id to the builder explorer panel.
		/// </summary>
		public const string NAME_BUILDER_EXPLORER_PANEL = "BUILDEREXPLORERPANEL";
		/// <summary>
		/// An id to the builder function lookup panel.
		/// </summary>
		public const string NAME_BUILDER_FUNCTIONLOOKUP_PANEL = "BUILDERFUNCTIONLOOKUPPANEL";
		/// <summary>
		/// An id to the builder results panel.
		/// </summary>
		public const string NAME_BUILDER_STRATEGYRESULTS_PANEL = "BUILDERSTRATEGYRESULTSPANEL";
		/// <summary>
		/// An id to the builder find results panel.
		/// </summary>
		public const string NAME_BUILDER_FINDRESULTS_PANEL = "BUILDERFINDRESULTSPANEL";
		/// <summary>
		/// An id to the exporter console.
		/// </summary>
		public const string NAME_EXPORTER_PANEL = "EXPORTERPANEL";

		private static string _defaultLots = "1";
		/// <summary>
		/// The default lots value.
		/// </summary>
		public static string defaultLots 
		{
			get 
			{
				return _defaultLots;
			}
			set 
			{
				_defaultLots = value;
			}
		}
		/// <summary>
		/// The open both call option order flag.
		/// </summary>
		public static bool OpenBothOptions = false;
		/// <summary>
		/// The news text should be visible if <c>true</c>, no news text otherwise.
		/// </summary>
		public static bool ShowNewsContent = false;
		/// <summary>
		/// The linking enabled flag. If <c>true</c> links should be enabled, disabled otherwise.
		/// </summary>
        public static bool useLinking = true;
		/// <summary>
		/// The expert mode enabled. If <c>true</c> the expert mode is on, off otherwise.
		/// </summary>
        public static bool expertMode = true;

		/// <summary>
		/// The show level as balance. If <c>true</c> all evels should be shown as balances, otherwise use it as is.
		/// </summary>
		public static bool showLevelsAsBalance = true;

		/// <summary>
		/// The linking enabled flag. If <c>true</c> links should be enabled, disabled otherwise.
		/// </summary>
        public static bool __useBindOE = false;

		/// <summary>
		/// The details linking enabled flag. If <c>true</c> links should be enabled, disabled otherwise.
		/// </summary>
        public static bool useBindDetails = false;

		/// <summary>
		/// The switch between using of margin or total balance in order entry. If <c>true</c> uses full margin, only total balance otherwise.
		/// </summary>
		public static bool showFullMarginInOE = true;

		/// <summary>
		/// The linking enabled flag. If <c>true</c> links should be enabled, disabled otherwise.
		/// </summary>
        public static bool useBindOE
		{
			get
			{
				return __useBindOE;
			}
			set
			{
				__useBindOE = value;
			}
		}

		/// <summary>
		/// A table of the server properties configured on the server side.
		/// </summary>
		private static Hashtable serverPropertiesTable = new Hashtable();
		/// <summary>
		/// A table of the server properties to access.
		/// </summary>
        public static Hashtable _serverProperties
		{
			get
			{
				return serverPropertiesTable;
			}
		}

		/// <summary>
		/// The show confirms flag. Show the order confirmation messages if <c>true</c>, silent order confirmation otherwise. Deprecating.
		/// </summary>
        public static bool showConfirms = false;
		/// <summary>
		/// The confirm order creation flag. Show confirmation prompt for order creation if <c>true</c> they should are enabled, disabled otherwise.
		/// </summary>
        public static bool confirmOrderCreate = true;
		/// <summary>
		/// The confirm order cancellation flag. Show confirmation prompt for order cancellation if <c>true</c> they should are enabled, disabled otherwise.
		/// </summary>
		public static bool confirmOrderCancel = true;
		/// <summary>
		/// The confirm order modification flag. Show confirmation prompt for order changes if <c>true</c> they should are enabled, disabled otherwise.
		/// </summary>
		public static bool confirmOrderChange = true;
		/// <summary>
		/// The confirm close position flag. Show confirmation prompt for position closings if <c>true</c> they should are enabled, disabled otherwise.
		/// </summary>
		public static bool confirmClosePosition = true;
		/// <summary>
		/// The warn orders flag. Warn if there are pending orders when shutting down if <c>true</c> the warning is on, off otherwise.
		/// </summary>
		public static bool warnOrdersOnExit = false;
		/// <summary>
		/// The warn positions flag. Warn if there are pending positions when shutting down if <c>true</c> the warning is on, off otherwise.
		/// </summary>
		public static bool warnPositionsOnExit = false;

		//Functionality settings
		/// <summary>
		/// The default order type of the OE.
		/// </summary>
		public static String defOrderType = "Market";
		/// <summary>
		/// The default expiration type of the OE.
		/// </summary>
		public static String defExpiration = "Day";
		/// <summary>
		/// The default route of the OE.
		/// </summary>
        public static String defPlacementRoute = "DEFAULT";
		/// <summary>
		/// The default account to be used on the OE without placement route dependence.
		/// </summary>
		public static String defAccount = "";
		/// <summary>
		/// The default route of the position details details panel.
		/// </summary>
        public static String defClosingRoute = "DEFAULT";

		/// <summary>
		/// The chart should ber reloaded if <c>true</c>, reuesed as is otherwise. Deprecating.
		/// </summary>
        public static bool reloadCharts = true;		
		/// <summary>
		/// The show commissions at the order confirmation prompt flag. Show order commissions in the prompt for order confirmation/modification/closing aothorization if <c>true</c> the commission should be shown, hid otherwise.
		/// </summary>
        public static bool showCommissionsOE = false;
		/// <summary>
		/// The level 2 should ber visible if <c>true</c> level 2 shoul be shown, hid otherwise.
		/// </summary>
        public static bool showLevel2OE = true;
		/// <summary>
		/// The custom history equalizer flag.
		/// </summary>
        private static bool customHistoryEqualized = false;
		/// <summary>
		/// Gets or sets whether the custom history equalizer is used.
		/// </summary>
		public static bool CustormHistoryEqulized
		{
			get
			{
				return customHistoryEqualized;
			}
			set
			{
				customHistoryEqualized = value;
			}
		}

		/// <summary>
		/// The number format used by <see cref="formatExchange(decimal)" />.
		/// </summary>
		static NumberFormatInfo exchangeFormat;

		static Utils()
		{
			InitFormats();
		}

		/// <summary>
		/// Formats the number with "." as decimal separator, 5 decimal places and no grouping.
		/// </summary>
		/// <param name="f">The value to format</param>
		/// <returns>formatted string</returns>
		public static string formatExchange(decimal f)
		{
			// The value goes through float before formatting, so only about 7 significant digits
			// survive. The "N" format then shows 5 decimals with "." and no grouping.
			return
				new decimal((float)f).ToString("N", exchangeFormat);
		}
		/// <summary>
		/// Formats the number with "." as decimal separator, 5 decimal places and no grouping.
		/// </summary>
		/// <param name="f">The value to format</param>
		/// <returns>formatted string</returns>
		public static string formatExchange(float f)
		{
			return formatExchange((decimal)f);
		}

		/// <summary>
		/// Creates a new decimal format object with grouping enabled.
		/// </summary>
		public static DecimalFormat DecimalFormat
		{
			get
			{
				DecimalFormat format = new DecimalFormat();
				format.GroupingUsed = true;
				return format;
			}
		}

		/// <summary>
		/// The default currency format global object.
		/// </summary>
		static DecimalFormat moneyFormat;

		/// <summary>
		/// A static decimal format object with two fraction digits and no grouping.
		/// </summary>
		public static DecimalFormat MoneyFormat
		{
			get
			{
				return moneyFormat;
			}
		}

		/// <summary>
		/// Initializes both formatting instances
		/// </summary>
		private static void InitFormats()
		{
			// Two fixed decimals and no grouping, for money amounts.
			moneyFormat = new DecimalFormat();
			moneyFormat.setMaximumFractionDigits(2);
			moneyFormat.setMinimumFractionDigits(2);
			moneyFormat.GroupingUsed = false;

			// Only the separator, digit count and grouping are set here; all other fields keep the
			// invariant defaults of a new NumberFormatInfo.
			exchangeFormat = new NumberFormatInfo();
			exchangeFormat.NumberDecimalSeparator = ".";
			exchangeFormat.NumberDecimalDigits = 5;
			exchangeFormat.NumberGroupSeparator = "";
		}

		/// <summary>
		/// Substitutes the program and application data folders in the path with special strings.
		/// </summary>
		/// <param name="path">
		/// The path given.
		/// </param>
		/// <returns>
		/// A normalized string with eventually substituted special names.
		/// </returns>
		public static string SetPathParameter(string path)
		{
			if (path == null)
			{
				return path;
			}

			// The program folder is replaced first. If it lies inside the application-data folder,
			// its parameter wins, and GetPathParameter restores it first too.
			string sProg = EntryAssembly.Location;
			sProg = Path.GetDirectoryName(sProg);
			// Replace is case-sensitive, so a path whose folder differs only in case is left
			// unchanged.
			path = path.Replace(sProg, Utils.PATH_PROGRAM_FOLDER);

			sProg = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = path.Replace(sProg, Utils.PATH_APPLICATION_DATA);

			return path;
		}

		/// <summary>
		/// Replaces the special strings in the path with the real folders.
		/// </summary>
		/// <param name="path">
		/// The normalized path eventially containg special string values.
		/// </param>
		/// <returns>
		/// Expanded path string with expanded valume of special names.
		/// </returns>
        public static string GetPathParameter(string path)
		{
			if (path == null)
			{
				// Unlike SetPathParameter, null becomes an empty string here.
				return "";
			}

			string sProg = EntryAssembly.Location;
			sProg = Path.GetDirectoryName(sProg);
			path = path.Replace(Utils.PATH_PROGRAM_FOLDER, sProg);

			sProg = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = path.Replace(Utils.PATH_APPLICATION_DATA, sProg);

			return path;
		}

		/// <summary>
		/// Reflection property reader helper provider.
		/// Gets the reflected property quesed by name
		/// </summary>
		/// <param name="o">entity object to read property from</param>
		/// <param name="name">name of property to get</param>
		/// <returns>property object</returns>
		public static object GetProperty(object o, string name)
		{
			// The name is resolved at run time. An unknown name throws MissingMethodException, and
			// a null object throws before the lookup.
			return o.GetType().InvokeMember(name, BindingFlags.GetProperty, null, o, null);
		}

		/// <summary>
		/// Reflection property writing helper provider.
		/// Sets the reflected property quesed by name
		/// </summary>
		/// <param name="o">entity object to write property to</param>
		/// <param name="name">name of property to get</param>
		/// <param name="value">value of property to set</param>
		public static void SetProperty(object o, string name, object value)
		{
			o.GetType().InvokeMember(name, BindingFlags.SetProperty, null, o, new object[] { value });
		}

		/// <summary>
		/// Reflection indexed property reader helper provider.
		/// Gets the reflected property quesed by name
		/// </summary>
		/// <param name="o">indexed entity object to read property from</param>
		/// <param name="name">name of property to get</param>
		/// <param name="index">index of property to get</param>
		/// <returns>property object</returns>
		public static object GetIndexedProperty(object o, string name, params object[] index)
		{
			return o.GetType().InvokeMember(name, BindingFlags.GetProperty, null, o, index);
		}

		/// <summary>
		/// Reflection indexed property writing helper provider. Sets the reflected property quesed by name
		/// </summary>
		public static void SetIndexedProperty(object o, string name, object index, object value)
		{
			o.GetType().InvokeMember(name, BindingFlags.SetProperty, null, o, new object[] { index, value });
		}

		/// <summary>
		/// Reflection static code invoker helper provider.
		/// Invovkes static method by its name, which is given.
		/// </summary>
		/// <param name="t">class to  metod in</param>
		/// <param name="name">name of method to invoke</param>
		/// <param name="args">parametesr of method to intput</param>
		/// <returns>return method invokation result</returns>
		public static object InvokeStaticMethod(Type t, string name, params object[] args)
		{
			// t is passed as the target, but static members ignore the target.
			return t.InvokeMember(name, BindingFlags.InvokeMethod, null, t, args);
		}

		/// <summary>
		/// Reflection static code invoker helper provider.
		/// Invokes static method by its name. Skipps result.
		/// </summary>
		/// <param name="t">class to  code in</param>
		/// <param name="name">name of method to invoke</param>
		/// <param name="args">parameters of method to input</param>
		public static void InvokeStaticVoidMethod(Type t, string name, params object[] args)
		{
			t.InvokeMember(name, BindingFlags.InvokeMethod, null, t, args);
		}

		/// <summary>
		/// Reflection code invoker helper provider.
		/// Invokes method by its name. Accepts parameters and gets result.
		/// </summary>
		/// <param name="o">the object to get the method in</param>
		/// <param name="name">name of method to invoke</param>
		/// <param name="args">parameters of method to input</param>
		/// <returns>return general type result as method result</returns>
		public static object InvokeMethod(object o, string name, params object[] args)
		{
			return o.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, o, args);
		}

		/// <summary>
		/// Reflection code invoker helper provider.
		/// Invokes method by its name. Accepts parameters with no result.
		/// </summary>
		/// <param name="o">the object to invoke the method in</param>
		/// <param name="name">name of the method to invoke</param>
		/// <param name="args">parameters of method to input</param>
		public static void InvokeVoidMethod(object o, string name, params object[] args)
		{
			// A null target is silently skipped here, unlike InvokeMethod, which throws.
			if (o != null)
			{
				o.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, o, args);
			}
		}

		/// <summary>
		/// The static document used to create XML nodes.
		/// </summary>
		private static XmlDocument xmlDocument = new XmlDocument();

		/// <summary>
		/// Create a new XML element and give it the name given.
		/// </summary>
		/// <param name="name">XmlElement name</param>
		/// <returns> XmlElement </returns>
		public static XmlElement GetXmlElement(string name)
		{
			return xmlDocument.CreateElement(name);
		}

		/// <summary>
		/// Creates a new XmlElement with the given name and value and retruns it.
		/// </summary>
		/// <param name="name">XmlNode name</param>
		/// <param name="value">The innertext for the XmlNode</param>
		/// <returns> XmlElement With given name and value</returns>
		public static XmlElement GetXmlElement(string name, object value)
		{
			XmlElement tmpElement;
			tmpElement = xmlDocument.CreateElement(name);
			// A null value throws on ToString.
			tmpElement.InnerText = value.ToString();
			return tmpElement;
		}

		/// <summary>
		/// Creates a new XmlAttribute with the given name and value
		/// </summary>
		/// <param name="name">XmlAttribute name</param>
		/// <param name="value">XmlAttribute value</param>
		/// <returns> XmlAttribute With given name and value</returns>
		public static XmlAttribute GetXmlAttribute(string name, object value)
		{
			XmlAttribute tmpAttribute = xmlDocument.CreateAttribute(name);
			tmpAttribute.Value = value.ToString();
			return tmpAttribute;
		}

		/// <summary>
		/// Copies all the nodes from the original document to mine. Deep Copy
		/// </summary>
		/// <param name="XmlNode">The node to be copied into the static document</param>
		/// <returns> Static XmlNode</returns>
		public static XmlNode ImportXmlNode(XmlNode xmlNode)
		{
			return ImportXmlNode(xmlNode, true);
		}

		/// <summary>
		/// Copies all the nodes from the original document to mine.
		/// </summary>
		/// <param name="XmlNode">The node to be copied into the static document</param>
		/// <param name="bool">True or false Returning a full document or not.</param>
		/// <returns> Static XmlNode</returns>
		public static XmlNode ImportXmlNode(XmlNode xmlNode, bool deep)
		{
			return xmlDocument.ImportNode(xmlNode, deep);
		}

		/// <summary>
		/// Converts a string into a GUID equivienent used for encryption services.
		/// </summary>
		/// <param name="password">The string to be converted</param>
		/// <returns> System.Guid guid</returns>
		public static Guid GetGuid(string password)
		{
			// The GUID is always 16 bytes. The password's characters are repeated cyclically to
			// fill them, and each character is cut to its low byte. An empty password throws on
			// password[0].
			byte[] arr = new byte[16];
			int i = 0;
			for (int j = 0; j < arr.Length; j++)
			{
				arr[j] = (byte)password[i];
				i = ((i < (password.Length - 1)) ? (i + 1) : (0));
			}
			// The first 8 bytes become the int and two shorts in machine byte order, and the last
			// 8 bytes are used as they are.
			Guid guid = new Guid(BitConverter.ToInt32(arr, 0), BitConverter.ToInt16(arr, 4), BitConverter.ToInt16(arr, 6), arr[8], arr[9], arr[10], arr[11], arr[12], arr[13], arr[14], arr[15]);
			return guid;
		}

		/// <summary>
		/// Convert a hex char into a byte value
		/// </summary>
		/// <param name="hexDig">The char to convert into a byte value</param>
		/// <returns> byte value equal to the hex char</returns>
		public static byte GetHexDigit(char hexDig)
		{
			switch (hexDig)
			{
				case '0':
					return 0;
				case '1':
					return 1;
				case '2':
					return 2;
				case '3':
					return 3;
				case '4':
					return 4;
				case '5':
					return 5;
				case '6':
					return 6;
				case '7':
					return 7;
				case '8':
					return 8;
				case '9':
					return 9;

				case 'A':
				case 'a':
					return 10;
				case 'B':
				case 'b':
					return 11;
				case 'C':
				case 'c':
					return 12;
				case 'D':
				case 'd':
					return 13;
				case 'E':
				case 'e':
					return 14;
				case 'F':
				case 'f':
					return 15;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Converts a string into an encrypted hex string using the MD5 encryption provider.
		/// </summary>
		/// <param name="toSave">The string to encrypt</param>
		/// <returns> Encrypted string</returns>
		public static string EncryptString(string toSave)
		{
			MD5EncryptionProvider md5EncryptionProvider = new MD5EncryptionProvider();
			// Encoding.ASCII replaces characters above 127 with '?', so non-ASCII text does not
			// survive a round trip.
			byte[] strIn = md5EncryptionProvider.Encrypt(Encoding.ASCII.GetBytes(toSave));
			string strOut = "";
			for (int i = 0; i < strIn.Length; i++)
			{
				// Each byte is padded to two lowercase hex digits, so the output length is twice
				// the byte count. DecryptString relies on this when it reads pairs.
				strOut += (strIn[i] < 16) ? "0" + strIn[i].ToString("x") : strIn[i].ToString("x");

			}
			return strOut;
		}

		/// <summary>
		/// Decrypts a hex string encrypted by <see cref="EncryptString" />.
		/// </summary>
		/// <param name="fromSaved">The encrypted string</param>
		/// <returns> Decrypted string of type Ascii</returns>
		public static string DecryptString(string fromSaved)
		{
			MD5EncryptionProvider md5EncryptionProvider = new MD5EncryptionProvider();
			string strOut = "";
			string strIn = fromSaved;
			// The input must have an even length; the pairs are read at i and i + 1. Characters
			// that are not hex digits read as 0 in GetHexDigit.
			byte[] tmp = new byte[strIn.Length / 2];
			int j = 0;
			for (int i = 0; i < strIn.Length; i += 2)
			{
				tmp[j++] = (byte)((16 * GetHexDigit(strIn[i])) + GetHexDigit(strIn[i + 1]));
			}
			strOut = Encoding.ASCII.GetString(md5EncryptionProvider.Decrypt(tmp));
			return strOut;
		}

		/// <summary>
		/// Converts a 8 byte segment into double
		/// </summary>
		/// <param name="pBase">pointer to the byte array of data</param>
		/// <param name="offset">the offset to the start of the data</param>
		/// <returns> The converted double</returns>
        public unsafe static double DoubleFromPointer(byte* pBase, int offset)
		{
			// Bytes are copied out of the unmanaged buffer in order, and BitConverter reads them
			// in machine byte order. The caller must ensure offset + 8 bytes are readable.
			byte[] b = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				b[i] = (byte)pBase[offset + i];
			}
			return BitConverter.ToDouble(b, 0);
		}

		/// <summary>
		/// Converts a double to a an 8 byte array in the pointer passed in
		/// </summary>
		/// <param name="what">The double</param>
		/// <param name="pBase">The pointer to the start of the 8 byte location to store the array</param>
		/// <param name="offset">The offset to position in the byte array</param>
        public unsafe static void DoubleToPointer(double what, byte* pBase, int offset)
		{
			// Writes exactly the 8 bytes BitConverter returns. The caller owns the buffer and must
			// ensure they fit.
			byte[] b = BitConverter.GetBytes(what);
			for (int i = 0; i < b.Length; i++)
			{
				pBase[offset + i] = b[i];
			}
		}

		/// <summary>
		/// Converts a 4 byte segment into int
		/// </summary>
		/// <param name="pBase">pointer to the byte array of data</param>
		/// <param name="offset">the offset to the start of the data</param>
		/// <returns> The converted int</returns>
        public unsafe static int IntFromPointer(byte* pBase, int offset)
		{
			byte[] b = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				b[i] = (byte)pBase[offset + i];
			}
			return BitConverter.ToInt32(b, 0);
		}

		/// <summary>
		/// Converts a int to a an 4 byte array in the pointer passed in
		/// </summary>
		/// <param name="what">The int</param>
		/// <param name="pBase">The pointer to the start of the 4 byte location to store the array</param>
		/// <param name="offset">The offset to position in the byte array</param>
        public unsafe static void IntToPointer(int what, byte* pBase, int offset)
		{
			byte[] b = BitConverter.GetBytes(what);
			for (int i = 0; i < b.Length; i++)
			{
				pBase[offset + i] = b[i];
			}
		}

		/// <summary>
		/// Converts a 4 byte segment into float
		/// </summary>
		/// <param name="pBase">pointer to the byte array of data</param>
		/// <param name="offset">the offset to the start of the data</param>
		/// <returns> The converted float</returns>
        public unsafe static float FloatFromPointer(byte* pBase, int offset)
		{
			byte[] b = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				b[i] = (byte)pBase[offset + i];
			}
			return BitConverter.ToSingle(b, 0);
		}

		/// <summary>
		/// Converts a float to a an 4 byte array in the pointer passed in
		/// </summary>
		/// <param name="what">The float</param>
		/// <param name="pBase">The pointer to the start of the 4 byte location to store the array</param>
		/// <param name="offset">The offset to position in the byte array</param>
        public unsafe static void FloatToPointer(float what, byte* pBase, int offset)
		{
			byte[] b = BitConverter.GetBytes(what);
			for (int i = 0; i < b.Length; i++)
			{
				pBase[offset + i] = b[i];
			}
		}

		/// <summary>
		/// Converts a 8 byte segment into long
		/// </summary>
		/// <param name="pBase">pointer to the byte array of data</param>
		/// <param name="offset">the offset to the start of the data</param>
		/// <returns> The converted long</returns>
        public unsafe static long LongFromPointer(byte* pBase, int offset)
		{
			byte[] b = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				b[i] = (byte)pBase[offset + i];
			}
			return BitConverter.ToInt64(b, 0);
		}

		/// <summary>
		/// Converts a long to a an 8 byte array in the pointer passed in
		/// </summary>
		/// <param name="what">The long</param>
		/// <param name="pBase">The pointer to the start of the 8 byte location to store the array</param>
		/// <param name="offset">The offset to position in the byte array</param>
        public unsafe static void LongToPointer(Int64 what, byte* pBase, int offset)
		{
			byte[] b = BitConverter.GetBytes(what);
			for (int i = 0; i < b.Length; i++)
			{
				pBase[offset + i] = b[i];
			}
		}

		/// <summary>
		/// Converts a string of specified length from a byte pointer to a string
		/// </summary>
		/// <param name="pByte">pointer to the array to convert from</param>
		/// <param name="offset">offset to start at</param>
		/// <param name="length">length to convert</param>
		/// <returns> The converted string</returns>
        public unsafe static string StringFromPointer(byte* pByte, int offset, int length)
		{
			string ret = "";
			if (length > 0)
			{
				// Stops at length characters or at the first zero byte, whichever comes first.
				// Each byte becomes one char.
				for (int i = 0; (i < length) && (pByte[offset] != 0); i++)
				{
					ret += (char)pByte[offset++];
				}
			}
			else
			{
				for (int i = 0; (i < length) && (pByte[offset] != 0); i++)
				{
					ret += (char)pByte[offset++];
				}
			}
			return ret;
		}

		/// <summary>
		/// Converts a string to a pointer in an array of bytes
		/// </summary>
		/// <param name="tString">string to convert</param>
		/// <param name="pByte">pointer to the array of data to convert to</param>
		/// <param name="offset">offset to start at in the array</param>
		/// <param name="length">length the string should be when added</param>
        public unsafe static void StringToPointer(string tString, byte* pByte, int offset, int length)
		{
			// With a positive length the field is written at exactly that size: a longer string is
			// cut off and a shorter one is padded with zero bytes. Otherwise the whole string is
			// written with no terminator.
			if (length > 0)
			{
				for (int i = 0; i < length; i++)
				{
					pByte[offset++] = (i < tString.Length) ? (byte)tString[i] : (byte)0;
				}
			}
			else
			{

				for (int i = 0; i < tString.Length; i++)
				{
					pByte[offset++] = (byte)tString[i];
				}
			}
		}

		/// <summary>
		/// Converts a int to a byte array
		/// </summary>
		/// <param name="array">array to place the result in</param>
		/// <param name="offest">offset to start at</param>
		/// <param name="value">value to convert</param>
		/// <returns> new offset of next free position</returns>
        public unsafe static int IntToByteArray(byte[] array, int offset, int value)
		{
			int tInt = value;
			// The int's bytes are copied in machine byte order. IntFromByteArray reverses this on
			// the same machine.
			int* pInt = (int*)&tInt;
			for (int i = 0; i < 4; i++)
			{
				array[offset++] = ((byte*)pInt)[i];
			}
			// Returns the position after the 4 bytes written, so calls can be chained to build a
			// record.
			return offset;
		}

		/// <summary>
		/// Converts a int from a byte array
		/// </summary>
		/// <param name="array">byte array to read from</param>
		/// <param name="offest">int id of opffset to start at. int as it will pass this byref </param>
		/// <returns> int value at that location </returns>
        public unsafe static int IntFromByteArray(byte[] array, ref int offset)
		{
			// offset is passed by ref and moves past the 4 bytes read.
			int tInt = 0;
			int* pInt = (int*)&tInt;
			for (int i = 0; i < 4; i++)
			{
				((byte*)pInt)[i] = array[offset++];
			}
			return tInt;
		}

		/// <summary>
		/// Converts a float to a byte array
		/// </summary>
		/// <param name="array">array to place the result in</param>
		/// <param name="offest">offset to start at</param>
		/// <param name="value">value to convert</param>
		/// <returns> new offset of next free position</returns>
        public unsafe static int FloatToByteArray(byte[] array, int offset, float value)
		{
			float tFloat = value;
			float* pFloat = (float*)&tFloat;
			for (int i = 0; i < 4; i++)
			{
				array[offset++] = ((byte*)pFloat)[i];
			}
			return offset;
		}

		/// <summary>
		/// Converts a float from a byte array
		/// </summary>
		/// <param name="array">byte array to read from</param>
		/// <param name="offest">int id of opffset to start at. int as it will pass this byref </param>
		/// <returns> float value at that location </returns>
        public unsafe static float FloatFromByteArray(byte[] array, ref int offset)
		{
			float tFloat = 0;
			float* pFloat = (float*)&tFloat;
			for (int i = 0; i < 4; i++)
			{
				((byte*)pFloat)[i] = array[offset++];
			}
			return tFloat;
		}

		/// <summary>
		/// Converts a string to a byte array
		/// </summary>
		/// <param name="array">array to place the result in</param>
		/// <param name="offest">offset to start at</param>
		/// <param name="value">value to convert</param>
		/// <returns> new offset of next free position</returns>
		public static int StringToByteArray(byte[] array, int offset, string value)
		{
			int len = value.Length;
			// The length is written as one byte, so only strings of up to 255 characters
			// round-trip through StringFromByteArray. Each character is also cut to its low byte.
			array[offset++] = (byte)len;
			for (int j = 0; j < len; j++)
			{
				array[offset++] = (byte)value[j];
			}
			return offset;
		}

		/// <summary>
		/// Converts a string from a byte array
		/// </summary>
		/// <param name="array">byte array to read from</param>
		/// <param name="offest">int id of opffset to start at. int as it will pass this byref </param>
		/// <returns> string value at that location </returns>
		public static string StringFromByteArray(byte[] array, ref int offset)
		{
			string tString = "";
			// Reads the one-byte length prefix written by StringToByteArray, then that many
			// single-byte characters, and leaves offset past the string.
			for (int len = array[offset++], j = 0; j < len; j++)
				tString += (char)array[offset++];
			return tString;
		}

		/// <summary>
		/// Converts a long to a byte array
		/// </summary>
		/// <param name="array">array to place the result in</param>
		/// <param name="offest">offset to start at</param>
		/// <param name="value">value to convert</param>
		/// <returns> new offset of next free position</returns>
        public unsafe static int LongToByteArray(byte[] array, int offset, long value)
		{
			long tLong = value;
			// Same machine-order byte copy as IntToByteArray, over 8 bytes.
			long* pLong = (long*)&tLong;
			for (int i = 0; i < 8; i++)
			{
				array[offset++] = ((byte*)pLong)[i];
			}
			return offset;
		}

		/// <summary>
		/// Converts a long from a byte array
		/// </summary>
		/// <param name="array">byte array to read from</param>
		/// <param name="offest">int id of opffset to start at. int as it will pass this byref </param>
		/// <returns> long value at that location </returns>
        public unsafe static long LongFromByteArray(byte[] array, ref int offset)
		{
			long tLong = 0;
			long* pLong = (long*)&tLong;
			for (int i = 0; i < 8; i++)
			{
				((byte*)pLong)[i] = array[offset++];
			}
			return tLong;
		}

		// The cached entry assembly.
		private static System.Reflection.Assembly entryAssembly;

		/// <summary>
		/// Gets the cached entry assembly.
		/// </summary>
        public static System.Reflection.Assembly EntryAssembly
		{
			get
			{
				if (entryAssembly == null)
				{
					return entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
				}
				return entryAssembly;
			}
		}

		// A static and cached list of all assemblies used.
		private static Dictionary<string, AssemblyName> usedAssemblies;

		public static ArrayList Hotkeys = new ArrayList();
		public static string certificate = "--";
		public static string certificate_verification = "--";

		/// <summary>
		/// A comparator for assemblies. Compares short names by their alphabet.
		/// </summary>
		private static int CompareAssemblyNames(AssemblyName a, AssemblyName b)
		{
			return a.Name.CompareTo(b.Name);
		}

		/// <summary>
		/// Adds the assembly to the used ones if it is not a system one and not added yet.
		/// </summary>
		/// <param name="a">Assembly name to check.</param>
		/// <returns><c>true</c> If the assembly has been added, <c>false</c> otherwise.</returns>
		private static bool AddUserAssembly(AssemblyName a)
		{
			// Assemblies whose names start with System, mscorlib, Microsoft or vshost are
			// excluded, as are .exe code bases and names ending in Vendor. FullName is the key, so
			// the same assembly is never listed twice.
			if (!a.Name.StartsWith("System")
				&& !a.Name.StartsWith("mscorlib")
				&& !a.Name.StartsWith("Microsoft", StringComparison.CurrentCultureIgnoreCase)
				&& !a.Name.StartsWith("vshost")
				&& (a.CodeBase == null || !a.CodeBase.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
				&& !a.Name.EndsWith("Vendor")
				&& !usedAssemblies.ContainsKey(a.FullName)
				)
			{
				usedAssemblies[a.FullName] = a;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads the assemblies.
		/// </summary>
		private static ICollection<AssemblyName> GetUsedAssemblies()
		{
			// The list is built once per process from the assemblies already loaded at the first
			// call. Assemblies loaded later are not added.
			if (usedAssemblies == null)
			{
				System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				usedAssemblies = new Dictionary<string, AssemblyName>();
				foreach (System.Reflection.Assembly assembly in assemblies)
				{
					// References are scanned only for assemblies that were themselves added, so
					// references of system assemblies are never listed.
					if (AddUserAssembly(assembly.GetName()))
					{
						foreach (AssemblyName referenced in assembly.GetReferencedAssemblies())
						{
							AddUserAssembly(referenced);
						}
					}
				}
			}
			return usedAssemblies.Values;
		}

		/// <summary>
		/// Gets the name of the assembly identified with the given string.
		/// </summary>
		/// <param name="shortName">The string identifying the assembly. Exects it to be in a form of "{ProductName} {ProductVersion}"</param>
		/// <returns>the name of the assembly</returns>
		public static string GetAssemblyFullName(string shortName)
		{
			// shortName must contain a space; otherwise name[1] throws. The format matches
			// GetAllAssembliesNames(false): "Name Version".
			string[] name = shortName.Split(' ');
			foreach (AssemblyName assemblyName in GetUsedAssemblies())
			{
				if (assemblyName.Name == name[0] && assemblyName.Version.ToString() == name[1])
				{
					shortName = "Name=" + assemblyName.FullName.Replace("Culture", "\nCulture");
					// The Build number is used as a day count from 0001-01-01, and the year is
					// shifted by 2000. For example, Build 400 gives 0002-02-05, shown as
					// 2002-02-05.
					TimeSpan timeReleasT = new TimeSpan(assemblyName.Version.Build, 0, 0, 0, 0);
					DateTime releasDate = new DateTime(timeReleasT.Ticks);
					DateTime realTimeReleasDate = new DateTime(2000 + releasDate.Year, releasDate.Month, releasDate.Day);
					return shortName + "\nDate of creation: " + realTimeReleasDate.ToShortDateString();
				}
			}

			return shortName;
		}

		/// <summary>
		/// Gets all used assemblies titles.
		/// </summary>
		/// <param name="fullString">Optional parameter to get full string containing assembly parameters when equals true.</param>
		/// <returns>The array of strings containing assemblies fullnames.</returns>
		public static string[] GetAllAssembliesNames(bool fullString)
		{
			string[] allAssembliesName = new string[GetUsedAssemblies().Count];

			int aPureNameCount = 0;

			foreach (AssemblyName assemblyName in GetUsedAssemblies())
			{
				allAssembliesName[aPureNameCount++] = (!fullString)
					? assemblyName.Name + " " + assemblyName.Version
					: assemblyName.Name + ".dll " + assemblyName.Version + " " + Utils.GetBuildDate(assemblyName.Version);
			}

			return allAssembliesName;
		}

		/// <summary>
		/// Returns an array of strings of the main assembly name whithh following fields: name, version, release time
		/// </summary>
		/// <returns></returns>
		public static string[] GetMainAssemblyName()
		{
			AssemblyName assemblyName = EntryAssembly.GetName();
			return new string[]
			{
				 EntryAssembly.ManifestModule.Name,
				 assemblyName.Version.ToString(),
				 GetBuildDate(assemblyName.Version)
			};
		}

		/// <summary>
		/// Get formattedd for display value string about bild date.
		/// </summary>
		/// <param name="vers"></param>
		/// <returns></returns>
		public static string GetBuildDate(Version vers)
		{
			// Same day-count decoding of Build as in GetAssemblyFullName: Build days after
			// 0001-01-01, with 2000 added to the year.
			TimeSpan timeReleasT = new TimeSpan(vers.Build, 0, 0, 0, 0);
			DateTime releasDate = new DateTime(timeReleasT.Ticks);
			DateTime realTimeReleasDate = new DateTime(2000 + releasDate.Year, releasDate.Month, releasDate.Day);
			return realTimeReleasDate.ToShortDateString();
		}

		/// <summary>
		/// Generates the version of the current product.
		/// </summary>
		/// <returns>A human-readable string defining the prodyct's version.</returns>
		public static string curVersion
		{
			get
			{
				try
				{
					Assembly _entryAssembly = EntryAssembly;
					// The version is taken from the assembly containing Utils, not from the entry
					// assembly read just above.
					_entryAssembly = Assembly.GetAssembly(typeof(Utils));
					Version _vers = _entryAssembly.GetName().Version;
					TimeSpan t = new TimeSpan(_vers.Build, 0, 0, 0, 0);
					DateTime d = new DateTime(t.Ticks);
					// This uses 1999 rather than 2000, so the year shown here is one lower than
					// GetBuildDate gives for the same Build.
					DateTime d2 = new DateTime(1999 + d.Year, d.Month, d.Day);
					// Only the month is zero-padded, giving d.MM.yyyy.
					return (d2.Day + "." + (d2.Month < 10 ? "0" + d2.Month : "" + d2.Month) + "." + d2.Year);
				}
				catch (Exception)
				{
					return "Unavailable";
				}
			}
		}

		/// <summary>
		///  Returns the real path to offline files directory from environment.
		/// </summary>
		/// <returns>Actual string with the path to offline cache directory.</returns>
		public static string DefaultAppOfflineDir
		{
			get
			{
				// Yields <AppData>\<defaultDirTrader>\offline\.
				return Utils.GetAppDataDir() + Const.defaultDirTrader + "\\" + "offline" + "\\";
			}
		}

		/// <summary>
		/// Returns the real path to the branding cache directory.
		/// </summary>
		/// <returns>Actual string with the path to branding cache directory.</returns>
		public static string AppBrandingDir
		{
			get
			{
				return Utils.GetAppDataDir() + Const.defaultDirTrader + "\\" + "brandcache" + "\\";
			}
		}

		/// <summary>
		/// Returns the real path to the profile directory.
		/// </summary>
		/// <returns>Actual string with the path to profile directory.</returns>
		public static string AppProfileDir
		{
			get
			{
				return Utils.GetAppDataDir() + Const.defaultDirTrader + "\\";
			}
		}

		/// <summary>
		/// Returns the real path to the branding index file.
		/// </summary>
		/// <returns>Actual string with the path to branding index file.</returns>
		public static string AppBrendingIndexFile
		{
			get
			{
				return AppBrandingDir + "index.dat";
			}
		}

		/// <summary>
		/// Returns the real absolute oath to the application data folder. Current local application data folder of the user will be returned.
		/// </summary>
		/// <returns>the absolute system path to the application's data folder</returns>
        public static string GetAppDataDir()
		{
			try
			{
				string s = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// A trailing backslash is added so callers can append names directly. Any
				// exception gives null, and callers that concatenate then get a path without the
				// base folder.
				if (s != null && s.Length > 0 && s[s.Length - 1] != '\\')
					s += '\\';
				return s;
			}
			catch (System.Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Returns the absolute path to the folder where the application is placed. If it is impossible to define the real path --- <c>null</c> if any th rowable error occurs.
		/// </summary>
		/// <returns>the aside absolute folder path the program is in.</returns>
		public static string GetProgramDir()
		{
			try
			{
				string s = EntryAssembly.Location;
				s = Path.GetDirectoryName(s);
				if (s != null && s.Length > 0 && s[s.Length - 1] != '\\')
					s += '\\';
				return s;
			}
			catch (System.Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Sets the numeric value in the specified float. exceeding constraints will bbe replaced with neares boyundaries.
		/// </summary>
		/// <param name="numeric"><c>Noneryic</c> to set value for</param>
		/// <param name="value">the vhlue to set</param>
		/// <returns><c>true</c>If the value was corrected to allowed one, <c>false otoisweise.</c></returns>
		/// <seealso cref = "Utils.SetNumericValue(NumericUpDown, decimal)" />
		public static bool SetNumericValue(NumericUpDown numeric, float value)
		{
			// The float-to-decimal cast throws OverflowException for values beyond decimal's range
			// and for NaN.
			return SetNumericValue(numeric, (decimal)value);
		}

		/// <summary>
		/// Sets the numeric value in the specified float. exceeding constraints will bbe replaced with neares boyundaries.
		/// </summary>
		/// <param name="numeric"><c>Noneryic</c> to set value for</param>
		/// <param name="dec">the vhlue to set</param>
		/// <returns><c>true</c>If the value was corrected to allowed one, <c>false otoisweise.</c></returns>
		/// <seealso cref = "Utils.SetNumericValue(NumericUpDown, float)" />
		public static bool SetNumericValue(NumericUpDown numeric, decimal dec)
		{
			// Values out of range are clamped, because assigning beyond Minimum or Maximum to
			// NumericUpDown.Value throws. The return value tells the caller the value was changed.
			if (dec > numeric.Maximum)
			{
				numeric.Value = numeric.Maximum;
				return true;
			}
			if (dec < numeric.Minimum)
			{
				numeric.Value = numeric.Minimum;
				return true;
			}

			numeric.Value = dec;

			return false;
		}

		/// <summary>
		/// Generates the confirmation message based on a number of parameters.
		/// </summary>
		/// <returns>the human-readbable  confirmation message</returns>
		public static string getConfirmMessage(int m_lOrdType, int lBuySell, double m_lQty,
			String routeName, String typeName, String tifName, String symbol,
			String limitPrice, String stopPrice, float discPrice,
			DateTime effectiveWap, DateTime expireWap, DateTime activeteTime,
			bool m_bVWAPActivateTimed, bool m_bVWAPExpireTimed,
			int m_lQtyShow, float m_dTrailOffset, bool m_bGuaranteedVWAP, bool m_bTriggerTimed,
			String accounts, string optionComment, int range,
			bool addKeys)
		{

			// The type name is localized here and again below, so a resource key that maps to
			// another key is resolved twice.
			typeName = (String)Resources.getResource(typeName);
			String qtyStr = m_lQty.ToString();
			// When the application hides lots, the quantity is shown rounded to a whole number
			// with grouping.
			if (BaseApplication.App != null && !BaseApplication.App.Settings.ShowLots)
				qtyStr = m_lQty.ToString("N0");
			// Common prefix for every order type: side, quantity, symbol, an optional option
			// comment on its own lines, and time in force. Each branch below appends the price
			// part.
			String confirm = Resources.getResource(Const.getBuySellStr(lBuySell)) + " " +
				qtyStr + " " + symbol + (optionComment != null ? ("\n" + optionComment + "\n") : "") + " " + tifName + " ";
			// The route and account suffixes are empty when their values are null, so they can be
			// appended without checks.
			String confirm2 = (routeName == null) ? "" : (" " + Resources.getResource("on") + " " + routeName);
			String confirm3 = (accounts == null) ? "" : ("\n" + Resources.getResource("for") + " " + accounts);

			typeName = (String)Resources.getResource(typeName);
			if (m_lOrdType == 10030
				|| m_lOrdType == 10057
				|| m_lOrdType == 10056
				|| m_lOrdType == 10050)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " " + typeName + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10032 || m_lOrdType == 10053)
			{
				confirm += Resources.getResource("at") + " " + stopPrice + " " + typeName + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10031
				|| m_lOrdType == 10039
				|| m_lOrdType == 10038
				|| m_lOrdType == 10051)
			{
				// Adds $market$buy or $market$sell to the text; buy is chosen only when lBuySell
				// is 10000. A range of 0 or more adds a "±range pips" part.
				String additionKeys = " $market$" + (lBuySell == 10000 ? "buy" : "sell");
				if (range >= 0)
					additionKeys = additionKeys + "(" + "±" + range + " pips)";
				// The extra keys are dropped for option orders and whenever addKeys is false.
				if (optionComment != null && optionComment.Length > 0 || !addKeys)
					additionKeys = "";
				confirm += Resources.getResource("at") + " " + typeName + additionKeys + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10062)
			{
				confirm += typeName + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10033 || m_lOrdType == 10067)
			{
				confirm += Resources.getResource("at") + " " + Resources.getResource("Stop") + " " + stopPrice + " " + Resources.getResource("Limit") + " " + limitPrice + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10034)
			{
				confirm += Resources.getResource("at") + " " + m_dTrailOffset + " trailing offset (" + typeName + ") " + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10040 || m_lOrdType == 10052)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " (show " + m_lQtyShow + " reserve) " + "on " + routeName;
			}
			else if (m_lOrdType == 10044)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " (show " + m_lQtyShow + " reserve, discretionary price " + discPrice + ") " + "on " + routeName;
			}
			else if (m_lOrdType == 10043)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " (discretionary price " + discPrice + ") " + "on " + routeName;

			}
			else if (m_lOrdType == 10066)
			{
				confirm += "Pegged Reserve (showing " + m_lQtyShow + ") " + "on " + routeName;
			}
			else if (m_lOrdType == 10063)
			{
				confirm += "at VWAP on " + routeName + " (";
				if (m_bGuaranteedVWAP)
					confirm += "Guaranteed";
				else
					confirm += "Best effort";
				if (m_bVWAPActivateTimed && m_bVWAPExpireTimed != false)
					confirm += " - effective " + effectiveWap.ToShortTimeString() + "-" + expireWap.ToShortTimeString();
				else if (m_bVWAPActivateTimed)
					confirm += " - effective " + effectiveWap.ToShortTimeString();
				else if (m_bVWAPExpireTimed)
					confirm += " - expire " + expireWap.ToShortTimeString();
				confirm += ")";
			}
			else if (m_lOrdType == 10064)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " Limit on " + routeName + " with Auto-closing Stop Market (" + stopPrice + " stop)";
			}
			else if (m_lOrdType == 10054)
			{
				confirm += Resources.getResource("at") + " " + limitPrice + " Limit on " + routeName + " with Auto-closing Trailing Stop (" + m_dTrailOffset + " trailing offset)";
			}
			else if (m_lOrdType == 10055)
			{
				confirm += Resources.getResource("at Market") + " on " + routeName + " with Auto-closing Trailing Stop (" + m_dTrailOffset + " trailing offset)";
			}
			else if (m_lOrdType == 10068)
			{
				confirm += Resources.getResource("at") + " " + Resources.getResource("Stop") + " " + stopPrice + " " + Resources.getResource("Limit") + " " + limitPrice + " on " + routeName + " with Auto-closing Trailing Stop (" + m_dTrailOffset + " trailing offset)";
			}
			else if (m_lOrdType == 10065)
			{
				confirm += Resources.getResource("at") + " " + stopPrice + " Stop Market on " + routeName + " with Auto-closing Trailing Stop (" + m_dTrailOffset + " trailing offset)";
			}
			else if (m_lOrdType == 10073)
			{
				confirm += Resources.getResource("at") + " " + stopPrice + " " + typeName + confirm2 + confirm3;
			}
			else if (m_lOrdType == 10070)
			{
				confirm += typeName + " " + Resources.getResource("at") + " " + limitPrice + confirm2 + confirm3;
			}
			// The activation time is appended after every order type, including unknown codes that
			// add no price part.
			if (m_bTriggerTimed)
				confirm += " (activating at " + activeteTime.ToShortTimeString() + ")";

			return confirm;
		}

		/// <summary>
		/// Parses the string response from the server and prepares it to be shown to the user.
		/// </summary>
		/// <param name="response">the server response</param>
		/// <returns>the human-readable message string to display.</returns>
		public static string ProcessResponce(string response)
		{
			if (response != null)
			{
				// Any reply containing "token" after position 0 counts as an order creation. The
				// checks run in this order, so a reply that mentions both token and error is
				// reported as created.
				if (response.IndexOf("token") > 0)
				{
					//<order-created internalorderid="1027" routeorderid="" token="1"/>
					string token = getAttribute(response, "order-created", "token");
					return ((string)Resources.getResource("Order was opened successfully")) + " : " + token;

				}
				else if (response.IndexOf("accepted") != -1)
				{
					string orderID = getTagValue(response, "order-id");
					return ((string)Resources.getResource("Order accepted ")) + " : " + orderID;
				}
				else if (response.IndexOf("<position-closed") > -1)
				{
					return ((string)Resources.getResource("Position was closed successfully"));
				}
				else if (response.IndexOf("<error code") > -1)
				{
					string error = getTagValue(response, "error");
					string errorCode = getAttribute(response, "error", "code");
					return error + " : " + errorCode;
				}
			}
			else
				Resources.getResource("TimeOut");
			return "";
		}

		/// <summary>
		/// Parses the string response from the server, shows confirmations and error messages to the user.
		/// </summary>
		/// <param name="response">the server response</param>
		/// <returns>the error message or <c>null</c>.</returns>
		public static string ProcessResponceCallback(string response)
		{
			if (response != null)
			{
				// Order creations are handled first and always return null, with or without a
				// message box.
				if (response.IndexOf("token") > 0)
				{
					//<order-created internalorderid="1027" routeorderid="" token="1"/>
					if (showConfirms)
					{
						string token = getAttribute(response, "order-created", "token");
						MessageBox.Show(((string)Resources.getResource("Order was opened successfully")) + " : " + token, Const.getAppName());
					}
					return null;
				}

				string error = null;
				// Success dialogs appear only when showConfirms is set. The error checks below run
				// regardless.
				if (showConfirms)
				{
					if (response.IndexOf("accepted") != -1)
					{
						string orderID = getTagValue(response, "order-id");
						MessageBox.Show(((string)Resources.getResource("Order accepted ")) + " : " + orderID, Const.getAppName());
						error = null;
					}
					else if (response.IndexOf("<position-closed") > -1)
					{
						MessageBox.Show(((string)Resources.getResource("Position was closed successfully")), Const.getAppName());
						error = null;
					}
				}
				if (response.IndexOf("<error code") > -1)
				{
					string errorDescr = getTagValue(response, "error");
					string errorCode = getAttribute(response, "error", "code");
					if (errorDescr != null)
					{
						error = parseMessage(errorDescr);
					}
					else error = "unknown";
					// Time-out errors return their text without any dialog.
					if (errorDescr != null && errorDescr.ToLower().Contains("time out"))
					{
						return error;
					}
					// An empty or non-numeric code is read as 0, which shows the message like any
					// other unlisted code.
					System.Int32 errCode;
					System.Int32.TryParse(errorCode, out errCode);

					switch (errCode)
					{
						// Don't show any error page because of this error code
						case 19:
						case 20:
						case 23:
						case 24:
						case 35:
							break;
						default:
							// The dialog is non-modal, so this method returns without waiting for
							// the user.
							AdvancedMessageBox.ShowMessageNonModal(parseMessage(errorDescr), Const.getAppName(), MessageBoxButtons.OK);
							break;
					}
					return error;
				}
				else if (response.IndexOf("<subError") > -1)
				{
					string errorDescr = getTagValue(response, "subError");
					if (errorDescr != null)
					{
						error = parseMessage(errorDescr);
					}
					else error = "unknown";
					if (errorDescr != null && errorDescr.ToLower().Contains("time out"))
					{
						return error;
					}
					AdvancedMessageBox.ShowMessageNonModal(parseMessage(errorDescr), Const.getAppName(), MessageBoxButtons.OK);
				}
			}
			else
				return "unknown";

			return null;
		}

		public static void ShowErrorResponceMessage(string message)
		{
			// When called off the GUI thread, the call is re-posted to the GUI thread
			// asynchronously and returns at once.
			if (BaseApplication.App.MultiDataCache.GUIInvoker != null && BaseApplication.App.MultiDataCache.GUIInvoker.InvokeRequired)
			{
				BaseApplication.App.MultiDataCache.GUIInvoker.BeginInvoke(new StringHandler(ShowErrorResponceMessage), new object[] { message });
				return;
			}
			BaseApplication.App.MultiDataCache.SendEventMessage("", "", message);
			PlatformExecution.OnAlertEvent(message);
		}

		/// <summary>
		/// Shows the error message with the order id appended.
		/// </summary>
		/// <param name="message"></param>
		public static void ShowErrorResponceMessage(string message, string orderId)
		{
			// Appends "(orderid = X)" on a new line, then shows it like any other error.
			message += String.Format("\n(orderid = {0})", orderId);
			ShowErrorResponceMessage(message);
		}

		/// <summary>
		/// Encode the message based on the language
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private static string parseMessage(string a)
		{
			List<string> param = new List<string>();
			// Bracketed parts become resource parameters, and the remaining text becomes the
			// resource key.
			string br = ParseServerMessage(a, ref param);
			if (param.Count > 0)
			{
				return Resources.getResource(br, param.ToArray());
			}
			else
			{
				return Resources.getResource(br);
			}
		}

		/// <summary>
		/// Parse the message into the text and the bracketed parameters
		/// </summary>
		/// <param name="message"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public static string ParseServerMessage(string message, ref List<string> param)
		{
			param.Clear();
			StringBuilder sb = new StringBuilder();
			bool b = true;
			int parNo = 0;
			for (int i = 0; i < message.Length; i++)
			{
				// Brackets are kept in the parameter: "Limit [5] exceeded" gives the key "Limit
				// exceeded" and the parameter "[5]". Nested brackets are not supported.
				if (message[i] == '[')
				{
					b = false;
					param.Add("");
				}
				if (b)
				{
					sb.Append(message[i]);
				}
				else
				{
					param[parNo] += message[i];
				}
				if (message[i] == ']')
				{
					b = true;
					parNo++;
				}
			}
			// Only leading and trailing spaces are trimmed; a double space inside the key stays.
			return sb.ToString().Trim();
		}

		public static ToolStripMenuItem FillToolstripMenu(
			ToolStripMenuItem menuItem,
			ArrayList instTable,
			EventHandler clickEventHandler,
			string symbol)
		{
			ToolStripMenuItem selectedMenuItem = null;

			// The full list is stored on the menu item, so a handler can reach it later.
			menuItem.Tag = instTable;
			menuItem.DropDownItems.Clear();

			ToolStripMenuItem _lookup = new ToolStripMenuItem("Instruments Lookup");
			// The lookup entry is identified by the tag "#lookup", which handlers can check apart
			// from instrument tags.
			_lookup.Tag = "#lookup";
			_lookup.Click += clickEventHandler;
			menuItem.DropDownItems.Add(_lookup);
			menuItem.DropDownItems.Add(new ToolStripSeparator());

			ToolStripMenuItem[] subItems;
			List<IInstrument> group = new List<IInstrument>();

			bool isFX = false;

			Stack parentStack = new Stack();
			for (int i = 0; i < instTable.Count; i++)
			{
				// The list is flat: each InstrumentType closes the instruments gathered so far and
				// opens a submenu. Instruments that follow belong to it until the next type.
				if (instTable[i] is InstrumentType)
				{
					// Finish current group

					InstrumentType it = (InstrumentType)instTable[i];

					subItems = new ToolStripMenuItem[group.Count];
					for (int j = 0; j < group.Count; j++)
					{
						if (isFX && group[j].ToString().Contains("("))
						{
							subItems[j] = new ToolStripMenuItem(group[j].ToString().Substring(0, group[j].ToString().LastIndexOf('(')));
						}
						else
						{
							subItems[j] = new ToolStripMenuItem(group[j].ToString());
						}
						subItems[j].Click += clickEventHandler;
						subItems[j].Checked = group[j].Name == symbol;
						// Tags inside groups hold the display string, while the last group below
						// uses Name. A handler that reads Tag must accept both.
						subItems[j].Tag = group[j].ToString();
						if (subItems[j].Checked)
						{
							selectedMenuItem = subItems[j];
						}
					}
					menuItem.DropDownItems.AddRange(subItems);
					group.Clear();

					// Ierarhy is the type's depth. The stack is popped until the type's parent
					// menu is current; a deeper type just nests under the current one.
					int level = parentStack.Count - it.Ierarhy;

					if (level > 0)
					{
						for (; level > 0; level--)
						{
							menuItem = (ToolStripMenuItem)parentStack.Pop();
						}
					}

					ToolStripMenuItem newItem = new ToolStripMenuItem(it.Name);
					menuItem.DropDownItems.Add(newItem);
					parentStack.Push(menuItem);
					menuItem = newItem;
				}
				else
				{
					group.Add((IInstrument)instTable[i]);
				}
			}
			// Add the last group
			subItems = new ToolStripMenuItem[group.Count];
			for (int j = 0; j < group.Count; j++)
			{
				if (isFX && group[j].ToString().Contains("("))
				{
					subItems[j] = new ToolStripMenuItem(group[j].ToString().Substring(0, group[j].ToString().LastIndexOf('(')));
				}
				else
				{
					subItems[j] = new ToolStripMenuItem(group[j].ToString());
				}
				subItems[j].Click += clickEventHandler;
				subItems[j].Checked = group[j].Name == symbol;
				subItems[j].Tag = group[j].Name;
				if (subItems[j].Checked)
				{
					selectedMenuItem = subItems[j];
				}
			}
			menuItem.DropDownItems.AddRange(subItems);
			group.Clear();

			// Returns the item whose name equals symbol, or null when none matches. If several
			// match, the last one wins.
			return selectedMenuItem;
		}

		/// <summary>
		/// A method to parse the type of the stiring parameter and return it as a name string. Curent values:
		/// <list type="bullet">
		/// <item>FLOAT - if the value is parsable as float,</item>
		/// <item>DATE - if hte value is parseable as DateTime</item>
		/// <item>STRING - if no constyraints are satisfied.</item>
		/// </list>
		/// </summary>
		/// <param name="value">the string value to be parsted</param>
		/// <returns>the one of predefined values describing the data.</returns>
		public static String ParseType(String value)
		{

			System.Globalization.NumberFormatInfo nf = new System.Globalization.NumberFormatInfo();
			nf.NumberDecimalSeparator = ".";

			DateTimeFormatInfo df = new DateTimeFormatInfo();
			df.FullDateTimePattern = "dd.MM.yyyy HH:mm:ss.fff";
			double d = 0.0; DateTime dt;
			// NumberStyles.Any with "." accepts forms such as "1,000" and "$5" as FLOAT. The date
			// test uses the current culture; the df built above is not passed to it.
			if (double.TryParse(value, System.Globalization.NumberStyles.Any, nf, out d)) return "FLOAT";
			if (DateTime.TryParse(value, out dt)) return "DATE";
			return "STRING";
		}

		/// <summary>
		/// Converts a report response into a simple table-like XML document with a header row and data rows.
		/// </summary>
		/// <param name="xmlDoc">the xml content to be transformed.</param>
		/// <returns>the simplified XmlDocument.</returns>
		public static XmlDocument TransformToPT2Report(XmlDocument xmlDoc)
		{
			XmlDocument _newDoc = new XmlDocument();
			String XML_RESPONSE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
				+ "<garrivik-response>"
				+ "<report>"
				+ "<table>"
				+ "</table>"
				+ "</report>"
				+ "</garrivik-response>";
			_newDoc.LoadXml(XML_RESPONSE);
			// The attributes of the source report are copied onto the new report element. After
			// that, rows go into the inner table.
			XmlNode newParentTable = _newDoc.GetElementsByTagName("report")[0]; ;
			XmlNodeList rep = xmlDoc.GetElementsByTagName("report");
			if (rep != null && rep.Count > 0)
			{
				XmlNode report = rep[0];

				foreach (XmlAttribute att in report.Attributes)
				{
					string name = att.Name;
					string value = att.Value;

					newParentTable.Attributes.Append(_newDoc.CreateAttribute(name));
					newParentTable.Attributes[name].Value = value;
				}
				newParentTable = _newDoc.GetElementsByTagName("table")[0];

				// A report with no rows gives null, just like a missing report.
				if (report.ChildNodes.Count == 0)
				{
					return null;
				}
				else
				{
					// A single row is treated as a header with every column typed STRING, since
					// there is no data row to infer types from.
					if (report.ChildNodes.Count == 1)
					{
						XmlNode value = _newDoc.CreateElement("th");

						foreach (XmlNode node in report.ChildNodes[0].ChildNodes)
						{
							XmlNode tmp = _newDoc.CreateElement("td");
							tmp.Attributes.Append(_newDoc.CreateAttribute("type"));
							tmp.Attributes["type"].Value = "STRING";
							tmp.InnerText = node.InnerText;
							value.AppendChild(tmp);
						}
						newParentTable.AppendChild(value);
						return _newDoc;

					}
					else
					{
						if (report.ChildNodes.Count > 1)
						{
							//Parse the first two rows to calculate datatype
							XmlNode headXML = _newDoc.CreateElement("th");

							// Column types are guessed from the second row only. Each header cell
							// is paired with the data cell at the same index, so a shorter second
							// row throws.
							for (int i = 0; i < report.ChildNodes[0].ChildNodes.Count; i++)
							{
								XmlNode head = report.ChildNodes[0].ChildNodes[i];
								XmlNode data = report.ChildNodes[1].ChildNodes[i];
								XmlNode tmp = _newDoc.CreateElement("td");
								tmp.Attributes.Append(_newDoc.CreateAttribute("type"));
								tmp.Attributes["type"].Value = ParseType(data.InnerText);
								tmp.InnerText = head.InnerText;
								headXML.AppendChild(tmp);
							}

							newParentTable.AppendChild(headXML);

							// Data starts at row 1. The header row 0 is not repeated as a tr.
							for (int i = 1; i < report.ChildNodes.Count; i++)
							{
								XmlNode row = _newDoc.CreateElement("tr");
								foreach (XmlNode node in report.ChildNodes[i].ChildNodes)
								{
									row.AppendChild(_newDoc.ImportNode(node, true));
								}
								newParentTable.AppendChild(row);
							}
							return _newDoc;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Rounds the value to a multiple of the given step.
		/// </summary>
		/// <param name="a">the value to be rounded</param>
		/// <param name="p">the step the value is rounded to.</param>
		/// <param name="up"><c>true</c> to return the lower multiple, <c>false</c> to round half up.</param>
		/// <returns>the rounded value.</returns>
		internal static decimal RoundToStep(decimal a, decimal p, bool up)
		{
			// Example for the non-up branch: a = 7.3, p = 0.5 gives mod = 0.3 and left = 14. Since
			// 0.3 >= 0.25, the result is 7.5. With up = true the result is 7.0.
			decimal ph = p / 2;
			decimal mod = (a % p);
			// left is a whole count of steps because mod is subtracted first. p must be non-zero,
			// or the % throws for decimal.
			decimal left = (a - mod) / p;
			if (up)
				return (p * left);
			else
				return p * left + ((mod < ph) ? 0 : p);
		}

		/// <summary>
		/// Rounds the value to a multiple of the given step.
		/// </summary>
		/// <param name="a">the value to be rounded</param>
		/// <param name="p">the step the value is rounded to.</param>
		/// <param name="up"><c>true</c> to return the lower multiple, <c>false</c> to round half up.</param>
		/// <returns>the rounded value.</returns>
		internal static float RoundToStep(float a, float p, bool up)
		{
			float ph = p / 2;
			// For float, % is IEEE remainder-like truncation. A step that is not exactly
			// representable, such as 0.1, can leave a tiny mod, so the result may be off by one
			// step.
			float mod = (a % p);
			float left = (a - mod) / p;
			if (up)
				return (p * left);
			else
				return p * left + ((mod < ph) ? 0 : p);
		}

		/// <summary>
		/// Rounds the value to a multiple of the given step.
		/// </summary>
		/// <param name="a">the value to be rounded</param>
		/// <param name="p">the step the value is rounded to.</param>
		/// <param name="up"><c>true</c> to return the lower multiple, <c>false</c> to round half up.</param>
		/// <returns>the rounded value.</returns>
		internal static double RoundToStep(double a, double p, bool up)
		{
			double ph = p / 2;
			double mod = (a % p);
			double left = (a - mod) / p;
			if (up)
				return (p * left);
			else
				return p * left + ((mod < ph) ? 0 : p);
		}


		/// <summary>
		/// Gets the max possible decimal places precision in a value.
		/// </summary>
		/// <param name="value">the decimal value instance to be analyzed</param>
		/// <param name="max">maximal integer value until search will be done.</param>
		/// <returns>The max possible value as int.</returns>
		public static int GetDecimalPlaces(decimal value, int max)
		{
			int i = 0;
			for (; i < max; i++)
			{
				// The cast truncates the integer part. The loop multiplies by 10 until no fraction
				// remains or max is reached. For example, 1.25 with max 5 returns 2.
				int a = (int)value;
				if (Math.Abs(value - a) > 0m)
					value *= 10m;
				else
					return i;
			}
			return i;
		}

		/// <summary>
		/// A method to round value to given decimmal places als noted.
		/// </summary>
		/// <param name="a">the decimal value to be rounded</param>
		/// <param name="b">the decimal places</param>
		/// <returns>new rounded value</returns>
		public static Decimal Round(Decimal a, int b)
		{
			Decimal pow = 1.0m;
			for (int i = b; i > 0; i--)
			{
				pow *= 10.0m;
			}
			// min is a truncated to b places. half is the discarded remainder scaled to units of
			// the last place; when it is 0.5 or more, one unit of the last place is added. For
			// example, a = 1.235, b = 2: pow = 100, min = 1.23, half = 0.5, result 1.24.
			Decimal min = (Decimal)((int)((Decimal)pow * a)) / (Decimal)pow;

			Decimal half = (Decimal)pow * (Decimal)a - (Decimal)((int)((Decimal)pow * a));
			min += half < new Decimal(0.5) ? new Decimal(0) : new Decimal(1) / pow;

			return min;
		}

		/// <summary>
		/// Returns the missed string value by given xml looking. For example,getAttribute("<error code="DSP72026" subError="subError2"/>", "<error", "code") returns "DSP72026"
		/// </summary>
		/// <param name="response"></param>
		/// <param name="tag"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static string getAttribute(string response, string tag, string attribute)
		{
			string retValue = "";
			// A plain text search, not an XML parse. The tag is given without "<". Only the first
			// matching tag is examined, and an attribute is accepted only if it starts before that
			// tag's '>'.
			int ptrTagSt = response.IndexOf("<" + tag);
			if (ptrTagSt < 0) return "";
			int ptrTagE = response.IndexOf(">", ptrTagSt);
			if (ptrTagE < 0) return "";

			// The attribute name is matched as text, so "code" also matches the end of "errcode=".
			// The value is taken between the next pair of double quotes.
			int ptrA = response.IndexOf(attribute + "=", ptrTagSt);
			if (ptrA > ptrTagSt && ptrA < ptrTagE)
			{
				// attribute found
				ptrTagSt = response.IndexOf("\"", ptrA + attribute.Length);
				if (ptrTagSt < 0) return "";
				ptrTagE = response.IndexOf("\"", ptrTagSt + 1);
				if (ptrTagE < 0) return "";
				retValue = response.Substring(ptrTagSt + 1, ptrTagE - ptrTagSt - 1);
			}

			return retValue;
		}

		/// <summary>
		/// This function pases the xml response and returns the gived value by specified tag. For example, getTagValue("<garrivik-response><error-message><error>Time Out</error></error-message></garrivik-response>", "error") returns "Time Out".
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static string getTagValue(string xml, string tag)
		{
			if (xml == null)
			{
				return "";
			}

			int ptrTagSt = xml.IndexOf("<" + tag);
			if (ptrTagSt < 0) return "";

			// Returns the text between the first tag's '>' and the next '<'. A tag with no closing
			// '<' after it makes the length negative, and Substring throws.
			int ptrTag = xml.IndexOf(">", ptrTagSt) + 1;
			ptrTagSt = xml.IndexOf("<", ptrTag);

			string value = xml.Substring(ptrTag, ptrTagSt - ptrTag);
			return value;
		}

		/// <summary>
		/// Shows the help.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="topic"></param>
		public static void help(Control parent, string topic)
		{
			try
			{
				string localeLanguage = "";
				// A localized file named fileName_<locale>.chm is tried first, then fileName.chm,
				// then netclient.chm in the working and startup folders, and finally the help URL
				// is opened.
				if (Resources.locale != "en")
					localeLanguage = "_" + Resources.locale;
				if (File.Exists(Const.fileName + localeLanguage + ".chm"))
				{
					if (topic == null)
						Help.ShowHelp(parent, Const.fileName + localeLanguage + ".chm", HelpNavigator.TableOfContents);
					else Help.ShowHelp(parent, Const.fileName + localeLanguage + ".chm", HelpNavigator.TableOfContents);
				}
				else if (File.Exists(Const.fileName + ".chm"))
				{
					if (topic == null)
						Help.ShowHelp(parent, Const.fileName + ".chm", HelpNavigator.TableOfContents);
					else Help.ShowHelp(parent, Const.fileName + ".chm", HelpNavigator.TableOfContents);
				}
				else if (com.bravoro.zendetro.client.builtin.Const.getHelpURL() == Const.getHelpURL() && File.Exists("netclient.chm"))
				{
					Help.ShowHelp(parent, "netclient.chm", HelpNavigator.TableOfContents);
				}
				else if (com.bravoro.zendetro.client.builtin.Const.getHelpURL() == Const.getHelpURL() && File.Exists(Application.StartupPath + "\\" + "netclient.chm"))
				{
					Help.ShowHelp(parent, Application.StartupPath + "\\" + "netclient.chm", HelpNavigator.TableOfContents);
				}
				else
				{
					System.Diagnostics.Process helpURL = new System.Diagnostics.Process();
					helpURL.StartInfo.FileName = Const.getHelpURL();
					helpURL.Start();
				}
			}
			catch (Exception e)
			{
				// Any failure, including a missing file or browser, is only logged.
				Utils.log("error in utils.help()", e.Message);
			}
		}

		/// <summary>
		/// get/set server url
		/// </summary>
		private static string _serverURL = "";
		/// <summary>
		/// get/set server url
		/// </summary>
		public static string serverURL
		{
			get
			{
				return _serverURL;
			}
			set
			{
				// Setting null throws on Trim.
				_serverURL = value.Trim();
			}
		}
		/// <summary>
		/// get/set port
		/// </summary>
		private static int _port = 8000;
		/// <summary>
		/// get/set port
		/// </summary>
		public static int port
		{
			get
			{
				return _port;
			}
			set
			{
				_port = value;
			}
		}

		/// <summary>
		/// get/set proxy settings
		/// </summary>
		private static bool _proxyEnabled = false;

		public static bool proxyEnabled
		{
			get
			{
				return _proxyEnabled;
			}
			set
			{
				_proxyEnabled = value;
			}
		}

		private static bool _authorizationType = false;

		public static bool authorizationType
		{
			get
			{
				return _authorizationType;
			}
			set
			{
				_authorizationType = value;
			}
		}

		private static string _proxyServerURL = "";

		public static string proxyServerURL
		{
			get
			{
				// With the proxy off, the proxy host and port fall back to the server's, so
				// callers can always connect to proxyServerURL:proxyPort.
				if (proxyEnabled)
					return _proxyServerURL;
				else
					return serverURL;
			}
			set
			{
				_proxyServerURL = value.Trim();
			}
		}

		private static string _serial = "";

		public static string Serial
		{
			get
			{
				return _serial;
			}
			set
			{
				_serial = value;
			}
		}

		public static int _proxyPort = 8080;

		public static int proxyPort
		{
			get
			{
				if (proxyEnabled)
					return _proxyPort;
				else
					return port;

			}
			set
			{
				_proxyPort = value;
			}
		}

		public static string _proxyUser = "";

		public static string proxyUser
		{
			get
			{
				return _proxyUser;
			}
			set
			{
				_proxyUser = value.Trim();
			}
		}

		public static string _proxyPassword = "";

		public static string proxyPassword
		{
			get
			{
				return _proxyPassword;
			}
			set
			{
				_proxyPassword = value.Trim();
			}
		}

		public static XmlNode xmlConnectionSettings;
		public static string xmlDefaultLogin = "<login secure = \"true\" saveuser = \"true\" >" +
			  "<user name = \"broker\"/>" +
			  "<server address = \"server.example\" port = \"80\" />" +
			  "</login>";

		/// <summary>
		/// get/set panel settings
		/// </summary>
		public static XmlElement xmlPanelsSettings
		{
			get
			{
				return _xmlPanelsSettings;
			}
			set
			{
				_xmlPanelsSettings = value;
			}
		}
		private static XmlElement _xmlPanelsSettings = null;

		/// <summary>
		/// get/set decimalMarks settings
		/// </summary>
		public static XmlElement xmlDMSettings
		{
			get
			{
				return _xmlDMSettings;
			}
			set
			{
				_xmlDMSettings = value;
			}
		}
		private static XmlElement _xmlDMSettings = null;

		public static bool isForexSymbol(string Name)
		{
			int length = Name.Length;
			// Seven or nine characters with '/' as the fourth, as in EUR/USD. No other part of the
			// name is checked.
			return (length == 7 || length == 9) && Name[3] == '/';
		}

		public static DateTime _getLocalTime(DateTime time)
		{
			return time.ToLocalTime();
		}

		public static DateTime getLocalTime(DateTime time, bool toLocalTime, int serverOffset)
		{
			// Without local-time display, the stored time is shifted by serverOffset hours instead
			// of being converted by the machine's time zone.
			if (!toLocalTime)
				return time.AddHours(serverOffset);
			return time.ToLocalTime();
		}

		public static DateTime getLocalTime(DateTime time, SessionSettings sessionSettings, BaseDataCache dataCache)
		{
			if (sessionSettings != null)
			{
				try
				{
					// Year 1 marks an unset time, which is returned as it is so that time-zone
					// shifts cannot push it below DateTime.MinValue.
					if (time.Year == 1)
						return time;
					return sessionSettings.ShowLocalTime ? time.ToLocalTime() : time.AddHours(dataCache.FOrderServerTimeZone);
				}
				catch
				{
					return time.ToLocalTime();
				}
			}
			else
			{
				try
				{
					// With no session settings, the server time-zone shift is applied whenever a
					// data cache is given.
					return dataCache != null ? time.AddHours(dataCache.FOrderServerTimeZone) : time;
				}
				catch (Exception)
				{
					return time;
				}
			}
		}

		//cache
		public static bool offLine = true;
		public static bool _offLineHistory = true;
		public static bool soundon = true;

		public static bool repeatAlert = true;

		public static string defaultSymbol = "EUR/USD";

		public static bool sltpOffsetMode = false;

		public static SLTPMode sltpMode = SLTPMode.Profit;

		public static bool LoadCache = false;

		private static bool _started = false;
		/// <summary>
		/// get/set started
		/// </summary>
		public static bool started
		{
			get
			{
				return _started;
			}
			set
			{
				_started = value;
			}
		}

		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string newPanelState = "Dockable";
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string[] panelStates = { "Mdi", "Dockable", "New frame" };
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string loadType = "Previous";
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string[] loadTypes = { "None", "Previous", "Specific" };
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string specificWorkspace = "";
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static string defaultWrkDirecctory = Environment.GetEnvironmentVariable("USERPROFILE") + "\\" + "Layouts" + "\\";
		/// <summary>
		/// Option tabs ids
		/// </summary>
		public static bool autoSaveWorkspace = false;

		/// <summary>
		/// These compare newPanelState and loadType with the exact strings in panelStates and
		/// loadTypes, so those arrays and these literals must stay the same.
		/// </summary>
		public static bool isNewPanelMdi()
		{
			return newPanelState == "Mdi";
		}

		public static bool isNewPanelDockable()
		{
			return newPanelState == "Dockable";
		}

		public static bool isNewPanelNew()
		{
			return newPanelState == "New frame";
		}

		public static bool isLoadPreviose()
		{
			return loadType == "Previous";
		}

		public static bool isLoadSpecific()
		{
			return loadType == "Specific";
		}

		/// <summary>
		/// Decimal divider depricating.
		/// </summary>
		private static char decimalDivider = '.';

		/// <summary>
		/// Decimal divider depricating.
		/// </summary>
		public static char DecimalDivider
		{
			get
			{
				return decimalDivider;
			}
			set
			{
				decimalDivider = value;
			}
		}

		/// <summary>
		/// FormattingDecimalDivider
		/// Use this static function convert decimal to string instead of Decimal.ToString()
		/// </summary>
		/// <param name="value"></param>
		/// <returns> String </returns>
		public static string DecimalToString(decimal value)
		{
			// need to make sure it uses the right decimal for the country
			// we ignore any definitions made to the culture our client is running
			NumberFormatInfo numberInfo = new NumberFormatInfo();
			// A fresh NumberFormatInfo keeps the culture of the running machine out of the output;
			// only the separator comes from the setting.
			numberInfo.NumberDecimalSeparator = decimalDivider.ToString();
			numberInfo.NumberGroupSeparator = " "; // need this so we dont wind up with trouble
			return value.ToString(numberInfo);
		}

		/// <summary>
		/// FormattingTimeFormat convert date into string. Format: hh:mm:ss
		/// </summary>
		/// <param name="dt">input date</param>
		/// <returns> formatted time </returns>
		public static string TimeToString(DateTime dt)
		{
			// The parts are not zero-padded, so 9:05:03 prints as 9:5:3.
			return dt.Hour + ":" + dt.Minute + ":" + dt.Second;
		}

		public static bool saveloadOffline = true;

		public static bool TraceStackOnNullReference = true;

		/// <summary>
		/// Formatting Datformat convert date into string. Format: d.m:yyyy.
		/// </summary>
		/// <param name="dt">input date</param>
		/// <returns> formatted date </returns>
		public static string DateToString(DateTime dt)
		{
			// The month and year are joined by ':' rather than '.'.
			return dt.Day + "." + dt.Month + ":" + dt.Year;
		}

		/// <summary>
		/// Formatting Datformat convert date into string. Format: d.m:yyyy hh:mm:ss.
		/// </summary>
		/// <param name="dt">input date</param>
		/// <returns> formatted date-time </returns>
		public static string DateTimeToString(DateTime dt)
		{
			return dt.Day + "." + dt.Month + ":" + dt.Year + " " +
					 dt.Hour + ":" + dt.Minute + ":" + dt.Second;
		}

		public static DateTime getTime(long ms)
		{
			return new DateTime(getNetTime(ms));
		}

		public static long getJavaTime(long ms)
		{
			// 621355968000000000 is the tick count of 1970-01-01 00:00, the same value
			// getNetTimeFromSeconds builds with new DateTime(1970, 1, 1). A value above it is
			// treated as .NET ticks and becomes milliseconds since 1970 (10000 ticks per
			// millisecond). A smaller value is returned unchanged.
			if (ms > 621355968000000000L)
				return (ms - 621355968000000000L) / 10000L;
			return ms;
		}

		public static long getNetTime(long ms)
		{
			// The reverse of getJavaTime. A value below the 1970 tick count is taken as
			// milliseconds since 1970 and becomes ticks. For example, 1000 ms gives
			// 621355968000000000 + 10000000. Larger values are taken to be ticks already.
			if (ms < 621355968000000000L)
			{
				long res = (ms * 10000L) + 621355968000000000L;
				// Clamping keeps the result inside DateTime's range, so getTime can pass it to new
				// DateTime without throwing.
				if (res > DateTime.MaxValue.Ticks)
					res = DateTime.MaxValue.Ticks;
				if (res < DateTime.MinValue.Ticks)
					res = DateTime.MinValue.Ticks;
				return res;
			}
			return ms;
		}

		public static long getNetTimeFromSeconds(int seconds)
		{
			long res = new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks;
			long ticksInSec = new DateTime(1, 1, 1, 0, 0, 1, 0).Ticks;
			// seconds * ticksInSec is computed in long, because ticksInSec is long. An int input
			// therefore cannot overflow here.
			res += seconds * ticksInSec;
			return res;
		}

		public static int getJavaTimeSeconds(long dt)
		{
			long _ticksInSec = new DateTime(1, 1, 1, 0, 0, 1, 0).Ticks;
			long _ticksFrom1970 = new DateTime(1970, 1, 1, 0, 0, 0).Ticks;

			// Integer division truncates toward zero, so a tick value 1.9 s after 1970 gives 1
			// second.
			long _seconds = (dt - _ticksFrom1970) / _ticksInSec;

			return (int)_seconds;
		}

		public static double getDoubleFromTime(DateTime dt)
		{
			double d = 0;
			DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// Ticks / 10000L is whole milliseconds since 1970, truncated before the conversion to
			// double. The DateTime Kind is not taken into account.
			d = dt.Subtract(dt1970).Ticks / 10000L;
			return d;
		}

		public static void pause(long l)
		{
			try
			{
				// The argument is milliseconds: 10000 ticks make one millisecond, so pause(500)
				// sleeps half a second.
				Thread.Sleep(new TimeSpan(10000L * l));
			}
			catch (System.Exception e)
			{
				log(e.Message);
			}
		}

		public static void writeToLog(String s)
		{
			log(s);
		}

		public static void log(string s, params object[] args)
		{
			if (s != null)
			{
				if (args != null)
				{
					// Placeholders {0}, {1} and so on are replaced by plain text substitution, not
					// by String.Format. A null argument throws on ToString.
					for (int i = 0; i < args.Length; i++)
						s = s.Replace("{" + i + "}", args[i].ToString());
				}
				CommonLib.Logs.Logger.WriteLog(s);
				// A message about a null reference additionally writes the current stack frames to
				// the log.
				if (TraceStackOnNullReference && s.IndexOf("Object reference not set") != -1)
				{
					CommonLib.Logs.Logger.WriteLog("************  STACK FRAME REPORT ****************************************************");
					System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
					for (int i = 0, iLen = st.FrameCount; i < iLen; i++)
					{
						System.Diagnostics.StackFrame sf = st.GetFrame(i);
						CommonLib.Logs.Logger.WriteLog("Method: {0} Line Number: {1} " + sf.GetMethod() + sf.GetFileLineNumber());
					}
					CommonLib.Logs.Logger.WriteLog("*************************************************************************************");
				}
			}
			else
				CommonLib.Logs.Logger.WriteLog("Try to write Null in logs...");
		}

		public static void WriteStackTrace(Exception throwable, TextWriter stream)
		{
			stream.Write(throwable.StackTrace);
			stream.Flush();
		}

		public static GraphicsPath CreateGraphicsPath(int[] xPoints, int[] yPoints, int pointsNumber)
		{
			GraphicsPath _path = new GraphicsPath();

			// Two points give a line. Any other count gives a closed polygon over the first
			// pointsNumber entries of each array.
			if (pointsNumber == 2)
			{
				_path.AddLine(xPoints[0], yPoints[0], xPoints[1], yPoints[1]);
			}
			else
			{
				Point[] _points = new Point[pointsNumber];
				for (int i = 0; i < pointsNumber; i++)
				{
					_points[i] = new Point(xPoints[i], yPoints[i]);
				}
				_path.AddPolygon(_points);
			}

			return _path;
		}

		// only one request sound at time
		public static void PlayRequestSound(bool isRepeat)
		{
			if (isRepeat)
			{
				// The lock makes sure only one repeating request-sound thread exists at a time.
				lock (requestSoundLock)
				{
					if (requestSoundThread == null)
					{
						Thread _thread = new Thread(new ThreadStart(PlayRequestSoundRepeat));
						_thread.IsBackground = true;
						// The thread is background so it does not keep the process alive. It
						// repeats until StopPlayRequestSound aborts it.
						_thread.Start();
						requestSoundThread = _thread;
					}
				}
			}
			else
			{
				PlaySounds(playRequestSoundFileName);
			}
		}

		private static Thread requestSoundThread = null;
		private static object requestSoundLock = new object();

		private static void PlayRequestSoundRepeat()
		{
			try
			{
				while (true)
				{
					PlaySounds(playRequestSoundFileName);
					// The sound is queued every 3 seconds; playback itself happens on the sound
					// thread.
					Thread.Sleep(3 * 1000); // 3 sec
				}
			}
			catch (System.Exception)
			{
			}
		}

		public static void StopPlayRequestSound()
		{
			lock (requestSoundLock)
			{
				if (requestSoundThread != null)
				{
					try
					{
						// The field is cleared only after Abort returns, so a failed abort leaves
						// the thread registered.
						requestSoundThread.Abort();
						requestSoundThread = null;
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		public static string playNewSoundFileName = "sounds\\notify.wav";
		public static string playAlertSoundFileName = "sounds\\ding.wav";
		public static string playRequestSoundFileName = "sounds\\ringin.wav";
		public static string playNewStatusSoundFileName = "sounds\\notify2.wav";
		public static string playDisconnectSoundFileName = "sounds\\disconn.wav";
		public static string playNewMessageSoundFileName = "sounds\\message.wav";
		public static Hashtable playReportSoundFileNames = new Hashtable();

		internal static Play_wav wavPlayer = null;

		public static void playNewsSound(bool isRepeat)
		{
			if (isRepeat)
			{
				// A repeating sound replaces the previous one, because only one Play_wav player is
				// kept.
				if (wavPlayer != null)
					wavPlayer.Play_wav_Stop();
				wavPlayer = new Play_wav();
				wavPlayer.Play_wav_Start(playNewSoundFileName);
			}
			else
				PlaySounds(playNewSoundFileName);
		}

		public static void playAlertSound(bool isRepeat)
		{
			if (isRepeat)
			{
				if (wavPlayer != null)
					wavPlayer.Play_wav_Stop();
				wavPlayer = new Play_wav();
				wavPlayer.Play_wav_Start(playAlertSoundFileName);
			}
			else
				PlaySounds(playAlertSoundFileName);
		}

		public static void playRequestSound(bool isRepeat)
		{
			if (isRepeat)
			{
				if (wavPlayer != null)
					wavPlayer.Play_wav_Stop();
				wavPlayer = new Play_wav();
				wavPlayer.Play_wav_Start(playRequestSoundFileName);
			}
			else
				PlaySounds(playRequestSoundFileName);
		}

		public static void playNewStatusSound()
		{
			PlaySounds(playNewStatusSoundFileName);
		}

		public static void playDisconnectSound()
		{
			PlaySounds(playDisconnectSoundFileName);
		}

		public static void playNewMessageSound()
		{
			PlaySounds(playNewMessageSoundFileName);
		}

		public static void playReportSound(bool isRepeat, int id)
		{
			// Report sounds are looked up under "snd#<id>". A missing entry falls back to
			// event.wav, and an empty string turns the sound off.
			string FileName = (string)playReportSoundFileNames["snd#" + id];
			if (FileName == null)
				FileName = "sounds\\event.wav";

			if (FileName != "")
			{
				if (isRepeat)
				{
					if (wavPlayer != null)
						wavPlayer.Play_wav_Stop();
					wavPlayer = new Play_wav();
					wavPlayer.Play_wav_Start(FileName);
				}
				else
					PlaySounds(FileName);
			}
		}

		public static void stopSound()
		{
			if (wavPlayer != null) wavPlayer.Play_wav_Stop();
		}

		[DllImport("winmm.dll")]
		private static extern bool PlaySound(string pszSound, int p1, int p2);

		internal static void PlaySound2(string WavePath)
		{
			if (soundon == true)
			{
				try
				{
					// PlaySound with flags 0 plays synchronously, so the sound thread blocks until
					// each file ends and the sounds do not overlap.
					PlaySound(WavePath, 0, 0);
				}
				catch (Exception es)
				{
					log("Can't play sound. Error:" + es.Message);
				}
			}
		}

		internal static Queue soundQueue = new Queue();
		internal static Thread soundThread = null;

		/// <summary>
		/// A simple loop going through the queue of waiting sounds and playing each one.
		/// </summary>
		internal static void RunPlaySoundThread()
		{
			// The Count check runs outside the lock. The thread exits once the queue is empty, and
			// PlaySounds starts a new one on the next sound.
			while (soundQueue.Count > 0)
			{
				string nextMessage = null;
				lock (soundQueue)
				{
					if (soundQueue.Count > 0)
						nextMessage = (string)soundQueue.Dequeue();
				}
				if (nextMessage != null)
				{
					PlaySound2(nextMessage);
				}
			}
		}

		public static void PlaySounds(string WavePath_to_queue)
		{
			lock (soundQueue)
			{
				soundQueue.Enqueue(WavePath_to_queue);
			}
			// A new thread is started when none exists or the last one has stopped. Two callers
			// racing here can both start one, and the queue lock keeps them from taking the same
			// item.
			if (soundThread == null || (soundThread.ThreadState & System.Threading.ThreadState.Stopped) > 0 || (soundThread.ThreadState & System.Threading.ThreadState.Aborted) > 0)
			{
				soundThread = new Thread(new ThreadStart(RunPlaySoundThread));
				soundThread.Name = "SoundsThread";
				soundThread.IsBackground = true;
				soundThread.Start();
			}
		}

		public static double ParseDouble(string value)
		{
			// Null and empty text read as 0 instead of failing.
			if (value == null || value == "")
				return 0;
			else
				return SharedHelper.ParseDouble(value);
		}

		public static string ExcludeRoute(string name)
		{
			// Returns the part after the last ':'. A name without a route gives null, not the name
			// itself.
			if (name.Contains(Utils.ROUTE_SEPARATOR))
				return name.Substring(name.LastIndexOf(Utils.ROUTE_SEPARATOR) + 1);
			else return null;
		}

		/// <summary>
		/// 10,000,000 ticks, one second, taken from DateTime so that no literal is needed.
		/// </summary>
		private static long ticksInSecond = new DateTime(1, 1, 1, 0, 0, 1).Ticks;
		public static long TicksInSecond
		{
			get
			{
				return ticksInSecond;
			}
		}
	}
}
