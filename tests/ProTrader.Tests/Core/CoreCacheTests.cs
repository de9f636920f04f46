/*
 * Builds a cache the way application start-up does, or two connection caches by hand, and feeds
 * them messages to check what the cache keeps: instruments, quotes, rules, routes, positions,
 * orders and commission plans. Connect copies this test assembly into a fresh temporary folder so
 * VendorServices.LoadVendors finds the Vendor.VendorServices class below as a plug-in, then starts
 * one connection whose streams are CoreFeedStream instances. IntegralThenFeed instead puts an
 * Integral processor's cache ahead of a CoreFeedStream's cache in one MultiDataCache. The
 * remaining tests drive RemoteClient against loopback TCP listeners and a remoting login service,
 * reaching its private socket and thread by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Text;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VELBERELRemoteClientSide;
using Xunit;

namespace ProTrader.Tests.Core
{
    /// <summary>
    /// The application's start-up chain (BaseApplication.InitMultiAppBase) with one connection whose
    /// quote and history streams come from the in-test vendor (Vendor.VendorServices below), loaded
    /// as a plug-in from a "*vendor*.dll" copy of this assembly.
    /// </summary>
    [Collection("VendorServices")]
    public class CoreCacheTests
    {
        /// <summary>
        /// The vendor name the in-test plug-in reports, used also as the connection's name and as
        /// the cache key the tests look up.
        /// </summary>
        internal const string Feed = "COREFEED";

        internal static Connection Connect(out BaseApplication app)
        {
            // A new folder per call keeps each test's copy apart, since the copied file has the
            // same name every time.
            string dir = Path.Combine(Path.GetTempPath(), "protrader-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The copy's file name matches the "*vendor*" plug-in pattern while its types are this
            // assembly's, Vendor.VendorServices among them.
            File.Copy(typeof(CoreCacheTests).Assembly.Location, Path.Combine(dir, "CoreFeedVendor.dll"));
            VendorServices.LoadVendors(dir);

            app = new BaseApplication();
            // Sets up the application before any connection exists; the connection is then added
            // both to the list and to the active connections before StartConnect.
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = Feed;
            // All three streams name the in-test vendor, whose GetOrderStream returns null;
            // ShowOrders is off for this connection.
            conn.OrdersVendor = conn.QuotesVendor = conn.HistoryVendor = Feed;
            conn.ShowOrders = false;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            // The test expects null from StartConnect for this connection; any other value stops
            // it here.
            Assert.Null(app.ConnectionList.StartConnect(Feed, false));
            return conn;
        }

        [Fact]
        public void InstrumentAndQuoteFromTheFeedReachTheCache()
        {
            BaseApplication app;
            Connection conn = Connect(out app);
            // The quote stream is a CoreFeedStream, so newMessage on it hands each message to
            // every listener it holds, the cache among them.
            IMessageListener feed = (IMessageListener)conn.QuoteStream;

            InstrumentMessage im = new InstrumentMessage();
            im.Name = "EUR/USD";
            feed.newMessage(im);
            Quote1Message quote = new Quote1Message("EUR/USD");
            quote.Bid = 1.25f;
            quote.Ask = 1.5f;
            feed.newMessage(quote);

            // The instrument is looked up right after newMessage returns and must belong to the
            // COREFEED cache.
            IInstrument instr = app.MultiDataCache.getInstrumentByName("EUR/USD");
            Assert.NotNull(instr);
            Assert.Same(app.MultiDataCache.GetDataCache(Feed), instr.DataCache);
            Quote1Message last = null;
            // The quote may reach the instrument later, so this waits up to 5 s (100 tries of 50
            // ms) for LastQuote; the ask of 1.5 then shows it was kept as sent.
            for (int i = 0; i < 100 && (last = instr.LastQuote) == null; i++)
                Thread.Sleep(50);
            Assert.NotNull(last);
            Assert.Equal(1.5f, last.Ask);
        }

        [Fact]
        public void RuleSentByTheVendorAllowsOnlyItsFunction()
        {
            BaseApplication app;
            Connection conn = Connect(out app);
            // Before the request no rule allows charts.
            Assert.False(app.MultiDataCache.isAllowed("FUNCTION_CHART", null));

            Hashtable request = new Hashtable();
            request["msgId"] = "RULES";
            // CoreFeedStream answers RULES at once through its VendorMessage event with a table
            // holding only FUNCTION_CHART = "1", so the checks below need no wait.
            conn.QuoteStream.SendMessageToVendor(request);

            Assert.True(app.MultiDataCache.isAllowed("FUNCTION_CHART", null));
            // FUNCTION_NEWS was not in the table, so it stays off.
            Assert.False(app.MultiDataCache.isAllowed("FUNCTION_NEWS", null));
        }

        [Fact]
        public void NameOfAClassTheFirstConnectionHasNoSettingsForIsAnsweredByTheNext()
        {
            MultiDataCache multi = IntegralThenFeed();
            InstrumentMessage im = new InstrumentMessage();
            im.Name = "XYZ";
            // XYZ arrives on the feed's connection; although Integral's cache comes first, the
            // lookup by name must find it and tie it to the feed's cache.
            multi.newMessage(Feed, im);

            IInstrument instr = multi.getInstrumentByName("XYZ");
            Assert.NotNull(instr);
            Assert.Same(multi.GetDataCache(Feed), instr.DataCache);
        }

        /// <summary>Two connections' caches: Integral's first, the in-test feed's second.</summary>
        static MultiDataCache IntegralThenFeed()
        {
            IQuoteStream integral = new Integral.IntegralMsgProcessor("Integral FX", 2);
            Vendor.CoreFeedStream feed = new Vendor.CoreFeedStream();
            MultiDataCache multi = new MultiDataCache();
            // Every name other than "Integral" gets the one CoreFeedStream, so the feed's cache
            // reads from it.
            multi.OnAskForQuoteStream += name => name == "Integral" ? (IBaseStream)integral : feed;
            // Caches are added in this order: Integral first, the feed second.
            multi.AddCache("Integral");
            multi.AddCache(Feed);
            // Integral's processor fills its own cache's rule set; the feed's InitRules does
            // nothing.
            integral.InitRules(multi.GetDataCache("Integral").RuleSet);
            return multi;
        }

        /// <summary>The in-test feed's account trader1 and its symbol ABC.</summary>
        static void AccountAndSymbol(MultiDataCache multi)
        {
            AccountStatusMessage account = new AccountStatusMessage();
            account.BstrAccount = "trader1";
            multi.newMessage(Feed, account);
            InstrumentMessage im = new InstrumentMessage();
            im.Name = "ABC";
            multi.newMessage(Feed, im);
        }

        [Fact]
        public void OrderForTheSecondConnectionsAccountTakesThatConnectionsRoute()
        {
            MultiDataCache multi = IntegralThenFeed();
            RouteMessage route = new RouteMessage();
            route.Name = "XCHG";
            // XCHG becomes a route of the feed's connection only.
            multi.newMessage(Feed, route);
            AccountAndSymbol(multi);

            // As a watchlist row's order: no route of its own, the account of the second connection.
            SessionSettings settings = new SessionSettings("", "", "brending", null);
            OrderEntryBase entry = new OrderEntryBase(multi, settings);
            entry.Account = "trader1";
            // With no route of its own, the order has to find one through the account trader1,
            // which belongs to the feed's connection.
            entry.Route = null;
            entry.Parse(new Hashtable { { "lBuySell", 10000 }, { "lVolume", 1.0 }, { "bstrSymbol", "ABC" },
                { "dPrice", 99.75 }, { "lOrdType", OrdType.WTS_ODT_LIMIT }, { "lTif", 10011 } });
            // PrepareData must give the feed connection's XCHG as the route.
            Assert.Equal("XCHG", entry.PrepareData(null, settings)[OrderEntryBase.VALUE_ROUTE]);
        }

        /// <summary>trader1's position T1 on ABC, opened at 10 with no stop-loss or take-profit order, as its ticket reports it.</summary>
        static PositionMessage TicketPosition(float amount)
        {
            PositionMessage position = new PositionMessage();
            position.PositionId = "T1";
            position.Symbol = "ABC";
            position.Account = "trader1";
            position.Amount = amount;
            position.OpenPrice = 10;
            position.StopLossOrderId = "-1";
            position.TakeProfitOrderId = "-1";
            return position;
        }

        [Fact]
        public void TicketPositionUpdatedToZeroIsRemovedAndNotAddedAgain()
        {
            MultiDataCache multi = IntegralThenFeed();
            AccountAndSymbol(multi);
            // Amount 2 adds the position, so the list holds just this one.
            multi.newMessage(Feed, TicketPosition(2));
            Assert.Single(multi.PositionsList);

            int added = 0, removed = 0;
            multi.AddPositionEvent += (cache, pos) => added++;
            multi.RemovePositionEvent += (cache, pos) => removed++;
            // The same position id now with amount 0; the handlers count what this update raises:
            // one removal and no add.
            multi.newMessage(Feed, TicketPosition(0));

            Assert.Equal(1, removed);
            Assert.Equal(0, added);
            Assert.Empty(multi.PositionsList);
        }

        [Fact]
        public void TicketPositionUpdatedToAPutOptionTakesTheOptionLot()
        {
            MultiDataCache multi = IntegralThenFeed();
            AccountAndSymbol(multi);
            InstrumentMessage im = new InstrumentMessage();
            im.Name = "OPT";
            // OPT carries both lot sizes: 1 for the instrument and 100 for options.
            im.LotSize = 1;
            im.LotSizeOptions = 100;
            multi.newMessage(Feed, im);
            PositionMessage position = TicketPosition(2);
            position.Symbol = "OPT";
            // First sent with no put or call, as a plain position of 2.
            multi.newMessage(Feed, position);

            position = TicketPosition(2);
            position.Symbol = "OPT";
            position.StrikePrice = 50;
            position.PutCall = (int)PutOrCall.PutOpt;
            // The update marks it a put at strike 50, so the option lot applies: 2 × 100 gives a
            // unit volume of 200 instead of 2 × 1.
            multi.newMessage(Feed, position);

            Assert.Equal(200, ((Position)multi.PositionsList[0]).UnitVolume);
        }

        [Fact]
        public void OrdersOnASymbolTheCacheDoesNotKnowYetAreKept()
        {
            MultiDataCache multi = IntegralThenFeed();
            AccountAndSymbol(multi);
            // One keyed by its order number, one by its token.
            foreach (string token in new[] { "-1", "T2" })
            {
                OpenOrderMessage order = new OpenOrderMessage();
                order.OrderNumber = "O" + token;
                order.Token = token;
                // NEW was never sent as an instrument, so the cache does not know it.
                order.Symbol = "NEW";
                order.Account = "trader1";
                order.Quantity = 1;
                order.Price = 10;
                order.BuySell = 10000;
                order.Active = true;
                multi.newMessage(Feed, order);
            }
            // Two entries show neither order was dropped for its unknown symbol nor replaced the
            // other.
            Assert.Equal(2, multi.OrdersList.Count);
        }

        [Fact]
        public void RemovedOrderNoLongerListensForQuotes()
        {
            MultiDataCache multi = IntegralThenFeed();
            AccountAndSymbol(multi);
            OpenOrderMessage order = new OpenOrderMessage();
            order.OrderNumber = "O1";
            order.Token = "T1";
            order.Symbol = "ABC";
            order.Account = "trader1";
            order.Quantity = 1;
            order.Active = true;
            // The order is added active on ABC, then removed below by its token T1.
            multi.newMessage(Feed, order);
            RemoveOrderMessage remove = new RemoveOrderMessage();
            remove.Token = "T1";
            remove.DialogId = -1;
            multi.newMessage(Feed, remove);

            // HasSubscribers is private to QuoteCache, so it is called by reflection with the
            // symbol and a service id.
            MethodInfo listened = typeof(QuoteCache).GetMethod("HasSubscribers", BindingFlags.NonPublic | BindingFlags.Instance);
            // Neither the Quote1 nor the Quote4 service may still have a subscriber for ABC after
            // the removal.
            foreach (int service in new[] { Quote1Message.Service, Quote4Message.Service })
                Assert.False((bool)listened.Invoke(multi.GetQuoteCache(Feed), new object[] { "ABC", service }));
        }

        [Fact]
        public void CommissionPlanFromTheFeedKeepsEachLevelAndRemovesOneById()
        {
            // Plan 9107 with a per-lot level for instrument type 1 and a per-order level for type 2.
            CommisionPlan.Commissions = "9107&Std&1+0+1+1+1+1+0+0&2+1+5+5+5+5+0+0";
            // Setting Commissions parses the string and registers the plan under its id 9107 in
            // CommisionPlans.
            CommisionPlan plan = (CommisionPlan)CommisionPlan.CommisionPlans[9107];

            Assert.Equal(2, plan.getAllCommissionLevels().Count);
            CommisionLevel perLot = plan.getCommisionLevelByInstrTypeId(1);
            // removeCommisionLevel returns the level it removed; afterwards only the type 2 level
            // remains.
            Assert.Same(perLot, plan.removeCommisionLevel(perLot));
            Assert.Null(plan.getCommisionLevelByInstrTypeId(1));
            Assert.NotNull(plan.getCommisionLevelByInstrTypeId(2));
            Assert.Single(plan.getAllCommissionLevels());
        }

        [Fact]
        public void RemoteQuoteSplitAcrossTwoReadsArrivesOnceAndWhole()
        {
            // Port 0 lets the system choose a free port, read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            List<string> quotes = new List<string>();
            ManualResetEvent closed = new ManualResetEvent(false);
            // The receive loop reports its end with the name "@@FINALIZE!"; every other call is a
            // quote, recorded as name@time under a lock since it runs on the loop's thread.
            RemotingObjects.QuoteEvent handler = (name, bid, ask, last, time) =>
            {
                if (name == "@@FINALIZE!") closed.Set(); else lock (quotes) quotes.Add(name + "@" + time);
            };
            RemoteClient.OnQuote += handler;
            try
            {
                // The quote socket as ConnectQuoteSocket leaves it, read by its receive loop.
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                client.Connect((IPEndPoint)listener.LocalEndpoint);
                // The private static socket is set by reflection, so ReceiveQuotes reads from this
                // client connection.
                typeof(RemoteClient).GetField("quoteSocket", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, client);
                MethodInfo receive = typeof(RemoteClient).GetMethod("ReceiveQuotes", BindingFlags.NonPublic | BindingFlags.Static);
                // ReceiveQuotes runs on its own thread, since it blocks on the socket until the
                // server side closes.
                new Thread(() => receive.Invoke(null, null)).Start();
                // One 100-byte record (time at 49, symbol at 57) sent in two pieces, then the server closes.
                byte[] record = new byte[100];
                BitConverter.GetBytes(42L).CopyTo(record, 49);
                Encoding.UTF8.GetBytes("EURUSD").CopyTo(record, 57);
                using (Socket server = listener.AcceptSocket())
                {
                    // The first 60 bytes end inside the symbol that starts at 57: "EUR" comes in
                    // this piece and "USD" in the last 40 bytes, and the pauses make separate
                    // reads likely.
                    server.Send(record, 0, 60, SocketFlags.None);
                    Thread.Sleep(300);
                    server.Send(record, 60, 40, SocketFlags.None);
                    Thread.Sleep(300);
                }
                // Leaving the using block closed the server side; the loop must then signal its
                // end within 5 s, having raised just one whole quote with time 42.
                Assert.True(closed.WaitOne(5000));
                Assert.Equal(new[] { "EURUSD@42" }, quotes);
            }
            finally
            {
                // The event is static on RemoteClient, so the handler is removed even when the
                // test fails; otherwise later tests would still record into this list.
                RemoteClient.OnQuote -= handler;
                listener.Stop();
            }
        }

        [Fact]
        public void RemoteQuoteSocketConnectsToAnIPv4Address()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // Connects by the dotted IPv4 loopback address and the listener's port.
                Assert.True(RemoteClient.ConnectQuoteSocket("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            }
            finally
            {
                // Closing the socket ends the receive loop; waiting up to 5 s for its thread keeps
                // it from running on into later tests.
                RemoteClient.DisconnectQuoteSocker();
                Thread receiving = (Thread)typeof(RemoteClient).GetField("receiveThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                if (receiving != null) receiving.Join(5000);
                listener.Stop();
            }
        }

        /// <summary>The remote price server's login service: every login gets Token.</summary>
        public class RemoteLogin : MarshalByRefObject, RemotingObjects.ILogin
        {
            /// <summary>
            /// The value every Login returns; below, 0 is refused as an authentication error and 7
            /// is accepted by the login service.
            /// </summary>
            public long Token;
            public long Login(string login, string password, RemotingObjects.QuoteEvent quote, RemotingObjects.NotifyEvent notify) { return Token; }
        }

        [Fact]
        public void RemoteConnectThatFailsLeavesNothingOpen()
        {
            // Port 0 picks a free port; the Full filter level lets the delegates Login receives be
            // deserialized, and the name "server" keeps this channel apart from the client's "tcp"
            // channel checked below.
            TcpChannel server = new TcpChannel(new Hashtable { { "name", "server" }, { "port", 0 } }, null,
                new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(server, false);
            RemoteLogin login = new RemoteLogin();
            RemotingServices.Marshal(login, "VELBERELRemoteControl/Quotes");
            // The chosen port is read back from the channel's first URI to build the address the
            // client connects to.
            string url = "127.0.0.1:" + new Uri(((ChannelDataStore)server.ChannelData).ChannelUris[0]).Port;
            // RemoteClient opens its quote socket to port 14000, as the accept below shows; this
            // listener starts only for the refused login.
            TcpListener quotes = new TcpListener(IPAddress.Loopback, 14000);
            try
            {
                // No server at the address, then a good login with nothing at the quote port.
                Assert.Equal(RemoteClient.RESULT_CONNECT_ERR, RemoteClient.Connect("u", "p", "127.0.0.1:1"));
                Assert.Null(ChannelServices.GetChannel("tcp"));
                login.Token = 7;
                // Login gives 7, but nothing listens at the quote port yet, so this also fails as
                // a connect error and leaves no channel.
                Assert.Equal(RemoteClient.RESULT_CONNECT_ERR, RemoteClient.Connect("u", "p", url));
                Assert.Null(ChannelServices.GetChannel("tcp"));

                // A refused login closes the quote socket it opened.
                quotes.Start();
                login.Token = 0;
                // With the quote listener up, login returns 0 and the client reports an
                // authentication error.
                Assert.Equal(RemoteClient.RESULT_AUTHENT_ERR, RemoteClient.Connect("u", "p", url));
                Assert.Null(ChannelServices.GetChannel("tcp"));
                using (Socket quote = quotes.AcceptSocket())
                {
                    quote.ReceiveTimeout = 5000;
                    // A receive of 0 bytes means the client closed the quote socket it had opened;
                    // the 5 s timeout makes the receive throw instead of hanging if the socket
                    // stays open.
                    Assert.Equal(0, quote.Receive(new byte[1]));
                }
            }
            finally
            {
                quotes.Stop();
                // Unpublishes the login service and frees the server channel so later remoting
                // tests can register theirs.
                RemotingServices.Disconnect(login);
                ChannelServices.UnregisterChannel(server);
            }
        }
    }
}

namespace Vendor
{
    /// <summary>
    /// The in-test vendor plug-in, found by VendorServices.LoadVendors under its fixed type name.
    /// </summary>
    public static class VendorServices
    {
        /// <summary>
        /// The single vendor name, equal to CoreCacheTests.Feed.
        /// </summary>
        public static string[] VendorNames { get { return new string[] { "COREFEED" }; } }
        public static string Name { get { return "COREFEED"; } }
        /// <summary>
        /// Each call returns a new CoreFeedStream, so quote and history streams are separate
        /// objects.
        /// </summary>
        public static IQuoteStream GetQuoteStream(string name) { return new CoreFeedStream(); }
        public static IHistoryStream GetHistoryStream(string name) { return new CoreFeedStream(); }
        public static IOrderStream GetOrderStream(string name) { return null; }
        public static Hashtable GetQuoteLoginParameters(string name) { return new Hashtable(); }
        public static Hashtable GetHistoryLoginParameters(string name) { return new Hashtable(); }
        public static Hashtable GetOrderLoginParameters(string name) { return new Hashtable(); }
    }

    /// <summary>
    /// Quote and history stream of the in-test feed: a message given to it goes to its listeners,
    /// and a "RULES" request is answered with the rules table (FUNCTION_CHART on).
    /// </summary>
    public class CoreFeedStream : IQuoteStream, IHistoryStream, IMessageListener
    {
        private readonly ArrayList listeners = new ArrayList();
        /// <summary>
        /// Set by Connect, cleared by Disconnect and Dispose; only Connected reads it.
        /// </summary>
        private bool connected;

        public bool Connect(Hashtable parameters) { connected = true; return true; }
        public void Disconnect() { connected = false; }
        public bool Connected { get { return connected; } }
        public bool EnableReconnect { get; set; }
        public int ReconnectInterval { get; set; }
        public int Mode { get; set; }
        public string VendorName { get { return "COREFEED"; } }
        public Hashtable GetParameters() { return new Hashtable(); }
        public void SetParameters(Hashtable pTable) { }
        public void InitRules(RulesSet rs) { }
        public bool IsForex(string symbol) { return true; }
        public bool IsOption(string symbol) { return false; }
        public bool IsFutures(string symbol) { return false; }
        public event ConnectStateDelegate OnConnect;
        public event ConnectStateDelegate OnDisconnect;
        public event MessageSndRcvDelegate OnMessageSndRcv;
        public event VendorMessageDelegate VendorMessage;

        public void SendMessageToVendor(Hashtable message)
        {
            // Anything but a RULES request, or one with no VendorMessage subscriber, is ignored.
            if ((string)message["msgId"] != "RULES" || VendorMessage == null)
                return;
            Hashtable rules = new Hashtable();
            rules["FUNCTION_CHART"] = "1";
            Hashtable answer = new Hashtable();
            answer["rulesTable"] = rules;
            // Raised on the caller's thread, so the rules reach the cache before
            // SendMessageToVendor returns.
            VendorMessage(this, answer);
        }

        /// <summary>
        /// ArrayList.Add does not check for duplicates, so a listener added twice gets each message
        /// twice.
        /// </summary>
        public void AddListener(IMessageListener listener) { listeners.Add(listener); }
        public void RemoveListener(IMessageListener listener) { listeners.Remove(listener); }

        public void newMessage(Message message)
        {
            // Iterates a copy, so a listener that adds or removes listeners while handling a
            // message does not break the loop.
            foreach (IMessageListener listener in listeners.ToArray())
                listener.newMessage(message);
        }

        public string SendTextMessage(string message, string pin) { return ""; }
        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack) { }
        public string SendXmlMessage(string message) { return ""; }
        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack) { }
        public bool Subscribe(string symbol, object[] services) { return true; }
        public bool Unsubscribe(string symbol, object[] services) { return true; }
        public bool SubscribeGroup(string[] symbols, object[] services) { return true; }
        public bool UnSubscribeGroup(string[] symbols, object[] services) { return true; }
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services) { }
        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services) { }
        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services) { }
        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services) { }
        public InstrumentMessage GetInstrumentMessage(string symbol) { return null; }
        /// <summary>
        /// History requests are answered with an empty list, and the asynchronous form returns
        /// false.
        /// </summary>
        public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, com.bravoro.zendetro.cash.ReloadHistoryParams historyParams) { return new ArrayList(); }
        public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack) { return false; }
        public void Dispose() { connected = false; }
    }
}
