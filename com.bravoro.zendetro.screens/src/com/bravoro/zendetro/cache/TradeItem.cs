/*
 * Holds one executed trade's time, action, price, amount, exchange and annotation as a read-only
 * table row. getValue maps column indices to these fields, getColumnLabel turns them into display
 * text with local time, instrument price formatting and whole-or-fractional amount formatting, and
 * compareTo orders two rows by the raw column values.
 */
namespace com.bravoro.zendetro.cache
{
	using System;
	using System.Collections;
	using com.bravoro.zendetro.gui.element;
	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro;

	public class TradeItem : BaseItem , ITableItem
	{
		protected ArrayList listeners = new ArrayList();
		protected string itemId;
		protected DateTime time;
		protected String action;
		IInstrument instrument;
		/// <summary>
		/// Empty, so GetHeaderValue has no column it can resolve.
		/// </summary>
		string[] header = new string[]{};

		float price;
		/// <summary>
		/// Kept as double so fractional sizes survive; getColumnLabel and compareTo treat it
		/// separately from float columns.
		/// </summary>
		double amount;
		String exchange;
		String annotation;

		protected bool header_;

		public TradeItem(string id,IInstrument instrument,DateTime time,String action,float Price,double Size,String Exchange,String annotation,SessionSettings sessionSettings) : base(sessionSettings)
		{
			this.itemId = id;
			this.instrument = instrument;
			this.time = time;
			this.action = action;
			this.price = Price;
			this.amount = Size;
			this.exchange = Exchange;
			this.annotation = annotation;

		}

		public string ItemId
		{
			get 
			{
				return itemId;
			}
		}
		public int ColumnCount(Hashtable rulesTable)
		{
			return 5;
		}
		public void addItemListener(IItemListener listener)
		{
			if(!listeners.Contains(listener))
				listeners.Add(listener);
		}
    
		public void removeItemListener(IItemListener listener)
		{
			if(listeners.Contains(listener))
				listeners.Remove(listener);
		}
    
		/// <summary>
		/// Any column outside 0 to 5 yields an empty string instead of throwing.
		/// </summary>
		public object getValue(int column, Hashtable rulesTable)
		{
			switch(column)
			{
				case 0:	
					return time;
				case 1:	
					return action;
				case 2:	
					return price;
				case 3:	
					return amount;
				case 4:	
					return exchange;
				case 5:	
					return annotation;
				default:
					return "";
			}
		}

		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			return false;
		}
    
		public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
		{
			o = getValue(column, rulesTable);
			// Column 0 is shifted to local time using the session settings and the instrument's
			// data cache.
			if(column == 0)
				return Utils.getLocalTime(time, sessionSettings, ((IDataCacheBusinessObject)this.instrument).DataCache).ToLongTimeString();
			else if(column == 2)
				return instrument.formatPrice(price);	
			else if(column == 3)
			{
				// A fractional part selects double formatting, e.g. 2.5, while 3.0 is shown
				// through the long formatter as 3.
				if((amount - ((int)amount))>0)
				{
					return Utils.DecimalFormat.FormatDouble(amount);
				}
				else
				{
					return Utils.DecimalFormat.FormatLong((long)amount);
				}
			}
			else
			{
			// Null text fields show as an empty string.
			if(o == null)
				return "";
			return o.ToString();
			}
		}

		public virtual int compareTo(int column, Object obj)
		{
            ITableItem item	= (ITableItem)obj;
  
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
				// Price differences are scaled by 1000 and truncated, so prices closer than 0.001
				// compare equal, e.g. 1.2345 against 1.2340 gives (int)0.5 = 0.
				return (int)(((float)o1-(float)o2)*1000);
			}
			else if(o1 is DateTime)
			{
			  	long d1,d2;
			  	DateTime d =	(DateTime)o2;
          
			  	d1 = d.Ticks;
			  	// Comparing ticks puts the earlier trade first.
			  	d2 = ((DateTime)o1).Ticks;
            
			  	if(d1 > d2)
			  		return -1;
			  	else if(d1 < d2)
			  		return 1;
			  	else
			  		return 0;
			}
		
			else if(o1 is double)
			{
				return ((double)o1).CompareTo((double)o2);
			}
		
			// Any other type falls back to comparing text, where "10"
			// sorts before "9".
			return o1.ToString().CompareTo(o2.ToString());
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
			// No column parameters are supplied for trade rows.
			return null;
		}
	}
}
