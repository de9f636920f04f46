/*
 * Computes a directional movement index with three output lines: 0 the averaged index, 1 the minus
 * directional value and 2 the plus directional value. Four internal vectors hold, per bar,
 * positive movement, negative movement, true range and the raw index; NextBar appends a zero to
 * each, OnQuote overwrites the newest slot and averages it, and Refresh empties them.
 */
using System;

namespace com.bravoro.zendetro.cash.indicators
{
    public class iADXEx : iBuildInIndicator
    {
        private const int TPosDM = 0;
        private const int TNegDM = 1;
        private const int TTr = 2;
        private const int TIndcValues = 3;

        private int maPeriod;
        private int maMode;
        private ExpandDoubleVector[] dvec;


        public int MaPeriod {
            get {
                return maPeriod;
            }
        }

        public int MaMode {
            get {
                return maMode;
            }
        }
        public iADXEx(int maPeriod, PriceType priceType, int maMode)
            : base(3)
        {
            this.PriceType = priceType;
            this.maMode = maMode;
            this.maPeriod = maPeriod;
            dvec = new ExpandDoubleVector[4];
            for (int i = 0; i < dvec.Length; i++)
            {
                dvec[i] = new ExpandDoubleVector();
            }
        }

        public override string Name {
            get {
                return "iADXEx";
            }
            set
			{
			}
        }

        public override string Key {
            get {
                return base.Key + MaMode + MaPeriod;
            }
        }

        /// <summary>
        /// Averages the newest timePeriod values ending at the last element, choosing SMA, EMA,
        /// SMMA or LWMA by mode 0 to 3; any other mode yields 0.
        /// </summary>
        private double GetValue(IDoubleVector values, int timePeriod, int maMode)
        {
            int sym = maMode;
            switch (sym)
            {
                case 0:
                    return BaseMath.SMA(values, timePeriod, values.Length - 1, false);
                case 1:
                    return BaseMath.EMA(values, timePeriod, values.Length - 1, false);
                case 2:
                    return BaseMath.SMMA(values, timePeriod, values.Length - 1, false);
                case 3:
                    return BaseMath.LWMA(values, timePeriod, values.Length - 1, false);
            }
            return 0;
        }

        public override void Refresh(int count)
        {
            foreach (ExpandDoubleVector v in dvec)
            {
                v.Length = 0;
            }
            base.Refresh(count);
        }
        
        /// <summary>
        /// The vectors grow in step with new bars so their last slot belongs to the current bar.
        /// </summary>
        public override void NextBar(bool callBound)
        {
            for (int i = 0; i < dvec.Length; i++)
            {
                this.dvec[i].Add(0);
            }
            base.NextBar(callBound);
        }

        /// <summary>
        /// Here the true-range input is just the configured price; iADX overrides this to use the
        /// base true range.
        /// </summary>
        protected override double GetTrueRange()
        {
            return GetPrice(PriceType);
        }

        protected virtual double GetBaseTrueRange()
        {
            return base.GetTrueRange();
        }

        public override void OnQuote(bool callBound)
        {
            // Needs more than maPeriod bars, since the averages and the previous bar's high and
            // low are read.
            if (Parent != null && Count > maPeriod)
            {
                this.dvec[TTr][this.dvec[TTr].Length - 1] = GetTrueRange();
                double tr = GetValue(this.dvec[TTr], maPeriod, maMode);
                
                double dir1 = GetPrice(PriceType.High) - GetPrice(PriceType.High, 1);
                if (dir1 < 0)
                {
                    dir1 = 0;
                }
                double dir2 = GetPrice(PriceType.Low, 1) - GetPrice(PriceType.Low);
                if (dir2 < 0)
                {
                    dir2 = 0;
                }
                // Only the larger movement is kept, and a tie keeps the downward one. Example:
                // high up 2 and low down 3 give dir1 0 and dir2 3.
                if (dir1 > dir2)
                {
                    dir2 = 0;
                }
                else
                {
                    dir1 = 0;
                }
                this.dvec[TPosDM][this.dvec[TPosDM].Length - 1] = dir1;
                this.dvec[TNegDM][this.dvec[TNegDM].Length - 1] = dir2;
                double dPlus = 0, dMinus = 0;
                // A zero true-range average leaves both directional values at 0 rather than
                // dividing by zero.
                if (tr > 0)
                {
                    dPlus = 100.0 * (GetValue(this.dvec[TPosDM], maPeriod, maMode) / tr);
                    dMinus = 100.0 * (GetValue(this.dvec[TNegDM], maPeriod, maMode) / tr);
                }
                double temp = dPlus + dMinus;
                if (temp > 0)
                {
                    // Example: dPlus 30 and dMinus 10 store 20 / 40 * 100 = 50.
                    this.dvec[TIndcValues][this.dvec[TIndcValues].Length - 1] = ((Math.Abs(dPlus - dMinus) / (dPlus + dMinus)) * 100.0);
                }
                else
                {
                    this.dvec[TIndcValues][this.dvec[TIndcValues].Length - 1] = 0;
                }
                double temp2 = GetValue(this.dvec[TIndcValues], maPeriod, maMode);
                // Output slots: 0 gets the averaged index, 2 the plus value and 1 the minus value.
                SetValue(0, 0, temp2);
                SetValue(2, 0, dPlus);
                SetValue(1, 0, dMinus);
            }
        }
    }
}
