using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.util;

namespace ChartElements
{
    /// <summary>
    /// Main part of a drawing tool: visibility, stick mode and painting of its points, whose
    /// x is a bar time (ticks) and y a price.
    /// </summary>
    internal partial class ChartDrawingObject
    {
        public bool ShowMainIndicator = true;
        private bool showIndicators = true;

        protected virtual void Initialize()
        {
            points = new double[2][];
            for (int i = 0; i < points.Length; i++)
                points[i] = new double[2];
            selectedPoint = -1;
            pen = new Pen(Color.FromArgb(color2));
        }

        public bool IsShown() { return visible; }
        public void IsShown(bool value) { visible = value; }
        public bool IsVisible() { return visible; }
        public bool GetVisible() { return visible; }
        public void SetVisible(bool value) { visible = value; }
        public bool CheckIndicatorShow() { return showIndicators; }
        public bool isShowIndicators() { return showIndicators; }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>Runs after callBack has copied new values into the tool.</summary>
        protected virtual void OnPropertiesApplied()
        {
        }

        /// <summary>
        /// Moves every point onto the price it sticks to (0 close, 1 open, 2 high, 3 low) of the
        /// bar at its time; other stick modes leave the points free.
        /// </summary>
        public void reStick()
        {
            if (chartPanel == null || points == null || chartPanel.GetMarketData() == null || chartPanel.GetCashItem() == null)
                return;
            int row;
            switch (stickTo)
            {
                case 0: row = 2; break;
                case 1: row = 1; break;
                case 2: row = 3; break;
                case 3: row = 4; break;
                default: return;
            }
            for (int i = 0; i < points.Length; i++)
            {
                int index = chartPanel.GetCashItem().FindInterval((long)points[i][0]);
                if (index >= 0 && index < chartPanel.GetCashItem().Count)
                    points[i][1] = chartPanel.GetMarketData()[row][index];
            }
        }

        /// <summary>Screen position of a point in the given grid.</summary>
        protected Point ToScreen(ChartPanel panel, ChartGrid grid, double[] point)
        {
            int index = panel.GetCashItem() != null ? panel.GetCashItem().FindInterval((long)point[0]) : -1;
            // Tick bars have no span: the point is on the last bar opened at or before its time.
            for (int i = panel.HasData() ? panel.GetCashItem().Count - 1 : -1; index < 0 && i >= 0; i--)
                if (panel.GetMarketData()[0][i] <= point[0])
                    index = i;
            if (index < 0)
                index = 0;
            return new Point(panel.XOf(index), grid.YOf(point[1]));
        }

        /// <summary>
        /// The point of the tool within tolerance of the screen position x, y, -1 for none; an
        /// alert line drawn across the window is hit anywhere along its price.
        /// </summary>
        public int PointAt(ChartPanel panel, ChartGrid grid, int x, int y)
        {
            if (points == null)
                return -1;
            for (int i = 0; i < points.Length; i++)
            {
                Point p = ToScreen(panel, grid, points[i]);
                if (Math.Abs(p.Y - y) <= tolerance && (Math.Abs(p.X - x) <= tolerance || this is MarkerPresets.AlertLine))
                    return i;
            }
            return -1;
        }

        /// <summary>The tool's pen: its colour, width and line style.</summary>
        protected Pen NewPen()
        {
            Pen p = new Pen(Color.FromArgb(color2), Math.Max(1, width));
            p.DashStyle = ChartUtil.GetDashStyle(style);
            return p;
        }

        /// <summary>Draws the tool as a line through its points (a ray extends the last segment).</summary>
        public virtual void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            if (points == null || points.Length == 0)
                return;
            using (Pen p = NewPen())
            {
                Point prev = ToScreen(panel, grid, points[0]);
                if (points.Length == 1)
                {
                    g.DrawLine(p, grid.OriginX, prev.Y, grid.OriginX + grid.Width, prev.Y);
                    return;
                }
                for (int i = 1; i < points.Length; i++)
                {
                    Point next = ToScreen(panel, grid, points[i]);
                    g.DrawLine(p, prev, next);
                    if (isRay && i == points.Length - 1 && next.X != prev.X)
                    {
                        int x = grid.OriginX + grid.Width;
                        int y = next.Y + (int)((long)(next.Y - prev.Y) * (x - next.X) / (next.X - prev.X));
                        g.DrawLine(p, next, new Point(x, y));
                    }
                    prev = next;
                }
            }
        }

        /// <summary>
        /// A line per level at its price, from the x of one point to that of the other (to the
        /// right edge for a ray), labelled with the level.
        /// </summary>
        protected void PaintLevels(Graphics g, ChartPanel panel, ChartGrid grid, double[] prices, double[] from, double[] to)
        {
            int x1 = ToScreen(panel, grid, from).X, x2 = isRay ? grid.OriginX + grid.Width : ToScreen(panel, grid, to).X;
            using (Pen p = new Pen(Color.FromArgb(color2), Math.Max(1, width)))
            using (Brush b = new SolidBrush(Color.FromArgb(color2)))
            using (Font f = new Font(FontFamily.GenericSansSerif, 7))
                for (int i = 0; i < prices.Length; i++)
                {
                    int y = grid.YOf(prices[i]);
                    g.DrawLine(p, Math.Min(x1, x2), y, Math.Max(x1, x2), y);
                    g.DrawString(levels[i].ToString(), f, b, Math.Min(x1, x2), y - f.Height);
                }
        }

        /// <summary>
        /// The drawing tool whose menu caption is the given text (captions of the "chart.tools"
        /// resources); null when none matches.
        /// </summary>
        public static ChartDrawingObject FromName(ChartPanel chart, string name)
        {
            return ChartWindowFactory.lookForLine(chart, name);
        }

        /// <summary>
        /// A tool of the given type for the panel (its stick mode and points come from its saved
        /// properties afterwards); null for a type that is not a tool.
        /// </summary>
        public static ChartDrawingObject Create(Type type, ChartPanel chart)
        {
            if (type == null || !typeof(ChartDrawingObject).IsAssignableFrom(type))
                return null;
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            object[][] argSets = new object[][] { new object[] { chart, 4 }, new object[] { chart }, new object[] { chart, 4, 3 } };
            foreach (object[] args in argSets)
            {
                Type[] types = new Type[args.Length];
                for (int i = 0; i < args.Length; i++)
                    types[i] = args[i].GetType() == typeof(int) ? typeof(int) : typeof(ChartPanel);
                System.Reflection.ConstructorInfo ctor = type.GetConstructor(flags, null, types, null);
                if (ctor != null)
                    return (ChartDrawingObject)ctor.Invoke(args);
            }
            return null;
        }
    }
}
