/*
 * Shows a set of ITableItem objects, keyed by ItemId, in a grid panel that can also switch to a
 * cell-per-item layout or a single-item detail view. The panel adds per-column filtering, alerts,
 * a row cap and optional live export to a spreadsheet. Columns must first be built by initialize
 * or InitializeByItem, which also create the filter and the per-column value tables that addItem,
 * updateItem and updateInfo rely on. Every item lives in rows and rowsList, rowVisible holds its
 * latest filter result, and rowItems maps it to a grid row only while it is shown. In Table mode,
 * item change notifications are queued in tobeUpdatedRows and applied when UpdateItems or
 * EndTransaction flushes them. Grid, cell-panel and exporter events are turned into item-level
 * events such as BeforeEditItem, AfterCheckItem and DropOperation for the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Runtime.CompilerServices;

using global::NetTrader.controls.screen;
using global::NetTrader.controls.screen.filter;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.export.excel;


using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;



namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Description of SelectedTableNew.
	/// </summary>
	public class SelectedTableNew : Panel, IItemListener
	{
		//===============================================				
		//COLUMN TYPES
		//===============================================
		public const int COL_DEFAULT 		= 0;
		/// <summary>
		/// Column type codes come from initialize's colored array or from ColumnParams.ColumnType.
		/// The switch in both initializers maps 1, 2 and 3 to numeric sorting with Previous, Signed
		/// or no colouring. It maps 10 and 12 to date sorting and 120 and 121 to centred bool
		/// columns. Every other code, including 0, 5, 11 and 100 to 102, falls to the default
		/// left-aligned text column.
		/// </summary>
		public const int COL_UPDOWN_NUMERIC = 1;
		public const int COL_MORELESS_NUMERIC = 2;
		public const int COL_SIMPLE_NUMERIC = 3;
		public const int COL_ONOFF = 5;		
		public const int COL_DATE_SORT 	= 10;
		public const int COL_INSTR_SORT = 11;
		public const int COL_TIME_SORT 	= 12;
		public const int COL_RED_NUMERIC = 100;
		public const int COL_GREEN_NUMERIC = 101;
		public const int COL_ARROWS = 102;
		public const int COL_BOOLEAN = 120;
		public const int COL_BOOLEAN_INVERSE = 121;
		//===============================================
		
		public AdvancedDataGridView table;
		public string[] headers;
		/// <summary>
		/// Column count used by the loops in addRowItem and updateEditItem; both initializers set
		/// it to the number of columns they built.
		/// </summary>
		public int columnSize;
		/// <summary>
		/// Keys are column numbers and values are Hashtables whose keys are the distinct trimmed
		/// labels seen in that column. getValueItems offers those keys as filter choices for text
		/// columns; the stored values are unused column numbers.
		/// </summary>
		public Hashtable dictionary;
		/// <summary>
		/// When true, addRowItem appends each new row; otherwise it inserts the row at index 0. The
		/// rowsMax trimming removes rows from the bottom of the grid.
		/// </summary>
		public bool addToEnd;
		/// <summary>
		/// When true, startFilter empties the table instead of re-filtering. Rows trimmed by
		/// rowsMax are then also dropped from rows, and in the non-buffered path they are disposed
		/// if IDisposable.
		/// </summary>
		public bool BigDataFlow;
		public DetailViewPanel detailPanel;
		/// <summary>
		/// Saved cell size. InitializeCellView applies it only when its width is positive and the
		/// cell type allows resizing; otherwise the cell type's default size is used.
		/// </summary>
		public Size LoadedSize = default(Size);
		public Alerts.AlertCollection alerts = new Alerts.AlertCollection();
		/// <summary>
		/// Master store from ItemId to item, holding every added item, whether visible or filtered
		/// out. startFilter, clearAll, removeItem and refreshAllItems lock it while iterating or
		/// removing.
		/// </summary>
		public Hashtable rows = new Hashtable();
		/// <summary>
		/// The same items in insertion order. The detail panel gets this list by reference, and
		/// InitializeCellView builds cells from it.
		/// </summary>
		public List<ITableItem> rowsList = new List<ITableItem>();
		/// <summary>
		/// ItemId to the grid row currently shown. An item that is filtered out has no entry, which
		/// is how updateItemLight, UpdateItemParams and UpdateItems tell that the item has no row.
		/// </summary>
		public Hashtable rowItems = new Hashtable();
		/// <summary>
		/// Column number to column object, filled in creation order by both initializers. The
		/// filter is constructed over this table, and showStartFilter, addRowItem and
		/// updateItemLight read columns through it.
		/// </summary>
		public Hashtable FColIndexer = new Hashtable();
		/// <summary>
		/// -1 means no cap. Otherwise addRowItem trims rows while more than rowsMax remain and only
		/// then adds the new row. For example, with 100 the grid grows from 100 rows to 101, and
		/// the next add trims back to 100 before adding.
		/// </summary>
		public int rowsMax = -1;
		/// <summary>
		/// True except while UpdateItems runs. In Table mode it makes updateItem queue items in
		/// tobeUpdatedRows instead of applying them.
		/// </summary>
		public bool stopUpdating = true;
		
		private LockableMenu lockableMenu;
		/// <summary>
		/// Set between BeginUpdate and EndUpdate or EndUpdateLight. It stops addItem from rebinding
		/// the detail panel or calling updateInfo, and stops addRowItem from sizing row heights.
		/// </summary>
		private bool lockDataGrid;
		/// <summary>
		/// Set by Destroy and never cleared in this class. It makes addItem, updateItem,
		/// startFilter and updateInfo return immediately.
		/// </summary>
		private bool lockToDelete;
		/// <summary>
		/// True only while UpdateItems runs; updateItem checks it together with stopUpdating to
		/// decide between the two queues.
		/// </summary>
		private bool updateFunction;
		private ITableItem associatedItem;
		/// <summary>
		/// ItemId to the Cell control in the cell view. addCellItem uses Dictionary.Add, so a
		/// second cell for the same id throws.
		/// </summary>
		private Dictionary<string, Cell> cellDictonary = new Dictionary<string, Cell>();
		private Size defaultCellSize = new Size(180, 140);
		private Type cellClass = typeof(DefaultCell);
		/// <summary>
		/// ItemId to the latest filter result. Entries are set by addItem, startFilter and
		/// updateItem, and are read by addRowItem, InitializeCellView and refreshAllItems.
		/// </summary>
		private Dictionary<string, bool> rowVisible = new Dictionary<string, bool>();
		private Hashtable excelRows = new Hashtable();
		/// <summary>
		/// Deferred updates keyed by ItemId, so repeated changes to one item collapse into one
		/// entry with the latest object. It is filled by updateItem and table_Scroll and drained by
		/// UpdateItems.
		/// </summary>
		private Dictionary<string, ITableItem> tobeUpdatedRows = new Dictionary<string, ITableItem>();
		/// <summary>
		/// Updates recorded while updateFunction is set. They are merged into tobeUpdatedRows at
		/// the end of UpdateItems.
		/// </summary>
		private Dictionary<string, ITableItem> tobeUpdatedRows2 = new Dictionary<string, ITableItem>();
		/// <summary>
		/// Scratch list that each UpdateItems call rebuilds with queued items whose row is
		/// displayed, plus the children of displayed group rows.
		/// </summary>
		private List<ITableItem> oldRows = new List<ITableItem>();
		/// <summary>
		/// Scratch list of queued items that have no grid row yet, rebuilt by each UpdateItems
		/// call.
		/// </summary>
		private List<ITableItem> newRows = new List<ITableItem>();
		private ExcelExporter excelExporter = new ExcelExporter();
		/// <summary>
		/// Per-column export flags set by StartExport. ExcelWidth counts the true entries, and the
		/// exporter receives the array as a mask.
		/// </summary>
		private bool[] exportedColumns;
		private bool traceTable;
		/// <summary>
		/// Maps a grid column index to its position among the exported columns, or -1 for a column
		/// that is not exported. ExportAllRows rebuilds it.
		/// </summary>
		private int[] excelColumnIndexes;
		
		protected bool lockFilter = false;
		/// <summary>
		/// Setting the flag also pushes it to the grid. While it is true, the filter setter,
		/// SetFilter and startFilter all return without doing anything.
		/// </summary>
		public bool LockFilter 
		{
			set
			{ 
				lockFilter = value;
				if(table != null) 
				{
					table.LockFilter = lockFilter;
				}
			}
			get 
			{
				return lockFilter;
			}
		}
		
		/// <summary>
		/// Builds and styles the grid, docks it to fill the panel, and wires the grid, exporter and
		/// alert callbacks. No columns, filter or value tables exist until initialize or
		/// InitializeByItem runs.
		/// </summary>
		public SelectedTableNew()
		{
			table = new AdvancedDataGridView(this);
			// Layout is suspended and the grid is put in ISupportInitialize batch mode, so the
			// property assignments below are applied together at EndInit.
			this.SuspendLayout();
			((ISupportInitialize)table).BeginInit();
			table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			table.RowHeadersVisible = false;
			table.Dock = DockStyle.Fill;
			table.BackgroundColor = Color.White;
			table.BorderStyle = BorderStyle.None;
			table.AllowUserToResizeRows = false;
			table.AllowUserToAddRows = false;
			table.AllowUserToOrderColumns = true;
			table.AllowUserToDeleteRows = false;
			// addRowItem clones RowTemplate for every new row, so this height and the template's
			// styling carry into all rows.
			table.RowTemplate.Height = 16;
			table.DefaultCellStyle.Font = guiHelper.FONT_DEFAULT;
			table.GridColor = Color.FromArgb(205, 207, 226);
			table.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			table.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			table.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
			table.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
			table.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			table.ColumnHeadersHeight = 18;
			table.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(245, 245, 255);
			table.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			table.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			// With EditProgrammatically the standard grid does not start editing on its own. The
			// EditingActive case of SetSubItemProperty calls BeginEdit.
			table.EditMode = DataGridViewEditMode.EditProgrammatically;
			table.MultiSelect = true;
			table.AutoShrink = false;
			table.AllowDrop = true;
			table.ScrollBars = ScrollBars.Both;
			table.ShowCellToolTips = false;
			((ISupportInitialize)table).EndInit();
			this.Controls.Add(table);
			this.ResumeLayout(false);
			table.MouseDragDrop += new MouseEventHandler(table_MouseDragDrop);
			table.DragEnter += new DragEventHandler(table_DragEnter);
			table.DragDrop += new DragEventHandler(table_DragDrop);
			table.CellEndEdit += new DataGridViewCellEventHandler(table_CellEndEdit);
			table.CellDoubleClick += new DataGridViewCellEventHandler(table_CellMouseDoubleClick);
			table.ColumnWidthChanged += new DataGridViewColumnEventHandler(table_ColumnWidthChanged);
			table.CellBeginEdit += new DataGridViewCellCancelEventHandler(table_CellBeginEdit);
			table.Sorted += new EventHandler(table_Sorting);
			table.Scroll += new ScrollEventHandler(table_Scroll);
			table.CellButtonClick += new AdvancedDataGridView.CellButtonClickHandler(table_CellButtonClick);
			table.CellCheckBoxClick += new AdvancedDataGridView.CellCheckBoxClickHandler(table_CellCheckBoxClick);
			table.CellLinkClick += new AdvancedDataGridView.CellLinkClickHandler(table_CellLinkClick);
			table.SwapRows += new AdvancedDataGridView.SwapRowsHandlers(table_SwapRows);
			table.CellNumericupDownValueChanged += new AdvancedDataGridView.CellNumericUpDownValueChanged(table_CellNumericupDownValueChanged);
			table.CellComboSelectedindexChanged += new AdvancedDataGridView.CellComboSelectedIndexChanged(table_CellComboSelectedindexChanged);
			table.FilterContextCommand += new StringHandler(table_FilterContextCommand);
			table.TriggerContextCommand += new StringHandler(table_TriggerContextCommand);
			excelExporter.OnDisconnect += new EventHandler(excelExporter_ConnectionChanged);
			excelExporter.OnConnect += new EventHandler(excelExporter_ConnectionChanged);
			LocalizeMenu();
			// Alert fill actions colour cells through alertActionFillCol.
			alerts.fillHandler = new Alerts.FillAction.FillHandler(alertActionFillCol);
		}
		
		/// <summary>
		/// Chains to the default constructor, then builds the columns. headers, sizes, colored,
		/// totals and columnsKeys are read in parallel, so each must have at least headers.Length
		/// entries.
		/// </summary>
		public SelectedTableNew(LockableMenu menu, string[] headers, double[] sizes, bool multy, int[] colored, bool[] totals, 
								int groupColumnIndex, string[] columnsKeys) : this()
		{
			initialize(menu, headers, sizes, multy, colored, totals, groupColumnIndex, columnsKeys);
			LocalizeMenu();
		}
		
		/// <summary>
		/// Chains to the default constructor. associatedItem is assigned before InitializeByItem
		/// because every column setting is read from that item.
		/// </summary>
		public SelectedTableNew(ITableItem item, LockableMenu menu) : this()
		{
			associatedItem = item;
			InitializeByItem(menu);
		}
		
		public ITableItem AssociatedItem
		{
			get { return associatedItem; }
			set { associatedItem = value; }
		}
		
		public void SetGrouping(int level, int groupIndex) 
		{
			if(table != null) 
			{
				table.SetGrouping(level, groupIndex);
			}
		}
		
		public void Regroup() 
		{
			if(table != null) 
			{
				table.RegroupRows();
			}
		}
		
		/// <summary>
		/// Start of Transaction for Items adding
		/// </summary>
		public void StartTransaction() 
		{
			// Switches the grid and cell panel into grouped adding mode. In this mode addRowItem
			// trims the buffered row list instead of visible rows and skips row height sizing.
			// Pair every call with EndTransaction.
			if(table != null) 
			{
				table.GroupedAddingRowMode = true;
			}
			if(cellsPanel != null) 
			{
				cellsPanel.GroupedAddingRowMode = true;
			}
		}
		
		/// <summary>
		/// Leaves grouped adding mode, then flushes deferred updates through UpdateItems.
		/// </summary>
		public void EndTransaction() 
		{
			if(table != null) 
			{
				table.GroupedAddingRowMode = false;
			}
			if(cellsPanel != null) 
			{
				cellsPanel.GroupedAddingRowMode = false;
			}
			UpdateItems();
		}

		public void SetTableProperties(DataGridViewColumn[] columns) 
		{
			table.SetColumnsProperties(columns);
			// The detail panel shares the grid's columns, so it reapplies their properties after
			// the grid has them.
			if(detailPanel != null) {
				detailPanel.ApplyColumnsProperties();
			}
		}

		public void ClearDataChanged() 
		{
			// The DataChanged setter raises DataChangedChanged only when the flag was true before.
			DataChanged = false;
		}
		
		//have detailView panel been initialized?
		bool hasDetailViewBeenInitialized = false;

		public bool DetailPanelInit
		{
			get {return hasDetailViewBeenInitialized;}
		}

		/// <summary>
		/// Created on the first switch to Detail mode. The panel is given the grid and rowsList
		/// themselves, so later adds and removes only need UpdateBinding.
		/// </summary>
		private void InitializeDetailView() 
		{
			detailPanel = new DetailViewPanel(AssociatedItem, table, rowsList);
			detailPanel.Dock = DockStyle.Fill;
			this.Controls.Add(detailPanel);
			detailPanel.SelectedItemChanged += new SelectedItemChangedHandler(SelectedItemChangedHendler);
			hasDetailViewBeenInitialized = true;
		}

		/// <summary>
		/// Restyles the detail panel from the item's grid row when the item has one, then forwards
		/// the selection to SelectedItemChanged subscribers.
		/// </summary>
		private void SelectedItemChangedHendler(ITableItem item) 
		{						
			if(item != null) 
			{
				DataGridViewRow r = rowItems[item.ItemId] as DataGridViewRow;
				if(r != null) {
					detailPanel.UpdateStyle(r);
				}
			}
			if(selectedItemChanged != null) 
			{
				selectedItemChanged(item);
			}
		}
		
		public MyLayoutPanel cellsPanel;

		/// <summary>
		/// Setting the type builds a prototype CellInstance, passing one null constructor argument,
		/// so the type needs a one-parameter constructor that accepts null. addCellItem copies this
		/// prototype for each item, and setting null clears it.
		/// </summary>
		public Type CellClass
		{
			set
			{
				cellClass = value;
				if(value != null)
				{
					CellInstance = (Cell)Activator.CreateInstance(cellClass, new object[] {null});
				}
				else
				{
					CellInstance = null;
				}
			}
			get 
			{
				return cellClass;
			}
		}

		public Cell CellInstance = null;
		
		private bool hasCellsPanelBeenInitialized = false;

		public bool CellsPanelInit
		{
			get {return hasCellsPanelBeenInitialized;}
		}
		
		private SelectedTableViewMode viewMode;

		/// <summary>
		/// The selection is captured before viewMode changes, because SelectedItem reads from the
		/// view of the current mode. Detail mode then shows that captured item.
		/// </summary>
		public SelectedTableViewMode ViewMode 
		{
			get 
			{
				return viewMode;
			}
			set 
			{
				ITableItem selected = SelectedItem;
				viewMode = value;
				if(viewMode == SelectedTableViewMode.Cells) 
				{	
					BackColor = Color.White;
					if(table != null) 
					{
						table.Visible = false;
					}
					if(detailPanel != null) 
					{
						detailPanel.Visible = false;
					}
					// The first switch to Cells creates the panel and one cell per visible item;
					// later switches only refresh the existing cells.
					if(cellsPanel == null) 
					{
						InitializeCellView(true);
					} 
					else{
						foreach(Cell cell in cellDictonary.Values)
						{
							cell.UpdateData();
						}
					}
					// The cell view groups by the grid's first-level group column.
					cellsPanel.GroupedIndex = table.groupsInfo.GroupIndex[0];
					cellsPanel.Visible = true;					
				} 
				else if(viewMode == SelectedTableViewMode.Detail) 
				{
					BackColor = SystemColors.Control;
					if(table != null) 
					{
						table.Visible = false;
					}
					if(cellsPanel != null) 
					{
						cellsPanel.Visible = false;
						// Hiding the cell panel also ends any edit in progress inside it.
						cellsPanel.EndEditing();
					}
					if(detailPanel  == null) 
					{
						InitializeDetailView();
					}
					detailPanel.SelectedItem = selected;
					detailPanel.ApplyColumnsProperties();
					if(selected != null) 
					{
						DataGridViewRow r = rowItems[selected.ItemId] as DataGridViewRow;
						if(r != null) {
							detailPanel.UpdateStyle(r);
						}
					}
					detailPanel.Visible = true;
				}
				else 
				{
					BackColor = SystemColors.Control;
					if(cellsPanel != null) 
					{
						cellsPanel.Visible = false;
						cellsPanel.EndEditing();
					}
					if(detailPanel != null) 
					{
						detailPanel.Visible = false;
					}
					if(table != null) 
					{
						table.Visible = true;
					}
				}
			}
		}
		
		/// <summary>
		/// With createPanel false, as called from SetStyle, the existing panel is kept and only its
		/// cells are rebuilt with the current cellClass. A throwaway instance supplies the sizing
		/// and capability flags and is disposed before the cells are recreated.
		/// </summary>
		private void InitializeCellView(bool createPanel)
		{
			if(createPanel)
			{
				cellsPanel = new MyLayoutPanel();
				cellsPanel.Dock = DockStyle.Fill;
				cellsPanel.BackColor = Color.White;
				cellsPanel.AutoScroll = true;
				cellsPanel.AllowDrop = true;
				cellsPanel.GroupedIndex = table.groupsInfo.GroupIndex[0];
				cellsPanel.CreateItem += new MyLayoutPanel.ItemActionHandler(toGridClick);
				cellsPanel.RemoveItem += new MyLayoutPanel.ItemActionHandler(toCellClick);
				cellsPanel.SelectedItemChanged += new SelectedItemChangedHandler(CellsPanel_SelectedItemChanged);
				cellsPanel.DragEnter += new DragEventHandler(table_DragEnter);
				cellsPanel.DragDrop += new DragEventHandler(table_DragDrop);
				cellsPanel.Visible = false;
				this.Controls.Add(cellsPanel);
			}

			Cell cell = (Cell)Activator.CreateInstance(cellClass, new object[] {null});
			// New cells may be created only when both the cell type and the grid allow it.
			cellsPanel.AllowAddCells = cell.AllowCreateNewCells && table.AllowUserAddRows;
			if (LoadedSize.Width>0 && cell.AllowResizing)
				cellsPanel.CellSize = LoadedSize;
			else
				cellsPanel.CellSize = cell.GetDefaultSize();
			
			cell.Dispose();
			cell = null;
			cellsPanel.CellClass = cellClass;
			cellsPanel.Init();
			
			// Old cells are discarded and cellDictonary is cleared so that addCellItem's Add
			// cannot meet an existing id.
			cellsPanel.Controls.Clear();
			this.cellDictonary.Clear();
			//disable updating layout at adding controls
			cellsPanel.GroupedAddingRowMode = true;
			for(int i=0;i<rowsList.Count;i++)
			{
				// rowVisible is indexed directly here, so every item in rowsList needs a
				// visibility entry; addItem sets one before it adds the item to the views.
				if(rowVisible[rowsList[i].ItemId])
				{
					addCellItem(rowsList[i]);
				}
			}
			//enable updating layout
			cellsPanel.GroupedAddingRowMode = false;
			hasCellsPanelBeenInitialized = true;
		}

		/// <summary>
		/// Requests from the cell panel to create or remove an item go through addItem and
		/// removeItem, so the grid, stores and cells change together.
		/// </summary>
		private void toGridClick(ITableItem item) 
		{
			addItem(item);
		}

		private void toCellClick(ITableItem item) 
		{
			removeItem(item.ItemId);
		}

		private void CellsPanel_SelectedItemChanged(ITableItem item) 
		{
			if(selectedItemChanged != null) 
			{				
				selectedItemChanged(item);
			}
		}

		public Cell GetCellInstance()
		{
			return (Cell)Activator.CreateInstance(cellClass, new object[] {null});
		}
		
		/// <summary>
		/// Copies the CellInstance prototype for the item, so CellClass must be set to a non-null
		/// type. Informer cells get editing permission from the grid and send their order submits
		/// through OnOrderBlock. A duplicate id throws from cellDictonary.Add.
		/// </summary>
		private Cell addCellItem(ITableItem item)
		{
			Cell cell;
			cell = CellInstance.Copy(item);
			if(cell is DefaultCell)
			{
				((DefaultCell)cell).SetNames(headers);
			}
			if(cell is InformerCellBase) 
			{
				((InformerCellBase)cell).AllowEditing = table.AllowUserAddRows;
				((InformerCellBase)cell).SubmitOrder += new CellSubmitOrderHandler(OnOrderBlock);
			}
			cellsPanel.AddControl(cell);
			cellDictonary.Add(item.ItemId,cell);
			cell.UpdateData();
			return cell;
		}
		
		private SubmitOrderHandler submitOrder;
		List<InformerCellBase> submitCellsList = new List<InformerCellBase>();

		/// <summary>
		/// Records each submitting cell once, so BlockCells and UnblockCells lock and unlock
		/// exactly those cells, then forwards the arguments to SubmitOrder subscribers.
		/// </summary>
		private void OnOrderBlock(InformerCellBase cell, Hashtable args)
		{
			if(!submitCellsList.Contains(cell))
			{
				submitCellsList.Add(cell);
			}
			if(submitOrder != null) 
			{
				submitOrder(args);
			}
		}

		/// <summary>
		/// The Synchronized attribute makes each accessor lock the instance while it combines or
		/// removes delegates; the other events below use the same pattern.
		/// </summary>
		public event SubmitOrderHandler SubmitOrder 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				submitOrder += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				submitOrder -= value;
			}
		}

		/// <summary>
		/// The item must have a cell here, because the dictionary indexer throws
		/// KeyNotFoundException otherwise. Unsubscribing with a new delegate instance works because
		/// delegate equality compares target and method.
		/// </summary>
		private void removeItemCell(ITableItem item) 
		{
			Cell cell = cellDictonary[item.ItemId];
			if(cell is InformerCellBase) 
			{
				((InformerCellBase)cell).SubmitOrder -= new CellSubmitOrderHandler(OnOrderBlock);
			}
			cellsPanel.RemoveControl(cell);
			cellDictonary.Remove(item.ItemId);
			cellsPanel.UpdateLayout();
		}
		
		/// <summary>
		/// Any string other than Default or FXBoard selects InformerCellOld. The cells are then
		/// rebuilt in the existing panel, so cellsPanel must already exist.
		/// </summary>
		public void SetStyle(string str)
		{
			if(str == "Default")
			{
				CellClass = typeof(DefaultCell);
			}
			else if(str == "FXBoard")
			{
				CellClass = typeof(InformerCell);
			}
			else
			{
				CellClass = typeof(InformerCellOld);
			}
			InitializeCellView(false);
		}

		/// <summary>
		/// The properties go to a temporary instance's callBack. Each existing cell then reapplies
		/// its properties inside one suspended layout, and the temporary instance is disposed.
		/// </summary>
		public void ApplyPropertiesToCells(ArrayList properties)
		{
			Cell cell = GetCellInstance();
			cell.callBack(properties);
			if(cellsPanel != null) {
				cellsPanel.SuspendLayout();
				for(int i = 0; i < cellsPanel.Controls.Count; i++) {
					((Cell)cellsPanel.Controls[i]).ApplyProperties();
				}
				cellsPanel.ResumeLayout(false);
			}
			cell.Dispose();
		}
		
		public void ApplyColorPropertiesToCells(ArrayList properties) 
		{
			Cell cell = GetCellInstance();
			cell.ColorPropertiesCallback(properties);
			if(cellsPanel != null) {
				cellsPanel.SuspendLayout();
				for(int i = 0; i < cellsPanel.Controls.Count; i++) {
					((Cell)cellsPanel.Controls[i]).ApplyProperties();
				}
				cellsPanel.ResumeLayout(false);
			}
			cell.Dispose();
		}
		
		/// <summary>
		/// Returns at once if the cell view has not been built. The account is pushed to the
		/// panel's controls only when the current cell type implements IOrderParam.
		/// </summary>
		public void SetNewAccount(string account) {
			if(!CellsPanelInit)
			{
				return;
			}
			Cell cell = GetCellInstance();
			if(cell is IOrderParam) {
				for(int i = 0; i < cellsPanel.Controls.Count; i++) {
					((IOrderParam)cellsPanel.Controls[i]).FExternalAccount = account;
				}
			}
			cell.Dispose();
		}
		
		/// <summary>
		/// Unlocks every cell that has submitted since the last unblock and forgets them.
		/// BlockCells locks the same cells but keeps the list.
		/// </summary>
		public void UnblockCells() 
		{
			for(int i=0;i<submitCellsList.Count;i++)
			{
				submitCellsList[i].LockedCell(false);
			}
			submitCellsList.Clear();
		}

		public void BlockCells() 
		{
			for(int i=0;i<submitCellsList.Count;i++)
			{
				submitCellsList[i].LockedCell(true);
			}
		}
		
		/// <summary>
		/// Works on a snapshot array of rows' values, so the loop does not enumerate the Hashtable
		/// itself. It refreshes each row's editor limits, then, for informer cells, their lots and
		/// properties.
		/// </summary>
		public void UpdateLots()
		{
			object[] items0 = new object[rows.Count];
			try
			{
				rows.Values.CopyTo(items0,0);
			}
			catch(Exception)
			{
			}
			
			foreach (ITableItem item in items0)
			{
				UpdateItemParams(item);
			}

			if(CellsPanelInit)
			{
				Cell cellInstance = GetCellInstance();
				if(cellInstance is InformerCellBase)
				{
					for(int i=0;i<cellsPanel.Controls.Count;i++)
					{
						((InformerCellBase)cellsPanel.Controls[i]).UpdateLots();
						((InformerCellBase)cellsPanel.Controls[i]).ApplyProperties();
					}
				}
				cellInstance.Dispose();
			}
		}
		
		/// <summary>
		/// Alert fill callback: paints column col in the item's grid row. When Detail mode is
		/// showing the same item, the colour is also copied into the detail panel. It runs under
		/// the rowItems lock, and errors are logged rather than thrown.
		/// </summary>
		private void alertActionFillCol(ITableItem item, Color colorCell, int col)
		{
			DataGridViewRow r;
			lock(rowItems)
			{   
				r = (DataGridViewRow)rowItems[item.ItemId];
				try
				{
					if(r != null)
						r.Cells[col].Style.BackColor = colorCell;
					
					if(hasDetailViewBeenInitialized && viewMode == SelectedTableViewMode.Detail && detailPanel != null 
					   && detailPanel.SelectedItem != null && detailPanel.SelectedItem.ItemId == item.ItemId)
					{
						detailPanel.FillAction_ItemRefilled(colorCell, col);
					}
					
				}
				catch (Exception ex)
				{
					Utils.log("SelectedTableNew.FillAction_ItemRefilled() error: \n" + ex.Message);
				}
			}
		}

		/// <summary>
		/// Links each alert back to this collection, then checks every stored item, including
		/// filtered-out ones, with AlertCheckMode.Always.
		/// </summary>
		public void ApplyAlert() 
		{
			for(int i = 0; i < alerts.Count; i++) {
				alerts[i].alertCollection = alerts;
			}
			foreach(ITableItem item in rows.Values) {
				alerts.CheckAlerts(item, Alerts.AlertCheckMode.Always);
			}
		}
		
		/// <summary>
		/// For each stored item, every alert's lastItemState is cleared and enabled alerts run
		/// Antirun on that item.
		/// </summary>
		public void UndoAlert() 
		{
			foreach(ITableItem item in rows.Values) {
				for(int i = 0; i < alerts.Count; i++) {
					alerts[i].lastItemState.Clear();
					if(alerts[i].Enabled) {
						alerts[i].Antirun(item);
					}
				}
			}
		}

		//=============================================================
		//=============================================================
		bool needUpdateEditingValue;

		/// <summary>
		/// When true, updateItemLight refreshes the editing control of the current cell after
		/// writing new values, so an open editor shows the update.
		/// </summary>
		public bool NeedUpdateEditingValue 
		{
			set 
			{
				needUpdateEditingValue = value;
			}
			get 
			{
				return needUpdateEditingValue;
			}
		}


		Type[] typesOfItems;
		
		/// <summary>
		/// Types accepted by table_DragEnter. While this is null, every drag over the grid or cell
		/// panel is refused.
		/// </summary>
		public Type[] TypesOfItems 
		{
			set 
			{
				typesOfItems = value;
			}

			get 
			{
				return typesOfItems;
			}
		}
		
		global::NetTrader.controls.screen.filter.Filter ffilter;

		/// <summary>
		/// Setting the filter stores it and runs startFilter on a new thread, which re-enters
		/// itself on the UI thread through Invoke. Destroy assigns null after setting lockToDelete,
		/// so that thread returns at once.
		/// </summary>
		public global::NetTrader.controls.screen.filter.Filter filter
		{
			get 
			{
				return ffilter;
			}
			set 
			{
				if(lockFilter)
				{
					return;
				}
				ffilter = value;
				Thread filterThread = new Thread(new ThreadStart(startFilter));
				filterThread.Name = "ShowFilter thread";
				filterThread.Start();
			}
		}

		/// <summary>
		/// Unlike the property setter, this only stores the filter and refreshes the title text;
		/// rows are not re-evaluated until startFilter runs.
		/// </summary>
		public void SetFilter(global::NetTrader.controls.screen.filter.Filter filter)
		{
			if(lockFilter)
			{
				return;
			}
			this.ffilter = filter;
			showStartFilter();
		}

		bool dataChanged = true;

		/// <summary>
		/// DataChangedChanged is raised, with null sender and arguments, only when the value
		/// actually changes. addItem and removeItem set the flag to true.
		/// </summary>
		public virtual bool DataChanged {
			set {
				bool isChanged = dataChanged != value;
				dataChanged = value;
				if(isChanged && dataChangedChanged != null) dataChangedChanged(null, null);
			}
			get {
				return dataChanged;
			}
		}
		
		int groupedIndex = -1;

		/// <summary>
		/// Reads the grouping from the grid in Table or Detail mode and from the cell panel in
		/// Cells mode, so Cells mode needs the panel to exist. The setter also keeps the value in
		/// groupedIndex.
		/// </summary>
		public int GroupedIndex 
		{
			get 
			{
				if(viewMode == SelectedTableViewMode.Table || viewMode == SelectedTableViewMode.Detail) {
					return table.groupsInfo.GroupIndex[0];
				} else {
					return cellsPanel.GroupedIndex;
				}
			}
			set 
			{
				groupedIndex = value;
				if(viewMode == SelectedTableViewMode.Table || viewMode == SelectedTableViewMode.Detail) {
					table.SetGrouping(0, groupedIndex);
				}
				if(viewMode == SelectedTableViewMode.Cells) {
					cellsPanel.GroupedIndex = groupedIndex;
				}
			}
		}

		private SelectedItemChangedHandler selectedItemChanged;

		public event SelectedItemChangedHandler SelectedItemChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				selectedItemChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				selectedItemChanged -= value;
			}
		}

		/// <summary>
		/// Raises SelectedItemChanged with whatever SelectedItem currently returns for the active
		/// view.
		/// </summary>
		public void OnSelectedItemChanged() {
			if(selectedItemChanged != null) {
				selectedItemChanged(SelectedItem);
			}
		}
		
		private OnItemUpdateDelegate itemUpdateEdit;

		public event OnItemUpdateDelegate ItemUpdateEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				itemUpdateEdit += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				itemUpdateEdit -= value;
			}
		}
		
		private Const.OnDropOperation dropOperation;

		/// <summary>
		/// Event for implementing drag'n'drop operations
		/// </summary>
		public event Const.OnDropOperation DropOperation
		{
			add {
				dropOperation += value;
			}
			remove {
				if(dropOperation != null) {
					dropOperation -= value;
				}
			}
		}
		
		private OnFilterOperation filterOperation;

		/// <summary>
		/// Callback for modification collection after applying filter
		/// </summary>
		public event OnFilterOperation FilterOperation
		{
			add {
				filterOperation += value;
			}
			remove {
				if(filterOperation != null) {
					filterOperation -= value;
				}
			}
		}
		
		private OnItemUpdateDelegate itemUpdate;

		/// <summary>
		/// Event for external updating items within the table
		/// </summary>
		public event OnItemUpdateDelegate ItemUpdate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				itemUpdate += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				itemUpdate -= value;
			}
		}
		
		private EventHandler dataChangedChanged;

		public event EventHandler DataChangedChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				dataChangedChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				dataChangedChanged -= value;
			}
		}
		
		public delegate void AmountChangeHandler(String newAmountText);
		
		private AmountChangeHandler amountChanged;

		public event AmountChangeHandler AmountChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				amountChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				amountChanged -= value;
			}
		}
		
		/// <param name="menu"></param>
		/// <param name="headers"></param>
		/// <param name="sizes"></param>
		/// <param name="multy"></param>
		/// <param name="colored"></param>
		/// <param name="totals"></param>
		/// <param name="groupColumnIndex"></param>
		public void initialize(LockableMenu menu, String[] headers, double[] sizes, bool multy, int[] colored, bool[] totals, 
								int groupColumnIndex, String[] keys)
		{
			// Rebuilds every column from the parallel arrays between BeginUpdate and EndUpdate. It
			// also replaces the per-column value tables and the filter, so any earlier filter
			// conditions are dropped. It must run before items are added, because addItem and
			// updateInfo call into the filter.
			BeginUpdate();
			
			this.headers = headers;

			table.MultiSelect = multy;
			
			lockableMenu = menu;			
			dictionary = new Hashtable();
			// The filter is built over FColIndexer itself, which is cleared and refilled below, so
			// the filter sees the new columns.
			ffilter = new global::NetTrader.controls.screen.filter.Filter(FColIndexer);
			
			for(int i = 0; i < headers.Length; i++) {
				dictionary[i] = new Hashtable();
			}
			
			FColIndexer.Clear();
			
			table.Columns.Clear();

			for (int i = 0; i < headers.Length; i++)
			{
				AdvancedDataGridViewTextBoxColumn column = new AdvancedDataGridViewTextBoxColumn();
				// Each size is used both as pixel width and as FillWeight; with
				// AutoSizeColumnsMode.Fill, the weights decide each column's share of the width.
				column.Width = (int)sizes[i];
				column.FillWeight = (int)sizes[i];
				column.HeaderText = headers[i];				
				column.Name = keys[i];

				// Programmatic sort mode stops the base grid from sorting on header clicks;
				// sorting goes through table.Sort and the multi-column comparer.
				column.SortMode = DataGridViewColumnSortMode.Programmatic;

				column.ShowTotal = totals[i];
				
				column.HeaderCell.ContextMenuStrip = table.ColumnHeaderContextMenu;
				column.FilterUpdated += new UpdateFilterHandler(filterUpdated);
				column.ValuesNeeded += new GetValuesHandler(getValueItems);
				column.ShowFilterManagerNeeded += new ShowFilterManagerHandler(showFilterManagerNeeded);
				
				// When an item is associated, its ColumnParams override visibility, tooltip,
				// grouping, hidden state, view mode and price formatting.
				if(associatedItem != null) {
					ColumnParams param = associatedItem.GetColumnParams(i, null);
					column.Visible = param.Visible;
					column.HeaderCell.ToolTipText = param.ToolTip;
					column.AllowGrouping = param.AllowGrouping;
					column.Hidden = param.Hidden;
					column.ViewMode = param.ViewMode;
					column.FormatPrice = param.FormatPrice;
				}
				
				// A column whose key has the English resource value #hidden# is marked hidden,
				// unless it is hidden already.
				if(!column.hidden && Resources.getResourceLang(keys[i], "en") == "#hidden#") 
				{
					column.Hidden = true;
				}
				
				switch(colored[i])
				{
					case COL_UPDOWN_NUMERIC:					
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.Previous;
						break;
					case COL_MORELESS_NUMERIC:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.Signed;
						break;
					case COL_SIMPLE_NUMERIC:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.None;
						break;
					case COL_DATE_SORT:
					case COL_TIME_SORT:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(DateTime);	//DON'T CHANGE THIS PROPERTY!!!
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Data;
						break;
					case COL_BOOLEAN:
					case COL_BOOLEAN_INVERSE:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
						column.ValueType = typeof(bool);	//DON'T CHANGE THIS PROPERTY!!!
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
						break;
					default :
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
						break;
				}

				table.Columns.Add(column);
				// FColIndexer was cleared above, so adding key i cannot collide; the column is
				// read back from the grid, which now holds it at index i.
				FColIndexer.Add(i, table.Columns[i]);
			}
			
			columnSize = headers.Length;
			// -1 keeps the grid's current first-level grouping.
			if(groupColumnIndex != -1) 
			{
				table.groupsInfo.GroupIndex[0] = groupColumnIndex;
			}
			EndUpdate(false);
			table.ColumnHeaderContextMenu.UpdateMenuItems();
			// The totals row is switched on if any column asks for a total; this method never
			// switches it off.
			for(int i = 0; i < totals.Length; ++i) 
			{
				if(totals[i]) 
				{
					table.ShowTotal = true;
					break;
				}
			}
			
		}
		
		/// <param name="menu"></param>
		public void InitializeByItem(LockableMenu menu) 
		{
			// Performs the same column build as initialize, but every setting comes from the
			// associated item's ColumnParams: Name takes Header and HeaderText takes Label.
			// headers is sized from the first ColumnCount call, so the count must not change while
			// this runs.
			ColumnParams param;
			bool hasTotals = false;
			BeginUpdate();
			FColIndexer.Clear();
			table.Columns.Clear();
			
			headers = new string[associatedItem.ColumnCount(null)];
			for(int i = 0; i < associatedItem.ColumnCount(null); i++) 
			{
				param = associatedItem.GetColumnParams(i, null);
				AdvancedDataGridViewTextBoxColumn column = new AdvancedDataGridViewTextBoxColumn();
				column.Width = param.Width;
				column.FillWeight = param.Width;
				column.Name = param.Header;
				column.HeaderText = param.Label;
				column.SortMode = DataGridViewColumnSortMode.Programmatic;
				column.HeaderCell.ContextMenuStrip = table.ColumnHeaderContextMenu;
				column.Visible = param.Visible;
				column.HeaderCell.ToolTipText = param.ToolTip;
				column.AllowGrouping = param.AllowGrouping;
				column.Hidden = param.Hidden;
				column.ViewMode = param.ViewMode;
				column.FormatPrice = param.FormatPrice;
				column.ShowTotal = param.ShowTotal;
				column.FilterUpdated += new UpdateFilterHandler(filterUpdated);
				column.ValuesNeeded += new GetValuesHandler(getValueItems);
				column.ShowFilterManagerNeeded += new ShowFilterManagerHandler(showFilterManagerNeeded);
				headers[i] = param.Label;

				if(column.ShowTotal) 
				{
					hasTotals = true;
				}

				if(!column.hidden && Resources.getResourceLang(param.Header, "en") == "#hidden#") 
				{
					column.Hidden = true;
				}

				switch(param.ColumnType)
				{
					case COL_UPDOWN_NUMERIC:					
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.Previous;
						break;
					case COL_MORELESS_NUMERIC:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.Signed;
						break;
					case COL_SIMPLE_NUMERIC:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(double);
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
						column.ColouringMode = ColouringModes.None;
						break;
					case COL_DATE_SORT:
					case COL_TIME_SORT:						
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						column.ValueType = typeof(DateTime);			//DON'T CHANGE THIS PROPERTY!!!
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Data;
						break;
					case COL_BOOLEAN:
					case COL_BOOLEAN_INVERSE:
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
						column.ValueType = typeof(bool);	//DON'T CHANGE THIS PROPERTY!!!
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
						break;
					default :
						column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
						column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
						break;
				}

				table.Columns.Add(column);
				FColIndexer.Add(i, table.Columns[i]);
			}	
			
			this.lockableMenu = menu;			
			this.dictionary = new Hashtable();
			this.ffilter = new global::NetTrader.controls.screen.filter.Filter(FColIndexer);
			for(int i = 0; i < headers.Length; i++) {
				dictionary[i] = new Hashtable();
			}
			
			columnSize = associatedItem.ColumnCount(null);
			EndUpdate(false);
			table.ColumnHeaderContextMenu.UpdateMenuItems();
			// Unlike initialize, the totals row is switched off here when no column asks for a
			// total.
			table.ShowTotal = hasTotals;
		}

		/// <summary>
		/// Queues updates for the displayed data rows plus up to as many rows above and below them,
		/// so rows about to scroll into view are refreshed by the next UpdateItems. For example, 20
		/// displayed rows at 100 to 119 queue up to 20 more above, stopping at a group row or index
		/// 0, and up to 20 below, stopping at RowsCountWithoutGroups.
		/// </summary>
		private void table_Scroll(object sender, ScrollEventArgs e)
		{
			int firstIndex = -1;
			int lastIndex = -1;
			List<string> keys = new List<string>();
			int index = table.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
			// A group row at the top of the view contributes nothing and leaves firstIndex at -1,
			// so no rows above it are queued.
			if(index > -1 && !(table.Rows[index] is GroupDataGridViewRow))
			{
				keys.Add(table.Rows[index].Tag.ToString());
				firstIndex = index;
			}
			while((index = table.Rows.GetNextRow(index, DataGridViewElementStates.Displayed)) != -1)
			{
				if(!(table.Rows[index] is GroupDataGridViewRow))
				{
					keys.Add(table.Rows[index].Tag.ToString());
					lastIndex = index;
				}
			}
			int count = keys.Count;
			if(firstIndex > -1)
			{
				for(int i = 0; i < count; i++)
				{
					firstIndex--;
					if(firstIndex <= -1 || table.Rows[firstIndex] is GroupDataGridViewRow)
					{
						break;
					}
					keys.Add(table.Rows[firstIndex].Tag.ToString());
				}
			}
			if(lastIndex > -1)
			{
				int rowsCount = table.RowsCountWithoutGroups;
				for(int i = 0; i < count; i++)
				{
					lastIndex++;
					if(lastIndex >= rowsCount)
					{
						break;
					}
					DataGridViewRow row = table.Rows[i];
					if(row != null && !(table.Rows[lastIndex] is GroupDataGridViewRow))
					{
						keys.Add(table.Rows[lastIndex].Tag.ToString());
					}
				}
			}
			// Only tags that still resolve to a stored item are queued; later entries for the same
			// id overwrite earlier ones.
			for(int i = 0; i < keys.Count; i++)
			{
				ITableItem item = (ITableItem)rows[keys[i]];
				if(item != null)
				{
					tobeUpdatedRows[keys[i]] = item;
				}
			}
		}

		/// <summary>
		/// Shows the filter dialog modally. Only OK assigns the dialog's filter, which triggers the
		/// background re-filter through the filter setter.
		/// </summary>
		public void ShowFilter(string panelName)
		{
			global::NetTrader.controls.screen.FilterScreenNew filterScreen = new global::NetTrader.controls.screen.FilterScreenNew(filter, this, panelName);
			if(filterScreen.ShowDialog() == DialogResult.OK)
				filter = filterScreen.GetFilter();
		}

		/// <summary>
		/// Records each column's trimmed label as a key in that column's value table for the filter
		/// lists. The counter is checked before it is incremented, so only 51 calls ever record,
		/// for counts 0 to 50. Calls from addItem and updateItem both count, and nothing in this
		/// class resets the counter.
		/// </summary>
		private void startAfterAddRowItem(ITableItem item)
		{
			if (hashTableColumnsCount > 50) 
			{
				return;
			}
			hashTableColumnsCount++;
			
			for (int col = 0; col < item.ColumnCount(null); col++)
			{
				Hashtable columnTable = dictionary[col] as Hashtable;
				if (item != null && columnTable != null)
				{
					object value;
					string columnValue = item.getColumnLabel(col, null, out value).Trim();
					// Empty or whitespace-only labels are not recorded.
					if (columnValue.Length > 0) columnTable[columnValue] = col;
				}
			}	

		}
		private int hashTableColumnsCount = 0;

		public void selectAll()
		{
			table.SelectAll();
		}

		private void showStartFilter()
		{
			// Each filter condition appends its column header, the comparer's text and its What
			// value, followed by "; ".
			startFilterString = " [Filter: ";
			if(filter != null && filter.FilterEnabled) 
			{
				for(int i = 0; i < filter.FNewComparerCollection.Count; ++i) 
				{
					if(FColIndexer.Count > ((NewComparer)filter.FNewComparerCollection[i]).ColIndex) 
					{
						startFilterString += ((AdvancedDataGridViewTextBoxColumn)FColIndexer[((NewComparer)filter.FNewComparerCollection[i]).ColIndex]).HeaderText + " " +
							((NewComparer)filter.FNewComparerCollection[i]).ToString() + " " + ((NewComparer)filter.FNewComparerCollection[i]).What + "; ";
					}
				}
				// The prefix " [Filter: " is 10 characters, equal to COL_DATE_SORT, so the trim
				// runs only after at least one condition was appended and removes the trailing ";
				// ". With filtering enabled but no conditions, the result is " [Filter: ]".
				if(startFilterString.Length > COL_DATE_SORT) {
					startFilterString = startFilterString.TrimEnd(new char[] {' ', ';'});
				}
				startFilterString += "]";
			} else
			{
				startFilterString = "";
			}
			// The owning ApplicationPanelNew is found up to three parent levels up. Its title
			// shows the description and a filter marker when filtering is enabled with at least
			// one condition.
			ApplicationPanelNew panel = getApplicationPanel();
			if(panel != null && panel.titleToolStrip != null && table != null)
			{
				panel.titleToolStrip.SetFilterDesription(startFilterString);
				panel.titleToolStrip.HasFilter = filter.FilterEnabled && filter.FNewComparerCollection.Count > 0;
			}
		}
		private string startFilterString = "";

		/// <summary>
		/// Re-applies the filter to every stored item and rebuilds the grid and cells from scratch.
		/// When called from the setter's background thread, it re-enters itself on the UI thread
		/// through Invoke. Totals are off and the grouping state is saved while rows are rebuilt;
		/// afterwards grouping is restored and ShowTotal is set false, then back to its old value.
		/// FilterOperation subscribers are notified last.
		/// </summary>
		public void startFilter() 
		{
			if(lockToDelete) 
			{
				return;
			}
			if(lockFilter) 
			{
				return;
			}
			if(table.InvokeRequired) 
			{
				table.Invoke(new StartFilterDelegate(startFilter));
				return;
			}
			showStartFilter();
			bool oldHasTotals = table.ShowTotal;
			table.ShowTotal = false;
			table.SaveGroupingState();
			table.ShowTotal = false;
			table.ClearSelection();
			// In BigDataFlow mode the stored items are dropped instead of being re-evaluated.
			if(BigDataFlow) 
			{
				clearAll();
			} 
			else 
			{
				// scan all rows - mark visible or not
				ITableItem item;
				bool filtered;
				lock(rows) 
				{
					foreach(DictionaryEntry ob in rows) 
					{
						item = (ITableItem)ob.Value;
						filtered = filter.IsFiltered(item);
						setRowVisible(item,filtered);
					}
				}
				// and scanned ones used to refresh data
				refreshAllItems();
			}
			// Grouping is restored after the rows were rebuilt, so the groups are computed over
			// the new visible set.
			table.RestoreGroupingState();
			table.ShowTotal = false;
			table.ShowTotal = oldHasTotals;
			
			CallOnFilterOperation();
		}

		/// <param name="columnIndex"></param>
		/// <param name="filterCollection"></param>
		/// <param name="filteringRule"></param>
		private void filterUpdated(int columnIndex, List<NewComparer> filterCollection, bool filteringRule) 
		{
			// Column filter callback. It rebuilds the whole filter from filterCollection,
			// replacing earlier conditions, and marks as filtered only the columns that have a
			// condition. filteringRule true means Or and false means And, and a null collection
			// disables filtering. It ends with a synchronous startFilter.
			if(filter == null) {
				// Creating the filter through the property also starts the background filter
				// thread before the conditions below are set.
				filter = new Filter(FColIndexer);
			}
			for(int i = 0; i < table.Columns.Count; ++i) {
				((AdvancedDataGridViewTextBoxColumn)table.Columns[i]).UseFiltering = false;
			}
			filter.Clear();
			if(filteringRule) {
				filter.FilteringRule = FilteringRule.Or;
			} else {
				filter.FilteringRule = FilteringRule.And;
			}
			if(filterCollection == null) {
				filter.FilterEnabled = false;
			} else {
				for(int j = 0; j < filterCollection.Count; ++j) {
					filter.Add(filterCollection[j]);	
					((AdvancedDataGridViewTextBoxColumn)table.Columns[filterCollection[j].ColIndex]).UseFiltering = true;
				}
				filter.FilterEnabled = true;				
			}						
			startFilter();
		}

		/// <param name="columnIndex"></param>
		/// <returns></returns>
		private Hashtable getValueItems(int columnIndex) 
		{
			// Supplies a column's filter dialog. For Text columns, every distinct value seen maps
			// to true if the filter currently selects it, and an empty table comes back when the
			// filter is null. For Numeric and Data columns, only conditions with Code 4 or 5 are
			// returned, under keys 4 and 5. Any other column returns null.
			AdvancedDataGridViewTextBoxColumn column;
			column = table.Columns[columnIndex] as AdvancedDataGridViewTextBoxColumn;
			if(column == null) 
			{
				return null;
			}
			Hashtable valueItems = new Hashtable();
			Hashtable columnTable;
			List<string> listValues;
			ArrayList filterList;
			switch(column.SortRule) {
				case AdvancedDataGridViewTextBoxColumnSortRule.Text:
					columnTable = dictionary[columnIndex] as Hashtable;
					if(columnTable != null && filter != null) 
					{
						listValues = filter.GetFilteredValues(columnIndex);
						// The value tables are locked while one is enumerated.
						lock(dictionary) 
						{
							foreach(DictionaryEntry item in columnTable) {
								if(listValues.Contains(item.Key.ToString())) 
								{
									valueItems.Add(item.Key, true);
								} else {
									valueItems.Add(item.Key, false);
								}
							}
						}
					}
					return valueItems;
				case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
					// get saved size filters and show them
					filterList = filter.getFilterCollection();
					foreach(NewComparer comp in filterList) 
					{
						if(comp.ColIndex == columnIndex && comp.Code == 4) 
						{
							valueItems[4] = comp.What;
						} else if(comp.ColIndex == columnIndex && comp.Code == 5) 
						{
							valueItems[5] = comp.What;
						}
					}
					return valueItems;
				case AdvancedDataGridViewTextBoxColumnSortRule.Data:
					// get saved date filters and show them
					filterList = filter.getFilterCollection();
					foreach(NewComparer comp in filterList) 
					{
						if(comp.ColIndex == columnIndex && comp.Code == 4) 
						{
							valueItems[4] = comp.What;
						} else if(comp.ColIndex == columnIndex && comp.Code == 5) 
						{
							valueItems[5] = comp.What;
						}
					}
					return valueItems;
			}
			return null;
		}

		private void showFilterManagerNeeded() 
		{
			// The parent control's ToString result is passed as the panel name, so a parent is
			// required.
			ShowFilter(this.Parent.ToString());
		}

		/// <summary>
		/// Detaches this listener from every stored item before emptying rows, then clears the item
		/// list, grid rows, cells, alert cache and both update queues, and refreshes the counters.
		/// rowVisible and the per-column value tables are not cleared.
		/// </summary>
		public void clearAll()
		{
			lock(rows) 
			{
				System.Collections.IEnumerator it = rows.Values.GetEnumerator();		
				it.Reset();
				while (it.MoveNext()) 
				{		
					if (it != null)
						((ITableItem)it.Current).removeItemListener(this);
				}
				rows.Clear();
			}
			oldRows.Clear();
			rowsList.Clear();
			if(detailPanel != null) 
			{
				detailPanel.UpdateBinding();
			}

			clearAllItems();

			if(hasCellsPanelBeenInitialized) 
			{					
				cellsPanel.SuspendLayout();
				cellsPanel.Controls.Clear();
				cellsPanel.Init();
				cellsPanel.ResumeLayout(false);
			}
			if(alerts != null)
				alerts.ClearCache();
			tobeUpdatedRows.Clear();
			tobeUpdatedRows2.Clear();
			updateInfo();
			
		}

		/// <param name="itemId"></param>
		/// <returns></returns>
		public ITableItem removeItem(string itemId)
		{
			// Returns the removed item, or null when the id is unknown. The item's cell goes first
			// when the cell view exists, and this requires the item to have a cell. Then rowsList,
			// rows (under lock), the listener, the grid row with its exported line, and any queued
			// update are removed. The rowVisible entry is kept.
			if(rows.ContainsKey(itemId)) 
			{
				ITableItem item;
				if(hasCellsPanelBeenInitialized) 
				{
					item = (ITableItem)rows[itemId];
					if(item != null) 
					{
						removeItemCell(item);
					}
				}
				
				rowsList.Remove((ITableItem)rows[itemId]);
				if(detailPanel != null) 
				{
					detailPanel.UpdateBinding();
				}

				item = (ITableItem)rows[itemId];
				lock(rows) 
				{
					rows.Remove(itemId);
				}
				if(item != null) 
				{
					item.removeItemListener(this);
				}
				
				removeItemData(itemId);
				updateInfo();
				
				if(tobeUpdatedRows.ContainsKey(itemId)) 
				{
					tobeUpdatedRows.Remove(itemId);
				}
				DataChanged = true;
				return item;
			}
			return null;
		}
		
		/// <param name="item"></param>
		public virtual void addItem(ITableItem item, bool needFiltering)
		{			
			// Ignored once Destroy has run, and a second add with the same id does nothing. With
			// needFiltering, the item is shown only if the filter passes, unless
			// IsNewItemsFiltered is false, in which case new items are shown regardless; the
			// filter must not be null then.
			if(lockToDelete) 
			{
				return;
			}
			
			if (!rows.ContainsKey(item.ItemId))
            {
				rows.Add(item.ItemId, item);

				rowsList.Add(item);
				if(detailPanel != null && !lockDataGrid) 
				{
					detailPanel.UpdateBinding();
				}
				
				// The order matters: visibility is set before addRowItem and addCellItem, because
				// both decide from it whether to create a view entry.
				startAfterAddRowItem(item);
                item.addItemListener(this);
				
				bool viewItem = true;
				if(needFiltering) 
				{
					viewItem = filter.IsFiltered(item);
					if(!filter.IsNewItemsFiltered) 
					{
						viewItem = true;	// do not filter new items
					}
                	setRowVisible(
									item, 
									viewItem
								  );
				} else 
				{
					setRowVisible(item, true);	
				}
				
                // show only filtered rows in TABLE
                addRowItem(item);
                // A cell is created only for an item that was judged visible and only once the
                // cell view exists; otherwise InitializeCellView builds cells later from rowsList.
                if(hasCellsPanelBeenInitialized) 
				{                	
                	if(viewItem) 
					{
						addCellItem(item);						
	                }
            	}
				if(!lockDataGrid) 
				{
					updateInfo();
				}
				DataChanged = true;
			}
		}
		
		public virtual void addItem(ITableItem item) 
		{
			// Adds with filtering applied.
			addItem(item, true);
		}

		/// <summary>
		/// Unsubscribes the detail panel's selection handler so that selection churn during bulk
		/// changes is not forwarded; EndUpdate and EndUpdateLight resubscribe it. Calls must pair
		/// one to one, or the handler ends up attached twice or not at all.
		/// </summary>
		public void BeginUpdate() 
		{
			lockDataGrid = true;
			table.BeginUpdate();
			if(detailPanel != null) 
			{
				detailPanel.SelectedItemChanged -= new SelectedItemChangedHandler(SelectedItemChangedHendler);
			}
		}

		/// <summary>
		/// Intelligent column sizing runs only when callTableSizing is true and the grid has fewer
		/// than 300 rows.
		/// </summary>
		public void EndUpdate(bool callTableSizing)
		{
			lockDataGrid = false;
			if (callTableSizing && table.Rows.Count < 300) table.IntellectTableSizing();
			table.EndUpdate();
			updateInfo();
			table.Refresh();
			if(detailPanel != null) 
			{
				detailPanel.UpdateBinding();
				detailPanel.SelectedItemChanged += new SelectedItemChangedHandler(SelectedItemChangedHendler);
			}
		}
		
		/// <summary>
		/// Clears lockDataGrid and refreshes counters, the grid and detail binding without calling
		/// table.EndUpdate or sizing columns.
		/// </summary>
		public void EndUpdateLight()
		{
			lockDataGrid = false;
			updateInfo();
			table.Refresh();
			if(detailPanel != null) 
			{
				detailPanel.UpdateBinding();
				detailPanel.SelectedItemChanged += new SelectedItemChangedHandler(SelectedItemChangedHendler);
			}
		}
		
		public virtual void updateAll() 
		{
			table.Update();
		}
		
		/// <summary>
		/// ItemUpdateEdit subscribers can veto by setting the flag to false. Otherwise every cell
		/// in the item's row is left-aligned, with cells located through FColIndexer and IndexOf.
		/// </summary>
		public virtual void updateEditItem(ITableItem item) 
		{
			bool flag = true;
			if(itemUpdateEdit != null) {
				itemUpdateEdit(item, ref flag);
			}
			if(!flag) {
				return;
			}
			DataGridViewRow r = (DataGridViewRow)rowItems[item.ItemId];
			for(int i = 0; i < columnSize && r != null; ++i) {
				DataGridViewColumn c = (DataGridViewColumn)FColIndexer[i];
				int j = table.Columns.IndexOf(c);
				DataGridViewCell cell = r.Cells[j];
				cell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
			}
		}

		/// <param name="item"></param>
		public void UpdateItemParams(ITableItem item)
		{
			// Re-reads each column's editing parameters from the item. ReadOnly is set from
			// getEditable, and for types 0, 1 and 54 on NumericUpDownCell cells the limits,
			// increment and decimal places are updated too. The ref variables are not reset
			// between columns, so a column whose getEditable leaves them unset keeps the previous
			// column's values.
			DataGridViewRow r = (DataGridViewRow)rowItems[item.ItemId];
			if(r == null) 
			{
				return;
			}
			int type = 3;
			object editingValue = 0.1;
			string[] comboValues = null;
			bool editable = false;
			bool changeable = true;
			int decimalPlaces = 0;
						
			decimal inc = 0.01m;
			bool isSwitcher = false;
			
			// The starting limits are half of decimal's range, used until getEditable supplies
			// others.
			decimal minimum = Decimal.MinValue / 2;
			decimal maximum = Decimal.MaxValue / 2;
			NumericUpDownCell numBoxCell = null;
			for(int i = 0; i < item.ColumnCount(null); i++) 
			{
				bool isEditable = item.getEditable(i, ref editingValue, ref type, ref comboValues, ref editable, 
											ref decimalPlaces, ref inc, ref isSwitcher, ref minimum, 
											ref maximum, ref changeable, null);

				switch(type) 
				{
					case 0:
					case 1:
					case 54:
						numBoxCell = r.Cells[i] as NumericUpDownCell;
						if(numBoxCell != null) 
						{
							numBoxCell.Min = minimum;
							numBoxCell.Max = maximum;
							numBoxCell.Inc = inc;
							numBoxCell.DecimalPlaces = decimalPlaces;
						}
						break;
				}
				r.Cells[i].ReadOnly = !(isEditable);
			}
		}
		
		/// <summary>
		/// One-way teardown. lockToDelete blocks further adds, updates, filtering and counter
		/// refreshes. The method unhooks the handlers wired by the constructor, InitializeCellView
		/// and the detail view, detaches from items, then drops the stores, exporter, filter,
		/// alerts and grid reference. Errors while clearing are logged, not thrown.
		/// </summary>
		public void Destroy()
		{
			lockToDelete = true;
			if(table != null) 
			{
				table.startDisposing = true;
			}
			if(table != null) 
			{
				for(int i = 0; i < table.Columns.Count; ++i) 
				{
					AdvancedDataGridViewTextBoxColumn column = table.Columns[i] as AdvancedDataGridViewTextBoxColumn;
					if(column != null) 
					{
						column.FilterUpdated -= new UpdateFilterHandler(filterUpdated);
						column.ValuesNeeded -= new GetValuesHandler(getValueItems);
						column.ShowFilterManagerNeeded -= new ShowFilterManagerHandler(showFilterManagerNeeded);
						column.Destroy();
					}
				}
			}
			if(table != null) 
			{
				table.MouseDragDrop -= new MouseEventHandler(table_MouseDragDrop);
				table.DragEnter -= new DragEventHandler(table_DragEnter);
				table.DragDrop -= new DragEventHandler(table_DragDrop);
				table.CellEndEdit -= new DataGridViewCellEventHandler(table_CellEndEdit);
				table.CellDoubleClick -= new DataGridViewCellEventHandler(table_CellMouseDoubleClick);
				table.ColumnWidthChanged -= new DataGridViewColumnEventHandler(table_ColumnWidthChanged);
				table.CellBeginEdit -= new DataGridViewCellCancelEventHandler(table_CellBeginEdit);
				table.Sorted -= new EventHandler(table_Sorting);
				table.Scroll -= new ScrollEventHandler(table_Scroll);
				table.CellButtonClick -= new AdvancedDataGridView.CellButtonClickHandler(table_CellButtonClick);
				table.CellCheckBoxClick -= new AdvancedDataGridView.CellCheckBoxClickHandler(table_CellCheckBoxClick);
				table.CellLinkClick -= new AdvancedDataGridView.CellLinkClickHandler(table_CellLinkClick);
				table.SwapRows -= new AdvancedDataGridView.SwapRowsHandlers(table_SwapRows);
				table.CellNumericupDownValueChanged -= new AdvancedDataGridView.CellNumericUpDownValueChanged(table_CellNumericupDownValueChanged);
				table.CellComboSelectedindexChanged -= new AdvancedDataGridView.CellComboSelectedIndexChanged(table_CellComboSelectedindexChanged);
				table.AllowDrop = false;
			}
			if(cellsPanel != null) 
			{
				cellsPanel.CreateItem -= new MyLayoutPanel.ItemActionHandler(toGridClick);
				cellsPanel.RemoveItem -= new MyLayoutPanel.ItemActionHandler(toCellClick);
				cellsPanel.SelectedItemChanged -= new SelectedItemChangedHandler(CellsPanel_SelectedItemChanged);
				cellsPanel.DragEnter -= new DragEventHandler(table_DragEnter);
				cellsPanel.DragDrop -= new DragEventHandler(table_DragDrop);
			}
			if(detailPanel != null) 
			{
				detailPanel.SelectedItemChanged -= new SelectedItemChangedHandler(SelectedItemChangedHendler);
			}
			
			System.Collections.IEnumerator iterator = rows.Values.GetEnumerator();		
			iterator.Reset();
			try
			{
				while (iterator.MoveNext()) 
				{		
					((ITableItem)iterator.Current).removeItemListener(this);
				}
				rowsList.Clear();
				newRows.Clear();
				oldRows.Clear();
				rowVisible.Clear();
				tobeUpdatedRows.Clear();
				tobeUpdatedRows2.Clear();
				dictionary.Clear();
				rows.Clear();
				FColIndexer.Clear();

				// Setting CellClass to null also clears the CellInstance prototype.
				this.CellClass = null;
				excelExporter = null;

				// The filter setter starts a thread, but startFilter returns immediately because
				// lockToDelete is already set.
				this.filter = null;
				if(alerts != null) {
					alerts.fillHandler = null;
					alerts.ClearCache();
					alerts.Clear();
					this.alerts = null;					
				}
				this.typesOfItems = null;
				this.table = null;
			} 
			catch (Exception ee) 
			{
				Utils.log("SelectedTableNew::Destroy" + ee.Message);
			}
		}
		
		/// <param name="item"></param>
		private void addRowItem(ITableItem item) 
		{
			// Creates and fills a grid row for a visible item that has none; an existing row is
			// left as it is. getEditable chooses each cell's type. Combo values give an
			// InstrumentLookupCell for type 55 or a popup combo otherwise, and a switcher gives a
			// button. Otherwise the type code selects one of the editors below, falling back to a
			// text cell. Exceptions are logged together with the item's text.
			try 
			{
				if(isRowVisible(item)) 
				{
					bool newItem = false;
					DataGridViewRow r = null;

					// The row is registered and tagged with the ItemId under the rowItems lock,
					// before its cells are filled, so the alert callback and other readers find it
					// by id.
					lock(rowItems) 
					{
						r = (DataGridViewRow)rowItems[item.ItemId];
						newItem = r == null;
						if(newItem) 
						{
							r = (DataGridViewRow)table.RowTemplate.Clone();
							rowItems.Add(item.ItemId, r);
							r.Tag = item.ItemId;
						}
					}

					if(newItem) 
					{
						for (int i = 0; i < columnSize; i++)
						{
							int editableType = 3;
							object editingValue = 0.1;
							string[] comboValues = null;
							bool editable2 = false;
							bool changeable2 = true;
							int decimalPlaces = 0;
							decimal inc = 0.01m;
							bool isSwitcher = false;
							decimal minimum = Decimal.MinValue / 2;
							decimal maximum = Decimal.MaxValue / 2;
			
							bool editable = item.getEditable(i, ref editingValue, ref editableType, ref comboValues, ref editable2, 
										ref decimalPlaces, ref inc, ref isSwitcher, ref minimum, 
										ref maximum, ref changeable2, null);
							
							DataGridViewCell cell = null;

							if(comboValues != null)		
							{	
								if(editableType == 55)
								{	
									cell = new InstrumentLookupCell();
									((InstrumentLookupCell)cell).Items.AddRange(comboValues);
								}
								else
								{
									cell = new AdvancedDataGridViewComboBoxCell();
									((AdvancedDataGridViewComboBoxCell)cell).Items.AddRange(comboValues);
									((AdvancedDataGridViewComboBoxCell)cell).FlatStyle = FlatStyle.Popup;
									((AdvancedDataGridViewComboBoxCell)cell).DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
									((AdvancedDataGridViewComboBoxCell)cell).AllowEditItem = editable2;
									// An empty combo list gets the item's current value as its
									// only entry.
									if(comboValues.Length == 0)
									{
										((AdvancedDataGridViewComboBoxCell)cell).Items.Add(item.getValue(i, null));
									}
								}
							}
							else
							{
								if(isSwitcher)
								{
									cell = new AdvancedDataGridViewButtonCell();
									((AdvancedDataGridViewButtonCell)cell).FlatStyle = FlatStyle.Standard;
									((AdvancedDataGridViewButtonCell)cell).Style.BackColor = Color.Empty;
									((AdvancedDataGridViewButtonCell)cell).Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
								}
								else 
								{
									switch (editableType)
									{
										case 0:
										case 1:
										case 54:
											cell = new NumericUpDownCell(minimum, maximum, inc, decimalPlaces, 
																			(AdvancedDataGridViewTextBoxColumn)this.table.Columns[i]);
											break;
										case 59:
											cell = new SltpEditCell(minimum, maximum, inc, decimalPlaces);
											break;
										case 4:
											cell = new DataGridViewCheckBoxCell(false);
											break;
										case 53:
											cell = new CheckBoxTextCell();
											break;
										case 8:
											cell = new DateTimePickerCell(DateTimePickerFormat.Time);
											break;
										case 7:
											cell = new DateTimePickerCell(DateTimePickerFormat.Short);
											break;
										case 5:
											cell = new DateTimePickerCell("dd/MM/yy HH:mm:ss");
											break;
										case 51:
											cell = new DataGridViewLinkCell();
											break;
										case 56:
											cell = new DataGridViewImageCell(false);
											break;
										default:
											cell = new AdvancedDataGridViewTextBoxCell();
											break;
									}
								}
							}
							// Cells are added in column order, so cell i belongs to column i;
							// ReadOnly comes from getEditable.
							r.Cells.Add(cell);
							cell.ReadOnly = !(editable);
						}
						
						// Hidden columns are skipped, so their cells keep a null Value and Tag;
						// updateItemLight skips the same columns.
						for(int i = 0; i < columnSize; i++) 
						{
							AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)FColIndexer[i];
							if(column.hidden) 
							{
								continue;
							}
							
							object _value;
							string text = item.getColumnLabel(i, null, out _value);
							if(_value == null) 
							{
								_value = item.getValue(i, null);
							}
							// Text cells store the value, or "" for null. Numeric cells convert
							// double, float, int or long to double, and any other type throws into
							// the method's catch; for example an int 5 gives Value 5.0 and a
							// TagInfo holding 5.0. Data cells must hold a DateTime.
							switch(column.SortRule) {
								case AdvancedDataGridViewTextBoxColumnSortRule.Text:
									if(_value == null) 
									{
										_value = "";
									}
									r.Cells[i].Value = _value;
									r.Cells[i].Tag = new TagInfo(text);
									break;
								case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
									if(_value == null) 
									{
										_value = 0;
									}
									if(_value is double) 
									{
										r.Cells[i].Tag = new TagInfo(text, (double)_value);
										r.Cells[i].Value = (double)_value;
									} else if(_value is float) 
									{
										r.Cells[i].Tag = new TagInfo(text, (double)(float)_value);
										r.Cells[i].Value = (double)(float)_value;
									} else if(_value is int) {
										r.Cells[i].Tag = new TagInfo(text, (double)(int)_value);
										r.Cells[i].Value = (double)(int)_value;
									} else if(_value is long) 
									{
										r.Cells[i].Tag = new TagInfo(text, (double)(long)_value);
										r.Cells[i].Value = (double)(long)_value;
									} else  {
										throw new Exception("AddToGLItem::Invalid numeric value! Column " +  i + " column");
									}
									break;
								case AdvancedDataGridViewTextBoxColumnSortRule.Data:
									r.Cells[i].Tag = new TagInfo(text);
									r.Cells[i].Value = (DateTime)_value;
									break;
							}
						}
						// When tracing, a spreadsheet line is inserted at 2 for the new row, just
						// below the headers. The existing rows, not yet shifted in the grid, are
						// renumbered to index + 3 to match the inserted line.
						if(TraceTable) {
							InsertExcelRow(2);
							ExportExcelRow(2, item);
							lock(excelRows) {
								for(int i = 0; i < table.Rows.Count; i++) {
									excelRows[table.Rows[i].Tag] = i+3;
								}
							}
						}
						// In grouped adding mode the buffered rows are trimmed from their end;
						// otherwise trimming removes the last grid row until at most rowsMax data
						// rows remain. Trimmed rows lose their rowItems entry and exported line,
						// and in BigDataFlow mode their stored item too.
						if(rowsMax > -1){
							if(table.groupedAddingRowMode) {
								while(table.bufferedRows1.Count > rowsMax) {
									DataGridViewRow cu = (DataGridViewRow)table.bufferedRows1[table.bufferedRows1.Count - 1];
									lock(rowItems) {
										rowItems.Remove(cu.Tag);
									}
									if(BigDataFlow) 
									{
										lock(rows) {
											rows.Remove(cu.Tag);
										}
									}
									table.bufferedRows1.Remove(cu);
									if(TraceTable) {
										int iRow = -1;
										lock(excelRows) {
											iRow = (int)excelRows[cu.Tag];
										}
										DeleteExcelRow(iRow);
									}
								}
							}
							while(!table.groupedAddingRowMode && table.RowsCountWithoutGroups > rowsMax) {
								int o1 = table.RowsCount;
								DataGridViewRow o = (DataGridViewRow)table.Rows[o1 - 1];
								lock(rowItems) {
									rowItems.Remove(o.Tag);
								}
								if(BigDataFlow) 
								{
									ITableItem trimmedItem = (ITableItem)rows[o.Tag];
									if(trimmedItem is IDisposable) 
									{
										((IDisposable)trimmedItem).Dispose();
									}
									lock(rows) {
										rows.Remove(o.Tag);
									}
									if(trimmedItem != null) {
										lock(rowsList) {
											rowsList.Remove(trimmedItem);
										}
										rowVisible.Remove(trimmedItem.ItemId);
									}
								}
								table.RemoveRow(o.Index);
								if(TraceTable) {
									int iRow = -1;
									lock(excelRows) {
										iRow = (int)excelRows[o.Tag];
									}
									DeleteExcelRow(iRow);
								}
								
							}
						}
						// The new row is added only after trimming, so it is never the row that
						// gets removed.
						if(addToEnd) 
						{
							table.AddRow(r);
						} else 
						{
							table.InsertRow(0, r);
						}
						// Row height is fitted to content, minus 2, only outside bulk updates and
						// grouped adding.
						if(!lockDataGrid && !table.groupedAddingRowMode) 
						{
							r.Height = r.GetPreferredHeight(r.Index, DataGridViewAutoSizeRowMode.AllCells, true) - 2;
						}
					}
					// Insert alerts are checked for every visible item passed in, including ones
					// whose row already existed, for example during refreshAllItems.
					alerts.CheckAlerts(item, Alerts.AlertCheckMode.OnInsert);
				}
			} 
			catch (Exception ex) 
			{
				Utils.writeToLog("Error in AddToGLTable() second: " + ex.Message);
				Utils.writeToLog("item: " + item.ToString());
			}
		}

		/// <param name="key"></param>
		private void removeItemData(string key)
		{
			// Drops the row mapping, the item's exported line when tracing, and the first grid row
			// tagged with key, found by a linear scan; the counters are then refreshed.
			rowItems.Remove(key);
			if(TraceTable) {
				int excelLineId = 0;
				bool hasCell = false;
				lock(excelRows) {
					hasCell = excelRows.ContainsKey(key);
				}
				if(hasCell) {
					excelLineId = (int)excelRows[key];
					DeleteExcelRow(excelLineId);
					lock(excelRows) {
						excelRows.Remove(key);
					}
				}
			}
			for(int i = 0; i < table.Rows.Count; i++) {
				DataGridViewRow row = table.Rows[i];
				if((string)row.Tag == key) {
					table.RemoveRow(i);
					break;
				}
			}
			updateInfo();
		}
		
		private void clearAllItems()
		{
			if(TraceTable) 
			{
				UnborderExcelRegion(2, 1, table.Rows.Count + 2, ExcelWidth);
				ClearExcelRegion(2, 1, table.Rows.Count + 2, ExcelWidth);
				lock(excelRows) 
				{
					excelRows.Clear();
				}
			}
			table.startDisposing = true;
			table.Rows.Clear();
			table.Clear();
			rowItems.Clear();
			table.startDisposing = false;
			if(hasCellsPanelBeenInitialized) 
			{
				cellsPanel.SuspendLayout();
				cellsPanel.Init();
				cellsPanel.Controls.Clear();
				cellDictonary.Clear();
				cellsPanel.ResumeLayout(false);
			}
		}
		
		/// <summary>
		/// Rebuilds grid rows and cells from rows after a filter change. Tracing is switched off
		/// for each addRowItem call, so no spreadsheet line is inserted per row, and a single
		/// ExportAllRows then writes the whole grid. Errors are logged.
		/// </summary>
		private void refreshAllItems()
		{
			try 
			{
				clearAllItems();
				if(TraceTable) 
				{
					UnborderExcelRegion(2, 1, table.Rows.Count + 2, ExcelWidth);
					ClearExcelRegion(2, 1, table.Rows.Count + 2, ExcelWidth);
					lock(excelRows) 
					{
						excelRows.Clear();
					}
				}
				lock(rows) 
				{
					foreach(DictionaryEntry entry in rows) 
					{
						ITableItem item = (ITableItem)entry.Value;
						bool oldTraceTable = TraceTable;
						TraceTable = false;
						addRowItem(item);
						// rowVisible is indexed directly, so every stored item needs a visibility
						// entry, which startFilter sets just before calling this method.
						if(hasCellsPanelBeenInitialized && rowVisible[item.ItemId]) 
						{
							addCellItem(item);
						}
						TraceTable = oldTraceTable;
					}
				}
				if(TraceTable) 
				{
					ExportAllRows();
				}
				updateInfo();
			} 
			catch(Exception ex) 
			{
				Utils.log("Excepеion in UpdateGLTable(): " + ex.Message);
			}
		}
		
		/// <summary>
		/// Looks up to three parent levels for an ApplicationPanelNew and returns null if none is
		/// found.
		/// </summary>
		private ApplicationPanelNew getApplicationPanel()
		{
			ApplicationPanelNew panel = null;
			if(this.Parent is ApplicationPanelNew) 
			{
				panel = (ApplicationPanelNew)this.Parent;
			} 
			else if(this.Parent != null && this.Parent.Parent is ApplicationPanelNew) 
			{
				panel = (ApplicationPanelNew)this.Parent.Parent;
			} 
			else if(this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.Parent is ApplicationPanelNew) 
			{
				panel = (ApplicationPanelNew)this.Parent.Parent.Parent;
			}
			return panel;
		}

		/// <summary>
		/// Publishes the row count as [shown], or as [shown/total] when filtering is enabled. Shown
		/// excludes group rows and total counts every stored item; for example, 40 of 100 items
		/// passing gives [40/100]. The text goes to AmountChanged, the title toolstrip and the
		/// nearest Form within three parent levels.
		/// </summary>
		public void updateInfo() 
		{
			if(lockToDelete) 
			{
				return;
			}
			string showAmount;
			if(!filter.FilterEnabled) {
				showAmount = "[" + table.RowsCountWithoutGroups + "]";
			} else {
				showAmount = "[" + table.RowsCountWithoutGroups + "/" + rows.Count + "]";
			}
			if(amountChanged != null)
				amountChanged(showAmount);
			
			if(table != null) 
			{
				ApplicationPanelNew panel = getApplicationPanel();
				if(panel != null && panel.titleToolStrip != null) 
				{
					panel.titleToolStrip.filterStr = table.RowsCountWithoutGroups + "/" + rows.Count;
					panel.titleToolStrip.HasFilter = filter.FilterEnabled && filter.FNewComparerCollection.Count > 0;
				}
			}
			
			Form f = null;
			
			if (this.Parent != null && this.Parent is Form)
			{
				f = (Form)this.Parent;	
			} 
			else if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent is Form)
			{
				f = (Form)this.Parent.Parent;				
			}	else if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.Parent != null && this.Parent.Parent.Parent is Form)
			{
				f = (Form)this.Parent.Parent.Parent;	
			}
			else
			{
				return;
			}
				
			if(f != null)
			{
				string formText = "";
				if ( f is ApplicationPanelNew)
				{
					
					if(filter.FilterEnabled) {
						((ApplicationPanelNew)f).AmountText = formText+ " [" + table.RowsCountWithoutGroups + "/"+rows.Count + "]" + startFilterString;
					} else {
						((ApplicationPanelNew)f).AmountText = formText+ " [" + table.RowsCountWithoutGroups + "]";
					}
				} else {
					// For a plain form, everything from the character before the first "[" is cut,
					// so repeated calls replace the count instead of stacking it. For example,
					// "Orders [12]" becomes "Orders", then "Orders [15]".
					formText = f.Text;
					int ifrmT = formText.IndexOf("[");
					if (ifrmT > -1) formText = formText.Substring(0, ifrmT - 1);
					
					if(filter.FilterEnabled) {
						f.Text = formText+ " [" + table.RowsCountWithoutGroups + "/"+rows.Count + "]";	
					} else {
						f.Text = formText+ " [" + table.RowsCountWithoutGroups + "]";
					}
					
					// While the exporter is connected, the title also names the link mode: full
					// trace or values only.
					if (excelExporter.Connected)
					{
						f.Text = f.Text + Resources.getResource("export_excel.connected") + (TraceTable ? Resources.getResource("export_excel.full_link") : Resources.getResource("export_excel.value_link"));
					}
				}
				
			}
			
		}

		public virtual ITableItem SelectedItem {
			get {
				return selectedRow;
			}
		}

		/// <summary>
		/// In Table mode, returns the first selected row's item, or null for a group row or no
		/// selection. In Cells mode it returns the panel's selection once the panel is built, and
		/// in Detail mode the detail panel's item; otherwise null.
		/// </summary>
		public virtual ITableItem selectedRow
		{
			get
            {  
				if(viewMode == SelectedTableViewMode.Table) 
				{
					if (table.SelectedRows.Count > 0) 
					{
						if(table.SelectedRows[0] is GroupDataGridViewRow) {
							return null;
						}
						object id = table.SelectedRows[0].Tag;
						ITableItem item = (ITableItem)rows[id];
						return item;
					}
				} 
				else if(viewMode == SelectedTableViewMode.Cells)
				{
					if(CellsPanelInit) 
					{
						return cellsPanel.SelectedItem;
					}
				} 
				else if(hasDetailViewBeenInitialized)
				{
					return detailPanel.SelectedItem;
				}
				return null;
            }
        }

		/// <param name="item"></param>
		/// <param name="items"></param>
		private void selectedRowsFillByGroup(GroupDataGridViewRow item, ref ArrayList items) 
		{
			// Recursively expands a group row into the items of all data rows beneath it, skipping
			// tags that no longer resolve to a stored item.
			for(int i = 0; i < item.assignRows.Count; ++i) {
				if(item.assignRows[i] is GroupDataGridViewRow) {
					selectedRowsFillByGroup((GroupDataGridViewRow)item.assignRows[i], ref items);
				} else {
					ITableItem tableItem = (ITableItem)rows[item.assignRows[i].Tag + ""];
					if(tableItem != null) {
						items.Add(tableItem);
					}
				}
			}
		}
 		/// <summary>
        /// Selected items array
        /// </summary>
        public virtual ArrayList SelectedItems
        {
            // In Table mode, group rows are expanded to their member items, so an item appears
            // twice when both its group and its own row are selected. Cells mode returns the
            // panel's selection, and Detail mode returns the single detail item.
            get
            {
                ArrayList items = new ArrayList(10);
				if(viewMode == SelectedTableViewMode.Table) 
				{
					foreach(DataGridViewRow r in table.SelectedRows) {
						if(r is GroupDataGridViewRow) {
							selectedRowsFillByGroup((GroupDataGridViewRow)r, ref items);
						} else {
							ITableItem tableItem = (ITableItem)rows[r.Tag + ""];
							if(tableItem != null) {
								items.Add(tableItem);
							}
						}
					}
				} else if(viewMode == SelectedTableViewMode.Cells)
				{
					items.AddRange(cellsPanel.SelectedItems);
				} else if(detailPanel != null && detailPanel.SelectedItem != null) 
				{
					items.Add(detailPanel.SelectedItem);
				}
                return items;
            }
        }

		/// <param name="id"></param>
		/// <returns></returns>
		public virtual ITableItem getItemById(string id)
		{
			if(rows[id] != null)
				return (ITableItem)rows[id];
			return null;
		}

        /// <summary>
        /// Selected order ids array
        /// </summary>
        public virtual ArrayList SelectedIds
        {
            // Returns the selected grid rows themselves, not their tags.
            get
            {
				ArrayList collection = new ArrayList(10);
				foreach (DataGridViewRow item in table.SelectedRows)
				{
					collection.Add(item);
				}
                return collection;
            }
        }

        /// <summary>
        /// Get full collection of all rows
        /// </summary>
        public virtual System.Collections.IEnumerator AlItems
        {
            // Enumerates a fresh snapshot from AlItemsV, so later changes to rows do not affect an
            // enumeration in progress.
            get
            {
                return AlItemsV.GetEnumerator();
            }
        }

        /// <summary>
        /// Get full collection of all rows
        /// </summary>
        public virtual ArrayList AlItemsV
        {
            // Copies rows' values into a new synchronized ArrayList, in Hashtable order rather
            // than insertion order.
            get
            {
                ArrayList AllItems2 = ArrayList.Synchronized(new ArrayList(10));
                
				System.Collections.IEnumerator iterator = rows.Values.GetEnumerator();
				
                while (iterator.MoveNext())
				{
                    AllItems2.Add(iterator.Current);
				}
				
				return AllItems2;
            }
        }

		/// <param name="item"></param>
		/// <returns></returns>
		public bool isRowVisible(ITableItem item) 
		{
			bool visible = true;
			// TryGetValue sets visible to false when the id has no entry, so an unknown item
			// counts as hidden despite the initial true.
			rowVisible.TryGetValue(item.ItemId, out visible);
			return visible;
		}

		/// <param name="item"></param>
		/// <param name="v"></param>
		public void setRowVisible(ITableItem item, bool v)
		{
			// Only records the flag; the grid and cells are not changed until a caller adds or
			// removes the row.
			rowVisible[item.ItemId] = v;
		}
		
		/// <param name="index"></param>
		public virtual void Resort(int index) 
		{
			table.Sort(index);
		}

		public virtual void Resort() {
			// Re-sorts only when the multi-column comparer holds at least one column.
			if(table.multyColumnComparer.columnSortOrder.Count > 0) 
			{
				table.Sort(table.multyColumnComparer);
			}
		}

        public virtual void redraw() {
		}

		/// <returns></returns>
		public virtual int rowsSize()
		{
			return rows.Count;
		}

		/// <param name="itemId"></param>
		/// <returns></returns>
		public virtual bool isContainsItem(String itemId) {
            return rows.ContainsKey(itemId);
		}

        protected void CallOnDropOperation(object[] args)
        {
            if (dropOperation != null) dropOperation(args);
        }

        protected void CallOnFilterOperation()
        {
            if (filterOperation != null) filterOperation();
        }
        
        /// <param name="toolTips"></param>
        public void SetColumnsToolTip(string[] toolTips)
        {
            // More tooltips than columns throws, and the exception is caught and logged after the
            // earlier columns were set; fewer tooltips leave the remaining columns unchanged.
            try
            {
                for (int i = 0; i < toolTips.Length; i++)
                {
                    table.Columns[i].HeaderCell.ToolTipText = toolTips[i];
                }      
            }
            catch
            {
                Utils.log("SelectedTableNew::SetColumnsToolTip::Не соответсвие количетчва подсказок и колонок");
            }
		}

		/// <param name="i"></param>
		/// <param name="state"></param>
		public virtual void setDisplayed(int i, bool state)
		{
			try {
				table.Columns[i].Visible = state;
			} catch(Exception) {
				Utils.log("Cannot setDisplayed for column=" + i);
			}
		}

		/// <param name="i"></param>
		/// <param name="count"></param>
		/// <param name="state"></param>
		public virtual void setDisplayed(int i, int count, bool state) {
			// Sets visibility for columns i to i + count - 1 inside one BeginUpdate and EndUpdate
			// pair.
			BeginUpdate();
			for(int k = i; k < i + count; ++k) {
				table.Columns[k].Visible = state;
			}
			EndUpdate(false);
		}

		/// <param name="i"></param>
		/// <param name="state"></param>
		public virtual void setHidden(int i, bool state) 
		{
			try {
				((AdvancedDataGridViewTextBoxColumn)table.Columns[i]).Hidden = state;
			} catch(Exception) 
			{
				Utils.log("Cannot set Hidden for column=" + i);
			}
		}

		/// <param name="i"></param>
		/// <param name="count"></param>
		/// <param name="state"></param>
		public virtual void setHidden(int i, int count, bool state) 
		{
			// Hides or shows columns i to i + count - 1 inside one update pair; an out-of-range
			// index is logged.
			try {
				BeginUpdate();
				for(int k = i; k < i + count; ++k) 
				{
					((AdvancedDataGridViewTextBoxColumn)table.Columns[k]).Hidden = state;
				}
				EndUpdate(false);
			} catch(Exception) 
			{
				Utils.log("Cannot set Hidden for column=" + i);
			}
		}
		
		/// <param name="i"></param>
		/// <param name="state"></param>
		public virtual void setAllowGrouping(int i, bool state) 
		{
			try {
				((AdvancedDataGridViewTextBoxColumn)table.Columns[i]).AllowGrouping = state;
			} catch(Exception) 
			{
				Utils.log("Cannot set allowGrouping for column=" + i);
			}
		}

		/// <param name="i"></param>
		/// <param name="count"></param>
		/// <param name="state"></param>
		public virtual void setAllowGrouping(int i, int count, bool state) 
		{
			try {
				BeginUpdate();
				for(int k = i; k < i + count; k++) 
				{
					((AdvancedDataGridViewTextBoxColumn)table.Columns[k]).AllowGrouping = state;
				}
				EndUpdate(false);
			} catch(Exception) {
				Utils.log("Cannot set allowGrouping for column=" + i);
			}
		}
		
		public void LocalizeMenu() 
		{
		}

		/// <param name="item"></param>
		public virtual void updateItem(ITableItem item) 
		{
			// Entry point for item change notifications. In Table mode outside UpdateItems, the
			// item is only queued, with the latest object kept per id, and the method returns.
			// Otherwise ItemUpdate subscribers may veto. Visibility is then re-evaluated: an item
			// that starts passing the filter gets a row, one that stops loses it, and
			// updateItemLight refreshes the values.
			if(lockToDelete) 
			{
				return;
			}
			if(viewMode == SelectedTableViewMode.Table && stopUpdating) 
			{
				if(updateFunction) {
					tobeUpdatedRows2[item.ItemId] = item;
				} else {
					tobeUpdatedRows[item.ItemId] = item;
					return;
				}
			}
			
			bool flag = true;
			if(itemUpdate != null) {
				itemUpdate(item, ref flag);
			}
			if(!flag) {
				return;
			}
			try 
			{
				startAfterAddRowItem(item);
				// For an id with no visibility entry, the old value reads as false, so a passing
				// item gets a row added here.
				bool oldValue = isRowVisible(item);
				bool newValue = filter.IsFiltered(item);
				
				setRowVisible(item, newValue);
				bool changed = false;
				if(isRowVisible(item) != oldValue) 
				{
					changed = true;
				}	
				
				if(changed) 
				{
					if(oldValue) 
					{
						removeItemData(item.ItemId);
					} else 
					{
						addRowItem(item);
					}
				}
				// An item not yet stored is put into rows only, without a listener or a rowsList
				// entry.
				lock(rows)
                {
                    if (!rows.ContainsKey(item.ItemId))
					{
						rows[item.ItemId] = item;
					}
				}
				alerts.CheckAlerts(item, Alerts.AlertCheckMode.OnUpdate);
				
				// Cells are added, removed and refreshed only in Cells mode; in other modes the
				// cell view is not touched.
				if(viewMode == SelectedTableViewMode.Cells) 
				{
					if(changed) 
					{
						if(oldValue) 
						{
							removeItemCell(item);
						} else 
						{
							addCellItem(item);
						}
					}
					if(cellDictonary.ContainsKey(item.ItemId)) {
						cellDictonary[item.ItemId].UpdateData();
					}
				}
									
				updateItemLight(item);
            }
			catch(Exception e)
			{
				Utils.log("Error updating Item = "+e.Message);
			}
		}
		
		/// <summary>
		/// Flushes the deferred queue. Only queued items with no grid row yet or with a displayed
		/// row are replayed, plus every item under a displayed group row. Queued items whose rows
		/// are off-screen stay queued, and table_Scroll re-queues rows near the viewport.
		/// stopUpdating is cleared meanwhile so the replayed updateItem calls apply directly.
		/// </summary>
		public void UpdateItems() {
			stopUpdating = false;

			updateFunction = true;
			oldRows.Clear();
			newRows.Clear();
			DataGridViewRow dRow;
			lock(tobeUpdatedRows) {
				foreach(KeyValuePair<string, ITableItem> pa in tobeUpdatedRows) {
					dRow = (DataGridViewRow)rowItems[pa.Value.ItemId];
					if(dRow == null) {
						newRows.Add(pa.Value);
					} else if(dRow.Displayed) {
						oldRows.Add(pa.Value);
					}
				}
				if(table != null) 
				{
					// Children of displayed group rows are refreshed whether or not they were
					// queued.
					for(int i = 0; i < table.groupedRows.Count; ++i) {
						if(table.groupedRows[i].Displayed) {
							List<DataGridViewRow> childs = new List<DataGridViewRow>();
							table.groupedRows[i].GetChildRow(table.groupedRows[i], childs);
							for(int k = 0; k < childs.Count; ++k) {
								string ID = (childs[k].Tag != null) ? childs[k].Tag.ToString() : "";
								ITableItem item = rows[ID] as ITableItem;
								if(item != null && !oldRows.Contains(item)) {
									oldRows.Add(item);
								}
							}
						}
					}
				}
				// Queued entries are removed in these loops, after the enumeration has finished,
				// because changing a Dictionary during foreach throws.
				for(int i = 0; i < oldRows.Count; ++i) {
					updateItem(oldRows[i]);
					tobeUpdatedRows.Remove(oldRows[i].ItemId);
				}
				for(int i = 0; i < newRows.Count; ++i) {
					updateItem(newRows[i]);
					tobeUpdatedRows.Remove(newRows[i].ItemId);
				}
			}
			stopUpdating = true;

			updateFunction = false;
			// Updates recorded during the flush are moved into the main queue for the next
			// UpdateItems.
			foreach(KeyValuePair<string, ITableItem> pair in tobeUpdatedRows2) {
				tobeUpdatedRows[pair.Key] = pair.Value;
			}
			tobeUpdatedRows2.Clear();
		}
		
        /// <summary>
        /// Writes the item's current labels and values into its existing row and does nothing if it
        /// has none. Numeric columns with Previous colouring use the up colours when the value
        /// rose, the down colours when it fell, and none when it is unchanged; for example 1.25 to
        /// 1.30 gives valueUpBackColor. Signed colouring follows the sign of the new value. Errors
        /// are logged per cell and the loop continues.
        /// </summary>
        public virtual void updateItemLight(ITableItem item) 
		{
			DataGridViewRow r = (DataGridViewRow)rowItems[item.ItemId];
			if(r == null) 
			{
				return;
			}

			TagInfo t;
			string text;
			object _value;
			double oldValue = 0d;
			double newValue = 0d;
			int col;
			
			for(col = 0; col < table.Columns.Count; col++)
			{
				try 
				{
					// Columns are walked by grid index through FColIndexer, so the grid and
					// FColIndexer must hold the same number of columns.
					AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)FColIndexer[(int)col];
					if(column.hidden) 
					{
						continue;
					}
					text = item.getColumnLabel(col, null, out _value);
					if(_value == null) 
					{
						_value = item.getValue(col, null);
					}
					t = (TagInfo)r.Cells[col].Tag;
					
					t.FormatedValue = text;
					switch(column.sortRule) {
						case AdvancedDataGridViewTextBoxColumnSortRule.Text:
							if(_value == null) 
							{
								_value = "";
							}
							r.Cells[col].Value = _value;
							break;
						case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
							if(_value == null) {
								_value = 0;
							}
							// The stored value unboxes as double because addRowItem converted
							// every numeric value to double.
							oldValue = (double)r.Cells[col].Value;
							newValue = 0d;
							if(_value is double) {
								newValue = (double)_value;
							} else if(_value is float) {
								newValue = (float)_value;
							} else if(_value is int) {
								newValue = (int)_value;
							} else if(_value is long) {
								newValue = (long)_value;
							} else {
								throw new Exception("updateItem::Invalid numeric value! At " + col + " column");
							}
							if(column.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic) {
								// Graphic columns enqueue the previous value, up to the column's
								// GraphicCapacity, before the new one is written.
								t.Enqueue((double)r.Cells[col].Value, column.GraphicCapacity);
							}
							Color cellColorBk = Color.Empty, cellColorFr = Color.Empty;
							Color cellColorBaseBk = t.BackColor;
							if(column.colouringMode != ColouringModes.None) 
							{
								#region Coloured columns
								if(column.ColouringMode == ColouringModes.Previous) {
				            		if(oldValue > newValue) 
									{
				                		cellColorBk = table.valueDownBackColor;
				                		cellColorFr = table.valueDownForeColor;
				            		} 
									else if(oldValue < newValue) 
									{
				                		cellColorBk = table.valueUpBackColor;
				                		cellColorFr = table.valueUpForeColor;
				            		} 
									else 
									{
				                		cellColorBk = Color.Empty;
				                		cellColorFr = Color.Empty;
				            		}
				        		} else if(column.colouringMode == ColouringModes.Signed) {
				        			if(newValue > 0d) {
				                		cellColorBk = table.valueUpBackColor;
				                		cellColorFr = table.valueUpForeColor;
				        			} else if(newValue < 0d) {
				                		cellColorBk = table.valueDownBackColor;
				                		cellColorFr = table.valueDownForeColor;
				            		} else {
				                		cellColorBk = Color.Empty;
				                		cellColorFr = Color.Empty;
				            		}
				        		}
				        		t.BackColor = cellColorBk;
								t.ForeColor = cellColorFr;
				        		r.Cells[col].Value = newValue;
				        		// The cell is repainted explicitly only when its background colour
				        		// changed.
				        		if(cellColorBaseBk != cellColorBk) 
								{
				        			table.InvalidateCell(r.Cells[col]);
				        		}
			    				#endregion
			        		} else {
			        			r.Cells[col].Value = newValue;
			        		}
			        		break;
						case AdvancedDataGridViewTextBoxColumnSortRule.Data:
							r.Cells[col].Value = (DateTime)_value;
							t.FormatedValue = text;
							break;
					}
					if(NeedUpdateEditingValue && table.CurrentCell == r.Cells[col]) 
					{
						table.UpdateEditingControl(r.Cells[col]);	
					}	
				}
				catch (Exception ex)
				{
					Utils.log("Error updating row's cell :" + ex.Message);
				}
			}
			
			// Any item with a recorded spreadsheet line has that line rewritten with the fresh
			// labels.
			int rowInt = 0;
			bool found = false;
			lock(excelRows) {
				found = excelRows.Contains(item.ItemId);
			}
			if(found)
			{
				lock(excelRows) {
					rowInt = (int)excelRows[item.ItemId];
				}
				ExportExcelRow(rowInt, item);
			}
        }
		
		private StringHandler filterContextCommand;
		private StringHandler triggerContextCommand;
		
		private void table_TriggerContextCommand(string command)
		{
			if(triggerContextCommand != null)
			{
				triggerContextCommand(command);
			}
		}
		
		private void table_FilterContextCommand(string command)
		{
			if(filterContextCommand != null)
			{
				filterContextCommand(command);
			}
		}
		
		public event StringHandler FilterContextCommand
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				filterContextCommand += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				filterContextCommand -= value;
			}
		}
		
		public event StringHandler TriggerContextCommand
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				triggerContextCommand += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				triggerContextCommand -= value;
			}
		}

		/// <summary>
		/// Keeps rowItems pointing at the correct row objects after the grid swaps two rows. Both
		/// keys are removed before re-adding, so Hashtable.Add does not meet an existing key.
		/// </summary>
		private void table_SwapRows(DataGridViewRow newRow, DataGridViewRow oldRow) 
		{
			lock(rowItems) {
				rowItems.Remove(newRow.Tag);
				rowItems.Remove(oldRow.Tag);
				rowItems.Add(newRow.Tag, newRow);
				rowItems.Add(oldRow.Tag, oldRow);
			}
		}
		
		private void table_Click(object sender, EventArgs e)
		{
			lockableMenu.firePrepare();
		}

		/// <summary>
		/// When a mouse button is held, this starts a Copy drag carrying the stored items behind
		/// every selected row, as an object[] in selection order.
		/// </summary>
		private void table_MouseDragDrop(object sender, MouseEventArgs e)
		{
			if(e.Button != MouseButtons.None) 
			{
				ArrayList selectedData = new ArrayList(table.SelectedRows.Count);
				foreach(DataGridViewRow r in table.SelectedRows) 
				{
					selectedData.Add(r);
				}
				if(selectedData.Count > 0)
				{
					object[] objects = new object[selectedData.Count];
					
					for(int i = 0;i<selectedData.Count; i++)
					{
						objects[i] = rows[((DataGridViewRow)selectedData[i]).Tag];
					}
					
					table.DoDragDrop(objects, DragDropEffects.Copy);
				}
			}
		}

		/// <summary>
		/// Accepts object[], string or tree Node data. Only the first element is checked: Copy if
		/// its exact type is in TypesOfItems, so subclasses do not match, and None otherwise. An
		/// empty array is accepted, while a null TypesOfItems or unrecognised data refuses the
		/// drop.
		/// </summary>
		private void table_DragEnter(object sender, DragEventArgs e)
		{
			object[] tableS = null;
			if(e.Data.GetDataPresent(typeof(object[]))) {
				tableS = (object[])e.Data.GetData(typeof(object[]));
			} else if(e.Data.GetDataPresent(typeof(string))) {
				tableS = new object[] {e.Data.GetData(typeof(string))};
			} else if(e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node))) {
				tableS = new object[] {e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node))};
			}
			if(typesOfItems != null && tableS != null)
			{
				foreach (object ob1 in tableS) {
					bool flag = true;
					foreach (Type t2 in TypesOfItems) {
						if (ob1.GetType() == t2) flag = false;
					}
					if (flag) {
						e.Effect = DragDropEffects.None;
						return;
					}
					e.Effect = DragDropEffects.Copy;
					return;
				}
				e.Effect = DragDropEffects.Copy;
				return;
			}

			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// A dropped string is wrapped in a one-element array and an object[] is passed as it is;
		/// both go to DropOperation subscribers.
		/// </summary>
		private void table_DragDrop(object sender, DragEventArgs e)
		{
			// Hande Drop
			object param;
			
			if (e.Data.GetDataPresent(typeof(string)))
			{
				param = e.Data.GetData(typeof(string));
				if (param != null)
				{
                    object[] args1 = {param};
					CallOnDropOperation(args1);
				}
			} 
			else if (e.Data.GetDataPresent(typeof(object[])))
			{
				object[] items = (object[])e.Data.GetData(typeof(object[]));
				if (items != null)
				{
					CallOnDropOperation(items);
				}
			}
		}
		
		/// <summary>
		/// After a sort, the exported lines are cleared and rewritten in the new order when
		/// tracing. Then ManualSorting is cleared on the owning ApplicationPanelNew if the parent
		/// or grandparent is one.
		/// </summary>
		private void table_Sorting(object sender, EventArgs e)
		{
			if(TraceTable)
			{
				ClearExcelRegion(2, 1, table.Rows.Count + 2, ExcelWidth);
				ExportAllRows();
			}
			if(this.Parent != null && this.Parent is ApplicationPanelNew)
			{
				((ApplicationPanelNew)this.Parent).ManualSorting = false;
				return;
			}
			if(this.Parent != null && this.Parent.Parent != null && this.Parent.Parent is ApplicationPanelNew)
			{
				((ApplicationPanelNew)this.Parent.Parent).ManualSorting = false;
			}
		}
		
		/// <summary>
		/// When tracing, a resized column's width, divided by 7, is copied to its exported column;
		/// columns that are not exported map to -1 and are skipped.
		/// </summary>
		private void table_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			if(TraceTable && excelColumnIndexes != null && excelColumnIndexes[e.Column.Index] != -1)
			{
				SetExcelColumnWidth(excelColumnIndexes[e.Column.Index], e.Column.Width / 7);
			}
		}
		
		/// <summary>
		/// The getter returns the grid's settings element with filter, alerts and sort order
		/// appended. The setter applies the grid settings and re-hides columns the item marks
		/// hidden. It copies the settings to the detail grid and restores any child element named
		/// filter, Alerts or table_sorting. A restored filter marks its columns and updates the
		/// title, but rows are not re-filtered here.
		/// </summary>
		public virtual XmlElement xmlSettings
		{
			get
			{
				XmlElement element = table.XmlSettings;
				element.AppendChild(filter.xmlSettings);
				element.AppendChild(alerts.xmlSettings);
				element.AppendChild(table.multyColumnComparer.xmlSettings);
				return element;
			}
			set
			{
				table.XmlSettings = value;
				if(associatedItem != null)
				{
					try
					{
						for(int i = 0; i < table.Columns.Count; i++)
						{
							ColumnParams param = associatedItem.GetColumnParams(i, null);
							if(param.Hidden && ((AdvancedDataGridViewTextBoxColumn)table.Columns[i]).Visible)
							{
								((AdvancedDataGridViewTextBoxColumn)table.Columns[i]).Hidden = true;
							}
						}
					}
					catch(Exception ex)
					{
						Utils.log("Selected Table::xmlSettings error: " + ex.Message);
					}
				}
				if(detailPanel != null)
				{
					detailPanel.DetailGrid.XmlSettings = value;
				}
				for(int i = 0; i < value.ChildNodes.Count; i++)
				{
					if(value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name == "filter")
					{
						filter.xmlSettings = value.ChildNodes[i] as XmlElement;
						for(int j = 0; j < filter.Count; j++)
						{
							if(table.Columns.Count > filter[j].ColIndex)
							{
								((AdvancedDataGridViewTextBoxColumn)table.Columns[filter[j].ColIndex]).UseFiltering = true;
							}
						}
						showStartFilter();
					}
					if(value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name == "Alerts")
					{
						alerts.xmlSettings = value.ChildNodes[i] as XmlElement;
					}
					if(value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name == "table_sorting")
					{
						table.multyColumnComparer.xmlSettings = value.ChildNodes[i] as XmlElement;
					}
				}
				if(detailPanel != null)
				{
					detailPanel.ApplyColumnsProperties();
				}
			}
		}
		
		/// <summary>
		/// Like xmlSettings, but only the grid layout and sort order are saved and restored; filter
		/// and alerts are left out.
		/// </summary>
		public virtual XmlElement xmlSettingsTemplate
		{
			get
			{
				XmlElement element = table.XmlSettings;
				element.AppendChild(table.multyColumnComparer.xmlSettings);
				return element;
			}
			set
			{
				table.XmlSettings = value;
				if(detailPanel != null)
				{
					detailPanel.DetailGrid.XmlSettings = value;
				}
				for(int i = 0; i < value.ChildNodes.Count; i++)
				{
					if(value.ChildNodes[i].NodeType == XmlNodeType.Element && value.ChildNodes[i].Name == "table_sorting")
					{
						table.multyColumnComparer.xmlSettings = value.ChildNodes[i] as XmlElement;
					}
				}
			}
		}
		
		private EditItemHandler beforeEditItem;
		
		public event EditItemHandler BeforeEditItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				beforeEditItem += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				beforeEditItem -= value;
			}
		}
		
		/// <summary>
		/// Reports the item, column and current value to BeforeEditItem. For combo cells, null
		/// becomes "" and the value's index in the list (-1 when absent) is also passed. Errors are
		/// shown in a message box.
		/// </summary>
		private void table_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[e.RowIndex].Tag];
				object value = table[e.ColumnIndex, e.RowIndex].Value;
				DataGridViewCell cell = table[e.ColumnIndex, e.RowIndex];
				int comboIndex = -1;
				if(cell is DataGridViewComboBoxCell)
				{
					if(value == null)
					{
						value = "";
					}
					comboIndex = ((DataGridViewComboBoxCell)cell).Items.IndexOf(value);
				}
				if(beforeEditItem != null)
				{
					if(item != null)
					{
						beforeEditItem(item, e.ColumnIndex, value, comboIndex);
					}
					else
					{
						MessageBox.Show("table_CellBeginEdit: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellBeginEdit: " + ex.Message);
			}
		}
		
		private EditItemHandler afterEditItem;
		
		public event EditItemHandler AfterEditItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterEditItem += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterEditItem -= value;
			}
		}
		
		/// <summary>
		/// Reports to AfterEditItem like CellBeginEdit does, then re-reads the cell's formatted
		/// text from the item into its TagInfo and repaints the cell. Errors are logged.
		/// </summary>
		private void table_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[e.RowIndex].Tag];
				object value = table[e.ColumnIndex, e.RowIndex].Value;
				DataGridViewCell cell = table[e.ColumnIndex, e.RowIndex];
				int comboIndex = -1;
				if(cell is DataGridViewComboBoxCell)
				{
					if(value == null)
					{
						value = "";
					}
					comboIndex = ((DataGridViewComboBoxCell)cell).Items.IndexOf(value);
				}
				if(afterEditItem != null)
				{
					if(item != null)
					{
						afterEditItem(item, e.ColumnIndex, value, comboIndex);
					}
					else
					{
						Utils.log("table_CellEndEdit: Impossible to define item!");
					}
				}
				if(item != null && cell != null && cell.Tag is TagInfo && cell.RowIndex > -1)
				{
					object cellValue;
					((TagInfo)cell.Tag).FormatedValue = item.getColumnLabel(e.ColumnIndex, null, out cellValue);
					table.InvalidateCell(cell);
				}
			}
			catch(Exception ex)
			{
				Utils.log("table_CellEndEdit: " + ex.Message);
			}
		}
		
		private CheckBoxClickedItemHandler afterCheckItem;
		
		public event CheckBoxClickedItemHandler AfterCheckItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterCheckItem += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterCheckItem -= value;
			}
		}
		
		/// <summary>
		/// If AfterCheckItem returns false, a CheckBoxTextCell undoes its change and RefreshEdit
		/// restores the displayed value; if it returns true, a CheckBoxTextCell commits its change.
		/// </summary>
		private void table_CellCheckBoxClick(int columnIndex, int rowIndex, bool value)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[rowIndex].Tag];
				if(afterCheckItem != null)
				{
					if(item != null)
					{
						if(!afterCheckItem(item, columnIndex, value))
						{
							if(table.CurrentCell is CheckBoxTextCell)
							{
								((CheckBoxTextCell)table.CurrentCell).UndoChanges();
							}
							table.RefreshEdit();
						}
						else if(table.CurrentCell is CheckBoxTextCell)
						{
							((CheckBoxTextCell)table.CurrentCell).ApplyChanges();
						}
					}
					else
					{
						MessageBox.Show("table_CellCheckBoxClick: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellCheckBoxClick: " + ex.Message);
			}
		}
		
		private ButtonClickedItemHandler afterButtonItem;
		
		public event ButtonClickedItemHandler AfterButtonItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterButtonItem += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterButtonItem -= value;
			}
		}
		
		/// <summary>
		/// Forwards a button-cell click to AfterButtonItem with the row's stored item.
		/// </summary>
		private void table_CellButtonClick(int columnIndex, int rowIndex)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[rowIndex].Tag];
				if(afterButtonItem != null)
				{
					if(item != null)
					{
						afterButtonItem(item, columnIndex);
					}
					else
					{
						MessageBox.Show("table_CellButtonClick: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellButtonClick: " + ex.Message);
			}
		}
		
		private LinkClickedItemHandler afterLinkItem;
		
		public event LinkClickedItemHandler AfterLinkItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterLinkItem += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterLinkItem -= value;
			}
		}
		
		/// <summary>
		/// Forwards a link-cell click to AfterLinkItem with the row's stored item.
		/// </summary>
		private void table_CellLinkClick(int columnIndex, int rowIndex)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[rowIndex].Tag];
				if(afterLinkItem != null)
				{
					if(item != null)
					{
						afterLinkItem(item, columnIndex);
					}
					else
					{
						MessageBox.Show("table_CellLinkClick: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellLinkClick: " + ex.Message);
			}
		}
		
		private NumericChangeValueItemHandler afterChangeNumericUpDown;
		
		public event NumericChangeValueItemHandler AfterChangeNumericUpDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterChangeNumericUpDown += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterChangeNumericUpDown -= value;
			}
		}
		
		/// <summary>
		/// A false return from AfterChangeNumericUpDown cancels the edit, so the cell goes back to
		/// its value before editing.
		/// </summary>
		private void table_CellNumericupDownValueChanged(int columnIndex, int rowIndex, double value)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[rowIndex].Tag];
				if(afterChangeNumericUpDown != null)
				{
					if(item != null)
					{
						if(!afterChangeNumericUpDown(item, columnIndex, value))
						{
							table.CancelEdit();
						}
					}
					else
					{
						MessageBox.Show("table_CellNumericupDownValueChanged: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellNumericupDownValueChanged: " + ex.Message);
			}
		}
		
		private ComboSelectedIndexItemHandler afterChangeCombo;
		
		public event ComboSelectedIndexItemHandler AfterChangeCombo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				afterChangeCombo += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				afterChangeCombo -= value;
			}
		}
		
		/// <summary>
		/// A false return from AfterChangeCombo cancels the edit, so the selection goes back to its
		/// value before editing.
		/// </summary>
		private void table_CellComboSelectedindexChanged(int columnIndex, int rowIndex, object value)
		{
			try
			{
				ITableItem item = (ITableItem)rows[table.Rows[rowIndex].Tag];
				if(afterChangeCombo != null)
				{
					if(item != null)
					{
						if(!afterChangeCombo(item, columnIndex, value))
						{
							table.CancelEdit();
						}
					}
					else
					{
						MessageBox.Show("table_CellComboSelectedindexChanged: Impossible to define item!");
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("table_CellComboSelectedindexChanged: " + ex.Message);
			}
		}
		
		private ItemMouseDoubleClickHandler itemMouseDoubleClick;
		
		public event ItemMouseDoubleClickHandler ItemMouseDoubleClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				itemMouseDoubleClick += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				itemMouseDoubleClick -= value;
			}
		}
		
		/// <summary>
		/// Header clicks, double clicks while a cell is being edited, and group rows are ignored;
		/// if the item lookup fails, the error is logged and the event is not raised.
		/// </summary>
		private void table_CellMouseDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if(e.RowIndex == -1 || e.ColumnIndex == -1)
			{
				return;
			}
			if(table.CurrentCell != null && table.CurrentCell.IsInEditMode)
			{
				return;
			}
			ITableItem item = null;
			if(table.Rows[e.RowIndex] is GroupDataGridViewRow)
			{
				return;
			}
			try
			{
				item = (ITableItem)rows[table.Rows[e.RowIndex].Tag];
			}
			catch(Exception ex)
			{
				Utils.log("SelectedTableNew::table_Click::Невозмозможно определить итем " + ex.Message);
			}
			if(itemMouseDoubleClick != null && item != null)
			{
				itemMouseDoubleClick(item);
			}
		}
		
		/// <summary>
		/// Adjusts one cell (index 0 or above), or for colours every cell that has a TagInfo (index
		/// below 0). Colours are stored in the TagInfo, not the cell style, and the cell is
		/// invalidated to repaint. Limit codes apply only to NumericUpDownCell and throw otherwise.
		/// Values must be boxed as decimal for limits, int for decimal places and bool for the
		/// editable flags. Throws if the item has no row.
		/// </summary>
		public void SetSubItemProperty(ITableItem item, int index, PropertyCode propertyCode, object value)
		{
			DataGridViewRow r = (DataGridViewRow)rowItems[item.ItemId];
			if(r == null)
			{
				throw new Exception("SetSubItemProperty: Невозможно определить строку во внешней таблице (DevX)");
			}
			switch(propertyCode)
			{
				case PropertyCode.BackColor:
					if(index < 0)
					{
						for(int i = 0; i < r.Cells.Count; i++)
						{
							if(r.Cells[i].Tag is TagInfo)
							{
								((TagInfo)r.Cells[i].Tag).BackColor = (Color)value;
								table.InvalidateCell(r.Cells[i]);
							}
						}
						return;
					}
					if(r.Cells[index].Tag is TagInfo)
					{
						((TagInfo)r.Cells[index].Tag).BackColor = (Color)value;
						table.InvalidateCell(r.Cells[index]);
					}
					break;
				case PropertyCode.ForeColor:
					if(index < 0)
					{
						for(int i = 0; i < r.Cells.Count; i++)
						{
							if(r.Cells[i].Tag is TagInfo)
							{
								((TagInfo)r.Cells[i].Tag).ForeColor = (Color)value;
								table.InvalidateCell(r.Cells[i]);
							}
						}
						return;
					}
					if(r.Cells[index].Tag is TagInfo)
					{
						((TagInfo)r.Cells[index].Tag).ForeColor = (Color)value;
						table.InvalidateCell(r.Cells[index]);
					}
					break;
				case PropertyCode.Editable:
					r.Cells[index].ReadOnly = !(bool)value;
					break;
				// True starts editing an editable cell with its text selected, or ends the current
				// edit if the cell is read-only; false does nothing.
				case PropertyCode.EditingActive:
					if((bool)value)
					{
						if(!r.Cells[index].ReadOnly)
						{
							table.CurrentCell = r.Cells[index];
							table.BeginEdit(true);
						}
						else
						{
							table.EndEdit();
						}
					}
					break;
				case PropertyCode.Value:
					r.Cells[index].Value = value;
					break;
				case PropertyCode.Minimum:
					if(r.Cells[index] is NumericUpDownCell)
					{
						((NumericUpDownCell)r.Cells[index]).Min = (decimal)value;
						break;
					}
					throw new Exception("SetSubItemProperty: Свойство недопустимо для ячейки (DevX)");
				case PropertyCode.Maximum:
					if(r.Cells[index] is NumericUpDownCell)
					{
						((NumericUpDownCell)r.Cells[index]).Max = (decimal)value;
						break;
					}
					throw new Exception("SetSubItemProperty: Свойство недопустимо для ячейки (DevX)");
				case PropertyCode.Increment:
					if(r.Cells[index] is NumericUpDownCell)
					{
						((NumericUpDownCell)r.Cells[index]).Inc = (decimal)value;
						break;
					}
					throw new Exception("SetSubItemProperty: Свойство недопустимо для ячейки (DevX)");
				case PropertyCode.DecimalPlaces:
					if(r.Cells[index] is NumericUpDownCell)
					{
						((NumericUpDownCell)r.Cells[index]).DecimalPlaces = (int)value;
						break;
					}
					throw new Exception("SetSubItemProperty: Свойство недопустимо для ячейки (DevX)");
			}
		}
		
		private ToolStrip printToolStrip;
		private ToolStripSplitButton cancelPrintingButton;
		private Handler closePanelButtonClicked;
		
		/// <summary>
		/// Builds a toolbar with printer setup, preview and a cancel split button offering three
		/// close choices. SendToBack makes the top-docked strip dock first, so the fill-docked grid
		/// takes the space below it.
		/// </summary>
		private void InitializePrintPanel()
		{
			ImageLists imageLists = new ImageLists();
			printToolStrip = new ToolStrip();
			this.SuspendLayout();
			printToolStrip.SuspendLayout();
			printToolStrip.ImageScalingSize = new Size(16, 16);
			
			ToolStripButton setupButton = new ToolStripButton(Resources.getResource("report.button_printer_setup"));
			setupButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			setupButton.ToolTipText = Resources.getResource("report.printer_setup");
			setupButton.Tag = "setup";
			setupButton.Image = imageLists.imageList_MainToolBar.Images[0];
			setupButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			printToolStrip.Items.Add(setupButton);
			
			ToolStripButton previewButton = new ToolStripButton(Resources.getResource("report.button_preview"));
			previewButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			previewButton.ToolTipText = Resources.getResource("report.preview");
			previewButton.Tag = "preview";
			previewButton.Image = imageLists.imageList_ActionToolbar.Images[4];
			previewButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			printToolStrip.Items.Add(previewButton);
			
			printToolStrip.Items.Add(new ToolStripSeparator());
			
			cancelPrintingButton = new ToolStripSplitButton(Resources.getResource("report.button_cancel_printing"));
			cancelPrintingButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			cancelPrintingButton.ToolTipText = Resources.getResource("report.button_cancel_printing");
			cancelPrintingButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			cancelPrintingButton.Image = imageLists.imageList_WindowsToolBar.Images[1];
			cancelPrintingButton.ButtonClick += new EventHandler(cancelPrintingButton_ButtonClick);
			cancelPrintingButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(cancelPrintingButton_DropDownItemClicked);
			printToolStrip.Items.Add(cancelPrintingButton);
			
			ToolStripMenuItem closeNextItem = new ToolStripMenuItem();
			closeNextItem.Text = Resources.getResource("reportPanel.closeShowNext");
			closeNextItem.Tag = "closeNext";
			cancelPrintingButton.DropDownItems.Add(closeNextItem);
			
			ToolStripMenuItem closeSameItem = new ToolStripMenuItem();
			closeSameItem.Text = Resources.getResource("reportPanel.closeSame");
			closeSameItem.Tag = "closeSame";
			cancelPrintingButton.DropDownItems.Add(closeSameItem);
			
			ToolStripMenuItem closeAllItem = new ToolStripMenuItem();
			closeAllItem.Text = Resources.getResource("reportPanel.closeAll");
			closeAllItem.Tag = "closeAll";
			cancelPrintingButton.DropDownItems.Add(closeAllItem);
			
			this.ResumeLayout();
			printToolStrip.ResumeLayout();
			this.Controls.Add(printToolStrip);
			printToolStrip.Dock = DockStyle.Top;
			printToolStrip.SendToBack();
			printToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(printToolStrip_ItemClicked);
		}
		
		/// <summary>
		/// Any choice that carries a Tag unhooks the toolbar and cancel-button handlers and
		/// disposes the cancel button.
		/// </summary>
		private void cancelPrintingButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if(e.ClickedItem.Tag == null)
			{
				return;
			}
			printToolStrip.ItemClicked -= new ToolStripItemClickedEventHandler(printToolStrip_ItemClicked);
			cancelPrintingButton.ButtonClick -= new EventHandler(cancelPrintingButton_ButtonClick);
			cancelPrintingButton.DropDownItemClicked -= new ToolStripItemClickedEventHandler(cancelPrintingButton_DropDownItemClicked);
			cancelPrintingButton.Dispose();
		}
		
		/// <summary>
		/// Clicking the cancel button itself raises ClosePanelButtonClicked.
		/// </summary>
		private void cancelPrintingButton_ButtonClick(object sender, EventArgs e)
		{
			if(closePanelButtonClicked != null)
			{
				closePanelButtonClicked();
			}
		}
		
		public event Handler ClosePanelButtonClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				closePanelButtonClicked += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				closePanelButtonClicked -= value;
			}
		}
		
		/// <summary>
		/// Setup and preview go to the grid, and a close tag raises ClosePanelButtonClicked. Items
		/// without a Tag, such as the cancel split button, are ignored here.
		/// </summary>
		private void printToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if(e.ClickedItem != null && e.ClickedItem.Tag == null)
			{
				return;
			}
			switch(e.ClickedItem.Tag.ToString())
			{
				case "setup":
					table.PrintSettings();
					break;
				case "preview":
					table.PrintPreview("");
					break;
				case "close":
					if(closePanelButtonClicked != null)
					{
						closePanelButtonClicked();
					}
					break;
			}
		}
		
		/// <summary>
		/// The first true creates the toolbar, which is visible once added; later values only
		/// toggle its visibility.
		/// </summary>
		public bool PrintPanelVisible
		{
			get
			{
				return printToolStrip != null && printToolStrip.Visible;
			}
			set
			{
				if(value)
				{
					if(printToolStrip == null)
					{
						InitializePrintPanel();
						return;
					}
					printToolStrip.Visible = true;
				}
				else if(printToolStrip != null)
				{
					printToolStrip.Visible = false;
				}
			}
		}
		
		/// <summary>
		/// Cells mode previews the grid as well; Detail mode previews the detail grid.
		/// </summary>
		public void PrintPreview(string header)
		{
			switch(viewMode)
			{
				case SelectedTableViewMode.Table:
					table.PrintPreview(header);
					break;
				case SelectedTableViewMode.Cells:
					table.PrintPreview(header);
					break;
				case SelectedTableViewMode.Detail:
					detailPanel.DetailGrid.PrintPreview(header);
					break;
			}
		}
		
		/// <summary>
		/// The flag is read and written under a lock on this instance; refreshAllItems saves and
		/// restores it around each row it adds.
		/// </summary>
		private bool TraceTable
		{
			get
			{
				lock(this)
				{
					return traceTable;
				}
			}
			set
			{
				lock(this)
				{
					traceTable = value;
				}
			}
		}
		
		public bool ExcelConnected
		{
			get { return excelExporter.Connected; }
		}
		
		/// <summary>
		/// Counts the exported columns, so exportedColumns must have been set by StartExport. For
		/// example, {true, false, true} gives 2.
		/// </summary>
		public int ExcelWidth
		{
			get
			{
				int width = 0;
				for(int i = 0; i < exportedColumns.Length; i++)
				{
					width += exportedColumns[i] ? 1 : 0;
				}
				return width;
			}
		}
		
		private void ExportAllRows()
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelRows.Clear();
			for(int i = 0; i < table.Rows.Count; i++)
			{
				object[] values = new object[table.Rows[i].Cells.Count];
				for(int j = 0; j < table.Rows[i].Cells.Count; j++)
				{
					if(table.Rows[i].Cells[j].Tag != null)
					{
						values[j] = ((TagInfo)table.Rows[i].Cells[j].Tag).FormatedValue;
					}
					else if(table.Rows[i].Cells[j].Value != null)
					{
						values[j] = table.Rows[i].Cells[j].Value;
					}
					else
					{
						values[j] = "";
					}
				}
				ExportExcelRow(i + 2, values);
				lock(excelRows)
				{
					string key = (string)table.Rows[i].Tag;
					excelRows[key] = i + 2;
				}
			}
			// Exported columns are numbered consecutively and the others get -1; for example,
			// {true, false, true} maps to {0, -1, 1}.
			excelColumnIndexes = new int[exportedColumns.Length];
			int excelColumn = 0;
			for(int i = 0; i < exportedColumns.Length; i++)
			{
				if(!exportedColumns[i])
				{
					excelColumnIndexes[i] = -1;
				}
				else
				{
					excelColumnIndexes[i] = excelColumn++;
				}
			}
			// excelColumnIndexes is sized from exportedColumns but indexed by grid column, so the
			// mask needs at least one entry per grid column.
			for(int i = 0; i < table.Columns.Count; i++)
			{
				if(excelColumnIndexes[i] != -1)
				{
					SetExcelColumnWidth(excelColumnIndexes[i], table.Columns[i].Width / 7);
				}
			}
			BorderExcelRegion(1, 1, table.Rows.Count + 1, ExcelWidth);
		}
		
		/// <summary>
		/// Only exported columns get a label and the rest stay null; the exporter receives the mask
		/// as well. The line number is recorded for the item so that updateItemLight can rewrite it
		/// later.
		/// </summary>
		private void ExportExcelRow(int row, ITableItem item)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			object[] values = new object[item.ColumnCount(null)];
			for(int i = 0; i < item.ColumnCount(null); i++)
			{
				if(exportedColumns[i])
				{
					object value;
					values[i] = item.getColumnLabel(i, null, out value);
				}
			}
			excelExporter.ExportRow(values, row, 1, exportedColumns);
			excelRows[item.ItemId] = row;
		}
		
		/// <summary>
		/// Writes already collected values to a line without updating excelRows; ExportAllRows
		/// records the line itself.
		/// </summary>
		private void ExportExcelRow(int row, object[] values)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.ExportRow(values, row, 1, exportedColumns);
		}
		
		private void DeleteExcelRow(int row)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.DeleteRow(row);
		}
		
		private void InsertExcelRow(int row)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.InsertRow(row);
		}
		
		private void SetExcelColor(int row, int column, ExcelColor color)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.SetColor(row, column, color);
		}
		
		private void ClearExcelRegion(int top, int left, int bottom, int right)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.ClearRegion(top, left, bottom, right);
		}
		
		private void ClearExcelDoc()
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.ClearRegion(2, 1, table.Rows.Count, headers.Length);
		}
		
		private void SetExcelColumnWidth(int column, int width)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.SetColumnWidth(column, width);
		}
		
		private void BorderExcelRegion(int top, int left, int bottom, int right)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.BorderRegion(top, left, bottom, right);
		}
		
		private void UnborderExcelRegion(int top, int left, int bottom, int right)
		{
			if(!excelExporter.Connected)
			{
				return;
			}
			excelExporter.UnborderRegion(top, left, bottom, right);
		}
		
		public bool StartExport(string file, string sheet, bool[] _exported, bool trace_table)
		{
			exportedColumns = _exported;
			TraceTable = trace_table;
			if(excelExporter.Connect(file, sheet, true))
			{
				excelExporter.ExportRow(headers, 1, 1, _exported);
				excelExporter.FormatHeader(1, 1, 1, ExcelWidth);
				ExportAllRows();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Disconnecting raises OnDisconnect, which refreshes the title text through
		/// excelExporter_ConnectionChanged.
		/// </summary>
		public void EndExport()
		{
			excelExporter.Disconnect();
		}
		
		/// <summary>
		/// Connects and disconnects refresh the counters and title, which show the export status.
		/// </summary>
		private void excelExporter_ConnectionChanged(object sender, EventArgs e)
		{
			updateInfo();
		}
		
		/// <summary>
		/// Handlers that return bool let subscribers veto: false undoes a checkbox change or
		/// cancels a numeric or combo edit.
		/// </summary>
		private delegate void StartFilterDelegate();
		public delegate void ButtonClickedItemHandler(ITableItem item, int index);
		public delegate bool CheckBoxClickedItemHandler(ITableItem item, int index, bool value);
		public delegate bool ComboSelectedIndexItemHandler(ITableItem item, int index, object value);
		public delegate void EditItemHandler(ITableItem item, int index, object value, int comboIndex);
		public delegate void Handler();
		public delegate void ItemMouseDoubleClickHandler(ITableItem item);
		public delegate void LinkClickedItemHandler(ITableItem item, int index);
		public delegate bool NumericChangeValueItemHandler(ITableItem item, int index, double value);
		
		/// <summary>
		/// Selects which cell property SetSubItemProperty changes; the boxed value's expected type
		/// depends on the code.
		/// </summary>
		public enum PropertyCode
		{
			Editable = 0,
			EditingActive = 1,
			Value = 2,
			Minimum = 3,
			Maximum = 4,
			Increment = 5,
			DecimalPlaces = 6,
			BackColor = 7,
			ForeColor = 8,
		}
	}
}
