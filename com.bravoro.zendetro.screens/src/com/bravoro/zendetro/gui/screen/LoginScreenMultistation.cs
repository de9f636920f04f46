/*
 * Shows a login dialog that lists every connection of the shared connection list as a stacked
 * panel, where the user can check, edit, add, reorder or remove connections and start or cancel
 * connecting. Populate builds one ConnectionPanelBase per connection through
 * CreateConnectionPanel, and after each later change Fill_fConnectList writes the panels' order
 * and checked state back into FConnectList. Connecting runs on worker threads kept in connThreads.
 * Connection-list events (before and after connecting, disconnect, message traffic) are marshalled
 * onto the UI thread to update the matching panel. Once every connection started by a
 * multi-connection login has reported and any connection is connected, refreshState closes the
 * dialog with OK; OneConnectionMode and _otherMode change what the Login button does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.Windows.Forms;

using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro.gui.screen
{
    /// <summary>
    /// Multistation Login Screen Form
    /// </summary>
    public class LoginScreenMultistation : LoginScreenBase
    {
        #region +============== Multistation Login Screen form instances
        #region .------------- Fields ----------------
        /// <summary>
        /// When set, the dialog works on connections that are already running. Login applies the
        /// checked set (connect the checked ones, disconnect the rest), message traffic makes the
        /// matching panel transfer data, and refreshState never closes the dialog.
        /// </summary>
        private bool _otherMode;
        /// <summary>
        /// Stays false until Populate has created every panel. While it is false, Fill_fConnectList
        /// and panelActiveChanged do nothing, so building panels one by one does not clear
        /// FConnectList while Populate is still iterating its FList.
        /// </summary>
        private bool _fillFConnectList;
        /// <summary>
        /// When true, at most one panel may be checked, the Login button toggles connect, cancel or
        /// disconnect for that panel, and ConnectSingle first disconnects every other connection.
        /// </summary>
        public bool OneConnectionMode;
        private bool _allowEditing = true;
        /// <summary>
        /// Connections started by the last multi-connection login that have not yet reported a
        /// result. refreshState closes the dialog only once this list is empty.
        /// </summary>
        private List<Connection> connectionsArray = new List<Connection>();
        /// <summary>
        /// Maps each connection to the worker thread that ConnectSingle started for it. The UI
        /// thread and cancel workers both read and remove entries, so every access locks on the
        /// dictionary itself.
        /// </summary>
        private Dictionary<Connection, Thread> connThreads = new Dictionary<Connection, Thread>();

        /// <summary>
        /// Lets WaitMode re-post itself onto the UI thread through BeginInvoke.
        /// </summary>
        private delegate void WaitModeCallback(bool state);

        /// Require field
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox logoImage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button LoginButton;
        private System.Windows.Forms.Panel activeConnectionsPanel;
        private System.Windows.Forms.Panel newConnectionPanel;
        private System.Windows.Forms.LinkLabel proxySettingsLinkLabel;
        private GroupBox groupBox2;
        private PictureBox newConnectionImage;
        private LinkLabel newConnectionLink;
        private System.Windows.Forms.Timer refreshStateTimer;
        private LinkLabel registrationLink;
        private PictureBox pictureErrorMode;
        private PictureBox pictureCaution;
        private PictureBox pictureBackgroundActive;
        private PictureBox pictureClose;
        private PictureBox pictureSettings;
        private PictureBox pictureDisconnectedMode;
        private PictureBox pictureConnectedMode;
        private PictureBox pictureConnectedModeActive;
        private PictureBox pictureCloseActive;
        private PictureBox pictureSettingsActive;
        private PictureBox pictureBackGround;
        private ToolTip ToolTip;

        /// <summary>
        /// Write-only switch: true disables Login because there is nothing to connect, and false
        /// enables it.
        /// </summary>
        public bool EmptyActiveConnectionsPanel
        {
            set
            {
                if (value)
                {
                    LoginButton.Enabled = false;
                }
                else
                {
                    LoginButton.Enabled = true;
                }
            }
        }
        #endregion
        #endregion

        #region +============== Designer
        /// <summary>
        /// The picture boxes inside activeConnectionsPanel stay hidden and only hold images:
        /// CreateConnectionPanel copies their Image properties into each new panel.
        /// newConnectionPanel is a thin top-docked spacer that is kept below the stacked panels.
        /// LoginButton starts disabled until a panel exists, and the timer's 200 ms interval sets
        /// how often refreshStateTimer_Tick runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginScreenMultistation));
            this.logoImage = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.activeConnectionsPanel = new System.Windows.Forms.Panel();
            this.pictureErrorMode = new System.Windows.Forms.PictureBox();
            this.pictureCaution = new System.Windows.Forms.PictureBox();
            this.pictureBackgroundActive = new System.Windows.Forms.PictureBox();
            this.pictureClose = new System.Windows.Forms.PictureBox();
            this.pictureSettings = new System.Windows.Forms.PictureBox();
            this.pictureDisconnectedMode = new System.Windows.Forms.PictureBox();
            this.pictureConnectedMode = new System.Windows.Forms.PictureBox();
            this.pictureConnectedModeActive = new System.Windows.Forms.PictureBox();
            this.pictureCloseActive = new System.Windows.Forms.PictureBox();
            this.pictureSettingsActive = new System.Windows.Forms.PictureBox();
            this.pictureBackGround = new System.Windows.Forms.PictureBox();
            this.newConnectionPanel = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.newConnectionImage = new System.Windows.Forms.PictureBox();
            this.newConnectionLink = new System.Windows.Forms.LinkLabel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.LoginButton = new System.Windows.Forms.Button();
            this.proxySettingsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.registrationLink = new System.Windows.Forms.LinkLabel();
            this.refreshStateTimer = new System.Windows.Forms.Timer(this.components);
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.activeConnectionsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureErrorMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCaution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackgroundActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDisconnectedMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnectedMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnectedModeActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloseActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSettingsActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackGround)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newConnectionImage)).BeginInit();
            this.SuspendLayout();
            // 
            // logoImage
            // 
            this.logoImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logoImage.Location = new System.Drawing.Point(-1, -1);
            this.logoImage.Name = "logoImage";
            this.logoImage.Size = new System.Drawing.Size(504, 37);
            this.logoImage.TabIndex = 0;
            this.logoImage.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.activeConnectionsPanel);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Location = new System.Drawing.Point(-9, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(528, 364);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // activeConnectionsPanel
            // 
            this.activeConnectionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.activeConnectionsPanel.AutoScroll = true;
            this.activeConnectionsPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.activeConnectionsPanel.Controls.Add(this.pictureErrorMode);
            this.activeConnectionsPanel.Controls.Add(this.pictureCaution);
            this.activeConnectionsPanel.Controls.Add(this.pictureBackgroundActive);
            this.activeConnectionsPanel.Controls.Add(this.pictureClose);
            this.activeConnectionsPanel.Controls.Add(this.pictureSettings);
            this.activeConnectionsPanel.Controls.Add(this.pictureDisconnectedMode);
            this.activeConnectionsPanel.Controls.Add(this.pictureConnectedMode);
            this.activeConnectionsPanel.Controls.Add(this.pictureConnectedModeActive);
            this.activeConnectionsPanel.Controls.Add(this.pictureCloseActive);
            this.activeConnectionsPanel.Controls.Add(this.pictureSettingsActive);
            this.activeConnectionsPanel.Controls.Add(this.pictureBackGround);
            this.activeConnectionsPanel.Controls.Add(this.newConnectionPanel);
            this.activeConnectionsPanel.Location = new System.Drawing.Point(8, 7);
            this.activeConnectionsPanel.Name = "activeConnectionsPanel";
            this.activeConnectionsPanel.Padding = new System.Windows.Forms.Padding(6, 5, 0, 0);
            this.activeConnectionsPanel.Size = new System.Drawing.Size(504, 332);
            this.activeConnectionsPanel.TabIndex = 4;
            // 
            // pictureErrorMode
            // 
            this.pictureErrorMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureErrorMode.Image = ((System.Drawing.Image)(resources.GetObject("pictureErrorMode.Image")));
            this.pictureErrorMode.Location = new System.Drawing.Point(82, 174);
            this.pictureErrorMode.Name = "pictureErrorMode";
            this.pictureErrorMode.Size = new System.Drawing.Size(17, 17);
            this.pictureErrorMode.TabIndex = 37;
            this.pictureErrorMode.TabStop = false;
            this.pictureErrorMode.Visible = false;
            // 
            // pictureCaution
            // 
            this.pictureCaution.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureCaution.Image = ((System.Drawing.Image)(resources.GetObject("pictureCaution.Image")));
            this.pictureCaution.Location = new System.Drawing.Point(59, 174);
            this.pictureCaution.Name = "pictureCaution";
            this.pictureCaution.Size = new System.Drawing.Size(17, 17);
            this.pictureCaution.TabIndex = 36;
            this.pictureCaution.TabStop = false;
            this.pictureCaution.Visible = false;
            // 
            // pictureBackgroundActive
            // 
            this.pictureBackgroundActive.Image = ((System.Drawing.Image)(resources.GetObject("pictureBackgroundActive.Image")));
            this.pictureBackgroundActive.Location = new System.Drawing.Point(17, 81);
            this.pictureBackgroundActive.Name = "pictureBackgroundActive";
            this.pictureBackgroundActive.Size = new System.Drawing.Size(306, 64);
            this.pictureBackgroundActive.TabIndex = 35;
            this.pictureBackgroundActive.TabStop = false;
            this.pictureBackgroundActive.Visible = false;
            // 
            // pictureClose
            // 
            this.pictureClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureClose.Image = ((System.Drawing.Image)(resources.GetObject("pictureClose.Image")));
            this.pictureClose.Location = new System.Drawing.Point(36, 174);
            this.pictureClose.Name = "pictureClose";
            this.pictureClose.Size = new System.Drawing.Size(17, 17);
            this.pictureClose.TabIndex = 34;
            this.pictureClose.TabStop = false;
            this.pictureClose.Visible = false;
            // 
            // pictureSettings
            // 
            this.pictureSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureSettings.Image = ((System.Drawing.Image)(resources.GetObject("pictureSettings.Image")));
            this.pictureSettings.Location = new System.Drawing.Point(17, 174);
            this.pictureSettings.Name = "pictureSettings";
            this.pictureSettings.Size = new System.Drawing.Size(17, 17);
            this.pictureSettings.TabIndex = 33;
            this.pictureSettings.TabStop = false;
            this.pictureSettings.Visible = false;
            // 
            // pictureDisconnectedMode
            // 
            this.pictureDisconnectedMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureDisconnectedMode.Image = ((System.Drawing.Image)(resources.GetObject("pictureDisconnectedMode.Image")));
            this.pictureDisconnectedMode.Location = new System.Drawing.Point(59, 151);
            this.pictureDisconnectedMode.Name = "pictureDisconnectedMode";
            this.pictureDisconnectedMode.Size = new System.Drawing.Size(17, 17);
            this.pictureDisconnectedMode.TabIndex = 32;
            this.pictureDisconnectedMode.TabStop = false;
            this.pictureDisconnectedMode.Visible = false;
            // 
            // pictureConnectedMode
            // 
            this.pictureConnectedMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureConnectedMode.Image = ((System.Drawing.Image)(resources.GetObject("pictureConnectedMode.Image")));
            this.pictureConnectedMode.Location = new System.Drawing.Point(82, 151);
            this.pictureConnectedMode.Name = "pictureConnectedMode";
            this.pictureConnectedMode.Size = new System.Drawing.Size(17, 17);
            this.pictureConnectedMode.TabIndex = 31;
            this.pictureConnectedMode.TabStop = false;
            this.pictureConnectedMode.Visible = false;
            // 
            // pictureConnectedModeActive
            // 
            this.pictureConnectedModeActive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureConnectedModeActive.Image = ((System.Drawing.Image)(resources.GetObject("pictureConnectedModeActive.Image")));
            this.pictureConnectedModeActive.Location = new System.Drawing.Point(106, 151);
            this.pictureConnectedModeActive.Name = "pictureConnectedModeActive";
            this.pictureConnectedModeActive.Size = new System.Drawing.Size(17, 17);
            this.pictureConnectedModeActive.TabIndex = 30;
            this.pictureConnectedModeActive.TabStop = false;
            this.pictureConnectedModeActive.Visible = false;
            // 
            // pictureCloseActive
            // 
            this.pictureCloseActive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureCloseActive.Image = ((System.Drawing.Image)(resources.GetObject("pictureCloseActive.Image")));
            this.pictureCloseActive.Location = new System.Drawing.Point(36, 151);
            this.pictureCloseActive.Name = "pictureCloseActive";
            this.pictureCloseActive.Size = new System.Drawing.Size(17, 17);
            this.pictureCloseActive.TabIndex = 29;
            this.pictureCloseActive.TabStop = false;
            this.pictureCloseActive.Visible = false;
            // 
            // pictureSettingsActive
            // 
            this.pictureSettingsActive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureSettingsActive.Image = ((System.Drawing.Image)(resources.GetObject("pictureSettingsActive.Image")));
            this.pictureSettingsActive.Location = new System.Drawing.Point(17, 151);
            this.pictureSettingsActive.Name = "pictureSettingsActive";
            this.pictureSettingsActive.Size = new System.Drawing.Size(17, 17);
            this.pictureSettingsActive.TabIndex = 28;
            this.pictureSettingsActive.TabStop = false;
            this.pictureSettingsActive.Visible = false;
            // 
            // pictureBackGround
            // 
            this.pictureBackGround.Image = ((System.Drawing.Image)(resources.GetObject("pictureBackGround.Image")));
            this.pictureBackGround.Location = new System.Drawing.Point(17, 25);
            this.pictureBackGround.Name = "pictureBackGround";
            this.pictureBackGround.Size = new System.Drawing.Size(306, 50);
            this.pictureBackGround.TabIndex = 27;
            this.pictureBackGround.TabStop = false;
            this.pictureBackGround.Visible = false;
            // 
            // newConnectionPanel
            // 
            this.newConnectionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.newConnectionPanel.Location = new System.Drawing.Point(6, 5);
            this.newConnectionPanel.Name = "newConnectionPanel";
            this.newConnectionPanel.Size = new System.Drawing.Size(498, 7);
            this.newConnectionPanel.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.groupBox2.Controls.Add(this.newConnectionImage);
            this.groupBox2.Controls.Add(this.newConnectionLink);
            this.groupBox2.Location = new System.Drawing.Point(0, 332);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(539, 32);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            // 
            // newConnectionImage
            // 
            this.newConnectionImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.newConnectionImage.Image = ((System.Drawing.Image)(resources.GetObject("newConnectionImage.Image")));
            this.newConnectionImage.Location = new System.Drawing.Point(393, 8);
            this.newConnectionImage.Name = "newConnectionImage";
            this.newConnectionImage.Size = new System.Drawing.Size(16, 18);
            this.newConnectionImage.TabIndex = 79;
            this.newConnectionImage.TabStop = false;
            this.ToolTip.SetToolTip(this.newConnectionImage, "Create new connection");
            this.newConnectionImage.Click += new System.EventHandler(this.newConnectionImage_Click);
            // 
            // newConnectionLink
            // 
            this.newConnectionLink.AutoSize = true;
            this.newConnectionLink.Location = new System.Drawing.Point(413, 10);
            this.newConnectionLink.Name = "newConnectionLink";
            this.newConnectionLink.Size = new System.Drawing.Size(86, 13);
            this.newConnectionLink.TabIndex = 78;
            this.newConnectionLink.TabStop = true;
            this.newConnectionLink.Text = "New Connection";
            this.ToolTip.SetToolTip(this.newConnectionLink, "Create new connection");
            this.newConnectionLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.newConnectionLink_LinkClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cancelButton.Location = new System.Drawing.Point(391, 405);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(99, 26);
            this.cancelButton.TabIndex = 73;
            this.cancelButton.Text = "Close";
            this.ToolTip.SetToolTip(this.cancelButton, "Close window");
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // LoginButton
            // 
            this.LoginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LoginButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.LoginButton.Enabled = false;
            this.LoginButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.LoginButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LoginButton.Location = new System.Drawing.Point(286, 405);
            this.LoginButton.Name = "LoginButton";
            this.LoginButton.Size = new System.Drawing.Size(99, 26);
            this.LoginButton.TabIndex = 72;
            this.LoginButton.Text = "Login";
            this.ToolTip.SetToolTip(this.LoginButton, "Start connect to selected connection");
            this.LoginButton.UseVisualStyleBackColor = false;
            this.LoginButton.Click += new System.EventHandler(this.LoginButton_Click);
            // 
            // proxySettingsLinkLabel
            // 
            this.proxySettingsLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.proxySettingsLinkLabel.AutoSize = true;
            this.proxySettingsLinkLabel.LinkColor = System.Drawing.Color.DimGray;
            this.proxySettingsLinkLabel.Location = new System.Drawing.Point(13, 412);
            this.proxySettingsLinkLabel.Name = "proxySettingsLinkLabel";
            this.proxySettingsLinkLabel.Size = new System.Drawing.Size(74, 13);
            this.proxySettingsLinkLabel.TabIndex = 75;
            this.proxySettingsLinkLabel.TabStop = true;
            this.proxySettingsLinkLabel.Text = "Proxy Settings";
            this.ToolTip.SetToolTip(this.proxySettingsLinkLabel, "Click to set proxy settings");
            this.proxySettingsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.proxySettingsLinkLabel_Click);
            // 
            // registrationLink
            // 
            this.registrationLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.registrationLink.AutoSize = true;
            this.registrationLink.LinkColor = System.Drawing.Color.DimGray;
            this.registrationLink.Location = new System.Drawing.Point(114, 412);
            this.registrationLink.Name = "registrationLink";
            this.registrationLink.Size = new System.Drawing.Size(63, 13);
            this.registrationLink.TabIndex = 76;
            this.registrationLink.TabStop = true;
            this.registrationLink.Text = "Registration";
            this.ToolTip.SetToolTip(this.registrationLink, "Click to register new Demo Account");
            this.registrationLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.registrationLink_LinkClicked);
            // 
            // refreshStateTimer
            // 
            this.refreshStateTimer.Interval = 200;
            // 
            // LoginScreenMultistation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(502, 444);
            this.Controls.Add(this.registrationLink);
            this.Controls.Add(this.proxySettingsLinkLabel);
            this.Controls.Add(this.logoImage);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LoginButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(508, 992);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(508, 230);
            this.Name = "LoginScreenMultistation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LoginScreenMultistation_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.activeConnectionsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureErrorMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCaution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackgroundActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDisconnectedMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnectedMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnectedModeActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCloseActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSettingsActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackGround)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newConnectionImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Each Connection carries its own logins and passwords, so these base-class hooks ignore
        /// assigned values and return fixed results: false here, and an empty string for Login and
        /// Password.
        /// </summary>
        protected override bool SaveUser
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        protected override string Login
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        protected override string Password
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting this pushes the flag to every connection panel and shows or hides the
        /// add-connection image and link.
        /// </summary>
        public bool AllowEditing
        {
            get
            {
                return _allowEditing;
            }
            set
            {
                _allowEditing = value;
                newConnectionImage.Visible = newConnectionLink.Visible = _allowEditing;

                for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
                {
                    ConnectionPanelBase panel = activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                    if (panel != null)
                    {
                        panel.AllowEditing = _allowEditing;
                    }
                }

                // Turning editing off collapses groupBox2 and gives its space to the connection
                // list. FormResize then takes the same 23 pixels off the form height.
                if (!_allowEditing)
                {
                    this.groupBox2.Height = 0;
                    this.activeConnectionsPanel.Height += 23;
                    this.FormResize();
                }

            }
        }

        /// <summary>
        /// Gets and sets form state
        /// </summary>
        public bool OtherMode
        {
            // UpdateButtonText shows "Apply" in this mode, so the button text is refreshed on
            // every assignment.
            set
            {
                this._otherMode = value;
                this.UpdateButtonText();
            }
            get
            {
                return this._otherMode;
            }
        }

        #endregion

        #region +============== Constructors
        /// <summary>
        /// Stores this form in the calling thread's named data slot, where code on the same thread
        /// can fetch it as the GUI invoker.
        /// </summary>
        public LoginScreenMultistation()
            : base()
        {
            InitializeComponent();
            // Remember GUI invoker window
            LocalDataStoreSlot slot = Thread.GetNamedDataSlot("GUI_INVOKER");
            Thread.SetData(slot, this);
        }

        public LoginScreenMultistation(ConnectionList connList, MultiDataCache dataCache)
            : this(connList, dataCache, false)
        {
        }

        /// <summary>
        /// Populate runs last, after OneConnectionMode and the builder settings are final, because
        /// panel creation and the one-checked rule both read them.
        /// </summary>
        public LoginScreenMultistation(ConnectionList connList, MultiDataCache dataCache, bool builderMode)
            : base(connList, dataCache, builderMode)
        {
            InitializeComponent();
			// A login screen opened from the main window leaves it the invoker: Mono destroys a closed dialog's handle.
			if (BaseApplication.App.MainGUIInvoker == null)
				BaseApplication.App.MultiDataCache.GUIInvoker = this;


            // Turns off the font-based scaling set in InitializeComponent, so the form keeps the
            // designer's pixel sizes, which FormResize's fixed offsets assume.
            this.AutoScaleMode = AutoScaleMode.None;
            // In builder mode the Close button is relabelled, and CloseButton_Click then
            // disconnects everything and closes with Ignore.
            if (builderMode)
            {
                BuilderMode();
            }
            this.logoImage.Image = (Image)com.bravoro.zendetro.util.Resources.getBmp("resources.whitelabel.loginlogo.bmp");
            this.Icon = com.bravoro.zendetro.util.Resources.getIcon("resources.Icon.ico");

            // Each tick lets every panel refresh itself through Tick; OnClosed stops the timer and
            // detaches this handler.
            this.refreshStateTimer.Tick += new EventHandler(refreshStateTimer_Tick);
            this.refreshStateTimer.Enabled = true;

            this.Text = com.bravoro.zendetro.util.Resources.getResource("log_in");

            // if Multi Connection turned off
            this.OneConnectionMode = !BaseApplication.App.MultiDataCache.isAllowed(
                "FUNCTION_MULTI_CONNECTION", null);

            // Ignore multi office setting if we are in builder mode
            if (builderMode)
            {
                // Builder mode forces single-connection behaviour whatever the multi-connection
                // permission says.
                this.OneConnectionMode = true;
            }

            // Hide registration link for registration type "0"
            if (com.bravoro.zendetro.util.Const.getRegistrationType() == "0")
            {
                registrationLink.Visible = false;
            }

            // Attach events handlers
			connList.OnBeforeConnecting += new ConnectionResultDelegate(connectionBefore);
			// OnClosed removes these subscriptions. The events may be raised from connecting
			// threads, so each handler re-posts itself onto the UI thread with BeginInvoke before
			// touching controls.
			connList.OnAfterConnecting += new ConnectionResultDelegate(refreshState);
			connList.OnDisconnect += new EventHandler(connectionBefore);
			connList.OnMsgSendReceived += new MessageConnectionSndRcvDelegate(connListOnMsgSendReceived);

            #region --- Set localized strings
            // The localized resource strings replace the designer's default texts and tooltips.
            this.proxySettingsLinkLabel.Text =
                com.bravoro.zendetro.util.Resources.getResource("Proxy Settings");
            this.registrationLink.Text =
                com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.registration");
            this.cancelButton.Text =
                com.bravoro.zendetro.util.Resources.getResource("close");
            this.newConnectionLink.Text =
                com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.newConnection");
            //
            this.ToolTip.SetToolTip(proxySettingsLinkLabel,  com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.clickToSetProxy"));
            this.ToolTip.SetToolTip(registrationLink, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.clickToRegister"));
            this.ToolTip.SetToolTip(newConnectionLink, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.createNewConnection"));
            this.ToolTip.SetToolTip(newConnectionImage, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.createNewConnection"));
            this.ToolTip.SetToolTip(cancelButton, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.closeLoginScreen"));
            #endregion


            this.Populate();
        }

        /// <summary>
        /// Refresh states for all connection panel each tick
        /// </summary>
        private void refreshStateTimer_Tick(object sender, EventArgs e)
        {
            // activeConnectionsPanel also holds the hidden image boxes and the spacer; the type
            // test skips them so only connection panels tick.
            for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
            {
                ConnectionPanelBase panel = activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    panel.Tick();
                }
            }
        }

        /// <summary>
        /// ReWrite builder mode
        /// FMultistationLoginScreen disposing method redefine behavior.
        /// </summary>
        public override void BuilderMode()
        {
            // Multiscreen is global login screen, so this action redefine basic processing.
            this.builderMode = true;
            // The null check guards against the button not existing yet; this method only sets
            // state and renames the button.
            if (this.cancelButton != null)
            {
                this.cancelButton.Text = "Work Offline";
            }
        }

        /// <summary>
        /// Update multistation login screen.
        /// </summary>
		private void connListOnMsgSendReceived(Connection conn, MessageType type)
		{
            // Traffic outside other mode is ignored. Otherwise only the first panel whose
            // connection is this one and whose state is "connected.ok" transfers data; a
            // connection that is still connecting is skipped.
            if (!_otherMode)
            {
                return;
            }
            {
                // A call from a non-UI thread is re-posted asynchronously with the same arguments
                // and returns at once; the re-posted call then passes this check and does the
                // work.
                if (activeConnectionsPanel.InvokeRequired)
                {
                    activeConnectionsPanel.BeginInvoke(
                        new MessageConnectionSndRcvDelegate(connListOnMsgSendReceived),
                        new Object[] { conn, type }
                        );
                    return;
                }

                for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
                {
                    ConnectionPanelBase panel =
                        activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                    if (panel != null)
                    {
                        if (panel.Connection == conn
                            && panel.Connection.Connected == "connected.ok")
                        {
                            panel.TransferData();
                            break;
                        }
                    }
                }
            }
		}
		/// <summary>
		/// Set panal back to the state when connection hasn't been started
		/// </summary>
        private void connectionBefore(Object sender, EventArgs e)
        {
            // Used for the OnDisconnect event. It does not look at sender, so every connection
            // panel refreshes its state.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new EventHandler(connectionBefore),
                    new Object[] { sender, e }
                    );
                return;
            }

            for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
            {
                // search connection panel
                ConnectionPanelBase panel = activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    panel.UpdateConnectionState();
                }
            }
        }
        
        /// <summary>
        /// Called after a connection attempt finishes. The matching panel leaves the connecting
        /// state and shows the localized TradesLastError, or no error when the state is
        /// "connected.ok". The connection then leaves connectionsArray and its worker thread is
        /// taken out of connThreads. Finally the parameterless refreshState decides whether the
        /// dialog can close.
        /// </summary>
        private void refreshState(Connection connection)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new ConnectionResultDelegate(refreshState),
                    new Object[] { connection }
                    );
                return;
            }

            for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
            {
                // search connection panel
                ConnectionPanelBase panel = activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null && panel.Connection == connection)
                {
                    panel.ConnectingNow = false;

                    // Change state
                    if (connection.Connected != "connected.ok")
                    {
                        panel.errorMessage =
                            com.bravoro.zendetro.util.Resources.getResource(connection.TradesLastError);

                        // An expired password gets a modal notice and then the change-password
                        // screen built from the connection's order-server parameters and order
                        // stream.
                        if (connection.TradesLastError == "password.expired")
                        {
                            MessageBox.Show(
                            com.bravoro.zendetro.util.Resources.getResource("The password has been reset or expired and needs to be changed.")
                            , com.bravoro.zendetro.util.Resources.getResource("Connection " + connection.Name)
                            , MessageBoxButtons.OK
                            );
                            com.bravoro.zendetro.controls.screen.ChangePassScr1 changePassScreen = new com.bravoro.zendetro.controls.screen.ChangePassScr1(connection.GetOrderServerConnectParams(), connection.OrderStream);
                            // Only an OK result clears the panel's error; the connection is not
                            // retried here.
                            if (changePassScreen.ShowDialog() == DialogResult.OK)
                            {
                                panel.errorMessage = null;
                            }
                        }
                    }
                    else
                    {
                        panel.errorMessage = null;
                    }
                    panel.UpdateConnectionState();
                    break;
                }
            }

            // remove connection from "Connections Array"
            connectionsArray.Remove(connection);

            
            // Every reported connection, success or failure, has left connectionsArray by this
            // point, so the count in refreshState reaches zero once all started connections have
            // reported. The thread is taken from the dictionary under the lock and handled outside
            // it, so the lock is not held during Abort.
            Thread thread = null;
            // kill if thread running
            lock (connThreads)
            {
                if (connThreads.ContainsKey(connection))
                {
                    thread = (Thread)connThreads[connection];
                    connThreads.Remove(connection);
                }
            }
            if (thread != null)
            {
                thread.Abort();
                thread = null;
            }
            // May set DialogResult and close the dialog, so it runs after the panel and thread
            // bookkeeping.
            refreshState();
        }

		#region --- Event handlers
		/// <summary>
		/// Update panel with current state
		/// </summary>
        private void connectionBefore(Connection connection)
		{
            // Marks only the first panel showing this connection as connecting and clears its old
            // error. The Login button text is refreshed because in single-connection mode it turns
            // into a cancel action.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new ConnectionResultDelegate(connectionBefore),
                    new Object[] { connection }
                    );
                return;
            }

            for (int i = 0; i < activeConnectionsPanel.Controls.Count; i++)
            {
                // search connection panel
                ConnectionPanelBase panel = activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null && panel.Connection == connection)
                {
                    panel.ConnectingNow = true;
                    panel.errorMessage = null;
                    panel.UpdateConnectionState();
                    this.UpdateButtonText();
                    break;
                }
            }
		}

		/// <summary>
		/// Check: we have alive connections.
		/// if no - close Form;
		/// </summary>
		private void refreshState()
		{
            // Example: the user checked A and B, so connectionsArray is [A, B]. When A reports,
            // the list becomes [B] and nothing closes. When B reports, the list is empty, every
            // connection in FList is scanned, and if any is "connected.ok" the dialog closes with
            // OK. Otherwise Login is enabled again for another attempt. In other mode nothing
            // closes.
            if (connectionsArray.Count == 0 && !this._otherMode)
            {
                bool isConnected = false;
                for (int i = 0; i < this.FConnectList.FList.Count; i++)
                {
                    if (((Connection)FConnectList.FList[i]).Connected == "connected.ok")
                    {
                        isConnected = true;
                    }
                }

                if (isConnected)
                {
                    // Setting DialogResult on a modal form closes it; the return skips the button
                    // update for a form that is closing.
                    this.DialogResult = DialogResult.OK;
        			return;
                }
                else
                {
                    this.LoginButton.Enabled = true;
                }
            }
            UpdateButtonText();
        }
		#endregion

        /// <summary>
        /// Populate connection list
        /// </summary>
        public void Populate()
        {
            // Panels are created in FList order. In one-connection mode only the first active
            // connection stays checked. For example, with A and C active, A stays checked and C is
            // unchecked.
            newConnectionImage.Visible = newConnectionLink.Visible = _allowEditing;
            ConnectionPanelBase first = null;

            // On the first call _fillFConnectList is still false, so the Fill_fConnectList call
            // inside CreateConnectionPanel does nothing and FList is not cleared during this loop.
            for (int i = 0; i < this.FConnectList.FList.Count; i++)
            {
                Connection c = (Connection)FConnectList.FList[i];
                ConnectionInfo cInfo = ConnectionInfo.Create(c.OrdersVendor);
                ConnectionPanelBase panel = CreateConnectionPanel(cInfo, c);

                bool active = FConnectList.ActiveConnection.Contains(c);
                // in one multistation mode we can't have more than one checked connection
                if (OneConnectionMode)
                {
                    if (active && first != null)
                    {
                        active = false;
                    }
                }
                panel.Active = active;

                if (active && first == null)
                {
                    first = panel;
                }
            }

            // The first checked panel gets the first tab position and is scrolled into view in the
            // list.
            if (first != null)
            {
                first.Active = true;
                first.TabIndex = 0;
                this.activeConnectionsPanel.ScrollControlIntoView(first);
            }
            // From here on, panel changes (checking, swapping, adding, removing) are written back
            // to FConnectList.
            _fillFConnectList = true;

            this.UpdateButtonText();
        }

		/// <summary>
		/// Update single button mode.
		/// If we have only one connection - make it visible, in other
		/// case - switch it to one multistation mode.
		/// </summary>
		private void updateSingleButton()
		{
			// Counts the connection panels and ignores the image boxes and the spacer. With
			// exactly one panel, that panel is told it is alone and is checked. With zero or
			// several, every panel is told it is not alone. For example, removing one of two
			// panels leaves one, which then becomes checked automatically.
			int cnt = 0;

			ConnectionPanelBase pane = null;
			for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
			{
				ConnectionPanelBase panel = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
				if (panel == null)
				{
					continue;
				}
				pane = panel;
                cnt++;
			}

			if (cnt == 1 && pane != null)
			{
				pane.OnlyOneConnection(true);
                pane.Active = true;
			}
            else
            {
                for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                {
                    ConnectionPanelBase panel = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                    if (panel == null)
                    {
                        continue;
                    }
                    panel.OnlyOneConnection(false);
                }
            }
		}

        /// <summary>
        /// Create new connection panel and initialize it.
        /// </summary>
        /// <param name="connectionInfo">ConnectionInfo for OrderStream</param>
        private ConnectionPanelBase CreateConnectionPanel(ConnectionInfo connectionInfo, Connection newConnection)
        {
            // A null ConnectionInfo adds no panel and returns null, so callers must check the
            // result.
            if (connectionInfo == null)
            {
                return null;
            }
            this.EmptyActiveConnectionsPanel = false;


            #region --- Insert logic in connection
            // These three flags are set on every connection shown here before its panel is built.
            newConnection.OrdersUseLoginPwd = true;
            newConnection.QuotesUseLoginPwd = true;
            newConnection.HistoryUseLoginPwd = true;
            #endregion
            ConnectionPanelBase panel = new ConnectionPanelBase(connectionInfo, newConnection);


			// All panels share the images loaded into the hidden designer picture boxes rather
			// than loading their own copies.
			panel.BackGroundActive = this.pictureBackgroundActive.Image;
			panel.BackGround = this.pictureBackGround.Image;
			panel.ImageSettingsButton = this.pictureSettingsActive.Image;
			panel.ImageCloseButton = this.pictureCloseActive.Image;
			panel.ImageSettingsButtonPassive = this.pictureSettings.Image;
			panel.ImageCloseButtonPassive = this.pictureClose.Image;
			panel.ImageDisconnectedState = this.pictureDisconnectedMode.Image;
			panel.ImageConnectedStatePassive = this.pictureConnectedModeActive.Image;
			panel.ImageConnectedStateActive = this.pictureConnectedMode.Image;
			panel.ImageError = this.pictureCaution.Image;
			panel.ImageErrorState = this.pictureErrorMode.Image;

            panel.Init = true;
            panel.Dock = DockStyle.Top;
            panel.AllowEditing = this._allowEditing;
            panel.SingleMode = OneConnectionMode;

            panel.SetToolTip(this.ToolTip);
            // Layout is suspended while the panel is added and wired, so docking is calculated
            // once at ResumeLayout.
            this.activeConnectionsPanel.SuspendLayout();
            this.activeConnectionsPanel.Controls.Add(panel);

            // Panel events go to this form's handlers for checking, settings, removal, cancel,
            // reordering and the panel's own Login action.
            panel.ActiveChanged += this.panelActiveChanged;
            panel.ShowSettings += this.panelShowSettings;
            panel.ClosePanel += this.panelClosePanel;
            panel.CancelConnect += this.CancelConnect;
            panel.SwapPanels += this.panelSwapPanels;
            panel.Action += this.panelAction;

            // Runs the Active setter again now that the handlers are attached.
            panel.Active = panel.Active;
            // BringToFront moves the panel to index 0. Top-docked controls at the front are docked
            // last, so the new panel appears below the existing ones. The spacer is then moved in
            // front of it, so the spacer stays last and its Bottom marks the end of the list for
            // FormResize.
            panel.BringToFront();

            this.newConnectionPanel.BringToFront();

            this.activeConnectionsPanel.ResumeLayout();
            // The order matters: the form is resized to the new list height, the panel is written
            // into FConnectList, and then single-panel mode is re-evaluated.
            this.FormResize();
            this.Fill_fConnectList();
            this.updateSingleButton();

            return panel;
        }

        /// <summary>
        /// Swap two panels
        /// 
        /// This methot use FList for fix new panel position
        /// | FList   | Connections |
        /// | 0 - A   | A           |
        /// | 1 - B   | B           |
        /// | 2 - C   | C           |
        /// | 3 - D   | D           |
        /// 
        /// Example:
        /// 1. Pass object B and C  (2 1)
        /// 1.1  IndexOf this objects
        /// 
        /// IndexOf(B) = 1 -> [ 1 ]
        /// IndexOf(C) = 2 -> [ 2 ]
        /// 
        /// 1.2  SetChildIndex
        /// SetChildIndex(B, [ 2 ]) = > [ A C B D ]
        /// SetChildIndex(C, [ 1 ]) = > [ A B C D ]
        /// </summary>
        /// <param name="panel1">First panel</param>
        /// <param name="panel2">Second panel</param>
        private void panelSwapPanels(ConnectionPanelBase panel1, ConnectionPanelBase panel2)
        {
            //  Swap panels in ConnectioinList connlist
            int index1 = this.activeConnectionsPanel.Controls.IndexOf(panel1);
            // Both indices are read before either move. Swapping the ends also works: for [A B C
            // D] with A and D, SetChildIndex(A, 3) gives [B C D A], then SetChildIndex(D, 0) gives
            // [D B C A]. If either panel is missing, nothing moves, but FConnectList is still
            // rewritten.
            int index2 = this.activeConnectionsPanel.Controls.IndexOf(panel2);
            if (index1 != -1 && index2 != -1)
            {
                this.activeConnectionsPanel.SuspendLayout();
                this.activeConnectionsPanel.Controls.SetChildIndex(panel1, index2);
                this.activeConnectionsPanel.Controls.SetChildIndex(panel2, index1);
                this.activeConnectionsPanel.ResumeLayout();
            }
            this.Fill_fConnectList();
        }

        /// <summary>
        /// Login button click: Login action.
        /// </summary>
        private void panelAction()
        {
            // A panel's own Action event acts exactly like clicking Login, with no sender or
            // arguments.
            LoginButton_Click(null, null);
        }


        #region --- Connection panel methods
        /// <summary>
        /// Update button test depensing by panel state
        /// </summary>
        public void UpdateButtonText()
        {
            // In one-connection mode the first checked panel decides the label: cancel while
            // connecting, disconnect when "connected.ok", otherwise connect. If no panel is
            // checked, the text is left unchanged. In multi mode the label depends only on
            // _otherMode.
            if (OneConnectionMode)
            {
                for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                {
                    ConnectionPanelBase connection
                        = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;

                    if (connection != null && connection.Active)
                    {
                        if (connection.ConnectingNow)
                        {
                            this.LoginButton.Text
                                = com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.cancelConnect");
                            this.ToolTip.SetToolTip(LoginButton, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.startConnect"));
                        }
                        else if (connection.Connection.Connected == "connected.ok")
                        {
                            this.LoginButton.Text
                                = com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.disconnect");
                            this.ToolTip.SetToolTip(LoginButton, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.disconnectSelected"));
                        }
                        else
                        {
                            this.LoginButton.Text
                                = com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.connect");
                            this.ToolTip.SetToolTip(LoginButton, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.startConnect"));
                        }

                        return;
                    }
                }
            }
            else
            {
                if (this._otherMode)
                {
                    this.LoginButton.Text = "Apply";
                    this.ToolTip.SetToolTip(LoginButton, "Connect to selected connections, disconnect from other");
                }
                else
                {
                    this.LoginButton.Text
                        = com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.connect");
                    this.ToolTip.SetToolTip(LoginButton, com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.startConnect"));
                }
            }
        }

        /// <summary>
        /// Check connection check state
        /// </summary>
        private void panelActiveChanged(ConnectionPanelBase activePanel)
        {
            // Ignored until Populate has finished. hasActive becomes true if any panel is checked
            // or the dialog is in other mode. In one-connection mode every panel except the one
            // that changed is unchecked and Login's Enabled state is left alone. For example,
            // checking B while A is checked leaves only B checked. In multi mode Login is enabled
            // when something is checked, or always in other mode.
            if (!_fillFConnectList) {
                return;
            }
            bool hasActive = false;
            for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
            {
                // search connection panel
                ConnectionPanelBase panel =
                    this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    if (panel.Active||this._otherMode)
                    {
                        hasActive = true;
                    }
                }
            }
            if (OneConnectionMode)
            {
                if (OneConnectionMode)
                {
                    for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                    {
                        // search connection panel
                        ConnectionPanelBase panel =
                            this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                        if (panel != null)
                        {
                            if (panel != activePanel)
                            {
                                panel.Active = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (this._otherMode)
                {
                    this.LoginButton.Enabled = true;
                }
                else
                {
                    this.LoginButton.Enabled = hasActive;
                }
                
            }
            this.UpdateButtonText();
            // The checked set is written back after the button update, so the next Login reads the
            // current ActiveConnection.
            this.Fill_fConnectList();
        }

        /// <summary>
        /// Settings button click: Edit connection
        /// </summary>
        private void panelShowSettings(ConnectionPanelBase rderEntryBase)
        {
            // Settings button click
            if (AddNewConnectionScreen.EditConnection
			(
				ref rderEntryBase.Connection,
				ref rderEntryBase.ConnectionInfo,
				this.FConnectList
			))
            {
                // EditConnection may replace the panel's Connection and ConnectionInfo through the
                // ref arguments. The panel refreshes only when it returns true.
                rderEntryBase.UpdateConnectionState();
            }
        }
        /// <summary>
        /// Close button click: Close connection
        /// </summary>
        private void panelClosePanel(ConnectionPanelBase rderEntryBase)
        {
            // Close button clicked
            if (MessageBox.Show(
                com.bravoro.zendetro.util.Resources.getResource("loginScreenMultistation.removeConnection")
                + " '" + rderEntryBase.Connection.Name + "'?",
                "Confirmation",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                ) != DialogResult.Yes)
            {
                // Anything other than Yes keeps the panel and the connection.
                return;
            }

            // The panel is only removed from the list here; the connection itself is not
            // disconnected.
            this.activeConnectionsPanel.Controls.Remove(rderEntryBase);

            if (this.activeConnectionsPanel.Controls.Count == 0)
            {
                this.EmptyActiveConnectionsPanel = true;
            }

            // The form shrinks, the removed connection drops out of FConnectList on the rewrite,
            // and a single remaining panel becomes the only, checked one.
            this.FormResize();
            this.Fill_fConnectList();
            this.updateSingleButton();
        }
        #endregion


        /// <summary>
        /// Resize form
        /// </summary>
        private void FormResize()
        {
            // Height is the spacer's bottom, which follows the stacked panels, plus 144 for the
            // form's other parts, minus 23 when editing is off, clamped to 150–450. For example, a
            // bottom of 250 gives 394 (371 without editing), a bottom of 400 gives 544 and is
            // clamped to 450, and a bottom of 0 gives 144 and is raised to 150.
            int newHeight = this.newConnectionPanel.Bottom + 144;

            if (!this._allowEditing)
            {
                newHeight -= 23;
            }
            if (newHeight > 450)
            {
                newHeight = 450;
            }
            if (newHeight < 150)
            {
                newHeight = 150;
            }

            this.Height = newHeight;
        }

        /// <summary>
        /// Fill Fconnect list
        /// </summary>
        private void Fill_fConnectList()
        {
            // Rebuilds FConnectList from scratch. The loop runs from the last control to the first
            // because the back-most top-docked panel sits at the top of the list. FConnectList
            // therefore follows on-screen order: with A added before B, Controls holds spacer, B,
            // A and the list becomes [A, B]. Checked panels are also added to ActiveConnection.
            if (!_fillFConnectList)
            {
                return;
            }

            this.FConnectList.Clear();

            for (int i = this.activeConnectionsPanel.Controls.Count - 1; i >= 0; i--)
            {
                // search connection panel
                ConnectionPanelBase panel
                    = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;

                if (panel != null)
                {
                    this.FConnectList.Add(panel.Connection);
                    if (panel.Active)
                    {
                        this.FConnectList.ActiveConnection.Add(panel.Connection);
                    }
                }
            }
        }

        /// <summary>
        /// Set login screen no workMode
        /// </summary>
        protected override void WaitMode(bool state)
        {
            // Re-posts itself when called off the UI thread. While waiting, the proxy link and the
            // Close button are disabled and Login reads "Cancel"; afterwards they return.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new WaitModeCallback(WaitMode),
                                 new object[] {state});
                return;
            }
            this.proxySettingsLinkLabel.Enabled = !state;
            if (state)
            {
                this.LoginButton.Text = "Cancel";
            }
            else
            {
                this.LoginButton.Text = "Login";
            }
            this.cancelButton.Enabled = !state;
        }

        #region --- Login button handlers
        /// <summary>
        /// Login button wrapper
        /// </summary>
        public void LoginButton_Click(Object sender, EventArgs e)
        {
            // In one-connection mode the first checked panel decides the action: cancel if it is
            // connecting, disconnect if it is "connected.ok", otherwise write the panels back,
            // notify the list and start connecting. If no panel is checked, nothing happens.
            if (OneConnectionMode)
            {
                for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                {
                    ConnectionPanelBase connection
                        = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;

                    if (connection != null && connection.Active)
                    {
                        if (connection.ConnectingNow)
                        {
                            this.CancelConnect(connection.Connection);
                        }
                        else if (connection.Connection.Connected == "connected.ok")
                        {
                            this.Disconnect(connection.Connection);
                        }
                        else
                        {
                            this.Fill_fConnectList();
                            FConnectList.CallOnBeforeStartConnect();
                            this.ConnectSingle(connection.Connection);
                        }
                        this.UpdateButtonText();
                        return;
                    }
                }
            }
            else
            {
                // The write-back comes first so ActiveConnection matches the checked panels before
                // anything is started.
                this.Fill_fConnectList();

                // Other mode applies the checked set: checked connections that are not connected
                // are started, and unchecked ones that are not "disconnected" are closed. Nothing
                // is added to connectionsArray, so the dialog stays open.
                if (this._otherMode)
                {
                    FConnectList.CallOnBeforeStartConnect();
                    for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                    {
                        ConnectionPanelBase panel =
                            this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                        if (panel != null)
                        {
                            if (panel.Active)
                            {
                                if (panel.Connection.Connected != "connected.ok")
                                {
                                    ConnectSingle(panel.Connection);
                                }
                            }
                            else
                            {
                                if (panel.Connection.Connected != "disconnected")
                                {
                                    Disconnect(panel.Connection);
                                }
                            }
                        }
                    }
                    return;
                }

                this.FConnectList.CallOnBeforeStartConnect();
                // Every checked connection is recorded before any is started, so refreshState can
                // count down the results as each attempt reports.
                this.connectionsArray.Clear();
                for (int i = 0; i < this.FConnectList.ActiveConnection.Count; i++)
                {
                    this.connectionsArray.Add(this.FConnectList.ActiveConnection[i]);
                }

                // Login stays disabled until refreshState finds that every attempt has reported
                // and none connected.
                this.LoginButton.Enabled = false;

                for (int k = 0; k < this.FConnectList.ActiveConnection.Count; k++)
                {
                    // ConnectSingle starts only connections that are "disconnected"; others stay
                    // in connectionsArray until their own result arrives.
                    ConnectSingle(this.FConnectList.ActiveConnection[k]);
                }
            }
        }
        #endregion

        /// <summary>
        /// New connection click
        /// </summary>
        private void newConnectionLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // AddNewConnection fills both out parameters. A null ConnectionInfo means there is
            // nothing to add, and any returned connection is then ignored.
            ConnectionInfo connInfo = null;
			com.bravoro.zendetro.commons.connection.Connection newConn = null;

			AddNewConnectionScreen.AddNewConnection(out connInfo,out newConn, this.FConnectList);
            if (connInfo != null)
            {
                // The new panel is appended at the bottom of the list, so it is scrolled into view
                // and focused.
                ConnectionPanelBase newpanel = CreateConnectionPanel(connInfo, newConn);
                if (newpanel != null)
                {
                    this.activeConnectionsPanel.ScrollControlIntoView(newpanel);
                    newpanel.Focus();
                }
            }
        }

        /// <summary>
        /// Proxy settings button clicked.
        /// </summary>
        private void proxySettingsLinkLabel_Click(Object sender,
                                                  LinkLabelLinkClickedEventArgs e)
        {
            ProxySettingsScreen.ShowProxySettingsScreen();
        }

        private void newConnectionImage_Click(object sender, EventArgs e)
        {
            // Clicking the image behaves like clicking the New Connection link.
            newConnectionLink_LinkClicked(null, null);
        }

        private void newConnectionImage_MouseDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disconnect manualy a connection
        /// </summary>
        public void Disconnect(Connection conn)
        {
            // Only the first panel showing this connection refreshes its state afterwards.
            conn.Disconnect();
            this.UpdatePanel(conn);
        }

        /// <summary>
        /// Disconnect manualy all connection, wich now is connected
        /// </summary>
        public void DisconnectAll()
        {
            // Every panel whose connection is in any state other than "disconnected" is
            // disconnected, including connections that are still connecting, and then refreshes.
            for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
            {
                ConnectionPanelBase panel =
                    this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    if (panel.Connection.Connected != "disconnected")
                    {
                        panel.Connection.Disconnect();
                        panel.UpdateConnectionState();
                    }
                }
            }
        }

		public void ConnectSingle(Connection conn)
		{
            // In one-connection mode every other connection is closed first, so at most one runs;
            // switching from a connected A to B disconnects A and then starts B.
            if (OneConnectionMode)
            {
                DisconnectAll();
            }

			// A connection that is already connecting or connected is left alone here.
			if (conn.Connected == "disconnected")
			{
				// Call OnBeforeStartConnect if we starting more than one connection
                if (this._otherMode || OneConnectionMode)
                {
                    FConnectList.CallOnBeforeStartConnect();
                }

				// When no direction has its own login, quotes and history reuse the orders login
				// and password.
				if (!conn.IsQuotesLoginDifferForDir
					&& !conn.IsOrdersLoginDifferForDir
					&& !conn.IsHistoryLoginDifferForDir)
				{
					conn.QuotesLogin = conn.OrdersLogin;
					conn.QuotesPassword = conn.OrdersPassword;

					conn.HistoryLogin = conn.OrdersLogin;
					conn.HistoryPassword = conn.OrdersPassword;
				}



                // create and start thread to connection
                Thread t = SeparateThread.QueueUserWorkItem(new WaitCallback(FConnectList.BeginConnectCallback), conn);
                // The thread name includes the connection name, which identifies each worker when
                // threads are listed.
                t.Name = "Connecting: " + conn.Name;
                // A newer worker for the same connection replaces the older entry, so the
                // dictionary holds only the latest thread for each connection.
                lock (this.connThreads)
                {
                    if (this.connThreads.ContainsKey(conn))
                    {
                        this.connThreads.Remove(conn);
                    }
                    this.connThreads.Add(conn, t);
                }
			}
		}

        private void installationScreen_OnEndInstall(Object sender)
        {
            // Runs on its own worker started by CancelConnect. It removes the connecting thread
            // from connThreads under the lock, then aborts it and waits for it outside the lock,
            // so the UI thread never blocks on Join.
            Connection conn = (Connection)sender;

            Thread thread = null;
            lock (connThreads)
            {
                if (connThreads.ContainsKey(conn))
                {
                    thread = (Thread)connThreads[conn];
                    connThreads.Remove(conn);
                }
            }
            if (thread != null)
            {
                thread.Abort();
                thread.Join(); //Waits for the connecting thread to finish its cleanup
                thread = null;
            }
        }



        /// <summary>
        /// Cancel connect if connection not had time to start.
        /// 
        /// looping should be avoid to keep UI response
        /// </summary>
        public void CancelConnect(Connection conn)
        {
            // The abort and wait happen on a separate worker. Meanwhile the UI thread disconnects
            // the connection and resets its panel at once. The connection then leaves
            // connectionsArray and refreshState runs. For example, with A and B started, A
            // connected and B cancelled, the list becomes empty and the dialog closes with OK.
            Thread t = SeparateThread.QueueUserWorkItem(new WaitCallback(this.installationScreen_OnEndInstall), conn);
            t.Name = "Cancel connect: " + conn.Name;
            conn.Disconnect();

            ConnectionPanelBase panel = GetConnectionPanel(conn);
            // GetConnectionPanel returns null when no panel shows this connection; the panel
            // update is then skipped.
            if (panel != null)
            {
                panel.ConnectingNow = false;
                panel.errorMessage = null;
                panel.UpdateConnectionState();
            }

            connectionsArray.Remove(conn);
            this.refreshState();
        }

        /// <summary>
        /// Cancel connect for all connection, wich try connect to server
        /// </summary>
        public void CancelConnectAll()
        {
            // 1. Create backup array
            Connection[] connections;
            // The keys are copied under the lock because the workers started by CancelConnect
            // remove entries from connThreads while the loop runs, and a Dictionary cannot be
            // enumerated while it changes.
            lock (this.connThreads)
            {
                connections = new Connection[this.connThreads.Count];
                this.connThreads.Keys.CopyTo(connections, 0);
            }

            // 2. Cancel each connection;
            for (int i = 0; i < connections.Length; i++)
            {
                CancelConnect(connections[i]);
            }

            // 3. Clear array
            connections = null;
        }

        /// <summary>
        /// Find by ConnectionInfo in activeConnectionsPanel.Controls
        /// if find return panel,
        /// else return null
        /// </summary>
        private ConnectionPanelBase GetConnectionPanel(Connection connection)
        {
            // Compares Connection references and returns the first match.
            for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
            {
                ConnectionPanelBase panel =
                    this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    if (panel.Connection == connection)
                    {
                        return panel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes only the first panel that holds this Connection reference; other panels stay
        /// as they are.
        /// </summary>
        public void UpdatePanel(Connection conn)
        {
            for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
            {
                ConnectionPanelBase panel =
                    this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    if (panel.Connection == conn)
                    {
                        panel.UpdateConnectionState();
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Set whole form settings using given Xml
        /// </summary>
        /// <param name="what">Xml Node with settings</param>
        /// 
        public override void SetXmlSettings(XmlNode what)
        {
            // The base settings are applied first. An "editable" value that Boolean.Parse rejects
            // is swallowed, which leaves AllowEditing unchanged; a missing attribute also leaves
            // it unchanged.
            base.SetXmlSettings(what);
            try
            {
                if (what.Attributes["editable"] != null)
                {
                    this.AllowEditing = Boolean.Parse(what.Attributes["editable"].Value.ToString());
                }
            }
            catch
            {
            }
        }

        public override XmlNode GetXmlSettings()
        {
            XmlNode xmlSessionTag = base.GetXmlSettings();
            // The flag is written as "True" or "False" through bool.ToString, which Boolean.Parse
            // reads back in SetXmlSettings.
            xmlSessionTag.Attributes.Append(com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateAttribute("editable"));
            xmlSessionTag.Attributes["editable"].Value = this._allowEditing.ToString();
            return xmlSessionTag;
        }

        /// <summary>
        /// Registration link click
        /// </summary>
        private void registrationLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs a)
        {
            // Any exception from the wizard or from starting the process is logged and the dialog
            // stays usable.
            try
            {
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                // Without a registration type the wizard runs. Its login name and password then go
                // to every panel whose orders login is empty and whose OrdersServerURL appears as
                // a substring of the registration server host.
                if (string.IsNullOrEmpty(com.bravoro.zendetro.util.Const.getRegistrationType()))
                {
                    // Registration type not defined yet (first registration process)
                    com.bravoro.zendetro.controls.wizards.RegistrationWizard
                        regWizard = new com.bravoro.zendetro.controls.wizards.RegistrationWizard();
                    regWizard.ShowDialog();
                    string regServerHost = com.bravoro.zendetro.util.Const.getRegistrationServer();
                    // When no registration server is set, the host is built from the configured
                    // BrendingServer value.
                    if (regServerHost == "")
                        //If registration server is 'empty' first fill RegServer URL
                        regServerHost = BaseApplication.configXML.BrendingServer + "/zendetro";
                    // Go throw list of connections and check empty login on connected to registration server
                    for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
                    {
                        ConnectionPanelBase panel = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                        if (panel != null && regServerHost.Contains(panel.Connection.OrdersServerURL)
                            && string.IsNullOrEmpty(panel.Connection.OrdersLogin))
                        {
                            panel.Connection.OrdersLogin = regWizard.loginName;
                            panel.Connection.OrdersPassword = regWizard.pwd;
                            panel.UpdateConnectionState();
                            panel.Populate();
                        }
                    }
                }
                else
                {
                    // Type "0" does nothing here, and the constructor already hid the link for it.
                    // Any other type opens the registration server setting through the process
                    // start.
                    if (com.bravoro.zendetro.util.Const.getRegistrationType() != "0")
                    {
                        proc.StartInfo.FileName = com.bravoro.zendetro.util.Const.getRegistrationServer();
                        proc.Start();
                    }
                }
            }
            catch (Exception e)
            {
                com.bravoro.zendetro.util.Utils.log("LoginScreenMultistation::registrationLink_LinkClicked() error: " + e.Message);
            }
        }


        #region Closed
        /// <summary>
        /// Stops and detaches the timer and removes the four connection-list handlers, so later
        /// events do not reach a closed form. Then, for every connection whose SavePassword is
        /// false, all four stored passwords are blanked.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (this.refreshStateTimer != null)
            {
                this.refreshStateTimer.Enabled = false;
                this.refreshStateTimer.Tick -= refreshStateTimer_Tick;
                this.refreshStateTimer = null;
            }

            this.FConnectList.OnBeforeConnecting -= this.connectionBefore;
            this.FConnectList.OnAfterConnecting -= this.refreshState;
            this.FConnectList.OnDisconnect -= this.connectionBefore;
            this.FConnectList.OnMsgSendReceived -= this.connListOnMsgSendReceived;

            // clear password memoization if check box not checked
            for (int i = 0; i < this.activeConnectionsPanel.Controls.Count; i++)
            {
                ConnectionPanelBase panel = this.activeConnectionsPanel.Controls[i] as ConnectionPanelBase;
                if (panel != null)
                {
                    if (!panel.Connection.SavePassword)
                    {
                        panel.Connection.Password = "";
                        panel.Connection.HistoryPassword = "";
                        panel.Connection.OrdersPassword = "";
                        panel.Connection.QuotesPassword = "";
                    }
                }
            }
        }
        #endregion

        #region Help
        /// <summary>
        /// Occurs when help button is pressed.
        /// </summary>
        private void LoginScreenMultistation_HelpRequested(object sender, HelpEventArgs e)
        {
            // F1 help opens the login topic.
            com.bravoro.zendetro.util.Utils.help(NetTrader.getInstance(), "loggin");
        }
        #endregion

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The button's designer DialogResult of Cancel is applied before this handler runs. In
            // builder mode the handler disconnects everything, empties the active set and replaces
            // the result with Ignore. Otherwise pending connection attempts are cancelled, except
            // in other mode.
            if (this.builderMode)
            {
                this.DisconnectAll();
                this.FConnectList.ActiveConnection.Clear();
                this.DialogResult = DialogResult.Ignore;
                this.Close();
            }
            else
            {
                if (!_otherMode)
                {
                    this.CancelConnectAll();
                }

            }
        }

        #region -------------- Dispose object method
        protected override void Dispose(bool disposing)
        {
            // components owns the timer and the tooltip created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
