/*
 * The main trading window: a DotNetMagic form that holds the menus and tool strips and the tab
 * control that hosts the panels, and acts as a message filter. At startup, load reads the saved
 * properties, login and connection-list settings from XmlSaverLoader, falling back to defaults
 * where reads fail. Populate then fills the account and instrument lookups from the application's
 * MultiDataCache, which every shown member reaches through the App property. The server state is
 * kept in one flag and shown by enabling either the start or the stop menu item and tool button.
 * Move and resize handlers record the window's bounds only while it is neither maximized nor
 * minimized.
 */
namespace com.bravoro.zendetro.gui
{
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.controls;
    using com.bravoro.zendetro.controls.element;
    using com.bravoro.zendetro.controls.panels;
    using com.bravoro.zendetro.gui.element;
    using com.bravoro.zendetro.util;
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    public partial class NetTrader : DotNetMagicForm, ICaller, IDataStreamHolder, IMessageFilter
    {
        private const int PanelSpacing = 30;
        private const int SysCommandMessage = 0x112;
        private const int MinimizeCommand = 0xf020;
        private const int MaximizeCommand = 0xf030;
        private const int RestoreCommand = 0xf120;
        private const int NcRightButtonDownMessage = 0xa3;
        private const int DestroyMessage = 2;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripPanel BottomToolStripPanel;
        protected MenuStrip menuStrip1;
        protected CustomToolStripMenuItem menuFile;
        protected CustomToolStripMenuItem menuFile_newWorkspace;
        protected CustomToolStripMenuItem menuFile_loadWorkspace;
        protected CustomToolStripMenuItem menuFile_saveWorkspace;
        protected CustomToolStripMenuItem menuFile_saveasWorkspace;
        protected CustomToolStripSeparator menuFile_separator1;
        protected CustomToolStripMenuItem menuOptions_changePassword;
        protected CustomToolStripMenuItem menuFile_connect;
        protected CustomToolStripMenuItem menuFile_disconnect;
        protected CustomToolStripSeparator menuFile_separator2;
        protected CustomToolStripSeparator menuFile_separator3;
        protected CustomToolStripMenuItem menuFile_exit;
        protected CustomToolStripMenuItem menuView;
        protected CustomToolStripMenuItem mainView_defaults;
        protected CustomToolStripMenuItem menuView_toolBar;
        protected CustomToolStripMenuItem menuStyles;
        protected CustomToolStripMenuItem mainView_statusbar;
        protected CustomToolStripSeparator menuView_separator1;
        protected CustomToolStripMenuItem menuConnections_manager;
        protected CustomToolStripMenuItem menuOptions_properties;
        protected CustomToolStripSeparator menuView_separator2;
        protected CustomToolStripMenuItem mainmenu_actions_server;
        public CustomToolStripMenuItem mainmenu_actions_server_start;
        public CustomToolStripMenuItem mainmenu_actions_server_stop;
        protected CustomToolStripMenuItem menuOptions_serverproperties;
        protected CustomToolStripMenuItem menuActions;
        protected CustomToolStripMenuItem menuScreens;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_instruments;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_charts;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_informer;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_level2;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_options;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_detail;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_fxboard;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_quotes;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_trades;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_geninfo;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_messages;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_logs;
        protected CustomToolStripSeparator toolStripSeparator1;
        protected CustomToolStripMenuItem CustomToolStripMenuItem1;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_neworder;
        protected CustomToolStripMenuItem mainMenu_screens_addpanel_strateg;
        protected CustomToolStripMenuItem mainMenu_screens_addpanel_autobrokers;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_basket;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_positions;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_orders;
        protected CustomToolStripMenuItem CustomToolStripMenuItem2;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_news;
        protected CustomToolStripMenuItem mainMenu_screens_addpanel_indicators;
        protected CustomToolStripMenuItem CustomToolStripMenuItem3;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_users;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_requests;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_alerts;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_balance;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_exposition;
        protected CustomToolStripMenuItem menuWindows;
        protected CustomToolStripMenuItem menuWindows_restore;
        protected CustomToolStripMenuItem menuWindows_cascade;
        protected CustomToolStripMenuItem menuWindows_tilehor;
        protected CustomToolStripMenuItem menuWindows_tilevert;
        protected CustomToolStripMenuItem menuWindows_closeall;
        protected CustomToolStripSeparator menuWindows_separator2;
        protected CustomToolStripMenuItem mainMenu_reports;
        protected CustomToolStripMenuItem menuTools;
        protected CustomToolStripMenuItem menuAccountGroups;
        protected CustomToolStripMenuItem menuInstrLookup;
        protected CustomToolStripMenuItem menuUserLookup;
        protected CustomToolStripSeparator toolStripSeparator2;
        protected CustomToolStripMenuItem mainMenuPtlExplorer;
        protected CustomToolStripMenuItem menuHelp_ptl;
        protected CustomToolStripSeparator menuTools_separator2;
        protected CustomToolStripMenuItem menuAnalysis;
        protected CustomToolStripMenuItem menuCalender;
        protected CustomToolStripMenuItem menuHelp;
        protected CustomToolStripMenuItem menuHelp_online;
        protected CustomToolStripSeparator menuHelp_separator2;
        protected CustomToolStripMenuItem menuHelp_chatone;
        protected CustomToolStripMenuItem menuHelp_chat;
        protected CustomToolStripMenuItem menuHelp_home;
        protected CustomToolStripMenuItem menuHelp_service;
        protected CustomToolStripSeparator menuHelp_separator1;
        protected CustomToolStripMenuItem menuHelp_about;
        protected CustomToolStripMenuItem mainMenu_screens_addpanels_orderhistory;
        public CustomToolStrip toolBar_Main;
        private CustomToolStripButton MainToolBarButton1;
        private CustomToolStripButton MainToolBarButton2;
        private CustomToolStripButton MainToolBarButton3;
        private CustomToolStripSeparator MainToolBarSeparator1;
        private CustomToolStripButton MainToolBarButton4;
        private CustomToolStripButton MainToolBarButton5;
        private CustomToolStripSeparator MainToolBarSeparator2;
        private CustomToolStripButton MainToolBarButton6;
        private CustomToolStripButton MainToolBarButton7;
        private CustomToolStripButton MainToolBarButton8;
        private CustomToolStripSeparator MainToolBarSeparator3;
        private CustomToolStripButton MainToolBarButton9;
        public CustomToolStrip toolBar_Panels;
        private CustomToolStripButton HomeButton;
        private CustomToolStripButton ChartButton;
        private CustomToolStripButton AlertsButton;
        private CustomToolStripButton PanelsToolBarButton4;
        private CustomToolStripButton PanelsToolBarButton5;
        private CustomToolStripButton PanelsToolBarButton6;
        private CustomToolStripButton Level2Button;
        private CustomToolStripButton NewsButton;
        private CustomToolStripSeparator PanelsToolBarSeparator1;
        private CustomToolStripButton PanelsToolBarButton9;
        private CustomToolStripButton ChatButton;
        private CustomToolStripButton LockButton;
        private CustomToolStripButton PanelsToolBarButton12;
        private CustomToolStripButton PanelsToolBarButton13;
        private CustomToolStripSeparator PanelsToolBarSeparator2;
        private CustomToolStripButton OrdersButton;
        private CustomToolStripButton OrdersGridButton;
        private CustomToolStripButton PanelsToolBarButton16;
        private CustomToolStripButton AccountsButton;
        private CustomToolStripSeparator PanelsToolBarSeparator3;
        private CustomToolStripButton AccessOnlyButton;
        private CustomToolStripButton BasketButton;
        private CustomToolStripButton OptionsButton;
        private CustomToolStripButton PanelsToolBarButton21;
        private CustomToolStripButton PanelsToolBarButton22;
        private CustomToolStripButton PanelsToolBarButton23;
        private CustomToolStripSeparator PanelsToolBarSeparator4;
        private CustomToolStripButton PanelsToolBarButton24;
        private CustomToolStripButton PanelsToolBarButton25;
        private CustomToolStripButton PanelsToolBarButton26;
        private CustomToolStripButton PanelsToolBarButton27;
        private CustomToolStripButton PanelsToolBarButton28;
        private CustomToolStripButton PanelsToolBarButton29;
        private CustomToolStripButton PanelsToolBarButton30;
        private CustomToolStripSeparator PanelsToolBarSeparator5;
        private CustomToolStripButton PanelsToolBarButton31;
        private CustomToolStripButton PanelsToolBarButton32;
        private CustomToolStripButton PanelsToolBarButton33;
        private CustomToolStripSeparator PanelsToolBarSeparator6;
        private CustomToolStripButton PanelsToolBarButton34;
        private CustomToolStripButton PanelsToolBarButton35;
        private CustomToolStripButton PanelsToolBarButton36;
        private CustomToolStripButton PanelsToolBarButton37;
        private CustomToolStripButton PanelsToolBarButton38;
        private CustomToolStripButton PanelsToolBarButton39;
        private CustomToolStripButton PanelsToolBarButton40;
        private CustomToolStripButton PanelsToolBarButton41;
        private CustomToolStripButton PanelsToolBarButton42;
        private CustomToolStripButton PanelsToolBarButton43;
        private CustomToolStripButton PanelsToolBarButton44;
        private CustomToolStripButton PanelsToolBarButton45;
        private CustomToolStripButton PanelsToolBarButton46;
        private CustomToolStripButton PanelsToolBarButton47;
        private CustomToolStripButton PanelsToolBarButton48;
        private CustomToolStripButton PanelsToolBarButton49;
        private CustomToolStripButton PanelsToolBarButton50;
        public CustomToolStrip toolBar_Windows;
        private CustomToolStripButton WindowsToolBarButton1;
        private CustomToolStripButton WindowsToolBarButton2;
        private CustomToolStripButton WindowsToolBarButton3;
        public CustomToolStripButton tb_action_start;
        public CustomToolStripButton tb_action_stop;
        private CustomToolStripButton ActionToolBarButton1;
        private CustomToolStripButton WindowsToolBarButton4;
        private CustomToolStripButton WindowsToolBarButton5;
        public CustomToolStrip toolBar_Action;
        private CustomToolStripButton ActionToolBarButton2;
        private CustomToolStripButton ActionToolBarButton3;
        private CustomToolStripButton ActionToolBarButton4;
        private CustomToolStripSeparator ActionToolBarSeparator1;
        private CustomToolStripButton ActionToolBarButton5;
        private CustomToolStripButton ActionToolBarButton6;
        private CustomToolStripButton ActionToolBarButton7;
        private CustomToolStripButton ActionToolBarButton8;
        private CustomToolStripButton ActionToolBarButton9;
        private CustomToolStripButton ActionToolBarButton10;
        private CustomToolStripButton ActionToolBarButton11;
        private CustomToolStripButton ActionToolBarButton12;
        private CustomToolStripButton ActionToolBarButton13;
        private CustomToolStripButton ActionToolBarButton14;
        private CustomToolStripButton ActionToolBarButton15;
        private CustomToolStripButton ActionToolBarButton16;
        private CustomToolStripButton ActionToolBarButton17;
        private CustomToolStripButton ActionToolBarButton18;
        public CustomToolStrip toolBar_GroupsController;
        private CustomToolStripButton GroupsToolBarButton1;
        private CustomToolStrip2 GroupsToolStripElement;
        private IContainer components;
        private CustomToolStripButton GroupsToolBarButton2;
        private CustomToolStripMenuItem ReportsMenuItem;
        private CustomToolStripMenuItem RoutesAdminMenuItem;
        private CustomToolStripMenuItem WithdrawMenuItem;
        private PictureBox bannerPictureBox;
        protected AdvancedTabControl tabControl1;
        private ToolStripPanel WorkspaceToolStripPanel;
        private ContextMenuStrip WorkspaceContextMenu;
        protected CustomToolStripMenuItem cMenu_newWorkspace;
        protected CustomToolStripMenuItem cMenu_loadWorkspace;
        protected CustomToolStripMenuItem cMenu_saveWorkspace;
        protected CustomToolStripMenuItem cMenu_saveAsWorkspace;
        protected CustomToolStripMenuItem cMenu_closeWorkspace;
        protected CustomToolStripMenuItem menuFile_closeWorkspace;
        protected CustomToolStripMenuItem cMenu_renameWorkspace;
        protected CustomToolStripSeparator toolStripSeparator3;
        private CustomToolStripMenuItem DepositMenuItem;
        private CustomToolStripButton WorkspaceToolButton1;
        private CustomToolStripButton WorkspaceToolButton2;
        private CustomToolStripMenuItem CacheAdminMenuItem;
        private CustomToolStripMenuItem SpareToolsMenuItem;
        private Panel WorkspacePanel;
        private CustomToolStripMenuItem WorkspaceMenuItem4;
        private ToolStripMenuItem WindowMenuItem1;
        private ToolStripMenuItem WindowMenuItem2;
        private ToolStripMenuItem WindowMenuItem3;
        protected MainStatusBar statusBar;
        /// <summary>
        /// Last left, top, width and height the window had in the Normal state. OnMoveSaveLocation
        /// and OnResizeSaveSize write them, so they still hold the restore bounds while the window
        /// is maximized or minimized.
        /// </summary>
        private int savedLeft;
        private int savedLocationY;
        private int savedWidth;
        private int savedHeight;
        public bool shutDown;
        protected static NetTrader instance;
        protected XmlNode FWSMgrSettings;
        private Timer refreshTimer;
        public Process updater;
        public bool NeedLoadUpdater;
        private bool checkRequested;
        private bool isConnectPending;
        private bool downloadInProgress;
        private bool isSettingsLoaded;
        private int pendingCount;
        /// <summary>
        /// Replaced by a new empty list each time load runs. This happens before the locale step,
        /// so the list is reset even when reading the properties fails.
        /// </summary>
        internal ArrayList cachedProperties;
        private MyNativeWindow nativeWindow;
        private bool isActivated;
        private long lastAutoSizeTicks;
        private bool isDisposing;
        private CancelEventHandler ClosingHandler;
        private ModalBackgroundForm modalBackground;
        private bool isPanelVisible;
        private ApplicationPanelNew applicationPanel;
        private CustomToolStripMenuItem ScreensMenuItem1;
        private CustomToolStripMenuItem ScreensMenuItem2;
        private CustomToolStripMenuItem ScreensMenuItem3;
        private CustomToolStripMenuItem ScreensMenuItem4;
        private CustomToolStripMenuItem ScreensMenuItem5;
        private CustomToolStripMenuItem ScreensMenuItem6;
        private CustomToolStripMenuItem ScreensMenuItem7;
        private CustomToolStripMenuItem ScreensMenuItem8;
        private ContextMenuStrip PanelContextMenu;
        private bool isSizeSaved;
        private bool isLocationSaved;
        private bool isLoading;
        private bool isUpdating;
        private bool isInitialized;
        private bool isPopulated = true;
        /// <summary>
        /// Used only when instrumentLookup is null. In that case PopulateSymbols copies the sorted
        /// names here instead of into the lookup control.
        /// </summary>
        private List<string> symbolNames = new List<string>();
        /// <summary>
        /// Used only when accountGroupLookup is null. In that case it holds accounts first and then
        /// bracketed group names, as PopulateAccounts builds them.
        /// </summary>
        private List<string> accountNames = new List<string>();
        private Hashtable cacheQueue = new Hashtable();
        private DateTime lastRefreshTime = new DateTime();
        private TimeSpan refreshInterval = new TimeSpan();
        private object stateLock = new object();
        private string lastStatusText = "";
        private Brush statusBrush = Brushes.Black;
        private Color statusColor = Color.Black;
        private Font statusFont = new Font("Microsoft Sans Serif", 8f, FontStyle.Regular);
        private bool isStatusVisible = true;
        private int maxWorkspaceCount = 5;
        private List<ToolStripItem> pendingToolStripItems = new List<ToolStripItem>();
        private bool isToolStripVisible = true;
        private ImageLists imageLists = new ImageLists();
        /// <summary>
        /// Both lookups are created by these initializers. The Populate methods take their non-null
        /// branches unless a field is later set to null.
        /// </summary>
        private ToolStripLookup accountGroupLookup = new ToolStripLookup();
        private ToolStripLookup instrumentLookup = new ToolStripLookup();
        private int lastSelectedIndex = -1;
        private ArrayList controlsToToggle = new ArrayList();
        private Hashtable workspaceCache = new Hashtable();
        /// <summary>
        /// Does no work of its own. The field initializers above have already run by the time its
        /// body starts.
        /// </summary>
        public NetTrader()
        {
        }

        /// <summary>
        /// One visual style shared by the form and the shared trade panel. It is read from the
        /// panel when one exists.
        /// </summary>
        public VisualStyle mainProgramStyle
        {
            get
            {
                // When no TradePanel instance exists yet, the form's own Style is reported. A
                // style set earlier is still returned, because the setter always writes base.Style
                // as well.
                return TradePanel.TradePanelInstance != null ? TradePanel.TradePanelInstance.VisualStyle : base.Style;
            }
            // Pushes the style to the form, to the trade panel if one exists, to the tab control
            // and to the status bar. Only the trade panel is null-checked, so tabControl1 and
            // statusBar must already exist before this is assigned.
            set
            {
                base.Style = value;
                if (TradePanel.TradePanelInstance != null)
                {
                    TradePanel.TradePanelInstance.VisualStyle = value;
                }
                this.tabControl1.Style = value;
                this.statusBar.Style = value;
            }
        }

        public MainStatusBar StatusBar
        {
            get
            {
                return this.statusBar;
            }
        }

        /// <summary>
        /// Virtual, so a derived form can supply a different application object. PopulateSymbols,
        /// PopulateAccounts and load all read the data cache and connection list through this
        /// property rather than through BaseApplication.App directly.
        /// </summary>
        protected virtual BaseApplication App
        {
            get
            {
                return BaseApplication.App;
            }
        }

        /// <summary>
        /// Returns the lookup's selected text, or Utils.defaultSymbol when nothing usable is
        /// selected. For example, SelectedItems of null or "" both give the default symbol, while
        /// "ABC" is returned unchanged.
        /// </summary>
        public string getLookupSymbol()
        {
            // A null selection is turned into "" here, so the test below only has to catch the
            // empty string.
            string selectedItems = this.instrumentLookup.SelectedItems != null ? this.instrumentLookup.SelectedItems : "";
            if (selectedItems == null || selectedItems == "")
            {
                selectedItems = Utils.defaultSymbol;
            }
            return selectedItems;
        }

        /// <summary>
        /// The tab control is what other code receives as this holder's outer control, rather than
        /// the form itself.
        /// </summary>
        public Control OuterControl
        {
            get
            {
                return this.tabControl1;
            }
        }
        /// <summary>
        /// Rebuilds the instrument list from the cache's sorted names on every call, replacing
        /// whatever was there before.
        /// </summary>
        protected virtual void PopulateSymbols()
        {
            // The names come from the cache already sorted. Neither branch below reorders them.
            string[] sortedInstrumNamesWithIndexes = this.App.MultiDataCache.getSortedInstrumNamesWithIndexes();
            if (this.instrumentLookup == null)
            {
                // Cleared first, so repeated calls do not pile up duplicate names.
                this.symbolNames.Clear();
                for (int i = 0; i < sortedInstrumNamesWithIndexes.Length; i++)
                {
                    this.symbolNames.Add(sortedInstrumNamesWithIndexes[i]);
                }
            }
            else
            {
                // The lookup is cleared and refilled in one call. Utils.defaultSymbol is passed as
                // the entry to preselect, matching the fallback used by getLookupSymbol.
                this.instrumentLookup.AddItemsWithClear(sortedInstrumNamesWithIndexes, true, Utils.defaultSymbol);
            }
        }

        /// <summary>
        /// Fills the account lookup with the accounts, named as the panels name them, and account
        /// group names. Group names are put in square brackets so a group can be told apart from an
        /// account with the same text. For example, group "Retail" is listed as "[Retail]".
        /// </summary>
        protected virtual void PopulateAccounts()
        {
            // Copied into an ArrayList so both branches can index the entries and call ToString on
            // each one.
            System.Collections.ArrayList arr = new System.Collections.ArrayList(this.App.MultiDataCache.getSortedAccounts());
            string[] dispNames = this.App.MultiDataCache.AccountsGroupManager.GetGroupsName();
            for (int i = 0; i < dispNames.Length; i++)
            {
                // The brackets are written back into the array returned by GetGroupsName, so
                // dispNames holds the bracketed forms from here on.
                dispNames[i] = "[" + dispNames[i] + "]";
            }

            // With no lookup control, the list holds accounts first and groups after. The lookup
            // below uses the opposite order.
            if (this.accountGroupLookup == null)
            {
                this.accountNames.Clear();
                for (int i = 0; i < arr.Count; i++)
                {
                    this.accountNames.Add(arr[i].ToString());
                }

                // Groups are appended after every account, so in this list an account always comes
                // before any group.
                accountNames.AddRange(dispNames);
            }
            else
            {
                // The current login's account is preselected when the data cache has its user.
                // Otherwise null is passed, so nothing is preselected.
                cache.User u = null;
                if (this.App.MultiDataCache.DCache != null)
                {
                    // Looks up the user whose login matches the cache's current login. If no user
                    // matches, u stays null and the preselection below falls back to null.
                    u = this.App.MultiDataCache.DCache.getUserByLogin(this.App.MultiDataCache.DCache.Login);
                }
                // The account entries are converted to strings so they can be joined with the
                // group names in one string array.
                string[] userItems = new string[arr.Count];
                for (int i = 0; i < arr.Count; i++)
                    userItems[i] = arr[i].ToString();
                // Groups are copied to the start of the combined array and accounts after them. The
                // lookup shows them in this order.
                string[] array = new string[userItems.Length + dispNames.Length];
                dispNames.CopyTo(array, 0);
                // Accounts start at index dispNames.Length. For example, with 2 groups and 3
                // accounts the array has 5 entries: groups at 0 and 1, accounts at 2 to 4.
                userItems.CopyTo(array, dispNames.Length);

                // The user's Account value is turned into text so it can be compared with the
                // account entries, which are also ToString results.
                this.accountGroupLookup.AddItemsWithClear(array, true, u != null ? u.Account.ToString() : null);
            }
        }

        /// <summary>
        /// Accounts are filled before symbols. Both lists are rebuilt from the current cache on
        /// every call. As at start, the fills' selection is no pick made by the user, so
        /// isPanelVisible keeps it from being broadcast.
        /// </summary>
        public virtual void Populate()
        {
            // Set before either fill starts, so selection changes raised while the lookups are
            // refilled are seen as coming from the fill and not from the user.
            isPanelVisible = true;
            this.PopulateAccounts();
            this.PopulateSymbols();
            // Cleared only after both lookups are filled, so selection changes made after this
            // point are treated as the user's picks.
            isPanelVisible = false;
        }
        /// <summary>
        /// Reads the stored flag. Assigning this property goes through setServerStarted, so the
        /// controls are updated along with the flag.
        /// </summary>
        public bool serverStarted
        {
            get
            {
                return this.serverStartedFlag;
            }
            set
            {
                this.setServerStarted(value);
            }
        }
        /// <summary>
        /// Stores the flag and then sets the two menu items and two tool buttons to match it. When
        /// b is true, stop is enabled and start is disabled; when false, the reverse. Any of the
        /// four controls that is null is skipped.
        /// </summary>
        public void setServerStarted(bool b)
        {
            // The flag is written first because the lines below read it back through the
            // serverStarted property.
            this.serverStartedFlag = b;
            if (this.mainmenu_actions_server_start != null)
            {
                this.mainmenu_actions_server_start.Enabled = !this.serverStarted;
            }
            if (this.mainmenu_actions_server_stop != null)
            {
                this.mainmenu_actions_server_stop.Enabled = this.serverStarted;
            }
            if (this.tb_action_start != null)
            {
                this.tb_action_start.Enabled = !this.serverStarted;
            }
            if (this.tb_action_stop != null)
            {
                this.tb_action_stop.Enabled = this.serverStarted;
            }
        }
        /// <summary>
        /// Starts as true, so serverStarted reports a started server until setServerStarted is
        /// first called. The controls are not updated from this initial value.
        /// </summary>
        internal bool serverStartedFlag = true;

        /// <summary>
        /// Virtual so a derived form can report a different name. The default comes from
        /// Const.getAppName.
        /// </summary>
        public virtual string ThisProgramName
        {
            get
            {
                return Const.getAppName();
            }
        }

        /// <summary>
        /// Records the size only in the Normal state. Otherwise a maximized size, or the small size
        /// of a minimized window, would replace the size the window should return to.
        /// </summary>
        private void OnResizeSaveSize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                Size s = this.Size;
                this.savedWidth = s.Width;
                this.savedHeight = s.Height;
            }
        }

        /// <summary>
        /// Records the position only in the Normal state, for the same reason as OnResizeSaveSize.
        /// This keeps the maximized or minimized position out of the saved left and top.
        /// </summary>
        private void OnMoveSaveLocation(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                Point l = this.Location;
                this.savedLeft = l.X;
                this.savedLocationY = l.Y;
            }
        }

        /// <summary>
        /// Startup loading runs in three separate try blocks, so a failure in one does not stop the
        /// others. If properties fail, the window is maximized. If login fails, the default login
        /// XML is used. If the connection list fails, its settings are left unchanged.
        /// </summary>
        protected virtual void load()
        {
            // Runs before any of the settings below are read, together with the component registry
            // load. Neither call is inside a try block, so an exception from either ends load
            // before any settings are read.
            FilesHelper.Load();
            ExternalComponents.ComponentRegistry.GetInstance().LoadComponents();
            try
            {
                this.cachedProperties = new System.Collections.ArrayList();
                // Reads the properties node for the locale. If this throws, the catch below runs
                // and xmlProperties is not assigned.
                setLocale(XmlSaverLoader.Get("properties"));


                // The properties node is fetched a second time here. It is only stored if the
                // locale step above finished without an exception.
                this.xmlProperties = XmlSaverLoader.Get("properties");
            }
            catch (System.Exception ex)
            {
                // When properties cannot be read, the window is maximized instead of using saved
                // bounds, and the stack trace is logged.
                this.WindowState = FormWindowState.Maximized;
                Utils.log(ex.StackTrace);
            }
            try
            {
                // Login settings are kept in a static field on Utils, so they are shared with
                // other code rather than held by this form.
                Utils.xmlConnectionSettings = XmlSaverLoader.Get("login");
            }
            catch (System.Exception)
            {
                // Fallback used when the saved login cannot be read. The built-in default login
                // XML is parsed and its root element is used in place of the saved node.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Utils.xmlDefaultLogin);
                Utils.xmlConnectionSettings = doc.DocumentElement;
            }
            try
            {
                // A failure here is ignored on purpose by the empty catch below, and the
                // connection list keeps whatever XmlSettings it already had.
                this.App.ConnectionList.XmlSettings = XmlSaverLoader.Get("connectionList");
            }
            catch (Exception)
            {
            }
        }


    }
}
