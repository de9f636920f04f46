/*
 * Builds a form around a grid that the constructor creates, configures and fills by hand once
 * InitializeComponent has run. The grid gets four text columns, then eleven fixed rows whose four
 * values line up with those columns in order. Once every row is in place, a second pass gives each
 * cell a TagInfo made from its own text. Dispose releases the components container before handing
 * off to the base form.
 */
namespace DemoApp
{
    using System;
    using System.Windows.Forms;
    using com.bravoro.zendetro.gui.element;
    using System.Drawing;
    
    
    public partial class RateGridForm : System.Windows.Forms.Form
    {
		/// <summary>
		/// Container that Dispose releases; it can be null, which is why Dispose checks it first.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.Button buttonCalcSL_TP;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.TextBox textBox5;
        private com.bravoro.zendetro.gui.element.AdvancedDataGridView advancedDataGridView1;
        
        /// <summary>
        /// The container is released only on an explicit dispose (disposing true); base.Dispose
        /// runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The grid is built after InitializeComponent, so it joins Controls after whatever that
        /// call adds.
        /// </summary>
        public RateGridForm() 
        {
            this.InitializeComponent();
            this.advancedDataGridView1 = new com.bravoro.zendetro.gui.element.AdvancedDataGridView();
            this.advancedDataGridView1.RowHeadersVisible = false;
			// Keeping this off means Rows.Count covers only the rows added below, so the tagging
			// loop finds a value in every cell it reads.
			this.advancedDataGridView1.AllowUserToAddRows = false;
            this.advancedDataGridView1.BackgroundColor = System.Drawing.Color.White;
			this.advancedDataGridView1.Dock = DockStyle.Fill;
			this.Controls.Add(this.advancedDataGridView1);
			// At the front the grid is docked last, so it fills only the space panel1 leaves.
			this.advancedDataGridView1.BringToFront();
			// Each of the four columns gets two empty strings and no sort rule; the one variable
			// is reused, but each Add registers a fresh column instance.
			com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumn dataGridViewCell = new com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumn ( "" , "" , com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumnSortRule . None ) ; 
			advancedDataGridView1 . Columns . Add ( dataGridViewCell ) ; 
			dataGridViewCell = new com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumn ( "" , "" , com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumnSortRule . None ) ; 
			advancedDataGridView1 . Columns . Add ( dataGridViewCell ) ; 
			dataGridViewCell = new com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumn ( "" , "" , com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumnSortRule . None ) ; 
			advancedDataGridView1 . Columns . Add ( dataGridViewCell ) ; 
			dataGridViewCell = new com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumn ( "" , "" , com . bravoro . zendetro . gui . element . AdvancedDataGridViewTextBoxColumnSortRule . None ) ; 
			advancedDataGridView1 . Columns . Add ( dataGridViewCell ) ; 
            this.advancedDataGridView1.AutoShrink = true;
            // Each row supplies exactly four values, one per column, with the last left as an
            // empty string rather than null so the tagging loop can still call ToString on it.
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "EUR",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "EUR",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "EUR",
                        "10",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "EUR",
                        "10",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "USD",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "Demo",
                        "USD",
                        "1",
                        ""});
			this.advancedDataGridView1.Rows.Add(new Object[] {
                        "JaneD",
                        "EUR",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "JaneD",
                        "EUR",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "JaneD",
                        "USD",
                        "1",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "JaneD",
                        "USD",
                        "10",
                        ""});
            this.advancedDataGridView1.Rows.Add(new Object[] {
                        "JaneD",
                        "USD",
                        "10",
                        ""});
            // Tags are assigned only after all eleven rows exist, so any row added later gets no
            // tag. The indexer takes the column first, then the row: for example, [2, 3] is the
            // third cell of the fourth row, and it gets TagInfo("10").
            for(int rowIdx = 0; rowIdx < this.advancedDataGridView1.Rows.Count; rowIdx++)
            {
                for(int colIdx = 0; colIdx < this.advancedDataGridView1.Rows[rowIdx].Cells.Count; colIdx++)
                {
                    this.advancedDataGridView1[colIdx, rowIdx].Tag = 
                        new TagInfo(this.advancedDataGridView1[colIdx, rowIdx].Value.ToString());
                }
            }
        }
    }
    
}
