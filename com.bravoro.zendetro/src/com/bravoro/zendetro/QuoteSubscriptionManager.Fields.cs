/*
 * Holds a quote subscription manager's state in two SubscriptionCollection instances, one flagged
 * for subscriptions and one for unsubscriptions. Each collection maps an IQuoteStream to a
 * StreamSubscriptions, which maps a symbol string to a list of integers. The constructor fills
 * both collections and then starts a timer that calls OnTimerTick at once and then every 250 ms.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro
{
    partial class QuoteSubscriptionManager
    {
        internal const int TIMER_INTERVAL_MILLIS = 250;

        /// <summary>
        /// Held in a field so the timer stays referenced; an unreferenced System.Threading.Timer
        /// can be garbage collected and stop firing.
        /// </summary>
        System.Threading.Timer timer;

        bool enabled;

        SubscriptionCollection subscribeCollection;
        SubscriptionCollection unsubscribeCollection;

        internal QuoteSubscriptionManager()
        {
            subscribeCollection = new SubscriptionCollection( true );
            unsubscribeCollection = new SubscriptionCollection( false );
            enabled = true;

            // Created last so that the collections and the enabled flag are in place before the
            // first callback, which with a due time of 0 can run on a thread-pool thread right
            // away.
            timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimerTick), null, 0, TIMER_INTERVAL_MILLIS);
        }

        internal partial class SubscriptionCollection
        {
            internal SubscriptionCollection(bool isSubscrCollection)
            {
                isSubscription = isSubscrCollection;
                streams = new Dictionary<IQuoteStream, StreamSubscriptions>();
            }

            bool isSubscription;
            Dictionary<IQuoteStream, StreamSubscriptions> streams;
        }

        internal partial class StreamSubscriptions
        {
            internal StreamSubscriptions() 
            {
                symbols = new Dictionary<String, List<Int32>>();
            }

            Dictionary<String, List<Int32>> symbols;

        }
    }
}
