/*
 * Paints a text string pinned to one corner of the chart grid, moved inward by XDistance and
 * YDistance.
 */
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace Alerts
{
    /// <summary>Text kept at a corner of the window (0 top left, 1 top right, 2 bottom left, 3 bottom right).</summary>
    partial class CornerTextDrawing
    {
        public int CornerNum
        {
            get { return cornerNum; }
            // Out-of-range values are clamped, not rejected: -5 becomes 0 and 7 becomes 3.
            set { cornerNum = value < 0 ? 0 : (value > 3 ? 3 : value); }
        }

        public int XDistance
        {
            get { return xDistance; }
            set { xDistance = value; }
        }

        public int YDistance
        {
            get { return yDistance; }
            set { yDistance = value; }
        }

        public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            if (string.IsNullOrEmpty(text2))
                return;
            SizeF size = g.MeasureString(text2, font);
            // For the right-hand corners the text width is subtracted, so the text ends xDistance
            // from the right edge; origin 0, width 500, xDistance 10 and a text 80 wide give x =
            // 410.
            float x = (cornerNum == 1 || cornerNum == 3) ? grid.OriginX + grid.Width - xDistance - size.Width : grid.OriginX + xDistance;
            float y = (cornerNum >= 2) ? grid.OriginY + grid.Height - yDistance - size.Height : grid.OriginY + yDistance;
            using (SolidBrush b = new SolidBrush(Color.FromArgb(color2)))
                g.DrawString(text2, font, b, x, y);
        }
    }
}
