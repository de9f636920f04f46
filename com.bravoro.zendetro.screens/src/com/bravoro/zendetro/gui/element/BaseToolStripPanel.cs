/*
 * Label-based status-bar items that show a frame while the pointer hovers and open an optional
 * context menu on left press, plus subclasses that draw an icon and a short caption. The base
 * class sets a hover flag in OnMouseEnter and clears it in OnMouseLeave, and calls Refresh each
 * time so OnPaint draws or drops the rounded frame. Each subclass calls base.OnPaint first, so its
 * icon and text are painted on top of the frame. Subclass property setters also call Refresh, so
 * assigning a mode, state or color index repaints at once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.gui.element {
    public class BaseToolStripPanel:Label {
        /// <summary>
        /// Loaded by each subclass constructor and drawn in that subclass's OnPaint; the base class
        /// itself never draws it.
        /// </summary>
        public Image mainImage = null;
        /// <summary>
        /// True only while the pointer is over the control; OnPaint draws the frame only when it is
        /// set.
        /// </summary>
        bool highlight = false;
        /// <summary>
        /// When non-null, a left mouse press shows this menu; other buttons do nothing here.
        /// </summary>
        public ContextMenuStrip contextMenu = null;

        public BaseToolStripPanel() {
            // AutoSize is off so the fixed 100-pixel width holds whatever the label text is.
            AutoSize = false;
            Width = 100;
            BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (highlight) {
                DrawFrame(e.Graphics);
            }
        }

        void DrawFrame(Graphics rderEntryBase) {
            // For a 100x22 client area, Inflate(-2,-3) gives (2,3,96,16), and the two adjustments
            // then give (2,2,96,15): the frame is nudged up one pixel and trimmed by one pixel at
            // the bottom.
            Rectangle rect = ClientRectangle;
            rect.Inflate(-2, -3);
            rect.Y -= 1;
            rect.Height -= 1;
            Pen pen = new Pen(Color.FromArgb(255, 170, 39));
            // The rounded frame is drawn by AdvancedDataGridView.RoundRectangle with an empty
            // caption, the two yellow fill colors and the orange pen.
            AdvancedDataGridView.RoundRectangle(rderEntryBase, rect, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, pen, false, null, null, false, false);
        }

        protected override void OnMouseEnter(EventArgs e) {
            Cursor = Cursors.Hand;
            base.OnMouseEnter(e);
            highlight = true;
            // Refresh repaints at once, so the frame appears as soon as the pointer enters;
            // OnMouseLeave mirrors this to remove it.
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e) {
            Cursor = Cursors.Default;
            base.OnMouseLeave(e);
            highlight = false;
            Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (contextMenu != null && e.Button == MouseButtons.Left) {
                // Cursor.Position is in screen coordinates, which is what
                // ContextMenuStrip.Show(Point) takes.
                contextMenu.Show(Cursor.Position);
                return;
            }
        }
    }

    public class TriggerToolStripPanel: BaseToolStripPanel {
        public string triggerStr = "";
        public TriggerToolStripPanel() {
            mainImage = Resources.getBmp("resources.main.compOn.png");
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The icon is scaled into a 15x15 box at (3,3), and the caption starts at x=20, just
            // right of it.
            e.Graphics.DrawImage(mainImage, 3, 3, 15, 15);
            e.Graphics.DrawString(triggerStr, new Font("Arial", 8), Brushes.Black, 20, 4);
        }
    }

    public class FilterToolStripPanel: BaseToolStripPanel {
        public string filterStr = "";
        public FilterToolStripPanel() {
            mainImage = Resources.getBmp("resources.main.filter.png");
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            e.Graphics.DrawImage(mainImage, 3, 3, 15, 15);
            e.Graphics.DrawString(filterStr, new Font("Arial", 8), Brushes.Black, 20, 4);
        }
    }

    public class LinkToolStripPanel: BaseToolStripPanel {
        /// <summary>
        /// Setting the index repaints at once; 1, the default, shows the link icon, and any other
        /// value shows a color swatch.
        /// </summary>
        public int ColorIndex {
            get {
                return linkColor;
            }
            set {
                linkColor = value; Refresh();
            }
        }
        int linkColor = 1;

        public LinkToolStripPanel() {
            mainImage = Resources.getBmp("resources.main.link.png");
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (ColorIndex == 1) {
                e.Graphics.DrawImage(mainImage, 5, 3, 15, 15);
            } else {
                Color color = Color.Black;
                // Values 0 and 2 to 7 map to fixed colors; any value outside these keeps the
                // initial black, the same as 5.
                switch (ColorIndex) {
                case 0:
                    color = Color.LightGray;
                    break;
                case 2:
                    color = Color.Red;
                    break;
                case 3:
                    color = Color.Yellow;
                    break;
                case 4:
                    color = Color.Lime;
                    break;
                case 5:
                    color = Color.Black;
                    break;
                case 6:
                    color = Color.Blue;
                    break;
                case 7:
                    color = Color.Brown;
                    break;
                }
                // The swatch is a 20x8 rectangle at (2,7), filled first and then outlined in dim
                // gray.
                e.Graphics.FillRectangle(new SolidBrush(color), 2, 7, 20, 8);
                e.Graphics.DrawRectangle(Pens.DimGray, 2, 7, 20, 8);
            }
        }
    }

    public class ViewToolStripPanel: BaseToolStripPanel {
        SelectedTableViewMode viewMode;
        /// <summary>
        /// Setting this does not call Refresh, so a change shows only on the next repaint, for
        /// example one triggered by setting ViewMode.
        /// </summary>
        public bool chartMode = false;

        public SelectedTableViewMode ViewMode {
            get {
                return viewMode;
            }
            set {
                viewMode = value; Refresh();
            }
        }
        Image cellBmp;
        Image detailBmp;
        Image chartBmp;

        public ViewToolStripPanel() {
            mainImage = Resources.getBmp("resources.main.tableView.gif");
            cellBmp = Resources.getBmp("resources.main.cellView.gif");
            detailBmp = Resources.getBmp("resources.main.detailView.gif");
            chartBmp = Resources.getBmp("resources.main.chartView.png");
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            string txt = "";
            Image img = null;
            // Detail shows "Detail"; Cells shows "Chart" or "Board" according to chartMode; any
            // other mode falls back to "List" with mainImage.
            if (viewMode == SelectedTableViewMode.Detail) {
                txt = "Detail";
                img = detailBmp;
            } else if (viewMode == SelectedTableViewMode.Cells) {
                if (chartMode) {
                    txt = "Chart";
                    img = chartBmp;
                } else {
                    txt = "Board";
                    img = cellBmp;
                }
            } else {
                txt = "List";
                img = mainImage;
            }
            e.Graphics.DrawImage(img, 4, 3, 16, 16);
            e.Graphics.DrawString(txt, new Font("Arial", 8), Brushes.Black, 22, 4);
        }
    }

    public class WindowToolStripPanel: BaseToolStripPanel {
        PanelState panelState;
        public PanelState PanelState {
            get {
                return panelState;
            }
            set {
                panelState = value; Refresh();
            }
        }
        Image dockBmp;
        Image detachedBmp;

        public WindowToolStripPanel() {
            mainImage = Resources.getBmp("resources.main.normal.png");
            dockBmp = Resources.getBmp("resources.main.dockable.png");
            detachedBmp = Resources.getBmp("resources.main.detach.png");
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            string txt = "";
            Image img = null;
            // Detach and Dockable each get their own icon and caption; any other state is drawn as
            // "Float" with mainImage.
            if (panelState == PanelState.Detach) {
                txt = "Detach";
                img = detachedBmp;
            } else if (panelState == PanelState.Dockable) {
                txt = "Dock";
                img = dockBmp;
            } else {
                txt = "Float";
                img = mainImage;
            }
            e.Graphics.DrawImage(img, 5, 4, 16, 16);
            e.Graphics.DrawString(txt, new Font("Arial", 8), Brushes.Black, 24, 4);
        }
    }
}
