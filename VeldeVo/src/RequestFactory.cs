/*
 * Holds the XML request templates for session, subscription, account and news calls, plus
 * query-string templates, and fills them by numbered placeholders. GetRequest replaces each {i}
 * with the parameter at index i, formatting numbers and dates through Utils and escaping other
 * values for XML unless they are wrapped in Markup. The ArrayList overload copies its items into
 * an array and defers to the same method. Every XML template puts the session id at {0} and
 * dialogid -1 on its garrivik-request root.
 */
using System;
using System.Collections;
using System.Security;
using com.bravoro.zendetro.util;

namespace VeldeVo
{
	/// <summary>
	/// Summary description for RequestFactory.
	/// </summary>
	public class RequestFactory : IRequestFactory
	{
        /// <summary>
        /// Query-string templates for the price methods, with login and password always at {0} and
        /// {1}.
        /// </summary>
        public const String SOAP_GetUserPrices = "method=getUserPrice&login={0}&password={1}&userGroupId={2}&instruments={3}&routes={4}&inheritRoute={5}";
        public const String SOAP_AddNewQuote = "method=addQuote&login={0}&password={1}&instrumentName={2}&bid={3}&ask={4}&bidSize={5}&askSize={6}&routeName={7}";
        public const String SOAP_SetUserPrice = "method=setUserPrice&login={0}&password={1}&userGroupId={2}&instrument={3}&route={4}&spreadMode={5}&spread={6}&bidShift={7}&askShift={8}&lastUpd={9}";
        public const String SOAP_RemoveUserPrice = "method=removeUserPrice&login={0}&password={1}&userGroupId={2}&instrument={3}&route={4}";


        public RequestFactory()
		{

		}


		/// <summary>
		/// Create XML request for send to vendor.
		/// </summary>    
		/// <param name="request">XML template for request.</param>
		/// <param name="parameters">Parameters for request message, escaped as XML text; a Markup goes in as it is.</param>
		/// <returns>XML request.</returns>
		public virtual string GetRequest(string request, params object[] parameters)
		{
			// A null array returns the template unchanged; placeholders with no matching parameter
			// stay in the text as written.
			if ( parameters != null )	
				for(int i=0; i<parameters.Length; i++) 
				{
					string temp="";
					// Single and Double are cast to decimal before formatting; a NaN, infinite or
					// out-of-range value makes that cast throw OverflowException.
					if(parameters[i] is Single)
					{
						temp = Utils.DecimalToString((decimal)(Single)parameters[i]);
					}
					else if(parameters[i] is Double)
					{
						temp = Utils.DecimalToString((decimal)(Double)parameters[i]);
					}
					else if(parameters[i] is Decimal)
					{
						temp = Utils.DecimalToString((decimal)parameters[i]);
					}
					else if(parameters[i] is DateTime)
					{
						temp = Utils.DateTimeToString((DateTime)parameters[i]);
					}
                    else
                    {
                        // A null element reaches ToString here and throws NullReferenceException.
                        temp = parameters[i] is Markup ? parameters[i].ToString() : SecurityElement.Escape(parameters[i].ToString());
                    }
            
					// Replace swaps every occurrence, and "{1}" does not match inside "{10}"
					// because "{1" is followed by "0" there, not "}"; for example parameter 0 =
					// "abc" turns sessionid="{0}" into sessionid="abc".
					request = request.Replace("{" + i + "}", temp);
				}
			return request;
		}

        /// <summary>
        /// XML that a caller builds, escaping its own values, for a request parameter.
        /// </summary>
        public class Markup
        {
            private readonly String xml;
            /// <summary>
            /// ToString returns the text unchanged, and that is what GetRequest inserts for a
            /// Markup.
            /// </summary>
            public Markup(String xml) { this.xml = xml; }
            public override String ToString() { return xml; }
        }

        public virtual string GetRequest(string request, ArrayList parameters)
        {
            // Arraylist to object[]
            object[] objs = new object[parameters.Count];
            // A null list throws on Count before this; copying makes each item go through the same
            // per-type formatting as the params overload.
            parameters.CopyTo(objs);

            return GetRequest(request, objs);
        }

        /// <summary>
        /// Returns the shared static template; its client element is fixed at 5, so it has no {2}
        /// and a value passed at index 2 is not placed.
        /// </summary>
        public virtual String START_SESSION_REQUEST
        {
            get
            {
                return startSessionRequest;
            }
        }

        // Request factory values. {0}-Login, {1}-Password, {2}-Production client name, 
        // {3}-Client version, {4}-Client mode
        private static String startSessionRequest="<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
            "<garrivik-request major=\"1\" minor=\"0\" sessionid=\"\" dialogid=\"-1\" >"+
            "<session-start>"+
                "<username>{0}</username>"+
                "<password>{1}</password>"+
                "<client>5</client>"+
                "<version>{3}</version>"+
                "<mode>{4}</mode>"+
            "</session-start>"+
            "</garrivik-request>";
		/// <summary>
		/// The templates are static fields shared by all instances, each filled by passing the
		/// session id first.
		/// </summary>
		public static  String REQUEST_END_SESSION =  "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<session-end/>" +
			"</garrivik-request>";
		/// <summary>
		/// Parameter order differs from element order: {1} is typeid, {2} the instrument id and {3}
		/// the route.
		/// </summary>
		public static  String REQUEST_INSTRUMENT_SUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<subscribe typeid=\"{1}\" route=\"{3}\">" +
			"<instrumentid>{2}</instrumentid>" +
			"</subscribe>" +
			"</garrivik-request>";

		/// <summary>
		/// Adds expiry day, month and year at {3}, {4} and {5}, strike price at {6} and option type
		/// at {7}; a decimal or double strike goes through Utils.DecimalToString.
		/// </summary>
		public static  String REQUEST_INSTRUMENT_OPTION_SUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<subscribe typeid=\"{1}\" lExpDay =\"{3}\" lExpMonth =\"{4}\" lExpYear =\"{5}\"  dStrikePrice =\"{6}\" lOptType =\"{7}\">" +
			"<instrumentid>{2}</instrumentid>" +
			"</subscribe>" +
			"</garrivik-request>";

		public static  String REQUEST_INSTRUMENT_UNSUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<unsubscribe typeid=\"{1}\" route=\"{3}\">" +
			"<instrumentid>{2}</instrumentid>" +
			"</unsubscribe>" +
			"</garrivik-request>";

		public static  String REQUEST_INSTRUMENT_OPTION_UNSUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<unsubscribe typeid=\"{1}\" lExpDay =\"{3}\" lExpMonth =\"{4}\" lExpYear =\"{5}\"  dStrikePrice =\"{6}\" lOptType =\"{7}\">" +
			"<instrumentid>{2}</instrumentid>" +
			"</unsubscribe>" +
			"</garrivik-request>";


		/// <summary>
		/// {1} is the body between the subscribe tags and {2} the typeid; element markup for {1}
		/// must be passed as a Markup, or GetRequest escapes it into text.
		/// </summary>
		public static  String REQUEST_INSTRUMENTGROUP_SUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<subscribe typeid=\"{2}\">{1}</subscribe>" +
			"</garrivik-request>";

		public static  String REQUEST_INSTRUMENTGROUP_UNSUBSCRIBE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<unsubscribe typeid=\"{2}\">{1}</unsubscribe>" +
			"</garrivik-request>";


		/// <summary>
		/// {1} is the pin, {2} the old password and {3} the new one, each escaped by GetRequest.
		/// </summary>
		public static  String REQUEST_CHANGE_PASSWORD =  
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" + 
			"<change-password>" + 
			"<pin>{1}</pin>" +
			"<old-password>{2}</old-password>" +
			"<new-password>{3}</new-password>" +
			"</change-password>" +
			"</garrivik-request>";

 		/// <summary>
 		/// {1} is the table name, {2} the page number and {3} the maximum row count.
 		/// </summary>
 		public static  String REQUEST_GET_TABLE = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			" <get-table tablename=\"{1}\" pagenum=\"{2}\" maxrows=\"{3}\" />" +
			"</garrivik-request>";

		/// <summary>
		/// Takes ten parameters: search attributes at {1} to {6}, the search string at {7} and the
		/// range bounds at {8} and {9}; a bound passed as DateTime is formatted by
		/// Utils.DateTimeToString.
		/// </summary>
		public static  String REQUEST_GET_NEWS = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + 
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<get-news>" + 
			"<search content=\"{1}\" isEvents=\"{2}\" symbol=\"{3}\" category=\"{4}\" source=\"{5}\" priority=\"{6}\" uppercase=\"0\">" +
			"<string>{7}</string>" +
			"<range begin=\"{8}\" end=\"{9}\"/>" +
			"</search>" +
			"</get-news>" +
			"</garrivik-request>";

		public static  String REQUEST_UPDATE_PROPERTY = 
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<property>" +
			"<name>{1}</name>" +
			"<value>{2}</value>" +
			"</property>" +
			"</garrivik-request>";

		public static  String REQUEST_KILL_SESSION = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<kill>" +
			"<login>{1}</login>" +
			"</kill>" +
			"</garrivik-request>";

		/// <summary>
		/// {1} fills the brokerPin attribute and {2} the text of the lock element.
		/// </summary>
		public static  String REQUEST_LOCK_USER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<lock brokerPin=\"{1}\">{2}</lock>" +
			"</garrivik-request>";
		
		public static  String REQUEST_UNLOCK_USER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<release>{1}</release>" +
			"</garrivik-request>";


		/// <summary>
		/// Reuses the get-news element with a news-id child in place of a search.
		/// </summary>
		public static  String REQUEST_GET_NEWS_CONTENT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
			"<garrivik-request major=\"1\" minor=\"0\" sessionid=\"{0}\" dialogid=\"-1\">" +
			"<get-news>" +
			"<news-id>{1}</news-id>" +
			"</get-news>" +
			"</garrivik-request>";



	}  //end of class
}
