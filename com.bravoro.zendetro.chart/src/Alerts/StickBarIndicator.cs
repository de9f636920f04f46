/*
 * Draws Fibonacci time zones, which are vertical lines at the anchor point and then at 1, 2, 3, 5,
 * 8… bar widths to its right. The chart drawing object base holds the anchor point and the pen,
 * and maps the point to the screen.
 */
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace Alerts
{
	internal class StickBarIndicator : ChartElements.ChartDrawingObject
	{
		/// <summary>
		/// Sets up a single draggable anchor point with two coordinates, tied to `stick`; a
		/// `selectedPoint` of -1 means no point is selected.
		/// </summary>
		public StickBarIndicator(ChartPanel p, int stick)
		{
			chartPanel = p;
			points = new double[1][];
			for (int i = 0; i < 1; i++)
			{
				points[i] = new double[2];
			}
			stickTo = stick;
			canDrag = true;
			selectedPoint = -1;
		}
	}

	/// <summary>Fibonacci time zones: a vertical line at 0, 1, 2, 3, 5, 8, 13... bars from the point.</summary>
	internal class FibonacciTimeZones : StickBarIndicator
	{
		public FibonacciTimeZones(ChartPanel p, int stick) : base(p, stick)
		{
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			// `bar` is the pixel width of one bar, taken as the gap between the screen x of bar 1
			// and of bar 0.
			int x = ToScreen(panel, grid, points[0]).X, bar = panel.XOf(1) - panel.XOf(0);
			using (Pen p = NewPen())
			{
				g.DrawLine(p, x, grid.OriginY, x, grid.OriginY + grid.Height);
				// `(a, b)` steps through Fibonacci pairs: (1,2) → (2,3) → (3,5) → (5,8), so `a`
				// yields 1, 2, 3, 5, 8. Drawing stops at the grid's right edge, and stops at once
				// if `bar` is zero or negative.
				for (long a = 1, b = 2; bar > 0 && x + a * bar <= grid.OriginX + grid.Width; b = a + b, a = b - a)
					g.DrawLine(p, (int)(x + a * bar), grid.OriginY, (int)(x + a * bar), grid.OriginY + grid.Height);
			}
		}
	}
}
