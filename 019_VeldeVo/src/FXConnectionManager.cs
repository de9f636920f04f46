namespace VeldeVo
{
    internal class FXConnectionManager
    {
        /// <summary>
        /// Kinds of history data, as the history type numbers the client uses: 1 bid/ask
        /// quotes (level 1), 4 trades; plain bars have no quote kind.
        /// </summary>
        internal enum HistoryDataType
        {
            History = 0,
            BidAsk = 1,
            Tick = 4
        }
    }
}
