/*
 * Shows one table item as a card: a title strip, then rows that pair column names with values,
 * plus a temporary text box for editing. The constructor sizes the names and values arrays from
 * the item's column count. SetNames fills the names, and UpdateData pulls the values and the title
 * from the item and then repaints. OnPaint draws from those arrays and from the hover and focus
 * state, which the mouse and focus overrides update before calling Refresh. BeginEditMode adds the
 * text box, and its Return, Escape and lost-focus handlers all go to EndEditMode, which removes
 * the box through CloseEditBox.
 */
namespace com.bravoro.zendetro.gui.element
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class DefaultCell : Cell
	{
		/// <summary>
		/// Set by mouse enter and leave; while true, or while focused, the title strip is filled
		/// red instead of green.
		/// </summary>
		private bool hover = false;

		private string[] names;
		private string[] values;
		/// <summary>
		/// Fixed when the cell is built; it stays 0 when the base leaves item null, so every loop
		/// over the columns does nothing.
		/// </summary>
		private int columnCount;


		private Font cellFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private Font cellFontData = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private Font cellFontTitle = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
		private SolidBrush brushBlack = new SolidBrush(Color.Black);
		private SolidBrush brushBlue = new SolidBrush(Color.Navy);
		private SolidBrush brushGreen = new SolidBrush(Color.Green);
		private SolidBrush brushFadeBlue = new SolidBrush(Color.FromArgb(120, 230, 231, 255));
		private SolidBrush brushFadeBlueSelected = new SolidBrush(Color.FromArgb(120, 226, 228, 243));
		private SolidBrush brushFadeGreen = new SolidBrush(Color.FromArgb(120, 215, 255, 215));
		private SolidBrush brushFadeRed = new SolidBrush(Color.FromArgb(120, 255, 206, 206));
		private Pen penBlue = new Pen(Color.Navy, 2);
		private Pen penRed = new Pen(Color.Red, 2);
		private Pen penDimGray = new Pen(Color.DimGray);
		 
		private StringFormat formatLR = new StringFormat();
		private StringFormat formatCentered = new StringFormat();

		/// <summary>
		/// Pixel height of each name/value row; OnPaint also uses it to decide when rows no longer
		/// fit.
		/// </summary>
		private int lineheight = 14;

		TextBox txtDescShort;
		/// <summary>
		/// Title text drawn centred in the header strip; UpdateData takes it from the label of
		/// column 0.
		/// </summary>
		string name = "";

		public DefaultCell(ITableItem associatedItem)
			: base(associatedItem)
		{
			// The arrays are only allocated when the base has stored a non-null item; otherwise
			// they stay null and columnCount stays 0.
			if (item != null)
			{
				columnCount = associatedItem.ColumnCount(null);
				names = new string[columnCount];
				values = new string[columnCount];
			}
			formatLR.Trimming = StringTrimming.EllipsisCharacter;
			formatCentered.LineAlignment = StringAlignment.Center;
			formatCentered.Alignment = StringAlignment.Center;
			formatCentered.Trimming = StringTrimming.EllipsisCharacter;
			this.BorderStyle = BorderStyle.FixedSingle;

		}
		/// <summary>
		/// Copies only the first columnCount headers, so headers must hold at least that many
		/// entries or indexing throws.
		/// </summary>
		public void SetNames(string[] headers)
		{
			for (int i = 0; i < columnCount; i++)
			{
				names[i] = headers[i];
			}
		}
		public override void UpdateData()
		{
			object lastValue;
			for (int i = 0; i < columnCount; i++)
			{
				// The out value is not used here; only the label string is kept for painting.
				values[i] = item.getColumnLabel(i, null, out lastValue);
			}
 if (item != null)
 	name = item.getColumnLabel(0, null, out lastValue);
 this.Refresh();
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(this.Focused ? brushFadeBlueSelected : brushFadeBlue, this.ClientRectangle);
			
			// The header strip covers y 0 to 17, and the first row starts at y 20, which leaves a
			// small gap below the strip.
			int lastlineTop = 20;
			Rectangle top = new Rectangle(0, 0, this.ClientRectangle.Width - 1, lastlineTop - 3);
			g.FillRectangle((hover || Focused) ? brushFadeRed : brushFadeGreen, top);
			g.DrawRectangle(penDimGray, top);
			g.DrawString(name, cellFontTitle, brushGreen, top, formatCentered);

			Rectangle r1 = new Rectangle();
			// The width is split in half: names sit in the left half from x 1, and values in the
			// right half from half the width plus 1.
			r1.X = 1; r1.Height = lineheight; r1.Width = this.ClientRectangle.Width/2;
			Rectangle r3 = new Rectangle();
			r3.X = r1.Width + 1; r3.Height = lineheight; r3.Width = r1.Width;
			for (int i = 0; i < columnCount; i++)
			{
				// Stops when the row after this one would not fit, and draws "..." in this row's
				// place. Example: height 60 with 14 px rows: for i=0, 20+28=48 fits and the row is
				// drawn at y 20; for i=1, 20+42=62 is over 60, so "..." is drawn at y 34.
				if (lastlineTop + (i + 2) * lineheight > this.ClientRectangle.Height)
				{
					g.DrawString("...", cellFont, brushBlack, 1, lastlineTop + i * lineheight);
					break;
				}
				r1.Y = lastlineTop + i*lineheight;
				g.DrawString(names[i], cellFont, brushBlack, r1, formatLR);

				r3.Y = r1.Y;
				g.DrawString(values[i], cellFontData, brushBlue, r3, formatLR);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Repaints on resize because the column widths and the overflow cut-off both depend on
			// the client size.
			this.Refresh();
			base.OnResize(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			hover = true;
			this.Refresh();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			hover = false;
			this.Refresh();
			base.OnMouseLeave(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Refresh();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Refresh();
		}
		
		public override void BeginEditMode()
		{
			// The box sits at the top left, 50x20, over the title strip, and takes focus straight
			// away.
			txtDescShort  = new TextBox();
			txtDescShort.Bounds = new Rectangle(0,0,50,20);
			this.Controls.Add(txtDescShort);
			txtDescShort.BringToFront();
			txtDescShort.Focus();

			txtDescShort.KeyDown += new KeyEventHandler(txtDescShort_KeyDown);
			txtDescShort.LostFocus +=new EventHandler(txtDescShort_LostFocus);			

		}

		void txtDescShort_LostFocus(object sender, System.EventArgs e)
		{
			EndEditMode(false);
		}

		void txtDescShort_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				EndEditMode(true);
			}
			else if(e.KeyCode == Keys.Escape)
			{
				EndEditMode(false);
			}
		}
		
		/// <summary>
		/// With apply, an empty trimmed entry removes the item through the base; without apply, the
		/// box is closed and the item is removed only when there is none.
		/// </summary>
		public override void EndEditMode(bool apply)
		{
			if(apply)
			{
				if (txtDescShort != null)
				{
					string newShortDesc = txtDescShort.Text.Trim();
					CloseEditBox();
					if(newShortDesc == "")
					{
						base.OnRemoveItem();
					}
					if (this.item == null)
						return;
					
				}
			}
			else
			{
				CloseEditBox();
				if(item == null)
					base.OnRemoveItem();
			}
		}

		private void CloseEditBox()
		{
			if (txtDescShort == null)
				return;
			// Clearing the field first makes any later call return at the null guard; the handlers
			// are detached before the box is removed and disposed.
			TextBox box = txtDescShort;
			txtDescShort = null;
			box.KeyDown -= new KeyEventHandler(txtDescShort_KeyDown);
			box.LostFocus -= new EventHandler(txtDescShort_LostFocus);
			this.Controls.Remove(box);
			box.Dispose();
		}

		/// <summary>
		/// Only the item carries over to the new cell; names and values start empty until SetNames
		/// and UpdateData run.
		/// </summary>
		public override Cell Copy(ITableItem item)
		{
			DefaultCell newCell = new DefaultCell(item);
			return newCell;
		}
	}
}
