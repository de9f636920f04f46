/*
 * A dialog that lists chart symbols in a combo box: the chart's main symbol first, then the
 * current symbol of each series, with the first entry selected. Both constructors are private, so
 * only code inside the class can create it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    internal partial class SymbolPickerForm: Form
    {
        private ChartPanel chart;
        private IContainer components = null;
        private ComboBox symbolComboBox;
        private Button okButton;
        private Button cancelButton;
        private Label symbolLabel;

		private SymbolPickerForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Chains to this() so the designer controls exist before items are added. Index 0 is
		/// always valid because the main symbol is added first. Repeated symbols are not removed.
		/// </summary>
		private SymbolPickerForm(ChartPanel chart) : this()
		{
			this.chart = chart;
            this.symbolComboBox.Items.Add(chart.GetMainSymbol());
			foreach (ChartData ch in this.chart.SeriesMap.Values)
			{
				this.symbolComboBox.Items.Add(ch.CurrentItem.Symbol);
			}
			this.symbolComboBox.SelectedIndex = 0;
			base.Icon = Resources.getIcon("resources.panels.icons.charts.ico");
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
