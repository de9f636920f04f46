using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Docking;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.controls.element;
namespace com.bravoro.zendetro.gui
{
	public partial class NetTrader : Crownwood.DotNetMagic.Forms.DotNetMagicForm, com.bravoro.zendetro.util.ICaller, com.bravoro.zendetro.IDataStreamHolder,System.Windows.Forms.IMessageFilter
	{
		private void BuildMainLayout()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetTrader));
			ActionToolBarButton4 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			AlertsButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			LockButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			HomeButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			PanelsToolBarButton6 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			AccessOnlyButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.menuFile = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_newWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_loadWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_saveWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_saveasWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_closeWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_separator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuOptions_changePassword = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuConnections_manager = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_connect = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_disconnect = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuFile_separator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuFile_separator3 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuFile_exit = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuView = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainView_defaults = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuView_toolBar = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuStyles = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainView_statusbar = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuView_separator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuOptions_properties = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuView_separator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.mainmenu_actions_server = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainmenu_actions_server_start = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainmenu_actions_server_stop = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuOptions_serverproperties = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuActions = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuScreens = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_instruments = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_charts = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_informer = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_level2 = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_options = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_detail = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_fxboard = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_quotes = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_trades = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_geninfo = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_messages = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_logs = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.toolStripSeparator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.CustomToolStripMenuItem1 = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_neworder = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanel_strateg = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanel_autobrokers = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_basket = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_positions = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_orders = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_orderhistory = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.CustomToolStripMenuItem2 = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_news = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.CustomToolStripMenuItem3 = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_users = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_requests = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_alerts = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_balance = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanels_exposition = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_reports = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuTools = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenu_screens_addpanel_indicators = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuInstrLookup = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuUserLookup = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.toolStripSeparator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuAccountGroups = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuTools_separator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuHelp_ptl = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuAnalysis = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuCalender = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.ReportsMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.RoutesAdminMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.toolStripSeparator3 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.WithdrawMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.DepositMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.CacheAdminMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.SpareToolsMenuItem = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.WorkspaceMenuItem4 = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_restore = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_cascade = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_tilehor = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_tilevert = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_closeall = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuWindows_separator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuHelp = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_online = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_separator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.WindowMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.WindowMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.WindowMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuHelp_chatone = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_chat = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_home = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_service = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.menuHelp_separator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.menuHelp_about = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.mainMenuPtlExplorer = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.bannerPictureBox = new System.Windows.Forms.PictureBox();
			this.WorkspaceContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cMenu_newWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.cMenu_loadWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.cMenu_saveWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.cMenu_saveAsWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.cMenu_closeWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.cMenu_renameWorkspace = new com.bravoro.zendetro.controls.element.CustomToolStripMenuItem();
			this.WorkspacePanel = new System.Windows.Forms.Panel();
			this.tabControl1 = new com.bravoro.zendetro.controls.element.AdvancedTabControl();
			this.WorkspaceToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.GroupsToolStripElement = new com.bravoro.zendetro.controls.element.CustomToolStrip2(this.components);
			this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.toolBar_Main = new com.bravoro.zendetro.controls.element.CustomToolStrip();
			this.MainToolBarButton1 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarButton2 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarButton3 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarSeparator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.MainToolBarButton4 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarButton5 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarSeparator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.MainToolBarButton6 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarButton7 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarButton8 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.MainToolBarSeparator3 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.MainToolBarButton9 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WorkspaceToolButton1 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.toolBar_Panels = new com.bravoro.zendetro.controls.element.CustomToolStrip();
			this.ChartButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton4 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton5 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.Level2Button = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.NewsButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.PanelsToolBarButton9 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ChatButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton16 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton12 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton13 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator2 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.OrdersButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.OrdersGridButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.AccountsButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator3 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.GroupsToolBarButton2 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.BasketButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.OptionsButton = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.toolBar_GroupsController = new com.bravoro.zendetro.controls.element.CustomToolStrip();
			this.GroupsToolBarButton1 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WorkspaceToolButton2 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.toolBar_Windows = new com.bravoro.zendetro.controls.element.CustomToolStrip();
			this.WindowsToolBarButton1 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WindowsToolBarButton2 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WindowsToolBarButton3 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton1 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WindowsToolBarButton4 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.WindowsToolBarButton5 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.toolBar_Action = new com.bravoro.zendetro.controls.element.CustomToolStrip();
			this.ActionToolBarButton2 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton3 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarSeparator1 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.ActionToolBarButton5 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton6 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton7 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton8 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton9 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton10 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton11 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton12 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton13 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton14 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton15 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton16 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton17 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.ActionToolBarButton18 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton44 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton45 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton46 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton47 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton48 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton49 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton50 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton36 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton37 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton38 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton39 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton40 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton41 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton42 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton43 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton21 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton22 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton23 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator4 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.PanelsToolBarButton25 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton24 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton26 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton27 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton28 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton29 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton30 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator5 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.PanelsToolBarButton31 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton32 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton33 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarSeparator6 = new com.bravoro.zendetro.controls.element.CustomToolStripSeparator();
			this.PanelsToolBarButton34 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.PanelsToolBarButton35 = new com.bravoro.zendetro.controls.element.CustomToolStripButton();
			this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.statusBar = new com.bravoro.zendetro.gui.element.MainStatusBar();
			this.menuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bannerPictureBox)).BeginInit();
			this.WorkspaceContextMenu.SuspendLayout();
			this.TopToolStripPanel.SuspendLayout();
			this.toolBar_Main.SuspendLayout();
			this.toolBar_Panels.SuspendLayout();
			this.toolBar_GroupsController.SuspendLayout();
			this.toolBar_Windows.SuspendLayout();
			this.toolBar_Action.SuspendLayout();
			this.SuspendLayout();
			//
			// ActionToolBarButton4
			//
			this.ActionToolBarButton4.IsAccess = true;
			this.ActionToolBarButton4.IsVisability = true;
			this.ActionToolBarButton4.Name = "tb_action_alert";
			this.ActionToolBarButton4.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton4.Tag = "mainmenu.actions.alert";
			this.ActionToolBarButton4.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// AlertsButton
			//
			this.AlertsButton.IsAccess = true;
			this.AlertsButton.IsVisability = true;
			this.AlertsButton.Name = "tb_panels_alerts";
			this.AlertsButton.Size = new System.Drawing.Size(23, 22);
			this.AlertsButton.Tag = "panel.alerts";
			this.AlertsButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// LockButton
			//
			this.LockButton.IsAccess = true;
			this.LockButton.IsVisability = true;
			this.LockButton.Name = "tb_panels_requests";
			this.LockButton.Size = new System.Drawing.Size(23, 22);
			this.LockButton.Tag = "panel.requests";
			this.LockButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// HomeButton
			//
			this.HomeButton.IsAccess = true;
			this.HomeButton.IsVisability = true;
			this.HomeButton.Name = "tb_panels_instruments";
			this.HomeButton.Size = new System.Drawing.Size(23, 22);
			this.HomeButton.Tag = "panel.instruments";
			this.HomeButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton6
			//
			this.PanelsToolBarButton6.IsAccess = true;
			this.PanelsToolBarButton6.IsVisability = true;
			this.PanelsToolBarButton6.Name = "tb_panel_quotes";
			this.PanelsToolBarButton6.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton6.Tag = "panel.quotes";
			this.PanelsToolBarButton6.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// AccessOnlyButton
			//
			this.AccessOnlyButton.IsAccess = true;
			this.AccessOnlyButton.IsVisability = true;
			this.AccessOnlyButton.Name = "tb_panels_events";
			this.AccessOnlyButton.Size = new System.Drawing.Size(23, 22);
			this.AccessOnlyButton.Tag = "panel.log";
			this.AccessOnlyButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// menuStrip1
			//
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuView,
            this.menuActions,
            this.menuScreens,
            this.mainMenu_reports,
            this.menuTools,
            this.menuWindows,
            this.menuHelp});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(912, 24);
			this.menuStrip1.TabIndex = 8;
			this.menuStrip1.Text = "menuStrip1";
			//
			// menuFile
			//
			this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile_newWorkspace,
            this.menuFile_loadWorkspace,
            this.menuFile_saveWorkspace,
            this.menuFile_saveasWorkspace,
            this.menuFile_closeWorkspace,
            this.menuFile_separator1,
            this.menuOptions_changePassword,
            this.menuConnections_manager,
            this.menuFile_connect,
            this.menuFile_disconnect,
            this.menuFile_separator2,
            this.menuFile_separator3,
            this.menuFile_exit});
			this.menuFile.IsAccess = true;
			this.menuFile.IsVisability = true;
			this.menuFile.Name = "menuFile";
			this.menuFile.Size = new System.Drawing.Size(87, 20);
			this.menuFile.Tag = "mainMenu.File";
			this.menuFile.Text = "mainMenu.File";
			this.menuFile.DropDownOpening += new System.EventHandler(this.menuFile_DropDownOpening);
			//
			// menuFile_newWorkspace
			//
			this.menuFile_newWorkspace.IsAccess = true;
			this.menuFile_newWorkspace.IsVisability = true;
			this.menuFile_newWorkspace.Name = "menuFile_newWorkspace";
			this.menuFile_newWorkspace.Size = new System.Drawing.Size(275, 22);
			this.menuFile_newWorkspace.Text = "mainMenu.file_new_workspace";
			this.menuFile_newWorkspace.Click += new System.EventHandler(this.menuFile_newWorkspace_Click);
			//
			// menuFile_loadWorkspace
			//
			this.menuFile_loadWorkspace.IsAccess = true;
			this.menuFile_loadWorkspace.IsVisability = true;
			this.menuFile_loadWorkspace.Name = "menuFile_loadWorkspace";
			this.menuFile_loadWorkspace.Size = new System.Drawing.Size(275, 22);
			this.menuFile_loadWorkspace.Text = "mainMenu.file_load_workspace";
			this.menuFile_loadWorkspace.Click += new System.EventHandler(this.menuFile_loadWorkspace_Click);
			//
			// menuFile_saveWorkspace
			//
			this.menuFile_saveWorkspace.IsAccess = true;
			this.menuFile_saveWorkspace.IsVisability = true;
			this.menuFile_saveWorkspace.Name = "menuFile_saveWorkspace";
			this.menuFile_saveWorkspace.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.menuFile_saveWorkspace.Size = new System.Drawing.Size(275, 22);
			this.menuFile_saveWorkspace.Text = "mainMenu.file_save_workspace";
			this.menuFile_saveWorkspace.Click += new System.EventHandler(this.menuFile_saveWorkspace_Click);
			//
			// menuFile_saveasWorkspace
			//
			this.menuFile_saveasWorkspace.IsAccess = true;
			this.menuFile_saveasWorkspace.IsVisability = true;
			this.menuFile_saveasWorkspace.Name = "menuFile_saveasWorkspace";
			this.menuFile_saveasWorkspace.Size = new System.Drawing.Size(275, 22);
			this.menuFile_saveasWorkspace.Text = "mainMenu.file_saveas_workspace";
			this.menuFile_saveasWorkspace.Click += new System.EventHandler(this.menuFile_saveasWorkspace_Click);
			//
			// menuFile_closeWorkspace
			//
			this.menuFile_closeWorkspace.IsAccess = true;
			this.menuFile_closeWorkspace.IsVisability = true;
			this.menuFile_closeWorkspace.Name = "menuFile_closeWorkspace";
			this.menuFile_closeWorkspace.Size = new System.Drawing.Size(275, 22);
			this.menuFile_closeWorkspace.Text = "menuFile_closeWorkspace";
			this.menuFile_closeWorkspace.Click += new System.EventHandler(this.OnActiveWorkSpaceAction);
			//
			// menuFile_separator1
			//
			this.menuFile_separator1.IsAccess = true;
			this.menuFile_separator1.IsVisability = true;
			this.menuFile_separator1.Name = "menuFile_separator1";
			this.menuFile_separator1.Size = new System.Drawing.Size(272, 6);
			//
			// menuOptions_changePassword
			//
			this.menuOptions_changePassword.IsAccess = true;
			this.menuOptions_changePassword.IsVisability = true;
			this.menuOptions_changePassword.Name = "menuOptions_changePassword";
			this.menuOptions_changePassword.Size = new System.Drawing.Size(275, 22);
			this.menuOptions_changePassword.Text = "mainMenu.options_change_password";
			this.menuOptions_changePassword.Click += new System.EventHandler(this.OnChangePasswordClick);
			//
			// menuConnections_manager
			//
			this.menuConnections_manager.IsAccess = true;
			this.menuConnections_manager.IsVisability = true;
			this.menuConnections_manager.Name = "menuConnections_manager";
			this.menuConnections_manager.Size = new System.Drawing.Size(275, 22);
			this.menuConnections_manager.Text = "mainMenu.connectionsManager";
			this.menuConnections_manager.Visible = false;
			this.menuConnections_manager.Click += new System.EventHandler(this.ShowConnectionsManager);
			//
			// menuFile_connect
			//
			this.menuFile_connect.IsAccess = true;
			this.menuFile_connect.IsVisability = true;
			this.menuFile_connect.Name = "menuFile_connect";
			this.menuFile_connect.Size = new System.Drawing.Size(275, 22);
			this.menuFile_connect.Text = "mainMenu.file_connect";
			this.menuFile_connect.Click += new System.EventHandler(this.menuFile_connect_Click);
			//
			// menuFile_disconnect
			//
			this.menuFile_disconnect.IsAccess = true;
			this.menuFile_disconnect.IsVisability = true;
			this.menuFile_disconnect.Name = "menuFile_disconnect";
			this.menuFile_disconnect.Size = new System.Drawing.Size(275, 22);
			this.menuFile_disconnect.Text = "mainMenu.file_disconnect";
			this.menuFile_disconnect.Click += new System.EventHandler(this.menuFile_disconnect_Click);
			//
			// menuFile_separator2
			//
			this.menuFile_separator2.IsAccess = true;
			this.menuFile_separator2.IsVisability = true;
			this.menuFile_separator2.Name = "menuFile_separator2";
			this.menuFile_separator2.Size = new System.Drawing.Size(272, 6);
			//
			// menuFile_separator3
			//
			this.menuFile_separator3.IsAccess = true;
			this.menuFile_separator3.IsVisability = true;
			this.menuFile_separator3.Name = "menuFile_separator3";
			this.menuFile_separator3.Size = new System.Drawing.Size(272, 6);
			//
			// menuFile_exit
			//
			this.menuFile_exit.IsAccess = true;
			this.menuFile_exit.IsVisability = true;
			this.menuFile_exit.Name = "menuFile_exit";
			this.menuFile_exit.Size = new System.Drawing.Size(275, 22);
			this.menuFile_exit.Text = "mainMenu.file_exit";
			this.menuFile_exit.Click += new System.EventHandler(this.menuFile_exit_Click);
			//
			// menuView
			//
			this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainView_defaults,
            this.menuView_toolBar,
            this.menuStyles,
            this.mainView_statusbar,
            this.menuView_separator1,
            this.menuOptions_properties,
            this.menuView_separator2,
            this.mainmenu_actions_server,
            this.menuOptions_serverproperties});
			this.menuView.IsAccess = true;
			this.menuView.IsVisability = true;
			this.menuView.Name = "menuView";
			this.menuView.Size = new System.Drawing.Size(93, 20);
			this.menuView.Tag = "mainMenu.view";
			this.menuView.Text = "mainMenu.view";
			this.menuView.DropDownOpening += new System.EventHandler(this.menuView_DropDownOpening);
			//
			// mainView_defaults
			//
			this.mainView_defaults.IsAccess = true;
			this.mainView_defaults.IsVisability = true;
			this.mainView_defaults.Name = "mainView_defaults";
			this.mainView_defaults.Size = new System.Drawing.Size(265, 22);
			this.mainView_defaults.Text = "mainMenu.view_defaults";
			//
			// menuView_toolBar
			//
			this.menuView_toolBar.IsAccess = true;
			this.menuView_toolBar.IsVisability = true;
			this.menuView_toolBar.Name = "menuView_toolBar";
			this.menuView_toolBar.Size = new System.Drawing.Size(265, 22);
			this.menuView_toolBar.Text = "mainMenu.view_toolbars";
			this.menuView_toolBar.DropDownOpening += new System.EventHandler(this.menuView_toolBar_DropDownOpening);
			//
			// menuStyles
			//
			this.menuStyles.IsAccess = true;
			this.menuStyles.IsVisability = true;
			this.menuStyles.Name = "menuStyles";
			this.menuStyles.Size = new System.Drawing.Size(265, 22);
			this.menuStyles.Text = "mainMenu.styles";
			this.menuStyles.DropDownOpening += new System.EventHandler(this.menuStyles_DropDownOpening);
			//
			// mainView_statusbar
			//
			this.mainView_statusbar.IsAccess = true;
			this.mainView_statusbar.IsVisability = true;
			this.mainView_statusbar.Name = "mainView_statusbar";
			this.mainView_statusbar.Size = new System.Drawing.Size(265, 22);
			this.mainView_statusbar.Text = "mainMenu.view_statusbar";
			this.mainView_statusbar.Click += new System.EventHandler(this.OnToggleStatusBarClick);
			//
			// menuView_separator1
			//
			this.menuView_separator1.IsAccess = true;
			this.menuView_separator1.IsVisability = true;
			this.menuView_separator1.Name = "menuView_separator1";
			this.menuView_separator1.Size = new System.Drawing.Size(262, 6);
			//
			// menuOptions_properties
			//
			this.menuOptions_properties.IsAccess = true;
			this.menuOptions_properties.IsVisability = true;
			this.menuOptions_properties.Name = "menuOptions_properties";
			this.menuOptions_properties.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.menuOptions_properties.Size = new System.Drawing.Size(265, 22);
			this.menuOptions_properties.Text = "mainMenu.options_properties";
			this.menuOptions_properties.Click += new System.EventHandler(this.menuOptions_properties_Click);
			//
			// menuView_separator2
			//
			this.menuView_separator2.IsAccess = true;
			this.menuView_separator2.IsVisability = true;
			this.menuView_separator2.Name = "menuView_separator2";
			this.menuView_separator2.Size = new System.Drawing.Size(262, 6);
			//
			// mainmenu_actions_server
			//
			this.mainmenu_actions_server.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainmenu_actions_server_start,
            this.mainmenu_actions_server_stop});
			this.mainmenu_actions_server.IsAccess = true;
			this.mainmenu_actions_server.IsVisability = true;
			this.mainmenu_actions_server.Name = "mainmenu_actions_server";
			this.mainmenu_actions_server.Size = new System.Drawing.Size(265, 22);
			this.mainmenu_actions_server.Text = "mainmenu_actions_server";
			//
			// mainmenu_actions_server_start
			//
			this.mainmenu_actions_server_start.IsAccess = true;
			this.mainmenu_actions_server_start.IsVisability = true;
			this.mainmenu_actions_server_start.Name = "mainmenu_actions_server_start";
			this.mainmenu_actions_server_start.Size = new System.Drawing.Size(239, 22);
			this.mainmenu_actions_server_start.Text = "mainmenu_actions_server_start";
			this.mainmenu_actions_server_start.Click += new System.EventHandler(this.OnServerStartedEvent);
			//
			// mainmenu_actions_server_stop
			//
			this.mainmenu_actions_server_stop.IsAccess = true;
			this.mainmenu_actions_server_stop.IsVisability = true;
			this.mainmenu_actions_server_stop.Name = "mainmenu_actions_server_stop";
			this.mainmenu_actions_server_stop.Size = new System.Drawing.Size(239, 22);
			this.mainmenu_actions_server_stop.Text = "mainmenu_actions_server_stop";
			this.mainmenu_actions_server_stop.Click += new System.EventHandler(this.OnServerStoppedEvent);
			//
			// menuOptions_serverproperties
			//
			this.menuOptions_serverproperties.IsAccess = true;
			this.menuOptions_serverproperties.IsVisability = true;
			this.menuOptions_serverproperties.Name = "menuOptions_serverproperties";
			this.menuOptions_serverproperties.Size = new System.Drawing.Size(265, 22);
			this.menuOptions_serverproperties.Text = "menuOptions_serverproperties";
			this.menuOptions_serverproperties.Click += new System.EventHandler(this.OnServerPropertiesClick);
			//
			// menuActions
			//
			this.menuActions.IsAccess = true;
			this.menuActions.IsVisability = true;
			this.menuActions.Name = "menuActions";
			this.menuActions.Size = new System.Drawing.Size(105, 20);
			this.menuActions.Tag = "";
			this.menuActions.Text = "mainMenu.actions";
			this.menuActions.Visible = false;
			//
			// menuScreens
			//
			this.menuScreens.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu_screens_addpanels_instruments,
            this.mainMenu_screens_addpanels_charts,
            this.mainMenu_screens_addpanels_informer,
            this.mainMenu_screens_addpanels_level2,
            this.mainMenu_screens_addpanels_options,
            this.mainMenu_screens_addpanels_detail,
            this.mainMenu_screens_addpanels_fxboard,
            this.mainMenu_screens_addpanels_quotes,
            this.mainMenu_screens_addpanels_trades,
            this.mainMenu_screens_addpanels_geninfo,
            this.mainMenu_screens_addpanels_messages,
            this.mainMenu_screens_addpanels_logs,
            this.toolStripSeparator1,
            this.CustomToolStripMenuItem1,
            this.CustomToolStripMenuItem2,
            this.CustomToolStripMenuItem3});
			this.menuScreens.IsAccess = true;
			this.menuScreens.IsVisability = true;
			this.menuScreens.Name = "menuScreens";
			this.menuScreens.Size = new System.Drawing.Size(108, 20);
			this.menuScreens.Tag = "mainMenu.screens";
			this.menuScreens.Text = "mainMenu.screens";
			this.menuScreens.DropDownOpening += new System.EventHandler(this.menuScreens_DropDownOpening);
			//
			// mainMenu_screens_addpanels_instruments
			//
			this.mainMenu_screens_addpanels_instruments.IsAccess = true;
			this.mainMenu_screens_addpanels_instruments.IsVisability = true;
			this.mainMenu_screens_addpanels_instruments.Name = "mainMenu_screens_addpanels_instruments";
			this.mainMenu_screens_addpanels_instruments.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_instruments.Tag = "mainMenu_view_addpanels_instruments";
			this.mainMenu_screens_addpanels_instruments.Text = "mainMenu_view_addpanels_instruments";
			this.mainMenu_screens_addpanels_instruments.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_charts
			//
			this.mainMenu_screens_addpanels_charts.IsAccess = true;
			this.mainMenu_screens_addpanels_charts.IsVisability = true;
			this.mainMenu_screens_addpanels_charts.Name = "mainMenu_screens_addpanels_charts";
			this.mainMenu_screens_addpanels_charts.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_charts.Tag = "mainMenu_view_addpanels_charts";
			this.mainMenu_screens_addpanels_charts.Text = "mainMenu_view_addpanels_charts";
			this.mainMenu_screens_addpanels_charts.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_informer
			//
			this.mainMenu_screens_addpanels_informer.IsAccess = true;
			this.mainMenu_screens_addpanels_informer.IsVisability = true;
			this.mainMenu_screens_addpanels_informer.Name = "mainMenu_screens_addpanels_informer";
			this.mainMenu_screens_addpanels_informer.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_informer.Tag = "mainMenu_view_addpanels_informer";
			this.mainMenu_screens_addpanels_informer.Text = "mainMenu_view_addpanels_informer";
			this.mainMenu_screens_addpanels_informer.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_level2
			//
			this.mainMenu_screens_addpanels_level2.IsAccess = true;
			this.mainMenu_screens_addpanels_level2.IsVisability = true;
			this.mainMenu_screens_addpanels_level2.Name = "mainMenu_screens_addpanels_level2";
			this.mainMenu_screens_addpanels_level2.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_level2.Tag = "mainMenu_view_addpanels_level2";
			this.mainMenu_screens_addpanels_level2.Text = "mainMenu_view_addpanels_level2";
			this.mainMenu_screens_addpanels_level2.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_options
			//
			this.mainMenu_screens_addpanels_options.IsAccess = true;
			this.mainMenu_screens_addpanels_options.IsVisability = true;
			this.mainMenu_screens_addpanels_options.Name = "mainMenu_screens_addpanels_options";
			this.mainMenu_screens_addpanels_options.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_options.Tag = "mainMenu_view_addpanels_options";
			this.mainMenu_screens_addpanels_options.Text = "mainMenu_view_addpanels_options";
			this.mainMenu_screens_addpanels_options.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_detail
			//
			this.mainMenu_screens_addpanels_detail.IsAccess = true;
			this.mainMenu_screens_addpanels_detail.IsVisability = true;
			this.mainMenu_screens_addpanels_detail.Name = "mainMenu_screens_addpanels_detail";
			this.mainMenu_screens_addpanels_detail.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_detail.Tag = "mainMenu_view_addpanels_detail";
			this.mainMenu_screens_addpanels_detail.Text = "mainMenu_view_addpanels_detail";
			this.mainMenu_screens_addpanels_detail.Visible = false;
			this.mainMenu_screens_addpanels_detail.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_fxboard
			//
			this.mainMenu_screens_addpanels_fxboard.IsAccess = true;
			this.mainMenu_screens_addpanels_fxboard.IsVisability = true;
			this.mainMenu_screens_addpanels_fxboard.Name = "mainMenu_screens_addpanels_fxboard";
			this.mainMenu_screens_addpanels_fxboard.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_fxboard.Tag = "mainMenu_view_addpanels_fxboard";
			this.mainMenu_screens_addpanels_fxboard.Text = "mainMenu_view_addpanels_fxboard";
			this.mainMenu_screens_addpanels_fxboard.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_quotes
			//
			this.mainMenu_screens_addpanels_quotes.IsAccess = true;
			this.mainMenu_screens_addpanels_quotes.IsVisability = true;
			this.mainMenu_screens_addpanels_quotes.Name = "mainMenu_screens_addpanels_quotes";
			this.mainMenu_screens_addpanels_quotes.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_quotes.Tag = "mainMenu_view_addpanels_quotes";
			this.mainMenu_screens_addpanels_quotes.Text = "mainMenu_view_addpanels_quotes";
			this.mainMenu_screens_addpanels_quotes.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_trades
			//
			this.mainMenu_screens_addpanels_trades.IsAccess = true;
			this.mainMenu_screens_addpanels_trades.IsVisability = true;
			this.mainMenu_screens_addpanels_trades.Name = "mainMenu_screens_addpanels_trades";
			this.mainMenu_screens_addpanels_trades.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_trades.Tag = "mainMenu_view_addpanels_trades";
			this.mainMenu_screens_addpanels_trades.Text = "mainMenu_view_addpanels_trades";
			this.mainMenu_screens_addpanels_trades.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_geninfo
			//
			this.mainMenu_screens_addpanels_geninfo.IsAccess = true;
			this.mainMenu_screens_addpanels_geninfo.IsVisability = true;
			this.mainMenu_screens_addpanels_geninfo.Name = "mainMenu_screens_addpanels_geninfo";
			this.mainMenu_screens_addpanels_geninfo.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_geninfo.Tag = "mainMenu_view_addpanels_geninfo";
			this.mainMenu_screens_addpanels_geninfo.Text = "mainMenu_view_addpanels_geninfo";
			this.mainMenu_screens_addpanels_geninfo.Visible = false;
			this.mainMenu_screens_addpanels_geninfo.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_messages
			//
			this.mainMenu_screens_addpanels_messages.IsAccess = true;
			this.mainMenu_screens_addpanels_messages.IsVisability = true;
			this.mainMenu_screens_addpanels_messages.Name = "mainMenu_screens_addpanels_messages";
			this.mainMenu_screens_addpanels_messages.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_messages.Tag = "mainMenu_view_addpanels_messages";
			this.mainMenu_screens_addpanels_messages.Text = "mainMenu_view_addpanels_messages";
			this.mainMenu_screens_addpanels_messages.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_logs
			//
			this.mainMenu_screens_addpanels_logs.IsAccess = true;
			this.mainMenu_screens_addpanels_logs.IsVisability = true;
			this.mainMenu_screens_addpanels_logs.Name = "mainMenu_screens_addpanels_logs";
			this.mainMenu_screens_addpanels_logs.Size = new System.Drawing.Size(278, 22);
			this.mainMenu_screens_addpanels_logs.Tag = "mainMenu_view_addpanels_logs";
			this.mainMenu_screens_addpanels_logs.Text = "mainMenu_view_addpanels_logs";
			this.mainMenu_screens_addpanels_logs.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.IsAccess = true;
			this.toolStripSeparator1.IsVisability = true;
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(275, 6);
			//
			// CustomToolStripMenuItem1
			//
			this.CustomToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu_screens_addpanels_neworder,
            this.mainMenu_screens_addpanel_strateg,
            this.mainMenu_screens_addpanel_autobrokers,
            this.mainMenu_screens_addpanels_basket,
            this.mainMenu_screens_addpanels_positions,
            this.mainMenu_screens_addpanels_orders,
            this.mainMenu_screens_addpanels_orderhistory});
			this.CustomToolStripMenuItem1.IsAccess = true;
			this.CustomToolStripMenuItem1.IsVisability = true;
			this.CustomToolStripMenuItem1.Name = "CustomToolStripMenuItem1";
			this.CustomToolStripMenuItem1.Size = new System.Drawing.Size(278, 22);
			this.CustomToolStripMenuItem1.Tag = "Trading";
			this.CustomToolStripMenuItem1.Text = "Trading";
			//
			// mainMenu_screens_addpanels_neworder
			//
			this.mainMenu_screens_addpanels_neworder.IsAccess = true;
			this.mainMenu_screens_addpanels_neworder.IsVisability = true;
			this.mainMenu_screens_addpanels_neworder.Name = "mainMenu_screens_addpanels_neworder";
			this.mainMenu_screens_addpanels_neworder.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanels_neworder.Tag = "mainMenu_view_addpanels_neworder";
			this.mainMenu_screens_addpanels_neworder.Text = "mainMenu_view_addpanels_neworder";
			this.mainMenu_screens_addpanels_neworder.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanel_strateg
			//
			this.mainMenu_screens_addpanel_strateg.IsAccess = true;
			this.mainMenu_screens_addpanel_strateg.IsVisability = true;
			this.mainMenu_screens_addpanel_strateg.Name = "mainMenu_screens_addpanel_strateg";
			this.mainMenu_screens_addpanel_strateg.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanel_strateg.Tag = "mainMenu_view_addpanel_strategy";
			this.mainMenu_screens_addpanel_strateg.Text = "mainMenu_view_addpanel_strategy";
			this.mainMenu_screens_addpanel_strateg.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanel_autobrokers
			//
			this.mainMenu_screens_addpanel_autobrokers.IsAccess = true;
			this.mainMenu_screens_addpanel_autobrokers.IsVisability = true;
			this.mainMenu_screens_addpanel_autobrokers.Name = "mainMenu_screens_addpanel_autobrokers";
			this.mainMenu_screens_addpanel_autobrokers.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanel_autobrokers.Tag = "mainMenu_view_addpanel_autobrokers";
			this.mainMenu_screens_addpanel_autobrokers.Text = "mainMenu_view_addpanel_autobrokers";
			this.mainMenu_screens_addpanel_autobrokers.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_basket
			//
			this.mainMenu_screens_addpanels_basket.IsAccess = true;
			this.mainMenu_screens_addpanels_basket.IsVisability = true;
			this.mainMenu_screens_addpanels_basket.Name = "mainMenu_screens_addpanels_basket";
			this.mainMenu_screens_addpanels_basket.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanels_basket.Tag = "mainMenu_view_addpanels_basket";
			this.mainMenu_screens_addpanels_basket.Text = "mainMenu_view_addpanels_basket";
			this.mainMenu_screens_addpanels_basket.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_positions
			//
			this.mainMenu_screens_addpanels_positions.IsAccess = true;
			this.mainMenu_screens_addpanels_positions.IsVisability = true;
			this.mainMenu_screens_addpanels_positions.Name = "mainMenu_screens_addpanels_positions";
			this.mainMenu_screens_addpanels_positions.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanels_positions.Tag = "mainMenu_view_addpanels_positions";
			this.mainMenu_screens_addpanels_positions.Text = "mainMenu_view_addpanels_positions";
			this.mainMenu_screens_addpanels_positions.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_orders
			//
			this.mainMenu_screens_addpanels_orders.IsAccess = true;
			this.mainMenu_screens_addpanels_orders.IsVisability = true;
			this.mainMenu_screens_addpanels_orders.Name = "mainMenu_screens_addpanels_orders";
			this.mainMenu_screens_addpanels_orders.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanels_orders.Tag = "mainMenu_view_addpanels_orders";
			this.mainMenu_screens_addpanels_orders.Text = "mainMenu_view_addpanels_orders";
			this.mainMenu_screens_addpanels_orders.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_orderhistory
			//
			this.mainMenu_screens_addpanels_orderhistory.IsAccess = true;
			this.mainMenu_screens_addpanels_orderhistory.IsVisability = true;
			this.mainMenu_screens_addpanels_orderhistory.Name = "mainMenu_screens_addpanels_orderhistory";
			this.mainMenu_screens_addpanels_orderhistory.Size = new System.Drawing.Size(296, 22);
			this.mainMenu_screens_addpanels_orderhistory.Tag = "mainMenu_screens_addpanels_orderhistory";
			this.mainMenu_screens_addpanels_orderhistory.Text = "mainMenu_screens_addpanels_orderhistory";
			this.mainMenu_screens_addpanels_orderhistory.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// CustomToolStripMenuItem2
			//
			this.CustomToolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu_screens_addpanels_news});
			this.CustomToolStripMenuItem2.IsAccess = true;
			this.CustomToolStripMenuItem2.IsVisability = true;
			this.CustomToolStripMenuItem2.Name = "CustomToolStripMenuItem2";
			this.CustomToolStripMenuItem2.Size = new System.Drawing.Size(278, 22);
			this.CustomToolStripMenuItem2.Tag = "Analysis";
			this.CustomToolStripMenuItem2.Text = "Analysis";
			//
			// mainMenu_screens_addpanels_news
			//
			this.mainMenu_screens_addpanels_news.IsAccess = true;
			this.mainMenu_screens_addpanels_news.IsVisability = true;
			this.mainMenu_screens_addpanels_news.Name = "mainMenu_screens_addpanels_news";
			this.mainMenu_screens_addpanels_news.Size = new System.Drawing.Size(247, 22);
			this.mainMenu_screens_addpanels_news.Tag = "mainMenu_view_addpanels_news";
			this.mainMenu_screens_addpanels_news.Text = "mainMenu_view_addpanels_news";
			this.mainMenu_screens_addpanels_news.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// CustomToolStripMenuItem3
			//
			this.CustomToolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu_screens_addpanels_users,
            this.mainMenu_screens_addpanels_requests,
            this.mainMenu_screens_addpanels_alerts,
            this.mainMenu_screens_addpanels_balance,
            this.mainMenu_screens_addpanels_exposition});
			this.CustomToolStripMenuItem3.IsAccess = true;
			this.CustomToolStripMenuItem3.IsVisability = true;
			this.CustomToolStripMenuItem3.Name = "CustomToolStripMenuItem3";
			this.CustomToolStripMenuItem3.Size = new System.Drawing.Size(278, 22);
			this.CustomToolStripMenuItem3.Tag = "Risk Management";
			this.CustomToolStripMenuItem3.Text = "Risk Management";
			//
			// mainMenu_screens_addpanels_users
			//
			this.mainMenu_screens_addpanels_users.IsAccess = true;
			this.mainMenu_screens_addpanels_users.IsVisability = true;
			this.mainMenu_screens_addpanels_users.Name = "mainMenu_screens_addpanels_users";
			this.mainMenu_screens_addpanels_users.Size = new System.Drawing.Size(271, 22);
			this.mainMenu_screens_addpanels_users.Tag = "mainMenu_view_addpanels_users";
			this.mainMenu_screens_addpanels_users.Text = "mainMenu_view_addpanels_users";
			this.mainMenu_screens_addpanels_users.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_requests
			//
			this.mainMenu_screens_addpanels_requests.IsAccess = true;
			this.mainMenu_screens_addpanels_requests.IsVisability = true;
			this.mainMenu_screens_addpanels_requests.Name = "mainMenu_screens_addpanels_requests";
			this.mainMenu_screens_addpanels_requests.Size = new System.Drawing.Size(271, 22);
			this.mainMenu_screens_addpanels_requests.Tag = "mainMenu_view_addpanels_requests";
			this.mainMenu_screens_addpanels_requests.Text = "mainMenu_view_addpanels_requests";
			this.mainMenu_screens_addpanels_requests.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_alerts
			//
			this.mainMenu_screens_addpanels_alerts.IsAccess = true;
			this.mainMenu_screens_addpanels_alerts.IsVisability = true;
			this.mainMenu_screens_addpanels_alerts.Name = "mainMenu_screens_addpanels_alerts";
			this.mainMenu_screens_addpanels_alerts.Size = new System.Drawing.Size(271, 22);
			this.mainMenu_screens_addpanels_alerts.Tag = "mainMenu_view_addpanels_alerts";
			this.mainMenu_screens_addpanels_alerts.Text = "mainMenu_view_addpanels_alerts";
			this.mainMenu_screens_addpanels_alerts.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_balance
			//
			this.mainMenu_screens_addpanels_balance.IsAccess = true;
			this.mainMenu_screens_addpanels_balance.IsVisability = true;
			this.mainMenu_screens_addpanels_balance.Name = "mainMenu_screens_addpanels_balance";
			this.mainMenu_screens_addpanels_balance.Size = new System.Drawing.Size(271, 22);
			this.mainMenu_screens_addpanels_balance.Tag = "mainMenu_view_addpanels_balance";
			this.mainMenu_screens_addpanels_balance.Text = "mainMenu_view_addpanels_balance";
			this.mainMenu_screens_addpanels_balance.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_screens_addpanels_exposition
			//
			this.mainMenu_screens_addpanels_exposition.IsAccess = true;
			this.mainMenu_screens_addpanels_exposition.IsVisability = true;
			this.mainMenu_screens_addpanels_exposition.Name = "mainMenu_screens_addpanels_exposition";
			this.mainMenu_screens_addpanels_exposition.Size = new System.Drawing.Size(271, 22);
			this.mainMenu_screens_addpanels_exposition.Tag = "mainMenu_view_addpanels_exposition";
			this.mainMenu_screens_addpanels_exposition.Text = "mainMenu_view_addpanels_exposition";
			this.mainMenu_screens_addpanels_exposition.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// mainMenu_reports
			//
			this.mainMenu_reports.IsAccess = true;
			this.mainMenu_reports.IsVisability = true;
			this.mainMenu_reports.Name = "mainMenu_reports";
			this.mainMenu_reports.Size = new System.Drawing.Size(106, 20);
			this.mainMenu_reports.Tag = "mainMenu.reports";
			this.mainMenu_reports.Text = "mainMenu.reports";
			this.mainMenu_reports.DropDownOpening += new System.EventHandler(this.mainMenu_reports_DropDownOpening);
			//
			// menuTools
			//
			this.menuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu_screens_addpanel_indicators,
            this.menuInstrLookup,
            this.menuUserLookup,
            this.toolStripSeparator2,
            this.menuAccountGroups,
            this.menuTools_separator2,
            this.menuHelp_ptl,
            this.menuAnalysis,
            this.menuCalender,
            this.ReportsMenuItem,
            this.RoutesAdminMenuItem,
            this.toolStripSeparator3,
            this.WithdrawMenuItem,
            this.DepositMenuItem,
            this.CacheAdminMenuItem,
            this.SpareToolsMenuItem,
            this.WorkspaceMenuItem4});
			this.menuTools.IsAccess = true;
			this.menuTools.IsVisability = true;
			this.menuTools.Name = "menuTools";
			this.menuTools.Size = new System.Drawing.Size(94, 20);
			this.menuTools.Tag = "mainMenu.tools";
			this.menuTools.Text = "mainMenu.tools";
			this.menuTools.DropDownOpening += new System.EventHandler(this.menuTools_DropDownOpening);
			//
			// mainMenu_screens_addpanel_indicators
			//
			this.mainMenu_screens_addpanel_indicators.IsAccess = true;
			this.mainMenu_screens_addpanel_indicators.IsVisability = true;
			this.mainMenu_screens_addpanel_indicators.Name = "mainMenu_screens_addpanel_indicators";
			this.mainMenu_screens_addpanel_indicators.Size = new System.Drawing.Size(263, 22);
			this.mainMenu_screens_addpanel_indicators.Tag = "mainMenu_view_addpanel_indicators";
			this.mainMenu_screens_addpanel_indicators.Text = "mainMenu_view_addpanel_indicators";
			this.mainMenu_screens_addpanel_indicators.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// menuInstrLookup
			//
			this.menuInstrLookup.IsAccess = true;
			this.menuInstrLookup.IsVisability = true;
			this.menuInstrLookup.Name = "menuInstrLookup";
			this.menuInstrLookup.Size = new System.Drawing.Size(263, 22);
			this.menuInstrLookup.Text = "menuInstrLookup";
			this.menuInstrLookup.Click += new System.EventHandler(this.OnInstrumentsLookupPanelClick);
			//
			// menuUserLookup
			//
			this.menuUserLookup.IsAccess = true;
			this.menuUserLookup.IsVisability = true;
			this.menuUserLookup.Name = "menuUserLookup";
			this.menuUserLookup.Size = new System.Drawing.Size(263, 22);
			this.menuUserLookup.Text = "menuUserLookup";
			this.menuUserLookup.Click += new System.EventHandler(this.OnUsersLookupPanelClick);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.IsAccess = true;
			this.toolStripSeparator2.IsVisability = true;
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(260, 6);
			//
			// menuAccountGroups
			//
			this.menuAccountGroups.IsAccess = true;
			this.menuAccountGroups.IsVisability = true;
			this.menuAccountGroups.Name = "menuAccountGroups";
			this.menuAccountGroups.Size = new System.Drawing.Size(263, 22);
			this.menuAccountGroups.Text = "Account Groups";
			this.menuAccountGroups.Click += new System.EventHandler(this.ShowAccountGroups);
			//
			// menuTools_separator2
			//
			this.menuTools_separator2.IsAccess = true;
			this.menuTools_separator2.IsVisability = true;
			this.menuTools_separator2.Name = "menuTools_separator2";
			this.menuTools_separator2.Size = new System.Drawing.Size(260, 6);
			//
			// menuHelp_ptl
			//
			this.menuHelp_ptl.IsAccess = true;
			this.menuHelp_ptl.IsVisability = true;
			this.menuHelp_ptl.Name = "menuHelp_ptl";
			this.menuHelp_ptl.Size = new System.Drawing.Size(263, 22);
			this.menuHelp_ptl.Text = "mainMenu.help.ptl";
			this.menuHelp_ptl.Click += new System.EventHandler(this.OnConnectionCommandClick);
			//
			// menuAnalysis
			//
			this.menuAnalysis.IsAccess = true;
			this.menuAnalysis.IsVisability = true;
			this.menuAnalysis.Name = "menuAnalysis";
			this.menuAnalysis.Size = new System.Drawing.Size(263, 22);
			this.menuAnalysis.Text = "mainMenu_analysis.forex";
			this.menuAnalysis.Visible = false;
			this.menuAnalysis.Click += new System.EventHandler(this.OnAnalysisLinkClick);
			//
			// menuCalender
			//
			this.menuCalender.IsAccess = true;
			this.menuCalender.IsVisability = true;
			this.menuCalender.Name = "menuCalender";
			this.menuCalender.Size = new System.Drawing.Size(263, 22);
			this.menuCalender.Text = "mainMenu_analysis.calender";
			this.menuCalender.Visible = false;
			this.menuCalender.Click += new System.EventHandler(this.OnCalendarLinkClick);
			//
			// ReportsMenuItem
			//
			this.ReportsMenuItem.IsAccess = true;
			this.ReportsMenuItem.IsVisability = true;
			this.ReportsMenuItem.Name = "menuVELBERELConsole";
			this.ReportsMenuItem.Size = new System.Drawing.Size(263, 22);
			this.ReportsMenuItem.Text = "mainMenu_velberel_console";
			this.ReportsMenuItem.Visible = false;
			this.ReportsMenuItem.Click += new System.EventHandler(this.AddRemotePanel);
			//
			// RoutesAdminMenuItem
			//
			this.RoutesAdminMenuItem.IsAccess = true;
			this.RoutesAdminMenuItem.IsVisability = true;
			this.RoutesAdminMenuItem.Name = "menuExporter";
			this.RoutesAdminMenuItem.Size = new System.Drawing.Size(263, 22);
			this.RoutesAdminMenuItem.Text = "mainMenu_exporter";
			this.RoutesAdminMenuItem.Visible = false;
			this.RoutesAdminMenuItem.Click += new System.EventHandler(this.AddExporterPanel);
			//
			// toolStripSeparator3
			//
			this.toolStripSeparator3.IsAccess = true;
			this.toolStripSeparator3.IsVisability = true;
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(260, 6);
			//
			// WithdrawMenuItem
			//
			this.WithdrawMenuItem.IsAccess = true;
			this.WithdrawMenuItem.IsVisability = true;
			this.WithdrawMenuItem.Name = "menuWithdraw";
			this.WithdrawMenuItem.Size = new System.Drawing.Size(263, 22);
			this.WithdrawMenuItem.Text = "mainMenu_menuWithdraw";
			this.WithdrawMenuItem.Visible = false;
			this.WithdrawMenuItem.Click += new System.EventHandler(this.ShowWithdrawal);
			//
			// DepositMenuItem
			//
			this.DepositMenuItem.IsAccess = true;
			this.DepositMenuItem.IsVisability = true;
			this.DepositMenuItem.Name = "menuDeposit";
			this.DepositMenuItem.Size = new System.Drawing.Size(263, 22);
			this.DepositMenuItem.Text = "mainMenu_menuDeposit";
			this.DepositMenuItem.Click += new System.EventHandler(this.OnDepositClick);
			//
			// CacheAdminMenuItem
			//
			this.CacheAdminMenuItem.IsAccess = true;
			this.CacheAdminMenuItem.IsVisability = true;
			this.CacheAdminMenuItem.Name = "mainMenumenuManualPricesCustomToolStripMenuItem";
			this.CacheAdminMenuItem.Size = new System.Drawing.Size(263, 22);
			this.CacheAdminMenuItem.Text = "mainMenu_menuManualPrices";
			this.CacheAdminMenuItem.Click += new System.EventHandler(this.OnManualPricesClick);
			//
			// SpareToolsMenuItem
			//
			this.SpareToolsMenuItem.IsAccess = true;
			this.SpareToolsMenuItem.IsVisability = true;
			this.SpareToolsMenuItem.Name = "mainMenumenuUserPCustomToolStripMenuItem";
			this.SpareToolsMenuItem.Size = new System.Drawing.Size(263, 22);
			this.SpareToolsMenuItem.Text = "mainMenu_menuUserP";
			this.SpareToolsMenuItem.Click += new System.EventHandler(this.OnUserPriceClick);
			//
			// WorkspaceMenuItem4
			//
			this.WorkspaceMenuItem4.IsAccess = true;
			this.WorkspaceMenuItem4.IsVisability = true;
			this.WorkspaceMenuItem4.Name = "mainMenucheckUpdateCustomToolStripMenuItem";
			this.WorkspaceMenuItem4.Size = new System.Drawing.Size(263, 22);
			this.WorkspaceMenuItem4.Text = "mainMenu_checkUpdate";
			this.WorkspaceMenuItem4.Click += new System.EventHandler(this.OnCheckForUpdatesClicked);
			//
			// menuWindows
			//
			this.menuWindows.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWindows_restore,
            this.menuWindows_cascade,
            this.menuWindows_tilehor,
            this.menuWindows_tilevert,
            this.menuWindows_closeall,
            this.menuWindows_separator2});
			this.menuWindows.IsAccess = true;
			this.menuWindows.IsVisability = true;
			this.menuWindows.Name = "menuWindows";
			this.menuWindows.Size = new System.Drawing.Size(112, 20);
			this.menuWindows.Tag = "mainMenu.windows";
			this.menuWindows.Text = "mainMenu.windows";
			this.menuWindows.DropDownOpening += new System.EventHandler(this.menuWindows_DropDownOpening);
			this.menuWindows.DropDownClosed += new System.EventHandler(this.OnResetWindowMenuTagsClick);
			//
			// menuWindows_restore
			//
			this.menuWindows_restore.IsAccess = true;
			this.menuWindows_restore.IsVisability = true;
			this.menuWindows_restore.Name = "menuWindows_restore";
			this.menuWindows_restore.Size = new System.Drawing.Size(224, 22);
			this.menuWindows_restore.Text = "mainMenu.windows_restore";
			this.menuWindows_restore.Click += new System.EventHandler(this.OnRestoreWindowsClick2);
			//
			// menuWindows_cascade
			//
			this.menuWindows_cascade.IsAccess = true;
			this.menuWindows_cascade.IsVisability = true;
			this.menuWindows_cascade.Name = "menuWindows_cascade";
			this.menuWindows_cascade.Size = new System.Drawing.Size(224, 22);
			this.menuWindows_cascade.Text = "mainMenu.windows_cascade";
			this.menuWindows_cascade.Click += new System.EventHandler(this.OnCascadeWindowsClick2);
			//
			// menuWindows_tilehor
			//
			this.menuWindows_tilehor.IsAccess = true;
			this.menuWindows_tilehor.IsVisability = true;
			this.menuWindows_tilehor.Name = "menuWindows_tilehor";
			this.menuWindows_tilehor.Size = new System.Drawing.Size(224, 22);
			this.menuWindows_tilehor.Text = "mainMenu.windows_tilehor";
			this.menuWindows_tilehor.Click += new System.EventHandler(this.OnTileWindowsHorizontalClick2);
			//
			// menuWindows_tilevert
			//
			this.menuWindows_tilevert.IsAccess = true;
			this.menuWindows_tilevert.IsVisability = true;
			this.menuWindows_tilevert.Name = "menuWindows_tilevert";
			this.menuWindows_tilevert.Size = new System.Drawing.Size(224, 22);
			this.menuWindows_tilevert.Text = "mainMenu.windows_tilevert";
			this.menuWindows_tilevert.Click += new System.EventHandler(this.OnTileWindowsVerticalClick2);
			//
			// menuWindows_closeall
			//
			this.menuWindows_closeall.IsAccess = true;
			this.menuWindows_closeall.IsVisability = true;
			this.menuWindows_closeall.Name = "menuWindows_closeall";
			this.menuWindows_closeall.Size = new System.Drawing.Size(224, 22);
			this.menuWindows_closeall.Text = "mainMenu.windows_close_all";
			this.menuWindows_closeall.Click += new System.EventHandler(this.OnCloseAllWindowsClick);
			//
			// menuWindows_separator2
			//
			this.menuWindows_separator2.IsAccess = true;
			this.menuWindows_separator2.IsVisability = true;
			this.menuWindows_separator2.Name = "menuWindows_separator2";
			this.menuWindows_separator2.Size = new System.Drawing.Size(221, 6);
			//
			// menuHelp
			//
			this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelp_online,
            this.menuHelp_separator2,
            this.WindowMenuItem1,
            this.WindowMenuItem2,
            this.WindowMenuItem3,
            this.menuHelp_chatone,
            this.menuHelp_chat,
            this.menuHelp_home,
            this.menuHelp_service,
            this.menuHelp_separator1,
            this.menuHelp_about});
			this.menuHelp.IsAccess = true;
			this.menuHelp.IsVisability = true;
			this.menuHelp.Name = "menuHelp";
			this.menuHelp.Size = new System.Drawing.Size(91, 20);
			this.menuHelp.Tag = "";
			this.menuHelp.Text = "mainMenu.help";
			this.menuHelp.DropDownOpening += new System.EventHandler(this.menuHelp_DropDownOpening);
			//
			// menuHelp_online
			//
			this.menuHelp_online.IsAccess = true;
			this.menuHelp_online.IsVisability = true;
			this.menuHelp_online.Name = "menuHelp_online";
			this.menuHelp_online.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
			this.menuHelp_online.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_online.Text = "mainMenu.help.online";
			this.menuHelp_online.Click += new System.EventHandler(this.menuHelp_online_Click);
			//
			// menuHelp_separator2
			//
			this.menuHelp_separator2.IsAccess = true;
			this.menuHelp_separator2.IsVisability = true;
			this.menuHelp_separator2.Name = "menuHelp_separator2";
			this.menuHelp_separator2.Size = new System.Drawing.Size(230, 6);
			//
			// WindowMenuItem1
			//
			this.WindowMenuItem1.Name = "menuHelp_BugReport";
			this.WindowMenuItem1.Size = new System.Drawing.Size(233, 22);
			this.WindowMenuItem1.Text = "mainMenu.help.bugReport";
			this.WindowMenuItem1.Click += new System.EventHandler(this.OnBugsReportClick);
			//
			// WindowMenuItem2
			//
			this.WindowMenuItem2.Name = "menuHelp_Idea";
			this.WindowMenuItem2.Size = new System.Drawing.Size(233, 22);
			this.WindowMenuItem2.Text = "mainMenu.help.haveIdea";
			this.WindowMenuItem2.Visible = false;
			//
			// WindowMenuItem3
			//
			this.WindowMenuItem3.Name = "menuHelp_Forum";
			this.WindowMenuItem3.Size = new System.Drawing.Size(233, 22);
			this.WindowMenuItem3.Text = "mainMenu.help.forum";
			this.WindowMenuItem3.Visible = false;
			//
			// menuHelp_chatone
			//
			this.menuHelp_chatone.IsAccess = true;
			this.menuHelp_chatone.IsVisability = true;
			this.menuHelp_chatone.Name = "menuHelp_chatone";
			this.menuHelp_chatone.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_chatone.Tag = "mainMenu.help.chatone";
			this.menuHelp_chatone.Text = "mainMenu.help.chatone";
			this.menuHelp_chatone.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// menuHelp_chat
			//
			this.menuHelp_chat.IsAccess = true;
			this.menuHelp_chat.IsVisability = true;
			this.menuHelp_chat.Name = "menuHelp_chat";
			this.menuHelp_chat.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_chat.Tag = "mainMenu.help.chat";
			this.menuHelp_chat.Text = "mainMenu.help.chat";
			this.menuHelp_chat.Click += new System.EventHandler(this.OnmainMenu_view_addpanels);
			//
			// menuHelp_home
			//
			this.menuHelp_home.IsAccess = true;
			this.menuHelp_home.IsVisability = true;
			this.menuHelp_home.Name = "menuHelp_home";
			this.menuHelp_home.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_home.Tag = "mainMenu.help.home";
			this.menuHelp_home.Text = "mainMenu.help.home";
			this.menuHelp_home.Click += new System.EventHandler(this.OnMainWebsiteClick);
			//
			// menuHelp_service
			//
			this.menuHelp_service.IsAccess = true;
			this.menuHelp_service.IsVisability = true;
			this.menuHelp_service.Name = "menuHelp_service";
			this.menuHelp_service.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_service.Tag = "mainMenu.help.service";
			this.menuHelp_service.Text = "mainMenu.help.service";
			this.menuHelp_service.Click += new System.EventHandler(this.OnLaunchAtYourServiceClick);
			//
			// menuHelp_separator1
			//
			this.menuHelp_separator1.IsAccess = true;
			this.menuHelp_separator1.IsVisability = true;
			this.menuHelp_separator1.Name = "menuHelp_separator1";
			this.menuHelp_separator1.Size = new System.Drawing.Size(230, 6);
			//
			// menuHelp_about
			//
			this.menuHelp_about.IsAccess = true;
			this.menuHelp_about.IsVisability = true;
			this.menuHelp_about.Name = "menuHelp_about";
			this.menuHelp_about.Size = new System.Drawing.Size(233, 22);
			this.menuHelp_about.Text = "mainMenu.help.about";
			this.menuHelp_about.Click += new System.EventHandler(this.menuHelp_about_Click);
			//
			// mainMenuPtlExplorer
			//
			this.mainMenuPtlExplorer.IsAccess = true;
			this.mainMenuPtlExplorer.IsVisability = true;
			this.mainMenuPtlExplorer.Name = "mainMenuPtlExplorer";
			this.mainMenuPtlExplorer.Size = new System.Drawing.Size(267, 22);
			this.mainMenuPtlExplorer.Text = "mainMenu.ptl.explorer";
			this.mainMenuPtlExplorer.Click += new System.EventHandler(this.OnScriptsPanelClick);
			//
			// bannerPictureBox
			//
			this.bannerPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.bannerPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.bannerPictureBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.bannerPictureBox.Location = new System.Drawing.Point(0, 74);
			this.bannerPictureBox.Name = "pictureBox1";
			this.bannerPictureBox.Size = new System.Drawing.Size(912, 46);
			this.bannerPictureBox.TabIndex = 10;
			this.bannerPictureBox.TabStop = false;
			//
			// WorkspaceContextMenu
			//
			this.WorkspaceContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cMenu_newWorkspace,
            this.cMenu_loadWorkspace,
            this.cMenu_saveWorkspace,
            this.cMenu_saveAsWorkspace,
            this.cMenu_closeWorkspace,
            this.cMenu_renameWorkspace});
			this.WorkspaceContextMenu.Name = "contextMenuStrip2";
			this.WorkspaceContextMenu.Size = new System.Drawing.Size(212, 136);
			this.WorkspaceContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UpdateSaveMenuState);
			//
			// cMenu_newWorkspace
			//
			this.cMenu_newWorkspace.IsAccess = true;
			this.cMenu_newWorkspace.IsVisability = true;
			this.cMenu_newWorkspace.Name = "cMenu_newWorkspace";
			this.cMenu_newWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_newWorkspace.Text = "cMenu_newWorkspace";
			this.cMenu_newWorkspace.Click += new System.EventHandler(this.menuFile_newWorkspace_Click);
			//
			// cMenu_loadWorkspace
			//
			this.cMenu_loadWorkspace.IsAccess = true;
			this.cMenu_loadWorkspace.IsVisability = true;
			this.cMenu_loadWorkspace.Name = "cMenu_loadWorkspace";
			this.cMenu_loadWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_loadWorkspace.Text = "cMenu_loadWorkspace";
			this.cMenu_loadWorkspace.Click += new System.EventHandler(this.menuFile_loadWorkspace_Click);
			//
			// cMenu_saveWorkspace
			//
			this.cMenu_saveWorkspace.IsAccess = true;
			this.cMenu_saveWorkspace.IsVisability = true;
			this.cMenu_saveWorkspace.Name = "cMenu_saveWorkspace";
			this.cMenu_saveWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_saveWorkspace.Text = "cMenu_saveWorkspace";
			this.cMenu_saveWorkspace.Click += new System.EventHandler(this.menuFile_saveWorkspace_Click);
			//
			// cMenu_saveAsWorkspace
			//
			this.cMenu_saveAsWorkspace.IsAccess = true;
			this.cMenu_saveAsWorkspace.IsVisability = true;
			this.cMenu_saveAsWorkspace.Name = "cMenu_saveAsWorkspace";
			this.cMenu_saveAsWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_saveAsWorkspace.Text = "cMenu_saveAsWorkspace";
			this.cMenu_saveAsWorkspace.Click += new System.EventHandler(this.menuFile_saveasWorkspace_Click);
			//
			// cMenu_closeWorkspace
			//
			this.cMenu_closeWorkspace.IsAccess = true;
			this.cMenu_closeWorkspace.IsVisability = true;
			this.cMenu_closeWorkspace.Name = "cMenu_closeWorkspace";
			this.cMenu_closeWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_closeWorkspace.Text = "cMenu_closeWorkspace";
			this.cMenu_closeWorkspace.Click += new System.EventHandler(this.OnActiveWorkSpaceAction);
			//
			// cMenu_renameWorkspace
			//
			this.cMenu_renameWorkspace.IsAccess = true;
			this.cMenu_renameWorkspace.IsVisability = true;
			this.cMenu_renameWorkspace.Name = "cMenu_renameWorkspace";
			this.cMenu_renameWorkspace.Size = new System.Drawing.Size(211, 22);
			this.cMenu_renameWorkspace.Text = "cMenu_renameWorkspace";
			this.cMenu_renameWorkspace.Click += new System.EventHandler(this.OnSelectedTabAction);
			//
			// WorkspacePanel
			//
			this.WorkspacePanel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.WorkspacePanel.Location = new System.Drawing.Point(102, 215);
			this.WorkspacePanel.Name = "whitePanel";
			this.WorkspacePanel.Size = new System.Drawing.Size(108, 79);
			this.WorkspacePanel.TabIndex = 23;
			this.WorkspacePanel.Visible = false;
			//
			// tabControl1
			//
			this.tabControl1.ButtonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.tabControl1.ButtonInactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.tabControl1.ContextMenuStrip = this.WorkspaceContextMenu;
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControl1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.tabControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.tabControl1.Location = new System.Drawing.Point(0, 120);
			this.tabControl1.LockBmp = ((System.Drawing.Bitmap)(resources.GetObject("tabControl1.LockBmp")));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OfficeDockSides = false;
			this.tabControl1.PositionTop = true;
			this.tabControl1.ShowArrows = true;
			this.tabControl1.ShowDropSelect = false;
			this.tabControl1.Size = new System.Drawing.Size(912, 25);
			this.tabControl1.TabIndex = 16;
			this.tabControl1.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.tabControl1.TextTips = true;
			this.tabControl1.UnlockBmp = ((System.Drawing.Bitmap)(resources.GetObject("tabControl1.UnlockBmp")));
			this.tabControl1.UseIcons = true;
			this.tabControl1.OnIconMouseClick += new com.bravoro.zendetro.controls.element.IconMouseClickHandler(this.OnIconMouseClick);
			this.tabControl1.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.OnSelectedTabChanged);
			this.tabControl1.OnNewTab += new com.bravoro.zendetro.controls.element.NewTabHandler(this.OnNewTab);
			this.tabControl1.OnTabRename += new com.bravoro.zendetro.controls.element.TabRenameHandler(this.OnTabRename);
			//
			// WorkspaceToolStripPanel
			//
			this.WorkspaceToolStripPanel.ContextMenuStrip = this.GroupsToolStripElement;
			this.WorkspaceToolStripPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.WorkspaceToolStripPanel.Location = new System.Drawing.Point(0, 460);
			this.WorkspaceToolStripPanel.Name = "bottomToolStripPanel";
			this.WorkspaceToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.WorkspaceToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.WorkspaceToolStripPanel.Size = new System.Drawing.Size(912, 0);
			//
			// GroupsToolStripElement
			//
			this.GroupsToolStripElement.Name = "contextMenuStrip1";
			this.GroupsToolStripElement.Size = new System.Drawing.Size(61, 4);
			this.GroupsToolStripElement.Opening += new System.ComponentModel.CancelEventHandler(this.PopulateStripMenu);
			//
			// TopToolStripPanel
			//
			this.TopToolStripPanel.ContextMenuStrip = this.GroupsToolStripElement;
			this.TopToolStripPanel.Controls.Add(this.toolBar_Panels);
			this.TopToolStripPanel.Controls.Add(this.toolBar_Main);
			this.TopToolStripPanel.Controls.Add(this.toolBar_GroupsController);
			this.TopToolStripPanel.Controls.Add(this.toolBar_Windows);
			this.TopToolStripPanel.Controls.Add(this.toolBar_Action);
			this.TopToolStripPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopToolStripPanel.Location = new System.Drawing.Point(0, 24);
			this.TopToolStripPanel.Name = "topToolStripPanel";
			this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.TopToolStripPanel.Size = new System.Drawing.Size(912, 50);
			//
			// toolBar_Main
			//
			this.toolBar_Main.ContextMenuStrip = this.GroupsToolStripElement;
			this.toolBar_Main.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar_Main.Enabled = false;
			this.toolBar_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MainToolBarButton1,
            this.MainToolBarButton2,
            this.MainToolBarButton3,
            this.MainToolBarSeparator1,
            this.MainToolBarButton4,
            this.MainToolBarButton5,
            this.MainToolBarSeparator2,
            this.MainToolBarButton6,
            this.MainToolBarButton7,
            this.MainToolBarButton8,
            this.MainToolBarSeparator3,
            this.MainToolBarButton9,
            this.WorkspaceToolButton1});
			this.toolBar_Main.Location = new System.Drawing.Point(634, 0);
			this.toolBar_Main.Name = "toolBar_Main";
			this.toolBar_Main.Size = new System.Drawing.Size(251, 25);
			this.toolBar_Main.TabIndex = 1;
			this.toolBar_Main.Tag = "toolbar.main";
			this.toolBar_Main.Text = "toolStrip1";
			//
			// MainToolBarButton1
			//
			this.MainToolBarButton1.IsAccess = true;
			this.MainToolBarButton1.IsVisability = true;
			this.MainToolBarButton1.Name = "tb_main_new";
			this.MainToolBarButton1.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton1.Tag = "toolbar.main.new";
			this.MainToolBarButton1.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarButton2
			//
			this.MainToolBarButton2.IsAccess = true;
			this.MainToolBarButton2.IsVisability = true;
			this.MainToolBarButton2.Name = "tb_main_load";
			this.MainToolBarButton2.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton2.Tag = "toolbar.main.load";
			this.MainToolBarButton2.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarButton3
			//
			this.MainToolBarButton3.IsAccess = true;
			this.MainToolBarButton3.IsVisability = true;
			this.MainToolBarButton3.Name = "tb_main_save";
			this.MainToolBarButton3.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton3.Tag = "toolbar.main.save";
			this.MainToolBarButton3.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarSeparator1
			//
			this.MainToolBarSeparator1.IsAccess = true;
			this.MainToolBarSeparator1.IsVisability = true;
			this.MainToolBarSeparator1.Name = "tb_main_sep1";
			this.MainToolBarSeparator1.Size = new System.Drawing.Size(6, 25);
			//
			// MainToolBarButton4
			//
			this.MainToolBarButton4.IsAccess = true;
			this.MainToolBarButton4.IsVisability = true;
			this.MainToolBarButton4.Name = "tb_main_connect";
			this.MainToolBarButton4.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton4.Tag = "toolbar.main.connect";
			this.MainToolBarButton4.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarButton5
			//
			this.MainToolBarButton5.IsAccess = true;
			this.MainToolBarButton5.IsVisability = true;
			this.MainToolBarButton5.Name = "tb_main_disconnect";
			this.MainToolBarButton5.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton5.Tag = "toolbar.main.disconnect";
			this.MainToolBarButton5.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarSeparator2
			//
			this.MainToolBarSeparator2.IsAccess = true;
			this.MainToolBarSeparator2.IsVisability = true;
			this.MainToolBarSeparator2.Name = "tb_main_sep2";
			this.MainToolBarSeparator2.Size = new System.Drawing.Size(6, 25);
			//
			// MainToolBarButton6
			//
			this.MainToolBarButton6.IsAccess = true;
			this.MainToolBarButton6.IsVisability = true;
			this.MainToolBarButton6.Name = "tb_main_parameters";
			this.MainToolBarButton6.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton6.Tag = "toolbar.main.properties";
			this.MainToolBarButton6.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarButton7
			//
			this.MainToolBarButton7.IsAccess = true;
			this.MainToolBarButton7.IsVisability = true;
			this.MainToolBarButton7.Name = "tb_main_password";
			this.MainToolBarButton7.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton7.Tag = "toolbar.main.password";
			this.MainToolBarButton7.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarButton8
			//
			this.MainToolBarButton8.IsAccess = true;
			this.MainToolBarButton8.IsVisability = true;
			this.MainToolBarButton8.Name = "tb_main_about";
			this.MainToolBarButton8.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton8.Tag = "toolbar.main.about";
			this.MainToolBarButton8.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// MainToolBarSeparator3
			//
			this.MainToolBarSeparator3.IsAccess = true;
			this.MainToolBarSeparator3.IsVisability = true;
			this.MainToolBarSeparator3.Name = "tb_main_sep3";
			this.MainToolBarSeparator3.Size = new System.Drawing.Size(6, 25);
			//
			// MainToolBarButton9
			//
			this.MainToolBarButton9.IsAccess = true;
			this.MainToolBarButton9.IsVisability = true;
			this.MainToolBarButton9.Name = "tb_main_help";
			this.MainToolBarButton9.Size = new System.Drawing.Size(23, 22);
			this.MainToolBarButton9.Tag = "toolbar.main.help";
			this.MainToolBarButton9.Click += new System.EventHandler(this.OnMainToolBarClick);
			//
			// WorkspaceToolButton1
			//
			this.WorkspaceToolButton1.CheckOnClick = true;
			this.WorkspaceToolButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.WorkspaceToolButton1.Image = ((System.Drawing.Image)(resources.GetObject("tb_main_lock.Image")));
			this.WorkspaceToolButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.WorkspaceToolButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.WorkspaceToolButton1.IsAccess = true;
			this.WorkspaceToolButton1.IsVisability = true;
			this.WorkspaceToolButton1.Name = "tb_main_lock";
			this.WorkspaceToolButton1.Size = new System.Drawing.Size(23, 22);
			this.WorkspaceToolButton1.Text = "Lock";
			this.WorkspaceToolButton1.Visible = false;
			this.WorkspaceToolButton1.Click += new System.EventHandler(this.OnLockToggleClick);
			//
			// toolBar_Panels
			//
			this.toolBar_Panels.ContextMenuStrip = this.GroupsToolStripElement;
			this.toolBar_Panels.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar_Panels.Enabled = false;
			this.toolBar_Panels.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ChartButton,
            this.PanelsToolBarButton4,
            this.PanelsToolBarButton5,
            this.Level2Button,
            this.NewsButton,
            this.PanelsToolBarSeparator1,
            this.PanelsToolBarButton9,
            this.ChatButton,
            this.PanelsToolBarButton16,
            this.PanelsToolBarButton12,
            this.PanelsToolBarButton13,
            this.PanelsToolBarSeparator2,
            this.OrdersButton,
            this.OrdersGridButton,
            this.AccountsButton,
            this.PanelsToolBarSeparator3,
            this.GroupsToolBarButton2,
            this.BasketButton,
            this.OptionsButton});
			this.toolBar_Panels.Location = new System.Drawing.Point(222, 0);
			this.toolBar_Panels.Name = "toolBar_Panels";
			this.toolBar_Panels.Size = new System.Drawing.Size(412, 25);
			this.toolBar_Panels.TabIndex = 2;
			this.toolBar_Panels.Tag = "toolbar.panels";
			this.toolBar_Panels.Text = "toolStrip2";
			//
			// ChartButton
			//
			this.ChartButton.IsAccess = true;
			this.ChartButton.IsVisability = true;
			this.ChartButton.Name = "tb_panels_charts";
			this.ChartButton.Size = new System.Drawing.Size(23, 22);
			this.ChartButton.Tag = "panel.chart";
			this.ChartButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton4
			//
			this.PanelsToolBarButton4.IsAccess = true;
			this.PanelsToolBarButton4.IsVisability = true;
			this.PanelsToolBarButton4.Name = "tb_panels_informers";
			this.PanelsToolBarButton4.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton4.Tag = "panel.informer";
			this.PanelsToolBarButton4.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton5
			//
			this.PanelsToolBarButton5.IsAccess = true;
			this.PanelsToolBarButton5.IsVisability = true;
			this.PanelsToolBarButton5.Name = "tb_panels_fxboard";
			this.PanelsToolBarButton5.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton5.Tag = "panel.fxboard";
			this.PanelsToolBarButton5.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// Level2Button
			//
			this.Level2Button.IsAccess = true;
			this.Level2Button.IsVisability = true;
			this.Level2Button.Name = "tb_panel_level2";
			this.Level2Button.Size = new System.Drawing.Size(23, 22);
			this.Level2Button.Tag = "panel.level2";
			this.Level2Button.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// NewsButton
			//
			this.NewsButton.IsAccess = true;
			this.NewsButton.IsVisability = true;
			this.NewsButton.Name = "tb_panels_news";
			this.NewsButton.Size = new System.Drawing.Size(23, 22);
			this.NewsButton.Tag = "panel.news";
			this.NewsButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarSeparator1
			//
			this.PanelsToolBarSeparator1.IsAccess = true;
			this.PanelsToolBarSeparator1.IsVisability = true;
			this.PanelsToolBarSeparator1.Name = "tb_panels_sep1";
			this.PanelsToolBarSeparator1.Size = new System.Drawing.Size(6, 25);
			//
			// PanelsToolBarButton9
			//
			this.PanelsToolBarButton9.IsAccess = true;
			this.PanelsToolBarButton9.IsVisability = true;
			this.PanelsToolBarButton9.Name = "tb_panels_users";
			this.PanelsToolBarButton9.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton9.Tag = "panel.accounts";
			this.PanelsToolBarButton9.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// ChatButton
			//
			this.ChatButton.IsAccess = true;
			this.ChatButton.IsVisability = true;
			this.ChatButton.Name = "tb_panels_messages";
			this.ChatButton.Size = new System.Drawing.Size(23, 22);
			this.ChatButton.Tag = "panel.chat";
			this.ChatButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton16
			//
			this.PanelsToolBarButton16.IsAccess = true;
			this.PanelsToolBarButton16.IsVisability = true;
			this.PanelsToolBarButton16.Name = "tb_panels_neworder";
			this.PanelsToolBarButton16.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton16.Tag = "panel.neworder";
			this.PanelsToolBarButton16.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton12
			//
			this.PanelsToolBarButton12.IsAccess = true;
			this.PanelsToolBarButton12.IsVisability = true;
			this.PanelsToolBarButton12.Name = "tb_panels_orders";
			this.PanelsToolBarButton12.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton12.Tag = "panel.orders";
			this.PanelsToolBarButton12.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarButton13
			//
			this.PanelsToolBarButton13.IsAccess = true;
			this.PanelsToolBarButton13.IsVisability = true;
			this.PanelsToolBarButton13.Name = "tb_panels_positions";
			this.PanelsToolBarButton13.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton13.Tag = "panel.positions";
			this.PanelsToolBarButton13.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarSeparator2
			//
			this.PanelsToolBarSeparator2.IsAccess = true;
			this.PanelsToolBarSeparator2.IsVisability = true;
			this.PanelsToolBarSeparator2.Name = "tb_panels_sep2";
			this.PanelsToolBarSeparator2.Size = new System.Drawing.Size(6, 25);
			//
			// OrdersButton
			//
			this.OrdersButton.IsAccess = true;
			this.OrdersButton.IsVisability = true;
			this.OrdersButton.Name = "tb_panels_balance";
			this.OrdersButton.Size = new System.Drawing.Size(23, 22);
			this.OrdersButton.Tag = "panel.balance";
			this.OrdersButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// OrdersGridButton
			//
			this.OrdersGridButton.IsAccess = true;
			this.OrdersGridButton.IsVisability = true;
			this.OrdersGridButton.Name = "tb_panels_exposition";
			this.OrdersGridButton.Size = new System.Drawing.Size(23, 22);
			this.OrdersGridButton.Tag = "panel.exposition";
			this.OrdersGridButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// AccountsButton
			//
			this.AccountsButton.IsAccess = true;
			this.AccountsButton.IsVisability = true;
			this.AccountsButton.Name = "tb_panels_generalinfo";
			this.AccountsButton.Size = new System.Drawing.Size(23, 22);
			this.AccountsButton.Tag = "panel.geninfo";
			this.AccountsButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// PanelsToolBarSeparator3
			//
			this.PanelsToolBarSeparator3.IsAccess = true;
			this.PanelsToolBarSeparator3.IsVisability = true;
			this.PanelsToolBarSeparator3.Name = "tb_panels_sep3";
			this.PanelsToolBarSeparator3.Size = new System.Drawing.Size(6, 25);
			//
			// GroupsToolBarButton2
			//
			this.GroupsToolBarButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.GroupsToolBarButton2.Image = ((System.Drawing.Image)(resources.GetObject("tb_panels_orderhistory.Image")));
			this.GroupsToolBarButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.GroupsToolBarButton2.IsAccess = true;
			this.GroupsToolBarButton2.IsVisability = true;
			this.GroupsToolBarButton2.Name = "tb_panels_orderhistory";
			this.GroupsToolBarButton2.Size = new System.Drawing.Size(23, 22);
			this.GroupsToolBarButton2.Tag = "panel.orderHistory";
			this.GroupsToolBarButton2.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// BasketButton
			//
			this.BasketButton.IsAccess = true;
			this.BasketButton.IsVisability = true;
			this.BasketButton.Name = "tb_panels_basket";
			this.BasketButton.Size = new System.Drawing.Size(23, 22);
			this.BasketButton.Tag = "panel.basket";
			this.BasketButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// OptionsButton
			//
			this.OptionsButton.IsAccess = true;
			this.OptionsButton.IsVisability = true;
			this.OptionsButton.Name = "tb_panels_options";
			this.OptionsButton.Size = new System.Drawing.Size(23, 22);
			this.OptionsButton.Tag = "panel.options";
			this.OptionsButton.Click += new System.EventHandler(this.tb_panels_Click);
			//
			// toolBar_GroupsController
			//
			this.toolBar_GroupsController.ContextMenuStrip = this.GroupsToolStripElement;
			this.toolBar_GroupsController.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar_GroupsController.Enabled = false;
			this.toolBar_GroupsController.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GroupsToolBarButton1,
            this.WorkspaceToolButton2});
			this.toolBar_GroupsController.Location = new System.Drawing.Point(3, 25);
			this.toolBar_GroupsController.Name = "toolBar_GroupsController";
			this.toolBar_GroupsController.Size = new System.Drawing.Size(72, 25);
			this.toolBar_GroupsController.TabIndex = 12;
			this.toolBar_GroupsController.Tag = "toolbar.groups_controller";
			this.toolBar_GroupsController.Text = "toolStrip1";
			//
			// GroupsToolBarButton1
			//
			this.GroupsToolBarButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.GroupsToolBarButton1.ImageTransparentColor = System.Drawing.Color.White;
			this.GroupsToolBarButton1.IsAccess = true;
			this.GroupsToolBarButton1.IsVisability = true;
			this.GroupsToolBarButton1.Name = "CustomToolStripButton2";
			this.GroupsToolBarButton1.Size = new System.Drawing.Size(23, 22);
			this.GroupsToolBarButton1.Text = "CustomToolStripButton2";
			this.GroupsToolBarButton1.Click += new System.EventHandler(this.OnColorLinkButtonClick);
			//
			// WorkspaceToolButton2
			//
			this.WorkspaceToolButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.WorkspaceToolButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripApplyLink.Image")));
			this.WorkspaceToolButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.WorkspaceToolButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.WorkspaceToolButton2.IsAccess = true;
			this.WorkspaceToolButton2.IsVisability = true;
			this.WorkspaceToolButton2.Name = "toolStripApplyLink";
			this.WorkspaceToolButton2.Size = new System.Drawing.Size(23, 22);
			this.WorkspaceToolButton2.Tag = "toolbar.main.applyLink";
			this.WorkspaceToolButton2.Click += new System.EventHandler(this.OnLinkToAllClick);
			//
			// toolBar_Windows
			//
			this.toolBar_Windows.ContextMenuStrip = this.GroupsToolStripElement;
			this.toolBar_Windows.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar_Windows.Enabled = false;
			this.toolBar_Windows.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.WindowsToolBarButton1,
            this.WindowsToolBarButton2,
            this.WindowsToolBarButton3,
            this.ActionToolBarButton1,
            this.WindowsToolBarButton4,
            this.WindowsToolBarButton5});
			this.toolBar_Windows.Location = new System.Drawing.Point(234, 25);
			this.toolBar_Windows.Name = "toolBar_Windows";
			this.toolBar_Windows.Size = new System.Drawing.Size(164, 25);
			this.toolBar_Windows.TabIndex = 9;
			this.toolBar_Windows.Tag = "toolbar.windows";
			this.toolBar_Windows.Text = "toolStrip6";
			//
			// WindowsToolBarButton1
			//
			this.WindowsToolBarButton1.IsAccess = true;
			this.WindowsToolBarButton1.IsVisability = true;
			this.WindowsToolBarButton1.Name = "tb_windows_restore";
			this.WindowsToolBarButton1.Size = new System.Drawing.Size(23, 22);
			this.WindowsToolBarButton1.Tag = "toolbar.windows.restore";
			this.WindowsToolBarButton1.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// WindowsToolBarButton2
			//
			this.WindowsToolBarButton2.IsAccess = true;
			this.WindowsToolBarButton2.IsVisability = true;
			this.WindowsToolBarButton2.Name = "tb_windows_cascade";
			this.WindowsToolBarButton2.Size = new System.Drawing.Size(23, 22);
			this.WindowsToolBarButton2.Tag = "toolbar.windows.cascade";
			this.WindowsToolBarButton2.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// WindowsToolBarButton3
			//
			this.WindowsToolBarButton3.IsAccess = true;
			this.WindowsToolBarButton3.IsVisability = true;
			this.WindowsToolBarButton3.Name = "tb_windows_tilehor";
			this.WindowsToolBarButton3.Size = new System.Drawing.Size(23, 22);
			this.WindowsToolBarButton3.Tag = "toolbar.windows.tilehor";
			this.WindowsToolBarButton3.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// ActionToolBarButton1
			//
			this.ActionToolBarButton1.IsAccess = true;
			this.ActionToolBarButton1.IsVisability = true;
			this.ActionToolBarButton1.Name = "tb_windows_tilevert";
			this.ActionToolBarButton1.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton1.Tag = "toolbar.windows.tilevert";
			this.ActionToolBarButton1.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// WindowsToolBarButton4
			//
			this.WindowsToolBarButton4.IsAccess = true;
			this.WindowsToolBarButton4.IsVisability = true;
			this.WindowsToolBarButton4.Name = "tb_windows_minimiseall";
			this.WindowsToolBarButton4.Size = new System.Drawing.Size(23, 22);
			this.WindowsToolBarButton4.Tag = "toolbar.windows.minimiseall";
			this.WindowsToolBarButton4.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// WindowsToolBarButton5
			//
			this.WindowsToolBarButton5.IsAccess = true;
			this.WindowsToolBarButton5.IsVisability = true;
			this.WindowsToolBarButton5.Name = "tb_windows_closeall";
			this.WindowsToolBarButton5.Size = new System.Drawing.Size(23, 22);
			this.WindowsToolBarButton5.Tag = "toolbar.windows.closeall";
			this.WindowsToolBarButton5.Click += new System.EventHandler(this.OnWindowsToolBarClick);
			//
			// toolBar_Action
			//
			this.toolBar_Action.ContextMenuStrip = this.GroupsToolStripElement;
			this.toolBar_Action.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar_Action.Enabled = false;
			this.toolBar_Action.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ActionToolBarButton2,
            this.ActionToolBarButton3,
            this.ActionToolBarSeparator1,
            this.ActionToolBarButton5,
            this.ActionToolBarButton6,
            this.ActionToolBarButton7,
            this.ActionToolBarButton8,
            this.ActionToolBarButton9});
			this.toolBar_Action.Location = new System.Drawing.Point(580, 25);
			this.toolBar_Action.Name = "toolBar_Action";
			this.toolBar_Action.Size = new System.Drawing.Size(95, 25);
			this.toolBar_Action.TabIndex = 10;
			this.toolBar_Action.Tag = "toolbar.action";
			this.toolBar_Action.Text = "toolStrip7";
			//
			// ActionToolBarButton2
			//
			this.ActionToolBarButton2.IsAccess = true;
			this.ActionToolBarButton2.IsVisability = true;
			this.ActionToolBarButton2.Name = "tb_action_neworder";
			this.ActionToolBarButton2.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton2.Tag = "mainmenu.actions.neworder";
			this.ActionToolBarButton2.Visible = false;
			this.ActionToolBarButton2.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton3
			//
			this.ActionToolBarButton3.IsAccess = true;
			this.ActionToolBarButton3.IsVisability = true;
			this.ActionToolBarButton3.Name = "tb_action_report";
			this.ActionToolBarButton3.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton3.Tag = "mainmenu.actions.report";
			this.ActionToolBarButton3.Visible = false;
			this.ActionToolBarButton3.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarSeparator1
			//
			this.ActionToolBarSeparator1.IsAccess = true;
			this.ActionToolBarSeparator1.IsVisability = true;
			this.ActionToolBarSeparator1.Name = "tb_action_sep1";
			this.ActionToolBarSeparator1.Size = new System.Drawing.Size(6, 25);
			this.ActionToolBarSeparator1.Visible = false;
			//
			// ActionToolBarButton5
			//
			this.ActionToolBarButton5.IsAccess = true;
			this.ActionToolBarButton5.IsVisability = true;
			this.ActionToolBarButton5.Name = "tb_action_selectall";
			this.ActionToolBarButton5.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton5.Tag = "mainmenu.actions.selectall";
			this.ActionToolBarButton5.Visible = false;
			this.ActionToolBarButton5.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton6
			//
			this.ActionToolBarButton6.IsAccess = true;
			this.ActionToolBarButton6.IsVisability = true;
			this.ActionToolBarButton6.Name = "tb_action_clearall";
			this.ActionToolBarButton6.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton6.Tag = "mainmenu.actions.clearall";
			this.ActionToolBarButton6.Visible = false;
			this.ActionToolBarButton6.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton7
			//
			this.ActionToolBarButton7.IsAccess = true;
			this.ActionToolBarButton7.IsVisability = true;
			this.ActionToolBarButton7.Name = "tb_action_export";
			this.ActionToolBarButton7.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton7.Tag = "mainmenu.actions.export";
			this.ActionToolBarButton7.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton8
			//
			this.ActionToolBarButton8.IsAccess = true;
			this.ActionToolBarButton8.IsVisability = true;
			this.ActionToolBarButton8.Name = "tb_action_properties";
			this.ActionToolBarButton8.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton8.Tag = "mainmenu.actions.properties";
			this.ActionToolBarButton8.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton9
			//
			this.ActionToolBarButton9.IsAccess = true;
			this.ActionToolBarButton9.IsVisability = true;
			this.ActionToolBarButton9.Name = "tb_action_print";
			this.ActionToolBarButton9.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton9.Tag = "mainmenu.actions.print";
			this.ActionToolBarButton9.Click += new System.EventHandler(this.OnActionToolBarClick);
			//
			// ActionToolBarButton10
			//
			this.ActionToolBarButton10.IsAccess = true;
			this.ActionToolBarButton10.IsVisability = true;
			this.ActionToolBarButton10.Name = "toolBarButton7";
			this.ActionToolBarButton10.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton10.Tag = "chart.tool.increaseW";
			this.ActionToolBarButton10.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton11
			//
			this.ActionToolBarButton11.IsAccess = true;
			this.ActionToolBarButton11.IsVisability = true;
			this.ActionToolBarButton11.Name = "toolBarButton8";
			this.ActionToolBarButton11.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton11.Tag = "chart.tool.decreaseW";
			this.ActionToolBarButton11.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton12
			//
			this.ActionToolBarButton12.IsAccess = true;
			this.ActionToolBarButton12.IsVisability = true;
			this.ActionToolBarButton12.Name = "toolBarButton10";
			this.ActionToolBarButton12.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton12.Tag = "chart.tool.zoomin";
			this.ActionToolBarButton12.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton13
			//
			this.ActionToolBarButton13.IsAccess = true;
			this.ActionToolBarButton13.IsVisability = true;
			this.ActionToolBarButton13.Name = "toolBarButton11";
			this.ActionToolBarButton13.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton13.Tag = "chart.tool.zoomout";
			this.ActionToolBarButton13.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton14
			//
			this.ActionToolBarButton14.IsAccess = true;
			this.ActionToolBarButton14.IsVisability = true;
			this.ActionToolBarButton14.Name = "toolBarButton12";
			this.ActionToolBarButton14.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton14.Tag = "chart.tool.showall";
			this.ActionToolBarButton14.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton15
			//
			this.ActionToolBarButton15.IsAccess = true;
			this.ActionToolBarButton15.IsVisability = true;
			this.ActionToolBarButton15.Name = "toolBarButton13";
			this.ActionToolBarButton15.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton15.Tag = "chart.tool.showcursor";
			this.ActionToolBarButton15.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton16
			//
			this.ActionToolBarButton16.IsAccess = true;
			this.ActionToolBarButton16.IsVisability = true;
			this.ActionToolBarButton16.Name = "toolBarButton16";
			this.ActionToolBarButton16.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton16.Tag = "chart.tool.mode";
			this.ActionToolBarButton16.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton17
			//
			this.ActionToolBarButton17.IsAccess = true;
			this.ActionToolBarButton17.IsVisability = true;
			this.ActionToolBarButton17.Name = "toolBarButton14";
			this.ActionToolBarButton17.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton17.Tag = "chart.tool.showind";
			this.ActionToolBarButton17.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// ActionToolBarButton18
			//
			this.ActionToolBarButton18.IsAccess = true;
			this.ActionToolBarButton18.IsVisability = true;
			this.ActionToolBarButton18.Name = "toolBarButton15";
			this.ActionToolBarButton18.Size = new System.Drawing.Size(23, 22);
			this.ActionToolBarButton18.Tag = "chart.tool.refresh";
			this.ActionToolBarButton18.Click += new System.EventHandler(this.OnChartActionsBarClick);
			//
			// PanelsToolBarButton44
			//
			this.PanelsToolBarButton44.IsAccess = true;
			this.PanelsToolBarButton44.IsVisability = true;
			this.PanelsToolBarButton44.Name = "tb_charttype_bars";
			this.PanelsToolBarButton44.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton44.Tag = "chart.tool.bar";
			this.PanelsToolBarButton44.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton45
			//
			this.PanelsToolBarButton45.IsAccess = true;
			this.PanelsToolBarButton45.IsVisability = true;
			this.PanelsToolBarButton45.Name = "tb_charttype_candles";
			this.PanelsToolBarButton45.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton45.Tag = "chart.tool.candle";
			this.PanelsToolBarButton45.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton46
			//
			this.PanelsToolBarButton46.IsAccess = true;
			this.PanelsToolBarButton46.IsVisability = true;
			this.PanelsToolBarButton46.Name = "tb_charttype_lines";
			this.PanelsToolBarButton46.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton46.Tag = "chart.tool.line";
			this.PanelsToolBarButton46.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton47
			//
			this.PanelsToolBarButton47.IsAccess = true;
			this.PanelsToolBarButton47.IsVisability = true;
			this.PanelsToolBarButton47.Name = "tb_charttype_dots";
			this.PanelsToolBarButton47.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton47.Tag = "chart.tool.dot";
			this.PanelsToolBarButton47.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton48
			//
			this.PanelsToolBarButton48.IsAccess = true;
			this.PanelsToolBarButton48.IsVisability = true;
			this.PanelsToolBarButton48.Name = "tb_charttype_dotlines";
			this.PanelsToolBarButton48.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton48.Tag = "chart.tool.dotline";
			this.PanelsToolBarButton48.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton49
			//
			this.PanelsToolBarButton49.IsAccess = true;
			this.PanelsToolBarButton49.IsVisability = true;
			this.PanelsToolBarButton49.Name = "tb_charttype_forest";
			this.PanelsToolBarButton49.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton49.Tag = "chart.tool.forest";
			this.PanelsToolBarButton49.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton50
			//
			this.PanelsToolBarButton50.IsAccess = true;
			this.PanelsToolBarButton50.IsVisability = true;
			this.PanelsToolBarButton50.Name = "tb_charttype_solid";
			this.PanelsToolBarButton50.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton50.Tag = "chart.tool.solid";
			this.PanelsToolBarButton50.Click += new System.EventHandler(this.OnChartTypeToolBarClick);
			//
			// PanelsToolBarButton36
			//
			this.PanelsToolBarButton36.IsAccess = true;
			this.PanelsToolBarButton36.IsVisability = true;
			this.PanelsToolBarButton36.Name = "tb_tictype_tic";
			this.PanelsToolBarButton36.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton36.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton37
			//
			this.PanelsToolBarButton37.IsAccess = true;
			this.PanelsToolBarButton37.IsVisability = true;
			this.PanelsToolBarButton37.Name = "tb_tictype_min1";
			this.PanelsToolBarButton37.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton37.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton38
			//
			this.PanelsToolBarButton38.IsAccess = true;
			this.PanelsToolBarButton38.IsVisability = true;
			this.PanelsToolBarButton38.Name = "tb_tictype_min5";
			this.PanelsToolBarButton38.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton38.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton39
			//
			this.PanelsToolBarButton39.IsAccess = true;
			this.PanelsToolBarButton39.IsVisability = true;
			this.PanelsToolBarButton39.Name = "tb_tictype_min15";
			this.PanelsToolBarButton39.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton39.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton40
			//
			this.PanelsToolBarButton40.IsAccess = true;
			this.PanelsToolBarButton40.IsVisability = true;
			this.PanelsToolBarButton40.Name = "tb_tictype_min30";
			this.PanelsToolBarButton40.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton40.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton41
			//
			this.PanelsToolBarButton41.IsAccess = true;
			this.PanelsToolBarButton41.IsVisability = true;
			this.PanelsToolBarButton41.Name = "tb_tictype_hour";
			this.PanelsToolBarButton41.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton41.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton42
			//
			this.PanelsToolBarButton42.IsAccess = true;
			this.PanelsToolBarButton42.IsVisability = true;
			this.PanelsToolBarButton42.Name = "tb_tictype_hour4";
			this.PanelsToolBarButton42.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton42.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton43
			//
			this.PanelsToolBarButton43.IsAccess = true;
			this.PanelsToolBarButton43.IsVisability = true;
			this.PanelsToolBarButton43.Name = "tb_tictype_day";
			this.PanelsToolBarButton43.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton43.Click += new System.EventHandler(this.OnTicTypeToolBarClick);
			//
			// PanelsToolBarButton21
			//
			this.PanelsToolBarButton21.IsAccess = true;
			this.PanelsToolBarButton21.IsVisability = true;
			this.PanelsToolBarButton21.Name = "tb_drawing_line";
			this.PanelsToolBarButton21.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton21.Tag = "chart.tools.Line";
			this.PanelsToolBarButton21.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton22
			//
			this.PanelsToolBarButton22.IsAccess = true;
			this.PanelsToolBarButton22.IsVisability = true;
			this.PanelsToolBarButton22.Name = "tb_drawing_horizline";
			this.PanelsToolBarButton22.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton22.Tag = "chart.tools.horizontal";
			this.PanelsToolBarButton22.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton23
			//
			this.PanelsToolBarButton23.IsAccess = true;
			this.PanelsToolBarButton23.IsVisability = true;
			this.PanelsToolBarButton23.Name = "tb_drawing_vertline";
			this.PanelsToolBarButton23.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton23.Tag = "chart.tools.vertical";
			this.PanelsToolBarButton23.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarSeparator4
			//
			this.PanelsToolBarSeparator4.IsAccess = true;
			this.PanelsToolBarSeparator4.IsVisability = true;
			this.PanelsToolBarSeparator4.Name = "tb_drawing_sep1";
			this.PanelsToolBarSeparator4.Size = new System.Drawing.Size(6, 25);
			//
			// PanelsToolBarButton25
			//
			this.PanelsToolBarButton25.IsAccess = true;
			this.PanelsToolBarButton25.IsVisability = true;
			this.PanelsToolBarButton25.Name = "tb_drawing_fibretr";
			this.PanelsToolBarButton25.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton25.Tag = "chart.tools.Fibretr";
			this.PanelsToolBarButton25.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton24
			//
			this.PanelsToolBarButton24.IsAccess = true;
			this.PanelsToolBarButton24.IsVisability = true;
			this.PanelsToolBarButton24.Name = "tb_drawing_fibtz";
			this.PanelsToolBarButton24.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton24.Tag = "chart.tools.FibTz";
			this.PanelsToolBarButton24.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton26
			//
			this.PanelsToolBarButton26.IsAccess = true;
			this.PanelsToolBarButton26.IsVisability = true;
			this.PanelsToolBarButton26.Name = "tb_drawing_tga";
			this.PanelsToolBarButton26.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton26.Tag = "chart.tools.FibTga";
			this.PanelsToolBarButton26.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton27
			//
			this.PanelsToolBarButton27.IsAccess = true;
			this.PanelsToolBarButton27.IsVisability = true;
			this.PanelsToolBarButton27.Name = "tb_drawing_arc";
			this.PanelsToolBarButton27.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton27.Tag = "chart.tools.FibArc";
			this.PanelsToolBarButton27.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton28
			//
			this.PanelsToolBarButton28.IsAccess = true;
			this.PanelsToolBarButton28.IsVisability = true;
			this.PanelsToolBarButton28.Name = "tb_drawing_fan";
			this.PanelsToolBarButton28.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton28.Tag = "chart.tools.FibFan";
			this.PanelsToolBarButton28.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton29
			//
			this.PanelsToolBarButton29.IsAccess = true;
			this.PanelsToolBarButton29.IsVisability = true;
			this.PanelsToolBarButton29.Name = "tb_drawing_phichannel";
			this.PanelsToolBarButton29.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton29.Tag = "chart.tools.FibPhiChannel";
			this.PanelsToolBarButton29.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton30
			//
			this.PanelsToolBarButton30.IsAccess = true;
			this.PanelsToolBarButton30.IsVisability = true;
			this.PanelsToolBarButton30.Name = "tb_drawing_spiral";
			this.PanelsToolBarButton30.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton30.Tag = "chart.tools.FibSpiral";
			this.PanelsToolBarButton30.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarSeparator5
			//
			this.PanelsToolBarSeparator5.IsAccess = true;
			this.PanelsToolBarSeparator5.IsVisability = true;
			this.PanelsToolBarSeparator5.Name = "tb_drawing_sep2";
			this.PanelsToolBarSeparator5.Size = new System.Drawing.Size(6, 25);
			//
			// PanelsToolBarButton31
			//
			this.PanelsToolBarButton31.IsAccess = true;
			this.PanelsToolBarButton31.IsVisability = true;
			this.PanelsToolBarButton31.Name = "tb_drawing_andrewpf";
			this.PanelsToolBarButton31.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton31.Tag = "chart.tools.AndrewPitchfork";
			this.PanelsToolBarButton31.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton32
			//
			this.PanelsToolBarButton32.IsAccess = true;
			this.PanelsToolBarButton32.IsVisability = true;
			this.PanelsToolBarButton32.Name = "tb_drawing_polygon";
			this.PanelsToolBarButton32.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton32.Tag = "chart.tools.Polygon";
			this.PanelsToolBarButton32.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton33
			//
			this.PanelsToolBarButton33.IsAccess = true;
			this.PanelsToolBarButton33.IsVisability = true;
			this.PanelsToolBarButton33.Name = "tb_drawing_rectangle";
			this.PanelsToolBarButton33.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton33.Tag = "chart.tools.Rectangle";
			this.PanelsToolBarButton33.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarSeparator6
			//
			this.PanelsToolBarSeparator6.IsAccess = true;
			this.PanelsToolBarSeparator6.IsVisability = true;
			this.PanelsToolBarSeparator6.Name = "tb_drawing_sep3";
			this.PanelsToolBarSeparator6.Size = new System.Drawing.Size(6, 25);
			//
			// PanelsToolBarButton34
			//
			this.PanelsToolBarButton34.IsAccess = true;
			this.PanelsToolBarButton34.IsVisability = true;
			this.PanelsToolBarButton34.Name = "tb_drawing_text";
			this.PanelsToolBarButton34.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton34.Tag = "chart.tools.text";
			this.PanelsToolBarButton34.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// PanelsToolBarButton35
			//
			this.PanelsToolBarButton35.IsAccess = true;
			this.PanelsToolBarButton35.IsVisability = true;
			this.PanelsToolBarButton35.Name = "tb_drawing_symb";
			this.PanelsToolBarButton35.Size = new System.Drawing.Size(23, 22);
			this.PanelsToolBarButton35.Tag = "chart.tools.symbol";
			this.PanelsToolBarButton35.Click += new System.EventHandler(this.OnLinesToolBarClick);
			//
			// BottomToolStripPanel
			//
			this.BottomToolStripPanel.ContextMenuStrip = this.GroupsToolStripElement;
			this.BottomToolStripPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.BottomToolStripPanel.Location = new System.Drawing.Point(912, 24);
			this.BottomToolStripPanel.Name = "rightToolStripPanel";
			this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.BottomToolStripPanel.Size = new System.Drawing.Size(0, 436);
			//
			// LeftToolStripPanel
			//
			this.LeftToolStripPanel.ContextMenuStrip = this.GroupsToolStripElement;
			this.LeftToolStripPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftToolStripPanel.Location = new System.Drawing.Point(0, 24);
			this.LeftToolStripPanel.Name = "leftToolStripPanel";
			this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.LeftToolStripPanel.Size = new System.Drawing.Size(0, 436);
			//
			// statusBar
			//
			this.statusBar.Location = new System.Drawing.Point(0, 460);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(912, 22);
			this.statusBar.TabIndex = 21;
			//
			// NetTrader
			//
			this.ClientSize = new System.Drawing.Size(912, 482);
			this.ContextMenuStrip = this.WorkspaceContextMenu;
			this.Controls.Add(this.WorkspacePanel);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.bannerPictureBox);
			this.Controls.Add(this.WorkspaceToolStripPanel);
			this.Controls.Add(this.TopToolStripPanel);
			this.Controls.Add(this.BottomToolStripPanel);
			this.Controls.Add(this.LeftToolStripPanel);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.statusBar);
			this.IsMdiContainer = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "NetTrader";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bannerPictureBox)).EndInit();
			this.WorkspaceContextMenu.ResumeLayout(false);
			this.TopToolStripPanel.ResumeLayout(false);
			this.TopToolStripPanel.PerformLayout();
			this.toolBar_Main.ResumeLayout(false);
			this.toolBar_Main.PerformLayout();
			this.toolBar_Panels.ResumeLayout(false);
			this.toolBar_Panels.PerformLayout();
			this.toolBar_GroupsController.ResumeLayout(false);
			this.toolBar_GroupsController.PerformLayout();
			this.toolBar_Windows.ResumeLayout(false);
			this.toolBar_Windows.PerformLayout();
			this.toolBar_Action.ResumeLayout(false);
			this.toolBar_Action.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
