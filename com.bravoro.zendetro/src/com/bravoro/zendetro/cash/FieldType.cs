namespace com.bravoro.zendetro.cash
{
	/// <summary>
	/// Which quote side a bar is built from; values run from zero without gaps, in the order
	/// ask, bid, last price that BaseInterval's flat layout uses.
	/// </summary>
	public enum FieldType
	{
		Ask = 0,
		Bid = 1,
		LastPrice = 2,

		ftClose = Ask,
		ftOpen = Bid,
		ftHigh = LastPrice,
	}
}
