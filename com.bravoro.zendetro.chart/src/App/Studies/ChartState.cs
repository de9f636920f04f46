using System;
using com.bravoro.zendetro.chart;

namespace App.Studies
{
    /// <summary>
    /// Conversions between screen points of a chart window and (time, price) points.
    /// </summary>
    internal static class ChartState
    {
        /// <summary>(time, price) at the screen point x, y of window winNum.</summary>
        public static double[] ScreenToTimePrice(ChartPanel chart, int x, int y, int winNum, int stick)
        {
            ChartGrid grid = (ChartGrid)chart.ViewStates[winNum >= 0 && winNum < chart.ViewStates.Count ? winNum : 0];
            int index = chart.BarAt(x);
            double time = 0;
            if (index >= 0 && chart.GetCashItem() != null && chart.GetCashItem().Count > 0)
                time = chart.GetMarketData()[0][Math.Min(index, chart.GetCashItem().Count - 1)];
            return new double[] { time, grid.ValueAt(y) };
        }

        /// <summary>Screen point (x, y) of the (time, price) point in window winNum.</summary>
        public static double[] TimePriceToScreen(ChartPanel chart, double time, double price, int winNum, int stick)
        {
            ChartGrid grid = (ChartGrid)chart.ViewStates[winNum >= 0 && winNum < chart.ViewStates.Count ? winNum : 0];
            int index = chart.GetCashItem() != null ? chart.GetCashItem().FindInterval((long)time) : 0;
            return new double[] { chart.XOf(Math.Max(0, index)), grid.YOf(price) };
        }
    }
}
