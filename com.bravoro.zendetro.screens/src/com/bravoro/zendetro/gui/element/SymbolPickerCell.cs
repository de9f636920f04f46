/*
 * Shows a grid combo-box cell whose values are symbol indices 0 to 113, each drawn as a bitmap
 * instead of text. Both the cell's own Paint and the drop-down's owner-drawn entries go through
 * DrawEntry, which turns an index into a numbered resource name via getNameRes and loads the small
 * bitmap with white made transparent via getBitmap. The drop-down's DrawItem handler is attached
 * in InitializeEditingControl and removed in DetachEditingControl, so the two calls must come in
 * pairs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element {
    public class SymbolPickerCell : DataGridViewComboBoxCell {
        public SymbolPickerCell() {
            // Items hold boxed ints 0 to 113, matching ValueType, so each item's value equals its
            // position in the list.
            for (int i = 0; i < 114; i++)
                Items.Add(i);
        }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle) {
            // The white background is set before base initialization, so the editing control takes
            // it on.
            dataGridViewCellStyle.BackColor = Color.White;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewComboBoxEditingControl cb = DataGridView.EditingControl as DataGridViewComboBoxEditingControl;
            // The user can only pick from the list, and entries are owner-drawn at a fixed 20 px
            // height with 10 shown at a time.
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.DrawMode = DrawMode.OwnerDrawFixed;
            // Each subscription here is undone in DetachEditingControl; -= with a new delegate for
            // the same method on this cell removes it.
            cb.DrawItem += new DrawItemEventHandler(cb_DrawItem);
            cb.MaxDropDownItems = 10;
            cb.SelectedItem = Value;
            cb.ItemHeight = 20;
        }

        private void cb_DrawItem(object sender, DrawItemEventArgs e) {
            // An index of -1 means there is no item to draw.
            if (e.Index == -1)
                return;
            e.DrawBackground();
            e.DrawFocusRectangle();
            DrawEntry(e.Graphics, (int)Items[e.Index], e.Bounds, e.ForeColor, e.Index);
        }

        /// <summary>
        /// The bitmap is chosen by c alone, centred horizontally and aligned to the top of the
        /// bounds. Bounds 40 wide and a bitmap 16 wide give xOfs 12.
        /// </summary>
        private void DrawEntry(Graphics graphics, int symbolIndex, Rectangle b, Color foreColor, int c) {
            if (c < 0)
                return;
            String name = getNameRes(c);
            Bitmap bmp = getBitmap(name, "small");

            // position
            int xOfs = (b.Width) / 2 - bmp.Width / 2;
            graphics.DrawImage(bmp, b.Left + xOfs, b.Top);
        }
        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, System.Windows.Forms.DataGridViewElementStates elementState, object value, object formattedValue, string errorText, System.Windows.Forms.DataGridViewCellStyle cellStyle, System.Windows.Forms.DataGridViewAdvancedBorderStyle advancedBorderStyle, System.Windows.Forms.DataGridViewPaintParts paintParts) {

            // ContentForeground is left out so the base draws no text, and the bitmap is drawn 2
            // px below the top of the cell instead.
            DataGridViewPaintParts p = DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground;

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, p);

            Rectangle b = cellBounds;
            b.Y += 2;
            // Only a boxed int value is drawn; a null or DBNull value leaves the cell empty.
            if (!(value is int))
                return;
            DrawEntry(graphics, (int)value, b, cellStyle.ForeColor, (int)value);
        }
        public override void DetachEditingControl() {
            DataGridViewComboBoxEditingControl cb = DataGridView.EditingControl as DataGridViewComboBoxEditingControl;
            cb.DrawItem -= new DrawItemEventHandler(cb_DrawItem);
            base.DetachEditingControl();
        }

        public override Type ValueType {
            get {
                return typeof(int);
            }
        }
        public override Type FormattedValueType {
            get {
                return typeof(string);
            }
        }

        /// <summary>
        /// The index becomes a 1-based, three-digit file name: 0 gives "001.BMP" and 113 gives
        /// "114.BMP".
        /// </summary>
        public static string getNameRes(int i) {
            String s = (i + 1).ToString();
            if (s.Length == 1)
                s = "00" + s;
            else if (s.Length == 2)
                s = "0" + s;
            return s + ".BMP";
        }

        public static Bitmap getBitmap(string s, String size) {
            // The resource path is "resources.symbols.", then the lower-cased size, then the name;
            // pure white pixels of the returned bitmap are then made transparent.
            Bitmap real = Resources.getBmp("resources.symbols." + size.ToLower() + "." + s);
            Color c = Color.FromArgb(255, 255, 255);
            real.MakeTransparent(c);
            return real;
        }
    }
}
