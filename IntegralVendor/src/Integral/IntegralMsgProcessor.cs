/*
 * Connects a trading terminal to a FIX 4.3 venue over two QuickFIX sessions, one for prices and
 * one for orders, and translates between the terminal's message objects and FIX. Connect reads the
 * settings, InitTT rebuilds both sessions, and toAdmin adds the user and password to each logon.
 * ProcessMessage then marks sessions connected, and Connect checks that state after its wait
 * before starting transfer. Order requests from SubmitOrder, CancelOrder, ReplaceOrder and
 * RequestOrders go to the session stored under FOrderId. Incoming execution reports flow through
 * NewOrder into open-order, remove-order and position messages for listeners. Quantities are
 * multiplied by 1000 on the way out and divided by 1000 on the way in, and reports of working
 * orders are kept by OrderID so that cancels and replaces can read back their ClOrdID.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using com.bravoro.zendetro;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

using QuickFix;
using Utils = com.bravoro.zendetro.util.Utils;

namespace Integral
{
    public class IntegralMsgProcessor : TTVendor.TTMsgProcessor
    {
        /// <summary>
        /// FIX tag numbers used by name below; tags 210, 211, 553 and 554 are written as literals
        /// instead.
        /// </summary>
        private static class Tags
        {
            public const int AvgPx = 6;
            public const int ClOrdID = 11;
            public const int CumQty = 14;
            public const int Currency = 15;
            public const int ExecInst = 18;
            public const int HandlInst = 21;
            public const int MsgType = 35;
            public const int OrderID = 37;
            public const int OrderQty = 38;
            public const int OrdStatus = 39;
            public const int OrdType = 40;
            public const int OrigClOrdID = 41;
            public const int Price = 44;
            public const int SenderSubID = 50;
            public const int Side = 54;
            public const int Symbol = 55;
            public const int Text = 58;
            public const int TimeInForce = 59;
            public const int TransactTime = 60;
            public const int SettlDate = 64;
            public const int MinQty = 110;
            public const int QuoteID = 117;
            public const int SecurityType = 167;
            public const int SessionRejectReason = 373;
            public const int Product = 460;
            public const int MassStatusReqID = 584;
            public const int MassStatusReqType = 585;
        }

        /// <summary>
        /// Set in Connect and written into the header of every outgoing order, cancel, replace and
        /// mass-status request; it is also handed to each IntegralQuoteItem.
        /// </summary>
        protected string FSenderSubId;

        /// <summary>
        /// Sender id of the order session, as Connect passes it to InitTT.
        /// </summary>
        protected string FSenderCompId;

        protected string FUserOrganization = "ALTAVEX"; 
        protected string FProviderList = "VGFX";

        /// <summary>
        /// The container set here holds the instrument type settings and receives this processor as
        /// its stream.
        /// </summary>
        public IntegralMsgProcessor(string name, int mode) : base(name, mode)
        { 
            FITSContainer = new IntegralVendor.IntegralContainer(this);
        }
                        
        public override bool Connect(System.Collections.Hashtable parameters)
        {
           
            bool result = false;

            try
            {
                // User and password must be stored as plain strings. They are set before InitTT
                // because toAdmin reads FUser and FPassword when the logon goes out. The other ids
                // are expected as DynProperty objects; a value of another type makes the cast
                // throw, which the catch below turns into a false result.
                FUser = (string)parameters["user"];
                FPassword = (string)parameters["password"];
                FSenderSubId = parameters.ContainsKey("OrderSenderSubId") ? (((DynProperty)(parameters["OrderSenderSubId"])).Value as string) : "PSCLuser"; 
                
                string orderTargetId = parameters.ContainsKey("OrderTargetCompId") ? (((DynProperty)(parameters["OrderTargetCompId"])).Value as string) : "demo.client.fxgrid.integral.com";

                string priceTargetId = parameters.ContainsKey("PriceTargetCompId") ? (((DynProperty)(parameters["PriceTargetCompId"])).Value as string) : "demo.client.fxgrid.integral.com";

                FSenderCompId = parameters.ContainsKey("OrderSenderCompId") ? (((DynProperty)(parameters["OrderSenderCompId"])).Value as string) : "order.ALTAVEX.dev.example";

                string priceId = parameters.ContainsKey("PriceSenderCompId") ? (((DynProperty)(parameters["PriceSenderCompId"])).Value as string) : "quote.ALTAVEX.dev.example";
                
                string address = parameters.ContainsKey("address") ? (string)parameters["address"] : "203.0.113.10:2509";

                // The address must be host:port. Without a colon the index 1 throws, and a
                // non-numeric port makes int.Parse throw; both are caught and end as false. Both
                // sessions use the same host and port.
                string ipaddress = address.Split(':')[0];
                int port = int.Parse(address.Split(':')[1]);
                
                result = InitTT(priceId, FSenderCompId, priceTargetId, orderTargetId, ipaddress, port, ipaddress, port, true);
            }
            catch (Exception ) { result = false; }

            if (result)
            {
                // SeparateThread.Wait gets an interval of 250 and a count of waitFor / 250, so the
                // default 5000 gives a count of 20 and a timeOut below 250 gives 0. The timeOut
                // value must be a boxed int.
                int waitFor = parameters.ContainsKey("timeOut") ? (int)parameters["timeOut"] : 5000;

                if (SeparateThread.Wait(250, (int)(waitFor / 250), WaitForLoginResult))
                {
                    if (Connected)
                    {
                        // Transfer starts and listeners hear of the connection only after the
                        // login succeeded.
                        StartTranfert();

                        CallOnConnect();

                        return true;
                    }
                    else
                    { 
                        // The error comes from a session that is still not connected, where
                        // ProcessMessage stores the Text of a logout. If several sessions failed,
                        // the one seen last in the dictionary wins; if none is marked
                        // disconnected, the generic text stays.
                        string message = "Unknown Error.";

                        lock (FSessions)
                        {
                            foreach (TTVendor.Session s in FSessions.Values)
                                if (!s.Connected)
                                    message = s.LastLoginError;
                        }

                        // The reason goes back to the caller through the same Hashtable it passed
                        // in.
                        parameters["failReason"] = message;
                       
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
                parameters["failReason"] = "Cannot initialize the TTAPI by the given parameters.";

                return false;
            }
        }

        protected override bool InitTT(string priceSenderId, string orderSenderId, string priceTargetId, string orderTargetId,
            string priceAddress, int pricePort, string orderAddress, int orderPort, bool resetSeqNumbs)
        {
            // Holding FSessions keeps Subscribe, Unsubscribe and the failure scan in Connect from
            // seeing a half-built set. Old sessions are disposed before new ones are made, so each
            // Connect replaces both.
            lock (FSessions)
            {
                foreach (TTVendor.Session session in FSessions.Values)
                    session.Dispose();
                FSessions.Clear();

                try
                {                    
                    TTVendor.Session priceSession = new TTVendor.Session("FIX.4.3", false);

                    // Init returns the id under which the session is stored, and FPriceId and
                    // FOrderId later tell SendMessage which session to use. The price session is
                    // added first, so if the order session throws, only the price session remains
                    // and false is returned.
                    FPriceId = priceSession.Init(priceSenderId, priceTargetId, priceAddress, pricePort, this, "I", resetSeqNumbs);

                    FSessions.Add(FPriceId, priceSession);

                    TTVendor.Session orderSession = new TTVendor.Session("FIX.4.3", true);

                    FOrderId = orderSession.Init(orderSenderId, orderTargetId, orderAddress, orderPort, this, "I", resetSeqNumbs);

                    FSessions.Add(FOrderId, orderSession);

                    return true;
                }
                catch (Exception) { return false; }
            }            
        }

        /// <summary>
        /// Values are strings: most are "0" or "1", the lot limits are numbers, and
        /// FUNCTION_EXTENDED_PERIODS uses "true".
        /// </summary>
        public override void InitRules(RulesSet ruleSet)
        {
            ruleSet.addRule("FUNCTION_MANUAL", "0");
            ruleSet.addRule("FUNCTION_TABLESADMIN", "0");
            ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0");
            ruleSet.addRule("FUNCTION_USERSADMIN", "1");
            ruleSet.addRule("FUNCTION_LOCK", "0");
            ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0");
            ruleSet.addRule("FUNCTION_TRADING", "1");
            ruleSet.addRule("FUNCTION_CHART", "1");
            ruleSet.addRule("FUNCTION_CHAT", "0");
            ruleSet.addRule("FUNCTION_NEWS", "0");
            ruleSet.addRule("FUNCTION_ALERTS", "1");
            ruleSet.addRule("FUNCTION_QUOTES", "1");
            ruleSet.addRule("FUNCTION_BUILDER", "1");
            ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1");
            ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1");
            ruleSet.addRule("VALUE_MINIMALLOT", "1");
            ruleSet.addRule("VALUE_MAXIMUMLOT", "100000");
            ruleSet.addRule("VALUE_LOTSTEP", "1");
            ruleSet.addRule("FUNCTION_REPORT", "0");
            ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0");
            ruleSet.addRule("FUNCTION_BASKET", "1");
            ruleSet.addRule("FUNCTION_LEVEL2", "1");
            ruleSet.addRule("FUNCTION_OPTIONS", "0");
            ruleSet.addRule("FUNCTION_LINKING", "1");
            ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1");
            ruleSet.addRule("FUNCTION_SLTP", "0");
            ruleSet.addRule("FUNCTION_TRAILING_STOP", "0");
            ruleSet.addRule("VALUE_MARKET_RANGE", "1");
            ruleSet.addRule("FUNCTION_FOREX_MODE", "0");
            ruleSet.addRule("FUNCTION_BINDEDORDERS", "0");
            ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true");
            ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0");
            ruleSet.addRule("FUNCTION_VELBEREL", "0");
            ruleSet.addRule("FUNCTION_PRICESADMIN", "0");

            ruleSet.addRule("FUNCTION_FULLACCOUNTSTRING", "0");

            ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "1");

            ruleSet.addRule("FUNCTION_ALL_MARKET_TIF", "1", true);
        }

        /// <summary>
        /// Adds nothing to the base; Connect calls it only after a successful login.
        /// </summary>
        protected override void StartTranfert()
        {
            base.StartTranfert();
        }

        /// <summary>
        /// A single account is reported whose login and customer are the connecting user. Its
        /// account string and PIN are empty, its balance is zero and its base currency is USD.
        /// </summary>
        protected override System.Collections.ArrayList GetAccounts()
        {
            ArrayList arrayList = new ArrayList();
            AccountStatusMessage accountStatusMessage = new AccountStatusMessage();

            accountStatusMessage.Role = 0;
            accountStatusMessage.Status = 1;
            accountStatusMessage.Pin = accountStatusMessage.BstrAccount = "";
            accountStatusMessage.Login = accountStatusMessage.BstrCustomer = FUser;
            accountStatusMessage.ClientType = 5;
            accountStatusMessage.Balance = 0;
            accountStatusMessage.BaseCurrency = "USD";
            arrayList.Add(accountStatusMessage);

            return arrayList;
        }

        /// <summary>
        /// One route named DEFAULT, allowing every order kind these flags offer, is pushed to
        /// listeners; the venue is not asked for gateways.
        /// </summary>
        protected override void RequestGateways()
        {
            RouteMessage arrayList = new RouteMessage();
            arrayList.AllowGTC = true;
            arrayList.AllowIOC = true;
            arrayList.AllowFOC = true;
            arrayList.AllowMarket = true;
            arrayList.AllowPegged = true;
            arrayList.AllowConditional = true;
            arrayList.Name = "DEFAULT";
            arrayList.Exchanges = "DEFAULT";
            NotifyListeners(arrayList);
        }

        /// <summary>
        /// Positions are built from fill reports in NewOrder, so nothing is requested here.
        /// </summary>
        protected override void RequestPositions(string account)
        {
           
        }

        /// <summary>
        /// Asks for the status of orders in bulk on the order session; execution reports that come
        /// back reach NewOrder through ProcessMessage.
        /// </summary>
        protected override void RequestOrders()
        {
            QuickFix43.OrderMassStatusRequest req = new QuickFix43.OrderMassStatusRequest();

            req.getHeader().setString(Tags.SenderSubID, FSenderSubId);

            // The request id comes from the same counter that QuoteItem uses.
            req.setInt(Tags.MassStatusReqID, TTVendor.QuoteItem.GetNextId());
            
            req.setInt(Tags.MassStatusReqType, 7);             
            
            SendMessage(req, FOrderId);
        }

        /// <summary>
        /// Locks are taken in the same order as in Unsubscribe, FSessions then FSubscrItem, so the
        /// two cannot deadlock against each other.
        /// </summary>
        public override bool Subscribe(string symbol, object[] services)
        {
            lock (FSessions)
            lock (FSubscrItem)
            {
                // One quote item exists per symbol and is made on the first subscribe, with its
                // send and receive events wired to this processor. Later calls only add a service
                // to it.
                if (!FSubscrItem.ContainsKey(symbol))
                {
                    TTVendor.QuoteItem instrument = new IntegralQuoteItem(symbol, FSenderSubId);
                    instrument.MessageSend += new TTVendor.MessageSendDelegate(QuoteItem_MessageSend);
                    instrument.MessageRecieve += new TTVendor.MessageRecieveDelegate(QuoteItem_MessageRecieve);
                    FSubscrItem[symbol] = instrument;
                }
                // Only the first entry of services is used. It must be a boxed int, and an empty
                // array throws.
                int serviceId = (int)services[0];

                FSubscrItem[symbol].Subscribe(serviceId);

                return true;
            }
        }

        public override bool Unsubscribe(string symbol, object[] services)
        {            
            lock (FSessions)
            lock (FSubscrItem)
            {                
                int serviceId = (int)services[0];

                if (FSubscrItem.ContainsKey(symbol))
                {
                    TTVendor.QuoteItem t = FSubscrItem[symbol];
                    t.Unsubscribe(serviceId);

                    // The cast holds because Subscribe only stores IntegralQuoteItem. The item is
                    // dropped when its last service is gone, so a later Subscribe builds a fresh
                    // one.
                    if (((IntegralQuoteItem)t).ServiceCount == 0)
                        FSubscrItem.Remove(symbol);                    

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Builds the terminal's view of a working order from an execution report. OrderID serves
        /// as both Token and OrderNumber, which is the key NewOrder stores the report under and
        /// GetRemoveOrderMessage removes by.
        /// </summary>
        protected OpenOrderMessage GetOpenOrderMessage(QuickFix43.ExecutionReport msg)
        {
            OpenOrderMessage oom = new OpenOrderMessage();
            oom.Token = oom.OrderNumber = msg.getString(Tags.OrderID);
            oom.Account = "";

            // A report without OrdType is treated as a market order.
            if (msg.isSetField(Tags.OrdType))
                oom.OrderType = GetOrderType((char)msg.getChar(Tags.OrdType));
            else
                oom.OrderType = (int)EnumOrderType.MARKET;

            oom.Symbol = msg.getString(Tags.Symbol);
            // Side 1 maps to BUY; every other side value maps to SELL.
            oom.BuySell = (msg.getInt(Tags.Side) == 1) ? (int)EnumOrderSide.BUY : (int)EnumOrderSide.SELL;
            // Quantities travel at 1000 times the terminal amount. Dividing turns an OrderQty of
            // 5000 back into 5, which undoes the factor that SubmitOrder applies.
            oom.Quantity = msg.getInt(Tags.OrderQty);
            oom.Quantity /= 1000;
            
            // For stop-limit orders the price field fills StopLimit instead of Price.
            if (msg.isSetField(Tags.Price))
            {
                if (oom.OrderType != (int)EnumOrderType.STOPLIMIT)
                    oom.Price = (float)msg.getDouble(Tags.Price);
                else
                    oom.StopLimit = (float)msg.getDouble(Tags.Price);
            }
            
            oom.SharesFilled = msg.getInt(Tags.CumQty);
            oom.SharesFilled /= 1000;

            if (msg.isSetField(Tags.Text))
                oom.Comment = msg.getString(Tags.Text);

            // TransactTime and AvgPx are read without an isSetField check, so reports are expected
            // to carry them.
            oom.UTCDateTime = (DateTime)msg.getUtcTimeStamp(Tags.TransactTime);
            
            if (msg.isSetField(Tags.TimeInForce))
                oom.TimeInForce = GetTif((char)msg.getChar(Tags.TimeInForce));

            oom.EverageFilledPrice = (float)msg.getDouble(Tags.AvgPx);

            // Every open order is reported as active and replaceable.
            oom.Replaceable = true;
            oom.Active = true;

            return oom;
        }

        /// <summary>
        /// Only Token carries data. It must equal the OrderID that GetOpenOrderMessage uses as Token, so that
        /// the terminal removes the same order.
        /// </summary>
        protected RemoveOrderMessage GetRemoveOrderMessage(QuickFix43.ExecutionReport msg)
        {
            RemoveOrderMessage rom = new RemoveOrderMessage();
            rom.Account = "";
            rom.OrderId = "";
            rom.DialogId = -1;
            rom.Token = msg.getString(Tags.OrderID);

            return rom;
        }

        /// <summary>
        /// Turns a partial or full fill into a position line. Amount is CumQty divided by 1000 and
        /// negated for sells: a sell with CumQty 3000 gives -3, and CloseableShares takes the same
        /// signed value. OpenPrice is the average fill price.
        /// </summary>
        protected PositionMessage GetPositionMessage(QuickFix43.ExecutionReport msg)
        {
            PositionMessage pm = new PositionMessage();
            pm.PositionId = "";
            
            pm.OpenOrderId = msg.getString(Tags.OrderID);
            
            pm.OpenTime = (DateTime)msg.getUtcTimeStamp(Tags.TransactTime);

            pm.OpenPrice = (float)msg.getDouble(Tags.AvgPx);
            
            pm.Account = "";

            pm.Symbol = msg.getString(Tags.Symbol);
            
            pm.OperationType = (msg.getInt(Tags.Side) == 1) ? (int)EnumOrderSide.BUY : (int)EnumOrderSide.SELL;
            
            pm.Amount = msg.getInt(Tags.CumQty);
            pm.Amount /= 1000;

            if (pm.OperationType == (int)EnumOrderSide.SELL)
                pm.Amount = -pm.Amount;
            
            if (msg.isSetField(Tags.Text))
                pm.Comment = msg.getString(Tags.Text);

            pm.CloseableShares = pm.Amount;
            
            return pm;
        }
        
        /// <summary>
        /// Dispatches an execution report on OrdStatus; a report without it, or with a status not
        /// listed here, changes nothing. Orders that stay working (new, partially filled, replaced)
        /// are stored and republished, while filled, cancelled and expired ones are removed by
        /// OrderID.
        /// </summary>
        protected void NewOrder(QuickFix43.ExecutionReport msg)
        {
            if (msg.isSetField(Tags.OrdStatus))
            {
                char status = (char)msg.getChar(Tags.OrdStatus);

                if (status == '0')//New
                {
                    OpenOrderMessage oom = GetOpenOrderMessage(msg);

                    // The raw report is kept under OrderID; CancelOrder and ReplaceOrder read its
                    // ClOrdID, Side and Symbol back through GetOrder.
                    AddOrder(oom.OrderNumber, msg);

                    NotifyListeners(oom);
                }                
                else if (status == '1')//Partially filled
                {
                    OpenOrderMessage oom = GetOpenOrderMessage(msg);

                    AddOrder(oom.OrderNumber, msg);

                    NotifyListeners(oom);

                    // A partial fill both updates the order and publishes a position for the
                    // cumulative quantity filled so far.
                    PositionMessage pm = GetPositionMessage(msg);

                    pm = AddPosition(pm, true);

                    NotifyListeners(pm);
                }
                else if (status == '2')//Filled
                {
                    // The order is removed before the position is published, so listeners see the
                    // order disappear first.
                    RemoveOrderMessage rom = GetRemoveOrderMessage(msg);

                    RemoveOrder(rom.Token);

                    NotifyListeners(rom);

                    PositionMessage pm = GetPositionMessage(msg);

                    pm = AddPosition(pm, true);
                    
                    NotifyListeners(pm);
                }
                else if (status == '4')//Cancelled
                {
                    RemoveOrderMessage rom = GetRemoveOrderMessage(msg);

                    RemoveOrder(rom.Token);

                    NotifyListeners(rom);
                }
                else if (status == '5')//Replaced
                {
                    OpenOrderMessage oom = GetOpenOrderMessage(msg);

                    AddOrder(oom.OrderNumber, msg);

                    NotifyListeners(oom);
                }                
                else if (status == '8')//Rejected
                {
                    // Rejections reach the user only when they carry Text, and the text "No
                    // working orders" is not shown.
                    if (msg.isSetField(Tags.Text))
                    {
                        string text = msg.getString(Tags.Text);
                        if (text != "No working orders")
                            Utils.ShowErrorResponceMessage(text);
                    }
                }
                else if (status == 'C')//Expired
                {
                    RemoveOrderMessage rom = GetRemoveOrderMessage(msg);
                    
                    RemoveOrder(rom.Token);

                    NotifyListeners(rom);
                }
            }
        }
                             
        /// <summary>
        /// Builds a NewOrderSingle from the terminal's parameter table and sends it on the order
        /// session. Values read with a plain cast must be boxed as exactly that type, for example
        /// dPrice as double, or unboxing throws. lVolume goes through Convert.ToInt32 and so
        /// accepts any numeric type. The method returns true once the message is handed to
        /// SendMessage, without waiting for an answer.
        /// </summary>
        protected override bool SubmitOrder(Hashtable paramsTable, ref string error)
        {
            string bstrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";

            if (paramsTable.ContainsKey("pAcc"))
            {
                com.bravoro.zendetro.cache.Account acc = paramsTable["pAcc"] as com.bravoro.zendetro.cache.Account;
                 
                if (acc != null)
                {
                    string fullAcc = acc.FullAccString;
                }
                else
                { string err = paramsTable["pAcc"].ToString(); }
            }

            int lBuySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : 0;

            // A negative volume is made positive, and a missing one defaults to 1.
            int lQuantity = paramsTable.ContainsKey("lVolume") ? Math.Abs(Convert.ToInt32(paramsTable["lVolume"])) : 1;

            double dPrice = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0;

            double dStopPrice = paramsTable.ContainsKey("dStopPrice") ? (double)paramsTable["dStopPrice"] : 0;

            int lTif = paramsTable.ContainsKey("lTif") ? (int)paramsTable["lTif"] : 0;

            int lOrdType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : 0;

            string bstrMarket = paramsTable.ContainsKey("bstrMarket") ? (string)paramsTable["bstrMarket"] : "";

            double dStrikePrice = paramsTable.ContainsKey("dStrikePrice") ? (double)paramsTable["dStrikePrice"] : 0;
            int lExpMonth = paramsTable.ContainsKey("lExpMonth") ? (int)paramsTable["lExpMonth"] : 0;
            int lExpYear = paramsTable.ContainsKey("lExpYear") ? (int)paramsTable["lExpYear"] : 0;
            int lCondType = paramsTable.ContainsKey("lCondType") ? (int)paramsTable["lCondType"] : 0;

            int marketRange = paramsTable.ContainsKey("marketRange") ? (int)paramsTable["marketRange"] : -1;


            QuickFix43.NewOrderSingle req = new QuickFix43.NewOrderSingle();

            req.getHeader().setString(Tags.SenderSubID, FSenderSubId);

            // ClOrdID is a new local id; CancelOrder later recovers it from the stored execution
            // report to fill OrigClOrdID.
            string orderId = GetOrderId().ToString();
            
            req.setString(Tags.ClOrdID, orderId);
            
            req.setString(Tags.SecurityType, "FOR");
            
            req.setUtcTimeStamp(Tags.SettlDate, DateTime.UtcNow);

            req.setString(Tags.Symbol, bstrSymbol);
            req.setInt(Tags.Product, 4);
            
            // Any lBuySell other than BUY is sent as side 2.
            char side = (lBuySell == (int)EnumOrderSide.BUY) ? '1' : '2';
            
            req.setChar(Tags.Side, (sbyte)side);

            req.setUtcTimeStamp(Tags.TransactTime, DateTime.UtcNow);

            // Zero is raised to one, then scaled: lVolume -3 becomes 3 and is sent as OrderQty
            // 3000.
            if (lQuantity == 0)
                lQuantity = 1;

            lQuantity *= 1000;

            req.setInt(Tags.OrderQty, lQuantity);

            req.setString(Tags.MinQty, "0");

            // Only MARKET maps to 1; every other terminal order type, stop types included, is sent
            // as 2.
            string type = lOrdType == (int)EnumOrderType.MARKET ? "1" : "2";
            
            req.setString(Tags.OrdType, type);

            // Tag 210 carries the same scaled quantity as OrderQty.
            req.setInt(210, lQuantity);

            // Tag 211 is added only when the caller gave a marketRange; the default of -1 leaves
            // it out.
            if (marketRange >= 0)
                req.setInt(211, marketRange);

            char timeInForce = GetTif(lTif);

            req.setChar(Tags.TimeInForce, (sbyte)timeInForce);

            req.setString(Tags.ExecInst, "B");
      
            // Price is always sent, as 0 when dPrice is absent.
            req.setDouble(Tags.Price, dPrice);

            // Currency is the part after the slash, so "EUR/JPY" gives JPY. With no slash, or with
            // a slash at the end as in "EUR/", it stays USD.
            string cur = "USD"; 
            
            int i = bstrSymbol.IndexOf("/");
            if (i >= 0 && i < bstrSymbol.Length - 1)
                cur = bstrSymbol.Substring(i + 1);

            req.setString(Tags.Currency, cur);


            req.setString(Tags.HandlInst, "1");

            req.setString(Tags.QuoteID, "");

            SendMessage(req, FOrderId);
            
            return true;
		}

        /// <summary>
        /// Cancels one order by id, or, when orderId is null, every id in parameters["ids"] by
        /// calling itself. Those nested calls re-enter the lock on this, which Monitor allows.
        /// Their returned strings are discarded, so the batch form answers accepted with an empty
        /// order-id even when some ids were unknown.
        /// </summary>
        public override string CancelOrder(object orderId, System.Collections.Hashtable parameters)
        {
            lock(this)
            {
                if (orderId != null)
                {
                    QuickFix43.OrderCancelRequest req = new QuickFix43.OrderCancelRequest();

                    req.getHeader().setString(Tags.SenderSubID, FSenderSubId);

                    req.setInt(Tags.Product, 4);

                    // A new ClOrdID is taken before the lookup, so an id is used up even when the
                    // order is not found.
                    string reqId = GetOrderId().ToString();

                    req.setString(Tags.ClOrdID, reqId);

                    req.setUtcTimeStamp(Tags.TransactTime, DateTime.UtcNow);

                    // The id must be an OrderID stored by NewOrder. The stored report supplies the
                    // original ClOrdID, side and symbol for the cancel; if none is found, nothing
                    // is sent.
                    QuickFix43.ExecutionReport orderMsg = (QuickFix43.ExecutionReport)GetOrder(orderId.ToString());

                    if (orderMsg != null)
                    {
                        req.setString(Tags.OrigClOrdID, orderMsg.getString(Tags.ClOrdID));

                        req.setString(Tags.Side, orderMsg.getString(Tags.Side));

                        req.setString(Tags.Symbol, orderMsg.getString(Tags.Symbol));
                    }
                    else
                        return string.Format("<error code=\"0\">{0}</error>", "Cannot find order with id=\"" + orderId + "\"");

                    SendMessage(req, FOrderId);
                }
                else if (parameters.ContainsKey("ids"))
                {
                    string[] orderToCancelIds = (string[])parameters["ids"];
                    for (int i = 0; i < orderToCancelIds.Length; i++)
                        CancelOrder(orderToCancelIds[i], parameters);
                }
                else
                    return string.Format("<error code=\"0\">{0}</error>", "Cannot find id for order");
            }

            return string.Format("<accepted><order-id>{0}</order-id></accepted>", (orderId != null) ? orderId : "");
        }

        /// <summary>
        /// Sends an OrderCancelReplaceRequest in which symbol, side, price, type and time in force
        /// come from the caller, not from the stored report. Quantity is read from lQuantity,
        /// whereas SubmitOrder uses lVolume; it is made positive and multiplied by 1000, and unlike
        /// SubmitOrder a 0 is not raised to 1. The answer echoes token rather than the new ClOrdID.
        /// </summary>
        public override string ReplaceOrder(object token, Hashtable paramsTable)
        {
            string bstrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";

            int lQuantity = paramsTable.ContainsKey("lQuantity") ? Math.Abs(Convert.ToInt32(paramsTable["lQuantity"])) : 1;

            int lOrdType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : 0;
            int lTif = paramsTable.ContainsKey("lTif") ? (int)paramsTable["lTif"] : 0;
            lQuantity *= 1000;

            if (paramsTable.ContainsKey("pAcc"))
            {
                com.bravoro.zendetro.cache.Account acc = paramsTable["pAcc"] as com.bravoro.zendetro.cache.Account;
                if (acc != null)
                {
                    string fullAcc = acc.FullAccString;
                }
                else
                { string err = paramsTable["pAcc"].ToString(); }
            }

            int lBuySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : 0;

            double dPrice = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0;
           
            double dStopPrice = paramsTable.ContainsKey("dStopPrice") ? (double)paramsTable["dStopPrice"] : 0;

            QuickFix43.OrderCancelReplaceRequest req = new QuickFix43.OrderCancelReplaceRequest();

            req.getHeader().setString(Tags.SenderSubID, FSenderSubId);

            req.setString(Tags.ExecInst, "B");
            
            req.setString(Tags.SecurityType, "FOR");
            
            req.setUtcTimeStamp(Tags.SettlDate, DateTime.UtcNow);

            req.setDouble(Tags.Price, dPrice);
            
            req.setInt(Tags.Product, 4);

            // If no report is stored for token, the token itself is sent as OrigClOrdID.
            QuickFix43.ExecutionReport orderMsg = (QuickFix43.ExecutionReport)GetOrder(token.ToString());
        
            if (orderMsg != null)
            {
                req.setString(Tags.OrigClOrdID, orderMsg.getString(Tags.ClOrdID));
            }
            else
            {
                req.setString(Tags.OrigClOrdID, token.ToString());
            }
            
            string orderId = GetOrderId().ToString();
            
            req.setString(Tags.ClOrdID, orderId);

            req.setString(Tags.MinQty, "0");
            
            req.setString(Tags.Symbol, bstrSymbol);
            
            char side = (lBuySell == (int)EnumOrderSide.BUY) ? '1' : '2';
            
            req.setChar(Tags.Side, (sbyte)side);
            
            req.setUtcTimeStamp(Tags.TransactTime, DateTime.UtcNow);
            
            req.setInt(Tags.OrderQty, lQuantity);

            req.setField(Tags.MinQty, "0");

            string type = lOrdType == (int)EnumOrderType.MARKET ? "1" : "2";

            req.setString(Tags.OrdType, type);

            string cur = "USD";

            int i = bstrSymbol.IndexOf("/");
            if (i >= 0 && i < bstrSymbol.Length - 1)
                cur = bstrSymbol.Substring(i + 1);

            req.setString(Tags.Currency, cur);
            req.setString(Tags.HandlInst, "1");

            char timeInForce = GetTif(lTif);

            req.setChar(Tags.TimeInForce, (sbyte)timeInForce);

            req.setInt(210, lQuantity);

            SendMessage(req, FOrderId);

            return string.Format("<accepted><order-id>{0}</order-id></accepted>", token);
        }

        /// <summary>
        /// Routes an incoming message by its header MsgType and updates the given session on logon
        /// and logout.
        /// </summary>
        protected override void ProcessMessage(TTVendor.Session session, QuickFix.Message msg)
        {
            string type = msg.getHeader().getField(Tags.MsgType);

            // A logon marks the session connected and clears its stored error; Connect checks this
            // state after its wait.
            if (type == "A")
            {
                session.Connected = true;
                session.LastLoginError = "";
            }
            else if (type == "5")
            {
                // A logout marks the session disconnected and keeps its Text, which Connect
                // reports as failReason.
                session.Connected = false;   
                session.LastLoginError = msg.isSetField(Tags.Text) ? msg.getString(Tags.Text) : "";
            }
            else if (type == "0")//Heartbeat
            {

            }
            else if (type == "1")//Test request
            {

            }
            else if (type == "W")//Market data snapshot
            {                  
                // Quotes for symbols that nobody subscribed to are dropped.
                string symbol = msg.getString(Tags.Symbol);             
                if (FSubscrItem.ContainsKey(symbol))
                    FSubscrItem[symbol].newQuote(msg);          
            }
            else if (type == "8")//Execution report
            {
                // The cast expects FIX 4.3 message classes, which matches the FIX.4.3 sessions
                // built in InitTT.
                NewOrder((QuickFix43.ExecutionReport)msg);
            }            
            else if (type == "3" ||
                type == "Y" || 
                type == "9" ||
                type == "j")
            {
                // Rejects are shown to the user: Text comes first, and otherwise the
                // SessionRejectReason code is turned into words for 0 to 17. Any other code is
                // shown as its number, and a message with neither field shows an empty string.
                string text = "";
                
                if (msg.isSetField(Tags.Text))
                    text = msg.getString(Tags.Text);
                else if (msg.isSetField(Tags.SessionRejectReason))
                {
                    text = msg.getString(Tags.SessionRejectReason);

                    if (text == "0")
                        text = "Invalid tag number";
                    else if (text == "1")
                        text = "Required tag missing";
                    else if (text == "2")
                        text = "Tag not defined for this message type";
                    else if (text == "3")
                        text = "Undefined Tag";
                    else if (text == "4")
                        text = "Tag specified without a value";
                    else if (text == "5")
                        text = "Value is incorrect (out of range) for this tag";
                    else if (text == "6")
                        text = "Incorrect data format for value";
                    else if (text == "7")
                        text = "Decryption problem";
                    else if (text == "8")
                        text = "Signature problem";
                    else if (text == "9")
                        text = "CompID problem";
                    else if (text == "10")
                        text = "SendingTime accuracy problem";
                    else if (text == "11")
                        text = "Invalid MsgType";
                    else if (text == "12")
                        text = "XML Validation error";
                    else if (text == "13")
                        text = "Tag appears more than once";
                    else if (text == "14")
                        text = "Tag specified out of required order";
                    else if (text == "15")
                        text = "Repeating group fields out of order";
                    else if (text == "16")
                        text = "Incorrect NumInGroup count for repeating group";
                    else if (text == "17")
                        text = "Non \"data\" value includes field delimiter";
                }
                            
                Utils.ShowErrorResponceMessage(text);
            }
            else
                Utils.log("UNKNOWN MESSAGE: " + msg.ToString());
        }

        /// <summary>
        /// Runs for every outgoing admin message and counts it as outgoing traffic. On a logon it
        /// adds FUser and FPassword as tags 553 and 554, so Connect must set them before InitTT
        /// starts the sessions.
        /// </summary>
        public override void toAdmin(QuickFix.Message message, SessionID sessionID)
        {
            CallOnMsgSndRcv(MessageType.OUT);

            string type = message.getHeader().getField(35);

            if (type == "A")
            {
                message.setField(553, FUser);
                message.setField(554, FPassword);
            }
        }
    }
}
