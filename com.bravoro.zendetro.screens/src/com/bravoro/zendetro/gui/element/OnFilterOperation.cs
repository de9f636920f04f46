/*
 * Declares a parameterless void callback that carries no filter details.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void OnFilterOperation();
}
