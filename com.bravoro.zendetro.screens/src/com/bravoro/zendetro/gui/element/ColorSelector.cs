/*
 * A compact colour picker that stores its value as an ARGB integer in the swatch label's
 * BackColor. Clicking the swatch, or button2, opens a ColorDialog that starts from the current
 * colour. button1 clears the value to Color.Empty's ARGB and is visible only when the value is
 * something else. Every assignment to Value raises ValueChanged with null event arguments, even
 * when the colour has not changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace com.bravoro.zendetro.gui.element
{
    public class ColorSelector : UserControl
    {
        private IContainer components;
        private Label label1;
        private Button button1;
        private Button button2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorSelector));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 16);
            this.label1.TabIndex = 0;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(107, -3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(15, 20);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
            this.button2.Location = new System.Drawing.Point(90, -5);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(15, 20);
            this.button2.TabIndex = 2;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // ColorSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Name = "ColorSelector";
            this.Size = new System.Drawing.Size(125, 16);
            this.ResumeLayout(false);

        }
        public ColorSelector()
        {
            InitializeComponent();
        }

        public int Value
        {
            // Reading the value converts the swatch colour back to ARGB, so the swatch is the only
            // place the value is stored.
            get { return label1.BackColor.ToArgb(); }
            set 
            {
                label1.BackColor = Color.FromArgb(value); 
                // The clear button is shown only when there is a colour to clear.
                button1.Visible = value != Color.Empty.ToArgb();
                if (ValueChanged != null)
                    ValueChanged(this, null);
            }
        }
        public event EventHandler ValueChanged;
        private void label1_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.FullOpen = true;
            dlg.Color = label1.BackColor;
            // If the dialog is cancelled, Value is not assigned and no ValueChanged is raised.
            if (dlg.ShowDialog() == DialogResult.OK)
                Value = dlg.Color.ToArgb();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Color cr =Color.Empty;
            Value = cr.ToArgb();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            label1_Click(sender, e);
        }

    }
}
