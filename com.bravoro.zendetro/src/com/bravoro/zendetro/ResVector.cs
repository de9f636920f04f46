/*
 * Gives a shifted, scaled read view of one row over an internal ExpandDoubleVector, using that
 * row's entries in the given arrays; writes go straight to the inner vector.
 */
namespace com.bravoro.zendetro 
{
	public class ResVector : IDoubleVector 
	{
		private int rowNumber;
		private ExpandDoubleVector vector;
		private int[] timeShift;
		private double[] priceMult;
		
		public ExpandDoubleVector Vector 
		{
			get 
			{
				return vector;
			}
		}
		
		public ResVector(int rowNumber, int[] timeShift, double[] priceMult) 
		{
			this.rowNumber = rowNumber;
			this.timeShift = timeShift;
			this.priceMult = priceMult;
			vector = new ExpandDoubleVector();
		}

		public double this[int index] 
		{
			get 
			{
				// Example: shift 1, multiplier 2, inner [5,7]: index 2 yields 14, index 0 or 3
				// yields 0.
				index -= timeShift[rowNumber];
				double priceMult = this.priceMult[rowNumber];
                IDoubleVector vector = this.vector;
                if (index < 0 || index >= vector.Length)
                {
					return 0;
				}
                return vector[index] * priceMult;
			}
			set 
			{
				vector[index] = value;
			}
		}
		
		public int Length 
		{
			get 
			{
				return vector.Length;
			}
		}
		
		public object AccessSync
		{
			get 
			{
				return vector.AccessSync;
			}
		}
	}
}
