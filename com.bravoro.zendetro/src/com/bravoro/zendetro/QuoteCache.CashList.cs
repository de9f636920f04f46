using System;
using System.Collections.Generic;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro
{
	public partial class QuoteCache
	{
		/// <summary>
		/// True when the symbol has listeners for the service (the instrument's history type).
		/// </summary>
		public bool IsSubscribedTo(string instrumentName, int eventType)
		{
			return HasSubscribers(instrumentName, eventType);
		}

		/// <summary>
		/// The histories of the multi-instruments, one per name, period and custom flag.
		/// </summary>
		internal partial class MultiCacheList
		{
			public bool Contains(string symbol)
			{
				MultiDataCache multi = quoteCache.ParentMultiCache;
				return multi != null && !string.IsNullOrEmpty(symbol) && multi.IsMultiInstrument(symbol);
			}

			public CashItem GetCashItem(string symbol, int period, bool isCustom)
			{
				string key = symbol + "$" + period + "$" + isCustom;
				lock (Multis)
				{
					MultiCashItem result;
					if (!Multis.TryGetValue(key, out result))
					{
						SymbolGroup group = quoteCache.ParentMultiCache.GetMultiInstrument(symbol);
						if (group == null)
							return null;
						result = new MultiCashItem(group, period, (int)HistoryType.ChartType, quoteCache);
						Multis[key] = result;
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Everything the cache keeps for one symbol: the bar and tick histories, level 2, options,
		/// the last quotes and trades, and who listens to each service (listeners and sessions).
		/// </summary>
		private partial class CashList
		{
			/// <summary>
			/// How many of the latest trades GetTrades returns.
			/// </summary>
			private const int MaxTrades = 100;
			private List<Quote3Message> trades = new List<Quote3Message>();

			public string Symbol { get { return symbol; } }
			public List<CashItem> CashItems { get { return cashItems; } }
			public List<CashItem> CashTics { get { return cashTics; } }
			public Level2CashItem Level2 { get { return level2; } }
			public OptionCashItem Option { get { return option; } }

			public Quote1Message LastQuote { get { return last1; } set { last1 = value; } }
			public Quote2Message LastLevel2 { get { return last2; } set { last2 = value; } }
			public Quote4Message LastOption { get { return last4; } set { last4 = value; } }

			/// <summary>
			/// Each trade set here is also kept in the list of latest trades.
			/// </summary>
			public Quote3Message LastTrade
			{
				get { return last3; }
				set
				{
					last3 = value;
					if (value == null)
						return;
					lock (trades)
					{
						trades.Add(value);
						if (trades.Count > MaxTrades)
							trades.RemoveAt(0);
					}
				}
			}

			public Quote3Message[] Trades
			{
				get { lock (trades) { return trades.ToArray(); } }
			}

			public int QuoteListenerCount { get { return QuoteListeners.Count + QuoteListenerSessions.Count; } }
			public int Quote2ListenerCount { get { return Quote2Listeners.Count + Quote2ListenerSessions.Count; } }
			public int TradeListenerCount { get { return TradeListeners.Count + TradeListenerSessions.Count; } }

			/// <summary>
			/// Day-option listeners count together with the plain option listeners.
			/// </summary>
			public int OptionListenerCount
			{
				get
				{
					int count = OptionListeners.Count + OptionListenerSessions.Count;
					foreach (List<IQuoteListener> list in optionListeners.Values)
						count += list.Count;
					return count;
				}
			}

			public int GetOptionListenerCount(string key)
			{
				List<IQuoteListener> list;
				return optionListeners.TryGetValue(key, out list) ? list.Count : 0;
			}

			public int ReferenceCount
			{
				get { return QuoteListenerCount + Quote2ListenerCount + TradeListenerCount + OptionListenerCount; }
			}

			private List<IQuoteListener> ListenersOf(int service)
			{
				switch (service)
				{
					case Quote1Message.Service: return QuoteListeners;
					case Quote2Message.Service: return Quote2Listeners;
					case Quote3Message.Service: return TradeListeners;
					case Quote4Message.Service: return OptionListeners;
				}
				return null;
			}

			private List<string> SessionsOf(int service)
			{
				switch (service)
				{
					case Quote1Message.Service: return QuoteListenerSessions;
					case Quote2Message.Service: return Quote2ListenerSessions;
					case Quote3Message.Service: return TradeListenerSessions;
					case Quote4Message.Service: return OptionListenerSessions;
				}
				return null;
			}

			public void AddListener(IQuoteListener listener, int service)
			{
				List<IQuoteListener> list = ListenersOf(service);
				if (list != null && !list.Contains(listener))
					list.Add(listener);
			}

			public void AddListener(IQuoteListener listener, int service, string key)
			{
				List<IQuoteListener> list;
				if (!optionListeners.TryGetValue(key, out list))
				{
					list = new List<IQuoteListener>();
					optionListeners[key] = list;
				}
				if (!list.Contains(listener))
					list.Add(listener);
			}

			public void RemoveListener(IQuoteListener listener, int service)
			{
				List<IQuoteListener> list = ListenersOf(service);
				if (list != null)
					list.Remove(listener);
			}

			public void RemoveListener(IQuoteListener listener, int service, string key)
			{
				List<IQuoteListener> list;
				if (optionListeners.TryGetValue(key, out list))
				{
					list.Remove(listener);
					if (list.Count == 0)
						optionListeners.Remove(key);
				}
			}

			public void AddSession(string sessionId, int service)
			{
				List<string> sessions = SessionsOf(service);
				if (sessions != null && !sessions.Contains(sessionId))
					sessions.Add(sessionId);
			}

			/// <summary>
			/// A null session (the plain addListener path) holds nothing to remove.
			/// </summary>
			public void RemoveSession(string sessionId, int service)
			{
				List<string> sessions = SessionsOf(service);
				if (sessions != null && sessionId != null)
					sessions.Remove(sessionId);
			}

			public void RemoveSession(string sessionId)
			{
				QuoteListenerSessions.Remove(sessionId);
				Quote2ListenerSessions.Remove(sessionId);
				TradeListenerSessions.Remove(sessionId);
				OptionListenerSessions.Remove(sessionId);
			}

			/// <summary>
			/// The history of the period and custom flag, created on first use; tick histories
			/// are kept apart from bar histories.
			/// </summary>
			public CashItem GetCashItem(string symbol, int period, int historyType, bool isCustom)
			{
				List<CashItem> items = historyType == (int)HistoryType.TickType ? cashTics : cashItems;
				lock (items)
				{
					foreach (CashItem item in items)
					{
						if (item.Period == period && item.IsCustom == isCustom)
							return item;
					}
					CashItem result = new CashItem(symbol, period, historyType, owner, isCustom);
					items.Add(result);
					return result;
				}
			}

			/// <summary>
			/// Reloads every tick history of the symbol with the length it has.
			/// </summary>
			public void ReloadTics()
			{
				foreach (CashItem item in cashTics.ToArray())
					item.BeginReload(item.Count, null, true, null);
			}

			public void ReloadItems()
			{
				foreach (CashItem item in cashItems.ToArray())
					item.BeginReload(item.Count, null, true, null);
			}

			public void Clear()
			{
				foreach (CashItem item in cashItems)
					item.Clear();
				foreach (CashItem item in cashTics)
					item.Clear();
				level2.Clear();
				option.Clear();
				lock (trades)
				{
					trades.Clear();
				}
			}
		}
	}
}
