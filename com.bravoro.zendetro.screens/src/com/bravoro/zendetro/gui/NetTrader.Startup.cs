/*
 * Startup half of the main trading window. A static constructor maps report types to sound files.
 * getInstance creates the single window and subscribes it to the shared data cache's events.
 * initialize builds the layout, loads the locale and saved properties, restores the last workspace
 * and starts a 100 ms UI timer. A license check sends machine data and a key to a licensing
 * service; if the reply does not match, it asks on the UI thread for a new key, which is then
 * checked again. Each cache event handler re-posts itself with BeginInvoke when called off the UI
 * thread, so controls are only touched there.
 */
using System;
using System.Management;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;

using com.bravoro.zendetro.util;

using System.Collections;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Forms;


namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader: DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
	{
        static NetTrader()
        {
        	// Keys are "snd#" followed by the report type. The buy and sell variants of each event
        	// share a sound file, and removing an order plays the same file as creating one.
        	Utils.playReportSoundFileNames["snd#" + Report.POS_ROLLBACK_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MODIFY_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_LIMIT_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_MARKET_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_STOP_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MUTUAL_OPEN_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MUTUAL_CLOSE_BUY] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_LIMIT_BUY] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_MARKET_BUY] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_STOP_BUY] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_CLOSE_ORDER_STOP_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_CLOSE_ORDER_LIMIT_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_OPEN_ORDER_STOP_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_OPEN_ORDER_LIMIT_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_OPEN_ORDER_STOP_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_OPEN_ORDER_LIMIT_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_CLOSE_ORDER_LIMIT_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_CLOSE_ORDER_STOP_BUY] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_CLOSE_ORDER_STOP_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_CLOSE_ORDER_LIMIT_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_OPEN_ORDER_STOP_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_OPEN_ORDER_LIMIT_BUY] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MARGIN]="sounds\\margin.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MARGIN_NOT_ENOUGHT]="sounds\\warning.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_ROLLBACK_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MODIFY_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_LIMIT_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_MARKET_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_OPEN_STOP_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MUTUAL_OPEN_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_MUTUAL_CLOSE_SELL] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_LIMIT_SELL] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_MARKET_SELL] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.POS_CLOSE_STOP_SELL] = "sounds\\close.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_CLOSE_ORDER_STOP_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_CLOSE_ORDER_LIMIT_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_OPEN_ORDER_STOP_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.CREATE_OPEN_ORDER_LIMIT_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_OPEN_ORDER_STOP_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_OPEN_ORDER_LIMIT_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_CLOSE_ORDER_LIMIT_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.MODIFY_CLOSE_ORDER_STOP_SELL] = "sounds\\event.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_CLOSE_ORDER_STOP_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_CLOSE_ORDER_LIMIT_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_OPEN_ORDER_STOP_SELL] = "sounds\\open.wav";
        	Utils.playReportSoundFileNames["snd#" + Report.REMOVE_OPEN_ORDER_LIMIT_SELL] = "sounds\\open.wav";
        }

		public string GetMACAddress()
		{
			// Takes the MAC address of the first IP-enabled adapter that WMI lists and removes its
			// colons. It returns an empty string when no adapter is IP-enabled. Every management
			// object is disposed, including those after the match.
			ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection moc = mc.GetInstances();
			String MACAddress = String.Empty;
			foreach(ManagementObject mo in moc)
			{
				if(MACAddress == String.Empty)
				{
					if((bool)mo["IPEnabled"] == true)
					{
						MACAddress = mo["MacAddress"].ToString();
					}
				}
				mo.Dispose();
			}
			
			MACAddress = MACAddress.Replace(":","");
			return(MACAddress);
		}
		public string GetIPAddress()
		{
		    string strHostName = "";
		    // Returns the first address that DNS lists for this machine's host name. The host name
		    // is also written to the console, and an empty address list makes the indexing throw.
		    strHostName = System.Net.Dns.GetHostName();
		    Console.WriteLine("Local Machine's Host Name: " + strHostName);
		    IPHostEntry ipEntry = System.Net.Dns.GetHostByName(strHostName);
		    IPAddress [] addr = ipEntry.AddressList;
		    return addr[0].ToString();
		} 
        
		public int getPCCode()
		{
			// Folds the MAC text followed by the IP text into one int. At even positions it adds
			// the char code times (i+1). At other positions divisible by 3 it multiplies by
			// code+i, at others divisible by 5 by code-i, and elsewhere it adds the code squared.
			// Int arithmetic wraps on overflow in the default unchecked context. Example for "AB":
			// i=0 adds 65*1=65, i=1 adds 66*66=4356, giving 4421.
			string s1=GetMACAddress();
			string s2=GetIPAddress();
			
			string s=s1+s2;
			int sum=0;
			
			for(int i=0; i<s.Length; i++)
			{
				if(i%2==0)
				{
					sum+=s[i]*(i+1);
				}
				else if(i%3==0)
				{
					sum*=s[i]+i;
				}
				else if(i%5==0)	
				{
					sum*=s[i]-i;
				}
				else 
				{
					sum+=s[i]*s[i];
				}
			}
			
			return Math.Abs(sum);
		}
		
		void ValidateLicense(object licenseKeyArg){
			
			// With no key passed in (the stored-key path), the check waits three minutes before it
			// starts.
			if(licenseKeyArg==null){
				Thread.Sleep(180000);
			}
			
			
            string ret="true";
            // Any exception, including a network failure, ends the check silently: nothing is
            // prompted and nothing is saved.
            try {
				string vendorUrl=App.ConnectionList.ActiveConnection[0].OrdersVendorId;
 
                DateTime dt1=DateTime.Now;
                long dt=dt1.Ticks/10000000;
                long testNum1=(long)(dt/(vendorUrl.Length+335)/(Const.CopyrightString.Length+198)*((int)(1000d*new Random().NextDouble())+131)*0.93455671);
                long testNum=testNum1/(vendorUrl.Length+78)/(Utils.Serial.Length+33)/(Const.CopyrightString.Length+27)*7306719;
                
                string licenseKey="";
                
                // A key passed in from the prompt takes priority. Otherwise the key stored in
                // license.dat is used, and a read failure is logged and leaves the key empty.
                if(licenseKeyArg!=null){
                
                	licenseKey=licenseKeyArg.ToString();
                	
                }else{
                	try{
	                	if(File.Exists(FilesHelper.defDir+"license.dat")){
	                		licenseKey=File.ReadAllText(FilesHelper.defDir+"license.dat");
	                	}
                	}catch{
                		Utils.log("Fail to load license file!");
                	}
                }

                Uri address= new Uri("http://licensing.example/downloads/getaccessnet.php?server="+Utils.serverURL+"&&appname="+Const.getAppName()+"&&copyright="+Const.CopyrightString+"&&vendor="+vendorUrl+"&&version"+Utils.curVersion+"&&serial"+Utils.Serial+"&&key="+testNum1+"&&mac="+GetMACAddress()+"&&pccode="+getPCCode()+"&&lkey="+licenseKey);

                Uri myUri = address;
                HttpWebRequest request2 = (HttpWebRequest)WebRequest.Create(myUri);

                if(Utils.proxyEnabled)
                {
                    request2.Proxy=new WebProxy("http://"+Utils.proxyServerURL+":"+Utils.proxyPort, true);
                }

                request2.ContentType = "application/text";
                request2.Timeout=200000;
				// This second proxy assignment replaces the one above, adding credentials when a
				// proxy user name is set.
				if(Utils.proxyEnabled){
					WebProxy myProxy=new WebProxy("http://"+Utils.proxyServerURL+":"+Utils.proxyPort, true);
					if(Utils.proxyUser.Length>0){
						NetworkCredential myCreds = new NetworkCredential(Utils.proxyUser, Utils.proxyPassword);
						myProxy.Credentials = myCreds;	
					}
					request2.Proxy = myProxy;
				}
                
                
                Stream sstr = request2.GetResponse().GetResponseStream();
                int ch;
                
                String xml="";

                // The reply is read one byte at a time and each byte is taken as one character, so
                // only single-byte text arrives unchanged.
                while ((ch = sstr.ReadByte()) != -1)
                {
                    xml += (char)ch;
                }
                ret = xml.ToString().Trim();
                sstr.Close();
                // A reply without testNum's digits posts the key prompt to the UI thread; the
                // prompt only happens when the check runs off that thread. A matching reply saves
                // the key that was used to license.dat, so the next start reuses it.
                if(ret.IndexOf(testNum.ToString())==-1){
                	
                    if (InvokeRequired)
					{

						this.BeginInvoke(new StringStringHandler(PromptForLicense), new object[] { licenseKey, getPCCode().ToString() });
						return;
					}
                }else{
                	try{
                		File.WriteAllText(FilesHelper.defDir+"license.dat", licenseKey);
                	}catch{
                		Utils.log("Fail to save license file!");
                	}
                }
            } catch (Exception){
            }
		}

		void PromptForLicense(string licenseKey, string pcCode)
		{
			
			// The invalid-key message box only appears while isPopulated is false; the
			// registration dialog follows either way.
			if(!isPopulated)
				MessageBox.Show(Resources.getResource("license.invalidLicenseKey"), Resources.getResource("license.licenseKey"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

			string newKey = RegScreen.ShowModal(licenseKey, pcCode);

			// A null result exits the application. Otherwise the new key is checked on a worker
			// item, which skips the three-minute wait because a key is passed in.
			if (newKey==null)
				Application.Exit(); else
				SeparateThread.QueueUserWorkItem(new WaitCallback(ValidateLicense), newKey);
			
			isPopulated=false;
		}
        
        public virtual IGraphObjectProvider[] GraphObjectsController(String symbol)
		{
			
			// Collects the graph-object controllers of the chart panels in the active workspace. A
			// null or empty symbol matches every chart; any other symbol must equal the chart's
			// symbol exactly. When nothing matches, the result is an empty array.
			ArrayList res=new ArrayList();
			
			if(symbol==null){//every one
				symbol="";
			}
			
			foreach( object panel in ActiveWorkSpace.Panels )
			{
				ChartPanel ch=panel as ChartPanel;
				
				if(ch!= null){
					
					if(symbol=="" || symbol==ch.getSymbol()){
						res.Add(ch.GraphObjectsController);
					}
				}
			}
			return (IGraphObjectProvider[])res.ToArray(typeof(IGraphObjectProvider));
		}
		
		protected virtual bool EnterSystem()
        {
        	
        	// login reports through the ref flag whether to shut down, so true here means the user
        	// entered the system.
        	TradePanel.TradePanelInstance.login(ref shutDown, true);
        	
            return !shutDown;

        }

		void OnServicesPropertyChanged(BaseDataCache sender, string name, object value)
		{
			if (InvokeRequired)
			{
				this.BeginInvoke(new AddPropertyDelegate(OnServicesPropertyChanged), new object[] { sender, name, value });
				return;
			}

			try
			{
				// Only for users allowed FUNCTION_SERVICESADMIN. Either property marks the server
				// as stopped when its value is "true" in any case, and as started for anything
				// else, including null. The status bar shows the lowercased value, and any
				// exception is swallowed.
				if(App.MultiDataCache.isAllowed("FUNCTION_SERVICESADMIN",null)){
					if(name=="quotes.skipQuotes" || name=="autobroker.suspended"){
						string state=value!=null ? value.ToString().ToLower() : "";
						setServerStarted(!(state=="true"));
						if(statusBar!=null && statusBar.MessagePanel!=null){
							statusBar.MessagePanel.Text=state;
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}

        public static NetTrader getInstance()
        {
            // Handlers are subscribed only when the instance is created, so later calls return the
            // same window without adding them again.
            if (instance == null)
            {
                instance = new NetTrader();
				instance.App.MultiDataCache.OnAddPropertyEvent += instance.OnServicesPropertyChanged;
                instance.App.MultiDataCache.MessagesManager.NewMessage+=new NewMessageHandler(instance.MessagesManager_NewMessage);
                instance.App.MultiDataCache.OnAddInstrumentEvent+=instance.MultiDataCache_OnAddInstrumentEvent;
                instance.App.MultiDataCache.OnLoad+=instance.MultiDataCache_OnLoad;
                instance.App.MultiDataCache.OnServerMessage+=instance.MultiDataCache_OnServerMessage;
            }
            return instance;
        }
       	
		public void MultiDataCache_OnServerMessage(string text){
		   if (InvokeRequired)
            {
                this.BeginInvoke(new StringHandler(MultiDataCache_OnServerMessage), new object[] { text });
                return;
            }
            

			// Shows the server's refusal text under the title "Refused", on the UI thread.
			ConfirmationScreen.ShowMessage("Refused",text);
		}
       
		
       public void MessagesManager_NewMessage(object sender){
        // The sender is cast before marshalling, so the re-posted call receives the same
        // MessageInfo.
        MessageInfo message = (MessageInfo)sender;

        if (InvokeRequired)
        {
            this.BeginInvoke(new NewMessageHandler(MessagesManager_NewMessage), new object[] {message});
            return;
        }        
        
        
		if(menuStrip1!=null && menuStrip1.InvokeRequired){
			menuStrip1.BeginInvoke(new NewMessageHandler(MessagesManager_NewMessage), new object[] { message });
			return;
		}

        WorkSpace w =ActiveWorkSpace;

        // A chat opens only when the active workspace has no message panel. A non-trader gets a
        // chat with the user whose id is the message's Pin, and no chat if that user is unknown. A
        // trader gets the default chat.
        if(w!=null && !w.IsMessagePanelPresent()){
        	if(BaseApplication.App.MultiDataCache.MessagesManager.ConstIsTrader==false){
        		
        		User ft=App.MultiDataCache.getUserById(message.Pin);
        		
        		if(ft!=null){
					MessagesPanel.CreateChat(new List<User>(new User[]{ft}));
        		}
        		
        	}else{
				MessagesPanel.CreateChat();
        	}        
        }
    }
		  
     	public void MultiDataCache_OnAddInstrumentEvent(BaseDataCache sender, IInstrument instr)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new OnAddInstrumentDelegate(MultiDataCache_OnAddInstrumentEvent), new object[] { sender, instr });
                return;
            }

            // Adds a new instrument's name to the lookup only once, and does nothing before the
            // lookup exists.
            if(null!=instrumentLookup && 
			   !instrumentLookup.Lookup.Combo.Items.Contains(instr.Name))
            {
                instrumentLookup.Lookup.Combo.Items.Add(instr.Name);
            }
        }

		void HandleDisconnect(object sender, System.EventArgs e)
		{
		}

		public void App_OnConnect(object sender, System.EventArgs e)
		{
			// Errors while refreshing the buttons and connect panels are swallowed.
			try
			{
				if (InvokeRequired)
					{
						BeginInvoke(new EventHandler(App_OnConnect), new object[] { sender, e });
					}
				else
				{
					UpdateButtons();
					statusBar.SetConnectPanels(App.ConnectionList);
				}
			}
			catch(System.Exception)
			{
			}
		}


        public virtual void InitializeLocale()
        {
            setLocale(XmlSaverLoader.Get("properties"));	
        }
	    public virtual void initialize(BaseStarter starter)
        {
            
			// The layout is built first because later steps fill its menus, status bar and
			// toolbars.
			BuildMainLayout();
            
            
            MinimumSize = new System.Drawing.Size(450, 450);
            App.DataStreamHolder = this;
            App.OnConnect += new System.EventHandler(this.App_OnConnect);
            App.OnDisconnect += new System.EventHandler(this.HandleDisconnect);
            
          	// If loading the locale or saved properties fails, the window is maximized and the
          	// stack trace is logged instead of startup stopping.
          	try{
              
				cachedProperties = new ArrayList();
                InitializeLocale();
                XmlNode lastPropertiesState = XmlSaverLoader.Get("properties");
                
                if (lastPropertiesState != null)
				{
                   xmlProperties = lastPropertiesState;
				}
                
            }
            catch (System.Exception de)
            {
                 WindowState = FormWindowState.Maximized;
            	 Utils.log(de.StackTrace);
            }                   
            
            // The TradePanel is constructed here, before TradePanel.TradePanelInstance is used for
            // the closing handler below.
            new TradePanel(App);
            
            ApplyBrandingImages();

            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            
            this.Closing+= new System.ComponentModel.CancelEventHandler(this.MainFrame_Closing);
			Resize+=OnResizeSaveSize;
			Move+=OnMoveSaveLocation;
			FWSMgrSettings = XmlSaverLoader.Get("workspaseMgr");
            
            RegisterToolStrips();
            
            statusBar.SetConnectPanels(App.ConnectionList);
           
            ClosingHandler+=new CancelEventHandler(TradePanel.TradePanelInstance.MainMenu_Addpanels);
            
            internationalize();
            initMainMenuImages();
            FillDefLayoutsMenu();
            FillStylesMenu();
            FillToolbarsMenu();
            
            menuScreens.Visible=true;
            
            // The reports menu shows only when reports are allowed and at least one allowed report
            // exists.
            mainMenu_reports.Visible=App.MultiDataCache.isAllowed("FUNCTION_REPORT",null) && App.MultiDataCache.AllowedReports.Count>0;

                        
            // The restored workspace's loads and quotes are handed to this window, so it takes the
            // GUI invoker role, with a handle of its own, before the restore.
            CreateHandle();
            App.MainGUIInvoker = this;
            LoadLastWorkspace();
            
            Text=ThisProgramName;
            mainProgramStyle=Style;
            SaveIniConnectionSettings();
            WorkspaceMenuItem4.Visible=null!=BaseApplication.configXML;
            
            App.MultiDataCache.AccountsGroupManager.UpdateAccountGroups+=UpdateAccountGroupLookup;
            App.MultiDataCache.AddMultiInstrument+=AddInstrumentToLookup;
            App.MultiDataCache.RemoveMultiInstrument+=RemoveInstrumentFromLookup;
            App.MultiDataCache.RenameMultiInstrumentEvent+=RenameInstrumentInLookup;
            
            // The refresh timer starts last, after every subscription is in place.
            setStatusText("Loading data...");
            startUpdatePanelThread();
		}

		void SaveIniConnectionSettings()
		{
			// Rewrites the connectionList and login elements of the ini file in the program's
			// APPDATA folder with the current settings. Any error is logged and the file is left
			// as it was.
			try
			{
				XmlNode connectionSettings=App.ConnectionList.XmlSettings;
				XmlNode loginSettings=PrepareXmlConnectionSettings(Utils.xmlConnectionSettings);
				string dir=Environment.GetEnvironmentVariable("APPDATA")+"\\"+Const.defaultDirTrader+"\\";
				XmlDocument doc=new XmlDocument();
				// A null resolver stops external entities and DTDs from being fetched while the
				// file loads.
				doc.XmlResolver=null;
				doc.Load(dir+BaseApplication.App.IniFileName);
				// Only the first protrader element is processed. If there is none, the indexer
				// gives null and the failure ends up in the catch.
				XmlNode root=doc.GetElementsByTagName("protrader")[0];
				
				for(int i=0;i<root.ChildNodes.Count;i++){
					XmlNode node=root.ChildNodes[i];
					
					if(node.Name=="connectionList"){
						node.InnerXml=connectionSettings.InnerXml;
						if(node.Attributes["activeConnection"]!=null && connectionSettings.Attributes["activeConnection"]!=null){
							node.Attributes["activeConnection"].Value=connectionSettings.Attributes["activeConnection"].Value;
						}
					}
					
					if(node.Name=="login"){
						node.InnerXml=loginSettings.InnerXml;
						// Only attributes the file already has are updated; attributes that exist
						// only in the settings are not added.
						for(int j=0;j<loginSettings.Attributes.Count;j++){
							if(node.Attributes[loginSettings.Attributes[j].Name]!=null){
								node.Attributes[loginSettings.Attributes[j].Name].Value=loginSettings.Attributes[j].Value;
							}
						}
					}
				}
				
				doc.Save(dir+BaseApplication.App.IniFileName);
			}
			catch(Exception ex)
			{
				Utils.log("NetTrader::initialize() error. Can not replace program.ini. "+ex.Message);
			}
		}

		void RenameInstrumentInLookup(string s, string s1)
		{
			
			// Removes the old name and adds the new one unless it is already present. If the new
			// name was already listed, the list just loses the old one.
			if(instrumentLookup.Lookup.Combo.Items.Contains(s)){
				instrumentLookup.Lookup.Combo.Items.Remove(s);
			}
			
			if(!instrumentLookup.Lookup.Combo.Items.Contains(s1)){
				instrumentLookup.Lookup.Combo.Items.Add(s1);
			}
			
		}

		void UpdateAccountGroupLookup(List<string> removed,List<string> added)
		{
			
			// Groups show in brackets, so group G appears as "[G]". Each added group goes to the
			// top unless already present, so adding A and then B leaves [B] above [A].
			for(int i=0;i<added.Count;i++){
				
				if(!accountGroupLookup.Lookup.Combo.Items.Contains("["+added[i]+"]"))
           		 	accountGroupLookup.Lookup.Combo.Items.Insert(0,"["+added[i]+"]");
			}
			
			// Removing a group that is not listed does nothing.
			for(int i=0;i<removed.Count;i++){
				accountGroupLookup.Lookup.Combo.Items.Remove("["+removed[i]+"]");
			}
			
			
		}

		void RemoveInstrumentFromLookup(string name)
		{
			if(instrumentLookup.Lookup.Combo.Items.Contains(name)){
				instrumentLookup.Lookup.Combo.Items.Remove(name);
			}
		}

	 	void AddInstrumentToLookup(string name)
		{
			if(!instrumentLookup.Lookup.Combo.Items.Contains(name))
           		 instrumentLookup.Lookup.Combo.Items.Add(name);
		}
        
		public virtual void startUpdatePanelThread()
        {
			// The null check keeps a single timer across repeated calls. A WinForms timer ticks on
			// the UI thread, every 100 ms, into OnTimerTick.
			if (refreshTimer == null)
			{
                refreshTimer = new System.Windows.Forms.Timer();
				refreshTimer.Interval = 100;
				refreshTimer.Tick += new System.EventHandler(OnTimerTick);
				refreshTimer.Start();
				Utils.log("Update panel thread has been started. ");
			}                        
        }

        protected override void Dispose(bool disposing)
		{
        	// The timer is stopped and disposed before the form is torn down, so no tick runs
        	// against a disposed window. Errors from the base disposal are swallowed.
        	StopUpdateTimer(false);
			try{
        		base.Dispose(disposing);
        	}catch(Exception){}
		}
        
        void StopUpdateTimer(bool keepRunning)
		{
			// With keepRunning true, nothing is stopped.
			if(!keepRunning && refreshTimer!=null){
				refreshTimer.Stop();
				refreshTimer.Dispose();
			}
		}
                          
       	void TickStatusBar(){
			// Skipped while the status bar has not been built yet.
			if (statusBar!=null)
			statusBar.Tick();                           
		}
    }	
}
