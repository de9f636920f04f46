/*
 * Exposes the vendor's name, the two feed names it offers, the login parameters each feed asks
 * for, and the stream object that serves a chosen feed. Quote, order and history streams all come
 * from one factory, GetStream, which picks a stream class by comparing the feed name with the two
 * constants. News is not served, so both news methods return null.
 */
using System;
using System.Collections;

using com.bravoro.zendetro.util;

namespace Vendor
{
    public class VendorServices
    {
        #region lists of vendor names
        private const string YAHOOName = "Yahoo!Finance";
        private const string GoogleName = "GoogleFinance";
        #endregion

        #region  Login to server UI
        public static System.Collections.Hashtable GetQuoteLoginParameters(string name)
        {
            Hashtable parameters = new Hashtable();

            // The delay defaults to 30 seconds, steps by 1 and may not go below 1. It is stored
            // under the key quotesDelay.
            DynProperty delay = new DynProperty("Quotes Delay (in sec)", 30,  DynProperty.INTEGER, "General");
            delay.DecimalPlaces = 1;
            delay.Increment = 1.0;
            delay.Minimal = 1.0;
            parameters["quotesDelay"] = delay;

            return parameters;
        }

        public static System.Collections.Hashtable GetOrderLoginParameters(string name)
        {
            // Quote parameters are copied first and history parameters second, so on a shared key
            // the history value wins. GetHistoryLoginParameters returns an empty table, so the
            // result holds just quotesDelay.
            Hashtable quoteParams = GetQuoteLoginParameters(name);
            Hashtable historyParams = GetHistoryLoginParameters(name);
            Hashtable parameters = new Hashtable();
            foreach (object key in quoteParams.Keys)
            {
                parameters[key] = quoteParams[key];
            }
            foreach (object key in historyParams.Keys)
            {
                parameters[key] = historyParams[key];
            }
            return parameters;
        }

        public static Hashtable GetHistoryLoginParameters(string name)
        {
            Hashtable parameters = new Hashtable();
            return parameters;
        }

        public static Hashtable GetNewsLoginParameters(string name)
        {
            return null;
        }
        #endregion
        
        #region Get Vendor Services
        public static String Name
        {
            get { return "FinanceVendor";}
        }

        public static String[] VendorNames
        {
            get { return new String[]{YAHOOName, GoogleName}; }
        }

        private static com.bravoro.zendetro.commons.connection.ISingleStream GetStream(string name)
        {
            // Names are compared exactly and with case. Any other name, null included, makes all
            // three Get...Stream methods return null.
            if (name == YAHOOName)
                return new @abstract.YahooFinanceStream();
            else if (name == GoogleName)
            {
                return new YHOOVendor.YahooFeed();
            }
            return null;
        }

        public static com.bravoro.zendetro.commons.connection.IQuoteStream GetQuoteStream(string name)
        {
            // ISingleStream converts implicitly here and in the two methods below, so it derives
            // from the quote, order and history stream interfaces.
            return GetStream(name);
        }
        public static com.bravoro.zendetro.commons.connection.IOrderStream GetOrderStream(string name)
        {
            return GetStream(name);
        }

        public static com.bravoro.zendetro.commons.connection.IHistoryStream GetHistoryStream(string name)
        {
            return GetStream(name);
        }

        public static com.bravoro.zendetro.commons.connection.INewsStream GetNewsStream(string name)
        {
            return null;
        }
        #endregion

    }
}
