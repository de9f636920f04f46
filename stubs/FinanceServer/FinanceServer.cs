// Stand-in for the retired Yahoo!Finance and GoogleFinance HTTP services read by YHOOVendor (FinanceVendor):
// the Yahoo quotes.csv and table.csv, the Google historical CSV, quote page and ClientLogin, in the
// shapes the vendor's code parses. It listens on 127.0.0.1 only; closing prices are made up from the
// symbol and the date, so they repeat from run to run; the live quote moves from its last price on
// every quote request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace FinanceServer
{
    /// <summary>
    /// Answers HTTP/1.0 requests on the loopback address, one request per connection, with the CSV
    /// and HTML shapes of the Yahoo and Google finance services. Those services served market data,
    /// but here every price comes from a fixed base per symbol: closes follow a sine of the day
    /// number, and live quotes take a random step from the last value.
    /// </summary>
    public class FinanceServer : IDisposable
    {
        /// <summary>Symbols the stand-in knows, with a base price; any other symbol is unknown.</summary>
        public static readonly Dictionary<string, double> Symbols = new Dictionary<string, double>
        {
            { "MSFT", 27.50 }, { "IBM", 210.10 }, { "AAPL", 440.00 }, { "EURUSD=x", 1.3050 }, { "EURUSD", 1.3050 }
        };

        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");
        static readonly Dictionary<string, double> LastPrices = new Dictionary<string, double>();
        static readonly Random Steps = new Random();
        readonly TcpListener listener;

        /// <summary>Starts listening on 127.0.0.1 at the given port (0 picks a free one).</summary>
        public FinanceServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public string BaseAddress { get { return "http://127.0.0.1:" + Port; } }

        public void Dispose() { listener.Stop(); }

        public static void Main(string[] args)
        {
            using (FinanceServer server = new FinanceServer(args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                Console.WriteLine("FinanceServer on " + server.BaseAddress + " (set FINANCE_SERVICES_URL to it); Enter stops it.");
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
                    ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
                }
            }
            catch (Exception) { } // stopped
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    stream.ReadTimeout = 5000;
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = reader.ReadLine().Split(' ');
                    int length = 0;
                    for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15).Trim());
                    char[] body = new char[length];
                    for (int read = 0; read < length; ) read += reader.Read(body, read, length - read);

                    int status = 200;
                    string answer = Answer(requestLine[0], requestLine[1], ref status);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    string head = "HTTP/1.0 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: "
                                  + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception) { }
            }
        }

        /// <summary>Query values unescaped, '+' kept as it is (Yahoo joins symbols with '+').</summary>
        static Dictionary<string, string> Query(string target)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            int q = target.IndexOf('?');
            if (q >= 0)
                foreach (string pair in target.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) query[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            return query;
        }

        static string Answer(string method, string target, ref int status)
        {
            string path = target.Split('?')[0];
            Dictionary<string, string> query = Query(target);
            switch (path)
            {
                case "/d/quotes.csv": return YahooQuotes(query["s"].Split('+'), query["f"]);
                case "/table.csv":
                    return YahooHistory(query["s"], Date(query["c"], int.Parse(query["a"]) + 1, query["b"]),
                                        Date(query["f"], int.Parse(query["d"]) + 1, query["e"]), query["g"], ref status);
                case "/finance/historical":
                    return GoogleHistory(query["q"], DateTime.Parse(query["startdate"].Replace('+', ' '), En),
                                         DateTime.Parse(query["enddate"].Replace('+', ' '), En), query["histperiod"], ref status);
                case "/finance": return GoogleQuotePage(query["q"]);
                // The real ClientLogin checks the posted account and password. This stub ignores
                // the request body and method and answers every call with the same fixed tokens.
                case "/accounts/ClientLogin": return "SID=standin\nLSID=standin\nAuth=standin-token\n";
            }
            // Any feeds path gives an empty feed, where the real service returned feed entries.
            if (path.StartsWith("/finance/feeds/")) return "<feed/>";
            status = 404;
            return "";
        }

        static DateTime Date(string year, int month, string day)
        {
            return new DateTime(int.Parse(year), month, int.Parse(day));
        }

        /// <summary>A made-up closing price of a known symbol on a day.</summary>
        static double Price(string symbol, DateTime day)
        {
            // Unlike the real services, a close is not market data. It is the base price scaled by
            // up to 2% along a sine of the day count, so a given day gives the same value on every
            // run.
            return Math.Round(Symbols[symbol] * (1 + 0.02 * Math.Sin(day.Date.Ticks / TimeSpan.TicksPerDay)), 4);
        }

        /// <summary>The live price of a known symbol: today's price at first, then a small step from the
        /// last one on each call.</summary>
        static double Live(string symbol, DateTime now)
        {
            lock (LastPrices)
            {
                double last;
                last = LastPrices.TryGetValue(symbol, out last) ? last * (1 + (Steps.NextDouble() - 0.5) * 0.002) : Price(symbol, now);
                return LastPrices[symbol] = Math.Round(last, 4);
            }
        }

        static string F(double value) { return value.ToString("0.####", CultureInfo.InvariantCulture); }

        /// <summary>One line per symbol in the order asked, with the f= field codes in their order;
        /// an unknown symbol gets N/A in every field.</summary>
        static string YahooQuotes(string[] symbols, string fields)
        {
            StringBuilder csv = new StringBuilder();
            DateTime now = DateTime.UtcNow;
            foreach (string symbol in symbols)
            {
                bool known = Symbols.ContainsKey(symbol);
                double last = known ? Live(symbol, now) : 0, prev = known ? Price(symbol, now.AddDays(-1)) : 0;
                List<string> values = new List<string>();
                foreach (Match code in Regex.Matches(fields, "[a-z][0-9]?"))
                {
                    string v;
                    switch (code.Value)
                    {
                        case "b": case "b3": v = F(last - 0.01); break;
                        case "a": case "b2": v = F(last + 0.01); break;
                        case "c": v = "\"" + (last - prev).ToString("+0.00;-0.00", CultureInfo.InvariantCulture) + " - "
                                      + ((last - prev) / prev * 100).ToString("+0.00;-0.00", CultureInfo.InvariantCulture) + "%\""; break;
                        case "k2": v = "\"N/A - " + ((last - prev) / prev * 100).ToString("+0.00;-0.00", CultureInfo.InvariantCulture) + "%\""; break;
                        case "c6": v = "\"" + (last - prev).ToString("+0.00;-0.00", CultureInfo.InvariantCulture) + "\""; break;
                        case "o": v = F(prev); break;
                        case "h": v = F(Math.Max(last, prev) + 0.05); break;
                        case "g": v = F(Math.Min(last, prev) - 0.05); break;
                        case "p": v = F(prev); break;
                        case "l1": v = F(last); break;
                        case "d1": v = "\"" + now.Month + "/" + now.Day + "/" + now.Year + "\""; break;
                        case "t1": v = "\"" + now.ToString("h:mmtt", En).ToLower() + "\""; break;
                        case "a5": case "b6": v = "500"; break;
                        case "k3": v = "100"; break;
                        default: v = "N/A"; break;
                    }
                    values.Add(known ? v : (v.StartsWith("\"") ? "\"N/A\"" : "N/A"));
                }
                csv.Append(string.Join(",", values.ToArray())).Append("\r\n");
            }
            return csv.ToString();
        }

        /// <summary>Bars from start to end, newest first: weekdays (d), Mondays (w) or the first of each
        /// month (m); dividends (v) are none. Day, week or month bars of an unknown symbol are a 404.</summary>
        static IEnumerable<DateTime> Bars(DateTime start, DateTime end, string period)
        {
            for (DateTime day = end.Date; day >= start.Date; day = day.AddDays(-1))
            {
                if (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday) continue;
                if ((period == "w" || period == "weekly") && day.DayOfWeek != DayOfWeek.Monday) continue;
                if (period == "m" && day.Day != 1) continue;
                yield return day;
            }
        }

        static string Bar(string symbol, DateTime day)
        {
            double close = Price(symbol, day), open = Price(symbol, day.AddDays(-1));
            return F(open) + "," + F(Math.Max(open, close) + 0.05) + "," + F(Math.Min(open, close) - 0.05) + "," + F(close) + "," + (1000000 + day.Day * 1000);
        }

        static string YahooHistory(string symbol, DateTime start, DateTime end, string period, ref int status)
        {
            // Dividend requests get only the header, for any symbol, whereas Yahoo listed the
            // symbol's dividends.
            if (period == "v") return "Date,Dividends\n";
            if (!Symbols.ContainsKey(symbol)) { status = 404; return ""; }
            StringBuilder csv = new StringBuilder("Date,Open,High,Low,Close,Volume,Adj Close\n");
            foreach (DateTime day in Bars(start, end, period))
            {
                string bar = Bar(symbol, day);
                csv.Append(day.ToString("yyyy-MM-dd")).Append(',').Append(bar).Append(',').Append(bar.Split(',')[3]).Append('\n');
            }
            return csv.ToString();
        }

        static string GoogleHistory(string symbol, DateTime start, DateTime end, string period, ref int status)
        {
            if (!Symbols.ContainsKey(symbol)) { status = 404; return ""; }
            StringBuilder csv = new StringBuilder("Date,Open,High,Low,Close,Volume\n");
            foreach (DateTime day in Bars(start, end, period))
                csv.Append(day.ToString("d-MMM-yy", En)).Append(',').Append(Bar(symbol, day)).Append('\n');
            return csv.ToString();
        }

        /// <summary>The quote page's marks that the Google source looks for: the "pr" price span, then
        /// Open:, High:, Low:, Vol: each followed by a span. An unknown symbol gets a page without them.</summary>
        static string GoogleQuotePage(string symbol)
        {
            if (!Symbols.ContainsKey(symbol)) return "<html><body>No match for " + symbol + "</body></html>";
            DateTime now = DateTime.UtcNow;
            double last = Live(symbol, now), prev = Price(symbol, now.AddDays(-1));
            return "<html><body><span class=\"pr\">" + F(last) + "</span>"
                   + "<table><tr><td>Open:</td><td><span>" + F(prev) + "</span></td></tr>"
                   + "<tr><td>High:</td><td><span>" + F(Math.Max(last, prev) + 0.05) + "</span></td></tr>"
                   + "<tr><td>Low:</td><td><span>" + F(Math.Min(last, prev) - 0.05) + "</span></td></tr>"
                   + "<tr><td>Vol:</td><td><span>1.5M</span></td></tr></table></body></html>";
        }
    }
}
