/*
 * Lays out a fixed panel of caption labels and bordered value labels for premium date, mid spot
 * and mid forward. Each value label starts at "0.0".
 */
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	public class OptionAddPanel : com.bravoro.zendetro.controls.panels.ExpandablePanel
	{
		private System.Windows.Forms.Panel placePanel;
		private System.Windows.Forms.Label premiumDateLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label midSpotLabel;
		private System.Windows.Forms.Label midForwardLabel;
		private System.Windows.Forms.Label midForwardBox;
		private System.Windows.Forms.Label midSpotBox;
		
		private void InitializeComponent()
		{
			this.placePanel = new System.Windows.Forms.Panel();
			this.midForwardBox = new System.Windows.Forms.Label();
			this.midSpotBox = new System.Windows.Forms.Label();
			this.midForwardLabel = new System.Windows.Forms.Label();
			this.midSpotLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.premiumDateLabel = new System.Windows.Forms.Label();
			this.placePanel.SuspendLayout();
			this.SuspendLayout();
			
			// 
			// placePanel
			// 
			this.placePanel.Controls.Add(this.midForwardBox);
			this.placePanel.Controls.Add(this.midSpotBox);
			this.placePanel.Controls.Add(this.midForwardLabel);
			this.placePanel.Controls.Add(this.midSpotLabel);
			this.placePanel.Controls.Add(this.label2);
			this.placePanel.Controls.Add(this.premiumDateLabel);
			this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.placePanel.Location = new System.Drawing.Point(0, 17);
			this.placePanel.Name = "placePanel";
			this.placePanel.Size = new System.Drawing.Size(324, 71);
			this.placePanel.TabIndex = 1;
			
			// 
			// midForwardBox
			// 
			this.midForwardBox.BackColor = System.Drawing.Color.White;
			this.midForwardBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.midForwardBox.Location = new System.Drawing.Point(238, 36);
			this.midForwardBox.Name = "midForwardBox";
			this.midForwardBox.Size = new System.Drawing.Size(80, 23);
			this.midForwardBox.TabIndex = 5;
			this.midForwardBox.Text = "0.0";
			this.midForwardBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			
			// 
			// midSpotBox
			// 
			this.midSpotBox.BackColor = System.Drawing.Color.White;
			this.midSpotBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.midSpotBox.Location = new System.Drawing.Point(88, 36);
			this.midSpotBox.Name = "midSpotBox";
			this.midSpotBox.Size = new System.Drawing.Size(80, 23);
			this.midSpotBox.TabIndex = 4;
			this.midSpotBox.Text = "0.0";
			this.midSpotBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			
			// 
			// midForwardLabel
			// 
			this.midForwardLabel.Location = new System.Drawing.Point(172, 36);
			this.midForwardLabel.Name = "midForwardLabel";
			this.midForwardLabel.Size = new System.Drawing.Size(66, 23);
			this.midForwardLabel.TabIndex = 3;
			this.midForwardLabel.Text = "Mid forward:";
			this.midForwardLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			// 
			// midSpotLabel
			// 
			this.midSpotLabel.Location = new System.Drawing.Point(6, 36);
			this.midSpotLabel.Name = "midSpotLabel";
			this.midSpotLabel.Size = new System.Drawing.Size(80, 23);
			this.midSpotLabel.TabIndex = 2;
			this.midSpotLabel.Text = "Mid spot:";
			this.midSpotLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(88, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "0.0";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			
			// 
			// premiumDateLabel
			// 
			this.premiumDateLabel.Location = new System.Drawing.Point(6, 8);
			this.premiumDateLabel.Name = "premiumDateLabel";
			this.premiumDateLabel.Size = new System.Drawing.Size(80, 23);
			this.premiumDateLabel.TabIndex = 0;
			this.premiumDateLabel.Text = "Premium date:";
			this.premiumDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			// 
			// OptionAddPanel
			// 
			this.Controls.Add(this.placePanel);
			this.Name = "OptionAddPanel";
			this.Size = new System.Drawing.Size(324, 88);
			this.Controls.SetChildIndex(this.placePanel, 0);
			this.placePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			
		}
		
		/// <summary>
		/// Replaces the three captions with localized text after InitializeComponent; the value
		/// labels keep their initial text.
		/// </summary>
		public OptionAddPanel() : base()
		{
			InitializeComponent();
			premiumDateLabel.Text=Resources.getResource("OptionAddPanel.premiumDateLabel");
			midSpotLabel.Text=Resources.getResource("OptionAddPanel.midSpotLabel");
			midForwardLabel.Text=Resources.getResource("OptionAddPanel.midForwardLabel");
		}
	}
}
