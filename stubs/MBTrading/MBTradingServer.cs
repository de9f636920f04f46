// Stand-in for MB Trading's "MIROLIA Direct" servers (MBTradingVendor), all on 127.0.0.1:
// the permission server (MIROLIAPermissionServer), the quote server the permission server names
// (MIROLIAMsgProcessor always uses its port 5020) and the history server (MIROLIAFixHistoryStream).
// Started on its own: mono bin/MBTrading.exe USER PASSWORD [PERMISSION_PORT HISTORY_PORT] [SYMBOL=PRICE ...]
// (defaults 5030, 1776, IBM=210.10 MSFT=27.50). Quotes move from the last price every half second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace MBTrading
{
    public class MBTradingServer : IDisposable
    {
        readonly string user, password;
        readonly Dictionary<string, double> prices;
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly Random random = new Random();

        public int PermissionPort { get; private set; }
        public int HistoryPort { get; private set; }

        /// <param name="prices">opening last price by symbol; a quote's bid and ask stand 0.01 around the last</param>
        public MBTradingServer(string user, string password, Dictionary<string, double> prices, int quotePort = 5020, int permissionPort = 0, int historyPort = 0)
        {
            this.user = user;
            this.password = password;
            this.prices = new Dictionary<string, double>(prices);
            PermissionPort = Listen(permissionPort, Permission);
            Listen(quotePort, Quotes);
            HistoryPort = Listen(historyPort, History);
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: MBTrading.exe USER PASSWORD [PERMISSION_PORT HISTORY_PORT] [SYMBOL=PRICE ...]");
                return;
            }
            int n = args.Length > 3 && !args[2].Contains("=") ? 4 : 2;
            Dictionary<string, double> prices = args.Skip(n).Select(a => a.Split('=')).ToDictionary(a => a[0], a => double.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
            if (prices.Count == 0)
                prices = new Dictionary<string, double> { { "IBM", 210.10 }, { "MSFT", 27.50 } };
            using (MBTradingServer server = new MBTradingServer(args[0], args[1], prices, 5020, n == 4 ? int.Parse(args[2]) : 5030, n == 4 ? int.Parse(args[3]) : 1776))
            {
                Console.WriteLine("MBTrading stand-in: permission server 127.0.0.1:{0}, quote server 127.0.0.1:5020, history server 127.0.0.1:{1}", server.PermissionPort, server.HistoryPort);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        int Listen(int port, Action<TcpClient, Stream> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        lock (clients) clients.Add(client);
                        new Thread(() => { try { using (client) serve(client, client.GetStream()); } catch (Exception) { } }) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>One "C|tag=value;tag=value" line: the code and the fields.</summary>
        static Dictionary<string, string> ReadMessage(Stream s, out char code)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                line.Append((char)b);
            code = line.Length > 0 ? line[0] : '\0';
            if (b < 0 && line.Length == 0)
                return null;
            return line.ToString().Substring(Math.Min(2, line.Length)).Split(';').Where(f => f.Contains('='))
                       .ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => f.Substring(f.IndexOf('=') + 1));
        }

        static void Send(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
            s.Flush();
        }

        static string Field(Dictionary<string, string> m, string tag)
        {
            string v;
            return m.TryGetValue(tag, out v) ? v : null;
        }

        // Logon "L": 100 login, 133 the password (as the vendor sends it here, where its encryption
        // COM server is absent). 'G' names the quote server (105) and carries accounts and routes.
        void Permission(TcpClient client, Stream s)
        {
            char code;
            Dictionary<string, string> m = ReadMessage(s, out code);
            if (code != 'L' || Field(m, "100") != user || Field(m, "133") != password)
            {
                Send(s, "D|103=Invalid login or password\n");
                return;
            }
            Send(s, "G|105=127.0.0.1;119=" + DateTime.UtcNow.ToString("HH:mm:ss") + ";120=<AcctMRU>" + user + "1,</AcctMRU><MiroliaRoutes><MBTX/></MiroliaRoutes>\n");
            while (ReadMessage(s, out code) != null) { }
        }

        // Logon "L" (100 login, 101 password, or 133 as the vendor sends it for MIROLIA_HASH), then "S" subscriptions
        // and "U" unsubscriptions (1003 symbol, 2000 service): level 1 (20000) is answered with a "1" quote,
        // level 2 (20001) with an ask and a bid "2" row per market maker; both again each time the price moves.
        // A logged-in client gets a "9" heartbeat every 10 s, so its watchdog hears from a live feed while nothing is watched.
        void Quotes(TcpClient client, Stream s)
        {
            char code;
            Dictionary<string, string> m;
            HashSet<string> level1 = new HashSet<string>(), level2 = new HashSet<string>();
            bool open = true, loggedIn = false;
            int ticks = 0;
            new Thread(() =>
            {
                try
                {
                    while (open)
                    {
                        Thread.Sleep(500);
                        lock (s)
                        {
                            foreach (string symbol in level1) { Move(symbol); Send(s, Level1(symbol)); }
                            foreach (string symbol in level2) Send(s, Level2(symbol));
                            if (loggedIn && ++ticks % 20 == 0) Send(s, "9|100=" + user + "\n");
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                while ((m = ReadMessage(s, out code)) != null)
                {
                    string symbol = Field(m, "1003") ?? "", service = Field(m, "2000");
                    lock (s)
                        if (code == 'L')
                            Send(s, (loggedIn = Field(m, "100") == user && (Field(m, "101") ?? Field(m, "133")) == password) ? "G|100=" + user + "\n" : "D|103=Invalid login or password\n");
                        else if (!prices.ContainsKey(symbol))
                            continue;
                        else if (code == 'S' && service == "20000" && level1.Add(symbol))
                            Send(s, Level1(symbol));
                        else if (code == 'S' && service == "20001" && level2.Add(symbol))
                            Send(s, Level2(symbol));
                        else if (code == 'U')
                            (service == "20001" ? level2 : level1).Remove(symbol);
                }
            }
            finally { open = false; }
        }

        /// <summary>Moves the symbol's last price up to three cents from where it was.</summary>
        void Move(string symbol)
        {
            lock (prices)
                prices[symbol] = Math.Max(0.05, Math.Round(prices[symbol] + 0.01 * random.Next(-3, 4), 2));
        }

        string Level1(string symbol)
        {
            double last;
            lock (prices) last = prices[symbol];
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "1|1003={0};2002={1};2003={2};2004={3};2005=100;2006=200;2007=10;2012=5000;2043={4}\n",
                symbol, last, last - 0.01, last + 0.01, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss"));
        }

        // 2017 side (20010 ask, 20011 bid), 2016 market maker, 2018 price, 2019 size, 2044 time, 2024 "O" open.
        string Level2(string symbol)
        {
            double last;
            lock (prices) last = prices[symbol];
            StringBuilder rows = new StringBuilder();
            string[] makers = { "ARCA", "ISLD:NSDQ" };
            for (int i = 0; i < makers.Length; i++)
                foreach (string side in new[] { "20010", "20011" })
                    rows.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "2|1003={0};2017={1};2016={2};2018={3};2019={4};2044={5};2024=O\n",
                        symbol, side, makers[i], side == "20010" ? last + 0.01 * (i + 1) : last - 0.01 * (i + 1), 100 * (i + 1), DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss"));
            return rows.ToString();
        }

        // Request: "8=FIX.4.2;9=n;35=h;49=login;50=sha256(password);55=symbol;...;563=seconds;...;567=count;...;10=sum;".
        // Answer: the same header with 35=i, then a four-digit row count and '\n' (the vendor starts
        // reading 10 bytes past "35=i;"), then one row a bar, newest first:
        // intraday "seconds since 1970|open|high|low|close|volume", daily "yyyyMMdd|open|high|low|close|volume".
        void History(TcpClient client, Stream s)
        {
            StringBuilder request = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                request.Append((char)b);
                string text = request.ToString();
                int trailer = text.LastIndexOf(";10=");
                if (trailer >= 0 && text.EndsWith(";") && text.Length > trailer + 4)
                    break;
            }
            Dictionary<string, string> m = request.ToString().Split(';').Where(f => f.Contains('='))
                .GroupBy(f => f.Substring(0, f.IndexOf('='))).ToDictionary(g => g.Key, g => g.First().Substring(g.Key.Length + 1));
            string hash = string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password)).Select(x => x.ToString("x2")));
            double last;
            bool known;
            lock (prices) known = prices.TryGetValue(Field(m, "55") ?? "", out last);
            if (Field(m, "49") != user || Field(m, "50") != hash || !known)
            {
                Send(s, "8=FIX.4.2;9=0;35=j;");
                return;
            }
            int seconds = int.Parse(Field(m, "563")), count = int.Parse(Field(m, "567"));
            StringBuilder rows = new StringBuilder();
            DateTime now = DateTime.UtcNow;
            for (int i = 0; i < count; i++)
            {
                double open = last + i * 0.1, close = open + 0.05;
                string time = seconds >= 60
                    ? ((long)(now.AddSeconds(-seconds * (i + 1)) - new DateTime(1970, 1, 1)).TotalSeconds / seconds * seconds).ToString()
                    : now.AddDays(-i).ToString("yyyyMMdd");
                rows.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|{4}|{5}\n", time, open, close + 0.1, open - 0.1, close, 100 + i);
            }
            string body = count.ToString("0000") + "\n" + rows;
            Send(s, "8=FIX.4.2;9=" + body.Length + ";35=i;" + body);
        }

        public void Dispose()
        {
            foreach (TcpListener l in listeners) l.Stop();
            lock (clients) foreach (TcpClient c in clients) c.Close();
        }
    }
}
