/*
 * A trading cell that ties an amount spinner (lotsChoice) to an Infor item and turns Buy/Sell
 * actions into order requests for subscribers. fillLots sets the spinner's bounds, step, precision
 * and default from the instrument's DataCache, scaled by lot size when the session shows units.
 * Every spinner change refreshes the cell through updateItem and then raises AmountChanged and
 * AmountChanged2. submitOrder checks the amount and the connection, then builds a Hashtable deal
 * whose order type, price and range come from virtual hooks that subclasses override. A static
 * display option, FShowBestBidAsk, is shared by all cells and copied into each cell's
 * FLocalShowBestBidAsk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.gui.element
{
	public class InformerCellBase : Cell, IOrderParam, IItemListener, com.bravoro.zendetro.controls.panels.IExternalCell
	{
		#region protected fields & properties
		// component
		protected PFNumeric lotsChoice = new PFNumeric();
		public bool AllowEditing = true;
		/// <summary>
		/// range PFNumeric usually used for market ddoe
		/// </summary>
		protected PFNumeric rangeNumeric;
		/// <summary>
		/// True only while lotsChoice_ValueChanged runs updateItem, which marks that refresh as
		/// caused by an amount change rather than by the item.
		/// </summary>
		protected bool thisIsArtificialUpdateItem = false;
		/// <summary>
		/// BUY buttoon text
		/// </summary>
		protected string buyStr = "Buy";
		/// <summary>
		/// SELL button text
		/// </summary>
		protected string sellStr = "Sell";
		/// <summary>
		/// Return order type. It's always MARKET for Informer cell.
		/// Override this method to return order type for your kind of informer.
		/// 10031 - ORD_MARKET
		/// 10032 - ORD_LIMIT
		/// 10033 - ORD_STOP
		/// 10095 - ORD_MARKET_CASH
		/// </summary>
		/// <returns>order type as defined in PFServer</returns>
		protected virtual int GetOrderType
		{
			get
			{
				// submitOrder puts this value into the deal under lOrdType.
				return 10031;
			}
		}

		/// <summary>
		/// Return Price for buy or sell action
		/// </summary>
		/// <param name="m_lBuySell">SELL(10001) or BUY(10000)</param>
		/// <returns>price value</returns>
		protected virtual double GetPrice(int m_lBuySell)
		{
			Infor infor = this.item as Infor;
			// Without a quote the price is 0, and that 0 is what goes into the deal as dPrice.
			if (infor == null || infor.instrument == null || infor.instrument.LastQuote == null)
			{
				return 0;
			}

			// 10001 is a sell, and a sell is priced at the Bid. Every other value (a buy) is priced
			// at the Ask.
			return m_lBuySell == Const.VALUE_SELL ? infor.instrument.LastQuote.Bid : infor.instrument.LastQuote.Ask;
		}

		/// <summary>
		/// Return Range for special order amount modification
		/// </summary>
		/// <returns>-2 when there is no range control, otherwise range value</returns>
		protected virtual int GetRange()
		{
			if (this.rangeNumeric != null)
			{
				// The cast drops the fraction, so a spinner value of 2.7 gives a range of 2.
				return (int)rangeNumeric.Value;
			}
			return -2;
		}

		/// <summary>
		/// Checks if VALUE_MARKET_RANGE is available on current connection
		/// </summary>
		/// <returns></returns>
		public bool IsRangeAllowed()
		{
			// Uses the instrument's own rule set when there is one, and otherwise the
			// application-wide MultiDataCache.
			if (item != null && ((Infor)item).instrument != null)
			{
				return ((Infor)item).instrument.DataCache.RuleSet.IsRuleExists("VALUE_MARKET_RANGE");
			}
			else
			{
				return BaseApplication.App.MultiDataCache.IsRuleExists("VALUE_MARKET_RANGE");
			}
		}

		/// <summary>
		/// Returns default value for VALUE_MARKET_RANGE rule (needed for informer)
		/// </summary>
		/// <returns></returns>
		public int GetDefaultRange()
		{
			int range = 0;
			if (item != null && ((Infor)item).instrument != null)
			{
				// The float rule value is truncated, so 2.9 becomes 2.
				range = (int)((Infor)item).instrument.DataCache.RuleSet.getRuleFloatValue("VALUE_MARKET_RANGE", null);
			}
			else
			{
				range = (int)BaseApplication.App.MultiDataCache.getRuleFloatValue("VALUE_MARKET_RANGE", null);
			}
			return range;
		}

		#endregion

		#region members
		protected bool isTrading = true;
		/// <summary>
		/// Set when the cell is used outside a table (ExternalUse); the cell then listens to its
		/// item itself and stops listening in Destroy.
		/// </summary>
		protected bool externalUsing = false;
		/// <summary>
		/// Arbitraty route value to be passed to PocketTrader
		/// </summary>
		private string externalRoute;
		/// <summary>
		/// Arbitrary account id to be passed to PocketTrader
		/// </summary>
		private string externalAccount;
		private EventHandler amountChangedHandler;
		private LockControlsHandler lockControlsHandler;
		protected string comment = null;
		private CellSubmitOrderHandler submitOrderHandler;
		private AmountChangedHandler amountChanged2Handler;
		protected bool demoMode = false;
		protected bool FLocalShowBestBidAsk = true;
		#endregion

		public InformerCellBase(ITableItem item)
			: base(item)
		{
			// Copied once here, so a later change to the shared static reaches this cell only
			// through ApplyProperties.
			FLocalShowBestBidAsk = FShowBestBidAsk;

			this.lotsChoice.CausesValidation = false;
			// Any change to the spinner value runs lotsChoice_ValueChanged.
			this.lotsChoice.ValueChanged += new EventHandler(this.lotsChoice_ValueChanged);
			if (item is Infor && (item as Infor).instrument != null)
			{
				this.isTrading = (item as Infor).instrument.IsTradable;
			}
			// If the resource lookup throws, the built-in "Buy" and "Sell" texts stay in use.
			try
			{
				this.buyStr = Resources.getResource("Buy");
				this.sellStr = Resources.getResource("Sell");
			}
			catch
			{
			}
		}

		protected void lotsChoice_ValueChanged(object sender, EventArgs e)
		{
			thisIsArtificialUpdateItem = true;					
			this.updateItem(item);
			thisIsArtificialUpdateItem = false;

			// AmountChanged subscribers get null EventArgs, while AmountChanged2 subscribers get
			// the new amount as a double.
			if (amountChangedHandler != null)
			{
				amountChangedHandler(this, null);
			}
			if (amountChanged2Handler != null)
			{
				amountChanged2Handler((double)lotsChoice.Value);
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			// Selection is signalled before the base Enter handling runs.
			OnSelected();
			base.OnEnter(e);
		}

		protected virtual void fillLots()
		{
			if (this.item is Infor)
			{
				Infor infor = this.item as Infor;
				if (infor.instrument != null)
				{
					string sym = infor.instrument.Name;
					decimal lotSize = (decimal)infor.instrument.LotSize;

					// Option cells in option mode scale by the option lot size instead of the
					// normal one.
					if (this is IOptionCell && ((IOptionCell)this).OptionMode)
					{
						lotSize = (decimal)infor.instrument.LotSizeOptions;
					}

					decimal minAmount = (decimal) infor.instrument.DataCache.getMinAmount(sym, infor.SessionSettings);
					decimal maxAmount = (decimal) infor.instrument.DataCache.getMaxAmount(sym, infor.SessionSettings);
					decimal incAmount = (decimal) infor.instrument.DataCache.getAmountIncrement(sym);
					int precAmount = infor.instrument.DataCache.getAmountPrecision(sym, infor.SessionSettings);
					decimal defaultAmount = (decimal) infor.instrument.DataCache.getDefaultAmount(sym);
					decimal roundTo = infor.instrument.DataCache.getAmountRoundTo(sym);

					// When the session counts in units rather than lots, every bound is multiplied
					// by the lot size. For example, a minimum of 0.1 lots with a lot size of
					// 100000 becomes 10000, and the increment scales the same way.
					if (!infor.SessionSettings.ShowLots)
					{
						minAmount *= lotSize;
						maxAmount *= lotSize;
						incAmount *= lotSize;
						defaultAmount *= lotSize;
						roundTo *= lotSize;
					}

					this.lotsChoice.DecimalPlaces = precAmount;
					this.lotsChoice.Increment = incAmount;
					this.lotsChoice.Maximum = maxAmount;
					this.lotsChoice.Minimum = minAmount;
					this.lotsChoice.RoundToValue = roundTo;
					// The default amount is applied last, after the bounds, step and rounding have
					// been set for this instrument.
					Utils.SetNumericValue(this.lotsChoice, defaultAmount);
					if (infor.SessionSettings.ShowLots)
					{
						lotsChoice.ValueDescription = "lots";
					}
					else
					{
						lotsChoice.ValueDescription = null;
					}
				}
			}
		}

		/// <summary>
		/// Splits a price string into three display parts. valueLength counts the characters after
		/// the comma, or after the dot if there is no comma. "1.2345" (4 decimals, even) gives
		/// "1.23", "45", "". "1.23456" (5 decimals, odd) gives "1.23", "45", "6". With no separator
		/// IndexOf returns -1, so "12345" gives "12", "34", "5".
		/// </summary>
		protected string[] ParsePrice(string value)
		{
			string[] pp = new string[3];
			const string EMPTY = "";

			int valueLength = value.Length - (value.Contains(",") ? value.IndexOf(',') : value.IndexOf('.')) - 1;

			// Strings of three characters or fewer go whole into the first part.
			if (value.Length > 3)
			{
				if (valueLength % 2 == 0)
				{
					pp[0] = value.Substring(0, value.Length - 2);
					pp[1] = value.Substring(value.Length - 2);
					pp[2] = EMPTY;
				}
				else
				{
					pp[0] = value.Substring(0, value.Length - 3);
					pp[1] = value.Substring(value.Length - 3, 2);
					pp[2] = value.Substring(value.Length - 1, 1);
				}
			}
			else
			{
				pp[0] = value;
				pp[1] = EMPTY;
				pp[2] = EMPTY;
			}

			// Until the item has been updated, placeholder values are shown as "---". Here isNull
			// becomes true when a character other than 0, '.' or ',' is found.
			if (item != null && !InforItem.isUpdated)
			{
				bool isNull = false;
				for (int i = 0; i < value.Length; i++)
				{
					if (value[i] != '0' && value[i] != '.' && value[i] != ',')
					{
						isNull = true;
						break;
					}
				}

				// A value starting with a non-digit other than '-' also counts as a placeholder.
				// For example, "0.000" and "N/A" both end up as "---".
				if (value != null && value.Length > 0 && !char.IsNumber(value[0]) && value[0] != '-')
				{
					isNull = false;
				}

				if (!isNull)
				{
					pp[0] = "";
					pp[1] = "---";
					pp[2] = "";
				}
			}

			return pp;
		}

		#region protected methods
		protected virtual void submitOrder(int m_lBuySell)
		{
			// Rounding runs before the zero check, so the amount that is checked is the one put
			// into the deal.
			lotsChoice.RoundToIncrement();
			if (this.lotsChoice.Value == 0)
			{
				MessageBox.Show("Illegal amount!");
				return;
			}
			if (BaseApplication.App.ConnectionList.Disconnected)
			{
				MessageBox.Show("Can't open order in disconnected mode!");
				return;
			}
			Infor infor = this.item as Infor;
			if (infor == null || infor.instrument == null)
			{
				return;
			}
			// With no SubmitOrder subscriber, nothing is sent and no message is shown.
			if (this.submitOrderHandler != null)
			{
				Hashtable deal = new Hashtable();
				deal.Add("lBuySell", m_lBuySell);
				deal.Add("lVolume", (double)lotsChoice.Value);
				deal.Add("bstrSymbol", infor.instrument.Name);
				deal.Add("lOrdType", GetOrderType);
				// Time-in-force is fixed at 10011 for every cell. Only the order type, price and
				// range come from overridable hooks.
				deal.Add("lTif", 10011);
				deal.Add("dPrice", GetPrice(m_lBuySell));
				deal.Add("range", GetRange());
				this.submitOrderHandler(this, deal);
			}
		}
		#endregion

		#region external PT0 usage
		public string FExternalRoute
		{
			set { externalRoute = value; }
			get { return externalRoute; }
		}

		public string FExternalAccount
		{
			set { externalAccount = value; }
			get { return externalAccount; }
		}

		public int AmountDecimalPlaces
		{
			set { lotsChoice.DecimalPlaces = value; }
		}

		public decimal AmountInc
		{
			set { this.lotsChoice.Increment = value; }
		}

		public decimal AmountMin
		{
			set { this.lotsChoice.Minimum = value; }
			get { return this.lotsChoice.Minimum; }
		}

		public decimal AmountMax
		{
			set { this.lotsChoice.Maximum = value; }
			get { return lotsChoice.Maximum; }
		}

		public decimal Amount
		{
			// The setter goes through float, while SetAmount goes through decimal.
			set { Utils.SetNumericValue(this.lotsChoice, (float)value); }
			get { return this.lotsChoice.Value; }
		}

		/// <summary>
		/// Switches the item to the new symbol, refreshes it, then rebuilds the spinner limits,
		/// which resets the amount to the instrument's default. With a null instrument, the refresh
		/// and the limits rebuild still run for the current one.
		/// </summary>
		public void SetInstrument(IInstrument inst)
		{
			if (this.item is Infor)
			{
				Infor infor = this.item as Infor;
				if (inst != null)
				{
					infor.changeSymbol(inst.Name);
				}
				if (inst != null)
				{
					this.isTrading = inst.IsTradable;
				}
				this.UpdateData();
				fillLots();
			}
		}

		/// <summary>
		/// A cell used outside a table registers itself as the item's listener. Destroy removes
		/// that listener because externalUsing is set.
		/// </summary>
		public virtual void ExternalUse()
		{
			this.AllowMoving = false;
			externalUsing = true;
			Location = new Point(20, 10);
			if (this.item is Infor)
			{
				((Infor)this.item).addItemListener(this);
			}
		}

		public event EventHandler AmountChanged
		{
			// Synchronized accessors lock on this instance while combining or removing delegates.
			// The other events below do the same.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				amountChangedHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				amountChangedHandler -= value;
			}
		}

		public event LockControlsHandler LockControls
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				lockControlsHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				lockControlsHandler -= value;
			}
		}

		protected Infor InforItem
		{
			get
			{
				if (item == null)
				{
					return null;
				}
				return item as Infor;
			}
		}

		/// <summary>
		/// The refresh comes from UpdateData, which reads this cell's own item. Both the item (as
		/// listener) and lotsChoice_ValueChanged call this.
		/// </summary>
		public void updateItem(ITableItem item)
		{
			Infor infor = this.InforItem;
			UpdateData();
		}

		public virtual void SetSymbol(IInstrument instr)
		{
			if (this.item is Infor)
			{
				this.SetInstrument(instr);
			}
		}

		public void SetAmount(double amount)
		{
			Utils.SetNumericValue(this.lotsChoice, (decimal)amount);
		}

		public virtual void SetComment(string text)
		{
			comment = text;
		}

		public event CellSubmitOrderHandler SubmitOrder
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				submitOrderHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				submitOrderHandler -= value;
			}
		}

		public event AmountChangedHandler AmountChanged2
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				amountChanged2Handler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				amountChanged2Handler -= value;
			}
		}

		/// <summary>
		/// fillLots reads ShowLots from the item's session settings itself.
		/// </summary>
		public void UpdateLots(bool useLots)
		{
			fillLots();
		}

		public void LockedCell(bool locked)
		{
			this.Locked = locked;
		}

		public virtual void DemoMode()
		{
			demoMode = true;
		}

		public virtual void DemoSetProperty(ArrayList props)
		{
		}

		public void SetRoute(string route)
		{
			// Only BaseInformer items take a route; for any other item this call does nothing.
			if (this.item != null && this.item is BaseInformer)
			{
				((BaseInformer)this.item).Route = route;
			}
		}

		public void UpdateLots()
		{
			fillLots();
		}
		#endregion

		#region PF_0.1.11
		/// <summary>
		/// The base cleanup runs first. The listener is removed only for external use, and then the
		/// Infor item itself is removed.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			if (externalUsing && this.item != null)
			{
				item.removeItemListener(this);
			}

			if (this.item is Infor)
			{
				((Infor)this.item).remove();
			}
		}

		public static InformerCellBase GetCellInstance(ITableItem item)
		{
			// Board type 1, 0 or 3 picks a specific cell class; any other value, including 2,
			// falls back to InformerCellOld.
			switch (Const.getFXBoardType())
			{
				case 1:
					return new InformerCell(item);
				case 0:
					return new InformerCellScin(item);
				case 3:
					return new com.bravoro.zendetro.controls.element.Cell_Scins.InformerCellIntegrall(item);
			}
			return new InformerCellOld(item);
		}
		#endregion

		#region properties
		public override ArrayList Properties
		{
			get
			{
				ArrayList ret = base.Properties;

				// The property's current value is the shared static, not this cell's local copy.
				ret.Add(new DynProperty("cellscin.showBestBidAsk", FShowBestBidAsk, DynProperty.RADIO_BUTTON, "General", new object[] { "Bid/Ask", "VWAP" }));

				return ret;
			}
		}

		/// <summary>
		/// Shared by every informer cell. callBack writes it, and each cell reads it in its
		/// constructor and in ApplyProperties.
		/// </summary>
		protected static bool FShowBestBidAsk = true;

		public override void callBack(ArrayList properties)
		{

			DynProperty dynProp = DynProperty.getPropertyByName((ArrayList)properties, "cellscin.showBestBidAsk");
			// If the property is missing from the list, the setting goes back to true.
			FShowBestBidAsk = dynProp != null ? (bool)dynProp.Value : true;

			base.callBack(properties);
		}

		public override void ApplyProperties()
		{
			FLocalShowBestBidAsk = FShowBestBidAsk;
			base.ApplyProperties();
		}
		#endregion
	}
}
