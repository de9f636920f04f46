using System;

namespace com.bravoro.zendetro.client
{


    /// <summary>
    /// Summary description for Const.
    /// </summary>
    public class Const
    {
        private static string _AL_DIR = "#alert_direction";        
        private static string _MBTX_NAME = "MBTX";

        private static string _appName = "PT MultiStation";

        /// <summary>
        /// Returns null for any login, as do the two URL methods after it, so callers must handle a
        /// null URL.
        /// </summary>
        static public string getChatURL(string login)
        {
          return null;
        }

        static public string getChatOneURL(string login)
        {
          return null;
        }


        static public string getReportURL(string login,string pass)
        {
          return null;
        }


        /// <summary>
        /// Starts with the same text as _appName but is a separate field, so assigning appName
        /// leaves defaultDirTrader unchanged.
        /// </summary>
        static private string _defaultDirTrader = "PT MultiStation";
        /// <summary>
        /// Read-only: with no setter, this value stays fixed for the whole process.
        /// </summary>
        static public string AL_DIR
        {
            get { return _AL_DIR; }
            
        }
        static public string MBTX_NAME
        {
            get { return _MBTX_NAME; }
            set { _MBTX_NAME=value; }
        }
        static public string appName
        {
            get { return _appName; }
            set { _appName=value; }
        }

        static public string defaultDirTrader
        {
            get { return _defaultDirTrader; }
            set { _defaultDirTrader=value; }
        }

        /// <summary>
        /// Builds a new array on every read, so a caller that edits the result does not change what
        /// later reads return; it always holds the nine codes 10 through 18.
        /// </summary>
        static public int[] getOrderScreenType
        {
            get { return new int[]{10,11,12,13,14,15,16,17,18}; }
        }

        /// <summary>
        /// Always 0; there is no setter to change it.
        /// </summary>
        static public int getFXBoardType
        {
            get { return 0; }
        }
        /// <summary>
        /// The locale argument is ignored, so every locale gets the same help text.
        /// </summary>
        static  public String getLoginHelpStr(string locale)
        {
            return "Trouble logging in? Please contact us at www.tradingvendor.example or +10 555 0100";
        }

        /// <summary>
        /// The text carries its own \r\n breaks and underscore rule lines around three numbered
        /// points, so it needs a display that honours CRLF line breaks.
        /// </summary>
        static public String getDisclamer(string locale)
        {
			return "As your agreement for the receipt and use of market data provides, the securities markets:\r\n_____________________________________\r\n(1) reserve all rights to the market data that they make available;\r\n(2) do not guarantee that data;\r\n(3) shall not be liable for any loss due either to their negligence or to any cause beyond their reasonable control.\r\n_____________________________________\r\n";
        }

        static private string _lookupURL = "http://www.tradingvendor.example";
        static public string lookupURL
        {
            get { return _lookupURL; }
            set { _lookupURL=value; }
        }

        static private string _mainURL = "http://www.tradingvendor.example";
        static public string mainURL
        {
            get { return _mainURL; }
            set { _mainURL=value; }
        }


        static private string _fileName  = "MultiStation";
        static public string fileName
        {
            get { return _fileName; }
            set { _fileName=value; }
        }

        static private string _copyrightString = "Copyright 2004-2007 Example Vendor LLC";
        static public string copyrightString
        {
            get { return _copyrightString; }
            set { _copyrightString=value; }
        }

        static private string _copyrightUrl = "http://www.vendor.example";
        static public string copyrightUrl
        {
            get { return _copyrightUrl; }
            set { _copyrightUrl=value; }
        }

        static private string _poweredString = "";
        static public string poweredString
        {
            get { return _poweredString; }
            set { _poweredString=value; }
        }

        static private string _analysisURL = "http://sg.biz.yahoo.com/forex/news.html";
        static public string analysisURL
        {
            get { return _analysisURL; }
            set { _analysisURL=value; }
        }
        static private string _calenderURL = "http://www.forexnews.com/GlobalCalendar/default.asp";
        static public string calenderURL
        {
            get { return _calenderURL; }
            set { _calenderURL=value; }
        }
        /// <summary>
        /// This public field and the property below share the same storage, so writing either one
        /// changes what both return.
        /// </summary>
        public static string _registrationServer = "";
        static public string registrationServer
        {
            get { return _registrationServer; }
            set { _registrationServer=value; }
        }

        /// <summary>
        /// Kept as a string rather than a number, so callers compare it as text, starting from
        /// "-1".
        /// </summary>
        public static string _registrationType = "-1";
        static public string registrationType
        {
            get { return _registrationType; }
            set { _registrationType = value; }
        }

        /// <summary>
        /// Connection editing starts disabled until some code sets this to true.
        /// </summary>
        public static bool _allowEditConnections = false;
        static public bool allowEditConnections
        {
            get { return _allowEditConnections; }
            set { _allowEditConnections = value; }
        }

        /// <summary>
        /// The setter discards its value and the getter always returns an empty string, so
        /// assignments have no effect.
        /// </summary>
        static public string withdrawUrl
        {
            get { return ""; }
            set { }
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        static public string getDepositUrl()
        {
            return "";
        }  


        /// <summary>
        /// The locale argument is ignored here and in getHeaderImageText, so both return one fixed
        /// text.
        /// </summary>
        static public String getFooterImageText(string locale)
        {
            return "Example Vendor. Making your platfrom";
        }

        static public String getHeaderImageText(string locale)
        {
            return "PT MultiStation. One trader - Multiple brokers.";

        }

        /// <summary>
        /// Starts empty until some code assigns a value.
        /// </summary>
        private static string _forgotPwd = "";
        static public string forgotPwd
        {
            get { return _forgotPwd; }
            set { _forgotPwd=value; }
        }





    }//end Class
}//end namespace
