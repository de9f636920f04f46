/*
 * Keeps one symbol's latest quote and last-trade snapshot, and the set of integer subscriptions
 * watching that symbol. Update takes a DataRow whose column captions pick the field for each cell.
 * It skips cells whose text matches the previous row, parses the rest into quote1 or quote3, and
 * raises a change flag whenever a stored value differs. It then stamps both messages with a time
 * built from the date and time columns. Callers read isEmptyQuote1 and IsTradeChanged after each
 * Update, and fetch the results through Quote1 and Quote3.
 */
using System;
using System.Collections.Generic;
using System.Data;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace FinanceClient
{
    class QuoteBook
    {
        /// <summary>
        /// Copied into both messages by the constructor; quote1 also gets it as Underlier.
        /// </summary>
        private string symbol;
        /// <summary>
        /// Read through isEmptyQuote1; true means the last Update changed at least one quote1 field
        /// or its time.
        /// </summary>
        bool isQuote;
        Quote1Message quote1 ;
        /// <summary>
        /// True when the last Update changed quote3's price, size or time.
        /// </summary>
        bool isQuote3;
        Quote3Message quote3;

        /// <summary>
        /// Subscription ids; Watch keeps them free of duplicates, so IsEmpty means nobody watches
        /// the symbol.
        /// </summary>
        List<int> subscriptions;
        /// <summary>
        /// Text of each cell from the previous Update, indexed by column, with quote marks removed.
        /// </summary>
        private string[] oldRespond;

        internal bool isEmptyQuote1
        {
            get { return isQuote; }
        }

        internal Quote1Message Quote1
        {
            get
            {
                // Hands out a new Quote1Message filled through CopyMessageTo rather than the
                // stored instance.
                var q = new Quote1Message();
                quote1.CopyMessageTo(q);
                return q;
            }
        }

        internal bool IsTradeChanged
        {
            get { return isQuote3; }
        }

        internal Quote3Message Quote3
        {
            get
            {
                // Same pattern as Quote1: the stored quote3 is never returned directly.
                var q = new Quote3Message();
                quote3.CopyMessageTo(q);
                return q;
            }
        }

        internal bool IsEmpty
        {
            get { return subscriptions.Count == 0; }
        }

        public bool Contains(int subscription)
        {
            return subscriptions.Contains(subscription);
        }

        public void Watch(int subscription)
        {
            // Adding an id twice has no effect.
            if ( ! subscriptions.Contains(subscription))
            {
                subscriptions.Add(subscription);
            }
        }

        public void Unwatch(int subscription)
        {
            if (subscriptions.Contains(subscription))
            {
                // With no duplicates present, Remove takes the id out completely.
                subscriptions.Remove(subscription);
            }
        }

        public QuoteBook(string symbol)
        {
            this.symbol = symbol;
            subscriptions = new List<int>();
            quote1 = new Quote1Message();
            quote1.Symbol = this.symbol;
            quote1.Underlier = this.symbol;
            // Company starts as an empty string, and Update never sets it.
            quote1.Company = "";
            quote3 = new Quote3Message();
            quote3.Symbol = this.symbol;
        }

        private bool IsEmptyValue(string value)
        {
            // Blank, N/A and dash placeholders, bare or quoted, count as no data, so the field
            // keeps its previous value.
            return value == ""
                || value == "N/A"
                || value == "\"N/A\""
                || value == "-"
                || value == "\"-\""
                || value == "\"\"";
        }

        public void Update(DataRow row)
        {
            // Both flags are cleared first so they describe only this row.
            isQuote3 = false;
            isQuote = false;
            // Falls back to the current UTC clock when the row has no usable d1 column.
            DateTime time = DateTime.UtcNow;
            if (oldRespond == null || oldRespond.Length != row.ItemArray.Length)
            {
                // A new array holds only nulls, so after a change in column count every cell is
                // handled again.
                this.oldRespond = new string[row.ItemArray.Length];
            }

            for (var i = 0; i < row.ItemArray.Length; i++)
            {
                // A failure inside one cell, such as a DateTime that cannot be built, skips only
                // that cell; the loop goes on with the next column.
                try
                {
                    // Quote marks are removed before both the comparison and the parsing.
                    var cell = row[i].ToString().Replace("\"", "");
                    // A column whose text matches the previous row is skipped entirely, so its
                    // handler runs only on a change; date and time columns always run.
                    if (oldRespond[i] != cell)
                    {
                        oldRespond[i] = cell;
                    }
                    else if (row.Table.Columns[i].Caption != "d1" && row.Table.Columns[i].Caption != "t1")
                    {
                        continue;
                    }
                    // The caption chooses the field; captions without a case are recorded in
                    // oldRespond and otherwise ignored.
                    var caption = row.Table.Columns[i].Caption;
                    switch (caption)
                    {
                        case "b":
                        // Both captions feed Bid; if a row has both, the one in the later column
                        // is what stays.
                        case "b3":
                            if (IsEmptyValue(cell))
                                break;
                            var bid = Utils.ParseDouble(cell);
                            if (quote1.Bid == bid)
                                break;
                            quote1.Bid = (float)bid;
                            isQuote = true;
                            break;
                        case "a":
                        case "b2":
                            if (IsEmptyValue(cell))
                                break;
                            var ask = Utils.ParseDouble(cell);
                            if (quote1.Ask == ask)
                                break;
                            quote1.Ask = (float)ask;
                            isQuote = true;
                            break;
                        case "c":
                        case "k2":
                            // Splits net change from percent, e.g. "+0.25 - +1.10%" becomes
                            // "+0.25|+1.10%", then "+0.25" and "+1.10" once the % is dropped; any
                            // other part count leaves both fields alone.
                            cell = cell.Replace(" - ", "|");
                            var parts = cell.Replace("%", "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length != 2)
                                break;
                            var netChangeText = parts[0];
                            var percentText = parts[1];
                            // A placeholder in either half keeps that half's stored value while
                            // the other half can still update.
                            var netChange = IsEmptyValue(netChangeText) ? quote1.NetChange : Utils.ParseDouble(netChangeText);
                            var netChangePercent = IsEmptyValue(percentText) ? quote1.NetChangePercent : Utils.ParseDouble(percentText);
                            if (netChange == quote1.NetChange && netChangePercent == quote1.NetChangePercent)
                                break;
                            quote1.NetChange = (float)netChange;
                            quote1.NetChangePercent = (float)netChangePercent;
                            isQuote = true;
                            break;
                        case "c6":
                            if (IsEmptyValue(cell))
                                break;
                            var change = Utils.ParseDouble(cell);
                            if (change == quote1.Change)
                                break;
                            quote1.Change = (float)change;
                            isQuote = true;
                            break;
                        case "l1": //trade
                            if (IsEmptyValue(cell))
                                break;
                            var lastPice = Utils.ParseDouble(cell);
                            // A last price updates the trade snapshot and the quote separately, so
                            // either flag may rise without the other.
                            if (quote3.Price != lastPice)
                            {
                                quote3.Price = (float)lastPice;
                                isQuote3 = true;
                            }
                            if (quote1.LastPice == lastPice)
                                break;
                            quote1.LastPice = (float)lastPice;
                            isQuote = true;
                            break;
                        case "k3": //last size
                            if (IsEmptyValue(cell))
                                break;
                            int lastSize = 0;
                            // The default Int32.TryParse rejects grouped text such as "1,200", so
                            // the cell is skipped.
                            if (IsEmptyValue(cell) || !Int32.TryParse(cell, out lastSize))
                                break;
                            if (quote3.Size != lastSize)
                            {
                                quote3.Size = lastSize;
                                isQuote3 = true;
                            }
                            if (quote1.LastSize == lastSize) break;
                            // VolumeTotal is given the last size, not an accumulated total.
                            quote1.VolumeTotal = quote1.LastSize = lastSize;
                            isQuote = true;
                            break;
                        case "a5":
                            int testAskSize;
                            // No IsEmptyValue check is needed here, because placeholders fail
                            // TryParse and leave the size unchanged.
                            if (Int32.TryParse(cell, out testAskSize) && quote1.AskSize != testAskSize)
                            {
                                quote1.AskSize = testAskSize;
                                isQuote = true;
                            }
                            break;
                        case "b6":
                            int testBidSize;
                            if (Int32.TryParse(cell, out testBidSize) && quote1.BidSize != testBidSize)
                            {
                                quote1.BidSize = testBidSize;
                                isQuote = true;
                            }
                            break;
                        case "o":
                            if (IsEmptyValue(cell))
                                break;
                            var open = Utils.ParseDouble(cell);
                            if (quote1.Open == open)
                                break;
                            quote1.Open = (float)open;
                            isQuote = true;
                            break;
                        case "h":
                            if (IsEmptyValue(cell))
                                break;
                            var high = Utils.ParseDouble(cell);
                            if (quote1.High == high)
                                break;
                            quote1.High = (float)high;
                            isQuote = true;
                            break;
                        case "g":
                            if (IsEmptyValue(cell))
                                break;
                            var low = Utils.ParseDouble(cell);
                            if (quote1.Low == low)
                                break;
                            quote1.Low = (float)low;
                            isQuote = true;
                            break;
                        case "p":
                            if (IsEmptyValue(cell))
                                break;
                            var prev = Utils.ParseDouble(cell);
                            if (quote1.PrevClose == prev)
                                break;
                            quote1.PrevClose = (float)prev;
                            isQuote = true;
                            break;
                        case "d1": //date
                            {
                                if (IsEmptyValue(cell))
                                    break;
                                // Expects month/day/year; anything that does not split into three
                                // parts yields 1/1/1900.
                                var fd = cell.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                                var month = 1;
                                var day = 1;
                                var year = 1900;
                                if (fd.Length == 3)
                                {
                                    // TryParse sets 0 on failure, and a 0 month or day makes the
                                    // DateTime constructor throw, so time keeps its prior value.
                                    Int32.TryParse(fd[0], out month);
                                    Int32.TryParse(fd[1], out day);
                                    Int32.TryParse(fd[2], out year);
                                }
                                // This replaces time with a midnight date, so a t1 column that
                                // comes earlier in the row has its hours lost.
                                time = new DateTime(year, month, day);
                            }
                            break;
                        case "t1": //trade time
                            if (!IsEmptyValue(cell))
                            {
                                DateTime tt;
                                if (DateTime.TryParse(cell, out tt))
                                {
                                    // Only the hour, minute and second of the parsed text are
                                    // added; its date part is ignored.
                                    var _t = time.AddHours(tt.Hour);
                                    time = _t.AddMinutes(tt.Minute).AddSeconds(tt.Second);
                                }
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Without a d1 column the time is the clock at each call, so both flags are set on
            // every Update.
            if (quote3.UTCTime != time)
            {
                quote3.UTCTime = time;
                isQuote3 = true;
            }
            if (quote1.cTime != time)
            {
                quote1.Date = quote1.cTime = time;
                isQuote = true;
            }
        }
    }
}
