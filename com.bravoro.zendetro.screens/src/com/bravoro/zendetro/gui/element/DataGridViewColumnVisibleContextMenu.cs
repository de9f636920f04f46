/*
 * Builds and handles a grid's context menu: a three-level "Group by" cascade, one check item per
 * column to show or hide it, and a Columns Manager entry. AllowGrouping, OnOpening and the
 * drop-down handler all find items by their position in the layout that UpdateMenuItems builds, so
 * that method must run before the menu is used. Opening the menu resyncs the column items, and
 * opening the cascade resyncs which columns each level offers and checks. A grouping click calls
 * SetGrouping and then RegroupRows on the grid, and a column click toggles that column's Visible.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Context menu that groups the rows of the grid by columns and shows or hides columns.
	/// </summary>
	public class DataGridViewColumnVisibleContextMenu : ContextMenuStrip
	{
		/// <summary>
		/// The level-1 and level-2 submenus are kept as fields because GroupByItem_DropDownOpening
		/// is attached only to the top item and must still reach them.
		/// </summary>
		private ToolStripMenuItem thenGroupByItem;
		private ToolStripMenuItem lastGroupByItem;
		public AdvancedDataGridView dataGridView;
		/// <summary>
		/// Set in OnOpening and cleared in OnClosing; read through IsNowDisplayed.
		/// </summary>
		private bool isDisplayed;

		/// <summary>
		/// Shows or hides the grouping item and its separator.
		/// </summary>
		public bool AllowGrouping
		{
			set
			{
				// Index 0 is the Group by item and index 1 its separator, so this needs
				// UpdateMenuItems to have filled Items first.
				this.Items[0].Visible = value;
				this.Items[1].Visible = value;
			}
		}

		/// <summary>
		/// Both flags are read only by UpdateMenuItems, so a change shows after the next rebuild.
		/// </summary>
		public bool ShowGroupItem = true;
		public bool ShowColumnsManagerItem = true;

		public DataGridViewColumnVisibleContextMenu(AdvancedDataGridView dataGridView)
		{
			this.dataGridView = dataGridView;
		}

		/// <summary>
		/// Rebuilds the grouping items and the items of the columns.
		/// </summary>
		public virtual void UpdateMenuItems()
		{
			// Top-level layout that later code indexes by position: 0 is Group by, 1 a separator,
			// 2 to columnCount+1 the column items, then a separator and the Columns Manager item.
			this.Items.Clear();

			ToolStripMenuItem groupByItem = new ToolStripMenuItem("Group by");
			thenGroupByItem = new ToolStripMenuItem(Resources.getResource("thenGroupBy"));
			lastGroupByItem = new ToolStripMenuItem(Resources.getResource("thenGroupBy"));
			groupByItem.Visible = ShowGroupItem;
			this.Items.Add(groupByItem);
			this.Items.Add(new ToolStripSeparator());

			// Each drop-down starts with a <None> item at index 0, so column i sits at index i+1.
			// Its tag index of -1 matches the -1 that GroupByItem_DropDownOpening treats as no
			// grouping at that level.
			groupByItem.DropDownItems.Add(CreateNoneItem(0));
			thenGroupByItem.DropDownItems.Add(CreateNoneItem(1));
			lastGroupByItem.DropDownItems.Add(CreateNoneItem(2));

			// All three levels share one click handler, and the tag of the clicked item carries
			// its level. Clicking the nested submenu entry itself finds no GroupLevelTag and is
			// ignored.
			groupByItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(GroupItem_Clicked);
			thenGroupByItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(GroupItem_Clicked);
			lastGroupByItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(GroupItem_Clicked);
			groupByItem.DropDownOpening += new EventHandler(GroupByItem_DropDownOpening);

			int columnCount = dataGridView.Columns.Count;

			// Each level's drop-down holds <None>, then one item per column, and for levels 0 and
			// 1 a separator plus the next level's submenu.
			groupByItem.DropDownItems.AddRange(CreateGroupItems(0, columnCount));
			groupByItem.DropDownItems.Add(new ToolStripSeparator());
			groupByItem.DropDownItems.Add(thenGroupByItem);

			thenGroupByItem.DropDownItems.AddRange(CreateGroupItems(1, columnCount));
			thenGroupByItem.DropDownItems.Add(new ToolStripSeparator());
			thenGroupByItem.DropDownItems.Add(lastGroupByItem);

			lastGroupByItem.DropDownItems.AddRange(CreateGroupItems(2, columnCount));

			// Items that show or hide the columns
			ToolStripMenuItem[] columnItems = new ToolStripMenuItem[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(dataGridView.Columns[i].HeaderText);
				item.Checked = dataGridView.Columns[i].Visible;
				// The column Name, not the header text, is the tag, and OnItemClicked looks it up
				// with Columns.Contains.
				item.Tag = dataGridView.Columns[i].Name;
				columnItems[i] = item;
			}
			this.Items.AddRange(columnItems);

			ToolStripMenuItem columnsManagerItem = new ToolStripMenuItem(Resources.getResource("Columns Manager") + "...");
			columnsManagerItem.Visible = ShowColumnsManagerItem;
			// OnItemClicked matches this exact tag string.
			columnsManagerItem.Tag = "Columns manager";
			this.Items.Add(new ToolStripSeparator());
			this.Items.Add(columnsManagerItem);
		}

		private ToolStripMenuItem CreateNoneItem(int level)
		{
			ToolStripMenuItem item = new ToolStripMenuItem("<None>");
			item.CheckOnClick = true;
			item.Tag = new GroupLevelTag(level, -1);
			return item;
		}

		private ToolStripMenuItem[] CreateGroupItems(int level, int columnCount)
		{
			ToolStripMenuItem[] items = new ToolStripMenuItem[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(dataGridView.Columns[i].HeaderText);
				item.CheckOnClick = true;
				item.Tag = new GroupLevelTag(level, dataGridView.Columns[i].Index);
				items[i] = item;
			}
			return items;
		}

		private void GroupByItem_DropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem groupByItem = sender as ToolStripMenuItem;
			if (groupByItem == null)
				return;

			for (int columnIndex = 0; columnIndex < dataGridView.Columns.Count; columnIndex++)
			{
				// The +1 skips the <None> item, and the column count must still match the one at
				// the last UpdateMenuItems.
				ToolStripMenuItem firstItem = groupByItem.DropDownItems[columnIndex + 1] as ToolStripMenuItem;
				ToolStripMenuItem secondItem = thenGroupByItem.DropDownItems[columnIndex + 1] as ToolStripMenuItem;
				ToolStripMenuItem thirdItem = lastGroupByItem.DropDownItems[columnIndex + 1] as ToolStripMenuItem;

				// Every column must be an AdvancedDataGridViewTextBoxColumn or this cast throws.
				// An item is offered only for a column that is not Hidden and allows grouping.
				AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)dataGridView.Columns[columnIndex];
				bool visible = !column.Hidden && column.AllowGrouping;
				firstItem.Visible = visible;
				secondItem.Visible = visible;
				thirdItem.Visible = visible;

				// A column already used by an upper level can't be used again
				if (dataGridView.groupsInfo.GroupIndex[0] == columnIndex)
				{
					secondItem.Visible = false;
					thirdItem.Visible = false;
				}
				if (dataGridView.groupsInfo.GroupIndex[1] == columnIndex)
					thirdItem.Visible = false;

				// Example: GroupIndex {2, -1, -1} checks column 2 at level 0 and <None> at levels
				// 1 and 2, and hides column 2 from both lower levels.
				firstItem.Checked = dataGridView.GroupsInfo.GroupIndex[0] == columnIndex;
				secondItem.Checked = dataGridView.GroupsInfo.GroupIndex[1] == columnIndex;
				thirdItem.Checked = dataGridView.GroupsInfo.GroupIndex[2] == columnIndex;
			}

			((ToolStripMenuItem)groupByItem.DropDownItems[0]).Checked = dataGridView.GroupsInfo.GroupIndex[0] == -1;
			((ToolStripMenuItem)thenGroupByItem.DropDownItems[0]).Checked = dataGridView.GroupsInfo.GroupIndex[1] == -1;
			((ToolStripMenuItem)lastGroupByItem.DropDownItems[0]).Checked = dataGridView.GroupsInfo.GroupIndex[2] == -1;
		}

		private void GroupItem_Clicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Separators and the nested submenu entries have no GroupLevelTag and fall through. A
			// <None> click passes index -1.
			GroupLevelTag tag = e.ClickedItem.Tag as GroupLevelTag;
			if (tag != null)
			{
				dataGridView.SetGrouping(tag.Level, tag.Index);
				dataGridView.RegroupRows();
			}
		}

		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			// Separators and the Group by item have no tag and are ignored. base.OnItemClicked is
			// not called, so the ItemClicked event is not raised for this menu.
			if (e.ClickedItem.Tag == null)
				return;

			string tag = e.ClickedItem.Tag.ToString();
			switch (tag)
			{
				case "Columns manager":
					ColumnsManagerScreen screen = new ColumnsManagerScreen(dataGridView.Columns, "");
					// Column properties are applied only when the dialog returns OK.
					if (screen.ShowDialog() == DialogResult.OK)
					{
						dataGridView.SetColumnsProperties(screen.GetColumnCollection);
						dataGridView.Refresh();
					}
					return;
				case "Close":
					this.Close(ToolStripDropDownCloseReason.ItemClicked);
					return;
			}

			// Any other tag is a column Name. The check is flipped here because these items do not
			// use CheckOnClick.
			if (dataGridView.Columns.Contains(tag))
			{
				ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
				item.Checked = !item.Checked;
				dataGridView.Columns[tag].Visible = item.Checked;
			}
		}

		protected override void OnOpening(CancelEventArgs e)
		{
			// Any error while syncing, such as a column of another type, is swallowed so the menu
			// still opens.
			try
			{
				isDisplayed = true;
				for (int columnIndex = 0; columnIndex < dataGridView.Columns.Count; columnIndex++)
				{
					AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)dataGridView.Columns[columnIndex];
					// Column items start at index 2. Hidden columns drop out of the list, and each
					// check mirrors the column's Visible.
					this.Items[columnIndex + 2].Visible = !column.Hidden;
					((ToolStripMenuItem)this.Items[columnIndex + 2]).Checked = column.Visible;
				}
			}
			catch
			{
			}
			finally
			{
				// Runs in finally so the Opening event is still raised when the sync fails.
				base.OnOpening(e);
			}
		}

		protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
		{
			isDisplayed = false;
			base.OnClosing(e);
		}

		/// <summary>
		/// Whether the menu is currently displayed.
		/// </summary>
		public bool IsNowDisplayed
		{
			get { return isDisplayed; }
		}
	}
}
