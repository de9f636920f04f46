/*
 * Edits a list of connection profiles in a modal WinForms dialog and writes them back to the
 * application when OK is pressed. The list box holds Connection objects. Selecting one calls
 * setConnectionOnForm, which copies its fields into three parallel control sets for orders, quotes
 * and history, and then refreshes the settings buttons, whose Tag carries each role's vendor
 * parameter table. Every edit handler calls updateSelectedConnection to copy all controls back
 * into the selected Connection, except while firstCall is false during loading. Proxy settings
 * live only in their controls and are exchanged through GetProxySettings and SetProxySettings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.table.setupscreen;

namespace com.bravoro.zendetro.controls.screen
{
    public class ConnectionsManager : Form
    {
        /// <summary>
        /// Disposes the components container only on an explicit dispose (disposing true), then
        /// lets the base Form release its child controls and handle.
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
        /// Builds and lays out every control and wires each event handler, so the constructor must
        /// call it before touching any control field. Handlers are shared across the three server
        /// groups: all three vendor combos use vendor_SelectedIndexChanged, all three Secure boxes
        /// use ssl_CheckedChanged, all three settings buttons use button5_Click, and the URL, login
        /// and password boxes use TextChanged. Each shared handler tells the groups apart by sender
        /// or simply saves the whole form.
        /// </summary>
        private void  ClassInitializerConnectionsManager()
        {
            connectionsList = new System.Windows.Forms.ListBox();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            vendor = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            urlLabel = new System.Windows.Forms.Label();
            server = new System.Windows.Forms.TextBox();
            loginCheck1 = new System.Windows.Forms.CheckBox();
            login = new System.Windows.Forms.TextBox();
            password = new System.Windows.Forms.TextBox();
            passLabel = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            orderSettingsButton = new System.Windows.Forms.Button();
            ssl = new System.Windows.Forms.CheckBox();
            groupBox2 = new System.Windows.Forms.GroupBox();
            quoteSettingsButton = new System.Windows.Forms.Button();
            ssl2 = new System.Windows.Forms.CheckBox();
            passLabel2 = new System.Windows.Forms.Label();
            password2 = new System.Windows.Forms.TextBox();
            login2 = new System.Windows.Forms.TextBox();
            loginCheck2 = new System.Windows.Forms.CheckBox();
            server2 = new System.Windows.Forms.TextBox();
            urlLabel2 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            vendor2 = new System.Windows.Forms.ComboBox();
            groupBox3 = new System.Windows.Forms.GroupBox();
            historySettingsButton = new System.Windows.Forms.Button();
            ssl3 = new System.Windows.Forms.CheckBox();
            passLabel3 = new System.Windows.Forms.Label();
            password3 = new System.Windows.Forms.TextBox();
            login3 = new System.Windows.Forms.TextBox();
            loginCheck3 = new System.Windows.Forms.CheckBox();
            server3 = new System.Windows.Forms.TextBox();
            urlLabel3 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            vendor3 = new System.Windows.Forms.ComboBox();
            groupBox4 = new System.Windows.Forms.GroupBox();
            connectionName = new System.Windows.Forms.Label();
            useOneServer = new System.Windows.Forms.CheckBox();
            label18 = new System.Windows.Forms.Label();
            button3 = new System.Windows.Forms.Button();
            button4 = new System.Windows.Forms.Button();
            enableProxyCheck = new System.Windows.Forms.CheckBox();
            authCheck = new System.Windows.Forms.CheckBox();
            proxyServer = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            label15 = new System.Windows.Forms.Label();
            authPassword = new System.Windows.Forms.TextBox();
            authLogin = new System.Windows.Forms.TextBox();
            label16 = new System.Windows.Forms.Label();
            label17 = new System.Windows.Forms.Label();
            groupBox5 = new System.Windows.Forms.GroupBox();
            label3 = new System.Windows.Forms.Label();
            proxyPortNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            // Layout is suspended on every container while children are added and positioned, and
            // resumed at the end of this method, so the form lays out once instead of after each
            // property change.
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(proxyPortNumeric)).BeginInit();
            this.SuspendLayout();
            this.connectionsList.FormattingEnabled = true;
            this.connectionsList.Location = new System.Drawing.Point(12, 29);
            this.connectionsList.Name = ("connectionsList");
            this.connectionsList.Size = new System.Drawing.Size(231, 199);
            this.connectionsList.TabIndex = 0;
            // Changing the selection, whether done by the user or by code such as the constructor
            // or removeConnection, loads the chosen connection into the editing controls.
            this.connectionsList.SelectedIndexChanged += new System.EventHandler(this.ConnectionsList_SelectedIndexChanged);
			//
			// button1
			//
            this.button1.Location = new System.Drawing.Point(12, 239);
            this.button1.Name = ("button1");
            this.button1.Size = new System.Drawing.Size(106, 25);
            this.button1.TabIndex = 1;
            this.button1.Text = ("Add");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
			//
			// button2
			//
            this.button2.Location = new System.Drawing.Point(137, 239);
            this.button2.Name = ("button2");
            this.button2.Size = new System.Drawing.Size(106, 25);
            this.button2.TabIndex = 2;
            this.button2.Text = ("Remove");
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
			//
			// vendor
			//
            this.vendor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vendor.FormattingEnabled = true;
            this.vendor.Location = new System.Drawing.Point(76, 19);
            this.vendor.Name = ("vendor");
            this.vendor.Size = new System.Drawing.Size(109, 21);
            this.vendor.TabIndex = 3;
            this.vendor.SelectedIndexChanged += new System.EventHandler(this.vendor_SelectedIndexChanged);
			//
			// label1
			//
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = ("label1");
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = ("Protocol:");
			//
			// urlLabel
			//
            this.urlLabel.AutoSize = true;
            this.urlLabel.Location = new System.Drawing.Point(12, 53);
            this.urlLabel.Name = ("urlLabel");
            this.urlLabel.Size = new System.Drawing.Size(32, 13);
            this.urlLabel.TabIndex = 5;
            this.urlLabel.Text = ("URL:");
			//
			// server
			//
            this.server.Location = new System.Drawing.Point(76, 50);
            this.server.Name = ("server");
            this.server.Size = new System.Drawing.Size(167, 20);
            this.server.TabIndex = 6;
            // Every keystroke in the URL box saves the whole form into the selected connection
            // through the shared TextChanged handler.
            this.server.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// loginCheck1
			//
            this.loginCheck1.AutoSize = true;
            this.loginCheck1.Location = new System.Drawing.Point(15, 84);
            this.loginCheck1.Name = ("loginCheck1");
            this.loginCheck1.Size = new System.Drawing.Size(55, 17);
            this.loginCheck1.TabIndex = 9;
            this.loginCheck1.Text = ("Login:");
            this.loginCheck1.UseVisualStyleBackColor = true;
            this.loginCheck1.CheckedChanged += new System.EventHandler(this.loginCheck1_CheckedChanged);
			//
			// login
			//
            this.login.Enabled = false;
            this.login.Location = new System.Drawing.Point(76, 82);
            this.login.Name = ("login");
            this.login.Size = new System.Drawing.Size(100, 20);
            this.login.TabIndex = 10;
            this.login.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// password
			//
            this.password.Enabled = false;
            this.password.Location = new System.Drawing.Point(241, 81);
            this.password.Name = ("password");
            this.password.PasswordChar = '*';
            this.password.Size = new System.Drawing.Size(100, 20);
            this.password.TabIndex = 11;
            this.password.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// passLabel
			//
            this.passLabel.AutoSize = true;
            this.passLabel.Location = new System.Drawing.Point(184, 85);
            this.passLabel.Name = ("passLabel");
            this.passLabel.Size = new System.Drawing.Size(56, 13);
            this.passLabel.TabIndex = 12;
            this.passLabel.Text = ("Password:");
			//
			// groupBox1
			//
            this.groupBox1.Controls.Add(this.orderSettingsButton);
            this.groupBox1.Controls.Add(this.ssl);
            this.groupBox1.Controls.Add(this.passLabel);
            this.groupBox1.Controls.Add(this.password);
            this.groupBox1.Controls.Add(this.login);
            this.groupBox1.Controls.Add(this.loginCheck1);
            this.groupBox1.Controls.Add(this.server);
            this.groupBox1.Controls.Add(this.urlLabel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.vendor);
            this.groupBox1.Location = new System.Drawing.Point(10, 60);
            this.groupBox1.Name = ("groupBox1");
            this.groupBox1.Size = new System.Drawing.Size(355, 120);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ("Order server");
            // The order group stays hidden until a connection is selected, loaded or added;
            // setConnectionOnForm and the Add handler make it visible.
            this.groupBox1.Visible = false;
			//
			// orderSettingsButton
			//
            this.orderSettingsButton.AutoSize = true;
            this.orderSettingsButton.Location = new System.Drawing.Point(195, 17);
            this.orderSettingsButton.Name = ("orderSettingsButton");
            this.orderSettingsButton.Size = new System.Drawing.Size(64, 23);
            this.orderSettingsButton.TabIndex = 14;
            this.orderSettingsButton.Text = ("Settings...");
            this.orderSettingsButton.UseVisualStyleBackColor = true;
            // All three settings buttons share one click handler, which works on whichever button
            // raised the event, so the parameter table each one edits must be kept in that
            // button's Tag.
            this.orderSettingsButton.Click += new System.EventHandler(this.button5_Click);
			//
			// ssl
			//
            this.ssl.AutoSize = true;
            this.ssl.Location = new System.Drawing.Point(281, 52);
            this.ssl.Name = ("ssl");
            this.ssl.Size = new System.Drawing.Size(60, 17);
            this.ssl.TabIndex = 13;
            this.ssl.Text = ("Secure");
            this.ssl.UseVisualStyleBackColor = true;
            // Toggling Secure only triggers a save; enabling of this box is decided by the
            // "useSSL" key in vendor_SelectedIndexChanged.
            this.ssl.CheckedChanged += new System.EventHandler(this.ssl_CheckedChanged);
			//
			// groupBox2
			//
            this.groupBox2.Controls.Add(this.quoteSettingsButton);
            this.groupBox2.Controls.Add(this.ssl2);
            this.groupBox2.Controls.Add(this.passLabel2);
            this.groupBox2.Controls.Add(this.password2);
            this.groupBox2.Controls.Add(this.login2);
            this.groupBox2.Controls.Add(this.loginCheck2);
            this.groupBox2.Controls.Add(this.server2);
            this.groupBox2.Controls.Add(this.urlLabel2);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.vendor2);
            this.groupBox2.Location = new System.Drawing.Point(10, 187);
            this.groupBox2.Name = ("groupBox2");
            this.groupBox2.Size = new System.Drawing.Size(355, 120);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = ("Quote server");
            // Hidden by default; useOneServer_CheckedChanged shows the quote and history groups
            // only when single-server mode is turned off.
            this.groupBox2.Visible = false;
			//
			// quoteSettingsButton
			//
            this.quoteSettingsButton.AutoSize = true;
            this.quoteSettingsButton.Location = new System.Drawing.Point(195, 17);
            this.quoteSettingsButton.Name = ("quoteSettingsButton");
            this.quoteSettingsButton.Size = new System.Drawing.Size(64, 23);
            this.quoteSettingsButton.TabIndex = 15;
            this.quoteSettingsButton.Text = ("Settings...");
            this.quoteSettingsButton.UseVisualStyleBackColor = true;
            this.quoteSettingsButton.Click += new System.EventHandler(this.button5_Click);
			//
			// ssl2
			//
            this.ssl2.AutoSize = true;
            this.ssl2.Location = new System.Drawing.Point(281, 52);
            this.ssl2.Name = ("ssl2");
            this.ssl2.Size = new System.Drawing.Size(60, 17);
            this.ssl2.TabIndex = 14;
            this.ssl2.Text = ("Secure");
            this.ssl2.UseVisualStyleBackColor = true;
            // The quote group's Secure box uses the same save-only handler as the order group's.
            this.ssl2.CheckedChanged += new System.EventHandler(this.ssl_CheckedChanged);
			//
			// passLabel2
			//
            this.passLabel2.AutoSize = true;
            this.passLabel2.Location = new System.Drawing.Point(184, 85);
            this.passLabel2.Name = ("passLabel2");
            this.passLabel2.Size = new System.Drawing.Size(56, 13);
            this.passLabel2.TabIndex = 12;
            this.passLabel2.Text = ("Password:");
			//
			// password2
			//
            this.password2.Enabled = false;
            this.password2.Location = new System.Drawing.Point(241, 82);
            this.password2.Name = ("password2");
            this.password2.PasswordChar = '*';
            this.password2.Size = new System.Drawing.Size(100, 20);
            this.password2.TabIndex = 11;
            this.password2.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// login2
			//
            this.login2.Enabled = false;
            this.login2.Location = new System.Drawing.Point(76, 82);
            this.login2.Name = ("login2");
            this.login2.Size = new System.Drawing.Size(100, 20);
            this.login2.TabIndex = 10;
            this.login2.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// loginCheck2
			//
            this.loginCheck2.AutoSize = true;
            this.loginCheck2.Location = new System.Drawing.Point(15, 84);
            this.loginCheck2.Name = ("loginCheck2");
            this.loginCheck2.Size = new System.Drawing.Size(55, 17);
            this.loginCheck2.TabIndex = 9;
            this.loginCheck2.Text = ("Login:");
            this.loginCheck2.UseVisualStyleBackColor = true;
            this.loginCheck2.CheckedChanged += new System.EventHandler(this.loginCheck2_CheckedChanged);
			//
			// server2
			//
            this.server2.Location = new System.Drawing.Point(76, 50);
            this.server2.Name = ("server2");
            this.server2.Size = new System.Drawing.Size(159, 20);
            this.server2.TabIndex = 6;
            this.server2.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// urlLabel2
			//
            this.urlLabel2.AutoSize = true;
            this.urlLabel2.Location = new System.Drawing.Point(12, 53);
            this.urlLabel2.Name = ("urlLabel2");
            this.urlLabel2.Size = new System.Drawing.Size(32, 13);
            this.urlLabel2.TabIndex = 5;
            this.urlLabel2.Text = ("URL:");
			//
			// label8
			//
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 22);
            this.label8.Name = ("label8");
            this.label8.Size = new System.Drawing.Size(44, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = ("Protocol:");
			//
			// vendor2
			//
            this.vendor2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vendor2.FormattingEnabled = true;
            this.vendor2.Location = new System.Drawing.Point(76, 19);
            this.vendor2.Name = ("vendor2");
            this.vendor2.Size = new System.Drawing.Size(109, 21);
            this.vendor2.TabIndex = 3;
            // The quote vendor combo shares the order combo's handler, which picks the quote
            // parameter table and quote controls because the sender is vendor2.
            this.vendor2.SelectedIndexChanged += new System.EventHandler(this.vendor_SelectedIndexChanged);
			//
			// groupBox3
			//
            this.groupBox3.Controls.Add(this.historySettingsButton);
            this.groupBox3.Controls.Add(this.ssl3);
            this.groupBox3.Controls.Add(this.passLabel3);
            this.groupBox3.Controls.Add(this.password3);
            this.groupBox3.Controls.Add(this.login3);
            this.groupBox3.Controls.Add(this.loginCheck3);
            this.groupBox3.Controls.Add(this.server3);
            this.groupBox3.Controls.Add(this.urlLabel3);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.vendor3);
            this.groupBox3.Location = new System.Drawing.Point(10, 316);
            this.groupBox3.Name = ("groupBox3");
            this.groupBox3.Size = new System.Drawing.Size(355, 120);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = ("History server");
            // Starts hidden like the quote group; the two are shown and hidden together by the
            // single-server checkbox.
            this.groupBox3.Visible = false;
			//
			// historySettingsButton
			//
            this.historySettingsButton.AutoSize = true;
            this.historySettingsButton.Location = new System.Drawing.Point(195, 17);
            this.historySettingsButton.Name = ("historySettingsButton");
            this.historySettingsButton.Size = new System.Drawing.Size(64, 23);
            this.historySettingsButton.TabIndex = 16;
            this.historySettingsButton.Text = ("Settings...");
            this.historySettingsButton.UseVisualStyleBackColor = true;
            // The history settings button also goes through button5_Click, so its table must also
            // be kept in its own Tag.
            this.historySettingsButton.Click += new System.EventHandler(this.button5_Click);
			//
			// ssl3
			//
            this.ssl3.AutoSize = true;
            this.ssl3.Location = new System.Drawing.Point(281, 52);
            this.ssl3.Name = ("ssl3");
            this.ssl3.Size = new System.Drawing.Size(60, 17);
            this.ssl3.TabIndex = 15;
            this.ssl3.Text = ("Secure");
            this.ssl3.UseVisualStyleBackColor = true;
            this.ssl3.CheckedChanged += new System.EventHandler(this.ssl_CheckedChanged);
			//
			// passLabel3
			//
            this.passLabel3.AutoSize = true;
            this.passLabel3.Location = new System.Drawing.Point(184, 85);
            this.passLabel3.Name = ("passLabel3");
            this.passLabel3.Size = new System.Drawing.Size(56, 13);
            this.passLabel3.TabIndex = 12;
            this.passLabel3.Text = ("Password:");
			//
			// password3
			//
            this.password3.Enabled = false;
            this.password3.Location = new System.Drawing.Point(241, 82);
            this.password3.Name = ("password3");
            this.password3.PasswordChar = '*';
            this.password3.Size = new System.Drawing.Size(100, 20);
            this.password3.TabIndex = 11;
            this.password3.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// login3
			//
            this.login3.Enabled = false;
            this.login3.Location = new System.Drawing.Point(76, 82);
            this.login3.Name = ("login3");
            this.login3.Size = new System.Drawing.Size(100, 20);
            this.login3.TabIndex = 10;
            this.login3.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// loginCheck3
			//
            this.loginCheck3.AutoSize = true;
            this.loginCheck3.Location = new System.Drawing.Point(15, 84);
            this.loginCheck3.Name = ("loginCheck3");
            this.loginCheck3.Size = new System.Drawing.Size(55, 17);
            this.loginCheck3.TabIndex = 9;
            this.loginCheck3.Text = ("Login:");
            this.loginCheck3.UseVisualStyleBackColor = true;
            this.loginCheck3.CheckedChanged += new System.EventHandler(this.loginCheck3_CheckedChanged);
			//
			// server3
			//
            this.server3.Location = new System.Drawing.Point(76, 50);
            this.server3.Name = ("server3");
            this.server3.Size = new System.Drawing.Size(159, 20);
            this.server3.TabIndex = 6;
            this.server3.TextChanged += new System.EventHandler(this.TextChanged);
			//
			// urlLabel3
			//
            this.urlLabel3.AutoSize = true;
            this.urlLabel3.Location = new System.Drawing.Point(12, 53);
            this.urlLabel3.Name = ("urlLabel3");
            this.urlLabel3.Size = new System.Drawing.Size(32, 13);
            this.urlLabel3.TabIndex = 5;
            this.urlLabel3.Text = ("URL:");
			//
			// label12
			//
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(12, 22);
            this.label12.Name = ("label12");
            this.label12.Size = new System.Drawing.Size(44, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = ("Protocol:");
			//
			// vendor3
			//
            this.vendor3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vendor3.FormattingEnabled = true;
            this.vendor3.Location = new System.Drawing.Point(76, 19);
            this.vendor3.Name = ("vendor3");
            this.vendor3.Size = new System.Drawing.Size(109, 21);
            this.vendor3.TabIndex = 3;
            // The history vendor combo reuses the shared handler, which matches the sender against
            // vendor3.
            this.vendor3.SelectedIndexChanged += new System.EventHandler(this.vendor_SelectedIndexChanged);
			//
			// groupBox4
			//
            this.groupBox4.Controls.Add(this.connectionName);
            this.groupBox4.Controls.Add(this.useOneServer);
            this.groupBox4.Controls.Add(this.label18);
            // The three server groups are nested in this outer group at heights 60, 187 and 316
            // with height 120 each, so they stack without overlap inside its height of 485.
            this.groupBox4.Controls.Add(this.groupBox3);
            this.groupBox4.Controls.Add(this.groupBox2);
            this.groupBox4.Controls.Add(this.groupBox1);
            this.groupBox4.Location = new System.Drawing.Point(259, 12);
            this.groupBox4.Name = ("groupBox4");
            this.groupBox4.Size = new System.Drawing.Size(378, 485);
            this.groupBox4.TabIndex = 15;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = ("Connection settings");
			//
			// connectionName
			//
            this.connectionName.AutoSize = true;
            this.connectionName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(204));
            this.connectionName.Location = new System.Drawing.Point(85, 26);
            this.connectionName.Name = ("connectionName");
            // The name label starts with zero width and no text; setConnectionOnForm fills it with
            // the selected connection's name and AutoSize then widens it.
            this.connectionName.Size = new System.Drawing.Size(0, 13);
            this.connectionName.TabIndex = 19;
			//
			// useOneServer
			//
            this.useOneServer.AutoSize = true;
            // Checked is set before the CheckedChanged handler is attached, so
            // useOneServer_CheckedChanged does not run during initialization and the group
            // captions keep their initial values until the box is first toggled.
            this.useOneServer.Checked = true;
            this.useOneServer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useOneServer.Location = new System.Drawing.Point(230, 25);
            this.useOneServer.Name = ("useOneServer");
            this.useOneServer.Size = new System.Drawing.Size(87, 17);
            this.useOneServer.TabIndex = 18;
            this.useOneServer.Text = ("Single server");
            this.useOneServer.UseVisualStyleBackColor = true;
            this.useOneServer.Visible = false;
            // Hidden until a connection is shown; setConnectionOnForm and the Add handler reveal
            // it together with the Name label.
            this.useOneServer.CheckedChanged += new System.EventHandler(this.useOneServer_CheckedChanged);
			//
			// label18
			//
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(204));
            this.label18.Location = new System.Drawing.Point(42, 26);
            this.label18.Name = ("label18");
            this.label18.Size = new System.Drawing.Size(43, 13);
            this.label18.TabIndex = 16;
            this.label18.Text = ("Name:");
            this.label18.Visible = false;
			//
			// button3
			//
            this.button3.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button3.Location = new System.Drawing.Point(385, 514);
            this.button3.Name = ("button3");
            this.button3.Size = new System.Drawing.Size(118, 27);
            this.button3.TabIndex = 16;
            this.button3.Text = ("OK");
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
			//
			// button4
			//
            this.button4.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button4.Location = new System.Drawing.Point(516, 514);
            this.button4.Name = ("button4");
            this.button4.Size = new System.Drawing.Size(118, 27);
            this.button4.TabIndex = 17;
            this.button4.Text = ("Cancel");
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
			//
			// enableProxyCheck
			//
            this.enableProxyCheck.AutoSize = true;
            this.enableProxyCheck.Location = new System.Drawing.Point(19, 27);
            this.enableProxyCheck.Name = ("enableProxyCheck");
            this.enableProxyCheck.Size = new System.Drawing.Size(87, 17);
            this.enableProxyCheck.TabIndex = 18;
            this.enableProxyCheck.Text = ("Enable proxy");
            this.enableProxyCheck.UseVisualStyleBackColor = true;
            // Enabling the proxy switches on the server box, the port control and the
            // Authentication box, but not the login and password boxes, which follow authCheck
            // alone.
            this.enableProxyCheck.CheckedChanged += new System.EventHandler(this.enableProxyCheck_CheckedChanged);
			//
			// authCheck
			//
            this.authCheck.AutoSize = true;
            // Disabled at start and enabled only while Enable proxy is checked.
            this.authCheck.Enabled = false;
            this.authCheck.Location = new System.Drawing.Point(19, 105);
            this.authCheck.Name = ("authCheck");
            this.authCheck.Size = new System.Drawing.Size(94, 17);
            this.authCheck.TabIndex = 19;
            this.authCheck.Text = ("Authentication");
            this.authCheck.UseVisualStyleBackColor = true;
            this.authCheck.CheckedChanged += new System.EventHandler(this.authCheck_CheckedChanged);
			//
			// proxyServer
			//
            this.proxyServer.Enabled = false;
            this.proxyServer.Location = new System.Drawing.Point(76, 50);
            this.proxyServer.Name = ("proxyServer");
            this.proxyServer.Size = new System.Drawing.Size(139, 20);
            this.proxyServer.TabIndex = 21;
			//
			// label14
			//
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(17, 53);
            this.label14.Name = ("label14");
            this.label14.Size = new System.Drawing.Size(32, 13);
            this.label14.TabIndex = 20;
            this.label14.Text = ("URL:");
			//
			// label15
			//
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(17, 174);
            this.label15.Name = ("label15");
            this.label15.Size = new System.Drawing.Size(56, 13);
            this.label15.TabIndex = 18;
            this.label15.Text = ("Password:");
			//
			// authPassword
			//
            this.authPassword.Enabled = false;
            this.authPassword.Location = new System.Drawing.Point(76, 167);
            this.authPassword.Name = ("authPassword");
            this.authPassword.PasswordChar = '*';
            this.authPassword.Size = new System.Drawing.Size(139, 20);
            this.authPassword.TabIndex = 17;
			//
			// authLogin
			//
            this.authLogin.Enabled = false;
            this.authLogin.Location = new System.Drawing.Point(76, 128);
            this.authLogin.Name = ("authLogin");
            this.authLogin.Size = new System.Drawing.Size(139, 20);
            this.authLogin.TabIndex = 16;
			//
			// label16
			//
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(17, 135);
            this.label16.Name = ("label16");
            this.label16.Size = new System.Drawing.Size(36, 13);
            this.label16.TabIndex = 24;
            this.label16.Text = ("Login:");
			//
			// label17
			//
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(11, 11);
            this.label17.Name = ("label17");
            this.label17.Size = new System.Drawing.Size(69, 13);
            this.label17.TabIndex = 25;
            this.label17.Text = ("Connections:");
			//
			// groupBox5
			//
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.proxyPortNumeric);
            this.groupBox5.Controls.Add(this.label16);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.authPassword);
            this.groupBox5.Controls.Add(this.authLogin);
            this.groupBox5.Controls.Add(this.proxyServer);
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.authCheck);
            this.groupBox5.Controls.Add(this.enableProxyCheck);
            this.groupBox5.Location = new System.Drawing.Point(12, 294);
            this.groupBox5.Name = ("groupBox5");
            this.groupBox5.Size = new System.Drawing.Size(231, 203);
            this.groupBox5.TabIndex = 26;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = ("Proxy settings");
			//
			// label3
			//
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 78);
            this.label3.Name = ("label3");
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = ("Port:");
			//
			// proxyPortNumeric
			//
            this.proxyPortNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.proxyPortNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.proxyPortNumeric.Enabled = false;
            this.proxyPortNumeric.Location = new System.Drawing.Point(76, 76);
            // The decimal(int[]) constructor takes low, middle and high 32-bit words plus a flags
            // word, so this is 65535 with scale zero, the largest TCP port; the (int) cast in
            // GetProxySettings therefore always fits.
            this.proxyPortNumeric.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.proxyPortNumeric.Name = ("proxyPortNumeric");
            this.proxyPortNumeric.Size = new System.Drawing.Size(71, 20);
            this.proxyPortNumeric.TabIndex = 25;
			//
			// ConnectionsManager
			//
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(646, 556);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.connectionsList);
            // A fixed single border stops the user from resizing, which fits the absolute
            // positions used for every control.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = ("ConnectionsManager");
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ("Connections Manager");
            // Layout is resumed for the inner groups before the form itself, and PerformLayout
            // then applies the deferred layout once.
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.proxyPortNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Внутренние переменные

        /// <summary>
        /// This container is released by Dispose if it is set.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Items are the Connection objects being edited; OK copies them in list order into the
        /// application's connection list.
        /// </summary>
        private ListBox connectionsList;
        private Button button1;
        private Button button2;
        private ComboBox vendor;
        private Label label1;
        private Label urlLabel;
        private TextBox server;
        private GroupBox groupBox1;
        private CheckBox ssl;
        private TextBox password;
        private TextBox login;
        private CheckBox loginCheck1;
        private Label passLabel;
        private GroupBox groupBox2;
        private CheckBox ssl2;
        private Label passLabel2;
        private TextBox password2;
        private TextBox login2;
        private CheckBox loginCheck2;
        private TextBox server2;
        private Label urlLabel2;
        private Label label8;
        private ComboBox vendor2;
        private GroupBox groupBox3;
        private CheckBox ssl3;
        private Label passLabel3;
        private TextBox password3;
        private TextBox login3;
        private CheckBox loginCheck3;
        private TextBox server3;
        private Label urlLabel3;
        private Label label12;
        private ComboBox vendor3;
        private GroupBox groupBox4;
        private Button button3;
        private Button button4;
        private CheckBox enableProxyCheck;
        private CheckBox authCheck;
        private TextBox proxyServer;
        private Label label14;
        private Label label15;
        private TextBox authPassword;
        private TextBox authLogin;
        private Label label16;
        private Label label17;
        private GroupBox groupBox5;
        private Label label3;
        private CheckBox useOneServer;
        private Label label18;
        private Label connectionName;
        private PFNumeric proxyPortNumeric;
        /// <summary>
        /// Each settings button's Tag holds the parameter table for its role. It is filled from the
        /// connection, from VendorServices, or by the property screen, and updateSelectedConnection
        /// copies it into the connection's settings.
        /// </summary>
        private Button orderSettingsButton;
        private Button quoteSettingsButton;
        private Button historySettingsButton;

        #endregion Внутренние переменные

        /// <summary>
        /// When true, updateSelectedConnection may write the controls into the selected connection.
        /// setConnectionOnForm lowers it while it fills controls so the change events it causes do
        /// not save half-loaded values.
        /// </summary>
        private bool firstCall = true;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConnectionsManager(BaseApplication app)
        {
            // Must run first, because every statement below reads or writes controls that this
            // call creates.
            ClassInitializerConnectionsManager();

            Icon = com.bravoro.zendetro.util.Resources.getIcon("resources.main.icons.connect.ico");
            // The port is a plain number, so no group separator is shown in it.
            proxyPortNumeric.ThousandsSeparator = false;

            // Each vendor name is added to a combo only when VendorServices returns a non-null
            // table for that role. For example, a vendor with order and quote tables but a null
            // history table appears in the first two combos only.
            string[] vendorsNamesList = VendorServices.VendorsNames;
            Hashtable orderParams;

            foreach (string vendorName in vendorsNamesList)
            {
                orderParams = VendorServices.GetOrderLoginParameters(vendorName);
                if (orderParams != null)
                {
                    vendor.Items.Add(vendorName);
                }
            }

            Hashtable quoteParams;
            foreach (string vendorName in vendorsNamesList)
            {
                quoteParams = VendorServices.GetQuoteLoginParameters(vendorName);
                if (quoteParams != null)
                {
                    vendor2.Items.Add(vendorName);
                }
            }

            Hashtable historyParams;

            foreach (string vendorName in vendorsNamesList)
            {
                historyParams = VendorServices.GetHistoryLoginParameters(vendorName);
                if (historyParams != null)
                {
                    vendor3.Items.Add(vendorName);
                }
            }


            // Fills the list from the application's connections and preselects the one equal to
            // the first active connection. Setting SelectedItem raises
            // ConnectionsList_SelectedIndexChanged, so that connection is loaded into the controls
            // here already.
            connectionsList.Items.Clear();
            foreach (Connection conn in app.ConnectionList)
            {
                Connection c = conn.Copy;
                // The active list is read on every pass; with no active connection (Count 0)
                // nothing is preselected and the server groups stay hidden.
                List<Connection> list = app.ConnectionList.ActiveConnection;
                connectionsList.Items.Add(c);
                if (list.Count > 0 && conn == (list[0]))
                {
                    connectionsList.SelectedItem = c;
                }
            }
            // Calls the parameterless overload, not the Add button handler, to fill any settings
            // button whose Tag is still null with the selected vendor's default table.
            button1_Click();
        }

        /// <summary>
        /// Refreshes each settings button from VendorServices for the currently selected vendor.
        /// When a table is returned and the button has no Tag yet, it becomes the button's Tag, so
        /// a Tag loaded from the connection is kept. Otherwise the button's visibility and Tag stay
        /// as they were.
        /// </summary>
        private void button1_Click()
        {
            // orders
            Hashtable table = VendorServices.GetOrderLoginParameters((string) vendor.SelectedItem);
            if (table != null && orderSettingsButton.Tag == null)
            {
                orderSettingsButton.Visible = hasParameters(table);
                orderSettingsButton.Tag = table;
            }

            // quotes
            table = VendorServices.GetQuoteLoginParameters((string) vendor2.SelectedItem);
            if (table != null && quoteSettingsButton.Tag == null)
            {
                quoteSettingsButton.Visible = hasParameters(table);
                quoteSettingsButton.Tag = table;
            }

            // history
            table = VendorServices.GetHistoryLoginParameters((string) vendor3.SelectedItem);
            if (table != null && historySettingsButton.Tag == null)
            {
                historySettingsButton.Visible = hasParameters(table);
                historySettingsButton.Tag = table;
            }

        }

        /// <summary>
        /// Packs the proxy controls into a table under fixed keys. SetProxySettings reads the same
        /// keys, so both methods must change together. The port decimal is cast to int, which drops
        /// nothing because the control's maximum is 65535.
        /// </summary>
        public Hashtable GetProxySettings()
        {
            Hashtable table = new Hashtable();
            table["proxyEnabled"] = enableProxyCheck.Checked;
            table["proxyUser"] = authLogin.Text;
            table["proxyPassword"] = authPassword.Text;
            table["proxyAddress"] = proxyServer.Text;
            table["proxyPort"] = (int) proxyPortNumeric.Value;
            table["auMode"] = authCheck.Checked;
            return table;
        }

        /// <summary>
        /// Restores the proxy controls from a table shaped like GetProxySettings' result. The port
        /// and both flags are unboxed directly, so a missing "proxyPort", "auMode" or
        /// "proxyEnabled" key throws. Proxy is checked last, so its handler then enables or
        /// disables the server, port and Authentication boxes; if the value is unchanged no event
        /// fires and their enabled state stays as it was.
        /// </summary>
        public void SetProxySettings(Hashtable paramTable)
        {
            authLogin.Text = (string) paramTable["proxyUser"];
            authPassword.Text = (string) paramTable["proxyPassword"];
            proxyServer.Text = (string) paramTable["proxyAddress"];
            proxyPortNumeric.Value = (int) paramTable["proxyPort"];
            authCheck.Checked = (bool) paramTable["auMode"];
            enableProxyCheck.Checked = (bool) paramTable["proxyEnabled"];
        }

        private Connection findConnectionByName(string name)
        {
            foreach (Connection c in connectionsList.Items)
            {
                if (c.Name == name)
                    return c;
            }
            return null;
        }

        private void button2_Click(
            object sender,
            EventArgs e)
        {
            // Delegates to removeConnection, which acts on the current selection and does nothing
            // when nothing is selected.
            removeConnection();
        }

        private void button1_Click(
            object sender,
            EventArgs e)
        {
            // Asks for a name in a topmost modal dialog; any result other than OK leaves the list
            // untouched.
            NewConnNameScr screen = new NewConnNameScr();
            screen.TopMost = true;
            if (screen.ShowDialog() == DialogResult.OK)
            {
                // The name is trimmed before checking, so "  Demo " is stored as "Demo" and
                // all-blank input is rejected as empty.
                string str = screen.ConnectionName.Trim();
                if (str == "")
                {
                    string template = com.bravoro.zendetro.util.Resources.getResource("Error!");
                    string text = com.bravoro.zendetro.util.Resources.getResource("Name can not be empty!");
                    MessageBox.Show(text, template, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // The comparison is exact and case-sensitive, so "demo" is accepted next to an
                // existing "Demo".
                if (checkConnectionNameExists(str))
                {
                    string template = com.bravoro.zendetro.util.Resources.getResource("Error!");
                    string text = com.bravoro.zendetro.util.Resources.getResource("Connection with this name already exists!");
                    MessageBox.Show(text, template, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // The new connection starts with empty strings, single-server mode and no settings
                // tables; selecting it raises the selection handler, which loads these defaults
                // into the form and refreshes the settings buttons.
                Connection c = createConnection(str);
                connectionsList.Items.Add(c);
                connectionsList.SelectedItem = c;

                groupBox1.Visible = true;
                useOneServer.Visible = true;
                label18.Visible = true;
            }

        }

        /// <summary>
        /// Toggles between one shared server and separate order, quote and history servers by
        /// retitling the first group and showing or hiding the other two. It saves the form first
        /// and then, when the quote or history combo has no selection, picks the order vendor if
        /// that combo lists it, otherwise its first entry. Those selections fire
        /// vendor_SelectedIndexChanged, which fills in the defaults for that group.
        /// </summary>
        private void useOneServer_CheckedChanged(
            object sender,
            EventArgs e)
        {
            if (useOneServer.Checked)
            {
                groupBox1.Text = ("Server");
                groupBox2.Visible = false;
                groupBox3.Visible = false;
            }
            else
            {
                groupBox1.Text = ("Order server");
                groupBox2.Visible = true;
                groupBox3.Visible = true;
            }
            // Saved before any combo defaults are chosen, so the connection stores the new
            // useOneServer value at once.
            updateSelectedConnection();

            object vendorValue = vendor.SelectedItem;
            if (vendor2.SelectedItem == null)
            {
                if ((vendorValue != null) && vendor2.Items.Contains(vendorValue))
                {
                    // Example: with the order vendor set to a name that also appears in vendor2,
                    // the quote group starts on that same vendor.
                    vendor2.SelectedItem = vendorValue;
                }
                else if (vendor2.Items.Count > 0)
                {
                    vendor2.SelectedItem = vendor2.Items[0];
                }
            }
            if (vendor3.SelectedItem == null)
            {
                if ((vendorValue != null) && vendor3.Items.Contains(vendorValue))
                {
                    vendor3.SelectedItem = vendorValue;
                    // The return only ends the method early after the history combo is set from
                    // the order vendor; the first-entry fallback below applies only when the order
                    // vendor is absent from vendor3.
                    return;
                }
                if (vendor3.Items.Count > 0)
                {
                    vendor3.SelectedItem = vendor3.Items[0];
                }
            }
        }

        private void enableProxyCheck_CheckedChanged(
            object sender,
            EventArgs e)
        {
            // Only the server, port and Authentication box follow this flag; the login and
            // password boxes keep whatever state authCheck gave them.
            if (enableProxyCheck.Checked)
            {
                proxyServer.Enabled = true;
                proxyPortNumeric.Enabled = true;
                authCheck.Enabled = true;
            }
            else
            {
                proxyServer.Enabled = false;
                proxyPortNumeric.Enabled = false;
                authCheck.Enabled = false;
            }
        }

        private void authCheck_CheckedChanged(
            object sender,
            EventArgs e)
        {
            // These two boxes follow authCheck alone, whatever the state of Enable proxy.
            if (authCheck.Checked)
            {
                authLogin.Enabled = true;
                authPassword.Enabled = true;
            }
            else
            {
                authLogin.Enabled = false;
                authPassword.Enabled = false;
            }
        }

        /// <summary>
        /// Scans every list item by name, so adding a name is linear in the list size; it is used
        /// by the Add handler to block duplicate names.
        /// </summary>
        private bool checkConnectionNameExists(string name)
        {
            foreach (Connection conn in connectionsList.Items)
            {
                if (conn.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies every per-connection control into the selected connection. It returns without
        /// doing anything when nothing is selected or while setConnectionOnForm is filling the
        /// controls. Almost every edit handler calls it, so the selected connection always mirrors
        /// the form. An empty combo selection stores null as that vendor.
        /// </summary>
        private void updateSelectedConnection()
        {
            Connection conn = (Connection) connectionsList.SelectedItem;
            if (!firstCall || conn == null)
            {
                return;
            }
            // Re-enables the outer settings group on each save.
            groupBox4.Enabled = true;
            conn.useOneServer = useOneServer.Checked;

            conn.OrdersVendor = (string) vendor.SelectedItem;
            conn.QuotesVendor = (string) vendor2.SelectedItem;
            conn.HistoryVendor = (string) vendor3.SelectedItem;

            conn.OrdersServerURL = server.Text;
            conn.QuotesServerURL = server2.Text;
            conn.HistoryServerURL = server3.Text;

            conn.OrdersLogin = login.Text;
            conn.QuotesLogin = login2.Text;
            conn.HistoryLogin = login3.Text;

            conn.OrdersUseLoginPwd = loginCheck1.Checked;
            conn.QuotesUseLoginPwd = loginCheck2.Checked;
            conn.HistoryUseLoginPwd = loginCheck3.Checked;

            conn.OrdersPassword = password.Text;
            conn.QuotesPassword = password2.Text;
            conn.HistoryPassword = password3.Text;

            conn.OrdersSSL = ssl.Checked;
            conn.QuotesSSL = ssl2.Checked;
            conn.HistorySSL = ssl3.Checked;

            // The Tags are stored as they are, so a button with no table gives the connection a
            // null settings table for that role.
            conn.OrdersSettings = (Hashtable) orderSettingsButton.Tag;
            conn.QuotesSettings = (Hashtable) quoteSettingsButton.Tag;
            conn.HistorySettings = (Hashtable) historySettingsButton.Tag;
        }

        /// <summary>
        /// Fills the controls from a connection with saving switched off, then switches saving back
        /// on. The order matters: vendors are set before URLs and before the button Tags, because
        /// each vendor change runs vendor_SelectedIndexChanged, which may overwrite the URL box
        /// with the vendor's "address" and the Tag with its default table. Setting the stored
        /// values afterwards keeps them.
        /// </summary>
        public void setConnectionOnForm(Connection conn)
        {
            // Without this, setting vendor.SelectedItem would fire a save that copies the previous
            // connection's URL, still in server.Text, into the connection being loaded.
            firstCall = false;
            if (conn != null)
            {
                connectionName.Text = conn.Name;
                // Set first so its handler can show or hide the quote and history groups and fill
                // empty vendor combos before the saved vendors are applied.
                useOneServer.Checked = conn.useOneServer;
                vendor.SelectedItem = conn.OrdersVendor;
                vendor2.SelectedItem = conn.QuotesVendor;
                vendor3.SelectedItem = conn.HistoryVendor;
                server.Text = conn.OrdersServerURL;
                server2.Text = conn.QuotesServerURL;
                server3.Text = conn.HistoryServerURL;
                login.Text = conn.OrdersLogin;
                login2.Text = conn.QuotesLogin;
                login3.Text = conn.HistoryLogin;
                // The login checkboxes are set after the vendors, so their handlers recompute the
                // login and password enabling against the vendor just loaded.
                loginCheck1.Checked = conn.OrdersUseLoginPwd;
                loginCheck2.Checked = conn.QuotesUseLoginPwd;
                loginCheck3.Checked = conn.HistoryUseLoginPwd;
                password.Text = conn.OrdersPassword;
                password2.Text = conn.QuotesPassword;
                password3.Text = conn.HistoryPassword;
                ssl.Checked = conn.OrdersSSL;
                ssl2.Checked = conn.QuotesSSL;
                ssl3.Checked = conn.HistorySSL;
                orderSettingsButton.Tag = conn.OrdersSettings;
                // The && short-circuits, so a null settings table hides the button without calling
                // hasParameters; a table with no DynProperty values also hides it.
                orderSettingsButton.Visible = (conn.OrdersSettings != null) && hasParameters(conn.OrdersSettings);
                quoteSettingsButton.Tag = conn.QuotesSettings;
                quoteSettingsButton.Visible = (conn.QuotesSettings != null) && hasParameters(conn.QuotesSettings);
                historySettingsButton.Tag = conn.HistorySettings;
                historySettingsButton.Visible = (conn.HistorySettings != null) && hasParameters(conn.HistorySettings);
                groupBox1.Enabled = true;
            }
            else
            {
                // With no connection the order group is shown but disabled, and the quote and
                // history groups are hidden regardless of the single-server checkbox.
                groupBox1.Enabled = false;
                groupBox2.Visible = false;
                groupBox3.Visible = false;
            }
            groupBox1.Visible = true;
            useOneServer.Visible = true;
            label18.Visible = true;
            // Saving is re-enabled only after every control holds the loaded values.
            firstCall = true;
        }

        public void removeConnection()
        {
            // Only the selected connection is removed. The first remaining item is then selected,
            // which loads it into the form through the selection handler; when the list becomes
            // empty the selection is cleared.
            Connection conn = (Connection) connectionsList.SelectedItem;
            if (conn != null)
            {
                connectionsList.Items.Remove(conn);
                if (connectionsList.Items.Count > 0)
                {
                    connectionsList.SelectedIndex = 0;
                    return;
                }
                connectionsList.SelectedItem = null;
            }
        }

        /// <summary>
        /// Builds a connection whose three roles all start with empty vendor, URL, login and
        /// password, Secure off and login off. SavePassword is set to true and single-server mode
        /// is on.
        /// </summary>
        private Connection createConnection(string name)
        {
            Connection connection = new Connection();
            connection.Name = name;
            connection.SavePassword = true;
            connection.useOneServer = true;

            connection.OrdersLogin = "";
            connection.OrdersPassword = "";
            connection.OrdersServerURL = "";
            connection.OrdersSSL = false;
            connection.OrdersUseLoginPwd = false;
            connection.OrdersVendor = "";


            connection.HistoryLogin = "";
            connection.HistoryPassword = "";
            connection.HistoryServerURL = "";
            connection.HistorySSL = false;
            connection.HistoryUseLoginPwd = false;
            connection.HistoryVendor = "";


            connection.QuotesLogin = "";
            connection.QuotesPassword = "";
            connection.QuotesServerURL = "";
            connection.QuotesSSL = false;
            connection.QuotesUseLoginPwd = false;
            connection.QuotesVendor = "";

            return connection;
        }

        private void ConnectionsList_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            // Loads the newly selected connection, which may be null, and then fills any settings
            // button left without a Tag from the vendor defaults, so saved settings take
            // precedence and defaults only fill gaps.
            Connection conn = (Connection) connectionsList.SelectedItem;
            setConnectionOnForm(conn);
            button1_Click();
        }

        /// <summary>
        /// Saves the form into the selected connection, replaces the application's connection list
        /// with the list box items in their displayed order, then adds the selection to the active
        /// connections. The list box keeps its default single selection, so at most one connection
        /// is added here. It writes through BaseApplication.App rather than the app passed to the
        /// constructor.
        /// </summary>
        private void button3_Click(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
            BaseApplication.App.ConnectionList.Clear();
            foreach (Connection c in connectionsList.Items)
            {
                BaseApplication.App.ConnectionList.Add(c);
            }

            if (connectionsList.SelectedItems != null)
            {
                foreach (Connection c in connectionsList.SelectedItems)
                {
                    BaseApplication.App.ConnectionList.ActiveConnection.Add(c);
                }
            }
        }

        /// <summary>
        /// Shared by the three vendor combos. It saves the form, then picks the parameter table and
        /// control set for the sender's role and enables each field by the keys present in that
        /// table. An unknown sender leaves combo null and changes nothing further.
        /// </summary>
        private void vendor_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();

            ComboBox combo = (ComboBox) sender;
            Hashtable table = null;
            Button button = null;
            Label label = null;
            TextBox serverText = null;
            CheckBox check1 = null;
            TextBox loginText = null;
            Label label2 = null;
            TextBox passwordText = null;
            CheckBox ssl = null;

            if (combo == this.vendor)
            {
                table = VendorServices.GetOrderLoginParameters((string) combo.SelectedItem);
                button = orderSettingsButton;
                label = urlLabel;
                serverText = server;
                check1 = loginCheck1;
                loginText = login;
                label2 = passLabel;
                passwordText = password;
                ssl = this.ssl;
            }
            else if (combo == this.vendor2)
            {
                table = VendorServices.GetQuoteLoginParameters((string) combo.SelectedItem);
                button = quoteSettingsButton;
                label = urlLabel2;
                serverText = server2;
                check1 = loginCheck2;
                loginText = login2;
                label2 = passLabel2;
                passwordText = password2;
                ssl = this.ssl2;
            }
            else if (combo == this.vendor3)
            {
                table = VendorServices.GetHistoryLoginParameters((string) combo.SelectedItem);
                button = historySettingsButton;
                label = urlLabel3;
                serverText = server3;
                check1 = loginCheck3;
                loginText = login3;
                label2 = passLabel3;
                passwordText = password3;
                ssl = this.ssl3;
            }
            else
            {
                combo = null;
            }

            if (combo != null)
            {
                if (table != null)
                {
                    // Example: a table with "address" and "user" but no "password" or "useSSL",
                    // with the login box ticked, fills and enables the URL, enables the login
                    // checkbox and login box, and disables the password box, its label and Secure.
                    // Assigning the URL text fires TextChanged, which saves it into the
                    // connection.
                    if (table.ContainsKey("address"))
                    {
                        serverText.Text = (string) table["address"];
                        serverText.Enabled = table.ContainsKey("address");
                    }
                    else
                    {
                        // A vendor without an "address" key gets an empty, disabled URL box, and
                        // the label follows the box's state.
                        serverText.Text = "";
                        serverText.Enabled = false;
                    }
                    label.Enabled = serverText.Enabled;
                    check1.Enabled = table.ContainsKey("user");
                    // The login box needs both a "user" key and a ticked checkbox; the password
                    // box also needs a "password" key.
                    loginText.Enabled = (check1.Enabled && check1.Checked);
                    passwordText.Enabled = check1.Enabled && check1.Checked && table.ContainsKey("password");
                    label2.Enabled = passwordText.Enabled;
                    ssl.Enabled = table.ContainsKey("useSSL");
                    // The table is kept in the Tag even when the button is hidden, so the
                    // connection still receives it on the next save.
                    button.Visible = hasParameters(table);
                    button.Tag = table;
                }
                else
                {
                    // When VendorServices has no table for this vendor, every field in the group
                    // is disabled and the Tag is cleared, so the next save stores null settings
                    // for this role.
                    button.Visible = false;
                    label.Enabled = false;
                    serverText.Enabled = false;
                    check1.Enabled = false;
                    loginText.Enabled = false;
                    label2.Enabled = false;
                    passwordText.Enabled = false;
                    ssl.Enabled = false;
                    button.Tag = null;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any value in the table is a DynProperty, since only those values
        /// are edited on the property screen. A table holding only plain values such as an address
        /// string returns false, and the caller hides the settings button. An empty table also
        /// returns false.
        /// </summary>
        private bool hasParameters(Hashtable paramMap)
        {
            foreach (object value in paramMap.Values)
            {
                if (value is DynProperty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by all nine URL, login and password boxes; each keystroke saves the whole form.
        /// </summary>
        private void TextChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
        }

        private void ssl_CheckedChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
        }

        /// <summary>
        /// Saves, then re-derives the order login fields from the current vendor's table: the login
        /// box needs a "user" key and the password box a "password" key, each only while the
        /// checkbox is ticked. A null table disables both. Only this order handler also sets
        /// SavePassword to true on the selected connection.
        /// </summary>
        private void loginCheck1_CheckedChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
            Hashtable table = VendorServices.GetOrderLoginParameters((string) vendor.SelectedItem);
            login.Enabled = (loginCheck1.Checked && (table != null) && table.ContainsKey("user"));
            password.Enabled = (loginCheck1.Checked && (table != null) && table.ContainsKey("password"));
            passLabel.Enabled = password.Enabled;
            Connection conn = (Connection) connectionsList.SelectedItem;
            if (conn != null)
            {
                conn.SavePassword = true;
            }
        }

        /// <summary>
        /// Same rule as the order handler applied to the quote group's controls and quote table,
        /// without touching SavePassword.
        /// </summary>
        private void loginCheck2_CheckedChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
            Hashtable table = VendorServices.GetQuoteLoginParameters((string) vendor2.SelectedItem);
            login2.Enabled = (loginCheck2.Checked && (table != null) && table.ContainsKey("user"));
            password2.Enabled = (loginCheck2.Checked && (table != null) && table.ContainsKey("password"));
            passLabel2.Enabled = password2.Enabled;
        }

        /// <summary>
        /// Same rule again for the history group, using the history parameter table.
        /// </summary>
        private void loginCheck3_CheckedChanged(
            object sender,
            EventArgs e)
        {
            updateSelectedConnection();
            Hashtable table = VendorServices.GetHistoryLoginParameters((string) vendor3.SelectedItem);
            login3.Enabled = (loginCheck3.Checked && (table != null) && table.ContainsKey("user"));
            password3.Enabled = (loginCheck3.Checked && (table != null) && table.ContainsKey("password"));
            passLabel3.Enabled = password3.Enabled;
        }

        private void button4_Click(
            object sender,
            EventArgs e)
        {
            // Closes without saving; because the button also carries DialogResult.Cancel, a modal
            // caller sees Cancel.
            Close();
        }

        /// <summary>
        /// Opens the property screen on the clicked button's table. A non-null result becomes the
        /// button's Tag and is saved into the selected connection right away. A null Tag, a Tag
        /// that is not a Hashtable, or a null result from the screen leaves everything unchanged.
        /// </summary>
        private void button5_Click(
            object sender,
            EventArgs e)
        {
            Button b = (Button) sender;
            if (b.Tag != null)
            {
                Hashtable map = b.Tag as Hashtable;
                if (map != null)
                {
                    map = PropertySetupScreen.ShowPropScreen(map, null, "Vendor settings", false);
                    if (map != null)
                    {
                        b.Tag = map;
                        updateSelectedConnection();
                    }
                }
            }
        }
    }
}
