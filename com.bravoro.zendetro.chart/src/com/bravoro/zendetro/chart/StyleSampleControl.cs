/*
 * Paints a fixed preview of chart styles using the colors in an IndicatorPalette. Ten hard-coded
 * bars are drawn as candles with volume bars along the bottom edge, then their closes as a line
 * and as a filled area. Dotted guides separate the sections and rounded labels caption them. Bar
 * values are used directly as pixel offsets and are not scaled to the control, so the layout
 * assumes a control tall enough for the fixed y positions up to 260.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    internal partial class StyleSampleControl: Control
    {
        /// <summary>
        /// Cleared and refilled on every paint, so the values set in the constructor are never
        /// drawn.
        /// </summary>
        private List<PriceBar> bars;
        /// <summary>
        /// Must be set before anything beyond the base paint appears. lineColor, barUpColor,
        /// barDownColor, volumeColor and solidColor are all used.
        /// </summary>
        public IndicatorPalette colors = null;
        private IContainer components = null;

		public StyleSampleControl()
		{
			this.InitializeComponent();
            bars = new List<PriceBar>();
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
            bars.Add(new PriceBar(20.00, 10.00, 40.00, 30.00, 25.00));
		}

		protected override void OnPaint(PaintEventArgs gr)
		{
			base.OnPaint(gr);
			if (this.colors == null)
			{
				return;
			}
			// Rebuilding here keeps repeated paints from adding to the list.
			this.bars.Clear();
			// Arguments are open, high, low, close, volume. Because y grows downward, high is the
			// smaller number: the first bar's wick runs from y 31 to y 90 with topOffset 30.
			this.bars.Add(new PriceBar(40.00, 1.00, 60.00, 10.00, 25.00));
			this.bars.Add(new PriceBar(10.00, 0.00, 43.00, 30.00, 12.00));
			this.bars.Add(new PriceBar(35.00, 4.00, 48.00, 18.00, 8.00));
			this.bars.Add(new PriceBar(16.00, 8.00, 53.00, 40.00, 20.00));
			this.bars.Add(new PriceBar(30.00, 18.00, 59.00, 46.00, 28.00));
			this.bars.Add(new PriceBar(46.00, 8.00, 55.00, 20.00, 12.00));
			this.bars.Add(new PriceBar(30.00, 8.00, 46.00, 15.00, 22.00));
			this.bars.Add(new PriceBar(16.00, 8.00, 53.00, 40.00, 7.00));
			this.bars.Add(new PriceBar(35.00, 4.00, 48.00, 18.00, 19.00));
			this.bars.Add(new PriceBar(10.00, 0.00, 43.00, 30.00, 9.00));
			Graphics graphics = gr.Graphics;
			Rectangle clientRectangle = base.ClientRectangle;
			graphics.FillRectangle(Brushes.White, clientRectangle);
			// Shrinking by one keeps the right and bottom border lines inside the client area,
			// since DrawRectangle covers width plus one pixel.
			clientRectangle.Width -= 1;
			clientRectangle.Height -= 1;
			graphics.DrawRectangle(Pens.DimGray, clientRectangle);
			clientRectangle = base.ClientRectangle;
			clientRectangle.Height = 60;
			// The division is integer before the conversion to double. A width of 200 gives 14,
			// not 14.29.
			double barWidth = clientRectangle.Width / 14;
			int topOffset = 30;
			int x = 10;
			List<Point> linePoints = new List<Point>();
			// The line series starts at x 5, y 150 and the area series at x 5, y 230. Each bar
			// adds a point at its right edge.
			linePoints.Add(new Point(5, (100 + topOffset) + 20));
			List<Point> areaPoints = new List<Point>();
			areaPoints.Add(new Point(5, (180 + topOffset) + 20));
			for (int i = 0; i < this.bars.Count; i++)
			{
				graphics.DrawLine(new Pen(this.colors.lineColor), (int) (x + (barWidth / 2)), (int) ((clientRectangle.Top + this.bars[i].high) + topOffset), (int) (x + (barWidth / 2)), (int) ((clientRectangle.Top + this.bars[i].low) + topOffset));
				Rectangle rect = new Rectangle();
				rect.Width = (int) barWidth;
				// The body spans open to close and starts at the smaller value. For the second bar
				// (open 10, close 30), the top is y 40 and the height is 20, and open < close
				// selects barUpColor.
				rect.Height = (int) Math.Abs(this.bars[i].open - this.bars[i].close);
				rect.X = x;
				rect.Y = topOffset + ((int) (clientRectangle.Top + ((this.bars[i].open < this.bars[i].close) ? this.bars[i].open : this.bars[i].close)));
				// Line points sit at 130 + close, area points at 190 + close, which shifts the
				// same close values into their own bands.
				linePoints.Add(new Point((int) (x + barWidth), (100 + topOffset) + ((int) (clientRectangle.Top + this.bars[i].close))));
				areaPoints.Add(new Point((int) (x + barWidth), (160 + topOffset) + ((int) (clientRectangle.Top + this.bars[i].close))));
				if (this.bars[i].open < this.bars[i].close)
				{
					graphics.FillRectangle(new SolidBrush(this.colors.barUpColor), rect);
				}
				else
				{
					graphics.FillRectangle(new SolidBrush(this.colors.barDownColor), rect);
				}
				graphics.DrawRectangle(new Pen(this.colors.lineColor), rect);
				// Anchored to the bottom edge: the top is Bottom - volume - 2, the height is the
				// volume and the width is barWidth / 1.6.
				Rectangle volumeRect = new Rectangle(x + 3, (ClientRectangle.Bottom - ((int) this.bars[i].volume)) - 2, (int) (barWidth / 1.6), (int) this.bars[i].volume);
				graphics.FillRectangle(new SolidBrush(this.colors.volumeColor), volumeRect);
				graphics.DrawRectangle(new Pen(this.colors.volumeColor), volumeRect);
				// With barWidth 14, bars start at x 10, 27, 44 and so on, so the tenth ends at
				// 177.
				x += (int) (barWidth + 3);
			}
			graphics.DrawLines(new Pen(this.colors.lineColor), linePoints.ToArray());
			// Two corners at y 260 close the area shape down to a fixed base line across the full
			// width.
			areaPoints.Add(new Point(clientRectangle.Width, 260));
			areaPoints.Add(new Point(0, 260));
			GraphicsPath path = new GraphicsPath();
			path.AddLines(areaPoints.ToArray());
			Region region = new Region(path);
			graphics.FillRegion(new SolidBrush(this.colors.solidColor), region);
			// The figure is closed only after the region is built, so the outline drawn next
			// includes the closing edge.
			path.CloseFigure();
			graphics.DrawPath(new Pen(this.colors.lineColor), path);
			Pen pen = new Pen(Color.DarkGray);
			pen.DashStyle = DashStyle.Dot;
			// Guides at y 120 and 180 split the candle, line and solid bands. The labels below sit
			// at y 5, 125 and 185.
			graphics.DrawLine(pen, 0, 120, clientRectangle.Width, 120);
			graphics.DrawLine(pen, 0, 180, clientRectangle.Width, 180);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Near;
			ChartResources.DrawRoundLabel(graphics, new Rectangle(100, 5, 50, 14), 5, "Candle", Color.WhiteSmoke, Color.WhiteSmoke, Color.DimGray, Pens.DimGray, false, format, new Font("Arial", 7f), false, false);
			ChartResources.DrawRoundLabel(graphics, new Rectangle(100, 0x7d, 50, 14), 5, "Line", Color.WhiteSmoke, Color.WhiteSmoke, Color.DimGray, Pens.DimGray, false, format, new Font("Arial", 7f), false, false);
			ChartResources.DrawRoundLabel(graphics, new Rectangle(100, 0xb9, 50, 14), 5, "Solid", Color.WhiteSmoke, Color.WhiteSmoke, Color.DimGray, Pens.DimGray, false, format, new Font("Arial", 7f), false, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

    }
}
