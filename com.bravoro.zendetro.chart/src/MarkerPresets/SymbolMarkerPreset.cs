using System;
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace MarkerPresets
{
    /// <summary>
    /// A symbol marker (news, event) placed at a time on the chart's price line, drawn with one
    /// of the marker styles (a Wingdings code, as chosen in the chart settings).
    /// </summary>
    internal class SymbolMarkerPreset : FixedIndicator
    {
        public int markerStyle = 105;

        public SymbolMarkerPreset(ChartPanel chart, int stick)
        {
            chartPanel = chart;
            stickTo = stick;
        }

        public void SetStyle(int style)
        {
            markerStyle = style;
        }

        public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            Point p = ToScreen(panel, grid, points[0]);
            using (Font f = new Font("Wingdings", 10))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(color2)))
                g.DrawString(((char)markerStyle).ToString(), f, b, p.X - 6, grid.OriginY + grid.Height - 16);
        }
    }
}
