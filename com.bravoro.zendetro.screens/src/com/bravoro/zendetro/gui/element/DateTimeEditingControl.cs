/*
 * DateTimePicker adapted into a grid editing control for date and time cells. The grid passes
 * values in and out as strings through EditingControlFormattedValue. Each change in the picker
 * flags the control as changed and marks the grid's current cell dirty, so the edit gets
 * committed.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
    class DateTimeEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private bool valueChanged;
        private int rowIndex;

        public DateTimeEditingControl()
        {
            // Spin buttons replace the drop-down calendar, so the same editor serves time-only
            // formats.
            ShowUpDown = true;
        }

        public object EditingControlFormattedValue
        {
            get
            {
                // Formatted with the current culture's default DateTime text, which the setter's
                // DateTime.Parse reads back.
                return Value.ToString();
            }
            set
            {
                // Non-string values are ignored. An unparsable string makes DateTime.Parse throw.
                if (value is string)
                {
                    Value = DateTime.Parse(value.ToString());
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Navigation keys stay with the picker, so the arrows step through the date parts
            // instead of leaving the cell. All other keys go to the grid.
            switch (key & Keys.KeyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return false;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        /// <summary>
        /// Flags the change and tells the grid the current cell holds an uncommitted edit.
        /// EditingControlDataGridView must already be set when the value changes.
        /// </summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            valueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(eventargs);
        }
    }
}
