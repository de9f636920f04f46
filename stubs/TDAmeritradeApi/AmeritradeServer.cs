// Stand-in for the Ameritrade API server that 001 (Ameritrade vendor) reaches through its TAPILib.dll
// (here libTAPILib.so, stubs/TDAmeritradeApi/TAPILib.c). It checks the login against one user and
// password and answers with the stream status ("STATUS 2 4" logged in, "STATUS 2 3" login failed),
// and for each level 1 subscription ("SUB symbols 1", comma-separated symbols) sends a quote at once
// and then every 200 ms: "QUOTE symbol bid ask last high low open prevclose volume bidsize asksize lastsize".
// Orders ("ORDER mode request") are answered "REPLY ok|orderid=N~" and reported with their state
// ("OSTATE account N quantity symbol side kind duration price active"), or refused ("REPLY error|error=...").
// Bars ("CHART symbol minutes days": the last bars up to now, at most 100; "CHARTRANGE symbol from to
// DAILY|WEEKLY|MONTHLY": one bar per period) come as one line "BARS open,high,low,close,volume,second,day;...".
// Prices are made up from the symbol. It listens on 127.0.0.1 only.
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
        readonly TcpListener listener;
        readonly string user, password;

        public AmeritradeServer(int port, string user, string password)
        {
            this.user = user;
            this.password = password;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Address { get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The last price quoted for a symbol; bid is 0.01 below, ask 0.01 above.</summary>
        public static double LastOf(string symbol)
        {
            int sum = 0;
            foreach (char c in symbol) sum += c;
            return 50 + sum % 300;
        }

        public void Dispose() { listener.Stop(); }

        public static void Main(string[] args)
        {
            using (AmeritradeServer server = new AmeritradeServer(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("Ameritrade API server on " + server.Address + "; Enter stops it.");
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
                    new Thread(() => { try { Serve(client); } catch (Exception) { } client.Close(); }) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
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
            using (new Timer(delegate { lock (symbols) foreach (string s in symbols) Send(writer, s); }, null, 200, 200))
            {
                string line;
                while ((line = reader.ReadLine()) != null && line != "LOGOUT")
                {
                    string[] f = line.Split(' ');
                    if (f[0] == "ORDER" && f.Length == 3)
                        Order(writer, f[2]);
                    if (f[0] == "CHART" && f.Length == 4)
                        Bars(writer, f[1], DateTime.UtcNow, int.Parse(f[2]), Math.Min(100, int.Parse(f[3]) * 390 / int.Parse(f[2])));
                    if (f[0] == "CHARTRANGE" && f.Length == 5)
                        RangeBars(writer, f[1], f[2], f[3], f[4]);
                    if (f.Length != 3 || f[2] != "1")
                        continue;
                    lock (symbols)
                        foreach (string symbol in f[1].Split(','))
                        {
                            if (f[0] == "SUB" && !symbols.Contains(symbol))
                            {
                                symbols.Add(symbol);
                                Send(writer, symbol);
                            }
                            else if (f[0] == "UNSUB")
                                symbols.Remove(symbol);
                        }
                }
            }
        }

        /// <summary>
        /// count bars of the given minutes ending at end, oldest first, the last closing at LastOf(symbol):
        /// "BARS open,high,low,close,volume,second,day;...".
        /// </summary>
        static void Bars(StreamWriter writer, string symbol, DateTime end, int minutes, int count)
        {
            List<string> bars = new List<string>();
            for (int i = count - 1; i >= 0; i--)
                bars.Add(Bar(symbol, end.AddMinutes(-minutes * i), i));
            lock (writer)
                writer.WriteLine("BARS " + string.Join(";", bars));
        }

        /// <summary>One bar per day, week or month from "from" to "to" (yyyyMMdd), oldest first.</summary>
        static void RangeBars(StreamWriter writer, string symbol, string from, string to, string period)
        {
            DateTime first = DateTime.ParseExact(from, "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime last = DateTime.ParseExact(to, "yyyyMMdd", CultureInfo.InvariantCulture);
            List<DateTime> days = new List<DateTime>();
            for (DateTime d = last; d >= first; d = period == "MONTHLY" ? d.AddMonths(-1) : d.AddDays(period == "WEEKLY" ? -7 : -1))
                days.Insert(0, d);
            List<string> bars = new List<string>();
            for (int i = 0; i < days.Count; i++)
                bars.Add(Bar(symbol, days[i], days.Count - 1 - i));
            lock (writer)
                writer.WriteLine("BARS " + string.Join(";", bars));
        }

        static string Bar(string symbol, DateTime time, int back)
        {
            double close = LastOf(symbol) - back * 0.1;
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", close - 0.05, close + 0.2, close - 0.2, close,
                1000 + back, (int)time.TimeOfDay.TotalSeconds, (int)(time.Date - new DateTime(1970, 1, 1)).TotalDays);
        }

        static int orderNumber;

        /// <summary>
        /// A new order ("accountid=..~symbol=..~action=buy~ordtype=limit~price=..~quantity=..~expire=day~"):
        /// with a symbol and a positive quantity it is accepted ("ok|orderid=N~") and reported working
        /// (a market order is then reported filled, no longer active); otherwise it is refused.
        /// </summary>
        static void Order(StreamWriter writer, string request)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string kv in request.Split('~'))
            {
                int eq = kv.IndexOf('=');
                if (eq > 0)
                    p[kv.Substring(0, eq)] = kv.Substring(eq + 1);
            }
            double quantity;
            string symbol = p.ContainsKey("symbol") ? p["symbol"] : "";
            if (symbol == "" || !p.ContainsKey("quantity") || !double.TryParse(p["quantity"], NumberStyles.Float, CultureInfo.InvariantCulture, out quantity) || quantity <= 0)
            {
                lock (writer)
                    writer.WriteLine("REPLY error|error=Invalid quantity or symbol~");
                return;
            }
            int number = Interlocked.Increment(ref orderNumber);
            string side = p["action"] == "buy" ? "B" : p["action"] == "sellshort" ? "SS" : "S";
            string kind = p["ordtype"] == "market" ? "M" : p["ordtype"] == "limit" ? "L" : p["ordtype"] == "stop_market" ? "S" : "X";
            string account = p.ContainsKey("accountid") && p["accountid"] != "" ? p["accountid"] : "-";
            string price = p.ContainsKey("price") && p["price"] != "" ? p["price"] : "0";
            string state = string.Format("OSTATE {0} {1} {2} {3} {4} {5} {6} {7} ", account, number, quantity, symbol, side, kind, p["expire"] == "gtc" ? "GTD" : "D", price);
            lock (writer)
            {
                writer.WriteLine("REPLY ok|orderid=" + number + "~");
                writer.WriteLine(state + "1");
                if (kind == "M")
                    writer.WriteLine(state.Replace(" " + price + " ", " " + LastOf(symbol).ToString(CultureInfo.InvariantCulture) + " ") + "0");
            }
        }

        static void Send(StreamWriter writer, string symbol)
        {
            double last = LastOf(symbol);
            lock (writer)
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "QUOTE {0} {1} {2} {3} {4} {5} {6} {7} 150000 300 200 100",
                    symbol, last - 0.01, last + 0.01, last, last + 1, last - 1, last - 0.5, last - 0.25));
        }
    }
}
