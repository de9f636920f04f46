/*
 * A test connection that serves one vendor for orders, quotes and history over one server without
 * SSL, and reconnects automatically. On connect it reads the symbol list from the history stream
 * and passes it, with the test demo user, to the base connection.
 */
using System.Collections;

using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Summary description for TesterConnection.
	/// </summary>
	public class TesterConnection : Connection
	{
        private string[] symbols;

		public TesterConnection(string vendorName) : base() {
			//name
			Name = vendorName  ;			
            useOneServer = true;
			//always auto reconnect with same parameters
            AutoReconnect = true;
			//secure
            OrdersSSL  = QuotesSSL  = HistorySSL  = false;
			//vendors
            OrdersVendor  = HistoryVendor = QuotesVendor = vendorName;
		}

        /// <summary>
        /// Applies HistorySettings to the history stream before reading its "symbols" parameter, so
        /// the list matches the current settings; paramTable must not be null.
        /// </summary>
        protected override bool DoConnect(Hashtable paramTable)
        {
			//setup symbols
			IHistoryStream histStream = VendorServices.GetHistoryStream(HistoryVendor);
			histStream.SetParameters(HistorySettings);
			Hashtable htHistParams = histStream.GetParameters();
			symbols = (string[]) htHistParams["symbols"];
			
			paramTable["symbols"]=symbols;
			paramTable["user"]=TestApplication.DemoUser;
			return base.DoConnect (paramTable);
        }

        #region Public methods
        /// <summary>
        /// Null until DoConnect has run.
        /// </summary>
        public string[] Symbols
        {
            get
            {
                return symbols;
            }
        }
        #endregion //Public methods
    }
}
