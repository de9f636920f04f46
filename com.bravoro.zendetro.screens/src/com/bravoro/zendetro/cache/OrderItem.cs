/*
 * Adapts one Order to a row of an order table. getValue returns each cell's raw typed value by
 * column index, getColumnLabel turns that value into display text, and compareTo sorts rows by the
 * raw values. GetColumnParams hands out per-column metadata from a static table built in the
 * static constructor, hiding some columns according to the rule set of whichever data cache was
 * given. The item subscribes to the order's Update event, moves the notification onto the GUI
 * thread, and forwards it to registered listeners through fireUpdate. Column positions in the
 * static table must match the case numbers in getValue, getColumnLabel and getEditable.
 */
namespace com.bravoro.zendetro.cache
{
    using System;
    using System.Collections;
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.gui.element;
    using com.bravoro.zendetro.util;

    public class OrderItem : BaseItem, ITableItem
    {
        // Fields
        private Order order;
        /// <summary>
        /// Set only by the MultiDataCache constructor. GetColumnParams falls back to it when
        /// baseDataCache is null.
        /// </summary>
        private MultiDataCache multiCache;
        /// <summary>
        /// Set only by the BaseDataCache constructor. When it is non-null, GetColumnParams prefers
        /// its RuleSet for column visibility.
        /// </summary>
        private BaseDataCache baseDataCache;
        /// <summary>
        /// Listeners notified by fireUpdate. addItemListener keeps each listener in here at most
        /// once.
        /// </summary>
        private ArrayList itemListeners = new ArrayList(10);
        /// <summary>
        /// One entry per column, in the order used by getValue. It is filled once by the static
        /// constructor.
        /// </summary>
        private static ColumnParams[] orderColumnParams;
        private bool isHeader = false;
        /// <summary>
        /// Holds only index 0, so GetHeaderValue in this class works only for column 0.
        /// </summary>
        private string[] headerTypes = new string[] { "" };

        #region Constructors

        public OrderItem(BaseDataCache baseDataCache, Order order, SessionSettings sessionSettings) : base(sessionSettings)
        {
            this.order = order;
            this.baseDataCache = baseDataCache;
            if (this.order != null)
            {
                // Subscribes so that changes to the order refresh this row. A null order is
                // allowed, and every cell then shows its empty default.
                this.order.Update += new EventHandler(handleOrderChange);
            }
        }

        public OrderItem(MultiDataCache multiCache, Order order, SessionSettings sessionSettings)
            : base(sessionSettings)
        {
            this.order = order;
            this.multiCache = multiCache;
            if (this.order != null)
            {
                this.order.Update += new EventHandler(handleOrderChange);
            }
        }

        #endregion Constructors

        #region Accessors

        public Order Order
        {
            get
            {
                return this.order;
            }
            set
            {
                if (this.order != null)
                {
                    // Detaches from the previous order before switching, so a replaced order no
                    // longer triggers updates for this row. Removal with a new delegate works
                    // because delegates for the same target and method compare equal.
                    this.order.Update -= new EventHandler(handleOrderChange);
                }
                this.order = value;
                if (this.order != null)
                {
                    this.order.Update += new EventHandler(handleOrderChange);
                }
            }
        }

        #endregion Accessors

        #region Methods

        private void handleOrderChange(object sender, EventArgs e)
        {
            // When a GUI invoker exists and the event arrived on another thread, the handler
            // re-posts itself through BeginInvoke and returns. The listeners in fireUpdate then
            // run on the GUI thread. With no invoker, they run on the calling thread.
            if (BaseApplication.App.FMainGUIInvoker != null && BaseApplication.App.FMainGUIInvoker.InvokeRequired)
            {
                BaseApplication.App.FMainGUIInvoker.BeginInvoke(new EventHandler(handleOrderChange), new object[] { sender, e });
                return;
            }
            this.fireUpdate();
        }

        public virtual object getValue(int column, Hashtable rulesTable)
        {
            switch (column)
            {
                case 0:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        // Symbol name, with ":route" appended when the data cache asks for routes.
                        // For example, symbol ABC with route R1 shows as "ABC:R1".
                        return order.Instrument.Name + (((DataCacheBusinessObject)order).DataCache.NeedShowRoute ? ":" + order.Route : "");
                    }
                }
                case 1:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.GetFullOperationName(true);
                    }
                }
                case 2:
                {
                    // Columns 2 and 3 return the same local DateTime, converted from the order's
                    // UTC time; getColumnLabel shows only the date part for one and only the time
                    // part for the other. With no order, the current time is shown.
                    return (order == null ? DateTime.Now : Utils.getLocalTime(order.UTCDateTime, sessionSettings, ((DataCacheBusinessObject)order).DataCache));
                }
                case 3:
                {
                    return (order == null ? DateTime.Now : Utils.getLocalTime(order.UTCDateTime, sessionSettings, ((DataCacheBusinessObject)order).DataCache));
                }
                case 4:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        // Order type 10031 bound to another order (BindTo is not "-1") gets a
                        // "Market Close for" text instead of the generic type name.
                        if (order.OrderType == 10031 && order.BindTo != "-1")
                        {
                            return ("Market Close for " + order.BindTo);
                        }
                        else
                        {
                            return Const.getOrderTypeStr(order.OrderType);
                        }
                    }
                }
                case 5:
                {
                    // A null order shows 0.
                    if (order == null)
                    {
                        return 0;
                    }
                    // Quantity is signed: buys stay positive and anything else becomes negative.
                    // An amount that is already negative keeps its sign instead of being flipped
                    // back. For example, a sell of 2 gives -2, a sell of -2 also gives -2, and a
                    // buy of 3 gives 3.
                    int sign = 1;

                    if (order.BuySell != Const.VALUE_BUY)
                    {
                        sign = -1;
                    }

                    if (order.Amount < 0 && sign < 0)
                    {
                        sign = 1;
                    }

                    if (!sessionSettings.ShowLots)
                    {
                        // When lots are not shown, the quantity is converted to units with the
                        // instrument's lot size and rounded to an int. For example, 2 lots of size
                        // 1000 on a sell give -2000.
                        return (int)Math.Round(order.Amount * order.Instrument.getLotSize(order.isOption(), order.PutCall)) * sign;
                    }
                    // In lot mode, the value keeps the type of Amount, so getColumnLabel has to
                    // handle both float and int.
                    return (order.Amount * sign);
                }
                case 6:
                {
                    return (order == null ? 0 : order.Price);
                }
                case 7:
                {
                    return (order == null ? 0 : order.StopLimit);
                }
                case 8:
                {
                    return (order == null ? 0 : order.CurPriceOpen);
                }
                case 9:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return Const.getTIFStr(order.TimeInForce);
                    }
                }
                case 10:
                {
                    if (order != null)
                    {
                        if (!sessionSettings.ShowLots)
                        {
                            // Filled quantity, converted to units and rounded when lots are
                            // hidden, in the same way as column 5 but unsigned.
                            return (int)Math.Round(order.SharesFilled * order.Instrument.getLotSize(order.isOption(), order.PutCall));
                        }
                        return (order.SharesFilled);
                    }
                    return 0;
                }
                case 11:
                {
                    if (order != null)
                    {
                        if (!sessionSettings.ShowLots)
                        {
                            // Remaining quantity is Amount minus SharesFilled. For example, amount
                            // 5 with 2 filled and lot size 100 shows 300 when lots are hidden.
                            return (int)Math.Round((order.Amount - order.SharesFilled) * order.Instrument.getLotSize(order.isOption(), order.PutCall));
                        }
                        return (order.Amount - order.SharesFilled);
                    }
                    return 0;
                }
                case 12:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.CurrentEvent;
                    }
                }
                case 13:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.Route;
                    }
                }
                case 14:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.Token;
                    }
                }
                case 15:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.FullOrderId;
                    }
                }
                case 0x10:
                {
                    if (order == null)
                    {
                        // Unlike most text columns, this one returns null for a missing order.
                        // getColumnLabel's default branch turns null into "".
                        return null;
                    }
                    else
                    {
                        return order.Account;
                    }
                }
                case 0x11:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.TraderID;
                    }
                }
                case 0x12:
                {
                    if (order == null)
                    {
                        return "";
                    }
                    else
                    {
                        return order.RemoteID;
                    }
                }
                case 0x13:
                {
                    // This column always holds an empty value.
                    return "";
                }
                case 20:
                {
                    if (order != null && order.Instrument != null && order.Instrument.LastQuote != null)
                    {
                        return order.Instrument.LastQuote.Market;
                    }
                    return "";
                }
                case 0x15:
                {
                    if (order != null && order.SLOrder != null)
                    {
                        return order.SLOrder.Price;
                    }
                    // With no linked stop-loss, a float 0 is returned. getColumnLabel then shows
                    // it as blank because the price is not positive.
                    return ((float)0);
                }
                case 0x16:
                {
                    if (order != null && order.TPOrder != null)
                    {
                        return order.TPOrder.Price;
                    }
                    return ((float)0);
                }
                case 0x17:
                {
                    if (order != null)
                    {
                        // "-1" means the order is not bound to another one, and it is shown as
                        // empty.
                        if (order.BindTo == "-1")
                        {
                            return "";
                        }
                        return order.BindTo;
                    }
                    return "";
                }
                case 0x18:
                {
                    return (order == null ? "" : order.Comment);
                }
                case 0x19:
                {
                    if ((order != null) && (order.Instrument != null) && (((DataCacheBusinessObject)order).DataCache != null))
                    {
                        // Instrument type name, with "/" and the put or call description added for
                        // options. A missing type or data cache gives "".
                        InstrumentType type = ((DataCacheBusinessObject)order).DataCache.getInstrumentTypeById(order.Instrument.TypeId);
                        if (type != null)
                        {
                            string str = "";
                            if (order.isOption())
                            {
                                str = "/" + Const.GetOptionDescription(order.PutCall);
                            }
                            return (type.Name + str);
                        }
                    }
                    return "";
                }
            }
            // Any column outside 0 to 25 ends up here, including calls made through getColumnLabel
            // and compareTo.
            throw new ArgumentException("Illegal column number for Order");
        }

        public static string GetItemId(Order order)
        {
            // Order number followed by the vendor name in parentheses, for example "123(V)". The
            // order and its data cache must be non-null.
            return order.OrderNumber + "(" + ((DataCacheBusinessObject)order).DataCache.VendorName + ")";
        }

        public virtual string ItemId
        {
            get
            {
                if (order == null)
                {
                    return "";
                }

                return GetItemId(this.order);
            }
        }

        public virtual int ColumnCount(Hashtable rulesTable)
        {
            // Always the full table length of 26; rulesTable is not used, and hidden columns are
            // still counted.
            return orderColumnParams.Length;
        }

        public virtual void addItemListener(IItemListener listener)
        {
            if (!this.itemListeners.Contains(listener))
            {
                this.itemListeners.Add(listener);
            }
        }

        public virtual void removeItemListener(IItemListener listener)
        {
            if (this.itemListeners.Contains(listener))
            {
                this.itemListeners.Remove(listener);
            }
        }

        public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
        {
            // The raw value is fetched first and returned through o, so an illegal column throws
            // here before any formatting takes place.
            o = getValue(column, rulesTable);

            switch (column)
            {
                case 2:
                {
                    DateTime dt = (DateTime)o;
                    return dt.ToShortDateString();
                }

                case 3:
                {
                    DateTime dt = (DateTime)o;
                    return dt.ToLongTimeString();
                }

                case 4:
                {
                    // When stop-loss/take-profit is allowed, this order's BindTo is looked up as a
                    // position. If this order is that position's stop-loss or take-profit, the
                    // Type cell says so, e.g. "S/L for 77". Otherwise the case breaks out to the
                    // plain value.
                    if (this.order != null && ((DataCacheBusinessObject)this.order).DataCache.RuleSet.isAllowed("FUNCTION_SLTP", rulesTable))
                    {
                        Order c = null;
                        try
                        {
                            c = ((DataCacheBusinessObject)order).DataCache.getPositionById(order.BindTo);
                        }
                        catch (System.Exception)
                        {
                        }
                        if (c != null)
                        {
                            if (c.SLOrder != null && c.SLOrder.OrderNumber == order.OrderNumber)
                            {
                                return "S/L for " + c.OrderNumber;
                            }
                            if (c.TPOrder != null && c.TPOrder.OrderNumber == order.OrderNumber)
                            {
                                return "T/P for " + c.OrderNumber;
                            }
                        }
                    }
                    break;
                }

                case 5:
                {
                    // A float quantity is shown as is in lot mode and with no decimals otherwise.
                    // An int, which unit mode produces, is formatted as a long.
                    if (o is float)
                    {
                        if (sessionSettings.ShowLots)
                        {
                            return ((float)o).ToString();
                        }
                        else
                        {
                            return ((float)o).ToString("N0");
                        }
                    }
                    else if (o is int)
                    {
                        return Utils.DecimalFormat.FormatLong((long)((int)o));
                    }
                    break;
                }
                case 10:
                case 11:
                {
                    if (o is float)
                    {
                        return Utils.DecimalFormat.FormatDouble((double)(float)o);
                    }
                    else if (o is int)
                    {
                        return Utils.DecimalFormat.FormatLong((long)((int)o));
                    }
                    break;
                }
                case 6:
                {
                    // Prices of zero or below show as blank instead of "0". The same rule applies
                    // to columns 7, 8, 21 and 22.
                    if (order != null && order.Price > 0)
                    {
                        return order.Instrument.formatPrice(order.Price);
                    }
                    return "";
                }
                case 7:
                {
                    if (order != null && order.StopLimit > 0)
                    {
                        return order.Instrument.formatPrice(order.StopLimit);
                    }
                    return "";
                }
                case 8:
                {
                    if (order != null && order.CurPriceOpen > 0)
                    {
                        return order.Instrument.formatPrice(order.CurPriceOpen);
                    }
                    return "";
                }
                case 21:
                {
                    if (order != null && order.SLOrder != null && order.SLOrder.Price > 0)
                    {
                        return order.Instrument.formatPrice(order.SLOrder.Price);
                    }
                    return "";
                }
                case 22:
                {
                    if (order != null && order != null && order.TPOrder != null && order.TPOrder.Price > 0)
                    {
                        return order.Instrument.formatPrice(order.TPOrder.Price);
                    }
                    return "";
                }
                default:
                {
                    // For other columns, strings pass through unchanged, while numbers are
                    // formatted as prices of the order's instrument. Without an order or
                    // instrument, ToString is used, and null shows as "".
                    if (order != null && order.Instrument != null)
                    {
                        if (o is string)
                        {
                            return (string)o;
                        }
                        if (o is int)
                        {
                            return order.Instrument.formatPrice((int)o);
                        }
                        if (o is float)
                        {
                            return order.Instrument.formatPrice((float)o);
                        }
                        if (o is DateTime)
                        {
                            return ((DateTime)o).ToString();
                        }
                    }
                    return (o == null ? "" : o.ToString());
                }
            }
            // Reached by the cases that break, such as column 4 when no stop-loss or take-profit
            // match is found, or a quantity of an unexpected type.
            return (o == null ? "" : o.ToString());
        }

        public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTabe)
        {
            // Price columns get the PRICE property type, but the method still returns false for
            // them. Only columns 21 and 22 can be editable.
            if (column == 8 || column == 6 || column == 7)
            {
                dynPropType = DynProperty.PRICE;
            }

            if (column == 21 || column == 22)
            {
                if (column == 21)
                {
                    if (order.SLOrder != null)
                    {
                        // The editor starts from the current stop-loss price, or from 0 when there
                        // is none.
                        dynPropVal = order.SLOrder.Price;
                    }
                    else
                    {
                        dynPropVal = 0;
                    }
                }

                if (column == 22)
                {
                    if (order.TPOrder != null)
                    {
                        dynPropVal = order.TPOrder.Price;
                    }
                    else
                    {
                        dynPropVal = 0;
                    }
                }

                // The editor bounds run from 0 to 10000. Precision and step come from the
                // instrument's data cache.
                dynPropType = DynProperty.DOUBLE_REMOVE;
                min = 0;

                if (order != null)
                {
                    presicion = (int)((IDataCacheBusinessObject)order.Instrument).DataCache.getPricePrecision(order.Instrument);
                    increment = (decimal)(float)((IDataCacheBusinessObject)order.Instrument).DataCache.getPriceIncrement(order.Instrument);
                    max = 10000;
                }

                // A market-close order bound to another order, or an order the data cache reports
                // as SL/TP itself, cannot have its own SL/TP edited.
                if ((order.OrderType == 10031 && order.BindTo != "-1") || ((DataCacheBusinessObject)order).DataCache.IsSLTP(order))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public virtual int compareTo(int column, object obj)
        {
            ITableItem item = (ITableItem)obj;
            // Both rows are read with a null rules table, and the other row's value is cast to the
            // type of this row's value. Both rows must therefore return the same type for the
            // column.
            object ownValue = this.getValue(column, null);
            object otherValue = item.getValue(column, null);
            if (ownValue is string)
            {
                return ((string)ownValue).CompareTo((string)otherValue);
            }
            if (ownValue is int)
            {
                return ((int)ownValue - (int)otherValue);
            }
            if (ownValue is float)
            {
                // The float difference is scaled by 1000 and truncated. For example, 1.2345
                // against 1.2340 gives about 0.5, which truncates to 0, so values closer than
                // 0.001 sort as equal.
                return (int)(((float)ownValue - (float)otherValue) * 1000f);
            }
            if (ownValue is DateTime)
            {
                // Dates are compared by ticks and give -1, 0 or 1.
                long otherTicks = ((DateTime)otherValue).Ticks;
                long ownTicks = ((DateTime)ownValue).Ticks;
                if (otherTicks > ownTicks)
                {
                    return -1;
                }
                if (otherTicks < ownTicks)
                {
                    return 1;
                }
                return 0;
            }
            // Any other type, such as the long values that columns 10 and 11 can hold, falls back
            // to comparing their string forms.
            return ownValue.ToString().CompareTo(otherValue.ToString());
        }

        public virtual void fireUpdate()
        {
            // Notifies listeners in the order they were added, passing this item to each one.
            IEnumerator enumerator = this.itemListeners.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ((IItemListener)enumerator.Current).updateItem(this);
            }
        }

        protected virtual string GetHeaderValue(int column)
        {
            return this.headerTypes[column];
        }

        protected virtual string GetHeaderColumnLabel(int column)
        {
            // Looks up the header value as a resource key to get a display label.
            return com.bravoro.zendetro.util.Resources.getResource(this.GetHeaderValue(column));
        }

        #endregion Methods

        #region Properties

        public bool IsHeader
        {
            get
            {
                return this.isHeader;
            }
            set
            {
                isHeader = value;
            }
        }

        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            // Starts from the shared static entry. The flags below are set both ways on each call,
            // so the Hidden value of the affected columns follows the current rules.
            ColumnParams columnParams = orderColumnParams[i];

            // Stop-loss and take-profit columns are visible only when FUNCTION_SLTP is allowed.
            // The rule is checked in baseDataCache's RuleSet when present, otherwise in
            // multiCache.
            if (i == 21 || i == 22)
            {
                if (baseDataCache != null)
                {
                    if (!baseDataCache.RuleSet.isAllowed("FUNCTION_SLTP", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }
                else
                {
                    if (!multiCache.isAllowed("FUNCTION_SLTP", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }
            }

            // The bind-to column depends on FUNCTION_BINDEDORDERS.
            if (i == 23)
            {
                if (baseDataCache != null)
                {
                    if (!baseDataCache.RuleSet.isAllowed("FUNCTION_BINDEDORDERS", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }
                else
                {
                    if (!multiCache.isAllowed("FUNCTION_BINDEDORDERS", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }
            }

            // Columns 7, 12 to 14 and 17 to 20 depend on FUNCTION_FOREX_MODE.
            if (i == 7 || (i >= 0xc && i <= 14) || (i >= 0x11 && i <= 20))
            {
                if (baseDataCache != null)
                {
                    if (!baseDataCache.RuleSet.isAllowed("FUNCTION_FOREX_MODE", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }
                else
                {
                    if (!multiCache.isAllowed("FUNCTION_FOREX_MODE", rulesTable))
                    {
                        columnParams.Hidden = true;
                    }
                    else
                    {
                        columnParams.Hidden = false;
                    }
                }


                if (baseDataCache != null)
                {
                    // Column 13 (route) is shown again when FUNCTION_USERSADMIN is allowed, even
                    // if forex mode hid it. For example, i = 13 with forex mode denied but
                    // users-admin allowed ends with Hidden false.
                    if (i == 13 && baseDataCache.RuleSet.isAllowed("FUNCTION_USERSADMIN", rulesTable))
                    {
                        columnParams.Hidden = false;
                    }
                }
                else
                {
                    if (i == 13 && multiCache.isAllowed("FUNCTION_USERSADMIN", rulesTable))
                    {
                        columnParams.Hidden = false;
                    }
                }
            }

            if (i == 6 || i == 7 || i == 8)
            {
                // Marks the three price columns for price formatting.
                columnParams.FormatPrice = true;
            }
            return columnParams;
        }

        #endregion Properties

        public override string ToString()
        {
            // The order number identifies the row; an item without an order uses the default
            // object text.
            if (order != null)
            {
                return order.OrderNumber;
            }
            else
            {
                return base.ToString();
            }
        }

        static OrderItem()
        {
            // Column definitions in index order, 26 in all (0 to 25). Adding, removing or moving
            // an entry shifts every later index, so the switch cases in getValue, getColumnLabel
            // and getEditable and the index checks in GetColumnParams must be changed to match.
            ColumnParams[] paramsArray1 = new ColumnParams[] { 
				new ColumnParams("Symbol", Resources.getResource("Symbol"), Resources.getResource("Symbol.descr"), 0x41, 0, true, true, true), 
				new ColumnParams("Action", Resources.getResource("Action"), Resources.getResource("Action.descr"), 0x41, 0, false, true, true), 
				new ColumnParams("Date", Resources.getResource("Date"), Resources.getResource("Date.descr"), 0x41, 10, false, true, true), 
				new ColumnParams("Time", Resources.getResource("Time"), Resources.getResource("Time.descr"), 0x41, 12, false, true, true), 
				new ColumnParams("Type", Resources.getResource("Type"), Resources.getResource("Type.descr"), 0x41, 0, false, true, true), 
				new ColumnParams("Quantity", Resources.getResource("Quantity"), Resources.getResource("Quantity.descr"), 0x41, 2, true, true, false), 
				new ColumnParams("inf.Price", Resources.getResource("inf.Price"), Resources.getResource("inf.Price.descr"), 0x41, 1, false, true, false), 
				new ColumnParams("inf.StopPr", Resources.getResource("inf.StopPr"), Resources.getResource("inf.StopPr.descr"), 0x41, 1, false, true, false), 
				new ColumnParams("alert.cur_price", Resources.getResource("alert.cur_price"), Resources.getResource("alert.cur_price.descr"), 0x41, 1, false, true, false), 
				new ColumnParams("TIF", Resources.getResource("TIF"), Resources.getResource("TIF.descr"), 0x41, 0, false, true, true), 
				new ColumnParams("Qty. Filled", Resources.getResource("Qty. Filled"), Resources.getResource("Qty. Filled.descr"), 0x41, 1, true, true, true), 
				new ColumnParams("Qty. Remaining", Resources.getResource("Qty. Remaining"), Resources.getResource("Qty. Remaining.descr"), 0x41, 1, true, false, true), 
				new ColumnParams("Event", Resources.getResource("Event"), Resources.getResource("Event.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("order.route", Resources.getResource("order.route"), Resources.getResource("order.route.descr"), 0x41, 0, false, true, true), 
				new ColumnParams("Token", Resources.getResource("Token"), Resources.getResource("Token.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("Reference", Resources.getResource("Reference"), Resources.getResource("Reference.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("Account", Resources.getResource("Account"), Resources.getResource("Account.descr"), 0x41, 0, false, true, true), 
				new ColumnParams("Trader ID", Resources.getResource("Trader ID"), Resources.getResource("Trader ID.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("Remote ID", Resources.getResource("Remote ID"), Resources.getResource("Remote ID.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("Ct. Ahead", Resources.getResource("Ct. Ahead"), Resources.getResource("Ct. Ahead.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("inf.Market", Resources.getResource("inf.Market"), Resources.getResource("inf.Market.descr"), 0x41, 0, false, true, false), 
				new ColumnParams("sl", Resources.getResource("sl"), Resources.getResource("sl.descr"), 0x41, 3, false, true, false),
                new ColumnParams("tp", Resources.getResource("tp"), Resources.getResource("tp.descr"), 0x41, 3, false, true, false), 
                new ColumnParams("order.bind_to", Resources.getResource("order.bind_to"), Resources.getResource("order.bind_to.descr"), 0x41, 0, false, true, false), 
                new ColumnParams("order.comments", Resources.getResource("order.comments"), Resources.getResource("order.comments.descr"), 0x41, 0, false, true, false), 
                new ColumnParams("inf.type", Resources.getResource("inf.type"), Resources.getResource("inf.type.descr"), 70, 0, false, true, true)
            };
            orderColumnParams = paramsArray1;
        }
    }
}
