/*
 * A fixed-size dialog for filtering trades. It collects a minimum volume, a minimum and maximum
 * price, and a space-separated exchange list, each paired with a checkbox. The input controls are
 * public so the caller can read them after ShowDialog returns; the form applies no filtering
 * itself. OK and Cancel carry DialogResult values, so pressing either closes the dialog with that
 * result.
 */
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen.filters
{
    public class TradesFilterScr : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        /// <summary>
        /// Declared as NumericUpDown but created as PFNumeric in InitializeComponent.
        /// </summary>
        public System.Windows.Forms.NumericUpDown minVol;
        public System.Windows.Forms.CheckBox minVolCh;
        public System.Windows.Forms.CheckBox minPriceCh;
        public System.Windows.Forms.CheckBox maxPriceCh;
        public System.Windows.Forms.NumericUpDown minPr;
        public System.Windows.Forms.NumericUpDown maxPr;
        public System.Windows.Forms.CheckBox exchCh;
        public System.Windows.Forms.TextBox exchanges;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.Container components = null;

        public TradesFilterScr()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the designer's English
            // texts on controls that only exist from that point.
            Localize();
            // Borrows the icon of the main application form instead of keeping its own.
            Icon=((Form)NetTrader.getInstance()).Icon;
            guiHelper.transVertical(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// A colon is appended after each translated checkbox caption, so the resource keys
        /// themselves hold no trailing colon.
        /// </summary>
        public void Localize()
        {
            button1.Text=Resources.getResource("Ok");
            button2.Text=Resources.getResource("Cancel");
            minVolCh.Text=Resources.getResource("Trade Volume Min.")+":";
            minPriceCh.Text=Resources.getResource("Price Minimum")+":";
            maxPriceCh.Text=Resources.getResource("Price Maximum")+":";
            exchCh.Text=Resources.getResource("Only Trade Exchanges")+":";
            label1.Text=Resources.getResource("Separate exchanges using a space.");
            Text=Resources.getResource("Filters: Time and Sales");
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button1.FlatStyle=System.Windows.Forms.FlatStyle.System;
            this.button2 = new System.Windows.Forms.Button();
            this.button2.FlatStyle=System.Windows.Forms.FlatStyle.System;
            this.minVol = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.minVolCh = new System.Windows.Forms.CheckBox();
            this.minPriceCh = new System.Windows.Forms.CheckBox();
            this.maxPriceCh = new System.Windows.Forms.CheckBox();
            this.minPr = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.maxPr = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.exchCh = new System.Windows.Forms.CheckBox();
            this.exchanges = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.minVol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minPr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxPr)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(172, 300);
            this.button1.Name = "button1";
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(260, 300);
            this.button2.Name = "button2";
            this.button2.TabIndex = 1;
            this.button2.Text = "Cancel";
            // 
            // minVol
            // 
            this.minVol.Location = new System.Drawing.Point(144, 24);
            this.minVol.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.minVol.Name = "minVol";
            this.minVol.Size = new System.Drawing.Size(88, 20);
            this.minVol.TabIndex = 3;
            // 
            // minVolCh
            // 
            this.minVolCh.Location = new System.Drawing.Point(16, 24);
            this.minVolCh.Name = "minVolCh";
            this.minVolCh.Size = new System.Drawing.Size(128, 24);
            this.minVolCh.TabIndex = 4;
            this.minVolCh.Text = "Trade Volume Min.:";
            // 
            // minPriceCh
            // 
            this.minPriceCh.Location = new System.Drawing.Point(16, 84);
            this.minPriceCh.Name = "minPriceCh";
            this.minPriceCh.TabIndex = 5;
            this.minPriceCh.Text = "Price Minimum:";
            // 
            // maxPriceCh
            // 
            this.maxPriceCh.Location = new System.Drawing.Point(16, 116);
            this.maxPriceCh.Name = "maxPriceCh";
            this.maxPriceCh.TabIndex = 6;
            this.maxPriceCh.Text = "Price Maximum:";
            // 
            // minPr
            // 
            this.minPr.DecimalPlaces = 4;
            this.minPr.Location = new System.Drawing.Point(120, 88);
            this.minPr.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.minPr.Name = "minPr";
            this.minPr.Size = new System.Drawing.Size(92, 20);
            this.minPr.TabIndex = 7;
            // 
            // maxPr
            // 
            this.maxPr.DecimalPlaces = 4;
            this.maxPr.Location = new System.Drawing.Point(120, 120);
            this.maxPr.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.maxPr.Name = "maxPr";
            this.maxPr.Size = new System.Drawing.Size(92, 20);
            this.maxPr.TabIndex = 8;
            // 
            // exchCh
            // 
            this.exchCh.Location = new System.Drawing.Point(16, 200);
            this.exchCh.Name = "exchCh";
            this.exchCh.Size = new System.Drawing.Size(144, 24);
            this.exchCh.TabIndex = 9;
            this.exchCh.Text = "Only Trade Exchanges:";
            // 
            // exchanges
            // 
            this.exchanges.Location = new System.Drawing.Point(160, 200);
            this.exchanges.Name = "exchanges";
            this.exchanges.Size = new System.Drawing.Size(172, 20);
            this.exchanges.TabIndex = 10;
            this.exchanges.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(160, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 23);
            this.label1.TabIndex = 11;
            this.label1.Text = "Separate exchanges using a space.";
            // 
            // TradesFilterScr
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(352, 338);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.exchanges);
            this.Controls.Add(this.exchCh);
            this.Controls.Add(this.maxPr);
            this.Controls.Add(this.minPr);
            this.Controls.Add(this.maxPriceCh);
            this.Controls.Add(this.minPriceCh);
            this.Controls.Add(this.minVolCh);
            this.Controls.Add(this.minVol);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "TradesFilterScr";
            this.Text = "Filters: Time and Sales";
            ((System.ComponentModel.ISupportInitialize)(this.minVol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minPr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxPr)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
