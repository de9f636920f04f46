/*
 * Draws a text label anchored at its first point, left-aligned and vertically centred on that
 * point, and can measure the box the text covers into textBounds using the same placement.
 */
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace App.Studies.Stick
{
    /// <summary>Main part of the text tool: its visibility, text bounds and painting.</summary>
    partial class TextDrawing
    {
        protected Rectangle textBounds;

        public bool Visible
        {
            get { return IsShown(); }
            set { IsShown(value); }
        }

        /// <summary>Measures the text in the current font at the anchor point.</summary>
        protected void UpdateTextBounds()
        {
            // Without a panel, a view state or any text, the bounds become empty instead of being
            // measured.
            if (chartPanel == null || chartPanel.ViewStates.Count == 0 || string.IsNullOrEmpty(text2))
            {
                textBounds = Rectangle.Empty;
                return;
            }
            // A winNum outside the range of view states falls back to the first one.
            ChartGrid grid = (ChartGrid)chartPanel.ViewStates[winNum >= 0 && winNum < chartPanel.ViewStates.Count ? winNum : 0];
            Point p = ToScreen(chartPanel, grid, points[0]);
            Size size = System.Windows.Forms.TextRenderer.MeasureText(text2, font);
            // The box starts at the anchor's x and is centred on its y: a text 20 pixels high
            // anchored at y 100 spans 90 to 110.
            textBounds = new Rectangle(p.X, p.Y - size.Height / 2, size.Width, size.Height);
        }

        public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            if (string.IsNullOrEmpty(text2))
                return;
            Point p = ToScreen(panel, grid, points[0]);
            using (SolidBrush b = new SolidBrush(Color.FromArgb(color2)))
                g.DrawString(text2, font, b, p.X, p.Y - font.Height / 2);
        }
    }
}
