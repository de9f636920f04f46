/*
 * Exposes a chart's cash data as a matrix of double vectors, one `ChartDataVector` per cash line.
 * The matrix listens to the cash item's `HistoryExpanded` event and gives its vectors the
 * real-time index mapping they rely on. `Dispose` detaches the event handler and disposes every
 * vector.
 */
using System;
using com.bravoro.zendetro.util;
using System.Collections.Generic;
namespace com.bravoro.zendetro.chart
{
    internal partial class ChartDataMatrix : IDoubleMatrix, System.IDisposable
    {
        private ChartPanel m_ChartUI;
        public com.bravoro.zendetro.cash.CashItem cashItem;
        private ChartDataVector[] m_Datas;
        /// <summary>
        /// The vectors built here keep no cash item of their own. On every read they fetch the
        /// chart's current one.
        /// </summary>
        public ChartDataMatrix(ChartPanel proChart)
        {
            
            haveSymbolTakeEffect = true;
            listSymbolWillDispaly = new List<int>();
            m_AccessSync = new object();
            m_ChartUI = proChart;
            // Set CashItem
            cashItem = proChart.GetCashItem();
            // This handler stays attached until `Dispose` removes it.
            cashItem.HistoryExpanded += new com.bravoro.zendetro.cash.ExpandEventDelegate(OnExpansionEvent);

            // Indicator Data
            m_Datas = new ChartDataVector[proChart.GetCashItem().Length];
            for (int i = 0; i < proChart.GetCashItem().Length; i++)
            {
                m_Datas[i] = new ChartDataVector(proChart, this, i);
            }
        }
        private bool haveSymbolTakeEffect = true;
        private List<int> listSymbolWillDispaly = new List<int>();
        private object m_AccessSync = new object();

        /// <summary>
        /// Binds to an explicit cash item. Its vectors keep that item instead of asking the chart.
        /// The fields below keep their initializer values here as well.
        /// </summary>
        public ChartDataMatrix(ChartPanel proChart, com.bravoro.zendetro.cash.CashItem data)
        {
            // Set CashItem
            m_ChartUI = proChart;
            cashItem = data;
            cashItem.HistoryExpanded += new com.bravoro.zendetro.cash.ExpandEventDelegate(OnExpansionEvent);

            // Indicator Data
            m_Datas = new ChartDataVector[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                m_Datas[i] = new ChartDataVector(proChart, this, i, data);
            }
        }

        public IDoubleVector this[int index]
        {
            // Row access returns the stored vector. Assignment goes through `SetItem`, which
            // ignores the value.
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        private IDoubleVector GetItem(int index)
        {
            return m_Datas[index];
        }

        private void SetItem(int index, IDoubleVector value)
        {
            return;
        }

        /// <summary>
        /// Reads the length of the chart's current cash item, not the `cashItem` field.
        /// </summary>
        public int Length
        {
            get
            {
                return m_ChartUI.GetCashItem().Length;
                
            }
        }
        public object AccessSync
        {
            get { return m_AccessSync; }
        }
        public void Dispose()
        {
            // A new delegate over the same target and method equals the one added, so this removes
            // the subscription.
            cashItem.HistoryExpanded -= new com.bravoro.zendetro.cash.ExpandEventDelegate(OnExpansionEvent);
            for (int i = 0; i < m_Datas.Length; i++)
            {
                m_Datas[i].Dispose();
            }
            cashItem = null;
            m_ChartUI = null;
        }
    }
}
