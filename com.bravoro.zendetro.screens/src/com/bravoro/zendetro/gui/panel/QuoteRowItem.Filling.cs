using System;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// Filling of a tick row of the quotes table: from the symbol, from a quote's prices, or from
	/// one entry of the cash item.
	/// </summary>
	internal partial class QuoteRowItem
	{
		/// <summary>Sets the row's symbol and the instrument used for formatting.</summary>
		public void SetSymbol(string symbol)
		{
			this.symbol = symbol;
			this.instrument = (app != null && symbol != null) ? app.MultiDataCache.getInstrumentByName(symbol) : null;
		}

		/// <summary>Sets the row's prices and time from a quote.</summary>
		public void SetQuote(double ask, double bid, DateTime time)
		{
			this.ask = (float)ask;
			this.bid = (float)bid;
			this.time = time;
		}

		/// <summary>Shows the newest entry of the cash item.</summary>
		public override void BindCashItem(CashItem item)
		{
			if (item != null && item.Count > 0)
				UpdateFromMatrix(item, item.Count - 1);
		}

		/// <summary>Takes bid, ask and time of the entry at index.</summary>
		public override void UpdateFromMatrix(IDoubleMatrix matrix, int index)
		{
			CashItem cash = matrix as CashItem;
			if (cash != null)
			{
				this.bid = (float)cash.GetClose(index, FieldType.Bid);
				this.ask = (float)cash.GetClose(index, FieldType.Ask);
				this.time = Utils.getTime(cash.GetOpenTime(index));
			}
			else
			{
				this.bid = this.ask = (float)matrix[(int)PriceType.Close][index];
			}
		}
	}
}
