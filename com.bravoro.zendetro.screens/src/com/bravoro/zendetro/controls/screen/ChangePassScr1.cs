/*
 * Changes the order-server password from a dialog. changePwd checks the old password against the
 * password in the connection parameters, then that the new one matches its confirmation and is not
 * blank, showing a message and stopping at the first failure. It then writes the request fields
 * into that same parameter table, sends it through the order stream and reads the outcome back
 * from the table. The constructor used decides whether the request applies to the current session.
 */
using System.Windows.Forms;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

//--------------------------- ChangePassScr1.cs ----------------
namespace com.bravoro.zendetro.controls.screen
{
    public class ChangePassScr1 : ChangePassScr
    {
        /// <summary>
        /// Parameter table that is both the source of the current password and the message sent to
        /// the server.
        /// </summary>
        private Hashtable connectParams;

        private com.bravoro.zendetro.commons.connection.IOrderStream orderStream;

        protected override void changePwd()
        {
            Hashtable hashtable = this.connectParams;
            string currentPassword = (string) hashtable["password"];
            if (this.OldPasswordTextBox.Text != currentPassword)
            {
                MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource("pwd.wrong_old"));
                return;
            }
            if (this.NewPasswordTextBox.Text != this.ConfirmPasswordTextBox.Text)
            {
                MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource("pwd.wrong_confirm"));
                return;
            }
            // Only whitespace-only input is rejected; a password such as ' ab ' passes and is sent
            // untrimmed.
            if (this.NewPasswordTextBox.Text.Trim().Length < 1)
            {
                MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource("pwd.wrong_confirm1"));
                return;
            }
            hashtable["newPassword"] = this.NewPasswordTextBox.Text;
            hashtable["oldPassword"] = this.OldPasswordTextBox.Text;
            hashtable["useCurrentSession"] = this.useCurrentSession;
            hashtable["msgId"] = "CHANGE_PASSWORD";
            if (this.orderStream != null)
            {
                this.orderStream.SendMessageToVendor(hashtable);
                // The outcome is read from the same table after the send; any text other than
                // accepted is used as a resource key for the error message.
                string resultString = (string) hashtable["resultString"];
                if (resultString != null && resultString == "accepted")
                {
                    MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource("pwd.changed"));
                    return;
                }
                else
                {
                    MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource(resultString));
                    return;
                }
            }
            else
            {
                MessageBox.Show(this, com.bravoro.zendetro.util.Resources.getResource("pwd.not_changed"));
            }
        }
        /// <summary>
        /// Set by each constructor: true when built from a live connection, false when given a bare
        /// parameter table.
        /// </summary>
        private bool useCurrentSession = true;
        public ChangePassScr1(com.bravoro.zendetro.commons.connection.Connection conn)
        {
            this.Text = this.Text + " ( " + conn.Name + " )";
            this.connectParams = conn.GetOrderServerConnectParams();
            this.orderStream = conn.OrderStream;
            this.useCurrentSession = true;
        }

        public ChangePassScr1(Hashtable pTable, com.bravoro.zendetro.commons.connection.IOrderStream orderStream)
        {
            this.connectParams = pTable;
            this.orderStream = orderStream;
            this.useCurrentSession = false;
        }
    }
}
