using System;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// The key and selection handlers of the instrument lookup used as a grid cell editor.
    /// </summary>
    partial class InstrumentLookupEditingControl
    {
        /// <summary>A new choice marks the cell dirty so the grid commits it.</summary>
        private void InstrumentLookupEditingControl_SelectedItemsChange(string item)
        {
            valueChanged = true;
            if (dataGridView != null)
                dataGridView.NotifyCurrentCellDirty(true);
        }

        private void Combo_EscapePress(string text)
        {
            if (EscapePress != null)
                EscapePress(text);
        }

        private void Combo_EnterPress(string text)
        {
            if (EnterPress != null)
                EnterPress(text);
        }

        /// <summary>Raises EnterPress with the current choice, as an Enter in the combo would.</summary>
        public void InvokeEnterPress()
        {
            Combo_EnterPress(SelectedItems);
        }
    }
}
