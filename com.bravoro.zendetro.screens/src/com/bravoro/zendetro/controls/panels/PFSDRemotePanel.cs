/*
 * Shows the instruments held by a remote server in an editable table, sends the user's edits to
 * that server through RemoteClient, and mirrors the quotes and notifications the server pushes
 * back. The panel is a singleton: Instance shows a login dialog, connects, and only then builds
 * the panel. The constructor wires table edit events and toolbar buttons to RemoteClient setters.
 * OnConnectToCore subscribes to the quote and notify events, whose handlers re-post themselves to
 * the UI thread and update rows looked up by symbol in list2.rows. destroy disconnects and clears
 * the singleton, so the next Instance access prompts for a login again.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using com.bravoro.zendetro.controls.element;
using System.Threading;
using RemotingObjects;
using System.Collections;
using com.bravoro.zendetro.cache;
using VELBERELRemoteClientSide;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.screen;
using VELBEREL.Lokalizator;
using Instrument = RemotingObjects.Instrument;

namespace com.bravoro.zendetro.controls.panels
{
	public class PFSDRemotePanel : ApplicationPanelNew, ILocalizible
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolStripButton refreshListButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton holdAllButton;
		private System.Windows.Forms.ToolStripButton unholdAllButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton blockAllButton;
		private System.Windows.Forms.ToolStripButton unblockAllButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton recalcAllButon;
		private System.Windows.Forms.ToolStripComboBox maAllCombobox;
		private System.Windows.Forms.ToolStripButton unrecalcAllButton;
		/// <summary>
		/// Set to true only while populateWithInst selects the first average itself, so that
		/// maAllCombobox_SelectedIndexChanged does not send that selection to the server as a user
		/// change.
		/// </summary>
		private bool Syncronize;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components!=null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds the toolbar in its display order, the two-label status strip and panel1, which
		/// fills the remaining space. The button texts and images set here are later overwritten by
		/// Localize and by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PFSDRemotePanel));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.refreshListButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.holdAllButton = new System.Windows.Forms.ToolStripButton();
			this.unholdAllButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.blockAllButton = new System.Windows.Forms.ToolStripButton();
			this.unblockAllButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.recalcAllButon = new System.Windows.Forms.ToolStripButton();
			this.unrecalcAllButton = new System.Windows.Forms.ToolStripButton();
			this.maAllCombobox = new System.Windows.Forms.ToolStripComboBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshListButton,
            this.toolStripSeparator2,
            this.holdAllButton,
            this.unholdAllButton,
            this.toolStripSeparator1,
            this.blockAllButton,
            this.unblockAllButton,
            this.toolStripSeparator3,
            this.recalcAllButon,
            this.unrecalcAllButton,
            this.maAllCombobox});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(292, 25);
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// refreshListButton
			// 
			this.refreshListButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.refreshListButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.refreshListButton.Name = "refreshListButton";
			this.refreshListButton.Size = new System.Drawing.Size(49, 22);
			this.refreshListButton.Text = "Refresh";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// holdAllButton
			// 
			this.holdAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.holdAllButton.Image = ((System.Drawing.Image)(resources.GetObject("holdAllButton.Image")));
			this.holdAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.holdAllButton.Name = "holdAllButton";
			this.holdAllButton.Size = new System.Drawing.Size(45, 22);
			this.holdAllButton.Text = "Hold all";
			// 
			// unholdAllButton
			// 
			this.unholdAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.unholdAllButton.Image = ((System.Drawing.Image)(resources.GetObject("unholdAllButton.Image")));
			this.unholdAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.unholdAllButton.Name = "unholdAllButton";
			this.unholdAllButton.Size = new System.Drawing.Size(53, 22);
			this.unholdAllButton.Text = "Leave all";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// blockAllButton
			// 
			this.blockAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.blockAllButton.Image = ((System.Drawing.Image)(resources.GetObject("blockAllButton.Image")));
			this.blockAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.blockAllButton.Name = "blockAllButton";
			this.blockAllButton.Size = new System.Drawing.Size(48, 22);
			this.blockAllButton.Text = "Block all";
			// 
			// unblockAllButton
			// 
			this.unblockAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.unblockAllButton.Image = ((System.Drawing.Image)(resources.GetObject("unblockAllButton.Image")));
			this.unblockAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.unblockAllButton.Name = "unblockAllButton";
			this.unblockAllButton.Size = new System.Drawing.Size(61, 17);
			this.unblockAllButton.Text = "Unblock all";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// recalcAllButon
			// 
			this.recalcAllButon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.recalcAllButon.Image = ((System.Drawing.Image)(resources.GetObject("recalcAllButon.Image")));
			this.recalcAllButon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.recalcAllButon.Name = "recalcAllButon";
			this.recalcAllButon.Size = new System.Drawing.Size(48, 17);
			this.recalcAllButon.Text = "Calc. all";
			// 
			// unrecalcAllButton
			// 
			this.unrecalcAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.unrecalcAllButton.Image = ((System.Drawing.Image)(resources.GetObject("unrecalcAllButton.Image")));
			this.unrecalcAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.unrecalcAllButton.Name = "unrecalcAllButton";
			this.unrecalcAllButton.Size = new System.Drawing.Size(79, 17);
			this.unrecalcAllButton.Text = "No calc. for all";
			// 
			// maAllCombobox
			// 
			this.maAllCombobox.Name = "maAllCombobox";
			this.maAllCombobox.Size = new System.Drawing.Size(121, 21);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
			this.statusStrip1.Location = new System.Drawing.Point(0, 244);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(292, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(109, 17);
			this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(109, 17);
			this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 25);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(292, 219);
			this.panel1.TabIndex = 3;
			// 
			// PFSDRemotePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.toolStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PFSDRemotePanel";
			this.Text = "PFSDRemotePanel";
			this.wasChanged = true;
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Empty until Instance assigns the name returned by OpenConnection. BlockROs and the
		/// blocked checkbox send it as the blocker name; an empty string is sent to unblock.
		/// </summary>
		private string Login = "";
		
		/// <summary>
		/// InitializeComponent must run before jbInit, because jbInit adds list2 to panel1. The
		/// list2 handlers can only be attached once jbInit has created it.
		/// </summary>
		public PFSDRemotePanel() 
		{
			InitializeComponent();
			jbInit();
			list2.table.AutoShrink = true;

			list2.AfterCheckItem += new SelectedTableNew.CheckBoxClickedItemHandler(AfterCheckItem);
			list2.AfterChangeNumericUpDown += new SelectedTableNew.NumericChangeValueItemHandler(AfterChangeNumericUpDown);
			list2.AfterChangeCombo += new SelectedTableNew.ComboSelectedIndexItemHandler(AfterChangeCombo);
			// Clears the designer placeholder texts until the first quote arrives.
			statusStrip1.Items[0].Text = "";
			statusStrip1.Items[1].Text = "";

			refreshListButton.Click += new EventHandler(RefreshList);
			holdAllButton.Click += new EventHandler(HoldAll);
			unholdAllButton.Click += new EventHandler(UnholdAll);
			blockAllButton.Click += new EventHandler(BlockROs);
			unblockAllButton.Click += new EventHandler(UnBlockROs);
			recalcAllButon.Click += new EventHandler(RecalcAll);
			unrecalcAllButton.Click += new EventHandler(UnRecalcAll);
			maAllCombobox.SelectedIndexChanged += new EventHandler(maAllCombobox_SelectedIndexChanged);

			Localize(Resources.GetInstance());

			com.bravoro.zendetro.util.ImageLists imgs = new com.bravoro.zendetro.util.ImageLists();
			// The indices are fixed positions in the shared image lists and replace the images
			// loaded from resources.
			refreshListButton.Image		= imgs.imageList_ActionToolbar.Images[1];
			holdAllButton.Image			= imgs.imageList_ChartTypeToolBar.Images[2];
			unholdAllButton.Image		= imgs.imageList_ChartTypeToolBar.Images[3];
			blockAllButton.Image		= imgs.imageList_ChartTypeToolBar.Images[4];
			unblockAllButton.Image		= imgs.imageList_ChartTypeToolBar.Images[5];
			recalcAllButon.Image        = imgs.imageList_ChartTypeToolBar.Images[6];
			unrecalcAllButton.Image     = imgs.imageList_ChartTypeToolBar.Images[7];

			EnableAdvancedTitleBar();
		}

		/// <summary>
		/// Finds the position of average in the instrument's AverageVariants by exact string match,
		/// or returns -1 if it is absent. For example, with variants {"5","10"}, "10" gives 1.
		/// </summary>
		private int checkMA(string average, Instrument item)
		{
			string[] vars = item.AverageVariants;
			for (int i=0; i<vars.Length; ++i)
			{
				if (average == vars[i])
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns whether the table should keep the edited value. Column 1 holds the formula,
		/// column 3 the average, and column 2 (discount) is handled by the numeric editor. Any
		/// other column is accepted without a server call.
		/// </summary>
		bool AfterChangeCombo(ITableItem o, int colIdx, object o1)
		{
			// check editor type
			InstrumentTableItem item = ((InstrumentTableItem)(o));
			Instrument inst = ((InstrumentTableItem)(o)).getRow();
			// if it is drop down - check what combo it is
			switch (colIdx)
			{
					// Simple operation
				case 1:
					// formula
					string[] arr = ((string)(o1)).Split(new char[] {'@'});
					try
					{
						// Only the text before the first '@' is used, as the formula hash code.
						// For example, "12345@Name" sends 12345. A non-numeric or out-of-range
						// prefix throws, and the catch turns that into a rejected edit.
						int hashCode = int.Parse(arr[0]);
						return (RemoteClient.SetFormula(inst.Symbol, hashCode) == (int)Errors.ERROR_SUCCESS);
					}
					catch (System.Exception)
					{
						return false;
					}
				// If the chosen text is not among the instrument's variants, checkMA gives -1 and
				// that index is still sent.
				case 3:
					// average
					return RemoteClient.SetAverage(inst.Symbol, checkMA((string)o1,inst)) == (int)Errors.ERROR_SUCCESS;
				case 2:
					// discount -is numeric
					return true;
			}
			return true;
		}

		/// <summary>
		/// Only column 2 (discount) reaches the server. The value is converted from double to
		/// decimal and sent together with the row's current formula and its local recalc flag.
		/// Edits in other columns are accepted.
		/// </summary>
		bool AfterChangeNumericUpDown(ITableItem o, int colIdx, double o1)
		{
			// check editor type
			if (colIdx == 2)
			{
				InstrumentTableItem item = ((InstrumentTableItem)(o));
				Instrument inst = ((InstrumentTableItem)(o)).getRow();
				return (RemoteClient.SetDiscount(inst.Symbol, inst.CurrentFormula, (decimal)o1, item.getRecalc()) == (int)Errors.ERROR_SUCCESS);
			}
			return true;
		}

		private void maAllCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!Syncronize)
			{
				ToolStripComboBox resumeButton = (ToolStripComboBox)sender;
				// SelectedIndex is -1 after the items are cleared, so no request is sent in that
				// state. Otherwise the index is applied as the average for all instruments.
				if (resumeButton.SelectedIndex != -1)
				{
					RemoteClient.SetAverage(resumeButton.SelectedIndex);
				}
			}
		}

		private void UnRecalcAll(object sender, EventArgs e)
		{
			// The rows are copied first so the loop does not enumerate list2.rows while updateItem
			// runs. The recalc flag is only changed locally; no server call is made.
			ArrayList rows = new ArrayList();
			foreach(object row in list2.rows.Values)
				rows.Add(row);
			
			foreach (InstrumentTableItem priceData in rows)
			{
				priceData.setRecalc(false);
				list2.updateItem(priceData);
			}
		}

		private void RecalcAll(object sender, EventArgs e)
		{
			// Same snapshot approach as UnRecalcAll, setting the local recalc flag on every row.
			ArrayList rows = new ArrayList();
			foreach(object row in list2.rows.Values)
				rows.Add(row);
			
			foreach (InstrumentTableItem priceData in rows)
			{
				priceData.setRecalc(true);
				list2.updateItem(priceData);
			}
		}

		private void UnBlockROs(object sender, EventArgs e)
		{
			// An empty blocker name is what the blocked checkbox also sends on uncheck.
			RemoteClient.SetBlocker("");
		}

		private void BlockROs(object sender, EventArgs e)
		{
			RemoteClient.SetBlocker(Login);
		}

		private void UnholdAll(object sender, EventArgs e)
		{
			// The table is not changed here; row Holded values are set only in bridge_OnNotify.
			RemoteClient.SetHolded(false);
		}

		private void HoldAll(object sender, EventArgs e)
		{
			RemoteClient.SetHolded(true);
		}

		private void RefreshList(object sender, EventArgs e)
		{
			populate();
		}

		/// <summary>
		/// The column 0 label is used as the symbol. Column 8 (hold) ignores the server result and
		/// always accepts. Column 9 (blocked) accepts only on ERROR_SUCCESS, sending Login when
		/// checked and "" when unchecked. Column 10 (recalc) is stored only in the row.
		/// </summary>
		bool AfterCheckItem(ITableItem o, int chColIdx, bool chState)
		{
			object ret = null;
			switch (chColIdx)
			{
					// hold
				case 8:
					RemoteClient.SetHolded(o.getColumnLabel(0,null,out ret), chState);
					break;
					// blocked
				case 9:
					return RemoteClient.SetBlocker(o.getColumnLabel(0,null,out ret),chState?Login:"") == (int)Errors.ERROR_SUCCESS;
					// recalc
				case 10:
					((InstrumentTableItem)(o)).setRecalc(chState);
					break;
			}
			return true;
		}

		public override string ToString()
		{
			return base.ToString ();
		}

		/// <summary>
		/// The single panel instance; reset to null by destroy.
		/// </summary>
		private static PFSDRemotePanel bridge;

		/// <summary>
		/// The first access shows the login dialog. If the login fails or is cancelled, null is
		/// returned and bridge stays null, so the next access asks again. Login is assigned after
		/// the constructor, so it is empty while the constructor runs.
		/// </summary>
		public static PFSDRemotePanel Instance
		{
			get
			{
				if (bridge == null)
				{
					string login = OpenConnection();
					if (login != null)
					{
						bridge = new PFSDRemotePanel();
						bridge.Login = login;
						return bridge;
					}
					else
						return null;
				}
				else
					return bridge;
			}
		}

		/// <summary>
		/// Returns the login name only when Connect reports ERROR_SUCCESS. A cancelled dialog, a
		/// connection error, insufficient rights or any other return code yield null. Only the two
		/// named errors show a message.
		/// </summary>
		public static string OpenConnection()
		{
			LoginForm loginForm = new LoginForm();
			DialogResult dr = loginForm.ShowDialog();
			
			if (dr == DialogResult.OK)
			{
				int ret = RemoteClient.Connect(loginForm.Login, loginForm.Password, loginForm.Url);
				switch (ret)
				{
					case (int)Errors.ERROR_SUCCESS:
						return loginForm.Login;
					case (int)Errors.ERROR_RPM_CONNECTION:
						MessageBox.Show(com.bravoro.zendetro.util.Resources.getResource("<connection_error>"));
						return null;
					case (int)Errors.ERROR_INSUFFICIENT_RIGTHS:
						MessageBox.Show(com.bravoro.zendetro.util.Resources.getResource("<login_error>"));
						return null;
				}
			}
			return null;
		}

		public override void jbInit()
		{
			base.jbInit ();
			// The table is built from an InstrumentTableItem prototype and the base panel's
			// popupMenu1. Every row later added is an InstrumentTableItem, which the casts
			// throughout this class rely on.
			list2 = new SelectedTableNew(new InstrumentTableItem(), popupMenu1);
			list2.NeedUpdateEditingValue = true;
			
			this.Bounds = new System.Drawing.Rectangle(0, 0, 800, 207);

			panel1.Controls.Add(list2);
			list2.Dock = DockStyle.Fill;
			list2.BringToFront();
			
			((AdvancedDataGridViewTextBoxColumn)list2.table.Columns[0]).TotalText = com.bravoro.zendetro.util.Resources.getResource("Total:");
			list2.DropOperation +=new com.bravoro.zendetro.util.Const.OnDropOperation(list1_DropOperation);

			list2.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
		}

		/// <summary>
		/// Exceptions from Disconnect are swallowed so that clearing bridge and the base cleanup
		/// still run.
		/// </summary>
		public override void destroy()
		{
			try 
			{
				RemoteClient.Disconnect();
			} 
			catch
			{
			}
			bridge = null;
			base.destroy();
		}

		protected override void OnConnectToCore ()
		{
			base.OnConnectToCore ();
			// Removing the handlers in OnDisconnectFromCore works with new delegates, because
			// delegates compare equal by target and method.
			RemoteClient.OnQuote += new QuoteEvent(PFSDRemotePanel_OnQuote);
			RemoteClient.OnNotify += new NotifyEvent(bridge_OnNotify);
		}

		protected override void OnDisconnectFromCore ()
		{
			base.OnDisconnectFromCore ();
			RemoteClient.OnQuote -= new QuoteEvent(PFSDRemotePanel_OnQuote);
			RemoteClient.OnNotify -= new NotifyEvent(bridge_OnNotify);
		}


		/// <summary>
		/// Counts the quotes applied to a table row; shown in the second status label.
		/// </summary>
		private int rcvCounter = 0;

		private void PFSDRemotePanel_OnQuote(string symbol, decimal bid, decimal ask, decimal lastPrice, long systemTime)
		{
			try 
			{
			// Remote events can arrive on another thread. The call is re-posted with the same
			// arguments to the UI thread, and this thread returns at once.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new QuoteEvent(PFSDRemotePanel_OnQuote), 
					new object[] {symbol, bid, ask, lastPrice, systemTime});
				return;
			}

			// This symbol value marks that the server has closed the feed. It is reported in the
			// status bar and the client disconnects instead of updating a row.
			if (symbol == "@@FINALIZE!")
			{
				statusStrip1.Items[0].Text = com.bravoro.zendetro.util.Resources.getResource("<ptds_closed_conection>");
				RemoteClient.Disconnect();
				return;
			}

			InstrumentTableItem row = (InstrumentTableItem)list2.rows[symbol];
			// Quotes for symbols not shown in the table are dropped.
			if (row == null || row.getRow() == null)
				return;

			((InstrumentTableItem)row).getRow().Bid = bid;
			((InstrumentTableItem)row).getRow().Ask = ask;
			((InstrumentTableItem)row).getRow().LastPrice = lastPrice;
			
			// systemTime is read as DateTime ticks and shown in 12-hour format ("hh"). Ticks out
			// of range throw; the catch leaves the time column unchanged.
			try 
			{
				((InstrumentTableItem)row).setLastTime((new DateTime(systemTime)).ToString("hh:mm:ss"));
			}
			catch
			{
			}

			list2.updateItem(row);	
			statusStrip1.Items[0].Text = symbol + " : Bid: " + (double)bid + " Ask:" + (double)ask + " Last Price: " + (double)lastPrice;
			statusStrip1.Items[1].Text = com.bravoro.zendetro.util.Resources.getResource("Received: " + ++rcvCounter); 
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Applies a server notification to the table on the UI thread. When called from another
		/// thread, it posts a clone of the argument rather than the received instance. The type
		/// number selects the event-args subclass to cast to.
		/// </summary>
		private void bridge_OnNotify(int type, RemotingObjects.NotifyEventArgs arg)
		{
			// begin invoke if different thread returned info
			InstrumentTableItem row = null;

			if (this.InvokeRequired)
			{
				NotifyEvent dlg = new NotifyEvent(bridge_OnNotify);
				this.BeginInvoke(dlg, new object[]{type, arg.Clone()});
				return;
			}
			switch ((NotifyTypes)type)
			{
				case NotifyTypes.NTYPE_QUOTE_HOLD:
					RemotingObjects.HoldedNotifyEventArgs hold = (RemotingObjects.HoldedNotifyEventArgs)arg;
					row = (InstrumentTableItem)list2.rows[hold.Symbol];
					if (row != null)
					{
						row.getRow().Holded = hold.Login;
						list2.updateItem(row);
					}
					break;

				// The login carried by the notification is written to every row.
				case NotifyTypes.NTYPE_HOLD_ALL:
					RemotingObjects.HoldedNotifyEventArgs hold_all = (RemotingObjects.HoldedNotifyEventArgs)arg;
					ArrayList rows = new ArrayList();
					foreach(object r in list2.rows.Values)
						rows.Add(r);

					foreach (InstrumentTableItem priceData in rows)
					{
						priceData.getRow().Holded = hold_all.Login;
						list2.updateItem(priceData);
					}
					break;

				case NotifyTypes.NTYPE_QUOTE_BLOCKED:
					RemotingObjects.HoldedNotifyEventArgs block = (RemotingObjects.HoldedNotifyEventArgs)arg;
					row = (InstrumentTableItem)list2.rows[block.Symbol];
					if (row != null)
					{
						row.getRow().Blocked = block.Login;
						list2.updateItem(row);
					}
					break;

				case NotifyTypes.NTYPE_BLOCK_ALL:
					RemotingObjects.HoldedNotifyEventArgs block_all = (RemotingObjects.HoldedNotifyEventArgs)arg;
					ArrayList rows2 = new ArrayList();
					foreach(object r in list2.rows.Values)
						rows2.Add(r);
					
					foreach (InstrumentTableItem priceData in rows2)
					{
						priceData.getRow().Blocked = block_all.Login;
						list2.updateItem(priceData);
					}
					break;

				// Only an active formula change is applied. The new hash code selects the formula
				// through getFormula, and its discount value and editor limits are copied into the
				// row. The row is then flashed by AlertRow.
				case NotifyTypes.NTYPE_CHANGE_FORMULA:
					RemotingObjects.FormulaNotifyEventArgs formula = (RemotingObjects.FormulaNotifyEventArgs)arg;
					row = (InstrumentTableItem)list2.rows[formula.Symbol];
					if (row != null && formula.Active)
					{
						row.getRow().CurrentFormula = formula.HashCode;
						// update discount
						InstrumentFormula f = row.getFormula(row.getRow());
						if (f != null)
						{
							// set discount
							row.getRow().Discount = f.Discount;
							row.getRow().DiscountDecimalPlaces = f.DiscountDecimalPlaces;
							row.getRow().DiscountIncrement = f.DiscountIncrement;
							row.getRow().DiscountMaximum = f.DiscountMaximum;
							row.getRow().DiscountMinimum = f.DiscountMinimum;

						}
						list2.updateItem(row);
						AlertRow(row);
					}
					break;

				// Every formula, in every row, whose non-empty DiscountName matches gets the new
				// discount. The row's own Discount changes only if that formula is the current
				// one. updateItem may run once per matching formula of a row.
				case NotifyTypes.NTYPE_CHANGE_DISCOUNT:
					RemotingObjects.DiscountNotifyEventArgs discount = (RemotingObjects.DiscountNotifyEventArgs)arg;
					ArrayList rows3 = new ArrayList();
					foreach(object r in list2.rows.Values)
						rows3.Add(r);
					
					foreach (InstrumentTableItem priceData in rows3)
					{
						foreach(InstrumentFormula instFormula in priceData.getRow().Formulas)
						{
							if (instFormula.DiscountName == discount.DiscountName && 
								instFormula.DiscountName.Length > 0)
							{// update discount
								instFormula.Discount = discount.Discount;
								if (priceData.getRow().CurrentFormula == instFormula.Hashcode)
								{
									// set discount
									priceData.getRow().Discount = instFormula.Discount;
								}
								list2.updateItem(priceData);
							}
						}
					}
					break;

				case NotifyTypes.NTYPE_CHANGE_AVERAGE:
					RemotingObjects.AverageNotifyEventArgs avrg = (RemotingObjects.AverageNotifyEventArgs)arg;
					row = (InstrumentTableItem)list2.rows[avrg.Symbol];
					if (row != null)
					{
						row.getRow().Average = avrg.Average;
						list2.updateItem(row);
					}
					break;

				case NotifyTypes.NTYPE_QUOTE_ALERTED:
					RemotingObjects.AlertNotifyEventArgs alert = (RemotingObjects.AlertNotifyEventArgs)arg;
					row = (InstrumentTableItem)list2.rows[alert.Symbol];
					// Column 0 turns Lavender while alerted and returns to the table's default
					// back color otherwise.
					if (alert.IsAllerted)
					{
						list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, Color.Lavender);
					}
					else
					{
						list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, list2.table.DefaultCellStyle.BackColor);
					}
					break;

				case NotifyTypes.NTYPE_QUOTE_UPDATED:
				{
					RemotingObjects.UpdateNotifyEventArgs update = (RemotingObjects.UpdateNotifyEventArgs)arg;
					// The row is dropped and fetched again. It is re-added only if the fetch
					// succeeds and the type is stock or future, so an updated instrument of any
					// other type disappears from the table.
					list2.removeItem(update.Symbol);

					Instrument newInstrument = null;
					if (RemoteClient.GetInstrument(update.Symbol, out newInstrument) == (int)Errors.ERROR_SUCCESS)
					{
						if (newInstrument != null && 
							(newInstrument.Type == (int)InstType.INTYPE_STOCK || newInstrument.Type == (int)InstType.INTYPE_FUTURE))
						{
							list2.addItem(new InstrumentTableItem(newInstrument));
						}
					}

					break;
				}
				case NotifyTypes.NTYPE_CLEAR_ALL:
					list2.clearAll();
					break;

				case NotifyTypes.NTYPE_QUOTE_ADDED:
					// A new instrument triggers a full reload rather than a single insert.
					populate();
					break;

				case NotifyTypes.NTYPE_QUOTE_REMOVED:
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Flashes column 0 red on white twice. Each of the three 100 ms sleeps blocks the calling
		/// thread, which is the UI thread when reached from bridge_OnNotify, so the call takes
		/// about 300 ms.
		/// </summary>
		private void AlertRow(InstrumentTableItem row)
		{
			// red back color
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, Color.Red);
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.ForeColor, Color.White);
			Thread.Sleep(100);

			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, list2.table.DefaultCellStyle.BackColor);
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.ForeColor, list2.table.DefaultCellStyle.ForeColor);
			Thread.Sleep(100);
			
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, Color.Red);
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.ForeColor, Color.White);
			Thread.Sleep(100);

			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.BackColor, list2.table.DefaultCellStyle.BackColor);
			list2.SetSubItemProperty(row, 0, SelectedTableNew.PropertyCode.ForeColor, list2.table.DefaultCellStyle.ForeColor);
		}

		/// <summary>
		/// Refills the table, then fills the average combo with the AverageVariants of the first
		/// row enumerated. The loop breaks after one row. An empty list leaves the combo empty.
		/// </summary>
		private void populateWithInst(Instrument[] items)
		{
			list2.clearAll();
			foreach(Instrument item in items)
			{
				list2.addItem(new InstrumentTableItem(item));
			}
			
			// fill MA
			maAllCombobox.Items.Clear();
			
			ArrayList rows = new ArrayList();
			foreach(object row in list2.rows.Values)
			{
				rows.Add(row);
				break;
			}
			
			if (rows.Count > 0)
			{
				Instrument ins = ((InstrumentTableItem)rows[0]).getRow();
				
				foreach(string avg in ins.AverageVariants)
				{
					maAllCombobox.Items.Add(avg);
				}
				
				if (maAllCombobox.Items.Count > 0)
				{
					// Selecting index 0 here would otherwise raise SelectedIndexChanged and send
					// SetAverage to the server. The finally resets the flag even if the selection
					// throws.
					Syncronize = true;
					try
					{
						maAllCombobox.SelectedIndex = 0;
					}
					finally
					{
						Syncronize = false;
					}
				}
			}

		}

		/// <summary>
		/// The table is cleared before the request, so a failed GetInstruments or a swallowed
		/// exception leaves it empty. base.populate runs in every case.
		/// </summary>
		public override void populate()
		{
			try 
			{
				list2.clearAll();
				Instrument[] insts = null;
				
				if (RemoteClient.GetInstruments(out insts) == (int)Errors.ERROR_SUCCESS)
				{
					populateWithInst(insts);
				}
				
			}
			catch (Exception)
			{
			}
			base.populate ();
		}

		/// <summary>
		/// Replaces the toolbar texts with localized strings looked up by key. The average combo
		/// and status labels are not affected.
		/// </summary>
		public void Localize(Resources localizator)
		{
			refreshListButton.Text = localizator.GetString("refresh");
			holdAllButton.Text = localizator.GetString("hold_all");
			unholdAllButton.Text = localizator.GetString("unhold_all");
			blockAllButton.Text = localizator.GetString("block_all");
			unblockAllButton.Text = localizator.GetString("unblock_all");
			recalcAllButon.Text = localizator.GetString("recalc_all");
			unrecalcAllButton.Text = localizator.GetString("unrecalc_all");

		}

	}


}
