/*
 * Shows one news item in a modeless window: the title bar gets the given title, read-only boxes
 * show headline and source, and the body goes into a WrapTextArea. The constructor builds, fills
 * and shows the window itself, so creating the object is enough to display it. The close button,
 * which is also the Accept and Cancel button, closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Window showing a single news item
	/// </summary>
	public class NewsScr : Form
	{
		private Label sourceLabel;
		private Button closeButton;
		private TextBox sourceField;
		private TextBox titleField;
		private WrapTextArea textArea;

		public NewsScr(string title, string head, string text, string source)
		{
			this.Text = title;
			InitializeComponent();
			titleField.Text = head;
			sourceField.Text = source;
			sourceLabel.Text = Resources.getResource("news.source");
			closeButton.Text = Resources.getResource("close");
			if (textArea != null)
			{
				textArea.append("", "", text, "");
			}
			else
			{
				textArea.AppendText(text);
			}
			this.Icon = Resources.getIcon("resources.main.icons.news.ico");
			this.Focus();
			base.Show();
		}

		/// <summary>
		/// Initialize all field of the curent class
		/// </summary>
		private void InitializeComponent()
		{
			this.sourceField = new System.Windows.Forms.TextBox();
			this.sourceLabel = new System.Windows.Forms.Label();
			this.textArea = new WrapTextArea();
			this.closeButton = new System.Windows.Forms.Button();
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.titleField = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// sourceField
			// 
			this.sourceField.BackColor = System.Drawing.Color.White;
			this.sourceField.Location = new System.Drawing.Point(72, 300);
			this.sourceField.Name = "sF";
			this.sourceField.ReadOnly = true;
			this.sourceField.Size = new System.Drawing.Size(336, 20);
			this.sourceField.TabIndex = 1;
			this.sourceField.Text = "source of news";
			// 
			// sourceLabel
			// 
			this.sourceLabel.Location = new System.Drawing.Point(0, 300);
			this.sourceLabel.Name = "sL";
			this.sourceLabel.Size = new System.Drawing.Size(70, 20);
			this.sourceLabel.TabIndex = 2;
			this.sourceLabel.Text = "source";
			this.sourceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textArea
			// 
			this.textArea.BackColor = System.Drawing.Color.White;
			this.textArea.BulletIndent = 3;
			this.textArea.Location = new System.Drawing.Point(5, 27);
			this.textArea.Name = "tArea";
			this.textArea.otherUserColor = System.Drawing.Color.Red;
			this.textArea.ReadOnly = true;
			this.textArea.Size = new System.Drawing.Size(484, 263);
			this.textArea.TabIndex = 0;
			this.textArea.Text = "content";
			this.textArea.thisUserColor = System.Drawing.Color.Blue;
			// 
			// closeButton
			// 
			this.closeButton.BackColor = System.Drawing.Color.FromArgb(0, 212, 208, 200);
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point(414, 298);
			this.closeButton.Name = "closeB";
			this.closeButton.Size = new System.Drawing.Size(75, 25);
			this.closeButton.TabIndex = 3;
			this.closeButton.Text = "close";
			this.closeButton.Click += new System.EventHandler(this.CloseClicked);
			// 
			// titleField
			// 
			this.titleField.BackColor = System.Drawing.SystemColors.Info;
			this.titleField.Location = new System.Drawing.Point(5, 3);
			this.titleField.Name = "tF";
			this.titleField.ReadOnly = true;
			this.titleField.Size = new System.Drawing.Size(483, 20);
			this.titleField.TabIndex = 4;
			this.titleField.Text = "theme (head)";
			// 
			// NewsScr
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(494, 327);
			this.Controls.Add(this.titleField);
			this.Controls.Add(this.textArea);
			this.Controls.Add(this.sourceField);
			this.Controls.Add(this.sourceLabel);
			this.Controls.Add(this.closeButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.Name = "NewsScr";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Event handling when close button is clicked.
		/// </summary>
		private void CloseClicked(object sender, EventArgs a)
		{
			Close();
		}
	}
}
