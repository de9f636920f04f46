// Stand-in for the PATS API, the PatSystems client library that PATSVendor logs on and takes
// prices through. Only what PATSMsgProcessor calls: host and price addresses, logon with its status
// callback (the LogonStatus codes), price subscriptions with a price callback, logoff. It talks a
// plain line protocol to the stand-in gateways of stubs/PATSServer:
//   host:  "LOGON user password reset testmode"  ->  "STATUS code reason" (and after a logon
//          "CONTRACTS a,b,...", the contracts the host trades; others are refused ptErrUnknownContract)
//   price: "SUB contract" / "UNSUB contract"      ->  "PRICE contract bid bidvol offer offervol last lastvol"
//   host:  "ADD contract B|S lots type price" / "CANCEL orderid" / "AMEND orderid lots price"
//                                                 ->  "ADDED orderid" or "ERROR reason" (to ADD), and
//          "ORDER orderid contract B|S lots type price state filled averageprice" as the order moves
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace PATSAPI
{
    public delegate void LogonStatusProc(int status, string reason);
    public delegate void PriceProc(string contract, double bid, int bidVolume, double offer, int offerVolume, double last, int lastVolume);
    public delegate void DisconnectProc(string reason);
    public delegate void OrderProc(string orderId, string contract, bool buy, int lots, string orderType, double price, string state, int filled, double averagePrice);

    public class PatsApi : IDisposable
    {
        public const int ptSuccess = 0;
        public const int ptErrNotConnected = 1;
        public const int ptErrNotLoggedOn = 2;
        public const int ptErrRejected = 3;
        public const int ptErrUnknownContract = 4;

        string hostAddress, hostPort, priceAddress, pricePort;
        bool testMode;
        TcpClient host, price;
        StreamWriter hostWriter, priceWriter;
        bool loggedOn;
        readonly System.Collections.Generic.List<string> contracts = new System.Collections.Generic.List<string>();

        public event LogonStatusProc LogonStatus;
        public event PriceProc PriceUpdate;
        public event DisconnectProc Disconnected;
        public event OrderProc OrderUpdate;

        readonly object hostLock = new object();
        string addAnswer;
        readonly System.Threading.AutoResetEvent added = new System.Threading.AutoResetEvent(false);

        public void ptSetHostAddress(string address, string port) { hostAddress = address; hostPort = port; }
        public void ptSetPriceAddress(string address, string port) { priceAddress = address; pricePort = port; }
        public void ptEnableTestMode(bool enabled) { testMode = enabled; }
        public bool ptLoggedOn { get { return loggedOn; } }

        /// <summary>
        /// Connects to the host and sends the logon; the answer comes through LogonStatus (also when
        /// the host cannot be reached: ptLogonFailed). On success the price connection is opened.
        /// </summary>
        public int ptLogOn(string user, string password, bool reset)
        {
            try
            {
                host = new TcpClient(hostAddress, int.Parse(hostPort));
                hostWriter = new StreamWriter(host.GetStream()) { AutoFlush = true, NewLine = "\n" };
                StreamReader reader = new StreamReader(host.GetStream());
                hostWriter.WriteLine("LOGON " + user + " " + password + " " + (reset ? 1 : 0) + " " + (testMode ? 1 : 0));
                string[] answer = (reader.ReadLine() ?? "STATUS 0 host closed the connection").Split(new[] { ' ' }, 3);
                int status = int.Parse(answer[1]);
                if (status == 1)
                {
                    contracts.Clear();
                    contracts.AddRange((reader.ReadLine() ?? "CONTRACTS ").Substring(10).Split(','));
                    new Thread(ReadHost) { IsBackground = true }.Start(reader);
                    price = new TcpClient(priceAddress, int.Parse(pricePort));
                    priceWriter = new StreamWriter(price.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    new Thread(ReadPrices) { IsBackground = true }.Start(new StreamReader(price.GetStream()));
                    loggedOn = true;
                }
                else
                    Close();
                RaiseLogonStatus(status, answer.Length > 2 ? answer[2] : "");
            }
            catch (Exception e)
            {
                Close();
                RaiseLogonStatus(0, e.Message);
            }
            return ptSuccess;
        }

        public int ptLogOff()
        {
            if (!loggedOn)
                return ptErrNotLoggedOn;
            Close();
            return ptSuccess;
        }

        public int ptSubscribePrice(string contract)
        {
            if (loggedOn && !contracts.Contains(contract))
                return ptErrUnknownContract;
            return SendPrice("SUB " + contract);
        }

        public int ptUnsubscribePrice(string contract)
        {
            return SendPrice("UNSUB " + contract);
        }

        /// <summary>
        /// Sends a new order; the host's answer gives its id (ptSuccess) or the reason it was refused
        /// (ptErrRejected). Its states then come through OrderUpdate.
        /// </summary>
        public int ptAddOrder(string contract, bool buy, int lots, string orderType, double price, out string orderIdOrReason)
        {
            orderIdOrReason = null;
            if (!loggedOn)
                return ptErrNotLoggedOn;
            lock (hostLock)
            {
                added.Reset();
                try
                {
                    hostWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "ADD {0} {1} {2} {3} {4}", contract, buy ? "B" : "S", lots, orderType, price));
                }
                catch (Exception) { return ptErrNotConnected; }
                if (!added.WaitOne(5000))
                    return ptErrNotConnected;
                string[] answer = addAnswer.Split(new[] { ' ' }, 2);
                orderIdOrReason = answer.Length > 1 ? answer[1] : "";
                return answer[0] == "ADDED" ? ptSuccess : ptErrRejected;
            }
        }

        public int ptCancelOrder(string orderId)
        {
            return SendHost("CANCEL " + orderId);
        }

        int SendHost(string line)
        {
            if (!loggedOn)
                return ptErrNotLoggedOn;
            try
            {
                lock (hostLock)
                    hostWriter.WriteLine(line);
                return ptSuccess;
            }
            catch (Exception) { return ptErrNotConnected; }
        }

        /// <summary>
        /// Sends a working order's new lots and price; the changed order comes through OrderUpdate.
        /// </summary>
        public int ptAmendOrder(string orderId, int lots, double price)
        {
            return SendHost(string.Format(CultureInfo.InvariantCulture, "AMEND {0} {1} {2}", orderId, lots, price));
        }

        public void Dispose() { Close(); }

        void ReadHost(object state)
        {
            StreamReader reader = (StreamReader)state;
            string line;
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(' ');
                    if (f[0] == "ADDED" || f[0] == "ERROR")
                    {
                        addAnswer = line;
                        added.Set();
                    }
                    OrderProc handler = OrderUpdate;
                    if (f[0] == "ORDER" && f.Length == 10 && handler != null)
                        handler(f[1], f[2], f[3] == "B", int.Parse(f[4]), f[5], D(f[6]), f[7], int.Parse(f[8]), D(f[9]));
                }
            }
            catch (Exception) { }
        }

        int SendPrice(string line)
        {
            if (!loggedOn)
                return ptErrNotLoggedOn;
            try
            {
                lock (priceWriter)
                    priceWriter.WriteLine(line);
                return ptSuccess;
            }
            catch (Exception) { return ptErrNotConnected; }
        }

        void RaiseLogonStatus(int status, string reason)
        {
            LogonStatusProc handler = LogonStatus;
            if (handler != null)
                handler(status, reason);
        }

        void ReadPrices(object state)
        {
            StreamReader reader = (StreamReader)state;
            string line;
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(' ');
                    PriceProc handler = PriceUpdate;
                    if (f[0] == "PRICE" && f.Length == 8 && handler != null)
                        handler(f[1], D(f[2]), int.Parse(f[3]), D(f[4]), int.Parse(f[5]), D(f[6]), int.Parse(f[7]));
                }
            }
            catch (Exception) { }
            if (loggedOn)
            {
                Close();
                DisconnectProc handler = Disconnected;
                if (handler != null)
                    handler("price connection lost");
            }
        }

        static double D(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        void Close()
        {
            loggedOn = false;
            if (host != null) host.Close();
            if (price != null) price.Close();
            host = price = null;
        }
    }
}
