/*
 * Passes the SelectedTableNew that raised it plus a report name string.
 */
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void PopupClickDelegate( SelectedTableNew sender, string reportName );
}
