/*
 * Function kinds; PTLStandardFunction and PTLExtensibleFunction alias Internal and Exported, and
 * PTLRecursiveFunction takes 4, just after System's 3.
 */
namespace PTLRuntime.Shared
{
	public enum PTLFuncType
	{
		Internal = 0,
		Imported,
		Exported,
		System,
		// Names the compiler uses.
		PTLStandardFunction = Internal,
		PTLExtensibleFunction = Exported,
		PTLRecursiveFunction = 4
	}
}
