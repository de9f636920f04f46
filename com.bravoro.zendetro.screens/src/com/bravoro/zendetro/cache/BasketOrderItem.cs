/*
 * Adapts a single BasketOrder to a sixteen-column table row (columns 0–15) by reading the order
 * and its instrument on demand, without caching them. getValue returns raw cell values,
 * getColumnLabel turns them into display text, and getEditable says whether a cell can be edited
 * and fills in the editor settings. compareTo sorts rows using getValue. The constructor
 * subscribes to the order's Update event, which re-raises each change to registered listeners
 * through fireUpdate until Dispose unsubscribes.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Collections;
using com.bravoro.zendetro;

namespace com.bravoro.zendetro.cache
{
    /// <summary>
    /// Row wrapper that holds a live reference to its order, so each read reflects the order's
    /// current state.
    /// </summary>
    public class BasketOrderItem : BaseItem, ITableItem, IDisposable, IDragItem
    {
        private BasketOrder order;
        private BaseApplication app;
        /// <summary>
        /// Registered listeners, kept free of duplicates by addItemListener.
        /// </summary>
        List<IItemListener> listeners = new List<IItemListener>(10);
        private DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
        string[] hdrVals = { "" };
        /// <summary>
        /// Backing flag for IsHeader; it starts false.
        /// </summary>
        bool mb_Header = false;


        /// <summary>
        /// Subscribes to order.Update at once, so the order keeps this item reachable until Dispose
        /// is called.
        /// </summary>
        public BasketOrderItem(BasketOrder basketOrder, BaseApplication application, SessionSettings sessionSettings)
            : base(sessionSettings)
        {
            order = basketOrder;
            app = application;
            order.Update += new EventHandler(on_Update);
        }

        public BasketOrder BasketOrder { get { return order; } }


        /// <summary>
        /// Returns whether a column is editable and sets, through the ref parameters, the editor's
        /// value, type, choice list and limits; any parameter a case does not assign keeps the
        /// caller's value.
        /// </summary>
        public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants,
            ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rt)
        {
            switch (column)
            {
                case 0:
                    {
                        // With no instrument, dynPropVal is left as passed in, but the cell is
                        // still reported editable.
                        if (order.Instrument != null)
                        {
                            dynPropVal = order.Instrument.Name;
                            // When the forex-mode rule allows it, the ticker must be picked from
                            // the sorted instrument names; otherwise free text is allowed.
                            if (order.Instrument.DataCache.RuleSet.isAllowed("FUNCTION_FOREX_MODE", rt))
                            {
                                variants = order.Instrument.DataCache.getSortedInstrumNames();
                                enableEditVariants = false;
                            }
                            else
                            {
                                enableEditVariants = true;
                            }
                        }
                        dynPropType = DynProperty.STRING;
                        autoApply = false;
                        return true;
                    }//TICKER
                case 1:
                    dynPropType = DynProperty.BOOLEAN;
                    dynPropVal = order.Active;
                    return true; //ACTIVE
                case 2:
                    dynPropVal = ((order.Company != null) ? (object)(order.Company) : (object)(""));
                    dynPropType = DynProperty.STRING;
                    return false;//COMPANY
                case 3:
                    dynPropVal = (Decimal)order.Price;//PRICE
                    // Decimal(lo, mid, hi, negative, scale) gives a minimum of 0.0 here; the
                    // maximum is (2 × 2^32 + 1410065408) / 10 = 10000000000 / 10 = 1000000000.0.
                    min = new Decimal(0, 0, 0, false, 1);
                    max = new Decimal(1410065408, 2, 0, false, 1);
                    presicion = order.GetPrecision();
                    increment = (Decimal)order.GetIncrement();
                    dynPropType = DynProperty.DOUBLE;
                    // Price is editable only for these three order type codes.
                    return order.Type == 10030 ||
                        order.Type == 10033 ||
                        order.Type == 10073;
                case 4://SIDE
                    variants = new string[] { Const.getBuySellStr(Const.VALUE_BUY), 
                        Const.getBuySellStr(Const.VALUE_SELL) };
                    enableEditVariants = false;
                    dynPropType = DynProperty.STRING;
                    dynPropVal = order.ActionStr;
                    return true;
                case 5: //S%
                    return false;
                case 6: //TYPE
                    dynPropType = DynProperty.STRING;
                    dynPropVal = order.TypeStr;
                    variants = new String[] { Const.getOrderTypeStr(10030),
                                Const.getOrderTypeStr(10073),
                                Const.getOrderTypeStr(10031)};
                    enableEditVariants = false;
                    return true;
                case 7://BID
                    return false;
                case 8://ASK
                    return false;
                case 9://LAST
                    return false;
                case 10://TOTAL
                    return false;
                case 11://QTY
                    dynPropType = DynProperty.DOUBLE;
                    // Unless lots are shown, the editor works in units: a lot size of 100 and a
                    // quantity of 3 give 300.
                    if (!this.sessionSettings.ShowLots && order.Instrument != null)
                        dynPropVal = (decimal)(order.Instrument.DataCache.getLotSize(order.Instrument.Name, rt) * order.Quantity);
                    else
                        dynPropVal = (decimal)order.Quantity;
                    return true;
                case 12:
                    return false;
                case 13:
                    return false;
                case 14:
                    dynPropVal = order.Locked;
                    dynPropType = DynProperty.BOOLEAN;
                    return true;
                case 15:
                    // Column 15 is edited as a button and is given no value.
                    isButton = true;
                    return true;
            }
            return false;
        }

        public virtual string ItemId
        {
            get { return order.ItemId; }
        }

        /// <summary>
        /// Matches columns 0–15 handled by getValue and getEditable.
        /// </summary>
        public virtual int ColumnCount(Hashtable rt)
        {
            return 16;
        }

        public override string ToString()
        {
            return order.ToString();
        }

        /// <summary>
        /// Adding a listener that is already registered does nothing.
        /// </summary>
        public virtual void addItemListener(IItemListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public virtual void removeItemListener(IItemListener listener)
        {
            if (listeners.Contains(listener))
                listeners.Remove(listener);
        }

        /// <summary>
        /// Gives the raw cell value; any column outside 0–15 throws ArgumentException.
        /// </summary>
        public virtual object getValue(int column, Hashtable rulesTable)
        {
            switch (column)
            {
                case 0://TICKER
                    return order.Instrument == null ? "" : order.Instrument.Name;
                case 1://ACTIVE
                    return order.Active;
                case 2://NAME
                    return order.Company == null ? "" : order.Company;
                case 3://LAST
                    return order.Price;
                case 4://SIDE

                    return order.ActionStr;
                case 5://Allocation %
                    return order.Percent;
                case 6://TYPE

                    return order.TypeStr;
                case 7://Bid
                    return order.Bid;
                case 8://Ask
                    return order.Ask;
                case 9://Last
                    return order.LastPrice;
                case 10://Subtotal
                    return order.Subtotal;
                case 11://QTY
                    return order.Quantity;
                case 12: //STATUS
                    return order.Status;
                case 13://EVENT
                    return order.Event;
                case 14:
                    return order.Locked;
                case 15:
                    return null;
            }
            // Columns 0–15 all return inside the switch, so only other numbers reach this throw.
            throw new ArgumentException("Illegal column number for BasketOrder: " + column);
        }

        /// <summary>
        /// Builds display text; value is always set to null.
        /// </summary>
        public virtual string getColumnLabel(int column, Hashtable rt, out object value)
        {
            value = null;
            Quote1Message q = null;
            if (order.Instrument != null)
                q = order.Instrument.LastQuote;
            IInstrument ins = order.Instrument;
            float fVal;
            switch (column)
            {
                case 0://TICKER
                    return getValue(column, rt).ToString();
                case 1://ACTIVE
                    if (!order.Active)
                        return "Not active";
                    else
                        return "Active";
                case 2://COMPANY
                    // The company label comes from the instrument's last quote, not from
                    // order.Company as in getValue.
                    if (q == null || q.Company == null)
                        return "";
                    return q.Company;
                case 3://PRICE
                    if (order.Instrument != null)
                        return order.Instrument.formatPrice(order.Price);
                    return order.Price.ToString();
                case 4://SIDE
                    return getValue(column, rt).ToString();
                case 5://ALLOCATION PERCENT
                    return order.Percent + " %";
                case 6://TYPE
                    return getValue(column, rt).ToString();
                case 7://BID
                case 8://ASK
                case 9://LAST
                    if (q == null || ins == null)
                        return "";
                    // The unboxing cast needs the boxed value to be exactly a float, or it throws
                    // InvalidCastException.
                    return ins.formatPrice((float)getValue(column, rt));
                case 10://SUBTOTAL
                    if (ins == null)
                        return getValue(column, rt).ToString();
                    return ins.formatPrice((float)getValue(column, rt));
                case 11://QTY

                    fVal = order.Quantity;
                    // In lot mode the raw quantity gets two decimals: 2.5 shows as "2.50".
                    if (sessionSettings.ShowLots)
                    {
                        fVal = order.Quantity;
                        return fVal.ToString("f2");
                    }
                    if (order.Instrument != null)
                    {

                        // In unit mode, quantity 2.5 with lot size 100 shows as "250"; with no
                        // instrument the raw quantity is rounded to whole units.
                        fVal = order.Quantity * order.Instrument.DataCache.getLotSize(order.Instrument.Name, rt);
                        return fVal.ToString("f0");
                    }
                    return fVal.ToString("f0");
                case 12: //STATUS
                case 13://EVENT
                    return getValue(column, rt).ToString();
                case 14:
                    if (!order.Locked)
                        return "";
                    return "Locked";
                case 15:
                    return Resources.getResource("submit_basket_single");
            }
            return "";
        }

        /// <summary>
        /// The type of this item's value picks the comparison, and the other item's value is cast
        /// to that same type; the rules table passed to getValue is null.
        /// </summary>
        public virtual int compareTo(int column, object obj)
        {
            ITableItem objItem = (ITableItem)obj;
            object o1 = getValue(column, null);
            object o2 = objItem.getValue(column, null);
            if (o1 is string)
                return ((string)o1).CompareTo((string)o2);
            if (o1 is int)
                return ((int)o1) - ((int)o2);
            if (o1 is float)
                return (int)(1000 * (((float)o1) - ((float)o2)));
            if (o1 is DateTime)
            {
                long index, compareToIndex;
                index = ((DateTime)o2).Ticks;
                compareToIndex = ((DateTime)o1).Ticks;
                // An earlier date in this item returns -1, giving ascending time order.
                if (index > compareToIndex)
                    return -1;
                else if (index < compareToIndex)
                    return 1;
                else
                    return 0;
            }
            // Any other value type falls back to comparing ToString text.
            return o1.ToString().CompareTo(o2.ToString());
        }

        /// <summary>
        /// If a listener throws, the loop ends and the exception is dropped, so the listeners after
        /// it miss that update.
        /// </summary>
        public virtual void fireUpdate()
        {
            try
            {
                foreach (IItemListener listener in listeners)
                    listener.updateItem(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A new delegate for the same method and target counts as equal to the one added in the
        /// constructor, so this removes that subscription.
        /// </summary>
        public void Dispose()
        {
            order.Update -= new EventHandler(on_Update);
        }


        /// <summary>
        /// Handler for the order's Update event; it relays the change to this item's listeners.
        /// </summary>
        void on_Update(object o, EventArgs ea)
        {
            fireUpdate();
        }

        public string Symbol
        {
            get
            {
                return order.Instrument == null ? "" : order.Instrument.Name;
            }
        }

        /// <summary>
        /// Returns the item itself as the underlying object.
        /// </summary>
        public object Base
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// hdrVals has a single entry, so only column 0 is in range; any other column throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected virtual string GetHeaderValue(int column)
        {
            return this.hdrVals[column];
        }


        /// <summary>
        /// Uses the header value as the resource key.
        /// </summary>
        protected virtual string GetHeaderColumnLabel(int column)
        {
            return Resources.getResource(GetHeaderValue(column));
        }

        public bool IsHeader
        {
            get
            {
                return mb_Header;
            }
            set
            {
                this.mb_Header = value;
            }
        }

        /// <summary>
        /// No column gets parameters; null is returned for every index.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable rt)
        {
            return null;
        }
    }
}
