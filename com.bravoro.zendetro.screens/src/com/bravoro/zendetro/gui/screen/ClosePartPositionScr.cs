/*
 * A dialog that asks how much of a position to close. The amount field runs from zero to the
 * position's CloseableShares, counted in lots when the session settings show lots. On Close the
 * amount is turned back into units, and GetClosablePositions supplies the close request tables for
 * this position's id. The quantity is written into each table, and each is sent with
 * ClosePosition. Responses go to Utils.ProcessResponceCallback, and the dialog closes without
 * waiting for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Closes part of a position: the amount to close (up to the closeable amount, in lots when
	/// the settings show lots) is sent as a close of that position.
	/// </summary>
	public class ClosePartPositionScr : Form
	{
		private readonly Position position;
		private readonly SessionSettings settings;
		private readonly PFNumeric amount = new PFNumeric();

		public ClosePartPositionScr(Position position, SessionSettings settings)
		{
			this.position = position;
			this.settings = settings;
			Text = Resources.getResource("position.popup.close_part") + " " + position.Instrument.Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(280, 90);

			// This is the divisor for showing lots. With 250000 closeable and a lot size of
			// 100000, the field's maximum is 2.5.
			decimal lot = ShowLots ? (decimal)position.Instrument.LotSize : 1m;
			Label label = new Label();
			label.Text = Resources.getResource("Quantity") + ":";
			label.AutoSize = true;
			label.Location = new Point(12, 15);
			amount.Location = new Point(100, 12);
			amount.Width = 160;
			// The number of decimals comes from the instrument's amount precision for these
			// settings.
			amount.DecimalPlaces = position.DataCache.getAmountPrecision(position.Instrument.Name, settings);
			amount.Minimum = 0;
			amount.Maximum = (decimal)position.CloseableShares / lot;
			// The field starts at the whole closeable amount.
			amount.Value = amount.Maximum;
			Button ok = new Button();
			ok.Text = Resources.getResource("Close");
			ok.Location = new Point(104, 52);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(185, 52);
			Controls.AddRange(new Control[] { label, amount, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private bool ShowLots
		{
			get { return settings != null && settings.ShowLots; }
		}

		private void ok_Click(object sender, EventArgs e)
		{
			// A zero amount does nothing, and the dialog stays open.
			if (amount.Value <= 0)
				return;
			// The amount is turned back into units: 2.5 lots × 100000 = 250000.
			double qty = (double)amount.Value * (ShowLots ? position.Instrument.LotSize : 1);
			ArrayList tables = position.DataCache.GetClosablePositions(new List<string>(new string[] { position.Id }));
			foreach (Hashtable pTable in tables)
			{
				// The same quantity is written into every request table returned for the position.
				pTable["lQuantity"] = qty;
				position.DataCache.OrderExecutor.ClosePosition(pTable, delegate(string result) { Utils.ProcessResponceCallback(result); });
			}
			// The dialog closes as soon as the requests are sent; results arrive later through the
			// callback.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
