/*
 * Adds PT2 request templates to the base RequestFactory and exposes them through a lazily created
 * single instance. GetRequest is inherited, so a call looks like
 * RequestFactoryPT2.Instance.GetRequest(RequestFactoryPT2.REQUEST_PING, sessionId), with arguments
 * in placeholder-index order. Templates are public static fields without readonly, so assigning
 * one changes every later request built from it. They cover creating, changing and removing
 * orders, position changes, confirm and refuse replies, news, reports, pings and price proposals.
 */
using System;
using com.bravoro.zendetro.util;


namespace VeldeVo.PT2
{
	/// <summary>
	/// Summary description for RequestFactoryPT2.
	/// </summary>
	public class RequestFactoryPT2 : RequestFactory
	{
		private static RequestFactoryPT2 _instance=null;
		/// <summary>
		/// The private constructor makes this getter the only way to obtain an instance; the first
		/// read creates it and later reads return the stored one.
		/// </summary>
		public static RequestFactoryPT2 Instance
		{
			get 
			{ 
				if(_instance==null)
					return _instance=new RequestFactoryPT2();
				return _instance;
			}
		}

		private RequestFactoryPT2()
		{

		}

		/// <summary>
		/// Uses 26 placeholders, {0} to {25}, in attribute order, so a call needs the session id
		/// plus 25 values exactly in this order. Omitted trailing arguments leave literal {n} text
		/// in the output. DateTime values for timeActivate and timeExpire are formatted by
		/// Utils.DateTimeToString.
		/// </summary>
		public static String REQUEST_CREATE_ORDER =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<order>" +
			"<create lBuySell=\"{1}\" lVolume=\"{2}\" bstrSymbol=\"{3}\" dPrice=\"{4}\" dStopPrice=\"{5}\" lTif=\"{6}\" lCapacity=\"{7}\" lOrdType=\"{8}\" lVolType=\"{9}\" lDisplayQty=\"{10}\" pAcct=\"{11}\" bstrMarket=\"{12}\" bstrPrefMMID=\"{13}\" dPriceOther=\"{14}\" dPriceOther2=\"{15}\" timeActivate=\"{16}\" timeExpire=\"{17}\" lExpMonth=\"{18}\" lExpYear=\"{19}\" dStrikePrice=\"{20}\" lCondType=\"{21}\" lPriceVsSpeed=\"{22}\" lOptType=\"{23}\" trOffset=\"{24}\" marketRange=\"{25}\"/>" +
			"</order>" +
			"</garrivik-request>";

		//To remove an order by order id
		public static String REQUEST_REMOVE_ORDER_ID =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<order>" +
			"<remove token=\"{1}\"/>" +
			"</order>" +
			"</garrivik-request>";

		//To remove orders of a specific symbol by account
		public static String REQUEST_REMOVE_ORDER_SYMBOL =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<order>" +
			"<remove account=\"{1}\" symbol=\"{2}\"/>" +
			"</order>" +
			"</garrivik-request>";

		//To remove orders by account
		public static String REQUEST_REMOVE_ORDER_ACCOUNT =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<order>" +
			"<remove account=\"{1}\"/>" +			
			"</order>" +
			"</garrivik-request>";

		/// <summary>
		/// Takes eight arguments: session, order number, quantity, display quantity, order type,
		/// time in force, price and stop limit.
		/// </summary>
		public static String REQUEST_MODIFY_ORDER =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<order>" +
			"<change bstrOrdNum=\"{1}\" lQuantity=\"{2}\" lDisplayQty=\"{3}\"  lOrdType=\"{4}\" lTif=\"{5}\" dPrice=\"{6}\" dStopLimit=\"{7}\"/>" + 
			"</order>" +
			"</garrivik-request>";

		/// <summary>
		/// Takes five arguments: session, account, symbol, quantity and position id.
		/// </summary>
		public static String REQUEST_REMOVE_POSITION_SYMBOL =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\">" +
			"<position>" +
			"<remove account=\"{1}\" symbol=\"{2}\" quantity=\"{3}\" posid=\"{4}\"/>" +
			"</position>" +
			"</garrivik-request>";

		/// <summary>
		/// dialogid is fixed at -1. The body {2} is element content, so text containing XML-special
		/// characters must be escaped before the call.
		/// </summary>
		public static String REQUEST_TEXT_MESSAGE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +	
			"<message pin=\"{1}\">{2}</message>" +
			"</garrivik-request>";

		/// <summary>
		/// new hides the base field of the same name; the texts are identical, so either one yields
		/// the same request.
		/// </summary>
		public static new String REQUEST_GET_NEWS_CONTENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<get-news>" +
			"<news-id>{1}</news-id>" +
			"</get-news>" +
			"</garrivik-request>";
            
		/// <summary>
		/// begin and end get DateTime formatting when DateTime values are passed. The space after
		/// the root tag is kept in the output.
		/// </summary>
		public static  String REQUEST_GET_REPORT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\"> " +
			"<get-report reporttype=\"{1}\" begin=\"{2}\" end=\"{3}\" userid=\"{4}\" />" +
			"</garrivik-request>";

		/// <summary>
		/// Needs only the session id; unlike the other templates, it has no major or minor
		/// attributes.
		/// </summary>
		public static  String REQUEST_PING = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request sessionid=\"{0}\">" +
			"<ping packet=\"1\"/>" +
			"</garrivik-request>";

		/// <summary>
		/// dialogid is a placeholder here rather than fixed. Takes nine arguments, ending with a
		/// single order id placed as element content.
		/// </summary>
		public static String REQUEST_SLTP_PRICE =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">" +
			"<create>"+
			"<order ordertype=\"{2}\" operationtype=\"{3}\" irrevocable=\"{4}\"  instrumentid=\"{5}\" price=\"{6}\" amount=\"{7}\">"+
			"<orderid>{8}</orderid>"+
			"</order>"+
			"</create>"+
			"</garrivik-request>";

		/// <summary>
		/// {5} is raw element content for a series of orderid elements, such as printOrderIds in
		/// ClosePositionDialog produces. It is inserted as-is, so the nested tags survive.
		/// </summary>
		public static String REQUEST_MUTUAL_CLOSE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">" +
			"<create>"+
			"<order instrumentid=\"{2}\" irrevocable=\"{3}\" ordertype=\"{4}\">{5}</order>"+
			"</create>"+
			"</garrivik-request>";

		/// <summary>
		/// bybroker and irrevocable are fixed in the text. Arguments run session, pin, position id,
		/// instrument, operation type, amount, price, isDelayed and time.
		/// </summary>
		public static String REQUEST_MODIFY_POSITION = 
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			" <create>"+
			"<position bybroker=\"1\" pin=\"{1}\" position-id=\"{2}\" instrumentid=\"{3}\"  operationtype=\"{4}\" amount=\"{5}\" irrevocable=\"0\"  price=\"{6}\"  isDelayed=\"{7}\"  time=\"{8}\" />" +
			" </create>"+
			"</garrivik-request>";

		/// <summary>
		/// Takes five arguments: session, order id, price, the rollback flag and type id.
		/// </summary>
		public static String REQUEST_CREATE_OPERATION = 
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			" <create>"+
			"<operation bybroker=\"1\" order-id=\"{1}\" price=\"{2}\" isRollback=\"{3}\" typeId=\"{4}\" />" +
			" </create>"+
			"</garrivik-request>";
		
		/// <summary>
		/// The confirm and refuse templates below come in pairs. Each confirm carries only the
		/// order id, and the matching refuse adds a comment as {3}, which must be escaped by the
		/// caller.
		/// </summary>
		public static string  REQUEST_CONFIRM_EXECUTE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<confirm-execute>"+
			"<orderid>{2}</orderid>"+
			"</confirm-execute>"+
			"</garrivik-request>";
		
		public static string REQUEST_REFUSE_EXECUTE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<refuse-execute>"+
			"<orderid>{2}</orderid>" +
			"<comment>{3}</comment>" +
			"</refuse-execute>"+
			"</garrivik-request>";
		
		/// <summary>
		/// Price {2} comes before order id {3}, so the arguments are (session, dialog, price,
		/// orderId).
		/// </summary>
		public static string REQUEST_CONFIRM_ORDER_EXECUTED = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<confirm-executed bybroker=\"1\" price=\"{2}\">"+
			"<orderid>{3}</orderid>"+
			"</confirm-executed>"+
			"</garrivik-request>";
		
		public static string  REQUEST_CONFIRM_CREATE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<confirm-create>"+
			"<orderid>{2}</orderid>"+
			"</confirm-create>"+
			"</garrivik-request>";
		
		public static string REQUEST_REFUSE_CREATE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<refuse-create>"+
			"<orderid>{2}</orderid>" +
			"<comment>{3}</comment>" +
			"</refuse-create>"+
			"</garrivik-request>";		
		
		/// <summary>
		/// Despite the name, the element sent is confirm-cancel, and its refuse partner sends
		/// refuse-cancel.
		/// </summary>
		public static string  REQUEST_CONFIRM_REMOVE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<confirm-cancel>"+
			"<orderid>{2}</orderid>"+
			"</confirm-cancel>"+
			"</garrivik-request>";
		
		public static string REQUEST_REFUSE_REMOVE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">"+
			"<refuse-cancel>"+
			"<orderid>{2}</orderid>" +
			"<comment>{3}</comment>" +
			"</refuse-cancel>"+
			"</garrivik-request>";		

		/// <summary>
		/// Theme, content and source are element content, so escape them before the call.
		/// </summary>
		public static string REQUEST_CREATE_NEWS =
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<news>" + 
			"<theme>{1}</theme>"+
			"<content>{2}</content>"+
			"<source>{3}</source>"+
			"</news>" + 
			"</garrivik-request>";	

		/// <summary>
		/// Ask precedes bid, so the arguments are (session, dialog, ask, bid, orderId); float,
		/// double or decimal prices go through Utils.DecimalToString.
		/// </summary>
		public static string REQUEST_PROPOSE_PRICE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"{1}\">" +
			"<propose-price ask=\"{2}\" bid=\"{3}\" orderid=\"{4}\"/>" +
			"</garrivik-request>";

	}  //end of class
}
