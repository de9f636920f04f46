/*
 * Shows a small fixed-size window asking whether to use online or offline data and whether to hide
 * this prompt later. The constructor builds the controls, then swaps their placeholder texts for
 * resource strings. OK and Cancel carry DialogResult values, and Escape maps to Cancel. After the
 * window closes, callers read ShowOfflineData and DontShowAgain.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.screen;


namespace com.bravoro.zendetro.chart {
	public class AskDataTypeScr : System.Windows.Forms.Form {
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton onlineRadioButton;
		private System.Windows.Forms.RadioButton offlineRadioButton;
		private System.Windows.Forms.CheckBox dontshowAgainCheckBox;

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Both radio buttons sit directly on the form, so checking one clears the other and
		/// exactly one stays checked.
		/// </summary>
		private void InitializeComponent() {
			this.onlineRadioButton = new System.Windows.Forms.RadioButton();
			this.offlineRadioButton = new System.Windows.Forms.RadioButton();
			this.dontshowAgainCheckBox = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// onlineRadioButton
			// 
			this.onlineRadioButton.AutoSize = true;
			this.onlineRadioButton.Checked = true;
			this.onlineRadioButton.Location = new System.Drawing.Point(12, 12);
			this.onlineRadioButton.Name = "onlineRadioButton";
			this.onlineRadioButton.Size = new System.Drawing.Size(85, 17);
			this.onlineRadioButton.TabIndex = 0;
			this.onlineRadioButton.TabStop = true;
			this.onlineRadioButton.Text = "radioButton1";
			this.onlineRadioButton.UseVisualStyleBackColor = true;
			// 
			// offlineRadioButton
			// 
			this.offlineRadioButton.AutoSize = true;
			this.offlineRadioButton.Location = new System.Drawing.Point(12, 35);
			this.offlineRadioButton.Name = "offlineRadioButton";
			this.offlineRadioButton.Size = new System.Drawing.Size(85, 17);
			this.offlineRadioButton.TabIndex = 1;
			this.offlineRadioButton.Text = "radioButton2";
			this.offlineRadioButton.UseVisualStyleBackColor = true;
			// 
			// dontshowAgainCheckBox
			// 
			this.dontshowAgainCheckBox.AutoSize = true;
			this.dontshowAgainCheckBox.Location = new System.Drawing.Point(22, 92);
			this.dontshowAgainCheckBox.Name = "dontshowAgainCheckBox";
			this.dontshowAgainCheckBox.Size = new System.Drawing.Size(80, 17);
			this.dontshowAgainCheckBox.TabIndex = 2;
			this.dontshowAgainCheckBox.Text = "checkBox1";
			this.dontshowAgainCheckBox.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(40, 63);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "ok";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(150, 63);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// AskDataTypeScr
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(267, 115);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.dontshowAgainCheckBox);
			this.Controls.Add(this.offlineRadioButton);
			this.Controls.Add(this.onlineRadioButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskDataTypeScr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "AskDataTypeScr";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		public AskDataTypeScr() {
			InitializeComponent();
			// Must run after InitializeComponent, because it overwrites the designer placeholder
			// texts such as "radioButton1".
			Localize();
		}
		
		/// <summary>
		/// Each text is looked up by the string given to Resources.getResource, so a changed string
		/// means a different lookup.
		/// </summary>
		public void Localize() {
			Text = com.bravoro.zendetro.util.Resources.getResource("Select data source.");
			onlineRadioButton.Text = com.bravoro.zendetro.util.Resources.getResource("Online data.");
			offlineRadioButton.Text = com.bravoro.zendetro.util.Resources.getResource("Offline data.");
			okButton.Text = com.bravoro.zendetro.util.Resources.getResource("ok");
			cancelButton.Text = com.bravoro.zendetro.util.Resources.getResource("cancel");
			dontshowAgainCheckBox.Text = com.bravoro.zendetro.util.Resources.getResource("Don not show this box again.");
		}
		
		/// <summary>
		/// The online option is checked by default, so this is false unless the user picks offline.
		/// </summary>
		public bool ShowOfflineData {
			get { return offlineRadioButton.Checked; }
		}
		
		/// <summary>
		/// Only reports the box state; storing the choice is left to the caller.
		/// </summary>
		public bool DontShowAgain {
			get { return dontshowAgainCheckBox.Checked; }
		}
		
	}
}
