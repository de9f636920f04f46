/*
 * Panel of eighteen buttons in two three-by-three blocks, +1 to +9 on the left and -1 to -9 on the
 * right, each raising Pips with its own step. The value comes from the button label, not the field
 * name, so button1 sends 3.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
    public class QuickPipsPanel : UserControl
    {
        private IContainer components;
        private Button plus1Button;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button button9;
        private Button button10;
        private Button button11;
        private Button button12;
        private Button button13;
        private Button button14;
        private Button button15;
        private Button button16;
        private Button button17;

        public QuickPipsPanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.plus1Button = new Button();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.button7 = new Button();
            this.button8 = new Button();
            this.button9 = new Button();
            this.button10 = new Button();
            this.button11 = new Button();
            this.button12 = new Button();
            this.button13 = new Button();
            this.button14 = new Button();
            this.button15 = new Button();
            this.button16 = new Button();
            this.button17 = new Button();
            base.SuspendLayout();
            this.plus1Button.Location = new System.Drawing.Point(3, 3);
            this.plus1Button.Name = "plus1Button";
            this.plus1Button.Size = new System.Drawing.Size(30, 30);
            this.plus1Button.TabIndex = 0;
            this.plus1Button.Text = "+1";
            this.plus1Button.UseVisualStyleBackColor = true;
            this.plus1Button.Click += new EventHandler(this.Pips_Click);
            this.button1.Location = new System.Drawing.Point(75, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(30, 30);
            this.button1.TabIndex = 3;
            this.button1.Text = "+3";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.Pips_Click);
            this.button2.Location = new System.Drawing.Point(39, 3);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(30, 30);
            this.button2.TabIndex = 4;
            this.button2.Text = "+2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.Pips_Click);
            this.button3.Location = new System.Drawing.Point(39, 39);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(30, 30);
            this.button3.TabIndex = 7;
            this.button3.Text = "+5";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.Pips_Click);
            this.button4.Location = new System.Drawing.Point(75, 39);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(30, 30);
            this.button4.TabIndex = 6;
            this.button4.Text = "+6";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.Pips_Click);
            this.button5.Location = new System.Drawing.Point(3, 39);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(30, 30);
            this.button5.TabIndex = 5;
            this.button5.Text = "+4";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.Pips_Click);
            this.button6.Location = new System.Drawing.Point(39, 75);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(30, 30);
            this.button6.TabIndex = 10;
            this.button6.Text = "+8";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(this.Pips_Click);
            this.button7.Location = new System.Drawing.Point(75, 75);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(30, 30);
            this.button7.TabIndex = 9;
            this.button7.Text = "+9";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new EventHandler(this.Pips_Click);
            this.button8.Location = new System.Drawing.Point(3, 75);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(30, 30);
            this.button8.TabIndex = 8;
            this.button8.Text = "+7";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new EventHandler(this.Pips_Click);
            this.button9.Location = new System.Drawing.Point(162, 3);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(30, 30);
            this.button9.TabIndex = 13;
            this.button9.Text = "-2";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new EventHandler(this.Pips_Click);
            this.button10.Location = new System.Drawing.Point(198, 3);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(30, 30);
            this.button10.TabIndex = 12;
            this.button10.Text = "-3";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new EventHandler(this.Pips_Click);
            this.button11.Location = new System.Drawing.Point(126, 3);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(30, 30);
            this.button11.TabIndex = 11;
            this.button11.Text = "-1";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Click += new EventHandler(this.Pips_Click);
            this.button12.Location = new System.Drawing.Point(162, 39);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(30, 30);
            this.button12.TabIndex = 16;
            this.button12.Text = "-5";
            this.button12.UseVisualStyleBackColor = true;
            this.button12.Click += new EventHandler(this.Pips_Click);
            this.button13.Location = new System.Drawing.Point(198, 39);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(30, 30);
            this.button13.TabIndex = 15;
            this.button13.Text = "-6";
            this.button13.UseVisualStyleBackColor = true;
            this.button13.Click += new EventHandler(this.Pips_Click);
            this.button14.Location = new System.Drawing.Point(126, 39);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(30, 30);
            this.button14.TabIndex = 14;
            this.button14.Text = "-4";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Click += new EventHandler(this.Pips_Click);
            this.button15.Location = new System.Drawing.Point(162, 75);
            this.button15.Name = "button15";
            this.button15.Size = new System.Drawing.Size(30, 30);
            this.button15.TabIndex = 19;
            this.button15.Text = "-8";
            this.button15.UseVisualStyleBackColor = true;
            this.button15.Click += new EventHandler(this.Pips_Click);
            this.button16.Location = new System.Drawing.Point(198, 75);
            this.button16.Name = "button16";
            this.button16.Size = new System.Drawing.Size(30, 30);
            this.button16.TabIndex = 18;
            this.button16.Text = "-9";
            this.button16.UseVisualStyleBackColor = true;
            this.button16.Click += new EventHandler(this.Pips_Click);
            this.button17.Location = new System.Drawing.Point(126, 75);
            this.button17.Name = "button17";
            this.button17.Size = new System.Drawing.Size(30, 30);
            this.button17.TabIndex = 17;
            this.button17.Text = "-7";
            this.button17.UseVisualStyleBackColor = true;
            this.button17.Click += new EventHandler(this.Pips_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF((float) 6f, (float) 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.button15);
            base.Controls.Add(this.button16);
            base.Controls.Add(this.button17);
            base.Controls.Add(this.button12);
            base.Controls.Add(this.button13);
            base.Controls.Add(this.button14);
            base.Controls.Add(this.button9);
            base.Controls.Add(this.button10);
            base.Controls.Add(this.button11);
            base.Controls.Add(this.button6);
            base.Controls.Add(this.button7);
            base.Controls.Add(this.button8);
            base.Controls.Add(this.button3);
            base.Controls.Add(this.button4);
            base.Controls.Add(this.button5);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.plus1Button);
            base.Name = "QuickPipsPanel";
            base.Size = new System.Drawing.Size(0xed, 110);
            base.ResumeLayout(false);
        }

        public event OnPipsDelegate Pips;

        protected virtual void OnPips(int pips)
        {
            if (this.Pips != null)
            {
                this.Pips(this, pips);
            }
        }

        /// <summary>
        /// int.Parse accepts the leading sign, so "+3" gives 3 and "-7" gives -7; editing a
        /// button's Text changes the number it sends.
        /// </summary>
        private void Pips_Click(object sender, EventArgs e)
        {
            this.OnPips(int.Parse(((Button) sender).Text));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
