/*
 * Declares a callback that returns a double for a given integer index.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate double GetAbsoluteValueHandler( int index );
}
