/*
 * Keeps one cached quote message of each form for a single symbol, updates them from split feed
 * tokens, and hands listeners new message instances. Summary updates fill shared price fields on
 * the Quote1, Quote3 and Quote4 caches and emit one message per active data type among 1, 4 and 8.
 * Depth updates emit bid and ask messages built from the cached Quote2. subscribe and
 * DeactivateLeg track which data types are active and tell the caller when the set of types 1, 4
 * and 8 changes between empty and non-empty, or when type 2 changes.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using IQFeed.Reference;

namespace IQFeed.Quotes
{
    internal class QuoteBuilder
    {
        /// <summary>
        /// The symbol of the security
        /// </summary>
        private string m_symbol;
        /// <summary>
        /// Each cached message keeps the latest known values across updates; listeners are only
        /// given new instances filled from these caches, never the cached objects themselves.
        /// </summary>
        private com.bravoro.zendetro.message.Quote1Message _msgQuote1;
        private com.bravoro.zendetro.message.Quote2Message _msgQuote2;
        private com.bravoro.zendetro.message.Quote3Message _msgQuote3;
        private com.bravoro.zendetro.message.Quote4Message _msgQuote4;

        /// <summary>
        /// Holds the subscribed market data types
        /// </summary>
        private List<int> dataTypes;

        /// <summary>
        /// Initializes an instance for a security
        /// </summary>
        /// <param name="symbol">Symbol of the security</param>
        internal QuoteBuilder(string symbol)
        {
            m_symbol = symbol;
            // Holds active data type codes without duplicates, because subscribe adds a value only
            // when it is absent.
            dataTypes = new List<int>(4);

            // Quote1 starts with the symbol as its own underlier and an empty company;
            // parseSummaryMessage later replaces the company.
            _msgQuote1 = new com.bravoro.zendetro.message.Quote1Message();
            _msgQuote1.Symbol = m_symbol;
            _msgQuote1.Underlier = m_symbol;
            _msgQuote1.Company = "";

            _msgQuote2 = new com.bravoro.zendetro.message.Quote2Message();
            _msgQuote2.Symbol = m_symbol;

            _msgQuote3 = new com.bravoro.zendetro.message.Quote3Message();
            _msgQuote3.Symbol = m_symbol;

            _msgQuote4 = new com.bravoro.zendetro.message.Quote4Message();
            _msgQuote4.Symbol = m_symbol;
        }


        /// <summary>
        /// Only the Quote4 cache carries option terms; the other cached messages are left
        /// untouched.
        /// </summary>
        internal void setOptionParams(string _underlier, int _expmonth, int _expyear, int _putcall, float _strikeprice)
        {
            _msgQuote4.Underlier = _underlier;
            _msgQuote4.ExpMonth = _expmonth;
            _msgQuote4.ExpYear = _expyear;
            _msgQuote4.PutCall = _putcall;
            _msgQuote4.StrikePrice = _strikeprice;
        }

        /// <summary>
        /// Counts active types among 1, 4 and 8 only, so type 2 and any other code are ignored and
        /// the result ranges from 0 to 3.
        /// </summary>
        int Subscribecount
        {
            get
            {
                int i = 0;
                i += IsLegActive(1) ? 1 : 0;
                i += IsLegActive(4) ? 1 : 0;
                i += IsLegActive(8) ? 1 : 0;
                return i;
            }
        }


        /// <summary>
        /// Returns true when the type is newly added and is either 2 or brings the count of active
        /// 1/4/8 types to exactly one. Example: subscribe(1) gives true, then subscribe(4) gives
        /// false because the count is 2, subscribe(2) gives true, and repeating subscribe(1) gives
        /// false because it is already present.
        /// </summary>
        internal bool subscribe(int dataType)
        {
            if (!dataTypes.Contains(dataType))
            {
                dataTypes.Add(dataType);
                return (dataType == 2 ? true : Subscribecount == 1 ? true : false);
            }
            else
                return false;
        }

        /// <summary>
        /// Mirrors subscribe: it returns true when a present type is removed and is either 2 or
        /// leaves no 1/4/8 type active. Example: with 1 and 4 active, removing 4 gives false, then
        /// removing 1 gives true; removing an absent type gives false.
        /// </summary>
        internal bool DeactivateLeg(int dataType)
        {
            if (dataTypes.Contains(dataType))
            {
                dataTypes.Remove(dataType);
                return (dataType == 2 ? true : Subscribecount == 0 ? true : false);
            }
            else
                return false;
        }

        internal bool IsLegActive(int dataType)
        {
            return dataTypes.Contains(dataType);
        }

        /// <summary>
        /// Becomes true only after every type, including 2, has been removed.
        /// </summary>
        internal bool DataTypesCountZero
        {
            get
            {
                return dataTypes.Count == 0;
            }
        }



        internal void addDataListener(DataHandler listener)
        {
            DataListener += listener;
        }

        internal void RemoveListener(DataHandler listener)
        {
            DataListener -= listener;
        }


        /// <summary>
        /// The builder itself is passed as sender; with no listeners attached, the message is
        /// dropped.
        /// </summary>
        protected void notifyTickData(com.bravoro.zendetro.message.QuoteMessage msg)
        {
            if (DataListener != null)
            {
                DataListener(this, msg);
            }
        }

        /// <summary>
        /// Takes the exchange code from token 2, mapped through MarketMap.GetExchangeName, and the
        /// company from token 24, so the array needs at least 25 entries. Only Quote1 is updated,
        /// and nothing is emitted here.
        /// </summary>
        internal void parseSummaryMessage(string[] tokens)
        {
            string type = tokens[2];
            type = MarketMap.GetExchangeName(type);

            string type2 = tokens[24];
            _msgQuote1.Market = type;
            _msgQuote1.Company = type2;
        }

        /// <summary>
        /// Reads fixed token positions: 3 last, 4 change, 5 change percent, 6 volume, 7 last size,
        /// 8 high, 9 low, 10 bid, 11 ask, 12 bid size, 13 ask size and 20 previous close, so at
        /// least 21 tokens are required. A blank or unparseable field keeps the cached value from
        /// earlier updates instead of zeroing it.
        /// </summary>
        internal void ApplySummaryFields(string[] tokens)
        {
            //Symbol
            string _RemoveVariableName = tokens[1];
            //Length
            string _RemoveVariableName2 = tokens[2];
            //Last
            string last = tokens[3].Trim();
            float Last = 0;
            if (last != "" && Utils.TryParseFloat(last, ref Last))
            {
                // The chained assignment gives all three messages the same value; Quote3 receives
                // only last price, last size, bid and ask.
                _msgQuote4.Last = _msgQuote1.LastPice = _msgQuote3.Price = Last;
            }
            //LastSize
            string lastSize = tokens[7].Trim();
            int LastSize = 0;
            if (lastSize != "" && Utils.TryParseInt(lastSize, ref LastSize))
            {
                _msgQuote3.cSize = _msgQuote4.LastSize = _msgQuote1.LastSize = LastSize;
            }

            //High
            string high = tokens[8].Trim();
            float High = 0;
            if (high != "" && Utils.TryParseFloat(high, ref High))
            {
                _msgQuote4.High = _msgQuote1.High = High;
            }

            //Low
            string low = tokens[9].Trim();
            float Low = 0;
            if (low != "" && Utils.TryParseFloat(low, ref Low))
            {
                _msgQuote4.Low = _msgQuote1.Low = Low;
            }

            //Bid
            string bid = tokens[10].Trim();
            float Bid = 0;
            if (bid != "" && Utils.TryParseFloat(bid, ref Bid))
            {
                _msgQuote3.cBid = _msgQuote4.Bid = _msgQuote1.Bid = Bid;
            }

            //Ask
            string ask = tokens[11].Trim();
            float Ask = 0;
            if (ask != "" && Utils.TryParseFloat(ask, ref Ask))
            {
                _msgQuote3.cAsk = _msgQuote4.Ask = _msgQuote1.Ask = Ask;
            }

            //BidSize
            string bidSize = tokens[12].Trim();
            int BidSize = 0;
            if (bidSize != "" && Utils.TryParseInt(bidSize, ref BidSize))
            {
                _msgQuote4.BidSize = _msgQuote1.BidSize = BidSize;
            }

            //AskSize
            string askSize = tokens[13].Trim();
            int AskSize = 0;
            if (askSize != "" && Utils.TryParseInt(askSize, ref AskSize))
            {
                _msgQuote4.AskSize = _msgQuote1.AskSize = AskSize;
            }

            //Volume
            string volume = tokens[6].Trim();
            int Volume = 0;
            if (volume != "" && Utils.TryParseInt(volume, ref Volume))
            {
                _msgQuote4.Volume = _msgQuote1.VolumeTotal = Volume;
            }

            //Previous Close
            string close = tokens[20].Trim();
            float Close = 0;
            if (close != "" && Utils.TryParseFloat(close, ref Close))
            {
                _msgQuote4.PrevClose = _msgQuote1.PrevClose = Close;
            }

            //Change
            string change = tokens[4].Trim();
            float Change = 0;
            if (change != "" && Utils.TryParseFloat(change, ref Change))
            {
                _msgQuote1.NetChange = Change;
            }

            //ChangePercent
            string changeP = tokens[5].Trim();
            float ChangeP = 0;
            if (changeP != "" && Utils.TryParseFloat(changeP, ref ChangeP))
            {
                _msgQuote1.NetChangePercent = ChangeP;
            }

            // Emits one message per active type, in the order 1, 4, 8. Each call gets a new
            // instance filled by CopyMessageTo from the cache.
            if (IsLegActive(1))
            {
                com.bravoro.zendetro.message.Quote1Message q =
                    new com.bravoro.zendetro.message.Quote1Message();
                _msgQuote1.CopyMessageTo(q);
                notifyTickData(q);
            }

            if (IsLegActive(4))
            {
                com.bravoro.zendetro.message.Quote3Message q =
                    new com.bravoro.zendetro.message.Quote3Message();
                _msgQuote3.CopyMessageTo(q);
                notifyTickData(q);
            }

            if (IsLegActive(8))
            {
                com.bravoro.zendetro.message.Quote4Message q =
                    new com.bravoro.zendetro.message.Quote4Message();
                _msgQuote4.CopyMessageTo(q);
                notifyTickData(q);
            }
        }

        /// <summary>
        /// Token layout is 2 market maker ID, 3 ask, 4 bid, 5 ask size, 6 bid size, 7 time, 8 date
        /// and 11 source. Fields shared by both sides go into the cached Quote2 first, then one
        /// message is emitted for each side that has a positive price.
        /// </summary>
        internal void ApplyDepthFields(string[] tokens)
        {
            //Market Center
            _msgQuote2.MMID = tokens[2];
            //Time
            DateTime time;
            // Date and time are joined as "date time"; if parsing fails, the current UTC time is
            // used, so Time is set on every call.
            bool parseResult = DateTime.TryParse(tokens[8] + " " + tokens[7], out time);
            if (!parseResult)
            {
                time = DateTime.UtcNow;
            }
            //Source
            _msgQuote2.Time = time;
            int source = 0;
            // A numeric source is converted with MarketMap.GetMarketName; any other text is kept
            // as it stands.
            _msgQuote2.Source = (Int32.TryParse(tokens[11], out source) ? MarketMap.GetMarketName(source) : tokens[11]);
            //Bid
            float bid = (float)com.bravoro.zendetro.util.Utils.ParseDouble(tokens[4]);
            //Ask
            float ask = (float)com.bravoro.zendetro.util.Utils.ParseDouble(tokens[3]);
            int bidSize = 0;
            // A size that does not parse stays 0.
            Int32.TryParse(tokens[6], out bidSize);
            int AskSize = 0;
            Int32.TryParse(tokens[5], out AskSize); 

            // A zero or negative price suppresses that side. Example: bid 10.5 with ask 0 emits a
            // single message with Side 1 and the bid size.
            if (bid > 0)
            {
                parse2ndQuote(1, bid, bidSize);
            }

            if (ask > 0)
            {
                parse2ndQuote(2, ask, AskSize);
            }
        }

        /// <summary>
        /// Starts from a new message filled by CopyMessageTo from the cached Quote2, then sets
        /// price, size and side. Despite the parameter names, it serves both sides: 1 for bid and 2
        /// for ask.
        /// </summary>
        private void parse2ndQuote(int type, float bid, int bidSize)
        {
            com.bravoro.zendetro.message.Quote2Message q =
                    new com.bravoro.zendetro.message.Quote2Message();
            _msgQuote2.CopyMessageTo(q);
            q.Price = bid;
            q.Size = bidSize;
            q.Side = type;
            notifyTickData(q);
        }


        private event DataHandler DataListener;
    }
}
