/*
 * Draws a grid button cell in its own style. The base class paints only the background, border and
 * selection, and the cell then fills a gradient face whose colours depend on two mouse flags and
 * centres the text in a small sans-serif font. Mouse enter and leave set the hover flag and ask
 * the grid to repaint the cell, while mouse down and up set the pressed flag. Read-only cells get
 * the text but no face.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element {
    public class AdvancedDataGridViewButtonCell : DataGridViewButtonCell {

        /// <summary>
        /// Shared by every cell and built once by the static constructor: text centred both ways,
        /// on a single line.
        /// </summary>
        private static StringFormat sf;

        static AdvancedDataGridViewButtonCell() {
            sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            sf.FormatFlags = StringFormatFlags.NoWrap;
        }

        private bool _mouseIsInside;
        private bool _mousePress;

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {

            // The caller's paint parts are replaced, so the base never draws its standard button
            // face or text.
            paintParts = DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground;

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            Rectangle r = cellBounds;

            // Cells 4 px wide or narrower keep only background, border and selection.
            if (r.Width <= 4)
                return;

            // Shrinks 3 px on each side horizontally and 2 px vertically, then moves up 1 px. A 50
            // by 20 cell at (0,0) gives a face at (3,1), 44 by 16.
            r.Inflate(-3, -2);
            r.Y -= 1;
            if (r.Width == 0)
                r.Width = 1;
            if (!this.ReadOnly) {

                System.Drawing.Drawing2D.LinearGradientBrush lgb;
                // Pressed runs white to silver top to bottom, hover is flat light gray, and rest
                // runs silver to white, so a pressed face looks inverted.
                if (_mousePress)
                    lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.White, Color.Silver, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                else if (_mouseIsInside)
                    lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.LightGray, Color.LightGray, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                else
                    lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Silver, Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                graphics.FillRectangle(lgb, r);
                graphics.DrawRectangle(System.Drawing.Pens.Gray, r);

                // The text moves 1 px right and down while pressed, giving a sunken look.
                if (_mousePress) {
                    r.X += 1;
                    r.Y += 1;
                }
            }

            graphics.DrawString(formattedValue.ToString(), new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7), System.Drawing.Brushes.Black, r, sf);
        }

        protected override void OnMouseEnter(int rowIndex) {
            _mouseIsInside = true;
            // UpdateCellValue makes the grid repaint this cell, so the hover face appears at once.
            this.DataGridView.UpdateCellValue(this.ColumnIndex, this.RowIndex);
            base.OnMouseEnter(rowIndex);
        }

        protected override void OnMouseLeave(int rowIndex) {
            _mouseIsInside = false;
            // Leaving also clears the pressed flag, so a press dragged out of the cell does not
            // stay drawn as sunken.
            _mousePress = false;
            this.DataGridView.UpdateCellValue(this.ColumnIndex, this.RowIndex);
            base.OnMouseLeave(rowIndex);
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e) {
            // No repaint is requested here; the pressed face shows on the cell's next paint.
            _mousePress = true;
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e) {
            _mousePress = false;
            base.OnMouseUp(e);
        }

        protected override Size GetPreferredSize(System.Drawing.Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize) {
            Size s = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
            // Only the height is overridden, to 6 px; the width comes from the base.
            s.Height = 6;
            return s;
        }

        protected override void Dispose(bool disposing) {
            // An IDisposable object in Tag is disposed together with the cell, and Tag is cleared.
            if (Tag != null) {
                IDisposable d = Tag as IDisposable;
                if (d != null)
                    d.Dispose();
                Tag = null;
            }
            base.Dispose(disposing);
        }

    }
}
