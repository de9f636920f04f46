using System.Windows.Forms;

namespace App.Studies
{
	/// <summary>Main part of the indicator legend: its menu and the indicator kinds it labels.</summary>
	internal partial class ChartLegendPanel
	{
		/// <summary>The symbols whose indicators the legend lists: those on the chart.</summary>
		private void SetUpIndType()
		{
			m_GetDateFromXtraIndType_Symbol.Clear();
			if (chartPanel != null && !string.IsNullOrEmpty(chartPanel.GetSymbol()))
				m_GetDateFromXtraIndType_Symbol.Add(chartPanel.GetSymbol());
		}

		/// <summary>"hide" hides the legend.</summary>
		private void item_Click(object sender, ToolStripItemClickedEventArgs e)
		{
			if ((e.ClickedItem.Tag as string) == "hide")
			{
				IsShown(false);
				if (chartPanel != null)
					chartPanel.Invalidate();
			}
		}
	}
}
