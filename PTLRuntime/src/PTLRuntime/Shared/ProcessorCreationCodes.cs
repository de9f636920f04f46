namespace PTLRuntime.Shared
{
	/// <summary>
	/// CreatedOK is 0, so any non-zero code means creation failed.
	/// </summary>
	public enum ProcessorCreationCodes
	{
		CreatedOK = 0,
		FileNotFound = 1,
		InvalidFormat = 2,
		// Names the callers use for success.
		Ok = CreatedOK,
		OK = CreatedOK,
		NO_ERRORS = CreatedOK
	}
}
