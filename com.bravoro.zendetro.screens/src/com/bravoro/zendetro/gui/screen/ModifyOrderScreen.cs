using System;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Order and position modification: the modify dialog (ModifyOrderScrFX) and the stop-loss /
	/// take-profit levels, which are orders bound to the order or position they protect.
	/// </summary>
	public class ModifyOrderScreen
	{
		public const int SL = 2;
		public const int TP = 3;
		public const int SL_ORDER_TYPE = SL;
		public const int TP_ORDER_TYPE = TP;

		/// <summary>Opens the modify dialog of the order or position.</summary>
		public static void ShowModifyScreen(Order order)
		{
			if (order == null)
				return;
			ModifyOrderScrFX scr = new ModifyOrderScrFX(order, BaseApplication.App.Settings);
			scr.Show();
		}

		/// <summary>
		/// Places a stop-loss or take-profit at price for the order: a price on the losing side of
		/// the order's price (below it for a buy, above it for a sell) is a stop-loss, otherwise a
		/// take-profit. The level is an order of the opposite side for the same amount, bound to
		/// the order. With confirm the user is asked first.
		/// </summary>
		public static bool SaveSLTPPrice(Order order, float price, bool confirm, OrderStreamCallback callBack)
		{
			if (order == null || price <= 0)
				return false;
			bool buy = order.BuySell == Const.VALUE_BUY;
			bool stopLoss = buy ? price < order.Price : price > order.Price;
			int type = stopLoss ? Const.VALUE_SLTP_STOP : Const.VALUE_SLTP_LIMIT;
			if (confirm)
			{
				string msg = Resources.getResource(stopLoss ? "sl" : "tp") + " " + order.Instrument.formatPrice(price) + " ?";
				if (MessageBox.Show(msg, "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
					return false;
			}
			return order.DataCache.OrderExecutor.OpenDelayedOrder(order.Instrument.Name,
				buy ? Const.VALUE_SELL : Const.VALUE_BUY,
				price,
				Const.VALUE_GTC,
				type,
				order.Amount,
				order.Account,
				order.Route,
				order.OrderNumber,
				"",
				0, 0,
				stopLoss ? price : 0,
				callBack);
		}

		/// <summary>Cancels the stop-loss (SL) or take-profit (TP) of the order, if it has one.</summary>
		public static void DelSLTPPrice(Order order, int type)
		{
			if (order == null)
				return;
			Order level = type == SL ? order.SLOrder : (type == TP ? order.TPOrder : null);
			if (level != null)
				order.DataCache.OrderExecutor.CancelOrder(level.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { Utils.ProcessResponceCallback(callBackObj); });
		}
	}
}
