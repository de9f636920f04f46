/*
 * Presents one instrument's live quote data as a fixed 23-column grid row and lets some of those
 * cells be edited. A static column table fixes the layout, and getValue, getColumnLabel and
 * getEditable all switch on the same column indexes, so the three must stay aligned with the
 * table's order. Quotes arrive through newQuote, which refreshes the row and pushes an export
 * update unless the quote repeats the previous timestamp. Dispose detaches the instance from the
 * data cache's quote controller and drops its exporter reference.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;
using static com.bravoro.zendetro.BaseApplication;
using CommonLib.Export;

namespace com.bravoro.zendetro.cache
{
	internal partial class InstrumentInformer : BaseInformer, IDisposable
	{
		/// <summary>
		/// Column layout, in the exact index order used by the switch statements below. For
		/// example, index 4 is bid and index 19 is last size, so inserting or reordering an entry
		/// shifts every later case.
		/// </summary>
		private static ColumnParams[] columnParams = new ColumnParams[]{
			new ColumnParams("inf.export", Resources.getResource("inf.export"), Resources.getResource("inf.export.descr"), 25, 120, false, true, false),
			new ColumnParams("inf.instrum", Resources.getResource("inf.instrum"), Resources.getResource("inf.instrum.descr"), 80, 0, false, true, false),
			new ColumnParams("inf.Market", Resources.getResource("inf.Market"), Resources.getResource("inf.Market.descr"), 40, 0, false, false, false),
			new ColumnParams("inf.ticker", Resources.getResource("inf.ticker"), Resources.getResource("inf.ticker.descr"), 60, 0, false, true, false),
			new ColumnParams("inf.bid", Resources.getResource("inf.bid"), Resources.getResource("inf.bid.descr"), 60, 1, false, true, false),
			new ColumnParams("inf.usebiddiscont", Resources.getResource("inf.usebiddiscont"), Resources.getResource("inf.usebiddiscont.descr"), 25, 120, false, true, false),
			new ColumnParams("inf.biddiscont", Resources.getResource("inf.biddiscont"), Resources.getResource("inf.biddiscont.descr"), 60, 3, false, true, false),
			new ColumnParams("inf.resultbid", Resources.getResource("inf.resultbid"), Resources.getResource("inf.resultbid.descr"), 60, 1, false, true, false),
			new ColumnParams("inf.ask", Resources.getResource("inf.ask"), Resources.getResource("inf.ask.descr"), 70, 1, false, true, false),
			new ColumnParams("inf.useaskdiscont", Resources.getResource("inf.useaskdiscont"), Resources.getResource("inf.useaskdiscont.descr"), 25, 120, false, true, false),
			new ColumnParams("inf.askdiscont", Resources.getResource("inf.askdiscont"), Resources.getResource("inf.askdiscont.descr"), 60, 3, false, true, false),
			new ColumnParams("inf.resultask", Resources.getResource("inf.resultask"), Resources.getResource("inf.resultask.descr"), 60, 1, false, true, false),
			new ColumnParams("inf.Last", Resources.getResource("inf.Last"), Resources.getResource("inf.Last.descr"), 60, 1, false, true, false),
			new ColumnParams("inf.uselastdiscont", Resources.getResource("inf.uselastdiscont"), Resources.getResource("inf.uselastdiscont.descr"), 25, 120, false, true, false),
			new ColumnParams("inf.lastdiscont", Resources.getResource("inf.lastdiscont"), Resources.getResource("inf.lastdiscont.descr"), 60, 3, false, true, false),
			new ColumnParams("inf.resultlast", Resources.getResource("inf.resultlast"), Resources.getResource("inf.resultlast.descr"), 60, 1, false, true, false),
			new ColumnParams("inf.hight", Resources.getResource("inf.hight"), Resources.getResource("inf.hight.descr"), 70, 1, false, true, false),
			new ColumnParams("inf.low", Resources.getResource("inf.low"), Resources.getResource("inf.low.descr"), 70, 1, false, true, false),
			new ColumnParams("inf.change", Resources.getResource("inf.change"), Resources.getResource("inf.change.descr"), 70, 2, false, true, false),
			new ColumnParams("inf.LastSize", Resources.getResource("inf.LastSize"), Resources.getResource("inf.LastSize.descr"), 60, 3, true, true, false),
			new ColumnParams("inf.volume", Resources.getResource("inf.volume"), Resources.getResource("inf.volume.descr"), 60, 3, true, true, false),
			new ColumnParams("inf.date", Resources.getResource("inf.date"), Resources.getResource("inf.date.descr"), 90, 10, false, false, false),
			new ColumnParams("inf.Time", Resources.getResource("inf.Time"), Resources.getResource("inf.Time.descr"), 90, 12, false, false, false)
		};

		/// <summary>
		/// Export target. Dispose clears it to null.
		/// </summary>
		private TomCatExporter exporter;
		private bool export;
		private string ticker;
		/// <summary>
		/// The three discount pairs hold a flag and an amount for bid, ask and last. They are
		/// exposed as columns 5/6, 9/10 and 13/14, next to the result columns 7, 11 and 15.
		/// </summary>
		private bool useBidDiscount;
		private float bidDiscount;
		private bool useAskDiscount;
		private float askDiscount;
		private bool useLastDiscount;
		private float lastDiscount;

		/// <summary>
		/// Export starts enabled. The editable ticker is seeded with the instrument name until a
		/// user changes it in column 3.
		/// </summary>
		public InstrumentInformer(BaseDataCache dataCache, string instrumentName, TomCatExporter exporter, SessionSettings sessionSettings) : base(dataCache, instrumentName, sessionSettings)
		{
			this.exporter = exporter;
			setExport(true);
			ticker = instrumentName;
		}

		/// <summary>
		/// Builds an informer with no instrument name, so the ticker also starts as an empty
		/// string.
		/// </summary>
		public InstrumentInformer(BaseDataCache dataCache, TomCatExporter exporter, SessionSettings sessionSettings) : this(dataCache, "", exporter, sessionSettings)
		{
		}

		/// <summary>
		/// A Quote1Message whose DateStr equals that of the stored last quote only replaces
		/// lastQuote. In that case the base handling, fireUpdate and updateExport are all skipped.
		/// Any other quote goes through the base class first, so the row refresh and the export
		/// read the newly applied values.
		/// </summary>
		public override void newQuote(QuoteMessage mess)
		{
			Quote1Message quote1 = mess as Quote1Message;
			if (lastQuote != null && quote1 != null && lastQuote.DateStr == quote1.DateStr)
			{
				lastQuote = quote1;
				return;
			}
			base.newQuote(mess);
			fireUpdate();
			updateExport();
		}

		/// <summary>
		/// Unregisters from the quote controller under the instrument's name, passing the same
		/// listener object. When no instrument was bound, the controller is not touched.
		/// </summary>
		public void Dispose()
		{
			if (instrument != null)
				((IDataCacheBusinessObject)instrument).DataCache.QuoteController.removeListener(instrument.Name, this, 1, new object[0]);
			this.exporter = null;
		}

		/// <summary>
		/// The column count comes from the static table alone and does not depend on rulesTable.
		/// </summary>
		public  override int ColumnCount(Hashtable rulesTable)
		{
			return columnParams.Length;
		}
		public override ColumnParams GetColumnParams(int i,Hashtable rulesTable)
		{
			return columnParams[i];
		}
		/// <summary>
		/// Returns raw typed values: floats for prices, bools for flags, strings for names, and a
		/// long for volume. getColumnLabel turns these into display text, and getEditable uses them
		/// as editor values.
		/// </summary>
		public override object getValue(int column, Hashtable rulesTable)
		{
			switch (column)
			{
				case 0: return isExport();
				// The route is appended after a colon only when it is non-empty. Name "N" with
				// route "R" gives "N:R", while an empty route gives just "N".
				case 1: return FInstrumentName + (string.IsNullOrEmpty(Route) ? "" : ":" + Route);
				case 2: return Market;
				case 3: return ticker;
				case 4: return Bid;
				case 5: return useBidDiscount;
				case 6: return bidDiscount;
				case 7: return getResultBid();
				case 8: return Ask;
				case 9: return useAskDiscount;
				case 10: return askDiscount;
				case 11: return getResultAsk();
				case 12: return LastPice;
				case 13: return useLastDiscount;
				case 14: return lastDiscount;
				case 15: return getResultLast();
				case 16: return instrument != null ? instrument.Hight : 0f;
				case 17: return instrument != null ? instrument.Low : 0f;
				case 18: return change;
				// When lots are not shown, the size is scaled by contract size. For example,
				// LastSize 3 with ContractSize 100 yields 300.
				case 19: return sessionSettings.ShowLots ? LastSize : LastSize * ContractSize;
				case 20: return instrument != null ? (long)instrument.Volume : 0L;
				// Date and time columns return the same converted DateTime. getColumnLabel then
				// formats column 21 as a short date and column 22 as a long time.
				case 21: return instrument != null ? com.bravoro.zendetro.util.Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache) : time;
				case 22: return instrument != null ? com.bravoro.zendetro.util.Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache) : time;
			}
			// Out-of-range column indexes yield 0f rather than throwing.
			return 0f;
		}
		/// <summary>
		/// Formats the cell text and hands the raw value back through the out parameter. Date and
		/// time columns bypass the generic type formatting below.
		/// </summary>
		public override String getColumnLabel(int column,Hashtable rulesTable,out object value)
		{
			value = getValue(column,rulesTable);
			switch(column)
			{
				case 21:
					if (instrument == null)
						return time.ToShortDateString();
					return com.bravoro.zendetro.util.Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache).ToShortDateString();
				case 22:
					if (instrument == null)
						return time.ToLongTimeString();
					return com.bravoro.zendetro.util.Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache).ToLongTimeString();
			}
			// Bid and ask show a localized placeholder until the base class marks the informer as
			// updated. The raw value is still returned through the out parameter.
			if ((column == 4 || column == 8) && !isUpdated)
				return Resources.getResource("not available");
			if (value is string)
				return (string)value;
			// Numeric values go through the instrument's price formatter when an instrument is
			// bound. Without one, a float falls back to four fixed decimals: 1.5f becomes
			// "1.5000".
			if (value is long)
				return instrument != null ? instrument.formatPrice((long)value) : value.ToString();
			if (value is int)
				return instrument != null ? instrument.formatPrice((int)value) : value.ToString();
			if (value is float)
				return instrument != null ? instrument.formatPrice((float)value) : ((float)value).ToString("F4");
			if (value is DateTime)
				return ((DateTime)value).ToString();
			if(value!=null)
				return value.ToString();
			else
				return "";
		}
		/// <summary>
		/// Fills editor metadata by reference and returns whether the column is editable. Columns
		/// 0, 1, 3, 5, 6, 9, 10, 13 and 14 return true. Price columns that are not editable still
		/// get the PRICE type set before false is returned.
		/// </summary>
		public override bool getEditable(int column,ref Object dynPropVal,ref int dynPropType,ref String[] variants,ref bool enableEditVariants,ref int presicion,ref decimal increment,ref bool isButton,ref decimal min,ref decimal max,ref bool autoApply,Hashtable rulesTable) //column must to be Editable
		{
			dynPropVal = getValue(column,rulesTable);
			// PRICE is set first as a default type for price-like columns. The discount columns 6,
			// 10 and 14 fall inside these ranges and are overridden to DOUBLE further down.
			if (column == 4 || (column >= 6 && column <= 8) || (column >= 10 && column <= 12) || (column >= 14 && column <= 17))
				dynPropType = (int)DynPropertyType.PRICE;

			if (column == 0 || column == 5 || column == 9 || column == 13)
			{
				dynPropType = (int)DynPropertyType.BOOLEAN;
				return true;
			}
			if (column == 1)
			{
				dynPropType = (int)DynPropertyType.COMBOBOX;
				// Column 1 offers instrument names from the shared multi-data cache. autoApply is
				// false, so a choice is not applied immediately.
				variants = BaseApplication.App.MultiDataCache.getSortedInstrumNamesWithIndexes();
				autoApply = false;
				return true;
			}
			if (column == 3)
			{
				dynPropType = (int)DynPropertyType.STRING;
				return true;
			}
			if (column == 6 || column == 10 || column == 14)
			{
				// The float value is widened to double for the editor. Precision and step size are
				// read from the bound instrument's precision and MinDelta.
				dynPropVal = (double)(float)dynPropVal;
				presicion = instrument.getPrecision();
				increment = (decimal)(double)instrument.MinDelta;
				dynPropType = (int)DynPropertyType.DOUBLE;
				return true;
			}
		
			return false;
		}
	}
}
