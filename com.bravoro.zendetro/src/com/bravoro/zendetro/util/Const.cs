/*
 * Holds the client's shared codes for order types, time in force, account types, spread modes and
 * screen styles, with name arrays matched to the code arrays by index. It also resolves branding
 * settings. Most branding accessors follow one path. A non-empty rule string from the static
 * MultiDataCache wins first. Next, ImageLists.GetObjectFromConst is asked for a named member under
 * the "brending" key, and a null answer falls back to the builtin Const class. The static
 * constructor fills the alert name table and the per-order-type bit masks that the *Allowed
 * methods test, so lookups in both directions depend on the parallel arrays keeping the same
 * length and order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace com.bravoro.zendetro.util
{
public partial class Const
    {
        /// <summary>
        /// Shared by every method below and null until the setter runs. While it is null,
        /// GetServerProperty returns null and every rule lookup is skipped, so results fall through
        /// to the branding or builtin values.
        /// </summary>
        private static MultiDataCache multiDataCache = null;
        public static MultiDataCache MultiDataCache
        {
            get
            {
                return multiDataCache;
            }
            set
            {
                multiDataCache = value;
            }
        }
        public delegate void OnDropOperation(object[] droppedItems);
        


        /// <summary>
        /// Order screen style codes returned by getOrderScreenType. The rule names FOREXPF, MIROLIA
        /// and OLDSTYLE map onto the first three. VALUE_ORDERSCR_DEFAULT is the result when a rule
        /// list yields no integers.
        /// </summary>
        public const int VALUE_ORDERSCR_OLDSTYLE = 0;
        public const int VALUE_ORDERSCR_FOREXPF = 1;
        public const int VALUE_ORDERSCR_MIROLIA = 2;
        public const int VALUE_ORDERSCR_DEFAULT = 3;


        /// <summary>
        /// A second range of order screen codes starting at 10. getOrderScreenType can hand these
        /// back when the rule string is a comma list of numbers, because it returns any parsed
        /// integers as they are.
        /// </summary>
        public const int VALUE_ORDERSCRSCIN_DEFAULT = 10;
        public const int VALUE_ORDERSCRSCIN_STANDART = 11;
        public const int VALUE_ORDERSCRSCIN_COMPACT = 12;
        public const int VALUE_ORDERSCRSCIN_EXTENDED = 13;
        public const int VALUE_ORDERSCRSCIN_PRICEVSSPEED = 14;
        public const int VALUE_ORDERSCRSCIN_PLUS = 15;
        public const int VALUE_ORDERSCRSCIN_TTO = 16;
        public const int VALUE_ORDERSCRSCIN_OPTIONPLUS = 17;
        public const int VALUE_ORDERSCRSCIN_OLDSTYLE = 18;
        public const int VALUE_ORDERSCRSCIN_LEVEL2 = 19;
        
        
        /// <summary>
        /// Login screen codes. getLoginScreenType maps the rule value JAPAN to 1, the text "0" to 0
        /// and any other non-empty value to 2.
        /// </summary>
        public const int VALUE_LOGIN_DEFAULT = 0;
        public const int VALUE_LOGIN_JAPAN = 1;
        public const int VALUE_LOGIN_MULTISTATION = 2;



        /// <summary>
        /// FX board codes. getFXBoardType maps the rule names INTEGRAL, BARX and MIROLIA to these;
        /// otherwise it returns a parsed integer as it is, or 0.
        /// </summary>
        public const int VALUE_FXBOARD_DEFAULT = 0;
        public const int VALUE_FXBOARD_BARX = 1;
        public const int VALUE_FXBOARD_MIROLIA = 2;
        public const int VALUE_FXBOARD_INTEGRAL = 3;


        /// <summary>
        /// Side codes converted to and from text by getBuySellStr and getBuySell.
        /// </summary>
        public const int VALUE_BUY = 10000;
        public const int VALUE_SELL = 10001;
        public const int VALUE_SELLSHT = 10002;
        /// <summary>
        /// Order type codes. Those listed in allTypes get display names by index. VALUE_STOP,
        /// VALUE_MANUAL, VALUE_SLTP_LIMIT, VALUE_SLTP_STOP and VALUE_OCO_ORDER are named separately
        /// in getOrderTypeStr and getOrderTypeByStr.
        /// </summary>
        public const int VALUE_AGENCY = 10020;
        public const int VALUE_PRINCIPAL = 10021;
        public const int VALUE_AON = 10047;
        public const int VALUE_COND_ORD_LMT = 10036;
        public const int VALUE_COND_ORD_MKT = 10035;
        public const int VALUE_DISCRETIONARY = 10043;
        public const int VALUE_HIDDEN = 10041;
        public const int VALUE_LIMIT = 10030;
        public const int VALUE_LIMIT_CLOSE = 10057;
        public const int VALUE_LIMIT_OPEN = 10056;
        public const int VALUE_LIMIT_TRAIL = 10054;
        public const int VALUE_LIMIT_TTO = 10050;
        public const int VALUE_MARKET = 10031;
        public const int VALUE_MARKET_CLOSE = 10039;
        public const int VALUE_MARKET_OPEN = 10038;
        public const int VALUE_MARKET_TRAIL = 10055;
        public const int VALUE_MARKET_TTO = 10051;
        public const int VALUE_NORMAL = 10042;
        public const int VALUE_NOW = 10048;
        public const int VALUE_PART = 10046;
        public const int VALUE_PNP = 10045;
        public const int VALUE_RESERVE = 10040;
        public const int VALUE_RSV_DISC = 10044;
        public const int VALUE_RSV_TTO = 10052;
        public const int VALUE_STOP_LIMIT = 10033;
        public const int VALUE_STOP_MARKET = 10032;

        public const int VALUE_STOP_TTO = 10053;
        public const int VALUE_THRU = 10049;
        public const int VALUE_TRAILING_STOP = 10034;
        public const int VALUE_TTO_ORDER = 10037;

        public const int VALUE_LIMIT_STOPMKT = 10064;
        public const int VALUE_STOP_TRAIL = 10065;
        public const int VALUE_RSV_PEGGED = 10066;
        public const int VALUE_STOPLMT_TTO = 10067;
        public const int VALUE_PEGGED = 10062;
        public const int VALUE_VWAP = 10063;
        public const int VALUE_STOPLMT_TRAIL = 10068;
        public const int VALUE_STRADDLE = 10058;
        public const int VALUE_STRANGLE = 10059;

        /// <summary>
        /// Shares the value 10037 with VALUE_TTO_ORDER, so getOrderTypeStr returns "OCO" for either
        /// constant. A switch cannot use both as separate case labels because duplicate labels
        /// don't compile.
        /// </summary>
        public const int VALUE_OCO_ORDER = 10037;

        public const int VALUE_MANUAL = 10070;
        public const int VALUE_SLTP_LIMIT = 10071;
        public const int VALUE_SLTP_STOP = 10072;
        public const int VALUE_STOP = 10073;
        public const int VALUE_POSITION = 10074;
        public const int VALUE_TR_STOP = 10075;



        /// <summary>
        /// Time-in-force codes, listed in allTifs in the same order as allTifsNames.
        /// </summary>
        public const int VALUE_DAY = 10011;
        public const int VALUE_DAYPLUS = 10009;
        public const int VALUE_DAYNB = 10013;
        public const int VALUE_GTC = 10008;
        public const int VALUE_GTX = 10012;
        public const int VALUE_IOC = 10010;
        public const int VALUE_FOC = 11000;


        public const int VALUE_SPREAD_NOTFIXED = 0;    // "Not fixed";
        public const int VALUE_SPREAD_BYBID = 1;    // "Spread by Bid";
        public const int VALUE_SPREAD_BYASK = 2; // "Spread by Ask";
        public const int VALUE_SPREAD_BIDPLUSASKDIV2 = 3; // "Spread by (Bid+Ask)/2"

        /// <summary>
        /// Account type codes. No constant has the value 5 or 11. allAcct lists these in the order
        /// of allAcctNames.
        /// </summary>
        public const int ACCT_TYPE_CASH = 1;
        public const int ACCT_TYPE_MGN = 2;
        public const int ACCT_TYPE_RESTRICT = 3;
        public const int ACCT_TYPE_NEWRESTRICT = 4;
        public const int ACCT_TYPE_DVP = 6;
        public const int ACCT_TYPE_MGN_CA = 7;
        public const int ACCT_TYPE_MGN_CA3 = 8;
        public const int ACCT_TYPE_CASH_CA = 9;
        public const int ACCT_TYPE_PROP_10 = 10;
        public const int ACCT_TYPE_PROP_12 = 12;
        public const int ACCT_TYPE_FOREX = 20;
        public const int ACCT_TYPE_UNIVERSAL = 21;

        /// <summary>
        /// Order types that have display names. Index i here matches index i in allTypesNames and
        /// allTypesFullNames, which hold 27 entries each. getOrderTypeStr and getOrderTypeByStr
        /// rely on this, so an insertion must go at the same position in all three arrays.
        /// </summary>
        public static int[] allTypes = new int[] {
		    VALUE_LIMIT,
		    VALUE_LIMIT_OPEN,
		    VALUE_LIMIT_CLOSE,
		    VALUE_MARKET,
		    VALUE_MARKET_OPEN,
		    VALUE_MARKET_CLOSE,
		    VALUE_STOP_LIMIT,
		    VALUE_STOP_MARKET,
		    VALUE_TRAILING_STOP,
		    VALUE_RESERVE,
		    VALUE_RSV_DISC,
		    VALUE_DISCRETIONARY,
		    VALUE_PEGGED,
		    VALUE_RSV_PEGGED,
		    VALUE_VWAP,
		    VALUE_LIMIT_TTO,
		    VALUE_LIMIT_STOPMKT,
		    VALUE_LIMIT_TRAIL,
		    VALUE_MARKET_TTO,
		    VALUE_MARKET_TRAIL,
		    VALUE_STOPLMT_TTO,
		    VALUE_STOPLMT_TRAIL,
		    VALUE_STOP_TTO,
		    VALUE_STOP_TRAIL,
		    VALUE_RSV_TTO,
		    VALUE_STRADDLE,
		    VALUE_STRANGLE};
        //LOO, LOC, MOO, MOC
        public static string [] allTypesNames = new string[]{
                "Limit",
			    "LOO",
			    "LOC",
			    "Market",
			    "MOO",
			    "MOC",
                "Stop Limit",
		        "Stop Market",
		        "Tr. Stop",
		        "Reserve",
		        "Disc. Rsv.",
		        "Disc.",
                "Pegged",
                "Peg. Rsv.",
                "VWAP",
                "Limit+TTO",
                "Limit+Stop",
                "Limit+Trail",
                "Market+TTO",
                "Mkt.+Trail",
                "Stop Lmt+TTO",
                "Stop Lmt+Trail",
                "Stop+TTO",
                "Stop+Trail",
                "Rsv.+TTO",
                "Straddle",
                "Strangle"};
        /// <summary>
        /// Long names, matched to allTypes by index just like allTypesNames; getOrderTypeByFullName
        /// searches this array.
        /// </summary>
        public static string[] allTypesFullNames = new string[]{
                "Limit",
			    "Limit-on-Open",
			    "Limit-on-Close",
			    "Market",
			    "Market-on-Open",
			    "Market-on-Close",
			    "Stop Limit",
		        "Stop Market",
		        "Trailing Stop",
        		"Reserve",
		        "Discretionary Reserve",
		        "Discretionary",
                "Pegged",
                "Pegged Reserve",
                "VWAP",
                "Limit+TTO",
                "Limit+Stop",
                "Limit+Trailing Stop",
                "Market+TTO",
                "Market+Trailing Stop",
                "Stop Limit+TTO",
                "Stop Limit+Trailing Stop",
                "Stop+TTO",
                "Stop+Trailing Stop",
                "Reserve+TTO",
                "Straddle",
                "Strangle"};

        /// <summary>
        /// Parallel to allTifsNames. getTIFStr maps a code to its name and getTIFId maps a name to
        /// its code through the shared index.
        /// </summary>
        public static int[] allTifs = new int[] { VALUE_DAY, VALUE_DAYPLUS, VALUE_DAYNB, VALUE_GTC, VALUE_GTX,
                     VALUE_IOC, VALUE_FOC
		    };
        public static string[] allTifsNames = new string[] {
                "Day", "Day+", "Day-NB", "GTC", "GTX",
                "IOC", "FOC"
            };

        public const string All = "All";

        public const System.Drawing.GraphicsUnit grUnit = System.Drawing.GraphicsUnit.Pixel;
        public static string chartHistoryExt = "csv";
        public static string chartShemExt = "ctp";

        /// <summary>
        /// Filter strings in the "description|pattern" form that the Filter property of Windows
        /// Forms file dialogs takes. The *Ext fields next to them hold the bare extensions without
        /// the dot.
        /// </summary>
        public static string chartShemExtension = "Chart template files (*.ctp)|*.ctp";
        public static string chartHistoryExtension = "CSV files(*.csv)|*.csv";
        public static string tableShemExtension = "Table template files (*.ttp)|*.ttp";
        public static string tableShemExt = "ttp";
        public static string indicatorShemExt = "itp";
        public static string wlShemExtension = "Watchlist symbols files (*.wkl)|*.wkl";
        
        
        /// <summary>
        /// Parallel to allAcctNames. Names repeat: "Margin" appears three times and "Cash" twice.
        /// So getAcctTypeStr is many-to-one, and getAcctType returns the first code whose name
        /// matches.
        /// </summary>
        public static int[] allAcct = new int[] {ACCT_TYPE_CASH, ACCT_TYPE_MGN, ACCT_TYPE_RESTRICT, 
		        ACCT_TYPE_NEWRESTRICT, ACCT_TYPE_DVP, ACCT_TYPE_MGN_CA,
		        ACCT_TYPE_MGN_CA3, ACCT_TYPE_CASH_CA, ACCT_TYPE_PROP_10, ACCT_TYPE_PROP_12, ACCT_TYPE_FOREX, ACCT_TYPE_UNIVERSAL};
        public static string[] allAcctNames = new string[] {"Cash", 
		        "Margin" , "Restricted - 1", "Restricted", "DVP" , "Margin",
		        "Margin", "Cash",	"Prop - 10", "Prop - 12", "Forex", "UNIVERSAL"};





        

        public static string bugReportFromEmail = "info@mail.example";
        public static string bugReportToEmail = "info@mail.example";
        public static string bugReportSMTPServer = "smtp.mail.example";
        public static string bugReportSMTPLogin = "info@mail.example";
        public static string bugReportSMTPPassword = "<smtp-password>";


        /// <summary>
        /// Reads the server property useOpenPriceInMargin. Returns true only when its text equals
        /// "true" ignoring case, e.g. "True" or "TRUE". A missing cache, a null value or any other
        /// text gives false. The catch covers a ToString that throws.
        /// </summary>
        public static bool isUsedOpenPriceInMargin()
        {
            object value = GetServerProperty("useOpenPriceInMargin");
            if (value == null)
                return false;
            try
            {
                if (value.ToString().ToLower() == "true")
                    return true;
            }
            catch (Exception e)
            {
            }
            return false;
        }

        /// <summary>
        /// Same text test as isUsedOpenPriceInMargin, applied to the server property
        /// options.useOptionsPerDay.
        /// </summary>
        public static bool isDayOptionsUsed()
        {
            object value = GetServerProperty("options.useOptionsPerDay");
            if (value == null)
                return false;


            try
            {
                if (value.ToString().ToLower() == "true")
                    return true;
            }
            catch (Exception e)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns null while no MultiDataCache is set; otherwise it passes the name straight to
        /// the cache's GetServerProperty.
        /// </summary>
        public static object GetServerProperty(String brendRuleName)
        {

            if (multiDataCache == null)
                return null;
            return multiDataCache.GetServerProperty(brendRuleName);
        }



        /// <summary>
        /// Each parameterless property or getter below passes the key "brending" to an overload
        /// that takes the key, so the overload can be called with another key.
        /// </summary>
        public static string fileName
        {
            get
            {
                return getFileName("brending");
            }
        }
        /// <summary>
        /// Asks ImageLists.GetObjectFromConst for the property fileName under the given key. Null
        /// means the key supplies none, and the builtin Const.fileName is returned. With no catch
        /// here, a non-string answer makes the cast throw InvalidCastException; the same holds for
        /// the other string lookups without a try.
        /// </summary>
        public static string getFileName(String brendName)
        {

            string fileName = (string)ImageLists.GetObjectFromConst(brendName, "fileName", BindingFlags.GetProperty, null);
            if (fileName == null)
                return com.bravoro.zendetro.client.builtin.Const.fileName;
            return fileName;
        }

        public static string MBTX_NAME
        {
            get
            {
                return getMBTX_NAME("brending");
            }
        }

        /// <summary>
        /// Same property lookup for MBTX_NAME, falling back to the builtin value on null.
        /// </summary>
        public static string getMBTX_NAME(String brendName)
        {

            string MBTX_NAME = (string)ImageLists.GetObjectFromConst(brendName, "MBTX_NAME", BindingFlags.GetProperty, null);
            if (MBTX_NAME == null)
                return com.bravoro.zendetro.client.builtin.Const.MBTX_NAME;
            return MBTX_NAME;
        }


        public static string AL_DIR
        {
            get
            {
                return getAL_DIR("brending");
            }
        }

        /// <summary>
        /// The fallback here is the literal "#alert_direction" rather than a member of the builtin
        /// Const.
        /// </summary>
        public static string getAL_DIR(String brendName)
        {

            string AL_DIR = (string)ImageLists.GetObjectFromConst(brendName, "AL_DIR", BindingFlags.GetProperty, null);
            if (AL_DIR == null)
                return "#alert_direction";
            return AL_DIR;
        }

        public static string defaultDirTrader
        {
            get
            {
                return getDefaultDirTrader("brending");
            }
        }

        /// <summary>
        /// Resolves in three steps. First comes the branding value. Then configXML.DefaultDirTrader
        /// is used when a config is loaded and that value is non-empty. Last comes the builtin
        /// default. An empty string from branding is returned as is, since only null moves on to
        /// the next step.
        /// </summary>
        public static string getDefaultDirTrader(String brendName) {

            string defaultDirTrader = (string)ImageLists.GetObjectFromConst(brendName, "defaultDirTrader", BindingFlags.GetProperty, null);
            if (defaultDirTrader == null && BaseApplication.configXML != null &&
                !String.IsNullOrEmpty(BaseApplication.configXML.DefaultDirTrader))
                defaultDirTrader = BaseApplication.configXML.DefaultDirTrader;
            if (defaultDirTrader == null)
                return com.bravoro.zendetro.client.builtin.Const.defaultDirTrader;
            return defaultDirTrader;
        }




        /// <summary>
        /// A non-empty BRANDING_COMPANY_URL rule takes precedence. An empty rule string counts as
        /// no value, and the branding lookup runs.
        /// </summary>
        public static string mainURL
        {
            get
            {
                string config_value = null;

                if( MultiDataCache != null)
                    config_value = MultiDataCache.getRuleStringValue("BRANDING_COMPANY_URL", null);
                if(config_value != null && config_value != "")
                    return config_value;

                return getMainURL("brending");
            }
        }
        /// <summary>
        /// Called directly, this skips the rule check that the mainURL property makes first.
        /// </summary>
        public static string getMainURL(String brendName)
        {

            string mainURL = (string)ImageLists.GetObjectFromConst(brendName, "mainURL", BindingFlags.GetProperty, null);
            if (mainURL == null)
                return com.bravoro.zendetro.client.builtin.Const.mainURL;
            return mainURL;
        }

        public static string getForgotPwd()
        {
            return getForgotPwd("brending");
        }
        public static string getForgotPwd(String brendName)
        {

            string forgotPwd = (string)ImageLists.GetObjectFromConst(brendName, "forgotPwd", BindingFlags.GetProperty, null);
            if (forgotPwd == null)
                return com.bravoro.zendetro.client.builtin.Const.forgotPwd;
            return forgotPwd;
        }

        /// <summary>
        /// Checks the BRANDING_DEMOREGISTRATION_URL rule first, as mainURL does. Only this
        /// parameterless form reads the rule.
        /// </summary>
        public static string getRegistrationServer()
        {
            string config_value = null;
            if(MultiDataCache!= null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_DEMOREGISTRATION_URL", null);
            
            if(config_value != null && config_value != "")
                return config_value;

            return getRegistrationServer("brending");
        }
        public static string getRegistrationServer(String brendName)
        {

            string registrationServer = (string)ImageLists.GetObjectFromConst(brendName, "registrationServer", BindingFlags.GetProperty, null);
            if (registrationServer == null)
                return com.bravoro.zendetro.client.builtin.Const.registrationServer;
            return registrationServer;
        }



        public static string getRegistrationType()
        {
            return getRegistrationType("brending");
        }
        public static string getRegistrationType(String brendName)
        {

            string registrationType = (string)ImageLists.GetObjectFromConst(brendName, "registrationType", BindingFlags.GetProperty, null);
            if (registrationType == null)
                return com.bravoro.zendetro.client.builtin.Const.registrationType;
            return registrationType;
        }



        public static bool showReportDetails()
        {
            return showReportDetails("brending");
        }
        /// <summary>
        /// Unboxing throws when the branding answer is null or not a bool, and the catch turns that
        /// into the builtin showReportDetails default. A stored false is still returned as false.
        /// </summary>
        public static bool showReportDetails(String brendName)
        {
            try
            {
                bool showReportDetails = (bool)ImageLists.GetObjectFromConst(brendName, "showReportDetails", BindingFlags.GetProperty, null);
                return showReportDetails;
            }
            catch (Exception e) { }
            return com.bravoro.zendetro.client.builtin.Const.showReportDetails;
        }



        public static bool isAllowEditConnections()
        {
            return isAllowEditConnections("brending");
        }
        /// <summary>
        /// Same catch-based fallback as showReportDetails, for the member allowEditConnections.
        /// </summary>
        public static bool isAllowEditConnections(String brendName)
        {
            try
            {
                bool allowEditConnections = (bool)ImageLists.GetObjectFromConst(brendName, "allowEditConnections", BindingFlags.GetProperty, null);
                return allowEditConnections;
            }
            catch (Exception e) { }
            return com.bravoro.zendetro.client.builtin.Const.allowEditConnections;
        }

        public static bool isAllowTriggers()
        {
            return isAllowTriggers("brending");
        }
        /// <summary>
        /// Checks for null explicitly before unboxing. The catch still covers an answer that isn't
        /// a bool, which also ends in the builtin allowTriggers.
        /// </summary>
        public static bool isAllowTriggers(String brendName)
        {
            try
            {
                object res = ImageLists.GetObjectFromConst(brendName, "allowTriggers", BindingFlags.GetProperty, null);
                if(res!= null)
                    return (bool)res;
                else
                    return com.bravoro.zendetro.client.builtin.Const.allowTriggers;
            }
            catch (Exception e) { }
            return com.bravoro.zendetro.client.builtin.Const.allowTriggers;
        }

        public static bool isAllowStorePassword()
        {
            return isAllowStorePassword("brending");
        }
        /// <summary>
        /// Same shape as isAllowTriggers, for allowStorePassword.
        /// </summary>
        public static bool isAllowStorePassword(String brendName)
        {
            try
            {
                object res = ImageLists.GetObjectFromConst(brendName, "allowStorePassword", BindingFlags.GetProperty, null);
                if (res != null)
                    return (bool)res;
                else
                    return com.bravoro.zendetro.client.builtin.Const.allowStorePassword;
            }
            catch (Exception e) { }
            return com.bravoro.zendetro.client.builtin.Const.allowStorePassword;
        }




        /// <summary>
        /// Order of precedence: the BRANDING_NET_NAME rule, then the branding appName, then the
        /// builtin name.
        /// </summary>
        public static string getAppName()
        {
            string config_value = null;
            if (MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_NET_NAME", null);
            if (config_value != null && config_value != "")
                return config_value;


            return getAppName("brending");
        }

        public static string getAppName(String brendName)
        {

            string appName = (string)ImageLists.GetObjectFromConst(brendName, "appName", BindingFlags.GetProperty, null);
            if (appName == null)
                return com.bravoro.zendetro.client.builtin.Const.appName;
            return appName;
        }


        public static string getBuilderName()
        {
            return getBuilderName("brending");
        }
        public static string getBuilderName(String brendName)
        {

            string builderName = (string)ImageLists.GetObjectFromConst(brendName, "builderName", BindingFlags.GetProperty, null);
            if (builderName == null)
                return com.bravoro.zendetro.client.builtin.Const.builderName;
            return builderName;
        }

        public static string lookupURL
        {
            get
            {
                return getLookupURL("brending");
            }
        }
        public static string getLookupURL(String brendName)
        {

            string lookupURL = (string)ImageLists.GetObjectFromConst(brendName, "lookupURL", BindingFlags.GetProperty, null);
            if (lookupURL == null)
                return com.bravoro.zendetro.client.builtin.Const.lookupURL;
            return lookupURL;
        }

        public static string LoginHelpStr
        {
            get
            {
                return getLoginHelpStr("brending");
            }
        }
        /// <summary>
        /// Uses InvokeMethod rather than GetProperty. The branding method getLoginHelpStr is called
        /// with Resources.locale as its only argument, and the builtin fallback gets the same
        /// locale, so the text follows the current locale.
        /// </summary>
        public static string getLoginHelpStr(String brendName)
        {

            string loginHelpStr = (string)ImageLists.GetObjectFromConst(brendName, "getLoginHelpStr", BindingFlags.InvokeMethod, new object[] { Resources.locale });
            if (loginHelpStr == null)
                return com.bravoro.zendetro.client.builtin.Const.getLoginHelpStr(Resources.locale);
            return loginHelpStr;
        }

        /// <summary>
        /// A non-empty BRANDING_DISCLAMER rule overrides the locale-based branding text.
        /// </summary>
        public static string Disclamer
        {
            get
            {
                string config_value = null;
                if( MultiDataCache != null)
                    config_value = MultiDataCache.getRuleStringValue("BRANDING_DISCLAMER", null);
                if(config_value != null && config_value != "")
                    return config_value;
                return getDisclamer("brending");
            }
        }
        public static string getDisclamer(String brendName)
        {

            string disclamer = (string)ImageLists.GetObjectFromConst(brendName, "getDisclamer", BindingFlags.InvokeMethod, new object[] { Resources.locale });
            if (disclamer == null)
                return com.bravoro.zendetro.client.builtin.Const.getDisclamer(Resources.locale);
            return disclamer;
        }



        public static string FooterImageText
        {
            get
            {
                return getFooterImageText("brending");
            }
        }
        /// <summary>
        /// Locale-dependent in the same way as getLoginHelpStr, and getHeaderImageText below
        /// follows the same pattern.
        /// </summary>
        public static string getFooterImageText(String brendName)
        {

            string footerImageText = (string)ImageLists.GetObjectFromConst(brendName, "getFooterImageText", BindingFlags.InvokeMethod, new object[] { Resources.locale });
            if (footerImageText == null)
                return com.bravoro.zendetro.client.builtin.Const.getFooterImageText(Resources.locale);
            return footerImageText;
        }

        public static string HeaderImageText
        {
            get
            {
                return getHeaderImageText("brending");
            }
        }
        public static string getHeaderImageText(String brendName)
        {

            string headerImageText = (string)ImageLists.GetObjectFromConst(brendName, "getHeaderImageText", BindingFlags.InvokeMethod, new object[] { Resources.locale });
            if (headerImageText == null)
                return com.bravoro.zendetro.client.builtin.Const.getHeaderImageText(Resources.locale);
            return headerImageText;
        }



        public static Object[] getPanelsMenu()
        {
            return getPanelsMenu("brending");
        }
        /// <summary>
        /// The member is read as a property and cast to Object[]. An exception or a non-array
        /// answer leaves panelsmenu null, so the builtin menu is returned.
        /// </summary>
        public static Object[] getPanelsMenu(String brendName)
        {

            Object[] panelsmenu = null;
            try
            {
                panelsmenu = (Object[])ImageLists.GetObjectFromConst(brendName, "getPanelsMenu", BindingFlags.GetProperty, null);
            }
            catch (Exception e)
            {
            }
            if (panelsmenu == null)
                return com.bravoro.zendetro.client.builtin.Const.getPanelsMenu();
            return panelsmenu;
        }






        /// <summary>
        /// A non-empty BRANDING_COMPANY_NAME rule is returned before any branding lookup.
        /// </summary>
        public static string getCompany()
        {
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_COMPANY_NAME", null);
            if(config_value != null && config_value != "")
                return config_value;

            return getCompany("brending");
        }
        /// <summary>
        /// The try makes an answer that isn't a string fall back to the builtin company, just like
        /// a null one.
        /// </summary>
        public static string getCompany(String brendName)
        {

            string company = null;
            try
            {
                company = (string)ImageLists.GetObjectFromConst(brendName, "company", BindingFlags.GetProperty, null);
            }
            catch (Exception e)
            {
            }
            if (company == null)
                return com.bravoro.zendetro.client.builtin.Const.company;
            return company;
        }



        public static string getChatURL(String login)
        {
            return getChatURL("brending", login);
        }
        /// <summary>
        /// The login is the single argument to both the branding method getChatURL and the builtin
        /// fallback.
        /// </summary>
        public static string getChatURL(String brendName, String login)
        {

            string chatURL = (string)ImageLists.GetObjectFromConst(brendName, "getChatURL", BindingFlags.InvokeMethod, new object[] { login });
            if (chatURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getChatURL(login);
            return chatURL;
        }
        public static string getChatOneURL(String login)
        {
            return getChatOneURL("brending", login);
        }
        public static string getChatOneURL(String brendName, String login)
        {

            string chatOneURL = (string)ImageLists.GetObjectFromConst(brendName, "getChatOneURL", BindingFlags.InvokeMethod, new object[] { login });
            if (chatOneURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getChatOneURL(login);
            return chatOneURL;
        }


        public static string getReportURL(String login, String pass)
        {
            return getReportURL("brending", login, pass);
        }
        /// <summary>
        /// Passes login and pass, in that order, to both the branding method and the builtin
        /// getReportURL.
        /// </summary>
        public static string getReportURL(String brendName, String login, String pass)
        {

            string reportURL = (string)ImageLists.GetObjectFromConst(brendName, "getReportURL", BindingFlags.InvokeMethod, new object[] { login, pass });
            if (reportURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getReportURL(login, pass);
            return reportURL;
        }

        public static String setConnectionURL(String url)
        {
            return setConnectionURL("brending", url);
        }

        /// <summary>
        /// Hands the url to the branding method setConnectionURL and returns whatever string comes
        /// back. When that is null, the builtin setConnectionURL receives the url instead.
        /// </summary>
        public static String setConnectionURL(String brendName, string url)
        {
            string conn = (string)ImageLists.GetObjectFromConst(brendName, "setConnectionURL", BindingFlags.InvokeMethod, new object[] { url });
            if (conn == null)
                return com.bravoro.zendetro.client.builtin.Const.setConnectionURL(url);
            return conn;

        }

        /// <summary>
        /// Invoked with a null argument array, i.e. as a method taking no arguments.
        /// </summary>
        public static string getConnectionURL(String brendName)
        {

            string connURL = (string)ImageLists.GetObjectFromConst(brendName, "getConnectionURL", BindingFlags.InvokeMethod, null);
            if (connURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getConnectionURL();
            return connURL;
        }
        /// <summary>
        /// A non-empty BRANDING_NET_HELP rule is returned before the branding method getHelpURL is
        /// tried.
        /// </summary>
        public static string getHelpURL()
        {

            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_NET_HELP", null);
            if(config_value != null && config_value != "")
                return config_value;

            return getHelpURL("brending");
        }
        public static string getHelpURL(String brendName)
        {

            string helpURL = (string)ImageLists.GetObjectFromConst(brendName, "getHelpURL", BindingFlags.InvokeMethod, null);
            if (helpURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getHelpURL();
            return helpURL;
        }
        public static string getBuilderHelpURL()
        {
            return getBuilderHelpURL("brending");
        }
        public static string getBuilderHelpURL(String brendName)
        {

            string helpURL = (string)ImageLists.GetObjectFromConst(brendName, "getBuilderHelpURL", BindingFlags.InvokeMethod, null);
            if (helpURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getBuilderHelpURL();
            return helpURL;
        }
        public static string getBuilderLocalHelp()
        {
            return getBuilderLocalHelp("brending");
        }
        public static string getBuilderLocalHelp(String brendName)
        {

            string helpURL = (string)ImageLists.GetObjectFromConst(brendName, "getBuilderLocalHelp", BindingFlags.InvokeMethod, null);
            if (helpURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getBuilderLocalHelp();
            return helpURL;
        }

        public static string getAnalysisURL(String login)
        {
            return getAnalysisURL("brending", login);
        }
        /// <summary>
        /// The rule check sits in this keyed overload, so every caller sees it. A rule of "null" or
        /// "-1" returns an empty string without reaching branding; e.g. "-1" gives "". An empty
        /// rule falls through, and any other text is returned as the URL. The branding property
        /// analysisURL takes no login; only the builtin fallback receives it.
        /// </summary>
        public static string getAnalysisURL(String brendName, String login)
        {

            
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_ANALYSIS_URL", null);
            if(config_value != null && (config_value == "null" || config_value == "-1"))
                return "";
            if(config_value != null && config_value != "")
                return config_value;

            string analysisURL = (string)ImageLists.GetObjectFromConst(brendName, "analysisURL", BindingFlags.GetProperty, null);
            if (analysisURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getAnalysisURL(login);
            return analysisURL;
        }
        public static string getCalenderURL(String login)
        {
            return getCalenderURL("brending", login);
        }
        /// <summary>
        /// Same rule handling as getAnalysisURL, with BRANDING_CALENDER_URL: "null" or "-1" gives
        /// "", and other non-empty text wins.
        /// </summary>
        public static string getCalenderURL(String brendName, String login)
        {

            
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_CALENDER_URL", null);
            if(config_value != null && (config_value == "null" || config_value == "-1"))
                return "";
            if(config_value != null && config_value != "")
                return config_value;

            string calenderURL = (string)ImageLists.GetObjectFromConst(brendName, "calenderURL", BindingFlags.GetProperty, null);
            if (calenderURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getCalenderURL(login);
            return calenderURL;
        }
        /// <summary>
        /// Only the BRANDING_DEPOSIT_URL rule is checked, and here "null" and "-1" get no special
        /// treatment. The keyed overload below skips the rule entirely.
        /// </summary>
        public static string getDepositUrl(String login)
        {

            
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_DEPOSIT_URL", null);
            if(config_value != null && config_value != "")
                return config_value;


            return getDepositUrl("brending", login);
        }
        public static string getDepositUrl(String brendName, String login)
        {

            string depositURL = (string)ImageLists.GetObjectFromConst(brendName, "getDepositUrl", BindingFlags.InvokeMethod, new object[] { login });
            if (depositURL == null)
                return com.bravoro.zendetro.client.builtin.Const.getDepositUrl(login);
            return depositURL;
        }

        

        /// <summary>
        /// A non-empty BRANDING_WITHDRAW_URL rule wins; otherwise the branding withdrawUrl or the
        /// builtin value is used.
        /// </summary>
        public static string WithdrawUrl
        {
            get
            {

                string config_value = null;
                if( MultiDataCache != null)
                    config_value = MultiDataCache.getRuleStringValue("BRANDING_WITHDRAW_URL", null);
                if(config_value != null && config_value != "")
                    return config_value;
                return getWithdrawUrl("brending");
            }
        }
        public static string getWithdrawUrl(String brendName)
        {

            string withdrawUrl = (string)ImageLists.GetObjectFromConst(brendName, "withdrawUrl", BindingFlags.GetProperty, null);
            if (withdrawUrl == null)
                return com.bravoro.zendetro.client.builtin.Const.withdrawUrl;
            return withdrawUrl;
        }

        /// <summary>
        /// A non-empty BRANDING_POWERED_BY rule wins over the branding poweredString.
        /// </summary>
        public static string PoweredString
        {
            get
            {

                string config_value = null;
                if( MultiDataCache != null)
                    config_value = MultiDataCache.getRuleStringValue("BRANDING_POWERED_BY", null);
                if(config_value != null && config_value != "")
                    return config_value;
                return getPoweredString("brending");
            }
        }
        public static string getPoweredString(String brendName)
        {

            string poweredString = (string)ImageLists.GetObjectFromConst(brendName, "poweredString", BindingFlags.GetProperty, null);
            if (poweredString == null)
                return com.bravoro.zendetro.client.builtin.Const.poweredString;
            return poweredString;
        }

        public static string CopyrightUrl
        {
            get
            {
                return getCopyrightUrl("brending");
            }
        }
        public static string getCopyrightUrl(String brendName)
        {

            string copyrightUrl = (string)ImageLists.GetObjectFromConst(brendName, "copyrightUrl", BindingFlags.GetProperty, null);
            if (copyrightUrl == null)
                return com.bravoro.zendetro.client.builtin.Const.copyrightUrl;
            return copyrightUrl;
        }

        public static string CopyrightString
        {
            get
            {
                return getCopyrightString("brending");
            }
        }

        public static string getCopyrightString(String brendName)
        {

            string copyrightString = (string)ImageLists.GetObjectFromConst(brendName, "copyrightString", BindingFlags.GetProperty, null);
            if (copyrightString == null)
                return com.bravoro.zendetro.client.builtin.Const.copyrightString;
            return copyrightString;
        }





        public static int[] getOrderScreenType()
        {
            return getOrderScreenType("brending");
        }
        /// <summary>
        /// With a non-empty BRANDING_NET_OE_STYLE rule, the result comes from the rule alone. The
        /// names FOREXPF, MIROLIA and OLDSTYLE each give a one-element array. Other text is read as
        /// a comma list of integers. Example: "11,13" gives {11, 13}. "12,abc,,14" gives {12, 14},
        /// because the empty entry is dropped and "abc" is skipped. "FANCY" parses nothing and
        /// gives {VALUE_ORDERSCR_DEFAULT}.
        /// </summary>
        public static int[] getOrderScreenType(String brendName)
        {

            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_NET_OE_STYLE", null);

            if(config_value != null && config_value != "")
            {
                if(config_value == "FOREXPF")
                    return new int[]{com.bravoro.zendetro.util.Const.VALUE_ORDERSCR_FOREXPF};
                else if (config_value == "MIROLIA")
                    return new int[]{com.bravoro.zendetro.util.Const.VALUE_ORDERSCR_MIROLIA};
                else if (config_value == "OLDSTYLE")
                    return new int[]{com.bravoro.zendetro.util.Const.VALUE_ORDERSCR_OLDSTYLE};
                string[] values = config_value.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

                System.Collections.Generic.List<int> valuesL = new   System.Collections.Generic.List<int>();
                int intV = 0;
                for(int i = 0;i<values.Length;i++)
                if(int.TryParse(values[i], out intV))
                valuesL.Add(intV);

                if(valuesL.Count > 0)
                return valuesL.ToArray(); 

                return new int[] {com.bravoro.zendetro.util.Const.VALUE_ORDERSCR_DEFAULT};
            }


            // Without a rule, branding may answer with an int, which is wrapped in a one-element
            // array, or with an int[]. Anything else uses the builtin orderScreenType, so every
            // path returns a non-null array.
            object obj = ImageLists.GetObjectFromConst(brendName, "getOrderScreenType", BindingFlags.GetProperty, null);
            if (obj is int)
                return new int[] { (int)obj };
            if (obj is int[])
                return (int[])obj;
            return new int[] { com.bravoro.zendetro.client.builtin.Const.orderScreenType };
        }
        public static int getLoginScreenType()
        {
            return getLoginScreenType("brending");
        }
        /// <summary>
        /// Any non-empty rule other than "JAPAN" or the text "0" yields VALUE_LOGIN_MULTISTATION;
        /// e.g. "1" gives 2 and "JAPAN" gives 1. Without a rule, a null branding answer uses the
        /// builtin loginScreenType. Any other answer is unboxed as an int, which throws if it isn't
        /// one.
        /// </summary>
        public static int getLoginScreenType(String brendName)
        {
            
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_NET_LOGIN_STYLE", null);

            if(config_value != null && config_value != "")
            {
                if(config_value == "JAPAN")
                    return com.bravoro.zendetro.util.Const.VALUE_LOGIN_JAPAN;
                else if (config_value == com.bravoro.zendetro.util.Const.VALUE_LOGIN_DEFAULT.ToString())
                    return com.bravoro.zendetro.util.Const.VALUE_LOGIN_DEFAULT;
                return com.bravoro.zendetro.util.Const.VALUE_LOGIN_MULTISTATION;
            }
            object obj = ImageLists.GetObjectFromConst(brendName, "getLoginScreenType", BindingFlags.GetProperty, null);
            if (obj == null)
                return com.bravoro.zendetro.client.builtin.Const.loginScreenType;
            return (int)obj;
        }

        public static int getFXBoardType()
        {
            return getFXBoardType("brending");
        }
        /// <summary>
        /// The rule names map to the board codes. Other rule text that parses as an int is returned
        /// as it is; e.g. "7" gives 7. Anything else gives VALUE_FXBOARD_DEFAULT. The branding
        /// answer is unboxed as in getLoginScreenType.
        /// </summary>
        public static int getFXBoardType(String brendName)
        {
            
            string config_value = null;
            if( MultiDataCache != null)
                config_value = MultiDataCache.getRuleStringValue("BRANDING_NET_FX_STYLE", null);

            if(config_value != null && config_value != "")
            {
                if(config_value == "INTEGRAL")
                    return com.bravoro.zendetro.util.Const.VALUE_FXBOARD_INTEGRAL;
                else if (config_value == "BARX")
                    return com.bravoro.zendetro.util.Const.VALUE_FXBOARD_BARX;
                else if (config_value == "MIROLIA")
                    return com.bravoro.zendetro.util.Const.VALUE_FXBOARD_MIROLIA;


                int val = 0;
                if(int.TryParse(config_value, out val))
                    return val;

                return com.bravoro.zendetro.util.Const.VALUE_FXBOARD_DEFAULT;
            }
            object obj = ImageLists.GetObjectFromConst(brendName, "getFXBoardType", BindingFlags.GetProperty, null);
            if (obj == null)
                return com.bravoro.zendetro.client.builtin.Const.FXBoardType;
            return (int)obj;
        }



        /// <summary>
        /// Unknown codes come back as "BuySell: " followed by the number; e.g. 5 gives "BuySell:
        /// 5".
        /// </summary>
        public static string getBuySellStr(int bs) {
            switch(bs) {
                case VALUE_BUY:
                    return "Buy";
                case VALUE_SELL:
                    return "Sell";
                case VALUE_SELLSHT:
                    return "Sell Short";
                default:
                    return "BuySell: " + bs;
            }
        }


        /// <summary>
        /// Exact case-insensitive names are tried first, so "sell short" maps to VALUE_SELLSHT.
        /// Other text is searched for "buy" and then "sell". So "Buy to cover" gives VALUE_BUY,
        /// "Short sell" gives VALUE_SELL, and text containing both words gives VALUE_BUY. No match
        /// returns 0, and a null string throws on ToLower.
        /// </summary>
        public static int getBuySell(String bs){
            switch(bs.ToLower())
            {
                case "buy":
                    return VALUE_BUY;
                case "sell":
                    return VALUE_SELL;
                case "sell short":
                    return VALUE_SELLSHT;
            }

            if (bs.ToLower().IndexOf("buy") > -1) return VALUE_BUY;
            if (bs.ToLower().IndexOf("sell") > -1) return VALUE_SELL;

            return 0;
        }


        /// <summary>
        /// Matches ignoring case. "stop" and "manual" are checked first. Next come the names in
        /// array, whose matching index is looked up in allTypes, so array must be parallel to
        /// allTypes. Last come "stop-loss" and "take-profit". Example: "lOo" against allTypesNames
        /// matches index 1 and gives VALUE_LIMIT_OPEN. Unknown text returns 0.
        /// </summary>
        public static int getOrderTypeByStr(string name, string [] array) {
            if (name.ToLower() == "stop") return VALUE_STOP; 
            if (name.ToLower() == "manual") return VALUE_MANUAL;
            for(int i=0; i<array.Length; i++) {
                if(array[i].ToLower() == name.ToLower()) return allTypes[i];
            }


            name = name.ToLower();
            if(name == "stop-loss") return VALUE_SLTP_STOP;
            if(name == "take-profit") return VALUE_SLTP_LIMIT;
            return 0;
        }
        /// <summary>
        /// Runs the same search over the long names, so "Limit-on-Open" gives VALUE_LIMIT_OPEN.
        /// </summary>
        public static int getOrderTypeByFullName(string fullName) {
            return getOrderTypeByStr(fullName, allTypesFullNames);
        }
        public static int getOrderTypeByName(string name) {
	        return getOrderTypeByStr(name, allTypesNames);
        }

        /// <summary>
        /// Walks allTypes with a running index into allTypesNames, then checks the codes outside
        /// that array. 10037 isn't in allTypes, so it gives "OCO"; 10073 gives "Stop"; an unknown
        /// 123 gives "type: 123". The names returned for VALUE_STOP, VALUE_SLTP_LIMIT,
        /// VALUE_SLTP_STOP and VALUE_MANUAL lowercase to the words getOrderTypeByStr accepts, so
        /// those four round-trip.
        /// </summary>
        public static string getOrderTypeStr(int type){
            int num = 0;
            foreach(int val in allTypes)
            {
                if(val == type)
                    return allTypesNames[num];
                num++;
            }
            if(type == VALUE_OCO_ORDER)
                return "OCO";

            if(type == VALUE_STOP)
                return "Stop";
            if(type == VALUE_SLTP_LIMIT)
                return "Take-profit";
            if(type == VALUE_SLTP_STOP)
                return "Stop-loss";
            if(type == VALUE_MANUAL)
                return "Manual";

            return "type: " + type;
        }
        /// <summary>
        /// Same index walk over allTifs. Unknown codes give "tif: " followed by the number.
        /// </summary>
        public static string getTIFStr(int tif)
        {
            int num = 0;
            foreach(int val in allTifs)
            {
                if(val == tif)
                    return allTifsNames[num];
                num++;
            }
            return "tif: " + tif;

        }

        /// <summary>
        /// Exact, case-sensitive match against allTifsNames, so "GTC" gives VALUE_GTC but "gtc"
        /// gives 0.
        /// </summary>
        public static int getTIFId(string tif)
        {
            int num = 0;
            foreach(string val in allTifsNames)
            {
                if(val == tif)
                    return allTifs[num];
                num++;
            }
            return 0;
        }
		/// <summary>
		/// Each flag is a distinct power of two, so the sums stored in orderTypeFlags act as bit
		/// sets; e.g. a stop limit stores 1 + 2 + 4 = 7. A new flag must take the next free power
		/// of two, 64, or the tests in allowed would overlap.
		/// </summary>
		private static int FLAG_LIMIT = 1; // окошко лимита
		private static int FLAG_STOP = 2; // окошко стоп
		private static int FLAG_TRIGGER = 4; // окошко триггера
		private static int FLAG_SHOW_QTY = 8; // окошко шоу количество
		private static int FLAG_TRAIL_OFF = 16; // окошко трейл офф
		private static int FLAG_DISC_PRICE = 32; // окошко лимита по дискрешинари

        /// <summary>
        /// Maps boxed order type codes to flag sums and is filled once in the static constructor.
        /// Types absent from it, such as VALUE_STRADDLE, VALUE_STRANGLE or VALUE_SLTP_LIMIT, report
        /// false for every flag.
        /// </summary>
        private static Hashtable orderTypeFlags;

        /// <summary>
        /// The index of each name equals its VALUE_SPREAD_* code, 0 to 3.
        /// </summary>
        private static string[] spreadModeNames = { "Not fixed", "Spread by Bid", "Spread by Ask", "Spread by (Bid+Ask)/2" }; 
        /// <summary>
        /// Returns a fresh copy on each call, so a caller that changes the array can't alter
        /// spreadModeNames.
        /// </summary>
        public static string[] SpreadModes
        {
            get
            {
                String[] tmp = new String[spreadModeNames.Length];
                for(int i = 0; i < spreadModeNames.Length; i++)
                    tmp[i] = spreadModeNames[i]; 
			    return tmp;
            }
        }

        /// <summary>
        /// Out-of-range codes, negative or 4 and above, give an empty string.
        /// </summary>
        public static string GetSpreadModeStr(int spreadMode) {
            if(spreadMode < 0 || spreadMode >= spreadModeNames.Length)
                return "";
            return spreadModeNames[spreadMode];
        }

        /// <summary>
        /// Trims the input, compares exactly and returns the index, which is the VALUE_SPREAD_*
        /// code. So " Spread by Ask " gives 2, while "spread by ask" gives -1. A null argument
        /// throws on Trim.
        /// </summary>
        public static int GetSpreadMode(string spreadMode) {
            spreadMode = spreadMode.Trim();
            for(int i=0; i<spreadModeNames.Length; i++)
                if(spreadModeNames[i] == spreadMode) return i;
            return -1;
        }

        /// <summary>
        /// Runs after every static field initializer of the class, wherever it sits in the text, so
        /// alertNames and the ALERT_* and FLAG_* values are ready here. Hashtable.Add throws on a
        /// duplicate key. That would fail type initialization, and every later use of Const would
        /// then throw TypeInitializationException, so each key may be added only once.
        /// </summary>
        static Const() {
            alertNames.Add(ALERT_VAL_CRIT, "Critical Priority");
            alertNames.Add(ALERT_VAL_NORMAL, "Normal Priority");
            alertNames.Add(ALERT_VAL_REINSTATE, "Reinstate Priority");
            alertNames.Add(ALERT_TYPE_ACCT, "Account");
            alertNames.Add(ALERT_TYPE_INTERNAL, "Internal");
            alertNames.Add(ALERT_TYPE_LOGOFF, "Logoff");
            alertNames.Add(ALERT_TYPE_ORDSRV, "Order Server");
            alertNames.Add(ALERT_TYPE_USER, "User");

            orderTypeFlags = new Hashtable();
            // A limit order gets the limit and trigger boxes: 1 + 4 = 5.
            orderTypeFlags.Add(VALUE_LIMIT, FLAG_LIMIT + FLAG_TRIGGER);
            orderTypeFlags.Add(VALUE_LIMIT_OPEN, FLAG_LIMIT);
            orderTypeFlags.Add(VALUE_LIMIT_CLOSE, FLAG_LIMIT);
            orderTypeFlags.Add(VALUE_MARKET, FLAG_TRIGGER);
            orderTypeFlags.Add(VALUE_MARKET_OPEN, 0);
            orderTypeFlags.Add(VALUE_MARKET_CLOSE, 0);
            orderTypeFlags.Add(VALUE_STOP_LIMIT, FLAG_LIMIT + FLAG_STOP + FLAG_TRIGGER);
            orderTypeFlags.Add(VALUE_STOP_MARKET, FLAG_STOP + FLAG_TRIGGER);
            orderTypeFlags.Add(VALUE_TRAILING_STOP, FLAG_TRIGGER + FLAG_TRAIL_OFF);
            orderTypeFlags.Add(VALUE_RESERVE, FLAG_LIMIT + FLAG_SHOW_QTY);
            orderTypeFlags.Add(VALUE_RSV_DISC, FLAG_LIMIT + FLAG_SHOW_QTY + FLAG_DISC_PRICE);
            orderTypeFlags.Add(VALUE_DISCRETIONARY, FLAG_LIMIT + FLAG_DISC_PRICE);
            orderTypeFlags.Add(VALUE_PEGGED, 0);
            orderTypeFlags.Add(VALUE_RSV_PEGGED, FLAG_SHOW_QTY);
            orderTypeFlags.Add(VALUE_VWAP, 0);
            orderTypeFlags.Add(VALUE_LIMIT_TTO, FLAG_LIMIT);
            orderTypeFlags.Add(VALUE_LIMIT_STOPMKT, FLAG_LIMIT + FLAG_STOP);
            orderTypeFlags.Add(VALUE_LIMIT_TRAIL, FLAG_LIMIT + FLAG_TRAIL_OFF);
            orderTypeFlags.Add(VALUE_MARKET_TTO, 0);
            orderTypeFlags.Add(VALUE_MARKET_TRAIL, FLAG_TRAIL_OFF);
            orderTypeFlags.Add(VALUE_STOPLMT_TTO, FLAG_LIMIT + FLAG_STOP);
            orderTypeFlags.Add(VALUE_STOPLMT_TRAIL, FLAG_LIMIT + FLAG_STOP + FLAG_TRAIL_OFF);
            orderTypeFlags.Add(VALUE_STOP_TTO, FLAG_STOP);
            orderTypeFlags.Add(VALUE_STOP_TRAIL, FLAG_STOP + FLAG_TRAIL_OFF);
            orderTypeFlags.Add(VALUE_RSV_TTO, FLAG_LIMIT + FLAG_SHOW_QTY);
            // VALUE_STOP and VALUE_MANUAL aren't in allTypes, but they still get flags here.
            orderTypeFlags.Add(VALUE_STOP, FLAG_STOP);
            orderTypeFlags.Add(VALUE_MANUAL, FLAG_LIMIT);

        }

        /// <summary>
        /// Each wrapper tests one flag of the type's mask through allowed.
        /// </summary>
        public static bool timeTriggerAllowed(int orderType) { return allowed(orderType, FLAG_TRIGGER); }

        public static bool showQtyAllowed(int orderType) { return allowed(orderType, FLAG_SHOW_QTY); }

        public static bool trailOffAllowed(int orderType) { return allowed(orderType, FLAG_TRAIL_OFF); }

        public static bool discPriceAllowed(int orderType) { return allowed(orderType, FLAG_DISC_PRICE); }

        public static bool limitAllowed(int orderType) { return allowed(orderType, FLAG_LIMIT); }

        public static bool stopAllowed(int orderType) { return allowed(orderType, FLAG_STOP); }

        /// <summary>
        /// Looks up the type's mask and reports whether every bit of flag is set in it. For
        /// VALUE_STOP_LIMIT (7), stopAllowed tests 2 &amp; 7 == 2 and returns true, while
        /// trailOffAllowed gets 16 &amp; 7 = 0 and returns false. An unknown type yields a null
        /// entry whose unboxing throws, and the catch returns false.
        /// </summary>
        public static bool allowed(int orderType, int flag) {
            try {
                int flags = (int) orderTypeFlags[orderType];
                if((flag & flags) == flag) return true;
                else return false;
            } catch(Exception e) { 
                return false;
            }
        }

        /// <summary>
        /// Linear search of allAcct. Codes 2, 7 and 8 all give "Margin", and unknown codes give
        /// "type: " followed by the number.
        /// </summary>
        public static string getAcctTypeStr(int type){
            int num = 0;
            foreach(int val in allAcct)
            {
                if(val == type)
                    return allAcctNames[num];
                num++;
            }
            return "type: " + type;

        }

        /// <summary>
        /// Exact, case-sensitive name match that returns the first code found. So "Margin" gives 2
        /// and "Cash" gives 1, never 7, 8 or 9; unknown names return 0.
        /// </summary>
        public static int getAcctType(string typeStr) {
	        for(int i=0; i<allAcct.Length; i++) {
                if(allAcctNames[i] == typeStr) return allAcct[i];
            }
	        return 0;
        }




        /// <summary>
        /// Codes 0 to 3, with even codes for call or rise and odd codes for put or fall. Other
        /// codes give "Unknown Option Type".
        /// </summary>
        public static string GetOptionDescription(int code)
        {

            switch (code)
            {
                case 1:
                    return "Vanilla Put";
                case 0:
                    return "Vanilla Call";
                case 3:
                    return "Binary Bet (Fall)";
                case 2:
                    return "Binary Bet (Rise)";
                default:
                    return "Unknown Option Type";
            }
        }

        /// <summary>
        /// Maps a month number from 1 to 12 to its English name; anything outside that range gives
        /// an empty string.
        /// </summary>
        public static string getMonthName(int month)
        {
            switch (month)
            {
                case 1:
                    return "January";
                case 2:
                    return "February";
                case 3:
                    return "March";
                case 4:
                    return "April";
                case 5:
                    return "May";
                case 6:
                    return "June";
                case 7:
                    return "July";
                case 8:
                    return "August";
                case 9:
                    return "September";
                case 10:
                    return "October";
                case 11:
                    return "November";
                case 12:
                    return "December";
            }
            return "";
        }

        /// <summary>
        /// A positive day is returned unchanged. Otherwise the method computes the day of the
        /// month's third Friday. An invalid year or month throws in the DateTime constructor; the
        /// error is logged and the result is 0.
        /// </summary>
        public static int getExpDay(int year, int month, int day)
        {
            try
            {
                if (day > 0)
                    return day;
                System.DateTime date = new System.DateTime(year, month, 1);
                System.DayOfWeek firstDay = date.DayOfWeek;
                // DayOfWeek runs from Sunday 0 to Saturday 6, so 5 minus the first weekday is the
                // distance to the first Friday, with 7 added when negative. A month starting on
                // Wednesday (3) gives 2, so the first Friday is the 3rd and the result is the
                // 17th. A month starting on Saturday (6) gives -1 + 7 = 6, so the 7th and then the
                // 21st.
                int delta = 5 - (int)firstDay;
                if (delta < 0) delta += 7;
                date = date.AddDays(delta); //first friday
                date = date.AddDays(2 * 7); //third friday
                return date.Day;
            }
            catch (Exception ex)
            {
                Utils.log("error in Const.getExpDay " + ex.Message);
            }
            return 0;

        }

        /// <summary>
        /// Inverse of getMonthName. It takes exact, case-sensitive English names only and returns 0
        /// for anything else.
        /// </summary>
        public static int getMonthNum(string name)
        {
            switch (name)
            {
                case "January":
                    return 1;
                case "February":
                    return 2;
                case "March":
                    return 3;
                case "April":
                    return 4;
                case "May":
                    return 5;
                case "June":
                    return 6;
                case "July":
                    return 7;
                case "August":
                    return 8;
                case "September":
                    return 9;
                case "October":
                    return 10;
                case "November":
                    return 11;
                case "December":
                    return 12;
            }
            return 0;
        }

        /// <summary>
        /// Splits the branding string on commas and drops empty entries. Then each "^" is turned
        /// back into a comma, so a single entry can contain commas; e.g. "a^b,c" gives ["a,b",
        /// "c"]. A null answer gives an empty list.
        /// </summary>
        public static List<string> getBrandingTools()
        {
            List<string> ret = new List<string>();

            string brandingTools = (string)ImageLists.GetObjectFromConst("brending", "getBrandingTools", BindingFlags.InvokeMethod, new object[0]);
            if (brandingTools != null)
            {
                string[] toolsName = brandingTools.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < toolsName.Length; i++)
                    ret.Add(toolsName[i].Replace("^", ","));
            }

            return ret;
        }

        /// <summary>
        /// Builds one entry from the branding string. The text before the first '^' is the short
        /// code and the text after the first '/' is the language, joined by a comma; e.g.
        /// "en^x/English" gives "en,English". Without a '/', the whole string is the language.
        /// Without a '^', Substring gets length -1 and throws ArgumentOutOfRangeException, which
        /// nothing here catches. Null gives an empty list.
        /// </summary>
        public static List<string> getBrandingLanguages()
        {
            List<string> ret = new List<string>();

            string brandingLanguages = (string)ImageLists.GetObjectFromConst("brending", "getBrandingLanguages", BindingFlags.InvokeMethod, new object[0]);
            if (brandingLanguages != null)
            {
                int sep = brandingLanguages.IndexOf('/');
                string language = brandingLanguages.Substring(sep + 1);
                string shortLanguageCode = brandingLanguages.Substring(0, brandingLanguages.IndexOf('^'));
                ret.Add(shortLanguageCode + "," + language);
            }

            return ret;
        }






        /// <summary>
        /// Keys are boxed ints, which Hashtable compares by value. A type without a name gets a
        /// single space, not an empty string.
        /// </summary>
        public static string getAlertName(int type) {
            if(alertNames.ContainsKey(type))
                return (string) alertNames[type];
            return " ";
        }

        /// <summary>
        /// Alert codes used as keys in alertNames. They are static ints rather than consts, and
        /// their initializers run before the static constructor reads them.
        /// </summary>
        public static int ALERT_VAL_CRIT = 0x7531;
        public static int ALERT_VAL_NORMAL = 0x7530;
        public static int ALERT_VAL_REINSTATE = 0x7532;
        public static int ALERT_TYPE_ACCT = 0x752a;
        public static int ALERT_TYPE_INTERNAL = 0x752e;
        public static int ALERT_TYPE_LOGOFF = 0x752d;
        public static int ALERT_TYPE_ORDSRV = 0x752c;
        public static int ALERT_TYPE_USER = 0x752b;

        /// <summary>
        /// Filled by the static constructor. Although declared after it, this initializer runs
        /// first.
        /// </summary>
        private static Hashtable alertNames = new Hashtable();

    
    }
}
