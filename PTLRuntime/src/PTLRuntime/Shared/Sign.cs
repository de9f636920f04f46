/*
 * Sign choices: Plus is zero and so the default, then Minus and Unspecified.
 */
namespace PTLRuntime.Shared
{
	public enum Sign
	{
		Plus = 0,
		Minus,
		Unspecified
	}
}
