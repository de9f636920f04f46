/*
 * Holds one trade's data as a chart drawing object. Point 0 holds the time and price, and Key
 * holds the order id, which ChartPropertyCaller uses to store and replace markers. Closed trades
 * keep their close price and time in separate fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// An order (kind 0), stop-loss (1), take-profit (2) or position (3) marker on the chart, or
    /// a closed trade from the trade history.
    /// </summary>
    internal class TradeMarker : FixedIndicator
    {
        public string OrderId;
        public int Kind;
        public string Instrument;
        public string Account;
        public string Amount;
        public bool IsBuy;
        public bool IsStop;
        public bool IsOpen;
        public string Profit;
        public ContextMenuStrip Menu;
        public BaseDataCache DataCache;
        public SessionSettings Settings;
        public string OperationName;
        public double ClosePrice;
        public long CloseTime;
        public object Data;

        public TradeMarker(string orderId, int kind, string instrument, double price, long time, string account, string amount, bool isBuy, bool isStop, bool isOpen, string profit, ContextMenuStrip menu, BaseDataCache dataCache, SessionSettings settings, string operationName)
        {
            OrderId = orderId;
            // Key is also the map key in ChartPropertyCaller, so a new marker with the same order
            // id replaces the old one there.
            Key = orderId;
            Kind = kind;
            Instrument = instrument;
            points[0][0] = time;
            points[0][1] = price;
            Account = account;
            Amount = amount;
            IsBuy = isBuy;
            IsStop = isStop;
            IsOpen = isOpen;
            Profit = profit;
            Menu = menu;
            DataCache = dataCache;
            Settings = settings;
            OperationName = operationName;
            // Buy markers are green and all others orange; createSelectedDevice overrides this
            // colour.
            color2 = (isBuy ? Color.FromArgb(0, 210, 0) : Color.Orange).ToArgb();
            caption = operationName;
        }

        /// <summary>A closed trade of the trade history as a marker at its opening.</summary>
        public static TradeMarker createSelectedDevice(TradeHistoryItem item, BaseDataCache dataCache, SessionSettings settings)
        {
            // Kind 3 makes the marker follow the position flag; IsBuy is true only when BuySell
            // equals 10000, and the marker gets no menu.
            TradeMarker marker = new TradeMarker(item.ID, 3, item.Symbol, item.OpenPrice, item.OpenTime, item.Account, item.Amount.ToString(), item.BuySell == 10000, false, false, item.Profit.ToString(), null, dataCache, settings, item.Name);
            marker.ClosePrice = item.ClosePrice;
            marker.CloseTime = item.CloseTime;
            // Set after construction, so closed trades are always gray whichever side they were.
            marker.color2 = Color.DimGray.ToArgb();
            return marker;
        }
    }
}
