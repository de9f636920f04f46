/*
 * Builds and drives the main window's toolbars. InitToolbars sets up the symbol and account
 * lookups, the button icons and the permission-gated buttons. RegisterToolStrips runs it, fills
 * the lookups, gathers every CustomToolStrip from the four strip panels into controlsToToggle and
 * localizes their texts. Button clicks pass the button's Tag to the shared TradePanel instance,
 * which does the work, and nothing happens while that instance is null. GroupsToolBarButton1's Tag
 * holds the current colour link index, and isPanelVisible is raised around programmatic lookup
 * changes so that only user picks reach TradePanel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui
{
    public partial class NetTrader : Crownwood.DotNetMagic.Forms.DotNetMagicForm, com.bravoro.zendetro.util.ICaller, com.bravoro.zendetro.IDataStreamHolder, System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// Configures the toolbar contents in one pass. RegisterToolStrips calls it before filling
        /// the lookups and before localizing tooltips, because both of those steps depend on the
        /// lookups and Tags set here.
        /// </summary>
        protected virtual void InitToolbars()
        {
            // The panel is hidden and its layout suspended so that the many size, item and image
            // changes below are laid out once. The ResumeLayout(false) and Visible = true at the
            // end undo this.
            TopToolStripPanel.Visible = false;
            TopToolStripPanel.SuspendLayout();

            // The account lookup keeps its default multi-select behaviour; only the symbol lookup
            // below is switched to single selection.
            accountGroupLookup.Lookup.Combo.FlatStyle = FlatStyle.Popup;
            accountGroupLookup.Size = new Size(200, 25);
            accountGroupLookup.Name = "UsersLookup";
            accountGroupLookup.Lookup.MinimumSize = new Size(75, 24);
            accountGroupLookup.AutoSize = false;
            // The string Tag is later used by RegisterToolStrips as a resource key for this item's
            // tooltip.
            accountGroupLookup.Tag = "Users";
            accountGroupLookup.SelectedItemsChange += OnAccountsSelectionChanged;
            ((ToolStrip)toolBar_GroupsController).Items.Insert(0, accountGroupLookup);

            instrumentLookup.Lookup.Combo.FlatStyle = FlatStyle.Popup;
            instrumentLookup.Size = new Size(200, 25);
            instrumentLookup.Lookup.MinimumSize = new Size(75, 24);
            instrumentLookup.SelectedItemsChange += OnSymbolsSelectionChanged;
            instrumentLookup.Lookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Symbols;
            instrumentLookup.AutoSize = false;
            instrumentLookup.Tag = "Symbols";
            instrumentLookup.Name = "SymbolsLookup";
            // Single selection with no autocomplete, so one symbol at a time is chosen and
            // reported through OnSymbolsSelectionChanged.
            instrumentLookup.Lookup.Combo.AllowMultySelect = false;
            instrumentLookup.Lookup.Combo.UsualBehaviour = false;
            instrumentLookup.Lookup.Combo.AutoCompleteMode = AutoCompleteMode.None;



            // Typing a symbol that is not in the list is accepted only when the
            // FUNCTION_ADD_INSTRUMENTS permission is granted.
            instrumentLookup.Lookup.Combo.AllowNewItem = BaseApplication.App.MultiDataCache.isAllowed(
                "FUNCTION_ADD_INSTRUMENTS", null);

            ((ToolStrip)toolBar_GroupsController).Items.Insert(0, instrumentLookup);

            // These Tags are boxed ints because OnTicTypeToolBarClick unboxes them with an (int)
            // cast. Any other type would throw there. Since they are not strings,
            // RegisterToolStrips gives these buttons no tooltip from the Tag.
            PanelsToolBarButton36.Tag = 0;
            PanelsToolBarButton37.Tag = 1;
            PanelsToolBarButton38.Tag = 5;
            PanelsToolBarButton39.Tag = 15;
            PanelsToolBarButton40.Tag = 30;
            PanelsToolBarButton41.Tag = 60;
            PanelsToolBarButton42.Tag = 240;
            PanelsToolBarButton43.Tag = 1440;

            // Icons are picked by index, and the indices do not follow button order. Every index
            // must exist in its image list, and reordering a list changes which icon each button
            // shows.
            ImageLists i = imageLists;
            MainToolBarButton1.Image = i.imageList_MainToolBar.Images[0];
            MainToolBarButton2.Image = i.imageList_MainToolBar.Images[1];
            MainToolBarButton3.Image = i.imageList_MainToolBar.Images[2];
            MainToolBarButton4.Image = i.imageList_MainToolBar.Images[3];
            MainToolBarButton5.Image = i.imageList_MainToolBar.Images[4];
            MainToolBarButton6.Image = i.imageList_MainToolBar.Images[6];
            MainToolBarButton7.Image = i.imageList_MainToolBar.Images[5];
            MainToolBarButton8.Image = i.imageList_MainToolBar.Images[8];
            MainToolBarButton9.Image = i.imageList_MainToolBar.Images[7];

            PanelsToolBarButton21.Image = i.imageList_DrawingToolBar.Images[0];
            PanelsToolBarButton22.Image = i.imageList_DrawingToolBar.Images[1];
            PanelsToolBarButton23.Image = i.imageList_DrawingToolBar.Images[2];
            PanelsToolBarButton24.Image = i.imageList_DrawingToolBar.Images[9];
            PanelsToolBarButton25.Image = i.imageList_DrawingToolBar.Images[6];
            PanelsToolBarButton26.Image = i.imageList_DrawingToolBar.Images[8];
            PanelsToolBarButton27.Image = i.imageList_DrawingToolBar.Images[3];
            PanelsToolBarButton28.Image = i.imageList_DrawingToolBar.Images[4];
            PanelsToolBarButton29.Image = i.imageList_DrawingToolBar.Images[5];
            PanelsToolBarButton30.Image = i.imageList_DrawingToolBar.Images[7];
            PanelsToolBarButton31.Image = i.imageList_DrawingToolBar.Images[10];
            PanelsToolBarButton32.Image = i.imageList_DrawingToolBar.Images[13];
            PanelsToolBarButton33.Image = i.imageList_DrawingToolBar.Images[14];
            PanelsToolBarButton34.Image = i.imageList_DrawingToolBar.Images[11];
            PanelsToolBarButton35.Image = i.imageList_DrawingToolBar.Images[12];

            PanelsToolBarButton36.Image = i.imageList_TicTypeToolBar.Images[0];
            PanelsToolBarButton37.Image = i.imageList_TicTypeToolBar.Images[1];
            PanelsToolBarButton38.Image = i.imageList_TicTypeToolBar.Images[2];
            PanelsToolBarButton39.Image = i.imageList_TicTypeToolBar.Images[3];
            PanelsToolBarButton40.Image = i.imageList_TicTypeToolBar.Images[6];
            PanelsToolBarButton41.Image = i.imageList_TicTypeToolBar.Images[4];
            PanelsToolBarButton42.Image = i.imageList_TicTypeToolBar.Images[7];
            PanelsToolBarButton43.Image = i.imageList_TicTypeToolBar.Images[5];


            PanelsToolBarButton44.Image = i.imageList_ChartTypeToolBar.Images[0];
            PanelsToolBarButton45.Image = i.imageList_ChartTypeToolBar.Images[1];
            PanelsToolBarButton46.Image = i.imageList_ChartTypeToolBar.Images[2];
            PanelsToolBarButton47.Image = i.imageList_ChartTypeToolBar.Images[3];
            PanelsToolBarButton48.Image = i.imageList_ChartTypeToolBar.Images[4];
            PanelsToolBarButton49.Image = i.imageList_ChartTypeToolBar.Images[5];
            PanelsToolBarButton50.Image = i.imageList_ChartTypeToolBar.Images[6];

            WindowsToolBarButton1.Image = i.imageList_WindowsToolBar.Images[3];
            WindowsToolBarButton2.Image = i.imageList_WindowsToolBar.Images[0];
            WindowsToolBarButton3.Image = i.imageList_WindowsToolBar.Images[4];
            // ActionToolBarButton1 takes its icon from the windows image list rather than the
            // action list.
            ActionToolBarButton1.Image = i.imageList_WindowsToolBar.Images[5];
            WindowsToolBarButton4.Image = i.imageList_WindowsToolBar.Images[2];
            WindowsToolBarButton5.Image = i.imageList_WindowsToolBar.Images[1];

            ActionToolBarButton2.Image = i.imageList_ActionToolbar.Images[3];
            ActionToolBarButton3.Image = i.imageList_ActionToolbar.Images[6];
            ActionToolBarButton4.Image = i.imageList_ActionToolbar.Images[14];
            ActionToolBarButton5.Image = i.imageList_ActionToolbar.Images[8];
            ActionToolBarButton6.Image = i.imageList_ActionToolbar.Images[1];
            ActionToolBarButton7.Image = i.imageList_ActionToolbar.Images[11];
            ActionToolBarButton8.Image = i.imageList_ActionToolbar.Images[5];
            ActionToolBarButton9.Image = i.imageList_ActionToolbar.Images[4];

            // Action buttons 10 to 18 draw their icons from the chart type image list.
            ActionToolBarButton10.Image = i.imageList_ChartTypeToolBar.Images[7];
            ActionToolBarButton11.Image = i.imageList_ChartTypeToolBar.Images[8];
            ActionToolBarButton12.Image = i.imageList_ChartTypeToolBar.Images[9];
            ActionToolBarButton16.Image = i.imageList_ChartTypeToolBar.Images[15];
            ActionToolBarButton13.Image = i.imageList_ChartTypeToolBar.Images[10];
            ActionToolBarButton14.Image = i.imageList_ChartTypeToolBar.Images[11];
            ActionToolBarButton15.Image = i.imageList_ChartTypeToolBar.Images[12];
            ActionToolBarButton17.Image = i.imageList_ChartTypeToolBar.Images[13];
            ActionToolBarButton18.Image = i.imageList_ChartTypeToolBar.Images[14];


            // Each gated button reads the same permission twice, once for Visible and once for
            // IsAccess. A denied function therefore both hides the button and marks it as having
            // no access.
            BasketButton.Image = i.imageList_PanelsToolBar.Images[19];
            BasketButton.Visible = App.MultiDataCache.isAllowed(
                "FUNCTION_BASKET", null);
            BasketButton.IsAccess = App.MultiDataCache.isAllowed(
                "FUNCTION_BASKET", null);

            OptionsButton.Image = i.imageList_PanelsToolBar.Images[11];
            OptionsButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);
            OptionsButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null);

            // The home button has no permission check and is always shown.
            HomeButton.Image = i.imageList_PanelsToolBar.Images[4];
            HomeButton.Visible = true;

            ChartButton.Image = i.imageList_PanelsToolBar.Images[1];
            ChartButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_CHART", null);
            ChartButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_CHART", null);

            AlertsButton.Image = i.imageList_PanelsToolBar.Images[0];
            AlertsButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_ALERTS", null);
            AlertsButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_ALERTS", null);

            // The three quote buttons share the FUNCTION_QUOTES permission. Likewise, four buttons
            // further down share FUNCTION_SHOW_ORDERS and two share FUNCTION_ACCOUNTS.
            PanelsToolBarButton4.Image = i.imageList_PanelsToolBar.Images[3];
            PanelsToolBarButton4.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            PanelsToolBarButton4.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);

            PanelsToolBarButton5.Image = i.imageList_PanelsToolBar.Images[16];
            PanelsToolBarButton5.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            PanelsToolBarButton5.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);

            PanelsToolBarButton6.Image = i.imageList_PanelsToolBar.Images[14];
            PanelsToolBarButton6.Visible = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);
            PanelsToolBarButton6.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_QUOTES", null);

            Level2Button.Image = i.imageList_PanelsToolBar.Images[26];
            Level2Button.Visible = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);
            Level2Button.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_LEVEL2", null);

            NewsButton.Image = i.imageList_PanelsToolBar.Images[6];
            NewsButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_NEWS", null);
            NewsButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_NEWS", null);

            PanelsToolBarButton9.Image = i.imageList_PanelsToolBar.Images[17];
            PanelsToolBarButton9.Visible = App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
            PanelsToolBarButton9.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);

            ChatButton.Image = i.imageList_PanelsToolBar.Images[18];
            ChatButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_CHAT", null);
            ChatButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_CHAT", null);

            LockButton.Image = i.imageList_PanelsToolBar.Images[27];
            LockButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);
            LockButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_LOCK", null);

            PanelsToolBarButton12.Image = i.imageList_PanelsToolBar.Images[8];
            PanelsToolBarButton12.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            PanelsToolBarButton12.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);

            PanelsToolBarButton13.Image = i.imageList_PanelsToolBar.Images[7];
            PanelsToolBarButton13.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null);
            PanelsToolBarButton13.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_SHOW_POSITIONS", null);

            OrdersButton.Image = i.imageList_PanelsToolBar.Images[10];
            OrdersButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            OrdersButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);

            OrdersGridButton.Image = i.imageList_PanelsToolBar.Images[12];
            OrdersGridButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            OrdersGridButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);

            PanelsToolBarButton16.Image = i.imageList_PanelsToolBar.Images[9];
            PanelsToolBarButton16.Visible = App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);
            PanelsToolBarButton16.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_TRADING", null);

            AccountsButton.Image = i.imageList_PanelsToolBar.Images[13];
            AccountsButton.Visible = App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);
            AccountsButton.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_ACCOUNTS", null);

            // Like the home button, this one is always visible and has no IsAccess setting.
            AccessOnlyButton.Image = i.imageList_PanelsToolBar.Images[2];
            AccessOnlyButton.Visible = true;

            GroupsToolBarButton2.Image = i.imageList_PanelsToolBar.Images[28];
            GroupsToolBarButton2.Visible = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);
            GroupsToolBarButton2.IsAccess = App.MultiDataCache.isAllowed("FUNCTION_SHOW_ORDERS", null);

            // The action toolbar starts disabled. UpdateToolBars enables it once it is given a
            // non-null panel.
            setToolBarEnability(toolBar_Action, false);

            TopToolStripPanel.ResumeLayout(false);
            TopToolStripPanel.Visible = true;
        }

        public void ModalState(bool state)
        {
        }

        /// <summary>
        /// Enables the action toolbar when a panel is given and disables it for null, so its
        /// buttons are usable only while there is a panel to act on.
        /// </summary>
        public virtual void UpdateToolBars(com.bravoro.zendetro.controls.panels.ApplicationPanelNew panel)
        {
            if (panel == null)
            {
                setToolBarEnability(toolBar_Action, false);
            }
            else
            {
                setToolBarEnability(toolBar_Action, true);
            }
        }
        /// <summary>
        /// Runs once to finish the toolbars. It calls InitToolbars first, because that inserts the
        /// lookups and sets the Tags that the later steps read. It then loads the buffered names,
        /// gathers the strips, localizes them and builds the colour menu.
        /// </summary>
        private void RegisterToolStrips()
        {
            InitToolbars();
            // The names gathered before the lookups existed are loaded with a clear, and then the
            // buffers are emptied so they are not loaded again. A fill's selection is no pick made
            // by the user, so isPanelVisible keeps it from being broadcast.
            isPanelVisible = true;
            instrumentLookup.AddItemsWithClear(symbolNames.ToArray(), true, null);
            symbolNames.Clear();
            accountGroupLookup.AddItemsWithClear(accountNames.ToArray(), true, null);
            accountNames.Clear();
            isPanelVisible = false;
            // The list is rebuilt from scratch on each call. The Contains checks keep a strip from
            // being listed twice, so each strip gets one entry in the menu that PopulateStripMenu
            // builds.
            controlsToToggle = new System.Collections.ArrayList();
            foreach (Control c in TopStripPanel.Controls)
            {
                CustomToolStrip toolStrip = c as CustomToolStrip;
                if (toolStrip != null && !controlsToToggle.Contains(toolStrip))
                {
                    controlsToToggle.Add(toolStrip);
                }
            }
            foreach (Control c in BottomStripPanel.Controls)
            {
                CustomToolStrip toolStrip = c as CustomToolStrip;
                if (toolStrip != null && !controlsToToggle.Contains(toolStrip))
                {
                    controlsToToggle.Add(toolStrip);
                }
            }
            foreach (Control c in LeftStripPanel.Controls)
            {
                CustomToolStrip toolStrip = c as CustomToolStrip;
                if (toolStrip != null && !controlsToToggle.Contains(toolStrip))
                {
                    controlsToToggle.Add(toolStrip);
                }
            }
            foreach (Control c in RightStripPanel.Controls)
            {
                CustomToolStrip toolStrip = c as CustomToolStrip;
                if (toolStrip != null && !controlsToToggle.Contains(toolStrip))
                {
                    controlsToToggle.Add(toolStrip);
                }
            }
            // Localization pass over the gathered strips. Item tooltips come from string item
            // Tags, and the strip's title comes from its own string Tag.
            for (int stripIndex = 0; stripIndex < controlsToToggle.Count; stripIndex++)
            {

                CustomToolStrip toolstrip_ = (CustomToolStrip)controlsToToggle[stripIndex];
                if (toolstrip_ != null)
                {
                    for (int idx = 0; idx < toolstrip_.Items.Count; idx++)
                    {
                        // Only string Tags are treated as resource keys. The int Tags of the tic
                        // type buttons, and items with no Tag, keep whatever tooltip they already
                        // had. For buttons wired to the click handlers below, the same string
                        // serves both as the tooltip key and as the command sent to TradePanel.
                        Object toolTipObj_ = toolstrip_.Items[idx].Tag;
                        if (toolTipObj_ != null && toolTipObj_ is String)
                        {
                            toolstrip_.Items[idx].ToolTipText = Resources.getResource((string)toolTipObj_);
                        }
                    }
                    // The strip's Tag is also read by PopulateStripMenu, which casts it to string
                    // for the menu text. Strips without a string Tag are not renamed here.
                    String localizationKey_ = toolstrip_.Tag as String;
                    if (localizationKey_ != null)
                    {
                        toolstrip_.Text = Resources.getResource(localizationKey_);
                    }
                }

            }
            // InitColorMenu runs last. The existing note on OnSymbolsSelectionChanged relies on it
            // setting the colour link that the selection handlers read.
            GroupsToolBarButton1.ToolTipText = Resources.getResource("linking.colormenu.tool");
            InitColorMenu();
        }
        /// <summary>
        /// Enables connection-dependent buttons from a state code. 0 enables only
        /// MainToolBarButton4. 1 disables MainToolBarButton4 and enables MainToolBarButton5,
        /// MainToolBarButton7 and ActionToolBarButton2 and 3. Any other value disables all five.
        /// </summary>
        public void _change_EnableControlByConnection(int what)
        {
            MainToolBarButton4.Enabled = what == 0;
            MainToolBarButton5.Enabled = what == 1;
            MainToolBarButton7.Enabled = MainToolBarButton5.Enabled;
            ActionToolBarButton2.Enabled = MainToolBarButton5.Enabled;
            ActionToolBarButton3.Enabled = MainToolBarButton5.Enabled;
        }
        /// <summary>
        /// Has the CancelEventArgs signature of a menu Opening handler. It rebuilds the toolbar
        /// menu from controlsToToggle on each call, so it relies on RegisterToolStrips having
        /// filled that list. Each entry carries its strip in Tag, is checked when the strip is
        /// visible, and is handled by OnToolBarItemClick.
        /// </summary>
        private void PopulateStripMenu(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip cms = sender as ContextMenuStrip;
            if (cms != null)
            {
                cms.Items.Clear();
                for (int idx = 0; idx < controlsToToggle.Count; idx++)
                {
                    CustomToolStrip ctrl = (CustomToolStrip)controlsToToggle[idx];
                    CustomToolStripMenuItem mi = new CustomToolStripMenuItem();
                    mi.Text = Resources.getResource((string)ctrl.Tag);
                    mi.Tag = ctrl;
                    mi.Checked = ctrl.Visible;
                    cms.Items.Add(mi);
                    mi.Click += new EventHandler(OnToolBarItemClick);
                    // The groups controller strip's entry stays in the menu but is shown only when
                    // Utils.useLinking is set.
                    if (ctrl != null && (string)ctrl.Tag == "toolbar.groups_controller")
                    {
                        mi.Visible = com.bravoro.zendetro.util.Utils.useLinking;
                    }
                }
            }
        }
        /// <summary>
        /// Forwards the button's Tag as a string to TradePanel. If no TradePanel instance exists,
        /// the click is ignored. The same pattern is used by the panels, lines, chart type, windows
        /// and action handlers below.
        /// </summary>
        private void OnMainToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.MainToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }

        public void tb_panels_Click(object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.PanelsToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }
        private void OnLinesToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.LinesToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one passes the Tag as an int, which is why InitToolbars
        /// stores ints for the tic type buttons.
        /// </summary>
        private void OnTicTypeToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.TicTypeToolBarClick((int)((CustomToolStripButton)sender).Tag, this);
            }
        }
        private void OnChartTypeToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.ChartTypeToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }
        private void OnWindowsToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.WindowsToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }
        private void OnActionToolBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.ActionToolBarClick(((CustomToolStripButton)sender).Tag.ToString(), this);
            }
        }
        /// <summary>
        /// This handler also skips buttons with a null Tag, and builds the string by concatenating
        /// the Tag with an empty string.
        /// </summary>
        private void OnChartActionsBarClick(Object sender, System.EventArgs e)
        {
            if (sender is CustomToolStripButton && TradePanel.TradePanelInstance != null && ((CustomToolStripButton)sender).Tag != null)
            {
                TradePanel.TradePanelInstance.ChartActionsBarClick("" + ((CustomToolStripButton)sender).Tag, this);
            }
        }
        private void OnUnusedClick(Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Decides whether link index l matches the current colour link held in
        /// GroupsToolBarButton1.Tag. It returns false if no link is set, or if either l or the
        /// current link is 1. A current link of 0 matches any other l. Otherwise the two values
        /// must be equal: with a current link of 3, l = 3 gives true and l = 4 gives false.
        /// </summary>
        public bool isLinked(int l)
        {
            if (GroupsToolBarButton1.Tag == null)
                return false;
            int index = (int)GroupsToolBarButton1.Tag;

            if (l == 1 || index == 1)
                return false;
            if (index == 0)
                return true;
            return l == index;
        }

        private void OnSymbolsSelectionChanged(String symbol)
        {
            // Only a pick made by the user in the toolbar lookup is passed on; changes made
            // through changeLookupSymbol, and the fills at start (before InitColorMenu sets the
            // colour link that the cast reads), arrive with isPanelVisible set and stop here.
            if (!isPanelVisible && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.changeSymbolLinked(null, instrumentLookup.SelectedItems, (int)GroupsToolBarButton1.Tag);
            }
        }
        private void OnAccountsSelectionChanged(String symbol)
        {
            // Mirrors OnSymbolsSelectionChanged for accounts.
            if (!isPanelVisible && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.changeAccountLinked(null, accountGroupLookup.SelectedItems, (int)GroupsToolBarButton1.Tag);
            }
        }
        /// <summary>
        /// Setting SelectedItems can raise the lookup's selection event. Callers that must not
        /// broadcast the change go through changeLookupSymbol instead.
        /// </summary>
        private void SetSymbolsLookupText(String symbol)
        {
            instrumentLookup.SelectedItems = symbol;
        }
        private void SetAccountsLookupText(String account)
        {
            accountGroupLookup.SelectedItems = account;
        }
        /// <summary>
        /// Shows a symbol chosen elsewhere in the toolbar lookup. isPanelVisible is set for the
        /// duration so the resulting selection event is not sent back to TradePanel, then cleared
        /// so later user picks pass through again.
        /// </summary>
        public void changeLookupSymbol(String symbol)
        {
            isPanelVisible = true;
            SetSymbolsLookupText(symbol);
            isPanelVisible = false;
        }
        /// <summary>
        /// Account counterpart of changeLookupSymbol, with the same flag handling around the
        /// update.
        /// </summary>
        public void changeLookupAccount(String account)
        {
            isPanelVisible = true;
            SetAccountsLookupText(account);
            isPanelVisible = false;
        }
        /// <summary>
        /// Opens the colour link menu at the mouse position. Its items are handled by
        /// OnColorMenuItemClick.
        /// </summary>
        private void OnColorLinkButtonClick(Object sender, System.EventArgs e)
        {
            PanelContextMenu.Show(Cursor.Position);
        }
        /// <summary>
        /// Copies the chosen item's image and Tag onto the link button. That Tag becomes the link
        /// index read by isLinked and cast to int by the selection handlers, so each menu item is
        /// expected to carry an int Tag.
        /// </summary>
        private void OnColorMenuItemClick(Object sender, System.EventArgs e)
        {
            CustomToolStripMenuItem mnu = (CustomToolStripMenuItem)sender;
            GroupsToolBarButton1.Image = mnu.Image;
            GroupsToolBarButton1.Tag = mnu.Tag;
        }
        /// <summary>
        /// Sets the link index directly. The image is copied only when colorLink is below the
        /// menu's item count, but the Tag is always set. For example, with 5 items, colorLink 7
        /// leaves the image unchanged and stores 7.
        /// </summary>
        public void SetColorLink(int colorLink)
        {
            if (colorLink < PanelContextMenu.Items.Count)
            {
                GroupsToolBarButton1.Image = PanelContextMenu.Items[colorLink].Image;
            }
            GroupsToolBarButton1.Tag = colorLink;
        }
    }
}
