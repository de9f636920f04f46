/*
 * Lets the user reorder, show or hide, and restyle cloned grid columns. Each list item's Tag wraps
 * one clone, so list order, check boxes, property grid and preview all act on the same objects.
 * Property edits are copied onto a one-column preview grid, and items move by buttons or by drag
 * and drop tracked in indexOfPointedItem. GetColumnCollection turns list position and check state
 * into DisplayIndex and Visible. Reset to defaults reloads values from an ITableItem when one was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using App.Descriptions;

namespace com.bravoro.zendetro.gui.screen {
	/// <summary>
	/// Gui Screen for Customization of grid columns' layout
	/// </summary>
	public partial class ColumnsManagerScreen : Form {
		//Stores clone of columns being manipulated
		private List<DataGridViewColumn> columns;
		/// <summary>
		/// Source of default parameters; while it is null, DefaultCustomizations does nothing.
		/// </summary>
		private ITableItem item;
		/// <summary>
		/// Given to every wrapper; stays 3 unless the first column's grid is an
		/// AdvancedDataGridView.
		/// </summary>
		private int groupLevel = 3;
		
		public ColumnsManagerScreen(DataGridViewColumnCollection columnCollection, string captionText) {
			InitializeComponent();
			
			if (columnCollection.Count > 0 && columnCollection[0].DataGridView is AdvancedDataGridView) {
				groupLevel = ((AdvancedDataGridView)columnCollection[0].DataGridView).groupsInfo.GroupLevel;
			}
			
			// Clone the columns
			this.columns = new List<DataGridViewColumn>(columnCollection.Count);
			for (int i = 0; i < columnCollection.Count; i++) {
				// Columns with Hidden set are not cloned; a column that is not an
				// AdvancedDataGridViewTextBoxColumn makes this cast throw InvalidCastException.
				if ( ! ((AdvancedDataGridViewTextBoxColumn)columnCollection[i]).Hidden ) {
					this.columns.Add((AdvancedDataGridViewTextBoxColumn)columnCollection[i].Clone());
				}
			}
			// Sets the starting list order, which GetColumnCollection turns into DisplayIndex.
			this.columns.Sort(new DataGridViewColumnComparer());
			
			this.columnsListBox.BeginUpdate();			
			for (int i = 0; i < this.columns.Count; i++) {
				DataGridViewColumn column = this.columns[i];
				ListViewItem item = new ListViewItem(column.HeaderText);
				// This Tag is the only link from an item to its clone, so moving an item moves its
				// column.
				item.Tag = new DataGridViewColumnWrapper(column);
				((DataGridViewColumnWrapper)item.Tag).groupingLevel = groupLevel;
				item.Checked = column.Visible;
				this.columnsListBox.Items.Add(item);
			}
			this.columnsListBox.EndUpdate();

			// Unlike fullColumns, this list includes hidden headers; it goes into a static, so
			// every wrapper shares it.
			List<String> availableColumns = new List<String>(columnCollection.Count);
			foreach (AdvancedDataGridViewTextBoxColumn c in columnCollection) {
				availableColumns.Add(c.HeaderText);
			}
			
			List<String> fullColumns = new List<String>(columnCollection.Count);
			
			foreach (AdvancedDataGridViewTextBoxColumn c in columnCollection) {
				if (!c.Hidden) {
					fullColumns.Add(c.HeaderText);
				}
			}

			
			DataGridViewColumnWrapper.Columns = availableColumns;
			StandardListConverter.SetActiveColumns(fullColumns);
			
			this.ApplyButton.Text = Resources.getResource("message_filter.apply");
			this.cancelButton.Text = Resources.getResource("message_filter.cancel");

			
			// prepare preview data grid view to show only one header and data/total row.
			AdvancedDataGridViewTextBoxColumn a1 = new AdvancedDataGridViewTextBoxColumn();
			a1.HeaderText = "Count:";
			a1.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
			this.previewDataGridView.Columns.Add(a1);
			((AdvancedDataGridViewTextBoxColumn)this.previewDataGridView.Columns[0]).ShowTotal = true;			
			this.previewDataGridView.AddRow(12);
			this.previewDataGridView.AddRow(43.43);
			this.previewDataGridView.TopLeftHeaderCell.Value = "Header cell:";
			this.previewDataGridView.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.previewDataGridView.Rows[0].HeaderCell.Value = "Data cell:";
			this.previewDataGridView.Rows[1].HeaderCell.Value = "Data cell:";
			this.previewDataGridView.ShowTotal = true;
			this.previewDataGridView.Rows[2].HeaderCell.Value = "Total cell:";
			this.previewDataGridView.AllowColumnFiltering = false;
			// Preselects the first column so the property grid has an object to show; an empty
			// list skips this.
			if (columnsListBox.Items.Count > 0) {
				this.columnsListBox.SelectedIndices.Add(0);
			}
			
			this.Icon = Resources.getIcon("resources.main.icons.settings.ico");
			if (!string.IsNullOrEmpty(captionText)) {
				this.Text = this.Text + " for " + captionText;
			}
		}

		/// <summary>
		/// Chains to the main constructor first; the reset button shows only when item is not null.
		/// </summary>
		public ColumnsManagerScreen(DataGridViewColumnCollection columnCollection, string captionText, ITableItem item) : this(columnCollection, captionText) {
			this.item = item;
			
			if (item != null) {
				this.useDefaultButton.Visible = true;
			} else {
				this.useDefaultButton.Visible = false;
			}
		}
		
		//Gets a copy of columns
		public DataGridViewColumn[] GetColumnCollection {
			// Walks list items, not the columns field, so moves and checks count: the item at
			// position i gets DisplayIndex i and Visible from its check box, e.g. a clone dragged
			// to the top returns first with DisplayIndex 0. The clones are changed in place.
			get {
				DataGridViewColumn[] columns = new DataGridViewColumn[this.columnsListBox.Items.Count];
				for (int i = 0; i < this.columnsListBox.Items.Count; i++) {
					columns[i] = ((DataGridViewColumnWrapper)this.columnsListBox.Items[i].Tag).Column;
					columns[i].DisplayIndex = i;
					columns[i].Visible = this.columnsListBox.Items[i].Checked;
				}
				return columns;
			}
		}
		
		/// <summary>
		/// Copies a clone's look onto the preview's single column, then redraws the total cell and
		/// the grid.
		/// </summary>
		void PreviewColumn(DataGridViewColumn column) {
			if (this.previewDataGridView.Columns.Count == 0) {
				return;
			}
			
			DataGridViewTextBoxColumn c = (DataGridViewTextBoxColumn)this.previewDataGridView.Columns[0];
			// common for all columns properties.
			c.HeaderText = column.HeaderText;
			c.HeaderText = column.HeaderText;
			c.AutoSizeMode = column.AutoSizeMode;
			c.DefaultCellStyle = column.DefaultCellStyle;
			c.DefaultHeaderCellType = column.DefaultHeaderCellType;
			c.HeaderCell.Style = column.HeaderCell.Style;
			c.HeaderText = column.HeaderText;
			c.ReadOnly = column.ReadOnly;
			c.Resizable = column.Resizable;
			
			c.Width = column.Width;
			
			// Totals, view mode and bar settings come only from advanced columns; otherwise the
			// preview keeps its earlier values for them.
			bool isAdvancedDataGridViewTextBoxColumn = column is AdvancedDataGridViewTextBoxColumn;
			if (isAdvancedDataGridViewTextBoxColumn) {
				// common for customized columns.
				AdvancedDataGridViewTextBoxColumn src = (AdvancedDataGridViewTextBoxColumn)column;
				AdvancedDataGridViewTextBoxColumn dest = (AdvancedDataGridViewTextBoxColumn)c;
				dest.ShowTotal = src.ShowTotal;
				dest.TotalFont = src.TotalFont;
				dest.TotalBackColor = src.TotalBackColor;
				dest.TotalForeColor = src.TotalForeColor;
				dest.TotalAlignment = src.TotalAlignment;
				dest.ViewMode = src.ViewMode;
				dest.BarType = src.BarType;
				dest.BarTypeRelativeValue = src.BarTypeRelativeValue;
				dest.BarTypeRelativeColumn = src.BarTypeRelativeColumn;
			}
			
			//Update preview
			this.previewDataGridView.UpdateCellValue(0, 2);
			this.previewDataGridView.Refresh();
		}
		void ColumnPropertyGridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e) {
				PreviewColumn((((DataGridViewColumnWrapper)columnPropertyGrid.SelectedObject).Column));
				columnPropertyGrid.Refresh();
		}
		
		void ColumnPropertyPropertyGridSelectedObjectsChanged(object sender, EventArgs e) {
			if (columnPropertyGrid.SelectedObject != null) {
					PreviewColumn(((DataGridViewColumnWrapper)columnPropertyGrid.SelectedObject).Column);
			}
		}
		
		/// <summary>
		/// Gives the property grid every selected wrapper, so a multi-selection edits common
		/// properties together.
		/// </summary>
		void ColumnsListBoxSelectedIndexChanged(object sender, EventArgs e) {
			object[] columns = new object[this.columnsListBox.SelectedItems.Count];
			for (int i = 0; i < columns.Length; i++) {
				columns[i] = this.columnsListBox.SelectedItems[i].Tag;
			}
			this.columnPropertyGrid.SelectedObjects = columns;
		}

		void moveItemUpButtonClick(object sender, EventArgs e) {
			MoveUp();
		}
		
		void moveItemDownButtonClick(object sender, EventArgs e) {
			MoveDown();
		}

		#region Implements ListView Drag and Drop code.
		/// <summary>
		/// Index of the item pressed for a drag, or -1 when none; it is also the drag payload.
		/// </summary>
		int indexOfPointedItem = -1;
		
		void ColumnsListBoxMouseDown(object sender, MouseEventArgs e) {
			// Ctrl or Shift clicks only change the selection and keep the recorded drag source.
			if (System.Windows.Forms.Control.ModifierKeys != Keys.Control && System.Windows.Forms.Control.ModifierKeys != Keys.Shift) {
				if (this.columnsListBox.HitTest(e.Location).Item != null) {
					this.indexOfPointedItem = this.columnsListBox.HitTest(e.Location).Item.Index;
				} else {
					this.indexOfPointedItem = -1;
				}
			}
		}

		void columnsListBox_MouseMove(object sender, MouseEventArgs e) {
			// A drag starts only once the pointer reaches another item, so a plain click never
			// begins one.
			if (System.Windows.Forms.Control.ModifierKeys != Keys.Control && this.indexOfPointedItem != -1) {
				if (this.columnsListBox.HitTest(e.Location).Item != null
					    && this.columnsListBox.HitTest(e.Location).Item.Index != this.indexOfPointedItem) {
					this.columnsListBox.DoDragDrop(this.indexOfPointedItem, DragDropEffects.All);
				}
			}
		}

		void ColumnsListBoxDragEnter(object sender, DragEventArgs e) {
			if (this.indexOfPointedItem != -1) {
				e.Effect = DragDropEffects.All;
			}
		}

		/// <summary>
		/// Example: dropping item 4 on item 1 removes it and reinserts it at 1, pushing items 1 to
		/// 3 down; a drop outside any item keeps the target equal to the source, so nothing moves.
		/// </summary>
		void columnsListBox_DragDrop(object sender, DragEventArgs e) {
			this.indexOfPointedItem = (int)e.Data.GetData(typeof(Int32));
			int indexOfCurrentItem = this.indexOfPointedItem;
			if (this.columnsListBox.HitTest(this.columnsListBox.PointToClient(new Point(e.X, e.Y))).Item != null) {
				indexOfCurrentItem = this.columnsListBox.HitTest(this.columnsListBox.PointToClient(new Point(e.X, e.Y))).Item.Index;
			}
			if (this.indexOfPointedItem != indexOfCurrentItem) {
				this.columnsListBox.BeginUpdate();
				ListViewItem item = this.columnsListBox.Items[this.indexOfPointedItem];
				this.columnsListBox.Items.Remove(item);
				this.columnsListBox.Items.Insert(indexOfCurrentItem, item);
				this.columnsListBox.EndUpdate();
			}
			this.indexOfPointedItem = -1;
		}
		#endregion
		
		/// <summary>
		/// Parameters are keyed by Header and clones are looked up by Name, so each clone's Name
		/// must be a Header; duplicate headers make Add throw ArgumentException.
		/// </summary>
		private void DefaultCustomizations() {
			if(this.item != null) {
				AdvancedDataGridViewTextBoxColumn column;
				ColumnParams param;

				Dictionary<String, ColumnParams> parameters = new Dictionary<string, ColumnParams>(item.ColumnCount(null));

				for(int i = 0; i < item.ColumnCount(null); i++) {
					param = item.GetColumnParams(i, null);
					parameters.Add(param.Header, param);
				}

				// Clones keep constructor order while list items may have moved, so the lower half
				// looks parameters up again for the i-th list item's column.
				for (int i = 0; i < this.columns.Count; i++) {
					column = ((AdvancedDataGridViewTextBoxColumn)this.columns[i]);
					
					param = parameters[column.Name];

					if(param != null) {
						column.Width = param.Width;
						column.FillWeight = param.Width;
						// Header is the key just used, so later lookups by Name still match.
						column.Name = param.Header;
						column.HeaderText = param.Label;
						column.Visible = param.Visible;
						column.HeaderCell.ToolTipText = param.ToolTip;
						column.AllowGrouping = param.AllowGrouping;
						column.Hidden = param.Hidden;
						column.ViewMode = param.ViewMode;
						column.FormatPrice = param.FormatPrice;
						column.ShowTotal = param.ShowTotal;

						// The remaining settings go back to NotSet, Empty, null or Absolute,
						// dropping style edits.
						column.Resizable = DataGridViewTriState.NotSet;
						column.DefaultCellStyle.WrapMode = DataGridViewTriState.NotSet;
						column.DefaultCellStyle.BackColor = Color.Empty;
						column.DefaultCellStyle.ForeColor = Color.Empty;
						column.DefaultCellStyle.SelectionBackColor = Color.Empty;
						column.DefaultCellStyle.SelectionForeColor = Color.Empty;
						column.HeaderCell.Style.BackColor = Color.Empty;
						column.HeaderCell.Style.ForeColor = Color.Empty;
						column.HeaderCell.Style.Font = null;
						column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.NotSet;
						column.BarType = AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute;
						column.BarTypeRelativeValue = 0;
						column.TotalFont = null;
						column.TotalBackColor = System.Drawing.Color.Empty;
						column.TotalForeColor = System.Drawing.Color.Empty;
						column.TotalFont = null;
					}

					column = ((AdvancedDataGridViewTextBoxColumn)((DataGridViewColumnWrapper)this.columnsListBox.Items[i].Tag).Column);
					param = parameters[column.Name];
					// GetColumnCollection reads Visible from this check box, so it must follow the
					// default too.
					this.columnsListBox.Items[i].Checked = param.Visible;
					this.columnsListBox.Items[i].Text = param.Label;
				}
				// Reloads the property grid so it shows the reset values; the arguments are
				// ignored.
				ColumnsListBoxSelectedIndexChanged(null, null);
			}
		}
		
		/// <summary>
		/// Needs exactly one selected item that is not first; removing and reinserting it one
		/// higher swaps it with its neighbour, e.g. position 3 goes to 2.
		/// </summary>
		void MoveUp() {
			if (this.columnsListBox.SelectedIndices.Count != 1) {
				return;
			}
			int indexOfSelectedItem = this.columnsListBox.SelectedIndices[0];
			if (indexOfSelectedItem == 0) {
				return;
			}
			this.columnsListBox.BeginUpdate();
			ListViewItem itemToMoveUp = this.columnsListBox.SelectedItems[0];
			this.columnsListBox.Items.Remove(itemToMoveUp);
			this.columnsListBox.Items.Insert(indexOfSelectedItem - 1, itemToMoveUp);
			this.columnsListBox.EndUpdate();
		}

		/// <summary>
		/// Mirror of MoveUp: the last item stays, and position 2 goes to 3.
		/// </summary>
		void MoveDown() {
			if (this.columnsListBox.SelectedIndices.Count != 1) {
				return;
			}
			int indexOfSelectedItem = this.columnsListBox.SelectedIndices[0];
			if (indexOfSelectedItem == (this.columnsListBox.Items.Count - 1)) {
				return;
			}
			this.columnsListBox.BeginUpdate();
			ListViewItem itemToMoveUp = this.columnsListBox.SelectedItems[0];
			this.columnsListBox.Items.Remove(itemToMoveUp);
			this.columnsListBox.Items.Insert(indexOfSelectedItem + 1, itemToMoveUp);
			this.columnsListBox.EndUpdate();
		}
		
		/// <summary>
		/// Clearing the source on release stops a later mouse move without a press from starting a
		/// drag.
		/// </summary>
		void ColumnsListBoxMouseUp(object sender, MouseEventArgs e) {
			this.indexOfPointedItem = -1;
		}
		
		void UseDefaultButtonClick(object sender, EventArgs e) {
			DefaultCustomizations();
		}
	}
}
