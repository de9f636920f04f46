using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Main part of the period bar: the selected period, which period buttons are offered, the
	/// bars-count editor and the change event.
	/// </summary>
	partial class ChartPeriodBar
	{
		private bool timeFrameButtonLocked;
		private bool drawingRange;

		public event EventHandler OnTimeFrameChanged
		{
			add { changedPeriod += value; }
			remove { changedPeriod -= value; }
		}

		public void AddPeriodChangedHandler(EventHandler handler)
		{
			changedPeriod += handler;
		}

		public void RemoveAllCallBacks()
		{
			changedPeriod = null;
		}

		/// <summary>While a load runs the period buttons are locked and the loading image shows.</summary>
		public bool TimeFrameButtonLocked
		{
			get { return timeFrameButtonLocked; }
			set
			{
				timeFrameButtonLocked = value;
				if (loadingBox != null)
					loadingBox.Visible = value;
				Enabled = !value;
				Invalidate();
			}
		}

		public void DrawingRangeLine(bool value)
		{
			drawingRange = value;
			Invalidate();
		}

		/// <summary>Marks the button of the period as selected and shows the period's name.</summary>
		public void SelectPeriod(int value)
		{
			SelectedPeriod = value;
			foreach (PeriodItem item in elements)
				item.IsSelected = item.Minutes == value;
			periodStr = cash.Periods.getTicNameShort(value, false);
			periodText = cash.Periods.getTicName(value, false);
			Invalidate();
		}

		/// <summary>Only the periods the connection allows keep a visible button.</summary>
		public void SetPeriodsList(AllowedPeriods allowed)
		{
			if (allowed == null)
				return;
			foreach (PeriodItem item in elements)
				if (item.Minutes >= 0)
					item.IsVisible = allowed.IsAllowed(item.Minutes);
			Invalidate();
		}

		public void SetPeriodsList(int current)
		{
			SelectPeriod(current);
		}

		private void UpdateHoveredItem(Point location)
		{
			PeriodItem hovered = null;
			foreach (PeriodItem item in elements)
			{
				item.IsHovered = false;
				if (item.IsVisible && item.Bounds.Contains(location))
					hovered = item;
			}
			if (hovered != null)
				hovered.IsHovered = true;
			if (hovered != currentToolbarElement)
			{
				currentToolbarElement = hovered;
				if (toolTip != null)
					toolTip.SetToolTip(this, hovered != null ? hovered.ToolTipText : "");
				Invalidate();
			}
		}

		/// <summary>Shows or hides the bars-count editor over the range box.</summary>
		private void SetRangeEditing(bool value)
		{
			editingRange = value;
			barsCount.Visible = value;
			if (value)
			{
				barsCount.Left = barsRange.Bounds.X;
				barsCount.Top = barsRange.Bounds.Y;
				barsCount.Width = Math.Max(40, barsRange.Bounds.Width);
				barsCount.Focus();
			}
		}

		/// <summary>Enter loads the entered number of bars; Escape closes the editor.</summary>
		private void OnBarsCountKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				SetRangeEditing(false);
				chart.ChartHost.BeginReloadData((int)barsCount.Value);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				SetRangeEditing(false);
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.loadingBox = new PictureBox();
			this.toolTip = new ToolTip(this.components);
			this.SuspendLayout();
			this.loadingBox.Size = new Size(16, 16);
			this.loadingBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.BackColor = Color.White;
			this.Height = 22;
			this.Name = "ChartPeriodBar";
			this.ResumeLayout(false);
		}
	}
}
