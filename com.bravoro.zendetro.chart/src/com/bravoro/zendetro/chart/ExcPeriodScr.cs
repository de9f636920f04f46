/*
 * A dialog for choosing a custom chart period as a unit and an amount, packed into one int. A
 * negative value counts ticks and a positive one counts minutes, with an hour as 60 and a day as
 * 1440. The constructor lists the units that AllowedPeriods permits, decodes the incoming period
 * into unit and amount, and sets the number box's range. Period encodes the choice back. Switching
 * unit resets the amount to 1, and hour amounts are snapped down to half-hour steps.
 */
namespace com.bravoro.zendetro.chart
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using com.bravoro.zendetro.commons.chart;

	public class ExcPeriodScr : Form
	{
		#region Declarations
		private IContainer components;
		private ComboBox baseItemsCombobox;
		private Label unitsLabel;
		private Button okButton;
		private Button cancelButton;
		private controls.element.PFNumeric valueNumeric;
		private Label valueLabel;
		private GroupBox groupBox;
		#endregion

		#region Methods

		#region Summary
		/// <summary>Clean up any resources being used.</summary>
		#endregion
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Summary
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		#endregion
		private void InitializeComponent()
		{
			baseItemsCombobox = new System.Windows.Forms.ComboBox();
			unitsLabel = new System.Windows.Forms.Label();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			valueNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			valueLabel = new System.Windows.Forms.Label();
			groupBox = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize) (valueNumeric)).BeginInit();
			groupBox.SuspendLayout();
			SuspendLayout();
			
			//
			// baseItemsCombobox
			//
			baseItemsCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			baseItemsCombobox.FormattingEnabled = true;
			baseItemsCombobox.Location = new System.Drawing.Point(47, 24);
			baseItemsCombobox.Name = "baseItemsCombobox";
			baseItemsCombobox.Size = new System.Drawing.Size(75, 21);
			baseItemsCombobox.TabIndex = 0;
			baseItemsCombobox.SelectedIndexChanged += new System.EventHandler(baseItemsCombobox_SelectedIndexChanged);
			
			//
			// label1
			//
			unitsLabel.AutoSize = true;
			unitsLabel.Location = new System.Drawing.Point(6, 27);
			unitsLabel.Name = "label1";
			unitsLabel.Size = new System.Drawing.Size(35, 13);
			unitsLabel.TabIndex = 1;
			unitsLabel.Text = "label1";
			
			//
			// okButton
			//
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new System.Drawing.Point(11, 83);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(120, 27);
			okButton.TabIndex = 2;
			okButton.Text = "button1";
			okButton.UseVisualStyleBackColor = true;
			
			//
			// cancelButton
			//
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(138, 83);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(120, 27);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "button2";
			cancelButton.UseVisualStyleBackColor = true;
			
			//
			// numericUpDown1
			//
			valueNumeric.Location = new System.Drawing.Point(178, 25);
			valueNumeric.Maximum = new decimal(new int[] {100000, 0, 0, 0});
			valueNumeric.Minimum = new decimal(new int[] {1, 0, 0, 0});
			valueNumeric.Name = "numericUpDown1";
			valueNumeric.Size = new System.Drawing.Size(63, 20);
			valueNumeric.TabIndex = 7;
			valueNumeric.Value = new decimal(new int[] {10, 0, 0, 0});
			valueNumeric.ValueChanged += new System.EventHandler(valueNumeric_ValueChanged);
			
			//
			// label2
			//
			valueLabel.AutoSize = true;
			valueLabel.Location = new System.Drawing.Point(137, 27);
			valueLabel.Name = "label2";
			valueLabel.Size = new System.Drawing.Size(35, 13);
			valueLabel.TabIndex = 10;
			valueLabel.Text = "label2";
			
			//
			// groupBox1
			//
			groupBox.Controls.Add(baseItemsCombobox);
			groupBox.Controls.Add(valueLabel);
			groupBox.Controls.Add(unitsLabel);
			groupBox.Controls.Add(valueNumeric);
			groupBox.Location = new System.Drawing.Point(8, 2);
			groupBox.Name = "groupBox1";
			groupBox.Size = new System.Drawing.Size(251, 65);
			groupBox.TabIndex = 11;
			groupBox.TabStop = false;
			
			//
			// ExcPeriodScr
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(269, 123);
			Controls.Add(groupBox);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExcPeriodScr";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "ExcPeriodScr";
			((System.ComponentModel.ISupportInitialize) (valueNumeric)).EndInit();
			groupBox.ResumeLayout(false);
			groupBox.PerformLayout();
			ResumeLayout(false);
		}
		#endregion

		#region Declarations-2
		/// <summary>
		/// Cleared while valueNumeric_ValueChanged sets the value itself, so the change event that
		/// this raises does no second snap.
		/// </summary>
		private bool adjustValue = true;
		#endregion

		#region Constructors

		public ExcPeriodScr(int period, AllowedPeriods allowedPeriods)
		{
			InitializeComponent();
			Icon = com.bravoro.zendetro.util.Resources.getIcon("resources.panels.icons.charts.ico");
			baseItemsCombobox.Items.Clear();
			// A null AllowedPeriods lets every unit through; each unit is checked by its period
			// code, 0 for ticks.
			if (allowedPeriods == null || allowedPeriods.IsAllowed(0))
			{
				baseItemsCombobox.Items.Add("Ticks");
			}
			if (allowedPeriods == null || allowedPeriods.IsAllowed(1))
			{
				baseItemsCombobox.Items.Add("Minutes");
			}
			if (allowedPeriods == null || allowedPeriods.IsAllowed(60))
			{
				baseItemsCombobox.Items.Add("Hours");
			}
			if (allowedPeriods == null || allowedPeriods.IsAllowed(1440))
			{
				baseItemsCombobox.Items.Add("Days");
			}
			// Setting SelectedItem raises SelectedIndexChanged, which resets range and amount; the
			// lines after it in each branch set them again from the period. A period of 0 shows 1
			// tick, and -50 shows 50.
			if (period <= 0)
			{
				baseItemsCombobox.SelectedItem = "Ticks";
				valueNumeric.Minimum = new decimal(1);
				valueNumeric.Maximum = new decimal(100000);
				valueNumeric.Increment = new decimal(10);
				valueNumeric.DecimalPlaces = 0;
				if (period == 0)
					valueNumeric.Value = new decimal(1);
				else
					valueNumeric.Value = - period;
			}
			else if (period > 0 && period < 60)
			{
				// minutes
				baseItemsCombobox.SelectedItem = "Minutes";
				valueNumeric.Minimum = new decimal(1);
				valueNumeric.Maximum = new decimal(60 * 24);
				valueNumeric.Increment = new decimal(1);
				valueNumeric.DecimalPlaces = 0;
				valueNumeric.Value = period;
			}
			else if (period >= 60 && period < 1440)
			{
				// hours
				baseItemsCombobox.SelectedItem = "Hours";
				valueNumeric.Minimum = new decimal(1);
				valueNumeric.Maximum = new decimal(24 * 7);
				valueNumeric.Increment = new decimal(0.5);
				valueNumeric.DecimalPlaces = 1;
				// Hours keep one decimal: 90 minutes shows 1.5, while 75 gives 1.25, which the
				// change handler snaps down to 1.0.
				valueNumeric.Value = (decimal) period / 60;
			}
			else if (period >= 1440)
			{
				// days
				baseItemsCombobox.SelectedItem = "Days";
				valueNumeric.Minimum = new decimal(1);
				valueNumeric.Maximum = new decimal(31);
				valueNumeric.Increment = new decimal(1);
				valueNumeric.DecimalPlaces = 0;
				// Whole days by integer division, clamped to 1..31: 2880 minutes gives 2, and
				// 50000 gives 34, shown as 31.
				valueNumeric.Value = Math.Max(Math.Min(period / 1440, valueNumeric.Maximum), valueNumeric.Minimum);
			}

			Text = com.bravoro.zendetro.util.Resources.getResource("Custom Periods");
			okButton.Text = com.bravoro.zendetro.util.Resources.getResource("<ok>");
			cancelButton.Text = com.bravoro.zendetro.util.Resources.getResource("<cancel>");
			unitsLabel.Text = com.bravoro.zendetro.util.Resources.getResource("Units: ");
			valueLabel.Text = com.bravoro.zendetro.util.Resources.getResource("Value: ");
		}
		#endregion

		#region Properties

		/// <summary>
		/// Encodes the choice: 50 ticks gives -50, 1.5 hours gives 90 and 2 days gives 2880; with
		/// no unit selected it returns 0.
		/// </summary>
		public int Period
		{
			get
			{
				switch ((string) baseItemsCombobox.SelectedItem)
				{
					case "Ticks":
						return - (int) valueNumeric.Value;

					case "Minutes":
						return (int) valueNumeric.Value;

					case "Hours":
						return (int) (60 * valueNumeric.Value);

					case "Days":
						return (int) (1440 * valueNumeric.Value);
				}
				return 0;
			}
		} // Period
		#endregion

		#region Event handlers

		private void baseItemsCombobox_SelectedIndexChanged(object a, System.EventArgs b)
		{
			// Each unit gets its own range and step, and the amount restarts at 1.
			switch ((string) baseItemsCombobox.SelectedItem)
			{
				case "Ticks":
					valueNumeric.Minimum = new decimal(1);
					valueNumeric.Maximum = new decimal(100000);
					valueNumeric.Value = valueNumeric.Minimum;
					valueNumeric.Increment = new decimal(10);
					valueNumeric.DecimalPlaces = 0;
					break;

				case "Minutes":
					valueNumeric.Minimum = new decimal(1);
					valueNumeric.Maximum = new decimal(60 * 24);
					valueNumeric.Value = valueNumeric.Minimum;
					valueNumeric.Increment = new decimal(1);
					valueNumeric.DecimalPlaces = 0;
					break;

				case "Hours":
					valueNumeric.Minimum = new decimal(1);
					valueNumeric.Increment = new decimal(0.5);
					valueNumeric.Value = valueNumeric.Minimum;
					valueNumeric.Maximum = new decimal(24 * 7);
					valueNumeric.DecimalPlaces = 1;
					break;

				case "Days":
					valueNumeric.Minimum = new decimal(1);
					valueNumeric.Value = valueNumeric.Minimum;
					valueNumeric.Maximum = new decimal(31);
					valueNumeric.Increment = new decimal(1);
					valueNumeric.DecimalPlaces = 0;
					break;
			}
		} // baseItemsCombobox_SelectedIndexChanged (...)

		private void valueNumeric_ValueChanged(object a, System.EventArgs b)
		{
			if ((adjustValue) && ((string) baseItemsCombobox.SelectedItem) == "Hours")
			{
				// Works in tenths: 1.3 hours is 13 against a step of 5, leaving 3, so the amount
				// drops to 10, which is 1.0 hours.
				int tVal = (int) (10 * valueNumeric.Value);
				int tIncr = (int) (10 * valueNumeric.Increment);
				if (tVal % tIncr != 0)
				{
					adjustValue = false;
					tVal = tVal - tVal % tIncr;
					valueNumeric.Value = (decimal) tVal / 10;
					adjustValue = true;
				}
			}
		} // valueNumeric_ValueChanged (...)
		#endregion
	} // ExcPeriodScr
}
