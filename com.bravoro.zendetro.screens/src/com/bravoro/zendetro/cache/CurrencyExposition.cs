/*
 * Keeps one currency's exposure as a table row. Positions are stored by order number, and every
 * add or remove re-sums the amount over all held positions and then pushes the row to the
 * registered listeners. Table code reads the row through the column methods, where index 0 is the
 * currency code and 1 is the amount, matching the order of the column parameter array. Only the
 * constructor taking a currency sets the code and the formatter.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.cache
{
	
	public class CurrencyExposition:ITableItem
	{
		/// <summary>
		/// Listeners that fireUpdate calls with this item; addItemListener keeps each listener only
		/// once.
		/// </summary>
		private ArrayList listeners = ArrayList.Synchronized(new ArrayList(10));
		
		/// <summary>
		/// Positions keyed by OrderNumber, so a position added under an existing key replaces the
		/// old one rather than being counted twice.
		/// </summary>
		public System.Collections.Hashtable positions = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(10));
		private System.String currency;
		private float amount;
        private DecimalFormat df;
        private bool _isHeader;
        private string[] _headerColumns = new string[] { "" };
        /// <summary>
        /// Column definitions in the order of the ColCur indices. ColumnCount and GetColumnParams
        /// read from here, so a new column needs an entry here and a new case in each switch.
        /// </summary>
        private static ColumnParams[] _columnParams = { 
            new ColumnParams("exp.currency", Resources.getResource("exp.currency"), Resources.getResource("exp.currency.descr"), 100, 0, false, true, false), 
            new ColumnParams("exp.amount", Resources.getResource("exp.amount"), Resources.getResource("exp.amount.descr"), 96, 2, false, true , false)
       };

		/// <summary>
		/// Every cell of this row is read-only, and none of the ref outputs are set.
		/// </summary>
		public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton,ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			return false;
		}

        /// <summary>
        /// Sets the formatter used by getColumnLabel to a minimum and a maximum of four fraction
        /// digits.
        /// </summary>
        private void init()
        {
            df = Utils.DecimalFormat;
            df.setMinimumFractionDigits(4);
            df.setMaximumFractionDigits(4);
        }
		
		public virtual System.String Currency
		{
			get
			{
				return currency;
			}
		}
		
		public virtual float Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}
	
		public virtual int PositionCount
		{
			get
			{
				return positions.Count;
			}
		}
		
		public virtual System.String ItemId
		{
			get
			{
				return currency;
			}
		}

        public virtual int ColumnCount(Hashtable rulesTable)
        {
            return _columnParams.Length;
            
        }
		
		public CurrencyExposition(System.String currency)
		{
            init();
			this.currency = currency;
		}
		
		public CurrencyExposition()
		{
		}
		
		public virtual void  addPosition(Position position)
		{
			positions[position.OrderNumber] = position;
			recalcAmount();
		}
		
		/// <summary>
		/// Returns true once the last position is gone, which tells the caller the exposure is
		/// empty. Removing an unknown order number still recalculates and notifies.
		/// </summary>
		public virtual bool removePosition(Position position)
		{
			positions.Remove(position.OrderNumber);
			recalcAmount();
			return positions.Count == 0;
		}
		
		public virtual bool ContainsPosition(System.String orderNumber)
		{
			return positions.ContainsKey(orderNumber);
		}
		
		/// <summary>
		/// Rebuilds amount from zero rather than adjusting it. A position adds AmountExp1 when its
		/// instrument's Exp1 matches the currency ignoring case, otherwise AmountExp2 when
		/// ConstExp2 matches, otherwise nothing. For USD, a position with Exp1 usd and AmountExp1
		/// 100 plus one with ConstExp2 USD and AmountExp2 -40 gives 60.
		/// </summary>
		public  void  recalcAmount()
		{
			amount = 0;
			IEnumerator it = positions.Values.GetEnumerator();
			while (it.MoveNext())
			{
				Position pos = (Position) it.Current;
                if (isFiltered(pos))
                {
                    if (pos.Instrument.Exp1.ToUpper() == currency.ToUpper()) amount += pos.AmountExp1;
                    else if (pos.Instrument.ConstExp2.ToUpper() == currency.ToUpper()) amount += pos.AmountExp2;
                }
			}
			fireUpdate();
		}

        /// <summary>
        /// Admits every position, so recalcAmount counts all of them.
        /// </summary>
        public bool isFiltered(Position pos) { return true; }
		
		public virtual void  fireUpdate()
		{
			// Iterates over a copy of the list, so a listener may add or remove listeners inside
			// updateItem without breaking the loop.
			System.Collections.IEnumerator it = listeners.ToArray().GetEnumerator();
			while (it.MoveNext())
			{
				IItemListener l = (IItemListener) it.Current;
				l.updateItem(this);
			}
		}
		
		public  virtual void  addItemListener(IItemListener listener)
		{
			if (!listeners.Contains(listener))
			{
				listeners.Add(listener);
			}
		}
		
		public  virtual void  removeItemListener(IItemListener listener)
		{
			if (listeners.Contains(listener))
			{
				listeners.Remove(listener);
			}
		}

        public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
        {
            o=null;
            switch (column)
            {
                case ColCur.COLUMN_INDEX_CODE:
                    return currency;
 
                case ColCur.COLUMN_INDEX_AMOUNT:
                    // The text uses the four-digit formatter from init, while getValue returns the
                    // raw float.
                    return df.FormatDouble(amount);
  
                default:
                    throw (new System.ArgumentException("Illegal column number for CurrencyExposition")); 
            }
        }

        public virtual int compareTo(int column, Object obj)
        {
            CurrencyExposition currExp1 = (CurrencyExposition)obj;
            switch (column)
            {
                case ColCur.COLUMN_INDEX_CODE:
                    return String.CompareOrdinal(this.currency, currExp1.Currency);

                case ColCur.COLUMN_INDEX_AMOUNT:
                    // Equal amounts fall back to an ordinal code comparison, so two rows at 0
                    // always order EUR before USD.
                    if (this.amount > currExp1.Amount) return 1;
                    if (this.amount < currExp1.Amount) return -1;
                    return String.CompareOrdinal(this.currency, currExp1.Currency);

                default:
                    throw new ArgumentException("Illegal column number for CurrencyExposition: " + column);
            }
        }

        public virtual object getValue(int column, Hashtable rulesTable)
        {
              switch (column)
            {
                case ColCur.COLUMN_INDEX_CODE:
                    return currency;
 
                case ColCur.COLUMN_INDEX_AMOUNT:
                    return amount;
  
                default:
                    throw new ArgumentException("Illegal column number for CurrencyExposition: " + column);
            }
        }

        protected virtual String GetHeaderValue(int column)
        {
            return _headerColumns[column];
        }

        protected virtual string GetHeaderColumnLabel(int column)
        {
            return Resources.getResource(GetHeaderValue(column));
        }

        public bool IsHeader
        {
            get { return _isHeader; }
            set { _isHeader = value; }
        }
        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            return _columnParams[i];
        }
        private static class ColCur
        {
            public const int COLUMN_INDEX_CODE = 0x00;
            public const int COLUMN_INDEX_AMOUNT = 0x01;
        }
	}
	
}
