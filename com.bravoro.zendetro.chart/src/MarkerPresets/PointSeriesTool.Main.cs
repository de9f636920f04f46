using System.Drawing;
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.chart;

namespace MarkerPresets
{
	/// <summary>A polygon (or, with two points, a rectangle) filled with its background colour.</summary>
	internal partial class PointSeriesTool
	{
		public Color GetBackgroundColor()
		{
			return backgroundColor;
		}

		public void SetBackgroundColor(Color color)
		{
			backgroundColor = color;
			backgroundBrush = new SolidBrush(Color.FromArgb(80, color));
		}

		/// <summary>Rebuilds the fill from the restored colour after the points were read back.</summary>
		private void RebuildFillAndPen()
		{
			SetBackgroundColor(backgroundColor);
			pen = new Pen(Color.FromArgb(color2), width);
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			if (points.Length < 2)
				return;
			Point[] pts;
			if (points.Length == 2)
			{
				Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]);
				pts = new Point[] { a, new Point(b.X, a.Y), b, new Point(a.X, b.Y) };
			}
			else
			{
				pts = new Point[points.Length];
				for (int i = 0; i < points.Length; i++)
					pts[i] = ToScreen(panel, grid, points[i]);
			}
			if (drawBackground && backgroundBrush != null)
				g.FillPolygon(backgroundBrush, pts);
			using (Pen p = new Pen(Color.FromArgb(color2), System.Math.Max(1, width)))
				g.DrawPolygon(p, pts);
		}
	}
}
