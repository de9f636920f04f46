/*
 * Hosts an order-entry window that combines an account/symbol selector with subpanels for
 * limit/stop/market orders, quick market orders, closing positions and options orders. The
 * TradingType setter decides which subpanels are placed in Controls: FOREX and SPOT show the
 * common and market panels, and OPTIONS shows the options panel. Account and symbol changes raised
 * by the selector refill instrument types, routes, symbols, amount and price limits, quote
 * listeners, bindable orders and open positions, always using the currently selected account.
 * Order and close requests go either through the shared OrderEntryBase or straight to the
 * account's OrderExecutor. Controls are disabled while a request is pending and re-enabled by the
 * enableControls callback or right away on failure. Every subpanel starts disabled, and only
 * populate() or a request callback enables it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{

	/// <summary>
	/// IFXBoardPanel is met with fixed colour, spread and pip values, and every setter discards the
	/// value it is given.
	/// </summary>
	public class OrderCompositPanel : ApplicationPanelNew, IOrderCompositPanel, IFXBoardPanel
	{
		private MarketOrderPanel marketOrderPanel;
		private CommonOrderPanel commonOrderPanel;
		private ClosePositionPanel closePositionPanel;
		private AccountSymbolPanel accountSymbolPanel;
		private int prevDecimals = 0;
		/// <summary>
		/// Set by restoreValues and cleared by unsubscribeLinkListeners; no other shown code reads
		/// it.
		/// </summary>
		private bool waitCallBack = false;
		/// <summary>
		/// Holds FApp.Settings.ShowLots as it was at the last populate or UpdateSettings call.
		/// </summary>
		private bool prevDisplayLots = false;
		/// <summary>
		/// True only while changeAccount assigns the selector's account. This stops
		/// accountSymbolPanel_AccountChanged from passing the change back to linked panels through
		/// base.changeAccount.
		/// </summary>
		private bool accountChanging = false;
		/// <summary>
		/// One OrderEntryBase is shared by both place-order handlers. Every submit overwrites its
		/// fields, and its BlockControl event drives block().
		/// </summary>
		private OrderEntryBase oeb;
		private OptionMarketPanel optionMarketPanel;

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore (x, y, width, height, specified);
		}
		private void InitializeComponent()
		{
			// OrderCompositPanel
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 310);
			this.Name = "OrderCompositPanel";
			this.wasChanged = true;
		}

		/// <summary>
		/// Restores state saved by the Properties getter: instrument type, then trading type (which
		/// rebuilds the layout), then symbol, without notifying linked panels. If a lookup or cast
		/// throws, the remaining values in the first block are skipped, but base.callBack still
		/// runs because it has its own try block.
		/// </summary>
		public override void callBack(ArrayList properties)
		{
			try { // ingnore errors (successivity, compatibility)
				string instrumType = (string) DynProperty.getPropValue(properties, "InstrumentType");
				this.InstrumType = instrumType;
				string tradingType = (string) DynProperty.getPropValue(properties, "TradingType");
				this.TradingType = tradingType;
				string symbol = (string) DynProperty.getPropValue(properties, "Symbol");
				// changeSymbol only sets the selector, so everything else that depends on the
				// symbol follows from the selector's SymbolChange event.
				this.changeSymbol(symbol, false);
			} catch (Exception){
				// do nothing, it's backward compatibility error
			}
			try {
				base.callBack(properties);
			} catch (Exception){
				// do nothing, it's backward compatibility error
			}
		}

		/// <summary>
		/// Passes through to marketOrderPanel. A non-null element that is set is stamped with the
		/// selected account's name, so orders it raises carry that account.
		/// </summary>
		public IOrderParam FXElement
		{
			get
			{
				return marketOrderPanel.FXElement;
			}
			set
			{
				marketOrderPanel.FXElement = value;
				// Repaints the market panel so the new element shows at once.
				marketOrderPanel.Invalidate();
				if (value != null && this.accountSymbolPanel.GetAccount() != null)
					value.FExternalAccount = this.accountSymbolPanel.GetAccount().ToString();
			}
		} //end FXElement get/set

		/// <summary>
		/// Adds three hidden entries to the base property list so that callBack can read symbol,
		/// trading type and instrument type back. A null InstrumType is stored as "". If the base
		/// getter throws, nothing is added and null is returned.
		/// </summary>
		public override ArrayList Properties {
			get {
				ArrayList ht = null;

				try {
					ht = base.Properties;
				} catch (Exception) {
					// do nothing, it's backward compatibility error
				}
				if (ht != null) {
					ht.Add(new DynProperty("Symbol", getSymbol(), 3, "hidden"));
					ht.Add(new DynProperty("TradingType", TradingType, 3, "hidden"));
					ht.Add(new DynProperty("InstrumentType", InstrumType == null ? "" : InstrumType, 3, "hidden"));
				}
				return ht;
			} set {
				base.Properties = value;
			}
		}

		/// <summary>
		/// Re-entry guard for the SymbolChange handler. While it is false, the handler ignores
		/// events, so a symbol change raised during base.changeSymbol is not processed a second
		/// time.
		/// </summary>
		bool trance = true;


		/// <summary>
		/// Creates the subpanels and wires their events, but adds none of them to Controls; the
		/// TradingType setter does that. The window height depends on Utils.showCommissionsOE (645
		/// with commissions, 505 without). The minimum size is the same in both cases.
		/// </summary>
		private OrderCompositPanel()
		{
			Icon = Resources.getIcon("resources.panels.icons.neworder.ico");
			VisName = Resources.getResource("Order Entry");
			Text = Resources.getResource("Order Entry");
			dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
			this._floatState = false;
			this.AutoScaleMode = AutoScaleMode.None;

			this.accountSymbolPanel = new AccountSymbolPanel(BaseApplication.App);
			this.accountSymbolPanel.HeaderVisible = false;
			this.accountSymbolPanel.Height = 115;
			this.accountSymbolPanel.AccountChanged += new EventHandler(accountSymbolPanel_AccountChanged);
			this.accountSymbolPanel.SymbolChange += new SymbolChangeDelegate(accountSymbolPanel_SymbolChange);
			this.accountSymbolPanel.TradingTypeChanged += new TradingTypeChangeDelegate(accountSymbolPanel_TradingTypeChanged);

			// LinkingEnabled decides whether the advanced title bar, and so titleToolStrip, is
			// available for the layout code in TradingType.
			EnableAdvancedTitleBar(LinkingEnabled);
			this.commonOrderPanel = new CommonOrderPanel();
			this.commonOrderPanel.HeaderSize = 17;
			this.commonOrderPanel.Height = 240;
			this.commonOrderPanel.PlaceOrder += new OnPlaceOrderDelegate(commonOrderPanel_PlaceOrder);
			this.commonOrderPanel.OnExpand += new EventHandler(commonOrderPanel_OnExpand);
			this.commonOrderPanel.OnCollapse += new EventHandler(commonOrderPanel_OnCollapse);
			this.commonOrderPanel.OnBeforeCollapse += new CancelEventHandler(commonOrderPanel_OnBeforeCollapse);
			this.commonOrderPanel.Text = Resources.getResource("ordercompositpanel.order");

			this.closePositionPanel = new ClosePositionPanel();
			this.closePositionPanel.HeaderSize = 17;
			this.closePositionPanel.ClosePosition += new ClosePositionDelegate(closePositionPanel_ClosePosition);

			this.marketOrderPanel = new MarketOrderPanel();
			this.marketOrderPanel.HeaderSize = 17;
			this.marketOrderPanel.PlaceOrder += new OnPlaceOrderDelegate(marketOrderPanel_PlaceOrder);
			this.marketOrderPanel.Text = Resources.getResource("ordercompositpanel.market");
			
			this.optionMarketPanel = new OptionMarketPanel();
			this.optionMarketPanel.HeaderSize = 17;
			this.optionMarketPanel.Text = Resources.getResource("ordercompositpanel.options");
			this.optionMarketPanel.PlaceOrder += new OnPlaceOrderDelegate(optionMarketPanel_PlaceOrder);

			this.Width = 350;

			if (!Utils.showCommissionsOE) {
				this.Height = 505;
				this.MinimumSize = new System.Drawing.Size(340, 300);

			} else {
				this.Height = 645;
				this.MinimumSize = new System.Drawing.Size(340, 300);
			}


			this.commonOrderPanel.Height = 250;
			// All five subpanels stay disabled until populate() runs or a request callback enables
			// them.
			this.commonOrderPanel.Enabled = false;
			this.marketOrderPanel.Enabled = false;
			this.closePositionPanel.Enabled = false;
			this.optionMarketPanel.Enabled = false;
			this.accountSymbolPanel.Enabled = false;
		}

		private void commonOrderPanel_OnBeforeCollapse(object sender,System.ComponentModel.CancelEventArgs a)
		{
		}
		private void commonOrderPanel_OnExpand(object sender,EventArgs a)
		{
		}
		private void commonOrderPanel_OnCollapse(object sender,EventArgs a)
		{
		}

		/// <summary>
		/// Chains to the private constructor and then gives each subpanel the application. The
		/// binding option depends on the FUNCTION_BINDEDORDERS permission.
		/// </summary>
		public OrderCompositPanel(BaseApplication app) : this()
		{
			this.FApp = app;
			this.addMenusNew();
			this.addBottomMenu();
			this.marketOrderPanel.App = this.FApp;
			this.commonOrderPanel.OrderBindVisible = this.FApp.MultiDataCache.isAllowed("FUNCTION_BINDEDORDERS", null);
			this.commonOrderPanel.DateOrderVisible = false;
			this.commonOrderPanel.App = app;
			this.oeb = new OrderEntryBase(this.FApp.MultiDataCache, this.FApp.Settings);
			// Requests from OrderEntryBase to block or unblock the UI are routed to block(), which
			// marshals them to the UI thread.
			this.oeb.BlockControl += new BlockControlHandle(block);
			this.closePositionPanel.App = app;
			this.closePositionPanel.ManualVisible = false;
			this.optionMarketPanel.App = app;
			this.accountSymbolPanel.App = app;
			this.accountSymbolPanel.PopulateOrderTypes();
			// Setting TradingType here is what first puts the subpanels into Controls, in the
			// FOREX/SPOT arrangement.
			this.TradingType = "SPOT";
		}

		public override void destroy()
		{
			base.destroy();
			// Clears waitCallBack after the base teardown.
			this.unsubscribeLinkListeners();
		}

		private void restoreValues()
		{
			if (!this.waitCallBack) {
				this.waitCallBack = true;
			}
		}
		private void unsubscribeLinkListeners()
		{
			if (this.waitCallBack) {
				this.waitCallBack = false;
			}
		}

		public override string ToString() {
			return "NAME_ORDERCOMPOSIT_PANEL";
		}
		/// <summary>
		/// Builds one list with groups first, each wrapped in brackets, followed by account names.
		/// For example, group "G1" and accounts "A", "B" give {"[G1]", "A", "B"}. The bracketed
		/// entries are how a group can become the selected "account" later used by
		/// optionMarketPanel_PlaceOrder.
		/// </summary>
		private void populateAccounts()
		{
			Account[] accounts = BaseApplication.App.MultiDataCache.getSortedAccounts();
			string[] accountsNames = new string[accounts.Length];
			int i;
			for (i = 0; i < accounts.Length; i++)
				accountsNames[i] = accounts[i].ToString();

			string[] groupsNames = BaseApplication.App.MultiDataCache.AccountsGroupManager.GetGroupsName();

			for (i = 0; i < groupsNames.Length; i++)
				groupsNames[i] = "["+groupsNames[i]+"]";

			string[] combined = new string[accountsNames.Length + groupsNames.Length];
			groupsNames.CopyTo(combined, 0);
			accountsNames.CopyTo(combined, groupsNames.Length);

			this.accountSymbolPanel.PopulateAccounts(combined);
			this.optionMarketPanel.setAccount(this.accountSymbolPanel.Account);
		}
		/// <summary>
		/// Does nothing while no account is selected. populateSymbols and populateRoutes use the
		/// same guard.
		/// </summary>
		private void populateInstrumentTypes()
		{
			Account acc = this.accountSymbolPanel.GetAccount();
			if ( acc != null ) {
				string[] works = acc.DataCache.getSortedInstrumTypesNames();
				this.accountSymbolPanel.PopulateInstrumentTypes(works);
			}
		}
		private void populateSymbols()
		{
			Account acc = this.accountSymbolPanel.GetAccount();
			if ( acc != null ) {
				string instrumType = this.accountSymbolPanel.InstrumType;
				// A null instrument type lists every instrument of the account. Otherwise only
				// that type's instruments are listed.
				string[] symbols = instrumType == null ? acc.DataCache.getSortedInstrumNames() : acc.DataCache.getSortedInstrumNames(instrumType);
				this.accountSymbolPanel.PopulateSymbols(symbols);
				optionMarketPanel.PopulateSymbols(symbols);
			}
		}
		private void populateRoutes()
		{
			Account acc = this.accountSymbolPanel.GetAccount();
			if ( acc != null ) {
				string[] routes = acc.DataCache.RoutesArray;
				// The market and options panels get the same route list.
				// commonOrderPanel_PlaceOrder later takes its route from marketOrderPanel.
				this.marketOrderPanel.PopulateRoutes(routes);
				optionMarketPanel.PopulateRoutes(routes);
			}
		}

		/// <summary>
		/// Accounts must come first, because the instrument type, route and symbol steps all read
		/// the account that populateAccounts leaves selected. The subpanels are enabled only at the
		/// end, after their lists are filled.
		/// </summary>
		public override void populate()
		{
			populateAccounts();
			populateInstrumentTypes();
			populateRoutes();
			populateSymbols();

			commonOrderPanel.PopulateOrderDurations(new string[] {Const.getTIFStr(10008), Const.getTIFStr(10011)});
			// Buy and sell labels and limit, stop and market labels are built from Const codes, so
			// the order here sets the order of the combo box entries.
			commonOrderPanel.PopulateOrderOperations(new string[] {Const.getBuySellStr(Const.VALUE_BUY), Const.getBuySellStr(Const.VALUE_SELL)});
			commonOrderPanel.PopulateOrderTypes(new string[] {Const.getOrderTypeStr(Const.VALUE_LIMIT), Const.getOrderTypeStr(Const.VALUE_STOP), Const.getOrderTypeStr(Const.VALUE_MARKET)});
			restoreValues();
			prevDisplayLots = this.FApp.Settings.ShowLots;
			// Manual-date fields are shown only with the FUNCTION_MANUAL permission.
			commonOrderPanel.DateOrderVisible = this.FApp.MultiDataCache.isAllowed("FUNCTION_MANUAL", null);
			closePositionPanel.ManualVisible = this.FApp.MultiDataCache.isAllowed("FUNCTION_MANUAL", null);
			
			Account account = this.accountSymbolPanel.GetAccount();
			if ( account != null ) {
				if ( this.FXElement != null )
					this.FXElement.FExternalAccount = account.ToString();
				marketOrderPanel.setAccount(account.ToString());
				this.optionMarketPanel.setAccount(account.ToString());
			}

			// Steps that need a symbol are skipped while the symbol is null or empty.
			if ( this.getSymbol() != null && this.getSymbol() != "" ) {
				populateBindAssets();
				populateClosePositions();
				updateSymbolSettings(this.getSymbol());
			}
			commonOrderPanel.Enabled = true;
			marketOrderPanel.Enabled = true;
			closePositionPanel.Enabled = true;
			this.optionMarketPanel.Enabled = true;
			this.accountSymbolPanel.Enabled = true;
		
			base.populate();
		}

		/// <summary>
		/// The choice between lots and units comes from FApp.Settings.ShowLots. Limits and the
		/// default amount are pushed into the common, market and options panels alike, so all three
		/// accept the same amount range.
		/// </summary>
		public override void UpdateSettings(bool showLots)
		{
			Account account = this.accountSymbolPanel.GetAccount();
			if ( account == null )
				return;

			string symbol = getSymbol();
			int lotSize = account.DataCache.getLotSize(symbol, null);
			decimal amountMin = (decimal)account.DataCache.getMinAmount(symbol, FApp.Settings);
			decimal amountMax = (decimal)account.DataCache.getMaxAmount(symbol, FApp.Settings);
			decimal amountInc = (decimal)account.DataCache.getAmountIncrement(symbol);
			decimal defAmount = (decimal)account.DataCache.getDefaultAmount(symbol);
			int amountDec = account.DataCache.getAmountPrecision(symbol, FApp.Settings);
			// In unit mode every lot-based figure is scaled by the lot size. For example, a
			// minimum of 0.1 with a lot size of 100000 becomes 10000, and an increment of 0.01
			// becomes 1000.
			if (!FApp.Settings.ShowLots) {
				amountMin *= lotSize;
				amountMax *= lotSize;
				amountInc *= lotSize;
				defAmount *= lotSize;
			}

			commonOrderPanel.AmountDecimalPlaces = amountDec;
			commonOrderPanel.AmountInc = amountInc;
			commonOrderPanel.AmountMin = amountMin;
			commonOrderPanel.Amount = defAmount;
			commonOrderPanel.AmountMax = amountMax;

			marketOrderPanel.AmountDecimalPlaces = amountDec;
			marketOrderPanel.AmountInc = amountInc;
			marketOrderPanel.AmountMin = amountMin;
			marketOrderPanel.Amount = defAmount;
			marketOrderPanel.AmountMax = amountMax;
			// Informer cells hold their own amount display, so they are told to recompute lots and
			// reapply their properties.
			if (marketOrderPanel.FXElement is InformerCellBase) {
				((InformerCellBase)this.marketOrderPanel.FXElement).UpdateLots();
			
				((InformerCellBase)this.marketOrderPanel.FXElement).ApplyProperties();
			}

			this.optionMarketPanel.AmountDecimalPlaces = amountDec;
			this.optionMarketPanel.AmountInc = amountInc;
			this.optionMarketPanel.AmountMin = amountMin;
			this.optionMarketPanel.Amount = defAmount;
			this.optionMarketPanel.AmountMax = amountMax;

		    this.prevDisplayLots = this.FApp.Settings.ShowLots;
		}

		/// <summary>
		/// Refills the close list for the current symbol and account and reapplies the account to
		/// the market and options panels. Position add and remove events call it again.
		/// </summary>
		private void populateClosePositions()
		{
			Account account = this.accountSymbolPanel.GetAccount();
			if ( account != null ) {
				this.closePositionPanel.Populate(getSymbol(), account);
				this.marketOrderPanel.setAccount(account.ToString());
				this.optionMarketPanel.setAccount(account.ToString());
			}
		}
		private void populateBindAssets()
		{
			Account account = this.accountSymbolPanel.GetAccount();
			if ( account != null ) {
				// Rebuilds the list of active order numbers that a new order can be bound to.
				this.commonOrderPanel.PopulateBindTo(account.DataCache.ActiveOrdersNumbers);
			}
		}
		/// <summary>
		/// Applies the symbol's price precision, price increment and starting price, and its amount
		/// rules, to the subpanels. When no instrument is found, a placeholder
		/// InstrumentTypeSettings is used.
		/// </summary>
		private void updateSymbolSettings(string symbol)
		{
			Account account = this.accountSymbolPanel.GetAccount();
			if ( account == null )
				return;

			IInstrument instrument = account.DataCache.getInstrumentByName(symbol);
			InstrumentTypeSettings its = (instrument != null) ? instrument.getInstrumentTypeSttings() : new InstrumentTypeSettings("NONAME", 10, 1);

			int pricePrec = account.DataCache.getPricePrecision(symbol);
			decimal priceInc = (decimal)account.DataCache.getPriceIncrement(symbol);
			int lotSize = account.DataCache.getLotSize(getSymbol(), null);
			decimal amountMin = (decimal)account.DataCache.getMinAmount(symbol, App.Settings);
			decimal amountMax = (decimal)account.DataCache.getMaxAmount(symbol, App.Settings);
			decimal amountInc = (decimal)account.DataCache.getAmountIncrement(symbol);
			int amountPrec = account.DataCache.getAmountPrecision(symbol, App.Settings);
			decimal defAmount = (decimal)account.DataCache.getDefaultAmount(symbol);
			// Same lot-to-unit scaling as in UpdateSettings.
			if (!FApp.Settings.ShowLots) {
				amountMin *= lotSize;
				amountMax *= lotSize;
				amountInc *= lotSize;
				defAmount *= lotSize;
			}

			// The starting price is the last bid, or 0 when there is no instrument or no quote
			// yet.
			float priceValue = (instrument != null && instrument.LastQuote != null) ? instrument.LastQuote.Bid : 0;

			this.commonOrderPanel.PriceDecimalPlaces = pricePrec;
			this.commonOrderPanel.PriceIncrement = priceInc;
			this.commonOrderPanel.Price = priceValue;

			this.commonOrderPanel.AmountDecimalPlaces = amountPrec;
			this.commonOrderPanel.AmountInc = amountInc;
			this.commonOrderPanel.AmountMax = amountMax;
			this.commonOrderPanel.AmountMin = amountMin;
			this.commonOrderPanel.Amount = defAmount;

			this.marketOrderPanel.AmountDecimalPlaces = amountPrec;
			this.marketOrderPanel.AmountInc = amountInc;
			this.marketOrderPanel.AmountMax = amountMax;
			this.marketOrderPanel.AmountMin = amountMin;
			this.marketOrderPanel.Amount = defAmount;

			this.optionMarketPanel.AmountDecimalPlaces = amountPrec;
			this.optionMarketPanel.AmountInc = amountInc;
			this.optionMarketPanel.AmountMax = amountMax;
			this.optionMarketPanel.AmountMin = amountMin;
			this.optionMarketPanel.Amount = defAmount;
		}

		public override void changeSymbol(string newName, bool notifyLinkingPanels)
		{
			this.accountSymbolPanel.Symbol = newName;
		}

		/// <summary>
		/// Only the first comma-separated entry is used: "A1,A2" selects "A1". An empty string or
		/// one made only of commas leaves the account unchanged.
		/// </summary>
		public override void changeAccount(string newName, bool notifyLinkingPanels)
		{
			string[] accountGroups = newName.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
			string resaccount;
			if (accountGroups.Length > 0)
				resaccount = accountGroups[0];
			else
				return;

			// The flag around this assignment keeps the AccountChanged handler from calling
			// base.changeAccount again.
			this.accountChanging = true;
			this.accountSymbolPanel.Account = resaccount;
			this.accountChanging = false;
		}
		public override string getSymbol()
		{
			return accountSymbolPanel.Symbol;
		}
		public void SetClosePosId(string closePosId)
		{
			closePositionPanel.SetClosePosition(closePosId);
		}
		public void SetAccount(string account)
		{
			this.accountSymbolPanel.Account = account;
		}
		/// <summary>
		/// The price is narrowed from double to float, so it may lose digits.
		/// </summary>
		public void SetDelayedPrice(double price)
		{
			this.commonOrderPanel.Price = (float)price;
		}

		protected override void OnConnectToCore()
		{
			// Order and position events from every account cache refresh this panel.
			// OnDisconnectFromCore removes the same handlers, because delegates compare equal by
			// target and method.
			this.FApp.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(MultiDataCache_PositionEvent);
			this.FApp.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(MultiDataCache_PositionEvent);
			this.FApp.MultiDataCache.AddOrderEvent += new OnAddOrderDelegate(MultiDataCache_OrderEvent);
			this.FApp.MultiDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(MultiDataCache_OrderEvent);
			base.OnConnectToCore();
		}

		protected override void OnDisconnectFromCore()
		{
			this.FApp.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(MultiDataCache_PositionEvent);
			this.FApp.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(MultiDataCache_PositionEvent);
			this.FApp.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(MultiDataCache_OrderEvent);
			this.FApp.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(MultiDataCache_OrderEvent);
			base.OnDisconnectFromCore();
		}

		private delegate void UiDispatchDelegate();
		/// <summary>
		/// The order itself is not used; the whole bindable-order list is rebuilt. BeginInvoke
		/// queues the refresh on the UI thread without blocking the thread that raised the event.
		/// </summary>
		private void MultiDataCache_OrderEvent(BaseDataCache source, Order order)
		{
			if ( InvokeRequired ) {
				this.BeginInvoke(new UiDispatchDelegate(populateBindAssets));
			} else {
				populateBindAssets();
			}
		}
		/// <summary>
		/// As with orders, any position change rebuilds the close list on the UI thread.
		/// </summary>
		private void MultiDataCache_PositionEvent(BaseDataCache source, Position position)
		{
			if ( InvokeRequired ) {
				this.BeginInvoke(new UiDispatchDelegate(populateClosePositions));
			} else {
				populateClosePositions();
			}
		}

		/// <summary>
		/// Every field comes from the hashtable. Unboxing needs exact types: operation and
		/// orderType must be boxed ints, and amount and price boxed doubles. Otherwise, or when a
		/// key is missing, the cast throws.
		/// </summary>
		private void marketOrderPanel_PlaceOrder(object sender, Hashtable ht)
		{
			oeb.Symbol = (string) ht["symbol"];
			oeb.Operation = (int) ht["operation"];
			oeb.OrderType = (int) ht["orderType"];
			oeb.Amount = (double) ht["amount"];
			oeb.Price = (double) ht["price"];
			oeb.Route = (string) ht["route"];
			oeb.Account = this.accountSymbolPanel.Account;
			oeb.PrepareData(null, FApp.Settings);
			oeb.SubmitOrder();
		}
		/// <summary>
		/// The symbol comes from the selector and the route from the market panel, not from the
		/// hashtable. Stop price and take-profit and stop-loss offsets are optional and default to
		/// 0.
		/// </summary>
		private void commonOrderPanel_PlaceOrder(object sender, Hashtable ht)
		{
			oeb.Symbol = this.accountSymbolPanel.Symbol;
			oeb.Operation = (int) ht["operation"];
			oeb.OrderType = (int) ht["orderType"];
			oeb.Amount = (double) ht["amount"];
			oeb.Price = (double) ht["price"];
			oeb.Route = this.marketOrderPanel.Route;
			oeb.Account = this.accountSymbolPanel.Account;
			oeb.Duration = (int) ht["duration"];
			oeb.BoundOrder = (string) ht["boundOrder"];
			// For market orders the price sent is replaced by the one OrderEntryBase computes for
			// the symbol and side.
			if ( oeb.OrderType == Const.VALUE_MARKET )
				oeb.Price = oeb.GetPrice(oeb.Symbol, oeb.Operation);

			oeb.StopPrice = (ht.ContainsKey("stopPrice")) ? (double) ht["stopPrice"] : 0;
			oeb.TpOffset = (ht.ContainsKey("tpOffset")) ? (double) ht["tpOffset"] : 0;
			oeb.SlOffset = (ht.ContainsKey("slOffset")) ? (double) ht["slOffset"] : 0;

			oeb.PrepareData(null, FApp.Settings);
			oeb.SubmitOrder();
		}
		/// <summary>
		/// May be raised off the UI thread, so it re-posts itself through BeginInvoke before
		/// touching controls.
		/// </summary>
		private void block(bool blocked)
		{
			if ( InvokeRequired ) {
				this.BeginInvoke(new BlockControlHandle(block), 
					new object[] {blocked});
			} else {
				this.commonOrderPanel.Enabled = !blocked;
				this.marketOrderPanel.Enabled = !blocked;
				this.closePositionPanel.Enabled = !blocked;
				this.optionMarketPanel.Enabled = !blocked;
				this.accountSymbolPanel.Enabled = !blocked;
			}
		}

		/// <summary>
		/// Completion callback for requests sent to the OrderExecutor. It re-enables all subpanels
		/// on the UI thread and passes SenderId on to Utils.ProcessResponceCallback. Exceptions are
		/// swallowed.
		/// </summary>
		private void enableControls(string SenderId) {
			try {
				if (InvokeRequired) {
					OrderStreamCallback del
						= new OrderStreamCallback(enableControls);
					this.BeginInvoke(del, new object[] { SenderId });
				} else {
					this.commonOrderPanel.Enabled = true;
					this.marketOrderPanel.Enabled = true;
					this.closePositionPanel.Enabled = true;
					this.optionMarketPanel.Enabled = true;
					this.accountSymbolPanel.Enabled = true;
					Utils.ProcessResponceCallback(SenderId);
				}
			} catch(Exception) {
			}
		}

		/// <summary>
		/// Drops are handled only when a TradePanel instance exists.
		/// </summary>
		protected override void list1_DropOperation(object[] droppedItems)
		{
			if ( TradePanel.TradePanelInstance != null )
				TradePanel.TradePanelInstance.ProcessPanelDropOperaion(this, droppedItems);
		}
		protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
		{
			if ( TradePanel.TradePanelInstance != null )
				TradePanel.TradePanelInstance.ProcessPanelDragEnter(this, e);
		}

		/// <summary>
		/// A single dragged string is wrapped in a one-element array, and an object array is passed
		/// on as it is. Other data formats are ignored.
		/// </summary>
		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(string)))
			{
				object o = e.Data.GetData(typeof(string));
				if (o != null) {
					list1_DropOperation(new Object[] {o});
				}
			} else if (e.Data.GetDataPresent(typeof(object[]))) {
				object[] o = (object[]) e.Data.GetData(typeof(object[]));
				if (o != null) {
					list1_DropOperation(o);
				}
			}
		}

		/// <summary>
		/// Both removal and addition go through the currently selected account's QuoteController.
		/// After that, the bind list, close list and symbol settings are refreshed even when the
		/// new symbol is empty.
		/// </summary>
		private void updateQuoteListeners(string newSymbol, string oldSymbol)
		{
			// Remove listener for old symbol
			if (oldSymbol != null && oldSymbol.Trim().Length > 0) {
				Account oldAccount = this.accountSymbolPanel.GetAccount();
				if ( oldAccount != null ) {
					oldAccount.DataCache.QuoteController.removeListener(oldSymbol.Trim(), this.commonOrderPanel, 1);
					oldAccount.DataCache.QuoteController.removeListener(oldSymbol.Trim(), this.closePositionPanel, 1);
				}
			}
			// Add listener for new symbol
			if (newSymbol != null && newSymbol.Trim().Length > 0) {
				Account account = this.accountSymbolPanel.GetAccount();
				if ( account != null ) {
					string newSymbolTrimmed = newSymbol.Trim();
					account.DataCache.QuoteController.addListener(newSymbolTrimmed, this.commonOrderPanel, 1);
					account.DataCache.QuoteController.addListener(newSymbolTrimmed, this.closePositionPanel, 1);
					IInstrument instrument = account.DataCache.getInstrumentByName(newSymbolTrimmed);
					// Without a last quote, a new empty Quote1Message is pushed to both panels
					// instead.
					if ( instrument != null && instrument.LastQuote != null ) {
						this.commonOrderPanel.newQuote(instrument.LastQuote);
						this.closePositionPanel.newQuote(instrument.LastQuote);
					} else {
						this.commonOrderPanel.newQuote(new Quote1Message());
						this.closePositionPanel.newQuote(new Quote1Message());
					}
				}
			}
			populateBindAssets();
			populateClosePositions();
			updateSymbolSettings(newSymbol);
		}

		/// <summary>
		/// The id selects the action. An id starting with "ALL" closes every position, and one
		/// starting with "&lt;by_symbol&gt;" closes those of the symbol left after the tag is
		/// removed ("&lt;by_symbol&gt;XYZ" gives "XYZ"). An id starting with "#" is a position
		/// number in the selected account. Any other id is treated as an account id with posId "0".
		/// A positive _side means buy; otherwise it is sell.
		/// </summary>
		private void closePositionPanel_ClosePosition(object sender, int _side, string _id, double _price, long _manualDate)
		{
			Hashtable par = new Hashtable();
			par["symbol"] = accountSymbolPanel.Symbol;
			par["lQuantity"] = _side;
			par["manualDate"] = _manualDate;
			if (_id.StartsWith("ALL") || _id.StartsWith("<by_symbol>")) {
				// close all
				this.commonOrderPanel.Enabled = false;
				this.marketOrderPanel.Enabled = false;
				this.closePositionPanel.Enabled = false;
				this.accountSymbolPanel.Enabled = false;
				Account account = FApp.MultiDataCache.GetAccountById(accountSymbolPanel.Account);
				if ( account != null ) {
					// A true return means the request was sent, and enableControls restores the
					// controls later. A false return or a missing account shows the message and
					// re-enables them here.
					if ( account.DataCache.OrderExecutor.CloseAllPositions(account, (_id.StartsWith("<by_symbol>")) ? _id.Replace("<by_symbol>","") : null, (_side > 0) ? Const.VALUE_BUY : Const.VALUE_SELL, new OrderStreamCallback(enableControls))) {
						return;
					}
				}
				MessageBox.Show(Resources.getResource("Disconnected!"));
				this.commonOrderPanel.Enabled = true;
				this.marketOrderPanel.Enabled = true;
				this.closePositionPanel.Enabled = true;
				this.accountSymbolPanel.Enabled = true;

				return;
			} else {
				// For a plain account id, par["account"] is looked up from the id itself rather
				// than from the selector.
				if ( !_id.StartsWith("#") ) {
					par["posId"] = "0";
					par["account"] = FApp.MultiDataCache.GetAccountById(_id);
				} else {
					par["posId"] = _id.Replace("#","");
					par["account"] = FApp.MultiDataCache.GetAccountById(accountSymbolPanel.Account);
				}
			}
			if (_side > 0) {
				par["lBuySell"] = Const.VALUE_BUY;
			} else {
				par["lBuySell"] = Const.VALUE_SELL;
			}
			par["timeOut"] = 50000;
			par["price"] = _price;
			// close single position
			this.commonOrderPanel.Enabled = false;
			this.marketOrderPanel.Enabled = false;
			this.closePositionPanel.Enabled = false;
			this.accountSymbolPanel.Enabled = false;
			// par["account"] comes from GetAccountById; an unknown id falls through to the message
			// below and the controls are enabled again.
			if (par["account"] != null && ((Account)par["account"]).DataCache.OrderExecutor.ClosePosition(par, new OrderStreamCallback(enableControls))) {
				return;
			}
			MessageBox.Show(Resources.getResource("Disconnected!"));
			this.commonOrderPanel.Enabled = true;
			this.marketOrderPanel.Enabled = true;
			this.closePositionPanel.Enabled = true;
			this.accountSymbolPanel.Enabled = true;
			return;
		}
		/// <summary>
		/// The selected entry may be a group. When GetAccountsFromGroup returns any members, one
		/// order is sent to each member account; otherwise only the selected account gets one. The
		/// amount is converted per account through ProcessAmount.
		/// </summary>
		private void optionMarketPanel_PlaceOrder(object sender, Hashtable ht) 
		{
			this.commonOrderPanel.Enabled = false;
			this.marketOrderPanel.Enabled = false;
			this.closePositionPanel.Enabled = false;
			this.optionMarketPanel.Enabled = false;
			this.accountSymbolPanel.Enabled = false;

			string[] dstAccounts;
			if ( FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountSymbolPanel.Account).Length > 0 )
				dstAccounts = FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountSymbolPanel.Account);
			else
				dstAccounts = new string[] {accountSymbolPanel.Account};

			// Becomes true once any target account is found. If none is found, no callback will
			// arrive, so enableControls(null) restores the controls directly.
			bool sent = false;
			foreach (string accId in dstAccounts) {
				ht["symbol"] = this.accountSymbolPanel.Symbol;
				Account acc = FApp.MultiDataCache.GetAccountById(accId);
				sent |= acc != null;
				if ( acc != null )
					if (!acc.DataCache.OrderExecutor.OpenMarketOrderOption((string)ht["symbol"], (int)ht["operation"], acc.DataCache.ProcessAmount((double)ht["amount"], (string) ht["symbol"], FApp.Settings), (double) ht["strikePrice"], (int) ht["expMonth"], (int) ht["expYear"], (int) ht["expDay"], (double) ht["price"], (string) ht["route"],  acc, (int) ht["optType"],
						(string) "", new OrderStreamCallback(enableControls))
				 	) {
						// A rejected send shows the message and re-enables the controls, but the
						// loop goes on to the remaining accounts.
						MessageBox.Show(Resources.getResource("Disconnected!"));
						this.commonOrderPanel.Enabled = true;
						this.marketOrderPanel.Enabled = true;
						this.closePositionPanel.Enabled = true;
						this.optionMarketPanel.Enabled = true;
						this.accountSymbolPanel.Enabled = true;
				} 
			}
			if ( !sent )
				enableControls(null);
		}

		public string InstrumType
		{
			get
			{
				return this.accountSymbolPanel.InstrumType;
			}
			set
			{
				this.accountSymbolPanel.InstrumType = value;
			}
		}
		/// <summary>
		/// Rebuilds Controls from scratch for the given type. With DockStyle.Top, the control added
		/// last sits highest, so the title strip ends up on top, then the selector, then the order
		/// panels. An unknown value leaves the panel empty but is still passed on to the selector.
		/// </summary>
		public string TradingType
		{
			get {
				return this.accountSymbolPanel.TradingType;
			}

			set {
				this.SuspendLayout();
				this.Controls.Clear();
				switch (value) {
					case "FOREX":
					case "SPOT":
						commonOrderPanel.Dock = DockStyle.Top;
						commonOrderPanel.HeaderSize = 17;
						this.Controls.Add(commonOrderPanel);
						commonOrderPanel.Expanded = true;
						marketOrderPanel.Dock = DockStyle.Top;
						marketOrderPanel.HeaderSize = 17;
						accountSymbolPanel.Dock = DockStyle.Top;
						// With commissions shown, the market panel and selector are made taller
						// (300 and 125 instead of 220 and 120).
						if ( Utils.showCommissionsOE ) {
							marketOrderPanel.Height = 300;
							accountSymbolPanel.Height = 125;
						} else {
							marketOrderPanel.Height = 220;
							accountSymbolPanel.Height = 120;
						}
						this.Controls.Add(marketOrderPanel);
						commonOrderPanel.Expanded = true;
						this.Controls.Add(accountSymbolPanel);
						accountSymbolPanel.Expanded = true;
						OnResize(EventArgs.Empty);
						if (this.titleToolStrip != null)
							this.Controls.Add(titleToolStrip);
						break;
					case "OPTIONS":
						optionMarketPanel.Dock = DockStyle.Top;
						optionMarketPanel.HeaderSize = 17;
						optionMarketPanel.Height = 370;
						this.Controls.Add(optionMarketPanel);
						optionMarketPanel.Expanded = true;
						accountSymbolPanel.Dock = DockStyle.Top;
						accountSymbolPanel.Height = 125;
						this.Controls.Add(accountSymbolPanel);
						accountSymbolPanel.Expanded = true;
						if (this.titleToolStrip != null)
							this.Controls.Add(titleToolStrip);
						break;
				}
				// Layout was suspended while controls were swapped; ResumeLayout(true) arranges
				// them in one pass.
				this.ResumeLayout(true);
				this.accountSymbolPanel.TradingType = value;
			}
		}
		
		/// <summary>
		/// Reapplies everything that depends on the account: the external account of the FX
		/// element, symbol settings, instrument types, routes and symbols. The close list is
		/// refreshed only for FOREX and SPOT, since OPTIONS has no close panel in Controls. Linked
		/// panels are told only when the change did not come from changeAccount.
		/// </summary>
		private void accountSymbolPanel_AccountChanged(object sender, EventArgs e)
		{
			if (this.FXElement != null && this.accountSymbolPanel.GetAccount() != null) {
				this.FXElement.FExternalAccount = accountSymbolPanel.Account;
			}

			updateSymbolSettings(this.getSymbol());

			if (accountSymbolPanel.GetAccount() != null) {
				this.optionMarketPanel.setAccount(accountSymbolPanel.GetAccount().ToString());
			}

			this.populateInstrumentTypes();
			this.populateRoutes();
			this.populateSymbols();

			switch( this.TradingType ) {
				case "FOREX":
				case "SPOT":
					this.populateClosePositions();
					break;
			}
			if ( !this.accountChanging )
				base.changeAccount(this.accountSymbolPanel.Account, true);
		}
		private void accountSymbolPanel_SymbolChange(object sender, string newSymbol, string oldSymbol)
		{
			// trance is cleared only for the duration of base.changeSymbol, which notifies linked
			// panels. Quote listeners and the market and options panels are updated afterwards.
			if ( this.trance ) {
				this.trance = false;
		        base.changeSymbol (newSymbol, true);
		        this.trance = true;		        
				updateQuoteListeners(newSymbol, oldSymbol);
				this.optionMarketPanel.Symbol = newSymbol;
				this.marketOrderPanel.Symbol = newSymbol;
			}
		}
		/// <summary>
		/// Rebuilds the layout for the new type and repaints at once.
		/// </summary>
		private void accountSymbolPanel_TradingTypeChanged(object sender, string tradingType)
		{
			this.TradingType = tradingType;
			this.Refresh();
		}

		/// <summary>
		/// Returns the default Color value.
		/// </summary>
		public System.Drawing.Color pipColor
		{
			get { return new Color();}
			set {}
		}

		public System.Drawing.Color cellColor
		{
			// Follows the panel's own BackColor, as cellBackColor does.
			get { return BackColor;}
			set {}
		}

		public System.Drawing.Color instrColor
		{
			get { return Color.Blue;}
			set {}
		}

		public System.Drawing.Color handleColor
		{
			get { return Color.Blue;}
			set {}
		}

		public System.Drawing.Color subpipColor
		{
			get { return Color.Blue;}
			set {}
		}

		public System.Drawing.Color wideColor
		{
			get { return new Color();}
			set {}
		}

		public System.Drawing.Color narrowColor
		{
			get { return new Color();}
			set {}
		}

		public System.Drawing.Color mediumColor
		{
			get { return Color.Black;}
			set {}
		}

		public System.Drawing.Color colorDown
		{
			get { return Color.Red;}
			set {}
		}

		public System.Drawing.Color colorUp
		{
			get { return Color.LimeGreen;}
			set {}
		}
		public System.Drawing.Color cellBackColor
		{
			get { return BackColor;}
			set {}
		}

		/// <summary>
		/// The spread is never shown, and the narrowPips and mediumPips thresholds below are fixed
		/// at 0.
		/// </summary>
		public bool spreadVisible
		{
			get { return false;}
			set {}
		}

		public int narrowPips
		{
			get { return 0;}
			set {}
		}

		public int mediumPips
		{
			get { return 0;}
			set {}
		}

	}
}
