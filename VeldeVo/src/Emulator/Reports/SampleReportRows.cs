using System;

namespace VeldeVo.Emulator.Reports
{
    /// <summary>
    /// One closed trade of the sample report: its side (10000 buy), the balance after it and its profit.
    /// </summary>
    [Serializable]
    public class SampleReportRows : ReportItem
    {
        internal readonly int ExecutionPrice;
        internal readonly double Balance;
        internal readonly double Profit;

        internal SampleReportRows(int buySell, double balance, double profit)
            : base(String.Empty, DateTime.Now)
        {
            ExecutionPrice = buySell;
            Balance = balance;
            Profit = profit;
        }
    }

    /// <summary>
    /// The deposit the sample report starts from and the balance it ends with.
    /// </summary>
    internal class SampleReportSettings
    {
        internal double InitialDeposit;
        internal double Balance;
    }
}
