using System;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// The range setters of the SL/TP cell and the handling of the editor's cancel, remove and
    /// change buttons.
    /// </summary>
    partial class SltpEditCell
    {
        /// <summary>Lowest value the editor accepts.</summary>
        public void SetRangeMin(decimal value)
        {
            min = value;
            SltpEditingControl editor = CurrentEditor;
            if (editor != null)
                editor.Min = value;
        }

        /// <summary>Highest value the editor accepts.</summary>
        public void SetRangeMax(decimal value)
        {
            max = value;
            SltpEditingControl editor = CurrentEditor;
            if (editor != null)
                editor.Max = value;
        }

        private SltpEditingControl CurrentEditor
        {
            get
            {
                if (DataGridView == null || !IsInEditMode)
                    return null;
                return DataGridView.EditingControl as SltpEditingControl;
            }
        }

        /// <summary>Number of decimals the editor shows.</summary>
        private void SetDecimalPlaces(int decimalPlaces)
        {
            decimals = decimalPlaces;
        }

        /// <summary>
        /// A button of the editor ends the edit: the result is kept in the cell's TagInfo for the
        /// panel's end-edit handler; a cancel restores the old value first.
        /// </summary>
        private void SLTPCell_CancelEdit(EditingCellResult result)
        {
            if (Tag is TagInfo)
                ((TagInfo)Tag).EditingCellResult = result;
            if (DataGridView == null)
                return;
            if (result == EditingCellResult.Cancel)
                DataGridView.CancelEdit();
            DataGridView.EndEdit();
        }
    }
}
