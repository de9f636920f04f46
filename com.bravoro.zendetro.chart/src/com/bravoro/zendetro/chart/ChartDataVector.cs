/*
 * Reads one cash line as a double vector. The line is either bound to its own cash item or read
 * from the chart's current one. Bar indices pass through the matrix's real-time mapping, and the
 * vector extends `BarsToRight` empty bars past the data. Values written through the indexer are
 * kept as per-index overrides and are not written back to the cash data.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.chart
{
    internal partial class ChartDataVector : IDoubleVector, System.IDisposable
    {
        private ChartPanel m_ChartUI;
        private ChartDataMatrix dataExtender;
        private com.bravoro.zendetro.cash.CashItem m_CashItem;
        private int m_lineNumber = -1;
        private object m_AccessSync = new object();
        public Dictionary<int, double> overrides = new Dictionary<int, double>();

        public ChartDataVector(ChartPanel proChart, ChartDataMatrix dataExtender, int lineNumber)
        {
            m_ChartUI = proChart;

            m_lineNumber = lineNumber;

            this.dataExtender = dataExtender;
        }

        public ChartDataVector(ChartPanel proChart, ChartDataMatrix dataExtender, int lineNumber, com.bravoro.zendetro.cash.CashItem data)
        {
            // Set CashItem
            m_CashItem = data;
            m_ChartUI = proChart;
            m_lineNumber = lineNumber;
            this.dataExtender = dataExtender;
        }

        public double this[int index]
        {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        private double GetItem(int index)
        {

            com.bravoro.zendetro.cash.CashItem cash = m_CashItem == null ? m_ChartUI.GetCashItem() : m_CashItem;
            // `nDataLen` is the real-time length. For example, with 100 real bars and
            // `BarsToRight` 5, `Length` is 105 and `nDataLen` is 100.
            int nDataLen = Length - m_ChartUI.BarsToRight;
            if (m_lineNumber == 0)
            {
                //SafeGuard
                if (index < 0)
                {
                    return 0;
                }
                // Real bar: the visible index is mapped to a cash index, and an unmapped index
                // (-1) reads as 0.
                if (index >= 0 && index < nDataLen)
                {
                    index = dataExtender.GetIndexOfRealTime(index);
                    if (index == -1) return 0;
                    return cash[0][index];
                }
                else
                {
                    // Bars past the data are projected from the last real value. In the example
                    // above, index 102 gives the last value plus `GetTick(3)`.
                    double basePrice;
                    int baseIndex = dataExtender.GetIndexOfRealTime(nDataLen - 1);
                    basePrice = cash[0][baseIndex];
                    return basePrice + GetTick(index - nDataLen + 1);
                }

            }
            else
            {
                // Overrides win over cash data at any index, including indices outside the data
                // range.
                if (overrides.ContainsKey(index))
                    return overrides[index];


                if (index >= 0 && index < nDataLen)
                {
                    index = dataExtender.GetIndexOfRealTime(index);
                    if (index == -1) return 0;
                    // A mapped index beyond this line's stored values reads as 0.
                    if (index >= cash[m_lineNumber].Length) return 0;
                    return cash[m_lineNumber][index];
                }
                // Negative indices and bars in the right margin read as 0 on these lines.
                return 0;
            }
        }
        private void SetItem(int index, double value)
        {
            // Adding again at the same index replaces the earlier value.
            overrides[index] = value;
        }

        public int Length
        {
            get
            {
                
                // `BarsToRight` is added so the vector also covers the empty bars to the right of
                // the last bar.
                return dataExtender.GetRealtimeLength() + m_ChartUI.BarsToRight;
               
            }
        }
        public object AccessSync
        {
            get { return m_AccessSync; }
        }

        public void Dispose()
        {
            m_ChartUI = null;
            dataExtender = null;
            m_CashItem = null;
        }

    }

}
