/*
 * Describes one account transaction for a report: its kind, amount, balance, credit and currency.
 * It also inherits the owner and time from ReportItem. All values are exposed through get-only
 * properties, so nothing outside the class can change them.
 */
using System;
using com.bravoro.zendetro.message;
using VeldeVo.Emulator.FX;

namespace VeldeVo.Emulator.Reports
{
    [Serializable]
    class TransactionReportItem:ReportItem
    {
        #region Transaction types

        /// <summary>
        /// Values count up from ttDeposit = 0 in declaration order, so ttWithdrawal is 1 and
        /// ttBalance is 6; reordering the members changes these numbers.
        /// </summary>
        public enum TransactionType { ttDeposit = 0, ttWithdrawal, ttCorrection, ttCommission, ttSwap, ttCredit, ttBalance }

        #endregion

        private TransactionType m_TransactionType;
        private double m_amount;
        private double m_balance;
        private double m_credit;
        private String m_currency;

        #region Properties

        internal TransactionType TransactionTypeValue
        {
            get { return m_TransactionType; }
        }

        internal double Amount
        {
            get { return m_amount; }
        }

        internal double Balance
        {
            get { return m_balance; }
        }

        internal double Credit
        {
            get { return m_credit; }
        }

        internal String Currency
        {
            get { return m_currency; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stamps the item with the given user and the current local time through the base
        /// constructor.
        /// </summary>
        internal TransactionReportItem(com.bravoro.zendetro.TestApplication.User user, Message message)
            : base(user, DateTime.Now)
        {

        }

        #endregion
    }
}
