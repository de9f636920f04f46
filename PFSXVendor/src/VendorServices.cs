/*
 * Provides a vendor plugin's entry points: default login settings for quote, order, history and
 * news connections, the vendor name, and factories for the stream objects. Quote and order streams
 * are both PFSFXMsgProcessor instances that differ by label and by a numeric argument (1 or 2).
 * History uses its own class, and news has none. Each factory turns a constructor exception into
 * null, so callers must check the result, and every method ignores its name argument.
 */
using System;
using System.Collections;

using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace Vendor {
	public class VendorServices {
		/// <summary>
		/// Each call returns a new table, so a caller can edit it without changing later defaults.
		/// </summary>
		public static Hashtable GetQuoteLoginParameters(String name) {
			Hashtable hash = new Hashtable();
			
			hash["address"] = "fxfeed.example";
			hash["user"] = "";
			hash["password"] = "";
			hash["useSSL"] = false;
			hash["hashed"] = new DynProperty("Hash password", "", DynProperty.STRING, "hidden");
			
			return hash;
		}
		
		public static Hashtable GetOrderLoginParameters(String name) {
			Hashtable hash = new Hashtable();
			hash["address"] = "";
			hash["user"] = "";
			hash["password"] = "";
			// Only the order settings carry singleMode, which defaults to true.
			hash["singleMode"] = true;
			hash["useSSL"] = false;
			hash["hashed"] = new DynProperty("Hash password", "", DynProperty.STRING, "hidden");
			return hash;
		}
		
		public static Hashtable GetHistoryLoginParameters(String name) {
			Hashtable hash = new Hashtable();
			hash["address"] = "fxfeed.example";
			hash["user"] = "";
			hash["password"] = "";
			hash["useSSL"] = false;
			hash["hashed"] = new DynProperty("Hash password", "", DynProperty.STRING, "hidden");
			return hash;
		}
		
		public static Hashtable GetNewsLoginParameters(String name) {
			// The empty table matches GetNewsStream, which always returns null.
			return new Hashtable();
		}
		
		public static string Name {
			get { return "PFSX I"; }
		}
		public static string[] VendorNames {
			// A new array is built on every read.
			get { return new string[]{ "PFSX I" }; }
		}
		public static IQuoteStream GetQuoteStream(string name) {
			try {
				return new VeldeVo.FX.PFSFXMsgProcessor("PT FX Quote Stream", 1);
			} catch(Exception) {
				return null;
			}
		}
		
		public static IOrderStream GetOrderStream(string name) {
			try {
				return new VeldeVo.FX.PFSFXMsgProcessor("PT FX Order Stream", 2);
			} catch(Exception ) {
				return null;
			}
		}
		public static IHistoryStream GetHistoryStream(string name) {
			try {
				return new VeldeVo.GARRIVIKHistoryStream();
			} catch(Exception) {
				return null;
			}
		}
		public static INewsStream GetNewsStream(string name) {
			return null;
		}
	}
}
