namespace com.bravoro.zendetro.cash
{
	/// <summary>
	/// History (cash item) types a CashRow reads its rows by. BID is the plain quote type (1),
	/// LAST the trade quote type (4), as CashItem keeps them.
	/// </summary>
	public class CashHistoryModes
	{
		public const int HISTORY_MODE_BID = 1;
		public const int HISTORY_MODE_LAST = 4;
		public const int HISTORY_MODE_ASK = 5;
		public const int HISTORY_MODE_BIDASK_AVERAGE = 6;
		public const int HISTORY_MODE_ASKBID_HIGHLOW = 7;
	}
}
