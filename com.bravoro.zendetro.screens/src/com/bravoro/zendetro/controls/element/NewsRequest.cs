/*
 * A WinForms control that gathers news search criteria and hands the results back through the
 * ReceiveNews event. The criteria are a date span (from a preset radio button or a free range),
 * plus optional priority, source, symbol and keywords. searchButton_Click packs them into a
 * Hashtable and queues RequestNews on a worker thread. RequestNews sends the table and passes it
 * to ReceiveNewsRsp, which moves back to the UI thread. There, cached news that passes CheckNews
 * is merged with any "resultNewsList" in the table. The cache constructor must be used: only it
 * sets multiDataCache and symbolLookup, which the search and the filter read.
 */
namespace com.bravoro.zendetro.controls.element {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using System.ComponentModel;

	using com.bravoro.zendetro;
	using com.bravoro.zendetro.gui.element;
	using com.bravoro.zendetro.commons.connection;
	using com.bravoro.zendetro.cache;
	using com.bravoro.zendetro.util;

	public class NewsRequest : UserControl {
		#region Instance Variables

		/// <summary>
		/// Inverted flag: true makes CheckButtonState hide the advanced panel, false shows it. The
		/// link handler flips it on each click.
		/// </summary>
		private bool expendedControls = true;
		private ComboBox priorityCombo;
		private GroupBox otherCriteriaPanel;
		private TableLayoutPanel otherCriteriaLayout;
		private Label label1;
		private TextBox subjectTextBox;
		private CheckBox searchInContentCheckBox;
		private Label symbolLabel;
		private IContainer components;
		private GroupBox dateCoveragePanel;
		private Label sourceLabel;
		private TextBox sourceTextBox;
		private TableLayoutPanel dateCoverageLayout;
		private Label beginLabel;
		private RadioButton rangeRadioButton;
		private DateTimePicker endDatePicker;
		private Button searchButton;
		private RadioButton dailyRadioButton;
		private RadioButton inceptionTDRadionButton;
		private RadioButton yeraTDRadioButton;
		private RadioButton mounthTDRadionButton;
		private Label endLabel;
		private LinkLabel linkLabel1;
		private DateTimePicker beginDatePicker;
		private Label PriorityLabel;

		/// <summary>
		/// Both of these are assigned only in the cache constructor. Populate checks symbolLookup
		/// for null, but searchButton_Click and CheckNews read it directly.
		/// </summary>
		private MultiDataCache multiDataCache;
		private Lookup symbolLookup;
		/// <summary>
		/// Receives the height the control wants, 107 or 200, from CheckButtonState through
		/// FireSetSize.
		/// </summary>
		private SizeChangeHandler OnSetSizeSink;
		private ReceiveNewsHandler ReceiveNewsSink;
		/// <summary>
		/// Only the managed path (disposing true) releases the designer container; both paths then
		/// reach the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Form Designer Generated Code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.otherCriteriaPanel = new GroupBox();
			this.otherCriteriaLayout = new TableLayoutPanel();
			this.label1 = new Label();
			this.subjectTextBox = new TextBox();
			this.searchInContentCheckBox = new CheckBox();
			this.symbolLabel = new Label();
			this.priorityCombo = new ComboBox();
			this.sourceLabel = new Label();
			this.sourceTextBox = new TextBox();
			this.PriorityLabel = new Label();
			this.dateCoveragePanel = new GroupBox();
			this.dateCoverageLayout = new TableLayoutPanel();
			this.endLabel = new Label();
			this.rangeRadioButton = new RadioButton();
			this.endDatePicker = new DateTimePicker();
			this.searchButton = new Button();
			this.dailyRadioButton = new RadioButton();
			this.mounthTDRadionButton = new RadioButton();
			this.inceptionTDRadionButton = new RadioButton();
			this.yeraTDRadioButton = new RadioButton();
			this.beginLabel = new Label();
			this.linkLabel1 = new LinkLabel();
			this.beginDatePicker = new DateTimePicker();
			this.otherCriteriaPanel.SuspendLayout();
			this.otherCriteriaLayout.SuspendLayout();
			this.dateCoveragePanel.SuspendLayout();
			this.dateCoverageLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// otherCriteriaPanel
			// 
			this.otherCriteriaPanel.Controls.Add((Control) this.otherCriteriaLayout);
			this.otherCriteriaPanel.Dock = DockStyle.Top;
			this.otherCriteriaPanel.ForeColor = Color.MediumBlue;
			this.otherCriteriaPanel.Location = new Point(0, 82);
			this.otherCriteriaPanel.Margin = new Padding(0);
			this.otherCriteriaPanel.MinimumSize = new Size(340, 0);
			this.otherCriteriaPanel.Name = "otherCriteriaPanel";
			this.otherCriteriaPanel.Padding = new Padding(2, 0, 2, 2);
			this.otherCriteriaPanel.Size = new Size(553, 82);
			this.otherCriteriaPanel.TabIndex = 16;
			this.otherCriteriaPanel.TabStop = false;
			this.otherCriteriaPanel.Visible = false;
			this.otherCriteriaPanel.Resize += new EventHandler(groupBox3_Resize);
			// 
			// otherCriteriaLayout
			// 
			this.otherCriteriaLayout.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.otherCriteriaLayout.ColumnCount = 3;
			this.otherCriteriaLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
			this.otherCriteriaLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.otherCriteriaLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
			this.otherCriteriaLayout.Controls.Add((Control) this.label1, 0, 2);
			this.otherCriteriaLayout.Controls.Add((Control) this.subjectTextBox, 1, 2);
			this.otherCriteriaLayout.Controls.Add((Control) this.searchInContentCheckBox, 2, 2);
			this.otherCriteriaLayout.Controls.Add((Control) this.symbolLabel, 2, 0);
			this.otherCriteriaLayout.Controls.Add((Control) this.priorityCombo, 0, 1);
			this.otherCriteriaLayout.Controls.Add((Control) this.sourceLabel, 1, 0);
			this.otherCriteriaLayout.Controls.Add((Control) this.sourceTextBox, 1, 1);
			this.otherCriteriaLayout.Controls.Add((Control) this.PriorityLabel, 0, 0);
			this.otherCriteriaLayout.Location = new Point(2, 9);
			this.otherCriteriaLayout.Name = "otherCriteriaLayout";
			this.otherCriteriaLayout.RowCount = 3;
			this.otherCriteriaLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 32F));
			this.otherCriteriaLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 34F));
			this.otherCriteriaLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 34F));
			this.otherCriteriaLayout.Size = new Size(549, 71);
			this.otherCriteriaLayout.TabIndex = 18;
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.label1.AutoEllipsis = true;
			this.label1.ForeColor = SystemColors.ControlText;
			this.label1.Location = new Point(3, 46);
			this.label1.Name = "label1";
			this.label1.Size = new Size(69, 25);
			this.label1.TabIndex = 19;
			this.label1.Text = "Keywords:";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// subjectTextBox
			// 
			this.subjectTextBox.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.subjectTextBox.Location = new Point(80, 47);
			this.subjectTextBox.Margin = new Padding(5, 1, 5, 0);
			this.subjectTextBox.Name = "subjectTextBox";
			this.subjectTextBox.Size = new Size(314, 20);
			this.subjectTextBox.TabIndex = 20;
			// 
			// searchInContentCheckBox
			// 
			this.searchInContentCheckBox.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.searchInContentCheckBox.AutoSize = true;
			this.searchInContentCheckBox.ForeColor = SystemColors.ControlText;
			this.searchInContentCheckBox.Location = new Point(404, 47);
			this.searchInContentCheckBox.Margin = new Padding(5, 1, 3, 0);
			this.searchInContentCheckBox.Name = "searchInContentCheckBox";
			this.searchInContentCheckBox.Padding = new Padding(1, 0, 0, 0);
			this.searchInContentCheckBox.Size = new Size(142, 24);
			this.searchInContentCheckBox.TabIndex = 21;
			this.searchInContentCheckBox.Text = "Search in content";
			this.searchInContentCheckBox.UseVisualStyleBackColor = true;
			// 
			// symbolLabel
			// 
			this.symbolLabel.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.symbolLabel.AutoEllipsis = true;
			this.symbolLabel.ForeColor = SystemColors.ControlText;
			this.symbolLabel.Location = new Point(402, 0);
			this.symbolLabel.Name = "symbolLabel";
			this.symbolLabel.Size = new Size(144, 22);
			this.symbolLabel.TabIndex = 17;
			this.symbolLabel.Text = "Symbol:";
			this.symbolLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// priorityCombo
			// 
			this.priorityCombo.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top
						| AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.priorityCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.priorityCombo.FormattingEnabled = true;
			this.priorityCombo.Items.AddRange(new Object[] {
            "All",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
			this.priorityCombo.Location = new Point(3, 23);
			this.priorityCombo.Margin = new Padding(3, 1, 4, 0);
			this.priorityCombo.MaxDropDownItems = 10;
			this.priorityCombo.Name = "priorityCombo";
			this.priorityCombo.Size = new Size(68, 21);
			this.priorityCombo.TabIndex = 18;
			// 
			// sourceLabel
			// 
			this.sourceLabel.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.sourceLabel.AutoEllipsis = true;
			this.sourceLabel.ForeColor = SystemColors.ControlText;
			this.sourceLabel.Location = new Point(78, 0);
			this.sourceLabel.Name = "sourceLabel";
			this.sourceLabel.Size = new Size(318, 22);
			this.sourceLabel.TabIndex = 10;
			this.sourceLabel.Text = "Source:";
			this.sourceLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// sourceTextBox
			// 
			this.sourceTextBox.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.sourceTextBox.Location = new Point(80, 23);
			this.sourceTextBox.Margin = new Padding(5, 1, 5, 0);
			this.sourceTextBox.Name = "sourceTextBox";
			this.sourceTextBox.Size = new Size(314, 20);
			this.sourceTextBox.TabIndex = 15;
			// 
			// PriorityLabel
			// 
			this.PriorityLabel.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.PriorityLabel.AutoEllipsis = true;
			this.PriorityLabel.ForeColor = SystemColors.ControlText;
			this.PriorityLabel.Location = new Point(3, 0);
			this.PriorityLabel.Name = "PriorityLabel";
			this.PriorityLabel.Size = new Size(69, 22);
			this.PriorityLabel.TabIndex = 8;
			this.PriorityLabel.Text = "Priority:";
			this.PriorityLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// dateCoveragePanel
			// 
			this.dateCoveragePanel.Controls.Add((Control) this.dateCoverageLayout);
			this.dateCoveragePanel.Dock = DockStyle.Top;
			this.dateCoveragePanel.ForeColor = Color.MediumBlue;
			this.dateCoveragePanel.Location = new Point(0, 0);
			this.dateCoveragePanel.Margin = new Padding(0);
			this.dateCoveragePanel.MinimumSize = new Size(340, 0);
			this.dateCoveragePanel.Name = "dateCoveragePanel";
			this.dateCoveragePanel.Padding = new Padding(4, 0, 2, 2);
			this.dateCoveragePanel.Size = new Size(553, 82);
			this.dateCoveragePanel.TabIndex = 15;
			this.dateCoveragePanel.TabStop = false;
			this.dateCoveragePanel.Enter += new EventHandler(this.NewsRequest_Enter);
			// 
			// dateCoverageLayout
			// 
			this.dateCoverageLayout.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.dateCoverageLayout.ColumnCount = 4;
			this.dateCoverageLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
			this.dateCoverageLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
			this.dateCoverageLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
			this.dateCoverageLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
			this.dateCoverageLayout.Controls.Add((Control) this.endLabel, 2, 0);
			this.dateCoverageLayout.Controls.Add((Control) this.rangeRadioButton, 1, 1);
			this.dateCoverageLayout.Controls.Add((Control) this.endDatePicker, 3, 1);
			this.dateCoverageLayout.Controls.Add((Control) this.searchButton, 3, 2);
			this.dateCoverageLayout.Controls.Add((Control) this.dailyRadioButton, 0, 0);
			this.dateCoverageLayout.Controls.Add((Control) this.mounthTDRadionButton, 0, 1);
			this.dateCoverageLayout.Controls.Add((Control) this.inceptionTDRadionButton, 1, 0);
			this.dateCoverageLayout.Controls.Add((Control) this.yeraTDRadioButton, 0, 2);
			this.dateCoverageLayout.Controls.Add((Control) this.beginLabel, 2, 1);
			this.dateCoverageLayout.Controls.Add((Control) this.linkLabel1, 1, 2);
			this.dateCoverageLayout.Controls.Add((Control) this.beginDatePicker, 3, 0);
			this.dateCoverageLayout.Location = new Point(3, 9);
			this.dateCoverageLayout.Name = "tableLayoutPanel2";
			this.dateCoverageLayout.RowCount = 3;
			this.dateCoverageLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33F));
			this.dateCoverageLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 33F));
			this.dateCoverageLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 34F));
			this.dateCoverageLayout.Size = new Size(545, 70);
			this.dateCoverageLayout.TabIndex = 9;
			// 
			// endLabel
			// 
			this.endLabel.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.endLabel.AutoEllipsis = true;
			this.endLabel.ForeColor = Color.FromArgb(0, 0, 192);
			this.endLabel.Location = new Point(306, 0);
			this.endLabel.Margin = new Padding(0);
			this.endLabel.Name = "beginLabel";
			this.endLabel.Size = new Size(35, 23);
			this.endLabel.TabIndex = 5;
			this.endLabel.Text = "From:";
			this.endLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// rangeRadioButton
			// 
			this.rangeRadioButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.rangeRadioButton.AutoEllipsis = true;
			this.rangeRadioButton.Checked = true;
			this.rangeRadioButton.ForeColor = SystemColors.ControlText;
			this.rangeRadioButton.Location = new Point(153, 23);
			this.rangeRadioButton.Margin = new Padding(0);
			this.rangeRadioButton.Name = "rangeRadioButton";
			this.rangeRadioButton.Size = new Size(153, 23);
			this.rangeRadioButton.TabIndex = 0;
			this.rangeRadioButton.TabStop = true;
			this.rangeRadioButton.Text = "Range";
			this.rangeRadioButton.Click += new EventHandler(this.rangeRadioButton_Click);
			this.rangeRadioButton.CheckedChanged += new EventHandler(this.rangeRadioButton_CheckedChanged);
			// 
			// endDatePicker
			// 
			this.endDatePicker.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.endDatePicker.CustomFormat = "ddMMMMyyyy  /  HH:mm:ss";
			this.endDatePicker.Format = DateTimePickerFormat.Custom;
			this.endDatePicker.Location = new Point(341, 25);
			this.endDatePicker.Margin = new Padding(0, 2, 4, 0);
			this.endDatePicker.Name = "endDatePicker";
			this.endDatePicker.Size = new Size(200, 20);
			this.endDatePicker.TabIndex = 8;
			// 
			// searchButton
			// 
			this.searchButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left) 
						| AnchorStyles.Right));
			this.searchButton.AutoEllipsis = true;
			this.searchButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.searchButton.ForeColor = SystemColors.ControlText;
			this.searchButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.searchButton.Location = new Point(341, 48);
			this.searchButton.Margin = new Padding(0, 2, 4, 2);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new Size(200, 20);
			this.searchButton.TabIndex = 15;
			this.searchButton.Text = "Search";
			this.searchButton.UseVisualStyleBackColor = true;
			this.searchButton.Click += new EventHandler(this.searchButton_Click);
			// 
			// dailyRadioButton
			// 
			this.dailyRadioButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.dailyRadioButton.AutoEllipsis = true;
			this.dailyRadioButton.Checked = true;
			this.dailyRadioButton.ForeColor = SystemColors.ControlText;
			this.dailyRadioButton.Location = new Point(3, 0);
			this.dailyRadioButton.Margin = new Padding(3, 0, 0, 0);
			this.dailyRadioButton.Name = "dailyRadioButton";
			this.dailyRadioButton.Size = new Size(150, 23);
			this.dailyRadioButton.TabIndex = 1;
			this.dailyRadioButton.TabStop = true;
			this.dailyRadioButton.Text = "Daily";
			this.dailyRadioButton.CheckedChanged += new EventHandler(this.dailyRadioButton_CheckedChanged);
			// 
			// mounthTDRadionButton
			// 
			this.mounthTDRadionButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.mounthTDRadionButton.AutoEllipsis = true;
			this.mounthTDRadionButton.ForeColor = SystemColors.ControlText;
			this.mounthTDRadionButton.Location = new Point(3, 23);
			this.mounthTDRadionButton.Margin = new Padding(3, 0, 0, 0);
			this.mounthTDRadionButton.Name = "mounthTDRadionButton";
			this.mounthTDRadionButton.Size = new Size(150, 23);
			this.mounthTDRadionButton.TabIndex = 2;
			this.mounthTDRadionButton.Text = "Month-to-date";
			this.mounthTDRadionButton.CheckedChanged += new EventHandler(this.mounthTDRadionButton_CheckedChanged);
			// 
			// inceptionTDRadionButton
			// 
			this.inceptionTDRadionButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.inceptionTDRadionButton.AutoEllipsis = true;
			this.inceptionTDRadionButton.ForeColor = SystemColors.ControlText;
			this.inceptionTDRadionButton.Location = new Point(153, 0);
			this.inceptionTDRadionButton.Margin = new Padding(0);
			this.inceptionTDRadionButton.Name = "inceptionTDRadionButton";
			this.inceptionTDRadionButton.Size = new Size(153, 23);
			this.inceptionTDRadionButton.TabIndex = 4;
			this.inceptionTDRadionButton.Text = "Inception-to-date";
			this.inceptionTDRadionButton.CheckedChanged += new EventHandler(this.inceptionTDRadionButton_CheckedChanged);
			// 
			// yeraTDRadioButton
			// 
			this.yeraTDRadioButton.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.yeraTDRadioButton.AutoEllipsis = true;
			this.yeraTDRadioButton.ForeColor = SystemColors.ControlText;
			this.yeraTDRadioButton.Location = new Point(3, 46);
			this.yeraTDRadioButton.Margin = new Padding(3, 0, 0, 0);
			this.yeraTDRadioButton.Name = "yeraTDRadioButton";
			this.yeraTDRadioButton.Size = new Size(150, 24);
			this.yeraTDRadioButton.TabIndex = 3;
			this.yeraTDRadioButton.Text = "Years-to-date";
			this.yeraTDRadioButton.CheckedChanged += new EventHandler(this.yeraTDRadioButton_CheckedChanged);
			// 
			// beginLabel
			// 
			this.beginLabel.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.beginLabel.AutoEllipsis = true;
			this.beginLabel.ForeColor = Color.FromArgb(0, 0, 192);
			this.beginLabel.Location = new Point(306, 23);
			this.beginLabel.Margin = new Padding(0, 0, 3, 0);
			this.beginLabel.Name = "endLabel";
			this.beginLabel.Size = new Size(32, 23);
			this.beginLabel.TabIndex = 6;
			this.beginLabel.Text = "To:";
			this.beginLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// linkLabel1
			// 
			this.linkLabel1.ActiveLinkColor = Color.Blue;
			this.linkLabel1.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.linkLabel1.ForeColor = Color.GhostWhite;
			this.linkLabel1.LinkColor = Color.Gray;
			this.linkLabel1.Location = new Point(153, 46);
			this.linkLabel1.Margin = new Padding(0);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new Size(153, 24);
			this.linkLabel1.TabIndex = 16;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Show advanced criterias";
			this.linkLabel1.TextAlign = ContentAlignment.MiddleCenter;
			this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link);
			// 
			// beginDatePicker
			// 
			this.beginDatePicker.Anchor = (System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.beginDatePicker.CustomFormat = "ddMMMMyyyy  /  HH:mm:ss";
			this.beginDatePicker.Format = DateTimePickerFormat.Custom;
			this.beginDatePicker.Location = new Point(341, 3);
			this.beginDatePicker.Margin = new Padding(0, 3, 4, 0);
			this.beginDatePicker.Name = "beginDatePicker";
			this.beginDatePicker.Size = new Size(200, 20);
			this.beginDatePicker.TabIndex = 7;
			// 
			// NewsRequest
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add((Control) this.otherCriteriaPanel);
			this.Controls.Add((Control) this.dateCoveragePanel);
			this.Margin = new Padding(0);
			this.Name = "NewsRequest";
			this.Size = new Size(553, 241);
			this.otherCriteriaPanel.ResumeLayout(false);
			this.otherCriteriaLayout.ResumeLayout(false);
			this.otherCriteriaLayout.PerformLayout();
			this.dateCoveragePanel.ResumeLayout(false);
			this.dateCoverageLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion
		/// <summary> 
		/// Empty constructor
		/// </summary>
		public NewsRequest() {
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			// Add any constructor code after InitializeComponent call
			dailyRadioButton_CheckedChanged(this.dailyRadioButton, null); //by default Current Day is selected
			// Index 0 is "All", which searchButton_Click and CheckNews treat as no priority
			// filter.
			priorityCombo.SelectedIndex = 0; //by default all priorities are selected
			// With automatic scaling off, the designer sizes stay as laid out when the 11-pixel
			// font below replaces the design font.
			this.AutoScaleMode = AutoScaleMode.None;
			
			//I need to set the font for all controls at run time, so it's the same I use at design time
			Font appliedFont = new Font("Microsoft Sans Serif",11, GraphicsUnit.Pixel);
			
			// Each child also gets the font directly. searchButton has its own designer font, and
			// a font set directly on a control is not inherited from its parent.
			this.Font = appliedFont;
			dailyRadioButton.Font = appliedFont;
			mounthTDRadionButton.Font = appliedFont;
			yeraTDRadioButton.Font =appliedFont;
			inceptionTDRadionButton.Font = appliedFont;
			rangeRadioButton.Font = appliedFont;

			linkLabel1.Font = appliedFont;
			endLabel.Font = appliedFont;

			beginLabel.Font = appliedFont;
			beginDatePicker.Font = appliedFont;
			endDatePicker.Font = appliedFont;

			searchButton.Font = appliedFont;

			PriorityLabel.Font = appliedFont;
			 sourceLabel.Font = appliedFont;
			symbolLabel.Font = appliedFont;
			 priorityCombo.Font = appliedFont;
			sourceTextBox.Font = appliedFont;

			label1.Font = appliedFont;
			subjectTextBox.Font = appliedFont;

			searchInContentCheckBox.Font = appliedFont;
		}

		/// <summary> 
		/// Creates the control bound to the given data cache
		/// </summary>
		public NewsRequest(MultiDataCache cache) : this() {
			// Calls the parameterless constructor first, so the designer controls and the daily
			// preset exist before the lookup is added.
			multiDataCache = cache;
			symbolLookup = new Lookup();
			symbolLookup.LookupStyle = LookupStyle.Symbols;
			symbolLookup.AddAll = true;
			symbolLookup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			
			symbolLookup.SelectedItemsChange += new StringHandler(symbolLookup_SelectedItemsChanged);
			symbolLookup.Margin = new Padding(4,0,5,0);

			// Column 2, row 1 is the empty cell under the "Symbol:" caption.
			otherCriteriaLayout.Controls.Add(symbolLookup, 2, 1);

			// The control starts collapsed: advanced panel hidden and date panel filling the
			// control, matching expendedControls being true.
			expendedControls = true;
			otherCriteriaPanel.Visible = false;
			dateCoveragePanel.Dock = DockStyle.Fill;
			// Replaces the designer texts with resource strings. The search button's caption key
			// "news.title" is also restored by ReceiveNewsRsp after each search.
			ChangeLanguage();
		}
		#region Represents the localization functionality

		/// <summary>
		/// Reffers to all controls which are affected 
		/// by the language translation functionality; The text displayed by these controls
		/// are translated in a selected language
		/// </summary>
		private void ChangeLanguage() {
			// endLabel sits beside beginDatePicker and beginLabel beside endDatePicker, so
			// "news.from" captions the start picker and "news.till" the end picker.
			rangeRadioButton.Text = Resources.getResource("news.range");
			dailyRadioButton.Text = Resources.getResource("news.daily");
			mounthTDRadionButton.Text = Resources.getResource("news.monthToDate");
			yeraTDRadioButton.Text = Resources.getResource("news.yearToDate");
			inceptionTDRadionButton.Text = Resources.getResource("news.sinceInception");
			endLabel.Text = Resources.getResource("news.from");

			beginLabel.Text = Resources.getResource("news.till");
			linkLabel1.Text = Resources.getResource("news.showAdvancedCriterias");

			symbolLabel.Text = Resources.getResource("news.symbol");
			PriorityLabel.Text = Resources.getResource("news.priority");
			sourceLabel.Text = Resources.getResource("news.source");

			searchButton.Text = Resources.getResource("news.title");

			label1.Text = Resources.getResource("news.keywords");
			searchInContentCheckBox.Text = Resources.getResource("news.SearchInContent");
		}
		#endregion

		/// <summary>
		/// Does nothing unless the cache constructor was used. It replaces the lookup's items with
		/// the sorted instrument names and passes "All", the value the filters compare
		/// SelectedItems against.
		/// </summary>
		public void Populate() {
			if(symbolLookup != null) {
				String[] instrumentsname = multiDataCache.getSortedInstrumNames();
				symbolLookup.AddItemsWithClear(instrumentsname, true, "All");
			}
		}

		/// <summary>
		/// Handlers are kept in private delegates so FireSetSize and ReceiveNewsRsp can call them
		/// directly.
		/// </summary>
		public event SizeChangeHandler OnSetSize {
			add {
				OnSetSizeSink += value;
			}
			remove {
				OnSetSizeSink -= value;
			}
		}

		public event ReceiveNewsHandler ReceiveNews {
			add {
				ReceiveNewsSink += value;
			}
			remove {
				ReceiveNewsSink -= value;
			}
		}

		/// <summary>
		/// Every caller shown passes width 0, so only the height carries information.
		/// </summary>
		private void FireSetSize(Size size) {
			if(OnSetSizeSink != null) {
				OnSetSizeSink(size);
			}
		}

		private void NewsRequest_Enter(object sender, EventArgs e) {
		}

		/// <summary>
		/// Date coverage was selected
		/// </summary>
		private void dailyRadioButton_CheckedChanged(Object sender, EventArgs e) {
			// Range is cleared even when this event reports an uncheck. The constructor calls this
			// with a null EventArgs, which is harmless because e is not read. The start picker and
			// its caption are disabled so the preset cannot be edited, while the end picker stays
			// editable.
			rangeRadioButton.Checked = false;
			RadioButton rBtn = (RadioButton) sender;
			if(rBtn.Checked) {
				endLabel.Enabled = false;
				beginDatePicker.Enabled = false; 

				DateTime now = DateTime.Now;
				// Example: at 14:30 on the 5th, begin becomes 00:00 on the 5th and end becomes
				// 14:30 on the 5th.
				beginDatePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0);
				endDatePicker.Value = now;

			}	
		}

		/// <summary>
		/// MTD
		/// </summary>
		private void mounthTDRadionButton_CheckedChanged(Object sender, EventArgs e) {
			rangeRadioButton.Checked = false;
			RadioButton rBtn = (RadioButton) sender;
			if(rBtn.Checked) {
				endLabel.Enabled = false;
				beginDatePicker.Enabled = false;

				DateTime now = DateTime.Now;
				// Start becomes midnight on day 1 of the current month; end is now.
				beginDatePicker.Value = new DateTime(now.Year, now.Month, 1, 0, 0, 0, 0);						
				endDatePicker.Value = now; 
			}	
		}

		/// <summary>
		/// inception to date
		/// </summary>
		private void inceptionTDRadionButton_CheckedChanged(Object sender, EventArgs e) {
			rangeRadioButton.Checked = false;
			RadioButton rBtn = (RadioButton) sender;
			if(rBtn.Checked) {
				endLabel.Enabled = false;
				beginDatePicker.Enabled = false;

				DateTime now = DateTime.Now;
				endDatePicker.Value = now;
				// The start is fixed at midnight, 1 January 2000, whatever the current date.
				beginDatePicker.Value = new DateTime(2000, 1, 1, 0, 0, 0, 0);	
			}	
		}

		/// <summary>
		/// Years to Date
		/// </summary>
		private void yeraTDRadioButton_CheckedChanged(Object sender, EventArgs e) {
			rangeRadioButton.Checked = false;
			RadioButton rBtn = (RadioButton) sender;
			if(rBtn.Checked) {
				endLabel.Enabled = false;
				beginDatePicker.Enabled = false;

				DateTime now = DateTime.Now;
				endDatePicker.Value = now;
				// Start becomes midnight, 1 January of the current year.
				beginDatePicker.Value = new DateTime(now.Year, 1, 1, 0, 0, 0, 0);	
			}	
		}

		/// <summary>
		/// Range was selected
		/// </summary>
		private void rangeRadioButton_CheckedChanged(Object sender, EventArgs e) {
			// Only a check clears the presets and unlocks the start picker. The start ends up at
			// midnight today, and the end picker keeps whatever value it last had.
			RadioButton rBtn = (RadioButton) sender;
			if(rBtn.Checked) {
				dailyRadioButton.Checked = false;
				mounthTDRadionButton.Checked = false;
				yeraTDRadioButton.Checked = false;
				inceptionTDRadionButton.Checked = false;

				endLabel.Enabled = true;
				beginDatePicker.Enabled = true;

				DateTime now = DateTime.Now;
				beginDatePicker.Value = now;
				beginDatePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0);	
			}
		}

		/// <summary>
		/// Runs on the worker thread queued by searchButton_Click. After the send returns, the same
		/// table goes to ReceiveNewsRsp, which reads "fromDate", "toDate" and "resultNewsList" from
		/// it.
		/// </summary>
		private void RequestNews(object state) {
			IOrderStream stream = BaseApplication.App.MultiDataCache.DCache.OrderStream;
			stream.SendMessageToVendor((Hashtable)state);
			ReceiveNewsRsp(state);
		}

		private void ReceiveNewsRsp(object state) {
			// When called off the UI thread, it reposts itself with BeginInvoke and returns; the
			// second pass runs on the UI thread, where controls may be touched.
			if(InvokeRequired) {
				BeginInvoke(new WaitCallback(ReceiveNewsRsp), new object[] { state });
				return;
			}
			// Undoes the disabled state and "processing" caption set by searchButton_Click,
			// allowing a new search.
			searchButton.Enabled = true;
			searchButton.Text = Resources.getResource("news.title");
			Hashtable properties = (Hashtable) state;
			List<News> list = new List<News>();
			ArrayList arrayList = multiDataCache.NewsList;
			// Cached items must lie within fromDate and toDate, inclusive, and pass CheckNews.
			// needCheckDate is false, so CheckNews repeats the date test against the pickers only
			// when Range is selected.
			for(int i = 0;i < arrayList.Count;i++){
				News news = arrayList[i] as News;
				if(news != null && news.DateTimeUTC >= (DateTime) properties["fromDate"] &&
					news.DateTimeUTC <= (DateTime) properties["toDate"] && CheckNews(news, false))
					list.Add(news);
			}
			// Returned items are appended without passing through CheckNews. Any that lack a
			// DataCache get the application's DCache first.
			if(properties["resultNewsList"] != null) {
				List<News> resultNewsList = properties["resultNewsList"] as List<News>;
				if(resultNewsList != null) {
					for(int i = 0;i < resultNewsList.Count;i++) {
						News news = resultNewsList[i];

						if(news!=null&&news.DataCache == null && 
							BaseApplication.App.MultiDataCache.DCache != null)
							news.DataCache = BaseApplication.App.MultiDataCache.DCache;
					}
					list.AddRange(resultNewsList);
				}
			}
			if(ReceiveNewsSink != null) {
				// An empty result is reported as null, not as an empty list.
				if(list.Count == 0) {
					ReceiveNewsSink(null);
				} else { 
					ReceiveNewsSink(list);
				}

			}
			
		}

		private void searchButton_Click(object sender, EventArgs e) {
			// Rejects an end before the start. Equal values are allowed.
			if(endDatePicker.Value < beginDatePicker.Value) {
				MessageBox.Show(Resources.getResource("news.invalidDateTime"));
				return;
			}
			Hashtable properties = new Hashtable();
			properties["msgId"] = "GET_NEWS";

			// The flag travels as the string "1" or "0".
			if(searchInContentCheckBox.Checked) {
				properties["searchSubjContent"] = "1";
			} else {
				properties["searchSubjContent"] = "0";
			}

			// add Subject		
			if(subjectTextBox.Text != "") {
				String t = subjectTextBox.Text;
				// Keywords are comma-separated, and empty pieces such as ",," are dropped.
				String[] ss = t.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				String str = "";
				// The trimmed keywords are joined with commas, so "oil, gold" is sent as
				// "oil,gold". The local filter in CheckNews also treats them as separate words.
				for(int i = 0;i<ss.Length;i++) {
					str += (i > 0 ? "," : "") + ss[i].TrimEnd().TrimStart();
				}
				properties["searchText"] = str;
			} else {
				properties["searchText"] = "";
			}

			properties["fromDate"] = beginDatePicker.Value;
			DateTime endTime = endDatePicker.Value;
			// Presets extend the end to 23:59:59 of the end day; Range sends the exact picker
			// value. Example: a daily search at 14:30 sends toDate as 23:59:59 that day.
			if(!rangeRadioButton.Checked)
				endTime = new DateTime(endTime.Year,endTime.Month,endTime.Day,23,59,59);
			properties["toDate"]		= endTime;

			// add Symbol
			if(symbolLookup.SelectedItems != "All") {
				// "All" is sent as an empty string, meaning no symbol filter; any other selection
				// is sent as-is.
				properties["searchSymbol"] = symbolLookup.SelectedItems;
			} else {
				properties["searchSymbol"] = "";
			}

			// The category is always sent empty.
			properties["searchCategory"] = "";

			// add source 		
			if(sourceTextBox.Text != "") {
				properties["searchSource"] = sourceTextBox.Text;
			} else {
				properties["searchSource"] = "";
			}

			// add priority 		
			if(priorityCombo.SelectedIndex != 0) {
				// Sends the item text, for example "3". Index 0, "All", becomes an empty string.
				properties["searchPriority"] = priorityCombo.SelectedItem.ToString();
			} else {
				properties["searchPriority"] = "";
			}

			// The button stays disabled until ReceiveNewsRsp re-enables it, so only one request is
			// in flight from this control.
			searchButton.Enabled = false;
			searchButton.Text = Resources.getResource("processingRequset");
			SeparateThread.QueueUserWorkItem(new WaitCallback(RequestNews), (object)properties);
		}
		/// <summary>
		/// Rules are applied in turn, and the first one that fails rejects the item. The date test
		/// is inclusive and uses the raw picker values. The symbol must match exactly, while source
		/// and keywords use case-sensitive substring tests.
		/// </summary>
		public bool CheckNews(News news,bool needCheckDate) {
			if(needCheckDate || rangeRadioButton.Checked) {
				if(news.DateTimeUTC < beginDatePicker.Value || news.DateTimeUTC > endDatePicker.Value)
					return false;
			} 

			if(symbolLookup.SelectedItems != "All") {
				if(news.Symbol != symbolLookup.SelectedItems)
					return false;
			}
			
			if(sourceTextBox.Text != "" && !news.Source.Contains(sourceTextBox.Text)) {
				return false;
			}

			if(priorityCombo.SelectedIndex != 0 && news.Priority != priorityCombo.SelectedItem.ToString()) {
				return false;
			}

			// An item passes if any trimmed keyword appears in the caption, or in the content when
			// that box is checked. Example: "oil, gold" tests "oil" and "gold", so a caption "Gold
			// up" fails. If the box holds only commas, ss is empty and every item is rejected.
			if(subjectTextBox.Text != "") {
				String t = subjectTextBox.Text;
				String[] ss = t.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				bool find = false;
				if(news.Caption != null) {
					for(int i = 0;i<ss.Length;i++) {
						if(news.Caption.Contains(ss[i].TrimStart().TrimEnd())) {
							find = true;
							break;
						}
					}
				}
				if(searchInContentCheckBox.Checked) {
					if(news.Content != null) {
						for(int i = 0;i<ss.Length;i++) {
							if(news.Content.Contains(ss[i].TrimStart().TrimEnd())) {
								find = true;
								break;
							}
						}
					}
				}
				if(!find) {
					return find;
				}
			}
			return true;
		}
		/// <summary>
		/// Range was selected
		/// </summary>
		private void rangeRadioButton_Click(Object sender, EventArgs e) {
			// Keeps Range checked when clicked, so a click can never leave it unchecked.
			if(!rangeRadioButton.Checked) {
				rangeRadioButton.Checked = true;
			}
		}

		private void link(Object sender, LinkLabelLinkClickedEventArgs e) {
			// Each click switches between the collapsed and the advanced layout.
			expendedControls = !expendedControls;
			CheckButtonState();
		}
		/// <summary>
		/// Guards against re-entry: changing docking inside CheckButtonState can resize
		/// otherCriteriaPanel, whose Resize handler calls CheckButtonState again.
		/// </summary>
		private bool bLayouting = false;
		private void CheckButtonState() {
			if(bLayouting)
				return;
			bLayouting = true;
			this.SuspendLayout();
			// Collapsed: the advanced panel is hidden and undocked, the date panel fills the
			// control, and a height of 107 is requested.
			if(expendedControls) {
				otherCriteriaPanel.Visible = false;
				FireSetSize(new Size(0, 107));
				otherCriteriaPanel.Dock = DockStyle.None;
				dateCoveragePanel.Dock = DockStyle.Fill;
				linkLabel1.LinkColor = Color.Blue;
				linkLabel1.Text = Resources.getResource("news.showAdvancedCriterias");
			} else {
				linkLabel1.LinkColor = Color.Gray;
				linkLabel1.Text = Resources.getResource("news.hideAdvancedCriterias");
				// Under 600 pixels wide, the two panels stack at 90 pixels each and 200 is
				// requested. Otherwise the date panel takes 450 pixels on the left, the advanced
				// panel fills the rest, and 107 is requested.
				if(this.Width < 600) {
					dateCoveragePanel.Dock = DockStyle.Top;
					otherCriteriaPanel.Dock = DockStyle.Top;
					dateCoveragePanel.Height = 90;
					otherCriteriaPanel.Height = 90;
					FireSetSize(new Size(0, 200));
				} else {
					dateCoveragePanel.Width = 450;
					dateCoveragePanel.Dock = DockStyle.Left;
					otherCriteriaPanel.Dock = DockStyle.Fill;
					FireSetSize(new Size(0, 107));
				}
				otherCriteriaPanel.Visible = true;

			}
			this.ResumeLayout(true);
			bLayouting = false;
		}

		/// <summary>
		/// Re-runs the layout choice whenever the advanced panel is resized, so the 600-pixel
		/// threshold in CheckButtonState is tested again.
		/// </summary>
		public void groupBox3_Resize(object sender, EventArgs e) {
			CheckButtonState();
		}
		public void SetSymbol(string symbol) {
			// While bSet is false, a SelectedItemsChange raised during the assignment is not
			// forwarded to SymbolChanged, so programmatic changes are not echoed back.
			bSet = false;
			symbolLookup.SelectedItems = symbol;
			bSet = true;
		}
		private StringHandler SymbolChangedSink;
		bool bSet = true;
		private void symbolLookup_SelectedItemsChanged(string selectedItems) {
			// Forwards the lookup's current SelectedItems rather than the handler argument.
			if(bSet && SymbolChangedSink != null) {
				SymbolChangedSink(symbolLookup.SelectedItems);
			}
		}
		public event StringHandler SymbolChanged {
			add {
				SymbolChangedSink += value;
			}
			remove {
				SymbolChangedSink -= value;
			}
		}
	}
}
