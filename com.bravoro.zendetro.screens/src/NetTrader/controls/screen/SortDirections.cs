/*
 * Sort state of a screen column: none, ascending or descending, stored as 0 to 2.
 */
using com.bravoro.zendetro.gui.element;

namespace NetTrader.controls.screen
{
	public enum SortDirections
	{
		SortNothing = 0,
		SortAscending = 1,
		SortDescending = 2
	}
}
