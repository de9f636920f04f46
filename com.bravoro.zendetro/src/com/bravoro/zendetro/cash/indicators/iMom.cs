/*
 * iMom sets its value to the price at offset 0 minus the price at offset momPeriod once Count
 * exceeds momPeriod, so a close of 105 against 100 gives 5. iMomEx does the same with a price type
 * the caller chooses instead of Close.
 */
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Momentum indicator
	/// </summary>
	public class iMom : iBuildInIndicator
	{
		
		 private int momPeriod;

		 public int MomPeriod {
			  get { return momPeriod; }
		 }

		 public override string Name {
			  get { return "iMom"; }
			  set { }
		 }

		 public override string Key
		 {

			  get  { return base.Key + MomPeriod + PriceType; }
		 }

		 public iMom(int momPeriod):base(1)
		 {
			  this.momPeriod = momPeriod;

              PriceType = PriceType.Close;
		 }

		 public override void OnQuote(bool callBound)
		 {
			  int c = Count;
			  if(Parent != null && c > momPeriod)
					SetValue(GetPrice(PriceType) - GetPrice(PriceType, momPeriod));
		 }
	}


    /// <summary>
	/// Momentum indicator
	/// </summary>
	public class iMomEx : iMom
	{
		

		public iMomEx(int momPeriod, PriceType priceType) : base(momPeriod)
		{
			// Runs after the base constructor has set Close, so this value wins.
			PriceType = priceType;
		}


		public override string Name {
			get { return "iMomEx"; }
			set { }
		}

	}
}
