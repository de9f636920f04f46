/*
 * Presents one order-history record as a sixteen-column table row. getValue yields raw cell values
 * from the record and the session settings, getColumnLabel turns them into display text, and
 * compareTo orders rows by those raw values. The item is built with either a multi or a base data
 * cache, and GetColumnParams asks whichever was given whether to hide the route, remote id,
 * time-in-force, trader and token columns. Column metadata comes from a static array shared by all
 * instances.
 */
using System;
using System.Collections;

using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.cache
{
	public class OrderHistoryItem : BaseItem, ITableItem
	{
		public OrderHistory OrderHistory
        {
            get
            {
                return this.orderHistory;
            }
        }
		private OrderHistory orderHistory;
		private BaseDataCache baseDataCache;
		private MultiDataCache multiDataCache;
		private String itemId = "";
		private ArrayList itemListeners;
		private static int itemCounter;

		public OrderHistoryItem(MultiDataCache dataCache, OrderHistory ordHist, SessionSettings sessionSettings) : base(sessionSettings)
		{
			this.itemListeners = new ArrayList();
			this.orderHistory = ordHist;
			// The static counter is shared by both constructors, so ids run "1", "2", ... across
			// all items in creation order.
			int num = OrderHistoryItem.itemCounter = OrderHistoryItem.itemCounter + 1;
			this.itemId = num.ToString();
			// Only this cache field is set here; GetColumnParams checks the multi cache first and
			// falls back to the base cache.
			this.multiDataCache = dataCache;
		}

		public OrderHistoryItem(BaseDataCache dataCache, OrderHistory ordHist, SessionSettings sessionSettings) : base(sessionSettings)
		{
			this.itemListeners = new ArrayList();
			this.orderHistory = ordHist;
			int num = OrderHistoryItem.itemCounter = OrderHistoryItem.itemCounter + 1;
			this.itemId = num.ToString();
			this.baseDataCache = dataCache;
		}

		public String ItemId
		{
            get
            {
                return this.itemId;
            }
        }

		public int ColumnCount(Hashtable rulesTable)
		{
			return 16;
		}

		public void addItemListener(IItemListener listener)
		{
			if (!this.itemListeners.Contains(listener))
			{
				this.itemListeners.Add(listener);
			}
		}

		public void removeItemListener(IItemListener listener)
		{
			if (this.itemListeners.Contains(listener))
			{
				this.itemListeners.Remove(listener);
			}
		}

		public System.Object getValue(int column, Hashtable rulesTable)
		{
			switch (column)
			{
				case 0:
					return this.orderHistory.Account.GetFullAccString(rulesTable);
				case 1:
					return this.orderHistory.Instrument.Name;
				case 2:
					return this.orderHistory.BuySell;
				case 3:
					// The "$Copy" marker is removed and the text trimmed before the resource
					// lookup, so "Cancel $Copy" looks up "Cancel".
					if (this.sessionSettings.ReplaceLiveOrdersInOrderbook)
					{
						String text = this.orderHistory.Event.Replace("$Copy", "");
						text = text.Trim();
						return Resources.getResource(text);
					}
					else
					{
						// Otherwise a record that links to a copy is shown under the "Opened" key,
						// whatever its own event.
						String eventKey = this.orderHistory.LinkToCopy != null ? "Opened" : this.orderHistory.Event.Replace("$Copy", "");
						eventKey = eventKey.Trim();
						return Resources.getResource(eventKey);
					}
				case 4:
					return Resources.getResource(this.orderHistory.Message);
				case 5:
					return this.orderHistory.OrderNumber;
				case 6:
					return this.orderHistory.OrderType;
				case 7:
					return this.orderHistory.Price;
				case 8:
				{
					// Non-buy quantities are shown negative, but a quantity that is already
					// negative is not flipped again. Selling 10 gives -10, selling -10 also gives
					// -10, and buying 10 gives 10.
					int sign = 1;
					if (this.orderHistory.BuySell != Const.VALUE_BUY)
					{
						sign = -1;
					}
					if (this.orderHistory.Quantity < 0f && sign < 0)
					{
						sign = 1;
					}
					// Without lot display the value is an int in units, truncated. With lot
					// display it is a double in lots, so 500 with lot size 100 gives 5.0. The
					// boxed type decides which branch getColumnLabel and compareTo take.
					if (!this.sessionSettings.ShowLots || this.orderHistory.Instrument == null)
					{
						return (int)this.orderHistory.Quantity * sign;
					}
					return (double)this.orderHistory.Quantity / (double)this.orderHistory.Instrument.LotSize * sign;
				}
				case 9:
					return this.orderHistory.Route;
				case 10:
					return this.orderHistory.RemoteId;
				case 11:
					// Time and date are converted to local time through the record's data cache,
					// so the record must be a DataCacheBusinessObject or the cast throws.
					return Utils.getLocalTime(this.orderHistory.Time, this.sessionSettings, ((DataCacheBusinessObject)this.orderHistory).DataCache);
				case 12:
					return Utils.getLocalTime(this.orderHistory.Date, this.sessionSettings, ((DataCacheBusinessObject)this.orderHistory).DataCache);
				case 13:
					return this.orderHistory.TimeInForce;
				case 14:
					return this.orderHistory.TraderId;
				case 15:
					return this.orderHistory.Token;
				default:
					return "";
			}
		}

		public bool getEditable(int column, ref System.Object initValue, ref int dynPropType, ref String[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			// The price column is marked for price formatting, but it is still reported as not
			// editable.
			if (column == 7)
			{
				dynPropType = DynProperty.PRICE;
			}
			return false;
		}

		public virtual String getColumnLabel(int column, Hashtable rulesTable, out System.Object o)
		{
			// The raw value is returned through o even for columns whose label is built
			// separately; the account label uses Account.ToString rather than the full account
			// string.
			o = this.getValue(column, rulesTable);
			if (column == 0)
			{
				return this.orderHistory.Account.ToString();
			}
			if (column == 2)
			{
				// A zero code shows an empty label; order type and time in force below follow the
				// same rule.
				if (this.orderHistory.BuySell == 0)
				{
					return "";
				}
				return Const.getBuySellStr(this.orderHistory.BuySell);
			}
			else if (column == 6)
			{
				if (this.orderHistory.OrderType == 0)
				{
					return "";
				}
				return Const.getOrderTypeStr(this.orderHistory.OrderType);
			}
			else if (column == 13)
			{
				if (this.orderHistory.TimeInForce == 0)
				{
					return "";
				}
				return Const.getTIFStr(this.orderHistory.TimeInForce);
			}
			else if (column == 12)
			{
				DateTime dateTime = (DateTime)this.getValue(column, rulesTable);
				return dateTime.ToShortDateString();
			}
			else
			{
				if (column == 11)
				{
					DateTime dateTime2 = (DateTime)this.getValue(column, rulesTable);
					return dateTime2.ToLongTimeString();
				}
				// In the remaining columns, strings pass through and int and float values go
				// through the instrument's price formatting. Anything else, including the double
				// lot quantity, falls back to ToString.
				if (this.orderHistory != null && this.orderHistory.Instrument != null)
				{
					if (o is String)
					{
						return o.ToString();
					}
					if (o is int)
					{
						return this.orderHistory.Instrument.formatPrice((int)o);
					}
					if (o is float)
					{
						return this.orderHistory.Instrument.formatPrice((float)o);
					}
					if (o is DateTime)
					{
						return ((DateTime)o).ToString();
					}
				}
				return o.ToString();
			}
		}

		public virtual int compareTo(int column, System.Object obj)
		{
			ITableItem tableItem = (ITableItem)obj;
			// Both values are read with a null rules table. The other object must be an ITableItem
			// that returns the same type for this column, or the casts throw.
			System.Object ownValue = this.getValue(column, null);
			System.Object otherValue = tableItem.getValue(column, null);
			if (ownValue is String)
			{
				return ((String)ownValue).CompareTo((String)otherValue);
			}
			if (ownValue is int)
			{
				return (int)ownValue - (int)otherValue;
			}
			if (ownValue is float)
			{
				// Float differences are scaled by 1000 and truncated, so 1.2345 against 1.2335
				// gives 1, and any gap under 0.001 gives 0.
				return (int)(((float)ownValue - (float)otherValue) * 1000f);
			}
			if (ownValue is DateTime)
			{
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
			if (ownValue is double)
			{
				return ((double)ownValue).CompareTo(Convert.ToDouble(otherValue));
			}
			return ownValue.ToString().CompareTo(otherValue.ToString());
		}

		private String[] headerValues = new String[] { "" };

		protected virtual String GetHeaderValue(int column)
		{
			return this.headerValues[column];
		}

		protected virtual String GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(this.GetHeaderValue(column));
		}
		public bool IsHeader
		{
            get
            {
                return this.isHeader;
            }
            set
            {
                this.isHeader = value;
            }
        }
		private bool isHeader;

		public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			// The returned object is the shared static entry, so the Hidden and FormatPrice values
			// set here stay on it for every item and for later calls.
			ColumnParams columnParams = OrderHistoryItem.columnParamsList[i];
			if (this.multiDataCache != null)
			{
				// Columns 9, 10 and 13 to 15 are hidden exactly when the forex-mode rule is
				// allowed.
				if (i >= 9 && i <= 10 || (i >= 13 && i <= 15))
				{
					columnParams.Hidden = this.multiDataCache.isAllowed("FUNCTION_FOREX_MODE", rulesTable);
				}
			}
			else if (this.baseDataCache != null)
			{
				if (i >= 9 && i <= 10 || (i >= 13 && i <= 15))
				{
					columnParams.Hidden = this.baseDataCache.RuleSet.isAllowed("FUNCTION_FOREX_MODE", rulesTable);
				}
			}
			if (i == 7)
			{
				columnParams.FormatPrice = true;
			}
			return columnParams;
		}

		/// <summary>
		/// Entries follow the column order of getValue. The fifth numeric argument is 1 for price,
		/// 2 for quantity and 0 for the rest.
		/// </summary>
		private static ColumnParams[] columnParamsList = new ColumnParams[]
		{
			new ColumnParams("inf.Account", Resources.getResource("inf.Account"), Resources.getResource("inf.Account.descr"), 70, 0, false, true, true),
			new ColumnParams("inf.Symbol", Resources.getResource("inf.Symbol"), Resources.getResource("inf.Symbol.descr"), 70, 0, false, true, true),
			new ColumnParams("Action", Resources.getResource("Action"), Resources.getResource("Action.descr"), 70, 0, false, true, true),
			new ColumnParams("Event", Resources.getResource("Event"), Resources.getResource("Event.descr"), 70, 0, false, true, true),
			new ColumnParams("orderHistory.Message", Resources.getResource("orderHistory.Message"), Resources.getResource("Message.descr"), 70, 0, false, true, true),
			new ColumnParams("Order Number", Resources.getResource("Order Number"), Resources.getResource("Order Number.descr"), 70, 0, false, true, true),
			new ColumnParams("Type", Resources.getResource("Type"), Resources.getResource("Type.descr"), 70, 0, false, true, true),
			new ColumnParams("orderHistory.Price", Resources.getResource("orderHistory.Price"), Resources.getResource("Price.descr"), 70, 1, false, true, true),
			new ColumnParams("Quantity", Resources.getResource("Quantity"), Resources.getResource("Quantity.descr"), 70, 2, false, true, true),
			new ColumnParams("order.route", Resources.getResource("order.route"), Resources.getResource("order.route.descr"), 70, 0, false, false, true),
			new ColumnParams("Remote ID", Resources.getResource("Remote ID"), Resources.getResource("Remote ID.descr"), 70, 0, false, false, true),
			new ColumnParams("Time", Resources.getResource("Time"), Resources.getResource("Time.descr"), 70, 0, false, true, true),
			new ColumnParams("Date", Resources.getResource("Date"), Resources.getResource("Date.descr"), 70, 0, false, true, true),
			new ColumnParams("TIF", Resources.getResource("TIF"), Resources.getResource("TIF.descr"), 70, 0, false, false, true),
			new ColumnParams("Trader ID", Resources.getResource("Trader ID"), Resources.getResource("Trader ID.descr"), 70, 0, false, false, true),
			new ColumnParams("Token", Resources.getResource("Token"), Resources.getResource("Token.descr"), 70, 0, false, false, true)
		};
	}
}
