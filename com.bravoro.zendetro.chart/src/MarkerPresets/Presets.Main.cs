using System.Drawing;
using com.bravoro.zendetro.chart;

namespace MarkerPresets
{
	internal partial class AlertLine
	{
		/// <summary>The price label stays inside the window: an unset or outside x goes to the right edge.</summary>
		private void RecalculatePosition()
		{
			if (chartPanel == null || chartPanel.ViewStates.Count == 0)
				return;
			ChartGrid grid = (ChartGrid)chartPanel.ViewStates[0];
			if (xText < 0 || xText > grid.Width)
				xText = grid.Width - 60;
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			int y = grid.YOf(points[0][1]);
			using (Pen p = NewPen())
				g.DrawLine(p, grid.OriginX, y, grid.OriginX + grid.Width, y);
		}
	}

	internal partial class FibonacciArcDrawing
	{
		/// <summary>Levels are kept in descending order so the arcs are drawn from the outside in.</summary>
		private void UpdateDrawing()
		{
			if (levels != null)
			{
				System.Array.Sort(levels);
				System.Array.Reverse(levels);
			}
		}
	}
}
