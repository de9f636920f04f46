/*
 * Holds the XML request documents as templates in .NET composite format syntax. Callers fill their
 * positional {n} placeholders before use, so any literal brace would have to be doubled. Every
 * template shares the UTF-8 XML declaration and a garrivik-request root with a session id, and
 * most also carry major 1, minor 0 and a dialog id. Dealer variants fix bybroker="1" and
 * dialogid="-1" and take the client pin. Trader variants take the dialog id, and usually
 * irrevocability, as arguments. The templates are static, so they need no instance; Instance only
 * exposes one shared object.
 */
namespace VeldeVo.FX
{
	/// <summary>
	/// Extends RequestFactory with a shared instance and the request template strings.
	/// </summary>
	public class RequestFactoryFX : VeldeVo.RequestFactory
	{
		//----------------------------INSTANCE
		public static RequestFactoryFX Instance
		{
			// Creates the object on the first read and stores it in instance, so every later read
			// returns that same object. The public constructor can still build separate objects.
			get
			{
				if(instance == null)
				{
					// The assignment inside return caches the new object and returns it in one
					// step.
					return instance = new RequestFactoryFX();
				}
				return instance;
			}
		}
		//----------------------------CONSTRUCTOR
		public RequestFactoryFX()
		{
		}
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		private static RequestFactoryFX instance = null;
		//----------------------------REQUEST_XML'S GROUP 1
		public static string REQUEST_TEXT_MESSAGE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+
			"<message pin=\"{1}\">"+
			"{2}"+
			"</message>"+
			"</garrivik-request>";

		/// <summary>
		/// Takes the session id {0} and the news id {1}. Like the text-message template above,
		/// whose {2} is inserted as the raw body of message, this one fixes dialogid at -1.
		/// </summary>
		public static string REQUEST_GET_NEWS_CONTENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<get-news><news-id>{1}</news-id></get-news>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Takes session {0}, instrument {1}, condition base {2}, limit {3} and type {4}, and alert
		/// text {5}. The sound element's content is fixed text and takes no argument.
		/// </summary>
		public static string REQUEST_CREATE_ALERT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<create>"+ 
			"<alert "+ 
				"instrumentid=\"{1}\">"+ 
				"<condition "+ 
					"base=\"{2}\" "+ 
					"limit=\"{3}\" "+ 
					"type=\"{4}\"/>"+ 
					"<action>"+ 
						"<alert-message>{5}</alert-message>" +
						"<sound>What sound?!</sound>"+ 
					"</action>"+ 
				"</alert>"+ 
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Removes an alert by the id in {1}, which is element text rather than an attribute.
		/// </summary>
		public static string REQUEST_REMOVE_ALERT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+
			"<remove>"+ 
				"<alertid>{1}</alertid>"+ 
			"</remove>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Opens a dialog for instrument {1}. The price-request template below takes a dialog id as
		/// {1} instead of the fixed -1.
		/// </summary>
		public static string REQUEST_DIALOG_CREATE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+
			"<create>"+ 
				"<dialog instrumentid=\"{1}\"/>"+ 
			"</create>"+ 
			"</garrivik-request>";
		//--------------------REQUEST_XML'S GROUP 2
		public static string REQUEST_PRICE_REQUEST = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<request-price "+ 
				"instrumentid=\"{2}\" "+ 
				"amount=\"{3}\"/>"+ 
			"</garrivik-request>";
		//---------------------REQUEST_XML'S GROUP 3
		public static string REQUEST_CREATE_ORDER_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
		"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
		"<create>"+ 
				"<order" +
				" bybroker=\"1\""  +
				" pin=\"{1}\"" + 
				" ordertype=\"{2}\"" +
				" operationtype=\"{3}\"" +
				" irrevocable=\"0\"" +
				" instrumentid=\"{4}\"" +
				" price=\"{5}\"" +
				" amount=\"{6}\"" +
				" boundto=\"{7}\"" +
				" validity=\"{8}\"" +
				" bstrMarket=\"{9}\""  +
				" bstrPrefMMID=\"{10}\"" +
				" lExpMonth=\"{11}\""  +
				" lExpYear=\"{12}\""  +
				"  lExpDay=\"{13}\""  +
				" dStrikePrice=\"{14}\""  +
				" lOptType=\"{15}\"" +
				" comment=\"{16}\"" +
				" isManual=\"{17}\"" +
				" marketRange=\"{18}\"" +
				" time=\"{19}\""+
				" orderGroupID=\"{20}\"/>"+ 
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Trader counterpart of the dealer create-order template above. It has no bybroker or pin,
		/// takes the dialog id from {1} and irrevocable from {4}, and from instrumentid through
		/// comment each index is one higher than in the dealer form. The dealer form also has
		/// isManual and time, so it needs 21 arguments ({0} to {20}), while this one needs 20.
		/// </summary>
		public static string REQUEST_CREATE_ORDER_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<create>"+ 
			"<order" +
				" ordertype=\"{2}\"" +
				" operationtype=\"{3}\"" +
				" irrevocable=\"{4}\"" +
				" instrumentid=\"{5}\"" +
				" price=\"{6}\"" +
				" amount=\"{7}\"" +
				" boundto=\"{8}\"" +
				" validity=\"{9}\"" +
				" bstrMarket=\"{10}\"" +
				"  bstrPrefMMID=\"{11}\"" +
				" lExpMonth=\"{12}\"" +
				" lExpYear=\"{13}\"" +
				"  lExpDay=\"{14}\"" +
				" dStrikePrice=\"{15}\"" +
				" lOptType=\"{16}\"" +
				" comment=\"{17}\"" +
				" marketRange=\"{18}\"" +
				" orderGroupID=\"{19}\"/>"+ 
			"</create>"+ 
			"</garrivik-request>";
		//---------------------REQUEST_XML'S GROUP 4
		public static string REQUEST_SLTP_PRICE_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<create>"+ 
			"<order" +
				" bybroker=\"1\""  +
				" pin=\"{2}\"" + 
				" ordertype=\"{3}\"" + 
				" operationtype=\"{4}\"" +
				" irrevocable=\"0\"" +
				" instrumentid=\"{5}\"" +
				" price=\"{6}\"" +
				" amount=\"{7}\"" +
				" bstrMarket=\"{9}\"" +
				" bstrPrefMMID=\"{10}\"" +
				" lExpMonth=\"{11}\""  +
				" lExpYear=\"{12}\""  +
				"  lExpDay=\"{13}\""  +
				" dStrikePrice=\"{14}\""  +
				" lOptType=\"{15}\"" +
				" comment=\"{16}\""  +
				" trOffset=\"{17}\">"+
			"<orderid>{8}</orderid>"+
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// As in the dealer SLTP template above, {8} is the order id in a nested orderid element,
		/// so the attribute indices jump from {7} to {9}. From instrumentid on, both forms use the
		/// same indices and take 18 arguments. They differ only in the first three fields: pin,
		/// ordertype and operationtype for the dealer, and ordertype, operationtype and irrevocable
		/// here.
		/// </summary>
		public static string REQUEST_SLTP_PRICE_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<create>"+ 
			"<order" +
				" ordertype=\"{2}\"" +
				" operationtype=\"{3}\"" + 
				" irrevocable=\"{4}\"" +
				" instrumentid=\"{5}\"" +
				" price=\"{6}\"" +
				" amount=\"{7}\"" +
				" bstrMarket=\"{9}\"" +
				" bstrPrefMMID=\"{10}\"" +
				" lExpMonth=\"{11}\""  +
				" lExpYear=\"{12}\"" +
				" lExpDay=\"{13}\""  +
				" dStrikePrice=\"{14}\""  +
				" lOptType=\"{15}\"" +
				" comment=\"{16}\""  +
				" trOffset=\"{17}\">"+
			"<orderid>{8}</orderid>"+
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";
		//--------------------REQUEST_XML'S GROUP 5
		public static string REQUEST_MODIFY_ORDER_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
																		"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
																		"<create>"+ 
																			"<order" +
																			" bybroker=\"1\""  +
																			" pin=\"{1}\""   +
																			" ordertype=\"{2}\"" + 
																			" operationtype=\"{3}\"" + 
																			" order-id=\"{4}\""+
																			" irrevocable=\"0\"" +
																			" instrumentid=\"{5}\""+
																			" price=\"{6}\""+
																			" amount=\"{7}\""+ 
																			" boundto=\"{8}\""+ 
																			" validity=\"{9}\""+ 
																			" time=\"{10}\""+ 
																			" bstrMarket=\"{11}\""+ 
																			" bstrPrefMMID=\"{12}\""+ 
																			" comment=\"{13}\"/>"+ 
																		"</create>"+ 
																	"</garrivik-request>";
		//---------------------REQUEST_XML'S GROUP 6
		public static string REQUEST_MODIFY_ORDER_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<create>"+ 
			"<order" +
				" ordertype=\"{2}\"" +
				" operationtype=\"{3}\"" + 
				" order-id=\"{4}\""  +
				"  instrumentid=\"{5}\"" +
				" price=\"{6}\"" +
				" amount=\"{7}\"" +
				" boundto=\"{8}\"" +
				" validity=\"{9}\"" +
				" bstrMarket=\"{10}\"" +
				" bstrPrefMMID=\"{11}\""+ 
				" comment=\"{12}\"/>" +
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The modify-order templates above both carry the order id as an order-id attribute in {4}
		/// rather than as a nested element. This position template likewise carries position-id
		/// {2}, with the dealer pin in {1} and time in {7}.
		/// </summary>
		public static string REQUEST_MODIFY_POSITION = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
				" <create>"+ 
				"<position bybroker=\"1\" pin=\"{1}\" position-id=\"{2}\" instrumentid=\"{3}\"  operationtype=\"{4}\" amount=\"{5}\" irrevocable=\"0\"  price=\"{6}\"  isDelayed=\"0\"  time=\"{7}\" />" +
			" </create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Creates an operation for order {1} at price {2}, with isRollback {3} and typeId {4}.
		/// bybroker is fixed to 1 and the dialog to -1.
		/// </summary>
		public static string REQUEST_CREATE_OPERATION = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
																		"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
																			" <create>"+ 
																			"<operation bybroker=\"1\" order-id=\"{1}\" price=\"{2}\" isRollback=\"{3}\" typeId=\"{4}\" />" +
																			" </create>"+ 
																		"</garrivik-request>";
		//--------------------REQUEST_XML'S GROUP 7
		public static string REQUEST_REMOVE_ORDER_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<remove-order bybroker=\"1\" comment=\"{2}\">"+ 
				"<orderid>{1}</orderid>"+
			"</remove-order>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The dealer form above takes order id {1} and comment {2}. Here both shift by one to make
		/// room for the dialog id, so the comment attribute is {3} and the nested order id is {2}.
		/// </summary>
		public static string REQUEST_REMOVE_ORDER_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<remove-order comment=\"{3}\">"+ 
				"<orderid>{2}</orderid>"+
			"</remove-order>"+ 
			"</garrivik-request>";
		//---------------------------REQUEST_XML'S GROUP 8
		public static string REQUEST_CLOSE_POSITION_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<create>"+ 
			"<order bybroker=\"1\" ordertype=\"1\" pin=\"{1}\" price=\"{2}\" amount=\"{3}\" comment=\"{5}\" isManual=\"{6}\" validity=\"{7}\" time=\"{8}\">"+ 
				"<orderid>{4}</orderid>"+ 
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The dealer close above fixes ordertype 1 and takes pin {1}, price {2}, amount {3}, order
		/// id {4}, comment {5}, isManual {6}, validity {7} and time {8}. This trader form takes
		/// ordertype {2} and irrevocable {3} in place of the pin, puts the order id in {6} and
		/// validity in {8}, and has no isManual or time.
		/// </summary>
		public static string REQUEST_CLOSE_POSITION_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<create>"+ 
			"<order ordertype=\"{2}\" irrevocable=\"{3}\" price=\"{4}\" amount=\"{5}\" comment=\"{7}\" validity=\"{8}\">"+ 
				"<orderid>{6}</orderid>"+ 
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";
		//--------------------------REQUEST_XML'S GROUP 9
		public static string REQUEST_MUTUAL_CLOSE_DEALER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<create>"+ 
			"<order bybroker=\"1\" instrumentid=\"{1}\" irrevocable=\"0\" ordertype=\"1\" pin=\"{2}\" comment=\"{4}\" validity=\"{5}\">"+ 
				"{3}"+ 
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The body placeholder, {3} in the dealer form above and {5} here, is inserted as raw XML
		/// inside order, so the caller supplies the child elements. Here validity also appears on
		/// the root element from {9}, so at least ten arguments are needed.
		/// </summary>
		public static string REQUEST_MUTUAL_CLOSE_TRADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\" validity=\"{9}\">"+ 
			"<create>"+ 
			"<order instrumentid=\"{2}\" irrevocable=\"{3}\" ordertype=\"{4}\" comment=\"{6}\" validity=\"{7}\">"+ 
				"{5}"+ 
			"</order>"+ 
			"</create>"+ 
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 10
		public static string REQUEST_DIALOG_CLOSE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<close-dialog/>"+ 
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 11
		public static string REQUEST_GET_SETTINGSNAMES = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
																	"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\">"+ 
																		" <get-user-configuration login=\"{0}\" password=\"{1}\"/>"+
																	"</garrivik-request>";

		/// <summary>
		/// The settings templates use an empty sessionid and name the user by login {0} and
		/// password {1}, like the get-user-configuration template above. Configuration {2}, name
		/// {3} and default flag {4} go on set-user-setting. {5} is raw XML placed in a parameters
		/// element beside set-user-setting, not inside it.
		/// </summary>
		public static string REQUEST_SET_USERSETTINGS = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
																	"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\">"+ 
																		" <set-user-setting login=\"{0}\" password=\"{1}\" configuration=\"{2}\" configurationname=\"{3}\" default=\"{4}\"/>"+
																		"<parameters>{5}</parameters>"+
																	"</garrivik-request>";

		/// <summary>
		/// Reads one configuration, chosen by {2}, for the login and password in {0} and {1}.
		/// </summary>
		public static string REQUEST_GET_USERSETTINGS = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
																	"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\">"+ 
																		" <get-user-setting login=\"{0}\" password=\"{1}\" configuration=\"{2}\" />"+
																	"</garrivik-request>";

		/// <summary>
		/// Unlike the settings templates, this one takes a session id in {0}. Report type {1},
		/// range begin {2} and end {3}, and user id {4} are written as attributes.
		/// </summary>
		public static string REQUEST_GET_REPORT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			" <get-report reporttype=\"{1}\" begin=\"{2}\" end=\"{3}\" userid=\"{4}\" />"+
			"</garrivik-request>";
		/// <summary>
		/// Deletes the configuration whose id is {2}. The ping template below omits major, minor
		/// and dialogid and takes only the session id. Connection-stop has an empty session and
		/// takes connection id {0}. Subscribe references only {1}, so it needs two arguments and
		/// ignores the first.
		/// </summary>
		public static string REQUEST_DELETE_USERSETTINGS = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
																	"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\">"+ 
																		" <delete-user-configuration login=\"{0}\" password=\"{1}\" configurationid=\"{2}\" />"+
																	"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 12
		public static string REQUEST_PING = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request sessionid=\"{0}\">"+
			"<ping packet=\"1\"/>"+
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 13
		public static string REQUEST_CONNECTION_STOP = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request sessionid=\"\">"+
			"<connection-stop connectionid=\"{0}\"/>"+
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 14
		public static string REQUEST_CONNECTION_SUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\">"+ 
			"<connection-subscribe > {1} </connection-subscribe>"+
			" </garrivik-request>";
		//--------------------------REQUEST_XML'S GROUP 15
		public static string REQUEST_PROPOSE_PRICE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<propose-price ask=\"{2}\" bid=\"{3}\" orderid=\"{4}\"/>"+ 
			"</garrivik-request>";
		//--------------------------REQUEST_XML'S GROUP 16
		public static string REQUEST_CONFIRM_EXECUTE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<confirm-execute>"+ 
				"<orderid>{2}</orderid>"+ 
			"</confirm-execute>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The confirm and refuse replies here share one shape: session {0}, dialog {1} and the
		/// order id {2} in a nested element. Refusals add comment text {3} as element content, and
		/// the propose-price template above instead carries ask {2}, bid {3} and order id {4} as
		/// attributes.
		/// </summary>
		public static string REQUEST_REFUSE_EXECUTE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<refuse-execute>"+ 
				"<orderid>{2}</orderid>"+ 
				"<comment>{3}</comment>"+ 
			"</refuse-execute>"+ 
			"</garrivik-request>";
		//------------------------------REQUEST_XML'S GROUP 17
		public static string REQUEST_CONFIRM_ORDER_EXECUTED = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<confirm-executed bybroker=\"1\" price=\"{2}\">"+ 
				"<orderid>{3}</orderid>"+ 
			"</confirm-executed>"+ 
			"</garrivik-request>";
		//-----------------------------REQUEST_XML'S GROUP 18

		public static string REQUEST_CONFIRM_CREATE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<confirm-create>"+ 
				"<orderid>{2}</orderid>"+ 
			"</confirm-create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Confirm-order-executed above breaks this pattern: it fixes bybroker to 1, takes the
		/// price in {2}, and takes the order id in {3}.
		/// </summary>
		public static string REQUEST_REFUSE_CREATE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<refuse-create>"+ 
				"<orderid>{2}</orderid>"+ 
				"<comment>{3}</comment>"+ 
			"</refuse-create>"+ 
			"</garrivik-request>";

		/// <summary>
		/// The remove replies use confirm-cancel and refuse-cancel element names, but the order id
		/// is still {2}.
		/// </summary>
		public static string REQUEST_CONFIRM_REMOVE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<confirm-cancel>"+ 
				"<orderid>{2}</orderid>"+ 
			"</confirm-cancel>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Pairs with confirm-cancel above; it takes the same arguments plus the comment {3}.
		/// </summary>
		public static string REQUEST_REFUSE_REMOVE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+ 
			"<refuse-cancel>"+ 
				"<orderid>{2}</orderid>"+ 
				"<comment>{3}</comment>"+ 
			"</refuse-cancel>"+ 
			"</garrivik-request>";
		//--------------------------REQUEST_XML'S GROUP 19
		public static string REQUEST_LOCK_INSTRUMENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<lock brokerPin=\"{1}\">"+ 
				"<instrumentid>{2}</instrumentid>"+ 
			"</lock>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Lock above takes brokerPin {1} and instrument {2}. Release, hold and resume take only
		/// the instrument, as {1}.
		/// </summary>
		public static string REQUEST_UNLOCK_INSTRUMENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<release>"+ 
				"<instrumentid>{1}</instrumentid>"+ 
			"</release>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Same shape and arguments as release; only the element name differs.
		/// </summary>
		public static string REQUEST_HOLD_INSTRUMENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<hold>"+ 
				"<instrumentid>{1}</instrumentid>"+ 
			"</hold>"+ 
			"</garrivik-request>";

		/// <summary>
		/// Last of the instrument templates. Manual-quote below takes its nine quote fields {1} to
		/// {9} as attributes, and news takes theme, content and source as {1} to {3}. Check-user
		/// takes session {0} and sends username {1} and password {2} as element text.
		/// </summary>
		public static string REQUEST_RESUME_INSTRUMENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<resume>"+ 
				"<instrumentid>{1}</instrumentid>"+ 
			"</resume>"+ 
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 20
		public static string REQUEST_MANUAL_QUOTE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<manual-quote ask=\"{1}\" bid=\"{2}\" high=\"{3}\" instrumentid=\"{4}\"  lastprice=\"{5}\" low=\"{6}\" netchange=\"{7}\" volumelast=\"{8}\"  volumetotal=\"{9}\"/>"+ 
			"</garrivik-request>";
		//-------------------------REQUEST_XML'S GROUP 21
		public static string REQUEST_CREATE_NEWS = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">"+ 
			"<news>"+ 
				"<theme>{1}</theme>"+ 
				"<content>{2}</content>"+ 
				"<source>{3}</source>"+ 
			"</news>"+ 
			"</garrivik-request>";
		//------------------------REQUEST_XML'S GROUP 22
		public static string REQUEST_CHECK_USER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+ 
			"<garrivik-request sessionid=\"{0}\" >"+ 
				"<check-user>"+ 
					"<username>{1}</username>"+ 
					"<password>{2}</password>"+ 
				"</check-user>"+ 
			"</garrivik-request>";
	}
}
