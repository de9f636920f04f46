/*
 * Presents one AutoBroker as a table row whose columns are the entries of its Properties list,
 * each read as a DynProperty. The values, labels and edit settings for column i all come from the
 * property at index i, so the column count follows the list's length. Sorting compares two rows'
 * values as strings, and no column parameters are supplied.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.cache
{
    public class AutoBrokerItem : ITableItem
    {
        
        private AutoBroker autoBroker;
        #region Constructor region
        /// <summary>
        /// An item built this way has no broker, so every member except AddItemListener and
        /// RemoveItemListener dereferences null.
        /// </summary>
        public AutoBrokerItem()
        {
        }
        public AutoBrokerItem(AutoBroker autoBroker)
            : this()
        {
            this.autoBroker = autoBroker;
        }
        #endregion
        #region Properties region
        public String ItemId
        {
            get
            {
                return autoBroker.Id + "";
            }
        }

        public AutoBroker AutoBroker
        {
            get
            {
                return autoBroker;
            }
        }
        #endregion
        #region Methods region
        public int ColumnCount(Hashtable ruleTable)
        {
            return autoBroker.Properties.Count;
        }
        public void addItemListener(IItemListener listener) { }

        public void removeItemListener(IItemListener listener) { }
        #endregion

        #region ITableItem Members
        #region methods:
        #region getColumnLabel
        public string getColumnLabel(int column, Hashtable ruleTable, out object o)
        {
            o = null;
            // Calls ToString on the property value, so a null value throws NullReferenceException.
            return getValue(column, ruleTable).ToString();
        }
        #endregion
        #region getValue
        public object getValue(int column, Hashtable ruleTable)
        {
            return ((DynProperty)autoBroker.Properties[column]).Value;
        }
        #endregion
        #region getEditable
        public bool getEditable(int column, ref object initValue, ref int dynPropType,
            ref string[] variants, ref bool enableEditVariants, ref int presicion,
            ref decimal increment, ref bool isButton, ref decimal min, ref decimal max,
            ref bool autoApply, Hashtable ruleTable)
        {
            // Only the value, type, variants and variant-editing flag are copied from the
            // property. The precision, increment, button, range and autoApply arguments are
            // returned as the caller passed them.
            DynProperty prop = (DynProperty)autoBroker.Properties[column];
            initValue = prop.Value;
            dynPropType = prop.Type;
            variants = prop.Variants;
            enableEditVariants = prop.EnableEditVariant;
            return prop.IsEditable;
        }
        #endregion
        #region compareTo
        public int compareTo(int column, Object obj)
        {
            object value = getValue(column, null);
            object compareValue = ((ITableItem)obj).getValue(column, null);
            // Both values are cast to String. A non-string value throws InvalidCastException, and
            // a null value on this row throws NullReferenceException.
            return ((String)value).CompareTo((String)compareValue);
        }
        public ColumnParams GetColumnParams(int i, Hashtable ruleTable)
        {
            // Returns null for every column.
            return null;
        }
        #endregion
        #endregion

        #endregion
    }
}
