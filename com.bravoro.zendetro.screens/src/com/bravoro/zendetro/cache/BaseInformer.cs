/*
 * Keeps one row of a quote table for a single instrument. It takes Type 1 quote messages and Type
 * 4 trade messages through newQuote, stores the latest prices, sizes and derived figures in public
 * fields, and then tells the registered item listeners. The table reads each cell by column number
 * through getValue, getColumnLabel, getEditable and GetColumnParams, which all use the same
 * 41-column layout held in the static columnParams array. sessionSettings decides whether sizes
 * and quantities are shown in lots or in units. Market-depth prices come from the level 2 cache of
 * the parent multi cache when one is reachable from the instrument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using IDataCacheBusinessObject=com.bravoro.zendetro.cache.IDataCacheBusinessObject;

namespace com.bravoro.zendetro.cache
{
	public class BaseInformer:BaseItem, com.bravoro.zendetro.gui.element.ITableItem, IQuoteListener
	{
		/// <summary>
		/// Counter shared by all informers; each constructor takes the current value as its numId
		/// and then increments it, so every row gets its own ItemId.
		/// </summary>
		protected static int num = 0;
		/// <summary>
		/// Must stay equal to the length of columnParams, because ColumnCount reports it and
		/// GetColumnParams indexes the array directly with the column number.
		/// </summary>
		public const int COLUMNS_COUNT = 41;

		/// <summary>
		/// The position of each entry is the column number used by getValue, getColumnLabel,
		/// compareTo, getEditable and GetColumnParams, so inserting or reordering entries shifts
		/// every switch in this class.
		/// </summary>
		private static ColumnParams[] columnParams = {
														 new ColumnParams(
															"inf.instrum", Resources.getResource("inf.instrum"), Resources.getResource("inf.instrum.descr"), 60,
															ColumnParams.STRING_COLUMN, true, true),
														 new ColumnParams(
															"inf.Company", Resources.getResource("inf.Company"), Resources.getResource("inf.Company.descr"), 110,
															ColumnParams.STRING_COLUMN, false, false,false),
														 new ColumnParams(
															"inf.Market", Resources.getResource("inf.Market"), Resources.getResource("inf.Market.descr"), 40,
															ColumnParams.STRING_COLUMN, false, false,true),
														 new ColumnParams(
															"inf.Last", Resources.getResource("inf.Last"), Resources.getResource("inf.Last.descr"), 60,
															ColumnParams.PRICE_COLUMN, false, true),
														 new ColumnParams(
															 "inf.LastSize", Resources.getResource("inf.LastSize"), Resources.getResource("inf.LastSize.descr"), 60,
															 ColumnParams.PRICE_COLUMN, false),
														 new ColumnParams(
															"inf.date", Resources.getResource("inf.date"), Resources.getResource("inf.date.descr"), 60,
															ColumnParams.DATE_COLUMN, false, true),
														 new ColumnParams(
															"inf.Time", Resources.getResource("inf.Time"), Resources.getResource("inf.Time.descr"), 60,
															ColumnParams.TIME_COLUMN, false, true),
			                                             new ColumnParams(
															"inf.volume", Resources.getResource("inf.volume"), Resources.getResource("inf.volume.descr"), 60,
															ColumnParams.INTEGER_COLUMN, true, true),
														 new ColumnParams(
															"inf.bid", Resources.getResource("inf.bid"), Resources.getResource("inf.bid.descr"), 60,
															ColumnParams.PRICE_COLUMN, false, true),
														 new ColumnParams(
															"inf.BidSize", Resources.getResource("inf.BidSize"), Resources.getResource("inf.BidSize.descr"), 70,
															ColumnParams.PRICE_COLUMN, true),

														 new ColumnParams(
															"inf.ask", Resources.getResource("inf.ask"), Resources.getResource("inf.ask.descr"), 70,
															ColumnParams.PRICE_COLUMN, false, true),
														 new ColumnParams(
															"inf.AskSize", Resources.getResource("inf.AskSize"), Resources.getResource("inf.AskSize.descr"), 70,
															ColumnParams.PRICE_COLUMN, true),
														 new ColumnParams(
															"inf.change", Resources.getResource("inf.change"), Resources.getResource("inf.change.descr"), 70,
															ColumnParams.PERCENT_COLUMN, false, true),
														 new ColumnParams(
															"inf.changepr", Resources.getResource("inf.changepr"), Resources.getResource("inf.changepr.descr"), 70,
															ColumnParams.PERCENT_COLUMN, false, true),
														 new ColumnParams(
															"inf.open", Resources.getResource("inf.open"), Resources.getResource("inf.open.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.hight", Resources.getResource("inf.hight"), Resources.getResource("inf.hight.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.low", Resources.getResource("inf.low"), Resources.getResource("inf.low.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.PrevClose", Resources.getResource("inf.PrevClose"), Resources.getResource("inf.PrevClose.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.Flags", Resources.getResource("inf.Flags"), Resources.getResource("inf.Flags.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.ContractSize", Resources.getResource("inf.ContractSize"), Resources.getResource("inf.ContractSize.descr"), 70,
															ColumnParams.STRING_COLUMN, false, false,true),
														 new ColumnParams(
															"inf.MarginMult", Resources.getResource("inf.MarginMult"), Resources.getResource("inf.MarginMult.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.PutCall", Resources.getResource("inf.PutCall"), Resources.getResource("inf.PutCall.descr"), 70,
															ColumnParams.STRING_COLUMN, false, false,true),
														 new ColumnParams(
															"inf.ExpMonth", Resources.getResource("inf.ExpMonth"), Resources.getResource("inf.ExpMonth.descr"), 70,
															ColumnParams.STRING_COLUMN, false, false,true),
														 new ColumnParams(
															"inf.ExpYear", Resources.getResource("inf.ExpYear"), Resources.getResource("inf.ExpYear.descr"), 70,
															ColumnParams.STRING_COLUMN, false, false,true),
														 new ColumnParams(
															"inf.Underlier", Resources.getResource("inf.Underlier"), Resources.getResource("inf.Underlier.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.Comments", Resources.getResource("inf.Comments"), Resources.getResource("inf.Comments.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.Basis", Resources.getResource("inf.Basis"), Resources.getResource("inf.Basis.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.Quantity", Resources.getResource("inf.Quantity"), Resources.getResource("inf.Quantity.descr"), 70,
															ColumnParams.INTEGER_COLUMN, true),
														 new ColumnParams(
															"inf.Tick", Resources.getResource("inf.Tick"), Resources.getResource("inf.Tick.descr"), 70,
															ColumnParams.ICON_COLUMN, false),
														 new ColumnParams(
															"inf.TradeTrend", Resources.getResource("inf.TradeTrend"), Resources.getResource("inf.TradeTrend.descr"), 70,
															ColumnParams.ICON_COLUMN, false),
														 new ColumnParams(
															"inf.Range", Resources.getResource("inf.Range"), Resources.getResource("inf.Range.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.RangePr", Resources.getResource("inf.RangePr"), Resources.getResource("inf.RangePr.descr"), 70,
															ColumnParams.STRING_COLUMN, false),														
														 new ColumnParams(
															"inf.Profit", Resources.getResource("inf.Profit"), Resources.getResource("inf.Profit.descr"), 70,
															ColumnParams.PERCENT_COLUMN, false),
														 new ColumnParams(
															"inf.ProfitPr", Resources.getResource("inf.ProfitPr."), Resources.getResource("inf.ProfitPr.descr"), 70,
															ColumnParams.PERCENT_COLUMN, false),
														 new ColumnParams(
															"inf.TotProfit", Resources.getResource("inf.TotProfit"), Resources.getResource("inf.TotProfit.descr"), 70,
															ColumnParams.INTEGER_COLUMN, true),
														 new ColumnParams(
															"inf.PipValPetLot", Resources.getResource("inf.PipValPetLot"), Resources.getResource("inf.PipValPetLot.descr"), 70,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.strike", Resources.getResource("inf.strike"), Resources.getResource("inf.strike.descr"), 70,
															ColumnParams.STRING_COLUMN, false),														
														 new ColumnParams(
															"inf.Sell", Resources.getResource("inf.Sell"), Resources.getResource("inf.PipValPetLot.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.Buy", Resources.getResource("inf.Buy"), Resources.getResource("inf.strike.descr"), 70,
															ColumnParams.STRING_COLUMN, false, true),
														 new ColumnParams(
															"inf.Descr", Resources.getResource("inf.Descr"), Resources.getResource("inf.descr.descr"), 100,
															ColumnParams.STRING_COLUMN, false),
														 new ColumnParams(
															"inf.type", Resources.getResource("inf.type"), Resources.getResource("inf.type.descr"), 70,
															ColumnParams.STRING_COLUMN, false,true,true)
													 };

		protected int numId;
		protected string FInstrumentName;
		public string InstrumentName 
		{
			get {return FInstrumentName;}
		}
		public IInstrument instrument;
		protected BaseDataCache FDataCache;

		public float Bid;
		public float Ask;

		public float change;
		public float changepr;

		public float LastPice;
		public DateTime time;

		public int BidSize;
		public int AskSize;
		public int LastSize;

		public int Flags;
		public int ContractSize;
		public int PutCall;
		public int ExpMonth;
		public int ExpYear;
		public float PrevClose;

		public float Profit;
		public float ProfitPr;
		public float TotalProfit;

		public float PipValPetLot;
		public float Range;
		public float RangePr;

		public float StrikePrice;
		public float MarginMult;
		public string Market;
		public string Company;
		public string Underlier;

		public string Comments;
		public float Basis;
		public double Quantity;

		public string Tick;
		public string TradeTrend;

		/// <summary>
		/// Defaults kept if the resource lookup in the constructor throws.
		/// </summary>
		private string buyCaption="Buy",sellCaption="Sell";
		protected Quote1Message lastQuote;
		protected Quote3Message lastTrade;
		/// <summary>
		/// Stays false until the first Type 1 quote is accepted; until then getColumnLabel shows
		/// bid and ask as "not available".
		/// </summary>
		public bool isUpdated;

		/// <summary>
		/// Contains is checked before each add and remove, so a listener is held at most once.
		/// </summary>
		protected ArrayList listeners = new ArrayList(10);

		/// <summary>
		/// Empty means quotes from any market are accepted; otherwise newQuote drops Type 1
		/// messages whose Market differs, ignoring case, and getValue shows it after the name as
		/// "name:route".
		/// </summary>
		public string Route="";
		/// <summary>
		/// String fields start empty so that getValue and getColumnLabel return "" rather than null
		/// before any quote arrives; instrument is looked up by name only when a data cache is
		/// given and stays null otherwise.
		/// </summary>
		public BaseInformer(BaseDataCache dataCache, String instrumentName, SessionSettings sessionSettings)
			: base(sessionSettings)
		{
			FDataCache = dataCache;
			this.FInstrumentName = instrumentName;
			this.numId = num++;
			this.time = DateTime.Now;

			Market = "";
			Company = "";
			Underlier = "";
			Comments = "";
			Tick = "";
			TradeTrend = "";

			try {
				buyCaption=Resources.getResource("Buy");
				sellCaption = Resources.getResource("Sell");
			} catch{}

			if (dataCache != null) {
				this.instrument = dataCache.getInstrumentByName(instrumentName);
			}
		}


		/// <summary>
		/// Builds an informer with an empty instrument name.
		/// </summary>
		public BaseInformer(BaseDataCache dataCache, SessionSettings sessionSettings)
			: this(dataCache, string.Empty, sessionSettings)
		{
			
		}

		/// <summary>
		/// Finds the quote cache of the data cache's vendor, falls back to the parent's QCache,
		/// registers this informer with it, and returns the volume-weighted price for the quantity
		/// from the bid or ask side of the level 2 book. Returns 0 when there is no instrument, no
		/// parent multi cache, no quote cache or no level 2 entry.
		/// </summary>
		private float getBidAskByMarketDepth(double quantity, bool isBid)
		{
			cash.Level2CashItem tmp = null;
			BaseDataCache dataCache = instrument != null ? ((IDataCacheBusinessObject)instrument).DataCache : null;
			if (dataCache != null && dataCache.ParentMultiCache != null)
			{
				var qCache = dataCache.ParentMultiCache.GetQuoteCache(dataCache.VendorName);
				if (qCache == null) qCache = dataCache.ParentMultiCache.QCache;
				if (qCache != null)
				{
					qCache.addListener(InstrumentName, this, 2);
					tmp = qCache.GetLevel2Cash(InstrumentName);
					if (tmp != null)
					{
						cash.Level2Collection l2 = isBid ? tmp.Bids : tmp.Asks;
						return l2.GetVWAPByQuantity(quantity);
					}
				}
			}
			return 0;
		}
		public float GetBidByMarketDepth(double quantity)
		{
			
			return getBidAskByMarketDepth(quantity, true);
		}

		public float GetAskByMarketDepth(double quantity)
		{
			return getBidAskByMarketDepth(quantity, false);
		}

		/// <summary>
		/// The numeric id as a string, for example "7" for the eighth informer created.
		/// </summary>
		public string ItemId
		{
			get { return "" + numId; }
		}

		public virtual int ColumnCount(Hashtable rulesTable)
		{
			return COLUMNS_COUNT;
		}

		public void addItemListener(IItemListener listener)
		{
			if (!listeners.Contains(listener))
				listeners.Add(listener);
		}

		public void removeItemListener(IItemListener listener)
		{
			if (listeners.Contains(listener))
				listeners.Remove(listener);
		}

		/// <summary>
		/// Passes this item to every listener in the order they were added.
		/// </summary>
		public virtual void fireUpdate()
		{
			IItemListener usedListener = null;

			try
			{
				for (int i = 0; i < listeners.Count; i++)
				{
					usedListener = (IItemListener) listeners[i];
					usedListener.updateItem(this);
				}
			}
			catch (Exception e)
			{

			}
		}

		/// <summary>
		/// Returns the raw cell value for a column, typed as string, int, long, float, double or
		/// DateTime; getColumnLabel and compareTo both branch on that type.
		/// </summary>
		public virtual object getValue(int column, Hashtable rulesTable)
		{

			switch (column)
			{
				case 0: //ETC
					return FInstrumentName+(string.IsNullOrEmpty(Route)?"":":"+Route);
				
				case 1: //Company
					return Company;
				
				case 2: // Market
					return Market;
				
				case 3: //Last
					return LastPice;
				
				case 4: //LastSize
					// Sizes are kept in lots; when lots are not shown they are multiplied by
					// ContractSize, so 3 lots with a contract size of 100 show as 300.
					return sessionSettings.ShowLots ? LastSize : LastSize * this.ContractSize;
				
				case 5: //Date
					// Date and Time return the same converted DateTime; getColumnLabel keeps only
					// the date or only the time part.
					return instrument != null ? Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache) : time;
				
				case 6: //Time
					return instrument != null ? Utils.getLocalTime(time,sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache) : time;
				
				case 7: //volume 
					return instrument != null ? (long)instrument.Volume : 0L;

				case 8: //bid
					return Bid;
				
				case 9://BidSize
					return sessionSettings.ShowLots ? BidSize : BidSize * this.ContractSize;
				
				case 10: //ask
					return Ask;
				
				case 11:
					//AskSize
					return sessionSettings.ShowLots ? AskSize : AskSize * this.ContractSize;
				
				case 12: //change
					return change;
				
				case 13: //change%
					return changepr;
				
				case 14: //open
					return instrument != null ? instrument.Open : 0f;
				
				case 15: //Hight
					return instrument != null ? instrument.Hight : 0f;
				
				case 16: //Low
					return instrument != null ? instrument.Low : 0f;
				
				case 17: //PrevClose
					return PrevClose;
				case 18: //Flags
					// Only the three known flag values map to a code; any other value shows an
					// empty cell.
					switch (Flags)
					{
						case Quote1Message.FLAGS_FIRM:
							return "S";
						case Quote1Message.FLAGS_NONFIRM:
							return "M";
						case Quote1Message.FLAGS_FIRMNONFIRM:
							return "SM";
						default:
							return "";
					}
				case 19://ContractSize
					return ContractSize;
				case 20://MarginMult
					return MarginMult;
				case 21://PutCall
					return PutCall;
				case 22://ExpMonth
					return this.ExpMonth;
				case 23://ExpYear
					return this.ExpYear;
				case 24://Umderlier
					return Underlier;
				case 25://Comments
					return Comments;
				case 26://Basis
					return Basis;
				case 27://Quantity
					// Quantity is a double in lots; without lots display it is multiplied by the
					// instrument's LotSize, and it is returned unchanged when there is no
					// instrument.
					return instrument != null ? (sessionSettings.ShowLots ? Quantity : Quantity * instrument.LotSize) : Quantity;
				case 28://Tick
					return Tick;
				case 29://TradeTrend
					return TradeTrend;
				case 30://Range
					return Range;
				case 31://RangePr
					return RangePr;
				case 32://Profit
					return Profit;
				case 33://ProfitPr
					return ProfitPr;
				case 34://TotalProfit
					return TotalProfit;
				case 35://PipValPetLot
					return PipValPetLot;
				case 36://StrikePrice
					return StrikePrice;
				case 37://Sell
					// The Sell and Buy cells show their captions only for a tradable instrument,
					// matching getEditable, which makes them buttons.
					if (instrument != null && instrument.IsTradable)
						return sellCaption;
					return "";
				case 38://Buy
					if (instrument != null && instrument.IsTradable)
						return buyCaption;
					return "";
				case 39://Descr
					return instrument == null ? "" : instrument.getCompanyName();
				case 40://type
					if (instrument != null && FDataCache != null)
					{
						var instTp = FDataCache.getInstrumentTypeById(instrument.TypeId);
						if (instTp != null)
							return instTp.Name;
					}
					return "";
				// Column numbers outside 0 to 40 yield 0.0f instead of throwing.
				default:
					return 0.0f;
			}
		}

		/// <summary>
		/// Returns the display text for a column and hands back the raw value through o, so the
		/// caller gets both from one getValue call.
		/// </summary>
		public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
		{
			o = getValue(column, rulesTable);
			
			switch (column)
			{
				case 5:

					if (instrument == null)
						return time.ToShortDateString();

					var t = Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache);
					return t.ToShortDateString();
				case 6:
					if (instrument == null)
						return time.ToLongTimeString();

					var t2 = Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)instrument).DataCache);
					return t2.ToLongTimeString();
				// The percent change is always shown with two decimals, skipping the float
				// formatting below.
				case 13:
					return changepr.ToString("F2");
			}


			// Bid and ask show a placeholder until a quote has set isUpdated.
			if (column == 8 || column == 10)
				if (!isUpdated)
					return Resources.getResource("not available");

			if (o is string)
			{
				if (o == null)
					return "";
				return o.ToString();
			}
			
			if (o is long)
			{
				
				// Integer and long values such as volume and sizes go through the instrument's
				// price formatting when an instrument is known.
				return instrument != null?instrument.formatPrice((long)o):o.ToString();
			}
			
			if (o is int)
			{
				
				return instrument != null?instrument.formatPrice((int)o):o.ToString();
			}
			
			if (o is float)
			{
				if (instrument != null) {					
					return instrument.formatPrice((float)o);
				} else {

					// Without an instrument, floats use four decimals, so 1.5 shows as "1.5000".
					return ((float)o).ToString("F4");
				}
			}

			// Quantity reaches here because its value is a double; in lots it prints as a plain
			// number, and in units with N0, for example 150000 as "150,000" under an English
			// culture.
			if (column == 27) // Quantity
			{
				if (sessionSettings.ShowLots)
					return ((float)(double)o).ToString();
				else 
					return ((float)(double)o).ToString("N0");
			}

			
			if (o is DateTime)
			{
				
				return ((DateTime)o).ToString();
			}
			if (o == null)
				return "";
			return o.ToString();
		}

		/// <summary>
		/// Compares this row with another row for sorting by a column, using the type of this row's
		/// value; the other row's value is cast to that same type.
		/// </summary>
		public int compareTo(int column, object obj)
		{
			ITableItem other = (ITableItem) obj;
			object o1 = getValue(column, null);
			object o2 = other.getValue(column, null);

			if (o1 is string)
				return ((string) o1).CompareTo("" + o2);
			if (o1 is int)
				return ((int) o1) - ((int) o2);
			// The float difference is scaled by 1000 and truncated, so 1.2345 against 1.2340 gives
			// 0.5, which becomes 0 and counts as equal.
			if (o1 is float)
				return (int) ((((float) o1) - ((float) o2))*1000);
			if (o1 is DateTime)
			{
				long ms1;
				long ms2;
				DateTime dt1;
				dt1 = ((DateTime) o1);
				ms1 = dt1.Ticks;

				DateTime dt2;
				dt2 = ((DateTime) o2);
				ms2 = dt2.Ticks;

				if (ms1 > ms2)
					return 1;

				if (ms1 < ms2)
					return -1;
				return 0;
			}
			if (o1 is long)
				return ((long) o1).CompareTo((long) o2);
			if (o1 is double)
				return ((double) o1).CompareTo((double) o2);
			return o1.ToString().CompareTo(o2.ToString());
		}

		/// <summary>
		/// Tells the grid whether a cell is editable and fills the ref parameters describing its
		/// editor; price columns only report the PRICE type and return false.
		/// </summary>
		public virtual bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply,Hashtable rulesTable)
		{
			switch (column)
			{

				case 3:
				case 8:
				case 10:
				case 14:
				case 15:
				case 16:
				case 17:
					
					dynPropType = DynProperty.PRICE;
					return false;
				case 0:
					//Instrument
					dynPropVal = FInstrumentName;
					dynPropType = DynProperty.INSTRUMENT;
					// Offers every instrument name from the application-wide multi data cache, not
					// just this informer's own cache.
					variants = BaseApplication.App.MultiDataCache.getSortedInstrumNamesWithIndexes();
					autoApply = false;
					return true;
				case 25:
					//Comments
					dynPropVal = Comments;
					dynPropType = DynProperty.STRING;
					return true;
				case 26:
					//Basis
					dynPropVal = 0.0M;
					dynPropType = DynProperty.DOUBLE;
					return true;
				case 27:
					//Quantity
					dynPropVal = Quantity;
					dynPropType = DynProperty.INTEGER;
					min = 0M;

					if (instrument != null)
					{
						// Reading these limits also resets Quantity to the cache's default amount
						// for the instrument each time the editor is prepared.
						presicion = ((IDataCacheBusinessObject)instrument).DataCache.getAmountPrecision(instrument.Name, sessionSettings);
						increment = (decimal) ((IDataCacheBusinessObject)instrument).DataCache.getAmountIncrement(instrument.Name);
						var tmpMin = ((decimal)((IDataCacheBusinessObject)instrument).DataCache.getMinAmount(instrument.Name, SessionSettings));
						var tmpMax = (decimal)((IDataCacheBusinessObject)instrument).DataCache.getMaxAmount(instrument.Name, SessionSettings);
						var tmpValue = (decimal)((IDataCacheBusinessObject)instrument).DataCache.getDefaultAmount(instrument.Name);
						Quantity = (double)tmpValue;
						// Convertation of lots => quantity
						if (!sessionSettings.ShowLots)
						{
							// The cache limits are in lots, so they are scaled to units when lots
							// are hidden; with LotSize 100, a range of 1 to 50 lots becomes 100 to
							// 5000 and the increment grows 100 times.
							tmpMin *= instrument.LotSize;
							tmpMax *= instrument.LotSize;

							increment = increment * instrument.LotSize;
						}
						min = tmpMin;
						max = tmpMax;
					}
					
					return true;
				case 37://Sell
					// Both trade columns are buttons, but they can be used only for a tradable
					// instrument.
					isButton = true;
					if (instrument != null && instrument.IsTradable)
						return true;
					return false;
				case 38://Buy
					isButton = true;
					if (instrument != null && instrument.IsTradable)
						return true;
					return false;
			}
			return false;
		}
		/// <summary>
		/// Returns the shared column description for index i and sets its Hidden flag from the data
		/// cache's rule set when a cache is present.
		/// </summary>
		public virtual ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			ColumnParams colParms = columnParams[i];
			if (FDataCache != null)
			{
				switch (i)
				{
					case 9://BidSize
					case 11://AskSize
					case 18://Flags
					case 20://MarginMult
					case 21://PutCall
					case 22://ExpMonth
					case 23://ExpYear
					case 24://Underlier
					case 25://Comments
					case 26://Basis
					case 27://Quantity
					case 28://Tick
					case 29://TradeTrend
					case 30://Range
					case 31://RangePr
					case 32://Profit
					case 33://ProfitPr
					case 34://TotalProfit
					case 35://PipValPetLot
					case 36://StrikePrice					
						// These columns get Hidden set to whether FUNCTION_FOREX_MODE is allowed
						// for the given rules.
						colParms.Hidden = FDataCache.RuleSet.isAllowed("FUNCTION_FOREX_MODE", rulesTable);
						break;
				}

				if (i == 37 || i == 38)
				{
					// The Sell and Buy buttons are hidden unless FUNCTION_TRADING is allowed.
					colParms.Hidden = !FDataCache.RuleSet.isAllowed("FUNCTION_TRADING", rulesTable);
				}
			}
			return colParms;
		}
		/// <summary>
		/// Type 1 messages update every quote field and notify listeners; Type 4 messages only
		/// extend TradeTrend and do not call fireUpdate, so the change shows with the next update.
		/// Other types are ignored.
		/// </summary>
		public virtual void newQuote(QuoteMessage mess)

		{

			if (mess.Type == 1)
			{
				var mes = (Quote1Message) mess;

				// When a route is set, quotes from other markets leave the row untouched.
				if (!string.IsNullOrEmpty(Route) && mes.Market.ToLower() != Route.ToLower()) {
					return;	
				}

					Bid = mes.Bid;
					Ask = mes.Ask;

				isUpdated = true;
				time = mes.cTime;

				Flags = mes.Flags;
				PutCall = mes.PutCall;
				ExpMonth = mes.ExpMonth;
				ExpYear = mes.ExpYear;
				MarginMult = mes.MarginMult;
				Underlier = mes.Underlier;
				StrikePrice = mes.StrikePrice;

				// Profit is computed before LastPice is taken from this message, so it uses the
				// last price of the previous quote. With Basis 100 and LastPice 110, Profit is 10,
				// ProfitPr is round(10 / 110 * 100, 2) = 9.09, and a Quantity of 5 gives
				// TotalProfit 50.
				if (Basis > 0)
				{
					Profit = LastPice - Basis;
					ProfitPr = (float)Math.Round((Profit / LastPice) * 100, 2);
					if (Quantity > 0)
					{
						TotalProfit = Profit * (float) Quantity;
					}
					else
					{
						TotalProfit = 0;
					}
				}
				else
				{
					Profit = 0;
					ProfitPr = 0;
				}

				// Forex symbols get LotSize times the type's price increment factor, rounded to
				// the instrument's precision; every other case stores -1.
				if (instrument != null && instrument.isForexSymbol())
				{
					InstrumentTypeSettings type = instrument.getInstrumentTypeSttings();
					if (type != null)
					{
						PipValPetLot = (float)Math.Round(instrument.LotSize * type.PriceIncKoef,instrument.getPrecision());
					}else
                    	PipValPetLot = -1;                   
				}else
					PipValPetLot = -1;

				


				Tick = mes.Tick;

				LastSize = mes.LastSize;
				// A zero last price in the message falls back to the bid.
				if (mes.LastPice != 0)
				{
					LastPice = mes.LastPice;
				}
				else
				{
					LastPice = Bid;
				}

				Market = "";
				// Market stays empty when the message has no market but the instrument has a type
				// name; in every other case it takes the message's market as it is.
				if (string.IsNullOrEmpty(mes.Market) && instrument != null &&
				    instrument.getInstrumentTypeName() != null &&
				    instrument.getInstrumentTypeName().Length > 0)
				{
					Market = "";
				}
				else
					Market = mes.Market;

				// Company comes from the message, then from the instrument, and is otherwise
				// empty.
				if (mes.Company != null && mes.Company.Length > 0)
				{
					Company = mes.Company;
				}
				else if (instrument != null)
				{
					Company = instrument.getCompanyName();
				}
				else
				{
					Company = "";
				}

				// Zero bid or ask sizes fall back to the last trade size.
				if (mes.BidSize != 0)
				{
					BidSize = mes.BidSize;
				}
				else
				{
					BidSize = mes.LastSize;
				}
				if (mes.AskSize != 0)
				{
					AskSize = mes.AskSize;
				}
				else
				{
					AskSize = mes.LastSize;
				}
				// A zero contract size falls back to the instrument's LotSize; with no instrument
				// the previous value is kept.
				if (mes.ContractSize != 0)
				{
					ContractSize = mes.ContractSize;
				}
				else if (instrument != null)
				{
					ContractSize = instrument.LotSize;
				}
				// PrevClose is filled only while it is 0, so the first non-zero value from the
				// message or the instrument's Close stays until ResetValue runs.
				if (PrevClose == 0)
				{
					if (mes.PrevClose != 0)
					{
						PrevClose = mes.PrevClose;
					}
					else if (instrument != null)
					{
						PrevClose = instrument.Close;
					}
				}
				change = mes.Change;
				changepr = mes.ChangePr;

				// Without range values in the message, Range is High minus Low and RangePr is
				// Range over High in percent; High 50 and Low 45 give Range 5 and RangePr 10.
				if (mes.Range != 0)
				{
					Range = mes.Range;
				}
				else if (instrument != null)
				{
					Range = instrument.Hight - instrument.Low;
				}

				if (mes.RangePr != 0)
				{
					RangePr = mes.RangePr;
				}
				else if (instrument != null)
				{
					RangePr = instrument.Hight > 0 ? (float)Math.Round(Range / instrument.Hight * 100, 2) : 0;
				}

				lastQuote = mes;
				fireUpdate();
			}
			else if (mess.Type == 4)
			{
				// Each trade after the first adds "^", "v" or "." for a price above, below or
				// equal to the previous trade. The first trade is only stored as the reference for
				// the next one.
				Quote3Message mes = (Quote3Message) mess;

				if (lastTrade != null)
				{
					float priceChange = mes.Price - lastTrade.Price;
					if (priceChange > 0)
					{
						TradeTrend += "^";
					}
					else if (priceChange < 0)
					{
						TradeTrend += "v";
					}
					else
					{
						TradeTrend += ".";
					}
					// Only the newest 10 symbols are kept; an 11th drops the oldest.
					if (TradeTrend.Length > 10)
					{
						TradeTrend = TradeTrend.Substring(TradeTrend.Length - 10);
					}
				}

				lastTrade = mes;
			}
		}

		/// <summary>
		/// Sets PrevClose again from the instrument's Close, or to 0 without an instrument, so the
		/// next quote can replace it when it is 0.
		/// </summary>
		protected void ResetValue()
		{
			PrevClose = instrument!=null?instrument.Close:0f;			
		}

		/// <summary>
		/// Shows the instrument's name when one was resolved.
		/// </summary>
		public override string ToString()
		{
			if (instrument != null)
			{
				return instrument.Name;
			}
			return base.ToString();
		}
	}
}
