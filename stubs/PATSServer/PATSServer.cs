// Stand-in for the PATS host and price gateways that 016 (PATSVendor) reaches through the PATS API
// stand-in (stubs/PATSApi). The host checks the logon against one user and password and answers
// with a LogonStatus code (1 succeeded, 6 invalid user, 7 invalid password); the price gateway sends
// a price for each subscribed contract at once and then every 200 ms, made up from the contract name.
// Orders ("ADD contract B|S lots type price") with at least one lot are answered "ADDED id" and
// reported "Working" (a market order is then "Filled" at the offer or bid), others "ERROR reason";
// "CANCEL id" reports a working order "Cancelled". It listens on 127.0.0.1 only.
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

        public PATSServer(int hostPort, int pricePort, string user, string password)
        {
            this.user = user;
            this.password = password;
            host = new TcpListener(IPAddress.Loopback, hostPort);
            price = new TcpListener(IPAddress.Loopback, pricePort);
            host.Start();
            price.Start();
            new Thread(() => Accept(host, ServeHost)) { IsBackground = true }.Start();
            new Thread(() => Accept(price, ServePrice)) { IsBackground = true }.Start();
        }

        public string HostAddress { get { return "127.0.0.1:" + ((IPEndPoint)host.LocalEndpoint).Port; } }
        public string PriceAddress { get { return "127.0.0.1:" + ((IPEndPoint)price.LocalEndpoint).Port; } }

        /// <summary>The price the gateway quotes for a contract: bid; offer is bid + 0.25.</summary>
        public static double BidOf(string contract)
        {
            int sum = 0;
            foreach (char c in contract) sum += c;
            return 1000 + sum % 500;
        }

        public void Dispose()
        {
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
            Dictionary<string, string> working = new Dictionary<string, string>();
            while (!stopped && (line = reader.ReadLine()) != null)
            {
                string[] f = line.Split(' ');
                if (f[0] == "ADD" && f.Length == 6)
                    AddOrder(writer, f, working);
                else if (f[0] == "CANCEL" && f.Length == 2 && working.ContainsKey(f[1]))
                {
                    writer.WriteLine("ORDER " + f[1] + " " + working[f[1]] + " Cancelled 0 0");
                    working.Remove(f[1]);
                }
                if (f[0] != "LOGON" || f.Length < 3)
                    continue;
                if (f[1] != user)
                    writer.WriteLine("STATUS 6 Invalid user");
                else if (f[2] != password)
                    writer.WriteLine("STATUS 7 Invalid password");
                else
                    writer.WriteLine("STATUS 1 Logon succeeded");
            }
        }

        int orders;

        void AddOrder(StreamWriter writer, string[] f, Dictionary<string, string> working)
        {
            int lots;
            if (!int.TryParse(f[3], out lots) || lots <= 0)
            {
                writer.WriteLine("ERROR Invalid lots");
                return;
            }
            string id = "PATS" + Interlocked.Increment(ref orders);
            string order = f[1] + " " + f[2] + " " + f[3] + " " + f[4] + " " + f[5];
            writer.WriteLine("ADDED " + id);
            writer.WriteLine("ORDER " + id + " " + order + " Working 0 0");
            if (f[4] == "MARKET")
            {
                double bid = BidOf(f[1]);
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "ORDER {0} {1} Filled {2} {3}", id, order, lots, f[2] == "B" ? bid + 0.25 : bid));
            }
            else
                working[id] = order;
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
                        if (f[0] == "SUB" && !contracts.Contains(f[1]))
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

        static void Send(StreamWriter writer, string contract)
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
