/*
 * Keeps the data window's colours both as Color values and as cached brushes, rebuilding a brush
 * whenever its colour or the transparency changes. Each context-menu choice changes the font,
 * colour, visibility or indicator rows, then makes the chart panel repaint. Paint rebuilds the
 * label and value rows for one bar on every call and draws them as a two-column box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;

namespace App.Studies
{
	/// <summary>
	/// Main part of the chart's data window: its colours, transparency, the indicator rows, the
	/// context menu, and painting of the bar under the cursor (date, open, high, low, close,
	/// volume).
	/// </summary>
	partial class InfoWindow
	{
		private bool transparent = true;

		public Color GetBackColor() { return backColor; }
		public Color GetForeColor() { return foreColor; }
		public Color GetIndicatorBackColor() { return indicatorBackColor; }
		public Color GetIndicatorForeColor() { return indicatorForeColor; }
		public bool IsTransparent() { return transparent; }
		public bool AreIndicatorsVisible() { return showIndicators; }

		public void SetBackColor(Color c)
		{
			backColor = c;
			// The background brush takes its alpha from transparent when it is built, so it must
			// be rebuilt whenever transparent changes.
			backBrush = BackBrush(c);
		}

		public void SetForeColor(Color c)
		{
			foreColor = c;
			foreBrush = new SolidBrush(c);
		}

		public void SetIndicatorBackColor(Color c)
		{
			indicatorBackColor = c;
			indicatorBackBrush = BackBrush(c);
		}

		/// <summary>A background brush: half see-through when the window is transparent.</summary>
		private SolidBrush BackBrush(Color c)
		{
			return new SolidBrush(transparent ? Color.FromArgb(120, c) : Color.FromArgb(255, c));
		}

		public void SetIndicatorForeColor(Color c)
		{
			indicatorForeColor = c;
			indicatorForeBrush = new SolidBrush(c);
		}

		/// <summary>Transparency changes the alpha of both backgrounds.</summary>
		public void SetTransparent(bool value)
		{
			transparent = value;
			// Re-running both setters rebuilds the cached background brushes with the new alpha;
			// without this, the old alpha would stay until the next colour change.
			SetBackColor(backColor);
			SetIndicatorBackColor(indicatorBackColor);
		}

		public void SetIndicatorsVisible(bool value)
		{
			showIndicators = value;
			// The check mark is synced only when the menu item exists.
			if (indicatorsItem != null)
				indicatorsItem.Checked = value;
		}

		private void ContextMenuOpening(object sender, CancelEventArgs e)
		{
			indicatorsItem.Checked = AreIndicatorsVisible();
		}

		/// <summary>Font and colours open their dialogs; hide hides the window; indicators toggles the rows.</summary>
		private void ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			switch (e.ClickedItem.Tag as string)
			{
				case "font":
					using (FontDialog dialog = new FontDialog())
					{
						dialog.Font = font;
						if (dialog.ShowDialog() == DialogResult.OK)
							font = dialog.Font;
					}
					break;
				case "colors":
					using (ColorDialog dialog = new ColorDialog())
					{
						dialog.Color = backColor;
						// The colour dialog changes only the background colour.
						if (dialog.ShowDialog() == DialogResult.OK)
							SetBackColor(dialog.Color);
					}
					break;
				case "hide":
					IsShown(false);
					break;
				case "indicator":
					SetIndicatorsVisible(!showIndicators);
					break;
			}
			// Every click, even on an unknown tag, ends with a repaint of the panel when one is
			// attached.
			if (chartPanel != null)
				chartPanel.Invalidate();
		}

		/// <summary>The values of the bar under the cursor (the newest bar when none).</summary>
		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid)
		{
			if (!showValues || panel.GetCashItem() == null || panel.GetCashItem().Count == 0)
				return;
			// With 200 bars and a CursorIndex of -1 or 250, index falls back to 199, the newest
			// bar.
			int index = panel.CursorIndex >= 0 && panel.CursorIndex < panel.GetCashItem().Count ? panel.CursorIndex : panel.GetCashItem().Count - 1;
			com.bravoro.zendetro.cash.CashItem item = panel.GetCashItem();
			labels.Clear();
			values.Clear();
			// The open time is taken as a tick count for DateTime.
			DateTime t = new DateTime(item.GetOpenTime(index));
			labels.Add(dateText); values.Add(t.ToShortDateString());
			labels.Add(timeText); values.Add(t.ToShortTimeString());
			// Prices show at most five decimals with no trailing zeros: 1.2 stays "1.2" and
			// 1.234567 becomes "1.23457".
			labels.Add(openText); values.Add(item.GetOpen(index).ToString("0.#####"));
			labels.Add(highText); values.Add(item.GetHigh(index).ToString("0.#####"));
			labels.Add(lowText); values.Add(item.GetLow(index).ToString("0.#####"));
			labels.Add(closeText); values.Add(item.GetClose(index).ToString("0.#####"));
			labels.Add(volumeText); values.Add(item.GetVolume(index).ToString());
			rowHeight = font.Height + 1;
			windowWidth = 130;
			// The height grows with the row count: seven rows and padding p give 2p + 7 × (font
			// height + 1), while the width stays fixed at 130.
			windowBounds = new Rectangle(windowX, windowY, windowWidth, padding * 2 + rowHeight * labels.Count);
			g.FillRectangle(backBrush, windowBounds);
			g.DrawRectangle(borderPen, windowBounds);
			for (int i = 0; i < labels.Count; i++)
			{
				int y = windowY + padding + i * rowHeight;
				g.DrawString(labels[i], font, foreBrush, windowX + padding, y);
				// Values always start 60 pixels from the window's left edge, however wide the
				// labels are.
				g.DrawString(values[i], font, foreBrush, windowX + 60, y);
			}
		}
	}
}
