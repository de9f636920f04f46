/*
 * Runs the main window of a script builder and debugger on top of the shared trading-window base
 * class. Create stores the window in the base instance field, and initialize(starter, args) builds
 * it in a fixed order: designer controls first, then compiler settings, the shared Solution and
 * the debugging StartupController, then the base window, whose menus are refilled with the
 * builder's items. Builder panels are created by OpenPanel from mode strings and found again by
 * GetPanelsByMode, which scans the WorkSpace held in every tab's Tag. Edit, find, build and debug
 * commands act on the active EditorsPanel's Editor, on the solution or on the runner. Menu
 * drop-down handlers compute Enabled states that UpdateToolbars copies to the toolbar buttons, and
 * the hot-key members mirror the menu shortcuts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.HashtableConverters;
using Bootstrap;
using Testing;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.table.setupscreen;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Controls;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime.PTLSystem;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace com.bravoro.zendetro.controls.builder
{
    /// <summary>
    /// The constructor registers every instance as a key-up handler with HotKeysBase, and
    /// Panel_KeyUp, PanelName and PanelHotKeys supply the shortcut behaviour. Localize together
    /// with Builder_OnInitDone re-translates the window and its panels.
    /// </summary>
    public class Builder : gui.NetTrader, IBuilderLocalizable, IHotKeyPanel
    {
        #region Private fields

        /// <summary>
        /// Holds the new, open, save and save-all buttons. It is created undocked and placed in
        /// TopStripPanel by InitToolbars, which also gives its buttons their icons and Click
        /// handlers.
        /// </summary>
        private CustomToolStrip CommonToolStrip;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton saveAsToolStripButton;
        /// <summary>
        /// Despite its place among the common-strip fields, this separator goes into EditToolStrip,
        /// between the replace button and the indent buttons.
        /// </summary>
        private ToolStripSeparator mainToolStripSeparator1;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripButton deleteToolStripButton;
        private ToolStripSeparator mainToolStripSeparator2;
        private ToolStripButton undoToolStripButton;
        private ToolStripButton redoToolStripButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton findToolStripButton;
        private ToolStripButton replaceToolStripButton;
        private ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// The build button is added to DebugToolStrip's item list, after the breakpoint button,
        /// and not to CommonToolStrip. InitToolbars wires it to the same handler as the build menu
        /// item.
        /// </summary>
        private ToolStripButton buildToolStripButton;
        /// <summary>
        /// Holds the clipboard, undo and redo, find and replace, indent and comment buttons. Their
        /// Enabled states are set in UpdateToolbars from the matching Edit menu items.
        /// </summary>
        private CustomToolStrip EditToolStrip;
        private ToolStripButton intLeftToolStripButton;
        private ToolStripButton intRightToolStripButton;
        private ToolStripButton commentToolStripButton;
        private ToolStripButton uncommentToolStripButton;
        /// <summary>
        /// Holds run, stop, the three step buttons, the breakpoint button and the build button.
        /// Stop and step out are enabled and disabled only by the debugging Start and Finish
        /// events.
        /// </summary>
        private CustomToolStrip DebugToolStrip;
        private ToolStripButton runToolStripButton;
        private ToolStripButton stopToolStripButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton stepIntoToolStripButton;
        private ToolStripButton stepOverToolStripButton;
        private ToolStripButton stepOutToolStripButton;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton newBPToolStripButton;
        /// <summary>
        /// The designer's own menu strip. initialize moves its menus into the base menuStrip1 and
        /// then hides it, so it is never shown with items.
        /// </summary>
        private MenuStrip mainMenu;
        /// <summary>
        /// Only a source of items. initialize moves its seven drop-down items into the base File
        /// menu, where menuFile_DropDownOpening counts on their number.
        /// </summary>
        private ToolStripMenuItem menuFileBuilder;
        private ToolStripMenuItem newMenuItem;
        private ToolStripMenuItem newFromWizardMenuItem;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem saveAllMenuItem;
        private ToolStripMenuItem closeMenuItem;
        private ToolStripSeparator fileSeparator2;
        /// <summary>
        /// Receives the base class's four workspace items (new, load, save, save as) as its
        /// drop-down during initialize.
        /// </summary>
        private ToolStripMenuItem workspaceMenuItem;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem undoMenuItem;
        private ToolStripMenuItem redoMenuItem;
        private ToolStripSeparator editSeparator1;
        private ToolStripMenuItem cutMenuCommand;
        private ToolStripMenuItem menuCopyCommand;
        private ToolStripMenuItem menuPasteCommand;
        private ToolStripMenuItem menuDeleteCommand;
        private ToolStripSeparator editSeparator2;
        private ToolStripMenuItem menuSelectAllCommand;
        private ToolStripSeparator editSeparator3;
        private ToolStripMenuItem menuFindCommand;
        private ToolStripMenuItem menuReplaceCommand;
        private ToolStripMenuItem menuProject;
        private ToolStripMenuItem compileModuleMenuItem;
        private ToolStripMenuItem compileAllModulesMenuItem;
        private ToolStripSeparator projectSeparator2;
        private ToolStripMenuItem moduleSettingsMenuItem;
        private ToolStripMenuItem moduleMergeMenuItem;
        private ToolStripMenuItem menuDebug;
        private ToolStripMenuItem runMenuItem;
        private ToolStripMenuItem stopMenuItem;
        private ToolStripMenuItem stepIntoMenuItem;
        private ToolStripMenuItem stepOverMenuItem;
        private ToolStripMenuItem stepOutMenuItem;
        private ToolStripMenuItem newBPMenuItem;
        private ToolStripMenuItem clearAllBPMenuItem;
        /// <summary>
        /// A holding menu for the panel items. initialize moves its seven items into the base View
        /// menu, and the menu itself is never added to a strip.
        /// </summary>
        private ToolStripMenuItem menuPanels;
        private ToolStripMenuItem explorerPanelMenuItem;
        private ToolStripMenuItem outputPanelMenuItem;
        private ToolStripMenuItem watchPanelMenuItem;
        private ToolStripMenuItem strategyResultsMenuItem;
        private ToolStripMenuItem testerPanelMenuItem;
        private ToolStripMenuItem editorsPanelMenuItem;
        private ToolStripMenuItem findResultsMenuItem;
        private ToolStripMenuItem functionLookupMenuItem;
        private ToolStripSeparator fileSeparator1;
        /// <summary>
        /// Opens the login screen chosen by Const.getLoginScreenType and then re-applies the
        /// connections through RefactorConnections.
        /// </summary>
        private ToolStripMenuItem connectMenuItem;
        /// <summary>
        /// Status-bar panel that shows the editor's line and column. It is created in initialize,
        /// so it is null before then and SetLineColumn and ClearLineColumn check for that.
        /// </summary>
        private StatusPanel panelInfo2;
        /// <summary>
        /// Status-bar panel that hosts progressBar, inserted at status slot 1 in initialize.
        /// </summary>
        private StatusPanel panelInfo;
        /// <summary>
        /// Created in initialize and docked to fill panelInfo. Every Progress method tests it for
        /// null, since compilation events could arrive before it exists.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Set true by InitToolbars once the toolbar buttons have their icons and Click handlers. A
        /// second call then returns at once.
        /// </summary>
        public bool initToolbar;

        /// <summary>
        /// Raised once by OnInitDone at the end of initialize(starter), after the menus have been
        /// rebuilt and localized.
        /// </summary>
        internal event EventHandler Started;
        /// <summary>
        /// Compiler settings of this window. They also hold the workspace path, the projects path,
        /// the last chosen folder in ProjectFilter, the language and the recent working files, and
        /// their Save event re-localizes the window.
        /// </summary>
        private CompilerSettings builderSettings;
        /// <summary>
        /// The solution shared by the editors, explorer, function lookup and strategy results
        /// panels created here. Build, save and run commands work on it.
        /// </summary>
        private Solution solution;
        /// <summary>
        /// Runs and debugs modules. Its Start and Finish events switch stop and step out on and
        /// off, and Runner comes from its GetTestRunner.
        /// </summary>
        private StartupController debuggingThread;
        /// <summary>
        /// True from the debugging Start event until the Finish event, so it marks a session in
        /// progress. menuDebug_DropDownOpening uses it to decide whether Run is allowed.
        /// </summary>
        private bool hasBreakPoints;
        /// <summary>
        /// Index into editorList of the editor where the all-open search resumes. It is set by
        /// PrepareSearchEditors and by each hit in Find.
        /// </summary>
        private int FindIndex;
	    /// <summary>
	    /// With lastWhat, lastSearchUp and lastFindPlace, the parameters of the previous Find call,
	    /// which IsSameSearch compares with the current call and then overwrites.
	    /// </summary>
	    private EditorsPanel lastEditor;
        private string lastWhat;
        private bool lastSearchUp;
        /// <summary>
        /// Set after a search pass ends without a hit. The next Find then restarts from the start
        /// of the selection range, or rebuilds the editor list in all-open mode, and a second miss
        /// in a row shows the not-found message.
        /// </summary>
        private bool fFindWrapAround;
        /// <summary>
        /// Static solution for editors opened inside other applications' workspaces by EditExternal
        /// and CreateStrategyOnAlert. It is created on first use by either method and then kept for
        /// the rest of the process.
        /// </summary>
        private static Solution externalSolution;
        /// <summary>
        /// Compiler settings that belong to externalSolution and are created with it.
        /// </summary>
        private static CompilerSettings externalSettings;

        #endregion

        #region Private methods

        /// <summary>
        /// Creates every menu item, toolbar button and separator, fills the three toolbars and the
        /// designer menus, and sets names, sizes, shortcut keys and menu Click handlers. Icons and
        /// toolbar Click handlers are added later by InitToolbars and initMainMenuImages.
        /// initialize calls this first, because the later steps move these items into the base
        /// menus.
        /// </summary>
        private void InitializeComponent()
        {
	        this.CommonToolStrip = new CustomToolStrip();
	        this.newToolStripButton = new ToolStripButton();
	        this.openToolStripButton = new ToolStripButton();
	        this.saveToolStripButton = new ToolStripButton();
	        this.saveAsToolStripButton = new ToolStripButton();
	        this.mainToolStripSeparator1 = new ToolStripSeparator();
	        this.cutToolStripButton = new ToolStripButton();
	        this.copyToolStripButton = new ToolStripButton();
	        this.pasteToolStripButton = new ToolStripButton();
	        this.deleteToolStripButton = new ToolStripButton();
	        this.mainToolStripSeparator2 = new ToolStripSeparator();
	        this.undoToolStripButton = new ToolStripButton();
	        this.redoToolStripButton = new ToolStripButton();
	        this.toolStripSeparator3 = new ToolStripSeparator();
	        this.findToolStripButton = new ToolStripButton();
	        this.replaceToolStripButton = new ToolStripButton();
	        this.toolStripSeparator4 = new ToolStripSeparator();
	        this.buildToolStripButton = new ToolStripButton();
	        this.EditToolStrip = new CustomToolStrip();
	        this.intLeftToolStripButton = new ToolStripButton();
	        this.intRightToolStripButton = new ToolStripButton();
	        this.commentToolStripButton = new ToolStripButton();
	        this.uncommentToolStripButton = new ToolStripButton();
	        this.DebugToolStrip = new CustomToolStrip();
	        this.runToolStripButton = new ToolStripButton();
	        this.stopToolStripButton = new ToolStripButton();
	        this.toolStripSeparator5 = new ToolStripSeparator();
	        this.stepIntoToolStripButton = new ToolStripButton();
	        this.stepOverToolStripButton = new ToolStripButton();
	        this.stepOutToolStripButton = new ToolStripButton();
	        this.toolStripSeparator6 = new ToolStripSeparator();
	        this.newBPToolStripButton = new ToolStripButton();
	        this.mainMenu = new MenuStrip();
	        this.menuFileBuilder = new ToolStripMenuItem();
	        this.newMenuItem = new ToolStripMenuItem();
	        this.newFromWizardMenuItem = new ToolStripMenuItem();
	        this.openMenuItem = new ToolStripMenuItem();
	        this.saveMenuItem = new ToolStripMenuItem();
	        this.saveAllMenuItem = new ToolStripMenuItem();
	        this.fileSeparator1 = new ToolStripSeparator();
            this.connectMenuItem = new ToolStripMenuItem();
	        this.closeMenuItem = new ToolStripMenuItem();
	        this.fileSeparator2 = new ToolStripSeparator();
	        this.workspaceMenuItem = new ToolStripMenuItem();
	        this.menuEdit = new ToolStripMenuItem();
	        this.undoMenuItem = new ToolStripMenuItem();
	        this.redoMenuItem = new ToolStripMenuItem();
	        this.editSeparator1 = new ToolStripSeparator();
	        this.cutMenuCommand = new ToolStripMenuItem();
	        this.menuCopyCommand = new ToolStripMenuItem();
	        this.menuPasteCommand = new ToolStripMenuItem();
	        this.menuDeleteCommand = new ToolStripMenuItem();
	        this.editSeparator2 = new ToolStripSeparator();
	        this.menuSelectAllCommand = new ToolStripMenuItem();
	        this.editSeparator3 = new ToolStripSeparator();
	        this.menuFindCommand = new ToolStripMenuItem();
	        this.menuReplaceCommand = new ToolStripMenuItem();
	        this.menuProject = new ToolStripMenuItem();
	        this.compileModuleMenuItem = new ToolStripMenuItem();
	        this.compileAllModulesMenuItem = new ToolStripMenuItem();
	        this.projectSeparator2 = new ToolStripSeparator();
	        this.moduleSettingsMenuItem = new ToolStripMenuItem();
	        this.moduleMergeMenuItem = new ToolStripMenuItem();
	        this.menuDebug = new ToolStripMenuItem();
	        this.runMenuItem = new ToolStripMenuItem();
	        this.stopMenuItem = new ToolStripMenuItem();
	        this.stepIntoMenuItem = new ToolStripMenuItem();
	        this.stepOverMenuItem = new ToolStripMenuItem();
	        this.stepOutMenuItem = new ToolStripMenuItem();
	        this.newBPMenuItem = new ToolStripMenuItem();
	        this.clearAllBPMenuItem = new ToolStripMenuItem();
            this.menuPanels = new ToolStripMenuItem();
	        this.explorerPanelMenuItem = new ToolStripMenuItem();
	        this.functionLookupMenuItem = new ToolStripMenuItem();
	        this.outputPanelMenuItem = new ToolStripMenuItem();
	        this.watchPanelMenuItem = new ToolStripMenuItem();
	        this.strategyResultsMenuItem = new ToolStripMenuItem();
	        this.testerPanelMenuItem = new ToolStripMenuItem();
	        this.findResultsMenuItem = new ToolStripMenuItem();
	        this.editorsPanelMenuItem = new ToolStripMenuItem();
            this.CommonToolStrip.SuspendLayout();
            this.EditToolStrip.SuspendLayout();
            this.DebugToolStrip.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.SuspendLayout();

            // 
            // CommonToolStrip
            // 
            this.CommonToolStrip.Dock = DockStyle.None;
            this.CommonToolStrip.Items.AddRange(new ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.saveAsToolStripButton});
            this.CommonToolStrip.Location = new Point(0, 25);
            this.CommonToolStrip.Name = "mainToolStrip";
            this.CommonToolStrip.Size = new Size(104, 25);
            this.CommonToolStrip.TabIndex = 1;
            this.CommonToolStrip.Tag = "builder.toolbar.Main";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.Name = "buttonNewCommand";
            this.newToolStripButton.Size = new Size(23, 22);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.Name = "buttonOpenCommand";
            this.openToolStripButton.Size = new Size(23, 22);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.Name = "buttonSaveCommand";
            this.saveToolStripButton.Size = new Size(23, 22);
            // 
            // saveAsToolStripButton
            // 
            this.saveAsToolStripButton.Name = "buttonSaveAsCommand";
            this.saveAsToolStripButton.Size = new Size(23, 22);
            // 
            // mainToolStripSeparator1
            // 
            this.mainToolStripSeparator1.Name = "mainToolStripSeparator1";
            this.mainToolStripSeparator1.Size = new Size(6, 25);
            // 
            // cutToolStripButton
            // 
            this.cutToolStripButton.Name = "buttonCutCommand";
            this.cutToolStripButton.Size = new Size(23, 22);
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.Name = "buttonCopyCommand";
            this.copyToolStripButton.Size = new Size(23, 22);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.Name = "buttonPasteCommand";
            this.pasteToolStripButton.Size = new Size(23, 22);
            // 
            // deleteToolStripButton
            // 
            this.deleteToolStripButton.Name = "buttonDeleteCommand";
            this.deleteToolStripButton.Size = new Size(23, 22);
            // 
            // mainToolStripSeparator2
            // 
            this.mainToolStripSeparator2.Name = "mainToolStripSeparator2";
            this.mainToolStripSeparator2.Size = new Size(6, 25);
            // 
            // undoToolStripButton
            // 
            this.undoToolStripButton.Name = "buttonUndoCommand";
            this.undoToolStripButton.Size = new Size(23, 22);
            // 
            // redoToolStripButton
            // 
            this.redoToolStripButton.Name = "buttonRedoCommand";
            this.redoToolStripButton.Size = new Size(23, 22);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // findToolStripButton
            // 
            this.findToolStripButton.Name = "buttonFindCommand";
            this.findToolStripButton.Size = new Size(23, 22);
            // 
            // replaceToolStripButton
            // 
            this.replaceToolStripButton.Name = "buttonReplaceCommand";
            this.replaceToolStripButton.Size = new Size(23, 22);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            // 
            // buildToolStripButton
            // 
            this.buildToolStripButton.Name = "buttonBuildCommand";
            this.buildToolStripButton.Size = new Size(23, 22);
            // 
            // EditToolStrip
            // 
            this.EditToolStrip.Dock = DockStyle.None;
            this.EditToolStrip.Items.AddRange(new ToolStripItem[] {
            this.cutToolStripButton,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.deleteToolStripButton,
            this.mainToolStripSeparator2,
            this.undoToolStripButton,
            this.redoToolStripButton,
            this.toolStripSeparator3,
            this.findToolStripButton,
            this.replaceToolStripButton,
            this.mainToolStripSeparator1,
            this.intLeftToolStripButton,
            this.intRightToolStripButton,
            this.commentToolStripButton,
            this.uncommentToolStripButton});
            this.EditToolStrip.Location = new Point(371, 25);
            this.EditToolStrip.Name = "editToolStrip";
            this.EditToolStrip.Size = new Size(306, 25);
            this.EditToolStrip.TabIndex = 2;
            this.EditToolStrip.Tag = "builder.toolbar.Edit";
            // 
            // intLeftToolStripButton
            // 
            this.intLeftToolStripButton.Name = "buttonIntLeftCommand";
            this.intLeftToolStripButton.Size = new Size(23, 22);
            // 
            // intRightToolStripButton
            // 
            this.intRightToolStripButton.Name = "buttonIntRightCommand";
            this.intRightToolStripButton.Size = new Size(23, 22);
            // 
            // commentToolStripButton
            // 
            this.commentToolStripButton.Name = "buttonCommentCommand";
            this.commentToolStripButton.Size = new Size(23, 22);
            // 
            // uncommentToolStripButton
            // 
            this.uncommentToolStripButton.Name = "buttonUnCommentCommand";
            this.uncommentToolStripButton.Size = new Size(23, 22);
            // 
            // debugToolStrip
            // 
            this.DebugToolStrip.Dock = DockStyle.None;
            this.DebugToolStrip.Items.AddRange(new ToolStripItem[] {
            this.runToolStripButton,
            this.stopToolStripButton,
            this.toolStripSeparator5,
            this.stepIntoToolStripButton,
            this.stepOverToolStripButton,
            this.stepOutToolStripButton,
            this.toolStripSeparator6,
            this.newBPToolStripButton,
            this.buildToolStripButton});
            this.DebugToolStrip.Location = new Point(371, 25);
            this.DebugToolStrip.Name = "debugToolStrip";
            this.DebugToolStrip.Size = new Size(185, 25);
            this.DebugToolStrip.TabIndex = 3;
            this.DebugToolStrip.Tag = "builder.toolbar.Debug";
            // 
            // runToolStripButton
            // 
            this.runToolStripButton.Name = "buttonRunCommand";
            this.runToolStripButton.Size = new Size(23, 22);
            // 
            // stopToolStripButton
            // 
            this.stopToolStripButton.Name = "buttonStopCommand";
            this.stopToolStripButton.Size = new Size(23, 22);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            // 
            // stepIntoToolStripButton
            // 
            this.stepIntoToolStripButton.Name = "buttonStepIntoCommand";
            this.stepIntoToolStripButton.Size = new Size(23, 22);
            // 
            // stepOverToolStripButton
            // 
            this.stepOverToolStripButton.Name = "buttonStepOverCommand";
            this.stepOverToolStripButton.Size = new Size(23, 22);
            // 
            // stepOutToolStripButton
            // 
            this.stepOutToolStripButton.Name = "buttonStepOutCommand";
            this.stepOutToolStripButton.Size = new Size(23, 22);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(6, 25);
            // 
            // newBPToolStripButton
            // 
            this.newBPToolStripButton.Name = "buttonNewBPCommand";
            this.newBPToolStripButton.Size = new Size(23, 22);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
            this.menuFileBuilder,
            this.menuEdit,
            this.menuProject,
            this.menuDebug});
            this.mainMenu.Location = new Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new Size(666, 24);
            this.mainMenu.TabIndex = 8;
            this.mainMenu.Text = "mainMenu";

            this.menuFileBuilder.DropDownItems.AddRange(new ToolStripItem[] {
            this.newMenuItem,
            this.newFromWizardMenuItem,
            this.openMenuItem,
            this.saveMenuItem,
            this.saveAllMenuItem,
            this.fileSeparator1,
            this.connectMenuItem});
            this.menuFileBuilder.Name = "menuFileBuilder";
            this.menuFileBuilder.Size = new Size(61, 20);
            this.menuFileBuilder.Text = "menuFile";
            this.menuFileBuilder.ToolTipText = "MenuItem";
            // 
            // newMenuItem
            // 
            this.newMenuItem.Name = "newMenuItem";
            this.newMenuItem.ShortcutKeys = Keys.N | Keys.Control;
            this.newMenuItem.Size = new Size(235, 22);
            this.newMenuItem.Text = "newMenuItem";
            this.newMenuItem.Click += new EventHandler(menuFileNewMenuItem_Click);
            // 
            // newFromWizardMenuItem
            // 
            this.newFromWizardMenuItem.Name = "newFromWizardMenuItem";
            this.newFromWizardMenuItem.Size = new Size(235, 22);
            this.newFromWizardMenuItem.Text = "newMenuItemFromWizard";
            this.newFromWizardMenuItem.Click += new EventHandler(menuFileNewFromWizardMenuItem_Click);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.ShortcutKeys = Keys.O | Keys.Control;
            this.openMenuItem.Size = new Size(235, 22);
            this.openMenuItem.Text = "openMenuItem";
            this.openMenuItem.Click += new EventHandler(menuFileOpenMenuItem_Click);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.ShortcutKeys = Keys.S | Keys.Control;
            this.saveMenuItem.Size = new Size(235, 22);
            this.saveMenuItem.Text = "saveMenuItem";
            this.saveMenuItem.Click += new EventHandler(menuFileSaveMenuItem_Click);
            // 
            // saveAllMenuItem
            // 
            this.saveAllMenuItem.Name = "saveAllMenuItem";
            this.saveAllMenuItem.ShortcutKeys = Keys.S | Keys.Shift | Keys.Control;
            this.saveAllMenuItem.Size = new Size(235, 22);
            this.saveAllMenuItem.Text = "saveAllMenuItem";
            this.saveAllMenuItem.Click += new EventHandler(menuFileSaveAll_Click);
            // 
            // fileSeparator1
            // 
            this.fileSeparator1.Name = "toolStripSeparator1";
            this.fileSeparator1.Size = new Size(232, 6);
            // 
            // connectMenuItem
            // 
            this.connectMenuItem.Name = "connectMenuItem";
            this.connectMenuItem.Size = new Size(235, 22);
            this.connectMenuItem.Text = "Connection Manager";
            this.connectMenuItem.Click += new EventHandler(menuViewConnectionMenuItem_Click);
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new ToolStripItem[] {
            this.undoMenuItem,
            this.redoMenuItem,
            this.editSeparator1,
            this.cutMenuCommand,
            this.menuCopyCommand,
            this.menuPasteCommand,
            this.menuDeleteCommand,
            this.editSeparator2,
            this.menuSelectAllCommand,
            this.editSeparator3,
            this.menuFindCommand,
            this.menuReplaceCommand});
            this.menuEdit.Name = "menuEdit";
            this.menuEdit.Size = new Size(63, 20);
            this.menuEdit.Text = "menuEdit";
            this.menuEdit.DropDownOpening += new EventHandler(menuEdit_DropDownOpening);
            // 
            // undoMenuItem
            // 
            this.undoMenuItem.Name = "undoMenuItem";
            this.undoMenuItem.ShortcutKeys = Keys.Z | Keys.Control;
            this.undoMenuItem.Size = new Size(237, 22);
            this.undoMenuItem.Text = "undoMenuItem";
            this.undoMenuItem.Click += new EventHandler(undoMenuItem_Click);
            // 
            // redoMenuItem
            // 
            this.redoMenuItem.Name = "redoMenuItem";
            this.redoMenuItem.ShortcutKeys = Keys.Y | Keys.Control;
            this.redoMenuItem.Size = new Size(237, 22);
            this.redoMenuItem.Text = "redoMenuItem";
            this.redoMenuItem.Click += new EventHandler(redoMenuItem_Click);
            // 
            // editSeparator1
            // 
            this.editSeparator1.Name = "editSeparator1";
            this.editSeparator1.Size = new Size(234, 6);
            // 
            // cutMenuCommand
            // 
            this.cutMenuCommand.Name = "cutMenuCommand";
            this.cutMenuCommand.ShortcutKeys = Keys.X | Keys.Control;
            this.cutMenuCommand.Size = new Size(237, 22);
            this.cutMenuCommand.Text = "cutMenuCommand";
            this.cutMenuCommand.Click += new EventHandler(cutMenuCommand_Click);
            // 
            // menuCopyCommand
            // 
            this.menuCopyCommand.Name = "menuCopyCommand";
            this.menuCopyCommand.ShortcutKeys = Keys.C | Keys.Control;
            this.menuCopyCommand.Size = new Size(237, 22);
            this.menuCopyCommand.Text = "menuCopyCommand";
            this.menuCopyCommand.Click += new EventHandler(menuCopyCommand_Click);
            // 
            // menuPasteCommand
            // 
            this.menuPasteCommand.Name = "menuPasteCommand";
            this.menuPasteCommand.ShortcutKeys = Keys.V | Keys.Control;
            this.menuPasteCommand.Size = new Size(237, 22);
            this.menuPasteCommand.Text = "menuPasteCommand";
            this.menuPasteCommand.Click += new EventHandler(menuPasteCommand_Click);
            // 
            // menuDeleteCommand
            // 
            this.menuDeleteCommand.Name = "menuDeleteCommand";
            this.menuDeleteCommand.ShortcutKeys = Keys.Delete | Keys.Control;
            this.menuDeleteCommand.Size = new Size(237, 22);
            this.menuDeleteCommand.Text = "menuDeleteCommand";
            this.menuDeleteCommand.Click += new EventHandler(menuDeleteCommand_Click);
            // 
            // editSeparator2
            // 
            this.editSeparator2.Name = "editSeparator2";
            this.editSeparator2.Size = new Size(234, 6);
            // 
            // menuSelectAllCommand
            // 
            this.menuSelectAllCommand.Name = "menuSelectAllCommand";
            this.menuSelectAllCommand.ShortcutKeys = Keys.A | Keys.Control;
            this.menuSelectAllCommand.Size = new Size(237, 22);
            this.menuSelectAllCommand.Text = "menuSelectAllCommand";
            this.menuSelectAllCommand.Click += new EventHandler(menuSelectAllCommand_Click);
            // 
            // editSeparator3
            // 
            this.editSeparator3.Name = "editSeparator3";
            this.editSeparator3.Size = new Size(234, 6);
            // 
            // menuFindCommand
            // 
            this.menuFindCommand.Name = "menuFindCommand";
            this.menuFindCommand.ShortcutKeys = Keys.F | Keys.Control;
            this.menuFindCommand.Size = new Size(237, 22);
            this.menuFindCommand.Text = "menuFindCommand";
            this.menuFindCommand.Click += new EventHandler(menuFindCommand_Click);
            // 
            // menuReplaceCommand
            // 
            this.menuReplaceCommand.Name = "menuReplaceCommand";
            this.menuReplaceCommand.ShortcutKeys = Keys.H | Keys.Control;
            this.menuReplaceCommand.Size = new Size(237, 22);
            this.menuReplaceCommand.Text = "menuReplaceCommand";
            this.menuReplaceCommand.Click += new EventHandler(menuReplaceCommand_Click);
            // 
            // menuProject
            // 
            this.menuProject.DropDownItems.AddRange(new ToolStripItem[] {
            this.compileModuleMenuItem,
            this.compileAllModulesMenuItem,
            this.projectSeparator2,
            this.moduleSettingsMenuItem,
            this.moduleMergeMenuItem});
            this.menuProject.Name = "menuProject";
            this.menuProject.Size = new Size(79, 20);
            this.menuProject.Text = "menuProject";
            this.menuProject.DropDownOpening += new EventHandler(menuProject_DropDownOpening);
            // 
            // compileModuleMenuItem
            // 
            this.compileModuleMenuItem.Name = "compileModuleMenuItem";
            this.compileModuleMenuItem.ShortcutKeys = Keys.F6;
            this.compileModuleMenuItem.Size = new Size(134, 22);
            this.compileModuleMenuItem.Text = "build";
            this.compileModuleMenuItem.Click += new EventHandler(menuProject_compileModuleMenuItem_Click);
            // 
            // compileAllModulesMenuItem
            // 
            this.compileAllModulesMenuItem.Name = "compileAllModulesMenuItem";
            this.compileAllModulesMenuItem.Size = new Size(134, 22);
            this.compileAllModulesMenuItem.Text = "rebuild";
            this.compileAllModulesMenuItem.Click += new EventHandler(menuProject_compileAllModulesMenuItem_Click);
            // 
            // projectSeparator2
            // 
            this.projectSeparator2.Name = "projectSeparator2";
            this.projectSeparator2.Size = new Size(131, 6);
            // 
            // moduleSettingsMenuItem
            // 
            this.moduleSettingsMenuItem.Name = "moduleSettingsMenuItem";
            this.moduleSettingsMenuItem.Size = new Size(134, 22);
            this.moduleSettingsMenuItem.Text = "properties";
            this.moduleSettingsMenuItem.Click += new EventHandler(menuProject_moduleSettingsMenuItem_Click);
            // 
            // moduleMergeMenuItem
            // 
            this.moduleMergeMenuItem.Name = "moduleMergeMenuItem";
            this.moduleMergeMenuItem.Size = new Size(134, 22);
            this.moduleMergeMenuItem.Text = "Merge Packages";
            this.moduleMergeMenuItem.Click += new EventHandler(menuProject_moduleMergeMenuItem_Click);
            // 
            // menuDebug
            // 
            this.menuDebug.DropDownItems.AddRange(new ToolStripItem[] {
            this.runMenuItem,
            this.stopMenuItem,
            this.stepIntoMenuItem,
            this.stepOverMenuItem,
            this.stepOutMenuItem,
            this.newBPMenuItem,
            this.clearAllBPMenuItem});
            this.menuDebug.Name = "menuDebug";
            this.menuDebug.Size = new Size(76, 20);
            this.menuDebug.Text = "menuDebug";
            this.menuDebug.DropDownOpening += new EventHandler(menuDebug_DropDownOpening);
            // 
            // runMenuItem
            // 
            this.runMenuItem.Name = "runMenuItem";
            this.runMenuItem.ShortcutKeys = Keys.F5;
            this.runMenuItem.Size = new Size(253, 22);
            this.runMenuItem.Text = "runMenuItem";
            this.runMenuItem.Click += new EventHandler(runMenuItem_Click);
            // 
            // stopMenuItem
            // 
            this.stopMenuItem.Name = "stopMenuItem";
            this.stopMenuItem.ShortcutKeys = Keys.F5 | Keys.Shift;
            this.stopMenuItem.Size = new Size(253, 22);
            this.stopMenuItem.Text = "stopMenuItem";
            this.stopMenuItem.Click += new EventHandler(stopMenuItem_Click);
            // 
            // stepIntoMenuItem
            // 
            this.stepIntoMenuItem.Name = "stepIntoMenuItem";
            this.stepIntoMenuItem.ShortcutKeys = Keys.F11;
            this.stepIntoMenuItem.Size = new Size(253, 22);
            this.stepIntoMenuItem.Text = "stepIntoMenuItem";
            this.stepIntoMenuItem.Click += new EventHandler(stepIntoMenuItem_Click);
            // 
            // stepOverMenuItem
            // 
            this.stepOverMenuItem.Name = "stepOverMenuItem";
            this.stepOverMenuItem.ShortcutKeys = Keys.F10;
            this.stepOverMenuItem.Size = new Size(253, 22);
            this.stepOverMenuItem.Text = "stepOverMenuItem";
            this.stepOverMenuItem.Click += new EventHandler(stepOverMenuItem_Click);
            // 
            // stepOutMenuItem
            // 
            this.stepOutMenuItem.Name = "stepOutMenuItem";
            this.stepOutMenuItem.ShortcutKeys = Keys.F11 | Keys.Shift;
            this.stepOutMenuItem.Size = new Size(253, 22);
            this.stepOutMenuItem.Text = "stepOutMenuItem";
            this.stepOutMenuItem.Click += new EventHandler(stepOutMenuItem_Click);
            // 
            // newBPMenuItem
            // 
            this.newBPMenuItem.Name = "newBPMenuItem";
            this.newBPMenuItem.ShortcutKeys = Keys.F9;
            this.newBPMenuItem.Size = new Size(253, 22);
            this.newBPMenuItem.Text = "newBPMenuItem";
            this.newBPMenuItem.Click += new EventHandler(menuNewBreakpointMenuItem_Click);
            // 
            // clearAllBPMenuItem
            // 
            this.clearAllBPMenuItem.Name = "clearAllBPMenuItem";
            this.clearAllBPMenuItem.ShortcutKeys = Keys.F9 | Keys.Shift | Keys.Control;
            this.clearAllBPMenuItem.Size = new Size(253, 22);
            this.clearAllBPMenuItem.Text = "clearAllBPMenuItem";
            this.clearAllBPMenuItem.Click += new EventHandler(menuClearBreakpointsMenuItem_Click);
            // 
            // closeMenuItem
            // 
            this.closeMenuItem.Name = "closeMenuItem";
            this.closeMenuItem.Size = new Size(184, 22);
            this.closeMenuItem.Text = "closeMenuItem";
            this.closeMenuItem.Click += new EventHandler(menuFileCloseMenuItem_Click);
            // 
            // fileSeparator2
            // 
            this.fileSeparator2.Name = "fileSeparator2";
            this.fileSeparator2.Size = new Size(181, 6);
            // 
            // workspaceMenuItem
            // 
            this.workspaceMenuItem.Name = "workspaceMenuItem";
            this.workspaceMenuItem.Size = new Size(184, 22);
            this.workspaceMenuItem.Text = "workspaceMenuItem";
            // 
            // menuPanels
            // 
            	this.menuPanels.DropDownItems.AddRange(new ToolStripItem[] {
                this.explorerPanelMenuItem,
                this.functionLookupMenuItem,
                this.outputPanelMenuItem,
                this.watchPanelMenuItem,
                this.strategyResultsMenuItem,
                this.testerPanelMenuItem,
                this.findResultsMenuItem
                });
            this.menuPanels.Name = "menuPanels";
            this.menuPanels.Size = new Size(76, 20);
            this.menuPanels.Text = "menuPanels";
            
            // 
            // explorerPanelMenuItem
            // 
            this.explorerPanelMenuItem.Name = "explorerPanelMenuItem";
            this.explorerPanelMenuItem.Size = new Size(161, 22);
            this.explorerPanelMenuItem.Text = "explorerPanel";
            this.explorerPanelMenuItem.Click += new EventHandler(menuExplorerPanelMenuItem_Click);
            // 
            // functionLookupMenuItem
            // 
            this.functionLookupMenuItem.Name = "functionLookupMenuItem";
            this.functionLookupMenuItem.Size = new Size(161, 22);
            this.functionLookupMenuItem.Text = "functionLookup";
            this.functionLookupMenuItem.Click += new EventHandler(menuFunctionLookupMenuItem_Click);
            // 
            // outputPanelMenuItem
            // 
            this.outputPanelMenuItem.Name = "outputPanelMenuItem";
            this.outputPanelMenuItem.Size = new Size(161, 22);
            this.outputPanelMenuItem.Text = "outputPanel";
            this.outputPanelMenuItem.Click += new EventHandler(menuOutputPanelMenuItem_Click);
            // 
            // watchPanelMenuItem
            // 
            	this.watchPanelMenuItem.Name = "watchPanelMenuItem";
            this.watchPanelMenuItem.Size = new Size(161, 22);
            this.watchPanelMenuItem.Text = "watchPanel";
            this.watchPanelMenuItem.Click += new EventHandler(menuWatchPanelMenuItem_Click);
            // 
            // strategyResultsMenuItem
            // 
            this.strategyResultsMenuItem.Name = "strategyResultsMenuItem";
            this.strategyResultsMenuItem.Size = new Size(161, 22);
            this.strategyResultsMenuItem.Text = "strategyResults";
            this.strategyResultsMenuItem.Click += new EventHandler(menuStrategyResultsMenuItem_Click);
            // 
            // testerPanelMenuItem
            // 
            this.testerPanelMenuItem.Name = "testerPanelMenuItem";
            this.testerPanelMenuItem.Size = new Size(161, 22);
            this.testerPanelMenuItem.Text = "testerPanel";
            this.testerPanelMenuItem.Click += new EventHandler(menuTestMenuItem_Click);
            // 
            // findResultsMenuItem
            // 
            this.findResultsMenuItem.Name = "findResultsMenuItem";
            this.findResultsMenuItem.Size = new Size(161, 22);
            this.findResultsMenuItem.Text = "findResults";
            this.findResultsMenuItem.Click += new EventHandler(menuFindResultsMenuItem_Click);
            // 
            // editorsPanelMenuItem
            // 
            this.editorsPanelMenuItem.Name = "editorsPanelMenuItem";
            this.editorsPanelMenuItem.Size = new Size(151, 22);
            this.editorsPanelMenuItem.Text = "editorsPanel";
            this.editorsPanelMenuItem.Click += new EventHandler(menuEditorsPanelMenuItem_Click);
            // Builder
            // 
            this.ClientSize = new Size(666, 271);
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.DebugToolStrip);
            this.Controls.Add(this.EditToolStrip);
            this.Controls.Add(this.CommonToolStrip);

            this.Name = "Builder";

            this.CommonToolStrip.ResumeLayout(false);
            this.CommonToolStrip.PerformLayout();
            this.EditToolStrip.ResumeLayout(false);
            this.EditToolStrip.PerformLayout();
            this.DebugToolStrip.ResumeLayout(false);
            this.DebugToolStrip.PerformLayout();
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Static Builder

        /// <summary>
        /// Create instance of MainWindow class.
        /// </summary>
        /// <returns>instance of MainWindow class.</returns>
        public static Builder Create()
        {
            // The instance is stored in the shared base field and subscribed to data-cache loading
            // before it is returned.
            instance = new Builder();
            BaseApplication.App.MultiDataCache.OnLoad += instance.MultiDataCache_OnLoad;
            // The cast cannot fail, because instance was set to a new Builder two lines above.
            return (Builder) instance;
        }

        #endregion

        #region Static Instance

        /// <summary>
        /// Return instance of MainWindow class.
        /// </summary>
        public static Builder Instance
        {
            get
            {
                // The "as" cast gives null while the shared instance field holds a different
                // window type, or before Create has run.
                return instance as Builder;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// The starting value means the first Find with any other place counts as a new search in
        /// IsSameSearch.
        /// </summary>
        private FindPlaces lastFindPlace = FindPlaces.ThisProject;
        /// <summary>
        /// approachStart and approachEnd hold the selection range used by the last selection-mode
        /// search. -1 means no range is remembered, and IsSameSearch resets both to -1 whenever the
        /// searched editor changes.
        /// </summary>
        private int approachStart = -1;
        private int approachEnd = -1;
        /// <summary>
        /// Snapshot of the active workspace's editor panels in panel order. PrepareSearchEditors
        /// rebuilds it, and all-open Find, FindAll and ReplaceAll walk it.
        /// </summary>
        private List<EditorsPanel> editorList = new List<EditorsPanel>();

        #endregion

        #region Internal contructor

        /// <summary>
        /// The constructor is internal, so instances come from Create, which also subscribes the
        /// window to data-cache loading.
        /// </summary>
        internal Builder()
        {
            // Subscribe to the hot keys processing
            HotKeysBase.GetInstance().GetKeyUpHandlers().Add(this);

            // The compiler's executors are installed as soon as the builder is constructed, before
            // any solution is created.
            LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLSystem(true));
        }

        #endregion

        #region ApplicationName

        /// <summary>
        /// The same builder name is returned by ThisProgramName and PanelName. Here it sets the
        /// window title and the About screen.
        /// </summary>
        private string ApplicationName
        {
            get
            {
                return Const.getBuilderName();
            }
        }

        #endregion

        #region ProgressBar

        /// <summary>
        /// Shows the bar with an empty 0..max range. Value is reset before the range changes, and
        /// since Minimum is always 0 here, the value 0 stays inside the range at every step.
        /// </summary>
        public void ProgressInit(int max)
        {
            // Before initialize has created the bar, progress calls do nothing.
            if (progressBar != null)
            {
                progressBar.Visible = true;
                progressBar.Value = 0;
                progressBar.Minimum = 0;
                progressBar.Maximum = max;
            }
        }

        /// <summary>
        /// Moves the bar forward by value. Together with ProgressInit it tracks work whose item
        /// count is known only roughly, because the bar grows when it is already full.
        /// </summary>
        public void ProgressInc(int value)
        {
            if (progressBar != null)
            {
                // Случай, когда кол-во элементов неизвестно, но известно, 
                // что их количество пока не больше 100.
                if (progressBar.Value == progressBar.Maximum)
                {
                    // When the item count is unknown, Value can reach Maximum before the work
                    // ends. Maximum grows by the same step first so the new Value stays in range.
                    // For example, Max 100, Value 100 and an increment of 1 give Max 101, Value
                    // 101.
                    progressBar.Maximum += value;
                }

                progressBar.Value += value;
            }
        }

        /// <summary>
        /// Single-step form used for counting items one at a time.
        /// </summary>
        public void ProgressInc()
        {
            ProgressInc(1);
        }

        /// <summary>
        /// Only hides the bar. Value and Maximum stay as they were until the next ProgressInit.
        /// </summary>
        public void ProgressDisable()
        {
            if (progressBar != null)
                progressBar.Visible = false;
        }

        public void ProgressSet(int value)
        {
            // Values above Maximum are ignored, not clamped, because a ProgressBar rejects a Value
            // outside Minimum..Maximum.
            if (progressBar != null && value <= progressBar.Maximum)
                progressBar.Value = value;
        }
        #endregion

        public void SetLineColumn(int line, int column)
        {
            // Editor positions are zero-based but the status bar shows them one-based. Line 0,
            // column 4 displays as "Ln 1", "Col 5".
            line++;
            column++;
            if (panelInfo2 != null)
                panelInfo2.Text = "     Ln " + line.ToString().PadRight(5) + "      Col " + column.ToString().PadRight(4) + "    ";
        }

        /// <summary>
        /// Called from UpdateToolBars(panel) whenever the newly active panel is not an editor, so
        /// no stale position stays in the status bar.
        /// </summary>
        public void ClearLineColumn()
        {
            if (panelInfo2 != null)
                panelInfo2.Text = "";
        }

        #region Override

        /// <summary>
        /// The order matters here. Controls and settings must exist before base.initialize, and the
        /// status bar and menus it creates are then rebuilt for the builder.
        /// </summary>
        public override void initialize(BaseStarter starter)
        {
            // Every builder control field is created here, before anything else reads them.
            InitializeComponent();

            // The settings must exist before base.initialize, because WorkspaceSaveDirectory reads
            // them and gives an empty path while they are null.
            builderSettings = new CompilerSettings();
            // Every save of the compiler settings localizes the whole UI again, for example after
            // a language change.
            builderSettings.Save += Builder_OnInitDone;
            // The solution is built on the builder's settings. Every editor, explorer, lookup and
            // results panel opened through OpenPanel shares it.
            solution = new Solution(builderSettings, new CreateProjectScreen(null));
            // Compilation progress from the solution drives the progress bar and the status
            // message through solutionModule_CompilationStage.
            solution.CompilationStage += solutionModule_CompilationStage;

            // The debugging controller gets this window. Its Start and Finish events toggle the
            // stop and step-out controls and hasBreakPoints.
            debuggingThread = new StartupController(this);
            debuggingThread.Start += new EventHandler(debuggingThread_Start);
            debuggingThread.Finish += new EventHandler(debuggingThread_Finish);

            // The status bar, tab control and base menus used in the lines below are only touched
            // after this call.
            base.initialize(starter);

            // The builder's status bar is shown without context menus and without the news and
            // instruments panels.
            statusBar.Visible = true;
            statusBar.ContextMenu = null;
            	statusBar.ContextMenuStrip = null;
            statusBar.NewsPanel.Visible = false;
            statusBar.InstrumentsPanel.Visible = false;

	            // The new panel starts with empty text and receives the progress bar below.
	            panelInfo = new StatusPanel();
            	panelInfo.Text = "";
            	
            // The progress panel goes in at status slot 1 and the line/column panel at slot 3,
            // around the existing panels.
            statusBar.StatusPanels.Insert(1, panelInfo);
            panelInfo.RequestedWidth = 150;
            
            // The bar fills its status panel and stays hidden until compilation calls
            // ProgressInit.
            progressBar = new System.Windows.Forms.ProgressBar();
            	progressBar.Visible = false;
                progressBar.Dock = DockStyle.Fill;
                
                    panelInfo.Controls.Add(progressBar);
                    
                    panelInfo2 = new StatusPanel();
                    panelInfo2.RequestedWidth = 150;
                    panelInfo2.Text = "";
            	
            // Index 3 is counted after panelInfo went in at index 1, so at least three panels must
            // be in the list by now.
            statusBar.StatusPanels.Insert(3, panelInfo2);
            
            // The summary panel is enabled by name here, and its info panel is then hidden.
            statusBar.SetPanelVisible("summary");
            statusBar.SummaryInfoPanel.Visible = false;
            
            // The workspace tabs are not shown. The builder keeps its workspace in the first tab,
            // and LoadWorkSpace reuses that tab.
            tabControl1.Visible = false;
            this.ContextMenuStrip = null;
            	
            // Drops a stale connection and binds the debugger to a live one before the menus and
            // panels are built.
            RefactorConnections();
            this.Text = ApplicationName;

            // The base File menu is rebuilt as: the builder's file items, then the base separator
            // and Exit. menuFile_DropDownOpening counts on exactly this layout.
            menuFile.DropDownItems.Clear();
            // These four base workspace items now live only in the builder's Workspace submenu.
            workspaceMenuItem.DropDownItems.AddRange(new ToolStripMenuItem[] { menuFile_newWorkspace, menuFile_loadWorkspace, menuFile_saveWorkspace, menuFile_saveasWorkspace });
            // The items are copied to an array first. Adding a ToolStripItem to another menu
            // removes it from its owner, which would change the collection during the loop.
            ToolStripItem[] fileItems = new ToolStripItem[menuFileBuilder.DropDownItems.Count];
            menuFileBuilder.DropDownItems.CopyTo(fileItems, 0);
            menuFileBuilder.DropDownItems.Clear(); // Mono's Add leaves an item in (and parented to) its old menu, where it is never drawn
            for (int i = 0; i < fileItems.Length; i++)
            {
                menuFile.DropDownItems.Add(fileItems[i]);
            }
            menuFile.DropDownItems.AddRange(new ToolStripItem[] { menuFile_separator3, menuFile_exit, });

            // The panel items are detached from menuPanels into screensItems. editorsPanelMenuItem
            // is not in menuPanels, so it is not among the moved items.
            menuScreens.DropDownItems.Clear();
            ToolStripItem[] screensItems = new ToolStripItem[menuPanels.DropDownItems.Count];
            menuPanels.DropDownItems.CopyTo(screensItems, 0);
            menuPanels.DropDownItems.Clear();
            for (int i = 0; i < screensItems.Length; i++)
            {
                menuScreens.DropDownItems.Add(screensItems[i]);
            }
            // 
            // menuView
            //                       
            menuView.DropDownItems.Clear();
            // The same items are then added to menuView. A ToolStripItem has a single owner, so
            // they end up in the View menu.
            menuScreens.DropDownItems.Clear();
            for (int i = 0; i < screensItems.Length; i++)
            {
                menuView.DropDownItems.Add(screensItems[i]);
            }
            // After the panel items, the View menu gets a new separator, mainView_defaults (which
            // FillDefLayoutsMenu fills with the built-in layouts) and four more base items.
            menuView.DropDownItems.AddRange(new ToolStripItem[] { new ToolStripSeparator(), mainView_defaults, menuView_toolBar, menuStyles, menuView_separator1,menuOptions_properties });

            // The main menu strip now shows the base menus and the builder's menus, and the
            // designer's own mainMenu is hidden.
            menuStrip1.Items.Clear();
            mainMenu.Items.Clear(); // as the File items: Mono's Add leaves them in (and parented to) mainMenu

            // The visible menu order is File, Edit, View, Project, Debug, then the base Windows
            // and Help menus.
            menuStrip1.Items.AddRange(new ToolStripItem[] {
            menuFile,
            menuEdit,
            menuView,
            menuProject,
            menuDebug,
            menuWindows,
            menuHelp});
            	
            UpdateToolBars(false);

            // Hidden because all of its items have moved to menuStrip1.
            mainMenu.Hide();

            // Localization runs only after every item sits in its final menu, so moved items get
            // translated texts too.
            Localize();
            
            // Runs last, so Started subscribers see a fully built window.
            OnInitDone();
        }

        /// <summary>
        /// Entry point used with command-line arguments. It finishes by starting the base update
        /// thread, which the empty override below keeps from starting any earlier.
        /// </summary>
        public void initialize(BaseStarter starter, string[] args)
        {
            initialize(starter);

            // Command-line arguments are handled only after the full initialization above, because
            // they open panels in the active workspace.
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string curParam = args[i];
                    // The accepted switches are the literal two-character strings backslash-n and
                    // backslash-o, compared case-insensitively. Only the first recognised argument
                    // (switch or existing file) is acted on.
                    if (curParam.ToLower() == "\\n")
                    {
                        NewProject();
                        break;
                    }
                    if (curParam.ToLower() == "\\o")
                    {
                        OpenProject();
                        break;
                    }
                    // A plain file path is opened through OpenFile, which also maps a .prj path to
                    // a source file next to it.
                    if (File.Exists(curParam))
                    {
                        OpenFile(curParam);
                        break;
                    }
                }
            }

            // Start data gathering.
            base.startUpdatePanelThread();
        }

        /// <summary>
        /// Sets the global started flag in Utils before raising Started.
        /// </summary>
        private void OnInitDone()
        {
            Utils.started = true;

            // The event is null when nobody has subscribed.
            if (Started != null)
            {
                Started(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Panels created by this window get the test application. The static EditExternal and
        /// CreateStrategyOnAlert use BaseApplication.App instead.
        /// </summary>
        protected override BaseApplication App
        {
            get
            {
                return BaseApplication.TestApplication;
            }
        }

        /// <summary>
        /// Saved workspaces are tagged with this owner, and LoadWorkSpace rejects workspaces with
        /// any other owner.
        /// </summary>
        protected override WorkSpaceOwnerApp OwnerApp
        {
            get
            {
                return WorkSpaceOwnerApp.PTLBuilder;
            }
        }

        /// <summary>
        /// The builder skips the base entry step. It only clears the shutDown flag and reports
        /// success.
        /// </summary>
        protected override bool EnterSystem()
        {
            this.shutDown = false;

            return true;
        }

        /// <summary>
        /// Same builder name as ApplicationName and PanelName.
        /// </summary>
        public override string ThisProgramName
        {
            get
            {
                return Const.getBuilderName();
            }
        }

        /// <summary>
        /// Empty on purpose, so the base initialization does not start the update thread. It starts
        /// only through the base call at the end of initialize(starter, args).
        /// </summary>
        public override void startUpdatePanelThread()
        {
        }

        #endregion

        #region Workspace overrided methods

        /// <summary>
        /// Workspaces are stored under the builder's own settings. Before initialize creates the
        /// settings the getter gives an empty string and the setter does nothing.
        /// </summary>
        protected override string WorkspaceSaveDirectory
        {
            get
            {
                return builderSettings == null ? string.Empty : builderSettings.WorkspacePath;
            }
            set
            {
                if (builderSettings != null)
                    builderSettings.WorkspacePath = value;
            }
        }

        /// <summary>
        /// Puts the three builder toolbars in place of the base ones and wires each button to the
        /// handler of its menu command. Because Click handlers are added with +=, the initToolbar
        /// guard keeps a repeated call from wiring every button twice.
        /// </summary>
        protected override void InitToolbars()
        {
	            // Guards against running twice, which would attach every button Click handler a
	            // second time.
	            if (this.initToolbar)
	                return;
            	
            	
            // Base toolbars are removed first, so only the three builder strips are shown.
            this.TopStripPanel.Controls.Clear();
            
            // Icons come from embedded resources. Each toolbar button reuses the Click handler of
            // its menu item, so both paths behave alike.
            this.newToolStripButton.Image = Resources.getIcon("resources.builder.icons.NewProj.ico").ToBitmap();
            this.newToolStripButton.Click +=new EventHandler(menuFileNewMenuItem_Click);
            this.openToolStripButton.Image = Resources.getIcon("resources.builder.icons.Open.ico").ToBitmap();
            this.openToolStripButton.Click += new EventHandler(menuFileOpenMenuItem_Click);
            this.saveToolStripButton.Image = Resources.getIcon("resources.builder.icons.Save.ico").ToBitmap();
            this.saveToolStripButton.Click += new EventHandler(menuFileSaveMenuItem_Click);
            this.saveAsToolStripButton.Image = Resources.getIcon("resources.builder.icons.SaveAs.ico").ToBitmap();
            // The second common button saves the whole solution, like the Save All menu item.
            this.saveAsToolStripButton.Click += new EventHandler(menuFileSaveAll_Click);
            this.buildToolStripButton.Image = Resources.getIcon("resources.builder.icons.Build.ico").ToBitmap();
            // The build button uses the build menu handler, so it runs BuildSolution(false).
            this.buildToolStripButton.Click += new EventHandler(menuProject_compileModuleMenuItem_Click);
            this.undoToolStripButton.Image = Resources.getIcon("resources.builder.icons.Undo.ico").ToBitmap();
            this.undoToolStripButton.Click += new EventHandler(undoMenuItem_Click);
            this.redoToolStripButton.Image = Resources.getIcon("resources.builder.icons.Redo.ico").ToBitmap();
            this.redoToolStripButton.Click += new EventHandler(redoMenuItem_Click);
            this.cutToolStripButton.Image = Resources.getIcon("resources.builder.icons.Cut.ico").ToBitmap();
            this.cutToolStripButton.Click += new EventHandler(cutMenuCommand_Click);
            this.copyToolStripButton.Image = Resources.getIcon("resources.builder.icons.Copy.ico").ToBitmap();
            this.copyToolStripButton.Click += new EventHandler(menuCopyCommand_Click);
            this.pasteToolStripButton.Image = Resources.getIcon("resources.builder.icons.Paste.ico").ToBitmap();
            this.pasteToolStripButton.Click += new EventHandler(menuPasteCommand_Click);
            this.deleteToolStripButton.Image = Resources.getIcon("resources.builder.icons.Delete.ico").ToBitmap();
            this.deleteToolStripButton.Click += new EventHandler(menuDeleteCommand_Click);
            this.findToolStripButton.Image = Resources.getIcon("resources.builder.icons.Find.ico").ToBitmap();
            this.findToolStripButton.Click += new EventHandler(menuFindCommand_Click);
            this.replaceToolStripButton.Image = Resources.getIcon("resources.builder.icons.Replace.ico").ToBitmap();
            this.replaceToolStripButton.Click += new EventHandler(menuReplaceCommand_Click);

            // The strips are added in the order Common, Edit, Debug.
            this.TopStripPanel.Controls.Add(this.CommonToolStrip);
            
            
            this.intLeftToolStripButton.Image = Resources.getIcon("resources.builder.icons.IntLeft.ico").ToBitmap();
            this.intLeftToolStripButton.Click += new EventHandler(IntLeftToolStripButton_Click);
            this.intRightToolStripButton.Image = Resources.getIcon("resources.builder.icons.IntRight.ico").ToBitmap();
            this.intRightToolStripButton.Click += new EventHandler(IntRightToolStripButton_Click);
            this.commentToolStripButton.Image = Resources.getIcon("resources.builder.icons.DoComment.ico").ToBitmap();
            this.commentToolStripButton.Click += new EventHandler(CommentToolStripButton_Click);
            this.uncommentToolStripButton.Image = Resources.getIcon("resources.builder.icons.UndoComment.ico").ToBitmap();
            this.uncommentToolStripButton.Click += new EventHandler(UncommentToolStripButton_Click);

            this.TopStripPanel.Controls.Add(this.EditToolStrip);

            
            this.runToolStripButton.Image = Resources.getIcon("resources.builder.icons.Run.ico").ToBitmap();
            this.runToolStripButton.Click += new EventHandler(runMenuItem_Click);
            this.stopToolStripButton.Image = Resources.getIcon("resources.builder.icons.Stop.ico").ToBitmap();
            this.stopToolStripButton.Click += new EventHandler(stopMenuItem_Click);
            this.stepIntoToolStripButton.Image = Resources.getIcon("resources.builder.icons.StepInto.ico").ToBitmap();
            this.stepIntoToolStripButton.Click += new EventHandler(stepIntoMenuItem_Click);
            this.stepOverToolStripButton.Image = Resources.getIcon("resources.builder.icons.StepOver.ico").ToBitmap();
            this.stepOverToolStripButton.Click += new EventHandler(stepOverMenuItem_Click);
            this.stepOutToolStripButton.Image = Resources.getIcon("resources.builder.icons.StepOut.ico").ToBitmap();
            this.stepOutToolStripButton.Click += new EventHandler(stepOutMenuItem_Click);
            this.newBPToolStripButton.Image = Resources.getIcon("resources.builder.icons.NewBreakPoint.ico").ToBitmap();
            this.newBPToolStripButton.Click += new EventHandler(menuNewBreakpointMenuItem_Click);
            
            this.TopStripPanel.Controls.Add(this.DebugToolStrip);
            
            this.initToolbar = true;
        }

        /// <summary>
        /// The base images are set first, then the builder's icons are assigned. Several items
        /// share an icon, for example Output.ico for the output, strategy results and function
        /// lookup items.
        /// </summary>
        public override void initMainMenuImages()
        {
            // Images of the base menu items are set before the builder's own.
            base.initMainMenuImages();

            this.newMenuItem.Image = Resources.getIcon("resources.builder.icons.NewProj.ico").ToBitmap();
            this.newFromWizardMenuItem.Image = Resources.getIcon("resources.builder.icons.NewProj.ico").ToBitmap();
            this.openMenuItem.Image = Resources.getIcon("resources.builder.icons.Open.ico").ToBitmap();
            this.saveMenuItem.Image = Resources.getIcon("resources.builder.icons.Save.ico").ToBitmap();
            this.saveAllMenuItem.Image = Resources.getIcon("resources.builder.icons.SaveAs.ico").ToBitmap();
            this.workspaceMenuItem.Image = Resources.getIcon("resources.builder.icons.Workspaces.ico").ToBitmap();

            this.closeMenuItem.Image = Resources.getIcon("resources.builder.icons.CloseProject.ico").ToBitmap();
            this.undoMenuItem.Image = Resources.getIcon("resources.builder.icons.Undo.ico").ToBitmap();
            this.redoMenuItem.Image = Resources.getIcon("resources.builder.icons.Redo.ico").ToBitmap();
            this.cutMenuCommand.Image = Resources.getIcon("resources.builder.icons.Cut.ico").ToBitmap();
            this.menuCopyCommand.Image = Resources.getIcon("resources.builder.icons.Copy.ico").ToBitmap();
            this.menuPasteCommand.Image = Resources.getIcon("resources.builder.icons.Paste.ico").ToBitmap();
            this.menuDeleteCommand.Image = Resources.getIcon("resources.builder.icons.Delete.ico").ToBitmap();
            this.menuFindCommand.Image = Resources.getIcon("resources.builder.icons.Find.ico").ToBitmap();
            this.menuReplaceCommand.Image = Resources.getIcon("resources.builder.icons.Replace.ico").ToBitmap();
            this.compileModuleMenuItem.Image = Resources.getIcon("resources.builder.icons.Build.ico").ToBitmap();
            this.moduleSettingsMenuItem.Image = Resources.getIcon("resources.builder.icons.Settings.ico").ToBitmap();
            this.explorerPanelMenuItem.Image = Resources.getIcon("resources.builder.icons.ProExplor.ico").ToBitmap();
            this.testerPanelMenuItem.Image = Resources.getIcon("resources.builder.icons.TestPanel.ico").ToBitmap();
            this.editorsPanelMenuItem.Image = Resources.getIcon("resources.builder.icons.Program.ico").ToBitmap();
            this.findResultsMenuItem.Image = Resources.getIcon("resources.builder.icons.Find.ico").ToBitmap();
            this.outputPanelMenuItem.Image = Resources.getIcon("resources.builder.icons.Output.ico").ToBitmap();
            this.strategyResultsMenuItem.Image = Resources.getIcon("resources.builder.icons.Output.ico").ToBitmap();
            this.watchPanelMenuItem.Image = Resources.getIcon("resources.builder.icons.Watch.ico").ToBitmap();
            this.runMenuItem.Image = Resources.getIcon("resources.builder.icons.Run.ico").ToBitmap();
            this.stopMenuItem.Image = Resources.getIcon("resources.builder.icons.Stop.ico").ToBitmap();
            this.stepIntoMenuItem.Image = Resources.getIcon("resources.builder.icons.StepInto.ico").ToBitmap();
            this.stepOverMenuItem.Image = Resources.getIcon("resources.builder.icons.StepOver.ico").ToBitmap();
            this.stepOutMenuItem.Image = Resources.getIcon("resources.builder.icons.StepOut.ico").ToBitmap();
            this.newBPMenuItem.Image = Resources.getIcon("resources.builder.icons.NewBreakPoint.ico").ToBitmap();
            this.clearAllBPMenuItem.Image = Resources.getIcon("resources.builder.icons.ClearBreakPoints.ico").ToBitmap();
            this.functionLookupMenuItem.Image = Resources.getIcon("resources.builder.icons.Output.ico").ToBitmap();
        }

        /// <summary>
        /// Re-applies the connection list to the debugger and to the tester panels. It runs during
        /// initialize and after the connection dialog closes.
        /// </summary>
        public void RefactorConnections()
        {
            Connection deleteConnection = null;
            // Only the last disconnected non-TESTER connection found is removed on each call.
            foreach (Connection c in App.ConnectionList.ActiveConnection)
            {
                // "connected.ok" is the status text of a live connection. "TESTER" connections are
                // never removed and never bound.
                if (c.Name != "TESTER" && c.Connected != "connected.ok")
                    deleteConnection = c;
            }
            if (deleteConnection != null)
                App.ConnectionList.ActiveConnection.Remove(deleteConnection);

            // The debugging controller is reset, then bound to the first connected non-TESTER
            // connection, if there is one.
            DebuggingThread.OnDisconnect();
            DebuggingThread.OnConnect(null);
            foreach (Connection c in App.ConnectionList.ActiveConnection)
            {
                if (c.Connected == "connected.ok" && c.Name != "TESTER")
				{
                    DebuggingThread.OnConnect(c);
                    break;
                }
			}

            // Each open tester panel reloads its item list for the new connection.
            List<ApplicationPanelNew> testerList = GetPanelsByMode("BUILDERTESTERPANEL");
            foreach (ApplicationPanelNew panel in testerList)
            {
                TesterPanel operationPanel = panel as TesterPanel;
                if (operationPanel != null)
                {
                    operationPanel.RefreshItems();
                    // Real-time testing in each tester panel follows whether the new connection
                    // supports replay.
                    operationPanel.AllowRealTimeTesting = DebuggingThread.IsConnectionForReplay();
                }
            }
            // The base connect handler runs last with no event arguments, so the rest of the
            // window reacts to the same change.
            App_OnConnect(this, null);
		}

        /// <summary>
        /// Refreshes the status bar, when it exists, and then all panels through the base method.
        /// </summary>
        public override void Reinitialize()
        {
            if (statusBar != null)
                statusBar.Reinitialize();
            ReInitializePanels();
        }

        /// <summary>
        /// Called to resync the toolbar with the menus. The Save and Save All rules here must match
        /// menuFile_DropDownOpening, which computes the same two states again.
        /// </summary>
        protected override void UpdateToolbars()
        {
            // Save needs an active editor with unsaved changes. Save All needs the solution to
            // report changes.
            saveMenuItem.Enabled = CurrentEditor != null && CurrentEditor.IsChanged;
            saveAllMenuItem.Enabled = solution != null && solution.IsChanged;

            saveToolStripButton.Enabled = saveMenuItem.Enabled;
            saveAsToolStripButton.Enabled = saveAllMenuItem.Enabled;

            // The drop-down handlers are called only to recompute Enabled, which the toolbar
            // buttons then copy.
            menuEdit_DropDownOpening(this, EventArgs.Empty);

            cutToolStripButton.Enabled = cutMenuCommand.Enabled; 
            copyToolStripButton.Enabled = menuCopyCommand.Enabled;
            pasteToolStripButton.Enabled = menuPasteCommand.Enabled;
            deleteToolStripButton.Enabled = menuDeleteCommand.Enabled;
            undoToolStripButton.Enabled = undoMenuItem.Enabled;
            redoToolStripButton.Enabled = redoMenuItem.Enabled;
            findToolStripButton.Enabled = menuFindCommand.Enabled;
            replaceToolStripButton.Enabled = menuReplaceCommand.Enabled;
            // Indent and comment buttons need only an active editor, and no per-command check is
            // made.
            intLeftToolStripButton.Enabled = intRightToolStripButton.Enabled = commentToolStripButton.Enabled = uncommentToolStripButton.Enabled = CurrentEditor != null;

            menuDebug_DropDownOpening(this, EventArgs.Empty);

            runToolStripButton.Enabled = runMenuItem.Enabled;
            stepIntoToolStripButton.Enabled = stepIntoMenuItem.Enabled;
            stepOverToolStripButton.Enabled = stepOverMenuItem.Enabled;
            newBPToolStripButton.Enabled = newBPMenuItem.Enabled;

            // The base toolbar update runs after the builder's buttons are set.
            base.UpdateToolbars();
        }

        /// <summary>
        /// Gathers the connection settings, properties and workspace settings, saves the platform
        /// connection, then returns the result of FilesHelper.Save, which gets the show flag.
        /// </summary>
        public override bool save(bool show)
        {
            // Init is called before the three settings groups are added for this save.
            XmlSaverLoader.Init();
            XmlSaverLoader.Add(Utils.xmlConnectionSettings);
            XmlSaverLoader.Add(xmlProperties);
            XmlSaverLoader.Add(XmlWorkSpaceSettings);
            BaseApplication.TestApplication.SaveProtraderConnection();
            return FilesHelper.Save(show);            
        }

        /// <summary>
        /// Restores the last workspace on start, falling back to the first built-in layout, and
        /// makes sure at least one workspace tab exists.
        /// </summary>
        protected override void LoadLastWorkspace()
        {
            try
            {
                bool needInitialize = false;
                if (FWSMgrSettings != null)
                {
                    // Stored manager settings become the workspace settings. A default layout is
                    // loaded only when no workspace is active after that.
                    this.XmlWorkSpaceSettings = FWSMgrSettings;
                    needInitialize = ActiveWorkSpace == null;
                }
                else
                {
                    needInitialize = true;
                }
                if (needInitialize)
                {
                    if (WindowState != FormWindowState.Maximized)
                        WindowState = FormWindowState.Maximized;
                    // The first built-in layout becomes the default. FillDefLayoutsMenu must have
                    // filled this menu before this runs.
                    string defaultFileName = mainView_defaults.DropDownItems[0].Text;
                    LoadDefault(defaultFileName);
                }
                // There must always be at least one workspace tab, even if nothing loaded.
                if (tabControl1.TabPages.Count == 0)
                {
                    NewWorkSpace(false);
                }
            }
            catch (Exception)
            {

            }
            // Runs whether or not loading threw, because the catch above ignores every exception.
            Reinitialize();
        }

        /// <summary>
        /// The layout name becomes part of the resource name. "Debug (1280x1024)" looks up
        /// "resources.builder.workspaces.Debug (1280x1024).wrk", and a missing resource gives a
        /// null stream, so nothing is loaded.
        /// </summary>
        protected override void LoadDefault(string fileName)
        {
            // The "brending" argument is passed to the resource lookup as it stands.
            Stream stream = Resources.getResourcesStreamForWrk("brending", "resources.builder.workspaces." + fileName + ".wrk");
            if (stream != null)
            {
                LoadWorkSpace(stream, fileName, true, true);
            }
        }

        /// <summary>
        /// Loads a workspace from a stream, or from the file when the stream is null, and installs
        /// it in the first tab or a new one. ask controls the error prompts and applyXml whether
        /// panels are restored at once.
        /// </summary>
        protected override void LoadWorkSpace(Stream stream, string fileName, bool ask, bool applyXml)
        {
            WorkSpace workSpace = new WorkSpace();

            // A saved path such as "...\custom.wrk" gives the name "custom". A built-in layout
            // name has no extension and stays whole.
            workSpace.Name = Path.GetFileNameWithoutExtension(fileName);
            workSpace.FileName = fileName;

            bool stagedOk = false;
            // Without a stream the workspace reads the file itself.
            if (stream == null)
            {
                stagedOk = workSpace.Load(fileName);
            }
            else
            {
                stagedOk = workSpace.Load(stream, fileName);
            }
            if (stagedOk)
            {
                // Workspaces saved by another application are rejected before any tab is touched.
                if (workSpace.Owner != OwnerApp)
                {
                    MessageBox.Show(Resources.getResource("This workspace was saved by another application") + "!", Resources.getResource("Cannot apply workspace"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                TabPage tabPage = null;
                switch (workSpace.Owner)
                {
                    case WorkSpaceOwnerApp.ProTrader:
                        if (ask && !AskForCurrentSave(Resources.getResource("Apply the workspace {1}?", workSpace.Name), ref tabPage)) return;
                        break;
                    case WorkSpaceOwnerApp.PTLBuilder:
                        // The builder reuses its first tab and replaces its workspace without
                        // asking. A new tab is made only when none exists.
                        if (tabControl1.TabPages.Count > 0)
                        {
                            tabPage = tabControl1.TabPages[0];
                        }
                        else
                        {
                            tabPage = null;
                        }
                        break;
                    default:
                        MessageBox.Show(Resources.getResource("errorLoadingFile"), "Error", MessageBoxButtons.OK);
                        break;
                }

                if (tabPage == null)
                {
                    // A new tab is created only while the workspace limit allows it, and a name
                    // clash is resolved by renaming.
                    if (TooManyWorkspaces) return;
                    if (CheckTabNameExist(workSpace.Name))
                    {
                        string oldName = workSpace.Name;
                        string newName = AutoRename(oldName);
                        MessageBox.Show(Resources.getResource("А workspace with name {1} existed and has been renamed to {2}. You can rename it after load", new string[] { oldName, newName }), "Warning");
                        workSpace.Name = newName;
                    }
                    // Each tab's Tag holds its WorkSpace. GetAllPanels casts the Tag back, so
                    // every tab must be made this way.
                    tabPage = new TabPage(workSpace.Name);
                    tabPage.Tag = workSpace;
                    tabControl1.TabPages.Add(tabPage);
                }
                else
                {
                    if (ActiveWorkSpace != null)
                    {
                        // The panels of the replaced workspace are closed before its tab takes the
                        // new one.
                        ActiveWorkSpace.closeAll();
                    }
                    // The existing tab keeps its place and only takes the new workspace and its
                    // name.
                    tabPage.Tag = workSpace;
                    tabPage.Title = workSpace.Name;
                }
                // The loaded workspace becomes active in both cases, before its settings are
                // applied.
                ActiveWorkSpace = workSpace;
                workSpace.Active = true;

                // Applying the XML settings restores the saved panels, and OnResize lays them out
                // for the current window size.
                if (applyXml)
                {
                    workSpace.ApplyXmlSettings();
                    OnResize();
                }
            }
            else
            {
                // When loading fails, the workspace is disposed. A message is shown only when the
                // caller asked for prompts.
                workSpace.Dispose();
                if (ask)
                    MessageBox.Show(Resources.getResource("errorLoadingFile"), "Error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Returns false when saving fails, after an error box unless quietMode is set.
        /// </summary>
        protected override bool SaveWorkSpace(WorkSpace ws, bool saveAs, bool quietMode)
        {
            // Every save goes to custom.wrk in the application-data directory, whatever name the
            // workspace had.
            ws.FileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Const.defaultDirTrader + "\\custom.wrk";
            if (!ws.Save(OwnerApp))
            {
                if (!quietMode)
                    MessageBox.Show(Resources.getResource("errorSavingFile"), "Error", MessageBoxButtons.OK);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills the default-layouts submenu. LoadLastWorkspace uses its first entry, "Coding
        /// (1280x1024)", as the start-up layout, so the order of the array matters.
        /// </summary>
        protected override void FillDefLayoutsMenu()
        {
            // These names are also the resource names of the built-in .wrk layouts that
            // LoadDefault loads.
            string[] dirs = new string[]{"Coding (1280x1024)","Debug (1280x1024)","Default (1280x1024)",};
            // The count 3 matches the three names in the array.
            for (int i = 0; i < 3; i++)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                tsmi.Text = dirs[i];
                // The click goes to the base menuDef_Click handler.
                tsmi.Click += new EventHandler(menuDef_Click);
                this.mainView_defaults.DropDownItems.Add(tsmi);
            }
        }
        /// <summary>
        /// Disposes the window and then stops any debugging session.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The runner is told to stop after the base disposal, so no debugging session outlives
            // the window.
            base.Dispose(disposing);

            if (Runner != null)
                Runner.SetStep(DebuggingStep.Stop);
        }

        #endregion

        #region Settings

        /// <summary>
        /// Read by the recent-files menu, OpenFile and the settings callback.
        /// </summary>
        internal CompilerSettings BuilderSettings
        {
            get
            {
                return builderSettings;
            }
        }

        /// <summary>
        /// Each read fetches the base list again, hides it and appends the compiler settings. The
        /// combined list is also kept in cachedProperties.
        /// </summary>
        public override ArrayList Properties
        {
            get
            {
                // Inherited properties stay in the list but are put in the "hidden" group, so only
                // the compiler settings appear.
                cachedProperties = base.Properties;
                foreach (DynProperty dynProp in cachedProperties)
                {
                    dynProp.Group = "hidden";
                }
                // The compiler settings are appended after the hidden base properties.
                cachedProperties.AddRange(builderSettings.Properties);
                return cachedProperties;
            }
        }

        /// <summary>
        /// Applies edited settings. The compiler settings take them first, then the base window.
        /// </summary>
        public override void callBack(ArrayList properties)
        {
            builderSettings.callBack(properties);
            base.callBack(properties);
            
            // After every settings change these application-wide options are forced back to fixed
            // values for the builder.
            Utils.autoSaveWorkspace = true;
            Utils.loadType = Utils.loadTypes[1];
            Utils.warnOrdersOnExit = Utils.warnPositionsOnExit = false;
            // The language value is read back by its property name and stored on the settings.
            DynProperty item = DynProperty.getPropertyByName(properties, "builder.Language");
            if (item != null)
            {
                BuilderSettings.Language = item.Value.ToString();
            }
        }

        #endregion

        #region Localize
        
        /// <summary>
        /// Sets every builder menu text and toolbar tooltip from localized resources. It runs
        /// during initialize and again each time the compiler settings are saved.
        /// </summary>
        public void Localize()
        {
            // The base window localizes its own items first.
            internationalize();

            menuFileBuilder.Text = Resources.getResource("builder.mainform.menu.file");
            newMenuItem.Text = Resources.getResource("builder.mainform.menu.newproj") + "...";
            newFromWizardMenuItem.Text = Resources.getResource("builder.mainform.menu.newprojfromwizard");
            openMenuItem.Text = Resources.getResource("builder.mainform.menu.openproj") + "...";
            saveMenuItem.Tag = saveMenuItem.Text = Resources.getResource("builder.mainform.menu.savemod");
            saveAllMenuItem.Text = Resources.getResource("builder.mainform.menu.saveall");
            closeMenuItem.Text = Resources.getResource("builder.mainform.menu.closeproj");
            workspaceMenuItem.Text = Resources.getResource("builder.mainform.menu.workspace");
            menuEdit.Text = Resources.getResource("builder.mainform.menu.edit");
            undoMenuItem.Text = Resources.getResource("builder.mainform.menu.undo");
            redoMenuItem.Text = Resources.getResource("builder.mainform.menu.redo");
            cutMenuCommand.Text = Resources.getResource("builder.mainform.menu.cut");
            menuCopyCommand.Text = Resources.getResource("builder.mainform.menu.copy");
            menuPasteCommand.Text = Resources.getResource("builder.mainform.menu.paste");
            menuDeleteCommand.Text = Resources.getResource("builder.mainform.menu.delete");
            menuSelectAllCommand.Text = Resources.getResource("builder.mainform.menu.select");
            menuFindCommand.Text = Resources.getResource("builder.mainform.menu.find");
            menuReplaceCommand.Text = Resources.getResource("builder.mainform.menu.replace");
            testerPanelMenuItem.Text = Resources.getResource("builder.mainform.menu.tester");
            explorerPanelMenuItem.Text = Resources.getResource("builder.mainform.menu.pexpl");
            editorsPanelMenuItem.Text = Resources.getResource("builder.mainform.menu.prog");
            findResultsMenuItem.Text = Resources.getResource("builder.mainform.menu.findresults");
            outputPanelMenuItem.Text = Resources.getResource("builder.mainform.menu.output");
            functionLookupMenuItem.Text = Resources.getResource("builder.mainform.menu.functionLookup");
            strategyResultsMenuItem.Text = Resources.getResource("builder.mainform.menu.strategyResults");
            watchPanelMenuItem.Text = Resources.getResource("builder.mainform.menu.watch");
            menuDebug.Text = Resources.getResource("builder.mainform.menu.debug");
            runMenuItem.Text = Resources.getResource("builder.mainform.menu.run");
            stopMenuItem.Text = Resources.getResource("builder.mainform.menu.stop");
            stepIntoMenuItem.Text = Resources.getResource("builder.mainform.menu.stepinto");
            stepOverMenuItem.Text = Resources.getResource("builder.mainform.menu.stepover");
            stepOutMenuItem.Text = Resources.getResource("builder.mainform.menu.stepout");
            newBPMenuItem.Text = Resources.getResource("builder.mainform.menu.break");
            clearAllBPMenuItem.Text = Resources.getResource("builder.mainform.menu.clearbreak");
            menuProject.Text = Resources.getResource("builder.mainform.menu.project");
            compileModuleMenuItem.Text = Resources.getResource("builder.mainform.menu.build");
            compileAllModulesMenuItem.Text = Resources.getResource("builder.mainform.menu.rebuild");
            moduleSettingsMenuItem.Text = Resources.getResource("builder.mainform.menu.projectproperties");

            // Tooltips use separate resource keys ending in "text". A few of them get "..."
            // appended like their menu items.
            newToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.newprojtext") + "...";
            openToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.openprojtext") + "...";
            saveToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.saveprojtext");
            saveAsToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.saveasprojtext") + "...";
            cutToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.cuttext");
            copyToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.copytext");
            pasteToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.pastetext");
            deleteToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.deletetext");
            undoToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.undotext");
            redoToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.redotext");
            findToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.findtext");
            replaceToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.replacetext");
            buildToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.buildtext");
            intLeftToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.intlefttext");
            intRightToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.intrighttext");
            commentToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.commentttext");
            uncommentToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.uncommenttext");
            runToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.runtext");
            stopToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.stoptext");
            stepIntoToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.stepintotext");
            stepOverToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.stepovertext");
            stepOutToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.stepouttext");
            newBPToolStripButton.ToolTipText = Resources.getResource("builder.mainform.menu.breaktext");
        }

        /// <summary>
        /// Handler of the compiler settings' Save event. It re-localizes the window and then every
        /// panel in any workspace tab that implements IBuilderLocalizable.
        /// </summary>
        private void Builder_OnInitDone(object sender, EventArgs e)
        {
            Localize();
            // Panels from all tabs are included, not only the active workspace.
            List<ApplicationPanelNew> panels = GetAllPanels();
            foreach (ApplicationPanelNew panel in panels)
            {
                IBuilderLocalizable internationalPanel = panel as IBuilderLocalizable;
                if (internationalPanel != null)
                    internationalPanel.Localize();
            }
        }

        #endregion Localize

        #region Project

        internal Solution BuilderSolution
        {
            get { return solution; }
        }

        /// <summary>
        /// The module of the active editor. It is null when no editor panel is active.
        /// </summary>
        internal ProjectModule BuilderModule
        {
            get { return CurrentEditor == null ? null : CurrentEditor.ProjectModule; }
        }

        /// <summary>
        /// Shows the creation screen bound to the solution. On OK the new module is added and
        /// opened in a new editor panel.
        /// </summary>
        internal void NewProject()
        {
            CreateProjectScreen thisScreen = new CreateProjectScreen(solution);
            if (thisScreen.ShowDialog() == DialogResult.OK)
            {
                CreateAndAddModuleFromCreationScreen(thisScreen);
            }
        }

        /// <summary>
        /// Same as NewProject, using the wizard screen instead.
        /// </summary>
        internal void NewProjectFromWizard()
        {
            CreateProjectScreenWizard wizard = new CreateProjectScreenWizard();
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                CreateAndAddModuleFromCreationScreen(wizard);
            }
        }

        /// <summary>
        /// The module is added first and then looked up by the screen's name. A module that is not
        /// a ProjectModule reaches SetProjectModule as null.
        /// </summary>
        private void CreateAndAddModuleFromCreationScreen(IInformation screen)
        {
            solution.AddModule(screen);
            // The lookup depends on AddModule having stored the module under the screen's Name.
            Module thisModule = solution.GetModuleByName(screen.Name);
            CreateEditorsPanel().SetProjectModule(thisModule as ProjectModule);
        }

        /// <summary>
        /// Lets the user pick one or more source files and opens each in turn.
        /// </summary>
        internal void OpenProject()
        {
            // The filter offers all files, PTL, MQL and Easy Language sources. "*.mq?" matches any
            // three-letter extension starting with "mq", such as .mql and .mq4.
            string formatOfCustomFiles = "All files (*.*)|*.*|PTL source files(*.ptl)|*.ptl|MQL source files(*.mql,*.mq4)|*.mq?|Easy Language source files(*.els)|*.els";

            string fileName = "";
            string[] fileNames = null;

            if (ShowOpenDialog(ref fileName, formatOfCustomFiles, out fileNames))
            {
                // Each chosen file goes through OpenFile, so files that are already open are only
                // brought forward.
                for (int i = 0; i < fileNames.Length; i++)
                    OpenFile(fileNames[i]);  
            }
        }

        /// <summary>
        /// Opens a source file in an editor, or brings forward the editor that already shows it.
        /// </summary>
        internal void OpenFile(string fileName)
        {
            // A .prj path is mapped to a source file with the same name, trying .ptl, .mql, .mq4,
            // then .els. If none exists, the .prj path is opened as given.
            if (Path.GetExtension(fileName) == ".prj")
            {
                // For example, "C:\Work\Macd.prj" is tried as "C:\Work\Macd.ptl", then .mql, .mq4
                // and .els, and the first that exists is opened.
                string newFileName = fileName.Replace(".prj", ".ptl");
                if (!File.Exists(newFileName))
                    newFileName = fileName.Replace(".prj", ".mql");
                if (!File.Exists(newFileName))
                    newFileName = fileName.Replace(".prj", ".mq4");
                if (!File.Exists(newFileName))
                    newFileName = fileName.Replace(".prj", ".els");
                if (File.Exists(newFileName))
                    fileName = newFileName;
            }
            // Paths are compared in full form, which writes each separator alike ("\\" from the
            // new-project screen, "/" from the explorer under Mono).
            fileName = Path.GetFullPath(fileName);
            // Only editor panels, identified by their mode text, are checked for the file.
            List<ApplicationPanelNew> editorWindows = GetPanelsByMode("BUILDEREDITORSPANEL");
            // A file that is already open only brings its editor forward and is not added to the
            // working files again.
            foreach (EditorsPanel thisWindow in editorWindows)
            {
                if (thisWindow.GetFileName() != null && Path.GetFullPath(thisWindow.GetFileName()) == fileName)
                {
                    thisWindow.ActivatePanel();
                    return;
                }
            }
            CreateEditorsPanel(fileName);
            // Newly opened files go into the recent list shown in the File menu.
            BuilderSettings.AddWorkingFile(fileName);
        }

        /// <summary>
        /// Saves the whole solution and returns its result. It returns false when there is no
        /// solution.
        /// </summary>
        private bool SaveProject()
        {
            if (solution != null)
            {
                return solution.Save();
            }
            return false;
        }

        #endregion

        #region Dialog

        /// <summary>
        /// Shared setup for the open and save dialogs. It returns true only on OK, and then fills
        /// fileName, fileNames and ProjectFilter.
        /// </summary>
        private bool ShowProjectForm(FileDialog dialog, ref string fileName, out string[] fileNames, string filter)
        {
            // Callers get an empty array, not null, when the dialog is missing or cancelled.
            fileNames = new string[0];
            if (dialog == null)
                return false;

            // With RestoreDirectory false the dialog does not put the current directory back after
            // closing.
            dialog.RestoreDirectory = false;
            dialog.AddExtension = true;
            dialog.Filter = filter;

            // The dialog starts in the directory of the given file, or in ProjectsPath when none
            // is given. A missing directory falls back to the last used folder in ProjectFilter.
            string dirName = fileName != null && fileName != "" ? Path.GetDirectoryName(fileName) : builderSettings.ProjectsPath;

            if (Directory.Exists(dirName))
            {
                dialog.InitialDirectory = dirName;
                dialog.FileName = fileName;
            }
            else
            {
                // ProjectFilter holds a folder path. It is written after each successful dialog
                // below and in BrowseFolder.
                dialog.InitialDirectory = builderSettings.ProjectFilter;
            }

            bool result = dialog.ShowDialog() == DialogResult.OK;
            if (result)
            {
                fileName = dialog.FileName;
                fileNames = dialog.FileNames;
                // ProjectFilter remembers the last chosen folder for the next dialog.
                builderSettings.ProjectFilter = Path.GetDirectoryName(fileName);
            }
            return result;
        }

        /// <summary>
        /// Lets the user pick a folder, starting at the given one if it exists, otherwise at
        /// ProjectsPath. On OK the choice goes to both fileName and ProjectFilter.
        /// </summary>
        internal bool BrowseFolder(ref string fileName)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.SelectedPath = fileName != null && fileName != "" && Directory.Exists(fileName) ? fileName : builderSettings.ProjectsPath;

            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The chosen folder is remembered for the next file dialog as well.
                builderSettings.ProjectFilter = fileName = folderBrowserDialog.SelectedPath;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Save dialog variant. Only the single chosen name comes back through fileName.
        /// </summary>
        internal bool PromptSaveFile(ref string fileName, string filter)
        {
            string[] fileNames = null;
            return ShowProjectForm(new SaveFileDialog(), ref fileName, out fileNames, filter);
        }

        /// <summary>
        /// Open dialog that allows several files and requires that files and paths exist.
        /// </summary>
        internal bool ShowOpenDialog(ref string fileName, string filter, out string[] files)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.ShowReadOnly = false;
            dialog.Multiselect = true;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;

            return ShowProjectForm(dialog, ref fileName, out files, filter);
        }

        /// <summary>
        /// Open dialog variant for callers that need only one name. The first chosen file comes
        /// back through fileName.
        /// </summary>
        internal bool PromptOpenFile(ref string fileName, string filter)
        {
            string[] fileNames = null;

            return ShowOpenDialog(ref fileName, filter, out fileNames);
        }
        #endregion

        #region Debugging Thread

        /// <summary>
        /// The debugging controller created in initialize. It is null before then.
        /// </summary>
        internal StartupController DebuggingThread
        {
            get { return debuggingThread; }
        }

        /// <summary>
        /// The runner comes from the controller on each read, and is null while there is no
        /// controller.
        /// </summary>
        internal TestRunner Runner
        {
            get { return debuggingThread == null ? null : debuggingThread.GetTestRunner(); }
        }

        /// <summary>The start-up controller that runs and debugs the scripts.</summary>
        internal StartupController Debugger
        {
            get { return debuggingThread; }
        }

        /// <summary>The watch manager of the panels: the start-up controller.</summary>
        internal StartupController getManager()
        {
            return debuggingThread;
        }

        /// <summary>The runner of the script being tested (its variables, breakpoints and results).</summary>
        internal TestRunner TotalData()
        {
            return Runner;
        }

        /// <summary>
        /// Another name for Runner.
        /// </summary>
        internal TestRunner GetTester()
        {
            return Runner;
        }

        /// <summary>Compiler diagnostics: the solution's compilation events and its error handlers.</summary>
        internal Diagnostics2 GetCompiler()
        {
            // Created once on first request after the solution exists, then reused. Before that,
            // null is returned.
            if (compiler == null && solution != null)
                compiler = new Diagnostics2(solution);
            return compiler;
        }
        private Diagnostics2 compiler;

        /// <summary>
        /// CurrentSolution, getSolution and BuilderSolution all return the same solution field.
        /// </summary>
        internal Solution CurrentSolution
        {
            get { return solution; }
        }

        internal Solution getSolution()
        {
            return solution;
        }

        /// <summary>
        /// GetCompilerSettings, GetSolutionManager, BParam and BuilderSettings all return the same
        /// settings object.
        /// </summary>
        internal CompilerSettings GetCompilerSettings()
        {
            return builderSettings;
        }

        internal CompilerSettings GetSolutionManager()
        {
            return builderSettings;
        }

        /// <summary>The Builder's folder parameters (strategies, history).</summary>
        internal CompilerSettings BParam
        {
            get { return builderSettings; }
        }

        /// <summary>
        /// Builds the whole solution and reports whether it succeeded. The build menu passes false
        /// and the rebuild menu passes true.
        /// </summary>
        internal bool BuildSolution(bool quietMode)
        {
            bool result = solution != null && solution.Build(quietMode);
            // The status message from the last compilation stage is cleared whatever the result.
            setStatusText("");
            return result;
        }

        /// <summary>
        /// Builds one module. It gives false without a solution or a module.
        /// </summary>
        internal bool BuildModule(ProjectModule module)
        {
            bool result = solution != null && module != null && solution.Build(module);
            setStatusText("");
            return result;
        }

        /// <summary>
        /// Builds, makes sure a tester panel exists, and hands the module to the debugging
        /// controller, which runs it.
        /// </summary>
        internal void RunModule(ProjectModule module)
        {
            if (module != null && debuggingThread != null)
            {
                // The solution is built first, and the module only runs if that build left it
                // without pending compilation.
                BuildSolution(false);
                if (!module.NeedCompilation)
                {
                    int attempts = 0;
                    // A tester panel is opened only when none exists, because the run needs a
                    // chart to drive it.
                    if (GetPanelsByMode("BUILDERTESTERPANEL").Count == 0)
                    {
                        TesterPanel testerPanel = (TesterPanel)OpenPanel("BUILDERTESTERPANEL", true, true);
                        // Waits for the new tester's chart data for at most 20 × 100 ms = 2 s.
                        // This blocks the calling thread, and the module is started even if the
                        // data never arrives.
                        while (testerPanel.GetChartWrapper().CashItem == null && attempts < 20)
                        {
                            attempts++;
                            Thread.Sleep(100);
                        }
                    }

                    // Handing the module to the controller starts the run. The Start event then
                    // switches on stop and step out.
                    debuggingThread.SetModule(module);

                    // If the runner was already disposed when the module was handed over, the
                    // whole run is started again from the build step.
                    if (Runner != null && Runner.IsDisposed())
                    {
                        RunModule(module);
                    }
                }
            }
        }

        private Editor CurrentEditor
        {
            get 
            {
                // ActiveWorkSpace must be set here. With no editor active, the result is null.
                if (ActiveWorkSpace.ActivePanel is EditorsPanel) return ((EditorsPanel)ActiveWorkSpace.ActivePanel).GetEditor();
                return null;
            }
        }

        /// <summary>
        /// OpenPanel never toggles editor panels, so each call adds a new editor to the active
        /// workspace.
        /// </summary>
        private EditorsPanel CreateEditorsPanel()
        {
            return (EditorsPanel)OpenPanel("BUILDEREDITORSPANEL", true, true);
        }

        /// <summary>
        /// Opens a new editor and loads the file into it.
        /// </summary>
        private void CreateEditorsPanel(string fileName)
        {
            CreateEditorsPanel().SetFileName(fileName);
        }

        private void CreateEditorsPanel(ProjectModule module)
        {
            CreateEditorsPanel().SetProjectModule(module);
        }

        /// <summary>
        /// Linear scan over all panels of all tabs. For example, "BUILDEROUTPUTPANEL" returns every
        /// open output panel.
        /// </summary>
        private List<ApplicationPanelNew> GetPanelsByMode(string mode)
        {
            List<ApplicationPanelNew> allpanels = GetAllPanels();
            List<ApplicationPanelNew> result = new List<ApplicationPanelNew>();
            foreach (ApplicationPanelNew panel in allpanels)
            {
                // A panel's type is identified by its ToString() text, such as
                // "BUILDERTESTERPANEL".
                if (panel.ToString() == mode)
                {
                    result.Add(panel);
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the panels of every workspace tab, skipping null entries.
        /// </summary>
        private List<ApplicationPanelNew> GetAllPanels()
        {
            List<ApplicationPanelNew> result = new List<ApplicationPanelNew>();
            if (tabControl1 != null && tabControl1.TabPages != null)
            {
                foreach (TabPage tPage in tabControl1.TabPages)
                {
                        // Each tab's Tag is expected to hold its WorkSpace. A panel appearing in
                        // several workspaces is listed once.
                        foreach (ApplicationPanelNew mode in ((WorkSpace)tPage.Tag).Panels)
                        {
                            // Contains keeps a panel that sits in several workspaces from being
                            // listed twice.
                            if (mode != null)
                                if (!result.Contains(mode))
                                    result.Add(mode);
                        }
                    
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the active panel only when it is an editor. ActiveWorkSpace must not be null
        /// here.
        /// </summary>
        internal EditorsPanel GetActiveEditorsPanel()
        {
            if (ActiveWorkSpace.ActivePanel is EditorsPanel) return ActiveWorkSpace.ActivePanel as EditorsPanel;
            return null;
        }

        /// <summary>
        /// Like the other CreateAndShow methods below, this only looks up the first open panel of
        /// its mode. It creates and shows nothing, and returns null when none is open.
        /// </summary>
        internal OutputPanel CreateAndShowOutputPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDEROUTPUTPANEL");
            if (panels.Count > 0) return panels[0] as OutputPanel; 
            return null;
        }

        internal WatchPanel CreateAndShowWatchPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDERWATCHPANEL");
            if (panels.Count > 0) return panels[0] as WatchPanel;
            return null;
        }

        internal FunctionLookupPanel CreateAndShowFunctionLookupPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDERFUNCTIONLOOKUPPANEL");
            if (panels.Count > 0) return panels[0] as FunctionLookupPanel;
            return null;
        }

        internal StrategyResultsPanel CreateAndShowStrategyResultsPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDERSTRATEGYRESULTSPANEL");
            if (panels.Count > 0) return panels[0] as StrategyResultsPanel;
            return null;
        }

        internal FindResultsPanel CreateAndShowFindResultsPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDERFINDRESULTSPANEL");
            if (panels.Count > 0) return panels[0] as FindResultsPanel;
            return null;
        }

        internal ExplorerPanel CreateAndShowExplorerPanel()
        {
            List<ApplicationPanelNew> panels = GetPanelsByMode("BUILDEREXPLORERPANEL");
            if (panels.Count > 0) return panels[0] as ExplorerPanel;
            return null;
        }

        /// <summary>
        /// FindPanel.Show opens the find panel in the active workspace. The mode is set afterwards
        /// only if an instance exists.
        /// </summary>
        internal void ShowFindPanel(bool replace)
        {
            FindPanel.Show(App, ActiveWorkSpace);
            if (FindPanel.Instance != null)
                FindPanel.Instance.SetReplaceMode(replace);
        }

        private void ClosePanel(ApplicationPanelNew panel)
        {
            // Docked panels are hidden through their docking manager, with CloseOnHide set so that
            // hiding also closes them. Other panels are closed directly.
            if (panel.DockMgrContent != null)
            {
                panel.DockMgrContent.CloseOnHide = true;
                panel.DockMgrContent.DockingManager.HideContent(panel.DockMgrContent);
                return;
            }
            panel.Close();
        }

        /// <summary>
        /// For the single-instance panels (output, watch, lookup, results, find results, explorer)
        /// this is a toggle. An open panel is closed and null is returned. Editors and tester
        /// panels always get a new instance.
        /// </summary>
        internal ApplicationPanelNew OpenPanel(string panelName, bool populate, bool loadLayout)
        {
            ApplicationPanelNew panel = null;
            switch (panelName)
            {
                case "BUILDEREDITORSPANEL":
                    panel = new EditorsPanel(App, solution);
                    break;
                case "BUILDEROUTPUTPANEL":
                    // When the panel is open, it is found again and closed, and panel stays null.
                    // The other single-instance cases follow the same toggle.
                    if (CreateAndShowOutputPanel() != null)
                        ClosePanel(CreateAndShowOutputPanel());
                    else
                        panel = new OutputPanel(App);
                    break;
                case "BUILDERWATCHPANEL":
                    if (CreateAndShowWatchPanel() != null)
                        ClosePanel(CreateAndShowWatchPanel());
                    else
                        panel = new WatchPanel(App);
                    break;
                case "BUILDERFUNCTIONLOOKUPPANEL":
                    if (CreateAndShowFunctionLookupPanel() != null)
                        ClosePanel(CreateAndShowFunctionLookupPanel());
                    else
                        panel = new FunctionLookupPanel(App, solution);
                    break;
                case "BUILDERSTRATEGYRESULTSPANEL":
                    if (CreateAndShowStrategyResultsPanel() != null)
                        ClosePanel(CreateAndShowStrategyResultsPanel());
                    else
                        panel = new StrategyResultsPanel(App, solution);
                    break;
                case "BUILDERFINDRESULTSPANEL":
                    if (CreateAndShowFindResultsPanel() != null)
                        ClosePanel(CreateAndShowFindResultsPanel());
                    else
                        panel = new FindResultsPanel(App);
                    break;
                case "BUILDERTESTERPANEL":
                    // Tester panels share the debugging controller and are created with an empty
                    // name.
                    TesterPanel testerPanel = new TesterPanel(debuggingThread, App, "");
                    // The tester panel needs its chart set up before its items are refreshed.
                    TradePanel.TradePanelInstance.InitChartPanel(App, testerPanel);
                    testerPanel.RefreshItems();
                    panel = testerPanel;
                    testerPanel.AllowRealTimeTesting = DebuggingThread.IsConnectionForReplay();
                    break;
                case "BUILDEREXPLORERPANEL":
                    if (CreateAndShowExplorerPanel() != null)
                        ClosePanel(CreateAndShowExplorerPanel());
                    else
                        panel = new ExplorerPanel(solution, App);
                    break;
            }

            // panel is null when a single-instance panel was just closed or the name has no case,
            // and then nothing is shown.
            if (panel != null)
            {
                // Editors and find panels are shown without a layout and then shown again to bring
                // them forward. Other panels use the layout flag.
                if (panel is EditorsPanel || panel is FindPanel)
                {
                    ActiveWorkSpace.showPanel(panel, false);
                    ActiveWorkSpace.reShowPanel(panel);
                }
                else
                {
                    ActiveWorkSpace.showPanel(panel, loadLayout);
                }
                // Data is filled and the default layout applied only after the panel is in the
                // workspace.
                if (populate)
                    panel.populate();
                if (loadLayout)
                    panel.loadDefLayout();
            }
            return panel;
        }

        /// <summary>
        /// True for the nine builder panel mode names, so callers can tell builder panels from
        /// others.
        /// </summary>
        internal bool IsBuilderPanelName(string panelName)
        {
            return panelName == "BUILDERFINDPANEL" || panelName == "BUILDEROUTPUTPANEL" || panelName == "BUILDERWATCHPANEL" || panelName == "BUILDEREDITORSPANEL" || panelName == "BUILDEREXPLORERPANEL" || panelName == "BUILDERTESTERPANEL" || panelName == "BUILDERFUNCTIONLOOKUPPANEL" || panelName == "BUILDERFINDRESULTSPANEL" || panelName == "BUILDERSTRATEGYRESULTSPANEL";
        }

        #endregion

        #region File Menu

        /// <summary>
        /// Rebuilds the recent-files part of the File menu on each opening and refreshes the Save
        /// and Save All states.
        /// </summary>
        protected override void menuFile_DropDownOpening(object sender, System.EventArgs e)
        {
            // These are the same rules as in UpdateToolbars.
            saveMenuItem.Enabled = CurrentEditor != null && CurrentEditor.IsChanged;
            saveAllMenuItem.Enabled = solution != null && solution.IsChanged;
            // Clears the recent-file entries added on the previous opening. The File menu keeps 7
            // fixed builder items at the top and 2 fixed items (separator, Exit) at the bottom, so
            // Count - 9 items sit between them. For example, 7 + separator + 3 files + 2 = 13
            // items gives 4 removals, all at index 7.
            for (int count = menuFile.DropDownItems.Count - 2 - 5 - 2, i = 0; i < count; i++)
            {
                // Always index 7, because each removal shifts the next recent-file entry into that
                // slot.
                menuFile.DropDownItems.RemoveAt(7);
            }
            if (BuilderSettings.WorkingFiles.Length > 0)
            {
                // This separator sits right after the 7 fixed items, and the working files follow
                // it from index 8.
                menuFile.DropDownItems.Insert(7, new ToolStripSeparator());
                string[] workingFiles = BuilderSettings.WorkingFilesNames;
                for (int i = 0; i < BuilderSettings.WorkingFiles.Length; i++)
                {
                    // Clicking an entry opens the path stored in its Tag.
                    ToolStripMenuItem item = new ToolStripMenuItem(workingFiles[i], null, menuFileOpenWorkingFile_Click);
                    // Tag holds the full path used for opening, while the text shows only the
                    // display name from WorkingFilesNames.
                    item.Tag = BuilderSettings.WorkingFiles[i];
                    // Each item goes in at index 8, so the menu shows WorkingFiles in reverse
                    // order, with the last entry on top.
                    menuFile.DropDownItems.Insert(8, item);
                }
            }
        }

        /// <summary>
        /// Opens the recent file stored in the clicked item's Tag. Items without a Tag are ignored.
        /// </summary>
        private void menuFileOpenWorkingFile_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null && item.Tag != null)
            {
                OpenFile(item.Tag.ToString());
            }
        }

        private void menuFileNewMenuItem_Click(object sender, System.EventArgs e)
        {
            NewProject();
        }

        private void menuFileNewFromWizardMenuItem_Click(object sender, System.EventArgs e)
        {
            NewProjectFromWizard();
        }

        private void menuFileOpenMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenProject();
        }

        /// <summary>
        /// Saves only the module of the active editor. Nothing happens when the editor has no
        /// module.
        /// </summary>
        private void menuFileSaveMenuItem_Click(object sender, System.EventArgs e)
        {
            EditorsPanel editorsPanel = GetActiveEditorsPanel();
            if (editorsPanel != null && editorsPanel.GetEditor() != null && editorsPanel.GetEditor().ProjectModule != null)
                editorsPanel.GetEditor().ProjectModule.Save();
        }

        /// <summary>
        /// Saves every module of the solution.
        /// </summary>
        private void menuFileSaveAll_Click(object sender, System.EventArgs e)
        {
            if (solution != null)
            {
                solution.Save();
            }
        }

        private void menuFileCloseMenuItem_Click(object sender, System.EventArgs e)
        {
        }

        #endregion

		#region Edit Menu
        /// <summary>
        /// Each edit command is enabled only when an editor panel is active and reports that it can
        /// run the command.
        /// </summary>
        private void menuEdit_DropDownOpening(object sender, System.EventArgs e)
        {
            // The active editor panel is looked up once, and each command then asks that panel.
            EditorsPanel editorsPanel = GetActiveEditorsPanel();
            undoMenuItem.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Undo);
            redoMenuItem.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Redo);

            cutMenuCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Cut);
            menuCopyCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Copy);
            menuDeleteCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Delete);
            menuPasteCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Paste);

            menuSelectAllCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.SelectAll);

            menuFindCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Find);
            menuReplaceCommand.Enabled = editorsPanel != null && editorsPanel.CanExecuteCommand(EditMenuCommand.Replace);
        }

        /// <summary>
        /// CurrentEditor is evaluated again for the call. The edit commands below follow the same
        /// pattern and do nothing without an active editor.
        /// </summary>
        private void undoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.Undo();
        }

        private void redoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.Redo();

        }
        private void cutMenuCommand_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.Cut();

        }

        private void menuCopyCommand_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.Copy();

        }

        private void menuPasteCommand_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.Paste();

        }

        private void menuDeleteCommand_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.ExecuteDelete();
        }

        private void menuSelectAllCommand_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null)
                CurrentEditor.SelectAll();
        }

        /// <summary>
        /// Opens the find panel in find mode, while the replace command opens it in replace mode.
        /// </summary>
        private void menuFindCommand_Click(object sender, System.EventArgs e)
        {
            ShowFindPanel(false);
        }

        private void menuReplaceCommand_Click(object sender, System.EventArgs e)
        {
            ShowFindPanel(true);
        }

        private void IntLeftToolStripButton_Click(object sender, EventArgs e)
        {
            if (GetActiveEditorsPanel() != null && GetActiveEditorsPanel().GetEditor() != null)
            {
                GetActiveEditorsPanel().GetEditor().Indent();
            }
        }

        private void IntRightToolStripButton_Click(object sender, EventArgs e)
        {
            if (GetActiveEditorsPanel() != null && GetActiveEditorsPanel().GetEditor() != null)
            {
                GetActiveEditorsPanel().GetEditor().Unindent();
            }
        }

        private void CommentToolStripButton_Click(object sender, EventArgs e)
        {
            if (GetActiveEditorsPanel() != null && GetActiveEditorsPanel().GetEditor() != null)
            {
                GetActiveEditorsPanel().GetEditor().Comment();
            }
        }

        private void UncommentToolStripButton_Click(object sender, EventArgs e)
        {
            if (GetActiveEditorsPanel() != null && GetActiveEditorsPanel().GetEditor() != null)
            {
                GetActiveEditorsPanel().GetEditor().Uncomment();
            }
        }

        #endregion

        #region View Menu

        /// <summary>
        /// The empty override replaces the base class's handling of menuScreens, which initialize
        /// has emptied.
        /// </summary>
        protected override void menuScreens_DropDownOpening(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Each click adds another editor panel. The panel items below toggle their single-instance
        /// panels instead.
        /// </summary>
        private void menuEditorsPanelMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDEREDITORSPANEL", true, true);
        }

        private void menuExplorerPanelMenuItem_Click(object sender, EventArgs e)
        {
            OpenPanel("BUILDEREXPLORERPANEL", true, true);
        }

        private void menuOutputPanelMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDEROUTPUTPANEL", true, true);
        }

        private void menuTestMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDERTESTERPANEL", true, true);
        }

        private void menuWatchPanelMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDERWATCHPANEL", true, true);
        }

        private void menuFunctionLookupMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDERFUNCTIONLOOKUPPANEL", true, true);
        }

        private void menuStrategyResultsMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDERSTRATEGYRESULTSPANEL", true, true);
        }

        private void menuFindResultsMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenPanel("BUILDERFINDRESULTSPANEL", true, true);
        }

        /// <summary>
        /// Check marks show which single-instance panels are open. Editor and tester panels have no
        /// check mark here.
        /// </summary>
        protected override void menuView_DropDownOpening(object sender, EventArgs e)
        {
            outputPanelMenuItem.Checked = CreateAndShowOutputPanel() != null;
            strategyResultsMenuItem.Checked = CreateAndShowStrategyResultsPanel() != null;
            watchPanelMenuItem.Checked = CreateAndShowWatchPanel() != null;
            functionLookupMenuItem.Checked = CreateAndShowFunctionLookupPanel() != null;
            explorerPanelMenuItem.Checked = CreateAndShowExplorerPanel() != null;
            findResultsMenuItem.Checked = CreateAndShowFindResultsPanel() != null;
        }

        #endregion

        #region Project Menu

        /// <summary>
        /// Build and module settings depend on the active editor, while rebuild is always offered.
        /// The merge item is always hidden here.
        /// </summary>
        private void menuProject_DropDownOpening(object sender, System.EventArgs e)
        {
            compileModuleMenuItem.Enabled = IsNeedToCompile();
            compileAllModulesMenuItem.Enabled = true; 
            moduleSettingsMenuItem.Enabled = IsNeedToCompile();

            this.moduleMergeMenuItem.Visible = false;
        }

        private void menuProject_compileModuleMenuItem_Click(object sender, System.EventArgs e)
        {
            // Build runs with quietMode false.
            BuildSolution(false);
        }

        private void menuProject_compileAllModulesMenuItem_Click(object sender, System.EventArgs e)
        {
            // Rebuild runs the same solution build with quietMode true.
            BuildSolution(true);
        }

        /// <summary>
        /// Adds a module from the creation screen without opening an editor for it, unlike
        /// NewProject.
        /// </summary>
        private void menuProject_newModule_Click(object sender, System.EventArgs e)
        {
            if (solution != null)
            {
                CreateProjectScreen thisScreen = new CreateProjectScreen(solution);
                if (thisScreen.ShowDialog() == DialogResult.OK)
                {
                    solution.AddModule(thisScreen);
                }
            }
        }

        private void menuProject_ShowCreateProjectScreen(object sender, EventArgs e)
        {
        }

        private void menuFileSaveAsMenuItem_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Opens the property screen of the active editor's module.
        /// </summary>
        private void menuProject_moduleSettingsMenuItem_Click(object sender, System.EventArgs e)
        {
            if (CurrentEditor != null && CurrentEditor.ProjectModule != null)
                ShowPropertiesWindow(CurrentEditor.ProjectModule);
        }

        /// <summary>
        /// Lets the user pick compiled modules and packs them into one file.
        /// </summary>
        private void menuProject_moduleMergeMenuItem_Click(object sender, System.EventArgs e)
        {
            string formatOfCustomFiles = "PTL Compiled Module(*.pcm)|*.pcm";

            string fileName = "";
            string[] fileNames = null;

            if (ShowOpenDialog(ref fileName, formatOfCustomFiles, out fileNames))
            {
                if (fileNames.Length > 0)
                {
                    // The merged pack is written as default.pack next to the first chosen module.
                    string saveFile = Path.GetDirectoryName(fileNames[0]) + @"\default.pack";
                    // The pack result is reported only as "OK!" or "ERROR!".
                    if (solution.PackFiles(fileNames, saveFile))
                    {
                        MessageBox.Show("OK!");
                    }
                    else
                    { 
                        MessageBox.Show("ERROR!");
                    }
                }
            }
        }

        #endregion

        #region Debug Menu

        /// <summary>
        /// Recomputes the Debug menu states on opening. UpdateToolbars also calls it to copy these
        /// states to the toolbar.
        /// </summary>
        private void menuDebug_DropDownOpening(object sender, System.EventArgs e)
        {
                if (solution != null && Runner != null)
                {
                    // Run is allowed while paused (to resume) or when no session is active.
                    // hasBreakPoints is set true by the Start event and false by the Finish event.
                    runMenuItem.Enabled = Runner.IsPaused() || !hasBreakPoints;
                }
                else
                {
                    runMenuItem.Enabled = false;
                }
                // Step into and step over need only a solution and a controller, whether or not a
                // session is running.
                stepIntoMenuItem.Enabled = stepOverMenuItem.Enabled = solution != null && debuggingThread != null;
                // Breakpoint commands depend on the active editor panel reporting them as allowed.
                newBPMenuItem.Enabled = GetActiveEditorsPanel() != null && GetActiveEditorsPanel().CanExecuteCommand(EditMenuCommand.NewBreakpoint);
                clearAllBPMenuItem.Enabled = GetActiveEditorsPanel() != null && GetActiveEditorsPanel().CanExecuteCommand(EditMenuCommand.ClearBreakpoints);
        }

        public void runMenuItem_Click(object sender, System.EventArgs e)
        {
            // A paused session resumes. Otherwise a new run starts only when nothing is running
            // and the active editor has a module.
            if (Runner != null && Runner.IsPaused())
            {
                Runner.SetStep(DebuggingStep.Run);
            }
            else if (debuggingThread != null && !debuggingThread.IsRunning() && BuilderModule != null)
            {
                // RunModule builds the solution first, so starting a run also compiles.
                RunModule(BuilderModule);
            }
        }


        /// <summary>
        /// Sends the stop step only while the controller reports a running session.
        /// </summary>
        public void stopMenuItem_Click(object sender, System.EventArgs e)
        {
            if (Runner != null && DebuggingThread != null && DebuggingThread.IsRunning())
            {
                Runner.SetStep(DebuggingStep.Stop);
            }
        }

        private void SetExit()
        {
        }

        private void stepIntoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (Runner != null)
            {
                // The step mode is set before a new run is started, so a fresh session begins in
                // step-into mode.
                Runner.SetStep(DebuggingStep.StepInto);
                if (DebuggingThread != null && !DebuggingThread.IsRunning() && CurrentEditor != null)
                {
                    // RunModule ignores a null module, so an editor without a module starts
                    // nothing.
                    RunModule(CurrentEditor.ProjectModule);
                }
            }

        }

        private void stepOverMenuItem_Click(object sender, System.EventArgs e)
        {
            if (Runner != null)
            {
                // Same as step into: the mode is set first, then a run is started only if none is
                // active.
                Runner.SetStep(DebuggingStep.StepOver);
                if (DebuggingThread != null && !DebuggingThread.IsRunning() && BuilderModule != null)
                {
                    RunModule(BuilderModule);
                }
            }

        }

        private void stepOutMenuItem_Click(object sender, System.EventArgs e)
        {
            // Step out only makes sense inside a running session, so it is ignored otherwise.
            if (Runner != null && DebuggingThread != null && DebuggingThread.IsRunning())
            {
                Runner.SetStep(DebuggingStep.StepOut);
            }
        }

        private void menuNewBreakpointMenuItem_Click(object sender, EventArgs e)
        {
            if (GetActiveEditorsPanel() != null)
            {
                GetActiveEditorsPanel().RunModule();
            }
        }

        /// <summary>
        /// Clears the active editor panel's state through ClearEditorState. Nothing happens when no
        /// editor panel is active.
        /// </summary>
        private void menuClearBreakpointsMenuItem_Click(object sender, System.EventArgs e)
        {
            if (GetActiveEditorsPanel() != null)
            {
                GetActiveEditorsPanel().ClearEditorState();
            }
        }
		#endregion Debug Menu

		#region Help Menu

		/// <summary>
		/// Opens the local help file at its topic view when it exists. Otherwise it starts the help
		/// address as a process, which the shell opens with its default handler.
		/// </summary>
		internal void ShowHelp()
        {
            if (File.Exists(Const.getBuilderLocalHelp()))
            {
                Help.ShowHelp(this, Const.getBuilderLocalHelp(), HelpNavigator.Topic, null);
            }
            else
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // The address comes from Const and is not checked here.
                process.StartInfo.FileName = Const.getBuilderHelpURL();
                process.Start();
            }
        }

        /// <summary>
        /// The About screen shows the builder name.
        /// </summary>
        protected override void menuHelp_about_Click(object sender, System.EventArgs e)
        {
            AboutScr about = new AboutScr(ApplicationName, null);
            about.ShowDialog();
        }

        protected override void menuHelp_online_Click(object sender, System.EventArgs e)
        {
            ShowHelp();
        }

        #endregion Help Menu

        #region Hot keys

        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            EventHandler handler = null;
            // This mirrors the menu shortcuts for key-up events from other panels. The first
            // matching shortcut wins, and a match marks the key as handled.
            if (e.KeyData == newMenuItem.ShortcutKeys)
                handler = menuFileNewMenuItem_Click;
            else if (e.KeyData == openMenuItem.ShortcutKeys)
                handler = menuFileOpenMenuItem_Click;
            else if (e.KeyData == saveMenuItem.ShortcutKeys)
                handler = menuFileSaveMenuItem_Click;
            else if (e.KeyData == saveAllMenuItem.ShortcutKeys)
                handler = menuFileSaveAll_Click;
            else if (e.KeyData == undoMenuItem.ShortcutKeys)
                handler = undoMenuItem_Click;
            else if (e.KeyData == redoMenuItem.ShortcutKeys)
                handler = redoMenuItem_Click;
            else if (e.KeyData == cutMenuCommand.ShortcutKeys)
                handler = cutMenuCommand_Click;
            else if (e.KeyData == menuCopyCommand.ShortcutKeys)
                handler = menuCopyCommand_Click;
            else if (e.KeyData == menuPasteCommand.ShortcutKeys)
                handler = menuPasteCommand_Click;
            else if (e.KeyData == menuDeleteCommand.ShortcutKeys)
                handler = menuDeleteCommand_Click;
            else if (e.KeyData == menuSelectAllCommand.ShortcutKeys)
                handler = menuSelectAllCommand_Click;
            else if (e.KeyData == menuFindCommand.ShortcutKeys)
                handler = menuFindCommand_Click;
            else if (e.KeyData == menuReplaceCommand.ShortcutKeys)
                handler = menuReplaceCommand_Click;
            else if (e.KeyData == compileModuleMenuItem.ShortcutKeys)
                handler = menuProject_compileModuleMenuItem_Click;
            else if (e.KeyData == runMenuItem.ShortcutKeys)
                handler = runMenuItem_Click;
            else if (e.KeyData == stopMenuItem.ShortcutKeys)
                handler = stopMenuItem_Click;
            else if (e.KeyData == stepIntoMenuItem.ShortcutKeys)
                handler = stepIntoMenuItem_Click;
            else if (e.KeyData == stepOverMenuItem.ShortcutKeys)
                handler = stepOverMenuItem_Click;
            else if (e.KeyData == stepOutMenuItem.ShortcutKeys)
                handler = stepOutMenuItem_Click;
            else if (e.KeyData == newBPMenuItem.ShortcutKeys)
                handler = menuNewBreakpointMenuItem_Click;
            else if (e.KeyData == clearAllBPMenuItem.ShortcutKeys)
                handler = menuClearBreakpointsMenuItem_Click;

            if (handler != null)
            {
                // The handler gets this window as sender and the key arguments. Marking them
                // handled keeps other handlers from acting on the same key.
                handler(this, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same builder name as ThisProgramName.
        /// </summary>
        public string PanelName
        {
            get
            {
                return Const.getBuilderName();
            }
        }

        /// <summary>
        /// Holds the same shortcut items as Panel_KeyUp, so that both lists stay in step.
        /// </summary>
        public List<HotKeyActionBase> PanelHotKeys
        {
            get
            {
                // The same 21 menu items, in the same order, as the checks in Panel_KeyUp.
                ToolStripMenuItem[] items = new ToolStripMenuItem[] {
                    newMenuItem, openMenuItem, saveMenuItem, saveAllMenuItem,
                    undoMenuItem, redoMenuItem, cutMenuCommand, menuCopyCommand,
                    menuPasteCommand, menuDeleteCommand, menuSelectAllCommand,
                    menuFindCommand, menuReplaceCommand, compileModuleMenuItem,
                    runMenuItem, stopMenuItem, stepIntoMenuItem, stepOverMenuItem,
                    stepOutMenuItem, newBPMenuItem, clearAllBPMenuItem };
                // A new list of actions is built on each read.
                List<HotKeyActionBase> hotKeys = new List<HotKeyActionBase>();
                foreach (ToolStripMenuItem item in items)
                {
                    hotKeys.Add(new MenuItemHotKeyAction(item));
                }
                return hotKeys;
            }
        }

        #endregion

        /// <summary>
        /// True when the active panel is an editor whose text has unsaved changes. An editor panel
        /// without an editor is not expected here.
        /// </summary>
        public bool IsNeedToSave()
        {
            return ActiveWorkSpace.ActivePanel is EditorsPanel && ((EditorsPanel)ActiveWorkSpace.ActivePanel).GetEditor().IsChanged;
        }

        public bool IsNeedToCompile()
        {
            // Compiling and module settings are offered only for an editor in code mode.
            return ActiveWorkSpace.ActivePanel is EditorsPanel && ((EditorsPanel)ActiveWorkSpace.ActivePanel).GetEditorMode() == EditorMode.CODE;
        }

        /// <summary>
        /// Refreshes every toolbar state when the given panel changes, then updates the find panel
        /// and the line and column display.
        /// </summary>
        public override void UpdateToolBars(ApplicationPanelNew panel)
        {
            UpdateToolbars();
            // The find panel is told about panel changes, except when it is the panel that became
            // active.
            if (FindPanel.Instance != null && !(panel is FindPanel))
            {
                FindPanel.Instance.ActivePanelChanged();
            }
            // Line and column are shown only while an editor is active.
            if (!(panel is EditorsPanel))
            {
                ClearLineColumn();
            }
        }

        private void UpdateToolBars(bool show)
        {
        }

        #region Debugging Thread

        /// <summary>
        /// Fired when a debugging session starts. It enables stop and step out, which
        /// UpdateToolbars does not touch.
        /// </summary>
        void debuggingThread_Start(object sender, EventArgs e)
        {
            stopToolStripButton.Enabled = true;
            stepOutToolStripButton.Enabled = true;
            stopMenuItem.Enabled = true;
            stepOutMenuItem.Enabled = true;
            // Marks the session as in progress until debuggingThread_Finish clears the flag.
            hasBreakPoints = true;
        }

        /// <summary>
        /// At session end, stop and step out are disabled and every editor in the active workspace
        /// loses its current stop-line mark.
        /// </summary>
        void debuggingThread_Finish(object sender, EventArgs e)
        {
            stopToolStripButton.Enabled = false;
            stepOutToolStripButton.Enabled = false;
            stopMenuItem.Enabled = false;
            stepOutMenuItem.Enabled = false;
            hasBreakPoints = false;
            if (ActiveWorkSpace != null)
            {
                // Only the active workspace's editors are cleared. Editors in other tabs keep
                // their marks.
                ArrayList list = ActiveWorkSpace.PanelsArray;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] is EditorsPanel && ((EditorsPanel)list[i]).GetEditor() != null)
                    {
                        ((EditorsPanel)list[i]).GetEditor().ClearStopLine();
                    }
                }
            }
        }

        #endregion

        #region Solution

        void solutionModule_CompilationStage(ProjectModule module, CompilationStageEventArgs e)
        {
            // Compilation reports in percent: 0 starts a 0..100 bar, 100 hides it, and anything
            // between sets the position directly.
            if (e.Percent == 0)
            {
                ProgressInit(100);
            }
            else if (e.Percent == 100)
            {
                ProgressDisable();
            }
            else
            {
                // With the bar at 0..100 from ProgressInit, a stage of 40 percent puts it at 40. A
                // value above Maximum is ignored by ProgressSet.
                ProgressSet(e.Percent);
            }

            // The message panel is refreshed at once so the comment shows while compilation still
            // runs on this thread.
            if (!String.IsNullOrEmpty(e.Comment))
            {
                setStatusText(e.Comment);
                statusBar.MessagePanel.Refresh();
            }
        }

        #endregion

        #region indicators

        /// <summary>
        /// Shows a property screen for a module and writes the edited values back. A null module
        /// does nothing.
        /// </summary>
        public static void ShowPropertiesWindow(ProjectModule module)
        {
            if (module == null)
                return;
            DynProperty item = null;

            IInformation information = module;
            IEditableInformation editableInformation = module;

            ArrayList context = new ArrayList();

            item = new DynProperty("", "", 3, information.Name);
            context.Add(item);

            string group_name = "Module Options";
            string group_name_1 = "Indicator Options";

            // Each key has the module name as prefix. These keys are read back below under the
            // same prefix.
            item = new DynProperty(information.Name + ":Name", information.Name, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.name");
            context.Add(item);

            item = new DynProperty(information.Name + ":Author", information.Author, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.author");
            context.Add(item);

            item = new DynProperty(information.Name + ":Comments", information.Comments, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.comments");
            context.Add(item);

            item = new DynProperty(information.Name + ":Company", information.Company, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.company");
            context.Add(item);

            item = new DynProperty(information.Name + ":Copyright", information.Copyright, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.copyrights");
            context.Add(item);

            item = new DynProperty(information.Name + ":Version", information.Version, 3, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.version");
            context.Add(item);

            item = new DynProperty(information.Name + ":OutputDirectory", information.OutputDirectory, 170, group_name, information.Name);
            item.PropertyComment = Resources.getResource("builder.mainform.output");
            context.Add(item);
            if (module.ModuleType == ProjectType.INDICATOR)
            {
                // The indicator keys have no module-name prefix, unlike the module options above.
                item = new DynProperty("Line count", module.IndicatorModuleOptions.LinesCount, 0, group_name_1, information.Name);
                // The line count can be set from 1 to 20.
                item.Minimal = 1; item.Maximal = 20;
                item.PropertyComment = Resources.getResource("Line count");
                context.Add(item);

                item = new DynProperty("Separate Window", module.IndicatorModuleOptions.SeparateWindow, 53, group_name_1, information.Name);
                item.PropertyComment = Resources.getResource("Separate Window");
                context.Add(item);
            }
            // A null result means the screen was cancelled, and the module is left unchanged.
            ArrayList v = PropertySetupScreen.ShowPropScreen(context, null, module.Name, false);

            if (v != null)
            {
                // The values are read back by keys built from information.Name, so Name must be
                // assigned last. An earlier rename would change the prefix of the later keys.
                editableInformation.OutputDirectory = DynProperty.getPropValue(v, information.Name + ":OutputDirectory").ToString();
                editableInformation.Version = DynProperty.getPropValue(v, information.Name + ":Version").ToString();
                editableInformation.Copyright = DynProperty.getPropValue(v, information.Name + ":Copyright").ToString();
                editableInformation.Company = DynProperty.getPropValue(v, information.Name + ":Company").ToString();
                editableInformation.Comments = DynProperty.getPropValue(v, information.Name + ":Comments").ToString();
                editableInformation.Author = DynProperty.getPropValue(v, information.Name + ":Author").ToString();
                if (module.ModuleType == ProjectType.INDICATOR)
                {
                    // The values are cast back to the int and bool types they were created with.
                    module.IndicatorModuleOptions.LinesCount = (int)DynProperty.getPropValue(v, "Line count");
                    module.IndicatorModuleOptions.SeparateWindow = (bool)DynProperty.getPropValue(v, "Separate Window");
                }
                editableInformation.Name = DynProperty.getPropValue(v, information.Name + ":Name").ToString();
            }
        }

        #endregion

        #region Open from History

        public void OpenTesterFromHistory(string file)
        {
            // The tester is opened without its default layout, the history is loaded, and only
            // then is it shown with a layout.
            TesterPanel panel = OpenPanel("BUILDERTESTERPANEL", true, false) as TesterPanel;
            panel.LoadHistory(file);
            ActiveWorkSpace.showPanel(panel,true);
        }

        #endregion

        #region Find and replace

        /// <summary>
        /// Collects the editors of the active workspace in panel order and places FindIndex at the
        /// end where a search in the requested direction begins.
        /// </summary>
        private void PrepareSearchEditors(IFindOptions options)
        {
            editorList.Clear();
            for (int i = 0; i < ActiveWorkSpace.Panels.Count; i++)
            {
                // Panels are read by index from PanelsArray, and only editor panels go into the
                // list.
                EditorsPanel editor = ActiveWorkSpace.PanelsArray[i] as EditorsPanel;
                if (editor != null)
                {
                    editorList.Add(editor);
                }
            }
            // With 3 editors, searching up starts at index 2 and searching down at index 0. With
            // none, searching up gives -1, so the search loop runs zero times.
            FindIndex = options.SearchUp ? editorList.Count - 1 : 0;
        }

        /// <summary>
        /// The active panel is preferred if it is an editor. Otherwise the first editor panel in
        /// the workspace is used, or null if there is none.
        /// </summary>
        private EditorsPanel GetSearchEditor()
        {
            if (ActiveWorkSpace != null && ActiveWorkSpace.ActivePanel is EditorsPanel)
            {
                return (EditorsPanel)ActiveWorkSpace.ActivePanel;
            }
            for (int i = 0; i < ActiveWorkSpace.Panels.Count; i++)
            {
                EditorsPanel editor = ActiveWorkSpace.PanelsArray[i] as EditorsPanel;
                if (editor != null)
                {
                    return editor;
                }
            }
            return null;
        }

        private bool IsSameSearch(EditorsPanel editor, string what, IFindOptions options)
        {
            // Decides whether this call continues the previous search. It also records the current
            // parameters for the next comparison.
            bool same = true;
            if (editor != null && editor != lastEditor)
            {
                // Switching editors drops the remembered selection bounds, so they cannot be
                // compared against a different document.
                approachStart = approachEnd = -1;
                same = false;
            }
            // For example, searching "abc" twice in CurrentDocument with the same editor and
            // direction gives true on the second call. Changing to "abd" gives false and the
            // search starts over.
            if (lastWhat != what)
            {
                same = false;
            }
            // Search direction is not part of the identity in all-open mode. Changing it there
            // keeps the current position.
            if (lastSearchUp != options.SearchUp && options.FindPlace != FindPlaces.AllOpen)
            {
                same = false;
            }
            if (lastFindPlace != options.FindPlace)
            {
                same = false;
            }
            // In selection mode, if the selected text is not the search text itself, the selection
            // is the search range. A moved range counts as a new search.
            if (options.FindPlace == FindPlaces.Selection && same)
            {
                int start, end;
                string selection = editor.GetEditor().GetSelectionParams(out start, out end);
                if (selection != null)
                {
                    selection = selection.ToLower();
                }
                else if (FindPanel.Instance != null)
                {
                    FindPanel.Instance.ActivePanelChanged();
                }
                // When the selection equals the search text (the previous hit), the selection is a
                // match, not a range, so the search counts as the same and the range is kept.
                if (what.ToLower() != selection)
                {
                    if (start != approachStart || end != approachEnd)
                    {
                        same = false;
                    }
                    approachStart = start;
                    approachEnd = end;
                }
            }
            // These are stored on every call, whether or not the search was the same.
            lastEditor = editor;
            lastWhat = what;
            lastSearchUp = options.SearchUp;
            lastFindPlace = options.FindPlace;
            return same;
        }

        /// <summary>
        /// Finds the next match of what in the place chosen by options. An empty or null string
        /// does nothing.
        /// </summary>
        public void Find(string what, IFindOptions options)
        {
            if (string.IsNullOrEmpty(what))
            {
                return;
            }
            EditorsPanel editor;
            int position;
            switch (options.FindPlace)
            {
                case FindPlaces.Selection:
                    editor = GetSearchEditor();
                    // The selection range is reapplied for a new search, or after a previous pass
                    // ran off its end (fFindWrapAround).
                    if (!IsSameSearch(editor, what, options) || fFindWrapAround)
                    {
                        editor.GetEditor().SetSelectionRange(options);
                        fFindWrapAround = false;
                    }
                    // The false argument means one hit is taken per call, and -1 means no further
                    // match in the range.
                    position = editor.GetEditor().Search(what, options, false);
                    // A miss restores the user's selection and flags a wrap, so the next call
                    // starts over at the start of the range.
                    if (position == -1)
                    {
                        editor.GetEditor().RestoreSelection();
                        fFindWrapAround = true;
                    }
                    break;
                case FindPlaces.CurrentDocument:
                    editor = GetSearchEditor();
                    // For a new search the editor's search state starts over. Repeating the same
                    // search continues from the last hit.
                    if (!IsSameSearch(editor, what, options))
                    {
                        editor.GetEditor().InitSearch();
                    }
                    // When the search continues, the editor resumes after its previous hit.
                    position = editor.GetEditor().Search(what, options, false);
                    if (position == -1)
                    {
                        // On a miss the search wraps once from the document edge and tries again.
                        // Only a second miss is reported.
                        editor.GetEditor().ResetCurrentSearchIndex(options);
                        position = editor.GetEditor().Search(what, options, false);
                    }
                    if (position == -1)
                    {
                        MessageBox.Show("Can not find \"" + what + "\" in current document!");
                    }
                    break;
                case FindPlaces.AllOpen:
                    bool reset = false;
                    // In all-open mode, a changed search or a pending wrap rebuilds the editor
                    // list and resets the first editor visited.
                    if (!IsSameSearch(null, what, options) || fFindWrapAround)
                    {
                        reset = true;
                        PrepareSearchEditors(options);
                    }
                    int step = options.SearchUp ? -1 : 1;
                    // Editors are walked from FindIndex toward the end, or toward 0 when searching
                    // up. FindIndex keeps the editor of the last hit, so the next call resumes
                    // there.
                    for (int i = FindIndex; options.SearchUp ? i >= 0 : i < editorList.Count; i += step)
                    {
                        // For example, with 3 editors searching down and a hit in editor 1,
                        // FindIndex becomes 1. The next call searches editor 1 from its last hit,
                        // and on a miss moves to editor 2 from its edge.
                        EditorsPanel current = editorList[i];
                        if (reset)
                        {
                            current.GetEditor().ResetCurrentSearchIndex(options);
                        }
                        if (current.GetEditor().Search(what, options, false) != -1)
                        {
                            FindIndex = i;
                            fFindWrapAround = false;
                            return;
                        }
                        // Every editor after the first one in this pass is searched from its edge,
                        // not from a stale position.
                        reset = true;
                    }
                    // A second full pass with no hit ends the search with a message. The flag is
                    // cleared so the next call starts fresh.
                    if (fFindWrapAround)
                    {
                        fFindWrapAround = false;
                        MessageBox.Show("Can not find \"" + what + "\" in open documents!", Const.getBuilderName());
                        return;
                    }
                    // The first failed pass sets the wrap flag and recurses once. That call
                    // rebuilds the list and starts again from the first (or last) editor.
                    fFindWrapAround = true;
                    Find(what, options);
                    break;
            }
        }

        /// <summary>
        /// Fills the results panel with every match. The panel is opened only if it is not shown
        /// yet, because OpenPanel toggles this panel type.
        /// </summary>
        public void FindAll(string what, IFindOptions options)
        {
            if (string.IsNullOrEmpty(what))
            {
                return;
            }
            List<FindResult> results = new List<FindResult>();
            FindResultsPanel resultsPanel = CreateAndShowFindResultsPanel();
            if (resultsPanel == null)
            {
                resultsPanel = (FindResultsPanel)OpenPanel("BUILDERFINDRESULTSPANEL", true, true);
            }
            EditorsPanel editor;
            switch (options.FindPlace)
            {
                case FindPlaces.Selection:
                    editor = GetSearchEditor();
                    // The selection range must be applied before collecting, so matches come only
                    // from the selection.
                    editor.GetEditor().SetSelectionRange(options);
                    CollectResults(editor, what, options, results);
                    break;
                case FindPlaces.CurrentDocument:
                    editor = GetSearchEditor();
                    CollectResults(editor, what, options, results);
                    break;
                case FindPlaces.AllOpen:
                    PrepareSearchEditors(options);
                    for (int i = 0; i < editorList.Count; i++)
                    {
                        CollectResults(editorList[i], what, options, results);
                    }
                    break;
            }
            // The panel is filled even when results is empty, so an earlier list is replaced.
            resultsPanel.ShowResults(results, what);
        }

        /// <summary>
        /// Appends every match in one editor to results. The true argument to Search marks this as
        /// a collecting search.
        /// </summary>
        private void CollectResults(EditorsPanel editor, string what, IFindOptions options, List<FindResult> results)
        {
            // Each editor is searched from its edge, and the loop repeats until Search returns -1.
            editor.GetEditor().ResetCurrentSearchIndex(options);
            // Starts at 0 only so that the loop runs at least once.
            int position = 0;
            while (position != -1)
            {
                position = editor.GetEditor().Search(what, options, true);
                if (position != -1)
                {
                    results.Add(CreateFindResult(editor, position, what));
                }
            }
        }

        /// <summary>
        /// Builds a result entry. If reading the column throws, the entry is returned with whatever
        /// fields were set before the error.
        /// </summary>
        private FindResult CreateFindResult(EditorsPanel editor, int offset, string what)
        {
            FindResult result = new FindResult();
            try
            {
                // Line receives the raw offset from Search, and Column is computed from the same
                // offset.
                result.Line = offset;
                result.Panel = editor;
                result.Context = what;
                result.Column = editor.GetEditor().GetColumnByOffset(offset);
                result.Length = what.Length;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Replaces the current match, then moves on to the next one using the same options.
        /// </summary>
        public void Replace(string what, string to, IFindOptions options)
        {
            if (string.IsNullOrEmpty(what) || to == null)
            {
                return;
            }
            // The search editor is the active editor panel, or the first editor in the workspace.
            EditorsPanel editor = GetSearchEditor();
            editor.GetEditor().Replace(what, to, options);
            // After replacing, Find moves to the next match with the same options, so repeated
            // Replace calls walk through the text.
            Find(what, options);
        }

        /// <summary>
        /// Replaces every match in the chosen place. The last argument of ReplaceAll limits the
        /// work to the selection only in selection mode.
        /// </summary>
        public void ReplaceAll(string what, string to, IFindOptions options)
        {
            if (string.IsNullOrEmpty(what) || to == null)
            {
                return;
            }
            switch (options.FindPlace)
            {
                case FindPlaces.Selection:
                    GetSearchEditor().GetEditor().ReplaceAll(what, to, options, true);
                    break;
                case FindPlaces.CurrentDocument:
                    GetSearchEditor().GetEditor().ReplaceAll(what, to, options, false);
                    break;
                case FindPlaces.AllOpen:
                    PrepareSearchEditors(options);
                    for (int i = 0; i < editorList.Count; i++)
                    {
                        editorList[i].GetEditor().ReplaceAll(what, to, options, false);
                    }
                    break;
            }
        }

        #endregion Find and replace

        #region External editing

        /// <summary>
        /// Opens a file in an editor inside another application's workspace, using a shared static
        /// solution created on first use. A null workspace does nothing.
        /// </summary>
        public static void EditExternal(string fileName, WorkSpace wrk)
        {
            if (wrk == null)
            {
                return;
            }
            if (externalSolution == null)
            {
                // The executor setup from the constructor is repeated here, because this static
                // path does not go through a Builder.
                LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLSystem(true));
                externalSettings = new CompilerSettings();
                externalSolution = new Solution(externalSettings, new CreateProjectScreen(null));
            }
            ArrayList panels = wrk.PanelsArray;
            for (int i = 0; i < panels.Count; i++)
            {
                // A file that is already open in that workspace is only brought forward.
                if (panels[i] is EditorsPanel && ((EditorsPanel)panels[i]).GetFileName() == fileName)
                {
                    ((ApplicationPanelNew)panels[i]).ActivatePanel();
                    return;
                }
            }
            // External editors use BaseApplication.App and the shared external solution.
            EditorsPanel editorsPanel = new EditorsPanel(BaseApplication.App, externalSolution);
            editorsPanel.ExternalMode = true;
            editorsPanel.SetFileName(fileName);
            wrk.showPanel(editorsPanel, true);
        }

        /// <summary>
        /// Opens an editor with the given strategy code for the alert's symbol and period, and
        /// wires its run button. A null workspace does nothing.
        /// </summary>
        public static void CreateStrategyOnAlert(IInformation inf, string code, WorkSpace wrk, string symbol, int period)
        {
            if (wrk == null)
            {
                return;
            }
            if (externalSolution == null)
            {
                LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLSystem(true));
                externalSettings = new CompilerSettings();
                externalSolution = new Solution(externalSettings, new CreateProjectScreen(null));
            }
            ArrayList panels = wrk.PanelsArray;
            for (int i = 0; i < panels.Count; i++)
            {
                // If an editor without a file name already exists, it is brought forward and the
                // new code, symbol and period are not applied.
                if (panels[i] is EditorsPanel && ((EditorsPanel)panels[i]).GetFileName() == "")
                {
                    ((ApplicationPanelNew)panels[i]).ActivatePanel();
                    return;
                }
            }
            EditorsPanel editorsPanel = new EditorsPanel(BaseApplication.App, externalSolution);
            editorsPanel.Symbol = symbol;
            editorsPanel.Period = period;
            // The handler is static, because this method has no Builder instance.
            editorsPanel.OnRunStrategy += new EventHandler(EditorsPanel_OnRunStrategy);
            editorsPanel.ExternalMode = true;
            editorsPanel.GetEditor().AllowRunButton();
            // The module is attached to the editor and the solution before the code is set, so the
            // save below writes it as that module.
            ProjectModule module = new ProjectModule(inf, externalSolution, true);
            module.Editor = editorsPanel.GetEditor();
            externalSolution.Modules.Add(module);
            editorsPanel.SetProjectModule(module);
            editorsPanel.GetEditor().SourceText = code;
            // The save handler is called directly with null arguments, so the new module is
            // written at once.
            editorsPanel.saveToolStripMenuItem_Click(null, null);
            // The run item is made visible after saving, so the strategy can be started from the
            // editor.
            editorsPanel.runToolStripMenuItem.Visible = true;
            wrk.showPanel(editorsPanel, true);
        }

        private static void EditorsPanel_OnRunStrategy(object sender, EventArgs e)
        {
            // The sender carries an object array {module, symbol, period}, not the panel.
            object[] args = (object[])sender;
            ProjectModule module = (ProjectModule)args[0];
            string symbol = args[1].ToString();
            int period = (int)args[2];
            string name = module.Name;
            // The strategy is built from the module name. Nothing happens if creation gives null
            // or the property screen is cancelled.
            Strategy strategy = Strategy.Create(name, BaseApplication.App.MultiDataCache.IndicatorManager.GetXml(name, ProjectType.STRATEGY));
            if (strategy != null)
            {
                ArrayList properties = strategy.Properties;
                DynProperty modeProperty = DynProperty.getPropertyByName(properties, "Mode");
                if (modeProperty != null)
                {
                    // The Mode property gets a localized value before the setup screen opens.
                    modeProperty.Value = Resources.getResource("<strategy_setup_scr_mode>2");
                }
                if (PropertySetupScreen.DynPropScr(properties, strategy, strategy.Name, false, false))
                {
                    // The strategy is added for the alert's symbol and period only when the setup
                    // screen is confirmed.
                    BaseApplication.App.MultiDataCache.AddStrategy(strategy, symbol, period, false);
                }
            }
        }

        #endregion

        #region Connection

        /// <summary>
        /// Shows the login screen chosen by Const.getLoginScreenType in builder mode, stores its
        /// settings on OK or Ignore, then re-applies the connections.
        /// </summary>
        private void menuViewConnectionMenuItem_Click(object sender, EventArgs e)
        {
            LoginScreenBase loginScreen = null;
            // Type 0, and any value other than 1 or 2, uses LoginScrNew.
            if (Const.getLoginScreenType() == 0)
            {
                loginScreen = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, true);
            }
            else if (Const.getLoginScreenType() == 1)
            {
                loginScreen = new LoginScreenPowerTrader(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, true);
            }
            else if (Const.getLoginScreenType() == 2)
            {
                LoginScreenMultistation multistationScreen = new LoginScreenMultistation(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, true);
                multistationScreen.OtherMode = true;
                loginScreen = multistationScreen;
            }
            else
            {
                loginScreen = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, true);
            }
            loginScreen.BuilderMode();
            if (loginScreen != null)
            {
                // The screen starts from the stored connection settings.
                loginScreen.SetXmlSettings(Utils.xmlConnectionSettings);
                DialogResult result = loginScreen.ShowDialog();
                // Both OK and Ignore keep the settings from the login screen.
                if (result == DialogResult.OK || result == DialogResult.Ignore)
                {
                    Utils.xmlConnectionSettings = loginScreen.GetXmlSettings();
                }
            }
            // Connections are refreshed after the dialog closes, whatever it returned.
            RefactorConnections();
        }

        #endregion
	}
}
