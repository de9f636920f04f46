/*
 * Displays an option chain for one underlying symbol and turns a click on the bid or ask box into
 * a market-order request. Setting Symbol reads the account's cached chain into a hierarchy: an
 * ExpirationDate per expiry holds a StrikeLevel per strike, and each StrikeLevel holds the put and
 * call quotes. That hierarchy feeds three cascading combo boxes: expiry, then strike, then type.
 * The panel also registers with the account's quote controller, so streamed quotes of type 8
 * arrive in newQuote, which adds any unseen expiry or strike and updates the lists. Set App first,
 * then call setAccount, then set Symbol, because the lookups and listener calls are skipped while
 * either of the first two is missing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.controls.panels{
    /// <summary>
    /// Expandable panel that hosts the option order entry. Its height follows the expanding and
    /// collapsing of the sub-panels inside it, through the tradePanel handlers.
    /// </summary>
    public class OptionMarketPanel : ExpandablePanel
    {
        /// <summary>
        /// Designer-created controls. Account and symbol entry start hidden; the option fields sit
        /// at the top of placePanel.
        /// </summary>
        private System.Windows.Forms.Label expDateLabel;
        private com.bravoro.zendetro.controls.element.PFNumeric amountNumeric;
        private System.Windows.Forms.ComboBox strikePriceCombobox;
        private System.Windows.Forms.ComboBox typeConbobox;
        private System.Windows.Forms.Label amountLabel;
        private System.Windows.Forms.Label strikePriceLabel;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Button symbolButton;
        private System.Windows.Forms.ComboBox symbolCombobox;
        private System.Windows.Forms.Label symbolLabel;
        private System.Windows.Forms.ComboBox accountCombobox;
        private System.Windows.Forms.Label accountLabel;
        /// <summary>
        /// Both price boxes send their PriceClick to marketButton_Click, which tells them apart by
        /// sender to choose sell or buy.
        /// </summary>
        private com.bravoro.zendetro.controls.element.MarketOrderButton bidMarketLabel;
        private com.bravoro.zendetro.controls.element.MarketOrderButton askMarketLabel;
        private System.Windows.Forms.Panel placePanel;
        private OptionAddPanel optionAddPanel1;
        private RiskManagPanel riskManagPanel1;
        private System.Windows.Forms.ComboBox expDatesCombobox;
        private System.Windows.Forms.ComboBox routeCombobox;
        private System.Windows.Forms.Label routeLabel;
        private System.Windows.Forms.Label premiumB;
        private System.Windows.Forms.Label premiumA;
        private System.Windows.Forms.Label maintMarginB;
        private System.Windows.Forms.Label initMarginB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label valueDateBox;

        /// <summary>
        /// Account resolved by setAccount. While it is null, listener registration, chain lookup
        /// and cache updates are skipped.
        /// </summary>
        private com.bravoro.zendetro.cache.Account account;
        /// <summary>
        /// Set around programmatic changes to symbolCombobox, so that
        /// symbolCombobox_SelectedIndexChanged does not feed the selection back into the Symbol
        /// setter.
        /// </summary>
        private bool ignoreSymbolChanges;

        /// <summary>
        /// Moves the risk panel to y = 500 - 238 = 262 within its parent.
        /// </summary>
        public void updateLocations()
        {
          
            riskManagPanel1.Location = new Point(0,500-238);
        }

        public decimal Amount
        {
            get { return amountNumeric.Value; }
            // The value is converted to float before it reaches Utils.SetNumericValue, so digits
            // beyond float precision are rounded away.
            set { Utils.SetNumericValue(amountNumeric,(float)value); }
        }

        public decimal AmountInc
        {
            set { amountNumeric.Increment = value; }
        }
        public int AmountDecimalPlaces
        {
            set { amountNumeric.DecimalPlaces =value; }
        }
        public decimal AmountMin
        {
            get { return amountNumeric.Minimum; }
            set { amountNumeric.Minimum = value; }
        }
        public decimal AmountMax
        {
            get { return amountNumeric.Maximum; }
            set { amountNumeric.Maximum = value; }
        }
        #region Windows Form Designer generated code

    
    /// <summary>
    /// Designer layout. placePanel fills the panel and holds every field, and riskManagPanel1 is
    /// docked to its bottom. The amount field is capped at 100000000. Both sub-panels send their
    /// four expand and collapse events to the tradePanel handlers.
    /// </summary>
    private void InitializeComponent()
        {
       System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionMarketPanel));
      this.valueDateBox = new System.Windows.Forms.Label();
      this.routeLabel = new System.Windows.Forms.Label();
      this.expDateLabel = new System.Windows.Forms.Label();
      this.amountNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
      this.strikePriceCombobox = new System.Windows.Forms.ComboBox();
      this.typeConbobox = new System.Windows.Forms.ComboBox();
      this.amountLabel = new System.Windows.Forms.Label();
      this.strikePriceLabel = new System.Windows.Forms.Label();
      this.typeLabel = new System.Windows.Forms.Label();
      this.symbolButton = new System.Windows.Forms.Button();
      this.symbolCombobox = new System.Windows.Forms.ComboBox();
      this.symbolLabel = new System.Windows.Forms.Label();
      this.accountCombobox = new System.Windows.Forms.ComboBox();
      this.accountLabel = new System.Windows.Forms.Label();
      this.bidMarketLabel = new com.bravoro.zendetro.controls.element.MarketOrderButton();
      this.askMarketLabel = new com.bravoro.zendetro.controls.element.MarketOrderButton();
      this.placePanel = new System.Windows.Forms.Panel();
      this.label3 = new System.Windows.Forms.Label();
      this.premiumB = new System.Windows.Forms.Label();
      this.premiumA = new System.Windows.Forms.Label();
      this.maintMarginB = new System.Windows.Forms.Label();
      this.initMarginB = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.routeCombobox = new System.Windows.Forms.ComboBox();
      this.expDatesCombobox = new System.Windows.Forms.ComboBox();
      this.riskManagPanel1 = new RiskManagPanel();
      this.optionAddPanel1 = new OptionAddPanel();
      ((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).BeginInit();
      this.placePanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // valueDateBox
      // 
      this.valueDateBox.Location = new System.Drawing.Point(0, 0);
      this.valueDateBox.Name = "valueDateBox";
      this.valueDateBox.Size = new System.Drawing.Size(100, 23);
      this.valueDateBox.TabIndex = 0;
      // 
      // routeLabel
      // 
      this.routeLabel.Location = new System.Drawing.Point(166, 32);
      this.routeLabel.Name = "routeLabel";
      this.routeLabel.Size = new System.Drawing.Size(68, 20);
      this.routeLabel.TabIndex = 12;
      this.routeLabel.Text = "Route:";
      this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // expDateLabel
      // 
      this.expDateLabel.Location = new System.Drawing.Point(166, 8);
      this.expDateLabel.Name = "expDateLabel";
      this.expDateLabel.Size = new System.Drawing.Size(68, 20);
      this.expDateLabel.TabIndex = 11;
      this.expDateLabel.Text = "Expiry Date:";
      this.expDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // amountNumeric
      // 
      this.amountNumeric.Location = new System.Drawing.Point(78, 56);
      this.amountNumeric.Maximum = new decimal(new int[] {
                                                                        100000000,
                                                                        0,
                                                                        0,
                                                                        0});
      this.amountNumeric.Name = "amountNumeric";
      this.amountNumeric.Size = new System.Drawing.Size(86, 20);
      this.amountNumeric.TabIndex = 10;
      this.amountNumeric.ValueChanged += new System.EventHandler(this.amountNumeric_ValueChanged);
      this.amountNumeric.Leave += new System.EventHandler(this.amountNumeric_Leave);
      // 
      // strikePriceCombobox
      // 
      this.strikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.strikePriceCombobox.ItemHeight = 13;
      this.strikePriceCombobox.Location = new System.Drawing.Point(78, 30);
      this.strikePriceCombobox.Name = "strikePriceCombobox";
      this.strikePriceCombobox.Size = new System.Drawing.Size(84, 21);
      this.strikePriceCombobox.TabIndex = 9;
      this.strikePriceCombobox.SelectedIndexChanged += new System.EventHandler(this.strikePriceCombobox_SelectedIndexChanged);
      // 
      // typeConbobox
      // 
      this.typeConbobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.typeConbobox.ItemHeight = 13;
      this.typeConbobox.Location = new System.Drawing.Point(78, 6);
      this.typeConbobox.Name = "typeConbobox";
      this.typeConbobox.Size = new System.Drawing.Size(84, 21);
      this.typeConbobox.TabIndex = 8;
      this.typeConbobox.SelectedIndexChanged += new System.EventHandler(this.typeConbobox_SelectedIndexChanged);
      // 
      // amountLabel
      // 
      this.amountLabel.Location = new System.Drawing.Point(6, 56);
      this.amountLabel.Name = "amountLabel";
      this.amountLabel.Size = new System.Drawing.Size(72, 20);
      this.amountLabel.TabIndex = 7;
      this.amountLabel.Text = "Amount:";
      this.amountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // strikePriceLabel
      // 
      this.strikePriceLabel.Location = new System.Drawing.Point(6, 32);
      this.strikePriceLabel.Name = "strikePriceLabel";
      this.strikePriceLabel.Size = new System.Drawing.Size(72, 20);
      this.strikePriceLabel.TabIndex = 6;
      this.strikePriceLabel.Text = "Strike price:";
      this.strikePriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // typeLabel
      // 
      this.typeLabel.Location = new System.Drawing.Point(6, 8);
      this.typeLabel.Name = "typeLabel";
      this.typeLabel.Size = new System.Drawing.Size(72, 20);
      this.typeLabel.TabIndex = 5;
      this.typeLabel.Text = "Type";
      this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // symbolButton
      // 
      this.symbolButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.symbolButton.Image = ((System.Drawing.Image)(resources.GetObject("symbolButton.Image")));
      this.symbolButton.Location = new System.Drawing.Point(304, 352);
      this.symbolButton.Name = "symbolButton";
      this.symbolButton.Size = new System.Drawing.Size(24, 24);
      this.symbolButton.TabIndex = 4;
      this.symbolButton.Visible = false;
      this.symbolButton.Click += new System.EventHandler(this.symbolButton_Click);
      // 
      // symbolCombobox
      // 
      this.symbolCombobox.ItemHeight = 13;
      this.symbolCombobox.Location = new System.Drawing.Point(78, 350);
      this.symbolCombobox.Name = "symbolCombobox";
      this.symbolCombobox.Size = new System.Drawing.Size(226, 21);
      this.symbolCombobox.TabIndex = 3;
      this.symbolCombobox.Visible = false;
      this.symbolCombobox.SelectedIndexChanged += new System.EventHandler(this.symbolCombobox_SelectedIndexChanged);
      this.symbolCombobox.KeyDown+=new KeyEventHandler(symbolCombobox_KeyDown);
      
      // 
      // symbolLabel
      // 
      this.symbolLabel.Location = new System.Drawing.Point(2, 350);
      this.symbolLabel.Name = "symbolLabel";
      this.symbolLabel.Size = new System.Drawing.Size(72, 18);
      this.symbolLabel.TabIndex = 2;
      this.symbolLabel.Text = "Symbol:";
      this.symbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.symbolLabel.Visible = false;
      // 
      // accountCombobox
      // 
      this.accountCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.accountCombobox.ItemHeight = 13;
      this.accountCombobox.Location = new System.Drawing.Point(82, 318);
      this.accountCombobox.Name = "accountCombobox";
      this.accountCombobox.Size = new System.Drawing.Size(246, 21);
      this.accountCombobox.TabIndex = 1;
      this.accountCombobox.Visible = false;
      this.accountCombobox.SelectedIndexChanged += new System.EventHandler(this.accountCombobox_SelectedIndexChanged);
      // 
      // accountLabel
      // 
      this.accountLabel.Location = new System.Drawing.Point(4, 316);
      this.accountLabel.Name = "accountLabel";
      this.accountLabel.Size = new System.Drawing.Size(72, 23);
      this.accountLabel.TabIndex = 0;
      this.accountLabel.Text = "Account:";
      this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.accountLabel.Visible = false;
      // 
      // bidMarketLabel
      // 
      this.bidMarketLabel.ArrowDownColor = System.Drawing.Color.Red;
      this.bidMarketLabel.ArrowState = com.bravoro.zendetro.controls.element.ArrowState.Null;
      this.bidMarketLabel.ArrowUpColor = System.Drawing.Color.Green;
      this.bidMarketLabel.BackColor = System.Drawing.Color.LightYellow;
      this.bidMarketLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.bidMarketLabel.ButtonType = com.bravoro.zendetro.controls.element.ButtonType.BidButton;
      this.bidMarketLabel.CancelVisible = false;
      this.bidMarketLabel.Cursor = System.Windows.Forms.Cursors.Hand;
      this.bidMarketLabel.DecimalPlaces = 4;
      this.bidMarketLabel.Location = new System.Drawing.Point(72, 85);
      this.bidMarketLabel.Name = "bidMarketLabel";
      this.bidMarketLabel.Size = new System.Drawing.Size(116, 92);
      this.bidMarketLabel.TabIndex = 5;
      this.bidMarketLabel.Value = new decimal(new int[] {
                                                          0,
                                                          0,
                                                          0,
                                                          0});
      this.bidMarketLabel.PriceClick += new com.bravoro.zendetro.controls.element.PriceClickDelegate(this.marketButton_Click);
  
      // 
      // askMarketLabel
      // 
      this.askMarketLabel.ArrowDownColor = System.Drawing.Color.Red;
      this.askMarketLabel.ArrowState = com.bravoro.zendetro.controls.element.ArrowState.Null;
      this.askMarketLabel.ArrowUpColor = System.Drawing.Color.Green;
      this.askMarketLabel.BackColor = System.Drawing.Color.LightYellow;
      this.askMarketLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.askMarketLabel.ButtonType = com.bravoro.zendetro.controls.element.ButtonType.AskButton;
      this.askMarketLabel.CancelVisible = false;
      this.askMarketLabel.Cursor = System.Windows.Forms.Cursors.Hand;
      this.askMarketLabel.DecimalPlaces = 4;
      
      this.askMarketLabel.Location = new System.Drawing.Point(202, 85);
      this.askMarketLabel.Name = "askMarketLabel";
      this.askMarketLabel.Size = new System.Drawing.Size(116, 92);
      this.askMarketLabel.TabIndex = 6;
      this.askMarketLabel.Value = new decimal(new int[] {
                                                          0,
                                                          0,
                                                          0,
                                                          0});
      this.askMarketLabel.PriceClick += new com.bravoro.zendetro.controls.element.PriceClickDelegate(this.marketButton_Click);
   
      // 
      // placePanel
      // 
      this.placePanel.Controls.Add(this.label3);
      this.placePanel.Controls.Add(this.premiumB);
      this.placePanel.Controls.Add(this.premiumA);
      this.placePanel.Controls.Add(this.maintMarginB);
      this.placePanel.Controls.Add(this.initMarginB);
      this.placePanel.Controls.Add(this.label2);
      this.placePanel.Controls.Add(this.label1);
      this.placePanel.Controls.Add(this.routeCombobox);
      this.placePanel.Controls.Add(this.expDatesCombobox);
      this.placePanel.Controls.Add(this.riskManagPanel1);
      this.placePanel.Controls.Add(this.routeLabel);
      this.placePanel.Controls.Add(this.expDateLabel);
      this.placePanel.Controls.Add(this.amountNumeric);
      this.placePanel.Controls.Add(this.strikePriceCombobox);
      this.placePanel.Controls.Add(this.typeConbobox);
      this.placePanel.Controls.Add(this.amountLabel);
      this.placePanel.Controls.Add(this.strikePriceLabel);
      this.placePanel.Controls.Add(this.typeLabel);
      this.placePanel.Controls.Add(this.symbolButton);
      this.placePanel.Controls.Add(this.symbolCombobox);
      this.placePanel.Controls.Add(this.symbolLabel);
      this.placePanel.Controls.Add(this.accountCombobox);
      this.placePanel.Controls.Add(this.accountLabel);
      this.placePanel.Controls.Add(this.bidMarketLabel);
      this.placePanel.Controls.Add(this.askMarketLabel);
      this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.placePanel.Location = new System.Drawing.Point(0, 17);
      this.placePanel.Name = "placePanel";
      this.placePanel.Size = new System.Drawing.Size(330, 359);
      this.placePanel.TabIndex = 1;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 235);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(50, 13);
      this.label3.TabIndex = 57;
      this.label3.Text = "Premium:";
      // 
      // premiumB
      // 
      this.premiumB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.premiumB.Location = new System.Drawing.Point(114, 230);
      this.premiumB.Name = "premiumB";
      this.premiumB.Size = new System.Drawing.Size(97, 18);
      this.premiumB.TabIndex = 56;
      this.premiumB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // premiumA
      // 
      this.premiumA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.premiumA.Location = new System.Drawing.Point(220, 230);
      this.premiumA.Name = "premiumA";
      this.premiumA.Size = new System.Drawing.Size(97, 18);
      this.premiumA.TabIndex = 55;
      this.premiumA.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // maintMarginB
      // 
      this.maintMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.maintMarginB.Location = new System.Drawing.Point(114, 207);
      this.maintMarginB.Name = "maintMarginB";
      this.maintMarginB.Size = new System.Drawing.Size(97, 18);
      this.maintMarginB.TabIndex = 52;
      this.maintMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // initMarginB
      // 
      this.initMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.initMarginB.Location = new System.Drawing.Point(114, 184);
      this.initMarginB.Name = "initMarginB";
      this.initMarginB.Size = new System.Drawing.Size(97, 18);
      this.initMarginB.TabIndex = 51;
      this.initMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(5, 212);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(107, 13);
      this.label2.TabIndex = 50;
      this.label2.Text = "Maintenance Margin:";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(5, 189);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(69, 13);
      this.label1.TabIndex = 49;
      this.label1.Text = "Initial Margin:";
      // 
      // routeCombobox
      // 
      this.routeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.routeCombobox.Location = new System.Drawing.Point(234, 30);
      this.routeCombobox.Name = "routeCombobox";
      this.routeCombobox.Size = new System.Drawing.Size(88, 21);
      this.routeCombobox.TabIndex = 21;
      // 
      // expDatesCombobox
      // 
      this.expDatesCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.expDatesCombobox.Location = new System.Drawing.Point(234, 6);
      this.expDatesCombobox.Name = "expDatesCombobox";
      this.expDatesCombobox.Size = new System.Drawing.Size(88, 21);
      this.expDatesCombobox.TabIndex = 20;
      this.expDatesCombobox.SelectedIndexChanged += new System.EventHandler(this.expDatesCombobox_SelectedIndexChanged);
      // 
      // riskManagPanel1
      // 
      this.riskManagPanel1.Amount = 1;
      this.riskManagPanel1.App = null;
      this.riskManagPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.riskManagPanel1.Expanded = true;
      this.riskManagPanel1.HeaderVisible = true;
      this.riskManagPanel1.Location = new System.Drawing.Point(0, 263);
      this.riskManagPanel1.Name = "riskManagPanel1";
      this.riskManagPanel1.ReversedArrows = false;
      this.riskManagPanel1.ReversedHeader = true;
      this.riskManagPanel1.Size = new System.Drawing.Size(330, 96);
      this.riskManagPanel1.TabIndex = 19;
      this.riskManagPanel1.OnBeforeCollapse += new System.ComponentModel.CancelEventHandler(this.tradePanel_OnBeforeCollapse);
      this.riskManagPanel1.OnBeforeExpand += new System.ComponentModel.CancelEventHandler(this.tradePanel_OnBeforeExpand);
      this.riskManagPanel1.OnCollapse += new System.EventHandler(this.tradePanel_OnCollapse);
      this.riskManagPanel1.OnExpand += new System.EventHandler(this.tradePanel_OnExpand);
      // 
      // optionAddPanel1
      // 
      this.optionAddPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.optionAddPanel1.Expanded = true;
      this.optionAddPanel1.HeaderVisible = true;
      this.optionAddPanel1.Location = new System.Drawing.Point(0, 273);
      this.optionAddPanel1.Name = "optionAddPanel1";
      this.optionAddPanel1.ReversedArrows = false;
      this.optionAddPanel1.ReversedHeader = true;
      this.optionAddPanel1.Size = new System.Drawing.Size(358, 88);
      this.optionAddPanel1.TabIndex = 18;
      this.optionAddPanel1.OnBeforeCollapse += new System.ComponentModel.CancelEventHandler(this.tradePanel_OnBeforeCollapse);
      this.optionAddPanel1.OnBeforeExpand += new System.ComponentModel.CancelEventHandler(this.tradePanel_OnBeforeExpand);
      this.optionAddPanel1.OnCollapse += new System.EventHandler(this.tradePanel_OnCollapse);
      this.optionAddPanel1.OnExpand += new System.EventHandler(this.tradePanel_OnExpand);
      // 
      // OptionMarketPanel
      // 
      this.Controls.Add(this.placePanel);
      this.Name = "OptionMarketPanel";
      this.Size = new System.Drawing.Size(330, 376);
      this.Controls.SetChildIndex(this.placePanel, 0);
      ((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).EndInit();
      this.placePanel.ResumeLayout(false);
      this.placePanel.PerformLayout();
      this.ResumeLayout(false);

    }
  #endregion

        /// <summary>
        /// Replaces the designer's label captions with resource strings; the option add panel gets
        /// an empty title.
        /// </summary>
        public void Localize()
        {
            optionAddPanel1.Text = "";
            riskManagPanel1.Text = Resources.getResource("optionpanel.riskmanagement.panel");
            accountLabel.Text = Resources.getResource("MarketOrderPanel.accountLabel");
            symbolLabel.Text = Resources.getResource("MarketOrderPanel.symbolLabel");
            amountLabel.Text = Resources.getResource("MarketOrderPanel.quantityLabel");
            routeLabel.Text = Resources.getResource("MarketOrderPanel.routeLabel");
            expDateLabel.Text = Resources.getResource("OptionMarketPanel.expDateLabel");
            typeLabel.Text = Resources.getResource("OptionMarketPanel.typeLabel");

        }
        private string currSymbol = "";
        /// <summary>
        /// Maps the integer expiry key from GetKey(month, year, day) to its ExpirationDate. It is
        /// rebuilt on every symbol change and extended by streamed quotes.
        /// </summary>
        private Hashtable expDates = new Hashtable();
        private Hashtable prices = new Hashtable();
        private Hashtable optValue = new Hashtable();
        private string accountId = "";
        private string currCusip = "";

        #region constructor

        /// <summary>
        /// InitializeComponent must run before Localize, because Localize writes into the controls
        /// it creates. The lookup button's visibility is checked against the static
        /// BaseApplication.App, since the instance App property is still null at this point.
        /// </summary>
        public OptionMarketPanel()
            : base()
        {
         

            InitializeComponent();
            Localize();

            symbolButton.Visible = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", null);

        }
        #endregion

        private BaseApplication app;
        /// <summary>
        /// Also passes the application to the risk panel, so both work against the same instance.
        /// </summary>
        public BaseApplication App
        {
            get {return app;}
            set {
                app = value;
                if(riskManagPanel1!=null)
                    riskManagPanel1.App = value;
                }
        }

        /// <summary>
        /// Steps in order: detach the quote listener from the old symbol, rebuild the expiry and
        /// strike lists from the cache for the new one, attach the listener, raise SymbolChanged,
        /// then show the symbol in the combo box. The selection is made with ignoreSymbolChanges
        /// raised, so it cannot re-enter this setter. Both price boxes are reset to 0 until fresh
        /// quotes arrive.
        /// </summary>
        public string Symbol
        {
            get { return currSymbol; }
            set
            {
                string oldSymbol = currSymbol;
                removeListenerForSymbol(currSymbol);
                currSymbol = value;
                cfQuote(currSymbol);
                addListenerForSymbol(currSymbol);
                OnSymbolChanged(currSymbol, oldSymbol);
                if (!symbolCombobox.Items.Contains(Symbol))  
                    symbolCombobox.Items.Add(Symbol); 
                ignoreSymbolChanges = true;
                symbolCombobox.SelectedItem = Symbol;
                ignoreSymbolChanges = false;
                setMargins();
                bidMarketLabel.Value = 0;
                askMarketLabel.Value = 0;
            }
        }

        /// <summary>
        /// No-op unless App and account are set and the symbol is non-empty. It takes the same
        /// conditions and type code 8 as addListenerForSymbol, so a removal matches the earlier
        /// registration.
        /// </summary>
        private void removeListenerForSymbol(string thesymbol)
        {
            if (App != null && account != null && thesymbol != null && thesymbol.Length > 0)
                account.DataCache.QuoteController.removeListener(thesymbol, this, 8);
        }
        private void addListenerForSymbol(string thesymbol)
        {
            if (App != null && account != null && thesymbol != null && thesymbol.Length > 0)
                account.DataCache.QuoteController.addListener(thesymbol, this, 8);
        }

        /// <summary>
        /// Detaches the quote listener for the current symbol, so the controller no longer calls
        /// into a disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                removeListenerForSymbol(currSymbol);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Replaces the route list and preselects the first route. The route selector and its label
        /// are shown only when there is more than one route to choose from. A null array throws on
        /// enumeration.
        /// </summary>
        public void PopulateRoutes(string[] routes)
        {
            routeCombobox.Items.Clear();
            foreach (string r in routes)
            {
                routeCombobox.Items.Add(r);
            }
            if (routeCombobox.Items.Count > 0)
                routeCombobox.SelectedIndex = 0;
            if (routeCombobox.Items.Count > 1)
            {
                routeCombobox.Visible = true;
                routeLabel.Visible = true;
            }
            else
            {
                routeCombobox.Visible = false;
                routeLabel.Visible = false;
            }
        }
        /// <summary>
        /// Fetches the account's cached option chain for the symbol. With no App, no account or no
        /// cache entry, it passes null, which just clears the expiry and strike lists.
        /// </summary>
        private void cfQuote(string thesymbol)
        {
            Hashtable optRing = null;
            if (App != null && thesymbol != null && account != null)
            {
                OptionCashItem optCash = account.DataCache.QuoteController.GetOptionCash(thesymbol);
                if (optCash != null)
                    optRing = optCash.GetCash();
            }
            populateDateAndStrikePriceCombobox(optRing);
        }

        /// <summary>
        /// use option chain data to populate the datebox
        /// </summary>
        /// <param name="optRing">filled with various strikeprices for a given expiry</param>
        
        private void populateDateAndStrikePriceCombobox(Hashtable optRing)
        {
            // All three views of the old symbol are cleared first, so entries from a previous
            // symbol cannot mix with the new chain.
            strikePriceCombobox.Items.Clear();
            expDatesCombobox.Items.Clear(); 
            expDates.Clear();
            if (optRing != null)
            {
                ArrayList expDatesCache = new ArrayList();

                #region populate cache
                //populate cache from chain message
                foreach (System.Collections.DictionaryEntry kv in optRing)
                {

                    // The outer key packs the expiry as year*10000 + month*100 + day. For example,
                    // key 300407 gives 300407 % 10000 = 407, so day 407 % 100 = 7, month 407 / 100
                    // = 4, and year 300407 / 10000 = 30.
                    int key = (int)kv.Key;
                    Hashtable value = (Hashtable)kv.Value;
                    int expDay = (key % 10000) % 100;
                    int expMonth = (key % 10000) / 100;
                    int expYear = key / 10000;

                    ExpirationDate commonDate = new ExpirationDate(expYear, expMonth, expDay, account != null ? account.DataCache : null);

                    // Each inner value is one strike row. A missing put or call side simply stays
                    // unset on the StrikeLevel.
                    foreach (OptionChainRing theOption in value.Values)
                    {
                        StrikeLevel commonPrice = new StrikeLevel(theOption.StrikePrice, account != null ? account.DataCache : null, this);
                        if (theOption.OptionPut != null)
                        {
                            commonPrice.setPut(theOption.OptionPut);
                        }
                        if (theOption.OptionCall != null)
                        {
                            commonPrice.setCall(theOption.OptionCall);
                        }

                        commonPrice.setSymbol(Symbol);

                        // Strikes are keyed by their "f4" string, so later quote lookups in
                        // updateCache find the same entry for the same float strike.
                        commonDate.getDateData()[(object)GetKey(commonPrice.getStrikePrice())] = commonPrice;
                    }
                    expDatesCache.Add(commonDate);
                    expDates[(object)GetKey(expMonth, expYear, expDay)] = commonDate;
                }
                #endregion


                #region update comboBoxes
                //now update combobox view with the caches
                if (expDatesCache.Count > 0)
                {
                    // Sorting relies on ExpirationDate's own comparison. Selecting index 0 raises
                    // expDatesCombobox_SelectedIndexChanged, which fills the strike list for the
                    // earliest expiry.
                    expDatesCache.Sort();
                    foreach (object d in expDatesCache)
                        expDatesCombobox.Items.Add(d);
                    expDatesCombobox.SelectedIndex = 0;
                }
                #endregion
            }
        }
        /// <summary>
        /// Packs an expiry into one integer. Month 4, year 30, day 7 gives 30*10000 + 4*100 + 7 =
        /// 300407. The fixed-width packing keeps numeric order equal to chronological order.
        /// </summary>
        public static int GetKey(int expMonth, int expYear, int expDay)
        {
            return expYear * 10000 + expMonth * 100 + expDay;
        }
        /// <summary>
        /// Formats with four decimals in the current culture, for example 12.5 becomes "12.5000".
        /// Both the chain load and the quote updates use this method, so their keys match.
        /// </summary>
        public static string GetKey(float strikePrice)
        {
            return strikePrice.ToString("f4");
        }

        /// <summary>
        /// Called when a quote names an expiry that is not yet cached. It registers the new date,
        /// then re-sorts the combo box by copying, clearing and re-adding its items. Afterwards it
        /// restores the earlier selection, or picks the first entry if there was none, which raises
        /// the expiry handler again.
        /// </summary>
        private ExpirationDate getOptionExpDateCache(Quote4Message newQuote)
        {
            ExpirationDate pDate = new ExpirationDate(newQuote.ExpYear, newQuote.ExpMonth, newQuote.ExpDay, account != null ? account.DataCache : null );
            expDates[(object)GetKey(newQuote.ExpMonth, newQuote.ExpYear, newQuote.ExpDay)] = pDate;
            object selectedValue = expDatesCombobox.SelectedItem;
            expDatesCombobox.Items.Add(pDate);
            ArrayList vArrayList = new ArrayList();
            foreach (object v in expDatesCombobox.Items)
                vArrayList.Add(v);
            vArrayList.Sort();
            expDatesCombobox.Items.Clear();
            foreach (object v in vArrayList)
                expDatesCombobox.Items.Add(v);
            if (selectedValue != null)
                expDatesCombobox.SelectedItem = selectedValue;
            else expDatesCombobox.SelectedIndex = 0;

            return pDate;
        }

        /// <summary>
        /// Hashtable.Add would throw on a duplicate key, so this is only called after the lookup in
        /// updateCache found nothing. The strike list is refreshed only when the date is the one
        /// currently selected, compared by reference; other dates pick up the new strike the next
        /// time they are selected.
        /// </summary>
        private StrikeLevel getStrikePriceCache(Quote4Message newQuote, ExpirationDate optionExpDateCache)
        {
            StrikeLevel commonPrice = new StrikeLevel(
newQuote.StrikePrice, optionExpDateCache.getDateData(), this);
            optionExpDateCache.getDateData().Add(GetKey(newQuote.StrikePrice), commonPrice);
            if (optionExpDateCache == (ExpirationDate)expDatesCombobox.SelectedItem)
            {
                object selectedValue = strikePriceCombobox.SelectedItem;
                ArrayList vArrayList = new ArrayList();
                foreach (object v in strikePriceCombobox.Items)
                    vArrayList.Add(v);
                vArrayList.Add(commonPrice);
                vArrayList.Sort();
                strikePriceCombobox.Items.Clear();
                foreach (object v in vArrayList)
                    strikePriceCombobox.Items.Add(v);
                if (selectedValue != null)
                    strikePriceCombobox.SelectedItem = selectedValue;
                else strikePriceCombobox.SelectedIndex = 0;
            }
            return commonPrice;
        }
        /// <summary>
        /// PutCall 1 stores the quote as the put and 0 as the call; any other value is not stored.
        /// If this strike is the selected one, each kind it now holds is added to the type list
        /// once, and the previous type selection is kept, or the first entry is taken if there was
        /// none.
        /// </summary>
        private void updateWithNewQuote(Quote4Message newQuote, StrikeLevel commonPrice)
        {


            if (newQuote.PutCall == 1)
            {
                commonPrice.setPut(newQuote);
            }
            else if (newQuote.PutCall == 0)
            {
                commonPrice.setCall(newQuote);
            }

            if (commonPrice == (StrikeLevel)strikePriceCombobox.SelectedItem)
            {
                object selectedValue = typeConbobox.SelectedItem;
                OptionKind[] prices = commonPrice.getStrikePriceData();
                for (int i = 0; i < prices.Length; i++)
                {
                    if (!typeConbobox.Items.Contains(prices[i]))
                        typeConbobox.Items.Add(prices[i]);
                }
                if (selectedValue != null)
                {
                    typeConbobox.SelectedItem = selectedValue;
                }
                else
                    typeConbobox.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Find-or-create, top down: expiry by integer key, then strike by "f4" key. After that the
        /// quote is applied, so even a first quote for an unseen expiry ends up stored.
        /// </summary>
        private void updateCache(Quote4Message newQuote)
        {

            int dateKey = GetKey(newQuote.ExpMonth, newQuote.ExpYear, newQuote.ExpDay);
            ExpirationDate optionExpDateCache = (ExpirationDate)expDates[(object)dateKey];

            if (optionExpDateCache == null)
                optionExpDateCache = getOptionExpDateCache(newQuote);
            // the optionExpDates had this expiration then get the strikePrice
            //otherwise populate this new expiration
            string key = GetKey(newQuote.StrikePrice);
            StrikeLevel optionPriceCache = (StrikeLevel)optionExpDateCache.getDateData()[key];
            if (optionPriceCache == null)
                optionPriceCache = getStrikePriceCache(newQuote, optionExpDateCache);
            updateWithNewQuote(newQuote, optionPriceCache);

        }

        /// <summary>
        /// True only when a type is selected and equals the quote's PutCall, a strike and an expiry
        /// are selected, and both updateWith and update return true. Short-circuiting calls the
        /// strike's updateWith before the date's update, and skips update when updateWith returns
        /// false.
        /// </summary>
        private bool updateThisQuote(Quote4Message newQuote)
        {
            StrikeLevel strikePricevalue = (StrikeLevel)strikePriceCombobox.SelectedItem;
            ExpirationDate thedate = (ExpirationDate)expDatesCombobox.SelectedItem;

            if (typeConbobox.SelectedItem != null)
            {
                OptionKind typeValue = (OptionKind)typeConbobox.SelectedItem;
                return (int)typeValue == newQuote.PutCall   //must be equal
                    && strikePricevalue != null && thedate != null &&
                    strikePricevalue.updateWith(newQuote) && thedate.update(newQuote);
            }
            return false;
        }
        /// <summary>
        /// Only type 8 messages are handled, the same code the listener registers with. The cache
        /// is extended only when an account is set, but the check against the current selection and
        /// the margin refresh run either way.
        /// </summary>
        public override void newQuote(QuoteMessage message)
        {
            if (message.Type == 8)
            {
                Quote4Message newQuote = (Quote4Message)message;
                if (account != null)
                    //keep a cache
                    updateCache(newQuote);
                //update a view if the current symbol matches the cache which contains the 
                //strikeprice and expiration.
                if (updateThisQuote(newQuote))
                    updateView(newQuote);
                setMargins();
            }
        }

       
        /// <summary>
        /// Null becomes an empty id. The lookup reads the app field directly, so App has to be
        /// assigned beforehand. The quote listener is not touched here; it follows the account only
        /// on the next Symbol assignment.
        /// </summary>
        public void setAccount(string account)
        {
            accountId = account != null ? account : "";
            this.account = AccountSymbolPanel.GetAccount(app.MultiDataCache, accountId);


        }
        public void setMargins()
        {
        }

        private void updateView(Quote4Message quote)
        {
        }

        // Event declaration: 
        public event SymbolChangeDelegate SymbolChanged;

        // The point at which the event is raised: 
        protected virtual void OnSymbolChanged(string newSymbol, string oldSymbol)
        {
            if (SymbolChanged != null)
                SymbolChanged(this, newSymbol, oldSymbol);
        }

        /// <summary>
        /// Second half of a resize: the before-handler already subtracted the sub-panel's old
        /// height. For example, if it shrinks from 96 to 20, this panel loses 96 and then gains 20,
        /// a net change of -76. Layout then resumes.
        /// </summary>
        private void tradePanel_OnCollapse(object sender, EventArgs a)
        {
            this.Height += (((ExpandablePanel)sender)).Height;
            this.ResumeLayout(true);
        }

        private void tradePanel_OnExpand(object sender, EventArgs a)
        {
            this.Height += (((ExpandablePanel)sender)).Height;
            this.ResumeLayout(true);
        }
        /// <summary>
        /// Subtracts the sub-panel's height before it changes and suspends layout until the
        /// matching after-event resumes it, so this panel's height tracks the change.
        /// </summary>
        private void tradePanel_OnBeforeCollapse(object sender, CancelEventArgs a)
        {
            this.SuspendLayout();
            this.Height -= (((ExpandablePanel)sender)).Height;

        }
        private void tradePanel_OnBeforeExpand(object sender, CancelEventArgs a)
        {
            this.SuspendLayout();
            this.Height -= (((ExpandablePanel)sender)).Height;
        }
        /// <summary>
        /// Replaces the symbol list while keeping the current symbol selected if it is still
        /// present, or else selecting the first entry. Both selections are made under
        /// ignoreSymbolChanges, so the Symbol property, its listener and its chain stay unchanged
        /// even when the displayed item differs.
        /// </summary>
        public void PopulateSymbols(string[] symbols)
        {
            string oldSymbol = Symbol;
            symbolCombobox.Items.Clear();
            foreach (string sym in symbols)
            {
                symbolCombobox.Items.Add(sym);
            }
            if (symbolCombobox.Items.Contains(oldSymbol))
            {
                ignoreSymbolChanges = true;
                symbolCombobox.SelectedItem = oldSymbol;
                ignoreSymbolChanges = false;
            }
            else
            {
                if (symbolCombobox.Items.Count > 0)
                {
                    ignoreSymbolChanges = true;
                    symbolCombobox.SelectedIndex = 0;
                    ignoreSymbolChanges = false;

                }
            }
        }

        /// <summary>
        /// Opens the modal instrument lookup seeded with the current symbol. A null or empty result
        /// leaves the symbol unchanged.
        /// </summary>
        private void symbolButton_Click(object sender, EventArgs e)
        {
            string lookedUp = InstrumentLookupPanel.ShowScriptsLookupModal(Symbol, false);
            if (!string.IsNullOrEmpty(lookedUp))
                Symbol = lookedUp;
        }

        /// <summary>
        /// Turns a user's pick into a full symbol switch through the setter. Programmatic
        /// selections are filtered out by the flag.
        /// </summary>
        private void symbolCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ignoreSymbolChanges)
            {
                string selected = (string)symbolCombobox.SelectedItem;
                if (selected != null)
                    Symbol = selected;
            }
        }

        /// <summary>
        /// On Enter, the typed text is uppercased, added to the list if it is new, and selected. If
        /// this changes the selection, the index-changed handler routes it through the Symbol
        /// setter; re-entering the symbol already selected triggers nothing.
        /// </summary>
        private void symbolCombobox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                string typed = symbolCombobox.Text.ToUpper();
                if (typed != null)
                {
                    if (!symbolCombobox.Items.Contains(typed))
                        symbolCombobox.Items.Add(typed);
                    symbolCombobox.SelectedItem = typed;
                }
            }
        }

        /// <summary>
        /// Rebuilds the strike list from the chosen expiry, sorted by StrikeLevel's own order.
        /// Selecting the first strike cascades into strikePriceCombobox_SelectedIndexChanged. A
        /// null selection, as after a Clear, leaves the strike list untouched.
        /// </summary>
        private void expDatesCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ExpirationDate exp = (ExpirationDate)expDatesCombobox.SelectedItem;

            if (exp != null)
            {
                strikePriceCombobox.Items.Clear();
                ArrayList ps = new ArrayList();
                foreach (StrikeLevel p in exp.getDateData().Values)
                {
                    ps.Add(p);
                }
                ps.Sort();
                foreach (object p in ps)
                    strikePriceCombobox.Items.Add(p);
                if (strikePriceCombobox.Items.Count > 0)
                    strikePriceCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resolves the quote for the selected strike and type. That quote is null when either
        /// selection is missing, and it is then passed on as null.
        /// </summary>
        private void strikePriceCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            StrikeLevel strikePricevalue = (StrikeLevel)strikePriceCombobox.SelectedItem;
            Quote4Message selected = null;

            if (strikePricevalue != null && typeConbobox.SelectedItem != null)
                selected = strikePricevalue.getStrikePriceData((OptionKind)typeConbobox.SelectedItem);

            updateView(selected);
        }

        private void typeConbobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            StrikeLevel strikePricevalue = (StrikeLevel)strikePriceCombobox.SelectedItem;
            Quote4Message selected = null;

            if (strikePricevalue != null && typeConbobox.SelectedItem != null)
                selected = strikePricevalue.getStrikePriceData((OptionKind)typeConbobox.SelectedItem);

            updateView(selected);
        }

        /// <summary>
        /// Same quote lookup as the strike and type handlers, followed by a margin refresh because
        /// the quantity changed.
        /// </summary>
        private void amountNumeric_ValueChanged(object sender, System.EventArgs e)
        {
            StrikeLevel strikePricevalue = (StrikeLevel)strikePriceCombobox.SelectedItem;
            Quote4Message selected = null;

            if (strikePricevalue != null && typeConbobox.SelectedItem != null)
                selected = strikePricevalue.getStrikePriceData((OptionKind)typeConbobox.SelectedItem);

            updateView(selected);
            setMargins();
        }

        private void amountNumeric_Leave(object sender, System.EventArgs a)
        {
            ((PFNumeric)sender).Value = ((PFNumeric)sender).Value;
        }

        public event OnPlaceOrderDelegate PlaceOrder;

        // The point at which the event is raised: 
        protected virtual void OnPlaceOrder(Hashtable paramsTable)
        {
            if (PlaceOrder != null)
                PlaceOrder(this, paramsTable);
        }

        /// <summary>
        /// Builds the order parameters from the current selections. A click on the bid box means
        /// sell and one on the ask box means buy; the order type is always market, at the clicked
        /// price. Missing selections fall back to an empty route, a strike of 0 and expiry parts of
        /// 0, while the account entry is added only when one is selected.
        /// </summary>
        private void marketButton_Click(object sender, double price)
        {
            Hashtable paramsTable = new Hashtable();
            string selectedAccount = (string)accountCombobox.SelectedItem;
            if (selectedAccount != null)
            {
                com.bravoro.zendetro.cache.Account acc = BaseApplication.App.MultiDataCache.GetAccountById(selectedAccount);
                paramsTable["account"] = acc;
            }

            paramsTable["symbol"] = currCusip;

            paramsTable["route"] = routeCombobox.SelectedItem != null ? routeCombobox.SelectedItem : "";
            if (sender == bidMarketLabel)
                paramsTable["operation"] = Const.VALUE_SELL;
            else
                paramsTable["operation"] = Const.VALUE_BUY;

            paramsTable["orderType"] = Const.VALUE_MARKET;
            paramsTable["amount"] = (double)amountNumeric.Value;
            paramsTable["price"] = price;
            // The strike is taken from the selected StrikeLevel, not from the clicked quote, so it
            // always matches what the strike list shows.
            paramsTable["strikePrice"] = strikePriceCombobox.SelectedItem != null ? ((StrikeLevel)strikePriceCombobox.SelectedItem).getStrikePrice() : 0d;
            if (expDatesCombobox.SelectedItem != null)
            {
                ExpirationDate t = (ExpirationDate)expDatesCombobox.SelectedItem;
                paramsTable["expMonth"] = t.getExpMonth();
                paramsTable["expYear"] = t.getExpYear();
                paramsTable["expDay"] = t.getExpDay();
            }
            else
            {
                paramsTable["expMonth"] = 0;
                paramsTable["expYear"] = 0;
                paramsTable["expDay"] = 0;
            }
            if (typeConbobox.SelectedItem != null)
            {
                paramsTable["optType"] = (int)(OptionKind)typeConbobox.SelectedItem;
            }
            else
            {
                paramsTable["optType"] = "0";
            }

            OnPlaceOrder(paramsTable);
        }

        // Event declaration: 
        public event EventHandler AccountChanged;


        private void accountCombobox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Returns the id selected in the account combo box, or null when nothing is selected.
        /// </summary>
        public string Account
        {
            get { return (string)accountCombobox.SelectedItem; }
        }


    }
}
