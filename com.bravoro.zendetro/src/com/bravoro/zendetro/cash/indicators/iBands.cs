/*
 * Fixes iBandsEx to the Close price with the given period, mode, deviation, shift and confidence;
 * Name always reads iBands and ignores assignment.
 */
namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Summary description for iBands.
	/// </summary>
	public class iBands : iBandsEx
	{
		public iBands(int maPeriod, int maMode, double deviation, int bandsShift, double confidence)
			: base(maPeriod, maMode, deviation, bandsShift, PriceType.Close, confidence)
		{
		}

		public override string Name
		{
			get
			{
				return "iBands";
			}
			set
			{
			}
		}
	}
}
