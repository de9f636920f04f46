using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// The chart's alert editor, docked at the chart's right: the conditions and the actions of
	/// the alert being edited, with OK and Cancel. In export mode it offers the alert as a script.
	/// </summary>
	public class ChartAlertControl : UserControl
	{
		private ChartAlert alert;
		private ChartWrapper wrapper;
		private bool exportMode;
		private ConditionPanels conditions;
		private ActionPanel actions;
		private Button okButton;
		private Button cancelButton;
		private Label title;
		private ToolStrip actionButtons;

		public ChartAlertControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.title = new Label();
			this.conditions = new ConditionPanels();
			this.actions = new ActionPanel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.title.Dock = DockStyle.Top;
			this.title.Height = 18;
			this.title.Text = Resources.getResource("chart.alert.title");
			this.conditions.Dock = DockStyle.Top;
			this.conditions.Height = 150;
			this.actions.Dock = DockStyle.Fill;
			this.okButton.Text = Resources.getResource("OK");
			this.okButton.Dock = DockStyle.Bottom;
			this.okButton.Click += new EventHandler(okButton_Click);
			this.cancelButton.Text = Resources.getResource("Cancel");
			this.cancelButton.Dock = DockStyle.Bottom;
			this.cancelButton.Click += new EventHandler(cancelButton_Click);
			// One button per action kind (the action codes 1 to 8) adds that action to the alert.
			this.actionButtons = new ToolStrip();
			this.actionButtons.Dock = DockStyle.Top;
			this.actionButtons.LayoutStyle = ToolStripLayoutStyle.Flow;
			for (int code = BaseChartAlertAction.SOUND_ACTION; code <= BaseChartAlertAction.PAINTBAR_ACTION; code++)
			{
				ToolStripItem button = this.actionButtons.Items.Add(BaseChartAlertAction.CreateAction(code).ToString());
				button.Tag = code;
			}
			this.actionButtons.ItemClicked += new ToolStripItemClickedEventHandler(actionButtons_ItemClicked);
			this.Controls.Add(this.actions);
			this.Controls.Add(this.actionButtons);
			this.Controls.Add(this.conditions);
			this.Controls.Add(this.title);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Width = 230;
			this.Name = "ChartAlertControl";
			this.ResumeLayout(false);
		}

		public ChartAlert Alert
		{
			get { return alert; }
			set
			{
				alert = value;
				conditions.SetAlert(value);
				actions.SetAlert(value);
			}
		}

		public bool ExportMode
		{
			get { return exportMode; }
			set
			{
				exportMode = value;
				title.Text = value ? Resources.getResource("chart.alert.export") : Resources.getResource("chart.alert.title");
			}
		}

		public void SetChartWrapper(ChartWrapper chartWrapper)
		{
			wrapper = chartWrapper;
			conditions.SetProChart(chartWrapper.GetProChart());
			actions.SetProChart(chartWrapper.GetProChart());
		}

		/// <summary>Shows the alert being edited from the start and marks it as in editing.</summary>
		public void InitState()
		{
			if (alert != null)
				alert.Editing = true;
			conditions.Populate();
			actions.Populate();
		}

		/// <summary>Ends the editing of the alert: it stays in the manager's list and runs.</summary>
		public void okButton_Click(object sender, EventArgs e)
		{
			if (alert != null)
			{
				alert.Editing = false;
				alert.Enabled = true;
			}
			if (wrapper != null && wrapper.EditChartAlertMode && sender != null)
				wrapper.EditChartAlertMode = false;
		}

		private void actionButtons_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (alert == null)
				return;
			alert.AddAction(BaseChartAlertAction.CreateAction((int)e.ClickedItem.Tag));
			actions.Populate();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			if (alert != null)
				alert.Editing = false;
			if (wrapper != null)
				wrapper.EditChartAlertMode = false;
		}
	}
}
