/*
 * A fixed-size modal About dialog built in code. It shows the program name, the version from
 * Utils.curVersion and, when a connection text is given, a login line. The static AboutScrShow
 * creates the dialog, shows it modally and disposes it when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// The About box: program name and version, and the login of the current connection when
	/// there is one.
	/// </summary>
	public class AboutScr : Form
	{
		public AboutScr(string appName, string connection)
		{
			Text = Resources.getResource("About") + " " + appName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 130);

			Label name = new Label();
			name.Text = appName;
			name.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
			name.AutoSize = true;
			name.Location = new Point(12, 12);
			Label version = new Label();
			version.Text = Resources.getResource("Version") + ": " + Utils.curVersion;
			version.AutoSize = true;
			version.Location = new Point(12, 44);
			Controls.Add(name);
			Controls.Add(version);
			// The login row is added only for a non-empty connection text, so without a connection
			// the dialog shows just name and version.
			if (!string.IsNullOrEmpty(connection))
			{
				Label login = new Label();
				login.Text = Resources.getResource("Login") + ": " + connection;
				login.AutoSize = true;
				login.Location = new Point(12, 66);
				Controls.Add(login);
			}
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.DialogResult = DialogResult.OK;
			// The button sits 87 pixels from the right edge and 35 from the bottom of the client
			// area.
			ok.Location = new Point(ClientSize.Width - 87, ClientSize.Height - 35);
			Controls.Add(ok);
			AcceptButton = ok;
			// Enter and Escape both close the dialog with OK.
			CancelButton = ok;
		}

		public static void AboutScrShow(string appName)
		{
			AboutScrShow(appName, null);
		}

		public static void AboutScrShow(string appName, string connection)
		{
			// The using block disposes the form once ShowDialog returns.
			using (AboutScr scr = new AboutScr(appName, connection))
				scr.ShowDialog();
		}
	}
}
