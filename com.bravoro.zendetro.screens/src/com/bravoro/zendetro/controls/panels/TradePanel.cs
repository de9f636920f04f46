/*
 * Creates, configures and routes the panels of the trading workspace. It also relays cross-panel
 * events such as symbol and account linking, drag-and-drop, and report and broker notifications.
 * Construction publishes the instance through the static TradePanelInstance and subscribes to
 * cache and platform events. Cache events arrive through OnAddEvent and OnAddBrokerDialog and are
 * posted to the GUI thread before any panel is touched. Most add methods follow the same order: a
 * permission check on FApp.MultiDataCache, then ActiveWorkSpace.showPanel, then optional populate,
 * then loadDefLayout only when the panel is shown. The menu, toolbar and panel-ID dispatchers at
 * the end translate string keys into these add methods or into handlers on the NetTrader form.
 */
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.commons.external;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using PTLRuntime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.controls.table.setupscreen;
using Bootstrap;
using ExternalComponents;

namespace com.bravoro.zendetro.controls.panels
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
    public class TradePanel : Panel
    {
        /// <summary>
        /// Holds the TradePanel most recently constructed, because the constructor overwrites it
        /// each time. Action handlers such as showOrderAction and showChartAction open panels
        /// through this instance rather than through this.
        /// </summary>
        static TradePanel tradePanelInstance = null;
        public static TradePanel TradePanelInstance
        {
            get { return tradePanelInstance; }
            set { tradePanelInstance = value; }
        }

        # region " ==============   Start ForProp Screen   ================ "

        public static VisualAppearance mainTabsAppearance = VisualAppearance.MultiForm;
        public static bool mainTabTopPositions = false;

        /// <summary>
        /// Assigned once in the constructor and never reassigned here. Its MultiDataCache answers
        /// every isAllowed permission check in this class, and its Settings feeds report display
        /// and the order-entry skin choice.
        /// </summary>
        protected BaseApplication FApp;
        public BaseApplication App
        {
            get { return FApp; }
        }

        /// <summary>
        /// Publishes this object as TradePanelInstance and subscribes to two cache events and two
        /// static events. The cache events can be raised off the GUI thread, so their handlers only
        /// post work to MainGUIInvoker. The autobroker-lock and alert events are routed straight to
        /// static handlers on AutobrokerPanel and AlertPanel, so those handlers are connected as
        /// soon as a TradePanel exists.
        /// </summary>
        public TradePanel(BaseApplication app)
        {
            FApp = app;
            TradePanelInstance = this;
            FApp.MultiDataCache.OnAddBrokerDialogEvent += new OnAddBrokerDialogDelegate(OnAddBrokerDialog);
            FApp.MultiDataCache.OnAddEventEvent += new OnAddEventDelegate(OnAddEvent);
            AutoBroker.AutobrokerLockUserEvent += new AutobrokerLockUserEventHandler(AutobrokerPanel.TryLockUser);
            PlatformExecution.AlertEvent += new PlatformExecution.AlertDelegate(AlertPanel.AddAlert);
        }

        /// <summary>
        /// Opens the shared dynamic-property dialog with false as the fourth argument, while
        /// editChartProperties passes true. The dialog's boolean result is returned to the caller
        /// unchanged.
        /// </summary>
        public virtual bool editProperties(ArrayList Properties, ICaller caller, String name, 
            bool allowDefaults, bool allowApply)
        {
            return PropertySetupScreen.DynPropScr(Properties, caller, name, false, allowDefaults, allowApply);
        }

        public virtual void editChartProperties(ArrayList Properties, ICaller caller, String name)
        {
            bool res = PropertySetupScreen.DynPropScr(Properties, caller, name, true, false);
            // Propagation happens only when the dialog returns true. The edited list is then
            // pushed to every ChartPanel in the active workspace, so editing one chart's
            // properties restyles all charts there. Charts in other workspaces keep their own
            // settings.
            if (res)
            {
                foreach (ApplicationPanelNew p in ParentForm.ActiveWorkSpace.Panels)
                {
                    if (p is ChartPanel)
                    {
                        ((ChartPanel)p).setPropertiesToAllWindows(Properties);
                    }
                }
            }
        }
        # endregion " ==============   End ForProp Screen   ================ "

        # region " ==============   Start ToolBar Images   ================ "
        /// <summary>
        /// Each call goes through the NetTrader singleton's ImageListsToolbar. Nothing is cached
        /// here, so the lists always come from the current form instance.
        /// </summary>
        public ImageList GetImageList_ActionToolbar()
        {
            return NetTrader.getInstance().ImageListsToolbar.imageList_ActionToolbar;
        }

        public ImageList GetImageList_MainToolBar()
        {
            return NetTrader.getInstance().ImageListsToolbar.imageList_MainToolBar;
        }

        public ImageList GetImageList_PanelsToolBar()
        {
            return NetTrader.getInstance().ImageListsToolbar.imageList_PanelsToolBar;
        }

        # endregion " ==============   End ToolBar Images   ================ "

        # region " ==============   Start LoginScreen   ================ "

        /// <summary>
        /// Executes Login procedure. 
        /// Returns true if the login procedure was successfull.
        /// Otherwise returns false and if the shutDown parameter is true then shut down app.
        /// </summary>
        public virtual bool login(ref bool shutDown, bool firstLaunch)
        {
            // The dialog is built, configured and shown inside this nested block. Only the success
            // path reaches the sound call and the true result after the block.
            LoginScreenBase lg = null;
            {
                // Screen type 1 builds the PowerTrader dialog and type 2 the multistation one; any
                // other type builds the standard one.
                int screenType = Const.getLoginScreenType();
                if (screenType != 1 && screenType != 2)
                {
                    lg = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                else if (screenType == 1)
                {
                    lg = new LoginScreenPowerTrader(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                else
                {
                    lg = new LoginScreenMultistation(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, false);
                }
                if (lg != null)
                {
                    // The dialog inherits this panel's RightToLeft setting and is seeded with the
                    // stored connection settings XML. That way it opens with the values saved by
                    // the previous run of this method.
                    lg.RightToLeft = RightToLeft;
                    lg.SetXmlSettings(Utils.xmlConnectionSettings);
                }
                // ShowDialog blocks until the login dialog closes, and its result drives the three
                // branches below.
                DialogResult res = lg.ShowDialog();
                if (res == DialogResult.Cancel)
                {
                    // Cancel is the only result that asks the caller to shut down. The settings
                    // are not saved on this path.
                    shutDown = true;
                    return false;
                }
                else if (res == DialogResult.Retry)
                {
                    // Retry saves whatever settings the user edited but reports failure and leaves
                    // shutDown untouched. The caller can therefore run login again with the
                    // updated settings.
                    Utils.xmlConnectionSettings = lg.GetXmlSettings();
                    return false;
                }
                else
                {
                    // Every other dialog result counts as success: the settings are saved and
                    // execution continues past the block.
                    Utils.xmlConnectionSettings = lg.GetXmlSettings();
                }
            }

            // Plays the news sound with false as its argument, only after a login that did not
            // return early.
            Utils.playNewsSound(false);
            return true;
        }

        # endregion " ==============   End LoginScreen   ================ "

        # region " ==============   Start Linking   ================ "

        /// <summary>
        /// This method changes the symbol of all linked pannels in active workspace.
        /// </summary>
        /// <param name="sender">panel that changed the symbol. If this parameter is specified then it changes the symbol, else ignores</param>
        /// <param name="symbol">symbol to change</param>
        /// <param name="linkCode">link code of pannel</param>
        public virtual void changeSymbolLinked(ApplicationPanelNew sender, string symbol, int linkCode)
        {
            // Nothing propagates unless Utils.useLinking is on. Inside, each panel of the active
            // workspace is updated only when its LinkingEnabled flag is set, it is not the sender,
            // and isLinked(linkCode) holds. For example, a sender on code 2 updates other panels
            // on code 2 and leaves code-3 panels alone.
            if (Utils.useLinking)
            {
                foreach (ApplicationPanelNew p in ParentForm.ActiveWorkSpace.Panels)
                {
                    if (p.LinkingEnabled && sender != p && p.isLinked(linkCode))
                    {
                        p.changeSymbol(symbol, false);
                    }
                }
                // The main form's lookup symbol follows only when a sender was given and the form
                // itself is linked to the code. A call with a null sender updates linked panels
                // but leaves the lookup symbol unchanged.
                if (sender != null && ParentForm.isLinked(linkCode))
                {
                    ParentForm.changeLookupSymbol(symbol);
                }
            }
        }

        /// <summary>
        /// This method changes the account of all linked pannels in active workspace.
        /// </summary>
        /// <param name="sender">panel that changed the account. If this parameter is specified then it changes the account, else ignores</param>
        /// <param name="account">account to change</param>
        /// <param name="linkCode">link code of pannel</param>
        public virtual void changeAccountLinked(ApplicationPanelNew sender, string account, int linkCode)
        {
            // Follows the same flow as changeSymbolLinked, but filters panels on
            // UserLinkingEnabled rather than LinkingEnabled. A panel can therefore follow symbol
            // links without following account links, or the other way round.
            if (Utils.useLinking)
            {
                foreach (ApplicationPanelNew p in ParentForm.ActiveWorkSpace.Panels)
                {
                    if (p.UserLinkingEnabled && sender != p && p.isLinked(linkCode))
                    {
                        p.changeAccount(account, false);
                    }
                }
                // The workspace records the account for this link code on every call that passes
                // the useLinking check, whether or not a sender was given. This happens before the
                // form's lookup account is updated.
                ParentForm.ActiveWorkSpace.SaveAcoountLink(linkCode, account);
                if (sender != null && ParentForm.isLinked(linkCode))
                {
                    ParentForm.changeLookupAccount(account);
                }
            }
        }
        # endregion " ==============   End Linking   ================ "


        #region " ==============   Start Actions   ================ "

        public void UserPriceAction(string users)
        {

        }
        /// <summary>
        /// Without the FUNCTION_CACHEADMIN permission the call returns silently. Otherwise a
        /// non-modal screen opens centred, and the symbol is selected only after populate has
        /// filled it.
        /// </summary>
        public void ManualPricesAction(string symbol)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN", null))
            {
                return;
            }
            ManualPriceScr scr = new ManualPriceScr(App);
            scr.StartPosition = FormStartPosition.CenterScreen;
            scr.populate();
            scr.SelectedSymbol = symbol;
            scr.Show();
        }

        /// <summary>
        /// Sets the whitelist of dropped item types that ProcessPanelDragEnter accepts for this
        /// panel. The strategy menu item is looked up by ID and may be absent, so its visibility is
        /// set only when it exists, following the FUNCTION_BUILDER permission.
        /// </summary>
        public virtual void ProcessInitAppPanel(ApplicationPanelNew p)
        {
            p.singleTypes = new Type[] { typeof(Infor), typeof(Instrument), typeof(Report), 
            typeof(OrderItem), typeof(PositionItem), typeof(String), typeof(Strategy), typeof(Processor), typeof(Node), typeof(PositionBalance), typeof(AccountItem), typeof(User) };
            ToolStripMenuItem addStrategyMenuItem = p.GetMenuCommandById("subscr.popup.create_strategy");
            if (addStrategyMenuItem != null)
            {
                addStrategyMenuItem.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_BUILDER", null);
            }
        }

        /// <summary>
        /// Each dropped item becomes either a symbol change, an account change or an added
        /// indicator on the sender. The type tests run in order and the first match wins, so an
        /// object that is both an IDragItem and an IInstrument takes the IDragItem branch. With
        /// several items, every symbol change is applied in turn and the last one stays.
        /// </summary>
        public virtual void ProcessPanelDropOperaion(ApplicationPanelNew sender, object[] droppedItems)
        {
            foreach (object o in droppedItems)
            {
                if (o is OrderItem)
                {
                    OrderItem orderItem = (OrderItem)o;
                    sender.changeSymbol(orderItem.Order.Instrument.Name, true);
                }
                else if (o is PositionItem)
                {
                    PositionItem positionItem = (PositionItem)o;
                    sender.changeSymbol(positionItem.Position.Instrument.Name, true);
                }
                else if (o is Report)
                {
                    Report report = (Report)o;
                    sender.changeSymbol(report.Instrument.Name, true);
                }
                else if (o is Infor)
                {
                    Infor infor = (Infor)o;
                    sender.changeSymbol(infor.instrument.Name, true);
                }
                else if (o is PositionBalance)
                {
                    PositionBalance balance = (PositionBalance)o;
                    sender.changeSymbol(balance.instrument.Name, true);
                }
                else if (o is IDragItem)
                {
                    IDragItem drag = (IDragItem)o;
                    // Drag items without a symbol, null or empty, are skipped rather than clearing
                    // the panel's symbol.
                    if (drag.Symbol != null && drag.Symbol != "")
                        sender.changeSymbol(drag.Symbol, true);
                }
                else if (o is Strategy)
                {
                    Strategy sty = (Strategy)o;
                    sender.changeSymbol(sty.Symbol, true);
                }
                else if (o is IndicatorItem)
                {
                    IndicatorItem indicatorItem = (IndicatorItem)o;
                    sender.addIndicator(indicatorItem);
                }
                else if (o is IInstrument)
                {
                    IInstrument indicatorItem = (IInstrument)o;
                    sender.changeSymbol(indicatorItem.Name, true);
                }
                else if (o is string)
                {
                    sender.changeSymbol((string)o, true);
                }
                else if (o is Node)
                {
                    Node n = (Node)o;
                    // Concatenating with "" turns the node's Tag into its string form. A null Tag
                    // yields an empty symbol rather than an exception.
                    sender.changeSymbol(n.Tag + "", true);
                }
                else if (o is User)
                {
                    sender.changeAccount(((User)o).ToString(), true);
                }
                else if (o is AccountItem && ((AccountItem)o).User != null)
                {
                    sender.changeAccount(((AccountItem)o).User.ToString(), true);
                }
            }
        }

        /// <summary>
        /// Decides the drag cursor effect before a drop. The payload is read as an object array
        /// first, then as a single string, then as a single Node; anything else leaves droppedItems
        /// null, which yields None.
        /// </summary>
        public virtual void ProcessPanelDragEnter(ApplicationPanelNew sender, DragEventArgs e)
        {
            object[] droppedItems = null;
            if (e.Data.GetDataPresent(typeof(object[])))
            {
                droppedItems = (object[])e.Data.GetData(typeof(object[]));
            }
            else if (e.Data.GetDataPresent(typeof(string)))
            {
                droppedItems = new object[] { e.Data.GetData(typeof(string)) };
            }
            else if (e.Data.GetDataPresent(typeof(Node)))
            {
                droppedItems = new object[] { e.Data.GetData(typeof(Node)) };
            }
            // A panel without singleTypes refuses every drag. An empty array passes the loop
            // untouched and gets Copy.
            if (sender.singleTypes != null && droppedItems != null)
            {
                // The loop returns on its first pass, so only the first element decides the
                // effect. Type matching uses exact GetType equality: a subclass of a whitelisted
                // type, or a null first element, gives None.
                foreach (object o in droppedItems)
                {
                    bool b = true;
                    foreach (Type t in sender.singleTypes)
                    {
                        if (o != null && o.GetType() == t)
                        {
                            b = false;
                        }
                    }
                    if (b)
                    {
                        e.Effect = DragDropEffects.None;
                    }
                    else
                        e.Effect = DragDropEffects.Copy;
                    return;
                }
                e.Effect = DragDropEffects.Copy;
                return;
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// A dedicated report panel is tried first and wins when CreateFromMsg returns one.
        /// Otherwise a confirmation screen opens only for messages with isSearched equal to 0 that
        /// carry headers; anything else is not displayed.
        /// </summary>
        void showReport(ReportMessage reportMsg, SessionSettings settings, BaseDataCache cache)
        {
            ReportPanel panel = ReportPanel.CreateFromMsg(reportMsg);
            if (panel != null)
            {
                panel.Show();
                return;
            }
            if (reportMsg.isSearched == 0 && reportMsg.Headers != null)
            {
                ConfirmationScreen.Show(reportMsg.Name, reportMsg.Time, reportMsg.Data, settings, cache);
            }
        }

        /// <summary>
        /// Runs on the GUI thread via OnAddEvent. Any TypeId of 0 or more plays its report sound. A
        /// report is shown only when it has XML text and either the ShowReports setting is on or
        /// its name contains "margin call" in any letter case. For example, "Margin Call Warning"
        /// is shown even with ShowReports off.
        /// </summary>
        private void ProcessAddEvent(BaseDataCache cache, ReportMessage reportMsg)
        {
            if (reportMsg.TypeId > -1)
            {
                Utils.playReportSound(false, reportMsg.TypeId);
            }
            if (reportMsg.XMLText != null)
            {
                if (App.Settings.ShowReports || reportMsg.Name.ToLower().Contains("margin call"))
                {
                    showReport(reportMsg, FApp.Settings, cache);
                }
            }
        }

        /// <summary>
        /// Cache events can be raised on a non-GUI thread. They are forwarded with BeginInvoke,
        /// which queues ProcessAddEvent on the invoker's thread and returns at once. Events that
        /// arrive before the cache reports Loaded, or while there is no invoker, are dropped rather
        /// than queued.
        /// </summary>
        private void OnAddEvent(BaseDataCache cache, ReportMessage reportMsg)
        {
            if (FApp != null && FApp.MainGUIInvoker != null && cache.Loaded)
            {
                Control invoker = FApp.MainGUIInvoker;
                invoker.BeginInvoke(new OnAddEventDelegate(ProcessAddEvent), new object[] { cache, reportMsg });
            }
        }

        /// <summary>
        /// Reuses the first PriceRequestMgrPanel found in the active workspace, so repeated broker
        /// dialogs focus one panel instead of stacking new ones. A new panel is shown before
        /// populate and loadDefLayout run, matching the order the add methods use.
        /// </summary>
        private void ShowBrokerDialog(BaseDataCache cache, BrokerDialogEntry entry)
        {
            PriceRequestMgrPanel panel = null;
            foreach (object o in ParentForm.ActiveWorkSpace.Panels)
            {
                if (o is PriceRequestMgrPanel)
                {
                    panel = (PriceRequestMgrPanel)o;
                    break;
                }
            }
            if (panel == null)
            {
                panel = new PriceRequestMgrPanel(FApp);
                ParentForm.ActiveWorkSpace.showPanel(panel, true);
                panel.populate();
                panel.loadDefLayout();
            }
            panel.Focus();
        }

        /// <summary>
        /// Uses the same GUI-thread hand-off as OnAddEvent but without the cache-loaded check.
        /// Broker dialogs that arrive during loading are still shown.
        /// </summary>
        private void OnAddBrokerDialog(BaseDataCache cache, BrokerDialogEntry entry)
        {
            if (FApp != null && FApp.MainGUIInvoker != null)
            {
                Control invoker = FApp.MainGUIInvoker;
                invoker.BeginInvoke(new OnAddBrokerDialogDelegate(ShowBrokerDialog), new object[] { cache, entry });
            }
        }

        protected virtual void addPriceRequestPanel(PriceRequestMessage msg)
        {

        }

        /// <summary>
        /// Returns null when FUNCTION_CACHEADMIN is not allowed, so callers must check the result.
        /// The panel is registered with the workspace before populate, and its default layout is
        /// loaded only when it is actually shown.
        /// </summary>
        public virtual ApplicationPanelNew addUserPricesPanel(bool populate, bool show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN", null))
            {
                return null;
            }
            UserPricesPanel panel = new UserPricesPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// Uses the same FUNCTION_CACHEADMIN gate and the same showPanel, populate and layout
        /// sequence as addUserPricesPanel, creating a ManualPricePanel instead.
        /// </summary>
        public virtual ApplicationPanelNew addManualPricePanel(bool populate, bool show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN", null))
            {
                return null;
            }
            ManualPricePanel panel = new ManualPricePanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        public virtual void addReportAction(Object event_sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the scripts panel shown but not populated; it returns nothing when
        /// FUNCTION_BUILDER is not allowed.
        /// </summary>
        public virtual void addStrategyAction(Object event_sender, EventArgs e)
        {
            addScriptsPanel(false, true);
        }

        /// <summary>
        /// The sender must be an ApplicationPanelNew with a symbol. A non-panel sender or a null
        /// symbol opens nothing. An empty symbol still opens the order panel, but the panel keeps
        /// its own symbol.
        /// </summary>
        public virtual void showOrderAction(Object sender, EventArgs e)
        {
            string name = null;
            ApplicationPanelNew p = sender as ApplicationPanelNew;
            if (p != null)
            {
                name = p.getSymbol();
            }
            if (name != null)
            {
                ApplicationPanelNew panel = TradePanelInstance.addNewOrderPanel(true, true);
                if (panel != null)
                {
                    if (name != null && name.Length > 0)
                    {
                        panel.changeSymbol(name, false);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike showOrderAction, a missing or empty symbol falls back to Utils.defaultSymbol. So
        /// a chart always opens when FUNCTION_CHART is allowed.
        /// </summary>
        public virtual void showChartAction(Object sender, EventArgs e)
        {
            if (!App.MultiDataCache.isAllowed("FUNCTION_CHART", null))
            {
                return;
            }
            string name = null;
            ApplicationPanelNew p = sender as ApplicationPanelNew;
            if (p != null)
            {
                name = p.getSymbol();
            }
            if (name == null || name == "")
            {
                name = Utils.defaultSymbol;
            }
            ApplicationPanelNew panel = TradePanelInstance.addChart(true, true);
            if (panel != null)
            {
                if (name != null && name.Length > 0)
                {
                    panel.changeSymbol(name, false);
                }
            }
        }


        #region "   Quates  ************************************************************************"

        /// <summary>
        /// The sender is cast directly, so a sender that is not an ApplicationPanelNew throws
        /// InvalidCastException. The quotes panel is created unshown, given the sender's symbol,
        /// and only then made visible through showPanel.
        /// </summary>
        public void showQuotesAction(Object sender, EventArgs e)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_QUOTES", null))
            {
                return;
            }
            if (TradePanelInstance != null)
            {
                ApplicationPanelNew p = (ApplicationPanelNew)sender;
                string ns = (p).getSymbol();
                string tt = (p is IChartPanel) ? ((IChartPanel)p).getTicType().ToString() : null;
                ChartPanel panel = addQuotesPanel(true, false);
                if (panel != null)
                {
                    panel.changeSymbol(ns, false);
                    ParentForm.ActiveWorkSpace.showPanel(panel, true);
                }
            }
        }
        #endregion
        #region "   Level 2  ************************************************************************"

        /// <summary>
        /// addLevel2Panel has no permission check and always returns a new panel, so its result is
        /// used without a null test. The sender is cast directly and must be a panel.
        /// </summary>
        public virtual void showL2Action(Object sender, EventArgs e)
        {
            ApplicationPanelNew p = (ApplicationPanelNew)sender;
            ApplicationPanelNew panel = addLevel2Panel(true, true);
            panel.changeSymbol(p.getSymbol(), false);
        }

        #endregion

        #region " Option Test"
        /// <summary>
        /// addOptionsPanel returns null without FUNCTION_OPTIONS, hence the guard before copying
        /// the sender's symbol.
        /// </summary>
        public virtual void showOptionAction(Object sender, EventArgs e)
        {
            ApplicationPanelNew p = (ApplicationPanelNew)sender;
            ApplicationPanelNew panel = addOptionsPanel(true, true);
            if (panel != null)
                panel.changeSymbol(p.getSymbol(), false);
        }
        #endregion

        #region "   Times & Sales  ************************************************************************"
        /// <summary>
        /// addTradesPanel returns null without FUNCTION_SHOW_ORDERS, so the symbol is copied only
        /// when a panel was created.
        /// </summary>
        public virtual void showTimesAction(Object sender, EventArgs e)
        {
            ApplicationPanelNew p = (ApplicationPanelNew)sender;
            ApplicationPanelNew panel = addTradesPanel(true, true);
            if (panel != null)
                panel.changeSymbol(p.getSymbol(), false);
        }
        #endregion

        /// <summary>
        /// Edits the sender's properties and, once the dialog is accepted, applies them to every
        /// non-chart panel in the active workspace. Each target keeps its own entries in the
        /// "hidden" group and its "panel name" entry, and takes all other entries from the sender.
        /// For example, a target ends up with its hidden entries and its own name followed by the
        /// sender's visible settings.
        /// </summary>
        public void clickProperties(Object sender, EventArgs e)
        {
            ApplicationPanelNew panel = sender as ApplicationPanelNew;
            if (panel != null)
            {
                bool b = PropertySetupScreen.DynPropScr(panel.Properties, panel, panel.VisName.ToString() + " General ", true, true);
                if (b)
                {
                    foreach (ApplicationPanelNew p in ParentForm.ActiveWorkSpace.Panels)
                    {
                        if (!(p is IChartPanel))
                        {
                            ArrayList properties = new ArrayList();
                            ArrayList lprop = p.Properties;
                            foreach (DynProperty pp in lprop)
                            {
                                if (pp.Group == "hidden" || pp.Name == "panel name")
                                {
                                    properties.Add(pp);
                                }
                            }
                            foreach (DynProperty pp in panel.Properties)
                            {
                                if (pp.Group != "hidden" && pp.Name != "panel name")
                                {
                                    properties.Add(pp);
                                }
                            }
                            p.callBack(properties);
                        }
                    }
                }
            }
        }
        #region "   Order History  ********************************************************************"

        /// <summary>
        /// Order history shares the FUNCTION_SHOW_ORDERS permission with the trades, balance and
        /// orders panels.
        /// </summary>
        public OrderHistoryPanel addOrderHistoryPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null))
            {
                return null;
            }
            OrderHistoryPanel panel = new OrderHistoryPanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion


        #region "   Show Time & Sales  ************************************************************"

        /// <summary>
        /// After populate, the main form's lookup symbol is applied when it is non-empty. An empty
        /// lookup leaves the panel on its own symbol, and nothing is applied when populate is
        /// false.
        /// </summary>
        public TradesPanel addTradesPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null))
            {
                return null;
            }
            TradesPanel panel = new TradesPanel(FApp, true);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
                if (ParentGetlookupSymbol() != null && ParentGetlookupSymbol() != "")
                {
                    panel.changeSymbol(ParentGetlookupSymbol(), false);
                }
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        #endregion

        #region "   Show Exposition Panel  ***********************************************************"

        /// <summary>
        /// Has no permission check and always returns a panel.
        /// </summary>
        public virtual ExpositionPanel addExpositionPanel(Boolean populate, Boolean show)
        {
            ExpositionPanel panel = new ExpositionPanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        #endregion

        #region "   Show Balance Panel   ************************************************************"
        public virtual BalancePanel addBalancePanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null))
            {
                return null;
            }
            BalancePanel panel = new BalancePanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region " News "
        public virtual NewsPanel addNewsPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_NEWS", null))
            {
                return null;
            }
            NewsPanel panel = new NewsPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        #endregion

        #region "   Show Basket  *****************************************************************"
        /// <summary>
        /// Each call creates a fresh Basket, so baskets are never shared between panels opened
        /// here. ParentGetlookupSymbol never returns null, so changeSymbol runs even when the
        /// lookup is empty and then receives "".
        /// </summary>
        public BasketPanel addBasketPanel(Boolean populate, Boolean show)
        {
            BasketPanel panel = new BasketPanel(FApp, new Basket(FApp));
            panel.MainPanel.HeaderVisible = false;
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
                String s = ParentGetlookupSymbol();
                if (s != null)
                {
                    panel.changeSymbol(s, false);
                }
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region "   Show Browser   ***************************************************************"

        /// <summary>
        /// The fixed size is applied after layout loading. When the panel sits in a docking window
        /// with its own form, that form is resized; otherwise the panel itself is resized.
        /// </summary>
        public virtual BrowserPanel addBrowserPanel(Boolean populate, Boolean show)
        {
            BrowserPanel panel = new BrowserPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            if (panel.DockMgrContent != null && panel.DockMgrContent.ParentWindowContent != null && panel.DockMgrContent.ParentWindowContent.ParentForm != null)
            {
                panel.DockMgrContent.ParentWindowContent.ParentForm.Size = new System.Drawing.Size(785, 500);
            }
            else
            {
                panel.Size = new System.Drawing.Size(785, 500);
            }
            return panel;
        }

        #endregion

        #region "   Show Level II ****************************************************************"

        /// <summary>
        /// Builds a composite: an order-entry template panel at the bottom and a detail panel at
        /// the top, both fixed in size. The whole composite is built before showPanel. After
        /// populate, a non-empty lookup symbol is applied with true, where most other add methods
        /// pass false.
        /// </summary>
        public virtual MarketDepthPanel addLevel2Panel(Boolean populate, Boolean show)
        {

            MarketDepthPanel panel = new MarketDepthPanel(FApp);
            panel.LeftPanelVisible = false;
            panel.BottomPanelForm = new OETemplatesBasisPanel(FApp, panel, false, OrderEntryTemplatesID.Level2);
            panel.AddBottomPanel(((OETemplatesBasisPanel)panel.BottomPanelForm).oePanel);
            // Height is the order-entry form height plus 120 plus 100. For example, a 150-pixel
            // order-entry form gives a 370-pixel panel.
            panel.Height = panel.BottomPanelForm.Height + 120 + 100; //100: for toolbars
            panel.TopResizeEnabled = false;
            panel.BottomResizeEnabled = false;

            panel.TopPanelForm = new DetailPanel(FApp, panel);
            panel.AddTopPanel(((DetailPanel)panel.TopPanelForm).panel1);
            // The top band is DetailPanel.PreferredHeight plus 20 pixels, the same value
            // InitChartPanel and addInformerPanel use.
            panel.TopPanel.SetHeight(DetailPanel.PreferredHeight + 20);
            panel.RightPanel.Text = "";
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
                String s = ParentGetlookupSymbol();
                if (s != null && s != "")
                    panel.changeSymbol(s, true);
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            // SendToBack moves these controls to the back of the z-order. In WinForms docking,
            // back-most docked controls are laid out first and claim their edge before the others.
            if (panel.titleToolStrip != null)
                panel.titleToolStrip.SendToBack();
            panel.BottomPanel.SendToBack();
            return panel;
        }
            

        #endregion

        #region "   Show Indicator ***************************************************************"
        /// <summary>
        /// Builds the same SCRIPT-mode lookup panel as addScriptsPanel but without the
        /// FUNCTION_BUILDER check.
        /// </summary>
        public virtual ScriptsLookupPanel addIndicatorPanel(Boolean populate, Boolean show)
        {
            ScriptsLookupPanel panel = new ScriptsLookupPanel(ScriptLookupMode.SCRIPT, App);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        #endregion

        /// <summary>
        /// An FX board is an informer panel switched to cell view. It is null whenever
        /// FUNCTION_QUOTES is not allowed, because addInformerPanel returns null then.
        /// </summary>
        public virtual ApplicationPanelNew addFXBoardPanel(Boolean populate, Boolean show)
        {
            InformerPanel panel = addInformerPanel(populate, show);
            if (panel != null)
                panel.SetViewMode(SelectedTableViewMode.Cells);
            return panel;
        }
        #endregion

        #region " ==============   Start Panels   ================ "

        #region " ParentGetlookupSymbol "
        /// <summary>
        /// Maps a null lookup symbol to "", so callers can test for empty rather than null.
        /// </summary>
        public virtual string ParentGetlookupSymbol()
        {
            string s = NetTrader.getInstance().getLookupSymbol();
            if (s == null)
            {
                return "";
            }
            return s;
        }
        #endregion



        #region " addChart  ************************************************************"


        /// <summary>
        /// Restores a chart from saved XML: the "instrument" attribute is trimmed and used as the
        /// symbol, and the XML is assigned after the panel is shown and populated. A missing
        /// attribute, or a null panel when charts are not allowed, throws inside the try. That
        /// exception is logged and swallowed, so the caller never sees it.
        /// </summary>
        public void addChart(XmlElement xml, bool show)
        {
            try
            {
                ApplicationPanelNew p = addChart(FApp, xml.Attributes["instrument"].Value.Trim(), show, true);
                p.XmlSettings = xml;
            }
            catch (Exception e)
            {
                Utils.log("TradePanel::addChart(XmlElement, bool). Exception message " + e.Message);
            }
        }
        /// <summary>
        /// The permission check reads FApp, while the chart itself is built for the app argument.
        /// InitChartPanel then decides which companion panels the chart carries.
        /// </summary>
        public ApplicationPanelNew GetChartPanel(BaseApplication app, string symbol)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CHART", null))
            {
                return null;
            }
            ChartPanel panel = new ChartPanel(app, symbol);
            if (panel != null)
            {
                InitChartPanel(app, panel);
            }
            return panel;
        }
        /// <summary>
        /// singleTypes limits chart drops to plain strings, so ProcessPanelDragEnter refuses
        /// orders, positions and other item types here. Utils.useBindOE attaches a collapsed
        /// order-entry panel at the bottom, or hides the bottom area. Utils.useBindDetails attaches
        /// a collapsed detail band at the top, or hides both the top area and the main header.
        /// </summary>
        internal void InitChartPanel(BaseApplication a, ChartPanel panel)
        {
            panel.singleTypes = new Type[] { typeof(String) };
            if (Utils.useBindOE)
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomResizeEnabled = false;
                panel.BottomPanelForm = addNewOrderPanel((LinkingCompositPanel)panel, BaseApplication.App);
                panel.BottomPanelExpanded = false;
            }
            else
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomPanelVisible = false;
            }
            if (Utils.useBindDetails)
            {
                panel.TopResizeEnabled = false;
                panel.TopPanelForm = new DetailPanel(a, panel);
                panel.AddTopPanel(((DetailPanel)panel.TopPanelForm).panel1);
                panel.TopPanel.SetHeight(DetailPanel.PreferredHeight + 20);
                panel.TopPanelExpanded = false;
            }
            else
            {
                panel.TopPanelVisible = false;
                panel.MainPanel.HeaderVisible = false;
            }
        }

        /// <summary>
        /// Unlike most add methods, the symbol is set before populate, so population runs against
        /// the requested symbol. A null result from GetChartPanel skips every step and is returned
        /// as is.
        /// </summary>
        public ApplicationPanelNew addChart(BaseApplication app, string name, Boolean show, Boolean populate)
        {
            ApplicationPanelNew panel = GetChartPanel(app, name);
            if (panel != null)
            {
                ParentForm.ActiveWorkSpace.showPanel(panel, show);
                panel.changeSymbol(name, false);
                if (populate)
                {
                    panel.populate();
                }
                if (show)
                {
                    panel.loadDefLayout();
                }
            }
            return panel;
        }

        public ApplicationPanelNew addChart(string name, Boolean show, Boolean populate)
        {
            return addChart(FApp, name, show, populate);
        }

        public ApplicationPanelNew addChart(Boolean populate, Boolean show)
        {
            return addChart("", populate, show);
        }

        /// <summary>
        /// Opens a chart on the main form's current lookup symbol and always populates it.
        /// </summary>
        public ApplicationPanelNew addChart(Boolean show)
        {
            return addChart(ParentGetlookupSymbol(), show, true);
        }
        #endregion

        #region " addRequestsPanel "
        /// <summary>
        /// Request management requires FUNCTION_LOCK. ShowBrokerDialog creates the same panel type
        /// without this check.
        /// </summary>
        public virtual PriceRequestMgrPanel addRequestsPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_LOCK", null))
            {
                return null;
            }
            PriceRequestMgrPanel panel = new PriceRequestMgrPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region " addNewOrderPanel	"

        /// <summary>
        /// Requires FUNCTION_TRADING, then picks the order-entry style from the first element of
        /// Const.getOrderScreenType(). Case 1 returns a shared instance from GetInstance and forces
        /// the default symbol on it after showing.
        /// </summary>
        public virtual ApplicationPanelNew addNewOrderPanel(Boolean populate, Boolean show)
        {
            ApplicationPanelNew panel = null;
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_TRADING", null))
            {
                return null;
            }
            int[] orderScreenType = Const.getOrderScreenType();
            switch (orderScreenType[0])
            {
                case 1:
                    panel = GARRIVIKOrderCompositPanel.GetInstance(FApp);
                    showNewOrderPanel(populate, show, panel);
                    panel.changeSymbol(Utils.defaultSymbol, false);
                    return panel;
            // Builds an old-style template panel, enables its advanced title bar and fills its
            // templates before it is shown.
            case 0:
                panel = new OrderCompositPanel(FApp);
                panel = new com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel(BaseApplication.App, null, false, OrderEntryTemplatesID.OldStyle);
                panel.EnableAdvancedTitleBar();
                ((OETemplatesBasisPanel)panel).FillTemplates();
                break;            	
                    // Types 2 and 3 use the default template set and do not call FillTemplates.
                    case 2:
                case 3:
                    panel = new com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel(BaseApplication.App, null, false, OrderEntryTemplatesID.Default);
                    panel.EnableAdvancedTitleBar();
                    break;
                default:
                    // Any other type value is used directly as the template ID, unless the
                    // DefaultExternalOEScin setting is positive, which then takes precedence. For
                    // example, type 7 with the setting at 0 gives template 7, and with the setting
                    // at 5 gives template 5.
                    OrderEntryTemplatesID t = (OrderEntryTemplatesID)orderScreenType[0];
                    if (App.Settings.DefaultExternalOEScin > 0)
                        t = (OrderEntryTemplatesID)App.Settings.DefaultExternalOEScin;
                    panel = new com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel(BaseApplication.App, null, false, t);
                    panel.EnableAdvancedTitleBar();
                    ((OETemplatesBasisPanel)panel).FillTemplates();
                    break;
            }
            return showNewOrderPanel(populate, show, panel);
        }
        /// <summary>
        /// Turns on LinkingEnabled so that changeSymbolLinked, which tests that flag, updates order
        /// panels when linked panels change symbol. A null panel is passed back unchanged.
        /// </summary>
        private ApplicationPanelNew showNewOrderPanel(Boolean populate, Boolean show, ApplicationPanelNew panel)
        {
            if (panel != null)
            {
                panel.LinkingEnabled = true;
                ParentForm.ActiveWorkSpace.showPanel(panel, show);
                if (populate)
                {
                    panel.populate();
                }
                if (show)
                {
                    panel.loadDefLayout();
                }
            }
            return panel;
        }
        #endregion

        #region " addUsersLookupPanel "
        /// <summary>
        /// Has no permission check. Detached is cleared after the panel is shown and laid out.
        /// </summary>
        public virtual UsersLookupPanel addUsersLookupPanel(Boolean populate, Boolean show)
        {
            UsersLookupPanel panel = new UsersLookupPanel(FApp,false);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            panel.Detached = false;
            return panel;
        }

        #endregion

        


        #region " addInstrumentsLookupPanel "

        /// <summary>
        /// Requires FUNCTION_INSTRUMENT_LOOKUP; like the users lookup, it clears Detached after
        /// layout.
        /// </summary>
        public virtual InstrumentLookupPanel addInstrumentsLookupPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", null))
            {
                return null;
            }
            InstrumentLookupPanel panel = new InstrumentLookupPanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            panel.Detached = false;
            return panel;
        }

        #endregion

        #region " ShowPanelByName "

        /// <summary>
        /// Maps panel IDs to the add methods; each test returns on a match, so the first match
        /// wins. Charts and order entry ignore the populate and show flags and come back unshown
        /// and unpopulated. INSTRUMENTPANEL and INSTRUMENTEXPLORER open the same panel, as do
        /// USERSPANEL and ACCOUNTSPANEL.
        /// </summary>
        internal virtual ApplicationPanelNew ShowPanelByName(String panelID, Boolean populate, Boolean show)
        {
            if (panelID == "CHARTPANEL")
            {
                return addChart("", false, false);
            }
            if (panelID == "LEVEL2PANEL")
            {
                return addLevel2Panel(populate, show);
            }
            if (panelID == "NAME_ORDERCOMPOSIT_PANEL")
            {
                return addNewOrderPanel(false, false);
            }
            if (panelID == "INSTRUMENTPANEL")
            {
                return addInstrumentsLookupPanel(populate, show);
            }
            if (panelID == "REQUESTSPANEL")
            {
                return addRequestsPanel(populate, show);
            }
            if (panelID == "INDICATORPANEL")
            {
                return addIndicatorPanel(populate, show);
            }
            if (panelID == "BASKETPANEL")
            {
                return addBasketPanel(populate, show);
            }
            if (panelID == "TRADESPANEL")
            {
                return addTradesPanel(populate, show);
            }
            if (panelID == "NAME_ORDERHISTORY_PANEL")
            {
                return addOrderHistoryPanel(populate, show);
            }
            if (panelID == "BROWSERPANEL")
            {
                return addBrowserPanel(populate, show);
            }
            if (panelID == "INFORMERPANEL")
            {
                return addInformerPanel(populate, show);
            }
            if (panelID == "EVENTSPANEL")
            {
                return addEventsPanel(populate, show);
            }
            if (panelID == "OPTIONSPANEL")
            {
                return addOptionsPanel(populate, show);
            }
            if (panelID == "MESSAGESPANEL")
            {
                return addMessagesPanel(populate, show);
            }
            if (panelID == "NEWSPANEL")
            {
                return addNewsPanel(populate, show);
            }
            if (panelID == "EXPOSITIONPANEL")
            {
                return addExpositionPanel(populate, show);
            }
            if (panelID == "BALANCEPANEL")
            {
                return addBalancePanel(populate, show);
            }
            if (panelID == "GENINFOPANEL")
            {
                return addGenInfoPanel(populate, show);
            }
            if (panelID == "QUOTESPANEL")
            {
                return addQuotesPanel(populate, show);
            }
            if (panelID == "STRATEGPANEL")
            {
                return addStrategPanel(populate, show);
            }
            if (panelID == "SCRIPTEXPLORER")
            {
                return addScriptsPanel(populate, show);
            }
            if (panelID == "USEREXPLORER")
            {
                return addUsersLookupPanel(populate, show);
            }
            else
                if (panelID == "INSTRUMENTEXPLORER")
                {
                    return addInstrumentsLookupPanel(populate, show);
                }
                else
                        if (panelID == "ORDERSPANEL")
                        {
                            return addOrdersPanel(populate, show);
                        }
                        else
                            if (panelID == "POSITIONSPANEL")
                            {
                                return addPositionsPanel(populate, show);
                            }
                            else
                                if (panelID == "USERSPANEL")
                                {
                                    return addUsersPanel(populate, show);
                                }
                                else
                                    if (panelID == "ACCOUNTSPANEL")
                                    {
                                        return addUsersPanel(populate, show);
                                    }
                                    else
                                        if (panelID == "FXBOARDPANEL")
                                        {
                                            return addFXBoardPanel(populate, show);
                                        }
                                        else
                                            if (panelID == "AUTOBROKERPANEL")
                                            {
                                                return addAutoBrokersPanel(populate, show);
                                            }
                                            else
                                                if (panelID == "EXPORTERPANEL")
                                                {
                                                    return addExporterPanel(populate, show);
                                                }
            // An ID that matches no built-in name is tried against the Builder's panels. If that
            // also fails, the external component registry is tried, and the method returns null
            // only when nothing matches.
            if (Builder.Instance != null && Builder.Instance.IsBuilderPanelName(panelID))
            {
                return Builder.Instance.OpenPanel(panelID, populate, show);
            }
            IExternalComponent IExternal = ComponentRegistry.GetInstance().FindComponent(panelID);
            if (IExternal != null)
            {
                return ShowExternalComponentPanel(IExternal, populate, show);
            }
            return null;
        }

        #endregion



        #region " Toolbar clicks "

        /// <summary>
        /// Each key is tested with its own if, so at most one matches and opens a new panel that is
        /// populated and shown. Unknown keys do nothing. The chart key opens on
        /// Utils.defaultSymbol, not on the lookup symbol.
        /// </summary>
        public void PanelsToolBarClick(string s, Form f)
        {
            if (s == "panel.chart")
                addChart(Utils.defaultSymbol, true, true);
            if (s == "panel.users")
                addUsersPanel(true, true);
            if (s == "panel.accounts")
                addUsersPanel(true, true);
            if (s == "panel.informer")
                addInformerPanel(true, true);
            if (s == "panel.level2")
                addLevel2Panel(true, true);
            if (s == "panel.instruments")
                addInstrumentsLookupPanel(true, true);
            if (s == "panel.neworder")
                addNewOrderPanel(true, true);
            if (s == "panel.positions")
                addPositionsPanel(true, true);
            if (s == "panel.orders")
                addOrdersPanel(true, true);
            if (s == "panel.chat")
                addMessagesPanel(true, true);
            if (s == "panel.news")
                addNewsPanel(true, true);
            if (s == "panel.log")
                addEventsPanel(true, true);
            if (s == "panel.fxboard")
                addFXBoardPanel(true, true);
            if (s == "panel.options")
               addOptionsPanel(true, true);
            if (s == "panel.basket")
                addBasketPanel(true, true);
            if (s == "panel.exposition")
                addExpositionPanel(true, true);
            if (s == "panel.balance")
                addBalancePanel(true, true);
            if (s == "panel.orderHistory")
                addOrderHistoryPanel(true, true);
            if (s.Equals("panel.geninfo"))
                addGenInfoPanel(true, true);
            if (s.Equals("panel.requests"))
                addRequestsPanel(true, true);
            if (s.Equals("panel.quotes"))
                addQuotesPanel(true, true);
        }

        /// <summary>
        /// Dispatches on the menu item's Tag text. A sender that is not a ToolStripMenuItem, a null
        /// Tag or an unlisted tag does nothing.
        /// </summary>
        public virtual void MainMenu_Addpanels(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                if (item.Tag != null)
                {
                    switch (item.Tag.ToString())
                    {
                        case "mainMenu_view_addpanels_quotes":
                            addQuotesPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_users":
                            addUsersPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_informer":
                            addInformerPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_options":
                            addOptionsPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_geninfo":
                            addGenInfoPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_neworder":
                            addNewOrderPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_positions":
                            addPositionsPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_orders":
                            addOrdersPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_logs":
                            addEventsPanel(true, true);
                            break;
                        case "mainMenu.help.chatone":
                            addChatonePanel(true, true);
                            break;
                        case "mainMenu.help.chat":
                            addMessagesPanel(true, true);
                            break;
                        case "mainMenu.help.service":
                            addMessagesPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_charts":
                            addChart(Utils.defaultSymbol, true, true);
                            break;
                        case "mainMenu_view_addpanels_instruments":
                            addInstrumentsLookupPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_level2":
                            addLevel2Panel(true, true);
                            break;
                        case "mainMenu_view_addpanels_fxboard":
                            addFXBoardPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_news":
                            addNewsPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_messages":
                            addMessagesPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_requests":
                            addRequestsPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_basket":
                            addBasketPanel(true, true);
                            break;
                        case "mainMenu_view_addpanel_indicators":
                            addIndicatorPanel(true, true);
                            break;
                        case "mainMenu_screens_addpanels_orderhistory":
                            addOrderHistoryPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_trades":
                            addTradesPanel(true, true);
                            break;
                        case "mainMenu_view_addpanel_strategy":
                            addStrategPanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_browser":
                            // addBrowserPanel has no permission check and always returns a panel,
                            // so the main URL can be set without a null test.
                            BrowserPanel br = addBrowserPanel(true, true);
                            br.setUrl(Const.mainURL);
                            break;
                        case "mainMenu_view_addpanels_balance":
                            addBalancePanel(true, true);
                            break;
                        case "mainMenu_view_addpanels_exposition":
                            addExpositionPanel(true, true);
                            break;
                        case "mainMenu_view_addpanel_autobrokers":
                            addAutoBrokersPanel(true, true);
                            break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Opens the screen for common properties; the sender and event arguments are not read.
        /// </summary>
        public void clickSetup(Object sender, EventArgs e)
        {
            PropertySetupScreen.ShowPropScreenForCommonProperties();
        }
        /// <summary>
        /// Requires FUNCTION_QUOTES. With Utils.useBindOE the informer carries a collapsed
        /// order-entry panel. Its AccountChanged and RouteChanged events are wired to the
        /// informer's SetNewAccountToAll and SetNewRouteToAll. After populate, the lookup symbol is
        /// applied, and it is "" when the form has none.
        /// </summary>
        public InformerPanel addInformerPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_QUOTES", null))
            {
                return null;
            }
            InformerPanel panel = new InformerPanel(FApp);
            if (Utils.useBindOE)
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomResizeEnabled = false;
                panel.BottomPanelForm = addNewOrderPanel((LinkingCompositPanel)panel, BaseApplication.App);
                // Uses the same height formula as addLevel2Panel: a 200-pixel order-entry form
                // yields a 420-pixel informer.
                panel.Height = panel.BottomPanelForm.Height + 120 + 100; //100: for toolbars
                panel.MainPanel.HeaderVisible = false;
                panel.BottomPanelExpanded = false;
                ((OETemplatesBasisPanel)panel.BottomPanelForm).AccountChanged += new OETemplatesBasisPanel.AccountChangeDelegate(panel.SetNewAccountToAll);
                ((OETemplatesBasisPanel)panel.BottomPanelForm).RouteChanged += new OETemplatesBasisPanel.AccountChangeDelegate(panel.SetNewRouteToAll);
            }
            else
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomPanelVisible = false;
            }
            if (Utils.useBindDetails)
            {
                panel.TopResizeEnabled = false;
                panel.TopPanelForm = new DetailPanel(FApp, panel);
                panel.AddTopPanel(((DetailPanel)panel.TopPanelForm).panel1);
                panel.TopPanel.SetHeight(DetailPanel.PreferredHeight + 20);
                panel.TopPanelExpanded = false;
            }
            else
            {
                panel.TopPanelVisible = false;
                panel.MainPanel.HeaderVisible = false;
            }
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
                String s = ParentGetlookupSymbol();
                if (s != null)
                {
                    panel.changeSymbol(s, false);
                }
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        public ApplicationPanelNew addChatonePanel(Boolean populate, Boolean show)
        {
            return null;
        }
        /// <summary>
        /// A quotes panel is a ChartPanel on Utils.defaultSymbol switched to table view. It is null
        /// when FUNCTION_QUOTES is not allowed or when addChart returns null.
        /// </summary>
        public ChartPanel addQuotesPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_QUOTES", null))
            {
                return null;
            }
            ChartPanel panel = (ChartPanel)addChart(Utils.defaultSymbol, populate, show);
            if (panel == null)
            {
                return null;
            }
            else
            {
                panel.SetViewMode(SelectedTableViewMode.Table);
            }
                
            ParentForm.ActiveWorkSpace.showPanel(panel,show);

            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        /// <summary>
        /// Requires FUNCTION_ACCOUNTS and reuses the account panel. Users who are not admins get it
        /// in Detail view.
        /// </summary>
        public ApplicationPanelNew addGenInfoPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null))
            {
                return null;
            }
            ApplicationPanelNew panel = (ApplicationPanelNew)addUsersPanel(populate, show);
            if (!FApp.MultiDataCache.IsUserAdmin())
            {
                panel.SetViewMode(SelectedTableViewMode.Detail);
            }
            return panel;
        }

        /// <summary>
        /// Requires FUNCTION_CHAT. When Const.getChatURL returns a URL, a browser panel at that URL
        /// is opened populated and shown whatever the flags say. Only without a URL is the native
        /// MessagesPanel built.
        /// </summary>
        public ApplicationPanelNew addMessagesPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CHAT", null))
            {
                return null;
            }
            string url = Const.getChatURL("");
            if (url != null)
            {
                BrowserPanel br = addBrowserPanel(true, true);
                br.setUrl(url);
                return br;
            }
            
            MessagesPanel panel = new MessagesPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// Has no permission check and follows the standard showPanel, populate and layout order.
        /// </summary>
        public ApplicationPanelNew addEventsPanel(Boolean populate, Boolean show)
        {
            EventsPanel panel = new EventsPanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// Builds an AccountPanel with no permission check. addGenInfoPanel and both the users and
        /// accounts IDs go through here.
        /// </summary>
        public ApplicationPanelNew addUsersPanel(Boolean populate, Boolean show)
        {
            ApplicationPanelNew panel = new AccountPanel(BaseApplication.App);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        /// <summary>
        /// Builds an order-entry template panel with no template set, bound to the given composite
        /// panel. It is embedded in its host and is not shown in the workspace.
        /// </summary>
        private ApplicationPanelNew addNewOrderPanel(LinkingCompositPanel panel, BaseApplication a)
        {
            return new com.bravoro.zendetro.controls.panels.OETemplatesBasisPanel(a, panel, false, OrderEntryTemplatesID.None);
        }
        /// <summary>
        /// Requires FUNCTION_SHOW_POSITIONS and applies the same useBindOE and useBindDetails
        /// layout as InitChartPanel before showing.
        /// </summary>
        public ApplicationPanelNew addPositionsPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null))
            {
                return null;
            }
            PositionsPanel panel = new PositionsPanel(BaseApplication.App);

            if(Utils.useBindOE )
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomResizeEnabled = false;
                panel.BottomPanelForm = addNewOrderPanel((LinkingCompositPanel)panel, BaseApplication.App);
                panel.MainPanel.HeaderVisible = false;
                panel.BottomPanelExpanded = false;
            }
            else
            {
                panel.LeftPanelVisible = false;
                panel.RightPanelVisible = false;
                panel.BottomPanelVisible = false;
            }
            if (Utils.useBindDetails)
            {
                panel.TopResizeEnabled = false;
                panel.TopPanelForm = new DetailPanel(FApp, panel);
                panel.AddTopPanel(((DetailPanel)panel.TopPanelForm).panel1);
                panel.TopPanel.SetHeight(DetailPanel.PreferredHeight + 20);
                panel.TopPanelExpanded = false;
            }
            else
            {
                panel.TopPanelVisible = false;
                panel.MainPanel.HeaderVisible = false;
            }
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// Requires FUNCTION_SHOW_ORDERS, like the order history, trades and balance panels.
        /// </summary>
        public ApplicationPanelNew addOrdersPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null))
            {
                return null;
            }
            OrdersPanel panel = new OrdersPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// Requires FUNCTION_OPTIONS. The order-entry bottom and an option-mode detail top are
        /// always attached, whatever the bind flags say. A non-empty lookup symbol is applied after
        /// populate.
        /// </summary>
        public OptionsPanel addOptionsPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null))
            {
                return null;
            }
            OptionsPanel panel = new OptionsPanel(FApp);
            panel.LeftPanelVisible = false;
            panel.RightPanelVisible = false;
            panel.BottomResizeEnabled = false;
            panel.BottomPanelForm = new OETemplatesBasisPanel(FApp, panel, true, OrderEntryTemplatesID.None);
            panel.MainPanel.HeaderVisible = false;
            panel.TopResizeEnabled = false;
            panel.TopPanelForm = new DetailPanel(FApp, panel);
            ((DetailPanel)panel.TopPanelForm).OptionMode();
            panel.AddTopPanel(((DetailPanel)panel.TopPanelForm).panel1);
            panel.TopPanel.SetHeight(DetailPanel.PreferredHeight + 20);

            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
                String s = ParentGetlookupSymbol();
                if (s != null && s != "")
                {
                    panel.changeSymbol(s, false);
                }
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #region " addAutoBrokersPanel "

        /// <summary>
        /// Autobroker management requires FUNCTION_USERSADMIN.
        /// </summary>
        public virtual AutobrokerPanel addAutoBrokersPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null))
            {
                return null;
            }
            AutobrokerPanel panel = new AutobrokerPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region " addExporterPanel "

        /// <summary>
        /// The exporter requires FUNCTION_ROUTESADMIN.
        /// </summary>
        public virtual ExporterPanel addExporterPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_ROUTESADMIN", null))
            {
                return null;
            }
            ExporterPanel panel = new ExporterPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region " addStrategPanel "

        /// <summary>
        /// Requires FUNCTION_BUILDER, the same gate as addScriptsPanel and the strategy menu item
        /// in ProcessInitAppPanel.
        /// </summary>
        public virtual StrategPanel addStrategPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_BUILDER", null))
            {
                return null;
            }
            StrategPanel panel = new StrategPanel(FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel,show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }

        #endregion

        #region " addScriptsPanel "

        /// <summary>
        /// Requires FUNCTION_BUILDER, unlike addIndicatorPanel, which builds the same SCRIPT-mode
        /// panel without a check.
        /// </summary>
        public virtual ScriptsLookupPanel addScriptsPanel(Boolean populate, Boolean show)
        {
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_BUILDER", null))
            {
                return null;
            }
            ScriptsLookupPanel panel = new ScriptsLookupPanel(ScriptLookupMode.SCRIPT, FApp);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        
        #endregion

        #region " addVELBERELRemotePanel "

        /// <summary>
        /// Requires the VELBEREL function and uses the shared instance. The result is null when the
        /// function is not allowed or no instance exists.
        /// </summary>
        public virtual PFSDRemotePanel addVELBERELRemotePanel()
        {
            // The shared instance is only fetched here, never created. Each successful call shows,
            // populates and reloads its default layout again.
            PFSDRemotePanel panel = null;
            if (FApp.MultiDataCache.isAllowed("FUNCTION_VELBEREL", null))
            {
                panel = PFSDRemotePanel.Instance;
                if (panel != null)
                {
                    ParentForm.ActiveWorkSpace.showPanel(panel, true);
                    panel.populate();
                    panel.loadDefLayout();
                }
            }
            return panel;
        }

        #endregion

        #region " ShowExternalComponentPanel "

        /// <summary>
        /// Wraps a registry component in an ExternalComponentPanel with no permission check.
        /// ShowPanelByName reaches it only after every built-in and Builder name has missed.
        /// </summary>
        internal ExternalComponentPanel ShowExternalComponentPanel(IExternalComponent comp, Boolean populate, Boolean show)
        {
            ExternalComponentPanel panel = new ExternalComponentPanel(FApp, comp);
            ParentForm.ActiveWorkSpace.showPanel(panel, show);
            if (populate)
            {
                panel.populate();
            }
            if (show)
            {
                panel.loadDefLayout();
            }
            return panel;
        }
        #endregion

        #endregion " ==============   End Panels   ================ "
        # region " ==============   Start Preperties   ================ "
        /// <summary>
        /// Resolves the NetTrader singleton on every access, so ActiveWorkSpace always refers to
        /// the workspace active at the moment of the call.
        /// </summary>
        protected gui.NetTrader ParentForm
        {
            get
            {
                return NetTrader.getInstance();
            }
        }
        /// <summary>
        /// Defaults to Office2003. The setter stores the value and pushes it to every workspace
        /// returned by GetAllWS, while the getter returns only the stored value.
        /// </summary>
        private Crownwood.DotNetMagic.Common.VisualStyle visualStyle = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
        public Crownwood.DotNetMagic.Common.VisualStyle VisualStyle
        {
            get
            {
                return visualStyle;
            }
            set
            {
                visualStyle = value;
                List<WorkSpace> list = ParentForm.GetAllWS();
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].SetVisualStyle(value);
                }
            }
        }
        /// <summary>
        /// f is cast to NetTrader before any key is tested, so a form of another type throws even
        /// for keys that do not use it. Restore, close-all and minimise act on the active
        /// workspace; the arrange commands go through the form.
        /// </summary>
        public void WindowsToolBarClick(string s, Form f)
        {
            NetTrader p = (NetTrader)f;
            if (s.Equals("toolbar.windows.restore"))
                ParentForm.ActiveWorkSpace.restoreWindows();
            if (s.Equals("toolbar.windows.cascade"))
                p.cascadeWin();
            if (s.Equals("toolbar.windows.tilehor"))
                p.tileWinHor();
            if (s.Equals("toolbar.windows.tilevert"))
                p.tileWinVert();
            if (s.Equals("toolbar.windows.closeall"))
                ParentForm.ActiveWorkSpace.closeAll();
            if (s.Equals("toolbar.windows.minimiseall"))
                ParentForm.ActiveWorkSpace.minimiseAll();
        }

        /// <summary>
        /// Line tools apply only when the active panel is a chart that has finished loading;
        /// otherwise the click is ignored.
        /// </summary>
        public void LinesToolBarClick(string s, Form f)
        {
            Form fc = ParentForm.ActiveWorkSpace.ActivePanel;
            if (fc != null)
            {
                if (fc is IChartPanel && (fc as IChartPanel).loaded)
                {
                    (fc as IChartPanel).addLinesTool(s);
                }
            }
        }

        /// <summary>
        /// The clicked button's tooltip text is passed as the indicator identifier. Unlike the
        /// other chart toolbar handlers, this one does not test the chart's loaded flag.
        /// </summary>
        public void IndicatorsToolBarClick(object sender, ToolBarButtonClickEventArgs e, Form f)
        {
            ApplicationPanelNew p = ParentForm.ActiveWorkSpace.ActivePanel;
            if (p != null)
            {
                IChartPanel c = p as IChartPanel;
                if (c != null)
                {
                        c.editIndicator(e.Button.ToolTipText);
                }
            }
        }

        /// <summary>
        /// Chart actions reach the active panel only when it is a loaded chart; every other case is
        /// ignored.
        /// </summary>
        public void ChartActionsBarClick(string s, Form f)
        {
            ApplicationPanelNew p = ParentForm.ActiveWorkSpace.ActivePanel;
            if (p != null)
            {
                IChartPanel c = p as IChartPanel;
                if (c != null && c.loaded)
                {
                    c.applyChartAction(s);
                }
            }
        }

        /// <summary>
        /// The tick-type code is passed through unchanged to a loaded chart in the active panel.
        /// </summary>
        public void TicTypeToolBarClick(int s, Form f)
        {
            ApplicationPanelNew p = ParentForm.ActiveWorkSpace.ActivePanel;
            if (p != null)
            {
                IChartPanel c = p as IChartPanel;
                if (c != null && c.loaded)
                {
                    c.changeTicType(s);
                }
            }
        }

        /// <summary>
        /// Same guard as the other chart toolbar handlers: the active panel must be a chart whose
        /// loaded flag is set.
        /// </summary>
        public void ChartTypeToolBarClick(string s, Form f)
        {
            ApplicationPanelNew p = ParentForm.ActiveWorkSpace.ActivePanel;
            if (p != null)
            {
                IChartPanel c = p as IChartPanel;
                if (c != null && c.loaded)
                {
                    c.changeChartType(s);
                }
            }
        }

        /// <summary>
        /// Routes main toolbar keys to NetTrader's menu handlers with null arguments. Unknown keys
        /// do nothing.
        /// </summary>
        public void MainToolBarClick(string s, Form f)
        {
            NetTrader panelsForm = NetTrader.getInstance();
            if (s.Equals("toolbar.main.help"))
                Utils.help(NetTrader.getInstance(), null);
            if (s.Equals("toolbar.main.about"))
                AboutScr.AboutScrShow(Const.getAppName());
            if (s.Equals("toolbar.main.properties")) clickSetup(null, null);
            if (s.Equals("toolbar.main.connect"))
                panelsForm.menuFile_connect_Click(null, null);
            if (s.Equals("toolbar.main.disconnect"))
                panelsForm.menuFile_disconnect_Click(null, null);
            // A workspace with a file name is saved in place, but only when it holds at least one
            // panel, so an empty named workspace is not saved at all. A workspace without a file
            // name always goes to save-as.
            if (s.Equals("toolbar.main.save"))
            {
                if (!string.IsNullOrEmpty(ParentForm.ActiveWorkSpace.FileName))
                {
                    if (ParentForm.ActiveWorkSpace.Panels.Count > 0)
                        panelsForm.menuFile_saveWorkspace_Click(null, null);
                }
                else
                    panelsForm.menuFile_saveasWorkspace_Click(null, null);
            }
            if (s.Equals("toolbar.main.load")) panelsForm.menuFile_loadWorkspace_Click(null, null);
            if (s.Equals("toolbar.main.new")) panelsForm.menuFile_newWorkspace_Click(null, null);
            if (s.Equals("toolbar.main.password"))
                ChangePassScr.ChangePassScrShow(BaseApplication.App.MultiDataCache.DCache);
        }

        /// <summary>
        /// The server start and stop keys only set the form's serverStarted flag. The other keys
        /// delegate to form handlers, and news search opens a non-modal screen.
        /// </summary>
        public void ActionToolBarClick(string s, Form f)
        {
            NetTrader panelsForm = NetTrader.getInstance();
            if (s.Equals("mainmenu.actions.serverstart"))
                panelsForm.serverStarted = true;
            if (s.Equals("mainmenu.actions.serverstop"))
                panelsForm.serverStarted = false;
            if (s.Equals("mainmenu.actions.print"))
                panelsForm.mainMenu_actions_print_Click(null, null);
            if (s.Equals("mainmenu.actions.properties"))
                panelsForm.mainMenu_actions_panel_properties_Click(null, null);
            if (s.Equals("mainmenu.actions.export"))
                panelsForm.mainMenu_actions_export_Click(null, null);


            if (s.Equals("mainmenu.actions.clearall"))
                panelsForm.mainMenu_actions_clearall_Click(null, null);
            if (s.Equals("mainmenu.actions.filter"))
                panelsForm.mainMenu_actions_filter_Click(null, null);
			
			if (s .Equals("mainmenu.actions.searchnews"))
			{
				SearchNewsScr scr = new SearchNewsScr(BaseApplication.App);
				scr.Show();
			}

			if (s .Equals("mainmenu.actions.neworder"))
				panelsForm.mainmenu_actions_positions_create_Click (null, null);
        	
			if (s .Equals("mainmenu.actions.alert"))
        		panelsForm.mainmenu_actions_addalert_Click (null, null);
		}
        #endregion

        #region " Order actions "
        public virtual void ShowOrderModify(string orderId) { 
            Order order = null;
            if(order != null){
                ModifyOrderScrFX o = new ModifyOrderScrFX(order,FApp.Settings);                                
                o.ShowDialog();
			}
		}
        /// <summary>
        /// Stop-loss and take-profit entries are looked up by number in the history's own data
        /// cache, orders first and then positions, and go to ModifyOrderScreen. All other entries
        /// take the first order in the multi-cache list whose Token or OrderNumber matches and open
        /// the modal FX modify dialog. No match opens nothing.
        /// </summary>
        public virtual void ShowOrderModify(OrderHistory orderHistory)
        {
            if (orderHistory.OrderType == Const.VALUE_SLTP_LIMIT || orderHistory.OrderType == Const.VALUE_SLTP_STOP)
            {
                Order order = orderHistory.DataCache.getOrderById(orderHistory.OrderNumber);
                if (order == null)
                {
                    order = orderHistory.DataCache.getPositionById(orderHistory.OrderNumber);
                }
                if (order != null)
                {
                    ModifyOrderScreen.ShowModifyScreen(order);
                }
                    
            }
            else
            {
                ArrayList orders = BaseApplication.App.MultiDataCache.OrdersList;
                Order order = null;
                foreach (Order o in orders)
                {
                    if (o.Token == orderHistory.Token || o.OrderNumber == orderHistory.OrderNumber)
                    {
                        order = o;
                        break;
                    }
                }
                if (order != null)
                {
                    ModifyOrderScrFX f = new ModifyOrderScrFX(order, FApp.Settings);
                    f.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Asks for confirmation only when Utils.confirmOrderCancel is set and the entry is not
        /// stop-loss or take-profit. The flag is passed by reference, so the message box can change
        /// it for later calls. Stop-loss and take-profit entries clear that price level on the
        /// parent order or position instead of cancelling an order.
        /// </summary>
        public void ShowOrderRemove(OrderHistory orderHistory)
        {
            DialogResult dr = DialogResult.Yes;
            if (Utils.confirmOrderCancel)
            {
                if (orderHistory.OrderType != OrderHistory.TYPE_SL_ORDER && orderHistory.OrderType != OrderHistory.TYPE_TP_ORDER)
                {
                    string mes = Resources.getResource("Cancel order") + " " + orderHistory.OrderNumber + "?";
                    dr = AdvancedMessageBox.ShowMessage(mes, Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.confirmOrderCancel);
                }
            }
            if (dr == DialogResult.Yes)
            {
                if (orderHistory.OrderType == OrderHistory.TYPE_SL_ORDER)
                {
                    Order o = orderHistory.DataCache.getOrderById(orderHistory.OrderNumber);
                    if (o == null)
                    {
                        o = orderHistory.DataCache.getPositionById(orderHistory.OrderNumber);
                    }
                    if (o != null)
                    {
                        ModifyOrderScreen.DelSLTPPrice(o, ModifyOrderScreen.SL_ORDER_TYPE);
                    }
                }
                else if (orderHistory.OrderType == OrderHistory.TYPE_TP_ORDER)
                {
                    Order o = orderHistory.DataCache.getOrderById(orderHistory.OrderNumber);
                    if (o == null)
                    {
                        o = orderHistory.DataCache.getPositionById(orderHistory.OrderNumber);
                    }
                    if (o != null)
                    {
                        ModifyOrderScreen.DelSLTPPrice(o, ModifyOrderScreen.TP_ORDER_TYPE);
                    }
                }
                else
                {
                    // Cancellation goes through the data cache's order executor and returns a
                    // response string. A confirmation box appears only when "accepted" occurs
                    // after the first character of that response and Utils.showConfirms is on.
                    string a = orderHistory.DataCache.OrderExecutor.CancelOrder(orderHistory.OrderNumber, orderHistory.Instrument.Name, "");
                    if (a.IndexOf("accepted") > 0 && Utils.showConfirms)
                    {
                        // The order attribute of the accepted element supplies the id. An empty
                        // value falls back to the history's order number, so order 123 produces
                        // "id:  123".
                        String s = ResponseProcessor.getAttribute(a, "accepted", "order");
                        if (s.Length == 0)
                        {
                            s = orderHistory.OrderNumber;
                        }
                        s = "id:  " + s;
                        MessageBox.Show("Orders  [" + s + "] was canceled successfully", "Confirmation");
                    }
                }
            }
        }
        #endregion
    }
}
