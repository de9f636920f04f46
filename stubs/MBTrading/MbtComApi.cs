// Stand-in for MB Trading's COM API (the manager created by CLSID 31C0BC9B-..., its Quotes and
// OrderClient objects) as plain classes, with the members MBTradingVendor's MiroliaComVendor calls late-bound.
// Events go to the sinks advised on the connection points, called by name as IDispatch would.
// It takes its configuration from the environment: MBT_USER and MBT_PASSWORD, the one login it
// accepts (default demo/demo), and MBT_SYMBOLS, the symbols it quotes with their opening prices
// ("IBM=210.10,MSFT=27.50", the default). Quotes move from the last price every half second; the
// order client keeps one account for the user, fills market orders at the quote and limit orders
// when the quote crosses them, keeps positions and cancels working orders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Threading;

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
            // An interface with no point leaves ppCP null in this stub. A COM container instead
            // fails the call with CONNECT_E_NOCONNECTION, which the interop raises as a
            // COMException rather than a null result.
            points.TryGetValue(riid, out point);
            ppCP = point;
        }

        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
        {
            // A COM container hands back an enumerator over its points here. This stub throws
            // instead, so a point can only be reached through FindConnectionPoint.
            throw new NotSupportedException();
        }

        /// <summary>Calls the event on every sink advised on any of this object's points; numbers go to enum
        /// parameters as those enums, as IDispatch passes them.</summary>
        internal void Raise(string name, params object[] args)
        {
            foreach (object sink in points.Values.SelectMany(p => p.Sinks))
            {
                MethodInfo method = sink.GetType().GetMethod(name);
                if (method == null)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                method.Invoke(sink, args.Select((a, i) => parameters[i].ParameterType.IsEnum ? Enum.ToObject(parameters[i].ParameterType, a) : a).ToArray());
            }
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
            // Any object is taken as a sink in this stub. A COM point first asks the sink for its
            // event interface and fails with CONNECT_E_CANNOTCONNECT when the sink does not have
            // it.
            lock (sinks) sinks[pdwCookie = ++next] = pUnkSink;
        }

        public void Unadvise(int dwCookie)
        {
            // An unknown cookie is silently ignored in this stub, while a COM point fails the call
            // with CONNECT_E_NOCONNECTION.
            lock (sinks) sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = id; }

        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { ppCPC = container; }

        public void EnumConnections(out UCOMIEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    /// <summary>The manager: logs in the configured user (MBT_USER, MBT_PASSWORD) and reports the servers' health.</summary>
    public class MbtComMgr : ConnectionPoints
    {
        bool connected;

        public MbtComMgr() : base("C1BFDB98-EF46-4AEE-BB35-C36DEC8E6886")
        {
            Quotes = new MbtQuotes();
            OrderClient = new MbtOrderClient(this);
        }

        internal static string Setting(string name, string standard)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? standard : value;
        }

        public void EnableSplash(bool enable) { }

        public bool DoLogin(int memberId, string login, string password, string hostId)
        {
            connected = login == Setting("MBT_USER", "demo") && password == Setting("MBT_PASSWORD", "demo");
            if (connected)
            {
                OrderClient.User = login;
                Quotes.Start();
                Raise("OnHealthUpdate", 0, 4); // siQuotes, csLoggedIn
                Raise("OnHealthUpdate", 1, 4); // siPerms
            }
            return connected;
        }

        public bool IsConnected { get { return connected; } }

        public MbtQuotes Quotes { get; private set; }

        public MbtOrderClient OrderClient { get; private set; }
    }

    /// <summary>Quotes of the configured symbols (MBT_SYMBOLS): each advised service is answered at once, and again
    /// each half second as the price moves: level 1 with a quote record (OnQuoteData), level 2 with market makers'
    /// rows (OnLevel2Data), time and sales with a trade (OnTSData).</summary>
    public class MbtQuotes : ConnectionPoints
    {
        internal readonly Dictionary<string, double> Prices = new Dictionary<string, double>();
        readonly List<object[]> advised = new List<object[]>();
        readonly Random random = new Random();
        Timer ticker;

        public MbtQuotes() : base("C13BD25A-B87F-4EFF-924C-F7109261A394")
        {
            foreach (string pair in MbtComMgr.Setting("MBT_SYMBOLS", "IBM=210.10,MSFT=27.50").Split(','))
                Prices[pair.Split('=')[0].Trim()] = double.Parse(pair.Split('=')[1], CultureInfo.InvariantCulture);
        }

        internal void Start()
        {
            if (ticker == null)
                ticker = new Timer(Tick, null, 500, 500);
        }

        void Tick(object state)
        {
            object[][] due;
            lock (Prices)
                foreach (string symbol in Prices.Keys.ToArray())
                {
                    double tick = Prices[symbol] < 10 ? 0.0001 : 0.01; // a pip for currencies, a cent for stocks
                    Prices[symbol] = Math.Max(tick * 5, Math.Round(Prices[symbol] + tick * random.Next(-3, 4), 4));
                }
            lock (advised) due = advised.ToArray();
            foreach (object[] a in due)
                try { Send(a[0], (string)a[1], (int)a[2]); }
                catch (Exception) { }
        }

        public int ConnectionState { get { return ticker != null ? 4 : 0; } } // csLoggedIn

        public int Connect { get { Start(); return 0; } }

        public void AdviseSymbol(object notify, string symbol, int flags)
        {
            lock (advised) advised.Add(new object[] { notify, symbol, flags });
            Send(notify, symbol, flags);
        }

        void Send(object notify, string symbol, int flags)
        {
            double last;
            lock (Prices)
                if (!Prices.TryGetValue(symbol, out last))
                    return;
            double tick = last < 10 ? 0.0001 : 0.01;
            if ((flags & 1) != 0) // qsfLevelOne
                Notify(notify, "OnQuoteData", "bstrSymbol", symbol, "bstrMarket", "NSDQ", "dLast", last, "dBid", last - tick, "dAsk", last + tick,
                    "lBidSize", 100, "lAskSize", 200, "UTCDateTime", DateTime.UtcNow);
            if ((flags & 2) != 0) // qsfLevelTwo: a bid (msBid 1) and an ask (msAsk 2) row per market maker, a tick further out each
                for (int i = 1; i <= 2; i++)
                    for (int side = 1; side <= 2; side++)
                        Notify(notify, "OnLevel2Data", "bstrSymbol", symbol, "bstrMMID", i == 1 ? "ARCA" : "ISLD", "bstrSource", "NSDQ", "lSize", 100 * i,
                            "dPrice", side == 1 ? last - tick * i : last + tick * i, "side", side, "bClosed", (short)0, "UTCTime", DateTime.UtcNow);
            if ((flags & 4) != 0) // qsfTimeAndSales: a trade at the price
                Notify(notify, "OnTSData", "bstrSymbol", symbol, "bstrExchange", "NSDQ", "dPrice", last, "lSize", 100, "lType", 0, "UTCTime", DateTime.UtcNow);
        }

        /// <summary>Calls the sink's handler with a new record of its parameter's type, filled with the field/value pairs.</summary>
        static void Notify(object notify, string handler, params object[] fields)
        {
            MethodInfo method = notify.GetType().GetMethod(handler);
            object record = Activator.CreateInstance(method.GetParameters()[0].ParameterType.GetElementType());
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo field = record.GetType().GetField((string)fields[i]);
                field.SetValue(record, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, fields[i + 1]) : fields[i + 1]);
            }
            method.Invoke(notify, new object[] { record });
        }

        public void UnadviseSymbol(object notify, string symbol, int flags)
        {
            lock (advised) advised.RemoveAll(a => a[0] == notify && (string)a[1] == symbol && (int)a[2] == flags);
        }

        public void UnadviseAll()
        {
            lock (advised) advised.Clear();
        }

        public void Disconnect()
        {
            if (ticker != null) ticker.Dispose();
            ticker = null;
        }
    }

    /// <summary>The COM collections: Count and Item(index); callers lock it while they change it.</summary>
    public class MbtCollection<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();

        public T this[int index] { get { lock (this) return items[index]; } }

        public int Count { get { lock (this) return items.Count; } }

        internal void Add(T item) { items.Add(item); }
        internal bool Remove(T item) { return items.Remove(item); }
        internal void Clear() { items.Clear(); }

        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class MbtAccounts : MbtCollection<MbtAccount>
    {
        public MbtAccount Find(string bank, string branch, string customer, string account)
        {
            lock (this) return this.FirstOrDefault(a => a.Bank == bank && a.Branch == branch && a.Customer == customer && a.Account == account);
        }
    }

    /// <summary>An account; its CancelsToday, SharesToday and TradesToday are indexed properties, which C#
    /// cannot declare, so the account objects are of a type made at run time from this one.</summary>
    public class MbtAccount
    {
        static readonly Type Type = MakeType();
        internal MbtOrderClient Client;
        internal int Cancels, Shares, Trades;

        public string Bank { get; set; }
        public string Branch { get; set; }
        public string Customer { get; set; }
        public string Account { get; set; }
        public int AcctType { get { return 1; } }
        public string BaseCurrency { get { return "USD"; } }
        public double Credit { get { return 0; } }
        public double MorningCash { get; set; }
        public double MorningEquity { get { return MorningCash; } }
        public double MorningExcess { get { return MorningCash; } }
        public double OvernightExcess { get { return MorningCash; } }
        public double CurrentEquity { get { return MorningCash + DailyRealizedPL; } }
        public double CurrentExcess { get { return CurrentEquity; } }
        public double DailyRealizedPL { get; set; }
        public double MMRMultiplier { get { return 1; } }
        public double MMRUsed { get { return 0; } }
        public string SemiDelimited { get { return Bank + ";" + Branch + ";" + Customer + ";" + Account; } }
        public bool PermedForCADEquities { get { return false; } }
        public bool PermedForEquities { get { return true; } }
        public bool PermedForForex { get { return false; } }
        public bool PermedForFutures { get { return false; } }
        public bool PermedForOptions { get { return false; } }
        public string RoutingID { get { return Account; } }
        public int State { get { return 1; } }

        public int Today(string what)
        {
            return what == "CancelsToday" ? Cancels : what == "SharesToday" ? Shares : Trades;
        }

        /// <summary>Loads the account: OnAccountLoading, then OnAccountLoaded.</summary>
        public void Load()
        {
            Client.Raise("OnAccountLoading", this);
            Client.Raise("OnAccountLoaded", this);
        }

        internal static MbtAccount Create() { return (MbtAccount)Activator.CreateInstance(Type); }

        static Type MakeType()
        {
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("MBTrading.Accounts"), AssemblyBuilderAccess.Run);
            TypeBuilder type = assembly.DefineDynamicModule("MBTrading.Accounts").DefineType("MBTrading.MbtAccountObject", TypeAttributes.Public, typeof(MbtAccount));
            foreach (string name in new[] { "CancelsToday", "SharesToday", "TradesToday" })
            {
                MethodBuilder get = type.DefineMethod("get_" + name, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, typeof(int), new[] { typeof(int) });
                ILGenerator il = get.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, name);
                il.Emit(OpCodes.Call, typeof(MbtAccount).GetMethod("Today"));
                il.Emit(OpCodes.Ret);
                type.DefineProperty(name, PropertyAttributes.None, typeof(int), new[] { typeof(int) }).SetGetMethod(get);
            }
            type.DefineDefaultConstructor(MethodAttributes.Public);
            return type.CreateType();
        }
    }

    /// <summary>A route: every order kind and time in force allowed, on the US equity exchanges.</summary>
    public class MbtRoute
    {
        public string Name { get; set; }
        public bool AllowConditional { get { return true; } }
        public bool AllowCoveredCalls { get { return false; } }
        public bool AllowDay { get { return true; } }
        public bool AllowDayPlus { get { return true; } }
        public bool AllowDiscReserve { get { return false; } }
        public bool AllowDiscretionary { get { return false; } }
        public bool AllowGTC { get { return true; } }
        public bool AllowGTX { get { return false; } }
        public bool AllowIOC { get { return true; } }
        public bool AllowLOC { get { return false; } }
        public bool AllowLOO { get { return false; } }
        public bool AllowMarket { get { return true; } }
        public bool AllowMOC { get { return false; } }
        public bool AllowMOO { get { return false; } }
        public bool AllowOptionsFutures { get { return false; } }
        public bool AllowPegged { get { return false; } }
        public bool AllowPref { get { return false; } }
        public bool AllowReplace { get { return true; } }
        public bool AllowReserve { get { return false; } }
        public bool AllowStop { get { return true; } }
        public bool AllowStopLimit { get { return true; } }
        public bool AllowTimeTriggered { get { return false; } }
        public bool AllowTrailingStop { get { return false; } }
        public bool AllowTTO { get { return false; } }
        public bool AllowVWAP { get { return false; } }

        public bool IsExchangeSupported(string exchange)
        {
            return exchange == "NYSE" || exchange == "NSDQ" || exchange == "NASDAQ" || exchange == "AMEX";
        }
    }

    /// <summary>An order, working or done; also an order history entry (Event, Message).</summary>
    public class MbtOrder
    {
        public MbtAccount Account { get; set; }
        public bool Acknowledged { get; set; }
        public int BuySell { get; set; }
        public int Capacity { get; set; }
        public string CurrentEvent { get; set; }
        public string Event { get { return CurrentEvent; } }
        public string Message { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public DateTime UTCDateTime { get; set; }
        public double DiscPrice { get { return 0; } }
        public int DisplayQuantity { get; set; }
        public string OrderNumber { get; set; }
        public string Token { get { return OrderNumber; } }
        public int OrderType { get; set; }
        public string PrefMMID { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
        public string RemoteID { get { return OrderNumber; } }
        public bool Replaceable { get { return SharesFilled == 0; } }
        public string Route { get; set; }
        public int SharesFilled { get; set; }
        public double StopLimit { get; set; }
        public string Symbol { get; set; }
        public int TimeInForce { get; set; }
        public string TraderID { get { return Account.Customer; } }
        public int VolumeType { get; set; }

        internal MbtOrder Entry(string happened, string message)
        {
            MbtOrder entry = (MbtOrder)MemberwiseClone();
            entry.CurrentEvent = happened;
            entry.Message = message;
            entry.UTCDateTime = DateTime.UtcNow;
            entry.Date = DateTime.Now.ToString("d");
            entry.Time = DateTime.Now.ToString("T");
            return entry;
        }
    }

    /// <summary>A position of an account in a symbol.</summary>
    public class MbtPosition
    {
        internal MbtOrderClient Client;
        public MbtAccount Account { get; set; }
        public string Symbol { get; set; }
        public int IntradayPosition { get; set; }
        public double IntradayPrice { get; set; }
        public int CloseableShares { get { return Math.Abs(IntradayPosition); } }
        public double MMRPct { get { return 100; } }
        public double MMRUsed { get { return Math.Abs(IntradayPosition) * IntradayPrice; } }
        public int OvernightPosition { get { return 0; } }
        public double OvernightPrice { get { return 0; } }
        public int PendingBuyShares { get; set; }
        public int PendingSellShares { get; set; }
        public double RealizedPNL { get; set; }

        public bool Close() { return ClosePartial(CloseableShares); }

        /// <summary>Closes part of the position with a market order of the other side.</summary>
        public bool ClosePartial(int quantity)
        {
            string token = "";
            return quantity > 0 && IntradayPosition != 0 && Client.Submit(IntradayPosition > 0 ? 10001 : 10000, Math.Min(quantity, CloseableShares), Symbol, 0.0, 0.0, 10008, 0, 10031, 0, 0,
                Account, "", "", 0.0, 0.0, DateTime.MinValue, DateTime.MinValue, 0, 0, 0.0, 0, 0, ref token);
        }
    }

    public class MbtPositions : MbtCollection<MbtPosition>
    {
        public MbtPosition Find(object account, string symbol)
        {
            lock (this) return this.FirstOrDefault(p => p.Account == account && p.Symbol == symbol);
        }
    }

    public class MbtOpenOrders : MbtCollection<MbtOrder>
    {
        internal MbtOrderClient Client;

        public bool CancelAll(object account)
        {
            MbtOrder[] orders;
            lock (this) orders = this.Where(o => o.Account == account).ToArray();
            string token = "";
            foreach (MbtOrder order in orders)
                Client.Cancel(order.OrderNumber, ref token);
            return true;
        }

        public bool CancelAllByAcctSymbol(object account, string symbol)
        {
            MbtOrder[] orders;
            lock (this) orders = this.Where(o => o.Account == account && o.Symbol == symbol).ToArray();
            string token = "";
            foreach (MbtOrder order in orders)
                Client.Cancel(order.OrderNumber, ref token);
            return true;
        }
    }

    /// <summary>The order client: connects and reports it (OnConnect, OnLogonSucceed, the orders server's
    /// health), takes orders (Submit, Cancel) for the user's one account on one route, fills them against
    /// the quotes and keeps the positions.</summary>
    public class MbtOrderClient : ConnectionPoints
    {
        readonly MbtComMgr manager;
        readonly MbtAccounts accounts = new MbtAccounts();
        readonly MbtCollection<MbtRoute> routes = new MbtCollection<MbtRoute> { new MbtRoute { Name = "MBTX" } };
        readonly MbtOpenOrders openOrders = new MbtOpenOrders();
        readonly MbtPositions positions = new MbtPositions();
        readonly MbtCollection<MbtOrder> histories = new MbtCollection<MbtOrder>();
        Timer matcher, health;
        int next;

        public MbtOrderClient(MbtComMgr manager) : base("08A3886E-798F-4F9D-9130-871326590FE7")
        {
            this.manager = manager;
            openOrders.Client = this;
        }

        internal string User
        {
            set
            {
                MbtAccount account = MbtAccount.Create();
                account.Client = this;
                account.Bank = "MBT";
                account.Branch = "1";
                account.Customer = value;
                account.Account = value + "1";
                account.MorningCash = 100000;
                lock (accounts) { accounts.Clear(); accounts.Add(account); }
            }
        }

        public bool SilentMode { get; set; }

        public MbtAccounts Accounts { get { return accounts; } }
        public MbtCollection<MbtRoute> Routes { get { return routes; } }
        public MbtOpenOrders OpenOrders { get { return openOrders; } }
        public MbtPositions Positions { get { return positions; } }
        public MbtCollection<MbtOrder> OrderHistories { get { return histories; } }

        public bool IsConnected() { return manager.IsConnected; }

        /// <summary>Connects: OnConnect and OnLogonSucceed at once; the orders server's logged-in health a
        /// moment later, as the server reports it on its own.</summary>
        public void Connect()
        {
            Raise("OnConnect", 0);
            Raise("OnLogonSucceed");
            health = new Timer(s => manager.Raise("OnHealthUpdate", 2, 4), null, 300, Timeout.Infinite); // siOrders, csLoggedIn
            matcher = new Timer(Match, null, 500, 500);
        }

        /// <summary>Takes an order: refused (false) for an unknown account or symbol or no quantity;
        /// otherwise submitted and acknowledged, a market order filled at once at the quote.</summary>
        public bool Submit(int buySell, int volume, string symbol, double price, double stopPrice, int tif, int capacity, int ordType, int volType, int displayQty,
            object acct, string market, string prefMMID, double priceOther, double priceOther2, DateTime timeActivate, DateTime timeExpire,
            int expMonth, int expYear, double strikePrice, int condType, int priceVsSpeed, ref string token)
        {
            MbtAccount account = acct as MbtAccount;
            double last;
            lock (manager.Quotes.Prices)
                if (account == null || volume <= 0 || !manager.Quotes.Prices.TryGetValue(symbol, out last) || (ordType == 10030 && price <= 0))
                {
                    token = "";
                    return false;
                }
            MbtOrder order = new MbtOrder
            {
                Account = account, BuySell = buySell, Capacity = capacity, OrderNumber = "MBT" + Interlocked.Increment(ref next), OrderType = ordType,
                PrefMMID = prefMMID, Price = price, StopLimit = stopPrice, Quantity = volume, DisplayQuantity = displayQty, Route = string.IsNullOrEmpty(market) ? "MBTX" : market,
                Symbol = symbol, TimeInForce = tif, VolumeType = volType, Acknowledged = true, CurrentEvent = "Submit",
                UTCDateTime = DateTime.UtcNow, Date = DateTime.Now.ToString("d"), Time = DateTime.Now.ToString("T")
            };
            token = order.Token;
            lock (openOrders) openOrders.Add(order);
            lock (histories) histories.Add(order.Entry("Order", "Submitted"));
            Raise("OnSubmit", order);
            Raise("OnAcknowledge", order);
            if (ordType != 10030)
                Fill(order, buySell == 10000 ? last + 0.01 : last - 0.01);
            return true;
        }

        /// <summary>Cancels a working order by its number: OnCancelPlaced and OnRemove; false for no such order.</summary>
        public bool Cancel(string orderNumber, ref string token)
        {
            MbtOrder order;
            lock (openOrders)
            {
                order = openOrders.FirstOrDefault(o => o.OrderNumber == orderNumber);
                if (order != null)
                    openOrders.Remove(order);
            }
            token = order != null ? order.Token : "";
            if (order == null)
                return false;
            order.Account.Cancels++;
            order.CurrentEvent = "Cancel";
            lock (histories) histories.Add(order.Entry("Cancel", "Cancelled"));
            Raise("OnCancelPlaced", order);
            Raise("OnRemove", order);
            return true;
        }

        /// <summary>Fills limit orders the quote has crossed.</summary>
        void Match(object state)
        {
            MbtOrder[] working;
            lock (openOrders) working = openOrders.ToArray();
            foreach (MbtOrder order in working)
            {
                double last;
                lock (manager.Quotes.Prices) last = manager.Quotes.Prices[order.Symbol];
                if (order.BuySell == 10000 ? last + 0.01 <= order.Price : last - 0.01 >= order.Price)
                    Fill(order, order.Price);
            }
        }

        /// <summary>Fills the whole order at the price: OnExecute, OnRemove, the position and the balance.</summary>
        void Fill(MbtOrder order, double price)
        {
            lock (openOrders)
                if (!openOrders.Remove(order))
                    return;
            int signed = order.BuySell == 10000 ? order.Quantity : -order.Quantity;
            MbtPosition position;
            bool added = false;
            lock (positions)
            {
                position = positions.Find(order.Account, order.Symbol);
                if (position == null)
                {
                    positions.Add(position = new MbtPosition { Client = this, Account = order.Account, Symbol = order.Symbol });
                    added = true;
                }
                int now = position.IntradayPosition + signed;
                if (position.IntradayPosition != 0 && Math.Sign(signed) != Math.Sign(position.IntradayPosition))
                {
                    // Closing shares realize the difference from the position's price.
                    double realized = Math.Min(order.Quantity, Math.Abs(position.IntradayPosition)) * (price - position.IntradayPrice) * Math.Sign(position.IntradayPosition);
                    position.RealizedPNL += realized;
                    order.Account.DailyRealizedPL += realized;
                    if (Math.Sign(now) == Math.Sign(signed)) position.IntradayPrice = price;
                }
                else
                    position.IntradayPrice = (position.IntradayPrice * position.IntradayPosition + price * signed) / now;
                position.IntradayPosition = now;
            }
            order.SharesFilled = order.Quantity;
            order.Price = price;
            order.CurrentEvent = "Execute";
            order.Account.Trades++;
            order.Account.Shares += order.Quantity;
            lock (histories) histories.Add(order.Entry("Execute", "Filled " + order.Quantity + " at " + price.ToString(CultureInfo.InvariantCulture)));
            Raise("OnExecute", order);
            Raise("OnRemove", order);
            Raise(added ? "OnPositionAdded" : "OnPositionUpdated", position);
            Raise("OnBalanceUpdate", order.Account);
        }
    }
}
