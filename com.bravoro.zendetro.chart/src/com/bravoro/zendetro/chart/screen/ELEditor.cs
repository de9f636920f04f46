/*
 * A window that shows a given string in a text box. The constructor builds the designer controls,
 * adds further components, sizes the form and displays it at once. The two small adapter classes
 * each keep a reference back to a ScreenForm.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.chart.screen
{
    /// <summary>
    /// Summary description for ScreenForm.
    /// </summary>
    internal partial class ScreenForm : System.Windows.Forms.Form
    {
        public System.Windows.Forms.TextBox contentBox;
        internal System.Windows.Forms.Button okButton;
        internal System.Windows.Forms.Button cancel;
        internal System.Windows.Forms.Panel contentPanel;
        internal System.Windows.Forms.ScrollableControl scrollHost;
        private ScreenAdapterB adapterB;
        private ScreenAdapterA adapterA;

        public ScreenForm(string str)
        {
            InitializeComponent();
            try
            {
                // Failures here are written to standard error and swallowed, so the form still
                // opens and shows the text.
                InitializeMyComponent();
            }
            catch (Exception e)
            {
                com.bravoro.zendetro.util.Utils.WriteStackTrace(e, Console.Error);
            }
            // Places the window at 100, 100 with a size of 800 by 600, overriding the designer's
            // bounds.
            this.SetBounds(100, 100, 800, 600);
            contentBox.Text = str;
            // Show opens the form without blocking, so constructing it is enough to display it.
            this.Show();
        }
    }

    internal class ScreenAdapterA
    {
        internal ScreenForm adaptee;

        internal ScreenAdapterA(ScreenForm adaptee)
        {
            this.adaptee = adaptee;
        }
    }

    internal class ScreenAdapterB
    {
        internal ScreenForm owner;

        internal ScreenAdapterB(ScreenForm adaptee)
        {
            owner = adaptee;
        }
    }
}
