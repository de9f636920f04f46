/*
 * Declares three callbacks that each pass one string; only TradingTypeChangeDelegate also passes
 * its sender.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void MarketChangedHandler( string market );
	public delegate void RouteChangedHandler( string market );
	public delegate void TradingTypeChangeDelegate( object sender, string type );
}
