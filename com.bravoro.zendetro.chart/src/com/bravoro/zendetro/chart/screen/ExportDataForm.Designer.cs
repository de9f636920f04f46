using System;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart.screen
{
    /// <summary>
    /// Sends the chart's bars (as text lines) to a data server over HTTP with the user's login;
    /// the form cannot be closed while the upload runs.
    /// </summary>
    internal partial class ExportDataForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hostTextBox = new TextBox();
            this.portNumericUpDown = new NumericUpDown();
            this.label0 = new Label();
            this.button0 = new Button();
            this.button1 = new Button();
            this.loginTextBox = new TextBox();
            this.passwordTextBox = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox1 = new GroupBox();
            this.SuspendLayout();
            this.groupBox1.SetBounds(8, 4, 300, 100);
            this.label0.SetBounds(8, 20, 80, 18);
            this.label0.Text = Resources.getResource("Host");
            this.hostTextBox.SetBounds(90, 18, 130, 20);
            this.portNumericUpDown.SetBounds(226, 18, 64, 20);
            this.portNumericUpDown.Maximum = 65535;
            this.label1.SetBounds(8, 46, 80, 18);
            this.label1.Text = Resources.getResource("Login");
            this.loginTextBox.SetBounds(90, 44, 200, 20);
            this.label2.SetBounds(8, 72, 80, 18);
            this.label2.Text = Resources.getResource("Password");
            this.passwordTextBox.SetBounds(90, 70, 200, 20);
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.groupBox1.Controls.AddRange(new Control[] { this.label0, this.hostTextBox, this.portNumericUpDown, this.label1, this.loginTextBox, this.label2, this.passwordTextBox });
            this.button0.SetBounds(152, 112, 75, 23);
            this.button0.Text = Resources.getResource("Export");
            this.button0.Click += new EventHandler(this.OnExportClick);
            this.button1.SetBounds(233, 112, 75, 23);
            this.button1.Text = Resources.getResource("Cancel");
            this.button1.Click += new EventHandler(this.OnCancelClick);
            this.ClientSize = new Size(316, 142);
            this.Controls.AddRange(new Control[] { this.groupBox1, this.button0, this.button1 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ExportDataForm";
            this.ResumeLayout(false);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnExportClick(object sender, EventArgs e)
        {
            if (this.chart == null || this.chart.GetCashItem() == null || this.isExporting)
                return;
            string text = ExportForm.WriteHistory(this.chart.GetCashItem(), new ExportSettings());
            string url = "http://" + this.hostTextBox.Text + ":" + (int)this.portNumericUpDown.Value + "/";
            string login = this.loginTextBox.Text, password = this.passwordTextBox.Text, symbol = this.chart.GetSymbol();
            this.isExporting = true;
            this.button0.Enabled = false;
            ThreadPool.QueueUserWorkItem(delegate
            {
                string result;
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Credentials = new NetworkCredential(login, password);
                        client.Headers["X-Symbol"] = symbol;
                        client.UploadString(url, text);
                    }
                    result = Resources.getResource("Export data") + ": OK";
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                this.BeginInvoke((MethodInvoker)delegate
                {
                    this.isExporting = false;
                    this.button0.Enabled = true;
                    this.Text = result;
                });
            });
        }
    }
}
