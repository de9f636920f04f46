/*
 * A dialog that shows a chart's price scale setting: absolute, or relative to one of several
 * starting points. The chart constructor chains to the parameterless one so the controls exist
 * before it fills them. It takes the radio captions from the chart and sets up the custom value
 * box from the instrument's precision, point size and last bid. It then checks the radio that
 * matches the chart's current graph type and relative calculation type.
 */
namespace com.bravoro.zendetro
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using PFNumeric = controls.element.PFNumeric;

	using RelativeCalculationType = chart.RelativeCalculationType;
	using ChartPriceScaleType = chart.GraphicType;
	using IInstrument = cache.IInstrument;


	internal partial class PriceScaleForm : Form
	{
		private IContainer components;
		private Button okButton;
		private Button cancelButton;
		private Panel settingsPanel;
		private Label beginOfScreenLabel;
		private RadioButton beginOfScreenRadio;
		private Label absoluteLabel;
		private RadioButton absoluteRadio;
		private Label beginOfDayLabel;
		private RadioButton beginOfDayRadio;
		private Label beginOfDataLabel;
		private RadioButton beginOfDataRadio;
		private Label customValueLabel;
		private RadioButton customValueRadio;
		private Label customDateLabel;
		private RadioButton customDateRadio;
		private PictureBox pictureBox1;
		private PictureBox pictureBox2;
		private Label label1;
		private PFNumeric customValueNumeric;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private DateTimePicker customDatePicker;
		/// <summary>
		/// The chart whose settings the form shows, set by the chart constructor.
		/// </summary>
		private com.bravoro.zendetro.chart.ChartPanel chartPanel;

		/// <summary> Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Private Methods

		private PriceScaleForm()
		{
			InitializeComponent();

			Text = "Price scale settings";
		}
		#endregion

		private PriceScaleForm(com.bravoro.zendetro.chart.ChartPanel chart)
			: this()
		{
			chartPanel = chart;
			Icon = com.bravoro.zendetro.util.Resources.getIcon("resources.panels.icons.charts.ico");
			// Captions come from the chart, so each radio shows the chart's own wording for its
			// calculation type.
			beginOfScreenRadio.Text = chart.GetRelativeCalculationCaption(RelativeCalculationType.BeginOfTheScreen);
			beginOfDataRadio.Text = chart.GetRelativeCalculationCaption(RelativeCalculationType.BeginOfTheData);
			beginOfDayRadio.Text = chart.GetRelativeCalculationCaption(RelativeCalculationType.BeginOfTheDay);
			customDateRadio.Text = chart.GetRelativeCalculationCaption(RelativeCalculationType.CustomDate);
			customValueRadio.Text = chart.GetRelativeCalculationCaption(RelativeCalculationType.CustomValue);
			IInstrument tInstr = chart.DataCache.getInstrumentByName(chart.GetSymbol());
			// With no instrument for the chart's symbol, the custom value box keeps whatever
			// precision, step and value it had.
			if (tInstr != null)
			{
				int tDecimalPlaces = chart.DataCache.getPrecision(chart.GetSymbol());
				// The point size is cast through float before decimal, so the increment carries
				// only float precision.
				decimal tIncrement = (decimal) (float) chart.DataCache.getPoint(chart.GetSymbol());
				// Prefills the box with the last bid, or zero when the instrument has no last
				// quote yet.
				float tValue = chart.DataCache != null && (tInstr.LastQuote != null) ? tInstr.LastQuote.Bid : 0.0f;

				customValueNumeric.DecimalPlaces = tDecimalPlaces;
				customValueNumeric.Increment = tIncrement;

				com.bravoro.zendetro.util.Utils.SetNumericValue(customValueNumeric, tValue);
			}

			settingsPanel.BackgroundImage = com.bravoro.zendetro.util.Resources.getBmp("resources.main.tableCCC.jpg");

			pictureBox2.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.Untitled-2.jpg");
			pictureBox1.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.Untitled-2.jpg");

			// An absolute scale checks its own radio and ignores the relative type; otherwise the
			// relative type picks the radio.
			if (chart.GraphType == ChartPriceScaleType.Absolute)
			{
				absoluteRadio.Checked = true;
			}
			else
			{
				switch (chart.RelativeCalcType)
				{
					case RelativeCalculationType.BeginOfTheScreen:
						beginOfScreenRadio.Checked = true;
						break;
					
					case RelativeCalculationType.BeginOfTheData:
						beginOfDataRadio.Checked = true;
						break;
					
					case RelativeCalculationType.BeginOfTheDay:
						beginOfDayRadio.Checked = true;
						break;
					
					case RelativeCalculationType.CustomDate:
						customDateRadio.Checked = true;
						break;
					
					case RelativeCalculationType.CustomValue:
						customValueRadio.Checked = true;
						break;
					
					// Any relative type not listed above falls back to the begin-of-screen choice.
					default:
						beginOfScreenRadio.Checked = true;
						break;
				}
			}
		} // PriceScaleForm (...)
	} // PriceScaleForm
} // com.bravoro.zendetro
