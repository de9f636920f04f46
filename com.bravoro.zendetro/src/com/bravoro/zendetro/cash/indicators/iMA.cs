namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Moving average of close prices without shift: iMAEx fixed to PriceType.Close.
	/// </summary>
	public class iMA : iMAEx
	{
		/// <param name="period">Period of moving average</param>
		/// <param name="method">0 - Simple, 1 - Exponential, 2 - Average (Simple), 3 - Linear weighted</param>
		public iMA(int period, int method)
			: base(period, method, 0, PriceType.Close)
		{
		}

		public override string Name
		{
			get
			{
				return "iMA";
			}
			set
			{
			}
		}
	}
}
