using System.Collections;
using System.Collections.Generic;
using VeldeVo.Emulator.Accounts;
using VeldeVo.Emulator.Reports;

namespace VeldeVo.Emulator.Statistics
{
    /// <summary>
    /// Trade statistics of the emulator's current account, served as the sample report (id 3):
    /// one row per closed position with its side, profit and the equity after it.
    /// </summary>
    internal class Statistic
    {
        private Account account;
        private SampleReport report;

        internal Statistic(Account account) : this(account, null)
        {
        }

        internal Statistic(Account account, List<SampleReportRows> history)
        {
            report = new SampleReport(new SampleReportSettings(), history);
            AssignAccount(account);
        }

        /// <summary>
        /// The closed trades, kept in tse.xml.
        /// </summary>
        internal IList ReportHistory
        {
            get { return report.ReportHistory; }
        }

        internal void AssignAccount(Account value)
        {
            account = value;
            if (account != null)
            {
                report.ReportSettings.InitialDeposit = account.getDeposit();
                report.ReportSettings.Balance = account.getCash();
            }
        }

        /// <summary>
        /// The balance was set anew: the statistics start over from it.
        /// </summary>
        internal void BalanceChanged()
        {
            report.Clear();
            AssignAccount(account);
        }

        internal void AddTrade(int buySell, double profit, double balance)
        {
            report.AddRow(buySell, balance, profit);
            report.ReportSettings.Balance = balance;
        }
    }
}
