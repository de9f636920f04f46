// Stand-in for the PATS host and price gateways that PATSVendor reaches through the PATS API
// stand-in (stubs/PATSApi). The host checks the logon against one user and password and answers
// with a LogonStatus code (1 succeeded, 6 invalid user, 7 invalid password), and after a logon with the
// contracts it trades ("CONTRACTS a,b,..."). The price gateway sends a price for each subscribed contract
// at once and then every 200 ms; each contract's price starts from its name and moves a tick or two
// from the last price every 200 ms. Orders ("ADD contract B|S lots type price") on a known contract with
// at least one lot are answered "ADDED id" and reported "Working" (a market order is then "Filled" at the
// offer or bid, a limit order when the moving price reaches it), others "ERROR reason";
// "CANCEL id" reports a working order "Cancelled", "AMEND id lots price" reports it "Working" with its new lots
// and price. A logon is told the fills made so far. It listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PATSServer
{
    public class PATSServer : IDisposable
    {
        readonly TcpListener host;
        readonly TcpListener price;
        readonly string user, password;
        volatile bool stopped;

        /// <summary>The contracts the host trades and the gateway prices.</summary>
        public static readonly string[] Contracts = { "ESZ6", "ESH7", "NQZ6", "YMZ6", "CLF7", "GCG7", "ZNZ6", "FGBLZ6" };

        readonly Dictionary<string, double> bids = new Dictionary<string, double>();
        readonly Random random = new Random();
        readonly Timer ticker;
        class Working { public string Id, Order, Side, Type; public double Price; public int Lots; public StreamWriter Owner; }
        readonly Dictionary<string, Working> working = new Dictionary<string, Working>();
        /// <summary>The fills made for the user, told again at each logon.</summary>
        readonly List<string> fills = new List<string>();

        public PATSServer(int hostPort, int pricePort, string user, string password)
        {
            this.user = user;
            this.password = password;
            foreach (string c in Contracts)
                bids[c] = StartOf(c);
            ticker = new Timer(delegate { Tick(); }, null, 200, 200);
            host = new TcpListener(IPAddress.Loopback, hostPort);
            price = new TcpListener(IPAddress.Loopback, pricePort);
            host.Start();
            price.Start();
            new Thread(() => Accept(host, ServeHost)) { IsBackground = true }.Start();
            new Thread(() => Accept(price, ServePrice)) { IsBackground = true }.Start();
        }

        public string HostAddress { get { return "127.0.0.1:" + ((IPEndPoint)host.LocalEndpoint).Port; } }
        public string PriceAddress { get { return "127.0.0.1:" + ((IPEndPoint)price.LocalEndpoint).Port; } }

        /// <summary>The bid a contract starts at; offer is bid + 0.25.</summary>
        public static double StartOf(string contract)
        {
            int sum = 0;
            foreach (char c in contract) sum += c;
            return 1000 + sum % 500;
        }

        /// <summary>The bid of a known contract now (offer is bid + 0.25), or NaN.</summary>
        public double BidOf(string contract)
        {
            lock (bids)
                return bids.ContainsKey(contract) ? bids[contract] : double.NaN;
        }

        /// <summary>Moves each bid up to two ticks (0.25) from the last and fills the working limit orders it reaches.</summary>
        void Tick()
        {
            lock (bids)
                foreach (string c in Contracts)
                    bids[c] = Math.Max(0.25, bids[c] + (random.Next(5) - 2) * 0.25);
            lock (working)
                foreach (Working o in new List<Working>(working.Values))
                {
                    double bid = BidOf(o.Order.Split(' ')[0]);
                    if (o.Type == "LIMIT" && (o.Side == "B" ? bid + 0.25 <= o.Price : bid >= o.Price))
                    {
                        working.Remove(o.Id);
                        Fill(o.Owner, string.Format(CultureInfo.InvariantCulture, "ORDER {0} {1} Filled {2} {3}", o.Id, o.Order, o.Lots, o.Price));
                    }
                }
        }

        void Fill(StreamWriter writer, string line)
        {
            lock (fills)
                fills.Add(line);
            Report(writer, line);
        }

        static void Report(StreamWriter writer, string line)
        {
            try
            {
                lock (writer)
                    writer.WriteLine(line);
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            ticker.Dispose();
            stopped = true;
            host.Stop();
            price.Stop();
        }

        public static void Main(string[] args)
        {
            using (PATSServer server = new PATSServer(int.Parse(args[0]), int.Parse(args[1]), args[2], args[3]))
            {
                Console.WriteLine("PATS host on " + server.HostAddress + ", price on " + server.PriceAddress + "; Enter stops it.");
                Console.ReadLine();
            }
        }

        void Accept(TcpListener listener, Action<TcpClient> serve)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => { try { serve(client); } catch (Exception) { } client.Close(); }) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void ServeHost(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            string line;
            while (!stopped && (line = reader.ReadLine()) != null)
            {
                string[] f = line.Split(' ');
                if (f[0] == "ADD" && f.Length == 6)
                    AddOrder(writer, f);
                else if (f[0] == "AMEND" && f.Length == 4)
                    AmendOrder(writer, f);
                else if (f[0] == "CANCEL" && f.Length == 2)
                    lock (working)
                        if (working.ContainsKey(f[1]))
                        {
                            Report(writer, "ORDER " + f[1] + " " + working[f[1]].Order + " Cancelled 0 0");
                            working.Remove(f[1]);
                        }
                if (f[0] != "LOGON" || f.Length < 3)
                    continue;
                if (f[1] != user)
                    writer.WriteLine("STATUS 6 Invalid user");
                else if (f[2] != password)
                    writer.WriteLine("STATUS 7 Invalid password");
                else
                {
                    Report(writer, "STATUS 1 Logon succeeded");
                    Report(writer, "CONTRACTS " + string.Join(",", Contracts));
                    lock (fills)
                        foreach (string fill in fills)
                            Report(writer, fill);
                }
            }
        }

        int orders;

        void AddOrder(StreamWriter writer, string[] f)
        {
            int lots;
            double bid = BidOf(f[1]);
            if (double.IsNaN(bid))
            {
                Report(writer, "ERROR Unknown contract");
                return;
            }
            if (!int.TryParse(f[3], out lots) || lots <= 0)
            {
                Report(writer, "ERROR Invalid lots");
                return;
            }
            string id = "PATS" + Interlocked.Increment(ref orders);
            string order = f[1] + " " + f[2] + " " + f[3] + " " + f[4] + " " + f[5];
            lock (working)
            {
                Report(writer, "ADDED " + id);
                Report(writer, "ORDER " + id + " " + order + " Working 0 0");
                if (f[4] == "MARKET")
                    Fill(writer, string.Format(CultureInfo.InvariantCulture, "ORDER {0} {1} Filled {2} {3}", id, order, lots, f[2] == "B" ? bid + 0.25 : bid));
                else
                    working[id] = new Working { Id = id, Order = order, Side = f[2], Type = f[4], Lots = lots, Price = double.Parse(f[5], CultureInfo.InvariantCulture), Owner = writer };
            }
        }

        /// <summary>A working order takes the new lots (at least one) and price; others are left as they are.</summary>
        void AmendOrder(StreamWriter writer, string[] f)
        {
            int lots;
            lock (working)
            {
                Working o;
                if (!working.TryGetValue(f[1], out o) || !int.TryParse(f[2], out lots) || lots <= 0)
                    return;
                o.Lots = lots;
                o.Price = double.Parse(f[3], CultureInfo.InvariantCulture);
                o.Order = string.Join(" ", o.Order.Split(' ')[0], o.Side, f[2], o.Type, f[3]);
                Report(writer, "ORDER " + o.Id + " " + o.Order + " Working 0 0");
            }
        }

        void ServePrice(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            List<string> contracts = new List<string>();
            Timer timer = new Timer(delegate
            {
                lock (contracts)
                    foreach (string c in contracts)
                        Send(writer, c);
            }, null, 200, 200);
            try
            {
                string line;
                while (!stopped && (line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(' ');
                    lock (contracts)
                    {
                        if (f[0] == "SUB" && !contracts.Contains(f[1]) && !double.IsNaN(BidOf(f[1])))
                        {
                            contracts.Add(f[1]);
                            Send(writer, f[1]);
                        }
                        else if (f[0] == "UNSUB")
                            contracts.Remove(f[1]);
                    }
                }
            }
            finally { timer.Dispose(); }
        }

        void Send(StreamWriter writer, string contract)
        {
            double bid = BidOf(contract);
            try
            {
                lock (writer)
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "PRICE {0} {1} 10 {2} 12 {3} 1",
                        contract, bid, bid + 0.25, bid + 0.25));
            }
            catch (Exception) { }
        }
    }
}
