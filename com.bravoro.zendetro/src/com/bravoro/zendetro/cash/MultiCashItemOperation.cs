namespace com.bravoro.zendetro.cash
{
	/// <summary>
	/// How a multi-symbol series combines its members. MultiCashItem walks the values from 0
	/// upward until one has no name, so they must run without gaps.
	/// </summary>
	public enum MultiCashItemOperation
	{
		SUM = 0,
		MUL = 1,
		AVG = 2,
	}
}
