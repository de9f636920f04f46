// Stand-in for the PRINOBEX feed server that PrinobexVendor reaches through its native TickerApi.dll
// (here libTickerApi.so, stubs/TickerApi/TickerApi.c). It checks the logon against one user and password
// ("LOGIN user password" -> "OK" or "REFUSED"), and for each subscribed symbol ("SUB symbol secType
// exchange flags", flags 5 subscribe, 8 stop) sends a quote record at once and then every 200 ms:
// "REC 2 secType exchange symbol 2:10:last 4:10:bid 6:10:ask 3:5:size 5:5:bidsize 7:5:asksize 16:5:volume".
// It knows a list of symbols (Known); their prices start from the symbol and move a few cents from the
// last price every 200 ms. A symbol it does not know is answered with a recap record (type 3) whose
// response status (field 3848) says "not enough data", and a chart request for it with a chart record
// carrying only that status. It listens on 127.0.0.1 only.
// Dispose closes its clients, as a stopped server does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PrinobexFeedServer
{
    public class PrinobexFeedServer : IDisposable
    {
        /// <summary>The port the vendor's listener connects to.</summary>
        public const int Port = 18247;

        /// <summary>The symbols the feed knows: stocks and the forex pairs as the feed names them.</summary>
        public static readonly string[] Known = { "IBM", "MSFT", "AAPL", "GOOG", "INTC", "CSCO", "ORCL", "DELL", "AMZN", "GE", "EURUSDCOMP", "GBPUSDCOMP", "USDJPYCOMP" };

        /// <summary>The "not enough data" response status (field 3848) of a refused request.</summary>
        const int NoData = 0x20000;

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        readonly string user, password;
        readonly Dictionary<string, double> last = new Dictionary<string, double>();
        readonly Random random = new Random();
        readonly Timer ticker;
        readonly List<TcpClient> clients = new List<TcpClient>();

        public PrinobexFeedServer(string user, string password)
        {
            this.user = user;
            this.password = password;
            foreach (string symbol in Known)
                last[symbol] = StartOf(symbol);
            listener.Start();
            ticker = new Timer(delegate
            {
                lock (last)
                    foreach (string symbol in Known)
                        last[symbol] = Math.Max(0.1, Math.Round(last[symbol] + (random.Next(11) - 5) * 0.01, 2));
            }, null, 200, 200);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>The price a known symbol starts at.</summary>
        public static double StartOf(string symbol)
        {
            int sum = 0;
            foreach (char c in symbol) sum += c;
            return 20 + sum % 200;
        }

        /// <summary>The last price of a known symbol (bid is 0.05 below, ask 0.05 above), or NaN.</summary>
        public double LastOf(string symbol)
        {
            lock (last)
                return last.ContainsKey(symbol) ? last[symbol] : double.NaN;
        }

        public void Dispose() { ticker.Dispose(); listener.Stop(); lock (clients) clients.ForEach(c => c.Close()); }

        public static void Main(string[] args)
        {
            using (new PrinobexFeedServer(args[0], args[1]))
            {
                Console.WriteLine("PRINOBEX feed server on 127.0.0.1:" + Port + "; Enter stops it.");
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

        void Serve(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            string[] login = (reader.ReadLine() ?? "").Split(' ');
            if (login.Length != 3 || login[0] != "LOGIN" || login[1] != user || login[2] != password)
            {
                writer.WriteLine("REFUSED");
                return;
            }
            writer.WriteLine("OK");
            Dictionary<string, string[]> symbols = new Dictionary<string, string[]>();
            using (new Timer(delegate { lock (symbols) foreach (string[] s in symbols.Values) Send(writer, s); }, null, 200, 200))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(' ');
                    if (line.StartsWith("CMD GraphicRequest "))
                        SendChart(writer, line);
                    if (f[0] != "SUB" || f.Length != 5)
                        continue;
                    lock (symbols)
                    {
                        if (f[4] == "5" && double.IsNaN(LastOf(f[1])))
                            writer.WriteLine("REC 3 " + f[2] + " " + f[3] + " " + f[1] + " 3848:5:" + NoData);
                        else if (f[4] == "5")
                        {
                            symbols[f[1] + " " + f[3]] = f;
                            Send(writer, f);
                        }
                        else if (f[4] == "8")
                            symbols.Remove(f[1] + " " + f[3]);
                    }
                }
            }
        }

        int volume;

        /// <summary>
        /// "GraphicRequest /qsymbol=S /resolution=R/StartTime=31.12.2099/Number=-N/Quotes": the last N bars of
        /// R minutes (R above 0; 30313 is a month) up to now, oldest first, as chart records (type 13),
        /// closing at the last price of S. A forex symbol comes as EURUSDCOMPx: the records name it EURUSDCOMP.
        /// </summary>
        void SendChart(StreamWriter writer, string line)
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(line,
                @"/qsymbol=(\S+) /resolution=(\d+)/StartTime=\S+?/Number=-(\d+)");
            if (!m.Success)
                return;
            string symbol = m.Groups[1].Value.EndsWith("COMPx") ? m.Groups[1].Value.TrimEnd('x') : m.Groups[1].Value;
            int resolution = int.Parse(m.Groups[2].Value), count = int.Parse(m.Groups[3].Value);
            int minutes = resolution == 30313 ? 43200 : resolution;
            double last = LastOf(symbol);
            if (double.IsNaN(last))
            {
                lock (writer)
                    writer.WriteLine("REC 13 1 0 " + symbol + " 3848:5:" + NoData);
                return;
            }
            DateTime now = DateTime.UtcNow;
            for (int i = count - 1; i >= 0 && minutes > 0; i--)
            {
                DateTime t = now.AddMinutes(-minutes * i);
                double close = last - i * 0.1;
                lock (writer)
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture,
                        "REC 13 1 0 {0} 117:5:{1} 24:5:{2} 23:5:{3} 22:5:{4} 25:5:{5} 26:5:{6} 16:5:{7} 17:10:{8} 18:10:{9} 19:10:{10} 20:10:{11}",
                        symbol, resolution, t.Year, t.Month, t.Day, t.Hour, t.Minute, 1000 + i, close - 0.05, close + 0.2, close - 0.2, close));
            }
        }

        void Send(StreamWriter writer, string[] request)
        {
            double last = LastOf(request[1]);
            lock (writer)
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "REC 2 {0} {1} {2} 2:10:{3} 4:10:{4} 6:10:{5} 3:5:100 5:5:300 7:5:200 16:5:{6}",
                    request[2], request[3], request[1], last, last - 0.05, last + 0.05, Interlocked.Increment(ref volume)));
        }
    }
}
