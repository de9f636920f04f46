/*
 * Provides a base login form that hides a connection named TESTER, authorizes the user against the
 * trading servers, and saves or restores the login as XML. Subclasses supply the real Login,
 * Password and SaveUser values and the WaitMode, ConnectionProgress and Localize behaviour; the
 * base versions return null or false, ignore assignments and do nothing. Pressing Enter runs
 * Connect, which closes the form with DialogResult.OK on success and keeps it open after any
 * failure message.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using System.Xml;
using System.Text;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.controls.screen;


namespace com.bravoro.zendetro.gui.screen
{
	public class LoginScreenBase : Form
	{
		protected ConnectionList FConnectList;
		protected MultiDataCache FDataCache;
        protected bool builderMode = false;
        /// <summary>
        /// Holds the TESTER connection once the constructor has removed it from the visible lists;
        /// it stays null when no such connection exists.
        /// </summary>
        protected Connection builderConnection;
        protected System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
		
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected virtual string Login
		{
			get
			{
				return null;
			}
			set 
			{
			}
		}
		protected virtual string Password
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		protected virtual bool SaveUser
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

        public virtual void BuilderMode()
        {
            builderMode = true;
        }
		

        
		public LoginScreenBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public LoginScreenBase(ConnectionList connList, MultiDataCache dataCache,bool builderMode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
            FConnectList = connList;

            // A connection named TESTER is remembered and taken out of the list. Any TESTER entry
            // in ActiveConnection is then captured and removed as well, so it does not appear
            // among the user's connections.
            if (FConnectList.Contains("TESTER"))
            {
                builderConnection = FConnectList["TESTER"];
                FConnectList.Remove("TESTER");
            }

            for (int i = 0; i < FConnectList.ActiveConnection.Count; i++)
            {
                if (FConnectList.ActiveConnection[i].Name == "TESTER")//hide connection with rights as in tester
                {
                    builderConnection = FConnectList.ActiveConnection[i];
                    break;
                }
            }
            if (builderConnection != null)//и удаляем их из мест где могут быть видны
            {
                if (FConnectList.ActiveConnection.Contains(builderConnection))
                {
                    FConnectList.ActiveConnection.Remove(builderConnection);
                }
            }


            // Runs after the hiding step, so it sees the reduced active list. With no active
            // connection left, the first entry of FList becomes active; an empty list leaves the
            // active list empty.
            if (FConnectList.ActiveConnection.Count == 0 && FConnectList.Count > 0)
                FConnectList.ActiveConnection.Add((Connection)FConnectList.FList[0]);
			
			FDataCache = dataCache;

            // The parameter shadows the builderMode field, and the field is set only through
            // BuilderMode, which subclasses may override.
            if (builderMode)
            {
                BuilderMode();
            }
		}

        /// <summary>
        /// Check user and passord on all trading servers
        /// Exit this methods when all connection failed or when at least one connection is ok
        /// </summary>
        protected virtual void Connect()
        {
            WaitMode(true);
            
            // First of all - disconnect all connection and then authorize on all server wich
            // user have access
            FConnectList.DisconnectAll();            
            FConnectList.ApplyLoginPassword(Login, Password);
            ConnectionProgress("Start connecting...");

            // A null result skips every check below and counts as success. A connection whose
            // ConnectedTrades is "connected.ok" also leads to BeginConnect and the same successful
            // close. Any other state is reported, and the form stays open.
            Connection connectionFailAuthorize = FConnectList.StartConnect();

            if (connectionFailAuthorize != null)
            {
                if (connectionFailAuthorize.ConnectedTrades == "connected.ok")
                {
                    // get data from server
                    ConnectionProgress("Connecting finished succefully");
                    FConnectList.BeginConnect();            
                }
                else
                {
                    // Wait mode ends before any message box is shown, including on the
                    // password-change path.
                    WaitMode(false);

                    string errorTitle = "msg_box.error";
                    MessageBoxIcon errorIcon = MessageBoxIcon.Error;

                    string TradesLastError = connectionFailAuthorize.TradesLastError;

                    if (TradesLastError == "password.expired")
                    {
                        MessageBox.Show(Resources.getResource("The password has been reset or expired and needs to be changed."),
                            Resources.getResource("Connection "+connectionFailAuthorize.Name),
                            MessageBoxButtons.OK);

                        ChangePassScr1 changePassScr1 = new ChangePassScr1(connectionFailAuthorize.GetOrderServerConnectParams(),
                            connectionFailAuthorize.OrderStream);
                        changePassScr1.ShowDialog();
                        // Clearing Password and returning leaves the form open for another
                        // attempt.
                        Password = "";                                        
                        return;
                    }

                    // Example: a null error shows the "Unknown Reason" resource. An error
                    // containing "User not found" is replaced by the generic invalid-credentials
                    // text, and one containing "contact support" keeps its text but gets the
                    // Information title and an exclamation icon. The two substring checks run
                    // independently.
                    string text = Resources.getResource( TradesLastError ==null ? "Unknown Reason" : TradesLastError);

                    if (TradesLastError != null && TradesLastError.IndexOf("User not found") > -1)
                    {
                        text = Resources.getResource("User not found or invalid password");
                    }

                    if (TradesLastError != null && TradesLastError.IndexOf("contact support") > -1)
                    {
                        errorTitle = "Information";
                        errorIcon = MessageBoxIcon.Exclamation;
                    }

                    MessageBox.Show(
                        text,
                        Resources.getResource(errorTitle), MessageBoxButtons.OK, errorIcon);
                    
                    return;
                }
            }
            WaitMode(false);
            // Reached only when StartConnect returned null or a connection reporting connected.ok.
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void WaitMode(bool state)
        {
            
        }

        protected virtual void ShowHelp()
        {
            Utils.help(NetTrader.getInstance(), "loggin");
        }

        protected virtual void ShowAbout()
        {
            AboutScr.AboutScrShow(Const.getAppName());
        }

        protected virtual void ShowConnectionManager()
        {


            ConnectionsManager manager = new ConnectionsManager(BaseApplication.App);
            // Proxy settings travel from the static Utils fields into a Hashtable and back. On OK,
            // the returned table must hold all six keys with the same types, because the casts
            // below throw otherwise; for example, unboxing a missing proxyPort fails.
            Hashtable ht = new Hashtable();

            ht["proxyEnabled"] = Utils.proxyEnabled;
            ht["proxyUser"] = Utils.proxyUser;
            ht["proxyPassword"] = Utils.proxyPassword;
            ht["proxyAddress"] = Utils.proxyServerURL;
            ht["proxyPort"] = Utils.proxyPort;
            ht["auMode"] = Utils.authorizationType;


            manager.SetProxySettings(ht);

            if (manager.ShowDialog() == DialogResult.OK)
            {
                ht = manager.GetProxySettings();

                Utils.proxyEnabled = (bool) ht["proxyEnabled"];
                Utils.proxyUser = (string) ht["proxyUser"];
                Utils.proxyPassword = (string) ht["proxyPassword"];
                Utils.proxyServerURL = (string) ht["proxyAddress"];
                Utils.proxyPort = (int) ht["proxyPort"];
                Utils.authorizationType = (bool)ht["auMode"];
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter is consumed and starts Connect without reaching the base handler; other keys
            // go to the base as usual.
            if(e.KeyChar=='\r')
            {
                Connect();
            } else
                base.OnKeyPress (e);
        }

		public virtual void Localize()
		{
		}

        /// <summary>
        /// Masks each UTF-8 byte by XOR with a fixed key. The operation is its own inverse, so
        /// GetXmlSettings and SetXmlSettings use the same call. Example: 'a' (0x61) XOR 0x55 gives
        /// 0x34, which is '4', and masking '4' again gives back 'a'. ASCII input stays ASCII
        /// because the key's top bit is clear.
        /// </summary>
        protected string ScriptPassword(string what)
        {
            Byte[] bytes;
            Byte key = 0x55;
            
            bytes = utf8.GetBytes(what);

            for (int i = 0; i < what.Length; i++)
            {
                bytes[i] = (byte)((int)(bytes[i]) ^ (int)(key));
            }

            return utf8.GetString(bytes);
        }

        public virtual XmlNode GetXmlSettings()
        {
            // Always emits a login element with a savelogin attribute and one user child. The
            // child stays empty unless SaveUser is true; then it gets a name, and it gets a masked
            // pass only when Const.isAllowStorePassword() also allows it.
            XmlElement storage = XMLCreator.CreateElement("login");
            
            storage.Attributes.Append(XMLCreator.CreateAttribute("savelogin"));

            String bl = this.SaveUser.ToString();
            storage.Attributes["savelogin"].Value = bl;

            XmlElement usr = XMLCreator.CreateElement("user");
            if (this.SaveUser)
            {

                usr.Attributes.Append(XMLCreator.CreateAttribute("name"));
                usr.Attributes["name"].Value = this.Login;

                if (Const.isAllowStorePassword())
                {
                    usr.Attributes.Append(XMLCreator.CreateAttribute("pass"));
                    usr.Attributes["pass"].Value = this.ScriptPassword(this.Password);
                }
            }
            storage.AppendChild(XMLCreator.ImportNode(usr, true));
            return storage;
        }

        public virtual void SetXmlSettings(XmlNode what)
        {
            if (what == null)
            {
                return;
            }

            try
            {
              // The match is trimmed and case-insensitive: "True" or " true " enable saving, and
              // any other text disables it. A missing attribute throws into the empty catch, which
              // leaves SaveUser unchanged.
              this.SaveUser = what.Attributes[ "savelogin" ].Value.Trim().ToLower() == "true" ? true : false;
            }
            catch
            {
            
            }

            // Only element children named user are read. If several exist, later ones overwrite
            // values set by earlier ones, and an exception inside one is swallowed so the rest
            // still load.
            for (int i = 0; i < what.ChildNodes.Count; i++)
            {
                XmlNode xn = what.ChildNodes[i];
                if (xn.NodeType == XmlNodeType.Element && xn.Name == "user")
                {

                    try
                    {
                        if (xn.Attributes["name"] != null)
                            this.Login = xn.Attributes["name"].Value.Trim();

                        // The stored pass is unmasked with the same ScriptPassword call that
                        // masked it, and only while storing passwords is allowed.
                        if (Const.isAllowStorePassword() && xn.Attributes["pass"] != null)
                            this.Password = ScriptPassword(xn.Attributes["pass"].Value);
                    }
                    catch
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Show information, wait! Connecting to trade servers...or somthing like that
        /// </summary>
        /// <param name="message">Message</param>
        protected virtual void ConnectionProgress(string message)
        {
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the designer container only on explicit disposal; base.Dispose runs in both
			// cases.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			// 
			// LoginScreenBase
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "LoginScreenBase";

		}
		#endregion
	}
}
