/*
 * A dialog that takes a host, port and credentials for exporting chart data. The chart constructor
 * fills in a fixed default host and port, copies the login and password from the application's
 * data cache when one exists, and sets the title and icon. Closing is refused while isExporting is
 * true, and Dispose releases the designer container.
 */
using System;

using System.Windows.Forms;
using System.ComponentModel;

using Protocol;
using ChartElements;
using com.bravoro.zendetro.chart.graph;
using com.bravoro.zendetro.chart.graph.tools;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart.screen
{
    internal partial class ExportDataForm : Form
    {
        private ChartPanel chart;
        private bool isExporting;
        private IContainer components;
        private TextBox hostTextBox;
        private NumericUpDown portNumericUpDown;
        private Label label0;
        private Button button0;
        private Button button1;
        private TextBox loginTextBox;
        private TextBox passwordTextBox;
        private Label label1;
        private Label label2;
        private GroupBox groupBox1;
        
        /// <summary>
        /// Runs only the designer setup; the chart constructor chains to it.
        /// </summary>
        public ExportDataForm()
        {
            this.InitializeComponent();
        }
        
        public ExportDataForm(ChartPanel chart) : this()
        {
            this.chart = chart;
            this.hostTextBox.Text = "192.168.0.12";
            this.portNumericUpDown.Value = new Decimal(80);
            Text = Resources.getResource("Export data");
            if (BaseApplication.App.MultiDataCache.DCache != null)
            {
                this.loginTextBox.Text = BaseApplication.App.MultiDataCache.DCache.Login;
                this.passwordTextBox.Text = BaseApplication.App.MultiDataCache.DCache.Password;
            }
            Icon = Resources.getIcon("resources.panels.icons.charts.ico");
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The close is cancelled before the base handler runs, so Closing subscribers already
            // see Cancel set to true.
            if (this.isExporting)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on the disposing path, while base.Dispose always runs.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
