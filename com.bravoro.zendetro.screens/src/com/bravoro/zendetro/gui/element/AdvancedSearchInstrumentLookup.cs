/*
 * Holds the search criteria for an instrument lookup: a group picked from a drop-down list, two
 * type check boxes and free market text, all read back through read-only properties. A change to
 * the text or a check box, and to the group selection once PopulateGroups has run, is forwarded as
 * CriteriaChanged so the owner can read the new values. The group list has no entries until
 * PopulateGroups is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Search criteria control for instrument lookup: group, type and market.
    /// </summary>
    public class AdvancedSearchInstrumentLookup : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;  // Required designer variable.
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox marketTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox otherTypeCheckBox;
        private System.Windows.Forms.CheckBox optionsCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox groupCombo;

        /// <summary>
        /// Raised with the control that changed as sender.
        /// </summary>
        public event EventHandler CriteriaChanged;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.marketTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.otherTypeCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupCombo = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Market:";
            // 
            // marketTextBox
            // 
            this.marketTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.marketTextBox.Location = new System.Drawing.Point(72, 51);
            this.marketTextBox.Name = "marketTextBox";
            this.marketTextBox.Size = new System.Drawing.Size(273, 20);
            this.marketTextBox.TabIndex = 2;
            this.marketTextBox.TextChanged += new System.EventHandler(this.OnCriteriaChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Type:";
            // 
            // otherTypeCheckBox
            // 
            this.otherTypeCheckBox.AutoSize = true;
            this.otherTypeCheckBox.Checked = true;
            this.otherTypeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.otherTypeCheckBox.Location = new System.Drawing.Point(72, 30);
            this.otherTypeCheckBox.Name = "otherTypeCheckBox";
            this.otherTypeCheckBox.Size = new System.Drawing.Size(52, 17);
            this.otherTypeCheckBox.TabIndex = 5;
            this.otherTypeCheckBox.Text = "Other";
            this.otherTypeCheckBox.UseVisualStyleBackColor = true;
            this.otherTypeCheckBox.CheckedChanged += new System.EventHandler(this.OnCriteriaChanged);
            // 
            // optionsCheckBox
            // 
            this.optionsCheckBox.AutoSize = true;
            this.optionsCheckBox.Checked = true;
            this.optionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.optionsCheckBox.Location = new System.Drawing.Point(141, 30);
            this.optionsCheckBox.Name = "optionsCheckBox";
            this.optionsCheckBox.Size = new System.Drawing.Size(62, 17);
            this.optionsCheckBox.TabIndex = 6;
            this.optionsCheckBox.Text = "Options";
            this.optionsCheckBox.UseVisualStyleBackColor = true;
            this.optionsCheckBox.CheckedChanged += new System.EventHandler(this.OnCriteriaChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Group:";
            // 
            // groupCombo
            // 
            this.groupCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupCombo.FormattingEnabled = true;
            this.groupCombo.Location = new System.Drawing.Point(72, 4);
            this.groupCombo.Name = "groupCombo";
            this.groupCombo.Size = new System.Drawing.Size(273, 21);
            this.groupCombo.TabIndex = 8;
            // 
            // AdvancedSearchInstrumentLookup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupCombo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.optionsCheckBox);
            this.Controls.Add(this.otherTypeCheckBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.marketTextBox);
            this.Controls.Add(this.label1);
            this.Name = "AdvancedSearchInstrumentLookup";
            this.Size = new System.Drawing.Size(352, 75);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public AdvancedSearchInstrumentLookup()
        {
            // Fonts are set after InitializeComponent so they replace the designer values. The
            // group label and combo keep their default font.
            InitializeComponent();
            // Set fonts.
            this.marketTextBox.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label1.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label3.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.otherTypeCheckBox.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.optionsCheckBox.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        public string Market
        {
            get
            {
                // Returned exactly as typed; empty until the user enters text.
                return this.marketTextBox.Text;
            }
        }

        /// <summary>
        /// Both type boxes start checked in the designer, so ShowOther and ShowOptions return true
        /// until the user clears them.
        /// </summary>
        public bool ShowOther
        {
            get
            {
                return this.otherTypeCheckBox.Checked;
            }
        }

        public bool ShowOptions
        {
            get
            {
                return this.optionsCheckBox.Checked;
            }
        }

        private void OnCriteriaChanged(object sender, EventArgs e)
        {
            // The null check covers the case where no handler is subscribed.
            if (this.CriteriaChanged != null)
            {
                this.CriteriaChanged(sender, e);
            }
        }

        public void PopulateGroups(InstrumentTypeItem[] items)
        {
            this.groupCombo.Items.Clear();
            // The entry labelled All always sits at index 0 and is selected below.
            this.groupCombo.Items.Add(new InstrumentTypeItem("All", -1, 0));
            this.groupCombo.Items.AddRange(items);
            this.groupCombo.SelectedIndex = 0;
            // The handler is attached after the selection above, so on the first call that
            // selection does not raise CriteriaChanged.
            this.groupCombo.SelectedIndexChanged += new EventHandler(this.OnCriteriaChanged);
        }

        public int InstrumentTypeId
        {
            get
            {
                // Returns -1 when nothing is selected, as before PopulateGroups. Every entry added
                // is an InstrumentTypeItem, so the cast holds.
                if (this.groupCombo.SelectedItem == null)
                {
                    return -1;
                }
                return ((InstrumentTypeItem)this.groupCombo.SelectedItem).ID;
            }
        }
    }
}
