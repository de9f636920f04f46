/*
 * An order entry panel that pairs a column of order parameters (type, limit and stop prices,
 * take-profit and stop-loss, time in force, route) with an embedded quote cell that places orders.
 * The SelectedAccount setter only stores the account, and the SelectedInstrument setter calls
 * PopulateRoutes, so the account must be set first or routes stay empty. A route choice sets Route
 * and rebuilds the order types. An order type choice sets OrderType, rebuilds the TIF list and
 * updates the interface, and a TIF choice sets Duration. When the cell raises a submit,
 * SubmitOrder reads every control, turns take-profit and stop-loss into offsets, and hands the
 * order either to OnPlaceOrder subscribers or to the base class. The suspendSelectCell flag is
 * shared by the route methods so that selections made in code do not raise RouteChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// The order fields written here, such as Amount, Operation, OrderType, Route, Duration and the
    /// offsets, are not declared in this class. They are set on the instance before PrepareData or
    /// the base submit runs.
    /// </summary>
    public class OrderParamsOEElement : OrderEntryBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Owner-drawn combo. Its items are order type strings from Const plus the literal
        /// cOrderOption, and its text is mapped back to a code both in the selection handler and in
        /// SubmitOrder.
        /// </summary>
        private ComboBox orderTypeButtonList;
        private Label orderTypeLabel;
        /// <summary>
        /// Read into StopPrice on submit. It is also the reference quote for stop orders when
        /// take-profit and stop-loss prices are turned into offsets.
        /// </summary>
        private PFNumeric stopPriceNumeric;
        private Label label4;
        /// <summary>
        /// Read into Price on submit and used as the reference quote for every type that is neither
        /// market nor stop. Its Increment also seeds the take-profit field in offset or trailing
        /// mode.
        /// </summary>
        private PFNumeric priceNumeric;
        private Label limitPriceLabel;
        /// <summary>
        /// Holds a price level, an offset or a trailing distance, depending on Utils.sltpOffsetMode
        /// and on which radio is checked. SubmitOrder interprets it the same way.
        /// </summary>
        private PFNumeric stopLossNumeric;
        private PFNumeric takeProfitNumeric;
        /// <summary>
        /// Initialize always hides this row. The Range sent with an order comes from the cell's
        /// data, not from this field.
        /// </summary>
        private PFNumeric rangeNumeric;
        private Label label8;
        private CheckBox takeProfitCheckBox;
        private CheckBox stopLossCheckBox;
        private CheckBox hedgeCheckBox;
        /// <summary>
        /// Hosts the cell when it cannot resize. Its 170×130 size matches the cap the constructor
        /// puts on the cell.
        /// </summary>
        private Panel cellPanel;
        /// <summary>
        /// Filled by PopulateTifs from Const.allTifsNames. Its text is turned into Duration by
        /// Const.getTIFId in Tif_ChangedIndex.
        /// </summary>
        private ComboBox tiffButtonList;
        private Label label1;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel secondaryPanel;
        /// <summary>
        /// Shown only for offline orders. SubmitOrder converts its value to UTC ticks as the
        /// activation time.
        /// </summary>
        private DateTimePicker dateOrderPicker;
        /// <summary>
        /// Its SelectedItems string becomes Route whenever the selection changes.
        /// </summary>
        private com.bravoro.zendetro.gui.element.Lookup routesLookup;
        private CheckBox rangeCheckBox;
        /// <summary>
        /// The two radios share one handler and sit in the same container, so checking one unchecks
        /// the other. Tr. Stop counts only while it is both checked and enabled.
        /// </summary>
        private RadioButton tsRadioButton;
        private RadioButton slRadioButton;
        /// <summary>
        /// Six auto-sized rows: take-profit, stop-loss, SL/Tr. Stop radios, TIF, range and route.
        /// GetActualHeight measures the control from its bottom edge.
        /// </summary>
        private TableLayoutPanel additiveControlsPanel;
        /// <summary>
        /// Hosts the cell when the cell allows resizing. While it is visible, OnResize leaves the
        /// layout alone and panel1_Resize fits the cell instead.
        /// </summary>
        private Panel panel1;

        /// <summary>
        /// These codes are passed to Const.getOrderTypeStr and compared with OrderType.
        /// OperationBuy is compared with Operation, and TifIoc is passed to Const.getTIFStr.
        /// </summary>
        private const int OrderTypeLimit = 10030;
        private const int OrderTypeMarket = 10031;
        private const int OrderTypeStopLimit = 10032;
        private const int OrderTypeOco = 10033;
        private const int OrderTypeOffline = 10070;
        private const int OrderTypeStop = 10073;
        private const int OperationBuy = 10000;
        private const int TifIoc = 10008;

        /// <summary>
        /// Standard designer disposal: owned components are released only on an explicit dispose,
        /// then the base disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the layout and wires the only event handlers for the child controls. The
        /// constructor later replaces most of the fonts set here with 11 pixel fonts.
        /// </summary>
        private void InitializeComponent()
        {
            this.orderTypeButtonList = new System.Windows.Forms.ComboBox();
            this.orderTypeLabel = new System.Windows.Forms.Label();
            this.stopPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.label4 = new System.Windows.Forms.Label();
            this.priceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.limitPriceLabel = new System.Windows.Forms.Label();
            this.stopLossNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.takeProfitNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.rangeNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.label8 = new System.Windows.Forms.Label();
            this.takeProfitCheckBox = new System.Windows.Forms.CheckBox();
            this.stopLossCheckBox = new System.Windows.Forms.CheckBox();
            this.hedgeCheckBox = new System.Windows.Forms.CheckBox();
            this.cellPanel = new System.Windows.Forms.Panel();
            this.tiffButtonList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.secondaryPanel = new System.Windows.Forms.Panel();
            this.additiveControlsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.rangeCheckBox = new System.Windows.Forms.CheckBox();
            this.routesLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.tsRadioButton = new System.Windows.Forms.RadioButton();
            this.slRadioButton = new System.Windows.Forms.RadioButton();
            this.dateOrderPicker = new System.Windows.Forms.DateTimePicker();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopLossNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.takeProfitNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rangeNumeric)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.secondaryPanel.SuspendLayout();
            this.additiveControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // orderTypeButtonList
            // 
            this.orderTypeButtonList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.orderTypeButtonList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orderTypeButtonList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.orderTypeButtonList.FormattingEnabled = true;
            this.orderTypeButtonList.Location = new System.Drawing.Point(80, 0);
            this.orderTypeButtonList.Name = "orderTypeButtonList";
            this.orderTypeButtonList.Size = new System.Drawing.Size(103, 21);
            this.orderTypeButtonList.TabIndex = 42;
            this.orderTypeButtonList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);
            this.orderTypeButtonList.SelectedIndexChanged += new System.EventHandler(this.orderTypeButtonList_SelectedIndexChanged);
            // 
            // orderTypeLabel
            // 
            this.orderTypeLabel.AutoEllipsis = true;
            this.orderTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.orderTypeLabel.Location = new System.Drawing.Point(2, 3);
            this.orderTypeLabel.Name = "orderTypeLabel";
            this.orderTypeLabel.Size = new System.Drawing.Size(77, 14);
            this.orderTypeLabel.TabIndex = 41;
            this.orderTypeLabel.Text = "Type:";
            this.orderTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.stopPriceNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stopPriceNumeric.Location = new System.Drawing.Point(80, 49);
            this.stopPriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.stopPriceNumeric.Name = "stopPriceNumeric";
            this.stopPriceNumeric.Size = new System.Drawing.Size(103, 20);
            this.stopPriceNumeric.TabIndex = 46;
            this.stopPriceNumeric.ThousandsSeparator = true;
            this.stopPriceNumeric.ValueDescription = null;
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new System.Drawing.Point(2, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 17);
            this.label4.TabIndex = 45;
            this.label4.Text = "Stop price:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.priceNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.priceNumeric.Location = new System.Drawing.Point(80, 25);
            this.priceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.priceNumeric.Name = "priceNumeric";
            this.priceNumeric.Size = new System.Drawing.Size(103, 20);
            this.priceNumeric.TabIndex = 44;
            this.priceNumeric.ThousandsSeparator = true;
            this.priceNumeric.ValueDescription = null;
            // 
            // limitPriceLabel
            // 
            this.limitPriceLabel.AutoEllipsis = true;
            this.limitPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.limitPriceLabel.Location = new System.Drawing.Point(2, 26);
            this.limitPriceLabel.Name = "limitPriceLabel";
            this.limitPriceLabel.Size = new System.Drawing.Size(77, 17);
            this.limitPriceLabel.TabIndex = 43;
            this.limitPriceLabel.Text = "Limit price:";
            this.limitPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stopLossNumeric
            // 
            this.stopLossNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.stopLossNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.stopLossNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.stopLossNumeric.Enabled = false;
            this.stopLossNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stopLossNumeric.Location = new System.Drawing.Point(77, 26);
            this.stopLossNumeric.Margin = new System.Windows.Forms.Padding(2);
            this.stopLossNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.stopLossNumeric.Name = "stopLossNumeric";
            this.stopLossNumeric.Size = new System.Drawing.Size(103, 20);
            this.stopLossNumeric.TabIndex = 50;
            this.stopLossNumeric.ThousandsSeparator = true;
            this.stopLossNumeric.ValueDescription = null;
            // 
            // takeProfitNumeric
            // 
            this.takeProfitNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.takeProfitNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.takeProfitNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.takeProfitNumeric.Enabled = false;
            this.takeProfitNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.takeProfitNumeric.Location = new System.Drawing.Point(77, 2);
            this.takeProfitNumeric.Margin = new System.Windows.Forms.Padding(2);
            this.takeProfitNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.takeProfitNumeric.Name = "takeProfitNumeric";
            this.takeProfitNumeric.Size = new System.Drawing.Size(103, 20);
            this.takeProfitNumeric.TabIndex = 48;
            this.takeProfitNumeric.ThousandsSeparator = true;
            this.takeProfitNumeric.ValueDescription = null;
            // 
            // rangeNumeric
            // 
            this.rangeNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rangeNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rangeNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rangeNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rangeNumeric.Location = new System.Drawing.Point(77, 97);
            this.rangeNumeric.Margin = new System.Windows.Forms.Padding(2);
            this.rangeNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.rangeNumeric.Name = "rangeNumeric";
            this.rangeNumeric.Size = new System.Drawing.Size(103, 20);
            this.rangeNumeric.TabIndex = 52;
            this.rangeNumeric.ThousandsSeparator = true;
            this.rangeNumeric.ValueDescription = null;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoEllipsis = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label8.Location = new System.Drawing.Point(2, 119);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(73, 27);
            this.label8.TabIndex = 55;
            this.label8.Text = "Route:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // takeProfitCheckBox
            // 
            this.takeProfitCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.takeProfitCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.takeProfitCheckBox.Location = new System.Drawing.Point(3, 3);
            this.takeProfitCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.takeProfitCheckBox.Name = "takeProfitCheckBox";
            this.takeProfitCheckBox.Size = new System.Drawing.Size(72, 18);
            this.takeProfitCheckBox.TabIndex = 57;
            this.takeProfitCheckBox.Text = "TP offset:";
            this.takeProfitCheckBox.UseVisualStyleBackColor = true;
            this.takeProfitCheckBox.CheckedChanged += new System.EventHandler(this.takeProfitCheckBox_CheckedChanged);
            // 
            // stopLossCheckBox
            // 
            this.stopLossCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.stopLossCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stopLossCheckBox.Location = new System.Drawing.Point(3, 27);
            this.stopLossCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.stopLossCheckBox.Name = "stopLossCheckBox";
            this.stopLossCheckBox.Size = new System.Drawing.Size(72, 18);
            this.stopLossCheckBox.TabIndex = 58;
            this.stopLossCheckBox.Text = "SL offset:";
            this.stopLossCheckBox.UseVisualStyleBackColor = true;
            this.stopLossCheckBox.CheckedChanged += new System.EventHandler(this.stopLossCheckBox_CheckedChanged);
            // 
            // hedgeCheckBox
            // 
            this.hedgeCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.hedgeCheckBox.Location = new System.Drawing.Point(318, 159);
            this.hedgeCheckBox.Name = "hedgeCheckBox";
            this.hedgeCheckBox.Size = new System.Drawing.Size(57, 18);
            this.hedgeCheckBox.TabIndex = 59;
            this.hedgeCheckBox.Text = "Hedge";
            this.hedgeCheckBox.UseVisualStyleBackColor = true;
            this.hedgeCheckBox.Visible = false;
            // 
            // cellPanel
            // 
            this.cellPanel.Location = new System.Drawing.Point(200, 3);
            this.cellPanel.Name = "cellPanel";
            this.cellPanel.Size = new System.Drawing.Size(170, 130);
            this.cellPanel.TabIndex = 60;
            // 
            // tiffButtonList
            // 
            this.tiffButtonList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tiffButtonList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tiffButtonList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tiffButtonList.FormattingEnabled = true;
            this.tiffButtonList.Location = new System.Drawing.Point(77, 72);
            this.tiffButtonList.Margin = new System.Windows.Forms.Padding(2);
            this.tiffButtonList.Name = "tiffButtonList";
            this.tiffButtonList.Size = new System.Drawing.Size(103, 21);
            this.tiffButtonList.TabIndex = 62;
            this.tiffButtonList.SelectedIndexChanged += new System.EventHandler(this.Tif_ChangedIndex);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoEllipsis = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(0, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 25);
            this.label1.TabIndex = 61;
            this.label1.Text = "Time in Force:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 176F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel1.Controls.Add(this.cellPanel, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(162, 7);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(480, 136);
            this.tableLayoutPanel1.TabIndex = 64;
            // 
            // secondaryPanel
            // 
            this.secondaryPanel.Controls.Add(this.additiveControlsPanel);
            this.secondaryPanel.Controls.Add(this.dateOrderPicker);
            this.secondaryPanel.Controls.Add(this.stopPriceNumeric);
            this.secondaryPanel.Controls.Add(this.priceNumeric);
            this.secondaryPanel.Controls.Add(this.orderTypeButtonList);
            this.secondaryPanel.Controls.Add(this.hedgeCheckBox);
            this.secondaryPanel.Controls.Add(this.orderTypeLabel);
            this.secondaryPanel.Controls.Add(this.limitPriceLabel);
            this.secondaryPanel.Controls.Add(this.label4);
            this.secondaryPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.secondaryPanel.Location = new System.Drawing.Point(0, 4);
            this.secondaryPanel.Name = "secondaryPanel";
            this.secondaryPanel.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.secondaryPanel.Size = new System.Drawing.Size(185, 319);
            this.secondaryPanel.TabIndex = 65;
            // 
            // additiveControlsPanel
            // 
            this.additiveControlsPanel.AutoSize = true;
            this.additiveControlsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.additiveControlsPanel.ColumnCount = 2;
            this.additiveControlsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.additiveControlsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.additiveControlsPanel.Controls.Add(this.takeProfitCheckBox, 0, 0);
            this.additiveControlsPanel.Controls.Add(this.rangeCheckBox, 0, 4);
            this.additiveControlsPanel.Controls.Add(this.routesLookup, 1, 5);
            this.additiveControlsPanel.Controls.Add(this.tsRadioButton, 1, 2);
            this.additiveControlsPanel.Controls.Add(this.stopLossCheckBox, 0, 1);
            this.additiveControlsPanel.Controls.Add(this.label8, 0, 5);
            this.additiveControlsPanel.Controls.Add(this.slRadioButton, 0, 2);
            this.additiveControlsPanel.Controls.Add(this.rangeNumeric, 1, 4);
            this.additiveControlsPanel.Controls.Add(this.takeProfitNumeric, 1, 0);
            this.additiveControlsPanel.Controls.Add(this.stopLossNumeric, 1, 1);
            this.additiveControlsPanel.Controls.Add(this.label1, 0, 3);
            this.additiveControlsPanel.Controls.Add(this.tiffButtonList, 1, 3);
            this.additiveControlsPanel.Location = new System.Drawing.Point(3, 71);
            this.additiveControlsPanel.Name = "additiveControlsPanel";
            this.additiveControlsPanel.RowCount = 6;
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.additiveControlsPanel.Size = new System.Drawing.Size(182, 146);
            this.additiveControlsPanel.TabIndex = 72;
            // 
            // rangeCheckBox
            // 
            this.rangeCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rangeCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rangeCheckBox.Location = new System.Drawing.Point(3, 98);
            this.rangeCheckBox.Name = "rangeCheckBox";
            this.rangeCheckBox.Size = new System.Drawing.Size(69, 18);
            this.rangeCheckBox.TabIndex = 68;
            this.rangeCheckBox.Text = "Range:";
            this.rangeCheckBox.UseVisualStyleBackColor = true;
            this.rangeCheckBox.CheckedChanged += new System.EventHandler(this.rangeCheckBox_CheckedChanged);
            // 
            // routesLookup
            // 
            this.routesLookup.AddAll = false;
            this.routesLookup.AllowAddNew = false;
            this.routesLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.routesLookup.BackColor = System.Drawing.Color.Transparent;
            this.routesLookup.Location = new System.Drawing.Point(76, 121);
            this.routesLookup.LookupButtonVisible = false;
            this.routesLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.None;
            this.routesLookup.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.routesLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.routesLookup.Name = "routesLookup";
            this.routesLookup.Padding = new System.Windows.Forms.Padding(1);
            this.routesLookup.SelectedItems = "";
            this.routesLookup.Size = new System.Drawing.Size(105, 23);
            this.routesLookup.TabIndex = 64;
            this.routesLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.routesLookup_SelectedItemsChange);
            // 
            // tsRadioButton
            // 
            this.tsRadioButton.Enabled = false;
            this.tsRadioButton.Location = new System.Drawing.Point(77, 51);
            this.tsRadioButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 1);
            this.tsRadioButton.Name = "tsRadioButton";
            this.tsRadioButton.Size = new System.Drawing.Size(75, 16);
            this.tsRadioButton.TabIndex = 71;
            this.tsRadioButton.Text = "Tr. Stop";
            this.tsRadioButton.UseVisualStyleBackColor = true;
            this.tsRadioButton.CheckedChanged += new System.EventHandler(this.slRadioButton_CheckedChanged);
            // 
            // slRadioButton
            // 
            this.slRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.slRadioButton.Checked = true;
            this.slRadioButton.Enabled = false;
            this.slRadioButton.Location = new System.Drawing.Point(3, 51);
            this.slRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.slRadioButton.Name = "slRadioButton";
            this.slRadioButton.Size = new System.Drawing.Size(72, 16);
            this.slRadioButton.TabIndex = 70;
            this.slRadioButton.TabStop = true;
            this.slRadioButton.Text = "SL";
            this.slRadioButton.UseVisualStyleBackColor = true;
            this.slRadioButton.CheckedChanged += new System.EventHandler(this.slRadioButton_CheckedChanged);
            // 
            // dateOrderPicker
            // 
            this.dateOrderPicker.CustomFormat = "HH:mm:ss  dd/MM/yy";
            this.dateOrderPicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dateOrderPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateOrderPicker.Location = new System.Drawing.Point(5, 49);
            this.dateOrderPicker.Name = "dateOrderPicker";
            this.dateOrderPicker.Size = new System.Drawing.Size(178, 20);
            this.dateOrderPicker.TabIndex = 67;
            this.dateOrderPicker.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(185, 4);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(8, 0, 10, 10);
            this.panel1.Size = new System.Drawing.Size(464, 319);
            this.panel1.TabIndex = 66;
            this.panel1.Visible = false;
            this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
            // 
            // OrderParamsOEElement
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.secondaryPanel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OrderParamsOEElement";
            this.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.Size = new System.Drawing.Size(649, 323);
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopLossNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.takeProfitNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rangeNumeric)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.secondaryPanel.ResumeLayout(false);
            this.secondaryPanel.PerformLayout();
            this.additiveControlsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Written only by SelectedInstrument and may be null. Most readers below check it before
        /// use.
        /// </summary>
        IInstrument instrument;
        /// <summary>
        /// Written by TrySelectRoute and read by SelectedInstrument, which passes it to the cell.
        /// It is null until TrySelectRoute first runs.
        /// </summary>
        string selectedRoute;

        public IInstrument SelectedInstrument
        {
            // The cell gets the route before the symbol. After that, routes and the interface are
            // rebuilt for the new instrument. A null value still reaches the cell.
            set
            {
                this.instrument = value;
                if (this.instrument != null)
                {
                    // A null instrument leaves Symbol at its previous value, but the cell still
                    // receives null.
                    this.Symbol = instrument.Name;
                }
                this.cell.SetRoute(selectedRoute);
                this.cell.SetSymbol(instrument);

                // Returns at once if no account is set yet, in which case routes and order types
                // stay as they were.
                this.PopulateRoutes();
                UpdateInterface(true, null);
            }
        }

        /// <summary>
        /// A plain bool, not a counter. Each method that sets it clears it at its own end, whatever
        /// state an outer caller expected.
        /// </summary>
        bool suspendSelectCell;

        /// <summary>
        /// While this runs, suspendSelectCell stops routesLookup_SelectedItemsChange from raising
        /// RouteChanged for a selection made in code. It must be cleared on every exit, including
        /// the early return for null.
        /// </summary>
        public void TrySelectRoute(String route)
        {
            suspendSelectCell = true;
            // A null route clears the selection to an empty string and does not touch the combo.
            if (route == null)
            {
                selectedRoute = "";
                cell.SetRoute("");
                suspendSelectCell = false;
                return;
            }

            // A route that is not in the combo still becomes selectedRoute and is still passed to
            // the cell. Only the combo selection is skipped.
            if (routesLookup.Combo.Items.Contains(route))
            {
                // If assigning the combo raises the lookup's SelectedItemsChange, the flag set
                // above keeps RouteChanged from firing for it.
                routesLookup.Combo.SelectedItem = route;
            }
            selectedRoute = route;
            cell.SetRoute(selectedRoute);
            suspendSelectCell = false;
        }
        /// <summary>
        /// Stored as an object for route lookups, while the inherited Account receives only its
        /// string form.
        /// </summary>
        Account account;

        /// <summary>
        /// Setting the account repopulates neither routes nor order types. Those are rebuilt when
        /// the instrument is set afterwards.
        /// </summary>
        public Account SelectedAccount
        {
            set
            {
                this.account = value;
                if (this.account != null)
                    this.Account = this.account.ToString();
                else
                    this.Account = null;
            }
        }

        /// <summary>
        /// Compared with the raw combo text in two places. When drawn, it goes through
        /// Resources.getResource like the other items.
        /// </summary>
        private string cOrderOption = "OCO";

        /// <summary>
        /// The embedded cell created in the constructor. It receives route, symbol, amount, lots,
        /// lock state and comments from this control.
        /// </summary>
        private IExternalCell cell;
        private StringFormat drawFormat;
        /// <summary>
        /// Taken from the cell's submit data and passed only to base.SubmitOrder.
        /// </summary>
        private object oneClickTradingDialog;

        public int DefaultHeigth = 200;

        /// <summary>
        /// Used as the maximum height of a resizable cell. The width cap is a literal 1000.
        /// </summary>
        private int MAX_CELL_SIZE = 1000;

        /// <summary>
        /// drawFormat is built before InitializeComponent wires DrawItem, so owner drawing never
        /// sees it null. The cell is created after the panels it is placed into exist.
        /// </summary>
        public OrderParamsOEElement(MultiDataCache multiDataCache, SessionSettings sessionSettings) : base(multiDataCache, sessionSettings)
        {
            // Centres text vertically, aligns it left and keeps it on one line, cutting off by
            // characters. ComboBox_DrawItem uses this for every order type item.
            drawFormat = new StringFormat();
            drawFormat.LineAlignment = StringAlignment.Center;
            drawFormat.Alignment = StringAlignment.Near;
            drawFormat.Trimming = StringTrimming.Character;
            drawFormat.FormatFlags = StringFormatFlags.NoWrap;
            InitializeComponent();

            // The quote cell is created here and capped at 170×130 so it fits cellPanel. A cell
            // that allows resizing goes into panel1 instead and is resized there by panel1_Resize.
            InformerCellBase c = InformerCellBase.GetCellInstance(new Infor(null, BaseApplication.App, null, sessionSettings));
            c.ExternalUse();

            if (c.Width > 170)
            {
                c.Width = 170;
            }
            if (c.Height > 130)
            {
                c.Height = 130;
            }

            c.Location = new System.Drawing.Point(0, 0);
            this.cellPanel.Padding = new System.Windows.Forms.Padding(0);
            // These two subscriptions are the only way the cell feeds back into this control:
            // order submits and amount changes.
            c.SubmitOrder += new CellSubmitOrderHandler(cell_SubmitOrder);
            c.AmountChanged2 += new AmountChangedHandler(cell_ChangeAmount);

            if (c.AllowResizing)
            {
                panel1.Visible = true;
                c.MinimumSize = new System.Drawing.Size(10, 10);
                c.MaximumSize = new System.Drawing.Size(1000, MAX_CELL_SIZE);
                panel1.Controls.Add(c);
            }
            else
            {
                this.cellPanel.Controls.Add(c);
            }

            this.cell = c;

            // Any exception from clearing the cell's selected state is deliberately swallowed.
            try
            {
                c.Selected = false;
            }
            catch
            {
            }

            c.Invalidate();

            // Localize sets the texts first, then Initialize sets visibility from permissions and
            // can check a radio, whose handler may change the stop-loss text again.
            Localize();
            Initialize();

            // Each of these creates a new 11 pixel font, replacing the point-sized fonts from
            // InitializeComponent.
            tiffButtonList.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            limitPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            orderTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            stopLossCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            takeProfitCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            tiffButtonList.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            stopLossNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            takeProfitNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            stopPriceNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            priceNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            orderTypeButtonList.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            slRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            tsRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));

            rangeCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
            rangeNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
        }

        /// <summary>
        /// Public, so it can be called again to reapply permissions. Visibility and the radio
        /// choice are derived from two permission checks each time.
        /// </summary>
        public void Initialize()
        {
            // The trailing-stop permission decides whether the SL/Tr. Stop radios can appear.
            // Without the SL/TP permission, only a trailing stop-loss field remains, with Tr. Stop
            // checked.
            bool placingStopLossEnabled = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_SLTP", null);
            // Despite its name, TSTemporaryDisabled is true when the trailing stop function is
            // allowed, and the branches below treat it that way.
            bool TSTemporaryDisabled    = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_TRAILING_STOP", null);
            bool rangeEnable = false;

            // rangeEnable is always false here, so the range row is always hidden and its row is
            // set to auto size.
            if (!rangeEnable)
            {
                this.rangeCheckBox.Visible = false;
                this.rangeNumeric.Visible = false;
                this.additiveControlsPanel.RowStyles[4].SizeType = SizeType.AutoSize;
            }
            else
            {
                this.rangeCheckBox.Visible = true;
                this.rangeNumeric.Visible = true;
            }

            // Outcomes: trailing and SL/TP both allowed show every field and the radios. Trailing
            // only leaves the stop-loss field with Tr. Stop checked. SL/TP only shows both fields
            // with SL checked. Neither allowed hides all four.
            if (TSTemporaryDisabled)
            {
                if (placingStopLossEnabled)
                {
                    this.takeProfitNumeric.Visible = true;
                    this.takeProfitCheckBox.Visible = true;
                    this.stopLossCheckBox.Visible = true;
                    this.stopLossNumeric.Visible = true;

                    this.slRadioButton.Visible = this.tsRadioButton.Visible = true;
                }
                else
                {
                    this.takeProfitNumeric.Visible = false;
                    this.takeProfitCheckBox.Visible = false;
                    this.stopLossCheckBox.Visible = true;
                    this.stopLossNumeric.Visible = true;
                    this.slRadioButton.Visible = this.tsRadioButton.Visible = false;

                    // Checking Tr. Stop raises CheckedChanged on both radios, so the shared
                    // handler seeds the field with a trailing distance and relabels the checkbox,
                    // even though the radios are hidden.
                    this.tsRadioButton.Checked = true;
                }
            }
            else
            {
                if (placingStopLossEnabled)
                {
                    this.takeProfitNumeric.Visible = true;
                    this.takeProfitCheckBox.Visible = true;
                    this.stopLossCheckBox.Visible = true;
                    this.stopLossNumeric.Visible = true;
                    this.slRadioButton.Visible = this.tsRadioButton.Visible = false;

                    // SL is already checked by the designer, so this only changes something when
                    // Initialize runs again after Tr. Stop was chosen.
                    this.slRadioButton.Checked = true;
                }
                else {
                    this.takeProfitNumeric.Visible = false;
                    this.takeProfitCheckBox.Visible = false;
                    this.stopLossCheckBox.Visible = false;
                    this.stopLossNumeric.Visible = false;
                    this.slRadioButton.Visible = this.tsRadioButton.Visible = false;
                }
            }

            int maxCellWidth = 0;

            string marketRange = multiDataCache.getRuleStringValue("VALUE_MARKET_RANGE", null);
            if (!String.IsNullOrEmpty(marketRange))
            {
                // TryParse leaves maxCellWidth at 0 when the rule string is not a valid integer.
                Int32.TryParse(marketRange, out maxCellWidth);
            }

            UpdateControlsByRoute();
        }

        /// <summary>
        /// The stop-loss text chosen here can be replaced by the trailing stop label in
        /// slRadioButton_CheckedChanged. UpdateLots therefore calls that handler after Localize.
        /// </summary>
        public void Localize()
        {
            this.orderTypeLabel.Text = Resources.getResource("orderentry.orderparams.type");
            this.label4.Text = Resources.getResource("orderentry.orderparams.stopprice");
            this.limitPriceLabel.Text = Resources.getResource("orderentry.orderparams.limitprice");
            this.label1.Text = Resources.getResource("orderentry.orderparams.tif");
            this.label8.Text = Resources.getResource("orderentry.orderparams.route");

            if (Utils.sltpOffsetMode)
            {
                this.takeProfitCheckBox.Text = Resources.getResource("orderentry.orderparams.tpoffset");
                this.stopLossCheckBox.Text = Resources.getResource("orderentry.orderparams.sloffset");
            }
            else
            {
                this.takeProfitCheckBox.Text = Resources.getResource("order.sltp.tp_price_short");
                this.stopLossCheckBox.Text = Resources.getResource("order.sltp.sl_price_short");
            }
        }

        /// <summary>
        /// Raised by the cell. Amount is stored first, then the value goes to every AmountChanged
        /// subscriber.
        /// </summary>
        private void cell_ChangeAmount(double newAmount)
        {
            this.Amount = newAmount;

            if (this.OnAmountChange != null) {
                this.OnAmountChange(newAmount);
            }
        }

        /// <summary>
        /// Called by the embedded cell. It copies whichever of amount, operation and range the cell
        /// supplied, then submits. A missing range becomes -2.
        /// </summary>
        private void cell_SubmitOrder(InformerCellBase sender, Hashtable data)
        {
            // The casts expect a boxed double for the amount and boxed ints for the operation and
            // range. Any other boxed type throws InvalidCastException.
            if (data.ContainsKey(VALUE_AMOUNT))
            {
                this.Amount = (double)data[VALUE_AMOUNT];
            }
            if (data.ContainsKey(VALUE_OPERATION))
            {
                this.Operation = (int)data[VALUE_OPERATION];
            }

            if (data.ContainsKey(VALUE_RANGE))
            {
                this.Range = (int)data[VALUE_RANGE];
            }
            else
            {
                this.Range = -2;
            }

            // This value is passed to base.SubmitOrder when no OnPlaceOrder listener is attached.
            oneClickTradingDialog = data[ONE_CLICK_TRADING];

            // Runs the override below, which reads all the other fields from the controls.
            SubmitOrder();
        }

        void UpdateControlsByRoute()
        {
        }

        /// <summary>
        /// The height needed to show the parameter panel, plus a 10 pixel margin.
        /// </summary>
        public int GetActualHeight()
        {
            // Bottom is in secondaryPanel coordinates. With the designer values, 71 + 146 = 217,
            // so the result is 227, though auto sizing can change the panel's height.
            return this.additiveControlsPanel.Bottom + 10;
        }

        /// <summary>
        /// Does nothing until both an account and an instrument are set. The account's route
        /// collection takes priority over the instrument's.
        /// </summary>
        public void PopulateRoutes()
        {
            if (this.account == null || this.instrument == null)
                return;

            ArrayList routesCollection = null;

            if (account != null)
            {
                routesCollection = account.DataCache.RoutesCollection;
            }
            else if (instrument != null)
            {
                routesCollection = instrument.DataCache.RoutesCollection;
            }
            else
            {
                routesCollection = new ArrayList();
            }

            List<string> itemsList = new List<string>();

            // Refilling the lookup fires selection changes, and this flag keeps them from being
            // reported as user route changes.
            suspendSelectCell = true;

            // Each element is cast to Route by foreach, so an element of another type throws
            // InvalidCastException.
            foreach (Route r in routesCollection)
            {
                itemsList.Add(r.Name);
            }

            // The route names are copied into an array in collection order, and the lookup is then
            // refilled from that array.
            String[] items = new String[itemsList.Count];

            for (int i = 0; i < itemsList.Count; i++)
            {
                items[i] = itemsList[i];
            }

            this.routesLookup.AddItemsWithClear(items, true, com.bravoro.zendetro.util.Utils.defPlacementRoute);
            // The route selector and its label are shown only when there is a real choice, meaning
            // more than one route.
            if (items.Length > 1)
            {
                this.routesLookup.Visible = true;
                this.label8.Visible = true;
            }
            else
            {
                routesLookup.Visible = false;
                this.label8.Visible = false;
            }
            UpdateControlsByRoute();

            // Cleared only after the refill and UpdateControlsByRoute, so any route change fired
            // during the refill stays unreported.
            this.suspendSelectCell = false;
        }

        /// <summary>
        /// Rebuilds the order type list for the current route and tries to keep the previous
        /// selection. The list is cleared before the account and instrument check, so it stays
        /// empty until both are set.
        /// </summary>
        public void PopulateOrderTypes()
        {
            // Read once per rebuild. It gates the OCO option in both the fallback list and the
            // route-driven list.
            bool bindedOrdersEnabled = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BINDEDORDERS", null);

            String orderType = null;
            // The previous selection is remembered as a string before the clear, so it can be
            // restored if the new list still contains it.
            if (this.orderTypeButtonList.SelectedItem != null)
            {
                orderType = this.orderTypeButtonList.SelectedItem.ToString();
            }

            this.orderTypeButtonList.Items.Clear();

            if (this.account == null || this.instrument == null)
                return;

            Route currentRoute = null;
            if (account != null)
            {
                // The inherited Route string is looked up by name. A null result selects the fixed
                // fallback list below.
                currentRoute = account.DataCache.getRouteByName(Route);
            }
            else if (instrument != null)
            {
                currentRoute = instrument.DataCache.getRouteByName(Route);
            }

            // Take-profit and stop-loss are unavailable for a MultiInstrument. The handlers are
            // called directly so the numeric fields and radios follow the new enabled state.
            takeProfitCheckBox.Enabled = stopLossCheckBox.Enabled = !(this.instrument is MultiInstrument);
            // Passing null sender and event args works because both handlers read only the
            // checkboxes.
            stopLossCheckBox_CheckedChanged(null, null);
            takeProfitCheckBox_CheckedChanged(null, null);

            // A MultiInstrument offers market orders only. With no matching route, a fixed set is
            // shown. Otherwise the route decides which types are allowed.
            if (this.instrument is MultiInstrument)
            {
                this.orderTypeButtonList.Items.AddRange(new object[] {Const.getOrderTypeStr(OrderTypeMarket)});
            }
            else if (currentRoute == null)
            {
                // Fallback when no route matches: market, limit and stop, plus OCO when bound
                // orders are allowed.
                this.orderTypeButtonList.Items.AddRange(new object[] { 
                        Const.getOrderTypeStr(OrderTypeMarket),
                        Const.getOrderTypeStr(OrderTypeLimit),
                        Const.getOrderTypeStr(OrderTypeStop)
                });

               if (bindedOrdersEnabled)
               {
                   this.orderTypeButtonList.Items.AddRange(new object[] {
                     this.cOrderOption
                 });
               }
            }
            else
            {
                List<string> items = new List<string>();
                // Counts the limit permission and the stop or stop-limit permission. For example,
                // a route allowing only market and stop-limit lists Market and Stop, twoCount is
                // 1, and OCO is not offered.
                int twoCount = 0;

                if (currentRoute.IsAllowableOrderType(OrderTypeMarket))
                {
                    items.Add(Const.getOrderTypeStr(OrderTypeMarket));
                }
                if (currentRoute.IsAllowableOrderType(OrderTypeLimit))
                {
                    twoCount++;
                    items.Add(Const.getOrderTypeStr(OrderTypeLimit));
                }
                // Either a stop or a stop-limit permission makes the route offer the plain stop
                // entry.
                if (currentRoute.IsAllowableOrderType(OrderTypeStop) || currentRoute.IsAllowableOrderType(OrderTypeStopLimit))
                {
                    twoCount++;
                    items.Add(Const.getOrderTypeStr(OrderTypeStop));
                }
                // OCO is offered only when the route allows both limit and stop orders and bound
                // orders are permitted.
                if (twoCount == 2)
                {
                    if (bindedOrdersEnabled)
                    {
                        items.Add(this.cOrderOption);
                    }
                }

                this.orderTypeButtonList.Items.AddRange(items.ToArray());
            }

            // Offline orders need both the users-admin and manual permissions, and are never
            // offered for a MultiInstrument.
            if (!(this.instrument is MultiInstrument) && multiDataCache.isAllowed("FUNCTION_USERSADMIN", null) && multiDataCache.isAllowed("FUNCTION_MANUAL", null))
            {
                // Appended after every other type, so it is never the default first item unless
                // nothing else is offered.
                this.orderTypeButtonList.Items.Add(Const.getOrderTypeStr(OrderTypeOffline));
            }

            if (orderType != null && orderTypeButtonList.Items.Contains(orderType))
            {
                // After the clear there is no selection, so assigning the remembered item is a
                // selection change, and the handler reruns as in the else branch.
                this.orderTypeButtonList.SelectedItem = orderType;
            }
            else
            {
                // If the previous type is no longer offered, the first item is selected. That
                // selection fires SelectedIndexChanged, which rebuilds the TIF list.
                if (orderTypeButtonList.Items.Count > 0)
                {
                    // An empty list selects nothing, so OrderType keeps its previous value and the
                    // TIF list is not rebuilt.
                    this.orderTypeButtonList.SelectedIndex = 0;
                }
            }

        }

        /// <summary>
        /// Lists only the TIFs allowed for the current state. Market orders prefer the TIF built
        /// from TifIoc and fall back to the first entry. When nothing is allowed, there is no
        /// selection.
        /// </summary>
        public void PopulateTifs()
        {
            this.tiffButtonList.Items.Clear();
            // Const.allTifs and Const.allTifsNames are read as parallel arrays, so the names array
            // needs at least as many entries as the codes.
            for (int i = 0; i < Const.allTifs.Length; ++i)
            {
                int t = Const.allTifs[i];

                if (this.isAllowableTif(t))
                {
                    this.tiffButtonList.Items.Add(Const.allTifsNames[i]);
                }
            }

            if (this.OrderType == OrderTypeMarket)
            {
                // The TifIoc string is matched against entries from allTifsNames, so it is
                // preselected only if Const.getTIFStr returns exactly that name.
                string fok = Const.getTIFStr(TifIoc);
                if (tiffButtonList.Items.Contains(fok)) {
                    this.tiffButtonList.SelectedItem = fok;
                    return;
                }

                if (tiffButtonList.Items.Count > 0)
                {
                    // Selecting an entry fires Tif_ChangedIndex, which sets Duration. When the
                    // list is empty, Duration keeps its old value.
                    this.tiffButtonList.SelectedIndex = 0;
                }
            }
            else
            {
                if (tiffButtonList.Items.Count > 0)
                {
                    this.tiffButtonList.SelectedIndex = 0;
                }
            }
             
        }

        private void takeProfitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Both Checked and Enabled are required, so a checked box disabled for a
            // MultiInstrument still disables the field.
            this.takeProfitNumeric.Enabled = this.takeProfitCheckBox.Checked && this.takeProfitCheckBox.Enabled;
        }

        private void stopLossCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.stopLossNumeric.Enabled = this.stopLossCheckBox.Checked && this.stopLossCheckBox.Enabled;
            // The radios follow the same rule, so Tr. Stop becomes disabled whenever stop-loss is
            // off, and SubmitOrder then sends TraillingStop as false.
            slRadioButton.Enabled = tsRadioButton.Enabled = this.stopLossCheckBox.Checked && this.stopLossCheckBox.Enabled;
        }

        private void tiffButtonList_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void routesLookup_SelectedItemsChange(string items)
        {
            // Reads the lookup's SelectedItems instead of the parameter. Order types are rebuilt
            // even when the change was made in code; only RouteChanged is suppressed.
            this.Route = routesLookup.SelectedItems;
            PopulateOrderTypes();

            if (route_select != null && !suspendSelectCell)
            {
                route_select(Route);
            }
        }

        /// <summary>
        /// Setting OrderType must come before PopulateTifs, which reads it to choose the default
        /// TIF.
        /// </summary>
        private void orderTypeButtonList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The OCO option is not a name that Const maps, so it is matched by its literal text.
            if (orderTypeButtonList.Text == cOrderOption)
            {
                this.OrderType = OrderTypeOco;
            }
            else
            {
                this.OrderType = Const.getOrderTypeByName(orderTypeButtonList.Text);
            }

            PopulateTifs();
            UpdateInterface(false, null);
        }

        void Tif_ChangedIndex(object sender, EventArgs e)
        {
            // Runs for selections made in code as well, such as in PopulateTifs and SetParams, so
            // Duration always follows the combo.
            Duration = Const.getTIFId(this.tiffButtonList.Text);
        }

        private void rangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // ApplyControlsParamsTable sets the same field from the checkbox and the range
            // permission together.
            rangeNumeric.Enabled = rangeCheckBox.Checked;
        }

        /// <summary>
        /// Owner draw for the order type combo. Each item string is passed through
        /// Resources.getResource before it is drawn, and index -1 draws the combo's selected text.
        /// </summary>
        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
         {
              // Background and focus rectangle are drawn before the text so the text stays on top.
              e.DrawBackground();
              e.DrawFocusRectangle();
             string text = null;
             if (e.Index == -1)
             {
                 text = orderTypeButtonList.SelectedText;
             }
             else if (orderTypeButtonList.Items[e.Index] != null)
            {
                 text = orderTypeButtonList.Items[e.Index].ToString();
             }
 
             if (text != null)
             {
                // Every item string is treated as a resource key, covering both the Const order
                // type names and cOrderOption.
                text = Resources.getResource(text);
                e.Graphics.DrawString(text, this.orderTypeButtonList.Font, Brushes.Black, e.Bounds, drawFormat);
             }
         }

        /// <summary>
        /// Both radios share this handler. SL seeds the field with an offset equal to MinDelta, or
        /// with the last Bid as a price level, or with 0. Tr. Stop seeds it with MinDelta times
        /// TrailOffset, for example 0.01 × 15 = 0.15.
        /// </summary>
        private void slRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (slRadioButton.Checked)
            {
                // Same label choice as Localize, so the checkbox reads as an offset or a price to
                // match the mode.
                if (Utils.sltpOffsetMode)
                {
                    stopLossCheckBox.Text = Resources.getResource("orderentry.orderparams.sloffset");
                }
                else
                {
                    stopLossCheckBox.Text = Resources.getResource("order.sltp.sl_price_short");
                }
                if (instrument != null)
                {
                    if (Utils.sltpOffsetMode)
                    {
                        // In offset mode the seed is one price step, for example MinDelta 0.01.
                        Utils.SetNumericValue(stopLossNumeric, (decimal)instrument.MinDelta);
                    }
                    else
                    {
                        if (instrument.LastQuote != null)
                        {
                            // In price mode the seed is the last Bid for both buys and sells.
                            Utils.SetNumericValue(stopLossNumeric, (decimal)instrument.LastQuote.Bid);
                        }
                        else
                        {
                            Utils.SetNumericValue(stopLossNumeric, 0m);
                        }
                    }
                }
                else
                {
                    Utils.SetNumericValue(stopLossNumeric, 0m);
                }
            }
            else
            {
                decimal v = 0;
                if (instrument != null)
                {
                    v = (decimal)instrument.MinDelta;
                    if (instrument.getInstrumentTypeSttings() != null)
                    {
                        // Without instrument type settings, the trailing distance is MinDelta
                        // alone.
                        v *= (decimal)instrument.getInstrumentTypeSttings().TrailOffset;
                    }
                }

                // With no instrument, the trailing value is left as it was and only the label
                // changes.
                if (instrument != null)
                {
                    Utils.SetNumericValue(stopLossNumeric, v);
                }

                stopLossCheckBox.Text = Resources.getResource("orderentry.orderparams.trstop");
            }
        }

        /// <summary>
        /// Does nothing while the resizable cell host panel1 is shown. Below 360 pixels wide, the
        /// left parameter panel is hidden and the cell table takes the whole width. The visibility
        /// checks make the layout change only when crossing that threshold.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // The base handler runs first, so Width is already the new width when it is compared
            // below.
            base.OnResize(e);

            if (panel1.Visible)
            {
                return;
            }

            if (Width < 360)
            {
                if (secondaryPanel.Visible)
                {
                    secondaryPanel.Visible = false;

                    // Columns 0 and 2 are percent columns, so 50/50 splits the leftover space
                    // evenly around the 176 pixel cell column. At Width 300 each side gets (300 −
                    // 176) / 2 = 62.
                    tableLayoutPanel1.Width = Width;
                    tableLayoutPanel1.Left = 0;

                    tableLayoutPanel1.ColumnStyles[0].Width = 50;
                    tableLayoutPanel1.ColumnStyles[1].Width = 176;
                    tableLayoutPanel1.ColumnStyles[2].Width = 50;
                }
            }
            else
            {
                if (!secondaryPanel.Visible)
                {
                    secondaryPanel.Visible = true;

                    // At Width 649 the table is 459 wide, and 459 − 176 = 283 is split 65/35,
                    // roughly 184 and 99.
                    tableLayoutPanel1.Width = Width - 190;
                    tableLayoutPanel1.Left = 176;

                    tableLayoutPanel1.ColumnStyles[0].Width = 65;
                    tableLayoutPanel1.ColumnStyles[1].Width = 176;
                    tableLayoutPanel1.ColumnStyles[2].Width = 35;
                }
            }
        }

        /// <summary>
        /// Indexes the dictionary without checks, so the price, stop price, TIF and range entries
        /// must all be present. Stop-loss and take-profit copy the precision and steps of the price
        /// control.
        /// </summary>
        public override void ApplyControlsParamsTable(Dictionary<string, ControlParams> controlsParams, bool setDefaultValue)
        {
            priceNumeric.Enabled = controlsParams[CONTROL_PRICE_NUMERIC].Allowed;
            stopPriceNumeric.Enabled = controlsParams[CONTROL_STOPPRICE_NUMERIC].Allowed;
            tiffButtonList.Enabled = controlsParams[CONTROL_TIFF_COMBO].Allowed;

            this.rangeCheckBox.Enabled = controlsParams[CONTROL_RANGE_COMBO].Allowed;
            // The range field needs both the checkbox and the range permission to be enabled.
            this.rangeNumeric.Enabled = rangeCheckBox.Checked && controlsParams[CONTROL_RANGE_COMBO].Allowed;

            priceNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;
            stopPriceNumeric.DecimalPlaces = controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces;
            // Stop-loss and take-profit take the price control's precision and steps, not the stop
            // price's.
            this.stopLossNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;
            this.takeProfitNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;

            priceNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;
            stopPriceNumeric.Increment = controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc;
            this.stopLossNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;
            this.takeProfitNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;

            priceNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;
            stopPriceNumeric.CtrlInc = controlsParams[CONTROL_STOPPRICE_NUMERIC].CtrlInc;
            this.stopLossNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;
            this.takeProfitNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;

            priceNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;
            stopPriceNumeric.AltInc = controlsParams[CONTROL_STOPPRICE_NUMERIC].AltInc;
            this.stopLossNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;
            this.takeProfitNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;

            if (setDefaultValue)
            {
                Utils.SetNumericValue(priceNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
                Utils.SetNumericValue(stopPriceNumeric, (float)controlsParams[CONTROL_STOPPRICE_NUMERIC].Value);
            }

            // Offline orders relabel the limit price as a plain price and show the activation date
            // picker.
            if (OrderType == OrderTypeOffline)
            {
                // The relabel and date picker depend on the inherited OrderType at the time of the
                // call, so this must run after the order type is set.
                limitPriceLabel.Text = Resources.getResource("orderentry.orderparams.price");
                this.dateOrderPicker.Visible = true;
            }
            else
            {
                limitPriceLabel.Text = Resources.getResource("orderentry.orderparams.limitprice");
                this.dateOrderPicker.Visible = false;
            }

            // In offset mode, or with a trailing stop, the fields hold distances: stop-loss gets
            // MinDelta times TrailOffset and take-profit one price step. Otherwise both hold the
            // default price.
            if (Utils.sltpOffsetMode || tsRadioButton.Checked)
            {
                if (instrument != null)
                {
                    decimal val = 0;
                    // For example, MinDelta 0.25 with TrailOffset 4 gives a stop-loss distance of
                    // 1.00.
                    val = (decimal)instrument.MinDelta;
                    if (instrument.getInstrumentTypeSttings() != null)
                    {
                        val *= (decimal)instrument.getInstrumentTypeSttings().TrailOffset;
                    }
                    Utils.SetNumericValue(stopLossNumeric, val);
                }
                else
                {
                    // priceNumeric.Increment was set from the table above, so this falls back to
                    // one current price step.
                    Utils.SetNumericValue(stopLossNumeric, priceNumeric.Increment);
                }

                Utils.SetNumericValue(takeProfitNumeric, priceNumeric.Increment);
            }
            else
            {
                // In price mode both fields start at the default price, and SubmitOrder later
                // measures them against the reference quote.
                Utils.SetNumericValue(stopLossNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
                Utils.SetNumericValue(takeProfitNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
            }
        }

        public override void SubmitOrder()
        {
            // The amount is captured before any other field is set and is written back into the
            // data handed to the listener.
            double amount = this.Amount;

            // Price and StopPrice are taken from the fields for every order type. Price is
            // overwritten later for market orders.
            this.Price = (double)priceNumeric.Value;
            this.StopPrice = (double)stopPriceNumeric.Value;

            InstrumentTypeSettings type = instrument != null ? instrument.getInstrumentTypeSttings() : null;
            if (type != null)
            {
                // Without instrument type settings, PriceVsSpeed keeps whatever value it had
                // before.
                this.PriceVsSpeed = type.PriceVsSpeed;
            }

            // The order type is read again from the combo text, so the OCO label, which is not a
            // name Const knows, maps to OrderTypeOco.
            if (this.orderTypeButtonList.Text == cOrderOption)
            {
                this.OrderType = OrderTypeOco;
            }
            else
            {
                this.OrderType = Const.getOrderTypeByName(orderTypeButtonList.Text);
            }

            if (this.OrderType == OrderTypeOffline)
            {
                // An offline order carries its activation time as UTC ticks from the date picker.
                // Every other type sends 0.
                this.TimeActivate = this.dateOrderPicker.Value.ToUniversalTime().Ticks;
            }
            else
            {
                this.TimeActivate = 0;
            }

            // new decimal() is 0, so a type that skips every branch would measure offsets from
            // zero.
            decimal Quote = new decimal();

            // Quote is the reference price the take-profit and stop-loss levels are measured
            // against. A market order uses Ask for a buy and Bid for a sell, or 0 when there is no
            // last quote. A stop order uses the stop price, and every other type uses the limit
            // price.
            if (this.OrderType == OrderTypeMarket)
            {
                if ((instrument != null) && (instrument.LastQuote != null))
                {
                    if (this.Operation == OperationBuy)
                    {
                        // A buy measures from Ask and a sell from Bid, for example Ask 100.5 and
                        // Bid 100.3.
                        Quote = (decimal)instrument.LastQuote.Ask;
                    }
                    else
                    {
                        Quote = (decimal)instrument.LastQuote.Bid;
                    }
                }
                else
                {
                    Quote = new decimal(0);
                }
            }
            else if (this.OrderType == OrderTypeStop)
            {
                Quote = stopPriceNumeric.Value;
            }
            else
            {
                Quote = priceNumeric.Value;
            }

            if (Utils.sltpOffsetMode)
            {
                if (takeProfitCheckBox.Checked)
                {
                    // In offset mode the entered values are sent unchanged, and an unchecked box
                    // sends 0.
                    this.TpOffset = (double)takeProfitNumeric.Value;
                }
                else
                {
                    this.TpOffset = 0;
                }

                if (stopLossCheckBox.Checked)
                {
                    this.SlOffset = (double)stopLossNumeric.Value;
                }
                else
                {
                    this.SlOffset = 0;
                }
            }
            else
            {
                // In price mode the entered levels are turned into distances from Quote. For a
                // buy, TP 110 against Quote 100 gives an offset of 10. For a sell, TP 90 against
                // the same quote gives 10.
                if (takeProfitCheckBox.Checked)
                {
                    if (Operation == OperationBuy)
                    {
                        TpOffset = (double)(takeProfitNumeric.Value - Quote);
                    }
                    else
                    {
                        TpOffset = (double)(Quote - takeProfitNumeric.Value);
                    }
                }
                else
                {
                    TpOffset = 0;
                }

                if (stopLossCheckBox.Checked)
                {
                    // A trailing stop keeps its value as a distance even in price mode. That value
                    // was seeded from MinDelta times TrailOffset when the Tr. Stop radio was
                    // chosen.
                    if (this.tsRadioButton.Checked)
                    {
                        SlOffset = (double)stopLossNumeric.Value;
                    }
                    else if (Operation == OperationBuy)
                    {
                        // For a buy, the stop-loss offset is Quote minus the level. A level of 95
                        // against Quote 100 gives 5.
                        SlOffset = (double)(Quote - stopLossNumeric.Value);
                    }
                    else
                    {
                        // For a sell, a stop-loss level of 105 against Quote 100 gives an offset
                        // of 5.
                        SlOffset = (double)(stopLossNumeric.Value - Quote);
                    }
                }
                else
                {
                    SlOffset = 0;
                }
            }
            
            
            // When both offsets come out negative, they are swapped and made positive. In price
            // mode this happens when take-profit and stop-loss sit on the opposite sides from what
            // the operation expects. For example, a sell with Quote 100, TP 105 and SL 95 gives
            // TpOffset -5 and SlOffset -5, and both become 5 with their roles exchanged. A single
            // negative offset is passed on unchanged.
            if ((SlOffset < 0) && (TpOffset < 0)) {
               double _pp = SlOffset;
               SlOffset = Math.Abs(TpOffset);
               TpOffset = Math.Abs(_pp);
            }
             

            // For market orders Price is set only after the offsets are computed, so Quote above
            // still comes from the live quote and not from this price.
            if (OrderType == OrderTypeMarket)
            {
                Price = GetPrice(Symbol, Operation);
            }

            // The trailing flag needs the radio to be both checked and enabled. The radio is
            // enabled only while the stop-loss checkbox is checked and enabled.
            if (tsRadioButton.Checked && tsRadioButton.Enabled)
            {
                TraillingStop = true;
            }
            else
            {
                TraillingStop = false;
            }

            // A null result from PrepareData aborts the submit silently, and nothing reaches the
            // listener or the base class.
            Hashtable data = PrepareData(null, sessionSettings);
            if (data == null)
            {
                return;
            }

            // When a listener is attached, the order goes to it instead of to base.SubmitOrder.
            // The account is flattened to a string, and the amount is the one captured at the
            // start of this method.
            if (this.OnPlaceOrder != null)
            {
                if (data != null && data.ContainsKey(VALUE_ACCOUNT))
                {
                    // Only the listener path flattens the account. The base path receives the data
                    // as PrepareData built it.
                    data[VALUE_ACCOUNT] = data[VALUE_ACCOUNT].ToString();
                }
                data[VALUE_AMOUNT] = amount;
                // ConfirmMessage is added only for listeners.
                data[VALUE_CONFIRMMESSAGE] = this.ConfirmMessage;

                // The listener is called with a null sender.
                this.OnPlaceOrder(null, data);
            }
            else
            {
                base.SubmitOrder(oneClickTradingDialog);
            }
        }

        /// <summary>
        /// Any subscriber diverts every submit away from base.SubmitOrder.
        /// </summary>
        public event OnPlaceOrderDelegate OnPlaceOrder;

        /// <summary>
        /// The constructor always assigns an InformerCellBase, so the cast holds. The final handler
        /// call restores the stop-loss label after Localize and also reseeds the stop-loss value,
        /// replacing what was entered.
        /// </summary>
        public override void UpdateLots(bool showLots)
        {
            cell.UpdateLots(showLots);
            ((InformerCellBase)cell).ApplyProperties();
            UpdateInterface(false, null);
            Localize();
            slRadioButton_CheckedChanged(null, null);
        }

        /// <summary>
        /// Both prices get the same value. The type switches to Limit only when it is offered, and
        /// that switch fires the order type handler, which rebuilds the TIFs.
        /// </summary>
        public override void SetLimitPrice(float limitPrice)
        {
            Utils.SetNumericValue(priceNumeric, limitPrice);
            Utils.SetNumericValue(stopPriceNumeric, limitPrice);

            if (orderTypeButtonList.Items.Contains(Const.getOrderTypeStr(OrderTypeLimit)))
            {
                orderTypeButtonList.SelectedItem = Const.getOrderTypeStr(OrderTypeLimit);
            }
        }

        /// <summary>
        /// Only the cell is locked. The parameter controls in this panel keep their state.
        /// </summary>
        public override void BlockControls(bool block)
        {
            if (cell != null)
            {
                cell.LockedCell(block);
            }
        }

        /// <summary>
        /// The base class handles the stage first, then the same text is shown as the cell's
        /// comment.
        /// </summary>
        public override void ProcessStage(string text)
        {
            base.ProcessStage(text);
            if (cell != null)
            {
                cell.SetComment(text);
            }
        }

        /// <summary>
        /// Private event behind the public AmountChanged accessor. It is raised only from
        /// cell_ChangeAmount.
        /// </summary>
        private event AmountChangedHandler OnAmountChange;

        public event AmountChangedHandler AmountChanged
        {
            add { OnAmountChange += value; }
            remove { OnAmountChange -= value; }
        }

        /// <summary>
        /// Raised only from routesLookup_SelectedItemsChange, and only while suspendSelectCell is
        /// false.
        /// </summary>
        private event MarketChangedHandler route_select;
        public event MarketChangedHandler RouteChanged
        {
            add { route_select += value; }
            remove { route_select -= value; }
        }

        /// <summary>
        /// The cell is destroyed only when it is a Cell. Any other cell type gets no destroy call
        /// here.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (this.cell != null && this.cell is Cell)
            {
                ((Cell)this.cell).Destroy();
            }
        }

        /// <summary>
        /// Order type and TIF are applied only if the combo currently offers them. Values that are
        /// not offered are ignored.
        /// </summary>
        public override void SetParams(System.Collections.Hashtable hash)
        {
            // Order type is applied before TIF on purpose: selecting a type fires PopulateTifs,
            // which resets the TIF, so a TIF applied first would be lost.
            if (hash.ContainsKey(VALUE_ORDERTYPE))
            {
                string orderType = Const.getOrderTypeStr((Int32)hash[VALUE_ORDERTYPE]);
                if (this.orderTypeButtonList.Items.Contains(orderType))
                {
                    this.orderTypeButtonList.SelectedItem = orderType;
                }
            }
            
            if (hash.ContainsKey(VALUE_DURATION))
            {
                // Requires a boxed Int32, and the value is matched by the TIF display string.
                string item = Const.getTIFStr((Int32)hash[VALUE_DURATION]);
                if (this.tiffButtonList.Items.Contains(item))
                {
                    this.tiffButtonList.SelectedItem = item;
                }
            }

            if (hash.ContainsKey(VALUE_PRICE))
            {
                // The values must be boxed doubles, since unboxing to double before the decimal
                // conversion throws on any other type.
                Utils.SetNumericValue(priceNumeric, (decimal)((double)hash[VALUE_PRICE]));
            }

            if (hash.ContainsKey(VALUE_STOPPRICE))
            {
                Utils.SetNumericValue(stopPriceNumeric, (decimal)((double)hash[VALUE_STOPPRICE]));
            }

            // These two assign Value directly, unlike the fields above that go through
            // SetNumericValue.
            if (hash.ContainsKey(VALUE_STOPLOSS))
            {
                this.stopLossNumeric.Value = (decimal)((double)hash[VALUE_STOPLOSS]);
            }

            if (hash.ContainsKey(VALUE_TAKEPROFIT))
            {
                this.takeProfitNumeric.Value = (decimal)((double)hash[VALUE_TAKEPROFIT]);
            }

            if (hash.ContainsKey(VALUE_AMOUNT))
            {
                // The amount goes to the cell, which reports back through AmountChanged2 if it
                // raises that event.
                this.cell.SetAmount((double)hash[VALUE_AMOUNT]);
            }

            if (hash.ContainsKey(VALUE_ROUTE))
            {
                string route = (string)hash[VALUE_ROUTE];

                // A route is applied only when the lookup has more than one entry, which matches
                // the case where it is visible.
                if (this.routesLookup.Combo.Items.Count > 1)
                {
                    // suspendSelectCell is not set here, so if the lookup raises
                    // SelectedItemsChange, RouteChanged fires as for a user choice.
                    this.routesLookup.SelectedItems = route;
                }
            }

            if (hash.ContainsKey(VALUE_PREF))
            {
                // Stored as given, with no check.
                this.Pref = (string)hash[VALUE_PREF];
            }
        }

        /// <summary>
        /// Fits the cell inside panel1's padding with its aspect ratio clamped to 1:2 through 2:1.
        /// For example, 400×100 becomes 200×100.
        /// </summary>
        private void panel1_Resize(object sender, EventArgs e)
        {
            // With the designer padding of 8 and 10 horizontally and 0 and 10 vertically, a
            // 464×319 panel leaves 446×309, which is within the ratio limits and is kept.
            double width = panel1.Width - panel1.Padding.Left - panel1.Padding.Right;
            double height = panel1.Height - panel1.Padding.Top - panel1.Padding.Bottom;

            // A zero height makes width/height infinite, so width becomes 0, and the next division
            // is then 0/0, which compares false. The cell ends up 0×0.
            if ((width / height) > 2)
            {
                width = height * 2;
            }
            if ((height / width) > 2)
            {
                height = width * 2;
            }

            ((Control)cell).Bounds = new Rectangle(panel1.Padding.Left, panel1.Padding.Top, (int)width, (int)height);
        }

        /// <summary>
        /// Pairs an order type code with its Const display string. ToString returns that string, so
        /// a combo holding these items would show the name.
        /// </summary>
        private class OrderTypeItem
        {
            public int Code;
            private string name = "";

            public OrderTypeItem(int code)
            {
                Code = code;
                // The name is resolved once, when the item is constructed.
                name = Const.getOrderTypeStr(code);
            }

            public override string ToString()
            {
                return name;
            }
        }
    }
}
