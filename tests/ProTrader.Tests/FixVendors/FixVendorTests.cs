/*
 * Starts one external FIX acceptor process for the test class and runs quote, order and login
 * checks against it through the plug-ins that VendorServices loads. The fixture picks a free
 * loopback port, passes the port, the password and every session on the acceptor's command line,
 * and waits until the acceptor writes READY. xUnit shares the fixture across the class. Each test
 * gets a stream from VendorServices, points the login parameters at the fixture's Address and
 * waits on a Listener for the messages that arrive. Dispose stops the process after the class's
 * last test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.FixVendors
{
    /// <summary>
    /// The stand-in FIX counterparty (stubs/FixAcceptor, QuickFIXn.Core, run with dotnet) on
    /// 127.0.0.1, with the sessions of the TT, Hotspot FXi and Integral FX plug-ins.
    /// </summary>
    public sealed class FixAcceptorFixture : IDisposable
    {
        /// <summary>
        /// The acceptor receives this password on its command line, and the tests log in with it;
        /// TTLogin with any other value must fail.
        /// </summary>
        public const string Password = "secret";
        /// <summary>
        /// The folder of the test assembly: the Uri turns the file CodeBase into a local path. The
        /// FIX data dictionaries and the plug-ins are loaded from here.
        /// </summary>
        public readonly string Dir = Path.GetDirectoryName(new Uri(typeof(FixAcceptorFixture).Assembly.CodeBase).LocalPath);
        public readonly string Address;
        /// <summary>
        /// Held so that Dispose can end the acceptor; its three standard streams are redirected.
        /// </summary>
        private readonly Process _process;

        public FixAcceptorFixture()
        {
            // Binding port 0 lets the OS choose a free port. The probe is stopped right away so
            // the acceptor can bind that same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "127.0.0.1:" + port;

            // One data dictionary per vendor family. Each session below names the dictionary it
            // validates against.
            string tt = Path.Combine(Dir, "FIX42-TT.xml"), hs = Path.Combine(Dir, "FIX42-HSFX.xml"), i = Path.Combine(Dir, "FIX42-I.xml");
            // Each entry is a FIX version, two comp ids and a dictionary path, joined by colons.
            // Both order users get a price and an order session, so either user can log in to both
            // services.
            string[] sessions = {
                "FIX.4.2:PSPRICE:trader1:" + tt, "FIX.4.2:PSORDER:trader1:" + tt,
                "FIX.4.2:PSPRICE:trader2:" + tt, "FIX.4.2:PSORDER:trader2:" + tt,
                "FIX.4.2:HSFX-FIX-BRIDGE:DATA-FIX-BRAVORO:" + hs, "FIX.4.2:FixServer:bravoro/pfsoftfix:" + hs,
                "FIX.4.3:demo.client.fxgrid.integral.com:quote.demo.dev.example:" + i,
                "FIX.4.3:demo.client.fxgrid.integral.com:order.demo.dev.example:" + i };
            // Paths are quoted, and each session is quoted, so that spaces in the build folder
            // keep every item as one argument to the dotnet host.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + FindAcceptor() + "\" " + port + " " + Password + " \"" + string.Join("\" \"", sessions) + "\"");
            // Redirection requires UseShellExecute to be false.
            psi.UseShellExecute = false;
            // Input is redirected only so that Dispose can close it.
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            _process = Process.Start(psi);
            string line = null;
            // The first line is read on a separate thread so that a silent acceptor costs at most
            // the 30 s Join, not a hang. Reaching the Assert, line is null if nothing arrived in
            // time.
            Thread reader = new Thread(() => line = _process.StandardOutput.ReadLine());
            reader.Start();
            reader.Join(30000);
            // With no line, the acceptor's error output goes into the failure message instead.
            Assert.True(line == "READY", "the FIX acceptor did not start: " + (line == null ? _process.StandardError.ReadToEnd() : line));
        }

        /// <summary>bin/FixAcceptor/FixAcceptor.dll of the build this test assembly belongs to.</summary>
        private string FindAcceptor()
        {
            // Walks from Dir up to the filesystem root. At each level it tries the two layouts,
            // and the first file that exists wins.
            for (DirectoryInfo d = new DirectoryInfo(Dir); d != null; d = d.Parent)
                foreach (string candidate in new[] { Path.Combine(d.FullName, "FixAcceptor", "FixAcceptor.dll"), Path.Combine(d.FullName, "bin", "FixAcceptor", "FixAcceptor.dll") })
                    if (File.Exists(candidate))
                        return candidate;
            // Neither layout exists in any ancestor folder.
            throw new FileNotFoundException("FixAcceptor.dll");
        }

        public void Dispose()
        {
            // Closing the acceptor's input tells it to stop. If it has not exited within 5 s, it
            // is killed.
            _process.StandardInput.Close();
            if (!_process.WaitForExit(5000))
                _process.Kill();
        }
    }

    /// <summary>
    /// Sharing a collection with the other vendor tests keeps xUnit from running them in parallel,
    /// because VendorServices is static state they all load and use.
    /// </summary>
    [Collection("VendorServices")]
    public class FixVendorTests : IClassFixture<FixAcceptorFixture>
    {
        private readonly FixAcceptorFixture _acceptor;

        public FixVendorTests(FixAcceptorFixture acceptor)
        {
            _acceptor = acceptor;
            // Runs for each test instance, so every test sees the vendors loaded from the
            // fixture's folder.
            VendorServices.LoadVendors(acceptor.Dir);
        }

        /// <summary>
        /// Collects the messages a stream delivers. Each Add is made under the list's lock and
        /// pulses any waiting WaitFor.
        /// </summary>
        private class Listener : IMessageListener
        {
            public readonly List<Message> Messages = new List<Message>();

            public void newMessage(Message message)
            {
                lock (Messages)
                {
                    Messages.Add(message);
                    Monitor.PulseAll(Messages);
                }
            }

            public T WaitFor<T>(Predicate<T> match) where T : Message
            {
                // UtcNow keeps the 10 s deadline unaffected by clock-zone changes.
                DateTime end = DateTime.UtcNow.AddSeconds(10);
                lock (Messages)
                    while (true)
                    {
                        // Find scans from the start of the list, so a match that arrived before
                        // the call counts too. This is why tests clear the list before waiting for
                        // a fresh message.
                        T found = (T)Messages.Find(m => m is T && match((T)m));
                        if (found != null || DateTime.UtcNow > end)
                            return found;
                        // Wait releases the lock until a new message pulses it or 200 ms pass. The
                        // loop then rechecks both the match and the deadline, and returns null
                        // once the deadline is past.
                        Monitor.Wait(Messages, 200);
                    }
            }
        }

        /// <summary>
        /// These login entries hold DynProperty objects, so the value is set on the object rather
        /// than replacing the entry.
        /// </summary>
        private static void Set(Hashtable parameters, string key, object value)
        {
            ((DynProperty)parameters[key]).Value = value;
        }

        /// <summary>
        /// Both the price and the order address point at the acceptor. The quote tests use these
        /// order login parameters as well, because one stream serves both.
        /// </summary>
        private Hashtable TTLogin(string user, string password)
        {
            Hashtable parameters = VendorServices.GetOrderLoginParameters("TT");
            parameters["user"] = user;
            parameters["password"] = password;
            Set(parameters, "Price", _acceptor.Address);
            Set(parameters, "Orders", _acceptor.Address);
            return parameters;
        }

        [Fact]
        public void TTQuoteAndOrderExecutionReport()
        {
            // The same stream object is later cast to IOrderStream, so quotes and orders share one
            // login.
            IQuoteStream stream = VendorServices.GetQuoteStream("TT");
            Listener listener = new Listener();
            stream.AddListener(listener);
            Hashtable parameters = TTLogin("trader1", FixAcceptorFixture.Password);
            try
            {
                Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
                // The account the order entry offers is the user's.
                AccountStatusMessage account = listener.WaitFor<AccountStatusMessage>(a => a.BstrAccount == "trader1");
                Assert.NotNull(account);
                // Service 1 asks for the symbol's top-of-book quotes.
                stream.Subscribe("ABC", new object[] { 1 });
                Quote1Message quote = listener.WaitFor<Quote1Message>(q => q.Symbol == "ABC" && q.Ask != 0);
                Assert.NotNull(quote);
                Assert.InRange(quote.Bid, 90f, 110f);
                // Exact float equality: the counterparty's ask is the bid plus 0.25, and 0.25 is
                // exactly representable.
                Assert.Equal(quote.Bid + 0.25f, quote.Ask);
                // The counterparty streams the moving price while subscribed.
                Assert.NotNull(listener.WaitFor<Quote1Message>(q => q.Symbol == "ABC" && q.Bid != quote.Bid));
                // A depth window opened now is given the book's one bid level, not every snapshot's.
                lock (listener.Messages) listener.Messages.Clear();
                // The check follows Subscribe with no wait, so the depth snapshot must be
                // delivered during the Subscribe call itself.
                stream.Subscribe("ABC", new object[] { 2 });
                lock (listener.Messages) Assert.Single(listener.Messages.FindAll(m => m is Quote2Message && ((Quote2Message)m).Side == 1));

                Hashtable order = new Hashtable();
                order["bstrSymbol"] = "ABC";
                order["bstrMarket"] = "XCHG";
                order["pAcc"] = account.FullAccString;
                order["lBuySell"] = 10000;
                order["lVolume"] = 3;
                order["dPrice"] = 100.0;
                order["lOrdType"] = 10030;
                order["lTif"] = 10011;
                // An empty reply means the order was accepted for sending; a refusal returns text.
                Assert.Equal("", ((IOrderStream)stream).PlaceOrder(order));
                OpenOrderMessage report = listener.WaitFor<OpenOrderMessage>(o => o.Symbol == "ABC");
                Assert.NotNull(report);
                // Order numbers from the counterparty begin with "ORD". The removal below is
                // matched on this number as its Token.
                Assert.StartsWith("ORD", report.OrderNumber);
                Assert.Equal(3, report.Quantity);
                Assert.Equal(10000, report.BuySell);
                // The working limit is cancelled; a market order fills into a position.
                ((IOrderStream)stream).CancelOrder(report.OrderNumber, new Hashtable());
                Assert.NotNull(listener.WaitFor<RemoveOrderMessage>(r => r.Token == report.OrderNumber));
                // The same hashtable is resent with only the type changed, so symbol, account,
                // side and volume 3 carry over to the fill.
                order["lOrdType"] = 10031;
                ((IOrderStream)stream).PlaceOrder(order);
                PositionMessage position = listener.WaitFor<PositionMessage>(p => p.Symbol == "ABC");
                Assert.NotNull(position);
                Assert.Equal(3, position.Amount);
                // The position is booked to the listed account, which the cache looks it up by.
                Assert.Equal(account.FullAccString, position.Account);
            }
            finally
            {
                // Disconnect runs even after a failed assert, so that a later test can log in to
                // the same session.
                stream.Disconnect();
            }
        }

        [Fact]
        public void RejectedLogonIsAFailedConnectAndTheNextLoginWorks()
        {
            IQuoteStream stream = VendorServices.GetQuoteStream("TT");
            Hashtable parameters = TTLogin("trader2", "wrong");
            // Connect reports failure by returning false and writes the reason into the same
            // hashtable under failReason.
            Assert.False(stream.Connect(parameters));
            Assert.Contains("Invalid password", (string)parameters["failReason"]);
            parameters = TTLogin("trader2", FixAcceptorFixture.Password);
            // The stream that refused the first login is reused, which shows that a failed logon
            // leaves it able to connect again.
            try { Assert.True(stream.Connect(parameters), (string)parameters["failReason"]); }
            finally { stream.Disconnect(); }
        }

        [Fact]
        public void TTTickSizeEndingInNinesGivesTheInstrumentsPrecision()
        {
            // A tick as the gateway may send it, a float's digits: 0.0099999 for 0.01.
            QuickFix42.SecurityDefinition def = new QuickFix42.SecurityDefinition();
            // Standard FIX fields: 55 Symbol, 48 SecurityID, 207 SecurityExchange and 167
            // SecurityType. The tick is in 16452.
            def.setString(55, "DEF");
            def.setString(48, "ID-DEF");
            def.setString(207, "XCHG");
            def.setString(167, "CS");
            def.setString(16452, "0.0099999");
            def.setString(16454, "1");
            // Driven directly, without a connection: the two events capture what the item reports
            // and what it would send.
            TTVendor.QuoteItem item = new TTVendor.QuoteItem();
            InstrumentMessage instrument = null;
            // Keeps the latest InstrumentMessage and ignores other messages.
            item.MessageRecieve += (sender, m) => instrument = m as InstrumentMessage ?? instrument;
            List<QuickFix.Message> requests = new List<QuickFix.Message>();
            item.MessageSend += (sender, m) => requests.Add(m);
            item.Subscribe(1);
            // The definition is handled on a background thread with a 5 s Join, so a blocking call
            // fails the test instead of hanging it.
            Thread definition = new Thread(() => item.newMessage(def, new com.bravoro.zendetro.cache.BaseITSContainer(VendorServices.GetQuoteStream("TT"))));
            definition.IsBackground = true;
            definition.Start();
            Assert.True(definition.Join(5000), "the definition was not done");
            // 0.0099999 must be read as a tick of 0.01, which gives two decimals, rather than
            // seven digits.
            Assert.Equal(2, instrument.Precision);
            // The last service's leaving disables the feed by the request id that started it.
            item.Unsubscribe(1);
            // FIX 263 is SubscriptionRequestType: "1" is snapshot plus updates, "2" disables.
            // Exactly two requests were sent, one per call.
            Assert.Equal(new[] { "1", "2" }, requests.ConvertAll(r => r.getString(263)));
            // FIX 262 is MDReqID. The disable must carry the id of the request it ends.
            Assert.Equal(requests[0].getString(262), requests[1].getString(262));
        }

        [Fact]
        public void HotspotQuote()
        {
            IQuoteStream stream = VendorServices.GetQuoteStream("Hotspot FXi");
            Listener listener = new Listener();
            stream.AddListener(listener);
            Hashtable parameters = VendorServices.GetQuoteLoginParameters("Hotspot FXi");
            Set(parameters, "Price", _acceptor.Address);
            // This vendor takes a separate password property for the price session and for the
            // order session.
            Set(parameters, "PricePassword", FixAcceptorFixture.Password);
            Set(parameters, "Orders", _acceptor.Address);
            Set(parameters, "OrdersPassword", FixAcceptorFixture.Password);
            try
            {
                Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
                stream.Subscribe("EUR/USD", new object[] { 1 });
                Quote1Message quote = listener.WaitFor<Quote1Message>(q => q.Symbol == "EUR/USD" && q.Ask != 0);
                Assert.NotNull(quote);
                // The bid entry (type 0) is the bid, the offer one pip above it the ask.
                Assert.InRange(quote.Bid, 1.2f, 1.4f);
                // Compared to 5 decimal places, because the float bid plus a double pip is not
                // exact.
                Assert.Equal(quote.Bid + 0.0001, quote.Ask, 5);
                // The last service's leaving disables the feed by the request id that started it.
                TTVendor.QuoteItem item = (TTVendor.QuoteItem)Activator.CreateInstance(typeof(HotSpotFXVendor.Instrument).Assembly.GetType("TTVendor.HotspotQuoteItem"),
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { "EUR/USD" }, null);
                List<QuickFix.Message> requests = new List<QuickFix.Message>();
                item.MessageSend += (sender, m) => requests.Add(m);
                item.Subscribe(1);
                item.Unsubscribe(1);
                // Here the request id sits inside the first NoRelatedSym (146) group entry, whose
                // delimiter is Symbol (55), instead of in the message body.
                Assert.Equal(requests[0].getGroup(1, new QuickFix.Group(146, 55)).getString(262), requests[1].getGroup(1, new QuickFix.Group(146, 55)).getString(262));
                // Rows kept while no row (service 2) subscriber exists are each level's latest: a bid and an offer.
                Thread.Sleep(1100);
                lock (listener.Messages) listener.Messages.Clear();
                stream.Subscribe("EUR/USD", new object[] { 2 });
                // Counted right after Subscribe, as with the depth check above: the kept rows are
                // delivered during the call.
                lock (listener.Messages) Assert.Equal(2, listener.Messages.FindAll(m => m is Quote2Message).Count);
            }
            finally
            {
                stream.Disconnect();
            }
        }

        [Fact]
        public void IntegralQuote()
        {
            IQuoteStream stream = VendorServices.GetQuoteStream("Integral FX");
            Listener listener = new Listener();
            stream.AddListener(listener);
            Hashtable parameters = VendorServices.GetQuoteLoginParameters("Integral FX");
            // This vendor's login uses plain user, password and address entries, not DynProperty
            // objects.
            parameters["user"] = "trader3";
            parameters["password"] = "wrong";
            parameters["address"] = _acceptor.Address;
            try
            {
                // A refused login leaves no session behind, so the right password then logs in.
                Assert.False(stream.Connect(parameters));
                parameters["password"] = FixAcceptorFixture.Password;
                Assert.True(stream.Connect(parameters), (string)parameters["failReason"]);
                // A symbol typed into the watchlist becomes an instrument through this message.
                Assert.Equal((int)com.bravoro.zendetro.cache.BaseInstrumentType.Forex, stream.GetInstrumentMessage("EUR/USD").TypeId);
                stream.Subscribe("EUR/USD", new object[] { 1 });
                Quote1Message quote = listener.WaitFor<Quote1Message>(q => q.Symbol == "EUR/USD");
                Assert.NotNull(quote);
                Assert.InRange(quote.Bid, 1.2f, 1.4f);
                Assert.Equal(quote.Bid + 0.0001, quote.Ask, 5);
            }
            finally
            {
                stream.Disconnect();
            }
        }
    }
}
