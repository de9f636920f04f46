/*
 * Lists open positions, or pending orders when built with orders set to true, from a multi-data
 * cache and lets the user filter them by account, symbol, buy/sell side or group id before closing
 * or cancelling the checked rows. Cache add, remove and refuse events are marshalled onto the UI
 * thread and rerun the filter chain. accountsLookup_SelectedItemsChange rebuilds allRecords and
 * the symbol list, and FillTableOfPositions turns allRecords into table rows. Pressing OK copies
 * the checked ids into itemToClose and disables the filters; each matching remove or refuse event
 * advances the progress bar until the list empties and the controls come back. In parameter mode
 * OK instead stores the filter choices in a Hashtable and raises OnCloseEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Summary description for CloseAllPositionsPanel.
	/// </summary>
	public class CloseAllPositionsPanel : ExpandablePanel
	{
		private System.ComponentModel.IContainer components;
		private Panel placePanel;
		private ComboBox accountCombobox;
		private ComboBox symbolCombox;
		private CheckBox sellCheckBox;
		private CheckBox buyCheckBox;
		private Label accountsLabel;
		private Label symbolLabel;
		private Button cancelButton;
		private Button okButton;
		private StatusBarControl statusBarControl1;
		private StatusPanel statusPanel1;
		private ProgressBar progressBar;
		private ListBox resultListBox;
		private Lookup accountsLookup;
		private AdvancedPanel tablePanel;
		private Lookup symbolsLookup;
		private Label label1;
		private GroupBox groupBox1;
		private ComboBox groupIDComboBox;
		private CheckBox groupCheckBox;
		/// <summary>
		/// Source of positions, orders, accounts and group ids, and the publisher of every event
		/// this panel handles; it is subscribed in the constructor and unsubscribed in
		/// ReleaseSubscriptions.
		/// </summary>
		private MultiDataCache multyDataCache;

		/// <summary>
		/// Grid of CloseItem rows; FillTableOfPositions and groupIDComboBox_SelectedIndexChanged
		/// clear it and rebuild it from allRecords.
		/// </summary>
		private SelectedTableNew selectedTable;
		/// <summary>
		/// Fires every 500 ms to refresh totals and recompute whether OK is enabled.
		/// </summary>
		private System.Windows.Forms.Timer checkTimer;
		
		/// <summary>
		/// True selects order-cancel mode and false selects position-close mode; it decides both
		/// the event set subscribed and the executor call, so it must not change after
		/// construction.
		/// </summary>
		private bool orders;
		/// <summary>
		/// When true, OK only collects the filter settings into hash instead of sending anything to
		/// the executor.
		/// </summary>
		private bool usingForGetParams;
		/// <summary>
		/// Filled by okButton_Click in parameter mode and handed out by GetParams; it stays null
		/// until then.
		/// </summary>
		private Hashtable hash;
		/// <summary>
		/// Set only through the DataCache property; read by updateStatusBarText and the
		/// symbolCombox handler, not by the main filter chain.
		/// </summary>
		private BaseDataCache dataCache;

		public event EventHandler OnCloseEvent;
		
		/// <summary>
		/// Records that passed the account filter (and, for positions, IsClosable) before symbol
		/// and side filtering. ReleaseSubscriptions sets it to null, and Dispose and the group
		/// handler test for that.
		/// </summary>
		private List<com.bravoro.zendetro.cache.Order> allRecords = new List<Order>();
		/// <summary>
		/// Ids submitted in the current batch that are not yet confirmed removed or refused; when
		/// it reaches zero the batch counts as finished.
		/// </summary>
		private List<string> itemToClose = new List<string>();

		/// <summary>
		/// False while a batch is in flight, so checkTimer_Tick keeps OK disabled even if rows
		/// remain.
		/// </summary>
		private bool allowUpdate = true;
		private bool accountAndSymbolFilteringEnabled = true;
		private bool filteringUpdate = true;


		/// <summary>
		/// ReleaseSubscriptions nulls allRecords, so the null test keeps a second Dispose(true)
		/// from unsubscribing and disposing the timer twice.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && allRecords != null)
			{
				ReleaseSubscriptions();
			}
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// The hidden combos, result list, progress bar and status bar are placed off the visible
		/// layout; the "label1", "button1" and "button2" texts are overwritten with resources in
		/// the constructor.
		/// </summary>
		private void InitializeComponent()
		{
            this.placePanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupIDComboBox = new System.Windows.Forms.ComboBox();
            this.groupCheckBox = new System.Windows.Forms.CheckBox();
            this.accountsLabel = new System.Windows.Forms.Label();
            this.symbolLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.accountsLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.sellCheckBox = new System.Windows.Forms.CheckBox();
            this.symbolsLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.buyCheckBox = new System.Windows.Forms.CheckBox();
            this.tablePanel = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            this.statusBarControl1 = new Crownwood.DotNetMagic.Controls.StatusBarControl();
            this.statusPanel1 = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.symbolCombox = new System.Windows.Forms.ComboBox();
            this.accountCombobox = new System.Windows.Forms.ComboBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.resultListBox = new System.Windows.Forms.ListBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.placePanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsePanel
            // 
            this.collapsePanel.Size = new System.Drawing.Size(353, 18);
            // 
            // placePanel
            // 
            this.placePanel.Controls.Add(this.groupBox1);
            this.placePanel.Controls.Add(this.tablePanel);
            this.placePanel.Controls.Add(this.symbolCombox);
            this.placePanel.Controls.Add(this.accountCombobox);
            this.placePanel.Controls.Add(this.cancelButton);
            this.placePanel.Controls.Add(this.okButton);
            this.placePanel.Controls.Add(this.resultListBox);
            this.placePanel.Controls.Add(this.progressBar);
            this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.placePanel.Location = new System.Drawing.Point(2, 18);
            this.placePanel.Name = "placePanel";
            this.placePanel.Size = new System.Drawing.Size(353, 282);
            this.placePanel.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.groupIDComboBox);
            this.groupBox1.Controls.Add(this.groupCheckBox);
            this.groupBox1.Controls.Add(this.accountsLabel);
            this.groupBox1.Controls.Add(this.symbolLabel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.accountsLookup);
            this.groupBox1.Controls.Add(this.sellCheckBox);
            this.groupBox1.Controls.Add(this.symbolsLookup);
            this.groupBox1.Controls.Add(this.buyCheckBox);
            this.groupBox1.Location = new System.Drawing.Point(9, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(334, 94);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            // 
            // groupIDComboBox
            // 
            this.groupIDComboBox.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.groupIDComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupIDComboBox.FormattingEnabled = true;
            this.groupIDComboBox.Location = new System.Drawing.Point(291, 71);
            this.groupIDComboBox.Name = "groupIDComboBox";
            this.groupIDComboBox.Size = new System.Drawing.Size(35, 21);
            this.groupIDComboBox.TabIndex = 16;
            this.groupIDComboBox.SelectedIndexChanged += new System.EventHandler(this.groupIDComboBox_SelectedIndexChanged);
            // 
            // groupCheckBox
            // 
            this.groupCheckBox.AutoSize = true;
            this.groupCheckBox.Location = new System.Drawing.Point(205, 71);
            this.groupCheckBox.Name = "groupCheckBox";
            this.groupCheckBox.Size = new System.Drawing.Size(80, 17);
            this.groupCheckBox.TabIndex = 15;
            this.groupCheckBox.Text = "by GroupID";
            this.groupCheckBox.UseVisualStyleBackColor = true;
            this.groupCheckBox.CheckedChanged += new System.EventHandler(this.GroupCheckBox_CheckedChanged);
            // 
            // accountsLabel
            // 
            this.accountsLabel.Location = new System.Drawing.Point(5, 18);
            this.accountsLabel.Name = "accountsLabel";
            this.accountsLabel.Size = new System.Drawing.Size(75, 13);
            this.accountsLabel.TabIndex = 2;
            this.accountsLabel.Text = "label1";
            // 
            // symbolLabel
            // 
            this.symbolLabel.Location = new System.Drawing.Point(5, 45);
            this.symbolLabel.Name = "symbolLabel";
            this.symbolLabel.Size = new System.Drawing.Size(75, 13);
            this.symbolLabel.TabIndex = 3;
            this.symbolLabel.Text = "Symbol";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Operation:";
            // 
            // accountsLookup
            // 
            this.accountsLookup.AddAll = true;
            this.accountsLookup.AllowAddNew = false;
            this.accountsLookup.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.accountsLookup.BackColor = System.Drawing.Color.Transparent;
            this.accountsLookup.Location = new System.Drawing.Point(90, 13);
            this.accountsLookup.LookupButtonVisible = true;
            this.accountsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.accountsLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.accountsLookup.Name = "accountsLookup";
            this.accountsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.accountsLookup.SelectedItems = "";
            this.accountsLookup.Size = new System.Drawing.Size(236, 23);
            this.accountsLookup.TabIndex = 11;
            // 
            // sellCheckBox
            // 
            this.sellCheckBox.Checked = true;
            this.sellCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sellCheckBox.Location = new System.Drawing.Point(145, 71);
            this.sellCheckBox.Name = "sellCheckBox";
            this.sellCheckBox.Size = new System.Drawing.Size(74, 17);
            this.sellCheckBox.TabIndex = 5;
            this.sellCheckBox.Text = "SELL";
            this.sellCheckBox.UseVisualStyleBackColor = true;
            this.sellCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // symbolsLookup
            // 
            this.symbolsLookup.AddAll = true;
            this.symbolsLookup.AllowAddNew = false;
            this.symbolsLookup.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.symbolsLookup.BackColor = System.Drawing.Color.Transparent;
            this.symbolsLookup.Location = new System.Drawing.Point(90, 41);
            this.symbolsLookup.LookupButtonVisible = true;
            this.symbolsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.symbolsLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.symbolsLookup.Name = "symbolsLookup";
            this.symbolsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.symbolsLookup.SelectedItems = "";
            this.symbolsLookup.Size = new System.Drawing.Size(236, 23);
            this.symbolsLookup.TabIndex = 13;
            // 
            // buyCheckBox
            // 
            this.buyCheckBox.Checked = true;
            this.buyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.buyCheckBox.Location = new System.Drawing.Point(92, 71);
            this.buyCheckBox.Name = "buyCheckBox";
            this.buyCheckBox.Size = new System.Drawing.Size(77, 17);
            this.buyCheckBox.TabIndex = 4;
            this.buyCheckBox.Text = "BUY";
            this.buyCheckBox.UseVisualStyleBackColor = true;
            this.buyCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tablePanel
            // 
            this.tablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel.BorderColor = System.Drawing.Color.Gray;
            this.tablePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tablePanel.Controls.Add(this.statusBarControl1);
            this.tablePanel.Location = new System.Drawing.Point(9, 99);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Size = new System.Drawing.Size(334, 129);
            this.tablePanel.TabIndex = 12;
            // 
            // statusBarControl1
            // 
            this.statusBarControl1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusBarControl1.Location = new System.Drawing.Point(40, 65);
            this.statusBarControl1.Name = "statusBarControl1";
            this.statusBarControl1.Size = new System.Drawing.Size(79, 19);
            this.statusBarControl1.SizingGrip = false;
            this.statusBarControl1.StatusPanels.AddRange(new Crownwood.DotNetMagic.Controls.StatusPanel[] {
            this.statusPanel1});
            this.statusBarControl1.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
            this.statusBarControl1.TabIndex = 8;
            this.statusBarControl1.Visible = false;
            // 
            // statusPanel1
            // 
            this.statusPanel1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.statusPanel1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.statusPanel1.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusPanel1.Location = new System.Drawing.Point(2, 2);
            this.statusPanel1.Name = "statusPanel1";
            this.statusPanel1.PanelBorder = Crownwood.DotNetMagic.Controls.PanelBorder.Sunken;
            this.statusPanel1.RequestedWidth = 250;
            this.statusPanel1.Size = new System.Drawing.Size(73, 13);
            this.statusPanel1.TabIndex = 0;
            // 
            // symbolCombox
            // 
            this.symbolCombox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.symbolCombox.FormattingEnabled = true;
            this.symbolCombox.Location = new System.Drawing.Point(29, 367);
            this.symbolCombox.Name = "symbolCombox";
            this.symbolCombox.Size = new System.Drawing.Size(40, 21);
            this.symbolCombox.TabIndex = 7;
            this.symbolCombox.Visible = false;
            this.symbolCombox.SelectedIndexChanged += new System.EventHandler(this.symbolCombox_SelectedIndexChanged);
            // 
            // accountCombobox
            // 
            this.accountCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.accountCombobox.FormattingEnabled = true;
            this.accountCombobox.Location = new System.Drawing.Point(30, 367);
            this.accountCombobox.Name = "accountCombobox";
            this.accountCombobox.Size = new System.Drawing.Size(39, 21);
            this.accountCombobox.TabIndex = 6;
            this.accountCombobox.Visible = false;
            this.accountCombobox.SelectedIndexChanged += new System.EventHandler(this.accountCombobox_SelectedIndexChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(225, 241);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(118, 27);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "button2";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(101, 241);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(118, 27);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "button1";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // resultListBox
            // 
            this.resultListBox.BackColor = System.Drawing.SystemColors.Control;
            this.resultListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.resultListBox.ForeColor = System.Drawing.Color.Gray;
            this.resultListBox.FormattingEnabled = true;
            this.resultListBox.Location = new System.Drawing.Point(13, 367);
            this.resultListBox.Name = "resultListBox";
            this.resultListBox.Size = new System.Drawing.Size(165, 26);
            this.resultListBox.TabIndex = 10;
            this.resultListBox.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.ForeColor = System.Drawing.Color.Gray;
            this.progressBar.Location = new System.Drawing.Point(19, 248);
            this.progressBar.Maximum = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(66, 13);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 9;
            this.progressBar.Visible = false;
            // 
            // CloseAllPositionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.placePanel);
            this.MinimumSize = new System.Drawing.Size(357, 300);
            this.Name = "CloseAllPositionsPanel";
            this.Size = new System.Drawing.Size(357, 300);
            this.Controls.SetChildIndex(this.collapsePanel, 0);
            this.Controls.SetChildIndex(this.placePanel, 0);
            this.placePanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tablePanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		/// <summary>
		/// The getter reads the checkbox, but the setter never changes it;
		/// GroupCheckBox_CheckedChanged calls the setter to apply the mode. Group mode and
		/// account/symbol/side mode exclude each other, so one set of controls is disabled whenever
		/// the other is enabled.
		/// </summary>
		private bool GroupChecked
		{
			get
			{
				return groupCheckBox.Checked;
			}
			set
			{
				accountsLookup.Enabled = !value;
				symbolsLookup.Enabled = !value;
				buyCheckBox.Enabled = !value;
				sellCheckBox.Enabled = !value;
				groupIDComboBox.Enabled = value;
				// Turning group mode on reloads the rows for the selected group. Turning it off
				// reruns the account filter; the empty string is ignored because that handler
				// reads the lookup itself.
				if (value)
				{
					groupIDComboBox_SelectedIndexChanged(groupIDComboBox, EventArgs.Empty);
				}
				else
				{
					accountsLookup_SelectedItemsChange("");
				}
			}
		}


        /// <summary>
        /// orders picks which cache events the panel subscribes to and whether it cancels orders or
        /// closes positions. ReleaseSubscriptions must undo the same set of subscriptions.
        /// </summary>
        public CloseAllPositionsPanel(MultiDataCache multyDataCache, bool orders)
			: base()
		{
			// Must run first because every following line touches controls it creates.
			InitializeComponent();
            this.multyDataCache = multyDataCache;
            this.orders = orders;

            accountsLabel.Text = Resources.getResource("closeAllPositionScreen.Account");
            symbolLabel.Text = Resources.getResource("closeAllPositionScreen.Symbol");
            cancelButton.Text = Resources.getResource("cancel");
            buyCheckBox.Text = Resources.getResource("Buy");
            sellCheckBox.Text = Resources.getResource("Sell");
            if (this.orders)
            {
                okButton.Text = Resources.getResource("closeAllPositionScreenOrder.closePositions");
                Text = Resources.getResource("closeAllPositionScreenOrder.Title");                
            }
            else
            {
                okButton.Text = Resources.getResource("closeAllPositionScreen.closePositions");
                Text = Resources.getResource("closeAllPositionScreen.Title");
            }

            // Only one of the two event sets is attached; ReleaseSubscriptions repeats the same
            // branch to detach exactly those handlers.
            if (this.orders)
            {
                multyDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(multyDataCache_RemoveOrderEvent);
                multyDataCache.AddOrderEvent += new OnAddOrderDelegate(multyDataCache_AddOrderEvent);
                multyDataCache.RefuseCancelOrderEvent += new OnAddOrderDelegate(multyDataCache_RefuseCancelEvent);
            }
            else
            {
                multyDataCache.RemovePositionEvent += new OnRemovePositionDelegate(multyDataCache_RemovePositionEvent);
                multyDataCache.AddPositionEvent += new OnAddPositionDelegate(multyDataCache_AddPositionEvent);
                multyDataCache.RefuseExecuteOrderEvent += new OnAddOrderDelegate(multyDataCache_RefuseExecuteEvent);
            }

            // The template item has no order and serves only to give the table its nine-column
            // layout.
            selectedTable = new SelectedTableNew(new CloseItem(null, null), null);
			selectedTable.Dock = DockStyle.Fill;
			selectedTable.table.AutoShrink = true;
			selectedTable.stopUpdating = false;
			// AfterCheckItem is routed to selectedTable_ItemMouseDoubleClick and
			// ItemMouseDoubleClick to selectedTable_AfterCheckItem; both paths end by toggling the
			// row's IsChecked and colour.
			selectedTable.AfterCheckItem += new SelectedTableNew.CheckBoxClickedItemHandler(selectedTable_ItemMouseDoubleClick);
			selectedTable.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(selectedTable_AfterCheckItem);			
            selectedTable.table.ShowCellToolTips = true;			
			tablePanel.Controls.Add(selectedTable);

            // In order mode, columns 4 and 5 are relabelled for price and token, and column 8
            // (profit) is hidden because CloseItem yields profit only for Position records.
            if (this.orders)
            {
                selectedTable.table.Columns[4].HeaderText = com.bravoro.zendetro.util.Resources.getResource("inf.Price");
                selectedTable.table.Columns[5].HeaderText = com.bravoro.zendetro.util.Resources.getResource("Token");
                selectedTable.table.Columns[8].Visible = false;
            } 
			
            accountsLookup.AddAll = true;
            accountsLookup.SelectedItemsChange += new StringHandler(accountsLookup_SelectedItemsChange);
            accountsLookup.AllowAddNew = false;
            this.accountsLookup.Combo.AllowMultySelect = true;
            symbolsLookup.LookupStyle = LookupStyle.Symbols;
            this.symbolsLookup.Combo.UsualBehaviour = false; 
            this.symbolsLookup.Combo.AllowMultySelect = true;
            this.symbolsLookup.Combo.AutoCompleteMode = AutoCompleteMode.None;
            symbolsLookup.AddAll = true;
            symbolsLookup.SelectedItemsChange += new StringHandler(symbolsLookup_SelectedItemsChange);
            symbolsLookup.AllowAddNew = false;
            this.symbolsLookup.Combo.AllowMultySelect = true;

            checkTimer = new System.Windows.Forms.Timer();
            checkTimer.Interval = 500;
            checkTimer.Tick += new EventHandler(checkTimer_Tick);
            checkTimer.Enabled = true;

            
            groupCheckBox.Text = Resources.getResource("closeAllPositionScreen.ByGroup");

            // Sets the initial control states and runs a first account-filtered fill before
            // PopulateAccounts loads the lookup items and PopulateForGroupId decides whether the
            // group controls are shown.
            GroupChecked = false;
            PopulateAccounts();
            PopulateForGroupId();
		}
		
		/// <summary>
		/// This runs on the UI thread every 500 ms, so within half a second it overrides any other
		/// okButton.Enabled value: OK is live only when rows exist and no batch is pending.
		/// </summary>
		void checkTimer_Tick(object sender, EventArgs e)
		{
			if(selectedTable != null)
			{
				selectedTable.table.UpdateTotals();
			}
			
			okButton.Enabled = selectedTable.table.Rows.Count > 0 && allowUpdate;
		}
		
		#region My events
		/// <summary>
		/// Cache events may arrive on another thread; BeginInvoke queues the same handler with the
		/// same arguments on the table's UI thread, and the else branch does the work there.
		/// </summary>
		void multyDataCache_AddOrderEvent(BaseDataCache dateCache, Order order)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnAddOrderDelegate(multyDataCache_AddOrderEvent), new object[] { dateCache, order });
            }
            else
            {
                List<Account> filteringAccounts = GetFilteringAccounts();

                // A null filter list means every account passes. The refresh that follows clears
                // and rebuilds allRecords from OrdersList, so the Add mainly matters as a trigger
                // for it.
                if (filteringAccounts == null || filteringAccounts.Contains(order.Account))
                {
                    allRecords.Add(order);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }
                PopulateForGroupId();
            }
		}
		
		/// <summary>
		/// Removes the row first. If the id belongs to the pending batch, the progress bar
		/// advances; otherwise the view is refreshed. For example, with 3 ids submitted, Maximum is
		/// 3 and the third removal brings Value to 3 and itemToClose.Count to 0.
		/// </summary>
		void multyDataCache_RemoveOrderEvent(BaseDataCache dateCache, Order order)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnRemoveOrderDelegate(multyDataCache_RemoveOrderEvent), new object[] { dateCache, order });
            }
            else
            {
                selectedTable.removeItem(order.Id);

                if (itemToClose.Contains(order.Id))
                {
                    progressBar.Visible = true;
                    itemToClose.Remove(order.Id);
                    progressBar.Value += 1;
                }
                else
                {
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                // When no batch is running, itemToClose is already empty, so this branch also runs
                // for ordinary removals: it re-enables the controls and refreshes again.
                if (itemToClose.Count == 0)
                {
                    progressBar.Visible = false;
                    customSetEnable(true);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                PopulateForGroupId();
            }
		}
		
		/// <summary>
		/// Same bookkeeping as a removal, but the row is not removed, so a refused cancel leaves
		/// the order visible after the refresh.
		/// </summary>
		void multyDataCache_RefuseCancelEvent(BaseDataCache dateCache, Order order)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnAddOrderDelegate(multyDataCache_RefuseCancelEvent), new object[] { dateCache, order });
            }
            else
            {
                if (itemToClose.Contains(order.Id))
                {
                    progressBar.Visible = true;
                    itemToClose.Remove(order.Id);
                    progressBar.Value += 1;
                }
                else
                {
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                if (itemToClose.Count == 0)
                {
                    progressBar.Visible = false;
                    customSetEnable(true);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }
            }
		}
		
        /// <summary>
        /// Positions must also be closable to enter allRecords, which matches the filter used in
        /// accountsLookup_SelectedItemsChange.
        /// </summary>
        void multyDataCache_AddPositionEvent(BaseDataCache dateCache, Position position)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnAddPositionDelegate(multyDataCache_AddPositionEvent), new object[] { dateCache, position });
            }
            else
            {
                List<Account> filteringAccounts = GetFilteringAccounts();

                if ((filteringAccounts == null || filteringAccounts.Contains(position.Account)) && position.IsClosable)
                {
                    allRecords.Add(position);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                PopulateForGroupId();
            }
		}
		
        void multyDataCache_RemovePositionEvent(BaseDataCache dateCache, Position position)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnRemovePositionDelegate(multyDataCache_RemovePositionEvent), new object[] { dateCache, position });
            }
            else
            {
                selectedTable.removeItem(position.Id);

                if (itemToClose.Contains(position.Id))
                {
                    progressBar.Visible = true;
                    itemToClose.Remove(position.Id);
                    progressBar.Value += 1;
                }
                else
                {
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                if (itemToClose.Count == 0)
                {
                    progressBar.Visible = false;
                    customSetEnable(true);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                PopulateForGroupId();
            }
		}
		
        /// <summary>
        /// Refused close requests arrive as an Order; its Id is matched against the pending
        /// position ids.
        /// </summary>
        void multyDataCache_RefuseExecuteEvent(BaseDataCache dateCache, Order position)
        {
            if (selectedTable.InvokeRequired)
            {
                selectedTable.BeginInvoke(new OnAddOrderDelegate(multyDataCache_RefuseExecuteEvent), new object[] { dateCache, position });
            }
            else
            {
                if (itemToClose.Contains(position.Id))
                {
                    progressBar.Visible = true;
                    itemToClose.Remove(position.Id);
                    progressBar.Value += 1;
                }
                else
                {
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }

                if (itemToClose.Count == 0)
                {
                    progressBar.Visible = false;
                    customSetEnable(true);
                    accountsLookup_SelectedItemsChange(accountsLookup.SelectedItems);
                }
            }
		}
		#endregion
		
		/// <summary>
		/// Passes the current checked state as value, so the shared handler inverts it.
		/// </summary>
		private void selectedTable_AfterCheckItem(ITableItem item)
		{
			selectedTable_ItemMouseDoubleClick(item, 0, ((CloseItem)item).IsChecked);
		}

		/// <summary>
		/// value is the state before the toggle. A checked row (value true) becomes unchecked and
		/// is greyed with Silver; an unchecked row is re-checked and its colour reset with
		/// Color.Empty. Column -1 is passed for the property.
		/// </summary>
		private bool selectedTable_ItemMouseDoubleClick(ITableItem item, int col, bool value)
		{
			((CloseItem)item).IsChecked = !value;			
			selectedTable.updateItem(item);
			
			if(value)
			{
				selectedTable.SetSubItemProperty(item, -1, SelectedTableNew.PropertyCode.ForeColor, Color.Silver);
			}
			else
			{
				selectedTable.SetSubItemProperty(item, -1, SelectedTableNew.PropertyCode.ForeColor, Color.Empty);
			}
			
			return true;
		}		
		
		/// <summary>
		/// The items argument is ignored; the filter comes from the lookup's current selection
		/// through GetFilteringAccounts. allRecords is rebuilt from scratch out of the cache lists,
		/// and for each side the code records whether any record has it.
		/// </summary>
		private void accountsLookup_SelectedItemsChange(string items)
		{
			allRecords.Clear();
			bool buyEnable = false;
			bool sellEnable = false;

            List<Account> filteringAccounts = GetFilteringAccounts();

            if (!orders)
            {
                foreach (Position pos in multyDataCache.PositionsList)
                {
                    if (filteringAccounts == null || filteringAccounts.Contains(pos.Account))
                    {
                        if (pos.IsClosable)
                        {
                            allRecords.Add(pos);

                            // For example, two closable BUY positions and no SELL give buyEnable
                            // true and sellEnable false, so only the BUY checkbox stays usable.
                            if (!buyEnable && pos.BuySell == Const.VALUE_BUY)
                                buyEnable = true;
                            if (!sellEnable && pos.BuySell == Const.VALUE_SELL)
                                sellEnable = true;
                        }
                    }
                }
            }
            else
            {
                foreach (Order order in multyDataCache.OrdersList)
                {
                    if (filteringAccounts == null || filteringAccounts.Contains(order.Account))
                    {
                        allRecords.Add(order);

                        if (!buyEnable && order.BuySell == Const.VALUE_BUY)
                            buyEnable = true;
                        if (!sellEnable && order.BuySell == Const.VALUE_SELL)
                            sellEnable = true;
                    }
                }
            }

            // Collects distinct instrument names in order of first appearance to refill the symbol
            // lookup.
            List<string> symbols = new List<string>();
			
			for (int i = 0; i < allRecords.Count; i++)
			{
				if (!symbols.Contains(allRecords[i].Instrument.Name))
					symbols.Add(allRecords[i].Instrument.Name);
			}

            symbolsLookup.AddItemsWithClear(symbols.ToArray(), true, Utils.defaultSymbol);
            // With no symbols left, the table refresh is forced here so that rows from the
            // previous selection are cleared.
            if (symbolsLookup.Combo.Items.Count == 0)
            {
                symbolsLookup_SelectedItemsChange("");
            }

            sellCheckBox.Enabled = sellEnable;
            buyCheckBox.Enabled = buyEnable;
		}
		
		private void symbolsLookup_SelectedItemsChange(string items)
		{
			FillTableOfPositions();
		}
		
		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			FillTableOfPositions();
		}

        /// <summary>
        /// Uses the object-state signature of a thread-pool callback and ignores any state that is
        /// not a list of ids.
        /// </summary>
        private void CloseAllPositionsThread(object state)
        {
            if (state is List<string>)
                multyDataCache.DCache.OrderExecutor.CloseAllPositions((List<string>)state, 
                    new OrderStreamCallback(CpSocketCallback));
        }
				
		/// <summary>
		/// Rebuilds the table from allRecords using the symbol lookup and the side checkboxes.
		/// </summary>
		private void FillTableOfPositions()
		{
			selectedTable.clearAll();
			List<string> symbols = new List<string>();
			string symbol = symbolsLookup.SelectedItems;			
			
			// "All" turns the symbol filter off. Otherwise the comma list is split with empty
			// entries removed, so "A,B," yields A and B, and names the cache cannot resolve are
			// dropped. If none resolve, the list is empty and no row passes.
			if (symbol == "All")
			{
				symbols = null;
			}
			else
			{
                string[] items = symbol.Split(new char[] { ',' },
                    StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < items.Length; i++)
                {
                    IInstrument instr = multyDataCache.getInstrumentByName(items[i]);
                    if (instr != null)
                        symbols.Add(instr.Name);
                }
			}
			
			for (int i = 0; i < allRecords.Count; i++)
			{
                if (symbols == null || symbols.Contains(allRecords[i].Instrument.Name))
				{
                    // A record is dropped only when its side's checkbox is enabled and unchecked.
                    // With BUY checked and SELL enabled but unchecked, SELL rows are left out; if
                    // the SELL box is disabled, SELL rows pass.
                    if (!buyCheckBox.Enabled || buyCheckBox.Checked || allRecords[i].BuySell != Const.VALUE_BUY)
					{
                        if (!sellCheckBox.Enabled || sellCheckBox.Checked || allRecords[i].BuySell != Const.VALUE_SELL)
						{
                            selectedTable.addItem(new CloseItem(allRecords[i], BaseApplication.App.Settings));
						}
					}
				}
			}

			okButton.Enabled = selectedTable.table.Rows.Count >= 0;
		}
		
		/// <summary>
		/// Either collects parameters and raises OnCloseEvent, or submits the checked rows as a
		/// batch.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (usingForGetParams)
			{
				// Operation codes: -1 when both sides are checked, the side constant when only one
				// is, and 0 when neither is.
				int oper = 0;
				if (buyCheckBox.Checked && sellCheckBox.Checked)
				{
					oper = -1; //both
				}
				else if (buyCheckBox.Checked)
				{
					oper = Const.VALUE_BUY;
				}
				else if (sellCheckBox.Checked)
				{
					oper = Const.VALUE_SELL;
				}
				
				hash = new Hashtable();
				
				hash["account"] = accountsLookup.SelectedItems;				
				// Trailing commas left by the multi-select lookup are trimmed from the symbol
				// string; the account string is stored unchanged.
				hash["symbol"] = symbolsLookup.SelectedItems.TrimEnd(new char[]{','});
				hash["operation"] = oper;

				if (OnCloseEvent != null)
				{
					OnCloseEvent(this, System.EventArgs.Empty);
				}
				
				return;
			}
			
			// Get list of ids for closing
			List<string> ids = new List<string>();
			ArrayList records = selectedTable.AlItemsV;
			for (int i = 0; i < records.Count; i++)
			{
                if (records[i] is CloseItem && ((CloseItem)records[i]).IsChecked)
				{
                    ids.Add(((CloseItem)records[i]).ItemId);
				}
			}
			
			// With nothing checked the click does nothing, and the controls stay enabled.
			if (ids.Count == 0)
			{
				return;
			}
			
			// The pending list and progress range are set before the executor call; each later
			// remove or refuse event for one of these ids adds one to Value, which ends at
			// ids.Count.
			itemToClose.Clear();
			itemToClose.AddRange(ids);			
			customSetEnable(false);			
			progressBar.Maximum = ids.Count;
			progressBar.Value = 0;

			// CpSocketCallback does nothing, so progress is tracked only through the cache events
			// handled above.
			if (orders)
			{
                multyDataCache.DCache.OrderExecutor.CancelAllOrders(ids,
                    new OrderStreamCallback(CpSocketCallback));
			}
			else
			{            
                multyDataCache.DCache.OrderExecutor.CloseAllPositionsAsync(ids, 
                    new OrderStreamCallback(CpSocketCallback));				
			}

			// Cleared because the next cache event or filter change rebuilds it from the cache.
			allRecords.Clear();
		}

		/// <summary>
		/// Disables or restores the filter controls and the allowUpdate flag for the duration of a
		/// batch. The two lookups are not touched here, and OK is re-enabled only when the table
		/// holds more than one row.
		/// </summary>
		private void customSetEnable(bool allowFiltering)
		{
			allowUpdate = allowFiltering;
			accountsLabel.Enabled = allowFiltering;
			accountCombobox.Enabled = allowFiltering;
			symbolCombox.Enabled = allowFiltering;
			symbolLabel.Enabled = allowFiltering;
			buyCheckBox.Enabled = allowFiltering;
			sellCheckBox.Enabled = allowFiltering;
			okButton.Enabled = allowFiltering && selectedTable.rows.Count > 1;
			sellCheckBox.Enabled = allowFiltering;
		}
		
		/// <summary>
		/// Passes straight through to the status bar control.
		/// </summary>
		public VisualStyle VisualStyle
		{
			get
			{
				return statusBarControl1.Style;
			}
			set
			{
				statusBarControl1.Style = value;
			}
		}
		
		/// <summary>
		/// Trailing commas are trimmed and "All" maps to null. Otherwise the whole remaining string
		/// is passed to GetAccountById as one id.
		/// </summary>
		public Account Account
		{
			get
			{
				string accounts = accountsLookup.SelectedItems;
				
				string account = accounts.TrimEnd(new char[] { ',' });
				
				if (account == "All")
				{
					return null;
				}
				
				return multyDataCache.GetAccountById(account);
			}
			set
			{
				// A null value leaves the current selection unchanged.
				if (value != null)
				{
					accountsLookup.SelectedItems = value.FullAccString;
				}
			}
		}
		
		/// <summary>
		/// Reads the hidden symbolCombox, comparing against the upper-case "ALL", and returns null
		/// when nothing is selected.
		/// </summary>
		public string Symbol
		{
			get
			{
				string symbol = symbolCombox.SelectedItem as string;
				
				if (symbol == "ALL")
				{
					symbol = null;
				}
				
				return symbol;
			}
			set
			{
                // The lookup is written only once it has items, so values set earlier are
                // discarded.
                if (symbolsLookup.Combo.Items.Count > 0)
                {
                    symbolsLookup.SelectedItems = value;
                }
			}
		}
		
		public bool UsingForGetParams
		{
			get
			{
				return usingForGetParams;
			}
			set
			{
				usingForGetParams = value;
			}
		}
		
		/// <summary>
		/// Returns null until OK has been pressed in parameter mode.
		/// </summary>
		public Hashtable GetParams()
		{
			return hash;
		}
		
		/// <summary>
		/// A missing "account" or "symbol" key makes ToString fail, and the catch shows a message
		/// box. The operation must be a boxed int; any code other than the BUY or SELL constants,
		/// such as -1, leaves both checkboxes as they are.
		/// </summary>
		public void SetParams(Hashtable param)
		{
			if (param != null)
			{
				try
				{
					accountsLookup.SelectedItems = param["account"].ToString();
					symbolsLookup.SelectedItems = param["symbol"].ToString();
					
					if (param["operation"] != null)
					{
						if ((int)param["operation"] == Const.VALUE_BUY)
						{
							sellCheckBox.Checked = false;
							buyCheckBox.Checked = true;
						}
						else if ((int)param["operation"] == Const.VALUE_SELL)
						{
							buyCheckBox.Checked = false;
							sellCheckBox.Checked = true;
						}
					}
				}
				catch (Exception)
				{
					MessageBox.Show("Illegal params for CloseAllPositionsPanel!");
				}
			}
		}
		
		public BaseDataCache DataCache
		{
			get
			{
				return dataCache;
			}
			set
			{
				dataCache = value;
			}
		}	
				
		/// <summary>
		/// Counts the closable positions per side from dataCache and sums the absolute "lQuantity"
		/// values, counting short sells as sells. For example, buys with quantities 1 and -2 give "
		/// Buys: 2/3" in money format. It also enables each side checkbox only when that side has
		/// positions.
		/// </summary>
		private void updateStatusBarText()
		{
			ArrayList list = dataCache.GetClosablePositions(Account, Symbol, -1);
			
			int buyPosCount = 0;
			float buyPosSum = 0;
			int sellPosCount = 0;
			float sellPosSum = 0;
			
			if (list != null)
			{
				foreach (Hashtable hash in list)
				{
					int buySell = (int)hash["lBuySell"];
					
					if (buySell == Const.VALUE_BUY)
					{
						buyPosCount += 1;
						buyPosSum += Math.Abs((float)((double)hash["lQuantity"]));
					}
					else if (buySell == Const.VALUE_SELL || buySell == Const.VALUE_SELLSHT)
					{
						sellPosCount += 1;
						sellPosSum += Math.Abs((float)((double)hash["lQuantity"]));
					}
				}
			}
			
			string text = "";
			
			if (buyPosCount > 0)
			{
				text += " Buys: " + buyPosCount + "/" + Utils.MoneyFormat.FormatDouble((double)buyPosSum);
			}
			
			if (sellPosCount > 0)
			{
				text += " Sells: " + sellPosCount + "/" + Utils.MoneyFormat.FormatDouble((double)sellPosSum);
			}
			
			buyCheckBox.Enabled = buyPosCount > 0;
			sellCheckBox.Enabled = sellPosCount > 0;

			// The prefix is added only when at least one side has positions; otherwise the panel
			// text is set to empty.
			if (text != "")
			{
				text = "Total position (positions/lots):" + text;
			}
			
			statusPanel1.Text = text;
		}

		/// <summary>
		/// Each Populate overload returns true without reading its arguments.
		/// </summary>
		public bool Populate(BaseDataCache dataCache, Account acc)
		{
			return true;
		}

		public bool Populate(BaseDataCache dataCache, string symbol)
		{
			return true;
		}

		public bool Populate(BaseDataCache dataCache)
		{
			return true;
		}

		/// <summary>
		/// Runs only while accountAndSymbolFilteringEnabled is true, with filteringUpdate cleared
		/// around the Populate call.
		/// </summary>
		private void symbolCombox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (accountAndSymbolFilteringEnabled)
			{
				filteringUpdate = false;
				Populate(dataCache, Symbol);
				filteringUpdate = true;
			}
		}

		private void accountCombobox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Raises the close event and then refreshes the group id list.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			if (OnCloseEvent != null)
			{
				OnCloseEvent(this, System.EventArgs.Empty);
			}
			PopulateForGroupId();
		}

        /// <summary>
        /// Must mirror the constructor's branch. Removing a newly built delegate for the same
        /// method and target detaches the earlier one, because delegates compare equal by target
        /// and method.
        /// </summary>
        private void ReleaseSubscriptions()
        {
            if (orders)
            {
                multyDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(multyDataCache_RemoveOrderEvent);
                multyDataCache.AddOrderEvent -= new OnAddOrderDelegate(multyDataCache_AddOrderEvent);
                multyDataCache.RefuseCancelOrderEvent -= new OnAddOrderDelegate(multyDataCache_RefuseCancelEvent);
            }
            else
            {
                multyDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(multyDataCache_RemovePositionEvent);
                multyDataCache.AddPositionEvent -= new OnAddPositionDelegate(multyDataCache_AddPositionEvent);
                multyDataCache.RefuseExecuteOrderEvent -= new OnAddOrderDelegate(multyDataCache_RefuseExecuteEvent);
            }

            // Setting allRecords to null also marks the panel as released; Dispose and the group
            // handler check for this.
            allRecords.Clear();
            allRecords = null;

            checkTimer.Enabled = false;
            checkTimer.Dispose();
        }

        /// <summary>
        /// In group mode, replaces allRecords and the table with every record of the selected
        /// group, parsed by BaseDataCache.ParseGroupId. The symbol and side filters are not applied
        /// because those controls are disabled in this mode.
        /// </summary>
        private void groupIDComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string groupId = groupIDComboBox.SelectedItem != null ? (string)groupIDComboBox.SelectedItem : null;
            if (groupId != null && allRecords != null && GroupChecked)
            {
                allRecords.Clear();
                selectedTable.clearAll();
                int iGroupID = BaseDataCache.ParseGroupId(groupId);
                ArrayList positionsForGroup = multyDataCache.GetAllByGroupId(iGroupID);
                for (int i = 0; i < positionsForGroup.Count; i++)
                {
                    Position pos = positionsForGroup[i] as Position;
                    if (positionsForGroup != null)
                    {
                        allRecords.Add(pos);
                        selectedTable.addItem(new CloseItem(pos, BaseApplication.App.Settings));
                    }
                }
            }
            // OK is enabled when at least one record exists. After release, allRecords is null and
            // OK is disabled.
            okButton.Enabled = allRecords != null && allRecords.Count >= 1;            
        }

        /// <summary>
        /// Keeps the mode setter in step with the checkbox, which the GroupChecked setter itself
        /// never changes.
        /// </summary>
        void GroupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            GroupChecked = groupCheckBox.Checked;
        }

        /// <summary>
        /// Runs after every cache event and after Cancel. In order mode the group controls are
        /// always hidden.
        /// </summary>
        private void PopulateForGroupId()
        {
            if (this.orders == true)
            {
                groupIDComboBox.Visible = false;
                groupCheckBox.Visible = false;
                return;
            }

            if (multyDataCache != null)
            {
                ArrayList groupIds = multyDataCache.GetGroupIdForPositions(true);
                if (groupIds.Count > 0)
                {
                    groupIDComboBox.Visible = true;
                    groupCheckBox.Visible = true;
                    // The combo is reloaded and reset to the first group id on each call.
                    // Assigning SelectedItem can raise SelectedIndexChanged, which reloads the
                    // group rows when group mode is on.
                    string[] items = (string[])groupIds.ToArray(typeof(string));
                    groupIDComboBox.Items.Clear();
                    groupIDComboBox.Items.AddRange(items);
                    groupIDComboBox.SelectedItem = groupIds[0];
                }
                else
                {
                    // When no group ids remain, unchecking the box raises CheckedChanged, which
                    // leaves group mode and reruns the account filter before the controls are
                    // hidden.
                    if (GroupChecked)
                    {
                        groupCheckBox.Checked = false;
                    }
                    groupIDComboBox.Visible = false;
                    groupCheckBox.Visible = false;
                }
            }
        }
		
        /// <summary>
        /// Fills the account lookup with every sorted account's full string. For administrators,
        /// group names in brackets come first, e.g. groups {G1} and accounts {A, B} give "[G1]", A,
        /// B.
        /// </summary>
        private void PopulateAccounts()
        {
            Account[] accountsList = multyDataCache.getSortedAccounts();
            string[] items = new string[accountsList.Length];

            for (int i = 0; i < accountsList.Length; i++)
            {
                items[i] = accountsList[i].FullAccString;
            }

            string[] groups = new string[0];
            if (multyDataCache.IsUserAdmin())
            {
                groups = multyDataCache.AccountsGroupManager.GetGroupsName();
                for (int i = 0; i < groups.Length; i++)
                {
                    groups[i] = "[" + groups[i] + "]";
                }
            }

            string[] lookupItems = new string[items.Length + groups.Length];
            groups.CopyTo(lookupItems, 0);
            items.CopyTo(lookupItems, groups.Length);

            accountsLookup.AddItemsWithClear(lookupItems, true, Utils.defAccount);
            okButton.Enabled = selectedTable.table.Rows.Count > 1;
        }
		
		/// <summary>
		/// Returns null when the lookup shows "All", meaning no account filter. Otherwise it
		/// returns the accounts named in the comma list, dropping ids the cache cannot resolve, and
		/// then appends the accounts the group manager returns for the whole field string, so a
		/// selected "[group]" entry expands into its members.
		/// </summary>
		private List<Account> GetFilteringAccounts()
		{
			string allAccountsField = accountsLookup.SelectedItems;

			List<Account> filteringAccounts = null;

            string[] accounts = null;
            if (allAccountsField != "All")
            {

                accounts = allAccountsField.Split(new char[] { ',' },
                StringSplitOptions.RemoveEmptyEntries);

                filteringAccounts = new List<Account>(accounts.Length);

                for (int i = 0; i < accounts.Length; i++)
                {
                    Account account = multyDataCache.GetAccountById(accounts[i]);
                    if (account != null)
                    {
                        filteringAccounts.Add(account);
                    }
                }
            }

            string[] groupAccs = multyDataCache.AccountsGroupManager.GetAccountsFromGroup(allAccountsField );

			for (int i = 0; i < groupAccs.Length; i++)
			{
				Account account = multyDataCache.GetAccountById(groupAccs[i]);
				if (account != null)
				{
					filteringAccounts.Add(account);
				}
			}
			
			return filteringAccounts;
		}
		

        #region CPSocket functions
        private delegate void ClosePositionIdsHandler(List<string> ids);

        /// <summary>
        /// Passed as the executor callback but has no body; batch completion is driven by the cache
        /// events instead.
        /// </summary>
        private void CpSocketCallback(string message)
        {
        }
		#endregion		

    /// <summary>
    /// Summary description for CloseItem.
    /// </summary>
    private class CloseItem : com.bravoro.zendetro.gui.element.ITableItem
    {
        /// <summary>
        /// Wraps one Order (or a Position, which the code casts from it) as a table row. IsChecked
        /// starts true, so every new row is selected for closing until the user unchecks it.
        /// </summary>
        public Order SourceOrder;
        private SessionSettings settings;
        public bool IsChecked = true;
        /// <summary>
        /// Nine column definitions, matching ColumnCount and the switch cases 0 to 8; column 0
        /// holds the check state.
        /// </summary>
        private static ColumnParams[] _columns = new ColumnParams[9] {
            new ColumnParams ("", Resources.getResource ("inf.instrum"), Resources.getResource ("inf.instrum.descr"), 50, 120, false, true, true),
            new ColumnParams ("inf.instrum", Resources.getResource ("inf.instrum"), Resources.getResource ("inf.instrum.descr"), 70, 0, false, true, true),
            new ColumnParams ("inf.Account", Resources.getResource ("inf.Account"), Resources.getResource ("inf.Account.descr"), 70, 0, false, true, true),
            new ColumnParams ("inf.Quantity", Resources.getResource ("inf.Quantity"), Resources.getResource ("inf.Quantity.descr"), 70, 3, true, true, false, false, AdvancedDataGridViewTextBoxColumnViewModes.Data, null),
            new ColumnParams ("inf.Basis", Resources.getResource ("inf.Basis"), Resources.getResource ("inf.Basis.descr"), 70, 3, false, true, false),
            new ColumnParams ("pos.number", Resources.getResource ("pos.number"), Resources.getResource ("pos.number.descr"), 70, 0, false, true, false),
            new ColumnParams ("Operation", Resources.getResource ("Operation"), Resources.getResource ("Operation.descr"), 70, 0, false, true, true),
            new ColumnParams ("pos.date_time", Resources.getResource ("pos.date_time"), Resources.getResource ("pos.date_time.descr"), 70, 10, false, true, false),
            new ColumnParams ("pos.profit_usd", Resources.getResource ("pos.profit_usd") + " USD", Resources.getResource ("pos.profit_usd.descr"), 70, 3, true, true, false, false, AdvancedDataGridViewTextBoxColumnViewModes.Data, null) };
        public CloseItem(Order pos, SessionSettings settings)
        {
            this.SourceOrder = pos;
            this.settings = settings;
        }
        #region ITableItem methods
        /// <summary>
        /// The id used by removeItem, itemToClose and the executor calls.
        /// </summary>
        public string ItemId
        {
            get
            {
                return SourceOrder.Id;
            }
        }
        public int ColumnCount(System.Collections.Hashtable ruleTable)
        {
            return 9;
        }
        public void addItemListener(com.bravoro.zendetro.gui.element.IItemListener listener)
        {
        }
        
        public void removeItemListener(com.bravoro.zendetro.gui.element.IItemListener listener)
        {
        }
        
        /// <summary>
        /// Returns 0 for every column, so all rows compare equal when sorted.
        /// </summary>
        public int compareTo(int column, object obj)
        {
            return 0;
        }
        
        /// <summary>
        /// Column 3 formats the value from getValue, choosing float or int formatting by its
        /// runtime type and returning empty for any other type. Column 8 shows profit only for
        /// positions, and unknown columns return null.
        /// </summary>
        public string getColumnLabel(int column, System.Collections.Hashtable ruleTable, out object value)
        {
            value = null;

            switch (column)
            {
                case 0:
                    return "";
                case 1:
                    return SourceOrder.Instrument.ToString();
                case 2:
                    return SourceOrder.Account.ToString();
                case 3:
                    object amount = getValue(column, ruleTable);
                    if (amount is float)
                    {
                        return Utils.DecimalFormat.FormatDouble((double)((float)amount));
                    }
                    else if (amount is Int32)
                    {
                        return Utils.DecimalFormat.FormatLong((Int64)((int)amount));
                    }
                    return "";
                case 4:
                    return SourceOrder.Instrument.formatPrice(SourceOrder.Price);
                case 5:
                    return SourceOrder.OrderNumber;
                case 6:
                    return SourceOrder.GetFullOperationName(true);
                case 7:
                    return SourceOrder.UTCDateTime.ToString();
                case 8:
                    if (SourceOrder is Position)
                    {
                        return SourceOrder.Account.formatPrice((double)((Position)SourceOrder).getProfitValue(true));
                    }

                    return "";
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Column 3 gives units rather than lots when ShowLots is off, e.g. Amount 2 with LotSize
        /// 100000 yields 200000. Column 8 returns profit for positions and 0 for plain orders.
        /// </summary>
        public object getValue(int column, System.Collections.Hashtable ruleTable)
        {
            switch (column)
            {
                case (0):
                    return IsChecked;
                case (1):
                    return SourceOrder.Instrument.ToString();
                case (2):
                    return SourceOrder.Account.ToString();
                case (3):
                    if (!this.settings.ShowLots)
                        return SourceOrder.Amount * SourceOrder.Instrument.LotSize;
                    return SourceOrder.Amount;
                case (4):
                    return SourceOrder.Price;
                case (5):
                    return SourceOrder.OrderNumber;
                case (6):
                    return SourceOrder.GetFullOperationName(true);
                case (7):
                    return SourceOrder.UTCDateTime;
                case (8):
                    if (SourceOrder is Position)
                    {
                        return ((Position)SourceOrder).getProfitValue(true);
                    }
                    return 0;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Reports every column as not editable; only column 0 sets dynPropType, to 4.
        /// </summary>
        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, System.Collections.Hashtable ruleTable)
        {
            if (column == 0)
            {
                dynPropType = 4;
            }
            return false;
        }
        /// <summary>
        /// Indexes the static array directly, so i must be 0 to 8.
        /// </summary>
        public ColumnParams GetColumnParams(int i, System.Collections.Hashtable ruleTable)
        {
            return _columns[i];
        }
        #endregion
    }
	}
}
