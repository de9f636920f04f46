/*
 * SLTPEditor adapted into a grid editing control. The grid reads the editor's decimal Value as a
 * string and writes strings back. Those strings are parsed into Value unless an edit cancel is in
 * progress.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.element
{
    class SltpEditingControl : SLTPEditor, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private int rowIndex;

        public SltpEditingControl()
        {
        }

        /// <summary>
        /// Cell styles are not applied; the editor keeps its own look.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get
            {
                return Value.ToString();
            }
            set
            {
                // Writes are ignored while cancelEdit is set or when the value is not a string.
                if (!cancelEdit && value is string)
                {
                    if (value.ToString() == "")
                    {
                        // Empty text means zero, so Min is first lowered to 0 when needed to keep
                        // zero in range; for example, Min 5 becomes 0.
                        if (Min != 0)
                            Min = 0;
                        Value = 0;
                    }
                    else
                    {
                        // Parsed with the current culture; text that is not a number makes
                        // decimal.Parse throw.
                        Value = decimal.Parse(value.ToString());
                    }
                }
            }
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            // Always reports no change, and writes are discarded.
            get { return false; }
            set { }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Every key, listed or not, stays with the editor.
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
                case Keys.Separator:
                case Keys.Decimal:
                case Keys.Oemcomma:
                    return true;
                default:
                    return true;
            }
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
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }
    }
}
