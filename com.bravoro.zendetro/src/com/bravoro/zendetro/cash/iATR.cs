/*
 * Computes an average true range indicator. A parallel vector holds one true range per bar. Each
 * quote writes the latest bar's true range into it and sets the indicator value to a moving
 * average of those ranges, using the chosen mode and period. Refresh and NextBar keep the vector's
 * length in step with the bar count.
 */
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
namespace com.bravoro.zendetro.cash
{
    public class iATR : iBuildInIndicator
    {
        private int maPeriod;
        private int maMode;
        private ExpandDoubleVector trueRanges;
        public int MaPeriod { get { return this.maPeriod; } }
        public int MaMode { get { return this.maMode; } }

        public iATR(int maPeriod, int maMode)
            : base(1)
        {
            this.maPeriod = maPeriod;
            this.maMode = maMode;
            this.trueRanges = new ExpandDoubleVector();

        }

        public override string Name
        {
            get
            {
                return "iATR";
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
                // Appending the period and the mode gives indicators with different settings
                // distinct keys.
                return base.Key + MaPeriod + MaMode;
            }
        }

        public override void Refresh(int count)
        {
            trueRanges.Length = count;
            base.Refresh(count);
        }
        public override void NextBar(bool callBound)
        {
            trueRanges.Add(0);
            base.NextBar(callBound);
        }

        override public void OnQuote(bool callBound)
        {
            // Nothing is computed until there are more bars than the period, and each quote
            // overwrites only the last slot of the true-range vector.
            if ((Parent != null) && (Count > maPeriod))
            {
                trueRanges[trueRanges.Length - 1] = GetTrueRange();
                SetValue(BaseMath.MA(maMode, trueRanges, this.maPeriod, trueRanges.Length - 1, false));
            }
        }
    }
}
