/*
 * Base type for messages, holding an integer code for the message kind plus a vendor name, and
 * defining the known code values as constants. Each subclass fixes its code by assigning Code in
 * its constructor. It copies its data into another existing instance through an override of
 * CopyMessageTo. The MSG_ constants equal CODE_ constants, so either name matches the same
 * message.
 */
using System;

namespace com.bravoro.zendetro.message
{
	[Serializable]
	public class Message
	{
		#region TCP MESSAGE CODE CONSTANTS
		//Messages on standard channel
		public const int CODE_BROKERDIALOG     =  500;
		public const int CODE_PRICEREQUEST     =    4;
		public const int CODE_PROPOSEPRICE     =    5;
		public const int CODE_LOCKDIALOG       =    6;
		public const int CODE_NEWDIALOGCREATED =    7;
		public const int CODE_HOLDINSTRUMENT   =    8;
		public const int CODE_RESUMEINSTRUMENT =    9;
		public const int CODE_PING_FX          =   10;
		/// <summary>
		/// CODE_ALERT and CODE_NEW_ALERT further down share the value 11, so a check on the code
		/// alone can't tell them apart.
		/// </summary>
		public const int CODE_ALERT            =   11;
		public const int CODE_MARGIN           =   12;
		public const int CODE_MARGINCALL       =   13;
		public const int CODE_CLOSEDIALOG      =   16;
		public const int CODE_CLOSEPOSITION    =   18;
		public const int CODE_CONFIRM_ORDER_CREATE = 19;
		public const int CODE_LOCKUSER         =   21;
		public const int CODE_LOCKINSTRUMENT   =   22;
		public const int CODE_REFUSE_ORDER_CREATE = 23;
		public const int CODE_REFUSE_ORDER_EXECUTE = 24;
		public const int CODE_POSTPONE_ORDER_EXECUTE = 25;
		public const int CODE_BALANCE          =   28;
		public const int CODE_CREATE_ALERT     =   29;
		public const int CODE_MUTUAL_CLOSE     =   30;
		public const int CODE_CONNECTION_ID    =   33;
		public const int CODE_CONFIRM_CANCEL_ORDER =32;
		public const int CODE_REFUSE_CANCEL_ORDER = 35;
		public const int CODE_ORDER_EXECUTE_REQUEST = 36;
		public const int CODE_CONFIRM_ORDER_EXECUTED = 37;

		//Messages on admin channel
		public const int CODE_ADD_POSITIONBALANCE = 305;
		public const int CODE_REMOVE_POSITIONBALANCE = 306;
		public const int CODE_ADD_CURRENCYEXPOSITION = 307;
		public const int CODE_REMOVE_CURRENCYEXPOSITION = 308;
		public const int CODE_SUBSCRIBED_INSTRUMENTS = 309;
		public const int CODE_STORED_POSITIONS = 310;
		public const int CODE_XML_EXECUTE = 311;
		public const int CODE_XML_CREATE = 312;
		/// <summary>
		/// CODE_ROUTE (105) and CODE_ORDER_HISTORY (106) are listed with the admin-channel codes,
		/// although their values lie beside the 10x quote codes.
		/// </summary>
		public const int CODE_ROUTE = 105;
		public const int CODE_XML_REPORT = 313;
		public const int CODE_XML_PROPERTY = 314;
		public const int CODE_ORDER_HISTORY = 106;

		public const int CODE_QUOTE            =    1;
		public const int CODE_QUOTE2           =  102;
		public const int CODE_QUOTE3           =  103;
		public const int CODE_QUOTE4           =  104;
		public const int CODE_QUOTE_TIMEZONE   =  107;
		public const int CODE_QUOTE_PROPERTY   =  108;

		public const int CODE_INSTRUMENT       =    2;
		public const int CODE_INSTRUMENT_TYPE  =   31;
		public const int CODE_XML              =    3;
		public const int CODE_NEW_ALERT        =   11;
		public const int CODE_USERSTATUS       =   14;
		public const int CODE_ACCOUNTSTATUS    =   44;
		public const int CODE_USER_GROUP       =   41;
		public const int CODE_SESSIONEND       =   15;
		public const int CODE_OPENPOSITION     =   17;
		public const int CODE_CANCEL_ORDER     =   26;
		public const int CODE_OPENORDER        =   27;
		public const int CODE_REMOVE_ORDER     =   34;
		public const int CODE_XML_MESSAGE	   =	301;
		public const int CODE_XML_NEWS 		   =	302;
		public const int CODE_XML_CHAT_USER	   =	303;
		public const int CODE_XML_CHAT_MESSAGE =	304;
		public const int CODE_ORDER_EXECUTE    =   20;
		public const int CODE_ADD_NEW_ALERT = 400;
		public const int CODE_REMOVE_NEW_ALERT = 401;
		public const int CODE_CLEAR_NEW_ALERT = 402;
		public const int CODE_UPDATE_NEW_ALERT = 403;
		public const int CODE_TRIGGER_NEW_ALLERT = 404;
		/// <summary>
		/// 255 is the code PingMessage assigns in its constructor.
		/// </summary>
		public const int CODE_PING			   =   255;

		public const int CODE_RULE = 501;
		public const int CODE_MESSAGE_BOX = 502;

		/// <summary>
		/// The names the data cache dispatches on, each the code its message class sets.
		/// </summary>
		public const int MSG_ORDER_ROUTE          = CODE_ROUTE;
		public const int MSG_INSTRUMENT           = CODE_INSTRUMENT;
		public const int MSG_INSTR_TYPE           = CODE_INSTRUMENT_TYPE;
		public const int MSG_USR_GROUP            = CODE_USER_GROUP;
		public const int MSG_ACCOUNT_VIEW         = CODE_ACCOUNTSTATUS;
		public const int MSG_ACCOUNT_BALANCE      = CODE_BALANCE;
		public const int MSG_DIALOG_LOCK          = CODE_LOCKUSER;
		public const int MSG_REMOVE               = CODE_REMOVE_ORDER;
		/// <summary>
		/// MSG_PRICE_REQ equals 4, the code PriceRequestMessage assigns.
		/// </summary>
		public const int MSG_PRICE_REQ            = CODE_PRICEREQUEST;
		public const int MSG_CREATE               = CODE_XML_CREATE;
		/// <summary>
		/// MSG_ORDER_EXECUTE (36), MSG_EXECUTE (20) and MSG_EXECUTE_REQ (311) are three different
		/// values, so these names are not interchangeable.
		/// </summary>
		public const int MSG_ORDER_EXECUTE        = CODE_ORDER_EXECUTE_REQUEST;
		public const int MSG_DIALOG_CREATED       = CODE_NEWDIALOGCREATED;
		public const int MSG_DIALOG_CLOSED        = CODE_CLOSEDIALOG;
		public const int MSG_EXECUTE_REQ          = CODE_XML_EXECUTE;
		public const int MSG_DIALOG_LOCKED        = CODE_LOCKDIALOG;
		public const int MSG_OPEN_ORDER           = CODE_OPENORDER;
		public const int MSG_ORDER_CANCEL_REFUSED = CODE_REFUSE_CANCEL_ORDER;
		public const int MSG_CREATE_REF           = CODE_REFUSE_ORDER_CREATE;
		public const int MSG_ORDER_EXECUTE_REF    = CODE_REFUSE_ORDER_EXECUTE;
		public const int MSG_POSITION             = CODE_OPENPOSITION;
		public const int MSG_EXECUTE              = CODE_ORDER_EXECUTE;
		/// <summary>
		/// MSG_REMOVE_POS maps to CODE_CANCEL_ORDER (26), while MSG_REMOVE above maps to
		/// CODE_REMOVE_ORDER (34).
		/// </summary>
		public const int MSG_REMOVE_POS           = CODE_CANCEL_ORDER;
		public const int MSG_POS_CLOSE            = CODE_CLOSEPOSITION;
		public const int MSG_INSTR_LOCK           = CODE_LOCKINSTRUMENT;
		public const int MSG_INSTR_HOLD           = CODE_HOLDINSTRUMENT;
		public const int MSG_ORDER_HISTORY        = CODE_ORDER_HISTORY;
		/// <summary>
		/// MSG_ALERT resolves to 502 (CODE_MESSAGE_BOX), not to CODE_ALERT's 11.
		/// </summary>
		public const int MSG_ALERT                = CODE_MESSAGE_BOX;
		#endregion

		/// <summary>
		/// Defaults to 0, a value no constant here uses. A Message that no subclass constructor or
		/// explicit assignment has coded therefore carries 0.
		/// </summary>
		private int _Code;
		private string _VendorName = "";

		/// <summary>
		/// Get, set message code
		/// </summary>
		public virtual int Code
		{
			get {return (_Code);}
			set {_Code = value;}
		}

		/// <summary>
		/// Получить, установить код фирмы 
		/// </summary>
		public string VendorName
		{
			get {return (this._VendorName);}
			set {this._VendorName = value;}
		}

		/// <summary>
		/// Copy this message data to target
		/// </summary>
		/// <param name="msg"></param>
		public virtual void CopyMessageTo(Message msg)
		{
			msg._Code = _Code;
		}
	}

}
