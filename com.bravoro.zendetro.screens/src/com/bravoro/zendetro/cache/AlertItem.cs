/*
 * Wraps an Alert as a read-only table row. Each instance takes a running "#n" id from a counter
 * shared by all instances. The row label is built from the alert's fields plus localized resource
 * strings. Editing, listener registration and sorting do nothing: compareTo always returns 0.
 */
using System;
using com.bravoro.zendetro.cash.alerts;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	public class AlertItem : ITableItem
	{
		private Alert alert;
		public Alert Alert
		{
		    get { return alert; }
		}
		private string itemId="";
	    public AlertItem(Alert alert)
		{
			// Pre-increment makes the first item "#1". The static counter is only ever raised
			// here, so ids keep growing for as long as the process runs.
			itemId = "#" + ++almstId;
			this.alert = alert;
		}
	    #region ITableItem Members

		/// <summary>
		/// Reports nine columns, but getValue answers column 0 with the id and every other column
		/// with null.
		/// </summary>
		public int ColumnCount(System.Collections.Hashtable rulesTable)
		{
			return 9;
		}
	    public string ItemId
	    {
      		get { return itemId; }
		}
				private string[] sessionHeaderValues =
            new string[]
                {
                    ""
                };
		static int almstId = 0;
		
        public object getValue(int column, System.Collections.Hashtable rulesTable)
		{

			switch (column)
			{
				case 0: return this.ItemId;
				default: return null;
			}
		}

		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion
			, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, System.Collections.Hashtable rulesTable)
		{
			return false;
		}

		public void addItemListener(IItemListener listener)
		{

		}
    	public void removeItemListener(IItemListener listener)
		{

		}
	    public string getColumnLabel(int column, System.Collections.Hashtable rulesTable, out object o)
		{
			o = null;
			// The column argument is ignored, so every column gets the same text. The resource
			// keys are "alert.triggered." plus the lowercased Triggered text, and
			// "alert.checkmode" plus CheckMode with no separator between them.
			return alert.Name + " / " + alert.Symbol + " : " + alert.PeriodStr+"  "+
				Resources.getResource("alert.triggered." + alert.Triggered.ToString().ToLower())+"  "+
				Resources.getResource("alert.checkmode" + alert.CheckMode);
		}
    	public int compareTo(int column, object obj)
		{
			return 0;
		}
		#endregion
		#region ITableItem Members

		protected virtual string GetHeaderValue(int column)
		{
			// The array holds a single entry, so only column 0 works; any other column throws
			// IndexOutOfRangeException.
			return sessionHeaderValues[column];
		}

		protected virtual string GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(this.GetHeaderValue(column));
		}

		#endregion

		#region ITableItem Members

		private bool isHeader;
	    public bool IsHeader
		{
			get
			{
				return isHeader;
			}
			set
			{
				isHeader = value;
			}
		}

		#endregion

		#region ITableItem Members


		public ColumnParams GetColumnParams(int i, System.Collections.Hashtable rulesTable)
		{
			return null;
		}

		#endregion
	}
}
