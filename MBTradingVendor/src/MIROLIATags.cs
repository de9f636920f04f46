/*
 * Holds the string tag numbers that key each value in a MIROLIAMessage, grouped into numeric
 * blocks by purpose. A caller stores a value with message[tag] = value, and ToString writes each
 * entry as tag=value between delimiters. Constants are plain strings, so two names with the same
 * text address one hashtable entry. Eight values are each shared by two names: "114", "130",
 * "1010", "1011", "1017", "1030", "6000" and "6012".
 */
namespace DalriRia
{
	/// <summary>
	/// Tag numbers used as keys in MIROLIAMessage. Each group has its own range: login 1xx, order
	/// 1xxx, quote 2xxx, risk 4xxx, account 5xxx, controls 6xxx, internal 8xxx and master client
	/// 99xx. A parsed message keys its values by this string, so a tag is only matched when the
	/// text is identical, with no numeric comparison.
	/// </summary>
	public class MIROLIATags
	{
		//Login  1st
		public const string USERNAME			= "100";
		/// <summary>
		/// Login tags run from "100" to "145" with no gaps. Only "114" and "130" carry two names
		/// each.
		/// </summary>
		public const string USERPASSWORD		= "101";
		public const string LOGINMESSAGE		= "102";
		public const string LOGINREASON			= "103";
		public const string USERPREFS			= "104";
		public const string QUOTESERVER			= "105";
		public const string ORDERSERVER			= "106";
		public const string ORDENTRY_USER		= "107";
		public const string ORDENTRY_ACCTS		= "108";
		public const string MSG_FOR_USER		= "109";
		public const string ORD_SHORTABLE		= "110";
		public const string ORD_NON_MARGINABLE	= "111";
		public const string QUOTE_PERM_LVL		= "112";
		public const string NEWSGROUP			= "113";
		public const string NEWSMESSAGE			= "114";
		/// <summary>
		/// ALERT_MSG has the same value as NEWSMESSAGE ("114"). A message cannot hold both, because
		/// setting one overwrites the other in the hashtable.
		/// </summary>
		public const string ALERT_MSG			= "114";
		public const string ALERT_SEV			= "115";
		public const string ALERT_TYPE			= "116";
		public const string ALERT_TIME			= "117";
		public const string SERVER_TIME			= "118";
		public const string EST_TIME			= "119";
		public const string ALERT_DATE			= "120";
		public const string ROUTE_INFO			= "121";
		public const string NAV_VERSION			= "122";
		public const string HOSTID_TYPE			= "123";
		public const string HOSTID_VERSION		= "124";
		public const string CUST_TYPE			= "125";
		public const string HOTKEY_FILE			= "126";
		public const string ACCT_TYPE			= "127";
		public const string CUST_SUB_TYPE		= "128";
		public const string MBTX_SCALE_VALUE	= "129";
		public const string MARGIN_FILE			= "130";
		/// <summary>
		/// SYMBOL_DATA_XML has the same value as MARGIN_FILE ("130"). The message code decides
		/// which meaning applies.
		/// </summary>
		public const string SYMBOL_DATA_XML		= "130";
		public const string TRADE_PERMS			= "131";
		public const string TARGET_NAME			= "132";
		public const string PW_ENCYPTED			= "133";
		public const string WEB_LINKS			= "134";
		public const string CLIENT_OPTS			= "135";
		public const string ALT_CRCY_TITLE		= "136";
		public const string ALT_CRCY_RATE		= "137";
		public const string TARGET_SUB_ID		= "138";
		public const string ALERT_UTCDATETIME	= "139";
		public const string SYMBOL_DATA_CHECKSUM= "140";
		public const string PREFS_CHECKSUM		= "141";
		public const string ROUTE_PERMS_XML		= "142";
		public const string ROUTE_PERMS_CHECKSUM= "143";
        /// <summary>
        /// "144" and "145" are the last login values, so the next free login tag is "146".
        /// </summary>
        public const string HISTSERVER          = "144";
        public const string RISKSERVER          = "145";
		


		//Order  2nd
		public const string USERTOKEN	        = "1000";
		/// <summary>
		/// Order tags cover every value from "1000" to "1076". Four of these values ("1010",
		/// "1011", "1017" and "1030") are each named twice.
		/// </summary>
		public const string BUYSELL	            = "1001";
		public const string VOLUME		        = "1002";
		/// <summary>
		/// With the default ';' delimiter, a message built with SYMBOL set to "IBM" and VOLUME set
		/// to 100 is written as "O|1003=IBM;1002=100\n", though the two pairs may come out in
		/// either order.
		/// </summary>
		public const string SYMBOL		        = "1003";
		/// <summary>
		/// Values are stored as given and turned into text by string concatenation when the message
		/// is written. A double 12.5 set here therefore follows the current culture's formatting,
		/// and comes out as "1004=12,5" where the decimal separator is a comma.
		/// </summary>
		public const string PRICE		        = "1004";
		public const string TIF		            = "1005";
		public const string CAPACITY	        = "1006";
		public const string ORDERTYPE		    = "1007";
		public const string VOLUMETYPE	        = "1008";
		public const string DISPQTY		        = "1009";
		/// <summary>
		/// QUOTEID also uses "1010", so on one message setting either tag replaces the value of the
		/// other.
		/// </summary>
		public const string ORDTOKEN	        = "1010";
		public const string REJREASON	        = "1011";
		/// <summary>
		/// TEXTFIELD has the same value as REJREASON ("1011"). Both name the same entry in a
		/// message.
		/// </summary>
		public const string TEXTFIELD	        = "1011";
		public const string ACCOUNT		        = "1012";
		public const string DESTINATION	        = "1013";
		public const string CUMQTY		        = "1014";
		public const string AVGEXECPRC	        = "1015";
		public const string PREFMMID	        = "1016";
		public const string STOPPRICE	        = "1017";
		/// <summary>
		/// STOPLIMITPRICE has the same value as STOPPRICE ("1017"). A message can carry only one of
		/// the two values.
		/// </summary>
		public const string STOPLIMITPRICE	    = "1017";
		public const string ORDERTAG	        = "1018";
		public const string MSG_SEQ_NO	        = "1019";
		public const string OPENEX_MSG_NO	    = "1020";
		public const string ORD_EVNT_TIME	    = "1021";
		public const string ORD_EVNT_DATE	    = "1022";
		public const string ORD_SUB_EVENT	    = "1023";
		public const string TRADER_ID	        = "1024";
		public const string CONTRA_BRKR	        = "1025";
		public const string DISCPRICE	        = "1026";
		public const string TRAIL_OFFSET	    = "1027";
		public const string USERTOKENORIG	    = "1028";
		public const string ORIGORDERTYPE	    = "1029";
		public const string ORD_SUB_TYPE	    = "1030";
		/// <summary>
		/// TRIGGER_SYMBOL has the same value as ORD_SUB_TYPE ("1030"). It is a different tag from
		/// ORDERSUBTYPE ("1037").
		/// </summary>
		public const string TRIGGER_SYMBOL	    = "1030";
		public const string MIN_QTY		        = "1031";
		public const string TRIGGER_TIME	    = "1032";
		public const string REMAINQTY	        = "1033";
		public const string SENT_OATS_ID	    = "1034";
		public const string REMOTE_ORD_ID	    = "1035";
		public const string DISCOFFSET    	    = "1036";
		public const string ORDERSUBTYPE  	    = "1037";
		public const string ORIGORDERID	        = "1038";
		public const string OPT_COVERED	        = "1039";
		public const string OPT_OPN_CLOSE	    = "1040";
		public const string MBTX_AGGRESSIVE	    = "1041";
		/// <summary>
		/// The "_OLD" tag keeps "1042". LIQUIDITY_FLAG uses "1068".
		/// </summary>
		public const string LIQUIDITY_FLAG_OLD  = "1042";
		public const string LEAVES_QTY		    = "1043";
		public const string ORIG_TRADER_ID	    = "1044";
		public const string INCA_STRATEGY	    = "1045";
		public const string EXPIRE_TIME		    = "1046";
        /// <summary>
        /// This is a separate key from ORD_EVNT_TIME ("1021") and ORD_EVNT_DATE ("1022"), so one
        /// message can carry all three.
        /// </summary>
        public const string ORD_EVNT_DATETIME	= "1047";
        public const string ONDEMAND_MODE		= "1048";
        public const string ORDERSERVER_VERSION = "1049";
        public const string EXEC_ID				= "1050";
        public const string BEGIN_SEQ			= "1051";
        public const string END_SEQ				= "1052";
        public const string CHGTOMKT_TIME		= "1053";
        public const string EXEC_REFID			= "1054";
        public const string FX_CONVRATE			= "1055";
        public const string COMMISSION			= "1056";
        public const string PRICE2				= "1057";
        public const string CXLREJRESPONSETO	= "1058";
        public const string MISC_FEE_AMT		= "1059";
        public const string MISC_FEE_TYPE		= "1060";
        public const string TRADING_STATUS		= "1061";
        public const string BUY_VOLUME			= "1062";
        public const string SELL_VOLUME			= "1063";
        public const string ROUTING_TYPE		= "1064";
        public const string ROUTING_ID			= "1065";
        public const string URGENCY				= "1066";
        public const string NEWS_HEADLINE		= "1067";
        /// <summary>
        /// QUOTEID has the same value as ORDTOKEN ("1010"). It appears out of numeric order, so
        /// check for collisions before adding new 1xxx tags.
        /// </summary>
        public const string QUOTEID = "1010";
        public const string LIQUIDITY_FLAG      = "1068";
        /// <summary>
        /// REPORTSEQ to MIROLIA_FIXORIGCLORDID continue straight on from LIQUIDITY_FLAG at "1068",
        /// filling "1069" to "1076".
        /// </summary>
        public const string REPORTSEQ = "1069";
        public const string POSS_DUP = "1070";
        public const string SENDER_SUB_ID = "1071";
        public const string SECONDARY_CLORDID = "1072";
        public const string ON_BEHALF_OF_COMPID = "1073";
        public const string SUB_REQ_TYPE = "1074";
        public const string MIROLIA_FIXCLORDID		= "1075";
        /// <summary>
        /// This is the highest order tag. A new order tag would take "1077", because every value
        /// from "1000" to "1076" is already in use.
        /// </summary>
        public const string MIROLIA_FIXORIGCLORDID	= "1076";
        
		//QUOTES  3rd
		public const string QTE_SUB_TYPE	= "2000";
		/// <summary>
		/// Quote tags fill "2000" to "2044", one name for each value and none shared.
		/// </summary>
		public const string QTE_ERROR_DESC	= "2001";
		public const string LAST_PRC		= "2002";
		public const string LAST_BID		= "2003";
		public const string LAST_ASK		= "2004";
		public const string LAST_BID_SIZE	= "2005";
		public const string LAST_ASK_SIZE	= "2006";
		public const string LAST_SIZE		= "2007";
		public const string PREV_CLOSE		= "2008";
		public const string HIGH			= "2009";
		public const string LOW				= "2010";
		public const string OPEN			= "2011";
		public const string TOT_VOLUME		= "2012";
		public const string CURRENT_TICK	= "2013";
		public const string LVL1_TIMESTAMP	= "2014";
		public const string LVL1_DATE		= "2015";
		public const string QTE_MMID		= "2016";
		public const string QTE_SIDE		= "2017";
		public const string QTE_PRICE		= "2018";
		public const string MMID_SIZE		= "2019";
		public const string MMID_TIME		= "2020";
		public const string SYM_COMPANY_NAME= "2021";
		public const string SYM_EXCHANGE	= "2022";
		public const string UPC_11830		= "2023";
		public const string MMID_STATUS		= "2024";
		public const string SYM_COUNTRY		= "2025";
		public const string SYM_CURRENCY	= "2026";
		public const string SYM_TICKSIZE	= "2027";
		public const string SYM_CUSIP		= "2028";
		public const string SYM_ISIN		= "2029";
		public const string SYM_STATUS		= "2030";
		public const string SYM_MARGIN_MULT = "2031";
		public const string SYM_TRADING_STAT= "2032";
		public const string MMID_SOURCE		= "2033";
		public const string UNDERLIER		= "2034";
		public const string STRIKE_PRICE	= "2035";
		public const string EXP_MONTH		= "2036";
		public const string OPEN_INTEREST	= "2037";
		public const string PUTCALLIND		= "2038";
		public const string TS_TYPE			= "2039";
		public const string EXP_YEAR		= "2040";
		public const string CONTRACT_SIZE	= "2041";
		public const string LAST_EXCH		= "2042";
		public const string QTE_UTCDATETIME	= "2043";
		public const string QTE_UTCTIME		= "2044";
		

		//RISK  4th
        public const string GET_RISK_DATA		= "4000";
        /// <summary>
        /// Risk tags run from "4000" to "4013" with no gaps or shared values, and GET_RISK_DATA
        /// opens the block.
        /// </summary>
        public const string RISK_SHARES			= "4001";
        public const string RISK_AVGPRC			= "4002";
        public const string RISK_CONCENTRATION	= "4003";
        public const string RISK_REALIZED		= "4004";
        public const string RISK_UNREALIZED		= "4005";
        public const string RISK_ACCT_VALUE		= "4006";
        public const string RISK_B_ACCT_VALUE	= "4007";
        public const string RISK_EXCESS			= "4008";
        public const string RISK_EQ_PCT			= "4009";
        public const string RISK_TOTAL_MV		= "4010";
        public const string RISK_FREQ_UPDATE	= "4011";
        public const string RISK_PCT_UNDER		= "4012";
        public const string RISK_NEGATIVE_BORROW_PCT = "4013";
        


		//ACCOUNT DATA   5th
		public const string ACCT_BANK			= "5000";
		/// <summary>
		/// Account tags fill "5000" to "5031" with no gaps or shared values.
		/// </summary>
		public const string ACCT_BRANCH			= "5001";
		public const string ACCT_CUST			= "5002";
		public const string ACCT_ACCTNO			= "5003";
		public const string MORN_CASH			= "5004";
		public const string MORN_EXCESS			= "5005";
		public const string OVERNIGHT_POS		= "5006";
		public const string OVERNIGHT_PRC		= "5007";
		public const string INTRADAY_POS		= "5008";
		public const string INTRADAY_PRC		= "5009";
		public const string POS_USED_MMR		= "5010";
		public const string POS_MMR_PCT			= "5011";
		public const string POS_PEND_BUY		= "5012";
		public const string POS_PEND_SELL		= "5013";
		public const string POS_PEND_BUY_PRC	= "5014";
		public const string POS_PEND_SELL_PRC	= "5015";
		public const string POS_PNL				= "5016";
		public const string MORN_BP				= "5017";
		public const string CREDIT_EXTEND		= "5018";
		public const string POS_BASIS			= "5019";
		public const string CURRENT_BP			= "5020";
		public const string OVERNIGHT_BP		= "5021";
		public const string ACCT_TYPE_CASHAGG	= "5022";
		public const string ACCT_PNL			= "5023";
		public const string ACCT_EQUITY			= "5024";
		public const string ACCT_TRADEPERMS		= "5025";
		public const string POS_MARGINABLE		= "5026";
		public const string CURRENT_EXCESS		= "5027";
		public const string CURRENT_ONIGHT_BP	= "5028";
		public const string ACCT_MMR_MULT		= "5029";
		public const string ACCT_CURRENCY		= "5030";
		public const string POS_COMMISSION		= "5031";


		//MIROLIA CONTROLS  6th
		public const string FIRSTCTRL			= "6000";

        /// <summary>
        /// The first control shares FIRSTCTRL's value, so it always stays at the start of the
        /// range.
        /// </summary>
        public const string MBTWATCHCTRL		= FIRSTCTRL;
		/// <summary>
		/// Counting both bounds, FIRSTCTRL to LASTCTRL covers thirteen values, "6000" to "6012".
		/// Each value belongs to exactly one control name apart from the two bound aliases.
		/// </summary>
		public const string MBTPOSITIONSCTRL	= "6001";
		public const string MBTL2CTRL			= "6002";
		public const string MBTSMOECTRL			= "6003";
		public const string MBTALERTSCTRL		= "6004";
		public const string MBTOPENORDERSCTRL	= "6005";
		public const string MBTORDERBOOKCTRL	= "6006";
		public const string MBTOPTCHAINCTRL		= "6007";
		public const string MBTBALANCESCTRL		= "6008";
		public const string MBTQQCTRL			= "6009";
		public const string MBTBASKETCTRL		= "6010";
		public const string MBTCHARTCTRL		= "6011";
        public const string MBTFXBOARDCTRL		= "6012";
        /// <summary>
        /// LASTCTRL has the same value as MBTFXBOARDCTRL ("6012"). A new control needs LASTCTRL
        /// moved to match it.
        /// </summary>
        public const string LASTCTRL			= "6012";

        //MIROLIA INTERNAL TAGS
        public const string MBTX_DATE				= "8000";
		/// <summary>
		/// MBTX_ tags take one value each from "8000" to "8026".
		/// </summary>
		public const string MBTX_TIME				= "8001";
		public const string MBTX_EVENT_TYPE			= "8002";
		public const string MBTX_CURRENT_ROUTE		= "8003";
		public const string MBTX_SYMBOL				= "8004";
		public const string MBTX_FIX_ID				= "8005";
		public const string MBTX_FIX_ORD_ID			= "8006";
		public const string MBTX_VOLUME				= "8007";
		public const string MBTX_ROUTENUM			= "8008";
		public const string MBTX_MSG				= "8009";
		public const string MBTX_CUR_BID			= "8010";
		public const string MBTX_CUR_ASK			= "8011";
		public const string MBTX_MB_ID				= "8012";
		public const string MBTX_ORIG_FIX_NUM		= "8013";
		public const string MBTX_REMOTE_ID			= "8014";
		public const string MBTX_ACCOUNT			= "8015";
		public const string MBTX_PRICE				= "8016";
		public const string MBTX_BUYSELL			= "8017";
		public const string MBTX_USERNAME			= "8018";
		public const string MBTX_DCUR_BID			= "8019";
		public const string MBTX_DCUR_ASK			= "8020";
		public const string MBTX_DCUR_RTE			= "8021";
		public const string MBTX_DCUR_REMOTE		= "8022";
		public const string MBTX_FIX_COMPOSITE		= "8023";
        public const string MBTX_SENDER_ORD_ID = "8024";
        public const string MBTX_SENT_OATS_ID = "8025";
        public const string MBTX_TRIGGER_TIME = "8026";

        /// <summary>
        /// INFO_ tags start at "8050" and run to "8055", so "8027" to "8049" are unused in this
        /// class.
        /// </summary>
        public const string INFO_QUEUE_SIZE			= "8050";
		public const string INFO_MSG				= "8051";
		public const string INFO_ROUTE_TIME			= "8052";
		public const string INFO_ROUTE_LAST			= "8053";
		public const string INFO_ROUTE				= "8054";
		public const string INFO_MSG_FROM			= "8055";

		//internal messages
		public const string MSG_RESUBSCRIBE			= "2";
		/// <summary>
		/// These four values, from MSG_RESUBSCRIBE "2" to MSG_UPDATE_FIELD "5", are one-digit
		/// strings that lie outside every numeric block in this class. No other constant here
		/// shares them.
		/// </summary>
		public const string MSG_FLUSH				= "3";
		public const string MSG_FLUSH_ALL			= "4";
		public const string MSG_UPDATE_FIELD		= "5";


		//FOR MASTER CLIENT
		public const string PNL_PIPS_OPEN			= "9947";
		/// <summary>
		/// Master client tags fill "9947" to "9999" with no gaps, 53 values in all. No four-digit
		/// value lies above "9999", so room for new ones remains only below "9947".
		/// </summary>
		public const string DELAY					= "9948";
		public const string PIP_VALUE_LOT			= "9949";
		public const string SUBTOTAL				= "9950";
		public const string PCT						= "9951";
		public const string ACTIVE					= "9952";
		public const string STATUS					= "9953";
		public const string LOCK					= "9954";
		public const string PROCESS_TIME			= "9955";
		public const string PNL_PER_SHARE_PAIR		= "9956";
		public const string CONTRACTS_AHEAD			= "9957";
		public const string PREMIUM_BUY				= "9958";
		public const string PREMIUM_SELL			= "9959";
		public const string LOTS					= "9960";
		public const string QUOTE_REQUESTED			= "9961";
		public const string DO_ADMINRECONNECT		= "9962";
		public const string DO_ADDACCOUNT			= "9963";
		public const string DO_LOADACCOUNT			= "9964";
		public const string PCT_IN_RANGE			= "9965";
		public const string CONNECTFAILED			= "9966";

		public const string ALLOC_REMAIN			    = "9967";
		public const string ALLOC_VOLUME			    = "9968";
		/// <summary>
		/// DO_CONNECT ("9969") and DO_DISCONNECT ("9970") are keys separate from CONNECTED ("9978")
		/// and DISCONNECTED ("9977").
		/// </summary>
		public const string DO_CONNECT				    = "9969";
		public const string DO_DISCONNECT			    = "9970";
		public const string HEARTBEAT_ID			    = "9971";
		public const string STARTHEARTBEAT			    = "9972";
		public const string ENDHEARTBEAT			    = "9973";
		public const string DAILY_RANGE				    = "9974";
		public const string QUANTITY				    = "9975";
		public const string INTRNL_MSG_PTR			    = "9976";
		public const string DISCONNECTED			    = "9977";
		public const string CONNECTED				    = "9978";
		public const string RECONNECT_INTERVAL		    = "9979";
		public const string PNL_PCT_OPEN			    = "9980";
		public const string PNL_PCT					    = "9981";
		public const string EXP_MONTHYEAR			    = "9982";
		public const string PCT_DAILY_CHANGE		    = "9983";
		public const string PNL_PER_SHARE_OPEN		    = "9984";
		public const string TRIGGER_TYPE			    = "9985";
		public const string BASIS_PER_SHARE			    = "9986";
		public const string PNL_PER_SHARE			    = "9987";
		public const string TRADE_TREND				    = "9988";
		public const string PNL_TOTAL				    = "9989";
		public const string PNL_OPEN				    = "9990";
		public const string PNL_CLOSED				    = "9991";
		public const string INTRNL_MSG_TYPE			    = "9992";
		public const string HIDDEN_STR_KEY			    = "9993";
		public const string HIDDEN_KEY				    = "9994";
		public const string BOOK_MESSAGE			    = "9995";
		public const string BOOK_EVENT				    = "9996";
		public const string DAILY_CHANGE			    = "9997";
		public const string MMID_NAME				    = "9998";
		/// <summary>
		/// NOTES holds "9999", the top value of the master client block.
		/// </summary>
		public const string NOTES				        = "9999";


    }
}
