/*
 * Dialog for reserving a withdrawal on one account: the account's AvaliablePlusWithdraw total is
 * split between the amount to withdraw and the amount left available. The two numeric boxes and
 * the track bar show the same split. Each change handler recomputes the other controls under
 * syncLock, so their ValueChanged events do not bounce back. Cache updates for the selected
 * account refresh the limits and labels, and Execute sends the difference from the blocked sum as
 * an account operation request. Choosing an account in the lookup is what sets account, which the
 * handlers read.
 */
using System;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.screen
{
    public partial class WithdrawalOperationScr : Form
    {
        private BaseApplication app;
        private Account account;
        /// <summary>
        /// True while code is writing control values. The change handlers do nothing while it is
        /// set, which stops each update from triggering its partner.
        /// </summary>
        private bool syncLock;

        /// <summary>
        /// Designer set-up plus localized captions and the form icon.
        /// </summary>
        public WithdrawalOperationScr()
        {
            InitializeComponent();
            this.executeButton.Focus();
            this.Icon = Resources.getIcon("resources.panels.icons.balance.ico");

            accountLabel.Text = Resources.getResource("Account") + ":";
            balanceTitleLabel.Text = Resources.getResource("Current balance") + ":";
            marginTitleLabel.Text = Resources.getResource("Available margin") + ":";
            amountLabel.Text = Resources.getResource("Withdrawal amount") + ":";
            avaliableLabel.Text = Resources.getResource("Avaliable for withdrawal") + ":";
            groupBox1.Text = Resources.getResource("Withdrawal operation");
            executeButton.Text = Resources.getResource("Execute");
            cancelButton.Text = Resources.getResource("Cancel");
            Text = Resources.getResource("Reserved Withdrawal");
        }

        /// <summary>
        /// Lists the cache's sorted accounts by their ToString text, selects the first one and
        /// subscribes to user updates. closeFrom removes that subscription.
        /// </summary>
        public WithdrawalOperationScr(BaseApplication app)
            : this()
        {
            this.app = app;

            Account[] accounts = this.app.MultiDataCache.getSortedAccounts();

            string[] accountsNames = new string[accounts.Length];
            for (int i = 0; i < accounts.Length; ++i)
            {
                accountsNames[i] = accounts[i].ToString();
            }
            this.usersLookup.AddAll = false;
            this.usersLookup.Combo.UsualBehaviour = true;
            this.usersLookup.Combo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.usersLookup.Combo.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.usersLookup.AddItemsWithClear(accountsNames, false, null);
            if (this.usersLookup.Combo.Items.Count > 0)
            {
                this.usersLookup.Combo.SelectedIndex = 0;
            }

            this.app.MultiDataCache.OnUserUpdateEvent += new UserUpdateDelegate(onCache);
        }
        
        private void modifyAcount(Account account)
        {
            this.account = account;
            modifyAcount(true);
        }

        private void modifyAcount(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the lookup's SelectedItemsChange. The selected text, which comes from each
        /// account's ToString, is looked up by id; when nothing is found the form keeps its
        /// previous account.
        /// </summary>
        private void usersLookup_OnFormClosed(string str)
        {
            Account account = app.MultiDataCache.GetAccountById((string)this.usersLookup.Combo.SelectedItem);
            if (account != null)
            {
                modifyAcount(account);
            }
        }

        /// <summary>
        /// Refreshes only for the account currently shown, compared by reference, and only when
        /// neither numeric box has focus, so a value being typed is not recomputed. Passing false
        /// keeps the withdrawal amount and recomputes the available amount.
        /// </summary>
        private void onCache(BaseDataCache cache, object[] pObjects)
        {
            for (int i = 0; i < pObjects.Length; ++i)
            {
                if ((Account)pObjects[i] == this.account)
                {
                    if (!withdrawalNumeric.Focused && !avaliableNumeric.Focused)
                    {
                        modifyAcount(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clamps number into [start, end]: with 0 and 100, 150 gives 100 and -5 gives 0.
        /// </summary>
        private decimal BoundsNumeric(decimal number, decimal start, decimal end)
        {
            return Math.Min(Math.Max(number, start), end);
        }

        private decimal WithdrawalNumericValue
        {
            get
            {
                return this.withdrawalNumeric.Value;
            }
            // Clamps to the box's range before assigning; any exception from the control is
            // ignored and the box keeps its old value.
            set
            {
                try
                {
                    this.withdrawalNumeric.Value = 
                        BoundsNumeric(value, this.withdrawalNumeric.Minimum, this.withdrawalNumeric.Maximum);
                }
                catch (Exception)
                {

                }
            }
        }

        private decimal AvaliableNumericValue
        {
            get
            {
                return this.avaliableNumeric.Value;
            }
            set
            {
                try
                {
                    this.avaliableNumeric.Value = 
                        BoundsNumeric(value, this.avaliableNumeric.Minimum, this.avaliableNumeric.Maximum);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Execute is enabled only when the entered amount differs from the account's
        /// WithdrawForAccount after both are converted to int. Convert.ToInt32 rounds half to even,
        /// so 2.5 and 2 compare equal.
        /// </summary>
        private void ButtonActive()
        {
            this.executeButton.Enabled = (Convert.ToInt32(WithdrawalNumericValue)
                != (Convert.ToInt32(account.WithdrawForAccount)));
        }

        /// <summary>
        /// Sets both maximums to the account total and shows balance plus profit and the available
        /// margin. With eventHide true, both boxes are loaded from the account. With false, the
        /// typed withdrawal is kept and available becomes the total minus it, e.g. total 1000 and
        /// withdrawal 300 give 700. syncLock covers these writes so the ValueChanged handlers do
        /// not rerun.
        /// </summary>
        private void modifyAcount(bool eventHide)
        {
            this.avaliableNumeric.Maximum = this.withdrawalNumeric.Maximum = account.AvaliablePlusWithdraw;
            this.balanceLabel.Text = account.formatPrice(account.Balance + account.Profit);
            this.marginLabel.Text = account.formatPrice(account.WithdrawalAvailable);

            this.syncLock = true;
            if (eventHide)
            {
                this.WithdrawalNumericValue = account.WithdrawForAccount;
                this.AvaliableNumericValue = account.AvaliableWithdraw;
            }
            else
            {
                this.AvaliableNumericValue = account.AvaliablePlusWithdraw
                    - this.WithdrawalNumericValue;
            }
            onAvalivableChange();
            this.syncLock = false;
            ButtonActive();
        }

        /// <summary>
        /// Places the track bar in proportion to the withdrawal amount: with Maximum 30, total 1000
        /// and withdrawal 250, the value 7.5 rounds to 8. A non-positive total moves the bar to 0
        /// instead of dividing.
        /// </summary>
        private void onAvalivableChange()
        {
            if (account.AvaliablePlusWithdraw > 0)
            {
                int v = Convert.ToInt32((decimal)this.trackBar1.Maximum * this.WithdrawalNumericValue / account.AvaliablePlusWithdraw);
                try
                {
                    this.trackBar1.Value = (int)BoundsNumeric((decimal)v,
                        (decimal)this.trackBar1.Minimum, (decimal)this.trackBar1.Maximum);
                }
                catch(Exception)
                {
                    
                }
            }
            else
                this.trackBar1.Value = 0;
        }

        /// <summary>
        /// Keeps withdrawal plus available equal to the total, e.g. total 1000 and available 400
        /// give withdrawal 600. It then moves the track bar and updates Execute.
        /// </summary>
        private void avaliableNumeric_ValueChanged(object sender, EventArgs e)
        {
            if (!this.syncLock)
            {
                this.syncLock = true;
                this.WithdrawalNumericValue = account.AvaliablePlusWithdraw
                    - AvaliableNumericValue;
                onAvalivableChange();
                ButtonActive();
                this.syncLock = false;
            }
        }

        private void withdrawalNumeric_ValueChanged(object sender, EventArgs e)
        {
            if (!this.syncLock)
            {

                this.syncLock = true;
                this.AvaliableNumericValue = account.AvaliablePlusWithdraw
                    - WithdrawalNumericValue;
                onAvalivableChange();
                ButtonActive();
                this.syncLock = false;
            }
        }

        /// <summary>
        /// Converts the track position back to an amount: position 15 of 30 with total 1000 gives
        /// withdrawal 500 and available 500. The track bar is not repositioned, since it is the
        /// control that changed.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            if (!this.syncLock)
            {
                this.syncLock = true;
                this.WithdrawalNumericValue =
                    Convert.ToDecimal((double)this.trackBar1.Value /
                    (double)this.trackBar1.Maximum * (double)(double)account.AvaliablePlusWithdraw);
                this.AvaliableNumericValue = account.AvaliablePlusWithdraw
                    - WithdrawalNumericValue;
                ButtonActive();
                this.syncLock = false;
            }
        }

        /// <summary>
        /// Removing a new delegate for the same method and target detaches the handler added in the
        /// constructor, so later cache updates no longer reach this form.
        /// </summary>
        private void closeFrom()
        {
            this.app.MultiDataCache.OnUserUpdateEvent -= new UserUpdateDelegate(onCache);

            this.Close();
        }

        /// <summary>
        /// Sends BlockedSum minus the withdrawal amount, converted to int. A negative result is
        /// sent as ADD and any other as REMOVE, with the signed number as text; e.g. BlockedSum 100
        /// and withdrawal 150 send ADD with -50. The reply counts as success only when it contains
        /// "sucessfully". Otherwise its text is localized and shown, or a generic message appears
        /// when no text was set. Execute is disabled during the call and recomputed afterwards.
        /// </summary>
        private void executeButton_Click(object sender, EventArgs e)
        {            
            bool result = false;
            string errorMessage = "";

            try
            {
                com.bravoro.zendetro.commons.request.SOAPRequests soapRequest = new com.bravoro.zendetro.commons.request.SOAPRequests(this.app);
                int withdrawalNumeric = Convert.ToInt32(this.account.BlockedSum - ((float)(float)this.WithdrawalNumericValue));

                this.executeButton.Enabled = false;
                errorMessage = soapRequest.AccountOperation(this.account, withdrawalNumeric < 0 ? com.bravoro.zendetro.commons.request.AccountOperation.ADD : com.bravoro.zendetro.commons.request.AccountOperation.REMOVE, withdrawalNumeric.ToString());

                result = errorMessage != null && errorMessage.IndexOf("sucessfully") > -1;//It`s tmp solution
            }
            catch (Exception exeption)//err block.
            {
                result = false;
            }

            ButtonActive();
            
            if (!result)
            {
                if (errorMessage != "")
                    MessageBox.Show(Resources.getResource(errorMessage) + ".", this.Text, MessageBoxButtons.OK);
                else
                    MessageBox.Show(Resources.getResource("Error! Unable to block") + ".", this.Text, MessageBoxButtons.OK);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            closeFrom();
        }

        #region Отключение автомата задержки сигналов
        /// <summary>
        /// Each key event on a numeric box reruns its ValueChanged handler, so the paired box and
        /// the track bar follow typed input at once; syncLock still blocks reentry.
        /// </summary>
        private void avaliableNumeric_KeyPress(object sender, KeyPressEventArgs e)
        {
            avaliableNumeric_ValueChanged(sender, e);
        }

        private void avaliableNumeric_KeyDown(object sender, KeyEventArgs e)
        {
            avaliableNumeric_ValueChanged(sender, e);
        }

        private void avaliableNumeric_KeyUp(object sender, KeyEventArgs e)
        {
            avaliableNumeric_ValueChanged(sender, e);
        }

        private void withdrawalNumeric_KeyUp(object sender, KeyEventArgs e)
        {
            withdrawalNumeric_ValueChanged(sender, e);
        }

        private void withdrawalNumeric_KeyPress(object sender, KeyPressEventArgs e)
        {
            withdrawalNumeric_ValueChanged(sender, e);
        }

        private void withdrawalNumeric_KeyDown(object sender, KeyEventArgs e)
        {
            withdrawalNumeric_ValueChanged(sender, e);
        }
        #endregion
    }
}
