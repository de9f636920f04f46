using com.bravoro.zendetro.cash.indicators;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.chart
{
	/// <summary>Checks what the chart screen accepts.</summary>
	internal static class ScreenValidator
	{
		/// <summary>
		/// A script goes on a chart as an indicator or strategy of its own; packages and empty
		/// projects do not.
		/// </summary>
		public static bool AcceptIndicatorAsSeparated(PTLIndicator indicator)
		{
			if (indicator == null)
				return false;
			ProjectType type = indicator.ProjectType;
			return type != ProjectType.Package && type != ProjectType.Empty;
		}
	}

	/// <summary>Moves a chart's view to given bars.</summary>
	internal static class ChartScreenSetter
	{
		/// <summary>Scrolls the main grid so the last of the bars is in view, and selects them.</summary>
		public static void ShowBars(ChartPanel chart, System.Collections.Generic.List<int> bars)
		{
			if (bars == null || bars.Count == 0 || chart.ViewStates.Count == 0)
				return;
			int last = bars[0];
			foreach (int b in bars)
				if (b > last)
					last = b;
			ChartGrid grid = (ChartGrid)chart.ViewStates[0];
			grid.StickToEnd = false;
			grid.SetLastBar(last);
			chart.UpdateScrollBar();
			chart.Refresh();
		}
	}
}
