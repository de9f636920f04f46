/*
 * A fixed-size dialog for searching news by text, subject options, importance and a date range
 * that starts one day back. Controls are made in two steps: InitLang creates the text box and
 * check boxes, then InitializeComponent creates the buttons and labels, places everything and
 * wires the clicks. Search starts Run on a new thread named NewsSearch, which collects the inputs
 * into a GET_NEWS argument table. Close, or Escape through CancelButton, only hides the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Summary description for SearchNewsScr.
	/// </summary>
	public class SearchNewsScr : System.Windows.Forms.Form
	{
		BaseApplication application;
		internal System.Windows.Forms.DateTimePicker fromDatePicker = new System.Windows.Forms.DateTimePicker();
		internal System.Windows.Forms.DateTimePicker toDatePicker = new System.Windows.Forms.DateTimePicker();
		internal System.Windows.Forms.Button searchButton;
		internal System.Windows.Forms.Button closeButton;
		internal System.Windows.Forms.Label substringLabel;
		internal System.Windows.Forms.Label beginLabel;
		internal System.Windows.Forms.Label endLabel;
		internal System.Windows.Forms.TextBox searchTextBox;
		internal System.Windows.Forms.Panel optionsPanel;
		internal System.Windows.Forms.CheckBox inSubjectCheckBox;
		internal System.Windows.Forms.CheckBox inSubjectContentCheckBox;
		internal System.Windows.Forms.CheckBox onlyImportantCheckBox;
		internal System.Windows.Forms.Label timeIntervalLabel;

		/// <summary>
		/// Must run before InitializeComponent, which sets bounds on the controls made here and
		/// adds them.
		/// </summary>
		private void InitLang()
		{
			///////////
			//TextBox
			/////////
			System.Windows.Forms.TextBox txtBox1 = new TextBox();
			txtBox1.Text = "";
			searchTextBox = txtBox1;

			System.Windows.Forms.TextBox txtBox2 = new TextBox();
			txtBox2.Text = "";


			System.Windows.Forms.TextBox txtBox3  = new TextBox();
			txtBox3.Text = "";

			/////////
			//CheckBox
			/////////
			inSubjectCheckBox = new CheckBox();
			inSubjectCheckBox.Text = Resources.getResource("news.search.in_subject");
			inSubjectContentCheckBox = new CheckBox();
			inSubjectContentCheckBox.Text = Resources.getResource("news.search.in_subject_content");
			onlyImportantCheckBox = new CheckBox();
			onlyImportantCheckBox.Text = Resources.getResource("news.search.only_important");
		}

		public SearchNewsScr(BaseApplication application)
		{
			InitLang();

			this.application = application;
			InitializeComponent();

			// The range defaults to the 24 hours up to now.
			fromDatePicker.Value = System.DateTime.Now.AddDays(-1);
			toDatePicker.Value   = System.DateTime.Now;

			this.Icon = Resources.getIcon("resources.main.icons.news.ico");

			// StartPosition is CenterScreen, so the form is centred when shown and this Location
			// does not decide where it first appears.
			this.Size = new Size(360, 330);
			this.Location = new Point(200, 200);
		}

		private void InitializeComponent()
		{
			setupWidgets();

			this.Text = Resources.getResource("news.title");
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;

			//-- close button
			this.closeButton.Bounds = new Rectangle( 210, 254, 72, 26);

			//-- search button
			this.searchButton.Bounds = new Rectangle( 70, 254,  72, 26);

			this.substringLabel.Bounds = new Rectangle( 28,  32, 169, 15);//substring
			this.beginLabel.Bounds  = new Rectangle( 29, 213,  50, 15);
			this.endLabel.Bounds    = new Rectangle(199, 212,  50, 15);
			this.searchTextBox.Bounds = new Rectangle( 27,  55, 311, 20);

			//Inside of panel
			this.optionsPanel.Controls.Add(this.inSubjectCheckBox);
			this.inSubjectCheckBox.Bounds       = new Rectangle( 29, 85, 149, 23);
			this.optionsPanel.Controls.Add(this.inSubjectContentCheckBox);
			this.inSubjectContentCheckBox.Bounds = new Rectangle( 27, 117, 228, 23);


			//<<< inside of panel

			this.onlyImportantCheckBox.Bounds   = new Rectangle( 28, 153, 200, 23);

			this.fromDatePicker.Bounds        = new Rectangle(82, 212, 90, 20);
			this.toDatePicker.Bounds          = new Rectangle(240, 210, 85, 20);
			this.timeIntervalLabel.Bounds      = new Rectangle(146, 181, 120, 15);

			//
			// add into controls ...
			//
			this.Controls.Add(this.inSubjectContentCheckBox);
			this.Controls.Add(this.inSubjectCheckBox);
			this.Controls.Add(this.onlyImportantCheckBox);
			this.Controls.Add(this.fromDatePicker);
			this.Controls.Add(this.beginLabel);
			this.Controls.Add(this.toDatePicker);
			this.Controls.Add(this.endLabel);
			this.Controls.Add(this.timeIntervalLabel);
			this.Controls.Add(this.searchTextBox);
			this.Controls.Add(this.substringLabel);
			this.Controls.Add(this.searchButton);
			this.Controls.Add(this.closeButton);

			this.StartPosition = FormStartPosition.CenterScreen;
			closeButton.Click  += new EventHandler(callClose_Click);
			searchButton.Click += new EventHandler(callSearch_Click);
		}

		private void closeSearchWindow()
		{
			this.Hide();
		}

		public virtual void Run()
		{
            // Reads the current inputs into the argument table. Symbol, category, source and
            // priority are set to empty strings.
            Hashtable args = new Hashtable();
            args["msgId"] = "GET_NEWS";
            // Checked maps to "0" and unchecked to "1". Only the first subject check box feeds
            // this value.
            args["searchSubjContent"] = inSubjectCheckBox.Checked ? "0" : "1";
            args["searchText"] = searchTextBox.Text;
            args["fromDate"] = fromDatePicker.Value;
            args["toDate"] = toDatePicker.Value;
            args["searchSymbol"] = "";
            args["searchCategory"] = "";
            args["searchSource"] = "";
            args["searchPriority"] = "";
		}

		/// <summary>
		/// Layout is suspended while the buttons and labels are created. Through AcceptButton and
		/// CancelButton, Enter triggers Search and Escape triggers Close.
		/// </summary>
		private void setupWidgets()
		{
			this.SuspendLayout();

			this.closeButton = new Button();
			closeButton.FlatStyle = FlatStyle.System;
			closeButton.Text = Resources.getResource("close");

			this.searchButton = new Button();
			this.searchButton.FlatStyle = FlatStyle.System;
			this.searchButton.Text = Resources.getResource("search");

			this.CancelButton = this.closeButton;
			AcceptButton      = this.searchButton;

			this.substringLabel = new Label();
			this.beginLabel  = new Label();
			this.endLabel    = new Label();
			this.substringLabel.Text = Resources.getResource("news.search.substring");
			this.beginLabel.Text = Resources.getResource("news.search.begin");
			this.endLabel.Text = Resources.getResource("news.search.end");
			this.optionsPanel = new Panel();

			this.timeIntervalLabel = new Label();
			this.timeIntervalLabel.Text = Resources.getResource("news.search.time_interval");

			this.ResumeLayout(false);
		}

		private void callClose_Click(object sender, System.EventArgs e)
		{
			closeSearchWindow();
		}

		private void callSearch_Click(Object sender, System.EventArgs e)
		{
			// Each click starts a new thread, and the handler returns at once.
			System.Threading.Thread searchThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
			searchThread.Name = "NewsSearch";
			searchThread.Start();
		}
	}
}
