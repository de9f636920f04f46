/*
 * Modal dialog that collects a login, a password and a server address as plain strings. The OK and
 * Cancel buttons carry DialogResult values, so the form closes itself without any validation. The
 * caller reads Login, Password and Url after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Asks for the login, password and address of the remote price server (PFSDRemotePanel).
	/// </summary>
	public class LoginForm : Form
	{
		private readonly TextBox loginBox = new TextBox();
		private readonly TextBox passwordBox = new TextBox();
		private readonly TextBox urlBox = new TextBox();

		public LoginForm()
		{
			Text = Resources.getResource("Login");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(300, 130);

			// The password text is masked with the system password character.
			passwordBox.UseSystemPasswordChar = true;
			AddRow(0, "Login", loginBox);
			AddRow(1, "Password", passwordBox);
			AddRow(2, "Server", urlBox);

			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(130, 98);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(212, 98);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Rows are laid out 28 pixels apart, so row 2 puts its label at y=68 and its box at y=65.
		/// The caption is used as a resource key, not as literal text.
		/// </summary>
		private void AddRow(int row, string caption, TextBox box)
		{
			Label label = new Label();
			label.Text = Resources.getResource(caption);
			label.Location = new Point(8, 12 + row * 28);
			label.AutoSize = true;
			box.Location = new Point(90, 9 + row * 28);
			box.Width = 200;
			Controls.Add(label);
			Controls.Add(box);
		}

		/// <summary>
		/// These properties return the current text untrimmed, so they must be read before the form
		/// is disposed.
		/// </summary>
		public string Login
		{
			get { return loginBox.Text; }
		}

		public string Password
		{
			get { return passwordBox.Text; }
		}

		public string Url
		{
			get { return urlBox.Text; }
		}
	}
}
