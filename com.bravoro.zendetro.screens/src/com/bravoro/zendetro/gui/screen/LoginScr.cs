/*
 * Runs the login dialog: it shows user name and password boxes, the active connections, a
 * disclaimer and links, and hands the entered values to LoginScreenBase through the Login,
 * Password and SaveUser overrides. The constructor builds and localizes the controls, then calls
 * UpdateConnectionState so the connection list and the enabled state of the credential boxes match
 * the active connections. The connections menu rebuilds its items from
 * BaseApplication.App.ConnectionList on every click, and each item click changes that list's
 * ActiveConnection before calling UpdateConnectionState again. GetXmlSettings and SetXmlSettings
 * write and read a "login" element and pass the stored password through XorPassword in both
 * directions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.wizards;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Login dialog.
	/// </summary>		
	public class LoginScrNew : LoginScreenBase
	{
		private System.Windows.Forms.Label userNameLabel;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.Label proxyLabel;
		private System.Windows.Forms.CheckBox savePasswordCheckBox;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.Button loginButton;
		private System.Windows.Forms.Button aboutButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Label emptyLabel;
		private System.Windows.Forms.Label connectToLabel;
		private System.Windows.Forms.RichTextBox disclaimerTextBox;
		private System.Windows.Forms.Label loginHelpLabel;
		private System.Windows.Forms.PictureBox logoPictureBox;
		private System.Windows.Forms.LinkLabel registrationLinkLabel;
		private System.Windows.Forms.Button setupButton;
		private System.Windows.Forms.Label errorLabel;
		private System.Windows.Forms.Label disclaimerCaptionLabel;
        private System.Windows.Forms.LinkLabel forgotPasswordLinkLabel;
        private BlockedTextBox connectionsTextBox;
        private Button connectionsMenuButton;
		
		/// <summary>
		/// Both constructors assign this, so the true initializer never lasts past construction;
		/// CancelButton_Click reads it to choose between exiting the application and closing the
		/// dialog.
		/// </summary>
		private bool isFirstLaunch = true;
        /// <summary>
        /// Taken from the static BaseApplication.App in the constructor, not from the app argument
        /// of the first constructor.
        /// </summary>
        internal BaseApplication application;
        /// <summary>
        /// Used only by XorPassword to turn text into bytes and back.
        /// </summary>
        private System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        /// <summary>
        /// app - Application - instance of application
        /// firstLaunch - bool - if true - it is a first user's run
        /// </summary>
        /// <param name="app"></param>
        /// <param name="firstLaunch"></param>
        public LoginScrNew(BaseApplication app, bool firstLaunch)
			: this(app.ConnectionList, app.MultiDataCache, false)
		{
			// Runs after the chained constructor has already set this to false, so the caller's
			// value wins.
			isFirstLaunch = firstLaunch;
		}

        /// <summary>
        /// The simple login screen on the connections of connList: user name and password are
        /// applied to them and Connect logs in (LoginScreenBase).
        /// </summary>
        public LoginScrNew(ConnectionList connList, MultiDataCache dataCache, bool builderMode)
			: base(connList, dataCache, builderMode)
		{
			isFirstLaunch = false;
			BaseApplication app = BaseApplication.App;
			// Must run before Localize and the lines below, because they write to controls that
			// InitializeComponent creates.
			InitializeComponent();
			Localize();
            logoPictureBox.Image = Resources.getBmp("resources.whitelabel.loginlogo.bmp");
            loginHelpLabel.Text = Const.LoginHelpStr;

			this.Icon = Resources.getIcon("resources.Icon.ico");
			// Overwrites the plain title that Localize set, adding the application name and
			// version.
			this.Text = Const.getAppName() + " " + Resources.getResource("Login") + " (" +  Utils.curVersion + ")";
			disclaimerTextBox.Text = Const.Disclamer;

			this.application = app;

			loginButton.Focus();
			
			// Enter in any of these three controls starts a login through Input_KeyPress, in
			// addition to the AcceptButton set below.
			userNameTextBox.KeyPress+=new KeyPressEventHandler(this.Input_KeyPress);
			passwordTextBox.KeyPress+=new KeyPressEventHandler(this.Input_KeyPress);
			savePasswordCheckBox.KeyPress+=new KeyPressEventHandler(this.Input_KeyPress);
		
			this.AcceptButton = loginButton;
			guiHelper.transVertical(this);

            // A registration type of "-1" or empty hides the link;
            // RegistrationLinkLabel_LinkClicked handles "0", "1" and "2".
            if (com.bravoro.zendetro.util.Const.getRegistrationType() == "-1" || com.bravoro.zendetro.util.Const.getRegistrationType() == "")
                registrationLinkLabel.Visible = false;
            if (com.bravoro.zendetro.util.Const.getForgotPwd() == "-1" || com.bravoro.zendetro.util.Const.getForgotPwd() == "")
                forgotPasswordLinkLabel.Visible = false;
            // Sets the connection text and enables or disables the credential boxes for the
            // connections active at startup.
            UpdateConnectionState(connList);
        }

		/// <summary>
		/// Overrides of LoginScreenBase members that are backed directly by the controls, so
		/// reading one returns what the user sees and setting one changes it.
		/// </summary>
		protected override string Login
		{
			get { return userNameTextBox.Text; }
			set { userNameTextBox.Text = value; }
		}

		protected override string Password
		{
			get { return passwordTextBox.Text; }
			set { passwordTextBox.Text = value; }
		}

		protected override bool SaveUser
		{
			get { return savePasswordCheckBox.Checked; }
			set { savePasswordCheckBox.Checked = value; }
		}

        /// <summary>
        /// localize components from res resources
        /// </summary>
        public void Localize()
        {
            // The labels get a colon and the About, registration and setup texts get an ellipsis
            // after the looked-up resource text.
            userNameLabel.Text = Resources.getResource("User name") + ":";
            passwordLabel.Text = Resources.getResource("password") + ":";
            proxyLabel.Text = Resources.getResource("Proxy");
            savePasswordCheckBox.Text = Resources.getResource("Save password");
            cancelButton.Text = Resources.getResource("Cancel");
            loginButton.Text = Resources.getResource("Login");
            aboutButton.Text = Resources.getResource("About") + "...";
            disclaimerCaptionLabel.Text = Resources.getResource("Real Time Data Disclaimer ");
            this.Text = Resources.getResource("Login");
            registrationLinkLabel.Text = Resources.getResource("Get your login details here") + "...";
            setupButton.Text = Resources.getResource("setup") + "...";
            connectToLabel.Text = Resources.getResource("Connect to") + ":";
        }

		/// <summary>
		/// Creates the controls, sets their positions, sizes and tab order, and wires the click,
		/// link, key and help handlers the rest of the class relies on.
		/// </summary>
		private void InitializeComponent()
		{
			this.cancelButton = new System.Windows.Forms.Button();
			this.loginButton = new System.Windows.Forms.Button();
            this.aboutButton = new System.Windows.Forms.Button();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.proxyLabel = new System.Windows.Forms.Label();
			this.savePasswordCheckBox = new System.Windows.Forms.CheckBox();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.emptyLabel = new System.Windows.Forms.Label();
			this.connectToLabel = new System.Windows.Forms.Label();
			this.disclaimerTextBox = new System.Windows.Forms.RichTextBox();
			this.loginHelpLabel = new System.Windows.Forms.Label();
			this.logoPictureBox = new System.Windows.Forms.PictureBox();
			this.disclaimerCaptionLabel = new System.Windows.Forms.Label();
			this.registrationLinkLabel = new System.Windows.Forms.LinkLabel();
			this.setupButton = new System.Windows.Forms.Button();
			this.errorLabel = new System.Windows.Forms.Label();
            this.forgotPasswordLinkLabel = new System.Windows.Forms.LinkLabel();
            connectionsMenuButton = new Button();
            connectionsTextBox = new BlockedTextBox();
			((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.cancelButton.Location = new System.Drawing.Point(327, 194);
			this.cancelButton.Name = "button1";
			this.cancelButton.Size = new System.Drawing.Size(80, 25);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// loginButton
			// 
			this.loginButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.loginButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.loginButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.loginButton.Location = new System.Drawing.Point(245, 194);
			this.loginButton.Name = "LoginButton";
			this.loginButton.Size = new System.Drawing.Size(80, 25);
			this.loginButton.TabIndex = 3;
			this.loginButton.Text = "Login";
			this.loginButton.UseVisualStyleBackColor = false;
            this.loginButton.Click += new System.EventHandler(this.LoginButton_Click);
			// 
			// aboutButton
			// 
			this.aboutButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.aboutButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.aboutButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.aboutButton.Location = new System.Drawing.Point(410, 194);
			this.aboutButton.Name = "CancelButton2";
			this.aboutButton.Size = new System.Drawing.Size(87, 25);
			this.aboutButton.TabIndex = 7;
			this.aboutButton.Text = "About...";
			this.aboutButton.UseVisualStyleBackColor = false;
			this.aboutButton.Click += new System.EventHandler(this.AboutButton_Click);
			// 
			// userNameLabel
			// 
			this.userNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.userNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.userNameLabel.Location = new System.Drawing.Point(12, 42);
			this.userNameLabel.Name = "label1";
			this.userNameLabel.Size = new System.Drawing.Size(229, 26);
			this.userNameLabel.TabIndex = 0;
			this.userNameLabel.Text = "User name:";
			this.userNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// passwordLabel
			// 
			this.passwordLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.passwordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.passwordLabel.Location = new System.Drawing.Point(12, 73);
			this.passwordLabel.Name = "label2";
			this.passwordLabel.Size = new System.Drawing.Size(229, 24);
			this.passwordLabel.TabIndex = 1;
			this.passwordLabel.Text = "Password:";
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// proxyLabel
			// 
			this.proxyLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.proxyLabel.Location = new System.Drawing.Point(30, 464);
			this.proxyLabel.Name = "label4";
			this.proxyLabel.Size = new System.Drawing.Size(38, 16);
			this.proxyLabel.TabIndex = 3;
			this.proxyLabel.Text = "Proxy";
			this.proxyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.proxyLabel.Visible = false;
			// 
			// savePasswordCheckBox
			// 
			this.savePasswordCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.savePasswordCheckBox.Location = new System.Drawing.Point(12, 197);
			this.savePasswordCheckBox.Name = "SaveUsernameCheckBox";
			this.savePasswordCheckBox.Size = new System.Drawing.Size(216, 22);
			this.savePasswordCheckBox.TabIndex = 5;
			this.savePasswordCheckBox.Text = "Save password";
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.passwordTextBox.Location = new System.Drawing.Point(85, 75);
			this.passwordTextBox.Name = "PasswordBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(154, 26);
			this.passwordTextBox.TabIndex = 1;
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.userNameTextBox.Location = new System.Drawing.Point(85, 46);
            this.userNameTextBox.Name = "NameComboBox";
            this.userNameTextBox.Size = new System.Drawing.Size(154, 26);
            this.userNameTextBox.TabIndex = 0;
            // 
            // emptyLabel
            // 
            this.emptyLabel.Location = new System.Drawing.Point(0, 0);
            this.emptyLabel.Name = "label6";
            this.emptyLabel.Size = new System.Drawing.Size(100, 23);
            this.emptyLabel.TabIndex = 59;
            // 
            // connectToLabel
            // 
            this.connectToLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.connectToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.connectToLabel.Location = new System.Drawing.Point(12, 104);
            this.connectToLabel.Name = "label10";
            this.connectToLabel.Size = new System.Drawing.Size(226, 24);
            this.connectToLabel.TabIndex = 58;
            this.connectToLabel.Text = "Connect to:";
            this.connectToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // disclaimerTextBox
            // 
            this.disclaimerTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.disclaimerTextBox.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.disclaimerTextBox.Location = new System.Drawing.Point(247, 60);
            this.disclaimerTextBox.Name = "richTextBox1";
            this.disclaimerTextBox.ReadOnly = true;
            this.disclaimerTextBox.Size = new System.Drawing.Size(248, 114);
            this.disclaimerTextBox.TabIndex = 23;
            this.disclaimerTextBox.Text = "";
            // 
            // loginHelpLabel
            // 
            this.loginHelpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.loginHelpLabel.Location = new System.Drawing.Point(12, 151);
            this.loginHelpLabel.Name = "label11";
            this.loginHelpLabel.Size = new System.Drawing.Size(229, 46);
            this.loginHelpLabel.TabIndex = 57;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Location = new System.Drawing.Point(0, 0);
            this.logoPictureBox.Name = "pictureBox1";
            this.logoPictureBox.Size = new System.Drawing.Size(502, 38);
            this.logoPictureBox.TabIndex = 25;
            this.logoPictureBox.TabStop = false;
            // 
            // disclaimerCaptionLabel
            // 
            this.disclaimerCaptionLabel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.disclaimerCaptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.disclaimerCaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.disclaimerCaptionLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.disclaimerCaptionLabel.Location = new System.Drawing.Point(247, 42);
            this.disclaimerCaptionLabel.Name = "label12";
            this.disclaimerCaptionLabel.Size = new System.Drawing.Size(248, 20);
            this.disclaimerCaptionLabel.TabIndex = 26;
            this.disclaimerCaptionLabel.Text = "  Real Time Data Disclaimer  ";
            this.disclaimerCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // registrationLinkLabel
            // 
            this.registrationLinkLabel.Location = new System.Drawing.Point(12, 130);
            this.registrationLinkLabel.Name = "linkLabel1";
            this.registrationLinkLabel.Size = new System.Drawing.Size(111, 18);
            this.registrationLinkLabel.TabIndex = 60;
            this.registrationLinkLabel.TabStop = true;
            this.registrationLinkLabel.Text = "Registration...";
            this.registrationLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.registrationLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.RegistrationLinkLabel_LinkClicked);
            // 
            // setupButton
            // 
            this.setupButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.setupButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.setupButton.Location = new System.Drawing.Point(194, 106);
            this.setupButton.Name = "linkLabel2";
            this.setupButton.Size = new System.Drawing.Size(44, 20);
            this.setupButton.TabIndex = 61;
            this.setupButton.Text = "setup...";
            this.setupButton.Click += new System.EventHandler(this.SetupButton_Click);
            // 
            // errorLabel
            // 
            this.errorLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.errorLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.errorLabel.Location = new System.Drawing.Point(247, 177);
            this.errorLabel.Name = "label5";
            this.errorLabel.Size = new System.Drawing.Size(248, 15);
            this.errorLabel.TabIndex = 62;
            this.errorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.errorLabel.Visible = false;
            // 
            // forgotPasswordLinkLabel
            // 
            this.forgotPasswordLinkLabel.Location = new System.Drawing.Point(127, 130);
            this.forgotPasswordLinkLabel.Name = "linkLabel3";
            this.forgotPasswordLinkLabel.Size = new System.Drawing.Size(111, 18);
            this.forgotPasswordLinkLabel.TabIndex = 63;
            this.forgotPasswordLinkLabel.TabStop = true;
            this.forgotPasswordLinkLabel.Text = "Forgot password?";
            this.forgotPasswordLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.forgotPasswordLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ForgotPasswordLinkLabel_LinkClicked);
            // 
            // connectionsMenuButton
            // 
            this.connectionsMenuButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, FontStyle.Bold);
            this.connectionsMenuButton.Location = new System.Drawing.Point(171, 106);
            this.connectionsMenuButton.Name = "button2";
            this.connectionsMenuButton.Size = new System.Drawing.Size(22, 20);
            this.connectionsMenuButton.TabIndex = 65;
            this.connectionsMenuButton.Text = ">";
            this.connectionsMenuButton.UseVisualStyleBackColor = true;
            this.connectionsMenuButton.Click+=new EventHandler(ConnectionsMenuButton_Click);
            // 
            // connectionsTextBox
            // 
            this.connectionsTextBox.Location = new System.Drawing.Point(85, 106);
            this.connectionsTextBox.Name = "textBox1";
            this.connectionsTextBox.Size = new System.Drawing.Size(85, 26);
            this.connectionsTextBox.TabIndex = 64;
            // 
            // LoginScr
            // 
            this.ClientSize = new System.Drawing.Size(502, 225);
            this.Controls.Add(this.connectionsMenuButton);
            this.Controls.Add(this.connectionsTextBox);
            this.Controls.Add(this.forgotPasswordLinkLabel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.setupButton);
            this.Controls.Add(this.registrationLinkLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.aboutButton);
            this.Controls.Add(this.userNameTextBox);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.disclaimerCaptionLabel);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.loginHelpLabel);
            this.Controls.Add(this.disclaimerTextBox);
            this.Controls.Add(this.emptyLabel);
            this.Controls.Add(this.savePasswordCheckBox);
            this.Controls.Add(this.proxyLabel);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userNameLabel);
            this.Controls.Add(this.connectToLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginScr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.TopMost = true;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LoginScr_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Encrypt/decrypt password
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private String XorPassword(String value)
		{
			// Each UTF-8 byte is XORed with a fixed byte. GetXmlSettings stores the result, and
			// SetXmlSettings passes the stored value through this method again to get the text
			// back.
			byte[] XorByte;
			byte Base = (byte)85;
			XorByte = encoding.GetBytes( value );
			for(int i = 0; i< value.Length; i++)
				XorByte[i] = (byte)(XorByte[i] ^ Base);
			return encoding.GetString(XorByte);
		}
		
		/// <summary>
		/// Always returns a "login" element with a savelogin attribute of "True" or "False" and one
		/// "user" child. The child carries name and pass attributes only when the save box is
		/// checked, so an unchecked box saves no credentials.
		/// </summary>
		public System.Xml.XmlNode GetXmlSettings(System.Xml.XmlNode what)
		{
			XmlElement login = XmlSaverLoader.XMLCreator.CreateElement("login");
			// save settings of login/password
			login.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("savelogin"));
			string chb = savePasswordCheckBox.Checked.ToString();
			login.Attributes["savelogin"].Value = chb;
			
			XmlElement user = XmlSaverLoader.XMLCreator.CreateElement("user");
			if(savePasswordCheckBox.Checked)
			{
				user.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("name"));	
				user.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("pass"));	
				user.Attributes["name"].Value = userNameTextBox.Text;
				user.Attributes["pass"].Value = this.XorPassword(passwordTextBox.Text);
			}
			login.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(user, true));

			return login;
		}

		public void SetXmlSettings(System.Xml.XmlNode what)
		{
			// A null node leaves the controls unchanged; a missing or unreadable savelogin
			// attribute is swallowed, and the box keeps its current state.
			if(what != null)
			{
				try
				{
					// The comparison ignores case and surrounding spaces, so "True" written by
					// GetXmlSettings reads back as checked.
					savePasswordCheckBox.Checked = what.Attributes["savelogin"].Value.Trim().ToLower() == "true";
				}
				catch{}
				// get user login/password
				for(int i = 0; i < what.ChildNodes.Count; i++)
				{
					XmlNode node = what.ChildNodes[i];
					// If several "user" elements are present, each one overwrites the boxes, so
					// the last one wins; one that lacks name or pass is skipped by the empty
					// catch, though a name read before pass fails stays set.
					if(node.NodeType == XmlNodeType.Element && node.Name == "user")
					{
						try
						{
							userNameTextBox.Text = node.Attributes["name"].Value.Trim();
							this.passwordTextBox.Text = this.XorPassword(node.Attributes["pass"].Value);
						}
						catch
						{
						}
					}
				}
			}
		}

		private void LoginButton_Click( object sender, EventArgs  a )
		{
			Connect();
		}

		private void CancelButton_Click( object sender , EventArgs a )
		{
			// On the first launch, cancelling ends the whole application instead of just closing
			// the dialog.
			if(isFirstLaunch == true)
				Application.Exit();
			else
				this.Close();
		}

		private void LoginScr_HelpRequested(object sender, HelpEventArgs e)
		{
			com.bravoro.zendetro.util.Utils.help(NetTrader.getInstance(), "loggin"); 
		}

		private void Input_KeyPress(object sender, KeyPressEventArgs  a )
		{
			// Only a carriage return (the Enter key) triggers the login; other keys go through to
			// the control.
			if(a.KeyChar =='\r')
				this.LoginButton_Click(null, null);
		}

		private void AboutButton_Click(object sender, EventArgs e)
		{
			AboutScr.AboutScrShow(Const.getAppName());
		}

		private void RegistrationLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process myProcess = new Process();
			// Type "0" opens the configured registration address with the system shell; types "1"
			// and "2" run the registration wizard instead, and any other value does nothing.
			if(Const.getRegistrationType() == "0")
			{
                myProcess.StartInfo.FileName = Const.getRegistrationServer();
				myProcess.Start();
			}
			else if (Const.getRegistrationType() == "1" || Const.getRegistrationType() == "2")
			{
				RegistrationWizard rw = new RegistrationWizard();
				rw.ShowDialog();
				// A returned name or password is copied only when it has more than one character,
				// so a null, empty or one-character result leaves the box untouched.
				if(rw.loginName != null && rw.loginName.Length > 1)
					this.userNameTextBox.Text = rw.loginName;
				if(rw.pwd != null && rw.pwd.Length > 1)
					this.passwordTextBox.Text = rw.pwd;
			}
		}

		private void SetupButton_Click(object sender, EventArgs e)
		{
            ConnectionsManager cm = new ConnectionsManager(BaseApplication.App);
			// The proxy settings travel to and from ConnectionsManager in a Hashtable under fixed
			// keys. The casts below expect the manager to return the same key names and value
			// types.
			Hashtable ht = new Hashtable();
			ht["proxyEnabled"] = Utils.proxyEnabled;
			ht["proxyUser"] = Utils.proxyUser;
			ht["proxyPassword"] = Utils.proxyPassword;
			ht["proxyAddress"] = Utils.proxyServerURL;
			ht["proxyPort"] = Utils.proxyPort;
			ht["auMode"] = Utils.authorizationType;
			cm.SetProxySettings(ht);
			cm.TopMost = true;
			// The global proxy settings change only when the dialog ends with OK; any other result
			// discards the edits.
			if (cm.ShowDialog() == DialogResult.OK)
			{
				ht = cm.GetProxySettings();
				Utils.proxyEnabled = (bool)ht["proxyEnabled"];
				Utils.proxyUser = (string)ht["proxyUser"];
				Utils.proxyPassword = (string)ht["proxyPassword"];
				Utils.proxyServerURL = (string)ht["proxyAddress"];
				Utils.proxyPort = (int)ht["proxyPort"];
				Utils.authorizationType = (bool)ht["auMode"];
			}
		}

		private void ForgotPasswordLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process myProcess = new Process();
			myProcess.StartInfo.FileName = Const.getForgotPwd();
			myProcess.Start();
		}

        private void ConnectionsMenuButton_Click(object sender, EventArgs e)
        {
            // The popup is rebuilt on each click from the full connection list, and an item is
            // checked when its connection is in ActiveConnection.
            CustomToolStrip2 cm = new CustomToolStrip2();
            foreach(Connection c in BaseApplication.App.ConnectionList)
            {
                ToolStripMenuItem i = new ToolStripMenuItem(c.Name);
                i.Tag = c;
                i.Click += new EventHandler(ConnectionMenuItem_Click);
                i.Checked = BaseApplication.App.ConnectionList.ActiveConnection.Contains(c);
                cm.Items.Add(i);
            }
            cm.Show(Cursor.Position);
        }
        /// <summary>
        /// The credential boxes are enabled when at least one active connection has a feed that
        /// does not take the login and password. With useOneServer only the orders flag counts;
        /// otherwise any of orders, quotes or history does. With no active connection both boxes
        /// are disabled and the text is empty.
        /// </summary>
        private void UpdateConnectionState(ConnectionList connectionList)
        {
            string names = "";
            bool userNameEnabled = false;
            bool passwordEnabled = false;
            for (int index = 0; index < connectionList.ActiveConnection.Count; index++)
            {
                Connection connection = connectionList.ActiveConnection[index];
                if (connection.useOneServer)
                {
                    userNameEnabled |= !connection.OrdersUseLoginPwd;
                    passwordEnabled |= !connection.OrdersUseLoginPwd;
                }
                else
                {
                    userNameEnabled |= !connection.OrdersUseLoginPwd || !connection.QuotesUseLoginPwd || !connection.HistoryUseLoginPwd;
                    passwordEnabled |= !connection.OrdersUseLoginPwd || !connection.QuotesUseLoginPwd || !connection.HistoryUseLoginPwd;
                }
                names += connectionList.ActiveConnection[index].Name + ",";
            }
            // Removes the trailing separator: active connections "A" and "B" build "A,B," and end
            // as "A,B".
            if (names.Length > 0 && names[names.Length - 1] == ',')
                names = names.Remove(names.Length - 1);
            this.connectionsTextBox.Text = names;
            this.userNameTextBox.Enabled = userNameEnabled;
            this.passwordTextBox.Enabled = passwordEnabled;
        }
        private void ConnectionMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem parentStrip = sender as ToolStripMenuItem;
            if (parentStrip != null)
            {
                ConnectionList cl = BaseApplication.App.ConnectionList;
                // With multi-connection allowed, a click toggles only that connection in or out of
                // ActiveConnection. Otherwise every item is unchecked, the list is cleared, and
                // the clicked connection becomes the only active one.
                if (BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_MULTI_CONNECTION", null))
                {
                    parentStrip.Checked=!parentStrip.Checked;
                    Connection thisconn = parentStrip.Tag as Connection;
                    if(thisconn!=null)
                        if (parentStrip.Checked)
                            cl.ActiveConnection.Add(thisconn);
                        else
                            cl.ActiveConnection.Remove(thisconn);
                }
                else
                {
                    foreach (ToolStripMenuItem i in parentStrip.Owner.Items)
                        i.Checked = false;
                    cl.ActiveConnection.Clear();
                    parentStrip.Checked = true;
                    cl.ActiveConnection.Add((Connection)parentStrip.Tag);
                }
                UpdateConnectionState(cl);
            }
        }
	}
}
