using System;
using System.Collections.Generic;
using System.Threading;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro
{
	/// <summary>
	/// Trading session of one symbol in one data cache, kept by the cache per symbol. It hands the
	/// trades of the symbol that fall into an evaluated period to the chart and the strategy tester.
	/// </summary>
	public class TSessionClass
	{
		private readonly string symbol;
		private readonly BaseDataCache dataCache;

		public TSessionClass(string symbol, BaseDataCache dataCache)
		{
			this.symbol = symbol;
			this.dataCache = dataCache;
		}

		public string Symbol
		{
			get { return symbol; }
		}

		/// <summary>
		/// Collects, on a worker thread, the symbol's trades opened in [startDate, endDate] or still
		/// open at startDate, and passes the list (List&lt;TradeHistoryItem&gt;) to the callback.
		/// </summary>
		public void FillHistoryForEvaluation(DateTime startDate, DateTime endDate, WaitCallback callback)
		{
			long from = startDate.Ticks;
			long to = endDate.Ticks;
			SeparateThread.QueueUserWorkItem(delegate(object state)
			{
				List<TradeHistoryItem> result = new List<TradeHistoryItem>();
				try
				{
					foreach (TradeHistoryItem item in dataCache.GetTradeHistory(symbol))
					{
						bool openedInside = item.OpenTime >= from && item.OpenTime <= to;
						bool openAcross = item.OpenTime < from && (!item.IsClosed || item.CloseTime >= from);
						if (openedInside || openAcross)
							result.Add(item);
					}
				}
				catch (Exception ex)
				{
					Utils.log("TSessionClass::FillHistoryForEvaluation. Message: {0}", ex.Message);
				}
				if (callback != null)
					callback(result);
			});
		}
	}
}
