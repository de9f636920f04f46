using System;

namespace com.bravoro.zendetro
{
	/// <summary>
	/// Groups of chart periods a vendor allows (commons.chart.AllowedPeriods): bit flags,
	/// All being every group.
	/// </summary>
	[Flags]
	public enum AllowedPeriodsGroups
	{
		Tick = 1,
		Intraday = 2,
		Day = 4,
		Daily = 8,
		Year = 16,
		All = Tick | Intraday | Day | Daily | Year,
		/// <summary>Every group but Year: tick, intraday, day and week/month bars.</summary>
		MSFT = Tick | Intraday | Day | Daily,
	}
}
