/*
 * Builds and manages the chart's three toolbars and forwards chart alerts and order actions to a
 * host context. BuildToolbars fills the tool, main and visual-trading strips with named buttons,
 * wires one shared context menu to every strip and dock panel, and then calls SyncToolbarState to
 * copy chart settings into button states. The toolStripVisibility map is shared state: the menu
 * handlers read and write it, and the toolbars property writes it to XML. Item names double as
 * resource keys and as lookup keys, so SyncToolbarState, ToolbarItemsVisibility and the XML output
 * all depend on the names given in BuildToolbars.
 */
#region

using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.graph.tools;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using ChartElements;
using Protocol;

#endregion

namespace com.bravoro.zendetro.chart
{
    public partial class ChartWrapper : Panel, IChartProvider,
                                        IGraphObjectProvider, IDisposable, IQuoteListener
    {
        #region IChart members

        /// <summary>
        /// Finds the chart object that an alert relation points to and hands it to the relation's
        /// AlertObject wrapped in an AlertObjectDrop, then clears AlertObject. If nothing matches,
        /// AlertObject is left as it was.
        /// </summary>
        private void ApplyAlertObject(AlertObejctRelation alertObj)
        {
            switch (alertObj.ObjectType)
            {
                case AlertObjectType.Instrument:
                    // With no instrument loaded, an Instrument alert is left untouched.
                    if (chart.MyInstrument != null)
                    {
                        if (chart.MyInstrument.Symbol == alertObj.Name)
                        {
                            alertObj.AlertObject.SetObject(new AlertObjectDrop(
                                                               chart.MyInstrument));
                            alertObj.AlertObject = null;
                        }
                        else
                        {
                            // If the alert names a different symbol, the chart data is looked up
                            // by that name and its current item is used instead. A null result
                            // leaves the alert pending.
                            ChartData chartData = chart.GetChart(alertObj.Name);
                            if (chartData != null)
                            {
                                alertObj.AlertObject.SetObject(new AlertObjectDrop(chartData.CurrentItem));
                                alertObj.AlertObject = null;
                            }
                        }
                    }
                    break;
                case AlertObjectType.Ind:
                    // Unlike the Instrument case, MainIndicator is not null-checked here.
                    for (int i = 0; i < chart.MainIndicator.Count; i++)
                    {
                        // Only CustomIndicator entries carry a template name to match, so other
                        // indicator types are skipped.
                        if (chart.MainIndicator[i] is CustomIndicator)
                        {
                            if (((CustomIndicator) chart.MainIndicator[i]).MyTemplate.Name == alertObj.Name)
                            {
                                alertObj.AlertObject.SetObject(
                                    new AlertObjectDrop(chart.MainIndicator[i]));
                                alertObj.AlertObject = null;
                                // Stops at the first indicator whose template name matches.
                                break;
                            }
                        }
                    }
                    break;
                case AlertObjectType.HorLine:
                case AlertObjectType.VertLine:
                case AlertObjectType.Line:
                    // All three line kinds are matched the same way. The tool's ID string is
                    // compared with the string form of the relation's Period, and the loop does
                    // not break after a match.
                    for (int i = 0; i < chart.ChartObjectsCollection.Count; i++)
                    {
                        if (chart.ChartObjectsCollection[i] is IAlertTool)
                        {
                            if (((IAlertTool) chart.ChartObjectsCollection[i]).ID
                                == alertObj.Period.ToString())
                            {
                                alertObj.AlertObject.SetObject(
                                    new AlertObjectDrop(chart.ChartObjectsCollection[i]));
                                alertObj.AlertObject = null;
                            }
                        }
                    }
                    break;
            }
        }

        private void CancelOrder(bool pending, string id)
        {
            // With no panel context, the cancel request is silently dropped.
            if (panelContext != null)
            {
                panelContext.CancelOrder(pending, id);
            }
        }

        private string[] FetchOrderIds(bool pending)
        {
            if (panelContext != null)
            {
                return panelContext.GetOrdersID(pending);
            }
            // Callers get an empty array rather than null when there is no panel context.
            return new string[0];
        }

        private void OpenOrder(Hashtable order)
        {
            // Unlike CancelOrder and FetchOrderIds, this and the next two methods call
            // panelContext without a null guard, so they need it to be set.
            panelContext.OpenOrder(order);
        }

        private void EditOrder(Hashtable order)
        {
            panelContext.EditOrderParams(order);
        }

	
        private void ShowAlert(string message)
        {
            panelContext.ShowMessage("Alert", message, true);
        }

        #endregion

        /// <summary>
        /// Allow you to cancel the screen range selection of the indicator.
        /// </summary>
        public void FinishRange()
        {
            // With no session this does nothing; otherwise it switches range-line drawing off.
            if (chartSession != null)
            {
                chartSession.DrawingRangeLine(false);
            }
        }

        #region private method

        private void BuildToolbars()
        {
            // Layout of the top panel is suspended until the matching ResumeLayout at the end, so
            // adding many items does not trigger a relayout for each one.
            toolStripContainer.TopToolStripPanel.SuspendLayout();

            ShowToolbars = true;
            // Start-up visibility: the main and tools strips are shown and visual trading is
            // hidden. The menu handlers and the XML "visible" attribute read this map, not
            // Control.Visible.
            toolStripVisibility.Add(GraphMiscPanel, true);
            toolStripVisibility.Add(GraphToolPanel, true);
            toolStripVisibility.Add(GraphVisualTradingPanel, false);

            GraphVisualTradingPanel.Visible = false;

            // One context menu serves every strip and every dock panel. Each item's Tag holds the
            // strip it toggles, which is how OnToolbarMenuCheckedChanged and OnToolbarMenuOpening
            // find the target.
            contextMenu = new ContextMenuStrip();
            contextMenu.Opening += new System.ComponentModel.CancelEventHandler(OnToolbarMenuOpening);
            ToolStripMenuItem mi = new ToolStripMenuItem("Main");
            mi.Tag = GraphMiscPanel;
            mi.CheckOnClick = true;
            mi.CheckedChanged += new EventHandler(OnToolbarMenuCheckedChanged);
            contextMenu.Items.Add(mi);
            mi = new ToolStripMenuItem("Tools");
            mi.CheckOnClick = true;
            mi.CheckedChanged += new EventHandler(OnToolbarMenuCheckedChanged);
            mi.Tag = GraphToolPanel;
            contextMenu.Items.Add(mi);
            mi = new ToolStripMenuItem("Visual Trading");
            mi.Tag = GraphVisualTradingPanel;
            mi.CheckOnClick = true;
            mi.CheckedChanged += new EventHandler(OnToolbarMenuCheckedChanged);
            contextMenu.Items.Add(mi);
            // Strips are added to the top panel in this order: tools, then main, then visual
            // trading.
            toolStripContainer.TopToolStripPanel.Controls.Add(GraphToolPanel);
            toolStripContainer.TopToolStripPanel.Controls.Add(GraphMiscPanel);
            toolStripContainer.TopToolStripPanel.Controls.Add(GraphVisualTradingPanel);

            // Each strip has its own click handler, so a button's Name only needs to be unique
            // within its strip.
            GraphToolPanel.ItemClicked +=
                new ToolStripItemClickedEventHandler(OnLinesToolClicked);
            GraphMiscPanel.ItemClicked +=
                new ToolStripItemClickedEventHandler(OnChartActionClicked);
            GraphVisualTradingPanel.ItemClicked +=
                new ToolStripItemClickedEventHandler(OnTradeActionClicked);

            GraphMiscPanel.ContextMenuStrip = contextMenu;
            GraphToolPanel.ContextMenuStrip = contextMenu;
            GraphVisualTradingPanel.ContextMenuStrip = contextMenu;

            toolStripContainer.TopToolStripPanel.ContextMenuStrip = contextMenu;
            toolStripContainer.BottomToolStripPanel.ContextMenuStrip = contextMenu;
            toolStripContainer.LeftToolStripPanel.ContextMenuStrip = contextMenu;
            toolStripContainer.RightToolStripPanel.ContextMenuStrip = contextMenu;

            // Image indices are chosen per button and do not follow the order of the buttons.
            ImageLists il = new ImageLists();
            CustomToolStripButton tsb1;

            #region ToolsRightToolStrip
            tsb1 = new CustomToolStripButton(il.imageList_PanelsToolBar.Images[9]);
            // The Name set on each item is its tooltip resource key, and several are also
            // IndexOfKey keys in SyncToolbarState. Renaming one breaks those lookups.
            tsb1.Name = "chart.view.setOrder";
            GraphVisualTradingPanel.Items.Add(tsb1);

            GraphVisualTradingPanel.Items.Add(new ToolStripSeparator());

            tsb1 = new CustomToolStripButton(il.imageList_PanelsToolBar.Images[7]);
            tsb1.Name = "chart.view.showPositions";
            GraphVisualTradingPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_PanelsToolBar.Images[8]);
            tsb1.Name = "chart.view.showOrders";
            GraphVisualTradingPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_PanelsToolBar.Images[2]);
            tsb1.Name = "chart.view.showEvents";
            GraphVisualTradingPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_PanelsToolBar.Images[6]);
            tsb1.Name = "chart.view.showNews";
            GraphVisualTradingPanel.Items.Add(tsb1);
            #endregion

            #region ToolbarToolStrip

            // Chart-type drop-down. Its items are bar, candle, line, dot, dotline, forest and
            // solid in that order, and its shown image is later swapped by SyncToolbarState.
            CustomToolStripDropDownButton MyDrop = new CustomToolStripDropDownButton();
            MyDrop.Image = il.imageList_ChartTypeToolBar.Images[0];
            MyDrop.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            MyDrop.IsVisability = false;
            MyDrop.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnChartTypeClicked);
            ToolStripMenuItem mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[0]);
            mit.Name = "chart.tool.bar";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[1]);
            mit.Name = "chart.tool.candle";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[2]);
            mit.Name = "chart.tool.line";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[3]);
            mit.Name = "chart.tool.dot";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[4]);
            mit.Name = "chart.tool.dotline";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[5]);
            mit.Name = "chart.tool.forest";
            MyDrop.DropDownItems.Add(mit);
            mit = new ToolStripMenuItem(il.imageList_ChartTypeToolBar.Images[6]);
            mit.Name = "chart.tool.solid";
            MyDrop.DropDownItems.Add(mit);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[0]);
            tsb1.Name = "chart.tools.Line";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[1]);
            tsb1.Name = "chart.tools.horizontal";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[2]);
            tsb1.Name = "chart.tools.vertical";
            GraphToolPanel.Items.Add(tsb1);

            GraphToolPanel.Items.Add(new ToolStripSeparator());

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[6]);
            tsb1.Name = "chart.tools.Fibretr";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[9]);
            tsb1.Name = "chart.tools.FibTz";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[8]);
            tsb1.Name = "chart.tools.FibTga";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[3]);
            tsb1.Name = "chart.tools.FibArc";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[4]);
            tsb1.Name = "chart.tools.FibFan";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[5]);
            tsb1.Name = "chart.tools.FibPhiChannel";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[7]);
            tsb1.Name = "chart.tools.FibSpiral";
            GraphToolPanel.Items.Add(tsb1);

            GraphToolPanel.Items.Add(new ToolStripSeparator());

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[10]);
            tsb1.Name = "chart.tools.AndrewPitchfork";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[13]);
            tsb1.Name = "chart.tools.Polygon";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[14]);
            tsb1.Name = "chart.tools.Rectangle";
            GraphToolPanel.Items.Add(tsb1);

            GraphToolPanel.Items.Add(new ToolStripSeparator());

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[11]);
            tsb1.Name = "chart.tools.text";
            GraphToolPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_DrawingToolBar.Images[12]);
            tsb1.Name = "chart.tools.symbol";
            GraphToolPanel.Items.Add(tsb1);

            // This Name must be set before SyncToolbarState runs, because SyncToolbarState finds
            // the drop-down with IndexOfKey("chart.tool.graphType").
            MyDrop.Name = "chart.tool.graphType";
            GraphMiscPanel.Items.Add(MyDrop);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[7]);
            tsb1.Name = "chart.tool.increaseW";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[8]);
            tsb1.Name = "chart.tool.decreaseW";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[9]);
            tsb1.Name = "chart.tool.zoomin";
            GraphMiscPanel.Items.Add(tsb1);
            tsb1.IsVisability = false;

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[10]);
            tsb1.Name = "chart.tool.zoomout";
            GraphMiscPanel.Items.Add(tsb1);
            tsb1.IsVisability = false;
            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[11]);
            tsb1.Name = "chart.tool.showall";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[12]);
            tsb1.Name = "chart.tool.showcursor";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[15]);
            tsb1.Name = "chart.tool.mode";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[13]);
            tsb1.Name = "chart.tool.showind";
            GraphMiscPanel.Items.Add(tsb1);

            tsb1 = new CustomToolStripButton(il.imageList_ChartTypeToolBar.Images[14]);
            tsb1.Name = "chart.tool.refresh";
            GraphMiscPanel.Items.Add(tsb1);
            tsb1.IsVisability = false;
            #endregion

            #region Tooltips
            // Tooltips are filled only after every item exists, looking up each item's Name as a
            // resource key. Separators have no Name assigned here.
            for (int i = 0; i < GraphToolPanel.Items.Count; i++)
            {
                GraphToolPanel.Items[i].ToolTipText =
                        Resources.getResource(GraphToolPanel.Items[i].Name);
            }
            for (int i = 0; i < GraphMiscPanel.Items.Count; i++)
            {
                GraphMiscPanel.Items[i].ToolTipText =
                        Resources.getResource(GraphMiscPanel.Items[i].Name);
            }
            for (int i = 0; i < GraphVisualTradingPanel.Items.Count; i++)
            {
                GraphVisualTradingPanel.Items[i].ToolTipText =
                        Resources.getResource(GraphVisualTradingPanel.Items[i].Name);
            }
            // Drop-down entries get their visible Text, not a tooltip, from the same resource
            // lookup.
            for (int i = 0; i < MyDrop.DropDownItems.Count; i++)
            {
                MyDrop.DropDownItems[i].Text =
                        Resources.getResource(MyDrop.DropDownItems[i].Name);
            }
            #endregion
            // Runs last, because it finds buttons by name and casts them. It needs every item
            // created above.
            SyncToolbarState();

            toolStripContainer.TopToolStripPanel.ResumeLayout();
        }

        /// <summary>
        /// Applies a menu item's check state to the strip in its Tag and records it in
        /// toolStripVisibility.
        /// </summary>
        private void OnToolbarMenuCheckedChanged(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem && ((ToolStripMenuItem) sender).Tag is ToolStrip)
            {
                ((ToolStrip) ((ToolStripMenuItem) sender).Tag).Visible = ((ToolStripMenuItem) sender).Checked; 
                toolStripVisibility[(ToolStrip) ((ToolStripMenuItem) sender).Tag] = ((ToolStripMenuItem) sender).Checked;
            }

            // Keeps at least one strip on. Example: unchecking Main while Tools and Visual Trading
            // are already off leaves no true value, so ShowToolbars becomes false and the main
            // strip is shown and recorded as visible again.
            if (!toolStripVisibility.ContainsValue(true))
            {
                ShowToolbars = false;
                GraphMiscPanel.Visible = true;
                toolStripVisibility[GraphMiscPanel] = true;
            }
        }

        /// <summary>
        /// Before the menu appears, each check mark is refreshed from toolStripVisibility. Where a
        /// value differs, setting Checked raises CheckedChanged, and OnToolbarMenuCheckedChanged
        /// re-applies the same state.
        /// </summary>
        private void OnToolbarMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            for (int i = 0; i < contextMenu.Items.Count; i++)
            {
                if (contextMenu.Items[i].Tag is ToolStrip
                    && contextMenu.Items[i] is ToolStripMenuItem)
                {
                    ((ToolStripMenuItem) contextMenu.Items[i]).Checked
                        = toolStripVisibility[(ToolStrip) contextMenu.Items[i].Tag];
                }
            }
        }

        /// <summary>
        /// Copies chart settings into toggle buttons and the chart-type image. Each lookup assumes
        /// the named item exists and is a ToolStripButton; IndexOfKey returns -1 for a missing
        /// name, and the indexer then throws.
        /// </summary>
        private void SyncToolbarState()
        {
            ((ToolStripButton) GraphVisualTradingPanel.Items[
                GraphVisualTradingPanel.Items.IndexOfKey("chart.view.showPositions")])
                .Checked = chart.PropertyProviderMain.ShowPositions;
            ((ToolStripButton) GraphVisualTradingPanel.Items[
                GraphVisualTradingPanel.Items.IndexOfKey("chart.view.showOrders")])
                .Checked = chart.PropertyProviderMain.showOrders;
            ((ToolStripButton) GraphVisualTradingPanel.Items[
                GraphVisualTradingPanel.Items.IndexOfKey("chart.view.showEvents")])
                .Checked = chart.PropertyProviderMain.ShowEvents;
            ((ToolStripButton) GraphVisualTradingPanel.Items[
                GraphVisualTradingPanel.Items.IndexOfKey("chart.view.showNews")])
                .Checked = chart.PropertyProviderMain.showNews;
            ((ToolStripButton) GraphMiscPanel.Items[
                GraphMiscPanel.Items.IndexOfKey("chart.tool.showcursor")])
                .Checked = chart.ShowCross;
            ((ToolStripButton) GraphMiscPanel.Items[
                GraphMiscPanel.Items.IndexOfKey("chart.tool.showind")])
                .Checked = ((ChartDrawingObject) chart.SettingsSource).CheckIndicatorShow();
            // The graph-type drop-down is reached through ToolStripDropDownItem so that its
            // DropDownItems can be searched by name.
            ToolStripDropDownItem tt =
                (ToolStripDropDownItem)
                GraphMiscPanel.Items[GraphMiscPanel.Items.IndexOfKey("chart.tool.graphType")];
            // DrawStyle codes are not the drop-down positions. For example, DrawStyle 0 selects
            // "chart.tool.line", the third entry, and 1 selects "chart.tool.bar", the first. A
            // value outside 0–6 leaves the current image unchanged.
            int drawType = chart.DrawStyle;
            switch (drawType)
            {
                case 1:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.bar")].Image;
                    break;
                case 2:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.candle")].Image;
                    break;
                case 0:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.line")].Image;
                    break;
                case 3:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.dot")].Image;
                    break;
                case 4:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.dotline")].Image;
                    break;
                case 5:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.forest")].Image;
                    break;
                case 6:
                    tt.Image = tt.DropDownItems[tt.DropDownItems.IndexOfKey("chart.tool.solid")].Image;
                    break;
            }
        }

        /// <summary>
        /// Serves two jobs depending on remove. When true, it reports which dock panel holds the
        /// strip: 0 top, 1 right, 2 bottom, 3 left, or -1 if none. When false, it files the strip
        /// into the per-side list chosen by pos and returns -1.
        /// </summary>
        private int ResolveToolbarDock(CustomToolStrip ctStrip, int pos, bool remove)
        {
            if (remove)
            {
                if (toolStripContainer.TopToolStripPanel.Contains(ctStrip))
                {
                    return 0;
                }
                else if (toolStripContainer.RightToolStripPanel.Contains(ctStrip))
                {
                    return 1;
                }
                else if (toolStripContainer.BottomToolStripPanel.Contains(ctStrip))
                {
                    return 2;
                }
                else if (toolStripContainer.LeftToolStripPanel.Contains(ctStrip))
                {
                    return 3;
                }
                return -1;
            }
            else
            {
                switch (pos)
                {
                    case 0:
                        topToolStrips.Add(ctStrip);
                        break;
                    case 1:
                        rightToolStrips.Add(ctStrip);
                        break;
                    case 2:
                        bottomToolStrips.Add(ctStrip);
                        break;
                    case 3:
                        leftToolStrips.Add(ctStrip);
                        break;
                    // Any unknown position, including -1, falls back to the top list.
                    default:
                        topToolStrips.Add(ctStrip);
                        break;
                }
                return -1;
            }
        }

        /// <summary>
        /// Saves or restores which items of a strip are visible, as a "Name:Bool;" string. Saving
        /// returns, for example, "chart.tools.Line:True;chart.tools.horizontal:False;" and skips
        /// unnamed items such as separators. Loading applies the string and returns "".
        /// </summary>
        private string ToolbarItemsVisibility(ToolStrip ts, string items, bool isSave)
        {
            string savBar = "";
            if (isSave)
            {
                foreach (ToolStripItem it in ts.Items)
                {
                    if (!string.IsNullOrEmpty(it.Name))
                    {
                        savBar += it.Name + ":" + it.Visible.ToString() + ";";
                    }
                }
            }
            else
            {
                // Empty segments are dropped, so a trailing ';' or an empty string is accepted.
                string[] paraStrings = items.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string key = "";
                bool visable = true;
                int index = -1;
                bool haveTrue = false;
                foreach (string para in paraStrings)
                {

                    // Splitting at the last ':' keeps any colon inside a name. Each segment must
                    // contain a ':' followed by a value bool.Parse accepts ("True"/"False", any
                    // case), otherwise an exception propagates.
                    key = para.Substring(0, para.LastIndexOf(":"));
                    visable = bool.Parse(para.Substring(para.LastIndexOf(":") + 1));
                    if (visable) haveTrue = true;

                    // Names no longer present in the strip are skipped.
                    index = ts.Items.IndexOfKey(key);

                    if (index != -1)
                    {
                        ts.Items[index].Visible = visable;
                    }
                }
                // If no saved entry was true (an empty string, or "a:False;b:False"), every item,
                // separators included, is made visible rather than leaving an empty strip.
                if (!haveTrue)
                {
                    for (int i = 0; i < ts.Items.Count; i++)
                    {
                        ts.Items[i].Visible = true;
                    }
                }
            }

            return savBar;
        }

        #endregion

        #region xml `saving and loading
        /// <summary>
        /// Produces a "toolbars" element with one child per strip, each holding the attributes
        /// visible, dock, itemsVisibility, x and y. Example: &lt;graphToolPanel visible="True"
        /// dock="0" itemsVisibility="chart.tools.Line:True;…" x="3" y="0"/&gt;.
        /// </summary>
        System.Xml.XmlElement toolbars
        {
            get 
            {
                XmlElement ele = null;
                XmlElement ele1 = XMLCreator.CreateElement("toolbars");
                ele = XMLCreator.CreateElement("graphToolPanel");
                ele.Attributes.Append(XMLCreator.CreateAttribute("visible"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("dock"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("itemsVisibility"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("x"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("y"));
                // "visible" comes from toolStripVisibility, so it records the user's menu choice
                // rather than the control's current Visible value. bool.ToString writes "True" or
                // "False".
                ele.Attributes["visible"].Value = toolStripVisibility[GraphToolPanel].ToString();

                // ResolveToolbarDock with remove=true only queries the dock side. A strip in none
                // of the four panels is written as "-1".
                ele.Attributes["dock"].Value = ResolveToolbarDock(GraphToolPanel, -1, true).ToString();
                ele.Attributes["itemsVisibility"].Value = ToolbarItemsVisibility(GraphToolPanel,"",true);
                // x and y are the strip's Location within its parent, not screen coordinates.
                ele.Attributes["x"].Value = GraphToolPanel.Location.X.ToString();
                ele.Attributes["y"].Value = GraphToolPanel.Location.Y.ToString();
                ele1.AppendChild(ele);

                ele = XMLCreator.CreateElement("graphMiscPanel");
                ele.Attributes.Append(XMLCreator.CreateAttribute("visible"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("dock"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("itemsVisibility"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("x"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("y"));
                ele.Attributes["visible"].Value = toolStripVisibility[GraphMiscPanel].ToString();

                ele.Attributes["dock"].Value = ResolveToolbarDock(GraphMiscPanel, -1, true).ToString();
                ele.Attributes["itemsVisibility"].Value = ToolbarItemsVisibility(GraphMiscPanel, "", true);
                ele.Attributes["x"].Value = GraphMiscPanel.Location.X.ToString();
                ele.Attributes["y"].Value = GraphMiscPanel.Location.Y.ToString();
                ele1.AppendChild(ele);

                ele = XMLCreator.CreateElement("graphVisualTradingPanel");
                ele.Attributes.Append(XMLCreator.CreateAttribute("visible"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("dock"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("itemsVisibility"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("x"));
                ele.Attributes.Append(XMLCreator.CreateAttribute("y"));
                ele.Attributes["visible"].Value = toolStripVisibility[GraphVisualTradingPanel].ToString();

                ele.Attributes["dock"].Value = ResolveToolbarDock(GraphVisualTradingPanel, -1, true).ToString();
                ele.Attributes["itemsVisibility"].Value = ToolbarItemsVisibility(GraphVisualTradingPanel, "", true);
                ele.Attributes["x"].Value = GraphVisualTradingPanel.Location.X.ToString();
                ele.Attributes["y"].Value = GraphVisualTradingPanel.Location.Y.ToString();
                ele1.AppendChild(ele);
                return ele1;
            }
        }
        #endregion
    }
}
