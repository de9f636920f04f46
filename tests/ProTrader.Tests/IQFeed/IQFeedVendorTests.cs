using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using IQConnect;
using Xunit;

namespace ProTrader.Tests.IQFeed
{
    /// <summary>
    /// The IQFeed plug-in ("IQF"), found by the plug-in loader and connected by the core's start-up chain
    /// to the IQConnect stand-in on 127.0.0.1 (its IQ32.dll calls go to the libIQ32.so stand-in).
    /// </summary>
    [Collection("VendorServices")]
    public class IQFeedVendorTests : IQuoteListener, IMessageListener, IDisposable
    {
        readonly List<QuoteMessage> quotes = new List<QuoteMessage>();
        com.bravoro.zendetro.xmlmessage.NewsMessage news;
        readonly IQConnectServer server = new IQConnectServer(0, 0, 0, 0, "demo", "secret");
        readonly BaseApplication app;
        readonly Connection conn;

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string file, int mode);

        public IQFeedVendorTests()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(IQFeedVendorTests).Assembly.CodeBase).LocalPath);
            // xunit shadow-copies the plug-in without the native stand-in beside it; loaded first by its
            // path, the plug-in's "libIQ32.so" (IQFeedVendor.dll.config) then resolves to it by name.
            dlopen(Path.Combine(dir, "libIQ32.so"), 0x102);
            // The IQ32 stand-in logs in on this admin port before the vendor opens the feed's ports.
            Environment.SetEnvironmentVariable("IQCONNECT_ADMIN_PORT", server.Port(3).ToString());
            VendorServices.LoadVendors(dir);
            app = new BaseApplication();
            app.InitMultiAppBase();
            conn = NewConnection("IQF", "secret");
            Assert.Null(app.ConnectionList.StartConnect("IQF", false));
        }

        Connection NewConnection(string name, string password)
        {
            Connection c = new Connection();
            c.Name = name;
            c.useOneServer = true;
            c.OrdersVendor = "IQF";
            c.OrdersServerURL = server.Address;
            c.OrdersUseLoginPwd = true;
            c.OrdersLogin = "demo";
            c.OrdersPassword = password;
            app.ConnectionList.Add(c);
            app.ConnectionList.ActiveConnection.Add(c);
            return c;
        }

        public void Dispose()
        {
            conn.Disconnect();
            server.Dispose();
        }

        void IQuoteListener.newQuote(QuoteMessage message) { lock (quotes) quotes.Add(message); }
        void IMessageListener.newMessage(Message message) { news = message as com.bravoro.zendetro.xmlmessage.NewsMessage ?? news; }

        static T Wait<T>(Func<T> get) where T : class
        {
            T found = null;
            for (DateTime end = DateTime.Now.AddSeconds(10); (found = get()) == null && DateTime.Now < end; Thread.Sleep(50)) { }
            return found;
        }

        [Fact]
        public void QuotesOfTwoSymbolsReachTheCacheAndAnUnknownOneGetsNone()
        {
            QuoteCache cache = app.MultiDataCache.GetQuoteCache("IQF");
            IInstrument[] instruments = new[] { "MSFT", "IBM", "NOSUCH" }.Select(app.MultiDataCache.getInstrumentByName).ToArray();
            foreach (IInstrument instrument in instruments)
                cache.addListener(instrument.Name, this, Quote1Message.Service);
            cache.addListener("IBM", this, Quote2Message.Service);
            cache.addListener("IBM", this, Quote3Message.Service);

            Quote1Message msft = Wait(() => instruments[0].LastQuote), ibm = Wait(() => instruments[1].LastQuote);
            Assert.InRange(msft.LastPice, 27.5 * 0.98, 27.5 * 1.02);
            Assert.True(ibm.Bid < ibm.LastPice && ibm.LastPice < ibm.Ask);
            // The fundamental line's exchange code is named through the market map.
            Assert.Equal("NASDAQ", msft.Market);
            Assert.Equal("INTL BUSINESS MACHINES", ibm.Company);
            // Level 2 comes on its own port: a bid and an ask per market maker.
            // The first of each side come from one update, so the ask stands above the bid whatever the price did since.
            Quote2Message depth = Wait(() => { lock (quotes) return quotes.OfType<Quote2Message>().FirstOrDefault(q => q.Symbol == "IBM" && q.MMID == "ARCA" && q.Side == 2); });
            Quote2Message depthBid = Wait(() => { lock (quotes) return quotes.OfType<Quote2Message>().FirstOrDefault(q => q.Symbol == "IBM" && q.MMID == "ARCA" && q.Side == 1); });
            Assert.True(depth.Price > depthBid.Price);
            // Time and sales: each trade print carries the last price.
            Quote3Message trade = Wait(() => { lock (quotes) return quotes.OfType<Quote3Message>().FirstOrDefault(q => q.Symbol == "IBM"); });
            Assert.InRange(trade.Price, 210.1 * 0.98, 210.1 * 1.02);
            // The feed answers an unknown symbol with "n,NOSUCH", which the vendor ignores: no quote.
            Assert.Null(instruments[2].LastQuote);
            // The watched symbols' prices move: later updates carry other prices.
            Assert.NotNull(Wait(() => instruments[0].LastQuote.LastPice != msft.LastPice ? instruments[0].LastQuote : null));
            Assert.NotNull(Wait(() => instruments[1].LastQuote.LastPice != ibm.LastPice ? instruments[1].LastQuote : null));
        }

        [Fact]
        public void AWrongPasswordKeepsTheFeedShut()
        {
            conn.Disconnect();
            Connection wrong = NewConnection("IQF wrong", "wrong");
            Assert.Equal("IQF wrong", app.ConnectionList.StartConnect("IQF wrong", false));
            Assert.Equal("Couldn't connect to data feed.", wrong.TradesLastError);
        }

        [Fact]
        public void DailyHistoryGivesBarsOldestFirstAndNoneForAnUnknownSymbol()
        {
            ArrayList bars = conn.HistoryStream.GetHistory("IBM", 0, 1440, 10, 0, null);
            Assert.Equal(10, bars.Count);
            BaseInterval[] list = bars.Cast<BaseInterval>().ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Assert.InRange(list[i].Close, 210.1 * 0.98, 210.1 * 1.02);
                Assert.True(list[i].Low <= list[i].Open && list[i].Open <= list[i].High);
                if (i > 0) Assert.True(list[i - 1].LeftTime < list[i].LeftTime);
            }
            // The feed's error line ends the reply at once: the code gives an empty bar list.
            Assert.Empty(conn.HistoryStream.GetHistory("NOSUCH", 0, 1440, 10, 0, null));
        }

        [Fact]
        public void IntradayHistoryGivesTheDaysAskedForInBarsOfTheirOwn()
        {
            // Twelve 5-minute bars ask the feed for one day ("HM,IBM,1,5"): 288 bars.
            BaseInterval[] list = conn.HistoryStream.GetHistory("IBM", 0, 5, 12, 0, null).Cast<BaseInterval>().ToArray();
            Assert.Equal(288, list.Length);
            Assert.Equal(TimeSpan.FromMinutes(5), list[1].LeftTime - list[0].LeftTime);
            Assert.True(list.Select(b => b.Close).Distinct().Count() > 100);
            Assert.All(list, b => Assert.True(b.Low <= Math.Min(b.Open, b.Close) && Math.Max(b.Open, b.Close) <= b.High));
        }

        [Fact]
        public void QuotesComeAgainAfterTheFeedDropsTheLevel1Stream()
        {
            app.MultiDataCache.GetQuoteCache("IQF").addListener("IBM", this, Quote1Message.Service);
            Assert.NotNull(Wait(() => { lock (quotes) return quotes.OfType<Quote1Message>().FirstOrDefault(); }));
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object manager = conn.QuoteStream.GetType().GetField("_stream", flags).GetValue(conn.QuoteStream);
            CommonLib.Net.NetworkStream level1 = (CommonLib.Net.NetworkStream)manager.GetType().GetMethod("GetLevel1Stream", flags).Invoke(manager, null);
            // Raised after the plug-in has connected the stream again: later quotes come on the new connection.
            bool dropped = false;
            level1.ConnectionLost += () => { lock (quotes) { quotes.Clear(); dropped = true; } };
            // The feed closes a connection on its closing command.
            level1.Write("x\r\n");
            Assert.NotNull(Wait(() => { lock (quotes) return dropped ? quotes.OfType<Quote1Message>().FirstOrDefault() : null; }));
        }

        [Fact]
        public void ANewsStampIsReadOnTheFeedServersClock()
        {
            using (IQFVendor.IQFMsgProcessor feed = new IQFVendor.IQFMsgProcessor("news", 0))
            {
                feed.AddListener(this);
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // A feed server five hours behind UTC, whatever this machine's zone.
                string serverNow = DateTime.UtcNow.AddHours(-5).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                feed.GetType().GetMethod("ParseTimeMessage", flags).Invoke(feed, new object[] { new System.Text.StringBuilder("T," + serverNow) });
                feed.GetType().GetMethod("ProcessNewsMessage", flags).Invoke(feed, new object[] { "N,DTN,7,IBM:,20261217 093000,IBM beats" });
                Assert.Equal(new DateTime(2026, 12, 17, 14, 30, 0).Ticks, news.Utcdatetime);
            }
        }

        [Fact]
        public void TheUsersDisconnectLeavesNoConnectionToTheFeed()
        {
            int[] ports = { server.Port(0), server.Port(1), server.Port(2) };
            Func<string> closed = () => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Any(c => c.State == TcpState.Established && ports.Contains(c.RemoteEndPoint.Port)) ? null : "closed";
            Assert.Null(closed());
            conn.Disconnect();
            Assert.NotNull(Wait(closed));
        }
    }

    /// <summary>
    /// The plug-in's ConnectionManager against a server that drops each connection at once: every stream is
    /// connected again from its ConnectionLost, on its reader's thread, while the user disconnects them all.
    /// </summary>
    public class IQFeedReconnectTests
    {
        [Fact]
        public void DisconnectingWhileTheStreamsReconnectEndsThem()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            new Thread(() => { try { while (true) server.AcceptSocket().Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
            Type type = Assembly.Load("IQFeedVendor").GetType("ConnectionManager", true);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object manager = Activator.CreateInstance(type, flags, null, new object[] { null, null, null, "drop" }, null);
            // A disconnect that took a reader its reconnect was still starting joined a thread with no handle
            // yet, which ends a Mono process (and throws on .NET).
            for (int i = 0; i < 200; i++)
            {
                type.GetMethod("Connect", flags).Invoke(manager, new object[] { "127.0.0.1", new[] { port, port, port } });
                type.GetMethod("DisconnectAll", flags).Invoke(manager, null);
            }
            server.Stop();
            Thread.Sleep(200);
            type.GetMethod("DisconnectAll", flags).Invoke(manager, null);
            Assert.All((CommonLib.Net.ReceiveStream[])type.GetMethod("GetStreams", flags).Invoke(manager, null), stream => Assert.False(stream.Connected));
        }

        [Fact]
        public void AStreamConnectedAgainAfterADropIsEndedByTheUsersDisconnect()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            List<Socket> kept = new List<Socket>();
            new Thread(() => { try { server.AcceptSocket().Close(); while (true) lock (kept) kept.Add(server.AcceptSocket()); } catch (Exception) { } }) { IsBackground = true }.Start();
            Type type = Assembly.Load("IQFeedVendor").GetType("ConnectionManager", true);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object manager = Activator.CreateInstance(type, flags, null, new object[] { null, null, null, "again" }, null);
            type.GetMethod("Connect", flags).Invoke(manager, new object[] { "127.0.0.1", new[] { port, port, port } });
            // Level 1, dropped by the server, comes back from its ConnectionLost; once its old reader has ended, the state
            // reads Connected under the new connection.
            CommonLib.Net.ReceiveStream level1 = (CommonLib.Net.ReceiveStream)type.GetMethod("GetLevel1Stream", flags).Invoke(manager, null);
            for (int i = 0; i < 100 && !(kept.Count == 5 && level1.Connected && level1.State == CommonLib.Net.ConnectState.Connected); i++) Thread.Sleep(50);
            Assert.Equal(5, kept.Count);
            type.GetMethod("DisconnectAll", flags).Invoke(manager, null);
            Assert.All((CommonLib.Net.ReceiveStream[])type.GetMethod("GetStreams", flags).Invoke(manager, null), stream => Assert.False(stream.Connected));
            server.Stop();
        }

        [Fact]
        public void EmptyLinesLeaveTheLinesAfterThemWhole()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            List<string> lines = new List<string>();
            Type type = Assembly.Load("IQFeedVendor").GetType("IQFNetStream", true);
            CommonLib.Net.NetworkStream stream = (CommonLib.Net.NetworkStream)Activator.CreateInstance(type, "lines");
            using (CommonLib.BufferedProcessor processor = new CommonLib.BufferedProcessor("lines"))
            {
                processor.Process += m => { lock (lines) lines.Add(m.ToString()); };
                type.GetMethod("SetProcessor").Invoke(stream, new object[] { processor });
                Assert.True(stream.Connect("127.0.0.1", port));
                using (Socket feed = server.AcceptSocket())
                {
                    // Two empty lines between messages: each line after them comes once and whole.
                    feed.Send(System.Text.Encoding.ASCII.GetBytes("A\n\n\nBC\n"));
                    Thread.Sleep(300);
                    feed.Send(System.Text.Encoding.ASCII.GetBytes("D\n"));
                    for (int i = 0; i < 100 && !lines.Contains("D"); i++) Thread.Sleep(50);
                    stream.Disconnect();
                }
            }
            server.Stop();
            Assert.Equal(new[] { "A", "BC", "D" }, lines);
        }
    }
}
