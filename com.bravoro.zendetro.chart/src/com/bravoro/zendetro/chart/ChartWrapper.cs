/*
 * Wraps a chart in a panel and manages its alert-editing and export panel. GetChartParams reports
 * the chart's position and sizes. PassiveMode and TesterMode pass their flag to the chart and
 * enable or hide related controls. The alert methods share state: the alert held by
 * chartAlertControl and the editingAlert flag behind EditChartAlertMode. NewChartAlert or
 * EditChartAlert loads an alert into the control and turns editing on. While editing,
 * PickAlertObject fills in the alert's second object. RemoveChartAlert turns editing off only when
 * the alert being removed is the one open.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Security.Policy;
using System.Configuration.Assemblies;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.element;
using Crownwood.DotNetMagic.Controls;

namespace com.bravoro.zendetro.chart
{
	public partial class ChartWrapper : Panel, IChartProvider,IGraphObjectProvider, IQuoteListener
	{

		private const int BaseHeight = 100;
		private const int BaseWidth = 107;
		private const int ButtonHeight = 18;
		private const int ButtonSpacing = 9;
		
		private System.ComponentModel.IContainer components;
		private Panel bottomPanel;
		HScrollBar scrollBar;
		public TextBox textBox;
		private Button autoScaleButton;
		private Button fitButton;
		public Button button3;
		private Button applyButton;
		private Button cancelButton;
		private Button absButton;
		public OpenFileDialog openFileDialog1;
		public SaveFileDialog saveFileDialog1;
		public int currentAlertToolId;
		public Splitter splitter1;
		/// <summary>
		/// Backing field for PassiveMode. It is set before the chart and controls are updated.
		/// </summary>
		bool passiveMode;
		/// <summary>
		/// Backing field for EditChartAlertMode. When a chart exists, it changes only while the
		/// chart is auto-scrolling.
		/// </summary>
		private bool editingAlert;
		
		
		private ContextMenuStrip contextMenu;
		private bool refreshSuppressed;
		private ScriptHandler editScriptHandlers;
		private GenerateScriptHandler generateScriptHandlers;
		public Strategy currentTestedStrategy;
		public bool NeedPause;
		EventHandler loadedHandler;
		EventHandler closedHandler;
		private AmountCahngedHandler amountChangedHandler;
		EventHandler propertiesClickHandlers;
		Crownwood.DotNetMagic.Controls.TabControl chartTabs;
		EventHandler pendingHandler;
		bool isLoading = false;
		
		CashItem cashItem;
		bool reloadPending;
		bool isBackground;
		string lastInstrumentName;
		string currentSymbol;
		private AskForScriptsLookupDelegate scriptsLookupHandler;
		private AskForScriptsLookupDelegate scriptsLookupFallback;
		private AskForSymbolDelegate symbolHandler;
		EventHandler applyPropertiesHandler;
		private AllowedPeriods allowedPeriods;
		bool isReadOnly;
		EventHandler multiSymbolHandler;
		EventHandler chartPeriodHandler;
		private IDHandler idHandler;
		private IDHandler alertIdHandler;
		private IDHandler modifyPositionHandler;
		private IDHandler closePositionHandler;
		private ChangeChartNameDelegate cashItemChangedHandler;
		bool isDirty;
		private List<string> allowedAccountsList;

		/// <summary>
		/// The property panel height comes from the label height of the chart's first view state,
		/// read as a ChartGrid. The toolbar height is reported as 0 while the toolbar is hidden.
		/// </summary>
		public Hashtable GetChartParams() {
			Hashtable ha = new Hashtable();
			ha["y"] = chart.Top;
			ha["x"] = chart.Left;
			ha["propPanelH"] = (chart.ViewStates[0] as ChartGrid).LabelHeight;
			ha["toolbarH"] = toolbarVisible ? toolStripContainer.TopToolStripPanel.Height : 0;
			ha["chartH"] = chart.Height;
			ha["chartW"] = chart.Width;
			return ha;
		}
		#region public properties 
		/// <summary>
		/// Gets the chart cashitem.
		/// </summary>
		public CashItem CashItem {
			get { return chart.GetCashItem(); }
		}
		/// <summary>
		/// Gets or sets passive mode. Passive mode makes panel and buttons disabled.
		/// </summary>
		public bool PassiveMode {
			get { return passiveMode;}
			set { 
				// The chart is told the new mode first. Then the scroll bar and four buttons are
				// enabled exactly when passive mode is off.
				passiveMode = value;
				chart.SetPassiveMode(value);
				scrollBar.Enabled = !value;
				autoScaleButton.Enabled = !value;
				fitButton.Enabled = !value;
				button3.Enabled = !value;
				applyButton.Enabled = !value;
            }
        }
		/// <summary>
		/// tester mode makes this chart looks like a chart in tester.
		/// </summary>
		public bool TesterMode {
			get { return chart.GetTesterMode (); }
			set { chart.SetTesterMode(value);
				// Both menu items are null-checked before they are hidden in tester mode and shown
				// again when it is turned off.
				if (strategiesItem != null)
					strategiesItem.Visible = !value;
				if (setOrderItem != null)
					setOrderItem.Visible = !value;
			}
		}
		#endregion
		public void PickingUpObjectMode(bool mode) {
			if (chart != null)
				chart.IsResizing = mode;
		}
		/// <summary>
		/// Gets or sets edit chart alert mode
		/// </summary>
		public bool EditChartAlertMode {
			get {
				return editingAlert;
			}
			set {
				// The setter is ignored while a chart exists and is not auto-scrolling. When there
				// is no chart, the flag still changes.
				if (chart!= null && !chart.IsAutoScroll)
					return;
				editingAlert = value;
				if (chart != null)
					chart.IsResizing = value;
                
				// Export mode is cleared on every change, so editing never shows the export state.
				// InitState runs only when editing is turned on.
				chartAlertControl.ExportMode = false;
				chartAlertControl.Visible = editingAlert;
				if (value) {
					chartAlertControl.InitState();
				}
			}
		}

		public void ShowExportWindow() {
            if (chartAlertControl != null) {
            // The panel's OK handler runs with null sender and arguments before the panel is shown
            // in export mode.
            chartAlertControl.okButton_Click(null, null);
            if (!chartAlertControl.Visible)
                chartAlertControl.Visible = true;
            chartAlertControl.ExportMode = true;
            }
        }
        public void HideExportWindow() {
            if (chartAlertControl != null) {

                chartAlertControl.Visible = false;
                chartAlertControl.ExportMode = false;
                // Hiding the export window also releases the chart's fixed axis.
                chart.SetFixedAxis(false);
            }
        }

		/// <summary>
		/// Opens new alert panel for creating new alert.	
		/// </summary>
		public void NewChartAlert() {
            ChartAlert alert = chartAlertManager.CreateDefaultAlert();
            // When the default alert has at least one condition, the chart's instrument becomes
            // that condition's first object.
            if (alert.ConditionsList.Count > 0 && alert.ConditionsList[0].Conditions.Count > 0) {
                alert.ConditionsList[0].Conditions[0].Object1.SetObject(new AlertObjectDrop(chart.GetCashItem()));
            }
            chartAlertControl.Alert = alert;
            // If the chart is not auto-scrolling, the alert is still assigned but the panel stays
            // hidden.
            EditChartAlertMode = true;
        }

		/// <summary>
		/// A tool picked on the chart while an alert is edited becomes the second object of the
		/// alert's first condition (the instrument is the first).
		/// </summary>
		internal void PickAlertObject(object tool) {
			ChartAlert alert = chartAlertControl.Alert;
			// Nothing happens unless an alert is being edited and the picked tool maps to a
			// non-Empty alert object type.
			if (!EditChartAlertMode || alert == null || AlertObjectDrop.TypeOf(tool) == AlertObjectType.Empty)
				return;
			if (alert.ConditionsList.Count > 0 && alert.ConditionsList[0].Conditions.Count > 0) {
				alert.ConditionsList[0].Conditions[0].Object2.SetObject(new AlertObjectDrop(tool));
				// The same alert is assigned to the control again after its second object is set.
				chartAlertControl.Alert = alert;
			}
		}

		/// <summary>
		/// Opends alert panel for editing chart alert.
		/// </summary>
		public void EditChartAlert(ChartAlert alert) {
			// Asking to edit the alert that is already open closes the panel instead, so the call
			// acts as a toggle.
			if (EditChartAlertMode && chartAlertControl.Alert == alert) {
                EditChartAlertMode = false;
                return;
            }
            chartAlertControl.Alert = alert;
			EditChartAlertMode = true;
		}


        public void RemoveChartAlert(ChartAlert alert) {
            // The panel closes only if it shows the alert being removed. In every case, the alert
            // is then removed from the manager's list.
            if (chartAlertControl.Alert == alert && EditChartAlertMode) {
                EditChartAlertMode = false;
            }
            chartAlertManager.Alerts.Remove(alert);
        }
	}
}
