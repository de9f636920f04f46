using System;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Bollinger bands. Line 0 (MODE_MAIN) is the moving average of the price over maPeriod bars
	/// (method maMode, as iMAEx), lines 1 (MODE_UPPER) and 2 (MODE_LOWER) lie deviation times
	/// confidence standard deviations above and below it. The standard deviation is taken over
	/// the same bars around the average and divided by the period, as iStdDevEx does. All three
	/// lines are moved by bandsShift.
	/// </summary>
	public class iBandsEx : iBuildInIndicator
	{
		private int fMaPeriod;
		private int fMaMode;
		private double fDeviation;
		private int fBandsShift;
		private double fConfidence;
		private iMAEx fMa;

		public iBandsEx(int maPeriod, int maMode, double deviation, int bandsShift, PriceType priceType, double confidence)
			: base(3)
		{
			fMaPeriod = maPeriod;
			fMaMode = maMode;
			fDeviation = deviation;
			fBandsShift = bandsShift;
			fConfidence = confidence;
			PriceType = priceType;

			fMa = new iMAEx(maPeriod, maMode, 0, priceType);
			// Parent may not be set yet; the Parent setter keeps fMa in step later.
			fMa.Parent = this.Parent;

			for (int i = 0; i < Data.Length; i++)
				((ExpandDoubleVector)this.Data[i]).Shift = bandsShift;
		}

		public int MaPeriod { get { return fMaPeriod; } }
		public int MaMode { get { return fMaMode; } }
		public double Deviation { get { return fDeviation; } }
		public int BandsShift { get { return fBandsShift; } }
		public double Confidence { get { return fConfidence; } }

		public override string Name
		{
			get
			{
				return "iBandsEx";
			}
			set
			{
			}
		}

		public override string Key
		{
			get
			{
				return base.Key + fMaPeriod + fMaMode + fDeviation + fBandsShift + fConfidence + PriceType;
			}
		}

		public override CashItem Parent
		{
			get { return base.Parent; }
			set { base.Parent = value; fMa.Parent = value; }
		}

		public override void Refresh(int count)
		{
			// The average is rebuilt so that it recomputes from the start with the current parent.
			fMa = new iMAEx(fMaPeriod, fMaMode, 0, this.PriceType);
			fMa.Parent = Parent;
			if (UseCalcOnArray)
				fMa.SetValues(GetValues());

			base.Refresh(count);
		}

		public override void NextBar(bool callBound)
		{
			// The average advances first, so its value is current when the bands are computed.
			fMa.NextBar(callBound);
			base.NextBar(callBound);
		}

		public override void OnQuote(bool callBound)
		{
			fMa.OnQuote(callBound);
			int count = Count;

			// Needs more bars than the period, as the average does.
			if (fMaPeriod > 0 && fMaPeriod < count)
			{
				double ma = fMa.GetValue();
				double sum = 0;
				for (int j = 0; j < fMaPeriod; j++)
				{
					double d = GetPrice(this.PriceType, j);
					sum += (d - ma) * (d - ma);
				}
				double width = fDeviation * fConfidence * Math.Sqrt(sum / fMaPeriod);

				SetValue(0, 0, ma);
				SetValue(1, 0, ma + width);
				SetValue(2, 0, ma - width);
			}
		}

		internal override void SetValues(double[] values)
		{
			base.SetValues(values);
			// The same values are pushed into the inner average as well.
			fMa.SetValues(values);
		}
	}
}
