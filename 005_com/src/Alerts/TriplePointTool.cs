namespace Alerts
{
	internal class TriplePointTool:ChartElements.ChartDrawingObject
	{
		/// <summary>
		/// Holds three points, drawn as a ray. selectedPoint -1 means no point is selected.
		/// </summary>
		public TriplePointTool(com.bravoro.zendetro.chart.ChartPanel p, int stick)
		{
			chart2 = p;
			points = new double[3][];
			for (int i = 0; i < 3; i++)
			{
				points[i] = new double[2];
			}
			stickTo2 = stick;
			isRay = true;
			selectedPoint = -1;
			
		}
	}
}
