using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Vendors
{
    /// <summary>
    /// The Ameritrade plug-in, found by the plug-in loader; its TAPILib.dll calls go to the libTAPILib.so
    /// stand-in, which logs on to the stand-in API server on 127.0.0.1.
    /// </summary>
    [Collection("VendorServices")]
    public class AmeritradeVendorTests : IMessageListener, IDisposable
    {
        readonly List<Message> messages = new List<Message>();
        readonly AmeritradeServer.AmeritradeServer server = new AmeritradeServer.AmeritradeServer(0, "trader", "secret");

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string file, int mode);

        /// <summary>Runs the session set-up on the calling thread, as the terminal's GUI thread would.</summary>
        class Invoker : ISynchronizeInvoke
        {
            public bool InvokeRequired { get { return false; } }
            public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
            public IAsyncResult BeginInvoke(Delegate method, object[] args) { throw new NotSupportedException(); }
            public object EndInvoke(IAsyncResult result) { throw new NotSupportedException(); }
        }

        public AmeritradeVendorTests()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(AmeritradeVendorTests).Assembly.CodeBase).LocalPath);
            // Loaded first by its path, the plug-in's "libTAPILib.so" (AmeritradeVendor.dll.config) resolves to it.
            dlopen(Path.Combine(dir, "libTAPILib.so"), 0x102);
            VendorServices.LoadVendors(dir);
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        Hashtable LoginParameters(string password, bool withInvoker)
        {
            Hashtable p = VendorServices.GetQuoteLoginParameters("Ameritrade");
            p["address"] = server.Address;
            p["user"] = "trader";
            p["password"] = password;
            if (withInvoker)
                p["GUI_INVOKER"] = new Invoker();
            return p;
        }

        [Fact]
        public void LogsInAndReceivesTheQuoteAndDailyBars()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("Ameritrade");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(LoginParameters("secret", true)));
            try
            {
                Assert.True(quotes.Subscribe("IBM", new object[] { 1 }));
                Quote1Message quote = Wait<Quote1Message>(m => m.Symbol == "IBM");
                Assert.NotNull(quote);
                Assert.Equal(quote.LastPice - 0.01f, quote.Bid, 3);
                Assert.Equal(300, quote.BidSize);
                // The server's clock runs four hours behind UTC; the vendor shifts it back.
                Assert.InRange((quote.cTime - DateTime.UtcNow).TotalMinutes, -2, 2);
                // The price moves from the last one; an unknown symbol gets no quote and no bars.
                float first = quote.LastPice;
                Assert.True(quotes.Subscribe("NOSUCH", new object[] { 1 }));
                Assert.NotNull(Wait<Quote1Message>(m => m.Symbol == "IBM" && m.LastPice != first));
                // Daily bars of the last five days (and today), asked for by date range.
                BaseInterval[] bars = ((IHistoryStream)quotes).GetHistory("IBM", 0, 1440, 5, 0, null).Cast<BaseInterval>().ToArray();
                Assert.Equal(6, bars.Length);
                Assert.True(bars[0].LeftTime < bars[5].LeftTime);
                Assert.Empty(((IHistoryStream)quotes).GetHistory("NOSUCH", 0, 1440, 5, 0, null));
                lock (messages) Assert.DoesNotContain(messages.OfType<QuoteMessage>(), m => m.Symbol == "NOSUCH");
            }
            finally { quotes.Disconnect(); }
            Assert.False(quotes.Connected);
        }

        class Listener : IMessageListener
        {
            public readonly List<Message> Messages = new List<Message>();
            public void newMessage(Message message) { lock (Messages) Messages.Add(message); }
        }

        [Fact]
        public void ASecondListenerGetsTheQuoteAtTheSameTime()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("Ameritrade");
            Listener second = new Listener();
            quotes.AddListener(this);
            quotes.AddListener(second);
            Assert.True(quotes.Connect(LoginParameters("secret", true)));
            try
            {
                Assert.True(quotes.Subscribe("IBM", new object[] { 1 }));
                Quote1Message quote = Wait<Quote1Message>(m => m.Symbol == "IBM");
                Assert.NotNull(quote);
                bool handed = false;
                for (DateTime end = DateTime.Now.AddSeconds(5); !handed && DateTime.Now < end; Thread.Sleep(50))
                    lock (second.Messages) handed = second.Messages.Contains(quote);
                Assert.True(handed);
                // Both listeners are handed the quote shifted once from the server's clock to UTC.
                Assert.InRange((quote.cTime - DateTime.UtcNow).TotalMinutes, -2, 2);
            }
            finally
            {
                quotes.RemoveListener(second);
                quotes.Disconnect();
            }
        }

        T Wait<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            // News is subscribed 4 s after the connect and told every 3 s: the first story comes some 7 s in.
            for (DateTime end = DateTime.Now.AddSeconds(15); found == null && DateTime.Now < end; Thread.Sleep(50))
                lock (messages) found = messages.OfType<T>().FirstOrDefault(match);
            return found;
        }

        static string Id(string accepted)
        {
            return System.Text.RegularExpressions.Regex.Match(accepted, "^<accepted><order-id>(\\d+)</order-id></accepted>$").Groups[1].Value;
        }

        [Fact]
        public void NewYorkTimesTurnIntoUtc()
        {
            System.Reflection.MethodInfo toUtc = Type.GetType("DortaDor.EasternTimeConverter, AmeritradeVendor").GetMethod("EasternToUtc");
            int year = DateTime.UtcNow.Year;
            DateTime monday = new DateTime(year, 3, 9); // the Monday after the clocks go forward
            while (monday.DayOfWeek != DayOfWeek.Monday)
                monday = monday.AddDays(1);
            Assert.Equal(new DateTime(year, 7, 1, 14, 0, 0), toUtc.Invoke(null, new object[] { new DateTime(year, 7, 1, 10, 0, 0) }));
            Assert.Equal(new DateTime(year, 1, 15, 15, 0, 0), toUtc.Invoke(null, new object[] { new DateTime(year, 1, 15, 10, 0, 0) }));
            Assert.Equal(monday.AddHours(9), toUtc.Invoke(null, new object[] { monday.AddHours(5) }));
            // a summer time of another year has that year's summer window
            Assert.Equal(new DateTime(year - 1, 7, 1, 14, 0, 0), toUtc.Invoke(null, new object[] { new DateTime(year - 1, 7, 1, 10, 0, 0) }));
            // November 1 2020 was the Sunday the clocks went back: the week after it is winter
            Assert.Equal(new DateTime(2020, 11, 3, 15, 0, 0), toUtc.Invoke(null, new object[] { new DateTime(2020, 11, 3, 10, 0, 0) }));
        }

        [Fact]
        public void LevelTwoNewsAndTheOptionChainComeFromTheServer()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("Ameritrade");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(LoginParameters("secret", true)));
            try
            {
                // As the terminal's subscription manager sends them: one group, each symbol with its service.
                Assert.True(quotes.SubscribeGroup(new[] { "MSFT", "MSFT" }, new object[] { new[] { 2, 8 } }));
                Quote2Message ask = Wait<Quote2Message>(m => m.Symbol == "MSFT" && m.Side == 2);
                Assert.NotNull(ask);
                // The book's New York times and the story's seconds are read as the time now (UTC).
                Assert.InRange((ask.Time.TimeOfDay - DateTime.UtcNow.TimeOfDay).TotalMinutes, -2, 2);
                Assert.NotNull(Wait<Quote2Message>(m => m.Symbol == "MSFT" && m.Side == 1 && m.Price < ask.Price));
                Quote4Message option = Wait<Quote4Message>(m => m.Underlier == "MSFT");
                Assert.NotNull(option);
                Assert.True(option.StrikePrice > 0);
                // The chain's options are then quoted on level 1.
                Assert.NotNull(Wait<Quote4Message>(m => m.Symbol == option.Symbol && m.Last > 0));
                com.bravoro.zendetro.xmlmessage.NewsMessage story = Wait<com.bravoro.zendetro.xmlmessage.NewsMessage>(m => m.Headline.Contains(" to "));
                Assert.InRange((new DateTime(story.Utcdatetime) - DateTime.UtcNow).TotalMinutes, -2, 2);
            }
            finally { quotes.Disconnect(); }
        }

        [Fact]
        public void OrdersFillIntoThePositionAndTheBalanceAndAreReplacedAndCancelled()
        {
            IOrderStream orders = VendorServices.GetOrderStream("Ameritrade");
            orders.AddListener(this);
            Assert.True(orders.Connect(LoginParameters("secret", true)));
            try
            {
                // The account list, its state and balance come with the connect.
                Assert.NotNull(Wait<LORDATECAccountStatusMessage>(m => m.BstrAccount == server.Account && m.CashBalance == 100000));
                Hashtable market = new Hashtable { { "bstrSymbol", "aapl" }, { "lBuySell", 10000 }, { "lVolume", 10 }, { "lOrdType", 10031 }, { "lTif", 10011 } };
                Assert.NotEqual("", Id(orders.PlaceOrder(market)));
                PositionMessage position = Wait<PositionMessage>(m => m.Symbol == "AAPL" && m.Amount == 10);
                Assert.NotNull(position);
                Assert.Equal(10000, position.OperationType);
                Assert.NotNull(Wait<LORDATECAccountStatusMessage>(m => Math.Abs(m.CashBalance - (100000 - 10 * position.OpenPrice)) < 0.01));
                Hashtable order = new Hashtable { { "bstrSymbol", "ibm" }, { "lBuySell", 10000 }, { "lVolume", 100 },
                                                  { "dPrice", 101.5 }, { "lOrdType", 10030 }, { "lTif", 10011 } };
                string id = Id(orders.PlaceOrder(order));
                OpenOrderMessage state = Wait<OpenOrderMessage>(m => m.OrderNumber == id);
                Assert.NotNull(state);
                Assert.Equal("IBM", state.Symbol);
                Assert.Equal(100f, state.Quantity);
                Assert.Equal(101.5f, state.Price);
                Assert.Equal(10000, state.BuySell);
                Assert.Equal(10030, state.OrderType);
                Assert.True(state.Active);
                // Replace (mode 5) puts a new order in the old one's place; cancel (mode 3) removes it.
                string replaced = Id(orders.ReplaceOrder(id, new Hashtable { { "lQuantity", 50.0 }, { "dPrice", 102.0 }, { "lOrdType", 10030 }, { "lTif", 10011 } }));
                Assert.NotNull(Wait<RemoveOrderMessage>(m => m.Token == id));
                Assert.NotNull(Wait<OpenOrderMessage>(m => m.OrderNumber == replaced && m.Quantity == 50 && m.Price == 102f));
                Assert.Equal("<accepted><order-id>" + replaced + "</order-id></accepted>", orders.CancelOrder(replaced, new Hashtable()));
                Assert.NotNull(Wait<RemoveOrderMessage>(m => m.Token == replaced));
                Assert.Equal("<error code=\"0\">No working order " + replaced + "</error>", orders.CancelOrder(replaced, new Hashtable()));
                order["lVolume"] = 0;
                Assert.Equal("<error code=\"0\">Invalid quantity or symbol</error>", orders.PlaceOrder(order));
                order["lVolume"] = 1;
                order["bstrSymbol"] = "NOSUCH";
                Assert.Equal("<error code=\"0\">Invalid quantity or symbol</error>", orders.PlaceOrder(order));
            }
            finally { orders.Disconnect(); }
        }

        [Fact]
        public void ACacheWhoseVendorSendsNoRoutesTradesOnTheDefaultRoute()
        {
            // Ameritrade sends no routes; the order entry then offers the DEFAULT route's market and limit orders.
            com.bravoro.zendetro.cache.Route route = new BaseDataCache(null, false).getRouteByName("DEFAULT");
            Assert.True(route.IsAllowableOrderType(10031) && route.IsAllowableOrderType(10030));
        }

        [Fact]
        public void RefusedLoginAndMissingSessionAreReported()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("Ameritrade");
            Hashtable p = LoginParameters("wrong", true);
            Assert.False(quotes.Connect(p));
            Assert.Equal("Connection failed.", p["failReason"]);
            // Without a GUI invoker no session is made: the API refuses the login site.
            quotes = VendorServices.GetQuoteStream("Ameritrade");
            p = LoginParameters("secret", false);
            Assert.False(quotes.Connect(p));
            Assert.Equal("AmeriTrade API reports. Invalid session handle.", p["failReason"]);
        }
    }
}
