/*
 * A two-point chart drawing object that doubles as an alert tool; its ID property reads and writes
 * the public alertId field directly.
 */
namespace Indicators
{
	internal class TrendLine:ChartElements.ChartDrawingObject, com.bravoro.zendetro.chart.graph.tools.IAlertTool
	{
		public string alertId = "";

		public TrendLine(com.bravoro.zendetro.chart.ChartPanel p, int stick)
		{
			chartPanel = p;
			points = new double[2][];
			for (int i = 0; i < 2; i++)
			{
				points[i] = new double[2];
			}
			stickTo = stick;
			selectedPoint = -1;

			
		}

		public string ID
		{
			get
			{
				return alertId;
			}
			set
			{
				alertId = value;
			}
		}
	}
}
