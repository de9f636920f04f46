/*
 * Defines two partial, sortable item types whose ToString gives display text and whose CompareTo
 * gives list order. Strike levels show a price, formatted through the data cache when a currency
 * is known, and sort from highest to lowest. Expiration dates show day, localized month name and
 * year, and sort from earliest to latest.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{

	internal partial class StrikeLevel:IComparable
		{
		private float strikePrice;
		private string currency;
		private BaseDataCache dataCache;
		private OptionMarketPanel optMarketPanel;

		private Quote4Message quote;
		private Quote4Message lastquote;

		/// <summary>
		/// Both quote objects start empty rather than null; the currency is left unset here.
		/// </summary>
		public StrikeLevel(float strikePrice,BaseDataCache dataCache,OptionMarketPanel optMarketPanel)
		{
			this.strikePrice = strikePrice;
			this.dataCache = dataCache;
			quote 	   = new Quote4Message();
			lastquote  = new Quote4Message();
			this.optMarketPanel = optMarketPanel;
		}

		public override string ToString()
		{
			// Without both a cache and a currency, the price falls back to four decimals, so 12.5
			// shows as "12.5000".
			if(dataCache != null && currency != null)
			{
				return dataCache.formatPrice(currency,strikePrice);
			}
			else
			{
				return strikePrice.ToString("f4");
			}
		}

		/// <summary>
		/// The other level's price is compared against this one. For this=50 and other=40, 40&lt;50
		/// returns -1, so higher strikes sort first. A non-StrikeLevel argument throws on the cast.
		/// </summary>
		public int CompareTo(object obj)
		{
			float figure1 = ((StrikeLevel)obj).getStrikePrice();
			float figure2 = strikePrice;
			if(figure1 == figure2) return 0;

			if(figure1 < figure2)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
		}
	
	internal partial class ExpirationDate:IComparable
		{
		private int expDay;
		private int expMonth;
		private int expYear;
		private BaseDataCache dataCache;
		private System.Collections.Hashtable contracts = new System.Collections.Hashtable();


		public ExpirationDate(int expYear,int expMonth,int expDay,BaseDataCache dataCache)
		{
			this.expMonth = expMonth;
			this.expYear = expYear;
			this.expDay = expDay;
			this.dataCache = dataCache;
		}

		public override string ToString()
		{
			return Const.getExpDay(expYear,expMonth,expDay) + " " + Resources.getResource("month." + expMonth) + " " + expYear;
		}

		public int CompareTo(object obj)
		{
			ExpirationDate cl2 = (ExpirationDate)obj;
			// Packs the date into one integer: month 3, day 7 adds 307 to year times 10000. This
			// keeps year, month, day precedence for month and day below 100.
			int cl1Seed = this.getExpYear() * 10000 + this.getExpMonth() * 100 + this.getExpDay();
			int cl2Seed = cl2.getExpYear() * 10000 + cl2.getExpMonth() * 100 + cl2.getExpDay();

			if(cl1Seed == cl2Seed) return 0;
			if(cl1Seed < cl2Seed)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}
}
