/*
 * Edits a copy of a table filter's conditions in a list box and a property grid, and leaves the
 * caller's filter untouched. The constructor copies each condition into a new Filter and wraps
 * each copy in a NewComparerWrapper, which is bound to the list box. The property grid edits the
 * selected wrapper, and the wrapper writes straight into the copied condition. Column names and
 * the table dictionary go into static members before any wrapper is shown, because the grid's
 * drop-downs and ColumnName read them. The wrapper list and editedFilter must stay in the same
 * order, so adding, removing and clearing touch both. The enable, rule and old-rows options reach
 * the filter only when GetFilter runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NetTrader.controls.screen.filter;
using com.bravoro.zendetro.gui.element;
using PropertyGridUtils;
using com.bravoro.zendetro.util;
using App.Descriptions;
using App.Designers;
using ExternalComponents;

namespace NetTrader.controls.screen
{
    /// <summary>
    /// Edits a copy of a table filter. The caller reads the result through GetFilter once the
    /// dialog returns OK.
    /// </summary>
    public class FilterScreenNew : Form
    {
        /// <summary>
        /// Holds one wrapper for each condition in editedFilter, in the same order. As the list box
        /// DataSource, it shows adds and removes without the data source being set again.
        /// </summary>
        private BindingList<NewComparerWrapper> comparerWrappers;
        /// <summary>
        /// Built over the table's column indexer and filled with copies of the caller's conditions.
        /// GetFilter returns this same object.
        /// </summary>
        private Filter editedFilter;
        /// <summary>
        /// Stays -1 when no column is visible, and AddRule then adds nothing.
        /// </summary>
        private int defaultColumnIndex = -1;
        private IContainer components;

        private Button applyButton;
        private Button cancelButton;
        public CheckBox enableFilterCheckBox;
        private Button addRuleButton;
        private Button removeRuleButton;
        private Label filtersLabel;
        private PropertyGrid filterPropertyGrid;
        private Label filterPropertyLabel;

        private RadioButton andRadioButton;

        private RadioButton orRadioButton;

        private Label ruleLabel;

        private ListBox filtersListBox;

        /// <summary>
        /// The check state is the inverse of IsNewItemsFiltered in both directions: the constructor
        /// sets Checked to !IsNewItemsFiltered, and GetFilter writes back !Checked.
        /// </summary>
        public CheckBox applyToOld;

        private AdvancedPanel optionsPanel;

        private AdvancedPanel listPanel;

        public FilterScreenNew(Filter filter, SelectedTableNew table, string captionText)
        {
            // Must run first, because the rest of the constructor fills controls that are only
            // created here.
            InitializeComponent();
            Icon = Resources.getIcon("resources.main.icons.filter_panel.ico");
            editedFilter = new Filter(table.FColIndexer);
            List<string> columnNames = new List<string>(table.FColIndexer.Count);
            // Header texts are taken in the order the column indexer yields its values, hidden
            // columns included.
            foreach (AdvancedDataGridViewTextBoxColumn column in table.FColIndexer.Values)
            {
                columnNames.Add(column.HeaderText);
            }
            // Both name lists are reversed the same way. A position in columnNames is the ColIndex
            // stored in a comparer.
            columnNames.Reverse();
            List<string> visibleColumnNames = new List<string>(table.FColIndexer.Count);
            // This second pass over the same values keeps only non-hidden columns, so its order
            // matches the first list.
            foreach (
                AdvancedDataGridViewTextBoxColumn visibleColumn in
                    table.FColIndexer.Values)
            {
                if (!visibleColumn.Hidden)
                {
                    visibleColumnNames.Add(visibleColumn.HeaderText);
                }
            }
            visibleColumnNames.Reverse();
            if (visibleColumnNames.Count > 0)
            {
                // A new rule starts on the first visible column, given as its position among all
                // columns.
                defaultColumnIndex = columnNames.IndexOf(visibleColumnNames[0]);
            }
            // These static setters must run before the grid shows any wrapper, since ColumnName
            // and the converters read them.
            NewComparerWrapper.Columns = columnNames;
            StandardListConverter.SetValues(visibleColumnNames);
            ColumnValueConverter.SetDictionary(table.dictionary);
            for (int index = 0; index < filter.Count; index++)
            {
                // Each condition is copied into a new filter, so edits made here leave the
                // caller's filter untouched unless GetFilter is used after OK.
                NewComparer comparer = new NewComparer(filter[index].ColIndex, filter[index].Code, filter[index].What);
                comparer.Enabled = filter[index].Enabled;
                editedFilter.Add(comparer);
            }
            // Overwritten again by GetFilter from the check box, which is also loaded from
            // filter.FilterEnabled below.
            editedFilter.FilterEnabled = filter.FilterEnabled;
            comparerWrappers = new BindingList<NewComparerWrapper>();
            for (int i = 0; i < editedFilter.Count; i++)
            {
                comparerWrappers.Add(new NewComparerWrapper(editedFilter[i]));
            }
            filtersListBox.DataSource = comparerWrappers;
            // Any rule other than And checks the Or button.
            if (filter.FilteringRule == FilteringRule.And)
            {
                andRadioButton.Checked = true;
            }
            else
            {
                orRadioButton.Checked = true;
            }
            enableFilterCheckBox.Checked = filter.FilterEnabled;
            applyToOld.Checked = !filter.IsNewItemsFiltered;
            Text = Resources.getResource("message_filter.title");
            enableFilterCheckBox.Text = Resources.getResource("message_filter.enable");
            applyButton.Text = Resources.getResource("message_filter.apply");
            cancelButton.Text = Resources.getResource("message_filter.cancel");
            ruleLabel.Text = Resources.getResource("message_filter.rule");
            orRadioButton.Text = Resources.getResource("message_filter.rule_or");
            andRadioButton.Text = Resources.getResource("message_filter.rule_and");
            applyToOld.Text = Resources.getResource("message_filter.rule_old");
            // A null or empty caption leaves the plain title.
            if (!string.IsNullOrEmpty(captionText))
            {
                // The joining word " for " is fixed text and is not taken from resources.
                Text = Text + " for " + captionText;
            }
        }

        private void AddRule()
        {
            // With no visible column there is no valid starting column, so the click does nothing.
            if (defaultColumnIndex == -1)
            {
                return;
            }
            // A new rule gets condition code 0, which is the first entry of
            // GARRIVIKComparer.GetConditions(), and an empty value.
            NewComparer comparer = new NewComparer(defaultColumnIndex, 0, "");
            editedFilter.Add(comparer);
            comparerWrappers.Add(new NewComparerWrapper(comparer));
        }

        private void RemoveRule(int index)
        {
            // The check uses the list box selection rather than the index argument. The only
            // caller passes SelectedIndex, so the two agree.
            if (filtersListBox.SelectedIndex < 0)
            {
                return;
            }
            // The wrapper list and editedFilter are kept in the same order, so one index must be
            // removed from both.
            comparerWrappers.RemoveAt(index);
            editedFilter.Remove(editedFilter[index]);
            // Keep a selection in place. Remove index 1 of 3 and the new item at index 1 is
            // selected. Remove index 2 of 3 and index 1 is selected. When the last item goes,
            // nothing is selected.
            if (filtersListBox.Items.Count > index)
            {
                filtersListBox.SelectedIndex = index;
                return;
            }
            if (filtersListBox.Items.Count > 0)
            {
                filtersListBox.SelectedIndex = index - 1;
            }
        }

        private void ClearRules()
        {
            // Both lists are emptied together so they stay the same length.
            comparerWrappers.Clear();
            editedFilter.Clear();
        }

        /// <summary>
        /// Writes the dialog options into editedFilter and returns that same instance, not a copy.
        /// </summary>
        public Filter GetFilter()
        {
            // May be called more than once. Each call writes the current control states over the
            // earlier values.
            editedFilter.FilterEnabled = enableFilterCheckBox.Checked;
            // The box offers old rows only, so checking it turns filtering of new items off.
            editedFilter.IsNewItemsFiltered = !applyToOld.Checked;
            // If neither button is checked, the rule keeps its current value.
            if (orRadioButton.Checked)
            {
                editedFilter.FilteringRule = FilteringRule.Or;
            }
            if (andRadioButton.Checked)
            {
                editedFilter.FilteringRule = FilteringRule.And;
            }
            return editedFilter;
        }

        private void addRuleButton_Click(object sender, EventArgs e)
        {
            AddRule();
            // The first rule added to an empty list is put in the grid here rather than relying on
            // a selection change.
            if (filtersListBox.Items.Count == 1)
            {
                // If AddRule added nothing, the count stays as it was and the grid is not changed.
                filterPropertyGrid.SelectedObject = filtersListBox.Items[0];
            }
        }

        private void filtersListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is a wrapper, or null when nothing is selected, which leaves the grid
            // empty.
            filterPropertyGrid.SelectedObject = filtersListBox.SelectedItem;
        }

        private void filterPropertyGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This event fires when the user moves between grid rows, so the list text catches up with
        /// the last edit at that point.
        /// </summary>
        private void filterPropertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            // The wrappers raise no change notifications, so the list box text is refreshed by
            // hand after a grid edit.
            comparerWrappers.ResetBindings();
        }

        private void removeRuleButton_Click(object sender, EventArgs e)
        {
            RemoveRule(filtersListBox.SelectedIndex);
        }

        private void clearRulesButton_Click(object sender, EventArgs e)
        {
            ClearRules();
        }

        private void filterPropertyLabel_Click(object sender, EventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            // The usual designer dispose pattern: the container is released only on an explicit
            // Dispose, and the base class is always called.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The Apply and Cancel buttons close the dialog through their
        /// DialogResult values rather than click handlers. The angle-bracket texts are replaced
        /// from resources in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            addRuleButton = new Button();
            removeRuleButton = new Button();
            cancelButton = new Button();
            applyButton = new Button();
            filtersLabel = new Label();
            filterPropertyGrid = new PropertyGrid();
            filterPropertyLabel = new Label();
            listPanel = new AdvancedPanel();
            filtersListBox = new ListBox();
            optionsPanel = new AdvancedPanel();
            applyToOld = new CheckBox();
            enableFilterCheckBox = new CheckBox();
            orRadioButton = new RadioButton();
            ruleLabel = new Label();
            andRadioButton = new RadioButton();
            listPanel.SuspendLayout();
            optionsPanel.SuspendLayout();
            SuspendLayout();
            addRuleButton.BackColor = SystemColors.ButtonFace;
            addRuleButton.FlatAppearance.BorderColor = Color.DimGray;
            addRuleButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 192, 192);
            addRuleButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            addRuleButton.FlatStyle = FlatStyle.System;
            addRuleButton.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 204);
            addRuleButton.Location = new Point(12, 271);
            addRuleButton.Name = "AddRuleButton";
            addRuleButton.Size = new Size(112, 24);
            addRuleButton.TabIndex = 30;
            addRuleButton.Text = "Add";
            addRuleButton.UseVisualStyleBackColor = false;
            addRuleButton.Click += addRuleButton_Click;
            removeRuleButton.BackColor = SystemColors.ButtonFace;
            removeRuleButton.FlatAppearance.BorderColor = Color.DimGray;
            removeRuleButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 192, 192);
            removeRuleButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            removeRuleButton.FlatStyle = FlatStyle.System;
            removeRuleButton.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 204);
            removeRuleButton.Location = new Point(129, 271);
            removeRuleButton.Name = "RemoveRuleButton";
            removeRuleButton.Size = new Size(112, 24);
            removeRuleButton.TabIndex = 31;
            removeRuleButton.Text = "Delete";
            removeRuleButton.UseVisualStyleBackColor = false;
            removeRuleButton.Click += removeRuleButton_Click;
            cancelButton.BackColor = SystemColors.ButtonFace;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.FlatAppearance.BorderColor = Color.DimGray;
            cancelButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 192, 192);
            cancelButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            cancelButton.FlatStyle = FlatStyle.System;
            cancelButton.Location = new Point(378, 326);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(112, 27);
            cancelButton.TabIndex = 29;
            cancelButton.Text = "<cancel>";
            cancelButton.UseVisualStyleBackColor = false;
            applyButton.BackColor = SystemColors.ButtonFace;
            applyButton.DialogResult = DialogResult.OK;
            applyButton.FlatAppearance.BorderColor = Color.White;
            applyButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 192, 192);
            applyButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            applyButton.FlatStyle = FlatStyle.System;
            applyButton.Location = new Point(259, 326);
            applyButton.Name = "ApplyButton";
            applyButton.Size = new Size(112, 27);
            applyButton.TabIndex = 28;
            applyButton.Text = "<apply>";
            applyButton.UseVisualStyleBackColor = false;
            filtersLabel.AutoSize = true;
            filtersLabel.Location = new Point(9, 9);
            filtersLabel.Name = "filtersLabel";
            filtersLabel.Size = new Size(37, 13);
            filtersLabel.TabIndex = 29;
            filtersLabel.Text = "Filters:";
            filterPropertyGrid.BackColor = Color.White;
            filterPropertyGrid.CategoryForeColor = Color.Navy;
            filterPropertyGrid.CommandsBackColor = Color.White;
            filterPropertyGrid.HelpBackColor = Color.White;
            filterPropertyGrid.HelpForeColor = Color.Navy;
            filterPropertyGrid.LineColor = Color.Gainsboro;
            filterPropertyGrid.Location = new Point(261, 26);
            filterPropertyGrid.Name = "filterPropertyGrid";
            filterPropertyGrid.Size = new Size(229, 194);
            filterPropertyGrid.TabIndex = 33;
            filterPropertyGrid.ToolbarVisible = false;
            filterPropertyGrid.ViewBackColor = Color.White;
            filterPropertyGrid.SelectedGridItemChanged += filterPropertyGrid_SelectedGridItemChanged;
            filterPropertyGrid.SelectedObjectsChanged += filterPropertyGrid_SelectedObjectsChanged;
            filterPropertyLabel.AutoSize = true;
            filterPropertyLabel.Location = new Point(258, 9);
            filterPropertyLabel.Name = "filterPropertyLabel";
            filterPropertyLabel.Size = new Size(81, 13);
            filterPropertyLabel.TabIndex = 34;
            filterPropertyLabel.Text = "Filter properties:";
            filterPropertyLabel.Click += filterPropertyLabel_Click;
            listPanel.BackColor = Color.White;
            listPanel.BorderColor = Color.DarkGray;
            listPanel.Controls.Add(filtersListBox);
            listPanel.Location = new Point(12, 25);
            listPanel.Name = "advancedPanel2";
            listPanel.Size = new Size(229, 236);
            listPanel.TabIndex = 37;
            filtersListBox.BorderStyle = BorderStyle.None;
            filtersListBox.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            filtersListBox.FormattingEnabled = true;
            filtersListBox.ItemHeight = 14;
            filtersListBox.Items.AddRange(new object[] { "Receive > \"12/32/32\"" });
            filtersListBox.Location = new Point(4, 3);
            filtersListBox.Name = "filtersListBox";
            filtersListBox.Size = new Size(222, 224);
            filtersListBox.TabIndex = 28;
            filtersListBox.SelectedIndexChanged += filtersListBox_SelectedIndexChanged;
            optionsPanel.BorderColor = Color.DarkGray;
            optionsPanel.Controls.Add(applyToOld);
            optionsPanel.Controls.Add(enableFilterCheckBox);
            optionsPanel.Controls.Add(orRadioButton);
            optionsPanel.Controls.Add(ruleLabel);
            optionsPanel.Controls.Add(andRadioButton);
            optionsPanel.Location = new Point(261, 226);
            optionsPanel.Name = "advancedPanel1";
            optionsPanel.Size = new Size(229, 88);
            optionsPanel.TabIndex = 36;
            applyToOld.Anchor = AnchorStyles.None;
            applyToOld.AutoSize = true;
            applyToOld.Location = new Point(16, 65);
            applyToOld.Name = "applyToOld";
            applyToOld.Size = new Size(140, 17);
            applyToOld.TabIndex = 31;
            applyToOld.Text = "<Apply to old rows only>";
            enableFilterCheckBox.Anchor = AnchorStyles.None;
            enableFilterCheckBox.AutoSize = true;
            enableFilterCheckBox.Checked = true;
            enableFilterCheckBox.CheckState = CheckState.Checked;
            enableFilterCheckBox.Location = new Point(16, 45);
            enableFilterCheckBox.Name = "enableFilterCheckBox";
            enableFilterCheckBox.Size = new Size(70, 17);
            enableFilterCheckBox.TabIndex = 23;
            enableFilterCheckBox.Text = "<enable>";
            orRadioButton.Anchor = AnchorStyles.None;
            orRadioButton.AutoSize = true;
            orRadioButton.Location = new Point(152, 7);
            orRadioButton.Name = "orRadioButton";
            orRadioButton.Size = new Size(53, 17);
            orRadioButton.TabIndex = 0;
            orRadioButton.TabStop = true;
            orRadioButton.Text = "<OR>";
            orRadioButton.UseVisualStyleBackColor = true;
            ruleLabel.Anchor = AnchorStyles.None;
            ruleLabel.AutoSize = true;
            ruleLabel.Location = new Point(13, 8);
            ruleLabel.Name = "ruleLabel";
            ruleLabel.Size = new Size(44, 13);
            ruleLabel.TabIndex = 30;
            ruleLabel.Text = "<Rule>:";
            andRadioButton.Anchor = AnchorStyles.None;
            andRadioButton.AutoSize = true;
            andRadioButton.Location = new Point(152, 26);
            andRadioButton.Name = "andRadioButton";
            andRadioButton.Size = new Size(60, 17);
            andRadioButton.TabIndex = 1;
            andRadioButton.TabStop = true;
            andRadioButton.Text = "<AND>";
            andRadioButton.UseVisualStyleBackColor = true;
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(500, 368);
            Controls.Add(listPanel);
            Controls.Add(optionsPanel);
            Controls.Add(applyButton);
            Controls.Add(cancelButton);
            Controls.Add(filterPropertyLabel);
            Controls.Add(filterPropertyGrid);
            Controls.Add(filtersLabel);
            Controls.Add(addRuleButton);
            Controls.Add(removeRuleButton);
            Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "FilterScreenNew";
            StartPosition = FormStartPosition.CenterScreen;
            Text = " FilterScreen";
            TopMost = true;
            listPanel.ResumeLayout(false);
            optionsPanel.ResumeLayout(false);
            optionsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Property-grid view of one NewComparer. Every setter writes straight through to the wrapped
    /// comparer, which editedFilter also holds.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class NewComparerWrapper
    {
        /// <summary>
        /// The same object that editedFilter holds, so an edit made here changes the filter that
        /// GetFilter returns.
        /// </summary>
        private NewComparer comparer;
        private static List<string> columns;

        public NewComparerWrapper(NewComparer newComparer)
        {
            comparer = newComparer;
        }

        /// <summary>
        /// Static, so it is shared by every wrapper. Each dialog constructor replaces it with its
        /// own table's columns.
        /// </summary>
        public static List<string> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        [Browsable(false)]
        public int ColumnIndex
        {
            // Hidden from the grid; the grid edits the column through ColumnName instead.
            get { return comparer.ColIndex; }
        }

        [TypeConverter(typeof(StandardListConverter))]
        [Category("Main")]
        [DisplayName("Object")]
        [PropertyOrder(10)]
        public string ColumnName
        {
            // ColIndex must be a valid position in Columns.
            get { return columns[comparer.ColIndex].ToString(); }
            // A name not found in Columns stores -1.
            set { comparer.ColIndex = columns.IndexOf(value); }
        }

        [TypeConverter(typeof(FilterConditionConverter))]
        [DisplayName("Condition")]
        [Category("Main")]
        [PropertyOrder(20)]
        public string Condition
        {
            // Code is used as a position in the condition list, so it must lie within that list's
            // length.
            get { return GARRIVIKComparer.GetConditions()[comparer.Code]; }
            set
            {
                string[] conditions = GARRIVIKComparer.GetConditions();
                // Code is a position in GetConditions(). A value matching no condition leaves Code
                // unchanged.
                for (int index = 0; index < conditions.Length; index++)
                {
                    // There is no break, so if a text appears twice in the list, the last match
                    // sets Code.
                    if (conditions[index] == value)
                    {
                        comparer.Code = index;
                    }
                }
            }
        }

        [PropertyOrder(30)]
        [TypeConverter(typeof(ColumnValueConverter))]
        [DisplayName("Value")]
        [Category("Main")]
        public string Value
        {
            // The value is kept as text exactly as entered. The ColumnValueConverter only shapes
            // how the grid offers it.
            get { return comparer.What; }
            set { comparer.What = value; }
        }

        [PropertyOrder(40)]
        [TypeConverter(typeof(EnabledStateConverter))]
        [Category("Main")]
        [DisplayName("Enabled")]
        public bool Enabled
        {
            get { return comparer.Enabled; }
            set { comparer.Enabled = value; }
        }

        /// <summary>
        /// List box text, e.g. Price &gt; "10" (Disabled). The suffix appears only when the
        /// condition is off.
        /// </summary>
        public override string ToString()
        {
            // Reads through the properties, so the list shows the same column name and condition
            // text that the grid shows.
            return string.Concat(new object[]
            {
                ColumnName,
                " ",
                Condition,
                " \"",
                Value,
                "\"",
                comparer.Enabled ? "" : " (Disabled)"
            });
        }
    }
}
