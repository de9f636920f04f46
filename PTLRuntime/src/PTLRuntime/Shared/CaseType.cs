/*
 * Two explicit values separating a Literal (zero) from a Constant (one).
 */
using PTLRuntime;

namespace PTLRuntime.Shared
{
	public enum CaseType
	{
		Literal = 0,
		Constant = 1
	}
}
