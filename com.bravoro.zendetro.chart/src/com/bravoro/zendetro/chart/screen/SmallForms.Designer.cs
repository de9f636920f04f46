using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart.screen
{
    internal partial class BarsToRightForm
    {
        private void InitializeComponent()
        {
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.selectReportIdLabel = new Label();
            this.reportIdComboBox = new ComboBox();
            this.barsToRightNumeric = new PFNumeric();
            this.groupBox1 = new GroupBox();
            this.SuspendLayout();
            this.groupBox1.SetBounds(8, 4, 264, 64);
            this.selectReportIdLabel.SetBounds(12, 24, 140, 18);
            this.barsToRightNumeric.SetBounds(160, 22, 90, 20);
            this.barsToRightNumeric.Minimum = 0;
            this.barsToRightNumeric.Maximum = 1000;
            this.reportIdComboBox.Visible = false;
            this.groupBox1.Controls.Add(this.selectReportIdLabel);
            this.groupBox1.Controls.Add(this.barsToRightNumeric);
            this.groupBox1.Controls.Add(this.reportIdComboBox);
            this.okButton.SetBounds(116, 76, 75, 23);
            this.okButton.Text = Resources.getResource("OK");
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Click += new EventHandler(this.OnOkClick);
            this.cancelButton.SetBounds(197, 76, 75, 23);
            this.cancelButton.Text = Resources.getResource("Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Click += new EventHandler(this.OnCancelClick);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(280, 106);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "BarsToRightForm";
            this.ResumeLayout(false);
        }

        /// <summary>Mode 1 edits the number of empty bars to the right of the newest bar.</summary>
        private void OnModeChanged(object sender, EventArgs e)
        {
            this.barsToRightNumeric.Enabled = this.mode == 1;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            this.chartWrapper.BarsToRight = (int)this.barsToRightNumeric.Value;
            this.Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }
    }

    partial class PeriodInputForm
    {
        private void InitializeComponent()
        {
            this.button_cancel = new Button();
            this.button_ok = new Button();
            this.label1 = new Label();
            this.numericUpDown1 = new PFNumeric();
            this.groupBox_inputPeriod = new GroupBox();
            this.SuspendLayout();
            this.groupBox_inputPeriod.SetBounds(8, 4, 264, 60);
            this.label1.SetBounds(12, 24, 120, 18);
            this.label1.Text = Resources.getResource("chart.input_period.bars");
            this.numericUpDown1.SetBounds(140, 22, 110, 20);
            this.numericUpDown1.Minimum = 10;
            this.numericUpDown1.Maximum = 100000;
            this.numericUpDown1.Increment = 10;
            this.groupBox_inputPeriod.Controls.Add(this.label1);
            this.groupBox_inputPeriod.Controls.Add(this.numericUpDown1);
            this.button_ok.SetBounds(116, 72, 75, 23);
            this.button_ok.Text = Resources.getResource("OK");
            this.button_ok.Click += new EventHandler(this.OnOkClick);
            this.button_cancel.SetBounds(197, 72, 75, 23);
            this.button_cancel.Text = Resources.getResource("Cancel");
            this.button_cancel.Click += new EventHandler(this.OnCancelClick);
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new Size(280, 102);
            this.Controls.Add(this.groupBox_inputPeriod);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "PeriodInputForm";
            this.ResumeLayout(false);
        }

        /// <summary>The entered number of bars is loaded into the chart.</summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            this.m_chartEditor.BeginReloadData((int)this.numericUpDown1.Value);
            this.Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }
    }

    internal partial class ScreenForm
    {
        private void InitializeComponent()
        {
            this.contentBox = new TextBox();
            this.okButton = new Button();
            this.cancel = new Button();
            this.contentPanel = new Panel();
            this.scrollHost = new ScrollableControl();
            this.SuspendLayout();
            this.contentBox.Multiline = true;
            this.contentBox.ScrollBars = ScrollBars.Both;
            this.contentBox.WordWrap = false;
            this.contentBox.Font = new Font(FontFamily.GenericMonospace, 9f);
            this.contentBox.Dock = DockStyle.Fill;
            this.scrollHost.Dock = DockStyle.Fill;
            this.scrollHost.Controls.Add(this.contentBox);
            this.contentPanel.Dock = DockStyle.Bottom;
            this.contentPanel.Height = 34;
            this.okButton.Text = Resources.getResource("OK");
            this.okButton.SetBounds(8, 6, 75, 23);
            this.cancel.Text = Resources.getResource("Cancel");
            this.cancel.SetBounds(90, 6, 75, 23);
            this.contentPanel.Controls.Add(this.okButton);
            this.contentPanel.Controls.Add(this.cancel);
            this.Controls.Add(this.scrollHost);
            this.Controls.Add(this.contentPanel);
            this.Name = "ScreenForm";
            this.ResumeLayout(false);
        }

        /// <summary>OK and Cancel both close the script view.</summary>
        private void InitializeMyComponent()
        {
            this.adapterA = new ScreenAdapterA(this);
            this.adapterB = new ScreenAdapterB(this);
            this.okButton.Click += new EventHandler(this.OnClose);
            this.cancel.Click += new EventHandler(this.OnClose);
            this.Text = Resources.getResource("chart.alert.script");
        }

        private void OnClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
