/*
 * Numeric grid cell that edits a double through a NumericEditingControl bounded by Min, Max, Inc
 * and DecimalPlaces, and that can paint prices in three parts. When its column has price
 * formatting on, each SetValue splits the TagInfo's FormatedValue text into a leading part, a
 * two-character significant part and an optional last digit. Paint then draws these right to left,
 * using the column's significant font and brush for the middle part. Without a price column,
 * painting falls back to the standard text cell. On detach the editor's value is rounded to the
 * increment and written back as a double.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    #region DataGrid element

    public class NumericUpDownCell : DataGridViewTextBoxCell
    {
        #region IDetachableCell Members

        public override void DetachEditingControl()
        {
            // Any failure, such as an editor of another type, is swallowed. The value then stays
            // as it was, and the base detach still runs.
            try
            {
                ((NumericEditingControl)DataGridView.EditingControl).RoundToIncrement();
                Value = (double)((NumericEditingControl)DataGridView.EditingControl).Value;

            }
            catch
            {

            }
            base.DetachEditingControl();
        }
        #endregion


        /// <summary>
        /// Defaults of plus or minus 999,999,999 with a zero increment, kept when the parameterless
        /// constructor is used.
        /// </summary>
        private decimal min = -999999999, max = 999999999, inc = decimal.Zero;

        private int decimals = 0;
        /// <summary>
        /// Price column this cell paints for; null means plain painting.
        /// </summary>
        private AdvancedDataGridViewTextBoxColumn column;

        private SolidBrush foreBrush;
        private SolidBrush highlightBrush;


        /// <summary>
        /// Static, so each constructor call rebuilds the same shared format: right-aligned,
        /// vertically centred, and kept to one line with ellipsis trimming.
        /// </summary>
        private static StringFormat stringFormat;
        private static StringFormat parseFormat;

        /// <summary>
        /// Last text split by ParsePrice; an unchanged text skips the split.
        /// </summary>
        private String value = "";
        /// <summary>
        /// Leading text, significant part and trailing digit, filled by ParsePrice and drawn by
        /// Paint.
        /// </summary>
        private String[] priceParts = new string[3];


        public decimal Min
        {

            get { return min; }
            set { min = value; }
        }
        public decimal Max
        {
            get { return max; }
            set { max = value; }
        }
        public decimal Inc
        {
            get { return inc; }
            set { inc = value; }
        }
        public int DecimalPlaces
        {
            get { return decimals; }
            set { decimals = value; }
        }

        public NumericUpDownCell()
            : base()
        {
            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Far;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;

            // A typographic format measures text without extra padding, so the widths subtracted
            // in Paint fit the drawn parts closely.
            parseFormat = (StringFormat)StringFormat.GenericTypographic.Clone();

            foreBrush = new SolidBrush(Color.Black);
            highlightBrush = new SolidBrush(Color.White);
        }

        public NumericUpDownCell(decimal min, decimal max, decimal inc, int decimalPlaces, AdvancedDataGridViewTextBoxColumn column)
            : this()
        {
            this.min = min;
            this.max = max;
            this.inc = inc;
            this.DecimalPlaces = decimalPlaces;
            this.column = column;
        }

        /// <summary>A numeric cell outside a price column (plain number painting).</summary>
        public NumericUpDownCell(decimal min, decimal max, decimal inc, int decimalPlaces)
            : this(min, max, inc, decimalPlaces, null)
        {
        }

        /// <summary>
        /// Splits by position from the right, depending on whether the decimal count is even. For
        /// example, "1.23456" has 5 decimals, which is odd, giving "1.23", "45" and "6". "1.2345"
        /// has 4, which is even, giving "1.23", "45" and "". Text of up to 3 characters stays
        /// whole.
        /// </summary>
        public void ParsePrice()
        {
            if (Tag == null)
                return;
            String value = ((TagInfo)Tag).FormatedValue;

            // Text starting with anything but a digit or a minus sign is drawn whole as the first
            // part.
            if (value != null && value.Length > 0 && !char.IsNumber(value[0]) && value[0] != '-')
            {
                this.value = value;
                priceParts[0] = value;
                priceParts[1] = "";
                priceParts[2] = "";
                return;
            }

            if (this.value == value)
                return;

            this.value = value;

            // Decimals are counted after a comma if there is one, otherwise after a dot. With
            // neither, IndexOf gives -1 and the whole length counts, so "12345" counts 5.
            int decimalPlaces = value.Contains(",") ? (value.Length - value.IndexOf(',') - 1) : (value.Length - value.IndexOf('.') - 1);

            if (value.Length > 3)
            {
                if (decimalPlaces % 2 == 0)
                {
                    priceParts[0] = value.Substring(0, value.Length - 2);
                    priceParts[1] = value.Substring(value.Length - 2);
                    priceParts[2] = "";
                }
                else
                {
                    priceParts[0] = value.Substring(0, value.Length - 3);
                    priceParts[1] = value.Substring(value.Length - 3, 2);
                    priceParts[2] = value.Substring(value.Length - 1, 1);
                }
            }
            else
            {
                priceParts[0] = value;
                priceParts[1] = "";
                priceParts[2] = "";
            }
        }


        protected override bool SetValue(int rowIndex, object value)
        {
            // ParsePrice reads the Tag rather than the incoming value. The TagInfo's FormatedValue
            // must therefore be updated before the value is set, or the painted parts will not
            // match.
            if (column != null && column.formatPrice)
                ParsePrice();

            return base.SetValue(rowIndex, value);
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (column == null || !column.FormatPrice)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // Only background, border and selection come from the base paint; the text is drawn
            // below.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
            {
                graphics.SetClip(cellBounds);

                SolidBrush sigBrush = column.SignificantValueBrush;
                Font sigFont = column.SignificantValueFont == null ? cellStyle.Font : column.SignificantValueFont;

                Brush foreBrush = this.foreBrush;

                // Selected cells draw all three parts in the selection fore colour. The brush is
                // rebuilt only when that colour changes.
                if ((cellState & DataGridViewElementStates.Selected) != 0)
                {
                    Color tmp = highlightBrush.Color;
                    if (tmp.ToArgb() != cellStyle.SelectionForeColor.ToArgb())
                    {
                        highlightBrush = new SolidBrush(cellStyle.SelectionForeColor);
                    }
                    sigBrush = highlightBrush;
                    foreBrush = highlightBrush;
                }

                Rectangle textBounds = cellBounds;
                // Two pixels of right padding.
                textBounds.Width -= 2;

                // Each part is drawn right-aligned into a shrinking rectangle. The trailing digit
                // goes at the right edge, and the width is then cut by its measured width plus 2
                // so the significant part ends just left of it. The width is cut again by that
                // part's width plus 3 for the leading part.
                graphics.DrawString(priceParts[2], cellStyle.Font, foreBrush, textBounds, stringFormat);

                textBounds.Width -= (int)graphics.MeasureString(priceParts[2], cellStyle.Font, cellBounds.Width, parseFormat).Width + 2;

                graphics.DrawString(priceParts[1], sigFont, sigBrush, textBounds, stringFormat);

                textBounds.Width -= (int)graphics.MeasureString(priceParts[1], sigFont, textBounds.Width, parseFormat).Width + 3;

                graphics.DrawString(priceParts[0], cellStyle.Font, foreBrush, textBounds, stringFormat);


                // Restores the clip given by the grid's paint call.
                graphics.SetClip(clipBounds);
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Changing the style before the base call gives the editor a white background.
            dataGridViewCellStyle.BackColor = Color.White;

            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // NeedCallNumericEvent is off while the editor is loaded with this cell's range and
            // value, and is turned on again afterwards.
            if (DataGridView is AdvancedDataGridView)
                ((AdvancedDataGridView)DataGridView).NeedCallNumericEvent = false;

            NumericEditingControl value = this.DataGridView.EditingControl as NumericEditingControl;
            value.Minimum = this.min;
            value.Maximum = this.max;
            value.Increment = this.inc;
            value.DecimalPlaces = this.decimals;
            // Value must hold a boxed double, because the cast through double to decimal fails on
            // null or on other types.
            Utils.SetNumericValue(value, (decimal)(double)Value);
            // Puts the caret at the start with no text selected.
            value.Select(0, 0);

            if (DataGridView is AdvancedDataGridView)
                ((AdvancedDataGridView)DataGridView).NeedCallNumericEvent = true;

            // Tells the grid that loading the editor is not itself an edit.
            DataGridView.NotifyCurrentCellDirty(false);
        }
        public override Type EditType
        {
            get { return typeof(NumericEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(Double); }
        }
        public override object DefaultNewRowValue
        {
            get { return 0.0; }
        }
    }
    #endregion
}
