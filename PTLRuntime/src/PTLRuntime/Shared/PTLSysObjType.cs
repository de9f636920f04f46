/*
 * Three system object kinds numbered from zero: Constant, Variable and Function.
 */
namespace PTLRuntime.Shared
{
	public enum PTLSysObjType
	{
		Constant = 0,
		Variable,
		Function
	}
}
