using ChartElements;
using com.bravoro.zendetro.chart;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FibonacciTools
{
    internal class FibonacciLines : ChartDrawingObject
    {
        public FibonacciLines(ChartPanel p, int stick)
        {
            chartPanel = p;
            points = new double[2][];
            for (int i = 0; i < 2; i++)
            {
                points[i] = new double[2];
            }

            stickTo = stick;
            // The default levels are 61.8, 50 and 38.2 percent of the range between the two
            // points.
            levels = new double[3];
            levels[0] = 61.8;
            levels[1] = 50;
            levels[2] = 38.2;
            selectedPoint = -1;
        }

        /// <summary>
        /// The line through the points, then a fan line per level from the first point to the
        /// second's time at that level of the range (0 % at the second point's price).
        /// </summary>
        public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
        {
            base.Paint(g, panel, grid);
            Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]);
            using (Pen p = new Pen(Color.FromArgb(color2), System.Math.Max(1, width)))
                for (int i = 0; i < levels.Length; i++)
                    g.DrawLine(p, a, new Point(b.X, grid.YOf(points[1][1] + (points[0][1] - points[1][1]) * levels[i] / 100)));
        }
    }
}
