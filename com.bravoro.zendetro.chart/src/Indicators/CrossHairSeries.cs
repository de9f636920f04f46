using System.Collections.Generic;
using System.Drawing;
using com.bravoro.zendetro.chart;

namespace Indicators
{
	/// <summary>
	/// The cross-hair tool: dragging it selects a range of bars whose high, low, change and
	/// volume the chart shows.
	/// </summary>
	internal class CrossHairSeries : ChartElements.ChartDrawingObject
	{
		public class BarSelection
		{
			public List<int> Indexes = new List<int>();
		}

		public BarSelection Selection = new BarSelection();

		public CrossHairSeries(ChartPanel p)
		{
			chartPanel = p;
		}

		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			if (Selection.Indexes.Count == 0)
				return;
			int x1 = panel.XOf(Selection.Indexes[0]), x2 = panel.XOf(Selection.Indexes[Selection.Indexes.Count - 1]);
			using (SolidBrush b = new SolidBrush(Color.FromArgb(40, Color.Blue)))
				g.FillRectangle(b, System.Math.Min(x1, x2), grid.OriginY, System.Math.Abs(x2 - x1) + 1, grid.Height);
		}
	}
}
