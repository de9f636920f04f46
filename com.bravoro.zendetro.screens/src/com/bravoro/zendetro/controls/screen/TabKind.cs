/*
 * Three internal tab kinds, numbered Group = 0 through Account = 2.
 */
namespace com.bravoro.zendetro.controls.screen
{
	internal enum TabKind
	{
		Group,
		Settings,
		Account
	}
}
