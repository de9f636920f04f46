using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>Picking the EasyLanguage programs run on the chart: available on the left, active on the right.</summary>
    partial class ProgramPickerForm
    {
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.availableProgramsList = new ListBox();
            this.activeProgramsList = new ListBox();
            this.addButton = new Button();
            this.deleteButton = new Button();
            this.okButton = new Button();
            this.splitContainer1 = new SplitContainer();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.label1.Dock = DockStyle.Top;
            this.label1.Text = Resources.getResource("programs.available");
            this.availableProgramsList.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.availableProgramsList);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.label2.Dock = DockStyle.Top;
            this.label2.Text = Resources.getResource("programs.active");
            this.activeProgramsList.Dock = DockStyle.Fill;
            this.splitContainer1.Panel2.Controls.Add(this.activeProgramsList);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Height = 34;
            this.addButton.SetBounds(8, 6, 75, 23);
            this.addButton.Text = Resources.getResource("Add");
            this.addButton.Click += new EventHandler(this.OnAddClick);
            this.deleteButton.SetBounds(90, 6, 75, 23);
            this.deleteButton.Text = Resources.getResource("Delete");
            this.deleteButton.Click += new EventHandler(this.OnDeleteClick);
            this.okButton.SetBounds(240, 6, 75, 23);
            this.okButton.Text = Resources.getResource("OK");
            this.okButton.DialogResult = DialogResult.OK;
            this.panel1.Controls.AddRange(new Control[] { this.addButton, this.deleteButton, this.okButton });
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Controls.Add(this.splitContainer1);
            this.ClientSize = new Size(324, 260);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.AcceptButton = this.okButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ProgramPickerForm";
            this.ResumeLayout(false);
        }

        private void IndicatorSetup()
        {
            this.Text = Resources.getResource("programs.title");
            this.availableProgramsList.Items.Clear();
            this.activeProgramsList.Items.Clear();
        }

        /// <summary>The programs already on the chart start as active.</summary>
        private void AddInitialPrograms()
        {
            foreach (string name in this.caller.ScriptNames)
                this.activeProgramsList.Items.Add(name);
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            object item = this.availableProgramsList.SelectedItem;
            if (item != null && !this.activeProgramsList.Items.Contains(item.ToString()))
            {
                this.activeProgramsList.Items.Add(item.ToString());
                this.caller.ScriptNames.Add(item.ToString());
            }
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            object item = this.activeProgramsList.SelectedItem;
            if (item != null)
            {
                this.activeProgramsList.Items.Remove(item);
                this.caller.ScriptNames.Remove(item.ToString());
            }
        }
    }
}
