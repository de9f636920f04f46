using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// Single-buffer moving average. Method 0 is simple, 1 exponential, 2 a running simple average
    /// and 3 linear weighted. Any other method leaves the buffer unset.
    /// </summary>
    public class iMAEx : iBuildInIndicator
    {
        private int period;
        private int method;
        /// <summary>
        /// Request the period
        /// </summary>
        public int MAPeriod
        {
            get
            {
                return period;
            }
        }
        /// <summary>
        /// Request the MA Method
        /// </summary>
        public int MaMethod
        {
            get
            {
                return method;
            }
        }
        /// <summary>
        /// Constructor / Inicializator of the indicator    
        /// </summary>
        /// <param name="period">Period of moving average</param>
        /// <param name="method">0 - Simple, 1 - Exponential, 2 - Average (Simple), 3 - Linear weighted</param>
        /// <param name="maShift">1 indicator moved into the future, -1 - into to past, 0 - without shift</param>
        /// <param name="priceType">Which price to use in calculations</param>
        public iMAEx(int period, int method, int maShift, PriceType priceType)
            : base(1)
        {
            this.period = period;
            this.method = method;
            this.PriceType = priceType;
            ((ExpandDoubleVector)this.Data[0]).Shift = maShift;
        }
        /// <summary>
        /// Request the name
        /// </summary>
        public override string Name
        {
            get
            {
                return "iMAEx";
            }
            set
			{
			}
        }
        /// <summary>
        /// Key to be used in caching
        /// </summary>
        public override string Key
        {
            get
            {
                // The cache key joins the period, method and price type without separators.
                return base.Key + MAPeriod + MaMethod + PriceType;
            }
        }
        /// <summary>
        /// Being called when new quote occured
        /// </summary>
        /// <param name="callBound"></param>
        public override void OnQuote(bool callBound)
        {
            switch (method)
            {
                case 0:
                    DoSmaCalculationFunction();
                    break;
                case 1:
                    DoEmaCalculationFunction();
                    break;
                case 2:
                    DoSmaCalculationFunction2();
                    break;
                case 3:
                    DoLwmaCalculationFunction();
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Calculates value of the simple moving average
        /// </summary>
        private void DoSmaCalculationFunction()
        {
            // Needs more than period bars. It averages the prices at offsets 0 to period-1, so the
            // current bar is included.
            int count = Count;
            if (Parent != null && count > period)
            {
                double dSum = 0;
                for (int i = 0; i < period; i++)
                {
                    dSum += GetPrice(PriceType, i);
                }
                SetValue(0, dSum / period);
            }
        }

        /// <summary>
        /// Returns this indicator's most recent positive value from bar 1 back, which is the
        /// previous average. It returns 0 when there is none.
        /// </summary>
        private double GetSMA(int bars)
        {
            for (int i = 1; i < bars; i++)
            {
                double val = GetValue(i);
                if (val > 0)
                {
                    return val;
                }
            }
            return 0;
        }

        private void DoEmaCalculationFunction()
        {
            int count = Count;
            if (count > period)
            {
                // The smoothing factor is 2/(period+1). For example, period 9 gives 0.2, so the
                // new value is prev + 0.2*(price - prev).
                double dSmoothFactor = 2.0d / (period + 1.0d);
                double val = GetPrice(PriceType);
                if (val > 0)
                {
                    double sma = GetSMA(count);
                    // With no earlier positive value, the series is seeded with the raw price.
                    if (sma > 0)
                    {
                        SetValue(0, sma + dSmoothFactor * (val - sma));
                    }
                    else
                    {
                        SetValue(0, val);
                    }
                }
            }
        }

        /// <param name="bars">specify the count of valid value</param>
        private double GetSMA2(int bars)
        {
            int i = period;
            if (i < bars)
            {
                double val = GetValue(i);
                if (val > 0)
                {
                    return val;
                }
                for (i++; i < bars; i++)
                {
                    val = GetValue(i);
                    if (val > 0)
                    {
                        return val;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Averaged SMA(Simple Moving Average), Average for a proce forlasd period.
        /// </summary>
        private void DoSmaCalculationFunction2()
        {
            int count = Count;                                                          // request size of vector
            // Unlike the other methods, this one starts once count equals period. The first value
            // is the plain average, and later values adjust that sum by an older stored value and
            // the current price.
            if (Parent != null && count >= period)
            {
                double dSum = 0;
                for (int i = 0; i < period; i++)
                {
                    dSum += GetPrice(PriceType, i);
                }
                double sum2 = GetSMA2(count);
                if (count > period && sum2 > 0)
                {
                    SetValue(0, (dSum - GetSMA2(count) + GetPrice(PriceType)) / period);
                }
                else
                {
                    SetValue(0, dSum / period);
                }
            }
        }

        /// <summary>
        /// Linear weighted SMA (MA) of a price with the period N.
        /// </summary>
        private void DoLwmaCalculationFunction()
        {
            int count = Count;
            if (Parent != null && count > period)
            {
                double dSum = 0;
                double dDivisor = 0;
                // linear weighting
                for (int i = period; i > 0; i--)
                {
                    dSum += i * GetPrice(PriceType, period - i);
                    dDivisor += i;
                }
                SetValue(0, dSum / dDivisor);
            }
        }
    }
}
