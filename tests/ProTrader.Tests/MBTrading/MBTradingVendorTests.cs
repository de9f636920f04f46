using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using com.bravoro.zendetro;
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
        static readonly Dictionary<string, double> Prices = new Dictionary<string, double> { { "IBM", 210.1 }, { "MSFT", 27.5 } };
        static Control invoker;
        readonly List<Message> messages = new List<Message>();
        readonly MBTradingServer server = new MBTradingServer("demo", "secret", Prices);

        public MBTradingVendorTests()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(MBTradingVendorTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        static T Wait<T>(Func<T> get)
        {
            T found = default(T);
            for (DateTime end = DateTime.Now.AddSeconds(15); Equals(found = get(), default(T)) && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        Quote1Message Quote(string symbol)
        {
            return Wait(() => { lock (messages) return messages.OfType<Quote1Message>().LastOrDefault(m => m.Symbol == symbol); });
        }

        Hashtable Login(int port, string password)
        {
            return new Hashtable { { "address", "127.0.0.1:" + port }, { "user", "demo" }, { "password", password } };
        }

        [Fact]
        public void DirectQuotesForTwoSymbolsAndHistoryBars()
        {
            Assert.Equal("MBTrading", VendorServices.VendorsToNames["MIROLIA Direct"]);
            IQuoteStream quotes = VendorServices.GetQuoteStream("MIROLIA Direct");
            quotes.AddListener(this);
            // The permission server grants the login and names the quote server, which the stream then logs on to.
            Assert.True(quotes.Connect(Login(server.PermissionPort, "secret")));
            try
            {
                Assert.True(Wait(() => quotes.Connected));
                foreach (string symbol in Prices.Keys)
                    Assert.True(quotes.Subscribe(symbol, new object[] { 1 }));
                foreach (KeyValuePair<string, double> price in Prices)
                {
                    Quote1Message quote = Quote(price.Key);
                    Assert.Equal(price.Value, quote.LastPice, 3);
                    Assert.True(quote.Bid < quote.LastPice && quote.LastPice < quote.Ask);
                }
            }
            finally { quotes.Disconnect(); }

            IHistoryStream history = VendorServices.GetHistoryStream("MIROLIA Direct");
            Assert.True(history.Connect(Login(server.HistoryPort, "secret")));
            BaseInterval[] bars = history.GetHistory("IBM", 0, 5, 12, 0, null).Cast<BaseInterval>().ToArray();
            Assert.Equal(12, bars.Length);
            Assert.All(bars, b => Assert.True(b.Low <= b.Open && b.Open <= b.High && b.Close > 0));
            // The server sends the newest bar first; the stream turns them round.
            Assert.Equal(TimeSpan.FromMinutes(5), bars[1].LeftTime - bars[0].LeftTime);
        }

        [Fact]
        public void DirectWrongPasswordIsRefusedByThePermissionServer()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("MIROLIA Direct");
            Assert.False(quotes.Connect(Login(server.PermissionPort, "wrong")));
            Assert.False(quotes.Connected);
        }

        [Fact]
        public void SdkQuoteThroughTheComStandIn()
        {
            Environment.SetEnvironmentVariable("MBT_COMMGR_TYPE", typeof(MbtComMgr).AssemblyQualifiedName);
            MbtComMgr.Accept("demo", "secret");
            lock (MbtQuotes.Prices) MbtQuotes.Prices["IBM"] = 210.1;
            // Subscriptions go to the COM objects on the application's GUI thread.
            if (invoker == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                new Thread(() => { invoker = new Control(); invoker.CreateControl(); ready.Set(); Application.Run(); }) { IsBackground = true }.Start();
                Assert.True(ready.WaitOne(30000));
            }
            new BaseApplication().FMainGUIInvoker = invoker;

            IQuoteStream quotes = VendorServices.GetQuoteStream("MIROLIA SDK");
            quotes.Mode = 1;
            quotes.AddListener(this);
            Hashtable login = VendorServices.GetQuoteLoginParameters("MIROLIA SDK");
            login["user"] = "demo";
            login["password"] = "secret";
            Assert.True(quotes.Connect(login));
            try
            {
                quotes.Subscribe("IBM", new object[] { 1 });
                Quote1Message quote = Quote("IBM");
                Assert.Equal(210.1, quote.LastPice, 3);
                Assert.True(quote.Bid < quote.Ask);
            }
            finally { quotes.Disconnect(); }
        }
    }
}
