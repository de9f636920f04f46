using System;

namespace PTLRuntime.Shared
{
	/// <summary>
	/// Int is 0, so a default PTLDataTypes means Int, not Void or Object.
	/// </summary>
	public enum PTLDataTypes
	{
		Int = 0,
		Double,
		String,
		Boolean,
		Color,
		DateTime,
		Char,
		Void,
		Object,
		// Names the callers use for the same types.
		Integer = Int,
		INT_TYPE = Int,
		Numeric = Double,
		FLOAT_TYPE = Double,
		STRING_TYPE = String,
		BOOL_TYPE = Boolean,
		COLOR_TYPE = Color,
		CURRENCY_TYPE = 9
	}
}
