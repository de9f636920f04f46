using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.util;
using System.Collections;

namespace Vendor
{
    /// <summary>
    /// Entry point of trading vendor. 
    /// </summary>
    public class VendorServices
    {
        /// <summary>
        /// One shared instance is kept per COM-based vendor, so the SDK's quote, order and history
        /// streams are all the same object, and likewise for "MIROLIA II".
        /// </summary>
        private static DalriRia.MiroliaComVendor mCachedMiroliaComVendor = null;
        private static DalriRia.MiroliaComVendor mCachedMiroliaComVendor2 = null;

        #region public static methods

        /// <summary>
        /// Login parameters collected for an individual quote stream from
        /// user. Values in this returned hashtable are a data structure of com.bravoro.zendetro.util.DynProperty.
        /// </summary>
        /// <param name="name"></param>
        public static Hashtable GetQuoteLoginParameters(string name)
        {
            Hashtable ht = new Hashtable();
            switch (name)
            {
                case "MIROLIA Direct":
                    //Default login parameters for MIROLIA-direct-login
                    //newly added on 10/19/2007
                    ht["address"] = "203.0.113.10:5030";
                    ht["user"] = "";
                    ht["password"] = "";

                    //These properties are not queried from individual vendors
                    //but simply from all vendors.
                    ht["memId"] = new DynProperty("Member id", 425, DynProperty.INTEGER, "General");
                    ht["hostVersion"] = new DynProperty("Host version", "0", DynProperty.STRING, "General");
                    break;
                case "MIROLIA SDK":
                    ht["user"] = "";
                    ht["password"] = "";

                    //These properties are not queried from individual vendors
                    //but simply from all vendors.
                    ht["memId"] = new DynProperty("Member id", 425, DynProperty.INTEGER, "General");
                    ht["hostVersion"] = new DynProperty("Host version", "0", DynProperty.STRING, "General");

                    break;
                case "MIROLIA II":
                    ht["user"] = "";
                    ht["password"] = "";
                    // Only the "MIROLIA II" quote login carries a password hash setting.
                    ht["encryptPass"] = new DynProperty("Password hash", "MIROLIA_HASH", DynProperty.STRING, "General");
                    //These properties are not queried from individual vendors
                    //but simply from all vendors.
                    ht["memId"] = new DynProperty("Member id", 425, DynProperty.INTEGER, "General");
                    ht["hostVersion"] = new DynProperty("Host version", "0", DynProperty.STRING, "General");
                    break;
             }

            return ht;
        }

        /// <summary>
        /// Login parameters collected for order stream from user.
        /// Values in this returned hashtable are a data structure of com.bravoro.zendetro.util.DynProperty.
        /// </summary>
        /// <param name="name"></param>
        public static Hashtable GetOrderLoginParameters(string name)
        {
            Hashtable ht = new Hashtable();
            switch (name)
            {
                case "MIROLIA Direct":
                    //MIROLIA-direct login does not require hashtable.
                    return null;
                case "MIROLIA SDK":
                    ht["user"] = "";
                    ht["password"] = "";

                    //These properties are not queried from individual vendors
                    //but simply from all vendors.
                    ht["memId"] = new DynProperty("Member id", 425, DynProperty.INTEGER, "General");
                    ht["hostVersion"] = new DynProperty("Host version", "0", DynProperty.STRING, "General");
                    ht["historyAddress"] = new DynProperty("History address", "203.0.113.20:1776", DynProperty.STRING, "General");
                    ht["historyLogin"] = new DynProperty("History login", "", DynProperty.STRING, "General");
                    ht["historyPassword"] = new DynProperty("History password", "", DynProperty.PASSWORD, "General");
                    break;
                case "MIROLIA II":
                    ht["user"] = "";
                    ht["password"] = "";
                    
                    //These properties are not queried from individual vendors
                    //but simply from all vendors.
                    ht["memId"] = new DynProperty("Member id", 425, DynProperty.INTEGER, "General");
                    ht["hostVersion"] = new DynProperty("Host version", "0", DynProperty.STRING, "General");
                    // The "MIROLIA II" order login also collects the quote and history
                    // credentials, because a single object serves all three streams.
                    ht["quoteAddress"]=new DynProperty("Quote address","203.0.113.10:5030", DynProperty.STRING, "General");
                    ht["quoteLogin"] = new DynProperty("Quote login", "", DynProperty.STRING, "General");
                    ht["quotePassword"] = new DynProperty("Quote password", "", DynProperty.PASSWORD, "General");
                    ht["quoteEncryptPass"] = new DynProperty("Quote password hash", "MIROLIA_HASH", DynProperty.STRING, "General");
                    ht["historyAddress"] = new DynProperty("History address", "203.0.113.20:1776", DynProperty.STRING, "General");
                    ht["historyLogin"] = new DynProperty("History login", "", DynProperty.STRING, "General");
                    ht["historyPassword"] = new DynProperty("History password", "", DynProperty.PASSWORD, "General");
                    break;
            }
            return ht;
        }

        /// <summary>
        /// Login parameters collected for history stream from user.
        /// Values in this returned hashtable are a data structure of com.bravoro.zendetro.util.DynProperty.
        /// </summary>
        /// <param name="name"></param>
        public static Hashtable GetHistoryLoginParameters(string name)
        {
            Hashtable ht = new Hashtable();

            switch (name)
            {
                case "MIROLIA Direct":
                case "MIROLIA II":
                case "MIROLIA SDK":
                    //Default login parameters for historical stream.
                    ht["address"] = "203.0.113.20:1776";
                    ht["user"] = "";
                    ht["password"] = "";
                    break;
                //quote, order and history streams have only one login page showed out
                //in login prospect. No further messages are popped up.
            }

            return ht;
        }

        public static Hashtable GetNewsLoginParameters(string name)
        {
            //no ntf impl yet in MBTV
            return null;
        }
        
        public static string Name
        {
            // This name differs from the names in VendorNames, and the stream factories match only
            // the VendorNames values.
            get { return "MBTrading"; }
        }

        public static string[] VendorNames
        {
            get
            {
                // These exact strings are the keys used by every Get…Parameters and Get…Stream
                // switch, so renaming one means changing all of them.
                return new string[] { "MIROLIA Direct", "MIROLIA SDK", "MIROLIA II" };
            }
        }

        public static IQuoteStream GetQuoteStream(string name)
        {
            switch (name)
            {
                case "MIROLIA Direct":
                    // A new message processor is created on each call, unlike the cached COM
                    // vendors.
                    return new DalriRia.MIROLIAMsgProcessor(name);
                case "MIROLIA SDK":
                    return GetMiroliaComVendor();
                case "MIROLIA II":
                    return GetMiroliaComVendor2();
            }
            return null;
        }

        private static DalriRia.MiroliaComVendor GetMiroliaComVendor()
        {
            if (mCachedMiroliaComVendor != null)
                return mCachedMiroliaComVendor;

            return mCachedMiroliaComVendor = new DalriRia.MiroliaComVendor("MIROLIA Com Vendor");
        }

        private static DalriRia.MiroliaComVendor GetMiroliaComVendor2()
        {
            // The cache check and the assignment are not locked, so concurrent first calls can
            // create two instances.
            if (mCachedMiroliaComVendor2 != null)
                return mCachedMiroliaComVendor2;

            // The declared type is the base class, so MiroliaInterface2 is used through
            // MiroliaComVendor.
            DalriRia.MiroliaComVendor miroliaComVendor = new DalriRia.MiroliaInterface2(
                "MIROLIA Com Vendor II");
            mCachedMiroliaComVendor2 = miroliaComVendor;
            return miroliaComVendor;
        }

        public static IOrderStream GetOrderStream(string name)
        {
            switch (name)
            {
                case "MIROLIA Direct":
                    // A new order stream is created on each call.
                    return new DalriRia.MiroliaOrderStream("Interserver order stream", 2);
                case "MIROLIA SDK":
                    return GetMiroliaComVendor();
                case "MIROLIA II":
                    return GetMiroliaComVendor2();
            }
            return null;
        }

        /// <summary>
        /// Get history stream of MIROLIA Quantitative Systems.
        /// </summary>
        public static IHistoryStream  GetHistoryStream(string name)
        {
            switch (name)
            {
                case "MIROLIA Direct":
                    return new DalriRia.MIROLIAFixHistoryStream(name);
                case "MIROLIA SDK":
                    return GetMiroliaComVendor();
                case "MIROLIA II":
                    return GetMiroliaComVendor2();
            }
            return null;
        }

        public static INewsStream GetNewsStream(string name)
        {
            //no ntf impl in MBTV yet.
            return null;
        }
        #endregion
    }
}
