/*
 * A dialog for closing opposite positions of one instrument and account against each other.
 * CheckInstrumentList decides whether a selection of position rows qualifies. The dialog lists the
 * positions, and its Close button sends a single ClosePosition request built from the first
 * position's symbol and account plus every position's order number. The form closes without
 * waiting for the response, which goes to Utils.ProcessResponceCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Mutual close: positions of one instrument and account on opposite sides are closed against
	/// each other in one request (symbol, account and the list of position ids).
	/// </summary>
	public class MutualClosingScr : Form
	{
		private readonly ArrayList positions;

		public MutualClosingScr(ArrayList posList)
		{
			positions = posList;
			Text = Resources.getResource("position.popup.mutual_close");
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(380, 220);

			ListView list = new ListView();
			list.View = View.Details;
			list.Dock = DockStyle.Fill;
			list.Columns.Add(Resources.getResource("Symbol"), 90);
			list.Columns.Add(Resources.getResource("Action"), 60);
			list.Columns.Add(Resources.getResource("Quantity"), 80);
			list.Columns.Add(Resources.getResource("Account"), 120);
			foreach (Position p in positions)
				list.Items.Add(new ListViewItem(new string[] { p.Instrument.Name, p.BuySell == Const.VALUE_BUY ? "Buy" : "Sell", p.Amount.ToString(), p.Account == null ? "" : p.Account.ToString() }));

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 34;
			// The panel fills from the right, so Cancel, added first, sits at the right edge and
			// Close to its left.
			buttons.FlowDirection = FlowDirection.RightToLeft;
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.Click += delegate(object s, EventArgs e) { Close(); };
			Button closeButton = new Button();
			closeButton.Text = Resources.getResource("Close");
			closeButton.Click += delegate(object s, EventArgs e) { CloseMutually(); };
			buttons.Controls.AddRange(new Control[] { cancel, closeButton });
			Controls.Add(list);
			Controls.Add(buttons);
		}

		/// <summary>
		/// True when the selected position rows can be closed mutually: at least two positions, all
		/// of one instrument and account, on both sides.
		/// </summary>
		public static bool CheckInstrumentList(ArrayList items)
		{
			// Fewer than two positions cannot offset each other.
			if (items == null || items.Count < 2)
				return false;
			string symbol = null;
			Account account = null;
			bool buy = false, sell = false;
			foreach (object o in items)
			{
				PositionItem item = o as PositionItem;
				// A single item that is not a PositionItem with a position and an instrument
				// rejects the whole selection.
				if (item == null || item.Position == null || item.Position.Instrument == null)
					return false;
				Position p = item.Position;
				if (symbol == null)
				{
					// The first item fixes the symbol and account that every later item must
					// match.
					symbol = p.Instrument.Name;
					account = p.Account;
				}
				else if (symbol != p.Instrument.Name || account != p.Account)
					return false;
				if (p.BuySell == Const.VALUE_BUY)
					buy = true;
				else
					sell = true;
			}
			// Two buys of one instrument and account fail, because no sell is present; one buy and
			// one sell pass.
			return buy && sell;
		}

		private void CloseMutually()
		{
			// With an empty list nothing is sent, and the dialog stays open.
			if (positions.Count == 0)
				return;
			// The symbol, account and cache come from the first position. CheckInstrumentList has
			// already required them to be the same for all.
			Position first = (Position)positions[0];
			ArrayList orderList = new ArrayList();
			foreach (Position p in positions)
				orderList.Add(p.OrderNumber);
			Hashtable pTable = new Hashtable();
			pTable["timeOut"] = 50000;
			pTable["symbol"] = first.Instrument.Name;
			pTable["orderList"] = orderList;
			pTable["account"] = first.Account;
			first.DataCache.OrderExecutor.ClosePosition(pTable, delegate(string result) { Utils.ProcessResponceCallback(result); });
			// The form closes right after sending; the result reaches ProcessResponceCallback
			// later.
			Close();
		}
	}
}
