namespace com.bravoro.zendetro.cash.indicators
{
    public class iOsMA : iBuildInIndicator
    {
        int fastMaPeriod;
        int slowMaPeriod;
        int signalMAPeriod;

        iMACDEx iMacd;

        public int FastMaPeriod
        {
            get
            {
                return fastMaPeriod;
            }
        }

        public int SlowMaPeriod
        {
            get
            {
                return slowMaPeriod;
            }
        }

        public int SignalMaPeriod
        {
            get
            {
                return signalMAPeriod;
            }
        }

        public iOsMA(int fastMAPeriod, int slowMaPeriod, int signalPeriod, PriceType priceType)
            : base(1)
        {
            this.fastMaPeriod = fastMAPeriod;
            this.slowMaPeriod = slowMaPeriod;
            this.signalMAPeriod = signalPeriod;
            PriceType = priceType;

            this.iMacd = new iMACDEx(fastMAPeriod, slowMaPeriod, signalPeriod, priceType);
            // Parent is still null here; the inner MACD gets its source only once the Parent
            // setter runs.
            this.iMacd.Parent = this.Parent;
        }

        public override string Name
        {
            get
            {
                return "iOsMA";
            }
            set
            {
            }
        }

        public override string Key
        {
            get
            {
                // Appends the three periods and the price type's name to the base key: periods 12,
                // 26, 9 with PriceType.Close add "12269Close".
                return base.Key + FastMaPeriod + SlowMaPeriod + SignalMaPeriod + PriceType;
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
                iMacd.Parent = value;
            }
        }

        public override void NextBar(bool callBound)
        {
            iMacd.NextBar(callBound);

            base.NextBar(callBound);
        }

        public override void Refresh(int count)
        {
            iMacd = new iMACDEx(fastMaPeriod, slowMaPeriod, signalMAPeriod, PriceType);
            iMacd.Parent = Parent;

            base.Refresh(count);
        }

        public override void OnQuote(bool callBound)
        {
            // Without a Parent the bar keeps the 0 appended by NextBar, and the inner MACD is not
            // updated for that quote either.
            if( Parent != null) {
                iMacd.OnQuote(callBound);
                SetValue(iMacd.GetValue(0, 0) - iMacd.GetValue(1, 0));
            }
        }
    }
}
