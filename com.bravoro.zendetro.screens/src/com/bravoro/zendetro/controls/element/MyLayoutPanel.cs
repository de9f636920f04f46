/*
 * Arranges child controls, mostly Cell instances, in a scrolling grid of equal-sized cells that
 * fill rows left to right and wrap downward within the panel's width. Cells arrive through
 * AddControl, or through a left click on the background when AllowAddCells is set. Either way each
 * cell goes to the running next position, is hooked to the panel's handlers and marks the layout
 * as stale. UpdateLayout later moves every cell into place. When GroupedIndex names a column,
 * cells are sorted by that column's label and laid out in sections under painted group headers.
 * The selection list, the cell being edited and the fonts map taken from a resized cell are shared
 * state that the event handlers and layout passes read and change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.element
{
    public class MyLayoutPanel : Panel
    {
        /// <summary>
        /// The cell currently in edit mode. EndEditing closes it, and RemoveControl and
        /// c_RemoveItem clear it when that cell leaves the panel.
        /// </summary>
        Cell edittingCell = null;

        /// <summary>
        /// Every cell is forced to this size during layout. In automatic layout, finishing a resize
        /// of one cell replaces it with that cell's size.
        /// </summary>
        private Size _cellSize = new Size(180, 140);
        public Size CellSize 
        {
            get
            {
                return _cellSize;
            }
            set
            {
                _cellSize = value;
            }
        }
        private Padding _cellPadding = new Padding(2);
        public Padding CellPadding 
        {
            get
            {
                return _cellPadding;
            }
            set
            {
                _cellPadding = value;
            }
        }
        /// <summary>
        /// Slot where GetNextCellLocation puts the next added cell. It is stored without the scroll
        /// offset and the offset is added back when a location is handed out.
        /// </summary>
        private Point _nextCellPos = new Point(2, 2);
        /// <summary>
        /// Layout order: index order is the order cells are placed in. SwapCell and the grouping
        /// sort reorder it, and it can hold cells not yet in Controls while grouped adding is on.
        /// </summary>
        public List<Control> cells = new List<Control>();

        private bool _automaticLayout = true;
        /// <summary>
        /// Turning automatic layout on or off sets every cell's AllowMoving to the opposite value,
        /// so cells can be dragged only in manual mode. Switching it on forces a full relayout.
        /// </summary>
        public bool AutomaticLayout
        {
            get
            {
                return _automaticLayout;
            }
            set
            {
                _automaticLayout = value;

                for (int i = 0; i < cells.Count; i++)
                {
                    (cells[i] as Cell).AllowMoving = !value;
                }
                if (value)
                {
                    needUpdate = true;
                    UpdateLayout();
                }
            }
        }

        public bool AllowAddCells = false;
        /// <summary>
        /// Set after a removal so the next UpdateLayout moves cells without hiding the panel. That
        /// pass clears it.
        /// </summary>
        private bool needCheckVisibility = false;
        /// <summary>
        /// While true, UpdateLayout returns at once. UpdateLayout raises it around its own
        /// ResumeLayout so that a layout pass re-entered from there does nothing.
        /// </summary>
        public bool StopLayout = false;

        /// <summary>
        /// While true, AddControl parks new controls in addingCells instead of Controls. Turning
        /// GroupedAddingRowMode off adds them all in one call.
        /// </summary>
        public bool groupedAddingRowMode = false;
        List<Control> addingCells = new List<Control>();

        public MyLayoutPanel()
        {
            Init();
        }

        public void Init()
        {
            cells.Clear();
            _nextCellPos = new Point(2, 2);
        }

        /// <summary>
        /// Type created by OnMouseDown for a user-added cell. It must derive from Cell and have a
        /// constructor taking one argument, which is passed null.
        /// </summary>
        private Type _cellClass = typeof(com.bravoro.zendetro.gui.element.DefaultCell);
        public Type CellClass 
        {
            get
            {
                return _cellClass;
            } 
            set
            {
                _cellClass = value;
            }
        }

        /// <summary>
        /// The selected cells in the order they were selected. The first one supplies SelectedItem,
        /// and in manual layout the others take the size of whichever one finishes a resize.
        /// </summary>
        private List<Cell> _CellToPaintSize = new List<Cell>(5);

        /// <summary>
        /// Headers computed by doUpdateWithMasks and drawn by OnPaint. An ungrouped layout pass
        /// empties it.
        /// </summary>
        private List<GroupHeader> headers = new List<GroupHeader>();

        /// <summary>
        /// Vertical space reserved above each group's first row. The header's underline is drawn on
        /// its last pixel row.
        /// </summary>
        int groupHeaderHeight = 30;

        int groupIndex = -1;
        /// <summary>
        /// Column index used for grouping, or -1 for none. A change ends editing and requests a
        /// sort. Assigning AutomaticLayout then runs the relayout at once, even if the panel was in
        /// manual mode.
        /// </summary>
        public int GroupedIndex
        {
            set
            {
                if (groupIndex != value)
                {
                    EndEditing();
                    groupIndex = value;
                    needSort = true;
                    needUpdate = true;
                    AutomaticLayout = true;
                }
            }
            get
            {
                return groupIndex;
            }
        }

        public void EndEditing()
        {
            if (edittingCell != null)
            {
                edittingCell.EndEditMode(false);
                edittingCell = null;
            }
        }

        /// <summary>
        /// Forces UpdateLayout to place every cell instead of stopping at the first wrapped row it
        /// finds already in place.
        /// </summary>
        bool needUpdate = false;

        /// <summary>
        /// Places cells in list order with scrolled coordinates, starting a new row when the next
        /// cell would cross the client width. Example with width 400, cells 180 wide and padding 2:
        /// x = 2, then 186 (right edge 366 fits), then 370 would end at 550 and wraps to x 2, y
        /// 146. The check skips i == 0, so a cell wider than the panel still sits on the first row.
        /// Grouped panels go through doUpdateWithMasks instead.
        /// </summary>
        public void UpdateLayout()
        {
            if (!AutomaticLayout || StopLayout)
                return;
            if (groupIndex != -1)
            {
                doUpdateWithMasks();
                return;
            }
            if (headers.Count > 0)
                doClear();
            if (cells.Count <= 0)
                return;
            // Set when cells have to move. The panel is hidden so intermediate positions are not
            // drawn, and it is shown again after ResumeLayout.
            bool needHide = false;
            SuspendLayout();
            int nextLeft = this.CellPadding.Left + AutoScrollPosition.X;
            int nextTop = this.CellPadding.Top + AutoScrollPosition.Y;
            int i;
            for (i = 0; i < cells.Count; i++)
            {
                // A cell whose size differs also gets the fonts map kept in masks, which is the
                // map from the last cell resized in automatic layout.
                if (cells[i].Size != this.CellSize)
                {
                    ((Cell)cells[i]).SetFonts(masks);
                    this.cells[i].Size = this.CellSize;
                }
                if (nextLeft + this.CellSize.Width > this.ClientRectangle.Width && i > 0)
                {
                    nextTop += this.CellSize.Height + this.CellPadding.Top + this.CellPadding.Bottom;
                    nextLeft = this.CellPadding.Left;
                    if (!needHide)
                    {
                        // On a wrap, if the row is already in place and no update is pending,
                        // the rest is assumed correct and layout stops early.
                        if (cells[i].Location.X == nextLeft && cells[i].Location.Y == nextTop)
                        {
                            if (!needUpdate)
                            {
                                this.ResumeLayout();
                                return;
                            }
                        }
                        else if (!needCheckVisibility)
                        {
                            needHide = true;
                            Visible = false;
                        }
                    }
                }
                if (i < cells.Count)
                {
                    cells[i].Location = new Point(nextLeft, nextTop);
                    nextLeft += this.CellSize.Width + this.CellPadding.Left + this.CellPadding.Right;
                }
            }
            // Remembers where the next appended cell would go, without the scroll offset, so
            // GetNextCellLocation continues after the last placed cell.
            this._nextCellPos.X = nextLeft - AutoScrollPosition.X;
            this._nextCellPos.Y = nextTop - AutoScrollPosition.Y;
            StopLayout = true;
            ResumeLayout(true);
            StopLayout = false;

            if (needHide)
                Visible = true;

            if (needUpdate)
                needUpdate = false;
            if (needCheckVisibility)
                needCheckVisibility = false;
        }

        /// <summary>
        /// Ends editing unless the resize happens while OnMouseDown is adding a new cell
        /// (dontOnResize). It then relays the cells so rows rewrap to the new width.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            if (!dontOnResize)
                EndEditing();

            if (AutomaticLayout)
                UpdateLayout();
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Wraps against the panel's Width and returns scrolled coordinates. Then it advances by
        /// one cell plus horizontal padding. Example: from (2,2) with 180-wide cells and padding 2
        /// it returns (2,2) and leaves X at 186.
        /// </summary>
        private Point GetNextCellLocation()
        {
            if (_nextCellPos.X + this.CellSize.Width > this.Width)
            {
                this._nextCellPos.Y += this.CellSize.Height + this.CellPadding.Top + this.CellPadding.Bottom;
                this._nextCellPos.X = this.CellPadding.Left;
            }
            Point res = new Point(this._nextCellPos.X + AutoScrollPosition.X, this._nextCellPos.Y + AutoScrollPosition.Y);
            this._nextCellPos.X += this.CellSize.Width + this.CellPadding.Left + this.CellPadding.Right;
            return res;
        }

        /// <summary>
        /// Switching to false pushes all parked controls into Controls with one AddRange and
        /// empties the list. Switching to true only sets the flag.
        /// </summary>
        public bool GroupedAddingRowMode
        {
            get
            {
                return groupedAddingRowMode;
            }
            set
            {
                if (value == false)
                {
                    Controls.AddRange(addingCells.ToArray());
                    addingCells.Clear();
                }
                groupedAddingRowMode = value;
            }
        }

        bool needSort = false;

        public delegate void ItemActionHandler(com.bravoro.zendetro.gui.element.ITableItem item);

        /// <summary>
        /// Sizes the control and puts it at the next free slot. It always adds the control to
        /// cells, even when parked, and hooks the cell events. It only marks the layout for sorting
        /// and updating; the next UpdateLayout moves it.
        /// </summary>
        public void AddControl(Control control)
        {
            control.Size = CellSize;
            control.Location = GetNextCellLocation();
            if (groupedAddingRowMode == true)
            {
                addingCells.Add(control);
            }
            else
            {
                this.Controls.Add(control);
            }
            cells.Add(control);

            Cell c = control as Cell;
            if (c != null)
            {
                c.SwapCells += new Cell.SwapCellHandler(SwapCell);
                c.ResizeEnd += new EventHandler(ResizeCompleted);
                c.ResizeBegin += new EventHandler(ResizeBegin);
                c.AllowMoving = !this.AutomaticLayout;
                c.RemoveItem += new Cell.RemoveCellHandler(c_RemoveItem);
                c.AllowDragDrop += new Cell.AllowDragDropHandler(Cell_AllowDragDrop);
                c.iAmSelected += new Cell.SelectCellHandler(Cell_Selected);
                c.CellBeginEdit += new Cell.CellBeginEditHandler(Cell_BeginEdit);
                c.DragDropForPanel += new Cell.DragDropForPanelHandler(Cell_InternalDragDrop);
                c.DragDropForPanelEnter += new Cell.DragDropForPanelHandler(Cell_InternalDragDropEnter);
            }

            needSort = true;
            needUpdate = true;
        }

        void Cell_InternalDragDropEnter(DragEventArgs obj)
        {
            this.OnDragEnter(obj);
        }

        void Cell_InternalDragDrop(DragEventArgs obj)
        {
            this.OnDragDrop(obj);
        }

        /// <summary>
        /// Undoes AddControl. Delegates built from the same method on the same panel match the ones
        /// added, so each handler is detached. The cell also leaves the selection and the editing
        /// slot, and the control is disposed. Repositioning waits for the next UpdateLayout, which
        /// then keeps the panel visible.
        /// </summary>
        public void RemoveControl(Control control)
        {
            this.Controls.Remove(control);
            cells.Remove(control);

            Cell c = control as Cell;
            if (c != null)
            {
                c.SwapCells -= new Cell.SwapCellHandler(SwapCell);
                c.ResizeEnd -= new EventHandler(ResizeCompleted);
                c.ResizeBegin -= new EventHandler(ResizeBegin);
                c.RemoveItem -= new Cell.RemoveCellHandler(c_RemoveItem);
                c.AllowDragDrop -= new Cell.AllowDragDropHandler(Cell_AllowDragDrop);
                c.iAmSelected -= new Cell.SelectCellHandler(Cell_Selected);
                c.CellBeginEdit -= new Cell.CellBeginEditHandler(Cell_BeginEdit);
                c.DragDropForPanel -= new Cell.DragDropForPanelHandler(Cell_InternalDragDrop);
                c.DragDropForPanelEnter -= new Cell.DragDropForPanelHandler(Cell_InternalDragDropEnter);
                _CellToPaintSize.Remove(c);
                if (edittingCell == c)
                    edittingCell = null;
            }
            control.Dispose();

            needUpdate = true;
            needCheckVisibility = true;
        }

        /// <summary>
        /// A cell with no Item, such as a new cell that never created one, is taken out of the
        /// panel and the layout here. A cell with an Item is only reported through RemoveItem so
        /// the owner can delete the item.
        /// </summary>
        void c_RemoveItem(Cell _sender)
        {
            if (_sender.Item == null)
            {
                edittingCell = null;
                this.Focus();
                this.Controls.Remove(_sender);
                cells.Remove(_sender);
                needUpdate = true;
                UpdateLayout();
            }
            else
            {
                if (RemoveItem != null)
                    RemoveItem(_sender.Item);
            }
        }

        /// <summary>
        /// Exchanges the two cells in cells and on screen. Example: [A,B,C,D] with B and D.
        /// Removing both leaves [A,C]. Inserting B at 3-1=2 gives [A,C,B], and inserting D at 1
        /// gives [A,D,C,B]. The i2-1 offsets the shift caused by removing the earlier cell.
        /// </summary>
        void SwapCell(Cell _sender, Cell a)
        {
            if (_sender == a)
                return;

            int i1 = cells.IndexOf(_sender);
            int i2 = cells.IndexOf(a);
            if (i1 < 0 || i2 < 0 || i1 == i2)
                return;
            if (i1 < i2)
            {
                cells.Remove(_sender);
                cells.Remove(a);
                cells.Insert(i2 - 1, _sender);
                cells.Insert(i1, a);
            }
            else
            {
                cells.Remove(_sender);
                cells.Remove(a);
                cells.Insert(i2, _sender);
                cells.Insert(i1, a);
            }

            this.SuspendLayout();
            Point location = _sender.Location;
            _sender.Location = a.Location;
            a.Location = location;
            this.ResumeLayout();
        }

        bool dontOnResize = false;

        /// <summary>
        /// In automatic layout the resized cell's size becomes CellSize for all cells, and its
        /// fonts are kept in masks for the cells UpdateLayout resizes. In manual layout, when more
        /// than one cell is selected, the other selected cells copy its size.
        /// </summary>
        void ResizeCompleted(object _sender, EventArgs a)
        {
            EndEditing();
            if (AutomaticLayout)
            {
                Control c = _sender as Control;
                if (c != null)
                {
                    CellSize = new Size(c.Width, c.Height);
                }
                needUpdate = true;
                masks = (_sender as Cell).GetFonts();
                UpdateLayout();
            }
            else
            {
                Cell c = _sender as Cell;
                if (c != null && _CellToPaintSize.Count > 1)
                {
                    for (int i = 0; i < _CellToPaintSize.Count; i++)
                    {
                        if (_CellToPaintSize[i] != c)
                            _CellToPaintSize[i].Size = new Size(c.Width, c.Height);
                    }
                }
            }
        }

        void ResizeBegin(object _sender, EventArgs a)
        {
            EndEditing();
        }

        /// <summary>
        /// Without grouping any drop is allowed. With grouping, only cells whose labels in the
        /// grouped column are equal may trade places, so dragging never moves a cell into another
        /// group.
        /// </summary>
        bool Cell_AllowDragDrop(Cell _sender, Cell a)
        {
            if (groupIndex == -1)
                return true;

            object val;
            string res;
            res = _sender.Item.getColumnLabel(groupIndex, null, out val);
            string res2 = a.Item.getColumnLabel(groupIndex, null, out val);
            if (res == res2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only a bare Ctrl modifier keeps the current selection; Ctrl with another modifier clears
        /// it like a plain click.
        /// </summary>
        void Cell_Selected(Cell _sender)
        {
            EndEditing();

            if (Control.ModifierKeys != Keys.Control)
            {
                ClearSelected();
            }
            _sender.Selected = true;
            this._CellToPaintSize.Add(_sender);
            OnSelectedItemChanged();
        }

        void Cell_BeginEdit(Cell _sender)
        {
            edittingCell = _sender;
        }

        /// <summary>
        /// Fonts map from the last cell resized in automatic layout. It stays null until such a
        /// resize happens.
        /// </summary>
        Dictionary<string, Font> masks;

        /// <summary>
        /// Sorts by the grouped column when a sort is pending, then starts a section at every label
        /// change. The header goes where the next row would begin. The section's first row goes
        /// below it, after the previous row's height (none for the first cell), both paddings and
        /// the header band. Example with padding 2, cell height 140 and header 30: the first header
        /// is at y 2 and its cells at y 36. A second group after one row gets its header at 176 and
        /// cells at 210.
        /// </summary>
        private void doUpdateWithMasks()
        {
            this.SuspendLayout();
            headers.Clear();
            if (needSort)
            {
                cells.Sort(new ItemComparer(groupIndex));
                needSort = false;
            }
            int locX = this.CellPadding.Left + AutoScrollPosition.X;
            int locY = this.CellPadding.Top + AutoScrollPosition.Y;

            string lastLabel = null;

            int i;
            object val;
            for (i = 0; i < cells.Count; i++)
            {
                if (cells[i].Size != this.CellSize)
                {
                    this.cells[i].Size = this.CellSize;
                }
                if (((Cell)cells[i]).Item.getColumnLabel(groupIndex, null, out val) != lastLabel)
                {
                    lastLabel = ((Cell)cells[i]).Item.getColumnLabel(groupIndex, null, out val);
                    // Header coordinates are stored with the scroll offset removed, matching the
                    // translation OnPaint applies.
                    headers.Add(new GroupHeader(this.CellPadding.Left - AutoScrollPosition.X, locY + (i == 0 ? 0 : this.CellSize.Height) - AutoScrollPosition.Y, lastLabel));
                    locY += (i == 0 ? 0 : this.CellSize.Height) + this.CellPadding.Top + this.CellPadding.Bottom + groupHeaderHeight;
                    locX = this.CellPadding.Left;
                }

                if (locX + this.CellSize.Width > this.ClientRectangle.Width)
                {
                    locY += this.CellSize.Height + this.CellPadding.Top + this.CellPadding.Bottom;
                    locX = this.CellPadding.Left;
                }

                cells[i].Location = new Point(locX, locY);
                locX += this.CellSize.Width + this.CellPadding.Left + this.CellPadding.Right;
            }
            this._nextCellPos.X = locX - AutoScrollPosition.X;
            this._nextCellPos.Y = locY - AutoScrollPosition.Y;
            this.ResumeLayout(true);

            // Repaints the panel so headers appear at their new positions.
            this.Refresh();
        }

        private void doClear()
        {
            headers.Clear();
        }

        private Font headerFont = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
        private SolidBrush textBrush = new SolidBrush(Color.FromArgb(64, 64, 64));
        private LinearGradientBrush dash = new LinearGradientBrush(new Rectangle(0, 0, 305, 1), Color.DarkGray, Color.White, LinearGradientMode.Horizontal);

        /// <summary>
        /// Shifts drawing by the scroll offset so the stored header positions move with the cells.
        /// The text is 13 pixels below the header top, and a 300-pixel gradient rule lies on the
        /// band's bottom row.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            for (int i = 0; i < headers.Count; i++)
            {
                e.Graphics.DrawString(headers[i].Text, headerFont, this.textBrush, headers[i].Left + 3, headers[i].Top + 13);
                e.Graphics.FillRectangle(dash, new Rectangle(headers[i].Left, headers[i].Top + groupHeaderHeight - 1, 300, 1));
            }
        }

        /// <summary>
        /// CreateItem forwards an item created by a user-added cell; RemoveItem reports a cell
        /// whose item should be deleted.
        /// </summary>
        public new event ItemActionHandler CreateItem;
        public new event ItemActionHandler RemoveItem;

        public event SelectedItemChangedHandler SelectedItemChanged;

        public void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(this.SelectedItem);
        }

        public void ClearSelected()
        {
            for (int i = 0; i < _CellToPaintSize.Count; i++)
            {
                _CellToPaintSize[i].Selected = false;
            }
            _CellToPaintSize.Clear();
        }

        public ITableItem SelectedItem
        {
            get
            {
                // First selected cell's item, or null when nothing is selected.
                return _CellToPaintSize.Count > 0 ? _CellToPaintSize[0].Item : null;
            }
        }

        public ITableItem[] SelectedItems
        {
            get
            {
                ITableItem[] items = new ITableItem[_CellToPaintSize.Count];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = _CellToPaintSize[i].Item;
                }
                return items;
            }
        }

        /// <summary>
        /// A click on the background clears the selection. With AllowAddCells and the left button,
        /// a click while a cell is mid-edit only ends that edit. Otherwise it creates a CellClass
        /// cell at the next slot, makes it the editing cell, scrolls to it and starts editing. Only
        /// RemoveItem and CreateItem are hooked on this cell.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ClearSelected();

            if (this.AllowAddCells && e.Button == MouseButtons.Left)
            {
                ClearSelected();
                if (edittingCell != null)
                {
                    if (edittingCell.IsEditingNow)
                    {
                        edittingCell.EndEditMode(false);
                        edittingCell = null;
                        return;
                    }
                    else
                        edittingCell = null;
                }
                Cell c = (Cell)Activator.CreateInstance(this.CellClass, new object[1]);
                edittingCell = c;
                c.Size = this.CellSize;
                c.Location = this.GetNextCellLocation();
                // Keeps OnResize from ending an edit because of a resize raised while this cell is
                // added.
                dontOnResize = true;
                this.Controls.Add(c);
                dontOnResize = false;
                cells.Add(c);
                c.AllowMoving = !(this.AutomaticLayout);
                c.RemoveItem += new Cell.RemoveCellHandler(c_RemoveItem);
                c.CreateItem += new Cell.AddItemHandler(c_CreateItem);
                this.ScrollControlIntoView(c);
                c.Selected = true;
                c.BeginEditMode();
                this.needSort = false;
            }
        }

        void c_CreateItem(ITableItem item)
        {
            if (CreateItem != null)
                CreateItem(item);
        }
    }

    /// <summary>
    /// Orders cells by their label in one column with culture-aware string.Compare. Both controls
    /// must be Cells with an Item.
    /// </summary>
    public class ItemComparer : IComparer<Control>
    {
        int index;
        public ItemComparer(int index)
        {
            this.index = index;
        }
        #region IComparer<Control> Members

        public int Compare(Control x, Control y)
        {
            Cell c1 = x as Cell;
            Cell c2 = y as Cell;
            object val;
            return string.Compare(c1.Item.getColumnLabel(index, null, out val), c2.Item.getColumnLabel(index, null, out val));
        }

        #endregion
    }

    /// <summary>
    /// Unscrolled position and text of one painted group heading.
    /// </summary>
    public class GroupHeader
    {
        public int Left = 0;
        public int Top = 0;
        public string Text = "";
        public GroupHeader(int x, int y, string text)
        {
            Left = x;
            Top = y;
            Text = text;
        }
    }
}
