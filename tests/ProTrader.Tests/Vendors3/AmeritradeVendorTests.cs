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

namespace ProTrader.Tests.Vendors3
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
                Quote1Message quote = null;
                for (DateTime end = DateTime.Now.AddSeconds(5); quote == null && DateTime.Now < end; Thread.Sleep(50))
                    lock (messages) quote = messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "IBM");
                Assert.NotNull(quote);
                double last = AmeritradeServer.AmeritradeServer.LastOf("IBM");
                Assert.Equal((float)last, quote.LastPice);
                Assert.Equal((float)(last - 0.01), quote.Bid);
                Assert.Equal(300, quote.BidSize);
                // Daily bars of the last five days (and today), asked for by date range.
                BaseInterval[] bars = ((IHistoryStream)quotes).GetHistory("IBM", 0, 1440, 5, 0, null).Cast<BaseInterval>().ToArray();
                Assert.Equal(6, bars.Length);
                Assert.Equal(last, bars[5].Close, 6);
                Assert.True(bars[0].LeftTime < bars[5].LeftTime);
            }
            finally { quotes.Disconnect(); }
            Assert.False(quotes.Connected);
        }

        [Fact]
        public void PlacesALimitOrderAndReceivesItsStateOrItsRefusal()
        {
            IOrderStream orders = VendorServices.GetOrderStream("Ameritrade");
            orders.AddListener(this);
            Assert.True(orders.Connect(LoginParameters("secret", true)));
            try
            {
                Hashtable order = new Hashtable { { "bstrSymbol", "ibm" }, { "lBuySell", 10000 }, { "lVolume", 100 },
                                                  { "dPrice", 101.5 }, { "lOrdType", 10030 }, { "lTif", 10011 } };
                string accepted = orders.PlaceOrder(order);
                string id = System.Text.RegularExpressions.Regex.Match(accepted, "^<accepted><order-id>(\\d+)</order-id></accepted>$").Groups[1].Value;
                Assert.NotEqual("", id);
                OpenOrderMessage state = null;
                for (DateTime end = DateTime.Now.AddSeconds(5); state == null && DateTime.Now < end; Thread.Sleep(50))
                    lock (messages) state = messages.OfType<OpenOrderMessage>().FirstOrDefault(m => m.OrderNumber == id);
                Assert.NotNull(state);
                Assert.Equal("IBM", state.Symbol);
                Assert.Equal(100f, state.Quantity);
                Assert.Equal(101.5f, state.Price);
                Assert.Equal(10000, state.BuySell);
                Assert.Equal(10030, state.OrderType);
                Assert.True(state.Active);
                order["lVolume"] = 0;
                Assert.Equal("<error code=\"0\">Invalid quantity or symbol</error>", orders.PlaceOrder(order));
            }
            finally { orders.Disconnect(); }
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
