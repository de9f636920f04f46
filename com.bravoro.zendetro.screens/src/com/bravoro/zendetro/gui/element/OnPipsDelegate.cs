/*
 * Declares a callback that passes its sender and an integer pips count.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void OnPipsDelegate( object sender, int pips );
}
