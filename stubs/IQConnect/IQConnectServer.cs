// Stand-in for the local IQConnect feed that IQFeedVendor reads: a plain TCP server on 127.0.0.1 with
// an admin port where the IQ32.dll stand-in (libIQ32.so) logs in with the user and password the vendor gives
// it, and, once a login is accepted, a level 1 port (time, fundamental and summary lines for each
// "w<symbol>", then update lines as the prices move), a level 2 port (market-maker "U" lines, also
// repeated as prices move) and a lookup port (daily/weekly/monthly/minute/tick history ending in !ENDMSG!),
// in the text shapes the vendor's code parses. A refused login keeps the feed ports shut, as IQConnect
// does when it cannot log in. History prices are made up from the symbol and the bar's time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IQConnect
{
    public class IQConnectServer : IDisposable
    {
        /// <summary>Symbols the stand-in knows, with a base price, exchange code and company; any other symbol is unknown.</summary>
        public static readonly Dictionary<string, object[]> Symbols = new Dictionary<string, object[]>
        {
            { "MSFT", new object[] { 27.50, "F", "MICROSOFT CORP" } },
            { "IBM", new object[] { 210.10, "D", "INTL BUSINESS MACHINES" } },
            { "AAPL", new object[] { 440.00, "F", "APPLE INC" } },
        };

        static readonly CultureInfo En = CultureInfo.InvariantCulture;
        readonly TcpListener[] listeners = new TcpListener[4];
        readonly int[] ports = new int[4];
        readonly string user, password;
        readonly Dictionary<string, double> last = new Dictionary<string, double>();
        readonly Dictionary<NetworkStream, KeyValuePair<int, HashSet<string>>> watchers = new Dictionary<NetworkStream, KeyValuePair<int, HashSet<string>>>();
        readonly Random random = new Random();
        readonly Timer ticker;
        bool feedUp, disposed;

        /// <summary>Listens on 127.0.0.1 on the admin port; the level 1, level 2 and lookup ports (0 picks a free
        /// one) open when a client logs in there with this user and password.</summary>
        public IQConnectServer(int level1Port, int level2Port, int lookupPort, int adminPort, string user, string password)
        {
            this.user = user;
            this.password = password;
            int[] wanted = { level1Port, level2Port, lookupPort, adminPort };
            TcpListener[] probes = new TcpListener[3];
            for (int i = 0; i < 4; i++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, wanted[i]);
                probe.Start();
                ports[i] = ((IPEndPoint)probe.LocalEndpoint).Port;
                if (i < 3) probes[i] = probe; else Start(3, probe);
            }
            // The feed ports are let go only after all four are picked, so no two of them are the same.
            foreach (TcpListener probe in probes) probe.Stop();
            foreach (KeyValuePair<string, object[]> symbol in Symbols)
                last[symbol.Key] = Price(symbol.Key, DateTime.UtcNow.Date);
            ticker = new Timer(Tick, null, 500, 500);
        }

        public int Port(int kind) { return ports[kind]; }

        /// <summary>The vendor's address setting for this server: host:level1,level2,lookup.</summary>
        public string Address { get { return string.Format("127.0.0.1:{0},{1},{2}", Port(0), Port(1), Port(2)); } }

        public void Dispose()
        {
            lock (listeners)
            {
                disposed = true;
                ticker.Dispose();
                foreach (TcpListener l in listeners) if (l != null) l.Stop();
            }
        }

        /// <summary>IQConnect.exe [L1 L2 LOOKUP ADMIN] [user password]: defaults 5009 9200 9100 9300, demo demo.</summary>
        public static void Main(string[] args)
        {
            int[] p = { 5009, 9200, 9100, 9300 };
            int n = 0;
            for (; n < args.Length && n < 4 && char.IsDigit(args[n][0]); n++) p[n] = int.Parse(args[n]);
            using (IQConnectServer server = new IQConnectServer(p[0], p[1], p[2], p[3], args.Length > n ? args[n] : "demo", args.Length > n + 1 ? args[n + 1] : "demo"))
            {
                Console.WriteLine("IQConnect stand-in on " + server.Address + ", admin port " + server.Port(3));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Start(int kind, TcpListener listener)
        {
            listeners[kind] = listener;
            new Thread(() => Accept(kind, listener)) { IsBackground = true }.Start();
        }

        /// <summary>Opens the feed ports after an accepted login and shuts them after a refused one.</summary>
        void SetFeed(bool up)
        {
            lock (listeners)
            {
                if (disposed || up == feedUp) return;
                feedUp = up;
                for (int i = 0; i < 3; i++)
                    if (up)
                    {
                        TcpListener listener = new TcpListener(IPAddress.Loopback, ports[i]);
                        listener.Start();
                        Start(i, listener);
                    }
                    else
                        listeners[i].Stop();
            }
        }

        void Accept(int kind, TcpListener listener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(kind, client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        /// <summary>Admin port: "S,SET LOGINID,user", "S,SET PASSWORD,password", then "S,CONNECT", answered
        /// "S,CONNECTED" or "S,LOGIN FAILED"; the feed ports follow the answer.</summary>
        void Admin(NetworkStream stream, string[] command, ref string login, ref string pass)
        {
            if (command.Length < 2 || command[0] != "S") return;
            if (command[1] == "SET LOGINID" && command.Length > 2) login = command[2];
            else if (command[1] == "SET PASSWORD" && command.Length > 2) pass = command[2];
            else if (command[1] == "CONNECT")
            {
                bool accepted = login == user && pass == password;
                SetFeed(accepted);
                Send(stream, accepted ? "S,CONNECTED" : "S,LOGIN FAILED");
            }
        }

        void Serve(int kind, TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string login = null, pass = null;
                    if (kind == 0)
                        Send(stream, "T," + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", En));
                    if (kind < 2)
                        lock (watchers) watchers[stream] = new KeyValuePair<int, HashSet<string>>(kind, new HashSet<string>());
                    StringBuilder command = new StringBuilder();
                    byte[] buffer = new byte[4096];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        foreach (char c in Encoding.ASCII.GetString(buffer, 0, n))
                        {
                            if (c != ';' && c != '\r' && c != '\n') { command.Append(c); continue; }
                            if (command.Length == 0) continue;
                            string text = command.ToString();
                            command.Length = 0;
                            if (text == "x") return;
                            if (kind == 3) Admin(stream, text.Split(','), ref login, ref pass);
                            else if (kind == 2) Lookup(stream, text.Split(','));
                            else if (text[0] == 'w') Watch(stream, kind, text.Substring(1));
                            else if (text[0] == 'r') lock (watchers) watchers[stream].Value.Remove(text.Substring(1));
                        }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                finally { lock (watchers) watchers.Remove(client.GetStream()); }
            }
        }

        /// <summary>Every half second each symbol's last price moves a few cents from where it was; every
        /// watcher of a symbol gets its new summary (level 1 "Q") or market-maker lines (level 2).</summary>
        void Tick(object state)
        {
            List<KeyValuePair<NetworkStream, string[]>> due = new List<KeyValuePair<NetworkStream, string[]>>();
            lock (watchers)
            {
                lock (last)
                    foreach (string symbol in Symbols.Keys)
                    {
                        double basePrice = (double)Symbols[symbol][0], price = last[symbol] + 0.01 * random.Next(-3, 4);
                        last[symbol] = Math.Round(Math.Min(basePrice * 1.015, Math.Max(basePrice * 0.985, price)), 2);
                    }
                foreach (KeyValuePair<NetworkStream, KeyValuePair<int, HashSet<string>>> w in watchers)
                    foreach (string symbol in w.Value.Value)
                        due.Add(new KeyValuePair<NetworkStream, string[]>(w.Key, Lines(w.Value.Key, symbol, true)));
            }
            foreach (KeyValuePair<NetworkStream, string[]> d in due)
                try { foreach (string line in d.Value) Send(d.Key, line); }
                catch (Exception) { }
        }

        static void Send(NetworkStream stream, string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line + "\r\n");
            lock (stream) stream.Write(data, 0, data.Length);
        }

        /// <summary>A price for the symbol at the time: a daily swing, and for times within a day a smaller one.</summary>
        static double Price(string symbol, DateTime time)
        {
            return (double)Symbols[symbol][0] * (1 + 0.01 * Math.Sin(time.Date.Ticks / TimeSpan.TicksPerDay) + 0.003 * Math.Sin(time.TimeOfDay.TotalMinutes / 23));
        }

        static string F(double value) { return value.ToString("0.00##", En); }

        /// <summary>Level 1: a fundamental (F) and a summary (P) line; level 2: one U line per market maker; unknown: n / E.</summary>
        void Watch(NetworkStream stream, int kind, string symbol)
        {
            if (!Symbols.ContainsKey(symbol))
            {
                Send(stream, kind == 0 ? "n," + symbol : "E,!SYMBOL_NOT_FOUND!," + symbol);
                return;
            }
            lock (watchers) watchers[stream].Value.Add(symbol);
            foreach (string line in Lines(kind, symbol, false))
                Send(stream, line);
        }

        /// <summary>The lines for the symbol at its last price: level 1 a summary (P, or Q for an update), after
        /// a fundamental line when first watched; level 2 a U line per market maker.</summary>
        string[] Lines(int kind, string symbol, bool update)
        {
            DateTime now = DateTime.UtcNow;
            double price, prev = Price(symbol, now.Date.AddDays(-1));
            lock (last) price = last[symbol];
            List<string> lines = new List<string>();
            if (kind == 0)
            {
                string[] f = new string[26];
                f[0] = "F"; f[1] = symbol; f[2] = (string)Symbols[symbol][1]; f[24] = (string)Symbols[symbol][2];
                if (!update) lines.Add(string.Join(",", f));
                // P,symbol,exchange,last,change,change%,volume,lastsize,high,low,bid,ask,bidsize,asksize,tick,bidtick,range,time,oi,open,close
                lines.Add(string.Join(",", update ? "Q" : "P", symbol, (string)Symbols[symbol][1], F(price), F(price - prev),
                    F((price - prev) / prev * 100), "125000", "100", F(Math.Max(price, prev * 1.01)), F(Math.Min(price, prev * 0.99)), F(price - 0.01), F(price + 0.01),
                    "300", "200", "173", "0", F(prev * 0.02), now.ToString("HH:mm:ss", En), "0", F(prev), F(prev), ""));
                return lines.ToArray();
            }
            // U,symbol,mmid,ask,bid,asksize,bidsize,time,date,bidtime,asktime,source
            foreach (string mmid in new[] { "NSDQ", "ARCA" })
                lines.Add(string.Join(",", "U", symbol, mmid, F(price + 0.02), F(price - 0.02), "400", "500",
                    now.ToString("HH:mm:ss", En), now.ToString("yyyy-MM-dd", En), "", "", "1"));
            return lines.ToArray();
        }

        /// <summary>History: HD/HW/HN,symbol,count; HM,symbol,days,minutes; HX,symbol,count. Newest row first, then !ENDMSG!.</summary>
        static void Lookup(NetworkStream stream, string[] request)
        {
            if (request.Length < 3 || request[0].Length != 2 || request[0][0] != 'H') return;
            string symbol = request[1];
            if (!Symbols.ContainsKey(symbol))
            {
                Send(stream, "!ERROR! Invalid symbol.");
                return;
            }
            int count = int.Parse(request[2], En);
            DateTime t = DateTime.UtcNow;
            StringBuilder rows = new StringBuilder();
            if (request[0] == "HM")
            {
                int minutes = request.Length > 3 ? int.Parse(request[3], En) : 1;
                t = t.AddTicks(-(t.Ticks % (minutes * TimeSpan.TicksPerMinute)));
                count = count * 1440 / minutes;
            }
            else if (request[0] != "HX")
                t = t.Date;
            for (int i = 0; i < count; i++)
            {
                double p = Price(symbol, t);
                string time = t.ToString("yyyy-MM-dd HH:mm:ss", En);
                if (request[0] == "HX")
                    rows.Append(string.Join(",", time, F(p), "100", (100 * (count - i)).ToString(En), F(p - 0.01), F(p + 0.01), i.ToString(En)));
                else if (request[0] == "HM")
                {
                    // An intraday bar opens at the price at its start and closes at the price at its end.
                    double open = Price(symbol, t.AddMinutes(-int.Parse(request[3], En))), high = Math.Max(open, p) * 1.001, low = Math.Min(open, p) * 0.999;
                    rows.Append(string.Join(",", time, F(high), F(low), F(open), F(p), "150000", "1500"));
                }
                else
                    rows.Append(string.Join(",", time, F(p * 1.01), F(p * 0.99), F(p * 0.995), F(p), "150000", "1500"));
                rows.Append("\r\n");
                switch (request[0])
                {
                    case "HD": do t = t.AddDays(-1); while (t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday); break;
                    case "HW": t = t.AddDays(-7); break;
                    case "HN": t = t.AddMonths(-1); break;
                    case "HM": t = t.AddMinutes(-int.Parse(request[3], En)); break;
                    default: t = t.AddSeconds(-1); break;
                }
            }
            rows.Append("!ENDMSG!");
            Send(stream, rows.ToString());
        }
    }
}
