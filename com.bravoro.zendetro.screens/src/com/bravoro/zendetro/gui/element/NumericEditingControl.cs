/*
 * Adapts a PFNumeric to the DataGridView editing-control contract. The grid assigns itself and the
 * row index and exchanges the value as text through EditingControlFormattedValue. Every value
 * change marks the control changed and the current cell dirty, which is how the grid learns of
 * edits. Text from the grid is clamped into Minimum..Maximum, and input that is not a string or
 * doesn't parse leaves the current value unchanged.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// The numeric editor of a NumericUpDownCell: a PFNumeric hosted by the grid. The cell sets
    /// range, increment and precision and reads Value back when the editor is detached.
    /// </summary>
    class NumericEditingControl : PFNumeric, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private int rowIndex;
        private bool valueChanged;

        public NumericEditingControl()
        {
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            set
            {
                decimal d;
                if (value is string && decimal.TryParse((string)value, out d))
                    Value = Math.Max(Minimum, Math.Min(Maximum, d));
            }
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Claims every key, so arrows and other navigation keys stay with the editor instead
            // of moving the grid's current cell.
            return true;
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                Select(0, Text.Length);
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            valueChanged = true;
            // Marks the grid's current cell dirty so the grid commits the edit; this is skipped
            // while no grid is attached.
            if (dataGridView != null)
                dataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(e);
        }
    }
}
