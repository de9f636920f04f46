/*
 * A WinForms panel that shows an option order's premium and its initial and maintenance margins,
 * with a collapsible Greeks section, for the current instrument and amount. Setting Symbol or
 * Amount and calling newQuote all lead to UpdateInfo, which combines the stored quote, the Account
 * field and the ShowLots session setting, and rewrites the value labels. After a Symbol change the
 * stored quote is gone, so values reappear only once newQuote delivers a type 8 quote. Clicking
 * the collapser image or label flips AdvancedMode, which shows or hides the Greeks group and
 * resizes the control. OnResize and PanelOrientation together decide the width of the margin
 * table's caption column.
 */
namespace com.bravoro.zendetro.controls.panels
{
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class OptionInfoOEElement : UserControl
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel2;
        private Label deltaBox;
        private Label label12;
        private Label label2;
        private Label label3;
        private Label vegaBox;
        private Label label5;
        private Label gammaBox;
        private Label label15;
        private Label premiumB;
        private Label maintMarginB;
        private Label initMarginB;
        private Label label9;
        private Label label7;
        private Label label6;
        private Label thetaBox;
        private Label label11;
        private Label premiumA;
        private Label deltaAmountBox;
        private Label midSpot;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox riskManageGroupBox;
        private PictureBox collapserButton;
        private Label collapserLabel;
        private MultiDataCache cache;
        private SessionSettings sessionSettings;
        /// <summary>
        /// Public field rather than a property, so assigning it does not refresh the labels; the
        /// next Symbol, Amount or quote update picks it up.
        /// </summary>
        public Account Account;
        private IInstrument symbol;
        /// <summary>
        /// Order size as given by the host, read as lots or as units depending on
        /// sessionSettings.ShowLots.
        /// </summary>
        private double amount;
        /// <summary>
        /// Last quote passed to newQuote, or null after a Symbol change until the next quote
        /// arrives.
        /// </summary>
        private QuoteMessage message;
        /// <summary>
        /// Starts vertical, so OnResize applies its width rule until PanelOrientation is set to
        /// Horizontal.
        /// </summary>
        private Orientation panelOrientation = Orientation.Vertical;
        /// <summary>
        /// Starts false, in step with the group box being hidden in InitializeComponent.
        /// </summary>
        private bool advancedMode = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two tables. The top one has a caption column, a bid-side column and an ask-side
        /// column, and only the premium row uses the third column. The other is a 3-row Greeks grid
        /// inside the hidden group box. The collapser image sits on the group box's top-left
        /// corner, and both it and its label are wired to ExpandCollapseRisk.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionInfoOEElement));
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.deltaBox = new Label();
            this.midSpot = new Label();
            this.label12 = new Label();
            this.label11 = new Label();
            this.thetaBox = new Label();
            this.label15 = new Label();
            this.gammaBox = new Label();
            this.label5 = new Label();
            this.vegaBox = new Label();
            this.label2 = new Label();
            this.label9 = new Label();
            this.deltaAmountBox = new Label();
            this.premiumA = new Label();
            this.premiumB = new Label();
            this.maintMarginB = new Label();
            this.initMarginB = new Label();
            this.label3 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.riskManageGroupBox = new GroupBox();
            this.collapserButton = new PictureBox();
            this.collapserLabel = new Label();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.riskManageGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.collapserButton)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.deltaBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.midSpot, 3, 2);
            this.tableLayoutPanel2.Controls.Add(this.label12, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label11, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.thetaBox, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.label15, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.gammaBox, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label5, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.vegaBox, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.label2, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.label9, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.deltaAmountBox, 3, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(4, 18);
            this.tableLayoutPanel2.Margin = new Padding(4, 5, 4, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(546, 65);
            this.tableLayoutPanel2.TabIndex = 76;
            // 
            // deltaBox
            // 
            this.deltaBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.deltaBox.BackColor = SystemColors.Control;
            this.deltaBox.BorderStyle = BorderStyle.FixedSingle;
            this.deltaBox.Location = new System.Drawing.Point(73, 3);
            this.deltaBox.Margin = new Padding(3);
            this.deltaBox.Name = "deltaBox";
            this.deltaBox.Size = new System.Drawing.Size(187, 16);
            this.deltaBox.TabIndex = 70;
            this.deltaBox.Text = "0.0";
            this.deltaBox.TextAlign = ContentAlignment.MiddleRight;
            // 
            // midSpot
            // 
            this.midSpot.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.midSpot.BackColor = SystemColors.Control;
            this.midSpot.BorderStyle = BorderStyle.FixedSingle;
            this.midSpot.Location = new System.Drawing.Point(356, 47);
            this.midSpot.Margin = new Padding(3);
            this.midSpot.Name = "midSpot";
            this.midSpot.Size = new System.Drawing.Size(187, 16);
            this.midSpot.TabIndex = 75;
            this.midSpot.Text = "0.0";
            this.midSpot.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            this.label12.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label12.AutoEllipsis = true;
            this.label12.Location = new System.Drawing.Point(4, 0);
            this.label12.Margin = new Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(62, 22);
            this.label12.TabIndex = 65;
            this.label12.Text = "Delta:";
            this.label12.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label11.AutoEllipsis = true;
            this.label11.Location = new System.Drawing.Point(267, 0);
            this.label11.Margin = new Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(82, 22);
            this.label11.TabIndex = 68;
            this.label11.Text = "Theta:";
            this.label11.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // thetaBox
            // 
            this.thetaBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.thetaBox.BackColor = SystemColors.Control;
            this.thetaBox.BorderStyle = BorderStyle.FixedSingle;
            this.thetaBox.Location = new System.Drawing.Point(356, 3);
            this.thetaBox.Margin = new Padding(3);
            this.thetaBox.Name = "thetaBox";
            this.thetaBox.Size = new System.Drawing.Size(187, 16);
            this.thetaBox.TabIndex = 73;
            this.thetaBox.Text = "0.0";
            this.thetaBox.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label15
            // 
            this.label15.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label15.AutoEllipsis = true;
            this.label15.Location = new System.Drawing.Point(4, 22);
            this.label15.Margin = new Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(62, 22);
            this.label15.TabIndex = 67;
            this.label15.Text = "Gamma:";
            this.label15.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // gammaBox
            // 
            this.gammaBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.gammaBox.BackColor = SystemColors.Control;
            this.gammaBox.BorderStyle = BorderStyle.FixedSingle;
            this.gammaBox.Location = new System.Drawing.Point(73, 25);
            this.gammaBox.Margin = new Padding(3);
            this.gammaBox.Name = "gammaBox";
            this.gammaBox.Size = new System.Drawing.Size(187, 16);
            this.gammaBox.TabIndex = 72;
            this.gammaBox.Text = "0.0";
            this.gammaBox.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label5.AutoEllipsis = true;
            this.label5.Location = new System.Drawing.Point(4, 44);
            this.label5.Margin = new Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 22);
            this.label5.TabIndex = 69;
            this.label5.Text = "Vega:";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // vegaBox
            // 
            this.vegaBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.vegaBox.BackColor = SystemColors.Control;
            this.vegaBox.BorderStyle = BorderStyle.FixedSingle;
            this.vegaBox.Location = new System.Drawing.Point(73, 47);
            this.vegaBox.Margin = new Padding(3);
            this.vegaBox.Name = "vegaBox";
            this.vegaBox.Size = new System.Drawing.Size(187, 16);
            this.vegaBox.TabIndex = 74;
            this.vegaBox.Text = "0.0";
            this.vegaBox.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(267, 44);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 22);
            this.label2.TabIndex = 76;
            this.label2.Text = "Mid spot:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label9.AutoEllipsis = true;
            this.label9.Location = new System.Drawing.Point(267, 22);
            this.label9.Margin = new Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(82, 22);
            this.label9.TabIndex = 66;
            this.label9.Text = "Mid volatility:";
            this.label9.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // deltaAmountBox
            // 
            this.deltaAmountBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.deltaAmountBox.BackColor = SystemColors.Control;
            this.deltaAmountBox.BorderStyle = BorderStyle.FixedSingle;
            this.deltaAmountBox.Location = new System.Drawing.Point(356, 25);
            this.deltaAmountBox.Margin = new Padding(3);
            this.deltaAmountBox.Name = "deltaAmountBox";
            this.deltaAmountBox.Size = new System.Drawing.Size(187, 16);
            this.deltaAmountBox.TabIndex = 71;
            this.deltaAmountBox.Text = "0.0";
            this.deltaAmountBox.TextAlign = ContentAlignment.MiddleRight;
            // 
            // premiumA
            // 
            this.premiumA.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.premiumA.BorderStyle = BorderStyle.FixedSingle;
            this.premiumA.Location = new System.Drawing.Point(364, 47);
            this.premiumA.Margin = new Padding(3);
            this.premiumA.Name = "premiumA";
            this.premiumA.Size = new System.Drawing.Size(202, 18);
            this.premiumA.TabIndex = 62;
            this.premiumA.TextAlign = ContentAlignment.MiddleRight;
            // 
            // premiumB
            // 
            this.premiumB.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.premiumB.BorderStyle = BorderStyle.FixedSingle;
            this.premiumB.Location = new System.Drawing.Point(157, 47);
            this.premiumB.Margin = new Padding(3);
            this.premiumB.Name = "premiumB";
            this.premiumB.Size = new System.Drawing.Size(201, 18);
            this.premiumB.TabIndex = 63;
            this.premiumB.TextAlign = ContentAlignment.MiddleRight;
            // 
            // maintMarginB
            // 
            this.maintMarginB.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.maintMarginB.BorderStyle = BorderStyle.FixedSingle;
            this.maintMarginB.Location = new System.Drawing.Point(157, 25);
            this.maintMarginB.Margin = new Padding(3);
            this.maintMarginB.Name = "maintMarginB";
            this.maintMarginB.Size = new System.Drawing.Size(201, 16);
            this.maintMarginB.TabIndex = 61;
            this.maintMarginB.TextAlign = ContentAlignment.MiddleRight;
            // 
            // initMarginB
            // 
            this.initMarginB.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.initMarginB.BorderStyle = BorderStyle.FixedSingle;
            this.initMarginB.Location = new System.Drawing.Point(157, 3);
            this.initMarginB.Margin = new Padding(3);
            this.initMarginB.Name = "initMarginB";
            this.initMarginB.Size = new System.Drawing.Size(201, 16);
            this.initMarginB.TabIndex = 60;
            this.initMarginB.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label3.Location = new System.Drawing.Point(5, 44);
            this.label3.Margin = new Padding(1, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(145, 24);
            this.label3.TabIndex = 64;
            this.label3.Text = "Premium:";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label7.Location = new System.Drawing.Point(5, 22);
            this.label7.Margin = new Padding(1, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(145, 22);
            this.label7.TabIndex = 45;
            this.label7.Text = "Maintenance Margin:";
            this.label7.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.label6.Location = new System.Drawing.Point(5, 0);
            this.label6.Margin = new Padding(1, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(145, 22);
            this.label6.TabIndex = 44;
            this.label6.Text = "Initial Margin:";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.initMarginB, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.maintMarginB, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.premiumB, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.premiumA, 2, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel1.Margin = new Padding(4, 5, 4, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new Padding(4, 0, 0, 0);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(569, 68);
            this.tableLayoutPanel1.TabIndex = 75;
            // 
            // riskManageGroupBox
            // 
            this.riskManageGroupBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.riskManageGroupBox.Controls.Add(this.tableLayoutPanel2);
            this.riskManageGroupBox.Location = new System.Drawing.Point(7, 76);
            this.riskManageGroupBox.Margin = new Padding(5, 5, 4, 5);
            this.riskManageGroupBox.Name = "riskManageGroupBox";
            this.riskManageGroupBox.Padding = new Padding(4, 5, 4, 5);
            this.riskManageGroupBox.Size = new System.Drawing.Size(554, 88);
            this.riskManageGroupBox.TabIndex = 77;
            this.riskManageGroupBox.TabStop = false;
            this.riskManageGroupBox.Visible = false;
            // 
            // collapserButton
            // 
            this.collapserButton.Cursor = Cursors.Hand;
            this.collapserButton.Image = ((Image)(resources.GetObject("collapserButton.Image")));
            this.collapserButton.Location = new System.Drawing.Point(7, 76);
            this.collapserButton.Name = "collapserButton";
            this.collapserButton.Size = new System.Drawing.Size(16, 16);
            this.collapserButton.TabIndex = 79;
            this.collapserButton.TabStop = false;
            this.collapserButton.Click += new EventHandler(this.ExpandCollapseRisk);
            // 
            // collapserLabel
            // 
            this.collapserLabel.AutoSize = true;
            this.collapserLabel.Cursor = Cursors.Hand;
            this.collapserLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.collapserLabel.ForeColor = Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(120)))), ((int)(((byte)(160)))));
            this.collapserLabel.Location = new System.Drawing.Point(20, 77);
            this.collapserLabel.Name = "collapserLabel";
            this.collapserLabel.Padding = new Padding(5, 0, 0, 0);
            this.collapserLabel.Size = new System.Drawing.Size(45, 13);
            this.collapserLabel.TabIndex = 78;
            this.collapserLabel.Text = "Greeks";
            this.collapserLabel.Click += new EventHandler(this.ExpandCollapseRisk);
            // 
            // OptionInfoOEElement
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.collapserButton);
            this.Controls.Add(this.collapserLabel);
            this.Controls.Add(this.riskManageGroupBox);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "OptionInfoOEElement";
            this.Padding = new Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(569, 95);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.riskManageGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.collapserButton)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public IInstrument Symbol
        {
            get { return symbol; }
            set
            {
                symbol = value;
                // Drop the previous instrument's quote so its Greeks and prices are not shown for
                // the new symbol; UpdateInfo then blanks the fields until a new quote arrives.
                message = null;
                UpdateInfo();
            }
        }

        /// <summary>
        /// Every assignment recomputes all the labels, even when the value does not change.
        /// </summary>
        public double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                UpdateInfo();
            }
        }

        public OptionInfoOEElement(MultiDataCache multiDataCache, SessionSettings sessionSettings)
        {
            // InitializeComponent must run first, because the controls it creates are restyled
            // just below.
            InitializeComponent();
            AutoScaleMode = AutoScaleMode.None;

            this.cache = multiDataCache;
            this.sessionSettings = sessionSettings;

            collapserLabel.Text = Resources.getResource("optionpanel.riskmanagement.panel");

            // Most values and captions get a fixed 11-pixel font in place of the designer's
            // 8.25-point one; label2, midSpot and collapserLabel keep the designer font.
            vegaBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            thetaBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            gammaBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            deltaBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            deltaAmountBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            premiumB.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            premiumA.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            maintMarginB.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            initMarginB.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label9.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label7.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label6.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label5.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label3.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label15.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label12.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            label11.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            riskManageGroupBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// The quote is stored without being checked against Symbol, so the caller must pass only
        /// quotes for the current instrument.
        /// </summary>
        public void newQuote(QuoteMessage message)
        {
            this.message = message;

            UpdateInfo();
        }

        /// <summary>
        /// Reads message, Account, Symbol, Amount and ShowLots afresh on every call; the early
        /// returns below leave the labels showing their earlier values.
        /// </summary>
        private void UpdateInfo()
        {
            // Only type 8 quotes carry option data (Greeks, strike, expiry) and are cast to
            // Quote4Message; any other type resets every field.
            if (message != null && message.Type == 8)
            {
                Quote4Message quote = (Quote4Message)message;

                if (quote == null)
                    return;

                // Without an account or symbol the labels are left as they were.
                if (Account == null || Symbol == null)
                    return;

                // The amount is in lots when ShowLots is set, otherwise in units and divided by
                // the option lot size: 500 units with a lot size of 100 gives 5 lots.
                float amt = (float)Amount;
                // A lot size of zero makes amt infinite rather than throwing, because this is
                // float division.
                if (!sessionSettings.ShowLots)
                    amt = amt / Symbol.LotSizeOptions;

                // If formatting a Greek throws, the Greeks fall back to zero texts but midSpot
                // keeps its previous text, and the premium and margin steps still run.
                try
                {

                    deltaBox.Text = Utils.formatExchange(quote.Delta);
                    // Volatility arrives as a fraction and is shown as a percentage: 0.235 shows
                    // as 23.5 %.
                    deltaAmountBox.Text = Utils.MoneyFormat.FormatDouble(quote.Volatility * 100) + "  %";
                    midSpot.Text = Utils.formatExchange(quote.MiddleSpot);
                    gammaBox.Text = Utils.formatExchange(quote.Gamma);
                    thetaBox.Text = Utils.formatExchange(quote.Theta);
                    vegaBox.Text = Utils.formatExchange(quote.Vega);
                }
                catch (Exception)
                {
                    deltaBox.Text = "0.0000";
                    deltaAmountBox.Text = "0.00 %";
                    gammaBox.Text = "0.0000";
                    thetaBox.Text = "0.0000";
                    vegaBox.Text = "0.0000";
                }
                float bid = quote.Bid;
                float ask = quote.Ask;

                // Symbol.LastQuote supplies the cross rate. Without it the premiums are blanked,
                // but the margins are still computed.
                if (Account != null && Symbol != null && Symbol.LastQuote !=null)
                {
                    // Premium is price × lot size × lots × cross rate, computed in float: a bid of
                    // 2.5, lot size 100, 5 lots and cross rate 1 gives 1250.
                    premiumB.Text = Account.formatPrice((double)(float)(bid * (float)Symbol.LotSizeOptions * amt * Symbol.LastQuote.CrossPrice));
                    premiumA.Text = Account.formatPrice((double)(float)(ask * (float)Symbol.LotSizeOptions * amt * Symbol.LastQuote.CrossPrice));
                }
                else
                {
                    premiumB.Text = "";
                    premiumA.Text = "";
                }

                if (Account != null && Symbol != null)
                {
                    // Margins are requested with the lot count and the option's put/call, expiry
                    // and strike taken from the quote.
                    double val = ((DataCacheBusinessObject)Account).DataCache.getInitMagrin(Symbol.Name, amt, Account.AcctNumber,
                        1, 0f, 0f, true, quote.PutCall, quote.ExpMonth, quote.ExpYear, quote.ExpDay, quote.StrikePrice);
                    initMarginB.Text = Account.formatPrice(val);
                    // Called with the same arguments as the initial margin; only the cache method
                    // differs.
                    double val2 = ((DataCacheBusinessObject)Account).DataCache.getHoldMagrin(Symbol.Name, amt, Account.AcctNumber,
                        1, 0f, 0f, true, quote.PutCall, quote.ExpMonth, quote.ExpYear, quote.ExpDay, quote.StrikePrice);
                    maintMarginB.Text = Account.formatPrice(val2);
                }
                else
                {
                    initMarginB.Text = "";
                    maintMarginB.Text = "";
                }
            }
            else
            {
                // Reached when no quote is stored, as right after a Symbol change, or when the
                // stored quote is not type 8. Unlike the early returns, this branch also clears
                // the margins and premiums; midSpot keeps its last text.
                deltaBox.Text = "0.0000";
                deltaAmountBox.Text = "0.0000";
                gammaBox.Text = "0.0000";
                thetaBox.Text = "0.0000";
                vegaBox.Text = "0.0000";
                initMarginB.Text = "";
                maintMarginB.Text = "";
                premiumB.Text = "";
                premiumA.Text = "";
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // In horizontal layout the caption column keeps the fixed width set by
            // PanelOrientation.
            if (panelOrientation == Orientation.Horizontal)
                return;

            // Below 350 px the caption column collapses to zero width so the value columns keep
            // the space; at 350 px or more it is restored to 173.
            if (this.Width < 350)
            {
                // The width is only assigned when it differs.
                if (tableLayoutPanel1.ColumnStyles[0].Width != 0F)
                    tableLayoutPanel1.ColumnStyles[0].Width = 0F;

            }
            else
            {
                // 173 matches the width PanelOrientation sets for vertical layout, not the
                // designer's 150.
                if (tableLayoutPanel1.ColumnStyles[0].Width != 173F)
                    tableLayoutPanel1.ColumnStyles[0].Width = 173F;

            }
        }

        /// <summary>
        /// Setter only. In vertical layout the 173 width set here is replaced with 0 at the next
        /// resize if the control is narrower than 350 px.
        /// </summary>
        public Orientation PanelOrientation
        {
            set
            {

                panelOrientation = value;
                if (value == Orientation.Horizontal)
                {
                    // This 120 px width survives later resizes, because OnResize returns early in
                    // horizontal layout.
                    tableLayoutPanel1.ColumnStyles[0].Width = 120F;
                    // Runs the base resize and Resize handlers, which get a null EventArgs; the
                    // orientation check then returns before the width rule.
                    OnResize(null);
                    return;
                }
                tableLayoutPanel1.ColumnStyles[0].Width = 173F;
            }
        }

        /// <summary>
        /// Fixed heights for the expanded and collapsed states, used by the host instead of the
        /// control's Height.
        /// </summary>
        public int GetActualHeight()
        {
            if (advancedMode == true)
            {
                // Each value is larger than the Height AdvancedMode assigns: 198 is 28 px above
                // 170, and 125 is 25 px above 100.
                return 198;
            }
            return 125;
        }

        /// <summary>
        /// Wired to both the collapser image and its label, so a click on either toggles the Greeks
        /// section.
        /// </summary>
        private void ExpandCollapseRisk(object sender, EventArgs a)
        {
            // Going through the property rather than the field keeps the group's visibility and
            // the height in step with the flag.
            AdvancedMode = !advancedMode;

        }

        /// <summary>
        /// The setter is public, so the host can choose the initial state; each set also reassigns
        /// Height, even when the value is unchanged.
        /// </summary>
        public bool AdvancedMode
        {
            get
            {
                return advancedMode;
            }
            set
            {
                // The Greeks group box sits below the margin table, so the control grows to 170 px
                // to show it and shrinks back to 100 px when hidden.
                advancedMode = value;
                if (advancedMode == true)
                {
                    riskManageGroupBox.Visible = true;
                    // A change of Height raises a resize, so OnResize applies the caption-width
                    // rule again for the new size.
                    Height = 170;
                }
                else
                {
                    riskManageGroupBox.Visible = false;
                    Height = 100;
                }
            }
        }

        /// <summary>
        /// Returns the initial-margin caption, a space and its value, then "; ", then the
        /// maintenance caption, a space and its value.
        /// </summary>
        public string GetShortInfo()
        {
            // Built from the captions and the current texts, so both margin parts are empty until
            // a type 8 quote has been shown.
            return  label6.Text + " " +  initMarginB.Text + "; " + label7.Text + " "  + maintMarginB.Text; 
        }

    }

}
