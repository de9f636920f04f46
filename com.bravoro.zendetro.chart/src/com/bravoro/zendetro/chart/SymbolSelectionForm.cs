/*
 * A dialog that lists the chart's hidden series by symbol as checked items, with header and side
 * images loaded from resources. The ChartPanel constructor chains to the parameterless one so the
 * designer controls exist before they are filled, then calls UpdateControls once the list is
 * built.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    internal partial class SymbolSelectionForm: Form
    {
        private IContainer components = null;
        private Label titleLabel;
        private Label descriptionLabel;
        private RadioButton firstRadioButton;
        private RadioButton secondRadioButton;
        private Button okButton;
        private Button cancelButton;
        private ListView symbolListView;
        private Panel headerPanel;
        private PictureBox leftPictureBox;
        private PictureBox rightPictureBox;
        private ChartPanel chart;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public SymbolSelectionForm()
		{
			this.InitializeComponent();
		}

		public SymbolSelectionForm(ChartPanel chart) : this()
		{
			this.chart = chart;
			this.headerPanel.BackgroundImage = Resources.getBmp("resources.main.tableCCC.jpg");
			this.rightPictureBox.Image = Resources.getBmp("resources.main.Untitled-2.jpg");
			this.leftPictureBox.Image = Resources.getBmp("resources.main.Untitled-2.jpg");
			// Cleared first so only the series found below appear.
			this.symbolListView.Items.Clear();
			List<ChartData> list = chart.GetSeriesList();
			foreach (ChartData prop in list)
			{
				// Only series whose IsVisible is false are listed, each checked from the start.
				// Visible series are left out, and with none hidden the list stays empty.
				if (!prop.IsVisible)
				{
					ListViewItem item = new ListViewItem(prop.CurrentItem.Symbol);
					item.Checked = true;
					this.symbolListView.Items.Add(item);
				}
			}
			this.UpdateControls();
		}

    }
}
