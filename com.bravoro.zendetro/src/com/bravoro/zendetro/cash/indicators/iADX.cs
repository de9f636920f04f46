/*
 * Variant of iADXEx fixed to close prices, whose true-range input comes from the base indicator's
 * true-range calculation.
 */
namespace com.bravoro.zendetro.cash.indicators
{
    public class iADX : iADXEx
    {
        public override string Name {
            get {
                return "iADX";
            }
            set
			{
			}
        }
        public iADX(int maPeriod, int maMode)
            : base(maPeriod, PriceType.Close, maMode)
        {
        }

        protected override double GetTrueRange()
        {
            return GetBaseTrueRange();
        }
    }
}
