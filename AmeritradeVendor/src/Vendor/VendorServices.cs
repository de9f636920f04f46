/*
 * Maps a vendor name to connection settings and stream objects for that vendor, and "Ameritrade"
 * is the only name any method here recognises. A caller can read Name or VendorNames and pass that
 * string to the Get...LoginParameters methods, which return address, user and password entries.
 * The same string passed to the Get...Stream methods returns a LORDATECMsgProcessor set up for
 * quote, order or history traffic. Nothing is cached or shared between calls.
 */
using System.Collections;
using System.Xml.Schema;
using DortaDor;
using com.bravoro.zendetro.commons.connection;

namespace Vendor
{
	/// <summary>
	/// Summary description for VendorServices.
	/// </summary>
	public class VendorServices
	{
		#region GetQuoteLoginParameters()
		/// <summary>
		/// The switch compares strings exactly and case-sensitively, so any other name, including
		/// null, falls through to return null and callers must check the result.
		/// </summary>
		public static System.Collections.Hashtable GetQuoteLoginParameters(string name)
		{
			switch (name)
			{
				case "Ameritrade":
				{
                    // A new table is built on every call, so a caller can change its entries
                    // without affecting later calls.
                    Hashtable h = new Hashtable();
                    // these values as needed
                    h["address"] = "apis.tdameritrade.com"; // hostname
                    h["user"] = ""; // username
                    h["password"] = ""; // password
                    return h;
				}
			}
			return null;
		}
		#endregion

		#region GetOrderLoginParameters()
		/// <summary>
		/// Returns the same keys and values as GetQuoteLoginParameters, in its own new table.
		/// </summary>
		public static System.Collections.Hashtable GetOrderLoginParameters(string name)
		{
			switch(name)
			{
				case "Ameritrade":
                {
                    Hashtable h = new Hashtable();
                    // these values as needed
                    h["address"] = "apis.tdameritrade.com"; // hostname
                    h["user"] = ""; // username
                    h["password"] = ""; // password
                    return h;
                }
            }
			return null;
		}
		#endregion

        #region GetHistoryLoginParameters()
        public static System.Collections.Hashtable GetHistoryLoginParameters(string name)
        {
            switch(name)
            {
                case "Ameritrade":
                {
                    Hashtable h = new Hashtable();
                    // these values as needed
                    h["address"] = "apis.tdameritrade.com"; // hostname
                    h["user"] = ""; // username
                    h["password"] = ""; // password
                    return h;
                }
            }
            return null;
        }
        #endregion

        #region GetNewsLoginParameters()
        /// <summary>
        /// Ignores the name and always returns null, so no vendor here has news login settings.
        /// </summary>
        public static System.Collections.Hashtable GetNewsLoginParameters(string name)
		{
			return null;
		}
		#endregion

		#region Name
		public static string Name
		{
			get 
            { 
                // Insert your vendor name here
                return "Ameritrade"; 
            }
		}
		#endregion

		#region VendorNames 
		/// <summary>
		/// Lists the names the Get methods accept, so it has to match their case labels, because a
		/// listed name with no matching case gets null.
		/// </summary>
		public static string[] VendorNames
		{
			get 
            {
                // Insert an entry for each of the vendor names
				string[] ret = new string[1];
                ret[0] = "Ameritrade";
                return ret;
            }

		}
		#endregion

		#region GetQuoteStream();
		public static IQuoteStream GetQuoteStream(string name)
		{
			switch(name)
			{
                case "Ameritrade":
				{
					// Each call creates a new processor. The ConnectorType argument is what makes
					// the one class act as a quote, order or history connection.
					return new LORDATECMsgProcessor(name, LORDATECMsgProcessor.ConnectorType.Quote);
				}
			}
			return null;
		}
		#endregion

		#region GetOrderStream()
		public static IOrderStream GetOrderStream(string name)
		{
			switch(name)
			{
                case "Ameritrade":
				{
					return new LORDATECMsgProcessor(name, LORDATECMsgProcessor.ConnectorType.Order);
				}
			}
			return null;
		}
		#endregion
		
        #region GetHistoryStream()
        public static IHistoryStream GetHistoryStream(string name)
        {
            switch(name)
            {
                case "Ameritrade":
                {
                    return new LORDATECMsgProcessor(name, LORDATECMsgProcessor.ConnectorType.History);
                }
            }
            return null;
        }
        #endregion

        #region GetNewsStream()
        /// <summary>
        /// Always returns null for any name, in line with GetNewsLoginParameters.
        /// </summary>
        public static INewsStream GetNewsStream(string name)
		{
			return null;
		}
		#endregion
	}
}
