using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    internal partial class StyleSampleControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.Size = new Size(200, 270);
            this.Name = "StyleSampleControl";
        }
    }

    internal partial class SymbolPickerForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.symbolComboBox = new ComboBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.symbolLabel = new Label();
            this.SuspendLayout();
            this.symbolLabel.SetBounds(8, 10, 80, 18);
            this.symbolLabel.Text = Resources.getResource("Symbol");
            this.symbolComboBox.SetBounds(90, 8, 160, 20);
            this.symbolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.okButton.SetBounds(94, 40, 75, 23);
            this.okButton.Text = Resources.getResource("OK");
            this.okButton.DialogResult = DialogResult.OK;
            this.cancelButton.SetBounds(175, 40, 75, 23);
            this.cancelButton.Text = Resources.getResource("Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(258, 70);
            this.Controls.AddRange(new Control[] { this.symbolLabel, this.symbolComboBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "SymbolPickerForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>Choosing one of the chart's hidden compared symbols (a custom index) to show.</summary>
    internal partial class SymbolSelectionForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.titleLabel = new Label();
            this.descriptionLabel = new Label();
            this.firstRadioButton = new RadioButton();
            this.secondRadioButton = new RadioButton();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.symbolListView = new ListView();
            this.headerPanel = new Panel();
            this.leftPictureBox = new PictureBox();
            this.rightPictureBox = new PictureBox();
            this.SuspendLayout();
            this.headerPanel.SetBounds(0, 0, 300, 48);
            this.leftPictureBox.SetBounds(4, 4, 40, 40);
            this.rightPictureBox.SetBounds(256, 4, 40, 40);
            this.titleLabel.SetBounds(50, 4, 200, 18);
            this.titleLabel.Text = Resources.getResource("chart.customIndex");
            this.descriptionLabel.SetBounds(50, 24, 200, 18);
            this.headerPanel.Controls.AddRange(new Control[] { this.leftPictureBox, this.titleLabel, this.descriptionLabel, this.rightPictureBox });
            this.firstRadioButton.SetBounds(8, 54, 140, 18);
            this.firstRadioButton.Text = Resources.getResource("chart.customIndex.existing");
            this.firstRadioButton.CheckedChanged += new EventHandler(this.OnModeChanged);
            this.secondRadioButton.SetBounds(150, 54, 140, 18);
            this.secondRadioButton.Text = Resources.getResource("chart.customIndex.new");
            this.secondRadioButton.CheckedChanged += new EventHandler(this.OnModeChanged);
            this.symbolListView.SetBounds(8, 76, 284, 140);
            this.symbolListView.View = View.List;
            this.symbolListView.MultiSelect = false;
            this.okButton.SetBounds(136, 224, 75, 23);
            this.okButton.Text = Resources.getResource("OK");
            this.okButton.DialogResult = DialogResult.OK;
            this.cancelButton.SetBounds(217, 224, 75, 23);
            this.cancelButton.Text = Resources.getResource("Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(300, 254);
            this.Controls.AddRange(new Control[] { this.headerPanel, this.firstRadioButton, this.secondRadioButton, this.symbolListView, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "SymbolSelectionForm";
            this.ResumeLayout(false);
        }

        private void OnModeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>The list is used only when an existing hidden symbol is chosen and there is one.</summary>
        private void UpdateControls()
        {
            bool any = this.symbolListView.Items.Count > 0;
            this.firstRadioButton.Enabled = any;
            if (!any)
                this.secondRadioButton.Checked = true;
            else if (!this.secondRadioButton.Checked)
                this.firstRadioButton.Checked = true;
            this.symbolListView.Enabled = this.firstRadioButton.Checked;
            if (any && this.symbolListView.SelectedItems.Count == 0)
                this.symbolListView.Items[0].Selected = true;
        }

        /// <summary>The chosen hidden symbol, or null when cancelled or none was chosen.</summary>
        public static string SelectCustomIndex(ChartPanel chart)
        {
            using (SymbolSelectionForm form = new SymbolSelectionForm(chart))
            {
                if (form.ShowDialog() != DialogResult.OK || !form.firstRadioButton.Checked || form.symbolListView.SelectedItems.Count == 0)
                    return null;
                return form.symbolListView.SelectedItems[0].Text;
            }
        }
    }
}
