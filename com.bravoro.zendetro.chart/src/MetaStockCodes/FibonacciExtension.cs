using System.Drawing;
using com.bravoro.zendetro.chart;

namespace MetaStockCodes
{
	internal class FibonacciExtension: ChartElements.ChartDrawingObject
	{
		public FibonacciExtension (ChartPanel p, int stick)
		{
			chartPanel = p;
			// Three anchor points, each held as a pair of doubles.
			points = new double[3][];
			for (int i=0;i<3;i++)
				points[i]=new double[2];

			stickTo = stick;
			isRay = true;
			// Build up default levels.
			levels = new double[7];
			levels[0] = 0;	// 0.0 %
			levels[1] = .618;	// 61.8 %
			levels[2] = 1;	// 100.0 %
			levels[3] = 1.618;	// 161.8 %
			levels[4] = 2.618;	// 261.8%
			levels[5] = 4.236;	// 423.6%
			levels[6] = 6.854;	// 685.4%
			// Starts at -1, outside the point indexes 0 to 2.
			selectedPoint = -1;
		} // FibonacciExtension()

		/// <summary>
		/// The lines through the points, then a line per level from the third point on: the move
		/// from the first point to the second, times the level, added to the third's price.
		/// </summary>
		public override void Paint (Graphics g, ChartPanel panel, ChartGrid grid)
		{
			base.Paint (g, panel, grid);
			double[] prices = new double[levels.Length];
			for (int i = 0; i < levels.Length; i++)
				prices[i] = points[2][1] + (points[1][1] - points[0][1]) * levels[i];
			PaintLevels (g, panel, grid, prices, points[2], points[1]);
		}
	} // FibonacciExtension class
} // MetaStockCodes namespace
