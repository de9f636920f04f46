/*
 * Text cell that stores DateTime values and edits them with DateTimeEditingControl. The picker's
 * format comes from either a standard DateTimePickerFormat or a custom format string, depending on
 * which constructor built the cell.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
    #region DataGrid element

    public class DateTimePickerCell : DataGridViewTextBoxCell
    {
        System.Windows.Forms.DateTimePickerFormat format;
        string customFormat;

        public DateTimePickerCell(DateTimePickerFormat Format)
        {
            this.format = Format;
            // Time displays with the long time pattern "T" and Short with the short date pattern
            // "d". Any other format leaves the cell format unset.
            if (this.format == DateTimePickerFormat.Time)
            {
                Style.Format = "T";
            }
            else if (this.format == DateTimePickerFormat.Short)
            {
                Style.Format = "d";
            }
        }
        public DateTimePickerCell(string CustomFormat)
        {
            this.customFormat = CustomFormat;
            // The cell displays the general date and long time pattern "G"; the custom string
            // applies only to the editor.
            Style.Format = "G";
        }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DateTimeEditingControl value = this.DataGridView.EditingControl as DateTimeEditingControl;
            // A custom format from the string constructor takes precedence over format.
            if (customFormat != null)
            {
                value.Format = DateTimePickerFormat.Custom;
                value.CustomFormat = customFormat;
            }
            else
            {
                value.Format = this.format;
            }


            // A null or non-DateTime value falls back to the default new-row value.
            value.Value = Value is DateTime ? (DateTime)Value : (DateTime)DefaultNewRowValue;
        }
        public override Type EditType
        {
            get { return typeof(DateTimeEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }
        public override object DefaultNewRowValue
        {
            // Evaluated on each read, so new rows and the editor fallback get the current moment.
            get { return DateTime.Now; }
        }
    }
    #endregion
}
