/*
 * Builds an order-entry form inside an expandable panel, with side, order type, time in force,
 * amount, price, an order to bind to, a timed manual trade with its own price, and
 * stop-loss/take-profit offsets. The host first fills the lists through the Populate methods and
 * sets precision, limits and visibility through the properties. It then feeds quotes into
 * newQuote, which keeps the price box current for MARKET orders and records the last quote. That
 * recorded quote is shared state: changing side or type and clicking a price label read it back.
 * Place Order turns the form into a Hashtable through GetParamTable and raises PlaceOrder.
 * ParseParamTable takes the same keys back into the controls.
 */
using com.bravoro.zendetro.util;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Derives from ExpandablePanel, which supplies collapsePanel (sized in InitializeComponent)
    /// and the newQuote method overridden further down.
    /// </summary>
    public class CommonOrderPanel : ExpandablePanel
    {
        private Label buySellLabel;
        private Label typeLabel;
        private Label durationLabel;
        private ComboBox buySellCombobox;
        private ComboBox typeCombobox;
        private ComboBox durationCombobox;
        private Label qyantityLabel;
        private Label priceLabel;
        private Label bindToLabel;
        private ComboBox bindToCombobox;
        /// <summary>
        /// The PFNumeric fields hold decimal Values. The members below convert them to or from
        /// float and double at their edges.
        /// </summary>
        private PFNumeric amountNumeric;
        private PFNumeric priceNumeric;
        private Panel panel1;
        private Button placeOrderButton;
        private DateTimePicker dateOrderPicker;
        private CheckBox dateOrderCheckBox;
        private Label manualPriceLabel;
        private PFNumeric manualPriceNumeric;
        /// <summary>
        /// The SL/TP checkboxes and numerics start hidden. Only SLOrderVisible and TPOrderVisible
        /// show them.
        /// </summary>
        private CheckBox slCheckBox;
        private CheckBox tpCheckBox;
        private PFNumeric slNumeric;
        private PFNumeric tpNumeric;
        /// <summary>
        /// stopPriceNumeric sits in panel1 below the table and stays hidden. Only Price,
        /// PriceDecimalPlaces and PriceIncrement write to it, and GetParamTable takes stopPrice
        /// from priceNumeric instead.
        /// </summary>
        private PFNumeric stopPriceNumeric;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Shared by every typeCombobox_DrawItem call: vertically centred, left-aligned, one line,
        /// trimmed at a character.
        /// </summary>
        private StringFormat comboBoxStringFormat;

        /// <summary>
        /// Backing delegate of the PlaceOrder event. It is null while nobody is subscribed.
        /// </summary>
        private OnPlaceOrderDelegate PlaceOrderDelegate;
        /// <summary>
        /// Holds the last quote seen by newQuote and is null until the first one arrives. The side
        /// handler, the type handler and the price-label click all read it.
        /// </summary>
        private Quote1Message recordedQuote;

        public CommonOrderPanel()
        {
            // The format must exist before InitializeComponent, because that call hooks
            // typeCombobox_DrawItem, which draws with it.
            comboBoxStringFormat = new StringFormat();
            comboBoxStringFormat.LineAlignment = StringAlignment.Center;
            comboBoxStringFormat.Alignment = StringAlignment.Near;
            comboBoxStringFormat.Trimming = StringTrimming.Character;
            comboBoxStringFormat.FormatFlags = StringFormatFlags.NoWrap;
            InitializeComponent();

            // Fonts are fixed at 11 pixels and scaling is off, so the absolute row heights of 23
            // and 25 keep fitting.
            this.AutoScaleMode = AutoScaleMode.None;
            // These lookups replace the English texts set in InitializeComponent, so they must
            // come after that call, once the controls exist.
            this.buySellLabel.Text = Resources.getResource("CommonOrderPanel.buySellLabel");
            this.typeLabel.Text = Resources.getResource("CommonOrderPanel.typeLabel");
            this.durationLabel.Text = Resources.getResource("CommonOrderPanel.durationLabel");
            this.qyantityLabel.Text = Resources.getResource("CommonOrderPanel.qyantityLabel");
            this.priceLabel.Text = Resources.getResource("CommonOrderPanel.priceLabel");
            this.bindToLabel.Text = Resources.getResource("CommonOrderPanel.bindToLabel");
            this.dateOrderCheckBox.Text = Resources.getResource("CommonOrderPanel.dateOrderCheckBox");
            this.manualPriceLabel.Text = Resources.getResource("CommonOrderPanel.manualPriceLabel");
            this.placeOrderButton.Text = Resources.getResource("CommonOrderPanel.placeOrderButton");
            this.slCheckBox.Text = Resources.getResource("CommonOrderPanel.slCheckBox");
            this.tpCheckBox.Text = Resources.getResource("CommonOrderPanel.tpCheckBox");
            // Each control gets its own 11-pixel font instance.
            buySellLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            typeLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            durationLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            qyantityLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            priceLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            manualPriceLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            buySellCombobox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            typeCombobox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            durationCombobox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            amountNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            stopPriceNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            priceNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            manualPriceNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            dateOrderCheckBox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            slCheckBox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            slNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            dateOrderCheckBox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            tpCheckBox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            tpNumeric.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            dateOrderPicker.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            bindToCombobox.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            bindToLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
        }

        BaseApplication app;
        public BaseApplication App
		{
            get { return app; }
            set { app = value; }
		}

		#region AmountNumeric Setters

		/// <summary>
		/// Example: setting 1234567.891m first becomes 1234567.875 as a float before
		/// Utils.SetNumericValue sees it. The getter returns the decimal unchanged.
		/// </summary>
		public decimal Amount
		{
			set
			{
				// The value passes through float, so amounts beyond float precision are rounded
				// before they reach the control.
				Utils.SetNumericValue(amountNumeric, (float)value);
			}
			get
			{
				return amountNumeric.Value;
			}
		}

		/// <summary>
		/// Every price field shares one precision and increment, so SL/TP offsets and the stop
		/// price step the same way as the price.
		/// </summary>
		public int PriceDecimalPlaces
		{
			// Write-only. Call it before Price so that values are shown at the intended precision.
			set
			{
				priceNumeric.DecimalPlaces = value;
                manualPriceNumeric.DecimalPlaces = value;
                slNumeric.DecimalPlaces = value;
                tpNumeric.DecimalPlaces = value;
                stopPriceNumeric.DecimalPlaces = value;
			}
		}

		public decimal PriceIncrement
		{
			set
			{
				priceNumeric.Increment = value;
                manualPriceNumeric.Increment = value;
                slNumeric.Increment = value;
                tpNumeric.Increment = value;
                stopPriceNumeric.Increment = value;
			}
		}

		/// <summary>
		/// Writes one price into the manual, main and stop numerics together. Reading it back
		/// returns only priceNumeric, as a float.
		/// </summary>
		public float Price
		{
			// The three numerics are written in this order and receive the same float.
			set
			{
				Utils.SetNumericValue(manualPriceNumeric, value);
				Utils.SetNumericValue(priceNumeric, value);
				Utils.SetNumericValue(stopPriceNumeric, value);
			}
			get
			{
				// If the user has since edited the manual price, this still reports priceNumeric,
				// not manualPriceNumeric.
				return (float)priceNumeric.Value;
			}
		}

		/// <summary>
		/// Only the amount box uses this step. Price steps come from PriceIncrement.
		/// </summary>
		public decimal AmountInc
		{
			set
			{
				amountNumeric.Increment = value;
			}
		}

		public int AmountDecimalPlaces
		{
			set
			{
				amountNumeric.DecimalPlaces = value;
			}
		}
		
		/// <summary>
		/// Forwarded straight to the control, so the control's own rules for a Value outside the
		/// new range apply.
		/// </summary>
		public decimal AmountMin
		{
			set
			{
				amountNumeric.Minimum = value;
			}
			get
			{
				return amountNumeric.Minimum;
			}
		}

		public decimal AmountMax
		{
			set
			{
				amountNumeric.Maximum = value;
			}
			get
			{
				return amountNumeric.Maximum;
			}
		}

		/// <summary>
		/// Passed on to PFNumeric unchanged. InitializeComponent starts it at 1.
		/// </summary>
		public decimal RoundToValue
		{
			set
			{
				amountNumeric.RoundToValue = value;
			}
        }

        #endregion

        /// <summary>
        /// components is disposed only on an explicit Dispose(true). The base class is always
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays the form out on a 4-column grid of 25% each, with six fixed rows of 23 px (row 3 is
        /// 25 px). Row 0 holds side and amount, row 1 type and price, row 2 duration and binding.
        /// Row 3 holds manual trade, the manual price and the button, row 4 the date picker, and
        /// row 5 SL and TP. It also hooks every event handler used below.
        /// </summary>
        private void InitializeComponent()
        {
            buySellLabel = new Label();
            typeLabel = new Label();
            durationLabel = new Label();
            buySellCombobox = new ComboBox();
            typeCombobox = new ComboBox();
            durationCombobox = new ComboBox();
            qyantityLabel = new Label();
            priceLabel = new Label();
            bindToLabel = new Label();
            bindToCombobox = new ComboBox();
            amountNumeric = new PFNumeric();
            priceNumeric = new PFNumeric();
            placeOrderButton = new Button();
            panel1 = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            tpNumeric = new PFNumeric();
            slNumeric = new PFNumeric();
            tpCheckBox = new CheckBox();
            slCheckBox = new CheckBox();
            dateOrderPicker = new DateTimePicker();
            manualPriceNumeric = new PFNumeric();
            manualPriceLabel = new Label();
            dateOrderCheckBox = new CheckBox();
            stopPriceNumeric = new PFNumeric();
            ((System.ComponentModel.ISupportInitialize)(amountNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(priceNumeric)).BeginInit();
            panel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(tpNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(slNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(manualPriceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stopPriceNumeric)).BeginInit();
            SuspendLayout();
            // 
            // collapsePanel
            // 
            collapsePanel.Size = new Size(524, 18);
            // 
            // buySellLabel
            // 
            buySellLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buySellLabel.AutoEllipsis = true;
            buySellLabel.Location = new Point(3, 0);
            buySellLabel.Name = "buySellLabel";
            buySellLabel.Size = new Size(125, 23);
            buySellLabel.TabIndex = 1;
            buySellLabel.Text = "Operation";
            buySellLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // typeLabel
            // 
            typeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            typeLabel.AutoEllipsis = true;
            typeLabel.Location = new Point(3, 23);
            typeLabel.Name = "typeLabel";
            typeLabel.Size = new Size(125, 23);
            typeLabel.TabIndex = 2;
            typeLabel.Text = "Order type";
            typeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // durationLabel
            // 
            durationLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            durationLabel.AutoEllipsis = true;
            durationLabel.Location = new Point(3, 46);
            durationLabel.Name = "durationLabel";
            durationLabel.Size = new Size(125, 23);
            durationLabel.TabIndex = 3;
            durationLabel.Text = "Time in force";
            durationLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buySellCombobox
            // 
            buySellCombobox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buySellCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            buySellCombobox.Items.AddRange(new object[] {
            "BUY",
            "SELL"});
            buySellCombobox.Location = new Point(133, 2);
            buySellCombobox.Margin = new Padding(2, 2, 2, 2);
            buySellCombobox.Name = "buySellCombobox";
            buySellCombobox.Size = new Size(127, 21);
            buySellCombobox.TabIndex = 4;
            buySellCombobox.SelectedIndexChanged += new EventHandler(buySellCombobox_SelectedIndexChanged);
            // 
            // typeCombobox
            // 
            typeCombobox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            typeCombobox.DrawMode = DrawMode.OwnerDrawFixed;
            typeCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            typeCombobox.Location = new Point(133, 25);
            typeCombobox.Margin = new Padding(2, 2, 2, 2);
            typeCombobox.Name = "typeCombobox";
            typeCombobox.Size = new Size(127, 21);
            typeCombobox.TabIndex = 5;
            typeCombobox.DrawItem += new DrawItemEventHandler(typeCombobox_DrawItem);
            typeCombobox.SelectedIndexChanged += new EventHandler(typeCombobox_SelectedIndexChanged);
            // 
            // durationCombobox
            // 
            durationCombobox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            durationCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            durationCombobox.Location = new Point(133, 48);
            durationCombobox.Margin = new Padding(2, 2, 2, 2);
            durationCombobox.Name = "durationCombobox";
            durationCombobox.Size = new Size(127, 21);
            durationCombobox.TabIndex = 6;
            // 
            // qyantityLabel
            // 
            qyantityLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            qyantityLabel.AutoEllipsis = true;
            qyantityLabel.Location = new Point(265, 0);
            qyantityLabel.Name = "qyantityLabel";
            qyantityLabel.Size = new Size(125, 23);
            qyantityLabel.TabIndex = 7;
            qyantityLabel.Text = "Amount";
            qyantityLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // priceLabel
            // 
            priceLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            priceLabel.AutoEllipsis = true;
            priceLabel.Cursor = Cursors.Hand;
            priceLabel.Location = new Point(265, 23);
            priceLabel.Name = "priceLabel";
            priceLabel.Size = new Size(125, 23);
            priceLabel.TabIndex = 8;
            priceLabel.Text = "Price";
            priceLabel.TextAlign = ContentAlignment.MiddleLeft;
            priceLabel.Click += new EventHandler(Price_Click);
            // 
            // bindToLabel
            // 
            bindToLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            bindToLabel.AutoEllipsis = true;
            bindToLabel.Location = new Point(265, 46);
            bindToLabel.Name = "bindToLabel";
            bindToLabel.Size = new Size(125, 23);
            bindToLabel.TabIndex = 9;
            bindToLabel.Text = "Bind to";
            bindToLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // bindToCombobox
            // 
            bindToCombobox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            bindToCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            bindToCombobox.Location = new Point(395, 48);
            bindToCombobox.Margin = new Padding(2, 2, 2, 2);
            bindToCombobox.Name = "bindToCombobox";
            bindToCombobox.Size = new Size(127, 21);
            bindToCombobox.TabIndex = 11;
            // 
            // amountNumeric
            // 
            amountNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            amountNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            amountNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            amountNumeric.Location = new Point(395, 2);
            amountNumeric.Margin = new Padding(2, 2, 2, 2);
            amountNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            amountNumeric.Name = "amountNumeric";
            amountNumeric.RoundToValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            amountNumeric.Size = new Size(127, 20);
            amountNumeric.TabIndex = 12;
            amountNumeric.ThousandsSeparator = true;
            amountNumeric.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            amountNumeric.ValueDescription = null;
            // 
            // priceNumeric
            // 
            priceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            priceNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            priceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            priceNumeric.DecimalPlaces = 4;
            priceNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            priceNumeric.Location = new Point(395, 25);
            priceNumeric.Margin = new Padding(2, 2, 2, 2);
            priceNumeric.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            priceNumeric.Name = "priceNumeric";
            priceNumeric.Size = new Size(127, 20);
            priceNumeric.TabIndex = 13;
            priceNumeric.ThousandsSeparator = true;
            priceNumeric.ValueDescription = null;
            priceNumeric.Visible = false;
            // 
            // placeOrderButton
            // 
            placeOrderButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            placeOrderButton.AutoEllipsis = true;
            placeOrderButton.FlatStyle = FlatStyle.System;
            placeOrderButton.Location = new Point(395, 72);
            placeOrderButton.Margin = new Padding(2, 3, 2, 0);
            placeOrderButton.Name = "placeOrderButton";
            placeOrderButton.Size = new Size(127, 22);
            placeOrderButton.TabIndex = 14;
            placeOrderButton.Text = "Place Order";
            placeOrderButton.Click += new EventHandler(placeOrderButton_Click);
            // 
            // panel1
            // 
            panel1.Controls.Add(tableLayoutPanel1);
            panel1.Controls.Add(stopPriceNumeric);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(2, 18);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(0, 5, 0, 5);
            panel1.Size = new Size(524, 271);
            panel1.TabIndex = 17;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.Controls.Add(buySellLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(priceNumeric, 3, 1);
            tableLayoutPanel1.Controls.Add(tpNumeric, 3, 5);
            tableLayoutPanel1.Controls.Add(priceLabel, 2, 1);
            tableLayoutPanel1.Controls.Add(slNumeric, 1, 5);
            tableLayoutPanel1.Controls.Add(tpCheckBox, 2, 5);
            tableLayoutPanel1.Controls.Add(buySellCombobox, 1, 0);
            tableLayoutPanel1.Controls.Add(slCheckBox, 0, 5);
            tableLayoutPanel1.Controls.Add(qyantityLabel, 2, 0);
            tableLayoutPanel1.Controls.Add(dateOrderPicker, 2, 4);
            tableLayoutPanel1.Controls.Add(manualPriceNumeric, 2, 3);
            tableLayoutPanel1.Controls.Add(placeOrderButton, 3, 3);
            tableLayoutPanel1.Controls.Add(amountNumeric, 3, 0);
            tableLayoutPanel1.Controls.Add(manualPriceLabel, 1, 3);
            tableLayoutPanel1.Controls.Add(typeLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(typeCombobox, 1, 1);
            tableLayoutPanel1.Controls.Add(dateOrderCheckBox, 0, 3);
            tableLayoutPanel1.Controls.Add(durationLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(durationCombobox, 1, 2);
            tableLayoutPanel1.Controls.Add(bindToCombobox, 3, 2);
            tableLayoutPanel1.Controls.Add(bindToLabel, 2, 2);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 5);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.Size = new Size(524, 139);
            tableLayoutPanel1.TabIndex = 25;
            // 
            // tpNumeric
            // 
            tpNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            tpNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tpNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            tpNumeric.DecimalPlaces = 4;
            tpNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            tpNumeric.Location = new Point(396, 120);
            tpNumeric.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            tpNumeric.Name = "tpNumeric";
            tpNumeric.Size = new Size(125, 20);
            tpNumeric.TabIndex = 21;
            tpNumeric.ThousandsSeparator = true;
            tpNumeric.ValueDescription = null;
            tpNumeric.Visible = false;
            // 
            // slNumeric
            // 
            slNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            slNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            slNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            slNumeric.DecimalPlaces = 4;
            slNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            slNumeric.Location = new Point(133, 119);
            slNumeric.Margin = new Padding(2, 2, 2, 2);
            slNumeric.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            slNumeric.Name = "slNumeric";
            slNumeric.Size = new Size(127, 20);
            slNumeric.TabIndex = 22;
            slNumeric.ThousandsSeparator = true;
            slNumeric.ValueDescription = null;
            slNumeric.Visible = false;
            // 
            // tpCheckBox
            // 
            tpCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tpCheckBox.AutoEllipsis = true;
            tpCheckBox.Location = new Point(264, 119);
            tpCheckBox.Margin = new Padding(2, 2, 2, 2);
            tpCheckBox.Name = "tpCheckBox";
            tpCheckBox.Size = new Size(127, 19);
            tpCheckBox.TabIndex = 20;
            tpCheckBox.Text = "TP price";
            tpCheckBox.Visible = false;
            tpCheckBox.Click += new EventHandler(tpCheckBox_Click);
            // 
            // slCheckBox
            // 
            slCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            slCheckBox.AutoEllipsis = true;
            slCheckBox.Location = new Point(3, 120);
            slCheckBox.Name = "slCheckBox";
            slCheckBox.Size = new Size(125, 17);
            slCheckBox.TabIndex = 19;
            slCheckBox.Text = "SL price";
            slCheckBox.Visible = false;
            slCheckBox.Click += new EventHandler(slCheckBox_Click);
            // 
            // dateOrderPicker
            // 
            dateOrderPicker.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dateOrderPicker.CustomFormat = "HH:mm:ss  dd/MM/yy";
            dateOrderPicker.Enabled = false;
            dateOrderPicker.Format = DateTimePickerFormat.Custom;
            dateOrderPicker.Location = new Point(264, 96);
            dateOrderPicker.Margin = new Padding(2, 2, 2, 2);
            dateOrderPicker.Name = "dateOrderPicker";
            dateOrderPicker.Size = new Size(127, 20);
            dateOrderPicker.TabIndex = 16;
            dateOrderPicker.Visible = false;
            // 
            // manualPriceNumeric
            // 
            manualPriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            manualPriceNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            manualPriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            manualPriceNumeric.DecimalPlaces = 4;
            manualPriceNumeric.Enabled = false;
            manualPriceNumeric.Location = new Point(264, 71);
            manualPriceNumeric.Margin = new Padding(2, 2, 2, 2);
            manualPriceNumeric.Maximum = new decimal(new int[] {
            1569325056,
            23283064,
            0,
            0});
            manualPriceNumeric.Name = "manualPriceNumeric";
            manualPriceNumeric.Size = new Size(127, 20);
            manualPriceNumeric.TabIndex = 18;
            manualPriceNumeric.ThousandsSeparator = true;
            manualPriceNumeric.ValueDescription = null;
            // 
            // manualPriceLabel
            // 
            manualPriceLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            manualPriceLabel.AutoEllipsis = true;
            manualPriceLabel.Cursor = Cursors.Hand;
            manualPriceLabel.Enabled = false;
            manualPriceLabel.Location = new Point(134, 69);
            manualPriceLabel.Name = "manualPriceLabel";
            manualPriceLabel.Size = new Size(125, 25);
            manualPriceLabel.TabIndex = 17;
            manualPriceLabel.Text = "Price";
            manualPriceLabel.TextAlign = ContentAlignment.MiddleRight;
            manualPriceLabel.Click += new EventHandler(manualPriceLabel_Click);
            // 
            // dateOrderCheckBox
            // 
            dateOrderCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dateOrderCheckBox.AutoEllipsis = true;
            dateOrderCheckBox.Location = new Point(3, 72);
            dateOrderCheckBox.Name = "dateOrderCheckBox";
            dateOrderCheckBox.Size = new Size(125, 19);
            dateOrderCheckBox.TabIndex = 15;
            dateOrderCheckBox.Text = "Manual trade";
            dateOrderCheckBox.CheckedChanged += new EventHandler(dateOrderCheckBox_CheckedChanged);
            // 
            // stopPriceNumeric
            // 
            stopPriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            stopPriceNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            stopPriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            stopPriceNumeric.DecimalPlaces = 4;
            stopPriceNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            stopPriceNumeric.Location = new Point(88, 227);
            stopPriceNumeric.Margin = new Padding(2, 2, 2, 2);
            stopPriceNumeric.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            stopPriceNumeric.Name = "stopPriceNumeric";
            stopPriceNumeric.Size = new Size(214, 20);
            stopPriceNumeric.TabIndex = 24;
            stopPriceNumeric.ThousandsSeparator = true;
            stopPriceNumeric.ValueDescription = null;
            stopPriceNumeric.Visible = false;
            // 
            // CommonOrderPanel
            // 
            Controls.Add(panel1);
            Name = "CommonOrderPanel";
            Size = new Size(528, 289);
            Controls.SetChildIndex(collapsePanel, 0);
            Controls.SetChildIndex(panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(amountNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(priceNumeric)).EndInit();
            panel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(tpNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(slNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(manualPriceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stopPriceNumeric)).EndInit();
            ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Replaces the list and selects the first entry if there is one. That fires
        /// SelectedIndexChanged and so applies the enable rules for the type.
        /// </summary>
        public void PopulateOrderTypes(string[] orderTypes)
        {
            // With an empty array the list stays empty and has no selection. SelectedItem is then
            // null, and newQuote skips its MARKET branch.
            this.typeCombobox.Items.Clear();
            foreach (string orderType in orderTypes)
            {
                this.typeCombobox.Items.Add(orderType);
            }
            if (this.typeCombobox.Items.Count > 0)
            {
                this.typeCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// No handler listens to this combo, so selecting index 0 only sets the default time in
        /// force.
        /// </summary>
        public void PopulateOrderDurations(string[] orderDurations)
        {
            this.durationCombobox.Items.Clear();
            foreach (string orderDuration in orderDurations)
            {
                this.durationCombobox.Items.Add(orderDuration);
            }
            if (this.durationCombobox.Items.Count > 0)
            {
                this.durationCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selecting index 0 fires buySellCombobox_SelectedIndexChanged, which replays the recorded
        /// quote.
        /// </summary>
        public void PopulateOrderOperations(string[] orderOperations)
        {
            // An empty array leaves no side selected, and GetParamTable then maps a null string.
            this.buySellCombobox.Items.Clear();
            foreach (string orderOperation in orderOperations)
            {
                this.buySellCombobox.Items.Add(orderOperation);
            }
            if (this.buySellCombobox.Items.Count > 0)
            {
                this.buySellCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the list of orders that can be bound, keeping the current choice if it still
        /// exists. Otherwise it falls back to the "[----]" placeholder at index 0, so the combo
        /// always has a selection afterwards.
        /// </summary>
        public void PopulateBindTo(string[] bindOrders)
        {
            // Captured before Clear, because clearing the items also drops the selection.
            String selected = (String)this.bindToCombobox.SelectedItem;
            this.bindToCombobox.Items.Clear();
            // The placeholder is re-added first on every call, so it always sits at index 0.
            this.bindToCombobox.Items.Add("[----]");

            foreach (String order in bindOrders)
            {
                this.bindToCombobox.Items.Add(order);
            }
            // Example: the old choice "A12" with a new list ["B7"] is not found, so index 0, the
            // placeholder, is selected.
            if (selected != null && this.bindToCombobox.Items.Contains(selected))
            {
                this.bindToCombobox.SelectedItem = selected;
            }
            else
            {
                this.bindToCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The getter reports only the combo's visibility. The label is set together with it but is
        /// not read.
        /// </summary>
        public bool OrderBindVisible
        {
            get
            {
                return this.bindToCombobox.Visible;
            }
            set
            {
                this.bindToCombobox.Visible = value;
                this.bindToLabel.Visible = value;
            }
        }

        /// <summary>
        /// Starts true. The setter compares the new value with it to decide whether the SL/TP rows
        /// move.
        /// </summary>
        bool orderDateVisible = true;

        public bool DateOrderVisible
        {
            get
            {
                return this.orderDateVisible;
            }
            // The SL/TP controls are moved by 20 pixels only when visibility actually changes, so
            // setting the same value twice does not shift them again.
            set
            {
                // Example: slNumeric starts at Top 119. Hiding the date row moves it to 99, and
                // showing the row again restores it to 119.
                if (this.orderDateVisible)
                {
                    if (!value)
                    {
                        slNumeric.Top -= 20;
                        slCheckBox.Top -= 20;
                        tpNumeric.Top -= 20;
                        tpCheckBox.Top -= 20;
                    }
                }
                else
                {
                    if (value)
                    {
                        slNumeric.Top += 20;
                        slCheckBox.Top += 20;
                        tpNumeric.Top += 20;
                        tpCheckBox.Top += 20;
                    }
                }
                // The flag is stored after the move, so the next call compares against the new
                // state.
                this.orderDateVisible = value;
                this.dateOrderCheckBox.Visible = value;
                this.dateOrderPicker.Visible = value;
                this.manualPriceLabel.Visible = value;
                this.manualPriceNumeric.Visible = value;
            }
        }

        /// <summary>
        /// Starts false, matching the hidden SL controls in InitializeComponent.
        /// </summary>
        bool slOrderVisible = false;

        public bool SLOrderVisible
        {
            get
            {
                return this.slOrderVisible;
            }
            // Showing the row re-runs the checkbox handler so that the numeric's Enabled state
            // matches the checkbox.
            set
            {
                this.slOrderVisible = value;
                this.slNumeric.Visible = value;
                this.slCheckBox.Visible = value;

                if (value)
                {
                    this.slCheckBox_Click(this.slCheckBox, EventArgs.Empty);
                }
            }
        }

        bool tpOrderVisible = false;

        public bool TPOrderVisible
        {
            get
            {
                return this.tpOrderVisible;
            }
            // Same reason as in SLOrderVisible: this keeps tpNumeric enabled only when tpCheckBox
            // is checked.
            set
            {
                this.tpOrderVisible = value;
                this.tpNumeric.Visible = value;
                this.tpCheckBox.Visible = value;

                if (value)
                {
                    this.tpCheckBox_Click(this.tpCheckBox, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Hiding the button leaves PlaceOrder reachable only through a host calling GetParamTable
        /// itself.
        /// </summary>
        public bool PlaceOrderVisible
        {
            get
            {
                return this.placeOrderButton.Visible;
            }
            set
            {
                this.placeOrderButton.Visible = value;
            }
        }

        /// <summary>
        /// The table is built at click time, so it reflects the controls exactly as they are when
        /// the button is pressed.
        /// </summary>
        private void placeOrderButton_Click(object sender, EventArgs a)
        {
            OnPlaceOrder(GetParamTable());
        }

        /// <summary>
        /// Builds the table handed to PlaceOrder listeners. operation, duration and orderType hold
        /// the ids that Const maps from the selected display strings. amount and price are boxed
        /// doubles.
        /// </summary>
        public Hashtable GetParamTable()
        {
            // Each call returns a new table. The keys are always operation, duration, orderType,
            // amount, price, boundOrder, slOffset and tpOffset. stopPrice and timeActivate are
            // added only in their cases.
            Hashtable h = new Hashtable();

            // A combo with nothing selected passes a null string to the Const mapping.
            h["operation"] = Const.getBuySell((string)this.buySellCombobox.SelectedItem);
            h["duration"] = Const.getTIFId((string)this.durationCombobox.SelectedItem);
            h["orderType"] = Const.getOrderTypeByName((string)this.typeCombobox.SelectedItem);
            // The decimal values are converted to double here. ParseParamTable unboxes them as
            // double and converts them back.
            h["amount"] = (double)(this.amountNumeric.Value);
            h["price"] = (double)(this.priceNumeric.Value);
            // For STOP orders the single price box holds the trigger price, so it goes into both
            // price and stopPrice.
            if ((int)h["orderType"] == Const.STOP)
            {
                // stopPrice is not removed by the manual-trade branch below. A STOP choice with
                // manual trade ticked sends ManualLimit together with a stopPrice.
                h["stopPrice"] = (double)(this.priceNumeric.Value);
            }

            // A manual trade overrides whatever type was chosen. It sends ManualLimit, the
            // picker's DateTime.Ticks as timeActivate, and the manual price instead of
            // priceNumeric.
            if (this.dateOrderCheckBox.Checked)
            {
                h["orderType"] = Const.ManualLimit;
                // Ticks counts 100-nanosecond intervals since the start of year 1, boxed as a
                // long.
                h["timeActivate"] = this.dateOrderPicker.Value.Ticks;
                h["price"] = (double)(this.manualPriceNumeric.Value);
            }

            // No selection and the "[----]" placeholder both mean no binding, sent as an empty
            // string.
            if (this.bindToCombobox.SelectedItem == null)
            {
                h["boundOrder"] = "";
            }
            else if ((String)this.bindToCombobox.SelectedItem == "[----]")
            {
                h["boundOrder"] = "";
            }
            else
            {
                h["boundOrder"] = this.bindToCombobox.SelectedItem;
            }

            // An offset counts only when its checkbox is both enabled and checked. Otherwise 0.0
            // is sent, so listeners cannot tell "no stop-loss" from a zero offset.
            if (this.slCheckBox.Enabled && this.slCheckBox.Checked)
            {
                // The offset is sent as the plain numeric value, with no link to the price.
                h["slOffset"] = (double)(this.slNumeric.Value);
            }
            else
            {
                h["slOffset"] = 0.0;
            }

            if (this.tpCheckBox.Enabled && this.tpCheckBox.Checked)
            {
                h["tpOffset"] = (double)(this.tpNumeric.Value);
            }
            else
            {
                h["tpOffset"] = 0.0;
            }

            return h;
        }


        /// <summary>
        /// This is the reverse of GetParamTable. Only the keys that are present are applied. Values
        /// must be boxed exactly as GetParamTable writes them (int ids, double amounts and prices),
        /// or the unboxing casts throw. Ids whose display string is not in the combo box are
        /// ignored silently.
        /// </summary>
        public void ParseParamTable(Hashtable param)
        {
            // A null table changes nothing.
            if (param == null)
                return;

            // Selecting a side fires buySellCombobox_SelectedIndexChanged, which may replay
            // recordedQuote into priceNumeric before "price" is applied.
            if (param.ContainsKey("operation")) {
                if (this.buySellCombobox.Items.Contains(Const.getBuySellStr((int)param["operation"])))
                {
                    this.buySellCombobox.SelectedItem = Const.getBuySellStr((int)param["operation"]);
                }
            }

            if (param.ContainsKey("duration")) {
                if (this.durationCombobox.Items.Contains(Const.getTIFStr((int)param["duration"])))
                {
                    this.durationCombobox.SelectedItem = Const.getTIFStr((int)param["duration"]);
                }
            }

            if (param.ContainsKey("orderType"))
            {
                // ManualLimit is not an entry in the type list. It is restored by ticking the
                // manual-trade box, which reads "price" and so expects that key to be present.
                if ((int)param["orderType"] == Const.ManualLimit) {
                    // Setting Checked fires dateOrderCheckBox_CheckedChanged, which enables the
                    // picker and the manual price.
                    this.dateOrderCheckBox.Checked = true;
                    this.manualPriceNumeric.Value = (decimal)(double)param["price"];
                } else if (this.typeCombobox.Items.Contains(Const.getOrderTypeStr((int)param["orderType"])))
                {
                    // For MARKET, selecting the type fires typeCombobox_SelectedIndexChanged,
                    // which replays recordedQuote into priceNumeric. The "price" step below runs
                    // later and wins.
                    this.typeCombobox.SelectedItem = Const.getOrderTypeStr((int)param["orderType"]);
                }
            }

            if (param.ContainsKey("amount"))
            {
                // This goes through the Amount setter, so the value is rounded through float as
                // well.
                this.Amount = (decimal)(double)param["amount"];
            }

            // This runs after the ManualLimit branch, so the same price value is also written into
            // priceNumeric.
            if (param.ContainsKey("price"))
            {
                this.priceNumeric.Value = (decimal)(double)param["price"];
            }

            if (param.ContainsKey("boundOrder"))
            {
                // An empty boundOrder, as GetParamTable writes for no binding, is not an item, so
                // the current selection is kept.
                if (this.bindToCombobox.Items.Contains((String)param["boundOrder"]))
                {
                    this.bindToCombobox.SelectedItem = (String)param["boundOrder"];
                }
            }
        }

        /// <summary>
        /// Listeners are combined into PlaceOrderDelegate by hand. OnPlaceOrder invokes them in
        /// subscription order.
        /// </summary>
        public event OnPlaceOrderDelegate PlaceOrder
        {
            // Delegate.Combine with a null current value simply returns the new handler.
            add { OnPlaceOrderDelegate placeOrderDelegate = PlaceOrderDelegate; PlaceOrderDelegate = (OnPlaceOrderDelegate)Delegate.Combine(placeOrderDelegate, value); }
            // Delegate.Remove drops the last matching entry. It returns null once the list is
            // empty and leaves the list as it is if the handler was never added.
            remove { OnPlaceOrderDelegate placeOrderDelegate = PlaceOrderDelegate; PlaceOrderDelegate = (OnPlaceOrderDelegate)Delegate.Remove(placeOrderDelegate, value); }
        }


        /// <summary>
        /// Raising the event with no subscribers is a no-op.
        /// </summary>
        protected virtual void OnPlaceOrder(Hashtable paramsTable)
        {
            // The panel itself is passed as sender, and the table is passed as built, not copied.
            if (PlaceOrderDelegate != null)
                this.PlaceOrderDelegate(this, paramsTable);
        }

        /// <summary>
        /// The picker and the manual price can be edited only while manual trade is ticked.
        /// </summary>
        private void dateOrderCheckBox_CheckedChanged(object sender, EventArgs a)
        {
            // Unticking disables the controls but keeps their values. GetParamTable ignores them
            // while the box is unticked.
            this.dateOrderPicker.Enabled = this.dateOrderCheckBox.Checked;
            this.manualPriceLabel.Enabled = this.dateOrderCheckBox.Checked;
            this.manualPriceNumeric.Enabled = this.dateOrderCheckBox.Checked;
        }

        /// <summary>
        /// Market orders track the live quote: BUY shows the bid and any other side shows the ask.
        /// The quote is kept afterwards in recordedQuote so the price can be redrawn when the side
        /// or type changes before the next tick arrives.
        /// </summary>
        public override void newQuote(QuoteMessage message)
        {
            // Before any type list is populated, only the recording at the end runs.
            if (this.typeCombobox.SelectedItem != null)
            {
                // The stored item is compared, not the translated text drawn by
                // typeCombobox_DrawItem.
                if (((string)this.typeCombobox.SelectedItem).ToUpper() == "MARKET")
                {
                    // This cast throws InvalidCastException if the message is not a Quote1Message,
                    // even though m is never read afterwards.
                    Quote1Message m = (Quote1Message)message;
                    if (((string)this.buySellCombobox.SelectedItem).ToUpper() == "BUY")
                    {
                        this.priceNumeric.Value = (decimal)message.cBid;
                    }
                    else
                    {
                        this.priceNumeric.Value = (decimal)message.cAsk;
                    }
                }
            }
            // Every quote is recorded, whatever the order type, so that switching to MARKET later
            // has a price to show at once.
            this.recordedQuote = (Quote1Message)message.GetClone();
        }

        /// <summary>
        /// Changing side swaps between bid and ask, so the last quote is replayed.
        /// </summary>
        private void buySellCombobox_SelectedIndexChanged(object sender, EventArgs a)
        {
            // Before the first quote there is nothing to replay, so changing side leaves the price
            // as it is.
            if (this.recordedQuote != null)
            {
                this.newQuote(this.recordedQuote);
            }
        }

        /// <summary>
        /// Enables or disables the fields for each order type. MARKET locks price, duration and
        /// binding, because the price comes from quotes. Types not listed here leave the controls
        /// as they were.
        /// </summary>
        private void typeCombobox_SelectedIndexChanged(object sender, EventArgs a)
        {
            // Only typeCombobox is wired to this handler, so the cast holds.
            ComboBox combo = (ComboBox)sender;
            // The selected string is mapped to an id just as GetParamTable maps it.
            int ot = Const.getOrderTypeByName((string)combo.SelectedItem);
            
            switch (ot)
            {
                // Disabling priceLabel also stops its Click, so the label cannot fill the price
                // while MARKET is selected.
                case Const.MARKET:
                    this.durationCombobox.Enabled = false;
                    this.durationLabel.Enabled = false;
                    // priceNumeric starts hidden in InitializeComponent. It first appears when one
                    // of these three types is selected.
                    this.priceLabel.Visible = true;
                    this.priceNumeric.Visible = true;
                    this.priceLabel.Enabled = false;
                    this.priceNumeric.Enabled = false;
                    this.bindToCombobox.Enabled = false;
                    this.bindToLabel.Enabled = false;
                    // Refills the market price straight away from the last quote, rather than
                    // waiting for the next one.
                    if (this.recordedQuote != null)
                    {
                        this.newQuote(this.recordedQuote);
                    }
                    // The label is reset here and in LIMIT because STOP renames it.
                    this.priceLabel.Text = Resources.getResource("CommonOrderPanel.priceLabel");
                    break;
                case Const.LIMIT:
                    this.durationCombobox.Enabled = true;
                    this.durationLabel.Enabled = true;
                    this.priceLabel.Visible = true;
                    this.priceNumeric.Visible = true;
                    this.priceLabel.Enabled = true;
                    this.priceNumeric.Enabled = true;
                    this.bindToCombobox.Enabled = true;
                    this.bindToLabel.Enabled = true;
                    this.priceLabel.Text = Resources.getResource("CommonOrderPanel.priceLabel");
                    break;
                // STOP uses the same single price box and only relabels it. GetParamTable copies
                // that value into stopPrice.
                case Const.STOP:
                    this.durationCombobox.Enabled = true;
                    this.durationLabel.Enabled = true;
                    this.priceLabel.Visible = true;
                    this.priceNumeric.Visible = true;
                    this.priceLabel.Enabled = true;
                    this.priceNumeric.Enabled = true;
                    this.bindToCombobox.Enabled = true;
                    this.bindToLabel.Enabled = true;
                    this.priceLabel.Text = Resources.getResource("CommonOrderPanel.stopPriceLabel");
                    break;
            }
        }

        /// <summary>
        /// Also wired to priceLabel through Price_Click. The sender decides which numeric is
        /// filled, and any other sender does nothing.
        /// </summary>
        private void manualPriceLabel_Click(object sender, EventArgs a)
        {
            // Stays null for any other sender, so the method then does nothing.
            PFNumeric numeric = null;
            if (sender == this.manualPriceLabel)
            {
                numeric = this.manualPriceNumeric;
            }
            else if (sender == this.priceLabel)
            {
                numeric = this.priceNumeric;
            }

            if (numeric != null)
            {
                if (this.recordedQuote != null)
                {
                    // This is an exact, case-sensitive match on "BUY", unlike the ToUpper test in
                    // newQuote. The label click fills BUY from the ask and other sides from the
                    // bid. Nothing happens until at least one quote has arrived.
                    if ((string)this.buySellCombobox.SelectedItem == "BUY")
                    {
                        // The Ask and Bid members of the recorded Quote1Message are used here, not
                        // cBid and cAsk as in newQuote.
                        numeric.Value = (decimal)recordedQuote.Ask;
                    }
                    else
                    {
                        numeric.Value = (decimal)recordedQuote.Bid;
                    }
                }
            }
        }

        private void Price_Click(object sender, EventArgs a)
        {
            // The sender is passed on unchanged, so manualPriceLabel_Click sees priceLabel and
            // fills priceNumeric.
            this.manualPriceLabel_Click(sender, a);
        }

        /// <summary>
        /// Hooked to Click rather than CheckedChanged. The visibility setters call it directly to
        /// resynchronise the Enabled state.
        /// </summary>
        private void tpCheckBox_Click(object sender, EventArgs a)
        {
            // A user click on a CheckBox toggles Checked before Click is raised, so this reads the
            // new state. Setting Checked in code does not raise Click.
            this.tpNumeric.Enabled = this.tpCheckBox.Checked;
        }

        private void slCheckBox_Click(object sender, EventArgs a)
        {
            // Same as tpCheckBox_Click. slCheckBox's Enabled is left untouched, and GetParamTable
            // also tests it.
            this.slNumeric.Enabled = this.slCheckBox.Checked;
        }

        /// <summary>
        /// Items are stored as resource keys and translated only when drawn. The stored strings
        /// therefore stay the names that Const.getOrderTypeByName understands.
        /// </summary>
        private void typeCombobox_DrawItem(object sender, DrawItemEventArgs a)
        {
            // Background and focus are drawn first, so the text is painted on top of them.
            a.DrawBackground();
            a.DrawFocusRectangle();

            String s = null;
            // Index -1 is the edit area when no item is being drawn.
            if (a.Index == -1)
            {
                // For the edit area the combo's SelectedText is used instead of an item.
                s = this.typeCombobox.SelectedText;
            }
            else if (this.typeCombobox.Items[a.Index] != null)
            {
                s = this.typeCombobox.Items[a.Index].ToString();
            }

            if (s != null)
            {
                // Each key is looked up again on every paint.
                s = Resources.getResource(s);
                // Drawn in a.Bounds with the shared format, so long names are trimmed rather than
                // wrapped.
                a.Graphics.DrawString(s, this.typeCombobox.Font, System.Drawing.Brushes.Black, a.Bounds, this.comboBoxStringFormat);
            }
        }
    }
}
