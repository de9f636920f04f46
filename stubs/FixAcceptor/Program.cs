// Stand-in for the FIX counterparties of the FIX vendors (TT FIX adapter, Hotspot FXi, Integral FX):
// a plain FIX acceptor on 127.0.0.1. It accepts a logon whose password (554, else 96) is the given one
// and rejects any other; answers a security definition request with one definition, a market data
// request with one snapshot (bid and offer) and a new order with an execution report (new).
// Usage: dotnet FixAcceptor.dll <port> <password> <BeginString:AcceptorCompID:ClientCompID:DataDictionary>...
// It prints READY once listening and stops when its standard input closes.
using System;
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
        public const decimal Bid = 100.25m;
        public const decimal Offer = 100.5m;

        private readonly string _password;
        private int _nextId;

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
            for (int i = 2; i < args.Length; i++)
            {
                string[] s = args[i].Split(':');
                cfg.AppendLine("[SESSION]");
                cfg.AppendLine("BeginString=" + s[0]);
                cfg.AppendLine("SenderCompID=" + s[1]);
                cfg.AppendLine("TargetCompID=" + s[2]);
                cfg.AppendLine("DataDictionary=" + string.Join(":", s, 3, s.Length - 3));
            }
            SessionSettings settings = new SessionSettings(new StringReader(cfg.ToString()));
            ThreadedSocketAcceptor acceptor = new ThreadedSocketAcceptor(new Program(args[1]),
                new QuickFix.Store.MemoryStoreFactory(), settings, (QuickFix.Logger.ILogFactory)null, new PlainMessageFactory());
            acceptor.Start();
            Console.WriteLine("READY");
            Console.Out.Flush();
            Console.In.ReadToEnd();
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
                        if (reqType != "2")
                            Session.SendToTarget(Snapshot(message, sym), sessionID);
                    }
                    break;
                case "D":
                    Session.SendToTarget(ExecutionReport(message), sessionID);
                    break;
            }
        }

        internal static Message Reply(string msgType)
        {
            Message reply = new Message();
            reply.Header.SetField(new MsgType(msgType));
            return reply;
        }

        private static void Copy(FieldMap from, FieldMap to, params int[] tags)
        {
            foreach (int tag in tags)
                if (from.IsSetField(tag))
                    to.SetField(new StringField(tag, from.GetString(tag)));
        }

        private Message SecurityDefinition(Message request)
        {
            Message def = Reply("d");
            Copy(request, def, Tags.SecurityReqID, Tags.Symbol, Tags.SecurityType, Tags.MaturityMonthYear);
            def.SetField(new SecurityResponseID("SD" + Interlocked.Increment(ref _nextId)));
            def.SetField(new SecurityResponseType(1));
            def.SetField(new SecurityID("ID-" + request.GetString(Tags.Symbol)));
            def.SetField(new SecurityExchange(Exchange));
            def.SetField(new Currency("USD"));
            def.SetField(new StringField(16452, "0.25"));
            def.SetField(new StringField(16454, "50"));
            return def;
        }

        private static Message Snapshot(Message request, Group sym)
        {
            Message snapshot = Reply("W");
            Copy(request, snapshot, Tags.MDReqID);
            Copy(sym, snapshot, Tags.MDReqID, Tags.Symbol, Tags.SecurityID, Tags.SecurityExchange, Tags.SecurityType, Tags.MaturityMonthYear, Tags.Product);
            int position = 0;
            foreach (decimal price in new[] { Bid, Offer })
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
            report.SetField(new ExecType(ExecType.NEW));
            report.SetField(new OrdStatus(OrdStatus.NEW));
            report.SetField(new CumQty(0));
            report.SetField(new LeavesQty(order.GetDecimal(Tags.OrderQty)));
            report.SetField(new AvgPx(0));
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
