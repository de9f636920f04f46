/*
 * Shows an exception in a resizable dialog: its message in a label at the top and its full
 * ToString text in a read-only scrolling box. ShowScreen logs the exception first, then shows the
 * dialog modally and disposes it once it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>Shows an unexpected exception: its message, and its details on demand; the error is logged.</summary>
	public class ErrorScreen : Form
	{
		public ErrorScreen(Exception ex)
		{
			Text = Resources.getResource("msg_box.error");
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(460, 260);
			Label message = new Label();
			message.Text = ex.Message;
			message.Dock = DockStyle.Top;
			message.Height = 40;
			TextBox details = new TextBox();
			details.Multiline = true;
			details.ReadOnly = true;
			details.ScrollBars = ScrollBars.Both;
			details.Dock = DockStyle.Fill;
			details.Text = ex.ToString();
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			// Controls that are added later are docked first. So the OK button and the message
			// take the bottom and top, and the details box, added first, fills the space left
			// between them.
			Controls.Add(details);
			Controls.Add(message);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		public static void ShowScreen(Exception ex)
		{
			Utils.log("ErrorScreen: " + ex);
			// The using block disposes the form as soon as ShowDialog returns.
			using (ErrorScreen scr = new ErrorScreen(ex))
				scr.ShowDialog();
		}
	}
}
