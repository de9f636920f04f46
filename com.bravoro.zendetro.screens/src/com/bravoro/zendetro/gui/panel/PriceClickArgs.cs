/*
 * Carries one click on a price row to event handlers. The first constructor records a quoted price
 * with amount, MMID and route. The second records an option price with limit, expiry date and
 * put/call flag. Only MarketAmount and AverageLevel2Price can change after construction.
 */
using System;

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// Event args passed when the row headder for the pricecalculator are clicked
	/// on.
	/// </summary>
	public class PriceClickArgs: System.EventArgs
	{
		private string symbol;

		public string Symbol
		{
			get { return symbol;}
		}

		private double price;
		public double Price
		{
			get{return price;}
		}

		/// <summary>
		/// Stays -1 when the option constructor is used, since only the first constructor sets an
		/// amount.
		/// </summary>
		private double clickedAmount = -1;

		public double ClickedAmount 
		{
			get {return clickedAmount;}
		}

		/// <summary>
		/// Set only by the option constructor; otherwise zero.
		/// </summary>
		private float limitPrice;

		public float LimitPrice
		{
			get{return limitPrice;}
		}

		private int year;
		public int Year
		{
			get{return year;}
		}

		private int month;
		public int Month
		{
			get{return month;}
		}

		private int day;
		public int Day
		{
			get{return day;}
		}

		private int putCall;
		public int PutCall
		{
			get{return putCall;}
		}
		
		/// <summary>
		/// PrefMMID and Route stay empty strings under the option constructor.
		/// </summary>
		private string prefmmid="";

		public string PrefMMID
		{
			get{return prefmmid;}
		}

		private string route="";
		/// <summary>
		/// Gets the destination for the ExecutionReport
		/// </summary>
		public string Route
		{
			get {return route;}
		}

		private double marketamount;

		public double MarketAmount
		{
			get{return marketamount;}
			set{marketamount = value;}
		}
		
		private float averageLevel2Price;

		public float AverageLevel2Price
		{
			get{return averageLevel2Price;}
			set{averageLevel2Price = value; }
		}

		public PriceClickArgs(string symbol, float price, string prefMMID, double amount,string route) : base()
		{
			this.symbol = symbol;
			// The float argument is widened into the double field.
			this.price = price;
			this.prefmmid = prefMMID;
			this.clickedAmount = amount;
			this.route = route;
		}

		public PriceClickArgs(string symbol, float limitPrice, float price, int year, int month, int day, int call) : base()
		{
			this.symbol = symbol;
			this.price = price;
			this.year = year;
			this.month = month;
			this.day = day;
			this.limitPrice = limitPrice;
			this.putCall = call;
		}
	}
}
