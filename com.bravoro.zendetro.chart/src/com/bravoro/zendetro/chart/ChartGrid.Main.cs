using System;
using System.Collections;
using System.Drawing;
using Protocol;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Scroll window and value scale of a grid pane: the last bar shown ("i1"), the number of
	/// bars shown ("im") and the value range mapped onto the pane's height.
	/// </summary>
	internal partial class ChartGrid
	{
		private int height;
		private double zoomStep;

		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		public int GetHeight() { return height; }

		public Color GridColor
		{
			get { return gridColor; }
			set
			{
				gridColor = value;
				gridPen = new Pen(gridColor);
				gridPen.DashStyle = ChartUtil.GetDashStyle(GridStyle);
			}
		}

		public int VisibleIndex
		{
			get { return visibleIndex; }
			set { visibleIndex = value; hasVisibleIndex = true; }
		}

		public int LastBar
		{
			get { return lastBar; }
			set { lastBar = value; }
		}

		public bool HasVisibleIndex
		{
			get { return hasVisibleIndex; }
		}

		public double MinY
		{
			get { return minY; }
			set { minY = value; FloatMinY = value; }
		}

		public double MaxY
		{
			get { return maxY; }
			set { maxY = value; FloatMaxY = value; }
		}

		public int GetLastBar() { return lastBar; }
		public void SetLastBar(int value) { lastBar = value < 0 ? 0 : value; }
		public int GetVisibleBars() { return visibleIndex; }
		public void SetVisibleBars(int value) { VisibleIndex = value < 1 ? 1 : value; }

		public int VisibleBars
		{
			get { return visibleIndex; }
			set { SetVisibleBars(value); }
		}

		/// <summary>
		/// The last bar shown; a value past the data is brought back to the newest bar on the
		/// next paint, which then keeps to the end, while an earlier bar holds the view there.
		/// </summary>
		public int LastVisibleBar
		{
			get { return lastBar; }
			set
			{
				lastBar = value;
				if (ChartPanel != null && ChartPanel.GetMarketData() != null)
					StickToEnd = value >= ChartPanel.GetMarketData()[0].Length - 1;
			}
		}

		public double GetMaxValue() { return maxY; }
		public double GetMinValue() { return minY; }
		public void SetMaxValue(double value) { MaxY = value; }
		public void SetMinValue(double value) { MinY = value; }

		/// <summary>Y coordinate of a value inside this pane.</summary>
		public int YOf(double value)
		{
			double range = maxY - minY;
			if (range <= 0)
				return OriginY + height / 2;
			return OriginY + (int)Math.Round((maxY - value) * (height - 1) / range);
		}

		/// <summary>Value at a y coordinate inside this pane.</summary>
		public double ValueAt(int y)
		{
			if (height <= 1)
				return minY;
			return maxY - (y - OriginY) * (maxY - minY) / (height - 1);
		}

		/// <summary>Menu settings were applied: the scale follows the bars again.</summary>
		public void onMenuChange()
		{
			AutoYScale = true;
			make_zoom_step_options();
			if (ChartPanel != null)
				ChartPanel.Refresh();
		}

		/// <summary>
		/// Picks the scale step from the price table (from the volume table for volume panes) so
		/// that about one label per three label heights fits the visible range.
		/// </summary>
		private void make_zoom_step_options()
		{
			double[] steps = Name == "volume" ? zoomStepVolume : zoomStepPrice;
			double range = maxY - minY;
			int labels = Math.Max(1, height / Math.Max(1, 3 * LabelHeight));
			zoomStep = steps[0];
			for (int i = 0; i < steps.Length; i++)
			{
				if (range / steps[i] > labels)
					break;
				zoomStep = steps[i];
			}
		}

		/// <summary>
		/// Number of the series of the chart drawn in the given window besides the one that asks
		/// for it: 0 means the window would be left empty.
		/// </summary>
		public static int IndexOfCharts(ChartPanel chart, int window)
		{
			int count = 0;
			foreach (object o in chart.GetSeries())
			{
				CustomIndicator ci = o as CustomIndicator;
				if (ci != null && ci.GetGridIndex() == window)
					count++;
			}
			return count;
		}
	}
}
