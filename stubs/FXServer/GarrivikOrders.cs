// The GARRIVIK (PT2) order server of MIROLIA Direct, read by MBTradingVendor's MiroliaOrderStream (VeldeVo's
// GARRIVIKMsgProcessor): the same HTTP control and push channels as the FX server, with the PT2
// requests <order><create/>, <order><remove/>, <order><change/> and <position><remove/>, and the PT2
// push layouts: account status (44), route (105), open orders (27), fills (20), removals (34) and
// netted positions (17). Started with "PT2" after the user and password, then SYMBOL=PRICE pairs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace FXServer
{
    public partial class FXServer
    {
        /// <summary>The last price of each symbol the PT2 server trades (null in FX mode).</summary>
        readonly Dictionary<string, float> pt2Prices;
        readonly Dictionary<string, float> pt2Base = new Dictionary<string, float>();
        readonly Dictionary<string, Pt2Order> pt2Orders = new Dictionary<string, Pt2Order>();
        /// <summary>Netted positions by "symbol:account": the signed quantity at the average price.</summary>
        readonly Dictionary<string, Pt2Order> pt2Positions = new Dictionary<string, Pt2Order>();

        const int Buy = 10000, Limit = 10030, Market = 10031, Stop = 10032;

        class Pt2Order
        {
            public string Token, Symbol, Account;
            public int Side, Type, Tif, Quantity;
            public float Price, StopPrice;
        }

        /// <summary>Starts the PT2 order server for the given symbols and prices.</summary>
        public FXServer(int port, string user, string password, IDictionary<string, float> prices)
            : this(port, user, password)
        {
            pt2Prices = new Dictionary<string, float>(prices);
            foreach (KeyValuePair<string, float> price in prices)
                pt2Base[price.Key] = price.Value;
        }

        float Pt2Ask(string symbol) { return (float)Math.Round(pt2Prices[symbol] * 1.0005f, 2); }

        /// <summary>The price the order trades at now: the ask for a buy, the bid for a sell.</summary>
        float Pt2Market(Pt2Order order) { return order.Side == Buy ? Pt2Ask(order.Symbol) : pt2Prices[order.Symbol]; }

        static float Number(XmlElement item, string name)
        {
            float value;
            float.TryParse(item.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        string Pt2Request(XmlElement request)
        {
            XmlElement item = request.FirstChild as XmlElement;
            if (item == null)
                return Error(0, "Empty request");
            lock (orders)
            {
                if (request.Name == "position" && item.Name == "remove")
                    return Pt2Close(item.GetAttribute("account"), item.GetAttribute("symbol"), (int)Number(item, "quantity"));
                switch (item.Name)
                {
                    case "create":
                        Pt2Order order = new Pt2Order
                        {
                            Symbol = item.GetAttribute("bstrSymbol"), Account = item.GetAttribute("pAcct"), Side = (int)Number(item, "lBuySell"),
                            Type = (int)Number(item, "lOrdType"), Tif = (int)Number(item, "lTif"), Quantity = (int)Number(item, "lVolume"),
                            Price = Number(item, "dPrice"), StopPrice = Number(item, "dStopPrice")
                        };
                        if (!pt2Prices.ContainsKey(order.Symbol))
                            return Error(3, "Unknown symbol " + order.Symbol);
                        if (order.Quantity <= 0)
                            return Error(4, "Wrong quantity");
                        if (order.Type != Market && order.Type != Limit && order.Type != Stop)
                            return Error(5, "Order type not supported");
                        order.Token = (++nextId).ToString();
                        if (order.Type == Market)
                            Pt2Fill(order, Pt2Market(order));
                        else
                        {
                            pt2Orders[order.Token] = order;
                            PushAll(Pt2OrderFrame(order));
                        }
                        return Response("<accepted><order-id>" + order.Token + "</order-id></accepted>");
                    case "change":
                        Pt2Order changed;
                        if (!pt2Orders.TryGetValue(item.GetAttribute("bstrOrdNum"), out changed))
                            return Error(6, "Order not found");
                        changed.Quantity = (int)Number(item, "lQuantity");
                        changed.Price = Number(item, "dPrice");
                        changed.StopPrice = Number(item, "dStopLimit");
                        PushAll(Pt2OrderFrame(changed));
                        return Response("<accepted><order-id>" + changed.Token + "</order-id></accepted>");
                    case "remove":
                        // By token, or every working order of an account (and symbol).
                        string token = item.GetAttribute("token"), account = item.GetAttribute("account"), symbol = item.GetAttribute("symbol");
                        List<Pt2Order> removed = new List<Pt2Order>();
                        foreach (Pt2Order working in pt2Orders.Values)
                            if (token != "" ? working.Token == token : working.Account == account && (symbol == "" || working.Symbol == symbol))
                                removed.Add(working);
                        if (removed.Count == 0)
                            return Error(6, "Order not found");
                        foreach (Pt2Order working in removed)
                        {
                            pt2Orders.Remove(working.Token);
                            PushAll(Frame(34, Str(working.Token)));
                        }
                        return Response("<accepted/>");
                }
            }
            return Error(0, "Unknown request " + request.Name + "/" + item.Name);
        }

        /// <summary>Closes up to the quantity (all when 0 or less) of a netted position at the market.</summary>
        string Pt2Close(string account, string symbol, int quantity)
        {
            Pt2Order position;
            if (!pt2Positions.TryGetValue(symbol + ":" + account, out position) || position.Quantity == 0)
                return Error(7, "No position");
            int amount = quantity > 0 ? Math.Min(quantity, Math.Abs(position.Quantity)) : Math.Abs(position.Quantity);
            Pt2Order close = new Pt2Order { Symbol = symbol, Account = account, Side = position.Quantity > 0 ? Buy + 1 : Buy, Quantity = amount };
            Pt2Fill(close, Pt2Market(close));
            return Response("<accepted/>");
        }

        /// <summary>The order fills at the price: its netted position changes (caller holds the orders lock).</summary>
        void Pt2Fill(Pt2Order order, float price)
        {
            if (order.Token != null && pt2Orders.Remove(order.Token))
                PushAll(Frame(20, Str(order.Token)));
            string key = order.Symbol + ":" + order.Account;
            Pt2Order position;
            if (!pt2Positions.TryGetValue(key, out position))
                pt2Positions[key] = position = new Pt2Order { Symbol = order.Symbol, Account = order.Account };
            int amount = order.Side == Buy ? order.Quantity : -order.Quantity;
            // Adding to the position averages its price; reducing it keeps the price.
            if (position.Quantity == 0 || Math.Sign(position.Quantity) == Math.Sign(amount))
                position.Price = ((float)position.Quantity * position.Price + amount * price) / (position.Quantity + amount);
            position.Quantity += amount;
            PushAll(Pt2PositionFrame(position));
        }

        /// <summary>Prices step by up to two cents from the last, leaning back to the start; working orders fill when crossed.</summary>
        void Pt2Tick()
        {
            lock (orders)
            {
                foreach (string symbol in new List<string>(pt2Prices.Keys))
                    pt2Prices[symbol] = (float)Math.Round(pt2Prices[symbol] + 0.01f * (random.Next(5) - 2 + Math.Sign(Math.Round(pt2Base[symbol] - pt2Prices[symbol], 2))), 2);
                foreach (Pt2Order order in new List<Pt2Order>(pt2Orders.Values))
                {
                    float market = Pt2Market(order);
                    bool buy = order.Side == Buy;
                    if ((order.Type == Limit && (buy ? market <= order.Price : market >= order.Price)) || (order.Type == Stop && (buy ? market >= order.StopPrice : market <= order.StopPrice)))
                        Pt2Fill(order, market);
                }
            }
        }

        /// <summary>The account status (the account of the login), the route, the rules, working orders, positions, then the end of the block transfer.</summary>
        void Pt2Snapshot(Stream stream)
        {
            Write(stream, Frame(44, Str(user)));
            Write(stream, RouteFrame());
            foreach (string rule in new[] { "FUNCTION_TRADING=1", "FUNCTION_SHOW_ORDERS=1", "FUNCTION_SHOW_POSITIONS=1" })
                Write(stream, PropertyFrame("RULE", rule));
            foreach (Pt2Order order in pt2Orders.Values)
                Write(stream, Pt2OrderFrame(order));
            foreach (Pt2Order position in pt2Positions.Values)
                if (position.Quantity != 0)
                    Write(stream, Pt2PositionFrame(position));
            Write(stream, PropertyFrame("finishblocktransfer", "true"));
        }

        /// <summary>
        /// Account, acknowledged, side, capacity, event, date, discretionary price, display quantity,
        /// order number, type, preferred MMID, price, quantity, remote id, replaceable, route,
        /// filled, stop price, symbol, time, UTC ticks, time in force, token, trader, volume type.
        /// </summary>
        static byte[] Pt2OrderFrame(Pt2Order order)
        {
            DateTime now = DateTime.UtcNow;
            return Frame(27, Str(order.Account), new byte[] { 1 }, Int(order.Side), Int(0), Str("Live"), Str(now.ToString("yyyyMMdd")), Float(0), Int(0),
                Str(order.Token), Int(order.Type), Str(""), Float(order.Price), Int(order.Quantity), Str(""), new byte[] { 1 }, Str("FX"),
                Int(0), Float(order.StopPrice), Str(order.Symbol), Str(now.ToString("HH:mm:ss")), BitConverter.GetBytes(now.Ticks), Int(order.Tif),
                Str(order.Token), Str(""), Int(0));
        }

        /// <summary>Account, closeable, amount, open price, margin fields, overnight, pending buy/sell, realised P/L, symbol.</summary>
        static byte[] Pt2PositionFrame(Pt2Order position)
        {
            return Frame(17, Str(position.Account), Int(Math.Abs(position.Quantity)), Int(position.Quantity), Float(position.Price), Float(0), Float(0), Int(0), Float(0),
                Int(0), Int(0), Float(0), Str(position.Symbol));
        }
    }
}
