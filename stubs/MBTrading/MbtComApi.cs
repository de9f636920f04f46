// Stand-in for MB Trading's COM API (the manager created by CLSID 31C0BC9B-..., its Quotes and
// OrderClient objects) as plain classes, with the members 014's MiroliaComVendor calls late-bound.
// Events go to the sinks advised on the connection points, called by name as IDispatch would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

#pragma warning disable 618 // UCOMIConnectionPoint*, the interfaces the vendor casts to
namespace MBTrading
{
    public class ConnectionPoints : UCOMIConnectionPointContainer
    {
        readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

        protected ConnectionPoints(params string[] eventInterfaces)
        {
            foreach (string id in eventInterfaces)
                points[new Guid(id)] = new ConnectionPoint(this, new Guid(id));
        }

        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            ConnectionPoint point;
            points.TryGetValue(riid, out point);
            ppCP = point;
        }

        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        /// <summary>Calls the event on every sink advised on any of this object's points.</summary>
        protected void Raise(string name, params object[] args)
        {
            foreach (object sink in points.Values.SelectMany(p => p.Sinks))
                if (sink.GetType().GetMethod(name) != null)
                    sink.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, sink, args);
        }
    }

    public class ConnectionPoint : UCOMIConnectionPoint
    {
        readonly UCOMIConnectionPointContainer container;
        readonly Guid id;
        readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
        int next;

        public ConnectionPoint(UCOMIConnectionPointContainer container, Guid id)
        {
            this.container = container;
            this.id = id;
        }

        public object[] Sinks { get { lock (sinks) return sinks.Values.ToArray(); } }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks) sinks[pdwCookie = ++next] = pUnkSink;
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks) sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = id; }

        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { ppCPC = container; }

        public void EnumConnections(out UCOMIEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    /// <summary>The manager: logs in members the test allows (Accept).</summary>
    public class MbtComMgr : ConnectionPoints
    {
        static readonly Dictionary<string, string> logins = new Dictionary<string, string>();
        bool connected;

        public static void Accept(string login, string password)
        {
            lock (logins) logins[login] = password;
        }

        public MbtComMgr() : base("C1BFDB98-EF46-4AEE-BB35-C36DEC8E6886")
        {
            Quotes = new MbtQuotes();
            OrderClient = new MbtOrderClient();
        }

        public void EnableSplash(bool enable) { }

        public bool DoLogin(int memberId, string login, string password, string hostId)
        {
            string known;
            lock (logins) connected = logins.TryGetValue(login ?? "", out known) && known == password;
            return connected;
        }

        public bool IsConnected { get { return connected; } }

        public MbtQuotes Quotes { get; private set; }

        public MbtOrderClient OrderClient { get; private set; }
    }

    /// <summary>Quotes: a level 1 advise is answered at once with a quote record (OnQuoteData).</summary>
    public class MbtQuotes : ConnectionPoints
    {
        public static readonly Dictionary<string, double> Prices = new Dictionary<string, double>();
        readonly List<object[]> advised = new List<object[]>();

        public MbtQuotes() : base("C13BD25A-B87F-4EFF-924C-F7109261A394") { }

        public void AdviseSymbol(object notify, string symbol, int flags)
        {
            double last;
            lock (advised) advised.Add(new object[] { notify, symbol, flags });
            lock (Prices)
                if ((flags & 1) == 0 || !Prices.TryGetValue(symbol, out last))
                    return;
            MethodInfo onQuote = notify.GetType().GetMethod("OnQuoteData");
            object record = Activator.CreateInstance(onQuote.GetParameters()[0].ParameterType.GetElementType());
            Set(record, "bstrSymbol", symbol);
            Set(record, "bstrMarket", "NSDQ");
            Set(record, "dLast", last);
            Set(record, "dBid", last - 0.01);
            Set(record, "dAsk", last + 0.01);
            Set(record, "lBidSize", 100);
            Set(record, "lAskSize", 200);
            Set(record, "UTCDateTime", DateTime.UtcNow);
            onQuote.Invoke(notify, new object[] { record });
        }

        static void Set(object record, string field, object value)
        {
            record.GetType().GetField(field).SetValue(record, value);
        }

        public void UnadviseSymbol(object notify, string symbol, int flags)
        {
            lock (advised) advised.RemoveAll(a => a[0] == notify && (string)a[1] == symbol && (int)a[2] == flags);
        }

        public void UnadviseAll()
        {
            lock (advised) advised.Clear();
        }

        public void Disconnect() { }
    }

    /// <summary>The order client: connects and reports it (OnConnect, OnLogonSucceed).</summary>
    public class MbtOrderClient : ConnectionPoints
    {
        public MbtOrderClient() : base("08A3886E-798F-4F9D-9130-871326590FE7") { }

        public bool SilentMode { get; set; }

        public void Connect()
        {
            Raise("OnConnect", 0);
            Raise("OnLogonSucceed");
        }
    }
}
