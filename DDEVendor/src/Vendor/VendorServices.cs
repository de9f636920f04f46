/*
 * Exposes a single vendor named "DDE" to the host. Quote, order, history and generic stream
 * requests all go through CreateStream, which returns the one shared DDEMsgProcessor for "DDE" and
 * null for any other name. Because the same object is returned as a quote, order and history
 * stream, it must implement all three interfaces. Login parameters describe one "instruments"
 * setting seeded with QuoteItem's default properties; orders reuse the quote parameters, history
 * gets null and news gets an empty table.
 */
using System.Collections;
using BravoRo.ExcelDDE;

namespace Vendor
{
	public class VendorServices
	{
		private Hashtable streams = new Hashtable();

        /// <summary>
        /// Created when the class is first used. CreateStream rebuilds it only if it has become
        /// null.
        /// </summary>
        static DDEVendor.DDEMsgProcessor DDEMP = new DDEVendor.DDEMsgProcessor( "DDE" );

        private static DDEVendor.DDEMsgProcessor CreateStream( string name )
        {
            // Name matching is exact and case-sensitive, so "dde" yields null.
            switch ( name )
            {
                case "DDE":
                {
                    if ( DDEMP == null )
                    {
                        DDEMP = new DDEVendor.DDEMsgProcessor( "DDE" );
                    }
                    
                    return DDEMP;
                }
                default:
                {
                    return null;
                }
            }
        }

		public static string Name
		{
			get { return "DDE"; }
		}

        public static string[] VendorNames
		{
			get 
			{ 
				string [] names = new string[1];
				names[0] = "DDE";
				return names; 
			}
		}

        public static com.bravoro.zendetro.commons.connection.IQuoteStream GetQuoteStream( string name )
		{
            return CreateStream(name);
		}

        public static com.bravoro.zendetro.commons.connection.IOrderStream GetOrderStream( string name )
        {
            return CreateStream(name);
        }

        public static com.bravoro.zendetro.commons.connection.IHistoryStream GetHistoryStream( string name )
        {
            return CreateStream(name);
        }

        public static DDEVendor.DDEMsgProcessor GetStream( string name )
        {
            return CreateStream(name);
        }

		public static com.bravoro.zendetro.commons.connection.INewsStream GetNewsStream( string name )
		{
			//NOT SUPPORTED
			return null;
		}

		public static System.Collections.Hashtable GetQuoteLoginParameters( string name )
		{			
			System.Collections.Hashtable Hash = new System.Collections.Hashtable();

            {
                System.Collections.Hashtable Init = new System.Collections.Hashtable();

                // The default property list becomes the "__INIT__" entry of the instruments table.
                System.Collections.ArrayList DynProps = DDEVendor.Items.QuoteItem.DefaultProps;
                
                Init["__INIT__"] = DynProps;

                // DynProperty wraps the Init table as a HASHTABLE-typed setting under the
                // "instruments" key.
                Hash["instruments"] = new com.bravoro.zendetro.util.DynProperty( "Instrument settings", Init, com.bravoro.zendetro.util.DynProperty.HASHTABLE, "Instrument settings" );
            }

			return Hash;
		}

		public static System.Collections.Hashtable GetOrderLoginParameters( string name )
		{
			return VendorServices.GetQuoteLoginParameters( name );
		}

		public static System.Collections.Hashtable GetHistoryLoginParameters( string name )
		{
			// Returns null rather than an empty table, unlike the news parameters.
			return null;
		}

		public static System.Collections.Hashtable GetNewsLoginParameters( string name )
		{
			//not supported
			return new System.Collections.Hashtable();
		}
	}
}
