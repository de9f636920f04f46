/*
 * A small fixed-size dialog that lets the user pick a table or view name from a combo box and
 * request its rows. The choices depend on whether the application's data cache allows
 * "FUNCTION_TABLESADMIN": allowed users see view names each followed by a description in
 * parentheses, others see short names. On the search button, the text before the first space is
 * taken as the table name, and a select clause plus a row-limit condition is passed to
 * filterCallback. The static getOrderDetails reuses one cached instance to request history rows
 * for a single order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime;
using System.Drawing;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;
using NetTrader.controls.screen;
using com.bravoro.zendetro.util;

using NetTrader.controls.screen.filter;
using com.bravoro.zendetro.gui.screen;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Summary description for GetTableScr.
	/// </summary>
	public class GetTableScr : System.Windows.Forms.Form
	{
		private com.bravoro.zendetro.controls.panels.ReportPanel currentReport;
		private BaseApplication application;
		private System.Windows.Forms.Label ReportLabel;
		private System.Windows.Forms.ComboBox ReportComboBox;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Cleared whenever the combo box selection changes.
		/// </summary>
		private FilterScreenNew filterScr = null;
		/// <summary>
		/// Shared by every getOrderDetails call in the process. It is created on the first call and
		/// then reused, so it keeps the application passed on that first call.
		/// </summary>
		private static GetTableScr lastScr = null;
		private Hashtable dbValues = new Hashtable();

		public GetTableScr(BaseApplication application)
		{
			// Any exception during setup is logged by its stack trace and not rethrown, so the
			// caller still gets a form object.
			try
			{
				this.application = application;				
				InitializeComponent();

				InitializeLanguage();
				ReportComboBox.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				Utils.log(ex.StackTrace);
			}
		}

		public GetTableScr(BaseApplication application, bool f)
		{
			this.application = application;				
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Forms Designer
		/// </summary>
		private void InitializeComponent()
		{
			this.ReportLabel = new System.Windows.Forms.Label();
			this.ReportComboBox = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2 = new System.Windows.Forms.Button();
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SuspendLayout();

			// 
			// ReportLabel
			// 
			this.ReportLabel.BorderStyle=System.Windows.Forms.BorderStyle.Fixed3D;
			this.ReportLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.ReportLabel.Location = new System.Drawing.Point(16, 20);
			this.ReportLabel.Name = "ReportLabel";
			this.ReportLabel.Size = new System.Drawing.Size(276, 52);
			this.ReportLabel.TabIndex = 5;
			this.ReportLabel.Text = "Table";
			// 
			// ReportComboBox
			// 
			this.ReportComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.ReportComboBox.Location = new System.Drawing.Point(20, 44);
			this.ReportComboBox.Name = "ReportComboBox";
			this.ReportComboBox.Size = new System.Drawing.Size(268, 21);
			this.ReportComboBox.TabIndex = 11;
			this.ReportComboBox.Text = "Report";
			this.ReportComboBox.SelectedIndexChanged += new System.EventHandler(this.ReportComboBox_SelectedIndexChanged);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.None;
			this.button1.Location = new System.Drawing.Point(112, 94);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 25);
			this.button1.TabIndex = 12;
			this.button1.Text = "Get table";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.BackColor  = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(208, 92);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 25);
			this.button2.TabIndex = 13;
			this.button2.Text = "Cancel";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// GetTableScr
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(310, 136);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.ReportComboBox);
			this.Controls.Add(this.ReportLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GetTableScr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Replaces the designer captions with resource strings and fills the combo box. It must
		/// run after InitializeComponent, because it uses the controls created there.
		/// </summary>
		private void InitializeLanguage()
		{
			this.Text = Resources.getResource("report.tables");
			this.ReportLabel.Text = Resources.getResource("report.tablename");
			this.button2.Text = Resources.getResource("cancel");
			this.button1.Text = Resources.getResource("search");

			// Each entry here is "name (description)". button1_Click keeps only the text before
			// the first space, so "v_person (Persons)" becomes "v_person" and names must not
			// contain spaces.
			if(BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_TABLESADMIN", null))
			{
                ReportComboBox.Items.Add("v_accountoperation (Balance)");
                ReportComboBox.Items.Add("v_tradeoperation (Trade Operation)");
                ReportComboBox.Items.Add("v_formaldialog (Formal Dialog)");
                ReportComboBox.Items.Add("v_informaldialog (Informal Dialog)");
                ReportComboBox.Items.Add("v_openorders (Open Orders)");
                ReportComboBox.Items.Add("v_position (All Positions - opened+closed)");
                ReportComboBox.Items.Add("v_balance (Users Balances)");
                ReportComboBox.Items.Add("v_history (All dialogs - formal+informal)");
                ReportComboBox.Items.Add("v_instrument (Instruments)");
                ReportComboBox.Items.Add("v_person (Persons)");
                ReportComboBox.Items.Add("orders (All Orders - open+close)");
                ReportComboBox.Items.Add("events (Events)");
			}
			else 
			{
				// These entries contain no space, so button1_Click uses the whole text as the
				// table name.
				ReportComboBox.Items.Add("openPositions");
				ReportComboBox.Items.Add("openOrders");
				ReportComboBox.Items.Add("lastQuotes");
				ReportComboBox.Items.Add("activeAlerts");
				ReportComboBox.Items.Add("lastNews");				
				ReportComboBox.Items.Add("lastMessages");
				ReportComboBox.Items.Add("lastReports");
				ReportComboBox.Items.Add("userGeneral");
			}

			// Both branches add items, so index 0 exists. Setting it also raises
			// SelectedIndexChanged, which clears filterScr.
			ReportComboBox.SelectedIndex = 0;

		}

		/// <summary>
		/// Locks every input and shows the wait cursor. enableComponents restores exactly these
		/// same properties.
		/// </summary>
		private void disableComponents()
		{
			button1.Enabled = false;
			button2.Enabled = false;
			ReportComboBox.Enabled = false;
			ReportLabel.Enabled = false;
			this.Cursor = Cursors.WaitCursor;
		}

		private void enableComponents()
		{
			button1.Enabled = true;
			button2.Enabled = true;
			ReportComboBox.Enabled = true;
			ReportLabel.Enabled = true;
			this.Cursor = Cursors.Default;
		}

        public void getTableWithoutThread(string tableName, int pageNum, int maxRows, string nameH)
        {
            getTable(tableName, pageNum, maxRows, nameH);

		}

		public ReportPanel getTable(string tableName, int pageNum, int maxRows, string nameH)
		{            
            return null;
		}

        /// <summary>
        /// Opens a new modeless form on each call, unlike getOrderDetails, which reuses lastScr.
        /// </summary>
        public static void GetTableScrShow(BaseApplication application)
        {            
            GetTableScr f = new GetTableScr(application);
            f.Show();
        }
		
		/// <summary>
		/// The form is shown with Show, so the button's Cancel DialogResult alone does not close
		/// it.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void filterCallback(string selectText, ArrayList filteredValue, bool b, string val, string e)
		{
		}

        private void button1_Click(object sender, System.EventArgs e)
        {
            // Text is read rather than SelectedItem, and the default DropDown style allows typing,
            // so typed names are trimmed the same way.
            string selText = ReportComboBox.Text;
            // The check is > 0, so text beginning with a space (index 0) is left untouched.
            if (selText.IndexOf(" ") > 0) selText = selText.Substring(0, selText.IndexOf(" "));
            // v_person gets an explicit column list. Every other name gets "* from name", for
            // example " * from orders".
            if (selText == "v_person")
            {
                this.filterCallback(" accountno,login,Fullname,Expiresat,email,phone,role,RoleName,Balance from v_person", null, true, selText, " rownum&lt;10 ");
            }
            else
            {
                this.filterCallback(" * from " + selText, null, true, selText, " rownum&lt;10 ");
            }
        }

        /// <summary>
        /// Passes two NewComparer entries carrying orderid, and selects v_history rows whose
        /// orderid or boundtoorderid equals it. decode turns null Sender, Recipient and Message
        /// into a space. orderid is concatenated into the condition as given.
        /// </summary>
        public static void getOrderDetails(string orderid, BaseApplication a)
        {
            if (lastScr == null) lastScr = new GetTableScr(a);

            ArrayList fields = new ArrayList();
            fields.Add(new NewComparer(5, 0, orderid));
            fields.Add(new NewComparer(6, 0, orderid));
            lastScr.filterCallback("  ClientID,ActualTime, decode(Sender, null, ' ', Sender) Sender, decode(Recipient, null, ' ', Recipient) Recipient, decode(Message, null, ' ', Message) Message, orderid, boundtoorderid from v_history ", fields, true, "Order details", " orderid=" + orderid + " or boundtoorderid=" + orderid);
        }

        private void ReportComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            filterScr = null;
        }
 

        
	}//END OF CLASS 
} //END OF NAMESPACE 
