/*
 * Shows an alert in a dialog: the title gets the alert's name, a label shows its symbol, and a
 * read-only multiline box shows its comment. The constructor fills these texts after
 * InitializeComponent, and the single button closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash.alerts;


namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Summary description for ExecuteAlertScr.
	/// </summary>
	public class ExecuteAlertScr : System.Windows.Forms.Form
	{

		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.TextBox tArea;
		private Alert inst;
		private System.Windows.Forms.Label symbolLabel;
		private System.Windows.Forms.Label conditionLabel;
		private System.Windows.Forms.Label messageLabel;

		#region - Constructor -
		/// <summary>
		/// The title is set before InitializeComponent. This holds because the designer code never
		/// assigns Text.
		/// </summary>
		public ExecuteAlertScr(Alert al)
		{			
			Text = Resources.getResource("alert.execute.title")+" "+al.Name;
			inst = al;
			
			InitializeComponent();

			// These assignments must come after InitializeComponent, because the controls are null
			// until it runs; they replace designer placeholders such as "label1" and "Close".
			messageLabel.Text = Resources.getResource("alert.commentLabel");
			
			symbolLabel.Text = Resources.getResource("alert.symbol") + " " + al.Symbol;
            // The comment is shown read-only. conditionLabel is hidden and is never filled here.
            tArea.Text = al.Comment;
			closeButton.Text = Resources.getResource("close");
			Icon = Resources.getIcon("resources.panels.icons.alerts.ico");
			guiHelper.transVertical(this);
		}
		#endregion

		#region - Component Designer -
		private void InitializeComponent()
		{
			this.tArea = new System.Windows.Forms.TextBox();
			this.closeButton = new System.Windows.Forms.Button();
			this.symbolLabel = new System.Windows.Forms.Label();
			this.conditionLabel = new System.Windows.Forms.Label();
			this.messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tArea
			// 
			this.tArea.Location = new System.Drawing.Point(5, 96);
			this.tArea.Multiline = true;
			this.tArea.Name = "tArea";
			this.tArea.ReadOnly = true;
			this.tArea.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tArea.Size = new System.Drawing.Size(267, 96);
			this.tArea.TabIndex = 4;
			this.tArea.Text = "";
			// 
			// closeButton
			// 
			this.closeButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButton.Location = new System.Drawing.Point(192, 200);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 25);
			this.closeButton.TabIndex = 5;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// symbolLabel
			// 
			this.symbolLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.symbolLabel.Location = new System.Drawing.Point(16, 8);
			this.symbolLabel.Name = "symbolLabel";
			this.symbolLabel.Size = new System.Drawing.Size(240, 23);
			this.symbolLabel.TabIndex = 6;
			this.symbolLabel.Text = "label1";
			this.symbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// conditionLabel
			// 
			this.conditionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.conditionLabel.Location = new System.Drawing.Point(16, 40);
			this.conditionLabel.Name = "conditionLabel";
			this.conditionLabel.Size = new System.Drawing.Size(240, 23);
			this.conditionLabel.TabIndex = 7;
			this.conditionLabel.Text = "label1";
			this.conditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.conditionLabel.Visible = false;
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 72);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(248, 23);
			this.messageLabel.TabIndex = 9;
			this.messageLabel.Text = "comments";
			this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExecuteAlertScr
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(274, 230);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.conditionLabel);
			this.Controls.Add(this.symbolLabel);
			this.Controls.Add(this.tArea);
			this.Controls.Add(this.closeButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExecuteAlertScr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		#region - Handles -
		/// <summary>
		/// Enter and Escape also reach this handler, because closeButton is both AcceptButton and
		/// CancelButton.
		/// </summary>
		private void closeButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion	
	}//END OF CLASS
} //END OF NAMESPACE
