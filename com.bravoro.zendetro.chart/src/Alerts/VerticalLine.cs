/*
 * Holds a single two-coordinate point and draws it as a line across the whole grid height, while
 * ID exposes alertId to the alert tooling.
 */
using System.Drawing;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.graph.tools;

namespace Alerts
{
	/// <summary>A vertical line at one time (points[0][0]); alerts can watch it being reached.</summary>
	internal class VerticalLine : ChartElements.ChartDrawingObject, IAlertTool
	{
		public string alertId = "";

		public VerticalLine(ChartPanel p, int stick)
		{
			chartPanel = p;
			points = new double[1][];
			points[0] = new double[2];
			stickTo = stick;
			selectedPoint = -1;
		}

		public string ID
		{
			get { return alertId; }
			set { alertId = value; }
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			Point p = ToScreen(panel, grid, points[0]);
			// The pen is at least 1 pixel wide, even when width is 0 or negative.
			using (Pen pen = new Pen(Color.FromArgb(color2), System.Math.Max(1, width)))
				g.DrawLine(pen, p.X, grid.OriginY, p.X, grid.OriginY + grid.Height);
		}
	}
}
