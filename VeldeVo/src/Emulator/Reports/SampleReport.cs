/*
 * Keeps a history of rows, each holding a side code, a balance and a profit, and turns it into a
 * two-column Parameter/Value XML table of trading statistics. AddRow appends rows and Clear
 * empties the history. CreateRows walks the history once to gather totals, extremes and long/short
 * counts, and at the same time splits it into runs of consecutive winning and non-winning rows. It
 * then derives streak figures from those runs and emits each statistic through GetXmlTableRow,
 * with labels from Resources. The settings object supplies the initial deposit and the final
 * balance, and ReportSettings can replace it between runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.util;

namespace VeldeVo.Emulator.Reports
{
    class SampleReport : BaseReport
    {
        /// <summary>
        /// Report code 3 is returned by ReportCode and is also the slot this instance occupies in
        /// FExistingReports.
        /// </summary>
        private const int FTYPE = 3;
        protected internal override int ReportCode { get { return FTYPE; } }

        /// <summary>
        /// Rows are kept in the order AddRow appended them; the streak logic in CreateRows depends
        /// on that order.
        /// </summary>
        private List<SampleReportRows> reportHistory;
        private SampleReportSettings reportSettings;

        internal SampleReport(SampleReportSettings settings)
        {
            reportHistory = new List<SampleReportRows>();

            reportSettings = settings;

            // Each construction stores itself under code 3, so the instance built last is the one
            // held in that slot.
            FExistingReports[ReportCode] = this;
        }

        /// <summary>
        /// Chains to the main constructor first, so registration and settings always happen, and
        /// then adopts the caller's list by reference; later AddRow and Clear calls change that
        /// same list. A null list leaves the fresh empty one in place.
        /// </summary>
        internal SampleReport(SampleReportSettings settings, List<SampleReportRows> list) : this(settings)
        {
            if (list != null)
                reportHistory = list;
        }

        protected internal override IList ReportHistory { get { return reportHistory; } }

        protected override string XmlHeader { get { return "<td type=\"STRING\">Parameter</td><td type=\"STRING\">Value</td>"; } }

        internal SampleReportSettings ReportSettings { get { return reportSettings; } set { reportSettings = value; } }

        /// <summary>
        /// Only the rows are dropped; the settings and the registration stay as they are.
        /// </summary>
        internal void Clear()
        {
            reportHistory.Clear();
        }

        /// <summary>
        /// The first loop fills the running totals and the two run lists. The block after it finds
        /// the longest run and the run with the largest sum on each side, and the closing part
        /// appends one XML row per statistic in a fixed order.
        /// </summary>
        protected override List<string> CreateRows(string user, System.DateTime begin, System.DateTime end)
        {
            List<string> list = new List<string>();

            // Starts at the initial deposit and falls to the lowest row balance seen, so it stays
            // at the deposit when no balance is lower or the history is empty.
            double maxDrawdown = reportSettings.InitialDeposit;

            double gprofit = 0;
            double largestWin = 0;
            double largestLoss = 0;
            double gloss = 0;

            int wins = 0;
            int losses = 0;
            int longs = 0;
            int shorts = 0;

            // absolute holds runs of consecutive positive profits and maximal holds runs of
            // consecutive zero or negative profits. For profits +5, +3, -2, +4 they end up as
            // [[5,3],[4]] and [[-2]].
            ArrayList absolute = new ArrayList();
            ArrayList maximal = new ArrayList();

            // Sign of the previous row: 0 before any row, 1 after a win, -1 after a loss. A new
            // run list is opened only when the sign changes.
            int winSign = 0;

            foreach ( SampleReportRows row in reportHistory )
            {
                if ( row.Balance < maxDrawdown )
                    maxDrawdown = row.Balance;

                if ( row.Profit > 0 )
                {
                    if ( winSign <= 0 )
                        absolute.Add( new ArrayList() );

                    ( ( ArrayList ) absolute[absolute.Count - 1] ).Add( row.Profit );
                    winSign = 1;

                    gprofit += row.Profit;
                    wins++;

                    if ( row.Profit > largestWin )
                        largestWin = row.Profit;
                }

                else
                {
                    // A profit of exactly zero lands in this branch, so it counts as a loss and
                    // joins a losing run.
                    if ( winSign >= 0 )
                        maximal.Add( new ArrayList() );

                    ( ( ArrayList ) maximal[maximal.Count - 1] ).Add( row.Profit );

                    winSign = -1;

                    gloss += row.Profit;
                    losses++;

                    if ( row.Profit < largestLoss )
                        largestLoss = row.Profit;
                }

                // Rows whose ExecutionPrice equals Const.VALUE_BUY count as longs and every other
                // row counts as a short, so longs plus shorts always equals the row count.
                if ( row.ExecutionPrice == Const.VALUE_BUY )
                    longs++;

                else
                    shorts++;
            }

            // All four percentages are 0 for an empty history, which avoids a division by zero.
            double shortRatio = reportHistory.Count != 0 ? shorts * 100.0 / reportHistory.Count : 0;
            double longRatio = reportHistory.Count != 0 ? longs * 100.0 / reportHistory.Count : 0;
            
            double winRatio = reportHistory.Count != 0 ? wins * 100.0 / reportHistory.Count : 0;
            double lossRatio = reportHistory.Count != 0 ? losses * 100.0 / reportHistory.Count : 0;

            // Averages fall back to 0 when a side has no rows. avrLoss is zero or negative because
            // gloss sums non-positive profits.
            double avrWin = wins != 0 ? gprofit/wins : 0;
            double avrLoss = losses != 0 ? gloss/losses : 0;
			
			// These stay at -1 when there is no run on that side; the code below checks for that
			// before indexing.
			int maxProfitTrades = -1;
            int minLosingTrades = -1;

            double maxProfitf = 0;
            double maxLossf = 0;

            {
				int maxProfitablePeriod = 0;
                int maxLosingPeriod = 0;

                // The comparison is strict, so among runs of equal length the earliest one wins.
                // With win runs [5,3] and [4], maxProfitTrades becomes 0 and maxProfitablePeriod
                // becomes 2.
                for ( int i = 0; i < absolute.Count; i++ )
                {
                    if ( ( ( ArrayList ) absolute[i] ).Count > maxProfitablePeriod )
                    {
                        maxProfitablePeriod = ( ( ArrayList ) absolute[i] ).Count;
                        maxProfitTrades = i;
                    }
                }

                for ( int i = 0; i < maximal.Count; i++ )
                {
                    if ( ( ( ArrayList ) maximal[i] ).Count > maxLosingPeriod )
                    {
                        maxLosingPeriod = ( ( ArrayList ) maximal[i] ).Count;
                        minLosingTrades = i;
                    }
                }

                ArrayList list2;

                double sumSample = 0;

                // sumSample is the profit total of the longest winning run and sumCount is the
                // total of the longest losing run; each is 0 when that side has no run.
                if ( maxProfitTrades >= 0 )
                {
                    list2 = ( ArrayList ) absolute[maxProfitTrades];

                    for ( int i = 0; i < list2.Count; i++ )
                        sumSample += ( double ) list2[i];
                }

                else
                    sumSample = 0;

                double sumCount = 0;

                if ( minLosingTrades >= 0 )
                {
                    list2 = ( ArrayList ) maximal[minLosingTrades];

                    for ( int i = 0; i < list2.Count; i++ )
                        sumCount += ( double ) list2[i];
                }

                else
                    sumCount = 0;

                // Second pass: find the run with the largest total on each side. Only totals above
                // 0 replace maxProfitf and only totals below 0 replace maxLossf, so a losing run
                // made only of zero profits leaves mawWLossCount at 0.
                maxProfitf = 0;
                int maxProfitCount = 0;

                maxLossf = 0;

                int mawWLossCount = 0;
                {
                    double count;

                    for (int i = 0; i < absolute.Count; i++)
                    {
                        list2 = (ArrayList)absolute[i];

                        count = 0;

                        foreach (double dh in list2)
                            count += dh;

                        if (count > maxProfitf)
                        {
                            maxProfitf = count;
                            maxProfitCount = list2.Count;
                        }
                    }

                    for (int i = 0; i < maximal.Count; i++)
                    {
                        list2 = (ArrayList)maximal[i];

                        count = 0;

                        foreach (double dh in list2)
                            count += dh;

                        if (count < maxLossf)
                        {
                            maxLossf = count;
                            mawWLossCount = list2.Count;
                        }
                    }

                    // When the longest run and the extreme-sum run have the same length, both
                    // figures take the more extreme total. For example, with win runs [1,1] and
                    // [4,4], the longest run is [1,1] with a sum of 2 and the largest-sum run is
                    // [4,4] with a sum of 8 and a count of 2. Because the lengths match, sumSample
                    // and maxProfitf both become 8.
                    if (maxLosingPeriod == mawWLossCount)
                        sumCount = maxLossf = Math.Min(sumCount, maxLossf);

                    if (maxProfitablePeriod == maxProfitCount)
                        sumSample = maxProfitf = Math.Max(sumSample, maxProfitf);


                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.initdep"),
                        reportSettings.InitialDeposit.ToString() }));

                    // Net profit comes from the settings balance, not from the row history, so it
                    // is correct only if Balance was updated alongside AddRow.
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.profit"),
                        string.Format("{0:F5}", reportSettings.Balance - reportSettings.InitialDeposit) }));

                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.absdrawdown"),
                        string.Format("{0:F5}", maxDrawdown ) }));

                    // Reports twice the number of history rows.
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.deals"),
                        (2*reportHistory.Count).ToString()}));

                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.sumprofit"),
                        string.Format("{0:F5}", gprofit) }));

                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.sumloss"),
                        string.Format("{0:F5}", gloss) }));
						
                    // {0:N} prints the percentage in the current culture's default number format,
                    // for example 40 longs out of 100 rows show as "40 (40.00%)" under an English
                    // culture.
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.longs"), 
						longs + " (" +
						string.Format("{0:N}%)", longRatio) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.shorts"),
						shorts + " (" +
						string.Format("{0:N}%)", shortRatio) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.wins"),
						wins + " (" +
						string.Format("{0:N}%)", winRatio) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.losses"), 
                        losses + " (" +
						string.Format("{0:N}%)", lossRatio) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.largwin"),
                        string.Format("{0:F5}", largestWin) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.largloss"),
                        string.Format("{0:F5}", largestLoss ) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.averwin"),
                        string.Format("{0:F5}", avrWin ) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.averloss"), 
						string.Format("{0:F5}", avrLoss ) }));
						
                    // Longest streaks print as the run length followed by the streak's profit
                    // total; extreme-sum streaks below print the total first and the run length
                    // second.
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.maxwinprof"), 
						string.Format("{0} ({1:F5})", maxProfitablePeriod, sumSample ) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.maxlossprof"),
						string.Format("{0} ({1:F5})", maxLosingPeriod, sumCount ) }));
                    
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.maxwincount"), 
						string.Format("{0:F5} ({1})", maxProfitf, maxProfitCount ) }));
						
                    list.Add(GetXmlTableRow(new string[]{ Resources.getResource("builder.strategytester.maxlosscount"),
						string.Format("{0:F5} ({1})", maxLossf, mawWLossCount ) }));
                    
                    return list;
                }
            }
        }

        /// <summary>
        /// Appends one row at the end of the history; the next CreateRows call includes it.
        /// </summary>
        public void AddRow(int buySell, double balance, double profit)
        {
            reportHistory.Add(new SampleReportRows(buySell, balance, profit));
        }
    }
}
