/*
 * Holds one screen layout of the trading terminal and moves it to and from an XML workspace file.
 * The layout covers the open application panels, their docking arrangement, toolbar positions,
 * lock state and account-link number. Load and ApplyLoad only pick out the DockingConfig, panels
 * and toolBarMgr nodes and read the root attributes; ApplyXmlSettings later closes every panel,
 * recreates panels from the stored nodes, registers floating ones with the docking manager and
 * replays the stored dock configuration. Save does the reverse, gathering toolbar properties, each
 * panel's XmlSettings, the docking manager's XML, hotkeys and status bar into one document. The
 * Active setter moves the workspace's panels in and out of the NetTrader main window obtained
 * through NetTrader.getInstance().
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui;


using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Forms;
using com.bravoro.zendetro.gui.element;


namespace com.bravoro.zendetro.controls
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
	public class WorkSpace : IDisposable
	{
		/// <summary>
		/// Filter string for file dialogs: the text before the bar is the description, the part
		/// after it is the pattern.
		/// </summary>
		public const string WORKSPACE_FILEFILTER = "Workspace Files (*.wrk)|*.wrk";
        public const string WORKSPACE_EXT   = ".wrk";

        public const string XMLRoot = "<?xml version=\"1.0\"?><!-- \" ProTrader configuration file\" --><protrader xmlns=\"ProTrader\" />";

		#region [DFLT] Toolbars default settings
		/// <summary>
		/// Fallback toolbar layout, used when a workspace has no stored toolbar settings: the sizes
		/// of the four dock sides and, for each named toolbar, its visibility, _tsX, _tsY and dock
		/// side. The list is static and shared by every workspace, so ToolBarSettings may return
		/// this same instance to several callers.
		/// </summary>
		private static ArrayList ScDfltToolbarSettings = new ArrayList(new DynProperty[] {
			new DynProperty("LeftPanel_Width", 0, 0, "hidden"),
			new DynProperty("RightPanel_Width", 0, 0, "hidden"),
			new DynProperty("TopPanel_Height", 50, 0, "hidden"),
			new DynProperty("BottomPanel_Height", 0, 0, "hidden"),
			new DynProperty("toolBar_toolbar.main_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.main_tsX", 3, 0, "hidden"),
			new DynProperty("toolBar_toolbar.main_tsY", 0, 0, "hidden"),
			new DynProperty("toolBar_toolbar.main_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.tictype_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.tictype_tsX", 3, 0, "hidden"),
			new DynProperty("toolBar_toolbar.tictype_tsY", 25, 0, "hidden"),
			new DynProperty("toolBar_toolbar.tictype_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.groups_controller_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.groups_controller_tsX", 844, 0, "hidden"),
			new DynProperty("toolBar_toolbar.groups_controller_tsY", 0, 0, "hidden"),
			new DynProperty("toolBar_toolbar.groups_controller_DocStyle", "Top", 3, "hidden"),
			
			new DynProperty("toolBar_toolbar.charttype_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.charttype_tsX", 787, 0, "hidden"),
			new DynProperty("toolBar_toolbar.charttype_tsY", 25, 0, "hidden"),
			new DynProperty("toolBar_toolbar.charttype_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.chartactions_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.chartactions_tsX", 570, 0, "hidden"),
			new DynProperty("toolBar_toolbar.chartactions_tsY", 25, 0, "hidden"),
			new DynProperty("toolBar_toolbar.chartactions_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.panels_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.panels_tsX", 238, 0, "hidden"),
			new DynProperty("toolBar_toolbar.panels_tsY", 0, 0, "hidden"),
			new DynProperty("toolBar_toolbar.panels_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.windows_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.windows_tsX", 565, 0, "hidden"),
			new DynProperty("toolBar_toolbar.windows_tsY", 0, 0, "hidden"),
			new DynProperty("toolBar_toolbar.windows_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.drawing_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.drawing_tsX", 197, 0, "hidden"),
			new DynProperty("toolBar_toolbar.drawing_tsY", 25, 0, "hidden"),
			new DynProperty("toolBar_toolbar.drawing_DocStyle", "Top", 3, "hidden"),

			new DynProperty("toolBar_toolbar.action_Visibility", true, 4, "hidden"),
			new DynProperty("toolBar_toolbar.action_tsX", 713, 0, "hidden"),
			new DynProperty("toolBar_toolbar.action_tsY", 25, 0, "hidden"),
			new DynProperty("toolBar_toolbar.action_DocStyle", "Top", 3, "hidden")
			});
		#endregion

		/// <summary>
		/// Gets the default toolbar settings.
		/// </summary>
		/// <value>An <see cref="ArrayList"/> collection of <see cref="DynProperty"/> objects.</value>
		public static ArrayList DefaultToolbarSettings
		{
			// Returns the shared static list itself, so a change made through it affects every
			// workspace that falls back to the defaults.
			get{ return ScDfltToolbarSettings; }
		}

		/// <summary>
		/// Stays null until the workspace is deactivated, loaded or has settings assigned; the
		/// ToolBarSettings getter falls back to the defaults while it is null or empty.
		/// </summary>
		private ArrayList mToolBarSettings = null;
		/// <summary>
		/// Gets or sets the toolbars settings.
		/// </summary>
		/// <value>The toolbar settings based on an <see cref="ArrayList"/> collection of <see cref="DynProperty"/> objects.</value>
		public ArrayList ToolBarSettings
		{
			get
			{
				// An empty list counts as no settings: assigning a list with Count 0 makes the
				// getter return the defaults, not the empty list.
				if ( this.mToolBarSettings != null && this.mToolBarSettings.Count > 0 ) return this.mToolBarSettings;
				return ScDfltToolbarSettings;
			}
			set
			{
				this.mToolBarSettings = value;
			}
		}
		/// <summary>
		/// Reactivates the tool bars.
		/// </summary>
		public void ReactivateToolBars()
		{
			try
			{
				// Any exception from the main window is swallowed, so a failed toolbar update
				// never reaches the caller.
				TradeTerminal.ToolBarCallBack(ToolBarSettings);
			}
			catch (Exception){}

		}

		private bool mActive = false;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="WorkSpace"/> is active.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		public bool Active
		{
			get{ return mActive; }
			// Acts only on a real change of state; setting true while already active does nothing,
			// which is why Reactivate clears the field first.
			set
			{
				// if we are being asked to change state then do it
                if( mActive != value ) 
                {
					// change state....
					mActive = value;

					// are we activating ?
                    if ( value ) 
                    {
						// reattach and show all our controls
                        try
						{
							// Toolbars are restored first, then the docking manager's contents,
							// then the MDI panels, and the lock state last.
							TradeTerminal.ToolBarCallBack(ToolBarSettings);
						}
						catch (Exception){}
						this.dockManager1.ShowAllContents();
						this.dockManager1.AllowRedocking = true;
						this.TradeTerminal.SuspendLayout();
						// The window state is captured before Show and written back after it, so a
						// minimized or maximized panel comes back in the same state.
						FormWindowState PanelWindowState;
						foreach(ApplicationPanelNew ap in mACPanels )
						{
							// Only non-floating panels are handled here; floating panels belong to
							// the docking manager and come back through ShowAllContents.
							if(!ap.floatState)
							{
								// Detached panels are shown as separate top-level windows and do
								// not get the main window as MDI parent.
								if(!ap.Detached)
									ap.MdiParent = TradeTerminal;
								PanelWindowState = ap.WindowState;
								ap.Show();
								ap.WindowState = PanelWindowState;
							}
						}
						this.TradeTerminal.PerformLayout();
						this.TradeTerminal.ResumeLayout(true);
						// Reapplying the lock state resets AllowRedocking and AllowResize on the
						// docking manager, so a locked workspace loses the redocking just enabled
						// above.
						this.Locked = mLockState;

						// Sizes are updated and tables refreshed only after the layout has been
						// resumed.
						this.UpdatePanelsSize();
						this.RefreshAllPanels();
					}
					else 
					{
						// detach and hide all our conrols
						this.TradeTerminal.SuspendLayout();
						foreach( ApplicationPanelNew ap in mACPanels )
						{
							if(!ap.floatState)
							{
								ap.Hide();
								// Clearing the MDI parent takes the hidden panel out of the main
								// window, so the next workspace activated there does not inherit
								// it.
								ap.MdiParent = null;
							}
						}
						this.TradeTerminal.PerformLayout();
						this.TradeTerminal.ResumeLayout(true);
						this.dockManager1.AllowRedocking = false;
						// Redocking is turned off while inactive; while inactive, hiding contents
						// does not set CloseOnHide, so the contents are kept.
						this.dockManager1.HideAllContents();

						// save toolbar settings
						this.ToolBarSettings = this.TradeTerminal.ToolBarProperties;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flag without side effects so that the following assignment runs the whole
        /// activation path even when already active.
        /// </summary>
        public void Reactivate()
        {
			this.mActive = false;
			this.Active = true;
		}

		#region [PRIV] Owner
        private WorkSpaceOwnerApp owner;
        /// <summary>
        /// Set only by ApplyLoad, which falls back to WorkSpaceOwnerApp.Application when the file
        /// has no owner attribute.
        /// </summary>
        internal WorkSpaceOwnerApp Owner
        {
            get { return owner; }
        }
		#endregion

		private DockingManager dockManager1;
        public DockingManager DockManager
        {
            get { return dockManager1; }
        }

		private XmlNode dockMgrConfig;
		private XmlNode panelsNode;
        private XmlNode toolbarsNode;
		/// <summary>
		/// Holds ApplicationPanelNew objects; every loop in the class casts its items to that type.
		/// </summary>
		private ArrayList mACPanels = new ArrayList();
        private ApplicationPanelNew mActivePanel = null;
		private string mName = "";
		private string mFileName = "";
        private bool mLockState = false;
        /// <summary>
        /// Link number newly added panels are given; showPanel treats 1 as the link with no saved
        /// account to apply.
        /// </summary>
        public int ActiveLink = 1;
        /// <summary>
        /// Maps a link number to the account string stored by SaveAcoountLink.
        /// </summary>
        private Hashtable multiLinks = new Hashtable();

		#region [PROT] Set the docking manager up
		public WorkSpace()
		{
			// The docking manager is hosted by the main window and starts with redocking off; only
			// activation turns it on.
			this.dockManager1 = new DockingManager(this.TradeTerminal, VisualStyle.Office2007Blue);
            this.dockManager1.FeedbackStyle = DragFeedbackStyle.Diamonds;
            this.dockManager1.TabControlCreated += new DockingManager.TabControlCreatedHandler(this.OnTabControlCreated);
			this.dockManager1.ContextMenu += new DockingManager.ContextMenuHandler(this.dockManager1_ContextMenu);
			this.dockManager1.WindowActivated += new DockingManager.WindowHandler(this.dockManager1_WindowActivated);
			this.dockManager1.ContentHidden += new DockingManager.ContentHandler(this.dockManager1_ContentHidden);
			this.dockManager1.FloatingFormActivated += new DockingManager.FloatingFormHandler(this.dockManager1_FloatingFormActivated);

            this.dockManager1.OuterControl = TradeTerminal.OuterControl;

            this.dockManager1.AllowRedocking = false;
		}

		#endregion

		#region Members
        public virtual void UpdateTotal()
		{
			// An exception from one panel is logged with the panel's text and the loop goes on
			// with the next panel.
			for(int i=0;i < mACPanels.Count;i++ )
				try
				{
					((ApplicationPanelNew)mACPanels[i]).UpdateTotal();
				}
				catch (Exception ex)
				{
					Utils.log("Error UpdateTotal. Panel " + mACPanels[i].ToString() + " Error " + ex.Message );
				}
		}
        /// <summary>
        /// Updates the lines
        /// </summary>
		public virtual void UpdateItems()
		{
			// Same per-panel error handling as UpdateTotal: one failing panel does not stop the
			// others.
			for(int i=0;i < mACPanels.Count;i++ )
				try
				{
					((ApplicationPanelNew)mACPanels[i]).UpdateItems();
				}
				catch (Exception ex)
				{
					Utils.log("Error UpdateItems. Panel " + mACPanels[i].ToString() + " Error " + ex.Message );
				}
		}

		public virtual void UpdateLotsVisible(bool lotsVisible)
		{
			// No per-panel error handling here, so an exception from one panel stops the update
			// for the panels after it.
			foreach (ApplicationPanelNew panel in mACPanels)
			{
				panel.UpdateSettings(lotsVisible);
			}
        }

		public virtual void ReInitialize()
		{
			foreach (ApplicationPanelNew panel in mACPanels)
			{
   				panel.ReInitialize();
			}
		}

		#endregion
		/// <summary>
		/// Sets the visual style.
		/// </summary>
		/// <param name="value"></param>
		public void SetVisualStyle(VisualStyle value)
		{
			this.dockManager1.Style = value;
			// The two type checks are independent, so a panel that is both a DotNetMagicForm and a
			// MessagesPanel gets the style set twice.
			for (int i = 0; i < mACPanels.Count; i++)
			{
				if (mACPanels[i] is DotNetMagicForm)
				{
					((DotNetMagicForm)mACPanels[i]).Style = value;
				}
				if (mACPanels[i] is MessagesPanel)
				{
					((MessagesPanel)mACPanels[i]).Style = value;
				}
			}
		}
		#region Docking Manager stuff
		private void dockManager1_FloatingFormActivated(DockingManager sender, FloatingForm form)
		{
		}

		private void dockManager1_ContextMenu(object sender, Crownwood.DotNetMagic.Docking.ContentCollection contents, ContextMenuStrip contextMenu, System.ComponentModel.CancelEventArgs cea)
		{
            // The docking manager's own menu is always suppressed; only floating application
            // panels show a replacement menu below.
            cea.Cancel = true;
            Content c = null;
            // The sender is either a window detail, which carries its content directly, or a
            // floating form, whose content is the page shown in its active tabbed window.
            WindowDetail wd = sender as WindowDetail;
            if (wd != null)
                c = wd.Content;

            if (c == null)
            {
                FloatingForm ff = sender as FloatingForm;
                if (ff != null)
                {
                    WindowContentTabbed w = ff.ActiveControl as WindowContentTabbed;
                    c = w.CurrentContent;
                }
            }

            if (c != null && c.ParentWindowContent != null)
            {
                // Only floating panels get the panel's own state menu at the cursor; for docked
                // content nothing is shown because the default menu was cancelled.
                if (c.ParentWindowContent.State == Crownwood.DotNetMagic.Docking.State.Floating)
                {
                    ApplicationPanelNew ap = c.Control as ApplicationPanelNew;
                    if (ap != null)
                    {
                        ContextMenuStrip cm = ap.getStatePopupMenu() as ContextMenuStrip;
                        cm.Show(Cursor.Position);
                    }
                }
            }

		}

		// A window has just been activated - may not be same one as previous active
		private void dockManager1_WindowActivated(DockingManager sender, Window window)
		{
            // Only interested in content windows...
            WindowContent w = window as WindowContent;
			// A content whose control is not an application panel sets ActivePanel to null; a
			// panel flagged NoActivation leaves the current active panel unchanged.
			if (w != null)
			{
				// Get access to currently displayed page
				Content c = w.CurrentContent;
				if (c != null)
				{
                    // Get an application panel
                    ApplicationPanelNew ap = c.Control as ApplicationPanelNew;
                    if (ap!=null && ap.NoActivation)
                        return;

                    ActivePanel = ap;
				}
			}
		}

		/// <summary>
		/// While the workspace is active, hiding a content also marks it to close; during
		/// deactivation (HideAllContents) the contents are left intact.
		/// </summary>
		protected virtual void dockManager1_ContentHidden(Content c, EventArgs cea)
		{
			if (this.mActive)
			{
				c.CloseOnHide = true;
			}
		}

		protected void OnTabControlCreated(Crownwood.DotNetMagic.Controls.TabControl tabControl) 
		{
        }

		#endregion

		#region Menu Event Handlers

		protected void setStatusText(string text)
		{
			NetTrader.getInstance().setStatusText(text);
		}

        /// <summary>
        /// Looked up through the singleton on every access, so any member that uses it works with
        /// whichever main window instance exists at that moment.
        /// </summary>
        private gui.NetTrader TradeTerminal
        {
			get { return NetTrader.getInstance(); }
        }

        public virtual void restoreWindows()
        {
            // Restoring reapplies the nodes captured at the last load, so every layout change made
            // since then is discarded.
            DialogResult result = MessageBox.Show(Resources.getResource("restore_ask"), 
                "Restore", MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes) 
            {
				this.TradeTerminal.Cursor = Cursors.WaitCursor;
                setStatusText(Resources.getResource("mainMenu.windows.restoring"));
                this.ApplyXmlSettings();
                TradeTerminal.OnResize();
				this.TradeTerminal.Cursor = Cursors.Default;
            }
        }
        #endregion
        /// <summary>
        /// The index never advances: each pass removes the item at position 0 until the list is
        /// empty. Removing before Close means panel_Closed's RemovePanel finds nothing left to
        /// remove.
        /// </summary>
        public void closeAll()
        {
            int i = 0;
            while (i < mACPanels.Count)
            {
                ApplicationPanelNew ap = mACPanels[i] as ApplicationPanelNew;
                mACPanels.Remove(ap);
                ap.Close();
            }
            this.dockManager1.Contents.Clear();        
        }

		public void minimiseAll()
		{
			// Floating panels are left as they are; only MDI or detached panels are minimized.
			for (int i = 0; i < mACPanels.Count; i++)
			{
				ApplicationPanelNew ap = mACPanels[i] as ApplicationPanelNew;
				if (!ap.floatState)
					ap.WindowState = FormWindowState.Minimized;
			}
		}
        /// <summary>
        /// Show/Hide Panel
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="show"></param>
        public virtual void showPanel(ApplicationPanelNew panel,bool show)
        {
			// The display mode comes from Utils settings, but a locked workspace always takes the
			// third branch. The dockable branch only sets the floating position and state and does
			// not call reShowPanel.
			if (show)
			{
				if (Utils.isNewPanelDockable() && !mLockState)
				{
					panel.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
					// The panel is centred horizontally and placed at one third of the free
					// height: a 1200x900 terminal and a 400x300 panel give (400, 200).
					panel.FloatDisplayLocation = new Point((TradeTerminal.Width - panel.Width) / 2, (TradeTerminal.Height - panel.Height) / 3);
					panel.dockState = Crownwood.DotNetMagic.Docking.State.Floating;
					panel.floatState = true;
				}
				else if (Utils.isNewPanelMdi() && !mLockState)
				{
					reShowPanel(panel);
				}
				else if (Utils.isNewPanelNew() || mLockState)
				{
					panel.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
					// reShowPanel runs before Detached is set, so the panel first gets the main
					// window as MDI parent.
					reShowPanel(panel);
					panel.Detached = true;
					if (mLockState)
					{
						panel.WindowState = System.Windows.Forms.FormWindowState.Normal;
						panel.Locked = true;
						if (panel.titleToolStrip != null)
						{
							panel.titleToolStrip.CreateInLockWorkspace = true;
						}
					}
				}
			}
			// Registration runs only the first time a panel is seen; a repeated call for the same
			// panel only repeats the display steps above.
			if (!mACPanels.Contains(panel))
            {
				panel.SetFocuseClickOnEachControl(panel, true);
                panel.Closed += new EventHandler(this.panel_Closed);
				panel.ParentTradePanel = TradePanel.TradePanelInstance;
                mACPanels.Add(panel);
                if (panel.LinkingEnabled)
                {
                    // Example: ActiveLink 3 and a panel linked to 1 sets the panel to 3, and if an
                    // account was saved for link 3 the panel switches to that account; with
                    // ActiveLink 1 the account is never changed.
                    if (this.ActiveLink != panel.getLinked())
                    {
                        panel.setLinked(ActiveLink);
                        if (this.ActiveLink != 1 && GetAcoountLink(ActiveLink) != null)
                        {
                            panel.changeAccount(GetAcoountLink(ActiveLink), false);
                        }
                    }
                }
				// A panel added hidden is registered but does not become the active panel.
				if (show)
					this.ActivePanel = panel;
            }
        }

        /// <summary>
        /// Uses the toolbar node captured by the last load. With no such node the defaults are
        /// stored, but the callback receives the local list, which is empty in that branch.
        /// </summary>
        public virtual void ReloadToolBars()
        {
            ArrayList value = new ArrayList();
            if (toolbarsNode != null)
            {
                foreach (XmlNode node in toolbarsNode.ChildNodes)
                {
                    value.Add(new DynProperty(node));
                }
                ToolBarSettings = value;
                if (mActive)
                {
                    TradeTerminal.ToolBarCallBack(value);
                }
            }
            else
            {
                ToolBarSettings = DefaultToolbarSettings;
                if (mActive)
                {
                    TradeTerminal.ToolBarCallBack(value);
                }
            }
            PushTheDockmanager();
        }

        /// <summary>
        /// The order matters: all panels are closed, toolbars applied, panels recreated from the
        /// panels node, floating panels registered with the docking manager, and only then the
        /// stored dock configuration loaded. ShowUnmatchedOnLoad is turned off before the
        /// configuration is loaded.
        /// </summary>
        public virtual void ApplyXmlSettings()
        {
            try
            {
				closeAll();
                this.dockManager1.Contents.Clear();
                this.dockManager1.ShowUnmatchedOnLoad = false;
            }
            catch (System.Exception){}
            // Each stage has its own try block, so a missing node (for example a null
            // toolbarsNode) skips only that stage.
            try
            {
                ArrayList values = new ArrayList();
                foreach (System.Xml.XmlNode xn in toolbarsNode.ChildNodes)
                {
                    values.Add(new DynProperty(xn));
                }
                ToolBarSettings = values;
                if (mActive)
                {
                    TradeTerminal.ToolBarCallBack(values);
                }
            }
            catch (System.Exception){}
            try
            {
                ApplyXmlPanelsSettings( panelsNode);
            }
            catch (System.Exception){}

			// Layout is suspended only while the main window is visible, and the resume below
			// checks the same condition.
			if (TradeTerminal.Visible)
				TradeTerminal.SuspendLayout();
            try
            {
                for (int i = 0; i < mACPanels.Count; i++)
                {
                    // registerPanel acts only on panels marked as floating; unregisterPanel below
                    // handles the rest.
                    this.registerPanel((ApplicationPanelNew)mACPanels[i], TradeTerminal.Visible);
                }
                if (dockMgrConfig != null)
                {
                    this.SetDockConfig(dockMgrConfig);
                }
            }
            catch(System.Exception){}

			if (TradeTerminal.Visible)
			{
				TradeTerminal.PerformLayout();
				TradeTerminal.ResumeLayout(true);
			}
			for (int i = 0; i < mACPanels.Count; i++)
            {
                // Non-floating panels lose any docking content reference and are shown only when
                // the main window is visible.
                this.unregisterPanel((ApplicationPanelNew)mACPanels[i], TradeTerminal.Visible);
            }
			foreach (ApplicationPanelNew panel in Panels)
			{
				panel.RefreshTable();
			}
        }

        private XmlNode getPanelsNodeXmlSettings(XmlDocument doc)
        {
            // Panel settings are written in the order of the panel list, each imported deeply into
            // the target document.
            System.Xml.XmlNode results = doc.CreateElement("panels");
            foreach (ApplicationPanelNew panel in Panels)
            {
                results.AppendChild(doc.ImportNode(panel.XmlSettings, true));
            }
            return results;
        }

        private void ApplyXmlPanelsSettings(XmlNode parent)
        {
            if (parent != null)
            {
                // Each child node has its own try block, so a bad panel entry is logged and the
                // remaining entries still load.
                for (int i = 0; i < parent.ChildNodes.Count; i++)
                {
                    try
                    {
                        XmlNode node = parent.ChildNodes[i];

                        if (node.NodeType == XmlNodeType.Element)
                        {
                            // obtain the panel type
                            string panelType;
                            try
                            {
                                // An element named "panel" (case and spaces ignored) gives its
                                // name attribute trimmed and upper-cased, so name=" chart "
                                // becomes "CHART"; any other element name, or a missing attribute,
                                // gives an empty string.
                                panelType = ((node.Name.Trim().ToLower() == "panel") ? node.Attributes["name"].Value.Trim().ToUpper() : "");
                            }
                            catch { panelType = ""; }

                            // The panel returned by TradePanel receives the whole stored element
                            // as its settings; a null result skips that entry.
                            ApplicationPanelNew im = TradePanel.TradePanelInstance.ShowPanelByName(panelType, false, false);

                            if (im != null)
                                im.XmlSettings = (XmlElement)node;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utils.log(ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Only detaches the panel from this workspace; the panel is not closed.
        /// </summary>
        public virtual void RemovePanel(ApplicationPanelNew panel)
        {
            if (mACPanels.Contains(panel))
            {
                mACPanels.Remove(panel);
                panel.ParentTradePanel = null;
            }
        }
        /// <summary>
        /// Gets the panels.
        /// </summary>
        /// <value>The panels.</value>
		public ICollection Panels
		{
			// Exposes the live list, not a copy, so changes to the workspace show through it.
			get{ return mACPanels as ICollection; }
		}
        /// <summary>
        /// Gets the panels array.
        /// </summary>
        /// <value>The panels array.</value>
		public ArrayList PanelsArray
		{
			get{ return mACPanels; }
		}
        /// <summary>
        /// Gets the panel of type listed
        /// </summary>
        /// <param name="panelType"></param>
        /// <returns></returns>
		public ApplicationPanelNew GetPanelOfType(Type panelType)
        {
			// Matches the exact runtime type, so subclasses of panelType are not found; the first
			// match in list order is returned.
			for(int i=0;i<mACPanels.Count;i++)
                if (mACPanels[i].GetType() == panelType)
					return (ApplicationPanelNew)mACPanels[i];
			return null;
		}
        public void ClearAllPanels()
        {
          		// Each panel's failure is logged and the loop continues with the next one.
          		for(int i=0;i < mACPanels.Count;i++ )
					try
					{
						((ApplicationPanelNew)mACPanels[i]).clear();
					}
					catch (System.Exception ex)
					{
						Utils.log("TradePanel clear all panels. Panel " + mACPanels[i].ToString() + " Error " + ex.Message );
					}
        }
        public void populateAllPanel(BaseDataCache dc)
        {
            // Each panel's failure is logged and the loop continues with the next one.
            for (int i = 0; i < mACPanels.Count; i++)
                try
                {
				((ApplicationPanelNew)mACPanels[i]).populate(dc);
                }
                catch (System.Exception ex)
                {
                    Utils.log("TradePanel populate all panels. Panel " + mACPanels[i].ToString() + " Error " + ex.Message);
                }
        }

        /// <summary>
        /// Shows the panel.
        /// </summary>
        public void showAllPanels()
        {
			foreach (ApplicationPanelNew panel in mACPanels)
			{
				this.reShowPanel(panel);
			}
        }
        #region Dock manager methods
        /// <summary>
        /// Gets the dock mgr config.
        /// </summary>
        /// <returns>An <see cref="XmlNode"/> node with the appropriate settings.</returns>
		public XmlNode GetDockMrgConfig()
		{
			// save the config to a stream....
			MemoryStream s = new MemoryStream();
            // Encoding.UTF8 makes the writer emit a byte-order mark at the start of the stream.
            System.Xml.XmlTextWriter rwriter = new XmlTextWriter(s, Encoding.UTF8);
            rwriter.WriteStartDocument();
			dockManager1.SaveConfigToXml(rwriter);
			rwriter.Flush();

            // GetBuffer may be longer than the written data, so only s.Length bytes are decoded;
            // the first character, the byte-order mark, is dropped before parsing.
            string strConfg = (Encoding.UTF8.GetString(s.GetBuffer(), 0, (int)s.Length)).Remove(0, 1);

            System.Xml.XmlDocument newDockConfig = new System.Xml.XmlDocument();            
            newDockConfig.LoadXml(strConfg);

            return newDockConfig.DocumentElement;
		}
        /// <summary>
        /// Sets the dock config.
        /// </summary>
        /// <param name="xmlNode"></param>
		protected void SetDockConfig(XmlNode xmlNode)
		{
            // The node's outer XML is encoded back to UTF-8 bytes so the docking manager can read
            // it as a stream.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xmlNode.OuterXml);
            MemoryStream t = new MemoryStream(bytes);
            dockManager1.LoadConfigFromStream(t);
		}
        /// <summary>
        /// Gets the content associated with the panel given
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
		private Content getContentFromPanel(ApplicationPanelNew ap)
		{
			// Contents are matched by UniqueName, which reShowPanel and registerPanel set to the
			// panel's InternalName; the first match is returned.
			foreach (Content c in this.dockManager1.Contents)
			{
				if (c.UniqueName == ap.InternalName)
					return c;
			}
			return null;
		}
        /// <summary>
        /// Registers the execution panel with the dock manager.
        /// </summary>
        /// <param name="ap"></param>
		private void registerPanel(ApplicationPanelNew ap, bool showFloat)
		{
			// Only floating panels get a docking content here; it is added docked left with zero
			// location and sizes, and ApplyXmlSettings then loads the stored dock configuration.
			if (ap.floatState)
			{
				Content winContent = new Content(this.dockManager1, ap, ap.Text);
				winContent.DisplayLocation = new Point(0, 0);
				winContent.FloatingSize = new Size(0, 0);
				winContent.DisplaySize = new Size(0, 0);
				winContent.UniqueName = ap.InternalName;
				winContent.CloseOnHide = false;
				this.dockManager1.Contents.Add(winContent);
				this.dockManager1.AddContentWithState(winContent, Crownwood.DotNetMagic.Docking.State.DockLeft);
				ap.DockMgrContent = winContent;
				// The handler keeps the panel's DockMgrContent pointing at this content whenever
				// the content's properties change.
				winContent.PropertyChanged += new Crownwood.DotNetMagic.Docking.Content.PropChangeHandler(this.cnt_PropertyChanged);
			}
		}

        /// <summary>
        /// Unregisters the execution panel with the dock manager.
        /// </summary>
        /// <param name="ap"></param>
        private void unregisterPanel(ApplicationPanelNew ap, bool showFloat)
        {
            if (!ap.floatState)
            {
				ap.DockMgrContent = null;
				ap.DoNotDispose = false;
                if (showFloat)
                {
					// The panel is shown in the Normal state and then given its saved state back.
					FormWindowState s = ap.WindowState;
					ap.WindowState = FormWindowState.Normal;
					ap.Show();
					ap.WindowState = s;
				}
			}
		}

		public void reShowPanel(ApplicationPanelNew ap,bool showFloat,Crownwood.DotNetMagic.Docking.State dockState)
        {
			if (showFloat)
            {
				ap.MdiParent = null;
				Content cnt = new Content(this.dockManager1, ap, ap.Text);
				// A floating content takes FloatDisplayLocation unless it is empty, that is (0,0),
				// in which case the form's current Location is used; the floating size follows the
				// same rule with FloatDisplaySize and Size.
				if (dockState == Crownwood.DotNetMagic.Docking.State.Floating)
				{
					if (!ap.FloatDisplayLocation.IsEmpty)
						cnt.DisplayLocation = ap.FloatDisplayLocation;
					else
						cnt.DisplayLocation = ap.Location;
					
					if (!ap.FloatDisplaySize.IsEmpty)
						cnt.FloatingSize = ap.FloatDisplaySize;
					else
						cnt.FloatingSize = ap.Size;
				}
				cnt.UniqueName = ap.InternalName;
				cnt.CloseOnHide = false;
				this.dockManager1.Contents.Add(cnt);
				this.dockManager1.AddContentWithState(cnt, dockState);
				// The content is added to the collection, given its dock state and shown, and only
				// then stored on the panel.
				this.dockManager1.ShowContent(cnt);
				ap.DockMgrContent = cnt;
                cnt.PropertyChanged += new Content.PropChangeHandler(this.cnt_PropertyChanged);
			}
			else 
			{
				// Switching to MDI mode removes any docking content first; DoNotDispose is raised
				// only for the time that removal takes.
				Content cnt = ap.DockMgrContent;
				ap.DockMgrContent = null;
				ap.DoNotDispose = true;
				if ((cnt != null) && this.dockManager1.Contents.Contains(cnt))
				{
					this.dockManager1.Contents.Remove(cnt);
				}
				ap.DoNotDispose = false;
				ap.FormBorderStyle = FormBorderStyle.Sizable;
				ap.MdiParent = TradeTerminal;
				ap.Show();
			}
			// Both branches end by telling the panel its dock mode changed.
			ap.RaiseChangeDockMode();
        }

        private void cnt_PropertyChanged(Crownwood.DotNetMagic.Docking.Content content, Content.Property property)
        {
            ApplicationPanelNew ap = content.Control as ApplicationPanelNew;
            if (ap != null)
            {
                ap.DockMgrContent = content;
            }
        }

        #endregion
        #region DOCKMGR RESHOW
		public void reShowPanel(ApplicationPanelNew ap)
		{
			// Redisplays the panel using the float and dock state already stored on it.
			this.reShowPanel(ap, ap.floatState, ap.dockState);
		}
		#endregion

		public virtual ApplicationPanelNew ActivePanel
		{
			get{ return mActivePanel; }
			set
			{
				// Activate is called only for MDI children; the toolbars and menu below are
				// updated even when the value is null.
				this.mActivePanel = value;
				if (mActivePanel != null && mActivePanel.MdiParent != null)
					mActivePanel.Activate();

				NetTrader tt = TradeTerminal;
				// protect against being called during a close operation...
				if (tt == null)
					return;

				// update the toolbars
				tt.UpdateToolBars(mActivePanel);

				// if we are being asked to deactivate then clear the menu items
				if (this.mActivePanel != null)
                {
					tt.setMenuActions(this.mActivePanel.Name, this.mActivePanel.popupMenu1);
                }
				else
                {
                    tt.setMenuActions("", null);
                }
			}
		}
		
		#region Window Event handling

		/// <summary>
		/// Event has been fired by registered execution panel which is closing.
		/// </summary>
		/// <param name="sender">
		///	<para>
		/// The execution panel which is closing
		///		</para>
		/// </param>
		/// <param name="e">
		///	<para>
		/// unused
		///		</para>
		/// </param>
		private void panel_Closed(object sender, EventArgs e)
		{
			((ApplicationPanelNew)sender).SetFocuseClickOnEachControl((ApplicationPanelNew)sender, false);
			// Clears the active panel when it closes, so ActivePanel never keeps a closed panel.
			if ((ApplicationPanelNew)sender == mActivePanel)
			{
				mActivePanel = null;
			}
			RemovePanel((ApplicationPanelNew)sender);
		}
		#endregion

		#region [PROT] Snapshot and sav INFO
		public string Name
		{
			get{ return mName; }
			set{ mName = value; }
		}
        public string FileName
        {
			get { return mFileName; }
            set { mFileName = value; }
        }

		public override string ToString()
		{
            // The file name is shortened to its last 20 characters behind "..." when longer, then
            // appended after " / "; with an empty file name only the workspace name is returned.
            string s = mFileName;
            if (s.Length > 20)
                s = "..." + s.Substring(s.Length - 20);
            if (s.Length > 0)
                s = " / " + s;
            return mName + s;
		}

        private XmlNode getConfigNode(XmlDocument doc, string tagName)
        {
            // locate the child element
            System.Xml.XmlNodeList nl = doc.GetElementsByTagName(tagName);
            // Returns the first element with that name anywhere in the document, or null when
            // there is none.
            if (nl == null || nl.Count <= 0)
                return null;

            // return the node
            return nl[0];
        }
        
        /// <summary>
        /// Load from strean
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool Load(System.IO.Stream stream, string fileName)
        {
			try
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With no resolver, external references in the file are not fetched while loading.
				doc.XmlResolver = null;
                // The stream is rewound before reading, so it must be seekable.
                stream.Position = 0;
				doc.Load(stream);

				return ApplyLoad(doc, fileName);
			}
			catch (System.Exception exc)
			{
				Utils.log("WorkSpace::Load( Name: {1}  File: {2} ) -> failed. Reason {0}", exc.Message, mName, mFileName);
                return false;
			}
		}
		
		/// <summary>
		/// Load from file
		/// </summary>
		/// <param name="fileName"></param>
		public bool Load(string fileName)
		{
			try
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileName);

				return ApplyLoad(doc, fileName);
			}
			catch (System.Exception exc)
			{
				Utils.log("WorkSpace::Load( Name: {1}  File: {2} ) -> failed. Reason {0}", exc.Message, mName, mFileName);
                return false;
			}
		}

		/// <summary>
		/// Загрузка настроек из файла
		/// </summary>
		/// <param name="fileName"></param>
        private bool ApplyLoad(XmlDocument doc, string fileName)
		{
			try
			{
				// Only the nodes are kept here; panels and docking are rebuilt later by
				// ApplyXmlSettings.
				dockMgrConfig = getConfigNode(doc, "DockingConfig");
				panelsNode    = getConfigNode(doc, "panels");
				toolbarsNode  = getConfigNode(doc, "toolBarMgr");

                // load hotkeys
                HotKeysBase.GetInstance().XmlSettings = this.getConfigNode(doc, "Hotkeys");
                // The cast yields null when the node is missing or is not an element.
                TradeTerminal.StatusBar.xmlSettings = this.getConfigNode(doc, "StatusBar") as XmlElement;

				XmlNode rootNode = getConfigNode(doc, "prottrader");
				mName = (rootNode != null && rootNode.Attributes["name"] != null) ? 
					rootNode.Attributes["name"].Value : System.IO.Path.GetFileNameWithoutExtension(fileName);
                owner = (rootNode != null && rootNode.Attributes["owner"] != null) ?
                    (WorkSpaceOwnerApp)Enum.Parse(typeof(WorkSpaceOwnerApp), rootNode.Attributes["owner"].Value) : WorkSpaceOwnerApp.Application;
				// Assigning Locked runs the setter, so the lock state is pushed to the docking
				// manager, the main window and the current panels during load. Fields assigned
				// before a failing parse keep their new values.
				Locked       = (rootNode != null && rootNode.Attributes["locked"] != null) ? bool.Parse(rootNode.Attributes["locked"].Value) : false;
				ActiveLink   = (rootNode != null && rootNode.Attributes["activeLink"] != null) ? int.Parse(rootNode.Attributes["activeLink"].Value) : 1;

                mFileName = fileName;
				// load the settings up
				return true;
			}
			catch (System.Exception exc)
			{
				Utils.log("WorkSpace::ApplyLoad(Name: {1}  File: {2} ) -> failed. Reason {0}", exc.Message, mName, mFileName);
                return false;
			}
		}
	
		//
		// сохранить представление
		//
		public bool Save(WorkSpaceOwnerApp owner)
		{
			try
			{
				//
				// сохранить представление в файл
				//

				System.Xml.XmlDocument doc = new XmlDocument();

				// The application name goes into the XML comment at the head of the file.
				string strComment = Const.getAppName() + " workspace file";

                // init the xml with the header
                doc.LoadXml("<?xml version=\"1.0\"?><!-- \"" + strComment + "\" --><prottrader xmlns=\"ProTrader\" />");

				// create the prottrader node...
				XmlNode rootNode = doc.GetElementsByTagName("prottrader")[0];
				rootNode.Attributes.Append(doc.CreateAttribute("name"));
				rootNode.Attributes["name"].Value = this.Name;
                rootNode.Attributes.Append(doc.CreateAttribute("owner"));
                rootNode.Attributes["owner"].Value = owner.ToString();
				rootNode.Attributes.Append(doc.CreateAttribute("locked"));
				rootNode.Attributes["locked"].Value = this.Locked.ToString();
				rootNode.Attributes.Append(doc.CreateAttribute("activeLink"));
				rootNode.Attributes["activeLink"].Value = ActiveLink.ToString();

				// save the toolbar settings
				XmlNode toolbarsNode = doc.CreateElement("toolBarMgr");
				// Only the active workspace pulls the live toolbar layout from the main window; an
				// inactive one writes what it stored when it was deactivated or loaded.
				if ( TradeTerminal.ActiveWorkSpace == this )
					this.ToolBarSettings = TradeTerminal.ToolBarProperties;
				ArrayList toolbarSettings = this.ToolBarSettings;
                foreach (DynProperty item in toolbarSettings)
				{
                    toolbarsNode.AppendChild(doc.ImportNode(item.ToXml(), true));
				}
                // end of Save Toolbar Settings

				rootNode.AppendChild(toolbarsNode);

				// save the panels
				XmlNode panelsNode = getPanelsNodeXmlSettings(doc);
				// Panels, docking configuration, hotkeys and status bar are imported in that order
				// under the root element.
				rootNode.AppendChild(doc.ImportNode(panelsNode, true));

				// save the dock mgr config
				XmlNode dockingNode = GetDockMrgConfig();
				rootNode.AppendChild(doc.ImportNode(dockingNode, true));

                // save the hotkeys
                XmlNode hotkeysNode = HotKeysBase.GetInstance().XmlSettings;
                rootNode.AppendChild(doc.ImportNode(hotkeysNode, true));
				
				XmlNode statusBarNode = TradeTerminal.StatusBar.xmlSettings;
				rootNode.AppendChild(doc.ImportNode(statusBarNode, true));

                // Panels are refreshed before the file is written.
                RefreshAllPanels();
	
				// save the doc out
				doc.Save(this.mFileName);

				// all ok return success
				return true;
			}
			catch (System.Exception exc)
			{
				Utils.log("WorkSpace::Save( Name: {1}  File: {2} ) -> failed. Reason {0}", exc.Message, mName, mFileName);
                return false;
			}
		}

		#endregion
        public void RefreshAllPanels()
        {
            foreach (ApplicationPanelNew ap in mACPanels)
            {
                ap.RefreshTable();
            }

        }

        public void PushTheDockmanager()
        {
            GetDockMrgConfig();
        }
		
		#region IDisposable Members

		/// <summary>
		/// Closes every panel before disposing the docking manager that may still hold their
		/// contents.
		/// </summary>
		public void Dispose()
		{
			this.closeAll();
            this.dockManager1.Dispose();
		}
		#endregion
		
		/// <summary>
		/// Gets or sets the lock state.
		/// </summary>
		/// <value>The lock state.</value>
        public bool Locked
        {
			get{ return mLockState; }
			set
			{
				// The value is stored first so the docking manager, the main window and every
				// panel receive the same state.
				mLockState = value;

				// set up the state of the docking manager...
				if (this.dockManager1 != null)
                {
					// Locking turns off both redocking and resizing in the docking manager.
					this.dockManager1.AllowRedocking = !mLockState;
					this.dockManager1.AllowResize = ! mLockState;
                }
				NetTrader.getInstance().Locked = mLockState;

				foreach (ApplicationPanelNew panel in this.mACPanels)
				{
					panel.Locked = value;
				}
			}
		}

		public void UpdatePanelsSize()
		{
			TradeTerminal.SuspendLayout();
			foreach (ApplicationPanelNew panel in this.mACPanels)
			{
				// Every panel receives the same UpdateSize call while the main window's layout is
				// suspended.
				panel.UpdateSize(1,1);
			}
			TradeTerminal.ResumeLayout();
		}

        public bool IsMessagePanelPresent()
        {
			for( int i=0; i < mACPanels.Count; i++ )
			{
				// Checks by type, so any subclass of MessagesPanel also counts.
				if ( mACPanels[i] is MessagesPanel )
					return true;
			}
			return false;
        }

        public void ApplyLinkToAllPanels(int link)
        {
			// Every current panel is set to the link, and panels added later get it through
			// ActiveLink.
			foreach (ApplicationPanelNew panel in mACPanels)
			{
                panel.setLinked(link);
			}
            ActiveLink = link;
        }

        public void SaveAcoountLink(int color, string value)
        {
            // A second call for the same link number replaces the stored account.
            multiLinks[color] = value;
        }

        public string GetAcoountLink(int color)
        {
            // Returns null for a link number that has no saved account.
            if(multiLinks.ContainsKey(color))
                return multiLinks[color].ToString();
            return null;
        }
    }
}
