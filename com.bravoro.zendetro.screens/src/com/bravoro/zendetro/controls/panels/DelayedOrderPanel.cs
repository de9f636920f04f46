/*
 * Shows two parallel order rows, buy above sell, each with an order type list, a duration list, a
 * bind list and a price box, and turns a button press into a PlaceOrder event. Callers fill the
 * lists through the Populate methods, which give both rows the same items and then set a default
 * selection. Either button runs OnPlace, which finds the row's controls by comparing the event
 * source with the two buttons. It then converts the selected names through Const and passes a
 * Hashtable to the subscribers. A row's price box can be switched by the order type handler and
 * can also be set directly through the BuyPriceEnabled and SellPriceEnabled properties.
 */
namespace com.bravoro.zendetro.controls.panels
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.controls.element;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;

    /// <summary>
    /// Panel for placing buy or sell orders. The buy and sell rows each have their own order type,
    /// duration, bind and price controls, and both buttons share OnPlace.
    /// </summary>
    public class DelayedOrderPanel : ExpandablePanel
    {
        /// <summary>
        /// Column headers shared by both rows; their designer placeholder texts are replaced in the
        /// constructor.
        /// </summary>
        private Label typeLabel;
        private Label durationLabel;
        private Label bindLabel;
        private Label priceLabel;

        /// <summary>
        /// Buy row controls. The sell fields below mirror them one for one, and OnPlace and
        /// OnOrderTypeChanged choose between the two sets by comparing the event source.
        /// </summary>
        private ComboBox buyOrderTypeCombobox;
        private ComboBox buyDurationCombobox;
        private ComboBox buyBindCombobox;
        private PFNumeric buyNumeric;
        private Button buyButton;

        private Button sellButton;
        private PFNumeric sellNumeric;
        private ComboBox sellBindCombobox;
        private ComboBox sellDurationCombobox;
        private ComboBox sellOrderTypeCombobox;
        private Panel panel1;

        private System.ComponentModel.Container components = null;

        public DelayedOrderPanel()
        {
            // 该调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();
            // This must run after InitializeComponent, because that call creates the labels and
            // gives them placeholder texts that these resource strings replace.
            typeLabel.Text = Resources.getResource("CommonOrderPanel.typeLabel");
            durationLabel.Text = Resources.getResource("CommonOrderPanel.durationLabel");
            priceLabel.Text = Resources.getResource("CommonOrderPanel.priceLabel");
            bindLabel.Text = Resources.getResource("CommonOrderPanel.bindToLabel");
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only when disposing is true; base.Dispose runs in both
            // cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.sellButton = new System.Windows.Forms.Button();
            this.sellNumeric = new PFNumeric();
            this.sellBindCombobox = new System.Windows.Forms.ComboBox();
            this.sellDurationCombobox = new System.Windows.Forms.ComboBox();
            this.sellOrderTypeCombobox = new System.Windows.Forms.ComboBox();
            this.buyButton = new System.Windows.Forms.Button();
            this.buyNumeric = new PFNumeric();
            this.buyBindCombobox = new System.Windows.Forms.ComboBox();
            this.buyDurationCombobox = new System.Windows.Forms.ComboBox();
            this.buyOrderTypeCombobox = new System.Windows.Forms.ComboBox();
            this.priceLabel = new System.Windows.Forms.Label();
            this.bindLabel = new System.Windows.Forms.Label();
            this.durationLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.sellNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyNumeric)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // sellButton
            this.sellButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.sellButton.Location = new System.Drawing.Point(322, 54);
            this.sellButton.Name = "sellButton";
            this.sellButton.Size = new System.Drawing.Size(60, 23);
            this.sellButton.TabIndex = 13;
            this.sellButton.Text = "Sell";
            this.sellButton.Click += new System.EventHandler(this.OnPlace);
            // sellNumeric
            this.sellNumeric.Location = new System.Drawing.Point(236, 55);
            this.sellNumeric.Maximum = new decimal(new int[] {
                                                                 100000000,
                                                                 0,
                                                                 0,
                                                                 0});
            this.sellNumeric.Name = "sellNumeric";
            this.sellNumeric.Size = new System.Drawing.Size(83, 20);
            this.sellNumeric.TabIndex = 12;
            // sellBindCombobox
            this.sellBindCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sellBindCombobox.Location = new System.Drawing.Point(149, 55);
            this.sellBindCombobox.Name = "sellBindCombobox";
            this.sellBindCombobox.Size = new System.Drawing.Size(82, 21);
            this.sellBindCombobox.TabIndex = 11;
            // sellDurationCombobox
            this.sellDurationCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sellDurationCombobox.Location = new System.Drawing.Point(66, 55);
            this.sellDurationCombobox.Name = "sellDurationCombobox";
            this.sellDurationCombobox.Size = new System.Drawing.Size(80, 21);
            this.sellDurationCombobox.TabIndex = 10;
            // sellOrderTypeCombobox
            this.sellOrderTypeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sellOrderTypeCombobox.Location = new System.Drawing.Point(4, 55);
            this.sellOrderTypeCombobox.Name = "sellOrderTypeCombobox";
            this.sellOrderTypeCombobox.Size = new System.Drawing.Size(58, 21);
            this.sellOrderTypeCombobox.TabIndex = 9;
            this.sellOrderTypeCombobox.SelectedIndexChanged += new System.EventHandler(this.OnOrderTypeChanged);
            // buyButton
            this.buyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buyButton.Location = new System.Drawing.Point(322, 27);
            this.buyButton.Name = "buyButton";
            this.buyButton.Size = new System.Drawing.Size(60, 23);
            this.buyButton.TabIndex = 8;
            this.buyButton.Text = "Buy";
            this.buyButton.Click += new System.EventHandler(this.OnPlace);
            // buyNumeric
            this.buyNumeric.Location = new System.Drawing.Point(236, 28);
            this.buyNumeric.Maximum = new decimal(new int[] {
                                                                100000000,
                                                                0,
                                                                0,
                                                                0});
            this.buyNumeric.Name = "buyNumeric";
            this.buyNumeric.Size = new System.Drawing.Size(83, 20);
            this.buyNumeric.TabIndex = 7;
            // buyBindCombobox
            this.buyBindCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buyBindCombobox.Location = new System.Drawing.Point(149, 28);
            this.buyBindCombobox.Name = "buyBindCombobox";
            this.buyBindCombobox.Size = new System.Drawing.Size(82, 21);
            this.buyBindCombobox.TabIndex = 6;
            // buyDurationCombobox
            this.buyDurationCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buyDurationCombobox.Location = new System.Drawing.Point(66, 28);
            this.buyDurationCombobox.Name = "buyDurationCombobox";
            this.buyDurationCombobox.Size = new System.Drawing.Size(80, 21);
            this.buyDurationCombobox.TabIndex = 5;
            // buyOrderTypeCombobox
            this.buyOrderTypeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buyOrderTypeCombobox.Location = new System.Drawing.Point(4, 28);
            this.buyOrderTypeCombobox.Name = "buyOrderTypeCombobox";
            this.buyOrderTypeCombobox.Size = new System.Drawing.Size(58, 21);
            this.buyOrderTypeCombobox.TabIndex = 4;
            this.buyOrderTypeCombobox.SelectedIndexChanged += new System.EventHandler(this.OnOrderTypeChanged);
            // priceLabel
            this.priceLabel.Location = new System.Drawing.Point(240, 4);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(94, 23);
            this.priceLabel.TabIndex = 3;
            this.priceLabel.Text = "priceLabel";
            this.priceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // bindLabel
            this.bindLabel.Location = new System.Drawing.Point(150, 4);
            this.bindLabel.Name = "bindLabel";
            this.bindLabel.Size = new System.Drawing.Size(84, 23);
            this.bindLabel.TabIndex = 2;
            this.bindLabel.Text = "bindLabel";
            this.bindLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // durationLabel
            this.durationLabel.Location = new System.Drawing.Point(69, 4);
            this.durationLabel.Name = "durationLabel";
            this.durationLabel.Size = new System.Drawing.Size(80, 23);
            this.durationLabel.TabIndex = 1;
            this.durationLabel.Text = "durationLabel";
            this.durationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // typeLabel
            this.typeLabel.Location = new System.Drawing.Point(6, 4);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(65, 23);
            this.typeLabel.TabIndex = 0;
            this.typeLabel.Text = "typeLabel";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // panel1
            this.panel1.Controls.Add(this.buyBindCombobox);
            this.panel1.Controls.Add(this.sellButton);
            this.panel1.Controls.Add(this.buyDurationCombobox);
            this.panel1.Controls.Add(this.sellBindCombobox);
            this.panel1.Controls.Add(this.buyOrderTypeCombobox);
            this.panel1.Controls.Add(this.sellNumeric);
            this.panel1.Controls.Add(this.priceLabel);
            this.panel1.Controls.Add(this.sellDurationCombobox);
            this.panel1.Controls.Add(this.bindLabel);
            this.panel1.Controls.Add(this.durationLabel);
            this.panel1.Controls.Add(this.sellOrderTypeCombobox);
            this.panel1.Controls.Add(this.typeLabel);
            this.panel1.Controls.Add(this.buyButton);
            this.panel1.Controls.Add(this.buyNumeric);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 17);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(385, 83);
            this.panel1.TabIndex = 2;
            // DelayedOrderPanel
            this.Controls.Add(this.panel1);
            this.Name = "DelayedOrderPanel";
            this.Size = new System.Drawing.Size(385, 100);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.sellNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyNumeric)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private BaseApplication application;
        /// <summary>
        /// Holds the application whose MultiDataCache OnOrderTypeChanged reads on every order type
        /// change.
        /// </summary>
        public BaseApplication App
        {
            get { return application; }
            set
            {
                application = value;
            }
        }

        /// <summary>
        /// Writes go straight to the price box, so a later order type change can override this
        /// value when manual pricing is not allowed.
        /// </summary>
        public bool BuyPriceEnabled
        {
            get
            {
                return this.buyNumeric.Enabled;
            }
            set
            {
                this.buyNumeric.Enabled = value;
            }
        }
        public bool SellPriceEnabled
        {
            get
            {
                return this.sellNumeric.Enabled;
            }
            set
            {
                this.sellNumeric.Enabled = value;
            }
        }
        /// <summary>
        /// Write-only, and it applies to both rows so their price boxes stay in step; for example,
        /// 2 places with an increment of 0.01 step a price from 10.00 to 10.01.
        /// </summary>
        public int PriceDecimalPlaces
        {
            set
            {
                buyNumeric.DecimalPlaces = value;
                sellNumeric.DecimalPlaces = value;
            }
        }
        public decimal PriceIncrement
        {
            set
            {
                buyNumeric.Increment = value;
                sellNumeric.Increment = value;
            }
        }
        /// <summary>
        /// Reads and writes the buy price box directly; the designer sets the Maximum of both boxes
        /// to 100000000.
        /// </summary>
        public decimal BuyPriceValue
        {
            get
            {
                return this.buyNumeric.Value;
            }
            set
            {
                this.buyNumeric.Value = value;
            }
        }
        public decimal SellPriceValue
        {
            get
            {
                return this.sellNumeric.Value;
            }
            set
            {
                this.sellNumeric.Value = value;
            }
        }

        /// <summary>
        /// Both rows get the same list. "Limit" is preselected only if the list contains it. The
        /// handler is then called directly so the price box state matches the selection, because
        /// assigning SelectedItem fires it only when the index changes.
        /// </summary>
        public void PopulateOrderTypes(String[] orderTypes)
        {
            // Clearing first makes repeated calls replace the lists rather than append to them,
            // and it keeps item i the same in both rows.
            buyOrderTypeCombobox.Items.Clear();
            sellOrderTypeCombobox.Items.Clear();
            for (int i = 0; i < orderTypes.Length; i++)
            {
                String orderType = orderTypes[i];
                buyOrderTypeCombobox.Items.Add(orderType);
                sellOrderTypeCombobox.Items.Add(orderType);
            }
            // The match is an exact string comparison. If "Limit" is missing, nothing is selected
            // after the Clear, so the handler sees a null item, which is not "Market", and the
            // price box is enabled.
            if (buyOrderTypeCombobox.Items.Contains("Limit"))
            {
                buyOrderTypeCombobox.SelectedItem = "Limit";
            }
            if (sellOrderTypeCombobox.Items.Contains("Limit"))
            {
                sellOrderTypeCombobox.SelectedItem = "Limit";
            }
            // The handler ignores its EventArgs, so passing null is enough.
            OnOrderTypeChanged(buyOrderTypeCombobox, null);
            OnOrderTypeChanged(sellOrderTypeCombobox, null);
        }
        /// <summary>
        /// Preselects the first duration so OnPlace has a value; an empty list leaves nothing
        /// selected.
        /// </summary>
        public void PopulateOrderDurations(String[] orderDurations)
        {
            buyDurationCombobox.Items.Clear();
            sellDurationCombobox.Items.Clear();
            for (int i = 0; i < orderDurations.Length; i++)
            {
                String orderDuration = orderDurations[i];
                buyDurationCombobox.Items.Add(orderDuration);
                sellDurationCombobox.Items.Add(orderDuration);
            }
            // The count check matters because setting SelectedIndex to 0 on an empty ComboBox
            // throws.
            if (buyDurationCombobox.Items.Count > 0)
            {
                buyDurationCombobox.SelectedIndex = 0;
            }
            if (sellDurationCombobox.Items.Count > 0)
            {
                sellDurationCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// "[----]" is always item 0 and means no bound order. A previous selection is kept if it
        /// is still in the new list; otherwise the row falls back to "[----]".
        /// </summary>
        public void PopulateBindTo(String[] bindOrders)
        {
            // The selections are saved before Clear because clearing the items drops them. For
            // example, if "B-17" is selected and the new list still has it, it stays selected; if
            // the new list drops it, the row shows "[----]".
            String selectedBuyBind = (String)buyBindCombobox.SelectedItem;
            String selectedSellBind = (String)sellBindCombobox.SelectedItem;
            buyBindCombobox.Items.Clear();
            buyBindCombobox.Items.Add("[----]");
            sellBindCombobox.Items.Clear();
            sellBindCombobox.Items.Add("[----]");
            for (int i = 0; i < bindOrders.Length; i++)
            {
                String bindOrder = bindOrders[i];
                buyBindCombobox.Items.Add(bindOrder);
                sellBindCombobox.Items.Add(bindOrder);
            }
            // The null test covers the first call, when nothing was selected yet.
            if (selectedBuyBind != null && buyBindCombobox.Items.Contains(selectedBuyBind))
            {
                buyBindCombobox.SelectedItem = selectedBuyBind;
            }
            else
            {
                buyBindCombobox.SelectedIndex = 0;
            }
            if (selectedSellBind != null && sellBindCombobox.Items.Contains(selectedSellBind))
            {
                sellBindCombobox.SelectedItem = selectedSellBind;
            }
            else
            {
                sellBindCombobox.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Collects the chosen row's inputs into a Hashtable and raises PlaceOrder. The keys
        /// "operation", "duration", "orderType", "price" and "boundOrder" are what subscribers
        /// read.
        /// </summary>
        private void OnPlace(Object source, EventArgs args)
        {
            // A new table is built on each click, so each subscriber gets its own table for that
            // order.
            Hashtable paramsTable = new Hashtable();

            ComboBox durationComboboxObj = null;
            ComboBox orderTypeComboboxObj = null;
            PFNumeric priceNumericObj = null;
            ComboBox bindComboboxObj = null;
            if (source == this.buyButton)
            {
                // 10000 marks a buy and 10001 a sell; handlers tell the side apart only by this
                // value.
                paramsTable["operation"] = Const.VALUE_BUY;
                durationComboboxObj = this.buyDurationCombobox;
                orderTypeComboboxObj = this.buyOrderTypeCombobox;
                priceNumericObj = this.buyNumeric;
                bindComboboxObj = this.buyBindCombobox;
            }
            else if (source == this.sellButton)
            {
                paramsTable["operation"] = Const.VALUE_SELL;
                durationComboboxObj = this.sellDurationCombobox;
                orderTypeComboboxObj = this.sellOrderTypeCombobox;
                priceNumericObj = this.sellNumeric;
                bindComboboxObj = this.sellBindCombobox;
            }
            // Only the two buttons are wired here, so source is always one of them and the
            // combobox references are set.
            paramsTable["duration"] = Const.getTIFId((String)durationComboboxObj.SelectedItem);
            paramsTable["orderType"] = Const.getOrderTypeByName((String)orderTypeComboboxObj.SelectedItem);
            // The decimal value is converted to double before it goes into the table.
            paramsTable["price"] = (double)priceNumericObj.Value;
            // Both no selection and "[----]" are sent as an empty string, so subscribers test one
            // value for no bound order.
            if (bindComboboxObj.SelectedItem == null)
            {
                paramsTable["boundOrder"] = "";
            }
            else
            {
                // The cast to String makes == compare the text rather than object references.
                if (((String)bindComboboxObj.SelectedItem) == "[----]")
                {
                    paramsTable["boundOrder"] = "";
                }
                else
                {
                    paramsTable["boundOrder"] = bindComboboxObj.SelectedItem;
                }
            }
            // Raising the event through the virtual method lets a subclass intercept or extend the
            // event.
            OnPlaceOrder(paramsTable);
        }
        /// <summary>
        /// Raised with this panel as sender. Nothing is placed if no handler is attached.
        /// </summary>
        public event OnPlaceOrderDelegate PlaceOrder;
        protected virtual void OnPlaceOrder(Hashtable paramsTable)
        {
            if (PlaceOrder != null)
            {
                // Handlers run synchronously inside the button's Click handler, on the UI thread.
                PlaceOrder(this, paramsTable);

            }
        }

        /// <summary>
        /// Price editing is switched here only when "FUNCTION_MANUAL" is not allowed: a "Market"
        /// order then gets a disabled price box. When it is allowed, the price box keeps its
        /// current state. App must be set before the order types are populated, because this reads
        /// application.
        /// </summary>
        private void OnOrderTypeChanged(Object source, EventArgs args)
        {
            if (!application.MultiDataCache.isAllowed("FUNCTION_MANUAL", null))
            {
                if (source == buyOrderTypeCombobox)
                {
                    // The price box stays enabled for every selection other than "Market",
                    // including no selection at all.
                    this.buyNumeric.Enabled = (String)buyOrderTypeCombobox.SelectedItem != "Market";
                }
                else if (source == sellOrderTypeCombobox)
                {
                    this.sellNumeric.Enabled = (String)sellOrderTypeCombobox.SelectedItem != "Market";
                }
            }
        }
    }
}
