/*
 * Two trades views: Simple = 0 and BidAskUpdates = 1.
 */
namespace com.bravoro.zendetro.gui.panel
{
	public enum TradesPanelViewMode {Simple, BidAskUpdates}
}
