using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash.indicators
{
    public class iEnvelopes : iBuildInIndicator
    {
        private int maPeriod;
        private int maMethod;
        private double deviation;
        private iMAEx ma;
        public int MaPeriod
        {
            get
            {
                return maPeriod;
            }
        }
        public int MaMethod
        {
            get
            {
                return maMethod;
            }
        }
        public double Deviation
        {
            get
            {
                return deviation;
            }
        }
        
        public iEnvelopes(int maPeriod, int maMethod, double deviation, PriceType priceType)
            : base(2)
        {
            this.PriceType = priceType;
            this.maPeriod = maPeriod;
            this.maMethod = maMethod;
            this.deviation = deviation;
            ma = new iMAEx(MaPeriod, MaMethod, 0, PriceType);
            ma.Parent = Parent;
        }
        public override string Name
        {
            get
            {
                return "iEnvelopes";
            }
            set
			{
			}
        }
        public override string Key
        {
            get
            {
                // Deviation is formatted with ten decimals so keys differ for close values.
                return base.Key + MaPeriod + MaMethod + Deviation.ToString("F10") + PriceType;
            }
        }

        public override CashItem Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
                ma.Parent = value;
            }
        }

        /// <summary>
        /// Refresh replaces the inner average with a new one rather than resetting it, then binds
        /// it to the current Parent.
        /// </summary>
        public override void Refresh(int count)
        {
            this.ma = new iMAEx(MaPeriod, MaMethod, 0, PriceType);
            this.ma.Parent = Parent;
            base.Refresh(count);
        }

        public override void NextBar(bool callBound)
        {
            ma.NextBar(callBound);
            base.NextBar(callBound);
        }

        public override void OnQuote(bool callBound)
        {
            // The inner average is updated first so GetValue returns its value for the current
            // bar.
            ma.OnQuote(callBound);
            if (Parent != null && Count > maPeriod)
            {
                double md = ma.GetValue();
                SetValue(1, 0, (1.0d - deviation * 0.01) * md);
                SetValue(0, 0, (1.0d + deviation * 0.01) * md);
            }
        }

        internal override double[] GetValues()
        {
            return base.GetValues();
        }

        internal override void SetValues(double[] data)
        {
            base.SetValues(data);
            // The same array is also handed to the inner average.
            ma.SetValues(data);
        }
    }
}
