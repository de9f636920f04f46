/*
 * Identifier call kinds numbered from zero: Scalar, then Array and Function.
 */
using System;

namespace PTLRuntime.Shared
{
	public enum PTLIdCallType
	{
		Scalar = 0,
		Array,
		Function
	}
}
