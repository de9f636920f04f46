using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.FixVendors
{
    /// <summary>
    /// Jobs of the FIX vendors as the terminal joins them: a connection of the application logs in
    /// through the login screen's steps against the stand-in FIX counterparty.
    /// </summary>
    [Collection("VendorServices")]
    public class FixVendorJobsTests : IClassFixture<FixAcceptorFixture>, IMessageListener, IQuoteListener
    {
        private readonly FixAcceptorFixture _acceptor;
        private readonly List<Message> _messages = new List<Message>();

        public FixVendorJobsTests(FixAcceptorFixture acceptor)
        {
            _acceptor = acceptor;
            VendorServices.LoadVendors(acceptor.Dir);
        }

        void IMessageListener.newMessage(Message message) { lock (_messages) _messages.Add(message); }
        void IQuoteListener.newQuote(QuoteMessage message) { lock (_messages) _messages.Add(message); }

        private static T Wait<T>(Func<T> get)
        {
            T found = default(T);
            for (DateTime end = DateTime.Now.AddSeconds(10); Equals(found = get(), default(T)) && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        private T WaitFor<T>(Func<T, bool> match) where T : Message
        {
            return Wait(() => { lock (_messages) return _messages.OfType<T>().FirstOrDefault(match); });
        }

        /// <summary>A connection of the application to the acceptor, with the login screen's settings.</summary>
        internal static Connection FixConnection(BaseApplication app, string name, string vendor, string user, string password, Hashtable settings)
        {
            Connection conn = new Connection();
            conn.Name = name;
            conn.useOneServer = true;
            conn.OrdersVendor = vendor;
            conn.OrdersUseLoginPwd = true;
            conn.OrdersLogin = user;
            conn.OrdersPassword = password;
            conn.OrdersSettings = settings;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            return conn;
        }

        /// <summary>The login screen's Hotspot settings for the acceptor at the address.</summary>
        private static Hashtable HotspotSettings(string address)
        {
            Hashtable settings = VendorServices.GetOrderLoginParameters("Hotspot FXi");
            ((DynProperty)settings["Price"]).Value = address;
            ((DynProperty)settings["Orders"]).Value = address;
            ((DynProperty)settings["PricePassword"]).Value = FixAcceptorFixture.Password;
            ((DynProperty)settings["OrdersPassword"]).Value = FixAcceptorFixture.Password;
            return settings;
        }

        /// <summary>A TT stream logged in as the user, quoting ABC, with the account it lists.</summary>
        private IOrderStream TTStream(string user, out Quote1Message quote, out AccountStatusMessage account)
        {
            IOrderStream stream = VendorServices.GetOrderStream("TT");
            stream.AddListener(this);
            Hashtable parameters = VendorServices.GetOrderLoginParameters("TT");
            parameters["user"] = user;
            parameters["password"] = FixAcceptorFixture.Password;
            ((DynProperty)parameters["Price"]).Value = _acceptor.Address;
            ((DynProperty)parameters["Orders"]).Value = _acceptor.Address;
            Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
            account = WaitFor<AccountStatusMessage>(a => true);
            ((IQuoteStream)stream).Subscribe("ABC", new object[] { 1 });
            quote = WaitFor<Quote1Message>(q => q.Symbol == "ABC" && q.Ask != 0);
            return stream;
        }

        private static Hashtable Order(AccountStatusMessage account, int type, double price)
        {
            return new Hashtable { { "bstrSymbol", "ABC" }, { "bstrMarket", "XCHG" }, { "pAcc", account.FullAccString }, { "lBuySell", 10000 },
                                   { "lVolume", 50 }, { "dPrice", price }, { "lOrdType", type }, { "lTif", 10011 } };
        }

        [Fact]
        public void TTPositionShowsTheFillPrice()
        {
            Quote1Message quote;
            AccountStatusMessage account;
            IOrderStream stream = TTStream("trader1", out quote, out account);
            try
            {
                Assert.Equal("", stream.PlaceOrder(Order(account, 10031, 0)));
                PositionMessage position = WaitFor<PositionMessage>(p => p.Symbol == "ABC");
                Assert.Equal(50, position.Amount);
                Assert.InRange(position.OpenPrice, quote.Ask - 5, quote.Ask + 5);
            }
            finally { stream.Disconnect(); }
        }

        [Fact]
        public void TTLimitBuyAboveTheOfferFills()
        {
            Quote1Message quote;
            AccountStatusMessage account;
            // trader2: the acceptor lists trader1's earlier fill at login, into which this one would be merged.
            IOrderStream stream = TTStream("trader2", out quote, out account);
            try
            {
                stream.PlaceOrder(Order(account, 10030, quote.Ask + 10));
                OpenOrderMessage open = WaitFor<OpenOrderMessage>(o => o.Symbol == "ABC");
                Assert.NotNull(open);
                // The working limit fills at the offer, no higher than its price, into a position.
                Assert.NotNull(WaitFor<RemoveOrderMessage>(r => r.Token == open.OrderNumber));
                PositionMessage position = WaitFor<PositionMessage>(p => p.Symbol == "ABC" && p.OpenOrderId == open.OrderNumber);
                Assert.NotNull(position);
                Assert.InRange(position.OpenPrice, quote.Ask - 5, quote.Ask + 10);
            }
            finally { stream.Disconnect(); }
        }

        [Fact]
        public void HotspotOrdersPositionAndCancelOnTheOrderSession()
        {
            IOrderStream stream = VendorServices.GetOrderStream("Hotspot FXi");
            stream.AddListener(this);
            Hashtable parameters = VendorServices.GetOrderLoginParameters("Hotspot FXi");
            ((DynProperty)parameters["Price"]).Value = _acceptor.Address;
            ((DynProperty)parameters["Orders"]).Value = _acceptor.Address;
            ((DynProperty)parameters["PricePassword"]).Value = FixAcceptorFixture.Password;
            ((DynProperty)parameters["OrdersPassword"]).Value = FixAcceptorFixture.Password;
            Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
            try
            {
                // The order entry's account, a market buy that fills into a position, a limit buy below
                // the market that works until it is cancelled.
                AccountStatusMessage account = WaitFor<AccountStatusMessage>(a => true);
                Assert.NotNull(account);
                ((IQuoteStream)stream).Subscribe("EUR/USD", new object[] { 1 });
                Quote1Message quote = WaitFor<Quote1Message>(q => q.Symbol == "EUR/USD" && q.Ask != 0);
                Hashtable order = new Hashtable { { "bstrSymbol", "EUR/USD" }, { "bstrMarket", "DEFAULT" }, { "pAcc", account.FullAccString }, { "lBuySell", 10000 },
                                                  { "lVolume", 10000 }, { "dPrice", 0.0 }, { "lOrdType", 10031 }, { "lTif", 10008 } };
                Assert.Equal("", stream.PlaceOrder(order));
                PositionMessage position = WaitFor<PositionMessage>(p => p.Symbol == "EUR/USD");
                Assert.NotNull(position);
                Assert.Equal(10000, position.Amount);
                Assert.InRange(position.OpenPrice, quote.Bid - 0.01, quote.Ask + 0.01);
                order["lOrdType"] = 10030;
                order["dPrice"] = 1.0;
                stream.PlaceOrder(order);
                OpenOrderMessage open = WaitFor<OpenOrderMessage>(o => o.Symbol == "EUR/USD");
                Assert.NotNull(open);
                stream.CancelOrder(open.OrderNumber, new Hashtable());
                Assert.NotNull(WaitFor<RemoveOrderMessage>(r => r.Token == open.OrderNumber));
            }
            finally { stream.Disconnect(); }
        }

        [Fact]
        public void IntegralQuotesBuildTheChartsBars()
        {
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = FixConnection(app, "Integral", "Integral FX", "trader3", FixAcceptorFixture.Password, VendorServices.GetOrderLoginParameters("Integral FX"));
            conn.OrdersServerURL = _acceptor.Address;
            Assert.Null(app.ConnectionList.StartConnect("Integral", false));
            try
            {
                // EUR/USD typed into the watchlist becomes an instrument; its chart's minute bars come
                // from the live quotes, which carry their time.
                app.MultiDataCache.newMessage("Integral", conn.QuoteStream.GetInstrumentMessage("EUR/USD"));
                CashItem chart = app.MultiDataCache.GetQuoteCache("Integral").GetDataNew("EUR/USD", 1, 100, null, false, false, false, null);
                BaseInterval bar = Wait(() => chart.Count > 0 ? chart.GetInterval(chart.Count - 1) : null);
                Assert.NotNull(bar);
                Assert.InRange(bar.LeftTime, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1));
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }

        [Fact]
        public void HotspotTradePrintsReachTheCacheWithTheirSymbolAndTime()
        {
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = FixConnection(app, "Hotspot", "Hotspot FXi", "bravoro", "", HotspotSettings(_acceptor.Address));
            Assert.Null(app.ConnectionList.StartConnect("Hotspot", false));
            try
            {
                // Last Trades on EUR/USD takes the symbol's trade prints from the quote cache; each carries the quote's time.
                app.MultiDataCache.newMessage("Hotspot", conn.QuoteStream.GetInstrumentMessage("EUR/USD"));
                app.MultiDataCache.GetQuoteCache("Hotspot").addListener("EUR/USD", this, Quote3Message.Service);
                Assert.NotNull(WaitFor<Quote3Message>(t => t.Symbol == "EUR/USD" && t.UTCTime > DateTime.UtcNow.AddDays(-1)));
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }

        [Fact]
        public void HotspotSessionEndedByTheCounterpartyIsTheConnectionsLoss()
        {
            // A counterparty of the test's own, stopped under the logged-in connection.
            FixAcceptorFixture acceptor = new FixAcceptorFixture();
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = FixConnection(app, "Hotspot", "Hotspot FXi", "bravoro", "", HotspotSettings(acceptor.Address));
            try
            {
                // The user's disconnect is told once, by the disconnect itself, and is no loss.
                Assert.Null(app.ConnectionList.StartConnect("Hotspot", false));
                int told = 0;
                conn.OrderStream.OnDisconnect += s => Interlocked.Increment(ref told);
                app.ConnectionList.DisconnectAll();
                Thread.Sleep(1000);
                Assert.Equal(1, told);
                Assert.Equal("disconnected", conn.Connected);
                // Logged in again, the counterparty's stop turns the connection lost.
                Assert.Null(app.ConnectionList.StartConnect("Hotspot", false));
                acceptor.Dispose();
                Assert.Equal("connection.lost", Wait(() => conn.Connected == "connection.lost" ? conn.Connected : null));
            }
            finally { app.ConnectionList.DisconnectAll(); acceptor.Dispose(); }
        }

        [Fact]
        public void TTOrdersAfterARefusedLoginGoToTheVenuesRoute()
        {
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Hashtable settings = VendorServices.GetOrderLoginParameters("TT");
            ((DynProperty)settings["Price"]).Value = _acceptor.Address;
            ((DynProperty)settings["Orders"]).Value = _acceptor.Address;
            Connection conn = FixConnection(app, "TT", "TT", "trader2", "wrong", settings);
            // The login screen's retries: a refused password, then the right one; the venue's route
            // replaces the DEFAULT placeholder each time.
            for (int i = 0; i < 3; i++)
            {
                conn.OrdersPassword = "wrong";
                Assert.Equal("TT", app.ConnectionList.StartConnect("TT", false));
                conn.OrdersPassword = FixAcceptorFixture.Password;
                Assert.Null(app.ConnectionList.StartConnect("TT", false));
                try { Assert.NotNull(Wait(() => app.MultiDataCache.GetDataCache("TT").getRouteByName("XCHG"))); }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }
    }
}
