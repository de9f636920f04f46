using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// The Builder's output text: lines are appended; SetAllInactive greys the lines of the
    /// previous runs so that the current run's lines stand out.
    /// </summary>
    public class OutputControl : RichTextBox
    {
        private Color inactiveColor = Color.Gray;

        public OutputControl()
        {
            ReadOnly = true;
            WordWrap = false;
            BackColor = SystemColors.Window;
            BorderStyle = BorderStyle.None;
            Font = new Font(FontFamily.GenericMonospace, 9f);
        }

        public bool IsEmpty()
        {
            return TextLength == 0;
        }

        public void AddLine(string line)
        {
            SelectionStart = TextLength;
            SelectionLength = 0;
            SelectionColor = ForeColor;
            AppendText((line ?? String.Empty) + Environment.NewLine);
            ScrollToCaret();
        }

        public void SetAllInactive()
        {
            if (TextLength == 0)
                return;
            SelectAll();
            SelectionColor = inactiveColor;
            SelectionStart = TextLength;
            SelectionLength = 0;
        }
    }
}
