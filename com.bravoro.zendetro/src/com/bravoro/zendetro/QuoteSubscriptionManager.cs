using System;
using System.Collections.Generic;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro
{
    /// <summary>
    /// Collects the quote subscriptions and unsubscriptions the application asks for and sends
    /// them to each quote stream as one group call on the next timer tick (Subscribe/Unsubscribe queue, the
    /// timer flushes). A request cancels a pending opposite request for the same symbol and
    /// service on the same stream.
    /// </summary>
    partial class QuoteSubscriptionManager
    {
        /// <summary>Queues a subscription of each symbol to its service on the stream.</summary>
        internal void Subscribe(IQuoteStream stream, string[] symbols, int[] services)
        {
            Queue(stream, symbols, services, subscribeCollection, unsubscribeCollection);
        }

        /// <summary>Queues an unsubscription of each symbol from its service on the stream.</summary>
        internal void Unsubscribe(IQuoteStream stream, string[] symbols, int[] services)
        {
            Queue(stream, symbols, services, unsubscribeCollection, subscribeCollection);
        }

        /// <summary>
        /// symbols[i] goes with services[i], as the quote caches pass them (one service for all
        /// symbols when only one is given).
        /// </summary>
        private void Queue(IQuoteStream stream, string[] symbols, int[] services, SubscriptionCollection into, SubscriptionCollection opposite)
        {
            if (stream == null || symbols == null || services == null || services.Length == 0)
                return;
            lock (this)
            {
                for (int i = 0; i < symbols.Length; i++)
                {
                    int service = services[Math.Min(i, services.Length - 1)];
                    if (!opposite.Remove(stream, symbols[i], service))
                        into.Add(stream, symbols[i], service);
                }
            }
        }

        /// <summary>Timer tick: sends what is pending, unsubscriptions first.</summary>
        private void OnTimerTick(object state)
        {
            if (!enabled)
                return;
            Dictionary<IQuoteStream, StreamSubscriptions> unsubscribe;
            Dictionary<IQuoteStream, StreamSubscriptions> subscribe;
            lock (this)
            {
                unsubscribe = unsubscribeCollection.TakeAll();
                subscribe = subscribeCollection.TakeAll();
            }
            Send(unsubscribe, false);
            Send(subscribe, true);
        }

        private static void Send(Dictionary<IQuoteStream, StreamSubscriptions> streams, bool subscribe)
        {
            foreach (KeyValuePair<IQuoteStream, StreamSubscriptions> pair in streams)
            {
                // One call per stream: the symbols with, in services[0], the int[] of their
                // services in the same order (a symbol with two services appears twice).
                string[] symbols;
                int[] services;
                pair.Value.GetPairs(out symbols, out services);
                if (symbols.Length == 0)
                    continue;
                try
                {
                    if (subscribe)
                        pair.Key.SubscribeGroup(symbols, new object[] { services });
                    else
                        pair.Key.UnSubscribeGroup(symbols, new object[] { services });
                }
                catch (Exception ex)
                {
                    Utils.log("QuoteSubscriptionManager::" + (subscribe ? "Subscribe" : "Unsubscribe") + ". Message: {0}", ex.Message);
                }
            }
        }

        internal partial class SubscriptionCollection
        {
            internal bool IsSubscription
            {
                get { return isSubscription; }
            }

            internal void Add(IQuoteStream stream, string symbol, int service)
            {
                StreamSubscriptions subscriptions;
                if (!streams.TryGetValue(stream, out subscriptions))
                {
                    subscriptions = new StreamSubscriptions();
                    streams[stream] = subscriptions;
                }
                subscriptions.Add(symbol, service);
            }

            /// <summary>False when nothing was pending for the symbol and service.</summary>
            internal bool Remove(IQuoteStream stream, string symbol, int service)
            {
                StreamSubscriptions subscriptions;
                if (!streams.TryGetValue(stream, out subscriptions))
                    return false;
                bool removed = subscriptions.Remove(symbol, service);
                if (subscriptions.IsEmpty)
                    streams.Remove(stream);
                return removed;
            }

            /// <summary>Everything pending, leaving the collection empty.</summary>
            internal Dictionary<IQuoteStream, StreamSubscriptions> TakeAll()
            {
                Dictionary<IQuoteStream, StreamSubscriptions> result = streams;
                streams = new Dictionary<IQuoteStream, StreamSubscriptions>();
                return result;
            }
        }

        internal partial class StreamSubscriptions
        {
            internal bool IsEmpty
            {
                get { return symbols.Count == 0; }
            }

            internal void Add(string symbol, int service)
            {
                List<Int32> services;
                if (!symbols.TryGetValue(symbol, out services))
                {
                    services = new List<Int32>();
                    symbols[symbol] = services;
                }
                if (!services.Contains(service))
                    services.Add(service);
            }

            internal bool Remove(string symbol, int service)
            {
                List<Int32> services;
                if (!symbols.TryGetValue(symbol, out services) || !services.Remove(service))
                    return false;
                if (services.Count == 0)
                    symbols.Remove(symbol);
                return true;
            }

            /// <summary>Every pending symbol and service as two parallel arrays.</summary>
            internal void GetPairs(out string[] symbolList, out int[] serviceList)
            {
                List<string> syms = new List<string>();
                List<int> servs = new List<int>();
                foreach (KeyValuePair<String, List<Int32>> pair in symbols)
                {
                    foreach (int service in pair.Value)
                    {
                        syms.Add(pair.Key);
                        servs.Add(service);
                    }
                }
                symbolList = syms.ToArray();
                serviceList = servs.ToArray();
            }
        }
    }
}
