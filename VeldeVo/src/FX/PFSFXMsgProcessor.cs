/*
 * Runs one session with an FX server. Connect starts the session through DialogHolder, then opens
 * a push channel whose raw byte frames reach OnProcess; OnProcess decodes them and hands them to
 * the listeners, filtered by the bits of Mode. Instrument messages fill a symbol table and release
 * subscriptions that were waiting for an instrument id. Subscriptions, reports, text messages and
 * dealing confirmations are posted as control requests through SendRequest, and orders run as
 * dealing dialogs, either on the caller's thread or queued. The session fields (dialogHolder,
 * netStream, dialogManager) are set and cleared together under lock(this), and Disconnect swaps
 * all three out at once.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using CommonLib;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using VeldeVo.FX.Processors;
using VeldeVo.FX.Processors.Dialog;
using MessageType = com.bravoro.zendetro.commons.connection.MessageType;

namespace VeldeVo.FX
{
    /// <summary>
    /// The live stream of the PFSX FX server: logs in through DialogHolder, reads the binary push
    /// channel through GARRIVIKNetStream into this buffered processor, decodes it with the FX
    /// decoder and sends the control requests of RequestFactory/RequestFactoryFX. Orders go through
    /// the FX dealing dialogs (DialogManager); history through GARRIVIKHistoryStream.
    /// </summary>
    public class PFSFXMsgProcessor : BufferedProcessor, ISingleStream
    {
        /// <summary>
        /// Passed to the base processor, used as the push channel's name and returned as
        /// VendorName.
        /// </summary>
        private string name;
        /// <summary>
        /// Bit 1 lets quote messages through to the listeners, and bit 2 lets instruments, XML and
        /// every other message through. For example, 3 forwards everything, 1 forwards only quotes
        /// and 2 forwards everything but quotes.
        /// </summary>
        private int mode;
        /// <summary>
        /// The current session. It is null while disconnected, and it is replaced or cleared
        /// together with netStream under lock(this).
        /// </summary>
        private DialogHolder dialogHolder;
        /// <summary>
        /// Synchronized because listeners can be added or removed from any thread while the push
        /// channel is delivering messages.
        /// </summary>
        private ArrayList listeners = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Decodes frames and maps symbols to instrument ids and subscription state. It is reset on
        /// every Connect and Disconnect, so ids from an earlier session are not reused.
        /// </summary>
        protected IMsgDecoder FMsgDecoder;
        protected XmlMessageController FXmlMessageController = new XmlMessageController();

        /// <summary>
        /// The push channel of the current session. OnConnectionLost compares against it to ignore
        /// events from a stream that has already been replaced.
        /// </summary>
        private GARRIVIKNetStream netStream;
        /// <summary>
        /// The table of the last successful Connect. GetParameters returns it when there is no live
        /// session.
        /// </summary>
        private Hashtable connectParameters;
        /// <summary>
        /// Maps a symbol to the latest InstrumentMessage. It is written on the processing thread
        /// and read by callers of IsForex and GetInstrumentMessage.
        /// </summary>
        private Hashtable instruments = Hashtable.Synchronized(new Hashtable());
        // Symbols subscribed before the push channel brought their instrument ids, with their service.
        private Hashtable pendingSubscriptions = new Hashtable();
        /// <summary>
        /// Reset before each channel is opened and set by HandleLogon. OpenDataStream blocks on it
        /// until the logon marker arrives.
        /// </summary>
        private ManualResetEvent logonEvent = new ManualResetEvent(false);
        /// <summary>
        /// Created lazily by the DialogManager property. Disconnect drops and disposes it, so the
        /// next order call after a reconnect gets a fresh one.
        /// </summary>
        private DialogManager dialogManager;
        private ProcessorHistoryStream historyStream;
        private bool enableReconnect;
        private int reconnectInterval = 5000;

        public PFSFXMsgProcessor(String name, int mode)
            : base(name)
        {
            this.name = name;
            this.mode = mode;
            // The decoder must exist before any frame arrives, because OnProcess and the
            // subscription methods use it without checking.
            FMsgDecoder = new PFSFXMsgDecoder();
            // The server's <property> notifications (rules, "finishblocktransfer") become PropertyMessages.
            FXmlMessageController.setXMLProcessor("property", new PropertyMessageProcessor());
            // The history stream holds a back reference to this processor so that it reads the
            // session and instrument ids current at each request.
            historyStream = new ProcessorHistoryStream(this);
        }

        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public DialogHolder DialogHolder
        {
            get { return dialogHolder; }
            set { dialogHolder = value; }
        }

        public virtual string VendorName
        {
            get { return name; }
        }

        public virtual void InitRules(RulesSet rs)
        {
        }

        /// <summary>
        /// An FX server instrument is forex when its instrument message says currencies.
        /// </summary>
        public virtual bool IsForex(string symbol)
        {
            // The null check is needed because a Hashtable indexer throws on a null key. A symbol
            // whose instrument has not arrived yet is not forex.
            InstrumentMessage instrument = symbol != null ? (InstrumentMessage)instruments[symbol] : null;
            return instrument != null && instrument.TypeId == (int)BaseInstrumentType.CURRENCIES;
        }

        public virtual bool IsOption(string symbol)
        {
            return false;
        }

        public virtual bool IsFutures(string symbol)
        {
            return false;
        }

        public event MessageSndRcvDelegate OnMessageSndRcv;

        /// <summary>
        /// Callers raise it in pairs, Request before a round trip and Response after it.
        /// </summary>
        protected void CallOnMsgSndRcv(MessageType messageType)
        {
            if (OnMessageSndRcv != null)
                OnMessageSndRcv(this as IBaseStream, messageType);
        }

        public void AddListener(IMessageListener listener)
        {
            // The check keeps a listener from being registered twice, so each message reaches it
            // once.
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveListener(IMessageListener listener)
        {
            listeners.Remove(listener);
        }

        protected void NotifyListeners(Message message)
        {
            // Iterating a snapshot lets a listener add or remove listeners from inside newMessage
            // without breaking the enumeration.
            foreach (IMessageListener listener in listeners.ToArray())
                listener.newMessage(message);
        }

        /// <summary>
        /// The server's logon answer on the push channel: it carries the session's state.
        /// </summary>
        protected virtual void HandleLogon(PingMessage message)
        {
            // Setting the event releases the WaitOne in OpenDataStream, which lets Connect return
            // true. Listeners are notified afterwards.
            logonEvent.Set();
            NotifyListeners(message);
        }

        /// <summary>
        /// Posts one control request of the session and returns the server's answer (null on failure).
        /// </summary>
        protected string SendRequest(DialogHolder holder, String query, int timeOut)
        {
            // A missing session or query gives null, the same result as a failed request.
            if (holder == null || query == null)
                return null;
            try
            {
                // The holder prepares the HTTP request for the control channel, including its
                // address and session.
                WebRequest request = holder.PrepareRequest(query, RequestType.Control);
                // WebRequest.Timeout is in milliseconds and applies to both GetRequestStream and
                // GetResponse.
                request.Timeout = timeOut;
                byte[] body = Encoding.UTF8.GetBytes(query);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                // Every exception, including time-outs and HTTP errors, becomes null.
                // SendSubscription and GetReport treat null as failure.
                return null;
            }
        }

        public string SendXmlMessage(string message)
        {
            // The holder is read once so that the request and its time-out belong to the same
            // session, even if Disconnect clears the field meanwhile.
            DialogHolder holder = DialogHolder;
            return SendRequest(holder, message, holder != null ? holder.TimeOut : 0);
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            // The request runs off the caller's thread. The callback gets the answer, or null on
            // failure or when there is no session.
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                string result = SendXmlMessage(message);
                if (callBack != null)
                    callBack(this, result);
            }), null);
        }

        /// <summary>
        /// One frame of the push channel: quotes go to the listeners of a quote stream, everything
        /// else to those of an order stream; the logon marker (255) completes Connect, and a server
        /// ping (10) is answered.
        /// </summary>
        protected override void OnProcess(object message)
        {
            // Each message is one raw frame from the push channel, because OpenDataStream sets
            // this processor as the stream's Proc.
            byte[] data = (byte[])message;

            // The server ping is answered from the first byte, before decoding and asynchronously,
            // so the reply does not wait for the listeners. The decoded ping message itself is
            // then skipped in the switch below.
            if (data != null && data[0] == Message.CODE_PING_FX && DialogHolder != null)
                BeginSendXmlMessage(RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_PING, DialogHolder.SessionId), null);

            // One frame can decode into several messages, or into null when there is nothing to
            // deliver.
            Message[] msgs = FMsgDecoder.Decode(data);
            if (msgs == null)
                return;
            for (int mIx = 0; mIx < msgs.Length; mIx++)
            {
                switch (msgs[mIx].Code)
                {
                    case Message.CODE_QUOTE:
                    case Message.CODE_QUOTE2:
                    case Message.CODE_QUOTE3:
                    case Message.CODE_QUOTE4:
                        if ((Mode & 1) > 0)
                            NotifyListeners(msgs[mIx]);
                        break;
                    case Message.CODE_INSTRUMENT:
                        // Instruments are stored whatever the Mode, so IsForex,
                        // GetInstrumentMessage and pending subscriptions also work on a stream
                        // that forwards only quotes.
                        String symbol = ((InstrumentMessage)msgs[mIx]).Name;
                        instruments[symbol] = msgs[mIx];
                        // The same lock as in GetSymbols, so a symbol cannot be added to the
                        // pending table after this check has missed it.
                        lock (pendingSubscriptions)
                            if (pendingSubscriptions.ContainsKey(symbol) && DialogHolder != null)
                            {
                                // The deferred request uses the symbol's id from the decoder and
                                // the service that was stored when the symbol was subscribed.
                                // Without a session the entry stays pending.
                                BeginSendXmlMessage(RequestFactoryFX.Instance.GetRequest(RequestFactory.REQUEST_INSTRUMENTGROUP_SUBSCRIBE, DialogHolder.SessionId,
                                    new RequestFactory.Markup("<instrumentid>" + FMsgDecoder.GetIdBySymbol(symbol) + "</instrumentid>"), pendingSubscriptions[symbol]), null);
                                // Removing the entry means the deferred subscribe is sent only
                                // once, even if the instrument arrives again.
                                pendingSubscriptions.Remove(symbol);
                            }
                        if ((Mode & 2) > 0)
                            NotifyListeners(msgs[mIx]);
                        break;
                    case Message.CODE_XML:
                        if ((Mode & 2) > 0)
                        {
                            ArrayList list = new ArrayList();
                            // Messages the XML controller recognizes, such as property
                            // notifications, are replaced by the messages it produces. Any other
                            // XML message is forwarded as it is.
                            if (FXmlMessageController.TransformMessage(msgs[mIx], ref list))
                            {
                                foreach (Message msg in list)
                                    NotifyListeners(msg);
                            }
                            else
                                NotifyListeners(msgs[mIx]);
                        }
                        break;
                    case Message.CODE_PING_FX:
                        break;
                    // The logon answer is handled whatever the Mode, so Connect can complete even
                    // on a stream that forwards only quotes.
                    case Message.CODE_PING:
                        HandleLogon((PingMessage)msgs[mIx]);
                        break;
                    default:
                        if ((Mode & 2) > 0)
                            NotifyListeners(msgs[mIx]);
                        break;
                }
            }
        }

        /// <summary>
        /// The instrument ids of the symbols whose subscription this call changes (the first
        /// service subscribed, or the last one removed), as the subscribe request lists them. A
        /// symbol whose instrument has not come yet is subscribed when it comes.
        /// </summary>
        protected virtual String GetSymbols(String[] symbols, int[] services, bool doSubscribed)
        {
            // symbols and services are parallel arrays, and services is read at every index of
            // symbols.
            String requestStr = "";
            for (int i = 0; i < symbols.Length; i++)
            lock (pendingSubscriptions)
            {
                // changed is true only when this call changes the subscription. For example,
                // subscribing a symbol whose id is 5 adds "<instrumentid>5</instrumentid>", while
                // a symbol that is not yet known is stored as pending with its service and adds
                // nothing.
                bool changed = doSubscribed ? FMsgDecoder.SetSubscribed(symbols[i], services[i]) : FMsgDecoder.SetUnsubscribed(symbols[i], services[i]);
                int id = FMsgDecoder.GetIdBySymbol(symbols[i]);
                // An id of -1 means the decoder has not yet seen this symbol's instrument.
                if (changed && id != -1)
                    requestStr += "<instrumentid>" + id + "</instrumentid>";
                else if (changed && doSubscribed)
                    pendingSubscriptions[symbols[i]] = services[i];
                else if (changed)
                    pendingSubscriptions.Remove(symbols[i]);
            }
            // An empty string means nothing to send, and SendSubscription then skips the request.
            return requestStr;
        }

        /// <summary>
        /// Runs one order dialog queued by a Begin* call: state is { OrderDialog, OrderStreamCallback }.
        /// </summary>
        protected virtual void SendCallback(object state)
        {
            // The array layout, dialog first and callback second, is fixed by BeginDialog.
            object[] args = (object[])state;
            String result = RunDialog((OrderDialog)args[0]);
            OrderStreamCallback callBack = (OrderStreamCallback)args[1];
            if (callBack != null)
                callBack(result);
        }

        /// <summary>
        /// null: the history request is built by GARRIVIKHistoryStream (instrument id, period, count).
        /// </summary>
        protected virtual String CreateHistoryRequest(String symbol, int historyType, int period, int count, ReloadHistoryParams historyParams)
        {
            return null;
        }

        #region Order dialogs
        /// <summary>
        /// The dealing dialogs of this session, created on the first order call.
        /// </summary>
        protected DialogManager DialogManager
        {
            get
            {
                // Uses the same lock as the session fields, so concurrent order calls create only
                // one manager, and the manager Disconnect cleared is not revived with a stale
                // reference.
                lock (this)
                {
                    if (dialogManager == null)
                        dialogManager = new DialogManager(this);
                    return dialogManager;
                }
            }
        }

        /// <summary>
        /// A null table, a missing key and a key holding null all give the default.
        /// </summary>
        private static object Param(Hashtable table, String key, object defaultValue)
        {
            return table != null && table[key] != null ? table[key] : defaultValue;
        }

        /// <summary>
        /// DialogHolder is dereferenced without a check, so only the Build* methods call this,
        /// after checking it. Role and pin are set even when the table is null.
        /// </summary>
        private T FillDialog<T>(T dialog, Hashtable table) where T : OrderDialog
        {
            dialog.Role = DialogHolder.Role;
            dialog.UserPin = DialogHolder.Pin.ToString();
            if (table == null)
                return dialog;
            // Operation, order type and duration are applied only when their keys are present, so
            // the dialog keeps its own values otherwise.
            if (table.ContainsKey("lBuySell"))
                dialog.SetOperation(Convert.ToInt32(table["lBuySell"]));
            if (table.ContainsKey("lOrdType"))
                dialog.SetOrderType(Convert.ToInt32(table["lOrdType"]));
            if (table.ContainsKey("lTif"))
                dialog.SetDuration(Convert.ToInt32(table["lTif"]));
            dialog.Price = Convert.ToDouble(Param(table, "dPrice", 0.0));
            // lVolume wins over lQuantity. For example, {lQuantity: 10} gives an amount of 10,
            // {lVolume: 5, lQuantity: 10} gives 5, and neither key gives 0.
            dialog.Amount = Convert.ToDouble(Param(table, "lVolume", Param(table, "lQuantity", 0.0)));
            dialog.BoundTo = (String)Param(table, "bstrBoundTo", "");
            dialog.BstrMarket = (String)Param(table, "bstrMarket", "");
            dialog.BstrPrefMMID = (String)Param(table, "bstrPrefMMID", "");
            dialog.Comments = (String)Param(table, "comment", "");
            // A null FromName is passed on as it is to OpenDialog and Dispose in RunDialog.
            dialog.FromName = (String)Param(table, "fromName", null);
            return dialog;
        }

        /// <summary>
        /// The id comes from the decoder's symbol map, so it depends on the instrument having
        /// already arrived on the push channel. A missing key looks up "".
        /// </summary>
        private int InstrumentId(Hashtable table, String key)
        {
            String symbol = (String)Param(table, key, "");
            return FMsgDecoder.GetIdBySymbol(symbol);
        }

        private CreateOrderDialog BuildCreateDialog(Hashtable table)
        {
            // A null dialog makes PlaceOrder return null and makes BeginPlaceOrder call back with
            // "".
            if (DialogHolder == null || table == null)
                return null;
            CreateOrderDialog dialog = FillDialog(new CreateOrderDialog(DialogHolder.SessionId, DialogHolder.Pin, InstrumentId(table, "bstrSymbol"), DialogManager), table);
            // Expiry, strike and option type default to 0 when they are absent.
            dialog.ExpMonth = Convert.ToInt32(Param(table, "lExpMonth", 0));
            dialog.ExpYear = Convert.ToInt32(Param(table, "lExpYear", 0));
            dialog.ExpDay = Convert.ToInt32(Param(table, "lExpDay", 0));
            dialog.StrikePrice = Convert.ToDouble(Param(table, "dStrikePrice", 0.0));
            dialog.OptType = Convert.ToInt32(Param(table, "lOptType", 0));
            return dialog;
        }

        private CancelOrderDialog BuildCancelDialog(Object orderId, Hashtable table)
        {
            if (DialogHolder == null || orderId == null)
                return null;
            // Cancel accepts a null table: Param and FillDialog both tolerate it. The symbol key
            // here is "symbol", not "bstrSymbol".
            CancelOrderDialog dialog = FillDialog(new CancelOrderDialog(DialogHolder.SessionId, DialogHolder.Pin, InstrumentId(table, "symbol"), DialogManager), table);
            dialog.OrderId = orderId.ToString();
            return dialog;
        }

        private ReplaceOrderDialog BuildReplaceDialog(Object orderId, Hashtable table)
        {
            if (DialogHolder == null || orderId == null || table == null)
                return null;
            ReplaceOrderDialog dialog = FillDialog(new ReplaceOrderDialog(DialogHolder.SessionId, DialogHolder.Pin, InstrumentId(table, "bstrSymbol"), DialogManager), table);
            dialog.OrderId = orderId.ToString();
            return dialog;
        }

        private ClosePositionDialog BuildCloseDialog(Hashtable table)
        {
            if (DialogHolder == null || table == null)
                return null;
            // Close also reads its symbol from "symbol", and the position id from "posId".
            ClosePositionDialog dialog = FillDialog(new ClosePositionDialog(DialogHolder.SessionId, DialogHolder.Pin, InstrumentId(table, "symbol"), DialogManager), table);
            dialog.PosId = Param(table, "posId", "").ToString();
            // Set after FillDialog, so a close is always sent as a market order, even if the table
            // has an lOrdType.
            dialog.SetOrderType(OrderDialog.ORDER_MARKET);
            return dialog;
        }

        /// <summary>
        /// Opens the dialog on the server, sends its request, waits for the server's answer and
        /// closes the dialog; returns the answer (an accepted order id or an error element).
        /// </summary>
        protected String RunDialog(OrderDialog dialog)
        {
            // The Request and Response events are raised even when the dialog fails to open, so
            // they always come in pairs on the normal path.
            CallOnMsgSndRcv(MessageType.Request);
            String result;
            if (dialog.OpenDialog(dialog.FromName))
            {
                try
                {
                    // If SendRequest throws, the finally block still closes the dialog on the
                    // server and the exception reaches the caller.
                    result = dialog.SendRequest();
                }
                finally
                {
                    dialog.Dispose(dialog.FromName);
                }
            }
            else
                result = "<error code=\"" + Message.CODE_CLOSEDIALOG + "\">Dialog is not opened.</error>";
            CallOnMsgSndRcv(MessageType.Response);
            return result;
        }

        private bool BeginDialog(OrderDialog dialog, OrderStreamCallback callBack)
        {
            // Without a dialog, the callback runs at once on the caller's thread with "", and
            // nothing is queued.
            if (dialog == null)
            {
                if (callBack != null)
                    callBack("");
                return false;
            }
            // The dialog runs on a queued work item, and SendCallback unpacks this array in the
            // same order.
            SeparateThread.QueueUserWorkItem(new WaitCallback(SendCallback), new object[] { dialog, callBack });
            return true;
        }

        public virtual String PlaceOrder(Hashtable paramsTable)
        {
            OrderDialog dialog = BuildCreateDialog(paramsTable);
            // The synchronous variants return null when no dialog could be built, and otherwise
            // the answer from RunDialog.
            return dialog != null ? RunDialog(dialog) : null;
        }

        public virtual bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            return BeginDialog(BuildCreateDialog(paramsTable), callBack);
        }

        public virtual String CancelOrder(Object orderId, Hashtable parameters)
        {
            OrderDialog dialog = BuildCancelDialog(orderId, parameters);
            return dialog != null ? RunDialog(dialog) : null;
        }

        public virtual bool BeginCancelOrder(Object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return BeginDialog(BuildCancelDialog(orderId, parameters), callBack);
        }

        public virtual String ReplaceOrder(Object orderId, Hashtable parameters)
        {
            OrderDialog dialog = BuildReplaceDialog(orderId, parameters);
            return dialog != null ? RunDialog(dialog) : null;
        }

        public virtual bool BeginReplaceOrder(Object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return BeginDialog(BuildReplaceDialog(orderId, parameters), callBack);
        }

        public virtual String ClosePosition(Hashtable parameters)
        {
            OrderDialog dialog = BuildCloseDialog(parameters);
            return dialog != null ? RunDialog(dialog) : null;
        }

        public virtual bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            return BeginDialog(BuildCloseDialog(parameters), callBack);
        }

        /// <summary>
        /// A broker's answer to a dealing dialog: confirms the create, cancel or execute request the
        /// dialog stands at.
        /// </summary>
        public virtual void Submit(BrokerDialogEntry dialog)
        {
            // A dialog in the create-requested state gets a create confirmation, one in the
            // remove-requested state gets a remove confirmation, and any other state gets an
            // execute confirmation.
            String template = dialog.State == BrokerDialogEntry.STATE_CREATE_REQUESTED ? RequestFactoryFX.REQUEST_CONFIRM_CREATE
                : dialog.State == BrokerDialogEntry.STATE_REMOVE_REQUESTED ? RequestFactoryFX.REQUEST_CONFIRM_REMOVE
                : RequestFactoryFX.REQUEST_CONFIRM_EXECUTE;
            // Sent asynchronously with no callback, so the server's answer is not returned to the
            // caller.
            if (DialogHolder != null)
                BeginSendXmlMessage(RequestFactoryFX.Instance.GetRequest(template, DialogHolder.SessionId, dialog.DialogId, dialog.OrderId), null);
        }

        public virtual void Refuse(BrokerDialogEntry dialog)
        {
            String template = dialog.State == BrokerDialogEntry.STATE_CREATE_REQUESTED ? RequestFactoryFX.REQUEST_REFUSE_CREATE
                : dialog.State == BrokerDialogEntry.STATE_REMOVE_REQUESTED ? RequestFactoryFX.REQUEST_REFUSE_REMOVE
                : RequestFactoryFX.REQUEST_REFUSE_EXECUTE;
            // The refusal templates take a trailing empty argument after the order id.
            if (DialogHolder != null)
                BeginSendXmlMessage(RequestFactoryFX.Instance.GetRequest(template, DialogHolder.SessionId, dialog.DialogId, dialog.OrderId, ""), null);
        }

        /// <summary>
        /// The server's report (reporttype, begin, end, userid) as the XML document it answers.
        /// </summary>
        public virtual XmlDocument GetReport(Hashtable paramsTable)
        {
            // Without a session or a parameter table, no request is sent.
            if (DialogHolder == null || paramsTable == null)
                return null;
            String answer = SendXmlMessage(RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_GET_REPORT, DialogHolder.SessionId,
                Param(paramsTable, "reporttype", ""), Param(paramsTable, "begin", ""), Param(paramsTable, "end", ""), Param(paramsTable, "userid", "")));
            // An answer that contains "<error" anywhere, or one that does not parse as XML, gives
            // null.
            if (answer == null || answer.IndexOf("<error") != -1)
                return null;
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(answer);
                return document;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public virtual bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
        {
            // Returns true once the work is queued. The callback runs only when a document came
            // back, never on failure.
            if (DialogHolder == null)
                return false;
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                XmlDocument document = GetReport(paramsTable);
                if (callBack != null && document != null)
                    callBack(paramsTable, document);
            }), null);
            return true;
        }
        #endregion Order dialogs

        #region Connection
        /// <summary>
        /// Starts the session (DialogHolder), opens the push channel and waits, at most the
        /// session's time-out, for its logon marker. On failure the server's reason is left under
        /// "failReason".
        /// </summary>
        public virtual bool Connect(Hashtable parameters)
        {
            // GetDialogHolder builds the session from the parameters and Mode. A null holder fails
            // before any state is touched.
            DialogHolder holder = DialogHolder.GetDialogHolder(parameters, Mode);
            if (holder == null)
                return false;
            // The tables from an earlier session are emptied before the new channel can deliver
            // frames.
            FMsgDecoder.Reset();
            instruments.Clear();
            pendingSubscriptions.Clear();
            if (!OpenDataStream(holder))
            {
                // The session was started but its channel failed, so it is ended on the server by
                // filling the session id into the {0} of the end-session template. The reason is
                // written into the caller's table.
                SendRequest(holder, RequestFactory.REQUEST_END_SESSION.Replace("{0}", holder.SessionId), holder.TimeOut);
                parameters["failReason"] = "connect.connection.connect.error";
                return false;
            }
            // Stored only after a successful connect, so GetParameters falls back to the last
            // working parameters.
            connectParameters = parameters;
            if (FOnConnect != null)
                FOnConnect(this);
            return true;
        }

        private bool OpenDataStream(DialogHolder holder)
        {
            GARRIVIKNetStream stream = new GARRIVIKNetStream(name);
            stream.Proc = this;
            stream.SearchHeader = true;
            // Reset before connecting, so a logon left set by an earlier session cannot let
            // WaitOne pass at once.
            logonEvent.Reset();
            // Holder and stream are published before the wait, because frames arriving during it
            // use DialogHolder to answer pings and send pending subscriptions.
            lock (this)
            {
                dialogHolder = holder;
                netStream = stream;
            }
            // The handler captures this exact stream, so OnConnectionLost can tell it apart from a
            // stream that has replaced it.
            stream.ConnectionLost += new CommonLib.Net.ConnectionLostDelegate(delegate() { OnConnectionLost(stream); });
            // The data channel request is prepared with the session id as its query.
            HttpWebRequest request = (HttpWebRequest)holder.PrepareRequest(holder.SessionId, RequestType.Data);
            // Success needs both an open connection and the logon marker within the session's
            // time-out.
            if (stream.Connect(request) && logonEvent.WaitOne(holder.TimeOut, false))
                return true;
            lock (this)
            {
                // Only clears the fields if this attempt still owns them, because another Connect
                // may have replaced them in the meantime.
                if (netStream == stream)
                {
                    netStream = null;
                    dialogHolder = null;
                }
            }
            stream.Dispose();
            return false;
        }

        /// <summary>
        /// The push channel dropped: the session is ended and the stream disconnected, so the
        /// connection sees it lost.
        /// </summary>
        private void OnConnectionLost(GARRIVIKNetStream stream)
        {
            lock (this)
            {
                // A lost connection on a stream that is no longer current, for example one already
                // replaced by a reconnect, is ignored.
                if (netStream != stream)
                    return;
            }
            // Disconnect is called outside the lock, so its network request and disposals do not
            // run while the lock is held.
            Disconnect();
        }

        /// <summary>
        /// Ends the session on the server and closes the push channel.
        /// </summary>
        public virtual void Disconnect()
        {
            GARRIVIKNetStream stream;
            DialogHolder holder;
            DialogManager manager;
            // The swap happens under the lock, so when two Disconnect calls race only one of them
            // gets the objects to dispose. The other sees nulls.
            lock (this)
            {
                stream = netStream;
                holder = dialogHolder;
                manager = dialogManager;
                netStream = null;
                dialogHolder = null;
                dialogManager = null;
            }
            // The push channel closes first, then the dialogs, and then the server session is
            // ended.
            if (stream != null)
                stream.Dispose();
            if (manager != null)
                manager.Dispose();
            if (holder != null)
                SendRequest(holder, RequestFactory.REQUEST_END_SESSION.Replace("{0}", holder.SessionId), holder.TimeOut);
            FMsgDecoder.Reset();
            // OnDisconnect is raised only when a session was actually ended, so repeated calls
            // raise it once.
            if (holder != null && FOnDisconnect != null)
                FOnDisconnect(this);
        }

        public bool Connected
        {
            // A session counts as connected only when it has both its holder and its push channel.
            get { return DialogHolder != null && netStream != null; }
        }

        public bool EnableReconnect
        {
            get { return enableReconnect; }
            set { enableReconnect = value; }
        }

        public int ReconnectInterval
        {
            get { return reconnectInterval; }
            set { reconnectInterval = value; }
        }

        public Hashtable GetParameters()
        {
            // While connected, a new table is built from the live session, including its password.
            // Before any successful Connect it gives null.
            DialogHolder holder = DialogHolder;
            if (holder != null)
            {
                Hashtable result = new Hashtable();
                result.Add("address", holder.ConnectedTo);
                result.Add("user", holder.Login);
                result.Add("password", holder.Password);
                result.Add("sessionId", holder.SessionId);
                result.Add("pin", holder.Pin);
                result.Add("role", holder.Role);
                return result;
            }
            return connectParameters;
        }

        public void SetParameters(Hashtable pTable)
        {
        }

        ConnectStateDelegate FOnConnect;
        public event ConnectStateDelegate OnConnect
        {
            add { FOnConnect += value; }
            remove { FOnConnect -= value; }
        }

        ConnectStateDelegate FOnDisconnect;
        public event ConnectStateDelegate OnDisconnect
        {
            add { FOnDisconnect += value; }
            remove { FOnDisconnect -= value; }
        }

        VendorMessageDelegate FOnVendorMessage;
        public event VendorMessageDelegate VendorMessage
        {
            add { FOnVendorMessage += value; }
            remove { FOnVendorMessage -= value; }
        }

        /// <summary>
        /// "CHECK_USER" (user, password) asks the server about a user; its answer comes back under
        /// "resultString" through VendorMessage.
        /// </summary>
        public void SendMessageToVendor(Hashtable message)
        {
            // A missing msgId becomes "", and any id other than CHECK_USER is ignored.
            String msgId = message.ContainsKey("msgId") ? (String)message["msgId"] : "";
            if (msgId == "CHECK_USER" && DialogHolder != null)
            {
                // resultString is null when the request fails, and VendorMessage is still raised
                // with it.
                message["resultString"] = SendXmlMessage(RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_CHECK_USER, DialogHolder.SessionId,
                    Param(message, "user", ""), Param(message, "password", "")));
                if (FOnVendorMessage != null)
                    FOnVendorMessage(this, message);
            }
        }

        public String SendTextMessage(String message, String pin)
        {
            if (DialogHolder == null)
                return null;
            // The template takes the session id, then the pin, then the text.
            return SendXmlMessage(RequestFactoryFX.Instance.GetRequest(RequestFactoryFX.REQUEST_TEXT_MESSAGE, DialogHolder.SessionId, pin, message));
        }

        public void BeginSendTextMessage(String message, String pin, SendMessageDelegate callBack)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                String result = SendTextMessage(message, pin);
                if (callBack != null)
                    callBack(this, result);
            }), null);
        }

        public override void Dispose()
        {
            // The session is ended before the base processor is disposed.
            Disconnect();
            base.Dispose();
        }
        #endregion Connection

        #region IQuoteStream
        /// <summary>
        /// services holds one service per symbol, or one int[] of them (Connection.Resubscribe).
        /// </summary>
        private static int[] GetServices(int count, object[] services)
        {
            // A null or empty services array gives service 1 for every symbol. For example,
            // {int[]{2,4}} with 3 symbols gives [2,4,1], while {2,4} with 3 symbols gives [2,4,2],
            // because an index past the end falls back to services[0].
            int[] result = new int[count];
            int[] list = services != null && services.Length > 0 ? services[0] as int[] : null;
            for (int i = 0; i < count; i++)
            {
                if (list != null)
                    result[i] = i < list.Length ? list[i] : 1;
                else if (services != null && services.Length > 0)
                    result[i] = Convert.ToInt32(services[i < services.Length ? i : 0]);
                else
                    result[i] = 1;
            }
            return result;
        }

        /// <summary>
        /// One subscribe (or unsubscribe) request per service type, listing the instruments whose
        /// subscription changes; true when the server accepted every request sent.
        /// </summary>
        private bool SendSubscription(String[] symbols, object[] services, bool subscribe)
        {
            DialogHolder holder = DialogHolder;
            if (holder == null || symbols == null)
                return false;
            int[] serviceList = GetServices(symbols.Length, services);
            // Symbols are grouped by service, so exactly one request is sent per service type.
            Hashtable groups = new Hashtable();
            for (int i = 0; i < symbols.Length; i++)
            {
                if (groups[serviceList[i]] == null)
                    groups[serviceList[i]] = new ArrayList();
                ((ArrayList)groups[serviceList[i]]).Add(symbols[i]);
            }
            bool result = true;
            foreach (DictionaryEntry group in groups)
            {
                String[] groupSymbols = (String[])((ArrayList)group.Value).ToArray(typeof(String));
                int[] groupServices = new int[groupSymbols.Length];
                for (int i = 0; i < groupServices.Length; i++)
                    groupServices[i] = (int)group.Key;
                String ids = GetSymbols(groupSymbols, groupServices, subscribe);
                // A group that changes nothing, or whose symbols are all still pending, sends no
                // request and still counts as success.
                if (ids == null || ids.Length == 0)
                    continue;
                // The request is built from the template, the session id, the instrument id markup
                // and the service type.
                String request = RequestFactoryFX.Instance.GetRequest(subscribe ? RequestFactory.REQUEST_INSTRUMENTGROUP_SUBSCRIBE : RequestFactory.REQUEST_INSTRUMENTGROUP_UNSUBSCRIBE,
                    holder.SessionId, new RequestFactory.Markup(ids), group.Key);
                CallOnMsgSndRcv(MessageType.Request);
                String answer = SendRequest(holder, request, holder.TimeOut);
                CallOnMsgSndRcv(MessageType.Response);
                // One failed group makes the whole result false, but the remaining groups are
                // still sent.
                result &= answer != null && answer.IndexOf("<error") == -1;
            }
            return result;
        }

        public bool Subscribe(String symbol, object[] services)
        {
            return SendSubscription(new String[] { symbol }, services, true);
        }

        public bool Unsubscribe(String symbol, object[] services)
        {
            return SendSubscription(new String[] { symbol }, services, false);
        }

        public bool SubscribeGroup(String[] symbols, object[] services)
        {
            return SendSubscription(symbols, services, true);
        }

        public bool UnSubscribeGroup(String[] symbols, object[] services)
        {
            return SendSubscription(symbols, services, false);
        }

        /// <summary>
        /// The callback runs whether or not the subscription succeeded, and the result is
        /// discarded.
        /// </summary>
        public void BeginSubscribe(String symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                Subscribe(symbol, services);
                if (callBack != null)
                    callBack(symbol, services);
            }), null);
        }

        public void BeginUnsubscribe(String symbol, SubcribeCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                Unsubscribe(symbol, services);
                if (callBack != null)
                    callBack(symbol, services);
            }), null);
        }

        public void BeginSubscribeGroup(String[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                SubscribeGroup(symbols, services);
                if (callBack != null)
                    callBack(symbols, services);
            }), null);
        }

        public void UnBeginSubscribeGroup(String[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                UnSubscribeGroup(symbols, services);
                if (callBack != null)
                    callBack(symbols, services);
            }), null);
        }

        public InstrumentMessage GetInstrumentMessage(String symbol)
        {
            // Gives null for a null symbol or one whose instrument has not arrived.
            return symbol != null ? (InstrumentMessage)instruments[symbol] : null;
        }
        #endregion IQuoteStream

        #region IHistoryStream
        /// <summary>
        /// History of this session through GARRIVIKHistoryStream: its request (or the one
        /// CreateHistoryRequest builds), download and bar records, with this stream's session and
        /// instrument ids.
        /// </summary>
        private class ProcessorHistoryStream : GARRIVIKHistoryStream
        {
            /// <summary>
            /// The processor this history stream reads its session and instrument ids from.
            /// </summary>
            private PFSFXMsgProcessor owner;

            public ProcessorHistoryStream(PFSFXMsgProcessor owner)
            {
                this.owner = owner;
            }

            protected override String CreateHistoryRequest(String symbol, int historyType, int period, int count, ReloadHistoryParams historyParams)
            {
                // The holder is refreshed on every request, so history always uses the owner's
                // current session, which is null after Disconnect.
                DilaogHolder = owner.DialogHolder;
                String request = owner.CreateHistoryRequest(symbol, historyType, period, count, historyParams);
                // The owner's request is used when it builds one, and otherwise the base class
                // builds the default request.
                return request != null ? request : base.CreateHistoryRequest(symbol, historyType, period, count, historyParams);
            }

            protected override String TranslateSymbol(String symbol)
            {
                // History requests name the instrument by the decoder's id. An unknown symbol
                // becomes "-1", the value GetSymbols treats as not yet known.
                return owner.FMsgDecoder.GetIdBySymbol(symbol).ToString();
            }
        }

        public ArrayList GetHistory(String symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
        {
            // Both history calls delegate to the nested stream created in the constructor.
            return historyStream.GetHistory(symbol, historyType, period, count, from, historyParams);
        }

        public bool BeginGetHistory(String symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
        {
            return historyStream.BeginGetHistory(symbol, historyType, period, count, from, callBack);
        }
        #endregion IHistoryStream
    }
}
