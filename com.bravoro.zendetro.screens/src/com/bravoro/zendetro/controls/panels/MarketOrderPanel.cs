/*
 * Shows a collapsible market-order ticket for one symbol and account. It has bid and ask price
 * buttons, a quantity, a route choice, and rows for nominal value, lot size, expiry, margins, fees
 * and commission. App and setAccount must be set before Symbol; the Symbol setter then registers
 * the panel for quotes, and each quote goes through newQuote into QtyChanged, which recomputes the
 * nominal values and calls setMargins. A click on a price button, or a submit from a cell hosted
 * through FXElement, becomes a Hashtable raised to PlaceOrder subscribers, and the symbol,
 * account, hosted cell and its last amount are the state these paths share.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.table;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Quotes reach the panel through newQuote, which overrides the base panel's member and also
    /// serves the IQuoteListener contract. Most members dereference app without a null check, so
    /// App is effectively required before quotes, quantity changes or price drawing happen.
    /// </summary>
    public class MarketOrderPanel : ExpandablePanel, IQuoteListener
    {
        /// <summary>
        /// The same code is passed to addListener in the Symbol setter, to removeListener in the
        /// Symbol setter and in Dispose, and is compared in newQuote, so all of these places must
        /// agree or quotes are filtered out or listeners are left behind.
        /// </summary>
        private const int QUOTE_MESSAGE_CODE = 1;
        /// <summary>
        /// These codes are written into the order table and passed to the margin calls unchanged.
        /// </summary>
        private const int OPERATION_BUY = 10000;
        /// <summary>
        /// OPERATION_SELL is sent by the bid button and fills the left-column margins and fees;
        /// OPERATION_BUY goes with the ask button and the right column.
        /// </summary>
        private const int OPERATION_SELL = 10001;
        /// <summary>
        /// Both order paths, onPlaceOrder and FxUnderlierPanel_SubmitOrder, stamp this type, so no
        /// other order type leaves this panel.
        /// </summary>
        private const int ORDER_TYPE_MARKET = 10031;

        /// <summary>
        /// Starts as an empty string rather than null, so the first Symbol assignment of a real
        /// name differs and is accepted; the setter then calls removeListener for the empty name
        /// before adding the new one, and Dispose does the same if no symbol was ever set.
        /// </summary>
        private string symbol = "";
        /// <summary>
        /// Account id used for every GetAccountById lookup in this panel; it stays empty until
        /// setAccount runs.
        /// </summary>
        private string account = "";

        /// <summary>
        /// Controls must exist before their texts and fonts are set, so InitializeComponent runs
        /// first, and UpdateSettings runs last so the commission rows start hidden or shown per the
        /// current setting. FXElement is still null here, so only the row-visibility part of
        /// UpdateSettings has an effect.
        /// </summary>
        public MarketOrderPanel()
        {
            InitializeComponent();
            // Scaling is off and fonts are in pixels so the fixed row heights of 23 and the
            // designer sizes stay aligned on any DPI.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // Resource texts replace the designer's default captions such as "Amount:" and
            // "Route:".
            quantityLabel.Text = Resources.getResource("MarketOrderPanel.quantityLabel");
            routeLabel.Text = Resources.getResource("MarketOrderPanel.routeLabel");
            labelCost.Text = Resources.getResource("MarketOrderPanel.Cost");

            contractLabel.Text = Resources.getResource("MarketOrderPanel.Contract");
            // label1 and label2 are the captions of the initial and maintenance margin rows.
            label1.Text = Resources.getResource("Init margin");
            label2.Text = Resources.getResource("Hold margin");

            // Each label and input gets its own 11-pixel font instance; with GraphicsUnit.Pixel
            // the text size does not follow the system DPI setting.
            labelCost.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            contractLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            labelComm.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            labelFees.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            bidValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            askValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            contractSizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            expirationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            labelExp.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            initMarginB.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            initMarginA.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            maintMarginB.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            maintMarginA.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            costBuyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            costSellLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            commBuyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            commSellLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            quantityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            routeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            qtyNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            routeCombobox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.GraphicsUnit.Pixel);
            UpdateSettings();
        }
        
        /// <summary>
        /// The setter goes through float, so very large or finely divided amounts may lose
        /// precision before reaching the control.
        /// </summary>
        public decimal Amount
        {
            // The getter reads qtyNumeric even when a cell is hosted; getAmount is the accessor
            // that switches to the cell's amount.
            set { Utils.SetNumericValue(qtyNumeric, (float)value); }
            get { return qtyNumeric.Value; }
        }

        /// <summary>
        /// Null means the panel's own buttons and quantity are in use; non-null means input comes
        /// from the hosted cell.
        /// </summary>
        IOrderParam fxElement;
        /// <summary>
        /// Setting a cell hides the panel's own price buttons, quantity and route controls and
        /// hosts the cell in fxUnderlierPanel. Setting null restores them and empties the host.
        /// Assigning the same instance again does nothing.
        /// </summary>
        public IOrderParam FXElement
        {
            set {
                // Because of this guard, reassigning the same cell does not subscribe
                // AmountChanged and FxUnderlierPanel_SubmitOrder a second time.
                if (fxElement != value)
                {
                    fxElement = value;
                    if (fxElement != null)
                    {
                        bidMarketLabel.Visible = false;
                        askMarketLabel.Visible = false;
                        quantityLabel.Visible = false;
                        qtyNumeric.Visible = false;
                        routeLabel.Visible = false;
                        routeCombobox.Visible = false;

                        // Layout is suspended while the host is cleared and refilled, so it is
                        // laid out once when resumed.
                        fxUnderlierPanel.SuspendLayout();
                        fxUnderlierPanel.Controls.Clear();
                        // An element that is not a Control is not added to the host but still
                        // receives the instrument below.
                        Control f = fxElement as Control;
                        if (f != null)
                        {
                            // Inside this branch the element is used as an InformerCellBase and,
                            // when not resizable, as a Cell, so a hosted control is expected to be
                            // both.
                            InformerCellBase ic = fxElement as InformerCellBase;
                            // A resizable cell fills the host between the size limits below. A
                            // fixed cell keeps its default size.
                            if (ic.AllowResizing)
                            {
                                ic.ExternalUse();
                                ic.MinimumSize = new System.Drawing.Size(50, 50);
                                ic.MaximumSize = new System.Drawing.Size(1000, 1000);
                                ic.Dock = DockStyle.Fill;
                                fxUnderlierPanel.Controls.Add(ic);   
                            }
                            else
                            {
                                f.Size = (fxElement as Cell).GetDefaultSize();
                                fxUnderlierPanel.Controls.Add(ic);
                            }
                            
                        }
                        // The cell gets the instrument only when the account resolves. Otherwise
                        // it waits for the next Symbol change.
                        Account account = app.MultiDataCache.GetAccountById(this.account);
                        if (account != null)
                            fxElement.SetInstrument(account.DataCache.getInstrumentByName(symbol));
                        // ResumeLayout(false) skips an immediate layout pass; making the host
                        // visible on the next line triggers it.
                        fxUnderlierPanel.ResumeLayout(false);
                        fxUnderlierPanel.Visible = true;
                        // Amount changes from the cell drive the nominal value and margin labels,
                        // and its submits are forwarded through PlaceOrder.
                        if (fxElement is InformerCellBase)
                            ((InformerCellBase)fxElement).AmountChanged2 += new AmountChangedHandler(AmountChanged);
                        if (fxElement is InformerCellBase)
                            ((InformerCellBase)fxElement).SubmitOrder += new CellSubmitOrderHandler(FxUnderlierPanel_SubmitOrder);
                    }
                    else
                    {
                        // Row 0's height is not changed here, so the route row keeps the height
                        // PopulateRoutes last set while the combo box itself is made visible
                        // again.
                        bidMarketLabel.Visible = true;
                        askMarketLabel.Visible = true;
                        quantityLabel.Visible = true;
                        qtyNumeric.Visible = true;
                        routeLabel.Visible = true;
                        routeCombobox.Visible = true;

                        fxUnderlierPanel.SuspendLayout();
                        fxUnderlierPanel.Controls.Clear();
                        fxUnderlierPanel.ResumeLayout(false);
                        fxUnderlierPanel.Visible = false;
                    }
                }
            }
            get {
                return fxElement;
            }
        }

        /// <summary>
        /// Last amount reported by the hosted cell; getAmount reads it only while fxElement is
        /// non-null, and it is not reset when the cell is removed.
        /// </summary>
        private double amount;
        /// <summary>
        /// Called by the hosted cell's AmountChanged2 event. The value is stored first because
        /// QtyChanged reads it back through getAmount; the null sender and arguments are ignored
        /// there.
        /// </summary>
        private void AmountChanged(double amount)
        {
            this.amount = amount;
            QtyChanged(null, null);
        }

        /// <summary>
        /// For example, with a cell that last reported 2500 the result is 2500 whatever qtyNumeric
        /// shows; with no cell and qtyNumeric at 100 it is 100.
        /// </summary>
        public double getAmount()
        {
            return fxElement != null ? amount : (double)qtyNumeric.Value;
        }

        /// <summary>
        /// When commissions are hidden, rows 1, 2, 5 and 6 (nominal value, lot size/expiry, fees,
        /// commission) collapse to zero height. Rows 3 and 4 with the margins stay visible. Row 0
        /// is managed by PopulateRoutes.
        /// </summary>
        public void UpdateSettings()
        {
            // Only an IExternalCell host is refreshed: its lots are updated, and when it is also
            // an InformerCellBase its lots and properties are reapplied as well. Without a hosted
            // cell this part is skipped.
            if (FXElement is IExternalCell)
            {
                ((IExternalCell)FXElement).UpdateLots(false);
                if (FXElement is InformerCellBase)
                {
                    ((InformerCellBase)FXElement).UpdateLots();
                    ((InformerCellBase)FXElement).ApplyProperties();
                }
            }

            // The static flag is read on every call, so UpdateSettings must be called again after
            // it changes for the rows to follow.
            if (!Utils.showCommissionsOE)
            {
                labelCost.Hide();
                bidValueLabel.Hide();
                askValueLabel.Hide();
                contractLabel.Hide();
                contractSizeLabel.Hide();
                labelExp.Hide();
                expirationLabel.Hide();
                labelFees.Hide();
                costSellLabel.Hide();
                costBuyLabel.Hide();
                labelComm.Hide();
                commSellLabel.Hide();
                commBuyLabel.Hide();
                
                // Rows are collapsed to zero height rather than removed, so the fixed row indices
                // used here, in PopulateRoutes and in the designer layout stay valid.
                tableLayoutPanel1.RowStyles[1].Height = 0;
                tableLayoutPanel1.RowStyles[2].Height = 0;
                tableLayoutPanel1.RowStyles[5].Height = 0;
                tableLayoutPanel1.RowStyles[6].Height = 0;
                return;
            }

            labelCost.Show();
            bidValueLabel.Show();
            askValueLabel.Show();
            contractLabel.Show();
            contractSizeLabel.Show();
            labelExp.Show();
            expirationLabel.Show();
            labelFees.Show();
            costSellLabel.Show();
            costBuyLabel.Show();
            labelComm.Show();
            commSellLabel.Show();
            commBuyLabel.Show();

            // 23 pixels matches the height each row gets in InitializeComponent.
            tableLayoutPanel1.RowStyles[1].Height = 23;
            tableLayoutPanel1.RowStyles[2].Height = 23;
            tableLayoutPanel1.RowStyles[5].Height = 23;
            tableLayoutPanel1.RowStyles[6].Height = 23;
        }

        public decimal AmountInc
        {
            // Sets only the qtyNumeric step; a hosted cell keeps its own.
            set { qtyNumeric.Increment = value; }
        }

        /// <summary>
        /// The price buttons share the quantity's decimal places and are refreshed so they repaint
        /// with the new precision.
        /// </summary>
        public int AmountDecimalPlaces
        {
            set {
                qtyNumeric.DecimalPlaces = value;
                bidMarketLabel.DecimalPlaces = value;
                askMarketLabel.DecimalPlaces = value;
                bidMarketLabel.Refresh();
                askMarketLabel.Refresh();
            }
        }

        /// <summary>
        /// Both bounds pass straight through to qtyNumeric, whose designer maximum is
        /// 1,000,000,000.
        /// </summary>
        public decimal AmountMin
        {
            get { return qtyNumeric.Minimum; }
            set { qtyNumeric.Minimum = value; }
        }
        
        public decimal AmountMax
        {
            get { return qtyNumeric.Maximum; }
            set { qtyNumeric.Maximum = value; }
        }

        /// <summary>
        /// The first route is preselected so Route is non-empty whenever any route exists. The
        /// route row is shown only when there is a real choice, that is, more than one route.
        /// </summary>
        public void PopulateRoutes(string[] routes)
        {
            // The routes array must not be null, because foreach over it would throw. For example,
            // a single route is selected but its row collapses to zero height, while two routes
            // show the row with the first one selected.
            routeCombobox.Items.Clear();
            foreach (string route in routes)
                routeCombobox.Items.Add(route);
            if (routeCombobox.Items.Count > 0)
                routeCombobox.SelectedIndex = 0;
            if (routeCombobox.Items.Count > 1)
            {
                routeCombobox.Visible = true;
                routeLabel.Visible = true;
                tableLayoutPanel1.RowStyles[0].Height = 23;
            }
            else
            {
                routeCombobox.Visible = false;
                routeLabel.Visible = false;
                tableLayoutPanel1.RowStyles[0].Height = 0;
            }
        }

        /// <summary>
        /// Returns an empty string when no route is selected, including when the list is empty.
        /// </summary>
        public string Route
        {
            // Items are added as strings by PopulateRoutes, so the cast holds for anything
            // selected.
            get { return routeCombobox.SelectedItem != null ? (string)routeCombobox.SelectedItem : ""; }
        }

        /// <summary>
        /// Set through App; Symbol ignores changes while it is null, but QtyChanged, setMargins and
        /// bidMarketLabel_OnDrawPrice use it without a check.
        /// </summary>
        BaseApplication app;
        public BaseApplication App
        {
            set { app = value; }
            get { return app; }
        }

        /// <summary>
        /// Backing delegate for PlaceOrder; null while there are no subscribers.
        /// </summary>
        OnPlaceOrderDelegate OnPlaceOrderDelegate;
        /// <summary>
        /// The accessors are synchronized so subscribing from other threads does not lose handlers.
        /// </summary>
        public event OnPlaceOrderDelegate PlaceOrder
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { OnPlaceOrderDelegate += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { OnPlaceOrderDelegate -= value; }
        }

        /// <summary>
        /// Subscribers run synchronously on the caller's thread, which for button clicks is the UI
        /// thread.
        /// </summary>
        protected virtual void OnPlaceOrder(Hashtable paramsTable)
        {
            if (OnPlaceOrderDelegate != null) OnPlaceOrderDelegate(this, paramsTable);
        }

        /// <summary>
        /// The amount is taken from qtyNumeric, and the order type is always market. Handlers
        /// receive a fresh table per order.
        /// </summary>
        private void onPlaceOrder(int operation, double priceParam)
        {
            // For example, clicking the ask button at 1.2345 with qtyNumeric at 100 yields symbol,
            // operation 10000, orderType 10031, amount 100.0, price 1.2345 and the selected route,
            // or an empty string if none is selected.
            Hashtable order = new Hashtable();
            order["symbol"] = this.Symbol;
            order["operation"] = operation;
            order["orderType"] = ORDER_TYPE_MARKET;
            order["amount"] = (double)qtyNumeric.Value;
            order["price"] = priceParam;
            order["route"] = this.Route;
            OnPlaceOrder(order);
        }

        /// <summary>
        /// The quote listener added by the Symbol setter is removed only on disposal through
        /// Dispose(true), and only when app was set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && app != null && symbol != null)
                app.MultiDataCache.removeListener(symbol, this, QUOTE_MESSAGE_CODE);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.Container components;
        private MarketOrderButton bidMarketLabel;
        private PFNumeric qtyNumeric;
        private System.Windows.Forms.Label quantityLabel;
        private System.Windows.Forms.Panel placePanel;
        private MarketOrderButton askMarketLabel;
        private System.Windows.Forms.Label labelCost;
        private System.Windows.Forms.Label routeLabel;
        private System.Windows.Forms.ComboBox routeCombobox;
        private System.Windows.Forms.Label askValueLabel;
        private System.Windows.Forms.Label bidValueLabel;
        private System.Windows.Forms.Label contractSizeLabel;
        private System.Windows.Forms.Label contractLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Suffix A is the left, sell column and B the right, buy column, matching how setMargins
        /// fills them.
        /// </summary>
        private System.Windows.Forms.Label initMarginA;
        private System.Windows.Forms.Label maintMarginB;
        private System.Windows.Forms.Label initMarginB;
        private System.Windows.Forms.Label maintMarginA;
        private System.Windows.Forms.Label labelExp;
        private System.Windows.Forms.Label expirationLabel;
        private System.Windows.Forms.Label labelFees;
        private System.Windows.Forms.Label costSellLabel;
        private System.Windows.Forms.Label costBuyLabel;
        private System.Windows.Forms.Label commBuyLabel;
        private System.Windows.Forms.Label labelComm;
        private System.Windows.Forms.Label commSellLabel;
        /// <summary>
        /// Docked to fill placePanel and hidden until FXElement hosts a cell in it.
        /// </summary>
        private System.Windows.Forms.Panel fxUnderlierPanel;
        /// <summary>
        /// Seven rows of 23 pixels and three columns of 50 percent, 120 pixels and 50 percent: row
        /// 0 route, 1 nominal value, 2 lot size and expiry, 3 initial margin, 4 maintenance margin,
        /// 5 fees, 6 commission. In rows 1 and 3 to 6 the left column is the sell side, the middle
        /// holds captions and the right column is the buy side.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds the expiry caption and value in row 2, column 2, which newQuote hides when the
        /// quote carries no expiry year.
        /// </summary>
        private System.Windows.Forms.Panel optionalPanel;

        /// <summary>
        /// Builds the layout and wires the events the rest of the panel depends on:
        /// qtyNumeric.ValueChanged goes to QtyChanged, the bid button's PriceClick to
        /// SetBidOrderValues, the ask button's to SetAskOrderValues, and both buttons' OnDrawPrice
        /// to bidMarketLabel_OnDrawPrice. The quantity starts at 100 with a maximum of
        /// 1,000,000,000, and both buttons start at 0 with 4 decimal places.
        /// </summary>
        private void InitializeComponent()
        {
            this.bidMarketLabel = new MarketOrderButton();
            this.askMarketLabel = new MarketOrderButton();
            this.qtyNumeric = new PFNumeric();
            this.quantityLabel = new System.Windows.Forms.Label();
            this.placePanel = new System.Windows.Forms.Panel();
            this.fxUnderlierPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.optionalPanel = new System.Windows.Forms.Panel();
            this.expirationLabel = new System.Windows.Forms.Label();
            this.labelExp = new System.Windows.Forms.Label();
            this.routeCombobox = new System.Windows.Forms.ComboBox();
            this.labelCost = new System.Windows.Forms.Label();
            this.routeLabel = new System.Windows.Forms.Label();
            this.contractLabel = new System.Windows.Forms.Label();
            this.commBuyLabel = new System.Windows.Forms.Label();
            this.contractSizeLabel = new System.Windows.Forms.Label();
            this.askValueLabel = new System.Windows.Forms.Label();
            this.costBuyLabel = new System.Windows.Forms.Label();
            this.bidValueLabel = new System.Windows.Forms.Label();
            this.initMarginB = new System.Windows.Forms.Label();
            this.initMarginA = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.commSellLabel = new System.Windows.Forms.Label();
            this.maintMarginB = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelFees = new System.Windows.Forms.Label();
            this.labelComm = new System.Windows.Forms.Label();
            this.costSellLabel = new System.Windows.Forms.Label();
            this.maintMarginA = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.qtyNumeric)).BeginInit();
            this.placePanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.optionalPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsePanel
            // 
            this.collapsePanel.Size = new System.Drawing.Size(462, 18);
            // 
            // bidMarketLabel
            // 
            this.bidMarketLabel.ArrowDownColor = System.Drawing.Color.Red;
            this.bidMarketLabel.ArrowState = ArrowState.Null;
            this.bidMarketLabel.ArrowUpColor = System.Drawing.Color.Green;
            this.bidMarketLabel.BackColor = System.Drawing.Color.LightYellow;
            this.bidMarketLabel.BorderStyle = BorderStyle.FixedSingle;
            this.bidMarketLabel.ButtonType = ButtonType.BidButton;
            this.bidMarketLabel.CancelVisible = false;
            this.bidMarketLabel.Cursor = Cursors.Hand;
            this.bidMarketLabel.DecimalPlaces = 4;
            this.bidMarketLabel.Location = new System.Drawing.Point(54, 32);
            this.bidMarketLabel.Name = "bidMarketLabel";
            this.bidMarketLabel.Size = new System.Drawing.Size(125, 88);
            this.bidMarketLabel.TabIndex = 5;
            this.bidMarketLabel.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.bidMarketLabel.OnDrawPrice += bidMarketLabel_OnDrawPrice;
            this.bidMarketLabel.PriceClick += SetBidOrderValues;
            // 
            // askMarketLabel
            // 
            this.askMarketLabel.ArrowDownColor = System.Drawing.Color.Red;
            this.askMarketLabel.ArrowState = ArrowState.Null;
            this.askMarketLabel.ArrowUpColor = System.Drawing.Color.Green;
            this.askMarketLabel.BackColor = System.Drawing.Color.LightYellow;
            this.askMarketLabel.BorderStyle = BorderStyle.FixedSingle;
            this.askMarketLabel.ButtonType = ButtonType.AskButton;
            this.askMarketLabel.CancelVisible = false;
            this.askMarketLabel.Cursor = Cursors.Hand;
            this.askMarketLabel.DecimalPlaces = 4;
            this.askMarketLabel.Location = new System.Drawing.Point(187, 32);
            this.askMarketLabel.Name = "askMarketLabel";
            this.askMarketLabel.Size = new System.Drawing.Size(125, 88);
            this.askMarketLabel.TabIndex = 6;
            this.askMarketLabel.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.askMarketLabel.OnDrawPrice += bidMarketLabel_OnDrawPrice;
            this.askMarketLabel.PriceClick += SetAskOrderValues;
            // 
            // qtyNumeric
            // 
            this.qtyNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.qtyNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.qtyNumeric.Location = new System.Drawing.Point(53, 8);
            this.qtyNumeric.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.qtyNumeric.Name = "qtyNumeric";
            this.qtyNumeric.Size = new System.Drawing.Size(74, 20);
            this.qtyNumeric.TabIndex = 8;
            this.qtyNumeric.ThousandsSeparator = true;
            this.qtyNumeric.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.qtyNumeric.ValueDescription = null;
            this.qtyNumeric.ValueChanged += new System.EventHandler(this.QtyChanged);
            // 
            // quantityLabel
            // 
            this.quantityLabel.AutoSize = true;
            this.quantityLabel.Location = new System.Drawing.Point(4, 11);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(46, 13);
            this.quantityLabel.TabIndex = 10;
            this.quantityLabel.Text = "Amount:";
            this.quantityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // placePanel
            // 
            this.placePanel.Controls.Add(this.fxUnderlierPanel);
            this.placePanel.Controls.Add(this.tableLayoutPanel1);
            this.placePanel.Controls.Add(this.bidMarketLabel);
            this.placePanel.Controls.Add(this.askMarketLabel);
            this.placePanel.Controls.Add(this.qtyNumeric);
            this.placePanel.Controls.Add(this.quantityLabel);
            this.placePanel.Dock = DockStyle.Fill;
            this.placePanel.Location = new System.Drawing.Point(2, 18);
            this.placePanel.Name = "placePanel";
            this.placePanel.Size = new System.Drawing.Size(462, 360);
            this.placePanel.TabIndex = 11;
            // 
            // fxUnderlierPanel
            // 
            this.fxUnderlierPanel.AutoSize = true;
            this.fxUnderlierPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fxUnderlierPanel.BackColor = System.Drawing.Color.Transparent;
            this.fxUnderlierPanel.Dock = DockStyle.Fill;
            this.fxUnderlierPanel.Location = new System.Drawing.Point(0, 0);
            this.fxUnderlierPanel.Name = "fxUnderlierPanel";
            this.fxUnderlierPanel.Padding = new System.Windows.Forms.Padding(10);
            this.fxUnderlierPanel.Size = new System.Drawing.Size(462, 199);
            this.fxUnderlierPanel.TabIndex = 39;
            this.fxUnderlierPanel.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.optionalPanel, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.routeCombobox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCost, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.routeLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.contractLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.commBuyLabel, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.contractSizeLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.askValueLabel, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.costBuyLabel, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.bidValueLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.initMarginB, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.initMarginA, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.commSellLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.maintMarginB, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelFees, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelComm, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.costSellLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.maintMarginA, 0, 4);
            this.tableLayoutPanel1.Dock = DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 199);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(462, 161);
            this.tableLayoutPanel1.TabIndex = 39;
            // 
            // optionalPanel
            // 
            this.optionalPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.optionalPanel.Controls.Add(this.expirationLabel);
            this.optionalPanel.Controls.Add(this.labelExp);
            this.optionalPanel.Location = new System.Drawing.Point(291, 46);
            this.optionalPanel.Margin = new System.Windows.Forms.Padding(0);
            this.optionalPanel.Name = "panel2";
            this.optionalPanel.Size = new System.Drawing.Size(171, 23);
            this.optionalPanel.TabIndex = 40;
            // 
            // expirationLabel
            // 
            this.expirationLabel.AutoEllipsis = true;
            this.expirationLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.expirationLabel.Dock = DockStyle.Fill;
            this.expirationLabel.Location = new System.Drawing.Point(56, 0);
            this.expirationLabel.Margin = new System.Windows.Forms.Padding(2);
            this.expirationLabel.Name = "expirationLabel";
            this.expirationLabel.Size = new System.Drawing.Size(115, 23);
            this.expirationLabel.TabIndex = 33;
            this.expirationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelExp
            // 
            this.labelExp.Dock = DockStyle.Left;
            this.labelExp.Location = new System.Drawing.Point(0, 0);
            this.labelExp.Name = "labelExp";
            this.labelExp.Size = new System.Drawing.Size(56, 23);
            this.labelExp.TabIndex = 34;
            this.labelExp.Text = "Expiration:";
            this.labelExp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // routeCombobox
            // 
            this.routeCombobox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.routeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.routeCombobox.Location = new System.Drawing.Point(174, 3);
            this.routeCombobox.Name = "routeCombobox";
            this.routeCombobox.Size = new System.Drawing.Size(114, 21);
            this.routeCombobox.TabIndex = 21;
            // 
            // labelCost
            // 
            this.labelCost.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.labelCost.Location = new System.Drawing.Point(174, 23);
            this.labelCost.Name = "nameLotSizeLabel";
            this.labelCost.Size = new System.Drawing.Size(114, 23);
            this.labelCost.TabIndex = 16;
            this.labelCost.Text = "Nominal value:";
            this.labelCost.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // routeLabel
            // 
            this.routeLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.routeLabel.AutoEllipsis = true;
            this.routeLabel.Location = new System.Drawing.Point(3, 0);
            this.routeLabel.Name = "routeLabel";
            this.routeLabel.Size = new System.Drawing.Size(165, 23);
            this.routeLabel.TabIndex = 20;
            this.routeLabel.Text = "Route:";
            this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // contractLabel
            // 
            this.contractLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.contractLabel.Location = new System.Drawing.Point(174, 46);
            this.contractLabel.Name = "contractLabel";
            this.contractLabel.Size = new System.Drawing.Size(114, 23);
            this.contractLabel.TabIndex = 23;
            this.contractLabel.Text = "Lot size:";
            this.contractLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // commBuyLabel
            // 
            this.commBuyLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.commBuyLabel.AutoEllipsis = true;
            this.commBuyLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.commBuyLabel.Location = new System.Drawing.Point(293, 140);
            this.commBuyLabel.Margin = new System.Windows.Forms.Padding(2);
            this.commBuyLabel.Name = "commBuyLabel";
            this.commBuyLabel.Size = new System.Drawing.Size(167, 19);
            this.commBuyLabel.TabIndex = 38;
            this.commBuyLabel.Text = "0.00";
            this.commBuyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // contractSizeLabel
            // 
            this.contractSizeLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.contractSizeLabel.AutoEllipsis = true;
            this.contractSizeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.contractSizeLabel.Location = new System.Drawing.Point(2, 48);
            this.contractSizeLabel.Margin = new System.Windows.Forms.Padding(2);
            this.contractSizeLabel.Name = "contractSizeLabel";
            this.contractSizeLabel.Size = new System.Drawing.Size(167, 19);
            this.contractSizeLabel.TabIndex = 22;
            this.contractSizeLabel.Text = "1";
            this.contractSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // askValueLabel
            // 
            this.askValueLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.askValueLabel.AutoEllipsis = true;
            this.askValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.askValueLabel.Location = new System.Drawing.Point(293, 25);
            this.askValueLabel.Margin = new System.Windows.Forms.Padding(2);
            this.askValueLabel.Name = "askValueLabel";
            this.askValueLabel.Size = new System.Drawing.Size(167, 19);
            this.askValueLabel.TabIndex = 19;
            this.askValueLabel.Text = "0.00";
            this.askValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // costBuyLabel
            // 
            this.costBuyLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.costBuyLabel.AutoEllipsis = true;
            this.costBuyLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.costBuyLabel.Location = new System.Drawing.Point(293, 117);
            this.costBuyLabel.Margin = new System.Windows.Forms.Padding(2);
            this.costBuyLabel.Name = "costBuyLabel";
            this.costBuyLabel.Size = new System.Drawing.Size(167, 19);
            this.costBuyLabel.TabIndex = 35;
            this.costBuyLabel.Text = "0.00";
            this.costBuyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bidValueLabel
            // 
            this.bidValueLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.bidValueLabel.AutoEllipsis = true;
            this.bidValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bidValueLabel.Location = new System.Drawing.Point(2, 25);
            this.bidValueLabel.Margin = new System.Windows.Forms.Padding(2);
            this.bidValueLabel.Name = "bidValueLabel";
            this.bidValueLabel.Size = new System.Drawing.Size(167, 19);
            this.bidValueLabel.TabIndex = 17;
            this.bidValueLabel.Text = "0.00";
            this.bidValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // initMarginB
            // 
            this.initMarginB.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.initMarginB.AutoEllipsis = true;
            this.initMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.initMarginB.Location = new System.Drawing.Point(293, 71);
            this.initMarginB.Margin = new System.Windows.Forms.Padding(2);
            this.initMarginB.Name = "initMarginA";
            this.initMarginB.Size = new System.Drawing.Size(167, 19);
            this.initMarginB.TabIndex = 29;
            this.initMarginB.Text = "0.00";
            this.initMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // initMarginA
            // 
            this.initMarginA.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.initMarginA.AutoEllipsis = true;
            this.initMarginA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.initMarginA.Location = new System.Drawing.Point(2, 71);
            this.initMarginA.Margin = new System.Windows.Forms.Padding(2);
            this.initMarginA.Name = "initMarginB";
            this.initMarginA.Size = new System.Drawing.Size(167, 19);
            this.initMarginA.TabIndex = 26;
            this.initMarginA.Text = "0.00";
            this.initMarginA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(174, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 23);
            this.label1.TabIndex = 24;
            this.label1.Text = "Initial Margin:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // commSellLabel
            // 
            this.commSellLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.commSellLabel.AutoEllipsis = true;
            this.commSellLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.commSellLabel.Location = new System.Drawing.Point(2, 140);
            this.commSellLabel.Margin = new System.Windows.Forms.Padding(2);
            this.commSellLabel.Name = "commSellLabel";
            this.commSellLabel.Size = new System.Drawing.Size(167, 19);
            this.commSellLabel.TabIndex = 36;
            this.commSellLabel.Text = "0.00";
            this.commSellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // maintMarginB
            // 
            this.maintMarginB.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.maintMarginB.AutoEllipsis = true;
            this.maintMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.maintMarginB.Location = new System.Drawing.Point(293, 94);
            this.maintMarginB.Margin = new System.Windows.Forms.Padding(2);
            this.maintMarginB.Name = "maintMarginA";
            this.maintMarginB.Size = new System.Drawing.Size(167, 19);
            this.maintMarginB.TabIndex = 30;
            this.maintMarginB.Text = "0.00";
            this.maintMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(174, 92);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 23);
            this.label2.TabIndex = 25;
            this.label2.Text = "Maintenance Margin:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelFees
            // 
            this.labelFees.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.labelFees.Location = new System.Drawing.Point(174, 115);
            this.labelFees.Name = "labelCost";
            this.labelFees.Size = new System.Drawing.Size(114, 23);
            this.labelFees.TabIndex = 32;
            this.labelFees.Text = "Clearing fees:";
            this.labelFees.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelComm
            // 
            this.labelComm.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.labelComm.Location = new System.Drawing.Point(174, 138);
            this.labelComm.Name = "labelComm";
            this.labelComm.Size = new System.Drawing.Size(114, 23);
            this.labelComm.TabIndex = 37;
            this.labelComm.Text = "Commission:";
            this.labelComm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // costSellLabel
            // 
            this.costSellLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.costSellLabel.AutoEllipsis = true;
            this.costSellLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.costSellLabel.Location = new System.Drawing.Point(2, 117);
            this.costSellLabel.Margin = new System.Windows.Forms.Padding(2);
            this.costSellLabel.Name = "costSellLabel";
            this.costSellLabel.Size = new System.Drawing.Size(167, 19);
            this.costSellLabel.TabIndex = 31;
            this.costSellLabel.Text = "0.00";
            this.costSellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // maintMarginA
            // 
            this.maintMarginA.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.maintMarginA.AutoEllipsis = true;
            this.maintMarginA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.maintMarginA.Location = new System.Drawing.Point(2, 94);
            this.maintMarginA.Margin = new System.Windows.Forms.Padding(2);
            this.maintMarginA.Name = "maintMarginB";
            this.maintMarginA.Size = new System.Drawing.Size(167, 19);
            this.maintMarginA.TabIndex = 27;
            this.maintMarginA.Text = "0.00";
            this.maintMarginA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MarketOrderPanel
            // 
            this.Controls.Add(this.placePanel);
            this.Name = "MarketOrderPanel";
            this.Padding = new System.Windows.Forms.Padding(2, 0, 2, 5);
            this.Size = new System.Drawing.Size(466, 383);
            this.Controls.SetChildIndex(this.collapsePanel, 0);
            this.Controls.SetChildIndex(this.placePanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.qtyNumeric)).EndInit();
            this.placePanel.ResumeLayout(false);
            this.placePanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.optionalPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region IQuoteListener Members

        /// <summary>
        /// Handles only quotes with QUOTE_MESSAGE_CODE, the code this panel registers with in the
        /// Symbol setter. Such messages are cast to Quote1Message further down, so that code must
        /// keep carrying that type.
        /// </summary>
        public override void newQuote(QuoteMessage message)
        {
            if (message.Code == QUOTE_MESSAGE_CODE)
            {
                bidMarketLabel.Value = (decimal)message.cBid;
                askMarketLabel.Value = (decimal)message.cAsk;
                // The button values must be set first, because QtyChanged reads them to compute
                // the nominal values and then refreshes the margins.
                QtyChanged(null, null);
                app.MultiDataCache.getInstrumentByName(symbol);
                // The lot size comes from the multi-account cache with a null second argument, the
                // same call setMargins and QtyChanged make on the account's cache.
                contractSizeLabel.Text = app.MultiDataCache.formatPrice(app.MultiDataCache.getLotSize(symbol, null));
                setMargins();

                // An ExpYear of zero or less means no expiry, so the expiration label and its
                // caption are hidden instead of showing "0/0".
                Quote1Message quote1 = (Quote1Message)message;
                if (quote1.ExpYear > 0)
                {
                    // Month and year are joined as they are, without padding, so month 3 and year
                    // 27 show "3/27".
                    expirationLabel.Text = quote1.ExpMonth + "/" + quote1.ExpYear;
                    expirationLabel.Visible = true;
                    labelExp.Visible = true;
                }
                else
                {
                    expirationLabel.Visible = false;
                    labelExp.Visible = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Buy margins and commissions use the ask, and sell ones use the bid, matching the buttons
        /// that place each side. The quantity is converted to lots the same way as in QtyChanged.
        /// Nothing is written until the instrument has a last quote.
        /// </summary>
        public void setMargins()
        {
            Account account = app.MultiDataCache.GetAccountById(this.account);
            // For example, with ShowLots off, 500 units and a lot size of 100 give a qty of 5 lots
            // for the margin and commission calls; with ShowLots on, 5 is passed as it is.
            float qtyF = (float)getAmount();
            if (!app.Settings.ShowLots)
                qtyF = qtyF / account.DataCache.getLotSize(symbol, null);

            float qty = (float)qtyF;
            IInstrument instrument = account.DataCache.getInstrumentByName(symbol);
            account.DataCache.getUserByLogin(this.account);
            if (instrument != null && instrument.LastQuote != null)
            {
                // The second argument is true for the initial margin labels in row 3 and false for
                // the maintenance labels in row 4; Utils.showFullMarginInOE is passed through
                // unchanged.
                initMarginB.Text = account.formatPrice(account.DataCache.getTotalMargin(account, true, symbol, qty, OPERATION_BUY, Utils.showFullMarginInOE));
                initMarginA.Text = account.formatPrice(account.DataCache.getTotalMargin(account, true, symbol, qty, OPERATION_SELL, Utils.showFullMarginInOE));

                maintMarginB.Text = account.formatPrice(account.DataCache.getTotalMargin(account, false, symbol, qty, OPERATION_BUY, Utils.showFullMarginInOE));
                maintMarginA.Text = account.formatPrice(account.DataCache.getTotalMargin(account, false, symbol, qty, OPERATION_SELL, Utils.showFullMarginInOE));

                // Any failure here is logged and the labels keep their previous text, so one bad
                // plan does not stop the quote update.
                try
                {
                    // The commission labels come from the account's commission plan, and the fee
                    // labels (cost*) come from the route's plan. Both are multiplied by the cross
                    // price to express them in account currency.
                    int commId = account.CommisionId;
                    // A Hashtable lookup with an unknown id returns null, so an account without a
                    // known plan leaves the commission labels unchanged.
                    CommisionPlan commPlan = (CommisionPlan)CommisionPlan.CommisionPlans[commId];
                    if (commPlan != null)
                    {
                        // The level is chosen by instrument type; without one for this type the
                        // labels are not touched.
                        CommisionLevel lvl = commPlan.getCommisionLevelByInstrTypeId(instrument.getInstrumentTypeId());
                        if (lvl != null)
                        {
                            // The buy side passes true and the ask price, and the sell side below
                            // passes false and the bid. The lot size is passed alongside the
                            // quantity in lots.
                            commBuyLabel.Text = account.formatPrice(lvl.calculateCommision(true, true, qty, (float)askMarketLabel.Value,
                            account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());

                            commSellLabel.Text = account.formatPrice(lvl.calculateCommision(false, true, qty, (float)bidMarketLabel.Value,
                            account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());
                        }
                    }

                    // If the selected route cannot be resolved, the first route known to the cache
                    // is used for fees. If that also fails, route stays null and the fee labels
                    // are left unchanged.
                    Route route = null;
                    try
                    {
                        // Route is an empty string when nothing is selected; any exception from
                        // this lookup, for that or another reason, leads to the fallback below.
                        route = account.DataCache.getRouteByName(Route);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            if (account.DataCache.getRoutesNames().Length > 0)
                                route = account.DataCache.getRouteByName(account.DataCache.getRoutesNames()[0]);
                        }
                        catch (Exception) { }
                    }

                    // The route's own CommissionId selects the plan for the fee labels,
                    // independent of the account's commission plan above.
                    CommisionPlan routeCommPlan = route != null ? (CommisionPlan)CommisionPlan.CommisionPlans[route.CommissionId] : null;
                    if (routeCommPlan != null)
                    {
                        CommisionLevel lvl = routeCommPlan.getCommisionLevelByInstrTypeId(instrument.getInstrumentTypeId());
                        if (lvl != null)
                        {
                            costBuyLabel.Text = account.formatPrice(lvl.calculateCommision(true, true, qty, (float)askMarketLabel.Value,
                            account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());

                            costSellLabel.Text = account.formatPrice(lvl.calculateCommision(false, true, qty, (float)bidMarketLabel.Value,
                            account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());
                        }
                    }
                }
                catch (Exception e) { Utils.log("error in market order panel:setMargins()" + e.Message); }
            }
        }

        /// <summary>
        /// Clicking the bid price sells at the bid, and clicking the ask buys at the ask.
        /// </summary>
        private void SetBidOrderValues(object sender, double d)
        {
            onPlaceOrder(OPERATION_SELL, d);
        }

        /// <summary>
        /// d is the price passed by the ask button's PriceClick event.
        /// </summary>
        private void SetAskOrderValues(object sender, double d)
        {
            onPlaceOrder(OPERATION_BUY, d);

        }

        #region Symbol
        /// <summary>
        /// The value is ignored unless App is set and the current account resolves. setAccount and
        /// App must therefore be called before Symbol, or the symbol never changes. The listener on
        /// the old symbol is removed before the new one is added, so only one quote stream feeds
        /// the panel.
        /// </summary>
        public string Symbol
        {
            get { return symbol; }
            set
            {
                // The account is resolved before the comparison, so a missing account blocks the
                // change entirely.
                Account account = app != null ? app.MultiDataCache.GetAccountById(this.account) : null;
                if (symbol != value && app != null && account != null)
                {
                    string oldSymbol = symbol;
                    if (symbol != null)
                        app.MultiDataCache.removeListener(symbol, this, QUOTE_MESSAGE_CODE);
                    symbol = value;
                    // Assigning null removes the old listener and clears the symbol, but raises no
                    // SymbolChange and leaves the old prices on the buttons.
                    if (symbol != null)
                    {
                        app.MultiDataCache.addListener(symbol, this, QUOTE_MESSAGE_CODE);
                        // May be null for an unknown name; the hosted cell then receives null and
                        // no refill from a last quote happens.
                        IInstrument instrumrnt = account.DataCache.getInstrumentByName(symbol);
                        // Prices are zeroed so the old instrument's quote is not shown. They are
                        // then refilled at once from the last cached quote if one exists.
                        bidMarketLabel.Value = 0;
                        askMarketLabel.Value = 0;

                        if (FXElement != null)
                            FXElement.SetInstrument(instrumrnt);

                        // The refill goes through newQuote, so it only takes effect when the
                        // cached quote carries QUOTE_MESSAGE_CODE.
                        if (instrumrnt != null && instrumrnt.LastQuote != null)
                            newQuote(instrumrnt.LastQuote);

                        // The event is raised only after the listener, the hosted cell and the
                        // prices are switched, so handlers see the new state.
                        OnSymbolChange(symbol, oldSymbol);
                    }
                }
            }
        }


        /// <summary>
        /// Backing delegate for SymbolChange; null while nobody subscribes.
        /// </summary>
        SymbolChangeDelegate SymbolChangeDelegate;
        /// <summary>
        /// The accessors are synchronized for the same reason as PlaceOrder.
        /// </summary>
        public event SymbolChangeDelegate SymbolChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { SymbolChangeDelegate += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { SymbolChangeDelegate -= value; }
        }

        /// <summary>
        /// Handlers receive the new symbol first and the previous one second; the previous one is
        /// an empty string on the first change.
        /// </summary>
        protected virtual void OnSymbolChange(string symbol, string oldSymbol)
        {
            if (SymbolChangeDelegate != null) SymbolChangeDelegate(this, symbol, oldSymbol);
        }
        #endregion

        /// <summary>
        /// A null account is stored as an empty string so lookups never receive null.
        /// </summary>
        public void setAccount(string account)
        {
            // Storing the id does not refresh labels or re-register quotes; the new account is
            // used from the next Symbol change, quote or quantity change.
            this.account = account != null ? account : "";
        }

        /// <summary>
        /// Any value other than "BID" returns the ask. The result is 0 when the account, instrument
        /// or last quote is missing.
        /// </summary>
        private double getDefaultValue(string sym, string buySell)
        {
            // Uses the static BaseApplication.App instead of the app field, so it works whether or
            // not App was set on this panel.
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(this.account);
            IInstrument instrument = account != null ? account.DataCache.getInstrumentByName(sym) : null;
            if (instrument != null && instrument.LastQuote != null)
            {
                // The comparison is case-sensitive, so "bid" returns the ask.
                if (buySell != "BID")
                    return instrument.LastQuote.Ask;
                else
                    return instrument.LastQuote.Bid;
            }
            return 0;
        }

        /// <summary>
        /// Shared by both price buttons. Without an account the default string from the button is
        /// left as is.
        /// </summary>
        private void bidMarketLabel_OnDrawPrice(float p, ref string returnStr_)
        {
            // p is the price the button is about to draw; the account's data cache formats it for
            // the current Symbol.
            Account account = app.MultiDataCache.GetAccountById(this.account);
            if (account != null)
            {
                returnStr_ = account.DataCache.formatPrice(Symbol, p);
            }
        }

        /// <summary>
        /// The quantity is the amount last reported by the hosted cell, or qtyNumeric when no cell
        /// is hosted. When ShowLots is off, the amount is in units and is divided
        /// by the lot size. For example, 1000 units with a lot size of 100 gives 10 lots, and 10 *
        /// 100 * price 1.25 * cross 1 shows 1250. Nothing is updated while the account is unknown.
        /// </summary>
        private void QtyChanged(object sender, EventArgs e)
        {
            // Runs on every qtyNumeric change, every amount report from a hosted cell and every
            // accepted quote.
            Account account = app.MultiDataCache.GetAccountById(this.account);
            if (account != null)
            {
                float qtyF = (float)getAmount();
                // Float division by a lot size of zero does not throw; it gives infinity or NaN,
                // which then flows into the labels.
                if (!app.Settings.ShowLots)
                    qtyF = qtyF / account.DataCache.getLotSize(symbol, null);

                bidValueLabel.Text = account.formatPrice(((float)bidMarketLabel.Value * qtyF * account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());
                askValueLabel.Text = account.formatPrice(((float)askMarketLabel.Value * qtyF * account.DataCache.getLotSize(symbol, null)) * account.getCrossPrice());

                setMargins();
            }
        }

        /// <summary>
        /// This translates the cell's field names into the same keys onPlaceOrder uses. The route
        /// still comes from this panel's combo box, and oneClickTrading is copied only when the
        /// cell supplies it.
        /// </summary>
        private void FxUnderlierPanel_SubmitOrder(InformerCellBase sender, Hashtable values)
        {
            // Keys missing from the cell's table become null entries, and the values are passed on
            // without conversion, so their types are whatever the cell put in.
            Hashtable order = new Hashtable();
            order["symbol"] = values["bstrSymbol"];
            order["operation"] = values["lBuySell"];
            order["orderType"] = ORDER_TYPE_MARKET;
            order["amount"] = values["lVolume"];
            order["price"] = values["dPrice"];
            order["route"] = this.Route;
            if (values.ContainsKey("oneClickTrading"))
                order["oneClickTrading"] = values["oneClickTrading"];
            OnPlaceOrder(order);
        }
    }
}
