/*
 * A two-line toolbar for a chart. The first line has rounded period buttons (ticks, 1M, 5M, 15M,
 * 1H, 1D), a "..." button and an optional period label; the second line shows the bar count in a
 * range box, followed by a refresh image. Each PeriodItem holds a minute value and bounds; OnPaint
 * lays out the visible items left to right and stores their bounds, and the mouse handlers
 * hit-test those bounds through UpdateHoveredItem. A mouse-down on a period sets SelectedPeriod
 * and invokes changedPeriod, one on the range box calls SetRangeEditing(true), and one on refresh
 * asks the chart host to refresh. Keys are forwarded to the chart host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using com.bravoro.zendetro;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	partial class ChartPeriodBar : Control
	{
		/// <summary>
		/// Supplies the bar count shown in the range box and the ChartHost used for refresh and key
		/// handling.
		/// </summary>
		private ChartPanel chart;
		private Bitmap refreshBitmap;
		/// <summary>
		/// Numeric box, hidden at first, placed at x 63, y 23 inside the range box's area (x 48 to
		/// 128, y 20 to 35).
		/// </summary>
		private PFNumeric barsCount;
		private List<PeriodItem> elements;
		private PeriodItem tick;
		private PeriodItem oneMin;
		private PeriodItem fiveMin;
		private PeriodItem fifteenMin;
		private PeriodItem thirtyMin;
		private PeriodItem hour;
		private PeriodItem fourHour;
		private PeriodItem day;
		private PeriodItem week;
		private PeriodItem more;
		/// <summary>
		/// The period label and refresh both carry -2, which OnMouseDown uses to exclude them from
		/// period changes; more and barsRange carry -1.
		/// </summary>
		private PeriodItem period;
		private PeriodItem barsRange;
		private PeriodItem refresh;
		private string periodStr;
		/// <summary>
		/// Item under the pointer, or null; UpdateHoveredItem sets it and the mouse handlers act on
		/// it.
		/// </summary>
		private PeriodItem currentToolbarElement;
		/// <summary>
		/// Current set time interval
		/// </summary>
		public int SelectedPeriod;
		private EventHandler changedPeriod;
		private bool showPeriod;
		/// <summary>
		/// Text drawn in the period label, shown only while showPeriod is true.
		/// </summary>
		private string periodText;
		/// <summary>
		/// While true, the range box is drawn highlighted as if hovered.
		/// </summary>
		private bool editingRange;
		private System.ComponentModel.IContainer components;
		private PictureBox loadingBox;
		private ToolTip toolTip;

		/// <summary>
		/// chart must be non-null, since the constructor reads its bar count. Day and week are
		/// stored as 1440 and 10080 minutes.
		/// </summary>
		public ChartPeriodBar(ChartPanel chart)
		{
			this.barsCount = new PFNumeric();
			this.elements = new List<PeriodItem>();
			this.tick = new PeriodItem(0, "Click to set chart period.");
			this.oneMin = new PeriodItem(1, "Click to set chart period.");
			this.fiveMin = new PeriodItem(5, "Click to set chart period.");
			this.fifteenMin = new PeriodItem(15, "Click to set chart period.");
			this.thirtyMin = new PeriodItem(30, "Click to set chart period.");
			this.hour = new PeriodItem(60, "Click to set chart period.");
			this.fourHour = new PeriodItem(240, "Click to set chart period.");
			this.day = new PeriodItem(24 * 60, "Click to set chart period.");
			this.week = new PeriodItem(24 * 7 * 60, "Click to set chart period.");
			this.more = new PeriodItem(-1, "View more periods.");
			this.period = new PeriodItem(-2, "Display current period of the chart.");
			this.refresh = new PeriodItem(-2, "Refresh chart");
			this.periodStr = "";
			this.barsRange = new PeriodItem(-1, "Show current amount of bars on the chart.\nTo change click on it and enter new value.");
			this.SelectedPeriod = 1;
			this.periodText = "";
			InitializeComponent();
			refreshBitmap = Resources.getBmp("resources.main.chartRefresh.gif");
			loadingBox.Image = Resources.getBmp("resources.main.loading.gif");
			this.chart = chart;
			// The bar paints itself with double buffering and handles its own mouse input.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserMouse, true);
			loadingBox.Visible = false;
			// The loading image is anchored bottom-right, 105 px in from the right edge, and stays
			// hidden until shown elsewhere.
			loadingBox.Left = Width - 105;
			loadingBox.Top = Top - 16;
			loadingBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			loadingBox.BackColor = Color.Transparent;
			Controls.Add(loadingBox);
			oneMin.IsSelected = true;
			elements.Add(tick);
			elements.Add(oneMin);
			elements.Add(fiveMin);
			elements.Add(fifteenMin);
			elements.Add(hour);
			elements.Add(day);
			elements.Add(more);
			elements.Add(barsRange);
			elements.Add(period);
			elements.Add(refresh);
			barsCount.BorderStyle = BorderStyle.None;
			barsCount.Visible = false;
			barsCount.Left = 63;
			barsCount.Top = 23;
			barsCount.Width = 85;
			// Minimum and Maximum are set before Value, so the chart's bar count is assigned
			// against the 10 to 100000 bounds.
			barsCount.Minimum = 10;
			barsCount.Increment = 10;
			barsCount.Maximum = 100000;
			barsCount.Value = chart.GetBarsCount();
			barsCount.KeyDown += new KeyEventHandler(OnBarsCountKeyDown);
			barsCount.Font = new Font("Arial", 7, System.Drawing.FontStyle.Regular);
			Controls.Add(barsCount);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			UpdateHoveredItem(e.Location);
			if (currentToolbarElement!=null)
			{
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Default;
			}
		}


		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
		}

		/// <summary>
		/// The whole drawing is wrapped in a try with an empty catch, so an exception leaves the
		/// bar partly drawn instead of propagating.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
			try
			{
				Graphics g = pe.Graphics;
				g.Clear(Color.White);
				Font smallFont = new Font("Arial", 8, System.Drawing.FontStyle.Regular);
				StringFormat rightAlign = new StringFormat();
				rightAlign.Alignment = StringAlignment.Center;
				rightAlign.LineAlignment = StringAlignment.Center;
				StringFormat leftAlign = new StringFormat();
				leftAlign.Alignment = StringAlignment.Near;
				leftAlign.LineAlignment = StringAlignment.Center;
				int left = 4;
				int tops = 1;
				Pen elementBorder = new Pen(Color.FromArgb(255, 170, 39));
				Pen gray = Pens.DarkGray;
				// Row one sits at y 1 with 13 px tall buttons and 4 px gaps. When all are visible:
				// Ticks 4–39, 1M 43–73, 5M 77–107, 15M 111–141, 1H 145–165, 1D 169–194, "..."
				// 198–218.
				Rectangle r = new Rectangle(left, tops, 40, 13);
				if (tick.IsVisible)
				{
					r = new Rectangle(left, tops, 35, 13);
					// A hovered or selected button is drawn with a yellow fill and an orange
					// border; any other button is white with a gray border.
					if (tick.IsHovered == true || tick.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("Ticks", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					tick.Bounds = r;
				}

				if (oneMin.IsVisible)
				{
					r = new Rectangle(left, tops, 30, 13);
					if (oneMin.IsHovered  == true || oneMin.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("1M", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					oneMin.Bounds = r;
				}

				if (fiveMin.IsVisible)
				{
					r = new Rectangle(left, tops, 30, 13);
					if (fiveMin.IsHovered   == true || fiveMin.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("5M", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					fiveMin.Bounds = r;
				}

				if (fifteenMin.IsVisible)
				{
					r = new Rectangle(left, tops, 30, 13);
					if (fifteenMin.IsHovered  == true || fifteenMin.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("15M", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					fifteenMin.Bounds = r;
				}

				if (hour.IsVisible)
				{
					r = new Rectangle(left, tops, 20, 13);
					if (hour.IsHovered   == true || hour.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("1H", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					hour.Bounds = r;
				}

				if (day.IsVisible)
				{
					r = new Rectangle(left, tops, 25, 13);
					if (day.IsHovered   == true || day.IsSelected == true)
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
					}
					else
					{
						ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
					}
					g.DrawString("1D", smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					day.Bounds = r;
				}

				// The "..." button is drawn regardless of IsVisible.
				r = new Rectangle(left, tops, 20, 13);
				if (more.IsHovered == true || more.IsSelected == true)
				{
					ChartResources.fillRoundedRectangle(g, r, 4, "", Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, elementBorder, false, null, null, false, false);
				}
				else
				{
					ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.Gainsboro, Color.Black, gray, true, null, null, false, false);
				}
				g.DrawString("...", smallFont, Brushes.Black, r, rightAlign);
				left = r.Right + 4;
				more.Bounds = r;

				// When hidden, the label gets zero-sized bounds so no hit test can match it.
				if (showPeriod == true)
				{
					r = new Rectangle(left, tops, 31, 13);
					ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.White, Color.Black, Pens.LightGray, true, null, null, false, false);
					g.DrawString(periodText, smallFont, Brushes.Black, r, rightAlign);
					left = r.Right + 4;
					period.Bounds = r;
				}
				else
				{
					period.Bounds.Width = 0;
					period.Bounds.Height = 0;
				}




				//2nd line
				left = 4;
				// Row two starts at y 20 with a "Range:" caption 40 px wide.
				r = new Rectangle(left, 20, 40, 13);
				g.DrawString("Range:", smallFont, Brushes.DimGray, r, leftAlign);
				left = r.Right + 4;
				r = new Rectangle(left, 20, 80, 15);
				if (barsRange.IsHovered == true || editingRange==true)
				{
					ChartResources.fillRoundedRectangle(g, r, 4, "", Color.GhostWhite, Color.GhostWhite, Color.Black, Pens.DimGray, true, null, null, false, false);
				}
				else
				{
					ChartResources.fillRoundedRectangle(g, r, 4, "", Color.White, Color.White, Color.Black, Pens.LightGray, true, null, null, false, false);
				}
				// The count shown comes from the chart at paint time, not from barsCount.Value.
				g.DrawString(chart.GetBarsCount() + " bars", smallFont, Brushes.Black, r, rightAlign);
				left = r.Right + 4;
				barsRange.Bounds = r;

				// The refresh image sits 4 px right of the range box, at x 132 (48 + 80 + 4).
				refresh.Bounds = barsRange.Bounds;
				refresh.Bounds.X += refresh.Bounds.Width + 4;
				g.DrawImageUnscaled(refreshBitmap, refresh.Bounds);

			}
			catch
			{
			}
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The hovered item is updated from the click point first, so a click works even
			// without a prior mouse move.
			UpdateHoveredItem(e.Location);
			if (currentToolbarElement==barsRange)
			{
				// A click on the range box returns right after; a click anywhere else ends range
				// editing before other actions.
				SetRangeEditing(true);
				return;
			}
			else
			{
				SetRangeEditing(false);
			}

			if (currentToolbarElement == refresh)
			{
				chart.ChartHost.RefreshChart();
			}
			else if (currentToolbarElement != null && currentToolbarElement.Minutes != -2)
			{
				// Period buttons store their length in minutes, so a click sets SelectedPeriod to
				// 0 for ticks, 60 for one hour or 1440 for a day; "more" sets -1 and raises the
				// change event too. The period label and refresh both carry -2, so a click on the
				// label changes nothing.
				SelectedPeriod = currentToolbarElement.Minutes;
				if (changedPeriod != null)
				{
					changedPeriod(null,null);
				}
			}

		}
		protected override void OnMouseLeave(EventArgs e)
		{
			// Clears the hover and repaints so no button stays highlighted after the pointer
			// leaves.
			base.OnMouseLeave(e);
			if (currentToolbarElement != null)
			{
				currentToolbarElement.IsHovered = false;
				currentToolbarElement = null;
				Refresh();
			}
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// All key presses go to the chart host; the base handler is not called.
			chart.ChartHost.keyDowned(this, e);
		}

		/// <summary>
		/// Minutes is the period length in minutes, or a negative marker for non-period items; only
		/// the six period buttons check IsVisible.
		/// </summary>
		private class PeriodItem
		{
			public Rectangle Bounds = new Rectangle();
			public bool IsHovered = false;
			public bool IsSelected = false;
			public int Minutes = -1;
			public bool IsVisible = true;
			public string ToolTipText = "";
			public PeriodItem(int value)
			{
				this.Minutes = value;
			}
			public PeriodItem(int value, string toolTip)
			{
				this.Minutes = value;
				this.ToolTipText = toolTip;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
