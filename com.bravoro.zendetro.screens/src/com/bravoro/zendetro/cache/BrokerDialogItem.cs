/*
 * Wraps one BrokerDialogEntry as a twelve-column, partly editable table row and keeps its market
 * column current from live quotes. The constructor subscribes to the entry's Update and
 * SymbolChange events and registers with the data cache's QuoteController under the instrument's
 * name. Dispose undoes both, so it has to be called when the row is dropped. Incoming
 * Quote1Message quotes set m_marketPrice, and both quotes and entry updates are pushed to the
 * single IItemListener. getColumnLabel, getValue and getEditable share the column numbering of
 * colParams, from 0 "action" to 11 "refuse".
 */
using System;
using System.Collections;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;

using RemotingObjects;

namespace com.bravoro.zendetro.cache
{
	public class BrokerDialogItem: BaseItem, IQuoteListener, IDisposable, ITableItem
	{
		#region Ctor and fields
		/// <summary>
		/// Entry shown by this row; it may be null, and each member that reads it checks for null
		/// first.
		/// </summary>
		private BrokerDialogEntry m_brokDialog;
		private com.bravoro.zendetro.BaseDataCache m_dataCache;
		/// <summary>
		/// Only one listener is held; addItemListener replaces any earlier one.
		/// </summary>
		private IItemListener m_listener;
		/// <summary>
		/// Ask for a buy entry and bid otherwise, taken from the latest matching quote; it stays 0
		/// until the first such quote arrives.
		/// </summary>
		private float m_marketPrice;
		public BrokerDialogItem(BrokerDialogEntry brokDialog,
			com.bravoro.zendetro.BaseDataCache dataCache,
			com.bravoro.zendetro.SessionSettings sessionSettings): base(sessionSettings)
		{
			m_brokDialog = brokDialog;
			m_dataCache = dataCache;
			if (m_brokDialog != null)
			{
				// Both events go to overloads of updateBrokDialog: Update refreshes the row, and
				// SymbolChange moves the quote subscription.
				m_brokDialog.Update += new EventHandler(updateBrokDialog);
				m_brokDialog.SymbolChange += new com.bravoro.zendetro.SymbolChangeDelegate(updateBrokDialog);
				if (m_brokDialog.Instrument != null && m_brokDialog.Instrument.Name != null && m_brokDialog.Instrument.Name != "")
				{
					// Seeds the market price from the last known quote before subscribing;
					// m_listener is still null here, so no row update is fired.
					if (m_brokDialog.Instrument.LastQuote != null) newQuote(m_brokDialog.Instrument.LastQuote);
					// Quote subscriptions are keyed by instrument name, and removeListener must
					// later get the same name, this and 1 to undo this one.
					m_dataCache.QuoteController.addListener(m_brokDialog.Instrument.Name, this, 1);
				}
			}
		}

		public BrokerDialogEntry BrokerDialog
		{
			get { return m_brokDialog; }
		}

		/// <summary>
		/// Removing handlers with new delegate instances works because delegates to the same method
		/// and target compare equal.
		/// </summary>
		public void Dispose()
		{
			if (m_brokDialog != null)
			{
				m_brokDialog.Update -= new EventHandler(updateBrokDialog);
				m_brokDialog.SymbolChange -= new com.bravoro.zendetro.SymbolChangeDelegate(updateBrokDialog);
				if (m_brokDialog.Instrument != null && m_brokDialog.Instrument.Name != null && m_brokDialog.Instrument.Name != "")
					m_dataCache.QuoteController.removeListener(m_brokDialog.Instrument.Name, this, 1);
			}
		}
		#endregion

		/// <summary>
		/// Only Quote1Message quotes for this entry's symbol change the price, and only while the
		/// entry is not closed. For a buy entry with bid 1.2010 and ask 1.2013 the market column
		/// becomes 1.2013; sell and sell-short entries take the bid.
		/// </summary>
		public void newQuote(QuoteMessage message)
		{
			Quote1Message msg = message as Quote1Message;
			if (msg != null)
			{
				if (m_brokDialog != null && m_brokDialog.Instrument != null && m_brokDialog.Instrument.Name == msg.Symbol && !m_brokDialog.Closed)
				{
					if (m_brokDialog.OperationType == Const.VALUE_BUY)
						m_marketPrice = msg.Ask;
					else
						m_marketPrice = msg.Bid;
					// The listener is told even when the new price equals the old one.
					if (m_listener != null)
						m_listener.updateItem(this);
				}
			}
		}

		#region ITableItem Members
		public string ItemId
		{
			// Prefixes the dialog id with "#", so id 42 gives "#42"; a row without an entry gets
			// just "#".
			get { return "#"+((m_brokDialog != null) ? m_brokDialog.DialogId.ToString() : ""); }
		}

		public int ColumnCount(Hashtable rulesTable)
		{
			// Always 12, the length of colParams, whatever rulesTable holds.
			return colParams.Length;
		}

		public void addItemListener(IItemListener listener)
		{
			m_listener = listener;
		}

		public void removeItemListener(IItemListener listener)
		{
			// Clears only when the given listener is the one held, so a stale remove does not
			// detach a newer listener.
			if (m_listener == listener)
				m_listener = null;
		}

		public string getColumnLabel(int column, Hashtable rulesTable, out object o)
		{
			o = null;
			// Symbol falls back to "" when there is no entry, instrument or name, so the lot-size
			// and price-format calls below never get null.
			string symbol = "";
			if (m_brokDialog != null && m_brokDialog.Instrument != null)
			{
				symbol = m_brokDialog.Instrument.Name;
				if (symbol == null)	symbol = "";
			}

			switch (column)
			{
				case 0:	// "action"
					if (m_brokDialog == null) return "";
					return m_brokDialog.Action;
				case 1:	// "operation"
					if (m_brokDialog != null)
					{
						switch (m_brokDialog.OperationType)
						{
							case Const.VALUE_BUY:
								return "BUY";
							case Const.VALUE_SELL:
								return "SELL";
							case Const.VALUE_SELLSHT:
								return "SELL SHORT";
							default:
								return "";
						}
					}
					return "";
				case 2:	// "symbol"
					return symbol;
				case 3:	// "route"
					// A missing route shows the same "[DONT CHANGE]" placeholder that getEditable
					// offers as a choice.
					if (m_brokDialog == null || m_brokDialog.BstrMarket == null) return "[DONT CHANGE]";
					return m_brokDialog.BstrMarket;
				case 4:	// "user"
					if (m_brokDialog == null) return ""; 
					return m_brokDialog.ToString();
				case 5:	// "amount"
					if (m_brokDialog != null)
					{
						// With ShowLots the raw amount is shown; otherwise it is converted to
						// units, so amount 2 with lot size 100000 gives "200000.00".
						float amount = sessionSettings.ShowLots ? m_brokDialog.Amount : m_dataCache.getLotSize(symbol, rulesTable) * m_brokDialog.Amount;
						return amount.ToString("f2");
					}
					return "";
				case 6:	// "price"
					if (m_brokDialog == null) return "";
					return m_dataCache.formatPrice(symbol, m_brokDialog.Price);
				case 7:	// "market"
					if (m_brokDialog == null) return "";
					// Shows a formatted 0 until the first quote arrives.
					return m_dataCache.formatPrice(symbol, m_marketPrice);
				case 8:	// "ordertype"
					if (m_brokDialog != null)
					{
						// Only 10031 and 10030 have labels; any other order type leaves the cell
						// empty.
						switch (m_brokDialog.OrderType)
						{
							case 10031:
								return "Market";
							case 10030:
								return "Limit";
						}
					}
					return "";
				case 9:	// "submit"
					// Button captions come from resources and are shown even for a row without an
					// entry.
					return Resources.getResource("submit");
				case 10: // "refusereason"
					if (m_brokDialog == null) return "";
					return m_brokDialog.RefuseReason;
				case 11: // "refuse"
					return Resources.getResource("refuse");
				default: return "";
			}
		}

		/// <summary>
		/// Returns raw values only for amount, price, market, order type and refuse reason, and ""
		/// for every other column; amount follows the same lots-or-units rule as getColumnLabel but
		/// stays a float.
		/// </summary>
		public object getValue(int column, Hashtable rulesTable)
		{
			string symbol = "";
			if (m_brokDialog != null && m_brokDialog.Instrument != null)
			{
				symbol = m_brokDialog.Instrument.Name;
				if (symbol == null) symbol = "";
			}

			switch (column)
			{
				case 5:	// "amount"
					if (m_brokDialog != null)
					{
						float amount = sessionSettings.ShowLots ? m_brokDialog.Amount : m_dataCache.getLotSize(symbol, rulesTable) * m_brokDialog.Amount;
						return amount;
					}
					return 0f;
				case 6:	// "price"
					return (m_brokDialog != null) ? m_brokDialog.Price : 0;
				case 7:	// "market"
					// Returned even without an entry; it is then 0, because only quotes for an
					// entry set it.
					return m_marketPrice;
				case 8:	// "ordertype"
					if (m_brokDialog != null)
					{
						switch (m_brokDialog.OrderType)
						{
							case 10031:
								return "Market";
							case 10030:
								return "Limit";
						}
					}
					return "";
				case 10: // "refusereason"
					if (m_brokDialog == null) return "";
					return m_brokDialog.RefuseReason;
				default: return "";
			}
		}

		/// <summary>
		/// Fills the ref editor settings for one column and returns whether it can be edited;
		/// settings a case does not touch keep the caller's values.
		/// </summary>
		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
		{
			switch (column)
			{
				case 3:	// "route"
					if (m_brokDialog != null)
					{
						dynPropType = DynProperty.STRING;	// That is variants dynPropType;
						string currentRoute = m_brokDialog.BstrMarket;
						// Copies RoutesArray into a new list, so the insert and remove below leave
						// the cache's array unchanged.
						System.Collections.Generic.List<string> rv = new System.Collections.Generic.List<string>(m_dataCache.RoutesArray);
						if (currentRoute != null && currentRoute != "")
						{
							// The current route goes first if the cache does not list it, and
							// "DEFAULT" is removed from the choices. With routes {"DEFAULT","A"}
							// and current route "B" the variants become {"B","A"}.
							if (!rv.Contains(currentRoute))
								rv.Insert(0, currentRoute);

							rv.Remove("DEFAULT");
							if (rv.Count > 0)
								variants = rv.ToArray();
							initValue = currentRoute;
						}
                        else
                        {
                            // With no route set, the placeholder leads the list as the start
                            // value, for example {"[DONT CHANGE]","A"}.
                            currentRoute = "[DONT CHANGE]";
                            rv.Insert(0, currentRoute);
                            rv.Remove("DEFAULT");
                            initValue = currentRoute;
                            variants = rv.ToArray();
                        }
						// The user may only pick from the variants, and editing is offered only
						// when there is more than one to choose from.
						enableEditVariants = false;
						return variants.Length > 1;
					}
					return false;
				case 6:	// "price"
					if (m_brokDialog != null)
					{
						dynPropType = DynProperty.DOUBLE;	// That is decimal dynPropType;
						initValue = (decimal)m_brokDialog.Price;
						// Precision and step follow the instrument; without one, 4 digits and a
						// step of 0.001 are used. A min of 0 blocks negative prices.
						if (m_brokDialog.Instrument != null)
						{
							presicion = m_brokDialog.Instrument.getPrecision();
							increment = (decimal)m_brokDialog.Instrument.MinDelta;
						}
						else
						{
							presicion = 4;
							increment = (decimal)0.001;
						}
						min = 0;
						// Closed entries show the price read-only.
						return !m_brokDialog.Closed;
					}
					return false;
				case 8:	// "ordertype"
					if (m_brokDialog != null)
					{
						if (m_brokDialog.Closed)
							return false;
						// The editor starts at the order type the dialog holds; any type other
						// than Limit starts at "Market".
						initValue = (m_brokDialog.OrderType == 10030) ? "Limit" : "Market";
						dynPropType = DynProperty.STRING;	// That is variants dynPropType;
                        // The Market/Limit choice is offered only while State equals 1; in any
                        // other state the column stays read-only.
                        if (m_brokDialog.State == 1)
                        {
                            enableEditVariants = false;
                            variants = new string[] { "Market", "Limit" };
                            return true;
                        }
                        else
                        {
                            return false;
                        }
					}
					return false;
				case 9:	// "submit"
					// Submit and refuse are buttons, enabled for any row that has an entry, closed
					// or not.
					isButton = true;
					return (m_brokDialog != null);
				case 10: // "refusereason"
					if (m_brokDialog != null)
					{
						dynPropType = DynProperty.STRING;	// That is variants dynPropType;
						initValue = m_brokDialog.RefuseReason;
						// Unlike route, refuse reason accepts typed text as well as the preset
						// RefuseReasons.
						enableEditVariants = true;
						variants = BrokerDialogEntry.RefuseReasons;	
						return !m_brokDialog.Closed;
					}
					return false;
				case 11: // "refuse"
					isButton = true;
					return (m_brokDialog != null);
				default:
					return false;
			}
		}


		/// <summary>
		/// Every pair compares equal, so this row gives no sort order on any column.
		/// </summary>
		public int compareTo(int column, object obj)
		{
			return 0;
		}		
		#endregion

		#region Event and priceUpdate handlers
		/// <summary>
		/// When the listener is a SelectedTableNew, its edit item is refreshed first, marshaled
		/// onto the table's UI thread with BeginInvoke if called from another thread. updateItem
		/// then runs on the calling thread for any listener.
		/// </summary>
		private void updateBrokDialog(object sender, EventArgs e)
		{
			if (m_listener != null)
			{
				if (m_listener is SelectedTableNew)
				{
					if (((SelectedTableNew)m_listener).table != null && ((SelectedTableNew)m_listener).table.InvokeRequired == true)
						((SelectedTableNew)m_listener).table.BeginInvoke(new SelectedItemChangedHandler(((SelectedTableNew)m_listener).updateEditItem),new object[]{ this});
					else
						((SelectedTableNew)m_listener).updateEditItem(this);
				}

				m_listener.updateItem(this);
			}
		}

		/// <summary>
		/// Moves the quote subscription from the old symbol to the new one, skipping a null or
		/// empty symbol on either side. m_marketPrice keeps its last value until a quote for the
		/// new symbol arrives.
		/// </summary>
		private void updateBrokDialog(object sender, string newsymbol, string oldsymbol)
		{
			if (oldsymbol != null && oldsymbol != "")
				m_dataCache.QuoteController.removeListener(oldsymbol, this, 1);
			if (newsymbol != null && newsymbol != "")
				m_dataCache.QuoteController.addListener(newsymbol, this, 1);
		}

		#endregion

		#region Headers

		/// <summary>
		/// m_headerParams has a single entry, so only column 0 has a header value unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual string GetHeaderValue(int column)
		{
			return m_headerParams[column];
		}

		protected virtual string GetHeaderColumnLabel(int column)
		{
			// The header label is the resource text looked up for the header value.
			return Resources.getResource(GetHeaderValue(column));
		}

		private bool m_isHeader = false;
		public bool IsHeader
		{
			get { return m_isHeader; }
			set { m_isHeader = value; }
		}

		#endregion


		public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			return colParams[i];
		}


		/// <summary>
		/// The order sets the column indices used by the switches above, 0 "action" to 11 "refuse";
		/// the resource texts are looked up once, when the type is initialized.
		/// </summary>
		static ColumnParams[] colParams = new ColumnParams[] {
			new ColumnParams("<PriceRequestPanel.action>",			Resources.getResource("<PriceRequestPanel.action>"),		Resources.getResource("<PriceRequestPanel.action>"),200, ColumnParams.ALIGN_LEFT, false, true,false),// "action"
			new ColumnParams("<PriceRequestPanel.operation>",		Resources.getResource("<PriceRequestPanel.operation>"),	Resources.getResource("<PriceRequestPanel.operation>"),50, ColumnParams.ALIGN_LEFT, false, true,true),// "operation"
			new ColumnParams("<PriceRequestPanel.symbol>",			Resources.getResource("<PriceRequestPanel.symbol>"),		Resources.getResource("<PriceRequestPanel.symbol>"),70, ColumnParams.ALIGN_LEFT, false, true,false),// "symbol"
			new ColumnParams("<PriceRequestPanel.route>",			Resources.getResource("<PriceRequestPanel.route>"),		Resources.getResource("<PriceRequestPanel.route>"),70, ColumnParams.ALIGN_LEFT, false, true,false),// "route"
			new ColumnParams("<PriceRequestPanel.user>",			Resources.getResource("<PriceRequestPanel.user>"),		Resources.getResource("<PriceRequestPanel.user>"),70, ColumnParams.ALIGN_LEFT, false, true,false),// "user"
			new ColumnParams("<PriceRequestPanel.amount>",			Resources.getResource("<PriceRequestPanel.amount>"),		Resources.getResource("<PriceRequestPanel.amount>"),100, ColumnParams.ALIGN_DOUBLE, false, true,false),// "amount"
			new ColumnParams("<PriceRequestPanel.price>",			Resources.getResource("<PriceRequestPanel.price>"),		Resources.getResource("<PriceRequestPanel.price>"),100, ColumnParams.ALIGN_DOUBLE, false, true,false),// "price"
			new ColumnParams("<PriceRequestPanel.market>",			Resources.getResource("<PriceRequestPanel.market>"),		Resources.getResource("<PriceRequestPanel.market>"),100, ColumnParams.ALIGN_NUMERIC, false, true,false),// "market"
			new ColumnParams("<PriceRequestPanel.ordertype>",		Resources.getResource("<PriceRequestPanel.ordertype>"),	Resources.getResource("<PriceRequestPanel.ordertype>"),100, ColumnParams.ALIGN_LEFT, false, true,false),// "ordertype"
			new ColumnParams("<PriceRequestPanel.submit>",			Resources.getResource("<PriceRequestPanel.submit>"),		Resources.getResource("<PriceRequestPanel.submit>"),100, ColumnParams.ALIGN_LEFT, false, true,false),// "submit"
			new ColumnParams("<PriceRequestPanel.refusereason>",	Resources.getResource("<PriceRequestPanel.refusereason>"),Resources.getResource("<PriceRequestPanel.refusereason>"),150, ColumnParams.ALIGN_LEFT, false, true,false), //"refusereason"
			new ColumnParams("<PriceRequestPanel.refuse>",			Resources.getResource("<PriceRequestPanel.refuse>"),		Resources.getResource("<PriceRequestPanel.refuse>"),100, ColumnParams.ALIGN_LEFT, false, true,false)//"refuse"
		};

		string[] m_headerParams = new string[] {""};
	}

}
