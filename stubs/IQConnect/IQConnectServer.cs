// Stand-in for the local IQConnect feed that 013 (IQFeed vendor) reads: a plain TCP server on 127.0.0.1 with
// a level 1 port (time, fundamental and summary lines for each "w<symbol>"), a level 2 port (market-maker
// "U" lines) and a lookup port (daily/weekly/monthly/minute/tick history ending in !ENDMSG!), in the text
// shapes the vendor's code parses. Prices are made up from the symbol and the date, so they repeat.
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
        readonly TcpListener[] listeners = new TcpListener[3];

        /// <summary>Listens on 127.0.0.1 on the level 1, level 2 and lookup ports (0 picks a free one).</summary>
        public IQConnectServer(int level1Port, int level2Port, int lookupPort)
        {
            int[] ports = { level1Port, level2Port, lookupPort };
            for (int i = 0; i < 3; i++)
            {
                listeners[i] = new TcpListener(IPAddress.Loopback, ports[i]);
                listeners[i].Start();
                int kind = i;
                new Thread(() => Accept(kind)) { IsBackground = true }.Start();
            }
        }

        public int Port(int kind) { return ((IPEndPoint)listeners[kind].LocalEndpoint).Port; }

        /// <summary>The vendor's address setting for this server: host:level1,level2,lookup.</summary>
        public string Address { get { return string.Format("127.0.0.1:{0},{1},{2}", Port(0), Port(1), Port(2)); } }

        public void Dispose() { foreach (TcpListener l in listeners) l.Stop(); }

        public static void Main(string[] args)
        {
            int[] p = { 5009, 9200, 9100 };
            for (int i = 0; i < args.Length && i < 3; i++) p[i] = int.Parse(args[i]);
            using (IQConnectServer server = new IQConnectServer(p[0], p[1], p[2]))
            {
                Console.WriteLine("IQConnect stand-in on " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Accept(int kind)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listeners[kind].AcceptTcpClient();
                    new Thread(() => Serve(kind, client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void Serve(int kind, TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    if (kind == 0)
                        Send(stream, "T," + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", En));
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
                            if (kind == 2) Lookup(stream, text.Split(','));
                            else if (text[0] == 'w') Watch(stream, kind, text.Substring(1));
                        }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        static void Send(NetworkStream stream, string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line + "\r\n");
            lock (stream) stream.Write(data, 0, data.Length);
        }

        static double Price(string symbol, DateTime day)
        {
            return (double)Symbols[symbol][0] * (1 + 0.01 * Math.Sin(day.Date.Ticks / TimeSpan.TicksPerDay));
        }

        static string F(double value) { return value.ToString("0.00##", En); }

        /// <summary>Level 1: a fundamental (F) and a summary (P) line; level 2: one U line per market maker; unknown: n / E.</summary>
        static void Watch(NetworkStream stream, int kind, string symbol)
        {
            if (!Symbols.ContainsKey(symbol))
            {
                Send(stream, kind == 0 ? "n," + symbol : "E,!SYMBOL_NOT_FOUND!," + symbol);
                return;
            }
            DateTime now = DateTime.UtcNow;
            double last = Price(symbol, now), prev = Price(symbol, now.AddDays(-1));
            if (kind == 0)
            {
                string[] f = new string[26];
                f[0] = "F"; f[1] = symbol; f[2] = (string)Symbols[symbol][1]; f[24] = (string)Symbols[symbol][2];
                Send(stream, string.Join(",", f));
                // P,symbol,exchange,last,change,change%,volume,lastsize,high,low,bid,ask,bidsize,asksize,tick,bidtick,range,time,oi,open,close
                Send(stream, string.Join(",", "P", symbol, (string)Symbols[symbol][1], F(last), F(last - prev),
                    F((last - prev) / prev * 100), "125000", "100", F(last * 1.01), F(last * 0.99), F(last - 0.01), F(last + 0.01),
                    "300", "200", "173", "0", F(last * 0.02), now.ToString("HH:mm:ss", En), "0", F(prev), F(prev), ""));
                return;
            }
            // U,symbol,mmid,ask,bid,asksize,bidsize,time,date,bidtime,asktime,source
            foreach (string mmid in new[] { "NSDQ", "ARCA" })
                Send(stream, string.Join(",", "U", symbol, mmid, F(last + 0.02), F(last - 0.02), "400", "500",
                    now.ToString("HH:mm:ss", En), now.ToString("yyyy-MM-dd", En), "", "", "1"));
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
