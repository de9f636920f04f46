/*
 * Sets up a strategy tool drawn on a chart panel. It is a ChartDrawingObject with no anchor points
 * that keeps a list of alert rows, three bound rectangles, expand, hover and press flags, and a
 * set of icons. The constructor fills that state, loads the icons by resource name and builds a
 * four-item context menu. The menu's opening and each item's click all reach one handler,
 * OnMenuAction. Because the points array is empty, the inherited property list carries no
 * coordinates for this tool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.util;

namespace Indicators
{
    internal partial class StrategyTool: ChartElements.ChartDrawingObject
    {
        private bool expanded;
        private Image compOffImage;
        private Image compOnImage;
        private Image settingsImage;
        private Image lampOffImage;
        private Image lampOnImage;
        private Image deleteImage;
        private Image greenTrackImage;
        private Image redTrackImage;
        private Image grayTrackImage;
        /// <summary>
        /// Starts empty; each AlertRow holds its own hit, close, settings and lamp rectangles plus
        /// the ChartAlert it shows.
        /// </summary>
        private List<Alerts.AlertRow> alertRows;
        /// <summary>
        /// All three bound rectangles start as empty rectangles at 0,0 with no size.
        /// </summary>
        public Rectangle firstBounds;
        public Rectangle secondBounds;
        private bool hovered;
        public Rectangle thirdBounds;
        private bool pressed;
        private ContextMenuStrip contextMenu;
        private int hoverIndex;

        /// <summary>
        /// Starts expanded, with nothing hovered or pressed, and hover index -1 meaning no row. The
        /// tool belongs to window 0 and has no anchor points.
        /// </summary>
        public StrategyTool(ChartPanel chart)
        {
            this.alertRows = new List<Alerts.AlertRow>();
            this.firstBounds = new Rectangle();
            this.secondBounds = new Rectangle();
            this.thirdBounds = new Rectangle();
            this.expanded = true;
            this.hovered = false;
            this.pressed = false;
            this.hoverIndex = -1;
            // Must be set before callBack runs, because the inherited callBack always ends with
            // chartPanel.Refresh.
            this.chartPanel = chart;
            this.winNum = 0;
            // Empty points array, so the point loops in Properties and callBack emit and read no
            // X/Y entries.
            this.points = new double[0][];
            // lampOnImage and lampOffImage are also used below as the icons of the Enable all and
            // Disable all items; the other items get no image.
            this.compOnImage = Resources.getBmp("resources.main.compOn.png");
            this.compOffImage = Resources.getBmp("resources.main.compOff.gif");
            this.deleteImage = Resources.getBmp("resources.main.action_deleteBlend.gif");
            this.lampOffImage = Resources.getBmp("resources.main.lampOff.gif");
            this.lampOnImage = Resources.getBmp("resources.main.lamp.gif");
            this.settingsImage = Resources.getBmp("resources.main.settings.gif");
            this.greenTrackImage = Resources.getBmp("resources.main.Tracks.green.gif");
            this.redTrackImage = Resources.getBmp("resources.main.Tracks.red.gif");
            this.grayTrackImage = Resources.getBmp("resources.main.Tracks.gray.gif");
            this.contextMenu = new ContextMenuStrip();
            // The menu's Opening event and every item's Click event both go to OnMenuAction.
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnMenuAction);
            ToolStripMenuItem item = new ToolStripMenuItem("New strategy...");
            // Tags 0 to 3 identify the menu actions for the shared handler.
            item.Tag = 0;
            // Because the menu's Opening event also uses OnMenuAction, that handler receives the
            // clicked ToolStripMenuItem as sender on clicks, and the ContextMenuStrip with
            // CancelEventArgs on opening.
            item.Click += new EventHandler(this.OnMenuAction);
            this.contextMenu.Items.Add(item);
            item = new ToolStripMenuItem("Enable all");
            item.Tag = 1;
            item.Image = this.lampOnImage;
            item.Click += new EventHandler(this.OnMenuAction);
            this.contextMenu.Items.Add(item);
            item = new ToolStripMenuItem("Disable all");
            item.Tag = 2;
            item.Image = this.lampOffImage;
            item.Click += new EventHandler(this.OnMenuAction);
            this.contextMenu.Items.Add(item);
            item = new ToolStripMenuItem("Remove all");
            item.Tag = 3;
            item.Click += new EventHandler(this.OnMenuAction);
            this.contextMenu.Items.Add(item);
        }
    }
}
