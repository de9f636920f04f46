/*
 * Computes a commodity channel index on a single output line, using an inner moving average of the
 * applied price. The inner average belongs to this indicator. It is built in the constructor and
 * again in Refresh, and it receives the same Parent through the overridden setter. It is advanced
 * ahead of the indicator in NextBar and OnQuote. On each quote, the price's distance from that
 * average is divided by 0.015 times the mean absolute deviation of the last MaPeriod prices from
 * it.
 */
using System;

///CCIEx指标
namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// 指标类型CCIEx<br></br>
    /// 指标名称顺势指标(Commodity Channel Index)<br></br>
    /// 指标参数Period，MA方法，应用价格<br></br>
    /// 定义：<br></br>
    /// 判断当前价格是否已经脱离正常价格范围。超过通道之外，表示脱离正常范围之外，属超买现象，反向趋势的信号；如果从通道之外向趋势靠传两次回升，而第二回回升没有超过通道，这是市场趋势的信号；当价格穿过通道之内，表示已经进入正常范围，将进入盘整状态，等待再一次机会。<br></br>
    /// 原理：<br></br>
    /// 顺势指标测出股价偏离其移动平均线的变动状况，以研判股价的超买超卖现象，可用来反映股价偏离的程度。<br></br>
    /// 研判：<br></br>
    /// CCI指标以100和-100这两条线为参照，当指标在＋100线以上，表明股价已经进入非常态区间，股价运行的重心有所偏移，股价处于强势状态，应及时采取踏空策略。在这一区域，股价表现很可能超出你的预料。当指标在-100线以下，表明股价已经进入另一个非常态区间，股价运行的重心有所偏移，股价处于弱势状态，应及时采取止损策略。在这一区域，股价表现依然很可能超出你的预料。一般来说，在这两个区域出现的机会大于风险只要有适当的投资策略，找到适当的进出场位置，都是有钱可赚的。<br></br>
    /// 使用法则：<br></br>
    /// CCI指数波动于+100～ -100之间时<br></br>
    /// （1）当CCI>0时，上涨趋势强于下跌趋势<br></br>
    /// （2） CCI ＜ 0时，下跌趋势强于上涨趋势<br></br>
    /// （3） CCI 在±100之间窄幅震荡时，行情不明朗<br></br>
    /// （4） CCＩ上穿+100线时，股价已进入非常态区间---超买区，应及时采取踏空策略。<br></br>
    /// （5） CCＩ下穿-100线时，股价已进入另一个非常态区间---超卖区，应及时采取止损策略<br></br>
    /// （6）CCI指标波动于-100～+100之间为区间波动<br></br>
    /// （7）当CCI指标从-100线下方向上突破-100线而进入-100～+100线内时【超卖状态】,表明股价脱离常态而进入异常状态,此时应地考虑建仓;当CCI指标从+100线上方向下突破+100线而重新进入-100～+100线内时【超买状态】,表明股价可能要强势回调,此时应考虑平仓.当CCI指标从-100线下穿越-200线时,表明股价的弱势已经形成,此时应坚决平仓;
    /// 当CCI指标从+100线的上方的超买区域勇往直前地上升时,表明强势股的terminal rally”可能,股价将加速上涨,此时应坚决持股待涨或逢低加仓.
    /// CCI 可以测量股价是否已超出常态分布范围,为确定转势点,以便重新采取行动提供依据<br></br>
    /// 注意事项：<br></br>
    /// CCI指标非常活跃，指标密集点较多，买卖信号比较频繁，因此不适合市场波动起伏不大时运用。
    /// </summary>
    public class iCCIEx : iBuildInIndicator
    {
        /// <summary>
        /// Length of the inner average, and also the number of prices (offsets 0 to MaPeriod - 1)
        /// summed in the deviation loop.
        /// </summary>
        private int mMaPeriod;
        /// <summary>
        /// Passed unchanged to the inner average as its method; this class does not interpret it.
        /// </summary>
        private int mMaType;
        /// <summary>
        /// Average of the applied price; the deviation sum below compares prices against its
        /// current value.
        /// </summary>
        private iMAEx yMaThis;

        /// <summary>
        /// The base is built with one output line. At this point Parent is whatever the base holds,
        /// and afterwards the Parent setter keeps the inner average linked.
        /// </summary>
        public iCCIEx(int maPeriod, int maType, PriceType priceType)
            : base(1)
        {
            mMaPeriod = maPeriod;
            mMaType = maType;
            this.PriceType = priceType;

            yMaThis = new iMAEx(mMaPeriod, mMaType, 0, this.PriceType);
            yMaThis.Parent = this.Parent;
        }

        public int MaPeriod
        {
            get { return mMaPeriod; }
        }

        public int MaType
        {
            get
            {
                return mMaType;
            }
        }

        public override string Name
        {
            get { return "iCCIEx"; }
            set { }
        }

        /// <summary>
        /// Parameters are appended to the base key as text with no separator, so indicators with
        /// the same settings produce the same key.
        /// </summary>
        public override string Key
        {
            get { return base.Key + mMaPeriod + mMaType + PriceType; }
        }

        public override void Refresh(int count)
        {
            // A new average replaces the old one, so the refresh starts it with no earlier state,
            // and it is given the parent again because it is a new object.
            yMaThis = new iMAEx(mMaPeriod, mMaType, 0, this.PriceType);
            yMaThis.Parent = this.Parent;

            base.Refresh(count);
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
                yMaThis.Parent = value;
            }
        }
            
        public override void NextBar(bool callBound)
        {
            // The inner average moves to the new bar before this indicator does, so both stay on
            // the same bar.
            yMaThis.NextBar(callBound);
            base.NextBar(callBound);
        }

        public override void OnQuote(bool callBound)
        {
            // The average is updated first, so GetValue below reads this quote's average rather
            // than the one from the previous call.
            yMaThis.OnQuote(callBound);

            int Bar = Count;
            // More than MaPeriod bars are required so that the average and every price offset the
            // loop reads exist.
            if (Parent != null && Bar > mMaPeriod)
            {
                int i = 0;
                double DivMA = 0;
                double ma = yMaThis.GetValue();
                // Sums the absolute distances from the current average, with offset 0 as the
                // current bar. Example: MaPeriod 3, prices 14, 12, 10 and an average of 12 give
                // deviations 2, 0 and 2, summing to 4.
                for (i = 0; i < MaPeriod; i++)
                {
                    DivMA += System.Math.Abs(GetPrice(PriceType, i) - ma);
                }

                // Continuing the example, 4 / 3 is about 1.333, and times 0.015 that gives 0.02. A
                // current price of 14 then yields (14 - 12) / 0.02 = 100.
                DivMA = 0.015 * (DivMA / MaPeriod);
                // A zero deviation, which happens when every price equals the average, skips the
                // write, so the line keeps whatever value it already had for this quote.
                if (DivMA > 0)
                {
                    SetValue(0, (GetPrice(PriceType) - ma) / DivMA);
                }
            }
        }

        #region 安全合约专用方法
        internal override double[] GetValues()
        {
            return base.GetValues();
        }
        internal override void SetValues(double[] eSpecifyQTYInc)
        {
            // The same array is passed to both the base and the inner average.
            base.SetValues(eSpecifyQTYInc);

            yMaThis.SetValues(eSpecifyQTYInc);
        }
        #endregion
    }

}
