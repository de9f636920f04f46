/*
 * Builds a fixed-size licence dialog that shows the computer code and an editable key field filled
 * with the current key. ShowModal opens it modally, disposes it afterwards, and returns the
 * trimmed entry only on OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Licence key entry: shows this computer's code and the current key and asks for a key; the
	/// caller validates what is entered.
	/// </summary>
	public class RegScreen : Form
	{
		private readonly TextBox keyTextBox = new TextBox();

		public RegScreen(string licenseKey, string pcCode)
		{
			Text = Resources.getResource("license.licenseKey");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 130);

			Label codeLabel = new Label();
			codeLabel.AutoSize = true;
			codeLabel.Location = new Point(12, 12);
			// The code appears twice, in this label and in the read-only box below, where it can
			// be selected and copied.
			codeLabel.Text = Resources.getResource("license.pcCode") + ": " + pcCode;
			TextBox codeBox = new TextBox();
			codeBox.ReadOnly = true;
			codeBox.Text = pcCode;
			codeBox.Location = new Point(12, 32);
			codeBox.Width = 336;
			keyTextBox.Text = licenseKey;
			keyTextBox.Location = new Point(12, 62);
			keyTextBox.Width = 336;
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			// The DialogResult on each button closes the modal dialog without click handlers, and
			// AcceptButton and CancelButton bind Enter and Esc to them.
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(192, 95);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(273, 95);
			Controls.AddRange(new Control[] { codeLabel, codeBox, keyTextBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The key entered, or null when the dialog was cancelled.</summary>
		public static string ShowModal(string licenseKey, string pcCode)
		{
			using (RegScreen scr = new RegScreen(licenseKey, pcCode))
			{
				if (scr.ShowDialog() != DialogResult.OK)
					return null;
				// The text is read before the using block disposes the form. For example, "  AB12
				// " returns "AB12", and an empty field returns an empty string rather than null.
				return scr.keyTextBox.Text.Trim();
			}
		}
	}
}
