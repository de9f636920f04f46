// Stand-in for the FIX counterparties of the FIX vendors (TT FIX adapter, Hotspot FXi, Integral FX):
// a plain FIX acceptor on 127.0.0.1. It accepts a logon whose password (554, else 96) is the given one
// and rejects any other (sequence numbers start afresh at each logon). Each known symbol has its own
// price that moves from the last one; a security definition request gets the definition, a market
// data request a snapshot (bid and offer, and the last fill on the symbol as a trade where it asks for
// trades) and, while subscribed, a new snapshot as the price moves
// (each request apart by its MDReqID, which an unsubscribe names to end it);
// TT's gateway status request the market's gateways; Hotspot's position request and TT's (of type 1)
// the session's fills as position records; TT's order status request the session's working orders
// and Integral's order mass status request these and its fills as execution reports;
// a new order an execution report (new; a market order then fills at the bid or offer, a limit order
// once the offer (buy) or the bid (sell) reaches its price), a cancel of a working order a cancelled
// execution report. An unknown symbol is rejected (security response 6, market data
// request reject, rejected execution report) and a cancel of an order not working is rejected (9).
// Usage: dotnet FixAcceptor.dll <port> <password> <BeginString:AcceptorCompID:ClientCompID[/ClientSubID]:DataDictionary>...
// It prints READY once listening and stops when its standard input closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using QuickFix;
using QuickFix.Fields;

namespace FixAcceptor
{
    /// <summary>Plain messages and groups for every FIX version; the data dictionary lays out the groups.</summary>
    public class PlainMessageFactory : IMessageFactory
    {
        public System.Collections.Generic.ICollection<string> GetSupportedBeginStrings() { return new[] { "FIX.4.2", "FIX.4.3" }; }
        public Message Create(string beginString, string msgType) { return Program.Reply(msgType); }
        public Message Create(string beginString, ApplVerID applVerId, string msgType) { return Program.Reply(msgType); }
        public Group Create(string beginString, string msgType, int groupCounterTag) { return null; }
    }

    public class Program : IApplication
    {
        public const string Exchange = "XCHG";

        /// <summary>The symbols the counterparty quotes, with their last bid; the offer is one tick above.</summary>
        private static readonly Dictionary<string, decimal> Bids = new Dictionary<string, decimal>
        {
            { "ABC", 100.25m }, { "XYZ", 50.10m }, { "EUR/USD", 1.3050m }, { "GBP/USD", 1.6120m }
        };
        private static readonly Dictionary<string, decimal> Bases = new Dictionary<string, decimal>(Bids);
        private static readonly Random Steps = new Random();

        private readonly string _password;
        private int _nextId;
        /// <summary>Live market data subscriptions: request, symbol group, session.</summary>
        private readonly List<Tuple<Message, Group, SessionID>> _subscriptions = new List<Tuple<Message, Group, SessionID>>();
        /// <summary>The fills sent, with their session: the position requests and Integral's order mass status request get them back.</summary>
        private readonly List<Tuple<Message, SessionID>> _fills = new List<Tuple<Message, SessionID>>();
        /// <summary>Working (not filled, not cancelled) orders by OrderID, with their session.</summary>
        private readonly Dictionary<string, Tuple<Message, SessionID>> _working = new Dictionary<string, Tuple<Message, SessionID>>();

        private Program(string password) { _password = password; }

        public static int Main(string[] args)
        {
            StringBuilder cfg = new StringBuilder();
            cfg.AppendLine("[DEFAULT]");
            cfg.AppendLine("ConnectionType=acceptor");
            cfg.AppendLine("SocketAcceptHost=127.0.0.1");
            cfg.AppendLine("SocketAcceptPort=" + args[0]);
            cfg.AppendLine("StartTime=00:00:00");
            cfg.AppendLine("EndTime=00:00:00");
            cfg.AppendLine("UseDataDictionary=Y");
            cfg.AppendLine("ValidateFieldsOutOfOrder=N");
            cfg.AppendLine("ValidateFieldsHaveValues=N");
            cfg.AppendLine("ValidateUserDefinedFields=N");
            cfg.AppendLine("ValidateUnorderedGroupFields=N");
            cfg.AppendLine("AllowUnknownMsgFields=Y");
            cfg.AppendLine("ResetOnLogon=Y");
            for (int i = 2; i < args.Length; i++)
            {
                string[] s = args[i].Split(':');
                cfg.AppendLine("[SESSION]");
                cfg.AppendLine("BeginString=" + s[0]);
                cfg.AppendLine("SenderCompID=" + s[1]);
                // A client that names its sub id (Hotspot's order session) is given as CompID/SubID.
                cfg.AppendLine("TargetCompID=" + s[2].Split('/')[0]);
                if (s[2].Contains("/"))
                    cfg.AppendLine("TargetSubID=" + s[2].Split('/')[1]);
                cfg.AppendLine("DataDictionary=" + string.Join(":", s, 3, s.Length - 3));
            }
            SessionSettings settings = new SessionSettings(new StringReader(cfg.ToString()));
            Program program = new Program(args[1]);
            ThreadedSocketAcceptor acceptor = new ThreadedSocketAcceptor(program,
                new QuickFix.Store.MemoryStoreFactory(), settings, (QuickFix.Logger.ILogFactory)null, new PlainMessageFactory());
            acceptor.Start();
            Timer ticker = new Timer(delegate { program.Tick(); }, null, 500, 500);
            Console.WriteLine("READY");
            Console.Out.Flush();
            Console.In.ReadToEnd();
            ticker.Dispose();
            acceptor.Stop(true);
            return 0;
        }

        public void FromAdmin(Message message, SessionID sessionID)
        {
            if (message.Header.GetString(Tags.MsgType) == "A")
            {
                string password = message.IsSetField(554) ? message.GetString(554) : message.IsSetField(96) ? message.GetString(96) : null;
                if (password != _password)
                    throw new RejectLogon("Invalid password");
            }
        }

        public void FromApp(Message message, SessionID sessionID)
        {
            switch (message.Header.GetString(Tags.MsgType))
            {
                case "c":
                    Session.SendToTarget(SecurityDefinition(message), sessionID);
                    break;
                case "V":
                    for (int i = 1; i <= message.GroupCount(Tags.NoRelatedSym); i++)
                    {
                        Group sym = message.GetGroup(i, Tags.NoRelatedSym);
                        string reqType = sym.IsSetField(Tags.SubscriptionRequestType) ? sym.GetString(Tags.SubscriptionRequestType) : message.GetString(Tags.SubscriptionRequestType);
                        lock (_subscriptions)
                        {
                            // A request is kept apart by its MDReqID (the group's, else the message's); an unsubscribe ends only the one it names.
                            _subscriptions.RemoveAll(s => s.Item3.Equals(sessionID) && MDReqID(s.Item1, s.Item2) == MDReqID(message, sym));
                            if (reqType == "2")
                                continue;
                            if (!Bids.ContainsKey(sym.GetString(Tags.Symbol)))
                            {
                                Message reject = Reply("Y");
                                Copy(message, reject, Tags.MDReqID);
                                reject.SetField(new MDReqRejReason(MDReqRejReason.UNKNOWN_SYMBOL));
                                reject.SetField(new Text("Unknown symbol " + sym.GetString(Tags.Symbol)));
                                Session.SendToTarget(reject, sessionID);
                                continue;
                            }
                            if (reqType == "1")
                                _subscriptions.Add(Tuple.Create(message, sym, sessionID));
                            Session.SendToTarget(Snapshot(message, sym), sessionID);
                        }
                    }
                    break;
                case "D":
                    Message report = ExecutionReport(message);
                    Session.SendToTarget(report, sessionID);
                    if (report.GetChar(Tags.OrdStatus) == OrdStatus.NEW && message.GetChar(Tags.OrdType) == OrdType.MARKET)
                        Filled(report, sessionID);
                    else if (report.GetChar(Tags.OrdStatus) == OrdStatus.NEW)
                        lock (_working) _working[report.GetString(Tags.OrderID)] = Tuple.Create(report, sessionID);
                    break;
                case "F":
                    Session.SendToTarget(Cancel(message), sessionID);
                    break;
                case "UAN" when message.GetInt(16724) == 1:
                case "HS5":
                    // Hotspot's position request, TT's of type 1: each fill of the session as a position record.
                    List<Tuple<Message, SessionID>> fills;
                    lock (_fills) fills = _fills.FindAll(f => f.Item2.Equals(sessionID));
                    foreach (Tuple<Message, SessionID> fill in fills)
                    {
                        Message position = Reply("UAP");
                        Copy(fill.Item1, position, Tags.OrderID, Tags.TransactTime, Tags.LastPx, Tags.Account, Tags.Symbol, Tags.SecurityExchange, Tags.Side, Tags.SecurityType);
                        position.SetField(new OrderQty(fill.Item1.GetDecimal(Tags.LastShares)));
                        position.SetField(new OpenClose(OpenClose.OPEN));
                        position.SetField(new IntField(16724, 1));
                        position.SetField(new IntField(16727, fills.Count));
                        Session.SendToTarget(position, sessionID);
                    }
                    break;
                case "H":
                case "AF":
                    // TT's order status request: each order still working for the session; Integral's order
                    // mass status request: these and the session's fills, from which Integral builds its positions.
                    List<Tuple<Message, SessionID>> reports;
                    lock (_working) reports = new List<Tuple<Message, SessionID>>(_working.Values);
                    if (message.Header.GetString(Tags.MsgType) == "AF")
                        lock (_fills) reports.AddRange(_fills);
                    foreach (Tuple<Message, SessionID> r in reports.FindAll(f => f.Item2.Equals(sessionID)))
                        Session.SendToTarget(new Message(r.Item1), sessionID);
                    break;
                case "UAR":
                    // TT's gateway status request: the one market's price, order and fill servers are up.
                    Message status = Reply("UAT");
                    Copy(message, status, 18200);
                    for (int type = 1; type <= 3; type++)
                    {
                        Group gateway = new Group(18201, 18202);
                        gateway.SetField(new IntField(18202, 1));
                        gateway.SetField(new SecurityExchange(Exchange));
                        gateway.SetField(new StringField(18203, Exchange + "-GW"));
                        gateway.SetField(new IntField(18204, type));
                        status.AddGroup(gateway);
                    }
                    Session.SendToTarget(status, sessionID);
                    break;
            }
        }

        internal static Message Reply(string msgType)
        {
            Message reply = new Message();
            reply.Header.SetField(new MsgType(msgType));
            return reply;
        }

        private static string MDReqID(Message request, Group sym)
        {
            return sym.IsSetField(Tags.MDReqID) ? sym.GetString(Tags.MDReqID) : request.GetString(Tags.MDReqID);
        }

        private static void Copy(FieldMap from, FieldMap to, params int[] tags)
        {
            foreach (int tag in tags)
                if (from.IsSetField(tag))
                    to.SetField(new StringField(tag, from.GetString(tag)));
        }

        /// <summary>Every known symbol's bid steps by up to two ticks, leaning back to its base price; live
        /// subscribers get a new snapshot, and a working limit order whose price the offer (buy) or the
        /// bid (sell) has reached fills.</summary>
        private void Tick()
        {
            lock (_subscriptions)
            {
                lock (Bids)
                    foreach (string symbol in new List<string>(Bids.Keys))
                        Bids[symbol] += Tick(symbol) * (Steps.Next(-2, 3) + Math.Sign(Bases[symbol] - Bids[symbol]));
                foreach (Tuple<Message, Group, SessionID> s in _subscriptions)
                    Session.SendToTarget(Snapshot(s.Item1, s.Item2), s.Item3);
            }
            lock (_working)
                foreach (Tuple<Message, SessionID> order in new List<Tuple<Message, SessionID>>(_working.Values))
                {
                    string symbol = order.Item1.GetString(Tags.Symbol);
                    bool buy = order.Item1.GetChar(Tags.Side) == Side.BUY;
                    decimal price;
                    lock (Bids) price = Bids[symbol] + (buy ? Tick(symbol) : 0);
                    if (order.Item1.GetChar(Tags.OrdType) == OrdType.LIMIT && (buy ? price <= order.Item1.GetDecimal(Tags.Price) : price >= order.Item1.GetDecimal(Tags.Price)))
                    {
                        _working.Remove(order.Item1.GetString(Tags.OrderID));
                        Filled(order.Item1, order.Item2);
                    }
                }
        }

        /// <summary>The price step: a quarter above 10, else a pip.</summary>
        private static decimal Tick(string symbol) { return Bids[symbol] >= 10 ? 0.25m : 0.0001m; }

        private Message SecurityDefinition(Message request)
        {
            string symbol = request.GetString(Tags.Symbol);
            bool known = Bids.ContainsKey(symbol);
            Message def = Reply("d");
            Copy(request, def, Tags.SecurityReqID, Tags.Symbol, Tags.SecurityType, Tags.MaturityMonthYear);
            def.SetField(new SecurityResponseID("SD" + Interlocked.Increment(ref _nextId)));
            def.SetField(new SecurityResponseType(known ? 1 : 6));
            def.SetField(new SecurityID("ID-" + symbol));
            def.SetField(new SecurityExchange(Exchange));
            def.SetField(new Currency("USD"));
            def.SetField(new StringField(16452, known ? Tick(symbol).ToString(System.Globalization.CultureInfo.InvariantCulture) : "0.25"));
            def.SetField(new StringField(16454, "1"));
            return def;
        }

        private Message Snapshot(Message request, Group sym)
        {
            Message snapshot = Reply("W");
            Copy(request, snapshot, Tags.MDReqID);
            Copy(sym, snapshot, Tags.MDReqID, Tags.Symbol, Tags.SecurityID, Tags.SecurityExchange, Tags.SecurityType, Tags.MaturityMonthYear, Tags.Product);
            int position = 0;
            decimal bid;
            lock (Bids) bid = Bids[sym.GetString(Tags.Symbol)];
            foreach (decimal price in new[] { bid, bid + Tick(sym.GetString(Tags.Symbol)) })
            {
                Group entry = new Group(Tags.NoMDEntries, Tags.MDEntryType);
                entry.SetField(new MDEntryType(position == 0 ? MDEntryType.BID : MDEntryType.OFFER));
                entry.SetField(new MDEntryPx(price));
                entry.SetField(new MDEntrySize(10 + position));
                entry.SetField(new QuoteCondition("A"));
                entry.SetField(new MDEntryOriginator("LP1"));
                entry.SetField(new QuoteEntryID("Q" + position));
                entry.SetField(new MDEntryPositionNo(1));
                snapshot.AddGroup(entry);
                position++;
            }
            // A request that asks for trades (type 2, in its symbol group, else in the message) gets the last fill on the symbol.
            FieldMap types = sym.GroupCount(Tags.NoMDEntryTypes) > 0 ? (FieldMap)sym : request;
            Tuple<Message, SessionID> fill;
            lock (_fills) fill = _fills.FindLast(f => f.Item1.GetString(Tags.Symbol) == sym.GetString(Tags.Symbol));
            for (int i = 1; fill != null && i <= types.GroupCount(Tags.NoMDEntryTypes); i++)
                if (types.GetGroup(i, Tags.NoMDEntryTypes).GetChar(Tags.MDEntryType) == MDEntryType.TRADE)
                {
                    Group trade = new Group(Tags.NoMDEntries, Tags.MDEntryType);
                    trade.SetField(new MDEntryType(MDEntryType.TRADE));
                    trade.SetField(new MDEntryPx(fill.Item1.GetDecimal(Tags.LastPx)));
                    snapshot.AddGroup(trade);
                }
            return snapshot;
        }

        private Message ExecutionReport(Message order)
        {
            Message report = Reply("8");
            Copy(order, report, Tags.ClOrdID, Tags.Account, Tags.Symbol, Tags.SecurityID, Tags.SecurityExchange, Tags.SecurityType, Tags.MaturityMonthYear,
                Tags.Side, Tags.OrderQty, Tags.OrdType, Tags.Price, Tags.StopPx, Tags.TimeInForce, Tags.OpenClose, Tags.Rule80A, Tags.CustomerOrFirm, Tags.Currency);
            int id = Interlocked.Increment(ref _nextId);
            report.SetField(new OrderID("ORD" + id));
            report.SetField(new ExecID("EXE" + id));
            report.SetField(new ExecTransType(ExecTransType.NEW));
            bool known = Bids.ContainsKey(order.GetString(Tags.Symbol));
            // The venue's reports always name the market and the security type.
            if (!report.IsSetField(Tags.SecurityExchange))
                report.SetField(new SecurityExchange(Exchange));
            if (!report.IsSetField(Tags.SecurityType))
                report.SetField(new SecurityType(order.GetString(Tags.Symbol).Contains("/") ? "FOR" : "CS"));
            report.SetField(new ExecType(known ? ExecType.NEW : ExecType.REJECTED));
            report.SetField(new OrdStatus(known ? OrdStatus.NEW : OrdStatus.REJECTED));
            if (!known)
            {
                report.SetField(new OrdRejReason(OrdRejReason.UNKNOWN_SYMBOL));
                report.SetField(new Text("Unknown symbol " + order.GetString(Tags.Symbol)));
            }
            report.SetField(new CumQty(0));
            report.SetField(new LeavesQty(order.GetDecimal(Tags.OrderQty)));
            report.SetField(new AvgPx(0));
            report.SetField(new TransactTime(DateTime.UtcNow));
            return report;
        }

        /// <summary>The order's fill is sent to its session and kept.</summary>
        private void Filled(Message report, SessionID sessionID)
        {
            Message fill = Fill(report);
            lock (_fills) _fills.Add(Tuple.Create(fill, sessionID));
            Session.SendToTarget(fill, sessionID);
        }

        /// <summary>The order filled whole at the offer (buy) or the bid (sell).</summary>
        private Message Fill(Message report)
        {
            Message fill = new Message(report);
            string symbol = report.GetString(Tags.Symbol);
            decimal price;
            lock (Bids) price = Bids[symbol] + (report.GetChar(Tags.Side) == Side.BUY ? Tick(symbol) : 0);
            decimal qty = report.GetDecimal(Tags.OrderQty);
            fill.SetField(new ExecID("EXE" + Interlocked.Increment(ref _nextId)));
            fill.SetField(new ExecType(ExecType.FILL));
            fill.SetField(new OrdStatus(OrdStatus.FILLED));
            fill.SetField(new LastShares(qty));
            fill.SetField(new LastPx(price));
            fill.SetField(new CumQty(qty));
            fill.SetField(new LeavesQty(0));
            fill.SetField(new AvgPx(price));
            fill.SetField(new TransactTime(DateTime.UtcNow));
            return fill;
        }

        /// <summary>A working order is cancelled (execution report 4); any other gets an order cancel reject.</summary>
        private Message Cancel(Message request)
        {
            Message working = null;
            lock (_working)
                foreach (Tuple<Message, SessionID> order in _working.Values)
                    if (request.IsSetField(Tags.OrderID) ? order.Item1.GetString(Tags.OrderID) == request.GetString(Tags.OrderID)
                        : request.IsSetField(Tags.OrigClOrdID) && order.Item1.IsSetField(Tags.ClOrdID) && order.Item1.GetString(Tags.ClOrdID) == request.GetString(Tags.OrigClOrdID))
                    {
                        working = order.Item1;
                        _working.Remove(working.GetString(Tags.OrderID));
                        break;
                    }
            if (working == null)
            {
                Message reject = Reply("9");
                Copy(request, reject, Tags.ClOrdID, Tags.OrigClOrdID);
                reject.SetField(new OrderID(request.IsSetField(Tags.OrderID) ? request.GetString(Tags.OrderID) : "NONE"));
                reject.SetField(new OrdStatus(OrdStatus.REJECTED));
                reject.SetField(new CxlRejResponseTo(CxlRejResponseTo.ORDER_CANCEL_REQUEST));
                reject.SetField(new CxlRejReason(CxlRejReason.UNKNOWN_ORDER));
                reject.SetField(new Text("Unknown order"));
                return reject;
            }
            Message report = new Message(working);
            Copy(request, report, Tags.ClOrdID, Tags.OrigClOrdID);
            report.SetField(new ExecID("EXE" + Interlocked.Increment(ref _nextId)));
            report.SetField(new ExecTransType(ExecTransType.NEW));
            report.SetField(new ExecType(ExecType.CANCELED));
            report.SetField(new OrdStatus(OrdStatus.CANCELED));
            report.SetField(new LeavesQty(0));
            report.SetField(new TransactTime(DateTime.UtcNow));
            return report;
        }

        public void ToAdmin(Message message, SessionID sessionID) { }
        public void ToApp(Message message, SessionID sessionID) { }
        public void OnCreate(SessionID sessionID) { }
        public void OnLogon(SessionID sessionID) { }
        public void OnLogout(SessionID sessionID) { }
    }
}
