/*
 * Single-point drawing object tied to `stick`, with a line width of 4 and no point selected.
 */
using com.bravoro.zendetro.chart;

namespace App.Studies.Stick
{
	internal class StickLineIndicator : ChartElements.ChartDrawingObject
	{
		public StickLineIndicator(ChartPanel p, int stick)
		{
			chartPanel = p;
			points = new double[1][];
			for (int i = 0; i < 1; i++)
			{
				points[i] = new double[2];
			}
			stickTo = stick;
			width = 4;
			selectedPoint = -1;
		}
	}
}
