/*
 * A panel of two drop-down lists lets callers filter users by group and by online status, and
 * reports the current choice through UserTypeId and UserStatus. Both lists feed one handler, which
 * forwards each change to CriteriaChanged subscribers. The status list is filled and wired at
 * construction, while the group list stays empty and unwired until PopulateGroups is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace com.bravoro.zendetro.gui.element {
    /// <summary>
    /// Filter by group and online status. CriteriaChanged is raised when either combo changes.
    /// </summary>
    public class AdvancedSearchUserLookup : UserControl {
        
        public AdvancedSearchUserLookup() {
            InitializeComponent();

            userStatusCombo.Items.Clear();
            userStatusCombo.Items.AddRange(
            		new object[] {
                        com.bravoro.zendetro.util.Resources.getResource("All"), 
						com.bravoro.zendetro.util.Resources.getResource("Online"), 
						com.bravoro.zendetro.util.Resources.getResource("Offline")}
				);
            // This fires the handler wired in InitializeComponent, but no CriteriaChanged
            // subscriber exists yet.
            userStatusCombo.SelectedIndex = 0;

            // These pixel-sized fonts are set after InitializeComponent, so they replace the fonts
            // the designer code applied.
            userStatusCombo.Font = new System.Drawing.Font("Tahoma", 11F,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            label1.Font = new System.Drawing.Font("Tahoma", 11F,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
        }

        /// <summary>
        /// The result is a UserStatusPF value cast to int, or -1 when no status filter applies.
        /// </summary>
        public int UserStatus {
            get {
                // Index order follows the items above: All, Online, Offline. All yields -1.
                switch (userStatusCombo.SelectedIndex) {
                    case 1: return (int)UserStatusPF.Online;
                    case 2: return (int)UserStatusPF.Offline;
                    default: return -1;
                }
            }
        }

        /// <summary>
        /// Stays null until a handler is added, which is why the handler tests it before invoking.
        /// </summary>
        EventHandler onCriteriaChanged;
        public event EventHandler CriteriaChanged {
            add { onCriteriaChanged += value; }
            remove { onCriteriaChanged -= value; }
        }
        public void PopulateGroups(InstrumentTypeItem[] items) {

            groupCombo.Items.Clear();
            // The "All" entry at index 0 has ID -1, the same value UserTypeId returns with no
            // selection.
            groupCombo.Items.Add(new InstrumentTypeItem("All", -1, 0));
            // Supplied items follow the "All" entry, so the first of them sits at index 1.
            groupCombo.Items.AddRange(items);
            // Selecting before subscribing keeps this call from raising CriteriaChanged.
            groupCombo.SelectedIndex = 0;

            // Subscribes on every call, so calling PopulateGroups twice raises CriteriaChanged
            // twice per change.
            groupCombo.SelectedIndexChanged += groupCombo_SelectedIndexChanged;
        }
        public int UserTypeId {
            get {
                // SelectedItem is null while the list is empty, as it is before PopulateGroups
                // runs.
                if (groupCombo.SelectedItem == null)
                    return -1;
                // Every item must be an InstrumentTypeItem.
                return ((InstrumentTypeItem)groupCombo.SelectedItem).ID;
            }
        }

        /// <summary>
        /// The sender is whichever combo changed, passed on unchanged so subscribers can tell the
        /// two filters apart.
        /// </summary>
        void groupCombo_SelectedIndexChanged(object sender, EventArgs e) {
            if (onCriteriaChanged != null) {
                onCriteriaChanged(sender, e);
            }
        }

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ComboBox userStatusCombo;
        private ComboBox groupCombo;
        private Label label2;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only userStatusCombo is wired to the change handler here; groupCombo gets it in
        /// PopulateGroups.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.userStatusCombo = new System.Windows.Forms.ComboBox();
            this.groupCombo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "User status:";
            // 
            // userStatusCombo
            // 
            this.userStatusCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userStatusCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.userStatusCombo.FormattingEnabled = true;
            this.userStatusCombo.Location = new System.Drawing.Point(73, 31);
            this.userStatusCombo.Name = "userStatusCombo";
            this.userStatusCombo.Size = new System.Drawing.Size(188, 21);
            this.userStatusCombo.TabIndex = 1;
            this.userStatusCombo.SelectedIndexChanged += new System.EventHandler(this.groupCombo_SelectedIndexChanged);
            // 
            // groupCombo
            // 
            this.groupCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupCombo.FormattingEnabled = true;
            this.groupCombo.Location = new System.Drawing.Point(73, 6);
            this.groupCombo.Name = "groupCombo";
            this.groupCombo.Size = new System.Drawing.Size(188, 21);
            this.groupCombo.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Group:";
            // 
            // AdvancedSearchUserLookup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupCombo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.userStatusCombo);
            this.Controls.Add(this.label1);
            this.Name = "AdvancedSearchUserLookup";
            this.Size = new System.Drawing.Size(269, 58);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
