/*
 * Builds a 632 by 120 expandable panel with one docked inner panel that holds the basket controls.
 * These are submit and route buttons, an account drop-down list, bordered labels for committed,
 * percent committed and current BP figures, a two-decimal numeric field for the maximum commit,
 * and weight, auto and distribution-weight buttons. The constructor lays out the controls first,
 * then replaces most captions with resource strings.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels{
	public class BasketBottomPanel : ExpandablePanel{
		public Panel panel1;
		public Button routeButton;
		public ComboBox accountCombobox;
		public Label label2;
		public Button submitButton;
		public Label captCurrentBPLabel;
		public Label captPercCommitedLabel;
		public Label currentBPLabel;
		public Label percCommitedLabel;
		public Label maxBpCommitedLabel;
		public Label bpCommitedLabel;
		public Label label1;
		/// <summary>
		/// Declared as NumericUpDown but created as a PFNumeric, so code that uses this field sees
		/// only NumericUpDown members.
		/// </summary>
		public NumericUpDown maxBpCommitNumeric;
		public Button distWeightButton;
		public ButtonList autoButton;
		public ButtonList weightSharesButton;

		/// <summary>
		/// Builds the panel's child controls. panel1 holds every control and fills the area below
		/// the inherited header: the panel is 120 high and panel1 starts at y 17, so its height is
		/// 120 - 17 = 103.
		/// </summary>
		private void InitializeComponent(){
			this.panel1 = new System.Windows.Forms.Panel();
			this.routeButton = new System.Windows.Forms.Button();
			this.accountCombobox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.submitButton = new System.Windows.Forms.Button();
			this.captCurrentBPLabel = new System.Windows.Forms.Label();
			this.captPercCommitedLabel = new System.Windows.Forms.Label();
			this.currentBPLabel = new System.Windows.Forms.Label();
			this.percCommitedLabel = new System.Windows.Forms.Label();
			this.maxBpCommitedLabel = new System.Windows.Forms.Label();
			this.bpCommitedLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.maxBpCommitNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.distWeightButton = new System.Windows.Forms.Button();
			this.autoButton = new com.bravoro.zendetro.gui.element.ButtonList();
			this.weightSharesButton = new com.bravoro.zendetro.gui.element.ButtonList();
			// Layout stays suspended until every child is positioned, so the panel is laid out
			// once at the end instead of once per property change.
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxBpCommitNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.routeButton);
			this.panel1.Controls.Add(this.accountCombobox);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.submitButton);
			this.panel1.Controls.Add(this.captCurrentBPLabel);
			this.panel1.Controls.Add(this.captPercCommitedLabel);
			this.panel1.Controls.Add(this.currentBPLabel);
			this.panel1.Controls.Add(this.percCommitedLabel);
			this.panel1.Controls.Add(this.maxBpCommitedLabel);
			this.panel1.Controls.Add(this.bpCommitedLabel);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.maxBpCommitNumeric);
			this.panel1.Controls.Add(this.distWeightButton);
			this.panel1.Controls.Add(this.autoButton);
			this.panel1.Controls.Add(this.weightSharesButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 17);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(632, 103);
			this.panel1.TabIndex = 1;
			// 
			// routeButton
			// 
			this.routeButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.routeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.routeButton.Location = new System.Drawing.Point(280, 60);
			this.routeButton.Name = "routeButton";
			this.routeButton.Size = new System.Drawing.Size(80, 24);
			this.routeButton.TabIndex = 14;
			this.routeButton.Text = "<route>";
			// 
			// accountCombobox
			// 
			this.accountCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.accountCombobox.Location = new System.Drawing.Point(96, 60);
			this.accountCombobox.Name = "accountCombobox";
			this.accountCombobox.Size = new System.Drawing.Size(176, 21);
			this.accountCombobox.TabIndex = 13;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 60);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 12;
			this.label2.Text = "Account";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// submitButton
			// 
			this.submitButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.submitButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.submitButton.Location = new System.Drawing.Point(4, 28);
			this.submitButton.Name = "submitButton";
			this.submitButton.Size = new System.Drawing.Size(88, 24);
			this.submitButton.TabIndex = 11;
			this.submitButton.Text = "Submit";
			// 
			// captCurrentBPLabel
			// 
			this.captCurrentBPLabel.Location = new System.Drawing.Point(580, 8);
			this.captCurrentBPLabel.Name = "captCurrentBPLabel";
			this.captCurrentBPLabel.Size = new System.Drawing.Size(88, 20);
			this.captCurrentBPLabel.TabIndex = 10;
			this.captCurrentBPLabel.Text = "Current BP:";
			// 
			// captPercCommitedLabel
			// 
			this.captPercCommitedLabel.Location = new System.Drawing.Point(464, 8);
			this.captPercCommitedLabel.Name = "captPercCommitedLabel";
			this.captPercCommitedLabel.Size = new System.Drawing.Size(88, 20);
			this.captPercCommitedLabel.TabIndex = 9;
			this.captPercCommitedLabel.Text = "% Commited:";
			// 
			// currentBPLabel
			// 
			this.currentBPLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.currentBPLabel.Location = new System.Drawing.Point(576, 28);
			this.currentBPLabel.Name = "currentBPLabel";
			this.currentBPLabel.Size = new System.Drawing.Size(100, 24);
			this.currentBPLabel.TabIndex = 8;
			this.currentBPLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// percCommitedLabel
			// 
			this.percCommitedLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.percCommitedLabel.Location = new System.Drawing.Point(464, 28);
			this.percCommitedLabel.Name = "percCommitedLabel";
			this.percCommitedLabel.Size = new System.Drawing.Size(100, 24);
			this.percCommitedLabel.TabIndex = 7;
			this.percCommitedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// maxBpCommitedLabel
			// 
			this.maxBpCommitedLabel.Location = new System.Drawing.Point(276, 8);
			this.maxBpCommitedLabel.Name = "maxBpCommitedLabel";
			this.maxBpCommitedLabel.Size = new System.Drawing.Size(140, 20);
			this.maxBpCommitedLabel.TabIndex = 6;
			this.maxBpCommitedLabel.Text = "Max BP Commit:";
			// 
			// bpCommitedLabel
			// 
			this.bpCommitedLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.bpCommitedLabel.Location = new System.Drawing.Point(96, 28);
			this.bpCommitedLabel.Name = "bpCommitedLabel";
			this.bpCommitedLabel.Size = new System.Drawing.Size(88, 24);
			this.bpCommitedLabel.TabIndex = 5;
			this.bpCommitedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(96, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 20);
			this.label1.TabIndex = 4;
			this.label1.Text = "BP committed";
			// 
			// maxBpCommitNumeric
			// 
			this.maxBpCommitNumeric.DecimalPlaces = 2;
			// The int array is decimal's lo, mid, hi and flags words, so this gives an increment
			// of 1000.
			this.maxBpCommitNumeric.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.maxBpCommitNumeric.Location = new System.Drawing.Point(280, 28);
			// The upper limit of the commit field is 10,000,000.
			this.maxBpCommitNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			// Setting the flags word to -2147483648 turns on only the sign bit, so the lower limit
			// is -10,000,000, the mirror of Maximum.
			this.maxBpCommitNumeric.Minimum = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
			this.maxBpCommitNumeric.Name = "maxBpCommitNumeric";
			this.maxBpCommitNumeric.Size = new System.Drawing.Size(84, 20);
			this.maxBpCommitNumeric.TabIndex = 3;
			this.maxBpCommitNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// The starting value is 1, which lies inside the -10,000,000 to 10,000,000 range.
			this.maxBpCommitNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// distWeightButton
			// 
			this.distWeightButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.distWeightButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.distWeightButton.Location = new System.Drawing.Point(372, 28);
			this.distWeightButton.Name = "distWeightButton";
			this.distWeightButton.Size = new System.Drawing.Size(80, 24);
			this.distWeightButton.TabIndex = 2;
			this.distWeightButton.Text = "Dist. Wt.";
			// 
			// autoButton
			// 
			this.autoButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.autoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.autoButton.Location = new System.Drawing.Point(192, 28);
			this.autoButton.Name = "autoButton";
			this.autoButton.Size = new System.Drawing.Size(80, 24);
			this.autoButton.TabIndex = 1;
			this.autoButton.Text = "Auto On";
			// 
			// weightSharesButton
			// 
			this.weightSharesButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
			this.weightSharesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.weightSharesButton.Location = new System.Drawing.Point(192, 4);
			this.weightSharesButton.Name = "weightSharesButton";
			this.weightSharesButton.Size = new System.Drawing.Size(80, 24);
			this.weightSharesButton.TabIndex = 0;
			this.weightSharesButton.Text = "Weight";
			// 
			// BasketBottomPanel
			// 
			this.Controls.Add(this.panel1);
			this.Name = "BasketBottomPanel";
			this.Size = new System.Drawing.Size(632, 120);
			// Child index 0 puts panel1 at the front of the z-order. Docking fills controls from
			// the highest index down, so the Fill panel is laid out last and takes only the space
			// that other docked controls leave.
			this.Controls.SetChildIndex(this.panel1, 0);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.maxBpCommitNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		public BasketBottomPanel(){
			InitializeComponent();
			// InitializeComponent must run first because it creates every control these lines write to. The
			// localized resource strings replace the designer texts set inside InitializeComponent.
			submitButton.Text = Resources.getResource("BasketBottomPanel.submitButton");
			label1.Text = Resources.getResource("BasketBottomPanel.label1");
			maxBpCommitedLabel.Text = Resources.getResource("BasketBottomPanel.maxBpCommitedLabel");
			captPercCommitedLabel.Text = Resources.getResource("BasketBottomPanel.captPercCommitedLabel");
			captCurrentBPLabel.Text = Resources.getResource("BasketBottomPanel.captCurrentBPLabel");
			autoButton.Text = Resources.getResource("BasketBottomPanel.autoButton");
			distWeightButton.Text = Resources.getResource("BasketBottomPanel.distWeightButton");
			// routeButton and weightSharesButton are not reassigned here, so they keep the texts
			// set in InitializeComponent.
			label2.Text = Resources.getResource("BasketBottomPanel.label2");
		}
   }
}
