/*
 * Builds an order-entry panel that stacks an account and symbol selector with market,
 * common-order, close-position and option-market sub-panels, and routes their events into the
 * inherited order fields. The constructor creates every sub-panel disabled and sets the trading
 * type to SPOT; Populate must run afterwards to fill accounts, instrument types, routes and
 * symbols from the selected account's data cache and then enable the sub-panels. Account and
 * symbol changes from the selector re-read per-symbol price and amount limits, move quote
 * listeners to the new symbol and push the values into the sub-panels. The TradingType setter
 * rebuilds which sub-panels are shown. Each sub-panel's PlaceOrder hashtable is copied into order
 * fields, passed through PrepareData, and then either raised through OnPlaceOrder or submitted
 * directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Runtime.CompilerServices;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Top-level panel for the Order Entry component.
    /// </summary>
    public class OldStyleOrderEntryPanel : OrderEntryBase
    {
        /// <summary>
        /// Checked by OnSymbolChangeHandler before it handles a symbol change; it starts as true.
        /// </summary>
        private bool accLoaded = true;
        /// <summary>
        /// Container created in InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components = null;
        private MultiDataCache m_data;
        /// <summary>
        /// Account and symbol selector; its Account, Symbol and TradingType are what the other
        /// panels are refreshed from, and its events drive account, symbol and trading-type
        /// changes.
        /// </summary>
        private AccountSymbolPanel accSymbPanel;
        /// <summary>
        /// Market-order panel; it also holds the cell that this class's FXElement property reads
        /// and writes.
        /// </summary>
        private MarketOrderPanel marketPanel;
        private CommonOrderPanel commonPanel;
        /// <summary>
        /// Close-position panel; it receives quotes for the selected symbol and is refilled by
        /// PopulateClosePositionTo.
        /// </summary>
        private ClosePositionPanel closePanel;
        /// <summary>
        /// Option-market panel; it is placed in Controls only by the OPTIONS layout of the
        /// TradingType setter.
        /// </summary>
        private OptionMarketPanel optionMarketPanel;
        /// <summary>
        /// Executes when the component gets disposed.
        /// </summary>
        /// <param name="disposing">Determines if the component has been disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on managed disposal, while the base class
            // gets the call either way so its own cleanup runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component data members.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Creates the control.
        /// </summary>
        public OldStyleOrderEntryPanel()
        {
            // Creates only the container; no sub-panels exist after this constructor, so members
            // that use them need the other constructor.
            InitializeComponent();
        }

        /// <summary>
        /// Creates the control.
        /// </summary>
        public OldStyleOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
            : base(app, sessionSettings)
        {
            InitializeComponent();
            m_data = app;

            // 
            // Suspend Layout
            // 
            this.SuspendLayout();
            //
            // Account Panel
            //
            accSymbPanel = new AccountSymbolPanel(BaseApplication.App);
            //
            accSymbPanel.Dock = DockStyle.Top;
            accSymbPanel.Height = 205;
            // Account changes go to textBox1_TextChanged, which reapplies symbol settings,
            // refreshes the lists and close positions and raises OnAccountChanged.
            accSymbPanel.AccountChanged += new System.EventHandler(this.textBox1_TextChanged);
            // Symbol changes go to OnSymbolChangeHandler, which moves quote listeners to the new
            // symbol.
            accSymbPanel.SymbolChange += new SymbolChangeDelegate(this.OnSymbolChangeHandler);
            // Trading-type changes rebuild the layout through the TradingType setter.
            accSymbPanel.TradingTypeChanged += new TradingTypeChangeDelegate(OnTradingTypeChangeHandler);
            accSymbPanel.Text = Resources.getResource("orderentry.general");

            // 
            // Market Orders
            // 
            marketPanel = new MarketOrderPanel();
            marketPanel.Dock = DockStyle.Top;
            marketPanel.HeaderSize = 17;
            marketPanel.HeaderVisible = false;
            marketPanel.PlaceOrder += new OnPlaceOrderDelegate(OnSubmitOrder_Market);
            marketPanel.Text = Resources.getResource("ordercompositpanel.market");

            // 
            // Common Order Panel
            // 
            commonPanel = new CommonOrderPanel();
            commonPanel.Dock = DockStyle.Top;
            commonPanel.HeaderSize = 17;
            commonPanel.Height = 240;
            commonPanel.PlaceOrder += new OnPlaceOrderDelegate(this.OnSubmitOrder_Common);
            commonPanel.Text = Resources.getResource("ordercompositpanel.order");

            // 
            // Send to back marketPanel and accPanel
            // 
            marketPanel.SendToBack();
            accSymbPanel.SendToBack();

            // 
            // Close Position
            // 
            closePanel = new ClosePositionPanel();
            closePanel.HeaderSize = 17;

            // 
            // Option Market
            // 
            optionMarketPanel = new OptionMarketPanel();
            optionMarketPanel.HeaderSize = 17;
            optionMarketPanel.Text = Resources.getResource("ordercompositpanel.options");
            optionMarketPanel.PlaceOrder += new OnPlaceOrderDelegate(OnSubmitOptionMarket);

            // WinForms docks the control with the highest index first, so the account panel, added
            // last, is docked first and ends up topmost among these Top-docked panels; the
            // TradingType assignment further down rebuilds this layout anyway.
            this.Controls.AddRange(new Control[] { commonPanel, marketPanel, accSymbPanel });

            marketPanel.App = BaseApplication.App;
            // Bound-order controls are shown only when the cache allows FUNCTION_BINDEDORDERS.
            commonPanel.OrderBindVisible = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BINDEDORDERS", null);
            // Populate later decides visibility from the user's permissions.
            commonPanel.DateOrderVisible = false; // does not show by default
            commonPanel.App = BaseApplication.App;
            //
            // Closed position
            //
            closePanel.App = BaseApplication.App;
            // Manual closing stays hidden until Populate checks the same permissions as date
            // orders.
            closePanel.ManualVisible = false;
            //
            // Option Market
            //
            optionMarketPanel.App = BaseApplication.App;

            //
            // Account Panel
            //
            accSymbPanel.App = BaseApplication.App;
            accSymbPanel.PopulateOrderTypes();

            // Runs the TradingType setter, which clears Controls and re-adds the common, market
            // and account panels in the SPOT layout.
            TradingType = "SPOT";
            // Creates a cell outside any grid, marks it for external use and hands it to the
            // market panel through the FXElement setter, which also writes the current account
            // onto it if one is selected.
            InformerCellBase FXElement = InformerCellBase.GetCellInstance(new Infor(null, BaseApplication.App, null, sessionSettings));

            FXElement.ExternalUse();
            this.FXElement = FXElement;

            // All five sub-panels stay disabled until Populate enables them at its end.
            commonPanel.Enabled = false;
            marketPanel.Enabled = false;
            closePanel.Enabled = false;
            optionMarketPanel.Enabled = false;
            accSymbPanel.Enabled = false;

            // 
            // Resume Layout
            // 
            this.ResumeLayout();
        }

        /// <summary>
        /// Each fill step after PopulateAccounts reads the account it selected, and PopulateSymbols
        /// also reads the instrument type set by PopulateInstrumentTypes, so this order matters.
        /// Then fixed duration, side and order-type lists are set, permission checks run, the
        /// account is pushed to the FX cell and the market and option panels, symbol data is loaded
        /// if a symbol is selected, and finally every sub-panel is enabled.
        /// </summary>
        public override void Populate()
        {
            BaseApplication app = BaseApplication.App;

            PopulateAccounts();
            PopulateInstrumentTypes();
            PopulateRoutes();
            PopulateSymbols();

            // Only two durations are offered, both built from Const codes.
            string[] orderEntryOrderDurations = { Const.getTIFStr(10008), Const.getTIFStr(10011) };
            commonPanel.PopulateOrderDurations(orderEntryOrderDurations);

            string[] orderEntryOrderOperations = { Const.getBuySellStr(Const.VALUE_BUY), Const.getBuySellStr(Const.VALUE_SELL) };
            commonPanel.PopulateOrderOperations(orderEntryOrderOperations);

            // Offered in the order limit, stop, market.
            string[] orderEntryOrderTypes = {Const.getOrderTypeStr(Const.VALUE_LIMIT), Const.getOrderTypeStr(Const.VALUE_STOP),
                              Const.getOrderTypeStr(Const.VALUE_MARKET)};
            commonPanel.PopulateOrderTypes(orderEntryOrderTypes);

            // Date orders need both FUNCTION_USERSADMIN and FUNCTION_MANUAL to be allowed.
            commonPanel.DateOrderVisible = app.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null)
                                            && app.MultiDataCache.isAllowed("FUNCTION_MANUAL", null);

            // Manual closing uses the same two-permission rule as date orders.
            closePanel.ManualVisible = app.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null)
                                                && app.MultiDataCache.isAllowed("FUNCTION_MANUAL", null);

            Account acc = accSymbPanel.GetAccount();
            if (acc != null)
            {
                if (FXElement != null)
                    FXElement.FExternalAccount = acc.ToString();

                marketPanel.setAccount(acc.ToString());
                optionMarketPanel.setAccount(acc.ToString());
            }

            // Symbol data is loaded only for a non-empty symbol; the bind-to and close-position
            // lists are filled before Symbol_Selected applies price and amount limits.
            if (getSymbol() != null && getSymbol() != "")
            {
                PopulateBindToTo();
                PopulateClosePositionTo();
                Symbol_Selected(getSymbol());
            }

            commonPanel.Enabled = true;
            marketPanel.Enabled = true;
            closePanel.Enabled = true;
            optionMarketPanel.Enabled = true;
            accSymbPanel.Enabled = true;
        }

        /// <summary>
        /// Admin users get accounts together with groups and other users plain accounts; the option
        /// panel is then told whichever account the selector settled on, if any.
        /// </summary>
        private void PopulateAccounts()
        {
            string[] accounts;
            if (multiDataCache.IsUserAdmin())
            {
                accounts = GetAccountsAndGroupsList();
            }
            else
            {
                accounts = GetAccountsList();
            }
            accSymbPanel.PopulateAccounts(accounts);

            if (accSymbPanel.GetAccount() != null)
                optionMarketPanel.setAccount(accSymbPanel.GetAccount().ToString());
        }

        /// <summary>
        /// Does nothing without a selected account; otherwise lists the sorted instrument type
        /// names from that account's cache.
        /// </summary>
        private void PopulateInstrumentTypes()
        {
            Account account = accSymbPanel.GetAccount();

            if (account != null)
            {
                String[] instrument_type_array = account.DataCache.getSortedInstrumTypesNames();

                accSymbPanel.PopulateInstrumentTypes(instrument_type_array);
            }
        }

        private void PopulateSymbols()
        {
            Account account = accSymbPanel.GetAccount();

            if (account != null)
            {
                String itype = accSymbPanel.InstrumType;
                // With an instrument type chosen, only that type's symbols are listed, otherwise
                // every symbol of the account; the selector and the option panel receive the same
                // array.
                String[] symbols = (itype != null)
                                   ? account.DataCache.getSortedInstrumNames(itype)
                                   : account.DataCache.getSortedInstrumNames();

                accSymbPanel.PopulateSymbols(symbols);
                optionMarketPanel.PopulateSymbols(symbols);
            }
        }

        private void PopulateRoutes()
        {
            Account account = accSymbPanel.GetAccount();

            if (account != null)
            {
                // Routes go only to the market and option panels; common orders reuse
                // marketPanel.Route when submitted.
                String[] routes = account.DataCache.RoutesArray;

                marketPanel.PopulateRoutes(routes);
                optionMarketPanel.PopulateRoutes(routes);
            }
        }

        public override OrderEntryTemplatesID OrderEntryTemplateID
        {
            get
            {
                return OrderEntryTemplatesID.OldStyle;
            }
        }

        /// <summary>
        /// True only while SetAccount writes the selector, so that AccountChanged handling run
        /// during that write skips OnAccountChanged and an account set from outside is not
        /// announced back.
        /// </summary>
        private bool bSuppressAccountChanging = false;
        /// <summary>
        /// Sets the account.
        /// </summary>
        /// <param name="newName">New account.</param>
        public override void SetAccount(string newName)
        {
            // Only the text before the first comma is the account name: "ACC1,extra" selects
            // "ACC1", while "" or "," gives no entries and returns without change.
            string[] aAccountParams = newName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            string accountName;
            if (aAccountParams.Length > 0)
            {
                accountName = aAccountParams[0];
            }
            else
            {
                return;
            }

            bSuppressAccountChanging = true;
            accSymbPanel.Account = accountName;
            bSuppressAccountChanging = false;
        }

        /// <summary>
        /// Sets the symbol.
        /// </summary>
        /// <param name="newName">New symbol.</param>
        public override void SetSymbol(string newName)
        {
            accSymbPanel.Symbol = newName;
        }

        /// <summary>
        /// Blocks all the controls or unblocks if <c>false</c>.
        /// </summary>
        public override void BlockControls(bool block)
        {
            // The FX cell is locked only when it supports external locking.
            if (marketPanel.FXElement is IExternalCell)
                ((IExternalCell)marketPanel.FXElement).LockedCell(block);

            // Only the common and option panels change; the market, close and account panels keep
            // their Enabled state.
            commonPanel.Enabled =
            optionMarketPanel.Enabled =
                !block;
        }

        /// <summary>
        /// Returns a list of properties to save.
        /// </summary>
        /// <value>List of properties to save.</value>
        /// <see cref="Recallable"/>
        /// <see cref="Synchronizable"/>
        public override ArrayList Properties
        {
            get
            {
                // Adds the expanded state of the account and common panels under names that
                // callBack looks up to restore them.
                ArrayList list = base.Properties;

                list.Add(new DynProperty("accountSymbolExpanded", accSymbPanel.Expanded, 4, "hidden"));
                list.Add(new DynProperty("commonOrderExpanded", commonPanel.Expanded, 4, "hidden"));

                return list;
            }
        }

        /// <summary>
        /// When invoked - restores the last state of the control.
        /// </summary>
        /// <param name="properties">List of properties saved for the control.</param>
        public override void callBack(ArrayList properties)
        {
            base.callBack(properties);
            // Restoring is best effort: a missing property is skipped, and any exception, such as
            // a value that is not a bool, is swallowed and stops restoring whatever state is left.
            try
            {
                DynProperty prop = DynProperty.getPropertyByName(properties, "accountSymbolExpanded");
                if (prop != null)
                {
                    accSymbPanel.Expanded = (bool)prop.Value;
                }
                prop = DynProperty.getPropertyByName(properties, "commonOrderExpanded");
                if (prop != null)
                {
                    commonPanel.Expanded = (bool)prop.Value;
                }
            }
            catch
            {
            }
        }

        public override Size GetDefaultHeight()
        {
            // Returns a fixed size of 350 by 500.
            return new Size(350, 500);
        }

        public override void UpdateLots(bool showLots)
        {
            UpdateSettings(showLots);
        }

        /// <summary>
        /// Reloads amount limits, default amount and precision for the current symbol and pushes
        /// them to the common, market and option panels; app.Settings.ShowLots decides whether the
        /// values are in lots or units.
        /// </summary>
        public void UpdateSettings(bool showLots)
        {
            BaseApplication app = BaseApplication.App;
            Account account = accSymbPanel.GetAccount();
            // Without a selected account nothing changes.
            if (account == null)
                return;
            String symbol = getSymbol();
            int lotSize = account.DataCache.getLotSize(symbol, null);
            decimal amountMin = (decimal)account.DataCache.getMinAmount(symbol, app.Settings);
            decimal amountMax = (decimal)account.DataCache.getMaxAmount(symbol, app.Settings);
            decimal amountIncrement = (decimal)account.DataCache.getAmountIncrement(symbol);
            decimal amount = (decimal)account.DataCache.getDefaultAmount(symbol);
            int amountPrecision = account.DataCache.getAmountPrecision(symbol, app.Settings);

            // When amounts are shown in units rather than lots, the cache's per-lot values are
            // multiplied by the lot size; for example min 0.1 and step 0.1 with lot size 100000
            // become min 10000 and step 10000.
            if (!app.Settings.ShowLots)
            {
                amountMin *= lotSize;
                amountMax *= lotSize;
                amountIncrement *= lotSize;
                amount *= lotSize;
            }

            commonPanel.AmountDecimalPlaces = amountPrecision;
            commonPanel.AmountInc = amountIncrement;
            commonPanel.AmountMin = amountMin;
            commonPanel.Amount = amount;
            commonPanel.AmountMax = amountMax;
            
            marketPanel.AmountDecimalPlaces = amountPrecision;
            marketPanel.AmountInc = amountIncrement;
            marketPanel.AmountMin = amountMin;
            marketPanel.Amount = amount;
            marketPanel.AmountMax = amountMax;
            // Only the market panel gets an explicit UpdateSettings call after receiving the new
            // values.
            marketPanel.UpdateSettings();
            
            optionMarketPanel.AmountDecimalPlaces = amountPrecision;
            optionMarketPanel.AmountInc = amountIncrement;
            optionMarketPanel.AmountMin = amountMin;
            optionMarketPanel.Amount = amount;
            optionMarketPanel.AmountMax = amountMax;

        }

        /// <summary>
        /// Loads the selected account's positions for the current symbol into the close panel, and
        /// points the market and option panels at the same account; does nothing without an
        /// account.
        /// </summary>
        private void PopulateClosePositionTo()
        {
            Account account = accSymbPanel.GetAccount();

            if (account != null)
            {
                closePanel.Populate(getSymbol(), account);

                marketPanel.setAccount(account.ToString());
                optionMarketPanel.setAccount(account.ToString());
            }
        }

        /// <summary>
        /// Offers the account's active order numbers as orders that a new common order can be bound
        /// to.
        /// </summary>
        private void PopulateBindToTo()
        {
            Account account = accSymbPanel.GetAccount();

            if (account != null)
            {
                commonPanel.PopulateBindTo(account.DataCache.ActiveOrdersNumbers);
            }
        }

        /// <summary>
        /// Reads price precision, price step, amount limits, default amount and rounding for the
        /// named symbol from the selected account's cache and applies them to the sub-panels;
        /// returns early when no account is selected.
        /// </summary>
        private void Symbol_Selected(String symbolName)
        {
            BaseApplication app = BaseApplication.App;

            Account account = accSymbPanel.GetAccount();
            if (account == null)
                return;

            IInstrument instrument = account.DataCache.getInstrumentByName(symbolName);
            InstrumentTypeSettings insSettings;
            // When the cache has no instrument of that name, a default settings object is built
            // instead.
            if (instrument != null)
                insSettings = instrument.getInstrumentTypeSttings();
            else
                insSettings = new InstrumentTypeSettings("NONAME", 10, 1);

            int pricePrecision = account.DataCache.getPricePrecision(symbolName);
            decimal priceStep = (decimal)account.DataCache.getPriceIncrement(symbolName);
            int lotSize = account.DataCache.getLotSize(getSymbol(), null);

            decimal amountMin = (decimal)account.DataCache.getMinAmount(symbolName, app.Settings);
            decimal amountMax = (decimal)account.DataCache.getMaxAmount(symbolName, app.Settings);
            decimal amountIncrement = (decimal)account.DataCache.getAmountIncrement(symbolName);
            int amountPrecision = account.DataCache.getAmountPrecision(symbolName, app.Settings);
            decimal amount = (decimal)account.DataCache.getDefaultAmount(symbolName);
            // Rounding step for amounts; it is scaled by the lot size along with the other amounts
            // below.
            decimal roundHundreds = account.DataCache.getAmountRoundTo(symbolName);

            //
            // This is temporary, until the cache becomes syncronized with the settings
            //
            if (!app.Settings.ShowLots)
            {

                amountMin *= lotSize;
                amountMax *= lotSize;
                amountIncrement *= lotSize;
                amount *= lotSize;
                // The rounding step is scaled too, so a round-to of 1 with lot size 1000 becomes
                // 1000 units.
                roundHundreds *= lotSize;
            }

            //
            // Only last bid is used for market orders
            // 
            float price = (instrument != null && instrument.LastQuote != null)
                          ? instrument.LastQuote.Bid
                          : 0;

            // Only the common panel gets price settings and the bid as its starting price; a
            // missing instrument or quote gives a price of 0.
            commonPanel.PriceDecimalPlaces = pricePrecision;
            commonPanel.PriceIncrement = priceStep;
            commonPanel.Price = price;
            commonPanel.AmountDecimalPlaces = amountPrecision;
            commonPanel.AmountInc = amountIncrement;
            commonPanel.AmountMax = amountMax;
            commonPanel.AmountMin = amountMin;
            commonPanel.Amount = amount;
            commonPanel.RoundToValue = roundHundreds;

            // The market and option panels get the same amount limits but no price settings and no
            // rounding.
            marketPanel.AmountDecimalPlaces = amountPrecision;
            marketPanel.AmountInc = amountIncrement;
            marketPanel.AmountMax = amountMax;
            marketPanel.AmountMin = amountMin;
            marketPanel.Amount = amount;

            optionMarketPanel.AmountDecimalPlaces = amountPrecision;
            optionMarketPanel.AmountInc = amountIncrement;
            optionMarketPanel.AmountMax = amountMax;
            optionMarketPanel.AmountMin = amountMin;
            optionMarketPanel.Amount = amount;
        }

        /// <summary>
        /// Returns the currently selected symbol
        /// </summary>
        public string getSymbol()
        {
            // Reads straight from the selector; Populate treats null and empty as no symbol
            // selected.
            return accSymbPanel.Symbol;
        }

        #region events

        /// <summary>
        /// Handles the selector's AccountChanged: the FX cell gets the new account, symbol settings
        /// are reapplied, the option panel gets the account, the instrument types, routes and
        /// symbols are refilled from the new account's cache, and close positions are reloaded for
        /// SPOT and FOREX only.
        /// </summary>
        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
            if (FXElement != null && accSymbPanel.GetAccount() != null)
                FXElement.FExternalAccount = accSymbPanel.Account;

            // Runs before the symbol list is refilled, so it uses the symbol still selected, read
            // through the new account's cache.
            Symbol_Selected(getSymbol());

            if (accSymbPanel.GetAccount() != null)
                optionMarketPanel.setAccount(accSymbPanel.GetAccount().ToString());

            PopulateInstrumentTypes();
            PopulateRoutes();
            PopulateSymbols();
            //
            // Only these must be updated. For the rest - only totally closed workspace can be restored
            //
            switch (TradingType)
            {
                // Only SPOT and FOREX refresh close positions; other trading types leave them as
                // they are.
                case "SPOT":
                case "FOREX":
                    PopulateClosePositionTo();
                    break;
                default:
                    break;
            }
            //
            // Notification
            //
            if (!bSuppressAccountChanging)
                OnAccountChanged(accSymbPanel.Account);
        }

        /// <summary>
        /// Moves quote listeners and panel settings to the new symbol, passes the new symbol to the
        /// option and market panels, then raises OnSymbolChanged with the selector's current
        /// symbol.
        /// </summary>
        private void OnSymbolChangeHandler(object sender, string new_symbol, string selected_symbol)
        {
            if (accLoaded)
            {
                accLoaded = false;
                accLoaded = true;
                OnSymbolChange(new_symbol, selected_symbol);
                optionMarketPanel.Symbol = new_symbol;
                marketPanel.Symbol = new_symbol;
                OnSymbolChanged(accSymbPanel.Symbol);
            }
        }

        /// <summary>
        /// Assigning through the setter rebuilds the layout before the repaint.
        /// </summary>
        private void OnTradingTypeChangeHandler(object sender, string type)
        {
            TradingType = type;
            this.Refresh();
        }

        /// <summary>
        /// Stand for the type of the trading 
        /// </summary>
        public string TradingType
        {
            get
            {
                // The selector stores the trading type; the setter writes the value back there
                // after rebuilding the layout.
                return accSymbPanel.TradingType;
            }

            set
            {
                this.SuspendLayout();
                // All controls are removed first, so any value other than FOREX, SPOT or OPTIONS
                // leaves the panel empty.
                this.Controls.Clear();
                switch (value)
                {
                    case "FOREX":
                    case "SPOT":

                        // In this layout the common panel sits at the bottom at 125 high, the
                        // account panel at the top at 140 high, and the market panel fills the
                        // space between them.
                        commonPanel.Dock = DockStyle.Bottom;
                        commonPanel.HeaderSize = 17;
                        commonPanel.Height = 125;
                        commonPanel.collapsePanel.Dock = DockStyle.Top;
                        this.Controls.Add(commonPanel);
                        commonPanel.Expanded = true;

                        marketPanel.Dock = DockStyle.Fill;
                        accSymbPanel.Dock = DockStyle.Top;
                        accSymbPanel.Height = 140;
                        this.Controls.Add(marketPanel);
                        commonPanel.Expanded = true;
                        this.Controls.Add(accSymbPanel);
                        accSymbPanel.Expanded = true;

                        // Sending the common panel to the back gives it the highest index, so
                        // WinForms docks it first at the bottom, then the account panel at the
                        // top, and the Fill market panel last into the space that remains.
                        commonPanel.SendToBack();
                        OnResize(EventArgs.Empty);
                        break;
                    case "OPTIONS":
                        // OPTIONS stacks the option panel under the account panel, both docked
                        // Top; the account panel is added last, so it is docked first and sits
                        // topmost.
                        optionMarketPanel.Dock = DockStyle.Top;
                        optionMarketPanel.HeaderSize = 17;
                        optionMarketPanel.Height = 370;
                        this.Controls.Add(optionMarketPanel);
                        optionMarketPanel.Expanded = true;

                        accSymbPanel.Dock = DockStyle.Top;
                        accSymbPanel.Height = 140;
                        this.Controls.Add(accSymbPanel);
                        accSymbPanel.Expanded = true;

                        break;
                    default:
                        break;
                }

                this.ResumeLayout(true);

                accSymbPanel.TradingType = value;
            }
        }

        /// <summary>
        /// Removes the common and close panels as quote listeners for the old symbol and adds them
        /// for the new one, trimming the name both times so the key removed matches the key added.
        /// Each panel then gets the last quote at once, so no quote from the old symbol remains on
        /// display.
        /// </summary>
        private void OnSymbolChange(string newSym, string oldSym)
        {
            if (oldSym != null && oldSym.Trim().Length > 0)
            {
                Account account = accSymbPanel.GetAccount();
                if (account != null)
                {
                    account.DataCache.QuoteController.removeListener(oldSym.Trim(), commonPanel, 1, new object[0]); ;
                    account.DataCache.QuoteController.removeListener(oldSym.Trim(), closePanel, 1, new object[0]);
                }
            }
            // A null or blank new symbol only removes the old listeners; no listeners are added.
            if (newSym != null && newSym.Trim().Length > 0)
            {
                Account account = accSymbPanel.GetAccount();
                if (account != null)
                {
                    String csymbol = newSym.Trim();
                    account.DataCache.QuoteController.addListener(csymbol, commonPanel, 1, new object[0]);
                    account.DataCache.QuoteController.addListener(csymbol, closePanel, 1, new object[0]);
                    IInstrument instrument = account.DataCache.getInstrumentByName(csymbol);
                    if (instrument != null && instrument.LastQuote != null)
                    {
                        commonPanel.newQuote(instrument.LastQuote);
                        closePanel.newQuote(instrument.LastQuote);
                    }
                    else
                    {
                        // Without a last quote an empty Quote1Message is sent instead, which
                        // replaces the previous symbol's quote in both panels.
                        commonPanel.newQuote(new Quote1Message());
                        closePanel.newQuote(new Quote1Message());
                    }
                }
            }

            // These three steps run even for a blank symbol; each one checks for a selected
            // account itself.
            PopulateBindToTo();

            PopulateClosePositionTo();

            Symbol_Selected(newSym);
        }

        #region IOrderEntry Members

        /// <summary>
        /// When there is a subscriber, market and common orders are handed to it instead of being
        /// submitted here; option orders are submitted directly either way.
        /// </summary>
        public event OnPlaceOrderDelegate OnPlaceOrder;

        /// <summary>
        /// Assigns the FX grid cell for this control. Will be called when the control needs to be updated
        /// when an external event occurs, like clicking the Order Entry button on the Quote Board.
        /// </summary>
        public IOrderParam FXElement
        {
            get
            {
                // The cell is stored on the market panel; this property only forwards to it.
                return marketPanel.FXElement;
            }
            set
            {
                // After storing and repainting, the cell is given the selected account, if there
                // is one.
                marketPanel.FXElement = value;
                marketPanel.Invalidate();
                if (value != null && accSymbPanel.GetAccount() != null)
                {
                    value.FExternalAccount = accSymbPanel.GetAccount().ToString();
                }
            }
        }

        #endregion IOrderEntry Members

        #endregion events

        /// <summary>
        /// Copies symbol, side, type, amount, price and route from the hashtable, and the account
        /// from the selector, into the order fields, then builds the order data with PrepareData; a
        /// null result stops the submission. With a subscriber, the data is passed on with the
        /// account as text, the amount as entered and the confirmation message; otherwise the order
        /// is submitted with the hashtable's one-click value.
        /// </summary>
        private void OnSubmitOrder_Market(object sender, Hashtable ht)
        {
            // The amount entered in the panel is captured here, before PrepareData converts Amount.
            // That value is what gets written into the listener's data below.
            double tmp = (double)ht["amount"];
            Symbol = (String)ht["symbol"];
            Operation = (int)ht["operation"];
            OrderType = (int)ht["orderType"];
            Amount = (double)ht["amount"];
            Price = (double)ht["price"];
            Route = (String)ht["route"];
            Account = accSymbPanel.Account;
            Hashtable prepare = PrepareData(null, sessionSettings);
            if (prepare == null)
                return;
            if (OnPlaceOrder != null)
            {
                if (prepare != null && prepare.ContainsKey(VALUE_ACCOUNT))
                {
                    // Subscribers receive the account in its string form.
                    prepare[VALUE_ACCOUNT] = prepare[VALUE_ACCOUNT].ToString();
                }
                prepare[VALUE_AMOUNT] = tmp;
                prepare[VALUE_CONFIRMMESSAGE] = ConfirmMessage;
                OnPlaceOrder(null, prepare);
            }
            else
            {
                SubmitOrder(ht[ONE_CLICK_TRADING]);
            }
        }

        /// <summary>
        /// Unlike market orders, the symbol comes from the selector and the route from the market
        /// panel, while duration and bound order come from the hashtable. A market-type order
        /// replaces the entered price with GetPrice for the symbol and side.
        /// </summary>
        private void OnSubmitOrder_Common(object sender, Hashtable ht)
        {
            // Kept before PrepareData and written back into the subscriber's data, as in the
            // market path.
            double tmp = (double)ht["amount"];
            Symbol = accSymbPanel.Symbol;
            Operation = (int)ht["operation"];
            OrderType = (int)ht["orderType"];
            Amount = (double)ht["amount"];
            Price = (double)ht["price"];
            Route = marketPanel.Route;
            Account = accSymbPanel.Account;
            Duration = (int)ht["duration"];
            BoundOrder = (String)ht["boundOrder"];
            if (OrderType == Const.VALUE_MARKET)
            {
                Price = GetPrice(Symbol, Operation);
            }

            // Optional keys default to 0, so an order without stop price or offsets sends zeros.
            StopPrice = ht.ContainsKey("stopPrice") ? (double)ht["stopPrice"] : 0;
            TpOffset = ht.ContainsKey("tpOffset") ? (double)ht["tpOffset"] : 0;
            SlOffset = ht.ContainsKey("slOffset") ? (double)ht["slOffset"] : 0;

            Hashtable prepare = PrepareData(null, sessionSettings);
            if (prepare == null)
                return;
            
            if (OnPlaceOrder != null)
            {
                if (prepare != null && prepare.ContainsKey(VALUE_ACCOUNT))
                {
                    prepare[VALUE_ACCOUNT] = prepare[VALUE_ACCOUNT].ToString();
                }
                prepare[VALUE_AMOUNT] = tmp;
                prepare[VALUE_CONFIRMMESSAGE] = ConfirmMessage;
                OnPlaceOrder(null, prepare);
            }
            else
            {
                // Without a subscriber the order is submitted directly; unlike the market path, no
                // one-click value is passed.
                SubmitOrder();
            }
        }

        /// <summary>
        /// Option orders are always market type, with strike, expiry day, month and year and option
        /// type taken from the hashtable. The PrepareData result is only checked for null, and
        /// SubmitOrder runs without looking at OnPlaceOrder.
        /// </summary>
        private void OnSubmitOptionMarket(object sender, Hashtable ht)
        {
            // Any exception while reading the hashtable or submitting, such as a missing key or a
            // value of the wrong type, is shown to the user as illegal order parameters instead of
            // propagating.
            try
            {
                Route = (string)ht["route"];
                OrderType = Const.VALUE_MARKET;
                StrikePrice = (double)ht["strikePrice"];
                Symbol = (string)ht["symbol"];
                Amount = (double)ht["amount"];
                Price = (double)ht["price"];
                Account = accSymbPanel.Account;
                ExpMonth = (int)ht["expMonth"];
                ExpYear = (int)ht["expYear"];
                ExpDay = (int)ht["expDay"];
                Operation = (int)ht["operation"];
                CondType = (int)ht["optType"];
                Hashtable prepare = PrepareData(null, sessionSettings);
                if (prepare != null)
                {
                    SubmitOrder();
                }
            }
            catch
            {
                element.AdvancedMessageBox.ShowMessage(Resources.getResource("illegalOrderParameters"), Resources.getResource("tradeOperationError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
