/*
 * Sets this indicator's value on each quote to the current Low price minus the value of an inner
 * iMAEx average built from the same period and price type. The inner average, FEMA, follows this
 * indicator's Parent through the Parent setter and is recreated on Refresh, so its state restarts
 * there.
 */
namespace com.bravoro.zendetro.cash.indicators
{
	
	public class iBearsPower:iBuildInIndicator
	{
		private int maPeriodProp;
		
		public int MaPeriod
		{
			get
			{
				return maPeriodProp;
			}
			
		}
		
		protected iMAEx FEMA;
		
		public iBearsPower(int maPeriod, PriceType priceType):base(1)
		{
			maPeriodProp = maPeriod;
			
			this.PriceType = priceType;
			
			FEMA = new iMAEx(maPeriodProp, 1, 0, this.PriceType);
			FEMA.Parent = Parent;
		}
		
		public override System.String Name
		{
			set
			{
			}
			
			get
			{
				return "iBearsPower";
			}
			
		}

		public override System.String Key
		{
			get
			{
				return base.Key + maPeriodProp + this.PriceType;
			}
			
		}
		
		public override CashItem Parent
		{
			set
			{
				base.Parent = value;
				FEMA.Parent = value;
			}
			
			get
			{
				return base.Parent;
			}
			
		}

		public override void  Refresh(int count)
		{
			FEMA = new iMAEx(maPeriodProp, 1, 0, this.PriceType);
			FEMA.Parent = Parent;
			base.Refresh(count);
		}
		
		public override void  NextBar(bool callBound)
		{
			FEMA.NextBar(callBound);
			base.NextBar(callBound);
		}
		
		public override void  OnQuote(bool callBound)
		{
			// Until a Parent is assigned, quotes are ignored: FEMA is not advanced and no value is
			// set.
			if (Parent != null)
			{
				FEMA.OnQuote(callBound);
				SetValue(GetPrice(com.bravoro.zendetro.cash.PriceType.Low) - FEMA.GetValue());
			}
		}
	}
}
