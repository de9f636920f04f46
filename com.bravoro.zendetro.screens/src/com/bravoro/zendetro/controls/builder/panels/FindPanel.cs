/*
 * Runs a floating find and replace window that is kept as a single reused instance in a static
 * field: Show creates, docks and raises it, and the constructor builds the controls, localizes
 * them, fills the look-in list and seeds both combo boxes from static history lists that outlive
 * each window. The find, find-all, replace and replace-all buttons pass the combo texts and the
 * panel itself, as IFindOptions, to Builder.Instance. The builder can then read back match case,
 * whole word, search up and the look-in place. The look-in list and its parallel list of places
 * are rebuilt whenever the look-in combo drops down and when the active panel changes.
 * SetReplaceMode toggles between find and replace layouts and is the single source of the mode.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Drawing;

using Crownwood.DotNetMagic.Common;

using com.bravoro.zendetro.util;

using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using Crownwood.DotNetMagic.Docking;
using PTLCompilerServices;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// Floating find/replace window for the script editor; one instance at a time is kept in the
    /// static field below and reused by Show.
    /// </summary>
    public class FindPanel : ApplicationPanelNew, IBuilderLocalizable, IFindOptions, IHotKeyPanel
    {
        /// <summary>
        /// The panels are docked to the top in the order find-what, replace, look-in, options check
        /// and options, with the button panel filling the rest, so hiding one of them lets those
        /// below move up.
        /// </summary>
        private Panel findWhatPanel;
        private ComboBox findComboBox;
        private Label replaceLabel;
        private Panel replacePanel;
        private ComboBox replaceComboBox;
        private Panel lookinPanel;
        private ComboBox lookinComboBox;
        private Label lookinLabel;
        private ToolStrip toolStrip1;
        private ToolStripButton findToolButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton replaceToolButton;
        private Panel optionsCheckPanel;
        private CheckBox optionsCheckBox;
        private Panel optionsPanel;
        private GroupBox optionsGroupBox;
        private CheckBox searchupCheckBox;
        private CheckBox wholeWordCheckBox;
        private CheckBox matchCaseCheckBox;
        /// <summary>
        /// Its Left of 283 is the fixed column that SetReplaceMode measures the find buttons from.
        /// </summary>
        private Button replaceAllButton;
        private Button findAllButton;

        private Button replaceButton;
        private Button findButton;
        private Panel findButtonPanel;
        private Label findLabel;


        /// <summary>
        /// Null until Show first creates the window; a disposed instance is replaced on the next
        /// Show.
        /// </summary>
        private static FindPanel instance = null;
        /// <summary>
        /// Returns instanse of search dialog
        /// </summary>
        public static FindPanel Instance
        {
            // Returns null rather than a disposed window, so callers only need a null check.
            get
            {
                if ((instance != null) && (!instance.IsDisposed))
                    return instance;
                else
                    return null;
            }
        }

        /// <summary>
        /// Static so history outlives the window: a new FindPanel is seeded from these lists in its
        /// constructor.
        /// </summary>
        private static List<String> findHistory = new List<String>();
        /// <summary>
        /// Each replace text recorded by updateHistory is appended here, oldest first.
        /// </summary>
        private static List<String> replaceHistory = new List<String>();

        PTLCompilerServices.ProjectDescriptors.Solution mainSolution;
        /// <summary>
        /// Reported through IFindOptions.Replacing; the find buttons reset it to false.
        /// </summary>
        bool replacing = false;

        /// <summary>
        /// Shows Dialog Window
        /// </summary>
        public static void Show(BaseApplication app, WorkSpace wrk)
        {
            // Any failure while showing the window is swallowed, so a broken layout never reaches
            // the caller.
            try
            {
                // Stays null when the panel is not hosted in a FloatingForm, and then nothing is
                // raised.
                FloatingForm formGUI = null;
                Point center = new Point();
                Rectangle wr = Screen.PrimaryScreen.WorkingArea;

                // Offsets of 100 and 200 pull the float position left and up from the screen
                // centre; on a 1920x1040 working area this gives (860, 320).
                center.X = (wr.Width / 2) - 100;
                center.Y = (Screen.PrimaryScreen.WorkingArea.Height / 2) - 200;

                // A window is created and docked only when none is alive; otherwise the existing
                // one is just brought to front.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new FindPanel(app, null);
                    // Position and state are set before wrk.showPanel hands the panel to the
                    // workspace.
                    instance.FloatDisplayLocation = center;
                    instance.PanelState = PanelState.Dockable;
                    wrk.showPanel(instance, false);

                    formGUI = null;
                    try
                    {
                        // The floating host form exists only after showPanel, and the cast chain
                        // can fail when the panel is docked, hence the empty catch.
                        formGUI = (instance.DockMgrContent.ParentWindowContent as ContainerControl).ParentForm as FloatingForm;
                    }
                    catch
                    {
                    }
                }

                // Looked up again so an already existing window is also found and raised.
                try
                {
                    formGUI = (instance.DockMgrContent.ParentWindowContent as ContainerControl).ParentForm as FloatingForm;
                }
                catch
                {
                }

                // A failed cast chain or a non-floating host leaves formGUI null, so a docked
                // window is not brought to front.
                if (formGUI != null)
                    formGUI.BringToFront();
            }
            catch { }
        }

        /// <summary>
        /// The editorsPanel argument is not used by the constructor.
        /// </summary>
        public FindPanel(BaseApplication app, EditorsPanel editorsPanel)
            : base(app)
        {
            // Must come first, since every later line touches controls it creates.
            InitializeComponent();

            this.Icon = Resources.getIcon("resources.builder.icons.Find.ico");

            findToolButton.Image = Resources.getIcon("resources.builder.icons.QuickFind.ico").ToBitmap();
            replaceToolButton.Image = Resources.getIcon("resources.builder.icons.QuickReplace.ico").ToBitmap();

            StartPosition = FormStartPosition.CenterScreen;

            // Keeps the floating window from taking activation away from the editor.
            NoActivation = true;
            this.EnableAdvancedTitleBar(false, false, false);
            this.UserLinkingEnabled = false;

            this.titleToolStrip.EnableWindowMode = false;
            this.titleToolStrip.EnableLinkMenu = false;

            this.MinimizeBox = false;
            this.MaximizeBox = false;

            // Replaces the placeholder texts set in InitializeComponent, such as "find_what:",
            // with resource strings.
            Localize();

            // The look-in list is rebuilt on every drop-down, and once now, because the set of
            // places depends on the active editor and its selection.
            lookinComboBox.DropDown += new EventHandler(findWhatComboBox_DropDown);
            // The handler ignores its arguments; updateLookIn dereferences
            // Builder.Instance.ActiveWorkSpace directly, so this call needs a builder with an
            // active workspace.
            findWhatComboBox_DropDown(null, EventArgs.Empty);

            // Copies the static history into this window's combo boxes; later entries are added to
            // both.
            findComboBox.Items.AddRange(findHistory.ToArray());
            replaceComboBox.Items.AddRange(replaceHistory.ToArray());

            findButton.Focus();
            findButton.Select();
            // Builder.Instance can be null here, leaving mainSolution unset.
            if (Builder.Instance != null)
                mainSolution = Builder.Instance.getSolution();

            // Starts in find mode with the replace row hidden.
            SetReplaceMode(false);

            // Focus ends on the find box, overriding the focus given to the find button above.
            this.ActiveControl = findComboBox;
            findComboBox.Focus();
            // Find-all is visible in both modes, because SetReplaceMode only shows or hides the
            // two replace buttons.
            findAllButton.Visible = true;
        }

        /// <summary>
        /// Adds nothing to the base teardown; the static instance is not cleared here, and Instance
        /// and Show detect a dead window through IsDisposed.
        /// </summary>
        public override void destroy()
        {
            base.destroy();
        }


        /// <summary>
        /// Clears only this window's combo boxes; the static history lists keep their entries.
        /// </summary>
        public override void clear()
        {
            findComboBox.Text = "";
            // With Items empty, updateHistory treats the next search text as new and inserts it
            // even if the static history already holds it.
            findComboBox.Items.Clear();

            replaceComboBox.Text = "";
            replaceComboBox.Items.Clear();
        }

        /// <summary>
        /// Each field label gets a colon after its resource text, so a resource "Find what" shows
        /// as "Find what:".
        /// </summary>
        public void Localize()
        {
            VisName = Resources.getResource("builder.findform.caption");

            findToolButton.Text = Resources.getResource("builder.findform.Quick_Find");
            replaceToolButton.Text = Resources.getResource("builder.findform.Quick_Replace");

            findLabel.Text = Resources.getResource("builder.findform.find_what") + ":";
            replaceLabel.Text = Resources.getResource("builder.findform.replace_with") + ":";
            lookinLabel.Text = Resources.getResource("builder.findform.look_in") + ":";

            // The options checkbox and the group box share one caption.
            optionsGroupBox.Text = optionsCheckBox.Text = Resources.getResource("builder.findform.find_options");

            matchCaseCheckBox.Text = Resources.getResource("builder.findform.match_case");
            wholeWordCheckBox.Text = Resources.getResource("builder.findform.whole_word");
            searchupCheckBox.Text = Resources.getResource("builder.findform.search_up");

            findButton.Text = Resources.getResource("builder.findform.find_next");
            replaceButton.Text = Resources.getResource("builder.findform.replace");
            replaceAllButton.Text = Resources.getResource("builder.findform.replace_all");
            // Its key lies outside the builder.findform prefix used by the other texts.
            findAllButton.Text = Resources.getResource("builder.findall");
        }

        /// <summary>
        /// The 375x350 client area is split into top rows of 70, 46, 46, 27 and 94 pixels (283 in
        /// total), and the button panel fills the remaining 67; the three look-in items added here
        /// are replaced by updateLookIn in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.findLabel = new System.Windows.Forms.Label();
            this.findWhatPanel = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.findToolButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.replaceToolButton = new System.Windows.Forms.ToolStripButton();
            this.findComboBox = new System.Windows.Forms.ComboBox();
            this.replaceLabel = new System.Windows.Forms.Label();
            this.replacePanel = new System.Windows.Forms.Panel();
            this.replaceComboBox = new System.Windows.Forms.ComboBox();
            this.lookinPanel = new System.Windows.Forms.Panel();
            this.lookinComboBox = new System.Windows.Forms.ComboBox();
            this.lookinLabel = new System.Windows.Forms.Label();
            this.optionsCheckPanel = new System.Windows.Forms.Panel();
            this.optionsCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.searchupCheckBox = new System.Windows.Forms.CheckBox();
            this.wholeWordCheckBox = new System.Windows.Forms.CheckBox();
            this.matchCaseCheckBox = new System.Windows.Forms.CheckBox();
            this.replaceAllButton = new System.Windows.Forms.Button();
            this.findAllButton = new System.Windows.Forms.Button();
            this.replaceButton = new System.Windows.Forms.Button();
            this.findButton = new System.Windows.Forms.Button();
            this.findButtonPanel = new System.Windows.Forms.Panel();
            this.findWhatPanel.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.replacePanel.SuspendLayout();
            this.lookinPanel.SuspendLayout();
            this.optionsCheckPanel.SuspendLayout();
            this.optionsPanel.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            this.findButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // findLabel
            // 
            this.findLabel.AutoSize = true;
            this.findLabel.Location = new System.Drawing.Point(8, 30);
            this.findLabel.Name = "findLabel";
            this.findLabel.Size = new System.Drawing.Size(56, 13);
            this.findLabel.TabIndex = 0;
            this.findLabel.Text = "find_what:";
            // 
            // findWhatPanel
            // 
            this.findWhatPanel.Controls.Add(this.toolStrip1);
            this.findWhatPanel.Controls.Add(this.findComboBox);
            this.findWhatPanel.Controls.Add(this.findLabel);
            this.findWhatPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.findWhatPanel.Location = new System.Drawing.Point(0, 0);
            this.findWhatPanel.Name = "findWhatPanel";
            this.findWhatPanel.Size = new System.Drawing.Size(375, 70);
            this.findWhatPanel.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findToolButton,
            this.toolStripSeparator1,
            this.replaceToolButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(375, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // findToolButton
            // 
            this.findToolButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.findToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.findToolButton.Name = "findToolButton";
            this.findToolButton.Size = new System.Drawing.Size(63, 22);
            this.findToolButton.Text = "Quick_Find";
            this.findToolButton.Click += new EventHandler(findToolButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // replaceToolButton
            // 
            this.replaceToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.replaceToolButton.Name = "replaceToolButton";
            this.replaceToolButton.Size = new System.Drawing.Size(81, 22);
            this.replaceToolButton.Text = "Quick_Replace";
            this.replaceToolButton.Click += new EventHandler(replaceToolButton_Click);
            // 
            // findComboBox
            // 
            this.findComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.findComboBox.FormattingEnabled = true;
            this.findComboBox.Location = new System.Drawing.Point(11, 46);
            this.findComboBox.Name = "findComboBox";
            this.findComboBox.Size = new System.Drawing.Size(352, 21);
            this.findComboBox.TabIndex = 0;
            // 
            // replaceLabel
            // 
            this.replaceLabel.AutoSize = true;
            this.replaceLabel.Location = new System.Drawing.Point(8, 6);
            this.replaceLabel.Name = "replaceLabel";
            this.replaceLabel.Size = new System.Drawing.Size(70, 13);
            this.replaceLabel.TabIndex = 0;
            this.replaceLabel.Text = "replace_with:";
            // 
            // replacePanel
            // 
            this.replacePanel.Controls.Add(this.replaceComboBox);
            this.replacePanel.Controls.Add(this.replaceLabel);
            this.replacePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.replacePanel.Location = new System.Drawing.Point(0, 70);
            this.replacePanel.Name = "replacePanel";
            this.replacePanel.Size = new System.Drawing.Size(375, 46);
            this.replacePanel.TabIndex = 2;
            // 
            // replaceComboBox
            // 
            this.replaceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.replaceComboBox.FormattingEnabled = true;
            this.replaceComboBox.Location = new System.Drawing.Point(11, 22);
            this.replaceComboBox.Name = "replaceComboBox";
            this.replaceComboBox.Size = new System.Drawing.Size(352, 21);
            this.replaceComboBox.TabIndex = 1;
            // 
            // lookinPanel
            // 
            this.lookinPanel.Controls.Add(this.lookinComboBox);
            this.lookinPanel.Controls.Add(this.lookinLabel);
            this.lookinPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lookinPanel.Location = new System.Drawing.Point(0, 116);
            this.lookinPanel.Name = "lookinPanel";
            this.lookinPanel.Size = new System.Drawing.Size(375, 46);
            this.lookinPanel.TabIndex = 3;
            // 
            // lookinComboBox
            // 
            this.lookinComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lookinComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lookinComboBox.FormattingEnabled = true;
            this.lookinComboBox.Items.AddRange(new object[] {
            "current_doc",
            "selection",
            "all_open"});
            this.lookinComboBox.Location = new System.Drawing.Point(11, 22);
            this.lookinComboBox.Name = "lookinComboBox";
            this.lookinComboBox.Size = new System.Drawing.Size(352, 21);
            this.lookinComboBox.TabIndex = 1;
            // 
            // lookinLabel
            // 
            this.lookinLabel.AutoSize = true;
            this.lookinLabel.Location = new System.Drawing.Point(8, 6);
            this.lookinLabel.Name = "lookinLabel";
            this.lookinLabel.Size = new System.Drawing.Size(50, 13);
            this.lookinLabel.TabIndex = 0;
            this.lookinLabel.Text = "loock_in:";
            // 
            // optionsCheckPanel
            // 
            this.optionsCheckPanel.Controls.Add(this.optionsCheckBox);
            this.optionsCheckPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.optionsCheckPanel.Location = new System.Drawing.Point(0, 162);
            this.optionsCheckPanel.Name = "optionsCheckPanel";
            this.optionsCheckPanel.Size = new System.Drawing.Size(375, 27);
            this.optionsCheckPanel.TabIndex = 4;
            // 
            // optionsCheckBox
            // 
            this.optionsCheckBox.AutoSize = true;
            this.optionsCheckBox.Checked = true;
            this.optionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.optionsCheckBox.Location = new System.Drawing.Point(12, 6);
            this.optionsCheckBox.Name = "optionsCheckBox";
            this.optionsCheckBox.Size = new System.Drawing.Size(77, 17);
            this.optionsCheckBox.TabIndex = 0;
            this.optionsCheckBox.Text = "find_optins";
            this.optionsCheckBox.UseVisualStyleBackColor = true;
            this.optionsCheckBox.CheckedChanged += new EventHandler(optionsCheckBox_CheckedChanged);
            // 
            // optionsPanel
            // 
            this.optionsPanel.Controls.Add(this.optionsGroupBox);
            this.optionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.optionsPanel.Location = new System.Drawing.Point(0, 189);
            this.optionsPanel.Name = "optionsPanel";
            this.optionsPanel.Size = new System.Drawing.Size(375, 94);
            this.optionsPanel.TabIndex = 5;
            // 
            // optionsGroupBox
            // 
            this.optionsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsGroupBox.Controls.Add(this.searchupCheckBox);
            this.optionsGroupBox.Controls.Add(this.wholeWordCheckBox);
            this.optionsGroupBox.Controls.Add(this.matchCaseCheckBox);
            this.optionsGroupBox.Location = new System.Drawing.Point(11, 0);
            this.optionsGroupBox.Name = "optionsGroupBox";
            this.optionsGroupBox.Size = new System.Drawing.Size(351, 91);
            this.optionsGroupBox.TabIndex = 0;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = "  find_options ";
            // 
            // searchupCheckBox
            // 
            this.searchupCheckBox.AutoSize = true;
            this.searchupCheckBox.Location = new System.Drawing.Point(18, 65);
            this.searchupCheckBox.Name = "searchupCheckBox";
            this.searchupCheckBox.Size = new System.Drawing.Size(76, 17);
            this.searchupCheckBox.TabIndex = 2;
            this.searchupCheckBox.Text = "search_up";
            this.searchupCheckBox.UseVisualStyleBackColor = true;
            // 
            // wholeWordCheckBox
            // 
            this.wholeWordCheckBox.AutoSize = true;
            this.wholeWordCheckBox.Location = new System.Drawing.Point(18, 42);
            this.wholeWordCheckBox.Name = "wholeWordCheckBox";
            this.wholeWordCheckBox.Size = new System.Drawing.Size(83, 17);
            this.wholeWordCheckBox.TabIndex = 1;
            this.wholeWordCheckBox.Text = "whole_word";
            this.wholeWordCheckBox.UseVisualStyleBackColor = true;
            // 
            // matchCaseCheckBox
            // 
            this.matchCaseCheckBox.AutoSize = true;
            this.matchCaseCheckBox.Location = new System.Drawing.Point(18, 19);
            this.matchCaseCheckBox.Name = "matchCaseCheckBox";
            this.matchCaseCheckBox.Size = new System.Drawing.Size(84, 17);
            this.matchCaseCheckBox.TabIndex = 0;
            this.matchCaseCheckBox.Text = "match_case";
            this.matchCaseCheckBox.UseVisualStyleBackColor = true;
            // 
            // replaceAllButton
            // 
            this.replaceAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.replaceAllButton.Location = new System.Drawing.Point(283, 32);
            this.replaceAllButton.Name = "replaceAllButton";
            this.replaceAllButton.Size = new System.Drawing.Size(79, 23);
            this.replaceAllButton.TabIndex = 1;
            this.replaceAllButton.Text = "replace_all";
            this.replaceAllButton.UseVisualStyleBackColor = true;
            this.replaceAllButton.Visible = false;
            this.replaceAllButton.Click += new EventHandler(replaceAllButton_Click);
            // 
            // findAllButton
            // 
            this.findAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.findAllButton.Location = new System.Drawing.Point(198, 32);
            this.findAllButton.Name = "findAllButton";
            this.findAllButton.Size = new System.Drawing.Size(79, 23);
            this.findAllButton.TabIndex = 1;
            this.findAllButton.Text = "find all";
            this.findAllButton.UseVisualStyleBackColor = true;
            this.findAllButton.Visible = false;
            this.findAllButton.Click += new EventHandler(findAllButton_Click);
            // 
            // replaceButton
            // 
            this.replaceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.replaceButton.Location = new System.Drawing.Point(283, 6);
            this.replaceButton.Name = "replaceButton";
            this.replaceButton.Size = new System.Drawing.Size(79, 23);
            this.replaceButton.TabIndex = 0;
            this.replaceButton.Text = "replace";
            this.replaceButton.UseVisualStyleBackColor = true;
            this.replaceButton.Click += new EventHandler(replaceButton_Click);
            // 
            // findButton
            // 
            this.findButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.findButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.findButton.Location = new System.Drawing.Point(198, 6);
            this.findButton.Name = "findButton";
            this.findButton.Size = new System.Drawing.Size(79, 23);
            this.findButton.TabIndex = 0;
            this.findButton.Text = "find_next";
            this.findButton.UseVisualStyleBackColor = true;
            this.findButton.Click += new EventHandler(findButton_Click);
            // 
            // findButtonPanel
            // 
            this.findButtonPanel.Controls.Add(this.replaceAllButton);
            this.findButtonPanel.Controls.Add(this.findAllButton);
            this.findButtonPanel.Controls.Add(this.replaceButton);
            this.findButtonPanel.Controls.Add(this.findButton);
            this.findButtonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.findButtonPanel.Location = new System.Drawing.Point(0, 283);
            this.findButtonPanel.Name = "findButtonPanel";
            this.findButtonPanel.Size = new System.Drawing.Size(375, 67);
            this.findButtonPanel.TabIndex = 6;
            // 
            // FindPanel
            // 
            this.ClientSize = new System.Drawing.Size(375, 350);
            this.Controls.Add(this.findButtonPanel);
            this.Controls.Add(this.optionsPanel);
            this.Controls.Add(this.optionsCheckPanel);
            this.Controls.Add(this.lookinPanel);
            this.Controls.Add(this.replacePanel);
            this.Controls.Add(this.findWhatPanel);
            this.MinimumSize = new System.Drawing.Size(194, 0);
            this.Name = "FindPanel";
            this.findWhatPanel.ResumeLayout(false);
            this.findWhatPanel.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.replacePanel.ResumeLayout(false);
            this.replacePanel.PerformLayout();
            this.lookinPanel.ResumeLayout(false);
            this.lookinPanel.PerformLayout();
            this.optionsCheckPanel.ResumeLayout(false);
            this.optionsCheckPanel.PerformLayout();
            this.optionsPanel.ResumeLayout(false);
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.findButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Show/hide replace panel
        /// </summary>
        internal void SetReplaceMode(bool replace)
        {
            // Mode is held in replaceToolButton.Checked; IsReplaceMode reads it back.
            replaceToolButton.Checked = replacePanel.Visible = replace;
            // Find-all is not touched here, so it keeps whatever visibility it had.
            replaceAllButton.Visible = replaceButton.Visible = replace;
            // The two tool buttons behave as a radio pair, with exactly one checked after each
            // call.
            findToolButton.Checked = !replace;

            // In replace mode the find buttons move one column left of the replace buttons with a
            // 10px gap: 283 - 79 - 10 = 194; otherwise they take the replace column.
            if (replace)
                findButton.Left = replaceAllButton.Left - replaceAllButton.Width - 10;
            else
                findButton.Left = replaceAllButton.Left;

            // Find-all shares the find button's column and sits below it, at y 32 against 6.
            findAllButton.Left = findButton.Left;
        }

        internal bool IsReplaceMode()
        {
            return replaceToolButton.Checked;
        }

        /// <summary>
        /// Enables or disables only the direct children of control, not control itself; a button
        /// with no children is left unchanged.
        /// </summary>
        private void enable(Control control, bool enabled)
        {
            foreach (Control c in control.Controls)
            {
                c.Enabled = enabled;
            }
        }

        /// <summary>
        /// Unchecking hides the options panel, and the button panel, docked Fill, takes over its 94
        /// pixels.
        /// </summary>
        private void optionsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            optionsPanel.Visible = optionsCheckBox.Checked;
        }

        void findToolButton_Click(object sender, EventArgs e)
        {
            SetReplaceMode(false);
        }

        void replaceToolButton_Click(object sender, EventArgs e)
        {
            SetReplaceMode(true);
        }


        /// <summary>
        /// Attached to the look-in combo's DropDown in the constructor, and also called directly
        /// there.
        /// </summary>
        void findWhatComboBox_DropDown(object sender, EventArgs e)
        {
            updateLookIn();
        }

        /// <summary>
        /// Rebuilds the look-in list from the active workspace and keeps the previous choice if it
        /// is still offered.
        /// </summary>
        void updateLookIn()
        {
            // The text is remembered rather than the index, since indices shift as places appear
            // or vanish; for example, when Selection was item 0 and the selection is cleared,
            // CurrentDocument moves from item 1 to item 0.
            string selected = lookinComboBox.Text;
            // Clearing also drops the current choice, which is why it is restored from the saved
            // text below.
            lookinComboBox.Items.Clear();

            // Parallel to the combo items: l[i] is the place for item i, and FindPlace relies on
            // both having the same order.
            List<FindPlaces> l = new List<FindPlaces>();

            // Selection is offered only when the active panel is an editor with text selected.
            if (Builder.Instance.ActiveWorkSpace.ActivePanel is EditorsPanel &&
                ((EditorsPanel)Builder.Instance.ActiveWorkSpace.ActivePanel).GetTextEditor().
                HasSomethingSelected)
            {
                lookinComboBox.Items.Add(Resources.getResource("builder.findform.selection"));
                l.Add(FindPlaces.Selection);
            }

            if (Builder.Instance.ActiveWorkSpace.ActivePanel is EditorsPanel)
            {
                lookinComboBox.Items.Add(Resources.getResource("builder.findform.current_doc"));
                l.Add(FindPlaces.CurrentDocument);
            }

            List<EditorsPanel> allwindows = new List<EditorsPanel>();

            // Panels.Count bounds the loop while PanelsArray supplies the items, so both must have
            // the same length.
            for (int i = 0; i < Builder.Instance.ActiveWorkSpace.Panels.Count; i++)
            {
                EditorsPanel fb = Builder.Instance.ActiveWorkSpace.PanelsArray[i] as EditorsPanel;
                if (fb != null)
                    allwindows.Add(fb);
            }

            // All-open is offered only when more than one editor panel is open.
            if (allwindows.Count > 1)
            {
                // With text selected in the active editor and two editors open, the items are
                // Selection, CurrentDocument and AllOpen, and l holds the same three places in
                // that order.
                lookinComboBox.Items.Add(Resources.getResource("builder.findform.all_open"));
                l.Add(FindPlaces.AllOpen);
            }

            // With no place available the option controls are disabled.
            if (l.Count > 0)
            {
                // When l is empty this line is skipped, so Tag keeps the previous list while Items
                // is empty; FindPlace then sees SelectedIndex -1 and answers CurrentDocument.
                lookinComboBox.Tag = l;

                // Setting Text on this DropDownList combo selects the item with that text, which
                // sets the SelectedIndex that FindPlace reads; the comparison is on localized
                // strings.
                if (lookinComboBox.Items.Contains(selected))
                    lookinComboBox.Text = selected;
                else if (lookinComboBox.Items.Count > 0)
                    lookinComboBox.Text = lookinComboBox.Items[0].ToString();

                SetOptionsEnabled(true);
            }
            else
                SetOptionsEnabled(false);
        }

        /// <summary>
        /// Pushes the current texts to the top of the history unless they already head it, so
        /// repeated searches add no duplicates; the static lists may still grow with repeats of
        /// older entries.
        /// </summary>
        void updateHistory(object sender)
        {
            // Example: the combo holds "a","b" and the text is "b"; the top is "a", so "b" is
            // inserted at 0 again, giving "b","a","b".
            if ((findComboBox.Items.Count == 0) || (findComboBox.Items[0].ToString() != findComboBox.Text))
            {
                findComboBox.Items.Insert(0, findComboBox.Text);
                // The combo inserts at the front while the static list appends, so a new window
                // seeded from it shows the oldest entries first.
                findHistory.Add(findComboBox.Text);
            }
            // The find button skips the replace history; find-all and Return pass other senders
            // and still record it.
            if (sender != findButton)
            {
                if ((replaceComboBox.Items.Count == 0) || (replaceComboBox.Items[0].ToString() != replaceComboBox.Text))
                {
                    replaceComboBox.Items.Insert(0, replaceComboBox.Text);
                    replaceHistory.Add(replaceComboBox.Text);
                }
            }
        }

        void findButton_Click(object sender, EventArgs e)
        {
            updateHistory(sender);
            // Cleared before the call, so options read during Find report a plain search.
            replacing = false;
            try
            {
                // On failure the window is closed.
                Builder.Instance.Find(findComboBox.Text, this);
            }
            catch (Exception ex)
            {
                // The exception is discarded and only the window is closed.
                ClosePanel();            
            }
        }


        /// <summary>
        /// Sends both texts with this panel as options; no history is recorded here, so only the
        /// find actions add entries.
        /// </summary>
        void replaceButton_Click(object sender, EventArgs e)
        {
            try
            {
                Builder.Instance.Replace(findComboBox.Text, replaceComboBox.Text,this);
            }
            catch (Exception ex)
            {
                this.Close();
            }
        }

        void replaceAllButton_Click(object sender, EventArgs e)
        {
            try
            {
                Builder.Instance.ReplaceAll(findComboBox.Text, replaceComboBox.Text,this);
            }
            catch (Exception ex)
            {
                this.Close();
            }
        }

        void findAllButton_Click(object sender, EventArgs e)
        {
            // The sender is findAllButton, not findButton, so the replace text is recorded as
            // well.
            updateHistory(sender);
            replacing = false;
            try
            {
                Builder.Instance.FindAll(findComboBox.Text, this);
            }
            catch (Exception ex)
            {
                // As with the other handlers, the error is dropped and the window closes.
                this.Close();
            }
        }

        #region IFindOptions Members

        bool IFindOptions.MatchCase
        {
            get { return matchCaseCheckBox.Checked; }
        }

        bool IFindOptions.WholeWord
        {
            get { return wholeWordCheckBox.Checked; }
        }


        bool IFindOptions.SearchUp
        {
            get { return searchupCheckBox.Checked; }
        }

        /// <summary>
        /// True only when the look-in place resolves to Selection, including through the fallback
        /// rules of FindPlace.
        /// </summary>
        bool IFindOptions.SelectionOnly
        {
            // Derived from the look-in choice, not from a separate control.
            get { return (((IFindOptions)this).FindPlace == FindPlaces.Selection); }
        }

        FindPlaces IFindOptions.FindPlace
        {
            get
            {
                // Falls back to the current document when nothing is selected, the list is missing
                // or the index is out of range.
                int i = lookinComboBox.SelectedIndex;

                List<FindPlaces> l = lookinComboBox.Tag as List<FindPlaces>;


                // Example: Tag holds [CurrentDocument] and SelectedIndex is 0, giving
                // CurrentDocument; an index of 1 or -1 also falls back to CurrentDocument.
                if ((i <= -1) || (l == null) || (l.Count <= i))
                    return FindPlaces.CurrentDocument;

                return l[i];
            }
        }

        bool IFindOptions.Replacing
        {
            get { return replacing; }
        }

        bool IFindOptions.FindAll
        {
            // Always reports true, and assignments are ignored.
            get
            {
                return true;
            }
            set
            {
            }
        }

        #endregion

        #region IApplicationPanel Members

        public string PanelName
        {
            // The name comes from ToString, so it follows whatever the base class returns.
            get { return ToString(); }
        }

        public List<HotKeyActionBase> PanelHotKeys
        {
            // A new empty list on each call: this panel has no hot keys of its own.
            get { return new List<HotKeyActionBase>(); }
        }

        /// <summary>
        /// Key-up is forwarded to the builder's handler when a builder exists; otherwise the event
        /// is dropped.
        /// </summary>
        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            if (Builder.Instance != null)
                Builder.Instance.Panel_KeyUp(sender, e);
        }

        #endregion

        /// <summary>
        /// Return runs find-next with the panel as sender, so the replace history is also recorded.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return is consumed here and never reaches the base handler; every other key goes to
            // the base.
            if (e.KeyCode == Keys.Return)
            {
                findButton_Click(this, EventArgs.Empty);
            }
            else
                base.OnKeyDown(e);
        }

        #region IApplicationPanel Members


        /// <summary>
        /// Refreshes the look-in list, so Selection and CurrentDocument reflect the panel that is
        /// now active.
        /// </summary>
        public void ActivePanelChanged()
        {
            updateLookIn();
        }
        #endregion

        /// <summary>
        /// Disabling the options panels reaches the option checkbox and the group box, and the
        /// group box's three checkboxes are greyed along with it.
        /// </summary>
        internal void SetOptionsEnabled(bool enabled)
        {
            // Does nothing until Utils.started is set, so calls made during start-up leave the
            // controls as they are.
            if (Utils.started)
            {
                // Only children are switched, so the panels stay enabled while their contents do
                // not.
                enable(optionsCheckPanel, enabled);
                enable(optionsPanel, enabled);
                enable(replaceButton, enabled);
                enable(replaceAllButton, enabled);
            }
        }

        /// <summary>
        /// Left empty so no per-control focus click handling is attached.
        /// </summary>
        public override void SetFocuseClickOnEachControl(Control c, bool setUnset)
        {
            return;
        }
    }
}
