using System;
using System.Drawing;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// A marker the chart places itself (orders, positions, trades, events): fixed at a time and
    /// price, not moved or hidden with the user's drawings.
    /// </summary>
    internal class FixedIndicator : ChartElements.ChartDrawingObject
    {
        public string caption = "";
        public string Key = "";

        public FixedIndicator()
        {
            points = new double[1][];
            points[0] = new double[2];
            stickTo = 4;
        }

        /// <summary>Reloads the texts shown with the marker in the current language.</summary>
        public virtual void Localize()
        {
        }

        public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            Point p = ToScreen(panel, grid, points[0]);
            using (SolidBrush b = new SolidBrush(Color.FromArgb(color2)))
            {
                g.FillEllipse(b, p.X - 3, p.Y - 3, 6, 6);
                if (!string.IsNullOrEmpty(caption))
                    using (Font f = new Font(FontFamily.GenericSansSerif, 7))
                        g.DrawString(caption, f, b, p.X + 4, p.Y - 6);
            }
        }
    }
}
