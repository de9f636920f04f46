/*
 * A serializable quote record on top of Message, holding a symbol, a type code, a time, bid, ask
 * and size. CopyMessageTo and GetClone duplicate it field by field.
 */
using System;
namespace com.bravoro.zendetro.message
{
	[Serializable]
	public class QuoteMessage:Message
	{
		public const int QUOTE_TIME_ZONE = 0;
		public const int QUOTE_LEVEL1 = 1;
		public const int QUOTE_LEVEL2 = 2;
		public const int QUOTE_TRADES = 4;
		// Level 1 (Quote1Message) and trade (Quote3Message) quotes, as listeners name them.
		public const int Quote1Type = QUOTE_LEVEL1;
		public const int Quote3Type = QUOTE_TRADES;
		public const int QUOTE_OPTIONS = 8;
		public const int QUOTE_ASK = 1000;
		public const int QUOTE_BIDASK_AVG = 1001;
		public const int QUOTE_BIDASK_SUM = 1002;

		protected String symbol;
		public int Type;
		public DateTime cTime;
		public float cBid;
		public float cAsk;
		public int cSize;

		/// <summary>
		/// The setter upper-cases the value and ignores null, keeping the previous symbol.
		/// </summary>
		public string Symbol
		{
			get
			{
				return symbol;
			}
			set
			{
				if (value!=null)
					symbol = value.ToUpper();
			}
		}

		/// <summary>
		/// Stores the symbol exactly as given, skipping the upper-casing of the Symbol setter.
		/// </summary>
		public void SetSymbolIgnoreCase(String symbol)
		{
			this.symbol = symbol;
		}
		public override void CopyMessageTo(Message msg)
		{
			// msg must be a QuoteMessage, or this cast throws InvalidCastException.
			QuoteMessage quote = (QuoteMessage)msg;
			base.CopyMessageTo(quote);
			// Goes through the setter, so the copy gets an upper-cased symbol even if this one was
			// set with SetSymbolIgnoreCase, and a null symbol leaves the target's old one.
			quote.Symbol = Symbol;
			quote.Type = Type;
			// The ticks constructor yields DateTimeKind.Unspecified, whatever the source's Kind
			// was.
			quote.cTime = new DateTime(cTime.Ticks);
			quote.cBid = cBid;
			quote.cAsk = cAsk;
			quote.cSize = cSize;
		}

		public virtual QuoteMessage GetClone()
		{
			QuoteMessage quote = new QuoteMessage();
			CopyMessageTo(quote);
			return quote;
		}
	}



}
