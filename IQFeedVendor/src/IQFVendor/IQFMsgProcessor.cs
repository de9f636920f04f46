/*
 * Adapts a text market data feed to the application's quote, history and order stream interfaces.
 * It connects several TCP streams, receives feed lines in OnProcess and dispatches each on its
 * first character; per-symbol QuoteBuilder objects in _symbolsTable parse quote fields and call
 * back into OnQuote, which stamps UTC times and forwards each message to all registered listeners.
 * The first valid server time message fixes the server's hour offset from UTC, which quotes, news
 * and history bars then use. Subscriptions send watch and remove commands per service leg; service
 * 8 first runs an option-chain lookup whose replies subscribe every option found. Order and report
 * members return fixed values.
 */
namespace IQFVendor {
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.cash;
    using com.bravoro.zendetro.commons.chart;
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.xmlmessage;
    using CommonLib;
    using IQFeed;
    using IQFeed.Quotes;
    using IQFeed.Reference;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// One instance serves one named connection; the name goes into the base processor and into
    /// both message buffers and the connection manager. Shared tables are guarded by locking the
    /// table itself, and subscription and history work also lock the instance; code that needs both
    /// the symbol table and the instance takes the symbol table lock first.
    /// </summary>
    public class IQFMsgProcessor : BufferedProcessor, ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable
    {
        /// <summary>
        /// Listeners receive every outgoing message; NotifyListeners copies the list under its lock
        /// before calling them.
        /// </summary>
        private List<com.bravoro.zendetro.message.IMessageListener> _listeners = new List<com.bravoro.zendetro.message.IMessageListener>();
        private ConnectionManager _stream;
        private FeedCallback _statusCallback;
        private bool _reconnect;
        private object lockObj = new object();
        /// <summary>
        /// Server clock's offset from UTC in whole hours, set once by InitTimeZone; subtracting it
        /// from a server time gives UTC.
        /// </summary>
        private int _timeZone;
        /// <summary>
        /// Same offset measured against the machine's local clock, set in InitTimeZone.
        /// </summary>
        private int _timeZoneSelf;
        /// <summary>
        /// Guards InitTimeZone so only the first valid time message computes the offsets and sends
        /// the startup messages.
        /// </summary>
        private bool _timeZoneSet;
        /// <summary>
        /// Latest server time from a time message; it starts at UTC now, so GetCurrentTime returns
        /// that start value while the offset is still zero.
        /// </summary>
        private DateTime _timeStamp;
        /// <summary>
        /// Receives option lookup replies; its completion event drives OnLookupCompleted.
        /// </summary>
        private NotifyingMessageProcessor _lookupBuffer;
        /// <summary>
        /// Symbols whose option lookup has been written but not completed, oldest first; each
        /// completion is matched to the first entry.
        /// </summary>
        private List<string> _pendingLookups;
        /// <summary>
        /// Underlier symbol to the option symbols its lookup found, so Unsubscribe can drop a whole
        /// chain at once.
        /// </summary>
        private Dictionary<string, List<string>> _optionChains;
        private int _streamIndex;
        private ConnectStateDelegate OnConnectDel;
        private ConnectStateDelegate OnDisconnectDel;
        private MessageSndRcvDelegate OnMessageSndRcvDel;
        private int _reconnectInterval;
        private VendorMessageDelegate OnVendorMessageDel;
        /// <summary>
        /// Symbol to builder; an entry is created on first subscribe and removed when
        /// UnsubscribeInternal sees the builder's data type count reach zero.
        /// </summary>
        private Dictionary<string, QuoteBuilder> _symbolsTable;
        /// <summary>
        /// Option lookup request with the underlier symbol as {0}; OnLookupCompleted resends it
        /// after a SYNTAX error.
        /// </summary>
        private const string lookupStr = "SSO,{0};";
        /// <summary>
        /// Feed symbol (key) to the symbol the caller used (value), filled by Subscribe when
        /// translation changed the symbol.
        /// </summary>
        private Dictionary<string, string> _tempSymbolsTable;
        private BaseITSContainer _container;
        /// <summary>
        /// Receives history replies; GetHistory resets it before each request and takes its text
        /// afterwards.
        /// </summary>
        private MessageProcessor _messageBuffer;
        /// <summary>
        /// GetHistory waits at most HistoryPollAttempts × HistoryPollIntervalMs, 5 × 1000 ms,
        /// before parsing whatever reply text has arrived.
        /// </summary>
        internal const int HistoryPollAttempts = 5;
        internal const int HistoryPollIntervalMs = 1000;

        /// <summary>
        /// The buffers are built before the ConnectionManager, which takes both; the lookup
        /// completion handler and the loss handlers for the level 1 and level 2 streams are
        /// attached here, before any Connect call.
        /// </summary>
        public IQFMsgProcessor(string name, int mode) : base("IQFMsgProcessor::" + name)
        {
            this._statusCallback = new FeedCallback(this.OnConnectionStatus);
            this._messageBuffer = new MessageProcessor(name);
            this._lookupBuffer = new NotifyingMessageProcessor(name);
            this._lookupBuffer.AddMessageCompletedHandler(new EventHandler(this.OnLookupCompleted));
            this._stream = new ConnectionManager(this, _messageBuffer, _lookupBuffer, name);
            this._stream.GetLevel1Stream().ConnectionLost += delegate { this.OnStreamLost(1); };
            this._stream.GetLevel2Stream().ConnectionLost += delegate { this.OnStreamLost(2); };
            this._timeStamp = DateTime.UtcNow;
            this._symbolsTable = new Dictionary<string, QuoteBuilder>();
            this._container = new BaseITSContainer(this);
            this._pendingLookups = new List<string>();
            this._optionChains = new Dictionary<string, List<string>>();
            this._tempSymbolsTable = new Dictionary<string, string>();
        }

        /// <summary>
        /// Closes the streams, when still connected, before the base processor is disposed.
        /// </summary>
        public override void Dispose()
        {
            if (this.Connected)
            {
                this.Disconnect();
            }
            base.Dispose();
        }

        /// <summary>
        /// Handed to the native library as its status callback in Connect; status changes cause no
        /// action.
        /// </summary>
        private void OnConnectionStatus(int statusType, int statusValue)
        {
        }

        /// <summary>
        /// Reads the "address" entry as host or host:port,port,...; the host goes to serverAddress
        /// and the ports overwrite the array in order. Example: "host:6000,,7000" gives 6000, keeps
        /// the second default because the empty entry fails to parse, then 7000. Ports beyond the
        /// array length are ignored. A null address or one with more than one colon returns false,
        /// which Connect reports as "Invalid address".
        /// </summary>
        private bool GetIQFeedTCPPort(Hashtable parameters, ref string serverAddress, ref int[] ports)
        {
            string address = (string) parameters["address"];
            if (address != null)
            {
                string[] parts = address.Split(new char[] { ':' });
                if (parts.Length == 1)
                {
                    serverAddress = parts[0];
                    return true;
                }
                if (parts.Length == 2)
                {
                    serverAddress = parts[0];
                    parts = parts[1].Split(new char[] { ',' });
                    for (int i = 0; (i < parts.Length) && (i < ports.Length); i++)
                    {
                        int port;
                        if (int.TryParse(parts[i], out port))
                        {
                            ports[i] = port;
                        }
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Needs "user" and "password" entries in the table; on failure a reason is written to
        /// parameters["failReason"] for the caller to read. The native callback, auto-login and
        /// client registration are set before the TCP streams open. After success the S,NEWSON
        /// command goes to the level 1 stream and OnSuccessfulConnect publishes types and periods
        /// and raises OnConnect.
        /// </summary>
        public bool Connect(System.Collections.Hashtable parameters)
        {
            bool connected = false;

            string userName = (string) parameters["user"];
            string password = (string) parameters["password"];

            NativeMethods.SetCallbackFunction(_statusCallback);
            NativeMethods.SetAutoLogin(userName, password);
            NativeMethods.RegisterClientApp(0, "YOUR_PRODUCT_ID", "2.0", "2.0");
            string serverAddress = "";
            // Defaults kept for any port the address does not supply.
            int[] ports = new int[] { 5009, 9200, 9100 };
            if (this.GetIQFeedTCPPort(parameters, ref serverAddress, ref ports))
            {
                connected = this._stream.Connect(serverAddress, ports);
                if (!connected)
                {
                    parameters["failReason"] = "Couldn't connect to data feed.";
                }
                else
                {
                    this._stream.GetLevel1Stream().Write("S,NEWSON\n");
                }
            }
            else
            {
                parameters["failReason"] = "Invalid address";
            }
            if (connected)
            {
                OnSuccessfulConnect();
            }
            return connected;
        }

        public bool Connected
        {
            get
            {
                return this._stream.IsConnected();
            }
        }

        public void Disconnect()
        {
            if (this._stream.IsConnected())
            {
                this._stream.DisconnectAll();
            }
        }

        public bool EnableReconnect
        {
            get
            {
                return this._reconnect;
            }
            set
            {
                this._reconnect = value;
            }
        }

        #region SendMessageToFeed
        /// <summary>
        /// Sends one request on the connection manager's socket and reads until the reply contains
        /// respEndSign or a receive returns zero bytes. lockObj keeps two callers' replies from
        /// interleaving on the shared socket. Returns null when there is no socket or the send
        /// throws; a receive exception ends the loop and returns whatever text was read, possibly
        /// empty. ProcessNewsMessage uses it with "!ENDMSG!" to fetch story text.
        /// </summary>
        protected virtual string SendMessageToFeed(string message, string respEndSign)
        {
            lock (lockObj)
            {
                if (_stream.GetSocket() != null)
                {
                    UTF8Encoding c = (UTF8Encoding) Encoding.UTF8;
                    try
                    {
                        _stream.GetSocket().Send(c.GetBytes(message));
                        this.MessageSndRcv(MessageType.OUT);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                    string resp = "";
                    try
                    {
                        // Each receive fills at most this buffer; chunks are appended until the
                        // end sign appears, so one reply may span many receives.
                        byte[] response = new byte[819200];
                        int bytes = 0;
                        do
                        {
                            bytes = _stream.GetSocket().Receive(response);
                            if (bytes > 0)
                            {
                                resp += c.GetString(response, 0, bytes);
                            }
                        } while (bytes > 0 && resp.IndexOf(respEndSign) == -1);
                    }
                    catch (Exception)
                    {
                    }
                    this.MessageSndRcv(MessageType.IN);
                    return resp;
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Called once, from the first valid time message. Each offset is the server time minus the
        /// clock now, rounded to whole hours: a server time of 09:30 read when UTC is 14:30 gives
        /// -5. It then sends listeners, in this order, the time zone, a settings-admin rule, forex
        /// mode off and a finish-block-transfer property.
        /// </summary>
        private void InitTimeZone()
        {
            // Set before the notifications so later time messages skip this method.
            this._timeZoneSet = true;
            double utcDifference = this._timeStamp.Ticks - DateTime.UtcNow.Ticks;
            double localDifference = this._timeStamp.Ticks - DateTime.Now.Ticks;
            this._timeZoneSelf = (int) Math.Round(localDifference / ((double) new TimeSpan(1, 0, 0).Ticks));
            this._timeZone = (int) Math.Round(utcDifference / ((double) new TimeSpan(1, 0, 0).Ticks));
            this.MessageSndRcv(MessageType.IN);

            var timeZoneMessage = new QuoteTimeZoneMessage();
            timeZoneMessage.TimeZone = this._timeZone;
            NotifyListeners(timeZoneMessage);

            var ruleMessage = new PropertyMessage();
            ruleMessage.Name = "RULE";
            ruleMessage.Value = "FUNCTION_SETTINGSADMIN=0";
            NotifyListeners(ruleMessage);

            var forexMessage = new QuotePropertyMessage();
            forexMessage.Name = "ForexMode";
            forexMessage.Value = "false";
            NotifyListeners(forexMessage);

            var finishMessage = new PropertyMessage();
            finishMessage.Name = "finishblocktransfer";
            finishMessage.Value = "true";
            NotifyListeners(finishMessage);
        }

        protected virtual void ParseSystemMessage(StringBuilder strMsg)
        {
        }

        /// <summary>
        /// Field 1 of the comma-separated line is the symbol; lines for symbols without a builder
        /// are dropped, otherwise the builder parses all fields.
        /// </summary>
        protected virtual void ParseFundamentalMessage(StringBuilder strMsg)
        {
            string[] strs = strMsg.ToString().Split(new char[] { ',' });
            var word = strs[1];
            QuoteBuilder builder = FindBuilder(word);
            if (builder != null)
            {
                builder.parseSummaryMessage(strs);
            }
        }

        /// <summary>
        /// Handles 'P' and 'Q' lines alike, passing all fields to the builder of the symbol in
        /// field 1; unknown symbols are ignored.
        /// </summary>
        protected virtual void ParseUpdateMessage(StringBuilder strMsg)
        {
            var strs = strMsg.ToString().Split(new char[] { ',' });
            var symbol = strs[1];
            QuoteBuilder builder = FindBuilder(symbol);
            if (builder != null)
            {
                builder.ApplySummaryFields(strs);
            }
        }

        /// <summary>
        /// 'U' lines carry depth fields for the symbol in field 1; only symbols that have a builder
        /// are updated.
        /// </summary>
        protected virtual void ParseLevel2Message(StringBuilder strMsg)
        {
            var strs = strMsg.ToString().Split(new char[] { ',' });
            var symbol = strs[1];
            QuoteBuilder builder = FindBuilder(symbol);
            if (builder != null)
            {
                builder.ApplyDepthFields(strs);
            }
        }

        /// <summary>
        /// Converts the last server time to UTC: with _timeZone -5, a server time of 09:30 gives
        /// 14:30.
        /// </summary>
        private DateTime GetCurrentTime()
        {
            return this._timeStamp.AddHours((double) -this._timeZone);
        }

        /// <summary>
        /// Accepts only lines with exactly two comma fields whose second parses as a time; anything
        /// else leaves _timeStamp unchanged. Each accepted line moves the clock that quotes, news
        /// and history fallbacks use.
        /// </summary>
        protected virtual void ParseTimeMessage(StringBuilder strMsg)
        {
            string[] strs = strMsg.ToString().Split(new char[] { ',' });
            DateTime time;
            if (strs.Length == 2 && DateTime.TryParse(strs[1].Trim(), out time))
            {
                this._timeStamp = time;
                if (!this._timeZoneSet)
                {
                    InitTimeZone();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread queued by ParseNewsMessage, since it waits on a story request.
        /// Field 2 is the news id, field 3 the symbol with colons removed, field 4 the time stamp,
        /// and fields 5 onward are joined with no separator into the headline. The news id and
        /// field 1 form the story request. Content is the text between the story_text tags, the
        /// whole reply if either tag is missing, or the headline when no reply comes back.
        /// </summary>
        private void ProcessNewsMessage(object arg)
        {
            string str = (string) arg;
            string[] strs = str.Split(new char[] { ',' });
            var btm = new NewsMessage();
            btm.Priority = "";
            btm.Link = "";
            btm.Category = "";
            btm.Source = "IQFeed news message service";
            btm.NewsId = strs[2];
            for (int i = 5; i < strs.Length; i++)
            {
                btm.Headline += strs[i];
            }
            btm.Symbol = strs[3];
            if (btm.Symbol != null)
            {
                btm.Symbol = btm.Symbol.Replace(":", "");
            }
            try
            {
                // The stamp is expected as yyyyMMdd followed by HHmmss, on the server's clock, and
                // is shifted to UTC by the server offset as quotes are. Any parse failure falls
                // back to the last server timestamp.
                string date = strs[4];
                int year = int.Parse(date.Substring(0, 4));
                int month = int.Parse(date.Substring(4, 2));
                int day = int.Parse(date.Substring(6, 2));
                date = date.Substring(8).Trim();
                int hour = int.Parse(date.Substring(0, 2));
                int minute = int.Parse(date.Substring(2, 2));
                int second = int.Parse(date.Substring(4));
                btm.Utcdatetime = new DateTime(year, month, day, hour, minute, second).AddHours((double) -this._timeZone).Ticks;
            }
            catch (Exception)
            {
                btm.Utcdatetime = GetCurrentTime().Ticks;
            }
            string request = string.Format("NN:{0}:{1}:{2};", strs[2], strs[1], "");
            string resp = SendMessageToFeed(request, "!ENDMSG!");
            if (resp != null)
            {
                string startTag = "<story_text>";
                string endTag = "</story_text>";
                int start = resp.IndexOf(startTag);
                int end = resp.IndexOf(endTag);
                // Both tags must be present; start is moved past the opening tag so neither tag
                // ends up in the content.
                if (start != -1 && end != -1)
                {
                    start += startTag.Length;
                    btm.Content = resp.Substring(start, end - start).Trim();
                }
                else
                {
                    btm.Content = resp;
                }
            }
            else
            {
                btm.Content = btm.Headline;
            }

            NotifyListeners(btm);
        }

        /// <summary>
        /// Queued so OnProcess returns without waiting for the story reply.
        /// </summary>
        protected virtual void ParseNewsMessage(StringBuilder strMsg)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(this.ProcessNewsMessage), strMsg.ToString());
        }

        /// <summary>
        /// Receives one feed line as a StringBuilder, echoes it to the console, counts it as
        /// incoming and dispatches on its first character. Empty lines and unknown first characters
        /// are only counted; 'O', 'E' and 'C' lines are only logged.
        /// </summary>
        protected override void OnProcess(object message)
        {
            StringBuilder msg = (StringBuilder) message;
            Console.WriteLine(msg);
            this.MessageSndRcv(MessageType.IN);
            if (msg.Length > 0)
            {
                switch (msg[0])
                {
                    case 'S':
                        ParseSystemMessage(msg);
                        break;
                    case 'T':
                        ParseTimeMessage(msg);
                        break;
                    case 'F':
                        ParseFundamentalMessage(msg);
                        break;
                    case 'P':
                    case 'Q':
                        ParseUpdateMessage(msg);
                        break;
                    case 'U':
                        ParseLevel2Message(msg);
                        break;
                    case 'N':
                        ParseNewsMessage(msg);
                        break;
                    case 'O':
                        com.bravoro.zendetro.util.Utils.log("LevelII data market opened;", new object[0]);
                        break;
                    case 'E':
                        com.bravoro.zendetro.util.Utils.log(string.Format("Error \"{0}\" occured during LevelII request;", msg.ToString().Trim()), new object[0]);
                        break;
                    case 'C':
                        com.bravoro.zendetro.util.Utils.log("LevelII data market closed;", new object[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// The reply belongs to the oldest pending lookup. An empty reply with error SYNTAX resends
        /// that same lookup and keeps it pending; any other reply removes it. Every non-null reply,
        /// even an empty one, is parsed on a worker thread by LookupMessagesBuffer.
        /// </summary>
        private void OnLookupCompleted(object sender, EventArgs e)
        {
            this.MessageSndRcv(MessageType.IN);
            string data = _lookupBuffer.TakeMessageText();
            if (_pendingLookups.Count > 0)
            {
                if (data == "" && _lookupBuffer.GetErrorText == "SYNTAX")
                {
                    this.MessageSndRcv(MessageType.OUT);
                    _stream.GetOptionsStream().Write(string.Format(lookupStr, _pendingLookups[0]));
                }
                else
                {
                    lock (_pendingLookups)
                    {
                        _pendingLookups.RemoveAt(0);
                    }
                }
            }
            if (data != null)
            {
                SeparateThread.QueueUserWorkItem(new WaitCallback(this.LookupMessagesBuffer), data);
            }
        }

        #region LookupMessagesBuffer

        /// <summary>
        /// Each reply line is split on spaces, and lines of exactly seven tokens are taken as
        /// options: tokens 0 and 1 form the option symbol, 2 is the underlier, 3 and 4 are parsed
        /// with day 1 into a month and year, 5 is P (type 1) or anything else (type 0), 6 the
        /// strike. Each option is subscribed on service 8, which creates its builder, so the
        /// indexer below always finds it. Locks are taken as chain table, symbol table, then the
        /// instance inside SubscribeInternal.
        /// </summary>
        private void LookupMessagesBuffer(object arg)
        {
            string str = (string) arg;
            lock (_optionChains)
            {
                foreach (string resp in str.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] strs = resp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length == 7)
                    {
                        string underlier = strs[2];
                        string symbol = strs[0] + " " + strs[1];
                        DateTime time;
                        // An unparseable month and year leave time at DateTime's default, so month
                        // 1 and year 1 are stored.
                        DateTime.TryParse(strs[3] + " 1 " + strs[4], out time);
                        int ptype = 0;
                        if (strs[5] == "P")
                        {
                            ptype = 1;
                        }
                        else if (strs[5] == "C")
                        {
                            ptype = 0;
                        }
                        float strikePrice = (float) CommonLib.Utils.ParseDouble(strs[6]);
                        this.SubscribeInternal(symbol, 8);
                        lock (this._symbolsTable)
                        {
                            this._symbolsTable[symbol].setOptionParams(underlier, time.Month, time.Year, ptype, strikePrice);
                        }

                        if (!_optionChains.ContainsKey(underlier))
                        {
                            _optionChains.Add(underlier, new List<string>());
                        }
                        _optionChains[underlier].Add(symbol);
                    }
                }
            }
        }
        #endregion
        #region AddListener(IMessageListener listener)
        /// <summary>
        /// A listener already in the list is not added a second time.
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            lock (_listeners)
            {
                if (!_listeners.Contains(listener))
                {
                    _listeners.Add(listener);
                }
            }
        }
        #endregion
        #region RemoveListener(IMessageListener listener)
        /// <summary>
        /// Removing a listener that is not registered changes nothing.
        /// </summary>
        public void RemoveListener(IMessageListener listener)
        {
            lock (_listeners)
            {
                if (_listeners.Contains(listener))
                {
                    _listeners.Remove(listener);
                }
            }
        }
        #endregion

        /// <summary>
        /// The copy taken under the lock lets a listener add or remove listeners during newMessage
        /// without altering the array being walked; newMessage runs outside the lock on the
        /// caller's thread. With no listeners nothing is copied or called.
        /// </summary>
        protected virtual void NotifyListeners(Message msg)
        {
            IMessageListener[] listeners = null;
            lock (_listeners)
            {
                listeners = _listeners.Count > 0 ? _listeners.ToArray() : null;
            }
            if (listeners != null)
            {
                foreach (IMessageListener listener in listeners)
                {
                    listener.newMessage(msg);
                }
            }
        }

        /// <summary>
        /// Runs synchronously: SendTextMessage returns null here, and the callback receives that
        /// null before this method returns.
        /// </summary>
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            string result = SendTextMessage(message, pin);
            if (callBack != null)
            {
                callBack(this, result);
            }
        }

        /// <summary>
        /// Same synchronous pattern with SendXmlMessage, which also returns null.
        /// </summary>
        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            string result = SendXmlMessage(message);
            if (callBack != null)
            {
                callBack(this, result);
            }
        }

        #region Init
        /// <summary>
        /// The table passed in is ignored, and GetParameters returns a new empty table on each
        /// call.
        /// </summary>
        public void SetParameters(Hashtable pTable)
        {
        }

        public Hashtable GetParameters()
        {
            Hashtable parameters = new Hashtable();
            return parameters;
        }

        /// <summary>
        /// Fixed rule set for this feed: trading, manual and order-related functions are 0, while
        /// charts, news, alerts, quotes, level 2 and options are 1; lots range from 1 to 100000.
        /// FUNCTION_SETTINGSADMIN 0 is also sent as a RULE property by InitTimeZone.
        /// </summary>
        public void InitRules(RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_MANUAL", "0", false);
            ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERSADMIN", "1", false);
            ruleSet.addRule("FUNCTION_LOCK", "0", false);
            ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_TRADING", "0", false);
            ruleSet.addRule("FUNCTION_CHART", "1", false);
            ruleSet.addRule("FUNCTION_CHAT", "0", false);
            ruleSet.addRule("FUNCTION_NEWS", "1", false);
            ruleSet.addRule("FUNCTION_ALERTS", "1", false);
            ruleSet.addRule("FUNCTION_QUOTES", "1", false);
            ruleSet.addRule("FUNCTION_BUILDER", "1", false);
            ruleSet.addRule("VALUE_MINIMALLOT", "1", false);
            ruleSet.addRule("VALUE_MAXIMUMLOT", "100000", false);
            ruleSet.addRule("VALUE_LOTSTEP", "0", false);
            ruleSet.addRule("FUNCTION_REPORT", "1", false);
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
            ruleSet.addRule("FUNCTION_BASKET", "1", false);
            ruleSet.addRule("FUNCTION_LEVEL2", "1", false);
            ruleSet.addRule("FUNCTION_OPTIONS", "1", false);
            ruleSet.addRule("FUNCTION_LINKING", "1", false);
            ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
            ruleSet.addRule("FUNCTION_SLTP", "0", false);
            ruleSet.addRule("FUNCTION_TRAILING_STOP", "0", false);
            ruleSet.addRule("VALUE_MARKET_RANGE", "0", false);
            ruleSet.addRule("FUNCTION_FOREX_MODE", "0", false);
            ruleSet.addRule("FUNCTION_BINDEDORDERS", "0", false);
            ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
            ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0", false);
            ruleSet.addRule("FUNCTION_VELBEREL", "0", false);
            ruleSet.addRule("FUNCTION_PRICESADMIN", "0", false);
            ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "0", false);
        }
        #endregion
        #region IsForex

        /// <summary>
        /// Matches a seven-character symbol with '/' at index 3, such as EUR/USD; TranslateSymbol
        /// converts those to the feed form.
        /// </summary>
        public bool IsForex(string symbol)
        {
            return (((symbol != null) && (symbol.Length == 7)) && (symbol[3] == '/'));
        }
        #endregion
        #region IsFutures
        /// <summary>
        /// No symbol is treated as a future.
        /// </summary>
        public bool IsFutures(string symbol)
        {
            return false;
        }
        #endregion
        #region IsOption

        /// <summary>
        /// Matches six characters with a space at index 4.
        /// </summary>
        public bool IsOption(string symbol)
        {
            return (((symbol != null) && (symbol.Length == 6)) && (symbol[4] == ' '));
        }
        #endregion

        /// <summary>
        /// Reads and writes _streamIndex only.
        /// </summary>
        public int Mode
        {
            get
            {
                return this._streamIndex;
            }
            set
            {
                this._streamIndex = value;
            }
        }

        #region OnConnect
        /// <summary>
        /// Synchronized accessors lock the instance, the same lock GetHistory and subscriptions
        /// hold, so adding a handler waits while a history request is polling. Handlers are raised
        /// by OnSuccessfulConnect.
        /// </summary>
        public event ConnectStateDelegate OnConnect
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnConnectDel += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnConnectDel -= value;
            }
        }

        /// <summary>
        /// Order: type settings to VendorMessage handlers, instrument types to listeners, the
        /// allowed periods table to VendorMessage handlers, then OnConnect handlers. Connect calls
        /// it only after the streams are up.
        /// </summary>
        protected void OnSuccessfulConnect()
        {
            SendTypes();
            OnVendorMessage(new AllowedPeriods(AllowedPeriodsGroups.MSFT).AllowedPeriodsTable());

            if (OnConnectDel != null)
            {
                OnConnectDel(this);
            }
        }
        #endregion
        #region OnDisconnect
        /// <summary>
        /// Raised only from OnStreamLost; Disconnect closes the streams without raising it.
        /// </summary>
        public event ConnectStateDelegate OnDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnDisconnectDel += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnDisconnectDel -= value;
            }
        }
        #endregion 
        #region OnMessageSndRcv

        /// <summary>
        /// Raised for each send (OUT) and receive (IN) this class counts; handlers run on whichever
        /// thread did the I/O.
        /// </summary>
        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnMessageSndRcvDel += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnMessageSndRcvDel -= value;
            }
        }
        #endregion 
        #region MessageSndRcv(MessageType)

        protected void MessageSndRcv(MessageType type)
        {
            if (OnMessageSndRcvDel != null)
            {
                OnMessageSndRcvDel(this, type);
            }
        }
        #endregion
        #region ReconnectInterval
        public int ReconnectInterval
        {
            get
            {
                return _reconnectInterval;
            }
            set
            {
                _reconnectInterval = value;
            }
        }
        #endregion
        #region SendMessageToVendor

        /// <summary>
        /// SendMessageToVendor and OnVendorMessage both hand the table to VendorMessage handlers,
        /// and do nothing when none are attached.
        /// </summary>
        public void SendMessageToVendor(Hashtable message)
        {
            if (OnVendorMessageDel != null)
            {
                OnVendorMessageDel(this, message);
            }
        }


        #endregion 
        #region SendTextMessage

        /// <summary>
        /// SendTextMessage and SendXmlMessage both return null; no text reaches the feed.
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            return null;
        }
        #endregion
        #region SendXmlMessage(string message)
        public string SendXmlMessage(string message)
        {
            return null;
        }
        #endregion
        #region OnVendorMessage
        public event VendorMessageDelegate VendorMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnVendorMessageDel += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnVendorMessageDel -= value;
            }
        }

        protected void OnVendorMessage(Hashtable msg)
        {
            if (OnVendorMessageDel != null)
            {
                OnVendorMessageDel(this, msg);
            }
        }
        #endregion

        #region VendorName
        public string VendorName
        {
            get
            {
                return "IQF";
            }
        }
        #endregion

        /// <summary>
        /// Stamps the quote with GetCurrentTime in the field its type uses. A feed symbol such as
        /// TEURUSD is then replaced by the caller's EUR/USD from _tempSymbolsTable before listeners
        /// see it; symbols without an entry are kept.
        /// </summary>
        private void OnQuote(object sender, QuoteMessage qm)
        {
            if (qm is Quote1Message)
            {
                qm.cTime = GetCurrentTime();
            }
            if (qm is Quote3Message)
            {
                (qm as Quote3Message).UTCTime = GetCurrentTime();
            }
            if (qm is Quote4Message)
            {
                (qm as Quote4Message).UTCDateTime = GetCurrentTime();
            }
            
            lock (_tempSymbolsTable)
            {
                qm.Symbol = _tempSymbolsTable.ContainsKey(qm.Symbol) ? _tempSymbolsTable[qm.Symbol] : qm.Symbol;
            }

            NotifyListeners(qm);
        }

        /// <summary>
        /// Stream 2 writes to the level 2 stream; every other value, including services 4 and 8,
        /// writes to level 1. The instance lock serializes these writes with subscription changes.
        /// </summary>
        private void SendCommand(int stream, string cmd)
        {
            lock (this)
            {
                IQFNetStream stream2 = (stream == 2) ? this._stream.GetLevel2Stream() : this._stream.GetLevel1Stream();
                stream2.Write(cmd);
            }
        }

        /// <summary>
        /// Runs on the lost stream's reader after ConnectionManager's handler has connected it
        /// again. The watched symbols' legs are still active, so they are asked for again here; if
        /// the feed stays broken, the streams are closed and the connection is told once.
        /// </summary>
        private void OnStreamLost(int stream)
        {
            if (this._stream.IsConnected())
            {
                lock (this._symbolsTable)
                {
                    foreach (KeyValuePair<string, QuoteBuilder> sym in this._symbolsTable)
                    {
                        // Mirrors SendCommand's routing: a lost level 2 stream re-requests symbols
                        // whose leg 2 is active, a lost level 1 stream those with leg 1, 4 or 8
                        // active. Commands go out while the symbol table lock is held.
                        if (stream == 2 ? sym.Value.IsLegActive(2) : (sym.Value.IsLegActive(1) || sym.Value.IsLegActive(4) || sym.Value.IsLegActive(8)))
                        {
                            this.SendCommand(stream, string.Format("w{0}\r\n", sym.Key));
                        }
                    }
                }
            }
            else if (this._stream.DisconnectAll() && (OnDisconnectDel != null))
            {
                OnDisconnectDel(this);
            }
        }

        /// <summary>
        /// EUR/USD becomes TEURUSD; any other symbol passes through unchanged.
        /// </summary>
        private string TranslateSymbol(string symbol)
        {
            if (this.IsForex(symbol))
            {
                return ("T" + symbol.Replace("/", ""));
            }
            return symbol;
        }

        /// <summary>
        /// Finds the feed symbol whose stored caller symbol equals the argument, so EUR/USD maps to
        /// TEURUSD by a scan of the table; a symbol with no entry, including one already in feed
        /// form, comes back unchanged. Unsubscribe relies on this to reach the key used at
        /// subscribe time.
        /// </summary>
        private string BackTranslateSymbol(string symbol)
        {
            lock (this._tempSymbolsTable)
            {
                foreach (string str in this._tempSymbolsTable.Keys)
                {
                    if (this._tempSymbolsTable[str] == symbol)
                    {
                        return str;
                    }
                }
            }
            return symbol;
        }

        /// <summary>
        /// Creates the symbol's builder on first use and attaches OnQuote. The watch command goes
        /// out only when the service leg was inactive and the builder's subscribe accepted it;
        /// asking again for an active leg returns false and sends nothing. The table lock is
        /// released before the instance lock is taken.
        /// </summary>
        private bool SubscribeInternal(string symbol, int service)
        {
            QuoteBuilder sym0;
            lock (this._symbolsTable)
            {
                if (!this._symbolsTable.ContainsKey(symbol))
                {
                    var sym = new QuoteBuilder(symbol);
                    sym.addDataListener(new DataHandler(this.OnQuote));
                    this._symbolsTable[symbol] = sym;
                }
                sym0 = this._symbolsTable[symbol];
            }
            lock (this)
            {
                if (!sym0.IsLegActive(service) && sym0.subscribe(service))
                {
                    this.SendCommand(service, string.Format("w{0}\r\n", symbol));
                    this.MessageSndRcv(MessageType.OUT);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Forex symbols are translated to feed form and remembered for OnQuote; only services[0]
        /// is read. Service 8 queues an option lookup for the symbol instead of watching it and
        /// returns true at once, and LookupMessagesBuffer later subscribes each option found. Other
        /// services go to SubscribeInternal.
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            string translated = this.TranslateSymbol(symbol);
            if (translated != symbol)
            {
                lock (this._tempSymbolsTable)
                {
                    // Prevents a second subscribe of the same forex symbol from calling
                    // Dictionary.Add with an existing key, which would throw.
                    if (!this._tempSymbolsTable.ContainsValue(symbol))
                    {
                        this._tempSymbolsTable.Add(translated, symbol);
                    }
                }
                symbol = translated;
            }
            int service = (int) services[0];
            if (service == 8)
            {
                lock (this._pendingLookups)
                {
                    _pendingLookups.Add(symbol);
                }
                _stream.GetOptionsStream().Write(string.Format(lookupStr, symbol));
                this.MessageSndRcv(MessageType.OUT);
                return true;
            }
            return this.SubscribeInternal(symbol, service);
        }

        /// <summary>
        /// The symbol's QuoteBuilder, or null, looked up under the table's lock; the caller uses it
        /// after the lock is let go.
        /// </summary>
        private QuoteBuilder FindBuilder(string symbol)
        {
            QuoteBuilder builder;
            lock (this._symbolsTable)
            {
                this._symbolsTable.TryGetValue(symbol, out builder);
            }
            return builder;
        }

        /// <summary>
        /// Returns true only when an active leg was turned off, and only then sends the remove
        /// command. When the builder's data type count is zero afterwards, its OnQuote handler is
        /// detached and the builder dropped, so a later subscribe builds a new one. An unknown
        /// symbol returns false.
        /// </summary>
        private bool UnsubscribeInternal(string symbol, int service)
        {
            QuoteBuilder sym = FindBuilder(symbol);
            if (sym != null)
            {
                bool deactivated = sym.IsLegActive(service) ? sym.DeactivateLeg(service) : false;
                if (sym.DataTypesCountZero)
                {
                    sym.RemoveListener(new DataHandler(this.OnQuote));
                    lock (this._symbolsTable)
                    {
                        this._symbolsTable.Remove(symbol);
                    }
                }
                if (deactivated)
                {
                    this.SendCommand(service, string.Format("r{0}\r\n", symbol));
                    this.MessageSndRcv(MessageType.OUT);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The symbol is first mapped to its feed form. For service 8 on an underlier with a known
        /// chain, every option in it is unsubscribed on a worker thread with service 8, the chain
        /// entry is removed at once and true returns before those unsubscribes run. Otherwise only
        /// this symbol's leg is removed.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            int service = (int) services[0];
            symbol = this.BackTranslateSymbol(symbol);
            if (service == 8 && _optionChains.ContainsKey(symbol))
            {
                var symbols = _optionChains[symbol];
                // One flag per option, because UnSubscribeGroup reads the flags by position.
                var services0 = new int[symbols.Count];
                for (var i = 0; i < services0.Length; i++)
                    services0[i] = service;
                var service0 = new object[] { services0 };
                UnBeginSubscribeGroup(symbols.ToArray(), null, service0);
                lock (_optionChains)
                {
                    _optionChains.Remove(symbol);
                }
                return true;
            }
            return this.UnsubscribeInternal(symbol, service);
        }

        /// <summary>
        /// The state array is {symbol, callback, services}; the callback runs after Subscribe
        /// whatever its result.
        /// </summary>
        protected virtual void BeginSubscribeCallback(object obj)
        {
            object[] param = (object[]) obj;
            string symbol = (string) param[0];
            SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate) param[1];
            object[] services = (object[]) param[2];
            this.Subscribe(symbol, services);
            if (callBack != null)
            {
                callBack(symbol, services);
            }
        }

        /// <summary>
        /// Returns at once; the subscription and the callback run on SeparateThread.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback func = new WaitCallback(BeginSubscribeCallback);
            object[] state = new object[] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(func, state);
        }

        /// <summary>
        /// Same layout as the single form, with a symbol array at index 0 and the callback at index
        /// 1.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] state2 = (object[]) state;
            this.SubscribeGroup((string[]) state2[0], (object[]) state2[2]);
            if (state2[1] != null)
            {
                ((SubcribeGroupCallbackDelegate) state2[1])((string[]) state2[0], (object[]) state2[2]);
            }
        }

        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback func = new WaitCallback(this.BeginSubscribeGroupCallback);
            object[] state = new object[] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(func, state);
        }

        /// <summary>
        /// Unsubscribe counterpart of BeginSubscribeCallback with the same state layout.
        /// </summary>
        protected virtual void BeginUnsubscribeCallback(object obj)
        {
            object[] param = (object[]) obj;
            string symbol = (string) param[0];
            object[] services = (object[]) param[2];
            SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate) param[1];
            this.Unsubscribe(symbol, services);
            if (callBack != null)
            {
                callBack(symbol, services);
            }
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            WaitCallback func = new WaitCallback(this.BeginUnsubscribeCallback);
            object[] state = new object[] { symbol, callBack, services };
            SeparateThread.QueueUserWorkItem(func, state);
        }

        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] param = (object[]) state;
            this.UnSubscribeGroup((string[]) param[0], (object[]) param[2]);
            if (param[1] != null)
            {
                ((SubcribeGroupCallbackDelegate) param[1])((string[]) param[0], (object[]) param[2]);
            }
        }

        /// <summary>
        /// Queues UnSubscribeGroup; Unsubscribe uses it to drop option chains.
        /// </summary>
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            WaitCallback func = new WaitCallback(this.BeginUnSubscribeGroupCallback);
            object[] state = new object[] { symbols, callBack, services };
            SeparateThread.QueueUserWorkItem(func, state);
        }

        /// <summary>
        /// services[0] must be an int[] with at least one flag per symbol, flag i for symbol i.
        /// Each symbol goes through Subscribe alone, so forex translation and option lookup apply
        /// per symbol, and the result is true whatever the single outcomes.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] serviceFlags = (int[]) services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                object[] symbolServices = new object[] { serviceFlags[i] };
                this.Subscribe(symbol, symbolServices);
            }
            return true;
        }

        /// <summary>
        /// Mirror of SubscribeGroup through Unsubscribe, with the same flag layout.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] serviceFlags = (int[]) services[0];
            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                object[] symbolServices = new object[] { serviceFlags[i] };
                this.Unsubscribe(symbol, symbolServices);
            }
            return true;
        }

        #region SendTypes

        /// <summary>
        /// Type settings go to VendorMessage handlers; each instrument type message then goes to
        /// listeners.
        /// </summary>
        private void SendTypes()
        {
            SendMessageToVendor(_container.GetTypeSettings());
            SendMessageToVendor(_container.GetTypeSettings());
            var instrumentTypes = _container.GetInstrumentTypeMessages();
            foreach (InstrumentTypeMessage instrumentTypeMessage in instrumentTypes)
            {
                NotifyListeners(instrumentTypeMessage);
            }
        }
        #endregion
        
        #region GetInstrumentMessage
        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return _container.GetInstrumentMessage(symbol);
        }
        #endregion
        #region BeginGetHistory() : bool
        /// <summary>
        /// Runs GetHistory on the calling thread, passes the list to the callback (null when the
        /// period builds no request) and returns true.
        /// </summary>
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            ArrayList ar = this.GetHistory(symbol, historyType, period, count, from, null);
            if (callBack != null)
            {
                callBack(ar);
            }
            return true;
        }
        #endregion
        #region BuildRequest(string symbol, int period, int maxcount) : string

        /// <summary>
        /// Period 0 gives an HX request for maxcount rows. Intraday periods give HM with days =
        /// period × maxcount × 2 / 1440 (0x5a0), integer division, at least 1: period 5 and
        /// maxcount 300 give 3000 / 1440 = 2 days. Periods 1440, 10080 and 43200 give HD, HW and HN
        /// with maxcount. Any other period yields an empty string, which GetHistory turns into
        /// null.
        /// </summary>
        private string BuildRequest(string symbol, int period, int maxcount)
        {
            if (period == 0)
            {
                return string.Format("HX,{0},{1};", symbol, maxcount);
            }
            if (Periods.IsIntraday(period))
            {
                int days = Math.Max(((period * maxcount) * 2) / 0x5a0, 1);
                int interval = period / 1;

                return string.Format("HM,{0},{1},{2};", symbol, days, interval);
            }
            if (period == 1440)
            {
                return string.Format("HD,{0},{1};", symbol, maxcount);
            }
            if (period == 10080)
            {
                return string.Format("HW,{0},{1};", symbol, maxcount);
            }
            if (period == 43200)
            {
                return string.Format("HN,{0},{1};", symbol, maxcount);
            }
            return "";
        }
        #endregion
        #region GetHistory(...) : ArrayList
        /// <summary>
        /// Holds the instance lock for the whole request so replies to two calls cannot mix in the
        /// shared buffer; meanwhile subscriptions and event handler changes wait. Forex symbols are
        /// translated first. After the write it polls up to five seconds for completion, then
        /// parses whatever text arrived, so a slow reply gives fewer bars or none.
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
            lock (this)
            {
                symbol = this.TranslateSymbol(symbol);
                var bars = new ArrayList();
                _messageBuffer.reset();
                string request = this.BuildRequest(symbol, period, count);
                if (request == "")
                {
                    return null;
                }
                this._stream.GetHistoryStream().Write(request);
                this.MessageSndRcv(MessageType.OUT);
                int attempts = 0;
                while (!_messageBuffer.ResievingComplete && (attempts < HistoryPollAttempts))
                {
                    Thread.Sleep(HistoryPollIntervalMs);
                    attempts++;
                }
                string resp = _messageBuffer.TakeMessageText().Trim();
                this.MessageSndRcv(MessageType.IN);
                GetCorrectMessage(ref bars, resp, symbol, period);
                return bars;
            }
        }
        #endregion

        #region GetCorrectMessage(ref ArrayList ar, string str, string symbol, int periodID)
        /// <summary>
        /// Rows are split on "\r" and fields on commas with empty fields dropped; rows with fewer
        /// than seven fields are skipped. A row time that fails to parse takes the last server
        /// time, and every time is shifted to UTC by the server offset. Bars are inserted at index
        /// 0, so the list order is the reverse of the reply's.
        /// </summary>
        private void GetCorrectMessage(ref ArrayList ar, string resp, string symbol, int periodId)
        {
            var strs = resp.Split(new string[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string row in strs)
            {
                string[] fields = row.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 7)
                {
                    // Slot 0 holds UTC ticks and slot 5 the volume; slots 1 to 4 take reply fields
                    // as set below, and any slot not set stays 0.
                    var data = new double[6];
                    DateTime time;
                    if ((fields[0] == "") || !DateTime.TryParse(fields[0], out time))
                    {
                        time = this._timeStamp;
                    }
                    data[0] = time.AddHours((double) -this._timeZone).Ticks;
                    int volume;
                    // Period 0 rows put fields 4 and 5 into slots 1 and 2 and use field 2 as
                    // volume; slots 3 and 4 stay 0.
                    if (periodId == 0)
                    {
                        data[1] = CommonLib.Utils.ParseDouble(fields[4]);
                        data[2] = CommonLib.Utils.ParseDouble(fields[5]);
                        if ((fields[2] != "") && int.TryParse(fields[2], out volume))
                        {
                            data[5] = volume;
                        }
                    }
                    else
                    {
                        // Bar rows put fields 1 and 2 into slots 3 and 4 and fields 3 and 4 into
                        // slots 1 and 2; volume comes from field 6 for intraday rows and field 5
                        // otherwise.
                        data[3] = CommonLib.Utils.ParseDouble(fields[1]);
                        data[4] = CommonLib.Utils.ParseDouble(fields[2]);
                        data[1] = CommonLib.Utils.ParseDouble(fields[3]);
                        data[2] = CommonLib.Utils.ParseDouble(fields[4]);
                        var volumnString = Periods.IsIntraday(periodId) ? fields[6] : fields[5];
                        if ((volumnString != "") && int.TryParse(volumnString, out volume))
                        {
                            data[5] = volume;
                        }
                    }
                    var item = new BaseInterval(data, periodId, _timeZone);
                    ar.Insert(0, item);
                }
            }
        }
        #endregion

        /// <summary>
        /// Order stream members send nothing to the feed: Begin calls return false, string calls
        /// return an empty string, GetReport returns an empty XmlDocument, and Refuse and Submit do
        /// nothing.
        /// </summary>
        public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
        {
            return false;
        }

        public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            return false;
        }

        public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public string CancelOrder(object orderId, Hashtable parameters)
        {
            return "";
        }

        public string ClosePosition(Hashtable parameters)
        {
            return "";
        }

        public XmlDocument GetReport(Hashtable paramsTable)
        {
            return new XmlDocument();
        }

        public string PlaceOrder(Hashtable paramsTable)
        {
            return "";
        }

        public void Refuse(BrokerDialogEntry dialog)
        {
        }

        public string ReplaceOrder(object orderId, Hashtable parameters)
        {
            return "";
        }

        public void Submit(BrokerDialogEntry dialog)
        {
        }
    }
}
