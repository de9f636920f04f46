/*
 * Provides the mouse and drag behaviour shared by every tile. A left press selects the cell, then,
 * depending on where it lands, starts a corner resize, a move, or a drag-and-drop of the cell
 * itself once the pointer travels past the system drag size. Drops of another cell are vetted
 * through AllowDragDrop and reported as SwapCells, and drops of anything else go to the owner
 * through the DragDropForPanel events. Subclasses override the virtual members for drawing,
 * editing, fonts and property lists, whose base versions only repaint or do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Base of the tiles a SelectedTableNew shows in its cells view (DefaultCell, OrderCell, the
	/// informer cells). A cell shows one ITableItem; MyLayoutPanel places the cells and listens to
	/// their events: selection, edit start, removal, creation of a new item, swapping by drag and
	/// drop, moving (manual layout) and resizing from the bottom-right corner.
	/// </summary>
	public class Cell : UserControl
	{
		public delegate void SwapCellHandler(Cell sender, Cell a);
		public delegate void RemoveCellHandler(Cell sender);
		public delegate bool AllowDragDropHandler(Cell sender, Cell a);
		public delegate void SelectCellHandler(Cell sender);
		public delegate void CellBeginEditHandler(Cell sender);
		public delegate void DragDropForPanelHandler(DragEventArgs e);
		public delegate void AddItemHandler(ITableItem item);

		public event SwapCellHandler SwapCells;
		public event RemoveCellHandler RemoveItem;
		public event AllowDragDropHandler AllowDragDrop;
		public event SelectCellHandler iAmSelected;
		public event CellBeginEditHandler CellBeginEdit;
		public event DragDropForPanelHandler DragDropForPanel;
		public event DragDropForPanelHandler DragDropForPanelEnter;
		public event AddItemHandler CreateItem;
		public event EventHandler ResizeBegin;
		public event EventHandler ResizeEnd;

		protected ITableItem item;
		protected bool allowResizing = true;
		protected bool isEditingNow = false;
		private bool allowMoving = false;
		private bool selected = false;
		/// <summary>
		/// While locked, a press never turns into drag-and-drop; moving and resizing do not check
		/// this flag.
		/// </summary>
		protected bool locked = false;

		/// <summary>
		/// Side in pixels of the bottom-right square that starts a resize; a resize can't make the
		/// cell smaller than four times this, 32 by 32.
		/// </summary>
		private const int GripSize = 8;
		private bool resizing = false;
		private bool moving = false;
		private Point mouseDownPoint = Point.Empty;
		private bool mouseDown = false;

		public Cell()
		{
			AllowDrop = true;
		}

		public Cell(ITableItem item)
			: this()
		{
			this.item = item;
		}

		public ITableItem Item
		{
			get { return item; }
		}

		public bool AllowMoving
		{
			get { return allowMoving; }
			set { allowMoving = value; }
		}

		public bool AllowResizing
		{
			get { return allowResizing; }
		}

		public bool IsEditingNow
		{
			get { return isEditingNow; }
		}

		public bool Selected
		{
			get { return selected; }
			set
			{
				selected = value;
				SetSelectedInterface(value);
			}
		}

		public virtual bool Locked
		{
			get { return locked; }
			set { locked = value; }
		}

		public virtual bool AllowCreateNewCells
		{
			get { return true; }
		}

		public virtual string PluginName
		{
			get { return GetType().Name; }
		}

		public virtual string PluginID
		{
			get { return GetType().FullName; }
		}

		public virtual Size GetDefaultSize()
		{
			return new Size(180, 140);
		}

		/// <summary>Reads the item's values again and repaints.</summary>
		public virtual void UpdateData()
		{
			Invalidate();
		}

		/// <summary>A new cell of the same kind for another item.</summary>
		public virtual Cell Copy(ITableItem item)
		{
			// The concrete class needs a public constructor taking one ITableItem; otherwise
			// Activator throws.
			return (Cell)Activator.CreateInstance(GetType(), new object[] { item });
		}

		public virtual void BeginEditMode()
		{
			isEditingNow = true;
			if (CellBeginEdit != null)
				CellBeginEdit(this);
		}

		public virtual void EndEditMode(bool apply)
		{
			isEditingNow = false;
		}

		public virtual void SetSelectedInterface(bool sel)
		{
			Invalidate();
		}

		public virtual Dictionary<string, Font> GetFonts()
		{
			return null;
		}

		public virtual void SetFonts(Dictionary<string, Font> fonts)
		{
		}

		public virtual ArrayList Properties
		{
			get { return new ArrayList(); }
		}

		public virtual void callBack(ArrayList properties)
		{
		}

		public virtual void ApplyProperties()
		{
		}

		public virtual ArrayList ColorProperties
		{
			get { return new ArrayList(); }
		}

		public virtual void ColorPropertiesCallback(ArrayList properties)
		{
		}

		public virtual void Destroy()
		{
		}

		protected void OnRemoveItem()
		{
			if (RemoveItem != null)
				RemoveItem(this);
		}

		protected void OnAddItem(ITableItem newItem)
		{
			if (CreateItem != null)
				CreateItem(newItem);
		}

		protected void OnSelected()
		{
			if (iAmSelected != null)
				iAmSelected(this);
		}

		private bool InGrip(Point p)
		{
			return allowResizing && p.X >= Width - GripSize && p.Y >= Height - GripSize;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			// Selection is reported before any resize, move or drag starts.
			OnSelected();
			mouseDown = true;
			mouseDownPoint = e.Location;
			if (InGrip(e.Location))
			{
				resizing = true;
				if (ResizeBegin != null)
					ResizeBegin(this, EventArgs.Empty);
			}
			else if (allowMoving)
			{
				moving = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (resizing)
			{
				// The pointer's position inside the cell becomes the new size; for example, the
				// pointer at (200, 10) gives 200 by 32.
				Size = new Size(Math.Max(GripSize * 4, e.X), Math.Max(GripSize * 4, e.Y));
				return;
			}
			if (moving)
			{
				// The cell shifts by the pointer's distance from the press point, so the grabbed
				// spot stays under the pointer.
				Location = new Point(Left + e.X - mouseDownPoint.X, Top + e.Y - mouseDownPoint.Y);
				return;
			}
			if (mouseDown && !isEditingNow && !locked)
			{
				Size drag = SystemInformation.DragSize;
				// The drag starts only after the pointer leaves the system drag rectangle;
				// mouseDown is cleared first, so one press starts at most one drag.
				if (Math.Abs(e.X - mouseDownPoint.X) > drag.Width || Math.Abs(e.Y - mouseDownPoint.Y) > drag.Height)
				{
					mouseDown = false;
					DoDragDrop(this, DragDropEffects.Move);
					return;
				}
			}
			// A Hand cursor set elsewhere is left alone; otherwise the cursor shows the resize
			// arrow over the grip.
			if (allowResizing && Cursor != Cursors.Hand)
				Cursor = InGrip(e.Location) ? Cursors.SizeNWSE : Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			mouseDown = false;
			moving = false;
			if (resizing)
			{
				resizing = false;
				if (ResizeEnd != null)
					ResizeEnd(this, EventArgs.Empty);
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			// Tries the Cell format first and then any format that holds a Cell, so subclasses
			// stored under their own type name are found as well.
			Cell source = e.Data.GetData(typeof(Cell)) as Cell ?? FindCell(e.Data);
			if (source != null)
			{
				// A cell never accepts itself; with no AllowDragDrop subscriber, every other cell
				// is accepted.
				bool allow = source != this && (AllowDragDrop == null || AllowDragDrop(source, this));
				e.Effect = allow ? DragDropEffects.Move : DragDropEffects.None;
			}
			else if (DragDropForPanelEnter != null)
			{
				DragDropForPanelEnter(e);
			}
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			Cell source = FindCell(e.Data);
			if (source != null)
			{
				// The target passes itself first and the dragged cell second.
				if (source != this && (AllowDragDrop == null || AllowDragDrop(source, this)) && SwapCells != null)
					SwapCells(this, source);
			}
			else if (DragDropForPanel != null)
			{
				DragDropForPanel(e);
			}
		}

		/// <summary>The dragged cell, whatever its concrete class.</summary>
		private static Cell FindCell(IDataObject data)
		{
			// DoDragDrop(this) stores the cell under its concrete type's format, so scanning every
			// format also finds subclasses.
			foreach (string format in data.GetFormats())
			{
				Cell c = data.GetData(format) as Cell;
				if (c != null)
					return c;
			}
			return null;
		}
	}
}
