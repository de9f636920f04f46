/*
 * Draws a small overview of a data series as a filled silhouette and lets the user drag or
 * double-click on it to change which bars the linked chart shows. OnPaint maps every point of
 * data[1] to the control's width, highlights the span between the grid's first and last visible
 * bar, and records the hit rectangles for the two border grips and the area between them. The
 * mouse handlers read those rectangles and plotRect from the last paint, so painting must happen
 * before dragging works as intended. A drag turns the pointer's x position into a bar index,
 * updates SelectionEnd and SelectionLength, and raises rangeChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    partial class RangeSelector : Control
    {
        /// <summary>
        /// Which part of the selection a press landed on; it stays set until mouse up, and
        /// OnMouseMove can switch it between the two borders when one is dragged past the other.
        /// </summary>
        private enum DragZone
        {
            None = 0,
            LeftBorder = 1,
            RightBorder = 2,
            ActiveZone = 3
        }

        /// <summary>
        /// Row 0 holds DateTime ticks for each bar and row 1 the values that are plotted; both rows
        /// are indexed by bar.
        /// </summary>
        private ChartDataMatrix data;
        private ChartPanel chart;
        /// <summary>
        /// Replaced on every paint with a more opaque white, so this initial colour is never used
        /// for drawing.
        /// </summary>
        private SolidBrush shadeBrush = new SolidBrush(Color.FromArgb(100, 200, 200, 200));
        /// <summary>
        /// The hit rectangles below are recomputed by each OnPaint and read by the mouse handlers.
        /// </summary>
        private Rectangle activeZoneRect = new Rectangle();
        private Rectangle leftBorderRect = new Rectangle();
        private Rectangle rightBorderRect = new Rectangle();
        private Rectangle plotRect = new Rectangle();
        private RangeSelector.DragZone dragZone;
        /// <summary>
        /// minValue and maxValue set the vertical scale; equal values make OnPaint stop after
        /// clearing the background.
        /// </summary>
        private double minValue;
        private double maxValue;
        /// <summary>
        /// OnPaint resets the margins to 0 and 4, so these initial values hold only until the first
        /// paint.
        /// </summary>
        private int horizontalMargin = 10;
        private int verticalMargin = 10;
        /// <summary>
        /// Index of the last selected bar; the first selected bar is SelectionEnd -
        /// SelectionLength.
        /// </summary>
        public int SelectionEnd;
        public int SelectionLength;
        private string toolTipText = "";
        private EventHandler rangeChanged;
        private Bitmap borderImage;
        /// <summary>
        /// Bars between the grab point and SelectionEnd, so an active-zone drag moves the range
        /// without jumping to the pointer.
        /// </summary>
        private int dragOffset;
        /// <summary>
        /// Hold the chart's visible-bar count and last bar before a double-click fit; -1 means
        /// nothing is saved and the next active-zone double click fits again.
        /// </summary>
        private int savedStart = -1;
        private int savedEnd = -1;
        private bool hovering;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;

        /// <summary>
        /// The styles make the control owner-drawn and double-buffered, and UpdateStyles applies
        /// them before the designer components are built.
        /// </summary>
        public RangeSelector()
        {
            borderImage = Resources.getBmp("resources.main.chartScrollBorder.gif");
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserMouse, true);
            UpdateStyles();
            InitializeComponent();
        }

        public RangeSelector(ChartPanel chart)
            : this()
        {
            this.chart = chart;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // Margins and brush are reset here, so changing the field initializers has no effect
            // after the first paint.
            horizontalMargin = 0;
            verticalMargin = 4;
            shadeBrush = new SolidBrush(Color.FromArgb(160, 255, 255, 255));
            pe.Graphics.Clear(Color.White);
            if (data == null)
            {
                return;
            }
            try
            {
                Graphics gr = pe.Graphics;
                plotRect = ClientRectangle;
                plotRect.Inflate(-horizontalMargin, -verticalMargin);
                int count = data[0].Length;
                // Spreads the bars across the full width so the first bar is at the left edge and
                // the last at the right; with width 200 and 101 bars the step is 2, so bar 50 sits
                // at x 100.
                double step = plotRect.Width / (count - 1f);
                List<PointF> outline = new List<PointF>();
                List<PointF> visibleOutline = new List<PointF>();
                double range = maxValue - minValue;
                // Stops here because the scale below would divide by zero.
                if (range == 0.0)
                {
                    return;
                }
                // With min 10, max 20 and height 100 the scale is 10, so a value of 15 is drawn 50
                // pixels above the plot bottom, min at the bottom and max at the top.
                double scale = plotRect.Height / range;
                double offset = scale * minValue;
                // The highlighted span comes from the chart's first view state, and its first bar
                // is clamped to 0 when fewer bars exist than are visible.
                int lastVisible = ((ChartGrid)chart.ViewStates[0]).GetLastBar();
                int firstVisible = lastVisible - ((ChartGrid)chart.ViewStates[0]).GetVisibleBars();
                if (firstVisible < 0)
                    firstVisible = 0;
                double left = 0;
                double right = 0;
                PointF item = new PointF(0f, 0f);
                for (int i = 0; i < count; i++)
                {
                    // A zero value is treated as missing and drops to the control's bottom edge
                    // instead of being scaled.
                    if (data[1][i] != 0)
                    {
                        item = new PointF((float)(horizontalMargin + i * step), (float)(verticalMargin + plotRect.Height - (data[1][i] * scale - offset)));
                        outline.Add(item);
                        if (i >= firstVisible && i <= lastVisible)
                            visibleOutline.Add(item);
                    }
                    else
                    {
                        item = new PointF((float)(horizontalMargin + i * step), (float)(plotRect.Y) + plotRect.Height + verticalMargin);
                        outline.Add(item);
                        if (i >= firstVisible && i <= lastVisible)
                            visibleOutline.Add(item);
                    }
                    // left and right keep the x of the first and last visible bars; they stay 0 if
                    // those indices are never reached.
                    if (i == firstVisible)
                        left = item.X;
                    if (i == lastVisible)
                        right = item.X;
                }

                // Two bottom corners close the full outline, and two points under right and left
                // close the highlighted part into a polygon.
                outline.Add(new PointF(plotRect.Right - 1, plotRect.Bottom + verticalMargin));
                outline.Add(new PointF(plotRect.Left - 1, plotRect.Bottom + verticalMargin));

                visibleOutline.Add(new PointF((float)right, plotRect.Bottom + verticalMargin));
                visibleOutline.Add(new PointF((float)left, plotRect.Bottom + verticalMargin));

                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                // With no bars only the two closing corners exist, which is too few for a polygon.
                if (outline.Count < 3)
                    return;
                graphicsPath.AddPolygon(outline.ToArray());
                Region region = new Region(graphicsPath);
                gr.FillRegion(new SolidBrush(Color.FromArgb(200, 200, 200)), region);
                gr.DrawLines(new Pen(Color.DimGray), outline.ToArray());

                System.Drawing.Drawing2D.GraphicsPath visiblePath = new System.Drawing.Drawing2D.GraphicsPath();
                if (visibleOutline.Count >= 3)
                {
                    visiblePath.AddPolygon(visibleOutline.ToArray());
                    Region visibleRegion = new Region(visiblePath);
                    gr.FillRegion(new SolidBrush(Color.FromArgb(187, 219, 255)), visibleRegion);
                    gr.DrawLines(new Pen(Color.FromArgb(78, 173, 223)), visibleOutline.ToArray());
                }

                int imageX = 0;
                // The right shade starts at the last visible bar and runs past the plot's right
                // edge, and the left shade starts 10 pixels left of the plot, so each shade's
                // outer rounded end falls outside the control.
                Rectangle rightShade = plotRect;
                rightShade.Y = 1;
                rightShade.X = (int)right;
                rightShade.Width = plotRect.Width - rightShade.X + horizontalMargin + 10;
                rightShade.Height += 2 * verticalMargin - 2;
                ChartResources.fillRoundedRectangle(gr, rightShade, 10, "", shadeBrush.Color, shadeBrush.Color, Color.White, new Pen(Color.FromArgb(78, 173, 223)), false, null, null, false, false);
                Rectangle leftShade = plotRect;
                leftShade.Y = 1;
                leftShade.Width = (int)(left - plotRect.X) + 10;
                leftShade.Height += 2 * verticalMargin - 2;
                leftShade.X -= 10;
                ++leftShade.Width;
                ChartResources.fillRoundedRectangle(gr, leftShade, 10, "", shadeBrush.Color, shadeBrush.Color, Color.White, new Pen(Color.FromArgb(78, 173, 223)), false, null, null, false, false);
                gr.DrawLine(new Pen(Color.FromArgb(78, 173, 223)), plotRect.Right - 1, 1, plotRect.Right - 1, plotRect.Bottom + verticalMargin);
                // Each border grip is centred on its bar's x; only the drawn image is clamped (to
                // -1 on the left, plotRect.Right - 7 on the right), while the hit rectangle is
                // not.
                leftBorderRect.X = (int)(left - borderImage.Width / 2);
                leftBorderRect.Width = borderImage.Width;
                leftBorderRect.Y = 1;
                leftBorderRect.Height = plotRect.Height + verticalMargin;
                imageX = leftBorderRect.X + 1;
                if (imageX < -1)
                {
                    imageX = -1;
                }
                gr.DrawImageUnscaled(borderImage, imageX, leftBorderRect.Y + leftBorderRect.Height / 2 - borderImage.Height / 2);
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                Rectangle startLabel = new Rectangle();
                startLabel.X = leftBorderRect.X + 10;
                startLabel.Height = 11;
                startLabel.Width = 80;
                startLabel.Y = 20;
                // Date labels appear only while something is being dragged or when the chart asks
                // for them; the start label sits at y 20 and the end label at y 6.
                if (dragZone != DragZone.None || this.chart.ShowLabels)
                {
                    ChartResources.fillRoundedRectangle(gr, startLabel, 6, "", Color.White, Color.Yellow, Color.Yellow, Pens.DarkGray, false, null, null, false, false);
                    startLabel.Y = startLabel.Y + 1;
                    // The start label uses the chart's own last bar minus its visible bars, and
                    // converts the stored ticks to local time with the offline cache when the host
                    // is offline, otherwise the vendor cache.
                    DateTime time = new DateTime((long)data[0][this.chart.GetLastBar() - this.chart.GetVisibleBars()]);
                    time = Utils.getLocalTime(time, BaseApplication.App.Settings, this.chart.ChartHost.Offline ? this.chart.DataCache.OfflineDataCache : this.chart.GetVendorDataCache());
                    String display_time = time.ToShortDateString() + " " + time.ToShortTimeString();
                    gr.DrawString(display_time, new System.Drawing.Font("Tahoma", 7, FontStyle.Regular), Brushes.Black, startLabel, stringFormat);
                }
                rightBorderRect.X = (int)right - borderImage.Width / 2;
                rightBorderRect.Width = borderImage.Width;
                rightBorderRect.Y = 1;
                rightBorderRect.Height = plotRect.Height + verticalMargin;
                imageX = rightBorderRect.X;
                if (imageX > plotRect.Right - 7)
                {
                    imageX = plotRect.Right - 7;
                }
                gr.DrawImageUnscaled(borderImage, imageX, rightBorderRect.Y + rightBorderRect.Height / 2 - borderImage.Height / 2);

                Rectangle endLabel = new Rectangle();
                endLabel.X = rightBorderRect.X - 80 - 5;
                endLabel.Height = 11;
                endLabel.Width = 80;
                endLabel.Y = 6;
                if (dragZone != DragZone.None || this.chart.ShowLabels)
                {
                    ChartResources.fillRoundedRectangle(gr, endLabel, 6, "", Color.White, Color.Yellow, Color.Yellow, Pens.DarkGray, false, null, null, false, false);
                    endLabel.Y = endLabel.Y + 1;
                    DateTime time = new DateTime((long)data[0][this.chart.GetLastBar()]);
                    time = Utils.getLocalTime(time, BaseApplication.App.Settings, this.chart.ChartHost.Offline ? this.chart.DataCache.OfflineDataCache : this.chart.GetVendorDataCache());
                    String display_time = time.ToShortDateString() + " " + time.ToShortTimeString();
                    gr.DrawString(display_time, new System.Drawing.Font("Tahoma", 7, FontStyle.Regular), Brushes.Black, endLabel, stringFormat);
                }

                // The active zone spans only the plot height between the two visible bars and is
                // used for press and double-click hit tests.
                activeZoneRect.X = (int)left;
                activeZoneRect.Width = (int)(right - left);
                activeZoneRect.Y = plotRect.Y;
                activeZoneRect.Height = plotRect.Height;
            }
            catch
            {
            }
            // Exceptions in the drawing above are discarded, so base painting still runs.
            base.OnPaint(pe);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The chart's host finishes its range and the current bars are stored before the press
            // is classified.
            chart.ChartHost.FinishRange();
            SetCurrentBarsValue();
            // Borders are tested before the active zone, so a press on a grip that overlaps the
            // zone's edge drags the border.
            if (leftBorderRect.Contains(e.Location))
            {
                dragZone = DragZone.LeftBorder;
            }
            else if (rightBorderRect.Contains(e.Location))
            {
                dragZone = DragZone.RightBorder;
            }
            else if (activeZoneRect.Contains(e.Location))
            {
                double pointWidth = (double)plotRect.Width / data[0].Length;
                int index = (int)Math.Round((e.Location.X - horizontalMargin) / pointWidth);
                dragZone = DragZone.ActiveZone;
                // With SelectionEnd 120 and a press on bar 100, dragOffset is 20, and later moves
                // keep the end 20 bars right of the pointer.
                dragOffset = SelectionEnd - index;
            }
            else
            {
                dragZone = DragZone.None;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (data == null)
            {
                return;
            }
            // The tooltip follows the pointer even when nothing is being dragged.
            UpdateToolTip(e.Location);
            if (dragZone == DragZone.None)
            {
                return;
            }
            double pointWidth = plotRect.Width / (double)data[0].Length;
            // The bar under the pointer is clamped to the valid index range 0 to data[0].Length -
            // 1.
            int index = (int)Math.Round((e.Location.X - horizontalMargin) / pointWidth);
            if (index >= data[0].Length)
            {
                index = data[0].Length - 1;
            }
            if (index < 0)
            {
                index = 0;
            }
            switch (dragZone)
            {
                case DragZone.LeftBorder:
                    // Dragging one border past the other swaps which border is held, so the
                    // selection never turns inside out.
                    if (index > SelectionEnd)
                    {
                        dragZone = DragZone.RightBorder;
                        break;
                    }
                    break;

                case DragZone.RightBorder:
                    if (index <= SelectionEnd - SelectionLength)
                    {
                        dragZone = DragZone.LeftBorder;
                        break;
                    }
                    break;
            }
            switch (dragZone)
            {
                case DragZone.None:
                    return;

                case DragZone.LeftBorder:
                    // Moving the left border keeps SelectionEnd and sets the length so the start
                    // lands on the pointer's bar; the event fires only when the length changes.
                    if (SelectionLength != Math.Abs(SelectionEnd - index))
                    {
                        SelectionLength = Math.Abs(SelectionEnd - index);
                        rangeChanged(this, null);
                    }
                    savedEnd = -1;
                    savedStart = -1;
                    return;

                case DragZone.RightBorder:
                    if (SelectionEnd != index)
                    {
                        // The end moves only while it stays at least 5 bars after the start; the
                        // length is rebuilt from the chart's visible bars, so with 40 visible, end
                        // 100 and bar 110 it becomes 50 and the end 110, but rangeChanged fires
                        // even when the move is refused.
                        if (index >= SelectionEnd - SelectionLength + 5)
                        {
                            SelectionLength = chart.GetVisibleBars() + (index - SelectionEnd);
                            SelectionEnd = index;
                        }
                        rangeChanged(this, null);
                    }
                    savedEnd = -1;
                    savedStart = -1;
                    return;

                case DragZone.ActiveZone:
                    if (SelectionEnd != index + dragOffset)
                    {
                        // The dragged end is kept at least at the chart's visible-bar count, so
                        // the start cannot go below bar 0, and at most the last bar.
                        if (index + dragOffset > chart.GetVisibleBars())
                        {
                            SelectionEnd = index + dragOffset;
                        }
                        else
                        {
                            SelectionEnd = chart.GetVisibleBars();
                        }
                        if (SelectionEnd > data[0].Length - 1)
                        {
                            SelectionEnd = data[0].Length - 1;
                        }
                        rangeChanged(this, null);
                    }
                    return;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clearing the drag state and repainting at once hides the date labels unless the
            // chart always shows them.
            dragZone = DragZone.None;
            Refresh();
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (leftBorderRect.Contains(e.Location))
            {
                // Double-clicking the left grip sets the visible-bar count to the last bar, which
                // extends the view back to bar 0.
                chart.SetVisibleBars(chart.GetLastBar());
                chart.Refresh();
            }
            else if (rightBorderRect.Contains(e.Location))
            {
                // Double-clicking the right grip keeps the current number of visible bars and
                // moves the view to end at the market data's length.
                int length = chart.GetLastBar() - chart.GetVisibleBars();
                chart.SetLastBar(chart.GetMarketData()[0].Length);
                chart.SetVisibleBars(chart.GetLastBar() - length);
                chart.Refresh();
            }
            else if (activeZoneRect.Contains(e.Location) && savedStart == -1)
            {
                // The first active-zone double click saves the view and fits the chart; any later
                // double click there, or one outside the grips and zone, restores it.
                savedStart = chart.GetVisibleBars();
                savedEnd = chart.GetLastBar();
                chart.FitToView();
                chart.Refresh();
            }
            else
            {
                RestorePreviousRange();
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Key presses go to the chart host and the base handler is not called.
            chart.ChartHost.keyDowned(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created parts such as the tooltip and is disposed only
            // on explicit disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
