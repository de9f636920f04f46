using System;
using System.Collections;
using System.Collections.Generic;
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
    /// The PRINOBEX plug-in, found by the plug-in loader; its TickerApi.dll calls go to the libTickerApi.so
    /// stand-in, which logs on to the stand-in feed server on 127.0.0.1.
    /// </summary>
    [Collection("VendorServices")]
    public class PrinobexVendorTests : IMessageListener, IDisposable
    {
        readonly List<Message> messages = new List<Message>();
        readonly PrinobexFeedServer.PrinobexFeedServer server = new PrinobexFeedServer.PrinobexFeedServer("feeduser", "secret");

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string file, int mode);

        public PrinobexVendorTests()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(PrinobexVendorTests).Assembly.CodeBase).LocalPath);
            // Loaded first by its path, the plug-in's "libTickerApi.so" (PrinobexVendor.dll.config) resolves to it.
            dlopen(Path.Combine(dir, "libTickerApi.so"), 0x102);
            VendorServices.LoadVendors(dir);
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        Hashtable LoginParameters(string password)
        {
            Hashtable p = VendorServices.GetQuoteLoginParameters("PRINOBEX");
            p["address"] = "127.0.0.1";
            p["password"] = password;
            return p;
        }

        [Fact]
        public void ConnectsSubscribesAndReceivesTheQuote()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("PRINOBEX");
            quotes.AddListener(this);
            try
            {
                Assert.True(quotes.Connect(LoginParameters("secret")));
                Assert.True(quotes.Subscribe("MSFT", new object[] { 1 }));
                Quote1Message quote = null;
                for (DateTime end = DateTime.Now.AddSeconds(10); quote == null && DateTime.Now < end; Thread.Sleep(50))
                    lock (messages) quote = messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "MSFT");
                Assert.NotNull(quote);
                Assert.Equal(quote.LastPice - 0.05f, quote.Bid, 3);
                Assert.Equal(300, quote.BidSize);
                // The market names the stock exchange the symbol was asked on (126).
                Assert.StartsWith("prinobex:126:", quote.Market);
                // The price moves from the last one; a symbol the feed does not know gets no quote.
                Assert.True(quotes.Subscribe("NOSUCH", new object[] { 1 }));
                Quote1Message moved = null;
                for (DateTime end = DateTime.Now.AddSeconds(10); moved == null && DateTime.Now < end; Thread.Sleep(50))
                    lock (messages) moved = messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "MSFT" && m.LastPice != quote.LastPice);
                Assert.NotNull(moved);
                lock (messages) Assert.DoesNotContain(messages.OfType<Quote1Message>(), m => m.Symbol == "NOSUCH");
                quotes.Disconnect();
                Assert.False(quotes.Connected);
            }
            finally { quotes.Dispose(); }
        }

        [Fact]
        public void DailyHistoryBarsComeAsChartRecords()
        {
            // History has no stream of its own: the terminal reaches it through the order stream object.
            IOrderStream stream = VendorServices.GetOrderStream("PRINOBEX");
            try
            {
                Assert.True(stream.Connect(LoginParameters("secret")));
                BaseInterval[] bars = ((IHistoryStream)stream).GetHistory("IBM", 0, 1440, 5, 0, null).Cast<BaseInterval>().ToArray();
                Assert.Equal(5, bars.Length);
                Assert.Equal(server.LastOf("IBM"), bars[4].Close, 0);
                for (int i = 1; i < bars.Length; i++)
                    Assert.True(bars[i - 1].LeftTime < bars[i].LeftTime && bars[i].Low < bars[i].High);
                Assert.Empty(((IHistoryStream)stream).GetHistory("NOSUCH", 0, 1440, 5, 0, null));
            }
            finally { stream.Dispose(); }
        }

        /// <summary>The server's close reaches the connection as a lost connection (the type 4, security type 7 record), and the stream reads disconnected.</summary>
        [Fact]
        public void AClosedServerLeavesTheConnectionLost()
        {
            Connection conn = new Connection { Name = "PRINOBEX", useOneServer = true, OrdersVendor = "PRINOBEX", OrdersUseLoginPwd = true,
                OrdersLogin = "feeduser", OrdersPassword = "secret", OrdersServerURL = "127.0.0.1" };
            BaseApplication app = VendorSessionTests.App(conn, null);
            try
            {
                Assert.Null(app.ConnectionList.StartConnect("PRINOBEX", false));
                server.Dispose();
                for (DateTime end = DateTime.Now.AddSeconds(10); conn.Connected != Connection.CONNECTION_LOST && DateTime.Now < end; Thread.Sleep(50)) { }
                Assert.Equal(Connection.CONNECTION_LOST, conn.Connected);
                Assert.False(conn.OrderStream.Connected);
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }

        [Fact]
        public void RefusedLogonLeavesTheStreamDisconnected()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("PRINOBEX");
            try
            {
                Hashtable p = LoginParameters("wrong");
                // The code reports a refused logon only by its result: false, no reason.
                Assert.False(quotes.Connect(p));
                Assert.False(quotes.Connected);
                Assert.Null(p["failReason"]);
            }
            finally { quotes.Dispose(); }
        }
    }
}
