/*
 * Three break settings; NoBreak is zero, so it is the enum's default.
 */
using PTLRuntime.Shared;

namespace App.Execution
{
	internal enum BreakMode
	{
		NoBreak = 0,
		Break,
		Condition
	}
}
