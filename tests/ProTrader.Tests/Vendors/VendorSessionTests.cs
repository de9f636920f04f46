using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AxTWSLib;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Vendors
{
    /// <summary>
    /// Second logins in one session and the jobs of a session that follow one another: each vendor
    /// through its plug-in, as the plug-in loader finds it, against its stand-in.
    /// </summary>
    [Collection("VendorServices")]
    public class VendorSessionTests : IMessageListener
    {
        readonly List<Message> messages = new List<Message>();

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        T Wait<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            // The calls a vendor posts to the GUI thread run here.
            for (DateTime end = DateTime.Now.AddSeconds(10); found == null && DateTime.Now < end; Thread.Sleep(50), System.Windows.Forms.Application.DoEvents())
                lock (messages) found = messages.OfType<T>().FirstOrDefault(match);
            return found;
        }

        /// <summary>A terminal application (with the GUI invoker given) whose one active connection is conn.</summary>
        internal static BaseApplication App(Connection conn, System.Windows.Forms.Control invoker)
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(VendorSessionTests).Assembly.CodeBase).LocalPath));
            BaseApplication app = new BaseApplication();
            app.FMainGUIInvoker = invoker;
            app.InitMultiAppBase();
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            return app;
        }

        /// <summary>File › disconnect and a second login: the quoted symbol, a new one and a fill come as in the first session.</summary>
        [Fact]
        public void IBQuotesAndFillsAfterASecondLogin()
        {
            // The IB tests' set-up loads the plug-in on a thread with a message loop.
            new ProTrader.Tests.IBVendor.IBVendorTests();
            Connection conn = new Connection { Name = "IB", useOneServer = true, OrdersVendor = "InteractiveBrokers", OrdersServerURL = "127.0.0.1:" + AxTws.Port,
                OrdersSettings = VendorServices.GetOrderLoginParameters("InteractiveBrokers") };
            BaseApplication app = App(conn, null);
            try
            {
                for (int login = 1; login <= 2; login++)
                {
                    Assert.Null(app.ConnectionList.StartConnect("IB", false));
                    conn.OrderStream.AddListener(this);
                    lock (messages) messages.Clear();
                    conn.QuoteStream.Subscribe("QQQ", new object[] { 1 });
                    Assert.NotNull(Wait<Quote1Message>(q => q.Symbol == "QQQ"));
                    Account account = app.MultiDataCache.GetAccountByNumber(AxTws.AccountName);
                    Hashtable order = new Hashtable { { "bstrSymbol", "QQQ" }, { "lBuySell", 10000 }, { "lVolume", 10 },
                        { "lOrdType", 10031 }, { "lTif", 10011 }, { "pAcc", account } };
                    string token = System.Text.RegularExpressions.Regex.Match(conn.OrderStream.PlaceOrder(order), "token=\"(\\d+)\"").Groups[1].Value;
                    // The workstation reports the first session's fill again at the second login.
                    Assert.NotNull(Wait<PositionMessage>(p => p.OpenOrderId == token && p.Amount == 10 * login));
                    app.ConnectionList.DisconnectAll();
                }
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }

        /// <summary>File › disconnect opens the login screen over the main window: quotes keep reaching the panels through the main window once it closes.</summary>
        [Fact]
        public void ALoginScreenOverTheMainWindowLeavesItTheQuotesInvoker()
        {
            using (System.Windows.Forms.Control main = new System.Windows.Forms.Control())
            {
                BaseApplication app = new BaseApplication();
                app.InitMultiAppBase();
                app.MainGUIInvoker = main;
                new com.bravoro.zendetro.gui.screen.LoginScreenMultistation(app.ConnectionList, app.MultiDataCache).Dispose();
                Assert.Same(main, app.MultiDataCache.GUIInvoker);
            }
        }

        /// <summary>MIROLIA Direct on separate servers: a refused order password (or quote and history passwords too, refused
        /// first by the quote stream), then the right ones log in on all three streams.</summary>
        [Theory]
        [InlineData("secret")]
        [InlineData("wrong")]
        public void DirectLogsInAfterARefusedOrderPassword(string quotePassword)
        {
            using (global::MBTrading.MBTradingServer direct = new global::MBTrading.MBTradingServer("demo", "secret", new Dictionary<string, double> { { "IBM", 210.1 } }))
            using (FXServer.FXServer pt2 = new FXServer.FXServer(0, "demo", "secret", new Dictionary<string, float> { { "IBM", 210.1f } }))
            {
                // Separate servers, each stream with its own login; the login screen's password goes to the orders.
                Connection conn = new Connection { Name = "Direct", OrdersVendor = "MIROLIA Direct", QuotesVendor = "MIROLIA Direct", HistoryVendor = "MIROLIA Direct",
                    OrdersUseLoginPwd = true, QuotesUseLoginPwd = true, HistoryUseLoginPwd = true, OrdersLogin = "demo", QuotesLogin = "demo", HistoryLogin = "demo",
                    OrdersPassword = "wrong", QuotesPassword = quotePassword, HistoryPassword = quotePassword, OrdersServerURL = pt2.Address,
                    QuotesServerURL = "127.0.0.1:" + direct.PermissionPort, HistoryServerURL = "127.0.0.1:" + direct.HistoryPort };
                BaseApplication app = App(conn, null);
                try
                {
                    Assert.Equal("Direct", app.ConnectionList.StartConnect("Direct", false));
                    Assert.Equal("Invalid login or password", conn.TradesLastError);
                    Assert.Equal("disconnected", conn.Connected);
                    // The login screen's Login connects a connection that is disconnected.
                    conn.OrdersPassword = conn.QuotesPassword = conn.HistoryPassword = "secret";
                    app.ConnectionList.BeginConnectCallback(conn);
                    Assert.Equal("connected.ok", conn.Connected);
                }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }

        /// <summary>MIROLIA SDK: IBM's level 2 and time and sales come from the COM API's advise, and move.</summary>
        [Fact]
        public void SdkLevel2AndTimeAndSales()
        {
            Environment.SetEnvironmentVariable("MBT_COMMGR_TYPE", typeof(global::MBTrading.MbtComMgr).AssemblyQualifiedName);
            Environment.SetEnvironmentVariable("MBT_USER", "demo");
            Environment.SetEnvironmentVariable("MBT_PASSWORD", "secret");
            Environment.SetEnvironmentVariable("MBT_SYMBOLS", "IBM=210.10");
            using (System.Windows.Forms.Control invoker = new System.Windows.Forms.Control())
            {
                invoker.CreateControl();
                Connection conn = new Connection { Name = "SDK", useOneServer = true, OrdersVendor = "MIROLIA SDK", OrdersUseLoginPwd = true, OrdersLogin = "demo", OrdersPassword = "secret" };
                BaseApplication app = App(conn, invoker);
                Assert.Null(app.ConnectionList.StartConnect("SDK", false));
                try
                {
                    conn.QuoteStream.AddListener(this);
                    conn.QuoteStream.Subscribe("IBM", new object[] { 2 });
                    conn.QuoteStream.Subscribe("IBM", new object[] { 4 });
                    Quote2Message bid = Wait<Quote2Message>(m => m.Symbol == "IBM" && m.Side == 1 && m.MMID == "ARCA");
                    Assert.NotNull(bid);
                    Assert.NotNull(Wait<Quote2Message>(m => m.Symbol == "IBM" && m.Side == 2 && m.Price > bid.Price));
                    Assert.NotNull(Wait<Quote2Message>(m => m.Symbol == "IBM" && m.Side == 1 && m.MMID == "ARCA" && m.Price != bid.Price));
                    Assert.NotNull(Wait<Quote3Message>(m => m.Symbol == "IBM" && m.Price > 200));
                }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }

        /// <summary>A PATS session logged on to a stand-in host and price gateway for the test's body.</summary>
        void WithPats(Action<IOrderStream> body)
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(VendorSessionTests).Assembly.CodeBase).LocalPath));
            using (PATSServer.PATSServer server = new PATSServer.PATSServer(0, 0, "DEMOUSER", "secret"))
            {
                IOrderStream stream = VendorServices.GetOrderStream("PATS");
                Hashtable login = VendorServices.GetOrderLoginParameters("PATS");
                login["password"] = "secret";
                ((com.bravoro.zendetro.util.DynProperty)login["Host"]).Value = server.HostAddress;
                ((com.bravoro.zendetro.util.DynProperty)login["Price"]).Value = server.PriceAddress;
                stream.AddListener(this);
                Assert.True(stream.Connect(login));
                try { body(stream); }
                finally { stream.Disconnect(); }
            }
        }

        /// <summary>PATS: an order entry on CLF7 closed (its level 2 dropped) leaves the watchlist's quotes running.</summary>
        [Fact]
        public void PatsQuotesGoOnWhenAPanelDropsItsService()
        {
            WithPats(stream =>
            {
                IQuoteStream quotes = (IQuoteStream)stream;
                quotes.Subscribe("CLF7", new object[] { 1 });
                quotes.Subscribe("CLF7", new object[] { 2 });
                quotes.Unsubscribe("CLF7", new object[] { 2 });
                Thread.Sleep(300);
                lock (messages) messages.Clear();
                Assert.NotNull(Wait<Quote1Message>(m => m.Symbol == "CLF7"));
            });
        }

        /// <summary>PATS: Orders › modify of a working CLF7 limit comes back with the new quantity and price.</summary>
        [Fact]
        public void PatsModifiesAWorkingOrder()
        {
            WithPats(stream =>
            {
                string id = System.Text.RegularExpressions.Regex.Match(stream.PlaceOrder(new Hashtable { { "bstrSymbol", "CLF7" }, { "lBuySell", 10000 },
                    { "lVolume", 2 }, { "dPrice", 500.0 }, { "lOrdType", 10030 } }), "<order-id>(\\S+)</order-id>").Groups[1].Value;
                Assert.NotNull(Wait<OpenOrderMessage>(m => m.OrderNumber == id));
                string answer = null;
                Assert.True(stream.BeginReplaceOrder(id, new Hashtable { { "lQuantity", 4.0 }, { "dPrice", 1295.0 } }, r => answer = r));
                OpenOrderMessage changed = Wait<OpenOrderMessage>(m => m.OrderNumber == id && m.Quantity == 4);
                Assert.NotNull(changed);
                Assert.Equal(1295f, changed.Price);
                Assert.Contains("accepted", answer);
            });
        }

        /// <summary>PATS: the Positions panel's close of a long position sells it, and the position is flat.</summary>
        [Fact]
        public void PatsClosesAPosition()
        {
            WithPats(stream =>
            {
                stream.PlaceOrder(new Hashtable { { "bstrSymbol", "GCG7" }, { "lBuySell", 10000 }, { "lVolume", 3 }, { "lOrdType", 10031 } });
                // The whole position may be closed (the panel's close is offered).
                Assert.NotNull(Wait<PositionMessage>(m => m.Symbol == "GCG7" && m.Amount == 3 && m.CloseableShares == 3));
                string answer = null;
                Assert.True(stream.BeginClosePosition(new Hashtable { { "symbol", "GCG7" }, { "lQuantity", 3.0 }, { "lBuySell", 10000 } }, r => answer = r));
                Assert.NotNull(Wait<PositionMessage>(m => m.Symbol == "GCG7" && m.Amount == 0));
                Assert.Contains("accepted", answer);
            });
        }
    }
}
