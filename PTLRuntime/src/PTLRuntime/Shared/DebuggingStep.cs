/*
 * Debugger step choices; None and Run alias Unselected and NextActiveBreakPoint, so they compare
 * equal.
 */
namespace PTLRuntime.Shared
{
	public enum DebuggingStep
	{
		Unselected = 0,
		NextActiveBreakPoint,
		StepInto,
		StepOver,
		StepOut,
		Stop,
		// Names the callers use.
		None = Unselected,
		Run = NextActiveBreakPoint
	}
}
