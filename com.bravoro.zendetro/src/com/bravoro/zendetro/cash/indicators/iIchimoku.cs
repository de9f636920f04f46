using System;

namespace com.bravoro.zendetro.cash.indicators
{
    public class iIchimoku : iBuildInIndicator
    {
        public int TenkanSen
        {
            get
            {
                return val1;
            }
        }
        public int KijunSen
        {
            get
            {
                return val2;
            }
        }
        public int SenkouSpanB
        {
            get
            {
                return val3;
            }
        }
        private int val1 = 9;
        private int val2 = 26;
        private int val3 = 52;

        public iIchimoku(int tenkanSen, int kijunSen, int senkouSpanB)
            : base(5)
        {
            val1 = tenkanSen;
            val2 = kijunSen;
            val3 = senkouSpanB;
        }
        public override string Name
        {
            get
            {
                return "iIchimoku";
            }
            set
			{
			}
        }

        public override string Key
        {
            get
            {
                return base.Key + TenkanSen + KijunSen + SenkouSpanB;
            }
        }

        private ExpandDoubleVector indsbuf = null;
        public override void Refresh(int count)
        {
            this.indsbuf = new ExpandDoubleVector();
            base.Refresh(count);
        }

        public override void NextBar(bool callBound)
        {
            this.indsbuf.Add(0);
            base.NextBar(callBound);
        }

        /// <summary>
        /// Scans offsets from bars down to 1, so the bar at offset 0 is not included, and returns
        /// the mean of the highest high and lowest low found; bars of 0 or less returns 0. Example:
        /// highs peaking at 1.20 and lows bottoming at 1.10 give 1.15.
        /// </summary>
        private double GetHiddenMid(int bars, int count)
        {
            double highest = 0;
            double lowest = 1000000.0;
            double price = 0;
            bool hasResult = false;
            for (; bars > 0; bars--)
            {
                hasResult = true;
                price = GetPrice(PriceType.High, bars);
                if (highest < price)
                {
                    highest = price;
                }
                price = GetPrice(PriceType.Low, bars);
                if (lowest > price)
                {
                    lowest = price;
                }
            }
            if (!hasResult)
            {
                return 0;
            }
            return ((highest + lowest) / 2.0);
        }


        public override void OnQuote(bool callBound)
        {
            int count = Count;
            if (count > val1 && count > val2 && count > val3)
            {
                // Tenkan-Sen
                SetValue(0, 0, GetHiddenMid(val1, count));
                // Kijun-Sen
                SetValue(1, 0, GetHiddenMid(val2, count));
                // Chikou Span
                SetValue(4, val2, GetPrice(PriceType.Close));
                double a0 = GetValue(0, val2);
                double a1 = GetValue(1, val2);
                // Calculate SSA
                double price = 0;
                // Both branches give the plain midpoint: a0 1.3 and a1 1.1 yield 0.1 + 1.1 = 1.2.
                if (a0 > a1)
                {
                    price = ((a0 - a1) / 2) + a1;
                }
                else
                {
                    price = ((a1 - a0) / 2) + a0;
                }
                SetValue(2, 0, price);
                // Senkou-Spen B
                double price2 = 0;

                indsbuf[indsbuf.Length - 1] = GetHiddenMid(val3, count);

                price2 = indsbuf[indsbuf.Length - 1 - val2];
                SetValue(3, 0, price2);
            }
        }
    }
}
