/*
 * A dialog for the chart's bars-to-right setting. The public constructor runs the designer setup,
 * then loads the current value from the wrapper and sets localized captions and the chart icon.
 */
using System.Windows.Forms;

using com.bravoro.zendetro.chart.graph.tools;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.screen;

using GDI32;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace com.bravoro.zendetro.chart.screen
{
    internal partial class BarsToRightForm : Form
    {
        private Button okButton;
        private Button cancelButton;
        private Label selectReportIdLabel;
        private ComboBox reportIdComboBox;
        private PFNumeric barsToRightNumeric;
        private GroupBox groupBox1;
        private ChartWrapper chartWrapper;
        private int mode;
        private BarsToRightForm()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// mode is set to 1, and then OnModeChanged is called directly with the combo box as sender
        /// and null args. The numeric box is filled afterwards from the wrapper's BarsToRight, and
        /// the title and label share one resource key.
        /// </summary>
        public BarsToRightForm(ChartWrapper p) : this()
        {
            this.chartWrapper = p;
            this.mode = 1;
            this.OnModeChanged(this.reportIdComboBox, null);
            this.barsToRightNumeric.Value = chartWrapper.BarsToRight;
            this.Text = Resources.getResource("chart.input_barsToRight");
            this.selectReportIdLabel.Text = Resources.getResource("chart.input_barsToRight");
            Icon = Resources.getIcon("resources.panels.icons.charts.ico");
        }
    }
}
