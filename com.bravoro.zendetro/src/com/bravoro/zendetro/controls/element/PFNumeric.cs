/*
 * Numeric up-down box that takes over mouse-wheel messages while enabled: each wheel message moves
 * Value by exactly one Increment, up for a positive wheel value and down otherwise, and a step
 * that would pass Minimum or Maximum is dropped rather than clamped. All other messages, and wheel
 * messages while disabled, go to the base control.
 */
#region Using directives

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

#endregion
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace com.bravoro.zendetro.controls.element
{
    /** extension of NumericUpDown control */
    public class PFNumeric : NumericUpDown
    {
        private const int WM_MOUSEWHEEL = 0x20A;
        private System.ComponentModel.IContainer components = null;

        public PFNumeric()
        {
            InitializeComponent();
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEWHEEL && Enabled)
            {
                // The wheel amount sits in the high 16 bits of the low word of WParam, so the sign
                // of those 32 bits read as an int gives the direction; the unchecked cast keeps
                // this working when the pointer is 64-bit.
                if (unchecked((int)m.WParam.ToInt64()) > 0)
                {
                    increment();
                }
                else
                {
                    decrement();
                }
            }
            else
                base.WndProc(ref m);
        }

        private void increment()
        {
            // For example Value 9.5, Increment 1 and Maximum 10 give 10.5 > 10, so the wheel
            // leaves 9.5 unchanged instead of moving to 10.
            if (Value + Increment > Maximum)
                return;

            Value += Increment;
        }

        private void decrement()
        {
            if (Value - Increment < Minimum)
                return;

            Value -= Increment;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
