/*
 * A compact Windows Forms order-entry panel that walks the user from account to symbol, route,
 * order type and time in force, then gathers the typed values into the inherited order fields and
 * submits them. Choosing an account fills the symbol list. Choosing a symbol reloads the routes. A
 * route change rebuilds the order types, and a type change rebuilds the time-in-force list, so
 * every selection starts the next stage of the chain. Buy and Sell store the side and then call
 * SubmitOrder, which reads every numeric field, applies the time trigger, VWAP and stop-price
 * rules, and hands off to PrepareData and the base submit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using System.Collections;
using System.Collections.Generic;

namespace com.bravoro.zendetro.controls.panels
{
	public class CompactOrderEntryPanel : OrderEntryBase
	{
		#region Designer Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label11;
		private PFNumeric discPriceNumeric;
		private System.Windows.Forms.DateTimePicker activateTimePicker;
		private PFNumeric shwQtyNumeric;
		private PFNumeric trailOffsetNumeric;
		private System.Windows.Forms.Label trailOffsetLabel;
		private System.Windows.Forms.Label discPriceLabel;
		private System.Windows.Forms.CheckBox timeTriggerCheckBox;
		private System.Windows.Forms.ComboBox activateComboBox;
		private System.Windows.Forms.Label shwQtyLabel;
		private System.Windows.Forms.ComboBox accountsCombo;
		private System.Windows.Forms.ComboBox symbolsCombo;
		private System.Windows.Forms.Label symbolsLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox wvapExpireCheckBox;
		private System.Windows.Forms.DateTimePicker wvapExpirePicker;
		private System.Windows.Forms.CheckBox wvapActivateChechBox;
		private System.Windows.Forms.DateTimePicker wvapActivatePicker;
		private System.Windows.Forms.GroupBox vwapGroupBox;
		private System.Windows.Forms.RadioButton guaranteedRadioButton;
		private System.Windows.Forms.RadioButton bestEfforRadioButton;
		private PFNumeric stopPriceNumeric;
		private System.Windows.Forms.Label label4;
		private PFNumeric priceNumeric;
		private System.Windows.Forms.Label label3;
		private PFNumeric quantityNumeric;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buyButton;
		private System.Windows.Forms.Button sellButton;
		private System.Windows.Forms.ComboBox type_cb;
		private System.Windows.Forms.Label label6;
		private ListedButton tifButtonList;
		private System.Windows.Forms.Button clxButton;
		private ListedButton routeButtonList;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel vwapPanel;
		private System.Windows.Forms.Panel addParamsPanel;

		#endregion
		
		#region Constructor

		/// <summary>
		/// InitializeComponent must run first, because everything after it touches controls that it
		/// creates.
		/// </summary>
		public CompactOrderEntryPanel(MultiDataCache baseDataCache, SessionSettings sessionSettings): base(baseDataCache,sessionSettings)
		{
			InitializeComponent();

			//Sets background buttons
			//
			buyButton.BackColor = Color.LimeGreen;
			sellButton.BackColor = Color.FromArgb(255, 130, 130);
			clxButton.BackColor = Color.FromArgb(255, 255, 145);
			
			//Alt and Control keys proccessing
			//
			this.EnableAltControlKeyProcessing(this.priceNumeric);
			this.EnableAltControlKeyProcessing(this.stopPriceNumeric);
			this.EnableAltControlKeyProcessing(this.trailOffsetNumeric);
			this.EnableAltControlKeyProcessing(this.discPriceNumeric);
			
			this.EnableDragDropForAllControls();
			
			// This replaces the designer's placeholder caption with the localized resource text.
			this.clxButton.Text = Resources.getResource("cancelOrders");
		
		}
		
		#endregion
		
		#region Protected Override Methods
		
		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is only released on an explicit dispose, not during
			// finalization; base.Dispose still runs in both cases.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// vwapPanel and addParamsPanel are placed at the same x of 563, so they overlap.
		/// ApplyControlsParamsTable keeps exactly one of them visible. Each numeric and panel is
		/// wrapped in BeginInit/SuspendLayout here and closed with the matching
		/// EndInit/ResumeLayout at the end, so values and layout settle once.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label11 = new System.Windows.Forms.Label();
			this.discPriceNumeric = new PFNumeric();
			this.activateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.shwQtyNumeric = new PFNumeric();
			this.trailOffsetNumeric = new PFNumeric();
			this.trailOffsetLabel = new System.Windows.Forms.Label();
			this.discPriceLabel = new System.Windows.Forms.Label();
			this.timeTriggerCheckBox = new System.Windows.Forms.CheckBox();
			this.activateComboBox = new System.Windows.Forms.ComboBox();
			this.shwQtyLabel = new System.Windows.Forms.Label();
			this.accountsCombo = new System.Windows.Forms.ComboBox();
			this.symbolsCombo = new System.Windows.Forms.ComboBox();
			this.symbolsLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.wvapExpireCheckBox = new System.Windows.Forms.CheckBox();
			this.wvapExpirePicker = new System.Windows.Forms.DateTimePicker();
			this.wvapActivateChechBox = new System.Windows.Forms.CheckBox();
			this.wvapActivatePicker = new System.Windows.Forms.DateTimePicker();
			this.vwapGroupBox = new System.Windows.Forms.GroupBox();
			this.guaranteedRadioButton = new System.Windows.Forms.RadioButton();
			this.bestEfforRadioButton = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buyButton = new System.Windows.Forms.Button();
			this.sellButton = new System.Windows.Forms.Button();
			this.type_cb = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tifButtonList = new ListedButton();
			this.stopPriceNumeric = new PFNumeric();
			this.priceNumeric = new PFNumeric();
			this.quantityNumeric = new PFNumeric();
			this.clxButton = new System.Windows.Forms.Button();
			this.routeButtonList = new ListedButton();
			this.label5 = new System.Windows.Forms.Label();
			this.vwapPanel = new System.Windows.Forms.Panel();
			this.addParamsPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.discPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.shwQtyNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).BeginInit();
			this.vwapGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).BeginInit();
			this.vwapPanel.SuspendLayout();
			this.addParamsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label11
			// 
			this.label11.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label11.Location = new System.Drawing.Point(176, 66);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(383, 13);
			this.label11.TabIndex = 83;
			this.label11.Text = "--";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// discPriceNumeric
			// 
			this.discPriceNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.discPriceNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.discPriceNumeric.Location = new System.Drawing.Point(177, 18);
			this.discPriceNumeric.Name = "discPriceNumeric";
			this.discPriceNumeric.Size = new System.Drawing.Size(85, 20);
			this.discPriceNumeric.TabIndex = 45;
			this.discPriceNumeric.ThousandsSeparator = true;
			this.discPriceNumeric.ValueDescription = null;
			// 
			// activateTimePicker
			// 
			this.activateTimePicker.CustomFormat = "HH:mm  EDT";
			this.activateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.activateTimePicker.Location = new System.Drawing.Point(177, 40);
			this.activateTimePicker.Name = "activateTimePicker";
			this.activateTimePicker.ShowUpDown = true;
			this.activateTimePicker.Size = new System.Drawing.Size(85, 20);
			this.activateTimePicker.TabIndex = 28;
			// 
			// shwQtyNumeric
			// 
			this.shwQtyNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.shwQtyNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.shwQtyNumeric.Location = new System.Drawing.Point(6, 18);
			this.shwQtyNumeric.Name = "shwQtyNumeric";
			this.shwQtyNumeric.Size = new System.Drawing.Size(87, 20);
			this.shwQtyNumeric.TabIndex = 21;
			this.shwQtyNumeric.ThousandsSeparator = true;
			this.shwQtyNumeric.ValueDescription = null;
			// 
			// trailOffsetNumeric
			// 
			this.trailOffsetNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.trailOffsetNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.trailOffsetNumeric.Location = new System.Drawing.Point(99, 18);
			this.trailOffsetNumeric.Name = "trailOffsetNumeric";
			this.trailOffsetNumeric.Size = new System.Drawing.Size(72, 20);
			this.trailOffsetNumeric.TabIndex = 22;
			this.trailOffsetNumeric.ThousandsSeparator = true;
			this.trailOffsetNumeric.ValueDescription = null;
			// 
			// trailOffsetLabel
			// 
			this.trailOffsetLabel.AutoEllipsis = true;
			this.trailOffsetLabel.Location = new System.Drawing.Point(96, 2);
			this.trailOffsetLabel.Name = "trailOffsetLabel";
			this.trailOffsetLabel.Size = new System.Drawing.Size(72, 13);
			this.trailOffsetLabel.TabIndex = 25;
			this.trailOffsetLabel.Text = "Trail. Offset:";
			this.trailOffsetLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// discPriceLabel
			// 
			this.discPriceLabel.AutoEllipsis = true;
			this.discPriceLabel.Location = new System.Drawing.Point(175, 2);
			this.discPriceLabel.Name = "discPriceLabel";
			this.discPriceLabel.Size = new System.Drawing.Size(75, 13);
			this.discPriceLabel.TabIndex = 26;
			this.discPriceLabel.Text = "Disk. Price:";
			this.discPriceLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// timeTriggerCheckBox
			// 
			this.timeTriggerCheckBox.Location = new System.Drawing.Point(6, 43);
			this.timeTriggerCheckBox.Name = "timeTriggerCheckBox";
			this.timeTriggerCheckBox.Size = new System.Drawing.Size(87, 17);
			this.timeTriggerCheckBox.TabIndex = 20;
			this.timeTriggerCheckBox.Text = "Time Trigger";
			this.timeTriggerCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.timeTriggerCheckBox.UseVisualStyleBackColor = true;
			this.timeTriggerCheckBox.CheckedChanged += new System.EventHandler(this.timeTriggerCheckBox_CheckedChanged);
			// 
			// activateComboBox
			// 
			this.activateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.activateComboBox.FormattingEnabled = true;
			this.activateComboBox.Items.AddRange(new object[] { "Activate" });
			this.activateComboBox.Location = new System.Drawing.Point(99, 40);
			this.activateComboBox.Name = "activateComboBox";
			this.activateComboBox.Size = new System.Drawing.Size(72, 21);
			this.activateComboBox.TabIndex = 27;
			// 
			// shwQtyLabel
			// 
			this.shwQtyLabel.AutoEllipsis = true;
			this.shwQtyLabel.Location = new System.Drawing.Point(3, 2);
			this.shwQtyLabel.Name = "shwQtyLabel";
			this.shwQtyLabel.Size = new System.Drawing.Size(87, 14);
			this.shwQtyLabel.TabIndex = 24;
			this.shwQtyLabel.Text = "Show Qty:";
			this.shwQtyLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// accountsCombo
			// 
			this.accountsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.accountsCombo.FormattingEnabled = true;
			this.accountsCombo.Location = new System.Drawing.Point(5, 17);
			this.accountsCombo.Name = "accountsCombo";
			this.accountsCombo.Size = new System.Drawing.Size(165, 21);
			this.accountsCombo.TabIndex = 73;
			this.accountsCombo.SelectedIndexChanged += new System.EventHandler(this.accountsCombo_SelectedIndexChanged);
			// 
			// symbolsCombo
			// 
			this.symbolsCombo.FormattingEnabled = true;
			this.symbolsCombo.Location = new System.Drawing.Point(5, 58);
			this.symbolsCombo.Name = "symbolsCombo";
			this.symbolsCombo.Size = new System.Drawing.Size(165, 21);
			this.symbolsCombo.TabIndex = 75;
			this.symbolsCombo.SelectedIndexChanged += new System.EventHandler(this.symbolsCombo_SelectedIndexChanged);
			this.symbolsCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.symbolsCombo_KeyPress);
			// 
			// symbolsLabel
			// 
			this.symbolsLabel.AutoEllipsis = true;
			this.symbolsLabel.Location = new System.Drawing.Point(2, 40);
			this.symbolsLabel.Name = "symbolsLabel";
			this.symbolsLabel.Size = new System.Drawing.Size(64, 15);
			this.symbolsLabel.TabIndex = 74;
			this.symbolsLabel.Text = "Symbol:";
			this.symbolsLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.Location = new System.Drawing.Point(3, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(82, 13);
			this.label1.TabIndex = 72;
			this.label1.Text = "Account:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// wvapExpireCheckBox
			// 
			this.wvapExpireCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.wvapExpireCheckBox.Location = new System.Drawing.Point(114, 44);
			this.wvapExpireCheckBox.Name = "wvapExpireCheckBox";
			this.wvapExpireCheckBox.Size = new System.Drawing.Size(70, 18);
			this.wvapExpireCheckBox.TabIndex = 35;
			this.wvapExpireCheckBox.Text = "Expire:";
			this.wvapExpireCheckBox.UseVisualStyleBackColor = true;
			this.wvapExpireCheckBox.CheckedChanged += new System.EventHandler(this.wvapExpireCheckBox_CheckedChanged);
			// 
			// wvapExpirePicker
			// 
			this.wvapExpirePicker.CustomFormat = "HH:mm  EDT";
			this.wvapExpirePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.wvapExpirePicker.Location = new System.Drawing.Point(190, 42);
			this.wvapExpirePicker.Name = "wvapExpirePicker";
			this.wvapExpirePicker.ShowUpDown = true;
			this.wvapExpirePicker.Size = new System.Drawing.Size(87, 20);
			this.wvapExpirePicker.TabIndex = 37;
			// 
			// wvapActivateChechBox
			// 
			this.wvapActivateChechBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.wvapActivateChechBox.Location = new System.Drawing.Point(114, 19);
			this.wvapActivateChechBox.Name = "wvapActivateChechBox";
			this.wvapActivateChechBox.Size = new System.Drawing.Size(70, 21);
			this.wvapActivateChechBox.TabIndex = 34;
			this.wvapActivateChechBox.Text = "Activate:";
			this.wvapActivateChechBox.UseVisualStyleBackColor = true;
			this.wvapActivateChechBox.CheckedChanged += new System.EventHandler(this.wvapActivateChechBox_CheckedChanged);
			// 
			// wvapActivatePicker
			// 
			this.wvapActivatePicker.CustomFormat = "HH:mm  EDT";
			this.wvapActivatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.wvapActivatePicker.Location = new System.Drawing.Point(190, 17);
			this.wvapActivatePicker.Name = "wvapActivatePicker";
			this.wvapActivatePicker.ShowUpDown = true;
			this.wvapActivatePicker.Size = new System.Drawing.Size(87, 20);
			this.wvapActivatePicker.TabIndex = 36;
			// 
			// vwapGroupBox
			// 
			this.vwapGroupBox.Controls.Add(this.guaranteedRadioButton);
			this.vwapGroupBox.Controls.Add(this.bestEfforRadioButton);
			this.vwapGroupBox.Location = new System.Drawing.Point(3, 3);
			this.vwapGroupBox.Name = "vwapGroupBox";
			this.vwapGroupBox.Size = new System.Drawing.Size(105, 77);
			this.vwapGroupBox.TabIndex = 31;
			this.vwapGroupBox.TabStop = false;
			this.vwapGroupBox.Text = "VWAP Type";
			// 
			// guaranteedRadioButton
			// 
			this.guaranteedRadioButton.AutoEllipsis = true;
			this.guaranteedRadioButton.Location = new System.Drawing.Point(8, 41);
			this.guaranteedRadioButton.Name = "guaranteedRadioButton";
			this.guaranteedRadioButton.Size = new System.Drawing.Size(87, 17);
			this.guaranteedRadioButton.TabIndex = 1;
			this.guaranteedRadioButton.TabStop = true;
			this.guaranteedRadioButton.Text = "Guaranteed";
			this.guaranteedRadioButton.UseVisualStyleBackColor = true;
			// 
			// bestEfforRadioButton
			// 
			this.bestEfforRadioButton.AutoEllipsis = true;
			this.bestEfforRadioButton.Checked = true;
			this.bestEfforRadioButton.Location = new System.Drawing.Point(8, 18);
			this.bestEfforRadioButton.Name = "bestEfforRadioButton";
			this.bestEfforRadioButton.Size = new System.Drawing.Size(87, 17);
			this.bestEfforRadioButton.TabIndex = 0;
			this.bestEfforRadioButton.TabStop = true;
			this.bestEfforRadioButton.Text = "Best Effort";
			this.bestEfforRadioButton.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			this.label4.Location = new System.Drawing.Point(485, 1);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(67, 15);
			this.label4.TabIndex = 88;
			this.label4.Text = "Stop price:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.AutoEllipsis = true;
			this.label3.Location = new System.Drawing.Point(410, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 13);
			this.label3.TabIndex = 86;
			this.label3.Text = "Limit price:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.Location = new System.Drawing.Point(227, 1);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(68, 14);
			this.label2.TabIndex = 85;
			this.label2.Text = "Quantity:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buyButton
			// 
			this.buyButton.AutoEllipsis = true;
			this.buyButton.BackColor = System.Drawing.Color.LimeGreen;
			this.buyButton.Location = new System.Drawing.Point(175, 41);
			this.buyButton.Name = "buyButton";
			this.buyButton.Size = new System.Drawing.Size(100, 21);
			this.buyButton.TabIndex = 90;
			this.buyButton.Text = "Buy";
			this.buyButton.UseCompatibleTextRendering = true;
			this.buyButton.UseVisualStyleBackColor = false;
			this.buyButton.Click += new System.EventHandler(this.buyButton_Click);
			// 
			// sellButton
			// 
			this.sellButton.AutoEllipsis = true;
			this.sellButton.Location = new System.Drawing.Point(382, 41);
			this.sellButton.Name = "sellButton";
			this.sellButton.Size = new System.Drawing.Size(101, 21);
			this.sellButton.TabIndex = 91;
			this.sellButton.Text = "Short";
			this.sellButton.UseCompatibleTextRendering = true;
			this.sellButton.UseVisualStyleBackColor = true;
			this.sellButton.Click += new System.EventHandler(this.sellButton_Click);
			// 
			// type_cb
			// 
			this.type_cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.type_cb.FormattingEnabled = true;
			this.type_cb.Location = new System.Drawing.Point(317, 17);
			this.type_cb.Name = "orderTypeButtonList";
			this.type_cb.Size = new System.Drawing.Size(92, 21);
			this.type_cb.TabIndex = 93;
			this.type_cb.SelectedIndexChanged += new System.EventHandler(this.type_cb_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.AutoEllipsis = true;
			this.label6.Location = new System.Drawing.Point(316, 1);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(81, 14);
			this.label6.TabIndex = 92;
			this.label6.Text = "Type:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tifButtonList
			// 
			this.tifButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.tifButtonList.Location = new System.Drawing.Point(488, 41);
			this.tifButtonList.Name = "tiffButtonList";
			this.tifButtonList.SelectedName = "";
			this.tifButtonList.SelectedValue = null;
			this.tifButtonList.Size = new System.Drawing.Size(71, 21);
			this.tifButtonList.TabIndex = 94;
			this.tifButtonList.Text = "GTC";
			this.tifButtonList.UseCompatibleTextRendering = true;
			this.tifButtonList.UseVisualStyleBackColor = true;
			this.tifButtonList.TextChanged += new System.EventHandler(this.tifButtonList_TextChanged);
			// 
			// stopPriceNumeric
			// 
			this.stopPriceNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.stopPriceNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.stopPriceNumeric.Location = new System.Drawing.Point(488, 18);
			this.stopPriceNumeric.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
			this.stopPriceNumeric.Name = "stopPriceNumeric";
			this.stopPriceNumeric.Size = new System.Drawing.Size(71, 20);
			this.stopPriceNumeric.TabIndex = 89;
			this.stopPriceNumeric.ThousandsSeparator = true;
			this.stopPriceNumeric.ValueDescription = null;
			// 
			// priceNumeric
			// 
			this.priceNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.priceNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.priceNumeric.Location = new System.Drawing.Point(413, 18);
			this.priceNumeric.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
			this.priceNumeric.Name = "priceNumeric";
			this.priceNumeric.Size = new System.Drawing.Size(69, 20);
			this.priceNumeric.TabIndex = 87;
			this.priceNumeric.ThousandsSeparator = true;
			this.priceNumeric.ValueDescription = null;
			// 
			// quantityNumeric
			// 
			this.quantityNumeric.AltInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.quantityNumeric.CtrlInc = new decimal(new int[] { 1, 0, 0, 0 });
			this.quantityNumeric.Location = new System.Drawing.Point(230, 18);
			this.quantityNumeric.Name = "quantityNumeric";
			this.quantityNumeric.Size = new System.Drawing.Size(83, 20);
			this.quantityNumeric.TabIndex = 84;
			this.quantityNumeric.ThousandsSeparator = true;
			this.quantityNumeric.ValueDescription = null;
			// 
			// clxButton
			// 
			this.clxButton.AutoEllipsis = true;
			this.clxButton.Location = new System.Drawing.Point(278, 41);
			this.clxButton.Name = "clxButton";
			this.clxButton.Size = new System.Drawing.Size(100, 21);
			this.clxButton.TabIndex = 95;
			this.clxButton.Text = "CLX";
			this.clxButton.UseCompatibleTextRendering = true;
			this.clxButton.UseVisualStyleBackColor = true;
			this.clxButton.Click += new System.EventHandler(this.clxButton_Click);
			// 
			// routeButtonList
			// 
			this.routeButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.routeButtonList.Location = new System.Drawing.Point(175, 16);
			this.routeButtonList.Name = "routeButtonList";
			this.routeButtonList.SelectedName = "";
			this.routeButtonList.SelectedValue = null;
			this.routeButtonList.Size = new System.Drawing.Size(51, 22);
			this.routeButtonList.TabIndex = 96;
			this.routeButtonList.Text = RANGE_DEFAULT;
			this.routeButtonList.UseCompatibleTextRendering = true;
			this.routeButtonList.UseVisualStyleBackColor = true;
			this.routeButtonList.TextChanged += new System.EventHandler(this.routeButtonList_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			this.label5.Location = new System.Drawing.Point(173, 1);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(52, 14);
			this.label5.TabIndex = 97;
			this.label5.Text = "Route:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// vwapPanel
			// 
			this.vwapPanel.Controls.Add(this.wvapExpirePicker);
			this.vwapPanel.Controls.Add(this.wvapExpireCheckBox);
			this.vwapPanel.Controls.Add(this.wvapActivatePicker);
			this.vwapPanel.Controls.Add(this.vwapGroupBox);
			this.vwapPanel.Controls.Add(this.wvapActivateChechBox);
			this.vwapPanel.Location = new System.Drawing.Point(563, -1);
			this.vwapPanel.Name = "vwapPanel";
			this.vwapPanel.Size = new System.Drawing.Size(292, 80);
			this.vwapPanel.TabIndex = 98;
			// 
			// addParamsPanel
			// 
			this.addParamsPanel.Controls.Add(this.activateTimePicker);
			this.addParamsPanel.Controls.Add(this.discPriceNumeric);
			this.addParamsPanel.Controls.Add(this.shwQtyLabel);
			this.addParamsPanel.Controls.Add(this.shwQtyNumeric);
			this.addParamsPanel.Controls.Add(this.discPriceLabel);
			this.addParamsPanel.Controls.Add(this.trailOffsetNumeric);
			this.addParamsPanel.Controls.Add(this.activateComboBox);
			this.addParamsPanel.Controls.Add(this.timeTriggerCheckBox);
			this.addParamsPanel.Controls.Add(this.trailOffsetLabel);
			this.addParamsPanel.Location = new System.Drawing.Point(563, 1);
			this.addParamsPanel.Name = "addParamsPanel";
			this.addParamsPanel.Size = new System.Drawing.Size(277, 77);
			this.addParamsPanel.TabIndex = 99;
			// 
			// CompactOrderEntryPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.addParamsPanel);
			this.Controls.Add(this.vwapPanel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.routeButtonList);
			this.Controls.Add(this.clxButton);
			this.Controls.Add(this.tifButtonList);
			this.Controls.Add(this.type_cb);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.buyButton);
			this.Controls.Add(this.sellButton);
			this.Controls.Add(this.stopPriceNumeric);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.priceNumeric);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.quantityNumeric);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.accountsCombo);
			this.Controls.Add(this.symbolsCombo);
			this.Controls.Add(this.symbolsLabel);
			this.Controls.Add(this.label1);
			this.Name = "CompactOrderEntryPanel";
			this.Size = new System.Drawing.Size(930, 120);
			((System.ComponentModel.ISupportInitialize)(this.discPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.shwQtyNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).EndInit();
			this.vwapGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).EndInit();
			this.vwapPanel.ResumeLayout(false);
			this.addParamsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Methods
		
		#region Public Override Methods

        #region Populate
		/// <summary>
		/// populate panel
		/// </summary>
		public override void Populate()
		{
			// LockEvents is raised only for the refill below. The handlers in this class do not
			// read the flag themselves, so selecting the first account still runs the account,
			// symbol and route cascade.
			this.LockEvents = true;
			
			// The parameterless overload called here rebuilds the account list, despite its name.
			symbolsCombo_SelectedIndexChanged();
			
			this.LockEvents = false;
		}
        #endregion

        #region symbolsCombo_SelectedIndexChanged
        /// <summary>
        /// populate accounts combobox
        /// </summary>
        private void symbolsCombo_SelectedIndexChanged()
        {
            this.accountsCombo.Items.Clear();
            // Selecting index 0 below raises the account handler, which sets Account and refills
            // the symbols. With no accounts, nothing is selected and Account keeps its previous
            // value.
            accountsCombo.Items.AddRange(GetAccountsAndGroupsList());
            if (accountsCombo.Items.Count > 0)
            {
                accountsCombo.SelectedIndex = 0;
            }
        }
        #endregion

        #region accountsCombo_SelectedIndexChanged
        /// <summary>
        /// set symbols combobox accorindg to account
        /// </summary>
        private void accountsCombo_SelectedIndexChanged()
        {
            // The current Symbol is captured before the list is rebuilt, so it can survive an
            // account switch. For example, if "ABC" was selected and the new account also lists
            // "ABC", it is reselected; otherwise the first instrument is taken.
            string oldLoopupString = this.Symbol;
            string[] insts = GetInstrumentsList();

            symbolsCombo.Items.Clear();
            foreach (string inst in insts)
                symbolsCombo.Items.Add(inst);
            if (oldLoopupString != null && symbolsCombo.Items.Contains(oldLoopupString))
            {
                // Because the list was just rebuilt, this selection goes through the symbol
                // handler, which reloads routes and refreshes the interface.
                symbolsCombo.SelectedItem = oldLoopupString;
            }
            else
            {
                if (insts.Length > 0)
                    symbolsCombo.SelectedIndex = 0;
            }
        }
        #endregion

        #region SelectedSymbol
        /// <summary>
        /// Execute when symbol changed
        /// </summary>
        public void PopulateRoutes()
        {
            // The route list is cleared first, so a null symbol or an unknown account leaves it
            // empty. The early returns also skip SetFirstSelected.
            this.routeButtonList.Clear();

            string symbol = this.Symbol;
            if (symbol == null) return;
            // The account is looked up in the application-wide cache using the Account string set
            // by the account combo, not in this panel's own caches.
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(this.Account);
            if (account == null) return;
            IInstrument instr = account.DataCache.getInstrumentByName(symbol);
            if (instr != null)
            {
                ArrayList routes = account.DataCache.RoutesCollection;
                foreach (Route route in routes)
                {
                    // The instrument's market comes from its last quote, and an empty string is
                    // passed when there is no quote yet. Only routes that accept that market are
                    // listed, with the route name used as value, display text and tooltip alike.
                    if (route.IsExchangeSupported(instr.LastQuote != null ? instr.LastQuote.Market : ""))
                    {
                        this.routeButtonList.AddItem(route.Name, route.Name, route.Name);
                    }
                }
            }
            this.routeButtonList.SetFirstSelected();
        }
		#endregion
		
		#region PopulateOrderTypes
		
		/// <summary>
		/// Allowed types are added in two passes. Names without '+' go straight into the combo in
		/// Const order, and names containing '+' are collected and appended after them. For
		/// example, allowed names A, B+C, D end up as A, D, B+C.
		/// </summary>
		public void PopulateOrderTypes()
		{
			type_cb.Items.Clear();
			ArrayList list = new ArrayList();
			ArrayList list_ = new ArrayList();
			ArrayList list_fn = new ArrayList();
			for(int i = 0; i < Const.allTypes.Length; i++)
			{
				int orType = Const.allTypes[i];
				string orTypeName = Const.allTypesNames[i];
				string orTypeFullName = Const.allTypesFullNames[i];
				
				if (isAllowableOrdType(orType))
				{
					if (orTypeName.IndexOf('+') != -1)
					{
						list.Add(orTypeName);
						list_.Add(orType);
						list_fn.Add(orTypeFullName);
					}
					else
					{
						type_cb.Items.Add(orTypeName);
					}
				}
			}
			
			if (list.Count > 0)
			{
				string[] olist = new string[list.Count];
				object[] olist_ = new object[list_.Count];
				string[] olist_fn = new string[list_fn.Count];
				for(int i = 0; i < olist.Length; i++)
				{
					olist[i] = (string)list[i];
					olist_[i] = list_[i];
					olist_fn[i] = (string)list_fn[i];
					type_cb.Items.Add(olist[i]);
				}
			}
			
			if (type_cb.Items.Count > 0)
			{
				// Selecting the first type raises type_cb_SelectedIndexChanged, which sets
				// OrderType and rebuilds the TIFs. If no type is allowed, OrderType keeps its old
				// value and the TIF list is not rebuilt.
				type_cb.SelectedIndex = 0;
			}
		}
		#endregion
		
		#region PopulateTifs
		/// <summary>
		/// Each allowed TIF is stored with its numeric id as the value and its name as the text.
		/// tifButtonList_TextChanged later maps that text back to an id through Const.getTIFId.
		/// </summary>
		public void PopulateTifs()
		{
			tifButtonList.Clear();
			for(int i = 0; i < Const.allTifs.Length; i++)
			{
				int tif = Const.allTifs[i];
				if (isAllowableTif(tif))
					tifButtonList.AddItem(tif, Const.allTifsNames[i], Const.allTifsNames[i]);
			}
			tifButtonList.SetFirstSelected();
		}
		#endregion
		
		#region SetLimitPrice
		
		/// <summary>
		/// Sets limit price from outer app
		/// </summary>
		public override void SetLimitPrice(float limitPrice)
		{
			Utils.SetNumericValue(priceNumeric, limitPrice);
		}
		#endregion
		
		#region ApplyControlsParamsTable
		
		/// <summary>
		/// Every key read below must be present in controlsParams, because the Dictionary indexer
		/// throws KeyNotFoundException for a missing key.
		/// </summary>
		public override void ApplyControlsParamsTable(Dictionary<string, ControlParams> controlsParams, bool setDefaultValue)
		{
			// The two overlapping panels are complementary: a route that allows the VWAP controls
			// hides the time-trigger, show-quantity, trail and discretion fields.
			this.vwapPanel.Visible = controlsParams[CONTROL_VWAP_PANEL].Allowed;
			this.addParamsPanel.Visible = !this.vwapPanel.Visible;
			
			this.timeTriggerCheckBox.Enabled = controlsParams[CONTROL_TIMETRIGGER_PANEL].Allowed;
			// The activation combo and picker need both the permission and a ticked time-trigger
			// box. This mirrors timeTriggerCheckBox_CheckedChanged, which only looks at the box.
			this.activateComboBox.Enabled = controlsParams[CONTROL_TIMETRIGGER_PANEL].Allowed && this.timeTriggerCheckBox.Checked;
			this.activateTimePicker.Enabled = controlsParams[CONTROL_TIMETRIGGER_PANEL].Allowed && this.timeTriggerCheckBox.Checked;
			
			this.buyButton.Text = controlsParams[CONTROL_BUY_BUTTON].Text;
			this.sellButton.Text = controlsParams[CONTROL_SELL_BUTTON].Text;
			
			this.shwQtyNumeric.Enabled = controlsParams[CONTROL_SHOWQTY_NUMERIC].Allowed;
			this.trailOffsetNumeric.Enabled = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Allowed;
			this.discPriceNumeric.Enabled = controlsParams[CONTROL_DISCPRICE_NUMERIC].Allowed;
			this.priceNumeric.Enabled = controlsParams[CONTROL_PRICE_NUMERIC].Allowed;
			this.stopPriceNumeric.Enabled = controlsParams[CONTROL_STOPPRICE_NUMERIC].Allowed;
			
			this.trailOffsetNumeric.DecimalPlaces = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].DecimalPlaces;
			this.discPriceNumeric.DecimalPlaces = controlsParams[CONTROL_DISCPRICE_NUMERIC].DecimalPlaces;
			this.priceNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;
			this.stopPriceNumeric.DecimalPlaces = controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces;
			this.quantityNumeric.DecimalPlaces = controlsParams[CONTROL_QUANTITY_NUMERIC].DecimalPlaces;
            shwQtyNumeric.DecimalPlaces = controlsParams[CONTROL_SHOWQTY_NUMERIC].DecimalPlaces;

			this.trailOffsetNumeric.Increment = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Inc;
			this.discPriceNumeric.Increment = controlsParams[CONTROL_DISCPRICE_NUMERIC].Inc;
			this.priceNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;
			this.stopPriceNumeric.Increment = controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc;
			this.quantityNumeric.Increment = controlsParams[CONTROL_QUANTITY_NUMERIC].Inc;
            this.shwQtyNumeric.Increment = controlsParams[CONTROL_SHOWQTY_NUMERIC].Inc;
			// Only quantity and show quantity get a range from the table; the price and stop
			// fields keep the designer maximum of 10,000,000. Raising Minimum above the current
			// value moves NumericUpDown's Value up to it.
			this.quantityNumeric.Minimum = controlsParams[CONTROL_QUANTITY_NUMERIC].Min;
			this.quantityNumeric.Maximum = controlsParams[CONTROL_QUANTITY_NUMERIC].Max;
            this.shwQtyNumeric.Minimum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Min;
            this.shwQtyNumeric.Maximum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Max;
			
			// Defaults are pushed only for quantity, show quantity, price and stop price. The
			// trail offset and discretion price keep whatever the user typed.
			if (setDefaultValue)
			{
				Utils.SetNumericValue(this.quantityNumeric, (float)controlsParams[CONTROL_QUANTITY_NUMERIC].Value);
                Utils.SetNumericValue(this.shwQtyNumeric, (float)controlsParams[CONTROL_SHOWQTY_NUMERIC].Value);
				Utils.SetNumericValue(this.priceNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
				Utils.SetNumericValue(this.stopPriceNumeric, (float)controlsParams[CONTROL_STOPPRICE_NUMERIC].Value);	
			}
			
		}
		#endregion
		
		#region SubmitOrder
		
		public override void SubmitOrder()
		{
			Price = (double)priceNumeric.Value;
			StopPrice = (double)stopPriceNumeric.Value;
            QtyShow = (int)shwQtyNumeric.Value;
			Amount = (double)quantityNumeric.Value;
			
			IInstrument instr = null;
			// baseDataCache is preferred over multiDataCache. If neither yields the instrument,
			// PriceVsSpeed keeps the value from the previous submit.
			if (baseDataCache != null)
			{
				instr = baseDataCache.getInstrumentByName(this.Symbol);
			}
			else if (multiDataCache != null)
			{
				instr = multiDataCache.getInstrumentByName(this.Symbol);
			}
			
			if (instr != null)
			{
				PriceVsSpeed = instr.getInstrumentTypeSttings().PriceVsSpeed;
			}
			
			// TimeActivate is reset on every submit and is only filled from the picker's DateTime
			// ticks while the time trigger is ticked.
			TimeActivate = 0;
			if (timeTriggerCheckBox.Checked == true)
			{
				TimeActivate = activateTimePicker.Value.Ticks;
			}
			
			bool isVWAPEnabled = this.wvapActivateChechBox.Checked;
			
			// For a VWAP order with its activate box ticked, the VWAP picker's time overrides the
			// time-trigger value set just above.
			if (this.OrderType == Const.VALUE_VWAP)
			{
				if (isVWAPEnabled)
					TimeActivate = this.wvapActivatePicker.Value.Ticks;
				
				if (this.wvapExpireCheckBox.Checked)
					TimeExpire = this.wvapExpirePicker.Value.Ticks;
			}
			
			bool g = this.guaranteedRadioButton.Checked;
			
			// Only the Guaranteed choice writes Pref.
			if (g)
				this.Pref = "G";
			
			// When the stop field is disabled for the current type, the limit price is sent as the
			// stop price. For example, with stop disabled and limit 12.50, StopPrice becomes
			// 12.50.
			if (this.stopPriceNumeric.Enabled)
			{
				StopPrice = (double)stopPriceNumeric.Value;
			}
			else
			{
				StopPrice = (double)priceNumeric.Value;
			}
			
			// PriceOther carries the discretion price for the two discretionary types and the
			// trail offset for every other type.
			if (OrderType == Const.VALUE_RSV_DISC ||
			    OrderType == Const.VALUE_DISCRETIONARY)
			{
				PriceOther = (double)discPriceNumeric.Value;
			}
			else
			{
				PriceOther = (double)trailOffsetNumeric.Value;
			}
			
			// PrepareData runs after all fields are filled and before the base submit.
			PrepareData(null, this.sessionSettings);
			
			base.SubmitOrder();			
		}
		#endregion
		
		#region UpdateLots
		
		public override void UpdateLots(bool showLots)
		{
			// This refreshes with the same arguments the symbol handler uses, whatever showLots
			// is.
			UpdateInterface(true, null);
		}
		#endregion
		
		#region SetSymbol
        /// <summary>
        /// Adds the symbol to the combo box if missing and selects it
        /// </summary>
        public override void SetSymbol(string newName)
        {
            // newName must not be null, since Trim is called on it. An empty name after trimming
            // is never added to the list.
            newName = newName.Trim();
            LockEvents = true;

            if (newName.Length > 0 && !symbolsCombo.Items.Contains(newName))
            {
                symbolsCombo.Items.Add(newName);
            }
            symbolsCombo.SelectedItem = newName;

            LockEvents = false;
        }
		#endregion

        #region GetDefaultHeight
        public override Size GetDefaultHeight()
        {
            return new Size(-1, 100);
        }
        #endregion
       
		#region SetParams
		public override void SetParams(Hashtable hash)
		{
			// The order type is applied only if its name is already in type_cb, which holds the
			// types for the current route. The hash value must be a boxed int, and the price
			// entries must be boxed doubles, or the casts throw InvalidCastException.
			if (hash.ContainsKey(OrderEntryBase.VALUE_ORDERTYPE)) {
				string s = Const.getOrderTypeStr((int)hash[OrderEntryBase.VALUE_ORDERTYPE]);
				if (type_cb.Items.Contains(s))
					this.type_cb.SelectedItem = s;
			}
			
			if (hash.ContainsKey(OrderEntryBase.VALUE_PRICE)) {
				Utils.SetNumericValue(this.priceNumeric, (decimal)((double)hash[OrderEntryBase.VALUE_PRICE]));
			}
			if (hash.ContainsKey(OrderEntryBase.VALUE_STOPPRICE)) {
				Utils.SetNumericValue(this.stopPriceNumeric, (decimal)((double)hash[OrderEntryBase.VALUE_STOPPRICE]));
			}
			if (hash.ContainsKey(OrderEntryBase.VALUE_AMOUNT)) {
				Utils.SetNumericValue(this.quantityNumeric, (decimal)((double)hash[OrderEntryBase.VALUE_AMOUNT]));
			}
			
			if (hash.ContainsKey(OrderEntryBase.VALUE_ROUTE)) {
				string route = (string)hash[OrderEntryBase.VALUE_ROUTE];
				// A route that is not currently listed is ignored and the present selection stays.
				if (routeButtonList.ContainsItem(route))
					routeButtonList.SelectedValue = route;
			}
			if (hash.ContainsKey(OrderEntryBase.VALUE_PREF)) {
				this.Pref = (string)hash[OrderEntryBase.VALUE_PREF];	
			}
		}
		#endregion
		
		#endregion

		#region Public Properties
		
		#region Public Get Properties
		
		public override OrderEntryTemplatesID OrderEntryTemplateID
		{
			get
			{
				return OrderEntryTemplatesID.Compact;
			}
		}
		#endregion
		
		#endregion
		
		#endregion
		
		#region OnAddInstrumentDelegate
		public override void OnAddInstrumentDelegate(IInstrument instr)
		{
			// symbolsCombo stays null until InitializeComponent runs, so an instrument reported
			// before then is skipped.
			if (symbolsCombo != null)
			{
				if (!symbolsCombo.Items.Contains(instr.Name))
				{
					symbolsCombo.Items.Add(instr.Name);
				}
			}
		}
		#endregion
        
        #region Event Handlers for custom controls
        private void accountsCombo_SelectedIndexChanged(object sender, EventArgs a)
        {
            // With no selection, Account becomes an empty string. The symbol list is rebuilt
            // before OnAccountChanged, so listeners see the refreshed lists.
            if (accountsCombo.SelectedIndex != -1)
            {
                Account = accountsCombo.Items[accountsCombo.SelectedIndex].ToString();
            }
            else
            {
                Account = "";
            }
            accountsCombo_SelectedIndexChanged();
            this.OnAccountChanged();
        }

        private void symbolsCombo_SelectedIndexChanged(object sender, EventArgs a)
        {
            if (symbolsCombo.SelectedIndex != -1)
            {
                Symbol = symbolsCombo.Items[symbolsCombo.SelectedIndex].ToString();
            }
            else
            {
                // A null Symbol makes PopulateRoutes return right after clearing the routes.
                Symbol = null;
            }
            PopulateRoutes();
            UpdateInterface(true, null);
            this.OnSymbolChanged();
        }

        private void routeButtonList_TextChanged(object sender, EventArgs a)
        {
            // Route is stored before the order types are rebuilt and before UpdateInterface runs.
            Route = routeButtonList.Text;
            PopulateOrderTypes();
            UpdateInterface(false, null);
            this.OnRouteChanged();
        }

        private void type_cb_SelectedIndexChanged(object sender, EventArgs a)
        {
            // The order type id is recovered from the combo's display text through
            // Const.getOrderTypeByName.
            OrderType = Const.getOrderTypeByName(type_cb.Text);
            PopulateTifs();
            UpdateInterface(false, null);
        }

        private void tifButtonList_TextChanged(object sender, EventArgs a)
        {
            Duration = Const.getTIFId(tifButtonList.Text);
        }

        private void timeTriggerCheckBox_CheckedChanged(object sender, EventArgs a)
        {
            activateComboBox.Enabled = timeTriggerCheckBox.Checked;
            activateTimePicker.Enabled = timeTriggerCheckBox.Checked;
            // The combo holds the single "Activate" entry, so it is reselected on both ticking and
            // unticking the box.
            activateComboBox.SelectedIndex = 0;
        }

        private void wvapActivateChechBox_CheckedChanged(object sender, EventArgs a)
        {
            wvapActivatePicker.Enabled = wvapActivateChechBox.Checked;
        }

        private void wvapExpireCheckBox_CheckedChanged(object sender, EventArgs a)
        {
            wvapExpirePicker.Enabled = wvapExpireCheckBox.Checked;
        }

        private void clxButton_Click(object sender, EventArgs a)
        {
            ClosePositionForSymbol();
        }

        private void buyButton_Click(object sender, EventArgs a)
        {
            // Operation must be set before SubmitOrder, because SubmitOrder never assigns it.
            Operation = Const.VALUE_BUY;
            SubmitOrder();
        }

        private void sellButton_Click(object sender, EventArgs a)
        {
            Operation = Const.VALUE_SELL;
            SubmitOrder();
        }

        private void symbolsCombo_KeyPress(object sender, KeyPressEventArgs a)
        {
            // Enter commits typed text as a symbol, upper-cased and trimmed; for example " abc "
            // becomes "ABC", is added if missing, and is selected, which runs the symbol handler.
            // SetSymbol, by contrast, does not upper-case.
            if (a.KeyChar == '\r')
            {
                string lookupString = this.symbolsCombo.Text.ToUpper().Trim();
                if (lookupString != "")
                {
                    if (!this.symbolsCombo.Items.Contains(lookupString))
                    {
                        this.symbolsCombo.Items.Add(lookupString);
                    }
                    this.symbolsCombo.SelectedItem = lookupString;
                }
            }
        }
        #endregion
    }
}
