///Force指标
namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// 指标类型Force<br></br>
    /// 指标名称动力指标(THE FORCE INDEX)<br></br>
    /// 指标参数Period，MA方法，应用价格<br></br>
    /// 定义：Force当日的价格变动与当日成交量乘积。<br></br>
    /// 用法：Force指标不可以单一使用，应与值大小配合。就其价格运动特征方面考察，在市场底部，动力指标即使为负值，也应是逐渐上升的，无论市场是否为上液趋势。同样，在市场顶部，它即使为正值，也应是下降的，无论市场处在下降趋势还是处在顶部。在值大小方面，动力一直大于0。是非常强的。表明市场处在顶部，将会出现回调。否则。将有较大涨幅。动力一直小于0，且继续下跂，表明市场处在底部，且有继续下跌的可能。<br></br>
    /// 投资意义：利用Force的判断，与判断结果配合，可以大大提高行情判断的成功率。<br></br>
    /// 注意事项：Force指标只能辅助判断价格的上升或者下跌的力量，投资者可根据自己的偏好适当改变变动与均线之间的权重以调动敏感度参数。此参数的设置同样也可以作为动力指标类别中的优化指标被调用。
    /// </summary>
    public class iForce : iBuildInIndicator
    {
        private int mMaPeriod;
        private int mMaMethod;
        /// <summary>
        /// Moving average of the applied price; the indicator reads how it changes from one bar to
        /// the next.
        /// </summary>
        private iMAEx mMAThis;


        public override CashItem Parent
        {
            set
            {
                // Forwarding the parent keeps the inner average reading the same price series as
                // this indicator.
                base.Parent = value;
                mMAThis.Parent = value;
            }
            get
            {
                return base.Parent;
            }
        }

        public int MaPeriod
        {
            get { return mMaPeriod; }
        }

        public int MaMethod
        {
            get { return mMaMethod; }
        }

        /// <summary>
        /// One output line. The average is built from the period, the method, a shift of 0 and the
        /// applied price.
        /// </summary>
        public iForce(int maPeriod, int maMethod, PriceType priceType)
            : base(1)
        {
            PriceType = priceType;
            mMaPeriod = maPeriod;
            mMaMethod = maMethod;
            mMAThis = new iMAEx(MaPeriod,
                    MaMethod,
                    0,
                    PriceType);
            mMAThis.Parent = Parent;
        }

        public override string Name
        {
            get { return "iForce"; }
            set { }
        }

        public override string Key
        {
            get { return base.Key + MaPeriod + MaMethod + PriceType; }
        }

        public override void Refresh(int count)
        {
            // Rebuilt so the refresh starts the average with no earlier state, and the new object
            // is given the parent again.
            mMAThis = new iMAEx(MaPeriod,
                    MaMethod,
                    0,
                    PriceType);
            mMAThis.Parent = Parent;
            base.Refresh(count);
        }

        public override void NextBar(bool callBound)
        {
            // The inner average moves to the new bar before this indicator does.
            mMAThis.NextBar(callBound);
            base.NextBar(callBound);
        }

        public override void OnQuote(bool callBound)
        {
            // The average is updated before it is read below.
            mMAThis.OnQuote(callBound);
            // Requires more than MaPeriod bars. The value is the average's change since the
            // previous bar, scaled by volume. Example: an average of 1.2050 now and 1.2040 one bar
            // ago, with volume 300, gives 0.3.
            if (Parent != null && Count > mMaPeriod)
            {
                //乘以该周期的成交量
                SetValue(Parent.GetVolume() * (mMAThis.GetValue() - mMAThis.GetValue(1)));
            }
        }
    }
}
