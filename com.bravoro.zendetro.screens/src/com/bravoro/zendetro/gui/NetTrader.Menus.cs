/*
 * Runs the main form's menus. The File and context-menu workspace commands hand off to the form's
 * workspace methods (NewWorkSpace, LoadWorkSpace, SaveWorkSpace, CloseWorkSpace).
 * initMainMenuImages and internationalize give each fixed menu item its icon and caption. The
 * Fill*Menu methods build the style, toolbar and layout submenus at run time; their click handlers
 * read back the item's Tag. getMenus, addMenus and resortPanelsMenu rebuild the Screens menu from
 * a nested description of tags, separators and submenus, moving existing items rather than
 * creating new ones. ProcessException moves error display onto the UI thread.
 */
#define DEBUGMODE
using System;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security.Principal;
using System.Resources;

using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Common;

/**
 * Main form that appears after login.
 * 
 */

namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader : Crownwood.DotNetMagic.Forms.DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter

	{
		/// <summary>
		/// Save current workspace as the new one
		/// </summary>
		public void menuFile_saveasWorkspace_Click(object sender, System.EventArgs e)
		{
			WorkSpace ws = ActiveWorkSpace;
			// The only difference from the plain save handler below is the second argument, true
			// here and false there; the active workspace is passed even when it is null.
			SaveWorkSpace(ws, true, false);
		}

		public void menuFile_saveWorkspace_Click(object sender, System.EventArgs e)
		{
			WorkSpace ws = ActiveWorkSpace;
			// Same call as save-as but with the second flag false; any null check on ws is left to
			// SaveWorkSpace.
			SaveWorkSpace(ws, false, false);
		}


		/// <summary>
		/// Load existing workspace
		/// </summary>
		public void menuFile_loadWorkspace_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Workspace Files (*.wrk)|*.wrk";
			dlg.Title = Resources.getResource("openFile");

			WorkSpace ws = ActiveWorkSpace;

			// Picks the start folder: first the folder of the active workspace's file, then the
			// remembered WorkspaceSaveDirectory, else the dialog default. For "C:\w\a.wrk" it
			// opens in "C:\w"; a bare name like "a.wrk" gives an empty folder name, which
			// Directory.Exists rejects, so the fallback is used.
			if(ws != null && ws.FileName != null && ws.FileName != "" && Directory.Exists(Path.GetDirectoryName(ws.FileName)))
			{
				dlg.InitialDirectory = Path.GetDirectoryName(ws.FileName);
			}
			else if(Directory.Exists(WorkspaceSaveDirectory))
			{
				dlg.InitialDirectory = WorkspaceSaveDirectory;
			}

			// Puts the process's current directory back after the dialog closes, so browsing here
			// does not change relative paths used elsewhere.
			dlg.RestoreDirectory = true;	
			if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The chosen folder is remembered before loading, so the next open starts there
				// even if the load fails.
				WorkspaceSaveDirectory = Path.GetDirectoryName(dlg.FileName);
				LoadWorkSpace(null, dlg.FileName, true, true);
				// The load may leave no active workspace, so populateAllPanel is only called when
				// one exists.
				if(ActiveWorkSpace != null)
				{
					ActiveWorkSpace.populateAllPanel(null);
				}
			}
		}


		/// <summary>
		/// Create a new workspace
		/// </summary>
		public void menuFile_newWorkspace_Click(object sender, System.EventArgs e)
		{
			NewWorkSpace(true);
		}
		
		#region "MainMenu Layout Handling"

		private void OnActiveWorkSpaceAction(object sender, System.EventArgs e)
		{
			// Closes whichever workspace is active when the action fires.
			CloseWorkSpace(ActiveWorkSpace);
		}

		private void OnSelectedTabAction(object sender, System.EventArgs e)
		{
			// Shows the window belonging to the currently selected tab.
			ShowTabPageWindow(tabControl1.SelectedTab);
		}

		public virtual void initMainMenuImages()
		{
			// Indices point into the shared toolbar image lists; an index beyond a list's count
			// throws when read, so these must track any change to those lists.
			this.menuFile_newWorkspace.Image = imageLists.imageList_MainToolBar.Images[0];
			this.menuFile_loadWorkspace.Image = imageLists.imageList_MainToolBar.Images[1];
			this.menuFile_saveWorkspace.Image = imageLists.imageList_MainToolBar.Images[2];
			this.menuFile_saveasWorkspace.Image = imageLists.imageList_MainToolBar.Images[15];


			this.cMenu_newWorkspace.Image = imageLists.imageList_MainToolBar.Images[0];
			this.cMenu_loadWorkspace.Image = imageLists.imageList_MainToolBar.Images[1];
			this.cMenu_saveWorkspace.Image = imageLists.imageList_MainToolBar.Images[2];
			// The context-menu save-as reuses image 2, the save icon, whereas the File menu's
			// save-as takes image 15.
			this.cMenu_saveAsWorkspace.Image = imageLists.imageList_MainToolBar.Images[2];

			this.menuFile_connect.Image = imageLists.imageList_MainToolBar.Images[3];
			this.menuFile_disconnect.Image = imageLists.imageList_MainToolBar.Images[4];

			this.menuHelp_about.Image = imageLists.imageList_MainToolBar.Images[8];
			this.menuHelp_online.Image = imageLists.imageList_MainToolBar.Images[7];

			this.menuOptions_changePassword.Image = imageLists.imageList_MainToolBar.Images[5];
			this.menuOptions_properties.Image = imageLists.imageList_MainToolBar.Images[6];

			this.menuConnections_manager.Image = imageLists.imageList_MainToolBar.Images[3];
			this.menuOptions_serverproperties.Image = imageLists.imageList_MainToolBar.Images[6];

			this.menuOptions_changePassword.Image = imageLists.imageList_MainToolBar.Images[5];
			this.menuOptions_properties.Image = imageLists.imageList_MainToolBar.Images[6];

			this.menuOptions_serverproperties.Image = imageLists.imageList_MainToolBar.Images[6];

			this.mainMenu_screens_addpanels_quotes.Image = imageLists.imageList_PanelsToolBar.Images[14];
			this.mainMenu_screens_addpanels_alerts.Image = imageLists.imageList_PanelsToolBar.Images[0];
			#region new panels added 9-04-2008
			this.mainMenu_screens_addpanel_strateg.Image = imageLists.imageList_PanelsToolBar.Images[21];
			// Icons from resources are converted with ToBitmap because a menu item's Image takes
			// an Image, not an Icon.
			this.mainMenu_screens_addpanel_autobrokers.Image = (Image)Resources.getIcon("resources.panels.icons.autobrokers.ico").ToBitmap();
			this.mainMenu_screens_addpanel_indicators.Image = (Image)Resources.getBmp("resources.main.scripts.gif");
			#endregion
			this.mainMenu_screens_addpanels_charts.Image = imageLists.imageList_PanelsToolBar.Images[1];
			this.mainMenu_screens_addpanels_logs.Image = imageLists.imageList_PanelsToolBar.Images[2];
			this.mainMenu_screens_addpanels_informer.Image = imageLists.imageList_PanelsToolBar.Images[3];
			this.mainMenu_screens_addpanels_trades.Image = imageLists.imageList_PanelsToolBar.Images[29];
			
			this.mainMenu_screens_addpanels_options.Image = imageLists.imageList_PanelsToolBar.Images[11];
			this.mainMenu_screens_addpanels_detail.Image = imageLists.imageList_PanelsToolBar.Images[3];
			this.mainMenu_screens_addpanels_instruments.Image = imageLists.imageList_PanelsToolBar.Images[4];
			this.mainMenu_screens_addpanels_messages.Image = imageLists.imageList_PanelsToolBar.Images[18];
			this.mainMenu_screens_addpanels_news.Image = imageLists.imageList_PanelsToolBar.Images[6];
			this.mainMenu_screens_addpanels_orders.Image = imageLists.imageList_PanelsToolBar.Images[8];
			
			this.mainMenu_screens_addpanels_positions.Image = imageLists.imageList_PanelsToolBar.Images[7];
			this.mainMenu_screens_addpanels_neworder.Image = imageLists.imageList_PanelsToolBar.Images[9];
			this.mainMenu_screens_addpanels_users.Image = imageLists.imageList_PanelsToolBar.Images[17];
			this.mainMenu_screens_addpanels_balance.Image = imageLists.imageList_PanelsToolBar.Images[10];
			
			this.mainMenu_screens_addpanels_exposition.Image = imageLists.imageList_PanelsToolBar.Images[12];
			this.mainMenu_screens_addpanels_geninfo.Image = imageLists.imageList_PanelsToolBar.Images[13];
			this.mainMenu_screens_addpanels_level2.Image = imageLists.imageList_PanelsToolBar.Images[26];
			this.mainMenu_screens_addpanels_fxboard.Image = imageLists.imageList_PanelsToolBar.Images[16];
			
			this.mainMenu_screens_addpanels_basket.Image = imageLists.imageList_PanelsToolBar.Images[19];
			this.mainMenu_screens_addpanels_requests.Image = imageLists.imageList_PanelsToolBar.Images[27];
			this.mainMenu_screens_addpanels_orderhistory.Image = imageLists.imageList_PanelsToolBar.Images[28];
			
			this.menuWindows_cascade.Image = imageLists.imageList_WindowsToolBar.Images[0];
			this.menuWindows_closeall.Image = imageLists.imageList_WindowsToolBar.Images[1];
			this.menuWindows_restore.Image = imageLists.imageList_WindowsToolBar.Images[3];
			this.menuWindows_tilehor.Image = imageLists.imageList_WindowsToolBar.Images[4];
			this.menuWindows_tilevert.Image = imageLists.imageList_WindowsToolBar.Images[5];

			this.mainmenu_actions_server_start.Image = imageLists.imageList_ActionToolbar.Images[12];
			this.mainmenu_actions_server_stop.Image = imageLists.imageList_ActionToolbar.Images[13];

			menuUserLookup.Image = (Image)Resources.getIcon("resources.panels.icons.users.ico").ToBitmap();
            
            menuInstrLookup.Image = imageLists.imageList_PanelsToolBar.Images[4];

		}

		/// <summary>
		/// Dynamically generate "Styles" menu (by taking all styles available from MagicControls)
		/// </summary>
		protected void FillStylesMenu()
		{
			// One item is added per VisualStyle value, captioned by looking up the enum name as a
			// resource key. The value itself goes into Tag for OnStyleMenuItemClick. The method
			// only appends, so a second call would list every style twice.
			VisualStyle[] styles = (VisualStyle[]) Enum.GetValues(typeof(VisualStyle));
			foreach(VisualStyle s in styles)
			{
				CustomToolStripMenuItem mi = new CustomToolStripMenuItem(Resources.getResource(s.ToString()));
				mi.Click += new EventHandler(this.OnStyleMenuItemClick);
				mi.Tag = s;
				menuStyles.DropDownItems.Add(mi);
			}	
		}

		/// <summary>
		/// Dynamically generate "ToolBar" menu (by using exiting toolbars)
		/// </summary>
		protected void FillToolbarsMenu()
		{
			ArrayList arrTbs = ToolBarsList;
			foreach(CustomToolStrip ctbs in arrTbs)
			{
				// Each toolbar's Tag must be a string, used as the caption's resource key; any
				// other Tag type throws InvalidCastException here. The item's own Tag holds the
				// toolbar for OnToolBarItemClick.
				CustomToolStripMenuItem mi = new CustomToolStripMenuItem(Resources.getResource((string)ctbs.Tag));
				mi.Click += new EventHandler(this.OnToolBarItemClick);
				mi.Tag = ctbs;
				menuView_toolBar.DropDownItems.Add(mi);
			}	
		}

		/// <summary>
		/// Dynamically generate "Default" menu (by taking all available layouts)
		/// </summary>
		protected virtual void FillDefLayoutsMenu()
		{
			
			// The layout list depends on whether the owner app is ProTraderNetStation. The items
			// get no Tag, so only their caption tells them apart in menuDef_Click. They are
			// collected in an array and added in a single AddRange.
			string[] names = Resources.getAllLayoutNames(OwnerApp == WorkSpaceOwnerApp.ProTraderNetStation);
			CustomToolStripMenuItem[] nameMenuItems = new CustomToolStripMenuItem[names.Length];

			int index = 0;
			foreach(string name in names)
			{
				CustomToolStripMenuItem item = new CustomToolStripMenuItem();
				item.Text = name;
				item.Click += new EventHandler(menuDef_Click);
				nameMenuItems[index] = item;
				index++;
			}
			mainView_defaults.DropDownItems.AddRange(nameMenuItems);
		}

		/// <summary>
		/// Selects the panel corresponding to the clicked menu item.
		/// </summary>
		private void OnPanelMenuItemClick(object sender, System.EventArgs e)
		{
			// A direct cast, so a sender of any other type throws instead of being ignored.
			CustomToolStripMenuItem _sender = (CustomToolStripMenuItem)sender;

			ApplicationPanelNew w = _sender.Tag as ApplicationPanelNew;
			// Nothing happens unless the item's Tag is a panel and a TradePanel instance exists.
			if(w != null && TradePanel.TradePanelInstance != null)
			{
				ActiveWorkSpace.ActivePanel = w;
				// ActivePanel activates only MDI children; a floating panel is brought up by its form.
				w.ActivatePanel();
			}
		}

		private void OnStyleMenuItemClick(object sender, System.EventArgs e)
		{
			// Uses as and null checks, so a click from an item without a style Tag is ignored. The
			// Tag is the VisualStyle stored by FillStylesMenu.
			ToolStripItem _sender = sender as ToolStripItem;
			if(_sender != null && _sender.Tag != null && TradePanel.TradePanelInstance != null)
			{
				mainProgramStyle = (VisualStyle)_sender.Tag;
			}
		}
		#endregion

		#region "Language Management"

		/// <summary>
		/// Sets captions on the fixed menu items only. Items built by the Fill*Menu methods get
		/// their captions once, when created, and are not refreshed here. Some keys are plain
		/// English phrases such as "Risk Management" passed straight to getResource.
		/// </summary>
		public void internationalize()
		{
			//
			// menu File
			//
			menuFile.Text = Resources.getResource("mainMenu.file");
			menuFile_newWorkspace.Text = Resources.getResource("toolbar.main.new");
			menuFile_loadWorkspace.Text = Resources.getResource("toolbar.main.load");
			menuFile_saveWorkspace.Text = Resources.getResource("toolbar.main.save");
			menuFile_saveasWorkspace.Text = Resources.getResource("mainMenu.file.saveAs");

			cMenu_newWorkspace.Text = Resources.getResource("toolbar.main.new");
			cMenu_loadWorkspace.Text = Resources.getResource("toolbar.main.load");
			cMenu_saveWorkspace.Text = Resources.getResource("toolbar.main.save");
			cMenu_saveAsWorkspace.Text = Resources.getResource("mainMenu.file.saveAs");
            cMenu_closeWorkspace.Text = Resources.getResource("mainMenu.file.close");
            cMenu_renameWorkspace.Text = Resources.getResource("mainMenu.file.rename");
			
			menuFile_connect.Text = Resources.getResource("toolbar.main.connect");
			menuFile_disconnect.Text = Resources.getResource("toolbar.main.disconnect");

			menuFile_exit.Text = Resources.getResource("mainMenu.file.exit");

			//
			// menu View
			//
			menuView.Text = Resources.getResource("mainMenu.view");
			menuView_toolBar.Text = Resources.getResource("mainMenu.view.toolbar");
			mainView_defaults.Text = Resources.getResource("mainMenu.view.defaults");
			// These three captions use display text as the resource key rather than a dotted key.
			this.CustomToolStripMenuItem3.Text = Resources.getResource("Risk Management");
            this.CustomToolStripMenuItem1.Text = Resources.getResource("Trading");
            this.CustomToolStripMenuItem2.Text = Resources.getResource("Analysis");

			mainView_statusbar.Text = Resources.getResource("toolbar.main.statusbar");

			//
			// menu Screens
			//
			mainMenu_screens_addpanels_quotes.Text = Resources.getResource("panel.quotes");
			menuScreens.Text = Resources.getResource("toolbar.main.screens");
			mainMenu_screens_addpanels_instruments.Text = Resources.getResource("panel.instruments");
			mainMenu_screens_addpanels_neworder.Text = Resources.getResource("panel.neworder");
			mainMenu_screens_addpanels_charts.Text = Resources.getResource("panel.chart");
			mainMenu_screens_addpanels_alerts.Text = Resources.getResource("panel.alerts");
			mainMenu_screens_addpanels_informer.Text = Resources.getResource("panel.watchlist");
			mainMenu_screens_addpanels_level2.Text = Resources.getResource("panel.level2");
			mainMenu_screens_addpanels_news.Text = Resources.getResource("panel.news");
			mainMenu_screens_addpanels_users.Text = Resources.getResource("panel.users");
			mainMenu_screens_addpanels_messages.Text = Resources.getResource("panel.chat");
			mainMenu_screens_addpanels_requests.Text = Resources.getResource("panel.requests");
			mainMenu_screens_addpanels_orders.Text = Resources.getResource("panel.orders");
			mainMenu_screens_addpanels_basket.Text = Resources.getResource("panel.basket");
			mainMenu_screens_addpanels_trades.Text = Resources.getResource("panel.trades");
			mainMenu_screens_addpanels_options.Text = Resources.getResource("panel.options");
			mainMenu_screens_addpanels_detail.Text = Resources.getResource("panel.detail");
			mainMenu_screens_addpanels_positions.Text = Resources.getResource("panel.positions");
			mainMenu_screens_addpanels_fxboard.Text = Resources.getResource("panel.fxboard");
			mainMenu_screens_addpanels_balance.Text = Resources.getResource("panel.balance");
			mainMenu_screens_addpanels_exposition.Text = Resources.getResource("panel.exposition");
			mainMenu_screens_addpanels_geninfo.Text = Resources.getResource("panel.geninfo");
			mainMenu_screens_addpanels_logs.Text = Resources.getResource("panel.log");
			mainMenu_screens_addpanel_strateg.Text = Resources.getResource("panel.strategies");
			mainMenu_screens_addpanel_autobrokers.Text = Resources.getResource("panel.autobrokers");
			mainMenu_screens_addpanel_indicators.Text = Resources.getResource("appendscript.caption");

			this.mainMenu_screens_addpanels_orderhistory.Text = Resources.getResource("mainMenu_screens_addpanels_orderhistory");

			//
			// menu Options
			//
			menuOptions_changePassword.Text = Resources.getResource("toolbar.main.password");
			menuOptions_properties.Text = Resources.getResource("toolbar.main.properties");

			// The ellipsis is appended after lookup, so translations must not include it.
			menuConnections_manager.Text =  Resources.getResource("toolbar.main.connections")+"...";
			menuOptions_serverproperties.Text = Resources.getResource("toolbar.main.serverproperties");

			//
			// menu Actions
			//
			menuActions.Text = Resources.getResource("mainMenu.options");
			mainmenu_actions_server.Text = Resources.getResource("mainmenu.actions.server");
			mainmenu_actions_server_start.Text = Resources.getResource("mainmenu.actions.serverstart");
			mainmenu_actions_server_stop.Text = Resources.getResource("mainmenu.actions.serverstop");
			mainMenu_reports.Text = Resources.getResource("mainMenu.help.reports");

			//
			// menu Windows
			//
			menuWindows.Text = Resources.getResource("mainMenu.windows");
			menuWindows_restore.Text = Resources.getResource("mainMenu.windows.restore");
			menuWindows_cascade.Text = Resources.getResource("mainMenu.windows.cascade");
			menuWindows_tilehor.Text = Resources.getResource("mainMenu.windows.tilehor");
			menuWindows_tilevert.Text = Resources.getResource("mainMenu.windows.tilevert");
			menuWindows_closeall.Text = Resources.getResource("mainMenu.windows.closeall");

			//
			// menu Help
			//
			menuHelp.Text =	Resources.getResource("mainMenu.help");
			menuAnalysis.Text = Resources.getResource("mainMenu.analysis");
			menuCalender.Text = Resources.getResource("mainMenu.calender");
			menuHelp_online.Text = Resources.getResource("mainMenu.help.online");
			menuHelp_about.Text = Resources.getResource("mainMenu.help.about");

			// 
			// menuHelp
			// 
			menuHelp.Text = Resources.getResource("mainMenu.help");
			menuHelp_online.Text = Resources.getResource("mainMenu.help.online");
			menuHelp_home.Text = Resources.getResource("mainMenu.help.home");
			menuHelp_chat.Text = Resources.getResource("mainMenu.help.chat");
			menuHelp_chatone.Text = Resources.getResource("mainMenu.help.chatone");
			menuHelp_about.Text = Resources.getResource("mainMenu.help.about");
			menuHelp_service.Text = Resources.getResource("mainMenu.help.service");

			menuView_toolBar.Text = Resources.getResource("mainMenu.view.toolbar");

			menuStyles.Text = Resources.getResource("mainMenu.view.styles");

			menuTools.Text = Resources.getResource("mainMenu.tools");
			menuHelp_ptl.Text = Resources.getResource("mainMenu.help.ptl");

			menuInstrLookup.Text = Resources.getResource("mainMenu.help.instrumlookup");
			menuUserLookup.Text = Resources.getResource("mainMenu.help.userslookup");
			menuAccountGroups.Text = Resources.getResource("mainMenu.accountsGroup");
            
			mainMenuPtlExplorer.Text = Resources.getResource("appendscript.caption");

			menuHelp_chat.Text = Resources.getResource("mainMenu.help.chat");
			menuHelp_chatone.Text = Resources.getResource("mainMenu.help.chatone");

			// Display-text keys again; the caption comes from whatever the resource table maps
			// these phrases to.
			this.ReportsMenuItem.Text = Resources.getResource("PTDS Console");

			this.RoutesAdminMenuItem.Text = Resources.getResource("Export data");

			this.WithdrawMenuItem.Text = Resources.getResource("Reserved Withdrawal");
			this.DepositMenuItem.Text = Resources.getResource("Deposit");
			this.SpareToolsMenuItem.Text = Resources.getResource("User Prices");

			this.CacheAdminMenuItem.Text = Resources.getResource("Manual Price Manager");

			// Ellipsis added outside the translated text, as for the connections item.
			this.WindowMenuItem1.Text = Resources.getResource("mainMenu.help.bugReport") + "...";
		}

		#endregion

		public void ProcessException(Exception ex)
		{
			// Off the UI thread, BeginInvoke queues this same method on the form's thread and
			// returns at once without waiting for the error screen. That requires the form's
			// handle to exist. On the UI thread the screen is shown directly.
			if(InvokeRequired)
			{
				ExceptionCallback d = new ExceptionCallback(ProcessException);
				BeginInvoke(d, new object[]{ex});
				return;
			}
			ErrorScreen.ShowScreen(ex);
		}

		#region "Panels menu extra methods"
		/// <summary>
		/// Turns a nested object[] description into a nested ArrayList. A "-" becomes a new
		/// separator, a string is swapped for the Screens item found by that tag, and a nested
		/// array is converted recursively. When the lookup finds nothing, or the element is of
		/// another type, the element is kept as it is. A nested array's first element, usually its
		/// caption, goes through the same tag lookup. Example: {"Trading", t, "-"} becomes
		/// ["Trading", item for t, separator] if only t matches a tag.
		/// </summary>
		public ArrayList getMenus(object[] manus)
		{
			ArrayList res = new ArrayList();
			foreach(object m in manus)
			{
				object mi = null;
				// This compares references, not contents. It matches "-" literals because C#
				// interns them, but a "-" string built at run time would fall through to the tag
				// lookup.
				if(m == (object)"-")
					mi = new CustomToolStripSeparator();
				else if(m is string)
					mi = getManuByTag(this.menuScreens, (string)m);
				else if(m is object[])
					mi = getMenus((object[])m);
				if(mi == null)
					mi = m;
				res.Add(mi);
			}
			return res;
		}

		/// <summary>
		/// Adds each ToolStripItem under root and makes each ArrayList a submenu captioned by its
		/// first element. Any other entry is skipped without notice, such as a tag string that
		/// matched no item. An exception is logged and stops the remaining items from being added.
		/// </summary>
		public void addMenus(CustomToolStripMenuItem root, ArrayList menu)
		{
			try
			{
			foreach(object m in menu)
			{
				if(m is ToolStripItem)
				{
					// Mono's Add leaves an item in (and parented to) its old menu, where it is never drawn
					ToolStripItem item = (ToolStripItem)m;
					if(item.Owner != null)
						item.Owner.Items.Remove(item);
					// The same item object is moved, not copied, so its handlers, Tag and image
					// stay with it.
					root.DropDownItems.Add(item);
				}
				else if(m is ArrayList)
				{
					ArrayList subMenu = (ArrayList)m;
					// ToString on an unmatched caption string returns the string itself. If the
					// caption did match a menu item, ToString gives that item's text.
					CustomToolStripMenuItem tsMenu = new CustomToolStripMenuItem(subMenu[0].ToString());
					// This removes the caption from the caller's list, so passing the same
					// ArrayList to addMenus twice would lose a caption on the second pass.
					subMenu.RemoveAt(0);
					addMenus(tsMenu, subMenu);
					root.DropDownItems.Add(tsMenu);
				}
			}
			}
			catch(Exception ex)
			{
				Utils.log("Error in NetTrader.addMenus "+ex.Message);
			}
		}

        public void resortPanelsMenu()
        {
            // The tag lookups run against menuScreens before it is cleared, so existing items can
            // be found and then re-added by addMenus. Clearing first would leave nothing to match.
            // Items whose tags are absent from the panels description are dropped from the menu.
            ArrayList _menu = getMenus(Const.getPanelsMenu());
            this.menuScreens.DropDownItems.Clear();
            addMenus(this.menuScreens, _menu);
            // Items registered by external components are always appended after the built-in panel
            // entries.
            this.menuScreens.DropDownItems.AddRange(ExternalComponents.ComponentRegistry.GetInstance().toolStripItems);
        }
        #endregion
	}
}
