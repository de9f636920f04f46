/*
 * Supplies the shared shell of a tree-based picker. The constructor builds every control, docks it
 * and wires its events to private handlers, which either act directly or forward to virtual hooks
 * that the subclass overrides. Changes that alter what the tree should show (search text, the
 * favourites toggle, Reinitialize) set needPopulate, and Tick turns that flag into one call of
 * Populate or PopulateFavorites. Favourites live in the virtual Favorites string, which is split
 * on ';' to read it and rewritten to change it. The group editor's visibility and editability
 * follow the GroupViewingMode and GroupEditingMode pair, and a double-click either reports OK in
 * dialog mode or goes to DoubleClickAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Base of the tree lookups (InstrumentsLookup, UserLookup, ScriptsLookup, FunctionsLookup): a
	/// tool strip with search, favourites and group commands, the tree (each node's Tag is a
	/// LookupItem), an optional advanced-search area, a group editor (name, type, multiplier and
	/// summand, member grid) and a description area. Subclasses fill the tree in Populate and react
	/// through the virtual hooks; Tick rebuilds the tree when needPopulate was set.
	/// </summary>
	public class BaseItemLookup : UserControl
	{
		/// <summary>
		/// Raised with OK or Cancel by the dialog buttons, and with OK by a double-click on an item
		/// while dialog mode is on; nothing is raised when there is no subscriber.
		/// </summary>
		public event BaseLookupDialogModeResultHandler DialogModeResult;

		protected TreeControl treeView;
		protected ToolStrip toolStrip;
		protected ContextMenuStrip contextMenu;
		protected ToolStripTextBox searchTextBox;
		protected ToolStripButton favoritesButton;
		protected ToolStripButton advancedButton;
		protected ToolStripButton newGroup;
		protected ToolStripButton editGroup;
		protected ToolStripButton removeGroup;
		protected ToolStripSeparator groupSeparator;
		protected ToolStripMenuItem addToFavoritesMenuItem;
		protected ToolStripMenuItem removeFromFavoritesMenuItem;

		protected Panel advPropertiesPanel;

		protected Panel groupPanel;
		protected TextBox groupNameTextBox;
		protected ComboBox groupTypeCombo;
		protected NumericUpDown mulValueNumeric;
		protected NumericUpDown plusValueNumeric;
		protected DataGridView groupsDataGridView;
		protected Button assignAccountButton;
		protected Button removeAssignAccountButton;
		protected Label infoLabel2;
		protected LinkLabel applyLink;
		protected LinkLabel editAccountsLink;

		protected Panel descriptionPanel;
		protected PictureBox descriptionImage;
		protected Label descriptionHeader;
		protected Label descriptionLabel;
		protected Label descriptionValueLabel;

		protected Label statusLabel;
		protected Panel dialogPanel;

		/// <summary>
		/// Member names of the edited group; the grid's remove button deletes each removed row's
		/// first-cell text from this list.
		/// </summary>
		protected List<string> groupItems = new List<string>();
		/// <summary>
		/// This class never reads it; Reinitialize sets it back to true together with needPopulate.
		/// </summary>
		protected bool firstPopulate = true;
		/// <summary>
		/// Dirty flag consumed by Tick: search text changes, the favourites toggle and Reinitialize
		/// set it, and Tick clears it before the rebuild runs.
		/// </summary>
		protected bool needPopulate = false;
		protected bool stopCallEvent = false;
		/// <summary>
		/// When false, SelectedItems falls back to SelectedItem, even though the tree itself is
		/// always in multiple-select mode.
		/// </summary>
		protected bool allowMultiplySelection = false;
		/// <summary>
		/// Mirrors favoritesButton.Checked; it makes Tick choose PopulateFavorites over Populate
		/// and makes a favourite's removal refresh the tree at once.
		/// </summary>
		protected bool favoritesOnly = false;

		private bool allowGrouping = false;
		private bool groupEditingMode = false;
		private bool groupViewingMode = false;
		private bool descriptionMode = false;
		/// <summary>
		/// Set by DialogMode and never cleared in this class; while set, a double-click on an item
		/// becomes an OK result.
		/// </summary>
		private bool dialogMode = false;

		public BaseItemLookup()
		{
			// Layout is suspended while the children are created and docked, then run once by
			// ResumeLayout(false) and PerformLayout at the end.
			SuspendLayout();

			treeView = new TreeControl();
			treeView.Dock = DockStyle.Fill;
			// The tree always allows multi-select; whether several items are reported is governed
			// separately by allowMultiplySelection.
			treeView.SelectMode = SelectMode.Multiple;
			treeView.AfterSelect += new NodeEventHandler(treeView_AfterSelect);
			treeView.NodeDrag += new StartDragEventHandler(treeView_NodeDrag);
			treeView.MouseDoubleClick += new MouseEventHandler(treeView_MouseDoubleClick);

			contextMenu = new ContextMenuStrip();
			addToFavoritesMenuItem = new ToolStripMenuItem(Resources.getResource("lookup.addToFavorites"), null, new EventHandler(addToFavorites_Click));
			removeFromFavoritesMenuItem = new ToolStripMenuItem(Resources.getResource("lookup.removeFromFavorites"), null, new EventHandler(removeFromFavorites_Click));
			contextMenu.Items.Add(addToFavoritesMenuItem);
			contextMenu.Items.Add(removeFromFavoritesMenuItem);
			// The enabled states of the menu items are recomputed each time the menu opens,
			// because the favourites may have changed since the last AfterSelect.
			contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
			treeView.ContextMenuStrip = contextMenu;

			toolStrip = new ToolStrip();
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Dock = DockStyle.Top;
			searchTextBox = new ToolStripTextBox();
			searchTextBox.ToolTipText = Resources.getResource("lookup.search");
			searchTextBox.TextChanged += new EventHandler(searchTextBox_TextChanged);
			favoritesButton = new ToolStripButton(Resources.getResource("lookup.favorites"));
			favoritesButton.CheckOnClick = true;
			favoritesButton.Click += new EventHandler(favoritesButton_Click);
			advancedButton = new ToolStripButton(Resources.getResource("lookup.advanced"));
			advancedButton.CheckOnClick = true;
			// Hidden until a subclass calls InitializeAdvancedSearchControl; the group buttons
			// below likewise stay hidden until AllowGrouping or UpdateToolbar shows them.
			advancedButton.Visible = false;
			advancedButton.Click += new EventHandler(advancedButton_Click);
			newGroup = new ToolStripButton(Resources.getResource("lookup.newGroup"), null, new EventHandler(newGroup_Click));
			newGroup.Visible = false;
			groupSeparator = new ToolStripSeparator();
			groupSeparator.Visible = false;
			// The edit-group button shares its handler with the editor's edit link, so both switch
			// the group editor into editing mode.
			editGroup = new ToolStripButton(Resources.getResource("lookup.editGroup"), null, new EventHandler(editAccountsLink_Click));
			editGroup.Visible = false;
			removeGroup = new ToolStripButton(Resources.getResource("lookup.removeGroup"), null, new EventHandler(removeGroup_Click));
			removeGroup.Visible = false;
			toolStrip.Items.AddRange(new ToolStripItem[] { searchTextBox, favoritesButton, advancedButton, newGroup, groupSeparator, editGroup, removeGroup });

			advPropertiesPanel = new Panel();
			advPropertiesPanel.Dock = DockStyle.Top;
			advPropertiesPanel.AutoSize = true;
			advPropertiesPanel.Visible = false;

			BuildGroupPanel();
			BuildDescriptionPanel();

			statusLabel = new Label();
			statusLabel.Dock = DockStyle.Bottom;
			statusLabel.Height = 16;

			dialogPanel = new Panel();
			dialogPanel.Dock = DockStyle.Bottom;
			dialogPanel.Height = 30;
			dialogPanel.Visible = false;
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			// The positions are computed from the panel's default width and anchored right, so the
			// buttons keep their distance from the right edge when docking widens the panel.
			ok.Location = new Point(dialogPanel.Width - 170, 4);
			ok.Click += delegate(object s, EventArgs e) { OnDialogModeResult(DialogResult.OK); };
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			cancel.Location = new Point(dialogPanel.Width - 85, 4);
			cancel.Click += delegate(object s, EventArgs e) { OnDialogModeResult(DialogResult.Cancel); };
			dialogPanel.Controls.Add(ok);
			dialogPanel.Controls.Add(cancel);

			// Fill first, then the docked edges in reverse order of their place on screen.
			Controls.Add(treeView);
			Controls.Add(groupPanel);
			Controls.Add(descriptionPanel);
			// As a result, toolStrip sits at the very top with advPropertiesPanel under it, and at
			// the bottom dialogPanel lies under statusLabel, which lies under descriptionPanel and
			// then groupPanel.
			Controls.Add(advPropertiesPanel);
			Controls.Add(toolStrip);
			Controls.Add(statusLabel);
			Controls.Add(dialogPanel);

			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Builds the group editor as fixed-position children of a 190-pixel bottom panel; the grid
		/// is anchored on all sides so it stretches, and the side buttons and links are anchored
		/// right so they follow the right edge.
		/// </summary>
		private void BuildGroupPanel()
		{
			groupPanel = new Panel();
			groupPanel.Dock = DockStyle.Bottom;
			groupPanel.Height = 190;
			groupPanel.Visible = false;

			Label nameLabel = new Label();
			nameLabel.Text = Resources.getResource("lookup.groupName");
			nameLabel.Location = new Point(3, 6);
			nameLabel.AutoSize = true;
			groupNameTextBox = new TextBox();
			groupNameTextBox.Location = new Point(80, 3);
			groupNameTextBox.Width = 140;
			groupNameTextBox.Leave += new EventHandler(groupNameTextBox_Leave);

			groupTypeCombo = new ComboBox();
			groupTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			groupTypeCombo.Location = new Point(225, 3);
			groupTypeCombo.Width = 100;
			groupTypeCombo.SelectedIndexChanged += new EventHandler(groupTypeCombo_SelectedIndexChanged);

			Label mulLabel = new Label();
			mulLabel.Text = "x";
			mulLabel.Location = new Point(3, 32);
			mulLabel.AutoSize = true;
			mulValueNumeric = new NumericUpDown();
			mulValueNumeric.Location = new Point(20, 29);
			mulValueNumeric.Width = 80;
			mulValueNumeric.DecimalPlaces = 4;
			// Both numerics range over plus or minus 1,000,000 with four decimals; the multiplier
			// starts at 1 and the summand keeps its default of 0.
			mulValueNumeric.Minimum = -1000000;
			mulValueNumeric.Maximum = 1000000;
			mulValueNumeric.Value = 1;
			// Multiplier and summand changes go to the same virtual hook as the type combo, so a
			// subclass handles all three group settings in one handler.
			mulValueNumeric.ValueChanged += new EventHandler(groupTypeCombo_SelectedIndexChanged);
			Label plusLabel = new Label();
			plusLabel.Text = "+";
			plusLabel.Location = new Point(105, 32);
			plusLabel.AutoSize = true;
			plusValueNumeric = new NumericUpDown();
			plusValueNumeric.Location = new Point(120, 29);
			plusValueNumeric.Width = 80;
			plusValueNumeric.DecimalPlaces = 4;
			plusValueNumeric.Minimum = -1000000;
			plusValueNumeric.Maximum = 1000000;
			plusValueNumeric.ValueChanged += new EventHandler(groupTypeCombo_SelectedIndexChanged);

			infoLabel2 = new Label();
			infoLabel2.Location = new Point(3, 56);
			infoLabel2.AutoSize = true;

			groupsDataGridView = new DataGridView();
			groupsDataGridView.Location = new Point(3, 74);
			groupsDataGridView.Size = new Size(260, 110);
			groupsDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			groupsDataGridView.AllowUserToAddRows = false;
			groupsDataGridView.RowHeadersVisible = false;
			groupsDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			groupsDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			groupsDataGridView.Columns.Add("name", Resources.getResource("lookup.name"));
			groupsDataGridView.Columns.Add("value", Resources.getResource("lookup.value"));
			groupsDataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(groupsDataGridView_CellFormatting);
			groupsDataGridView.CellValueChanged += new DataGridViewCellEventHandler(groupsDataGridView_CellValueChanged);
			// Row selection changes refresh the toolbar, which enables the remove button only
			// while at least one row is selected.
			groupsDataGridView.SelectionChanged += delegate(object s, EventArgs e) { UpdateToolbar(); };

			assignAccountButton = new Button();
			assignAccountButton.Text = "+";
			assignAccountButton.FlatStyle = FlatStyle.Flat;
			assignAccountButton.Size = new Size(24, 24);
			assignAccountButton.Location = new Point(268, 74);
			assignAccountButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			assignAccountButton.Click += new EventHandler(assignAccountButton_Click);
			removeAssignAccountButton = new Button();
			removeAssignAccountButton.Text = "-";
			removeAssignAccountButton.FlatStyle = FlatStyle.Flat;
			removeAssignAccountButton.Size = new Size(24, 24);
			removeAssignAccountButton.Location = new Point(268, 102);
			removeAssignAccountButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			removeAssignAccountButton.Click += new EventHandler(removeAssignAccountButton_Click);

			applyLink = new LinkLabel();
			applyLink.Text = Resources.getResource("lookup.apply");
			applyLink.AutoSize = true;
			applyLink.Location = new Point(268, 140);
			applyLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			applyLink.LinkClicked += new LinkLabelLinkClickedEventHandler(applyLink_LinkClicked);
			editAccountsLink = new LinkLabel();
			editAccountsLink.Text = Resources.getResource("lookup.edit");
			editAccountsLink.AutoSize = true;
			editAccountsLink.Location = new Point(268, 160);
			editAccountsLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			// The edit link reacts to Click rather than LinkClicked, and it shares its handler
			// with the toolbar's edit-group button.
			editAccountsLink.Click += new EventHandler(editAccountsLink_Click);

			groupPanel.Controls.AddRange(new Control[] { nameLabel, groupNameTextBox, groupTypeCombo, mulLabel, mulValueNumeric, plusLabel, plusValueNumeric, infoLabel2, groupsDataGridView, assignAccountButton, removeAssignAccountButton, applyLink, editAccountsLink });
		}

		private void BuildDescriptionPanel()
		{
			descriptionPanel = new Panel();
			descriptionPanel.Dock = DockStyle.Bottom;
			descriptionPanel.Height = 90;
			descriptionPanel.Visible = false;
			descriptionImage = new PictureBox();
			descriptionImage.Location = new Point(3, 3);
			descriptionImage.Size = new Size(16, 16);
			descriptionHeader = new Label();
			descriptionHeader.Location = new Point(22, 3);
			descriptionHeader.AutoSize = true;
			// The bold font is derived from the control's font as it is at construction.
			descriptionHeader.Font = new Font(Font, FontStyle.Bold);
			descriptionLabel = new Label();
			descriptionLabel.Location = new Point(3, 22);
			descriptionLabel.AutoSize = true;
			descriptionValueLabel = new Label();
			descriptionValueLabel.Location = new Point(140, 22);
			descriptionValueLabel.AutoSize = true;
			descriptionPanel.Controls.AddRange(new Control[] { descriptionImage, descriptionHeader, descriptionLabel, descriptionValueLabel });
		}

		#region properties

		/// <summary>Shows the new-group command.</summary>
		public bool AllowGrouping
		{
			get { return allowGrouping; }
			set
			{
				allowGrouping = value;
				// Only the new-group button follows this flag directly; edit and remove appear
				// through UpdateToolbar, which also requires an active group.
				newGroup.Visible = value;
			}
		}

		/// <summary>The group editor with its member grid and edit commands.</summary>
		public bool GroupEditingMode
		{
			get { return groupEditingMode; }
			set
			{
				groupEditingMode = value;
				// Editing implies viewing, so turning editing on also shows the panel.
				if (value)
					groupViewingMode = true;
				UpdateGroupPanel();
			}
		}

		/// <summary>The group editor, read only.</summary>
		public bool GroupViewingMode
		{
			get { return groupViewingMode; }
			set
			{
				groupViewingMode = value;
				// Hiding the panel also ends editing, so the two flags never end up as editing
				// without viewing.
				if (!value)
					groupEditingMode = false;
				UpdateGroupPanel();
			}
		}

		/// <summary>
		/// Derives every control's state from the two mode flags. The panel shows while viewing.
		/// Name, type, numerics and grid are editable, and the add and remove buttons, apply link
		/// and info label are visible, only while editing. The edit link replaces them when the
		/// panel is only viewed.
		/// </summary>
		private void UpdateGroupPanel()
		{
			groupPanel.Visible = groupViewingMode;
			bool edit = groupEditingMode;
			groupNameTextBox.ReadOnly = !edit;
			groupTypeCombo.Enabled = edit;
			mulValueNumeric.Enabled = plusValueNumeric.Enabled = edit;
			groupsDataGridView.ReadOnly = !edit;
			assignAccountButton.Visible = removeAssignAccountButton.Visible = edit;
			applyLink.Visible = infoLabel2.Visible = edit;
			editAccountsLink.Visible = !edit;
		}

		/// <summary>Shows the description area under the tree.</summary>
		public bool DescriptionMode
		{
			get { return descriptionMode; }
			set
			{
				descriptionMode = value;
				descriptionPanel.Visible = value;
			}
		}

		public bool AllowMultiplySelection
		{
			get { return allowMultiplySelection; }
			set { allowMultiplySelection = value; }
		}

		/// <summary>The text typed in the search box.</summary>
		public string SearchFilter
		{
			get { return searchTextBox.Text; }
			set { searchTextBox.Text = value; }
		}

		/// <summary>Semicolon-separated favourite items; each lookup keeps them in its own setting.</summary>
		public virtual string Favorites
		{
			get { return ""; }
			set { }
		}

		/// <summary>The name of the selected item (its node text when the item holds none) when it is an item (not a folder), otherwise null.</summary>
		public virtual string SelectedItem
		{
			get
			{
				Node node = treeView.SelectedNode;
				if (node == null || !(node.Tag is LookupItem) || ((LookupItem)node.Tag).IsGroup)
					return null;
				// A Value that is not a string gives null from the as-cast, so the node's Text is
				// used instead.
				return ((LookupItem)node.Tag).Value as string ?? node.Text;
			}
		}

		/// <summary>The names of the selected items (as SelectedItem), comma-joined; null when none.</summary>
		public virtual string SelectedItems
		{
			get
			{
				// With multiple selection off, the result is the single SelectedItem and contains
				// no comma added here.
				if (!allowMultiplySelection)
					return SelectedItem;
				string res = "";
				foreach (Node node in treeView.SelectedNodes)
				{
					if (node.Tag is LookupItem && !((LookupItem)node.Tag).IsGroup)
						res += (((LookupItem)node.Tag).Value as string ?? node.Text) + ",";
				}
				// Example: selecting items A and B builds "A,B," which is trimmed to "A,B";
				// selecting only folders leaves res empty and returns null.
				return res == "" ? null : res.TrimEnd(',');
			}
		}

		#endregion

		#region virtual hooks

		/// <summary>
		/// Rebuilds the whole tree from the subclass's data; Tick calls it when favourites-only is
		/// off.
		/// </summary>
		public virtual void Populate()
		{
		}

		/// <summary>
		/// Rebuilds the tree with favourites only; Tick calls it while favoritesOnly is set, and so
		/// does removing a favourite in that mode.
		/// </summary>
		public virtual void PopulateFavorites()
		{
		}

		/// <summary>After a reconnection: the lookup reloads its groups and rebuilds at the next tick.</summary>
		public void Reinitialize()
		{
			// Only flags are set here; the rebuild itself happens at the next Tick.
			firstPopulate = true;
			needPopulate = true;
		}

		/// <summary>Called by the owner's timer: rebuilds the tree when a change asked for it.</summary>
		public virtual void Tick()
		{
			if (needPopulate)
			{
				// The flag is cleared before rebuilding, so if Populate sets it again, one more
				// rebuild is scheduled for the next tick.
				needPopulate = false;
				if (favoritesOnly)
					PopulateFavorites();
				else
					Populate();
			}
		}

		/// <summary>
		/// Unhooks only the three tree events subscribed in the constructor.
		/// </summary>
		public virtual void Destroy()
		{
			treeView.AfterSelect -= new NodeEventHandler(treeView_AfterSelect);
			treeView.NodeDrag -= new StartDragEventHandler(treeView_NodeDrag);
			treeView.MouseDoubleClick -= new MouseEventHandler(treeView_MouseDoubleClick);
		}

		protected virtual void DoubleClickAction()
		{
		}

		/// <summary>Starts the drag of the selected items; the tree's own drag is cancelled.</summary>
		protected virtual void ProcessDrag(StartDragEventArgs e)
		{
		}

		protected virtual void UpdateToolbar()
		{
			// Edit, remove and their separator appear only when grouping is allowed and GetActive
			// reports a group; with the base GetActive returning null they stay hidden.
			bool hasGroup = GetActive() != null;
			editGroup.Visible = removeGroup.Visible = groupSeparator.Visible = allowGrouping && hasGroup;
			removeAssignAccountButton.Enabled = groupsDataGridView.SelectedRows.Count > 0;
		}

		protected virtual void UpdateMenu()
		{
			bool item = SelectedItem != null;
			// Each IsFavorite call re-splits the Favorites string; with no item selected both
			// entries are disabled.
			addToFavoritesMenuItem.Enabled = item && !IsFavorite(SelectedItem);
			removeFromFavoritesMenuItem.Enabled = item && IsFavorite(SelectedItem);
		}

		protected virtual void UpdateCurrentItemToolTip(Node node)
		{
		}

		/// <summary>The group shown in the group editor, or null.</summary>
		protected virtual object GetActive()
		{
			return null;
		}

		protected virtual void AddToGroup(object obj)
		{
		}

		protected virtual void ApplyGroup(ArrayList obj)
		{
		}

		protected virtual void RemoveGroup()
		{
		}

		protected virtual void NewGroup()
		{
		}

		protected virtual void groupTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		protected virtual void groupNameTextBox_Leave(object sender, EventArgs e)
		{
		}

		protected virtual void groupsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
		}

		protected virtual void groupsDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
		}

		#endregion

		#region helpers for subclasses

		/// <summary>Puts a lookup's own search criteria control above the tree, behind the advanced button.</summary>
		protected void InitializeAdvancedSearchControl(Control control)
		{
			// The control fills the top of advPropertiesPanel, and it shows only while the
			// now-visible advanced button is checked.
			control.Dock = DockStyle.Top;
			advPropertiesPanel.Controls.Add(control);
			advancedButton.Visible = true;
		}

		/// <summary>
		/// True when value matches pattern: an empty pattern matches everything; '*' and '?' are
		/// wildcards, otherwise the pattern is looked for anywhere in value, case-insensitively.
		/// </summary>
		protected bool IsMatch(string value, string pattern)
		{
			// A null or empty pattern matches everything, even a null value; a non-empty pattern
			// never matches a null value.
			if (string.IsNullOrEmpty(pattern))
				return true;
			if (value == null)
				return false;
			// Example: "ab*" becomes ^ab.*$, which matches "ABC" but not "cab"; "ab" without
			// wildcards matches "cab" as a substring.
			if (pattern.IndexOf('*') >= 0 || pattern.IndexOf('?') >= 0)
			{
				// Regex.Escape turns * and ? into \* and \?, which are then swapped for .* and .
				// while every other character stays literal; the anchors make the wildcard form a
				// whole-value match, unlike the substring test below.
				string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
				return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase);
			}
			return value.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		protected void SetDescription(string names, string values, string header, Image image)
		{
			descriptionLabel.Text = names;
			descriptionValueLabel.Text = values;
			descriptionHeader.Text = header;
			descriptionImage.Image = image;
		}

		/// <summary>Status line: how many items are shown of how many there are.</summary>
		protected void UpdateStatus(int total, int shown)
		{
			// Example: 120 items of which 15 pass the filter show "15 / 120".
			statusLabel.Text = shown + " / " + total;
		}

		/// <summary>Collects the checked nodes under node (itself included).</summary>
		protected void GetCheckedItems(Node node, List<Node> list)
		{
			// Depth-first, parent before children; the caller supplies the list, so results pile
			// up across calls.
			if (node.Checked)
				list.Add(node);
			for (int i = 0; i < node.Nodes.Count; i++)
				GetCheckedItems(node.Nodes[i], list);
		}

		/// <summary>Shows OK and Cancel; the choice is reported through DialogModeResult.</summary>
		public void DialogMode()
		{
			// Nothing in this class turns dialog mode off again.
			dialogMode = true;
			dialogPanel.Visible = true;
		}

		protected void OnDialogModeResult(DialogResult result)
		{
			if (DialogModeResult != null)
				DialogModeResult(result);
		}

		private bool IsFavorite(string item)
		{
			// Entries are trimmed before an exact, case-sensitive comparison; the item itself is
			// compared as given.
			foreach (string f in Favorites.Split(';'))
				if (f.Trim() == item)
					return true;
			return false;
		}

		#endregion

		#region handlers

		private void treeView_AfterSelect(TreeControl sender, NodeEventArgs e)
		{
			if (e.Node != null)
				UpdateCurrentItemToolTip(e.Node);
			UpdateToolbar();
			UpdateMenu();
		}

		private void treeView_NodeDrag(TreeControl sender, StartDragEventArgs e)
		{
			// The lookup starts its own drag with its own payload; the tree must not start another.
			e.Cancel = true;
			ProcessDrag(e);
		}

		private void treeView_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Double-clicks on folders, on untagged nodes or with nothing selected do nothing.
			if (SelectedItem == null)
				return;
			if (dialogMode)
				OnDialogModeResult(DialogResult.OK);
			else
				DoubleClickAction();
		}

		private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			UpdateMenu();
		}

		private void searchTextBox_TextChanged(object sender, EventArgs e)
		{
			needPopulate = true;
			// Rebuilds at once instead of waiting for the owner's timer, so every keystroke
			// repopulates the tree.
			Tick();
		}

		private void favoritesButton_Click(object sender, EventArgs e)
		{
			favoritesOnly = favoritesButton.Checked;
			needPopulate = true;
			Tick();
		}

		private void advancedButton_Click(object sender, EventArgs e)
		{
			// This only shows or hides the criteria area; the tree is not rebuilt.
			advPropertiesPanel.Visible = advancedButton.Checked;
		}

		private void addToFavorites_Click(object sender, EventArgs e)
		{
			string item = SelectedItem;
			if (item == null || IsFavorite(item))
				return;
			// Trailing separators are dropped before appending, so "A;B;" plus C becomes "A;B;C"
			// and an empty list becomes just "C".
			string fav = Favorites.Trim().TrimEnd(';');
			Favorites = fav == "" ? item : fav + ";" + item;
			UpdateMenu();
		}

		private void removeFromFavorites_Click(object sender, EventArgs e)
		{
			string item = SelectedItem;
			if (item == null)
				return;
			List<string> list = new List<string>();
			// The list is rebuilt without the item and without empty entries, so "A; B;;C" minus B
			// becomes "A;C".
			foreach (string f in Favorites.Split(';'))
				if (f.Trim() != "" && f.Trim() != item)
					list.Add(f.Trim());
			Favorites = string.Join(";", list.ToArray());
			// Only the favourites view needs an immediate rebuild, because the removed item must
			// disappear from it.
			if (favoritesOnly)
				PopulateFavorites();
			UpdateMenu();
		}

		private void newGroup_Click(object sender, EventArgs e)
		{
			NewGroup();
		}

		private void removeGroup_Click(object sender, EventArgs e)
		{
			RemoveGroup();
		}

		/// <summary>Opens the selected group for editing.</summary>
		protected void editAccountsLink_Click(object sender, EventArgs e)
		{
			// Setting editing also sets viewing, so this opens the panel as well.
			GroupEditingMode = true;
			UpdateToolbar();
		}

		/// <summary>Stores the member list of the grid into the group and leaves editing.</summary>
		protected void applyLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ArrayList members = new ArrayList();
			for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
			{
				// Only the first (name) column is collected, and rows with an empty name are
				// skipped.
				object v = groupsDataGridView.Rows[i].Cells[0].Value;
				if (v != null)
					members.Add(v);
			}
			// Editing ends before the hook runs, so ApplyGroup finds the editor already read-only.
			GroupEditingMode = false;
			ApplyGroup(members);
		}

		private void assignAccountButton_Click(object sender, EventArgs e)
		{
			// Passes every selected non-folder item that has a Value to AddToGroup; any change to
			// the grid is up to that hook.
			foreach (Node node in treeView.SelectedNodes)
			{
				LookupItem li = node.Tag as LookupItem;
				if (li != null && !li.IsGroup && li.Value != null)
					AddToGroup(li.Value);
			}
			UpdateToolbar();
		}

		private void removeAssignAccountButton_Click(object sender, EventArgs e)
		{
			// The selected rows are copied first, because removing a row changes SelectedRows
			// while it is being enumerated.
			List<DataGridViewRow> rows = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in groupsDataGridView.SelectedRows)
				rows.Add(r);
			foreach (DataGridViewRow r in rows)
			{
				// List.Remove deletes only the first entry with this text, so a duplicated name
				// keeps its other copies.
				if (r.Cells[0].Value != null)
					groupItems.Remove(r.Cells[0].Value.ToString());
				groupsDataGridView.Rows.Remove(r);
			}
			UpdateToolbar();
		}

		#endregion
	}
}
