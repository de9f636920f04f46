using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Main part of the range selector: the data it outlines, its value range and the bar-count
	/// change event.
	/// </summary>
	partial class RangeSelector
	{
		public event EventHandler BarCountChanged
		{
			add { rangeChanged += value; }
			remove { rangeChanged -= value; }
		}

		public void SetTimeListener(EventHandler handler)
		{
			rangeChanged += handler;
		}

		/// <summary>Outlines the closes of the data; the value range is taken from them.</summary>
		public void SetData(ChartDataMatrix matrix)
		{
			data = matrix;
			UpdateRange();
			Invalidate();
		}

		/// <summary>A new quote may move the last close: the range is taken again.</summary>
		public void UpdateMessages(CashItem item)
		{
			if (data == null)
				return;
			UpdateRange();
			Invalidate();
		}

		public void Clear()
		{
			data = null;
			rangeChanged = null;
			Invalidate();
		}

		/// <summary>The selection follows the chart's window: its end bar and number of bars.</summary>
		public void SetCurrentBarsValue()
		{
			if (chart == null || chart.ViewStates.Count == 0)
				return;
			ChartGrid grid = (ChartGrid)chart.ViewStates[0];
			SelectionEnd = grid.GetLastBar();
			SelectionLength = grid.GetVisibleBars();
			Invalidate();
		}

		private void UpdateRange()
		{
			minValue = double.MaxValue;
			maxValue = double.MinValue;
			int count = data[0].Length;
			for (int i = 0; i < count; i++)
			{
				double v = data[1][i];
				if (v == 0)
					continue;
				minValue = Math.Min(minValue, v);
				maxValue = Math.Max(maxValue, v);
			}
			if (minValue > maxValue)
			{
				minValue = 0;
				maxValue = 0;
			}
		}

		/// <summary>Goes back to the window saved before the last fit-to-view.</summary>
		private void RestorePreviousRange()
		{
			if (savedStart == -1)
				return;
			chart.SetLastBar(savedEnd);
			chart.SetVisibleBars(savedStart);
			savedStart = -1;
			savedEnd = -1;
			chart.Refresh();
		}

		private void UpdateToolTip(Point location)
		{
			string text = "";
			if (leftBorderRect.Contains(location) || rightBorderRect.Contains(location))
				text = Resources.getResource("chart.range.drag");
			else if (activeZoneRect.Contains(location))
				text = Resources.getResource("chart.range.move");
			if (text != toolTipText)
			{
				toolTipText = text;
				toolTip.SetToolTip(this, text);
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new ToolTip(this.components);
			this.SuspendLayout();
			this.BackColor = Color.White;
			this.Height = 40;
			this.Name = "RangeSelector";
			this.ResumeLayout(false);
		}
	}
}
