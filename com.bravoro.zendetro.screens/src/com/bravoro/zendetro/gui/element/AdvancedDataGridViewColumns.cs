/*
 * Grid cells and their editing controls that replace the default keyboard and value handling. The
 * text and combo editors intercept Enter before normal processing, and the text editor also
 * intercepts Down and Up. They then ask the owning grid, cast to IAdvancedEditCell, to move the
 * current cell up or down. Each cell names its editor through EditType and copies its own settings
 * onto it in InitializeEditingControl. The combo cell can also accept typed entries: on detach or
 * in SetValue a new text is added to Items, mirrored into the TagInfo in Tag, and stored as the
 * value. Both editors require the grid to implement IAdvancedEditCell, and the combo cell expects
 * it to be an AdvancedDataGridView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;

namespace com.bravoro.zendetro.gui.element
{
    #region AdvancedDataGridViewTextBoxCellandEditingControl

    public class AdvancedDataGridViewTextBoxEditingControl : DataGridViewTextBoxEditingControl
    {
        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            // Masking with Keys.KeyCode keeps only the key-code bits of WParam, so the switch
            // compares plain keys.
            Keys keyCode = (Keys)(int)msg.WParam & Keys.KeyCode;

            // Handles key-down (0x100) messages, and character (0x102) messages for Enter, so the
            // row move is not left to default handling.
            if (msg.Msg == 0x100 || (msg.Msg == 0x0102 && keyCode == Keys.Return))
            {
                switch (keyCode)
                {
                    // Right falls through to the base handling, like every key not listed.
                    case Keys.Right:
                        break;

                    // Returning true marks the message as handled, so the default Enter processing
                    // does not also run.
                    case Keys.Return:
                        ((IAdvancedEditCell)this.EditingControlDataGridView).MoveDown();
                        return true;

                    case Keys.Down:
                        ((IAdvancedEditCell)this.EditingControlDataGridView).MoveDown();
                        return true;

                    case Keys.Up:
                        // With allowUpDownKey set, which is the default, Up moves to the row
                        // above. When the cell turns it off, Up moves down just like Down and
                        // Enter.
                        if (allowUpDownKey)
                        {
                            ((IAdvancedEditCell)this.EditingControlDataGridView).MoveUp();
                        }
                        else
                        {
                            ((IAdvancedEditCell)this.EditingControlDataGridView).MoveDown();
                        }
                        return true;
                    default:
                        break;
                }
            }

            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// Overwritten from AdvancedDataGridViewTextBoxCell.AllowUpDownKey each time the editor is
        /// initialized, so it reflects the cell currently being edited.
        /// </summary>
        public bool allowUpDownKey = true;
    }
    /// <summary>
    /// Advanced Datagrid textboxcell
    /// </summary>
    public class AdvancedDataGridViewTextBoxCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get
            {
                return typeof(AdvancedDataGridViewTextBoxEditingControl);
            }
        }
        /// <summary>
        /// Per-cell setting pushed to the editor's allowUpDownKey in InitializeEditingControl.
        /// </summary>
        public bool AllowUpDownKey = true;

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The editor exists only after the base call, so it is fetched afterwards. EditType
            // makes it an AdvancedDataGridViewTextBoxEditingControl.
            AdvancedDataGridViewTextBoxEditingControl value = this.DataGridView.EditingControl as AdvancedDataGridViewTextBoxEditingControl;
            value.allowUpDownKey = AllowUpDownKey;
        }
    }
    #endregion

    #region AdvancedDataGridViewComboBoxCellandEditingControl

    public class AdvancedDataGridViewComboBoxEditingControl : DataGridViewComboBoxEditingControl
    {
        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            Keys keyCode = (Keys)(int)msg.WParam & Keys.KeyCode;

            // Both key-down and character messages for Enter are intercepted here. Every other key
            // goes to the base handling, so the arrow keys keep the combo's own behaviour.
            if (msg.Msg == 0x100 || msg.Msg == 0x0102)
            {
                switch (keyCode)
                {
                    case Keys.Return:
                        ((IAdvancedEditCell)this.EditingControlDataGridView).MoveDown();
                        return true;
                    default:
                        break;
                }
            }

            return base.PreProcessMessage(ref msg);
        }
    }
    /// <summary>
    /// Advanced Datagrid combo cell
    /// </summary>
    public class AdvancedDataGridViewComboBoxCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// When set, the editor accepts free text, and typed entries are added to Items on detach
        /// or in SetValue.
        /// </summary>
        private bool allowEditItem;
        public bool AllowEditItem
        {
            get
            {
                return allowEditItem;
            }
            set
            {
                allowEditItem = value;
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(AdvancedDataGridViewComboBoxEditingControl);
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // NeedCallComboEvent is held false while the base call loads the editor and is set
            // back to true afterwards. The cast assumes the grid is an AdvancedDataGridView.
            if (this.DataGridView != null)
                ((AdvancedDataGridView)this.DataGridView).NeedCallComboEvent = false;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (allowEditItem)
            {
                AdvancedDataGridViewComboBoxEditingControl dataGridViewComboBoxEditingControl = this.DataGridView.EditingControl as AdvancedDataGridViewComboBoxEditingControl;
                // DropDown style lets the user type text that is not in the list, and Suggest
                // offers matching items as they type.
                dataGridViewComboBoxEditingControl.DropDownStyle = ComboBoxStyle.DropDown;
                dataGridViewComboBoxEditingControl.AutoCompleteMode = AutoCompleteMode.Suggest;
            }
            if (this.DataGridView != null)
                ((AdvancedDataGridView)this.DataGridView).NeedCallComboEvent = true;
        }

        public override void DetachEditingControl()
        {
            base.DetachEditingControl();
            if (allowEditItem)
            {
                // Typed text that is new is added as a permanent item so that the value is one of
                // Items. The text is also mirrored into the TagInfo's FormatedValue before being
                // set as Value.
                string text = this.DataGridView.EditingControl.Text;
                if (!this.Items.Contains(text))
                {
                    this.Items.Add(text);
                }
                if (Tag != null && Tag is TagInfo)
                {
                    ((TagInfo)Tag).FormatedValue = text;
                }
                Value = text;
            }
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            // A non-empty value not yet in Items is added first so the cell can hold it. The
            // nested Value assignment then finds the item present and skips this block.
            if (allowEditItem && value != null && value.ToString() != "" && !this.Items.Contains(value.ToString()))
            {
                this.Items.Add(value.ToString());
                if ((Tag != null))
                {
                    ((TagInfo)Tag).FormatedValue = value.ToString();
                }
                Value = value;
            }
            // When the current value is a LocalizedItem, an incoming display string is swapped for
            // the item whose Translation equals it. With no match the value passes through
            // unchanged. Any exception in the lookup is swallowed, and the value is stored as it
            // came in.
            try
            {
                if (this.Value is com.bravoro.zendetro.controls.table.setupscreen.LocalizedItem && value != null)
                {

                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        if (((com.bravoro.zendetro.controls.table.setupscreen.LocalizedItem)Items[i]).Translation == value.ToString())
                        {
                            value = Items[i];
                            break;
                        }
                    }
                }
            }
            catch
            { }
            return base.SetValue(rowIndex, value);
        }

        /// <summary>
        /// Adds an item only once; duplicates are ignored.
        /// </summary>
        public void AddItem(string item)
        {
            if (!this.Items.Contains(item))
            {
                this.Items.Add(item);
            }
        }

        public void RemoveItem(string item)
        {
            // When one item is left, the value is cleared first, whichever item is being removed,
            // so the cell does not keep pointing at the last item after it goes.
            if (this.Items.Count == 1)
            {
                this.Value = null;
            }
            if (this.Items.Contains(item))
            {
                this.Items.Remove(item);
            }

        }
    }
    #endregion
}
