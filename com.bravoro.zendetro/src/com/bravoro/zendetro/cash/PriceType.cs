namespace com.bravoro.zendetro.cash
{
	/// <summary>
	/// Price of a bar. Values run from zero without gaps (BaseInterval lays its values out by
	/// them); the order is the one the source lists show (Open, Close, High, Low, Median,
	/// Typical, Weighted close). The pt* names are the same values under other names.
	/// </summary>
	public enum PriceType
	{
		Open = 0,
		Close = 1,
		High = 2,
		Low = 3,
		Medium = 4,
		Typical = 5,
		Weihgted = 6,

		ptOpen = Open,
		ptClose = Close,
		ptHigh = High,
		ptLow = Low,
		ptMedian = Medium,
		ptTypical = Typical,
		ptWeightedClose = Weihgted,
	}
}
