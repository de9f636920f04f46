/*
 * Turns positions and orders into TradeHistoryItem records and keeps them per strategy id and data
 * cache. RegisterPosition converts a Position with AddPosition and appends it to the list for the
 * strategy id and the given BaseDataCache, creating nested entries as needed. It then raises
 * AddTradeEvent with that cache and the position's symbol. The indexers read the lists back,
 * optionally narrowed to one symbol; the Strategy overloads key by its Id and its
 * AccountValue.DataCache. AddOrder builds items for orders but does not store them.
 */
using System.Collections.Generic;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// Record of a trade's identity, opening data, account and profit; amount, close time, close
    /// price and Trade stay writable.
    /// </summary>
    public class TradeHistoryItem
    {
        public readonly string ID;
        public readonly string Name;
        public readonly string Symbol;
        public readonly int BuySell;
        public readonly string Tooltip;
        public readonly long OpenTime;
        public readonly float OpenPrice;
        public readonly string Account;
        public readonly float Profit;
        private float amount;
        /// <summary>
        /// Set to 3 by the constructors and AddPosition, and to 0 by AddOrder.
        /// </summary>
        public byte Trade;
        private long closeTime;
        private float closePrice;

        public float Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public long CloseTime
        {
            get { return closeTime; }
            set { closeTime = value; }
        }

        public float ClosePrice
        {
            get { return closePrice; }
            set { closePrice = value; }
        }
        /// <summary>
        /// Closed only when both close time and close price are nonzero; an item with either one at
        /// 0 reports open.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return closeTime != 0 && closePrice != 0;
            }
        }

        /// <summary>
        /// Starts an open trade: close time and price are 0, so IsClosed is false until both are
        /// set.
        /// </summary>
        internal TradeHistoryItem(string ID, string name, string symbol, int buysell, string tooltip, long opentime, float openprice, string account, float profit)
        {
            this.Name = name;
            this.Symbol = symbol;
            this.BuySell = buysell;
            this.Tooltip = tooltip;
            this.OpenTime = opentime;
            this.OpenPrice = openprice;
            this.Account = account;
            this.ID = ID;
            this.Profit = profit;
            this.closeTime = 0;
            this.closePrice = 0;
            this.Trade = 3;
        }
        /// <summary>
        /// Chains to the open-trade constructor, then overwrites the close fields; nonzero values
        /// for both make IsClosed true.
        /// </summary>
        internal TradeHistoryItem(string ID, string name, string symbol, int buysell, string tooltip, long opentime, float openprice, long closetime, float closeprice, string account, float profit)
            : this(ID, name, symbol, buysell, tooltip, opentime, openprice, account, profit)
        {
            this.closeTime = closetime;
            this.closePrice = closeprice;
        }
    }
    public class StrategyTradeHistoryCache
    {
        public delegate void TradeHistoryDelegate(BaseDataCache dc, string symbol);
        private Dictionary<string, Dictionary<BaseDataCache, List<TradeHistoryItem>>> historyMap;
        private TradeHistoryDelegate delLinesHistoryChanged;

        internal StrategyTradeHistoryCache()
        {
            this.historyMap = new Dictionary<string, Dictionary<BaseDataCache, List<TradeHistoryItem>>>();
        }

        /// <summary>
        /// Builds a history item from a position, or returns null for a null position; nothing is
        /// stored here.
        /// </summary>
        public static TradeHistoryItem AddPosition(Position pos)
        {
            if (pos != null)
            {
                // A close price above -1 counts as closed, which selects the close part of the
                // tooltip.
                bool closed = pos.ClosePrice > -1d;
                string item = "order " + pos.Id;

                string account = pos.Account != null ? pos.Account.ToString() : "no account";
                string tooltip = "";

                    // The tooltip starts with the account text, empty when there is no account,
                    // then "|" and the position's NumberID.
                    tooltip += (pos.Account != null ? account : "") + "|"
                    + pos.NumberID;

                // Open positions append side, amount, price and open time; closed ones append
                // "Close", amount, close price, close time and ProfitExp2, each preceded by "|".
                string add = "" + ((!closed) ? "|" + Const.getBuySellStr(pos.BuySell) + "|" + pos.Amount + "|" + pos.Price + "|" + pos.OpenTime : "|Close|" + pos.Amount + "|" + pos.ClosePrice + "|" + pos.CloseTime + "|" + pos.ProfitExp2);
                    tooltip += add;


                    // Times are stored as DateTime ticks, and close time and price are passed on
                    // whether or not the position counted as closed.
                    TradeHistoryItem thit = new TradeHistoryItem(pos.Id, item, pos.Symbol, pos.BuySell, tooltip, pos.OpenTime.Ticks, pos.Price, pos.CloseTime.Ticks, pos.ClosePrice, account, pos.ProfitValue);
                    thit.Trade = 3;
                    return thit;
            }
            return null;
        }

        /// <summary>
        /// Builds an item for an order with profit 0 and Trade 0, or returns null for a null order;
        /// the order price serves as both open and close price.
        /// </summary>
        public static TradeHistoryItem AddOrder(Order odr)
        {
            if (odr != null)
            {
                string item = "order " + odr.Id;
                string account = odr.Account != null ? odr.Account.ToString() : "no account";
                string tooltip = ((odr.Account != null ? account : "") + "|"
                    + odr.NumberID);
                TradeHistoryItem thit = new TradeHistoryItem(odr.Id, item, odr.Symbol, odr.BuySell, tooltip, odr.UTCDateTime.Ticks, odr.Price, odr.CloseTime.Ticks, odr.Price, account, 0);
                thit.Trade = 0;
                return thit;
            }
            return null;
        }

        /// <summary>
        /// Filters a copy, so removing other symbols leaves the stored list unchanged.
        /// </summary>
        public List<TradeHistoryItem> this[string stratId, BaseDataCache dc, string symbol]
        {
            get
            {
                List<TradeHistoryItem> res = new List<TradeHistoryItem>(this[stratId, dc]);
                for (int i = 0; i < res.Count; i++)
                {
                    if (res[i].Symbol != symbol)
                    {
                        res.RemoveAt(i);
                        // Stepping back after RemoveAt keeps the element that shifted into slot i
                        // from being skipped.
                        i--;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Returns the stored list itself when present, so changes made through it change the
        /// cache; unknown keys give a new empty list.
        /// </summary>
        public List<TradeHistoryItem> this[string stratId, BaseDataCache dc]
        {
            get
            {
                if (historyMap != null && historyMap.ContainsKey(stratId) && historyMap[stratId].ContainsKey(dc))
                {
                    return historyMap[stratId][dc];
                }
                return new List<TradeHistoryItem>();
            }
        }

        /// <summary>
        /// Keys by the strategy's Id string and the data cache of its AccountValue.
        /// </summary>
        public List<TradeHistoryItem> this[Strategy strat, string symbol]
        {
            get
            {
                return this[strat.Id.ToString(), strat.AccountValue.DataCache, symbol];
            }
        }

        public List<TradeHistoryItem> this[Strategy strat]
        {
            get
            {
                return this[strat.Id.ToString(), strat.AccountValue.DataCache];
            }
        }

        /// <summary>
        /// Returns false and records nothing if any argument is null.
        /// </summary>
        internal bool RegisterPosition(Strategy strats, BaseDataCache bdc, Position pt)
        {
            if ((object)strats != null && bdc != null && pt != null)
            {
                string key = strats.Id.ToString();
                if (!historyMap.ContainsKey(key))
                {
                    historyMap[key] = new Dictionary<BaseDataCache, List<TradeHistoryItem>>();
                }
                if (!historyMap[key].ContainsKey(bdc))
                {
                    historyMap[key][bdc] = new List<TradeHistoryItem>();
                }
                // pt is non-null here, so AddPosition never adds a null item.
                historyMap[key][bdc].Add(AddPosition(pt));
                // Listeners are notified after the append, so they already see the new item.
                callLinesHistoryChanged(bdc, pt.Symbol);
                return true;
            }
            return false;
        }

        /// <summary>
        /// MethodImplOptions.Synchronized serializes subscribing and unsubscribing on this
        /// instance.
        /// </summary>
        public event TradeHistoryDelegate AddTradeEvent
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(
              System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.delLinesHistoryChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(
              System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.delLinesHistoryChanged -= value;
            }
        }

        private void callLinesHistoryChanged(BaseDataCache dc, string symbol)
        {
            // Skips raising when there are no subscribers.
            if (this.delLinesHistoryChanged != null)
            {
                this.delLinesHistoryChanged(dc, symbol);
            }
        }
    }
}
