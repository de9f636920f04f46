namespace ChartElements
{
	/// <summary>
	/// Periodicity of the bar data.
	/// </summary>
	internal enum BarPeriodicity : byte
	{
		/// <summary>
		/// Byte-sized. Each named period is the ASCII code of the letter noted beside it.
		/// </summary>
		Tick						= 0x00,
		Daily						= 68,	// 'D'
		Intraday					= 73,	// 'I'
		Monthly						= 77,	// 'M'
		Weekly						= 87,	// 'W'
		Unsupported					= 0xFF
	}; 
} // ChartElements
