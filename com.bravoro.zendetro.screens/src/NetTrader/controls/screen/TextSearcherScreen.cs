/*
 * A small non-modal find window that either selects matching rows of an AdvancedDataGridView
 * itself or, in standalone mode, hands the search options to subscribers of MakeSearch as a
 * StartSearchArgs. Every search term is remembered in a static table shared by all instances, and
 * each new window fills its drop-down from that table. In grid mode the window clears the grid
 * selection, selects each row that has at least one matching cell and then refreshes the grid.
 * BaseComparer, also declared here, only holds a column index and a sort direction.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace NetTrader.controls.screen
{
	/// <summary>
	/// the form non modal search screen 
	/// </summary>
	public class TextSearcherScreen : System.Windows.Forms.Form
	{
        /// <summary>
        /// Shared by every instance for the life of the process. Keys and values are both the
        /// trimmed search text, so a repeated term is stored once. Hashtable order is not defined,
        /// so the drop-down order is not the order in which terms were entered.
        /// </summary>
        private static Hashtable texts = new Hashtable();
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.CheckBox matchCases;
		private System.Windows.Forms.CheckBox matchWholeWord;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox sortBySelectCheckBox;
        private AdvancedDataGridView table;
        private bool standAlone;
        private EventHandler makeSearch;
        public TextSearcherScreen()
        {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Runs after InitializeComponent and replaces the designer's placeholder captions with
            // localized resource strings.
            InitializeForms();
            comboBox1.Items.Clear();
            foreach (string text in texts.Keys)
            {
                comboBox1.Items.Add(text);
            }
            // With no remembered terms the box starts empty; otherwise the first key is
            // preselected.
            if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = 0;
            else
                comboBox1.SelectedIndex = -1;
		}

        void InitializeForms()
        {
            this.Text = Resources.getResource("search_window");
            this.label1.Text = Resources.getResource("search_findword");
            this.matchCases.Text = Resources.getResource("match_cases");
            this.matchWholeWord.Text = Resources.getResource("match_wwords");
            this.sortBySelectCheckBox.Text = Resources.getResource("sort_by_selected");
            this.button1.Text = Resources.getResource("search_search");
            this.button3.Text = Resources.getResource("search_cancel");
        }

		public TextSearcherScreen( AdvancedDataGridView table) : this()
		{
			this.table = table;
		}
        public TextSearcherScreen(AdvancedDataGridView table, string text)
            : this()
        {
            // this() has already set the localized title, so this caller-supplied caption replaces
            // it.
            this.Text = text;
            this.table = table;
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.matchCases = new System.Windows.Forms.CheckBox();
			this.matchWholeWord = new System.Windows.Forms.CheckBox();
			this.sortBySelectCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// nameFindLabel
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "nameFindLabel";
			this.label1.Size = new System.Drawing.Size(112, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "<find what>:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(128, 16);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(184, 21);
			this.comboBox1.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(212)), ((System.Byte)(208)), ((System.Byte)(200)));
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(320, 15);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(99, 27);
			this.button1.TabIndex = 2;
			this.button1.Text = "<find>";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(212)), ((System.Byte)(208)), ((System.Byte)(200)));
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(320, 47);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(99, 27);
			this.button3.TabIndex = 4;
			this.button3.Text = "<close>";
			this.button3.UseVisualStyleBackColor = false;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// matchCases
			// 
			this.matchCases.Location = new System.Drawing.Point(16, 48);
			this.matchCases.Name = "matchCases";
			this.matchCases.Size = new System.Drawing.Size(296, 24);
			this.matchCases.TabIndex = 5;
			this.matchCases.Text = "<match_cases>";
			// 
			// matchWholeWord
			// 
			this.matchWholeWord.Location = new System.Drawing.Point(16, 72);
			this.matchWholeWord.Name = "matchWholeWord";
			this.matchWholeWord.Size = new System.Drawing.Size(296, 24);
			this.matchWholeWord.TabIndex = 6;
			this.matchWholeWord.Text = "<match_wword>";
			// 
			// sortBySelectCheckBox
			// 
			this.sortBySelectCheckBox.Location = new System.Drawing.Point(16, 96);
			this.sortBySelectCheckBox.Name = "sortBySelect";
			this.sortBySelectCheckBox.Size = new System.Drawing.Size(296, 24);
			this.sortBySelectCheckBox.TabIndex = 7;
			this.sortBySelectCheckBox.Text = "<sort_by_selected>";
			this.sortBySelectCheckBox.Visible = false;
			// 
			// TextSearcherScreen
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button3;
			this.ClientSize = new System.Drawing.Size(429, 98);
			this.ControlBox = false;
			this.Controls.Add(this.sortBySelectCheckBox);
			this.Controls.Add(this.matchWholeWord);
			this.Controls.Add(this.matchCases);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TextSearcherScreen";
			this.Text = "TextSearcherScreen";
			this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// When true, clicking search raises MakeSearch instead of scanning the grid.
        /// </summary>
        public bool StandAloneMode
        {
            get
            {
                return standAlone;
            }

            set
            {
                standAlone = value;
            }
        }

        /// <summary>
        /// This is the Enabled state of the sort checkbox. While it is false, a standalone search
        /// reports SortByFind as false whatever the box shows.
        /// </summary>
        public bool LockSort
        {
            get
            {
                return this.sortBySelectCheckBox.Enabled;
            }

            set
            {
                this.sortBySelectCheckBox.Enabled = value;
            }
        }

        protected virtual void OnMakeSearch(StartSearchArgs e)
        {
            if (makeSearch != null)
                makeSearch(this, e);
        }

        public event EventHandler MakeSearch
        {
            add
            {
                makeSearch += value;
            }
            remove
            {
                if (makeSearch != null)
                    makeSearch -= value;
            }
        }

		private void button1_Click(object _KeyDown, System.EventArgs a)
		{
            string text = comboBox1.Text.Trim();
            // The trimmed text is added to this window's list and to the shared history, so
            // windows created later offer it too.
            if (!comboBox1.Items.Contains(text))
                comboBox1.Items.Add(text);
            texts[text] = text;

            if (this.standAlone)
            {
                OnMakeSearch(new StartSearchArgs(comboBox1.Text, matchCases.Checked, matchWholeWord.Checked, this.sortBySelectCheckBox.Enabled ? sortBySelectCheckBox.Checked : false));
            }
            else
            {
                // In this mode table must have been supplied through a constructor, because the
                // parameterless one leaves it null.
                AdvancedDataGridView dtView = table;
                // Earlier matches are cleared first, so after the scan exactly the matching rows
                // are selected.
                dtView.ClearSelection();
                bool matcCases = matchCases.Checked;
                bool wholeWord = matchWholeWord.Checked;
                for (int row = 0; row < dtView.Rows.Count; row++)
                {
                    DataGridViewRow row1 = dtView.Rows[row];
                    for (int row2 = 0; row2 < row1.Cells.Count; row2++)
                    {
                        DataGridViewCell cell = row1.Cells[row2];
                        // Whole word compares the entire cell text. With case matching off, "usd"
                        // selects a cell showing "USD" but not one showing "USD/JPY".
                        if (wholeWord)
                        {
                            string formatedValue = "";
                            // A cell's TagInfo formatted text is searched in place of its raw
                            // value when present. A cell with neither is searched as an empty
                            // string.
                            if (cell.Tag != null)
                                formatedValue = ((TagInfo)cell.Tag).FormatedValue;
                            else
                                if (cell.Value != null)
                                    formatedValue = cell.Value.ToString();
                            if (String.Compare(formatedValue, text, !matcCases) == 0)
                            {
                                row1.Selected = true;
                                // One matching cell is enough for the row, so the rest of its
                                // cells are skipped.
                                break;
                            }
                        }
                        else
                        {
                            string formatedValue = "";
                            if (cell.Tag != null)
                                formatedValue = ((TagInfo)cell.Tag).FormatedValue;
                            else
                                if (cell.Value != null)
                                    formatedValue = cell.Value.ToString();
                            // Substring search: with case matching off both sides are lowered, so
                            // "eur" selects a row containing "EUR/USD".
                            if (!matcCases)
                            {
                                formatedValue = formatedValue.ToLower();
                                text = text.ToLower();
                            }
                            
                            if (formatedValue.IndexOf(text) != -1)
                            {
                                row1.Selected = true;
                                break;
                            }
                        }
                    }
                }
                dtView.Refresh();
            }
		}

        private void button3_Click(object _KeyDown, System.EventArgs a)
        {
            // Hiding keeps the instance, its checkboxes and its list, so the owner can show the
            // same window again. Escape also lands here because this button is the CancelButton.
            this.Hide();
        }
	}

    public class BaseComparer
    {
        /// <summary>
        /// The parameterless constructor leaves ascending order on column -1.
        /// </summary>
        protected SortDirections FDirection = SortDirections.SortAscending;
        protected int FColumn = -1;
        
        public SortDirections Direction
        {
            get { return FDirection; }
            set { FDirection = value; }
        }
        public int Column
        {
            get { return FColumn; }
            set { FColumn = value; }
        }
        
        public BaseComparer(int column, SortDirections direction)
        {
            FColumn = column;
            FDirection = direction;
        }
        
        public BaseComparer() { }
    }

    /// <summary>
    /// Read-only carrier of the options chosen on the search window, passed to MakeSearch handlers.
    /// </summary>
    public class StartSearchArgs:EventArgs
    {
        string text;
        bool matchCases;
        bool matchWholeWord;
        bool sortByFind;

        public string Text
        {
            get
            {
                return text;
            }
        }

        public bool MatchCases
        {
            get
            {
                return matchCases;
            }
        }

        public bool MatchWholeWord
        {
            get
            {
                return matchWholeWord;
            }
        }

        public bool SortByFind
        {
            get
            {
                return sortByFind;
            }
        }

        public StartSearchArgs(string text, bool matchCases, bool matchWWord, bool sortByFind)
        {
            this.text = text;
            this.matchCases = matchCases;
            this.matchWholeWord = matchWWord;
            this.sortByFind = sortByFind;
        }
    }
}
