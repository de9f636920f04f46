/*
 * On each quote with more than five bars, finds the highest high and the lowest low over offsets 0
 * to 4. It writes each one to output 0 or 1, together with the offset where it was found.
 */
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cash.indicators
{
	 /// <summary>
	 /// Fracatals indicator
	 /// </summary>
	 public class iFractals : iBuildInIndicator
	 {
		 public iFractals() : base(2)
		 {
		 }

		 public override void OnQuote(bool callBound)
		 {
				int c = Count;
				if(Parent != null && c > 5)
				{
					 double high = GetPrice(PriceType.High);
					 double low = GetPrice(PriceType.Low);
					 int maxIndex = 0;
					 int minIndex = 0;
					 double[] maxValues = new double[5];
					 double[] minValues = new double[5];
					 maxValues[0] = high;
					 minValues[0] = low;
					 for(int i = 1, j = 1; j < c && i < 5; i++, j++)
					 {
						  double h = GetPrice(PriceType.High, j);
						  // Strict comparisons keep the smallest offset on ties: highs of 10, 12
						  // and 12 at offsets 0 to 2 give a maxIndex of 1.
						  if(h > high)
						  {
								high = h;
								maxIndex = j;
						  }
						  maxValues[i] = h;
						  h = GetPrice(PriceType.Low, j);
						  if(h < low)
						  {
								low = h;
								minIndex = j;
						  }
						  minValues[i] = h;
					 }
                 
					 SetValue(0, maxIndex, high);
					 SetValue(1, minIndex, low);
				}
		 }
	 }
}
