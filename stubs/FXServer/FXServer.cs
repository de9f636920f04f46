// Stand-in for the PFSX FX server read by PFSXVendor through VeldeVo.FX.PFSFXMsgProcessor:
// POST /zendetro/control takes the <garrivik-request> XML (session-start/-end, subscribe,
// unsubscribe, create dialog, create order or a position's close, remove-order, close-dialog, ping, get-report of the
// closed trades) and answers it;
// GET /zendetro/history2?getid=1&i=<id>&p=<period code>&max=<n> gives bar records;
// GET /zendetro/data?sid= is the binary push channel (code byte, 2-byte length, payload) with the
// account (14), instrument type (31), the route (105) and instruments (2), the rules, the report it offers and the end of the block transfer (3, <property/> XML),
// the open orders (27) and positions (17), quotes (1) of the subscribed instruments, and the order
// confirmations (19/23), fills (a position 17 per filled order), position closes (18) and cancels (26, or
// the refusal 35), in the layout the FX decoders read. Market orders fill at once, limit and stop orders when the quote
// crosses their price. It listens on 127.0.0.1 only; prices move from the last price.
// With "PT2" after the user and password it is the GARRIVIK order server instead (GarrivikOrders.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace FXServer
{
    public partial class FXServer : IDisposable
    {
        /// <summary>The instruments the stand-in trades (id = index + 1) and their base prices.</summary>
        public static readonly string[] Instruments = { "EUR/USD", "GBP/USD" };
        static readonly float[] Prices = { 1.3050f, 1.6120f };

        class Session
        {
            public string Id;
            public Stream Data;
            public readonly HashSet<int> Subscribed = new HashSet<int>();
        }

        readonly TcpListener listener;
        readonly string user, password;
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Timer quoteTimer;
        int nextId = 100, tick;
        const int Pin = 7;
        /// <summary>The last bid of each instrument; quotes move from it.</summary>
        readonly float[] last = (float[])Prices.Clone();
        readonly Random random = new Random();

        class Order
        {
            public int Id, Instrument;
            public byte Type, Side, Validity;
            public float Amount, Price, OpenPrice, ClosePrice;
            public DateTime Opened, Closed;
        }

        /// <summary>Working orders and open positions (filled orders, by order id).</summary>
        readonly Dictionary<int, Order> orders = new Dictionary<int, Order>(), positions = new Dictionary<int, Order>();
        readonly Dictionary<int, float> fillPrices = new Dictionary<int, float>();
        /// <summary>The positions closed, in the order they closed.</summary>
        readonly List<Order> closed = new List<Order>();
        /// <summary>The report of the closed trades, offered as the terminal's balance report.</summary>
        const int TradesReport = 1;

        /// <summary>The rules the terminal asks for; each goes as a "RULE" property name=value.</summary>
        static readonly string[] Rules = { "FUNCTION_TRADING=1", "FUNCTION_QUOTES=1", "FUNCTION_CHART=1", "FUNCTION_LEVEL2=0", "FUNCTION_REPORT=1",
            "FUNCTION_ALERTS=1", "FUNCTION_BUILDER=1", "FUNCTION_FOREX_MODE=1", "FUNCTION_SLTP=0", "VALUE_MINIMALLOT=1000", "VALUE_MAXIMUMLOT=1000000",
            "VALUE_LOTSTEP=1000", "FUNCTION_SHOW_ORDERS=1", "FUNCTION_SHOW_POSITIONS=1", "FUNCTION_INSTRUMENT_LOOKUP=1", "FUNCTION_EXTENDED_PERIODS=true" };

        /// <summary>Starts listening on 127.0.0.1 at the given port (0 picks a free one).</summary>
        public FXServer(int port, string user, string password)
        {
            this.user = user;
            this.password = password;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            quoteTimer = new Timer(delegate { PushQuotes(); }, null, 200, 200);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The value of the vendor's "address" setting.</summary>
        public string Address { get { return "127.0.0.1:" + Port; } }

        public void Dispose()
        {
            quoteTimer.Dispose();
            listener.Stop();
            lock (sessions)
                foreach (Session s in sessions.Values)
                    if (s.Data != null) s.Data.Close();
        }

        static void Main(string[] args)
        {
            bool pt2 = args.Length > 3 && args[3] == "PT2";
            Dictionary<string, float> prices = new Dictionary<string, float>();
            for (int i = 4; pt2 && i < args.Length; i++)
                prices[args[i].Split('=')[0]] = float.Parse(args[i].Split('=')[1], System.Globalization.CultureInfo.InvariantCulture);
            if (pt2 && prices.Count == 0)
                prices = new Dictionary<string, float> { { "IBM", 210.10f }, { "MSFT", 27.50f } };
            int port = args.Length > 0 ? int.Parse(args[0]) : 8480;
            string user = args.Length > 1 ? args[1] : "demo", password = args.Length > 2 ? args[2] : "demo";
            using (FXServer server = pt2 ? new FXServer(port, user, password, prices) : new FXServer(port, user, password))
            {
                Console.WriteLine((pt2 ? "PT2 order" : "FX") + " server stand-in on " + server.Address + "; Enter stops it.");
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
                    new Thread(delegate () { Handle(client); }) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
                if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        void Handle(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            bool keepOpen = false;
            try
            {
                string[] requestLine = ReadLine(stream).Split(' ');
                int length = 0;
                bool expectContinue = false;
                string header;
                while ((header = ReadLine(stream)).Length > 0)
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        length = int.Parse(header.Substring(15).Trim());
                    if (header.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase) && header.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                        expectContinue = true;
                }
                if (expectContinue)
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }
                string path = requestLine.Length > 1 ? requestLine[1] : "";
                if (requestLine[0] == "POST" && path.StartsWith("/zendetro/control"))
                    Reply(stream, "200 OK", Control(Encoding.UTF8.GetString(body)));
                else if (requestLine[0] == "GET" && path.StartsWith("/zendetro/history2?"))
                    History(stream, path);
                else if (requestLine[0] == "GET" && path.StartsWith("/zendetro/data?sid="))
                    keepOpen = OpenData(stream, Uri.UnescapeDataString(path.Substring(19)));
                else
                    Reply(stream, "404 Not Found", "");
            }
            catch (Exception) { }
            if (!keepOpen)
                client.Close();
        }

        static void Write(Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        static void Reply(Stream stream, string status, string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, data);
        }

        static string Response(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-response>" + content + "</garrivik-response>";
        }

        static string Error(int code, string text)
        {
            return Response("<error code=\"" + code + "\">" + text + "</error>");
        }

        string Control(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            XmlElement request = root.FirstChild as XmlElement;
            if (request == null)
                return Error(0, "Empty request");
            if (request.Name == "session-start")
            {
                if (request["username"].InnerText != user || request["password"].InnerText != password)
                    return Error(1, "Invalid login or password");
                Session created = new Session { Id = Guid.NewGuid().ToString("N") };
                lock (sessions) sessions[created.Id] = created;
                return Response("<session-started sessionid=\"" + created.Id + "\" pin=\"7\" role=\"0\" firstName=\"" + user + "\"/>");
            }
            Session session;
            lock (sessions)
                if (!sessions.TryGetValue(root.GetAttribute("sessionid"), out session))
                    return Error(2, "Session not found");
            int dialogId;
            int.TryParse(root.GetAttribute("dialogid"), out dialogId);
            switch (request.Name)
            {
                case "session-end":
                    lock (sessions) sessions.Remove(session.Id);
                    lock (session)
                        if (session.Data != null) { session.Data.Close(); session.Data = null; }
                    return Response("<accepted/>");
                case "subscribe":
                case "unsubscribe":
                    foreach (XmlNode id in request.SelectNodes("instrumentid"))
                        lock (session)
                            if (request.Name == "subscribe") session.Subscribed.Add(int.Parse(id.InnerText.Trim()));
                            else session.Subscribed.Remove(int.Parse(id.InnerText.Trim()));
                    return Response("<accepted/>");
                case "create":
                    XmlElement item = (XmlElement)request.FirstChild;
                    int newId = Interlocked.Increment(ref nextId);
                    if (item.Name == "dialog")
                        return Response("<dialog-id>" + newId + "</dialog-id>");
                    if (item.Name != "order")
                        return Error(0, "Unknown object");
                    double amount;
                    double.TryParse(item.GetAttribute("amount"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out amount);
                    float price;
                    float.TryParse(item.GetAttribute("price"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                    byte orderType;
                    byte.TryParse(item.GetAttribute("ordertype"), out orderType);
                    // A wrong amount or order type is refused (23) with the server's comment; else confirmed (19).
                    string wrong = amount <= 0 ? "Wrong amount" : orderType < 1 || orderType > 3 ? "Wrong order type" : null;
                    if (wrong != null)
                    {
                        Push(session, Frame(23, Int(dialogId), Int(newId), Float(price), Int(-1), new byte[] { orderType }, Str(wrong)));
                        return Response("<accepted><order-id>" + newId + "</order-id></accepted>");
                    }
                    // An order naming an open position by <orderid> closes it.
                    if (item["orderid"] != null)
                        return ClosePosition(session, dialogId, int.Parse(item["orderid"].InnerText), newId);
                    Order order = new Order { Id = newId, Type = orderType, Amount = (float)amount, Price = price };
                    int.TryParse(item.GetAttribute("instrumentid"), out order.Instrument);
                    byte.TryParse(item.GetAttribute("operationtype"), out order.Side);
                    byte.TryParse(item.GetAttribute("validity"), out order.Validity);
                    Push(session, Frame(19, Int(dialogId), Int(newId), Float(price), Int(-1), new byte[] { orderType }));
                    lock (orders)
                    {
                        if (orderType == 1)
                            Fill(order, order.Side == 0 ? Ask(order.Instrument) : last[order.Instrument - 1]);
                        else
                        {
                            orders[newId] = order;
                            PushAll(OrderFrame(order));
                        }
                    }
                    return Response("<accepted><order-id>" + newId + "</order-id></accepted>");
                case "remove-order":
                    int orderId;
                    int.TryParse(request["orderid"].InnerText, out orderId);
                    lock (orders)
                    {
                        // Only a working order can be cancelled; a filled or unknown one is refused (35).
                        if (!orders.Remove(orderId))
                        {
                            Push(session, Frame(35, Int(dialogId), Int(orderId), Float(0), Int(-1), new byte[] { 0 }, Str("Order not found")));
                            return Response("<accepted><order-id>" + orderId + "</order-id></accepted>");
                        }
                    }
                    PushAll(Frame(26, Int(dialogId), Int(orderId), Float(0)));
                    return Response("<accepted><order-id>" + orderId + "</order-id></accepted>");
                case "order":
                case "position":
                    if (pt2Prices != null)
                        return Pt2Request(request);
                    break;
                case "get-report":
                    if (pt2Prices == null && request.GetAttribute("reporttype") == TradesReport.ToString())
                        return Report(request);
                    break;
                case "close-dialog":
                case "ping":
                    return Response("<accepted/>");
            }
            return Error(0, "Unknown request " + request.Name);
        }

        /// <summary>Minutes of the server's period codes (0 1m, 1 5m, 2 15m, 9 30m, 3 1h, 10 4h, 4 day).</summary>
        static readonly Dictionary<int, int> PeriodMinutes = new Dictionary<int, int> { { 0, 1 }, { 1, 5 }, { 2, 15 }, { 9, 30 }, { 3, 60 }, { 10, 240 }, { 4, 1440 } };

        /// <summary>
        /// A 4-byte big-endian length, then max 28-byte records newest first: time (ms since 1970),
        /// open, close, high, low, volume.
        /// </summary>
        void History(Stream stream, string path)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in path.Substring(path.IndexOf('?') + 1).Split('&'))
                query[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            int id = int.Parse(query["i"]), count = int.Parse(query["max"]), minutes;
            if (id < 1 || id > Instruments.Length)
                count = 0;
            if (!PeriodMinutes.TryGetValue(int.Parse(query["p"]), out minutes))
                minutes = 1;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 60000 * 60000;
            MemoryStream body = new MemoryStream();
            body.Write(new byte[] { (byte)(count * 28 >> 24), (byte)(count * 28 >> 16), (byte)(count * 28 >> 8), (byte)(count * 28) }, 0, 4);
            float live;
            lock (orders) live = count > 0 ? last[id - 1] : 0;
            long current = now / 60000;
            for (int k = 0; k < count; k++)
            {
                // Each bar closes at its time and opens a period earlier, on the instrument's path,
                // so the newest bar closes at the live bid; its high and low reach past both.
                long minute = current - k * minutes;
                float open = PriceAt(id, minute - minutes, current, live), close = PriceAt(id, minute, current, live),
                    middle = PriceAt(id, minute - minutes / 2, current, live);
                float high = Math.Max(Math.Max(open, close), middle) + 0.0001f * (minute % 3), low = Math.Min(Math.Min(open, close), middle) - 0.0001f * (minute / 3 % 3);
                foreach (byte[] part in new[] { BitConverter.GetBytes(now - k * minutes * 60000L), Float(open), Float(close), Float(high), Float(low), Float(50 + (minute * 7919 + id * 31) % 200) })
                    body.Write(part, 0, part.Length);
            }
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, body.ToArray());
        }

        /// <summary>
        /// The instrument's bid at a minute (since 1970): two waves of its own around its base price and
        /// a step of up to four points each minute, moved so that the current minute gives the live bid.
        /// </summary>
        static float PriceAt(int id, long minute, long now, float live)
        {
            Func<long, double> wave = m => Prices[id - 1] * 0.0003 * (Math.Sin(m / 47.0 + id) + 0.5 * Math.Sin(m / 13.0 + 2 * id)) + 0.0001 * (new Random((int)m * 31 + id).Next(9) - 4);
            return (float)Math.Round(live + wave(minute) - wave(now), 4);
        }

        bool OpenData(Stream stream, string sid)
        {
            Session session;
            lock (sessions)
                sessions.TryGetValue(sid, out session);
            if (session == null)
            {
                Reply(stream, "404 Not Found", "");
                return false;
            }
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: application/octet-stream\r\n\r\n"));
            lock (orders)
            lock (session)
            {
                session.Data = stream;
                if (pt2Prices != null)
                {
                    Pt2Snapshot(stream);
                    return true;
                }
                Write(stream, AccountFrame());
                Write(stream, TypeFrame());
                Write(stream, RouteFrame());
                for (int i = 0; i < Instruments.Length; i++)
                    Write(stream, InstrumentFrame(i));
                foreach (string rule in Rules)
                    Write(stream, PropertyFrame("RULE", rule));
                Write(stream, PropertyFrame("_REPORTKEY_reportBalanceReport", TradesReport.ToString()));
                foreach (Order order in orders.Values)
                    Write(stream, OrderFrame(order));
                foreach (Order position in positions.Values)
                    Write(stream, PositionFrame(position, fillPrices[position.Id]));
                Write(stream, PropertyFrame("finishblocktransfer", "true"));
            }
            return true;
        }

        void Push(Session session, byte[] frame)
        {
            lock (session)
            {
                try
                {
                    if (session.Data != null) Write(session.Data, frame);
                }
                catch (Exception) { session.Data = null; }
            }
        }

        void PushAll(byte[] frame)
        {
            List<Session> list;
            lock (sessions) list = new List<Session>(sessions.Values);
            foreach (Session session in list)
                Push(session, frame);
        }

        float Ask(int id) { return last[id - 1] + 0.0002f; }

        /// <summary>The order becomes an open position at the price (caller holds the orders lock).</summary>
        void Fill(Order order, float price)
        {
            orders.Remove(order.Id);
            positions[order.Id] = order;
            fillPrices[order.Id] = price;
            order.Opened = DateTime.Now;
            PushAll(PositionFrame(order, price));
        }

        /// <summary>
        /// Takes the position out at the live price of its side (a buy closes at the bid, a sell at the
        /// ask) and pushes the close (18): open order id, close order id, close price, close time; an
        /// unknown position is refused (23).
        /// </summary>
        string ClosePosition(Session session, int dialogId, int positionId, int closeId)
        {
            lock (orders)
            {
                Order position;
                if (!positions.TryGetValue(positionId, out position))
                    Push(session, Frame(23, Int(dialogId), Int(closeId), Float(0), Int(-1), new byte[] { 1 }, Str("Position not found")));
                else
                {
                    positions.Remove(positionId);
                    position.OpenPrice = fillPrices[positionId];
                    fillPrices.Remove(positionId);
                    position.ClosePrice = position.Side == 0 ? last[position.Instrument - 1] : Ask(position.Instrument);
                    position.Closed = DateTime.Now;
                    closed.Add(position);
                    PushAll(Frame(18, Int(positionId), Int(closeId), Float(position.ClosePrice), Time()));
                }
            }
            return Response("<accepted><order-id>" + closeId + "</order-id></accepted>");
        }

        /// <summary>
        /// The closed trades of the account (userid -1 for all users, or its pin or login) that closed
        /// between begin ("-1" from the first) and end (to the end of its second), both "dd.MM.yyyy HH:mm:ss",
        /// as one report table: a header row, then a row per trade.
        /// </summary>
        string Report(XmlElement request)
        {
            System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
            string begin = request.GetAttribute("begin"), userId = request.GetAttribute("userid");
            DateTime from = begin == "-1" ? DateTime.MinValue : DateTime.ParseExact(begin, "dd.MM.yyyy HH:mm:ss", invariant),
                to = DateTime.ParseExact(request.GetAttribute("end"), "dd.MM.yyyy HH:mm:ss", invariant).AddSeconds(1);
            StringBuilder table = new StringBuilder("<report><table><th>");
            foreach (string column in new[] { "login", "positionid", "instrument", "side", "amount", "opentime", "openprice", "closetime", "closeprice" })
                table.Append("<td type=\"STRING\">" + column + "</td>");
            table.Append("</th>");
            lock (orders)
                foreach (Order trade in closed)
                    if ((userId == "-1" || userId == Pin.ToString() || userId == user) && trade.Closed >= from && trade.Closed < to)
                    {
                        table.Append("<tr>");
                        foreach (string cell in new[] { user, trade.Id.ToString(), Instruments[trade.Instrument - 1], trade.Side == 0 ? "Buy" : "Sell", trade.Amount.ToString(invariant),
                            trade.Opened.ToString("dd.MM.yyyy HH:mm:ss", invariant), trade.OpenPrice.ToString("F4", invariant), trade.Closed.ToString("dd.MM.yyyy HH:mm:ss", invariant), trade.ClosePrice.ToString("F4", invariant) })
                            table.Append("<td>" + System.Security.SecurityElement.Escape(cell) + "</td>");
                        table.Append("</tr>");
                    }
            return Response(table.Append("</table></report>").ToString());
        }

        void PushQuotes()
        {
            List<Session> list;
            lock (sessions) list = new List<Session>(sessions.Values);
            int t = Interlocked.Increment(ref tick);
            if (pt2Prices != null)
                Pt2Tick();
            lock (orders)
            {
                // Each bid steps from the last one by up to two points, leaning back to its base
                // price; limit and stop orders fill when the quote crosses their price.
                for (int i = 0; i < last.Length; i++)
                    last[i] = (float)Math.Round(last[i] + 0.0001f * (random.Next(5) - 2 + Math.Sign(Math.Round(Prices[i] - last[i], 4))), 4);
                foreach (Order order in new List<Order>(orders.Values))
                {
                    float bid = last[order.Instrument - 1], ask = Ask(order.Instrument);
                    bool buy = order.Side == 0;
                    if ((order.Type == 3 && (buy ? ask <= order.Price : bid >= order.Price)) || (order.Type == 2 && (buy ? ask >= order.Price : bid <= order.Price)))
                        Fill(order, buy ? ask : bid);
                }
            }
            foreach (Session session in list)
            {
                int[] ids;
                lock (session) { ids = new int[session.Subscribed.Count]; session.Subscribed.CopyTo(ids); }
                foreach (int id in ids)
                    if (id >= 1 && id <= Instruments.Length)
                        Push(session, QuoteFrame(id - 1, t, last[id - 1]));
            }
        }

        /// <summary>An XML notification (code 3, 3-byte length) with one property.</summary>
        static byte[] PropertyFrame(string name, string value)
        {
            byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-notify><property name=\"" + name + "\" value=\"" + value + "\"></property></garrivik-notify>");
            byte[] frame = new byte[xml.Length + 4];
            frame[0] = 3;
            frame[1] = (byte)xml.Length;
            frame[2] = (byte)(xml.Length >> 8);
            frame[3] = (byte)(xml.Length >> 16);
            xml.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>Pin, role, status, login (33-byte field, length first), balance.</summary>
        byte[] AccountFrame()
        {
            byte[] p = new byte[43];
            Int(Pin).CopyTo(p, 0);
            p[5] = 1;
            p[6] = (byte)user.Length;
            Encoding.ASCII.GetBytes(user).CopyTo(p, 7);
            Float(100000f).CopyTo(p, 39);
            return Frame(14, p);
        }

        /// <summary>The one instrument type the instruments belong to: id 1 (forex), name (64-byte field).</summary>
        static byte[] TypeFrame()
        {
            byte[] p = new byte[65];
            p[0] = 1;
            Encoding.ASCII.GetBytes("Forex").CopyTo(p, 1);
            return Frame(31, p);
        }

        /// <summary>The one route orders go by: 26 permission flags (day, GTC, IOC, market, stop set),
        /// then its name and exchanges, length first.</summary>
        static byte[] RouteFrame()
        {
            byte[] flags = new byte[26];
            foreach (int allowed in new[] { 2, 7, 9, 12, 20 })
                flags[allowed] = 1;
            return Frame(105, flags, Str("FX"), Str(""));
        }

        static byte[] Time() { return BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()); }

        /// <summary>Order id, type, side, amount, instrument, price, validity, bound-to, time, account, active (0).</summary>
        static byte[] OrderFrame(Order order)
        {
            return Frame(27, Int(order.Id), new byte[] { order.Type, order.Side }, Float(order.Amount), new byte[] { (byte)order.Instrument },
                Float(order.Price), new byte[] { order.Validity }, Int(-1), Time(), Int(Pin), new byte[] { 0 });
        }

        /// <summary>Side, amount, instrument, open order id/price/time, close, stop-loss and take-profit (none), account, swaps.</summary>
        static byte[] PositionFrame(Order order, float price)
        {
            return Frame(17, new byte[] { order.Side }, Float(order.Amount), new byte[] { (byte)order.Instrument }, Int(order.Id), Float(price), Time(),
                Int(0), Float(0), BitConverter.GetBytes(0L), Int(0), Float(0), Int(0), Float(0), Int(Pin), Float(0));
        }

        static byte[] Int(int value) { return BitConverter.GetBytes(value); }
        static byte[] Float(float value) { return BitConverter.GetBytes(value); }
        static byte[] Str(string text) { byte[] b = Encoding.ASCII.GetBytes(text); byte[] r = new byte[b.Length + 1]; r[0] = (byte)b.Length; b.CopyTo(r, 1); return r; }

        /// <summary>code, payload length (2 bytes, little-endian), payload.</summary>
        static byte[] Frame(byte code, params byte[][] parts)
        {
            MemoryStream payload = new MemoryStream();
            foreach (byte[] part in parts) payload.Write(part, 0, part.Length);
            byte[] frame = new byte[payload.Length + 3];
            frame[0] = code;
            frame[1] = (byte)(payload.Length & 0xFF);
            frame[2] = (byte)(payload.Length >> 8);
            payload.ToArray().CopyTo(frame, 3);
            return frame;
        }

        /// <summary>
        /// Id, lot, point size, precision, name (32-byte field), two 16-byte expiry fields, type
        /// (1 forex), open/high/low/close/volume.
        /// </summary>
        static byte[] InstrumentFrame(int index)
        {
            byte[] p = new byte[98];
            p[0] = (byte)(index + 1);
            Int(100000).CopyTo(p, 1);
            Float(0.0001f).CopyTo(p, 5);
            p[9] = 4;
            byte[] name = Encoding.ASCII.GetBytes(Instruments[index]);
            p[10] = (byte)name.Length;
            name.CopyTo(p, 11);
            // The currencies of the pair (16-byte fields, length first).
            p[43] = 3;
            Array.Copy(name, 0, p, 44, 3);
            p[60] = 3;
            Array.Copy(name, 4, p, 61, 3);
            p[77] = 1;
            float price = Prices[index];
            Float(price).CopyTo(p, 78);
            Float(price * 1.01f).CopyTo(p, 82);
            Float(price * 0.99f).CopyTo(p, 86);
            Float(price).CopyTo(p, 90);
            Float(1000f).CopyTo(p, 94);
            return Frame(2, p);
        }

        /// <summary>
        /// The long quote layout: prices and the time, then symbol, sizes, market and option
        /// fields, and the instrument id last.
        /// </summary>
        static byte[] QuoteFrame(int index, int t, float bid)
        {
            float ask = bid + 0.0002f;
            return Frame(1, new byte[] { (byte)(index + 1), 0, 0 }, Float(bid), Float(ask), Float(Prices[index] * 1.01f), Float(Prices[index] * 0.99f),
                Float(bid), Float(bid - Prices[index]), Float(0f), Float(1f), Float(t), Float(0f),
                BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()),
                Str(Instruments[index]), Int(1), Int(1), Float(Prices[index]), Float(Prices[index]), Str("FX"), Str(""),
                Int(0), Float(1f), new byte[] { 0 }, Int(0), Int(0), Str(""), Int(index + 1));
        }
    }
}
