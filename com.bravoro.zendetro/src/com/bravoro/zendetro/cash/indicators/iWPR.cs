/*
 * On each quote, takes the highest high and the lowest low over GetPrice indexes 0 to rPeriod−1,
 * and sets (highest high − close) / (highest high − lowest low).
 */
using System;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// The Larry Williams' Percent Range indicator.
	/// </summary>
	public class iWPR : iBuildInIndicator
	{
		private int rPeriod;

		public int RPeriod
		{
			get{return rPeriod;}
		}

		public iWPR(int rPeriod):base(1)
		{
			this.rPeriod = rPeriod;
		}

		public override string Name {get{return "iWPR";}set{}}

		public override string Key {get{return base.Key + rPeriod;}}

		public override void OnQuote(bool callBound)
		{
			int i=0;
			int cnt = Count;
			double maxH = 0;
			double minL = 10000000;
			for(;i<rPeriod;i++)
			{
				double price = GetPrice(PriceType.High, i);
				if(price > maxH)  maxH = price;
				price = GetPrice(PriceType.Low, i);
				if(price < minL)  minL = price;
			}
			// A zero range gives 0 instead of a division. For example, high 12, low 8 and close 11
			// give 0.25.
			if(maxH > 0 && maxH - minL > 0)
				SetValue((maxH - GetPrice(PriceType.Close)) / (maxH - minL));
			else
				SetValue(0);
		}
	}
}
