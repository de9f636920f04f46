/*
 * Keeps the main trading window's toolbars, panels and branding in step with connection and cache
 * state, and drives an external update agent process. A timer handler counts ticks and does its
 * work on every seventh one. If the load callback has queued data caches, it hands them to
 * onLoadCache on the UI thread. Otherwise it rebuilds the branding layout when a worker has
 * flagged it, synchronizes the cache, checks whether an update check is due and refreshes the
 * panels. The update flow runs AutomaticUpdateAgent.exe with checkUpdate, then, if the user
 * agrees, with update on the same Process object, and may finally replace the agent and close the
 * window for a reload. The fields updater, downloadInProgress, checkRequested and isConnectPending
 * carry that flow's state between the exit handlers and prompt callbacks; the end-of-flow handlers
 * dispose the process and clear them.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using com.bravoro.zendetro; 
using com.bravoro.zendetro.util; 
using com.bravoro.zendetro.commons; 
using com.bravoro.zendetro.commons.connection; 
using com.bravoro.zendetro.message; 
using com.bravoro.zendetro.controls.element; 
using com.bravoro.zendetro.gui; 
using com.bravoro.zendetro.xmlmessage; 

namespace com.bravoro.zendetro.gui {
	public partial class NetTrader : Crownwood.DotNetMagic.Forms.DotNetMagicForm, com.bravoro.zendetro.util.ICaller, IDataStreamHolder, IMessageFilter {

        /// <summary>
        /// Toolbar and menu state comes from the connection list: connected is set if any
        /// connection is not "disconnected", disconnected if any is. With one connection up and one
        /// down, both are true, so password change is blocked while disconnect stays enabled. With
        /// an empty list both stay false, so connect and password change are enabled and disconnect
        /// is not.
        /// </summary>
        protected virtual void UpdateToolbars() {
            // Update toolbar buttons
            GroupsToolBarButton1.Enabled=(Utils.useLinking);

            bool disconnected=false;
            bool connected=false;

            foreach(Connection conn in App.ConnectionList.FList) {
                if(conn.Connected!="disconnected") {
                    connected=true;
                }
                else if(conn.Connected=="disconnected") {
                    disconnected=true;
                }
            }

            // Password change and MainToolBarButton7 need every connection up; a single down
            // connection disables them.
            bool availableToUser=!disconnected;
            MainToolBarButton7.Enabled=availableToUser;
            menuOptions_changePassword.Enabled=availableToUser;
            MainToolBarButton5.Enabled=connected;
            menuFile_disconnect.Enabled=connected;
            // Connect controls are the inverse of the disconnect controls, so this pair must come
            // after those assignments.
            MainToolBarButton4.Enabled=!MainToolBarButton5.Enabled;
            menuFile_connect.Enabled=!menuFile_disconnect.Enabled;
        }

		/// <summary>
		/// Posted to the UI thread by the timer handler; does nothing until a workspace is active.
		/// </summary>
		private void RefreshWorkSpaceItems(object sender, EventArgs e) {
			if (ActiveWorkSpace != null) {
					ActiveWorkSpace.UpdateItems();
			}
		}
		
		/// <summary>
		/// Posted by the timer handler on the UI thread. Any exception from the workspace, toolbar
		/// or status bar updates is logged and swallowed. Panel sizes are applied only while the
		/// window is activated.
		/// </summary>
		private void SynchronizePanels(object sender, EventArgs e) {
			try {
				if (ActiveWorkSpace!=null) {
					ActiveWorkSpace.UpdateTotal();
				}
				UpdateToolbars();
				TickStatusBar();
				if(isActivated) {
				    ApplyPanelsSizeIfDue();
				}
			}
			catch (System.Exception _exception) {
				Utils.log("Panels synchronize error! Exception "+ _exception.Message);
			}
		}

        #region "---- Hashtable ---------------------------------------------------------------------"
        /// <summary>
        /// Load callback for a data cache. It queues the cache by VendorName under the cacheQueue
        /// lock that the timer handler also takes. A second load from the same vendor before the
        /// next timer pass replaces the first, so only the latest cache is populated.
        /// </summary>
        public void MultiDataCache_OnLoad(object sender, System.EventArgs e) {
            BaseDataCache dataCache = (BaseDataCache)sender;
            lock (cacheQueue) {
                cacheQueue[dataCache.VendorName]=dataCache; 
            }
        }
        #endregion
        
        /// <summary>
        /// The banner box is sized one pixel taller than the banner image; with no banner image its
        /// height is set to zero so it takes no space.
        /// </summary>
        private void ApplyBrandingImages() {
            Icon=Resources.getIcon("resources.Icon.ico");
            Image whiteLabelBackgroundImage=Resources.getBmp("resources.whitelabel.background.bmp");
              
            BackgroundImage=whiteLabelBackgroundImage;
            Image whiteLabelBannerImage=Resources.getBmp("resources.whitelabel.banner.bmp");
            if(whiteLabelBannerImage!=null) {
                bannerPictureBox.Height=whiteLabelBannerImage.Height+1;
                bannerPictureBox.BackgroundImage=whiteLabelBannerImage;
                bannerPictureBox.BackgroundImageLayout=ImageLayout.Tile;
            }
            else {
                bannerPictureBox.Height=0;
            }
        }

    /// <summary>
    /// Runs on the UI thread; sender is the ArrayList of caches the timer handler drained from
    /// cacheQueue. Each cache populates the panels. For App.MultiDataCache.DCache, the matching
    /// connection's resources are reloaded on a worker thread. Afterwards the window is
    /// repopulated, reinitialized and its toolbars rebuilt, the status shows the server's
    /// info.message, scripts load, and an update check runs if due.
    /// </summary>
    public void onLoadCache(object sender, System.EventArgs e) {
        Utils.LoadCache=true;
        Utils.log("OnLoadCache - started. Populating tables");
        setStatusText(Resources.getResource("populating table. please wait..."));
		// Repaints at once so the populating status shows before the long population below.
		getInstance().Refresh();

		ArrayList serverLoadCacheList=(ArrayList) sender;
        foreach(BaseDataCache dataCache in serverLoadCacheList) {
  	        PopulateAllPanels(dataCache);
 	     
            if (dataCache==App.MultiDataCache.DCache) {
                SeparateThread.QueueUserWorkItem(new WaitCallback(ReloadConnectionResources),(object)App.ConnectionList[dataCache.VendorName]);
            }
        }

        Populate();
        setStatusText(Resources.getResource("Welcome to")+" "+Const.getAppName());
        Utils.log("OnLoadCache - started. Population complete.");

        Reinitialize();

        InitToolbars();

		// A missing info.message property clears the status, replacing the welcome text set just
		// above.
		string message= (string) App.MultiDataCache.GetServerProperty("info.message");
		if ( message != null) {
			setStatusText(message);
		}
		else {
			setStatusText("");
		}

        BaseApplication.App.MultiDataCache.LoadScripts();
		
		CheckForUpdatesIfDue();
	}

        /// <summary>
        /// The update flow's busy flag is stored in isConnectPending.
        /// </summary>
        private bool GetUpdatesInProgress() {
            return isConnectPending;
        }

        /// <summary>
        /// Stores the busy flag and disables the check-for-update menu item while busy. The item's
        /// label depends on downloadInProgress, so callers set that field first: busy with a
        /// download reads as downloading, busy otherwise as checking, and idle shows the normal
        /// text.
        /// </summary>
        private void SetUpdatesInProgress(bool value) {
            isConnectPending=value;
            this.WorkspaceMenuItem4.Enabled=!isConnectPending;
            if(isConnectPending){
               if(downloadInProgress) {
                  this.WorkspaceMenuItem4.Text=Resources.getResource("systemDownloadingUpdates"); 
               }
               else {
                  this.WorkspaceMenuItem4.Text=Resources.getResource("systemCheckingUpdates"); 
               }
            }
            else {
               this.WorkspaceMenuItem4.Text=Resources.getResource("checkForUpdate"); 
            }
        }

        /// <summary>
        /// Posts text as an Updater report message with the current time and a one-row, one-column
        /// data table, given to newMessage with a null sender.
        /// </summary>
        protected void SendMessageToEventLog(String text) {
            ReportMessage msg = new xmlmessage.ReportMessage();
                   msg.Name="Updater";
                   msg.Time=System.DateTime.Now;
                   msg.isSearched=0;
                   msg.Data=new String[][]{new String[] {text}};
                   BaseApplication.App.MultiDataCache.newMessage(null,msg); 
        }

        /// <summary>
        /// Detaches both exit handlers before disposing, since the same Process object may hold
        /// either one. Does nothing when no updater exists, so every end-of-flow path can call it.
        /// </summary>
        protected void DisposeUpdater() {
            if (updater!=null) {
                updater.Exited-=OnCheckUpdaterExited; 
                updater.Exited-=OnDownloadUpdaterExited;
                updater.Dispose(); 
                updater=null; 
            }
        }

        /// <summary>
        /// A user-started check; checkRequested makes the result show a message even when no update
        /// exists.
        /// </summary>
        private void OnCheckForUpdatesClicked(object sender, System.EventArgs e) {
            checkRequested=true;
            CheckForUpdates();
        }

        /// <summary>
        /// Runs a check only when at least thirty minutes have passed since lastRefreshTime and no
        /// check or download is pending. For example, after a check at 10:00, passes at 10:29 do
        /// nothing and the first pass from 10:30 starts a new one.
        /// </summary>
        private void CheckForUpdatesIfDue() {
            refreshInterval=System.DateTime.Now-lastRefreshTime;
            if ( refreshInterval.TotalMinutes>=30 && !GetUpdatesInProgress()) {
               CheckForUpdates();
            }
        }
        /// <summary>
        /// Starts the agent in checkUpdate mode and marks the flow busy; OnCheckUpdaterExited
        /// handles its exit. Nothing happens without a loaded configXML or while a download runs.
        /// </summary>
        public void CheckForUpdates() {
            try {
                if(BaseApplication.configXML==null) {
                  return; 
                }
                if (downloadInProgress) {
                    return;
                }

                // Stamped before the start attempt, so even a failed start postpones the next
                // automatic check by thirty minutes.
                lastRefreshTime=System.DateTime.Now;
               
                ProcessStartInfo info = new ProcessStartInfo(System.IO.Path.Combine(Application.StartupPath, "AutomaticUpdateAgent.exe"), "checkUpdate");

                updater = new Process();
                updater.StartInfo = info;
                // Without this the Exited event is not raised when the agent ends.
                updater.EnableRaisingEvents=true;

                updater.Exited += new System.EventHandler(OnCheckUpdaterExited);
                updater.Start(); 

                // Cleared before the busy flag is set so the menu item reads as checking.
                downloadInProgress=false;
                SetUpdatesInProgress(true);

                SendMessageToEventLog(Resources.getResource("checkingStarted"));
            }
            catch {
                 SendMessageToEventLog(Resources.getResource("canntRunUpdater"));
                 SetUpdatesInProgress(false);
            }

        }
        /// <summary>
        /// Exited is raised off the UI thread, so the handler re-posts itself with BeginInvoke and
        /// continues only on the UI thread. A positive exit code means an update exists; zero or
        /// negative means none.
        /// </summary>
        private void OnCheckUpdaterExited(object sender, System.EventArgs e) {
            if (InvokeRequired) {
               BeginInvoke(new System.EventHandler(OnCheckUpdaterExited), new object[] { sender,e});
               return; 
            }
            if (updater.ExitCode>0) {
                SendMessageToEventLog(Resources.getResource("checkingFinishedUpdateExists"));
                String message=""; 
                // An exit code above one is taken as the size in bytes, shown in whole kilobytes:
                // 2560000 gives 2500Kb. An exit code of exactly one shows no size.
                if(updater.ExitCode>1) {
                    message=message+"Total size: "+updater.ExitCode/1024+"Kb\n";
                }
                    try {
                        XmlDocument temp=new XmlDocument();
                        temp.XmlResolver=null;
                        // The folder name is appDataPath from config.xml, or appName when that
                        // element is absent. The release notes list is read from that folder's
                        // $$TMP$$ subfolder under the user's application data.
                        temp.Load(Application.StartupPath+"\\config.xml");
                        XmlNode _xmlNode=temp.GetElementsByTagName("appDataPath")[0];
                        String appName=null;
                        if(_xmlNode!=null) {
                          appName=_xmlNode.InnerText; 
                        }
                        else {
                          _xmlNode=temp.GetElementsByTagName("appName")[0]; 
                          appName=_xmlNode.InnerText;
                        }
                        temp=new XmlDocument();
                        temp.XmlResolver=null;
                        temp.Load(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\"+appName+"\\$$TMP$$\\updateList.xml"); 
                        _xmlNode=temp.GetElementsByTagName("releaseNotes")[0];
                        // Each child of releaseNotes adds its text on its own line.
                        for(int index=0; index<_xmlNode.ChildNodes.Count; index++) {
                            message=message+_xmlNode.ChildNodes[index].InnerText+"\n"; 
                        }
                    }
                    catch {
                        SendMessageToEventLog(Resources.getResource("canntReadNotes")); 
                    }
                // The prompt is non-modal; updater stays alive and the flow stays busy until
                // HandleUpdatePromptResult runs.
                AdvancedMessageBox.ShowMessageNonModal(Resources.getResource("updateAvailable")+" "+message+"\n"+Resources.getResource("downloadNow"), "Update manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question, HandleUpdatePromptResult); 
            }
            else {
                // Only a user-started check reports that there is nothing to install; automatic
                // checks stay silent.
                if(checkRequested) {
                  AdvancedMessageBox.ShowMessageNonModal(Resources.getResource("noAvailableUpdates"), "Update manager", MessageBoxButtons.OK); 
                }
                DisposeUpdater();
                checkRequested=false;
                downloadInProgress=false;
                SetUpdatesInProgress(false);
                SendMessageToEventLog(Resources.getResource("checkingFinishedUpdateNotExists")); 
            }
        }

        /// <summary>
        /// On Yes, the same Process object is rerun in update mode, with its exit handling moved
        /// from the check handler to OnDownloadUpdaterExited so only that handler sees the download
        /// end. On No, the flow ends and its state is reset.
        /// </summary>
        private void HandleUpdatePromptResult(System.Windows.Forms.DialogResult dialogResult) {
                if ((dialogResult==DialogResult.Yes)) {
		           try {
                       ProcessStartInfo info = new ProcessStartInfo(System.IO.Path.Combine(Application.StartupPath, "AutomaticUpdateAgent.exe"), "update");
                       
                       updater.StartInfo = info;
                       updater.EnableRaisingEvents=true;

                       updater.Exited -= new System.EventHandler(OnCheckUpdaterExited);
                       updater.Exited += new System.EventHandler(OnDownloadUpdaterExited);
                       updater.Start(); 
                       // Set before the busy flag so the menu item reads as downloading.
                       downloadInProgress=true;       
                       SetUpdatesInProgress(true);

                       SendMessageToEventLog(Resources.getResource("donwloadingStarted"));
                   }
                   catch {
                        SendMessageToEventLog(Resources.getResource("canntStartDownloading"));
                   }
                }
                else {
                   DisposeUpdater();
                   checkRequested=false;
                   downloadInProgress=false;
                   SetUpdatesInProgress(false);
                }
        }

        /// <summary>
        /// Marshalled to the UI thread like the check handler; exit code 1 means the download
        /// succeeded.
        /// </summary>
        private void OnDownloadUpdaterExited(object sender, System.EventArgs e) {
            if (InvokeRequired) {
               BeginInvoke(new System.EventHandler(OnDownloadUpdaterExited), new System.Object[] {sender,e});
               return;
            }
            if (updater.ExitCode==1) {
                SendMessageToEventLog("Downloading files finished sucessfully.");
                try {
                    String path=null;
                    if(BaseApplication.configXML!=null) {
                       // A new agent downloaded into the $$TMP$$ folder under
                       // Const.defaultDirTrader overwrites the one beside the application and is
                       // then deleted. Without configXML or that file, nothing is copied. A copy
                       // failure is only logged, and the reload prompt still appears.
                       path=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\"+Const.defaultDirTrader+"\\$$TMP$$\\AutomaticUpdateAgent.exe"; 
                    }
                    String destination=Application.StartupPath+"\\AutomaticUpdateAgent.exe";
                    if(path!=null && File.Exists(path)) {
                        File.Copy(path, destination, true);
                        File.Delete(path); 
                        SendMessageToEventLog("AutomaticUpdateAgent.exe updated sucessfully.");
                    }
                }
                catch {
                    SendMessageToEventLog("Cann't update AutomaticUpdateAgent.exe.");
                }
                // Returns without resetting state, leaving the flow busy until
                // HandleReloadPromptResult runs.
                AdvancedMessageBox.ShowMessageNonModal("Update downloaded! You have to reload application to apply updates.\nReload Now?" , "Update manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question, HandleReloadPromptResult); 
                return;
            }
            else if ((sbyte)updater.ExitCode==-26) { // Linux keeps only the low byte (230)
                SendMessageToEventLog("Downloading files interrupted by user.");

            }
            else {
                // Any other code, zero included, is logged with its value before the flow is
                // reset.
                SendMessageToEventLog("Downloading files finished with errors. Error Code: "+updater.ExitCode.ToString());
            }
            DisposeUpdater();
            checkRequested=false;
            downloadInProgress=false;
            SetUpdatesInProgress(false);
        }

        /// <summary>
        /// On Yes, NeedLoadUpdater is set before the window closes; either answer disposes the
        /// updater and resets the flow.
        /// </summary>
        private void HandleReloadPromptResult(System.Windows.Forms.DialogResult dialogResult) {
            if ((dialogResult==DialogResult.Yes)) {
                this.NeedLoadUpdater=true;
                this.Close();
    		}
            DisposeUpdater();
            checkRequested=false;
            downloadInProgress=false;
            SetUpdatesInProgress(false);
        }
        /// <summary>
        /// Runs on a worker thread queued by onLoadCache, with the Connection for the DCache vendor
        /// as its argument. Resources are reloaded under the key OrdersServerURL#OrdersLogin. The
        /// flag set under lock makes the next timer pass rebuild the branding on the UI thread. A
        /// null argument does nothing.
        /// </summary>
        private void ReloadConnectionResources(object dialogResult) {
            Connection conn = (Connection)dialogResult;
            if (conn!=null) {
               Resources.ReloadResources(conn.OrdersServerURL+"#"+conn.OrdersLogin); 
               SetLayoutRefreshPending(true);
            }
        }

		/// <summary>
		/// Reapplies branding with layout suspended, then forces layout, a repaint and OnResize so
		/// a changed banner height takes effect.
		/// </summary>
		private void RefreshBrandingLayout(object o, System.EventArgs e) {

	        this.SuspendLayout();
            ApplyBrandingImages();
		    this.PerformLayout();
            this.ResumeLayout(false);
            this.Refresh(); 

            OnResize();
		}

		/// <summary>
		/// Reads and clears the flag, kept in isSettingsLoaded, in one step under stateLock, so a
		/// flag set by the worker is consumed by exactly one timer pass.
		/// </summary>
		private bool TakeLayoutRefreshPending() {
			lock (stateLock) {
				bool layoutRefreshPending=isSettingsLoaded;
				isSettingsLoaded=false;
				return layoutRefreshPending;
			}
		}
		
		/// <summary>
		/// Takes the same lock so setting cannot interleave with the read-and-clear.
		/// </summary>
		private void SetLayoutRefreshPending(bool value) {
			lock (stateLock) {
				isSettingsLoaded=value;
			}
		}

        /// <summary>
        /// The work runs only on every seventh tick: the counter goes 1 to 6 doing nothing, then
        /// reaches 7, resets to 0 and runs. A workspace item refresh is posted on every tick except
        /// one that hands off queued caches.
        /// </summary>
        private void OnTimerTick(object sender, System.EventArgs e) {
            pendingCount++;
			if (pendingCount>6) {
			    pendingCount=0;
                ArrayList serverLoadCacheArray;
                // Snapshots and clears the queue inside the lock, so loads arriving meanwhile wait
                // for a later pass. When caches were queued, they go to onLoadCache and this tick
                // ends early. It then skips the layout refresh, cache sync, update check, panel
                // sync and item refresh.
                lock (cacheQueue) {
                    serverLoadCacheArray=new ArrayList();
                    foreach(object dataCache in cacheQueue.Values) {
                        serverLoadCacheArray.Add(dataCache);
                    }
                    if(serverLoadCacheArray.Count>0) {
                       cacheQueue.Clear();
                       BeginInvoke(new EventHandler(onLoadCache), new object[] {serverLoadCacheArray, System.EventArgs.Empty});
                       return;
                    }
                }

    		    // A layout refresh requested by ReloadConnectionResources is posted to the UI
    		    // thread.
    		    if(TakeLayoutRefreshPending()){
    		        BeginInvoke(new EventHandler(RefreshBrandingLayout), new object[] {null, null});
    		    }
                try {
                   App.MultiDataCache.Synchronize();
			    }
			    catch (System.Exception _exception) {
				    Utils.log("Cache synchronize error! Exception "+ _exception.Message);
			    }

                CheckForUpdatesIfDue();
                BeginInvoke(new EventHandler(SynchronizePanels), new object[] {this, System.EventArgs.Empty});
			}
            BeginInvoke(new EventHandler(RefreshWorkSpaceItems), new object[] {this, System.EventArgs.Empty}); 
        }
    }
}
