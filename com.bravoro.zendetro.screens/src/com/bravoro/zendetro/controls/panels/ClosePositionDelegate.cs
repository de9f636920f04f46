/*
 * Passes the sender, an integer operation, a position id, a price and a long-typed date.
 */
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void ClosePositionDelegate( object sender, int operation, string posId, double price, long manualDate );
}
