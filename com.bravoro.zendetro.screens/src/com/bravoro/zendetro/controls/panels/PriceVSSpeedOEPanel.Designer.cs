namespace com.bravoro.zendetro.controls.panels
{
    partial class PriceVSSpeedOEPanel : OrderEntryBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buyButton;
        private System.Windows.Forms.Button sellButton;
        private System.Windows.Forms.Button clxButton;
        private System.Windows.Forms.ComboBox symbolsCombo;
        private System.Windows.Forms.Label label6;
        private com.bravoro.zendetro.controls.element.ListedButton tiffButtonList;
        private System.Windows.Forms.Label label4;
        private com.bravoro.zendetro.controls.element.PFNumeric quantityNumeric;
        private System.Windows.Forms.Label label3;
        private com.bravoro.zendetro.controls.element.ListedButton routeButtonList;
        private System.Windows.Forms.Label label2;
        private com.bravoro.zendetro.controls.element.PFNumeric priceNumeric;
        private com.bravoro.zendetro.controls.element.PFNumeric stopPriceNumeric;
        private com.bravoro.zendetro.controls.element.ListedButton orderTypeButtonList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox accountsCombo;
        private System.Windows.Forms.Label symbolsLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label priceVsSpeedLabel;
        private System.Windows.Forms.TrackBar priceVsSpeedTrackbar;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private com.bravoro.zendetro.controls.element.PFNumeric shwQtyNumeric;
        private System.Windows.Forms.Label shwQtyLabel;
        private com.bravoro.zendetro.controls.element.PFNumeric trailOffsetNumeric;
        private System.Windows.Forms.Label trailOffsetLabel;
        private System.Windows.Forms.Label posLabel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label basisLabel;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buyButton = new System.Windows.Forms.Button();
            this.sellButton = new System.Windows.Forms.Button();
            this.clxButton = new System.Windows.Forms.Button();
            this.tiffButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.quantityNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.priceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.stopPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.orderTypeButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            this.shwQtyNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.shwQtyLabel = new System.Windows.Forms.Label();
            this.routeButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            this.symbolsCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.accountsCombo = new System.Windows.Forms.ComboBox();
            this.symbolsLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.priceVsSpeedLabel = new System.Windows.Forms.Label();
            this.priceVsSpeedTrackbar = new System.Windows.Forms.TrackBar();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.trailOffsetNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.trailOffsetLabel = new System.Windows.Forms.Label();
            this.posLabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.basisLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shwQtyNumeric)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.priceVsSpeedTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // buyButton
            // 
            this.buyButton.BackColor = System.Drawing.Color.LimeGreen;
            this.buyButton.Location = new System.Drawing.Point(177, 49);
            this.buyButton.Name = "buyButton";
            this.buyButton.Size = new System.Drawing.Size(105, 22);
            this.buyButton.TabIndex = 8;
            this.buyButton.Text = "Buy";
            this.buyButton.UseCompatibleTextRendering = true;
            this.buyButton.UseVisualStyleBackColor = false;
            this.buyButton.Click += new System.EventHandler(this.buyButton_Click);
            // 
            // sellButton
            // 
            this.sellButton.Location = new System.Drawing.Point(288, 49);
            this.sellButton.Name = "sellButton";
            this.sellButton.Size = new System.Drawing.Size(105, 22);
            this.sellButton.TabIndex = 9;
            this.sellButton.Text = "Sell";
            this.sellButton.UseCompatibleTextRendering = true;
            this.sellButton.UseVisualStyleBackColor = true;
            this.sellButton.Click += new System.EventHandler(this.sellButton_Click);
            // 
            // clxButton
            // 
            this.clxButton.Location = new System.Drawing.Point(399, 49);
            this.clxButton.Name = "clxButton";
            this.clxButton.Size = new System.Drawing.Size(82, 22);
            this.clxButton.TabIndex = 12;
            this.clxButton.Text = "Cxl";
            this.clxButton.UseCompatibleTextRendering = true;
            this.clxButton.UseVisualStyleBackColor = true;
            this.clxButton.Click += new System.EventHandler(this.clxButton_Click);
            // 
            // tiffButtonList
            // 
            this.tiffButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.tiffButtonList.Location = new System.Drawing.Point(487, 49);
            this.tiffButtonList.Name = "tiffButtonList";
            this.tiffButtonList.SelectedName = "";
            this.tiffButtonList.SelectedValue = null;
            this.tiffButtonList.Size = new System.Drawing.Size(82, 22);
            this.tiffButtonList.TabIndex = 19;
            this.tiffButtonList.Text = "GTC";
            this.tiffButtonList.UseCompatibleTextRendering = true;
            this.tiffButtonList.UseVisualStyleBackColor = true;
            this.tiffButtonList.TextChanged += new System.EventHandler(this.tiffButtonList_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.Location = new System.Drawing.Point(484, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "Type:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.Location = new System.Drawing.Point(396, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "Stop price:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // quantityNumeric
            // 
            this.quantityNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.quantityNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.quantityNumeric.Location = new System.Drawing.Point(177, 24);
            this.quantityNumeric.Name = "quantityNumeric";
            this.quantityNumeric.Size = new System.Drawing.Size(105, 20);
            this.quantityNumeric.TabIndex = 4;
            this.quantityNumeric.ThousandsSeparator = true;
            this.quantityNumeric.ValueDescription = null;
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.Location = new System.Drawing.Point(285, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(98, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "Limit price:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(174, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "Quantity:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // priceNumeric
            // 
            this.priceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.Location = new System.Drawing.Point(288, 24);
            this.priceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.priceNumeric.Name = "priceNumeric";
            this.priceNumeric.Size = new System.Drawing.Size(105, 20);
            this.priceNumeric.TabIndex = 6;
            this.priceNumeric.ThousandsSeparator = true;
            this.priceNumeric.ValueDescription = null;
            // 
            // stopPriceNumeric
            // 
            this.stopPriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.stopPriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.stopPriceNumeric.Location = new System.Drawing.Point(399, 24);
            this.stopPriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.stopPriceNumeric.Name = "stopPriceNumeric";
            this.stopPriceNumeric.Size = new System.Drawing.Size(82, 20);
            this.stopPriceNumeric.TabIndex = 10;
            this.stopPriceNumeric.ThousandsSeparator = true;
            this.stopPriceNumeric.ValueDescription = null;
            // 
            // orderTypeButtonList
            // 
            this.orderTypeButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.orderTypeButtonList.Location = new System.Drawing.Point(487, 23);
            this.orderTypeButtonList.Name = "orderTypeButtonList";
            this.orderTypeButtonList.SelectedName = "";
            this.orderTypeButtonList.SelectedValue = null;
            this.orderTypeButtonList.Size = new System.Drawing.Size(82, 22);
            this.orderTypeButtonList.TabIndex = 18;
            this.orderTypeButtonList.Text = "Market";
            this.orderTypeButtonList.UseCompatibleTextRendering = true;
            this.orderTypeButtonList.UseVisualStyleBackColor = true;
            this.orderTypeButtonList.TextChanged += new System.EventHandler(this.orderTypeButtonList_TextChanged);
            // 
            // shwQtyNumeric
            // 
            this.shwQtyNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.shwQtyNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.shwQtyNumeric.Location = new System.Drawing.Point(575, 25);
            this.shwQtyNumeric.Name = "shwQtyNumeric";
            this.shwQtyNumeric.Size = new System.Drawing.Size(84, 20);
            this.shwQtyNumeric.TabIndex = 43;
            this.shwQtyNumeric.ThousandsSeparator = true;
            this.shwQtyNumeric.ValueDescription = null;
            // 
            // shwQtyLabel
            // 
            this.shwQtyLabel.AutoEllipsis = true;
            this.shwQtyLabel.Location = new System.Drawing.Point(572, 5);
            this.shwQtyLabel.Name = "shwQtyLabel";
            this.shwQtyLabel.Size = new System.Drawing.Size(87, 16);
            this.shwQtyLabel.TabIndex = 44;
            this.shwQtyLabel.Text = "Show Qty:";
            this.shwQtyLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // routeButtonList
            // 
            this.routeButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.routeButtonList.Location = new System.Drawing.Point(575, 49);
            this.routeButtonList.Name = "routeButtonList";
            this.routeButtonList.SelectedName = "";
            this.routeButtonList.SelectedValue = null;
            this.routeButtonList.Size = new System.Drawing.Size(84, 22);
            this.routeButtonList.TabIndex = 17;
            this.routeButtonList.Text = RANGE_DEFAULT;
            this.routeButtonList.UseCompatibleTextRendering = true;
            this.routeButtonList.UseVisualStyleBackColor = true;
            this.routeButtonList.TextChanged += new System.EventHandler(this.routeButtonList_TextChanged);
            // 
            // symbolsCombo
            // 
            this.symbolsCombo.FormattingEnabled = true;
            this.symbolsCombo.Location = new System.Drawing.Point(5, 58);
            this.symbolsCombo.Name = "symbolsCombo";
            this.symbolsCombo.Size = new System.Drawing.Size(165, 21);
            this.symbolsCombo.TabIndex = 3;
            this.symbolsCombo.SelectedIndexChanged += new System.EventHandler(this.symbolsCombo_SelectedIndexChanged);
            this.symbolsCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.symbolsCombo_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Account:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // accountsCombo
            // 
            this.accountsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.accountsCombo.FormattingEnabled = true;
            this.accountsCombo.Location = new System.Drawing.Point(5, 19);
            this.accountsCombo.Name = "accountsCombo";
            this.accountsCombo.Size = new System.Drawing.Size(165, 21);
            this.accountsCombo.TabIndex = 1;
            this.accountsCombo.SelectedIndexChanged += new System.EventHandler(this.accountsCombo_SelectedIndexChanged);
            // 
            // symbolsLabel
            // 
            this.symbolsLabel.AutoEllipsis = true;
            this.symbolsLabel.Location = new System.Drawing.Point(3, 41);
            this.symbolsLabel.Name = "symbolsLabel";
            this.symbolsLabel.Size = new System.Drawing.Size(59, 14);
            this.symbolsLabel.TabIndex = 2;
            this.symbolsLabel.Text = "Symbol:";
            this.symbolsLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.DarkGray;
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(-1, -1);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 69);
            this.label5.TabIndex = 0;
            this.label5.Text = "P\r\nr\r\ni\r\nc\r\ne";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.priceVsSpeedLabel);
            this.panel1.Controls.Add(this.priceVsSpeedTrackbar);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Location = new System.Drawing.Point(665, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(183, 69);
            this.panel1.TabIndex = 42;
            // 
            // priceVsSpeedLabel
            // 
            this.priceVsSpeedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.priceVsSpeedLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.priceVsSpeedLabel.Location = new System.Drawing.Point(126, 4);
            this.priceVsSpeedLabel.Name = "priceVsSpeedLabel";
            this.priceVsSpeedLabel.Size = new System.Drawing.Size(28, 13);
            this.priceVsSpeedLabel.TabIndex = 4;
            this.priceVsSpeedLabel.Text = "5";
            this.priceVsSpeedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // priceVsSpeedTrackbar
            // 
            this.priceVsSpeedTrackbar.AutoSize = false;
            this.priceVsSpeedTrackbar.LargeChange = 1;
            this.priceVsSpeedTrackbar.Location = new System.Drawing.Point(20, 21);
            this.priceVsSpeedTrackbar.Name = "priceVsSpeedTrackbar";
            this.priceVsSpeedTrackbar.Size = new System.Drawing.Size(143, 43);
            this.priceVsSpeedTrackbar.TabIndex = 2;
            this.priceVsSpeedTrackbar.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.priceVsSpeedTrackbar.Value = 5;
            this.priceVsSpeedTrackbar.ValueChanged += new System.EventHandler(this.priceVsSpeedTrackbar_ValueChanged);
            // 
            // label8
            // 
            this.label8.ForeColor = System.Drawing.Color.MediumBlue;
            this.label8.Location = new System.Drawing.Point(19, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(106, 21);
            this.label8.TabIndex = 3;
            this.label8.Text = "Price vs. speed:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.DarkGray;
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(163, -2);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(19, 70);
            this.label7.TabIndex = 1;
            this.label7.Text = "S\r\np\r\ne\r\ne\r\nd";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // trailOffsetNumeric
            // 
            this.trailOffsetNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.trailOffsetNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.trailOffsetNumeric.Location = new System.Drawing.Point(575, 25);
            this.trailOffsetNumeric.Name = "trailOffsetNumeric";
            this.trailOffsetNumeric.Size = new System.Drawing.Size(84, 20);
            this.trailOffsetNumeric.TabIndex = 45;
            this.trailOffsetNumeric.ThousandsSeparator = true;
            this.trailOffsetNumeric.ValueDescription = null;
            // 
            // trailOffsetLabel
            // 
            this.trailOffsetLabel.AutoEllipsis = true;
            this.trailOffsetLabel.Location = new System.Drawing.Point(572, 7);
            this.trailOffsetLabel.Name = "trailOffsetLabel";
            this.trailOffsetLabel.Size = new System.Drawing.Size(75, 15);
            this.trailOffsetLabel.TabIndex = 46;
            this.trailOffsetLabel.Text = "Trail. Offset:";
            this.trailOffsetLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // posLabel
            // 
            this.posLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.posLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.posLabel.Location = new System.Drawing.Point(223, 77);
            this.posLabel.Name = "posLabel";
            this.posLabel.Size = new System.Drawing.Size(170, 20);
            this.posLabel.TabIndex = 63;
            this.posLabel.Text = "--";
            this.posLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(174, 79);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(43, 16);
            this.label9.TabIndex = 62;
            this.label9.Text = "Pos.:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // basisLabel
            // 
            this.basisLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.basisLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.basisLabel.Location = new System.Drawing.Point(487, 77);
            this.basisLabel.Name = "basisLabel";
            this.basisLabel.Size = new System.Drawing.Size(82, 20);
            this.basisLabel.TabIndex = 65;
            this.basisLabel.Text = "--";
            this.basisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(438, 81);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(43, 16);
            this.label10.TabIndex = 64;
            this.label10.Text = "Basis:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label11.Location = new System.Drawing.Point(575, 77);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(273, 20);
            this.label11.TabIndex = 66;
            this.label11.Text = "--";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PriceVSSpeedOEPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label11);
            this.Controls.Add(this.basisLabel);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.posLabel);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.buyButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.trailOffsetNumeric);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.quantityNumeric);
            this.Controls.Add(this.sellButton);
            this.Controls.Add(this.trailOffsetLabel);
            this.Controls.Add(this.clxButton);
            this.Controls.Add(this.priceNumeric);
            this.Controls.Add(this.stopPriceNumeric);
            this.Controls.Add(this.tiffButtonList);
            this.Controls.Add(this.shwQtyNumeric);
            this.Controls.Add(this.orderTypeButtonList);
            this.Controls.Add(this.shwQtyLabel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.accountsCombo);
            this.Controls.Add(this.symbolsLabel);
            this.Controls.Add(this.symbolsCombo);
            this.Controls.Add(this.routeButtonList);
            this.Name = "PriceVSSpeedOEPanel";
            this.Size = new System.Drawing.Size(876, 121);
            ((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shwQtyNumeric)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.priceVsSpeedTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Clean up any resources being used.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
