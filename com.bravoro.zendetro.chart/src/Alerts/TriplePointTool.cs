using System;
using System.Collections.Generic;
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace Alerts
{
	internal class TriplePointTool:ChartElements.ChartDrawingObject
	{
		/// <summary>
		/// Holds three points, drawn as a ray. selectedPoint -1 means no point is selected.
		/// </summary>
		public TriplePointTool(com.bravoro.zendetro.chart.ChartPanel p, int stick)
		{
			chartPanel = p;
			points = new double[3][];
			for (int i = 0; i < 3; i++)
			{
				points[i] = new double[2];
			}
			stickTo = stick;
			isRay = true;
			selectedPoint = -1;
			
		}

		/// <summary>A line from the point in the direction dx, dy to the window's right edge (one step where it does not lead right).</summary>
		protected static void DrawRay(Graphics g, Pen p, ChartGrid grid, Point from, int dx, int dy)
		{
			int x = grid.OriginX + grid.Width;
			g.DrawLine(p, from, dx > 0 ? new Point(x, from.Y + (int)((long)dy * (x - from.X) / dx)) : new Point(from.X + dx, from.Y + dy));
		}
	}

	/// <summary>Andrew's pitchfork: the median line from the first point through the middle of the other two, and its parallels through them.</summary>
	internal class AndrewPitchfork : TriplePointTool
	{
		public AndrewPitchfork(ChartPanel p, int stick) : base(p, stick)
		{
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]), c = ToScreen(panel, grid, points[2]);
			int dx = (b.X + c.X) / 2 - a.X, dy = (b.Y + c.Y) / 2 - a.Y;
			using (Pen p = NewPen())
			{
				g.DrawLine(p, b, c);
				DrawRay(g, p, grid, a, dx, dy);
				DrawRay(g, p, grid, b, dx, dy);
				DrawRay(g, p, grid, c, dx, dy);
			}
		}
	}

	/// <summary>
	/// Fibonacci phi channel: the line through the first two points and its parallels at each
	/// level (percent) of the channel's width, the third point's distance from that line.
	/// </summary>
	internal class FibonacciPhiChannel : TriplePointTool
	{
		public FibonacciPhiChannel(ChartPanel p, int stick) : base(p, stick)
		{
			levels = new double[] { 0, 38.2, 61.8, 100, 161.8, 261.8, 423.6 };
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]), c = ToScreen(panel, grid, points[2]);
			int dx = b.X - a.X, dy = b.Y - a.Y;
			// The third point less its foot on the base line: the channel's width across.
			double t = dx == 0 && dy == 0 ? 0 : ((double)(c.X - a.X) * dx + (double)(c.Y - a.Y) * dy) / ((double)dx * dx + (double)dy * dy);
			double wx = c.X - a.X - t * dx, wy = c.Y - a.Y - t * dy;
			using (Pen p = NewPen())
				for (int i = 0; i < levels.Length; i++)
					DrawRay(g, p, grid, new Point(a.X + (int)Math.Round(wx * levels[i] / 100), a.Y + (int)Math.Round(wy * levels[i] / 100)), dx, dy);
		}
	}

	/// <summary>
	/// Fibonacci spiral: the golden spiral around the first point through the second, its radius
	/// growing by phi each quarter turn, turning towards the third point's side.
	/// </summary>
	internal class FibonacciSpiral : TriplePointTool
	{
		public FibonacciSpiral(ChartPanel p, int stick) : base(p, stick)
		{
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]), c = ToScreen(panel, grid, points[2]);
			double r = Math.Sqrt((double)(b.X - a.X) * (b.X - a.X) + (double)(b.Y - a.Y) * (b.Y - a.Y)), angle = Math.Atan2(b.Y - a.Y, b.X - a.X);
			if (r < 1)
				return;
			int turn = (long)(b.X - a.X) * (c.Y - a.Y) - (long)(b.Y - a.Y) * (c.X - a.X) < 0 ? -1 : 1;
			// Out to the window's farthest corner.
			double limit = 0;
			foreach (Point corner in new Point[] { new Point(grid.OriginX, grid.OriginY), new Point(grid.OriginX + grid.Width, grid.OriginY), new Point(grid.OriginX, grid.OriginY + grid.Height), new Point(grid.OriginX + grid.Width, grid.OriginY + grid.Height) })
				limit = Math.Max(limit, Math.Sqrt((double)(corner.X - a.X) * (corner.X - a.X) + (double)(corner.Y - a.Y) * (corner.Y - a.Y)));
			List<PointF> curve = new List<PointF>();
			for (double s = 0, radius = r; curve.Count < 2 || radius < limit * 1.1; s += 0.05, radius = r * Math.Pow((1 + Math.Sqrt(5)) / 2, 2 * s / Math.PI))
				curve.Add(new PointF((float)(a.X + radius * Math.Cos(angle + turn * s)), (float)(a.Y + radius * Math.Sin(angle + turn * s))));
			using (Pen p = NewPen())
				g.DrawLines(p, curve.ToArray());
		}
	}
}
