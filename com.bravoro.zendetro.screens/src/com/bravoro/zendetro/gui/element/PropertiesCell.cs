/*
 * Grid cell that draws "<Properties>" and, once the cell enters edit mode, a small "..." button at
 * its right edge. Entering edit mode attaches and at once detaches the editor, and only sets two
 * flags. The next mouse click is then ignored. Later clicks on the button, or any double-click,
 * open PropertySetupScreen with the cell's ArrayList value and key, and store the returned list
 * unless it is null.
 */
namespace com.bravoro.zendetro.gui.element
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections;

	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro.controls.table.setupscreen;

	public class PropertiesCell: DataGridViewCell
	{
		private bool ifClicked;
		private bool wasMouseClick;
		private string key="";

		public PropertiesCell(string key)
		{
			this.key = key;
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			base.DetachEditingControl();
			// wasMouseClick lets OnMouseClick ignore the click that started editing, so the button
			// reacts only to a later click.
			ifClicked = true;
			wasMouseClick = true;
		}

		public override void DetachEditingControl()
		{
			base.DetachEditingControl();
			ifClicked = false;
			wasMouseClick = false;
		}

		public override Type ValueType
		{
			get
			{
				return typeof(string);
			}
		}

		/// <summary>Draw cell.</summary>
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			Color color;
			if(!Selected)
			{
				color = cellStyle.BackColor;
			} else
			{
				color = DataGridView.DefaultCellStyle.SelectionBackColor;
			}
			// The background uses the grid's selection color when the cell is selected, so the
			// custom paint matches other cells.
			graphics.FillRectangle(new SolidBrush(color), cellBounds);
			PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			
			graphics.DrawString("<Properties>", new Font(FontFamily.GenericSansSerif,8), Brushes.Black, cellBounds, format);

			if(ifClicked )
			{
				// The button is drawn 22 pixels in from the right edge and is 15 pixels wide,
				// leaving 3 pixels above and 4 below.
				Rectangle rect = new Rectangle(cellBounds.Left+cellBounds.Width-22,cellBounds.Y+3,15,cellBounds.Height-7);
				graphics.FillRectangle(Brushes.LightGreen,rect);
				graphics.DrawRectangle(Pens.DimGray, rect);
				format.Alignment = StringAlignment.Center;
				graphics.DrawString("...", new Font(FontFamily.GenericSansSerif,8), Brushes.Black, rect, format);
			}
		}

		protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
		{
			if (wasMouseClick)
			{
				wasMouseClick = false;
				return;
			}

			if(ifClicked)
			{
				//Change coordinates to get Rectangle area of cell
				Rectangle mrect = this.DataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
				Point mouse = e.Location;
				// Together with rect, this hit-tests the painted button in cell coordinates: a
				// click counts when its X lies from Width-22 to Width-8 and its Y from 3 to
				// Height-5. For example, with Width 100 a click at X 85 becomes mrect.X+57, which
				// falls inside mrect.X+50 to mrect.X+64.
				mouse.X += mrect.X - 28 ;
				mouse.Y += mrect.Y;
				Rectangle rect = new Rectangle(mrect.Left+mrect.Width-50, mrect.Y+3, 15, mrect.Height-7);
				if(rect.Contains(mouse))
				{

					ArrayList list = PropertySetupScreen.ShowPropScreen((ArrayList)Value, null, key, false);
					// A null result leaves Value untouched.
					if (list != null)
					{
						Value = list;
					}
				}
			}
			base.OnMouseClick (e);
		}

		protected override void OnDoubleClick(DataGridViewCellEventArgs  e)
		{
			// A double-click opens the screen directly, without the button hit-test or the
			// edit-mode flags.
			ArrayList list = PropertySetupScreen.ShowPropScreen((ArrayList)Value, null, key, false);
			if (list != null)
			{
				Value = list;
			}
		}
	}
}
