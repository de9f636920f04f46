/*
 * Builds order, cancel, replace and close requests as Hashtables of named fields and passes them
 * to the order stream owned by the BaseDataCache. Each send is reported through the quote listener
 * controller's SendEventMessage. Most operations come in two forms: a blocking one that returns
 * the stream's response text, and a Begin-style one that takes an OrderStreamCallback. Their send
 * paths read OrderStream once into a local and check Connected before sending. New orders flow
 * from SubmitOrder through CreateOrderData into SendOrderData or SubmitOrderData; the legacy Open*
 * wrappers first validate the strategy with ValidateTradeMode and resolve the account by id. Bulk
 * and MQL4-style methods ask the data cache or ProcessAccount for matching positions, orders or
 * accounts and repeat the single-item call for each.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using PTLRuntime.PTLSystem;

namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// Contains methods for open and close orders.
    /// </summary>
    public class OrderExecutor
    {
        #region Error codes

        /// <summary>
        /// Error texts that are handed to callbacks or returned in place of a server response.
        /// ClosePositionsWorker compares results with SEND_ORDER_NOCONNECTION by string equality,
        /// so changing this text also changes how that result is recognised.
        /// </summary>
        private static readonly string SEND_ORDER_NOCONNECTION = "Not connected";
        private static readonly string SEND_ORDER_INVALIDTRADEMODE = "Operation forbidden";
        private static readonly string SEND_ORDER_INVALIDPARAMS = "Invalid params";

        #endregion Error codes

        #region Market open constants

        /// <summary>
        /// Values for the type argument of OpenOrderLimit and OpenOrderMarket. Each value selects a
        /// different OrderType in their switch, and any other value is answered with
        /// SEND_ORDER_INVALIDPARAMS and a false return.
        /// </summary>
        public const int ORDER_BASE = 0;
        public const int ORDER_ONOPEN = 1;
        public const int ORDER_ONCLOSE = 2;
        public const int ORDER_TTO = 3;

        #endregion Market open constants

        #region Order type codes

        /// <summary>
        /// CreateOrderData rewrites TRAILING_CLOSE_TYPE to CLOSE_LIMIT_TYPE and moves the price
        /// into TrailingStop. CLOSE_STOP_TYPE or CLOSE_LIMIT_TYPE is chosen as the order type of
        /// stop-loss and take-profit child orders in SetSLAndOrTP and OpenBalanceOrderTP.
        /// </summary>
        private const int CLOSE_STOP_TYPE = 10071;
        private const int CLOSE_LIMIT_TYPE = 10072;
        private const int TRAILING_CLOSE_TYPE = 10075;

        #endregion Order type codes

        /// <summary>
        /// Supplies the order stream, accounts, positions, orders and instruments used throughout.
        /// The setter can replace it at run time, and because OrderStream reads through it on every
        /// access, a replacement takes effect on the next send.
        /// </summary>
        private BaseDataCache _baseDataCache;
        public BaseDataCache DataCache
        {
            get { return _baseDataCache; }
            set { _baseDataCache = value; }
        }

        /// <summary>
        /// Receives the send and disconnection event messages and supplies last quotes for the
        /// market-priced paths. It can also be replaced through QuoteController; every send path
        /// dereferences it, so it must not be null when a send is made.
        /// </summary>
        private IQuoteListenerController _vendorController;
        public IQuoteListenerController QuoteController
        {
            get { return _vendorController; }
            set { _vendorController = value; }
        }

        /// <summary>
        /// Not cached: every read goes back to the data cache. This is why each send path copies it
        /// into a local once and runs both the Connected check and the send call on that single
        /// object.
        /// </summary>
        public IOrderStream OrderStream
        {
            get
            {
                return _baseDataCache.OrderStream;
            }
        }

        /// <summary>
        /// Both arguments must be non-null before any send method runs: OrderStream dereferences
        /// the cache, and every send path calls the controller to report its event, including the
        /// disconnected branches.
        /// </summary>
        public OrderExecutor(BaseDataCache dataCache, IQuoteListenerController quoteController)
        {
            _baseDataCache = dataCache;
            _vendorController = quoteController;
        }

        /// <summary>
        /// Generate a readable dump of the message.
        /// </summary>
        /// <param name="pTable">message.</param>
        /// <returns>readable dump.</returns>
        private static string DumpTable(Hashtable pTable)
        {
            // Concatenates every key and value in the Hashtable's enumeration order, which
            // Hashtable does not define, so two dumps of equal tables may list fields differently.
            // A null value prints as empty text; e.g. a table with symbol X and a null comment
            // dumps as {symbol=X; comment=; } in some order.
            string s = "{";
            foreach (DictionaryEntry entry in pTable)
            {
                s = s + entry.Key + "=" + entry.Value + "; ";
            }
            return s + "}";
        }

        #region Closing of positions

        /// <summary>
        /// Closes a position on the position's account.
        /// </summary>
        /// <returns>true if successfully sent a request for closing of a position,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool ClosePosition(Hashtable pTable, OrderStreamCallback callBack)
        {
            // On a connected stream the return value is whatever BeginClosePosition reports, and
            // the outcome arrives later through callBack. On the disconnected branch callBack is
            // invoked synchronously on the caller's thread before false is returned, so it must be
            // non-null here.
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                // The event carries the full dumped table and is sent before the close request
                // starts, so the log entry exists whatever the stream then does with the request.
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.CloseOrderSend, DumpTable(pTable));
                return OrderStreamCopy.BeginClosePosition(pTable, callBack);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Closes a position on the position's account.
        /// </summary>
        /// <returns>true if the request for position closure is sent,<br/>
        /// error code if there is no connection to the platform server.</returns>
        public string ClosePosition(Hashtable pTable)
        {
            // Blocking variant: the caller gets either the stream's response text or
            // SEND_ORDER_NOCONNECTION. The two can be told apart only by comparing the returned
            // string with that constant.
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.CloseOrderSend, DumpTable(pTable));
                return OrderStreamCopy.ClosePosition(pTable);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                return SEND_ORDER_NOCONNECTION;
            }
        }

        /// <summary>
        /// Closes all closable positions of the account for the symbol.
        /// </summary>
        /// <param name="qty">if greater than zero, the quantity to close for each position.</param>
        /// <returns>true if there were positions to close.</returns>
        public bool ClosePosition(Account account, string symbol, double qty, string posId, OrderStreamCallback callBack)
        {
            // The cache returns one table per closable position for this account and symbol. Each
            // table is modified in place and sent through the callback overload, so callBack may
            // fire once per position.
            ArrayList closablePos = _baseDataCache.GetClosablePositions(account, symbol);
            foreach (Hashtable pos in closablePos)
            {
                // A qty of zero or less leaves each position's lQuantity as the cache put it. A
                // positive qty is applied to every position alike; e.g. qty 2.5 with positions of
                // 10 and 1 sends 2.5 for both.
                if (qty > 0.0D)
                    pos["lQuantity"] = qty;
                // manualDate is forced to 0 on every table before sending. CloseOrder sets the
                // same value for ticket-based closes.
                pos["manualDate"] = 0L;
                ClosePosition(pos, callBack);
            }
            // True means only that positions were found and close requests started. The
            // per-position results returned by ClosePosition are discarded, so success or failure
            // is visible only through callBack.
            return closablePos.Count > 0;
        }

        /// <summary>
        /// Closes the listed positions and reports the number of closed ones.
        /// </summary>
        /// <param name="state">array of the positions list and the callback.</param>
        private void ClosePositionsWorker(object state)
        {
            // state must be an object array holding the positions ArrayList first and the callback
            // second. Any other shape throws an InvalidCastException, or an index error, on the
            // thread running this worker.
            object[] args = (object[])state;
            ArrayList positions = (ArrayList)args[0];
            OrderStreamCallback callBack = (OrderStreamCallback)args[1];
            int closed = 0;
            if (positions != null)
            {
                foreach (Hashtable pos in positions)
                {
                    // Uses the blocking overload, so positions are closed one after another, each
                    // waiting for its response before the next starts.
                    string result = ClosePosition(pos);
                    // Any non-null response other than the no-connection text counts as closed, so
                    // a server rejection is counted too. E.g. with three positions and a
                    // connection lost after the first, the callback receives "closed 1".
                    if (result != null && result != SEND_ORDER_NOCONNECTION)
                        closed++;
                }
            }
            if (callBack != null)
                callBack("closed " + closed);
        }

        /// <summary>
        /// Closes all positions matching the identifiers on a separate thread.
        /// </summary>
        public void CloseAllPositionsAsync(List<string> id, OrderStreamCallback callBack)
        {
            // Packs the identifier list and callback into an object array in the order
            // CloseAllPositionsWorker unpacks them. The caller returns at once and learns the
            // outcome only through callBack.
            WaitCallback worker = new WaitCallback(CloseAllPositionsWorker);
            SeparateThread.QueueUserWorkItem(worker, new object[] { id, callBack });
        }

        private void CloseAllPositionsWorker(object state)
        {
            // Returns silently when state is not an object array. No callback is made in that
            // case, so the caller is never told.
            if (!(state is object[]))
            {
                return;
            }
            List<string> id;
            OrderStreamCallback callBack;
            // The catch covers both wrong element types and an array too short to hold two items;
            // either leaves the request dropped without notice.
            try
            {
                id = (List<string>)((object[])state)[0];
                callBack = (OrderStreamCallback)((object[])state)[1];
            }
            catch
            {
                return;
            }
            // Runs the paced loop of CloseAllPositions here, so its sleeps delay this worker
            // thread and not the thread that called CloseAllPositionsAsync.
            CloseAllPositions(id, callBack);
        }

        /// <summary>
        /// Closes all position matching parameters setting.
        /// </summary>
        /// <param name="id">orders ids (as "#id"),<br/>
        /// magic (as "?magic" or "@?i")?magic,<br/>
        /// comments (as "$comment"),<br/>
        /// tags (as "^comment"),<br/>
        /// comment (ID/MagicNumber combination "id/magic"),<br/>
        /// tag ({link.userdata#XXX#YYY#ZZZ} only)<br/>
        /// will be searched through orders' "comment" and "tag" tags (if "order-network-type" tag present, must has value of "Metatrader5") and compared to identifier part of a<br/>
        /// (id, magic as combination (such as in OrderComment() function)).<br/>
        /// </param>
        public bool CloseAllPositions(List<string> id, OrderStreamCallback callBack)
        {
            // Positions are fetched from the cache before the connection check, so the query runs
            // even when nothing will be sent.
            ArrayList closablePos = _baseDataCache.GetClosablePositions(id);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                if (closablePos != null)
                {
                    // Every position in the batch receives the same comment, listing all of the
                    // batch's posIds. E.g. positions 12 and 15 both carry "Close All Positions:
                    // 12;15;".
                    string comment = "Close All Positions: ";
                    foreach (Hashtable pos in closablePos)
                    {
                        comment += pos["posId"] + ";";
                    }
                    // Pacing: after each close the loop sleeps 100 ms, adds 1000 ms after every
                    // third close and 2000 ms more after every tenth. The thirtieth close
                    // therefore waits 100 + 1000 + 2000 = 3100 ms, and ten positions take about
                    // 1000 + 3000 + 2000 = 6000 ms of sleep in total.
                    int count = 0;
                    foreach (Hashtable pos in closablePos)
                    {
                        pos["comment"] = comment;
                        ClosePosition(pos, callBack);
                        count++;
                        Thread.Sleep(100);
                        if (count % 3 == 0)
                            Thread.Sleep(1000);
                        if (count % 10 == 0)
                            Thread.Sleep(2000);
                    }
                }
                // Returns true once connected, even when the cache returned null and nothing was
                // closed. The individual results arrive only through callBack.
                return true;
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                if (callBack != null)
                    callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Cancels all orders matching the identifiers.
        /// </summary>
        public bool CancelAllOrders(List<string> id, OrderStreamCallback callBack)
        {
            // Each order's posId is stringified and used as the order id, and the order's own
            // table is passed along. CancelOrder then lets CheckOrderData inspect that table's
            // account and symbol entries. A table without posId throws on ToString.
            ArrayList closableOrders = _baseDataCache.GetClosableOrders(id);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                if (closableOrders != null)
                {
                    foreach (Hashtable order in closableOrders)
                    {
                        string orderId = order["posId"].ToString();
                        CancelOrder(orderId, order, callBack);
                    }
                }
                return true;
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                if (callBack != null)
                    callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Closes all position matching parameters setting.
        /// </summary>
        /// <param name="symbol">if specified, non-empty and has a value other than null - positions' Symbol must match that<br/>
        /// if not specified, empty or set to the value of null - symbol won't be checked when searching through positions</param>
        /// <param name="operations">if specified as a combination of values from PositionSide - positions' BuySell must match that</param>
        /// <param name="account">if not specified or is null - account won't be checked when searching through positions;<br/>
        /// if specified (not null) - position's AccountID must match AccountID</param>
        public bool CloseAllPositions(Account account, string symbol, int operations, OrderStreamCallback callBack)
        {
            // Uses the same comment stamping as the identifier-based overload but without pacing.
            // All close requests are started back to back on the calling thread.
            ArrayList closablePos = _baseDataCache.GetClosablePositions(account, symbol, operations);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                if (closablePos != null)
                {
                    string comment = "Close All Positions: ";
                    foreach (Hashtable pos in closablePos)
                    {
                        comment += pos["posId"] + ";";
                    }
                    foreach (Hashtable pos in closablePos)
                    {
                        pos["comment"] = comment;
                        ClosePosition(pos, callBack);
                    }
                }
                return true;
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                if (callBack != null)
                    callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Closes all position matching parameters setting.
        /// </summary>
        /// <param name="symbol">if specified, non-empty and has a value other than null - positions' Symbol must match that<br/>
        /// if not specified, empty or set to the value of null - symbol won't be checked when searching through positions</param>
        /// <param name="operations">if specified as a combination of values from PositionSide - positions' BuySell must match that</param>
        /// <param name="account">if not specified or is null - account won't be checked when searching through positions;<br/>
        /// if specified (not null) - position's AccountID must match AccountID</param>
        /// <returns>true if the request for position closure is sent,<br/>
        /// error code if there is no connection to the platform server.</returns>
        public string CloseAllPositions(Account account, string symbol, int operations)
        {
            // Returns only the response for the last position sent; earlier responses are
            // overwritten. An empty string is returned when the cache gives null or no positions.
            // There is no connection check of its own: each ClosePosition call makes that check
            // and reports a disconnection separately.
            string result = "";
            ArrayList closablePos = _baseDataCache.GetClosablePositions(account, symbol, operations);
            if (closablePos != null)
            {
                foreach (Hashtable pos in closablePos)
                {
                    result = ClosePosition(pos);
                }
            }
            return result;
        }

        #endregion

        #region Replacement of orders

        private Hashtable CreateOrderTable(object orderId, string symbol, double quantity, double lDisplayQty, int lOrdType, int lTif, double dPrice, double dStopLimit, string bstrBoundTo, Account account, int lBuySell, long openTime, string vendorName, string fromName)
        {
            // Builds the fields of a replace request. orderId is not stored in the table; the
            // callers pass it to the stream's ReplaceOrder as a separate argument.
            Hashtable pTable = new Hashtable();
            pTable["bstrSymbol"] = symbol;
            // The new quantity is stored under lQuantity, the key the close tables also use,
            // whereas CreateOrderData stores new-order size under lVolume.
            pTable["lQuantity"] = quantity;
            pTable["lDisplayQty"] = lDisplayQty;
            pTable["lOrdType"] = lOrdType;
            pTable["lTif"] = lTif;
            pTable["dPrice"] = dPrice;
            pTable["dStopLimit"] = dStopLimit;
            pTable["bstrBoundTo"] = bstrBoundTo;
            pTable["pAcc"] = account;
            pTable["lBuySell"] = lBuySell;
            pTable["openTime"] = openTime;
            pTable["vendorName"] = vendorName;
            pTable["fromName"] = fromName;
            return pTable;
        }

        /// <summary>
        /// Replaces an order.
        /// </summary>
        /// <returns>server response if the request for replacing of an order was sent,<br/>
        /// error code if there is no connection to the platform server.</returns>
        public string ReplaceOrder(object orderId, string symbol, double quantity, double lDisplayQty, int lOrdType, int lTif, double dPrice, double dStopLimit, string bstrBoundTo, Account account, int lBuySell, long openTime, string vendorName, string fromName)
        {
            // On the disconnected branch this overload returns SEND_ORDER_NOCONNECTION without
            // sending an OrderStreamDisconnected event, unlike the callback overload below.
            Hashtable pTable = this.CreateOrderTable(orderId, symbol, quantity, lDisplayQty, lOrdType, lTif, dPrice, dStopLimit, bstrBoundTo, account, lBuySell, openTime, vendorName, fromName);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.ReplaceOrderSend, DumpTable(pTable));
                return OrderStreamCopy.ReplaceOrder(orderId, pTable);
            }
            else
            {
                return SEND_ORDER_NOCONNECTION;
            }
        }

        /// <summary>
        /// Replaces an order.
        /// </summary>
        /// <returns>true if successfully sent a request for replacing of an order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool ReplaceOrder(object orderId, string symbol, double quantity, double lDisplayQty, int lOrdType, int lTif, double dPrice, double dStopLimit, string bstrBoundTo, Account account, int lBuySell, long openTime, string vendorName, string fromName, OrderStreamCallback callBack)
        {
            // BeginReplaceOrder's own return value is not used: true is returned whenever the
            // stream was connected. The actual outcome is known only through callBack.
            Hashtable pTable = this.CreateOrderTable(orderId, symbol, quantity, lDisplayQty, lOrdType, lTif, dPrice, dStopLimit, bstrBoundTo, account, lBuySell, openTime, vendorName, fromName);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.ReplaceOrderSend, DumpTable(pTable));
                OrderStreamCopy.BeginReplaceOrder(orderId, pTable, callBack);
                return true;
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                if (callBack != null)
                    callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        #endregion Replacement of orders

        #region Canceling of orders

        /// <summary>
        /// Adds an ids array to pTable holding the order numbers the cache has for the table's
        /// account, narrowed to its symbol when one is set. A table with no account entry, or an
        /// account whose FullAccString is empty, is left unchanged. E.g. account A with no symbol
        /// yields all of A's order numbers; with symbol X, only A's orders on X.
        /// </summary>
        private void CheckOrderData(Hashtable pTable)
        {
            // When the account key is present, its value must be a non-null Account, because
            // FullAccString is read from it directly.
            string accountID = pTable.ContainsKey("account") ? ((Account)pTable["account"]).FullAccString : "";
            // A symbol key that holds null gives null, not an empty string, so the
            // account-and-symbol query runs with a null entry in the symbols array.
            string symbol = pTable.ContainsKey("symbol") ? (string)pTable["symbol"] : "";
            if (accountID == "")
            {
                return;
            }
            string[] accIDs = new string[] {accountID};
            string[] symbols = new string[] { symbol };
            // Both queries take arrays, so one account and one symbol are wrapped as
            // single-element arrays.
            List<OpenOrderMessage> orders = (symbol == "") ? DataCache.GetOrdersByAccount(accIDs) : DataCache.GetOrdersByAccountAndSymbol(accIDs, symbols);
            string[] ids = new string[orders.Count];
            for (int i = 0; i < orders.Count; i++)
            {
                ids[i] = orders[i].OrderNumber;
            }
            pTable["ids"] = ids;
        }

        /// <summary>
        /// Cancels an order by order identificator or cancel orders by account or symbol.
        /// </summary>
        /// <param name="orderId">order identificator. If null or empty, method use account and symbol parameters for orders including.
        /// To identificate certainty order use context menu in the Orders panel.
        /// String contains string of int identificator of order in platform basis hostile env. or digital string identificator in N set. </param>
        /// <param name="pTable">account and symbol parameters may be used if orderId is null or empty.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool CancelOrder(object orderId, Hashtable pTable, OrderStreamCallback callBack)
        {
            // CheckOrderData runs before sending, so the derived ids list appears both in the
            // dumped event text and in the table given to BeginCancelOrder. When orderId is null,
            // the request carries only the table's account, symbol and ids.
            this.CheckOrderData(pTable);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.RemoveOrderSend, DumpTable(pTable));
                return OrderStreamCopy.BeginCancelOrder(orderId, pTable, callBack);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                // Unlike ClosePosition and SubmitOrderData, this path tolerates a null callBack.
                if (callBack != null)
                    callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Cancels an order by order identificator and symbol of order or cancel orders by symbol.
        /// </summary>
        /// <param name="account">the account on which order is.
        /// Set null value if you want order including regardless of account parameter.</param>
        /// <param name="symbol">the symbol of order.
        /// Set null value if you want order including regardless of symbol parameter.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool CancelOrderBySymbol(Account account, string symbol, OrderStreamCallback callBack)
        {
            // Always passes a null order id, so the cancellation rests on the account and symbol
            // entries and on the ids list that CheckOrderData derives from them. The account key
            // is always written, so account must be non-null for CheckOrderData.
            Hashtable pTable = new Hashtable();
            pTable["account"] = account;
            pTable["symbol"] = symbol;
            return CancelOrder(null, pTable, callBack);
        }

        /// <summary>
        /// Cancels an order by order identificator and account on which order is or cancel orders by account.
        /// </summary>
        /// <param name="account">the account on which order is.
        /// Set null value if you want order including regardless of account parameter.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool CancelOrderByAccount(Account account, OrderStreamCallback callBack)
        {
            // Same as the symbol variant but without a symbol key, so CheckOrderData collects
            // every order of the account.
            Hashtable pTable = new Hashtable();
            pTable["account"] = account;
            return CancelOrder(null, pTable, callBack);
        }

        /// <summary>
        /// Cancels an order by order identificator.
        /// </summary>
        /// <param name="orderId">order identificator. To identificate certainty order use context menu in the Orders panel.</param>
        /// <param name="orderSymbol">the symbol of order. May be null.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public bool CancelOrder(object orderId, string orderSymbol, OrderStreamCallback callBack)
        {
            // No account entry is stored, so CheckOrderData leaves the table without an ids list.
            // The request carries just the order id and the symbol, which may be null.
            Hashtable pTable = new Hashtable();
            pTable["symbol"] = orderSymbol;
            return CancelOrder(orderId, pTable, callBack);
        }

        /// <summary>
        /// Cancels an order by order identificator and symbol of order or cancel orders by symbol.
        /// </summary>
        /// <param name="orderId">order identificator.  If null or empty, method use account and symbol parameters for orders including.
        /// To identificate certainty order use context menu in the Orders panel.
        /// String contains string of int identificator of order in platform basis hostile env. or digital string identificator in N set. </param>
        /// <param name="pTable">account and symbol parameters may be used if orderId is null or empty.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public string CancelOrder(object orderId, Hashtable pTable)
        {
            // Blocking counterpart of the callback overload. It returns the stream's response, or
            // SEND_ORDER_NOCONNECTION after reporting the disconnection.
            this.CheckOrderData(pTable);
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.RemoveOrderSend, DumpTable(pTable));
                return OrderStreamCopy.CancelOrder(orderId, pTable);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                return SEND_ORDER_NOCONNECTION;
            }
        }

        /// <summary>
        /// Cancels an order by order identificator and symbol of order or cancel orders by symbol.
        /// </summary>
        /// <param name="account">the account on which order is.
        /// Set null value if you want order including regardless of account parameter.</param>
        /// <param name="symbol">the symbol of order.
        /// Set null value if you want order including regardless of symbol parameter.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public string CancelOrderBySymbol(Account account, string symbol, string vendorName)
        {
            // vendorName goes into the table and so into the request; the callback overloads never
            // set it.
            Hashtable pTable = new Hashtable();
            pTable["account"] = account;
            pTable["symbol"] = symbol;
            pTable["vendorName"] = vendorName;
            return CancelOrder(null, pTable);
        }

        /// <summary>
        /// Cancels an order by order identificator and account on which order is or cancel orders by account.
        /// </summary>
        /// <param name="account">the account on which order is.
        /// Set null value if you want order including regardless of account parameter.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public string CancelOrderByAccount(Account account, string vendorName)
        {
            // Account-wide blocking cancel. The account key is always present here, so account
            // must be non-null.
            Hashtable pTable = new Hashtable();
            pTable["account"] = account;
            pTable["vendorName"] = vendorName;
            return CancelOrder(null, pTable);
        }

        /// <summary>
        /// Cancels an order by order identificator.
        /// </summary>
        /// <param name="orderId">order identificator. To identificate certainty order use context menu in the Orders panel.</param>
        /// <param name="orderSymbol">the symbol of order. May be null.</param>
        /// <returns>true if successfully sent a request for canceling of order,<br/>
        /// false otherwise (when no connection to platform server).</returns>
        public string CancelOrder(object orderId, string orderSymbol, string vendorName)
        {
            // Single-order blocking cancel by id. No account key is written, so no ids list is
            // derived.
            Hashtable pTable = new Hashtable();
            pTable["symbol"] = orderSymbol;
            pTable["vendorName"] = vendorName;
            return CancelOrder(orderId, pTable);
        }
        #endregion Canceling of orders


        #region Order submitting

        private Hashtable CreateOrderData(string m_sSymbol, int m_lBuySell, double m_lQty, double m_dPrice, double m_dStopPrice, int m_lTif, int m_lOrdType, int m_lQtyShow,
             Account m_sAccount, string m_sRoute, string m_sPref, double m_dPriceOther, double m_dPriceOther2, long m_timeActivate, long m_timeExpired, int m_lExpMonth,
             int m_lExpYear, int m_lExpDay, double m_dStrikePrice, int m_lCondType, int m_lPriceVsSpeed, string comment, string fromName, string boundTo, double slOffset, double tpOffset, double trOffset, int mrktRange, int orderGroupID)
        {
            // Maps the SubmitOrder parameters onto request fields. Capacity is fixed to agency and
            // volume type to base units for every order built here.
            Hashtable orderData = new Hashtable();
            orderData["lBuySell"] = m_lBuySell;
            orderData["lVolume"] = (double) m_lQty;
            orderData["bstrSymbol"] = m_sSymbol;
            orderData["dPrice"] = (double) m_dPrice;
            orderData["dStopPrice"] = (double) m_dStopPrice;
            orderData["lTif"] = m_lTif;
            orderData["lCapacity"] = Capacity.CT_AGENCY;
            orderData["lOrdType"] = m_lOrdType;
            orderData["lVolType"] = VolumeType.VCT_BASEUNIT;
            orderData["lDisplayQty"] = m_lQtyShow;
            orderData["pAcc"] = m_sAccount;
            orderData["bstrMarket"] = m_sRoute;
            orderData["bstrPrefMMID"] = m_sPref;
            orderData["dPriceOther"] = (double) m_dPriceOther;
            orderData["dPriceOther2"] = (double) m_dPriceOther2;
            // Only the activation time goes through Utils.getJavaTime; the expiry time is stored
            // exactly as passed, without that conversion.
            orderData["timeActivate"] = Utils.getJavaTime(m_timeActivate);
            orderData["timeExpire"] = m_timeExpired;
            orderData["lExpMonth"] = m_lExpMonth;
            orderData["lExpYear"] = m_lExpYear;
            orderData["lExpDay"] = m_lExpDay;
            orderData["dStrikePrice"] = (double) m_dStrikePrice;
            orderData["lCondType"] = m_lCondType;
            orderData["lPriceVsSpeed"] = m_lPriceVsSpeed;
            orderData["bstrBoundTo"] = boundTo;
			orderData["comment"] = comment;
            // Only an empty fromName is replaced with the account user's Pin; a null one stays
            // null. E.g. "" with a known user becomes the Pin, null stays null, and "x" stays "x".
            if (String.IsNullOrEmpty(fromName) && m_sAccount != null && m_sAccount.User != null && fromName != null)
                fromName = m_sAccount.User.Pin;
            orderData["fromName"] = fromName;
            // For market orders with a positive stop-loss or take-profit offset, the current ask
            // (buy) or bid (sell) is stored as lastQuotePrice, or 0 when no instrument or quote is
            // cached. Other orders, including market orders without offsets, get no lastQuotePrice
            // key.
            if (m_lOrdType == OrderType.OT_MARKET)
            {
                if (slOffset > 0.0D || tpOffset > 0.0D)
                {
                    IInstrument instrument = _baseDataCache != null ? _baseDataCache.getInstrumentByName(m_sSymbol) : null;
                    Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
                    if (quote_message != null)
                    {
                        orderData["lastQuotePrice"] = m_lBuySell == Operation.OP_BUY ? (double)quote_message.Ask : (double)quote_message.Bid;
                    }
                    else
                    {
                        orderData["lastQuotePrice"] = 0.0D;
                    }
                }
            }

            // A trailing close is sent as a close-limit order with its price copied into
            // TrailingStop; dPrice still holds the same value.
            if (m_lOrdType == TRAILING_CLOSE_TYPE)
            {
                orderData["TrailingStop"] = m_dPrice;
                orderData["lOrdType"] = CLOSE_LIMIT_TYPE;
            }

            // Unlike CreateDelayedOrderParameters, the offsets are stored as given under slPrice
            // and tpPrice, not converted into absolute prices.
            orderData["slPrice"] = slOffset;
            orderData["tpPrice"] = tpOffset;
            orderData["trOffset"] = trOffset;
            orderData["marketRange"] = mrktRange;
            // -1 means no group, so the key is omitted rather than sent. The string-returning
            // SubmitOrder passes -1.
            if (orderGroupID != -1)
                orderData["orderGroupID"] = orderGroupID;

            return orderData;
        }

        /// <summary>
        /// Shared by the callback-based submit paths. callBack is invoked without a null check when
        /// disconnected, so it must be non-null.
        /// </summary>
        private bool SubmitOrderData(Hashtable pTable, OrderStreamCallback callBack)
        {
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OpenOrderSend, DumpTable(pTable));
                return OrderStreamCopy.BeginPlaceOrder(pTable, callBack);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Blocking counterpart used by the string-returning submit paths. The response is the
        /// stream's text, which SubmitOrder searches for "accepted" and an order-id tag.
        /// </summary>
        private string SendOrderData(Hashtable pTable)
        {
            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OpenOrderSend, DumpTable(pTable));
                return OrderStreamCopy.PlaceOrder(pTable);
            }
            else
            {
                _vendorController.SendEventMessage(_vendorController.VendorName, ReportMessageType.OrderStreamDisconnected);
                return SEND_ORDER_NOCONNECTION;
            }
        }

        /// <summary>
        /// Submits an order.
        /// </summary>
        /// <returns>id of opening order (as string) if successfully sent a request for opening of a position,<br/>
        /// error code if there is no connection to the platform server.</returns>
        public string SubmitOrder(string m_sSymbol, int m_lBuySell, double m_lQty, double m_dPrice, double m_dStopPrice, int m_lTif, int m_lOrdType, int m_lQtyShow,
             Account m_sAccount, string m_sRoute, string m_sPref, double m_dPriceOther, double m_dPriceOther2, long m_timeActivate, long m_timeExpired, int m_lExpMonth,
             int m_lExpYear, int m_lExpDay, double m_dStrikePrice, int m_lCondType, int m_lPriceVsSpeed, string comment, string fromName, string boundTo, double slOffset, double tpOffset, bool hedge, double trOffset, int mrktRange)
        {
            // Passes -1 as the group id, so CreateOrderData omits orderGroupID for every order
            // sent through this overload.
            Hashtable orderData = CreateOrderData(m_sSymbol, m_lBuySell, m_lQty, m_dPrice, m_dStopPrice, m_lTif, m_lOrdType, m_lQtyShow, m_sAccount, m_sRoute,
                m_sPref, m_dPriceOther, m_dPriceOther2, m_timeActivate, m_timeExpired, m_lExpMonth, m_lExpYear, m_lExpDay, m_dStrikePrice, m_lCondType,
                m_lPriceVsSpeed, comment, fromName, boundTo, slOffset, tpOffset, trOffset, mrktRange, -1);
            string res = SendOrderData(orderData);
            // if order was created (in this case type of code must be string)
            if (res != null && res.IndexOf("accepted") != -1 && !hedge && m_lOrdType == OrderType.OT_MARKET)
            {
                // Only an accepted, non-hedged market order reaches this step. The new order-id is
                // read from the response and MutualClose's response replaces the placement
                // response, so the caller then sees the close reply instead of the original one.
                string id = ResponseProcessor.getTagValue(res, "order-id");
                res = MutualClose(m_sSymbol, m_sAccount, id);
            }
            return res;
        }

        /// <summary>
        /// Submits an order with a callback reporting API.
        /// </summary>
        /// <param name="callBack">if specified and is not null, will be called after order confirmation or rejection.</param>
        /// <returns>true if order is being submitted (server communication is started),<br/>
        /// false if it's not (client-side validation is failed, server connection unavailable, etc.).</returns>
        public bool SubmitOrder(string m_sSymbol, int m_lBuySell, double m_lQty, double m_dPrice, double m_dStopPrice, int m_lTif, int m_lOrdType, int m_lQtyShow,
             Account m_sAccount, string m_sRoute, string m_sPref, double m_dPriceOther, double m_dPriceOther2, long m_timeActivate, long m_timeExpired, int m_lExpMonth,
             int m_lExpYear, int m_lExpDay, double m_dStrikePrice, int m_lCondType, int m_lPriceVsSpeed, OrderStreamCallback callBack, string comment, string fromName, string boundTo, double slOffset, double tpOffset, bool hedge, double trOffset, int mrktRange, int orderGroupID)
        {
            // The netting step that the blocking overload performs inline is handed here to
            // SubmitCallbackAdaptor, together with hedge, this executor, the symbol, the account
            // and whether the order is a market order.
            Hashtable orderData = CreateOrderData(m_sSymbol, m_lBuySell, m_lQty, m_dPrice, m_dStopPrice, m_lTif, m_lOrdType, m_lQtyShow, m_sAccount, m_sRoute,
                m_sPref, m_dPriceOther, m_dPriceOther2, m_timeActivate, m_timeExpired, m_lExpMonth, m_lExpYear, m_lExpDay, m_dStrikePrice, m_lCondType,
                m_lPriceVsSpeed, comment, fromName, boundTo, slOffset, tpOffset, trOffset, mrktRange, orderGroupID);
            // Returns SubmitOrderData's result. When disconnected, the adaptor built here is the
            // callback that receives SEND_ORDER_NOCONNECTION.
            return SubmitOrderData(orderData, SubmitCallbackAdaptor.CreateAdaptor(callBack, hedge, this, m_sSymbol, m_sAccount, m_lOrdType == OrderType.OT_MARKET));
        }

        #endregion Order submitting

        /// <summary>
        /// Closes all opposite positions for subbmited order at netting mode of account
        /// </summary>
        /// <param name="symbol">-- instrument name</param>
        /// <param name="account">-- account</param>
        /// <param name="posId">-- last position identifier</param>
        public string MutualClose(string symbol, Account account, string posId)
        {
            // Collects into orderList every position id and order id from the cache that begins
            // with '#', with all '#' characters removed and duplicates skipped, then appends
            // posId. The list goes out as one blocking close request for the symbol and account.
            // E.g. posids {#5, 7}, ordids {#5, #9} and posId 12 give [5, 9, 12].
            string[] posids = new String[0];
            string[] ordids = new String[0];
            DataCache.GetClosablePositionsForSymbol(symbol, account, ref posids, ref ordids);
            Hashtable pTable = new Hashtable();
            ArrayList orderList = new ArrayList();
            pTable["timeOut"] = 50000;
            pTable["symbol"] = symbol;
            pTable["orderList"] = orderList;
            foreach (string id in posids)
            {
                if (id.StartsWith("#"))
                {
                    string idPos = id.Replace("#", "");
                    if (!orderList.Contains(idPos))
                        orderList.Add(idPos);
                }
            }
            foreach (string id in ordids)
            {
                if (id.StartsWith("#"))
                {
                    string idPos = id.Replace("#", "");
                    if (!orderList.Contains(idPos))
                        orderList.Add(idPos);
                }
            }
            // posId is added without the '#' test or stripping, so it must already be a bare id to
            // match the format of the other entries.
            if (!orderList.Contains(posId))
                orderList.Add(posId);
            pTable["account"] = account;
            return ClosePosition(pTable);
        }
        
        /// <summary>
        /// Open market order with callback.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenMarketOrderOption(string symbol, int operation, double amount, double strikePrice, int expMonth, int expYear, int expDay, double price, string route, Account account, int optType, string prefMMID, OrderStreamCallback callBack)
        {
			// Builds the table by hand rather than through CreateOrderData. It has no fromName,
			// comment or boundTo fields, no Utils.getJavaTime conversion, price fixed at 1 and
			// display quantity fixed at 100.
			Hashtable pTable = new Hashtable();
			pTable["lTif"] = TifType.TIF_DAY;
			pTable["bstrMarket"] = route;
			pTable["dStrikePrice"] = strikePrice;
			pTable["pAcc"] = account;
			pTable["lExpMonth"] = expMonth;
			pTable["lOrdType"] = OrderType.OT_MARKET;
			pTable["dPriceOther"] = (double)0;
			pTable["bstrPrefMMID"] = prefMMID;
			pTable["dPrice"] = (double)1;
			pTable["lBuySell"] = operation;
			pTable["lDisplayQty"] = (int)100;
			pTable["bstrSymbol"] = symbol;
			pTable["lVolType"] = VolumeType.VCT_BASEUNIT;
			pTable["lExpYear"] = expYear;
			pTable["lExpDay"] = expDay;
			pTable["timeActivate"] = (long) 0;
			pTable["dStopPrice"] = (double)0;
			pTable["lPriceVsSpeed"] = (int)5;
			pTable["lVolume"] = amount;
			pTable["timeExpire"] = (long) 0;
			pTable["dPriceOther2"] = (double)0;
			pTable["lCapacity"] = Capacity.CT_AGENCY;
			pTable["lCondType"] = optType;
			return SubmitOrderData(pTable, callBack);
        }

        /// <summary>
        /// Open market order.
        /// </summary>
        private Hashtable CreateOrderParameters(string symbol, int operation, double price, double amount, Account account, string route, string prefMMID)
        {
            // Fixed market-order template shared by both OpenMarketOrder overloads: day
            // time-in-force, display quantity 100, price-vs-speed 5, no activation or expiry, and
            // the caller's price under dPrice.
            Hashtable pTable = new Hashtable();
            pTable["lTif"] = TifType.TIF_DAY;
            pTable["bstrMarket"] = route;
            pTable["dStrikePrice"] = (double)0;
            pTable["pAcc"] = account;
            pTable["lExpMonth"] = 0;
            pTable["lOrdType"] = OrderType.OT_MARKET;
            pTable["dPriceOther"] = (double)0;
            pTable["bstrPrefMMID"] = prefMMID;
            pTable["dPrice"] = price;
            pTable["lBuySell"] = operation;
            pTable["lDisplayQty"] = (int)100;
            pTable["bstrSymbol"] = symbol;
            pTable["lVolType"] = VolumeType.VCT_BASEUNIT;
            pTable["lExpYear"] = 0;
            pTable["lExpDay"] = 0;
            pTable["timeActivate"] = (long)0;
            pTable["dStopPrice"] = (double)0;
            pTable["lPriceVsSpeed"] = (int)5;
            pTable["lVolume"] = (double) amount;
            pTable["timeExpire"] = (long)0;
            pTable["dPriceOther2"] = (double)0;
            pTable["lCapacity"] = Capacity.CT_AGENCY;
            pTable["lCondType"] = 0;
            return pTable;
        }

        /// <summary>
        /// Open market order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenMarketOrder(string symbol, int operation, double price, double amount, Account account, string route, string prefMMID, OrderStreamCallback callBack)
        {
            Hashtable pTable = this.CreateOrderParameters( symbol,  operation,  price,  amount, account, route, prefMMID);
            return SubmitOrderData(pTable, callBack);
        }

        /// <summary>
        /// Open market order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public string OpenMarketOrder(string symbol, int operation, double price, double amount, Account account, string route, string prefMMID)
        {
            Hashtable pTable = this.CreateOrderParameters(symbol, operation, price, amount, account, route, prefMMID);
            return SendOrderData(pTable);
        }

        /// <summary>
        /// Open manual order with callback.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenManualOrder(string symbol, int operation, double price, int duration, int orderType, double amount, Account account, string route, string boundOrder, long time,
            string prefMMID, OrderStreamCallback callBack)
        {
            // The stored type is OT_MANUAL. time goes into timeActivate as given, without the
            // Utils.getJavaTime conversion that CreateOrderData applies.
            Hashtable pTable = new Hashtable();
            pTable["lTif"] = duration;
            pTable["bstrMarket"] = route;
            pTable["dStrikePrice"] = (double)0;
            pTable["pAcc"] = account;
            pTable["lExpMonth"] = 0;
            pTable["lOrdType"] = OrderType.OT_MANUAL;
            pTable["dPriceOther"] = (double)0;
            pTable["bstrPrefMMID"] = prefMMID;
            pTable["dPrice"] = price;
            pTable["lBuySell"] = operation;
            pTable["lDisplayQty"] = (int)100;
            pTable["bstrSymbol"] = symbol;
            pTable["lVolType"] = VolumeType.VCT_BASEUNIT;
            pTable["lExpYear"] = 0;
            pTable["lExpDay"] = 0;
            pTable["timeActivate"] = (long)time;
            pTable["dStopPrice"] = (double)0;
            pTable["lPriceVsSpeed"] = (int)5;
            pTable["lVolume"] = (double)amount;
            pTable["timeExpire"] = (long)0;
            pTable["dPriceOther2"] = (double)0;
            pTable["lCapacity"] = Capacity.CT_AGENCY;
            pTable["lCondType"] = 0;
            pTable["bstrBoundTo"] = boundOrder;
			return SubmitOrderData(pTable, callBack);
        }

        private Hashtable CreateDelayedOrderParameters(string symbol, int operation, double price, int duration, int orderType, double amount, Account account, string route, string boundOrder, string prefMMID, double slOffset, double tpOffset, double stopPrice, double trOffset)
        {
            // Unlike CreateOrderData, this converts the take-profit and stop-loss offsets into
            // absolute prices before storing them. A non-positive offset is stored as 0.
            Hashtable pTable = new Hashtable();
			pTable["lTif"] = duration;
            pTable["bstrMarket"] = route;
			pTable["dStrikePrice"] = (double) 0;
            pTable["pAcc"] = account;
			pTable["lExpMonth"] = 0;
            pTable["lOrdType"] = orderType;
            // Take profit lies above entry for buys and below for sells. E.g. a limit buy at
            // 1.2000 with offset 0.0050 gives 1.2050, and a sell gives 1.1950. Market orders
            // measure from the cached ask (buy) or bid (sell) and fall back to 0 when no quote
            // exists.
            if (tpOffset > 0.0)
            {
                if (orderType == OrderType.OT_MARKET)
                {
                    IInstrument instrument = _baseDataCache != null ? _baseDataCache.getInstrumentByName(symbol) : null;
                    Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
                    if (quote_message != null)
                    {
                        tpOffset = operation == Operation.OP_BUY ? quote_message.Ask + tpOffset : quote_message.Bid - tpOffset;
                    }
                    else
                    {
                        tpOffset = 0.0D;
                    }
                }
                else
                {
                    tpOffset = (operation == Operation.OP_BUY) ? (price + tpOffset) : (price - tpOffset);
                }

                // The zero clamp applies to both branches, so a sell offset larger than its
                // reference price stores 0, the same value that means no take profit.
                if (tpOffset < 0.0D)
                {
                    tpOffset = 0.0D;
                }

                pTable["tpPrice"] = tpOffset;
            }
            else
            {
                pTable["tpPrice"] = 0.0D;
            }

            pTable["bstrPrefMMID"] = prefMMID;
			pTable["dPrice"] = price;
			pTable["lBuySell"] = operation;
			pTable["lDisplayQty"] = (int) 100;
			pTable["bstrSymbol"] = symbol;
			pTable["lVolType"] = VolumeType.VCT_BASEUNIT;
			pTable["lExpYear"] = 0;
			pTable["lExpDay"] = 0;
			pTable["timeActivate"] = (long) 0;
			pTable["dStopPrice"] = stopPrice;
            // Stop loss mirrors take profit: below entry for buys and above for sells. E.g. a buy
            // limit at 1.2000 with offset 0.0050 gives 1.1950; market orders apply the same rule
            // to the ask or bid.
            if (slOffset > 0.0D)
            {
                if (orderType == OrderType.OT_MARKET)
                {
                    IInstrument instrument = _baseDataCache != null ? _baseDataCache.getInstrumentByName(symbol) : null;
                    Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
                    if (quote_message != null)
                    {
                        slOffset = operation == Operation.OP_BUY ? quote_message.Ask - slOffset : quote_message.Bid + slOffset;
                    }
                    else
                    {
                        slOffset = 0.0D;
                    }
                }
                else
                {
                    slOffset = (operation == Operation.OP_BUY) ? (price - slOffset) : (price + slOffset);
                    // Here the clamp applies only to the limit-price branch; the market branch
                    // stores whatever the quote arithmetic produced.
                    if (slOffset < 0.0D)
                    {
                        slOffset = 0.0D;
                    }
                }

                pTable["slPrice"] = slOffset;
            }
            else
            {
                pTable["slPrice"] = 0.0D;
            }

			pTable["lPriceVsSpeed"] = (int) 5;
			pTable["lVolume"] = (double) amount;
			pTable["timeExpire"] = (long) 0;
			pTable["dPriceOther2"] = (double) 0;
			pTable["lCapacity"] = Capacity.CT_AGENCY;
			pTable["lCondType"] = 0;
            pTable["bstrBoundTo"] = boundOrder;

            return pTable;
        }
        
        /// <summary>
        /// Open manual order with callback.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenDelayedOrder(string symbol, int operation, double price, int duration, int orderType, double amount, Account account, string route, string boundOrder, string prefMMID, double slOffset, double tpOffset, double stopPrice, OrderStreamCallback callBack)
		{
			// Uses the delayed template, so nonzero slOffset and tpOffset reach the stream as
			// absolute prices. SetSLAndOrTP passes zeros for both and puts its target price in
			// price instead.
			Hashtable pTable = this.CreateDelayedOrderParameters(symbol, operation, price, duration, orderType, amount, account, route, boundOrder, prefMMID, slOffset, tpOffset, stopPrice, 0.0D);
			return SubmitOrderData(pTable, callBack);
        }

        /// <summary>
        /// Open manual order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public string OpenDelayedOrder(string symbol, int operation, double price, int duration, int orderType, double amount, Account account, string route, string boundOrder, string prefMMID, double slOffset, double tpOffset, double stopPrice, double trOffset)
        {
            // Returns the stream's raw response; OpenBalanceOrderTP treats any non-empty text as
            // success.
            Hashtable pTable = this.CreateDelayedOrderParameters(symbol, operation, price, duration, orderType, amount, account, route, boundOrder, prefMMID, slOffset, tpOffset, stopPrice, trOffset);
			return SendOrderData(pTable);
        }

        /// <summary>
        /// Strategy trade mode validation
        /// </summary>
        /// <param name="strat">Strategy with filled Direction and Enabled params</param>
        /// <param name="operation">validated operation type</param>
        /// <returns>
        /// -1 -- Trading not allowed, 0 -- Trading allowed, 1 -- closures only
        /// </returns>
        public int ValidateTradeMode(Strategy strat, int operation)
        {
            // Enabled 0 rejects everything. In a permitted direction, Enabled 1 returns 0 and any
            // other non-zero value returns 1. NoTrading rejects all; BuyOnly permits only OP_BUY;
            // SellOnly permits only OP_SELL; a direction outside those three is allowed only when
            // it equals the enum's default value. Every other combination returns -1. E.g. Enabled
            // 2, BuyOnly, OP_BUY gives 1; Enabled 1, SellOnly, OP_BUY gives -1.
            int enabled = strat.Enabled;
            if (enabled == 0)
            {
                return -1;
            }
            switch (strat.Direction)
            {
                case StrategyTradeKinds.NoTrading:
                    return -1;
                case StrategyTradeKinds.BuyOnly:
                    if (operation == Operation.OP_BUY)
                    {
                        return enabled == 1 ? 0 : 1;
                    }
                    break;
                case StrategyTradeKinds.SellOnly:
                    if (operation == Operation.OP_SELL)
                    {
                        return enabled == 1 ? 0 : 1;
                    }
                    break;
                default:
                    if (strat.Direction == default(StrategyTradeKinds))
                    {
                        return enabled == 1 ? 0 : 1;
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Open order with Limit type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderLimit(Strategy strat, string symbol, int buysell, string account, string route, double qty, double price, int validTo, int type, double stopPrice, double trailOffset, OrderStreamCallback callBack)
        {
            // Forwards with an activation time of 0.
            return OpenOrderLimit(strat, symbol, buysell, account, route, qty, price, validTo, type, stopPrice, trailOffset, 0, callBack);
        }

        /// <summary>
        /// Open order with Limit type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderLimit(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, double price, int validTo, int type, double stopPrice, double trailOffset, long acrivateTime, OrderStreamCallback callBack)
        {
            // The account is resolved before the trade-mode check. A rejection calls callBack with
            // SEND_ORDER_INVALIDTRADEMODE. Callers in this class compare only with -1, so a result
            // of 1 still lets the order through.
            Account account = _baseDataCache.GetAccountById(s_account);
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    callBack(SEND_ORDER_INVALIDTRADEMODE);
                    return false;
                }
            }

            // A stop price alone selects an emulated stop-limit, and a trail offset alone selects
            // an emulated trail stop; both ignore type. When both values are positive, neither
            // branch runs, and the switch on type sends the order with neither value.
            if (stopPrice > 0.0D || trailOffset > 0.0D)
            {
                if (stopPrice > 0.0D && !(trailOffset > 0.0D))
                {
                    // Arguments after the account are, in order: route, an empty preferred MMID,
                    // dPriceOther, dPriceOther2, activation, expiry, expiry month, year and day,
                    // strike, condition type, price-vs-speed -1, callback, strategy comment, null
                    // fromName, bound-to "-1", zero stop-loss and take-profit offsets, hedge true,
                    // zero trail offset, market range -2 and group -1.
                    this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_EMULATED_STOP_LIMIT, 0, account, route, "",
                        trailOffset, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D, -2, -1);
                    // SubmitOrder's result is discarded, so true here means only that a request
                    // was attempted. A failure reaches the caller through callBack.
                    return true;
                }

                if (trailOffset > 0.0D && !(stopPrice > 0.0D))
                {
                    this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_EMULATED_TRAILSTOP, 0, account, route, "",
                        trailOffset, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                }
            }

            switch (type)
            {
                // Only this case forwards acrivateTime; the other market-session variants send 0.
                case ORDER_BASE:
                    this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_LIMIT, 0, account, route, "",
                        0.0D, 0.0D, acrivateTime, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                case ORDER_ONOPEN:
                    this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_OPENFUTURESLIMIT, 0, account, route, "",
                        0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                case ORDER_ONCLOSE:
                    this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_CLOSEFUTURESLIMIT, 0, account, route, "",
                        0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                case ORDER_TTO:
                    this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_TTO_LIMIT, 0, account, route, "",
                        0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                // An unknown type is reported through callBack and sends nothing.
                default:
                    callBack(SEND_ORDER_INVALIDPARAMS);
                    return false;
            }
        }

        /// <summary>
        /// Open order with Market type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderMarket(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo,
            int type, double trailOffset, OrderStreamCallback callBack)
        {
            return OpenOrderMarket(strat, symbol, buysell, account, route, qty, validTo, type, trailOffset, 0, callBack);
        }

        /// <summary>
        /// Open order with Market type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderMarket(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            int type, double trailOffset, long activateTime, OrderStreamCallback callBack)
        {
            // The account is resolved before the trade-mode check, and rejection is reported
            // through callBack as in OpenOrderLimit.
            Account account = _baseDataCache.GetAccountById(s_account);
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    callBack(SEND_ORDER_INVALIDTRADEMODE);
                    return false;
                }
            }

            // The order is priced from the controller's last quote: the ask for buys, the bid for
            // sells. When no quote is available, callBack receives the SEND_ORDER_NOCONNECTION
            // text.
            Quote1Message quoteMessage = _vendorController.GetLastQuote(symbol);
            if (quoteMessage != null)
            {
                double price = (buysell == Operation.OP_BUY) ? quoteMessage.Ask : quoteMessage.Bid;
                // A positive trail offset overrides type and sends an emulated market trail stop.
                if (trailOffset > 0.0D)
                {
                    SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_EMULATED_TRAILSTOP_MARKET, 0, account, route,
                        "", trailOffset, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                    return true;
                }
                switch (type)
                {
                    case ORDER_BASE:
                        // The market variants pass price-vs-speed 5 where the limit variants pass
                        // -1.
                        this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_MARKET, 0, account, route, "",
                            0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, 5, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

						return true;
                    case ORDER_ONOPEN:
                        this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_OPENFUTUREMARKET, 0, account, route, "",
                            0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, 5, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                        return true;
                    case ORDER_ONCLOSE:
                        this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_CLOSEFUTUREMARKET, 0, account, route, "",
                            0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, 5, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

                        return true;
                    case ORDER_TTO:
                        this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_TTO_MARKET, 0, account, route, "",
                            0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, 5, callBack, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                        -2, -1);

						return true;
                    default:
                        callBack(SEND_ORDER_INVALIDPARAMS);
                        return false;
                }
            }
            else
            {
                callBack(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Open order with StopLimit type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopLimit(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo,
            double price, double stopPrice)
        {
            // 0L is a long, so this call binds to the overload with activateTime, not to the one
            // taking a double trailStop.
            return OpenOrderStopLimit(strat, symbol, buysell, account, route, qty, validTo, price, stopPrice, 0L);
        }

        /// <summary>
        /// Open order with StopLimit type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopLimit(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double price, double stopPrice, long activateTime)
        {
            // The trade mode is checked before the account lookup. This overload calls the
            // string-returning SubmitOrder with no callback, so the response is discarded and
            // nothing is reported; hedge is true, so no MutualClose follows.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }
            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_STOPLIMIT, 0, account, route, "",
                0.0D, 0.0D, activateTime, 0, 0, 0, 0, 0.0D, 0, -1, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2);

            return true;
        }

        /// <summary>
        /// Open order with StopLimit type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopLimit(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double price, double stopPrice, double trailStop)
        {
            // Sends OT_OPENFUTURESSTOPLIMIT with trailStop in dPriceOther and no activation time,
            // again through the string-returning SubmitOrder, so its response is discarded.
            Account account = _baseDataCache.GetAccountById(s_account);
			if (strat != null)
			{
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
			}

			this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_OPENFUTURESSTOPLIMIT, 0, account, route, "",
                trailStop, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2);

            return true;
        }
        

        /// <summary>
        /// Open order with StopLimitTTO type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopLimitTTO(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double price, double stopPrice)
        {
            // Sends OT_TTO_STOPLIMIT through the string-returning SubmitOrder; the false return
            // happens only on trade-mode rejection.
            Account account = _baseDataCache.GetAccountById(s_account);
			if (strat != null)
			{
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
			}

			this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_TTO_STOPLIMIT, 0, account, route, "",
                0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2);

            return true;
        }

        /// <summary>
        /// Open order with StopMarket type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopMarket(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo, double stopPrice)
        {
            return OpenOrderStopMarket(strat, symbol, buysell, account, route, qty, validTo, stopPrice, 0);
        }

        /// <summary>
        /// Open order with StopMarket type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopMarket(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo, double stopPrice, long activateTime)
        {
            // Priced from the instrument's cached last quote. With no quote it returns false
            // without any callback. On success the outcome is reported to
            // strat.OrderStreamCallback, since this method takes no callback of its own.
            if (strat != null)
			{
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
			}
            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
            if (quote_message != null)
            {
                double price = buysell == Operation.OP_BUY ? instrument.LastQuote.Ask : instrument.LastQuote.Bid;
                Account account = _baseDataCache.GetAccountById(s_account);
				this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_STOPMARKET, 0, account, route, "",
                    0.0D, 0.0D, activateTime, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                    -2, -1);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Open order with StopTTO type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopTTO(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo, double stopPrice)
        {
            // Also needs a cached quote, but uses the string-returning SubmitOrder, so nothing
            // reports the outcome to the strategy.
            if (strat != null)
			{
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
			}
            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
            if (quote_message != null)
            {
                double price = buysell == Operation.OP_BUY ? instrument.LastQuote.Ask : instrument.LastQuote.Bid;
                Account account = _baseDataCache.GetAccountById(s_account);

                this.SubmitOrder(symbol, buysell, qty, price, stopPrice, validTo, OrderType.OT_TTO_STOP, 0, account, route, "",
                    0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                    -2);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Open order with StopMarket type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStopTrailed(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double limitPrice, double trailOffset)
        {
            // limitPrice is sent as both dPrice and dStopPrice, with trailOffset in dPriceOther.
            // No quote is needed.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, limitPrice, limitPrice, validTo, OrderType.OT_OPENSTOPTRAILED, 0, account, route, "",
                trailOffset, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with ReserveTTO type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderReserveTTO(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double limitPrice, int showQty)
        {
            // showQty becomes lDisplayQty of the OT_TTO_RESERVE order.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, limitPrice, 0.0D, validTo, OrderType.OT_TTO_RESERVE, showQty, account, route, "",
                0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with Hidden type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderReserve(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double limitPrice, double stopPrice, int showQty)
        {
            // Sends OT_RESERVESTOPLIMIT with both limit and stop prices and showQty as the
            // displayed size.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, limitPrice, stopPrice, validTo, OrderType.OT_RESERVESTOPLIMIT, showQty, account, route, "",
                0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1,
                strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with Discret type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderDiscret(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double limitPrice, double discPrice)
        {
            // discPrice is sent in the dPriceOther slot of the discretionary order.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, limitPrice, 0.0D, validTo, OrderType.OT_DISCRETIONARY, 0, account, route, "",
                discPrice, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
             -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with InDiscret type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderDiscret(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            double limitPrice, double discPrice, int showQty)
        {
            // Same as the previous overload, but sends OT_INDISCRETIONARY and carries showQty as
            // the displayed size.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, limitPrice, 0.0D, validTo, OrderType.OT_INDISCRETIONARY, showQty, account, route, "",
                discPrice, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0,
                -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with TrailStop type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderTrailStop(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo, double price,
            double trailOffset)
        {
            // Forwards with an activation time of 0.
            return OpenOrderTrailStop(strat, symbol, buysell, account, route, qty, validTo, price, trailOffset, 0);
        }

        /// <summary>
        /// Open order with TrailStop type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderTrailStop(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo, double price,
            double trailOffset, long activateTime)
        {
            // trailOffset goes into dPriceOther and activateTime into the activation field, which
            // CreateOrderData converts with Utils.getJavaTime.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            Account account = _baseDataCache.GetAccountById(s_account);
            this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_TRAILSTOP, 0, account, route, "", trailOffset, 0.0D,
                activateTime, 0, 0, 0, 0, 0.0D, 0, -1,
                strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

            return true;
        }

        /// <summary>
        /// Open order with Pegged type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderPegged(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo)
        {
            // The price is the cached ask or bid at send time. With no cached quote the method
            // returns false without sending or calling back.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
            if (quote_message != null)
            {
                double price = (buysell == Operation.OP_BUY) ? instrument.LastQuote.Ask : instrument.LastQuote.Bid;
                Account account = _baseDataCache.GetAccountById(s_account);
                this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_PEGGED, 0, account, route, "",
                    0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Open order with Pegged type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderPegged(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, int validTo,
            int showQty)
        {
            // Same quote rule as the other pegged overload; showQty becomes the displayed size of
            // OT_PEGGEDWITHSIZE.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
            if (quote_message != null)
            {
                double price = (buysell == Operation.OP_BUY) ? instrument.LastQuote.Ask : instrument.LastQuote.Bid;
                Account account = _baseDataCache.GetAccountById(s_account);
                this.SubmitOrder(symbol, buysell, qty, price, 0.0D, validTo, OrderType.OT_PEGGEDWITHSIZE, showQty, account, route, "",
                    0.0D, 0.0D, 0, 0, 0, 0, 0, 0.0D, 0, -1, strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Open order with VWAP type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderVWAP(Strategy strat, string symbol, int buysell, string account, string route, double qty,
            bool guarantVWAP)
        {
            // Forwards with zero activation and expiry times.
            return OpenOrderVWAP(strat, symbol, buysell, account, route, qty, guarantVWAP, 0, 0);
        }

        /// <summary>
        /// Open order with VWAP type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderVWAP(Strategy strat, string symbol, int buysell, string s_account, string route, double qty, bool guarantVWAP,
            long activateTime, long expireTime)
        {
            // Time-in-force is fixed at 0 for VWAP, and expireTime is passed into the expiry slot.
            if (strat != null)
            {
                int enabled = ValidateTradeMode(strat, buysell);
                if (enabled == -1)
                {
                    return false;
                }
            }

            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            Quote1Message quote_message = instrument != null ? instrument.LastQuote : null;
            if (quote_message != null)
            {
                double price = (buysell == Operation.OP_BUY) ? instrument.LastQuote.Ask : instrument.LastQuote.Bid;
                Account account = _baseDataCache.GetAccountById(s_account);
                this.SubmitOrder(symbol, buysell, qty, price, 0.0D, 0, OrderType.OT_TTO_VWAP, 0, account, route, "",
                    0.0D, 0.0D, activateTime, expireTime, 0, 0, 0, 0.0D, 0, -1,
                strat.OrderStreamCallback, strat.Comment(), null, "-1", 0.0D, 0.0D, true, 0.0D,
                -2, -1);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Open order with Straddle type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStraddle(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo)
        {
            return false;
        }

        /// <summary>
        /// Open order with Strangle type.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool OpenOrderStrangle(Strategy strat, string symbol, int buysell, string account, string route, double qty, int validTo)
        {
            return false;
        }

        /// <summary>
        /// Sets the stop loss and or take profit for the specified order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        private bool SetSLAndOrTP(Strategy strat, Object id, int command, double stopLoss, double takeProfit, bool delayed)
        {
			Hashtable order = null;
			if (order == null || !order.ContainsKey("Type") || ((String)order["Type"]).Equals("NUL"))
			{
				// Order doesn't exits.
				return false;
			}
			double currentStopLoss = order.ContainsKey("OrderStopLoss") ? (double) order["OrderStopLoss"] : (double) 0;
			double currentTakeProfit = order.ContainsKey("OrderTakeProfit") ? (double) order["OrderTakeProfit"] : (double) 0;
			if (currentStopLoss == stopLoss && currentTakeProfit == takeProfit)
			{
				// The same parameters. Nothing to do.
				return false;
			}
			if (command < 0 && order.ContainsKey("OrderType"))
			{
				// Even command codes map to OP_BUY and odd ones to OP_SELL, the same parity rule
				// OpenMQL4Order uses.
				command = ((int) order["OrderType"] % 2 == 0) ? Operation.OP_BUY : Operation.OP_SELL;
			}
			Quote1Message lastQuote = _vendorController.GetLastQuote(strat.Symbol);
			// Without a quote the reference price is 0, which decides every stop-versus-limit
			// comparison below.
			float currentBidAsk = lastQuote != null ? (command == Operation.OP_BUY ? lastQuote.Ask : lastQuote.Bid) : (float) 0;
			bool result = true;
			if (stopLoss != currentStopLoss)
			{
				if (currentStopLoss > 0 && order.ContainsKey("SLOrderId"))
				{
					this.CancelOrder(order["SLOrderId"], strat.Symbol, (OrderStreamCallback)null);
					strat.Wait(true);
				}
				if (stopLoss > 0)
				{
					// For a buy, a stop-loss below the current ask becomes a close-stop order, and
					// one at or above it a close-limit; for a sell the comparison is reversed.
					// E.g. a buy with ask 1.2000 and stop-loss 1.1950 gives CLOSE_STOP_TYPE.
					int slPriceType = command == Operation.OP_BUY ? (stopLoss < currentBidAsk ? CLOSE_STOP_TYPE : CLOSE_LIMIT_TYPE) : (stopLoss > currentBidAsk ? CLOSE_STOP_TYPE : CLOSE_LIMIT_TYPE);
					// The protective order takes the opposite side and zero quantity and is bound
					// to the parent through id. && short-circuits, so once result is false no
					// further child order is sent.
					result = result && OpenDelayedOrder(strat.Symbol, GetMQLOppOperation(command), stopLoss, -1, slPriceType, (double) 0, strat.AccountValue, strat.Route, id.ToString(), "", (double) 0, (double) 0, (double) 0, strat.OrderStreamCallback);
					if (takeProfit > 0)
					{
						strat.Wait(true);
					}
				}
			}
			if (takeProfit != currentTakeProfit)
			{
				if (currentTakeProfit > 0 && order.ContainsKey("TPOrderId"))
				{
					this.CancelOrder(order["TPOrderId"], strat.Symbol, (OrderStreamCallback)null);
					strat.Wait(true);
				}
				if (takeProfit > 0)
				{
					// Take profit mirrors the stop-loss rule: for a buy, a target above the ask is
					// a close-limit and otherwise a close-stop; for a sell the test is reversed.
					int tpPriceType = command == Operation.OP_BUY ? (takeProfit > currentBidAsk ? CLOSE_LIMIT_TYPE : CLOSE_STOP_TYPE) : (takeProfit < currentBidAsk ? CLOSE_LIMIT_TYPE : CLOSE_STOP_TYPE);
					result = result && OpenDelayedOrder(strat.Symbol, GetMQLOppOperation(command), takeProfit, -1, tpPriceType, (double) 0, strat.AccountValue, strat.Route, id.ToString(), "", (double) 0, (double) 0, (double) 0, strat.OrderStreamCallback);
				}
			}
			if (delayed)
			{
				strat.Wait(true);
			}
			return result;
        }

        /// <summary>
        /// OP_BUY becomes OP_SELL, and every other value, including unexpected codes, becomes
        /// OP_BUY.
        /// </summary>
        private int GetMQLOppOperation(int operation)
        {
            return operation == Operation.OP_BUY ? Operation.OP_SELL : Operation.OP_BUY;
        }

        /// <summary>
        /// Opens a new market or pending order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public int OpenMQL4Order(Strategy strat, string symbol, int command, double volume, double price, int slippage, double stoploss, double takeprofit, string comment, int magic, long expiration, string account, string route, string attachTo, OrderStreamCallback callBack)
        {
            // Commands 0 and 1 are market orders. Any other command below 6, negatives included,
            // is sent as a GTC limit order, with parity choosing the side. Commands of 6 and above
            // send nothing and return -1.
            bool orderLaunched = false;
            int operation = command % 2 == 0 ? Operation.OP_BUY : Operation.OP_SELL;
            Account _account = DataCache.GetAccountById(account);
            if (command == 0 || command == 1)
            {
                orderLaunched = OpenMarketOrder(symbol, operation, price, volume, _account, route, String.Empty, callBack);
            }
            else if (command < 6)
            {
                orderLaunched = OpenDelayedOrder(symbol, operation, price, TifType.TIF_GTC, OrderType.OT_LIMIT, volume, _account, route, attachTo, String.Empty, (double)0, (double)0, 0.0, callBack);
            }
            if (!orderLaunched)
            {
                return -1;
            }
            // Calls strat.Wait before reading the new order number through ParseResponce. A -1
            // there returns -1 at once, skipping ResetBusy and the stop-loss and take-profit step.
            strat.Wait();
            int order = strat.ParseResponce();
            if (order == -1)
            {
                return -1;
            }
            strat.ResetBusy();
            // Applies stop-loss and take-profit with delayed false, so SetSLAndOrTP adds no final
            // wait.
            bool result = SetSLAndOrTP(strat, order, operation, stoploss, takeprofit, false);

            // When attachTo names an order, that cached order is replaced with its bound-to field
            // set to the new order number, and its other fields copied from the cache. The order
            // must be found by getOrderById for this to work.
            if (attachTo != null && !attachTo.Equals("")
             && !attachTo.Equals("-1"))
            {
                var o = DataCache.getOrderById(attachTo);
                ReplaceOrder(o.OrderNumber, o.Symbol, o.Amount, o.DisplayQuantity, o.OrderType, o.TimeInForce, o.Price, o.StopLimit, order.ToString(), o.Account, o.BuySell, o.UTCDateTime.ToLocalTime().Ticks, "", "");
            }

            Hashtable pos = new Hashtable();
            IInstrument instrument = _baseDataCache.getInstrumentByName(symbol);
            // The expiration is converted to a DateTime, and when a quote exists the quote's cTime
            // tick count is added to it.
            long cancelTimeLong = PTLRuntime.PTLSystem.Convert.TimeToDateTime(expiration).Ticks;
            if (instrument != null && instrument.LastQuote != null)
                cancelTimeLong += instrument.LastQuote.cTime.Ticks;
            DateTime cancelTime = new DateTime(cancelTimeLong);

            pos["cancelTime"] = cancelTime;
            // Post-increment, so the first record gets 0, the next 1, and so on. The counter is
            // static and shared across executor instances.
            pos["Position"] = nextPositionSuffix++;
            pos["OrderComment"] = comment;
            pos["OrderMagicNumber"] = magic;
            pos["OrderExpiration"] = expiration;
            pos["OrderSymbol"] = symbol;
            pos["OrderLots"] = volume;
            pos["OrderType"] = command;
            pos["OrderTicket"] = order;
            pos["OrderStopLoss"] = stoploss;
            pos["OrderTakeProfit"] = takeprofit;
            pos["OrderClosePrice"] = (double) 0;
            pos["OrderCloseTime"] = PTLRuntime.PTLSystem.Convert.TimeToDateTime(0).Ticks;
            pos["OrderComission"] = (double) 0;
            if (instrument != null)
            {
				if (!pos.ContainsKey("OrderOpenPrice"))
				{
					pos["OrderOpenPrice"] = (double) 0;
				}
				if (!pos.ContainsKey("OrderOpenTime") && instrument.LastQuote != null)
				{
					pos["OrderOpenTime"] = instrument.LastQuote.Date.Ticks;
				}
            }
            pos["OrderProfit"] = (double) 0;
            pos["OrdersHistoryTotal"] = 0;
            pos["OrdersTotal"] = 0;
            pos["OrderSwap"] = (double) 0;
            // The strategy callback receives "OK" here only when no stop-loss or take-profit was
            // requested, or when SetSLAndOrTP returned false.
            if ((stoploss <= 0 && takeprofit <= 0) || !result)
            {
                strat.OrderStreamCallback("OK");
            }
            return order;
        }

        /// <summary>
        /// One value is consumed per OpenMQL4Order call that gets past the order-number check,
        /// whichever instance makes it.
        /// </summary>
        private static int nextPositionSuffix = 0;
        /// <summary>
        /// Opens a new market or pending order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public int OpenMQL4Order(Strategy strat, string symbol, int command, double volume, double price, int slippage, double stoploss, double takeprofit, string comment, int magic, long expiration, OrderStreamCallback callBack)
        {
            // Uses the strategy's own account and route, and "-1" for attachTo, which
            // OpenMQL4Order treats as no parent order.
            return OpenMQL4Order(strat, symbol, command, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration,
                strat.Account, strat.Route, "-1", callBack);
        }
        /// <summary>
        /// Closes an open position.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool CloseMQLPosition(Strategy strat, int ticket, double volume, double price, int slippage)
        {
            // The close table is built by the cache from the ticket number, volume, price and
            // slippage. The result goes to strat.OrderStreamCallback, and no event message is sent
            // on either branch.
            Hashtable pTable = DataCache.GetPositionForClose(ticket.ToString(), volume, price, slippage);

            IOrderStream OrderStreamCopy = OrderStream;
            if (OrderStreamCopy != null && OrderStreamCopy.Connected)
            {
                return OrderStreamCopy.BeginClosePosition(pTable, strat.OrderStreamCallback);
            }
            else
            {
                if (strat.OrderStreamCallback != null)
                    strat.OrderStreamCallback(SEND_ORDER_NOCONNECTION);
                return false;
            }
        }

        /// <summary>
        /// Delete a pending order previously placed.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool CancelMQL4Order(Strategy strat, int orderId, OrderStreamCallback callBack)
        {
            return false;
        }

        /// <summary>
        /// Modification of the parameters of the placed pending order. 
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public bool ModifyMQL4Order(Strategy strat, int orderId, double price, double stoploss, double takeprofit, long expiration, OrderStreamCallback callBack)
        {
            Hashtable order = null;
			bool result = true;
			if (order != null && order["Type"].ToString().Equals("POS"))
			{
                result = SetSLAndOrTP(strat, orderId, -1, stoploss, takeprofit, false);
                if (!result && callBack != null)
                    callBack("");
                return result;
			}
            try
            {
                result = SetSLAndOrTP(strat, orderId, -1, stoploss, takeprofit, true);
                
                Account account = strat.AccountValue;
                result = result || ReplaceOrder(orderId, strat.Symbol,
                    (int)order["quantity"],
                    (int)order["lOrdType"],
                    (int)order["lOrdType"],
                    TifType.TIF_GTC,
                    price,
                    (double)order["dStopLimit"],
                    "",
                    account,
                    (int)order["lBuySell"],
                    (long)order["openTime"],
                    "",
                    null,
                    callBack);
            }
            catch (NullReferenceException)
            {
                // The fallback request carries only the new price, under dStopPrice, and reports
                // to the strategy's callback rather than to callBack.
                Hashtable pTable = new Hashtable();
                
                pTable["dStopPrice"] = price;

                IOrderStream OrderStreamCopy = OrderStream;
                return OrderStreamCopy.BeginReplaceOrder(orderId, pTable, strat.OrderStreamCallback);
            }
            if (!result && callBack != null)
                callBack("");
            return result;
        }

        /// <summary>
        /// Opens a new market or pending order.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public void OpenEasyOrder(Strategy strat, string symbol, bool isBuy, int type, string id, double volume, bool isContract, double price, OrderStreamCallback callBack)
        {
            // The command is the side (0 buy, 1 sell) plus 2 × max(type − 2, 0). Types 0 to 2 give
            // market commands 0 or 1, type 3 gives 2 or 3, type 4 gives 4 or 5, and type 5 gives 6
            // or 7, which OpenMQL4Order rejects with -1.
            int command = (isBuy ? 0 : 1) + (Math.Max(type - 2, 0)) * 2;
            OpenMQL4Order(strat, symbol, command, volume, price, 0, 0, 0, id, 0, 0, callBack);
        }

        /// <summary>
        /// Closes an open position.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public void CloseEasyOrder(Strategy strat, string symbol, string fromId, bool isBuy, int type, string id, double volume, bool isContract, double price, OrderStreamCallback callBack)
        {
            // An empty fromId closes every position on the strategy's account and symbol for the
            // given side. Otherwise each position whose comment matches fromId is closed at the
            // given volume and price with zero slippage.
            int operation = isBuy ? Operation.OP_BUY : Operation.OP_SELL;
            if (fromId == "")
            {
                CloseAllPositions(strat.AccountValue, strat.Symbol, operation, callBack);
                return;
            }

            int[] positions = DataCache.GetPositionsByComment(fromId);
            for (int i = 0; i < positions.Length; i++)
            {
                CloseMQLPosition(strat, positions[i], volume, price, 0);
            }
        }

        private String ExtractTicket(string result)
        {
            // Tries the order-id tag, then the token tag, then accepts the whole response if it
            // parses as an int. E.g. a bare "123" returns "123", while text with neither tag that
            // is not a number returns "". This relies on getTagValue returning an empty string for
            // a missing tag.
            if (result == null || result == "")
            {
                return "";
            }
            string ticket = ResponseProcessor.getTagValue(result, "order-id");
            if (ticket == "")
            {
                ticket = ResponseProcessor.getTagValue(result, "token");
            }
            int parsedTicket;
            if (ticket == "" && int.TryParse(result, out parsedTicket))
            {
                ticket = result;
            }
            return ticket;
        }

        private String ExtractError(string buf)
        {
            // Returns the "error code" tag of the response for the strategy's OrderError report.
            string error = ResponseProcessor.getTagValue(buf, "error code");
            return error;
        }

        /// <summary>
        /// Adapter between MQL4 order API and current one.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        internal string SubmitOrder(Strategy strat, string symbol, int command, double volume, double price, double stopPrice, int tif,
			int orderType, string account, string route, long activateTime, string comment, String attachTo, double tpOffset, double slOffset, double trOffset, int mrktRange, int orderGroup, bool hedge)
        {
			// The activation argument is overwritten with 0 before use, so the caller's value does
			// not reach the order.
			activateTime = 0;
            // A null account or strategy returns an empty string without any strategy response.
            if (account == null || strat == null)
            {
                return "";
            }
            // An empty or null comment falls back to the strategy's own comment.
            if (comment == null || comment == "")
            {
                comment = strat.Comment();
            }
            // Market orders are repriced from the controller's last quote, at the ask for buys and
            // the bid for sells. With no quote, the passed price is kept.
            if (orderType == OrderType.OT_MARKET)
            {
                Quote1Message quote = _vendorController.GetLastQuote(symbol);
                if (quote != null)
                {
                    price = (command == Operation.OP_BUY) ? quote.Ask : quote.Bid;
                }
            }

            // account may be a comma-separated list that includes bracketed group names.
            // ProcessAccount expands it, and one order per resolved account is sent, each with the
            // full volume.
            List<AccountInfo> accountInfos = ProcessAccount(account, account, DataCache.ParentMultiCache, DataCache);
            List<string> resultIds = new List<string>(accountInfos.Count);
            string result = "";
            for (int i = 0; i < accountInfos.Count; i++)
            {
                Account _account = DataCache.GetAccountById(accountInfos[i].account);
                double vol = volume;
                // hedge is inverted on the way in: the inner SubmitOrder runs MutualClose for an
                // accepted market order only when this method's hedge is true.
                result = SubmitOrder(symbol, command, vol, price, stopPrice, tif, orderType, 0, _account, route, "", 0, 0, 0, 
                    activateTime, 0, 0, 0, 0, 0, 5, comment, "", attachTo, tpOffset, slOffset, !hedge, trOffset, mrktRange);
                string id = "";
                if (result != null && result != "")
                {
                    // A non-empty response yields a ticket through the order-id tag, the token tag
                    // or a bare integer.
                    id = ExtractTicket(result);
                }
				if (id != "")
				{
					// A non-zero orderGroup archives the ticket as an expert order in that group;
					// otherwise it is archived as a plain order.
					if (orderGroup != 0)
					{
						strat.ArchiveExpertOrder(id, orderGroup);
					}
					else
					{
						strat.ArchiveOrder(id);
					}
					resultIds.Add(id);
				}
            }
            // If any account produced a ticket, the strategy response for all collected ids is
            // returned, even when other accounts failed. Otherwise the error code of the last
            // response is reported as OrderError and "-1" is returned.
            if (resultIds.Count > 0)
            {
                return strat.Response(resultIds);
            }
            String error = ExtractError(result);
			strat.Response(StrategyResponseType.OrderError, error);
            return "-1";
        }
        

        /// <summary>
        /// Adapter between MQL4 order cancelling API and current one.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        internal bool CancelOrder(Strategy strat, string ids, string symbol, string fromId)
        {
            // With ticket ids, each ticket found in the cache is cancelled with its own symbol.
            // Without ids, fromId is expanded through ProcessAccount, and each account's orders
            // are cancelled on the symbol, or all of them when the symbol is empty. Only the last
            // response counts: the result is true when it is non-empty.
            string response = "";
            if (ids != "")
            {
                List<string> ticketNumbers = strat.ParseTickets(ids);
                for (int i = 0; i < ticketNumbers.Count; i++)
                {
					Order currentOrder = DataCache.getOrderById(ticketNumbers[i]); 
                    if (currentOrder != null)
                    {
                        response = CancelOrder(ticketNumbers[i], currentOrder.Symbol, DataCache.VendorName);
                    }
			    }
            }
            else
            {
                List<AccountInfo> accountInfos = ProcessAccount(fromId, fromId, DataCache.ParentMultiCache, DataCache);
                for (int i = 0; i < accountInfos.Count; i++)
                {
                    Account account = DataCache.GetAccountById(accountInfos[i].account);
					if (symbol != "")
					{
						response = CancelOrderBySymbol(account, symbol, DataCache.VendorName);
					}
					else if (account != null)
					{
						response = CancelOrderByAccount(account, DataCache.VendorName);
					}
                }
            }
            return (response != null && response != "");
        }

        /// <summary>
        /// Re-creates the stop-loss (isSL) or take-profit child of order o when the requested price
        /// differs from the current child's price. The old child is cancelled by number, and a new
        /// close order of the stop or limit type is placed at the requested price and bound to o. A
        /// non-positive price, or an unchanged one, returns true without sending.
        /// </summary>
        private bool OpenBalanceOrderTP(double takeProfit, Order o, bool isSL)
        {
            if (takeProfit > 0.0D)
            {
                Order tp;
                if (isSL)
                    tp = o.SLOrder;
                else
                    tp = o.TPOrder;

                // With no existing child the comparison uses -1, so any positive requested price
                // places a new child.
                double takeProfitValue = tp != null ? (double)tp.Price : (double)-1;

                if (takeProfit != takeProfitValue)
                {
                    if (tp != null)
                        CancelOrder(tp.OrderNumber, o.Instrument.Name, "");

                    // Places the child on o.BuySell with zero quantity through the blocking
                    // delayed-order call. Success means the stream returned any non-empty text.
                    string ticket = this.OpenDelayedOrder(o.Instrument.Name, o.BuySell, takeProfit, -1, isSL ? CLOSE_STOP_TYPE : CLOSE_LIMIT_TYPE, (double)0, o.Account, o.Route, o.OrderNumber, "", (double)0, (double)0, (double)0, 0.0D);
                    return ticket != null && ticket != "";
                }
            }
            return true;
        }

        /// <summary>
        /// Adapter between MQL4 order modification API and current one.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        internal bool ModifyOrder(Strategy strat, string ids, double quantity, int tif, double price, double stopLoss, double takeProfit, string bindTo)
        {
            // For each ticket: a pending order is replaced, with quantity 0, tif -1, price 0 and
            // bindTo "" meaning keep the cached order's value, and then its stop-loss and
            // take-profit children are rebalanced. A ticket that is neither an order nor a
            // position returns false at once, even if earlier tickets were already changed.
            bool updateresult = true;

            List<string> ticketNumbers = strat.ParseTickets(ids);
            for (int i = 0; i < ticketNumbers.Count; i++)
            {
                Order order = DataCache.ParentMultiCache.getOrderById(ticketNumbers[i]);
                if (order != null)
                {
                    double orderQuantity = quantity;
                    int orderTif = tif;
                    double orderPrice = price;
                    string orderBindTo = bindTo;
                    if (quantity == 0)
                    {
                        orderQuantity = order.Amount;
                    }
                    if (tif == -1)
                    {
                        orderTif = order.TimeInForce;
                    }
                    if (price == 0)
                    {
                        orderPrice = order.Price;
                    }
                    if (bindTo == "")
                        orderBindTo = order.BindTo;

                    // The replace sends display quantity 0, stop-limit 0 and open time 0, together
                    // with the merged quantity, time-in-force, price and binding.
                    string responce = ReplaceOrder(ticketNumbers[i], order.Symbol, orderQuantity, 0, order.OrderType, orderTif, orderPrice, 0, orderBindTo, order.Account, order.BuySell, 0, DataCache.VendorName, null);
                    // &= keeps a false once any step fails, but every later ticket is still
                    // processed.
                    updateresult &= ExtractTicket(responce) != "";
                }
                else
                {
                    order = DataCache.ParentMultiCache.getPositionById(ticketNumbers[i]);
                    if (order == null)
                    {
                        return false;
                    }
                }

                // Positions found through getPositionById also reach this step, so their children
                // can be rebalanced even though no replace was sent for them.
                if (stopLoss > 0)
                    updateresult &= OpenBalanceOrderTP(stopLoss, order, true);
                if (takeProfit > 0)
                    updateresult &= OpenBalanceOrderTP(takeProfit, order, false);
            }

            return updateresult;
        }

        #region book keeping

        /// <summary>
        /// Adapter between MQL4 position closing API and current one.
        /// </summary>
        /// <param name="strat"></param>
        /// <param name="ids">list of positions to close</param>
        /// <param name="volume">if greater than zero, the quantity to close</param>
        /// <param name="symbol">symbol to close, used when no ids are given</param>
        /// <param name="fromId">account to close on, used when no ids are given</param>
        /// <returns>responses of the close requests</returns>
        [Obsolete("Deprecated. Use OrderExecutor.ClosePosition method.")]
		internal string CloseOrder(Strategy strat, string ids, double volume, string symbol, string fromId)
		{
			// A null strategy returns null rather than an empty string.
			if (strat == null)
			{
				return null;
			}
			if (ids != "")
			{
				// One table is reused for every ticket. Each found position rewrites the same
				// keys, and lQuantity is either written for every ticket or for none, so nothing
				// differs between tickets.
				Hashtable pTable = new Hashtable();
				List<string> ticketNumbers = strat.ParseTickets(ids);
				string result = "";
				for (int i = 0; i < ticketNumbers.Count; i++)
				{
					Position position = DataCache.getPositionById(ticketNumbers[i]);
					if (position != null)
					{
						pTable["account"] = position.Account;
						pTable["manualDate"] = 0L;
						pTable["symbol"] = position.Symbol;
						pTable["lBuySell"] = position.BuySell;
						pTable["price"] = (double)position.Price;
						pTable["lTif"] = TifType.TIF_DAY;
						pTable["posId"] = ticketNumbers[i];
						if (volume > 0.0D)
						{
							pTable["lQuantity"] = volume;
						}
						// Only the response for the last found position is returned.
						result = this.ClosePosition(pTable);
					}
				}
				return result;
			}
			// An empty symbol becomes null, meaning no symbol filter. The account is resolved from
			// fromId for the cache query.
			string symbolFilter = symbol == "" ? null : symbol;
			ArrayList closablePos = _baseDataCache.GetClosablePositions(_baseDataCache.GetAccountById(fromId), symbolFilter);
			string response = "";
			if (closablePos != null)
			{
				foreach (Hashtable pos in closablePos)
				{
					if (volume > 0.0D)
					{
						pos["lQuantity"] = volume;
					}
					// Here the responses are concatenated rather than overwritten, so the caller
					// receives every close reply run together.
					response += this.ClosePosition(pos);
				}
			}
			return response;
		}
		#endregion

        /// <summary>
        /// Close the specified positions.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public static List<AccountInfo> ProcessAccount(string multyAccount, string account,MultiDataCache multiDataCache, BaseDataCache baseDataCache)
        {
            // Turns an account spec into AccountInfo entries. With multyAccount empty and account
            // null, the result is Utils.defAccount if the multi-cache (or, lacking one, the base
            // cache) knows it, else the first sorted account, else an empty id. A non-null account
            // matching a bracketed group expands to that group's known accounts; any other value
            // is kept as given. A non-empty multyAccount is split on commas and each part handled
            // the same way. E.g. "A,[G],,B" with G holding C and D gives A, C, D, B.
            List<AccountInfo> result = new List<AccountInfo>();

            if (String.IsNullOrEmpty(multyAccount))
            {
                // With account null and both caches null, no branch adds anything and the list
                // comes back empty.
                if (account == null)
                {
                    if (multiDataCache != null)
                    {
                        if (multiDataCache.GetAccountById(Utils.defAccount) != null)
                            result.Add(new AccountInfo(Utils.defAccount, null));
                        else
                        {
                            Account[] sortedAccounts = multiDataCache.getSortedAccounts();
                            if (sortedAccounts.Length > 0)
                                result.Add(new AccountInfo(sortedAccounts[0].FullAccString, null));
                            else
                                result.Add(new AccountInfo("", null));
                        }
                    }
                    else if (baseDataCache != null)
                    {
                        if (baseDataCache.GetAccountById(Utils.defAccount) != null)
                            result.Add(new AccountInfo(Utils.defAccount, null));
                        else
                        {
                            Account[] sortedAccounts = baseDataCache.getSortedAccounts();
                            if (sortedAccounts.Length > 0)
                                result.Add(new AccountInfo(sortedAccounts[0].FullAccString, null));
                            else
                                result.Add(new AccountInfo("", null));
                        }
                    }
                }
                else
                {
                    // Group names are compared with their brackets, because GetGroupsList wraps
                    // each name in square brackets.
                    string[] groupsArray = GetGroupsList(multiDataCache);
                    if (multiDataCache != null && new ArrayList(groupsArray).Contains(account))
                    {
                        string[] accountsArray = multiDataCache.AccountsGroupManager.GetAccountsFromGroup(account);
                        AccountsGroup groupInfo = multiDataCache.AccountsGroupManager.GetGroupByName(account);
                        for (int i = 0; i < accountsArray.Length; ++i)
                            if (multiDataCache != null && multiDataCache.GetAccountById(accountsArray[i]) != null)
                                result.Add(new AccountInfo(accountsArray[i], groupInfo));
                    }
                    else
                        result.Add(new AccountInfo(account, null));
                }
            }
            else
            {
                // Empty items between commas are dropped, so "A,,B" yields only A and B; when
                // multyAccount is set, the account argument is not consulted.
                string[] accountsStr = multyAccount.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
                string[] groupsArray = GetGroupsList(multiDataCache);
                for (int i = 0; i < accountsStr.Length; ++i)
                {
                    if (multiDataCache != null && new ArrayList(groupsArray).Contains(accountsStr[i]))
                    {
                        string[] accountsArray = multiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountsStr[i]);
                        AccountsGroup groupInfo = multiDataCache.AccountsGroupManager.GetGroupByName(accountsStr[i]);
                        for (int j = 0; j < accountsArray.Length; ++j)
                            if (multiDataCache != null && multiDataCache.GetAccountById(accountsArray[j]) != null)
                                result.Add(new AccountInfo(accountsArray[j], groupInfo));
                    }
                    else
                        result.Add(new AccountInfo(accountsStr[i], null));
                }
            }

            return result;
        }

        /// <summary>
        /// Classifies orders and positions sent from MQL4 for further
        /// close/cancel requests.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public static List<Account> GetProcessedAccount(List<AccountInfo> accounts, MultiDataCache multiDataCache)
        {
            // Resolves each AccountInfo through the multi-cache and drops ids it does not know.
            // multiDataCache must be non-null whenever the list is non-empty.
            List<Account> result = new List<Account>();
            if (accounts == null || accounts.Count == 0)
            {
                return result;
            }
            for (int i = 0; i < accounts.Count; ++i)
            {
                string accountID = accounts[i].account;
                Account account = multiDataCache.GetAccountById(accountID);
                if (account != null)
                    result.Add(account);
            }
            return result;
        }

        /// <summary>
        /// Retrieves a list of all account names
        /// @version 7.6.04
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public static string[] GetAccountsList(MultiDataCache multiDataCache, BaseDataCache baseDataCache)
        {
            // Prefers the base cache over the multi-cache and returns null when both are null.
            // Names come from Account.ToString, not FullAccString.
            Account[] accounts = null;
            if (baseDataCache != null)
            {
                accounts = baseDataCache.getSortedAccounts();
            }
            else if (multiDataCache != null)
            {
                accounts = multiDataCache.getSortedAccounts();
            }
            else
            {
                return null;
            }
            string[] result = new string[accounts.Length];
            for (int i = 0; i < accounts.Length; i++)
            {
                result[i] = accounts[i].ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns a list of account groups.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public static string[] GetGroupsList(MultiDataCache multiDataCache)
        {
            if (multiDataCache != null)
            {
                // Wraps each group name in square brackets, e.g. Main becomes [Main], which is the
                // form ProcessAccount matches against.
                string[] result = multiDataCache.AccountsGroupManager.GetGroupsName();
                for (int i = 0; i < result.Length; ++i)
                    result[i] = "[" + result[i] + "]";
                return result;
            }
            
            return new string[0];
        }

        /// <summary>
        /// Returns a list of all account names and account group names.
        /// 
        /// Deprecated. Use OrderExecutor.SubmitOrder method.
        /// </summary>
        [Obsolete("Deprecated. Use OrderExecutor.SubmitOrder method.")]
        public static string[] GetAccountsAndGroupsList(MultiDataCache multiDataCache, BaseDataCache baseDataCache)
        {
            // Groups come first, then accounts; e.g. group [G] and accounts A, B give [G], A, B.
            // At least one cache must be non-null, since the accounts list's Length is read
            // without a null check.
            string[] accountsList = GetAccountsList(multiDataCache, baseDataCache);
            string[] groupsList = GetGroupsList(multiDataCache);
            string[] result = new string[accountsList.Length + groupsList.Length];
            groupsList.CopyTo(result, 0);
            accountsList.CopyTo(result, groupsList.Length);
            return result;
        }
    }
}
