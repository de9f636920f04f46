/*
 * Computes a per-bar ratio from highs and lows. For each bar, FAux0 keeps how far the high rose
 * above the previous high and FAux1 how far the low fell below the previous low, both floored at
 * zero. The value is the FMAPeriod average of FAux0 divided by the sum of both averages.
 */
using com.bravoro.zendetro.cash;
using CommonLib;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Summary description for iDeMarker.
	/// </summary>
	public class iDeMarker : iBuildInIndicator
	{
		public iDeMarker(int maPeriod) : base(1)
		{
			FMAPeriod = maPeriod;
		}
		private int FMAPeriod;

		public override string Name
		{
			get
			{
				return "iDeMarker";
			}
			set
			{
			}
		}
		public override string Key
		{
            get
            {
                return base.Key + FMAPeriod;
            }
		}
		

		private ExpandDoubleVector FAux0;
		private ExpandDoubleVector FAux1;


		public override void Refresh(int count)
		{
			FAux0 = new ExpandDoubleVector();
			FAux1 = new ExpandDoubleVector();
			base.Refresh(count);
		}
		
		public override void NextBar(bool callBound)
		{
			// Each new bar gets a zero slot, which OnQuote overwrites with values from the latest
			// quote.
			FAux0.Add(0);
			FAux1.Add(0);
			base.NextBar (callBound);
		}
		
		public override void OnQuote(bool callBound)
		{
			if(this.Parent != null) 
			{
				double helpVariable = 0;
				helpVariable = this.GetPrice(PriceType.High)-this.GetPrice(PriceType.High,1);
				FAux0[FAux0.Length -1] = (helpVariable>0)?helpVariable:0;

				helpVariable = this.GetPrice(PriceType.Low,1)-this.GetPrice(PriceType.Low);
				FAux1[FAux1.Length -1] = (helpVariable>0)?helpVariable:0;

				double first = BaseMath.SMA(FAux0,FMAPeriod,FAux0.Length-1, false);
				double second = BaseMath.SMA(FAux1,FMAPeriod,FAux1.Length-1, false);
				double helpSum = first + second;


				// With first 2 and second 1 the value is 2/3; when both averages are zero, no
				// value is set for the bar.
				if ( helpSum > 0 )
				{
					SetValue(first / helpSum);
				}
			}
		}
	}
}
