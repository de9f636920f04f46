using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Asks where a new or loaded workspace goes: into a new tab, or in place of the active one
	/// (optionally saving that one first). With replaceOnly (too many tabs) only the replacement is
	/// offered.
	/// </summary>
	public class NewLoadWSScr : Form
	{
		private readonly RadioButton newTabRadio = new RadioButton();
		private readonly RadioButton replaceRadio = new RadioButton();
		private readonly CheckBox saveCheckBox = new CheckBox();

		public NewLoadWSScr(string title, string caption, bool replaceOnly)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(340, 150);

			Label captionLabel = new Label();
			captionLabel.Text = caption;
			captionLabel.AutoSize = true;
			captionLabel.Location = new Point(12, 10);
			newTabRadio.Text = Resources.getResource("loadWorcspaceScreen.newTab");
			newTabRadio.AutoSize = true;
			newTabRadio.Location = new Point(20, 34);
			newTabRadio.Checked = !replaceOnly;
			newTabRadio.Enabled = !replaceOnly;
			replaceRadio.Text = Resources.getResource("loadWorcspaceScreen.replaceActive");
			replaceRadio.AutoSize = true;
			replaceRadio.Location = new Point(20, 56);
			replaceRadio.Checked = replaceOnly;
			replaceRadio.CheckedChanged += delegate(object s, EventArgs e) { saveCheckBox.Enabled = replaceRadio.Checked; };
			saveCheckBox.Text = Resources.getResource("loadWorcspaceScreen.savePrevious");
			saveCheckBox.AutoSize = true;
			saveCheckBox.Location = new Point(40, 80);
			saveCheckBox.Enabled = replaceOnly;
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(172, 112);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(253, 112);
			Controls.AddRange(new Control[] { captionLabel, newTabRadio, replaceRadio, saveCheckBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The workspace replaces the active one instead of opening in a new tab.</summary>
		public bool ReplaceActiveTab
		{
			get { return replaceRadio.Checked; }
		}

		/// <summary>The replaced workspace is saved (as a file) first.</summary>
		public bool SavePreviousAs
		{
			get { return replaceRadio.Checked && saveCheckBox.Checked; }
		}
	}
}
