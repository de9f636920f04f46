/*
 * Computes the relative strength index of the applied price on one output line and a moving
 * average of it on a second. NextBar appends a slot to a per-bar RSI history, and each OnQuote
 * overwrites the newest slot and then averages the history. Below RSIPeriod bars, or with method
 * 0, the RSI comes from a fresh scan of recent prices. Method 1 instead updates the running gain
 * and loss averages shared through AvgUp, AvgDn and PrevClose. Refresh must run before NextBar or
 * OnQuote, because it is the only place the history is created.
 */
using System;

///RSIEx指标
namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// 指标类型RSIEx<br></br>
    /// 指标名称相对强弱指数移动平均值<br></br>
    /// 指标参数RSI周期，Signal周期，应用价格，MA方法，RSI方法 (0-枚举法，1-平滑法)<br></br>
    /// <br></br>
    /// 定义：<br></br>
    /// 相对强弱指数（RSI）实质是：一定时期内上涨点数之和的平均值占上涨点数、下跌点数之和的平均值的百分比。<br></br>
    /// 它 通过比较一段时期内的平均收盘涨数和平均收盘跌数来分析市场买卖盘的意向和实力，从而作出未来市场的走势。<br></br>
    /// <br></br>
    /// 原理与用法：<br></br>
    /// RSI指标属于市场分析指标，通过分析特定时期的买盘与卖盘的力量对比，以预测中、短期股价的走势。<br></br>
    /// RSI指标认为任何股票，其股价只会在100和0之间波动，超买超卖是RSI指标的重要功能。<br></br>
    /// RSI
    /// 指标的使用要领是：当RSI处于80以上，市场是超买现象，持续一段时间时极可能出现回档，要考虑出货。RSI处于20以下，市场是超卖，持续一段时间时极可能出现反弹现象，可以逢低吸纳。RSI在20-80之间是常态盘整格局。
    /// <br />
    /// 注意事项：<br />
    /// RSI反映了多空双方的超买超卖现象，但从RSI的形成过程可以看出，RSI主要是基于价格变动而非成交量变动, 因此未反映更极端的价格变动。这一弱点使得RSI仅
    /// 可视为投资者于投资策略中的辅助。
    /// </summary>
    public class iRSIEx : iBuildInIndicator
    {
        private int mRSIPeriod;
        private int mMaPeriod;
        private int mMaMode;
        private int mRSIMethod;

        /// <summary>
        /// Gain and loss averages over RSIPeriod. GetRSIValue1 rebuilds them and GetRSIValue2
        /// smooths them, so the last scan seeds the smoothing.
        /// </summary>
        internal double AvgUp;
        internal double AvgDn;
        /// <summary>
        /// Last positive price seen; the next smoothed change is measured from it.
        /// </summary>
        internal double PrevClose;
        /// <summary>
        /// One RSI value per bar, newest last; it is the input to the signal average.
        /// </summary>
        private ExpandDoubleVector mRSIValues;


        public int RSIPeriod
        {
            get { return mRSIPeriod; }
        }

        public int MaPeriod
        {
            get { return mMaPeriod; }
        }

        public int MaMode
        {
            get { return mMaMode; }
        }

        public int RSIMethod
        {
            get { return mRSIMethod; }
        }

        public iRSIEx(int rsiPeriod, int maPeriod, PriceType priceType, int maMode, int rsiMethod)
            : base(2)
        {
            mRSIPeriod = rsiPeriod;
            mMaPeriod = maPeriod;
            PriceType = priceType;
            mMaMode = maMode;
            mRSIMethod = rsiMethod;
        }

        public override string Name
        {
            get { return "iRSIEx"; }
            set { }
        }

        public override string Key
        {
            get { return base.Key + RSIPeriod + MaPeriod + MaMode + PriceType + RSIMethod; }
        }

        #region GetRSIValue BarIndex
        /// <summary>
        /// Scans back from offset 0 over up to RSIPeriod bars that have a positive price. Each
        /// difference is the newer price minus the older one, so a positive difference adds to
        /// AvgUp. At offset 0 the price is compared with itself, which gives 0, and that still
        /// counts as one of the bars.
        /// </summary>
        private void GetRSIValue1(int barIndex)
        {
            AvgUp = 0;
            AvgDn = 0;

            int i = 0, bars = 0;

            double prevClose = GetPrice(PriceType);
            if (prevClose > 0) PrevClose = prevClose;

            double curClose;
            double price;
            for (i = 0; i < barIndex && bars < RSIPeriod; i++)
            {
                curClose = GetPrice(PriceType, i);
                if (curClose > 0)
                {
                    price = prevClose - curClose;
                    if (price > 0)
                    {
                        AvgUp += price / RSIPeriod;
                    }
                    else
                    {
                        AvgDn += (-(price / RSIPeriod));
                    }

                    if (Math.Abs(price) > 0.0000001) prevClose = curClose;
                    bars++;
                }
            }

            double rsi = 0;
            // Equals 100 * AvgUp / (AvgUp + AvgDn), so AvgUp 0.6 and AvgDn 0.2 give 75. An AvgDn
            // of 0 gives 100, both at 0 give NaN, and before RSIPeriod bars exist the value is 0.
            if (barIndex >= RSIPeriod) rsi = 100.0 * (1.0 - 1.0 / (1 + AvgUp / AvgDn));
            mRSIValues[mRSIValues.Length - 1] = rsi;
            SetValue(0, 0, rsi);
        }

        /// <summary>
        /// Folds the change since the previous call's price into the averages. Example: with
        /// RSIPeriod 14, AvgUp 0.5 and a rise of 1.9, AvgUp becomes (0.5 * 13 + 1.9) / 14 = 0.6,
        /// while AvgDn shrinks by 13/14. A non-positive price leaves all state untouched.
        /// </summary>
        private void GetRSIValue2(int barIndex)
        {
            double curClose = GetPrice(PriceType);

            if (curClose > 0)
            {
                double inc = curClose - PrevClose;
                PrevClose = curClose;

                if (inc > 0)
                {
                    AvgUp = (AvgUp * (RSIPeriod - 1) + inc) / RSIPeriod;
                    AvgDn = (AvgDn * (RSIPeriod - 1) + 0) / RSIPeriod;
                }
                else
                {
                    AvgUp = (AvgUp * (RSIPeriod - 1) + 0) / RSIPeriod;
                    AvgDn = (AvgDn * (RSIPeriod - 1) - inc) / RSIPeriod;
                }

                double rsi = 0;
                if (barIndex >= RSIPeriod) rsi = 100.0 * (1.0 - 1.0 / (1 + AvgUp / AvgDn));
                mRSIValues[mRSIValues.Length - 1] = rsi;
                SetValue(0, 0, rsi);
            }
        }

        #endregion


        public override void NextBar(bool callBound)
        {
            // Opens this bar's RSI slot, which OnQuote then overwrites.
            mRSIValues.Add(0);
            base.NextBar(callBound);
        }

        public override void Refresh(int count)
        {
            // Clears the running state and the history so the next scan starts fresh. mRSIValues
            // is created only here.
            this.AvgUp = 0;
            this.AvgDn = 0;
            this.PrevClose = 0;
            mRSIValues = new ExpandDoubleVector();

            base.Refresh(count);
        }

        public override void OnQuote(bool callBound)
        {
            int barIndex = Count;

            // Too few bars, or method 0, means a full rescan, and method 1 means smoothing. Any
            // other method leaves the RSI line and its history slot as they were.
            if (barIndex < RSIPeriod)
            {
                GetRSIValue1(barIndex);
            }
            else
            {
                switch (RSIMethod)
                {
                    case 0:
                        GetRSIValue1(barIndex);
                        break;
                    case 1:
                        GetRSIValue2(barIndex);
                        break;
                }
            }

            // Signal line: the average of the stored RSI values over MaPeriod entries ending at
            // the newest, using MaMode. It is recomputed on every call, whatever the method.
            SetValue(1, 0, BaseMath.MA(MaMode, mRSIValues, MaPeriod, mRSIValues.Length - 1, false));
        }

    }
}
