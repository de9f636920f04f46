using System;

namespace QuateNor
{
    /// <summary>
    /// The listener's entry points under the names GARLAVIOMsgProcessor calls them by; each goes to
    /// the request or event of PrinobexListener.cs that does the work.
    /// </summary>
    public partial class PrinobexListener
    {
        /// <summary>
        /// Chart points (message type 13), as OnNews forwards them.
        /// </summary>
        public event TickerEvent OnChartReceived
        {
            add { OnChartDataRecieved += value; }
            remove { OnChartDataRecieved -= value; }
        }

        /// <summary>
        /// Registers a handler that stays for the listener's life and gets every batch of news
        /// directory items (the replies to SearchSymbolByName).
        /// </summary>
        public void SetEternalCallback(TickerEvent callback)
        {
            OnNewsDirectoryEvent += callback;
        }

        /// <summary>
        /// The symbol of the last SearchSymbol request.
        /// </summary>
        public string GetUnderlyingSymbol()
        {
            return RequestSymbolString();
        }

        public void SearchSymbol(string symbol, int exchange)
        {
            RequestSymbolString(symbol, exchange);
        }

        public void SearchSymbolByName(string symbol, string text)
        {
            SendNewsDirectoryRequest(text, symbol);
        }

        public void SearchSymbolByName(string symbol, string text, int count)
        {
            SendNewsDirectoryRequest(text, symbol, count);
        }

        public void SendHistory(string symbol, int interval, int count)
        {
            RequestGraphicPoints(symbol, interval, count);
        }
    }
}
