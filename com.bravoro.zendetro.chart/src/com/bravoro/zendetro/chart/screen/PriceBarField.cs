namespace com.bravoro.zendetro.chart.screen
{
	#region Constants

	/// <summary>
	/// Types of available data for bars
	/// </summary>
	internal enum PriceBarField
	{
		/// <summary>
		/// Values run from 0 to 5 in declaration order, with Date first.
		/// </summary>
		Date,
		Open,
		Close,
		High,
		Low,
		Volume
	} // PriceBarField

	#endregion
}//com.bravoro.zendetro.chart.screen
