using System;
using System.Collections.Generic;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro
{
    /// <summary>
    /// Collects the quote subscriptions and unsubscriptions the application asks for and sends
    /// them to each quote stream in groups on the next timer tick (aar/aas queue, the timer
    /// flushes). A request cancels a pending opposite request for the same symbol and service on
    /// the same stream.
    /// </summary>
    partial class QuoteSubscriptionManager
    {
        /// <summary>Queues a subscription of the symbols to the services on the stream.</summary>
        internal void aar(IQuoteStream stream, string[] symbols, int[] services)
        {
            Queue(stream, symbols, services, subscribeCollection, unsubscribeCollection);
        }

        /// <summary>Queues an unsubscription of the symbols from the services on the stream.</summary>
        internal void aas(IQuoteStream stream, string[] symbols, int[] services)
        {
            Queue(stream, symbols, services, unsubscribeCollection, subscribeCollection);
        }

        private void Queue(IQuoteStream stream, string[] symbols, int[] services, SubscriptionCollection into, SubscriptionCollection opposite)
        {
            if (stream == null || symbols == null || services == null)
                return;
            lock (this)
            {
                foreach (string symbol in symbols)
                {
                    foreach (int service in services)
                    {
                        if (!opposite.Remove(stream, symbol, service))
                            into.Add(stream, symbol, service);
                    }
                }
            }
        }

        /// <summary>Timer tick: sends what is pending, unsubscriptions first.</summary>
        private void aar(object state)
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
                // Symbols asking for the same services go out in one group.
                foreach (KeyValuePair<int[], List<string>> group in pair.Value.GroupByServices())
                {
                    object[] services = new object[group.Key.Length];
                    for (int i = 0; i < services.Length; i++)
                        services[i] = group.Key[i];
                    try
                    {
                        if (subscribe)
                            pair.Key.SubscribeGroup(group.Value.ToArray(), services);
                        else
                            pair.Key.UnSubscribeGroup(group.Value.ToArray(), services);
                    }
                    catch (Exception ex)
                    {
                        Utils.log("QuoteSubscriptionManager::" + (subscribe ? "Subscribe" : "Unsubscribe") + ". Message: {0}", ex.Message);
                    }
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

            /// <summary>The symbols grouped by their (sorted) services.</summary>
            internal List<KeyValuePair<int[], List<string>>> GroupByServices()
            {
                Dictionary<string, KeyValuePair<int[], List<string>>> groups = new Dictionary<string, KeyValuePair<int[], List<string>>>();
                List<KeyValuePair<int[], List<string>>> result = new List<KeyValuePair<int[], List<string>>>();
                foreach (KeyValuePair<String, List<Int32>> pair in symbols)
                {
                    List<Int32> sorted = new List<Int32>(pair.Value);
                    sorted.Sort();
                    string key = string.Join(",", sorted.ConvertAll<string>(delegate(int s) { return s.ToString(); }).ToArray());
                    KeyValuePair<int[], List<string>> group;
                    if (!groups.TryGetValue(key, out group))
                    {
                        group = new KeyValuePair<int[], List<string>>(sorted.ToArray(), new List<string>());
                        groups[key] = group;
                        result.Add(group);
                    }
                    group.Value.Add(pair.Key);
                }
                return result;
            }
        }
    }
}
