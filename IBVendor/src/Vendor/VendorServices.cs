/*
 * Static entry point that hands out one shared IBMsgProcessor as the quote, order and history
 * stream and describes the login fields to show. Only the key "InteractiveBrokers" is recognised;
 * any other name yields null from the stream getters and the login methods. News streams and news
 * login parameters are always null. The static constructor creates the processor before any member
 * runs, and GetVendorProcessor recreates it if the field has become null.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;

namespace Vendor
{
    public class VendorServices
    {
        static IBVendor.IBMsgProcessor ibProcessor;

        static VendorServices()
        {
            ibProcessor = new IBVendor.IBMsgProcessor("IB");
        }

        /// <summary>
        /// All three stream getters go through here, so the quote, order and history streams are
        /// the same object.
        /// </summary>
        private static IBVendor.IBMsgProcessor GetVendorProcessor(string vendorName)
        {
            switch (vendorName)
            {
                case "InteractiveBrokers":
                    if (ibProcessor == null)
                        ibProcessor = new IBVendor.IBMsgProcessor("IB");
                    return ibProcessor;
                default: return null;
            }
        }

        public static Hashtable GetQuoteLoginParameters(string name)
        {
            // Quote and history logins reuse the order parameters, and each call builds a new
            // Hashtable.
            return GetOrderLoginParameters(name);
        }

        public static Hashtable GetOrderLoginParameters(string name)
        {
            Hashtable result = new Hashtable();
            switch (name)
            {
                case "InteractiveBrokers":
                    // Two entries: a default address string, and a ClientId integer property with
                    // a default of 0, limited to 0 through Int32.MaxValue.
                    result["address"] = "localhost:7496";
                    DynProperty ibClientId = new DynProperty("Client Id", 0, DynProperty.INTEGER, "General");
                    ibClientId.Minimal = 0;
                    ibClientId.Maximal = Int32.MaxValue;
                    ibClientId.SortIndex = 0;
                    result["ClientId"] = ibClientId;
                    break;
                default: return null;
            }
            return result;
        }

        public static Hashtable GetHistoryLoginParameters(string name)
        {
            return GetOrderLoginParameters(name);
        }

        public static Hashtable GetNewsLoginParameters(string name)
        {

            return null;
        }

        public static string Name
        {
            // This display name has a space, so passing it to the getters returns null; lookups
            // must use a VendorNames entry.
            get { return "Interactive Brokers"; }
        }

        public static string[] VendorNames
        {
            get { return new string[] { "InteractiveBrokers" }; }
        }

        public static IQuoteStream GetQuoteStream(string name)
        {
            return GetVendorProcessor(name);
        }

        public static IOrderStream GetOrderStream(string name)
        {
            return GetVendorProcessor(name);
        }

        public static IHistoryStream GetHistoryStream(string name)
        {
            return GetVendorProcessor(name);
        }

        public static INewsStream GetNewsStream(string name)
        {
            return null;
        }

    }
}
