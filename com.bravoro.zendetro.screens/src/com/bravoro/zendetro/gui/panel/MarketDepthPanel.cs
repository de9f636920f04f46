/*
 * Builds a market depth panel that shows a level 2 grid for one instrument, with its own vertical
 * scroll bar, and a collapsible trades panel hosted on the right. The constructor calls jbInit to
 * build the context menu and the designer controls, then creates the grid and wires its update,
 * click, drop, header-menu and mouse-wheel events back into handlers here. Scrolling is kept in
 * step both ways: the grid reports its ask and bid heights after each update so the scroll bar's
 * range can be adjusted, and scroll bar or wheel moves push the new position into the grid through
 * SetScroll. Each time the popup menu opens it is rebuilt from the grid's current state, including
 * market maker visibility, monitored MMIDs and monitored prices. Colours and settings round-trip
 * through DynProperty lists and XML, with the grid's own XML nested under a "panel" element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
namespace com.bravoro.zendetro.gui.panel
{
    public class MarketDepthPanel : LinkingCompositPanel
    {
        Splitter splitter2;
        /// <summary>
        /// Right-hand host whose Controls receive the trades panel's panel2; its width is toggled
        /// between 0 and 220 by double-clicking splitter2.
        /// </summary>
        Panel panel5;
        /// <summary>
        /// Scroll bar that drives the grid's scroll position; its Maximum is recomputed from the
        /// grid's ask and bid heights in MarketDepthPanel_OnUpdateTable.
        /// </summary>
        VScrollBar vScrollBar2;
        Level2Panel level2Grid;
        TradesPanel tradesPanel;
        ToolStripMenuItem showNasdMenuItem;
        ToolStripMenuItem showIsldMenuItem;
        ToolStripMenuItem showArcaMenuItem;
        ToolStripMenuItem addMonitorMenuItem;
        ToolStripMenuItem addPriceMonitorMenuItem;
        ToolStripMenuItem removeMonitorMenuItem;
        ToolStripMenuItem removePriceMonitorMenuItem;
        ToolStripMenuItem switchToCenterMenuItem;
        ToolStripMenuItem switchModeMenuItem;
        TextBox totalLbl;
        /// <summary>
        /// Grid whose column header context menu was last requested; show_Popup shows that header
        /// menu once instead of the panel menu and then resets this to null.
        /// </summary>
        AdvancedDataGridView clickedGrid;
        /// <summary>
        /// Search window kept for reuse until it closes, at which point textSearcher_Closed sets
        /// this back to null.
        /// </summary>
        global::NetTrader.controls.screen.TextSearcherScreen textSearcher;

        public MarketDepthPanel(com.bravoro.zendetro.BaseApplication app)
            : base(app)
        {
            // jbInit must run before the rest of the constructor because it creates panel5 and the
            // menu items used below.
            this.Icon = Resources.getIcon("resources.panels.icons.depth.ico");
            jbInit();
            this.VisName = Resources.getResource("panel.level2");
            this.dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;

            // The trades panel is created without being added to its own form; only its panel2 is
            // placed into panel5, and LinkedPanel points it back at this panel.
            tradesPanel = new TradesPanel(app, false);
            this.RightPanelForm = tradesPanel;
            panel5.Controls.Add(tradesPanel.panel2);
            tradesPanel.LinkedPanel = this;

            this._floatState = false;
            Panel problemPanel = new Panel();
            problemPanel.Dock = DockStyle.Fill;
            // The grid takes its vendor id from the first entry of the active connection list, so
            // at least one active connection must exist when this panel is built.
            level2Grid = new Level2Panel(BaseApplication.App.ConnectionList.ActiveConnection[0].OrdersVendorId, instrument);
            level2Grid.Dock = DockStyle.Fill;
            level2Grid.OnUpdateTable += new OnUpdateDelegate(MarketDepthPanel_OnUpdateTable);
            level2Grid.TypesOfItems = singleTypes;
            level2Grid.DropOperation += new Const.OnDropOperation(list1_DropOperation);
            level2Grid.ClickSymbol += new EventHandler(changeToSymbol);
            level2Grid.ClickSymbolPrice += new EventHandler(showDetailsAtLevel);
            level2Grid.GridHeaderContextMenuClick += new EventHandler(onColumnHeaderContextMenuClick);

            level2Grid.MouseWheel += new MouseEventHandler(MarketDepthForm_MouseWheel);

            // The grid menu item's check mark starts in step with the grid's current ShowGrid
            // flag; clickGrid keeps it in step afterwards.
            ToolStripMenuItem ti = GetMenuCommandById("popup.grid");
            if (ti != null)
            {
                ti.Checked = level2Grid.ShowGrid;
            }
            problemPanel.Controls.Add(level2Grid);

            // SmallChange and LargeChange of 1 make arrow clicks and track clicks both move the
            // scroll position by one unit.
            vScrollBar2 = new VScrollBar();
            vScrollBar2.Dock = DockStyle.Right;
            vScrollBar2.SmallChange = 1;
            vScrollBar2.LargeChange = 1;
            problemPanel.Controls.Add(vScrollBar2);

            // The grid and its scroll bar share one fill panel that becomes the main area, while
            // panel5 with the trades view becomes the right area, 220 pixels wide by default.
            this.AddMainPanel(problemPanel);
            this.AddRightPanel(panel5);
            this.RightPanel.collapsePanel.LeftBorder = true;
            this.RightPanel.collapsePanel.RightBorder = true;
            this.MainPanel.collapsePanel.StaticState = true;
            this.MainPanel.collapsePanel.RightBorder = true;
            this.RightPanel.Width = 220;
            // The scroll handler is attached last, after every control has been placed.
            vScrollBar2.Scroll += new ScrollEventHandler(vScrollBar2_Scroll);
        }
        /// <summary>
        /// Designer-style setup of the splitter and the right-hand panel, plus the form's base size
        /// and manual start position; called only from jbInit.
        /// </summary>
        private void InitializeComponent()
        {
            splitter2 = new System.Windows.Forms.Splitter();
            panel5 = new System.Windows.Forms.Panel();
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter2.Location = new System.Drawing.Point(483, 82);
            this.splitter2.MinExtra = 0;
            this.splitter2.MinSize = 0;
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 380);
            this.splitter2.TabIndex = 36;
            this.splitter2.TabStop = false;
            this.splitter2.DoubleClick += new System.EventHandler(this.splitter2_DoubleClick);
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(486, 80);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(220, 382);
            this.panel5.TabIndex = 0;
            this.panel5.Resize += new System.EventHandler(this.panel5_Resize);
            // 
            // MarketDepthForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(650, 462);
            this.Name = "Market Depth";
            this.StartPosition = FormStartPosition.Manual;
        }
        /// <summary>
        /// 	<para>Initializes the custom component.</para>
        /// </summary>
        public override void jbInit()
        {
            // The context menu is built in this order: view mode toggle, recenter, a pair of named
            // separators bracketing the market maker list, the MMID and price monitor items, then
            // the shared menu items from addMenusToEnd, several of which are then hidden.
            InitializeComponent();

            switchModeMenuItem = new ToolStripMenuItem(Resources.getResource("Single_Table"));
            switchModeMenuItem.Click += new EventHandler(switchMode);
            switchModeMenuItem.Checked = true;
            switchModeMenuItem.Visible = true;
            popupMenu1.Items.Add(switchModeMenuItem);

            switchToCenterMenuItem = new ToolStripMenuItem(Resources.getResource("SwithcToCenter"));
            switchToCenterMenuItem.Click += new EventHandler(switchToCenter);
            popupMenu1.Items.Add(switchToCenterMenuItem);

            ToolStripSeparator t = new ToolStripSeparator();
            // The separators are given names so updatePopupMenu can look them up by key and
            // rebuild the items between them on every opening.
            t.Name = "firstToolStripSeparator";
            popupMenu1.Items.Add(t);
            t = new ToolStripSeparator();
            t.Name = "secondToolStripSeparator";
            popupMenu1.Items.Add(t);

            addMonitorMenuItem = new ToolStripMenuItem(Resources.getResource("level2.popup.addMonitor"));
            addMonitorMenuItem.Click += new EventHandler(ToggleMmidMonitor);
            popupMenu1.Items.Add(addMonitorMenuItem);

            // This item's text and Tag are overwritten on each menu opening with the clicked
            // price, so the text set here is only a starting value.
            addPriceMonitorMenuItem = new ToolStripMenuItem(Resources.getResource("level2.popup.addMonitor"));
            addPriceMonitorMenuItem.Click += new EventHandler(addremovePriceMonitor);
            popupMenu1.Items.Add(addPriceMonitorMenuItem);

            removeMonitorMenuItem = new ToolStripMenuItem(Resources.getResource("level2.popup.removeMonitor"));
            popupMenu1.Items.Add(removeMonitorMenuItem);

            removePriceMonitorMenuItem = new ToolStripMenuItem(Resources.getResource("level2.popup.removeMonitor"));
            popupMenu1.Items.Add(removePriceMonitorMenuItem);

            addMenusToEnd(true);
            popupMenu1.Opening += new CancelEventHandler(popupMenu1_Opening);


            // Filter, print, export, clipboard, find, sort, scroll, font, alert, column and
            // grouping commands from the shared menu are hidden for this panel; each lookup is
            // null-checked because the item may not exist.
            ToolStripMenuItem ti = GetMenuCommandById("popup.set_filter");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.printer");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.excel");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.clipboard");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.find");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.sort");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.scrolls");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.font");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.alerts_manager");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.column_manager");
            if (ti != null)
            {
                ti.Visible = false;
            }
            ti = GetMenuCommandById("popup.group_by");
            if (ti != null)
            {
                ti.Visible = false;
            }
        }

        /// <summary>
        /// Flips the grid between single and double grid mode, syncs the menu check, refreshes the
        /// grid, and resets the scroll position: single mode scrolls to level2Grid.AskHeigth,
        /// double mode scrolls to 0. Any exception, including a scroll value outside the scroll
        /// bar's range, is logged rather than thrown.
        /// </summary>
        void switchMode(object sender, EventArgs e)
        {
            try
            {
                if (level2Grid.ViewMode == Level2ViewMode.SingleGrid)
                {
                    level2Grid.ViewMode = Level2ViewMode.DoubleGrid;
                }
                else
                {
                    level2Grid.ViewMode = Level2ViewMode.SingleGrid;
                }
                switchModeMenuItem.Checked = (level2Grid.ViewMode == Level2ViewMode.SingleGrid);
                level2Grid.DoUpdate();

                if (level2Grid.ViewMode == Level2ViewMode.SingleGrid)
                {
                    vScrollBar2.Value = level2Grid.AskHeigth;
                    level2Grid.SetScroll(vScrollBar2.Value);
                }
                else if (level2Grid.ViewMode == Level2ViewMode.DoubleGrid)
                {
                    vScrollBar2.Value = 0;
                    level2Grid.SetScroll(vScrollBar2.Value);
                }
                this.Invalidate();
            }
            catch (Exception err)
            {
                Utils.log("MarketDepthPanel:switchMode " + err.Message);
            }
        }

        /// <summary>
        /// Only acts in single grid mode: rebuilds the single table and scrolls to
        /// level2Grid.AskHeigth; in double grid mode it just repaints.
        /// </summary>
        void switchToCenter(object sender, EventArgs e)
        {
            try
            {
                if (level2Grid.ViewMode == Level2ViewMode.SingleGrid)
                {
                    level2Grid.UpdateSingleTable();
                    vScrollBar2.Value = level2Grid.AskHeigth;
                    level2Grid.SetScroll(vScrollBar2.Value);
                }

                this.Invalidate();
            }
            catch (Exception err)
            {
                Utils.log("MarketDepthPanel:switchToCenter " + err.Message);
            }
        }

        /// <summary>
        /// The grid is refreshed only when it reports NeedsUpdate, so repeated total updates do not
        /// force redundant redraws.
        /// </summary>
        public override void UpdateTotal()
        {
            base.UpdateTotal();
            if (level2Grid.NeedsUpdate)
                level2Grid.DoUpdate();
        }

        public override void populate()
        {
            base.populate();
        }

        /// <summary>
        /// Do all extra operations after connection is restored
        /// </summary>
        public override void ReInitialize()
        {
            // Keeps the current symbol name, clears the stored instrument, then resolves the name
            // again through changeSymbol, which fetches the instrument from the data cache after a
            // reconnect; linked panels are not notified.
            if (instrument != null)
            {
                string siName = instrument.Name;
                _instrument = null;
                changeSymbol(siName, false);
            }
        }

        /// <summary>
        /// Removes the MMID whose name is the clicked item's text; these items are built in
        /// updatePopupMenu with Text and Tag both set to the MMID.
        /// </summary>
        internal virtual void RemoveMmidMonitor(object sender, System.EventArgs e)
        {

            ToolStripMenuItem sMenu = (ToolStripMenuItem)sender;
            level2Grid.MonitorMMIDList.Remove(sMenu.Text);
            level2Grid.DoUpdate();
        }
        internal virtual void ClearMmidMonitors(object sender, System.EventArgs e)
        {
            level2Grid.MonitorMMIDList.Clear();
            level2Grid.DoUpdate();
        }

        /// <summary>
        /// The Tag of each price removal item holds the monitored price as a float, set in
        /// updatePopupMenu.
        /// </summary>
        internal virtual void RemovePriceMonitor(object sender, System.EventArgs e)
        {

            ToolStripMenuItem sMenu = (ToolStripMenuItem)sender;
            level2Grid.RemoveMonitorPrice((float)sMenu.Tag);
            level2Grid.DoUpdate();
        }
        internal virtual void ClearPriceMonitors(object sender, System.EventArgs e)
        {
            level2Grid.MonitorPriceList.Clear();
            level2Grid.DoUpdate();
        }

        /// <summary>
        /// The Tag carries a command prefix followed by the MMID, for example "$$add$$" plus the
        /// name adds it to the monitor list and "$$remove$$" plus the name removes it. A Tag with
        /// neither prefix changes nothing, but the grid is still refreshed.
        /// </summary>
        internal virtual void ToggleMmidMonitor(object sender, System.EventArgs e)
        {
            ToolStripMenuItem sMenu = (ToolStripMenuItem)sender;
            string command = (string)sMenu.Tag;
            if (command.StartsWith("$$add$$"))
            {
                level2Grid.AddToMonitorList(command.Replace("$$add$$", ""));
            }
            else if (command.StartsWith("$$remove$$"))
            {
                level2Grid.MonitorMMIDList.Remove(command.Replace("$$remove$$", ""));
            }
            level2Grid.DoUpdate();
        }
        /// <summary>
        /// The sign of the Tag encodes the action: updatePopupMenu stores the clicked price, for
        /// example 12.5, to add a monitor and its negation, -12.5, to remove one, so a zero price
        /// does nothing but refresh.
        /// </summary>
        internal virtual void addremovePriceMonitor(object sender, System.EventArgs e)
        {
            ToolStripMenuItem sMenu = (ToolStripMenuItem)sender;
            float price = (float)sMenu.Tag;
            if (price > 0f)
            {
                level2Grid.AddMonitorPrice(price);
            }
            else if (price < 0f)
            {
                level2Grid.RemoveMonitorPrice(-price);
            }
            level2Grid.DoUpdate();
        }

        void showNasdMenuItem_Click(object sender, System.EventArgs e)
        {
            // The chained assignment flips the grid's flag and copies the new value into the menu
            // check; the grid is then refreshed and recentred in single grid mode.
            showNasdMenuItem.Checked = level2Grid.ShowNASD = !level2Grid.ShowNASD;
            level2Grid.DoUpdate();
            switchToCenter(null, null);
        }

        void showIsldMenuItem_Click(object sender, System.EventArgs e)
        {
            showIsldMenuItem.Checked = level2Grid.ShowISLD = !level2Grid.ShowISLD;
            level2Grid.DoUpdate();
            switchToCenter(null, null);
        }

        void showArcaMenuItem_Click(object sender, System.EventArgs e)
        {
            showArcaMenuItem.Checked = level2Grid.ShowARCA = !level2Grid.ShowARCA;
            level2Grid.DoUpdate();
            switchToCenter(null, null);
        }
        void popupMenu1_Opening(object sender, CancelEventArgs e)
        {
            updatePopupMenu(sender, e);
        }

        /// <summary>
        /// Rebuilds the dynamic parts of the popup menu just before it opens. First the items
        /// between the two named separators are removed and replaced by one checkable item per
        /// entry in marketMakersVisibility; errors in that part are swallowed so the rest of the
        /// menu still updates. Then the MMID and price monitor add and remove items are set up from
        /// the grid's monitor lists and the last clicked MMID and price.
        /// </summary>
        void updatePopupMenu(object sender, EventArgs e)
        {
            try
            {

                ToolStripSeparator firstToolStripSeparator = (ToolStripSeparator)popupMenu1.Items["firstToolStripSeparator"];
                ToolStripSeparator secondToolStripSeparator = (ToolStripSeparator)popupMenu1.Items["secondToolStripSeparator"];
                int fi = popupMenu1.Items.IndexOf(firstToolStripSeparator);
                int si = popupMenu1.Items.IndexOf(secondToolStripSeparator);
                List<ToolStripItem> removeItems = new List<ToolStripItem>();
                // Items are collected first and removed in a second loop, because removing while
                // walking the index range would shift the later indices.
                for (int i = fi + 1; i < si; i++)
                {
                    removeItems.Add(popupMenu1.Items[i]);
                }
                for (int i = 0; i < removeItems.Count; i++)
                {
                    popupMenu1.Items.Remove(removeItems[i]);
                }
                removeItems.Clear();

                foreach (KeyValuePair<string, bool> m in level2Grid.marketMakersVisibility)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = m.Key;
                    item.Checked = m.Value;
                    item.CheckOnClick = true;
                    item.Click += new EventHandler(mmContextMenu_Click);
                    removeItems.Add(item);
                }
                // Each item is inserted directly after the first separator, so the list appears in
                // reverse order, and the loop stops after indices 0 to 20, so at most 21 market
                // makers are shown; for 30 entries, items 21 to 29 are left out.
                for (int i = 0; i < removeItems.Count; i++)
                {
                    if (i > 20)
                    {
                        break;
                    }
                    popupMenu1.Items.Insert(fi + 1, removeItems[i]);
                }
                // The second separator is shown only when there is at least one market maker
                // entry, even if more entries than were inserted exist.
                secondToolStripSeparator.Visible = removeItems.Count > 0;
                removeItems.Clear();
            }
            catch
            {
            }

            List<string> mMIDsList = level2Grid.MonitorMMIDList;
            removeMonitorMenuItem.DropDownItems.Clear();
            switchModeMenuItem.Checked = (level2Grid.ViewMode == Level2ViewMode.SingleGrid);
            switchToCenterMenuItem.Visible = (level2Grid.ViewMode == Level2ViewMode.SingleGrid);
            // The removal submenu gets an "All" entry followed by one entry per monitored MMID,
            // and is hidden when the list is empty.
            if (mMIDsList.Count > 0)
            {
                ToolStripMenuItem item = new ToolStripMenuItem("All");
                item.Click += new EventHandler(ClearMmidMonitors);
                removeMonitorMenuItem.DropDownItems.Add(item);
                for (int i = 0; i < mMIDsList.Count; i++)
                {
                    item = new ToolStripMenuItem(mMIDsList[i]);
                    item.Tag = mMIDsList[i];
                    item.Click += new EventHandler(RemoveMmidMonitor);
                    removeMonitorMenuItem.DropDownItems.Add(item);
                }
            }
            removeMonitorMenuItem.Visible = mMIDsList.Count > 0;
            string clickedMMID = level2Grid.ClickedMMID;
            // An empty or null clicked MMID hides the add/remove item; otherwise the item's text
            // and Tag are set to add the MMID if it is not yet monitored, or to remove it if it
            // is.
            if (clickedMMID != null && clickedMMID != "")
            {
                {
                    if (!level2Grid.MonitorMMIDList.Contains(clickedMMID))
                    {
                        addMonitorMenuItem.Text = Resources.getResource("level2.popup.addMonitor") + " " + clickedMMID;
                        addMonitorMenuItem.Tag = "$$add$$" + clickedMMID;
                        addMonitorMenuItem.Visible = true;
                    }
                    else
                    {
                        addMonitorMenuItem.Text = Resources.getResource("level2.popup.removeMonitor") + " " + clickedMMID;
                        addMonitorMenuItem.Tag = "$$remove$$" + clickedMMID;
                        addMonitorMenuItem.Visible = true;
                    }
                }
            }
            else
            {
                addMonitorMenuItem.Visible = false;
            }

            // Monitored prices are shown using the instrument's price formatting when an
            // instrument is set, otherwise with four decimals.
            List<float> pricesList = level2Grid.MonitorPriceList;
            removePriceMonitorMenuItem.DropDownItems.Clear();
            if (pricesList.Count > 0)
            {
                {
                    ToolStripMenuItem item = new ToolStripMenuItem("All");
                    item.Click += new EventHandler(ClearPriceMonitors);
                    removePriceMonitorMenuItem.DropDownItems.Add(item);
                    for (int i = 0; i < pricesList.Count; i++)
                    {
                        float ff = pricesList[i];
                        string description = level2Grid.Instrument != null ? level2Grid.Instrument.formatPrice(ff) : ff.ToString("f4");
                        item = new ToolStripMenuItem(description);
                        item.Click += new EventHandler(RemovePriceMonitor);
                        item.Tag = ff;
                        removePriceMonitorMenuItem.DropDownItems.Add(item);
                    }
                }
            }
            removePriceMonitorMenuItem.Visible = pricesList.Count > 0;
            float clickedPrice = level2Grid.ClickedPrice;
            // A clicked price of zero or less hides the price monitor item; for a positive price,
            // ContainsMonitorPrice returning a negative value means it is not yet monitored, so
            // the Tag holds the price to add, otherwise its negation to remove.
            if (clickedPrice > 0f)
            {
                {
                    if (level2Grid.ContainsMonitorPrice(clickedPrice) < 0)
                    {
                        addPriceMonitorMenuItem.Text = Resources.getResource("level2.popup.addMonitor") + " " + (level2Grid.Instrument != null ? level2Grid.Instrument.formatPrice(clickedPrice) : clickedPrice.ToString("f4"));
                        addPriceMonitorMenuItem.Tag = clickedPrice;
                        addPriceMonitorMenuItem.Visible = true;
                    }
                    else
                    {
                        addPriceMonitorMenuItem.Text = Resources.getResource("level2.popup.removeMonitor") + " " + (level2Grid.Instrument != null ? level2Grid.Instrument.formatPrice(clickedPrice) : clickedPrice.ToString("f4"));
                        addPriceMonitorMenuItem.Tag = -clickedPrice;
                        addPriceMonitorMenuItem.Visible = true;
                    }
                    // Returning here skips the final line that hides the price monitor item.
                    return;
                }
            }
            addPriceMonitorMenuItem.Visible = false;
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked when Click is raised, so the item's new check
        /// state is written into the visibility map under the market maker's name; errors are
        /// ignored.
        /// </summary>
        void mmContextMenu_Click(object sender, EventArgs e)
        {
            try
            {
                level2Grid.marketMakersVisibility[((ToolStripMenuItem)sender).Text] = ((ToolStripMenuItem)sender).Checked;
            }
            catch
            {
            }
        }

        /// <summary>
        /// After the base colour dialog handling, the panel's full property list is fed back
        /// through callBack so the new colours reach the grid.
        /// </summary>
        public override void clickColorsSettings(Object s, EventArgs e)
        {
            base.clickColorsSettings(s, e);
            callBack(this.Properties);
        }

        /// <summary>
        /// Toggles the grid's AutoSize and mirrors the result in the sender's check mark when the
        /// sender is a menu item.
        /// </summary>
        public override void clickAutosize(Object s, EventArgs e)
        {
            level2Grid.AutoSize = !level2Grid.AutoSize;
            ToolStripMenuItem mi = s as ToolStripMenuItem;
            if (mi != null)
            {
                mi.Checked = level2Grid.AutoSize;
            }
        }

        /// <summary>
        /// Empty override: choosing sort from this panel has no effect.
        /// </summary>
        public override void clickSort(Object s, EventArgs e)
        {
        }

        /// <summary>
        /// Empty override: choosing scrolls from this panel has no effect.
        /// </summary>
        public override void clickScrolls(object s, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles grid lines on the level 2 grid and mirrors the new state in the sender's check
        /// mark when the sender is a menu item.
        /// </summary>
        public override void clickGrid(Object s, EventArgs e)
        {
            level2Grid.ShowGrid = !level2Grid.ShowGrid;
            ToolStripMenuItem mi = s as ToolStripMenuItem;
            if (mi != null)
            {
                mi.Checked = level2Grid.ShowGrid;
            }
        }

        /// <summary>
        /// Set colors by parameters(Color)
        /// </summary>
        /// <param name="properties">ArrayList (Color)</param>
        public override void setColors(ArrayList properties)
        {
            // Colours are applied in order, so if one property is missing or not an int, the
            // colours set before it stay changed and the rest are skipped, with the error
            // swallowed.
            try
            {
                level2Grid.LayerColor1 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.tair_color1"));
                level2Grid.LayerColor2 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.tair_color2"));
                level2Grid.LayerColor3 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.tair_color3"));
                level2Grid.LayerColor4 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.tair_color4"));
                level2Grid.LayerColor5 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.tair_color5"));
                level2Grid.MonitorColor1 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.monitor_color1"));
                level2Grid.MonitorColor2 = Color.FromArgb((int)DynProperty.getPropValue(properties, "quotes.monitor_color2"));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Get colors of panel properties
        /// </summary>
        /// <param name="group">colors_param</param>
        public override ArrayList getColors(string group)
        {
            // Produces the same seven property keys that setColors reads, each storing the colour
            // as an ARGB int under the given group.
            ArrayList res = new ArrayList();
            res.Add(new DynProperty("quotes.tair_color1", level2Grid.LayerColor1.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.tair_color2", level2Grid.LayerColor2.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.tair_color3", level2Grid.LayerColor3.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.tair_color4", level2Grid.LayerColor4.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.tair_color5", level2Grid.LayerColor5.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.monitor_color1", level2Grid.MonitorColor1.ToArgb(), DynProperty.COLOR, group));
            res.Add(new DynProperty("quotes.monitor_color2", level2Grid.MonitorColor2.ToArgb(), DynProperty.COLOR, group));
            return res;
        }

        /// <summary>
        /// For serialize panel.
        /// </summary>
        /// <returns>Panel description.</returns>
        public override string ToString()
        {
            // This string is also written as the "name" attribute of the XML node produced by
            // XmlSettings.
            return "LEVEL2PANEL";
        }

        /// <summary>
        /// Change symbol of panel.
        /// </summary>
        /// <param name="newName">New symbol name.</param>
        /// <param name="notifyLinked">notify other linked panels.</param>
        public override void changeSymbol(string newName, bool notifyLinked)
        {
            // If the data cache has no instrument for the name, the stored instrument becomes
            // null, and the grid, title and linked panels are left unchanged.
            instrument = FApp.MultiDataCache.getInstrumentByName(newName);
            if (instrument != null)
            {
                level2Grid.Instrument = instrument;
                // The title is prefixed with the company name and a comma when the instrument has
                // one, otherwise it is just the level 2 panel name.
                string s = "";
                if (instrument.getCompanyName().Length > 0)
                {
                    s = instrument.getCompanyName() + ", ";
                }
                VisName = s + Resources.getResource("panel.level2");
                MainPanel.Text = VisName;
                base.changeSymbol(newName, notifyLinked);
            }
        }

        public override void destroy()
        {
            // The grid and each owned sub-panel are released before the base class cleans up the
            // panel itself.
            if (level2Grid != null)
            {
                level2Grid.Dispose();
            }
            if (tradesPanel != null)
            {
                tradesPanel.destroy();
            }
            if (BottomPanelForm != null)
            {
                BottomPanelForm.destroy();
            }
            if (TopPanelForm != null)
            {
                TopPanelForm.destroy();
            }
            base.destroy();
        }




        /// <summary>
        /// All properties of financial instrument panel. 
        /// </summary>
        public override ArrayList Properties
        {
            get
            {
                // Extends the base property list with the grid colours under the "colors_param"
                // group, which callBack and setColors read back.
                ArrayList res = base.Properties;
                res.AddRange(getColors("colors_param"));
                return res;
            }
        }

        /// <summary>
        /// Work of panel parameters
        /// </summary>
        /// <param name="properties">Parameters
        /// </param>
        public override void callBack(ArrayList properties)
        {
            // A missing or non-string "symbol" property raises an exception that is swallowed, and
            // an empty symbol is skipped; in both cases base handling and colour application still
            // run.
            try
            {
                string symName = (string)DynProperty.getPropValue(properties, "symbol");
                if (symName.Length > 0)
                {
                    changeSymbol(symName, false);
                }
            }
            catch (Exception)
            {

            }
            base.callBack(properties);
            this.setColors(properties);
        }

        public override System.Xml.XmlElement XmlSettings
        {
            get
            {
                // The settings node holds the grid's own XML and the stored properties element,
                // and is named with ToString so it can be recognised when loading.
                System.Xml.XmlElement node = XmlSaverLoader.XMLCreator.CreateElement("panel");
                node.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("name"));
                node.AppendChild(level2Grid.XmlSettings);
                node.AppendChild(xmlProperties);
                node.Attributes["name"].Value = ToString();
                return node;
            }
            set
            {
                // The first child element named "properties", after trimming, is kept as the
                // panel's properties; every child element named "Level2" is handed to the grid,
                // provided the grid already exists.
                for (int i = 0; i < value.ChildNodes.Count; i++)
                {
                    if (value.ChildNodes[i].NodeType == System.Xml.XmlNodeType.Element &&
                        value.ChildNodes[i].Name.Trim() == "properties")
                    {
                        xmlProperties = (System.Xml.XmlElement)value.ChildNodes[i];
                        break;
                    }
                }
                for (int i = 0; i < value.ChildNodes.Count; i++)
                {
                    if (value.ChildNodes[i].NodeType == System.Xml.XmlNodeType.Element &&
                        value.ChildNodes[i].Name.Trim() == "Level2" && level2Grid != null)
                    {
                        level2Grid.XmlSettings = (System.Xml.XmlElement)value.ChildNodes[i];
                    }
                }
            }
        }

        /// <summary>
        /// Show popup menu
        /// </summary>
        public override void show_Popup(System.Object sender, System.EventArgs e)
        {
            // A header context menu request from a grid takes precedence once; after showing it,
            // clickedGrid is cleared so the next popup falls back to the panel menu.
            if (clickedGrid != null)
            {
                clickedGrid.ColumnHeaderContextMenu.Show(Cursor.Position);
                clickedGrid = null;
            }
            else
            {
                popupMenu1.Show(Cursor.Position);
            }
        }


        public override void clickFind(Object sender, EventArgs e)
        {
            // A single search window is created and reused; closing it clears the field so the
            // next find creates a new one.
            if (textSearcher == null)
            {
                textSearcher = new global::NetTrader.controls.screen.TextSearcherScreen();
                textSearcher.Closed += new EventHandler(textSearcher_Closed);
                textSearcher.MakeSearch += new EventHandler(textSearcher_MakeSearch);
            }
            textSearcher.Show();

            base.clickFind(sender, e);
        }

        void textSearcher_Closed(object sender, EventArgs e)
        {
            textSearcher = null;
        }

        void textSearcher_MakeSearch(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Resizing the trades host re-runs the panel's own resize handling and repaints it.
        /// </summary>
        void panel5_Resize(object sender, EventArgs e)
        {
            this.OnResize(e);
            this.Invalidate();
        }
        /// <summary>
        /// The scroll event arguments are not used, which lets the mouse-wheel handler call this
        /// with null.
        /// </summary>
        void vScrollBar2_Scroll(object sender, ScrollEventArgs e)
        {
            level2Grid.SetScroll(vScrollBar2.Value);
        }

        void splitter2_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the splitter collapses the trades host to zero width or restores it
            // to 220 pixels.
            if (panel5.Width == 0)
            {
                panel5.Width = 220;
            }
            else
            {
                panel5.Width = 0;
            }
        }

        /// <summary>
        /// Called by the grid after it redraws, with its ask and bid heights. The larger height
        /// sets the scroll range: for askH 5 and bidH 8 the maximum is 8, a current value of 10 is
        /// clamped to 8 first, and Maximum becomes 10; heights of zero or less give Maximum 0. The
        /// value is clamped before Maximum changes so it never lies above the new range.
        /// </summary>
        void MarketDepthPanel_OnUpdateTable(object sender, int askH, int bidH)
        {
            int scrollVal = vScrollBar2.Value;
            int max = askH > bidH ? askH : bidH;
            if (max < 0)
            {
                max = 0;
            }
            if (vScrollBar2.Value > max)
            {
                vScrollBar2.Value = max;
            }
            if (max > 0)
            {
                vScrollBar2.Maximum = max + 2;
            }
            else
            {
                vScrollBar2.Maximum = 0;
            }
            // The grid is re-scrolled only if it was scrolled before this update, so a grid
            // sitting at the top is left alone.
            if (scrollVal > 0)
            {
                level2Grid.SetScroll(vScrollBar2.Value);
            }
        }
        /// <summary>
        /// A null EventArgs is the signal to open the chart; other symbol clicks are ignored here.
        /// </summary>
        void changeToSymbol(object sender, System.EventArgs e)
        {
            if (e == null)
            {
                showChart(null, null);
            }
        }
        /// <summary>
        /// Only PriceClickArgs are handled: the bottom order-entry area is expanded and filled with
        /// the clicked price, volume, route and preferred MMID, and when it hosts a level 2 order
        /// entry panel, its average price is set with four decimals.
        /// </summary>
        void showDetailsAtLevel(object sender, System.EventArgs e)
        {
            PriceClickArgs ea = e as PriceClickArgs;
            if (ea != null)
            {
                if (!BottomPanel.Expanded)
                    BottomPanel.Expanded = true;
                OETemplatesBasisPanel tmpl = BottomPanelForm as OETemplatesBasisPanel;
                if (tmpl != null)
                {
                    Hashtable m = new Hashtable(3);
                    m.Add("dPrice", ea.Price);
                    m.Add("lVolume", ea.MarketAmount);
                    m.Add("bstrMarket", ea.Route);
                    m.Add("bstrPrefMMID", ea.PrefMMID);

                    Level2OrderEntryPanel l2pan = tmpl.oePanel as Level2OrderEntryPanel;
                    if (l2pan != null)
                    {
                        l2pan.AvgPrice = ea.AverageLevel2Price.ToString("f4");
                    }
                    tmpl.SetParams(m);
                }
            }
        }

        /// <summary>
        /// Each 120-unit wheel notch moves one step, with wheel-up lowering the scroll value; for
        /// value 3 and delta 240 the new value is 1. A move that would leave the range 0 to Maximum
        /// is dropped rather than clamped, and deltas under 120 move nothing because of integer
        /// division.
        /// </summary>
        void MarketDepthForm_MouseWheel(object sender, MouseEventArgs e)
        {
            int wheelDelta = e.Delta / 120;
            int scrollVal = vScrollBar2.Value - wheelDelta;
            if (scrollVal > -1 && scrollVal <= vScrollBar2.Maximum)
            {
                vScrollBar2.Value = scrollVal;
                vScrollBar2_Scroll(vScrollBar2, null);
            }
        }

        /// <summary>
        /// Remembers which grid raised the header menu request so show_Popup can show that grid's
        /// header menu instead of the panel menu.
        /// </summary>
        void onColumnHeaderContextMenuClick(object sender, EventArgs e)
        {
            clickedGrid = (AdvancedDataGridView)sender;
        }
    }
}
