/*
 * Keeps a numbered account ledger in memory and renders it as XML report rows. Each `AccumulateIn`
 * call appends a `LedgerReportItem` numbered from 1, storing the balance after the change.
 * `XmlRowItems` splits the signed change into debit and credit columns, printing decimals with a
 * dot. Creating a report stores it in `FExistingReports` under id 1.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VeldeVo.Emulator.Reports;

namespace net.bravoro.demoprof
{
    namespace ReportItems
    {
        [Serializable]
        class LedgerReportItem : ReportItem
        {
            /// <summary>
            /// The item's 1-based position, the signed balance change and the balance after the
            /// change.
            /// </summary>
            internal readonly int     fNumber;
            internal readonly string  fOperDescription;
            internal readonly float   fBalanceDx;
            internal readonly float   fBalance;
            internal LedgerReportItem(string login, DateTime createdDate, int number, string operDescription, float balanceDx, float balance) : base(login, createdDate)
            {
                fNumber = number;
                this.fOperDescription = operDescription;
                this.fBalanceDx = balanceDx;
                this.fBalance = balance;
            }
        }
    }
    namespace ReportParts
    {
        class LedgerReport : BaseReport
        {
    	    const int REPORT_ID = 1;
            override internal int GetReportId()
            {
                return REPORT_ID;
            }

            List<ReportItems.LedgerReportItem> fHistory;
            override protected internal System.Collections.IList ReportHistory
            {
                get
                {
                    return fHistory;
                }
            }
            internal LedgerReport() : this(new List<ReportItems.LedgerReportItem>())
            {
            }
            internal LedgerReport(List<ReportItems.LedgerReportItem> list)
            {
                fHistory = list;
                // Every new instance is stored under the same id 1 in the shared table.
                FExistingReports[GetReportId()] = this;    
            }

            override protected string XmlHeader
            {
                get
                {
                    return "<td type=\"STRING\">login</td>" +
                           "<td type=\"STRING\">createdat</td>" +
                           "<td type=\"FLOAT\">accountoperationid</td>" +
                           "<td type=\"STRING\">operation</td>" +
                           "<td type=\"FLOAT\">debit</td>" +
                           "<td type=\"FLOAT\">credit</td>" +
                           "<td type=\"FLOAT\">balance</td>" +
                           "<td type=\"FLOAT\">allbalance</td>";
                }
            }
            /// <summary>
            /// Returns an empty row for items of any other type.
            /// </summary>
            override protected string[] XmlRowItems(ReportItem record)
            {
                ReportItems.LedgerReportItem item = record as ReportItems.LedgerReportItem;
                if(item != null)
                {
                    // A positive change fills debit and a negative one fills credit as a positive
                    // amount, with the other column 0.00. For example, -12.5 gives debit 0.00 and
                    // credit 12.50; commas become dots for cultures with a decimal comma.
                    string debit = String.Format("{0:F2}", item.fBalanceDx > 0 ? item.fBalanceDx : 0).Replace(",", "."); 
                    string credit = String.Format("{0:F2}", item.fBalanceDx < 0 ? -item.fBalanceDx : 0).Replace(",", "."); 
                    // Balance appears twice, rounded to two places and then unrounded.
                    return new string[]{ item.login, item.createdDate.ToString(), item.fNumber.ToString(),item.fOperDescription, debit, credit, String.Format("{0:F2}", item.fBalance).Replace(",", "."), item.fBalance.ToString().Replace(",", ".") };
                }
                return new string[]{};
            }

            /// <summary>
            /// The balance argument is the value before the change. The entry stores
            /// balance+balanceDx, so 100 with +50 records 150, numbered one past the current count.
            /// </summary>
            public void AccumulateIn(string login, string operDescription, double balanceDx, double balance)
            {
                fHistory.Add(new ReportItems.LedgerReportItem(login, DateTime.Now, fHistory.Count+1, operDescription, (float)balanceDx, (float)(balance+balanceDx)));
            }

            /// <summary>
            /// The emulator's form: it passes the balance after the change.
            /// </summary>
            internal void Add(string login, string operDescription, double balanceDx, double balanceAfter)
            {
                // Subtracts the change so AccumulateIn adds it back. With an after-balance of 150
                // and a change of 50, 100 is passed and 150 is stored.
                AccumulateIn(login, operDescription, balanceDx, balanceAfter - balanceDx);
            }
        }
    }
}
