using System;
using System.IO;
using System.Xml;

using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.client.builtin
{
	/// <summary>
	/// Description of Const.
	/// </summary>
	public class Const
	{
		public const string AL_DIR = "#alert_direction";
	    /// <summary>
	    /// Starts empty. setConnectionURL replaces it and getConnectionURL reads it back, with no
	    /// check on the value.
	    /// </summary>
	    private static String connectionURL = "";
		/// <summary>
		/// These are static fields rather than constants, so a change made by any caller is seen by
		/// every later reader in the process.
		/// </summary>
		public static int orderScreenType = 3;
		public static int loginScreenType = 2;
		public static int FXBoardType = 0;
		public static String forgotPwd = "http://portal.example/zendetro/rememberAction.do";
		public static String registrationServer = "http://portal.example/zendetro/";
		
		public static String registrationType = "1";
		public static bool allowEditConnections = true;
		public static bool allowTriggers = true;
		public static bool allowStorePassword = true;
		
		public static bool showReportDetails = false;
		public static String appName = "ProTrader .Net Station";
		public static String builderName = "PTL Builder";
		public static String company = "";
		public static String MBTX_NAME = "MBTX";
		public static String lookupURL = "http://www.vendor.example";
		public static String mainURL = "http://www.vendor.example/";
		public static String fileName = "ProTrader";
		public static String copyrightUrl = "http://www.maker.example";
		public static String poweredString = "";
		public static String withdrawUrl = "1";
		
	    /// <summary>
	    /// Returns null whatever login is passed, as do getChatOneURL, getReportURL and
	    /// getDepositUrl. Callers must handle null before using the result.
	    /// </summary>
	    public static String getChatURL(String login) {
	    	return null;
	    }
	    
	    public static String getChatOneURL(String login) {
	    	return null;
	    }
	    
	    public static String getReportURL(String login, String pass) {
	    	return null;
	    }
	    
	    public static String getHelpURL() {
	        return "http://www.vendor.example/doc/ProTrader_Net_User_Manual.pdf";
	    }
	    
	    public static String getBuilderHelpURL() {
	        return "http://www.vendor.example/doc/Builder_User_Manual.pdf";
	    }
        
        public static string getBuilderLocalHelp()
        {
            return "Builder.chm";
        }

	    /// <summary>
	    /// Assigns and returns the new value in one expression, so the result always equals the
	    /// argument, null included.
	    /// </summary>
	    public static String setConnectionURL(String value) {
	        return connectionURL = value;
	    }
	    
	    public static String getConnectionURL() {
	        return connectionURL;
	    }
		
	    /// <summary>
	    /// Returns null when the program directory is null, when config.xml is missing there, or
	    /// when anything throws while loading or reading. An absent tag gives a null node from the
	    /// list indexer, and the exception that follows is swallowed by the same catch. Only the
	    /// first element with that name is read. The directory string is joined to the file name
	    /// with no separator, so it must already end with one.
	    /// </summary>
	    public static String GetConfigXMLValue(String tagName) {
	        String file = Utils.GetProgramDir();
	        if (file != null) {
	            try {
	                if (!System.IO.File.Exists(file + "config.xml")) {
	                    return null;
	                }
	                XmlDocument doc = new XmlDocument();
	                // With no resolver set, loading does not fetch external resources such as DTDs
	                // or entities that the file refers to.
	                doc.XmlResolver = null;
	                doc.Load(file + "config.xml");
	                return doc.GetElementsByTagName(tagName)[0].InnerText;
	            } catch {
	            }
	        }
	        return null;
	    }
	    
	    /// <summary>
	    /// Reads appDataPath from config.xml on every access, loading the file again each time.
	    /// When the reader returns null, a fixed folder name is used instead. An empty tag yields
	    /// empty text, not the fallback.
	    /// </summary>
	    public static String defaultDirTrader {
	        get {
	            String d = GetConfigXMLValue("appDataPath");
	            return d!=null?d:"ProTrader";
	        }
	    }
	    
	    /// <summary>
	    /// The locale argument here and in the two image-text methods is ignored; each method
	    /// returns the same text every time.
	    /// </summary>
	    public static String getLoginHelpStr(String locale) {
	        return "Trouble logging in? Please contact us at www.vendor.example or +1 555 0100";
	    }
    
	    public static String getFooterImageText(String locale) {
	        return "Copyright 2004-2009 BravoRo.";
	    }
    
	    public static String getHeaderImageText(String locale) {
	        return "ProTrader. Making Your Platform";
	    }
    
	    /// <summary>
	    /// Builds a new 26-slot array on each call, holding resource keys in display order. The '-'
	    /// entries at indices 8 and 16 split the keys into three groups. Adding a key means growing
	    /// the array size to the highest index plus one.
	    /// </summary>
	    public static Object[] getPanelsMenu() {
	        Object[] m = new Object[26];
	        m[0] = "mainMenu_view_addpanels_informer";
			m[1] = "mainMenu_view_addpanels_charts";
			m[2] = "mainMenu_view_addpanels_fxboard";
			m[3] = "mainMenu_view_addpanels_instruments";
			m[4] = "mainMenu_view_addpanels_neworder";
			m[5] = "mainMenu_view_addpanels_orders";
			m[6] = "mainMenu_view_addpanels_positions";
			m[7] = "mainMenu_screens_addpanels_orderhistory";
			m[8] = "-";
			m[9] = "mainMenu_view_addpanels_level2";
			m[10] = "mainMenu_view_addpanels_options";
			m[11] = "mainMenu_view_addpanels_users";
			m[12] = "mainMenu_view_addpanels_requests";
			m[13] = "mainMenu_view_addpanels_quotes";
			m[14] = "mainMenu_view_addpanels_trades";
			m[15] = "mainMenu_view_addpanels_logs";
			m[16] = "-";
			m[17] = "mainMenu_view_addpanels_messages";
			m[18] = "mainMenu_view_addpanels_news";
			m[19] = "mainMenu_view_addpanels_basket";
	        m[20] = "mainMenu_view_addpanel_strategy";
			m[21] = "mainMenu_view_addpanel_autobrokers";
			m[22] = "mainMenu_view_addpanel_indicators";
			m[23] = "mainMenu_view_addpanels_balance";
			m[24] = "mainMenu_view_addpanels_exposition";
			m[25] = "mainMenu_view_addpanels_geninfo";
			return m;
	    }
		
	    /// <summary>
	    /// Joins the two text blocks with a blank line between them; locale is not used.
	    /// </summary>
	    public static String getDisclamer(String locale) {
	        String s =
	            "As your agreement for the receipt and use of market data provides, the securities markets:\r\n" +
	            "_____________________________________\r\n" +
	            "(1) reserve all rights to the market data that they make available;\r\n" +
	            "(2) do not guarantee that data;\r\n" +
	            "(3) shall not be liable for any loss due either to their negligence or to any cause beyond their reasonable control.\r\n" +
	            "_____________________________________\r\n"
	        ;
	        s += "\r\n" +
	            "\r\n" +
	            "Chat Disclaimer.\r\n" +
	            " Please be advised that communication via this chat service is not and cannot be considered investment advising. " +
	            "Investment advising requires a discretionary assessment of your personal situation, which chatting does not under any circumstances fulfill.";
	        return s;
	    }
    
	    /// <summary>
	    /// Returns an empty string when an application instance exists and its data cache allows
	    /// FUNCTION_FULLY_BRANDED. Otherwise, including before the instance is set, it returns the
	    /// fixed notice. The null check keeps the lookup from running when there is no application.
	    /// </summary>
	    public static String copyrightString {
	        get {
	        	if(BaseApplication.App != null && BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_FULLY_BRANDED", null))
	        		return "";
	            return "Copyright 2004-2009 BravoRo";
	        }
	    }
	    
	    /// <summary>
	    /// Returns an empty string, as getAnalysisURL does, while the chat, report and deposit
	    /// getters return null, so a null check alone does not cover these two.
	    /// </summary>
	    public static String getCalenderURL(String login) 
		{
	        return "";
	    }
	    
	    public static String getAnalysisURL(String login) 
		{
	        return "";
	    }
	    
	    public static String getDepositUrl(String login) {
	    	return null;
	    }
	}
}
