namespace PTLRuntime.Shared
{
	/// <summary>
	/// Internal is 0 and is the default function kind.
	/// </summary>
	public enum PTLFuncType
	{
		Internal = 0,
		Imported,
		Exported,
		System
	}
}
