/*
 * The ref bool makes a handler's cancelUpdate value visible to the caller.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void OnItemUpdateDelegate( ITableItem item, ref bool cancelUpdate );
}
