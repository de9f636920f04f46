using System.Collections;
using com.bravoro.zendetro.commons.connection;
using Integral;

namespace Vendor
{
    /// <summary>
    /// This class is a dll single entry point. It has to implement below
    /// public methods to be registered
    /// </summary>
    public class VendorServices
    {
        /// <summary>
        /// Gets the quote back file login parameters.
        /// </summary>
        /// <param name="name">The back file provider's name.</param>
        public static Hashtable GetQuoteLoginParameters(string name)
        {
            // Quote and order streams share one parameter set, so both logins show the same
            // addresses, credentials and session ids.
            return GetOrderLoginParameters(name);
        }

        /// <summary>
        /// Gets the order login parameters.
        /// </summary>
        /// <param name="name">Name of the order provider.</param>
        public static Hashtable GetOrderLoginParameters(string name)
        {
            Hashtable paras = new Hashtable();
            // These entries are the defaults offered to the user when the connection is first set
            // up; the user can edit them before connecting.
            paras["address"] = "localhost:2509";
            paras["user"] = "user1";
            paras["password"] = "<password>";
            com.bravoro.zendetro.util.DynProperty dp = null;
            // SortIndex fixes the display order of the session settings, 0 through 6, so the price
            // settings come before the order settings.
            dp = new com.bravoro.zendetro.util.DynProperty("Price Session Name", "Price", 3, "General");
            dp.SortIndex = 0;
            paras["Price"] = dp;
            dp = new com.bravoro.zendetro.util.DynProperty("SenderCompID Price Session", "quote.demo.dev.example", 3, "General");
            dp.SortIndex = 1;
            paras["PriceSenderCompId"] = dp;
            dp = new com.bravoro.zendetro.util.DynProperty("TargetCompId Price Session", "demo.client.fxgrid.integral.com", 3, "General");
            dp.SortIndex = 2;
            paras["PriceTargetCompId"] = dp;

            dp = new com.bravoro.zendetro.util.DynProperty("Orders Session Name", "Order", 3, "General");
            dp.SortIndex = 3;
            paras["Orders"] = dp;
            dp = new com.bravoro.zendetro.util.DynProperty("SenderCompId Orders Session", "order.demo.dev.example", 3, "General");
            dp.SortIndex = 4;
            paras["OrderSenderCompId"] = dp;
            // Only the order session carries a SenderSubId; the price session has no matching
            // entry.
            dp = new com.bravoro.zendetro.util.DynProperty("SenderSubId Orders Session", "demosub", 3, "General");
            dp.SortIndex = 5;
            paras["OrderSenderSubId"] = dp;
            dp = new com.bravoro.zendetro.util.DynProperty("TargetCompId Orders Session", "demo.client.fxgrid.integral.com", 3, "General");
            dp.SortIndex = 6;
            paras["OrderTargetCompId"] = dp;
            return paras;
        }

        /// <summary>
        /// Gets the history login parameters.
        /// </summary>
        /// <param name="name">The provider's name.</param>
        public static Hashtable GetHistoryLoginParameters(string name)
        {
            // A null here differs from the empty table the news method returns, and the host may
            // handle the two cases differently.
            return null;
        }


        /// <summary>
        /// Gets the login parameters of news provider.
        /// </summary>
        /// <param name="name">The provider's name.</param>
        public static Hashtable GetNewsLoginParameters(string name)
        {
            return new Hashtable();
        }

        /// <summary>
        /// Gets this vendor's name .
        /// </summary>
        public static string Name
        {
            get { return "Integral FX"; }
        }

        /// <summary>
        /// Gets all names of this vendor.
        /// </summary>
        public static string[] VendorNames
        {
            get
            {
                // The vendor registers under exactly one name, which is the same string as Name.
                return new string[] { Name };
            }
        }

        /// <summary>
        /// Gets a new quote back file provider instance.
        /// </summary>
        public static IQuoteStream GetQuoteStream(string name)
        {
            // The second argument picks the stream kind: 1 for quotes, 2 for orders and 4 for
            // history.
            return new IntegralMsgProcessor(name, 1);
        }

        /// <summary>
        /// Gets an order file provider instance.
        /// </summary>
        public static IOrderStream GetOrderStream(string name)
        {
            return new IntegralMsgProcessor(name, 2);
        }

        /// <summary>
        /// Gets a new history file provider instance.
        /// </summary>
        public static IHistoryStream GetHistoryStream(string name)
        {
            return new IntegralMsgProcessor(name, 4);
        }

        /// <summary>
        /// No news provider is available; always returns null.
        /// </summary>
        public static INewsStream GetNewsStream(string name)
        {
            return null;
        }
    }
}
