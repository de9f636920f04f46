/*
 * Emulates a quote stream. Instrument settings build one FOPSymbol per symbol, and a background
 * thread polls every symbol about ten times a second. It keeps only quotes whose symbol and type
 * match a subscription and hands them to registered listeners. Symbols, subscriptions and
 * listeners live in separate collections, each guarded by its own lock, and Connect must run
 * before quotes flow. Disconnect stops the loop without waiting for it, and settings round-trip
 * through GetParameters and SetParameters in the same "instruments" shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.bravoro.zendetro.commons.connection;
using System.Collections;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;

namespace VeldeVo
{
    class TradeProcessor : IQuoteStream
    {
        /// <summary>
        /// Receives this instance. It answers GetTypes and instrument requests for symbols that are
        /// not in fSymbols.
        /// </summary>
        private BaseITSContainer fItsContainer;
        /// <summary>
        /// The running loop's thread. mainLoop exits as soon as this no longer refers to its own
        /// thread, which is how Disconnect and a later Connect retire an old loop.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Loop flag, read and written under lock(this) through IsContinue.
        /// </summary>
        private bool _continue = false;
        /// <summary>
        /// Maps a symbol name to its FOPSymbol. Snapshots and rebuilds of the set lock this table
        /// itself.
        /// </summary>
        private Hashtable fSymbols = new Hashtable();
        /// <summary>
        /// Active subscriptions, keyed and valued by Key(symbol, service), for example "EUR/USD$2";
        /// only whether a key is present matters.
        /// </summary>
        private Hashtable fSubscriptions = new Hashtable();
        /// <summary>
        /// IMessageListener instances, guarded by lock(listeners); a duplicate is refused.
        /// </summary>
        ArrayList listeners = new ArrayList();
        /// <summary>
        /// Last price per symbol from LastHistoryReload, recorded even for symbols that are not in
        /// fSymbols.
        /// </summary>
        private Hashtable prices = new Hashtable();
        public TradeProcessor()
        {
            fItsContainer = new BaseITSContainer(this);
        }

        public void Dispose()
        {
            Disconnect();
        }

        private bool IsContinue
        {
            get
            {
                lock (this)
                {
                    return _continue;
                }
            }
            set
            {
                lock (this)
                {
                    _continue = value;
                }
            }


        }

        /// <summary>
        /// Removes, in place, every quote whose Key(Symbol, Type) is not subscribed. The index
        /// advances only when an item stays, so the item that shifts into a removed slot is still
        /// checked. For example, [A$1, B$1, A$2] with only A$1 subscribed ends as [A$1]. The list
        /// passed in is changed and then returned.
        /// </summary>
        ArrayList filterCached(ArrayList cached)
        {
            int i = 0;
            while (i < cached.Count)
            {
                QuoteMessage message = (QuoteMessage)cached[i];
                if (fSubscriptions.ContainsKey(Key(message.Symbol, message.Type)))
                    i++;
                else
                    cached.RemoveAt(i);
            }

            return cached;
        }

        /// <summary>
        /// Replaces the whole symbol set under lock(fSymbols), so the loop never sees it half
        /// built. It returns each new symbol's Quote for callers to send to listeners as the
        /// initial snapshot. Every key must be a string, and every value except "__INIT__" must be
        /// an ArrayList of settings for the symbol's callBack.
        /// </summary>
        ArrayList initialize(Hashtable instruments)
        {
            ArrayList temp;
            lock (fSymbols)
            {
                temp = new ArrayList();

                fSymbols.Clear();

                foreach (var key in instruments.Keys)
                {
                    var subKey = (string)key;
                    // "__INIT__" carries the shared settings that GetParameters writes, not an
                    // instrument.
                    if (subKey == "__INIT__") continue;

                    FOPSymbol symbol = new FOPSymbol((string)key, this);
                    symbol.callBack((ArrayList)instruments[key]);
                    fSymbols[key] = symbol;

                    temp.Add(symbol.Quote);
                }
            }

            return temp;
        }

        /// <summary>
        /// Each pass copies the symbols under the lock, then generates and delivers quotes outside
        /// it. Listener callbacks therefore never run while lock(fSymbols) is held, and a rebuild
        /// can happen during a pass.
        /// </summary>
        private void mainLoop()
        {
            // Checking the thread identity as well as the flag lets a loop stopped by Disconnect
            // exit even if a quick Connect sets the flag true again for a new thread.
            while (IsContinue && thread == Thread.CurrentThread)
            {
                ArrayList repo = new ArrayList();

                lock (fSymbols)
                {
                    foreach (FOPSymbol fSymbol in fSymbols.Values)
                    {
                        repo.Add(fSymbol);
                    }
                }

                foreach (FOPSymbol symbol in repo)
                {
                    // The current time in ticks is handed to the symbol, which returns its quotes
                    // for that moment as an ArrayList.
                    var quote = symbol.GetQuote(DateTime.Now.Ticks);
                    quote = filterCached(quote);

                    NotifyListeners(quote);
                }
                // The 100 ms pause caps delivery at about ten passes a second. It is also roughly
                // the longest delay before a stopped loop notices.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Joins symbol and service with '$', so ("EUR/USD", 2) gives "EUR/USD$2".
        /// </summary>
        public static string Key(string symbol, int service)
        {
            return symbol + '$' + service;
        }

        internal List<InstrumentTypeMessage> GetTypes()
        {
            return fItsContainer.GetInstrumentTypeMessages();
        }

        /// <summary>
        /// A configured symbol answers from its own Quote, which CopyMessageTo writes into a fresh
        /// InstrumentMessage. Any other symbol is looked up in the container.
        /// </summary>
        public InstrumentMessage GetInstrumentMessage(String symbol)
        {
            if (fSymbols.ContainsKey(symbol))
            {
                FOPSymbol fSymbol = (FOPSymbol)fSymbols[symbol];
                 
                InstrumentMessage message = new InstrumentMessage(); 
                (fSymbol.Quote).CopyMessageTo(message);
                return message;
            }
            
            return fItsContainer.GetInstrumentMessage(symbol);
        }

        /// <summary>
        /// Unpacks the tag built by BeginSubscribe: [0] is the symbol, [1] the optional callback
        /// and [2] the services. The callback runs on the worker thread only after Subscribe has
        /// returned, and it gets the same symbol and services.
        /// </summary>
        private void threadSubscribe(object param)
        {
            object[] args = (object[])param;
            Subscribe((string)args[0], (object[])args[2]);
            var callBack = (SubcribeCallbackDelegate)args[1];
            if (callBack != null)
            {
                callBack((string)args[0], (object[])args[2]);
            }
        }
        /// <summary>
        /// Queues the subscription on SeparateThread and returns at once. The index layout of tag
        /// must match what threadSubscribe reads.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback item = new WaitCallback(threadSubscribe);
            object[] tag = new object[3];
            tag[0] = symbol;
            tag[1] = callBack;
            tag[2] = services;
            SeparateThread.QueueUserWorkItem(item, tag);
        }

        /// <summary>
        /// Works like threadSubscribe, except that [0] is a symbol array and the work is
        /// SubscribeGroup.
        /// </summary>
        private void threadSubscribeGroup(object param)
        {
            object[] args = (object[])param;
            SubscribeGroup((string[])args[0], (object[])args[2]);
            var callBack = (SubcribeGroupCallbackDelegate)args[1];
            if (callBack != null)
            {
                callBack((string[])args[0], (object[])args[2]);
            }
        }
        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback item = new WaitCallback(threadSubscribeGroup);
            object[] tag = new object[3];
            tag[0] = symbols;
            tag[1] = callBack;
            tag[2] = services;
            SeparateThread.QueueUserWorkItem(item, tag);
        }

        /// <summary>
        /// Mirrors threadSubscribe, removing the subscription before calling back.
        /// </summary>
        private void threadUnsubscribe(object param)
        {
            object[] args = (object[])param;
            Unsubscribe((string)args[0], (object[])args[2]);
            var callBack = (SubcribeCallbackDelegate)args[1];
            if (callBack != null)
            {
                callBack((string)args[0], (object[])args[2]);
            }
        }
        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback item = new WaitCallback(threadUnsubscribe);
            object[] tag = new object[3];
            tag[0] = symbol;
            tag[1] = callBack;
            tag[2] = services;
            SeparateThread.QueueUserWorkItem(item, tag);
        }

        /// <summary>
        /// services[0] must be an int[] parallel to symbols, so symbols[i] is subscribed for
        /// service ints[i]. If ints is shorter than symbols, an IndexOutOfRangeException ends the
        /// loop partway and the earlier symbols stay subscribed. Otherwise the result is always
        /// true.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] ints = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                Subscribe(symbol, new object[] { ints[i] });
            }
            return true;
        }

        /// <summary>
        /// Unpacks [symbols, callback, services] for UnSubscribeGroup and then calls back with the
        /// same arrays.
        /// </summary>
        private void threadUnSubscribeGroup(object param)
        {
            object[] args = (object[])param;
            UnSubscribeGroup((string[])args[0], (object[])args[2]);
            var callBack = (SubcribeGroupCallbackDelegate)args[1];
            if (callBack != null)
            {
                callBack((string[])args[0], (object[])args[2]);
            }
        }
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback item = new WaitCallback(threadUnSubscribeGroup);
            object[] tag = new object[3];
            tag[0] = symbols;
            tag[1] = callBack;
            tag[2] = services;
            SeparateThread.QueueUserWorkItem(item, tag);
        }

        /// <summary>
        /// Follows the same parallel-array rule as SubscribeGroup, removing instead of adding.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] ints = (int[])services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                Unsubscribe(symbol, new object[] { ints[i] });
            }
            return true;
        }


        /// <summary>
        /// Records Key(trimmed symbol, service) in fSubscriptions under lock(this); services[0]
        /// must be a boxed int. Subscribing twice keeps one entry. The result is always false,
        /// whether or not anything was added.
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            lock (this)
            {
                int service = (int)services[0];
                symbol = symbol.Trim();
                if ((symbol != null) && (symbol != ""))
                {
                    string key = Key(symbol, service);
                    fSubscriptions[key] = key;
                }
                return false;
            }
        }

        /// <summary>
        /// Hashtable.Remove ignores a missing key, so unsubscribing twice changes nothing. The
        /// result is always false.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            lock (this)
            {
                int service = (int)services[0];
                symbol = symbol.Trim();
                if ((symbol != null) && (symbol != ""))
                {
                    string key = Key(symbol, service);
                    fSubscriptions.Remove(key);
                }
                return false;
            }
        }

        #region IBaseStream Members

        /// <summary>
        /// Outgoing vendor messages are accepted and dropped.
        /// </summary>
        public virtual void SendMessageToVendor(Hashtable message)
        {

        }

        /// <summary>
        /// Raises VendorMessage with this stream as sender, but only when at least one handler is
        /// attached.
        /// </summary>
        protected virtual void OnVendorMessage(Hashtable message)
        {
            if (fVendorMessage != null) fVendorMessage(this, message);
        }

        private VendorMessageDelegate fVendorMessage;

        public event VendorMessageDelegate VendorMessage
        {
            // Synchronized accessors lock this instance, the same monitor used by lock(this) in
            // Subscribe, Connect and Disconnect.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fVendorMessage = (VendorMessageDelegate)System.Delegate.Combine(fVendorMessage, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fVendorMessage = (VendorMessageDelegate)System.Delegate.Remove(fVendorMessage, value);
            }
        }

        /// <summary>
        /// A listener that is already present is not added again, so each listener gets every
        /// message once.
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void RemoveListener(IMessageListener listener)
        {
            lock (listeners)
            {
                if (listeners.Contains(listener))
                {
                    listeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Listeners are copied under the lock, so a callback may add or remove listeners without
        /// disturbing delivery. Each listener receives all messages in list order before the next
        /// listener starts, and then OnMessageSndRcv fires once per message. For example, 2
        /// listeners and 3 quotes give 6 newMessage calls and 3 Receiving events.
        /// </summary>
        protected virtual void NotifyListeners(ArrayList msg)
        {
            object[] snapshot;
            lock (listeners)
            {
                snapshot = listeners.ToArray();
            }
            for (int i = 0; i < snapshot.Length; i++)
            {
                foreach (Message message in msg)
                {
                    ((IMessageListener)snapshot[i]).newMessage((message));
                }
            }
            for (int i = 0; i < msg.Count; i++)
            {
                if (fMessageSndRcv != null)
                    fMessageSndRcv(this, com.bravoro.zendetro.commons.connection.MessageType.Receiving);
            }
        }

        /// <summary>
        /// Starts only when no loop thread exists, so a second call returns false and changes
        /// nothing. Optional "instruments" settings are loaded first, and their initial quotes are
        /// delivered while lock(this) is held. OnConnect is raised after the lock is released.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            bool started = false;

            lock (this)
            {
                if (thread == null)
                {
                    DynProperty prop = (DynProperty)parameters["instruments"];
                    if (prop != null)
                    {
                        var hashTable = prop.Value as Hashtable;
                        if (hashTable != null)
                            NotifyListeners(initialize(hashTable));
                    }

                    // As a background thread, the loop does not keep the process alive on exit.
                    thread = new Thread(new ThreadStart(mainLoop));
                    // The field is set directly because lock(this) is already held; from here on,
                    // Connected reads true.
                    _continue = true;
                    thread.IsBackground = true;
                    thread.Start();
                    started = true;
                }
            }

            if ((started) && (fConnected != null))
            {
                fConnected(this);
            }

            return started;
        }

        /// <summary>
        /// True from Connect until Disconnect, driven by the loop flag rather than by the thread.
        /// </summary>
        public bool Connected
        {
            get { return IsContinue; }
        }

        /// <summary>
        /// Clears the flag and the thread reference but does not wait for the thread; the loop ends
        /// after its current pass and sleep. OnDisconnect is raised outside the lock, and only when
        /// a loop was running.
        /// </summary>
        public void Disconnect()
        {
            bool stopped = false;

            lock (this)
            {
                if ((thread != null))
                {
                    IsContinue = false;
                    thread = null;
                    stopped = true;
                }
            }

            if ((stopped) && (fDisconnect != null))
            {
                fDisconnect(this);
            }
        }

        /// <summary>
        /// Produces the shape that Connect and SetParameters read. "instruments" holds a
        /// DynProperty whose Hashtable has "__INIT__" for FOPSymbol's shared parameters and one
        /// entry per symbol with its Properties. Feeding the result back rebuilds the same symbol
        /// set.
        /// </summary>
        public Hashtable GetParameters()
        {
            Hashtable results = new Hashtable();
            Hashtable temp = new Hashtable();
            temp["__INIT__"] = FOPSymbol.GetParameters();
            lock (fSymbols)
            {
                foreach (DictionaryEntry item in fSymbols)
                {
                    temp[item.Key] = ((FOPSymbol)item.Value).Properties;
                }
            }

            results["instruments"] = new DynProperty("Instrument settings", temp, DynProperty.HASHTABLE, "Instrument settings");
            return results;
        }

        /// <summary>
        /// Rebuilds the symbols whether or not the loop is running. Listeners get the new initial
        /// quotes immediately, and a running loop picks up the new set on its next pass.
        /// </summary>
        public void SetParameters(Hashtable pTable)
        {
            DynProperty prop = (DynProperty)pTable["instruments"];
            if (prop != null)
            {
                var hashTable = prop.Value as Hashtable;
                if (hashTable != null)
                    NotifyListeners(initialize(hashTable));
            }
        }

        public void InitRules(RulesSet rs)
        {
        }

        /// <summary>
        /// A forex symbol is exactly seven characters with '/' at index 3, such as "EUR/USD". "/ES"
        /// counts as futures instead, and "+X" as an option.
        /// </summary>
        public virtual bool IsForex(string symbol)
        {
            return (((symbol != null) && (symbol.Length == 7)) && (symbol[3] == '/'));
        }

        public virtual bool IsOption(string symbol)
        {
            return ((symbol != null) && (symbol.Length > 0)) && (symbol[0] == '+');
        }

        public virtual bool IsFutures(string symbol)
        {
            return ((symbol != null) && (symbol.Length > 0)) && (symbol[0] == '/');
        }

        /// <summary>
        /// Fixed at 1; assignments are ignored.
        /// </summary>
        public int Mode
        {
            get { return 1; }
            set { }
        }

        public event ConnectStateDelegate OnConnect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fConnected = (ConnectStateDelegate)System.Delegate.Combine(fConnected, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fConnected = (ConnectStateDelegate)System.Delegate.Remove(fConnected, value);
            }
        }

        public event ConnectStateDelegate OnDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fDisconnect = (ConnectStateDelegate)System.Delegate.Combine(fDisconnect, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fDisconnect = (ConnectStateDelegate)System.Delegate.Remove(fDisconnect, value);
            }
        }

        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fMessageSndRcv = (MessageSndRcvDelegate)System.Delegate.Combine(fMessageSndRcv, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fMessageSndRcv = (MessageSndRcvDelegate)System.Delegate.Remove(fMessageSndRcv, value);
            }
        }

        /// <summary>
        /// Reconnect settings stay fixed: the interval stays 0, EnableReconnect stays false, and
        /// both setters do nothing.
        /// </summary>
        public int ReconnectInterval
        {
            get { return 0; }
            set { }
        }

        public bool EnableReconnect
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Nothing is sent. The callback is invoked at once with a null result, and the synchronous
        /// variants return null.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, null);
        }
        public string SendTextMessage(string message, string pin)
        {
            return null;
        }
        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, null);
        }

        public string SendXmlMessage(string message)
        {
            return null;
        }

        /// <summary>
        /// Fixed name this stream reports for itself.
        /// </summary>
        public string VendorName
        {
            get { return "QUOTE EMULATOR"; }
        }

        /// <summary>
        /// Sized and filled under lock(fSymbols), so the array length matches the entries. Each
        /// slot holds whatever that symbol's Quote property returns.
        /// </summary>
        public InstrumentMessage[] GetMetaData()
        {
            InstrumentMessage[] res;
            lock (fSymbols)
            {
                res = new InstrumentMessage[fSymbols.Count];
                int index = 0;
                foreach (FOPSymbol symbol in fSymbols.Values)
                {
                    res[index++] = symbol.Quote;
                }
            }

            return res;
        }

        /// <summary>
        /// Handlers for OnConnect, OnDisconnect and OnMessageSndRcv; Connect, Disconnect and
        /// NotifyListeners invoke them.
        /// </summary>
        private ConnectStateDelegate fConnected;
        private ConnectStateDelegate fDisconnect;
        private MessageSndRcvDelegate fMessageSndRcv;

        /// <summary>
        /// Takes the bar's bid close as the new price, falling back to the last-trade close when
        /// the bid is 0, so bid 0 and last 1.25 give 1.25. For a configured symbol the price is set
        /// first, then offsets and a spread of |bid − ask| (1.1000 and 1.1002 give 0.0002). Only
        /// then is a quote generated and published, so it reflects all three updates.
        /// </summary>
        public void LastHistoryReload(string symb, BaseInterval item)
        {
            double newPrice = item.BidClosePrice;
            if (newPrice == 0) newPrice = item.LastPriceClosePrice;

            if (fSymbols.ContainsKey(symb))
            {
                var fopSym = (FOPSymbol) fSymbols[symb];
                fopSym.SetNewPrice(newPrice);
                fopSym.InitOffsetsFromBrokerParam(1);
                fopSym.SetSpread(Math.Abs(item.BidClosePrice - item.AskClosePrice));              
                fopSym.PrepareItsAndPublishGenerateQuote(); 
            }
            // Recorded for every symbol passed in, configured or not.
            prices[symb] = newPrice;
        }
        #endregion
    }
}
