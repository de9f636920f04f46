/*
 * An indicator that gives the standard deviation of a price about a moving average of the same
 * period, method and price type. It owns an inner iMAEx whose parent is kept equal to its own and
 * whose bar and quote updates run before its own. On each quote the deviation is computed over the
 * last MaPeriod prices once more than MaPeriod bars exist. iStdDev is the same indicator with no
 * output shift.
 */
using System;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;

namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// Summary description for iStdDevEx.
    /// </summary>
    public class iStdDevEx : iBuildInIndicator
    {
        #region Private fields
        private int fMaPeriod;
        private int fMAMethod;
        private iMAEx fMa;
        #endregion //Private fields

        #region Public methods
        public int MaPeriod { get { return fMaPeriod; } }
        public int MAMethod { get { return fMAMethod; } }
        #endregion //Public methods

        #region Constructors
        /// <summary>
        /// The inner average always has shift 0; maShift moves only this indicator's own output
        /// series.
        /// </summary>
        public iStdDevEx(int period, int maMethod, int maShift, PriceType priceType) : base(1) {
            fMaPeriod = period;
            fMAMethod = maMethod;
            PriceType = priceType;

            fMa = new iMAEx(period, maMethod, 0, priceType);
            fMa.Parent = this.Parent;

            ((ExpandDoubleVector)this.Data[0]).Shift = maShift;
        }
        #endregion //Constructors

        #region Properties
        public override String Name {
            get { return "iStdDev"; }
            set {}
        }
        public override String Key {
            // Period, method and price type are appended, so instances with different settings get
            // different keys.
            get { return base.Key + fMaPeriod + fMAMethod + PriceType; }
        }
        public override CashItem Parent {
            get { return base.Parent; }
            // Keeps the inner average on the same CashItem whenever the parent changes.
            set { base.Parent = value; fMa.Parent = value; }
        }
        #endregion //Public methods

        /// <summary>
        /// Building a new average drops its past state, so it is rebuilt in step with the base
        /// recalculation.
        /// </summary>
        override public void Refresh(int count) {

            // The average is rebuilt so that it recomputes from the start with the current parent
            // and, on an array, the same array.
            fMa = new iMAEx(fMaPeriod, fMAMethod, 0, this.PriceType);
            fMa.Parent = Parent;
            if (UseCalcOnArray)
                fMa.SetValues(GetValues());

            base.Refresh(count);
        }
        /// <summary>
        /// The inner average advances first so it is on the same bar when this indicator updates.
        /// </summary>
        override public void NextBar(bool callBound) {
            fMa.NextBar(callBound);
            base.NextBar(callBound);
        }

        /// <summary>
        /// Updates the average first so GetValue returns the current mean; with mean 2 and prices
        /// 1, 2, 3 over period 3, the result is sqrt((1+0+1)/3) ≈ 0.816.
        /// </summary>
        override public void OnQuote(bool callBound) {
			
            fMa.OnQuote(callBound);
            int count = Count;
			
            // Leaves the value unset until Count exceeds the period, so every price index from 0
            // to MaPeriod-1 exists.
            if(fMaPeriod < count) {
                double sum = 0;
                double avgBid = fMa.GetValue();

                for (int j = 0; j < fMaPeriod; j++ )
                {
                    double d = GetPrice(this.PriceType, j);
                    sum += ((d - avgBid)*(d - avgBid));
                }

                SetValue(0, 0, Math.Sqrt(sum / fMaPeriod));
            }
        }

        internal override double[] GetValues() {
            return base.GetValues();
        }

        /// <summary>
        /// Passes the same values to the inner average so both work on one array.
        /// </summary>
        internal override void SetValues(double[] values) {
            base.SetValues(values);
            fMa.SetValues(values);
        }
    }

    /// <summary>
    /// Summary description for iStdDev.
    /// </summary>
    public class iStdDev : iStdDevEx
    {
        /// <summary>
        /// Shift 0, so output lines up with the current bar.
        /// </summary>
        public iStdDev(int period, int maMethod, PriceType priceType)
            : base(period, maMethod, 0, priceType) { }
    }
}
