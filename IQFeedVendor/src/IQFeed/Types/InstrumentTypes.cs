/*
 * Maps numeric instrument type codes, stored as the strings "1" to "16", to readable names in a
 * table built once by the static constructor.
 */
using System;
using System.Collections;

namespace IQFeed.Types
{
    class InstrumentTypes
    {
        static Hashtable dict;
        static InstrumentTypes()
        {
            dict = new Hashtable();

            dict["1"] = "Stock";
            dict["2"] = "Index/Equity Option"; 
            dict["3"] = "Mutual Fund";
            dict["4"] = "Money Market Fund";
            dict["5"] = "Bond";
            dict["6"] = "Index";
            dict["7"] = "Market Statistic";
            dict["8"] = "Future";
            dict["9"] = "Future Option";
            dict["10"] = "Future Spread";
            dict["11"] = "Spot (Cash) Price";
            dict["12"] = "Forward";
            dict["13"] = "Calculated Statistic";
            dict["14"] = "Calculated Strip";
            dict["15"] = "Single Stock Future";
            dict["16"] = "Foreign Monetary Exchange" ;
        }

        public static string getMessageType(string key)
        {
            // Trimming lets " 8 " match "8" and return "Future". An unlisted code such as "08" or
            // "17" returns "unknown", while a null key throws on Trim.
            key = key.Trim();
            if (!dict.ContainsKey(key))
                return "unknown";
            return (string)dict[key];
        }
    }
}
