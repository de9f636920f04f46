/*
 * Presents a Strategy as one row of a 16-column table. Each column number is used directly as an
 * index into strategy.FullProperties, so getEditable, getValue, getColumnLabel and compareTo all
 * read the same property for the same column. getColumnLabel and compareTo build on getValue,
 * which turns tick counts into local DateTime values and turns the column 3 period into its name
 * before formatting or sorting. Most members read strategy, so they need an item built with the
 * Strategy constructor; the parameterless one leaves it null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
    public class StrategyItem : ITableItem
    {
        private Strategy strategy;
        private bool header = false;
        public Strategy Strategy
        {
            get
            {
                return strategy;
            }
        }
        public bool IsHeader
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }

        #region Всё для таблиц
        private static ColumnParams[] columns = new ColumnParams[] {
                new ColumnParams("<strateg_id>", Resources.getResource("events.date"), Resources.getResource("events.date.descr"), 100, 0, false, false, false),
                new ColumnParams("<strateg_name>", Resources.getResource("events.time"), Resources.getResource("events.time.descr"), 200, 0, false, true, false),
                new ColumnParams("<strateg_symbol>", Resources.getResource("events.action"), Resources.getResource("events.action.descr"), 150, 0, false, true, false),
                new ColumnParams("<strateg_period>", Resources.getResource("events.message"), Resources.getResource("events.message.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_enabled>", Resources.getResource("events.date"), Resources.getResource("events.date.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_amount>", Resources.getResource("events.time"), Resources.getResource("events.time.descr"), 100, 1, false, true, false),
                new ColumnParams("<strateg_direction>", Resources.getResource("events.action"), Resources.getResource("events.action.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_account>", Resources.getResource("events.message"), Resources.getResource("events.message.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_route>", Resources.getResource("events.date"), Resources.getResource("events.date.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_roundclock>", Resources.getResource("events.time"), Resources.getResource("events.time.descr"), 100, 120, false, false, false),
                new ColumnParams("<strateg_starttime>", Resources.getResource("events.action"), Resources.getResource("events.action.descr"), 100, 12, false, false, false),
                new ColumnParams("<strateg_endtime>", Resources.getResource("events.message"), Resources.getResource("events.message.descr"), 100, 12, false, false, false),
                new ColumnParams("<strateg_status>", Resources.getResource("events.date"), Resources.getResource("events.date.descr"), 100, 0, false, false, false),
                new ColumnParams("<strateg_wins>", Resources.getResource("events.time"), Resources.getResource("events.time.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_loss>", Resources.getResource("events.action"), Resources.getResource("events.action.descr"), 100, 0, false, true, false),
                new ColumnParams("<strateg_profit/loss>", Resources.getResource("events.message"), Resources.getResource("events.message.descr"), 100, 0, false, true, false) };
        /// <summary>
        /// rulesTable is ignored; i must lie in 0..15, the length of columns, or the array index
        /// throws.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            return columns[i];
        }

        public StrategyItem(Strategy strat)
        {
            strategy = strat;
        }

        public StrategyItem() { }
        #endregion

        public string ItemId
        {
            get
            {
                // Concatenation produces the string form of the strategy Id, which serves as the
                // row key.
                return strategy.Id + "";
            }
        }

        #region Наполнения таблиц
        /// <summary>
        /// The Contains check keeps each listener in the list at most once, using ArrayList
        /// equality.
        /// </summary>
        public void addItemListener(IItemListener listener)
        {
            if (!itemListemners.Contains(listener))
                itemListemners.Add(listener);
        }

        /// <summary>
        /// Removing a listener that was never added does nothing.
        /// </summary>
        public void removeItemListener(IItemListener listener)
        {
            if (itemListemners.Contains(listener))
                itemListemners.Remove(listener);
        }

        private ArrayList itemListemners = new ArrayList();
        #endregion

        #region Внутренние
        /// <summary>
        /// headerValues has a single entry, so only column 0 is valid here unless a subclass
        /// overrides this method.
        /// </summary>
        protected virtual string GetHeaderValue(int column)
        {
            return headerValues[column];
        }

        /// <summary>
        /// The stored header value is used as a resource key, not shown directly.
        /// </summary>
        protected virtual string GetHeaderColumnLabel(int column)
        {
            return Resources.getResource(GetHeaderValue(column));
        }

        private string[] headerValues = new string[] { "" };
        #endregion
        #region ITableItem Members
        /// <summary>
        /// Fixed at 16 to match the columns array, and FullProperties must hold at least as many
        /// entries in the same order.
        /// </summary>
        public int ColumnCount(Hashtable rulesTable)
        {
            return 16;
        }

        /// <summary>
        /// The property for the column always fills the ref outputs first. The return value then
        /// says whether the cell may be edited: columns 2 to 9 always, columns 10 and 11 only while
        /// TradeRoundClock is false, and all others never. For example, column 10 with
        /// TradeRoundClock true returns false.
        /// </summary>
        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref String[] variants,
            ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min,
            ref decimal max,ref Boolean autoApply, Hashtable rulesTable)
        {
            ArrayList props = strategy.FullProperties;
            DynProperty prop = (DynProperty)props[column];
            initValue = prop.Value;
            dynPropType = prop.Type;
            variants = prop.Variants;
            enableEditVariants = prop.EnableEditVariant;
            // Задается инструмент по имени
            if (column == 2)
            {
                // Column 2 offers the sorted instrument names and allows no free text, so only an
                // existing instrument can be chosen.
                variants = BaseApplication.App.MultiDataCache.getSortedInstrumNames();
                enableEditVariants = false;
                return true;
            }
            // Редактируется время
            if (column == 3)
            {
                // Column 3 lists the period names but still allows free typing.
                variants = Periods.GetPeriodNames();
                enableEditVariants = true;
                return true;
            }
            if ((column >= 4 && column <= 9) || ((column >= 10 && column <= 11) && ((!Strategy.TradeRoundClock))))
                return true;
            return false;
        }
        public object getValue(int column, Hashtable rulesTable)
        {
            DynProperty prop = (DynProperty)strategy.FullProperties[column];
            // For date, time, long and datetime properties, a long or double value is taken as a
            // tick count and turned into local time. A double is truncated to whole ticks first. A
            // value of any other type falls through unchanged.
            if (prop.Type == DynProperty.DATE || prop.Type == DynProperty.TIME || prop.Type == DynProperty.LONG || prop.Type == DynProperty.DATETIME)
            {
                if (prop.Value is long)
                    return new DateTime((long)prop.Value).ToLocalTime();
                else if (prop.Value is double)
                    return new DateTime((long)(double)prop.Value).ToLocalTime();
            }
            // Column 3 turns the stored int period into a display name, which needs strategy to be
            // a PTLIndicator or the cast throws.
            if (column == 3 && prop!=null)
                return Periods.getTicName((int)prop.Value, ((PTLIndicator)strategy).Parent.IsCustom);

            return prop.Value;
        }

        public string getColumnLabel(int column, Hashtable rulesTable, out object o)
        {
            o = null;
            DynProperty prop = (DynProperty)strategy.FullProperties[column];
            // The DateTime casts below depend on getValue having already turned the stored ticks
            // into a DateTime.
            Object obj = getValue(column, rulesTable);
            // Дата
            if (prop.Type == DynProperty.DATE)
            {
                DateTime date = (DateTime)obj;
                return date.ToShortDateString();
            }
            // Время
            if (prop.Type == DynProperty.TIME)
            {
                DateTime date = (DateTime)obj;
                return date.ToLongTimeString();
            }
            return obj.ToString();
        }

        /// <summary>
        /// Sorts by getValue of both items, passing null for rulesTable, and obj must be an
        /// ITableItem. The runtime type of this item's value picks the branch, and the other value
        /// is cast to that type. Ints are subtracted. Floats are subtracted, scaled by 1000 and
        /// truncated, so 1.0005 against 1.0 gives 0 and counts as equal. Any other type, doubles
        /// included, is compared by its text, so 10.0 sorts before 9.0.
        /// </summary>
        public virtual int compareTo(int column, Object obj)
        {
            ITableItem item = (ITableItem)obj;
            Object ownValue = getValue(column, null);
            Object otherValue = item.getValue(column, null);
            // Если значение - текст
            if (ownValue is String)
                return ((String)ownValue).CompareTo((String)otherValue);
            // Если значение - число
            if (ownValue is int)
                return (((int)ownValue) - (int)otherValue);
            // Если значение - вещественное
            if (ownValue is float)
                return (int)((((float)ownValue) - ((float)otherValue)) * 1000);
            // Время и дата одна
            if (ownValue is DateTime)
            {
                // A holds the other value and B this one, so an earlier own time gives -1 and
                // dates sort in ascending order.
                long A = ((DateTime)otherValue).Ticks;
                long B = ((DateTime)ownValue).Ticks;
                if (A > B) return -1;
                if (A < B) return 1;
                return 0;
            }

            return ownValue.ToString().CompareTo(otherValue.ToString());
        }
        #endregion
    }
}
