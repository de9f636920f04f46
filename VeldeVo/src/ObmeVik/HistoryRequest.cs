/*
 * Holds one history request: the request string, symbol and period, an optional caller tag, and
 * the two callbacks used to answer it. The constructor fixes the callbacks, which have only
 * getters, while the other values stay settable; Tag is not set by the constructor and stays null
 * until assigned.
 */
using System;
using com.bravoro.zendetro.commons.connection;

namespace VeldeVo.ObmeVik
{
    class HistoryRequest
    {
        private string request;
        private int period;
        private string symbol;
        private object tag;
        private OrderStreamCallback orderCallback;
        private HistoryCallbackDelegate historyCallback;

        public String Request { get { return request; } set { request = value; } }
        public int Period { get { return period;  } set { period = value; } }
        public String Symbol { get { return symbol; } set { symbol = value; } }
        public Object Tag { get { return tag; } set { tag = value; } }
        public OrderStreamCallback OrderCallback { get { return orderCallback; } }
        public HistoryCallbackDelegate HistoryCallback { get { return historyCallback; } }

        public HistoryRequest(String request, String symbol, int period, OrderStreamCallback ordCallback, HistoryCallbackDelegate histCallback)
        {
            this.request = request;
            orderCallback = ordCallback;
            historyCallback = histCallback;
            this.symbol = symbol;
            this.period = period;
        }
    }
}
