/*
 * A dialog that lets the user edit and send an email with an optional image. The full constructor
 * fills in the recipient, subject and body. sendButton_Click disables the controls and hands the
 * merged recipients to Mailer.BeginSend. MailCallback runs when sending finishes, re-enables the
 * controls and shows the outcome. The three combo boxes keep a history of addresses, copy-to
 * addresses and subjects in static lists shared by every instance; the constructor loads those
 * lists into the boxes and Dispose writes the boxes back, so entries typed in one dialog appear in
 * the next.
 */
#region using
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using System.Collections;
using com.bravoro.zendetro.util;

#endregion

namespace com.bravoro.zendetro.controls
{
	public class EmailScr : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label subjectLabel;
		private System.Windows.Forms.Label copyToLabel;
		private System.Windows.Forms.Label addressLabel;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage textPage;
		private System.Windows.Forms.TabPage imagePage;
		private System.Windows.Forms.ComboBox subjectCombobox;
		private System.Windows.Forms.ComboBox copyToCombobox;
		private System.Windows.Forms.ComboBox addressCombobox;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.PictureBox pictureBox1;
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Rebuild the shared history from the combo contents; Insert at 0 stores each box
				// in reverse, so the last item in a box is the first one shown next time.
				addressList.Clear();
				copyToList.Clear();
				subjectList.Clear();
				
				foreach (Object o in addressCombobox.Items)
				{
					addressList.Insert(0, o);
				}
				foreach (Object o in copyToCombobox.Items)
				{
					copyToList.Insert(0, o);
				}
				foreach (Object o in subjectCombobox.Items)
				{
					subjectList.Insert(0, o);
				}
				
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.subjectCombobox = new System.Windows.Forms.ComboBox();
			this.copyToCombobox = new System.Windows.Forms.ComboBox();
			this.addressCombobox = new System.Windows.Forms.ComboBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.sendButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.subjectLabel = new System.Windows.Forms.Label();
			this.copyToLabel = new System.Windows.Forms.Label();
			this.addressLabel = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.textPage = new System.Windows.Forms.TabPage();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.imagePage = new System.Windows.Forms.TabPage();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.textPage.SuspendLayout();
			this.imagePage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.subjectCombobox);
			this.panel1.Controls.Add(this.copyToCombobox);
			this.panel1.Controls.Add(this.addressCombobox);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.subjectLabel);
			this.panel1.Controls.Add(this.copyToLabel);
			this.panel1.Controls.Add(this.addressLabel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(704, 94);
			this.panel1.TabIndex = 1;
			// 
			// subjectCombobox
			// 
			this.subjectCombobox.FormattingEnabled = true;
			this.subjectCombobox.Location = new System.Drawing.Point(113, 66);
			this.subjectCombobox.Name = "subjectCombobox";
			this.subjectCombobox.Size = new System.Drawing.Size(452, 21);
			this.subjectCombobox.TabIndex = 11;
			this.subjectCombobox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox_KeyDown);
			// 
			// copyToCombobox
			// 
			this.copyToCombobox.FormattingEnabled = true;
			this.copyToCombobox.Location = new System.Drawing.Point(113, 40);
			this.copyToCombobox.Name = "copyToCombobox";
			this.copyToCombobox.Size = new System.Drawing.Size(452, 21);
			this.copyToCombobox.TabIndex = 10;
			this.copyToCombobox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox_KeyDown);
			// 
			// addressCombobox
			// 
			this.addressCombobox.FormattingEnabled = true;
			this.addressCombobox.Location = new System.Drawing.Point(113, 12);
			this.addressCombobox.Name = "addressCombobox";
			this.addressCombobox.Size = new System.Drawing.Size(452, 21);
			this.addressCombobox.TabIndex = 9;
			this.addressCombobox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox_KeyDown);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.sendButton);
			this.panel2.Controls.Add(this.cancelButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(585, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(119, 94);
			this.panel2.TabIndex = 8;
			// 
			// sendButton
			// 
			this.sendButton.Location = new System.Drawing.Point(22, 14);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(75, 23);
			this.sendButton.TabIndex = 6;
			this.sendButton.Text = "button1";
			this.sendButton.UseVisualStyleBackColor = true;
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(22, 43);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "button2";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// subjectLabel
			// 
			this.subjectLabel.AutoSize = true;
			this.subjectLabel.Location = new System.Drawing.Point(12, 69);
			this.subjectLabel.Name = "subjectLabel";
			this.subjectLabel.Size = new System.Drawing.Size(35, 13);
			this.subjectLabel.TabIndex = 2;
			this.subjectLabel.Text = "label3";
			// 
			// copyToLabel
			// 
			this.copyToLabel.AutoSize = true;
			this.copyToLabel.Location = new System.Drawing.Point(12, 43);
			this.copyToLabel.Name = "copyToLabel";
			this.copyToLabel.Size = new System.Drawing.Size(35, 13);
			this.copyToLabel.TabIndex = 1;
			this.copyToLabel.Text = "label2";
			// 
			// addressLabel
			// 
			this.addressLabel.AutoSize = true;
			this.addressLabel.Location = new System.Drawing.Point(12, 15);
			this.addressLabel.Name = "addressLabel";
			this.addressLabel.Size = new System.Drawing.Size(35, 13);
			this.addressLabel.TabIndex = 0;
			this.addressLabel.Text = "label1";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.imagePage);
			this.tabControl1.Controls.Add(this.textPage);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 94);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(704, 449);
			this.tabControl1.TabIndex = 2;
			// 
			// textPage
			// 
			this.textPage.Controls.Add(this.richTextBox1);
			this.textPage.Location = new System.Drawing.Point(4, 22);
			this.textPage.Name = "textPage";
			this.textPage.Padding = new System.Windows.Forms.Padding(3);
			this.textPage.Size = new System.Drawing.Size(696, 423);
			this.textPage.TabIndex = 0;
			this.textPage.Text = "text";
			this.textPage.UseVisualStyleBackColor = true;
			// 
			// richTextBox1
			// 
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Location = new System.Drawing.Point(3, 3);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(690, 417);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// imagePage
			// 
			this.imagePage.AutoScroll = true;
			this.imagePage.Controls.Add(this.pictureBox1);
			this.imagePage.Location = new System.Drawing.Point(4, 22);
			this.imagePage.Name = "imagePage";
			this.imagePage.Padding = new System.Windows.Forms.Padding(3);
			this.imagePage.Size = new System.Drawing.Size(696, 423);
			this.imagePage.TabIndex = 1;
			this.imagePage.Text = "image";
			this.imagePage.UseVisualStyleBackColor = true;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(690, 417);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// EmailScr
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(704, 543);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.panel1);
			this.Name = "EmailScr";
			this.Text = "EmailForm";
			this.Resize += new System.EventHandler(this.EmailForm_Resize);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.textPage.ResumeLayout(false);
			this.imagePage.ResumeLayout(false);
			this.imagePage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		public EmailScr()
		{
			InitializeComponent();
			InitializeLang();
		}

		private void InitializeLang()
		{
			this.Text = Resources.getResource("Send email message");
			this.addressLabel.Text = Resources.getResource("Address: ");
			this.copyToLabel.Text = Resources.getResource("Copy to: ");
			this.subjectLabel.Text = Resources.getResource("Subject: ");
			this.textPage.Text = Resources.getResource("Text");
			this.imagePage.Text = Resources.getResource("Image");
			this.sendButton.Text = Resources.getResource("Send");
			this.cancelButton.Text = Resources.getResource("Cancel");
		}

		private void Interlocked(bool enabled)
		{
			panel1.Enabled = enabled;
			panel2.Enabled = enabled;
			tabControl1.Enabled = enabled;
		}
		public EmailScr(string mailTo, string subject, string text, Bitmap bitMap)
			:
			this()
		{
			Icon = Resources.getIcon("resources.panels.icons.news.ico");


			// Trim is called on each argument, so mailTo, subject and text must not be null.
			mailTo = mailTo.Trim();
			subject = subject.Trim();
			text = text.Trim();

			foreach (Object o in addressList)
			{
				addressCombobox.Items.Add(o);
			}
			if (addressCombobox.Items.Count > 0)
			{
				addressCombobox.SelectedIndex = 0;
			}
			foreach (Object o in copyToList)
			{
				copyToCombobox.Items.Add(o);
			}
			if (copyToCombobox.Items.Count > 0)
			{
				copyToCombobox.SelectedIndex = 0;
			}

			foreach (Object o in subjectList)
			{
				subjectCombobox.Items.Add(o);
			}
			if (subjectCombobox.Items.Count > 0)
			{
				subjectCombobox.SelectedIndex = 0;
			}

			// The passed address and subject are added to the history if new and then selected,
			// overriding the SelectedIndex 0 set above; the copy-to box keeps its first history
			// entry.
			if (!addressCombobox.Items.Contains(mailTo))
			{
				addressCombobox.Items.Add(mailTo);
			}
			addressCombobox.SelectedItem = mailTo;



			if (!subjectCombobox.Items.Contains(subject))
			{
				subjectCombobox.Items.Add(subject);
			}
			subjectCombobox.SelectedItem = subject;



			if (bitMap != null)
			{
				pictureBox1.Image = bitMap;
			}
			else
			{
				// Without a bitmap the image tab is removed, leaving only the text tab, and
				// pictureBox1.Image stays null, which is what sendButton_Click then passes on.
				tabControl1.TabPages.Remove(imagePage);
			}

			richTextBox1.Text = text;
		}

		private void EmailForm_Resize(object sender, EventArgs e)
		{
			// The boxes grow with the form and leave 260 pixels for labels and buttons: a form 900
			// pixels wide gives boxes 640 pixels wide.
			addressCombobox.Width = Width - 260;
			copyToCombobox.Width = Width - 260;
			subjectCombobox.Width = Width - 260;
		}

		private void comboBox_KeyDown(object sender,
			KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				ComboBox cb = (ComboBox)sender;
				string str = cb.Text.Trim();
				// Enter adds the trimmed text to that box's history unless it is blank or already
				// present, then selects it.
				if (str != "")
				{
					if (!cb.Items.Contains(str))
					{
						cb.Items.Add(str);
					}
					cb.SelectedItem = str;
				}
			}
		}

		private void MailCallback(Hashtable response)
		{
			// The callback may arrive on another thread; BeginInvoke reposts it to the UI thread
			// without blocking the caller.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					   new SendMailCallbackDelegate(MailCallback),
					   new object[] { response });
				return;
			}

			Interlocked(true);
			string result = (string)response["result"];
			// A missing result becomes a generic error, "OK" becomes a success text, and any other
			// string is shown as it is.
			if (result == null)
			{
				result = Resources.getResource("Unknown error.");
			}
			if (result == "OK")
			{
				result = Resources.getResource("Message sent successfully.");
			}
			MessageBox.Show(result,
				Resources.getResource("Information"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		}

		private void sendButton_Click(object sender,
			EventArgs e)
		{
			Interlocked(false);
			this.Text = Resources.getResource("Sending E-mail... ");

			// Both boxes hold semicolon-separated lists that are merged into one recipient array:
			// "a;b" and "c" give three entries, with the addresses first.
			string[] addresses = addressCombobox.Text.Split(';');
			string[] copyToAddresses = copyToCombobox.Text.Split(';');
			string[] total = new string[addresses.Length + copyToAddresses.Length];
			int i;
			for (i = 0; i < addresses.Length; i++)
			{
				total[i] = addresses[i];
			}
			int j = 0;
			while (i < total.Length)
			{
				total[i] = copyToAddresses[j];
				i++;
				j++;
			}

			Mailer.BeginSend(
			   total,
			   subjectCombobox.Text,
			   richTextBox1.Text,
			   (Bitmap)pictureBox1.Image,
			   new SendMailCallbackDelegate(MailCallback));
		}

		private void cancelButton_Click(object sender,
			EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Static, so the history lasts for the process and is shared by every dialog.
		/// </summary>
		private static ArrayList addressList = new ArrayList();
		private static ArrayList copyToList = new ArrayList();
		private static ArrayList subjectList = new ArrayList();
	}
}
