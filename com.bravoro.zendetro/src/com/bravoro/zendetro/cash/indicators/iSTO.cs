namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Stochastic oscillator. Line 0 (MODE_MAIN) is %K: over the last 'slowing' bars, the sum of
	/// (close - lowest low) divided by the sum of (highest high - lowest low), the extremes taken
	/// over kPeriod bars ending at each of those bars, times 100 (100 when the range is empty).
	/// Line 1 (MODE_SIGNAL) is the moving average of %K over dPeriod bars by 'method'
	/// (0 simple, 1 exponential, 2 smoothed, 3 linear weighted).
	/// </summary>
	public class iSTO : iBuildInIndicator
	{
		private int fKPeriod;
		private int fDPeriod;
		private int fSlowing;
		private int fMethod;

		public iSTO(int kPeriod, int dPeriod, int slowing, int method)
			: base(2)
		{
			fKPeriod = kPeriod;
			fDPeriod = dPeriod;
			fSlowing = slowing < 1 ? 1 : slowing;
			fMethod = method;
		}

		public int KPeriod { get { return fKPeriod; } }
		public int DPeriod { get { return fDPeriod; } }
		public int Slowing { get { return fSlowing; } }
		public int Method { get { return fMethod; } }

		public override string Name
		{
			get
			{
				return "iSTO";
			}
			set
			{
			}
		}

		public override string Key
		{
			get
			{
				return base.Key + fKPeriod + fDPeriod + fSlowing + fMethod;
			}
		}

		public override void OnQuote(bool callBound)
		{
			int count = Count;
			// %K needs kPeriod bars for each of the 'slowing' bars it sums.
			int mainFrom = fKPeriod + fSlowing - 1;
			if (fKPeriod <= 0 || count < mainFrom)
				return;

			double num = 0;
			double den = 0;
			for (int s = 0; s < fSlowing; s++)
			{
				double hh = GetPrice(PriceType.High, s);
				double ll = GetPrice(PriceType.Low, s);
				for (int j = s + 1; j < s + fKPeriod; j++)
				{
					double h = GetPrice(PriceType.High, j);
					double l = GetPrice(PriceType.Low, j);
					if (h > hh) hh = h;
					if (l < ll) ll = l;
				}
				num += GetPrice(PriceType.Close, s) - ll;
				den += hh - ll;
			}
			SetValue(0, 0, den == 0 ? 100 : 100 * num / den);

			// The signal needs dPeriod values of %K.
			if (fDPeriod <= 0 || count < mainFrom + fDPeriod - 1)
				return;
			SetValue(1, 0, SignalValue(count - mainFrom + 1));
		}

		/// <summary>Average of %K by the method; 'valid' is how many %K values exist.</summary>
		private double SignalValue(int valid)
		{
			double sma = 0;
			for (int i = 0; i < fDPeriod; i++)
				sma += GetValue(0, i);
			sma /= fDPeriod;

			// Exponential and smoothed averages start from the simple one on their first value.
			bool first = valid <= fDPeriod;
			double prev = first ? 0 : GetValue(1, 1);
			double main = GetValue(0, 0);
			switch (fMethod)
			{
				case 1:
					return first ? sma : prev + 2.0 / (fDPeriod + 1) * (main - prev);
				case 2:
					return first ? sma : (prev * (fDPeriod - 1) + main) / fDPeriod;
				case 3:
					double sum = 0;
					double weights = 0;
					for (int i = 0; i < fDPeriod; i++)
					{
						sum += (fDPeriod - i) * GetValue(0, i);
						weights += fDPeriod - i;
					}
					return sum / weights;
				default:
					return sma;
			}
		}
	}
}
