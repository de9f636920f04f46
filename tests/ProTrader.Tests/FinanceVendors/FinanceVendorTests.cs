using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.FinanceVendors
{
    /// <summary>
    /// The FinanceVendor (Yahoo!Finance, GoogleFinance) and DDE plug-ins, found by the plug-in loader in the build's
    /// output folder; Yahoo talks to the stand-in finance server on 127.0.0.1.
    /// </summary>
    [Collection("VendorServices")]
    public class FinanceVendorTests : IMessageListener, IDisposable
    {
        readonly List<Message> messages = new List<Message>();
        readonly FinanceServer.FinanceServer server = new FinanceServer.FinanceServer(0);

        public FinanceVendorTests()
        {
            Environment.SetEnvironmentVariable("FINANCE_SERVICES_URL", server.BaseAddress);
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(FinanceVendorTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        Quote1Message LastQuote(string symbol)
        {
            lock (messages) return messages.OfType<Quote1Message>().LastOrDefault(m => m.Symbol == symbol);
        }

        [Fact]
        public void YahooQuotesTwoSymbolsAndAnUnknownOne()
        {
            Assert.Equal("FinanceVendor", VendorServices.VendorsToNames["Yahoo!Finance"]);
            IQuoteStream quotes = VendorServices.GetQuoteStream("Yahoo!Finance");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(new Hashtable()));
            try
            {
                Assert.True(quotes.Subscribe("MSFT", new object[] { 1 }));
                Assert.True(quotes.Subscribe("IBM", new object[] { 1 }));
                Assert.True(quotes.Subscribe("NOSUCH", new object[] { 1 }));
            }
            finally { quotes.Disconnect(); }

            foreach (var known in new[] { new { Symbol = "MSFT", Price = 27.5 }, new { Symbol = "IBM", Price = 210.1 } })
            {
                Quote1Message quote = LastQuote(known.Symbol);
                Assert.InRange(quote.LastPice, known.Price * 0.97, known.Price * 1.03);
                Assert.True(quote.Bid < quote.LastPice && quote.LastPice < quote.Ask);
            }
            // An unknown symbol comes back with N/A in every field: a quote with no prices.
            Quote1Message unknown = LastQuote("NOSUCH");
            Assert.Equal(0f, unknown.LastPice);
            Assert.Equal(0f, unknown.Bid);
        }

        [Fact]
        public void YahooQuoteKeepsTheTradeTimeWhenDateAndTimeRepeat()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("Yahoo!Finance");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(new Hashtable()));
            try
            {
                // Each subscription polls at once, so the second poll repeats the date and time of the first.
                Assert.True(quotes.Subscribe("IBM", new object[] { 1 }));
                Assert.True(quotes.Subscribe("IBM", new object[] { 2 }));
            }
            finally { quotes.Disconnect(); }
            Quote1Message[] ibm;
            lock (messages) ibm = messages.OfType<Quote1Message>().Where(m => m.Symbol == "IBM").ToArray();
            Assert.True(ibm.Length >= 2);
            // The trade time comes to the minute ("3:05pm") on the trade date.
            Assert.All(ibm, m => Assert.Equal(0, m.Date.Ticks % TimeSpan.TicksPerMinute));
        }

        float[] IbmPrices()
        {
            lock (messages) return messages.OfType<Quote1Message>().Where(m => m.Symbol == "IBM").Select(m => m.LastPice).Distinct().ToArray();
        }

        [Fact]
        public void GoogleEndsItsBlockTransferAndItsQuoteMoves()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("GoogleFinance");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(new Hashtable { { "quotesDelay", new DynProperty("quotesDelay", 1, 0, "General") } }));
            try
            {
                // The terminal's cache leaves "Loading data..." on this marker.
                lock (messages) Assert.Contains(messages.OfType<com.bravoro.zendetro.xmlmessage.PropertyMessage>(), m => m.Name == "finishblocktransfer");
                Assert.True(quotes.Subscribe("IBM", new object[] { 1 }));
                for (int i = 0; i < 100 && IbmPrices().Length < 2; i++)
                    System.Threading.Thread.Sleep(100);
            }
            finally { quotes.Disconnect(); }
            float[] prices = IbmPrices();
            Assert.True(prices.Length >= 2, "the quote does not move");
            Assert.All(prices, p => Assert.InRange(p, 210.1 * 0.95, 210.1 * 1.05));
        }

        [Fact]
        public void YahooDailyHistoryBars()
        {
            IHistoryStream history = VendorServices.GetHistoryStream("Yahoo!Finance");
            ArrayList bars = history.GetHistory("IBM", 0, 1440, 14, 0, null);
            // One bar per weekday of the last 14 days and today, oldest first.
            Assert.Equal(Enumerable.Range(0, 15).Select(d => DateTime.UtcNow.AddDays(-d).DayOfWeek)
                                   .Count(d => d != DayOfWeek.Saturday && d != DayOfWeek.Sunday), bars.Count);
            BaseInterval[] list = bars.Cast<BaseInterval>().ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Assert.InRange(list[i].Close, 210.1 * 0.97, 210.1 * 1.03);
                Assert.True(list[i].Low <= list[i].Open && list[i].Open <= list[i].High);
                if (i > 0) Assert.True(list[i - 1].LeftTime < list[i].LeftTime);
            }
            // The server has no history for an unknown symbol (404): the code gives no bars.
            Assert.Empty(history.GetHistory("NOSUCH", 0, 1440, 14, 0, null));
        }

        [Fact]
        public void DdeVendorLoadsAndNamesItsStreams()
        {
            Assert.Equal("DDE", VendorServices.VendorsToNames["DDE"]);
            IQuoteStream quotes = VendorServices.GetQuoteStream("DDE");
            Assert.Equal("DDE", quotes.VendorName);
            Assert.Same(quotes, VendorServices.GetOrderStream("DDE"));
            Assert.Same(quotes, VendorServices.GetHistoryStream("DDE"));
            Assert.Null(VendorServices.GetNewsStream("DDE"));
            // The instrument settings start from the quote item defaults: Excel, topic [Workbook1.xls]Sheet1.
            DynProperty instruments = (DynProperty)VendorServices.GetQuoteLoginParameters("DDE")["instruments"];
            ArrayList defaults = (ArrayList)((Hashtable)instruments.Value)["__INIT__"];
            Assert.Equal("EXCEL", DynProperty.getPropValue(defaults, "Server"));
            Assert.Equal("[Workbook1.xls]Sheet1 R3C3", DynProperty.getPropValue(defaults, "Bid Cell"));
        }
    }
}
