/*
 * Holds the menu and toolbar command handlers of the main trading form. Most click handlers pass
 * the command on to one of these: the active workspace, its active panel, the TradePanel
 * singleton, App.MultiDataCache, App.ConnectionList, or a modal screen. Reinitialize and the
 * DropDownOpening handlers set menu visibility from isAllowed and IsUserAdmin checks, so
 * visibility is worked out again after each Reinitialize call and again each time a menu opens.
 * Server properties are typed by trial parsing, edited in a modal property screen and written back
 * as lowercase text. Branding items in the Tools menu are tracked in pendingToolStripItems, so
 * each Reinitialize call removes the previous set before adding the new one.
 */
namespace com.bravoro.zendetro.gui
{
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Controls;
    using Crownwood.DotNetMagic.Docking;
    using Crownwood.DotNetMagic.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing.Printing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.controls;
    using com.bravoro.zendetro.controls.panels;
    using com.bravoro.zendetro.controls.screen;
    using com.bravoro.zendetro.gui.element;
    using com.bravoro.zendetro.gui.screen;
    using com.bravoro.zendetro.controls.table.setupscreen;
    using com.bravoro.zendetro.util;
    using com.bravoro.zendetro.controls.element;
    using System.Management;

    public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
    {
        /// <summary>
        /// Depth-first search by tag. The menu itself is checked first, then each direct child in
        /// order. A CustomToolStripMenuItem child whose own tag doesn't match has its whole subtree
        /// searched before the next sibling is tried. Other item types, such as separators or plain
        /// ToolStripMenuItems, are matched by tag but never descended into. Tags are compared
        /// through ToString, so a non-string tag matches when its text equals tag. The first match
        /// wins: a grandchild under the second child is found only after the first child's subtree
        /// has been searched without success.
        /// </summary>
        public ToolStripItem getManuByTag(CustomToolStripMenuItem superMenu, string tag)
        {
            ToolStripItem item = null;
            if ((superMenu.Tag != null) && (superMenu.Tag.ToString() == tag))
            {
                return superMenu;
            }
            foreach (ToolStripItem child in superMenu.DropDownItems)
            {
                if ((child.Tag != null) && (child.Tag.ToString() == tag))
                {
                    item = child;
                    if (item != null)
                    {
                        return item;
                    }
                    continue;
                }
                if (child is CustomToolStripMenuItem)
                {
                    item = this.getManuByTag((CustomToolStripMenuItem) child, tag);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            // Every path that found a match has already returned, so item is null here.
            return item;
        }

        public void menuFile_exit_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        protected virtual void menuHelp_about_Click(object sender, EventArgs e)
        {
            // Stays empty when there is no primary data cache or its Login is null, so the About
            // screen then shows no connection text.
            string connection = "";
            BaseDataCache cache = App.MultiDataCache.DCache;
            if ((cache != null) && (cache.Login != null))
            {
                connection = cache.Login;
            }
            AboutScr.AboutScrShow(Const.getAppName(), connection);
        }

        protected virtual void menuHelp_online_Click(object sender, EventArgs e)
        {
            Utils.help(this, "1.htm");
        }

        private void OnRestoreWindowsClick2(object sender, EventArgs e)
        {
            ActiveWorkSpace.restoreWindows();
        }

        private void OnCascadeWindowsClick2(object sender, EventArgs e)
        {
            this.cascadeWin();
        }

        private void OnTileWindowsHorizontalClick2(object sender, EventArgs e)
        {
            this.tileWinHor();
        }

        private void OnTileWindowsVerticalClick2(object sender, EventArgs e)
        {
            this.tileWinVert();
        }

        private void OnCloseAllWindowsClick(object sender, EventArgs e)
        {
            ActiveWorkSpace.closeAll();
        }

        private void OnChangePasswordClick(object sender, EventArgs e)
        {
            ChangePassScr.ChangePassScrShow(App.MultiDataCache.DCache);
        }

        protected virtual void menuOptions_properties_Click(object sender, EventArgs e)
        {
            // The form is held in modal state while the blocking properties screen is open.
            this.ModalState(true);
            // The setting is captured before the screen opens, so only a change to ShowLocalTime
            // triggers ReloadCustom; other property changes cause no reload.
            bool showLocalTime = App.Settings.ShowLocalTime;
            PropertySetupScreen.ShowPropScreenForCommonProperties();
            if (showLocalTime != App.Settings.ShowLocalTime)
            {
                App.MultiDataCache.ReloadCustom();
            }
            this.ModalState(false);
        }

        private void OnServerPropertiesClick(object sender, EventArgs e)
        {
            this.DynServerPropScr();
        }

        /// <summary>
        /// Shows server properties for editing, typing each value by trial parse: bool.Parse first,
        /// then Convert.ToInt32, and otherwise string. For example, "true" becomes BOOLEAN true,
        /// "42" becomes INTEGER 42 and "4.2" stays STRING. bool.Parse is case-insensitive, so
        /// "True" also becomes a boolean. A null value fails bool.Parse, but Convert.ToInt32
        /// returns 0 for a null string, so it appears as integer 0. Every property goes into the
        /// "General" category.
        /// </summary>
        public void DynServerPropScr()
        {
            ArrayList list = new ArrayList();
            foreach (DictionaryEntry entry in App.MultiDataCache.ServerProperties)
            {
                string name = (string) entry.Key;
                string script = (string) entry.Value;
                try
                {
                    bool flag;
                    flag = bool.Parse(script);
                    list.Add(new DynProperty(name, flag, DynProperty.BOOLEAN, "General"));
                    continue;
                }
                catch
                {
                }
                try
                {
                    int num;
                    num = Convert.ToInt32(script);
                    list.Add(new DynProperty(name, num, DynProperty.INTEGER, "General"));
                    continue;
                }
                catch
                {
                }
                list.Add(new DynProperty(name, script, DynProperty.STRING, "General"));
            }
            // Nothing is written back when the screen returns null.
            ArrayList newProps = PropertySetupScreen.ShowPropScreen(list, null, Resources.getResource("Server"), false);
            if (newProps != null)
            {
                list = newProps;
                try
                {
                    // The loop runs over a clone because it writes to ServerProperties through the
                    // indexer. Writing to a Hashtable, even overwriting an existing key,
                    // invalidates any enumerator open on that same table.
                    Hashtable hash = (Hashtable) App.MultiDataCache.ServerProperties.Clone();
                    foreach (DictionaryEntry entry in hash)
                    {
                        // Values go back as text. Strings are stored as they are, and bools and
                        // ints are stored through ToString().ToLower(), so true becomes "true" and
                        // 42 becomes "42". A key whose value comes back as some other type, or as
                        // null, keeps its old value.
                        object o = DynProperty.getPropValue(list, (string) entry.Key);
                        if (o is string)
                        {
                            string text = (string) o;
                            App.MultiDataCache.ServerProperties[entry.Key] = text;
                            continue;
                        }
                        if (o is bool)
                        {
                            App.MultiDataCache.ServerProperties[entry.Key] = o.ToString().ToLower();
                            continue;
                        }
                        if (o is int)
                        {
                            App.MultiDataCache.ServerProperties[entry.Key] = o.ToString().ToLower();
                        }
                    }
                    // On an exception the error is only logged, and values already written before
                    // the failure stay in place.
                    return;
                }
                catch (Exception)
                {
                    Utils.log("DynServerPropScr error", new object[0]);
                }
            }
        }

        /// <summary>
        /// Subscriptions are forwarded to the ClosingHandler delegate, so handlers attached here
        /// are the ones OnmainMenu_view_addpanels invokes. MethodImplOptions.Synchronized locks
        /// this instance during add and remove.
        /// </summary>
        public event CancelEventHandler mainMenu_view_addpanels
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ClosingHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ClosingHandler -= value;
            }
        }

        protected virtual void OnmainMenu_view_addpanels(object sender, EventArgs e)
        {
            if (this.ClosingHandler != null)
            {
                // A new CancelEventArgs with Cancel false is passed on each call, and Cancel is
                // not read after the handlers run.
                CancelEventArgs args = new CancelEventArgs(false);
                this.ClosingHandler(sender, args);
            }
        }

        private void OnInstrumentsLookupPanelClick(object sender, EventArgs e)
        {
            TradePanel.TradePanelInstance.addInstrumentsLookupPanel(true, true);
        }

        private void OnUsersLookupPanelClick(object sender, EventArgs e)
        {
            TradePanel.TradePanelInstance.addUsersLookupPanel(true, true);
        }

        private void OnScriptsPanelClick(object sender, EventArgs e)
        {
            TradePanel.TradePanelInstance.addScriptsPanel(false, true);
        }

        /// <summary>
        /// The action depends on App.ConnectionList.Disconnected. When it is true, a login dialog
        /// is built from Const.getLoginScreenType(): type 0 or any unknown value gives LoginScrNew,
        /// type 1 gives LoginScreenPowerTrader, and type 2 gives LoginScreenMultistation in
        /// OtherMode. When it is false, the user is asked whether to retry, and BeginConnect runs
        /// on Yes.
        /// </summary>
        public void menuFile_connect_Click(object sender, EventArgs e)
        {
            if (App.ConnectionList.Disconnected)
            {
                LoginScreenBase base2 = null;
                if (Const.getLoginScreenType() == 0)
                {
                    base2 = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                else if (Const.getLoginScreenType() == 1)
                {
                    base2 = new LoginScreenPowerTrader(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                else if (Const.getLoginScreenType() == 2)
                {
                    base2 = new LoginScreenMultistation(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache) {
                        OtherMode = true
                    };
                }
                else
                {
                    base2 = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                if (base2 != null)
                {
                    // The dialog starts from the saved XML connection settings. On OK, the edited
                    // settings replace Utils.xmlConnectionSettings and the status bar connection
                    // panels are rebuilt from App.ConnectionList.
                    base2.SetXmlSettings(Utils.xmlConnectionSettings);
                    DialogResult result = base2.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        Utils.xmlConnectionSettings = base2.GetXmlSettings();
                        this.statusBar.SetConnectPanels(App.ConnectionList);
                    }
                    // This runs whatever the dialog result, so the ini connection settings are
                    // saved on Cancel too.
                    this.SaveIniConnectionSettings();
                }
            }
            else if (MessageBox.Show(Resources.getResource("Retry unsuccessful connections?"), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                App.ConnectionList.BeginConnect();
            }
        }

        public void menuFile_disconnect_Click(object sender, EventArgs e)
        {
            // For login type 2, disconnect opens the same multistation dialog as connect rather
            // than dropping connections. Every other type calls DisconnectAll at once.
            if (Const.getLoginScreenType() == 2)
            {
                LoginScreenBase base2 = new LoginScreenMultistation(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache) {
                    OtherMode = true
                };
                base2.SetXmlSettings(Utils.xmlConnectionSettings);
                DialogResult result = base2.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Utils.xmlConnectionSettings = base2.GetXmlSettings();
                    this.statusBar.SetConnectPanels(App.ConnectionList);
                }
                this.SaveIniConnectionSettings();
            }
            else
            {
                App.ConnectionList.DisconnectAll();
            }
        }

        public void mainMenu_actions_panel_properties_Click(object sender, EventArgs e)
        {
            // Panel actions do nothing without an active panel, and the panel handlers are called
            // with null sender and args.
            if (ActiveWorkSpace.ActivePanel != null)
                ActiveWorkSpace.ActivePanel.clickProperties(null, null);
        }

        public void mainMenu_actions_filter_Click(object sender, EventArgs e)
        {
            if (ActiveWorkSpace.ActivePanel != null)
                ActiveWorkSpace.ActivePanel.clickFilter(null, null);
        }

        public void mainMenu_actions_clearall_Click(object sender, EventArgs e)
        {
            if (ActiveWorkSpace.ActivePanel != null)
            {
                // Chart panels treat clear-all as ZoomAll, the same thing OnSelectAllClick does
                // for them. Other panels get clickClearall.
                IChartPanel activePanel = ActiveWorkSpace.ActivePanel as IChartPanel;
                if (activePanel != null)
                {
                    activePanel.ZoomAll();
                }
                else
                {
                    ActiveWorkSpace.ActivePanel.clickClearall(null, null);
                }
            }
        }

        public void mainMenu_actions_print_Click(object sender, EventArgs e)
        {
            if (ActiveWorkSpace.ActivePanel != null)
            {
                // Chart panels print through actionPrintChart, and all other panels through
                // clickPrint.
                IChartPanel activePanel = ActiveWorkSpace.ActivePanel as IChartPanel;
                if (activePanel != null)
                {
                    activePanel.actionPrintChart(null, null);
                }
                else
                {
                    ActiveWorkSpace.ActivePanel.clickPrint(null, null);
                }
            }
        }

        private void OnRefreshInterfaceClick(object sender, EventArgs e)
        {
            this.setStatusText(Resources.getResource("nowChangingInterface") + "...");
            // Refresh repaints at once, so the status text shows before tiling starts.
            this.Refresh();
            this.tileWinVert();
            // After tiling, the status bar shows the server's "info.message" property, or is
            // cleared when that property is null.
            string serverProperty = (string) App.MultiDataCache.GetServerProperty("info.message");
            if (serverProperty != null)
            {
                this.setStatusText(serverProperty);
            }
            else
            {
                this.setStatusText("");
            }
        }

        private void OnServerPropertiesAltClick(object sender, EventArgs e)
        {
            this.OnServerPropertiesClick(sender, e);
        }

        private void OnServerStartedEvent(object sender, EventArgs e)
        {
            // Keeps serverStarted in step with the server start and stop events.
            this.serverStarted = true;
        }

        private void OnServerStoppedEvent(object sender, EventArgs e)
        {
            this.serverStarted = false;
        }

        public void mainmenu_actions_positions_create_Click(object sender, EventArgs e)
        {
            TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
        }

        /// <summary>
        /// Recomputes permission-driven UI after login state changes. The steps run in this order:
        /// feature flags, status bar, the groups toolbar, the panel menu order, the branding tool
        /// items, Tools menu visibility, and finally ReInitializePanels.
        /// menuScreens_DropDownOpening sets many of the same items again whenever the Screens menu
        /// opens, and hides mainMenu_screens_addpanels_instruments there.
        /// </summary>
        public virtual void Reinitialize()
        {
            base.Invalidate();
            // Reports appear only with FUNCTION_REPORT and at least one allowed report.
            this.mainMenu_reports.Visible = App.MultiDataCache.isAllowed("FUNCTION_REPORT", null) && (App.MultiDataCache.AllowedReports.Count > 0);
            this.menuHelp_ptl.Visible = App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null);
            this.mainMenuPtlExplorer.Visible = false;
            if (this.statusBar != null)
            {
                this.statusBar.Reinitialize();
            }
            this.toolStripSeparator2.Visible = App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null);
            this.menuTools_separator2.Visible = App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null);
            this.menuUserLookup.Visible = App.MultiDataCache.IsUserAdmin() && App.MultiDataCache.isAllowed("FUNCTION_USERS_INSTEAD_ACCOUNT", null);
            this.menuAccountGroups.Visible = App.MultiDataCache.IsUserAdmin();
            this.mainMenu_screens_addpanels_users.Visible = false;
            this.mainMenu_screens_addpanels_neworder.Visible = App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
            this.mainMenu_screens_addpanels_basket.Visible = App.MultiDataCache.isAllowed("FUNCTION_BASKET", null);
            this.mainMenu_screens_addpanel_strateg.Visible = App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null) && App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
            this.mainMenu_screens_addpanel_autobrokers.Visible = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
            this.mainMenu_screens_addpanel_indicators.Visible = App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null);
            this.mainMenu_screens_addpanels_requests.Visible = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
            this.mainMenu_screens_addpanels_level2.Visible = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
            this.mainMenu_screens_addpanels_trades.Visible = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
            this.menuInstrLookup.Visible = App.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", null);
            this.instrumentLookup.Lookup.LookupButtonVisible = App.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", null);
            this.accountGroupLookup.Visible = App.MultiDataCache.IsUserAdmin();
            this.mainMenu_screens_addpanels_instruments.Visible = App.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", null);
            // It is the same menu item either way; only its caption changes, to the users panel
            // text for admins.
            if (App.MultiDataCache.IsUserAdmin())
            {
                this.mainMenu_screens_addpanels_geninfo.Text = Resources.getResource("panel.users");
            }
            else
            {
                this.mainMenu_screens_addpanels_geninfo.Text = Resources.getResource("panel.geninfo");
            }
            // Only the first CustomToolStrip tagged "toolbar.groups_controller" is shown or hidden
            // according to Utils.useLinking. The break stops the search there.
            for (int i = 0; i < this.controlsToToggle.Count; i++)
            {
                CustomToolStrip strip = this.controlsToToggle[i] as CustomToolStrip;
                if ((strip != null) && (((string) strip.Tag) == "toolbar.groups_controller"))
                {
                    this.SetToolBarVisible(strip, Utils.useLinking);
                    break;
                }
            }
            this.resortPanelsMenu();
            try
            {
                int index;
                // Removes the separator and items added by the previous call and detaches their
                // click handlers, so repeated Reinitialize calls neither duplicate items nor keep
                // stale handlers.
                for (index = 0; index < this.pendingToolStripItems.Count; index++)
                {
                    this.menuTools.DropDownItems.Remove(this.pendingToolStripItems[index]);
                    if (this.pendingToolStripItems[index] is CustomToolStripMenuItem)
                    {
                        this.pendingToolStripItems[index].Click -= new EventHandler(this.OnBrandingToolClick);
                    }
                }
                this.pendingToolStripItems.Clear();
                List<string> brandingTools = new List<string>();
                // When the BRANDING_TOOLS rule exists, its value is split on commas, with "^"
                // standing for a comma inside an entry: "A^x,B^y" gives entries "A,x" and "B,y".
                // If the rule exists but its value is null, the list stays empty and
                // Const.getBrandingTools() is not used.
                if (App.MultiDataCache.IsRuleExists("BRANDING_TOOLS"))
                {
                    string ruleStringValue = App.MultiDataCache.getRuleStringValue("BRANDING_TOOLS", null);
                    if (ruleStringValue != null)
                    {
                        foreach (string tool in ruleStringValue.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries))
                        {
                            brandingTools.Add(tool.Replace("^", ","));
                        }
                    }
                }
                else
                {
                    brandingTools = Const.getBrandingTools();
                }
                // The separator is added whenever the list is non-empty, even if every entry is
                // later skipped as malformed.
                if (brandingTools.Count > 0)
                {
                    CustomToolStripSeparator separator = new CustomToolStripSeparator();
                    this.pendingToolStripItems.Add(separator);
                    this.menuTools.DropDownItems.Add(separator);
                }
                for (index = 0; index < brandingTools.Count; index++)
                {
                    // An entry is used only if it splits into exactly two non-empty parts, caption
                    // and link. "A,x" gives caption A with Tag x, while "A" and "A,x,y" are
                    // skipped. Because empty entries are removed, "A,,x" still counts as two
                    // parts.
                    string[] strArray = brandingTools[index].Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    if (strArray.Length == 2)
                    {
                        CustomToolStripMenuItem item = new CustomToolStripMenuItem(strArray[0]);
                        item.Click += new EventHandler(this.OnBrandingToolClick);
                        item.Tag = strArray[1];
                        this.menuTools.DropDownItems.Add(item);
                        this.pendingToolStripItems.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                // Items added before a failure stay in both the menu and pendingToolStripItems, so
                // the next call still removes them.
                Utils.log("NetTrader::Reinitialize() error. Getiing brendingTools part. Error message: " + exception.Message, new object[0]);
            }
            // The Tools menu is hidden only if it has no items at all, counting its fixed items as
            // well as the branding ones.
            if (this.menuTools.DropDownItems.Count == 0)
            {
                this.menuTools.Visible = false;
            }
            else
            {
                this.menuTools.Visible = true;
            }
            this.WorkspaceMenuItem4.Text = Resources.getResource("checkForUpdate");
            this.ReInitializePanels();
        }

        private void OnBrandingToolClick(object sender, EventArgs e)
        {
            // The Tag holds the link part of the branding entry that built this item.
            BrowserPanel.ProcessLink(((CustomToolStripMenuItem) sender).Tag.ToString());
        }

        public void mainMenu_actions_export_Click(object sender, EventArgs e)
        {
            // Same chart/non-chart split as print, but it also guards against a null
            // ActiveWorkSpace.
            if ((this.ActiveWorkSpace != null) && (this.ActiveWorkSpace.ActivePanel != null))
            {
                IChartPanel activePanel = this.ActiveWorkSpace.ActivePanel as IChartPanel;
                if (activePanel != null)
                {
                    activePanel.actionExportChart(null, null);
                }
                else
                {
                    this.ActiveWorkSpace.ActivePanel.clickExport(null, null);
                }
            }
        }

        private void OnGetTableClick(object sender, EventArgs e)
        {
            GetTableScr.GetTableScrShow(App);
        }

        public void mainmenu_actions_addalert_Click(object sender, EventArgs e)
        {
        }

        private void OnSelectAllClick(object sender, EventArgs e)
        {
            if ((this.ActiveWorkSpace != null) && (this.ActiveWorkSpace.ActivePanel != null))
            {
                // For a chart panel, select-all zooms to show everything, like clear-all.
                IChartPanel activePanel = this.ActiveWorkSpace.ActivePanel as IChartPanel;
                if (activePanel != null)
                {
                    activePanel.ZoomAll();
                }
                else
                {
                    this.ActiveWorkSpace.ActivePanel.clickSelectall(null, null);
                }
            }
        }

        public void setMenuActions(string name, LockableMenu menu)
        {
            this.menuActions.Visible = false;
        }

        private void OnToggleStatusBarClick(object sender, EventArgs e)
        {
            this.StatusBarVisible = !this.StatusBarVisible;
        }

        private void OnAnalysisLinkClick(object sender, EventArgs e)
        {
            // Uses the login of the first sorted account's data cache. Any exception while reading
            // it is swallowed, and the URL is then built with an empty account.
            string account = "";
            try
            {
                account = ((DataCacheBusinessObject) App.MultiDataCache.getSortedAccounts()[0]).DataCache.Login;
            }
            catch
            {
            }
            BrowserPanel.ProcessLink(Const.getAnalysisURL(account));
        }

        private void OnCalendarLinkClick(object sender, EventArgs e)
        {
            string account = "";
            try
            {
                account = ((DataCacheBusinessObject) App.MultiDataCache.getSortedAccounts()[0]).DataCache.Login;
            }
            catch
            {
            }
            BrowserPanel.ProcessLink(Const.getCalenderURL(account));
        }

        private void OnConnectionCommandClick(object sender, EventArgs e)
        {
            string str = string.Empty;
            if (App.ConnectionList.ActiveConnection.Count > 0)
            {
                // The argument is "\c" plus the first active connection's name with spaces
                // replaced by "<SPC>", so "My Server" gives "\c My<SPC>Server". The argument is
                // empty when no connection is active.
                str = "\\c " + App.ConnectionList.ActiveConnection[0].Name.Replace(" ", "<SPC>");
            }
            LaunchBuilder(App, str);
        }

        private void OnLaunchAtYourServiceClick(object sender, EventArgs e)
        {
            try
            {
                // The executable is looked for in the application's own directory, which is also
                // its working directory. Any failure to start it shows the same not-found message,
                // whatever the cause.
                string path = Path.GetDirectoryName(Application.ExecutablePath);
                ProcessStartInfo info = new ProcessStartInfo (path + @"\AtYourService.exe") {
                    WorkingDirectory = path + @"\"
                };
                Process.Start(info);
            }
            catch (Exception)
            {
                MessageBox.Show("AtYourService application cannot be found");
            }
        }

        private void OnMainWebsiteClick(object sender, EventArgs e)
        {
            // The main website is opened only when Const.mainURL is set.
            if (Const.mainURL != null)
            {
                BrowserPanel.ProcessLink(Const.mainURL);
            }
        }

        /// <summary>
        /// Rebuilds the File menu each time it opens: the menu is cleared, the fixed items are
        /// re-added, and Exit is appended last.
        /// </summary>
        protected virtual void menuFile_DropDownOpening(object sender, EventArgs e)
        {
            this.menuFile.DropDownItems.Clear();
            this.menuFile.DropDownItems.AddRange(new ToolStripItem[] { this.menuFile_newWorkspace, this.menuFile_loadWorkspace, this.menuFile_saveWorkspace, this.menuFile_saveWorkspace, this.menuFile_saveasWorkspace, this.menuFile_separator1, this.menuOptions_changePassword, this.menuConnections_manager, this.menuFile_connect, this.menuFile_disconnect });
            WorkSpace activeWorkSpace = this.ActiveWorkSpace;
            if (activeWorkSpace != null)
            {
                // Save is enabled only when the workspace's file path is not forbidden by
                // Resources.IsPathForbiddenToWS; the second argument is true only when the owner
                // app is ProTraderNetStation. Save-as needs only an active workspace.
                this.menuFile_saveWorkspace.Enabled = !Resources.IsPathForbiddenToWS(activeWorkSpace.FileName, this.OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation);
                this.menuFile_saveasWorkspace.Enabled = true;
            }
            else
            {
                this.menuFile_saveWorkspace.Enabled = false;
                this.menuFile_saveasWorkspace.Enabled = false;
            }
            this.menuFile.DropDownItems.Add(this.menuFile_exit);
        }

        protected virtual void menuView_DropDownOpening(object sender, EventArgs e)
        {
            // Server and password items are disabled while offline. mainView_statusbar is synced
            // on each opening, so its check mark matches StatusBarVisible even after it was
            // toggled elsewhere.
            this.menuOptions_serverproperties.Enabled = !Utils.offLine;
            this.menuOptions_changePassword.Enabled = !Utils.offLine;
            this.menuOptions_serverproperties.Visible = false;
            this.mainmenu_actions_server.Visible = false;
            this.mainmenu_actions_server.Enabled = !Utils.offLine;
            this.menuView_separator2.Visible = false;
            this.mainView_statusbar.Checked = this.StatusBarVisible;
        }

        /// <summary>
        /// Recomputes panel visibility from permissions each time the Screens menu opens.
        /// Instruments is forced hidden here, logs is always shown, and balance, exposition and
        /// order history all depend on FUNCTION_SHOW_ORDERS.
        /// </summary>
        protected virtual void menuScreens_DropDownOpening(object sender, EventArgs e)
        {
            this.mainMenu_screens_addpanels_instruments.Visible = false;
            this.mainMenu_screens_addpanels_charts.Visible = App.MultiDataCache.isAllowed("FUNCTION_CHART", null);
            this.mainMenu_screens_addpanels_informer.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            this.mainMenu_screens_addpanels_fxboard.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            this.mainMenu_screens_addpanels_quotes.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            this.mainMenu_screens_addpanels_alerts.Visible = App.MultiDataCache.isAllowed("FUNCTION_ALERTS", null);
            this.mainMenu_screens_addpanels_news.Visible = App.MultiDataCache.isAllowed("FUNCTION_NEWS", null);
            this.mainMenu_screens_addpanels_messages.Visible = App.MultiDataCache.isAllowed("FUNCTION_CHAT", null);
            this.mainMenu_screens_addpanels_requests.Visible = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
            this.mainMenu_screens_addpanels_orders.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            this.mainMenu_screens_addpanels_positions.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null);
            this.mainMenu_screens_addpanels_geninfo.Visible = App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
            this.mainMenu_screens_addpanels_users.Visible = false;
            this.mainMenu_screens_addpanels_balance.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            this.mainMenu_screens_addpanels_exposition.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            this.mainMenu_screens_addpanels_logs.Visible = true;
            this.mainMenu_screens_addpanels_neworder.Visible = App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
            this.mainMenu_screens_addpanels_basket.Visible = App.MultiDataCache.isAllowed("FUNCTION_BASKET", null);
            this.mainMenu_screens_addpanel_strateg.Visible = App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null) && App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
            this.mainMenu_screens_addpanel_autobrokers.Visible = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
            this.mainMenu_screens_addpanels_level2.Visible = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
            this.mainMenu_screens_addpanels_trades.Visible = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
            this.mainMenu_screens_addpanels_options.Visible = App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);
            this.mainMenu_screens_addpanels_orderhistory.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
        }

        /// <summary>
        /// Clears the Tag of every Windows menu item, so tag lookups such as getManuByTag no longer
        /// match them. The drop-down closes before the clicked item's Click, whose handler reads its
        /// Tag, so the tags are cleared after that.
        /// </summary>
        private void OnResetWindowMenuTagsClick(object sender, EventArgs e)
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                for (int i = 0; i < this.menuWindows.DropDownItems.Count; i++)
                {
                    this.menuWindows.DropDownItems[i].Tag = null;
                }
            });
        }
    }
}
