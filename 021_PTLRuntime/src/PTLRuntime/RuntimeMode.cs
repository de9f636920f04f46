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
		rmStopMode
	}
}
