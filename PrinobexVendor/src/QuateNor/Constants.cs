using System;
using System.Collections;

namespace QuateNor
{
	/// <summary>
	/// Shared code table for the feed. Many names share one number, so a number read off the wire
	/// does not name a single constant. The three Hashtables below give display names for security
	/// types, exchanges and news channels.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Value-type tags from 0 to 13, stored in a byte.
		/// </summary>
		public const Byte TF_VAL_TYPE_NULL = 0;
		public const Byte TF_VAL_TYPE_CHAR = 1;
		public const Byte TF_VAL_TYPE_BYTE = 2;
		public const Byte TF_VAL_TYPE_SHORT = 3;
		public const Byte TF_VAL_TYPE_WORD = 4;
		public const Byte TF_VAL_TYPE_INT = 5;
		public const Byte TF_VAL_TYPE_UINT = 6;
		public const Byte TF_VAL_TYPE_LONG = 7;
		public const Byte TF_VAL_TYPE_ULONG = 8;
		public const Byte TF_VAL_TYPE_FLOAT = 9;
		public const Byte TF_VAL_TYPE_DOUBLE = 10;
		public const Byte TF_VAL_TYPE_LPSTR = 11;
		public const Byte TF_VAL_TYPE_FRAC = 12;
		public const Byte TF_VAL_TYPE_BINARY = 13;

		/// <summary>
		/// 0x010000 and 0x020000 are separate bits above the low 16, so they can be combined and
		/// each tested with a bitwise AND.
		/// </summary>
		public const int CAPI_MSG_LAST_RECORD = 0x010000; //0x010000
		public const int CAPI_MSG_NO_DATA = 0x020000;


		public const ushort TF_FIELD_CAPI_MSG = 0x0F08;
		public const ushort TF_FIELD_SYMBOL = 0;
		public const ushort TF_FIELD_MIN_OF_DAY = 1;
		public const ushort TF_FIELD_LAST = 2;
		public const ushort TF_FIELD_VOLUME = 3;
		public const ushort TF_FIELD_BID = 4;
		public const ushort TF_FIELD_BID_SIZE = 5;
		public const ushort TF_FIELD_ASK = 6;
		public const ushort TF_FIELD_ASK_SIZE = 7;
		public const ushort TF_FIELD_BID_MARKET = 8;
		public const ushort TF_FIELD_BID_TIME = 9;
		public const ushort TF_FIELD_BEST_BID = 10;
		public const ushort TF_FIELD_BEST_BID_SIZE = 11;
		public const ushort TF_FIELD_ASK_MARKET = 12;
		public const ushort TF_FIELD_ASK_TIME = 13;
		public const ushort TF_FIELD_BEST_ASK = 14;
		public const ushort TF_FIELD_BEST_ASK_SIZE = 15;
		public const ushort TF_FIELD_CUM_VOLUME = 16;
		public const ushort TF_FIELD_OPEN = 17;
		public const ushort TF_FIELD_HIGH = 18;
		public const ushort TF_FIELD_LOW = 19;
		public const ushort TF_FIELD_CLOSE = 20;
		public const ushort TF_FIELD_OP_INT = 21;
		public const ushort TF_FIELD_TIME_DAY = 22;
		public const ushort TF_FIELD_TIME_MONTH = 23;
		public const ushort TF_FIELD_TIME_YEAR = 24;
		public const ushort TF_FIELD_TIME_HOURS = 25;
		public const ushort TF_FIELD_TIME_MINUTES = 26;
		public const ushort TF_FIELD_TIME_SECONDS = 27;
		public const ushort TF_FIELD_CHART_INTERVAL = 117;
		public const ushort TF_FIELD_ERROR_CODE = 28;
		public const ushort TF_FIELD_ERROR_TEXT = 29;
		public const ushort TF_FIELD_TRADE_COUNT = 30;
		public const ushort TF_FIELD_FFM_SPOT = 31;
		public const ushort TF_FIELD_PREV_VOLUME = 32;
		public const ushort TF_FIELD_EST_VOLUME = 33;
		public const ushort TF_FIELD_SETTL = 34;
		public const ushort TF_FIELD_PREV_SETTL = 35;
		public const ushort TF_FIELD_OP_RANGE1 = 36;
		public const ushort TF_FIELD_OP_RANGE2 = 37;
		public const ushort TF_FIELD_CL_RANGE1 = 38;
		public const ushort TF_FIELD_CL_RANGE2 = 39;
		public const ushort TF_FIELD_SP_RANGE1 = 40;
		public const ushort TF_FIELD_SP_RANGE2 = 41;
		public const ushort TF_FIELD_LIMIT_HIGH = 42;
		public const ushort TF_FIELD_LIMIT_LOW = 43;
		public const ushort TF_FIELD_LME_CF_MONTH = 44;
		public const ushort TF_FIELD_LME_SPRD_MONTH = 45;
		public const ushort TF_FIELD_LME_PR_QUAL = 46;
		public const ushort TF_FIELD_LME_DEALER = 47;
		public const ushort TF_FIELD_TPF_CQUAL = 48;
		public const ushort TF_FIELD_TPF_SQUAL = 49;
		public const ushort TF_FIELD_TPF_LQUAL = 50;
		public const ushort TF_FIELD_TPF_BQUAL = 51;
		public const ushort TF_FIELD_TPF_AQUAL = 52;
		public const ushort TF_FIELD_TPF_SPOT = 53;
		public const ushort TF_FIELD_SMF_FORWARD = 54;
		public const ushort TF_FIELD_SMF_FWD_MONTH = 55;
		public const ushort TF_FIELD_SMF_PREMIUM = 56;
		public const ushort TF_FIELD_MID_PRICE = 57;
		public const ushort TF_FIELD_CMP_HIGH = 58;
		public const ushort TF_FIELD_CMP_LOW = 59;

		public const ushort TF_FIELD_LME_CF_DAY = 76;
		public const ushort TF_FIELD_LME_CF_YEAR = 77;
		public const ushort TF_FIELD_LME_SPRD_DAY = 78;
		public const ushort TF_FIELD_LME_SPRD_YEAR = 79;
		public const ushort TF_FIELD_LME_PRICE = 80;
		public const ushort TF_FIELD_LME_BATE_CODE = 81;
		public const ushort TF_FIELD_LME_CONTANGO = 82;
		public const ushort TF_FIELD_LME_VOLUME = 83;
		public const ushort TF_FIELD_STAT_FACTOR = 84;
		public const ushort TF_FIELD_STAT_VALUE = 85;
		public const ushort TF_FIELD_AUTO_BID = 86;
		public const ushort TF_FIELD_AUTO_ASK = 87;
		public const ushort TF_FIELD_FRX_BANK = 88;
		public const ushort TF_FIELD_FRX_CITY = 89;
		public const ushort TF_FIELD_FRX_BID = 90;
		public const ushort TF_FIELD_FRX_ASK = 91;
		public const ushort TF_FIELD_FRX_QUAL = 92;
		public const ushort TF_FIELD_FOOTNOTE = 93;

		public const ushort TF_FIELD_AVG_MAT = 94;
		public const ushort TF_FIELD_7DY_YIELD = 95;
		public const ushort TF_FIELD_EFF_7DY_YIELD = 96;
		public const ushort TF_FIELD_ASSET = 97;
		public const ushort TF_FIELD_NAV = 98;
		public const ushort TF_FIELD_OFFER = 99;
		public const ushort TF_FIELD_CAP_GAIN = 100;
		public const ushort TF_FIELD_DIVIDEND = 101;
		public const ushort TF_FIELD_SPL_DIV = 102;
		public const ushort TF_FIELD_NET_NAV = 103;
		public const ushort TF_FIELD_PREV_NAV = 104;
		public const ushort TF_FIELD_OPEN_NAV = 105;
		public const ushort TF_FIELD_CLOSE_NAV = 106;
		public const ushort TF_FIELD_RECALC_CHANGE = 107;
		public const ushort TF_FIELD_TRADE_COND = 108;
		public const ushort TF_FIELD_BEST_LIMITS = 109;
		public const ushort TF_FIELD_CHART_UPDATE = 110;
		public const ushort TF_FIELD_OPEN_IND = 111;
		public const ushort TF_FIELD_HIGH_IND = 112;
		public const ushort TF_FIELD_LOW_IND = 113;

		/// <summary>
		/// Static-data field codes reuse the small numbers of the quote fields above. For example,
		/// 2 is both TF_FIELD_LAST and TF_FIELD_STATIC_ROOT, so the field number alone does not
		/// tell which field is meant.
		/// </summary>
		public const ushort TF_FIELD_STATIC_AMD = 1;
		public const ushort TF_FIELD_STATIC_ROOT = 2;
		public const ushort TF_FIELD_STATIC_DTB_VER = 3;
		public const ushort TF_FIELD_STATIC_EXP_DAY = 4;
		public const ushort TF_FIELD_STATIC_EXP_MONTH = 5;
		public const ushort TF_FIELD_STATIC_EXP_YEAR = 6;
		public const ushort TF_FIELD_STATIC_STRIKE = 7;
		public const ushort TF_FIELD_STATIC_CONSZ = 8;
		public const ushort TF_FIELD_STATIC_CURR = 9;
		public const ushort TF_FIELD_STATIC_UNITSZ = 10;
		public const ushort TF_FIELD_STATIC_UNITTP = 11;
		public const ushort TF_FIELD_STATIC_ISSNM = 12;
		/// <summary>
		/// NAME equals ISSNM at 12 and NAME2 equals ISSDSC at 13. These are two names for the same
		/// code.
		/// </summary>
		public const ushort TF_FIELD_STATIC_NAME = 12;
		public const ushort TF_FIELD_STATIC_ISSDSC = 13;
		public const ushort TF_FIELD_STATIC_NAME2 = 13;
		public const ushort TF_FIELD_STATIC_LTD_DAY = 14;
		public const ushort TF_FIELD_STATIC_LTD_MONTH = 15;
		public const ushort TF_FIELD_STATIC_LTD_YEAR = 16;
		public const ushort TF_FIELD_STATIC_HIGH = 17;
		/// <summary>
		/// HIGH52 equals HIGH at 17, and LOW52 equals LOW at 18.
		/// </summary>
		public const ushort TF_FIELD_STATIC_HIGH52 = 17;
		public const ushort TF_FIELD_STATIC_LOW = 18;
		public const ushort TF_FIELD_STATIC_LOW52 = 18;
		public const ushort TF_FIELD_STATIC_ISIN = 19;
		public const ushort TF_FIELD_STATIC_INSTR_TYPE = 20;
		public const ushort TF_FIELD_STATIC_IND_SEC = 21;
		public const ushort TF_FIELD_STATIC_TICK_SZ = 30;
		public const ushort TF_FIELD_STATIC_CON_NAME = 31;
		public const ushort TF_FIELD_STATIC_SNAME = 32;
		public const ushort TF_FIELD_STATIC_SEDOL = 33;
		/// <summary>
		/// ISO equals SEDOL at 33, and SEC_FLAG equals FTSE at 35.
		/// </summary>
		public const ushort TF_FIELD_STATIC_ISO = 33;
		public const ushort TF_FIELD_STATIC_COUNTRY = 34;
		public const ushort TF_FIELD_STATIC_FTSE = 35;
		public const ushort TF_FIELD_STATIC_SEC_FLAG = 35;
		public const ushort TF_FIELD_STATIC_MKT_SEG = 36;
		public const ushort TF_FIELD_STATIC_MKT_SEC = 37;
		public const ushort TF_FIELD_STATIC_LONGNAME2 = 38;
		public const ushort TF_FIELD_STATIC_SYMBOL2 = 39;
		public const ushort TF_FIELD_STATIC_SOURCE = 40;
		public const ushort TF_FIELD_STATIC_PREV_CURR = 41;
		public const ushort TF_FIELD_ASSET_BID = 128;
		public const ushort TF_FIELD_ASSET_BID_SIZE = 129;
		public const ushort TF_FIELD_ASSET_BID_MEM = 130;
		public const ushort TF_FIELD_ASSET_ASK = 131;
		public const ushort TF_FIELD_ASSET_ASK_SIZE = 132;
		public const ushort TF_FIELD_ASSET_ASK_MEM = 133;
		public const ushort TF_FIELD_LIMBO_BID = 134;
		public const ushort TF_FIELD_LIMBO_BID_SIZE = 135;
		public const ushort TF_FIELD_LIMBO_ASK = 136;
		public const ushort TF_FIELD_LIMBO_ASK_SIZE = 137;
		public const ushort TF_FIELD_TRADE_IND = 138;
		public const ushort TF_FIELD_EXDIV	= 139;
		public const ushort TF_FIELD_THPRICE = 140;
		public const ushort TF_FIELD_WVOL  = 141;
		public const ushort TF_FIELD_WTRADE_COUNT = 142;
		public const ushort TF_FIELD_RVOL  = 143;
		public const ushort TF_FIELD_RTRADE_COUNT = 144;
		public const ushort TF_FIELD_BOOK_BID = 145;
		public const ushort TF_FIELD_BOOK_BID_SIZE = 146;
		public const ushort TF_FIELD_BOOK_ASK = 147;
		public const ushort TF_FIELD_BOOK_ASK_SIZE = 148;
		public const ushort TF_FIELD_BEST_BID_COMP = 149;
		public const ushort TF_FIELD_BEST_ASK_COMP = 150;
		public const ushort TF_FIELD_CLOSE_IND = 151;
		public const ushort TF_FIELD_HIST_UV_PRICE = 152;
		public const ushort TF_FIELD_DAYSTOEXP = 153;
		public const ushort TF_FIELD_TRANS_COUNT = 154;
		public const ushort TF_FIELD_SUSPENDEDTIME = 155;
		public const ushort TF_FIELD_ASKCOMP_FIXCOURS = 156;
		public const ushort TF_FIELD_ASKREP_FIXASK = 157;
		public const ushort TF_FIELD_RATEREP = 158;
		public const ushort TF_FIELD_INTEREST_RATE = 159;
		public const ushort TF_FIELD_DEALINCVOL = 160;
		public const ushort TF_FIELD_DEALCUMVOL = 161;
		public const ushort TF_FIELD_SUSPENDED = 162;
		public const ushort TF_FIELD_INXCHANGE3 = 163;
		public const ushort TF_FIELD_INXCHANGE = 164;
		public const ushort TF_FIELD_INXSETTLEMENT = 165;
		public const ushort TF_FIELD_INXQUOTESAVAIL = 166;
		public const ushort TF_FIELD_BIDNO1 = 167;
		public const ushort TF_FIELD_BIDNO2 = 168;
		public const ushort TF_FIELD_BIDNO3 = 169;
		public const ushort TF_FIELD_BIDNO4 = 170;
		public const ushort TF_FIELD_BIDNO5 = 171;
		public const ushort TF_FIELD_BIDNO6 = 172;
		public const ushort TF_FIELD_BIDVOL1 = 173;
		public const ushort TF_FIELD_BIDVOL2 = 174;
		public const ushort TF_FIELD_BIDVOL3 = 175;
		public const ushort TF_FIELD_BIDVOL4 = 176;
		public const ushort TF_FIELD_BIDVOL5 = 177;
		public const ushort TF_FIELD_BIDVOL6 = 178;
		public const ushort TF_FIELD_BID1 = 179;
		public const ushort TF_FIELD_BID2 = 180;
		public const ushort TF_FIELD_BID3 = 181;
		public const ushort TF_FIELD_BID4 = 182;
		public const ushort TF_FIELD_BID5 = 183;
		public const ushort TF_FIELD_BID6 = 184;
		public const ushort TF_FIELD_ASKNO1 = 185;
		public const ushort TF_FIELD_ASKNO2 = 186;
		public const ushort TF_FIELD_ASKNO3 = 187;
		public const ushort TF_FIELD_ASKNO4 = 188;
		public const ushort TF_FIELD_ASKNO5 = 189;
		public const ushort TF_FIELD_ASKNO6 = 190;
		public const ushort TF_FIELD_ASKVOL1 = 191;
		public const ushort TF_FIELD_ASKVOL2 = 192;
		public const ushort TF_FIELD_ASKVOL3 = 193;
		public const ushort TF_FIELD_ASKVOL4 = 194;
		public const ushort TF_FIELD_ASKVOL5 = 195;
		public const ushort TF_FIELD_ASKVOL6 = 196;
		public const ushort TF_FIELD_ASK1 = 197;
		public const ushort TF_FIELD_ASK2 = 198;
		public const ushort TF_FIELD_ASK3 = 199;
		public const ushort TF_FIELD_ASK4 = 200;
		public const ushort TF_FIELD_ASK5 = 201;
		public const ushort TF_FIELD_ASK6 = 202;
		public const ushort TF_FIELD_ORIGIN = 203;
		public const ushort TF_FIELD_CURRENCYCODE = 204;
		public const ushort TF_FIELD_BLOCK_TRADE_TIME = 205;
		public const ushort TF_FIELD_BLOCK_PRICE = 206;
		public const ushort TF_FIELD_BLOCK_VOLUME = 207;
		public const ushort TF_FIELD_FIX_PRICE = 208;
		public const ushort TF_FIELD_FIX_BID = 209;
		public const ushort TF_FIELD_INXVALUE = 210;
		public const ushort TF_FIELD_FIX_ASK = 211;
		public const ushort TF_FIELD_FOURCHBID = 212;
		public const ushort TF_FIELD_FOURCHASK = 213;
		public const ushort TF_FIELD_COMMAND = 253;
		public const ushort TF_FIELD_FILETX = 254;
		public const ushort TF_FIELD_SUBSCRIPTION = 255;

		/// <summary>
		/// Codes from 0x0100 (256) upward do not fit in a byte, so these constants are int. The
		/// base equals the first code, 256. BID and ASK alternate: an even value is a bid, and the
		/// next odd value is the matching ask.
		/// </summary>
		public const int TF_FIELD_FRX_BASE = 0x0100;
		public const int TF_FIELD_FRX_BID_ON = 0x0100;
		public const int TF_FIELD_FRX_ASK_ON = 257;
		public const int TF_FIELD_FRX_BID_SN = 258;
		public const int TF_FIELD_FRX_ASK_SN = 259;
		public const int TF_FIELD_FRX_BID_TN = 260;
		public const int TF_FIELD_FRX_ASK_TN = 261;
		public const int TF_FIELD_FRX_BID_1W = 262;
		public const int TF_FIELD_FRX_ASK_1W = 263;
		public const int TF_FIELD_FRX_BID_2W = 264;
		public const int TF_FIELD_FRX_ASK_2W = 265;
		public const int TF_FIELD_FRX_BID_3W = 266;
		public const int TF_FIELD_FRX_ASK_3W = 267;
		public const int TF_FIELD_FRX_BID_1M = 268;
		public const int TF_FIELD_FRX_ASK_1M = 269;
		public const int TF_FIELD_FRX_BID_2M = 270;
		public const int TF_FIELD_FRX_ASK_2M = 271;
		public const int TF_FIELD_FRX_BID_3M = 272;
		public const int TF_FIELD_FRX_ASK_3M = 273;
		public const int TF_FIELD_FRX_BID_4M = 274;
		public const int TF_FIELD_FRX_ASK_4M = 275;
		public const int TF_FIELD_FRX_BID_5M = 276;
		public const int TF_FIELD_FRX_ASK_5M = 277;
		public const int TF_FIELD_FRX_BID_6M = 278;
		public const int TF_FIELD_FRX_ASK_6M = 279;
		public const int TF_FIELD_FRX_BID_9M = 280;
		public const int TF_FIELD_FRX_ASK_9M = 281;
		public const int TF_FIELD_FRX_BID_1Y = 282;
		public const int TF_FIELD_FRX_ASK_1Y = 283;
		public const int TF_FIELD_FRX_BID_2Y = 284;
		public const int TF_FIELD_FRX_ASK_2Y = 285;
		public const int TF_FIELD_FRX_BID_3Y = 286;
		public const int TF_FIELD_FRX_ASK_3Y = 287;
		public const int TF_FIELD_FRX_BID_4Y = 288;
		public const int TF_FIELD_FRX_ASK_4Y = 289;
		public const int TF_FIELD_FRX_BID_5Y = 290;
		public const int TF_FIELD_FRX_ASK_5Y = 291;
		public const int TF_FIELD_FRX_BID_7M = 292;
		public const int TF_FIELD_FRX_ASK_7M = 293;
		public const int TF_FIELD_FRX_BID_8M = 294;
		public const int TF_FIELD_FRX_ASK_8M = 295;
		public const int TF_FIELD_FRX_BID_TM = 296;
		public const int TF_FIELD_FRX_ASK_TM = 297;
		public const int TF_FIELD_FRX_BID_EM = 298;
		public const int TF_FIELD_FRX_ASK_EM = 299;
		public const int TF_FIELD_FRX_BID_6Y = 300;
		public const int TF_FIELD_FRX_ASK_6Y = 301;
		public const int TF_FIELD_FRX_BID_7Y = 302;
		public const int TF_FIELD_FRX_ASK_7Y = 303;
		public const int TF_FIELD_FRX_BID_TY = 304;
		public const int TF_FIELD_FRX_ASK_TY = 305;

		public const int TF_FIELD_MET_BID_LA = 306;
		public const int TF_FIELD_MET_ASK_LA = 307;
		public const int TF_FIELD_MET_BID_1M = 308;
		public const int TF_FIELD_MET_ASK_1M = 309;
		public const int TF_FIELD_MET_BID_LP = 310;
		public const int TF_FIELD_MET_ASK_LP = 311;
		public const int TF_FIELD_MET_BID_2M = 312;
		public const int TF_FIELD_MET_ASK_2M = 313;
		public const int TF_FIELD_MET_BID_LC = 314;
		public const int TF_FIELD_MET_ASK_LC = 315;
		public const int TF_FIELD_MET_BID_3M = 316;
		public const int TF_FIELD_MET_ASK_3M = 317;
		public const int TF_FIELD_MET_BID_LF = 318;
		public const int TF_FIELD_MET_ASK_LF = 319;
		public const int TF_FIELD_MET_BID_6M = 320;
		public const int TF_FIELD_MET_ASK_6M = 321;
		public const int TF_FIELD_MET_BID_LO = 322;
		public const int TF_FIELD_MET_ASK_LO = 323;
		public const int TF_FIELD_MET_BID_1Y = 324;
		public const int TF_FIELD_MET_ASK_1Y = 325;
		public const int TF_FIELD_MET_BID_NC = 326;
		public const int TF_FIELD_MET_ASK_NC = 327;
		public const int TF_FIELD_MET_BID_3X = 328;
		public const int TF_FIELD_MET_ASK_3X = 329;
		public const int TF_FIELD_MET_BID_SC = 330;
		/// <summary>
		/// Here the pairing differs from the rest of the block: BID_SC is 330 with ASK_SC 332, and
		/// BID_6X is 331 with ASK_6X 333.
		/// </summary>
		public const int TF_FIELD_MET_ASK_SC = 332;
		public const int TF_FIELD_MET_BID_6X = 331;
		public const int TF_FIELD_MET_ASK_6X = 333;
		public const int TF_FIELD_MET_BID_SO = 334;
		public const int TF_FIELD_MET_ASK_SO = 335;
		public const int TF_FIELD_MET_BID_YX = 336;
		public const int TF_FIELD_MET_ASK_YX = 337;
		public const int TF_FIELD_MET_BID_ZC = 338;
		public const int TF_FIELD_MET_ASK_ZC = 339;
		public const int TF_FIELD_MET_BID_FX = 340;
		public const int TF_FIELD_MET_ASK_FX = 341;
		public const int TF_FIELD_MET_BID_ZF = 342;
		public const int TF_FIELD_MET_ASK_ZF = 343;
		public const int TF_FIELD_MET_BID_FF = 344;
		public const int TF_FIELD_MET_ASK_FF = 345;
		public const int TF_FIELD_MET_BID_ZP = 346;
		public const int TF_FIELD_MET_ASK_ZP = 347;
		public const int TF_FIELD_MET_BID_HC = 348;
		public const int TF_FIELD_MET_ASK_HC = 349;

		/// <summary>
		/// This block starts at 0x0200, which is 512. The base equals the first code,
		/// TF_FIELD_const_SHARES.
		/// </summary>
		public const int TF_FIELD_const_BASE = 0x0200;
		public const int TF_FIELD_const_SHARES = 512;
		public const int TF_FIELD_const_PFSHARES = 513;
		public const int TF_FIELD_const_RANK = 514;
		public const int TF_FIELD_const_FYEM = 515;
		public const int TF_FIELD_const_52HIGH = 516;
		public const int TF_FIELD_const_52HDATE = 517;
		public const int TF_FIELD_const_52LOW = 518;
		public const int TF_FIELD_const_52LDATE = 519;
		public const int TF_FIELD_const_DIV = 520;
		public const int TF_FIELD_const_DIVDATE = 521; 
		public const int TF_FIELD_const_SPLIT = 522;
		public const int TF_FIELD_const_SPILTDATE = 523;
		public const int TF_FIELD_const_EPS = 524;
		public const int TF_FIELD_const_EEPS = 525;
		public const int TF_FIELD_const_YIELD = 526;
		public const int TF_FIELD_const_BETA = 527;
		public const int TF_FIELD_const_V30 = 528;
		public const int TF_FIELD_const_V250 = 529;
		public const int TF_FIELD_const_K30 = 530;
		public const int TF_FIELD_const_K250 = 531;
		public const int TF_FIELD_const_DIP = 532;

		/// <summary>
		/// 0x0F00..0x0F07 are 3840..3847, just below TF_FIELD_CAPI_MSG at 0x0F08 (3848).
		/// </summary>
		public const ushort TF_FIELD_const_META_ID =    0x0F00;
		public const ushort TF_FIELD_const_UNDERLYING_PAPER =    0x0F01;
		public const ushort TF_FIELD_const_COMPARE_FIELD =    0x0F02;
		public const ushort TF_FIELD_const_BOX_ID =    0x0F03;
		public const ushort TF_FIELD_const_AXXESS_KEY =    0x0F04;
		public const ushort TF_FIELD_const_FACTOR =    0x0F05;
		public const ushort TF_FIELD_const_UI_TYPE =    0x0F06;
		public const ushort TF_FIELD_const_META_ID_GROUP =    0x0F07;

		/// <summary>
		/// Single-character qualifiers. The code compares them as chars, so case matters: 'o' and
		/// 'O' are different values.
		/// </summary>
		public const char TF_FRX_QUAL_LDN_AM = 'o';		// new code for LDN AM FIX
		public const char TF_FRX_QUAL_LDN_PM = 'T';		// London PM FIX
		public const char TF_FRX_QUAL_LDN_FIX = 'U';		// London FIX
		public const char TF_FRX_QUAL_ZUR_PL = 'W';			// ZURY Pull
		public const char TF_FRX_QUAL_1MNTH = 'A';		// 1 MNTH
		public const char TF_FRX_QUAL_2MNTH = 'B';		// 2 MNTH
		public const char TF_FRX_QUAL_3MNTH = 'C';		// 3 MNTH
		public const char TF_FRX_QUAL_6MNTH = 'F';		// 6 MNTH
		public const char TF_FRX_QUAL_ZUR_CL = 'L';			// ZUR local CLOSE
		public const char TF_FRX_QUAL_HK_CL = 'M';			// HK CLOSE
		public const char TF_FRX_QUAL_NY_CL = 'N';			// NY CLOSE
		public const char TF_FRX_QUAL_ZUR_FIX = 'P';		// ZUR FIXING

		/// <summary>
		/// Totals field codes 0x64..0x73 are 100..115, which are the same numbers as
		/// TF_FIELD_CAP_GAIN..TF_FIELD_CLOSE_IND-range fields above. For example, 0x64 equals
		/// TF_FIELD_CAP_GAIN.
		/// </summary>
		public const ushort TF_FIELD_TOTALS_ERROR_COUNT = 0x64;	// ..= 100
		public const ushort TF_FIELD_TOTALS_BLOCK_COUNT = 0x65;	// ..= 101
		public const ushort TF_FIELD_TOTALS_MAX_BUFF_USED = 0x66;	// ..= 102
		public const ushort TF_FIELD_TOTALS_MAX_SCOUNT = 0x67;	// ..= 103
		public const ushort TF_FIELD_TOTALS_MAX_RCOUNT = 0x68;	// ..= 104
		public const ushort TF_FIELD_TOTALS_HASHS = 0x69;	// ..= 0105
		public const ushort TF_FIELD_TOTALS_HASHO = 0x6A;	// ..= 0106
		public const ushort TF_FIELD_TOTALS_HASHC = 0x6B;	// ..= 0107
		public const ushort TF_FIELD_TOTALS_HASHX = 0x6C;	// ..= 0108
		public const ushort TF_FIELD_TOTALS_MEM = 0x6D;	// ..= 0109
		public const ushort TF_FIELD_TOTALS_FRAME_ERRORS = 0x6E;	// ..= 0110
		public const ushort TF_FIELD_TOTALS_UPTIME = 0x6F;	// ..= 0111
		public const ushort TF_FIELD_TOTALS_MAX_REC_SIZE = 0x70;	// ..= 0112
		public const ushort TF_FIELD_TOTALS_CUR_REC_SIZE = 0x71;	// ..= 0113
		public const ushort TF_FIELD_TOTALS_VERSION = 0x72;	// ..= 0114
		public const ushort TF_FIELD_TOTALS_DROP_REC = 0x73;	// ..= 0115
		/// <summary>
		/// 0x1D is 29, the same value as TF_FIELD_ERROR_TEXT.
		/// </summary>
		public const ushort TF_FIELD_TEXT = 0x1D;	// ..= 29

		public const ushort TF_MSG_TYPE_UNDEF = 0;		// Undefined message type
		public const ushort TF_MSG_TYPE_TRADE = 1;		// Trade message
		public const ushort TF_MSG_TYPE_QUOTE = 2;		// Quote message
		public const ushort TF_MSG_TYPE_RECAP = 3;		// Recap message
		public const ushort TF_MSG_TYPE_ADMIN = 4;		// Administrative message
		public const ushort TF_MSG_TYPE_CONTROL = 5;		// Control message
		public const ushort TF_MSG_TYPE_STATIC = 6;		// Static data message
		public const ushort TF_MSG_TYPE_DYNAMIC = 7;		// Dynamic data message
		public const ushort TF_MSG_TYPE_OTHERS = 8;		// Misc. message
		public const ushort TF_MSG_TYPE_CLOSE = 9;		// Close message
		public const ushort TF_MSG_TYPE_NEWS = 10;		// News message
		public const ushort TF_MSG_TYPE_CHART = 13;		// Chart message

		public const ushort TF_MSG_NEWS_MOS = 0;		// Method of Submission (MOS)
		public const ushort TF_MSG_NEWS_SOS = 1;		// Start of Story (SOS)
		public const ushort TF_MSG_NEWS_EOS = 2;		// End of Story (EOS)
		public const ushort TF_MSG_NEWS_NEWSTORY = 3;		// Single News Story
		public const ushort TF_MSG_NEWS_STORYCOMP = 4;		// Single News Story Completed
		public const ushort TF_MSG_NEWS_DIRDATA = 5;		// Free Provider News
		public const ushort TF_MSG_NEWS_NOTIFICATION = 6;		// EAG Notification

		public const ushort TF_MSG_ADMIN_UNDEF = 0;	// No data or unparsed administrative message
		public const ushort TF_MSG_ADMIN_ERROR = 1;	// Error message record
		public const ushort TF_MSG_ADMIN_TIME = 2;	// Administrative time message record
		public const ushort TF_MSG_ADMIN_TOTALS = 3;	// Administrative totals message record
		public const ushort TF_MSG_ADMIN_RECONNECT = 4;	// Administrative reconnect message record
		public const ushort TF_MSG_ADMIN_SUBSCRIPTION = 5;	// Administrative subscription message record
		public const ushort TF_MSG_FILETX_INFO = 6;	// Administrative filetransfer message record
		public const ushort TF_MSG_ADMIN_LOGOUT = 7;
		public const ushort TF_MSG_ADMIN_NOTIFY = 8;

		public const ushort TF_SEC_TYPE_UNDEF	  = 0;		// Undefined Security Type
		public const ushort TF_SEC_TYPE_STOCK	  = 1;		// USA and Canada Stocks
		public const ushort TF_SEC_TYPE_OPTION	  = 2;		// Options (Calls and Puts)
		public const ushort TF_SEC_TYPE_FUTURE	  = 3;		// Futures
		public const ushort TF_SEC_TYPE_FUT_OPT	  = 4;		// Futures Options
		public const ushort TF_SEC_TYPE_SPOT	  = 5;		// Spot Cash (Forex)
		public const ushort TF_SEC_TYPE_SPECS 	  = 6;		// Futures Specs
		public const ushort TF_SEC_TYPE_CORP_BOND = 7;		// Corporate Bonds
		public const ushort TF_SEC_TYPE_MUT_FUND  = 8;		// Mutual Funds
		public const ushort TF_SEC_TYPE_GOV_BOND  = 9;		// Government Bonds
		public const ushort TF_SEC_TYPE_INDEX	  = 10;	// Indices
		public const ushort TF_SEC_TYPE_MUN_BOND  = 11;	// Municipals
		public const ushort TF_SEC_TYPE_NEWS	  = 12;	// Internal EAG used for News
		public const ushort TF_SEC_TYPE_RES2      = 13;	// Reserved
		public const ushort TF_SEC_TYPE_STAT	  = 14;	// Internal EAG used for Statistics
		public const ushort TF_SEC_TYPE_MON_FUND  = 15;	// Monetary Funds
		public const ushort TF_SEC_TYPE_UNSP_BOND = 16;	// Unspecified Bonds
		public const ushort TF_SEC_TYPE_UNSP_FUND = 17;	// Unspecified Funds
		public const ushort TF_SEC_TYPE_MISC      = 18;	// Miscelaneous Securities
		public const ushort TF_SEC_TYPE_MON_MKT   = 19;	// Internal EAG used for Money Market
		/// <summary>
		/// RES3 has the same value, 19, as MON_MKT.
		/// </summary>
		public const ushort TF_SEC_TYPE_RES3 	  = 19;	// Reserved
		public const ushort TF_SEC_TYPE_FOREX     = 20;	// FOREX symbols - only needed for PRN and CMC News shares !

		public static Hashtable TF_SEC_TYPE_LIST = new Hashtable();

		/// <summary>
		/// Exchange IDs are bytes, so they range from 0 to 255. Many names share one ID: CTS and
		/// CQS are both 0, OPRA and CBOE are both 3, and EAG and PRINOBEX are both 7.
		/// </summary>
		public const byte TF_EXCHG_ID_CTS			= 0;		// CTS Consolidated Tapes (CTA and UTP)
		public const byte TF_EXCHG_ID_CQS			= 0;		// CTS Consolidated Quote System (CQS)
		public const byte TF_EXCHG_ID_AMEX			= 1;		// AMEX American Stock Exchange
		public const byte TF_EXCHG_ID_AMEX_N    = 4;		// AMEX (listed on NASDAQ)
		public const byte TF_EXCHG_ID_BSE			= 2;		// BSE Boston Stock Exchange
		public const byte TF_EXCHG_ID_BSE_N    		= 5;		// BSE (listed on NASDAQ)
		public const byte TF_EXCHG_ID_OPRA    	= 3;		// OPRA
		public const byte TF_EXCHG_ID_CBOE        	= 3;		// Chicago board option exchange
		public const byte TF_EXCHG_ID_EAG 		= 7;
		public const byte TF_EXCHG_ID_PRINOBEX		= 7;
		public const byte TF_EXCHG_ID_FREE_IND   	= 9;		// Free Indices
		public const byte TF_EXCHG_ID_ASIA_IND 	= 11;		// Asia/Pacific Indices
		public const byte TF_EXCHG_ID_MSE 		= 13;		// MSE Midwest (Chicago) Stock Exchange
		public const byte TF_EXCHG_ID_MSE_N   	= 6;		// MSE (listed on NASDAQ)
		public const byte TF_EXCHG_ID_NYSE    	= 14;		// NYSE new york stock exchange
		public const byte TF_EXCHG_ID_NYSE_N  	= 8;		// NYSE (listed on NASDAQ)
		public const byte TF_EXCHG_ID_INST 		= 15;		// Island ECN
		public const byte TF_EXCHG_ID_INST_N    	= 10;		// Island ECN (listed on NASDAQ)
		public const byte TF_EXCHG_ID_PSE		= 16;		// PSE pacific stock exchange
		public const byte TF_EXCHG_ID_PSE_N    	= 12;		// PSE (listed on NASDAQ)
		public const byte TF_EXCHG_ID_SCAP		= 17;		// NTDS NASDAQ small cap stock market
		public const byte TF_EXCHG_ID_ADF		= 18;		// NASDAQ ADF (Alternative Display Facility)
		public const byte TF_EXCHG_ID_NASDAQ		= 19;		// NTDS NASDAQ stock market
		/// <summary>
		/// 29 is also TF_EXCHG_ID_NASDAQ_IND. In the name table, the NASDAQ Indices line comes
		/// later, so its text is kept.
		/// </summary>
		public const byte TF_EXCHG_ID_NASDAQ_C	= 29;		// NASDAQ on CTS/CQS
		public const byte TF_EXCHG_ID_NASD		= 20;
		/// <summary>
		/// CTS_OTC and NASD are both 20.
		/// </summary>
		public const byte TF_EXCHG_ID_CTS_OTC 	= 20;		// CTS OTC equities
		public const byte TF_EXCHG_ID_NASD_FUNDS 	= 21;		// NASDAQ funds
		public const byte TF_EXCHG_ID_NONOTCBBEQ 	= 22;		// NASDAQ non OTCBB equities
		public const byte TF_EXCHG_ID_THIRD		= 23;		// NTDS NASDAQ listed third market
		public const byte TF_EXCHG_ID_PHL   		= 24;		// PHX philadelphia stock exchange
		public const byte TF_EXCHG_ID_PHL_N   	= 27;		// PHX (listed on NASDAQ)
		public const byte TF_EXCHG_ID_OTCBB   	= 25;		// OTCBB over the counter bulletin board equities
		public const byte TF_EXCHG_ID_CSE     	= 26;		// CSE cincinnati stock exchange
		public const byte TF_EXCHG_ID_CSE_N   	= 28;		// CSE (listed on NASDAQ)
		public const byte TF_EXCHG_ID_US_COMP		= 126;
		public const byte TF_EXCHG_ID_NASDAQ_IND 	= 29;		// NASDAQ Indices
		public const byte TF_EXCHG_ID_DJ_IND 		= 30;		// Dow Jones Indices 
		public const byte TF_EXCHG_ID_31  		= 31;
		public const byte TF_EXCHG_ID_32  		= 32;
		public const byte TF_EXCHG_ID_SP_IND 		= 33;		// S&amp;amp;P Indices
		public const byte TF_EXCHG_ID_NASDAQ_L2 	= 34;		// NASDAQ L2 (NQDS)
		public const byte TF_EXCHG_ID_35  = 35;
		public const byte TF_EXCHG_ID_NYSE_L2 	= 36;		// NYSE L2 (OpenBook)
		public const byte TF_EXCHG_ID_CME_L2 		= 37;		// CME L2
		public const byte TF_EXCHG_ID_CBOT_L2 	= 38;		// CBOT L2
		public const byte TF_EXCHG_ID_MADRID_L2   	= 122;		// Madrid L2+ (depth 20)
		public const byte TF_EXCHG_ID_MEFF_L2   = 123;		// MEFF L2
		public const byte TF_EXCHG_ID_LME_L2 		= 124;		// LME L2
		public const byte TF_EXCHG_ID_ICE_L2 		= 125;		// ICE L2 (ex-IPE)
		public const byte TF_EXCHG_ID_OSAKA  		= 132;
		public const byte TF_EXCHG_ID_TOKYO  		= 133;
		public const byte TF_EXCHG_ID_HONG_KONG  	= 134;
		public const byte TF_EXCHG_ID_KUALA_LUM  	= 135;
		public const byte TF_EXCHG_ID_SHANGHAI  	= 136;
		public const byte TF_EXCHG_ID_SHENZEN  	= 137;
		public const byte TF_EXCHG_ID_NSE  		= 138;
		public const byte TF_EXCHG_ID_MUMBAI  	= 139;
		public const byte TF_EXCHG_ID_JAKARTA  	= 140;
		public const byte TF_EXCHG_ID_KOREA  		= 141;
		public const byte TF_EXCHG_ID_PHILIPPINE  = 142;
		public const byte TF_EXCHG_ID_SSE  		= 143;
		public const byte TF_EXCHG_ID_TAIWAN  	= 144;
		public const byte TF_EXCHG_ID_THAILAND  	= 145;
		public const byte TF_EXCHG_ID_SYDNEY  	= 146;
		public const byte TF_EXCHG_ID_NEW_ZEALAND	= 147;
		public const byte TF_EXCHG_ID_SEAQ_NAT    = 151;
		public const byte TF_EXCHG_ID_LSE         = 151;
		public const byte TF_EXCHG_ID_SEAQ_INT	= 152;
		public const byte TF_EXCHG_ID_LSE_INTL	= 152;
		public const byte TF_EXCHG_ID_LSE_CWTS	= 115;	// LSE Changes With the Sector
		public const byte TF_EXCHG_ID_BIFFEX_ROUTES=153;
		public const byte TF_EXCHG_ID_BIFFEX     	= 154;
		public const byte TF_EXCHG_ID_LCE       	= 154;
		public const byte TF_EXCHG_ID_LME       	= 155;
		public const byte TF_EXCHG_ID_LME_NEW   = 157;		// LME new feed
		public const byte TF_EXCHG_ID_IPE       	= 156;
		public const byte TF_EXCHG_ID_LIFFE     	= 159;
		public const byte TF_EXCHG_ID_LIFFEMD   = 104;
		public const byte TF_EXCHG_ID_LSE_LVL2N 	= 110;
		public const byte TF_EXCHG_ID_LSE_LVL2I  = 111;	
		public const byte TF_EXCHG_ID_LSE_LVL1PN 	= 112;
		public const byte TF_EXCHG_ID_LSE_LVL1PI	= 113;
		public const byte TF_EXCHG_ID_SBF       	= 160;
		public const byte TF_EXCHG_ID_MONEP     	= 161;
		public const byte TF_EXCHG_ID_SBFMD     = 162;
		public const byte TF_EXCHG_ID_MATIF     	= 168;
		public const byte TF_EXCHG_ID_EURONEXT_LVL2	= 114;	// Euronext Level 2
		public const byte TF_EXCHG_ID_STOCKH    	= 170;
		public const byte TF_EXCHG_ID_STOCKH2   	= 171;
		public const byte TF_EXCHG_ID_COPENH    	= 172;
		public const byte TF_EXCHG_ID_COPENH2   	= 173;
		public const byte TF_EXCHG_ID_OSLO      	= 174;
		public const byte TF_EXCHG_ID_OSLO2     	= 175;
		public const byte TF_EXCHG_ID_OSLO_DER 	= 148;		// Oslo derivatives
		public const byte TF_EXCHG_ID_HELSIN    	= 176;
		public const byte TF_EXCHG_ID_HELSIN2   	= 177;
		public const byte TF_EXCHG_ID_SMF_SOFFEX  	= 181;
		public const byte TF_EXCHG_ID_SMF_EBS   	= 182;
		public const byte TF_EXCHG_ID_SWX       	= 182;
		public const byte TF_EXCHG_ID_SWXMD     	= 105;		// SWX reserved for market depth
		public const byte TF_EXCHG_ID_VIRTX     	= 185;
		public const byte TF_EXCHG_ID_VIRTXMD   	= 106;		// VIRT-X reserved for market depth
		public const byte TF_EXCHG_ID_DUB       	= 190;		// Dublin Irish stock exchange
		public const byte TF_EXCHG_ID_DUBMD     = 100;		// Dublin reserved for market depth
		public const byte TF_EXCHG_ID_DUBRES    = 191;		// Dublin reserved for future use
		public const byte TF_EXCHG_ID_MEFF     	= 192;
		public const byte TF_EXCHG_ID_MEFF2     	= 186;
		public const byte TF_EXCHG_ID_EGYPT     	= 193;
		public const byte TF_EXCHG_ID_VSE       	= 194;
		public const byte TF_EXCHG_ID_LISBON    	= 195;		// Euronext Lisbon (former BVLP - Bolsa de Valores de Lisboa e Porto)
		public const byte TF_EXCHG_ID_LISBON_DER 	= 196;		// Euronext Lisbon Derivatives (reserved)
		public const byte TF_EXCHG_ID_MADRID_IND  	= 198;
		public const byte TF_EXCHG_ID_MADRID  	= 199;
		public const byte TF_EXCHG_ID_FFM     	= 200;		// Frankfurter Bцrse (TPF general)
		public const byte TF_EXCHG_ID_DTB     	= 201;		// EUREX (was DTB Deutsch Termin Burse)
		public const byte TF_EXCHG_ID_EUREX   	= 201;
		public const byte TF_EXCHG_ID_EUREXMD   	= 101;
		public const byte TF_EXCHG_ID_AEX     	= 202;		// AEX stocks
		public const byte TF_EXCHG_ID_EOE     	= 203;		// AEX options
		public const byte TF_EXCHG_ID_AEXMD   	= 204;		// AEX market depth
		public const byte TF_EXCHG_ID_EOE_	= 205;			// AEX options
		public const byte TF_EXCHG_ID_ADEX    	= 206;		// ADEX athens derivative exchange
		public const byte TF_EXCHG_ID_ADEXMD    	= 108;
		public const byte TF_EXCHG_ID_BEL1    	= 207;		// Euronext Brussels Belgium
		public const byte TF_EXCHG_ID_BEL2    	= 209;		// Euronext Brussels Derivatives
		public const byte TF_EXCHG_ID_BELMD   	= 109;		// Euronext Brussels Derivatives Market Depht
		public const byte TF_EXCHG_ID_ATHENS  	= 212;
		public const byte TF_EXCHG_ID_ATHENSMD 	= 107;		// ASE reserved for market depth
		public const byte TF_EXCHG_ID_XETRA   	= 213;		// XETRA Frankfurt
		public const byte TF_EXCHG_ID_IBIS    	= 213;
		public const byte TF_EXCHG_ID_XETRAMD 	= 102;
		public const byte TF_EXCHG_ID_MUNICH  	= 214;
		public const byte TF_EXCHG_ID_STUTT   	= 215;
		public const byte TF_EXCHG_ID_BERLIN  	= 216;
		public const byte TF_EXCHG_ID_BREMEN  	= 217;
		public const byte TF_EXCHG_ID_DDORF   	= 218;
		public const byte TF_EXCHG_ID_HAMBG   	= 219;
		public const byte TF_EXCHG_ID_HANOVER 	= 220;
		public const byte TF_EXCHG_ID_STOXX   	= 221;
		public const byte TF_EXCHG_ID_NM      	= 221;
		public const byte TF_EXCHG_ID_NMMD    	= 103;
		public const byte TF_EXCHG_ID_CED     	= 223;
		public const byte TF_EXCHG_ID_CEDMD   	= 224;
		public const byte TF_EXCHG_ID_SIA     	= 226;
		public const byte TF_EXCHG_ID_XETRA_US	= 227;
		public const byte TF_EXCHG_ID_XETRA_EU	= 228;
		public const byte TF_EXCHG_ID_MOSCOW  	= 230;
		public const byte TF_EXCHG_ID_MOSCOW_FUT  = 231;
		public const byte TF_EXCHG_ID_LUX     	= 232;
		public const byte TF_EXCHG_ID_SGX     	= 234;		// Singapore derivatives
		public const byte TF_EXCHG_ID_SGX_MD  	= 121;		// Singapore derivatives MD
		public const byte TF_EXCHG_ID_SFE     	= 235;
		public const byte TF_EXCHG_ID_NZD     	= 236;
		public const byte TF_EXCHG_ID_CYPSE   	= 239;		// Cyprus stock exchange
		public const byte TF_EXCHG_ID_FOREX   	= 240;
		public const byte TF_EXCHG_ID_METALS  	= 241;
		public const byte TF_EXCHG_ID_MON_MKT  	= 242;
		public const byte TF_EXCHG_ID_TUTO   		= 243;
		public const byte TF_EXCHG_ID_HBI   		= 244;
		public const byte TF_EXCHG_ID_LITE   		= 245;
		public const byte TF_EXCHG_ID_CMC			= 246;
		public const byte TF_EXCHG_ID_ENXT_EQU_MD 	= 115;	// Euronext Equities MD
		public const byte TF_EXCHG_ID_ENXT_EDER_MD 	= 116;	// Euronext Equ.+Index Derivatives MD
		public const byte TF_EXCHG_ID_ENXT_FDER_MD 	= 117;	// Euronext Financial Derivatives MD
		public const byte TF_EXCHG_ID_ENXT_CMD_MD 	= 118;	// Euronext Commodities MD 
		public const byte TF_EXCHG_ID_LIFFE_FIN 	= 149;		// Euronext LIFFE Financial Derivatives
		public const byte TF_EXCHG_ID_LIFFE_CMD	= 158;		// Euronext LIFFE Commodities (Wheat...)
		public const byte TF_EXCHG_ID_LIFFE_EQU 	= 159;		// Euronext LIFFE Equ.+Index Derivatives
		public const byte TF_EXCHG_ID_PARIS_EQU 	= 161;		// Euronext Paris Equ.+Index Derivatives
		public const byte TF_EXCHG_ID_PARIS_IND 	= 163;		// Euronext Paris Indices
		public const byte TF_EXCHG_ID_PARIS_FIN 	= 167;		// Euronext Paris Financial Derivatives
		public const byte TF_EXCHG_ID_PARIS_CMD 	= 168;		// Euronext Paris Commodities
		public const byte TF_EXCHG_ID_LISBON_IND 	= 197;		// Euronext Lisbon Indices
		public const byte TF_EXCHG_ID_ADAM_EQU 	= 203;		// Euronext Amsterdam Equ.+Index Derivatives;
		public const byte TF_EXCHG_ID_ADAM_CMD 	= 205;		// Euronext Amsterdam Commodities;
		public const byte TF_EXCHG_ID_ADAM_FIN 	= 210;		// Euronext Amsterdam Financial Derivatives;
		public const byte TF_EXCHG_ID_ADAM_IND 	= 211;		// Euronext Amsterdam Indices;
		public const byte TF_EXCHG_ID_BEL_IND 	= 208;		// Euronext Brussels Indices;;
		public const byte TF_EXCHG_ID_BEL_DER 	= 209;		// Euronext Brussels Derivatives;
		public const byte TF_EXCHG_ID_KCBT    	= 43;		// Kansas city board of trade (old)
		public const byte TF_EXCHG_ID_KCBT_NEW    	= 73;		// KCBT new (01.12.2005)
		public const byte TF_EXCHG_ID_MACE    	= 56;		// Mid Mmerican Commodity Exchange (now in CBOT)
		public const byte TF_EXCHG_ID_CBOT    	= 64;		// CBOT
		public const byte TF_EXCHG_ID_CFFE    	= 65;		// Cantor Financial Futures Exchange
		public const byte TF_EXCHG_ID_CEC_COMEX 	= 66;		// NY Commodity Exchange
		public const byte TF_EXCHG_ID_CEC_NYMEX 	= 67;		// NY Mercantile Exchange
		public const byte TF_EXCHG_ID_CEC_CSCE  	= 68;		// Coffe Sugar and Cocoa Exchange

		public const byte TF_EXCHG_ID_CME     	= 75;		// CME Chicago Mercantile Exchange
		public const byte TF_EXCHG_ID_CME1    	= 77;		// Additional CME market
		public const byte TF_EXCHG_ID_CEC_NYFE  	= 76;		// NY Futures Exchange
		public const byte TF_EXCHG_ID_CEC_NYCE  	= 80;		// NY Cotton Exchange
		public const byte TF_EXCHG_ID_CEC_NYCT  	= 80;
		public const byte TF_EXCHG_ID_CEC_FINEX 	= 84;		// NY Cotton Financial Associates

		public const byte TF_EXCHG_ID_NEWS_EAG		= 90;		// EAG internal news
		public const byte TF_EXCHG_ID_NEWS_MNS		= 91;		// Market news
		public const byte TF_EXCHG_ID_NEWS_AFX		= 92;		// AFX news
		public const byte TF_EXCHG_ID_NEWS_FWN		= 93;		// future world news
		public const byte TF_EXCHG_ID_NEWS_PRN		= 94;		// PR news stories (15 min delay)
		public const byte TF_EXCHG_ID_NEWS_PRHDR	= 95;		// PR news realtime headers
		public const byte TF_EXCHG_ID_NEWS_ADN		= 96;		// German ADN news
		public const byte TF_EXCHG_ID_NEWS_ADN1		= 97;		// Local German ADN news
		public const byte TF_EXCHG_ID_NEWS_RMS		= 98;		// Greek news
		public const byte TF_EXCHG_ID_NEWS_AEX		= 99;		// AEX feed news
		public const byte TF_EXCHG_ID_NEWS_VWDS		= 100;		// VWD special news
		public const byte TF_EXCHG_ID_NEWS_VWDI		= 101;		// VWD international news
		public const byte TF_EXCHG_ID_NEWS_VWDD		= 102;		// VWD deutschland news
		public const byte TF_EXCHG_ID_NEWS_HMERISIA	= 103;		// Hmerisia news
		public const byte TF_EXCHG_ID_NEWS_VWD_NM	= 104;		// VWD Neuer Markt news
		public const byte TF_EXCHG_ID_NEWS_VWD_IPO	= 105;		// VWD IPO news
		public const byte TF_EXCHG_ID_NEWS_AFX_UK	= 110;		// AFX UK news
		public const byte TF_EXCHG_ID_NEWS_AFX_ASIA	= 111;		// AFX Asia news
		public const byte TF_EXCHG_ID_NEWS_AFX_NL	= 112;		// AFX Dutch news
		public const byte TF_EXCHG_ID_NEWS_AFX_DE	= 113;		// AFX Deutschland news
		public const byte TF_EXCHG_ID_NEWS_AFX_IT	= 114;		// AFX Italy news
		public const byte TF_EXCHG_ID_NEWS_AFX_CH	= 115;		// AFX Swiss news
		public const byte TF_EXCHG_ID_NEWS_SWX		= 120;		// SWX feed news
		public const byte TF_EXCHG_ID_NEWS_SBF		= 121;		// SBF feed news
		public const byte TF_EXCHG_ID_NEWS_RNS		= 122;		// RNS news
		public const byte TF_EXCHG_ID_NEWS_RBC		= 130;		// RBC news
		public const byte TF_EXCHG_ID_NEWS_DJ		= 141;		// DJ news
		public const byte TF_EXCHG_ID_NEWS_CH106	= 106;
		public const byte TF_EXCHG_ID_NEWS_CH116	= 116;
		public const byte TF_EXCHG_ID_NEWS_CH131	= 131;
		public const byte TF_EXCHG_ID_NEWS_CH132	= 132;
		public const byte TF_EXCHG_ID_NEWS_CH134	= 134;
		public const byte TF_EXCHG_ID_NEWS_CH138	= 138;
		public const byte TF_EXCHG_ID_NEWS_CH140	= 140;
		public const byte TF_EXCHG_ID_NEWS_CH146	= 146;
		public const byte TF_EXCHG_ID_NEWS_CH148	= 148;
		public const byte TF_EXCHG_ID_NEWS_CH150	= 150;
		public const byte TF_EXCHG_ID_NEWS_CH151	= 151;
		public const byte TF_EXCHG_ID_NEWS_CH152	= 152;
		public const byte TF_EXCHG_ID_NEWS_CH153	= 153;
		public const byte TF_EXCHG_ID_NEWS_CH154	= 154;
		public const byte TF_EXCHG_ID_NEWS_CH155	= 155;
		public const byte TF_EXCHG_ID_NEWS_CH158	= 158;

		public static Hashtable TF_EXCHG_LIST = new Hashtable();
		public static Hashtable TF_EXCHG_NAME_NEWS = new Hashtable();
		/// <summary>
		/// A static constructor runs once, before the first use of any static member. The Hashtable
		/// fields above are created by their initializers before this body runs. No other code
		/// shown writes to these tables.
		/// </summary>
		static Constants()
		{
			// Keys are strings, built by appending "" to the number. For example,
			// TF_SEC_TYPE_STOCK + "" gives "1". A lookup must pass the same decimal string. A
			// boxed ushort or byte key is a different key and never matches.
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_STOCK+""] = "Stocks";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_OPTION+""] = "Options";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_FUTURE+""] = "Commodities/Futures";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_FUT_OPT+""] = "Commodity Options";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_SPOT+""] = "Spots";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_SPECS+""] = "Contract Specs";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_CORP_BOND+""] = "Corporate Bonds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_MUT_FUND+""] = "Mutual Funds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_GOV_BOND+""] = "Government Bonds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_INDEX+""] = "Indices";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_MUN_BOND+""] = "Municipial Bonds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_MON_FUND+""] = "Monetary Funds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_UNSP_BOND+""] = "Unspecified Bonds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_UNSP_FUND+""] = "Unspecified Funds";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_MISC+""] = "Miscelaneous Securities";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_MON_MKT+""] = "Money Market";
			TF_SEC_TYPE_LIST[TF_SEC_TYPE_FOREX+""] = "Forex symbols";

			// Exchange names are keyed by byte code the same way, so TF_EXCHG_ID_NYSE + "" gives
			// "14". Codes with no line here return null, for example 0 (CTS/CQS), 7, 31, 32, 35,
			// 223, 226, 227 and 228.
			TF_EXCHG_LIST[TF_EXCHG_ID_AMEX+""] = "AMEX American Stock Exchange";		// AMEX American Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_AMEX_N+""] = "AMEX (listed on NASDAQ)";		// AMEX (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_BSE+""] = "BSE Boston Stock Exchange";		// BSE Boston Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_BSE_N+""] = "BSE (listed on NASDAQ)";		// BSE (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_OPRA+""] = "OPRA";		// OPRA
			// Key "3" is the same as on the line above, so "Chicago board option exchange" is the
			// text kept for 3.
			TF_EXCHG_LIST[TF_EXCHG_ID_OPRA+""] = "Chicago board option exchange";		// Chicago board option exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_FREE_IND+""] = "Free Indices";		// Free Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_ASIA_IND+""] = "Asia/Pacific Indices";		// Asia/Pacific Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_MSE+""] = "MSE Midwest (Chicago) Stock Exchange";		// MSE Midwest (Chicago) Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_MSE_N+""] = "MSE (listed on NASDAQ)";		// MSE (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_NYSE+""] = "NYSE new york stock exchange";		// NYSE new york stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_NYSE_N+""] = "NYSE (listed on NASDAQ)";		// NYSE (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_INST+""] = "Island ECN";		// Island ECN
			TF_EXCHG_LIST[TF_EXCHG_ID_INST_N+""] = "Island ECN (listed on NASDAQ)";		// Island ECN (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_PSE+""] = "PSE pacific stock exchange";		// PSE pacific stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_PSE_N+""] = "PSE (listed on NASDAQ)";		// PSE (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_SCAP+""] = "NTDS NASDAQ small cap stock market";		// NTDS NASDAQ small cap stock market
			TF_EXCHG_LIST[TF_EXCHG_ID_ADF+""] = "NASDAQ ADF (Alternative Display Facility)";		// NASDAQ ADF (Alternative Display Facility)
			TF_EXCHG_LIST[TF_EXCHG_ID_NASDAQ+""] = "NTDS NASDAQ stock market";		// NTDS NASDAQ stock market
			TF_EXCHG_LIST[TF_EXCHG_ID_NASDAQ_C+""] = "NASDAQ on CTS/CQS";		// NASDAQ on CTS/CQS
			TF_EXCHG_LIST[TF_EXCHG_ID_CTS_OTC+""] = "CTS OTC equities";		// CTS OTC equities
			TF_EXCHG_LIST[TF_EXCHG_ID_NASD_FUNDS+""] = "NASDAQ funds";		// NASDAQ funds
			TF_EXCHG_LIST[TF_EXCHG_ID_NONOTCBBEQ+""] = "NASDAQ non OTCBB equities";		// NASDAQ non OTCBB equities
			TF_EXCHG_LIST[TF_EXCHG_ID_THIRD+""] = "NTDS NASDAQ listed third market";		// NTDS NASDAQ listed third market
			TF_EXCHG_LIST[TF_EXCHG_ID_PHL+""] = "PHX philadelphia stock exchange";		// PHX philadelphia stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_PHL_N+""] = "PHX (listed on NASDAQ)";		// PHX (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_OTCBB+""] = "OTCBB over the counter bulletin board equities";		// OTCBB over the counter bulletin board equities
			TF_EXCHG_LIST[TF_EXCHG_ID_CSE+""] = "CSE cincinnati stock exchange";		// CSE cincinnati stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CSE_N+""] = "CSE (listed on NASDAQ)";		// CSE (listed on NASDAQ)
			TF_EXCHG_LIST[TF_EXCHG_ID_US_COMP+""] = "US composite";		// US composite
			TF_EXCHG_LIST[TF_EXCHG_ID_NASDAQ_IND+""] = "NASDAQ Indices";		// NASDAQ Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_DJ_IND+""] = "Dow Jones Indices ";		// Dow Jones Indices 
			TF_EXCHG_LIST[TF_EXCHG_ID_SP_IND+""] = "S&amp;amp;P Indices";		// S&amp;amp;P Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_NASDAQ_L2+""] = "NASDAQ L2 (NQDS)";		// NASDAQ L2 (NQDS)
			TF_EXCHG_LIST[TF_EXCHG_ID_NYSE_L2+""] = "NYSE L2 (OpenBook)";		// NYSE L2 (OpenBook)
			TF_EXCHG_LIST[TF_EXCHG_ID_CME_L2+""] = "CME L2";		// CME L2
			TF_EXCHG_LIST[TF_EXCHG_ID_CBOT_L2+""] = "CBOT L2";		// CBOT L2
			TF_EXCHG_LIST[TF_EXCHG_ID_MADRID_L2+""] = "Madrid L2+ (depth 20)";		// Madrid L2+ (depth 20)
			TF_EXCHG_LIST[TF_EXCHG_ID_MEFF_L2+""] = "MEFF L2";		// MEFF L2
			TF_EXCHG_LIST[TF_EXCHG_ID_LME_L2+""] = "LME L2";		// LME L2
			TF_EXCHG_LIST[TF_EXCHG_ID_ICE_L2+""] = "ICE L2 (ex-IPE)";		// ICE L2 (ex-IPE)
			TF_EXCHG_LIST[TF_EXCHG_ID_OSAKA+""] = "Osaka Stock Exchange";		// Osaka Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_TOKYO+""] = "Tokyo Stock Exchange";		// Tokyo Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_HONG_KONG+""] = "Hong Kong Stock Exchange";		// Hong Kong Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_KUALA_LUM+""] = "Kuala Lumpur Stock Exchange";		// Kuala Lumpur Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_SHANGHAI+""] = "Shanghai Stock Exchange";		// Shanghai Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_SHENZEN+""] = "Shenzen Stock Exchange";		// Shenzen Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_NSE+""] = "National Stock Exchange (India)";		// National Stock Exchange (India)
			TF_EXCHG_LIST[TF_EXCHG_ID_MUMBAI+""] = "Mumbai Stock Exchange (Bombay)";		// Mumbai Stock Exchange (Bombay)
			TF_EXCHG_LIST[TF_EXCHG_ID_JAKARTA+""] = "Jakarta Stock Exchange";		// Jakarta Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_KOREA+""] = "Korean Stock Exchange";		// Korean Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_PHILIPPINE+""] = "Philippine Stock Exchange";		// Philippine Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_SSE+""] = "Singapore Stock Exchange";		// Singapore Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_TAIWAN+""] = "Taiwan Stock Exchange";		// Taiwan Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_THAILAND+""] = "Thailand Stock Exchange";		// Thailand Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_SYDNEY+""] = "Australia";		// Australia
			TF_EXCHG_LIST[TF_EXCHG_ID_NEW_ZEALAND+""] = "New Zealand Stock Exchange";		// New Zealand Stock Exchange
			// SEAQ_NAT and LSE are both 151, and SEAQ_INT and LSE_INTL are both 152. The second
			// line of each pair decides the stored name.
			TF_EXCHG_LIST[TF_EXCHG_ID_SEAQ_NAT+""] = "LSE SEAQ national";		// LSE SEAQ national
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE+""] = "LSE national";		// LSE national
			TF_EXCHG_LIST[TF_EXCHG_ID_SEAQ_INT+""] = "LSE SEAQ international";		// LSE SEAQ international
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_INTL+""] = "LSE international";		// LSE international
			// Code 115 is written here and again by ENXT_EQU_MD further down. The Euronext text is
			// the one kept.
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_CWTS+""] = "LSE Covered Warrants";		// LSE Covered Warrants
			TF_EXCHG_LIST[TF_EXCHG_ID_BIFFEX_ROUTES+""] = "BIFFEX specific routes";		// BIFFEX specific routes
			// BIFFEX and LCE are both 154, so the LCE line below replaces this text.
			TF_EXCHG_LIST[TF_EXCHG_ID_BIFFEX+""] = "BIFFEX headline service";		// BIFFEX headline service
			TF_EXCHG_LIST[TF_EXCHG_ID_LCE+""] = "London commodities exchange (old feed n.u. since 07/03)";		// London commodities exchange (old feed n.u. since 07/03)
			TF_EXCHG_LIST[TF_EXCHG_ID_LME+""] = "London metal exchange (old feed n.u. since 07/03)";		// London metal exchange (old feed n.u. since 07/03)
			TF_EXCHG_LIST[TF_EXCHG_ID_LME_NEW+""] = "London metal exchange (new feed)";		// London metal exchange (new feed)
			TF_EXCHG_LIST[TF_EXCHG_ID_IPE+""] = "IPE international petroleum exchange London";		// IPE international petroleum exchange London
			// LIFFE and LIFFE_EQU are both 159, and the LIFFE_EQU text further down is kept.
			TF_EXCHG_LIST[TF_EXCHG_ID_LIFFE+""] = "LIFFE";		// LIFFE
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_LVL2N+""] = "LSE Level 2 national";		// LSE Level 2 national
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_LVL2I+""] = "LSE Level 2 international";		// LSE Level 2 international
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_LVL1PN+""] = "LSE Level 1plus national";		// LSE Level 1plus national
			TF_EXCHG_LIST[TF_EXCHG_ID_LSE_LVL1PI+""] = "LSE Level 1plus international";		// LSE Level 1plus international
			TF_EXCHG_LIST[TF_EXCHG_ID_SBF+""] = "SBF - Paris Stock Exchange";		// SBF - Paris Stock Exchange
			// MONEP and PARIS_EQU are both 161. In the same way, MATIF and PARIS_CMD share 168,
			// and ADEX... no further pair applies here; the Paris lines further down are the ones
			// kept.
			TF_EXCHG_LIST[TF_EXCHG_ID_MONEP+""] = "MONEP - Paris options";		// MONEP - Paris options
			TF_EXCHG_LIST[TF_EXCHG_ID_SBFMD+""] = "SBF - market depth";		// SBF - market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_MATIF+""] = "MATIF";		// MATIF
			TF_EXCHG_LIST[TF_EXCHG_ID_EURONEXT_LVL2+""] = "Euronext Level 2";		// Euronext Level 2
			TF_EXCHG_LIST[TF_EXCHG_ID_STOCKH+""] = "Stockholm";		// Stockholm
			TF_EXCHG_LIST[TF_EXCHG_ID_STOCKH2+""] = "Stockholm II (indices)";		// Stockholm II (indices)
			TF_EXCHG_LIST[TF_EXCHG_ID_COPENH+""] = "Copenhagen";		// Copenhagen
			TF_EXCHG_LIST[TF_EXCHG_ID_COPENH2+""] = "Copenhagen II (indices)";		// Copenhagen II (indices)
			TF_EXCHG_LIST[TF_EXCHG_ID_OSLO+""] = "Oslo";		// Oslo
			TF_EXCHG_LIST[TF_EXCHG_ID_OSLO2+""] = "Oslo II (indices)";		// Oslo II (indices)
			TF_EXCHG_LIST[TF_EXCHG_ID_OSLO_DER+""] = "Oslo derivatives";		// Oslo derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_HELSIN+""] = "Helsinki";		// Helsinki
			TF_EXCHG_LIST[TF_EXCHG_ID_HELSIN2+""] = "Helsinki II (indices)";		// Helsinki II (indices)
			TF_EXCHG_LIST[TF_EXCHG_ID_SMF_SOFFEX+""] = "Eurex Swiss (SMF: soffex)";		// Eurex Swiss (SMF: soffex)
			// SMF_EBS is written twice in a row, so "SWX replaced EBS" is what key "182" returns.
			TF_EXCHG_LIST[TF_EXCHG_ID_SMF_EBS+""] = "SMF: EBS (electronic boerse suisse)";		// SMF: EBS (electronic boerse suisse)
			TF_EXCHG_LIST[TF_EXCHG_ID_SMF_EBS+""] = "SWX replaced EBS";		// SWX replaced EBS
			TF_EXCHG_LIST[TF_EXCHG_ID_SWXMD+""] = "SWX reserved for market depth";		// SWX reserved for market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_VIRTX+""] = "VIRT-X (european blue chips)";		// VIRT-X (european blue chips)
			TF_EXCHG_LIST[TF_EXCHG_ID_VIRTXMD+""] = "VIRT-X reserved for market depth";		// VIRT-X reserved for market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_DUB+""] = "Dublin Irish stock exchange";		// Dublin Irish stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_DUBMD+""] = "Dublin reserved for market depth";		// Dublin reserved for market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_DUBRES+""] = "Dublin reserved for future use";		// Dublin reserved for future use
			TF_EXCHG_LIST[TF_EXCHG_ID_MEFF+""] = "MEFF Madrid Equities Derivatives";		// MEFF Madrid Equities Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_MEFF2+""] = "MEFF Madrid Fixed Income Derivatives";		// MEFF Madrid Fixed Income Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_LISBON+""] = "Euronext Lisbon (former BVLP - Bolsa de Valores de Lisboa e Porto";		// Euronext Lisbon (former BVLP - Bolsa de Valores de Lisboa e Porto
			TF_EXCHG_LIST[TF_EXCHG_ID_LISBON_DER+""] = "Euronext Lisbon Derivatives (reserved)";		// Euronext Lisbon Derivatives (reserved)
			TF_EXCHG_LIST[TF_EXCHG_ID_FFM+""] = "Frankfurter Bцrse (TPF general)";		// Frankfurter Bцrse (TPF general)
			TF_EXCHG_LIST[TF_EXCHG_ID_DTB+""] = "EUREX (was DTB Deutsch Termin Burse)";		// EUREX (was DTB Deutsch Termin Burse)
			TF_EXCHG_LIST[TF_EXCHG_ID_AEX+""] = "AEX stocks";		// AEX stocks
			// EOE and ADAM_EQU share 203, EOE_ and ADAM_CMD share 205, and BEL2 and BEL_DER share
			// 209. The Euronext lines further down decide these entries.
			TF_EXCHG_LIST[TF_EXCHG_ID_EOE+""] = "AEX options";		// AEX options
			TF_EXCHG_LIST[TF_EXCHG_ID_AEXMD+""] = "AEX market depth";		// AEX market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_EOE_+""] = "AEX options";		// AEX options
			TF_EXCHG_LIST[TF_EXCHG_ID_ADEX+""] = "ADEX athens derivative exchange";		// ADEX athens derivative exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_BEL1+""] = "Euronext Brussels Belgium";		// Euronext Brussels Belgium
			TF_EXCHG_LIST[TF_EXCHG_ID_BEL2+""] = "Euronext Brussels Derivatives";		// Euronext Brussels Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_BELMD+""] = "Euronext Brussels Derivatives Market Depht";		// Euronext Brussels Derivatives Market Depht
			TF_EXCHG_LIST[TF_EXCHG_ID_ATHENS+""] = "Athens stock exchange";		// Athens stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_ATHENSMD+""] = "ASE reserved for market depth";		// ASE reserved for market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_XETRA+""] = "XETRA Frankfurt";		// XETRA Frankfurt
			TF_EXCHG_LIST[TF_EXCHG_ID_MUNICH+""] = "Munchen";		// Munchen
			TF_EXCHG_LIST[TF_EXCHG_ID_STUTT+""] = "Stuttgart";		// Stuttgart
			TF_EXCHG_LIST[TF_EXCHG_ID_BERLIN+""] = "Berlin";		// Berlin
			TF_EXCHG_LIST[TF_EXCHG_ID_BREMEN+""] = "Bremen";		// Bremen
			TF_EXCHG_LIST[TF_EXCHG_ID_DDORF+""] = "Dusseldorf";		// Dusseldorf
			TF_EXCHG_LIST[TF_EXCHG_ID_HAMBG+""] = "Hamburg";		// Hamburg
			TF_EXCHG_LIST[TF_EXCHG_ID_HANOVER+""] = "Hanover";		// Hanover
			// STOXX and NM are both 221, so "Neuer Markt" is kept.
			TF_EXCHG_LIST[TF_EXCHG_ID_STOXX+""] = "STOXX symbols";		// STOXX symbols
			TF_EXCHG_LIST[TF_EXCHG_ID_NM+""] = "Neuer Markt";		// Neuer Markt
			TF_EXCHG_LIST[TF_EXCHG_ID_CEDMD+""] = "CED Borsa market depth";		// CED Borsa market depth
			TF_EXCHG_LIST[TF_EXCHG_ID_MOSCOW+""] = "Moscow Stock Exchange";		// Moscow Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_MOSCOW_FUT+""] = "Moscow Future Exchange";		// Moscow Future Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_LUX+""] = "Luxembourg Stock Exchange";		// Luxembourg Stock Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_SGX+""] = "Singapore derivatives";		// Singapore derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_SGX_MD+""] = "Singapore derivatives MD";		// Singapore derivatives MD
			TF_EXCHG_LIST[TF_EXCHG_ID_SFE+""] = "Sydney Future Exchange";		// Sydney Future Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_NZD+""] = "New Zealand Derivatives";		// New Zealand Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_CYPSE+""] = "Cyprus stock exchange";		// Cyprus stock exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_FOREX+""] = "FOREX cross rates data";		// FOREX cross rates data
			TF_EXCHG_LIST[TF_EXCHG_ID_METALS+""] = "FOREX prec. metals data";		// FOREX prec. metals data
			TF_EXCHG_LIST[TF_EXCHG_ID_MON_MKT+""] = "FOREX monery market data";		// FOREX monery market data
			TF_EXCHG_LIST[TF_EXCHG_ID_TUTO+""] = "FOREX data from Tullet &amp; Tokyo";		// FOREX data from Tullet &amp; Tokyo
			TF_EXCHG_LIST[TF_EXCHG_ID_HBI+""] = "FOREX data from HBI (Garban)";		// FOREX data from HBI (Garban)
			TF_EXCHG_LIST[TF_EXCHG_ID_LITE+""] = "PrinoBexX Lite";		// PrinoBexX Lite
			TF_EXCHG_LIST[TF_EXCHG_ID_CMC+""] = "CMC London";		// CMC London
			TF_EXCHG_LIST[TF_EXCHG_ID_ENXT_EQU_MD+""] = "Euronext Equities MD";		// Euronext Equities MD
			TF_EXCHG_LIST[TF_EXCHG_ID_ENXT_EDER_MD+""] = "Euronext Equ.+Index Derivatives MD";		// Euronext Equ.+Index Derivatives MD
			TF_EXCHG_LIST[TF_EXCHG_ID_ENXT_FDER_MD+""] = "Euronext Financial Derivatives MD";		// Euronext Financial Derivatives MD
			TF_EXCHG_LIST[TF_EXCHG_ID_ENXT_CMD_MD+""] = "Euronext Commodities MD";		// Euronext Commodities MD 
			TF_EXCHG_LIST[TF_EXCHG_ID_LIFFE_FIN+""] = "Euronext LIFFE Financial Derivatives";		// Euronext LIFFE Financial Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_LIFFE_CMD+""] = "Euronext LIFFE Commodities (Wheat...)";		// Euronext LIFFE Commodities (Wheat...)
			TF_EXCHG_LIST[TF_EXCHG_ID_LIFFE_EQU+""] = "Euronext LIFFE Equ.+Index Derivatives";		// Euronext LIFFE Equ.+Index Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_PARIS_EQU+""] = "Euronext Paris Equ.+Index Derivatives";		// Euronext Paris Equ.+Index Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_PARIS_IND+""] = "Euronext Paris Indices";		// Euronext Paris Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_PARIS_FIN+""] = "Euronext Paris Financial Derivatives";		// Euronext Paris Financial Derivatives
			TF_EXCHG_LIST[TF_EXCHG_ID_PARIS_CMD+""] = "Euronext Paris Commodities";		// Euronext Paris Commodities
			TF_EXCHG_LIST[TF_EXCHG_ID_LISBON_IND+""] = "Euronext Lisbon Indices";		// Euronext Lisbon Indices
			TF_EXCHG_LIST[TF_EXCHG_ID_ADAM_EQU+""] = "Euronext Amsterdam Equ.+Index Derivatives";		// Euronext Amsterdam Equ.+Index Derivatives;
			TF_EXCHG_LIST[TF_EXCHG_ID_ADAM_CMD+""] = "Euronext Amsterdam Commodities";		// Euronext Amsterdam Commodities;
			TF_EXCHG_LIST[TF_EXCHG_ID_ADAM_FIN+""] = "Euronext Amsterdam Financial Derivatives";		// Euronext Amsterdam Financial Derivatives;
			TF_EXCHG_LIST[TF_EXCHG_ID_ADAM_IND+""] = "Euronext Amsterdam Indices";		// Euronext Amsterdam Indices;
			TF_EXCHG_LIST[TF_EXCHG_ID_BEL_IND+""] = "Euronext Brussels Indices";		// Euronext Brussels Indices;;
			TF_EXCHG_LIST[TF_EXCHG_ID_BEL_DER+""] = "Euronext Brussels Derivatives";		// Euronext Brussels Derivatives;
			TF_EXCHG_LIST[TF_EXCHG_ID_KCBT+""] = "Kansas city board of trade (old)";		// Kansas city board of trade (old)
			TF_EXCHG_LIST[TF_EXCHG_ID_KCBT_NEW+""] = "KCBT new (01.12.2005)";		// KCBT new (01.12.2005)
			TF_EXCHG_LIST[TF_EXCHG_ID_MACE+""] = "Mid Mmerican Commodity Exchange (now in CBOT)";		// Mid Mmerican Commodity Exchange (now in CBOT)
			TF_EXCHG_LIST[TF_EXCHG_ID_CBOT+""] = "CBOT";		// CBOT
			TF_EXCHG_LIST[TF_EXCHG_ID_CFFE+""] = "Cantor Financial Futures Exchange";		// Cantor Financial Futures Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_COMEX+""] = "NY Commodity Exchange";		// NY Commodity Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_NYMEX+""] = "NY Mercantile Exchange";		// NY Mercantile Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_CSCE+""] = "Coffe Sugar and Cocoa Exchange";		// Coffe Sugar and Cocoa Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CME+""] = "CME Chicago Mercantile Exchange";		// CME Chicago Mercantile Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CME1+""] = "Additional CME market";		// Additional CME market
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_NYFE+""] = "NY Futures Exchange";		// NY Futures Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_NYCE+""] = "NY Cotton Exchange";		// NY Cotton Exchange
			TF_EXCHG_LIST[TF_EXCHG_ID_CEC_FINEX+""] = "NY Cotton Financial Associates";		// NY Cotton Financial Associates
			
			// News channels have their own table because their codes overlap exchange codes. For
			// example, 100 is both TF_EXCHG_ID_NEWS_VWDS and TF_EXCHG_ID_DUBMD, and 122 is both
			// NEWS_RNS and MADRID_L2. A separate table keeps both names readable.
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_EAG+""] = "EAG internal news";		// EAG internal news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_MNS+""] = "Market news";		// Market news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX+""] = "AFX news";		// AFX news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_FWN+""] = "future world news";		// future world news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_PRN+""] = "PR news stories (15 min delay)";		// PR news stories (15 min delay)
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_PRHDR+""] = "PR news realtime headers";		// PR news realtime headers
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_ADN+""] = "German ADN news";		// German ADN news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_ADN1+""] = "Local German ADN news";		// Local German ADN news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_RMS+""] = "Greek news";		// Greek news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AEX+""] = "AEX feed news";		// AEX feed news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_VWDS+""] = "VWD special news";		// VWD special news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_VWDI+""] = "VWD international news";		// VWD international news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_VWDD+""] = "VWD deutschland news";		// VWD deutschland news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_HMERISIA+""] = "Hmerisia news";		// Hmerisia news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_VWD_NM+""] = "VWD Neuer Markt news";		// VWD Neuer Markt news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_VWD_IPO+""] = "VWD IPO news";		// VWD IPO news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_UK+""] = "AFX UK news";		// AFX UK news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_ASIA+""] = "AFX Asia news";		// AFX Asia news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_NL+""] = "AFX Dutch news";		// AFX Dutch news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_DE+""] = "AFX Deutschland news";		// AFX Deutschland news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_IT+""] = "AFX Italy news";		// AFX Italy news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_AFX_CH+""] = "AFX Swiss news";		// AFX Swiss news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_SWX+""] = "SWX feed news";		// SWX feed news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_SBF+""] = "SBF feed news";		// SBF feed news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_RNS+""] = "RNS news";		// RNS news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_RBC+""] = "RBC news";		// RBC news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_DJ+""] = "DJ news";		// DJ news
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH106+""] = "Channel 106";		// Channel 106
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH116+""] = "Channel 116";		// Channel 116
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH131+""] = "Channel 131";		// Channel 131
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH132+""] = "Channel 132";		// Channel 132
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH134+""] = "Channel 134";		// Channel 134
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH138+""] = "Channel 138";		// Channel 138
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH140+""] = "Channel 140";		// Channel 140
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH146+""] = "Channel 146";		// Channel 146
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH148+""] = "Channel 148";		// Channel 148
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH150+""] = "Channel 150";		// Channel 150
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH151+""] = "Channel 151";		// Channel 151
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH152+""] = "Channel 152";		// Channel 152
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH153+""] = "Channel 153";		// Channel 153
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH154+""] = "Channel 154";		// Channel 154
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH155+""] = "Channel 155";		// Channel 155
			TF_EXCHG_NAME_NEWS[TF_EXCHG_ID_NEWS_CH158+""] = "Channel 158";		// Channel 158
		}


		/// <summary>
		/// Action codes for the TF_FIELD_STATIC_AMD field. They are sequential values, not bit
		/// flags.
		/// </summary>
		public const int TF_FIELD_AMD_DELETE = 1;
		public const int TF_FIELD_AMD_MODIFY = 2;
		public const int TF_FIELD_AMD_ADD = 3;
		public const int TF_FIELD_AMD_UNCHG = 4;

		// Bitmask for field FIELD_TRADE_COND

		public const int TF_FIELD_TRADE_COND_LAST = 1;
		public const int TF_FIELD_TRADE_COND_HIGHLOW = 2;
		public const int TF_FIELD_TRADE_COND_CMP = 4;
		public const int TF_FIELD_TRADE_COND_OPEN = 8;
		public const int TF_FIELD_TRADE_COND_DEFAULT = 7;

		// Bitmask for flag option when sending a RealTimeQuote
		public const uint TF_CAPI_ACTIVATE_REALTIME = 0x0001;
		public const uint TF_CAPI_REQUEST_REALTIME = 0x0002;
		public const uint TF_CAPI_REQUEST_FUNDAMENTAL = 0x0004;
		public const uint TF_CAPI_DEACTIVATE_REALTIME = 0x0008;
		public const uint TF_CAPI_REQUEST_RECAP = 0x0010;
		public const uint TF_CAPI_SEND_CUM_VOLUME = 0x010000;
		public const uint TF_CAPI_SEND_TRADE_COUNT = 0x020000;
		public const uint TF_CAPI_SEND_HIGH_LOW = 0x040000;
		public const uint TF_CAPI_SEND_OPEN_CLOSE = 0x080000;
		public const uint TF_CAPI_SEND_QUOTE_FIELDS = 0x100000;
		/// <summary>
		/// This constant is int while the others are uint. ORing an int with a uint in C# gives a
		/// long, so a combined value needs a cast back to uint.
		/// </summary>
		public const int TF_CAPI_SEND_ALL = 0x800000;
	}
}
