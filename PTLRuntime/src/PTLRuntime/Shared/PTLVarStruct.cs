/*
 * Variable shape with explicit values: Scalar is zero, StaticArray one and DynamicArray two.
 */
namespace PTLRuntime.Shared
{
	public enum PTLVarStruct
	{
		Scalar = 0,
		StaticArray = 1,
		DynamicArray = 2
	}
}
