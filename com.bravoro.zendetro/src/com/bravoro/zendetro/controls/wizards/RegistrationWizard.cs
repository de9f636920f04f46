/*
 * Shows a fixed-size dialog that collects name, e-mail, login and password. It posts them as one
 * XML element to the registration server, going through the configured proxy when
 * Utils.proxyEnabled is set, and parses the XML answer. On success it stores the credentials in
 * the public fields and closes with DialogResult.OK. Any refused or unreadable answer leaves the
 * dialog open, with a message in the status label. Cancel or Esc closes it with
 * DialogResult.Cancel, and the fields stay null.
 */
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.wizards
{
	/// <summary>
	/// Registers a demo account on the registration server of the brand. After a successful
	/// registration loginName and pwd hold the new credentials; otherwise they stay null.
	/// </summary>
	public class RegistrationWizard : Form
	{
		public string loginName = null;
		public string pwd = null;

		private TextBox firstNameTextBox = new TextBox();
		private TextBox lastNameTextBox = new TextBox();
		private TextBox emailTextBox = new TextBox();
		private TextBox loginTextBox = new TextBox();
		private TextBox passwordTextBox = new TextBox();
		private Label statusLabel = new Label();
		private Button registerButton = new Button();
		private Button cancelButton = new Button();

		public RegistrationWizard()
		{
			Text = Resources.getResource("Registration");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ClientSize = new Size(320, 230);

			// top moves down 28 pixels per row, so the five rows take it from 12 to 152. The
			// status label then sits at y=152, with its bottom at 172, above the buttons at y=195.
			int top = 12;
			AddRow(Resources.getResource("First name"), firstNameTextBox, ref top);
			AddRow(Resources.getResource("Last name"), lastNameTextBox, ref top);
			AddRow(Resources.getResource("E-mail"), emailTextBox, ref top);
			AddRow(Resources.getResource("Login"), loginTextBox, ref top);
			AddRow(Resources.getResource("Password"), passwordTextBox, ref top);
			passwordTextBox.UseSystemPasswordChar = true;

			statusLabel.SetBounds(12, top, 296, 20);
			Controls.Add(statusLabel);

			registerButton.Text = Resources.getResource("Register");
			registerButton.SetBounds(132, 195, 85, 25);
			registerButton.Click += new EventHandler(registerButton_Click);
			Controls.Add(registerButton);

			cancelButton.Text = Resources.getResource("Cancel");
			cancelButton.SetBounds(223, 195, 85, 25);
			// With this DialogResult set, a click closes the modal dialog as Cancel without any
			// handler. Setting CancelButton below also maps Esc to it.
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.Add(cancelButton);

			// Enter triggers registerButton_Click, so the same validation runs as for a mouse
			// click.
			AcceptButton = registerButton;
			CancelButton = cancelButton;
		}

		/// <summary>
		/// Places the caption at x=12 and three pixels below the box's top edge, and the box at
		/// x=118. It then advances the shared top by one row height, so the call order sets the
		/// vertical order of the rows.
		/// </summary>
		private void AddRow(string caption, TextBox box, ref int top)
		{
			Label label = new Label();
			label.Text = caption;
			label.SetBounds(12, top + 3, 100, 20);
			box.SetBounds(118, top, 190, 20);
			Controls.Add(label);
			Controls.Add(box);
			top += 28;
		}

		/// <summary>
		/// The request is an XML element with the entered fields; the server answers with an
		/// element whose "result" attribute is "ok", and may assign its own login and password.
		/// </summary>
		private void registerButton_Click(object sender, EventArgs e)
		{
			// Only login and password are required. The login is tested after trimming, but the
			// password is not trimmed, so a password of spaces passes and its spaces are sent.
			if (loginTextBox.Text.Trim().Length == 0 || passwordTextBox.Text.Length == 0)
			{
				statusLabel.Text = Resources.getResource("Enter login and password");
				return;
			}
			// SecurityElement.Escape turns quotes, ampersands, apostrophes and angle brackets into
			// entities, so a value cannot end its attribute early or add markup. For example, a"b
			// is sent as a&quot;b.
			string request = "<registration"
				+ " firstName=\"" + SecurityElement.Escape(firstNameTextBox.Text.Trim()) + "\""
				+ " lastName=\"" + SecurityElement.Escape(lastNameTextBox.Text.Trim()) + "\""
				+ " email=\"" + SecurityElement.Escape(emailTextBox.Text.Trim()) + "\""
				+ " login=\"" + SecurityElement.Escape(loginTextBox.Text.Trim()) + "\""
				+ " password=\"" + SecurityElement.Escape(passwordTextBox.Text) + "\"/>";
			// The proxy argument is host:port when a proxy is enabled and null otherwise. User and
			// password go along as stored.
			string answer = VendorServices.SendHTTPRequest(request, "", "POST", Const.getRegistrationServer(),
				Utils.proxyEnabled ? Utils.proxyServerURL + ":" + Utils.proxyPort : null, Utils.proxyUser, Utils.proxyPassword, false);
			try
			{
				XmlDocument doc = new XmlDocument();
				// An answer that is not well-formed XML makes LoadXml throw, and the catch below
				// reports the server as unavailable.
				doc.LoadXml(answer);
				XmlElement root = doc.DocumentElement;
				// Any value other than exactly "ok" fails this test, a missing attribute included.
				// The server's message attribute is then shown and the dialog stays open for
				// another try.
				if (root.GetAttribute("result") != "ok")
				{
					statusLabel.Text = root.GetAttribute("message");
					return;
				}
				// Credentials assigned by the server take precedence. Otherwise the login is kept
				// trimmed, as it was sent, and the password exactly as typed.
				loginName = root.HasAttribute("login") ? root.GetAttribute("login") : loginTextBox.Text.Trim();
				pwd = root.HasAttribute("password") ? root.GetAttribute("password") : passwordTextBox.Text;
				// DialogResult is set before Close, so ShowDialog returns OK and the caller can
				// then read loginName and pwd.
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception)
			{
				statusLabel.Text = Resources.getResource("Registration server is not available");
			}
		}
	}
}
