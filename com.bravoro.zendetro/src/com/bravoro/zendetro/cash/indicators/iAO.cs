/*
 * Builds a one-line indicator whose value for each bar is a 5-period iMAEx minus a 34-period
 * iMAEx, both over the medium price. The two inner averages share this indicator's Parent and are
 * advanced before it on every NextBar and OnQuote. Refresh replaces them with new ones, so the
 * replay in the base class rebuilds their history too.
 */
namespace com.bravoro.zendetro.cash.indicators
{
    public class iAO : iBuildInIndicator
    {
        IIndicator iMA34;
        IIndicator iMA5;

        public override string Name
        {
            get
            {
                return "iAO";
            }
            set
            {
                //do nothing;
            }
        }

        public iAO()
            : base(1) 
        {
            iMA5 = new iMAEx(5, 0, 0, PriceType.Medium);
            iMA34 = new iMAEx(34, 0, 0, PriceType.Medium);
            // Parent is still null at this point, so the averages get their source only once the
            // Parent setter below runs.
            iMA5.Parent = Parent;
            iMA34.Parent = Parent;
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
                iMA5.Parent = value;
                iMA34.Parent = value;
            }
        }

        public override void Refresh(int count)
        {
            iMA5 = new iMAEx(5, 0, 0, PriceType.Medium);
            iMA34 = new iMAEx(34, 0, 0, PriceType.Medium);
            iMA5.Parent = Parent;
            iMA34.Parent = Parent;

            base.Refresh(count);
        }

        public override void NextBar(bool callBound)
        {
            iMA5.NextBar(callBound);
            iMA34.NextBar(callBound);
            base.NextBar(callBound);
        }

        public override void OnQuote(bool callBound)
        {
            iMA5.OnQuote(callBound);
            iMA34.OnQuote(callBound);
            // Count is this indicator's own bar count, so the first 34 bars keep the 0 that
            // NextBar appended; the value is first computed when Count reaches 35.
            if (Count > 34)
            {
                SetValue(iMA5.GetValue() - iMA34.GetValue());
            }
        }
    }
}
