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
		} // DoubleArrayComparer class
	} // ComparerContainer class
}
