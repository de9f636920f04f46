using com.bravoro.zendetro.cash;

namespace App.Studies
{
	/// <summary>Names of the chart's data.</summary>
	internal static class ChartDataLoader
	{
		/// <summary>The display name of a period (e.g. "1 Minute").</summary>
		public static string GetPeriodName(int period)
		{
			return Periods.getTicName(period, false);
		}
	}
}
