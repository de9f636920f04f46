/*
 * A modal dialog edits clones of a list of alerts, each with conditions and actions, and hands the
 * edited list back through GetAlerts once Apply passes its checks. When an alert is selected in
 * the top tree, the previous alert's conditions are saved from temporaryConditionList. The
 * selected alert then becomes current in the alert field, and the condition and action trees and
 * their property grids are rebuilt for it. Conditions are staged in the temporary list and written
 * back by SaveCurrentAlert in AND or OR form, while actions are added to and removed from the
 * current alert at once. If the dialog opens with no alerts, a step-by-step hint panel guides the
 * user, with a timer fading its text and flashing the button for the current step until an action
 * is added.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using App.Descriptions;

namespace Alerts
{
    /// <summary>
    /// As a Form it is shown as a dialog. OkButtonClick sets DialogResult to OK only when every
    /// alert has at least one condition list and one action, while the Cancel button closes it
    /// without that check.
    /// </summary>
    public class AlertManager : Form
    {
        #region Members

        /// <summary>
        /// Working copies of the caller's alerts, kept in the same order as alertsList.Nodes.
        /// GetAlerts returns this list itself.
        /// </summary>
        private List<Alert> alerts = new List<Alert>();
        /// <summary>
        /// Staging list for the current alert's conditions. FillConditions flattens them into it
        /// from the alert, and SaveCurrentAlert writes them back.
        /// </summary>
        private ConditionList temporaryConditionList = new ConditionList();
        /// <summary>
        /// Direction of the hint fade: true while holding or lightening, false while darkening.
        /// </summary>
        private bool showMessage = true;
        /// <summary>
        /// Ticks spent holding the hint text before it lightens. It is reset to 0 each time the
        /// fade turns to darken.
        /// </summary>
        private int counter;
        /// <summary>
        /// Amount added to or taken from each colour channel per tick in the hint animation.
        /// </summary>
        private int colorStep = 25;
        /// <summary>
        /// Set only through alert_Created. While it is false, ShowHelp ignores every step.
        /// </summary>
        private bool helpActive;
        private IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private TreeView conditionsList;
        private Label settings;
        private Button removeConditionButton;
        private Button okButton;
        /// <summary>
        /// The designer gives this button DialogResult.Cancel, so clicking it closes the dialog
        /// without running OkButtonClick's checks.
        /// </summary>
        private Button cancelButton;
        private Label conditionsLabel;
        private Label actionLabel;
        private Button RemoveActionButton;
        private Button addActionButton;
        private ContextMenuStrip addActionMenu;
        private ToolStripMenuItem messageMI;
        private ToolStripMenuItem soundMI;
        private ToolStripMenuItem emailMI;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem cancelMI;
        private ContextMenuStrip addActionMenuStrip;
        private ToolStripMenuItem andMI;
        private ToolStripMenuItem orMI;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem cancelMenuItem;
        private ImageList imageList;
        private Button addConditionButton;
        private Button addAlertButton;
        private PropertyGrid conditionPropertyGrid;
        private PropertyGrid actionPropertyGrid;
        private ToolStripMenuItem fillMI;
        private ToolStripMenuItem hidingMI;
        private Label label3;
        private Label label4;
        private PropertyGrid alertPropertyGrid;
        private TreeView alertsList;
        private TreeView actionsList;
        private ToolTip toolTip;
        private ErrorProvider errorProvider;
        private ToolStripMenuItem orderMI;
        private CheckBox applyToOldCheckBox;
        private ToolStripMenuItem cancelOrderMI;
        private Panel entryPanel;
        private Label helpLabel;
        private Label stepLabel;
        /// <summary>
        /// No interval is set in the designer, so it ticks at the WinForms default of 100 ms. It
        /// runs only while hints are active.
        /// </summary>
        private Timer workTimer;
        private ToolStripMenuItem closePositionMI;
        private RadioButton orRadioButton;
        private RadioButton andRadioButton;
        /// <summary>
        /// The alert currently shown in the editor, or null when none is selected. SaveCurrentAlert
        /// and the action buttons work on it.
        /// </summary>
        private Alert alert;
        private Label label5;
        private Button removeAlertButton;
        /// <summary>
        /// Button being flashed by WorkTimerTick for the current hint step, or null for none.
        /// </summary>
        private Button selectedButton;
        #endregion Members

        #region dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the image list, both context menus, the tooltip, the error provider
            // and the timer, because InitializeComponent created them with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form then disposes the child controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlertManager));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.alertsList = new System.Windows.Forms.TreeView();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.alertPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.removeAlertButton = new System.Windows.Forms.Button();
            this.addAlertButton = new System.Windows.Forms.Button();
            this.entryPanel = new System.Windows.Forms.Panel();
            this.helpLabel = new System.Windows.Forms.Label();
            this.stepLabel = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.orRadioButton = new System.Windows.Forms.RadioButton();
            this.andRadioButton = new System.Windows.Forms.RadioButton();
            this.actionsList = new System.Windows.Forms.TreeView();
            this.actionPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.conditionPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label5 = new System.Windows.Forms.Label();
            this.removeConditionButton = new System.Windows.Forms.Button();
            this.RemoveActionButton = new System.Windows.Forms.Button();
            this.addConditionButton = new System.Windows.Forms.Button();
            this.addActionButton = new System.Windows.Forms.Button();
            this.conditionsLabel = new System.Windows.Forms.Label();
            this.actionLabel = new System.Windows.Forms.Label();
            this.settings = new System.Windows.Forms.Label();
            this.conditionsList = new System.Windows.Forms.TreeView();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.addActionMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.messageMI = new System.Windows.Forms.ToolStripMenuItem();
            this.soundMI = new System.Windows.Forms.ToolStripMenuItem();
            this.emailMI = new System.Windows.Forms.ToolStripMenuItem();
            this.fillMI = new System.Windows.Forms.ToolStripMenuItem();
            this.hidingMI = new System.Windows.Forms.ToolStripMenuItem();
            this.orderMI = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelOrderMI = new System.Windows.Forms.ToolStripMenuItem();
            this.closePositionMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelMI = new System.Windows.Forms.ToolStripMenuItem();
            this.addActionMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.orMI = new System.Windows.Forms.ToolStripMenuItem();
            this.andMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.applyToOldCheckBox = new System.Windows.Forms.CheckBox();
            this.workTimer = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.entryPanel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.addActionMenu.SuspendLayout();
            this.addActionMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.alertsList);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.alertPropertyGrid);
            this.groupBox1.Controls.Add(this.removeAlertButton);
            this.groupBox1.Controls.Add(this.addAlertButton);
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.groupBox1.Location = new System.Drawing.Point(6, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(570, 145);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Triggers";
            // 
            // alertsList
            // 
            this.alertsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.alertsList.HideSelection = false;
            this.alertsList.Location = new System.Drawing.Point(14, 36);
            this.alertsList.Name = "alertsList";
            this.alertsList.Size = new System.Drawing.Size(246, 98);
            this.alertsList.TabIndex = 64;
            this.toolTip.SetToolTip(this.alertsList, "List of triggers");
            this.alertsList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AlertsListAfterSelect);
            this.alertsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AlertsListKeyDown);
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label4.Location = new System.Drawing.Point(11, 20);
            this.label4.Name = "label6";
            this.label4.Size = new System.Drawing.Size(57, 13);
            this.label4.TabIndex = 63;
            this.label4.Text = "Triggers:";
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label3.Location = new System.Drawing.Point(309, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 62;
            this.label3.Text = "Settings:";
            // 
            // alertPropertyGrid
            // 
            this.alertPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this.alertPropertyGrid.CategoryForeColor = System.Drawing.Color.Navy;
            this.alertPropertyGrid.CommandsBackColor = System.Drawing.Color.White;
            this.alertPropertyGrid.HelpBackColor = System.Drawing.Color.White;
            this.alertPropertyGrid.HelpForeColor = System.Drawing.Color.Navy;
            this.alertPropertyGrid.HelpVisible = false;
            this.alertPropertyGrid.LineColor = System.Drawing.Color.Gainsboro;
            this.alertPropertyGrid.Location = new System.Drawing.Point(312, 36);
            this.alertPropertyGrid.Name = "alertPropertyGrid";
            this.alertPropertyGrid.Size = new System.Drawing.Size(246, 98);
            this.alertPropertyGrid.TabIndex = 61;
            this.alertPropertyGrid.ToolbarVisible = false;
            this.toolTip.SetToolTip(this.alertPropertyGrid, "Set properties of selected alert");
            this.alertPropertyGrid.ViewBackColor = System.Drawing.Color.White;
            this.alertPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.AlertPropertyGridPropertyValueChanged);
            // 
            // removeAlertButton
            // 
            this.removeAlertButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.removeAlertButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeAlertButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.removeAlertButton.Location = new System.Drawing.Point(266, 66);
            this.removeAlertButton.Name = "removeAlertButton";
            this.removeAlertButton.Size = new System.Drawing.Size(24, 24);
            this.removeAlertButton.TabIndex = 7;
            this.removeAlertButton.Text = "-";
            this.toolTip.SetToolTip(this.removeAlertButton, "Remove selected trigger");
            this.removeAlertButton.UseVisualStyleBackColor = true;
            this.removeAlertButton.Click += new System.EventHandler(this.RemoveAlertButtonClick);
            // 
            // addAlertButton
            // 
            this.addAlertButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.addAlertButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addAlertButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.addAlertButton.Location = new System.Drawing.Point(266, 36);
            this.addAlertButton.Name = "addAlertButton";
            this.addAlertButton.Size = new System.Drawing.Size(24, 24);
            this.addAlertButton.TabIndex = 6;
            this.addAlertButton.Text = "+";
            this.toolTip.SetToolTip(this.addAlertButton, "Add new trigger");
            this.addAlertButton.UseVisualStyleBackColor = true;
            this.addAlertButton.Click += new System.EventHandler(this.AddAlertButtonClick);
            // 
            // entryPanel
            // 
            this.entryPanel.BackColor = System.Drawing.Color.White;
            this.entryPanel.Controls.Add(this.helpLabel);
            this.entryPanel.Controls.Add(this.stepLabel);
            this.entryPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.entryPanel.Location = new System.Drawing.Point(12, 561);
            this.entryPanel.Name = "wizardPanel";
            this.entryPanel.Size = new System.Drawing.Size(232, 86);
            this.entryPanel.TabIndex = 66;
            this.entryPanel.Visible = false;
            // 
            // helpLabel
            // 
            this.helpLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpLabel.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.helpLabel.ForeColor = System.Drawing.Color.Silver;
            this.helpLabel.Location = new System.Drawing.Point(0, 18);
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Size = new System.Drawing.Size(232, 68);
            this.helpLabel.TabIndex = 1;
            this.helpLabel.Text = "Create new trigger and set its params.";
            this.helpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // stepLabel
            // 
            this.stepLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.stepLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.stepLabel.ForeColor = System.Drawing.Color.Gray;
            this.stepLabel.Location = new System.Drawing.Point(0, 0);
            this.stepLabel.Name = "stepLabel";
            this.stepLabel.Size = new System.Drawing.Size(232, 18);
            this.stepLabel.TabIndex = 0;
            this.stepLabel.Text = "Step 1";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "tasklist.ico");
            this.imageList.Images.SetKeyName(1, "sound.ico");
            this.imageList.Images.SetKeyName(2, "email-snapshot.ico");
            this.imageList.Images.SetKeyName(3, "eddnews.ico");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "work.ico");
            this.imageList.Images.SetKeyName(7, "delete.ico");
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.orRadioButton);
            this.groupBox2.Controls.Add(this.andRadioButton);
            this.groupBox2.Controls.Add(this.actionsList);
            this.groupBox2.Controls.Add(this.actionPropertyGrid);
            this.groupBox2.Controls.Add(this.conditionPropertyGrid);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.removeConditionButton);
            this.groupBox2.Controls.Add(this.RemoveActionButton);
            this.groupBox2.Controls.Add(this.addConditionButton);
            this.groupBox2.Controls.Add(this.addActionButton);
            this.groupBox2.Controls.Add(this.conditionsLabel);
            this.groupBox2.Controls.Add(this.actionLabel);
            this.groupBox2.Controls.Add(this.settings);
            this.groupBox2.Controls.Add(this.conditionsList);
            this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.groupBox2.Location = new System.Drawing.Point(6, 156);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(570, 382);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Conditions and actions";
            // 
            // orRadioButton
            // 
            this.orRadioButton.AutoSize = true;
            this.orRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.orRadioButton.ForeColor = System.Drawing.Color.Black;
            this.orRadioButton.Location = new System.Drawing.Point(219, 16);
            this.orRadioButton.Name = "orRadioButton";
            this.orRadioButton.Size = new System.Drawing.Size(41, 17);
            this.orRadioButton.TabIndex = 67;
            this.orRadioButton.Text = "OR";
            this.orRadioButton.UseVisualStyleBackColor = true;
            // 
            // andRadioButton
            // 
            this.andRadioButton.AutoSize = true;
            this.andRadioButton.Checked = true;
            this.andRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.andRadioButton.ForeColor = System.Drawing.Color.Black;
            this.andRadioButton.Location = new System.Drawing.Point(165, 16);
            this.andRadioButton.Name = "andRadioButton";
            this.andRadioButton.Size = new System.Drawing.Size(48, 17);
            this.andRadioButton.TabIndex = 66;
            this.andRadioButton.TabStop = true;
            this.andRadioButton.Text = "AND";
            this.andRadioButton.UseVisualStyleBackColor = true;
            // 
            // actionsList
            // 
            this.actionsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.actionsList.HideSelection = false;
            this.errorProvider.SetIconAlignment(this.actionsList, System.Windows.Forms.ErrorIconAlignment.TopLeft);
            this.actionsList.ImageIndex = 0;
            this.actionsList.ImageList = this.imageList;
            this.actionsList.Location = new System.Drawing.Point(14, 271);
            this.actionsList.Name = "actionsList";
            this.actionsList.SelectedImageIndex = 0;
            this.actionsList.ShowPlusMinus = false;
            this.actionsList.Size = new System.Drawing.Size(246, 98);
            this.actionsList.TabIndex = 65;
            this.toolTip.SetToolTip(this.actionsList, "Current trigger actions list");
            this.actionsList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ActionsListAfterSelect);
            this.actionsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ActionsListKeyDown);
            // 
            // actionPropertyGrid
            // 
            this.actionPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this.actionPropertyGrid.CategoryForeColor = System.Drawing.Color.Navy;
            this.actionPropertyGrid.CommandsBackColor = System.Drawing.Color.White;
            this.actionPropertyGrid.HelpBackColor = System.Drawing.Color.White;
            this.actionPropertyGrid.HelpForeColor = System.Drawing.Color.Navy;
            this.actionPropertyGrid.HelpVisible = false;
            this.actionPropertyGrid.LineColor = System.Drawing.Color.Gainsboro;
            this.actionPropertyGrid.Location = new System.Drawing.Point(312, 271);
            this.actionPropertyGrid.Name = "actionPropertyGrid";
            this.actionPropertyGrid.Size = new System.Drawing.Size(246, 98);
            this.actionPropertyGrid.TabIndex = 61;
            this.actionPropertyGrid.ToolbarVisible = false;
            this.actionPropertyGrid.ViewBackColor = System.Drawing.Color.White;
            this.actionPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.AsctionPropertyGridPropertyValueChanged);
            // 
            // conditionPropertyGrid
            // 
            this.conditionPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this.conditionPropertyGrid.CategoryForeColor = System.Drawing.Color.Navy;
            this.conditionPropertyGrid.CommandsBackColor = System.Drawing.Color.White;
            this.conditionPropertyGrid.HelpBackColor = System.Drawing.Color.White;
            this.conditionPropertyGrid.HelpForeColor = System.Drawing.Color.Navy;
            this.conditionPropertyGrid.HelpVisible = false;
            this.conditionPropertyGrid.LineColor = System.Drawing.Color.Gainsboro;
            this.conditionPropertyGrid.Location = new System.Drawing.Point(312, 37);
            this.conditionPropertyGrid.Name = "conditionPropertyGrid";
            this.conditionPropertyGrid.Size = new System.Drawing.Size(246, 207);
            this.conditionPropertyGrid.TabIndex = 60;
            this.conditionPropertyGrid.ToolbarVisible = false;
            this.conditionPropertyGrid.ViewBackColor = System.Drawing.Color.White;
            this.conditionPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ConditionPropertyGridPropertyValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label5.Location = new System.Drawing.Point(309, 255);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Settings:";
            // 
            // removeConditionButton
            // 
            this.removeConditionButton.Enabled = false;
            this.removeConditionButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.removeConditionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeConditionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.removeConditionButton.Location = new System.Drawing.Point(268, 67);
            this.removeConditionButton.Name = "removeConditionButton";
            this.removeConditionButton.Size = new System.Drawing.Size(24, 24);
            this.removeConditionButton.TabIndex = 5;
            this.removeConditionButton.Text = "-";
            this.toolTip.SetToolTip(this.removeConditionButton, "Remove condition/condition group");
            this.removeConditionButton.UseVisualStyleBackColor = true;
            this.removeConditionButton.Click += new System.EventHandler(this.RemoveConditionButtonClick);
            // 
            // RemoveActionButton
            // 
            this.RemoveActionButton.Enabled = false;
            this.RemoveActionButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.RemoveActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RemoveActionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.RemoveActionButton.Location = new System.Drawing.Point(268, 301);
            this.RemoveActionButton.Name = "RemoveActionButton";
            this.RemoveActionButton.Size = new System.Drawing.Size(24, 24);
            this.RemoveActionButton.TabIndex = 7;
            this.RemoveActionButton.Text = "-";
            this.toolTip.SetToolTip(this.RemoveActionButton, "Remove action");
            this.RemoveActionButton.UseVisualStyleBackColor = true;
            this.RemoveActionButton.Click += new System.EventHandler(this.RemoveActionButtonClick);
            // 
            // addConditionButton
            // 
            this.addConditionButton.Enabled = false;
            this.addConditionButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.addConditionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addConditionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.addConditionButton.Location = new System.Drawing.Point(268, 37);
            this.addConditionButton.Name = "addConditionButton";
            this.addConditionButton.Size = new System.Drawing.Size(24, 24);
            this.addConditionButton.TabIndex = 4;
            this.addConditionButton.Text = "+";
            this.toolTip.SetToolTip(this.addConditionButton, "Add new condition/condition group");
            this.addConditionButton.UseVisualStyleBackColor = true;
            this.addConditionButton.Click += new System.EventHandler(this.AddConditionButtonClick);
            // 
            // addActionButton
            // 
            this.addActionButton.Enabled = false;
            this.addActionButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.addActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addActionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.addActionButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.addActionButton.Location = new System.Drawing.Point(268, 271);
            this.addActionButton.Name = "addActionButton";
            this.addActionButton.Size = new System.Drawing.Size(24, 24);
            this.addActionButton.TabIndex = 6;
            this.addActionButton.Text = "+";
            this.toolTip.SetToolTip(this.addActionButton, "Add new action");
            this.addActionButton.UseVisualStyleBackColor = true;
            this.addActionButton.Click += new System.EventHandler(this.AddActionButtonClick);
            // 
            // conditionsLabel
            // 
            this.conditionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.conditionsLabel.Location = new System.Drawing.Point(11, 21);
            this.conditionsLabel.Name = "conditionsLabel";
            this.conditionsLabel.Size = new System.Drawing.Size(59, 12);
            this.conditionsLabel.TabIndex = 3;
            this.conditionsLabel.Text = "Conditions:";
            // 
            // actionLabel
            // 
            this.actionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.actionLabel.Location = new System.Drawing.Point(11, 255);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Size = new System.Drawing.Size(45, 12);
            this.actionLabel.TabIndex = 4;
            this.actionLabel.Text = "Actions:";
            // 
            // settings
            // 
            this.settings.AutoSize = true;
            this.settings.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.settings.Location = new System.Drawing.Point(309, 21);
            this.settings.Name = "label1";
            this.settings.Size = new System.Drawing.Size(48, 13);
            this.settings.TabIndex = 2;
            this.settings.Text = "Settings:";
            // 
            // conditionsList
            // 
            this.conditionsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.conditionsList.HideSelection = false;
            this.conditionsList.Location = new System.Drawing.Point(14, 37);
            this.conditionsList.Name = "conditionsList";
            this.conditionsList.Size = new System.Drawing.Size(246, 207);
            this.conditionsList.TabIndex = 0;
            this.toolTip.SetToolTip(this.conditionsList, "Current trigger conditions list");
            this.conditionsList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ConditionsListAfterSelect);
            this.conditionsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConditionsListKeyDown);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(296, 553);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(131, 30);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "Apply";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(433, 553);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(131, 30);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // addActionMenu
            // 
            this.addActionMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.messageMI,
            this.soundMI,
            this.emailMI,
            this.fillMI,
            this.hidingMI,
            this.orderMI,
            this.cancelOrderMI,
            this.closePositionMI,
            this.toolStripSeparator1,
            this.cancelMI});
            this.addActionMenu.Name = "addActionMenu";
            this.addActionMenu.Size = new System.Drawing.Size(152, 208);
            this.addActionMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.AddActionMenuItemClicked);
            // 
            // messageMI
            // 
            this.messageMI.Name = "messageMI";
            this.messageMI.Size = new System.Drawing.Size(151, 22);
            this.messageMI.Text = "Message";
            // 
            // soundMI
            // 
            this.soundMI.Name = "soundMI";
            this.soundMI.Size = new System.Drawing.Size(151, 22);
            this.soundMI.Text = "Sound";
            // 
            // emailMI
            // 
            this.emailMI.Name = "emailMI";
            this.emailMI.Size = new System.Drawing.Size(151, 22);
            this.emailMI.Text = "Email";
            // 
            // fillMI
            // 
            this.fillMI.Name = "fillMI";
            this.fillMI.Size = new System.Drawing.Size(151, 22);
            this.fillMI.Text = "Coloring";
            // 
            // hidingMI
            // 
            this.hidingMI.Name = "hidingMI";
            this.hidingMI.Size = new System.Drawing.Size(151, 22);
            this.hidingMI.Text = "Hiding";
            this.hidingMI.Visible = false;
            // 
            // orderMI
            // 
            this.orderMI.Name = "orderMI";
            this.orderMI.Size = new System.Drawing.Size(151, 22);
            this.orderMI.Text = "Place Order";
            // 
            // cancelOrderMI
            // 
            this.cancelOrderMI.Name = "cancelOrderMI";
            this.cancelOrderMI.Size = new System.Drawing.Size(151, 22);
            this.cancelOrderMI.Text = "Cancel Order";
            // 
            // closePositionMI
            // 
            this.closePositionMI.Name = "closePositionMI";
            this.closePositionMI.Size = new System.Drawing.Size(151, 22);
            this.closePositionMI.Text = "Close Position";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(148, 6);
            this.toolStripSeparator1.Visible = false;
            // 
            // cancelMI
            // 
            this.cancelMI.Name = "cancelMI";
            this.cancelMI.Size = new System.Drawing.Size(151, 22);
            this.cancelMI.Text = "Cancel";
            this.cancelMI.Visible = false;
            // 
            // addActionMenuStrip
            // 
            this.addActionMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.orMI,
            this.andMI,
            this.toolStripSeparator2,
            this.cancelMenuItem});
            this.addActionMenuStrip.Name = "addActionMenu";
            this.addActionMenuStrip.Size = new System.Drawing.Size(163, 76);
            this.addActionMenuStrip.Opened += new System.EventHandler(this.AddActionMenuStripOpened);
            // 
            // orMI
            // 
            this.orMI.Name = "orMI";
            this.orMI.Size = new System.Drawing.Size(162, 22);
            this.orMI.Text = "Condition Group";
            this.orMI.Visible = false;
            this.orMI.Click += new System.EventHandler(this.ConditionGroupMenuClick);
            // 
            // andMI
            // 
            this.andMI.Name = "andMI";
            this.andMI.Size = new System.Drawing.Size(162, 22);
            this.andMI.Text = "Condition";
            this.andMI.Click += new System.EventHandler(this.ConditionMenuClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(159, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // cancelMenuItem
            // 
            this.cancelMenuItem.Name = "cancelMenuItem";
            this.cancelMenuItem.Size = new System.Drawing.Size(162, 22);
            this.cancelMenuItem.Text = "Cancel";
            this.cancelMenuItem.Visible = false;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // applyToOldCheckBox
            // 
            this.applyToOldCheckBox.AutoSize = true;
            this.applyToOldCheckBox.Location = new System.Drawing.Point(20, 561);
            this.applyToOldCheckBox.Name = "applyToOldCheckBox";
            this.applyToOldCheckBox.Size = new System.Drawing.Size(106, 17);
            this.applyToOldCheckBox.TabIndex = 5;
            this.applyToOldCheckBox.Text = "Apply to old rows";
            this.applyToOldCheckBox.UseVisualStyleBackColor = true;
            this.applyToOldCheckBox.Visible = false;
            // 
            // workTimer
            // 
            this.workTimer.Tick += new System.EventHandler(this.WorkTimerTick);
            // 
            // AlertManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 597);
            this.Controls.Add(this.entryPanel);
            this.Controls.Add(this.applyToOldCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AlertManager";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Trigger Manager";
            this.groupBox1.ResumeLayout(false);
            this.entryPanel.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.addActionMenu.ResumeLayout(false);
            this.addActionMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        #region Ctor

        /// <summary>
        /// Alerts is copied by cloning, and columns and values feed static converters shared by
        /// every grid. PopulateAlerts runs late in setup because selecting the first alert fills
        /// the grids, which depend on those statics.
        /// </summary>
        public AlertManager(List<Alert> Alerts, List<string> columns, Hashtable values, string captionText, SessionSettings settings)
        {
            InitializeComponent();
            // The window icon is loaded from the resources instead of the designer's.
            this.Icon = Resources.getIcon("resources.panels.icons.alerts.ico");
            // Because this field is static, every OrderActionForm sees these session settings, not
            // only those opened from this dialog.
            OrderActionForm.settings = settings;
            // The menu images follow the image list order. Each item's image index is its tag
            // below minus one, which keeps the tree icons matching the menu.
            this.messageMI.Image = this.imageList.Images[0];
            this.soundMI.Image = this.imageList.Images[1];
            this.emailMI.Image = this.imageList.Images[2];
            this.fillMI.Image = this.imageList.Images[3];
            this.hidingMI.Image = this.imageList.Images[4];
            this.orderMI.Image = this.imageList.Images[5];
            this.cancelOrderMI.Image = this.imageList.Images[6];
            this.closePositionMI.Image = this.imageList.Images[7];

            for (int i = 0; i < Alerts.Count; i++)
            {
                // Each alert is edited as a clone, so the caller's list keeps its alerts unless
                // the dialog returns OK and the caller reads GetAlerts.
                this.alerts.Add((Alert)Alerts[i].Clone());
            }

            // These are static settings shared by the converters and wrappers. They must be set
            // before any grid shows a condition or action.
            ConditionWrapper.Columns = columns;
            StandardListConverter.SetColumns(columns);

            FillAction.Columns = columns;
            // The values table is handed to ColumnValueConverter as a whole, and this dialog does
            // not read it itself.
            ColumnValueConverter.SetValues(values);

            // init tags
            this.messageMI.Tag = 1;
            // Each tag is the action code passed to Action.CreateActionByCode. Items without a
            // tag, such as the separator and Cancel, are ignored when clicked.
            this.soundMI.Tag = 2;
            this.emailMI.Tag = 3;
            this.fillMI.Tag = 4;
            this.hidingMI.Tag = 5;
            this.orderMI.Tag = 6;
            this.cancelOrderMI.Tag = 7;
            this.closePositionMI.Tag = 8;

            // Order-related actions are offered only when FUNCTION_BUILDER is allowed.
            if (!com.bravoro.zendetro.BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BUILDER", null))
            {
                this.orderMI.Visible = false;
                this.cancelOrderMI.Visible = false;
                this.closePositionMI.Visible = false;
            }

            // fill alerts tree
            this.PopulateAlerts();

            // A null or empty caption leaves the title unchanged. Otherwise a caption of Orders
            // gives the title Trigger Manager for Orders.
            if (!string.IsNullOrEmpty(captionText))
            {
                Text += " for " + captionText;
            }

            // InitializeResources runs after the caption is appended but never sets Text, so the
            // longer title survives.
            InitializeResources();
        }

        /// <summary>
        /// Swaps the designer's English for localized strings on buttons, group boxes and labels.
        /// The three Settings labels share one key, and both triggers captions share another. Menu
        /// items and hint texts are not set here, since ShowHelp loads the hint texts.
        /// </summary>
        void InitializeResources()
        {
            okButton.Text = Resources.getResource("apply");
            cancelButton.Text = Resources.getResource("cancel");

            label3.Text = Resources.getResource("Settings");
            settings.Text = Resources.getResource("Settings");
            label5.Text = Resources.getResource("Settings");

            groupBox1.Text = Resources.getResource("triggerManager.triggers");
            label4.Text = Resources.getResource("triggerManager.triggers");

            groupBox2.Text = Resources.getResource("triggerManager.conditionsAndActions");
            conditionsLabel.Text = Resources.getResource("triggerManager.conditions");
            actionLabel.Text = Resources.getResource("triggerManager.actions");
        }

        void PopulateAlerts()
        {
            // Clearing first lets the tree mirror alerts exactly, index for index.
            this.alertsList.Nodes.Clear();
            for (int i = 0; i < alerts.Count; ++i)
            {
                TreeNode node = new TreeNode(alerts[i].ToString());
                // The Tag holds the alert object from the list, so grid edits on the selected node
                // reach the list entry.
                node.Tag = alerts[i];
                this.alertsList.Nodes.Add(node);
            }

            // With no alerts, the hint panel and its timer start at step 1.
            if (this.alertsList.Nodes.Count == 0)
            {
                // This must come before ShowHelp, because ShowHelp does nothing while helpActive
                // is false.
                alert_Created(true);
                ShowHelp(COUNTER_CONST_1);
            }

            if (this.alertsList.Nodes.Count > 0)
            {
                // Selecting a node raises AlertsListAfterSelect, which loads that alert's
                // conditions and actions.
                this.alertsList.SelectedNode = this.alertsList.Nodes[0];
            }
        }

        /// <summary>
        /// The condition tree shows temporaryConditionList and not the alert's own lists.
        /// SaveCurrentAlert writes the temporary list back.
        /// </summary>
        void FillConditions()
        {
            conditionsList.BeginUpdate();
            this.conditionsList.Nodes.Clear();
            // The grid is emptied so it never keeps showing a condition of the previously selected
            // alert.
            this.conditionPropertyGrid.SelectedObject = null;

            if (alert == null)
            {
                conditionsList.EndUpdate();
                return;
            }

            // This guarantees a list at index 0, because the AND branch below reads
            // ConditionLists[0] directly.
            if (alert.Conditions.ConditionLists.Count == 0)
            {
                alert.Conditions.ConditionLists.Add(new ConditionList());
            }

            this.temporaryConditionList.Conditions.Clear();

            // More than one list is read as OR mode. Each list holds one condition, as written by
            // SaveCurrentAlert, so only the first condition of each list is shown.
            if (alert.Conditions.ConditionLists.Count > 1)
            {
                // The radio buttons have no change handler, so the checked one is only read later
                // by SaveCurrentAlert.
                this.orRadioButton.Checked = true;
                for (int i = 0; i < alert.Conditions.ConditionLists.Count; i++)
                {
                    if (alert.Conditions.ConditionLists[i].Conditions.Count > 0)
                    {
                        this.temporaryConditionList.Conditions.Add(alert.Conditions.ConditionLists[i].Conditions[0]);
                    }
                }
            }
            else
            {
                // With a single list the conditions are ANDed, and all of them are shown.
                this.andRadioButton.Checked = true;
                for (int i = 0; i < alert.Conditions.ConditionLists[0].Conditions.Count; i++)
                {
                    this.temporaryConditionList.Conditions.Add(alert.Conditions.ConditionLists[0].Conditions[i]);
                }
            }

            for (int i = 0; i < this.temporaryConditionList.Conditions.Count; i++)
            {
                TreeNode node = new TreeNode();
                // RemoveConditionButtonClick reads the wrapper's condition field to find this
                // entry in temporaryConditionList.
                ConditionWrapper wrapper = new ConditionWrapper(this.temporaryConditionList.Conditions[i]);
                node.Text = wrapper.ToString();
                node.Tag = wrapper;
                this.conditionsList.Nodes.Add(node);
            }

            // BeginUpdate and EndUpdate enclose the rebuild so the tree repaints only once. Every
            // return path must call EndUpdate.
            this.conditionsList.ExpandAll();
            conditionsList.EndUpdate();
        }

        void FillActions()
        {
            this.actionsList.BeginUpdate();
            this.actionsList.Nodes.Clear();
            // The action grid is emptied for the same reason as the condition grid in
            // FillConditions.
            this.actionPropertyGrid.SelectedObject = null;
            if (alert == null)
            {
                this.actionsList.EndUpdate();
                return;
            }
            Action action;
            // Actions are read straight from the alert, with no staging list.
            for (int i = 0; i < alert.ActionCount; i++)
            {
                action = alert.GetAction(i);
                TreeNode node = new TreeNode(action.ToString());
                // Action codes start at 1 and the image list starts at 0, so one is subtracted.
                // For example, code 4 (Coloring) shows image 3.
                node.ImageIndex = (int)action.GetActionCode() - COUNTER_CONST_1;
                node.SelectedImageIndex = (int)action.GetActionCode() - COUNTER_CONST_1;
                node.Tag = action;
                this.actionsList.Nodes.Add(node);
            }
            this.actionsList.EndUpdate();
        }

        #endregion Ctor

        #region Properties

        public List<Alert> GetAlerts
        {
            get
            {
                // This is the working list with all edits included, whatever the dialog result, so
                // the caller decides whether to keep it.
                return alerts;
            }
        }

        #endregion Properties

        #region Methods

        #region AlertsList events

        void AddAlertButtonClick(object sender, EventArgs e)
        {
            // The new alert is added to both the tree and the alerts list. Both must stay in the
            // same order, because OkButtonClick matches alerts[i] to Nodes[i].
            Alert alert = new Alert(null);
            // The name and the node text are set separately. Later renames update the node through
            // AlertPropertyGridPropertyValueChanged.
            alert.Name = "New trigger";
            TreeNode node = new TreeNode();
            node.Text = "New trigger";
            node.Tag = alert;
            this.alertsList.Nodes.Add(node);
            this.alerts.Add(alert);
            // Selecting the node raises AlertsListAfterSelect, which saves the previous alert,
            // loads this empty one and enables the editor buttons.
            this.alertsList.SelectedNode = node;
            this.alertPropertyGrid.Focus();
            // When help is inactive, ShowHelp returns at once.
            ShowHelp(COUNTER_CONST_2);
        }

        void RemoveAlertButtonClick(object sender, EventArgs e)
        {
            if (this.alertsList.SelectedNode != null)
            {
                // The alert is removed from the list before its node. Removing the node can move
                // the selection to another alert.
                this.alerts.Remove(this.alertsList.SelectedNode.Tag as Alert);
                this.alertsList.SelectedNode.Remove();
                // Once the last alert is gone, the editor is cleared and locked so that no
                // condition or action can be added without an alert.
                if (this.alertsList.Nodes.Count == 0)
                {
                    this.conditionsList.Nodes.Clear();
                    this.actionsList.Nodes.Clear();
                    this.alertPropertyGrid.SelectedObject = null;
                    this.conditionPropertyGrid.SelectedObject = null;
                    this.actionPropertyGrid.SelectedObject = null;
                    this.alert = null;
                    this.addActionButton.Enabled = false;
                    this.RemoveActionButton.Enabled = false;
                    this.addConditionButton.Enabled = false;
                    this.removeConditionButton.Enabled = false;
                }
            }
        }

        #endregion AlertList events

        #region AlertsList events

        void AddConditionButtonClick(object sender, EventArgs e)
        {
            // Passing nulls works because ConditionMenuClick reads neither argument. The add
            // button therefore always adds a single condition, never a group.
            this.ConditionMenuClick(null, null);
        }

        void RemoveConditionButtonClick(object sender, EventArgs e)
        {
            // With nothing selected, the click does nothing.
            if (this.conditionsList.SelectedNode != null)
            {
                // The condition is removed only from the temporary list. The alert is updated when
                // SaveCurrentAlert runs.
                this.temporaryConditionList.Conditions
                    .Remove(((ConditionWrapper)this.conditionsList.SelectedNode.Tag).condition);

                this.conditionsList.SelectedNode.Remove();
            }
        }

        void ConditionMenuClick(object sender, EventArgs e)
        {
            this.conditionsList.BeginUpdate();
            TreeNode node = new TreeNode();
            // The condition has only its default values until it is edited in the grid.
            Condition cond = new Condition();
            ConditionWrapper wrapper = new ConditionWrapper(cond);
            node.Text = wrapper.ToString();
            node.Tag = wrapper;
            // The new condition is added to the temporary list and not to the alert. It reaches
            // the alert through SaveCurrentAlert.
            this.temporaryConditionList.Conditions.Add(cond);
            // The new node is not selected, so the grid keeps showing whatever was selected
            // before.
            this.conditionsList.Nodes.Add(node);
            // Adding a condition moves the hints on to step 3, the actions.
            ShowHelp(COUNTER_CONST_3);
            this.conditionsList.EndUpdate();
        }

        void AddActionMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                this.addActionMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                // Error icons left by a failed Apply are cleared once the user adds an action.
                this.errorProvider.Clear();
                this.actionsList.BeginUpdate();
                // The action is created for the current alert and also added to it. The node Tag
                // keeps the same instance, so grid edits change the alert directly.
                Action action = Action.CreateActionByCode((int)e.ClickedItem.Tag, alert);
                TreeNode node = new TreeNode(action.ToString());
                node.ImageIndex = (int)action.GetActionCode() - COUNTER_CONST_1;
                node.SelectedImageIndex = (int)action.GetActionCode() - COUNTER_CONST_1;
                node.Tag = action;
                this.actionsList.Nodes.Add(node);
                alert.AddAction(action);
                // Selecting the node shows the new action in the grid through
                // ActionsListAfterSelect.
                this.actionsList.SelectedNode = node;
                this.actionsList.Focus();
                this.actionsList.EndUpdate();
                // Step 10 has no case in ShowHelp and falls to default, which ends the hints once
                // an action is added.
                ShowHelp(COUNTER_CONST_10);
            }
        }

        void RemoveActionButtonClick(object sender, EventArgs e)
        {
            if (this.actionsList.SelectedNode != null)
            {
                // Unlike conditions, actions are removed from the alert immediately.
                this.alert.RemoveAction(this.actionsList.SelectedNode.Tag as Action);
                this.actionsList.SelectedNode.Remove();
                // Once the last action is gone, the grid is cleared so it stops showing the
                // removed action.
                if (this.actionsList.Nodes.Count == 0)
                {
                    this.actionPropertyGrid.SelectedObject = null;
                }
            }
        }

        void AlertsListAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Error icons are cleared on every selection change. After a failed Apply, therefore,
            // only the icons of the last failing alert remain.
            this.errorProvider.Clear();
            if (this.alertsList.SelectedNode != null)
            {
                // The conditions of the alert that is being left are saved first.
                // temporaryConditionList is cleared and reloaded by FillConditions below.
                SaveCurrentAlert();

                // alert switches here, and every later call in this handler works on the newly
                // selected trigger.
                this.alert = (Alert)this.alertsList.SelectedNode.Tag;

                FillConditions();
                FillActions();

                // The alert grid edits the list entry itself, since the Tag is that object.
                this.alertPropertyGrid.SelectedObject = this.alert;

                // The editor buttons are disabled in the designer and enabled once an alert is
                // current. RemoveAlertButtonClick disables them again when the last alert goes.
                this.addActionButton.Enabled = true;
                this.RemoveActionButton.Enabled = true;
                this.addConditionButton.Enabled = true;
                this.removeConditionButton.Enabled = true;
                return;
            }
        }

        void AlertsListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete on the tree does the same as the minus button.
                this.RemoveAlertButtonClick(null, null);
            }
        }

        void AlertPropertyGridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // The alert's name or settings may have changed its ToString, so the node caption is
            // refreshed.
            this.alertsList.SelectedNode.Text = ((Alert)this.alertsList.SelectedNode.Tag).ToString();
        }

        #endregion AlertsList events

        #region ConditionsList evetns

        void ConditionsListAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.conditionsList.SelectedNode != null)
            {
                // For a condition node the Tag is a ConditionWrapper, and for a group node it is a
                // ConditionList. Either one is shown in the grid as it is.
                this.conditionPropertyGrid.SelectedObject = this.conditionsList.SelectedNode.Tag;
                return;
            }
            this.conditionPropertyGrid.SelectedObject = null;
        }

        void ConditionPropertyGridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // The grid is refreshed as well, because a change to one property can affect others
            // shown through the wrapper.
            this.conditionsList.SelectedNode.Text = ((ConditionWrapper)this.conditionsList.SelectedNode.Tag).ToString();
            this.conditionPropertyGrid.Refresh();
        }

        void ConditionsListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete on the tree does the same as the condition minus button.
                this.RemoveConditionButtonClick(null, null);
            }
        }

        #endregion ConditionsList evetns

        #region ActionsList events

        void AddActionButtonClick(object sender, EventArgs e)
        {
            // The menu opens at the button's top-left corner, and choosing an item runs
            // AddActionMenuItemClicked.
            this.addActionMenu.Show(this.addActionButton, 0, 0);
        }

        void AsctionPropertyGridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // The node caption follows the action's ToString after each edit.
            this.actionsList.SelectedNode.Text = ((Action)this.actionsList.SelectedNode.Tag).ToString();
        }
      
        void ConditionGroupMenuClick(object sender, EventArgs e)
        {
            // Without a current alert there is nowhere to put the group.
            if (this.alert == null)
            {
                return;
            }
            this.errorProvider.Clear();
            this.conditionsList.BeginUpdate();
            TreeNode node = new TreeNode();
            node.Text = "Condition Group";
            ConditionList condList = new ConditionList();
            node.Tag = condList;
            // A group is added to the alert's lists directly, not to the temporary list.
            // SaveCurrentAlert clears and rebuilds those lists.
            this.alert.Conditions.ConditionLists.Add(condList);
            this.conditionsList.Nodes.Add(node);
            this.conditionsList.Refresh();
            this.conditionsList.SelectedNode = node;
            this.conditionsList.Focus();
            this.conditionsList.EndUpdate();

            // Like adding a single condition, adding a group advances the hints to step 3.
            ShowHelp(COUNTER_CONST_3);
        }

        void ActionsListAfterSelect(object sender, TreeViewEventArgs e)
        {
            // A null selection leaves the grid unchanged.
            if (this.actionsList.SelectedNode != null)
            {
                this.actionPropertyGrid.SelectedObject = this.actionsList.SelectedNode.Tag;
            }
        }

        void ActionsListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete on the tree does the same as the action minus button.
                this.RemoveActionButtonClick(null, null);
            }
        }

        #endregion ActionList events

        /// <summary>
        /// This rebuilds the alert's condition lists from the temporary list. In OR mode each
        /// condition gets its own list, so three conditions become three one-item lists. In AND
        /// mode all conditions go into one list.
        /// </summary>
        void SaveCurrentAlert()
        {
            if (this.alert == null)
            {
                return;
            }

            // The alert's lists are replaced, not merged.
            this.alert.Conditions.ConditionLists.Clear();

            // The radio buttons are read at save time. A mode change therefore applies to the
            // alert being left when another alert is selected.
            if (this.orRadioButton.Checked)
            {
                for (int i = 0; i < this.temporaryConditionList.Conditions.Count; i++)
                {
                    ConditionList condList = new ConditionList();
                    condList.Conditions.Add(this.temporaryConditionList.Conditions[i]);
                    this.alert.Conditions.ConditionLists.Add(condList);
                }
            }
            else
            {
                ConditionList condList = new ConditionList();
                for (int i = 0; i < this.temporaryConditionList.Conditions.Count; i++)
                {
                    condList.Conditions.Add(this.temporaryConditionList.Conditions[i]);
                }
                // An empty AND list is not stored. An alert with no conditions therefore ends with
                // zero lists in either mode, which OkButtonClick rejects.
                if (condList.Conditions.Count > 0)
                {
                    this.alert.Conditions.ConditionLists.Add(condList);
                }
            }
        }

        void OkButtonClick(object sender, EventArgs e)
        {
            // Records whether any alert failed, so that every alert is checked before deciding.
            bool error = false;

            // The alert being edited is saved first so the check below sees its latest conditions.
            SaveCurrentAlert();

            for (int i = 0; i < alerts.Count; i++)
            {
                // An empty condition set and an empty action list each fail the check.
                if (this.alerts[i].Conditions.ConditionLists.Count == 0
                    || this.alerts[i].ActionCount == 0)
                {
                    error = true;
                    // Selecting the node reloads the trees through AlertsListAfterSelect. The node
                    // counts checked next therefore belong to this alert. The last failing alert
                    // is the one left selected.
                    this.alertsList.SelectedNode = this.alertsList.Nodes[i];

                    // A failing alert may lack only one of the two, so each label gets its icon
                    // only when its own tree is empty.
                    if (conditionsList.Nodes.Count == 0)
                    {
                        errorProvider.SetError(conditionsLabel
                            , "Trigger without conditions will never be executed!");
                    }
                    if (actionsList.Nodes.Count == 0)
                    {
                        errorProvider.SetError(actionLabel
                            , "Trigger without actions will never be executed!");
                    }
                }
            }

            if (error)
            {
                return;
            }
            // Setting DialogResult closes the modal dialog. On error the dialog stays open.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Bound to the Opened event of the condition menu, but it does nothing.
        /// </summary>
        void AddActionMenuStripOpened(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The hint animation runs as a cycle. For 5 ticks the text is held dark. It then lightens
        /// by colorStep each tick until another step would pass 255. It then darkens until red
        /// drops below 160, and the cycle restarts.
        /// </summary>
        void WorkTimerTick(object sender, EventArgs e)
        {
            if (showMessage)
            {
                // The hold lasts until counter reaches 5, which is five ticks, or about half a
                // second at the default interval.
                if (this.counter < COUNTER_CONST_5)
                {
                    this.counter += COUNTER_CONST_1;
                }
                else
                {
                    // For example, Silver (192) goes to 217, then 242. Since 242+25 would exceed
                    // 255, the fade reverses.
                    if (this.helpLabel.ForeColor.R + this.colorStep > COUNTER_CONST_255)
                    {
                        // Switching to darkening and resetting counter makes the next light phase
                        // hold again before it lightens.
                        showMessage = false;
                        this.counter = 0;
                    }
                    else
                    {
                        this.helpLabel.ForeColor = Color.FromArgb(this.helpLabel.ForeColor.R + this.colorStep
                            , this.helpLabel.ForeColor.G + this.colorStep, this.helpLabel.ForeColor.B + this.colorStep);
                        if (this.selectedButton != null)
                        {
                            // The highlighted button flashes by stepping only its red channel down
                            // toward 200, then resets to the control colour.
                            if (this.selectedButton.BackColor.R - this.colorStep > COUNTER_CONST_200)
                            {
                                // For example, a red of 255 goes to 230 and then 205. The next
                                // step to 180 would not exceed 200, so the button returns to the
                                // control colour.
                                this.selectedButton.BackColor = Color.FromArgb(this.selectedButton.BackColor.R - this.colorStep
                                    , (int)this.selectedButton.BackColor.G, (int)this.selectedButton.BackColor.B);
                            }
                            else
                            {
                                this.selectedButton.BackColor = Color.FromKnownColor(KnownColor.Control);
                            }
                        }
                    }
                }
            }
            else
            {
                // Starting from 242, the text darkens to 217, 192, 167 and 142. Since 142 is below
                // 160, the next tick turns back to holding and lightening.
                if (this.helpLabel.ForeColor.R < COUNTER_CONST_160)
                {
                    showMessage = true;
                }
                else
                {
                    // All three channels move together, so the grey text stays grey.
                    this.helpLabel.ForeColor = Color.FromArgb(this.helpLabel.ForeColor.R - this.colorStep
                        , this.helpLabel.ForeColor.G - this.colorStep, this.helpLabel.ForeColor.B - this.colorStep);
                    if (this.selectedButton != null)
                    {
                        // While the text darkens, the button's red channel rises, capped at 255.
                        if (this.selectedButton.BackColor.R + this.colorStep < COUNTER_CONST_255)
                        {
                            this.selectedButton.BackColor = Color.FromArgb(this.selectedButton.BackColor.R + this.colorStep
                                , (int)this.selectedButton.BackColor.G, (int)this.selectedButton.BackColor.B);
                        }
                        else
                        {
                            this.selectedButton.BackColor = Color.FromArgb(COUNTER_CONST_255, (int)this.selectedButton.BackColor.G, (int)this.selectedButton.BackColor.B);
                        }
                    }
                }
            }
        }

        void ShowHelp(int step)
        {
            // Hints are active only after alert_Created(true), which PopulateAlerts calls when
            // there are no alerts.
            if (!helpActive)
            {
                return;
            }
            switch (step)
            {
                case 1:
                    // The panel is moved next to the button that this step points at. Step 1 is
                    // beside the trigger list, step 2 beside conditions, and step 3 beside
                    // actions.
                    this.entryPanel.Bounds = new Rectangle(COUNTER_CONST_22, COUNTER_CONST_42, COUNTER_CONST_242, COUNTER_CONST_80);
                    // The step number is appended to the localized word for step.
                    this.stepLabel.Text = Resources.getResource("triggerManager.step") + " 1";
                    this.helpLabel.Text = Resources.getResource("triggerManager.tip1");
                    ShowStepButton(this.addAlertButton);
                    break;
                case 2:
                    // Step 2 sits beside the conditions and is a little taller than step 1, at 96
                    // pixels instead of 80.
                    this.entryPanel.Bounds = new Rectangle(COUNTER_CONST_22, COUNTER_CONST_195, COUNTER_CONST_242, COUNTER_CONST_96);
                    this.stepLabel.Text = Resources.getResource("triggerManager.step") + " 2";
                    this.helpLabel.Text = Resources.getResource("triggerManager.tip2");
                    ShowStepButton(this.addConditionButton);
                    break;
                case 3:
                    // Step 3 is narrower than the others, at 200 pixels instead of 242.
                    this.entryPanel.Bounds = new Rectangle(COUNTER_CONST_22, COUNTER_CONST_430, COUNTER_CONST_200, COUNTER_CONST_80);
                    this.stepLabel.Text = Resources.getResource("triggerManager.step") + " 3";
                    this.helpLabel.Text = Resources.getResource("triggerManager.tip3");
                    ShowStepButton(this.addActionButton);
                    break;
                // Any other step ends the hints and hides the panel.
                default:
                    // Turning hints off also hides the panel, stops the timer and restores the
                    // flashing button.
                    alert_Created(false);
                    break;

            }
        }

        /// <summary>
        /// This switches the whole hint system together: the panel, the animation timer and the
        /// flag that ShowHelp checks.
        /// </summary>
        void alert_Created(bool created)
        {
            // One flag drives the panel, the timer and helpActive, so the three always agree.
            this.entryPanel.Visible = created;
            workTimer.Enabled = created;
            this.helpActive = created;
            if (!created)
            {
                // The flashing button goes back to normal when the hints end.
                ShowStepButton(null);
            }
        }

        void ShowStepButton(Button button)
        {
            // The previous button's colour is restored before the next one is highlighted, so only
            // one button is ever tinted.
            if (selectedButton != null)
            {
                this.selectedButton.BackColor = Color.FromKnownColor(KnownColor.Control);
            }
            // Passing null stops the flashing without choosing a new button.
            this.selectedButton = button;
        }

        #endregion Methods

        #region fields

        /// <summary>
        /// The constants are named after their values and reused in unrelated roles. For example, 1
        /// is a hint step, a counter increment and the offset from action code to image index,
        /// while 242 is a panel width.
        /// </summary>
        const int COUNTER_CONST_1 = 1;
        const int COUNTER_CONST_10 = 10;
        const int COUNTER_CONST_160 = 160;
        const int COUNTER_CONST_195 = 195;
        const int COUNTER_CONST_2 = 2;
        const int COUNTER_CONST_200 = 200;
        const int COUNTER_CONST_22 = 22;
        const int COUNTER_CONST_242 = 242;
        const int COUNTER_CONST_255 = 255;
        const int COUNTER_CONST_3 = 3;
        const int COUNTER_CONST_42 = 42;
        const int COUNTER_CONST_430 = 430;
        const int COUNTER_CONST_5 = 5;
        const int COUNTER_CONST_80 = 80;
        const int COUNTER_CONST_96 = 96;

        #endregion fields
    }
}
