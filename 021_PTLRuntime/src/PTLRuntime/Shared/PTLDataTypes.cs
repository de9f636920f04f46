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
		Object
	}
}
