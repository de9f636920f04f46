/*
 * A fixed-size dialog that asks for a new connection name. The constructor replaces the designer's
 * placeholder texts with localized ones. Enter triggers OK and Escape triggers Cancel, and after
 * OK the caller reads ConnectionName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.screen
{
    public partial class NewConnNameScr : Form
    {
        public NewConnNameScr()
        {
            InitializeComponent();

            this.Icon = util.Resources.getIcon("resources.main.icons.connect.ico");
            this.Text = util.Resources.getResource("Enter new connection name");

            label1.Text = util.Resources.getResource("New connection: ");
            this.okButton.Text = util.Resources.getResource("ok");
            this.cancelButton.Text = util.Resources.getResource("cancel");
        }

        /// <summary>
        /// Returns the text box contents exactly as typed, with no trimming or validation, so it is
        /// an empty string when nothing was entered.
        /// </summary>
        public string ConnectionName
        {
            get { return this.textBox1.Text; }
        }

        private void textBox1_KeyDown(object sender, EventArgs e)
        {

        }
    }
}
