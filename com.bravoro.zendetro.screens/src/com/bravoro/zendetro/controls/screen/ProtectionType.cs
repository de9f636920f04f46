/*
 * An internal choice of SL, TP or Both, numbered 0, 1 and 2.
 */
namespace com.bravoro.zendetro.controls.screen
{
	internal enum ProtectionType
	{
		SL,
		TP,
		Both
	}
}
