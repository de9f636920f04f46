using System.Collections.Generic;

namespace com.bravoro.zendetro.chart
{
	internal partial class ComparerContainer
	{
		/// <summary>
		/// Comparer for arrays of doubles
		/// </summary>
		private partial class DoubleArrayComparer : IComparer<double[]>
		{
			/// <summary>
			/// Takes no arguments and does no set-up of its own.
			/// </summary>
			public DoubleArrayComparer ()
			{
			}

			/// <summary>
			/// Orders two arrays element by element; a shorter array that matches the start of a
			/// longer one comes first.
			/// </summary>
			public int Compare(double[] x, double[] y)
			{
				if (x == null || y == null)
					return x == y ? 0 : (x == null ? -1 : 1);
				for (int i = 0; i < x.Length && i < y.Length; i++)
				{
					int c = x[i].CompareTo(y[i]);
					if (c != 0)
						return c;
				}
				return x.Length.CompareTo(y.Length);
			}
		} // DoubleArrayComparer class
	} // ComparerContainer class
}
