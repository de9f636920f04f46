using System;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro
{
	/// <summary>
	/// Sums the positions of one instrument and prices their margin. Buys and sells are netted:
	/// the net part pays the tiered margin size of the instrument (by net amount), the hedged part
	/// pays HedgedMarginCallSize. Sizes are fractions of the exposure value; the result is turned
	/// into the account currency with the cross price and divided by the account leverage when the
	/// instrument uses it. exp1 and exp2 are the net exposures in the instrument's two currencies
	/// (Exp1 and Exp2), used by the data cache for cross margin (type 5).
	/// </summary>
	public class MarginCounter
	{
		private readonly IInstrument instrument;
		private readonly float leverage;

		private float buyAmount;
		private float sellAmount;
		private float buyValue;
		private float sellValue;

		public float exp1;
		public float exp2;

		public MarginCounter(IInstrument instrument, float leverage)
		{
			this.instrument = instrument;
			this.leverage = leverage;
		}

		public IInstrument Instrument
		{
			get { return instrument; }
		}

		/// <summary>
		/// Sum of the buy and the sell exposure values.
		/// </summary>
		public float GrossExposure
		{
			get { return buyValue + sellValue; }
		}

		/// <summary>
		/// Adds one position (or proposed order): operation 0 or T_OPEN_POS_BUY buys, anything else
		/// sells. value is the exposure value (lot size × amount × price × cross rate).
		/// </summary>
		public void ProcessPosition(string symbol, float amount, float value, int operation, float price)
		{
			amount = Math.Abs(amount);
			value = Math.Abs(value);
			bool buy = operation == 0 || operation == Order.T_OPEN_POS_BUY;
			float units = amount * instrument.LotSize;
			if (buy)
			{
				buyAmount += amount;
				buyValue += value;
				exp1 += units;
				exp2 -= units * price;
			}
			else
			{
				sellAmount += amount;
				sellValue += value;
				exp1 -= units;
				exp2 += units * price;
			}
		}

		public float getMarginInit(float crossPrice)
		{
			return getMargin(true, crossPrice);
		}

		public float getMarginSupp(float crossPrice)
		{
			return getMargin(false, crossPrice);
		}

		/// <summary>
		/// Instruments of margin type 5 are margined on their cross exposure only, so they add
		/// nothing here.
		/// </summary>
		private float getMargin(bool init, float crossPrice)
		{
			if (instrument.CalculateMarginType == 5)
				return 0;
			float netAmount = Math.Abs(buyAmount - sellAmount);
			float hedgedAmount = Math.Min(buyAmount, sellAmount);
			float netValue = Math.Abs(buyValue - sellValue);
			float hedgedValue = 0;
			if (buyAmount > 0 && sellAmount > 0)
				hedgedValue = hedgedAmount * (buyValue / buyAmount + sellValue / sellAmount) / 2;
			float size = init ? instrument.GetMarginInitSize(netAmount) : instrument.GetMarginSuppSize(netAmount);
			float margin = netValue * size + hedgedValue * instrument.HedgedMarginCallSize;
			if (crossPrice > 0)
				margin *= crossPrice;
			if (instrument.UseUserLeverage && leverage > 0)
				margin /= leverage;
			return margin;
		}
	}
}
