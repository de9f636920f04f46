/*
 * A table row type for a grid that exposes a fixed set of three column definitions through
 * ITableItem. Its data methods return constant results: an empty label and null object for every
 * column, 0 for every value, never editable, and 1 from every comparison. Listener registration
 * does nothing. Column count and column parameters both come from the static TableParams array.
 */
using System;
using System.Collections;
using System.ServiceModel;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    public class StrategyTradeItem : BaseItem, ITableItem
    {
        public StrategyTradeItem(SessionSettings sett)
            : base(sett)
        { }

        /// <summary>
        /// Every instance reports the same id, "d".
        /// </summary>
        public string ItemId
        {
            get { return "d"; }
        }

        /// <summary>
        /// The rule table is ignored, so the count is always TableParams.Length, which is 3.
        /// </summary>
        public int ColumnCount(Hashtable ruleTable)
        {
            return TableParams.Length;
        }
        public void addItemListener(IItemListener listener) { }

        public void removeItemListener(IItemListener listener) { }

        public string getColumnLabel(int column, Hashtable ruleTable, out object o)
        {
            o = null;
            return "";
        }

        public object getValue(int column, Hashtable ruleTable)
        { 
            return 0; 
        }

        /// <summary>
        /// Returns false without assigning any of the ref parameters, so the caller's values come
        /// back unchanged.
        /// </summary>
        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants,
            ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton,
            ref decimal min, ref decimal max, ref bool autoApply, Hashtable ruleTable)
        {
            return false;

        }


        /// <summary>
        /// Built once, when the type is initialised. The resource lookups for the captions run at
        /// that moment. Widths are 150, 100 and 200 for the date, string and default column types.
        /// </summary>
        static ColumnParams[] TableParams = new ColumnParams[]
		{

			new ColumnParams ("strategyTrade.date", Resources.getResource("news.received"), "News received",150,MarketDataGridColumnTypes.DateTime,false,true,false),
			new ColumnParams ("strategyTrade.datee", Resources.getResource("news.source"),  "News source",100,MarketDataGridColumnTypes.String,false,true,false),
			new ColumnParams ("strategyTrade.operation", Resources.getResource("news.subject"),  "News subject",200,MarketDataGridColumnTypes.Default,false,true,false),
			
		};

        /// <summary>
        /// Always returns 1 for any column and object, so a sort treats this item as greater than
        /// whatever it is compared with.
        /// </summary>
        public int compareTo(int column, object obj)
        {
            return 1;
        }

        /// <summary>
        /// Valid indexes are 0 to 2. Any other index throws IndexOutOfRangeException from the array
        /// access.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
        {
            return TableParams[i];
        }

    }
}
