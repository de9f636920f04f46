/*
 * Debug callback given a breakpoint string and a snapshot getter; it hands back the next
 * DebuggingStep through out.
 */
using PTLRuntime.Shared;

namespace PTLRuntime
{
	public delegate void DebugEventDelegate(Processor sender, string breakPoint, GetDataSnapShot dataSnapShot, out DebuggingStep newDebuggingStep);
}
