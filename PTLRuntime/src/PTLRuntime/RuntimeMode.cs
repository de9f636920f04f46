using PTLRuntime.Shared;

namespace PTLRuntime
{
	/// <summary>
	/// rmRunMode is 0, so a default RuntimeMode means run mode.
	/// </summary>
	public enum RuntimeMode
	{
		rmRunMode = 0,
		rmTestMode,
		rmStopMode,
		// Names the callers use.
		Trading = rmRunMode,
		Test = rmTestMode,
		Tester = rmTestMode
	}
}
