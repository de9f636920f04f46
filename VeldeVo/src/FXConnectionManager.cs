namespace VeldeVo
{
    internal class FXConnectionManager
    {
        /// <summary>
        /// Kinds of history data, as the history type numbers the client uses: 1 bid/ask
        /// quotes (level 1), 4 trades; chart bars (HistoryType.ChartType) are built from the
        /// bid/ask quotes, so they replay as such.
        /// </summary>
        internal enum HistoryDataType
        {
            History = 1,
            BidAsk = 1,
            Tick = 4
        }
    }
}
