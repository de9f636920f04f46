/*
 * Generic table row built from an object array of cell values and a row id, stamped with its
 * creation time. Cell text comes from getColumnLabel, which formats ints and floats through the
 * optional instrument. compareTo orders rows by the runtime type of their cell values. Listeners
 * are kept in a synchronized list and told of changes through fireUpdate. The ITrade properties
 * describe the row as an event entry with fixed values, built from its id, creation time and
 * instrument name.
 */
using System;
using System.Collections;

using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	public class Report: ITableItem
	{
		/// <summary>
		/// Synchronized so that add and remove from different threads do not corrupt the list;
		/// fireUpdate iterates over a copy taken under that lock.
		/// </summary>
		private ArrayList m_listeners = ArrayList.Synchronized(new ArrayList(10));

		/// <summary>
		/// Buy-side codes grouped by tens: 0 to 2 open a position, 10 to 16 close, mutually open or
		/// close, roll back or modify one, the 20s create orders, the 30s modify them and the 40s
		/// remove them.
		/// </summary>
		public static readonly int POS_OPEN_MARKET_BUY    = 0;
		public static readonly int POS_OPEN_STOP_BUY      = 1;
		public static readonly int POS_OPEN_LIMIT_BUY     = 2;
		public static readonly int POS_CLOSE_MARKET_BUY   = 10;
		public static readonly int POS_CLOSE_STOP_BUY     = 11;
		public static readonly int POS_CLOSE_LIMIT_BUY    = 12;
		public static readonly int POS_MUTUAL_OPEN_BUY    = 13;
		public static readonly int POS_MUTUAL_CLOSE_BUY   = 14;
		public static readonly int POS_ROLLBACK_BUY       = 15;
		public static readonly int POS_MODIFY_BUY         = 16;
		public static readonly int CREATE_CLOSE_ORDER_STOP_BUY    = 21;
		public static readonly int CREATE_CLOSE_ORDER_LIMIT_BUY   = 22;
		public static readonly int CREATE_OPEN_ORDER_STOP_BUY     = 23;
		public static readonly int CREATE_OPEN_ORDER_LIMIT_BUY    = 24;
		public static readonly int MODIFY_OPEN_ORDER_STOP_BUY     = 31;
		public static readonly int MODIFY_OPEN_ORDER_LIMIT_BUY    = 32;
		public static readonly int MODIFY_CLOSE_ORDER_LIMIT_BUY   = 33;
		public static readonly int MODIFY_CLOSE_ORDER_STOP_BUY    = 34;
		public static readonly int REMOVE_CLOSE_ORDER_STOP_BUY    = 41;
		public static readonly int REMOVE_CLOSE_ORDER_LIMIT_BUY   = 42;
		public static readonly int REMOVE_OPEN_ORDER_STOP_BUY     = 43;
		public static readonly int REMOVE_OPEN_ORDER_LIMIT_BUY    = 44;
		
		/// <summary>
		/// The margin codes have no sell-side counterpart.
		/// </summary>
		public static readonly int MARGIN                         = 50;
		public static readonly int MARGIN_NOT_ENOUGHT             = 51;
		
		/// <summary>
		/// Each sell code is its buy code plus 1000, so POS_OPEN_LIMIT_BUY is 2 and
		/// POS_OPEN_LIMIT_SELL is 1002.
		/// </summary>
		public static readonly int POS_OPEN_MARKET_SELL   = 1000;
		public static readonly int POS_OPEN_STOP_SELL     = 1001;
		public static readonly int POS_OPEN_LIMIT_SELL    = 1002;
		public static readonly int POS_CLOSE_MARKET_SELL  = 1010;
		public static readonly int POS_CLOSE_STOP_SELL    = 1011;
		public static readonly int POS_CLOSE_LIMIT_SELL   = 1012;
		public static readonly int POS_MUTUAL_OPEN_SELL    = 1013;
		public static readonly int POS_MUTUAL_CLOSE_SELL   = 1014;
		public static readonly int POS_ROLLBACK_SELL      = 1015;
		public static readonly int POS_MODIFY_SELL        = 1016;
		public static readonly int CREATE_CLOSE_ORDER_STOP_SELL    = 1021;
		public static readonly int CREATE_CLOSE_ORDER_LIMIT_SELL   = 1022;
		public static readonly int CREATE_OPEN_ORDER_STOP_SELL     = 1023;
		public static readonly int CREATE_OPEN_ORDER_LIMIT_SELL    = 1024;
		public static readonly int MODIFY_OPEN_ORDER_STOP_SELL     = 1031;
		public static readonly int MODIFY_OPEN_ORDER_LIMIT_SELL    = 1032;
		public static readonly int MODIFY_CLOSE_ORDER_LIMIT_SELL   = 1033;
		public static readonly int MODIFY_CLOSE_ORDER_STOP_SELL    = 1034;
		public static readonly int REMOVE_CLOSE_ORDER_STOP_SELL    = 1041;
		public static readonly int REMOVE_CLOSE_ORDER_LIMIT_SELL   = 1042;
		public static readonly int REMOVE_OPEN_ORDER_STOP_SELL     = 1043;
		public static readonly int REMOVE_OPEN_ORDER_LIMIT_SELL    = 1044;


		/// <summary>
		/// Report rows are never editable.
		/// </summary>
		public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable) 
		{
			return false;
		}
		

		/// <summary>
		/// Cell values indexed by column; the array length is the column count.
		/// </summary>
		private object[] m_rows;
		private string m_rowId;
		private IInstrument m_instrument;
		private DateTime m_time;
		/// <summary>
		/// IInstrument associated with this entry. Can be null.
		/// </summary>
		public IInstrument Instrument
		{
			get { return m_instrument; }
			set { m_instrument = value; }
		}

		/// <summary>
		/// Time of item creation.
		/// </summary>
		public DateTime DateTime
		{
			get { return m_time; }
		}
		public virtual string ItemId
		{
			get { return m_rowId; }		
		}
		public virtual int ColumnCount(Hashtable rulesTable)
		{
			return m_rows.Length;
		}
		/// <summary>
		/// Replaces the whole row; listeners hear of it only when fireUpdate is called.
		/// </summary>
		public void setRows(object[] r)
		{
			m_rows = r;
		}

		public object[] getRows()
		{
			return m_rows;
		}

		public Report(object[] r,string rowId)
		{
			m_rows = r;
			m_rowId = rowId;
			// Creation time, later exposed through DateTime and ITradeTime.
			m_time = DateTime.Now;
		}

		/// <summary>
		/// Duplicates are skipped, so a listener gets one updateItem per fireUpdate.
		/// </summary>
		public virtual  void addItemListener(IItemListener listener)
		{
			if (!m_listeners.Contains(listener))
				m_listeners.Add(listener);
		}
		
		public virtual void removeItemListener(IItemListener listener)
		{
			if (m_listeners.Contains(listener)) 
				m_listeners.Remove(listener);
		}

		/// <summary>
		/// Column 0 holds a resource key and comes back translated; other cells are returned as
		/// stored. The column must be below ColumnCount.
		/// </summary>
		public virtual object getValue(int column, Hashtable rulesTable)
		{			
			if (column == 0 && m_rows[column] != null)
				return Resources.getResource(m_rows[column].ToString());
			return m_rows[column];	
		}

		/// <summary>
		/// o receives the raw value. Strings are returned as they are; ints and floats are
		/// price-formatted by the instrument when one is set and otherwise fall through to
		/// ToString; null gives "".
		/// </summary>
		public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
		{
			o = getValue(column,rulesTable);
			if (o is String) { return o.ToString(); }
			if (o is int && m_instrument != null) { return m_instrument.formatPrice((int)o); }
			if (o is float && m_instrument != null) { return m_instrument.formatPrice((float)o); }
			if (o is DateTime) { return ((DateTime)o).ToString(); }
			if (o == null) { return ""; }
			return o.ToString();
		}
		
		/// <summary>
		/// Compares the same column of two items, choosing by the type of this row's value. Strings
		/// use string.CompareTo, ints subtract, DateTimes compare ticks, and other types compare
		/// their ToString text. Any exception, for example when the other value has a different
		/// type, gives 0. rulesTable is passed as null.
		/// </summary>
		public virtual int compareTo(int column, object obj)
		{
			try
			{
				ITableItem another = (ITableItem)obj;
				object thisval = getValue(column, null);
				object thatval = another.getValue(column, null);
				if(thisval is string)
				{
					return ((string)thisval).CompareTo((string)thatval);
				}
				if(thisval is int)
				{
					return ((int)thisval)-((int)thatval);
				}
				if(thisval is float)
				{
					// The difference is scaled by 1000 and truncated, so 1.2345 against 1.2340
					// gives (int)0.5 = 0; values closer than 0.001 compare equal.
					return (int)(((float)thisval - (float)thatval) * 1000);
				}
				if(thisval is DateTime)
				{
					long anotherTime = ((DateTime)thatval).Ticks;
					long thisTime = ((DateTime)thisval).Ticks;
					if(anotherTime > thisTime)
					{
						return -1;
					}
					if(anotherTime < thisTime)
					{
						return 1;
					}
					return 0;
				}
				return thisval.ToString().CompareTo(thatval.ToString());
			}
			catch(Exception)
			{
				return 0;
			}
		}
		
		public virtual void fireUpdate()
		{
			// Because listeners are notified from a snapshot, one that adds or removes listeners
			// inside updateItem does not disturb this pass.
			System.Collections.IEnumerator lit = m_listeners.ToArray().GetEnumerator();
			while(lit.MoveNext())
			{
				IItemListener l = (IItemListener)lit.Current;
				l.updateItem(this);
			}
		}

		/// <summary>
		/// Empty here; subclasses can override it.
		/// </summary>
		public virtual void remove()
		{
		}

		#region ITradeable Members

		public virtual bool ITradeisOpen
		{
			get
			{
				return false;
			}
		}

		public virtual string ITradeDescription
		{
			get
			{
				object o;
				// Uses the translated column 0 text, so a first cell whose resource text is X
				// gives "Event[X]".
				return "Event["+getColumnLabel(0,null,out o)+"]";
			}
		}

		public virtual long ITradeTime
		{
			get
			{
				return m_time.Ticks;
			}
		}

		public virtual string ITradeSymbol
		{
			get
			{
				// Gives an empty string rather than null when there is no instrument or name.
				if (this.Instrument != null && this.Instrument.Name != null)
					return this.Instrument.Name;
				else
					return "";
			}
		}

		public virtual bool ITradeisStop
		{
			get
			{
				return false;
			}
		}

		public virtual byte ITradeType
		{
			get
			{
				return 5;
			}
		}

		public virtual float ITradePrice
		{
			get
			{
				return -1;
			}
		}

		public virtual float ITradeAmount
		{
			get
			{
				return 0;
			}
		}

		public virtual bool ITradeActive
		{
			get
			{
				return true;
			}
		}

		public virtual bool ITradeisBuy
		{
			get
			{
				return false;
			}
		}

		public virtual string ITradeId
		{
			get
			{
				// The trade id is the row id.
				return ItemId;
			}
		}

		#endregion

		protected virtual string GetHeaderValue(int column)
		{
			// m_headerParams holds a single "" entry, so only column 0 resolves unless a subclass
			// replaces the array.
			return m_headerParams[column];
		}

		protected virtual string GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(GetHeaderValue(column));
		}

		private bool m_isHeader = false;
		public bool IsHeader
		{
			get { return m_isHeader; }
			set { m_isHeader = value; }
		}

		public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			// Report rows supply no column metadata.
			return null;
		}

		protected string[] m_headerParams = new string[] {""};
	}
}
