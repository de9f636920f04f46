/*
 * Dialog that shows a chart wrapper's Amount in a PFNumeric field, with a localized title and
 * icon.
 */
using System.Drawing;

using com.bravoro.zendetro.util;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;


namespace com.bravoro.zendetro.chart.screen
{
    partial class PeriodInputForm : Form
    {
        #region Controls
        Button button_cancel;
        Button button_ok;
        Label label1;
        PFNumeric numericUpDown1;

        System.Windows.Forms.GroupBox groupBox_inputPeriod;
        #endregion


       
        #region Variables
        ChartWrapper m_chartEditor = null;
        #endregion

        #region Constructors/destructors
        /// <summary>
        /// Private, so callers must use the chart constructor, which chains here so the controls
        /// exist before it sets the field.
        /// </summary>
        PeriodInputForm()
        {
            InitializeComponent();
        }

        public PeriodInputForm(ChartWrapper chart)
            : this()
        {
            m_chartEditor = chart;
            // Amount is cast to decimal for the field, which starts at the chart's current value.
            numericUpDown1.Value = (decimal)chart.Amount;
            this.Text = Resources.getResource("chart.input_period");
            Icon = Resources.getIcon("resources.panels.icons.charts.ico");
        }
        #endregion
    }
}
