/*
 * Grid cell that edits a double through an SltpEditingControl. Initialization passes the cell's
 * range, increment and decimals to the editor, subscribes to its CancelEdit event and sets the
 * TagInfo result to Apply. Detaching unsubscribes that handler and parses the editor's text back
 * into the value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.element
{
    #region DataGrid element

    partial class SltpEditCell : DataGridViewTextBoxCell
    {
        #region IDetachableCell Members



        public override void DetachEditingControl()
        {
            // Any exception is swallowed, so the base detach always runs.
            try
            {

                double result = -1;
                string editorvalue = this.DataGridView.EditingControl.Text;
                double.TryParse(editorvalue, out result);
                SltpEditingControl editorctl = this.DataGridView.EditingControl as SltpEditingControl;
                if (editorctl != null)
                {
                    // Removes the handler added in InitializeEditingControl.
                    editorctl.CancelEdit -= new CancelEditHandler(SLTPCell_CancelEdit);
                }
                // Empty text stores 0.00.
                if (((SltpEditingControl)DataGridView.EditingControl).Text == "")
                {
                    Value = 0.00;
                }
                else if (result != -1)
                {
                    if (editorctl != null)
                    {
                        // A parsed number outside the editor's Min to Max range is stored as 0, so
                        // 150 with a range of 0 to 100 becomes 0.
                        if ((decimal)result < editorctl.Min || (decimal)result > editorctl.Max)
                        {
                            result = 0;
                        }
                    }
                    Value = result;
                }

            }
            catch
            {

            }
            base.DetachEditingControl();
        }
        #endregion

        private decimal min = -999999999, max = 999999999;


        private decimal inc = decimal.Zero;

        private int decimals;

        public SltpEditCell(decimal min, decimal max, decimal inc, int decimalPlaces)
            : base()
        {
            this.min = min;
            this.max = max;
            this.inc = inc;
            SetDecimalPlaces(decimalPlaces);

        }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            dataGridViewCellStyle.BackColor = Color.White;

            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // A null value leaves the editor unconfigured and without the CancelEdit handler.
            if (Value == null)
                return;
            SltpEditingControl value = this.DataGridView.EditingControl as SltpEditingControl;
            value.CancelEdit += new CancelEditHandler(SLTPCell_CancelEdit);
            value.Min = this.min;
            value.Max = this.max;
            value.Inc = this.inc;
            value.DecimalPlaces = this.decimals;
            value.CallChangeEvent = true;

            value.Value = (decimal)(double)Value;

            if (Tag is TagInfo)
            {
                // The remove button shows only when the TagInfo already has a non-empty
                // FormatedValue. Apply is recorded as the editing result when editing starts.
                value.ShowRemoveButton = !string.IsNullOrEmpty(((TagInfo)Tag).FormatedValue);
                ((TagInfo)Tag).EditingCellResult = EditingCellResult.Apply;
            }

            // Loading the editor does not count as an edit.
            DataGridView.NotifyCurrentCellDirty(false);
        }
        public override Type EditType
        {
            get { return typeof(SltpEditingControl); }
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
