/*
 * Static entry points that name the vendor and hand out its connection settings and stream
 * objects. Login settings come back as Hashtables keyed by setting name, and quote logins reuse
 * the order table. Each stream getter builds a new TTMsgProcessor from the given name and an
 * integer that differs per stream kind, while news streams come back null.
 */
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using TTVendor;

namespace Vendor
{
	public class VendorServices
	{
		public static string Name{
			get{
				return "Trading Technologies";
			}
		}

		public static string[]VendorNames{
			get{ 
				return new string[]{"TT"};
			}
		}


		public static Hashtable GetQuoteLoginParameters(string name){
			// Quote and order logins therefore always get identical keys and defaults, though each
			// call builds a separate table.
			return GetOrderLoginParameters(name);
		}

		public static Hashtable GetOrderLoginParameters(string name){
			// Credential values are plain strings while every other entry is a DynProperty, so
			// readers of this table must handle both value types.
			Hashtable result=new Hashtable();
			result["user"]="demo_user";
			result["password"]="<password>";

			var prop=new DynProperty("TargetCompId Orders Session","PSORDER",DynProperty.STRING,"General");
			result["OrderTargetCompId"]=prop;
	    

			prop=new DynProperty("TargetCompId Price Session","PSPRICE",DynProperty.STRING,"General");
			result["PriceTargetCompId"]=prop;


			prop=new DynProperty("Orders Session Address","203.0.113.60:10603",DynProperty.STRING,"General");
			result["Orders"]=prop;


			prop=new DynProperty("Price Session Address","203.0.113.60:10604",DynProperty.STRING,"General");
			result["Price"]=prop;

		    // Each combobox default ("A", "0") is one of its own Variants entries.
		    prop = new DynProperty("Rule80A", "A", DynProperty.COMBOBOX, "General");
		    prop.Variants = new string[] {"A", "W", "E", "P", "0"};
		    prop.EnableEditVariant = false;
		    prop.IsEditable = true;
		    result["Rule80A"] = prop;															

		    prop = new DynProperty("CustomerOrFirm", "0", DynProperty.COMBOBOX, "General");
		    prop.Variants = new string[] { "0", "1", "2" };
		    prop.EnableEditVariant = false;
		    prop.IsEditable = true;
		    result["CustomerOrFirm"] = prop;

      		    return result;

		}

		public static Hashtable GetHistoryLoginParameters(string name){
			// Unlike news, which gets an empty table, history gets null, so callers must check for
			// null before reading settings.
			return null;
		}


		public static Hashtable GetNewsLoginParameters(string name){
			return new Hashtable();
		}


		public static IQuoteStream GetQuoteStream(string name){
			// Nothing is cached, so repeated calls with the same name yield distinct processor
			// instances.
			return new TTMsgProcessor(name,1);
		}

		public static IOrderStream GetOrderStream(string name){
			return new TTMsgProcessor(name,2);
		}

		public static IHistoryStream GetHistoryStream(string name){
			return new TTMsgProcessor(name,4);
		}

		public static INewsStream GetNewsStream(string name){
			// Callers must check for null here as well.
			return null;
		}

	}
}
