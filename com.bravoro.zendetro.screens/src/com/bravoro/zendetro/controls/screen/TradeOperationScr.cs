using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// The dealer's trade operations: commit (execute) a pending order at a price, or roll back a
	/// trade (a position, or an order history entry) at a price. Constructing the screen is the
	/// whole action: it asks for confirmation and the price when asked to, then sends the
	/// operation to the vendor of the order's data cache.
	/// </summary>
	public class TradeOperationScr : Form
	{
		private readonly bool rollback;
		private readonly BaseDataCache dataCache;
		private readonly string orderNumber;
		private readonly NumericUpDown priceNumeric = new NumericUpDown();

		/// <summary>An order (commit) or a position (rollback).</summary>
		public TradeOperationScr(bool rollback, Order order, bool ask, BaseDataCache dataCache)
			: this(rollback, dataCache, order.OrderNumber, order.Price, ask)
		{
		}

		/// <summary>A trade given by its number and price.</summary>
		public TradeOperationScr(bool rollback, BaseDataCache dataCache, string orderNumber, double price, bool ask)
		{
			this.rollback = rollback;
			this.dataCache = dataCache;
			this.orderNumber = orderNumber;

			string operation = Resources.getResource(rollback ? "pos.popup.rollback" : "order.popup.commit");
			Text = operation + " #" + orderNumber;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(300, 90);

			Label label = new Label();
			label.Text = Resources.getResource("Price");
			label.Location = new Point(10, 14);
			label.AutoSize = true;
			priceNumeric.Location = new Point(100, 10);
			priceNumeric.Width = 190;
			priceNumeric.DecimalPlaces = 5;
			priceNumeric.Maximum = decimal.MaxValue;
			priceNumeric.Minimum = 0;
			priceNumeric.Value = (decimal)Math.Max(0, price);
			Button ok = new Button();
			ok.Text = operation;
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(134, 55);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(216, 55);
			Controls.AddRange(new Control[] { label, priceNumeric, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;

			if (!ask || ShowDialog() == DialogResult.OK)
				Send((double)priceNumeric.Value);
		}

		private void Send(double price)
		{
			if (dataCache == null || dataCache.OrderStream == null)
				return;
			Hashtable message = new Hashtable();
			message["msgId"] = rollback ? "ROLLBACK_TRADE" : "COMMIT_ORDER";
			message["orderId"] = orderNumber;
			message["price"] = price;
			dataCache.OrderStream.SendMessageToVendor(message);
		}
	}
}
