/*
 * Connects to the venue over two FIX 4.2 sessions, one for prices and one for orders, and routes
 * the messages they receive. Connect reads settings from a property table, keeps the logon
 * credentials in fields, builds both sessions through InitTT and waits for logon. toAdmin then
 * writes those credentials into each outgoing Logon, so Connect has to run before any logon.
 * ProcessMessage updates session state on Logon and Logout and passes market data to the
 * per-symbol quote items that Subscribe and Unsubscribe keep in FSubscrItem under the FSessions
 * lock. GetAccounts and RequestPositions send venue-specific requests on the order session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using QuickFix;
using TTVendor;
using QFields=QuickFix.Fields;
using Session = TTVendor.Session;
using Message = QuickFix.Message;

using QBFX42=QuickFix42.MarketDataSnapshotFullRefresh;

using HotSpotFXVendor;


namespace HotspotVendor
{
    /// <summary>
    /// The FIX processor for the venue: a price session and an order session, whose logon
    /// data toAdmin sets from the order-session settings.
    /// </summary>
    public class HotspotMsgProcessor : TTMsgProcessor
    {
        #region Variable
        /// <summary>
        /// Price-session logon id and password. Connect sets them, and toAdmin writes them into
        /// every Logon that is not for the order session.
        /// </summary>
        string FPrLogon;
        string FPrPassword;
        /// <summary>
        /// Order-session sub id. It goes into the order Logon as SenderSubID and into each venue
        /// request as OnBehalfOfSubID, and GetAccounts reports it as the account.
        /// </summary>
        string FOrSenderSub;
        /// <summary>
        /// Order-session logon id and password. toAdmin uses them only for the session flagged as
        /// the order session.
        /// </summary>
        string FOrLogon;
        string FOrPassword;
        List<string> FMMIDs;
        Session FSession;
        #endregion

        #region Constructors

        /// <summary>
        /// VendorServices passes the mode: quote, order or history.
        /// </summary>
        public HotspotMsgProcessor(string name, int mode):base(name, mode)
        {
            FMMIDs = new List<string>();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Returns true only when both sessions are built and logon succeeds before the timeout. On
        /// any failure it stores a message under failReason in parameters and returns false. Each
        /// setting is read as a DynProperty under a fixed key, and a built-in default is used when
        /// the key is absent.
        /// </summary>
        public override bool Connect(Hashtable parameters)
        {
            bool result = false;
            try
            {
                string priceAddress = parameters.ContainsKey("Price") ? (string)((DynProperty)parameters["Price"]).Value : "203.0.113.24:9001";
                string priceTargetId = parameters.ContainsKey("PriceTargetCompId") ? (string)((DynProperty)parameters["PriceTargetCompId"]).Value : "HSFX-FIX-BRIDGE";
                string priceSenderId = parameters.ContainsKey("PriceSenderCompId") ? (string)((DynProperty)parameters["PriceSenderCompId"]).Value : "DATA-FIX-BRAVORO";
                string orderAddress = parameters.ContainsKey("Orders") ? (string)((DynProperty)parameters["Orders"]).Value : "203.0.113.24:8005";
                string orderTargetId = parameters.ContainsKey("OrderTargetCompId") ? (string)((DynProperty)parameters["OrderTargetCompId"]).Value : "FixServer";
                string orderSenderId = parameters.ContainsKey("OrderSenderCompId") ? (string)((DynProperty)parameters["OrderSenderCompId"]).Value : "bravoro";
                FPrLogon = parameters.ContainsKey("PriceLogon") ? (string)((DynProperty)parameters["PriceLogon"]).Value : "bravoro";
                FPrPassword = parameters.ContainsKey("PricePassword") ? (string)((DynProperty)parameters["PricePassword"]).Value : "YOUR_PASSWORD";
                FOrSenderSub = parameters.ContainsKey("OrderSenderSubId") ? (string)((DynProperty)parameters["OrderSenderSubId"]).Value : "pfsoftfix";
                FOrLogon = parameters.ContainsKey("OrdersLogon") ? (string)((DynProperty)parameters["OrdersLogon"]).Value : "pfsoftfix";
                FOrPassword = parameters.ContainsKey("OrdersPassword") ? (string)((DynProperty)parameters["OrdersPassword"]).Value : "YOUR_PASSWORD";

                // Addresses have the form host:port. An address without a colon, or with a
                // non-numeric port, throws here, and the catch turns that into the
                // initialize-failure reason.
                string orderHost = orderAddress.Split(':')[0];
                int orderPort = int.Parse(orderAddress.Split(':')[1]);

                string priceHost = priceAddress.Split(':')[0];
                int pricePort = int.Parse(priceAddress.Split(':')[1]);

                // The final false asks InitTT not to reset sequence numbers.
                result = InitTT(priceSenderId, orderSenderId, priceTargetId, orderTargetId,
                             priceHost, pricePort, orderHost, orderPort, false);
            }
            catch (Exception)
            {
                result = false;
            }

            if (result)
            {
                // Unlike the other settings, timeOut is read as a plain int and not as a
                // DynProperty. The default of 10000 with a step of 250 gives a count of 40.
                int timeOut = parameters.ContainsKey("timeOut") ? (int)parameters["timeOut"]:10000;
                if (SeparateThread.Wait(250, timeOut / 250, WaitForLoginResult))
                {
                    // Transfer starts and OnConnect is raised only when Connected holds after the
                    // wait. Otherwise the reason is taken from a session that is not connected.
                    if (Connected)
                    {
                        StartTranfert();
                        CallOnConnect();
                        return true;
                    }
                    else
                    {
                        string failReason = "Unknown Error.";
                        lock (FSessions)
                        {
                            // When several sessions are down, the one visited last supplies the
                            // reason.
                            foreach (Session aSession in FSessions.Values)
                            {
                                if (!aSession.Connected)
                                {
                                    failReason = aSession.LastLoginError;
                                }
                            }
                        }
                        parameters["failReason"] = failReason;
                        return false;
                    }

                }
                else
                {
                    parameters["failReason"] = "Time out.";
                    return false;
                }
            }
            else
            {
                parameters["failReason"] = "Cannot initialize the API by the given parameters.";
                return false;
            }

        }

        /// <summary>
        /// The first subscribe for a symbol creates its quote item and wires the item's send and
        /// receive events to the base. Later subscribes for the same symbol reuse that item. The
        /// service is always taken from services[0].
        /// </summary>
        public override bool Subscribe(string symbol, Object[] services)
        {
            // Held like ProcessMessage holds it, so the map never changes while a message reads it.
            lock (FSessions)
            {
            QuoteItem item;
            if(!this.FSubscrItem.ContainsKey(symbol))
            {
                item= new HotspotQuoteItem(symbol);
                item.MessageSend += base.QuoteItem_MessageSend;
                item.MessageRecieve += base.QuoteItem_MessageRecieve;
                this.FSubscrItem[symbol] = item;
            }
            int service = (int)services[0];
            this.FSubscrItem[symbol].Subscribe(service);
            
            return true;
            }
        }

        /// <summary>
        /// Returns false for a symbol that has no item. An item whose Count reaches zero is
        /// removed, so a later Subscribe builds a new item, which sends a new request.
        /// </summary>
        public override bool Unsubscribe(string symbol, Object[] services)
        {
            int service = (int)services[0];
            // The lock covers the whole if statement that follows, as in Subscribe.
            lock (FSessions)
            if (FSubscrItem.ContainsKey(symbol))
            {
                
                TTVendor.QuoteItem item = FSubscrItem[symbol];
                item.Unsubscribe(service);
                if (item.Count == 0)
                    FSubscrItem.Remove(symbol);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Dispatches each incoming message by its type. Logon and Logout update the session that
        /// received them. Security definitions, market data, rejections, executions and the types
        /// UAP and UAT go to their handlers. Heartbeat and TestRequest are accepted and nothing is
        /// done.
        /// </summary>
        protected override void ProcessMessage(Session session, Message msg)
        {
            string msgType = msg.getHeader().getString(QFields.Tags.MsgType);
            // In FIX, type 4 is SequenceReset and type 2 is ResendRequest. These and HS4 are
            // dropped before any dispatch.
            if (msgType == "4")
                return;
            if (msgType == "2")
                return;
            if (msgType == "HS4")
                return;

            if (msg is QuickFix42.Logon)
            {
                session.Connected = true;
                session.LastLoginError = "";
            }
            else if (msg is QuickFix42.Logout)
            {
                QuickFix42.Logout lo = (QuickFix42.Logout)msg;
                session.Connected = false;
                session.LastLoginError = lo.isSetField(QFields.Tags.Text) ? lo.getString(QFields.Tags.Text) : "";
                // A refusal for a low sequence number carries the expected number. For example,
                // "MsgSeqNum too low, expecting 120 but received 3" splits on spaces and commas
                // into MsgSeqNum, too, low, expecting, 120 and so on. split[4] is then 120, which
                // is stored as the session's SeqNumber. If the fifth token is not a number, this
                // throws.
                if (session.LastLoginError.StartsWith("MsgSeqNum too low, expecting"))
                {
                    string[] split = session.LastLoginError.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    session.SeqNumber = int.Parse(split[4]);
                }
            }
            else if (msg is QuickFix42.Heartbeat)
            {
            }
            else if (msg is QuickFix42.TestRequest)
            {
            }
            else if (msg is QuickFix42.SecurityDefinition)
            {
                QuickFix42.SecurityDefinition securityDefinition = (QuickFix42.SecurityDefinition)msg;
                // Security definitions are keyed by symbol and security type through the
                // two-argument GetKey. Market data, by contrast, uses the bare symbol.
                string symbol = QuoteItem.GetSymbol(msg);
                string securityType = msg.getString(QFields.Tags.SecurityType); 
                string key = GetKey(symbol, securityType);
                if (FSubscrItem.ContainsKey(key))
                {
                    FSubscrItem[key].newMessage(securityDefinition, FITSContainer);
                }
            }
            else if (msg is QuickFix42.MarketDataIncrementalRefresh || msg is QuickFix42.MarketDataSnapshotFullRefresh)
            {
                // The symbol comes from the message or its first entry group, so each message
                // reaches at most one item. Quotes for symbols with no item are dropped.
                HotSpotFXVendor.Instrument inst = new HotSpotFXVendor.Instrument((QuickFix42.Message)msg);
                string key = GetKey(inst.Name);
                if (FSubscrItem.ContainsKey(key))
                {
                    if (Connected)
                        FSubscrItem[key].newQuote(msg);
                    else
                    {
                        FSubscrItem[key].newQuote(msg);
                    }
                }
            }
            else if (msg is QuickFix42.MarketDataRequestReject || msg is QuickFix42.BusinessMessageReject
                     || msg is QuickFix42.OrderCancelReject)
            {
                string text = msg.isSetField(QFields.Tags.Text) ? ((QuickFix42.Message)msg).getString(QFields.Tags.Text) : "";
                // A rejection whose text is Unknown MDReqID is not shown to the user. Every other
                // text is shown, including an empty one.
                if (text != "Unknown MDReqID")
                {
                    Utils.ShowErrorResponceMessage(text);
                }
            }
            else if (msg is QuickFix42.ExecutionReport)
            {
                // Execution reports go to the base order handling.
                NewOrder((QuickFix42.ExecutionReport)msg);
            }
            else if (msgType == "UAP")
            {
                // UAP messages are handled as positions and UAT messages as gateway status.
                NewPosition((QuickFix42.Message)msg);
            }
            else if (msgType == "UAT")
            {
                ProcessGatewayStatus((Message)(QuickFix42.Message)msg);
            }
        }


        protected override void StartTranfert()
        {
            base.StartTranfert();
        }

        /// <summary>
        /// Sends the HS3 and HS1 requests on the order session and returns the order session's
        /// account at once. Any results arrive later as messages. EndDate is five days back, and HS1 covers the last
        /// three days for EUR/USD only.
        /// </summary>
        protected override System.Collections.ArrayList GetAccounts()
        {
  
            QuickFix42.Message lMsg = new QuickFix42.Message();
            lMsg.getHeader().setString(QFields.Tags.BeginString, "FIX.4.4");
            lMsg.getHeader().setString(QFields.Tags.MsgType, "HS3");
            lMsg.setString(QFields.Tags.OnBehalfOfSubID, FOrSenderSub);
            lMsg.setString(QFields.Tags.EndDate, DateTime.Now.AddDays(-5).ToString("yyyyMMdd"));
         
            // Sent on the order session without waiting for a reply, so the returned list never
            // depends on the answer.
            SendMessage(lMsg, FOrderId);

            ArrayList lReturn = new ArrayList();
            // The account is the order session's sub id, on whose behalf every request goes.
            MIROLIAAccountStatusMessage account = new MIROLIAAccountStatusMessage();
            // AcctType 1 and base currency USD are fixed here and are not taken from any reply.
            account.BstrAccount = FOrSenderSub;
            account.AcctType = 1;
            account.BaseCurrency = "USD";
            lReturn.Add(account);

            lMsg = new QuickFix42.Message();
            lMsg.getHeader().setString(QFields.Tags.BeginString, "FIX.4.4");
            lMsg.getHeader().setString(QFields.Tags.MsgType, "HS1");
            lMsg.setString(QFields.Tags.Symbol, "EUR/USD");
            lMsg.setString(QFields.Tags.OnBehalfOfSubID, FOrSenderSub);
            // StartDate and EndDate use the local clock, formatted as yyyyMMdd.
            lMsg.setString(QFields.Tags.StartDate, DateTime.Now.AddDays(-3).ToString("yyyyMMdd"));
            lMsg.setString(QFields.Tags.EndDate, DateTime.Now.ToString("yyyyMMdd"));
            SendMessage(lMsg, FOrderId);

            return lReturn;
        }

        protected override void RequestGateways()
        {

        }

        /// <summary>
        /// Sends an HS5 request on the order session on behalf of the sub id. The message carries
        /// only the sub id, whatever account is passed.
        /// </summary>
        protected override void RequestPositions(string account)
        {
            QuickFix42.Message lMsg = new QuickFix42.Message();
            lMsg.getHeader().setString(QFields.Tags.BeginString, "FIX.4.4");
            lMsg.getHeader().setString(QFields.Tags.MsgType, "HS5");
            lMsg.setString(QFields.Tags.OnBehalfOfSubID, FOrSenderSub);

            SendMessage(lMsg, FOrderId);

        }

        protected override void RequestOrders()
        {

        }

        /// <summary>
        /// Fills logon credentials only into outgoing Logon messages, and other admin messages pass
        /// through unchanged. The order session gets the order logon, password and SenderSubID. Any
        /// other session, including one not found in FSessions, gets the price logon and password.
        /// </summary>
        public override void toAdmin(QuickFix.Message message, QuickFix.SessionID sessionId)
        {
            Session session=null;
            lock (FSessions)
            {
                if (FSessions.ContainsKey(sessionId))
                    session=FSessions[sessionId];
                if (message is QuickFix42.Logon)
                {
                    if (session!=null && session.IsOrderSession)
                    {
                        message.setField(QFields.Tags.Username, FOrLogon);
                        message.setField(QFields.Tags.Password, FOrPassword);
                        message.setField(QuickFix.Fields.Tags.SenderSubID, FOrSenderSub);
                    }
                    else
                    {
                        message.setField(QFields.Tags.Username, FPrLogon); 
                        message.setField(QFields.Tags.Password, FPrPassword);
                    }
                    // This is set for both sessions, so neither Logon asks the counterparty to
                    // reset sequence numbers.
                    message.setField(141, "N"); // ResetSeqNumFlag
                }
            }
        }

        public override void toApp(QuickFix.Message message, QuickFix.SessionID sessionId)
        {
            base.toApp(message, sessionId);
        }

        /// <summary>
        /// Clears all sessions and creates the price session and the order session, which carries
        /// the account, position and order requests.
        /// </summary>
        protected override bool InitTT(string priceSenderId, string orderSenderId,
                string priceTargetId, string orderTargetId,
                string priceAddress, int pricePort,
                string orderAddress, int orderPort, bool resetSeqNumbs)
        {
            // The lock stops toAdmin and the other users of the map from seeing it half-built.
            // Clear runs first, so a repeated call replaces both sessions. If the order session
            // fails to initialize, the price session stays in the map and false is returned.
            lock (FSessions)
            {
                FSessions.Clear();
                try
                {
                    // The second argument flags the order session. toAdmin reads that flag as
                    // IsOrderSession to choose the credentials.
                    Session session = new Session("FIX.4.2", false);
                    // Init returns the session id. It is the dictionary key that toAdmin looks up,
                    // and FPriceId and FOrderId keep it so requests can be sent to that session.
                    FPriceId = session.Init(priceSenderId, priceTargetId,
                                priceAddress, pricePort, this, "HSFX", resetSeqNumbs);
                    FSessions.Add(FPriceId, session);

                    Session orderSession = new Session("FIX.4.2", true);
                    FOrderId = orderSession.Init(orderSenderId, orderTargetId,
                                orderAddress, orderPort, this, "HSFX", resetSeqNumbs);
                    FSessions.Add(FOrderId, orderSession);

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }

            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Subscriptions and market data are keyed by the bare symbol, so a subscribed symbol
        /// matches the Symbol of an incoming quote directly.
        /// </summary>
        protected string GetKey(string symbol)
        {
            return symbol;
        }

        /// <summary>
        /// The venue knows its instruments by symbol, so a subscribed symbol is its own id.
        /// </summary>
        protected override string GetInstrumentId(string bstrSymbol, string bstrMarket, string[] types)
        {
            // Returns null for a symbol that has no quote item.
            return FSubscrItem.ContainsKey(GetKey(bstrSymbol)) ? GetKey(bstrSymbol) : null;
        }
        #endregion
    }
}
