using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    public class IQFeedVendorTests : IQuoteListener, IDisposable
    {
        readonly List<QuoteMessage> quotes = new List<QuoteMessage>();
        readonly IQConnectServer server = new IQConnectServer(0, 0, 0);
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
            VendorServices.LoadVendors(dir);
            app = new BaseApplication();
            app.InitMultiAppBase();
            conn = new Connection();
            conn.Name = conn.OrdersVendor = "IQF";
            conn.OrdersServerURL = server.Address;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            Assert.Null(app.ConnectionList.StartConnect("IQF", false));
        }

        public void Dispose()
        {
            conn.Disconnect();
            server.Dispose();
        }

        void IQuoteListener.newQuote(QuoteMessage message) { lock (quotes) quotes.Add(message); }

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

            Quote1Message msft = Wait(() => instruments[0].LastQuote), ibm = Wait(() => instruments[1].LastQuote);
            Assert.InRange(msft.LastPice, 27.5 * 0.98, 27.5 * 1.02);
            Assert.True(ibm.Bid < ibm.LastPice && ibm.LastPice < ibm.Ask);
            // The fundamental line's exchange code is named through the market map.
            Assert.Equal("NASDAQ", msft.Market);
            Assert.Equal("INTL BUSINESS MACHINES", ibm.Company);
            // Level 2 comes on its own port: a bid and an ask per market maker.
            Quote2Message depth = Wait(() => { lock (quotes) return quotes.OfType<Quote2Message>().FirstOrDefault(q => q.Symbol == "IBM" && q.MMID == "ARCA" && q.Side == 2); });
            Assert.True(depth.Price > ibm.LastPice);
            // The feed answers an unknown symbol with "n,NOSUCH", which the vendor ignores: no quote.
            Assert.Null(instruments[2].LastQuote);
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
    }
}
