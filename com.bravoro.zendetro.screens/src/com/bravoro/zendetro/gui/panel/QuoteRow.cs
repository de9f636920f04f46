/*
 * Holds one price bar (open, high, low, close, volume and open time), a symbol and a free text,
 * and serves them to a table as eight columns. SetSymbol looks up the instrument used for price
 * formatting and local-time conversion. BindCashItem or UpdateFromMatrix then fill the bar.
 * getColumnLabel returns display strings and getValue returns raw values for the same column
 * numbers. Without an instrument, prices show four decimals and the time is not converted.
 */
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using System;
using System.Collections;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.panel
{
	internal class QuoteRow : QuoteRowItemBase
	{
		private long time;

		private float openPrice;

		private float highPrice;

		private float lowPrice;

		private float closePrice;

		private int volume;

		private string text;

		private IInstrument instrument;

		private string symbol;

		private string[] labels;

		public QuoteRow(BaseApplication app) : base(app)
		{
			text = "";
			labels = new string[]
			{
				""
			};
		}

		/// <summary>Sets the row's symbol and the instrument used for formatting.</summary>
		public void SetSymbol(string symbol)
		{
			this.symbol = symbol;
			// The instrument is null when app or symbol is null, so every later formatting falls
			// back to the plain path.
			this.instrument = (app != null && symbol != null) ? app.MultiDataCache.getInstrumentByName(symbol) : null;
		}

		/// <summary>Shows the newest bar of the cash item.</summary>
		public override void BindCashItem(CashItem item)
		{
			// A null or empty item leaves the previous bar in place; with Count 5 the row shows
			// index 4.
			if (item != null && item.Count > 0)
				UpdateFromMatrix(item, item.Count - 1);
		}

		/// <summary>Takes open, high, low, close, volume and time of the bar at index.</summary>
		public override void UpdateFromMatrix(IDoubleMatrix matrix, int index)
		{
			// Rows are read as 1 open, 2 close, 3 high and 4 low.
			openPrice = (float)matrix[1][index];
			highPrice = (float)matrix[3][index];
			lowPrice = (float)matrix[4][index];
			closePrice = (float)matrix[2][index];
			// Only a CashItem supplies volume and time; other matrices keep the previous values.
			CashItem cash = matrix as CashItem;
			if (cash != null)
			{
				volume = cash.GetVolume(index);
				time = cash.GetOpenTime(index);
			}
		}

		public override int ColumnCount(Hashtable rt)
		{
			// Must match the cases 0 to 7 handled in getColumnLabel and getValue.
			return 8;
		}

		public override string getColumnLabel(int column, Hashtable rt, out object o)
		{
			o = null;
			switch (column)
			{
			case 0:
				return symbol;
			case 1:
				// Without an instrument, 1.23456 is shown as "1.2346".
				return (instrument != null) ? instrument.formatPrice(openPrice) : openPrice.ToString("f4");
			case 2:
				return (instrument != null) ? instrument.formatPrice(highPrice) : highPrice.ToString("f4");
			case 3:
				return (instrument != null) ? instrument.formatPrice(lowPrice) : lowPrice.ToString("f4");
			case 4:
				return (instrument != null) ? instrument.formatPrice(closePrice) : closePrice.ToString("f4");
			case 5:
				return volume.ToString();
			case 6:
			{
				DateTime localTime = (instrument != null) ? Utils.getLocalTime(Utils.getTime(time), app.Settings, instrument.DataCache) : Utils.getTime(time);
				// Colons separate every part of the stamp, including milliseconds.
				return string.Format("{0:yyyy:MM:dd HH:mm:ss:fff}", localTime);
			}
			case 7:
				return text;
			default:
				throw new ArgumentException("Illegal column number for InforB: " + column);
			}
		}

		public override object getValue(int column, Hashtable rt)
		{
			switch (column)
			{
			case 0:
				return symbol;
			case 1:
				return openPrice;
			case 2:
				return highPrice;
			case 3:
				return lowPrice;
			case 4:
				return closePrice;
			case 5:
				return volume;
			case 6:
				// Returns a DateTime with the same conversion as label column 6.
				return (instrument != null) ? Utils.getLocalTime(Utils.getTime(time), app.Settings, instrument.DataCache) : Utils.getTime(time);
			case 7:
				return text;
			default:
				throw new ArgumentException("Illegal column number for InforB: " + column);
			}
		}

		public override int compareTo(int column, object obj)
		{
			// Every pair of rows compares equal for every column.
			return 0;
		}

		public override void Dispose()
		{
			base.Dispose();
			// Cleared after base cleanup; only SetSymbol sets it again.
			instrument = null;
		}
	}
}
