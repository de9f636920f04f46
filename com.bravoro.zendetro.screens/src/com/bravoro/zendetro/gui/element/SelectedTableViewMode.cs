/*
 * Three table view modes: Table = 0, Cells = 1 and Detail = 2.
 */
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.gui.element
{
	public enum SelectedTableViewMode
	{
		Table, Cells, Detail
	}
}
