using System;
using System.Collections;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// Main part of the chart's market data: the real bars of the cash item (the vectors add the
    /// empty bars to the right) and the strategy results the tester shows over them.
    /// </summary>
    internal partial class ChartDataMatrix
    {
        private bool indicatorRun;
        private Hashtable calcResult;

        /// <summary>Number of real bars.</summary>
        public int GetRealtimeLength()
        {
            return cashItem != null ? cashItem.Count : 0;
        }

        /// <summary>Index of a chart bar in the cash item (bars map one to one).</summary>
        public int GetIndexOfRealTime(int index)
        {
            return index;
        }

        /// <summary>More history arrived in front of the bars: the chart repaints.</summary>
        private void OnExpansionEvent(object sender, int oldLength, int newLength)
        {
            if (m_ChartUI != null)
            {
                m_ChartUI.NeedsRedraw = true;
                m_ChartUI.RefreshIfDirty();
            }
        }

        public void operateIndicatorRun(bool value)
        {
            indicatorRun = value;
        }

        public bool IsIndicatorRun
        {
            get { return indicatorRun; }
        }

        /// <summary>The strategy's calculated results (keys as the tester sends them).</summary>
        public void setCalcResult(Hashtable result)
        {
            calcResult = result;
        }

        public Hashtable GetCalcResult()
        {
            return calcResult;
        }
    }

    internal partial class ChartDataVector
    {
        /// <summary>
        /// Time of n bars of the chart's period: the empty bars to the right continue the time
        /// line from the last real bar (one second per bar for tick charts).
        /// </summary>
        private double GetTick(int bars)
        {
            int period = m_ChartUI != null ? m_ChartUI.GetPeriod() : 1;
            long step = period > 0 ? TimeSpan.TicksPerMinute * period : TimeSpan.TicksPerSecond;
            return (double)bars * step;
        }
    }
}
