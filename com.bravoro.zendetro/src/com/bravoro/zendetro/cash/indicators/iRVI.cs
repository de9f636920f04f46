/*
 * For each bar, writes (close - open) / (high - low) to output 0 and a moving average of that
 * ratio, with the configured period and mode, to output 1. The ratios are kept in expandVector:
 * Refresh replaces it with an empty one, NextBar appends a 0.0 slot and each quote overwrites the
 * last slot. OnQuote therefore needs a slot added since the last Refresh.
 */
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	 /// <summary>
	 /// Relative vigor index indicator
	 /// </summary>
	 public class iRVI : iBuildInIndicator
	 {
		  private int maPeriod, maMode;

		  public int MaPeriod {
				get { return maPeriod; }
		  }

		  public int MaMode {
				get { return maMode; }
		  }

		  private ExpandDoubleVector expandVector;

		  public iRVI(int maPeriod, int maMode):base(2)
		  {
				this.maPeriod = maPeriod;
				this.maMode = maMode;
		  }

		  public override string Name {
				get { return "iRVI"; }
				set { }
		  }

		  public override string Key
		  {
				get  { return base.Key + MaPeriod + MaMode; }
		  }

		  public override void Refresh(int count)
		  {
				expandVector = new ExpandDoubleVector();
				base.Refresh(count);
		  }

		  public override void NextBar(bool callBound)
		  {
				expandVector.Add(0.0);
				base.NextBar(callBound);
		  }

		  public override void OnQuote(bool callBound)
		  {
				if (Parent == null)
					 return;
				double open = GetPrice(PriceType.Open);
				double close = GetPrice(PriceType.Close);
				double high = GetPrice(PriceType.High);
				double low = GetPrice(PriceType.Low);

				high -= low;
				double rvi = (close - open);
				// A zero range leaves close - open unscaled; otherwise open 10, close 12, high 13
				// and low 9 give 2 / 4 = 0.5.
				if(high > 0.0)
					 rvi /= high;
				expandVector[expandVector.Length - 1] = rvi;
				SetValue(0, 0, rvi);
				SetValue(1, 0, BaseMath.MA(maMode, expandVector, maPeriod, expandVector.Length - 1, false));
		  }
	 }
}
