using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using Xunit;

namespace ProTrader.Tests.PFSXVendor
{
    /// <summary>
    /// The "PFSX I" plug-in, found by the plug-in loader in the build's output folder, against the
    /// stand-in FX server on 127.0.0.1 (its "address" setting points there).
    /// </summary>
    [Collection("VendorServices")]
    public class PFSXVendorTests : IMessageListener, IDisposable
    {
        const string Vendor = "PFSX I";
        readonly List<Message> messages = new List<Message>();
        readonly FXServer.FXServer server = new FXServer.FXServer(0, "trader", "secret");

        public PFSXVendorTests()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(PFSXVendorTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        Hashtable Login(Hashtable parameters, string password)
        {
            parameters["address"] = server.Address;
            parameters["user"] = "trader";
            parameters["password"] = password;
            parameters["timeOut"] = "5000";
            return parameters;
        }

        T WaitFor<T>(Func<T, bool> match) where T : Message
        {
            for (int i = 0; i < 100; i++)
            {
                lock (messages)
                {
                    T found = messages.OfType<T>().FirstOrDefault(match);
                    if (found != null) return found;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(typeof(T).Name);
        }

        internal static T Bounded<T>(Func<T> call)
        {
            Task<T> task = Task.Run(call);
            Assert.True(task.Wait(TimeSpan.FromSeconds(15)), "no answer in time");
            return task.Result;
        }

        [Fact]
        public void LogsInGetsInstrumentsAndQuotesAndPlacesAnOrder()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream(Vendor);
            IOrderStream orders = VendorServices.GetOrderStream(Vendor);
            quotes.AddListener(this);
            orders.AddListener(this);
            Assert.True(orders.Connect(Login(VendorServices.GetOrderLoginParameters(Vendor), "secret")));
            Assert.True(quotes.Connect(Login(VendorServices.GetQuoteLoginParameters(Vendor), "secret")));
            try
            {
                InstrumentMessage instrument = WaitFor<InstrumentMessage>(m => m.Name == "GBP/USD");
                Assert.Equal(4, instrument.Precision);
                Assert.Equal(100000, instrument.LotSize);

                Assert.True(quotes.Subscribe("EUR/USD", new object[] { 1 }));
                Quote1Message quote = WaitFor<Quote1Message>(m => m.Symbol == "EUR/USD");
                Assert.InRange(quote.Bid, 1.29, 1.32);
                Assert.True(quote.Ask > quote.Bid);

                // The block transfer carries the rules and ends with "finishblocktransfer", which the cache waits for.
                WaitFor<PropertyMessage>(m => m.Name == "RULE" && m.Value == "FUNCTION_TRADING=1");
                WaitFor<PropertyMessage>(m => m.Name == "finishblocktransfer");
                Quote1Message later = WaitFor<Quote1Message>(m => m.Symbol == "EUR/USD" && m.Bid != quote.Bid);
                Assert.InRange(Math.Abs(later.Bid - quote.Bid), 0.00005, 0.01);

                // A limit order below the market works until it is cancelled; a market order fills into a position.
                Hashtable order = new Hashtable { { "bstrSymbol", "EUR/USD" }, { "lBuySell", 10000 }, { "lVolume", 10000.0 },
                                                  { "dPrice", 1.20 }, { "lOrdType", 10030 }, { "lTif", 10008 } };
                string limitId = System.Text.RegularExpressions.Regex.Match(Bounded(() => orders.PlaceOrder(order)), "<order-id>(\\d+)</order-id>").Groups[1].Value;
                OpenOrderMessage open = WaitFor<OpenOrderMessage>(m => m.OrderNumber == limitId);
                Assert.Equal(10030, open.OrderType);
                Assert.Equal("EUR/USD", open.Symbol);
                Assert.Equal("<error code=\"29\">Accepted</error>", Bounded(() => orders.CancelOrder(limitId, new Hashtable { { "symbol", "EUR/USD" } })));
                WaitFor<OrderDialogMessage>(m => m.Code == Message.CODE_CANCEL_ORDER && m.OrderId == limitId);
                // An order no longer working cannot be cancelled again.
                Assert.Equal("<error code=\"29\">Refused</error>", Bounded(() => orders.CancelOrder(limitId, new Hashtable { { "symbol", "EUR/USD" } })));

                order["lOrdType"] = 10031;
                order["lBuySell"] = 10001;
                string marketId = System.Text.RegularExpressions.Regex.Match(Bounded(() => orders.PlaceOrder(order)), "<order-id>(\\d+)</order-id>").Groups[1].Value;
                PositionMessage position = WaitFor<PositionMessage>(m => m.PositionId == marketId);
                Assert.Equal(10001, position.OperationType);
                Assert.Equal(10000, position.Amount);
                Assert.InRange(position.OpenPrice, 1.29, 1.32);

                // The server refuses an order of no amount, and its comment comes back.
                order["lVolume"] = 0.0;
                Assert.Matches("<error code=\"23\">Wrong amount \\(orderid=\\d+\\)</error>", Bounded(() => orders.PlaceOrder(order)));
            }
            finally
            {
                quotes.Disconnect();
                orders.Disconnect();
            }
        }

        /// <summary>A password, and the comments and sender name of an order and of its cancel, with quotes, "&amp;" and "&lt;", reach the server as typed.</summary>
        [Fact]
        public void QuotesAndMarkupInAPasswordOrACommentAreSentAsText()
        {
            const string password = "p&ss<word";
            using (FXServer.FXServer quoted = new FXServer.FXServer(0, "trader", password))
            {
                IOrderStream orders = VendorServices.GetOrderStream(Vendor);
                Hashtable login = Login(VendorServices.GetOrderLoginParameters(Vendor), password);
                login["address"] = quoted.Address;
                Assert.True(orders.Connect(login));
                try
                {
                    Hashtable order = new Hashtable { { "bstrSymbol", "EUR/USD" }, { "lBuySell", 10000 }, { "lVolume", 10000.0 }, { "dPrice", 1.20 },
                                                      { "lOrdType", 10030 }, { "lTif", 10008 }, { "comment", "buy at \"1.20\" & <support>" }, { "fromName", "Smith & Co" } };
                    string limitId = System.Text.RegularExpressions.Regex.Match(Bounded(() => orders.PlaceOrder(order)), "<order-id>(\\d+)</order-id>").Groups[1].Value;
                    Assert.NotEqual("", limitId);
                    Assert.Equal("<error code=\"29\">Accepted</error>", Bounded(() => orders.CancelOrder(limitId,
                        new Hashtable { { "symbol", "EUR/USD" }, { "comment", "price < \"1.25\" & falling" }, { "fromName", "Smith & Co" } })));
                }
                finally { orders.Disconnect(); }
            }
        }

        [Fact]
        public void HourBarsOldestFirst()
        {
            IHistoryStream history = VendorServices.GetHistoryStream(Vendor);
            Assert.True(history.Connect(Login(VendorServices.GetHistoryLoginParameters(Vendor), "secret")));
            try
            {
                // The instrument ids come on the push channel right after the logon that ends Connect.
                ArrayList list = null;
                for (int i = 0; i < 40 && (list = Bounded(() => history.GetHistory("GBP/USD", 0, Periods.HOUR, 12, 0, null))) == null; i++)
                    Thread.Sleep(50);
                BaseInterval[] bars = list.Cast<BaseInterval>().ToArray();
                Assert.Equal(12, bars.Length);
                for (int i = 1; i < bars.Length; i++)
                    Assert.Equal(TimeSpan.FromHours(1), bars[i].LeftTime - bars[i - 1].LeftTime);
                Assert.InRange(bars[0].Close, 1.60, 1.62);
            }
            finally { history.Disconnect(); }
        }

        [Fact]
        public void WrongPasswordIsRefusedByTheServer()
        {
            IOrderStream orders = VendorServices.GetOrderStream(Vendor);
            Hashtable parameters = Login(VendorServices.GetOrderLoginParameters(Vendor), "wrong");
            Assert.False(orders.Connect(parameters));
            Assert.Equal("Invalid login or password", parameters["failReason"]);
            Assert.False(orders.Connected);
        }
    }
}
