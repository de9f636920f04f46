using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Application = System.Windows.Forms.Application;
using AxTWSLib;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.IBVendor
{
    /// <summary>
    /// The Interactive Brokers plug-in, found by the plug-in loader in the build's output folder, with
    /// the stand-in TWS control (stubs/TWS) in its hidden form. As in the terminal, the plug-in is
    /// loaded on an STA thread that runs a message loop (the control's events and the vendor's
    /// subscription queue run on it); here a background one, so the run ends with the tests.
    /// </summary>
    [Collection("VendorServices")]
    public class IBVendorTests : IMessageListener
    {
        const string Vendor = "InteractiveBrokers";
        static readonly object Gate = new object();
        static Thread ui;
        readonly List<Message> messages = new List<Message>();

        public IBVendorTests()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(IBVendorTests).Assembly.CodeBase).LocalPath);
            lock (Gate)
                if (ui == null)
                {
                    ManualResetEvent loaded = new ManualResetEvent(false);
                    ui = new Thread(() =>
                    {
                        // The thread's message queue must exist before the plug-in starts its timers.
                        Application.DoEvents();
                        VendorServices.LoadVendors(dir);
                        // The plug-in makes its processor once per process, on the thread that first
                        // loads it, which may be another test's; cleared, it is made anew here.
                        Type services = VendorServices.GetQuoteStream(Vendor).GetType().Assembly.GetType("Vendor.VendorServices");
                        services.GetField("ibProcessor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                        VendorServices.GetQuoteStream(Vendor);
                        loaded.Set();
                        Application.Run();
                    });
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.IsBackground = true;
                    ui.Start();
                    Assert.True(loaded.WaitOne(30000));
                }
            VendorServices.LoadVendors(dir);
        }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        static T WaitFor<T>(Func<T> get) where T : class
        {
            T found = null;
            for (DateTime end = DateTime.Now.AddSeconds(15); (found = get()) == null && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        T Received<T>(Func<T, bool> match) where T : Message
        {
            return WaitFor(() => { lock (messages) return messages.OfType<T>().FirstOrDefault(match); });
        }

        static Connection NewConnection(out BaseApplication app)
        {
            app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = "IB";
            conn.useOneServer = true;
            conn.OrdersVendor = Vendor;
            conn.OrdersServerURL = "127.0.0.1:7496";
            conn.OrdersSettings = VendorServices.GetOrderLoginParameters(Vendor);
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            return conn;
        }

        [Fact]
        public void QuotesHistoryAndAnOrderThroughTheCore()
        {
            BaseApplication app;
            Connection conn = NewConnection(out app);
            Assert.Null(app.ConnectionList.StartConnect("IB", false));
            IOrderStream stream = conn.OrderStream;
            try
            {
                stream.AddListener(this);
                Assert.True(conn.QuoteStream.Subscribe("ABC", new object[] { 1 }));

                // The stand-in's ticks arrive in the core's cache as the instrument's quotes.
                IInstrument abc = WaitFor(() => app.MultiDataCache.getInstrumentByName("ABC"));
                Assert.NotNull(abc);
                Quote1Message quote = WaitFor(() => abc.LastQuote != null && abc.LastQuote.Ask > 0 ? abc.LastQuote : null);
                Assert.NotNull(quote);
                Assert.True(quote.Bid > 0 && quote.Bid < quote.Ask);
                // Trades (service 4) share the symbol's stream, which goes on when the quotes are dropped.
                Assert.True(conn.QuoteStream.Subscribe("ABC", new object[] { 4 }));
                Assert.NotNull(Received<Quote3Message>(q => q.Symbol == "ABC"));
                conn.QuoteStream.Unsubscribe("ABC", new object[] { 1 });
                lock (messages) messages.Clear();
                Assert.NotNull(Received<Quote3Message>(q => q.Symbol == "ABC"));

                // Twelve 5-minute bars: the request covers 60 minutes.
                ArrayList bars = conn.HistoryStream.GetHistory("ABC", 0, 5, 12, 0, null);
                Assert.Equal(12, bars.Count);
                BaseInterval[] list = bars.Cast<BaseInterval>().ToArray();
                Assert.All(list, b => Assert.True(b.Low <= b.Open && b.Open <= b.High && b.Close > 0));
                Assert.Equal(TimeSpan.FromMinutes(5), list[1].LeftTime - list[0].LeftTime);

                // A market buy: submitted, executed into a position, then removed as filled.
                Account account = WaitFor(() => app.MultiDataCache.GetAccountByNumber(AxTws.AccountName));
                Assert.NotNull(account);
                Hashtable order = new Hashtable { { "bstrSymbol", "ABC" }, { "lBuySell", 10000 }, { "lVolume", 10 },
                    { "lOrdType", 10031 }, { "lTif", 10011 }, { "pAcc", account } };
                string reply = conn.OrderStream.PlaceOrder(order);
                Assert.Contains("order-created", reply);
                OpenOrderMessage open = Received<OpenOrderMessage>(o => o.Symbol == "ABC");
                Assert.NotNull(open);
                Assert.Contains("token=\"" + open.Token + "\"", reply);
                Assert.Equal(10, open.Quantity);
                Assert.NotNull(Received<PositionMessage>(p => p.OpenOrderId == open.Token && p.Amount == 10));
                Assert.NotNull(Received<RemoveOrderMessage>(r => r.Token == open.Token));

                // The workstation reports the order's permanent id; the next order still takes a new id.
                AxTws tws = (AxTws)stream.GetType().GetField("g_conn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                _DTwsEvents_permIdEventHandler permId = (_DTwsEvents_permIdEventHandler)typeof(AxTws).GetField("permId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tws);
                ManualResetEvent reported = new ManualResetEvent(false);
                Action report = () => { permId(tws, new _DTwsEvents_permIdEvent(int.Parse(open.Token), 900001)); reported.Set(); };
                typeof(AxTws).GetMethod("Post", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tws, new object[] { report });
                Assert.True(reported.WaitOne(5000));
                Assert.DoesNotContain("token=\"" + open.Token + "\"", conn.OrderStream.PlaceOrder(order));

                // A stop-market sell goes to the workstation as a stop order at its stop price.
                Hashtable stop = new Hashtable { { "bstrSymbol", "ABC" }, { "lBuySell", 10001 }, { "lVolume", 10 },
                    { "lOrdType", 10032 }, { "dStopPrice", 90.0 }, { "lTif", 10011 }, { "pAcc", account } };
                string placed = conn.OrderStream.PlaceOrder(stop);
                Assert.NotNull(Received<OpenOrderMessage>(o => placed.Contains("token=\"" + o.Token + "\"") && o.OrderType == 10073 && o.StopLimit == 90));

                // A second account's first value reloads the executions; the amounts are counted afresh.
                lock (messages) messages.Clear();
                _DTwsEvents_updateAccountValueEventHandler value = (_DTwsEvents_updateAccountValueEventHandler)typeof(AxTws).GetField("updateAccountValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tws);
                Action second = () => value(tws, new _DTwsEvents_updateAccountValueEvent("NetLiquidation", "5000.00", "USD", "DU100002"));
                typeof(AxTws).GetMethod("Post", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tws, new object[] { second });
                Assert.Equal(10, Received<PositionMessage>(p => p.OpenOrderId == open.Token).Amount);
                // The cushion comes as a fraction; the account holds it in whole percent.
                Action cushion = () => value(tws, new _DTwsEvents_updateAccountValueEvent("Cushion", "0.952", "", AxTws.AccountName));
                typeof(AxTws).GetMethod("Post", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tws, new object[] { cushion });
                Assert.NotNull(Received<IBAccountStatusMessage>(a => a.Cushion == 95));

                // An order for a symbol the processor does not know is refused at once.
                order["bstrSymbol"] = "NOSUCH";
                Assert.Contains("Unknown symbol", conn.OrderStream.PlaceOrder(order));
            }
            finally
            {
                app.ConnectionList.DisconnectAll();
            }
            Assert.False(stream.Connected);
        }

        [Fact]
        public void ClosedWorkstationIsTheConnectionsLoss()
        {
            BaseApplication app;
            Connection conn = NewConnection(out app);
            try
            {
                // The user's disconnect is no loss.
                Assert.Null(app.ConnectionList.StartConnect("IB", false));
                app.ConnectionList.DisconnectAll();
                Assert.Equal("disconnected", conn.Connected);
                // Logged in again, the workstation closes the connection (the control's event, on its thread).
                Assert.Null(app.ConnectionList.StartConnect("IB", false));
                AxTws tws = (AxTws)conn.OrderStream.GetType().GetField("g_conn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                EventHandler closed = (EventHandler)typeof(AxTws).GetField("connectionClosed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tws);
                Action close = () => closed(tws, EventArgs.Empty);
                typeof(AxTws).GetMethod("Post", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tws, new object[] { close });
                Assert.NotNull(WaitFor(() => conn.Connected == "connection.lost" ? conn.Connected : null));
            }
            finally
            {
                app.ConnectionList.DisconnectAll();
            }
        }

        [Fact]
        public void RefusedConnectIsAFailedConnectAndALaterOneGetsIn()
        {
            BaseApplication app;
            Connection conn = NewConnection(out app);
            // No workstation listens on 7497: the connect is refused.
            conn.OrdersServerURL = "127.0.0.1:7497";
            try
            {
                Assert.Equal("IB", app.ConnectionList.StartConnect("IB", false));
                Assert.Equal("Please, start TWS first", conn.TradesLastError);
                Thread.Sleep(1000);
                // The user points the connection at the running TWS and logs in again.
                conn.OrdersServerURL = "127.0.0.1:" + AxTws.Port;
                Assert.Null(app.ConnectionList.StartConnect("IB", false));
                Assert.True(conn.OrderStream.Connected);
            }
            finally
            {
                app.ConnectionList.DisconnectAll();
            }
        }
    }
}
