/*
 * Bit flags for the parts of a transfer; All sets every bit.
 */
using System;

namespace VeldeVo.Emulator.Reports
{
	[Flags]
	internal enum TransferStatus: byte
	{
		None = 0,
		Cost = 1,
		Comission = 2,
		Tax = 4,
		All = 255
	}
}
