/*
 * Pairs a PFNumeric with a remove button and copies Min, Max, Inc and DecimalPlaces onto the
 * numeric. Outcomes are reported through one CancelEdit event: Escape gives Cancel, the button
 * gives Remove, and value changes give Change only while CallChangeEvent is true. Value returns
 * the last value seen by the ValueChanged handler; RealValue reads the numeric directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
    public partial class SLTPEditor : UserControl
    {
        /// <summary>
        /// Updated only in priceNumeric_ValueChanged, so it follows Value's setter only when
        /// Utils.SetNumericValue raises ValueChanged.
        /// </summary>
        decimal _value;
        /// <summary>
        /// Defaults reported by Min and Max; the inner numeric keeps its own limits until Min or
        /// Max is assigned.
        /// </summary>
        decimal _min = -999999999;
        decimal _max = 999999999;
        public bool cancelEdit = false;
        decimal _inc;
        int _decimalPlaces;

        public decimal  RealValue
        {
            get
            {
                return priceNumeric.Value;
            }
        }
        public decimal Value 
        {
            get
            {
                return _value;
            }
            set 
            {
                Utils.SetNumericValue(priceNumeric, value);
            } 
        }
        public decimal  Min 
        {
            get
            {
                return _min;
            }
            set 
            {
                _min = value; priceNumeric.Minimum = _min;
            } 
        }
        public decimal  Max 
        {
            get
            {
                return _max;
            }
            set 
            {
                _max = value; priceNumeric.Maximum = _max;
            } 
        }
        public decimal Inc 
        {
            get
            {
                return _inc;
            }
            set 
            {
                _inc = value; priceNumeric.Increment = _inc;
            } 
        }
        public int DecimalPlaces
        {
            get
            {
                return _decimalPlaces;
            }
            set
            {
                _decimalPlaces = value; priceNumeric.DecimalPlaces = _decimalPlaces;
            }
        }

        public bool ShowRemoveButton
        {
            set { removeButton.Visible = value; }
        }

        public SLTPEditor()
        {
            InitializeComponent();

            // A negative value makes rounding follow the numeric's current Increment, so a later
            // Inc also changes the rounding step.
            priceNumeric.RoundToValue = -1;
        }

        private void priceNumeric_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape && CancelEdit != null)
                CancelEdit(EditingCellResult.Cancel);
        }

        public event CancelEditHandler CancelEdit;

        private void removeButton_Click(object sender, EventArgs e)
        {
            if (CancelEdit != null)
                CancelEdit(EditingCellResult.Remove);
        }

        public bool CallChangeEvent = false;

        /// <summary>
        /// Change is raised before _value is updated, so a handler reading Value sees the previous
        /// number while RealValue already has the new one.
        /// </summary>
        private void priceNumeric_ValueChanged(object sender, EventArgs e)
        {
            if (CallChangeEvent && CancelEdit != null)
                CancelEdit(EditingCellResult.Change);
            _value = priceNumeric.Value;
        }

        /// <summary>
        /// Reads the inner numeric's displayed text; setting it stores text on this control only
        /// and does not change what the getter returns.
        /// </summary>
        public override string Text
        {
            get
            {
                return priceNumeric.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
