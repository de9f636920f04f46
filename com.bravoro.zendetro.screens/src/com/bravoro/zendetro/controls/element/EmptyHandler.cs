/*
 * Declares a callback that takes no arguments and returns nothing.
 */
namespace com.bravoro.zendetro.controls.element
{
	public delegate void EmptyHandler();
}
