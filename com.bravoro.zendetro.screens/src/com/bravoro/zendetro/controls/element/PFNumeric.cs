/*
 * A NumericUpDown that steps by separate amounts while Ctrl or Alt alone is held, for arrow keys,
 * the mouse wheel and the spin buttons. It snaps its value to a multiple of RoundToValue on Enter,
 * on arrow key release and on focus loss, always within Minimum and Maximum. When ValueDescription
 * is set, the display is the formatted number followed by that text. Typed text is then parsed
 * back by keeping only digits, '.', ',' and '-'. Text that cannot be parsed leaves the value alone
 * and tints the background for 200 ms.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace com.bravoro.zendetro.controls.element
{
    [ToolboxItem(true)]
    public class PFNumeric : NumericUpDown
    {
        /// <summary>
        /// Used only after CtrlInc or AltInc has been assigned; until then the ordinary Increment
        /// applies.
        /// </summary>
        decimal ctrlInc = 1;
        decimal altInc = 1;

        private const int WM_MOUSEWHEEL = 0x020A;

        private bool ctrlIncSet = false;
        private bool altIncSet = false;

        private Timer blinkTimer;

        private IContainer components = null;

        public PFNumeric()
        {
            InitializeComponent();
            this.ThousandsSeparator = true;
        }

        /// <summary>
        /// Ctrl or Alt with Up or Down steps once, and UpButton or DownButton picks the matching
        /// increment. The key is suppressed and the base handler is skipped. Enter snaps the value
        /// before the base handler runs.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.Up && e.Modifiers == Keys.Alt)
            {
                UpButton();
                e.SuppressKeyPress = true;
                return;
            }
            else if (e.KeyCode == Keys.Down && e.Modifiers == Keys.Control ||
                e.KeyCode == Keys.Down && e.Modifiers == Keys.Alt)
            {
                DownButton();
                e.SuppressKeyPress = true;
                return;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                RoundToIncrement();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The wheel delta sits in the high word of WParam, so the sign of the whole 32-bit value
        /// is the sign of the delta. A turn of +120 steps up, -120 steps down. Each message steps
        /// once whatever its size. Exceptions while stepping are ignored, and the message then goes
        /// to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == WM_MOUSEWHEEL && this.Enabled)
                {
                    if (unchecked((int)m.WParam.ToInt64()) > 0)
                        UpButton();
                    else
                        DownButton();
                    return;
                }
            }
            catch
            { }

            base.WndProc(ref m);
        }

        public decimal CtrlInc
        {
            get
            {
                return ctrlInc;
            }
            set
            {
                ctrlInc = value;
                ctrlIncSet = true;
            }
        }

        public decimal AltInc
        {
            get
            {
                return altInc;
            }
            set
            {
                altInc = value;
                altIncSet = true;
            }
        }

        /// <summary>
        /// Swaps in the modifier's step for a single base step and restores Increment afterwards.
        /// Ctrl is checked before Alt, and the modifiers must match exactly. Example: Increment
        /// 0.01 and CtrlInc 1 with Ctrl held take 5.00 to 6.00, and Increment goes back to 0.01.
        /// </summary>
        public override void UpButton()
        {
            decimal oldInc = this.Increment;
            if (ctrlIncSet && Control.ModifierKeys == Keys.Control)
            {
                this.Increment = ctrlInc;
            }
            else
                if (altIncSet && Control.ModifierKeys == Keys.Alt)
                {
                    this.Increment = altInc;
                }
            base.UpButton();
            this.Increment = oldInc;
        }

        /// <summary>
        /// Same swap-and-restore as UpButton, stepping down.
        /// </summary>
        public override void DownButton()
        {
            decimal oldInc = this.Increment;
            if (ctrlIncSet && Control.ModifierKeys == Keys.Control)
            {
                this.Increment = ctrlInc;
            }
            else
                if (altIncSet && Control.ModifierKeys == Keys.Alt)
                {
                    this.Increment = altInc;
                }
            base.DownButton();
            this.Increment = oldInc;
        }

        /// <summary>
        /// Rounds to the nearest multiple of roundTo, but never returns less than one step in
        /// magnitude: RoundTo(0.3, 1) gives 1, and RoundTo(-0.3, 1) gives -1. A zero step or a
        /// zero number is returned unchanged.
        /// </summary>
        public static decimal RoundTo(decimal number, decimal roundTo)
        {
            if (roundTo == 0)
                return number;
            if (number == 0)
                return number;
            // Math.Round on a decimal rounds halves to even: RoundTo(2.5, 1) gives 2 and
            // RoundTo(3.5, 1) gives 4.
            decimal result = Math.Round(number / roundTo) * roundTo;

            // Any result whose magnitude is not above roundTo becomes one step with the sign of
            // the number.
            if (!(Math.Abs(result) > roundTo))
                return number < 0 ? -roundTo : roundTo;
            else
                return result;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            RoundToIncrement();
        }

        /// <summary>
        /// Snaps after an arrow key is released, so a step that left the grid lands back on a
        /// multiple.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                RoundToIncrement();
            }
        }

        /// <summary>
        /// Clamps the rounded value into Minimum..Maximum before assigning it, since NumericUpDown
        /// rejects out-of-range values. Example: Increment 5 and Value 12 give 10; Value 2 gives 5,
        /// because RoundTo never returns less than one step.
        /// </summary>
        public void RoundToIncrement()
        {
            decimal rd = RoundTo(this.Value, this.RoundToValue);
            if (rd < this.Minimum)
            {
                this.Value = this.Minimum;
            }
            else
                if (rd > Maximum)
                {
                    this.Value = this.Maximum;
                }
                else
                    this.Value = rd;
        }

        /// <summary>
        /// Any negative value means RoundToValue follows the current Increment.
        /// </summary>
        private decimal roundTo = -1;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal RoundToValue 
        {
            get
            {
                if (this.roundTo < 0)
                    return Increment;
                return this.roundTo;
            }
            set
            {
                this.roundTo = value;
            }
        }

        public decimal GetValue()
        {
            return Value;
        }

        private string valueDescription;

        /// <summary>
        /// Setting it refreshes the display; null brings back the plain base formatting and
        /// parsing.
        /// </summary>
        public string ValueDescription 
        {
            get
            {
                return valueDescription;
            }
            set
            {
                valueDescription = value;
                UpdateEditText();
            } 
        }

        bool updated = false;

        /// <summary>
        /// Formats with "N" and DecimalPlaces, so current-culture group separators appear. Example
        /// in en-US: 1234.5 with 2 places and "units" shows "1,234.50 units". The updated flag
        /// routes any validation raised by this write to the base parser.
        /// </summary>
        protected override void UpdateEditText()
        {
            if (valueDescription == null)
            {
                base.UpdateEditText();
                return;
            }
            Decimal val = this.Value;
            updated = true;
            this.Text = this.Value.ToString("N" + this.DecimalPlaces.ToString()) + " " + valueDescription;
            updated = false;
        }

        public override void ResetText()
        {
            base.ResetText();
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Example: "1,234.50 units" is filtered to "1,234.50" and parsed with NumberStyles.Any in
        /// the current culture to 1234.5, then clamped to Minimum..Maximum. The caret then goes to
        /// the start.
        /// </summary>
        protected override void ValidateEditText()
        {
            if (valueDescription == null)
            {
                base.ValidateEditText();
                return;
            }
            if (updated)
            {
                base.ValidateEditText();
                return;
            }
            string numStr = this.Text;
            Double number = 0;
            string txt = "";
            for (int i = 0; i < numStr.Length; i++)
            {
                if (Char.IsDigit(numStr[i]) || Char.IsNumber(numStr[i]) ||
                    numStr[i] == '.' || numStr[i] == ',' || numStr[i] == '-')
                {
                    txt += numStr[i];
                }
            }
            if (Double.TryParse(txt, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out number))
            {
                if ((decimal)number > this.Maximum)
                {
                    this.Value = this.Maximum;
                }
                else
                    if ((decimal)number < this.Minimum)
                    {
                        this.Value = this.Minimum;
                    }
                    else
                    {
                        this.Value = (decimal)number;
                    }
                this.Select(0, 0);
            }
            else
            {
                // Parsing failed, so the value stays as it was. A timer is created only if none is
                // pending, so repeated failures within 200 ms share one reset.
                this.BackColor = System.Drawing.Color.LightSalmon;
                this.Invalidate();
                if (blinkTimer == null)
                {
                    blinkTimer = new Timer();
                    blinkTimer.Interval = 200;
                    blinkTimer.Tick += new EventHandler(blinkTimer_Tick);
                    blinkTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// One-shot: clears the tint by setting BackColor to Empty, then disposes the timer so the
        /// next failure creates a new one.
        /// </summary>
        private void blinkTimer_Tick(object sender, EventArgs e)
        {
            if (blinkTimer != null)
            {
                blinkTimer.Enabled = false;
                this.BackColor = System.Drawing.Color.Empty;
                blinkTimer.Dispose();
                blinkTimer = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
