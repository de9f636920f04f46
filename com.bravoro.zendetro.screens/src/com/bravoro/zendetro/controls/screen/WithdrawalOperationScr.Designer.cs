namespace com.bravoro.zendetro.controls.screen
{
    partial class WithdrawalOperationScr
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.accountLabel = new System.Windows.Forms.Label();
            this.withdrawalNumeric = new System.Windows.Forms.NumericUpDown();
            this.avaliableNumeric = new System.Windows.Forms.NumericUpDown();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.balanceTitleLabel = new System.Windows.Forms.Label();
            this.marginTitleLabel = new System.Windows.Forms.Label();
            this.amountLabel = new System.Windows.Forms.Label();
            this.avaliableLabel = new System.Windows.Forms.Label();
            this.balanceLabel = new System.Windows.Forms.Label();
            this.marginLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.executeButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.usersLookup = new com.bravoro.zendetro.gui.element.Lookup();
            ((System.ComponentModel.ISupportInitialize)(this.withdrawalNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.avaliableNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // accountLabel
            // 
            this.accountLabel.AutoSize = true;
            this.accountLabel.Location = new System.Drawing.Point(21, 26);
            this.accountLabel.Name = "accountLabel";
            this.accountLabel.Size = new System.Drawing.Size(47, 13);
            this.accountLabel.TabIndex = 0;
            this.accountLabel.Text = "Account";
            // 
            // withdrawalNumeric
            // 
            this.withdrawalNumeric.Location = new System.Drawing.Point(9, 137);
            this.withdrawalNumeric.Name = "withdrawalNumeric";
            this.withdrawalNumeric.Size = new System.Drawing.Size(111, 20);
            this.withdrawalNumeric.TabIndex = 2;
            this.withdrawalNumeric.ValueChanged += new System.EventHandler(this.withdrawalNumeric_ValueChanged);
            this.withdrawalNumeric.KeyUp += new System.Windows.Forms.KeyEventHandler(this.withdrawalNumeric_KeyUp);
            this.withdrawalNumeric.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.withdrawalNumeric_KeyPress);
            this.withdrawalNumeric.KeyDown += new System.Windows.Forms.KeyEventHandler(this.withdrawalNumeric_KeyDown);
            // 
            // avaliableNumeric
            // 
            this.avaliableNumeric.Location = new System.Drawing.Point(170, 137);
            this.avaliableNumeric.Name = "avaliableNumeric";
            this.avaliableNumeric.Size = new System.Drawing.Size(111, 20);
            this.avaliableNumeric.TabIndex = 3;
            this.avaliableNumeric.ValueChanged += new System.EventHandler(this.avaliableNumeric_ValueChanged);
            this.avaliableNumeric.KeyUp += new System.Windows.Forms.KeyEventHandler(this.avaliableNumeric_KeyUp);
            this.avaliableNumeric.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.avaliableNumeric_KeyPress);
            this.avaliableNumeric.KeyDown += new System.Windows.Forms.KeyEventHandler(this.avaliableNumeric_KeyDown);
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(6, 163);
            this.trackBar1.Maximum = 30;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(282, 45);
            this.trackBar1.TabIndex = 4;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // balanceTitleLabel
            // 
            this.balanceTitleLabel.AutoSize = true;
            this.balanceTitleLabel.Location = new System.Drawing.Point(6, 33);
            this.balanceTitleLabel.Name = "balanceTitleLabel";
            this.balanceTitleLabel.Size = new System.Drawing.Size(132, 13);
            this.balanceTitleLabel.TabIndex = 5;
            this.balanceTitleLabel.Text = "Unajasted current balance";
            // 
            // marginTitleLabel
            // 
            this.marginTitleLabel.AutoSize = true;
            this.marginTitleLabel.Location = new System.Drawing.Point(6, 71);
            this.marginTitleLabel.Name = "marginTitleLabel";
            this.marginTitleLabel.Size = new System.Drawing.Size(134, 13);
            this.marginTitleLabel.TabIndex = 6;
            this.marginTitleLabel.Text = "Unajasted avaliable margin";
            // 
            // amountLabel
            // 
            this.amountLabel.AutoSize = true;
            this.amountLabel.Location = new System.Drawing.Point(6, 118);
            this.amountLabel.Name = "amountLabel";
            this.amountLabel.Size = new System.Drawing.Size(98, 13);
            this.amountLabel.TabIndex = 7;
            this.amountLabel.Text = "Withdrawal amount";
            // 
            // avaliableLabel
            // 
            this.avaliableLabel.AutoSize = true;
            this.avaliableLabel.Location = new System.Drawing.Point(167, 118);
            this.avaliableLabel.Name = "avaliableLabel";
            this.avaliableLabel.Size = new System.Drawing.Size(118, 13);
            this.avaliableLabel.TabIndex = 8;
            this.avaliableLabel.Text = "Avaliable for withdrawal";
            // 
            // balanceLabel
            // 
            this.balanceLabel.AutoSize = true;
            this.balanceLabel.Location = new System.Drawing.Point(167, 33);
            this.balanceLabel.Name = "balanceLabel";
            this.balanceLabel.Size = new System.Drawing.Size(35, 13);
            this.balanceLabel.TabIndex = 9;
            this.balanceLabel.Text = "label6";
            // 
            // marginLabel
            // 
            this.marginLabel.AutoSize = true;
            this.marginLabel.Location = new System.Drawing.Point(167, 71);
            this.marginLabel.Name = "marginLabel";
            this.marginLabel.Size = new System.Drawing.Size(35, 13);
            this.marginLabel.TabIndex = 10;
            this.marginLabel.Text = "label7";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.amountLabel);
            this.groupBox1.Controls.Add(this.marginLabel);
            this.groupBox1.Controls.Add(this.withdrawalNumeric);
            this.groupBox1.Controls.Add(this.balanceLabel);
            this.groupBox1.Controls.Add(this.avaliableNumeric);
            this.groupBox1.Controls.Add(this.marginTitleLabel);
            this.groupBox1.Controls.Add(this.avaliableLabel);
            this.groupBox1.Controls.Add(this.balanceTitleLabel);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Location = new System.Drawing.Point(21, 73);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(311, 224);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Withdrawal operation";
            // 
            // executeButton
            // 
            this.executeButton.Location = new System.Drawing.Point(54, 303);
            this.executeButton.Name = "executeButton";
            this.executeButton.Size = new System.Drawing.Size(90, 26);
            this.executeButton.TabIndex = 12;
            this.executeButton.Text = "Execute";
            this.executeButton.UseVisualStyleBackColor = true;
            this.executeButton.Click += new System.EventHandler(this.executeButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(191, 303);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(90, 26);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // usersLookup
            // 
            this.usersLookup.AddAll = true;
            this.usersLookup.AllowAddNew = false;
            this.usersLookup.BackColor = System.Drawing.Color.Transparent;
            this.usersLookup.Location = new System.Drawing.Point(74, 22);
            this.usersLookup.LookupButtonVisible = true;
            this.usersLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.usersLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.usersLookup.Name = "usersLookup";
            this.usersLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.usersLookup.SelectedItems = ",";
            this.usersLookup.Size = new System.Drawing.Size(262, 23);
            this.usersLookup.TabIndex = 14;
            this.usersLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.usersLookup_OnFormClosed);
            // 
            // WithdrawalOperationScr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 338);
            this.Controls.Add(this.usersLookup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.executeButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.accountLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WithdrawalOperationScr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WithdrawalOperationScr";
            ((System.ComponentModel.ISupportInitialize)(this.withdrawalNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.avaliableNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label accountLabel;
        private System.Windows.Forms.NumericUpDown withdrawalNumeric;
        private System.Windows.Forms.NumericUpDown avaliableNumeric;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label balanceTitleLabel;
        private System.Windows.Forms.Label marginTitleLabel;
        private System.Windows.Forms.Label amountLabel;
        private System.Windows.Forms.Label avaliableLabel;
        private System.Windows.Forms.Label balanceLabel;
        private System.Windows.Forms.Label marginLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button executeButton;
        private System.Windows.Forms.Button cancelButton;
        private com.bravoro.zendetro.gui.element.Lookup usersLookup;
    }
}
