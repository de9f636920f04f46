namespace com.bravoro.zendetro.cash
{
	/// <summary>
	/// What a symbol's history is built from: bars from the quotes (service 1) or ticks from the
	/// trades (service 4); the values are the quote services the history subscribes to.
	/// </summary>
	public enum HistoryType
	{
		ChartType = 1,
		TickType = 4
	}

	/// <summary>
	/// Option subscriptions: Service.Day asks for the options of one expiry day, strike and kind.
	/// </summary>
	public class OptionSymbol
	{
		public enum Service
		{
			Day = OptionCashItem.DayOptions
		}
	}
}
