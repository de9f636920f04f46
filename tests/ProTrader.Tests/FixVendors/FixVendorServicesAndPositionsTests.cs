using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.FixVendors
{
    /// <summary>
    /// A watchlist row's quotes while other screens take and drop services of its symbol, as the
    /// quote cache asks the FIX vendors against the stand-in FIX counterparty, and what a new login
    /// lists of an earlier session's trading.
    /// </summary>
    [Collection("VendorServices")]
    public class FixVendorServicesAndPositionsTests : IClassFixture<FixAcceptorFixture>, IMessageListener
    {
        private readonly FixAcceptorFixture _acceptor;
        private readonly List<Message> _messages = new List<Message>();

        public FixVendorServicesAndPositionsTests(FixAcceptorFixture acceptor)
        {
            _acceptor = acceptor;
            VendorServices.LoadVendors(acceptor.Dir);
        }

        void IMessageListener.newMessage(Message message) { lock (_messages) _messages.Add(message); }

        private T WaitFor<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            for (DateTime end = DateTime.Now.AddSeconds(10); found == null && DateTime.Now < end; Thread.Sleep(50))
                lock (_messages) found = _messages.OfType<T>().FirstOrDefault(match);
            return found;
        }

        /// <summary>TT's order stream logged in to the stand-in counterparty as the given trader.</summary>
        private IOrderStream ConnectTT(string user)
        {
            IOrderStream stream = VendorServices.GetOrderStream("TT");
            stream.AddListener(this);
            Hashtable parameters = VendorServices.GetOrderLoginParameters("TT");
            parameters["user"] = user;
            parameters["password"] = FixAcceptorFixture.Password;
            ((DynProperty)parameters["Price"]).Value = _acceptor.Address;
            ((DynProperty)parameters["Orders"]).Value = _acceptor.Address;
            Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
            return stream;
        }

        /// <summary>Once the account and ABC's first quote have come, a market buy of ABC for that account.</summary>
        private Hashtable MarketBuyOfABC(IOrderStream stream, int volume)
        {
            AccountStatusMessage account = WaitFor<AccountStatusMessage>(a => true);
            ((IQuoteStream)stream).Subscribe("ABC", new object[] { 1 });
            Assert.NotNull(WaitFor<Quote1Message>(q => q.Symbol == "ABC" && q.Ask != 0));
            return new Hashtable { { "bstrSymbol", "ABC" }, { "bstrMarket", "XCHG" }, { "pAcc", account.FullAccString }, { "lBuySell", 10000 },
                                   { "lVolume", volume }, { "dPrice", 0.0 }, { "lOrdType", 10031 }, { "lTif", 10011 } };
        }

        /// <summary>TT: an order on ABC takes and drops service 8 (an option request of ABC); the row's quotes go on.</summary>
        [Fact]
        public void TTRowQuotesGoOnAfterAnOrdersOptionRequest()
        {
            IQuoteStream stream = VendorServices.GetQuoteStream("TT");
            stream.AddListener(this);
            Hashtable parameters = VendorServices.GetQuoteLoginParameters("TT");
            parameters["user"] = "trader1";
            parameters["password"] = FixAcceptorFixture.Password;
            ((DynProperty)parameters["Price"]).Value = _acceptor.Address;
            ((DynProperty)parameters["Orders"]).Value = _acceptor.Address;
            Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
            try
            {
                stream.Subscribe("ABC", new object[] { 1 });
                Assert.NotNull(WaitFor<Quote1Message>(q => q.Symbol == "ABC"));
                stream.Subscribe("ABC", new object[] { 8 });
                Assert.NotNull(WaitFor<Quote4Message>(q => true));
                stream.Unsubscribe("ABC", new object[] { 8 });
                Thread.Sleep(300);
                lock (_messages) _messages.Clear();
                Assert.NotNull(WaitFor<Quote1Message>(q => q.Symbol == "ABC"));
            }
            finally { stream.Disconnect(); }
        }

        /// <summary>TT: a login after an earlier session's fill and working limit order lists both in the connection's cache.</summary>
        [Fact]
        public void TTLoginListsTheEarlierSessionsPositionAndWorkingOrder()
        {
            // The earlier session: a market buy of 3 ABC that fills, a limit buy far under the market that works.
            IOrderStream stream = ConnectTT("trader2");
            try
            {
                Hashtable order = MarketBuyOfABC(stream, 3);
                Assert.Equal("", stream.PlaceOrder(order));
                Assert.NotNull(WaitFor<PositionMessage>(p => p.Symbol == "ABC"));
                order["lOrdType"] = 10030;
                order["dPrice"] = 50.0;
                stream.PlaceOrder(order);
                Assert.NotNull(WaitFor<OpenOrderMessage>(o => o.Symbol == "ABC"));
            }
            finally { stream.Disconnect(); }

            // The new login, as the login screen makes it: the position (once) and the order reach the cache.
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Hashtable settings = VendorServices.GetOrderLoginParameters("TT");
            ((DynProperty)settings["Price"]).Value = _acceptor.Address;
            ((DynProperty)settings["Orders"]).Value = _acceptor.Address;
            FixVendorJobsTests.FixConnection(app, "TT", "TT", "trader2", FixAcceptorFixture.Password, settings);
            Assert.Null(app.ConnectionList.StartConnect("TT", false));
            try
            {
                BaseDataCache cache = app.MultiDataCache.GetDataCache("TT");
                for (DateTime end = DateTime.Now.AddSeconds(10); (cache.PositionsCount == 0 || cache.ActiveOrdersList(false).Count == 0) && DateTime.Now < end; Thread.Sleep(50)) { }
                Thread.Sleep(1000);
                Position position = (Position)Assert.Single(cache.PositionsList);
                Assert.Equal("ABC", position.Symbol);
                Assert.Equal(3, position.Amount);
                Assert.Equal(50, ((Order)Assert.Single(cache.ActiveOrdersList(false))).Price);
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }

        /// <summary>TT: closing a position that a sell has brought back to nought sends no order.</summary>
        [Fact]
        public void TTClosingAFlatPositionSendsNoOrder()
        {
            IOrderStream stream = ConnectTT("trader1");
            try
            {
                Hashtable order = MarketBuyOfABC(stream, 2);
                Assert.Equal("", stream.PlaceOrder(order));
                PositionMessage position = WaitFor<PositionMessage>(p => p.Symbol == "ABC" && p.Amount == 2);
                order["lBuySell"] = 10001;
                Assert.Equal("", stream.PlaceOrder(order));
                Assert.NotNull(WaitFor<PositionMessage>(p => p == position && p.Amount == 0));
                Assert.Equal("<position-closed/>", stream.ClosePosition(new Hashtable { { "symbol", "ABC" }, { "account", order["pAcc"] } }));
                Thread.Sleep(500);
                Assert.Equal(0, position.Amount);
            }
            finally { stream.Disconnect(); }
        }

        /// <summary>Integral: order entry leaving EUR/USD drops a service the row does not hold; the row's quotes go on.</summary>
        [Fact]
        public void IntegralRowQuotesGoOnWhenAnotherServiceLeaves()
        {
            IQuoteStream stream = VendorServices.GetQuoteStream("Integral FX");
            stream.AddListener(this);
            Hashtable parameters = VendorServices.GetQuoteLoginParameters("Integral FX");
            parameters["user"] = "trader3";
            parameters["password"] = FixAcceptorFixture.Password;
            parameters["address"] = _acceptor.Address;
            Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
            try
            {
                stream.Subscribe("EUR/USD", new object[] { 1 });
                stream.Subscribe("EUR/USD", new object[] { 2 });
                Assert.NotNull(WaitFor<Quote1Message>(q => q.Symbol == "EUR/USD"));
                stream.Unsubscribe("EUR/USD", new object[] { 2 });
                lock (_messages) _messages.Clear();
                Assert.NotNull(WaitFor<Quote1Message>(q => q.Symbol == "EUR/USD"));
                // Depth kept while no depth subscriber exists is each level's latest: a bid and an offer.
                Thread.Sleep(1100);
                lock (_messages) _messages.Clear();
                stream.Subscribe("EUR/USD", new object[] { 2 });
                lock (_messages) Assert.Equal(2, _messages.OfType<Quote2Message>().Count());
            }
            finally { stream.Disconnect(); }
        }
    }
}
