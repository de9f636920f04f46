/*
 * Builds XML response strings from fixed templates, indexed by the integer constants. GetResponse
 * fills the numbered placeholders with its arguments and escapes only those that land inside
 * quoted attribute values. The static constructor fills the template table once, before first use.
 * Item patterns such as news, exchange, security and vendor have no XML declaration. Their output
 * can be passed as an argument to a list template, where it lands in element content unescaped and
 * stays markup.
 */
using System;
namespace com.bravoro.zendetro.xmlmessage
{
	/**<summary>
	 This class contains methods to produce XML to send to client
	 , xml mapping is here.
	</summary>
	*/
	public class XMLResponseFactory
	{
		/// <summary>
		/// Each constant is an index into sm_xmlFormats. The values run from 0 to 23 and must match
		/// the array size of 24 set in the static constructor.
		/// </summary>
		public const int XML_SESSION_STARTED_RESPONSE = 0;
		public const int XML_ERROR_RESPONSE = 1;
		public const int XML_SUBSCRIBED_RESPONSE = 2;
		public const int XML_UNSUBSCRIBED_RESPONSE = 3;
		public const int XML_ACCEPTED_RESPONSE = 4;
		public const int XML_NOTIFY_MESSAGE = 5;
		public const int XML_ORDER_CREATED = 6;
		public const int XML_ORDER_REMOVED = 7;
		public const int XML_ORDER_ALL_REMOVED = 8;
		public const int XML_ORDER_ALL_BY_SYMBOL_REMOVED = 9;
		public const int XML_ORDER_REPLACED = 10;
		public const int XML_POSITION_CLOSED = 11;
		public const int XML_NEWS_PATTERN = 12;
		public const int XML_NEWS_LIST = 13;
		public const int XML_PROPERTY = 14;
		public const int XML_ACCOUNT_LIST = 15;
		public const int XML_EXCHANGES_LIST = 16;
		public const int XML_SECURITY_TYPES_LIST = 17;
		public const int XML_SECURITY_LIST = 18;
		public const int XML_EXCHANGES_ITEM = 19;
		public const int XML_SECURITY_TYPE_ITEM = 20;
		public const int XML_SECURITY_ITEM = 21;
		public const int XML_VENDOR_LIST = 22;
		public const int XML_VENDOR_ITEM = 23;
		/// <summary>
		/// Filled once in the static constructor and only read after that.
		/// </summary>
		private static System.String[] sm_xmlFormats;
		/// <summary>
		/// A responseCode outside 0 to 23 throws IndexOutOfRangeException, and a null argument
		/// throws when ToString is called on it.
		/// </summary>
		public static System.String GetResponse(int responseCode, params System.Object[] args)
		{
			System.String format = sm_xmlFormats[responseCode];
			System.Text.StringBuilder res = new System.Text.StringBuilder(format.Length);
			bool inTag = false;
			bool inValue = false;
			int pos = 0;
			while (pos < format.Length)
			{
				// Reads the template one character at a time, tracking whether it is inside a tag
				// and inside a quoted attribute value.
				char c = format[pos];
				if (c == '{')
				{
					// IndexOf returns -1 when no closing brace exists, and the close > pos test
					// then rejects it. A non-number or an index beyond args also falls through, so
					// the brace is copied literally. For example, {5} with two arguments stays as
					// text.
					int close = format.IndexOf('}', pos + 1);
					int index;
					if (close > pos && int.TryParse(format.Substring(pos + 1, close - pos - 1), out index) && index >= 0 && index < args.Length)
					{
						System.String value = args[index].ToString();
						// For example, GetResponse(XML_SUBSCRIBED_RESPONSE, "s&1", 2, "X") yields
						// sessionid="s&amp;1" typeid="2" and <instrumentid>X</instrumentid>, with
						// the content value left raw.
						res.Append(inValue ? System.Security.SecurityElement.Escape(value) : value);
						// Jumps past the closing brace, so the inserted text is never rescanned.
						// Quotes or brackets inside a value cannot change the tag or value state.
						pos = close + 1;
						continue;
					}
				}
				else if (c == '"' && inTag)
				{
					// Quotes toggle only inside a tag, so a quote in element content does not open
					// a value.
					inValue = !inValue;
				}
				else if (c == '<' && !inValue)
				{
					// Angle brackets inside a quoted value leave the tag state unchanged.
					inTag = true;
				}
				else if (c == '>' && !inValue)
				{
					inTag = false;
				}
				res.Append(c);
				pos++;
			}
			return res.ToString();
		}
		static XMLResponseFactory()
		{
			// Any slot left unset would stay null, and GetResponse would then throw when reading
			// its Length.
			System.String[] st = new System.String[24];
			st[XML_SESSION_STARTED_RESPONSE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><session-started sessionid=\"{0}\" pin=\"{1}\" serverversion=\"{2}\" balance=\"{3}\" role=\"{4}\" /></accepted></garrivik-response>";
			st[XML_ERROR_RESPONSE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><error code=\"{0}\">{1}</error></garrivik-response>";
			st[XML_SUBSCRIBED_RESPONSE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><subscribed sessionid=\"{0}\" typeid=\"{1}\"><instrumentid>{2}</instrumentid></subscribed></accepted></garrivik-response>";
			st[XML_UNSUBSCRIBED_RESPONSE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><unsubscribed sessionid=\"{0}\" typeid=\"{1}\"><instrumentid>{2}</instrumentid></unsubscribed></accepted></garrivik-response>";
			st[XML_ACCEPTED_RESPONSE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted/></garrivik-response>";
			st[XML_NOTIFY_MESSAGE] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-notify><report name=\"{0}\" dialog=\"{1}\" rownum=\"{2}\" time=\"{3}\" dealer=\"{4}\" typeId=\"{5}\" isSearched=\"{6}\">{7}</report></garrivik-notify>";
			st[XML_ORDER_CREATED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><order-created sessionid=\"{0}\" pAcct=\"{1}\" token=\"{2}\"/></accepted></garrivik-response>";
			st[XML_ORDER_REMOVED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted order=\"{0}\"/></garrivik-response>";
			st[XML_ORDER_ALL_REMOVED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted account=\"{0}\"/></garrivik-response>";
			st[XML_ORDER_ALL_BY_SYMBOL_REMOVED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted account=\"{0}\" symbol=\"{1}\"/></garrivik-response>";
			st[XML_ORDER_REPLACED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><order-changed sessionid=\"{0}\" token=\"{1}\"/></accepted></garrivik-response>";
			st[XML_POSITION_CLOSED] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><position-closed sessionid=\"{0}\" account=\"{1}\" symbol=\"{2}\" resToken=\"{3}\"/></accepted></garrivik-response>";
			// The placeholders are out of order. {5} is the element text, and {6} and {7} are
			// headline and source, so arguments follow the index numbers, not the attribute order.
			st[XML_NEWS_PATTERN] = "<news date=\"{0}\" event=\"{1}\" severity=\"{2}\" time=\"{3}\" utcdatetime=\"{4}\" headline=\"{6}\" source=\"{7}\">{5}</news>";
			st[XML_NEWS_LIST] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><news-list>{0}</news-list></garrivik-notify>";
			st[XML_PROPERTY] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><property name=\"{0}\" value=\"{1}\"></property></garrivik-notify>";
			st[XML_ACCOUNT_LIST] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><garrivik-response><accepted><accounts sessionid=\"{0}\">{1}</accounts><routes>{2}</routes></accepted></garrivik-response>";
			st[XML_EXCHANGES_LIST] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><exchange-list>{0}</exchange-list></garrivik-notify>";
			st[XML_SECURITY_TYPES_LIST] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><securitytype-list>{0}</securitytype-list></garrivik-notify>";
			st[XML_SECURITY_LIST] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><security-list>{0}</security-list></garrivik-notify>";
			st[XML_EXCHANGES_ITEM] = "<exchange code=\"{0}\">{1}</exchange>";
			st[XML_SECURITY_TYPE_ITEM] = "<securitytype code=\"{0}\">{1}</securitytype>";
			// {1} is the element text, while {2} to {4} fill isin, exchange and securitytype.
			st[XML_SECURITY_ITEM] = "<security symbol=\"{0}\" isin=\"{2}\" exchange=\"{3}\" securitytype=\"{4}\" >{1}</security>";
			st[XML_VENDOR_LIST] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><vendor-list>{0}</vendor-list></garrivik-notify>";
			st[XML_VENDOR_ITEM] = "<vendor code=\"{0}\">{1}</vendor>";
			sm_xmlFormats = st;
		}
	}
}
