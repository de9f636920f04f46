/*
 * Static factory that hands a host the login settings and stream objects for one vendor. Quote,
 * order and history streams all come from PATSMsgProcessor, built with the caller's name and a
 * different integer for each kind, while news yields no stream. Login settings are Hashtables
 * keyed by string. The order table adds DynProperty entries for connection endpoints and two
 * boolean options.
 */
using System.Collections;

using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using PATSVendor;

namespace Vendor
{
    /// <summary>
    /// Needed methods for generating connections
    /// </summary>
    public class VendorServices
    {
        static public Hashtable GetQuoteLoginParameters(string name)
        {
            // Holds only plain string credentials, with no DynProperty entries.
            Hashtable p=new Hashtable();

            p["user"]="DEMOUSER";
            p["password"]="<password>";            
        
            return p;
        }

        static public Hashtable GetOrderLoginParameters(string name)
        {
            Hashtable p=new Hashtable();

            p["user"]="DEMOUSER";
            p["password"]="<password>";


            DynProperty dp;

            // Each DynProperty is stored under a short key, while its first argument is the label
            // it carries.
            dp=new DynProperty("Host", "203.0.113.85:3000", DynProperty.STRING, "General");
            p["Host"]=dp;
            dp=new DynProperty("Price", "203.0.113.89:2000", DynProperty.STRING, "General");
            p["Price"]=dp;
            dp=new DynProperty("Download trade data", true, DynProperty.BOOLEAN, "General");
            // The key "Reset" differs from its label "Download trade data", so lookups must use
            // "Reset".
            p["Reset"]=dp;
            dp=new DynProperty("Test mode", true, DynProperty.BOOLEAN, "General");
            p["TestMode"]=dp;
        
            return p;
        }

        static public Hashtable GetHistoryLoginParameters(string name)
        {
            // Returns null, unlike the news method, which returns an empty table, so callers must
            // check for null.
            return null;
        }

        static public Hashtable GetNewsLoginParameters(string name)
        {
            return new Hashtable();
        }

        /// <summary>
        /// Returns the vendor's name
        /// </summary>
        static public string Name
        {
            get
            {
                return "PatSystems";
            }
        }

        /// <summary>
        /// Returns an array with the service names submited by the vendor
        /// </summary>
        static public string[] VendorNames
        {
            get{
                // Always holds exactly one service name.
                string[] names=new string[1];
                names[0]="PATS";
                return names;
            }
        }


        //provides quote connection
        static public IQuoteStream GetQuoteStream(string name)
        {
            return new PATSMsgProcessor(name,1);
        }

        static public IOrderStream GetOrderStream(string name)
        {
            return new PATSMsgProcessor(name,2);
        }

        static public IHistoryStream GetHistoryStream(string name)
        {
            return new PATSMsgProcessor(name,4);
        }

        static public INewsStream GetNewsStream(string name)
        {
            // Null, so callers must check the news stream before use.
            return null;
        }
    }
}
