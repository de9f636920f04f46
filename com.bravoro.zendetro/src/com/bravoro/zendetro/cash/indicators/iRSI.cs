using System;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// The builtin <code>Relative Strengh Index</code> indicator.
	/// </summary>
	public class iRSI : iRSIEx
	{
		/// <summary>
		/// RSI fixed to close prices; all other parameters pass straight to iRSIEx.
		/// </summary>
		public iRSI(int rsiPeriod, int maPeriod, int maMode, int rsiMethod):base(rsiPeriod, maPeriod, PriceType.Close, maMode, rsiMethod)
		{}

		public override string Name
		{
			get{return "iRSI";}
			set{}
		}
	}
}
