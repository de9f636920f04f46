/*
 * Drives a broker vendor plug-in end to end against servers run inside the test: streaming quotes
 * and depth rows, a heartbeat reconnect, history bars, a refused login, order placement and
 * cancellation, and an SDK path through a COM manager type named in the environment. The class is
 * itself a message listener, so every stream it joins appends into the shared messages list under
 * a lock. Tests then poll that list through Wait until the expected message shows up or fifteen
 * seconds pass. xUnit builds a fresh instance per test, so each test gets its own server, closed
 * again in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using MBTrading;
using Xunit;

namespace ProTrader.Tests.MBTrading
{
    /// <summary>
    /// The MBTrading plug-in, found by the plug-in loader: "MIROLIA Direct" against the stand-in
    /// permission, quote (127.0.0.1:5020) and history servers, "MIROLIA SDK" through the COM stand-in.
    /// </summary>
    [Collection("VendorServices")]
    public class MBTradingVendorTests : IMessageListener, IDisposable
    {
        /// <summary>
        /// Handed to the server at construction; the first quote of each symbol is expected to
        /// carry this last price, compared to three decimals.
        /// </summary>
        static readonly Dictionary<string, double> Prices = new Dictionary<string, double> { { "IBM", 210.1 }, { "MSFT", 27.5 } };
        /// <summary>
        /// Static so the GUI thread and its message loop are made once per test run and reused by
        /// every later SDK test.
        /// </summary>
        static Control invoker;
        /// <summary>
        /// Filled from stream threads through newMessage and read by the polling lambdas; each
        /// access locks the list itself.
        /// </summary>
        readonly List<Message> messages = new List<Message>();
        /// <summary>
        /// Accepts the login "demo" with "secret"; its permission and history ports are read by the
        /// tests.
        /// </summary>
        readonly MBTradingServer server = new MBTradingServer("demo", "secret", Prices);

        public MBTradingVendorTests()
        {
            // Loads vendor plug-ins from the folder of this test assembly (CodeBase turned into a
            // local path), so vendor names resolve before any stream is asked for.
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(MBTradingVendorTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        /// <summary>
        /// May be called on any stream thread at once, hence the lock.
        /// </summary>
        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        /// <summary>
        /// Polls get every 50 ms until it yields a non-default value or 15 seconds pass. On timeout
        /// it returns default, null for the reference types used here, so callers must assert or
        /// expect a failure on use.
        /// </summary>
        static T Wait<T>(Func<T> get)
        {
            T found = default(T);
            // The assignment inside the condition keeps found at the latest probe even when the
            // loop exits by time.
            for (DateTime end = DateTime.Now.AddSeconds(15); Equals(found = get(), default(T)) && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        /// <summary>
        /// The first quote received for the symbol, not the latest: messages only grows unless a
        /// test clears it.
        /// </summary>
        Quote1Message Quote(string symbol)
        {
            return Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == symbol); });
        }

        /// <summary>
        /// Connect also writes back into this table: on refusal it holds "failReason".
        /// </summary>
        Hashtable Login(int port, string password)
        {
            return new Hashtable { { "address", "127.0.0.1:" + port }, { "user", "demo" }, { "password", password } };
        }

        [Fact]
        public void DirectQuotesForTwoSymbolsLevel2AndHistoryBars()
        {
            Assert.Equal("MBTrading", VendorServices.VendorsToNames["MIROLIA Direct"]);
            IQuoteStream quotes = VendorServices.GetQuoteStream("MIROLIA Direct");
            quotes.AddListener(this);
            // The permission server grants the login and names the quote server, which the stream then logs on to.
            Hashtable login = Login(server.PermissionPort, "secret");
            // Connect succeeds only after the permission server grants the login and names the
            // quote server.
            Assert.True(quotes.Connect(login));
            try
            {
                // Subscriptions made before the quote server's logon completes are sent when it completes.
                foreach (string symbol in Prices.Keys)
                    Assert.True(quotes.Subscribe(symbol, new object[] { 1 }));
                // A second subscription for IBM with 2, after which IBM depth rows arrive as
                // Quote2Message.
                Assert.True(quotes.Subscribe("IBM", new object[] { 2 }));
                foreach (KeyValuePair<string, double> price in Prices)
                {
                    Quote1Message quote = Quote(price.Key);
                    Assert.Equal(price.Value, quote.LastPice, 3);
                    // The first quote has bid below and ask above the last price.
                    Assert.True(quote.Bid < quote.LastPice && quote.LastPice < quote.Ask);
                    // The prices move from there.
                    Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == price.Key && Math.Abs(m.LastPice - price.Value) > 0.001); }));
                }
                // Returning null until four IBM rows exist keeps Wait polling; on timeout depth is
                // null and Assert.Contains fails.
                Quote2Message[] depth = Wait(() => { lock (messages) { Quote2Message[] rows = messages.OfType<Quote2Message>().Where(m => m.Symbol == "IBM").ToArray(); return rows.Length >= 4 ? rows : null; } });
                Assert.Contains(depth, m => m.Side == 2 && m.MMID == "ARCA");
                Assert.Contains(depth, m => m.Side == 1 && m.MMID == "INET:NSDQ" && !m.Closed);

                // The heartbeat watchdog finds the feed silent: its thread ends and the reconnect it queues logs on
                // again; the new session is watched too.
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The watchdog thread is read by reflection from the stream, which is a
                // MIROLIAMsgProcessor; Wait covers it starting only after logon.
                System.Reflection.FieldInfo timer = typeof(DalriRia.MIROLIAMsgProcessor).GetField("m_TimerThread", flags);
                Thread watchdog = Wait(() => (Thread)timer.GetValue(quotes));
                // Interrupting it must make the thread end within five seconds, which Join checks.
                watchdog.Interrupt();
                Assert.True(watchdog.Join(5000));
                // Cleared so the Quote below can only match a quote from the new session.
                lock (messages) messages.Clear();
                // Called directly with a null argument, in place of the reconnect the watchdog
                // would queue.
                typeof(DalriRia.MIROLIAMsgProcessor).GetMethod("ReconnectByHeatbeat", flags).Invoke(quotes, new object[] { null });
                Assert.NotNull(Quote("IBM"));
                // The new session must get a watchdog thread of its own.
                Assert.NotNull(Wait(() => (Thread)timer.GetValue(quotes)));
            }
            finally { quotes.Disconnect(); }

            // The connection's settings name the history server under "historyAddress"; "address" stays the permission server.
            login["historyAddress"] = new com.bravoro.zendetro.util.DynProperty("History address", "127.0.0.1:" + server.HistoryPort, 3, "General");
            // A separate history stream reuses the same login table, now with the history server
            // added.
            IHistoryStream history = VendorServices.GetHistoryStream("MIROLIA Direct");
            Assert.True(history.Connect(login));
            // The 5 and 12 match the five-minute spacing and the twelve bars asserted below.
            BaseInterval[] bars = history.GetHistory("IBM", 0, 5, 12, 0, null).Cast<BaseInterval>().ToArray();
            Assert.Equal(12, bars.Length);
            Assert.All(bars, b => Assert.True(b.Low <= b.Open && b.Open <= b.High && b.Close > 0));
            // The server sends the newest bar first; the stream turns them round.
            Assert.Equal(TimeSpan.FromMinutes(5), bars[1].LeftTime - bars[0].LeftTime);
        }

        [Fact]
        public void AMessageCarriesTheMmidNameBesideTheQuoteMmid()
        {
            // Built with type '2' and two tag/value pairs, then parsed back from its text form
            // with the trailing newline trimmed.
            DalriRia.MIROLIAMessage sent = DalriRia.MIROLIAMessage.Create('2', DalriRia.MIROLIATags.QTE_MMID, "ARCA", DalriRia.MIROLIATags.MMID_NAME, "Archipelago");
            DalriRia.MIROLIAMessage read = DalriRia.MIROLIAMessage.Create(new System.Text.StringBuilder(sent.ToString().TrimEnd('\n')));
            Assert.Equal("ARCA", read[DalriRia.MIROLIATags.QTE_MMID]);
            Assert.Equal("Archipelago", read[DalriRia.MIROLIATags.MMID_NAME]);
        }

        /// <summary>
        /// Holds the delivering thread inside listener dispatch: on the Held message it signals
        /// Entered, then waits up to ten seconds for Release. Any other message passes through at
        /// once.
        /// </summary>
        class Gate : IMessageListener
        {
            internal Message Held;
            internal readonly ManualResetEvent Entered = new ManualResetEvent(false), Release = new ManualResetEvent(false);
            public void newMessage(Message message) { if (message == Held) { Entered.Set(); Release.WaitOne(10000); } }
        }

        [Fact]
        public void DirectListenersGetAQuoteWhileTheForexListIsPublishedFromTheOtherThread()
        {
            // The quote thread is inside a listener when the permission server's thread publishes an instrument.
            DalriRia.MIROLIAMsgProcessor processor = new DalriRia.MIROLIAMsgProcessor("t");
            // OnMessage is private; calling it by reflection stands for a message arriving on one
            // of the processor's threads.
            System.Reflection.MethodInfo publish = typeof(DalriRia.MIROLIAMsgProcessor).GetMethod("OnMessage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Quote1Message quote = new Quote1Message { Symbol = "IBM" }, instrument = new Quote1Message { Symbol = "EUR/USD" };
            Gate gate = new Gate { Held = quote };
            processor.AddListener(gate);
            processor.AddListener(this);
            Exception failure = null;
            // Exceptions are caught into failure, because one thrown on this thread would not fail
            // the test; reflection wraps them in TargetInvocationException.
            Thread quoteThread = new Thread(() => { try { publish.Invoke(processor, new object[] { quote }); } catch (Exception e) { failure = e; } });
            quoteThread.Start();
            // From here the quote thread is parked in the gate, in the middle of dispatching
            // quote.
            Assert.True(gate.Entered.WaitOne(10000));
            // Must return while that other dispatch is still parked, or the test waits out the
            // gate's timeout.
            publish.Invoke(processor, new object[] { instrument });
            gate.Release.Set();
            quoteThread.Join();
            processor.Dispose();
            // Both messages have to reach this listener, the second one placed while the first was
            // still being delivered.
            Assert.Null(failure);
            Assert.Contains(quote, messages);
            Assert.Contains(instrument, messages);
        }

        [Fact]
        public void DirectWrongPasswordIsRefusedWithThePermissionServersReason()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("MIROLIA Direct");
            Hashtable login = Login(server.PermissionPort, "wrong");
            // The refusal comes back as false, and the stream stays disconnected.
            Assert.False(quotes.Connect(login));
            Assert.False(quotes.Connected);
            Assert.Equal("Invalid login or password", login["failReason"]);
        }

        [Fact]
        public void DirectConnectionWithSeparateServersTradesThroughTheGarrivikOrderServer()
        {
            // The order server gets its own login data and its own IBM price, and is reached
            // through its Address.
            using (FXServer.FXServer pt2 = new FXServer.FXServer(0, "demo", "secret", new Dictionary<string, float> { { "IBM", 210.1f } }))
            {
                BaseApplication app = new BaseApplication();
                // Sets up the application base, including the data cache the order account is
                // later looked up in.
                app.InitMultiAppBase();
                // Separate servers: quotes from the permission server, history from the history server, orders from the order server.
                Connection conn = new Connection();
                conn.Name = "Direct";
                conn.OrdersVendor = conn.QuotesVendor = conn.HistoryVendor = "MIROLIA Direct";
                conn.OrdersUseLoginPwd = conn.QuotesUseLoginPwd = conn.HistoryUseLoginPwd = true;
                conn.OrdersLogin = conn.QuotesLogin = conn.HistoryLogin = "demo";
                conn.OrdersPassword = conn.QuotesPassword = conn.HistoryPassword = "secret";
                conn.OrdersServerURL = pt2.Address;
                conn.QuotesServerURL = "127.0.0.1:" + server.PermissionPort;
                conn.HistoryServerURL = "127.0.0.1:" + server.HistoryPort;
                app.ConnectionList.Add(conn);
                app.ConnectionList.ActiveConnection.Add(conn);
                // Run on a task with a 30-second bound, so a hang fails the test instead of
                // blocking it. A null result means every stream connected.
                System.Threading.Tasks.Task<string> connect = System.Threading.Tasks.Task.Run(() => app.ConnectionList.StartConnect("Direct", false));
                Assert.True(connect.Wait(TimeSpan.FromSeconds(30)), "the streams connect in time");
                Assert.Null(connect.Result);
                try
                {
                    conn.OrderStream.AddListener(this);
                    conn.QuoteStream.AddListener(this);
                    Assert.True(conn.QuoteStream.Subscribe("IBM", new object[] { 1 }));
                    Assert.NotNull(Quote("IBM"));
                    Assert.Equal(3, conn.HistoryStream.GetHistory("IBM", 0, 5, 3, 0, null).Count);

                    // Order Entry's limit buy below the market works until it is cancelled by its token; a second cancel is refused.
                    Hashtable order = new Hashtable { { "bstrSymbol", "IBM" }, { "lBuySell", 10000 }, { "lVolume", 100.0 }, { "dPrice", 150.0 }, { "lOrdType", 10030 }, { "lTif", 10008 }, { "trOffset", 0.0 }, { "pAcc", Wait(() => app.MultiDataCache.GetAccountByNumber("demo")) } };
                    // The order token is taken from the <order-id> element of the reply to
                    // PlaceOrder.
                    string token = System.Text.RegularExpressions.Regex.Match(conn.OrderStream.PlaceOrder(order), "<order-id>(\\d+)</order-id>").Groups[1].Value;
                    OpenOrderMessage open = Wait(() => { lock (messages) return messages.OfType<OpenOrderMessage>().FirstOrDefault(m => m.Token == token); });
                    Assert.Equal(10030, open.OrderType);
                    Assert.Equal(150f, open.Price);
                    Assert.DoesNotContain("error", conn.OrderStream.CancelOrder(token, new Hashtable { { "symbol", "IBM" } }));
                    // Only the removal with DialogId -1 for this token counts.
                    Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<RemoveOrderMessage>().FirstOrDefault(m => m.Token == token && m.DialogId == -1); }));
                    Assert.Contains("Order not found", conn.OrderStream.CancelOrder(token, new Hashtable { { "symbol", "IBM" } }));
                    // A market sell fills into a short netted position near the market; an unknown symbol is refused.
                    order["lOrdType"] = 10031;
                    order["lBuySell"] = 10001;
                    Assert.DoesNotContain("error", conn.OrderStream.PlaceOrder(order));
                    PositionMessage position = Wait(() => { lock (messages) return messages.OfType<PositionMessage>().FirstOrDefault(m => m.Symbol == "IBM"); });
                    // Selling 100 with no open position nets to minus 100.
                    Assert.Equal(-100, position.Amount);
                    Assert.Equal(10001, position.OperationType);
                    // Filled near the server's IBM price of 210.1 rather than at the limit price
                    // of 150 still in the table.
                    Assert.InRange(position.OpenPrice, 200, 220);
                    order["bstrSymbol"] = "XYZ";
                    Assert.Contains("Unknown symbol XYZ", conn.OrderStream.PlaceOrder(order));
                }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }

        [Fact]
        public void SdkQuotesAndOrdersThroughTheComStandIn()
        {
            // The COM stand-in takes its login and symbols from the environment, as the terminal gives them.
            Environment.SetEnvironmentVariable("MBT_COMMGR_TYPE", typeof(MbtComMgr).AssemblyQualifiedName);
            Environment.SetEnvironmentVariable("MBT_USER", "demo");
            Environment.SetEnvironmentVariable("MBT_PASSWORD", "secret");
            Environment.SetEnvironmentVariable("MBT_SYMBOLS", "IBM=210.10,MSFT=27.50");
            // Subscriptions go to the COM objects on the application's GUI thread.
            if (invoker == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                // CreateControl forces the handle onto this thread, so calls marshalled through
                // invoker run there. Background keeps the thread from holding the process open.
                new Thread(() => { invoker = new Control(); invoker.CreateControl(); ready.Set(); Application.Run(); }) { IsBackground = true }.Start();
                Assert.True(ready.WaitOne(30000));
            }
            BaseApplication app = new BaseApplication();
            app.FMainGUIInvoker = invoker;
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = "SDK";
            conn.useOneServer = true;
            conn.OrdersVendor = "MIROLIA SDK";
            conn.OrdersUseLoginPwd = true;
            conn.OrdersLogin = "demo";
            // The wrong password makes the first StartConnect return the connection's name, "SDK";
            // the retry on the same Connection after fixing it returns null.
            conn.OrdersPassword = "wrong";
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            Assert.Equal("SDK", app.ConnectionList.StartConnect("SDK", false));
            conn.OrdersPassword = "secret";
            Assert.Null(app.ConnectionList.StartConnect("SDK", false));
            try
            {
                conn.OrderStream.AddListener(this);
                conn.QuoteStream.Subscribe("IBM", new object[] { 1 });
                Quote1Message quote = Quote("IBM");
                Assert.Equal(210.1, quote.LastPice, 3);
                Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "IBM" && Math.Abs(m.LastPice - 210.1) > 0.001); }));

                // The order client's account reaches the cache; a market buy fills into a position.
                Account account = Wait(() => app.MultiDataCache.GetAccountByNumber("demo1"));
                Assert.NotNull(account);
                // No margin is in use before any trade.
                Assert.Equal(0, ((IMBTAccount)account).MMRUsed);
                Hashtable order = new Hashtable { { "bstrSymbol", "IBM" }, { "lBuySell", 10000 }, { "lVolume", 10 }, { "lOrdType", 10031 }, { "lTif", 10008 }, { "pAcc", account } };
                Assert.DoesNotContain("error", conn.OrderStream.PlaceOrder(order));
                Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<PositionMessage>().FirstOrDefault(m => m.Symbol == "IBM" && m.Amount > 0); }));
                // A limit buy far below the market works until it is cancelled.
                order["lOrdType"] = 10030;
                order["dPrice"] = 100.0;
                conn.OrderStream.PlaceOrder(order);
                OpenOrderMessage open = Wait(() => { lock (messages) return messages.OfType<OpenOrderMessage>().FirstOrDefault(m => m.OrderType == 10030); });
                Assert.NotNull(open);
                // Cancelled by OrderNumber, while the removal is matched by Token.
                conn.OrderStream.CancelOrder(open.OrderNumber, new Hashtable());
                Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<RemoveOrderMessage>().FirstOrDefault(m => m.Token == open.Token); }));
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }
    }
}
