using System;
using CommonLib.Export;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// The export side of an exporter row: whether the row is sent, the prices after the row's
	/// discounts, and the sending of those prices under the row's ticker.
	/// </summary>
	internal partial class InstrumentInformer
	{
		public bool isExport()
		{
			return export;
		}

		public void setExport(bool value)
		{
			export = value;
		}

		public void Export(bool value)
		{
			setExport(value);
		}

		/// <summary>Moves the row to another symbol (quotes of the new one; the ticker stays when set).</summary>
		public void update(string symbol)
		{
			if (instrument != null)
				((IDataCacheBusinessObject)instrument).DataCache.QuoteController.removeListener(instrument.Name, this, 1, new object[0]);
			FInstrumentName = symbol;
			instrument = FDataCache != null ? FDataCache.getInstrumentByName(symbol) : BaseApplication.App.MultiDataCache.getInstrumentByName(symbol);
			if (string.IsNullOrEmpty(ticker))
				ticker = symbol;
			if (instrument != null)
				((IDataCacheBusinessObject)instrument).DataCache.QuoteController.addListener(instrument.Name, this, 1, new object[0]);
			fireUpdate();
		}

		/// <summary>An edited cell: export flag, ticker, or one of the discounts and their switches.</summary>
		public void update(int column, object value)
		{
			switch (column)
			{
				case 0: export = Convert.ToBoolean(value); break;
				case 3: ticker = value == null ? "" : value.ToString(); break;
				case 5: useBidDiscount = Convert.ToBoolean(value); break;
				case 6: bidDiscount = Convert.ToSingle(value); break;
				case 9: useAskDiscount = Convert.ToBoolean(value); break;
				case 10: askDiscount = Convert.ToSingle(value); break;
				case 13: useLastDiscount = Convert.ToBoolean(value); break;
				case 14: lastDiscount = Convert.ToSingle(value); break;
			}
			fireUpdate();
			updateExport();
		}

		/// <summary>The bid less the bid discount when that is in use.</summary>
		public float getResultBid()
		{
			return useBidDiscount ? Bid - bidDiscount : Bid;
		}

		/// <summary>The ask less the ask discount when that is in use.</summary>
		public float getResultAsk()
		{
			return useAskDiscount ? Ask - askDiscount : Ask;
		}

		/// <summary>The last price less the last discount when that is in use.</summary>
		public float getResultLast()
		{
			return useLastDiscount ? LastPice - lastDiscount : LastPice;
		}

		/// <summary>Sends the row's resulting prices to the exporter when the row is exported.</summary>
		public void updateExport()
		{
			if (!export || exporter == null)
				return;
			exporter.SendMessage(ticker, getResultAsk(), getResultBid(),
				instrument != null ? instrument.Hight : 0f,
				instrument != null ? instrument.Low : 0f,
				getResultLast(), change, LastSize,
				instrument != null ? (int)instrument.Volume : 0, time);
		}
	}
}
