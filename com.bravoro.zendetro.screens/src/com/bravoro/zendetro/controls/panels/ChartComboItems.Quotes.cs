using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// The other half of a strike of an option chain: its put and call quotes (PutCall 1 and 0,
	/// the OptionKind codes), the underlying symbol and the quote matching. The option panels
	/// call the same members under several names.
	/// </summary>
	internal partial class StrikeLevel
	{
		private Quote4Message putQuote;
		private Quote4Message callQuote;

		/// <summary>A strike made for a date's strike table (the table is filled by the caller).</summary>
		public StrikeLevel(float strikePrice, Hashtable dateStrikes, OptionMarketPanel optMarketPanel)
			: this(strikePrice, (BaseDataCache)null, optMarketPanel)
		{
		}

		public float getStrikePrice()
		{
			return strikePrice;
		}

		public float GetStrikePrice()
		{
			return strikePrice;
		}

		public void setSymbol(string symbol)
		{
			currency = symbol;
		}

		public void SetSymbol(string symbol)
		{
			currency = symbol;
		}

		public void setPut(Quote4Message put)
		{
			putQuote = put;
		}

		public void setCall(Quote4Message call)
		{
			callQuote = call;
		}

		public void SetPutQuote(Quote4Message put)
		{
			putQuote = put;
		}

		public void SetCallQuote(Quote4Message call)
		{
			callQuote = call;
		}

		/// <summary>Stores a put quote (PutCall 1).</summary>
		public void addOptionQuote(Quote4Message put)
		{
			putQuote = put;
		}

		/// <summary>Stores a call quote (PutCall 0).</summary>
		public void updateOptionQuote(Quote4Message call)
		{
			callQuote = call;
		}

		/// <summary>The kinds this strike has a quote for.</summary>
		public OptionKind[] getStrikePriceData()
		{
			List<OptionKind> kinds = new List<OptionKind>();
			if (callQuote != null)
				kinds.Add(OptionKind.Call);
			if (putQuote != null)
				kinds.Add(OptionKind.Put);
			return kinds.ToArray();
		}

		/// <summary>The quote of this kind (put or call), null when there is none.</summary>
		public Quote4Message getStrikePriceData(OptionKind kind)
		{
			return GetOptionQuote(kind);
		}

		public Quote4Message GetOptionQuote(OptionKind kind)
		{
			return kind == OptionKind.Put ? putQuote : callQuote;
		}

		public Quote4Message GetQuote(OptionKind kind)
		{
			return GetOptionQuote(kind);
		}

		/// <summary>A quote of this strike (same strike price).</summary>
		public bool Matches(Quote4Message m)
		{
			return m != null && Math.Abs(m.StrikePrice - strikePrice) < 0.00001f;
		}

		public bool IsOption(Quote4Message m)
		{
			return Matches(m);
		}

		/// <summary>
		/// Takes a quote of this strike as its newest one (the previous is kept as the last quote)
		/// and stores it on its side; false for a quote of another strike.
		/// </summary>
		public bool updateWith(Quote4Message m)
		{
			if (!Matches(m))
				return false;
			lastquote = quote;
			quote = m;
			if (m.PutCall == 1)
				putQuote = m;
			else if (m.PutCall == 0)
				callQuote = m;
			return true;
		}
	}

	/// <summary>
	/// The other half of an expiration date of an option chain: its day, month and year, its
	/// strikes (keyed as the panels key them) and the quote matching.
	/// </summary>
	internal partial class ExpirationDate
	{
		public int getExpDay()
		{
			return expDay;
		}

		public int getExpMonth()
		{
			return expMonth;
		}

		public int getExpYear()
		{
			return expYear;
		}

		public int GetDay()
		{
			return expDay;
		}

		public int GetMonth()
		{
			return expMonth;
		}

		public int GetYear()
		{
			return expYear;
		}

		public BaseDataCache GetDataCache()
		{
			return dataCache;
		}

		/// <summary>The strikes of this date.</summary>
		public Hashtable getDateData()
		{
			return contracts;
		}

		public Hashtable GetOptions()
		{
			return contracts;
		}

		public Hashtable GetStrikeLevels()
		{
			return contracts;
		}

		/// <summary>A quote of this expiration (same day, month and year).</summary>
		public bool Matches(Quote4Message m)
		{
			return m != null && m.ExpYear == expYear && m.ExpMonth == expMonth && m.ExpDay == expDay;
		}

		public bool IsOption(Quote4Message m)
		{
			return Matches(m);
		}

		public bool update(Quote4Message m)
		{
			return Matches(m);
		}
	}
}
