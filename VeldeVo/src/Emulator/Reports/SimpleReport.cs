/*
 * Collects per-position profit entries for a report. Each entry stores a position id, its profit
 * and the balance, and inherits the demo user as owner and the creation time from ReportItem.
 * Entries are held in a single list.
 */
using System;
using System.Collections.Generic;

namespace VeldeVo.Emulator.Reports
{
    [Serializable]
    class  SimpleReport
    {
        #region PosProfitReportItem

        [Serializable]
        internal class  POSProfitReportItem: ReportItem
        {
            internal readonly int PositionID;
            internal readonly double Profit;
            internal readonly double Balance;

            /// <summary>
            /// The owner is always the demo user
            /// and the time is the moment of creation.
            /// </summary>
            internal POSProfitReportItem(int positionId, double profit, double balance)
                : base(com.bravoro.zendetro.TestApplication.DemoUser, DateTime.Now)
            {
                PositionID = positionId;
                Profit = profit;
                Balance = balance;
            }
        }
        #endregion
        #region Visual controller

        /// <summary>
        /// Starts empty; a List keeps entries in the order they are added, so the report follows
        /// insertion order.
        /// </summary>
        internal List<POSProfitReportItem> TestReport = new List<POSProfitReportItem>();

        #endregion
    }

}
