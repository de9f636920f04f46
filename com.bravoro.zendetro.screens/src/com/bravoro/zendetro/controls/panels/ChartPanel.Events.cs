using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// The chart's new-order event: a price dropped on the chart for an order or position id is
	/// handled as doSLTPScreenAbsPos handles it (SL/TP of a position, moving an order, or a new
	/// order entry at that price).
	/// </summary>
	public partial class ChartPanel
	{
		private void chartWrapper_OnSetNewOrderEvent(object sender, string orderId, double price, bool ts)
		{
			doSLTPScreenAbsPos(sender, orderId, price, ts);
		}

		/// <summary>
		/// The multi data cache's AfterLoad (a quote cache finished loading): the chart takes the
		/// loaded history it asked for, then the trade markers are rebuilt from the cache of the
		/// chart's symbol. The cache raises it on its loader's thread, also before this panel has a
		/// window handle (a workspace being loaded), so it is marshalled to the main window's thread.
		/// </summary>
		private void MultiDataCache_AfterLoad(QuoteCache sender, com.bravoro.zendetro.cash.CashItem item)
		{
			Control invoker = BaseApplication.App.MultiDataCache.GUIInvoker ?? this;
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(new LoadDelegate(MultiDataCache_AfterLoad), new object[] { sender, item });
				return;
			}
			// A load posted before the panel was closed finds no chart any more.
			if (chartWrapper == null)
				return;
			historyLoaded(sender, item);
			string symbol = this.getSymbol();
			if (symbol != null)
				MultiDataCache_AfterLoad(BaseApplication.App.MultiDataCache.GetDataCacheByString(symbol));
		}
	}
}
