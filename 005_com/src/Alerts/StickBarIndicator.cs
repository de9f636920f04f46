using com.bravoro.zendetro.chart;

namespace Alerts
{
	internal class StickBarIndicator : ChartElements.ChartDrawingObject
	{
		/// <summary>
		/// Single-point object fixed to the given stick, draggable, with no point selected at
		/// first.
		/// </summary>
		public StickBarIndicator(ChartPanel p, int stick)
		{
			chart2 = p;
			points = new double[1][];
			for (int i = 0; i < 1; i++)
			{
				points[i] = new double[2];
			}
			stickTo2 = stick;
			canDrag2 = true;
			selectedPoint = -1;
		}
	}
}
