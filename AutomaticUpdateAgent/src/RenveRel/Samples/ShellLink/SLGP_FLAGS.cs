/*
 * Windows shell link GetPath flags; powers of two, combinable with bitwise OR.
 */
namespace RenveRel.Samples.ShellLink
{
	using System;

	#region SLGP_FLAGS enum
	[Flags]
	public enum SLGP_FLAGS
	{
		SLGP_SHORTPATH			= 1,
		SLGP_UNCPRIORITY		= 2,
		SLGP_RAWPATH			= 4
	}
	#endregion
}
