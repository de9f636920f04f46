/*
 * Computes a stop-and-reverse line from each bar's low and high and writes it as output value 0.
 * The stop trails one side of price and steps toward the bar's extreme by a factor sac, which
 * grows by Step per bar up to koefX. It flips to the other side when price touches it. NextBar
 * snapshots the running state and OnQuote restores it before every recomputation, so repeated
 * quotes within a bar don't compound; Refresh resets the running state.
 */
using System;

using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	public class iSAR:iBuildInIndicator
	{

        public double Step
        {
            get
            {
                return step;
            }
        }
        public double KoefX
        {
            get
            {
                return koefX;
            }
        }
        private double step;
        private double maximum;
        /// <summary>
        /// Cap for sac. sac keeps growing while it is below the cap, so it can pass koefX by up to
        /// one Step: Step 0.05 and koefX 0.12 give 0.05, 0.10, then about 0.15.
        /// </summary>
        private double koefX = 0.2;


        /// <summary>
        /// Side flag. It is 1 while the stop sits above price and fmaxx tracks the lowest low, and
        /// 0 while the stop sits below price and r tracks the highest high.
        /// </summary>
        private int n = 1;
        private double ssar = 0, sac = 0;
        private bool first = true;
        private double fmaxx = 1e8, r = 0;
        /// <summary>
        /// The running values as the previous bar closed them; each quote of the current bar
        /// starts again from these, so the stop and sac advance once per bar.
        /// </summary>
        private int barN = 1;
        private double barSsar = 0, barSac = 0, barFmaxx = 1e8, barR = 0;
        private bool barFirst = true;

        public iSAR(double step, double maximum, double koefX)
            : base(1)
        {
            this.step = step;
            this.maximum = maximum;
            this.koefX = koefX;
        }

        public override string Name
        {
            get
            {
                return "iSAR";
            }
            set
            {
            }
        }
        public override string Key
        {
            get
            {
                return base.Key + Step.ToString("F10") + maximum.ToString("F10");
            }
        }
        public override void Refresh(int count)
        {
            n = 1;
            ssar = 0;
            sac = 0;
            first = true;
            r = 0;
            fmaxx = 1e8;
            base.Refresh(count);
        }
        public override void NextBar(bool callBound)
        {
            barN = n; barSsar = ssar; barSac = sac; barFirst = first; barFmaxx = fmaxx; barR = r;
            base.NextBar(callBound);
        }
		public override void OnQuote(bool callBound)
        {
            n = barN; ssar = barSsar; sac = barSac; first = barFirst; fmaxx = barFmaxx; r = barR;
            // The first usable low seeds the stop, and with n at 1 and fmaxx at 1e8 the first bar
            // flips at once: low 10 and high 12 give ssar 10 <= 12, so ssar = min(1e8, 10) = 10, n
            // = 0, r = 12.
            if (first)
            {
                ssar = GetPrice(PriceType.Low);
                if (ssar > 0)
                {
                    first = false;
                }
                else
                    return;
            }
            double ysm = GetPrice(PriceType.Low);
            double vs = GetPrice(PriceType.High);

            if (ysm > 0 && vs > 0)
            {
                if (n == 0)
                {
                    if (ssar >= ysm)
                    {
                        ssar = System.Math.Max(vs, r);
                        sac = this.Step;
                        r = vs;
                        fmaxx = ysm;
                        n = 1;
                    }
                    else
                    {
                        ssar = (ysm - ssar) * sac + ssar;
                        if (sac < koefX)
                            sac = sac + this.Step;
                        if (r < vs)
                            r = vs;

                    }
                }
                else
                {
                    if (ssar <= vs)
                    {
                        ssar = System.Math.Min(fmaxx, ysm);
                        sac = this.Step;
                        fmaxx = ysm;
                        r = vs;
                        n = 0;
                    }
                    else
                    {
                        ssar = (vs - ssar) * sac + ssar;
                        if (sac < koefX)
                            sac = sac + this.Step;
                        if (fmaxx > ysm)
                            fmaxx = ysm;

                    }
                }
                if (vs > 0 && ysm > 0 && ssar > 0)
                    SetValue(0, ssar);
            }
        }
	}
}
