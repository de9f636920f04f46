using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com_bravoro_zendetro_controls_element_PFNumeric = com.bravoro.zendetro.controls.element.PFNumeric;

namespace com.bravoro.zendetro.gui.screen
{
	public class ProxySettingsScreen : Form
	{
		private IContainer components;
		private GroupBox groupBox5;
		private Label label3;
		private com_bravoro_zendetro_controls_element_PFNumeric proxyPortNumeric;
		private Label label16;
		private Label label15;
		private TextBox authPassword;
		private TextBox authLogin;
		private TextBox proxyServer;
		private Label label14;
		private CheckBox authCheck;
		private CheckBox enableProxyCheck;
		private Button cancelButton;
		private Button okButton;
		private Label StatusLabel;

        private ProxySettingsScreen()
        {
            InitializeComponent();
            this.Icon = com.bravoro.zendetro.util.Resources.getIcon("resources.main.icons.connect.ico");
            proxyPortNumeric.ThousandsSeparator = false;
        }

        public static void ShowProxySettingsScreen()
        {
            ProxySettingsScreen optionsScreen = new ProxySettingsScreen();
            Hashtable data = new Hashtable();
            data["proxyEnabled"] = com.bravoro.zendetro.util.Utils.proxyEnabled;
            data["proxyUser"] = com.bravoro.zendetro.util.Utils.proxyUser;
            data["proxyPassword"] = com.bravoro.zendetro.util.Utils.proxyPassword;
            data["proxyAddress"] = com.bravoro.zendetro.util.Utils.proxyServerURL;
            data["proxyPort"] = com.bravoro.zendetro.util.Utils.proxyPort;
            data["auMode"] = com.bravoro.zendetro.util.Utils.authorizationType;
            optionsScreen.setSettings(data);

            if (optionsScreen.ShowDialog() == DialogResult.OK)
            {
                data = optionsScreen.getSettings();
                com.bravoro.zendetro.util.Utils.proxyEnabled = (bool)data["proxyEnabled"];
                com.bravoro.zendetro.util.Utils.proxyUser = (string)data["proxyUser"];
                com.bravoro.zendetro.util.Utils.proxyPassword = (string)data["proxyPassword"];
                com.bravoro.zendetro.util.Utils.proxyServerURL = (string)data["proxyAddress"];
                com.bravoro.zendetro.util.Utils.proxyPort = (int)data["proxyPort"];
                com.bravoro.zendetro.util.Utils.authorizationType = (bool)data["auMode"];
            }
            
        }

        private Hashtable getSettings()
        {
            Hashtable data = new Hashtable();
            data["proxyEnabled"] = enableProxyCheck.Checked;
            data["proxyUser"] = authLogin.Text;
            data["proxyPassword"] = authPassword.Text;
            data["proxyAddress"] = proxyServer.Text;
            data["proxyPort"] = (int)proxyPortNumeric.Value;
            data["auMode"] = authCheck.Checked;
            return data;
        }

        private void setSettings(Hashtable rderEntryBase)
        {
            authLogin.Text = (string)rderEntryBase["proxyUser"];
            authPassword.Text = (string)rderEntryBase["proxyPassword"];
            proxyServer.Text = (string)rderEntryBase["proxyAddress"];
            proxyPortNumeric.Value = (int)rderEntryBase["proxyPort"];
            authCheck.Checked = (bool)rderEntryBase["auMode"];
            enableProxyCheck.Checked = (bool)rderEntryBase["proxyEnabled"];
            
            if (!enableProxyCheck.Checked)
            {
                authLogin.Enabled = false;
                authPassword.Enabled = false;
            }
        }


		private void checkChange(object sender, EventArgs e)
		{
            if (enableProxyCheck.Checked)
            {
                proxyServer.Enabled = true;
                proxyPortNumeric.Enabled = true;
                authCheck.Enabled = true;
                authLogin.Enabled = authCheck.Checked;
                authPassword.Enabled = authCheck.Checked;
            }
            else
            {
                proxyServer.Enabled = false;
                proxyPortNumeric.Enabled = false;
                authCheck.Enabled = false;
                authLogin.Enabled = false;
                authPassword.Enabled = false;
            }
		}

		private void authCh(object sender, EventArgs e)
		{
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

		private void testButtonClicked(object sender, EventArgs e)
		{
            try
            {
                okButton.Enabled = cancelButton.Enabled = false;
                StatusLabel.Text = "Testing Proxy Settings...";
                Update();
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.google.com");
                request.Timeout = 10000;
                
                if (enableProxyCheck.Checked && !String.IsNullOrEmpty(proxyServer.Text))
                {
                    request.Proxy = new System.Net.WebProxy(proxyServer.Text, (int)proxyPortNumeric.Value);
                    if (authCheck.Checked && !String.IsNullOrEmpty(authLogin.Text) && !String.IsNullOrEmpty(authPassword.Text))
                    {
                        request.Proxy.Credentials = new System.Net.NetworkCredential(authLogin.Text, authPassword.Text);
                    }
                }
                else
                {
                    request.Proxy = System.Net.WebProxy.GetDefaultProxy();
                }

                System.Net.WebResponse response = request.GetResponse();
                response.Close();
                DialogResult = DialogResult.OK;
                StatusLabel.Text = "Correct Proxy Settings!";

            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't set connection with current proxy settings!\nError message: " + ex.Message);
                StatusLabel.Text = "Incorrect Proxy Settings!";
            }
            okButton.Enabled = cancelButton.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.authPassword = new System.Windows.Forms.TextBox();
            this.authLogin = new System.Windows.Forms.TextBox();
            this.proxyServer = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.authCheck = new System.Windows.Forms.CheckBox();
            this.enableProxyCheck = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.proxyPortNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.proxyPortNumeric)).BeginInit();
            this.SuspendLayout();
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
            this.groupBox5.Location = new System.Drawing.Point(8, 4);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(241, 177);
            this.groupBox5.TabIndex = 27;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Proxy settings";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "Port:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(9, 124);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(36, 13);
            this.label16.TabIndex = 24;
            this.label16.Text = "Login:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 150);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(56, 13);
            this.label15.TabIndex = 18;
            this.label15.Text = "Password:";
            // 
            // authPassword
            // 
            this.authPassword.Enabled = false;
            this.authPassword.Location = new System.Drawing.Point(68, 147);
            this.authPassword.Name = "authPassword";
            this.authPassword.PasswordChar = '*';
            this.authPassword.Size = new System.Drawing.Size(161, 20);
            this.authPassword.TabIndex = 17;
            // 
            // authLogin
            // 
            this.authLogin.Enabled = false;
            this.authLogin.Location = new System.Drawing.Point(68, 121);
            this.authLogin.Name = "authLogin";
            this.authLogin.Size = new System.Drawing.Size(161, 20);
            this.authLogin.TabIndex = 16;
            // 
            // proxyServer
            // 
            this.proxyServer.Enabled = false;
            this.proxyServer.Location = new System.Drawing.Point(68, 43);
            this.proxyServer.Name = "proxyServer";
            this.proxyServer.Size = new System.Drawing.Size(161, 20);
            this.proxyServer.TabIndex = 21;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(9, 46);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(32, 13);
            this.label14.TabIndex = 20;
            this.label14.Text = "URL:";
            // 
            // authCheck
            // 
            this.authCheck.AutoSize = true;
            this.authCheck.Enabled = false;
            this.authCheck.Location = new System.Drawing.Point(11, 98);
            this.authCheck.Name = "authCheck";
            this.authCheck.Size = new System.Drawing.Size(94, 17);
            this.authCheck.TabIndex = 19;
            this.authCheck.Text = "Authentication";
            this.authCheck.UseVisualStyleBackColor = true;
            this.authCheck.CheckedChanged += new EventHandler(authCh);
            // 
            // enableProxyCheck
            // 
            this.enableProxyCheck.AutoSize = true;
            this.enableProxyCheck.Location = new System.Drawing.Point(11, 23);
            this.enableProxyCheck.Name = "enableProxyCheck";
            this.enableProxyCheck.Size = new System.Drawing.Size(87, 17);
            this.enableProxyCheck.TabIndex = 18;
            this.enableProxyCheck.Text = "Enable proxy";
            this.enableProxyCheck.UseVisualStyleBackColor = true;
            this.enableProxyCheck.CheckedChanged += new EventHandler(checkChange);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(131, 194);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(118, 27);
            this.cancelButton.TabIndex = 29;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(7, 194);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(118, 27);
            this.okButton.TabIndex = 28;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(testButtonClicked);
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
            this.proxyPortNumeric.Location = new System.Drawing.Point(68, 67);
            this.proxyPortNumeric.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.proxyPortNumeric.Name = "proxyPortNumeric";
            this.proxyPortNumeric.Size = new System.Drawing.Size(71, 20);
            this.proxyPortNumeric.TabIndex = 25;
            this.proxyPortNumeric.ThousandsSeparator = true;
            this.proxyPortNumeric.ValueDescription = null;
            // 
            // StatusLabel
            // 
            this.StatusLabel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.StatusLabel.BorderStyle = BorderStyle.Fixed3D;
            this.StatusLabel.Dock = DockStyle.Bottom;
            this.StatusLabel.Font = new System.Drawing.Font("Arial", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.StatusLabel.ForeColor = Color.FromArgb(64, 64, 64);
            this.StatusLabel.Location = new Point(0, 231);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.StatusLabel.Size = new System.Drawing.Size(258, 15);
            this.StatusLabel.TabIndex = 36;
            this.StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ProxySettingsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(258, 246);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.groupBox5);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySettingsScreen";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Proxy Settings";
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.proxyPortNumeric)).EndInit();
            this.ResumeLayout(false);

		}
	}
}
