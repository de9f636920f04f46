/*
 * A password change dialog bound to one BaseDataCache, which supplies the current password, the
 * vendor name and the order stream. Clicking OK calls changePwd. changePwd validates the three
 * boxes and builds a Hashtable message. It sends the message synchronously and reads the reply
 * back from the same table. The cached password is updated only after the server accepts the
 * change. changePwd reads mBaseDataCache.Password first, so the cache must be set, as the public
 * constructor does.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.util;

//-------------------------------------ChangePassScr.cs----------------------------------
namespace com.bravoro.zendetro.controls.screen
{
    /// <summary>
    /// Dialog that checks the old password against the cache, validates the new one and sends a
    /// CHANGE_PASSWORD message on the order stream.
    /// </summary>
    public class ChangePassScr : Form
    {
        protected Label OldPasswordLabel;

        protected Label NewPasswordLabel;

        protected Label ComfirmPasswordLabel;

        protected TextBox OldPasswordTextBox;

        protected TextBox NewPasswordTextBox;

        protected TextBox ConfirmPasswordTextBox;

        private Button OKButton;

        private Button CancelButton2;

        private GroupBox groupBox1;

        private Container components;

        private BaseDataCache mBaseDataCache;

        /// <summary>
        /// This constructor builds the controls and applies the localized texts. The public
        /// constructor chains to it before storing the cache.
        /// </summary>
        protected ChangePassScr()
        {
            this.InitializeComponent();
            this.LocalizeTexts();
        }

        /// <summary>
        /// Adds the vendor name to the title only when the parent cache runs more than one
        /// connection.
        /// </summary>
        public ChangePassScr(BaseDataCache dataCache) : this()
        {
            this.mBaseDataCache = dataCache;
            // LocalizeTexts has already run through this(), so the vendor suffix is appended to
            // the localized title, for example "Title(Vendor)".
            if (this.mBaseDataCache.ParentMultiCache != null && this.mBaseDataCache.ParentMultiCache.IsSingleConnection==false)
            {
                this.Text = this.Text + "(" + this.mBaseDataCache.VendorName + ")";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The texts set here are replaced by LocalizeTexts, which runs right after this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.OldPasswordLabel = new Label();
            this.OldPasswordTextBox = new TextBox();
            this.NewPasswordLabel = new Label();
            this.ComfirmPasswordLabel = new Label();
            this.NewPasswordTextBox = new TextBox();
            this.ConfirmPasswordTextBox = new TextBox();
            this.OKButton = new Button();
            this.CancelButton2 = new Button();
            this.groupBox1 = new GroupBox();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.OldPasswordLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0xcc);
            this.OldPasswordLabel.Location = new Point(8, 15);
            this.OldPasswordLabel.Name = "OldPasswordLabel";
            this.OldPasswordLabel.Size = new Size(143, 22);
            this.OldPasswordLabel.TabIndex = 0;
            this.OldPasswordLabel.Text = "OldPassword";
            this.OldPasswordLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.OldPasswordTextBox.Location = new Point(0x9d, 17);
            this.OldPasswordTextBox.Name = "OldPasswordTextBox";
            this.OldPasswordTextBox.PasswordChar = '*';
            this.OldPasswordTextBox.Size = new Size(0xb5, 20);
            this.OldPasswordTextBox.TabIndex = 1;
            this.NewPasswordLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0xcc);
            this.NewPasswordLabel.Location = new Point(8, 40);
            this.NewPasswordLabel.Name = "NewPasswordLabel";
            this.NewPasswordLabel.Size = new Size(143, 22);
            this.NewPasswordLabel.TabIndex = 2;
            this.NewPasswordLabel.Text = "NewPassword";
            this.NewPasswordLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.ComfirmPasswordLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0xcc);
            this.ComfirmPasswordLabel.Location = new Point(8, 65);
            this.ComfirmPasswordLabel.Name = "ComfirmPasswordLabel";
            this.ComfirmPasswordLabel.Size = new Size(143, 22);
            this.ComfirmPasswordLabel.TabIndex = 3;
            this.ComfirmPasswordLabel.Text = "ConfirmPassword";
            this.ComfirmPasswordLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.NewPasswordTextBox.Location = new Point(0x9d, 42);
            this.NewPasswordTextBox.Name = "NewPasswordTextBox";
            this.NewPasswordTextBox.PasswordChar = '*';
            this.NewPasswordTextBox.Size = new Size(0xb5, 20);
            this.NewPasswordTextBox.TabIndex = 4;
            this.ConfirmPasswordTextBox.Location = new Point(0x9d, 67);
            this.ConfirmPasswordTextBox.Name = "ConfirmPasswordTextBox";
            this.ConfirmPasswordTextBox.PasswordChar = '*';
            this.ConfirmPasswordTextBox.Size = new Size(0xb5, 20);
            this.ConfirmPasswordTextBox.TabIndex = 5;
            this.OKButton.BackColor = Color.FromArgb(0, 212, 0xd0, 200);
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.FlatStyle = FlatStyle.System;
            this.OKButton.Location = new Point(0x71, 0x74);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(0x76, 0x1b);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = false;
            this.OKButton.Click += this.OKButton_Click;
            this.CancelButton2.BackColor = Color.FromArgb(0, 212, 0xd0, 200);
            this.CancelButton2.DialogResult = DialogResult.Cancel;
            this.CancelButton2.FlatStyle = FlatStyle.System;
            this.CancelButton2.Location = new Point(0xed, 0x74);
            this.CancelButton2.Name = "CancelButton2";
            this.CancelButton2.Size = new Size(0x76, 0x1b);
            this.CancelButton2.TabIndex = 1;
            this.CancelButton2.Text = "Cancel";
            this.CancelButton2.UseVisualStyleBackColor = false;
            this.CancelButton2.Click += this.CancelButton2_Click;
            this.groupBox1.Controls.Add(this.NewPasswordTextBox);
            this.groupBox1.Controls.Add(this.OldPasswordLabel);
            this.groupBox1.Controls.Add(this.OldPasswordTextBox);
            this.groupBox1.Controls.Add(this.ConfirmPasswordTextBox);
            this.groupBox1.Controls.Add(this.NewPasswordLabel);
            this.groupBox1.Controls.Add(this.ComfirmPasswordLabel);
            this.groupBox1.Location = new Point(8, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x15b, 0x60);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.AcceptButton = this.OKButton;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.CancelButton2;
            this.ClientSize = new Size(0x16b, 0x9b);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.OKButton);
            base.Controls.Add(this.CancelButton2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePassScr";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += this.ChangePassScr_Load;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// These resource lookups replace the placeholder texts, including the window title.
        /// </summary>
        private void LocalizeTexts()
        {
            this.Text = Resources.getResource("pwd.title");
            this.OldPasswordLabel.Text = Resources.getResource("pwd.old");
            this.NewPasswordLabel.Text = Resources.getResource("pwd.new");
            this.ComfirmPasswordLabel.Text = Resources.getResource("pwd.confirm");
            this.OKButton.Text = Resources.getResource("Ok");
            this.CancelButton2.Text = Resources.getResource("cancel");
        }

        /// <summary>
        /// Checks run in order: old password, matching confirmation, then a new password that is
        /// not blank after trimming; the first failure shows its message and stops.
        /// </summary>
        protected virtual void changePwd()
        {
            // This is an exact, case-sensitive comparison with the password held in the cache.
            if (this.OldPasswordTextBox.Text != this.mBaseDataCache.Password)
            {
                MessageBox.Show(this, Resources.getResource("pwd.wrong_old"));
                return;
            }
            if (this.NewPasswordTextBox.Text != this.ConfirmPasswordTextBox.Text)
            {
                MessageBox.Show(this, Resources.getResource("pwd.wrong_confirm"));
                return;
            }
            // A new password of only spaces, such as "   ", trims to length 0 and is rejected.
            if (this.NewPasswordTextBox.Text.Trim().Length < 1)
            {
                MessageBox.Show(this, Resources.getResource("pwd.wrong_confirm1"));
                return;
            }
            Hashtable hashtable = new Hashtable();
            // useCurrentSession is always true here; the subclass decides it per constructor.
            hashtable["useCurrentSession"] = true;
            hashtable["newPassword"] = this.NewPasswordTextBox.Text;
            hashtable["oldPassword"] = this.OldPasswordTextBox.Text;
            hashtable["msgId"] = "CHANGE_PASSWORD";
            // Without a connected order stream, nothing is sent, "pwd.not_changed" is shown and
            // the dialog stays open.
            if (this.mBaseDataCache != null && this.mBaseDataCache.OrderStream != null &&
                this.mBaseDataCache.OrderStream.Connected)
            {
                // The reply is read back from the same hashtable under "resultString" after the
                // send.
                this.mBaseDataCache.OrderStream.SendMessageToVendor(hashtable);	
                string text = (string) hashtable["resultString"];
                if (text != null && text == "accepted")
                {
                    MessageBox.Show(this, Resources.getResource("pwd.changed"));
                    // The cached password is updated only after the server answers "accepted".
                    this.mBaseDataCache.Password = this.NewPasswordTextBox.Text;
                    this.DialogResult = DialogResult.OK;
                    base.Close();
                    return;
                }
                else
                {
                    // Any other result string is used as a resource key for the message shown.
                    MessageBox.Show(this, Resources.getResource(text));
                    return;
                }
            }
            else
            {
                MessageBox.Show(this, Resources.getResource("pwd.not_changed"));
            }
        }

        /// <summary>
        /// Shown modeless with Show, so the caller does not wait for the outcome.
        /// </summary>
        public static void ChangePassScrShow(BaseDataCache dataCache)
        {
            // The dialog gets its icon before it is shown.
            ChangePassScr changePassScr = new ChangePassScr(dataCache);
            changePassScr.Icon = Resources.getIcon("resources.main.icons.change_password.ico");
            changePassScr.Show();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            this.changePwd();
        }

        /// <summary>
        /// Cancel sets the result explicitly and closes, with no message sent.
        /// </summary>
        private void CancelButton2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void ChangePassScr_Load(object sender, EventArgs e)
        {
        }
    }
}
