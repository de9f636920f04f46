/*
 * Presents a fixed-size dialog that asks whether a project is an indicator or a strategy, and
 * closes with OK or Cancel through the buttons' DialogResult values. The text constructor scans a
 * script for call names and preselects a type. CheckedType reads and writes the choice only
 * through the two radio buttons, whose change handlers keep them mutually exclusive.
 * InitializeComponent must run before Localize and before any CheckedType access, because both
 * work on the controls it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.controls.builder.screens
{
	/// <summary>
	/// Localize is public, so a caller can run it again to rewrite every caption from the current
	/// resources.
	/// </summary>
	public class AskProjectTypeScreen : Form, IBuilderLocalizable
	{
		private System.Windows.Forms.GroupBox typeGroupBox;
		private System.Windows.Forms.RadioButton indicatorRadioButton;
		private System.Windows.Forms.RadioButton strategyRadioButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label typeCheckLabel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label typeCheckLabel2;
		
		private System.ComponentModel.Container components = null;

		public AskProjectTypeScreen()
		{
			InitializeComponent();

			this.Localize();

			Icon = Resources.getIcon("resources.Icon.ico");

			// The setter ignores undefined, so both buttons stay unchecked as created and the
			// getter reports undefined.
			CheckedType = ProjectType.undefined;

			okButton.Focus();
		}

		/// <summary>
		/// The chained constructor runs first, so the radio buttons exist before CheckedType is
		/// set.
		/// </summary>
		public AskProjectTypeScreen(string text) : this()
		{
			// Lowercasing makes the matches case-insensitive. A null text throws here.
			text = text.ToLower ();
			// Indicator calls are tested first, so a script that uses both kinds is preselected as
			// an indicator. With no match, nothing is checked and CheckedType stays undefined.
			if(
				text.IndexOf("setindexvalue") > -1 ||
				text.IndexOf("setvalue") > -1 ||
				text.IndexOf("getindexvalue") > -1 ||
				text.IndexOf("getvalue") > -1 ||
				text.IndexOf("setindexbuffer") > -1 ||
				text.IndexOf("setindexstyle") > -1
			)
			{
				CheckedType = ProjectType.indicator;
			}
			else if(
				text.IndexOf("ordervalue") > -1 ||
				text.IndexOf("ordersend") > -1 ||
				text.IndexOf("orderselect") > -1 
			)
			{
				// Example: a script whose only match is OrderSend(...) lowercases to "ordersend",
				// misses every indicator name and lands here.
				CheckedType = ProjectType.strategy;
			}

			okButton.Focus();
		}


		//-----------------------
		private void InitializeComponent()
		{
			this.typeGroupBox = new System.Windows.Forms.GroupBox();
			this.strategyRadioButton = new System.Windows.Forms.RadioButton();
			this.indicatorRadioButton = new System.Windows.Forms.RadioButton();
			this.okButton = new System.Windows.Forms.Button();
			this.typeCheckLabel = new System.Windows.Forms.Label();
			this.typeCheckLabel2 = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			typeGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.typeGroupBox.Controls.Add(this.strategyRadioButton);
			this.typeGroupBox.Controls.Add(this.indicatorRadioButton);
			this.typeGroupBox.Location = new System.Drawing.Point(21, 56);
			this.typeGroupBox.Name = "groupBox1";
			this.typeGroupBox.Size = new System.Drawing.Size(174, 80);
			this.typeGroupBox.TabIndex = 0;
			this.typeGroupBox.TabStop = false;
			// 
			// radioButton2
			// 
			this.strategyRadioButton.Location = new System.Drawing.Point(16, 48);
			this.strategyRadioButton.Name = "radioButton2";
			this.strategyRadioButton.Size = new System.Drawing.Size(106, 24);
			this.strategyRadioButton.TabIndex = 1;
			this.strategyRadioButton.CheckedChanged += new System.EventHandler(this.StrategyButton_CheckedChanged);
			// 
			// radioButton1
			// 
			this.indicatorRadioButton.Location = new System.Drawing.Point(16, 24);
			this.indicatorRadioButton.Name = "radioButton1";
			this.indicatorRadioButton.Size = new System.Drawing.Size(106, 24);
			this.indicatorRadioButton.TabIndex = 0;
			this.indicatorRadioButton.CheckedChanged += new System.EventHandler(this.IndicatorButton_CheckedChanged);
			// 
			// button1
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(21, 149);
			this.okButton.Name = "button1";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			// 
			// label1
			// 
			this.typeCheckLabel.Location = new System.Drawing.Point(18, 16);
			this.typeCheckLabel.Name = "label1";
			this.typeCheckLabel.Size = new System.Drawing.Size(205, 25);
			this.typeCheckLabel.TabIndex = 3;
			// 
			// label2
			// 
			this.typeCheckLabel2.Location = new System.Drawing.Point(16, 32);
			this.typeCheckLabel2.Name = "label2";
			this.typeCheckLabel2.Size = new System.Drawing.Size(198, 21);
			this.typeCheckLabel2.TabIndex = 4;
			// 
			// button2
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(120, 149);
			this.cancelButton.Name = "button2";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 5;
			// 
			// AskProjectTypeScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(217, 188);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.typeCheckLabel2);
			this.Controls.Add(this.typeCheckLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.typeGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskProjectTypeScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			typeGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base call disposes the form and the child controls added to its Controls
			// collection.
			base.Dispose( disposing );
		}
		//-----------------------
		// properties
		//-----------------------
		public ProjectType CheckedType
		{
			get
			{
				// Indicator takes precedence. Undefined means neither button is checked, which
				// holds after the parameterless constructor.
				return indicatorRadioButton.Checked ? ProjectType.indicator : ( strategyRadioButton.Checked ? ProjectType.strategy : ProjectType.undefined );
			}

			set
			{
				// Undefined, or any other value, leaves the current selection untouched rather
				// than clearing it.
				if(value == ProjectType.indicator)
					indicatorRadioButton.Checked = true;
				else if(value == ProjectType.strategy)	
					strategyRadioButton.Checked = true;
			}
		}

		//-----------------------
		// Handlers
		private void IndicatorButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// This keeps exactly one button checked. Setting the other button fires its handler,
			// which writes back an unchanged value, so no further event is raised.
			strategyRadioButton.Checked = !indicatorRadioButton.Checked;
			// Returning focus to OK after each change lets Enter close the dialog with
			// DialogResult.OK.
			okButton.Focus();
		}
		
		private void StrategyButton_CheckedChanged(object sender, System.EventArgs e)
		{
			indicatorRadioButton.Checked = !strategyRadioButton.Checked;
			okButton.Focus();
		}
		//-----------------------
		// Implement ILocalizable

		public void Localize()
		{            
			// The padding spaces separate the caption from the group box border line.
			typeGroupBox.Text = "  " + Resources.getResource("builder.askprojtype.posstypes") + ":  ";
			indicatorRadioButton.Text = Resources.getResource("builder.askprojtype.indicator");
			strategyRadioButton.Text = Resources.getResource("builder.askprojtype.strategy");
			okButton.Text = Resources.getResource("builder.ok");
			cancelButton.Text = Resources.getResource("builder.cancel");
			typeCheckLabel.Text = Resources.getResource("builder.askprojtype.typecheck.1");
			// The leading space and the trailing colon make the second label read as a prompt for
			// the group box below it.
			typeCheckLabel2.Text = " " + Resources.getResource("builder.askprojtype.typecheck.2") + ":";
			Text = Resources.getResource("builder.askprojtype.typedetect");
		}

	}
}
