/*
 * Modal dialog for entering instrument symbols. The combo box offers the sorted instruments from
 * the application's MultiDataCache and also accepts free typing. The constructor runs init, then
 * Localize, then fills the combo box. A caller may preset the text with setSymbolNames, show the
 * dialog, and, when ShowDialog returns OK, read the upper-cased, space-split entries from
 * getSymbolNames. Both buttons only close the form, and the DialogResult they carry tells the
 * caller which one was used.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.util;

//-------------------------------GetSymbolScr----------------------------------------

namespace com.bravoro.zendetro.controls.screen
{
    /// <summary>
    /// Dialog for typing one or more instrument symbols, with the known instruments offered in the
    /// combo box.
    /// </summary>
    public class GetSymbolScr : Form
    {
        private Button cancelButton;

        private Button okButton;

        private ComboBox symbolsComboBox;

        private GroupBox groupBox1;

        private Label label2;

        /// <summary>
        /// This builds the layout with placeholder texts, which Localize then replaces.
        /// </summary>
        private void init()
        {
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.label2 = new Label();
            this.symbolsComboBox = new ComboBox();
            this.groupBox1 = new GroupBox();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            // Alpha 0 makes the colour fully transparent.
            this.cancelButton.BackColor = Color.FromArgb(0, 236, 233, (byte) 216);
            // DialogResult lets ShowDialog return Cancel or OK; the click handlers only close the
            // form.
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.FlatStyle = FlatStyle.System;
            this.cancelButton.Location = new Point(145, 81);
            this.cancelButton.Name = "button1";
            this.cancelButton.Size = new Size(128, 27);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            this.okButton.BackColor = Color.FromArgb(0, 236, 233, (byte) 216);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatStyle = FlatStyle.System;
            this.okButton.Location = new Point(11, 81);
            this.okButton.Name = "button2";
            this.okButton.Size = new Size(128, 27);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.label2.Location = new Point(8, 28);
            this.label2.Name = "label2";
            this.label2.Size = new Size(84, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Symbol names:";
            // The combo box keeps the default DropDown style, so it accepts text that is not in
            // its item list.
            this.symbolsComboBox.Location = new Point(98, 25);
            this.symbolsComboBox.Name = "comboBox1";
            this.symbolsComboBox.Size = new Size(158, 21);
            this.symbolsComboBox.TabIndex = 0;
            this.groupBox1.Controls.Add(this.symbolsComboBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new Point(8, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(267, 65);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // Enter triggers OK and Escape triggers Cancel.
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(284, 118);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetSymbolScr";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add Symbols";
            this.groupBox1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Upper-cases the text and splits on single spaces; consecutive spaces yield empty
        /// entries, and empty input yields one empty string.
        /// </summary>
        public string[] getSymbolNames()
        {
            // The text is upper-cased with the current culture. For example, "eurusd gbpusd "
            // gives "EURUSD", "GBPUSD" and a trailing empty entry.
            string value = this.symbolsComboBox.Text.ToUpper();
            char[] anArray = new char[] {' '};
            return value.Split(anArray);
        }

        public void setSymbolNames(string s)
        {
            // This sets the editable text rather than selecting an item. The text is upper-cased
            // only when it is read back.
            this.symbolsComboBox.Text = s;
        }

        /// <summary>
        /// The constructor needs app.MultiDataCache to provide the instrument list for the combo
        /// box.
        /// </summary>
        public GetSymbolScr(BaseApplication app)
        {
            this.init();
            this.Localize();
            // The combo box is filled after Localize, so the item list is not affected by
            // localization.
            this.symbolsComboBox.Items.AddRange(app.MultiDataCache.getSortedInstruments());
            this.symbolsComboBox.Focus();
            base.Icon = Resources.getIcon("resources.main.icons.instruments.ico");
        }

        /// <summary>
        /// No extra resources are released here; the call only forwards to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void Localize()
        {
            this.cancelButton.Text = Resources.getResource("Cancel");
            this.okButton.Text = Resources.getResource("Ok");
            this.label2.Text = Resources.getResource("Instrument") + ":";
            // The title comes from the same resource key as the add popup item.
            this.Text = Resources.getResource("fxboard.popup.add");
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// The form closes with DialogResult already set to OK by the button, and the caller reads
        /// the symbols afterwards.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }
    }
}
