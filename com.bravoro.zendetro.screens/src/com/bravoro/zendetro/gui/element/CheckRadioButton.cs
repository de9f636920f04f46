/*
 * Shows a boolean as a pair of radio buttons in a two-column table, the left one meaning true.
 * Value reads the left button's state, and setting it checks the matching button and raises
 * ValueChanged. The CheckedChanged handler of both buttons feeds back into Value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element {
    public class CheckRadioButton : UserControl {
        
        public CheckRadioButton() {
            InitializeComponent();
        }

        public string TrueStr {
            set {
                trueCheckBox.Text = value;
            }
        }

        public string FalseStr  {
            set {
                falseCheckBox.Text = value;
            }
        }

        public bool Value  {
            get {
                return trueCheckBox.Checked;
            }
            set {
                // Each set raises ValueChanged even if the value is unchanged; for false, the
                // event fires before the false button is checked.
                if (value) {
                    trueCheckBox.Checked = value;
                }
                
                if (onValueChanged != null) {
                    onValueChanged(this, new EventArgs());
                }
                
                if (value) {
                    trueCheckBox.Checked = true;
                } else {
                    falseCheckBox.Checked = true;
                }
            }
        }
        EventHandler onValueChanged;
        public event EventHandler ValueChanged {
            add { onValueChanged += value; }
            remove { onValueChanged -= value; }
        }
        
        void CheckBox_CheckedChanged(object sender, EventArgs e) {
            // Both buttons route here, and the value is read from the true button alone, since
            // checking one radio button unchecks its sibling.
            Value = trueCheckBox.Checked;
        }

        private System.ComponentModel.IContainer components = null;
        private RadioButton trueCheckBox;
        private RadioButton falseCheckBox;
        private TableLayoutPanel tableLayoutPanel1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.trueCheckBox = new System.Windows.Forms.RadioButton();
            this.falseCheckBox = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // trueCheckBox
            // 
            this.trueCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trueCheckBox.AutoSize = true;
            this.trueCheckBox.Checked = true;
            this.trueCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trueCheckBox.Location = new System.Drawing.Point(3, 3);
            this.trueCheckBox.Name = "TrueCheckBox";
            this.trueCheckBox.Size = new System.Drawing.Size(79, 15);
            this.trueCheckBox.TabIndex = 0;
            this.trueCheckBox.TabStop = true;
            this.trueCheckBox.Text = "radioButton1";
            this.trueCheckBox.UseVisualStyleBackColor = false;
            this.trueCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // falseCheckBox
            // 
            this.falseCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.falseCheckBox.AutoSize = true;
            this.falseCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.falseCheckBox.Location = new System.Drawing.Point(88, 3);
            this.falseCheckBox.Name = "FalseCheckBox";
            this.falseCheckBox.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.falseCheckBox.Size = new System.Drawing.Size(80, 15);
            this.falseCheckBox.TabIndex = 1;
            this.falseCheckBox.Text = "radioButton2";
            this.falseCheckBox.UseVisualStyleBackColor = true;
            this.falseCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.falseCheckBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.trueCheckBox, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(171, 21);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // CheckRadioButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CheckRadioButton";
            this.Size = new System.Drawing.Size(171, 21);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
