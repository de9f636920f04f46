/*
 * Declares a callback carrying a module name plus a line and a column position.
 */
namespace com.bravoro.zendetro.controls.builder.panels
{
	public delegate void WantGotoHandler(string module, int line, int column);
}
