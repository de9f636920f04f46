/*
 * Shows the fields of one table item as a vertical name/value grid, chosen from a lookup of items,
 * plus a single floating balloon popup. The panel builds one row per item field and copies each
 * row's look and sort rule from the matching column of a reference grid, so row i and reference
 * column i must stay aligned. Picking an entry in the lookup moves the item listener to the new
 * item, clears the rows and refills them. Picking the "All" entry switches to a mode that shows
 * totals pushed in through UpdateTotal. The balloon keeps one static instance that gains a line
 * per call and closes itself five seconds after the last one, using a thread-pool timer marshaled
 * back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Data;
using System.Windows.Forms;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Summary description for DetailViewPanel.
	/// </summary>
	public class DetailViewPanel : System.Windows.Forms.UserControl, IItemListener
	{
		private System.ComponentModel.IContainer components;
		#region components
		private AdvancedPanel infoPanel;
		private AdvancedDataGridView detailGrid;
		private System.Windows.Forms.Label itemLabel;
		/// <summary>
		/// Holds the selectable items; its combo selection decides which item the grid shows, and
		/// its change event drives the whole refresh path.
		/// </summary>
		private Lookup itemsLookup;
		/// <summary>
		/// Prototype item from the constructor: it gives the row count and labels, and its exact
		/// runtime type decides which dragged objects are accepted.
		/// </summary>
		private ITableItem tableItem;

        private BindingSource bindingSource = new BindingSource();

        /// <summary>
        /// True only while the constructor runs, so updateItem ignores any refresh raised before
        /// setup finishes; set to false at the constructor's end.
        /// </summary>
        private bool refreshDetailsPanel = true;
        #endregion
        /// <summary>
        /// Item now shown and subscribed to as listener; null when the selected lookup entry is not
        /// an ITableItem.
        /// </summary>
        private ITableItem currentItem;
        /// <summary>
        /// Columns of the reference grid; column i supplies sort rule, colouring and style for
        /// detail row i, so the grid needs at least as many rows as this has columns.
        /// </summary>
        private System.Windows.Forms.DataGridViewColumnCollection dataGridViewColumnCollection;
        private SelectedItemChangedHandler itemChangedHandler;
        /// <summary>
        /// Set only for AccountItem panels; enables the offline marking in UpdateTotal.
        /// </summary>
        private bool needItemListenerSwitch = false;
        /// <summary>
        /// True while the "All" entry is selected: the Total column replaces the Value column and
        /// only fields whose reference column has ShowTotal stay visible.
        /// </summary>
        private bool valueMode = false;
        /// <summary>
        /// Set around programmatic selection changes so the selection handler does not raise
        /// SelectedItemChanged back to the code that made the change.
        /// </summary>
        private bool itemChanging = false;
        /// <summary>
        /// Latch set once users have been marked offline during a disconnection, so the marking
        /// runs once per disconnection; cleared when the connection is back.
        /// </summary>
        private bool userOnline = false;
        /// <summary>
        /// Item list shown in the lookup, kept by reference from the caller, so UpdateBinding
        /// reloads whatever the list holds at that moment.
        /// </summary>
        private List<ITableItem> currentItems;
        /// <summary>
        /// Reference grid whose fonts and colours the detail grid copies in ApplyColumnsProperties.
        /// </summary>
        private AdvancedDataGridView etalonDataGrid;

        #region Clean resources
        /// <summary>
		/// Clean any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Unregisters from the shown item so it stops calling back into a disposed panel.
				if (currentItem != null)
				{
					currentItem.removeItemListener(this);
					currentItem = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region IDE DesignerInitializeComponent()
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.detailGrid = new com.bravoro.zendetro.gui.element.AdvancedDataGridView();
            this.infoPanel = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            this.itemsLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.itemLabel = new System.Windows.Forms.Label();

            ((System.ComponentModel.ISupportInitialize)(this.detailGrid)).BeginInit();
            this.infoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailGrid
            // 
            this.detailGrid.AllowColumnFiltering = true;
            this.detailGrid.AllowUserAddRows = false;
            this.detailGrid.AllowUserToAddRows = false;
            this.detailGrid.AllowUserToDeleteRows = false;
            this.detailGrid.AutoShrink = true;
            this.detailGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.detailGrid.BlockSorting = true;
            this.detailGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.detailGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.detailGrid.ColumnHeadersVisible = false;
            this.detailGrid.DefaultGroupCollapsed = false;
            this.detailGrid.DefaultTotalAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.detailGrid.DefaultTotalBackColor = System.Drawing.Color.AliceBlue;
            this.detailGrid.DefaultTotalForeColor = System.Drawing.Color.Red;
            this.detailGrid.DelRowByDelKey = false;
            this.detailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailGrid.EnableEditing = true;
            this.detailGrid.HiddenTotal = false;
            this.detailGrid.Location = new System.Drawing.Point(0, 25);
            this.detailGrid.Name = "detailGrid";
            this.detailGrid.NeedCallComboEvent = true;
            this.detailGrid.NeedCallNumericEvent = true;
            this.detailGrid.ReportHeader = null;
            this.detailGrid.RowHeadersVisible = false;
            this.detailGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.detailGrid.RowTemplate.Height = 16;
            this.detailGrid.RowTemplate.ReadOnly = true;
            this.detailGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.detailGrid.ScrollShow = true;
            this.detailGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.detailGrid.ShowGrid = true;
            this.detailGrid.ShowTotal = false;
            this.detailGrid.Size = new System.Drawing.Size(736, 408);
            this.detailGrid.TabIndex = 1;
            this.detailGrid.ValueDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.detailGrid.ValueDownForeColor = System.Drawing.Color.Black;
            this.detailGrid.ValueNoChangeForeColor = System.Drawing.Color.Black;
            this.detailGrid.ValueUpBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.detailGrid.ValueUpForeColor = System.Drawing.Color.Black;
            
            // 
            // infoPanel
            // 
            this.infoPanel.BorderColor = System.Drawing.Color.Empty;
            this.infoPanel.Controls.Add(this.itemsLookup);
            this.infoPanel.Controls.Add(this.itemLabel);
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoPanel.Location = new System.Drawing.Point(0, 0);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Size = new System.Drawing.Size(736, 25);
            this.infoPanel.TabIndex = 0;
            this.infoPanel.Click += new System.EventHandler(this.DetailViewPanel_Click);
            this.infoPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.DetailViewPanel_Paint);

            // 
            // itemsLookup
            // 
            this.itemsLookup.AddAll = true;
            this.itemsLookup.BackColor = System.Drawing.Color.Transparent;
            this.itemsLookup.Location = new System.Drawing.Point(72, 1);
            this.itemsLookup.LookupButtonVisible = false;
            this.itemsLookup.LookupStyle = LookupStyle.None;
            this.itemsLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.itemsLookup.Name = "itemsLookup";
            this.itemsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.itemsLookup.SelectedItems = "";
            this.itemsLookup.Size = new System.Drawing.Size(175, 23);
            this.itemsLookup.TabIndex = 2;
            this.itemsLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.itemsLookup_SelectedItemsChange);

            // 
            // itemLabel
            // 
            this.itemLabel.AutoSize = true;
            this.itemLabel.Location = new System.Drawing.Point(10, 5);
            this.itemLabel.Name = "singleRadioButton";
            this.itemLabel.Size = new System.Drawing.Size(30, 13);
            this.itemLabel.TabIndex = 1;
            this.itemLabel.Text = "Item:";

            // 
            // DetailViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.detailGrid);
            this.Controls.Add(this.infoPanel);
            this.Name = "DetailViewPanel";
            this.Size = new System.Drawing.Size(736, 433);

            ((System.ComponentModel.ISupportInitialize)(this.detailGrid)).EndInit();
            this.infoPanel.ResumeLayout(false);
            this.infoPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public AdvancedDataGridView DetailGrid
        {
            get { return detailGrid; }
        }

        #region Public property SelectedItem
        public ITableItem SelectedItem
        {
            get
            {
                return currentItem;
            }

            set
            {
                if (value == null)
                {
                    clearDetailedValue();

                    // A null value returns the lookup to its first entry; if that entry is already
                    // selected no change event would fire, so the handler is called directly to
                    // rebuild the state.
                    if (itemsLookup.Combo.Items.Count > 0)
                    {
                        if (itemsLookup.Combo.SelectedIndex == 0)
                        {
                            itemsLookup_SelectedItemsChange(null);
                        }
                        else
                        {
                            itemsLookup.Combo.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    // Marks the change as programmatic so the handler skips SelectedItemChanged
                    // for a selection the caller made itself.
                    this.itemChanging = true;
                    this.itemsLookup.Combo.SelectedItem = value;

                    // With one entry the combo may already hold that item and raise no change, so
                    // the values are refreshed directly.
                    if (itemsLookup.Combo.Items.Count == 1)
                    {
                        updateItem(value);
                    }

                    this.itemChanging = false;
                }
            }
        }
        #endregion

        #region Ctor DetailViewPanel(ITableItem item, AdvancedDataGridView etalonGrid)
        public DetailViewPanel(ITableItem item, AdvancedDataGridView etalonGrid, List<ITableItem> items)
        {
            InitializeComponent();

            this.tableItem = item;
            currentItems = items;

            this.etalonDataGrid = etalonGrid;

            // Reference column i and detail row i describe the same field from here on.
            this.dataGridViewColumnCollection = etalonGrid.Columns;
            AdvancedDataGridViewTextBoxColumn tbc;
            // Builds three columns: Name (index 0) with the field labels, Value (index 1) holding
            // DetailCells, and Total (index 2), hidden until value mode.
            tbc = new AdvancedDataGridViewTextBoxColumn("Name", "Name",
                AdvancedDataGridViewTextBoxColumnSortRule.Text);
            tbc.DefaultCellStyle.BackColor = Color.WhiteSmoke;
            this.detailGrid.Columns.Add(tbc);

            tbc = new AdvancedDataGridViewTextBoxColumn("Value", "Value",
                AdvancedDataGridViewTextBoxColumnSortRule.Text);

            this.detailGrid.Columns.Add(tbc);
            tbc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            tbc = new AdvancedDataGridViewTextBoxColumn("Total", "Total",
               AdvancedDataGridViewTextBoxColumnSortRule.Text);
            this.detailGrid.Columns.Add(tbc);
            tbc.Visible = false;
            tbc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.detailGrid.ShowCellToolTips = false;
            this.detailGrid.RowTemplate.Height = 16;
            this.detailGrid.MultiSelect = true;
            this.detailGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            this.detailGrid.AllowDrop = true;
            this.detailGrid.AutoShrink = true;

            // One row per item field: the label goes in cell 0, cell 1 becomes a DetailCell that
            // asks the reference column for its absolute value and sort rule, and cell 2 takes the
            // reference grid's total colours. An item with five fields gives rows 0 to 4.
            for (int i = 0; i < item.ColumnCount(null); i++)
            {
                detailGrid.Rows.Add(item.GetColumnParams(i, null).Label);
                this.detailGrid.Rows[i].Cells[1] = new DetailCell();
                this.detailGrid.Rows[i].Cells[1].Style.WrapMode = DataGridViewTriState.False;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).getAbsoluteValueHandler = new GetAbsoluteValueHandler(detailViewPanel_getAbsoluteValue);
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).sortRule = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).SortRule;
                this.detailGrid.Rows[i].Cells[2].Style.BackColor = etalonGrid.DefaultTotalBackColor;
                this.detailGrid.Rows[i].Cells[2].Style.ForeColor = etalonGrid.DefaultTotalForeColor;
            }

            // Must run after the rows exist, because it styles each row's Value cell.
            ApplyColumnsProperties();

            this.detailGrid.MouseDragDrop += new MouseEventHandler(detailGrid_MouseDragDrop);
            this.detailGrid.DragEnter += new DragEventHandler(detailGrid_DragEnter);
            this.detailGrid.DragDrop += new DragEventHandler(detailGrid_DragDrop);

            // News items wrap the Value cells of rows 1 to 3 and let rows grow, which needs at
            // least four fields, and they offer no "All" entry.
            if (item is NewsItem)
            {
                this.detailGrid.Rows[1].Cells[1].Style.WrapMode = DataGridViewTriState.True;
                this.detailGrid.Rows[2].Cells[1].Style.WrapMode = DataGridViewTriState.True;
                this.detailGrid.Rows[3].Cells[1].Style.WrapMode = DataGridViewTriState.True;
                this.detailGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                this.itemsLookup.AddAll = false;
                this.itemLabel.Text = "News #:";
            }
            else if (item is PositionItem)
            {
                this.itemLabel.Text = "Position #:";
            }
            else if (item is OrderItem)
            {
                this.itemLabel.Text = "Order #:";
            }
            else if (item is PositionBalance)
            {
                this.itemLabel.Text = "Instrument:";
            }
            else if (item is AccountItem)
            {
                // Account panels pick users from the lookup and turn on the offline marking in
                // UpdateTotal.
                this.itemLabel.Text = "Account:";
                this.itemsLookup.LookupStyle = LookupStyle.Users;
                this.itemsLookup.Combo.UsualBehaviour = true;
                this.needItemListenerSwitch = true;
            }
            else if (item is Infor)
            {
                this.itemLabel.Text = "Instrument:";
                this.itemsLookup.LookupStyle = LookupStyle.Symbols;
                this.itemsLookup.Combo.UsualBehaviour = true;
            }

            // Any selection handler this raises reaches updateItem while refreshDetailsPanel is
            // still true, so no values are filled in during construction.
            UpdateBinding();
            updateTotalVisibility();

            refreshDetailsPanel = false;
        }
        #endregion

        #region Public Method UpdateBinding
        public void UpdateBinding()
        {
            // An empty list leads to no selection that would clear the rows, so they are cleared
            // here.
            if (currentItems.Count == 0)
            {
                clearDetailedValue();
            }
            // Replaces the lookup entries with the current list, then selects the first entry when
            // nothing is selected, which runs the selection handler.
            itemsLookup.AddItemsWithClear(currentItems.ToArray(), false, null);
            if (itemsLookup.Combo.SelectedIndex < 0 && itemsLookup.Combo.Items.Count > 0)
            {
                itemsLookup.Combo.SelectedIndex = 0;
            }
        }
        #endregion

        #region Public method ApplyColumnsProperties
        /// <summary>
        /// Copies the grid-wide fonts and colours, then each row's DetailCell settings from the
        /// reference column with the same index; it also runs when the info strip is clicked,
        /// picking up later style changes in the reference grid.
        /// </summary>
        public void ApplyColumnsProperties()
        {
            this.detailGrid.Font = this.etalonDataGrid.Font;
            this.detailGrid.DefaultCellStyle.Font = this.etalonDataGrid.DefaultCellStyle.Font;
            this.detailGrid.DefaultCellStyle.BackColor = etalonDataGrid.DefaultCellStyle.BackColor;
            this.detailGrid.DefaultCellStyle.ForeColor = etalonDataGrid.DefaultCellStyle.ForeColor;
            this.detailGrid.GridColor = etalonDataGrid.GridColor;
            this.detailGrid.DefaultCellStyle.SelectionBackColor = etalonDataGrid.DefaultCellStyle.SelectionBackColor;
            this.detailGrid.DefaultCellStyle.SelectionForeColor = etalonDataGrid.DefaultCellStyle.SelectionForeColor;
            this.detailGrid.BackgroundColor = etalonDataGrid.BackgroundColor;
            this.detailGrid.ValueDownBackColor = etalonDataGrid.ValueDownBackColor;
            this.detailGrid.ValueUpBackColor = etalonDataGrid.ValueUpBackColor;

            for (int i = 0; i < dataGridViewColumnCollection.Count; i++)
            {
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).colorMode = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).ColouringMode;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).FormatPrice = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).FormatPrice;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).SignificantValueBrush = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).SignificantValueBrush;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).SignificantValueFont = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).SignificantValueFont;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).viewMode = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).ViewMode;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).BarType = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).BarType;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).BarTypeRelativeValue = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).BarTypeRelativeValue;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).BarTypeRelativeColumn = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).BarTypeRelativeColumn;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Style.Font = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).DefaultCellStyle.Font;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Style.BackColor = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).DefaultCellStyle.BackColor;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Style.ForeColor = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).DefaultCellStyle.ForeColor;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Style.SelectionBackColor = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).DefaultCellStyle.SelectionBackColor;
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Style.SelectionForeColor = ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).DefaultCellStyle.SelectionForeColor;
            }

            // Row visibility depends on the reference columns' Hidden, Visible and ShowTotal
            // flags, so it is recomputed with the styles.
            updateTotalVisibility();
        }
        #endregion

        #region Public method UpdateTotal
        /// <summary>
        /// Copies total cell i into the Total cell of row i, so the total row may not have more
        /// cells than the grid has rows; blank totals lose their highlight colour.
        /// </summary>
        public void UpdateTotal(TotalDataGridViewRow total)
        {
            if (total == null)
            {
                return;
            }

            for (int i = 0; i < total.Cells.Count; i++)
            {
                this.detailGrid.Rows[i].Cells[2].Value = total.Cells[i].Value;

                if (this.detailGrid.Rows[i].Cells[2].Value == null ||
                    this.detailGrid.Rows[i].Cells[2].Value.ToString() == "")
                {
                    this.detailGrid.Rows[i].Cells[2].Style.BackColor = Color.Empty;
                }
            }

            // For account panels, a disconnection marks every listed user offline once; the latch
            // stops a repeat on each later total until the connection returns.
            if (needItemListenerSwitch)
            {
                if (BaseApplication.App.ConnectionList.Disconnected)
                {
                    if (!userOnline)
                    {
                        // The loop casts every list element to AccountItem, which holds only for
                        // account panels.
                        foreach (AccountItem user in currentItems)
                        {
                            if (user.User != null)
                                user.User.Status = UserStatus.Offline;
                        }

                        userOnline = true;
                    }
                }
                else
                {
                    userOnline = false;
                }
            }
        }
        #endregion

        #region Private method updateTotalVisibility
        /// <summary>
        /// Value mode shows Total and hides Value. A row is visible when its reference column is
        /// neither Hidden nor invisible, and in value mode also has ShowTotal; a visible column
        /// with ShowTotal false shows its row normally but hides it while "All" is selected.
        /// </summary>
        private void updateTotalVisibility()
        {
            this.detailGrid.Columns[2].Visible = valueMode;
            this.detailGrid.Columns[1].Visible = !valueMode;

            if (valueMode)
            {
                for (int i = 0; i < dataGridViewColumnCollection.Count; i++)
                {
                    if (!((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).Hidden &&
                        ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).Visible &&
                        ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).ShowTotal)
                    {
                        this.detailGrid.Rows[i].Visible = true;
                    }
                    else
                    {
                        this.detailGrid.Rows[i].Visible = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < dataGridViewColumnCollection.Count; i++)
                {
                    if (!((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).Hidden &&
                        ((AdvancedDataGridViewTextBoxColumn)dataGridViewColumnCollection[i]).Visible)
                    {
                        this.detailGrid.Rows[i].Visible = true;
                    }
                    else
                    {
                        this.detailGrid.Rows[i].Visible = false;
                    }
                }
            }

            // Visible rows changed, so header and row heights are recalculated.
            this.detailGrid.AutoResizeColumnHeadersHeight();
            this.detailGrid.RecalcRowsHeight();
        }
        #endregion

        #region Public method FillAction_ItemRefilled
        /// <summary>
        /// The index names a reference-grid column, which is also the row here, so the colour lands
        /// on that field's Value cell.
        /// </summary>
        public void FillAction_ItemRefilled(Color color, int columnIndex)
        {
            this.detailGrid[1, columnIndex].Style.BackColor = color;
        }
        #endregion

        #region Public method UpdateStyle
        public void UpdateStyle(DataGridViewRow row)
        {
        }
        #endregion

        #region Private method clearDetailedValue
        /// <summary>
        /// Empties the label and value of each Value cell; Total cells are left as they are.
        /// </summary>
        private void clearDetailedValue()
        {
            for (int i = 0; i < this.detailGrid.Rows.Count; i++)
            {
                ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Label = "";
                this.detailGrid.Rows[i].Cells[1].Value = null;
            }
        }
        #endregion

        #region Private methos detailViewPanel_getAbsoluteValue
        /// <summary>
        /// Callback for DetailCells: returns the AbsoluteValue of the reference column at the given
        /// index.
        /// </summary>
        private double detailViewPanel_getAbsoluteValue(int index)
        {
            return ((AdvancedDataGridViewTextBoxColumn)this.dataGridViewColumnCollection[index]).AbsoluteValue;
        }
        #endregion

        #region Private method DetailViewPanel_Paint
        private void DetailViewPanel_Paint(object sender, PaintEventArgs e)
        {
        }
        #endregion

        #region Private method detailGrid_DragDrop
        /// <summary>
        /// Takes the first element of an object[] payload that is an ITableItem of exactly the
        /// prototype's runtime type and selects the lookup entry with the same text. If several
        /// entries share that text the last one wins, and later elements are ignored even when none
        /// matched.
        /// </summary>
        private void detailGrid_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(object[])))
            {
                object[] values = (object[])e.Data.GetData(typeof(object[]));

                if (values != null)
                {
                    ITableItem itm = null;

                    foreach (object val in values)
                    {
                        itm = val as ITableItem;

                        if (itm != null && this.tableItem.GetType() == val.GetType())
                        {
                            for (int i = 0; i < this.itemsLookup.Combo.Items.Count; i++)
                            {
                                if (this.itemsLookup.Combo.Items[i].ToString() == val.ToString())
                                {
                                    this.itemsLookup.Combo.SelectedIndex = i;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Private method detailGrid_DragEnter
        /// <summary>
        /// Offers Copy only when some element of the payload has the prototype's exact type, so
        /// other drags show no drop effect.
        /// </summary>
        private void detailGrid_DragEnter(object sender, DragEventArgs e)
        {
            object[] values = null;

            if (e.Data.GetDataPresent(typeof(object[])))
            {
                values = (object[])e.Data.GetData(typeof(object[]));
            }

            ITableItem itm = null;

            if (values != null)
            {
                foreach (object val in values)
                {
                    itm = val as ITableItem;

                    if (itm != null && this.tableItem.GetType() == val.GetType())
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }

            e.Effect = DragDropEffects.None;
        }
        #endregion

        #region Private method details_MouseDragDrop
        /// <summary>
        /// Drags the shown item wrapped in an object[], the shape DragEnter and DragDrop accept, so
        /// panels for the same item type can pass items between them; nothing is dragged while no
        /// item is shown.
        /// </summary>
        private void detailGrid_MouseDragDrop(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.None)
            {
                if (this.currentItem == null)
                {
                    return;
                }

                object[] objArray = new object[] { currentItem };
                this.detailGrid.DoDragDrop(objArray, DragDropEffects.Copy);
            }
        }
        #endregion

        #region Public method updateItem
        /// <summary>
        /// Does nothing for a null item, during construction or with no rows.
        /// </summary>
        public void updateItem(ITableItem item)
        {
            if (item == null)
            {
                return;
            }

            if (this.refreshDetailsPanel)
            {
                return;
            }

            if (this.detailGrid.Rows.Count == 0)
            {
                return;
            }

            object val = null;

            {
                object label;

                // Fills the label and value of each field's Value cell. Int, double and long
                // values become float so numeric cells get one type: an int 42 is stored as 42f,
                // while strings and null are stored unchanged.
                for (int i = 0; i < item.ColumnCount(null); i++)
                {
                    ((DetailCell)this.detailGrid.Rows[i].Cells[1]).Label = item.getColumnLabel(i, null, out label);
                    val = item.getValue(i, null);

                    if (val is float)
                    {
                        this.detailGrid.Rows[i].Cells[1].Value = val;
                    }
                    else if (val is int)
                    {
                        this.detailGrid.Rows[i].Cells[1].Value = (float)(int)val;
                    }
                    else if (val is double)
                    {
                        this.detailGrid.Rows[i].Cells[1].Value = (float)(double)val;
                    }
                    else if (val is long)
                    {
                        this.detailGrid.Rows[i].Cells[1].Value = (float)(long)val;
                    }
                    else
                    {
                        this.detailGrid.Rows[i].Cells[1].Value = val;
                    }
                }
            }
        }
        #endregion

        #region Public method SetAccount
        /// <summary>
        /// Selects the first entry whose text equals the given name and leaves the selection alone
        /// when none matches; itemChanging keeps SelectedItemChanged from firing.
        /// </summary>
        public void SetAccount(string user)
        {
            this.itemChanging = true;

            for (int i = 0; i < itemsLookup.Combo.Items.Count; i++)
            {
                if (itemsLookup.Combo.Items[i].ToString() == user)
                {
                    itemsLookup.Combo.SelectedIndex = i;
                    break;
                }
            }

            this.itemChanging = false;
        }
        #endregion

        #region Private method itemsLookup_SelectedItemsChange
        /// <summary>
        /// Order matters: clear the rows, stop listening to the old item before replacing it,
        /// switch mode on the "All" text, listen to and show the new item, then notify.
        /// </summary>
        private void itemsLookup_SelectedItemsChange(string selectedItems)
        {
            clearDetailedValue();

            if (this.currentItem != null)
            {
                this.currentItem.removeItemListener(this);
            }

            this.currentItem = itemsLookup.Combo.SelectedItem as ITableItem;

            // Going from "All" to a single item, for example, sets valueMode to false and shows
            // the Value column again before its values are filled.
            if (itemsLookup.Combo.SelectedItem.ToString() == "All")
            {
                if (!this.valueMode)
                {
                    this.valueMode = true;
                    updateTotalVisibility();
                }
            }
            else if (this.valueMode)
            {
                this.valueMode = false;
                updateTotalVisibility();
            }

            if (this.currentItem != null)
            {
                this.currentItem.addItemListener(this);
            }

            if (this.currentItem != null)
            {
                updateItem(this.currentItem);
            }

            // Subscribers hear only user-made selections of a single item, never programmatic
            // changes or the "All" entry.
            if (itemChangedHandler != null)
            {
                if (!itemChanging)
                {
                    if (!valueMode)
                    {
                        itemChangedHandler(this.currentItem);
                    }
                }
            }
        }
        #endregion

        #region Private method DetailViewPanel_Click
        /// <summary>
        /// Clicking the info strip reapplies the reference grid's styles.
        /// </summary>
        private void DetailViewPanel_Click(object sender, EventArgs e)
        {
            ApplyColumnsProperties();
        }
        #endregion

        #region event SelectedItemChangedHandler
        /// <summary>
        /// Custom accessors keep subscribers in itemChangedHandler so the selection handler can
        /// check for null and invoke it directly.
        /// </summary>
        public event SelectedItemChangedHandler SelectedItemChanged
        {
            add { itemChangedHandler += value; }
            remove { itemChangedHandler -= value; }
        }
        #endregion
    }

    #region class AdvancedBaloonTip
    /// <summary>
    /// Borderless topmost popup set near the bottom-right of the main window, showing a bold header
    /// over one line per message.
    /// </summary>
    public class AdvancedBaloonTip : System.Windows.Forms.Form
    {
        #region constants
        private const Int32 WS_EX_TOOLWINDOW = 0x00000080;
        private const Int32 WS_EX_NOACTIVATE = 0x08000000;
        private const int SW_SHOWNA = 8;
        private const int SW_SHOWNOACTIVATE = 132;
        private const int HWND_TOP = -1;

        #region Static methods
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWnd, IntPtr hWndParent);
        #endregion Static methods
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion

        #region set parent of balloon
        public string header = "";
        public bool visible;
        /// <summary>
        /// Every line shown since the balloon opened; it is never cleared, so the balloon grows by
        /// 20 pixels per line until closed.
        /// </summary>
        private List<string> texts = new List<string>();
        private StringFormat sf;
        /// <summary>
        /// One-shot auto-close timer; replaced each time a line is added.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// Shared by every balloon; the header uses a bold copy of it.
        /// </summary>
        private static Font f = new Font("Arial", 11, GraphicsUnit.Pixel);

        public AdvancedBaloonTip()
        {
            InitializeComponent();

            sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            // Start the timer
            timer = new System.Threading.Timer(new System.Threading.TimerCallback(timer_Tick));
            // Due time 5000 ms with period -1 fires once.
            timer.Change(5000, -1);
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so the call is reposted to the UI thread
        /// before the timer is disposed and the form closed.
        /// </summary>
        void timer_Tick(object state)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((System.Threading.TimerCallback)timer_Tick, new object[] { state });
            }
            else
            {
                timer_Tick();
                this.Close();
            }
        }

        /// <summary>
        /// Stops and disposes the current timer and nulls it, so repeat calls do nothing.
        /// </summary>
        private void timer_Tick()
        {
            if (timer != null)
            {
                timer.Change(-1, -1);
                timer.Dispose();
                timer = null;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams p = base.CreateParams;

                // Tool window, not activated, topmost
                p.ExStyle |= 0x08000000 | 0x00000080 | 0x00000008;
                // No parent window, so the balloon is an unowned top-level window.
                p.Parent = IntPtr.Zero;

                return (p);
            }
        }

        /// <summary>
        /// Restarts the five-second countdown, so each new line extends the balloon's life, then
        /// adds the line, resizes, repositions and repaints.
        /// </summary>
        private void ShowTip(string text)
        {
            timer_Tick();
            timer = new System.Threading.Timer(new System.Threading.TimerCallback(timer_Tick));
            timer.Change(5000, -1);
            texts.Add(text);
            ClacSize();

            this.Refresh();
        }

        /// <summary>
        /// Detaches the window from any parent and shows it through the user32 call.
        /// </summary>
        public void ShowFloating()
        {
            if (this.Handle == IntPtr.Zero)
            {
                this.CreateControl();
            }

            try
            {
                SetParent(this.Handle, IntPtr.Zero);
                ShowWindow(this.Handle, 1);
            }
            catch (EntryPointNotFoundException)
            {
                // Mono's user32 has neither call: the form shows itself, taking the focus, since while a
                // dialog is modal Mono closes no form but the active one and its timer's close would be lost.
                this.Show();
            }
        }

        // static members
        static AdvancedBaloonTip myTip = null;

        /// <summary>
        /// Only one balloon exists at a time: calls while it is open add a line to it, and
        /// FormClosed clears the static so the next call creates a new one. Three calls within five
        /// seconds give one balloon of three lines, (3 + 1) * 20 + 8 = 88 pixels high.
        /// </summary>
        public static void ShowToolTip(string text, string header)
        {
            if (myTip == null)
            {
                myTip = new AdvancedBaloonTip();
                myTip.ShowTip(text);
                myTip.header = header;
                myTip.FormClosed += new FormClosedEventHandler(myTip_FormClosed);
                myTip.ShowFloating();
            }
            else
            {
                myTip.ShowTip(text);
            }
        }

        #region event FormClosedEventHandler myTip_FormClosed
        static void myTip_FormClosed(object sender, FormClosedEventArgs e)
        {
            myTip = null;
        }
        #endregion

        #region Private method OnMouseDown
        /// <summary>
        /// Any click dismisses the balloon, stopping the timer first so it does not close the form
        /// a second time.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            timer_Tick();
            this.Close();
        }
        #endregion

        #region Private method ClacSize
        /// <summary>
        /// Width is the widest of the bold header and every line, plus 30 pixels: a header of 120
        /// and lines of 80 and 150 give 180. Height is one header row plus 20 pixels per line plus
        /// 8, so two lines give 68.
        /// </summary>
        private void ClacSize()
        {
            Graphics g = Graphics.FromHwnd(this.Handle);
            int w, ww;
            int maxw = 0;
            SizeF sf = g.MeasureString(header, new Font(f, FontStyle.Bold));
            maxw = (int)(sf.Width + 30);

            for (int i = 0; i < texts.Count; i++)
            {
                ww = (int)(g.MeasureString(texts[i], f).Width + 30);

                if (ww > maxw)
                    maxw = ww;
            }
            this.Width = maxw;
            this.Height = (texts.Count + 1) * 20 + 8;
            // Places the balloon 10 pixels in from the main window's right and bottom edges,
            // lifted by the status bar height when that bar is visible.
            this.Left = com.bravoro.zendetro.gui.NetTrader.getInstance().Left + com.bravoro.zendetro.gui.NetTrader.getInstance().Width - this.Width - 10;
            this.Top = com.bravoro.zendetro.gui.NetTrader.getInstance().Top + com.bravoro.zendetro.gui.NetTrader.getInstance().Height - this.Height - 10 - (!com.bravoro.zendetro.gui.NetTrader.getInstance().StatusBarVisible ? 0 : com.bravoro.zendetro.gui.NetTrader.getInstance().StatusBar.Height);
        }
        #endregion

        #region Private method OnPaintBackground
        /// <summary>
        /// Fills the whole client area with red, the form's TransparencyKey, so anything outside
        /// the rounded outline drawn next becomes see-through.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Drawing2D.GraphicsPath gdp = new System.Drawing.Drawing2D.GraphicsPath();
            e.Graphics.FillRectangle(Brushes.Red, this.ClientRectangle);

            Rectangle r = ClientRectangle;
            // Shrinks by one pixel so the outline's right and bottom edges fall inside the client
            // area.
            r.Width -= 1;
            r.Height -= 1;

            // Corner radius in pixels; each arc is drawn in a square of twice this size.
            int radius = 5;

            gdp.AddArc(r.Width - radius * 2, 0, radius * 2, radius * 2, 270, 90);
            gdp.AddLine(r.Width, radius, r.Width, r.Height - radius);
            gdp.AddArc(r.Width - radius * 2, r.Height - radius * 2, radius * 2, radius * 2, 0, 90);
            gdp.AddLine(10, r.Height, r.Width - radius, r.Height);
            gdp.AddArc(0, r.Height - radius * 2, radius * 2, radius * 2, -270, 90);
            gdp.AddLine(0, radius, 0, r.Height - radius);
            gdp.AddArc(0, 0, radius * 2, radius * 2, -180, 90);
            gdp.AddLine(radius, 0, r.Width - radius, 0);

            gdp.CloseFigure();
            Region r1 = new Region(gdp);
            e.Graphics.FillRegion(new SolidBrush(Color.FromArgb(255, 255, 225)), r1);
            e.Graphics.DrawPath(Pens.DimGray, gdp);

            // The header starts at x = 30, to the right of the 17-pixel icon placed at (9, 7).
            Rectangle textRect = r;
            textRect.Height = 28;
            textRect.Y += 2;
            textRect.X = 30;
            textRect.Width -= 25;

            e.Graphics.DrawString(header, new Font(f, FontStyle.Bold), Brushes.Black, textRect, sf);

            // Message lines start at y = 25, below the header, each in a 20-pixel band matching
            // the height ClacSize allows.
            textRect = r;
            textRect.X = 8;
            textRect.Width -= 9;
            textRect.Height = 20;
            textRect.Y = 25;

            for (int i = 0; i < texts.Count; i++)
            {
                e.Graphics.DrawString(texts[i], f, Brushes.Black, textRect, sf);
                textRect.Y += 20;
            }
        }
        #endregion
        #endregion set parent of balloon

        #region Clean resources
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Required designer variable.
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox12;

        #endregion

        #region Required method for Designer support - do not modify
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedBaloonTip));
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox12
            // 
            this.pictureBox12.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox12.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox12.Image")));
            this.pictureBox12.Location = new System.Drawing.Point(9, 7);
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.Size = new System.Drawing.Size(17, 17);
            this.pictureBox12.TabIndex = 26;
            this.pictureBox12.TabStop = false;
            // 
            // AdvancedBaloonTip
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ClientSize = new System.Drawing.Size(225, 49);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox12);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AdvancedToolTip";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AdvancedToolTip";
            this.TransparencyKey = System.Drawing.Color.Red;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion
}
