namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Summary description for iAC.
	/// This indicator calculates as: AC = AO - SMA (AO, 5, 0); SMA - Simple Moving Average in 5 bars	/// </summary>
	public class iAC : iBuildInIndicator
	{
		public iAC() : base(1)
		{
			FAO = new iAO();
			// Parent is still unset while the base constructor runs; the Parent setter keeps the
			// inner AO in sync later.
			FAO.Parent = this.Parent;
		}

		public override string Name
		{
			get
			{
				return "iAC";
			}
		}
		private IIndicator FAO;

		public override CashItem Parent
		{
			get
			{
				return base.Parent;
			}
			set
			{
				base.Parent = value;
				FAO.Parent = value;
			}
		}

		public override void Refresh(int count)
		{
			// The inner AO is rebuilt on refresh so that its history starts over together with
			// this indicator's.
			FAO = new iAO();
			FAO.Parent = this.Parent;
			base.Refresh (count);
		}
		public override void NextBar(bool callBound)
		{
			// The inner AO must move to the next bar first, so that its current value belongs to
			// the same bar.
			FAO.NextBar(callBound);
			base.NextBar (callBound);
		}

		public override void OnQuote(bool callBound)
		{
			FAO.OnQuote(callBound);
			// AC = current AO minus the 5-bar SMA of the AO series. Example: AO 0.8 with an
			// average of 0.5 gives 0.3.
			SetValue(FAO.GetValue() - BaseMath.SMA(FAO.Data[0], 5, 0, false));
		}
	}
}
