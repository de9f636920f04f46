/*
 * Fixed upper limits for array element count, array dimensions and formal parameters.
 */
namespace PTLRuntime.Shared
{
	public class PTLBorders
	{
		public const int MAX_ARRAY_SIZE = 100 * 1000 * 1000; // 100M // PTL ARR LIMIT
		public const int MAX_ARRAY_DIM = 4;
		public const int MAX_FORMAL_PARAM_COUNT = 20;
	}
}
