/*
 * Models messages for a text protocol. MIROLIAMessage holds a one-character code plus a table of
 * tag/value pairs. A message is built either from alternating key/value arguments or by parsing a
 * buffer that starts with a code and '|'. ToString writes it back out through GetHeader and the
 * shared Delimiter. MiroliaOrderStream only forwards its name and mode to its base processor.
 * Parsing and printing both read the static Delimiter, so it must hold the same value on both
 * sides before messages are exchanged.
 */
using System;
using System.Text;
using System.Collections;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using DalriRia.Authentication;
using VeldeVo.PT2;


namespace DalriRia
{
	public class MiroliaOrderStream : GARRIVIKMsgProcessor
	{
        /// <summary>
        /// Passes name and mode straight to the base processor and adds no state of its own.
        /// </summary>
        public MiroliaOrderStream( string name, int mode)
            : base( name, mode)
        {
        }
	}


	public class MIROLIAMessage
	{
		/// <summary>
		/// Codes are grouped by use, and several groups reuse a character: 'M' is QUOTEERROR,
		/// PERMS_MAXCTRLS and ACTIVITY_MARKER. A code's meaning therefore depends on the context in
		/// which it is read.
		/// </summary>
		public const char LOGINMSG				= 'L';
		public const char LOGINACK				= 'G';
		public const char LOGINDENY				= 'D';

		public const char ORDERPLACE			= 'O';
		public const char CANCELPLACE			= 'C';
		public const char REPLACEPLACE			= 'T';
		
		public const char ORDERREJ				= 'R';
		public const char ORDERACK				= 'A';
		public const char ORDERCXL				= 'X';
		public const char ORDEREXC				= 'E';
		public const char CANCELREJ				= 'J';
		public const char REPLACEREJ  			= 'V';
		public const char REPLACEACK			= 'W';

		public const char BAL_INFORMATION		= 'B';
		public const char POS_INFORMATION		= 'F';

		public const char QUOTESUBSCRIPTION		= 'S';
		public const char QUOTEUNSUBSCRIBE		= 'U';

		public const char QUOTEERROR			= 'M';

		public const char QUOTELEVEL1RESP		= '1';
		public const char QUOTELEVEL2RESP		= '2';
		public const char QUOTETSRESP			= '3';
		public const char QUOTENYOBRESP			= '6';
		
		public const char QUOTEREQACCEPT		= 'P';
		public const char QUOTE_FUNDAM_REQ		= 'H';
		public const char QUOTE_FUNDAM_RESP		= 'N';

		public const char MIROLIA_INFO_MSG			= 'I';

		public const char INTERNAL_MSG			= '0';
		public const char PING_MSG				= '9';

		public const char QUOTEOPTIONSRESP		= '4';

        //permissions requests and messages
		public const char PERMS_MAXCTRLS		= 'M';
		public const char PERMS_HOTKEY_INFO		= 'K';
		public const char PERMS_SET_CONFIG		= 'Q';
        public const char COLLATERAL_REQ		= 'H';
		public const char PERMS_SYMBOL_DATA		= 'S';
		public const char PERMS_ROUTE_PERMS		= 'R';
		public const char RISK_SUBSCRIBE		= 'Z';

		public const char LOGGEDOFF				= '5';
		public const char PENDINGACCEPT			= 'Z';
		public const char API_BAL_UPDATE		= 'U';
		public const char ACTIVITY_MARKER		= 'M';
		public const char ADMINMESSAGE			= 'K';
		public const char ORDERSUSPEND			= 'S';
		public const char ORDERRESUME			= 'U';
		public const char SECURITY_STATUS		= '3';
		public const char NEWS_MSG				= 'N';

		public const char NEWQUOTE				= 'A';
		public const char MODIFYQUOTE			= 'W';
		public const char DELETEQUOTE			= 'X';



		public const string EXCHANGE_NATL_MKT	= "NNM";
		public const string EXCHANGE_SMALLCAP	= "SCM";
		public const string EXCHANGE_NYSE		= "NYSE";
		public const string EXCHANGE_AMEX		= "AMEX";
		public const string EXCHANGE_OTCBB		= "OTCBB";
		public const string EXCHANGE_CME		= "CME";
		public const string EXCHANGE_CBOT		= "CBT";
		public const string EXCHANGE_OPRA		= "OPRA";
		public const string EXCHANGE_CANADIAN	= "CDN";
		public const string EXCHANGE_FX			= "FX";


		/// <summary>
		/// Static, so one value is shared by every message; changing it changes how all later
		/// messages are parsed and printed.
		/// </summary>
		private static char s_Delimiter = ';';
		private char m_code;
		public static char Delimiter
		{
			set 
			{
				s_Delimiter = value;
			}
			get 
			{
				return s_Delimiter;
			}
		}

		public virtual char Code
		{
			get{return m_code;}
			set{m_code = value;}
		}


		//Hashtable to store tags and values.

		private Hashtable htMessageData = new Hashtable();

		public Hashtable PropertyTable
		{
			get { return htMessageData; }
		}

		/// <summary>
		/// This property accessess tag and value wihin a message on the basis of a tag key for a message item
		/// </summary>
		public object this[string name]
		{
			get
			{
				return htMessageData[ name];
			}
			set
			{
				htMessageData[name] = value;
			}
		}
		public int Count 
		{
			get 
			{
				return htMessageData.Count;
			}
		}
	

		public void Remove(string name)
		{
			htMessageData.Remove( name );
		}

		
		/// <summary>
		/// This function clears all tags and values from a instance of a message.
		/// </summary>
		public void Clear()
		{
			htMessageData.Clear();
		}

		/// <summary>
		/// This property checks whether hashtable is empty or not.
		/// </summary>
		public bool Empty
		{
			get
			{
				return (htMessageData.Count == 0);
			}
		}

		/// <summary>
		/// This function creates a MIROLIA message which consists of tags and values, 
		/// with format related to MIROLIA protocol
		/// </summary>
		/// <param name="msgCode"></param>
		/// <param name="parameters"></param>
		/// <returns>
		/// MIROLIAMessage created.</returns>
		/// 
		
		public static MIROLIAMessage Create( char msgCode, params object[] parameters)
		{
			MIROLIAMessage m = new MIROLIAMessage();
			m.m_code = msgCode;
			// Arguments are read as key, value pairs, so an odd count would leave a key without a
			// value.
			if (parameters.Length% 2 >0)
			{
				throw new Exception("Fix Create Message. Arguments array must be even! ");
			}
			m.htMessageData.Clear();
			int i=0;
			while (i< parameters.Length)
			{
				// The left index is evaluated before the right, so the key is parameters[i] and
				// the value is parameters[i+1]. For example, Create('O', "1", "ABC", "2", 5) gives
				// {1=ABC, 2=5}, and a repeated key keeps the last value.
				m.htMessageData[parameters[i++]] = parameters[i++];
			}
			return m;
		}

		public static MIROLIAMessage Create( StringBuilder strBuilder)
		{
			MIROLIAMessage m = new MIROLIAMessage();
			// Input must start with a code character followed by '|'; anything shorter or
			// different yields null rather than an exception.
			if(strBuilder.Length < 2)
				return null;

			if(strBuilder[1] != '|')
				return null;

			m.m_code = strBuilder[0];
			// StringBuilder.Remove changes the caller's buffer in place, so after this call the
			// caller's buffer no longer holds the header.
			strBuilder = strBuilder.Remove(0,2);
			int i=0;
			// Only Scan moves i, so the loop relies on it advancing past each tag. A null tag is
			// skipped, and a repeated tag number overwrites the earlier value.
			while(i<strBuilder.Length)
			{
				MIROLIATag tag = MIROLIATag.Scan( strBuilder, ref i, Delimiter);
				if( tag != null)
				{
					m.htMessageData[tag.Number] = tag.Value;
				}
			}

			return m;
		}

		public override string ToString()
		{
			string str = GetHeader();
			// Builds code|key=value;key=value, then drops the trailing delimiter and adds a
			// newline. For example, 'O' with {1=ABC} gives "O|1=ABC\n", and an empty table gives
			// "O|\n". Hashtable order is not insertion order, so tags may come out in a different
			// order than they were added.
			foreach(DictionaryEntry de in htMessageData)
			{
				str = str + de.Key +"=" + de.Value + Delimiter;
			}
			if( str.Length > 0 && str[str.Length-1]== Delimiter)
				str = str.Remove(str.Length-1,1);
		
			return str + "\n";
		}

		/// <summary>
		/// Virtual so a subclass can change the prefix ToString writes; the default is the code
		/// then '|', which matches what Create(StringBuilder) expects.
		/// </summary>
		public virtual string GetHeader()
		{
			return Code + "|";
		}
	}
}
