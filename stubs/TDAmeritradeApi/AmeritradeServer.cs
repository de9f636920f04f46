// Stand-in for the Ameritrade API server that AmeritradeVendor reaches through its TAPILib.dll
// (here libTAPILib.so, stubs/TDAmeritradeApi/TAPILib.c). It checks the login against one user and
// password and answers with the stream status ("STATUS 2 4" logged in, "STATUS 2 3" login failed).
// It knows a list of stocks (Known) and the options of the chains it has served; their prices move from
// the last price every 200 ms. For each level 1 subscription ("SUB symbols 1", comma-separated) of a
// known symbol it sends a quote at once and then every 200 ms: "QUOTE symbol bid ask last high low open
// prevclose volume bidsize asksize lastsize seconds" (its clock, like the bars', runs four hours behind
// UTC); unknown symbols get nothing. Level 2 ("SUB symbols 7"): "DEPTH symbol mmid,price,size,ms;...|
// mmid,price,size,ms;..." (bids, asks, ms into the New York day) around the last price.
// News ("SUB *ALL* 5"): every 3 s a story on the symbol that moved most, "NEWS symbol id seconds
// source|headline|link". Option chains ("CHAIN symbol"): "CHAINDATA symbol symbol,C|P,yyyyMMdd,strike;..."
// (strikes around the last price, two expiries), "CHAINDATA symbol" for an unknown symbol.
// Orders ("ORDER mode request"; mode 1 new, 3 cancel, 5 replace) are answered "REPLY ok|orderid=N~"
// (cancel: "REPLY cancel ok|orderid=N~") or refused ("REPLY error|error=...") and reported with their
// state ("OSTATE account N quantity symbol side kind duration price active filled averageprice").
// Market orders fill at once at the ask or bid; limit and stop orders when the moving price reaches them.
// The fills make the account's cash and positions. Accounts: "ACCOUNTS" -> "ANSWER id",
// "ASTATE id" -> "ANSWER id user customer", "AINFO id" -> "ANSWER <balances> <positions>", and
// "BALANCES id" -> "BALANCE <balances>" and "POSITIONS id <positions>", "LASTORDERS id" -> the OSTATE
// of each of the account's orders; <balances> is "id cash longvalue shortvalue", <positions>
// "count symbol,LONG|SHORT,price,quantity;...".
// Bars ("CHART symbol minutes days": the last bars up to now, at most 100; "CHARTRANGE symbol from to
// DAILY|WEEKLY|MONTHLY": one bar per period) come as one line "BARS open,high,low,close,volume,second,day;...",
// closing at the symbol's last price; "BARS " (none) for an unknown symbol. It listens on 127.0.0.1 only.
// Dispose closes its clients, as a stopped server does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AmeritradeServer
{
    public class AmeritradeServer : IDisposable
    {
        /// <summary>The stocks this server knows, with the price each starts at.</summary>
        public static readonly string[] Known = { "IBM", "MSFT", "AAPL", "GOOG", "INTC", "CSCO", "ORCL", "DELL", "AMZN", "YHOO", "GE", "XOM", "SPY", "QQQQ" };

        class Ticket
        {
            public int Number;
            public string Account, Symbol, Side, Kind, Duration;
            public double Quantity, Price, StopPrice, Filled, AveragePrice;
            public bool Active = true;
            public StreamWriter Owner;
        }

        class Position { public double Quantity, Price; }

        readonly TcpListener listener;
        readonly string user, password, account;
        readonly Dictionary<string, double> last = new Dictionary<string, double>();
        readonly Dictionary<string, double> open = new Dictionary<string, double>();
        readonly Dictionary<string, double> optionStrike = new Dictionary<string, double>();
        readonly List<Ticket> orders = new List<Ticket>();
        readonly Dictionary<string, Position> positions = new Dictionary<string, Position>();
        readonly Random random = new Random();
        readonly Timer ticker;
        readonly List<TcpClient> clients = new List<TcpClient>();
        double cash = 100000;
        int orderNumber;

        public AmeritradeServer(int port, string user, string password)
        {
            this.user = user;
            this.password = password;
            int sum = 0;
            foreach (char c in user) sum = sum * 31 + c;
            account = (10000000 + (sum & 0x7fffffff) % 90000000).ToString(CultureInfo.InvariantCulture);
            foreach (string symbol in Known)
                open[symbol] = last[symbol] = StartOf(symbol);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            ticker = new Timer(delegate { Tick(); }, null, 200, 200);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Address { get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The account number the user trades in.</summary>
        public string Account { get { return account; } }

        /// <summary>The price a known stock starts at.</summary>
        public static double StartOf(string symbol)
        {
            int sum = 0;
            foreach (char c in symbol) sum += c;
            return 50 + sum % 300;
        }

        /// <summary>The last price of a symbol the server knows, or NaN.</summary>
        public double LastOf(string symbol)
        {
            lock (last)
                return last.ContainsKey(symbol) ? last[symbol] : double.NaN;
        }

        public void Dispose() { ticker.Dispose(); listener.Stop(); lock (clients) clients.ForEach(c => c.Close()); }

        public static void Main(string[] args)
        {
            using (AmeritradeServer server = new AmeritradeServer(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("Ameritrade API server on " + server.Address + ", account " + server.Account + "; Enter stops it.");
                Console.ReadLine();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    new Thread(() => { try { Serve(client); } catch (Exception) { } client.Close(); }) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        /// <summary>Moves every price a few cents from its last value (options with their stock) and fills the orders it reaches.</summary>
        void Tick()
        {
            List<Ticket> filled = new List<Ticket>();
            lock (last)
            {
                foreach (string symbol in new List<string>(last.Keys))
                    if (!optionStrike.ContainsKey(symbol))
                        last[symbol] = Math.Max(1, Math.Round(last[symbol] + (random.Next(11) - 5) * 0.01, 2));
                foreach (string option in optionStrike.Keys)
                    last[option] = OptionPrice(option);
                lock (orders)
                    foreach (Ticket o in orders)
                    {
                        if (!o.Active || o.Kind == "M" || !last.ContainsKey(o.Symbol))
                            continue;
                        double price = last[o.Symbol];
                        bool buy = o.Side == "B";
                        bool reached = o.Kind == "L" ? (buy ? price + 0.01 <= o.Price : price - 0.01 >= o.Price)
                                                     : (buy ? price >= o.StopPrice : price <= o.StopPrice);
                        if (reached)
                        {
                            Fill(o, o.Kind == "L" ? o.Price : price);
                            filled.Add(o);
                        }
                    }
            }
            foreach (Ticket o in filled)
                SendState(o.Owner, o);
        }

        /// <summary>An option's price: its stock's intrinsic value plus a time value that shrinks with the distance to the strike.</summary>
        double OptionPrice(string option)
        {
            string stock = option.Substring(0, option.Length - 2);
            double strike = optionStrike[option], price = last[stock];
            bool call = option[option.Length - 2] < 'M';
            double intrinsic = Math.Max(0, call ? price - strike : strike - price);
            return Math.Round(intrinsic + Math.Max(0.05, 2 - Math.Abs(price - strike) * 0.2), 2);
        }

        void Serve(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            string[] login = (reader.ReadLine() ?? "").Split(' ');
            if (login.Length != 3 || login[0] != "LOGIN" || login[1] != user || login[2] != password)
            {
                writer.WriteLine("STATUS 2 3");
                return;
            }
            writer.WriteLine("STATUS 2 4");
            List<string> symbols = new List<string>();
            List<string> books = new List<string>();
            bool news = false;
            Dictionary<string, double> told = new Dictionary<string, double>();
            int ticks = 0;
            // A client whose connection is gone is closed, which ends its reading below and with it this timer.
            using (new Timer(delegate
            {
                try
                {
                    lock (symbols)
                    {
                        foreach (string s in symbols) Send(writer, s);
                        foreach (string s in books) SendBook(writer, s);
                        if (news && ++ticks % 15 == 0)
                            SendNews(writer, told);
                    }
                }
                catch (Exception) { client.Close(); }
            }, null, 200, 200))
            {
                string line;
                while ((line = reader.ReadLine()) != null && line != "LOGOUT")
                {
                    string[] f = line.Split(' ');
                    if (f[0] == "ORDER" && f.Length == 3)
                        Order(writer, int.Parse(f[1]), f[2]);
                    if (f[0] == "CHART" && f.Length == 4)
                        Bars(writer, f[1], DateTime.UtcNow.AddHours(-4), int.Parse(f[2]), Math.Min(100, int.Parse(f[3]) * 390 / int.Parse(f[2])));
                    if (f[0] == "CHARTRANGE" && f.Length == 5)
                        RangeBars(writer, f[1], f[2], f[3], f[4]);
                    if (f[0] == "CHAIN" && f.Length == 2)
                        Chain(writer, f[1]);
                    if (f[0] == "ACCOUNTS")
                        Write(writer, "ANSWER " + account);
                    if (f[0] == "ASTATE" && f.Length == 2)
                        Write(writer, f[1] == account ? "ANSWER " + account + " " + user + " " + user : "ANSWER");
                    if (f[0] == "AINFO" && f.Length == 2)
                        Write(writer, f[1] == account ? "ANSWER " + Balances() + " " + Positions() : "ANSWER");
                    if (f[0] == "BALANCES" && f.Length == 2 && f[1] == account)
                    {
                        Write(writer, "BALANCE " + Balances());
                        Write(writer, "POSITIONS " + account + " " + Positions());
                    }
                    if (f[0] == "LASTORDERS" && f.Length == 2)
                        lock (orders)
                            foreach (Ticket o in orders)
                                if (o.Account == f[1])
                                    SendState(writer, o);
                    if (f.Length != 3 || (f[2] != "1" && f[2] != "7" && f[2] != "5"))
                        continue;
                    List<string> list = f[2] == "7" ? books : symbols;
                    lock (symbols)
                    {
                        if (f[2] == "5")
                            news = f[0] == "SUB";
                        else
                            foreach (string symbol in f[1].Split(','))
                            {
                                if (f[0] == "SUB" && !list.Contains(symbol) && !double.IsNaN(LastOf(symbol)))
                                {
                                    list.Add(symbol);
                                    if (list == symbols) Send(writer, symbol); else SendBook(writer, symbol);
                                }
                                else if (f[0] == "UNSUB")
                                    list.Remove(symbol);
                            }
                    }
                }
            }
        }

        static void Write(StreamWriter writer, string line)
        {
            lock (writer)
                writer.WriteLine(line);
        }

        /// <summary>"account cash longvalue shortvalue": the cash left by the fills and the positions at their last prices.</summary>
        string Balances()
        {
            double longValue = 0, shortValue = 0;
            Dictionary<string, double> held = new Dictionary<string, double>();
            lock (orders)
                foreach (KeyValuePair<string, Position> p in positions)
                    held[p.Key] = p.Value.Quantity;
            foreach (KeyValuePair<string, double> p in held)
            {
                double value = p.Value * LastOf(p.Key);
                if (value > 0) longValue += value; else shortValue -= value;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00} {2:0.00} {3:0.00}", account, cash, longValue, shortValue);
        }

        /// <summary>"count symbol,LONG|SHORT,price,quantity;..." of the open positions.</summary>
        string Positions()
        {
            List<string> list = new List<string>();
            lock (orders)
                foreach (KeyValuePair<string, Position> p in positions)
                    if (p.Value.Quantity != 0)
                        list.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", p.Key, p.Value.Quantity > 0 ? "LONG" : "SHORT", p.Value.Price, Math.Abs(p.Value.Quantity)));
            return list.Count + " " + string.Join(";", list);
        }

        /// <summary>
        /// Level 2 of a symbol: five bids below and five asks above the last price, one market maker each.
        /// </summary>
        void SendBook(StreamWriter writer, string symbol)
        {
            string[] makers = { "NSDQ", "ARCA", "BATS", "EDGX", "NITE" };
            double price = LastOf(symbol);
            // The book's times are milliseconds into the day in New York, as the vendor reads them.
            int ms = (int)TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "America/New_York").TimeOfDay.TotalMilliseconds;
            List<string> bids = new List<string>(), asks = new List<string>();
            for (int i = 0; i < makers.Length; i++)
            {
                bids.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1:0.00},{2},{3}", makers[i], price - 0.01 * (i + 1), 100 * (i + 1 + random.Next(5)), ms));
                asks.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1:0.00},{2},{3}", makers[(i + 2) % makers.Length], price + 0.01 * (i + 1), 100 * (i + 1 + random.Next(5)), ms));
            }
            Write(writer, "DEPTH " + symbol + " " + string.Join(";", bids) + "|" + string.Join(";", asks));
        }

        static int newsNumber;

        /// <summary>A story on the known stock whose price moved most since the last story told about it.</summary>
        void SendNews(StreamWriter writer, Dictionary<string, double> told)
        {
            string symbol = null;
            double move = -1;
            foreach (string s in Known)
            {
                double was = told.ContainsKey(s) ? told[s] : StartOf(s);
                if (Math.Abs(LastOf(s) - was) > move)
                {
                    move = Math.Abs(LastOf(s) - was);
                    symbol = s;
                }
            }
            double now = LastOf(symbol), before = told.ContainsKey(symbol) ? told[symbol] : StartOf(symbol);
            told[symbol] = now;
            int id = Interlocked.Increment(ref newsNumber);
            string headline = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.00} to {3:0.00}", symbol, now >= before ? "rises" : "falls", Math.Abs(now - before), now);
            Write(writer, string.Format(CultureInfo.InvariantCulture, "NEWS {0} N{1} {2} Ameritrade|{3}|http://127.0.0.1/news/{1}",
                symbol, id, (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds, headline));
        }

        /// <summary>
        /// The option chain of a known stock: calls and puts at five strikes around its last price, for the
        /// next two monthly expiries. An option's symbol is the stock's, a month letter (A-L calls, M-X puts) and
        /// a strike letter; the options are then known and quoted like the stock.
        /// </summary>
        void Chain(StreamWriter writer, string symbol)
        {
            double price = LastOf(symbol);
            if (double.IsNaN(price) || optionStrike.ContainsKey(symbol))
            {
                Write(writer, "CHAINDATA " + symbol);
                return;
            }
            List<string> records = new List<string>();
            DateTime month = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1);
            lock (last)
                for (int m = 1; m <= 2; m++)
                {
                    DateTime expiry = month.AddMonths(m);
                    for (int k = -2; k <= 2; k++)
                    {
                        double strike = Math.Round(price / 5) * 5 + k * 5;
                        for (int put = 0; put <= 1; put++)
                        {
                            string option = symbol + (char)('A' + expiry.Month - 1 + put * 12) + (char)('C' + k);
                            optionStrike[option] = strike;
                            last[option] = OptionPrice(option);
                            records.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:yyyyMMdd},{3}", option, put == 0 ? "C" : "P", expiry.AddDays(14), strike));
                        }
                    }
                }
            Write(writer, "CHAINDATA " + symbol + " " + string.Join(";", records));
        }

        /// <summary>
        /// count bars of the given minutes ending at end, oldest first, the last closing at the symbol's last
        /// price: "BARS open,high,low,close,volume,second,day;...".
        /// </summary>
        void Bars(StreamWriter writer, string symbol, DateTime end, int minutes, int count)
        {
            List<string> bars = new List<string>();
            for (int i = double.IsNaN(LastOf(symbol)) ? -1 : count - 1; i >= 0; i--)
                bars.Add(Bar(symbol, end.AddMinutes(-minutes * i), i));
            Write(writer, "BARS " + string.Join(";", bars));
        }

        /// <summary>One bar per day, week or month from "from" to "to" (yyyyMMdd), oldest first.</summary>
        void RangeBars(StreamWriter writer, string symbol, string from, string to, string period)
        {
            DateTime first = DateTime.ParseExact(from, "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime last = DateTime.ParseExact(to, "yyyyMMdd", CultureInfo.InvariantCulture);
            List<DateTime> days = new List<DateTime>();
            for (DateTime d = last; d >= first && !double.IsNaN(LastOf(symbol)); d = period == "MONTHLY" ? d.AddMonths(-1) : d.AddDays(period == "WEEKLY" ? -7 : -1))
                days.Insert(0, d);
            List<string> bars = new List<string>();
            for (int i = 0; i < days.Count; i++)
                bars.Add(Bar(symbol, days[i], days.Count - 1 - i));
            Write(writer, "BARS " + string.Join(";", bars));
        }

        string Bar(string symbol, DateTime time, int back)
        {
            double close = LastOf(symbol) - back * 0.1;
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", close - 0.05, close + 0.2, close - 0.2, close,
                1000 + back, (int)time.TimeOfDay.TotalSeconds, (int)(time.Date - new DateTime(1970, 1, 1)).TotalDays);
        }

        static Dictionary<string, string> Parse(string request)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string kv in request.Split('~'))
            {
                int eq = kv.IndexOf('=');
                if (eq > 0)
                    p[kv.Substring(0, eq)] = kv.Substring(eq + 1);
                else if (kv != "")
                    p["ids"] = kv;
            }
            return p;
        }

        static double Number(Dictionary<string, string> p, string key)
        {
            double value;
            return p.ContainsKey(key) && double.TryParse(p[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        static string Kind(string ordtype)
        {
            return ordtype == "market" ? "M" : ordtype == "limit" ? "L" : ordtype == "stop_market" ? "S" : "X";
        }

        /// <summary>
        /// Mode 1, a new order ("accountid=..~symbol=..~action=buy~ordtype=limit~price=..~quantity=..~expire=day~"):
        /// with a known symbol and a positive quantity it is accepted ("ok|orderid=N~") and reported working;
        /// a market order is then filled. Mode 3, cancel ("accountid=..~N,M"): the working orders named are
        /// cancelled. Mode 5, replace ("accountid=..~orderid=N~ordtype=..~price=..~actprice=..~quantity=..~expire=.."):
        /// the working order is cancelled and a new one with the new values takes its place.
        /// </summary>
        void Order(StreamWriter writer, int mode, string request)
        {
            Dictionary<string, string> p = Parse(request);
            if (mode == 3)
            {
                List<Ticket> cancelled = new List<Ticket>();
                lock (orders)
                    foreach (string id in (p.ContainsKey("ids") ? p["ids"] : "").Split(','))
                    {
                        Ticket o = orders.Find(x => x.Number.ToString() == id && x.Active);
                        if (o != null)
                        {
                            o.Active = false;
                            cancelled.Add(o);
                        }
                    }
                lock (writer)
                {
                    writer.WriteLine(cancelled.Count > 0 ? "REPLY cancel ok|orderid=" + p["ids"] + "~" : "REPLY error|error=No working order " + (p.ContainsKey("ids") ? p["ids"] : "") + "~");
                    foreach (Ticket o in cancelled)
                        SendState(writer, o);
                }
                return;
            }
            Ticket order = new Ticket { Owner = writer };
            double quantity = Number(p, "quantity");
            if (mode == 5)
            {
                Ticket old;
                lock (orders)
                    old = orders.Find(x => p.ContainsKey("orderid") && x.Number.ToString() == p["orderid"] && x.Active);
                if (old == null || quantity <= 0)
                {
                    Write(writer, old == null ? "REPLY error|error=No working order~" : "REPLY error|error=Invalid quantity~");
                    return;
                }
                old.Active = false;
                order.Account = old.Account;
                order.Symbol = old.Symbol;
                order.Side = old.Side;
                SendState(writer, old);
            }
            else
            {
                order.Symbol = p.ContainsKey("symbol") ? p["symbol"] : "";
                if (double.IsNaN(LastOf(order.Symbol)) || quantity <= 0)
                {
                    Write(writer, "REPLY error|error=Invalid quantity or symbol~");
                    return;
                }
                order.Account = p.ContainsKey("accountid") && p["accountid"] != "" ? p["accountid"] : "-";
                order.Side = p["action"] == "buy" ? "B" : p["action"] == "sellshort" ? "SS" : "S";
            }
            order.Quantity = quantity;
            order.Kind = Kind(p.ContainsKey("ordtype") ? p["ordtype"] : "");
            order.Duration = p.ContainsKey("expire") && p["expire"] == "gtc" ? "GTD" : "D";
            order.Price = Number(p, "price");
            order.StopPrice = Number(p, "actprice");
            lock (orders)
            {
                order.Number = ++orderNumber;
                orders.Add(order);
            }
            lock (writer)
            {
                writer.WriteLine("REPLY ok|orderid=" + order.Number + "~");
                SendState(writer, order);
                if (order.Kind == "M")
                {
                    double price = LastOf(order.Symbol);
                    lock (orders)
                        Fill(order, order.Side == "B" ? price + 0.01 : price - 0.01);
                    SendState(writer, order);
                }
            }
        }

        /// <summary>Fills the whole order at price: the position in its symbol and the cash change with it. The caller holds the orders lock.</summary>
        void Fill(Ticket o, double price)
        {
            o.Active = false;
            o.Filled = o.Quantity;
            o.AveragePrice = price;
            double signed = o.Side == "B" ? o.Quantity : -o.Quantity;
            Position p;
            if (!positions.TryGetValue(o.Symbol, out p))
                positions[o.Symbol] = p = new Position();
            if (p.Quantity == 0 || Math.Sign(p.Quantity) == Math.Sign(signed))
                p.Price = (p.Price * Math.Abs(p.Quantity) + price * o.Quantity) / (Math.Abs(p.Quantity) + o.Quantity);
            else if (Math.Abs(signed) > Math.Abs(p.Quantity))
                p.Price = price;
            p.Quantity += signed;
            cash -= signed * price;
        }

        static void SendState(StreamWriter writer, Ticket o)
        {
            try
            {
                Write(writer, string.Format(CultureInfo.InvariantCulture, "OSTATE {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}", o.Account, o.Number, o.Quantity, o.Symbol,
                    o.Side, o.Kind, o.Duration, o.Kind == "S" ? o.StopPrice : o.Price, o.Active ? 1 : 0, o.Filled, o.AveragePrice));
            }
            catch (Exception) { }
        }

        void Send(StreamWriter writer, string symbol)
        {
            double price = LastOf(symbol), first;
            lock (last)
                first = open.ContainsKey(symbol) ? open[symbol] : price;
            Write(writer, string.Format(CultureInfo.InvariantCulture, "QUOTE {0} {1:0.00} {2:0.00} {3:0.00} {4:0.00} {5:0.00} {6:0.00} {7:0.00} 150000 300 200 100 {8}",
                symbol, price - 0.01, price + 0.01, price, Math.Max(price, first) + 0.5, Math.Min(price, first) - 0.5, first, first - 0.25, ServerSeconds(DateTime.UtcNow)));
        }

        /// <summary>Seconds since 1970 on the server's clock, which runs four hours behind UTC (the vendor's ServerTime).</summary>
        static long ServerSeconds(DateTime utc)
        {
            return (long)(utc.AddHours(-4) - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}
