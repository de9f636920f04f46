/*
 * Aggregates one instrument's open positions, keyed by order number, into the figures of one table
 * row: net and per-side amounts, average open prices, profit, gross and net exposure, pending
 * order amounts and margin. addPosition and removePosition change the shared positions table, and
 * recalcProfit then rebuilds every total from scratch and notifies registered listeners, which
 * read the row back through getValue and getColumnLabel. The object is itself a listener and
 * recalculates whenever a watched item reports an update. Column indices in getValue,
 * getColumnLabel and the static column table must stay aligned, because ColumnCount is taken from
 * that table's length.
 */
namespace com.bravoro.zendetro.cache
{
	using System;
	using com.bravoro.zendetro.gui.element;
	using System.Collections;
	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro;

	public class PositionBalance : BaseItem, ITableItem,IItemListener
	{
		public IInstrument instrument;

		/// <summary>
		/// Total buy and sell amounts; recalcProfit overwrites both from the positions table, so
		/// values set through the properties last only until the next recalculation.
		/// </summary>
		float buyPositions;
		float sellPositions;
		/// <summary>
		/// While recalcProfit runs these hold the sum of price times amount per side, and
		/// afterwards the amount-weighted average open price of that side.
		/// </summary>
		public float everbuyPositions = 0f;
		public float eversellPositions = 0f;
		/// <summary>
		/// The synchronized wrappers cover single calls only, which is why recalcProfit also locks
		/// SyncRoot while it enumerates the positions.
		/// </summary>
		protected ArrayList listeners = System.Collections.ArrayList.Synchronized(new ArrayList(10));
		/// <summary>
		/// Keyed by order number, so adding a position whose number is already present replaces the
		/// earlier entry instead of adding to it.
		/// </summary>
		public Hashtable positions = System.Collections.Hashtable.Synchronized(new Hashtable(10));
		float profit;
		/// <summary>
		/// exp sums exposition values of both sides (gross), while exposure adds buys, subtracts
		/// sells and ends as an absolute value (net).
		/// </summary>
		float exp;
		float exposure;

		public User SelectedUser;
		/// <summary>
		/// Holds a single entry, so only column 0 resolves in GetHeaderValue.
		/// </summary>
		private string[] header = new string[]{""};

		protected bool header_;

		public PositionBalance(IInstrument instrument,float buyPositions,float sellPositions,SessionSettings sessionSettings) : base(sessionSettings)
		{
			this.instrument = instrument;
			this.buyPositions = buyPositions;
			this.sellPositions = sellPositions;
		}

		/// <summary>
		/// Leaves instrument and sessionSettings unset; ItemId and most getValue columns
		/// dereference them.
		/// </summary>
		public PositionBalance() : base(null)
		{		
		}

#region Columns definition and implementation
	#region Private Hashtable(s)
		public virtual float BuyPositions
		{
			get {
				return buyPositions;
			}
			set {
				buyPositions = value;
			}
		}
        
		public virtual float SellPositions
		{
			get {
                return sellPositions;
			}
			set {
				sellPositions = value;
			}
		}

		public virtual float ProfitUSD
		{
			get {
				return profit;
			}
			set {
				profit = value;
			}
		}

		/// <summary>
		/// Counts distinct order numbers held, not the traded amount.
		/// </summary>
		public virtual int PositionCount
		{
			get {
				return positions.Count;
			}
		}
	#endregion
      
		public virtual string ItemId
		{
			get {
				return instrument.Name;
			}
		}
      
		public virtual int ColumnCount(Hashtable ruleTable)
		{
			return PositionBalance.positionBalanceColumns.Length;
		}

		public virtual void addPosition(Position position)
		{
			this.positions[((Order)position).OrderNumber] = position;
			recalcProfit();
			fireUpdate();
		}
        
		/// <summary>
		/// Returns true once the last position is gone, letting the caller discard an empty
		/// balance.
		/// </summary>
		public virtual bool removePosition(Position position)
		{
			this.positions.Remove(((Order)position).OrderNumber);
			recalcProfit();
			fireUpdate();
			return positions.Count==0;
		}

		public virtual bool ContainsPosition(string key)
		{
			return this.positions.ContainsKey(key);
		}

		/// <summary>
		/// Rebuilds all totals from zero on each call, so nothing drifts between adds and removes.
		/// Example: buys of 2 at 1.10 and 3 at 1.20 give buyPositions 5 and everbuyPositions (2.2 +
		/// 3.6) / 5 = 1.16.
		/// </summary>
		public void recalcProfit()
		{
            profit = 0f;
			exp = 0f;
			exposure = 0f;
			this.buyPositions = 0f;
			this.sellPositions = 0f;
			this.everbuyPositions = 0f;
			this.eversellPositions = 0f;
		
			lock(positions.SyncRoot)
			foreach(Position p in positions.Values) 
			{
				profit += p.getProfitValue(false);
				exp+= p.getExpositionValue(false);
				// Any side other than the buy constant is counted as a sell.
				if(((Order)p).BuySell == Const.VALUE_BUY)
				{
					this.buyPositions+= ((Order)p).Amount;
					this.everbuyPositions += ((Order)p).Price * ((Order)p).Amount;
					exposure += p.getExpositionValue(false);
				}
				else
				{
					this.sellPositions+=((Order)p).Amount;
					this.eversellPositions += ((Order)p).Price * ((Order)p).Amount;
					exposure -= p.getExpositionValue(false);
				}
			}
			// Example: buy exposure 500 and sell exposure 300 leave exp at 800 and exposure at
			// |500 - 300| = 200.
			exposure = Math.Abs(exposure);
			// A side with no amount keeps its average at 0 instead of dividing by zero.
			if(this.buyPositions > 0)
				this.everbuyPositions /= this.buyPositions;
			if(this.sellPositions > 0)
				this.eversellPositions /= this.sellPositions;

			fireUpdate();
		}

		public virtual void fireUpdate()
		{
			// Listeners are called in registration order, each receiving this balance.
			for(int i =0;i< this.listeners.Count; i++)
				((IItemListener)this.listeners[i]).updateItem(this);
		}

		static PositionBalance()
		{
			// Fourteen entries, indexed 0 to 13 in the same order as the getValue cases.
			positionBalanceColumns = new ColumnParams[]
				{
					new ColumnParams("instrument", Resources.getResource("instrument"), Resources.getResource("instrument"), 75, 11, true, true, false), 
					new ColumnParams("balance.net", Resources.getResource("balance.net"), Resources.getResource("balance.net"), 75, 2, true, true, false), 
					new ColumnParams("balance.everopen", Resources.getResource("balance.everopen"), Resources.getResource("balance.net"), 75, 1, false, true, false), 
					new ColumnParams("cur_price", Resources.getResource("cur_price"), Resources.getResource("cur_price.descr"), 75, 1, false, true, false), 
					new ColumnParams("balance.profit", Resources.getResource("balance.profit"), Resources.getResource("balance.profit"), 75, 2, true, true, false), 
					new ColumnParams("balance.buy", Resources.getResource("balance.buy"), Resources.getResource("balance.buy"), 75, 1, true, false, false), 
					new ColumnParams("balance.everbuy", Resources.getResource("balance.everbuy"), Resources.getResource("balance.everbuy"), 75, 1, false, false, false), 
					new ColumnParams("balance.sell", Resources.getResource("balance.sell"), Resources.getResource("balance.sell"), 75, 1, true, false, false), 
					new ColumnParams("balance.eversell", Resources.getResource("balance.eversell"), Resources.getResource("balance.eversell"), 75, 1, false, false, false), 
					new ColumnParams("balance.exposure", Resources.getResource("balance.exposure"), Resources.getResource("balance.exposure"), 75, 1, true, true, false), 
					new ColumnParams("balance.exposurenet", Resources.getResource("balance.exposurenet"), Resources.getResource("balance.exposurenet"), 75, 1, true, true, false), 
					new ColumnParams("inf.PendingBuyShares", Resources.getResource("inf.PendingBuyShares"), Resources.getResource("inf.PendingBuyShares.descr"), 75, 3, true, false, false), 
					new ColumnParams("inf.PendingSellShares", Resources.getResource("inf.PendingSellShares"), Resources.getResource("inf.PendingSellShares.descr"), 75, 3, true, false, false),
					new ColumnParams("gi.min_margin", Resources.getResource("gi.min_margin"), Resources.getResource("gi.min_margin.descr"), 75, 3, true, true, false)
				};
			// Shared formatter fixed at exactly two fraction digits.
			PositionBalance.nf = Utils.DecimalFormat;
			PositionBalance.nf.setMinimumFractionDigits(2);
			PositionBalance.nf.setMaximumFractionDigits(2);
		}
		public virtual object getValue(int column, Hashtable rulesTable)
		{
			switch(column)
			{
				case 0 : // instrument
					return instrument.Name;
				case 1 :
					// Without ShowLots the net lots are scaled by the instrument's lot size and
					// rounded to an int, e.g. 0.5 lots of size 100000 gives 50000.
					if(!this.sessionSettings.ShowLots)
						return (int)Math.Round(instrument.LotSize*(this.buyPositions-this.sellPositions));
					return this.buyPositions-this.sellPositions;
				case 2 : 
					// A flat position has no net open price; returning 0 also avoids dividing by
					// zero.
					if(this.buyPositions-this.sellPositions == 0)
						return 0f;
					// Cost-weighted net price: buy 3 at 1.20 and sell 1 at 1.30 give |(3.6 - 1.3)
					// / 2| = 1.15.
					return Math.Abs((this.buyPositions*this.everbuyPositions-
						this.sellPositions*this.eversellPositions)/(this.buyPositions-this.sellPositions));
				case 3 : 
					// A net long reads the Bid, a flat or short position the Ask; with no quote
					// yet the value is 0.
					if(this.buyPositions-this.sellPositions>0)
						return instrument.LastQuote!= null?instrument.LastQuote.Bid:0;
					return instrument.LastQuote!= null?instrument.LastQuote.Ask:0;
				case 4 :
					// With a selected user the profit is converted by that account's cross price.
					if(this.SelectedUser == null)
						return this.profit;
					else
						return this.profit * SelectedUser.Account.getCrossPrice();
				case 5 :
					if(!this.sessionSettings.ShowLots)
						return (int)Math.Round(instrument.LotSize*(this.buyPositions));
					return this.buyPositions;
				case 6 :
					return this.everbuyPositions;
				case 7 :
					if(!this.sessionSettings.ShowLots)
						return (int)Math.Round(instrument.LotSize*(this.sellPositions));
					return this.sellPositions;
				case 8 :
					return this.eversellPositions;
				case 9 :
					if(SelectedUser == null)
						return this.exp;
					else
						return exp*SelectedUser.Account.getCrossPrice();
                case 10 :
					if(SelectedUser == null)
						return this.exposure;
					else
						return exposure*SelectedUser.Account.getCrossPrice();
                case 11 :
					// Scans every active order in the application cache on each call, summing buy
					// amounts for this instrument's name; without an application it returns an int
					// 0 instead of a float.
					float pendBuy = 0;
					if(BaseApplication.App!=null)
					{
					ArrayList orders = BaseApplication.App.MultiDataCache.ActiveOrdersList(true);
					foreach (Order o in orders)
					{
						// Only orders that pass their own cache's CheckOrderParent are counted.
						if(((DataCacheBusinessObject)o).DataCache.CheckOrderParent(o) && o.BuySell == Const.VALUE_BUY && o.Instrument.Name == this.instrument.Name)
						{
							pendBuy += (float)o.Amount;
						}
					}
					return pendBuy;
					}
					else
						return 0;
				case 12 :
					float pendSell = 0;
					if(BaseApplication.App!=null)
					{
					ArrayList orders2 = BaseApplication.App.MultiDataCache.ActiveOrdersList(true);
					foreach (Order o in orders2)
					{
						// Same scan as column 11, but any order not on the buy side counts.
						if(((DataCacheBusinessObject)o).DataCache.CheckOrderParent(o) && o.BuySell != Const.VALUE_BUY && o.Instrument.Name == this.instrument.Name)
						{
							pendSell += (float)o.Amount;
						}
					}
					return pendSell;
					}
					else
						return 0;
				case 13:
					// Margin for this instrument's name comes from the instrument's data cache,
					// with a null account when no user is selected.
					float mm = ((IDataCacheBusinessObject)instrument).DataCache.getTotalMargin(this.SelectedUser == null? null : this.SelectedUser.Account,false,this.instrument.Name, 0f,Const.VALUE_BUY,true);
					return mm;
					
			}
            
			throw new ArgumentException("Illegal column number for PositionBalance");
		}
        
		public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
		{
			// The raw value is also returned through o so callers can reuse it without calling
			// getValue again.
			o = getValue(column, rulesTable);
			switch(column)
			{
					// numeric columns
				case 1 :
				case 5 :
				case 7 :
				case 11 :
				case 12 :
					// Amount columns yield a float in lot mode and an int otherwise; only the int
					// is passed through the decimal formatter.
					if (o is float) 
						return o+"";
					return Utils.DecimalFormat.FormatLong((long)(int)o);
				case 4 :
				case 9 :
				case 10 :
				case 13:
					// Money columns show two decimals plus a currency: the data cache's base
					// currency without a selected user, the account's base currency with one, and
					// "USD" only when instrument is null.
					if (SelectedUser == null)
						return BaseApplication.App.MultiDataCache.formatPriceInstrument((float)o, 2) + " " + (instrument != null? ((IDataCacheBusinessObject)instrument).DataCache.baseCurrency : "USD");				
					return BaseApplication.App.MultiDataCache.formatPriceInstrument((float)o, 2) + " " + (instrument != null? SelectedUser.Account.BaseCurrency : "USD");;
			}            
			// Other columns pick a format by the runtime type of the value.
			if(instrument != null)
			{
				if ((o is string))
				{
					return o.ToString();
				}
				else if (o is int )
				{
					return instrument.formatPrice((int)o);
				}
				else if  ( o is float ) 
				{
					return instrument.formatPrice((float)o);
				}
				else if (o is System.DateTime)
				{
					return o.ToString();            
				}
			}
			return o.ToString();
		}
        
		public virtual int compareTo(int column, Object obj)
		{
			// Both values are read with a null rules table, and obj must yield the same runtime
			// type for this column.
			ITableItem item	= (ITableItem )obj;
            object o1 = getValue(column, null);
			object o2 = item.getValue(column, null);

			if(o1 is string)
			{
				return ((string)o1).CompareTo((string)o2);
			}
			else if(o1 is int)
			{
				return ((int)o1-(int)o2);
			}
			else if(o1 is float)
			{
				// Float differences are reduced to their sign, so even tiny gaps order correctly.
				if (((float)o1-(float)o2) > 0)
					return 1;
                if (((float)o1-(float)o2) < 0)
					return -1;
				return 0;
			}
			else if(o1 is DateTime)
			{
				// Ticks are compared so that the earlier time sorts first.
				long d1,d2;
				DateTime d =	(DateTime)o2;
          
				d1 = d.Ticks;
				d2 = ((DateTime)o1).Ticks;
            
				if(d1 > d2)
					return -1;
				else if(d1 < d2)
					return 1;
				else
					return 0;
			}
		
			return o1.ToString().CompareTo(o2.ToString());

		}
#endregion

		public virtual void updateItem(ITableItem item)
		{
			// Any update from a watched item triggers a full rebuild, which in turn notifies this
			// balance's own listeners.
			recalcProfit();
		}
        
		/// <summary>
		/// Vozwraschaet znachenie ssotvetsvutschee zadannomu stolbzu
		/// </summary>
		protected virtual String GetHeaderValue(int column)
		{
			return header[column];
		}
		protected virtual String GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(GetHeaderValue(column));
		}

		public bool IsHeader
		{
			get
			{
				return header_;
			}
			set
			{
				this.header_ = value;
			}

		}

		public ColumnParams GetColumnParams(int i,Hashtable rulesTable)
		{
			return positionBalanceColumns[i];
		}
		/// <summary>
		/// Ignores a listener already registered, so it is never notified twice per update.
		/// </summary>
		public virtual void addItemListener(IItemListener listener)
		{
			if(!listeners.Contains(listener))
				listeners.Add(listener);
		}
    
		public virtual void removeItemListener(IItemListener listener)
		{
			if(listeners.Contains(listener))
				listeners.Remove(listener);
		}

		public override string ToString()
		{
			if(this.instrument!= null)
				return this.instrument.Name;
			return base.ToString ();
		}
		public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			return false;
		}

#region static fields
		static ColumnParams[] positionBalanceColumns;
		static DecimalFormat nf;
#endregion
	}
}
