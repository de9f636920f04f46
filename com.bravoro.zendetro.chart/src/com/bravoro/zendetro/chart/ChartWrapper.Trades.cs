/*
 * Restores toolbar layout from XML and routes toolbar and menu clicks to the inner chart.
 * Bar-count and period changes are forwarded to the chart state, and script, tester and amount
 * events are exposed to outside listeners. Orders, positions, events and news are turned into
 * markers on the chart. Each trade method filters with IsOrderOnChart, then moves to the UI thread
 * with BeginInvoke before building a TradeMarker; removals swap the open marker for a closed one.
 * MoveTo and ConnectLine turn bar indexes into screen points by scrolling until the bar is
 * visible, and the Object* methods pass straight through to PropertyProviderMain.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using App.Studies;
using App.Studies.Stick;
using Indicators;
using MarkerPresets;
using Protocol;

namespace com.bravoro.zendetro.chart
{
	public partial class ChartWrapper : Panel, com.bravoro.zendetro.util.IChartProvider, com.bravoro.zendetro.util.IGraphObjectProvider, IQuoteListener
	{
        /// <summary>
        /// The getter returns the stored flag rather than reading the panels back, and the setter
        /// applies one value to all four docking sides at once.
        /// </summary>
        public bool ShowToolbars
        {
            get { return toolbarVisible; }
            set
            {
                toolbarVisible = value;

                toolStripContainer.TopToolStripPanelVisible = toolbarVisible;
                toolStripContainer.BottomToolStripPanelVisible = toolbarVisible;
                toolStripContainer.LeftToolStripPanelVisible = toolbarVisible;
                toolStripContainer.RightToolStripPanelVisible = toolbarVisible;
            }
        }

        #region load toolbars

        /// <summary>
        /// Rebuilds all four docking panels from the child elements of root; layout is suspended
        /// first so the panels lay out once at the end instead of after every removed or added
        /// strip.
        /// </summary>
        private void LoadToolbars(System.Xml.XmlElement root)
        {
            toolStripContainer.TopToolStripPanel.SuspendLayout();
            toolStripContainer.RightToolStripPanel.SuspendLayout();
            toolStripContainer.BottomToolStripPanel.SuspendLayout();
            toolStripContainer.LeftToolStripPanel.SuspendLayout();

            // Only the calls inside the switch below run between this clearing and the sorts, so
            // the per-side lists are refilled there before they are sorted and added back to the
            // panels.
            toolStripContainer.TopToolStripPanel.Controls.Clear();
            toolStripContainer.RightToolStripPanel.Controls.Clear();
            toolStripContainer.BottomToolStripPanel.Controls.Clear();
            toolStripContainer.LeftToolStripPanel.Controls.Clear();
            topToolStrips.Clear();
            rightToolStrips.Clear();
            bottomToolStrips.Clear();
            leftToolStrips.Clear();

            System.Xml.XmlNode panel = null;

            // Child elements with other names are skipped. Each recognised element needs visible,
            // dock, itemsVisibility, x and y attributes: a missing one makes Attributes[...]
            // return null and .Value throw, and text that does not parse makes bool.Parse or
            // int.Parse throw FormatException.
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                panel = root.ChildNodes[i];
                switch (panel.Name)
                {
                    case "graphToolPanel":
                        // Control.Visible also reports false while a parent is hidden, so the
                        // wanted visibility is kept separately in toolStripVisibility.
                        GraphToolPanel.Visible = bool.Parse(panel.Attributes["visible"].Value);
                        toolStripVisibility[GraphToolPanel] = bool.Parse(panel.Attributes["visible"].Value);
                        ResolveToolbarDock(GraphToolPanel, int.Parse(panel.Attributes["dock"].Value), false);
                        ToolbarItemsVisibility(GraphToolPanel, panel.Attributes["itemsVisibility"].Value, false);
                        // Location is set after the dock side is resolved, so x and y are applied
                        // to the strip in its final panel.
                        GraphToolPanel.Location = new Point(int.Parse(panel.Attributes["x"].Value), int.Parse(panel.Attributes["y"].Value));
                        break;
                    case "graphMiscPanel":
                        GraphMiscPanel.Visible = bool.Parse(panel.Attributes["visible"].Value);
                        toolStripVisibility[GraphMiscPanel] = bool.Parse(panel.Attributes["visible"].Value);
                        ResolveToolbarDock(GraphMiscPanel, int.Parse(panel.Attributes["dock"].Value), false);
                        ToolbarItemsVisibility(GraphMiscPanel, panel.Attributes["itemsVisibility"].Value, false);
                        GraphMiscPanel.Location = new Point(int.Parse(panel.Attributes["x"].Value), int.Parse(panel.Attributes["y"].Value));
                        break;
                    case "graphVisualTradingPanel":
                        GraphVisualTradingPanel.Visible = bool.Parse(panel.Attributes["visible"].Value);
                        toolStripVisibility[GraphVisualTradingPanel] = bool.Parse(panel.Attributes["visible"].Value);
                        ResolveToolbarDock(GraphVisualTradingPanel, int.Parse(panel.Attributes["dock"].Value), false);
                        ToolbarItemsVisibility(GraphVisualTradingPanel, panel.Attributes["itemsVisibility"].Value, false);
                        GraphVisualTradingPanel.Location = new Point(int.Parse(panel.Attributes["x"].Value), int.Parse(panel.Attributes["y"].Value));
                        break;
                }
            }

            // Top and bottom strips are ordered with a horizontal comparer and left and right
            // strips with a vertical one, so the Controls.Add calls below add them in that sorted
            // order.
            HorToolsripComparer horComparer = new HorToolsripComparer();

            topToolStrips.Sort(horComparer);
            bottomToolStrips.Sort(horComparer);

            VertToolStripComparer vertComparer = new VertToolStripComparer();

            leftToolStrips.Sort(vertComparer);
            rightToolStrips.Sort(vertComparer);

            for (int i = 0; i < topToolStrips.Count; i++)
            {
                toolStripContainer.TopToolStripPanel.Controls.Add(topToolStrips[i]);
            }
            for (int i = 0; i < rightToolStrips.Count; i++)
            {
                toolStripContainer.RightToolStripPanel.Controls.Add(rightToolStrips[i]);
            }
            for (int i = 0; i < bottomToolStrips.Count; i++)
            {
                toolStripContainer.BottomToolStripPanel.Controls.Add(bottomToolStrips[i]);
            }
            for (int i = 0; i < leftToolStrips.Count; i++)
            {
                toolStripContainer.LeftToolStripPanel.Controls.Add(leftToolStrips[i]);
            }
            
            // ResumeLayout performs the layout that was held back while the strips were removed
            // and re-added.
            toolStripContainer.TopToolStripPanel.ResumeLayout();
            toolStripContainer.RightToolStripPanel.ResumeLayout();
            toolStripContainer.BottomToolStripPanel.ResumeLayout();
            toolStripContainer.LeftToolStripPanel.ResumeLayout();
        }

        #endregion

        #region menu click handlers

        /// <summary>
        /// The chart type is chosen by the clicked item's display Text, whereas the chart action
        /// and lines tool handlers below key on Name, so renaming a menu caption changes what
        /// changeChartType receives.
        /// </summary>
        private void OnChartTypeClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            changeChartType(e.ClickedItem.Text);
        }

        /// <summary>
        /// Passes the original sender and arguments through unchanged, so actionPerformedTrade sees
        /// the clicked item itself.
        /// </summary>
        private void OnTradeActionClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            actionPerformedTrade(sender, e); 
        }

        private void OnChartActionClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            applyChartAction(e.ClickedItem.Name);
        }

        private void OnLinesToolClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            addLinesTool(e.ClickedItem.Name);
        }

        #endregion menu click handlers

        #region range changing event handlers

        /// <summary>
        /// A SelectedPeriod of -1 leaves Period unchanged and rebuilds the chart's tic type menu
        /// instead; any other value is assigned to Period.
        /// </summary>
        private void OnPeriodChanged(object sender, EventArgs e)
        {
            if (chartSession.SelectedPeriod == -1)
            {
                chart.BuildTicTypeMenu();
            }
            else
            {
                Period = chartSession.SelectedPeriod;
            }
        }

        /// <summary>
        /// The selection length is read before the chart ranges change. MAX_RANGE takes
        /// SelectionEnd with a floor of 5, so an end of 3 gives 5 and an end of 40 gives 40.
        /// NSTEP_VALUE takes the old length only when it is at least 5, so a length of 3 leaves it
        /// as it was.
        /// </summary>
        private void OnBarCountChanged(object sender, EventArgs e)
        {
            int oldMaxBarcount = chartState.SelectionLength;
            // While the flag is set, OnDataChanged does nothing, so the Refresh below cannot
            // trigger SetCurrentBarsValue partway through the update.
            refreshSuppressed = true;
            if (chart.MAX_RANGE != chartState.SelectionEnd)
            {
                if (chartState.SelectionEnd >= 5)
                {
                    chart.MAX_RANGE = chartState.SelectionEnd;
                }
                else
                {
                    chart.MAX_RANGE = 5;
                }
            }
            if (oldMaxBarcount >= 5 && chart.NSTEP_VALUE != oldMaxBarcount)
            {
                chart.NSTEP_VALUE = oldMaxBarcount;
            }
            this.Refresh();
            refreshSuppressed = false;

            // With the flag cleared again, this call runs SetCurrentBarsValue once the new ranges
            // are in place.
            OnDataChanged(null, null);
        }


        /// <summary>
        /// Does nothing while refreshSuppressed is set or while no chartState exists.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            if (!refreshSuppressed)
            {
                if (chartState != null)
                {
                    chartState.SetCurrentBarsValue();
                }
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Always passes ScriptLookupMode.CODE. Nothing happens when no handler is subscribed.
        /// </summary>
        public void OnGenerateScript(ChartAlert alert, String text, String lang)
        {
            if (generateScriptHandlers != null)
                generateScriptHandlers(alert, ScriptLookupMode.CODE, text, lang);
        }

        private void InvokeEditScript(ScriptLookupMode mode, String item)
        {
            if (editScriptHandlers != null)
                editScriptHandlers(mode, item);
        }

        #endregion

        /// <summary>
        /// The custom accessors keep subscribers in editScriptHandlers. Adding the same delegate
        /// twice makes it run twice, and removing a delegate that was never added has no effect.
        /// </summary>
        public event ScriptHandler EditScript
        {
            add { editScriptHandlers += value; }
            remove { editScriptHandlers -= value; }
        }

        public event GenerateScriptHandler GenerateScript
        {
            add { generateScriptHandlers += value; }
            remove { generateScriptHandlers -= value; }
        }

        public void ShowTesterControlPanel(bool visible)
        {
            chart.showTesterControlPanel(visible);
        }

        public void SetDebuggingMode(bool isDebugging)
        {
            chart.setDebuggingMode(isDebugging);
        }

        public bool IsRealDataTesting()
        {
            return chart.IsMoving;
        }

        /// <summary>
        /// NeedRun subscribers are stored in loadedHandler and NeedStop subscribers in
        /// closedHandler; OnNeedRun and OnNeedStop raise them.
        /// </summary>
        public event EventHandler NeedRun
        {
            add { loadedHandler += value; }
            remove { loadedHandler -= value; }
        }

        public event EventHandler NeedStop
        {
            add { closedHandler += value; }
            remove { closedHandler -= value; }
        }

        /// <summary>
        /// Raises with this as sender and null rather than EventArgs.Empty as arguments, so
        /// handlers must not dereference e.
        /// </summary>
        public void OnNeedRun()
        {
            if (loadedHandler != null)
            {
                loadedHandler(this, null);
            }
        }

        public void OnNeedStop()
        {
            if (closedHandler != null)
            {
                closedHandler(this, null);
            }
        }

        public bool AllowRealTimeTesting
        {
            get
            {
                return chart.getRealtimeAllowed();
            }
            set
            {
                chart.setRealTimeAllowed(value);
            }
        }

        /// <summary>
        /// Reads the selection from the first series cast to BarSeries: X holds SelectionStart and
        /// Y holds SelectionEnd. Point.Empty is returned when the chart reports that bar selection
        /// is not allowed.
        /// </summary>
        public System.Drawing.Point GetSelection()
        {
            if (!chart.selectedBarAllowed())
            {
                return System.Drawing.Point.Empty;
            }
            return new Point(((BarSeries)chart.getSeries()[0]).SelectionStart, ((BarSeries)chart.getSeries()[0]).SelectionEnd);
        }

        /// <summary>
        /// An ActiveBar of -1 clears the highlighted bar, and Refresh repaints without it.
        /// SetActiveBar below sets the same field but does not repaint.
        /// </summary>
        public void ClearSelectedBar()
        {
            ((BarSeries)chart.getSeries()[0]).ActiveBar = -1;
            Refresh();
        }

        private void RaiseAmountChanged(int amount)
        {
            if (amountChangedHandler != null)
            {
                amountChangedHandler(amount);
            }
        }

        public event AmountCahngedHandler AmountChanged
        {
            add { amountChangedHandler += value; }
            remove { amountChangedHandler -= value; }
        }

        public event EventHandler PropertiesClick
        {
            add { propertiesClickHandlers += value; }
            remove { propertiesClickHandlers -= value; }
        }

        /// <summary>
        /// Raises PropertiesClick with null sender and null arguments, not with the values this
        /// handler received.
        /// </summary>
        private void OnPropertiesClicked(object sender, EventArgs e)
        {
            if (propertiesClickHandlers != null)
            {
                propertiesClickHandlers(null, null);
            }
        }

        /// <summary>
        /// Cash item listeners are notified first, then chartState is given the chart's current
        /// market data when a chartState exists.
        /// </summary>
        private void NotifyChartChanged()
        {
            if (cashItemChangedHandler != null)
            {
                cashItemChangedHandler();
            }
            if (chartState != null)
            {
                chartState.SetData(chart.GetMarketData());
            }
        }

        #region tester menu handlers

        /// <summary>
        /// The sender must be a ToolStripMenuItem with at least seven drop-down items. In test mode
        /// item 0 is hidden and items 1 to 5 are shown; otherwise only item 0 is shown. Item 6 is
        /// hidden in both cases.
        /// </summary>
        private void UpdateMenuVisibility(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            if (chart.TestMode)
            {
                menuItem.DropDownItems[0].Visible = false;
                menuItem.DropDownItems[1].Visible = true;
                menuItem.DropDownItems[2].Visible = true;
                menuItem.DropDownItems[3].Visible = true;
                menuItem.DropDownItems[4].Visible = true;
                menuItem.DropDownItems[5].Visible = true;
                menuItem.DropDownItems[6].Visible = false;
            }
            else
            {
                menuItem.DropDownItems[0].Visible = true;
                menuItem.DropDownItems[1].Visible = false;
                menuItem.DropDownItems[2].Visible = false;
                menuItem.DropDownItems[3].Visible = false;
                menuItem.DropDownItems[4].Visible = false;
                menuItem.DropDownItems[5].Visible = false;
                menuItem.DropDownItems[6].Visible = false;
            }
        }

        /// <summary>
        /// Start and stop share ReloadSeries and differ only by the flag, true for start and false
        /// for stop.
        /// </summary>
        private void OnTesterStartClicked(object sender, EventArgs e)
        {
            chart.ReloadSeries(true);
        }

        /// <summary>
        /// The axis is fixed before the export window opens; the refresh handler below does the
        /// same step without exporting.
        /// </summary>
        private void OnTesterExportClicked(object sender, EventArgs e)
        {
            chart.SetFixedAxis(true);
            ShowExportWindow();
        }

        private void OnTesterStopClicked(object sender, EventArgs e)
        {
            chart.ReloadSeries(false);
        }

        private void OnTesterResetClicked(object sender, EventArgs e)
        {
            chart.ResetSeriesBuffers();
        }

        private void OnTesterRefreshClicked(object sender, EventArgs e)
        {
            chart.SetFixedAxis(true);
        }

        private void OnTesterNextBarClicked(object sender, EventArgs e)
        {
            chart.ShowSelectedBars();
        }

        private void OnTesterNextTickClicked(object sender, EventArgs e)
        {
            chart.ResetValues();
        }

        #endregion

        #region trades

        /// <summary>
        /// Decides whether an order's symbol belongs to this chart. Data receives the matching
        /// ChartData only for an overlaid series (i &gt; 0). For the main series, or with no
        /// GetMarketData() data, it stays null.
        /// </summary>
        private bool IsOrderOnChart(Order order, ref ChartData data)
        {
            if (order == null)
            {
                return false;
            }
            // With no GetMarketData() data the symbol is compared with cashItem instead. A null cashItem
            // means nothing is shown.
            if (chart.GetMarketData() == null)
            {
                return cashItem != null && cashItem.Symbol == order.Symbol;
            }
            // This symbol and the chart's own (not in getDataList) always count as on the chart
            // and leave data null.
            if (order.Symbol == "TEST_INSTRUMENT" || order.Symbol == chart.CashItem.Symbol)
            {
                return true;
            }
            // The first list entry with a matching symbol decides the result. Data is never reset
            // here, so callers must pass it in as null; for example, a match at index 2 sets data
            // to dataList[2], while a match at index 0 leaves it null.
            List<ChartData> dataList = chart.getDataList();
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].CurrentItem.Symbol == order.Symbol)
                {
                    if (i > 0)
                    {
                        data = dataList[i];
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds an open-position marker and, when the position carries a stop-loss, a stop-loss
        /// marker too. Off-chart positions are dropped before any thread switch.
        /// </summary>
        public void addPosition(Position position, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(position, ref data))
            {
                return;
            }
            // BeginInvoke queues this same method on the UI thread and returns at once, so the
            // marker is added later and the on-chart check runs again there.
            if (InvokeRequired)
            {
                BeginInvoke(new PositionRefreshHandler(addPosition), position, refresh);
                return;
            }
            try
            {
                // Kind 3 marks a position; addOrder uses 0, addSLOrder 1 and addTPOrder 2. The two
                // flags after the side come from comparing BuySell and OrderType with fixed codes,
                // and the position menu and profit text are attached.
                TradeMarker marker = new TradeMarker(position.FullOrderId, 3, position.Instrument.FullName, position.Price, position.OpenTime.Ticks, position.Account.ToString(), position.AmountView, position.BuySell == 10000, position.OrderType == 10073, true, position.ProfitExp2, panelContext.positionMenu, position.DataCache, BaseApplication.App.Settings, position.GetFullOperationName(true));
                // Data stays null for the chart's main symbol and holds the overlaid series
                // otherwise, as set by IsOrderOnChart.
                marker.Data = data;
                addTrade(marker);
                if (position.SLOrder != null)
                {
                    // Passes false so the stop-loss does not repaint on its own; the single
                    // Refresh below then covers both markers. We are already on the UI thread, so
                    // addSLOrder does not marshal again.
                    addSLOrder(position, false);
                }
                if (refresh)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or adding a marker is logged with the position id
                // and swallowed, so callers get no failure signal.
                Utils.log("ChartWrapper::addPosition error. Position is:" + position.Id + " " + ex.Message);
            }
        }

        public void addOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(addOrder), order, refresh);
                return;
            }
            try
            {
                // A null FullOrderId becomes an empty id. The profit text is empty and the orders
                // menu is attached.
                TradeMarker marker = new TradeMarker(order.FullOrderId ?? "", 0, order.Instrument.FullName, order.Price, order.UTCDateTime.Ticks, order.Account.ToString(), order.AmountView, order.BuySell == 10000, order.OrderType == 10073, true, "", panelContext.ordersMenu, order.DataCache, BaseApplication.App.Settings, order.GetFullOperationName(true));
                marker.Data = data;
                addTrade(marker);
                if (refresh)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::addOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void addSLOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(addSLOrder), order, refresh);
                return;
            }
            try
            {
                // Does nothing when the order has no stop-loss. Price and time come from the
                // stop-loss order, while account, amount and side come from the parent order, and
                // the operation name is left empty.
                if (order.SLOrder != null)
                {
                    TradeMarker marker = new TradeMarker(order.SLOrder.FullOrderId ?? "", 1, order.Instrument.FullName, order.SLOrder.Price, order.SLOrder.UTCDateTime.Ticks, order.Account.ToString(), order.AmountView, order.BuySell == 10000, true, false, "", panelContext.ordersMenu, order.DataCache, BaseApplication.App.Settings, "");
                    marker.Data = data;
                    addTrade(marker);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::addSLOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void addTPOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(addTPOrder), order, refresh);
                return;
            }
            try
            {
                if (order.TPOrder != null)
                {
                    // Built like the stop-loss marker except for kind 2 and a false value for the
                    // first of the two boolean flags that follow the side.
                    TradeMarker marker = new TradeMarker(order.TPOrder.FullOrderId ?? "", 2, order.Instrument.FullName, order.TPOrder.Price, order.TPOrder.UTCDateTime.Ticks, order.Account.ToString(), order.AmountView, order.BuySell == 10000, false, false, "", panelContext.ordersMenu, order.DataCache, BaseApplication.App.Settings, "");
                    marker.Data = data;
                    addTrade(marker);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::addTPOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void removeSLOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(removeSLOrder), order, refresh);
                return;
            }
            try
            {
                if (order.SLOrder != null)
                {
                    // Removal is keyed only by the stop-loss's FullOrderId, so it must equal the
                    // id the marker was created with.
                    removeTrade(order.SLOrder.FullOrderId);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::removeSLOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void removeTPOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(removeTPOrder), order, refresh);
                return;
            }
            try
            {
                if (order.TPOrder != null)
                {
                    // Removes by the take-profit's FullOrderId; nothing is removed when the order
                    // has no take-profit.
                    removeTrade(order.TPOrder.FullOrderId);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::removeTPOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void removeOrder(Order order, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(order, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new OrderRefreshHandler(removeOrder), order, refresh);
                return;
            }
            try
            {
                // The open marker is removed by id and replaced with a closed copy built from the
                // same order. Orders take their close price from Price, so an order at 1.2000
                // becomes a closed marker that both opens and closes at 1.2000.
                TradeMarker marker = new TradeMarker(order.FullOrderId, 0, order.Instrument.FullName, order.Price, order.UTCDateTime.Ticks, order.Account.ToString(), order.AmountView, order.BuySell == 10000, order.OrderType == 10073, true, "", panelContext.positionMenu, order.DataCache, BaseApplication.App.Settings, "");
                removeTrade(order.FullOrderId);
                marker.Data = data;
                marker.CloseTime = order.CloseTime.Ticks;
                marker.ClosePrice = order.Price;
                addTradeClosed(marker);
                if (refresh)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::removeOrder error. Order is:" + order.Id + " " + ex.Message);
            }
        }

        public void removePosition(Position position, bool refresh)
        {
            ChartData data = null;
            if (!IsOrderOnChart(position, ref data))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new PositionRefreshHandler(removePosition), position, refresh);
                return;
            }
            try
            {
                // Unlike removeOrder, the closed marker keeps ProfitExp2 and takes its close price
                // from ClosePrice, so open and close prices can differ.
                TradeMarker marker = new TradeMarker(position.FullOrderId, 3, position.Instrument.FullName, position.Price, position.OpenTime.Ticks, position.Account.ToString(), position.AmountView, position.BuySell == 10000, position.OrderType == 10073, true, position.ProfitExp2, panelContext.positionMenu, position.DataCache, BaseApplication.App.Settings, "");
                removeTrade(position.FullOrderId);
                marker.Data = data;
                marker.CloseTime = position.CloseTime.Ticks;
                marker.ClosePrice = position.ClosePrice;
                addTradeClosed(marker);
                if (refresh)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                Utils.log("ChartWrapper::removePosition error. position is:" + position.Id + " " + ex.Message);
            }
        }

        #endregion

        #region events and news

        public void addAlert(object alert, bool refresh)
        {
        }

        /// <summary>
        /// Items that are not an Event are ignored silently. The marker is locked, anchored at the
        /// event time, styled from the main property provider, and its caption puts the action and
        /// the description on separate lines.
        /// </summary>
        private void AddEventMarker(object report, bool refresh)
        {
            Event ev = report as Event;
            if (ev != null)
            {
                try
                {
                    EventMarker marker = new EventMarker(chart, 0);
                    marker.isLocked = true;
                    marker.points[0][0] = ev.dateTime.Ticks;
                    marker.points[0][1] = -1d;
                    marker.SetStyle(chart.PropertyProviderMain.GetEventStyle());
                    marker.caption = string.Concat(ev.action, "\n", ev.description);
                    marker.winNum = 0;
                    marker.stickTo = 1;
                    chart.getDrawingObjects().Add(marker);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
                catch (Exception ex)
                {
                    Utils.log("ChartWrapper::Add news error. Event is " + ev.ID + " " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Uses synchronous Invoke, so the calling thread waits until the marker is added, unlike
        /// addNews, which queues with BeginInvoke and returns at once.
        /// </summary>
        public void addEvent(object report, bool refresh)
        {
            if (InvokeRequired)
            {
                Invoke(new ObjectRefreshHandler(AddEventMarker), report, refresh);
                return;
            }
            AddEventMarker(report, refresh);
        }

        /// <summary>
        /// Items that are not News are ignored. The marker is anchored at the news time and price,
        /// and text2 joins NewsId and Id with no separator between them.
        /// </summary>
        private void AddNewsMarker(object item, bool refresh)
        {
            News news = item as News;
            if (news != null)
            {
                try
                {
                    StickChartView marker = new StickChartView(chart, 0);
                    marker.isLocked = true;
                    marker.points[0][0] = news.ITradeTime;
                    marker.points[0][1] = news.ITradePrice;
                    marker.SetStyle(chart.PropertyProviderMain.GetNewsStyle());
                    marker.caption = news.ITradeDescription;
                    marker.winNum = 0;
                    marker.stickTo = 1;
                    marker.text2 = string.Concat(news.NewsId, news.Id);
                    chart.getDrawingObjects().Add(marker);
                    if (refresh)
                    {
                        Refresh();
                    }
                }
                catch (Exception ex)
                {
                    Utils.log("ChartWrapper::Add news error. News is:" + news.Id + ex.Message);
                }
            }
        }

        public void addNews(object news, bool refresh)
        {
            // Checks InvokeRequired on the inner chart rather than on this panel, and marshals
            // through the chart.
            if (chart.InvokeRequired)
            {
                chart.BeginInvoke(new ObjectRefreshHandler(AddNewsMarker), news, refresh);
                return;
            }
            AddNewsMarker(news, refresh);
        }

        #endregion

        [Obsolete("Устаревший метод")]
        public void saveHistoryOnClose(string dirName, string type)
        {
        }

        /// <summary>
        /// Uses the same window and type delete that ObjectsDeleteAll exposes, with -1 for both
        /// arguments, then repaints the chart.
        /// </summary>
        public void ClearAllTools()
        {
            chart.PropertyProviderMain.operateIndicatorObjectDelete(-1, -1);
            chart.Refresh();
        }

        /// <summary>
        /// Acts only when the chart exists, auto-scroll is on and an alert manager is present. The
        /// element is removed on the calling thread, while the alert control's repaint is queued
        /// onto its own thread when needed.
        /// </summary>
        public void RemoveFromAlert(object obj)
        {
            if (chart != null && chart.IsAutoScroll && chartAlertManager != null)
            {
                chartAlertManager.RemoveElement(obj);
                if (chartAlertControl.InvokeRequired)
                {
                    chartAlertControl.BeginInvoke(new MethodInvoker(chartAlertControl.Refresh));
                    return;
                }
                chartAlertControl.Refresh();
            }
        }

        /// <summary>
        /// With save, restores the scroll position and top price that ConnectLine recorded and
        /// resyncs the scroll range; without save it only repaints.
        /// </summary>
        private void ScrollToBar(int firstBar, double firstPrice, bool save)
        {
            if (save)
            {
                scrollBar.Value = firstBar;
                ((ChartGrid)chart.ViewStates[0]).SetMaxValue(firstPrice);
                chart.SyncScrollRange();
                return;
            }
            chart.Refresh();
        }

        /// <summary>
        /// Creates the expert analyzer when it is missing, because both calls below need GetMarketData() to
        /// be non-null.
        /// </summary>
        public void SetDataForStrategyResult(System.Collections.Hashtable hash)
        {
            if (chart.GetMarketData() == null)
            {
                chart.prepareExpertAnalyzer();
            }
            // Runs the indicator calculation before handing it the strategy result table, then
            // repaints.
            chart.GetMarketData().operateIndicatorRun(true);
            chart.GetMarketData().setCalcResult(hash);
            chart.Refresh();
        }

        /// <summary>
        /// Returns the screen point of a bar's price, scrolling the view until that point lies
        /// inside the plot margins, or Point.Empty when the interval is outside the data.
        /// </summary>
        public System.Drawing.Point MoveTo(int interval, bool allowRefresh)
        {
            int iter = 0;
            // Index 2 of GetMarketData() is read below as the price per bar, so its length is the valid
            // bar range.
            if (interval < 0 || interval >= chart.GetMarketData()[2].Length)
            {
                return System.Drawing.Point.Empty;
            }
            int screen_x = 0;
            int screen_y = 0;
            ChartGrid cc = (ChartGrid)chart.ViewStates[0];

            // The margins are computed once before the loop and are not updated while the view
            // scrolls.
            int leftMargin = cc.OriginX + (int)cc.FloatMaxY - 1;
            int rightMargin = cc.Width - cc.PlotHeight - (int)cc.FloatMaxY;
            int topMargin = cc.OriginY;
            int bottomMargin = cc.GetHeight() - cc.TickLength;
            // The counter check at the start of each pass allows at most 101 passes before giving
            // up with the last computed point.
            do
            {
                if (iter > 100)
                {
                    break;
                }
                double price = chart.GetMarketData()[2][interval];
                // Gives pixels per price unit. For example, a height of 400, a tick length of 5
                // and a label height of 15 leave 350 pixels; over a price range of 2.0 that gives
                // 175.
                double multiplier = (float)(cc.GetHeight() - cc.TickLength - 3 * cc.LabelHeight) / (cc.GetMaxValue() - cc.GetMinValue());
                double a = com.bravoro.zendetro.chart.math.ProMath.getYshift(cc.OriginY + cc.GetHeight() - cc.TickLength - cc.LabelHeight, cc.OriginY + 2 * cc.LabelHeight, cc.GetMaxValue(), cc.GetMinValue(), price, multiplier, cc.YZoom);
                if (a < 0)
                {
                    // A negative shift moves on to the next bar recursively with a fresh counter,
                    // and this ends at the last bar, where the range check returns Point.Empty.
                    return MoveTo(interval + 1, allowRefresh);
                }                
                screen_y = cc.YOf(price);

                screen_x = chart.XOf(interval);

                if (screen_x < leftMargin || screen_x >= rightMargin)
                {
                    // Scrolls so the bar sits two bars from the left edge, clamped at 0. For
                    // example, interval 10 sets Value 8 and interval 1 sets Value 0. The scroll
                    // range is brought up to the bars the chart took since it was last set.
                    chart.UpdateScrollBar();
                    scrollBar.Value = interval < 2 ? 0 : interval - 2;
                    // At interval 0 the scroll Value is 0 and the loop ends without resyncing the
                    // scroll range, returning the point computed before scrolling.
                    if (interval == 0)
                    {
                        break;
                    }
                    chart.SyncScrollRange();
                }
                // A bar outside the vertical margins is redrawn so the price scale can adjust: a
                // full Refresh when allowRefresh is set, otherwise only RedrawView.
                if (screen_y < topMargin || screen_y >= bottomMargin)
                {
                    if (allowRefresh)
                    {
                        chart.Refresh();
                    }
                    else
                    {
                        chart.RedrawView();
                    }
                }
                iter++;
            } while (screen_x < leftMargin || screen_x >= rightMargin || screen_y < topMargin || screen_y >= bottomMargin);

            return new Point(screen_x, screen_y);
        }

        public void SetActiveBar(int interval)
        {
            ((BarSeries)chart.getSeries()[0]).ActiveBar = interval;
        }

        /// <summary>
        /// Draws a locked trend line between two bars. Points are added in screen coordinates, so
        /// each bar is scrolled into view with MoveTo before its AddPoint, and the directive is
        /// closed with null only after both points. An out-of-range interval makes MoveTo return
        /// Point.Empty, so (0,0) is added as that end.
        /// </summary>
        public void ConnectLine(int fromInterval, int toInterval, Color color, int stickTo, bool save)
        {
            TrendLine dir = new TrendLine(chart, stickTo);
            dir.isLocked = true;
            dir.mode = Period;
            dir.style = 4;
            dir.width = 2;
            dir.color2 = color.ToArgb();
            chart.prepareDirectiveDrawing(new ChartState(chart, dir));
            // The view is recorded before MoveTo scrolls, so ScrollToBar can put it back when save
            // is set.
            int firstBar = scrollBar.Value;
            double firstPrice = ((ChartGrid)chart.ViewStates[0]).GetMaxValue();
            Point pt = MoveTo(fromInterval, !save);
            chart.getDirectiveInProgress().AddPoint(pt.X, pt.Y);
            Point pt1 = MoveTo(toInterval, !save);
            chart.getDirectiveInProgress().AddPoint(pt1.X, pt1.Y);
            chart.prepareDirectiveDrawing(null);
            ScrollToBar(firstBar, firstPrice, save);
        }

        /// <summary>
        /// Always returns 0 here, so object times pass through unchanged.
        /// </summary>
        private long getServerTimeShift()
        {
           return 0;
        }

        public bool ObjectCreate(
            string name,
            int type,
            int window,
            long time1,
            double price1,
            long time2,
            double price2,
            long time3,
            double price3)
        {      
            // Each of the three anchor times is offset by getServerTimeShift; with the current
            // zero shift a time1 of 1000 stays 1000.
            return chart.PropertyProviderMain.operateIndicatorObjectCreate(name, type, window, time1 + getServerTimeShift(), price1, time2 + getServerTimeShift(), price2, time3 + getServerTimeShift(), price3);
        }

        public int ObjectFind(string name)
        {
            return chart.PropertyProviderMain.getIndicatorObjectWindowIndex(name);
        }

        public bool ObjectDelete(string name)
        {
            return chart.PropertyProviderMain.operateIndicatorObjectDelete(name);
        }

        public int ObjectsTotal(int type)
        {
            return chart.PropertyProviderMain.getIndicatorObjectCountOfType(type);
        }

        public string ObjectName(int index)
        {
            return chart.PropertyProviderMain.getIndicatorObjectAtIndex(index);
        }

        public int ObjectType(string name)
        {
            return chart.PropertyProviderMain.getIndicatorObjectTypeOfName(name);
        }

        /// <summary>
        /// Same provider call as ClearAllTools, but it returns the count from the provider and does
        /// not repaint the chart.
        /// </summary>
        public int ObjectsDeleteAll(int window, int type)
        {
            return chart.PropertyProviderMain.operateIndicatorObjectDelete(window, type);
        }

        public bool ObjectMove(
            string name,
            int point,
            long newTime,
            double newPrice)
        {
            // Moves the anchor with the given point index of the named object to the new time and
            // price.
            return chart.PropertyProviderMain.operateIndicatorObjectChanging(name, point, newTime, newPrice);
        }

        public string ObjectDescription(string name)
        {
            return chart.PropertyProviderMain.getIndicatorObjectDescription(name);
        }

        public bool ObjectSetText(
            string name,
            string text,
            int fontSize,
            string fontName,
            int textColor)
        {
            return chart.PropertyProviderMain.operateIndicatorObjectSetText(name, text, fontSize, fontName, textColor);
        }
    }
}
