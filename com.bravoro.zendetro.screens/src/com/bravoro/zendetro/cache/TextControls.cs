/*
 * Five thin wrappers (a PFNumeric spinner, text box, combo box, label and button) give stock
 * controls one shared drawing setup. Each constructor turns on AllPaintingInWmPaint and
 * DoubleBuffer, then calls UpdateStyles. Painting then happens off-screen in a single pass and is
 * copied to the screen at once, which cuts flicker when the control redraws often.
 */
namespace com.bravoro.zendetro.cache
{
    using System.Windows.Forms;
    using com.bravoro.zendetro.controls.element;

    public class MyNumericUpDown : PFNumeric
    {
        public MyNumericUpDown()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // UpdateStyles pushes the changed style bits to the live control. Without it they may
            // not take effect until the window is recreated.
            UpdateStyles();
        }
    }

    public class MyTextBox : TextBox
    {
        public MyTextBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }


    public class MyCombobox : ComboBox
    {
        public MyCombobox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }

    public class MyLabel : Label
    {
        public MyLabel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }

    public class MyButton : Button
    {
        public MyButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }
}
