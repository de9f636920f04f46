/*
 * Grid cell that edits a text value through an InstrumentLookupEditingControl filled from the
 * cell's Items list. Initialization loads the items, selects the current value and subscribes to
 * the editor's Escape, Enter and selection events. Detaching unsubscribes those handlers and,
 * unless Escape was pressed, writes the editor's SelectedItems back as the value. Enter commits
 * the edit and asks the grid, as an IAdvancedEditCell, to move down.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    #region DataGrid element



    public class InstrumentLookupCell : DataGridViewTextBoxCell
    {

        /// <summary>
        /// Choices offered in the editor, shown by their ToString text.
        /// </summary>
        public List<Object> Items = new List<Object>();
        /// <summary>
        /// Set by Escape and reset on each initialization. While set, detaching leaves Value
        /// unchanged.
        /// </summary>
        bool cancel;


        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {

            // Changing the style before the base call gives the editor a white background.
            dataGridViewCellStyle.BackColor = Color.White;


            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            cancel = false;
            InstrumentLookupEditingControl value = this.DataGridView.EditingControl as InstrumentLookupEditingControl;


            string[] items = new string[Items.Count];
            for (int i = 0; i < Items.Count; i++)
            {
                items[i] = Items[i].ToString();
            }
            value.Combo.Font = dataGridViewCellStyle.Font;
            // The current value's text, or null for an empty cell, is passed as the selection.
            value.AddItemsWithClear(items, false, this.Value == null ? null : this.Value.ToString());
            // Removed again in DetachEditingControl. A new delegate for the same method and target
            // removes the earlier one, because C# delegate equality compares target and method.
            value.EscapePress += new StringHandler(value_EscapePress);
            value.EnterPress += new StringHandler(value_EnterPress);

            value.SelectedItemsChange += new StringHandler(value_SelectedItemsChange);
            value.InvokeEnterPress();
        }

        void value_EnterPress(string message)
        {
            // Commits first, which runs DetachEditingControl and stores SelectedItems, and then
            // moves to the next row.
            if (DataGridView != null)
                DataGridView.EndEdit();
            if (DataGridView != null)
                ((IAdvancedEditCell)DataGridView).MoveDown();

        }

        public override void DetachEditingControl()
        {
            if (DataGridView != null && DataGridView.EditingControl is InstrumentLookupEditingControl)
            {
                ((InstrumentLookupEditingControl)DataGridView.EditingControl).EscapePress -= new StringHandler(value_EscapePress);
                ((InstrumentLookupEditingControl)DataGridView.EditingControl).EnterPress -= new StringHandler(value_EnterPress);
                ((InstrumentLookupEditingControl)DataGridView.EditingControl).SelectedItemsChange -= new StringHandler(value_SelectedItemsChange);
            }
            // SelectedItems is read before base.DetachEditingControl runs.
            if (DataGridView != null && DataGridView.EditingControl is InstrumentLookupEditingControl && !cancel)
            {
                Value = ((InstrumentLookupEditingControl)DataGridView.EditingControl).SelectedItems;
            }
            base.DetachEditingControl();
        }
        void value_EscapePress(string message)
        {
            cancel = true;
            if (IsInEditMode && DataGridView != null)
            {
                // CancelEdit restores the previous value and EndEdit leaves edit mode. With cancel
                // set, the detach that follows does not overwrite the value.
                DataGridView.CancelEdit();
                DataGridView.EndEdit();
            }
        }

        void value_SelectedItemsChange(string message)
        {
        }



        public override Type EditType
        {
            get { return typeof(InstrumentLookupEditingControl); }

        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }
        public override object DefaultNewRowValue
        {
            get { return ""; }
        }
        protected override void Dispose(bool disposing)
        {
            // A disposable Tag is disposed along with the cell, and the Tag is cleared.
            if (Tag != null)
            {
                IDisposable disposable = Tag as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                Tag = null;
            }
            base.Dispose(disposing);
        }
    }
    #endregion
}
