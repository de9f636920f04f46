/*
 * Computes a money flow index. For each bar, typical price times volume is stored as bull flow
 * when the typical price rose from the previous bar, otherwise as bear flow. Each quote sums the
 * last period entries of both vectors and sets the value to 100 - 100/(1 + bull/bear). NextBar
 * adds one zero entry to each vector per bar, and Refresh replaces both vectors with empty ones.
 */
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
namespace com.bravoro.zendetro.cash
{
    public class iMFI : iBuildInIndicator
    {
        private int mfiPeriod;
        private ExpandDoubleVector BullPower;
        private ExpandDoubleVector BearPower;

        public int MFIPeriod { get { return this.mfiPeriod; } }

        public iMFI(int mfiPeriod):base(1)
        {
            this.mfiPeriod = mfiPeriod;
            this.BullPower = new ExpandDoubleVector();
            this.BearPower = new ExpandDoubleVector();
        }

        public override string Name
        {
            get
            {
                return "iMFI";
            }
            set
            {
                // do nothing here as Name is read only
            }
        }

        public override string Key
        {
            get
            {
                return base.Key + MFIPeriod;
            }
        }

        public override void Refresh(int count)
        {
            BullPower = new ExpandDoubleVector();
            BearPower = new ExpandDoubleVector();
            base.Refresh(count);
        }
        public override void NextBar(bool callBound)
        {
            BullPower.Add(0);
            BearPower.Add(0);
            base.NextBar(callBound);
        }
        /// <summary>
        /// Sums up to period values, walking back from index count-1, and sums fewer when count is
        /// smaller. For example, period 3 and count 5 sum indices 4, 3 and 2.
        /// </summary>
        private double CalculateSumm(ExpandDoubleVector values, int period, int count)
        {
            int i = count - 1;
            int counter = 0;
            double summ = 0;
            while ((i >= 0) && (counter < period)) { summ += values[i]; counter++; i--; }
            return summ;
        }
        override public void OnQuote(bool callBound)
        {
            int count = Count;
            if ((Parent != null) && (count > mfiPeriod))
            {
                double priceTypical = this.GetPrice(PriceType.Typical);
                double prevPriceTypical = this.GetPrice(PriceType.Typical, 1);
                // Equal typical prices fall into the bear branch.
                if (priceTypical > prevPriceTypical)
                {
                    BullPower[count - 1] = priceTypical * Parent.GetVolume(count - 1);
                    BearPower[count - 1] = 0;
                }
                else
                {
                    BullPower[count - 1] = 0;
                    BearPower[count - 1] = priceTypical * Parent.GetVolume(count - 1);
                }
                double currentBullPower = CalculateSumm(BullPower, mfiPeriod, count);
                double currentBearPower = CalculateSumm(BearPower, mfiPeriod, count);
                // With no bear flow the ratio is undefined, so the value is fixed at 100. For
                // example, bull 300 and bear 100 give 100 - 100/4 = 75.
                if (currentBearPower > 0.0)
                { base.SetValue(100.0 - (100.0 / (1 + currentBullPower / currentBearPower))); }
                else
                    base.SetValue(100.0);
            }
        }
    }
}
