/*
 * Static entry points that give callers this vendor's name, its login settings and its stream
 * objects. The quote, order and history login tables are built fresh on each call with the same
 * three entries, and the news one is empty. The login getters ignore their name argument. The
 * quote, order and history streams are each a new IQFMsgProcessor, differing only in the number
 * passed with the name.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.commons.connection;
using IQFVendor;

namespace Vendor
{
	public class VendorServices
	{
		public static Hashtable GetQuoteLoginParameters(string name)
		{
			Hashtable prop = new Hashtable();
			prop["address"] = "localhost:5009,9200,9100";
			prop["user"] = "YOUR_USER_ID";
			prop["password"] = "YOUR_PASSWORD";
			return prop;
		}

		public static Hashtable GetOrderLoginParameters(string name)
		{
			Hashtable prop = new Hashtable();
			prop["address"] = "localhost:5009,9200,9100";
			prop["user"] = "YOUR_USER_ID";
			prop["password"] = "YOUR_PASSWORD";
			return prop;
		}

		public static Hashtable GetHistoryLoginParameters(string name)
		{
			Hashtable prop = new Hashtable();
			prop["address"] = "localhost:5009,9200,9100";
			prop["user"] = "YOUR_USER_ID";
			prop["password"] = "YOUR_PASSWORD";
			return prop;
		}

		public static Hashtable GetNewsLoginParameters(string name)
		{
			return new Hashtable();
		}

		public static String Name
		{
			get { return "IQFeed"; }
		}

		public static String[] VendorNames
		{
			// A new array on each get, so a caller may change it without affecting later calls.
			get { return new String[] {"IQF"}; }
		}

		public static IQuoteStream GetQuoteStream(String name)
		{
			return new IQFMsgProcessor(name, 1);
		}

		public static IOrderStream GetOrderStream(String name)
		{
			return new IQFMsgProcessor(name, 2);
		}

		public static IHistoryStream GetHistoryStream(String name)
		{
			return new IQFMsgProcessor(name, 4);
		}

		public static INewsStream GetNewsStream(String name)
		{
			// IQF has no separate news stream
			return null;
		}
	}
}
