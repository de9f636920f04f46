/*
 * Runs a five-page modal wizard that collects the settings for a new module: language, module
 * type, name, save and output folders, descriptive text, version, trial expiry and password. The
 * constructor builds the controls, fills the language buttons from the shared language descriptor
 * list, localizes the texts, then seeds the save folder and a generated name. As each page is
 * entered, OnStepView refreshes data that depends on earlier choices: the template list follows
 * the chosen language, and the output folder follows the chosen type. The radio handlers keep the
 * selection in the language, template and templateName fields. Finish, and Next on the setup page,
 * run CreateProjectScreen.CheckNewFileName; a successful Finish closes the dialog with OK, and the
 * caller then reads the results through the properties, which mostly read the controls directly.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Controls;
using PTLRuntime.Shared;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;


namespace com.bravoro.zendetro.controls.builder.screens
{	

	public class CreateProjectScreenWizard : System.Windows.Forms.Form, IInformation
	{
		private System.ComponentModel.IContainer components;
		private Crownwood.DotNetMagic.Controls.WizardControl wizard;
		private Crownwood.DotNetMagic.Controls.WizardPage languageWizardPage;
		private Crownwood.DotNetMagic.Controls.WizardPage templateWizardPage;
		private Crownwood.DotNetMagic.Controls.WizardPage setupWizardPage;
		private Crownwood.DotNetMagic.Controls.WizardPage optionalWizardPage;
		private System.Windows.Forms.RadioButton language4RB;
		private System.Windows.Forms.RadioButton language3RB;
		private System.Windows.Forms.RadioButton language2RB;
		private System.Windows.Forms.RadioButton language1RB;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label language4Label;
		private System.Windows.Forms.Label language3Label;
		private System.Windows.Forms.Label language2Label;
		private System.Windows.Forms.Label language1Label;
		private System.Windows.Forms.Label template4Label;
		private System.Windows.Forms.Label template3Label;
		private System.Windows.Forms.Label template2Label;
		private System.Windows.Forms.Label template1Label;
		private System.Windows.Forms.RadioButton template4RB;
		private System.Windows.Forms.RadioButton template3RB;
		private System.Windows.Forms.RadioButton template2RB;
		private System.Windows.Forms.RadioButton template1RB;
		private System.Windows.Forms.TextBox outputTextBox;
		private System.Windows.Forms.TextBox projPathTextBox;
		private System.Windows.Forms.TextBox titleTextBox;
		private System.Windows.Forms.Button outputButton;
		private System.Windows.Forms.Button pathButton;
		private System.Windows.Forms.DateTimePicker dateOfCreationPicker;
		private System.Windows.Forms.Label nameDateOfCreation;
		private System.Windows.Forms.Label nameTitleLabel;
		private System.Windows.Forms.Label outputLabel;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox authorTextBox;
		private System.Windows.Forms.TextBox companyTextBox;
		private System.Windows.Forms.TextBox commentsTextBox;
		private System.Windows.Forms.TextBox copyRightTextBox;
		private System.Windows.Forms.Label nameAuthorLabel;
		private System.Windows.Forms.Label nameCopyRightLabel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label4;
		private Crownwood.DotNetMagic.Controls.WizardPage page5;
		private System.Windows.Forms.GroupBox groupBox1;
		private PFNumeric minorVersUpDown2;
		private PFNumeric majorVersUpDown1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker expDatePicker;
		private System.Windows.Forms.RadioButton demoVersRadioButton;
		private System.Windows.Forms.RadioButton fullVersRadioButton;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Button generatePassButton;
		private System.Windows.Forms.CheckBox protectCheckBox;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label2;
		private RadioButton[] languages;
		private RadioButton[] templates;
		private Label[] descriptionsOfTemplates;
		private Label[] descriptionsOfLanguages;
		/// <summary>
		/// Placeholder until FillLanguages stores the first language definition from the descriptor
		/// here; after that it always holds the Tag of the checked language button.
		/// </summary>
		private LanguageDefinition language = new LanguageDefinition();
		/// <summary>
		/// Defaults to Script. Script has no case in UpdateOutputDirectory or GetModuleDescription,
		/// so with this value the output box and description keep whatever they already hold.
		/// </summary>
		private ProjectType template = ProjectType.Script;
		/// <summary>
		/// Null until OnTemplateChanged first runs, which FillTemplates forces on entry to the
		/// template page.
		/// </summary>
		private String templateName;

		#region Ctor and Dtor

		/// <summary>
		/// Releases the designer container when it is set, then lets the base form dispose its
		/// child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
        #endregion

		/// <summary>
		/// Designer layout. It wires page entry to OnStepView, Next to OnNextClick, Finish to
		/// OnCompletedStep and Cancel to OnCancel. Many texts set here are placeholders that are
		/// replaced at run time: radio and description texts by FillLanguages and FillTemplates,
		/// and captions and default values by Localize.
		/// </summary>
		private void InitializeComponent()
		{
			this.wizard = new Crownwood.DotNetMagic.Controls.WizardControl();
			this.languageWizardPage = new Crownwood.DotNetMagic.Controls.WizardPage();
			this.language4Label = new System.Windows.Forms.Label();
			this.language3Label = new System.Windows.Forms.Label();
			this.language2Label = new System.Windows.Forms.Label();
			this.language1Label = new System.Windows.Forms.Label();
			this.language4RB = new System.Windows.Forms.RadioButton();
			this.language3RB = new System.Windows.Forms.RadioButton();
			this.language2RB = new System.Windows.Forms.RadioButton();
			this.language1RB = new System.Windows.Forms.RadioButton();
			this.templateWizardPage = new Crownwood.DotNetMagic.Controls.WizardPage();
			this.template4Label = new System.Windows.Forms.Label();
			this.template3Label = new System.Windows.Forms.Label();
			this.template2Label = new System.Windows.Forms.Label();
			this.template1Label = new System.Windows.Forms.Label();
			this.template4RB = new System.Windows.Forms.RadioButton();
			this.template3RB = new System.Windows.Forms.RadioButton();
			this.template2RB = new System.Windows.Forms.RadioButton();
			this.template1RB = new System.Windows.Forms.RadioButton();
			this.setupWizardPage = new Crownwood.DotNetMagic.Controls.WizardPage();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.outputTextBox = new System.Windows.Forms.TextBox();
			this.projPathTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.titleTextBox = new System.Windows.Forms.TextBox();
			this.outputButton = new System.Windows.Forms.Button();
			this.pathButton = new System.Windows.Forms.Button();
			this.dateOfCreationPicker = new System.Windows.Forms.DateTimePicker();
			this.nameDateOfCreation = new System.Windows.Forms.Label();
			this.nameTitleLabel = new System.Windows.Forms.Label();
			this.outputLabel = new System.Windows.Forms.Label();
			this.pathLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.optionalWizardPage = new Crownwood.DotNetMagic.Controls.WizardPage();
			this.label2 = new System.Windows.Forms.Label();
			this.nameAuthorLabel = new System.Windows.Forms.Label();
			this.nameCopyRightLabel = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.authorTextBox = new System.Windows.Forms.TextBox();
			this.companyTextBox = new System.Windows.Forms.TextBox();
			this.commentsTextBox = new System.Windows.Forms.TextBox();
			this.copyRightTextBox = new System.Windows.Forms.TextBox();
			this.page5 = new Crownwood.DotNetMagic.Controls.WizardPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.demoVersRadioButton = new System.Windows.Forms.RadioButton();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.minorVersUpDown2 = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.majorVersUpDown1 = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.expDatePicker = new System.Windows.Forms.DateTimePicker();
			this.fullVersRadioButton = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label10 = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.generatePassButton = new System.Windows.Forms.Button();
			this.protectCheckBox = new System.Windows.Forms.CheckBox();
			this.languageWizardPage.SuspendLayout();
			this.templateWizardPage.SuspendLayout();
			this.setupWizardPage.SuspendLayout();
			this.optionalWizardPage.SuspendLayout();
			this.page5.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.minorVersUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.majorVersUpDown1)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizard
			// 
			this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizard.HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
			this.wizard.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.wizard.HeaderPanel.Location = new System.Drawing.Point(0, 0);
			this.wizard.HeaderPanel.Name = "_panelTop";
			this.wizard.HeaderPanel.Size = new System.Drawing.Size(530, 66);
			this.wizard.HeaderPanel.TabIndex = 1;
			this.wizard.Location = new System.Drawing.Point(0, 0);
			this.wizard.Name = "wizard";
			this.wizard.SelectedIndex = 4;
			this.wizard.Size = new System.Drawing.Size(530, 325);
			this.wizard.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
			this.wizard.TabIndex = 0;
			this.wizard.TrailerPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(212)), ((System.Byte)(221)));
			this.wizard.TrailerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.wizard.TrailerPanel.Location = new System.Drawing.Point(0, 277);
			this.wizard.TrailerPanel.Name = "_panelBottom";
			this.wizard.TrailerPanel.Size = new System.Drawing.Size(530, 48);
			this.wizard.TrailerPanel.TabIndex = 2;
			this.wizard.WizardPages.AddRange(new Crownwood.DotNetMagic.Controls.WizardPage[] {
																								  this.languageWizardPage,
																								  this.templateWizardPage,
																								  this.setupWizardPage,
																								  this.optionalWizardPage,
																								  this.page5});
			this.wizard.WizardPageEnter += new Crownwood.DotNetMagic.Controls.WizardControl.WizardPageHandler(this.OnStepView);
			this.wizard.CancelClick += new System.EventHandler(this.OnCancel);
			this.wizard.NextClick += new System.ComponentModel.CancelEventHandler(this.OnNextClick);
			this.wizard.FinishClick += new System.EventHandler(this.OnCompletedStep);
			// 
			// languageWizardPage
			// 
			this.languageWizardPage.CaptionTitle = "(Page Title)";
			this.languageWizardPage.Controls.Add(this.language4Label);
			this.languageWizardPage.Controls.Add(this.language3Label);
			this.languageWizardPage.Controls.Add(this.language2Label);
			this.languageWizardPage.Controls.Add(this.language1Label);
			this.languageWizardPage.Controls.Add(this.language4RB);
			this.languageWizardPage.Controls.Add(this.language3RB);
			this.languageWizardPage.Controls.Add(this.language2RB);
			this.languageWizardPage.Controls.Add(this.language1RB);
			this.languageWizardPage.FullPage = false;
			this.languageWizardPage.InactiveBackColor = System.Drawing.Color.Empty;
			this.languageWizardPage.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.languageWizardPage.InactiveTextColor = System.Drawing.Color.Empty;
			this.languageWizardPage.Location = new System.Drawing.Point(0, 0);
			this.languageWizardPage.Name = "wizardPage1";
			this.languageWizardPage.SelectBackColor = System.Drawing.Color.Empty;
			this.languageWizardPage.Selected = false;
			this.languageWizardPage.SelectTextBackColor = System.Drawing.Color.Empty;
			this.languageWizardPage.SelectTextColor = System.Drawing.Color.Empty;
			this.languageWizardPage.Size = new System.Drawing.Size(530, 211);
			this.languageWizardPage.SubTitle = "Select language you want to use in this module:";
			this.languageWizardPage.TabIndex = 4;
			this.languageWizardPage.TitleRec = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.languageWizardPage.ToolTip = "Page";
			// 
			// language4Label
			// 
			this.language4Label.ForeColor = System.Drawing.Color.DimGray;
			this.language4Label.Location = new System.Drawing.Point(220, 147);
			this.language4Label.Name = "language4Label";
			this.language4Label.Size = new System.Drawing.Size(289, 33);
			this.language4Label.TabIndex = 7;
			this.language4Label.Text = "Language gives simple interface to automatically creating trade orders";
			// 
			// language3Label
			// 
			this.language3Label.ForeColor = System.Drawing.Color.DimGray;
			this.language3Label.Location = new System.Drawing.Point(220, 105);
			this.language3Label.Name = "language3Label";
			this.language3Label.Size = new System.Drawing.Size(289, 33);
			this.language3Label.TabIndex = 6;
			this.language3Label.Text = "Using this language you can develop indicators or trade advisers simply and fast";
			// 
			// language2Label
			// 
			this.language2Label.ForeColor = System.Drawing.Color.DimGray;
			this.language2Label.Location = new System.Drawing.Point(220, 63);
			this.language2Label.Name = "language2Label";
			this.language2Label.Size = new System.Drawing.Size(289, 33);
			this.language2Label.TabIndex = 5;
			this.language2Label.Text = "This language is new version of MQLII that has more powerfull functionality";
			// 
			// language1Label
			// 
			this.language1Label.Location = new System.Drawing.Point(220, 21);
			this.language1Label.Name = "language1Label";
			this.language1Label.Size = new System.Drawing.Size(298, 33);
			this.language1Label.TabIndex = 4;
			this.language1Label.Text = "It is language specially developed for ProTrader Station to completely use all of" +
				" its features ";
			// 
			// language4RB
			// 
			this.language4RB.AutoSize = true;
			this.language4RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.language4RB.Location = new System.Drawing.Point(30, 147);
			this.language4RB.Name = "language4RB";
			this.language4RB.Size = new System.Drawing.Size(95, 17);
			this.language4RB.TabIndex = 3;
			this.language4RB.Text = "EasyLanguage";
			this.language4RB.UseVisualStyleBackColor = true;
			this.language4RB.CheckedChanged += new System.EventHandler(this.OnLanguageChanged);
			// 
			// language3RB
			// 
			this.language3RB.AutoSize = true;
			this.language3RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.language3RB.Location = new System.Drawing.Point(30, 105);
			this.language3RB.Name = "language3RB";
			this.language3RB.Size = new System.Drawing.Size(54, 17);
			this.language3RB.TabIndex = 2;
			this.language3RB.Text = "MQLII";
			this.language3RB.UseVisualStyleBackColor = true;
			this.language3RB.CheckedChanged += new System.EventHandler(this.OnLanguageChanged);
			// 
			// language2RB
			// 
			this.language2RB.AutoSize = true;
			this.language2RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.language2RB.Location = new System.Drawing.Point(30, 63);
			this.language2RB.Name = "language2RB";
			this.language2RB.Size = new System.Drawing.Size(52, 17);
			this.language2RB.TabIndex = 1;
			this.language2RB.Text = "MQL4";
			this.language2RB.UseVisualStyleBackColor = true;
			this.language2RB.CheckedChanged += new System.EventHandler(this.OnLanguageChanged);
			// 
			// language1RB
			// 
			this.language1RB.AutoSize = true;
			this.language1RB.Checked = true;
			this.language1RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.language1RB.Location = new System.Drawing.Point(30, 21);
			this.language1RB.Name = "language1RB";
			this.language1RB.Size = new System.Drawing.Size(149, 17);
			this.language1RB.TabIndex = 0;
			this.language1RB.TabStop = true;
			this.language1RB.Text = "Protrader Language (PTL)";
			this.language1RB.UseVisualStyleBackColor = true;
			this.language1RB.CheckedChanged += new System.EventHandler(this.OnLanguageChanged);
			// 
			// templateWizardPage
			// 
			this.templateWizardPage.CaptionTitle = "(Page Title)";
			this.templateWizardPage.Controls.Add(this.template4Label);
			this.templateWizardPage.Controls.Add(this.template3Label);
			this.templateWizardPage.Controls.Add(this.template2Label);
			this.templateWizardPage.Controls.Add(this.template1Label);
			this.templateWizardPage.Controls.Add(this.template4RB);
			this.templateWizardPage.Controls.Add(this.template3RB);
			this.templateWizardPage.Controls.Add(this.template2RB);
			this.templateWizardPage.Controls.Add(this.template1RB);
			this.templateWizardPage.FullPage = false;
			this.templateWizardPage.InactiveBackColor = System.Drawing.Color.Empty;
			this.templateWizardPage.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.templateWizardPage.InactiveTextColor = System.Drawing.Color.Empty;
			this.templateWizardPage.Location = new System.Drawing.Point(0, 0);
			this.templateWizardPage.Name = "wizardPage2";
			this.templateWizardPage.SelectBackColor = System.Drawing.Color.Empty;
			this.templateWizardPage.Selected = false;
			this.templateWizardPage.SelectTextBackColor = System.Drawing.Color.Empty;
			this.templateWizardPage.SelectTextColor = System.Drawing.Color.Empty;
			this.templateWizardPage.Size = new System.Drawing.Size(530, 211);
			this.templateWizardPage.SubTitle = "Select template of the module:";
			this.templateWizardPage.TabIndex = 5;
			this.templateWizardPage.TitleRec = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.templateWizardPage.ToolTip = "Page";
			// 
			// template4Label
			// 
			this.template4Label.ForeColor = System.Drawing.Color.DimGray;
			this.template4Label.Location = new System.Drawing.Point(220, 147);
			this.template4Label.Name = "template4Label";
			this.template4Label.Size = new System.Drawing.Size(289, 41);
			this.template4Label.TabIndex = 15;
			this.template4Label.Text = "It is a program that can be run at the broker\'s PC for automatic submiting or re" +
				"fusing trader\'s requests";
			// 
			// template3Label
			// 
			this.template3Label.ForeColor = System.Drawing.Color.DimGray;
			this.template3Label.Location = new System.Drawing.Point(220, 105);
			this.template3Label.Name = "template3Label";
			this.template3Label.Size = new System.Drawing.Size(289, 39);
			this.template3Label.TabIndex = 14;
			this.template3Label.Text = "It is a program for automation trading";
			// 
			// template2Label
			// 
			this.template2Label.ForeColor = System.Drawing.Color.DimGray;
			this.template2Label.Location = new System.Drawing.Point(220, 63);
			this.template2Label.Name = "template2Label";
			this.template2Label.Size = new System.Drawing.Size(289, 40);
			this.template2Label.TabIndex = 13;
			this.template2Label.Text = "Indicator is programm for technical analyse and visualization of its results";
			// 
			// template1Label
			// 
			this.template1Label.Location = new System.Drawing.Point(220, 21);
			this.template1Label.Name = "template1Label";
			this.template1Label.Size = new System.Drawing.Size(260, 39);
			this.template1Label.TabIndex = 12;
			this.template1Label.Text = "Union of functions that can be used in other modules";
			// 
			// template4RB
			// 
			this.template4RB.AutoSize = true;
			this.template4RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.template4RB.Location = new System.Drawing.Point(30, 147);
			this.template4RB.Name = "template4RB";
			this.template4RB.Size = new System.Drawing.Size(95, 17);
			this.template4RB.TabIndex = 11;
			this.template4RB.Text = "EasyLanguage";
			this.template4RB.UseVisualStyleBackColor = true;
			this.template4RB.CheckedChanged += new System.EventHandler(this.OnTemplateChanged);
			// 
			// template3RB
			// 
			this.template3RB.AutoSize = true;
			this.template3RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.template3RB.Location = new System.Drawing.Point(30, 105);
			this.template3RB.Name = "template3RB";
			this.template3RB.Size = new System.Drawing.Size(54, 17);
			this.template3RB.TabIndex = 10;
			this.template3RB.Text = "MQLII";
			this.template3RB.UseVisualStyleBackColor = true;
			this.template3RB.CheckedChanged += new System.EventHandler(this.OnTemplateChanged);
			// 
			// template2RB
			// 
			this.template2RB.AutoSize = true;
			this.template2RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.template2RB.Location = new System.Drawing.Point(30, 63);
			this.template2RB.Name = "template2RB";
			this.template2RB.Size = new System.Drawing.Size(52, 17);
			this.template2RB.TabIndex = 9;
			this.template2RB.Text = "MQL4";
			this.template2RB.UseVisualStyleBackColor = true;
			this.template2RB.CheckedChanged += new System.EventHandler(this.OnTemplateChanged);
			// 
			// template1RB
			// 
			this.template1RB.AutoSize = true;
			this.template1RB.Checked = true;
			this.template1RB.Cursor = System.Windows.Forms.Cursors.Hand;
			this.template1RB.Location = new System.Drawing.Point(30, 21);
			this.template1RB.Name = "template1RB";
			this.template1RB.Size = new System.Drawing.Size(149, 17);
			this.template1RB.TabIndex = 8;
			this.template1RB.TabStop = true;
			this.template1RB.Text = "Protrader Language (PTL)";
			this.template1RB.UseVisualStyleBackColor = true;
			this.template1RB.CheckedChanged += new System.EventHandler(this.OnTemplateChanged);
			// 
			// setupWizardPage
			// 
			this.setupWizardPage.CaptionTitle = "(Page Title)";
			this.setupWizardPage.Controls.Add(this.label9);
			this.setupWizardPage.Controls.Add(this.label8);
			this.setupWizardPage.Controls.Add(this.outputTextBox);
			this.setupWizardPage.Controls.Add(this.projPathTextBox);
			this.setupWizardPage.Controls.Add(this.label1);
			this.setupWizardPage.Controls.Add(this.titleTextBox);
			this.setupWizardPage.Controls.Add(this.outputButton);
			this.setupWizardPage.Controls.Add(this.pathButton);
			this.setupWizardPage.Controls.Add(this.dateOfCreationPicker);
			this.setupWizardPage.Controls.Add(this.nameDateOfCreation);
			this.setupWizardPage.Controls.Add(this.nameTitleLabel);
			this.setupWizardPage.Controls.Add(this.outputLabel);
			this.setupWizardPage.Controls.Add(this.pathLabel);
			this.setupWizardPage.Controls.Add(this.label5);
			this.setupWizardPage.Controls.Add(this.label7);
			this.setupWizardPage.FullPage = false;
			this.setupWizardPage.InactiveBackColor = System.Drawing.Color.Empty;
			this.setupWizardPage.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.setupWizardPage.InactiveTextColor = System.Drawing.Color.Empty;
			this.setupWizardPage.Location = new System.Drawing.Point(0, 0);
			this.setupWizardPage.Name = "wizardPage3";
			this.setupWizardPage.SelectBackColor = System.Drawing.Color.Empty;
			this.setupWizardPage.Selected = false;
			this.setupWizardPage.SelectTextBackColor = System.Drawing.Color.Empty;
			this.setupWizardPage.SelectTextColor = System.Drawing.Color.Empty;
			this.setupWizardPage.Size = new System.Drawing.Size(530, 211);
			this.setupWizardPage.SubTitle = "Set main params of module:";
			this.setupWizardPage.TabIndex = 6;
			this.setupWizardPage.TitleRec = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.setupWizardPage.ToolTip = "Page";
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label9.ForeColor = System.Drawing.Color.DimGray;
			this.label9.Location = new System.Drawing.Point(344, 47);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(155, 16);
			this.label9.TabIndex = 42;
			this.label9.Text = "Date of creating this module";
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label8.ForeColor = System.Drawing.Color.DimGray;
			this.label8.Location = new System.Drawing.Point(344, 19);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(155, 16);
			this.label8.TabIndex = 41;
			this.label8.Text = "Name of this module";
			// 
			// outputTextBox
			// 
			this.outputTextBox.Location = new System.Drawing.Point(122, 130);
			this.outputTextBox.Name = "outputTextBox";
			this.outputTextBox.Size = new System.Drawing.Size(373, 21);
			this.outputTextBox.TabIndex = 29;
			this.outputTextBox.TabStop = false;
			this.outputTextBox.Text = "c:\\";
			// 
			// projPathTextBox
			// 
			this.projPathTextBox.Location = new System.Drawing.Point(122, 86);
			this.projPathTextBox.Name = "projPathTextBox";
			this.projPathTextBox.Size = new System.Drawing.Size(373, 21);
			this.projPathTextBox.TabIndex = 28;
			this.projPathTextBox.TabStop = false;
			this.projPathTextBox.Text = "c:\\";
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label1.Location = new System.Drawing.Point(6, 169);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(521, 30);
			this.label1.TabIndex = 38;
			this.label1.Text = "Click \"Finish\" to complete wizard\r\nClick \"Next\" to set other parameters of mod" +
				"ule";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// titleTextBox
			// 
			this.titleTextBox.Location = new System.Drawing.Point(122, 16);
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.Size = new System.Drawing.Size(216, 21);
			this.titleTextBox.TabIndex = 27;
			// 
			// outputButton
			// 
			this.outputButton.Location = new System.Drawing.Point(499, 130);
			this.outputButton.Name = "outputButton";
			this.outputButton.Size = new System.Drawing.Size(20, 19);
			this.outputButton.TabIndex = 32;
			this.outputButton.Text = "...";
			this.outputButton.Click += new System.EventHandler(this.OnButtonClickOut);
			// 
			// pathButton
			// 
			this.pathButton.Location = new System.Drawing.Point(498, 87);
			this.pathButton.Name = "pathButton";
			this.pathButton.Size = new System.Drawing.Size(20, 19);
			this.pathButton.TabIndex = 31;
			this.pathButton.Text = "...";
			this.pathButton.Click += new System.EventHandler(this.OnButtonClickPath);
			// 
			// dateOfCreationPicker
			// 
			this.dateOfCreationPicker.Location = new System.Drawing.Point(122, 44);
			this.dateOfCreationPicker.Name = "dateOfCreationPicker";
			this.dateOfCreationPicker.Size = new System.Drawing.Size(216, 21);
			this.dateOfCreationPicker.TabIndex = 30;
			// 
			// nameDateOfCreation
			// 
			this.nameDateOfCreation.Location = new System.Drawing.Point(8, 41);
			this.nameDateOfCreation.Name = "nameDateOfCreation";
			this.nameDateOfCreation.Size = new System.Drawing.Size(108, 26);
			this.nameDateOfCreation.TabIndex = 37;
			this.nameDateOfCreation.Text = "Created on:";
			this.nameDateOfCreation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nameTitleLabel
			// 
			this.nameTitleLabel.Location = new System.Drawing.Point(8, 15);
			this.nameTitleLabel.Name = "nameTitleLabel";
			this.nameTitleLabel.Size = new System.Drawing.Size(108, 24);
			this.nameTitleLabel.TabIndex = 36;
			this.nameTitleLabel.Text = "Name:";
			this.nameTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// outputLabel
			// 
			this.outputLabel.Location = new System.Drawing.Point(8, 126);
			this.outputLabel.Name = "outputLabel";
			this.outputLabel.Size = new System.Drawing.Size(108, 27);
			this.outputLabel.TabIndex = 34;
			this.outputLabel.Text = "Output";
			this.outputLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pathLabel
			// 
			this.pathLabel.Location = new System.Drawing.Point(8, 82);
			this.pathLabel.Name = "pathLabel";
			this.pathLabel.Size = new System.Drawing.Size(108, 29);
			this.pathLabel.TabIndex = 35;
			this.pathLabel.Text = "Save:";
			this.pathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label5.ForeColor = System.Drawing.Color.DimGray;
			this.label5.Location = new System.Drawing.Point(207, 69);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(187, 15);
			this.label5.TabIndex = 39;
			this.label5.Text = "Select directory for module\'s file";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label7.ForeColor = System.Drawing.Color.DimGray;
			this.label7.Location = new System.Drawing.Point(214, 113);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(187, 13);
			this.label7.TabIndex = 40;
			this.label7.Text = "Select directory for compiled module";
			// 
			// optionalWizardPage
			// 
			this.optionalWizardPage.CaptionTitle = "(Page Title)";
			this.optionalWizardPage.Controls.Add(this.label2);
			this.optionalWizardPage.Controls.Add(this.nameAuthorLabel);
			this.optionalWizardPage.Controls.Add(this.nameCopyRightLabel);
			this.optionalWizardPage.Controls.Add(this.label6);
			this.optionalWizardPage.Controls.Add(this.label4);
			this.optionalWizardPage.Controls.Add(this.authorTextBox);
			this.optionalWizardPage.Controls.Add(this.companyTextBox);
			this.optionalWizardPage.Controls.Add(this.commentsTextBox);
			this.optionalWizardPage.Controls.Add(this.copyRightTextBox);
			this.optionalWizardPage.FullPage = false;
			this.optionalWizardPage.InactiveBackColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.InactiveTextColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.Location = new System.Drawing.Point(0, 0);
			this.optionalWizardPage.Name = "wizardPage4";
			this.optionalWizardPage.SelectBackColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.Selected = false;
			this.optionalWizardPage.SelectTextBackColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.SelectTextColor = System.Drawing.Color.Empty;
			this.optionalWizardPage.Size = new System.Drawing.Size(530, 211);
			this.optionalWizardPage.SubTitle = "Set additional properties of module:";
			this.optionalWizardPage.TabIndex = 7;
			this.optionalWizardPage.TitleRec = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.optionalWizardPage.ToolTip = "Page";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label2.Location = new System.Drawing.Point(6, 169);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(521, 30);
			this.label2.TabIndex = 47;
			this.label2.Text = "Click \"Finish\" to complete wizard\r\nClick \"Next\" to set protection for module";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// nameAuthorLabel
			// 
			this.nameAuthorLabel.Location = new System.Drawing.Point(8, 15);
			this.nameAuthorLabel.Name = "nameAuthorLabel";
			this.nameAuthorLabel.Size = new System.Drawing.Size(109, 24);
			this.nameAuthorLabel.TabIndex = 43;
			this.nameAuthorLabel.Text = "Auttor:";
			this.nameAuthorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nameCopyRightLabel
			// 
			this.nameCopyRightLabel.Location = new System.Drawing.Point(8, 99);
			this.nameCopyRightLabel.Name = "nameCopyRightLabel";
			this.nameCopyRightLabel.Size = new System.Drawing.Size(109, 24);
			this.nameCopyRightLabel.TabIndex = 44;
			this.nameCopyRightLabel.Text = "Auttor:";
			this.nameCopyRightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 71);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(109, 24);
			this.label6.TabIndex = 45;
			this.label6.Text = "Auttor:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(109, 24);
			this.label4.TabIndex = 46;
			this.label4.Text = "Auttor:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// authorTextBox
			// 
			this.authorTextBox.Location = new System.Drawing.Point(122, 16);
			this.authorTextBox.Name = "authorTextBox";
			this.authorTextBox.Size = new System.Drawing.Size(392, 21);
			this.authorTextBox.TabIndex = 39;
			// 
			// companyTextBox
			// 
			this.companyTextBox.Location = new System.Drawing.Point(122, 72);
			this.companyTextBox.Name = "companyTextBox";
			this.companyTextBox.Size = new System.Drawing.Size(392, 21);
			this.companyTextBox.TabIndex = 41;
			// 
			// commentsTextBox
			// 
			this.commentsTextBox.Location = new System.Drawing.Point(122, 44);
			this.commentsTextBox.Name = "commentsTextBox";
			this.commentsTextBox.Size = new System.Drawing.Size(392, 21);
			this.commentsTextBox.TabIndex = 40;
			// 
			// copyRightTextBox
			// 
			this.copyRightTextBox.Location = new System.Drawing.Point(122, 100);
			this.copyRightTextBox.Name = "copyRightTextBox";
			this.copyRightTextBox.Size = new System.Drawing.Size(392, 21);
			this.copyRightTextBox.TabIndex = 42;
			// 
			// page5
			// 
			this.page5.CaptionTitle = "(Page Title)";
			this.page5.Controls.Add(this.groupBox1);
			this.page5.Controls.Add(this.groupBox2);
			this.page5.FullPage = false;
			this.page5.InactiveBackColor = System.Drawing.Color.Empty;
			this.page5.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.page5.InactiveTextColor = System.Drawing.Color.Empty;
			this.page5.Location = new System.Drawing.Point(0, 0);
			this.page5.Name = "wizardPage5";
			this.page5.SelectBackColor = System.Drawing.Color.Empty;
			this.page5.SelectTextBackColor = System.Drawing.Color.Empty;
			this.page5.SelectTextColor = System.Drawing.Color.Empty;
			this.page5.Size = new System.Drawing.Size(530, 211);
			this.page5.SubTitle = "Set module\'s protection:";
			this.page5.TabIndex = 8;
			this.page5.TitleRec = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.page5.ToolTip = "Page";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.demoVersRadioButton);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.minorVersUpDown2);
			this.groupBox1.Controls.Add(this.majorVersUpDown1);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.expDatePicker);
			this.groupBox1.Controls.Add(this.fullVersRadioButton);
			this.groupBox1.Location = new System.Drawing.Point(6, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(518, 118);
			this.groupBox1.TabIndex = 38;
			this.groupBox1.TabStop = false;
			// 
			// demoVersRadioButton
			// 
			this.demoVersRadioButton.Location = new System.Drawing.Point(8, 80);
			this.demoVersRadioButton.Name = "demoVersRadioButton";
			this.demoVersRadioButton.Size = new System.Drawing.Size(164, 32);
			this.demoVersRadioButton.TabIndex = 1;
			this.demoVersRadioButton.Text = "re rter";
			this.demoVersRadioButton.CheckedChanged += new System.EventHandler(this.OnDemoVersionChcanged);
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label12.ForeColor = System.Drawing.Color.DimGray;
			this.label12.Location = new System.Drawing.Point(314, 22);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(196, 22);
			this.label12.TabIndex = 15;
			this.label12.Text = "Set version of module";
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label11.ForeColor = System.Drawing.Color.DimGray;
			this.label11.Location = new System.Drawing.Point(314, 61);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(193, 33);
			this.label11.TabIndex = 14;
			this.label11.Text = "Allows to set trial period for compiled module";
			this.label11.Click += new System.EventHandler(this.label11_Click);
			// 
			// minorVersUpDown2
			// 
			this.minorVersUpDown2.AltInc = decimal.One;
			this.minorVersUpDown2.CtrlInc = decimal.One;
			this.minorVersUpDown2.Location = new System.Drawing.Point(246, 20);
			this.minorVersUpDown2.Name = "minorVersUpDown2";
			this.minorVersUpDown2.Size = new System.Drawing.Size(55, 21);
			this.minorVersUpDown2.TabIndex = 10;
			this.minorVersUpDown2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.minorVersUpDown2.ThousandsSeparator = true;
			this.minorVersUpDown2.ValueDescription = null;
			// 
			// majorVersUpDown1
			// 
			this.majorVersUpDown1.AltInc = decimal.One;
			this.majorVersUpDown1.CtrlInc = decimal.One;
			this.majorVersUpDown1.Location = new System.Drawing.Point(178, 20);
			this.majorVersUpDown1.Name = "majorVersUpDown1";
			this.majorVersUpDown1.Size = new System.Drawing.Size(55, 21);
			this.majorVersUpDown1.TabIndex = 9;
			this.majorVersUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.majorVersUpDown1.ThousandsSeparator = true;
			this.majorVersUpDown1.Value = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.majorVersUpDown1.ValueDescription = null;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 15);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(164, 29);
			this.label3.TabIndex = 4;
			this.label3.Text = "reter te";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// expDatePicker
			// 
			this.expDatePicker.Enabled = false;
			this.expDatePicker.Location = new System.Drawing.Point(178, 86);
			this.expDatePicker.Name = "expDatePicker";
			this.expDatePicker.Size = new System.Drawing.Size(123, 21);
			this.expDatePicker.TabIndex = 3;
			// 
			// fullVersRadioButton
			// 
			this.fullVersRadioButton.Checked = true;
			this.fullVersRadioButton.Location = new System.Drawing.Point(8, 59);
			this.fullVersRadioButton.Name = "fullVersRadioButton";
			this.fullVersRadioButton.Size = new System.Drawing.Size(290, 24);
			this.fullVersRadioButton.TabIndex = 0;
			this.fullVersRadioButton.TabStop = true;
			this.fullVersRadioButton.Text = "re rter";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.passwordTextBox);
			this.groupBox2.Controls.Add(this.generatePassButton);
			this.groupBox2.Controls.Add(this.protectCheckBox);
			this.groupBox2.Location = new System.Drawing.Point(6, 119);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(518, 85);
			this.groupBox2.TabIndex = 39;
			this.groupBox2.TabStop = false;
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label10.ForeColor = System.Drawing.Color.DimGray;
			this.label10.Location = new System.Drawing.Point(314, 16);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(193, 60);
			this.label10.TabIndex = 13;
			this.label10.Text = "Create password that will be asked before running compiled module";
			this.label10.Click += new System.EventHandler(this.label10_Click);
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Enabled = false;
			this.passwordTextBox.Location = new System.Drawing.Point(8, 53);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new System.Drawing.Size(293, 21);
			this.passwordTextBox.TabIndex = 3;
			// 
			// generatePassButton
			// 
			this.generatePassButton.Enabled = false;
			this.generatePassButton.Location = new System.Drawing.Point(204, 17);
			this.generatePassButton.Name = "generatePassButton";
			this.generatePassButton.Size = new System.Drawing.Size(97, 23);
			this.generatePassButton.TabIndex = 12;
			this.generatePassButton.Click += new System.EventHandler(this.OnCreatePassword);
			// 
			// protectCheckBox
			// 
			this.protectCheckBox.Location = new System.Drawing.Point(8, 13);
			this.protectCheckBox.Name = "protectCheckBox";
			this.protectCheckBox.Size = new System.Drawing.Size(184, 32);
			this.protectCheckBox.TabIndex = 11;
			this.protectCheckBox.Text = "re rtert";
			this.protectCheckBox.CheckedChanged += new System.EventHandler(this.OnCheckedPass);
			// 
			// CreateProjectScreenWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(530, 325);
			this.Controls.Add(this.wizard);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateProjectScreenWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CreateProjectScreenWizard";
			this.languageWizardPage.ResumeLayout(false);
			this.languageWizardPage.PerformLayout();
			this.templateWizardPage.ResumeLayout(false);
			this.templateWizardPage.PerformLayout();
			this.setupWizardPage.ResumeLayout(false);
			this.setupWizardPage.PerformLayout();
			this.optionalWizardPage.ResumeLayout(false);
			this.optionalWizardPage.PerformLayout();
			this.page5.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.minorVersUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.majorVersUpDown1)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}

		#region Ctor

		public CreateProjectScreenWizard()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The designer leaves the wizard on its last page; starting at index 0 makes the flow
			// begin with the language choice.
			wizard.SelectedIndex = 0;
			// Page 0 forbids Finish, matching the rule that OnStepView applies on later page
			// entries.
			wizard.FinishButton.Enabled = false;

			// Arrays are index-aligned with their description label arrays; ChangAllLabelsColor
			// and FillTemplates rely on matching positions.
			languages = new RadioButton[] { language1RB, language2RB, language3RB, language4RB};
			templates = new RadioButton[] { template1RB, template2RB, template3RB, template4RB};
			descriptionsOfTemplates = new Label[] { template1Label, template2Label, template3Label, template4Label};
			descriptionsOfLanguages = new Label[] { language1Label, language2Label, language3Label, language4Label};
			// The radio arrays must be filled before this call, which reads the languages array
			// and picks the first entry as the current language.
			FillLanguages();

			// Localize overwrites the title with a default, so the generated file name is assigned
			// afterwards to take precedence.
			Localize();
			// Directory.Exists returns false for a null or empty string, so either of those also
			// leads to the solution path.
			string savePath = Builder.Instance.GetSolutionManager().GetOutputPath();
			// Falls back to the solution path when the configured output path does not exist on
			// disk.
			projPathTextBox.Text = Directory.Exists( savePath ) ? savePath :
				Builder.Instance.GetSolutionManager().GetSolutionPath();
			// Receives the form itself, after the language and paths are set, so it can read the
			// current state through this form's members.
			titleTextBox.Text = CreateProjectScreen.CreateNewFileName(this);
		}

		#endregion

		#region Methods

		public void Localize()
		{
			label4.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.comments") + ":";
			groupBox2.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.protection");
			generatePassButton.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.create");
			protectCheckBox.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.protection.pass");
			groupBox1.Text =com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.version");
			demoVersRadioButton.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.create.demo") + ":";
			fullVersRadioButton.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.create.unlim");
			titleTextBox.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.untitled");
			copyRightTextBox.Text = "(C) " + com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.company");
			companyTextBox.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.company");
			label6.Text =com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.company") + ":";
			authorTextBox.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.author");
			nameDateOfCreation.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.create.date") + ":";
			nameTitleLabel.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.name") + ":";
			nameCopyRightLabel.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.copyrights") + " (с):";
			nameAuthorLabel.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.author") + ":";
			pathLabel.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.saveto") + ":";
			label3.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.templates") + ":";
			Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.create.new");
			outputLabel.Text = com.bravoro.zendetro.util.Resources.getResource(
				"builder.createprojectform.output");
		}

		private void FillLanguages()
		{
			// Assumes at least four language definitions; fewer would throw when indexing past the
			// list.
			List<LanguageDefinition> definitions = LanguagesDesciptor.Instance.LanguageDefinition;
			for( int i = 0; i < languages.Length; i++ )
			{
				// The button shows the language enum's name, and the Tag keeps the whole
				// definition so that OnLanguageChanged can read it back with a cast.
				languages[i].Text = definitions[i].Language.ToString();
				languages[i].Tag = definitions[i];
			}
			languages[0].Checked = true;
			// Called directly because CheckedChanged does not fire when the button was already
			// checked by the designer, so the language field would keep its empty default.
			OnLanguageChanged( languages[0], null );
		}

		/// <summary>
		/// Rebuilds the template buttons from the current language's type list each time the
		/// template page is entered. Example: if the types are Indicator and Trader and template is
		/// Trader, buttons 1 and 2 show those types, selected becomes 1, and buttons 3 and 4 are
		/// hidden. If template were Broker instead, button 1 (Indicator) would be chosen.
		/// </summary>
		private void FillTemplates()
		{
			// If the previously chosen template type is not offered by the new language, the first
			// template is selected instead.
			int selected = 0;
			List<TypeDefinition> types = language.Types;
			for( int i = 0; i < templates.Length; i++ )
			{
				// Only as many radio buttons as the language has types are shown; the rest are
				// hidden, and types beyond the fourth are ignored.
				if( i < types.Count )
				{
					templates[i].Text = types[i].Title;
					// The Tag holds the boxed ProjectType, which OnTemplateChanged unboxes. The
					// button text, which is the type's Title, becomes templateName.
					templates[i].Tag = types[i].Type;
					if( types[i].Type == template )
					{
						selected = i;
					}
					// The description is looked up by type, not by position, so it follows a type
					// to whichever slot it lands in.
					descriptionsOfTemplates[i].Text = GetModuleDescription( types[i].Type );
					templates[i].Visible = true;
					descriptionsOfTemplates[i].Visible = true;
				}
				else
				{
					templates[i].Visible = false;
					descriptionsOfTemplates[i].Visible = false;
				}
			}
			templates[selected].Checked = true;
			// Forced call so template and templateName update even when the selected button was
			// already checked and no event fires.
			OnTemplateChanged( templates[selected], null );
		}

		/// <summary>
		/// Runs on each entry to the setup page, so returning there replaces any output folder
		/// picked earlier with the browse button.
		/// </summary>
		private void UpdateOutputDirectory()
		{
			// Types not listed here leave the output box unchanged.
			switch( template )
			{
				case ProjectType.Broker:
					outputTextBox.Text = Builder.Instance.GetSolutionManager().GetOutputDirectory( ProjectType.Broker );
					break;
				case ProjectType.Indicator:
					outputTextBox.Text = Builder.Instance.GetSolutionManager().GetOutputDirectory( ProjectType.Indicator );
					break;
				case ProjectType.Include:
					outputTextBox.Text = Builder.Instance.GetSolutionManager().GetOutputDirectory( ProjectType.Include );
					break;
				case ProjectType.Trader:
					outputTextBox.Text = Builder.Instance.GetSolutionManager().GetOutputDirectory( ProjectType.Trader );
					break;
			}
		}

		private void FillComments()
		{
			commentsTextBox.Text = "Comments for " + titleTextBox.Text;
		}

		private void OnCancel( object Source,  System.EventArgs e )
		{
			// Setting DialogResult on a form shown with ShowDialog closes it, and the caller sees
			// Cancel.
			DialogResult = DialogResult.Cancel;
		}

		private void OnStepView( Crownwood.DotNetMagic.Controls.WizardPage page, Crownwood.DotNetMagic.Controls.WizardControl wc )
		{
			// Page-entry hooks refresh dependent data: templates follow the chosen language and
			// the output folder follows the chosen template. Finish is allowed only from the setup
			// page onward.
			switch( wc.SelectedIndex )
			{
				case 0:
					wizard.FinishButton.Enabled = false;
					break;
				case 1:
					// Re-running on every visit means a language changed on page 0 is reflected
					// when the user moves forward again.
					FillTemplates();
					wizard.FinishButton.Enabled = false;
					break;
				case 2:
					UpdateOutputDirectory();
					wizard.FinishButton.Enabled = true;
					break;
				case 3:
					// Regenerated on each visit, so edits to the comments are replaced after
					// returning to this page.
					FillComments();
					wizard.FinishButton.Enabled = true;
					break;
				case 4:
					wizard.FinishButton.Enabled = true;
					break;
			}
		}

		/// <summary>
		/// Highlights the description at the same index as the checked button and dims all the
		/// others.
		/// </summary>
		void ChangAllLabelsColor( RadioButton[] rbs, RadioButton rbChanging, Label[] labels )
		{
			// Expects labels to have at least as many entries as rbs, in the same order.
			for( int i = 0; i < rbs.Length; i++ )
			{
				if( rbs[i] != rbChanging )
				{
					labels[i].ForeColor = Color.DimGray;
				}
				else
				{
					labels[i].ForeColor = Color.Black;
				}
			}
		}

		private void OnLanguageChanged( object sender, System.EventArgs e)
		{
			// CheckedChanged fires for both the button being cleared and the one being set; only
			// the newly checked one is acted on.
			if( !((RadioButton)sender).Checked )
			{
				return;
			}
			// Only the language is updated here; the template buttons are rebuilt later, when the
			// template page is next entered.
			language = (LanguageDefinition)((RadioButton)sender).Tag;
			ChangAllLabelsColor( languages, (RadioButton)sender, descriptionsOfLanguages );
		}

		private void OnTemplateChanged(object sender, System.EventArgs e)
		{
			// Same guard as for languages: ignore the notification from the button that was
			// unchecked.
			if( !((RadioButton)sender).Checked )
			{
				return;
			}
			template = (ProjectType)((RadioButton)sender).Tag;
			// Stores the displayed title, which ModuleTypeName returns.
			templateName = ((RadioButton)sender).Text;
			ChangAllLabelsColor( templates, (RadioButton)sender, descriptionsOfTemplates );
		}

		private void OnButtonClickPath( object Source,  System.EventArgs e )
		{
			string projPath = projPathTextBox.Text;
			// The current box text is passed by reference as the starting folder. The box changes
			// only when BrowseFolder returns true, so a cancelled dialog keeps the old text.
			if( Builder.Instance.BrowseFolder( ref projPath ) )
			{
				projPathTextBox.Text = projPath;
			}
		}

		private void OnButtonClickOut( object Source,  System.EventArgs e )
		{
			// Same pattern as the save folder browse, applied to the output box.
			string outputPath = outputTextBox.Text;
			if( Builder.Instance.BrowseFolder( ref outputPath ) )
			{
				outputTextBox.Text = outputPath;
			}
		}

		private void OnDemoVersionChcanged(object sender, System.EventArgs e)
		{
			// The date picker follows the trial radio button, so it is editable only for a trial
			// build.
			pathLabel.Enabled = demoVersRadioButton.Checked;
			expDatePicker.Enabled = demoVersRadioButton.Checked;
		}

		private void OnCheckedPass( object Source,  System.EventArgs e )
		{
			// Password controls are enabled only while protection is checked; the password text is
			// returned whether or not they are enabled.
			passwordTextBox.Enabled = protectCheckBox.Checked;
			label3.Enabled = protectCheckBox.Checked;
			generatePassButton.Enabled = protectCheckBox.Checked;
		}

		/// <summary>
		/// Generates random password.
		/// </summary>
		private void OnCreatePassword( object Source,  System.EventArgs e )
		{
			// A cryptographic generator is used for every draw and disposed once the password is
			// built.
			using( RandomNumberGenerator random = new RNGCryptoServiceProvider() )
			{
				// Length is 6 plus a random 0..5, so passwords are 6 to 11 characters; the product
				// with a value below 1 never reaches 6.
				int length = 6 + (int)(NextRandomDouble( random ) * 6);
				// Each character uses two random draws: one picks the character class and one
				// picks the offset within it. Example: a first draw of 0.2 selects lowercase, then
				// a second draw of 0.5 gives (byte)12.5 = 12, which is 'm'. A length draw of 0.75
				// gives 6 + (int)4.5 = 10 characters.
				string _password = "";
				for( int i = 0; i < length; i++ )
				{
					double next = NextRandomDouble( random );
					// About 40% of characters are lowercase, 40% uppercase and 20% digits, drawn
					// from the band 0.4 to 0.6 of one random value.
					if( next < 0.4 ){
						// Multiplying by 25 rather than 26 gives offsets 0..24, so 'z' is never
						// produced; the same holds for 'Z' on the uppercase branch.
						_password += (char)( (byte)'a' + (byte)( 25 * NextRandomDouble( random ) ) );
					}else if( next > 0.6 ){
						_password += (char)( (byte)'A' + (byte)( 25  * NextRandomDouble( random ) ) );
					}else{
						// Offsets 0..9 cover all ten digits because the random value stays below
						// 1.
						_password += (char)( (byte)'0' + (byte)( 10  * NextRandomDouble( random ) ) );
					}
				}
				passwordTextBox.Text = _password;
			}
		}

		/// <summary>
		/// Builds a double from eight fresh random bytes. Because every bit is random, the byte
		/// order BitConverter uses does not affect uniformity. Example: eight 0xFF bytes shift to
		/// 2^53 - 1, which gives the largest result, 1 - 2^-53.
		/// </summary>
		private static double NextRandomDouble( RandomNumberGenerator random )
		{
			byte[] bytes = new byte[8];
			random.GetBytes( bytes );
			// Keeps the top 53 bits of a random 64-bit value and divides by 2^53, giving a uniform
			// double in [0, 1) with one step per representable mantissa value; 1.0 itself is never
			// returned.
			return ( BitConverter.ToUInt64( bytes, 0 ) >> 11 ) / (double)( 1UL << 53 );
		}

		/// <summary>
		/// Unknown types get an empty description.
		/// </summary>
		private String GetModuleDescription( ProjectType type )
		{
			// These texts overwrite the designer's description labels in FillTemplates. Script,
			// among others, falls through to the empty string.
			switch(type)
			{				
				case ProjectType.Include:
					return "Union of functions that can be used in other modules";
				case ProjectType.Indicator:
					return "Indicator is programm for technical analyse and visualization of its results";
				case ProjectType.Trader:
					return "It's a program for automation trading";
				case ProjectType.Broker:
                    return "It's a program that can be run at the broker's PC for automatic submiting or refusing trader's requests";
            }
			return "";
		}

		private void OnCompletedStep(object Source, System.EventArgs e)
		{
			// The dialog stays open when the name check fails, since DialogResult is not set.
			if( !CreateProjectScreen.CheckNewFileName( this ) )
			{
				return;
			}
			// Closes the modal dialog with OK, after which the caller reads the properties.
			DialogResult = DialogResult.OK;
		}

		private void OnNextClick(object Source, System.ComponentModel.CancelEventArgs e)
		{
			// Name validation runs only when leaving the setup page, where the name and folders
			// are entered.
			if( wizard.SelectedIndex == 2 &&
				!CreateProjectScreen.CheckNewFileName( this ) )
			{
				// Cancelling the Next click keeps the wizard on the setup page so the name can be
				// corrected.
				e.Cancel = true;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// An explicit interface member: Form.Name still returns the control name, and only a
		/// reference typed as IInformation gets the title text.
		/// </summary>
		string IInformation.Name
		{
			get{ return titleTextBox.Text; }
		}

		/// <summary>
		/// Returns the save folder text rather than a file path.
		/// </summary>
		public string FileName
		{
			get{ return projPathTextBox.Text; }
		}

		public ProgramLanguage ModuleLanguage
		{
			// Returns the language of the definition stored by the last checked language button.
			get{ return language.Language; }
		}

		public ProjectType ModuleType
		{
			get{ return template; }
		}

		public string ModuleTypeName
		{
			get{ return templateName; }
		}

		public string Comments
		{
			get{ return commentsTextBox.Text; }
		}

		public string Version
		{
			// Both spinner values are truncated to integers, e.g. 1 and 0 give "1.0".
			get{ return ((int)majorVersUpDown1.Value).ToString() + "." +
					    ((int)minorVersUpDown2.Value).ToString(); }
		}

		public string Author
		{
			get{ return authorTextBox.Text; }
		}

		public string Company
		{
			get{ return companyTextBox.Text; }
		}

		public string Copyright
		{
			get{ return copyRightTextBox.Text; }
		}

		public DateTime DateOfCreation
		{
			get{ return dateOfCreationPicker.Value; }
		}

		public DateTime ExpirationDate
		{
			// A full version reports a zero-tick DateTime, meaning no expiry; otherwise the picker
			// date is the trial end.
			get{ return fullVersRadioButton.Checked ? new DateTime( 0 ) :
					   expDatePicker.Value; }
		}

		public string	Password
		{
			get{ return passwordTextBox.Text; }
		}

		public string OutputDirectory
		{
			// Returns the text as typed or browsed; this form does not check that the folder
			// exists.
			get{ return outputTextBox.Text; }
		}
		#endregion

		/// <summary>
		/// These empty handlers are referenced by label Click subscriptions in InitializeComponent,
		/// so deleting them means removing those subscriptions too.
		/// </summary>
		private void label1_Click(object sender, System.EventArgs e)
		{

		}

		private void label10_Click(object sender, System.EventArgs e)
		{

		}

		private void label11_Click(object sender, System.EventArgs e)
		{

		}
	}
}
