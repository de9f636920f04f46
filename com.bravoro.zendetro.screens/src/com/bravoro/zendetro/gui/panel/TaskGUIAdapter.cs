using com.bravoro.zendetro.util;
using NetTrader.controls.screen.filter;

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// Names for the orders table: the column numbers of an order row (OrderItem's columns) and
	/// the order sides.
	/// </summary>
	public class TaskGUIAdapter
	{
		public enum EOrderColumnNumbers
		{
			SYMBOL = 0,
			ACCOUNT = 16,
			SL = 21,
			TP = 22,
		}

		public enum EBuySell
		{
			BUY = Const.VALUE_BUY,
			SELL = Const.VALUE_SELL,
		}
	}

	/// <summary>Names for the table filter: the comparison codes of a filter comparer.</summary>
	public class TaskUIAdapter
	{
		public enum FilterComparerFlags
		{
			Equal = GARRIVIKComparer.EQUAL,
		}
	}
}

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// Kinds of order the orders panel tells apart: the stop-loss and take-profit levels (as
	/// DelSLTPPrice takes them) and the closing-cross order (a market-on-close order).
	/// </summary>
	public enum EOrderType
	{
		SL = 2,
		TP = 3,
		CLOSE_CROSS = com.bravoro.zendetro.util.Const.VALUE_MARKET_CLOSE,
	}
}
