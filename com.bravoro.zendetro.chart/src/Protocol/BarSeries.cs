using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro;
using com.bravoro.zendetro.chart;

namespace Protocol
{
    /// <summary>
    /// The bars of one symbol on the chart: the main series (GetSeries()[0]) or a compared
    /// symbol, with its selection and relative-scale base.
    /// </summary>
    internal class BarSeries : App.Studies.Stick.IndicatorBase
    {
        public List<int> SelectedBars = new List<int>();
        public int AnchorIndex = -1;
        public int ActiveBar = -1;
        public double BaseValue = 1d;
        public bool Collapsed;
        public bool Freezed;
        public bool ShowLastPrice = true;
        public int SelectionStart = -1;
        public int SelectionEnd = -1;

        public BarSeries(ChartPanel p)
        {
            chart = p;
        }

        /// <summary>Number of bars held, 0 without data.</summary>
        public int Length
        {
            get { return data != null && data.Length > 0 ? data[0].Length : 0; }
        }
    }
}
