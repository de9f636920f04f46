/*
 * Passes the sender, the clicked TableRow and the integer index of the clicked column.
 */
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void LinkClickDelegate( object sender, TableRow row,  int clickedCol );
}
