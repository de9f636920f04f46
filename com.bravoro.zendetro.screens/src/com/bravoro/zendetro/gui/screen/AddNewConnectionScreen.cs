/*
 * Runs a modal dialog for creating or editing a connection. The user picks a vendor from a
 * carousel panel, names the connection, and sets the server, secure and service options. Picking a
 * vendor loads that vendor's orders, quotes and history settings into the shared Connection
 * object, re-derives which controls are enabled, and rebuilds the settings grid, which also
 * resizes the form. The static AddNewConnection and EditConnection methods build the form, show
 * it, and hand back Connection and the selected ConnectionInfo only when the dialog ends with OK,
 * after okButton_Click has checked the name against connectionList. The Test button probes the
 * server URL on a background thread and colours the field by the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Net;

using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.table.setupscreen;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// The form keeps one working Connection for its whole life. Every handler reads and writes
	/// that object, and after the dialog closes the static entry points read only Connection and
	/// OrdersConnectionInfo.
	/// </summary>
	public class AddNewConnectionScreen : Form
	{
		/// <summary>
		/// Owns both image lists, because they are built with this container, so Dispose releases
		/// them.
		/// </summary>
		private IContainer components;
		private Label nameLabel;
		private Button cancelButton;
		private Button okButton;
		private ImageList imageList3;
		private ImageList imageList2;
		private PlainTextBox nameTextBox;
		private CheckBox useOneServer;
		private GroupBox groupBox4;
		/// <summary>
		/// Vendor carousel. Its SelectedConnectionInfoChanged event starts every settings reload.
		/// </summary>
		private ConnectionsPanel vendor;
		private CheckBox ssl;
		private CheckBox ordersCheckBox;
		private CheckBox quotesCheckBox;
		private CheckBox historyCheckBox;
		private GroupBox advancedSettingsPanel;
		private TableLayoutPanel settingsTable;
		private Panel multiModePanel;
		private Label label1;
		private PlainTextBox server;
		private Panel buttonsPanel;
		private Button testConnectionButton;
		/// <summary>
		/// Starts as CreateNewConnection's blank defaults and is replaced by SetConnection when
		/// editing.
		/// </summary>
		public Connection Connection;
		/// <summary>
		/// okButton_Click enumerates this list for the single-instance and duplicate-name checks,
		/// so it must be non-null by the time OK is pressed. Both static entry points set it.
		/// </summary>
		public ConnectionList connectionList;
		/// <summary>
		/// The vendor currently selected in the carousel. It is null until the first selection, and
		/// the parameterless NameTextBox_TextChanged does nothing while it is null.
		/// </summary>
		private ConnectionInfo connectionInfo;
		private Thread testThread;
		/// <summary>
		/// Written by the worker thread and read on the UI thread in OnTestFinish, together with
		/// exceptionMessage.
		/// </summary>
		private bool testOk;
		private string exceptionMessage;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and places all controls and wires their events. The three service checkboxes
		/// share historyCheckBoxEnabledChanged. okButton has no DialogResult of its own, so the
		/// form stays open until okButton_Click sets one, while cancelButton closes the form
		/// through DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewConnectionScreen));
			this.nameLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.imageList3 = new System.Windows.Forms.ImageList(this.components);
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.useOneServer = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.testConnectionButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.server = new com.bravoro.zendetro.controls.element.PlainTextBox();
			this.multiModePanel = new System.Windows.Forms.Panel();
			this.historyCheckBox = new System.Windows.Forms.CheckBox();
			this.ordersCheckBox = new System.Windows.Forms.CheckBox();
			this.quotesCheckBox = new System.Windows.Forms.CheckBox();
			this.ssl = new System.Windows.Forms.CheckBox();
			this.nameTextBox = new com.bravoro.zendetro.controls.element.PlainTextBox();
			this.advancedSettingsPanel = new System.Windows.Forms.GroupBox();
			this.settingsTable = new System.Windows.Forms.TableLayoutPanel();
			this.buttonsPanel = new System.Windows.Forms.Panel();
			this.vendor = new com.bravoro.zendetro.gui.screen.ConnectionsPanel();
			this.groupBox4.SuspendLayout();
			this.multiModePanel.SuspendLayout();
			this.advancedSettingsPanel.SuspendLayout();
			this.buttonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(15, 23);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(38, 13);
			this.nameLabel.TabIndex = 82;
			this.nameLabel.Text = "Name:";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))),
                 ((int)(((byte)(216)))));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                 ((byte)(204)));
			this.cancelButton.Location = new System.Drawing.Point(338, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(97, 25);
			this.cancelButton.TabIndex = 84;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.okButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                 ((byte)(204)));
			this.okButton.Location = new System.Drawing.Point(235, 6);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(97, 25);
			this.okButton.TabIndex = 83;
			this.okButton.Text = "Ok";
			this.okButton.UseVisualStyleBackColor = false;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// imageList3
			// 
			this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
			this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList3.Images.SetKeyName(0, "leftSide.gif");
			this.imageList3.Images.SetKeyName(1, "centerSide.gif");
			this.imageList3.Images.SetKeyName(2, "rightSide.gif");
			// 
			// imageList2
			// 
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList2.Images.SetKeyName(0, "Untitled-Right.gif");
			this.imageList2.Images.SetKeyName(1, "Untitled-left.gif");
			this.imageList2.Images.SetKeyName(2, "Untitled-left_disable.gif");
			this.imageList2.Images.SetKeyName(3, "Untitled-Right_disable.gif");
			// 
			// useOneServer
			// 
			this.useOneServer.AutoSize = true;
			this.useOneServer.Checked = true;
			this.useOneServer.CheckState = System.Windows.Forms.CheckState.Checked;
			this.useOneServer.Location = new System.Drawing.Point(131, 75);
			this.useOneServer.Name = "useOneServer";
			this.useOneServer.Size = new System.Drawing.Size(87, 17);
			this.useOneServer.TabIndex = 86;
			this.useOneServer.Text = "Single server";
			this.useOneServer.UseVisualStyleBackColor = true;
			this.useOneServer.CheckedChanged += new System.EventHandler(this.useOneServer_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.testConnectionButton);
			this.groupBox4.Controls.Add(this.label1);
			this.groupBox4.Controls.Add(this.server);
			this.groupBox4.Controls.Add(this.multiModePanel);
			this.groupBox4.Controls.Add(this.ssl);
			this.groupBox4.Controls.Add(this.nameTextBox);
			this.groupBox4.Controls.Add(this.nameLabel);
			this.groupBox4.Controls.Add(this.useOneServer);
			this.groupBox4.Location = new System.Drawing.Point(-4, 61);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(431, 135);
			this.groupBox4.TabIndex = 0;
			this.groupBox4.TabStop = false;
			// 
			// testConnectionButton
			// 
			this.testConnectionButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.testConnectionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.testConnectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                 ((byte)(204)));
			this.testConnectionButton.Location = new System.Drawing.Point(343, 44);
			this.testConnectionButton.Name = "testConnectionButton";
			this.testConnectionButton.Size = new System.Drawing.Size(61, 21);
			this.testConnectionButton.TabIndex = 85;
			this.testConnectionButton.Text = "Test";
			this.testConnectionButton.UseVisualStyleBackColor = false;
			this.testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 13);
			this.label1.TabIndex = 93;
			this.label1.Text = "URL:";
			// 
			// server
			// 
			this.server.ForeColor = System.Drawing.SystemColors.ControlText;
			this.server.Location = new System.Drawing.Point(131, 45);
			this.server.Name = "server";
			this.server.Size = new System.Drawing.Size(205, 20);
			this.server.TabIndex = 92;
			this.server.TextChanged += new System.EventHandler(this.server_TextChanged);
			// 
			// multiModePanel
			// 
			this.multiModePanel.Controls.Add(this.historyCheckBox);
			this.multiModePanel.Controls.Add(this.ordersCheckBox);
			this.multiModePanel.Controls.Add(this.quotesCheckBox);
			this.multiModePanel.Location = new System.Drawing.Point(14, 103);
			this.multiModePanel.Name = "multiModePanel";
			this.multiModePanel.Size = new System.Drawing.Size(390, 22);
			this.multiModePanel.TabIndex = 91;
			// 
			// historyCheckBox
			// 
			this.historyCheckBox.AutoSize = true;
			this.historyCheckBox.Checked = true;
			this.historyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.historyCheckBox.Location = new System.Drawing.Point(247, 3);
			this.historyCheckBox.Name = "historyCheckBox";
			this.historyCheckBox.Size = new System.Drawing.Size(58, 17);
			this.historyCheckBox.TabIndex = 89;
			this.historyCheckBox.Text = "History";
			this.historyCheckBox.UseVisualStyleBackColor = true;
			this.historyCheckBox.CheckedChanged += new System.EventHandler(this.historyCheckBoxEnabledChanged);
			// 
			// ordersCheckBox
			// 
			this.ordersCheckBox.AutoSize = true;
			this.ordersCheckBox.Checked = true;
			this.ordersCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ordersCheckBox.Location = new System.Drawing.Point(4, 3);
			this.ordersCheckBox.Name = "ordersCheckBox";
			this.ordersCheckBox.Size = new System.Drawing.Size(57, 17);
			this.ordersCheckBox.TabIndex = 87;
			this.ordersCheckBox.Text = "Orders";
			this.ordersCheckBox.UseVisualStyleBackColor = true;
			this.ordersCheckBox.CheckedChanged += new System.EventHandler(this.historyCheckBoxEnabledChanged);
			// 
			// quotesCheckBox
			// 
			this.quotesCheckBox.AutoSize = true;
			this.quotesCheckBox.Checked = true;
			this.quotesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.quotesCheckBox.Location = new System.Drawing.Point(117, 3);
			this.quotesCheckBox.Name = "quotesCheckBox";
			this.quotesCheckBox.Size = new System.Drawing.Size(60, 17);
			this.quotesCheckBox.TabIndex = 88;
			this.quotesCheckBox.Text = "Quotes";
			this.quotesCheckBox.UseVisualStyleBackColor = true;
			this.quotesCheckBox.CheckedChanged += new System.EventHandler(this.historyCheckBoxEnabledChanged);
			// 
			// ssl
			// 
			this.ssl.AutoSize = true;
			this.ssl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ssl.Location = new System.Drawing.Point(18, 75);
			this.ssl.Name = "ssl";
			this.ssl.Size = new System.Drawing.Size(60, 17);
			this.ssl.TabIndex = 90;
			this.ssl.Text = "Secure";
			this.ssl.UseVisualStyleBackColor = true;
			// 
			// nameTextBox
			// 
			this.nameTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.nameTextBox.Location = new System.Drawing.Point(131, 19);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(273, 20);
			this.nameTextBox.TabIndex = 0;
			this.nameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
			// 
			// advancedSettingsPanel
			// 
			this.advancedSettingsPanel.AutoSize = true;
			this.advancedSettingsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.advancedSettingsPanel.Controls.Add(this.settingsTable);
			this.advancedSettingsPanel.Location = new System.Drawing.Point(-3, 189);
			this.advancedSettingsPanel.Name = "advancedSettingsPanel";
			this.advancedSettingsPanel.Padding = new System.Windows.Forms.Padding(10, 3, 10, 10);
			this.advancedSettingsPanel.Size = new System.Drawing.Size(430, 288);
			this.advancedSettingsPanel.TabIndex = 92;
			this.advancedSettingsPanel.TabStop = false;
			// 
			// settingsTable
			// 
			this.settingsTable.AutoSize = true;
			this.settingsTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.settingsTable.ColumnCount = 2;
			this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
			this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.settingsTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsTable.Location = new System.Drawing.Point(10, 16);
			this.settingsTable.MinimumSize = new System.Drawing.Size(410, 0);
			this.settingsTable.Name = "settingsTable";
			this.settingsTable.RowCount = 1;
			this.settingsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 262F));
			this.settingsTable.Size = new System.Drawing.Size(410, 262);
			this.settingsTable.TabIndex = 0;
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.Controls.Add(this.cancelButton);
			this.buttonsPanel.Controls.Add(this.okButton);
			this.buttonsPanel.Location = new System.Drawing.Point(-17, 480);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Size = new System.Drawing.Size(451, 38);
			this.buttonsPanel.TabIndex = 93;
			// 
			// vendor
			// 
			this.vendor.BackColor = System.Drawing.Color.WhiteSmoke;
			this.vendor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.vendor.Location = new System.Drawing.Point(-1, -1);
			this.vendor.Name = "vendor";
			this.vendor.SelectedConnection = null;
			this.vendor.Size = new System.Drawing.Size(428, 68);
			this.vendor.TabIndex = 75;
			// 
			// AddNewConnectionScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(425, 524);
			this.Controls.Add(this.buttonsPanel);
			this.Controls.Add(this.vendor);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.advancedSettingsPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddNewConnectionScreen";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New connection";
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.multiModePanel.ResumeLayout(false);
			this.multiModePanel.PerformLayout();
			this.advancedSettingsPanel.ResumeLayout(false);
			this.advancedSettingsPanel.PerformLayout();
			this.buttonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Setting this property dereferences both the value and Connection, so neither may be null
		/// when a vendor is chosen.
		/// </summary>
		public ConnectionInfo OrdersConnectionInfo
		{
			get
			{
				return connectionInfo;
			}
			set
			{
				connectionInfo = value;
				// Each call reloads all three service settings for the selected vendor, replacing
				// whatever Connection held before.
				Connection.OrdersSettings = VendorServices.GetOrderLoginParameters(connectionInfo.Name);
				Connection.QuotesSettings = VendorServices.GetQuoteLoginParameters(connectionInfo.Name);
				Connection.HistorySettings = VendorServices.GetHistoryLoginParameters(connectionInfo.Name);
				// Re-derives checkbox, server, secure and single-server state from the new
				// settings; does nothing while connectionInfo is null.
				NameTextBox_TextChanged();
			}
		}

		/// <summary>
		/// Kept equal to useOneServer.Checked by useOneServer_CheckedChanged. It starts true,
		/// matching the checkbox's designer default.
		/// </summary>
		bool singleServerMode = true; 
		public bool SingleServerMode
		{
			get
			{
				return singleServerMode;
			}
			set
			{
				singleServerMode = value;
			}
		}

		/// <summary>
		/// The carousel bitmaps are taken from the image lists by index, so reordering an image
		/// list changes which bitmap each slot receives.
		/// </summary>
		public AddNewConnectionScreen()
		{
			InitializeComponent();
			this.Icon = util.Resources.getIcon("resources.main.icons.connect.ico");
			SingleServerMode = true;
			vendor.SelectedConnectionInfoChanged+=this.SelectedChanged;
			// Created before PopulateVendors, because adding vendors can raise
			// SelectedConnectionInfoChanged, which writes into Connection.
			Connection = CreateNewConnection();
			vendor.arrowLeft = (Bitmap)imageList2.Images[0];
			vendor.arrowRight = (Bitmap)imageList2.Images[1];
			vendor.arrowLeftDisable = (Bitmap)imageList2.Images[2];
			vendor.arrowRightDisable = (Bitmap)imageList2.Images[3];
			vendor.leftSide = (Bitmap)imageList3.Images[0];
			vendor.centerSide = (Bitmap)imageList3.Images[1];
			vendor.rightSide = (Bitmap)imageList3.Images[2];
			PopulateVendors();
			nameTextBox.Focus();
		}

		/// <summary>
		/// Routes the carousel's new selection through the OrdersConnectionInfo setter, so the
		/// settings in Connection and the control state refresh together.
		/// </summary>
		void SelectedChanged(ConnectionInfo connectionInfo)
		{
			OrdersConnectionInfo = connectionInfo;
		}

		/// <summary>
		/// Gives a blank connection: every login, password, URL and vendor string is empty, SSL is
		/// off, login and password use is on, and single-server mode is on. The name, the show
		/// flags and the settings tables are left as Connection's constructor sets them.
		/// </summary>
		Connection CreateNewConnection()
		{
			Connection connection = new Connection();
			connection.useOneServer = true;
			connection.OrdersLogin = "";
			connection.OrdersPassword = "";
			connection.OrdersServerURL = "";
			connection.OrdersSSL = false;
			connection.OrdersUseLoginPwd = true;
			connection.OrdersVendor = "";
			connection.HistoryLogin = "";
			connection.HistoryPassword = "";
			connection.HistoryServerURL = "";
			connection.HistorySSL = false;
			connection.HistoryUseLoginPwd = true;
			connection.HistoryVendor = "";
			connection.QuotesLogin = "";
			connection.QuotesPassword = "";
			connection.QuotesServerURL = "";
			connection.QuotesSSL = false;
			connection.QuotesUseLoginPwd = true;
			connection.QuotesVendor = "";
			return connection;
		}

		/// <summary>
		/// Loads a stored connection into the form for editing. EditConnection calls it once,
		/// before ShowDialog.
		/// </summary>
		void SetConnection(Connection pConnection)
		{			
			// Selects the carousel entry matching the stored orders vendor; if several match, the
			// last one wins.
			Brokers brokers = ConnectionInfo.GetBrokers(pConnection.OrdersVendor);
			for (int i = 0; i < vendor.Connections.Count; i++)
			{
				if (brokers == vendor.Connections[i].Broker)
				{
					vendor.SelectedConnection = vendor.Connections[i];
					vendor.scrolled = true;
				}
			}
			// Assigned after vendor selection, since that selection may fire SelectedChanged and
			// overwrite the settings of the previous Connection object instead of this one.
			Connection = pConnection;
			Text = "Edit connection";
			nameTextBox.Text = pConnection.Name;
			// Only copied when the vendor's settings expose the field; otherwise the control keeps
			// its disabled default.
			if (ssl.Enabled) ssl.Checked = pConnection.OrdersSSL;
			if (server.Enabled) server.Text = pConnection.OrdersServerURL;
			// Each assignment that changes a checkbox raises its CheckedChanged handler, so the
			// grid may be rebuilt several times before the final PopulateSettingsPanel call.
			ordersCheckBox.Checked = pConnection.ShowOrders;
			quotesCheckBox.Checked = pConnection.ShowQuotes;
			historyCheckBox.Checked = pConnection.ShowHistory;
			useOneServer.Checked = pConnection.useOneServer;
			PopulateSettingsPanel();
		}

		/// <summary>
		/// Fills the carousel in the order VendorServices.VendorsNames returns. An empty list
		/// leaves no vendor selected and connectionInfo null.
		/// </summary>
		public void PopulateVendors()
		{
			string[] vendorNames = VendorServices.VendorsNames;
			ConnectionInfo conInfo;
			foreach (string broker in vendorNames)
			{
				// Vendors for which Create returns null are skipped and never shown.
				conInfo = ConnectionInfo.Create(broker);
				if (conInfo == null) { continue; }
				vendor.AddConnectionInfo(conInfo);
			}
		}		
		
		/// <summary>
		/// This parameterless overload is separate from the empty event handler of the same name.
		/// It turns the selected vendor's settings into control state, then rebuilds the grid. For
		/// example, an orders table with "address" but no "singleMode" enables the server box and
		/// shows Test, while it hides the multi-mode panel and disables Single server, so only the
		/// orders settings reach the grid.
		/// </summary>
		void NameTextBox_TextChanged()
		{
			if (connectionInfo == null) { return; }
			// A service is selectable only if the vendor supplies settings for it, and becoming
			// selectable re-checks it, discarding any earlier choice.
			ordersCheckBox.Enabled = Connection.OrdersSettings != null;
			if (ordersCheckBox.Enabled)
				ordersCheckBox.Checked = true;
			quotesCheckBox.Enabled = Connection.QuotesSettings != null;
			if (quotesCheckBox.Enabled)
				quotesCheckBox.Checked = true;
			historyCheckBox.Enabled = Connection.HistorySettings != null;
			if (historyCheckBox.Enabled)
				historyCheckBox.Checked = true;
			// Only the orders table drives the server, secure and single-server controls. The
			// quotes and history tables affect just their checkboxes and the grid.
			Hashtable hashtable = Connection.OrdersSettings;
			// Clears any earlier test colour, since the address is about to be replaced.
			server.BackColor = Color.Empty;
			// The "address", "useSSL" and "singleMode" keys decide which controls are shown; a
			// missing key disables the related control.
			if (hashtable != null && hashtable.ContainsKey("address"))
			{
				server.Text = hashtable["address"].ToString();
				server.Enabled = true;
				testConnectionButton.Visible = true;
			}
			else
			{
				server.Text = "";
				server.Enabled = false;
				testConnectionButton.Visible = false;
			}
			if (hashtable != null && hashtable.ContainsKey("useSSL"))
			{
				// The stored value must be a boxed bool, or this cast throws.
				ssl.Checked = (bool)hashtable["useSSL"];
				ssl.Enabled = true;
			}
			else
			{
				ssl.Enabled = false;
			}
			if (hashtable != null && hashtable.ContainsKey("singleMode"))
			{
				multiModePanel.Visible = true;
				useOneServer.Enabled = true;
				// This assignment can fire useOneServer_CheckedChanged, rebuilding the panel
				// before the final call below.
				useOneServer.Checked = (bool)hashtable["singleMode"];
			}
			else
			{
				useOneServer.Enabled = false;
				multiModePanel.Visible = false;
			}
			PopulateSettingsPanel();
		}
		
		/// <summary>
		/// Gathers the Values of every selected settings table. For example, with orders and quotes
		/// checked, history unchecked, and Single server enabled but unchecked, orders and quotes
		/// values appear. With Single server checked, or disabled because the vendor has no
		/// "singleMode" key, only the orders values appear.
		/// </summary>
		public void PopulateSettingsPanel()
		{
			ArrayList parameters = new ArrayList();
			Hashtable connSettings = null;
			// Orders settings always appear when orders are on; quotes and history settings are
			// added only when multi-server mode is active, since in single mode they share the
			// orders server.
			if (ordersCheckBox.Enabled && ordersCheckBox.Checked)
			{
				connSettings = Connection.OrdersSettings;
				if (connSettings != null) parameters.AddRange(connSettings.Values);
			}
			if (quotesCheckBox.Enabled && quotesCheckBox.Checked && useOneServer.Enabled && !useOneServer.Checked)
			{
				connSettings = Connection.QuotesSettings;
				if (connSettings != null) parameters.AddRange(connSettings.Values);
			}
			if (historyCheckBox.Enabled && historyCheckBox.Checked && useOneServer.Enabled && !useOneServer.Checked)
			{
				connSettings = Connection.HistorySettings;
				if (connSettings != null) parameters.AddRange(connSettings.Values);
			}
			// Sorted so parameters from several services are grouped together rather than in
			// hashtable order.
			parameters.Sort(new DynPropertyGroupComparer());
			PropertySetupScreen.FillPanelSettings(settingsTable, parameters, null, null, false);
			// Buttons follow the auto-sized settings group; the extra 38 leaves room for the
			// button row and the frame.
			buttonsPanel.Top = advancedSettingsPanel.Bottom;
			Height = buttonsPanel.Bottom + 38;
		}

		/// <summary>
		/// Entry point for creating a connection. The form starts with a blank Connection and no
		/// preset name.
		/// </summary>
		public static void AddNewConnection(out ConnectionInfo info, out Connection connection, ConnectionList connectionList)
		{
			AddNewConnectionScreen addConn = new AddNewConnectionScreen();
			addConn.connectionList = connectionList;
			if (addConn.ShowDialog() == DialogResult.OK)
			{
				info = addConn.OrdersConnectionInfo;
				// When cancelled, both outputs are null so callers can test either.
				connection = addConn.Connection;
			}
			else
			{
				info = null;
				connection = null;
			}
		}

		/// <summary>
		/// Returns true and overwrites both ref arguments only when the dialog ends with OK. On
		/// cancel the ref variables keep their values.
		/// </summary>
		public static bool EditConnection(ref Connection conn, ref ConnectionInfo info,
		                                  ConnectionList connectionList)
		{
			AddNewConnectionScreen addConn = new AddNewConnectionScreen();
			addConn.connectionList = connectionList;
			// Loading must precede ShowDialog so the dialog opens with the stored values.
			addConn.SetConnection(conn);
			if (addConn.ShowDialog() == DialogResult.OK)
			{
				conn = addConn.Connection;
				info = addConn.OrdersConnectionInfo;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The checks run in this order: empty name, then single-instance vendor, then duplicate
		/// name. Each failure shows a message and returns with the dialog still open.
		/// </summary>
		void okButton_Click(object sender, EventArgs e)
		{
			// Only empty text is rejected, so a name made of spaces passes this check.
			if (string.IsNullOrEmpty(nameTextBox.Text))
			{
				MessageBox.Show("Ilegal connections name!");
				nameTextBox.Focus();
				return;
			}
			IEnumerator en = null;
			// Single-instance vendors reject any other existing connection with the same vendor.
			if (connectionInfo.OnlyOneInstance)
			{
				en = connectionList.GetEnumerator();
				while (en.MoveNext())
				{
					Connection connection = (Connection)en.Current;
					// Matches on OrdersVendor against the selected vendor's name, skipping the
					// connection being edited, so re-saving an edited connection with its own
					// vendor passes.
					if (connection.OrdersVendor == connectionInfo.Name && connection != Connection)
					{
						MessageBox.Show("You cann't create second instance of " + connectionInfo.Name + ".");
						return;
					}
				}
			}
			// The name is written before the duplicate check, so a rejected name stays in
			// Connection.Name while the user corrects it.
			Connection.Name = nameTextBox.Text;			
			en = connectionList.GetEnumerator();
			while (en.MoveNext())
			{
				Connection connection = (Connection)en.Current;
				// Reference comparison excludes the connection being edited, so saving under its
				// own name is allowed.
				if (connection.Name == Connection.Name && connection != Connection)
				{
					MessageBox.Show("There is alredy connection with the same name!");
					nameTextBox.Focus();
					return;
				}
			}
			// Disabled fields save as defaults (false and "") so stale values from another vendor
			// are not kept.
			if (ssl.Enabled) Connection.OrdersSSL = ssl.Checked;
			else Connection.OrdersSSL = false;
			if (server.Enabled) Connection.OrdersServerURL = server.Text;
			else Connection.OrdersServerURL = "";
			Connection.OrdersVendor = connectionInfo.Name;
			// Single-server is stored as false only when the vendor offers the choice and the user
			// cleared it. Every other case stores true.
			if (useOneServer.Enabled && !useOneServer.Checked) Connection.useOneServer = false;
			else Connection.useOneServer = true;
			// Saved even for disabled checkboxes, which keep whatever state they last had.
			Connection.ShowOrders = ordersCheckBox.Checked;
			Connection.ShowQuotes = quotesCheckBox.Checked;
			Connection.ShowHistory = historyCheckBox.Checked;
			// Set only after all checks pass; an early return leaves the dialog open.
			DialogResult = DialogResult.OK;
		}

		void NameTextBox_TextChanged(object sender, EventArgs e)
		{
		}

		void server_TextChanged(object sender, EventArgs e)
		{
			// Clears the green or red test result as soon as the address is edited.
			if (server.BackColor != Color.Empty) { server.BackColor = Color.Empty; }
		}
		
		/// <summary>
		/// Runs whenever Checked changes, including assignments made in code by
		/// NameTextBox_TextChanged and SetConnection, not only on user clicks.
		/// </summary>
		void useOneServer_CheckedChanged(object sender, EventArgs e)
		{
			SingleServerMode = useOneServer.Checked;
			PopulateSettingsPanel();
		}
		
		/// <summary>
		/// Shared by all three service checkboxes. Any toggle rebuilds the grid to add or drop that
		/// service's settings.
		/// </summary>
		void historyCheckBoxEnabledChanged(object sender, EventArgs e)
		{
			PopulateSettingsPanel();
		}

		void testConnectionButton_Click(object sender, EventArgs e)
		{
			// Does nothing when the vendor has no "address" setting, which leaves the server box
			// disabled, or when the field is empty.
			if (!server.Enabled || string.IsNullOrEmpty(server.Text))
			{
				return;
			}
			string adress = server.Text;
			// Without a scheme, the Secure checkbox decides between https and http; addresses
			// starting with "localhost:" are passed through unchanged.
			if (!adress.StartsWith("http://") && !adress.StartsWith("https://") && !adress.StartsWith("localhost:"))
			{
				if (ssl.Checked)
				{
					adress = "https://" + server.Text;
				}
				else
				{
					adress = "http://" + server.Text;
				}
			}
			testThread = new Thread(new ParameterizedThreadStart(TestConnectionThread));
			testThread.IsBackground = true;
			testThread.Start(adress);
			// Disabled until OnTestFinish, preventing overlapping tests that share testOk and
			// exceptionMessage.
			testConnectionButton.Enabled = false;
		}
		
		/// <summary>
		/// A test succeeds when GetResponse returns without an exception. HttpWebRequest throws
		/// WebException for HTTP error statuses such as 404, so those count as failures, and
		/// exceptionMessage carries the text.
		/// </summary>
		void TestConnectionThread(object url)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.ToString());
			    // 10000 ms, so an unreachable server fails within about ten seconds.
			    request.Timeout = 10000;
			    
		    	// Uses the application's proxy settings when the proxy is enabled and has a
		    	// non-empty URL. Otherwise it uses the system default proxy.
		    	if(Utils.proxyEnabled && !string.IsNullOrEmpty(Utils.proxyServerURL))
		    	{
			    	request.Proxy = new WebProxy(Utils.proxyServerURL, Utils.proxyPort);
		    		// Credentials are attached only when authorization is on and both user and
		    		// password are non-empty.
		    		if(Utils.authorizationType && !string.IsNullOrEmpty(Utils.proxyUser) && !string.IsNullOrEmpty(Utils.proxyPassword))
		    		{
		    			request.Proxy.Credentials = new NetworkCredential(Utils.proxyUser, Utils.proxyPassword);
		    		}
		    	}
		    	else
		    	{
		    		request.Proxy = WebProxy.GetDefaultProxy();
		    	}
		         
		        WebResponse response = request.GetResponse();
			    // Only reachability is tested. The body is never read, and closing the response
			    // releases the connection.
			    response.Close();
			    exceptionMessage = null;
			    testOk = true;
			}
			catch (Exception exception)
			{
				testOk = false;
				exceptionMessage = exception.Message;
			}
			// Runs on the worker thread; OnTestFinish marshals itself back to the UI thread.
			OnTestFinish();
		}
		
		/// <summary>
		/// Aborts the recorded worker, if any, and forgets it. OnTestFinish and OnClosing call it.
		/// </summary>
		void StopTestThread()
		{
			if (testThread != null)
			{
				testThread.Abort();
				testThread = null;
			}
		}
		
		/// <summary>
		/// The result colour stays until server_TextChanged or the next vendor refresh clears it.
		/// </summary>
		private void OnTestFinish()
		{
			// Re-posts to the UI thread because controls may only be touched from the thread that
			// created them.
			if ( InvokeRequired )
			{
				BeginInvoke(new ThreadStart(OnTestFinish));
				return;
			}
			testConnectionButton.Enabled = true;
			if (testOk)
			{
				server.BackColor=Color.FromArgb(232, 255, 232);
			}
			else
			{
				server.BackColor=Color.FromArgb(255, 192, 192);
				MessageBox.Show("Can't set connection to server!\nError message: " + exceptionMessage);
				server.Focus();
			}
			// By now the worker has already run OnTestFinish, so this mainly drops the reference.
			StopTestThread();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// Stops a pending test so it cannot report back into a closed form.
			StopTestThread();
		}
	}
}
