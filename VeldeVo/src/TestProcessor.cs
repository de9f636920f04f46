/*
 * Replays price history as a stream of synthetic quotes for testing. History comes from
 * LoadHistory, with an offline-cache fallback, or from a CashItem sent in a Reset message. The
 * class is its own enumerator: each MoveNext steps to the next quote, and each bar is split into
 * one quote per token of the chosen modelling schema via GenerateQuotes. SendMessageToVendor is
 * the control surface: Hashtable keys start or stop a background emulation thread, take single
 * steps, reset and report counters. Every quote produced is pushed to listeners through
 * HandleMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VeldeVo.Emulator;

namespace VeldeVo
{
    class TestProcessor : VeldeVo.Emulator.GARRIVIKHistoryOfflineProcessor, IQuoteStream, IEnumerable, IEnumerator
    {
        private TradeServerEmulator server;
        /// <summary>
        /// Bars as BaseInterval objects, which MoveNext casts them to; null until LoadHistory or a
        /// Reset with a CashItem fills it, and MoveNext returns false at once while it is null.
        /// </summary>
        private ArrayList history;
        //Initial settings
        private string symbol;
        /// <summary>
        /// Passed to GenerateQuote to choose the quote class; HandelCashItem overwrites it with
        /// HistoryDataType.History.
        /// </summary>
        private int historyType;
        private int period;

        //Model dependend fields
        private int currentInterval;
        /// <summary>
        /// currentTick counts quotes stepped since Reset and drives IsNewBar; currentInterval
        /// counts bars started as judged by IsNewBar and is only reported.
        /// </summary>
        private int currentTick;

        /// <summary>
        /// -1 means unset; when a Reset message sets them, they select the bar range [left, right)
        /// copied from a CashItem.
        /// </summary>
        private int m_LeftBound = -1;
        private int m_RightBound = -1;
        //----------------------------------------------------------
        //Current
        private int currentBar;
        /// <summary>
        /// currentBar indexes history and currentQuote indexes currentBarQuotes; Reset puts both at
        /// -1 so the first MoveNext loads bar 0.
        /// </summary>
        private int currentQuote;

        //Model fields
        private readonly String[] shemaTypes = new String[]{
            "C",
            "O H L C",
            "O H M L C",
            "O OH/2 H HL/2 L LC/2 C"
        };

        /// <summary>
        /// Space-separated tokens give one quote per token per bar, each token being price letters
        /// with an optional /divisor. So 'O OH/2 H HL/2 L LC/2 C' yields seven quotes per bar, the
        /// second averaging open and high; the default is 'O H L C'.
        /// </summary>
        private String m_SchemaType;
        /// <summary>
        /// Quotes built for the bar at currentBar, rebuilt each time MoveNext passes the last one.
        /// </summary>
        private QuoteMessage[] currentBarQuotes;

        public bool IsNewBar
        {
            get
            {
                // With 'O H L C' (4 tokens), ticks 1 and 5 give true because (1-1)%4 and (5-1)%4
                // are 0. Right after Reset, tick 0 gives -1%4 = -1, so false. The count assumes
                // every bar has as many quotes as the current schema has tokens.
                return (currentTick - 1) % m_SchemaType.Split(' ').Length == 0;
            }
        }

        /// <summary>
        /// Threads started by DoEmulation; StopEmulation removes a thread before aborting it.
        /// </summary>
        List<Thread> m_Threads = new List<Thread>();

        /// <summary>
        /// Listeners told of every emulated quote, most recently added first.
        /// </summary>
        private ArrayList m_Listeners = new ArrayList();

        private Hashtable CollectInfo(Hashtable table)
        {
            // Copies the caller's table, or starts empty, so the added keys don't alter the table
            // passed in.
            Hashtable retVal = table == null ? new Hashtable(): new Hashtable(table);
            retVal["CurInterval"] = currentInterval;
            retVal["CurTick"] = currentTick;
            retVal["IsNewBar"] = IsNewBar;
            retVal["Shema"] = m_SchemaType;
            return retVal;
        }

        /// <summary>
        /// Cursors keep their zero defaults until Reset; with currentBar at 0, a first MoveNext
        /// before any Reset would load bar 1.
        /// </summary>
        internal TestProcessor() : base(TradeServerEmulator.TestInstance)
        {
            server = TradeServerEmulator.TestInstance;
            history = null;
            m_SchemaType = shemaTypes[1];
        }

        public override ArrayList LoadHistory(string symbol, int historyType, int period, int count,
                                              long fromTime)
        {
            // Replaces the requested name with the first match SeachInstrument returns; with no
            // matches the name is kept.
            if( server!=null)
            {
                List<String> sl = server.SeachInstrument(symbol);
                if( sl.Count>0)
                    symbol = sl[0];
            }

            history = base.LoadHistory(symbol, historyType, period, count, fromTime);

            // If the base loader yields nothing, it retries with the symbol of the offline cache
            // item for this symbol and period.
            if(history==null || history.Count==0 )
            {
                CashItem ci = com.bravoro.zendetro.BaseApplication.App.MultiDataCache.GetOfflineCashItem(symbol, period, false);
                if(ci!=null)
                    history = base.LoadHistory(ci.Symbol, historyType, period, count, fromTime);
            }

            // The resolved name, not ci.Symbol, is stored and later stamped on generated quotes.
            this.symbol = symbol;
            this.historyType = historyType;
            this.period = period;

            return history;
        }
        #region IEnumerator Members

        public object Current
        {
            // Valid only after MoveNext returned true; before that currentBarQuotes is null or
            // currentQuote is -1.
            get { return currentBarQuotes[currentQuote]; }
        }

        public bool MoveNext()
        {       
            // The tick counter advances even on the call that finds history exhausted.
            currentTick++;
            if (IsNewBar)
                currentInterval++;
           
            // A new bar is loaded when none is loaded yet or the last quote was used; otherwise
            // the cursor advances within the bar. With 4 quotes per bar, currentQuote runs 0, 1,
            // 2, 3, then the bar advances and it returns to 0.
            if (currentBarQuotes == null || currentQuote == currentBarQuotes.Length-1)
            {
                currentBar++;
                currentQuote = 0;
                if (history == null || currentBar >= history.Count)
                    return false;

                currentBarQuotes = GenerateQuotes((BaseInterval)history[currentBar], symbol, historyType, m_SchemaType);
            }
            else currentQuote++;

            return true;
        }

        public void Reset()
        {
            // Puts the cursors back at -1 and drops the bar's quotes; history and the bounds stay
            // as they are.
            currentInterval = currentTick = 0;
            currentBar = currentQuote = -1;
            currentBarQuotes = null;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns this same object, so any foreach shares the cursors above and continues from the
        /// current position.
        /// </summary>
        public new IEnumerator GetEnumerator()
        {
            return this;
        }

        #endregion
        
        #region QuoteGenerators
        /// <summary>
        /// Times start one tick after the bar's LeftTime and step by a whole-number share of its
        /// length. A bar from 0 to 1000 ticks with 4 tokens gives quotes at 1, 251, 501 and 751.
        /// </summary>
        public static QuoteMessage[] GenerateQuotes(BaseInterval interval, String symbol, int type, String id)
        {
            String[] schemaParts = id.Split(' ');
            ArrayList retVal = new ArrayList(schemaParts.Length);
            if(schemaParts.Length > 0)
            {
                long leftBound = interval.LeftTime.Ticks+1;
                long tickLength = (interval.RightTime.Ticks - interval.LeftTime.Ticks)/schemaParts.Length;

                // Volumes grow within the bar and use integer division: Volume 10 over 4 tokens
                // gives 2, 4, 6 and 8, so the remainder never appears.
                int tickVolume = interval.Volume/schemaParts.Length;
                int tickAskVol = interval.AskVolume/schemaParts.Length;
                int tickBidVol = interval.BidVolume/schemaParts.Length;

                foreach(String part in schemaParts)
                {
                    QuoteMessage qm = GenerateQuote(interval, symbol, type, part,
                                                    leftBound,
                                                    tickVolume,
                                                    tickAskVol,
                                                    tickBidVol);

                    retVal.Add(qm);

                    tickVolume += interval.Volume/schemaParts.Length;
                    tickAskVol += interval.AskVolume/schemaParts.Length;
                    tickBidVol += interval.BidVolume/schemaParts.Length;

                    leftBound += tickLength;
                }
            }
            // Passing the element type yields a typed QuoteMessage[] rather than object[].
            return (QuoteMessage[]) retVal.ToArray(typeof(QuoteMessage));
        }

        /// <summary>
        /// Turns one token into prices: the letters before '/' pick price types, and the number
        /// after it divides their sum.
        /// </summary>
        public static QuoteMessage GenerateQuote(BaseInterval interval, String symbol, int type, String id, 
            long quoteTime, int quoteVolume, int quoteAskVol, int quoteBidVol)
        {
            float ask = 0;
            float bid = 0;
            float price = 0;
            if (id.Length < 0)
                id += "/1";
            // prlen counts the price letters: 'HL/2' gives 2 and 'C' gives 1.
            int prlen = id.IndexOf("/") != -1 ? id.IndexOf("/") : id.Length;

            Object[] schema = new Object[prlen];
            
            // Only O, H, L, C, T, W and M in either case are mapped; any other letter leaves its
            // slot null, and unboxing that null in the summing loop throws.
            for(int i = 0; i < prlen; i++)
                switch(id[i])
                {
                    case 'O':
                    case 'o':
                        schema[i] = PriceType.ptOpen;
                        break;
                    case 'H':
                    case 'h':
                        schema[i] = PriceType.ptHigh;
                        break;
                    case 'L':
                    case 'l':
                        schema[i] = PriceType.ptLow;
                        break;
                    case 'C':
                    case 'c':
                        schema[i] = PriceType.ptClose;
                        break;
                    case 'T':
                    case 't':
                        schema[i] = PriceType.ptTypical;
                        break;
                    case 'W':
                    case 'w':
                        schema[i] = PriceType.ptWeightedClose;
                        break;
                    case 'M':
                    case 'm':
                        schema[i] = PriceType.ptMedian;
                        break;
                }
            int divisor = 1;
            // A divisor is parsed only when something follows '/': 'HL/2' gives 2, while 'C' or
            // 'HL/' keep 1. Non-numeric text keeps 1, and '/0' divides floats by zero, giving
            // infinite or NaN prices.
            if(prlen<id.Length-1)
            {
                try
                {
                    divisor = int.Parse( id.Substring(prlen+1) );
                }
                catch(FormatException)
                {
                    ;
                }
            }        
            
            // Ask, bid and price each sum all the price types, and the sums are divided by the
            // divisor.
            for(int i = 0; i < prlen; i++)
            {
                // For 'HL/2', each of ask, bid and price becomes the mean of the ptHigh and ptLow
                // values, read through the ftClose, ftOpen and ftHigh fields respectively.
                ask += (float)interval[(PriceType)schema[i], FieldType.ftClose];
                bid += (float)interval[(PriceType)schema[i], FieldType.ftOpen];
                price += (float)interval[(PriceType)schema[i], FieldType.ftHigh];
            }

            return GenerateQuote(interval, symbol, type, ask /divisor, bid / divisor, price / divisor, quoteTime, quoteVolume,
                                   quoteAskVol, quoteBidVol);
        }

        /// <summary>
        /// Wraps the prices in the message class for the history type; any other type returns null,
        /// which GenerateQuotes stores in the bar's array unchanged.
        /// </summary>
        public static QuoteMessage GenerateQuote(BaseInterval interval, String symbol, int type, float ask, float bid, 
            float lastPrice, long quoteTime, int quoteVolume, int quoteAskVol, int quoteBidVol)
        {
            if (type == (int)FXConnectionManager.HistoryDataType.BidAsk)
            {
                Quote1Message qm = new Quote1Message();
                qm.SetSymbolIgnoreCase(symbol);
                qm.Type = type;
                qm.cAsk = qm.Ask = ask;
                qm.cBid = qm.Bid = bid;
                qm.LastPice = lastPrice;
                qm.Date = qm.cTime = new DateTime(quoteTime);
                // Open, High and Low come from the bar's bid prices, not from the token's computed
                // prices.
                qm.Open = (float)interval.BidOpenPrice;
                qm.High = (float)interval.BidHighPrice;
                qm.Low = (float)interval.BidLowPrice;
                qm.BidSize = quoteBidVol;
                qm.AskSize = quoteAskVol;
                qm.LastSize = qm.cSize = qm.LastSize = quoteVolume;
                return qm;
            }
            else if (type == (int)FXConnectionManager.HistoryDataType.Tick)
            {
                Quote3Message qm = new Quote3Message();
                qm.SetSymbolIgnoreCase(symbol);
                qm.Type = type;
                qm.cAsk = ask;
                qm.cBid = bid;
                qm.Price = lastPrice;
                // Tick quotes carry their time as UTCTime, whereas bid/ask quotes use Date and
                // cTime.
                qm.UTCTime = new DateTime(quoteTime);
                qm.cSize = qm.Size = quoteVolume;
                return qm;
            }
            return null;
        }
        #endregion
        #region Parameters
        /// <summary>
        /// Reports the current counters and offers the schema as a combo box listing the four
        /// modelling schemas.
        /// </summary>
        public override Hashtable GetParameters()
        {
            Hashtable parameters = base.GetParameters();
            parameters["FCurInterval"] = currentInterval;
            parameters["FCurTick"] = currentTick;
            parameters["IsNewBar"] = IsNewBar;
            parameters["Modelling shema"] = new DynProperty("Modelling shema", m_SchemaType, DynProperty.COMBOBOX, "appearance",
                                                            shemaTypes);
            return parameters;
        }

        public override void SetParameters(Hashtable pTable)
        {
            // The entry must be a DynProperty, as it is cast before Value is read. The new schema
            // shapes the next bar built, but IsNewBar uses it at once.
            if( pTable.ContainsKey("Modelling shema"))
            {
                m_SchemaType = (String) ((DynProperty) pTable["Modelling shema"]).Value;
            }
            base.SetParameters(pTable);
        }

        #endregion
        #region Emulate


        /// <summary>
        /// Keys are handled in a fixed order (Emulate, NewQuote, Reset, Next, Report), and results
        /// are written back into the same table before it goes to the base. A message holding both
        /// Reset and Next therefore resets first and then returns the first quote.
        /// </summary>
        public override void SendMessageToVendor(Hashtable message)
        {
            if (message.ContainsKey("Emulate"))
            {
                if( (Boolean)message["Emulate"])
                    //Initialize emulation
                    DoEmulation();
                else
                {
                    //Stop emulation
                    lock (this)
                    {
                        // Iterates a copy because StopEmulation removes each thread from
                        // m_Threads.
                        foreach (Thread t in m_Threads.ToArray())
                            StopEmulation(t);
                    }
                }
            }
            if (message.ContainsKey("NewQuote"))
            {
                // Steps once and replaces the value with whether a quote was produced; listeners
                // receive the quote itself.
                message["NewQuote"] = EmulateStep();
            }
            if(message.ContainsKey("Reset"))
            {
                Reset();
                // Bounds are set only when present, otherwise keeping earlier values, since
                // Reset() does not clear them.
                if (message.ContainsKey("StartIndex")) m_LeftBound = (int) message["StartIndex"];
                if (message.ContainsKey("EndIndex")) m_RightBound = (int)message["EndIndex"];
                // A missing CashItem key reads as null, which HandelCashItem ignores.
                CashItem item = message["CashItem"] as CashItem;
                if (message.ContainsKey("CashItem") ) HandelCashItem(item);
            }
            if ( message.ContainsKey("Next"))
            {
                // Next returns the quote itself, or null at the end, and notifies listeners only
                // when there is one.
                QuoteMessage qm = MoveNext()?(QuoteMessage)Current:null;
                message["Next"] = qm;
                if (qm != null) HandleMessage(qm);
            }
            // The reply is a fresh table of counters built from any table supplied under the key.
            if (message.ContainsKey("Report"))
                message["Report"] = CollectInfo(message["Report"] as Hashtable);
            base.SendMessageToVendor(message);
        }

        private void HandelCashItem(CashItem cashItem)
        {
            if (cashItem == null)
                return;
            historyType = (int)FXConnectionManager.HistoryDataType.History;
            if (m_LeftBound == -1 && m_RightBound == -1)
                history = cashItem.ToArrayList();
            else
            {
                // Copies bars [left, right): StartIndex 10 and EndIndex 15 give bars 10 to 14.
                // Both bounds must be valid indexes with left <= right, or the allocation or
                // CopyTo throws.
                int len = m_RightBound - m_LeftBound;
                object[] arr = new object[len];
                cashItem.ToArrayList().CopyTo(m_LeftBound,arr, 0, len);
                history = new ArrayList( arr);
            }
            // Symbol and period are replaced so generated quotes carry the test instrument name
            // and this item's period.
            symbol = "TEST_INSTRUMENT";
            period = cashItem.Period;
        }
        
        #endregion
        #region Messaging
        public override void AddListener(IMessageListener listener)
        {
            // Inserting at index 0 lets the newest listener hear each message first; a listener
            // already present is not added twice.
            if (!m_Listeners.Contains(listener))
                m_Listeners.Insert(0, listener);
        }

        public override void RemoveListener(IMessageListener listener)
        {
            if (m_Listeners.Contains(listener))
                m_Listeners.Remove(listener);
        }

        protected void HandleMessage(Message message)
        {
            // Runs on the calling thread, either an emulation thread or the caller of
            // SendMessageToVendor; CallOnMsgSndRcv runs once per message after all listeners.
            for (int i = 0; i < m_Listeners.Count; i++)
                ((IMessageListener)m_Listeners[i]).newMessage(message);
            CallOnMsgSndRcv(MessageType.msgIn);
        }
        #endregion
        #region Emulation
        
        private void DoEmulation()
        {
            // Resets under the same lock the loop takes for each step, so a restart cannot
            // interleave with a step in progress.
            lock (this)
            {
                Reset();
                Thread t = new Thread(SimpleEmulate);
                // Background threads don't keep the process alive once the foreground threads end.
                t.IsBackground = true;
                m_Threads.Add(t);
                t.Start();
            }
        }

        private bool EmulateStep()
        {
            if (MoveNext())
            {
                HandleMessage((Message) Current);
                return true;
            }
            return false;
        }

        private void SimpleEmulate()
        {
            while (true)
            {
                // The lock is held per step and released between steps, letting stop requests and
                // restarts get in.
                lock (this)
                {
                    if (!EmulateStep())
                        break;
                }
            }
            // At the end of history the thread removes itself from the list and aborts itself.
            StopEmulation(Thread.CurrentThread);
        }

        private void StopEmulation(Thread thread)
        {
            // Only threads still listed are aborted, so a thread that already stopped itself is
            // not aborted again.
            lock (m_Threads)
            {
                if (m_Threads.Contains((thread)))
                {
                    m_Threads.Remove(thread);
                    thread.Abort();
                }
            }
        }
        #endregion
        #region Not implemented methods - not necessary for emulation

        /// <summary>
        /// These subscription members do nothing and report false or null, so quotes reach
        /// listeners only through the emulation paths above.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            
        }

        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            
        }

        public bool Subscribe(string symbol, object[] services)
        {
            return false;
        }

        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            return false;
        }

        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            
        }

        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            return false;
        }

        public bool Unsubscribe(string symbol, object[] services)
        {
            return false;
        }

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return null;
        }    

        #endregion
    }
}
