using System.Drawing;
using com.bravoro.zendetro.chart;

namespace Protocol
{
	internal class FibonacciRetracement: ChartElements.ChartDrawingObject
	{			
		public FibonacciRetracement (ChartPanel p, int stick)
		{
			chartPanel = p;
			// Two anchor points, each held as a pair of doubles.
			points = new double[2][];
			for (int i=0;i<2;i++)
				points[i]=new double[2];

			stickTo = stick;
			// Base level
			levels = new double[10];
			levels[0] = 0;	// 0.0 %
			levels[1] = 23.6;	// 23.6 %
			levels[2] = 38.2;	// 38.2 %
			levels[3] = 50;	// 50.0 %
			levels[4] = 61.8;	// 61.8 %
			levels[5] = 76.4;	// 76.4 %
			levels[6] = 100;	// 100.0 %
			levels[7] = 161.8;	// 161.8 %
			levels[8] = 261.8;	// 261.8 %
			levels[9] = 423.6;	// 423.6 %
			// Starts at -1, outside the point indexes 0 and 1.
			selectedPoint = -1;
		} // FibonacciRetracement()

		/// <summary>
		/// The line through the points, then a line per level between them: 0 % at the second
		/// point's price, 100 % at the first's.
		/// </summary>
		public override void Paint (Graphics g, ChartPanel panel, ChartGrid grid)
		{
			base.Paint (g, panel, grid);
			double[] prices = new double[levels.Length];
			for (int i = 0; i < levels.Length; i++)
				prices[i] = points[1][1] + (points[0][1] - points[1][1]) * levels[i] / 100;
			PaintLevels (g, panel, grid, prices, points[0], points[1]);
		}
	} // FibonacciRetracement class
} // Protocol namespace
