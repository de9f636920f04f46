/*
 * A compact font picker. A label shows the current font's name, size and style. Clicking either
 * the label or the image button opens a FontDialog, and a confirmed choice becomes Value and
 * raises ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace com.bravoro.zendetro.gui.element
{
	public class FontSelector : UserControl
	{
		private IContainer components = null;
		private Label NameLabel;
		private Button button1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FontSelector));
			this.NameLabel = new Label();
			this.button1 = new Button();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.AutoEllipsis = true;
			this.NameLabel.AutoSize = true;
			this.NameLabel.Cursor = Cursors.Hand;
			this.NameLabel.Dock = DockStyle.Fill;
			this.NameLabel.Location = new Point(0, 0);
			this.NameLabel.Margin = new Padding(0, 0, 3, 0);
			this.NameLabel.Name = "label1";
			this.NameLabel.Padding = new Padding(0, 0, 35, 0);
			this.NameLabel.Size = new Size(218, 13);
			this.NameLabel.TabIndex = 0;
			this.NameLabel.Text = "gf ghfghf slfsjhd lfkjshd klfjhsdlkfjhskd";
			this.NameLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.NameLabel.Click += new EventHandler(this.NameLabel_Click);
			// 
			// button1
			// 
			this.button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.button1.Cursor = Cursors.Hand;
			this.button1.FlatAppearance.BorderSize = 0;
			this.button1.FlatStyle = FlatStyle.Flat;
			this.button1.Image = (Image)resources.GetObject("button1.Image");
			this.button1.Location = new Point(183, -5);
			this.button1.Name = "button1";
			this.button1.Size = new Size(18, 20);
			this.button1.TabIndex = 2;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// FontSelector
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.NameLabel);
			this.Margin = new Padding(0, 3, 3, 3);
			this.Name = "FontSelector";
			this.Size = new Size(218, 18);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public FontSelector()
		{
			InitializeComponent();
		}


		public System.Drawing.Font Value
		{
			get
			{
				return NameLabel.Font;
			}
			set
			{
				NameLabel.Font = value;
				// A 9-point bold Arial font shows as "Arial, 9, Bold". ValueChanged fires on every
				// assignment, even with the same font, and passes null for the event args.
				NameLabel.Text = NameLabel.Font.Name + ", " + NameLabel.Font.Size + ", " + NameLabel.Font.Style.ToString();
				if (ValueChanged != null) ValueChanged(this, null);

			}
		}

		public event EventHandler ValueChanged;


		void NameLabel_Click(object sender, System.EventArgs e)
		{
			FontDialog fontDialog = new FontDialog();
			fontDialog.Font = NameLabel.Font;
			// The dialog opens on the current font. Only OK applies the choice; cancelling leaves
			// Value untouched.
			if (fontDialog.ShowDialog() == DialogResult.OK)
			{
				Value = fontDialog.Font;

			}
		}

		void button1_Click(object sender, System.EventArgs e)
		{
			// The button reuses the label's handler, so both open the same dialog.
			NameLabel_Click(sender, e);
		}
	}
}
