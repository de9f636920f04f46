/*
 * Builds a trading tile that shows one instrument's sell and buy quotes, each split into three
 * labels, above a lot input and an optional range input. The constructor wires clicks on either
 * quote area to submitOrder and forwards title-label mouse events to the tile. It also hands the
 * lot and range controls to the base class through lotsChoice and rangeNumeric. UpdateData fills
 * the labels from the item's columns, or from stored bid and ask once option mode is on. A
 * double-click on the title opens an overlay text box for renaming, and EndUsingInstrumTextBox
 * then swaps the item, changes its symbol, removes the tile or ignores the name. Every resize
 * refits the lot font, and the range input copies it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.element;
using static com.bravoro.zendetro.BaseApplication;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    public class InformerCell : InformerCellBase, IOrderParam, IOptionCell, IExternalCell
    {
        /// <summary>
        /// Checked only when the rename overlay is about to open. With it false, BeginEditMode
        /// still starts the base edit mode, but no text box appears.
        /// </summary>
        public bool FEnableInstrumentEditing = true;

        /// <summary>
        /// Child controls are disposed by base.Dispose through the Controls collection. The
        /// components container holds only non-visual components, and the null check covers the
        /// case where none was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Освобождение управляемых ресурсов
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        /// <summary>
        /// buyPrice, buyPrice1 and buyPrice2 hold the main, leading and trailing parts of the buy
        /// quote. UpdateData fills them from parts 1, 0 and 2 of ParsePrice's result.
        /// </summary>
        private AutoFontLabel buyPrice;
        private AutoFontLabel buyCurr;
        /// <summary>
        /// Hosts the buy labels. Its designer Name is buyTableLayout, which differs from the field
        /// name.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel3;
        private AutoFontLabel buyPrice1;
        private AutoFontLabel buyPrice2;
        private Panel panelBuy;
        /// <summary>
        /// Shows the instrument's Exp1 text beside the lot input, and only when the item is an
        /// Infor with an instrument.
        /// </summary>
        private AutoFontLabel baseCurrency;
        private TableLayoutPanel inputTableLayout;
        /// <summary>
        /// The constructor assigns this to the base field lotsChoice, and base-class code reaches
        /// it only through that field.
        /// </summary>
        private PFNumeric lotsChoice1;
        /// <summary>
        /// Becomes rangeNumeric only when range is allowed. Otherwise it stays in the layout,
        /// hidden.
        /// </summary>
        private PFNumeric rangeNumeric1;
        private Panel panel2;
        /// <summary>
        /// sellPrice, sellPrice1 and sellPrice2 hold the main, leading and trailing parts of the
        /// sell quote, filled from parts 1, 0 and 2 of ParsePrice's result.
        /// </summary>
        private AutoFontLabel sellPrice;
        private Panel panel1;
        /// <summary>
        /// Shows column 0 of the item, and it also serves as the drag handle and the rename trigger
        /// for the tile.
        /// </summary>
        private AutoFontLabel instr;
        private Button closeButton;
        private TableLayoutPanel MainTableLayout;
        private Panel panelSell;
        /// <summary>
        /// Hosts the sell labels under the designer Name sellTableLayout. The constructor gives
        /// each of its children sell click handlers.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel2;
        private AutoFontLabel sellCurr;
        private AutoFontLabel sellPrice1;
        private AutoFontLabel sellPrice2;

        /// <summary>
        /// Builds the control tree while layout is suspended. The main table holds the title panel
        /// on top, the sell panel on the left and the buy panel on the right in the middle, and the
        /// input panel at the bottom. The sell table places the leading, main and trailing parts
        /// left to right at 35, 50 and 15 percent. The buy table places main, trailing and leading
        /// at 50, 15 and 35 percent, so each leading part sits on the tile's outer edge. Layout
        /// resumes with false, so the constructor's later changes decide the final arrangement.
        /// </summary>
        private void InitializeComponent()
        {
            this.buyPrice = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.buyCurr = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.buyPrice1 = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.buyPrice2 = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.panelBuy = new System.Windows.Forms.Panel();
            this.baseCurrency = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.inputTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.lotsChoice1 = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.rangeNumeric1 = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.panel2 = new System.Windows.Forms.Panel();
            this.sellPrice = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.instr = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.closeButton = new System.Windows.Forms.Button();
            this.MainTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.panelSell = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.sellCurr = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.sellPrice1 = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            this.sellPrice2 = new com.bravoro.zendetro.controls.element.AutoFontLabel();
            ((System.ComponentModel.ISupportInitialize)(this.lotsChoice)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.panelBuy.SuspendLayout();
            this.inputTableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lotsChoice1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rangeNumeric1)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.MainTableLayout.SuspendLayout();
            this.panelSell.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buyPrice
            // 
            this.buyPrice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buyPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.buyPrice.Location = new System.Drawing.Point(1, 54);
            this.buyPrice.Margin = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.buyPrice.Name = "buyPrice";
            this.buyPrice.Size = new System.Drawing.Size(95, 123);
            this.buyPrice.TabIndex = 10;
            // 
            // buyCurr
            // 
            this.buyCurr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buyCurr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buyCurr.Location = new System.Drawing.Point(0, 0);
            this.buyCurr.Margin = new System.Windows.Forms.Padding(0);
            this.buyCurr.Name = "buyCurr";
            this.buyCurr.Size = new System.Drawing.Size(96, 53);
            this.buyCurr.TabIndex = 8;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel3.Controls.Add(this.buyPrice, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.buyCurr, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.buyPrice1, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.buyPrice2, 1, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "buyTableLayout";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(193, 178);
            this.tableLayoutPanel3.TabIndex = 7;
            // 
            // buyPrice1
            // 
            this.buyPrice1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buyPrice1.Location = new System.Drawing.Point(124, 63);
            this.buyPrice1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.buyPrice1.Name = "buyPrice1";
            this.buyPrice1.Size = new System.Drawing.Size(69, 115);
            this.buyPrice1.TabIndex = 12;
            // 
            // buyPrice2
            // 
            this.buyPrice2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buyPrice2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buyPrice2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.buyPrice2.Location = new System.Drawing.Point(96, 53);
            this.buyPrice2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.buyPrice2.Name = "buyPrice2";
            this.buyPrice2.Size = new System.Drawing.Size(28, 105);
            this.buyPrice2.TabIndex = 13;
            // 
            // panelBuy
            // 
            this.panelBuy.BackColor = System.Drawing.Color.White;
            this.panelBuy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBuy.Controls.Add(this.tableLayoutPanel3);
            this.panelBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBuy.Location = new System.Drawing.Point(198, 61);
            this.panelBuy.Margin = new System.Windows.Forms.Padding(1);
            this.panelBuy.Name = "panelBuy";
            this.panelBuy.Size = new System.Drawing.Size(195, 180);
            this.panelBuy.TabIndex = 3;
            // 
            // baseCurrency
            // 
            this.baseCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.baseCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseCurrency.Location = new System.Drawing.Point(2, 2);
            this.baseCurrency.Margin = new System.Windows.Forms.Padding(2, 2, 2, 7);
            this.baseCurrency.Name = "baseCurrency";
            this.baseCurrency.Size = new System.Drawing.Size(24, 49);
            this.baseCurrency.TabIndex = 2;
            // 
            // inputTableLayout
            // 
            this.inputTableLayout.BackColor = System.Drawing.Color.White;
            this.inputTableLayout.ColumnCount = 4;
            this.inputTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.inputTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.inputTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.inputTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.inputTableLayout.Controls.Add(this.baseCurrency, 0, 0);
            this.inputTableLayout.Controls.Add(this.lotsChoice1, 1, 0);
            this.inputTableLayout.Controls.Add(this.rangeNumeric1, 3, 0);
            this.inputTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inputTableLayout.Location = new System.Drawing.Point(0, 0);
            this.inputTableLayout.Name = "inputTableLayout";
            this.inputTableLayout.RowCount = 1;
            this.inputTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.inputTableLayout.Size = new System.Drawing.Size(193, 58);
            this.inputTableLayout.TabIndex = 4;
            // 
            // lotsChoice1
            // 
            this.lotsChoice1.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lotsChoice1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lotsChoice1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotsChoice1.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lotsChoice1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotsChoice1.Location = new System.Drawing.Point(31, 19);
            this.lotsChoice1.Name = "lotsChoice1";
            this.lotsChoice1.Size = new System.Drawing.Size(80, 20);
            this.lotsChoice1.TabIndex = 1;
            this.lotsChoice1.ThousandsSeparator = true;
            this.lotsChoice1.ValueDescription = null;
            // 
            // rangeNumeric1
            // 
            this.rangeNumeric1.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rangeNumeric1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rangeNumeric1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rangeNumeric1.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rangeNumeric1.Location = new System.Drawing.Point(126, 19);
            this.rangeNumeric1.Name = "rangeNumeric1";
            this.rangeNumeric1.Size = new System.Drawing.Size(64, 20);
            this.rangeNumeric1.TabIndex = 3;
            this.rangeNumeric1.ThousandsSeparator = true;
            this.rangeNumeric1.ValueDescription = null;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.inputTableLayout);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1, 243);
            this.panel2.Margin = new System.Windows.Forms.Padding(1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(195, 60);
            this.panel2.TabIndex = 5;
            // 
            // sellPrice
            // 
            this.sellPrice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sellPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.sellPrice.Location = new System.Drawing.Point(68, 54);
            this.sellPrice.Margin = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.sellPrice.Name = "sellPrice";
            this.sellPrice.Size = new System.Drawing.Size(95, 123);
            this.sellPrice.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(58)))), ((int)(((byte)(109)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.instr);
            this.panel1.Controls.Add(this.closeButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Margin = new System.Windows.Forms.Padding(1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(195, 58);
            this.panel1.TabIndex = 0;
            // 
            // instr
            // 
            this.instr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.instr.ForeColor = System.Drawing.Color.White;
            this.instr.Location = new System.Drawing.Point(0, 0);
            this.instr.Name = "instr";
            this.instr.Size = new System.Drawing.Size(174, 56);
            this.instr.TabIndex = 6;
            // 
            // closeButton
            // 
            this.closeButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.closeButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.closeButton.ForeColor = System.Drawing.Color.White;
            this.closeButton.Location = new System.Drawing.Point(174, 0);
            this.closeButton.MaximumSize = new System.Drawing.Size(19, 19);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(19, 19);
            this.closeButton.TabIndex = 4;
            this.closeButton.Text = "X";
            this.closeButton.UseVisualStyleBackColor = false;
            // 
            // MainTableLayout
            // 
            this.MainTableLayout.ColumnCount = 2;
            this.MainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.MainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.MainTableLayout.Controls.Add(this.panel1, 0, 0);
            this.MainTableLayout.Controls.Add(this.panel2, 0, 2);
            this.MainTableLayout.Controls.Add(this.panelBuy, 1, 1);
            this.MainTableLayout.Controls.Add(this.panelSell, 0, 1);
            this.MainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTableLayout.Location = new System.Drawing.Point(0, 0);
            this.MainTableLayout.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.MainTableLayout.Name = "MainTableLayout";
            this.MainTableLayout.RowCount = 3;
            this.MainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.MainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.MainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.MainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.MainTableLayout.Size = new System.Drawing.Size(394, 304);
            this.MainTableLayout.TabIndex = 6;
            // 
            // panelSell
            // 
            this.panelSell.BackColor = System.Drawing.Color.White;
            this.panelSell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSell.Controls.Add(this.tableLayoutPanel2);
            this.panelSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSell.Location = new System.Drawing.Point(1, 61);
            this.panelSell.Margin = new System.Windows.Forms.Padding(1);
            this.panelSell.Name = "panelSell";
            this.panelSell.Size = new System.Drawing.Size(195, 180);
            this.panelSell.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.Controls.Add(this.sellPrice, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.sellCurr, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.sellPrice1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.sellPrice2, 2, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "sellTableLayout";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(193, 178);
            this.tableLayoutPanel2.TabIndex = 8;
            // 
            // sellCurr
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.sellCurr, 3);
            this.sellCurr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sellCurr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sellCurr.Location = new System.Drawing.Point(0, 0);
            this.sellCurr.Margin = new System.Windows.Forms.Padding(0);
            this.sellCurr.Name = "sellCurr";
            this.sellCurr.Size = new System.Drawing.Size(193, 53);
            this.sellCurr.TabIndex = 4;
            // 
            // sellPrice1
            // 
            this.sellPrice1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sellPrice1.Location = new System.Drawing.Point(0, 63);
            this.sellPrice1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.sellPrice1.Name = "sellPrice1";
            this.sellPrice1.Size = new System.Drawing.Size(67, 115);
            this.sellPrice1.TabIndex = 6;
            // 
            // sellPrice2
            // 
            this.sellPrice2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sellPrice2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sellPrice2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.sellPrice2.Location = new System.Drawing.Point(163, 53);
            this.sellPrice2.Margin = new System.Windows.Forms.Padding(0, 0, 1, 20);
            this.sellPrice2.Name = "sellPrice2";
            this.sellPrice2.Size = new System.Drawing.Size(29, 105);
            this.sellPrice2.TabIndex = 7;
            // 
            // InformerCell
            // 
            this.Controls.Add(this.MainTableLayout);
            this.MaximumSize = new System.Drawing.Size(400, 400);
            this.Name = "InformerCell";
            this.Size = new System.Drawing.Size(394, 304);
            ((System.ComponentModel.ISupportInitialize)(this.lotsChoice)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panelBuy.ResumeLayout(false);
            this.inputTableLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lotsChoice1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rangeNumeric1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.MainTableLayout.ResumeLayout(false);
            this.panelSell.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Layout
        public InformerCell(ITableItem item)
            : base(item)
        {
            InitializeComponent();

            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new System.Drawing.Size(180, 140);
            // Replaces the designer's 400x400 maximum.
            MaximumSize = new System.Drawing.Size(400, 300);
            BackColor = Color.FromKnownColor(KnownColor.Control);
            // GetDefaultSize returns 180x140, the same as the minimum just set, so a new tile
            // starts at its smallest size whatever the designer size was.
            this.Size = GetDefaultSize();
            MainTableLayout.SetColumnSpan(panel2, 2);
            // Both spans are needed because the title and input panels sit alone in their rows and
            // would otherwise fill only the left half.
            MainTableLayout.SetColumnSpan(panel1, 2);

            tableLayoutPanel3.SetColumnSpan(buyCurr, 3);
            // sellCurr already spans three columns from the designer, and the buy header gets the
            // same span here.
            tableLayoutPanel2.SetColumnSpan(sellCurr, 3);

            sellPrice2.TextAlignment = ContentAlignment.MiddleLeft;
            // The trailing parts are left aligned so that on both sides they sit directly against
            // the larger main part.
            buyPrice2.TextAlignment = ContentAlignment.MiddleLeft;

            // Only when range is allowed does the base class get a range control. It is null
            // otherwise, and any code that reads rangeNumeric must check for that.
            if (this.IsRangeAllowed())
            {
                rangeNumeric1.Minimum = 0;
                rangeNumeric1.Maximum = 10000;
                rangeNumeric1.Increment = 1;
                // The bounds are set before Value so that the default range is checked against 0
                // to 10000 rather than the designer's limits.
                rangeNumeric1.Value = (decimal)GetDefaultRange();
                rangeNumeric1.ValueDescription = "pips";
                this.rangeNumeric = rangeNumeric1;
            }
            else
            {
                rangeNumeric = null;
                // The hidden box still keeps its 35 percent column, so the lot box does not widen.
                rangeNumeric1.Visible = false;
            }

            tableLayoutPanel2.MouseEnter += delegate(Object sender, EventArgs e)
            {
                // activeColor is static, so a colour loaded into any tile shows here on the next
                // hover.
                this.tableLayoutPanel2.BackColor = activeColor;
            };
            tableLayoutPanel2.MouseLeave += delegate(Object sender, EventArgs e)
            {
                // White restores the panel background set in the designer.
                this.tableLayoutPanel2.BackColor = Color.FromArgb(255, 255, 255);
            };
            // Child labels cover the panel, so each child needs its own hover and click handlers.
            // Clicking anywhere on the sell side submits 10001, and the buy side submits 10000.
            // Nothing is submitted while the tile is locked.
            for (int i = 0; i < tableLayoutPanel2.Controls.Count; i++)
            {
                // The loop covers only the children present now: the header and the three price
                // labels. A label added later gets neither highlight nor order click.
                tableLayoutPanel2.Controls[i].MouseEnter += delegate(Object sender, EventArgs e)
                {
                    this.tableLayoutPanel2.BackColor = activeColor;
                };
                tableLayoutPanel2.Controls[i].MouseLeave += delegate(Object sender, EventArgs e)
                {
                    this.tableLayoutPanel2.BackColor = Color.FromArgb(255, 255, 255);
                };
                tableLayoutPanel2.Controls[i].MouseDown += delegate(Object sender, MouseEventArgs e)
                {
                    // Only the left button counts, and locked comes from the base class. The order
                    // goes to submitOrder directly on the press, with no confirmation step.
                    if (e.Button == MouseButtons.Left && !locked)
                    {
                        this.submitOrder(Const.VALUE_SELL);
                    }
                };

            }
            tableLayoutPanel3.MouseEnter += delegate(Object sender, EventArgs e)
            {
                this.tableLayoutPanel3.BackColor = activeColor;
            };
            tableLayoutPanel3.MouseLeave += delegate(Object sender, EventArgs e)
            {
                this.tableLayoutPanel3.BackColor = Color.FromArgb(255, 255, 255);
            };
            // Same wiring as the sell side. The buy header label is included, so a press on it
            // also submits a buy.
            for (int i = 0; i < tableLayoutPanel3.Controls.Count; i++)
            {
                tableLayoutPanel3.Controls[i].MouseEnter += delegate(Object sender, EventArgs e)
                {
                    this.tableLayoutPanel3.BackColor = activeColor;
                };
                tableLayoutPanel3.Controls[i].MouseLeave += delegate(Object sender, EventArgs e)
                {
                    this.tableLayoutPanel3.BackColor = Color.FromArgb(255, 255, 255);
                };
                tableLayoutPanel3.Controls[i].MouseDown += delegate(Object sender, MouseEventArgs e)
                {
                    if (e.Button == MouseButtons.Left && !locked)
                    {
                        this.submitOrder(Const.VALUE_BUY);
                    }
                };

            }
            // Mouse events on the label are forwarded to the tile, so dragging the title moves the
            // cell.
            instr.MouseDown += delegate(Object sender, MouseEventArgs e)
            {
                this.OnMouseDown(e);
            };
            instr.MouseMove += delegate(Object sender, MouseEventArgs e)
            {
                this.OnMouseMove(e);
            };
            instr.DoubleClick += delegate(Object sender, EventArgs e)
            {
                // AllowEditing gates both renaming and closing. When it is false, a double-click
                // and the X button do nothing.
                if (AllowEditing)
                {
                    this.BeginEditMode();
                }

            };
            closeButton.Click += delegate(Object sender, EventArgs e)
            {
                // The cast requires item to be a non-null Infor. remove runs on the item before
                // OnRemoveItem drops the tile.
                if (AllowEditing)
                {
                    ((Infor)this.item).remove();
                    this.OnRemoveItem();
                }
            };

            // Pixel units keep the input fonts independent of screen DPI. Automatic scaling is
            // also switched off above.
            lotsChoice1.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            // Both inputs start at 9px. setfonts replaces the lot font on each resize, and the
            // range font follows it.
            rangeNumeric1.Font = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            // Exposes the designer control to the base class, which works through lotsChoice. This
            // must happen before fillLots and before any resize.
            this.lotsChoice = this.lotsChoice1;
            // The base handler receives the designer control as sender.
            this.lotsChoice1.ValueChanged += delegate(Object sender, EventArgs e)
            {
                lotsChoice_ValueChanged(sender, e);
            };

            // Runs last, after lotsChoice is set and ValueChanged is wired, so any value change
            // made while filling goes through the handler just attached.
            fillLots();
        }

        /// <summary>
        /// Non-null exactly while the rename overlay is open. BeginUsingInstrumTextBox uses it as
        /// its guard, and EndUsingInstrumTextBox clears it.
        /// </summary>
        private TextBox instrTextBox;
        /// <summary>
        /// Panel that carries the text box over the title. It is added to this tile's Controls when
        /// editing starts and removed on teardown.
        /// </summary>
        private Control thisBoard;

        /// <summary>
        /// Overlays a text box on the instrument label for renaming, with suggestions from the
        /// cached instrument names. It does nothing if an editor is already open or editing is
        /// disabled.
        /// </summary>
        private void BeginUsingInstrumTextBox()
        {
            if (instrTextBox == null && FEnableInstrumentEditing)
            {

                thisBoard = new Panel();
                object dummy;
                TextBox entry = new TextBox();

                if (item != null)
                {
                    // Starts from column 0, the same text the title label shows. A tile without an
                    // item starts with an empty box.
                    entry.Text = item.getColumnLabel(0, null, out dummy);
                }

                AutoCompleteStringCollection AutoCompleteEntryies = new AutoCompleteStringCollection();
                // Names are read once per opening, so instruments cached later appear only the
                // next time the editor opens.
                AutoCompleteEntryies.AddRange(BaseApplication.App.MultiDataCache.getSortedInstrumNames());
                entry.AutoCompleteMode = AutoCompleteMode.Suggest;
                entry.AutoCompleteSource = AutoCompleteSource.CustomSource;
                entry.AutoCompleteCustomSource = AutoCompleteEntryies;

                thisBoard.BackColor = instr.BackColor;
                // Hidden so that a click on X cannot remove the tile during an edit. The teardown
                // shows it again.
                closeButton.Visible = false;
                entry.KeyDown += delegate(Object sender, KeyEventArgs e)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        // Return applies the typed name and Escape cancels it.
                        this.EndUsingInstrumTextBox(true, 13);
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        this.EndUsingInstrumTextBox(false, 27);
                    }
                };

                // Losing focus counts as cancel, so clicking elsewhere never applies a half-typed
                // name.
                entry.LostFocus += delegate(Object sender, EventArgs e)
                {
                    this.EndUsingInstrumTextBox(false, 27);
                };

                instrTextBox = entry;

                // This Font constructor takes only a name and a size, so the box uses regular
                // style and point units, not the label's full font.
                instrTextBox.Font = new Font(instr.myFont.Name, instr.myFont.Size);
                instrTextBox.BorderStyle = BorderStyle.FixedSingle;
                thisBoard.Controls.Add(entry);
                Controls.Add(thisBoard);
                // The overlay is offset by 1px so the label's border stays visible. The box is
                // inset 5px on each side and centred vertically.
                thisBoard.Bounds = instr.Bounds;
                thisBoard.Left = thisBoard.Left + 1;
                thisBoard.Top = thisBoard.Top + 1;

                instrTextBox.Width = thisBoard.Width - 10;
                // For example, a 56px board and a 20px text box give 56/2 - 20/2 + 1 = 19.
                instrTextBox.Top = thisBoard.Height / 2 - instrTextBox.Height / 2 + 1;
                instrTextBox.Left = 5;

                // Controls added later sit lower in the z-order, so without this the main table
                // would cover the overlay.
                thisBoard.BringToFront();
                entry.Focus();
                // isEditingNow is a base-class flag, and it is cleared only by the teardown of
                // EndUsingInstrumTextBox.
                isEditingNow = true;
            }
        }

        /// <summary>
        /// Closes the in-place instrument editor. The name is upper-cased and trimmed before use.
        /// The second argument is ignored.
        /// </summary>
        private void EndUsingInstrumTextBox(bool needApply, int dummy)
        {
            if (needApply)
            {
                Infor inform = item as Infor;

                // Applying requires an open editor, since instrTextBox is read here. For example,
                // " eurusd " becomes "EURUSD". ToUpper follows the current culture.
                string txt = instrTextBox.Text.ToUpper().Trim();

                // With no item yet, the cell is a new, empty tile.
                if (inform == null)
                {
                    // An empty name removes the tile. Execution still continues to the
                    // availability check below.
                    if (txt == "")
                    {
                        OnRemoveItem();
                    }

                    // A known name replaces the placeholder with a new Infor item. An unknown name
                    // returns early, which leaves the editor open so the user can correct it.
                    if (BaseApplication.App.MultiDataCache.CheckInstrumentAvailable(txt))
                    {
                        OnRemoveItem();
                        // The new item is built from the cache's instrument and the application
                        // settings. It is handed to OnAddItem after OnRemoveItem has dropped the
                        // placeholder.
                        item = new Infor(BaseApplication.App.MultiDataCache.getInstrumentByName(txt), BaseApplication.App, null, BaseApplication.App.Settings);
                        OnAddItem(item);
                    }
                    else
                    {
                        // Besides the open editor, the close button stays hidden and isEditingNow
                        // stays true until the next Return, Escape or loss of focus.
                        return;
                    }
                }
                else
                {
                    // For an existing item, an empty name deletes the item and the tile. A
                    // different known name switches the symbol and reloads the prices and lots. An
                    // unchanged or unknown name is ignored.
                    if (txt == "")
                    {
                        ((Infor)item).remove();
                        OnRemoveItem();
                    }
                    else if ((inform.instrument != null) && (inform.instrument.Name != txt) && ((IDataCacheBusinessObject)inform.instrument).DataCache.CheckInstrumentAvailable(txt))
                    {
                        inform.changeSymbol(txt);
                        // The labels are refreshed before the lots are refilled.
                        UpdateData();
                        fillLots();
                    }
                }
            }
            else
            {
                // If the edit is cancelled on a tile that never had an item, the tile is removed
                // rather than left empty.
                if (item == null)
                {
                    OnRemoveItem();

                }
            }

            // This teardown runs on every path except the early return. It always restores the
            // close button and clears the editing flag.
            this.Controls.Remove(thisBoard);
            instrTextBox = null;
            closeButton.Visible = true;
            isEditingNow = false;
        }

        /// <summary>
        /// Requires a non-null item, since both branches read column 0 before any check. The
        /// branches differ only in where the prices come from. If the item is not an Infor or has
        /// no instrument, the currency labels keep their previous text.
        /// </summary>
        public override void UpdateData()
        {
            object dummy;
            if (!optionMode)
            {
                instr.Text = item.getColumnLabel(0, null, out dummy);

                // Column 8 feeds the sell side and column 10 the buy side. ParsePrice is expected
                // to return at least three parts, which fill the leading, middle and trailing
                // labels.
                string[] strs = ParsePrice(item.getColumnLabel(8, null, out dummy));
                sellPrice1.Text = strs[0];
                sellPrice.Text = strs[1];
                sellPrice2.Text = strs[2];

                strs = ParsePrice(item.getColumnLabel(10, null, out dummy));
                buyPrice1.Text = strs[0];
                buyPrice.Text = strs[1];
                buyPrice2.Text = strs[2];

                Infor entry = item as Infor;
                if (entry != null)
                {
                    if (entry.instrument != null)
                    {
                        string strb = entry.instrument.Exp1;
                        baseCurrency.Text = strb;
                        // buyStr and sellStr come from the base class. With an Exp1 of "EUR", the
                        // header reads buyStr, a space, then "EUR".
                        buyCurr.Text = buyStr + " " + strb;
                        sellCurr.Text = sellStr + " " + strb;
                    }
                }
            }
            else
            {
                instr.Text = item.getColumnLabel(0, null, out dummy);

                // In option mode, the stored bid and ask replace the quote columns. They are
                // formatted with four decimals before being split.
                string[] strs = this.ParsePrice(optionBid.ToString("f4"));
                sellPrice1.Text = strs[0];
                sellPrice.Text = strs[1];
                sellPrice2.Text = strs[2];

                strs = this.ParsePrice(optionAsk.ToString("f4"));
                buyPrice1.Text = strs[0];
                buyPrice.Text = strs[1];
                buyPrice2.Text = strs[2];

                Infor entry = item as Infor;
                if (entry != null)
                {
                    if (entry.instrument != null)
                    {
                        string strb = entry.instrument.Exp1;
                        baseCurrency.Text = strb;
                        buyCurr.Text = buyStr + " " + strb;
                        sellCurr.Text = sellStr + " " + strb;
                    }
                }
            }
        }

        /// <summary>
        /// Setting OptionMode does not redraw. The labels switch source at the next UpdateData or
        /// SetOptionPrice.
        /// </summary>
        private bool optionMode = false;
        /// <summary>
        /// All three start at zero, so option mode before the first SetOptionPrice shows a
        /// formatted zero on both sides.
        /// </summary>
        private float optionBid = 0, optionAsk = 0, optionPrevClose = 0;

        public bool OptionMode
        {
            get
            {
                return optionMode;
            }
            set
            {
                optionMode = value;
            }
        }

        /// <summary>
        /// Stores the option quotes and redraws at once. The previous close is stored but not
        /// shown.
        /// </summary>
        public void SetOptionPrice(float bid, float ask, float prevClose)
        {
            this.optionBid = bid;
            this.optionAsk = ask;
            this.optionPrevClose = prevClose;
            // UpdateData runs even when option mode is off. In that case it redraws from the
            // item's columns, and the stored values wait until option mode is on.
            this.UpdateData();
        }

        public void SetOptionInfo()
        {

        }


        /// <summary>
        /// External tiles never enter rename mode.
        /// </summary>
        public override void BeginEditMode()
        {
            // externalUsing is set by ExternalUse.
            if (externalUsing)
            {
                return;
            }
            // The base edit mode starts before the overlay opens.
            base.BeginEditMode();
            BeginUsingInstrumTextBox();
        }

        public override void EndEditMode(bool apply)
        {
            // The apply flag passes straight through. With apply true and an unknown name on a new
            // tile, the overlay stays open.
            this.EndUsingInstrumTextBox(apply, 27);
        }

        public override bool AllowCreateNewCells
        {
            get
            {
                return true;
            }
        }

        public override System.Drawing.Size GetDefaultSize()
        {
            // Matches the minimum set in the constructor, which is 180x140.
            return new System.Drawing.Size(180, 140);
        }

        /// <summary>
        /// Locking also disables the lot and range inputs, not just order clicks.
        /// </summary>
        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                // The range box is disabled too, even when hidden, and unlocking re-enables both
                // inputs.
                base.Locked = value;
                this.lotsChoice1.Enabled = !value;
                this.rangeNumeric1.Enabled = !value;
            }
        }

        public override Cell Copy(ITableItem item)
        {
            // The copy is a fresh tile for the given item. Option mode, option prices, the lock
            // and external use are not carried over.
            return new InformerCell(item);
        }

        public override string PluginName
        {
            get { return "FXBoardCell"; }
        }

        public override string PluginID
        {
            // callBack compares saved settings against this exact string, so changing it causes
            // settings saved earlier for this tile to be skipped.
            get { return "fxboardcellnew:01.11.2007:bravoro"; }
        }

        public override void ApplyProperties()
        {

        }

        public override System.Collections.ArrayList Properties
        {
            get
            {
                ArrayList list = base.Properties;
                // Names the settings group that the active colour appears under.
                string graphCat = "Active board plugin (" + PluginName + ")";
                // The plugin ID goes into the hidden category so that callBack can match it later.
                // The active colour is stored as an ARGB integer.
                list.Add(new DynProperty("PluginID", PluginID, DynProperty.STRING, "hidden"));
                list.Add(new DynProperty("Active Color", activeColor.ToArgb(), DynProperty.COLOR, graphCat));
                return list;
            }
        }

        public override void callBack(System.Collections.ArrayList properties)
        {
            try
            {
                string id = (string)DynProperty.getPropValue(properties, "PluginID");
                // Settings saved by another plugin are logged and skipped. Any exception is logged
                // here rather than thrown.
                if (id != this.PluginID)
                {
                    Utils.log("InformerCell::callback::Попытка применить настройки другого плагина::");
                    return; //Другой плагин
                }

                // The saved value must unbox as an int. Otherwise the exception is logged and
                // base.callBack is skipped, so none of the base settings apply either.
                activeColor = Color.FromArgb((int)DynProperty.getPropValue(properties, "Active Color"));

                base.callBack(properties);
            }
            catch (System.Exception e)
            {
                Utils.log("InformerCell::callback::Ошибка при применении настроек::" + e.Message);
            }
        }

        /// <summary>
        /// Selection shows a sunken border on red. Deselection restores the single border and the
        /// Control colour set in the constructor.
        /// </summary>
        public override void SetSelectedInterface(bool sel)
        {
            if (sel)
            {
                this.BorderStyle = BorderStyle.Fixed3D;
                this.BackColor = Color.Red;
            }
            else
            {
                this.BorderStyle = BorderStyle.FixedSingle;
                this.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
        }

        /// <summary>
        /// Static, so changing the active colour from one tile's settings affects every tile.
        /// </summary>
        private static Color activeColor = Color.FromArgb(255, 255, 0);

        #endregion

        #region IEXternalCell
        /// <summary>
        /// Use as External cell
        /// для использования из ExternalPanel
        /// </summary>
        public override void ExternalUse()
        { //use as public instrument table cell 
            // In external use the tile cannot be moved, BeginEditMode returns early, and the close
            // button stays hidden. Its 170x130 minimum is below the normal 180x140.
            AllowMoving = false;
            externalUsing = true;

            closeButton.Visible = false;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.MinimumSize = new Size(170, 130);
            Infor entry = item as Infor;
            if (entry != null)
            {
                // Registers the tile as a listener of its own item. A tile whose item is not an
                // Infor registers nothing.
                entry.addItemListener(this);
            }
        }
        #endregion

        #region ResizeAdaptation
        protected override void OnResize(System.EventArgs e)
        {
            // The base handler runs first, then the fonts are refitted. This happens on every size
            // change, so AdaptFont runs often and allocates new fonts each time.
            base.OnResize(e);
            Rectangle rc = this.ClientRectangle;
            setfonts(rc.Width, rc.Height);
        }

        /// <summary>
        /// Adjusts the font one point at a time until the text just fits the rectangle. If the text
        /// already fits with room to spare, it grows the font until the text reaches a bound.
        /// Otherwise it shrinks the font until the text fits or the size reaches 1. The input font
        /// comes back unchanged when the measured text has no width or height. Every step allocates
        /// a new Font, and none of them is disposed here.
        /// </summary>
        private static System.Drawing.Font AdaptFont(System.Drawing.Font entry, string text, System.Drawing.Rectangle rectangle)
        {
            // Keeps the starting font so it can be returned when a single step is enough to cross
            // the limit.
            System.Drawing.Font upper = new System.Drawing.Font(entry.FontFamily, entry.Size, entry.Unit);

            System.Drawing.SizeF orb = TextRenderer.MeasureText(text, entry);
            if (orb.Width <= 0 || orb.Height <= 0)
            {
                return entry;
            }


            // Growth needs strict room on both axes. A text that exactly touches an edge takes the
            // shrink branch instead.
            if (orb.Width < rectangle.Width && orb.Height < rectangle.Height)
            {
                // Each step adds one unit of the font's own Unit, which is one pixel with the
                // constructor's pixel fonts. FontStyle is not passed, so every new font built here
                // is regular.
                entry = new System.Drawing.Font(entry.FontFamily, entry.Size + 1, entry.Unit);
                orb = TextRenderer.MeasureText(text, entry);

                // When one point more already overflows, the starting size is kept. For example,
                // 9pt fits and 10pt overflows, so 9pt is returned.
                if (orb.Width >= rectangle.Width || orb.Height >= rectangle.Height)
                {
                    return upper;
                }

                entry = upper;
                // The growth loop restarts from the starting size and stops at the first size that
                // reaches a bound. That size touches or overflows the rectangle, so the result may
                // be one point larger than fits.
                do
                {
                    entry = new System.Drawing.Font(entry.FontFamily, entry.Size + 1, entry.Unit);
                    orb = TextRenderer.MeasureText(text, entry);

                } while (!((orb.Width >= rectangle.Width) || (orb.Height >= rectangle.Height)));
                return entry;
            }



            // A size of 1 is the floor. Shrinking below it would end the loop only by chance.
            if (entry.Size == 1)
            {
                return entry;
            }

            entry = new System.Drawing.Font(entry.FontFamily, entry.Size - 1, entry.Unit);
            orb = TextRenderer.MeasureText(text, entry);

            // When one point less fits, the starting size is returned rather than the smaller one.
            // For example, with 10pt overflowing and 9pt fitting, 10pt comes back.
            if (orb.Width <= rectangle.Width && orb.Height <= rectangle.Height)
            {
                return upper;
            }

            entry = upper;
            // Steps down from the starting size until the text fits or the size reaches 1. Either
            // way, the last font tried is the result.
            do
            {
                // Each step removes one unit of the font's Unit. Starting from 9px, at most eight
                // steps reach the floor of 1.
                entry = new System.Drawing.Font(entry.FontFamily, entry.Size - 1, entry.Unit);
                orb = TextRenderer.MeasureText(text, entry);

                if (orb.Width <= rectangle.Width && orb.Height <= rectangle.Height)
                {
                    break;
                }
            } while (entry.Size != 1);

            return entry;
        }

        private void setfonts(int width, int height)
        {

            // Sizes the lot font from the lot box itself, capped at 60% of the input row height.
            // For example, a 58px row gives a cap of 34px. The width and height passed in are not
            // used.
            System.Drawing.Rectangle rectangle = lotsChoice.Bounds;
            if (rectangle.Height > inputTableLayout.Height * 0.6)
            {
                rectangle.Height = (int)(inputTableLayout.Height * 0.6);
            }

            // The two extra characters leave room around the digits, so the font stops growing
            // before the value touches the box edge.
            lotsChoice.Font = AdaptFont(lotsChoice.Font, lotsChoice.Text + "MM", rectangle);
            if (rangeNumeric != null)
            {
                // The range box always copies the lot font so both inputs look alike. It is null
                // when range is not allowed.
                rangeNumeric.Font = lotsChoice.Font;
            }
        }
        #endregion

        public override Dictionary<string, Font> GetFonts()
        {
            // Only the lot font is saved. SetFonts rebuilds the range font from it.
            Dictionary<string, Font> dict = new Dictionary<string, Font>(10);
            dict.Add("lotsChoice", this.lotsChoice.Font);
            return dict;
        }

        /// <summary>
        /// Null means there are no saved fonts. A dictionary without the "lotsChoice" key throws
        /// KeyNotFoundException.
        /// </summary>
        public override void SetFonts(Dictionary<string, Font> fonts)
        {
            if (fonts == null)
            {
                return;
            }
            this.lotsChoice.Font = fonts["lotsChoice"];
            if (rangeNumeric != null)
            {
                // The range box again copies the lot font and is skipped when range is not
                // allowed.
                this.rangeNumeric.Font = this.lotsChoice.Font;
            }
        }
    }
}
