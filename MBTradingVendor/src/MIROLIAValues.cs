/*
 * Holds protocol constants as static members of a class with a private constructor, so it is never
 * instantiated. The string codes are message field values, grouped in runs of consecutive numbers;
 * the factory sends VALUE_LEVEL_1, VALUE_LEVEL_2, VALUE_TS and VALUE_OPTIONS as tag 2000 values.
 * The integer groups are either powers of two, which can share one int as a mask, or plain
 * numbered values such as host versions and event numbers.
 */
namespace DalriRia
{
	/// <summary>
	/// This is a helper class to translate internal variables back and Using to 
	/// internal variables in DalriRia structures
	/// </summary>
	public class MIROLIAValues
	{
		/* order type constants */
		public const string VALUE_BUY = "10000";
		/// <summary>
		/// Codes are strings, not numbers, and each group starts its own run; order types use 10000
		/// to 10004, and time in force restarts at 10008.
		/// </summary>
		public const string VALUE_SELL = "10001";
		public const string VALUE_SELLSHT = "10002";
		public const string VALUE_SELLSHTEX = "10003";
		public const string VALUE_BUYTOCOVER = "10004";

		// time in force
		public const string VALUE_GTC = "10008";
		/// <summary>
		/// Ten time-in-force codes, 10008 through 10017 with no gaps.
		/// </summary>
		public const string VALUE_DAYPLUS = "10009";
		public const string VALUE_IOC = "10010";
		public const string VALUE_DAY = "10011";
		public const string VALUE_SESSION = "10012";
		public const string VALUE_DAYNB = "10013";
		public const string VALUE_GTX = "10014";
		public const string VALUE_OOT = "10015";
		public const string VALUE_GTT = "10016";
		public const string VALUE_DTM = "10017";

		// override type
		public const string VALUE_AGENCY = "10020";
		public const string VALUE_PRINCIPAL = "10021";

		// order qualifier constants
		public const string VALUE_LIMIT = "10030";
		/// <summary>
		/// Order qualifier codes take every number from 10030 to 10073, so the next free code in
		/// this run is 10074.
		/// </summary>
		public const string VALUE_MARKET = "10031";
		public const string VALUE_STOP_MARKET = "10032";
		public const string VALUE_STOP_LIMIT = "10033";
		public const string VALUE_TRAILING_STOP = "10034";
		public const string VALUE_COND_ORD_MKT = "10035";
		public const string VALUE_COND_ORD_LMT = "10036";
		public const string VALUE_OCO_ORDER = "10037";
		public const string VALUE_TTO_ORDER = "10037";
		public const string VALUE_MARKET_OPEN = "10038";
		public const string VALUE_MARKET_CLOSE = "10039";
		public const string VALUE_RESERVE = "10040";
		public const string VALUE_HIDDEN = "10041";
		public const string VALUE_NORMAL = "10042";
		public const string VALUE_DISCRETIONARY = "10043";
		public const string VALUE_RSV_DISC = "10044";
		public const string VALUE_PNP = "10045";
		public const string VALUE_PART = "10046";
		public const string VALUE_AON = "10047";
		public const string VALUE_NOW = "10048";
		public const string VALUE_THRU = "10049";
		public const string VALUE_LIMIT_TTO = "10050";
		public const string VALUE_MARKET_TTO = "10051";
		public const string VALUE_RSV_TTO = "10052";
		public const string VALUE_STOP_TTO = "10053";
		public const string VALUE_LIMIT_TRAIL = "10054";
		public const string VALUE_MARKET_TRAIL = "10055";
		public const string VALUE_LIMIT_OPEN = "10056";
		public const string VALUE_LIMIT_CLOSE = "10057";
		public const string VALUE_STRADDLE = "10058";
		public const string VALUE_STRANGLE = "10059";
		public const string VALUE_UNCOVERED = "10060";
		public const string VALUE_COVERED = "10061";
		public const string VALUE_PEGGED = "10062";
		public const string VALUE_VWAP = "10063";
		public const string VALUE_LIMIT_STOPMKT = "10064";
		public const string VALUE_STOP_TRAIL = "10065";
		public const string VALUE_RSV_PEGGED = "10066";
		public const string VALUE_STOPLMT_TTO = "10067";
		public const string VALUE_STOPLMT_TRAIL = "10068";
		public const string VALUE_MARKET_STOP = "10069";
		public const string VALUE_OPEN = "10070";
		public const string VALUE_CLOSE = "10071";
		public const string VALUE_STOPLMT_STOP = "10072";
		public const string VALUE_STOP_STOP = "10073";

		// quote service types
		public const string VALUE_LEVEL_1 = "20000";
		/// <summary>
		/// Quote service codes. GetSubscribeMessage and GetUnsubscribeMessage pick one of four of
		/// these by exact flag value, and GetFundamentalMessage always sends VALUE_LEVEL_1.
		/// </summary>
		public const string VALUE_LEVEL_2 = "20001";
		public const string VALUE_BOTH_LEVELS = "20002";
		public const string VALUE_TS = "20003";
		public const string VALUE_OPTIONS = "20004";
		public const string VALUE_FUTURES = "20005";
		public const string VALUE_HISTORIC = "20006";
		public const string VALUE_NYOB = "20007";

		// side types
		public const string VAL_QTE_SIDE_BID = "20010";
		public const string VAL_QTE_SIDE_OFFER = "20011";

		// tick types
		public const string VAL_QTE_UPTICK = "20020";
		/// <summary>
		/// Tick codes 20020 and 20021 are followed by quote side and cancel codes 20030 to 20033,
		/// then close position codes 20034 and 20035.
		/// </summary>
		public const string VAL_QTE_DOWNTICK = "20021";
		public const string VALUE_BID = "20030";
		public const string VALUE_OFFER = "20031";
		public const string VALUE_CXL_SYM_ACCT = "20032";
		public const string VALUE_CXL_ALL_ACCT = "20033";

		// close position values
		public const string VALUE_CLOSE_POS = "20034";
		public const string VALUE_CLOSE_POS_ALL = "20035";

		// alert values
		public const string ALERT_VAL_NORMAL = "30000";
		/// <summary>
		/// Alert codes come in two runs: levels 30000 to 30002 and types 30010 to 30014.
		/// </summary>
		public const string ALERT_VAL_CRIT = "30001";
		public const string ALERT_VAL_REINSTATE = "30002";
		public const string ALERT_TYPE_ACCT = "30010";
		public const string ALERT_TYPE_USER = "30011";
		public const string ALERT_TYPE_ORDSRV = "30012";
		public const string ALERT_TYPE_LOGOFF = "30013";
		public const string ALERT_TYPE_INTERNAL = "30014";

		// user types
		public const string VALUE_DVP = "30020";
		/// <summary>
		/// User type codes run from 30020 to 30024.
		/// </summary>
		public const string VALUE_RETAIL = "30021";
		public const string VALUE_DEMO = "30022";
		public const string VALUE_ADMIN = "30023";
		public const string VALUE_DVPADMIN = "30024";

		// time & sales types
		public const string VALUE_TS_NORMAL = "30030";
		public const string VALUE_TS_FORMT = "30031";

		// condition types
		public const string VALUE_COND_GREAT_EQ = "30040";
		public const string VALUE_COND_LESS_EQ = "30041";

		// interest flag
		public const string VALUE_NON_INT = "30050";
		/// <summary>
		/// Interest codes 30050 to 30053 and urgency codes 30054 to 30056 share one decade, so
		/// urgency, unlike the other groups, doesn't start on a multiple of ten.
		/// </summary>
		public const string VALUE_FULL_INT = "30051";
		public const string VALUE_BD_INT = "30052";
		public const string VALUE_RT_INT = "30053";

		// urgency
		public const string URGENCY_VAL_NORMAL = "30054";
		public const string URGENCY_VAL_FLASH = "30055";
		public const string URGENCY_VAL_BKGND = "30056";

		// intraday short type
		public const string VALUE_IMT_INTRADAYSHT = "40000";

		// restricted symbols data
		public const int VALUE_SHORTABLE = 1;
		/// <summary>
		/// Restricted-symbol values are distinct powers of two, so one int can carry several at
		/// once: VALUE_SHORTABLE | VALUE_RESTRICTED is 5, and (flags &amp; VALUE_RESTRICTED) != 0
		/// tests one of them.
		/// </summary>
		public const int VALUE_MARGINABLE = 2;
		public const int VALUE_RESTRICTED = 4;
		public const int VALUE_INTRADAY_BORROW = 8;
		public const int VALUE_NEGATIVE_BORROW = 16;

		/*fix host versions*/
		public const int HOSTVER_NAVIGATOR = 0;
		/// <summary>
		/// Host versions are consecutive from 0 to 12, so they don't work as bits: 3 names
		/// HOSTVER_NEXTREND yet also equals HOSTVER_TAL_REALTICK | HOSTVER_QCHARTS.
		/// </summary>
		public const int HOSTVER_TAL_REALTICK = 1;
		public const int HOSTVER_QCHARTS = 2;
		public const int HOSTVER_NEXTREND = 3;
		public const int HOSTVER_ESIGNAL = 4;
		public const int HOSTVER_PCQ_ORBIT = 5;
		public const int HOSTVER_DTNIQ = 6;
		public const int HOSTVER_RTTRADER = 7;
		public const int HOSTVER_STOCKWATCH = 8;
		public const int HOSTVER_SDKTEST = 9;
		public const int HOSTVER_MEDVED = 10;
		public const int HOSTVER_LINNSOFT = 11;
		public const int HOSTVER_ILX = 12;


		/*bit-field values for Member Accouants type
		*/
		public const int ACCT_TYPE_CASH = 1;
		/// <summary>
		/// Account type values are 1 to 4, 6 to 10, 12 and 20; 5, 11 and 13 to 19 have no name
		/// here.
		/// </summary>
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

		/*symbol type for fundamental data*/
		public const int STF_EQUITIES = 1;
		public const int STF_OPTIONS = 2;
		public const int STF_FUTURES = 4;
		public const int STF_INDEXES = 8;
		public const int STF_FOREX = 16;
		public const int STF_SYMBOL_DETERMINANT = 4096;
		/// <summary>
		/// STF_ALL ORs all six symbol-type flags: 1 | 2 | 4 | 8 | 16 | 4096 = 4127, so STF_ALL
		/// &amp; f returns f for each of them.
		/// </summary>
		public const int STF_ALL = STF_EQUITIES | STF_OPTIONS | STF_FUTURES | STF_INDEXES | STF_FOREX | STF_SYMBOL_DETERMINANT;

		/* flags for MBTTARGETRECORD::targetFlags */
		public const int TP_EQUITIES = 1;
		/// <summary>
		/// Target flags are powers of two; after TP_CAD at 32 the next is 2048, so 64 to 1024 and
		/// 4096 have no name here.
		/// </summary>
		public const int TP_OPTIONS = 2;
		public const int TP_FUTURES = 4;
		public const int TP_OMNIBUS = 8;
		public const int TP_FOREX = 16;
		public const int TP_CAD = 32;

		public const int TP_OTCX = 2048;
		public const int TP_NEW_SERVER = 8192;
		public const int TP_ARCA = 16384;
		public const int TP_REDI = 32768;
		public const int TP_MBTX = 65536;
		public const int TP_ISI = 131072;
		public const int TP_OES = 262144;
		public const int TP_BRUT = 524288;
		public const int TP_GNET = 1048576;
		public const int TP_ISLD = 2097152;
		public const int TP_SOES = 4194304;
		public const int TP_CAES = 8388608;
		public const int TP_DEMO = 16777216;
		public const int TP_INCA = 33554432;
		public const int TP_TSX = 67108864;
		public const int TP_ALLOC = 134217728;
		public const int TP_LOAD_ALL_ACCOUNTS = 268435456;
		public const int TP_MBTR = 536870912;

		/// <summary>
		/// TP_ALL is a fixed literal, not an OR of the names above, so a new target flag is not
		/// included unless this number changes too.
		/// </summary>
		public const int TP_ALL = 134209536;


		/* config options for MBTTARGETRECORD::configOptions */
		public const int CO_CLIENT_TTO = 1;
		/// <summary>
		/// Config options 1, 2, 4 and 32768 are separate bits that can be ORed into one int.
		/// </summary>
		public const int CO_RT3_ENABLE = 2;
		public const int CO_ESIGNAL_ONLY = 4;
		public const int CO_OMNIBUS = 32768;

		/* flags for rulesFlags (see MBTMTTARGETRECORD and MBTMTTARGETRECORD2)  */
		public const int RF_ALLOWMARKET = 1;
		/// <summary>
		/// Rules flags are powers of two; 256 has no name.
		/// </summary>
		public const int RF_ALLOWSTOP = 2;
		public const int RF_ALLOWSTOPLIMIT = 4;
		public const int RF_ALLOWTRAILINGSTOP = 8;
		public const int RF_ALLOWPREF = 16;
		public const int RF_ALLOWDAY = 32;
		public const int RF_ALLOWDAYPLUS = 64;
		public const int RF_ALLOWIOC = 128;
		public const int RF_ALLOWREPLACE = 512;
		public const int RF_ALLOWRESERVE = 1024;
		public const int RF_ALLOWDISC = 2048;
		public const int RF_ALLOWDISCRESERVE = 4096;
		public const int RF_ALLOWPNP = 8192;
		public const int RF_ALLOWAON = 16384;
		public const int RF_ALLOWTTO = 32768;
		// conditional orders on NASDAQ/OTCBB (has nothing to do with NYSE order eligibility)
		public const uint RF_ALLOWCONDITIONAL = 65536;
		/// <summary>
		/// From RF_ALLOWCONDITIONAL on, the flags are uint because RF_ALLOWCOVEREDCALLS,
		/// 2147483648, is 2^31, one past int.MaxValue. In C# an int operand combined with a uint
		/// one is promoted to long, so RF_ALLOWMARKET | RF_ALLOWGTC has type long, and a full mask
		/// needs a long or a cast.
		/// </summary>
		public const uint RF_ALLOWTIMETRIGGERED = 131072;
		public const uint RF_ALLOWNOW = 262144;
		public const uint RF_ALLOWTHRU = 524288;
		public const uint RF_ALLOWOPTIONSFUTURES = 1048576;
		// market/limit of the open/close
		public const uint RF_ALLOWMOO = 2097152;
		public const uint RF_ALLOWMOC = 4194304;
		public const uint RF_ALLOWLOO = 8388608;
		public const uint RF_ALLOWLOC = 16777216;
		public const uint RF_ALLOWPEGGED = 33554432;
		public const uint RF_ALLOWDAYNB = 67108864;
		public const uint RF_ALLOWMEMO = 134217728;
		public const uint RF_ALLOWVWAP = 268435456;
		public const uint RF_ALLOWGTC = 536870912;
		public const uint RF_ALLOWGTX = 1073741824;
		public const uint RF_ALLOWCOVEREDCALLS = 2147483648;

		/* misc */
		public const int FOREX_LOT_SIZE = 10000;
		/// <summary>
		/// With a minimum of 1000, an increment of 1000 and a maximum of 10000, stepping from
		/// minimum to maximum gives ten sizes; FOREX_LOT_SIZE equals the maximum.
		/// </summary>
		public const int FOREX_MIN_LOT_SIZE = 1000;
		public const int FOREX_MAX_LOT_SIZE = 10000;
		public const int FOREX_LOT_INCREMENT = 1000;

		/* MBTX  events */
		public const int MBTX_EVENT_NEWORDER = 1;
		/// <summary>
		/// Event numbers 1 to 19 are consecutive plain values, so they can't be combined as bits.
		/// </summary>
		public const int MBTX_EVENT_CANCEL = 2;
		public const int MBTX_EVENT_CHANGE = 3;
		public const int MBTX_EVENT_SUBORDSENT = 4;
		public const int MBTX_EVENT_SUBCXLSENT = 5;
		public const int MBTX_EVENT_SUBORDREJ = 6;
		public const int MBTX_EVENT_SUBACKRECD = 7;
		public const int MBTX_EVENT_SUBFILLRECD = 8;
		public const int MBTX_EVENT_SUBKILLRECD = 9;
		public const int MBTX_EVENT_STOPADDED = 10;
		public const int MBTX_EVENT_STOPKILLED = 11;
		public const int MBTX_EVENT_STOPPRCUPDATE = 12;
		public const int MBTX_EVENT_CONDADDED = 13;
		public const int MBTX_EVENT_CONDKILLED = 14;
		public const int MBTX_EVENT_PENDADDED = 15;
		public const int MBTX_EVENT_PENDKILLED = 16;
		public const int MBTX_EVENT_TTOADDED = 17;
		public const int MBTX_EVENT_TTOKILLED = 18;
		public const int MBTX_EVENT_ORDKILLED = 19;

		/* risk data */
		public const int VALUE_RISK_ALL = 0;
		/// <summary>
		/// VALUE_RISK_ALL is 0, so it can only be compared with ==, never tested as a bit.
		/// </summary>
		public const int VALUE_RISK_FUTS = 1;

		/**
		 * Removes the instance creation
		 **/
		private MIROLIAValues()
		{
		}
	}
}
