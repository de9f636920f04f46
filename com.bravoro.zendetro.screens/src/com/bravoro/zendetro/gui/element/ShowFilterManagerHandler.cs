/*
 * Declares a parameterless void callback with no data attached.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void ShowFilterManagerHandler();
}
