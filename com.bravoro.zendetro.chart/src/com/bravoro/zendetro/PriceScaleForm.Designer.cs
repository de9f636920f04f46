namespace com.bravoro.zendetro
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PFNumeric = controls.element.PFNumeric;
	using RelativeCalculationType = chart.RelativeCalculationType;
	using GraphicType = chart.GraphicType;

	/// <summary>
	/// The price scale of a chart: absolute prices, or percent relative to the start of the
	/// screen, of the data, of the day, a date or a value.
	/// </summary>
	internal partial class PriceScaleForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.settingsPanel = new Panel();
			this.beginOfScreenLabel = new Label();
			this.beginOfScreenRadio = new RadioButton();
			this.absoluteLabel = new Label();
			this.absoluteRadio = new RadioButton();
			this.beginOfDayLabel = new Label();
			this.beginOfDayRadio = new RadioButton();
			this.beginOfDataLabel = new Label();
			this.beginOfDataRadio = new RadioButton();
			this.customValueLabel = new Label();
			this.customValueRadio = new RadioButton();
			this.customDateLabel = new Label();
			this.customDateRadio = new RadioButton();
			this.pictureBox1 = new PictureBox();
			this.pictureBox2 = new PictureBox();
			this.label1 = new Label();
			this.customValueNumeric = new PFNumeric();
			this.label2 = new Label();
			this.label3 = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.customDatePicker = new DateTimePicker();
			this.SuspendLayout();
			this.settingsPanel.SetBounds(0, 0, 320, 40);
			this.pictureBox1.SetBounds(4, 4, 32, 32);
			this.pictureBox2.SetBounds(284, 4, 32, 32);
			this.label1.SetBounds(40, 12, 240, 18);
			this.label1.Text = "Price scale";
			this.settingsPanel.Controls.AddRange(new Control[] { this.pictureBox1, this.label1, this.pictureBox2 });
			RadioButton[] radios = new RadioButton[] { this.absoluteRadio, this.beginOfScreenRadio, this.beginOfDataRadio, this.beginOfDayRadio, this.customDateRadio, this.customValueRadio };
			Label[] labels = new Label[] { this.absoluteLabel, this.beginOfScreenLabel, this.beginOfDataLabel, this.beginOfDayLabel, this.customDateLabel, this.customValueLabel };
			this.absoluteRadio.Text = "Absolute";
			for (int i = 0; i < radios.Length; i++)
			{
				radios[i].SetBounds(12, 48 + i * 24, 180, 20);
				labels[i].SetBounds(196, 50 + i * 24, 0, 0);
				this.Controls.Add(radios[i]);
				this.Controls.Add(labels[i]);
			}
			this.customDatePicker.SetBounds(196, 48 + 4 * 24, 112, 20);
			this.customValueNumeric.SetBounds(196, 48 + 5 * 24, 112, 20);
			this.customValueNumeric.Maximum = 100000000;
			this.label2.SetBounds(0, 0, 0, 0);
			this.label3.SetBounds(0, 0, 0, 0);
			this.label4.SetBounds(0, 0, 0, 0);
			this.label5.SetBounds(0, 0, 0, 0);
			this.label6.SetBounds(0, 0, 0, 0);
			this.okButton.SetBounds(152, 200, 75, 23);
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Click += new EventHandler(this.OnOkClick);
			this.cancelButton.SetBounds(233, 200, 75, 23);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(320, 230);
			this.Controls.AddRange(new Control[] { this.settingsPanel, this.customDatePicker, this.customValueNumeric, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "PriceScaleForm";
			this.ResumeLayout(false);
		}

		/// <summary>Applies the chosen scale; a custom date or value becomes the relative base.</summary>
		private void OnOkClick(object sender, EventArgs e)
		{
			if (chartPanel == null)
				return;
			if (absoluteRadio.Checked)
			{
				chartPanel.SetGraphType(GraphicType.Absolute);
				return;
			}
			RelativeCalculationType type = RelativeCalculationType.BeginOfTheScreen;
			if (beginOfDataRadio.Checked) type = RelativeCalculationType.BeginOfTheData;
			else if (beginOfDayRadio.Checked) type = RelativeCalculationType.BeginOfTheDay;
			else if (customValueRadio.Checked) type = RelativeCalculationType.CustomValue;
			else if (customDateRadio.Checked) type = RelativeCalculationType.CustomDate;
			if (type == RelativeCalculationType.CustomValue)
				chartPanel.RelativeValue = (double)customValueNumeric.Value;
			else if (type == RelativeCalculationType.CustomDate && chartPanel.GetCashItem() != null)
			{
				int index = chartPanel.GetCashItem().FindInterval(customDatePicker.Value.Ticks);
				if (index >= 0)
					chartPanel.RelativeValue = chartPanel.GetCashItem().GetClose(index);
			}
			chartPanel.SetRelativeCalcType(type);
			chartPanel.SetGraphType(GraphicType.Relative);
		}
	}
}
