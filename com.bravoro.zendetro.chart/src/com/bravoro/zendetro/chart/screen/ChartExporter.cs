/*
 * A dialog form for exporting a chart's data to a folder. It has fields for the directory, a name
 * with periodicity and a symbol name, two check boxes and a progress bar. The parameterless
 * constructor builds the designer controls, sets every caption from localized resources and adds
 * OK and Cancel buttons by hand. The constructor taking a chart chains to it, then fills the title
 * and text boxes from the chart's symbol and period.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.screen;

namespace com.bravoro.zendetro.chart.screen {
	partial class ChartExporter : System.Windows.Forms.Form	{
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button browseButton;
		/// <summary>
		/// Both buttons are created at field initialization rather than in InitializeComponent, so
		/// the constructor sizes, places and adds them itself.
		/// </summary>
		private System.Windows.Forms.Button okButton = new System.Windows.Forms.Button();
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label dirPathLabel;
		private System.Windows.Forms.TextBox dirPathTextBox;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel progressPanel;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label namePeriodicityLabel;
		private System.Windows.Forms.Label symbolNameLabel;
		private System.Windows.Forms.TextBox symbolNameTextBox;
		private System.Windows.Forms.CheckBox overwriteCheckBox;
		private System.Windows.Forms.TextBox namePeriodicityTextBox;
		private System.Windows.Forms.CheckBox startMetastockCheckBox;
		private System.Windows.Forms.GroupBox groupBox;
		private ChartPanel chart;

		public ChartExporter()
		{
			InitializeComponent();
			
			okButton.FlatStyle = FlatStyle.System;
			cancelButton.FlatStyle = FlatStyle.System;
			
			Text = Resources.getResource("ms_export.screen_title");
			dirPathLabel.Text = Resources.getResource("ms_export.dir_path");
			namePeriodicityLabel.Text = Resources.getResource("ms_export.name_periodicity");
			symbolNameLabel.Text = Resources.getResource("ms_export.sympol_name");
			
			progressPanel.Text = " "+Resources.getResource("progress");
			overwriteCheckBox.Text = Resources.getResource("ms_export.overwrite");
			startMetastockCheckBox.Text = Resources.getResource("ms_export.startmetastock");
			
			/**************************Localization ok button***********************************/
			okButton.Size = new Size(118,27);
			// Placement depends on groupBox and statusBar, so it must follow InitializeComponent.
			// With groupBox.Right at 400, OK spans 156 to 274 and Cancel spans 282 to 400, leaving
			// an 8-pixel gap, both 32 pixels above the status bar.
			okButton.Location = new Point(groupBox.Right-236-8,statusBar.Top-32);
			okButton.Text=Resources.getResource("ms_export.ok");
			okButton.Click+=new EventHandler(okButton_Click);
			Controls.Add(okButton);
			
			/**************************Localization cancel button***********************************/
			cancelButton.Size = new Size(118,27);
			cancelButton.Location = new Point(groupBox.Right-118,statusBar.Top-32);
			cancelButton.Text=Resources.getResource("ms_export.cancel");
			cancelButton.Click+=new EventHandler(cancelButton_Click);
			Controls.Add(cancelButton);
			
			// If the icon cannot be loaded, the form keeps its default icon.
			try {
				Icon = Resources.getIcon("resources.main.icons.settings.ico");
			} catch(Exception) {
			}
		}
		
		/// <summary>
		/// this() runs first, so the controls and localized title exist before the chart details
		/// are added.
		/// </summary>
		public ChartExporter(ChartPanel chart_) : this()
		{
			chart = chart_;
			// Appends the symbol and period name to the localized title, separated by " - ".
			Text = Text +" "+chart.GetSymbolName()+" - "+App.Studies.ChartDataLoader.GetPeriodName(chart.GetPeriod());
			namePeriodicityTextBox.Text = (chart.GetSymbolName()+" - "+App.Studies.ChartDataLoader.GetPeriodName(chart.GetPeriod()));
			symbolNameTextBox.Text = chart.GetSymbolName();
		}
		
		/// <summary>
		/// The designer container is disposed only on an explicit dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
