using System;

namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// The order types the common order panel of the screens library switches on, as getOrderTypeByName returns
	/// them: market, limit, stop and the manual (dated) limit trade.
	/// </summary>
	public partial class Const
	{
		public const int MARKET = VALUE_MARKET;
		public const int LIMIT = VALUE_LIMIT;
		public const int STOP = VALUE_STOP;
		public const int ManualLimit = VALUE_MANUAL;
	}
}
