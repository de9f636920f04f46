/*
 * Checkbox grid cell that draws text from its Tag beside the box. It keeps a snapshot of its
 * checked state, which callers can commit with ApplyChanges or restore with UndoChanges. The
 * snapshot is also retaken each time the cell is entered.
 */
namespace com.bravoro.zendetro.gui.element
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class CheckBoxTextCell: DataGridViewCheckBoxCell
	{
		public String Text = "";
		private bool oldValue;

		public CheckBoxTextCell()
			:base(false)
		{
			Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
		}

		public void ApplyChanges()
		{
			// Value must hold a bool, since the unboxing cast fails on null.
			oldValue = (bool)this.Value;
		}

		public void UndoChanges()
		{
			this.Value = oldValue;
		}

		protected override void OnEnter(int rowIndex, bool throughMouseClick)
		{
			oldValue = (bool)this.Value;
			base.OnEnter (rowIndex, throughMouseClick);
		}

		protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			base.Paint (graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

			///Не заполняем под чеккбоксом
			Rectangle rect = cellBounds;
			// The text starts 20 pixels to the right so it does not cover the checkbox painted by
			// the base.
			rect.Width -= 20;
			rect.X += 20;

			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = StringAlignment.Near;
			String val = "";
			if(Tag != null)
				val = ((TagInfo)Tag).FormatedValue;
			graphics.DrawString(val, cellStyle.Font, Brushes.Black,
				rect, format);
		}

		protected override void OnContentClick(DataGridViewCellEventArgs e)
		{
			base.OnContentClick (e);
			// Ending the edit first commits the toggled value, so the check below reads the new
			// state. Unchecking clears the Tag text, and BeginEdit(false) puts the cell back into
			// edit mode.
			this.DataGridView.EndEdit();
            if (!((bool)(this.Value)))
                ((TagInfo)Tag).FormatedValue = "";
			this.DataGridView.BeginEdit(false);
		}
	}
}
