/*
 * Static members that give the vendor's display name, its login settings and its stream objects.
 * Both login tables come from GetOrderLoginParameters, whose keys are the ones
 * HotspotMsgProcessor.Connect reads. A key renamed in only one place therefore makes Connect fall
 * back to its default. Quote, order and history streams are each a new HotspotMsgProcessor in the
 * matching mode. History login parameters are null, news login parameters are an empty table, and
 * the news stream is null.
 */
using System.Collections;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;

namespace Vendor
{
    public class VendorServices
    {
        #region Methods
        /// <summary>
        /// Quote and order logins share one table, so the settings of both sessions appear for
        /// either.
        /// </summary>
        public static System.Collections.Hashtable GetQuoteLoginParameters(string name)
        {
            return GetOrderLoginParameters(name);
        }

        /// <summary>
        /// Builds eleven DynProperty entries of the Login type in the General group, with SortIndex
        /// 0 to 10 in the order they are added. The order is price sender, target and address,
        /// price logon and password, then order sender, sub id, target, address, logon and
        /// password. timeOut is not among them, so Connect uses its 10000 default unless the caller
        /// adds an int under that key.
        /// </summary>
        public static System.Collections.Hashtable GetOrderLoginParameters(string name)
        {
            Hashtable parameters = new Hashtable();

            // Each entry's default is the same as the fallback Connect uses for that key.
            DynProperty p = new DynProperty("SenderCompID Price Session",
                                             "DATA-FIX-BRAVORO", 
                                             DynPropertyType.Login, 
                                             "General");             p.SortIndex = 0;            parameters["PriceSenderCompId"] = p;            p = new DynProperty("TargetCompId Price Session",
                 "HSFX-FIX-BRIDGE",
                 DynPropertyType.Login, 
                 "General");             p.SortIndex = 1;            parameters["PriceTargetCompId"] = p;            p = new DynProperty("Price Session Address",
                 "203.0.113.24:9001",
                 DynPropertyType.Login, 
                 "General");             p.SortIndex = 2;            parameters["Price"] = p;

            p = new DynProperty("Price Logon id", "bravoro", 
                                DynPropertyType.Login, 
                                "General"); 
            p.SortIndex = 3; 

            parameters["PriceLogon"] = p;             p = new DynProperty("Price Password", "YOUR_PASSWORD", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 4;            parameters["PricePassword"] = p;             p = new DynProperty("SenderCompId Orders Session", "bravoro", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 5;            parameters["OrderSenderCompId"] = p;             p = new DynProperty("SenderSubId Orders Session", "pfsoftfix", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 6; 

            parameters["OrderSenderSubId"] = p;             p = new DynProperty("TargetCompId Orders Session", "FixServer", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 7; 

            // The address has the form host:port, which Connect splits at the colon.
            parameters["OrderTargetCompId"] = p;             p = new DynProperty("Orders Session Address", "203.0.113.24:8005", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 8;            parameters["Orders"] = p;             p = new DynProperty("Orders Logon id", "pfsoftfix", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 9;            parameters["OrdersLogon"] = p;             p = new DynProperty("Orders Password", "YOUR_PASSWORD", 
                                 DynPropertyType.Login, 
                                 "General"); 
            p.SortIndex = 10;            parameters["OrdersPassword"] = p;             return parameters;
        }

        public static System.Collections.Hashtable GetHistoryLoginParameters(string name)
        {
            // Returns null rather than an empty table, unlike GetNewsLoginParameters.
            return null;
        }

        public static System.Collections.Hashtable GetNewsLoginParameters(string name)
        {
            return new Hashtable();
        }

        #endregion

        #region Properties

        public static string Name
        {
            get
            {
                return "Hotspot FXi";
            }
        }

        public static string[] VendorNames
        {
            get
            {
                // A one-element array holding Name.
                string[] names = new string[1];
                names[0] = Name;
                return names;
            }
        }

        public static global::com.bravoro.zendetro.commons.connection.IQuoteStream GetQuoteStream(string name)
        {
            // Each call returns a new processor in quote mode, with its own sessions built when it
            // connects.
            return new HotspotVendor.HotspotMsgProcessor(name, (int)TTVendor.TTProcessMode.Quote);
        }

        public static global::com.bravoro.zendetro.commons.connection.IOrderStream GetOrderStream(string name)
        {
            // Each call returns a new processor in order mode.
            return new HotspotVendor.HotspotMsgProcessor(name, (int)TTVendor.TTProcessMode.Order);
        }

        public static global::com.bravoro.zendetro.commons.connection.IHistoryStream GetHistoryStream(string name)
        {
            return new HotspotVendor.HotspotMsgProcessor(name, (int)TTVendor.TTProcessMode.History);
        }

        public static global::com.bravoro.zendetro.commons.connection.INewsStream GetNewsStream(string name)
        {
            // No news stream is offered, so callers get null.
            return null;
        }
        #endregion
    }
}
