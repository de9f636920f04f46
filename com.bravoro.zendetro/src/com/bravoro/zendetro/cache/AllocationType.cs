namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// How an accounts group splits an order amount. The values index the list
	/// { "Fixed", "Percentage", "By Balance" } of AccountsGroup; the screens use other names for them.
	/// </summary>
	public enum AllocationType
	{
		Fixed = 0,
		Persentage = 1,
		Balance = 2,

		Amount = Fixed,
		Equally = Fixed,
		Percentage = Persentage,
		PERCENT = Persentage,
		BALANCE = Balance,
		BalanceSize = Balance,
		BalanceFactor = Balance,
		Proportional = Balance,
	}
}
