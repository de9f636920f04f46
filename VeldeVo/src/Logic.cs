using System;
using System.Collections;
using com.bravoro.zendetro.commons.connection;

namespace VeldeVo
{
    /// <summary>
    /// One history request of the history stream: the request URL, its symbol and period, the
    /// bars that came back and the caller waiting for them.
    /// </summary>
    internal class Logic : ObmeVik.HistoryRequest
    {
        private object result;

        public Logic(String request, String symbol, int period, OrderStreamCallback ordCallback, HistoryCallbackDelegate histCallback)
            : base(request, symbol, period, ordCallback, histCallback)
        {
        }

        public String GetRequest()
        {
            return Request;
        }

        public object Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Hands the bars to the history callback; null when nobody waits.
        /// </summary>
        public Action<Logic> AsyncCallback
        {
            get
            {
                if (HistoryCallback == null)
                    return null;
                return delegate(Logic logic) { HistoryCallback(logic.Result as ArrayList); };
            }
        }
    }
}
