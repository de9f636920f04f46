/*
 * Turns message objects into framed byte arrays. SerializeMessage picks a serializer, by runtime
 * type for property messages and by the Code value otherwise. Most serializers size an array up
 * front, write a code byte and a 16-bit body length (low byte first), and then copy fields in a
 * fixed order that a reader must match. Inline strings are written as a length byte followed by
 * one byte per character. Numbers are copied through pointers in the machine's native byte order,
 * and doubles are first narrowed to float. XML responses use a separate 4-byte header that holds a
 * 24-bit length.
 */
using System;
using System.Text;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro 
{
	public class MessageSerializer
	{
		/// <summary>
		/// The constructor is private, so the class cannot be instantiated and only its static
		/// methods are used.
		/// </summary>
		private MessageSerializer()
		{
		}

		/// <summary>
		/// Layout after the 3-byte header: symbol, MMID and source as length-prefixed strings, then
		/// side (1 byte), price (4), size (4), time ticks (8) and the closed flag (2).
		/// </summary>
		public static unsafe byte[] SerializeLevel2Data(com.bravoro.zendetro.message.Quote2Message level2Record)
		{
			// A null string gets length 0 and contributes only its length byte. The length is cast
			// to byte, so a 300-character string records 44 and writes only 44 characters.
			byte symbolLength = level2Record.Symbol != null?(byte) level2Record.Symbol.Length:(byte) 0;
			byte MMidLength = level2Record.MMID != null?(byte) level2Record.MMID.Length:(byte) 0;
			byte sourse = level2Record.Source != null?(byte) level2Record.Source.Length:(byte) 0;
			// The 3 counts the three string length bytes, and the 19 is 1 + 4 + 4 + 8 + 2 for the
			// fixed fields. For example, a 3-character symbol, a 4-character MMID and a
			// 2-character source give 3+3+4+2+19 = 31, so the array holds 34 bytes.
			int length = 3 + symbolLength + MMidLength + sourse + 19;
			byte[] result = new byte[length + 3];
			result[0] = (byte) level2Record.Code;
			// The body length is split into its low and high bytes and excludes the 3 header
			// bytes. Bits above 16 are dropped, so a 70000-byte body would be recorded as 4464.
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			result[point++] = symbolLength;
			// Each char is cast to byte, which keeps only the low 8 bits of its UTF-16 code unit.
			for (int i = 0; i < symbolLength; i++)
				result[point++] = (byte) level2Record.Symbol[i];
			result[point++] = MMidLength;
			for (int i = 0; i < MMidLength; i++)
				result[point++] = (byte) level2Record.MMID[i];
			result[point++] = sourse;
			for (int i = 0; i < sourse; i++)
				result[point++] = (byte) level2Record.Source[i];
			result[point++] = (byte) level2Record.Side;

            // We have to use fixed types here
            float price = (float)level2Record.Price;  //  8 byte double -> 4 byte float

			// Taking the address of a local needs no fixed statement because locals do not move.
			// The four bytes come out in host byte order, which is low byte first on little-endian
			// machines.
			float* floatP = &price;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			int size = level2Record.Size;
			int* intP = &size;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			// DateTime.Ticks counts 100-nanosecond intervals; all 8 bytes of the long are copied.
			long date = level2Record.Time.Ticks;
			long* longP = &date;            
			for (int i = 0; i < sizeof(long); i++)
				result[point++] = ((byte*) longP)[i];
			// The Closed flag is written as a two-byte value, 1 when true and 0 when false.
			short open = (level2Record.Closed?(short) 1:(short) 0);
			short* shortP = &open;

            for (int i = 0; i < sizeof(short); i++)
                result[point++] = ((byte*)shortP)[i];
			return result;
		}

		/// <summary>
		/// Field order here differs from the level 2 frame: symbol, time ticks, exchange, price,
		/// size, then type.
		/// </summary>
		public static unsafe byte[] SerializeTSData(com.bravoro.zendetro.message.Quote3Message tsRecord)
		{
			byte symbolLength = tsRecord.Symbol != null?(byte) tsRecord.Symbol.Length:(byte) 0;
			byte MarketLength = tsRecord.Exchange != null?(byte) tsRecord.Exchange.Length:(byte) 0;
			// The 2 counts the two string length bytes, and the 20 is ticks 8 + price 4 + size 4 +
			// type 4. A 4-character symbol with a 1-character exchange gives 2+4+1+20 = 27, so the
			// array holds 30 bytes.
			int length = 2 + symbolLength + MarketLength + 20;
			byte[] result = new byte[3 + length];
			result[0] = (byte) tsRecord.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			result[point++] = symbolLength;
			for (int i = 0; i < symbolLength; i++)
				result[point++] = (byte) tsRecord.Symbol[i];
			long date = tsRecord.UTCTime.Ticks;
			long* longP = &date;
			for (int i = 0; i < 8; i++)
				result[point++] = ((byte*) longP)[i];
			result[point++] = MarketLength;
			for (int i = 0; i < MarketLength; i++)
				result[point++] = (byte) tsRecord.Exchange[i];

			// We have to use fixed types here
			float price = (float)tsRecord.Price;					// 8 byte double -> 4 byte float

			float* floatP = &price;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			int size = tsRecord.Size;
			int* intP = &size;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			// intP still points at size, so reassigning size and copying again writes the Type
			// value.
			size = tsRecord.Type;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			return result;
		}

		/// <summary>
		/// Writes the symbol and underlier strings, then numeric fields in a fixed sequence that
		/// ends with open interest, put/call and expiry day.
		/// </summary>
		public static unsafe byte[] SerializeOptionData(com.bravoro.zendetro.message.Quote4Message optionRecord)
		{
			byte symbolLength = optionRecord.Symbol != null?(byte) optionRecord.Symbol.Length:(byte) 0;
			byte underLierLength = optionRecord.Underlier != null?(byte) optionRecord.Underlier.Length:(byte) 0;
			// The sixteen 4-byte fields are strike, expiry month and year, last, bid, ask, their
			// sizes, previous close, high, low, last size, volume, open, open interest and expiry
			// day. The 8 is the tick count and the two 1s are Tick and PutCall.
			int length = 2 + symbolLength + underLierLength + 4 * 16 + 8 + 1 + 1;
			byte[] result = new byte[3 + length];
			result[0] = (byte) optionRecord.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			result[point++] = symbolLength;
			for (int i = 0; i < symbolLength; i++)
				result[point++] = (byte) optionRecord.Symbol[i];
			result[point++] = underLierLength;
			for (int i = 0; i < underLierLength; i++)
				result[point++] = (byte) optionRecord.Underlier[i];

			// We have to use fixed types here
			float price = (float)optionRecord.StrikePrice;					// 8 byte double -> 4 byte float

			float* floatP = &price;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			int size = optionRecord.ExpMonth;
			int* intP = &size;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = optionRecord.ExpYear;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];

			// We have to use fixed types here
			price = (float)optionRecord.Last;                          // 8 byte double -> 4 byte float
			// floatP was bound to price above, so each new assignment to price is what these
			// copies emit.
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			// We have to use fixed types here
			price = (float)optionRecord.Bid;                           // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			
			// We have to use fixed types here
			price = (float)optionRecord.Ask;                           // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			size = optionRecord.BidSize;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = optionRecord.AskSize;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];

			// We have to use fixed types here
			price = (float)optionRecord.PrevClose;                     // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			// We have to use fixed types here
			price = (float)optionRecord.High;                          // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			// We have to use fixed types here
			price = (float)optionRecord.Low;                           // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			size = optionRecord.LastSize;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = optionRecord.Volume;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			// Tick is cast to a single byte, so only its low 8 bits are sent.
			result[point++] = (byte) optionRecord.Tick;

			// We have to use fixed types here
			price = (float)optionRecord.Open;                          // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			// The time is written as an 8-byte tick count copied through its own pointer.
			long l = optionRecord.UTCDateTime.Ticks;
			long* l_p = &l;
			for (int i = 0; i < 8; i++)
				result[point++] = ((byte*) l_p)[i];
			size = optionRecord.OpenInterest;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			// PutCall takes one byte and sits between open interest and expiry day, so the reader
			// must expect it at this position.
			result[point++] = (byte) optionRecord.PutCall;
			size = optionRecord.ExpDay;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			return result;
		}

		/// <summary>
		/// Unlike the other serializers, this one writes at currPoint + i and advances currPoint
		/// explicitly after each field. Each advance must match the width just written, or later
		/// fields overlap or leave gaps.
		/// </summary>
		public static unsafe byte[] SerializeQuoteData(com.bravoro.zendetro.message.Quote1Message quoteRecord)
		{
			byte symbolLength = quoteRecord.Symbol != null?(byte) quoteRecord.Symbol.Length:(byte) 0;
			byte MarketLength = quoteRecord.Market != null?(byte) quoteRecord.Market.Length:(byte) 0;
			byte companyLength = quoteRecord.Company != null?(byte) quoteRecord.Company.Length:(byte) 0;
			byte underLierLength = quoteRecord.Underlier != null?(byte) quoteRecord.Underlier.Length:(byte) 0;


			// The 4 counts the length bytes of the symbol, market, company and underlier strings.
			// The 16 four-byte fields run from bid through strike price, 8 is the tick count and 1
			// is PutCall. A 4-character symbol, a 2-character market and empty company and
			// underlier give 4+6+64+8+1 = 83, so the array holds 86 bytes.
			int length = 4 + symbolLength + MarketLength + companyLength + underLierLength + 4 * 16 + 8 + 1;
			// Add code + length field
			byte[] result = new byte[length + 3];
			result[0] = (byte) quoteRecord.Code;
			
			// Message length does not include code & length fields
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			// The symbol length is fixed at offset 3, right after the header, and its characters
			// start at offset 4.
			result[3] = symbolLength;
			for (int i = 0; i < symbolLength; i++)
				result[i + 4] = (byte) quoteRecord.Symbol[i];
			
            // Three scratch locals are bound once to typed pointers. Each field is assigned into
            // the matching local and then copied byte by byte.
            float flt = 0; int intg = 0; long lng = 0;
                
			float* floatP = &flt;
			int* intP = &intg;
			long* longP = &lng;
			
			// The numeric block starts right after the symbol characters.
			int currPoint = 4 + symbolLength;
			// We have to use fixed types here
			flt = (float)quoteRecord.Bid;                     // 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			// We have to use fixed types here
			flt = (float)quoteRecord.Ask;					// 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			// We have to use fixed types here
			flt = (float)quoteRecord.High;					// 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			// We have to use fixed types here
			flt = (float)quoteRecord.Low;					// 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			// We have to use fixed types here
			flt = (float)quoteRecord.LastPice;				// 8 byte double -> 4 byte float
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			intg = quoteRecord.LastSize ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];

			currPoint = currPoint + 4;
			intg = quoteRecord.VolumeTotal;                  
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];

			currPoint = currPoint + 4;
			lng = quoteRecord.cTime.Ticks;           
			for (int i = 0; i < 8; i++)
				result[currPoint + i] = ((byte*) longP)[i];

			currPoint = currPoint + 8;
			intg = quoteRecord.BidSize ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];

			currPoint = currPoint + 4;
			intg = quoteRecord.AskSize ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];

			currPoint = currPoint + 4;
			// 8 byte double -> 4 byte float
			flt = (float)quoteRecord.PrevClose ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];

			currPoint = currPoint + 4;
			// 8 byte double -> 4 byte float
			flt = (float)quoteRecord.Open;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];
			
			currPoint = currPoint + 4;
			// The post-increment moves past the length byte so that the characters land at
			// currPoint + i. currPoint then jumps by the string length.
			result[currPoint++] = MarketLength;
			for (int i = 0; i < MarketLength; i++)
				result[currPoint + i] = (byte) quoteRecord.Market[i];
			
			currPoint = currPoint + MarketLength;
			result[currPoint++] = companyLength;
			for (int i = 0; i < companyLength; i++)
				result[currPoint + i] = (byte) quoteRecord.Company[i];
			
			currPoint = currPoint + companyLength;
			intg = quoteRecord.Flags ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];

			currPoint = currPoint + 4;
			flt = (float)quoteRecord.MarginMult ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];
			currPoint = currPoint + 4;
			// PutCall is a single byte that falls between the margin multiplier and the expiry
			// month.
			result[currPoint++] = (byte) quoteRecord.PutCall;
			intg = quoteRecord.ExpMonth ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];
			currPoint = currPoint + 4;
			intg = quoteRecord.ExpYear ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) intP)[i];
			currPoint = currPoint + 4;
			// The underlier string comes after the expiry year and before the strike price, which
			// is the last field.
			result[currPoint++] = underLierLength;
			for (int i = 0; i < underLierLength; i++)
				result[currPoint + i] = (byte) quoteRecord.Underlier[i];
			currPoint = currPoint + underLierLength;
			// 8 byte double -> 4 byte float
			flt = (float)quoteRecord.StrikePrice ;
			for (int i = 0; i < 4; i++)
				result[currPoint + i] = ((byte*) floatP)[i];
			return result;
		}

		/// <summary>
		/// Writes 26 one-byte order-permission flags, then the name and exchanges as
		/// length-prefixed strings. No unsafe code is needed because every field is a byte.
		/// </summary>
		public static byte[] SerializeRouteMessage(com.bravoro.zendetro.message.RouteMessage msg)
		{
			byte nameLength =  msg.Name != null ? (byte) msg.Name.Length  : (byte) 0;
			byte exchangesName = msg.Exchanges != null ? (byte) msg.Exchanges.Length : (byte) 0;
			// The 26 is the flag count and the 2 is the two string length bytes. A 5-character
			// name and 3-character exchanges give 5+3+28 = 36, so the array holds 39 bytes.
			int length =  nameLength + exchangesName + 26 + 2;
			byte[] result = new byte[length + 3];
			result[0] = (byte) msg.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			// Each boolean becomes 1 or 0, and a flag is identified only by its position in this
			// sequence.
			result[point++] = (msg.AllowConditional ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowCoveredCalls ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowDay ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowDayNB ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowDayPlus ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowDiscReserve ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowDiscretionary ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowGTC ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowGTX ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowIOC ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowLOC ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowLOO ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowMarket ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowMOC ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowMOO ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowOptionFutures ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowPegged ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowPref ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowReplace ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowReserve ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowStop ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowStopLimit ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowTimeTriggered ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowTrailingStop ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowTTO ? (byte) 1 : (byte) 0);
			 result[point++] = (msg.AllowVWAP ? (byte) 1 : (byte) 0);
			 result[point++] = nameLength;
			for (int i = 0; i < nameLength; i++)
				result[point++] = (byte) msg.Name[i];
			result[point++] = exchangesName;
			for (int i = 0; i < exchangesName; i++)
				result[point++] = (byte) msg.Exchanges[i];
			return result;
		}

		/// <summary>
		/// Returns null rather than an array, and SerializeMessage passes that null straight
		/// through for code 44.
		/// </summary>
		public static byte[] SerializeAccountMessage(com.bravoro.zendetro.message.AccountStatusMessage msg)
		{
			return null;
		}

		/// <summary>
		/// String fields are used without null checks, so a null one throws NullReferenceException
		/// when the length is computed.
		/// </summary>
		public static unsafe byte[] SerializeOrderMessage(com.bravoro.zendetro.message.OpenOrderMessage msg)
		{
			// The constant terms add up to 65: eleven string length bytes, two boolean bytes,
			// eight ints, three floats and one 8-byte tick count. With every string empty, the
			// length is 65 and the array holds 68 bytes.
			int length = 3 + msg.Account.Length + 
				msg.CurrentEvent.Length + msg.Date.Length + 
				msg.OrderNumber.Length + msg.PrefMMID.Length + 
				msg.RemoteID.Length + msg.Route.Length + msg.Symbol.Length + 
				msg.Time.Length + msg.Token.Length + msg.TraderID.Length + 
				1 + 6*4 + 3*4 + 2*4 + 2*8 + 1;
			byte[] result = new byte[length + 3];
			result[0] = (byte) msg.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			int size = msg.Account.Length;
			// The length byte is a truncated copy of size, but the loop writes all size
			// characters. For strings over 255 characters, the stored count therefore no longer
			// matches the bytes that follow.
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Account[i];
			result[point++] = (byte) (msg.Acknowledged ? 1 : 0);
			// i1 is the single int scratch that intP points at. Every later int field is assigned
			// into it before its four bytes are copied.
			int i1 = msg.BuySell;
			int* intP = &i1;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			i1 = msg.Capacity;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = msg.CurrentEvent.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.CurrentEvent[i];
			size = msg.Date.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Date[i];

			float f = msg.DiscPrice;
			float* floatP = &f;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			i1 = msg.DisplayQuantity;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = msg.OrderNumber.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.OrderNumber[i];
			i1 = msg.OrderType;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];

			size = msg.PrefMMID.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.PrefMMID[i];

			f = msg.Price;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			// Quantity is cast to int before being written as four bytes.
			i1 = (int) msg.Quantity;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = msg.RemoteID.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.RemoteID[i];
			result[point++] = (byte) (msg.Replaceable ? 1 : 0);
			size = msg.Route.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Route[i];

			i1 = (int) msg.SharesFilled;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			
            f = msg.StopLimit;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			size = msg.Symbol.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Symbol[i];
			size = msg.Time.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Time[i];

			// The UTC time goes out as 8 bytes of ticks, between the Time string and TimeInForce.
			long date = msg.UTCDateTime.Ticks;
			long* longP = &date;			
			for (int i = 0; i < sizeof(long); i++)
				result[point++] = ((byte*) longP)[i];			
    		i1 = msg.TimeInForce;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			size = msg.Token.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Token[i];
			size = msg.TraderID.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.TraderID[i];
			i1 = msg.VolumeType;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			return result;
		}

		/// <summary>
		/// Writes the account, ten 4-byte numeric fields and then the symbol. The mix of ints and
		/// floats in the middle must follow the order the reader expects.
		/// </summary>
		public static unsafe byte[] SerializePositionMessage(com.bravoro.zendetro.message.PositionMessage msg)
		{
			// The 2 is the account and symbol length bytes, and 10*4 is the numeric block. A
			// 6-character account with a 3-character symbol gives 2+6+3+40 = 51, so the array
			// holds 54 bytes.
			int length = 2 + msg.Account.Length + msg.Symbol.Length + 10*4;
			byte[] result = new byte[length + 3];
			result[0] = (byte) msg.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			int size = msg.Account.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Account[i];                
            // CloseableShares and Amount are cast to int so that each occupies exactly four bytes.
            int i1 = (int)msg.CloseableShares;
			int* intP = &i1;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			i1 = (int) msg.Amount;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			float f = msg.OpenPrice;
			float* floatP = &f;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			f = msg.MMRPct;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			f = msg.MMRUsed;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
            
			i1 = msg.OvernightPosition;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			f = msg.OvernightPrice;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];

			i1 = msg.PendingBuyShares;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];
			i1 = msg.PendingSellShares;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) intP)[i];

			f = msg.RealisedPNL;
			for (int i = 0; i < 4; i++)
				result[point++] = ((byte*) floatP)[i];
			size = msg.Symbol.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Symbol[i];
			return result;
		}

		/// <summary>
		/// Delegates each field to the Utils helpers. Each helper takes the array and a start
		/// offset and returns the offset for the next field, which is fed into the following call.
		/// </summary>
		public static byte[] SerializeOrderHistoryMessage(com.bravoro.zendetro.message.OrderHistoryMessage msg)
		{
			// The size reserves 8 bytes for each of the three tick values, 4 for each of the six
			// ints and four floats, and one length byte plus the characters for each of the ten
			// strings.
			int length = 3 * 8 + 10 * 4 + msg.Account.Length + 1 +  
				msg.Event.Length + 1 + 
				msg.Message.Length + 1 + 
				msg.OrderNumber.Length + 1 + 
                msg.PrefMMID.Length + 1 +
				msg.Route.Length + 1 +
				msg.RemoteId.Length + 1 + 
				msg.Symbol.Length + 1 + 
				msg.TraderId.Length + 1 +
				msg.Token.Length + 1;
			byte[] result = new byte[length + 3];
			result[0] = (byte) msg.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);

			int point = 3;
			// Each returned offset is reassigned to point. Dropping the assignment would make the
			// next field overwrite this one.
			point = Utils.StringToByteArray(result, point, msg.Account);
			point = Utils.IntToByteArray(result, point, msg.BuySell);
            point = Utils.IntToByteArray(result, point, msg.Capacity);
			point = Utils.LongToByteArray(result, point, msg.Date.Ticks);

			point = Utils.FloatToByteArray(result, point, msg.DiscPrice);
			point = Utils.IntToByteArray(result, point, msg.DisplayQuantity);
			point = Utils.StringToByteArray(result, point, msg.Event);
			point = Utils.StringToByteArray(result, point, msg.Message);
			point = Utils.StringToByteArray(result, point, msg.OrderNumber);
			point = Utils.IntToByteArray(result, point, msg.OrderType);
			point = Utils.StringToByteArray(result, point, msg.PrefMMID);
			
			point = Utils.FloatToByteArray(result, point, msg.Price);
			point = Utils.FloatToByteArray(result, point, msg.Quantity);

			point = Utils.StringToByteArray(result, point, msg.Route);
			point = Utils.StringToByteArray(result, point, msg.RemoteId);
			
			point = Utils.FloatToByteArray(result, point, msg.StopLimit);
			
            point = Utils.StringToByteArray(result, point, msg.Symbol);
			point = Utils.LongToByteArray(result, point, msg.Time.Ticks);
			point = Utils.LongToByteArray(result, point, msg.UTCDateTime.Ticks);
    		point = Utils.IntToByteArray(result, point, msg.TimeInForce);
			point = Utils.StringToByteArray(result, point, msg.TraderId);
			point = Utils.StringToByteArray(result, point, msg.Token);
			point = Utils.IntToByteArray(result, point, msg.VolumeType);
		
            return result;
		}

		public static byte[] SerializeRemoveOrderMessage(com.bravoro.zendetro.message.RemoveOrderMessage msg)
		{
			// The body is only the token, one length byte plus its characters; a 10-character
			// token gives length 11 and a 14-byte array.
			int length = 1 + msg.Token.Length;
			byte[] result = new byte[length + 3];
			result[0] = (byte) msg.Code;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			int size = msg.Token.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Token[i];
			return result;
		}

		/// <summary> Serializes [OrderExecuteMessage] </summary>
		public static byte[] SerializeExecuteOrderMessage(com.bravoro.zendetro.message.OrderExecuteMessage msg)
		{
			// The code byte below is fixed at 20, which is the Code the OrderExecuteMessage
			// constructor sets. A subclass that sets a different Code is still framed with 20.
			int length = 1 + msg.Token.Length;
			byte[] result = new byte[length + 3];
			result[0] = 20;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			int point = 3;
			int size = msg.Token.Length;
			result[point++] = (byte) size;
			for (int i = 0; i < size; i++)
				result[point++] = (byte) msg.Token[i];
			return result;
		}

		public static byte[] SerializePropertyMessage(com.bravoro.zendetro.xmlmessage.PropertyMessage msg)
		{
			// Builds an XML string from the factory using the property's name and value, then
			// frames it as an XML response rather than as a binary body.
			return MessageSerializer.SerializeXMLResponce(com.bravoro.zendetro.xmlmessage.XMLResponseFactory.GetResponse(14, new System.Object[]{msg.Name, msg.Value}));
		}

		public static byte[] SerializeXMLResponce(System.String xmlResponce)
		{
			// The string is encoded as UTF-8, so the length counts bytes, not characters.
			byte[] responceArr = System.Text.Encoding.UTF8.GetBytes(xmlResponce);
			int length = responceArr.Length;
			// The header is 4 bytes: the fixed type byte 3 followed by a 24-bit length, low byte
			// first. A 70000-byte payload writes 0x70, 0x11 and 0x01. Lengths above 16,777,215
			// lose their top bits.
			byte[] result = new byte[length + 4];
			result[0] = 3;
			result[1] = (byte) (length & 0xff);
			result[2] = (byte) ((length & 0xff00) >> 8);
			result[3] = (byte) ((length & 0xff0000) >> 16);
			int point = 4;
			for (int i = 0; i < responceArr.Length; i++)
				result[point++] = responceArr[i];
			return result;
		}

		/// <summary>
		/// Routes a message to its serializer. Property messages are matched by type before Code is
		/// examined.
		/// </summary>
		public static byte[] SerializeMessage(com.bravoro.zendetro.message.Message msg)
		{
			if (msg is com.bravoro.zendetro.xmlmessage.PropertyMessage)
			{
				return MessageSerializer.SerializePropertyMessage((com.bravoro.zendetro.xmlmessage.PropertyMessage) msg);
			}
			else
			{
				// Each case casts to the type it expects. A message whose Code does not match its
				// class throws InvalidCastException here.
				switch (msg.Code)
				{
					case 17:
						return MessageSerializer.SerializePositionMessage((com.bravoro.zendetro.message.PositionMessage) msg);
					
					case 20:
						return MessageSerializer.SerializeExecuteOrderMessage((com.bravoro.zendetro.message.OrderExecuteMessage) msg);
					
					case 27:
						return MessageSerializer.SerializeOrderMessage((com.bravoro.zendetro.message.OpenOrderMessage) msg);

					case 105:
						return MessageSerializer.SerializeRouteMessage((com.bravoro.zendetro.message.RouteMessage) msg);

					case 44: 
						return MessageSerializer.SerializeAccountMessage((com.bravoro.zendetro.message.AccountStatusMessage) msg);

					case 106: 
						return MessageSerializer.SerializeOrderHistoryMessage((com.bravoro.zendetro.message.OrderHistoryMessage) msg);

					case 34: 
						return MessageSerializer.SerializeRemoveOrderMessage((com.bravoro.zendetro.message.RemoveOrderMessage) msg);
				}
			}
			// Any Code that has no case, for example the 22 set by LockInstrumentMessage, produces
			// an empty array rather than an exception.
			return new byte[0];
		}
	}
}
