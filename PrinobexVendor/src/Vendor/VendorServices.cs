/*
 * Static entry points that hand out this vendor's streams and login settings. Quote and order
 * requests each get a new TelveRex processor; any constructor exception becomes null. History and
 * news streams return null.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.xmlmessage;

namespace Vendor
{
	public class VendorServices
	{
		/// <summary>
		/// The table does not depend on name and matches the order settings.
		/// </summary>
		public static Hashtable GetQuoteLoginParameters(string name)
		{
			Hashtable parameters = new Hashtable();
			parameters["address"] = "203.0.113.10";
			parameters["user"] = "feeduser";
			parameters["password"] = "<password>";
			return parameters;
		}

		public static Hashtable GetOrderLoginParameters(string name)
		{
			Hashtable parameters = new Hashtable();
			parameters["address"] = "203.0.113.10";
			parameters["user"] = "feeduser";
			parameters["password"] = "<password>";
			return parameters;
		}

		public static Hashtable GetHistoryLoginParameters(string name)
		{
			return null;
		}
		/// <summary>
		/// An empty table, unlike the null returned for history.
		/// </summary>
		public static Hashtable GetNewsLoginParameters(string name)
		{
			return new Hashtable();
		}

		public static string Name{ get{ return "PRINOBEX"; }}
		public static string[] VendorNames{get{return new string[]{"PRINOBEX"};}}

		/// <summary>
		/// name is not used; every call builds a separate processor.
		/// </summary>
		public static IQuoteStream GetQuoteStream(string name)
		{
			try
			{
				return new TelveRex.TelveRex("Prinobex Msg Processor");
			}
			catch(Exception)
			{
				return null;
			}
		}

		public static IOrderStream GetOrderStream(string name)
		{
			try
			{
				return new TelveRex.TelveRex("Prinobex Msg Processor");
			}
			catch(Exception)
			{
				return null;
			}
		}

		public static IHistoryStream GetHistoryStream(string name)
		{
			return null;	
		}

		public static INewsStream GetNewsStream(string name)
		{
			return null;	
		}
	}
}
