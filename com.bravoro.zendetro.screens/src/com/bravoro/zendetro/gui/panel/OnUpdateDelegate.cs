/*
 * Passes the sender plus bid and ask counts as separate integers.
 */
using com.bravoro.zendetro.gui.panel;

namespace com.bravoro.zendetro.gui.panel
{
	public delegate void OnUpdateDelegate(
		object sender,
		int bidsCount,
		int asksCount);
}
