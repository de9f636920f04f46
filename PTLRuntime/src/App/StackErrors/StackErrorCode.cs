/*
 * Stack failure codes numbered from zero; StackEmpty is zero, the default value.
 */
namespace App.StackErrors
{
	internal enum StackErrorCode
	{
		StackEmpty = 0,
		StackOverflow,
		StackRangeError,
		StackReleaseError,
		UnsupportedInstruction
	}
}
