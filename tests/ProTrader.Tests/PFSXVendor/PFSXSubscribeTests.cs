/*
 * Drives the "PFSX I" quote plug-in and the application's connection handling against an FXServer
 * on this machine, checking that EUR/USD quotes arrive in two cases. The first test subscribes
 * from inside the message callback once a PingMessage comes in, then waits on an event that the
 * first matching Quote1Message sets. The second test logs in through the connection list and
 * watches the symbol in the data cache. It then disposes the server and lets a ConnectStatusPanel
 * log in to a new one. Both tests wait with fixed time-outs and close their connections and
 * servers in finally blocks.
 */
using System.Collections;
using System.IO;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.PFSXVendor
{
    /// <summary>
    /// xUnit runs classes that share this collection name one at a time, so two tests never load or
    /// use the static VendorServices registry at once.
    /// </summary>
    [Collection("VendorServices")]
    public class PFSXSubscribeTests
    {
        /// <summary>Subscribes EUR/USD at the logon marker, before the push channel's instruments are read.</summary>
        class Listener : IMessageListener
        {
            /// <summary>
            /// Must be set before Connect, because newMessage calls Subscribe on it from the
            /// stream's callback.
            /// </summary>
            public IQuoteStream Quotes;
            /// <summary>
            /// Manual reset, so once a quote has set it, every later wait returns true at once.
            /// </summary>
            public readonly ManualResetEvent Quoted = new ManualResetEvent(false);

            public void newMessage(Message message)
            {
                // Every PingMessage calls Subscribe again, not only the first one.
                if (message is PingMessage)
                    Quotes.Subscribe("EUR/USD", new object[] { 1 });
                else if (message is Quote1Message && ((Quote1Message)message).Symbol == "EUR/USD")
                    Quoted.Set();
            }
        }

        [Fact]
        public void ASymbolSubscribedBeforeItsInstrumentCameIsQuoted()
        {
            // Loads plug-ins from the folder that holds the test assembly; CodeBase is a file URI,
            // so it goes through Uri.LocalPath to become a path.
            VendorServices.LoadVendors(Path.GetDirectoryName(new System.Uri(typeof(PFSXSubscribeTests).Assembly.CodeBase).LocalPath));
            using (FXServer.FXServer server = new FXServer.FXServer(0, "trader", "secret"))
            {
                Listener listener = new Listener { Quotes = VendorServices.GetQuoteStream("PFSX I") };
                // The listener is attached before Connect, so messages sent during the logon reach
                // it.
                listener.Quotes.AddListener(listener);
                Hashtable parameters = VendorServices.GetQuoteLoginParameters("PFSX I");
                // The address is read from the server instance rather than fixed, since each
                // FXServer is constructed with 0.
                parameters["address"] = server.Address;
                parameters["user"] = "trader";
                parameters["password"] = "secret";
                Assert.True(listener.Quotes.Connect(parameters));
                // Waits up to five seconds for the quote; Disconnect runs even when the wait
                // fails, before the using block disposes the server.
                try { Assert.True(listener.Quoted.WaitOne(5000), "no EUR/USD quote"); }
                finally { listener.Quotes.Disconnect(); }
            }
        }

        class QuoteListener : IQuoteListener
        {
            public readonly AutoResetEvent Quoted = new AutoResetEvent(false);
            /// <summary>
            /// AutoResetEvent: each quote lets one WaitOne through, and the test calls Reset before
            /// its second wait.
            /// </summary>
            public void newQuote(QuoteMessage message) { Quoted.Set(); }
        }

        /// <summary>
        /// The watched symbol's listener outlives a lost server; the status panel, with the general
        /// automatic reconnection on, logs in again, and the symbol is quoted again.
        /// </summary>
        [Fact]
        public void AWatchedSymbolIsQuotedAgainAfterALostConnectionIsReconnected()
        {
            ProTrader.Tests.Screens.Branding.Load(); // the panel's icons
            FXServer.FXServer server = new FXServer.FXServer(0, "trader", "secret");
            Connection conn = new Connection { Name = "PFSX", useOneServer = true, OrdersVendor = "PFSX I", OrdersUseLoginPwd = true,
                OrdersLogin = "trader", OrdersPassword = "secret", OrdersServerURL = server.Address };
            BaseApplication app = ProTrader.Tests.Vendors.VendorSessionTests.App(conn, null);
            QuoteListener listener = new QuoteListener();
            try
            {
                // The assert expects a null return from StartConnect when the logon succeeds.
                Assert.Null(app.ConnectionList.StartConnect("PFSX", false));
                // The listener is registered on the data cache, which stays the same object across
                // the reconnect below.
                app.MultiDataCache.addListener("EUR/USD(PFSX)", listener, Quote1Message.Service);
                Assert.True(listener.Quoted.WaitOne(5000), "no quote in the first session");

                server.Dispose();
                // Polls up to 100 times, 50 ms apart (about five seconds), until the connection
                // reports the loss.
                for (int i = 0; i < 100 && conn.Connected != Connection.CONNECTION_LOST; i++)
                    Thread.Sleep(50);
                Assert.Equal(Connection.CONNECTION_LOST, conn.Connected);
                // The server is back (at a new port here, which the login reads again).
                server = new FXServer.FXServer(0, "trader", "secret");
                conn.OrdersServerURL = server.Address;
                // Automatic reconnection is turned on only after the loss is confirmed, so the new
                // login comes through the panel's Tick.
                app.Settings.AutoReconnect = true;
                ConnectStatusPanel panel = new ConnectStatusPanel(conn, app.MultiDataCache);
                // Each pass ticks the panel once and then sleeps 50 ms, for at most 100 passes.
                for (int i = 0; i < 100 && conn.Connected != Connection.CONNECTED; i++, Thread.Sleep(50))
                    panel.Tick();
                Assert.Equal(Connection.CONNECTED, conn.Connected);
                // Reset drops any leftover signal, so the wait needs a quote that arrives after
                // this point.
                listener.Quoted.Reset();
                Assert.True(listener.Quoted.WaitOne(5000), "no quote after the reconnect");
            }
            finally
            {
                // By now server names the second instance; the first one was disposed before the
                // loss was awaited.
                app.ConnectionList.DisconnectAll();
                server.Dispose();
            }
        }
    }
}
